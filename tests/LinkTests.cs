using System.IO.Pipes;
using System.Threading;
using Galritra.Messages;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace Tests
{
    /// <summary>
    /// The links between objects and programs: subscriptions that objects leave to their base,
    /// the pipes a surface connects to, and what a restore to defaults replays.
    /// </summary>
    [Collection("ConsoleData")]
    public class LinkTests
    {
        const Message.eServerIDs Rack = Message.eServerIDs.ANALOGUE_DSP;

        static T Register<T>(DeviceManager dm, T obj, ushort handle) where T : BaseObject
        {
            obj.Handle = handle;
            dm.ObjectMap[handle] = obj;
            return obj;
        }

        [Fact]
        public void A_bulk_subscription_left_to_the_base_makes_the_next_change_reach_the_subscriber()
        {
            const ushort presetId = (ushort)FxReverbSvIDs.FxReverbPresetNumber;
            DeviceManager dm = new DeviceManager { DeviceServerID = Rack };
            ReverbObj source = Register(dm, new ReverbObj(dm), 901);
            ReverbObj subscriber = Register(dm, new ReverbObj(dm), 902);
            BulkAudioSubscriptionMsg bulk = new BulkAudioSubscriptionMsg { DestHandle = 901, SourceServerID = Rack, DestServerID = Rack };
            bulk.addedAudioChannelIn(new SingleAudioLink(presetId, 902, presetId));
            dm.DmSendMessage(bulk);

            source.EntryPointMessage(new DataMsg { SvParamID = presetId, DataBlock = new byte[] { 2 } });

            Assert.Equal(2, ((StateVarsSwitch)subscriber.getSV(presetId)).Data);
        }

        [Fact]
        public void A_second_client_connects_after_the_first_has_gone_and_a_message_crosses_whole()
        {
            const ushort presetId = (ushort)FxReverbSvIDs.FxReverbPresetNumber;
            const Message.eServerIDs surfaceId = Message.eServerIDs.LEFT_MASTER_SURFACE;
            string pipeName = "galritra-relink-" + System.Guid.NewGuid().ToString("N");
            DeviceManager rack = new DeviceManager { DeviceServerID = Rack };
            rack.TxTreads = new AudioPipes(rack);
            string connected = null;
            rack.TxTreads.Connected = name => connected = name;
            ReverbObj reverb = Register(rack, new ReverbObj(rack), 903);
            rack.TxTreads.Listen(surfaceId, pipeName, "relink test");

            using (NamedPipeClientStream first = new NamedPipeClientStream(".", pipeName))
            {
                first.Connect(5000);
            }
            // A surface starts again only after the rack has seen the old one go.
            Thread.Sleep(500);
            DeviceManager surface = new DeviceManager { DeviceServerID = surfaceId };
            surface.TxTreads = new AudioPipes(surface);
            surface.TxTreads.Connect(Rack, pipeName, 5000);
            Assert.Equal(0, surface.DmSendMessage(new DataMsg { SvParamID = presetId, DestHandle = 903, DestServerID = Rack, DataBlock = new byte[] { 4 } }));

            StateVarsSwitch preset = (StateVarsSwitch)reverb.getSV(presetId);
            for (int waited = 0; preset.Data != 4 && waited < 5000; waited += 50)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(4, preset.Data);
            Assert.Equal(pipeName, connected);
        }

        [Fact]
        public void A_factory_default_restore_leaves_a_command_switchs_handler_unrun()
        {
            DeviceManager dm = new DeviceManager { DeviceServerID = Rack };
            ReverbObj reverb = Register(dm, new ReverbObj(dm), 904);
            StateVarsSwitch preset = (StateVarsSwitch)reverb.getSV((ushort)FxReverbSvIDs.FxReverbPresetNumber);
            StateVarsString presetName = (StateVarsString)reverb.getSV((ushort)FxReverbSvIDs.FxReverbPresetName);
            preset.Data = 3;

            reverb.RestoreFactoryDefaults();

            Assert.Equal(3, preset.Data);
            Assert.Equal("Preset Name", presetName.Data);
        }
    }
}
