/*
 * Holds the monitor section's state variables and turns each incoming SWITCH or GAIN message into
 * DSP changes on the listen, mix and talkback channels. EntryPointMessage writes the value into
 * the matching entry of SvMap, then runs the handler registered for the same ID in SvFunctionMap,
 * or only notifies subscribers when no handler exists. The handlers forward the value to output
 * channels, which they look up by name in the device's ObjectNameMap, or to the talkback
 * InputChannels held by the device. Three pieces of state are shared across calls. SavedRxHandle
 * is the sender of the message being handled. SolosMonitoring and MonoChk let the source-select,
 * mono-check and solo-bus paths override each other. The device manager passed in must be an
 * AudioDevice, because every path casts to it.
 */
using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Objects;
using Galritra.Messages;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;

namespace TalmeLin
{
    public class MonitorCtl : AudioObject
    {
        /// <summary>
        /// Handlers receive the raw state-variable ID that triggered them and use it to find their
        /// own entry in SvMap. TalkBackSwitches is shared by four IDs and branches on this value.
        /// </summary>
        public delegate void CommandHandler(UInt16 SvID);

        /// <summary>
        /// Keyed by the full UInt16 ID, while SvMap is keyed by the enum cast from the low byte.
        /// IDs that appear only in SvMap, such as the colours, names, modes and LCR_Select_Status,
        /// have no handler, so EntryPointMessage only stores their value and notifies subscribers.
        /// </summary>
        public Dictionary<UInt16, CommandHandler> SvFunctionMap = new Dictionary<UInt16, CommandHandler>();

        /// <summary>
        /// Holds every state variable this object exposes. getSV and restoreDefaultValues read it,
        /// and the constructor makes this object the Parent of each entry. Dictionary.Add throws on
        /// a duplicate key, so each ID can be registered only once.
        /// </summary>
        public Dictionary<StateVariablesIds.StateVariableIDs.MonitorControlIDs, StateVars> SvMap = new Dictionary<StateVariablesIds.StateVariableIDs.MonitorControlIDs, StateVars>();

        // Local variables
        private bool SolosMonitoring;
        /// <summary>
        /// True while the mono-check changes are applied to the two mix channels.
        /// MonitorMonoChkFunction sets and clears it, and both that method and
        /// SwitchMonitorToSoloBus read it to decide whether mono must be undone. SolosMonitoring,
        /// declared just above, is set only by SwitchMonitorToSoloBus. While it is true, the LR and
        /// C source handlers notify subscribers but skip the mix channels.
        /// </summary>
        private bool MonoChk;
        /// <summary>
        /// When true, MonitorDimFunction copies the current dim switch into PrevMonitorDim_Sv
        /// before it applies the dim.
        /// </summary>
        private bool IntTBOn = false;
        /// <summary>
        /// Starts as a one-byte block. The constructor replaces it with one Switch_OFF byte per
        /// output bus. The talk-to-bus handlers pass it as the bus set when they switch the
        /// opposite talkback mode off.
        /// </summary>
        private readonly StateVarsBlock TalkToBusesGlobalGroupSv = new StateVarsBlock(new Byte[] { Convert.ToByte(80) }, false);
        /// <summary>
        /// Sender handle of the message being processed. The talkback handlers spoof the new value
        /// to the talkback channel only when this differs from this object's own Handle.
        /// </summary>
        UInt16 SavedRxHandle;

        // State Variables
        private readonly StateVarsSwitch SoloStatusColourSv = new StateVarsSwitch(0x00, false);
        /// <summary>
        /// The status colour switches start from raw byte values and have no handler. Incoming
        /// messages for them are stored and re-notified unchanged.
        /// </summary>
        private readonly StateVarsSwitch OnOffStatusColourSv = new StateVarsSwitch(0x20, false);
        /// <summary>
        /// These three talkback routing switches start off. They are all dispatched through
        /// TalkBackSwitches, which forces them back off when the needed talkback channel is absent.
        /// </summary>
        private readonly StateVarsSwitch Ext_TB_To_Monitor_Sv = new StateVarsSwitch(Switch_OFF, false);
        private readonly StateVarsSwitch Ext_TB_To_Phones_Sv = new StateVarsSwitch(Switch_OFF, false);
        private readonly StateVarsSwitch Int_TB_To_Phones_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Talkback on/off, which TalkBackSwitches spoofs to the TALKBACK_ON parameter of talkback
        /// channel 0.
        /// </summary>
        private readonly StateVarsSwitch Talkback_On_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Talkback level. It starts at DspDriver.Min_dBs and is spoofed to channel 0's
        /// TALKBACK_LEVEL by Talkback_levelFunction.
        /// </summary>
        private readonly StateVarsGain Talkback_level_Sv = new StateVarsGain(DspDriver.Min_dBs, false);
        /// <summary>
        /// Read-only view of the talkback level. Changes arrive only through messages.
        /// </summary>
        public float Talkback_level
        {
            get { return Talkback_level_Sv.Data; }
        }

        /// <summary>
        /// Gain used when the external talkback (channel index 1) is routed to phones or monitors.
        /// Ext_TB_TrimFunction also spoofs it to that channel.
        /// </summary>
        private readonly StateVarsGain Ext_TB_Trim_Sv = new StateVarsGain(DspDriver.Min_dBs, false);
        /// <summary>
        /// Read-only view of the external talkback trim.
        /// </summary>
        public float Ext_TB_Trim
        {
            get { return Ext_TB_Trim_Sv.Data; }
        }

        /// <summary>
        /// Gain passed to EnableTbtoPhones and Ext_TalkBackGain for the internal talkback channel
        /// (index 0).
        /// </summary>
        private readonly StateVarsGain TB_to_Phones_Trim_Sv = new StateVarsGain(DspDriver.Min_dBs, false);
        /// <summary>
        /// Colour for the external talkback switches. The ExtTB handlers set it to 0x40 when
        /// talkback channel 1 exists and to 0x00 when it does not, then notify it.
        /// </summary>
        private readonly StateVarsSwitch ExtSwitchColour = new StateVarsSwitch(0x40, false);

        /// <summary>
        /// These setters write Data directly and bypass the handlers. No subscriber is notified and
        /// no channel is updated until a handler runs.
        /// </summary>
        public byte Talkback_On
        {
            get { return Talkback_On_Sv.Data; }
            set { Talkback_On_Sv.Data = value; }
        }

        public byte Int_TB_To_Phones
        {
            get { return Int_TB_To_Phones_Sv.Data; }
            set { Int_TB_To_Phones_Sv.Data = value; }
        }

        public byte Ext_TB_To_Monitor
        {
            get { return Ext_TB_To_Monitor_Sv.Data; }
            set { Ext_TB_To_Monitor_Sv.Data = value; }
        }

        public byte Ext_TB_To_Phones
        {
            get { return Ext_TB_To_Phones_Sv.Data; }
            set { Ext_TB_To_Phones_Sv.Data = value; }
        }

        /// <summary>
        /// Talk_To_Buses and Talk_To_Bus are mutually exclusive. Each handler turns the other off
        /// when it turns on.
        /// </summary>
        public byte Talk_To_Buses
        {
            get { return Talk_To_Buses_Sv.Data; }
            set { Talk_To_Buses_Sv.Data = value; }
        }

        public byte Talk_To_Bus
        {
            get { return Talk_To_Bus_Sv.Data; }
            set { Talk_To_Bus_Sv.Data = value; }
        }

        /// <summary>
        /// LCR on, select and fader are applied to the first three scroll-order output channels by
        /// their handlers.
        /// </summary>
        private readonly StateVarsSwitch LCR_On_Sv = new StateVarsSwitch(Switch_OFF, false);
        private readonly StateVarsSwitch LCR_Sel_Sv = new StateVarsSwitch(Switch_OFF, false);
        /// <summary>
        /// Registered in SvMap without a handler. LCR_SelStatusFunction is empty and is not
        /// registered in SvFunctionMap.
        /// </summary>
        private readonly StateVarsSwitch LCR_Sel_Status_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// LCR fader level, sent as TRIM to the three LCR output channels.
        /// </summary>
        private readonly StateVarsGain LCR_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs, false);

        /// <summary>
        /// Dim switch. When non-zero, MonitorDimFunction applies MonitorDimTrimSv as TRIM on the
        /// centre, left and right listen channels. When zero, it applies 0 dB to them.
        /// </summary>
        private readonly StateVarsSwitch MonitorDim_SW_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Dim depth, starting at -20. Each change is re-applied through MonitorDimFunction and
        /// saved as a user option.
        /// </summary>
        private readonly StateVarsGain MonitorDimTrimSv = new StateVarsGain(-20, false);

        /// <summary>
        /// PFL trim, starting at DspDriver.Zero_dBs. A change makes every input channel run
        /// UpdatePFLTrim and is saved as a user option.
        /// </summary>
        private readonly StateVarsGain PFLTrimSv = new StateVarsGain(DspDriver.Zero_dBs, false);

        /// <summary>
        /// Level sent as FADER to listen channels 0 and 1.
        /// </summary>
        private readonly StateVarsGain MonitorLR_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs, false);

        /// <summary>
        /// Mono check switch. MonitorMonoChkFunction may force it back to 0, depending on LR source
        /// selection and solo monitoring.
        /// </summary>
        private readonly StateVarsSwitch MonitorMonoChk_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Sent as ENABLE to listen channels 0 and 1, and also to channel 2 on a T7 console type.
        /// </summary>
        private readonly StateVarsSwitch MonitorOn_Sv = new StateVarsSwitch(Switch_OFF, false);
        /// <summary>
        /// Centre source switch, applied to mix channel 2 unless solos are being monitored.
        /// </summary>
        private readonly StateVarsSwitch MonitorSourceC_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Written only in MonitorDimFunction, and only while IntTBOn is true.
        /// </summary>
        private readonly StateVarsSwitch PrevMonitorDim_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Sent as ENABLE to listen channel 2 only.
        /// </summary>
        private readonly StateVarsSwitch MonitorWedgeOn_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// LR source switch. Turning it off also forces mono check off.
        /// </summary>
        private readonly StateVarsSwitch MonitorSourceLR_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Level sent as FADER to listen channel 2.
        /// </summary>
        private readonly StateVarsGain MonitorWedge_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs, false);

        /// <summary>
        /// Mute-all has a handler that only re-notifies. No channel is touched here.
        /// </summary>
        private readonly StateVarsSwitch MUTE_ALL_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Sent as ENABLE to listen channels 3 and 4. This handler has no MaxMixChannels guard.
        /// </summary>
        private readonly StateVarsSwitch PhonesOn_Sv = new StateVarsSwitch(Switch_OFF, false);
        /// <summary>
        /// Level sent as FADER to listen channels 3 and 4.
        /// </summary>
        private readonly StateVarsGain Phones_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs, false);

        /// <summary>
        /// Solo-clear colour has no handler. The solo-clear switch runs MasterSoloClear on the
        /// parent device.
        /// </summary>
        private readonly StateVarsSwitch SoloClearColour_Sv = new StateVarsSwitch(Switch_OFF, false);
        private readonly StateVarsSwitch SoloClearSwitch_Sv = new StateVarsSwitch(Switch_OFF, false);
        /// <summary>
        /// S_I_P has a handler that only re-notifies.
        /// </summary>
        private readonly StateVarsSwitch S_I_P_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Backing switches for the Talk_To_Buses and Talk_To_Bus properties.
        /// </summary>
        private readonly StateVarsSwitch Talk_To_Buses_Sv = new StateVarsSwitch(Switch_OFF, false);
        private readonly StateVarsSwitch Talk_To_Bus_Sv = new StateVarsSwitch(Switch_OFF, false);

        /// <summary>
        /// Default display labels for the four monitor outputs. They are registered without
        /// handlers, so incoming text is stored and re-notified.
        /// </summary>
        private readonly StateVarsString MonLCRName_SV = new StateVarsString("LCR", false);
        private readonly StateVarsString MonLRName_SV = new StateVarsString("Monitor LR", false);
        private readonly StateVarsString MonWedgeName_SV = new StateVarsString("Wedge", false);
        private readonly StateVarsString MonPhoneName_SV = new StateVarsString("Phones", false);

        /// <summary>
        /// The mode switches start from raw byte values and have no handler.
        /// </summary>
        private readonly StateVarsSwitch ModeSvLCR = new StateVarsSwitch(0x0C, false);
        private readonly StateVarsSwitch ModeSv = new StateVarsSwitch(0x03, false);

        /// <summary>
        /// Open status colour has no handler.
        /// </summary>
        private readonly StateVarsSwitch OpenStatusSv = new StateVarsSwitch(0x00, false);

        /// <summary>
        /// Not readonly. The constructor sizes it to one Switch_OFF byte per output bus. It is not
        /// registered in SvMap.
        /// </summary>
        private StateVarsBlock TalkToBusSafeGroupSv = new StateVarsBlock(new Byte[] { Convert.ToByte(80) }, false);
        //=============================================================================
        public MonitorCtl(DeviceManager dm)
            : base(dm)
        {
            // Every later step casts MyDeviceManager to AudioDevice. If dm is another type, the
            // first cast throws, the catch below reports it, and SvMap and SvFunctionMap stay
            // empty.
            MyDeviceManager = dm;

            // Any exception here, such as a failed cast or a duplicate Add, is reported and
            // swallowed. The object is still built, but only the registrations made before the
            // failure exist.
            try
            {
                ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data = new Byte[((AudioDevice)MyDeviceManager).OutputBusArray.Length];
                // All three per-bus blocks get the length of OutputBusArray. With 8 buses, each
                // becomes 8 bytes. The loop below indexes them with the same counter, so they must
                // stay the same length.
                TalkToBusSafeGroupSv.Data = new Byte[((AudioDevice)MyDeviceManager).OutputBusArray.Length];
                TalkToBusesGlobalGroupSv.Data = new Byte[((AudioDevice)MyDeviceManager).OutputBusArray.Length];

                // Clears every bus entry to Switch_OFF in the device-owned group block and in both
                // local blocks.
                for (UInt16 i = 0; i < ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data.Length; i++)
                {
                    ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data[i] = Switch_OFF;
                    TalkToBusSafeGroupSv.Data[i] = Switch_OFF;
                    TalkToBusesGlobalGroupSv.Data[i] = Switch_OFF;
                }
                // Each pair registers a state variable and its handler under the same ID.
                // EntryPointMessage finds the variable through SvMap and the handler through
                // SvFunctionMap.
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.LR_Select, MonitorSourceLR_Sv);
                SvFunctionMap.Add(((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.LR_Select), MonitorSourceLRFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.C_Select, MonitorSourceC_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.C_Select, MonitorSourceCFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Phones, PhonesOn_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Phones, PhonesOnFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_On, MonitorOn_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_On, MonitorOnFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Wedge_On, MonitorWedgeOn_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Wedge_On, WedgeOnFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Phones_Fader, Phones_Fader_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Phones_Fader, Phones_FaderFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_LR_Fader, MonitorLR_Fader_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_LR_Fader, MonitorLR_FaderFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_Wedge_Fader, MonitorWedge_Fader_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_Wedge_Fader, MonitorWedge_FaderFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_Dim, MonitorDim_SW_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Monitor_Dim, MonitorDimFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.DimTrim, MonitorDimTrimSv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.DimTrim, MonitorDimTrimFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.PFLTrim, PFLTrimSv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.PFLTrim, PFLTrimFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.MonitorMonoChk, MonitorMonoChk_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.MonitorMonoChk, MonitorMonoChkFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_On, LCR_On_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_On, LCR_OnFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_Select, LCR_Sel_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_Select, LCR_SelFunction);

                // Registered without a handler, so messages for this ID are only stored and
                // re-notified.
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_Select_Status, LCR_Sel_Status_Sv);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_Fader, LCR_Fader_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_Fader, LCR_FaderFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Talk_To_Bus, Talk_To_Bus_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Talk_To_Bus, Talk_To_BusFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Talk_To_Buses, Talk_To_Buses_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.Talk_To_Buses, Talk_To_BusesFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.TalkBack_On, Talkback_On_Sv);
                // TalkBack_On and the three talkback routing IDs share TalkBackSwitches, which
                // branches on the ID it receives.
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.TalkBack_On, TalkBackSwitches);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.TalkBack_Level, Talkback_level_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.TalkBack_Level, Talkback_levelFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExtTB_To_Monitor, Ext_TB_To_Monitor_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExtTB_To_Monitor, TalkBackSwitches);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExtTB_To_Phones, Ext_TB_To_Phones_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExtTB_To_Phones, TalkBackSwitches);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.IntTB_To_Phones, Int_TB_To_Phones_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.IntTB_To_Phones, TalkBackSwitches);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExTB_Trim, Ext_TB_Trim_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExTB_Trim, Ext_TB_TrimFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.TB_to_Phones_Trim, TB_to_Phones_Trim_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.TB_to_Phones_Trim, TB_to_PhonesFunction);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.MonSoloClear, SoloClearSwitch_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.MonSoloClear, SoloClearSwitchFunction);

                // The colour variables are registered without handlers.
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.SoloClearColourStatus, SoloClearColour_Sv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.TB_Colour, ExtSwitchColour);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.SIP, S_I_P_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.SIP, S_I_P_Function);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.MuteAll, MUTE_ALL_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.MuteAll, MUTE_ALL_Function);
                // Registers the group block owned by the AudioDevice, not a local copy. Messages
                // for this ID therefore write straight into the device's TalkToBusesGroupSv, and
                // the loop below makes this object its Parent.
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.TALK_ToBusesGroup, ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.TALK_ToBusesGroup, TalkToBusesGroup_Function);

                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.OnOffStatusColour, OnOffStatusColourSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.SoloStatusColour, SoloStatusColourSv);

                // group SV's
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Name_LCR, MonLCRName_SV);
                // Names, modes and open status are stored and re-notified only. They have no
                // handlers.
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Name_LR, MonLRName_SV);
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Name_Phone, MonPhoneName_SV);
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.Name_Wedge, MonWedgeName_SV);
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.LMR_Mode, ModeSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.LCR_Mode, ModeSvLCR);
                SvMap.Add(StateVariablesIds.StateVariableIDs.MonitorControlIDs.OpenStatusColour, OpenStatusSv);

                // Runs after all Add calls, so every registered state variable, including the
                // device-owned group block, gets this object as Parent. Anything added to SvMap
                // after construction would not.
                foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.MonitorControlIDs, StateVars> kp in SvMap)
                {
                    kp.Value.Parent = this;
                }
            }
            catch (Exception ex)
            {
                // Construction errors are reported and not rethrown, so callers get a possibly
                // half-registered object.
                Galritra.Globals.ReportMsgError(ex);
            }
        }
        //=============================================================================
        public override UInt16 EntryPointMessage(Message message)
        {
            // Stays 0 if the message is not a SWITCH or GAIN, or if an exception occurs before the
            // ID is read. The "Can't find" log line then shows 0.
            UInt16 sv = 0;
            // Recorded before dispatch so the talkback handlers can tell whether the change came
            // from this object itself (SrcHandle == Handle) or from another sender.
            SavedRxHandle = message.SrcHandle;
            try
            {
                // SWITCH and GAIN follow the same steps. Decode into the state variable, then run
                // the handler if one exists, or only notify otherwise.
                switch (message.MessageType)
                {
                    case Message.eMsgType.SWITCH:
                        DataMsg switchMsg = (DataMsg)message;
                        sv = switchMsg.SvParamID;
                        StateVars tmpSvSwitch;
                        // Only the low byte of SvParamID selects the enum key. For example, 0x0105
                        // and 0x0005 both look up key 5. An unknown key leaves tmpSvSwitch null.
                        SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)sv, out tmpSvSwitch);
                        DecodeMessage(switchMsg, tmpSvSwitch);
                        CommandHandler commandHandlerSw;
                        // The handler is looked up with the untruncated UInt16, unlike the SvMap
                        // lookup above.
                        SvFunctionMap.TryGetValue((sv), out commandHandlerSw);

                        // A handler is responsible for its own NotifySubscriber calls. Without
                        // one, the decoded value is just re-notified.
                        if (commandHandlerSw != null)
                        {
                            commandHandlerSw(sv);
                        }
                        else
                        {
                            // Throws if the ID was not in SvMap, because tmpSvSwitch is then null.
                            // The catch below logs it as a missing SV.
                            tmpSvSwitch.NotifySubscriber();
                        }

                        break;

                    // Same steps as SWITCH, applied to gain values.
                    case Message.eMsgType.GAIN:
                        DataMsg gMsg = (DataMsg)message;
                        sv = gMsg.SvParamID;
                        StateVars tmpSvGain;
                        // Same low-byte key rule as the SWITCH case.
                        SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)sv, out tmpSvGain);
                        DecodeMessage(gMsg, tmpSvGain);

                        CommandHandler sh;
                        SvFunctionMap.TryGetValue((sv), out sh);
                        // As with switches, a registered handler does the notifying itself.
                        if (sh != null)
                        {
                            sh(sv);
                        }
                        else
                        {
                            // Also throws on an unknown ID, which is logged by the catch below.
                            tmpSvGain.NotifySubscriber();
                        }

                        break;

                    // Every other message type, including RESTORE_DEFAULTS, is passed unchanged to
                    // the base AudioObject.
                    default:
                        if (message.MessageType == Message.eMsgType.RESTORE_DEFAULTS)
                        {
                            base.EntryPointMessage(message);
                        }
                        else
                        {
                            base.EntryPointMessage(message);
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                // Logs the failing ID, the exception and a stack dump. The exception is not
                // rethrown, so the sender gets the normal 0 return.
                Logger.Write(String.Format("Can't find {0} SV in this object", sv), ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), ClassSettings.Default.ProcessName);
                dumpStack();
            }

            // Always 0. Changes reach clients through subscriber notifications, not a direct
            // reply.
            return 0; // no response. Event Handlers to send
        }

        /// <summary>
        /// Handles ExTB_Trim. The argument is ignored. If talkback channel 1 exists, the trim is
        /// spoofed to that channel's TALKBACK_LEVEL (only when another sender set it), subscribers
        /// are notified, and the gain is applied with Ext_TalkBackGain. If channel 1 is absent,
        /// nothing happens, not even a notification.
        /// </summary>
        public void Ext_TB_TrimFunction(UInt16 data)
        {
            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[1] != null)
            {
                InputChannel tbChannel = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[1];
                // Skips the spoof when this object sent the change itself.
                if (SavedRxHandle != Handle)
                {
                    SpoofGain spoof = new SpoofGain(tbChannel);
                    spoof.SetServer(tbChannel.Handle, (ushort)StateVariablesIds.StateVariableIDs.InputChannelIDs.TALKBACK_LEVEL, tbChannel.Handle);
                    spoof.Data = this.Ext_TB_Trim_Sv.Data;
                    spoof.SpoofData();
                    spoof.SendSpoof();
                }
                // Notifies before the DSP change is applied.
                Ext_TB_Trim_Sv.NotifySubscriber();

                tbChannel.Ext_TalkBackGain(Ext_TB_Trim_Sv.Data);
            }
        }
        //=============================================================================
        public override StateVars getSV(ushort SvNumber)
        {
            // Uses the same low-byte key rule as EntryPointMessage. Returns null when the ID is
            // not registered.
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)SvNumber, out tmpSv);
            return tmpSv;
        }

        //=============================================================================
        public void TalkBackSwitches(UInt16 SvID)
        {
            // Handles TalkBack_On, IntTB_To_Phones, ExtTB_To_Phones and ExtTB_To_Monitor. Other
            // IDs match no case and do nothing. Exceptions are logged with a stack dump.
            try
            {
                StateVars tmpSv;
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)SvID, out tmpSv);
                switch (SvID)
                {
                    // Channel 0 is the internal talkback. When it exists, both branches below
                    // spoof the current on/off byte to its TALKBACK_ON, and only for changes from
                    // another sender. When it is missing, the switch is forced off so subscribers
                    // see it cannot be on.
                    case (UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.TalkBack_On:
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
                        {
                            InputChannel tbChannel = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];

                            if (Talkback_On_Sv.Data == Switch_ON)
                            {
                                if (SavedRxHandle != Handle)
                                {
                                    SpoofSwitch spoofSwitch = new SpoofSwitch(tbChannel);
                                    spoofSwitch.SetServer(tbChannel.Handle, (ushort)StateVariablesIds.StateVariableIDs.InputChannelIDs.TALKBACK_ON, tbChannel.Handle);
                                    spoofSwitch.Data = this.Talkback_On_Sv.Data;
                                    spoofSwitch.SpoofData();
                                    spoofSwitch.SendSpoof();
                                }
                            }
                            else
                            {
                                if (SavedRxHandle != Handle)
                                {
                                    SpoofSwitch spoofSwitch = new SpoofSwitch(tbChannel);
                                    spoofSwitch.SetServer(tbChannel.Handle, (ushort)StateVariablesIds.StateVariableIDs.InputChannelIDs.TALKBACK_ON, tbChannel.Handle);
                                    spoofSwitch.Data = this.Talkback_On_Sv.Data;
                                    spoofSwitch.SpoofData();
                                    spoofSwitch.SendSpoof();
                                }
                            }
                        }
                        else
                        {
                            Talkback_On_Sv.Data = Switch_OFF;
                        }
                        // Notifies in every outcome of this case.
                        Talkback_On_Sv.NotifySubscriber();
                        break;
                    // Enables or disables internal talkback to phones on channel 0, using
                    // TB_to_Phones_Trim_Sv as the gain and the switch state as the enable flag.
                    case (UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.IntTB_To_Phones:

                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
                        {
                            InputChannel tbChannel = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                            if (Int_TB_To_Phones_Sv.Data == Switch_ON) {
                                tbChannel.EnableTbtoPhones(TB_to_Phones_Trim_Sv.Data, true, true);
                            }
                            else {
                                tbChannel.EnableTbtoPhones(TB_to_Phones_Trim_Sv.Data, false, true);
                            }
                            Int_TB_To_Phones_Sv.NotifySubscriber();
                        }
                        else
                        {
                            // With no internal talkback channel, the request is overridden to off
                            // and re-notified.
                            Int_TB_To_Phones_Sv.Data = Switch_OFF;
                            Int_TB_To_Phones_Sv.NotifySubscriber();
                        }

                        break;
                    // External talkback to phones uses channel 1 and Ext_TB_Trim_Sv. The colour is
                    // 0x40 when the channel exists and 0x00 when it does not, and is notified
                    // after either branch.
                    case (UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExtTB_To_Phones:
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[1] != null)
                        {
                            InputChannel tbChannel = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[1];

                            ExtSwitchColour.Data = 0x40;

                            if (Ext_TB_To_Phones_Sv.Data == Switch_ON)
                            {
                                tbChannel.EnableTbtoPhones(Ext_TB_Trim_Sv.Data, true, true);
                            }
                            else
                            {
                                // In the off branch, subscribers are notified before
                                // EnableTbtoPhones runs and again after it.
                                Ext_TB_To_Phones_Sv.Data = Switch_OFF;
                                Ext_TB_To_Phones_Sv.NotifySubscriber();
                                tbChannel.EnableTbtoPhones(Ext_TB_Trim_Sv.Data, false, true);
                            }
                            Ext_TB_To_Phones_Sv.NotifySubscriber();
                        }
                        else
                        {
                            // A missing channel 1 forces the switch off and sets the colour to
                            // 0x00.
                            Ext_TB_To_Phones_Sv.Data = Switch_OFF;
                            Ext_TB_To_Phones_Sv.NotifySubscriber();
                            ExtSwitchColour.Data = 0x00;
                        }
                        ExtSwitchColour.NotifySubscriber();
                        break;

                    // Same pattern as ExtTB_To_Phones, but it drives EnableTbtoMonitors and the
                    // monitor switch.
                    case (UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.ExtTB_To_Monitor:

                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[1] != null)
                        {
                            InputChannel tbChannel = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[1];

                            ExtSwitchColour.Data = 0x40;

                            if (Ext_TB_To_Monitor_Sv.Data == Switch_ON)
                            {
                                tbChannel.EnableTbtoMonitors(Ext_TB_Trim_Sv.Data, true, true);
                            }
                            else
                            {
                                // In the off branch, subscribers are notified before
                                // EnableTbtoMonitors runs and again after it.
                                Ext_TB_To_Monitor_Sv.Data = Switch_OFF;
                                Ext_TB_To_Monitor_Sv.NotifySubscriber();
                                tbChannel.EnableTbtoMonitors(Ext_TB_Trim_Sv.Data, false, true);
                            }
                            Ext_TB_To_Monitor_Sv.NotifySubscriber();
                        }
                        else
                        {
                            // A missing channel 1 forces the monitor switch off and sets the
                            // colour to 0x00.
                            Ext_TB_To_Monitor_Sv.Data = Switch_OFF;
                            Ext_TB_To_Monitor_Sv.NotifySubscriber();
                            ExtSwitchColour.Data = 0x00;
                        }
                        ExtSwitchColour.NotifySubscriber();
                        break;

                }
            }
            catch (Exception ex)
            {
                // Any failure in the four cases is logged, and the handler returns normally.
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Handles LCR_Fader when mix channels exist. It sends the gain as TRIM to the scroll-order
        /// output channels 0, 1 and 2, named here as left, right and centre. A name missing from
        /// ObjectNameMap gives a null channel, and the resulting exception is logged.
        /// </summary>
        public void LCR_FaderFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSvG;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSvG);

                    // Notification happens before the channels are updated.
                    tmpSvG.NotifySubscriber();

                    AudioDevice parent = (AudioDevice)MyDeviceManager;
                    BaseObject obj;
                    parent.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(0), out obj);
                    OutputChannel oc = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(1), out obj);
                    OutputChannel ocRight = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(2), out obj);
                    OutputChannel ocCentre = (OutputChannel)obj;

                    // One DataMsg is reused. Only DestHandle changes between the three sends, so
                    // all three receive the same TRIM value.
                    DataMsg msg = new DataMsg();
                    msg.DataFloat = ((StateVarsGain)tmpSvG).Data;
                    msg.DestHandle = oc.Handle;
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.TRIM;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    // Delivered by calling the channel's EntryPointMessage directly, so each
                    // channel has processed the value before the next send.
                    oc.EntryPointMessage(msg);
                    msg.DestHandle = ocRight.Handle;
                    ocRight.EntryPointMessage(msg);
                    msg.DestHandle = ocCentre.Handle;
                    ocCentre.EntryPointMessage(msg);
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex, ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Handles LCR_On. It wraps the switch byte in a one-byte block and sends it as ON to the
        /// same three scroll-order output channels as the LCR fader.
        /// </summary>
        public void LCR_OnFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSv;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);
                    tmpSv.NotifySubscriber();

                    AudioDevice parent = (AudioDevice)MyDeviceManager;
                    BaseObject obj;
                    parent.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(0), out obj);
                    OutputChannel oc = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(1), out obj);
                    OutputChannel ocRight = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(2), out obj);
                    OutputChannel ocCentre = (OutputChannel)obj;

                    DataMsg msg = new DataMsg();
                    Byte[] b = new Byte[] { ((StateVarsSwitch)tmpSv).Data };
                    msg.DataBlock = b;
                    msg.DestHandle = oc.Handle;
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.ON;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    oc.EntryPointMessage(msg);
                    msg.DestHandle = ocRight.Handle;
                    ocRight.EntryPointMessage(msg);
                    msg.DestHandle = ocCentre.Handle;
                    ocCentre.EntryPointMessage(msg);
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Handles LCR_Select. It only notifies, and only when mix channels exist. There is no try
        /// block here, so a missing key throws to EntryPointMessage's catch.
        /// </summary>
        public void LCR_SelFunction(UInt16 data)
        {
            if (MaxMixChannels != 0)
            {
                StateVars tmpSv;
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

                tmpSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Empty and not registered in SvFunctionMap.
        /// </summary>
        public void LCR_SelStatusFunction(UInt16 data)
        {
        }

        /// <summary>
        /// Applies the dim switch read from SvMap under (Byte)data, so callers must pass the ID it
        /// is registered under. When the switch is on, the dim trim goes to all three listen
        /// channels. When it is off, 0 dB goes to them. For example, with a trim of -20, dim on
        /// sends -20 to the centre, left and right channels, and dim off sends 0 to each.
        /// </summary>
        public void MonitorDimFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSv;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

                    tmpSv.NotifySubscriber();

                    if (IntTBOn)
                    {
                        // Remembers the dim state only when IntTBOn is set.
                        PrevMonitorDim_Sv.Data = MonitorDim_SW_Sv.Data;
                    }
                    AudioDevice parent = (AudioDevice)MyDeviceManager;

                    BaseObject obj;
                    // Listen channel names are indexed 2, 0, 1 here (centre, left, right by
                    // variable name). The same order is used for the sends below.
                    parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out obj);
                    OutputChannel ocCentre = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[0], out obj);
                    OutputChannel ocLeft = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[1], out obj);
                    OutputChannel ocRight = (OutputChannel)obj;

                    DataMsg msg = new DataMsg();
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;
                    // Any non-zero switch value counts as dim on.
                    if (((StateVarsSwitch)tmpSv).Data != 0)
                    {
                        msg.DestHandle = ocCentre.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.TRIM;
                        msg.DataFloat = MonitorDimTrimSv.Data;
                        ocCentre.EntryPointMessage(msg);
                        msg.DestHandle = ocLeft.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.TRIM;
                        msg.DataFloat = MonitorDimTrimSv.Data;
                        ocLeft.EntryPointMessage(msg);
                        msg.DestHandle = ocRight.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.TRIM;
                        msg.DataFloat = MonitorDimTrimSv.Data;
                        ocRight.EntryPointMessage(msg);
                    }
                    else
                    {
                        msg.DestHandle = ocCentre.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.TRIM;
                        // Off writes an explicit 0 dB trim, so the trim from an earlier dim is
                        // replaced on all three channels.
                        msg.DataFloat = 0f;
                        ocCentre.EntryPointMessage(msg);
                        msg.DestHandle = ocLeft.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.TRIM;
                        msg.DataFloat = 0f;
                        ocLeft.EntryPointMessage(msg);
                        msg.DestHandle = ocRight.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.TRIM;
                        msg.DataFloat = 0f;
                        ocRight.EntryPointMessage(msg);

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Handles Monitor_LR_Fader. It sends the gain as FADER to listen channels 0 and 1 after
        /// notifying.
        /// </summary>
        public void MonitorLR_FaderFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSv;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

                    tmpSv.NotifySubscriber();

                    AudioDevice parent = (AudioDevice)MyDeviceManager;
                    BaseObject obj;
                    parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[0], out obj);
                    OutputChannel ocLeft = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[1], out obj);
                    OutputChannel ocRight = (OutputChannel)obj;

                    DataMsg msg = new DataMsg();
                    msg.DataFloat = ((StateVarsGain)tmpSv).Data;
                    msg.DestHandle = ocLeft.Handle;
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.FADER;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    ocLeft.EntryPointMessage(msg);
                    msg.DestHandle = ocRight.Handle;
                    ocRight.EntryPointMessage(msg);
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Decides the effective mono-check state and pushes it to mix channels 0 and 1. The
        /// request is refused and forced to 0, with a notify and no channel change, when mono is
        /// not already applied and either the LR source is off or solos are being monitored. If
        /// mono is applied and the LR source is off, the value is forced to 0 and the undo path
        /// below runs. In every other case, the requested value is used.
        /// </summary>
        public void MonitorMonoChkFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSv;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);
                    // Example: MonitorSourceLR_Sv = 0, MonoChk = false, request 1. The switch is
                    // reset to 0, notified, and the method returns without sending anything.
                    if ((MonitorSourceLR_Sv.Data == 0 && MonoChk == false) || (SolosMonitoring == true && MonoChk == false))
                    {
                        ((StateVarsSwitch)tmpSv).Data = 0;
                        tmpSv.NotifySubscriber();
                        return;
                    }
                    else if (MonitorSourceLR_Sv.Data == 0 && MonoChk == true)
                    {
                        ((StateVarsSwitch)tmpSv).Data = 0;
                    }

                    // Reached only when the value will actually be applied, either as the
                    // requested value or as a forced undo.
                    tmpSv.NotifySubscriber();

                    AudioDevice parent = (AudioDevice)MyDeviceManager;
                    BaseObject obj;
                    parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[0], out obj);
                    OutputChannel oc = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[1], out obj);
                    OutputChannel ocR = (OutputChannel)obj;

                    DataMsg msg = new DataMsg();
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;

                    // The on branch keeps this block, so every message in it carries the switch
                    // byte 1.
                    Byte[] b = new Byte[] { ((StateVarsSwitch)tmpSv).Data };
                    msg.DataBlock = b;

                    // Only exactly 1 applies mono. Any other value takes the undo branch.
                    if (((StateVarsSwitch)tmpSv).Data == 1)
                    {
                        // For mono, both mix channels get source gain left/right and insert
                        // left/right set to -6 in their own state variables before each matching
                        // parameter is sent.
                        MonoChk = true;
                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_LEFT)).Data = -6;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT)).Data = -6;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_LEFT)).Data = -6;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT)).Data = -6;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);

                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT)).Data = -6;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT)).Data = -6;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT)).Data = -6;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT)).Data = -6;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);
                    }
                    else
                    {
                        // The undo branch resets those gains to 0 and sends per-parameter byte
                        // blocks. The left mix channel gets 1 for BASIC_INSERT_ON and insert-left,
                        // and 0 for source-gain-right and insert-right. The right mix channel gets
                        // the mirror pattern: 0, 1 and 0, 1.
                        MonoChk = false;
                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_LEFT)).Data = 0;
                        b = new Byte[] { (1) };
                        msg.DataBlock = b;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT)).Data = 0;
                        b = new Byte[] { (0) };
                        msg.DataBlock = b;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_LEFT)).Data = 0;
                        b = new Byte[] { (0) };
                        msg.DataBlock = b;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT)).Data = 0;
                        b = new Byte[] { (1) };
                        msg.DataBlock = b;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);

                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT)).Data = 0;
                        b = new Byte[] { (1) };
                        msg.DataBlock = b;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT)).Data = 0;
                        b = new Byte[] { (0) };
                        msg.DataBlock = b;
                        msg.DestHandle = oc.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        oc.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT)).Data = 0;
                        b = new Byte[] { (0) };
                        msg.DataBlock = b;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);
                        ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT)).Data = 0;
                        b = new Byte[] { (1) };
                        msg.DataBlock = b;
                        msg.DestHandle = ocR.Handle;
                        msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                        msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                        ocR.EntryPointMessage(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception object itself, unlike most handlers here, which log
                // ex.ToString().
                Logger.Write(ex, ClassSettings.Default.ProcessName);
                dumpStack();
            }
        }

        /// <summary>
        /// Handles Monitor_On. It sends the switch byte as ENABLE to listen channels 0 and 1, and
        /// also to listen channel 2 when the console type is T7.
        /// </summary>
        public void MonitorOnFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSv;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

                    tmpSv.NotifySubscriber();
                    BaseObject obj;
                    OutputChannel ocL;
                    OutputChannel ocR;
                    AudioDevice parent = (AudioDevice)MyDeviceManager;
                    parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[0], out obj);
                    ocL = (OutputChannel)obj;
                    parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[1], out obj);
                    ocR = (OutputChannel)obj;


                    DataMsg msg = new DataMsg();
                    Byte[] b = new Byte[] { ((StateVarsSwitch)tmpSv).Data };
                    msg.DataBlock = b;
                    msg.DestHandle = ocL.Handle;
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.ENABLE;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    ocL.EntryPointMessage(msg);
                    msg.DestHandle = ocR.Handle;
                    ocR.EntryPointMessage(msg);
                    // Channel 2 is enabled together with L and R only on T7.
                    if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.T7)
                    {
                        parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out obj);
                        OutputChannel ocCenter = (OutputChannel)obj;
                        msg.DestHandle = ocCenter.Handle;
                        ocCenter.EntryPointMessage(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Handles Wedge_On. It sends the switch byte as ENABLE to listen channel 2 only.
        /// </summary>
        public void WedgeOnFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSv;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

                    tmpSv.NotifySubscriber();

                    AudioDevice ad = (AudioDevice)MyDeviceManager;

                    BaseObject obj;
                    ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out obj);
                    OutputChannel ocC = (OutputChannel)obj;
                    DataMsg msg = new DataMsg();
                    Byte[] b = new Byte[] { ((StateVarsSwitch)tmpSv).Data };
                    msg.DataBlock = b;
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.ENABLE;
                    msg.DestHandle = ocC.Handle;
                    ocC.EntryPointMessage(msg);
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Handles C_Select. It always notifies first. While solos are monitored, it stops there,
        /// leaving mix channel 2 unchanged until SwitchMonitorToSoloBus leaves solo mode and calls
        /// this again.
        /// </summary>
        public void MonitorSourceCFunction(UInt16 data)
        {
            try
            {
                if (MaxMixChannels != 0)
                {
                    StateVars tmpSv;
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

                    tmpSv.NotifySubscriber();

                    if (SolosMonitoring) { return; }

                    AudioDevice ad = (AudioDevice)MyDeviceManager;

                    BaseObject obj;
                    // Mix channel 2 is the centre mix channel.
                    ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[2], out obj);

                    OutputChannel ocC = (OutputChannel)obj;

                    DataMsg msg = new DataMsg();
                    Byte[] b = new Byte[] { ((StateVarsSwitch)tmpSv).Data };
                    msg.DataBlock = b;
                    msg.DestHandle = ocC.Handle;
                    msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                    msg.SrcHandle = Handle;
                    ((StateVarsGain)ocC.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_LEFT)).Data = -6;
                    ((StateVarsGain)ocC.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT)).Data = -6;
                    ((StateVarsGain)ocC.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON)).Data = 0;
                    // Every message from here carries the same C_Select byte, while the parameter
                    // ID changes per send.
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    ocC.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    ocC.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                    msg.DestHandle = ocC.Handle;
                    ocC.EntryPointMessage(msg);
                    ((StateVarsGain)ocC.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT)).Data = -6;
                    ((StateVarsGain)ocC.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT)).Data = -6;
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    ocC.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                    msg.DestHandle = ocC.Handle;
                    ocC.EntryPointMessage(msg);
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName); dumpStack();
            }
        }

        /// <summary>
        /// Handles LR_Select. It has no try block, so exceptions surface to its caller. Turning LR
        /// off, or being in solo mode, first forces mono check off and runs the mono-check logic to
        /// undo it. Then it notifies, and unless solos are monitored, it sends the switch byte to
        /// the insert parameters of mix channels 0 and 1.
        /// </summary>
        public void MonitorSourceLRFunction(UInt16 data)
        {
            if (MaxMixChannels != 0)
            {
                StateVars tmpSv;
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);
                // Handles both the case where the LR source is off and the case where solos
                // override it.
                if (((StateVarsSwitch)tmpSv).Data == 0 || SolosMonitoring) {
                    MonitorMonoChk_Sv.Data = 0;
                    MonitorMonoChk_Sv.NotifySubscriber();
                    // MonitorMonoChkFunction reads the switch stored under key (Byte)94. The
                    // mono-check switch was set to 0 just before, and that value drives the undo
                    // path.
                    MonitorMonoChkFunction(94);
                }
                tmpSv.NotifySubscriber();
                // In solo mode, the notification above is the only effect.
                if (SolosMonitoring == true) { return; }

                AudioDevice parent = (AudioDevice)MyDeviceManager;
                BaseObject obj;
                parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[0], out obj);
                OutputChannel oc = (OutputChannel)obj;
                parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[1], out obj);
                OutputChannel ocR = (OutputChannel)obj;
                parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[2], out obj);
                OutputChannel ocC = (OutputChannel)obj;

                DataMsg msg = new DataMsg();
                Byte[] b = new Byte[] { ((StateVarsSwitch)tmpSv).Data };
                msg.DataBlock = b;
                msg.DestHandle = oc.Handle;
                msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                msg.SrcHandle = Handle;
                ((StateVarsGain)oc.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON)).Data = -6;
                ((StateVarsGain)ocR.getSV((ushort)OutputChannel.OutputChannelIDs.BASIC_INSERT_INSERT_ON)).Data = -6;

                msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                oc.EntryPointMessage(msg);
                msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON;
                msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                oc.EntryPointMessage(msg);
                msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                msg.DestHandle = ocR.Handle;
                ocR.EntryPointMessage(msg);
                msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON;
                msg.DestHandle = ocR.Handle;
                ocR.EntryPointMessage(msg);
                msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                oc.EntryPointMessage(msg);
                msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                msg.DestHandle = ocR.Handle;
                ocR.EntryPointMessage(msg);
            }
        }

        /// <summary>
        /// Handles Monitor_Wedge_Fader. It sends the gain as FADER to listen channel 2. There is no
        /// try block.
        /// </summary>
        public void MonitorWedge_FaderFunction(UInt16 data)
        {
            if (MaxMixChannels != 0)
            {
                StateVars tmpSv;
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

                tmpSv.NotifySubscriber();

                AudioDevice ad = (AudioDevice)MyDeviceManager;

                BaseObject obj;
                ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out obj);
                OutputChannel ocC = (OutputChannel)obj;
                DataMsg msg = new DataMsg();
                msg.DataFloat = ((StateVarsGain)tmpSv).Data;
                msg.DestHandle = ocC.Handle;
                msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                msg.SrcHandle = Handle;
                msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.FADER;
                msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                ocC.EntryPointMessage(msg);
            }
        }

        /// <summary>
        /// Handles DimTrim. It notifies, re-runs the dim logic so the new depth takes effect at
        /// once, and then saves the value as a user option. For example, changing the trim from -20
        /// to -10 with dim on resends -10 to the three listen channels. With dim off, it resends 0.
        /// </summary>
        public void MonitorDimTrimFunction(UInt16 data)
        {
            if (MaxMixChannels != 0)
            {
                MonitorDimTrimSv.NotifySubscriber();
                // MonitorDimFunction looks up its switch under (Byte)91.
                MonitorDimFunction(91);
                ((AudioDevice)MyDeviceManager).UserOptions.UpdateSingleUserOption((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.DimTrim, MonitorDimTrimSv.Data, true);
            }
        }

        /// <summary>
        /// Handles PFLTrim. It has no MaxMixChannels guard. It notifies, saves the user option,
        /// then asks every input channel, found by name, to recompute its PFL trim. With
        /// MaxInputChannels = 0, the loop does nothing.
        /// </summary>
        public void PFLTrimFunction(UInt16 data)
        {
            PFLTrimSv.NotifySubscriber();
            ((AudioDevice)MyDeviceManager).UserOptions.UpdateSingleUserOption((UInt16)StateVariablesIds.StateVariableIDs.MonitorControlIDs.PFLTrim, PFLTrimSv.Data, true);
            // An input channel name missing from ObjectNameMap makes UpdatePFLTrim throw on null.
            // That aborts the remaining channels.
            for (UInt32 i = 0; i < MaxInputChannels; i++)
            {
                BaseObject obj;
                ((AudioDevice)MyDeviceManager).ObjectNameMap.TryGetValue(SystemInputChannelNames[i], out obj);
                ((InputChannel)obj).UpdatePFLTrim();
            }
        }

        /// <summary>
        /// Handles MuteAll by re-notifying only.
        /// </summary>
        public void MUTE_ALL_Function(UInt16 data)
        {
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

            tmpSv.NotifySubscriber();
        }

        /// <summary>
        /// Handles TALK_ToBusesGroup, whose value lives in the device's TalkToBusesGroupSv. It
        /// always notifies. If talkback channel 0 exists, it also re-notifies Talk_To_Buses and,
        /// while that is on, sends the updated bus set to the channel.
        /// </summary>
        public void TalkToBusesGroup_Function(UInt16 data)
        {
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);
            tmpSv.NotifySubscriber();

            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                Talk_To_Buses_Sv.NotifySubscriber();

                if (Talk_To_Buses_Sv.Data == Switch_ON)
                {

                    ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0].processTalkToBusesStatus(((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data);
                }
            }
        }

        /// <summary>
        /// Handles Phones. It sends the switch byte as ENABLE to listen channels 3 and 4. There is
        /// no MaxMixChannels guard and no try block.
        /// </summary>
        public void PhonesOnFunction(UInt16 data)
        {
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

            tmpSv.NotifySubscriber();

            AudioDevice parent = (AudioDevice)MyDeviceManager;
            BaseObject objL;
            BaseObject objR;
            parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[3], out objL);
            OutputChannel ocL = (OutputChannel)objL;
            parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[4], out objR);
            OutputChannel ocR = (OutputChannel)objR;

            DataMsg msg = new DataMsg();
            Byte[] b = new Byte[] { ((StateVarsSwitch)tmpSv).Data };
            msg.DataBlock = b;
            msg.DestHandle = ocL.Handle;
            msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
            msg.SrcHandle = Handle;
            msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.ENABLE;
            msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
            ocL.EntryPointMessage(msg);
            msg.DestHandle = ocR.Handle;
            ocR.EntryPointMessage(msg);
        }

        /// <summary>
        /// Handles Phones_Fader. It sends the gain as FADER to listen channels 3 and 4.
        /// </summary>
        public void Phones_FaderFunction(UInt16 data)
        {
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

            tmpSv.NotifySubscriber();

            AudioDevice parent = (AudioDevice)MyDeviceManager;
            BaseObject objL;
            BaseObject objR;
            parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[3], out objL);
            OutputChannel ocL = (OutputChannel)objL;
            parent.ObjectNameMap.TryGetValue(SystemListenChannelNames[4], out objR);
            OutputChannel ocR = (OutputChannel)objR;

            DataMsg msg = new DataMsg();
            msg.DataFloat = ((StateVarsGain)tmpSv).Data;
            msg.DestHandle = ocL.Handle;
            msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
            msg.SrcHandle = Handle;
            msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.FADER;
            msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
            ocL.EntryPointMessage(msg);
            msg.DestHandle = ocR.Handle;
            ocR.EntryPointMessage(msg);
        }

        /// <summary>
        /// Handles MonSoloClear. It notifies, then asks the parent device to clear solos. It casts
        /// Parent rather than MyDeviceManager.
        /// </summary>
        public void SoloClearSwitchFunction(UInt16 data)
        {
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

            tmpSv.NotifySubscriber();

            ((AudioDevice)Parent).MasterSoloClear(StateVariablesIds.StateVariableIDs.AudioDeviceIDs.MASTER_SOLO_CLEAR_CHANNEL);
        }

        /// <summary>
        /// Handles SIP by re-notifying only.
        /// </summary>
        public void S_I_P_Function(UInt16 data)
        {
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

            tmpSv.NotifySubscriber();
        }

        /// <summary>
        /// Handles TalkBack_Level. When talkback channel 0 exists, it spoofs the level to the
        /// channel's TALKBACK_LEVEL if another sender set it, notifies, and then re-applies
        /// talkback gain per output bus. A bus is adjusted if it is soloed, or if talk-to-buses is
        /// on. For example, with 8 buses, buses 2 and 5 soloed and talk-to-buses off, only
        /// AdjustTalkBackGain(2) and (5) run. With talk-to-buses on, all 8 run.
        /// </summary>
        public void Talkback_levelFunction(UInt16 data)
        {
            StateVars tmpSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)(Byte)data, out tmpSv);

            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                InputChannel tbChannel = (InputChannel)((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                if (SavedRxHandle != Handle)
                {
                    SpoofGain spoof = new SpoofGain(tbChannel);
                    spoof.SetServer(tbChannel.Handle, (ushort)StateVariablesIds.StateVariableIDs.InputChannelIDs.TALKBACK_LEVEL, tbChannel.Handle);
                    spoof.Data = this.Talkback_level_Sv.Data;
                    spoof.SpoofData();
                    spoof.SendSpoof();
                }
                // Without talkback channel 0, nothing runs, including this notification.
                Talkback_level_Sv.NotifySubscriber();

                for (UInt16 i = 0; i < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; i++)
                {
                    if (((AudioDevice)MyDeviceManager).OutputBusArray[i].OutputSoloStatus == Switch_ON)
                    {
                        tbChannel.AdjustTalkBackGain(i);
                    }
                    else
                    {
                        if (Talk_To_Buses_Sv.Data == Switch_ON)
                        {
                            tbChannel.AdjustTalkBackGain(i);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Handles Talk_To_Buses when talkback channel 0 exists. Turning it on first forces
        /// Talk_To_Bus off, notifies, and clears that mode on the channel using the all-off global
        /// block. Then the channel receives the buses state together with the device's current
        /// group block.
        /// </summary>
        public void Talk_To_BusesFunction(UInt16 data)
        {
            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                Talk_To_Buses_Sv.NotifySubscriber();

                if ((Talk_To_Buses_Sv.Data == Switch_ON) && (Talk_To_Buses_Sv.Data == Switch_ON)) { Talk_To_Bus_Sv.Data = Switch_OFF; Talk_To_Bus_Sv.NotifySubscriber(); ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0].processTalkToBusStatus(Talk_To_Bus_Sv.Data, TalkToBusesGlobalGroupSv.Data); }
                ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0].processTalkToBusesStatus(Talk_To_Buses_Sv.Data, ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data);
            }
        }

        /// <summary>
        /// Handles Talk_To_Bus. It is the mirror of Talk_To_BusesFunction, except that
        /// Talk_To_Buses is turned off only if it was actually on. After that, the single-bus state
        /// goes to the channel with the device's group block.
        /// </summary>
        public void Talk_To_BusFunction(UInt16 data)
        {
            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                Talk_To_Bus_Sv.NotifySubscriber();

                if ((Talk_To_Bus_Sv.Data == Switch_ON) && (Talk_To_Buses_Sv.Data == Switch_ON)) { Talk_To_Buses_Sv.Data = Switch_OFF; Talk_To_Buses_Sv.NotifySubscriber(); ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0].processTalkToBusesStatus(Talk_To_Buses_Sv.Data, TalkToBusesGlobalGroupSv.Data); }

                ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0].processTalkToBusStatus(Talk_To_Bus_Sv.Data, ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data);
            }
        }

        /// <summary>
        /// Handles TB_to_Phones_Trim. When talkback channel 0 exists, it notifies and applies the
        /// trim with Ext_TalkBackGain.
        /// </summary>
        public void TB_to_PhonesFunction(UInt16 data)
        {
            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                InputChannel tbChannel = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];

                TB_to_Phones_Trim_Sv.NotifySubscriber();

                tbChannel.Ext_TalkBackGain(TB_to_Phones_Trim_Sv.Data);
            }
        }

        /// <summary>
        /// Not registered in SvFunctionMap, so it is called directly with 1 to enter solo
        /// monitoring or any other value to leave it. Entering cancels mono check and sends 0 to
        /// the insert parameters of mix channels 0, 1 and 2. Leaving clears SolosMonitoring first,
        /// then replays the LR and C source handlers so the mix channels take back the current
        /// selections.
        /// </summary>
        public void SwitchMonitorToSoloBus(UInt16 data)
        {
            if (MaxMixChannels != 0)
            {
                AudioDevice parent = (AudioDevice)MyDeviceManager;
                BaseObject obj;
                parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[0], out obj);
                OutputChannel oc = (OutputChannel)obj;
                parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[1], out obj);
                OutputChannel ocR = (OutputChannel)obj;
                parent.ObjectNameMap.TryGetValue(SystemMixChannelNames[2], out obj);
                OutputChannel ocC = (OutputChannel)obj;

                DataMsg msg = new DataMsg();
                // Every message in the solo branch carries the byte 0.
                Byte[] b = new Byte[] { (Byte)0 };
                msg.DataBlock = b;
                msg.DestHandle = oc.Handle;
                msg.DestServerID = Message.eServerIDs.ANALOGUE_DSP;
                msg.SrcHandle = Handle;

                if (data == 1)
                {
                    SolosMonitoring = true;

                    // Mono must be undone before the inserts are overwritten.
                    // MonitorMonoChkFunction then sees MonoChk true and the switch at 0, so it
                    // runs its undo branch.
                    if (MonoChk == true)
                    {
                        MonitorMonoChk_Sv.Data = 0;
                        MonitorMonoChk_Sv.NotifySubscriber();
                        MonitorMonoChkFunction(94);
                    }

                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    oc.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    oc.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                    msg.DestHandle = ocR.Handle;
                    ocR.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON;
                    msg.DestHandle = ocR.Handle;
                    ocR.EntryPointMessage(msg);

                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON;
                    msg.DestHandle = ocC.Handle;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    ocC.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_ON_CHANNEL_SOURCE_GAIN_RIGHT;
                    msg.DestHandle = ocC.Handle;
                    ocC.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON;
                    msg.DestHandle = ocC.Handle;
                    ocC.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    ocC.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                    msg.DestHandle = ocC.Handle;
                    ocC.EntryPointMessage(msg);

                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_LEFT;
                    msg.DestHandle = oc.Handle;
                    msg.SourceServerID = Message.eServerIDs.ANALOGUE_DSP;
                    oc.EntryPointMessage(msg);
                    msg.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.OutputChannelIDs.BASIC_INSERT_INSERT_ON_RIGHT;
                    msg.DestHandle = ocR.Handle;
                    ocR.EntryPointMessage(msg);
                }
                else
                {
                    // Must be cleared before the replays, because both source handlers return
                    // early while SolosMonitoring is true.
                    SolosMonitoring = false;
                    MonitorSourceLRFunction((ushort)StateVariablesIds.StateVariableIDs.MonitorControlIDs.LR_Select);
                    MonitorSourceCFunction((ushort)StateVariablesIds.StateVariableIDs.MonitorControlIDs.C_Select);
                }
            }
        }

        /// <summary>
        /// For every state variable in SvMap marked DefaultsResetable, including the device-owned
        /// group block, the default is copied back and the variable is passed with its ID to
        /// ProcessRestoreDefaultValues. Variables not marked resettable keep their current values.
        /// </summary>
        public override void restoreDefaultValues()
        {
            foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.MonitorControlIDs, StateVars> kp in this.SvMap)
            {
                StateVars sv = kp.Value;
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    this.ProcessRestoreDefaultValues((ushort)kp.Key, sv);
                }
            }
        }
    }
};
