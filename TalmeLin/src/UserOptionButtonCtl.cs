/*
 * Dispatches data and follower messages for one user-option button controller to switch state
 * variables, using the low byte of each message's parameter ID as the key. For data messages a
 * per-ID handler runs if one is registered. Most handlers toggle a matching switch on the parent
 * AudioDevice, notify that switch, then copy the new value into this controller's own switch so
 * both report the same state. Some handlers instead send spoofed values to the device or its
 * monitor control. The global delay handler turns a run of taps into a whole-number
 * beats-per-minute value. Handlers reach the device by casting Parent to AudioDevice, so the
 * controller must sit under one before data messages arrive.
 */
namespace TalmeLin
{
    using System;
    using System.Collections.Generic;
    using Galritra;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariablesIds;
    using GalritraClassLib.Properties;
    using Galritra.Messages;
    using Microsoft.Practices.EnterpriseLibrary.Logging;
    using System.Windows.Threading;

    /// <summary>
    /// An AudioObject whose state variables are all StateVarsSwitch instances held in SvMap. Each
    /// variable is keyed by a MuteGroupUserOptions value; most also have a handler in
    /// SvFunctionMap.
    /// </summary>
    public class UserOptionButtonCtl : AudioObject
    {
        /// <summary>
        /// Handlers receive the full message parameter ID. Most ignore it; MutegroupFunction uses
        /// it to tell the sixteen mute groups apart.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);
        /// <summary>
        /// Lookup table from option ID to state variable, used by EntryPointMessage, getSV and
        /// restoreDefaultValues. Keys are filled only in the constructor, and Dictionary.Add throws
        /// if a key is added twice.
        /// </summary>
        public Dictionary<StateVariableIDs.MuteGroupUserOptions, StateVars> SvMap = new Dictionary<StateVariableIDs.MuteGroupUserOptions, StateVars>();
        /// <summary>
        /// Option IDs with a toggle or action handler. IDs in SvMap but not here
        /// (GlobalDelayStatus_Sel and Dummy_UserOption) only have their subscribers notified when a
        /// data message arrives.
        /// </summary>
        public Dictionary<StateVariableIDs.MuteGroupUserOptions, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.MuteGroupUserOptions, CommandHandler>();
        /// <summary>
        /// Stores the control number passed to the constructor.
        /// </summary>
        private int CtlIndex { get; set; }

        /// <summary>
        /// Receives tap data messages; its handler runs the tap-tempo logic rather than toggling a
        /// value.
        /// </summary>
        private StateVarsSwitch GlobalDelay_UserOptionSv;
        /// <summary>
        /// Status value that is pushed out through UpdateGlobalDelay and has no handler of its own.
        /// </summary>
        private StateVarsSwitch GlobalDelayStatus_Sv;
        public StateVarsSwitch FXWindow_UserOptionSv;
        public StateVarsSwitch FastVcaLeft_UserOptionSv;
        public StateVarsSwitch FastVcaRight_UserOptionSv;
        public StateVarsSwitch GlobalB_UserOptionSv;
        public StateVarsSwitch WavesSmall_UserOptionSv;
        public StateVarsSwitch WavesLarge_UserOptionSv;
        public StateVarsSwitch TalktoBus_UserOptionSv;
        public StateVarsSwitch TalktoBuses_UserOptionSV;
        public StateVarsSwitch LayerWnd_UserOptionSV;
        public StateVarsSwitch FlipButton_UserOptionSV;
        public StateVarsSwitch Last_UserOptionSV;
        public StateVarsSwitch Next_UserOptionSV;
        public StateVarsSwitch GoTo_UserOptionSV;
        public StateVarsSwitch GoTo_UserOptionStatusSv;
        public StateVarsSwitch DummySv;

        /// <summary>
        /// The sixteen mute-group switches are created here at declaration, unlike the named option
        /// switches, which are created in the constructor. All of them share MutegroupFunction as
        /// their handler.
        /// </summary>
        StateVarsSwitch MuteGrp9_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp10_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp11_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp12_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp13_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp14_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp15_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp16_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp1_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp2_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp3_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp4_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp5_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp6_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp7_UserOptionsSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch MuteGrp8_UserOptionsSv = new StateVarsSwitch(0, false, false);

        /// <summary>
        /// Value written to the device's GoTo switch when a GoTo data message arrives. It is filled
        /// by the GoToStatus_Sel handler, so a status message must come first for the GoTo action
        /// to carry the intended value.
        /// </summary>
        public byte GoToData { get; set; }

        StateVarsSwitch GoToChannelDataSV = new StateVarsSwitch(0, false, false); 

        /// <summary>
        /// Only its Interval is written in the shown code; it is set to half a beat of the tapped
        /// tempo.
        /// </summary>
        readonly DispatcherTimer TapTempoTimer = new DispatcherTimer();
        /// <summary>
        /// Tap-tempo state. 0 means the next tap starts a new run, and 1 means taps are being
        /// timed; any other value is reset to 0 on the next tap.
        /// </summary>
        private int iTabStatus = 0;
        private int iUpdateState = 0;
        private int iSelectedDelay = 0;
        /// <summary>
        /// Number of timed intervals in the current run. It counts from the second tap, so it
        /// equals the number of intervals summed into uiTabTime.
        /// </summary>
        private int iTabCount = 0;
        /// <summary>
        /// Millisecond timestamps taken by integer-dividing tick counts, so values are whole
        /// milliseconds held in a double. uiTabTime is the running sum of tap intervals, and
        /// uiLastTabTime is the time of the previous tap.
        /// </summary>
        private double uiTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
        private double uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
        private double uiDelayTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
        /// <summary>
        /// Last computed tempo in beats per minute, floored to a whole number before being passed
        /// to CheckGlobalDelays.
        /// </summary>
        private float delay = 0.0f;

        /// <summary>
        /// Builds both lookup tables and registers each switch with its handler. It then sets every
        /// switch's Parent to this controller so their notifications are tied to it.
        /// </summary>
        public UserOptionButtonCtl(DeviceManager dm, int CtlNum)
            : base(dm)
        {
            // Keeps the device manager passed to the base constructor for this object's own use.
            MyDeviceManager = dm;


            CtlIndex = CtlNum;
            GlobalDelay_UserOptionSv = new StateVarsSwitch(0, false, false);
            // Each block creates a switch starting at 0, adds it to SvMap, and where a handler
            // exists adds the same key to SvFunctionMap.
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.GlobalDelay_UserOption),  GlobalDelay_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.GlobalDelay_UserOption), GlobalDelay_UserOptionFunction);

            // Has no SvFunctionMap entry, so data messages for it only decode and notify.
            GlobalDelayStatus_Sv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.GlobalDelayStatus_Sel), GlobalDelayStatus_Sv);

            FXWindow_UserOptionSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.FXWindow_UserOption),  FXWindow_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.FXWindow_UserOption),  FXWindow_UserOptionFunction);

            FastVcaLeft_UserOptionSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.FastVcaLeft_UserOption),  FastVcaLeft_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.FastVcaLeft_UserOption),  FastVcaLeft_UserOptionFunction);

            FastVcaRight_UserOptionSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.FastVcaRight_UserOption),  FastVcaRight_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.FastVcaRight_UserOption),  FastVcaRight_UserOptionFunction);

            GlobalB_UserOptionSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.GlobalB_UserOption),  GlobalB_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.GlobalB_UserOption),  GlobalB_UserOptionFunction);

            WavesSmall_UserOptionSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.WavesSmall_UserOption),  WavesSmall_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.WavesSmall_UserOption),  WavesSmall_UserOptionFunction);

            WavesLarge_UserOptionSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.WavesLarge_UserOption),  WavesLarge_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.WavesLarge_UserOption),  WavesLarge_UserOptionFunction);

            TalktoBus_UserOptionSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.TalktoBus_UserOption),  TalktoBus_UserOptionSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.TalktoBus_UserOption),  TalktoBus_UserOptionFunction);

            TalktoBuses_UserOptionSV = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.TalktoBuses_UserOption),  TalktoBuses_UserOptionSV);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.TalktoBuses_UserOption),  TalktoBuses_UserOptionFunction);

            LayerWnd_UserOptionSV = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.LayerWnd_UserOption),  LayerWnd_UserOptionSV);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.LayerWnd_UserOption),  LayerWnd_UserOptionFunction);

            FlipButton_UserOptionSV = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.FlipButton_UserOption),  FlipButton_UserOptionSV);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.FlipButton_UserOption),  FlipButton_UserOptionFunction);

            Last_UserOptionSV = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.Last_UserOption),  Last_UserOptionSV);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.Last_UserOption),  Last_UserOptionFunction);

            Next_UserOptionSV = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.Next_UserOption),  Next_UserOptionSV);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.Next_UserOption),  Next_UserOptionFunction);

            GoTo_UserOptionSV = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.GoTo_UserOption),  GoTo_UserOptionSV);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.GoTo_UserOption),  GoTo_UserOptionFunction);

            // The GoTo status switch has a handler that only stores its data in GoToData. That
            // handler does not notify subscribers, because EntryPointMessage skips notification
            // whenever a handler exists.
            GoTo_UserOptionStatusSv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.GoToStatus_Sel), GoTo_UserOptionStatusSv);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.GoToStatus_Sel),  GoTo_UserOptionStatusFunction);

            // The dummy switch has no handler, so data messages for it only notify subscribers.
            DummySv = new StateVarsSwitch(0, false, false);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.Dummy_UserOption),  DummySv);

            //MuteGroups SV
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup9_UserOption),  MuteGrp9_UserOptionsSv);
            // Mute groups 9 to 16 are added before 1 to 8. Dictionary order is not guaranteed, so
            // nothing should depend on this sequence.
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup10_UserOption), MuteGrp10_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup11_UserOption), MuteGrp11_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup12_UserOption), MuteGrp12_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup13_UserOption), MuteGrp13_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup14_UserOption), MuteGrp14_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup15_UserOption), MuteGrp15_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup16_UserOption), MuteGrp16_UserOptionsSv);

            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup1_UserOption),  MuteGrp1_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup2_UserOption),  MuteGrp2_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup3_UserOption),  MuteGrp3_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup4_UserOption),  MuteGrp4_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup5_UserOption),  MuteGrp5_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup6_UserOption),  MuteGrp6_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup7_UserOption),  MuteGrp7_UserOptionsSv);
            SvMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup8_UserOption),  MuteGrp8_UserOptionsSv);


            // Every mute-group key maps to the same handler, which tells them apart only through
            // the ID it receives.
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup9_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup10_UserOption), MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup11_UserOption), MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup12_UserOption), MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup13_UserOption), MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup14_UserOption), MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup15_UserOption), MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup16_UserOption), MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup1_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup2_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup3_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup4_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup5_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup6_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup7_UserOption),  MutegroupFunction);
            SvFunctionMap.Add((StateVariableIDs.MuteGroupUserOptions.MuteGroup8_UserOption),  MutegroupFunction);

            // Any exception while assigning parents is reported through Globals.ReportMsgError and
            // does not escape the constructor.
            try
            {
                foreach (KeyValuePair<StateVariableIDs.MuteGroupUserOptions, StateVars> kvp in SvMap)
                {
                    StateVars sv = kvp.Value;
                    // Each switch points back to this controller as its parent.
                    sv.Parent = this;
                    Type t = sv.GetType();
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        /// <summary>
        /// Always returns 0. Any exception during decoding or handling is caught, logged with the
        /// parameter ID and followed by a stack dump, so a bad ID or a handler failure never
        /// propagates to the caller.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            ushort SvParamId = 0;

            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.eMsgTypeData:
                        {
                            DataMsg msgData = (DataMsg)message;
                            // The parameter ID is cast to byte before the enum lookup, so only its
                            // low 8 bits select the entry. For example, 0x0105 and 0x0005 resolve
                            // to the same switch.
                            SvParamId = msgData.SvParamID;
                            StateVars sv;
                            SvMap.TryGetValue((StateVariableIDs.MuteGroupUserOptions)((byte)SvParamId), out sv);

                            // The message is decoded into the switch before the handler runs, so
                            // handlers that read the switch see the new data.
                            DecodeMessage(msgData, sv);
                            CommandHandler handler;
                            SvFunctionMap.TryGetValue((StateVariableIDs.MuteGroupUserOptions)((byte)SvParamId), out handler);
                            // When a handler exists, it alone decides what gets notified;
                            // subscribers of the decoded switch are not notified here.
                            if (handler != null)
                            {
                                handler(SvParamId);
                            }
                            else
                            {
                                sv.NotifySubscriber();
                            }
                            break;
                        }

                    // Follower messages update and notify the switch but never run a handler, so
                    // no toggling or spoofing happens for them.
                    case Message.eMsgType.eMsgTypeFollower:
                        {

                            DataMsg msgFollower = (DataMsg)message;
                            SvParamId = msgFollower.SvParamID;
                            StateVars sv;
                            SvMap.TryGetValue((StateVariableIDs.MuteGroupUserOptions)((byte)SvParamId), out sv);

                            DecodeMessage(msgFollower, sv);

                            sv.NotifySubscriber();
                            break;
                        }
                    // Any other message type is left to the base AudioObject.
                    default:
                        {
                            base.EntryPointMessage(message);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // The first log line reports the parameter ID regardless of which exception
                // occurred.
                Logger.Write(String.Format("Can't find {0} SV in this object", SvParamId), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(String.Format(e.ToString()), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }
            return 0;
        }

        /// <summary>
        /// Uses the same low-byte lookup as EntryPointMessage. Returns null, after writing a log
        /// line, when the ID has no entry.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupUserOptions)((byte)SvNumber), out sv);
            if (sv == null)
            {
                Logger.Write(String.Format("Can't find SV "), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            return sv;
        }

        /// <summary>
        /// Writes the full received ID to the console and changes no state.
        /// </summary>
        private void MutegroupFunction(ushort SvID)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupUserOptions)((byte)SvID), out sv);
            int SvNumber = (int)SvID;

            Console.WriteLine("Mute Group {0} Function", SvNumber);
        }

        /// <summary>
        /// Toggles the device's FX window switch between 0 and 1; any nonzero value goes to 0. The
        /// device switch is written and notified first, then its value is copied into this
        /// controller's switch and that switch is notified.
        /// </summary>
        private void FXWindow_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("FXWindow_UserOptionFunction");
            if (((AudioDevice)Parent).FxWindowUserOptionSV.Data == 0)
            {
                ((AudioDevice)Parent).FxWindowUserOptionSV.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).FxWindowUserOptionSV.Data = (byte)0;
            }
            ((AudioDevice)Parent).FxWindowUserOptionSV.NotifySubscriber();
            FXWindow_UserOptionSv.Data = ((AudioDevice)Parent).FxWindowUserOptionSV.Data;
            FXWindow_UserOptionSv.NotifySubscriber();
        }

        /// <summary>
        /// Turns the left fast-VCA option on only when it is 0 and the device's TestForAnyVca()
        /// returns true. Otherwise it turns the option off, including when it is already on.
        /// </summary>
        private void FastVcaLeft_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("FastVcaLeft_UserOptionFunction");
            // Turning on sets the left popout group to 0x80, and turning off sets it to 0xFF.
            if (((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data == 0 && ((AudioDevice)Parent).TestForAnyVca())
            {
                ((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data = (byte)1;
                ((AudioDevice)Parent).LeftVcaPopoutGroupSv.Data = (byte)0x80;
            }
            else
            {
                ((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data = (byte)0;
                ((AudioDevice)Parent).LeftVcaPopoutGroupSv.Data = 0xFF;
            }
            ((AudioDevice)Parent).FastVcaLeftUserOptionSV.NotifySubscriber();
            // Notification runs in this order: the device's option switch, this controller's copy,
            // then the popout group.
            FastVcaLeft_UserOptionSv.Data = ((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data;
            FastVcaLeft_UserOptionSv.NotifySubscriber();
            ((AudioDevice)Parent).LeftVcaPopoutGroupSv.NotifySubscriber();
        }

        /// <summary>
        /// Same as the left-hand handler, but uses the device's right fast-VCA option and right
        /// popout group.
        /// </summary>
        private void FastVcaRight_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("FastVcaRight_UserOptionFunction");
            if (((AudioDevice)Parent).FastVcaRightUserOptionSV.Data == 0 && ((AudioDevice)Parent).TestForAnyVca())
            {
                ((AudioDevice)Parent).FastVcaRightUserOptionSV.Data = (byte)1;
                ((AudioDevice)Parent).RightVcaPopoutGroupSv.Data = (byte)0x80;
            }
            else
            {
                ((AudioDevice)Parent).FastVcaRightUserOptionSV.Data = (byte)0;
                ((AudioDevice)Parent).RightVcaPopoutGroupSv.Data = 0xFF;
            }
            ((AudioDevice)Parent).FastVcaRightUserOptionSV.NotifySubscriber();
            FastVcaRight_UserOptionSv.Data = ((AudioDevice)Parent).FastVcaRightUserOptionSV.Data;
            FastVcaRight_UserOptionSv.NotifySubscriber();
            ((AudioDevice)Parent).RightVcaPopoutGroupSv.NotifySubscriber();
        }

        /// <summary>
        /// Toggles the device's global A/B switch but does not notify it directly. Instead the new
        /// value is sent as a spoof to the device's AB_GlobaltoggleStateVariable, naming this
        /// controller's handle as the source.
        /// </summary>
        private void GlobalB_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("GlobalB_UserOptionFunction");
            if (((AudioDevice)Parent).AB_GlobaltoggleSv.Data == 0)
            {
                ((AudioDevice)Parent).AB_GlobaltoggleSv.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).AB_GlobaltoggleSv.Data = (byte)0;
            }

            // The spoof's Data must be set before SpoofData and SendSpoof are called, since those
            // calls act on the value already assigned.
            SpoofSwitch spoof = new SpoofSwitch(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioRack.AB_GlobaltoggleStateVariable, this.Handle);
            spoof.Data = ((AudioDevice)Parent).AB_GlobaltoggleSv.Data;
            spoof.SpoofData();
            spoof.SendSpoof();

            // The copy is taken after the spoof is sent, so this controller's switch shows the
            // toggled value even if the spoof changes nothing locally.
            GlobalB_UserOptionSv.Data = ((AudioDevice)Parent).AB_GlobaltoggleSv.Data;
            GlobalB_UserOptionSv.NotifySubscriber();
        }

        /// <summary>
        /// Toggles the device's large Waves option between 0 and 1, notifies it, then mirrors the
        /// value into this controller's switch and notifies that switch.
        /// </summary>
        private void WavesLarge_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("WavesLarge_UserOptionFunction");
            if (((AudioDevice)Parent).WavesLargeUserOptionSV.Data == 0)
            {
                ((AudioDevice)Parent).WavesLargeUserOptionSV.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).WavesLargeUserOptionSV.Data = (byte)0;
            }
            ((AudioDevice)Parent).WavesLargeUserOptionSV.NotifySubscriber();
            WavesLarge_UserOptionSv.Data = ((AudioDevice)Parent).WavesLargeUserOptionSV.Data;
            WavesLarge_UserOptionSv.NotifySubscriber();
        }

        /// <summary>
        /// Toggles the device's small Waves option between 0 and 1, notifies it, then mirrors the
        /// value into this controller's switch.
        /// </summary>
        private void WavesSmall_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("WavesSmall_UserOptionFunction");

            if (((AudioDevice)Parent).WavesSmallUserOptionSV.Data == 0)
            {
                ((AudioDevice)Parent).WavesSmallUserOptionSV.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).WavesSmallUserOptionSV.Data = (byte)0;
            }
            ((AudioDevice)Parent).WavesSmallUserOptionSV.NotifySubscriber();
            WavesSmall_UserOptionSv.Data = ((AudioDevice)Parent).WavesSmallUserOptionSV.Data;
            WavesSmall_UserOptionSv.NotifySubscriber();
        }

        /// <summary>
        /// The low bit of the parent's talkback value is flipped and sent as a spoof to the monitor
        /// control's TalktoBus variable; the monitor control's resulting state is then spoofed to
        /// the parent, whose handler mirrors it into every user-option controller. For example, 0
        /// sends 1, and 3 sends 2.
        /// </summary>
        private void TalktoBus_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("TalktoBus_UserOptionFunction");
            SpoofSwitch spoof = new SpoofSwitch(((AudioDevice)Parent).MonitorCtlObj);
            spoof.SetServer(((AudioDevice)Parent).MonitorCtlObj.Handle, (ushort)StateVariableIDs.MonitorCtl.TalktoBus, Handle);

            byte onoff = ((AudioDevice)Parent).TalktoBusUserOptionSv.Data;
            onoff = (byte)(onoff ^ 0x01);
            spoof.Data = onoff;
            spoof.SpoofData();
            spoof.SendSpoof();

            // The device takes the monitor's new state, and its handler mirrors it into each controller.
            spoof = new SpoofSwitch(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioDeviceIDs.TalktoBus_UserOptionFunction, Handle);
            // This read comes after the first spoof is sent, so it picks up the monitor control's
            // state as it stands following that spoof.
            spoof.Data = ((AudioDevice)Parent).MonitorCtlObj.Talk_To_Bus;
            spoof.SpoofData();
            spoof.SendSpoof();
            ((AudioDevice)Parent).TalktoBusUserOptionSv.NotifySubscriber();
            // The device's switch is notified before this controller's copy is written and
            // notified.
            TalktoBus_UserOptionSv.Data = ((AudioDevice)Parent).TalktoBusUserOptionSv.Data;
            TalktoBus_UserOptionSv.NotifySubscriber();
        }

        /// <summary>
        /// Works like the TalktoBus handler, but targets the monitor control's TalktoAdvBuses
        /// variable and the device's TalktoBuses option, flipping only the low bit of the device's
        /// current value.
        /// </summary>
        private void TalktoBuses_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("TalktoBuses_UserOptionFunction");
            SpoofSwitch spoof = new SpoofSwitch(((AudioDevice)Parent).MonitorCtlObj);
            spoof.SetServer(((AudioDevice)Parent).MonitorCtlObj.Handle, (ushort)StateVariableIDs.MonitorCtl.TalktoAdvBuses, Handle);

            byte onoff = ((AudioDevice)Parent).TalktoBusesUserOptionSv.Data;
            onoff = (byte)(onoff ^ 0x01);
            spoof.Data = onoff;
            spoof.SpoofData();
            spoof.SendSpoof();

            // The device takes the monitor's new state, and its handler mirrors it into each controller.
            spoof = new SpoofSwitch(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioDeviceIDs.TalktoBuses_UserOptionFunction, Handle);
            spoof.Data = ((AudioDevice)Parent).MonitorCtlObj.Talk_To_Buses;
            spoof.SpoofData();
            spoof.SendSpoof();
            ((AudioDevice)Parent).TalktoBusesUserOptionSv.NotifySubscriber();
            TalktoBuses_UserOptionSV.Data = ((AudioDevice)Parent).TalktoBusesUserOptionSv.Data;
            TalktoBuses_UserOptionSV.NotifySubscriber();
        }

        /// <summary>
        /// Toggles the device's layer window option between 0 and 1, notifies it, then mirrors the
        /// value into this controller's switch.
        /// </summary>
        private void LayerWnd_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("LayerWnd_UserOptionFunction");

            if (((AudioDevice)Parent).LayerWnd_UserOptionSV.Data == 0)
            {
                ((AudioDevice)Parent).LayerWnd_UserOptionSV.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).LayerWnd_UserOptionSV.Data = (byte)0;
            }
            ((AudioDevice)Parent).LayerWnd_UserOptionSV.NotifySubscriber();
            LayerWnd_UserOptionSV.Data = ((AudioDevice)Parent).LayerWnd_UserOptionSV.Data;
            LayerWnd_UserOptionSV.NotifySubscriber();
        }

        /// <summary>
        /// Toggles the device's flip button option between 0 and 1, notifies it, then mirrors the
        /// value into this controller's switch.
        /// </summary>
        private void FlipButton_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("FlipButton_UserOption");

            if (((AudioDevice)Parent).FlipButton_UserOptionSV.Data == 0)
            {
                ((AudioDevice)Parent).FlipButton_UserOptionSV.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).FlipButton_UserOptionSV.Data = (byte)0;
            }
            ((AudioDevice)Parent).FlipButton_UserOptionSV.NotifySubscriber();
            FlipButton_UserOptionSV.Data = ((AudioDevice)Parent).FlipButton_UserOptionSV.Data;
            FlipButton_UserOptionSV.NotifySubscriber();
        }
        
        /// <summary>
        /// Toggles the device's Last option between 0 and 1, notifies it, then mirrors the value
        /// into this controller's switch.
        /// </summary>
        private void Last_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("Last_UserOption");

            if (((AudioDevice)Parent).Last_UserOptionSV.Data == 0)
            {
                ((AudioDevice)Parent).Last_UserOptionSV.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).Last_UserOptionSV.Data = (byte)0;
            }
            ((AudioDevice)Parent).Last_UserOptionSV.NotifySubscriber();
            Last_UserOptionSV.Data = ((AudioDevice)Parent).Last_UserOptionSV.Data;
            Last_UserOptionSV.NotifySubscriber();
        }

        /// <summary>
        /// Toggles the device's Next option between 0 and 1, notifies it, then mirrors the value
        /// into this controller's switch.
        /// </summary>
        private void Next_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("FlipButton_UserOption");

            if (((AudioDevice)Parent).Next_UserOptionSV.Data == 0)
            {
                ((AudioDevice)Parent).Next_UserOptionSV.Data = (byte)1;
            }
            else
            {
                ((AudioDevice)Parent).Next_UserOptionSV.Data = (byte)0;
            }
            ((AudioDevice)Parent).Next_UserOptionSV.NotifySubscriber();
            Next_UserOptionSV.Data = ((AudioDevice)Parent).Next_UserOptionSV.Data;
            Next_UserOptionSV.NotifySubscriber();
        }

        /// <summary>
        /// Each call is one tap. The average gap between taps becomes beats per minute, floored,
        /// and is passed to the device's CheckGlobalDelays. Example with taps at 0, 500, 1000 and
        /// 1500 ms: the first tap starts the run, and the second only records its time. The third
        /// adds 500 to the sum, giving 60 / (500 / 1 / 1000) = 120. The fourth gives a sum of 1000
        /// over 2 intervals, again 120.
        /// </summary>
        private void GlobalDelay_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("GlobalDelay_UserOptionFunction");

            switch (iTabStatus)
            {
                // The first tap of a run clears the count and the interval sum and records its
                // time.
                case 0:
                    iTabCount = 0;
                    uiTabTime = 0;
                    uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
                    iTabStatus++;
                    break;
                case 1:
                    // A gap of 2000 ms or more ends the run instead of being timed.
                    if (((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - uiLastTabTime) < 2000)
                    {
                        // The second tap only re-stamps the time. The gap between the first and
                        // second taps is never added to the sum.
                        if (iTabCount == 0)
                        {
                            uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
                        }
                        else
                        {
                            // Adds the gap since the previous tap, then divides the sum by the
                            // number of intervals to get the average gap in milliseconds. Dividing
                            // by 1000 converts that to seconds, and 60 divided by the result gives
                            // beats per minute.
                            uiTabTime += ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - uiLastTabTime);
                            var x = 60 / ((uiTabTime / (iTabCount)) / 1000);

                            uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);

                            delay = (float)x;
                            // Flooring drops any fraction, so 119.7 becomes 119.
                            delay = (float)Math.Floor(delay);

                            // The timer interval is half a beat in milliseconds. For example, 120
                            // gives (60 / 120) * 1000 / 2 = 250 ms.
                            TapTempoTimer.Interval = TimeSpan.FromMilliseconds((60 / x) * 1000 / 2);

                            ((AudioDevice)Parent).CheckGlobalDelays(delay);
                        }
                        iTabCount++;
                    }
                    else
                    {
                        // The tap that ends a run only records its time and returns to state 0.
                        // The run after a pause therefore begins with the next tap, not this one.
                        iTabStatus = 0;
                        uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
                    } 

                    break;

                // Any unexpected state is reset to 0 without handling this tap.
                default:
                    iTabStatus = 0;

                    break;

            }
        }

        /// <summary>
        /// Stores the given value in the global delay status switch and notifies its subscribers.
        /// </summary>
        public void UpdateGlobalDelay(byte TapTempo)
        {
            GlobalDelayStatus_Sv.Data = TapTempo;
            GlobalDelayStatus_Sv.NotifySubscriber();
        }

        /// <summary>
        /// Writes the current GoToData into the device's GoTo switch and notifies it. This
        /// controller's own GoTo switch is not changed here.
        /// </summary>
        private void GoTo_UserOptionFunction(ushort SvID)
        {
            Console.WriteLine("GoTo_UserOption");

            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupUserOptions)((byte)StateVariableIDs.MuteGroupUserOptions.GoTo_UserOption), out sv);
            ((AudioDevice)Parent).GoTo_UserOptionSV.Data = GoToData;  
            ((AudioDevice)Parent).GoTo_UserOptionSV.NotifySubscriber();
        }

        private void GoTo_UserOptionStatusFunction(ushort SvID)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupUserOptions)((byte)StateVariableIDs.MuteGroupUserOptions.GoToStatus_Sel), out sv);
            // Keeps the just-decoded status value so the next GoTo data message can send it to the
            // device.
            GoToData = ((StateVarsSwitch)sv).Data;
        }


        /// <summary>
        /// Restores defaults only for switches marked DefaultsResetable.
        /// </summary>
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", this.Name);
            foreach (KeyValuePair<StateVariableIDs.MuteGroupUserOptions, StateVars> kvp in SvMap)
            {
                StateVars s = kvp.Value;
                if (s.DefaultsResetable)
                {
                    s.CopyFromDefault();
                    // The enum key is passed back as a ushort, which is the same form in which IDs
                    // arrive in messages.
                    ProcessRestoreDefaultValues((ushort)kvp.Key, s);
                }
            }
        }
    }
}
