using System.Collections.Generic;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using static Tests.Parts;
using Id = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds;

namespace Tests
{
    /// <summary>
    /// The map an input channel builds from its sections (InputChannel.SvMap.cs). The channel itself
    /// casts its manager to AudioDevice and does not load under Mono; its public sections (mic,
    /// send buses, pan, monitor) do, and map their ids into one dictionary in the channel's order,
    /// where a clash throws and leaves the channel with a partial map.
    /// </summary>
    [Collection("ConsoleData")]
    public class InputChannelMapTests
    {
        [Fact]
        public void The_sections_map_without_a_clash_and_the_send_walks_land_on_each_bus()
        {
            var map = new Dictionary<Id, StateVars>();
            // The sections' parent only lends them a module id (640: the first the monitor
            // section maps when its parent is not an InputChannel).
            var channel = new AudioObject(new DeviceManager()) { ModuleID = 640 };
            new AudioMicInput().addSvToMap(map);
            for (int i = 0; i < BaseObject.MaxOutputChannels / 2; i++)
                new InputBusObject(channel).addSvToMap((ushort)i, map);
            map.Add(Id.ChannelFaderTrim, new StateVarsGain()); // InputChannel.SvMap.cs maps it after the buses
            new AudioPan(channel, 606).addSvToMap(map);
            new AudioMonitor(channel, 631, false).addSvToMap(map);

            // InputChannel.PatchTestsAndVcas's walks read each bus's left on at 164 + 10 * bus and its left and
            // right levels at 167 and 172 + 10 * bus; InputChannel.cs subscribes its pan at 163.
            for (int bus = 0; bus < BaseObject.MaxOutputChannels / 2; bus++)
            {
                Assert.IsType<StateVarsDegree>(map[(Id)(163 + 10 * bus)]);
                Assert.IsType<StateVarsSwitch>(map[(Id)(164 + 10 * bus)]);
                Assert.IsType<StateVarsGain>(map[(Id)(167 + 10 * bus)]);
                Assert.IsType<StateVarsGain>(map[(Id)(172 + 10 * bus)]);
            }
        }

        [Fact]
        public void A_send_reaches_its_mixer_only_while_switched_on()
        {
            var map = new Dictionary<Id, StateVars>();
            var send = new InputBusObject(new AudioObject(new DeviceManager()) { ModuleID = 3 });
            send.addSvToMap(0, map);
            ((StateVarsGain)map[(Id)167]).Data = -3f;
            BussFpgaGainDriver gain = Part<BussFpgaGainDriver>(send.BusDriver, "BusLeftValueParameter");
            Fpga(() => send.BusDriver.leftOnChanged(1, 0f)); // the driver's own gate open
            uint sent = gain.DataIndex;

            send.Adjust_BVCA_Left(0f); // the send's on switch starts off
            Assert.Equal(sent, gain.DataIndex);

            ((StateVarsSwitch)map[(Id)164]).Data = BaseObject.Channel_ON;
            Fpga(() => send.Adjust_BVCA_Left(0f));
            Assert.Equal(DspDriver.BusGainMap[-3f], gain.DataIndex);
        }
    }
}
