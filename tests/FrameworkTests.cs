/*
 * Exercises the message framework with two device managers, each given its own server id and a set
 * of pipes. The nested Channel registers itself in its manager's ObjectMap under its handle and
 * exposes a single switch at sv 1. It records every message it is handed, decodes data messages
 * into that switch and signals an event, so the pipe tests can wait for delivery from another
 * thread. The tests cover subscription fan-out, decoding by state-variable type, spoofs, the
 * local-or-pipe choice in DmSendMessage, a real named-pipe round trip, cue ripple selection and
 * XML splitting.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Galritra.Messages;
using Galritra.Objects;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of the framework that the rack and surface jobs rest on: subscriptions, decoding,
    /// spoofs, local and remote delivery, and the pipes between programs.
    /// </summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Two distinct server ids, one for each end of a pipe.
        /// </summary>
        const Message.eServerIDs Rack = (Message.eServerIDs)1;
        const Message.eServerIDs Surface = (Message.eServerIDs)2;

        /// <summary>An object with one switch (sv 1) that handles data messages as a channel does.</summary>
        class Channel : AudioObject
        {
            /// <summary>
            /// The only state variable getSV returns (sv 1); the constructor makes this channel its
            /// Parent.
            /// </summary>
            public readonly StateVarsSwitch On = new StateVarsSwitch(0, true, false);
            /// <summary>
            /// Every message handed to EntryPointMessage is appended, whether or not it decodes, so
            /// tests can count deliveries as well as read values.
            /// </summary>
            public readonly List<Message> Received = new List<Message>();
            /// <summary>
            /// Set once per message after Received is updated, so a waiter always finds the message
            /// in the list; each WaitOne consumes one signal.
            /// </summary>
            public readonly AutoResetEvent Arrived = new AutoResetEvent(false);
            /// <summary>
            /// Counts only data messages that DecodeMessage accepted for sv 1, not every arrival.
            /// </summary>
            public int HandlerRuns;

            /// <summary>
            /// The handle is set before the ObjectMap entry, so DmSendMessage and subscriptions can
            /// find the object by handle; a second channel with the same handle would replace the
            /// first in the map.
            /// </summary>
            public Channel(DeviceManager dm, ushort handle) : base(dm)
            {
                Handle = handle;
                On.Parent = this;
                dm.ObjectMap[handle] = this;
            }

            /// <summary>
            /// Any sv other than 1 gives null, which DecodeMessage rejects (as
            /// DecodingNothingReturnsFalseAndLeavesTheValue shows).
            /// </summary>
            public override StateVars getSV(ushort SvNumber)
            {
                return SvNumber == 1 ? On : null;
            }

            /// <summary>
            /// Records the message, then decodes it, then signals; the order keeps Arrived from
            /// firing before the message is visible.
            /// </summary>
            public override ushort EntryPointMessage(Message message)
            {
                Received.Add(message);
                if (message.MessageType == Message.eMsgType.SV_DATA_MSG && DecodeMessage((DataMsg)message, getSV(message.SvParamID)))
                {
                    HandlerRuns++;
                }
                Arrived.Set();
                return 0;
            }
        }

        /// <summary>
        /// The pipes are built around the manager but are not connected until Listen or Connect is
        /// called; until then a message for another server is not sent.
        /// </summary>
        static DeviceManager Device(Message.eServerIDs id)
        {
            DeviceManager dm = new DeviceManager { DeviceServerID = id };
            dm.TxTreads = new AudioPipes(dm);
            return dm;
        }

        [Fact]
        public void ValueChangeReachesEverySubscriberAndOnlyThem()
        {
            DeviceManager rack = Device(Rack);
            Channel source = new Channel(rack, 1);
            Channel a = new Channel(rack, 2);
            Channel b = new Channel(rack, 3);
            Channel gone = new Channel(rack, 4);
            source.On.SubscribeTo(1, a.Handle, Rack);
            // With sendNow false, b gets nothing here; the second subscription on the next line
            // must not double its deliveries, as the Assert.Single on b.Received checks.
            source.On.SubscribeTo(1, b.Handle, Rack, false);
            source.On.SubscribeTo(1, b.Handle, Rack);
            source.On.SubscribeTo(1, gone.Handle, Rack);
            // UnSubscribe removes gone before the change, so only a and b are notified.
            source.On.UnSubscribe(1, gone.Handle, Rack);

            source.On.SetAndNotify(7);

            Assert.Equal(7, a.On.Data);
            Assert.Equal(7, b.On.Data);
            Assert.Single(b.Received);
            Assert.Empty(gone.Received);
            // The notification carries the source's handle as its SrcHandle.
            Assert.Equal(source.Handle, a.Received[0].SrcHandle);
        }

        [Fact]
        public void SubscribingWithSendNowSendsTheCurrentValueToTheNewSubscriberOnly()
        {
            DeviceManager rack = Device(Rack);
            Channel source = new Channel(rack, 1);
            Channel old = new Channel(rack, 2);
            Channel fresh = new Channel(rack, 3);
            source.On.SubscribeTo(1, old.Handle, Rack);
            // Setting Data directly does not notify, so old receives nothing, before or after.
            source.On.Data = 5;

            // The true flag pushes the current value 5 to the new subscriber alone.
            source.On.SubscribeTo(1, fresh.Handle, Rack, true);

            Assert.Equal(5, fresh.On.Data);
            Assert.Empty(old.Received);
        }

        [Fact]
        public void DecodingStoresTheValueByTheStateVariablesType()
        {
            Channel ch = new Channel(Device(Rack), 1);
            StateVarsSwitch16 sw16 = new StateVarsSwitch16();
            StateVarsGain gain = new StateVarsGain(0);
            StateVarsString name = new StateVarsString("");
            StateVarsBlock block = new StateVarsBlock(new byte[0]);
            byte[] sent = { 1, 2, 3 };

            // The two bytes are read low byte first: 0x34, 0x12 becomes 0x1234.
            Assert.True(ch.DecodeMessage(new DataMsg { DataBlock = new byte[] { 0x34, 0x12 } }, sw16));
            Assert.True(ch.DecodeMessage(new DataMsg { DataFloat = -12.5f }, gain));
            // The cast calls the overload that takes a base Message.
            Assert.True(ch.DecodeMessage((Message)new DataMsg { DataBlock = Encoding.UTF8.GetBytes("Vox 1") }, name));
            Assert.True(ch.DecodeMessage(new DataMsg { DataBlock = sent }, block));
            // Changing the sent array after decoding leaves block.Data at {1, 2, 3}, so the block
            // state variable keeps its own copy.
            sent[0] = 9;

            Assert.Equal(0x1234, sw16.Data);
            Assert.Equal(-12.5f, gain.Data);
            Assert.Equal("Vox 1", name.Data);
            Assert.Equal(new byte[] { 1, 2, 3 }, block.Data);
        }

        [Fact]
        public void DecodingNothingReturnsFalseAndLeavesTheValue()
        {
            Channel ch = new Channel(Device(Rack), 1);
            StateVarsGain gain = new StateVarsGain(-3);

            // A one-byte block for a gain is rejected, as are an empty DataMsg, a null state
            // variable and a non-data message; the gain keeps -3 throughout.
            Assert.False(ch.DecodeMessage(new DataMsg { DataBlock = new byte[] { 1 } }, gain));
            Assert.False(ch.DecodeMessage(new DataMsg(), gain));
            Assert.False(ch.DecodeMessage(new DataMsg { DataFloat = 1 }, null));
            Assert.False(ch.DecodeMessage(new AudioSubscriptionMsg(), gain));
            Assert.Equal(-3, gain.Data);
        }

        [Fact]
        public void SpoofRunsItsTargetsHandler()
        {
            DeviceManager rack = Device(Rack);
            Channel target = new Channel(rack, 5);
            SpoofSwitch spoof = new SpoofSwitch(target);

            // Points the spoof at the target's handle and sv 1; SpoofData then SendSpoof must both
            // run before the target's handler sees the value.
            spoof.SetServer(target.Handle, 1, target.Handle);
            spoof.Data = 1;
            spoof.SpoofData();
            spoof.SendSpoof();

            Assert.Equal(1, target.On.Data);
            Assert.Equal(1, target.HandlerRuns);

            // A copy taken with SetSV and sent later to another object keeps its sv.
            Channel other = new Channel(rack, 6);
            // The two-argument form names no sv, yet other's sv 1 receives the value, so the sv
            // set earlier is kept.
            spoof.SetServer(other.Handle, target.Handle);
            spoof.Parent = other;
            spoof.SpoofData();
            spoof.SendSpoof();
            Assert.Equal(1, other.On.Data);
        }

        [Fact]
        public void DmSendMessageDeliversLocallyOrHandsToThePipes()
        {
            DeviceManager rack = Device(Rack);
            Channel ch = new Channel(rack, 1);

            // The destination is the rack's own id, so the message is decoded into handle 1 at
            // once and the call returns 0.
            Assert.Equal(0, rack.DmSendMessage(new DataMsg { DestServerID = Rack, DestHandle = 1, SvParamID = 1, DataBlock = new byte[] { 1 } }));
            Assert.Equal(1, ch.On.Data);

            // No surface is connected, so the pipes report the message as not sent.
            Assert.Equal(-1, rack.DmSendMessage(new DataMsg { DestServerID = Surface, DestHandle = 1 }));
            // The surface-bound message never reaches ch.
            Assert.Single(ch.Received);
        }

        [Fact]
        public void MessageCrossesAPipeWhole()
        {
            // A fresh GUID gives each run its own pipe name, so repeated or parallel runs do not
            // collide.
            string pipeName = "galritra-test-" + System.Guid.NewGuid().ToString("N");
            DeviceManager rack = Device(Rack);
            DeviceManager surface = Device(Surface);
            Channel rackObject = new Channel(rack, 3);
            Channel surfaceObject = new Channel(surface, 8);
            // The rack listens before the surface connects, which waits up to 5000 ms.
            rack.TxTreads.Listen(Surface, pipeName, "test pipe");
            surface.TxTreads.Connect(Rack, pipeName, 5000);

            BulkAudioSubscriptionMsg bulk = new BulkAudioSubscriptionMsg { SrcHandle = 8, DestHandle = 3, SourceServerID = Surface, DestServerID = Rack };
            bulk.addedAudioChannelIn(new SingleAudioLink(1, 8, 1));
            bulk.addedAudioChannelIn(new SingleAudioLink(2, 8, 4));
            Assert.Equal(0, surface.DmSendMessage(bulk));
            // Delivery through the pipe is asynchronous, so the test waits on Arrived instead of
            // checking at once.
            Assert.True(rackObject.Arrived.WaitOne(5000));

            BulkAudioSubscriptionMsg got = Assert.IsType<BulkAudioSubscriptionMsg>(rackObject.Received[0]);
            Assert.Equal(Message.eMsgType.BulkAudioSubscription, got.MessageType);
            Assert.Equal(Surface, got.SourceServerID);
            Assert.Equal(2, got.BulkMessage.Count);
            SingleAudioLink link = (SingleAudioLink)got.BulkMessage[1];
            // Reading the second link's three fields back as 2, 8, 4 shows that the list order and
            // every field survive the pipe.
            Assert.Equal(new ushort[] { 2, 8, 4 }, new[] { link.AudioSubscriberSvID, link.SurfaceSubscriberHandle, link.SurfaceSubscriberSvID });

            // The answer comes back the other way: a subscribed rack value reaches the surface.
            rackObject.On.SubscribeTo(1, surfaceObject.Handle, Surface);
            // The subscriber is on the surface id, so the notification goes out through the rack's
            // pipe.
            rackObject.On.SetAndNotify(1);
            Assert.True(surfaceObject.Arrived.WaitOne(5000));
            Assert.Equal(1, surfaceObject.On.Data);
        }

        [Fact]
        public void CueRippleSelectionKeepsEachChannelsItemsUntilCleared()
        {
            SelectedRippleParams ripple = new SelectedRippleParams { NumberOfMixChannels = 3 };
            // The assertions show that the second byte picks the channel: the last entry for
            // channel 7, with its other bytes zero, clears it, and the entry with fourth byte 1
            // for index 2 lands at MaxInputChannels + 2.
            ripple.SetChannelParams(new byte[] { 1, 5, 1, 0, 1 });
            ripple.SetChannelParams(new byte[] { 0, 2, 0, 1, 0 });
            ripple.SetChannelParams(new byte[] { 1, 7, 1, 1, 1 });
            ripple.SetChannelParams(new byte[] { 1, 7, 0, 0, 0 });

            byte[] selected = ripple.GetSelectedChannels();
            Assert.Equal(1, selected[5]);
            Assert.Equal(0, selected[7]);
            Assert.Equal(1, selected[BaseObject.MaxInputChannels + 2]);
            Assert.Equal(new byte[] { 1, 5, 1, 0, 1 }, ripple.GetSelectedItems4Channel(BaseObject.SystemInputChannelNames[5]));
            Assert.Empty(ripple.GetSelectedItems4Channel(BaseObject.SystemInputChannelNames[7]));
            Assert.Contains("Items=\"010001\"", ripple.ConvertToXML());

            ripple.ClearAll();
            Assert.DoesNotContain((byte)1, ripple.GetSelectedChannels());
        }

        [Fact]
        public void XmlSplitterPartsRejoinToTheWholeText()
        {
            // Twice the part length plus 10 gives two full parts and a 10-character remainder,
            // hence three parts.
            string text = new string('x', XmlMsgSplitter.MaxPartLength * 2 + 10);
            XmlMsgSplitter splitter = new XmlMsgSplitter();
            splitter.TxMessage(text);

            Assert.Equal(3, splitter.MsgPartsToSend.Count);
            // Each part is prefixed with its index and the count, so the last one starts with
            // 3/3:.
            Assert.StartsWith("3/3:", splitter.MsgPartsToSend[2]);
            // Dropping each part's prefix up to its first colon and joining the rest rebuilds the
            // text exactly.
            Assert.Equal(text, string.Concat(splitter.MsgPartsToSend.ConvertAll(p => p.Substring(p.IndexOf(':') + 1))));
        }
    }
}
