/*
 * Keeps the monitor-mode state of an audio device: which output bus is selected, which input
 * channels feed that bus, whether selecting a bus also solos its output, and a copy/paste state
 * machine that copies channel or bus send settings onto a bus. Incoming data messages are decoded
 * into state variables that SvMap holds by id. For ids that have an entry in SvFunctionMap, the
 * matching handler then runs and decides what to notify; the other ids are simply notified. The
 * handlers read and write the owning AudioDevice's input channels, user options and state
 * variables, and pass captured data to a MonitorModeCopy object whose CurrentBusCopyMode they
 * share and advance. CurrentSoloedOutput remembers the last bus soloed through bus selection, so
 * the next selection can press that output's solo again before soloing the new one.
 */
using Galritra.Files;
using Galritra.Messages;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;

namespace TalmeLin {
    /// <summary>
    /// Buses are handled in pairs. Bus n belongs to module n &gt;&gt; 1, even buses use the left
    /// side of that module and odd buses the right. Throughout this class, 255 means that no bus is
    /// selected.
    /// </summary>
    public class MonitorModeObj : AudioObject {
        /// <summary>
        /// The device manager passed to the constructor, cast once to AudioDevice. Every handler
        /// reads and writes device state through it.
        /// </summary>
        public readonly AudioDevice MyAudioDevice;
        #region StateVariables

        /// <summary>
        /// Maps each monitor-mode id to its state variable. EntryPointMessage, getSV and
        /// restoreDefaultValues all go through this map, and every lookup first casts the incoming
        /// number to byte.
        /// </summary>
        public Dictionary<StateVariableIDs.MonitorModeIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.MonitorModeIDs, StateVars>();
        public delegate void CommandHandler(StateVariableIDs.MonitorModeIDs SvID);
        /// <summary>
        /// Handlers run after a subscriberSet decode. MultiBusCopySource, MultiBusCopyDest and
        /// their two name ids have no entry here, so for those ids the decoded variable is only
        /// notified.
        /// </summary>
        public Dictionary<StateVariableIDs.MonitorModeIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.MonitorModeIDs, CommandHandler>();

        /// <summary>
        /// 255 means that no bus is selected. Selected_Bus_Function tests for this value before it
        /// uses the data as a bus number.
        /// </summary>
        public StateVarsSwitch Selected_Bus = new StateVarsSwitch((byte)255);
        public StateVarsString Selected_Bus_Name = new StateVarsString("");
        /// <summary>
        /// Starts as a one-byte block. Once Selected_Bus_Function has run, it holds
        /// MaxInputChannels bytes: the routed channel indexes first, then 0xff in every remaining
        /// slot.
        /// </summary>
        public StateVarsBlock Selected_Bus_Routed = new StateVarsBlock(new byte[] { Convert.ToByte(80) });

        /// <summary>
        /// The copy handlers set these switches to 1, 0 or 255 depending on the copy mode. 255 is
        /// the starting value for every switch here except MultiBusSoloFollow.
        /// </summary>
        public StateVarsSwitch MultiBusCopyFromMain = new StateVarsSwitch((byte)255);
        public StateVarsSwitch MultiBusCopyFromBus = new StateVarsSwitch((byte)255);
        public StateVarsSwitch MultiBusPaste = new StateVarsSwitch((byte)255);
        public StateVarsSwitch MultiBusSoloFollow = new StateVarsSwitch((byte)0);
        /// <summary>
        /// The 16-bit copy fields start at 65535. The handlers set the name fields to 0xffff to
        /// clear them, to 0 for a main copy, and to the bus number plus one for the destination of
        /// a bus copy.
        /// </summary>
        public StateVarsSwitch16 MultiBusCopySource = new StateVarsSwitch16((ushort)65535);
        public StateVarsSwitch16 MultiBusCopyDest = new StateVarsSwitch16((ushort)65535);
        public StateVarsSwitch16 MultiBusCopySourceName = new StateVarsSwitch16((ushort)65535);
        public StateVarsSwitch16 MultiBusCopyDestName = new StateVarsSwitch16((ushort)65535);
        /// <summary>
        /// Its handler mirrors its value onto MultiBusSoloFollow: zero stays zero, and any other
        /// value becomes 1.
        /// </summary>
        public StateVarsSwitch MultiBusAudioSoloFollow = new StateVarsSwitch((byte)255);

        /// <summary>
        /// Holds the captured channel or bus data and CurrentBusCopyMode, the state that the copy
        /// handlers switch on and advance. It is created last in the constructor, so if an earlier
        /// step throws, it stays null.
        /// </summary>
        MonitorModeCopy MonitorModeCopyObj;
        #endregion
        /// <summary>
        /// The bus number (not the output index) last soloed by Selected_Bus_Function, or 255 when
        /// none is recorded.
        /// </summary>
        private ushort CurrentSoloedOutput = 255;

        /// <summary>
        /// The cast to AudioDevice sits outside the try block, so a manager of another type throws
        /// out of the constructor. Failures inside the try block are only reported, and they leave
        /// the object partly set up.
        /// </summary>
        public MonitorModeObj(DeviceManager dm) : base(dm) {
            MyDeviceManager = dm;
            MyAudioDevice = (AudioDevice)MyDeviceManager;
            try {
                SvMap.Add(StateVariableIDs.MonitorModeIDs.Selected_Bus, Selected_Bus);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.Selected_Bus_Name, Selected_Bus_Name);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.Selected_Bus_Routed, Selected_Bus_Routed);

                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyFromMain, MultiBusCopyFromMain);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyFromBus, MultiBusCopyFromBus);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusPaste, MultiBusPaste);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusSoloFollow, MultiBusSoloFollow);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusAudioSoloFollow, MultiBusAudioSoloFollow);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopySource, MultiBusCopySource);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyDest, MultiBusCopyDest);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopySourceName, MultiBusCopySourceName);
                SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyDestName, MultiBusCopyDestName);

                // Parent is set only after all twelve variables are in the map, so each of them
                // refers back to this object.
                foreach (KeyValuePair<StateVariableIDs.MonitorModeIDs, StateVars> entry in SvMap) {
                    entry.Value.Parent = this;
                }

                // Indexer assignment replaces any earlier handler for an id, whereas SvMap.Add
                // would throw on a duplicate id.
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.Selected_Bus] = Selected_Bus_Function;
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.Selected_Bus_Name] = Selected_Bus_Name_Function;
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.Selected_Bus_Routed] = Selected_Bus_Routed_Function;
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusCopyFromMain] = MultiBusCopyFromMain_Function;
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusCopyFromBus] = MultiBusCopyFromBus_Function;
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusPaste] = MultiBusPaste_Function;
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusSoloFollow] = MultiBusSoloFollow_Function;
                SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusAudioSoloFollow] = MultiBusAudioSoloFollow_Function;

                MonitorModeCopyObj = new MonitorModeCopy(MyAudioDevice);


            } catch (Exception ex) {
                // Construction errors are reported and swallowed, so the caller still receives an
                // instance.
                Galritra.Globals.ReportMsgError(ex);
            }
        }

        #region MessageProcessing
        /// <summary>
        /// This is the entry point for DSP messages that require processing by the subclass.
        /// </summary>
        /// <param name="message">The message to process.</param>
        /// <returns>DSP Return Code</returns>
        public override ushort EntryPointMessage(Message message) {
            // idx is declared outside the try block so the catch block can log which parameter id
            // was being handled. It stays 0 for message types that do not set it.
            ushort idx = 0;
            try {
                switch (message.MessageType) {
                    case Message.eMsgType.subscriberSet: {
                            var m = (DataMsg)message;
                            idx = m.SvParamID;
                            StateVars sv = null;
                            // Only the low byte of SvParamID selects the variable: an id of 300
                            // looks up key 44. An id with no entry leaves sv null.
                            SvMap.TryGetValue((StateVariableIDs.MonitorModeIDs)(byte)idx, out sv);
                            DecodeMessage(m, sv);

                            //handle the sub notification manually
                            //Check to see if we have a SV Handler
                            CommandHandler Handler = null;
                            // When a handler exists, it alone decides what to notify, so the
                            // variable just decoded is notified only if the handler does so.
                            // Without a handler, the decoded variable itself is notified.
                            SvFunctionMap.TryGetValue((StateVariableIDs.MonitorModeIDs)(byte)idx, out Handler);
                            //this will notify the subscriber automatically.

                            if (Handler != null)
                                Handler((StateVariableIDs.MonitorModeIDs)(byte)idx);
                            else
                                sv.NotifySubscriber();
                            break;
                        }

                    // Decodes and notifies like subscriberSet but never runs a handler, so no bus,
                    // solo or copy logic follows a quiet set.
                    case Message.eMsgType.quietSet: {
                            var m = (DataMsg)message;
                            idx = m.SvParamID;
                            StateVars sv;
                            SvMap.TryGetValue((StateVariableIDs.MonitorModeIDs)(byte)idx, out sv);
                            DecodeMessage(m, sv);
                            sv.NotifySubscriber();
                            break;
                        }

                    case Message.eMsgType.audioSubscribe: {
                            var m = (BulkAudioSubscriptionMsg)message;
                            foreach (var single_message in m.BulkMessage) {
                                // Each entry names one of this object's variables by number. That
                                // variable is subscribed for the sending server and notified
                                // straight away.
                                StateVars id = getSV(single_message.AudioSubscriberSvID);
                                id.SubscribeTo(single_message.SurfaceSubscriberSvID, single_message.SurfaceSubscriberHandle, m.SourceServerID, false);

                                id.NotifySubscriber();
                            }
                            break;
                        }

                    case Message.eMsgType.audioUnsubscribe: {
                            var m = (BulkAudioUnSubscriptionMsg)message;
                            foreach (var single_message in m.BulkMessage)
                                getSV(single_message.AudioSubscriberSvID).UnSubscribe(single_message.SurfaceSubscriberSvID, single_message.SurfaceSubscriberHandle, m.SourceServerID);
                            break;
                        }

                    default:
                        // Any other message type goes to AudioObject's own handling.
                        base.EntryPointMessage(message);
                        break;
                }
            } catch (Exception ex) {
                // Exceptions from decoding, lookups or handlers are logged here, followed by a
                // line that names idx.
                Logger.Write(ex, GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(string.Format("MonitorModeObj: SvID:{0}", idx), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            // Returns 0 on every path, whether handling succeeded or an exception was logged.
            return (ushort)0;
        }

        /// <summary>
        /// This is a shortcut to get a 
        /// state variable instance by number.
        /// </summary>
        /// <param name="SvNumber"></param>
        /// <returns>state variable reference</returns>
        public override StateVars getSV(ushort SvNumber) {
            StateVars sv;
            // As in EntryPointMessage, only the low byte of SvNumber is used, and an unknown
            // number returns null.
            SvMap.TryGetValue((StateVariableIDs.MonitorModeIDs)(byte)SvNumber, out sv);
            return sv;
        }
        #endregion




        /// <summary>
        /// Runs when subscriberSet sets Selected_Bus_Name. It re-notifies the subscribers of
        /// Selected_Bus, and the name variable itself is not notified on this path.
        /// </summary>
        public void Selected_Bus_Name_Function(StateVariableIDs.MonitorModeIDs Data) {
            Console.WriteLine("Selected_Bus_Name_Function {0}", Selected_Bus.Data);
            Selected_Bus.NotifySubscriber();
        }

        /// <summary>
        /// Runs after Selected_Bus is set. In order, it writes the bus number to the device's
        /// global VCA mode variable, publishes the bus name, rebuilds the routed-channel list,
        /// moves the output solo to the new bus if that option is on, and then adjusts the copy
        /// switches for the current copy mode.
        /// </summary>
        public void Selected_Bus_Function(StateVariableIDs.MonitorModeIDs Data) {
            StateVars OutObject;
            int BusNameIndex = 0;
            byte isRoutedLocalStore = 0;
            ushort RoutedOutputCounter = 0;

            // The loop below sets every slot to 0xff first, so slots left unused read as 0xff.
            byte[] RoutedOutputsTempArray = new byte[MaxInputChannels];

            // Two buses share one BusObjectArray entry. For example, bus 5 uses entry 2 and, being
            // odd, that entry's right-side gain and switch.
            int BusFollowIndex = Selected_Bus.Data / 2;
            // Written even when the value is 255.
            MyAudioDevice.GlobalBusVcaModeSv.Data = (byte)Selected_Bus.Data;



            //Set the name for the bus up here
            if (Selected_Bus.Data != 0xff) {
                // The name variable is found by id arithmetic: bus 3 reads AudioDevice id 136. The
                // result is then cast to StateVarsString.
                BusNameIndex = 133 + Selected_Bus.Data;
                MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(ushort)BusNameIndex, out OutObject);
                Selected_Bus_Name.Data = ((StateVarsString)OutObject).Data;
                Selected_Bus_Name.NotifySubscriber();
            }

            //load up the list of channels of this bus
            var RoutedInputChannels = new List<int>();
            // For a bus at or beyond MaxOutputChannels, including 255, every slot stays 0xff and
            // no channel is added.
            for (int i = 0; i < MaxInputChannels; i++) {
                RoutedOutputsTempArray[i] = 0xff;
                if (Selected_Bus.Data < MaxOutputChannels) {
                    // Even buses test the left gain and switch, odd buses the right ones. The two
                    // branches are otherwise the same.
                    if (Selected_Bus.Data % 2 == 0) {
                        // The two user options pick the routing rule. With highlights only, a
                        // channel counts if its gain is above BusFollowCutoff_dBs or its switch is
                        // on. With on-and-up only, both must hold. With both options set, the gain
                        // alone decides. With neither, the switch value is taken as is.
                        if ((((AudioDevice)MyDeviceManager).UserOptions.UserOption_FocusHightLights == 1) && (((AudioDevice)MyDeviceManager).UserOptions.UserOption_BusFocus_On_and_Up == 0)) {
                            //(GAIN IL >DsPower.BusFollowCutoff_dbs) ‚?? (INC_ON = ON)
                            if (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].LeftBusGain > DspDriver.BusFollowCutoff_dBs ||
                                MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_LeftOnSw == 1)
                                isRoutedLocalStore = 1;
                            else
                                isRoutedLocalStore = 0;
                        }
                        else if ((((AudioDevice)MyDeviceManager).UserOptions.UserOption_FocusHightLights == 0) && (((AudioDevice)MyDeviceManager).UserOptions.UserOption_BusFocus_On_and_Up == 1)) {
                            //(GAIN IL > DsPower.BusFollowCutoff_dbs) ‚ 
                            //(INC_ON = ON)
                            if ((MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].LeftBusGain > DspDriver.BusFollowCutoff_dBs) &&
                                (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_LeftOnSw == 1))
                                isRoutedLocalStore = 1;
                            else
                                isRoutedLocalStore = 0;
                        }
                        else if ((((AudioDevice)MyDeviceManager).UserOptions.UserOption_FocusHightLights == 1) && (((AudioDevice)MyDeviceManager).UserOptions.UserOption_BusFocus_On_and_Up == 1)) {
                            // The first clause implies the second, so this condition holds exactly
                            // when the gain is above the cutoff, whatever the switch.
                            if ((((MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].LeftBusGain > DspDriver.BusFollowCutoff_dBs) &&
                                (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_LeftOnSw == 1))) ||
                                (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].LeftBusGain > DspDriver.BusFollowCutoff_dBs))
                                isRoutedLocalStore = 1;
                            else
                                isRoutedLocalStore = 0;
                        }
                        else
                            isRoutedLocalStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_LeftOnSw;
                    }
                    else {
                        if ((((AudioDevice)MyDeviceManager).UserOptions.UserOption_FocusHightLights == 1) && (((AudioDevice)MyDeviceManager).UserOptions.UserOption_BusFocus_On_and_Up == 0)) {
                            //(GAIN IL >DsPower.BusFollowCutoff_dbs) ‚?? (INC_ON = ON)
                            if (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].RightBusGain > DspDriver.BusFollowCutoff_dBs ||
                                MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_RightOnSw == 1)
                                isRoutedLocalStore = 1;
                            else
                                isRoutedLocalStore = 0;
                        }
                        else if ((((AudioDevice)MyDeviceManager).UserOptions.UserOption_FocusHightLights == 0) && (((AudioDevice)MyDeviceManager).UserOptions.UserOption_BusFocus_On_and_Up == 1)) {
                            //(GAIN IL > DsPower.BusFollowCutoff_dbs) ‚ 
                            //(INC_ON = ON)
                            if ((MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].RightBusGain > DspDriver.BusFollowCutoff_dBs) &&
                                (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_RightOnSw == 1))
                                isRoutedLocalStore = 1;
                            else
                                isRoutedLocalStore = 0;
                        }
                        else if ((((AudioDevice)MyDeviceManager).UserOptions.UserOption_FocusHightLights == 1) && (((AudioDevice)MyDeviceManager).UserOptions.UserOption_BusFocus_On_and_Up == 1)) {
                            //(GAIN IL > DsPower.BusFollowCutoff_dbs) ‚ 
                            //(INC_ON = ON)
                            if ((((MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].RightBusGain > DspDriver.BusFollowCutoff_dBs) &&
                                (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_RightOnSw == 1))) ||
                                (MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].RightBusGain > DspDriver.BusFollowCutoff_dBs))
                                isRoutedLocalStore = 1;
                            else
                                isRoutedLocalStore = 0;
                        }
                        else
                            isRoutedLocalStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusFollowIndex].Bus_RightOnSw;
                    }

                    if (isRoutedLocalStore == 1) {
                        RoutedInputChannels.Add(i);
                        RoutedOutputCounter++;
                    }
                }
            }
            // The list is already ascending because i increases. It is then packed into the front
            // of the array, with RoutedOutputCounter reused as the write index. For example,
            // routed channels 2 and 7 give 2, 7, 0xff, 0xff and so on.
            RoutedInputChannels.Sort();
            RoutedOutputCounter = 0;
            foreach (var RoutedChannel in RoutedInputChannels) {
                RoutedOutputsTempArray[RoutedOutputCounter++] = (byte)RoutedChannel;
            }

            // The whole array replaces the block's data before subscribers are notified.
            Selected_Bus_Routed.Data = RoutedOutputsTempArray;
            Selected_Bus_Routed.NotifySubscriber();


            // The copy object receives the new bus every time, including 255.
            MonitorModeCopyObj.Destination_Bus = Selected_Bus.Data;

            // Solo following depends on the device's monitor solo select option. When that option
            // is not 1, solos are left alone and CurrentSoloedOutput keeps its value.
            if (MyAudioDevice.UserOptions.getUserOption_UserOption_Monitor_Solo_select() == 1) {

                if (Selected_Bus.Data != 255) {
                    Console.WriteLine("Try to Solo Output For Bus {0}", Selected_Bus.Data + 1);

                    // doing this clear makes sure that we will allways be solo / unsolo bsses
                    MyAudioDevice.MasterSoloClear((StateVariableIDs.AudioDeviceIDs)0);

                    // With nothing recorded, only the new bus is pressed. Otherwise the recorded
                    // bus is pressed first and then the new one. For example, with bus 2 recorded
                    // and bus 4 selected, outputs 2 + MaxMixChannels and then 4 + MaxMixChannels
                    // each get a press and a release.
                    if (CurrentSoloedOutput == 255) {
                        // Output solos are addressed as bus + MaxMixChannels and sent as a press
                        // followed by a release. When the module is stereo-linked, the next output
                        // gets the same press and release.
                        MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(Selected_Bus.Data + MaxMixChannels), 1);
                        MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(Selected_Bus.Data + MaxMixChannels), 1);
                        if (TestForStereoBuses(Selected_Bus.Data)) {
                            MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(Selected_Bus.Data + MaxMixChannels + 1), 1);
                            MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(Selected_Bus.Data + MaxMixChannels + 1), 1);
                        }
                        CurrentSoloedOutput = (ushort)Selected_Bus.Data;
                    } else {
                        MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(CurrentSoloedOutput + MaxMixChannels), 1);
                        MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(CurrentSoloedOutput + MaxMixChannels), 1);
                        if (TestForStereoBuses(CurrentSoloedOutput)) {
                            MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(CurrentSoloedOutput + MaxMixChannels + 1), 1);
                            MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(CurrentSoloedOutput + MaxMixChannels + 1), 1);
                        }

                        MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(Selected_Bus.Data + MaxMixChannels), 1);
                        MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(Selected_Bus.Data + MaxMixChannels), 1);
                        if (TestForStereoBuses(Selected_Bus.Data)) {
                            MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(Selected_Bus.Data + MaxMixChannels + 1), 1);
                            MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(Selected_Bus.Data + MaxMixChannels + 1), 1);
                        }
                        CurrentSoloedOutput = (ushort)Selected_Bus.Data;
                    }

                } else {
                    Console.WriteLine("Clear Bus Solos");
                    // Deselecting presses the recorded bus's output again, together with its
                    // linked partner, and then forgets it. With nothing recorded, nothing is sent.
                    if (CurrentSoloedOutput != 255) {
                        MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(CurrentSoloedOutput + MaxMixChannels), 1);
                        MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(CurrentSoloedOutput + MaxMixChannels), 1);
                        if (TestForStereoBuses(CurrentSoloedOutput)) {
                            MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(CurrentSoloedOutput + MaxMixChannels + 1), 1);
                            MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(CurrentSoloedOutput + MaxMixChannels + 1), 1);
                        }
                        CurrentSoloedOutput = 255;
                    }
                }
            }




            // Selecting or deselecting a bus also moves the copy state. A main copy becomes
            // WithDest with paste enabled once a bus is selected, and falls back to WithSource
            // when the bus is deselected. A pending bus copy is cancelled only by deselection.
            switch (MonitorModeCopyObj.CurrentBusCopyMode) {
                default:
                    break;
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
                    Console.WriteLine("NoBusCopyMode");
                    // With no copy pending, MultiBusCopyFromBus becomes 0 when a bus is selected
                    // and 255 when none is. The source name is cleared to 0xffff only in the first
                    // case.
                    if (Selected_Bus.Data != 255) {
                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopySourceName.Data = 0xffff;
                        MultiBusCopySourceName.NotifySubscriber();
                        MultiBusCopyFromBus.NotifySubscriber();

                    } else {
                        MultiBusCopyFromBus.Data = 255;
                        MultiBusCopyFromBus.NotifySubscriber();
                    }

                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus_WithSource:
                    Console.WriteLine("CopyFromBus_WithSource");
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
                    Console.WriteLine("CopyFromMain_WithDest");
                    // Reassigning CopyFromMain_WithDest keeps the mode unchanged while a bus is
                    // selected. Only deselection moves the mode to WithSource and sets paste and
                    // the destination name to 255 and 0xffff.
                    if (Selected_Bus.Data != 255) {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyDestName.Data = 0;
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    } else {
                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyDestName.Data = 0xffff;
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    }
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:
                    Console.WriteLine("CopyFromMain_WithSource");
                    // A main copy captured without a bus becomes WithDest once a bus is selected.
                    // With 255, nothing changes.
                    if (Selected_Bus.Data != 255) {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopyFromBus.NotifySubscriber();
                        MultiBusCopySourceName.Data = 0;
                        MultiBusCopySourceName.NotifySubscriber();
                        MultiBusCopyDestName.Data = 0;
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    }
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus:
                    // Selecting a different bus keeps the bus copy pending, and
                    // MultiBusPaste_Function later passes that newly selected bus as the target.
                    if (Selected_Bus.Data == 255) {
                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyFromBus.Data = 255;
                        MultiBusCopyFromBus.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    } else {
                        Console.WriteLine("test");

                    }
                    break;
                case MonitorModeCopy.BusCopyModes.SelectedBusCopyMode:
                    break;
            }


        }

        /// <summary>
        /// Runs after subscriberSet sets Selected_Bus_Routed. It only logs, so the decoded block is
        /// not notified on that path.
        /// </summary>
        public void Selected_Bus_Routed_Function(StateVariableIDs.MonitorModeIDs Data) {
            Console.WriteLine("Selected_Bus_Routed_Function");
        }

        /// <summary>
        /// Reads the link switch of the bus's module. StereoIndex is 274, so bus 5 (module 2) reads
        /// AudioDevice id 276. Only a value of exactly 1 counts as linked.
        /// </summary>
        private bool TestForStereoBuses(int busNumber) {
            bool result = false;
            ushort StereoIndex = (ushort)376 - 102;
            ushort Index = (ushort)(busNumber >> 1);
            if (((StateVarsSwitch)MyAudioDevice.getSV((StateVariableIDs.AudioDeviceIDs)(Index + StereoIndex))).Data == 1)
                result = true;
            return result;
        }

        /// <summary>
        /// Toggles a copy from main. From no copy, it snapshots each input channel's fader value
        /// and getNovalue into the copy object and turns MultiBusCopyFromMain on. The mode becomes
        /// WithDest with paste enabled if a bus is selected, and WithSource otherwise. Pressing
        /// again in either main mode cancels back to NoBusCopyMode.
        /// </summary>
        public void MultiBusCopyFromMain_Function(StateVariableIDs.MonitorModeIDs Data) {
            Console.WriteLine("MultiBusCopyFromMain_Function");
            float channelFaderVal = 0.0f;
            byte channelNoVal = 0xff;

            MonitorModeCopy.BusCopyModes CurrentChannelCopyMode = MonitorModeCopyObj.CurrentBusCopyMode;
            switch (CurrentChannelCopyMode) {
                default:
                    break;
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
                    for (int i = 0; i < MaxInputChannels; i++) {
                        channelFaderVal = MyAudioDevice.InputChannelArray[i].getFadervalue();
                        channelNoVal = MyAudioDevice.InputChannelArray[i].getNovalue();
                        MonitorModeCopyObj.AddChannelData(i, channelFaderVal, channelNoVal);
                    }
                    // Called once, after all MaxInputChannels entries have been added.
                    MonitorModeCopyObj.processChannelList();


                    MultiBusCopyFromMain.Data = 1;
                    MultiBusCopyFromMain.NotifySubscriber();
                    if (Selected_Bus.Data != 255) {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();

                        MultiBusCopyDestName.Data = 0;
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;

                    } else {
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    }
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:
                    // Cancelling from WithSource only turns the button off. Unlike in WithDest,
                    // the paste switch and the destination name are not touched here.
                    MultiBusCopyFromMain.Data = 0;
                    MultiBusCopyFromMain.NotifySubscriber();
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
                    MultiBusPaste.Data = 255;
                    MultiBusPaste.NotifySubscriber();
                    MultiBusCopyFromMain.Data = 0;
                    MultiBusCopyFromMain.NotifySubscriber();
                    MultiBusCopyDestName.Data = 0xffff;
                    MultiBusCopyDestName.NotifySubscriber();
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    break;

                // Pressing copy-from-main while a bus copy is pending drops the bus copy. The mode
                // moves to WithSource, with a channel snapshot, only if a bus is selected.
                case MonitorModeCopy.BusCopyModes.CopyFromBus:
                    MultiBusPaste.Data = 255;
                    MultiBusPaste.NotifySubscriber();
                    MultiBusCopyFromBus.Data = 0;
                    MultiBusCopyFromBus.NotifySubscriber();
                    if (Selected_Bus.Data != 255) {
                        for (int i = 0; i < MaxInputChannels; i++)
                            MonitorModeCopyObj.AddChannelData(i, MyAudioDevice.InputChannelArray[i].getFadervalue(), MyAudioDevice.InputChannelArray[i].getNovalue());
                        MonitorModeCopyObj.processChannelList();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    } else {
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    }
                    break;

                case MonitorModeCopy.BusCopyModes.SelectedBusCopyMode:
                    break;
            }
        }

        /// <summary>
        /// Captures the selected bus's sends from every input channel into the copy object for a
        /// later bus-to-bus paste. The module's link switch, at AudioDevice id 274 + module (the
        /// same id that TestForStereoBuses reads), decides the side. A linked pair is taken from
        /// the left gain and switch plus the pan; otherwise even buses are taken from the left and
        /// odd buses from the right.
        /// </summary>
        private void MultiBusCopyFromBus_FunctionCopyBus() {
            bool CopyLinkedBus = false;
            bool CopyLeftBus = false;

            // The copy object keeps the source bus number. The module index derived from it below
            // selects the link switch.
            MonitorModeCopyObj.Selected_Bus = Selected_Bus.Data;
            ushort Modulenumber = (ushort)(Selected_Bus.Data >> 1);

            if (((StateVarsSwitch)MyAudioDevice.getSV((ushort)(274 + Modulenumber))).Data == 1) {
                CopyLinkedBus = true;
            } else if (Selected_Bus.Data % 2 == 0)
                CopyLeftBus = true;
            else
                CopyLeftBus = false;

            float BusGainLocalStore;
            byte isRoutedLocalStore;
            float BusGainRightLocalStore;
            byte isRoutedRight;
            float LocalStorePanStore;

            // BusNameIndex holds the module index, bus >> 1, which selects the BusObjectArray
            // entry. For an unlinked bus 5, this reads the right side of entry 2.
            int BusNameIndex = Selected_Bus.Data >> 1;

            for (int i = 0; i < MaxInputChannels; i++) {
                // Each channel starts from Min_dBs, Switch_OFF and pan 0, so the fields for the
                // side not copied are passed with these values.
                BusGainLocalStore = DspDriver.Min_dBs;
                isRoutedLocalStore = Switch_OFF;

                BusGainRightLocalStore = DspDriver.Min_dBs;
                isRoutedRight = Switch_OFF;
                LocalStorePanStore = 0.0f;

                if (CopyLinkedBus) {
                    BusGainLocalStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusNameIndex].LeftBusGain;
                    isRoutedLocalStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusNameIndex].Bus_LeftOnSw;
                    LocalStorePanStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusNameIndex].BusPan;
                } else if (CopyLeftBus) {
                    BusGainLocalStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusNameIndex].LeftBusGain;
                    isRoutedLocalStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusNameIndex].Bus_LeftOnSw;

                } else {
                    BusGainRightLocalStore = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusNameIndex].RightBusGain;
                    isRoutedRight = MyAudioDevice.InputChannelArray[i].BusObjectArray[BusNameIndex].Bus_RightOnSw;
                }

            MonitorModeCopyObj.AddBusData(i, CopyLinkedBus, CopyLeftBus, BusGainLocalStore, isRoutedLocalStore,
                                                            BusGainRightLocalStore, isRoutedRight, LocalStorePanStore);

            }
            // processBusList runs once, after every channel's data has been added.
            MonitorModeCopyObj.processBusList();
        }

        /// <summary>
        /// Arms, cancels or switches to a bus copy. From no copy, with a bus selected, it turns on
        /// the copy and paste switches, sets the destination name and captures the bus; with 255
        /// selected, nothing happens. Pressing again cancels the bus copy. From a pending main copy
        /// with a bus selected, it switches to a bus copy, and from WithSource it does nothing.
        /// </summary>
        public void MultiBusCopyFromBus_Function(StateVariableIDs.MonitorModeIDs Data) {
            Console.WriteLine("MultiBusCopyFromBus_Function");


            MonitorModeCopy.BusCopyModes CurrentChannelCopyMode = MonitorModeCopyObj.CurrentBusCopyMode;
            switch (CurrentChannelCopyMode) {
                default:
                    break;
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
                    if (Selected_Bus.Data == 255)
                        break;
                    MultiBusCopyFromBus.Data = 1;
                    MultiBusCopyFromBus.NotifySubscriber();
                    MultiBusPaste.Data = 1;
                    MultiBusPaste.NotifySubscriber();
                    // The destination name is one-based: bus 0 shows as 1.
                    MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data + 1);
                    MultiBusCopyDestName.NotifySubscriber();
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;
                    MultiBusCopyFromBus_FunctionCopyBus();
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromBus:
                    Console.WriteLine("");
                    if (Selected_Bus.Data != 255) {
                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopyFromBus.NotifySubscriber();
                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();
                    }
                    // The mode returns to NoBusCopyMode even when no bus is selected, but the
                    // switches are reset only when one is.
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
                    if (Selected_Bus.Data != 255) {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyFromMain.Data = 0;
                        MultiBusCopyFromMain.NotifySubscriber();
                        MultiBusCopyFromBus.Data = 1;
                        MultiBusCopyFromBus.NotifySubscriber();
                        MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data + 1);
                        MultiBusCopyDestName.NotifySubscriber();
                        // Here the capture runs before the mode change, the reverse of the order
                        // in the NoBusCopyMode case.
                        MultiBusCopyFromBus_FunctionCopyBus();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;
                    }
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:
                    break;
            }
        }

        /// <summary>
        /// Carries out a paste for the current mode. It neither changes the mode nor notifies any
        /// switch, so the mode after a paste stays as it was before it.
        /// </summary>
        public void MultiBusPaste_Function(StateVariableIDs.MonitorModeIDs Data) {
            Console.WriteLine("MultiBusPaste_Function");

            MonitorModeCopy.BusCopyModes CurrentChannelCopyMode = MonitorModeCopyObj.CurrentBusCopyMode;
            switch (CurrentChannelCopyMode) {
                default:
                    break;
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
                    Console.WriteLine("MultiBusPaste_Function do no");
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus:
                    Console.WriteLine("CopyFromBus");
                    if (Selected_Bus.Data != 255) {
                        // The bus selected at paste time is the target. The source was captured
                        // when the bus copy was armed.
                        MonitorModeCopyObj.CopyBusToBus(Selected_Bus.Data);
                    }
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
                    // Passes MultiBusPaste's own value, just decoded from the incoming message,
                    // rather than Selected_Bus. The copy object also holds Destination_Bus from
                    // the last selection.
                    MonitorModeCopyObj.CopyToBus(MultiBusPaste.Data);
                    break;

                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:
                    break;
            }



        }

        /// <summary>
        /// Flips the device's monitor solo select option between 0 and 1, with any nonzero value
        /// becoming 0, and then has the user options process it. The value just decoded into
        /// MultiBusSoloFollow is not read, and that variable is not notified here.
        /// </summary>
        public void MultiBusSoloFollow_Function(StateVariableIDs.MonitorModeIDs Data) {
            StateVarsSwitch Temp;
            Temp = (StateVarsSwitch)MyAudioDevice.getSV(StateVariableIDs.AudioDeviceIDs.UserOption_Monitor_Solo_select);
            if (Temp.Data == 0) {
                Console.WriteLine("MultiBusSoloFollow_Function 0");
                Temp.Data = 1;
            } else {
                Console.WriteLine("MultiBusSoloFollow_Function 1");
                Temp.Data = 0;
            }
            MyAudioDevice.UserOptions.ProcessUserOption_UserOption_Monitor_Solo_select(StateVariableIDs.AudioDeviceIDs.UserOption_Monitor_Solo_select);

        }



        public void MultiBusAudioSoloFollow_Function(StateVariableIDs.MonitorModeIDs Data) {
            // Notifies only MultiBusSoloFollow, not MultiBusAudioSoloFollow, whose value was just
            // decoded.
            if (MultiBusAudioSoloFollow.Data == 0) {
                Console.WriteLine("MultiBusAudioSoloFollow_Function 0");
                MultiBusSoloFollow.Data = 0;
                MultiBusSoloFollow.NotifySubscriber();

            } else {
                Console.WriteLine("MultiBusAudioSoloFollow_Function 1");
                MultiBusSoloFollow.Data = 1;
                MultiBusSoloFollow.NotifySubscriber();

            }
        }

        /// <summary>
        /// Forgets the recorded soloed bus without sending any press. The next bus selection
        /// therefore solos the new bus directly instead of pressing an old output again.
        /// </summary>
        public void SoloClear() {

            CurrentSoloedOutput = 255;

        }


        /// <summary>
        /// Restores only the variables flagged DefaultsResetable, each followed by
        /// ProcessRestoreDefaultValues with its id as a ushort. CurrentSoloedOutput and the copy
        /// mode are not reset here.
        /// </summary>
        public override void restoreDefaultValues() {
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (var entry in SvMap) {
                StateVars Temp = entry.Value;
                if (Temp.DefaultsResetable) {
                    Temp.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)entry.Key, Temp);
                }
            }
        }
    }
}
