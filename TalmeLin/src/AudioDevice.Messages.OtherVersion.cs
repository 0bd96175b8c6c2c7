/*
 * Routes audio-device messages, injects locally built state-variable changes and keeps output bus
 * settings consistent. The spoof helpers look up a named object in ObjectNameMap, wrap one value
 * in a typed Spoof object aimed at that object's handle, and send it. DmSendMessage delivers a
 * message to a local object when it is addressed to this device's server, and hands it to TxTreads
 * otherwise. EntryPointMessage dispatches incoming messages by type: data messages update an SvMap
 * entry and run its SvFunctionMap handler; other types answer object-sync requests or add and
 * remove surface subscriptions. The bus handlers push source, width and name changes to the input
 * and output channels. The bus recall flags postpone processBusModes until EndOfBuses_Function
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Galritra.Messages;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra.Properties;
using Galritra.Globals;
using System.Security;
using Galritra.Utilities;
namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {

        /// <summary>
        /// Sends a 16-bit spoof for one output-channel state variable to the channel named by
        /// SystemListenChannelNames[ChannelNo]. Nothing is sent when no object has that name.
        /// </summary>
        private void spoofMessageToMonitorOutputChannel(int ChannelNo,StateVariablesIds.StateVariableIDs.OutputChannelSvIds stateVariableID, UInt16 InPutData)
        {
            // Make a pretend message to simulate a state variable being set
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(BaseObject.SystemListenChannelNames[ChannelNo], out SigGen);
            // If the name is missing, SigGen is null and the cast yields null, so the null check
            // below skips the send. If the object is not an OutputChannel, the cast throws
            // InvalidCastException to the caller.
            OutputChannel mastert = (OutputChannel)SigGen;
            if (mastert != null)
            {
                objectHandle = mastert.Handle;
                BaseObject mastergritp = (BaseObject)mastert;
                SpoofSwitch16 SV28spoof = new SpoofSwitch16(mastergritp);
                SV28spoof.SetServer(objectHandle, (UInt16)(stateVariableID), objectHandle);
                // Data is set before SpoofData and SendSpoof. Every spoof helper in this file uses
                // the same order: SetServer, then Data, then SpoofData, then SendSpoof.
                SV28spoof.Data = InPutData;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }


        /// <summary>
        /// Sends a 16-bit value to the state variable stateVariableID of the object registered
        /// under ObjectName, using that object's own handle. An unknown name sends nothing and
        /// reports nothing.
        /// </summary>
        public void spoofMessageToAudioObject16(string ObjectName, UInt16 stateVariableID, UInt16 InPutData)
        {
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(ObjectName, out SigGen);
            if (SigGen != null)
            {
                objectHandle = SigGen.Handle;
                SpoofSwitch16 SV28spoof = new SpoofSwitch16(SigGen);
                SV28spoof.SetServer(objectHandle, stateVariableID, objectHandle);
                SV28spoof.Data = InPutData;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }

        /// <summary>
        /// Overload for byte values, sent through SpoofByte. A constant argument such as 5 fits
        /// both byte and ushort, and C# picks this overload because byte converts implicitly to
        /// ushort. A constant such as 300 does not fit a byte, so it resolves to the ushort
        /// overload.
        /// </summary>
        public void spoofMessageToAudioObject(string ObjectName, UInt16 stateVariableID, byte InPutData)
        {
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(ObjectName, out SigGen);
            if (SigGen != null)
            {
                objectHandle = SigGen.Handle;
                SpoofByte SV28spoof = new SpoofByte(SigGen);
                SV28spoof.SetServer(objectHandle, stateVariableID, objectHandle);
                SV28spoof.Data = InPutData;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }

        /// <summary>
        /// Overload for text values, sent through SpoofString. Apart from that it follows the same
        /// lookup-and-send path as the other overloads.
        /// </summary>
        public void spoofMessageToAudioObject(string ObjectName, UInt16 stateVariableID, string InPutData)
        {
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(ObjectName, out SigGen);
            if (SigGen != null)
            {
                objectHandle = SigGen.Handle;
                SpoofString SV28spoof = new SpoofString(SigGen);
                SV28spoof.SetServer(objectHandle, stateVariableID, objectHandle);
                SV28spoof.Data = InPutData;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }

        /// <summary>
        /// The ushort overload does the same work as spoofMessageToAudioObject16: a SpoofSwitch16
        /// aimed at the named object's handle.
        /// </summary>
        public void spoofMessageToAudioObject(string ObjectName, UInt16 stateVariableID, ushort InPutData)
        {
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(ObjectName, out SigGen);
            if (SigGen != null)
            {
                objectHandle = SigGen.Handle;
                SpoofSwitch16 SV28spoof = new SpoofSwitch16(SigGen);
                SV28spoof.SetServer(objectHandle, (ushort)(stateVariableID), objectHandle);
                SV28spoof.Data = InPutData;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }

        /// <summary>
        /// Only InPutData.Data is copied into the SpoofGain, and the StateVarsGain passed in is
        /// left unchanged. InPutData is read only after the name lookup succeeds, so a null
        /// argument throws only for a known object.
        /// </summary>
        public void spoofMessageToAudioObject(string ObjectName, UInt16 stateVariableID, StateVarsGain InPutData)
        {
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(ObjectName, out SigGen);
            if (SigGen != null)
            {
                objectHandle = SigGen.Handle;
                SpoofGain SV28spoof = new SpoofGain(SigGen);
                SV28spoof.SetServer(objectHandle, stateVariableID, objectHandle);
                SV28spoof.Data = InPutData.Data;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }

        /// <summary>
        /// Time values follow the same pattern as gain: the wrapped Data is copied into a SpoofTime
        /// for the named object.
        /// </summary>
        public void spoofMessageToAudioObject(string ObjectName, UInt16 stateVariableID, StateVarsTime InPutData)
        {
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(ObjectName, out SigGen);
            if (SigGen != null)
            {
                objectHandle = SigGen.Handle;
                SpoofTime SV28spoof = new SpoofTime(SigGen);
                SV28spoof.SetServer(objectHandle, stateVariableID, objectHandle);
                SV28spoof.Data = InPutData.Data;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }


        /// <summary>
        /// Block values are copied from InPutData.Data into a SpoofBlock, with the same lookup and
        /// send order.
        /// </summary>
        public void spoofMessageToAudioObject(string ObjectName, UInt16 stateVariableID, StateVarsBlock InPutData)
        {
            UInt16 objectHandle;
            BaseObject SigGen;
            ObjectNameMap.TryGetValue(ObjectName, out SigGen);
            if (SigGen != null)
            {
                objectHandle = SigGen.Handle;
                SpoofBlock SV28spoof = new SpoofBlock(SigGen);
                SV28spoof.SetServer(objectHandle, stateVariableID, objectHandle);
                SV28spoof.Data = InPutData.Data;
                SV28spoof.SpoofData();
                SV28spoof.SendSpoof();
            }
        }



        /// <summary>
        /// Targets this device itself through its own Handle rather than a looked-up object, so no
        /// name lookup can suppress the send. SvID is narrowed to UInt16 for SetServer.
        /// </summary>
        public void spoofMessagetoExtensionRack(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID, byte CardData)
        {
            SpoofByte CardSpoof = new SpoofByte(this);
            CardSpoof.SetServer(Handle, (UInt16)SvID, Handle);
            CardSpoof.Data = CardData;
            CardSpoof.SpoofData();
            CardSpoof.SendSpoof();
        }

        /// <summary>
        /// A message addressed to this device's server is delivered synchronously to the object
        /// registered under DestHandle in ObjectMap, and 0 is returned. Any other message goes to
        /// TxTreads.SendServerMessage, and its return value is passed back.
        /// </summary>
        public override int DmSendMessage(Message mess)
        {
            if (mess.DestServerID == DeviceServerID)
            {
                BaseObject TheObj;

                ObjectMap.TryGetValue(mess.DestHandle, out TheObj);

                TheObj.EntryPointMessage(mess);
                return (0);
            }
            else
                return (TxTreads.SendServerMessage(mess));
        }

        /// <summary>
        /// Ignores SvID and throws AudioDevice.MyException on every call.
        /// </summary>
        public void Dummy_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            throw new AudioDevice.MyException();
        }

        /// <summary>
        /// Every branch runs inside one try. An exception that a case does not handle itself goes
        /// to Globals.ReportMsgError, and the method returns 0 whether the message succeeded or
        /// failed.
        /// </summary>
        public override UInt16 EntryPointMessage(Message message)
        {
            try
            {
                switch (message.MessageType)
                {

                    // Set input State Variable
                    case Message.eMsgType.DataMsg:
                        {
                            // Input state-variable messages are decoded, stored and then handled
                            // or broadcast by ProcessDataMsg.
                            ProcessDataMsg(message);
                            break;

                        }
                    // Set output State Variable
                    case Message.eMsgType.AudioControlMsg:
                        {
                            // Output control messages take the same path as data messages.
                            // ProcessDataMsg casts them to DataMsg.
                            ProcessDataMsg(message);
                            break;
                        }

                    // Replies to the requester, using its SrcHandle and SourceServerID, with one
                    // AudioObjectAckMsg per ObjectMap entry carrying the object's handle and name.
                    // A final AudioObjectSyncMsg with AudioSyncString follows after all the acks.
                    // For example, with three objects four messages go out, the sync message last.
                    case Message.eMsgType.AudioObjectSyncMsg:
                        {

                            // Cycle through objects, send one message for each object


                            foreach (KeyValuePair<UInt16, BaseObject> entry in ObjectMap)
                            {
                                BaseObject TheObj = entry.Value;
                                AudioObjectAckMsg Ack = new AudioObjectAckMsg();
                                Ack.DestHandle = message.SrcHandle;
                                Ack.SrcHandle = Handle;
                                Ack.SourceServerID = DeviceServerID;
                                Ack.DestServerID = message.SourceServerID;
                                Ack.ObjectHandle = entry.Key;
                                Ack.ObjectName = TheObj.Name;
                                // Replies go through DmSendMessage, so a requester on another
                                // server is reached through TxTreads, and a requester on this
                                // server is reached directly.
                                DmSendMessage(Ack);
                            }
                            // Then send the sync message
                            AudioObjectSyncMsg AckS = new AudioObjectSyncMsg();
                            AckS.DestHandle = message.SrcHandle;
                            AckS.SrcHandle = Handle;
                            AckS.SourceServerID = DeviceServerID;
                            AckS.DestServerID = message.SourceServerID;
                            AckS.ObjectName = BaseObject.AudioSyncString;
                            DmSendMessage(AckS);



                            // The log entry is written once per sync request, after all replies
                            // have been queued or delivered.
                            Logger.Write("Audio sent Object sync message", "General");
                            break;
                        }


                    // Subscribes a surface state variable, identified by its SV ID, handle and the
                    // sender's server, to the audio state variable whose ID the message carries.
                    case Message.eMsgType.AudioSubscriptionMsg:
                        {
                            AudioSubscriptionMsg SubMsg = (AudioSubscriptionMsg)message;

                            // The subscriber SV number is reinterpreted as an AudioDeviceIDs
                            // value. Any number converts without an error, and an ID with no SvMap
                            // entry shows up only as a null from getSV.
                            StateVariablesIds.StateVariableIDs.AudioDeviceIDs DestSVId = (StateVariablesIds.StateVariableIDs.AudioDeviceIDs)SubMsg.AudioSubscriberSvID;
                            try
                            {
                                StateVars TargetStateVar = getSV(DestSVId);
                                // An unknown audio SV prints the message fields to the console for
                                // diagnosis, and the null-conditional call below then makes no
                                // subscription.
                                if (TargetStateVar == null)
                                {
                                    Console.WriteLine($"SubscribeSource Message to {this.Name}");
                                    Console.WriteLine($"Audio SV {SubMsg.AudioSubscriberSvID}");
                                    Console.WriteLine($"Audio Handle {SubMsg.DestHandle}");
                                    Console.WriteLine($"SurfaceSV {SubMsg.SurfaceSubscriberSvID}");
                                    Console.WriteLine($"Surface Handle {SubMsg.SurfaceSubscriberHandle}");
                                    Console.WriteLine($"SvID {DestSVId} Null");
                                }
                                TargetStateVar?.SubscribeTo(SubMsg.SurfaceSubscriberSvID, SubMsg.SurfaceSubscriberHandle, SubMsg.SourceServerID, true);
                            }
                            catch (Exception emess)
                            {
                                // Exceptions raised inside the subscription are logged with a
                                // stack dump and do not propagate, so the outer ReportMsgError is
                                // not reached for them.
                                Logger.Write($"Can't find SV {DestSVId} in object {Name}");
                                Logger.Write($"Exception {emess}");
                                BaseObject.dumpStack();
                            }
                            break;
                        }
                    case Message.eMsgType.AudioUnSubscribeMsg:
                        {
                            // Removes the surface subscriber that matches SV ID, handle and
                            // sending server from the audio SV named in the message.
                            AudioUnSubscribeMsg UnSubMsg = (AudioUnSubscribeMsg)message;
                            StateVars TargetStateVar = getSV((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(int)UnSubMsg.AudioSubscriberSvID);

                            TargetStateVar.UnSubscribe(UnSubMsg.SurfaceSubscriberSvID, UnSubMsg.SurfaceSubscriberHandle, UnSubMsg.SourceServerID);
                            break;
                        }

                    // Applies one subscription per entry of BulkMessage. Each entry must be a
                    // SingleAudioLink, and all of them use the bulk message's SourceServerID.
                    // Entries whose audio SV is unknown are reported to the console and skipped.
                    // An entry of another type throws InvalidCastException, which ends the loop
                    // and goes to the outer handler.
                    case Message.eMsgType.BulkSubscribeMsg:
                        {
                            BulkAudioSubscriptionMsg SubMsg = (BulkAudioSubscriptionMsg)message;
                            // counter increases once per bulk message, not once per entry, and the
                            // bulk unsubscribe case advances the same counter.
                            Console.WriteLine($"Audio RX Bulk SubscribeSource Message {counter++} ");
                            ArrayList MyBulkMessage = SubMsg.BulkMessage;
                            foreach (Object OneMessage in MyBulkMessage)
                            {
                                SingleAudioLink SingleSubMessage;
                                SingleSubMessage = (SingleAudioLink)OneMessage;
                                StateVars TargetStateVar = (getSV((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(int)SingleSubMessage.AudioSubscriberSvID));
                                if (TargetStateVar == null)
                                {
                                    Console.WriteLine($"Name {Name}");
                                    Console.WriteLine($"Audio SV ID {SingleSubMessage.AudioSubscriberSvID}");
                                    Console.WriteLine($"Surface ID SV {SingleSubMessage.SurfaceSubscriberSvID}");
                                    Console.WriteLine($"Surface Handle {SingleSubMessage.SurfaceSubscriberHandle}");
                                    Console.WriteLine("");
                                    Console.WriteLine($"SvID = null {getSV((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(int)SingleSubMessage.AudioSubscriberSvID)}");
                                }
                                TargetStateVar?.SubscribeTo(SingleSubMessage.SurfaceSubscriberSvID, SingleSubMessage.SurfaceSubscriberHandle, SubMsg.SourceServerID, true);
                            }
                            break;
                        }

                    case Message.eMsgType.BulkUnSubscribeMsg:
                        {
                            // Mirrors the bulk subscribe case and removes each listed link for the
                            // sending server. The log entry goes through Logger instead of the
                            // console.
                            BulkAudioUnSubscriptionMsg SubMsg = (BulkAudioUnSubscriptionMsg)message;
                            Logger.Write(String.Format($"Audio RX Bulk UnSubscribeSource Message {counter++} "), "General");

                            ArrayList MyBulkMessage = SubMsg.BulkMessage;
                            foreach (Object OneMessage in MyBulkMessage)
                            {
                                SingleAudioLink SingleSubMessage;
                                SingleSubMessage = (SingleAudioLink)OneMessage;
                                StateVars TargetStateVar = (getSV((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(int)SingleSubMessage.AudioSubscriberSvID));
                                TargetStateVar.UnSubscribe(SingleSubMessage.SurfaceSubscriberSvID, SingleSubMessage.SurfaceSubscriberHandle, SubMsg.SourceServerID);
                            }

                            break;
                        }


                    // Types this device does not handle are logged and passed to DeviceManager's
                    // EntryPointMessage.
                    default:
                        Logger.Write("Unknown Message type - calling base class");
                        base.EntryPointMessage(message);
                        break;
                }

            }
            catch (Exception Err)
            {
                Globals.ReportMsgError(Err);
            }
            return (0);
        }

        /// <summary>
        /// The SV ID from the DataMsg selects both the stored state variable in SvMap and an
        /// optional command handler in SvFunctionMap. TargetStateVar is null when the ID has no
        /// SvMap entry, and it is passed to DecodeMessage as is.
        /// </summary>
        void ProcessDataMsg(Message message)
        {
            DataMsg TheMessage = (DataMsg)message;
            StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID = (StateVariablesIds.StateVariableIDs.AudioDeviceIDs)TheMessage.SvParamID;

            SvMap.TryGetValue(SvID, out StateVars TargetStateVar);

            // The automation flag is stored in the shared MsgFromAutomation field before decoding
            // and before any handler runs. While this message is processed, the field therefore
            // reflects this message.
            MsgFromAutomation = TheMessage.AutomationFlag;

            // When DecodeMessage returns false, the message is dropped: no handler runs and no
            // subscriber is notified.
            if (!DecodeMessage(TheMessage, TargetStateVar))
                return;

            // A registered handler replaces the default notification. Handlers such as
            // SetBusLeftSource and SetBusWidthMode call NotifySubscriber themselves.
            SvFunctionMap.TryGetValue(SvID, out CommandHandler handler);
            if (handler != null)
            {
                handler(SvID);
            }
            else
                TargetStateVar.NotifySubscriber();
        }

        /// <summary>
        /// Returns the input channel named by SystemInputChannelNames[ChannelIndex], or null. An
        /// exception from the lookup or the cast is logged with a stack dump and also yields null.
        /// </summary>
        public InputChannel findIpChannelObj(ushort ChannelIndex)
        {
            BaseObject SigGen;
            InputChannel mastert = null;
            try
            {
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelIndex], out SigGen);
                mastert = (InputChannel)SigGen;
            }
            catch (Exception emess)
            {
                Logger.Write($"Can't find object", "General");
                Logger.Write(emess.ToString(), "General");
                BaseObject.dumpStack();
            }
            return mastert;
        }

        /// <summary>
        /// Returns null when no object has that name. Exceptions from the lookup are logged and
        /// also give null.
        /// </summary>
        public BaseObject findObject(string ObjectName)
        {
            BaseObject TheObj = null;
            try
            {
                ObjectNameMap.TryGetValue(ObjectName, out TheObj);
            }
            catch (Exception emess)
            {
                Logger.Write($"Can't find object", "General");
                Logger.Write(emess.ToString(), "General");
                BaseObject.dumpStack();
            }
            return TheObj;
        }


        /// <summary>
        /// Output channel names sit after the mix channels in the name table, so ChannelIndex 3
        /// reads entry 3 + MaxMixChannels. The sum is narrowed to UInt16 before the lookup.
        /// </summary>
        public OutputChannel findOpChannelObj(ushort ChannelIndex)
        {
            BaseObject SigGen;
            OutputChannel mastert = null;
            try
            {
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((UInt16)(ChannelIndex + BaseObject.MaxMixChannels)), out SigGen);
                mastert = (OutputChannel)SigGen;
            }
            catch (Exception e)
            {
                Logger.Write($"Can't find object", "General");
                Logger.Write(e.ToString(), "General");
                BaseObject.dumpStack();
            }
            return mastert;
        }

        /// <summary>
        /// Returns the state variable for SvNumber, or null. A miss is logged under the process
        /// name from the class settings, and callers must handle the null.
        /// </summary>
        public StateVars getSV(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvNumber)
        {
            StateVars TargetStateVar;

            SvMap.TryGetValue(SvNumber, out TargetStateVar);
            if (TargetStateVar == null)
            {
                Logger.Write(String.Format($"Can't find SV "), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            return TargetStateVar;
        }

        /// <summary>
        /// Stores the status as a byte in the AudioRackStatus switch SV and pushes it to
        /// subscribers. If that SV is missing or is not a StateVarsSwitch, the exception is logged
        /// and nothing is sent.
        /// </summary>
        public void SendAudioRackStatus(AudioDeviceStatus status)
        {
            try
            {
                StateVars statusobject;
                SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.AudioDeviceIDs.AudioRackStatus, out statusobject);
                StateVarsSwitch Target = (StateVarsSwitch)statusobject;
                Target.Data = (byte)status;
                Target.NotifySubscriber();
            }
            catch (Exception emess)
            {
                Logger.Write(emess);
                BaseObject.dumpStack();
            }
        }

        /// <summary>
        /// The changed SV is always broadcast first. A source value of 0 ends the handler there,
        /// and any other value is propagated to the input channels and this output channel.
        /// </summary>
        public void SetBusLeftSource(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars TargetStateVar;
            UInt16 ChannelNo;
            byte LeftSource;
            UInt16 BusPairIndex;
            SvMap.TryGetValue(SvID, out TargetStateVar);
            TargetStateVar.NotifySubscriber();
            LeftSource = ((StateVarsSwitch)TargetStateVar).Data;
            if (LeftSource != 0)
            {
                StateVars TargetBus;
                // ChannelNo is the SV's offset from LeftChannelBaseSvId, and the bus pair is half
                // of it. For example, SvID = LeftChannelBaseSvId + 5 gives ChannelNo 5,
                // BusPairIndex 2 and the width SV at LeftChanBusWidthModeBaseSvId + 2.
                ChannelNo = (UInt16)((int)SvID - OutputChannel.LeftChannelBaseSvId);
                UInt16 v2chan = 2;
                UInt16 otherBus = ChannelNo;
                BusPairIndex = (UInt16)(ChannelNo / v2chan);
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(OutputChannel.LeftChanBusWidthModeBaseSvId + BusPairIndex), out TargetBus);
                if (((StateVarsSwitch)TargetBus).Data == 1)
                {
                    // We have a stereo pair here
                }


                // Send the new values to the input channels

                  foreach (int i in Enumerable.Range(BaseObject.MinInputChannels, (BaseObject.MaxInputChannels - BaseObject.MinInputChannels)))
                {
                    BaseObject SigGen;
                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out SigGen);
                    InputChannel mastert = (InputChannel)SigGen;
                    mastert.ProcessLeftBusSource(ChannelNo, SvID);
                }


                // Now set this output channel to this new source

                BaseObject OpMaster;
                // The output channel for this bus uses the same MaxMixChannels offset as
                // findOpChannelObj.
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)(ChannelNo + BaseObject.MaxMixChannels)), out OpMaster);
                OutputChannel thisop = (OutputChannel)OpMaster;
                // otherBus equals ChannelNo, so this reads back the SV that triggered the call and
                // applies its value as the output's bus source.
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(OutputChannel.LeftChannelBaseSvId + otherBus), out TargetStateVar);
                thisop.ChangeBusSource(((StateVarsSwitch)TargetStateVar).Data);
            }
        }

        /// <summary>
        /// Right-source counterpart of SetBusLeftSource. It broadcasts the SV, stops on 0, and
        /// otherwise updates every input channel in range and then this output channel.
        /// </summary>
        public void SetBusRightSource(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars TargetStateVar;
            UInt16 ChannelNo;
            byte LeftSource;

            SvMap.TryGetValue(SvID, out TargetStateVar);
            TargetStateVar.NotifySubscriber();
            LeftSource = ((StateVarsSwitch)TargetStateVar).Data;
            if (LeftSource != 0)
            {
                // ChannelNo is measured from OutputChannel.LeftChannelBaseSvId, the same base used
                // by the left-source handler.
                ChannelNo = (UInt16)((int)SvID - OutputChannel.LeftChannelBaseSvId);

                // Send the new values to the input channels

                foreach (int i in Enumerable.Range(BaseObject.MinInputChannels, (BaseObject.MaxInputChannels - BaseObject.MinInputChannels)))
                {
                    BaseObject SigGen;
                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out SigGen);
                    InputChannel mastert = (InputChannel)SigGen;
                    mastert.ProcessRightBusSource(ChannelNo, SvID);
                }


                // Now set this output channel to this new source

                BaseObject OpMaster;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)(ChannelNo + BaseObject.MaxMixChannels)), out OpMaster);
                OutputChannel thisop = (OutputChannel)OpMaster;
                // Re-reads the triggering SV and applies its value as the output channel's bus
                // source.
                SvMap.TryGetValue(SvID, out TargetStateVar);
                thisop.ChangeBusSource(((StateVarsSwitch)TargetStateVar).Data);
            }
        }

        /// <summary>
        /// SvID is the width-mode SV of one bus pair. Its offset is the pair index, and doubling it
        /// gives the first output channel of the pair, whose PairedChannel is the second. For
        /// example, an offset of 3 gives BusPairIndex 3, ChannelNo 6 and output name entry 6 +
        /// MaxMixChannels.
        /// </summary>
        public void SetBusWidthMode(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                UInt16 ChannelNo = (UInt16)((int)SvID - OutputChannel.LeftChanBusWidthModeBaseSvId);
                UInt16 BusPairIndex = ChannelNo;
                ChannelNo *= 2;
                StateVars TargetStateVar;
                SvMap.TryGetValue(SvID, out TargetStateVar);
                BaseObject ThisOutputControl;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)(ChannelNo + BaseObject.MaxMixChannels)), out ThisOutputControl);
                OutputChannel thisop = (OutputChannel)ThisOutputControl;
                OutputChannel thisopRight = (OutputChannel)thisop.PairedChannel;
                // RightbusName is the name SV of the pair's first channel. RightbusName + 1 is the
                // name SV of the second channel, which the branches below overwrite.
                UInt16 RightbusName = (UInt16)(OutputChannel.LeftChannelNameBaseSvId + ChannelNo);

                StateVars TargetBusName;
                StateVariablesIds.StateVariableIDs.OutputChannelBusWidths newBusWidthMode = (StateVariablesIds.StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)TargetStateVar).Data;

                // Stored values 2 and 3 are folded into Stereo and written back into the SV, so
                // subscribers receive Stereo rather than the original value.
                if((((StateVarsSwitch)TargetStateVar).Data == 2)||(((StateVarsSwitch)TargetStateVar).Data == 3))
                {
                    newBusWidthMode = StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.Stereo;
                    ((StateVarsSwitch)TargetStateVar).Data = (Byte)newBusWidthMode;
                }


                // Stereo mode copies SV 2 of the first output into SV 206 + ChannelNo and applies
                // it through SetBus_RightMode. It then pastes the EQ, dynamics and misc output
                // sections from the first channel onto the second, copies the bus name across, and
                // marks the two outputs as Stereo_Left and Stereo_Right.
                if (newBusWidthMode == StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.Stereo)
                {
                    // Set the paired mode
                    byte OneChannelToCopy = ((StateVarsSwitch)thisop.getSV(2)).Data;
                    StateVariablesIds.StateVariableIDs.AudioDeviceIDs NewWidthId = (StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(206 + ChannelNo);
                    ((StateVarsSwitch)getSV(NewWidthId)).Data = OneChannelToCopy;

                    SetBus_RightMode(NewWidthId);
                    // The FrameSelectObj snapshot of the first output is kept in the OutputCopy
                    // field and used as the source for the three pastes.
                    OutputCopy = new FrameSelectObj(MyDeviceManager, thisop, false, FrameSelectObj.FrameType.CopyWithOutMode);
                    OutputCopy.PasteSpecific(thisopRight, false, OutputCopy.EQSectionOut);
                    OutputCopy.PasteSpecific(thisopRight, false, OutputCopy.OutputDynamics);
                    OutputCopy.PasteSpecific(thisopRight, false, OutputCopy.MiscSectionOutput);
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)RightbusName, out TargetBusName);
                    string busnameSv = ((StateVarsString)TargetBusName).Data;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(RightbusName + 1), out TargetBusName);
                    ((StateVarsString)TargetBusName).Data = busnameSv;
                    ((StateVarsString)TargetBusName).NotifySubscriber();

                    thisop.ChangeBusWidth(StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.Stereo_Left);
                    thisopRight.ChangeBusWidth(StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.Stereo_Right);
                }
                else if (newBusWidthMode == StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.None)
                {
                    // None mode resets the second channel's name to its default and sets both
                    // outputs to None. Any other width value skips both branches and only produces
                    // the notifications below.
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(RightbusName+1), out TargetBusName);
                    ((StateVarsString)TargetBusName).Data = ((StateVarsString)TargetBusName).DefaultData;
                    ((StateVarsString)TargetBusName).NotifySubscriber();
                    thisop.ChangeBusWidth(StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.None);
                    thisopRight.ChangeBusWidth(StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.None);

                }






                // The possibly normalized width is broadcast once, after the channel changes.
                TargetStateVar.NotifySubscriber();

                // Notify input Channels that the bus widths have changed
                foreach (int i in Enumerable.Range(BaseObject.MinInputChannels, (BaseObject.MaxInputChannels - BaseObject.MinInputChannels)))
                {
                    BaseObject SigGen;
                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out SigGen);
                    InputChannel mastert = (InputChannel)SigGen;
                    // Every input channel in range is told the pair index and the new width so it
                    // can adjust its sends to this pair.
                    mastert.ProcessNewBusWidths(BusPairIndex, newBusWidthMode);
                }

                // PostProcessBuses records that a width changed. During a bus recall,
                // processBusModes is deferred to EndOfBuses_Function, so several width changes
                // lead to one processBusModes call.
                PostProcessBuses = true;

                if(!BusAutoMationRecall)
                {
                    processBusModes();
                }
            }
            catch (Exception ee)
            {
                Logger.Write("SetBusWidthMode Error", "General");
                Logger.Write(ee.ToString(), "General");
                BaseObject.dumpStack();
            }
        }



        /// <summary>
        /// Marks the start of a bus recall so SetBusWidthMode defers processBusModes, then echoes
        /// the marker SV to subscribers.
        /// </summary>
        public void StartOfBuses_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            BusAutoMationRecall = true;
            StartOfBuses.NotifySubscriber();
        }

        /// <summary>
        /// The recall flag is cleared before the channel modes are processed. processBusModes then
        /// runs once, and only if some width change set PostProcessBuses. The flag is reset
        /// afterwards so the next recall starts clean.
        /// </summary>
        public void EndOfBuses_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            BusAutoMationRecall = false;
            EndOfBuses.NotifySubscriber();
            ProcessAllChannelModes();
            if (PostProcessBuses)
            {
                processBusModes();
            }
            PostProcessBuses = false;
        }

        /// <summary>
        /// VCA recall markers only set or clear VcaAutoMationRecall and echo the marker SV to
        /// subscribers.
        /// </summary>
        public void End_Of_VCA_Recall_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            VcaAutoMationRecall = false;
            End_Of_VCA_Recall.NotifySubscriber();
        }

        public void Start_Of_VCA_Recall_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            VcaAutoMationRecall = true;
            Start_Of_VCA_Recall.NotifySubscriber();
        }

        /// <summary>
        /// DG recall markers work the same way through DgAutoMationRecall.
        /// </summary>
        public void End_Of_DG_Recall_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            DgAutoMationRecall = false;
            End_Of_DG_Recall.NotifySubscriber();
        }

        public void Start_Of_DG_Recall_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            DgAutoMationRecall = true;
            Start_Of_DG_Recall.NotifySubscriber();
        }


        /// <summary>
        /// Stores a bus name and broadcasts it, putting the SV's default in place when the stored
        /// name is null. If the pair containing this channel is in Stereo mode, the name is also
        /// written to the next name SV.
        /// </summary>
        public void SetBus_LeftBusName(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                StateVars TargetStateVar;
                SvMap.TryGetValue(SvID, out TargetStateVar);
                String busname = ((StateVarsString)TargetStateVar).Data;

                if (busname == null)
                {
                    ((StateVarsString)TargetStateVar).Data = ((StateVarsString)TargetStateVar).DefaultData;
                }
                TargetStateVar.NotifySubscriber();

                // The channel offset from LeftChannelNameBaseSvId is halved to find the pair. For
                // example, SvID = LeftChannelNameBaseSvId + 6 reads the width SV at
                // LeftChanBusWidthModeBaseSvId + 3.
                int ChannelNo = (int)SvID - OutputChannel.LeftChannelNameBaseSvId;
                Int32 BusPairIndex = (Int32)ChannelNo / 2;
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(OutputChannel.LeftChanBusWidthModeBaseSvId + (UInt16)BusPairIndex), out TargetStateVar);
                StateVariablesIds.StateVariableIDs.OutputChannelBusWidths newBusWidth = (StateVariablesIds.StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)TargetStateVar).Data;

                if (newBusWidth == StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.Stereo)
                {
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)((UInt16)SvID + 1), out TargetStateVar);
                    ((StateVarsString)TargetStateVar).Data = busname;
                    TargetStateVar.NotifySubscriber();
                }
            }
            catch (Exception ee)
            {
                // Any failure, such as a missing SV or an SV of the wrong type, is logged with a
                // stack dump and ends the handler without propagating.
                Logger.Write(String.Format("SetBus_LeftBusName Error"), "General");
                Logger.Write(ee.ToString(), "General");
                BaseObject.dumpStack();
            }

        }

    }
}
