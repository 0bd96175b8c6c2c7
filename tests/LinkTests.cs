/*
 * Tests links between library objects on an ANALOGUE_DSP manager. Register sets an object's handle
 * and puts it in the manager's ObjectMap, so messages sent by handle find it. The tests cover a
 * bulk subscription sent to a reverb object, a second pipe client reaching a device after the
 * first left a message unread, and which handlers a default restore runs on an output channel.
 */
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
        /// <summary>
        /// A named server id, so local sends are delivered inside this manager.
        /// </summary>
        const Message.eServerIDs Rack = Message.eServerIDs.ANALOGUE_DSP;

        /// <summary>
        /// The handle must be set for the object to be found by it; returns the same object, typed,
        /// for assignment.
        /// </summary>
        static T Register<T>(DeviceManager dm, T obj, ushort handle) where T : BaseObject
        {
            obj.Handle = handle;
            dm.ObjectMap[handle] = obj;
            return obj;
        }

        [Fact]
        public void A_bulk_subscription_left_to_the_base_makes_the_next_change_reach_the_subscriber()
        {
            // The same preset id serves as both the source's and the subscriber's sv.
            const ushort presetId = (ushort)FxReverbSvIDs.FxReverbPresetNumber;
            DeviceManager dm = new DeviceManager { DeviceServerID = Rack };
            ReverbObj source = Register(dm, new ReverbObj(dm), 901);
            ReverbObj subscriber = Register(dm, new ReverbObj(dm), 902);
            BulkAudioSubscriptionMsg bulk = new BulkAudioSubscriptionMsg { DestHandle = 901, SourceServerID = Rack, DestServerID = Rack };
            bulk.addedAudioChannelIn(new SingleAudioLink(presetId, 902, presetId));
            // The bulk message goes to handle 901 on the manager's own id, so DmSendMessage
            // delivers it locally.
            dm.DmSendMessage(bulk);

            // The change is fed straight into the source; the subscriber's preset can only become
            // 2 through the link the bulk message set up.
            source.EntryPointMessage(new DataMsg { SvParamID = presetId, DataBlock = new byte[] { 2 } });

            Assert.Equal(2, ((StateVarsSwitch)subscriber.getSV(presetId)).Data);
        }

        [Fact]
        public void A_second_client_reaches_the_device_after_the_first_has_gone_leaving_a_message_unread()
        {
            const Message.eServerIDs surfaceId = Message.eServerIDs.LEFT_MASTER_SURFACE;
            const ushort presetId = (ushort)FxReverbSvIDs.FxReverbPresetNumber;
            // A GUID-based name keeps the pipe unique to this run.
            string pipeName = "galritra-relink-" + System.Guid.NewGuid().ToString("N");
            DeviceManager rack = new DeviceManager { DeviceServerID = Rack };
            ReverbObj reverb = Register(rack, new ReverbObj(rack), 903);
            rack.TxTreads = new AudioPipes(rack);
            rack.TxTreads.Listen(surfaceId, pipeName, "relink test");

            // A bare pipe client connects first and is disposed at the end of the block, leaving
            // its message unread.
            using (NamedPipeClientStream first = new NamedPipeClientStream(".", pipeName))
            {
                first.Connect(5000);
                // Sent once the rack has taken the pipe, so that it stands unread when the client goes.
                DataMsg unread = new DataMsg { DestServerID = surfaceId, SvParamID = presetId, DataBlock = new byte[] { 1 } };
                // SpinUntil retries until the send returns 0, up to 5000 ms, which happens only
                // once the rack has taken the connection.
                Assert.True(SpinWait.SpinUntil(() => rack.TxTreads.SendServerMessage(unread) == 0, 5000));
            }
            // A surface starts again only after the rack has seen the old one go.
            Thread.Sleep(500);
            DeviceManager surface = new DeviceManager { DeviceServerID = surfaceId };
            surface.TxTreads = new AudioPipes(surface);
            // The second client is a full manager connecting to the same pipe name.
            surface.TxTreads.Connect(Rack, pipeName, 5000);
            surface.DmSendMessage(new DataMsg { DestServerID = Rack, DestHandle = 903, SvParamID = presetId, DataBlock = new byte[] { 3 } });

            StateVarsSwitch preset = (StateVarsSwitch)reverb.getSV(presetId);
            // Polls every 50 ms for up to 5000 ms, because the value arrives on the pipe's thread.
            for (int waited = 0; preset.Data != 3 && waited < 5000; waited += 50)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(3, preset.Data);
        }

        [Fact]
        public void A_factory_default_restore_resets_a_value_through_its_handler_and_leaves_a_command_switchs_handler_unrun()
        {
            // As the device restores every object (AudioDevice.ConsoleSetup.cs, restoreDefaultValues): the
            // output's fader is resettable, its zero-trim switch (14) a command switch that is not.
            DeviceManager dm = new DeviceManager { DeviceServerID = Rack };
            // A resettable fader and a trim are set away from their defaults, and the switch at sv
            // 14 is turned on before the restore.
            OutputChannel output = Register(dm, new OutputChannel(dm, AudioObject.moduleaudiooutputchannel.Audiooutputchannel1 + 3), 905);
            IdsTests.Subscriber surface = Register(dm, new IdsTests.Subscriber(), 906);
            StateVarsGain fader = (StateVarsGain)output.getSV((ushort)OutputChannelSvIds.FaderGain);
            StateVarsGain trim = (StateVarsGain)output.getSV((ushort)OutputChannelSvIds.TrimGain);
            // The subscription makes the fader's reset visible as a message in surface.Got.
            fader.SubscribeTo(1, 906, Rack);
            fader.Data = -10f;
            trim.Data = -6f;
            ((StateVarsSwitch)output.getSV(14)).Data = BaseObject.Switch_ON;

            output.restoreDefaultValues();

            // Exactly one message arrives, carrying the fader's default.
            Assert.Equal(fader.DefaultData, Assert.Single(surface.Got).DataFloat);
            // The trim keeps -6, so the zero-trim switch's handler did not run during the restore.
            Assert.Equal(-6f, trim.Data);
        }
    }
}
