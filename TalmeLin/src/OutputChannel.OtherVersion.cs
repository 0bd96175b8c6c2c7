/*
 * Models one output bus. Its SVs live in SvMap and their handlers in SvFunctionMap, and the
 * constructor fills both from its own fields, its processing sections and one send object per
 * output channel. EntryPointMessage decodes each message into the mapped SV, or into SavedPatchsV
 * for patch ids. It then runs the handler or notifies subscribers, and mirrors most ids to a
 * paired channel. Handlers drive the DSP through FaderDriver and Micdriver and move socket claims
 * through the device manager. Patch and source changes pass TestForValidPatch, which zeroes any
 * source that clashes with the insert return, and the safe methods store, save and echo a byte
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using CDC_Globals;
using Galritra;
using Galritra.Events;
using Galritra.Messages;
using GalritraClassLib.Properties;
using SharedResources;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using GalritraDataLib;
using System.IO;
using System.Xml.Linq;
using OutputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds;
using OutputChannelBusModes = Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelBusModes;
using OutputChannelBusWidths = Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelBusWidths;
using AudioDeviceIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs;
using MonitorControlIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs.MonitorControlIDs;

namespace TalmeLin
{
    public class OutputChannel : AudioObject
    {
        // Process Outputs
        private enum PatchType
        {
            /// <summary>
            /// Tells TestForValidPatch which change is asking. It can be a direct or send source
            /// change, the insert button, or a return, direct or send patch. Each value leads to
            /// its own conflict test.
            /// </summary>
            DirectSrc,
            InsertSrc,
            InsertBtn,
            InsertRtnPatch,
            DirectPatch,
            SendPatch
        }
        /// <summary>
        /// Public fields that this class never assigns. When this channel's Name is
        /// SystemMixChannelNames[0] or [1], EntryPointMessage mirrors messages to
        /// LCRPairedChannelA.
        /// </summary>
        public OutputChannel LCRPairedChannelA;
        public OutputChannel LCRPairedChannelB;
        /// <summary>
        /// Partner used for stereo widths 2 and 3 and for the two listen channels. It must be set
        /// before a message arrives on such a channel. If it is null, the forwarding call throws
        /// and the outer catch reports it.
        /// </summary>
        public OutputChannel PairedChannel;

        /// <summary>
        /// Signature shared by every SvFunctionMap entry. Only the block-data path of
        /// EntryPointMessage passes the real automation flag. Frame data, the Left and Right entry
        /// points and internal callers all use the default false.
        /// </summary>
        public delegate void CommandHandler(UInt16 SvID, bool FromAutoMationFlag = false);

        /// <summary>
        /// Sized to MaxOutputChannels by InitAudioArrays and filled by the constructor loop, one
        /// send object per output channel. SetBusColourFunction and upDateBusDriverSends walk its
        /// whole length, so every slot must hold an object by then.
        /// </summary>
        private OutBusObject[] BusObjectArray;
        private readonly Dynamics DynamicsSection;
        private readonly AudioEQ EqSection;
        private readonly AudioGEQ GeqSection;
        /// <summary>
        /// Created near the end of the full constructor's try block. Every safe method calls into
        /// it, so those methods throw on the empty-shell constructor or after an early constructor
        /// failure.
        /// </summary>
        private FrameSelectObj SafeAssignObj;

        /// <summary>
        /// Receives the summed fader gain and the mute value, using the DSP id mapped from this
        /// module's index. ProcessOn, ProcessMasterOn, ProcessHardMute, ProcessSIP and
        /// UpdateSIPMutes all write its mute.
        /// </summary>
        public readonly FaderDspDriver FaderDriver;
        private readonly AudioPan MainMixSection;
        /// <summary>
        /// Carries trim, delay, insert and output patch routing. Patch handlers first set its
        /// socket and source reference properties and then call ProcessOutputpatch or a select
        /// method, so those properties must be current before the call.
        /// </summary>
        public readonly MicDspDriver Micdriver;
        public readonly AudioMonitor MonitorSection;
        /// <summary>
        /// Per-button solo-safe bytes written by Process_SS. Its length, MaxOutputChannels, bounds
        /// the button index.
        /// </summary>
        private Byte[] SoloSafeDataArray;
        /// <summary>
        /// Never assigned in this class. ProcessOn reads it: while it is true, the bus switch
        /// reaches the DSP only for a solo-safe bus.
        /// </summary>
        public bool SIPActive { get; set; }
        /// <summary>
        /// Passed unchanged to every Micdriver.SelectReturnSource call in this class.
        /// </summary>
        public bool NoInputPatched = false;

        /// <summary>
        /// Bit word for the direct, send and return patch state. UpdatesInputStaustFlags rebuilds
        /// it and narrows it to 16 bits before announcing it.
        /// </summary>
        private StateVarsSwitch16 OutputStatusSV = new StateVarsSwitch16(0, false);
        private StateVarsSwitch16 RightOutputStatusSV = new StateVarsSwitch16(0, false);

        /// <summary>
        /// Both capacities are only starting sizes. SvFunctionMap is filled with the indexer, so
        /// when an id is assigned twice the last handler stays, as happens with InputTrimSv. SvMap
        /// is filled with Add, so each id may appear only once; a second Add throws and ends the
        /// constructor's try block.
        /// </summary>
        public Dictionary<OutputChannelSvIds, CommandHandler> SvFunctionMap = new Dictionary<OutputChannelSvIds, CommandHandler>(340);
        public Dictionary<OutputChannelSvIds, StateVars> SvMap = new Dictionary<OutputChannelSvIds, StateVars>(550);

        /// <summary>
        /// Starts at 255. AssignVcaTo stores the low byte of the group number here and
        /// DeAssignVcaTo writes 0.
        /// </summary>
        private readonly StateVarsSwitch AssignedMuteGrpSv = new StateVarsSwitch(255, false);
        private readonly StateVarsSwitch AssignedVcaGrpSv = new StateVarsSwitch(255, false);

        // slot 7
        private readonly StateVarsGain BusFaderSv = new StateVarsGain(DspDriver.Min_dBs, ReSettableSV);
        /// <summary>
        /// Bus mode byte. SetBusColourFunction, ProcessHardMute, Process_SS, ProcessSIP and
        /// UpdateSIPMutes read it to pick the on/off colour, and EntryPointMessage reads it for
        /// Direct-mode delay forwarding.
        /// </summary>
        private readonly StateVarsSwitch BusModeSwSV = new StateVarsSwitch(0, false);
        /// <summary>
        /// Public width byte. EntryPointMessage's forwarding depends on its value, and
        /// ChangeBusWidth writes it together with CopyStereo.
        /// </summary>
        public readonly StateVarsSwitch BusWidthSv = new StateVarsSwitch(0, ReSettableSV);

        private readonly StateVarsString BusNameSv = new StateVarsString("Bus Name", false);
        private readonly StateVarsSwitch BusNoSv = new StateVarsSwitch(0, ReSettableSV);
        /// <summary>
        /// Staging slot for a requested socket. Patch handlers read the new socket from it while
        /// the patch SV still holds the old one. ResetRackInputAssignments,
        /// ResetRackOutputAssignments and RemoteSocketAssignment write it just before calling a
        /// handler, so nothing may change it between those two steps.
        /// </summary>
        private StateVarsSwitch16 SavedPatchsV = new StateVarsSwitch16(0, false);

        //Slot 9
        private readonly StateVarsTime DelaySV = new StateVarsTime(0, false);
        private readonly StateVarsSwitch DelayUnitsSV = new StateVarsSwitch(1, false);
        private readonly StateVarsSwitch DelaySwSV = new StateVarsSwitch(0, false);
        private readonly StateVarsGain SendTrimSV = new StateVarsGain(0, false);
        private readonly StateVarsBlock SafeBlock = new StateVarsBlock(new byte[] { Convert.ToByte(0x50) }, false);
        /// <summary>
        /// The three safe states. ProcessPatchingSafe ORs all three into byte 0 of the safe data,
        /// and ProcessEntireSafe ORs the entire and patching states. LSafe is reached through
        /// LocalSafe, whose setter clears the other two when given false.
        /// </summary>
        private bool EntireSafe = false;
        private bool PatchingSafe = false;
        private bool LSafe = false;
        /// <summary>
        /// Holds the block behind SafeData. It starts one byte long, so ProcessPatchingSafe and
        /// ProcessEntireSafe return at once until a block of at least two bytes has been stored.
        /// </summary>
        private StateVarsBlock SafeDataVal = new StateVarsBlock(new byte[] { Convert.ToByte(0x50) }, false);

        //Slot 10
        private readonly StateVarsSwitch InsertReturnEnableSwSv = new StateVarsSwitch(0, false);
        /// <summary>
        /// Current insert-return socket. TestForValidPatch and all the conflict tests compare
        /// against it. The ranges 203–234 and 235–298 are the two that can clash with an output
        /// socket.
        /// </summary>
        private readonly StateVarsSwitch16 InsertReturn_AudioPatchSv = new StateVarsSwitch16(0, false);
        private readonly StateVarsSwitch16 InsertSendAudio_PatchSv = new StateVarsSwitch16(0, false);
        /// <summary>
        /// Insert switch. At Switch_OFF, TestForValidPatch allows every change without checks. Its
        /// value is also handed to Micdriver.SelectReturnSource, and it is forced to 0 when the
        /// return becomes unpatched.
        /// </summary>
        public readonly StateVarsSwitch InsertReturnSwSv = new StateVarsSwitch(0, false);

        // Slot 11
        private readonly StateVarsString InsertReturnPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false);
        private readonly StateVarsString InsertSendPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false);
        /// <summary>
        /// Starts at socket 193, the same index that ProcessMicPatch always uses for the displayed
        /// name.
        /// </summary>
        private readonly StateVarsSwitch16 MicInput_PatchSv = new StateVarsSwitch16(193, false);
        private readonly StateVarsString MicPatchNameSv = new StateVarsString("Mic", false);

        // Slot 12
        private readonly StateVarsSwitch16 DirectOutputAudio_PatchSv = new StateVarsSwitch16(0, false);
        private readonly StateVarsString DirectOutputPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false);
        /// <summary>
        /// Insert-send source. The conflict tests set it to 0 and announce it when the send socket
        /// shares an offset with the return. The patch and source handlers pass it to Micdriver as
        /// a MixerSourceSelect.
        /// </summary>
        public readonly StateVarsSwitch16 InsertSendAudio_SourceSv = new StateVarsSwitch16(0, ReSettableSV);
        public readonly StateVarsSwitch16 MainOutputAudio_SourceSv = new StateVarsSwitch16(0x0300, ReSettableSV);

        // slot 13
        public readonly StateVarsSwitch16 DirectOutputAudio_SourceSv = new StateVarsSwitch16(0, ReSettableSV);

        // slot 14
        private readonly StateVarsGain MainSourceGainSv = new StateVarsGain(0, false);
        /// <summary>
        /// Master fader in dB. InitAsLCR sets it to Min_dBs on LCR channels.
        /// </summary>
        private readonly StateVarsGain MasterFaderSv = new StateVarsGain(DspDriver.Zero_dBs, false);
        /// <summary>
        /// Last gain sent by ProcessMasterFaderGain, clamped to Min_DSP_dBs..Max_dBs. It starts at
        /// Min_dBs.
        /// </summary>
        private float MasterGain = DspDriver.Min_dBs;
        /// <summary>
        /// Master switch. A value of 0 makes ProcessOn and ProcessMasterOn send mute value 0
        /// whatever the bus switch holds.
        /// </summary>
        private readonly StateVarsSwitch MasterNoSv = new StateVarsSwitch(Switch_ON, false);
        private readonly StateVarsSwitch MuteGrpSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch(0x60, false);
        private readonly StateVarsSwitch OnOffFlashStatusSv = new StateVarsSwitch(0x70, false);

        // slot 15
        private readonly StateVarsString MainOutputPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false);
        private readonly StateVarsSwitch16 MainOutputAudio_PatchSv = new StateVarsSwitch16(0, false);

        // Slot 16
        private readonly StateVarsSwitch OutputSoloPressAndHoldSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch OutputSoloPressedSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch OutputSoloReleasedSv = new StateVarsSwitch(0, false);
        /// <summary>
        /// Solo mode stored as a SoloModes byte. UpdateSoloStatus writes it, ProcessSIP chooses
        /// between muting and unmuting on it, and UpdatePFLTrim acts only when it holds PFL.
        /// </summary>
        public readonly StateVarsSwitch ChannelSoloModeSv = new StateVarsSwitch(2, false);
        private readonly StateVarsSwitch OutputSoloStatusSv = new StateVarsSwitch(0, false);

        // slot 17
        private readonly StateVarsSwitch SoloStatusColourSv = new StateVarsSwitch(0x60, false);
        private readonly StateVarsSwitch OutputSelectStatusSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch SelectStatusColourSv = new StateVarsSwitch(0x10, false);
        private readonly StateVarsSwitch OutputSelectPressAndHoldSv = new StateVarsSwitch(0, false);

        // Slot 18
        private readonly StateVarsSwitch OutputSelectPressedSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch OutputSelectReleasedSv = new StateVarsSwitch(0, false);
        public readonly StateVarsSwitch ChannelSelectModeSv = new StateVarsSwitch(1, false);
        private readonly StateVarsGain InsertReturnTrimSV = new StateVarsGain(0, false);

        // Slot 25
        private readonly StateVarsGain SecondSourceGainSv = new StateVarsGain(0, false);

        private readonly StateVarsGain TrimGainSV = new StateVarsGain(0, false);
        private readonly StateVarsString VcaAssignNameSv = new StateVarsString("", false);
        private readonly StateVarsSwitch ZeroTrimSv = new StateVarsSwitch(0, false);
        /// <summary>
        /// Added into both fader sums. It is not registered in SvMap, and nothing in this class
        /// changes it from 0 dB.
        /// </summary>
        private readonly StateVarsGain VcaGainSV = new StateVarsGain(DspDriver.Zero_dBs, false);

        private readonly StateVarsSwitch PrevMonitorDimSv = new StateVarsSwitch(0, false);
        /// <summary>
        /// Set by Process_SS. While it is 1, ProcessOn lets the bus switch through during SIP, and
        /// ProcessSIP only restores the mode colour.
        /// </summary>
        private readonly StateVarsSwitch SoloSafeSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch HardMuteSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch PandHStatusSv = new StateVarsSwitch(0, false);
        /// <summary>
        /// Toggle read through getSV by ProcessHardMute. At 0 the next press engages hard mute; at
        /// 1 the next press releases it.
        /// </summary>
        private readonly StateVarsSwitch HardMuteStatus = new StateVarsSwitch(0, ReSettableSV);

        // Slot 26
        private readonly StateVarsSwitch CopyStereo = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch CopyMode = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch CopySourceSv = new StateVarsSwitch(0, false);
        /// <summary>
        /// Mapped as BusModeSelect and written by ChangeBusSource.
        /// </summary>
        private readonly StateVarsSwitch SourceSv = new StateVarsSwitch(0, false);
        private readonly StateVarsBlock DisplayStatusBlockSv = new StateVarsBlock(new byte[] { 0, 0, 0, 0 }, false);

        // Slot 37
        private readonly StateVarsGain Dummy_Fader = new StateVarsGain(DspDriver.Min_dBs, false);
        private readonly StateVarsGain Dummy_Encoder = new StateVarsGain(DspDriver.Zero_dBs, false);
        private readonly StateVarsSwitch Dummy_Switch_OFF = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch Dummy_Switch_ON = new StateVarsSwitch(0, false);

        /// <summary>
        /// Builds the whole bus: the processing sections, the DSP and FPGA drivers, and the SV id
        /// tables. Any failure while building is reported and the half-built object is kept.
        /// </summary>
        public OutputChannel(DeviceManager dm, UInt32 ImoduleID, bool LCR = false)
            : base(dm)
        {
            // Must come first. GetConsoleSize fills MaxOutputChannels, which sizes the solo-safe
            // and bus-send arrays filled later on.
            InitAudioArrays();
            // ModuleID must be set before any driver or section setup, because every DSP and FPGA
            // id below is derived from ModuleID - 640.
            MyDeviceManager = dm;
            ModuleID = ImoduleID;
            LCRChannel = LCR;

            // The three sections are created before the try block, so a failure here propagates
            // out of the constructor instead of being reported.
            EqSection = new AudioEQ(this, 34);
            GeqSection = new AudioGEQ(this, 0x01D1);
            DynamicsSection = new Dynamics(this, 64);

            try
            {
                //SvMap At Output Channel Level
                SvMap.Add(OutputChannelSvIds.Bus_Name, BusNameSv);
                SvMap.Add(OutputChannelSvIds.BusMode, BusModeSwSV);
                SvMap.Add(OutputChannelSvIds.OutputChannelWidth, BusWidthSv);
                SvMap.Add(OutputChannelSvIds.CopyBusWdth, CopyStereo);
                SvMap.Add(OutputChannelSvIds.CopyBusMode, CopyMode);
                SvMap.Add(OutputChannelSvIds.SafeDataSv, SafeDataVal);
                SvMap.Add(OutputChannelSvIds.OutputOnStatus, OutputStatusSV);
                SvMap.Add(OutputChannelSvIds.OutoutRightOnStatus, RightOutputStatusSV);
                SvMap.Add(OutputChannelSvIds.InputTrimSv, TrimGainSV);
                SvMap.Add(OutputChannelSvIds.InsertReturnTrimSv, InsertReturnTrimSV);
                SvMap.Add(OutputChannelSvIds.InsertReturnSwSv, InsertReturnSwSv);
                SvMap.Add(OutputChannelSvIds.InsertReturnEnable, InsertReturnEnableSwSv);
                SvMap.Add(OutputChannelSvIds.InsertReturnPatchNameSv, InsertReturnPatchNameSv);
                SvMap.Add(OutputChannelSvIds.InsertReturn_AudioPatchSv, InsertReturn_AudioPatchSv);
                SvMap.Add(OutputChannelSvIds.SourceGainSelectSv, MainSourceGainSv);
                SvMap.Add(OutputChannelSvIds.BusSecondSource, SecondSourceGainSv);
                SvMap.Add(OutputChannelSvIds.InsertSendTrimSv, SendTrimSV);
                // Reset Sv's
                SvMap.Add(OutputChannelSvIds.ZeroInputTrimSv, ZeroTrimSv);
                SvMap.Add(OutputChannelSvIds.ZeroInsertReturnTrimSv, ZeroTrimSv);
                SvMap.Add(OutputChannelSvIds.ZeroInsertSendTrimSv, ZeroTrimSv);

                SvMap.Add(OutputChannelSvIds.InsertSendAudio_PatchSv, InsertSendAudio_PatchSv);
                SvMap.Add(OutputChannelSvIds.InsertSendAudio_PatchNameSv, InsertSendPatchNameSv);
                SvMap.Add(OutputChannelSvIds.DirectOutputAudio_PatchSv, DirectOutputAudio_PatchSv);
                SvMap.Add(OutputChannelSvIds.DirectOutputAudio_PatchNameSv, DirectOutputPatchNameSv);

                SvMap.Add(OutputChannelSvIds.MainOutputAudio_PatchSv, MainOutputAudio_PatchSv);
                SvMap.Add(OutputChannelSvIds.MainOutputAudio_PatchNameSv, MainOutputPatchNameSv);

                SvMap.Add(OutputChannelSvIds.InsertSendAudioSourceSv, InsertSendAudio_SourceSv);
                SvMap.Add(OutputChannelSvIds.BusOutAudioSourceSv, MainOutputAudio_SourceSv);
                SvMap.Add(OutputChannelSvIds.DirectOutAudioSourceSv, DirectOutputAudio_SourceSv);
                SvMap.Add(OutputChannelSvIds.MicPatchSv, MicInput_PatchSv);
                SvMap.Add(OutputChannelSvIds.MicPatchNameSv, MicPatchNameSv);

                SvMap.Add(OutputChannelSvIds.OutputDisplayStatusSV, DisplayStatusBlockSv);

                // An LCR channel gets the monitor section's LCR variant. Both variants take the
                // same base value.
                if (LCR)
                {
                    MonitorSection = new AudioMonitor(this, 0x1C4, true);
                }
                else
                {
                    MonitorSection = new AudioMonitor(this, 0x1C4);
                }

                MainMixSection = new AudioPan(this, 440);

                // The gain data and the FPGA output table come from DspDriver. The pan section
                // uses this module's table entry together with three pan gain parameter ids.
                DspDriver.FgpaGainData[] FpgaGainData;
                DspDriver.getDspOpPanGaindataArray(out FpgaGainData);

                ushort[] OutputCtohMappings;
                DspDriver.getFpgaOutputChannelMappings(out OutputCtohMappings);

                // The FPGA output mapping is indexed by the module index. A ModuleID below 640
                // wraps the unsigned subtraction and falls outside the table.
                MainMixSection.SetParameters(OutputCtohMappings[ModuleID - 640], FpgaGainData,
                    DspDriver.DspParameterIDs.OpPanGAINL, DspDriver.DspParameterIDs.OpPanGAINM,
                    DspDriver.DspParameterIDs.OpPanGAINR);

                // The fader driver, the mic driver's DSP id and all three processing sections use
                // the same id from getDspOutputChannelMappings for this module index, so they
                // address one DSP channel.
                FaderDriver = new FaderDspDriver();
                FaderDriver.SetModuleID(DspDriver.getDspOutputChannelMappings((UInt16)(ModuleID - 640)));
                FaderDriver.SetParameterIDs(DspDriver.DspParameterIDs.BusOutMux08);
                Micdriver = new MicDspDriver();
                // Micdriver gets the plain module index for both FPGA ids and the mapped id for
                // the DSP.
                Micdriver.SetOpFPGAModuleID((UInt16)(ModuleID - 640));
                Micdriver.SetFPGAModuleID((UInt16)(ModuleID - 640));
                Micdriver.SetDSPModuleID(DspDriver.getDspOutputChannelMappings((UInt16)(ModuleID - 640)));
                Micdriver.SetParameterIDs(DspDriver.DspParameterIDs.OpInsSendMuxADCH, DspDriver.DspParameterIDs.TrimGain,
                    DspDriver.DspParameterIDs.AdcHMuxMonIn, DspDriver.DspParameterIDs.OpInsRtnMuxIndepR,
                    DspDriver.DspParameterIDs.OpInsRtnMuxIndepL, DspDriver.DspParameterIDs.OpInsRtnMuxACV1, DspDriver.DspParameterIDs.AdcGain, DspDriver.DspParameterIDs.AdcHpfEnable, DspDriver.DspParameterIDs.Delay_Mixer_DlEnable);
                // Eq00
                EqSection.addSvToMap(SvMap);
                EqSection.addEqSvToFunctionMap(SvFunctionMap);
                EqSection.SetModuleID(DspDriver.getDspOutputChannelMappings((UInt16)(ModuleID - 640)));
                // GEQ
                GeqSection.addSvToMap(SvMap);
                GeqSection.addGeqSvOutputToFunctionMap(SvFunctionMap);
                GeqSection.SetModuleID(DspDriver.getDspOutputChannelMappings((UInt16)(ModuleID - 640)));
                // Dynamics
                DynamicsSection.addSvToMap(SvMap);
                DynamicsSection.addEqSvToFunctionMap(SvFunctionMap);
                DynamicsSection.SetModuleID(DspDriver.getDspOutputChannelMappings((UInt16)(ModuleID - 640)));

                // VCA Group;
                SvMap.Add(OutputChannelSvIds.BusAssignedVca, AssignedVcaGrpSv);

                // Mute Group
                SvMap.Add(OutputChannelSvIds.BusAssignedMute, AssignedMuteGrpSv);

                // Mute Master
                StateVarsGain MuteMaster_NameSv = new StateVarsGain(0, false);
                StateVarsSwitch MuteMaster_ModeSv = new StateVarsSwitch(0, false);

                SvMap.Add(OutputChannelSvIds.BusMasterMuteName, MuteMaster_NameSv);
                SvMap.Add(OutputChannelSvIds.BusMasterMuteMode, MuteMaster_ModeSv);

                SvMap.Add(OutputChannelSvIds.BusFaderSv, BusFaderSv);
                SvMap.Add(OutputChannelSvIds.MasterFaderSv, MasterFaderSv);
                SvMap.Add(OutputChannelSvIds.DelaySwDisplaySv, DelaySwSV);
                SvMap.Add(OutputChannelSvIds.DelayDisplaySv, DelaySV);
                SvMap.Add(OutputChannelSvIds.DelayUnitsDisplaySv, DelayUnitsSV);
                SvMap.Add(OutputChannelSvIds.BusSoloSv, OutputSoloStatusSv);

                SvMap.Add(OutputChannelSvIds.BusSoloPressed, OutputSoloPressedSv);
                SvMap.Add(OutputChannelSvIds.BusSoloReleased, OutputSoloReleasedSv);
                SvMap.Add(OutputChannelSvIds.OutStatusColourSv, SoloStatusColourSv);
                SvMap.Add(OutputChannelSvIds.OutputSoloPresnHold, OutputSoloPressAndHoldSv);
                SvMap.Add(OutputChannelSvIds.BusSelectSv, OutputSelectStatusSv);
                SvMap.Add(OutputChannelSvIds.OutputSelectPressed, OutputSelectPressedSv);
                SvMap.Add(OutputChannelSvIds.OutputSelectReleased, OutputSelectReleasedSv);
                SvMap.Add(OutputChannelSvIds.SelectStatusColourSv, SelectStatusColourSv);
                SvMap.Add(OutputChannelSvIds.OutputSelectPresnHold, OutputSelectPressAndHoldSv);
                SvMap.Add(OutputChannelSvIds.BusIndependentOnSwSv, BusNoSv);
                SvMap.Add(OutputChannelSvIds.MasterIndependentOnSwSv, MasterNoSv);
                SvMap.Add(OutputChannelSvIds.OutputMeterColourSv, OnOffColourStatusSV);
                SvMap.Add(OutputChannelSvIds.OnOffFlashStatusSv, OnOffFlashStatusSv);
                SvMap.Add(OutputChannelSvIds.HardMute_SvId, HardMuteSv);
                SvMap.Add(OutputChannelSvIds.Push_n_holdStatus, PandHStatusSv);

                SvMap.Add(OutputChannelSvIds.HardMuteStatus, HardMuteStatus);

                SvMap.Add(OutputChannelSvIds.BusModeSelect, SourceSv);
                SvMap.Add(OutputChannelSvIds.CopyBusSource, CopySourceSv);

                // Ids without a handler fall back to NotifySubscriber in the entry points. Only
                // ids that must drive hardware or other SVs need an entry here.
                SvFunctionMap[OutputChannelSvIds.InsertSendAudioSourceSv] = InsertSendAudio_Function;
                SvFunctionMap[OutputChannelSvIds.BusOutAudioSourceSv] = MainOutputAudio_Function;
                SvFunctionMap[OutputChannelSvIds.DirectOutAudioSourceSv] = DirectOutputAudio_Function;
                SvFunctionMap[OutputChannelSvIds.BusFaderSv] = ProcessFaderGain;
                SvFunctionMap[OutputChannelSvIds.MasterFaderSv] = ProcessMasterFaderGain;
                SvFunctionMap[OutputChannelSvIds.BusIndependentOnSwSv] = ProcessOn;
                SvFunctionMap[OutputChannelSvIds.MasterIndependentOnSwSv] = ProcessMasterOn;
                SvFunctionMap[OutputChannelSvIds.InsertReturnSwSv] = ProcessInsert;
                SvFunctionMap[OutputChannelSvIds.InsertReturnEnable] = ProcessInsertEnable;
                SvFunctionMap[OutputChannelSvIds.MainOutputAudio_PatchSv] = ProcessMainOutput_PatchChange;
                SvFunctionMap[OutputChannelSvIds.InsertSendAudio_PatchSv] = ProcessInsertSend_PatchChange;
                SvFunctionMap[OutputChannelSvIds.InsertReturn_AudioPatchSv] = ProcessInsertReturn_PatchChange;
                SvFunctionMap[OutputChannelSvIds.DirectOutputAudio_PatchSv] = ProcessDirectOut_PatchChange;
                SvFunctionMap[OutputChannelSvIds.MicPatchSv] = ProcessMicPatch;
                SvFunctionMap[OutputChannelSvIds.SourceGainSelectSv] = ProcessMainSourceGain;
                SvFunctionMap[OutputChannelSvIds.BusSecondSource] = ProcessSecondSourceGain;
                SvFunctionMap[OutputChannelSvIds.InputTrimSv] = ProcessInputTrim;
                SvFunctionMap[OutputChannelSvIds.InsertSendTrimSv] = ProcessInsertSend;
                SvFunctionMap[OutputChannelSvIds.InsertReturnTrimSv] = ReturnTrimFunction;
                SvFunctionMap[OutputChannelSvIds.ZeroInputTrimSv] = ProcessZeroTrim;
                SvFunctionMap[OutputChannelSvIds.ZeroInsertReturnTrimSv] = ProcessZeroTrim;
                SvFunctionMap[OutputChannelSvIds.ZeroInsertSendTrimSv] = ProcessZeroTrim;
                SvFunctionMap[OutputChannelSvIds.BusSoloSv] = OutputSoloStatusFunction;
                SvFunctionMap[OutputChannelSvIds.BusSoloPressed] = OutputSoloPressedFunction;
                SvFunctionMap[OutputChannelSvIds.BusSoloReleased] = OutputSoloReleasedFunction;
                SvFunctionMap[OutputChannelSvIds.OutputSoloPresnHold] = OutputSoloPressAndHoldFunction;
                SvFunctionMap[OutputChannelSvIds.BusSelectSv] = OutputSelectStatusFunction;
                SvFunctionMap[OutputChannelSvIds.OutputSelectPressed] = OutputSelectPressedFunction;
                SvFunctionMap[OutputChannelSvIds.OutputSelectReleased] = OutputSelectReleasedFunction;
                SvFunctionMap[OutputChannelSvIds.OutputSelectPresnHold] = OutputSelectPressAndHoldFunction;
                SvFunctionMap[OutputChannelSvIds.HardMute_SvId] = ProcessHardMute;
                SvFunctionMap[OutputChannelSvIds.Push_n_holdStatus] = ProcessHardMuteStatus;
                SvFunctionMap[OutputChannelSvIds.DelaySwDisplaySv] = ProcessDelaySw;
                SvFunctionMap[OutputChannelSvIds.DelayDisplaySv] = ProcesDelayValue;
                SvFunctionMap[OutputChannelSvIds.DelayUnitsDisplaySv] = ProcesDelayUnitsValue;
                SvFunctionMap[OutputChannelSvIds.CopyBusSource] = SetBusSourceFunction;

                // One OutBusObject per output channel, each registering its send SVs under index
                // i. SvMap.Add throws on a duplicate id, which would end construction at this
                // point.
                for (int i = 0; i < MaxOutputChannels; i++)
                {
                    BusObjectArray[i] = new OutBusObject(this);
                    BusObjectArray[i].addSvToMap((UInt16)i, SvMap);
                    BusObjectArray[i].addBusSvToFunctionMap(BusObjectArray[i], (ushort)i, SvFunctionMap);
                }

                SvMap.Add(OutputChannelSvIds.BlackOut_Slot37Tb, Dummy_Fader);
                SvMap.Add(OutputChannelSvIds.InputHpf_freq_Slot37Tb, Dummy_Switch_OFF);
                SvMap.Add(OutputChannelSvIds.InputHpfEn_Slot37Tb, Dummy_Switch_ON);
                SvMap.Add(OutputChannelSvIds.MicLineGain_Slot37Tb, Dummy_Encoder);

                // Each placeholder id maps to the handler that forces its fixed value. The HPF
                // enable id pairs with Dummy_Switch_ON and the HPF frequency id with
                // Dummy_Switch_OFF.
                SvFunctionMap[OutputChannelSvIds.BlackOut_Slot37Tb] = ProcessDummy_Fader;
                SvFunctionMap[OutputChannelSvIds.InputHpfEn_Slot37Tb] = ProcessDummy_Switch_ON;
                SvFunctionMap[OutputChannelSvIds.InputHpf_freq_Slot37Tb] = ProcessDummy_Switch_OFF;
                SvFunctionMap[OutputChannelSvIds.MicLineGain_Slot37Tb] = ProcessDummy_Encoder;
                SvFunctionMap[OutputChannelSvIds.CopyBusWdth] = SetBusWidthFunction;
                SvFunctionMap[OutputChannelSvIds.CopyBusMode] = SetBusModefromCopyFunction;

                // Method-group conversion picks the two-argument ProcessVcaGain overload, because
                // only that one matches CommandHandler. The parameterless static overload is never
                // bound.
                SvFunctionMap[OutputChannelSvIds.BusMasterMuteName] = ProcessVcaGain;
                SvFunctionMap[OutputChannelSvIds.BusMasterMuteMode] = procesMuteGrpStatus;
                SvFunctionMap[OutputChannelSvIds.InputTrimSv] = ProcessInputTrim;

                // Main Mix Section

                MainMixSection.addSvToMap(SvMap);

                // A console without mix (LCR) channels uses the pan map without LCR entries.
                if (MaxMixChannels != 0)
                {
                    MainMixSection.addPanSvToFunctionMapWithLCR(SvFunctionMap);

                }
                else
                {
                    MainMixSection.addPanSvToFunctionMapWithoutLCR(SvFunctionMap);
                }

                // monitor Section
                MonitorSection.addSvToMap(SvMap);
                // Monitor SVs and handlers are added after the pan section. UpdateSoloStatus and
                // UpdatePFLTrim later drive this section's route SVs directly.
                MonitorSection.addPanSvToFunctionMap(SvFunctionMap);

                // Created after every SV is mapped, and handed this channel and the Safe frame
                // type.
                SafeAssignObj = new FrameSelectObj(MyDeviceManager, this, false, FrameSelectObj.FrameType.Safe);

                // set parent process name to this in all sv's
                foreach (KeyValuePair<OutputChannelSvIds, StateVars> svmappings in SvMap)
                {
                    // Runs after every section and send object has added its SVs, so all of them
                    // get this channel as Parent. An exception earlier in the try skips this loop.
                    StateVars item = svmappings.Value;
                    item.Parent = this;
                }
            }
            catch (Exception ex)
            {
                // A failure above leaves the later maps, drivers and SafeAssignObj unset, and
                // methods that use them then throw when called.
                Globals.ReportMsgError(ex);
            }
            // Printed after the try, so the counts also show how far a failed construction got.
            Console.WriteLine("SvFunctionMap {0}", SvFunctionMap.Count);
            Console.WriteLine("SvMap {0}", SvMap.Count);
        }

        /// <summary>
        /// Builds an empty shell. Nothing is mapped and no drivers are created, so every handler
        /// that uses them would fail on this instance.
        /// </summary>
        public OutputChannel(DeviceManager dm)
            : base(dm)
        {
        }

        /// <summary>
        /// Casts MyDeviceManager on each access. A manager that is not an AudioDevice makes every
        /// socket, solo, copy and safe call throw InvalidCastException.
        /// </summary>
        private AudioDevice AudioDeviceManager
        {
            get { return (AudioDevice)MyDeviceManager; }
        }

        /// <summary>
        /// Clearing LocalSafe also clears EntireSafe and PatchingSafe, so no wider safe can outlive
        /// the local one. Setting it true leaves the other two unchanged.
        /// </summary>
        private bool LocalSafe
        {
            get { return LSafe; }
            set
            {
                LSafe = value;
                if (!value)
                {
                    EntireSafe = false;
                    PatchingSafe = false;
                }
            }
        }

        public void AssignVcaTo(UInt16 vcaNunber, string vcaName)
        {
            // Only the low byte of the group number is kept; for example, 300 becomes 44. Both SVs
            // are set before either is announced, so subscribers never see a new group with the
            // old name.
            AssignedVcaGrpSv.Data = (byte)vcaNunber;
            VcaAssignNameSv.Data = vcaName;
            AssignedVcaGrpSv.NotifySubscriber();
            VcaAssignNameSv.NotifySubscriber();
        }

        /// <summary>
        /// Pan gain addresses follow a moved channel. UpdateSoloGainAddresses does the same for the
        /// monitor section.
        /// </summary>
        public void UpdatePanGainAddresses(UInt16 movedto)
        {
            MainMixSection.updatePanGainAddresses(movedto);
        }

        public void UpdateSoloGainAddresses(UInt16 movedto)
        {
            MonitorSection.updatePanGainAddresses(movedto);
        }

        public void DeAssignVcaTo(UInt16 vcaNunber)
        {
            // Clears the assignment to group 0 and an empty name whatever group is passed. Both
            // SVs are announced only after both are set.
            AssignedVcaGrpSv.Data = 0;
            VcaAssignNameSv.Data = "";
            AssignedVcaGrpSv.NotifySubscriber();
            VcaAssignNameSv.NotifySubscriber();
        }

        /// <summary>
        /// Setting SafeData also saves it to the recall-safe settings file. The file sits under the
        /// system drive root, and the data is stored as base64 in an element named after this
        /// channel under "Outputs". It is then copied into the current project. If the file or
        /// element is missing, the save is skipped but the in-memory value is kept.
        /// </summary>
        public byte[] SafeData
        {
            get { return SafeDataVal.Data; }
            set
            {
                SafeDataVal.Data = value;

                try
                {
                    DirectoryInfo rootPcDir = new DirectoryInfo(Environment.SystemDirectory);
                    // Only the root of the system directory is used, so the settings folder is
                    // always located at the drive root.
                    string filePath = System.IO.Path.Combine(rootPcDir.Root.Name, EcoProp.GalritraUserSettings, EcoProp.GalritraRecallSafeSettingFile);
                    // The file is loaded and the Outputs element looked up on every assignment, so
                    // each safe update rewrites the whole file.
                    XDocument recallSafeDoc = XDocument.Load(filePath);
                    XElement outputTreeElement = recallSafeDoc.Root.Element("Outputs");
                    // Example: bytes {1,0} are stored as the text "AQA=".
                    string dataBase64Str = Convert.ToBase64String(value);

                    // SetElementValue adds the element when it is missing, so a new channel name
                    // creates its own entry.
                    outputTreeElement.SetElementValue(Name, dataBase64Str);
                    recallSafeDoc.Save(filePath);
                    // The file is saved to disk first, so the project receives it with the new
                    // value.
                    AudioDeviceManager.SaveFileToCurrentProject(EcoProp.GalritraRecallSafeSettingFile, filePath);
                }
                catch
                {
                    // Every failure in the block, the project copy included, is swallowed with one
                    // console line, and callers are not told.
                    Console.WriteLine("Recall Safe data Doesnt exist");
                }
            }
        }

        public byte OutputSoloStatus
        {
            get
            {
                return OutputSoloStatusSv.Data;
            }
        }

        /// <summary>
        /// Set only by ProcessHardMute. While it is true, ProcessOn, ProcessSIP and UpdateSIPMutes
        /// leave the DSP mute alone, and SelectReturnSource receives it.
        /// </summary>
        public bool HardMuteActive { get; set; }

        /// <summary>
        /// Holds the constructor's LCR argument. It makes the solo handlers report nothing and
        /// fixes the hard-mute release colour at 0x70.
        /// </summary>
        private bool LCRChannel { get; set; }

        private void InitAudioArrays()
        {
            // GetConsoleSize fills the console counts. An output count of zero gives empty arrays,
            // and the constructor loop then adds no sends.
            GetConsoleSize();
            SoloSafeDataArray = new Byte[MaxOutputChannels];
            BusObjectArray = new OutBusObject[MaxOutputChannels];
        }

        // This method receives all the messages for this object
        public override UInt16 EntryPointMessage(Message message)
        {
            // SvID stays 0 for message types passed to the base class. The forwarding checks use
            // message.SvParamID instead.
            UInt16 SvID = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.BlockData:
                        // Both data types are cast to DataMsg. A message of another class with
                        // these types throws and reaches the outer catch, which also skips
                        // forwarding.
                        var dataMsg = (DataMsg)message;
                        SvID = dataMsg.SvParamID;
                        StateVars myStateVars;
                        // An unknown id leaves myStateVars null. If it also has no handler,
                        // NotifySubscriber below throws and the exception is caught.
                        SvMap.TryGetValue((OutputChannelSvIds)SvID, out myStateVars);
                        // A mono-only console ignores the left-stereo-mode message.
                        if (MaxMixChannels == 0)
                        {
                            // we only have a mono bus so skip these if frame messages
                            if (SvID == (ushort)OutputChannelSvIds.LeftStereoMode) return 0;
                        }

                        // The four patch SVs are decoded into SavedPatchsV, not into their own
                        // state variables. Their handlers read the requested socket from
                        // SavedPatchsV and still find the current socket in the SV, then release
                        // it and claim the new one. Decoding into the SV itself would lose the old
                        // socket.
                        if ((SvID == (ushort)OutputChannelSvIds.MainOutputAudio_PatchSv) || (SvID == (ushort)OutputChannelSvIds.InsertSendAudio_PatchSv) || (SvID == (ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv) || (SvID == (ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv))
                        {
                            // Automation may not move a patch while any of the four patch SVs is
                            // marked automation-safe. One safe flag blocks all four, not just its
                            // own SV. UnSafeRecall bypasses the check entirely.
                            if (!UnSafeRecall)
                            {
                                if ((dataMsg.AutomationFlag) && (MainOutputAudio_PatchSv.AutomationSafeFlag))
                                    return 0;
                                if ((dataMsg.AutomationFlag) && (InsertSendAudio_PatchSv.AutomationSafeFlag))
                                    return 0;
                                if ((dataMsg.AutomationFlag) && (DirectOutputAudio_PatchSv.AutomationSafeFlag))
                                    return 0;
                                if ((dataMsg.AutomationFlag) && (InsertReturn_AudioPatchSv.AutomationSafeFlag))
                                    return 0;
                            }
                            // A false decode returns before the handler and before forwarding, so
                            // a rejected message is neither applied nor mirrored.
                            if (!DecodeMessage(dataMsg, SavedPatchsV)) return 0;
                        }
                        else
                        {
                            if (!DecodeMessage(dataMsg, myStateVars)) return 0;
                        }
                        try
                        {
                            // The inner catch only prints handler failures, so the message is
                            // still mirrored to the partner afterwards.
                            CommandHandler gotCom;
                            SvFunctionMap.TryGetValue((OutputChannelSvIds)SvID, out gotCom);
                            if (gotCom != null)
                            {
                                gotCom(SvID, dataMsg.AutomationFlag);
                            }
                            else
                            {
                                myStateVars.NotifySubscriber();
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }

                        break;

                    case Message.eMsgType.FrameData:
                        // Frame data skips the automation-safe check and decodes patch ids
                        // straight into their own SV instead of SavedPatchsV. The handler is
                        // called without the automation flag.
                        var frameMsg = (DataMsg)message;
                        SvID = frameMsg.SvParamID;
                        StateVars StateVar;
                        SvMap.TryGetValue((OutputChannelSvIds)SvID, out StateVar);
                        // This path has no inner catch. Exceptions go to the outer catch, which
                        // reports them and skips forwarding.
                        if (!DecodeMessage(frameMsg, StateVar)) return 0;
                        CommandHandler Cmd;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)SvID, out Cmd);
                        if (Cmd != null)
                        {
                            Cmd(SvID);
                        }
                        else
                        {
                            StateVar.NotifySubscriber();
                        }
                        break;

                    default:
                        // The base class handles other types, and the message still goes through
                        // the forwarding checks with its own id.
                        base.EntryPointMessage(message);
                        break;
                }

                // From here the message, already applied locally, is mirrored to the partner
                // channel. Width 2 sends to the partner's right entry and width 3 to its left
                // entry. The ids listed below are per-side, such as trims, insert, patches and
                // zero-trim resets, and they return before forwarding so each side keeps its own
                // value.
                if (BusWidthSv.Data == 2)
                {
                    // Ids 455–457 and 461–462 are never mirrored to a paired channel in any of the
                    // width or LCR branches.
                    if ((message.SvParamID >= 455) && (message.SvParamID <= 457)) return 0;
                    if ((message.SvParamID >= 461) && (message.SvParamID <= 462)) return 0;
                    // Id 0 is never forwarded, whatever the width or channel name.
                    if (message.SvParamID == 0) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.LeftStereoMode) return 0;
                    // These numeric ids are excluded in both stereo branches and both mix-name
                    // branches. Id 451 is excluded only in the stereo branches.
                    if (message.SvParamID == 441) return 0;
                    if (message.SvParamID == 442) return 0;
                    if (message.SvParamID == 447) return 0;
                    if (message.SvParamID == 445) return 0;
                    if (message.SvParamID == 448) return 0;
                    if (message.SvParamID == 444) return 0;
                    if (message.SvParamID == 446) return 0;

                    if (message.SvParamID == (ushort)OutputChannelSvIds.InputTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnSwSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnEnable) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSendAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == 451) return 0;

                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroInputTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroInsertSendTrimSv) return 0;

                    // In Direct mode, each side of a stereo pair keeps its own delay settings.
                    if (BusModeSwSV.Data == (ushort)OutputChannelBusModes.Direct)
                    {
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelayDisplaySv) return 0;
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelaySwDisplaySv) return 0;
                    }


                    // The range 95–406 is kept local to this side. It covers the section SVs added
                    // by the EQ, GEQ and dynamics sections, so each side of a pair keeps its own
                    // processing.
                    if (message.SvParamID >= 95 && message.SvParamID <= 406) return 0;
                    // PairedChannel must be set on a width-2 bus. If it is null, this call throws
                    // into the outer catch and is reported.
                    PairedChannel.EntryPointMessageRight(message);
                }
                else if (BusWidthSv.Data == 3)
                {
                    // Width 3 repeats the width-2 exclusions, adds two source ids, and then
                    // mirrors into the partner's left entry point.
                    if ((message.SvParamID >= 455) && (message.SvParamID <= 457)) return 0;
                    if ((message.SvParamID >= 461) && (message.SvParamID <= 462)) return 0;
                    if (message.SvParamID == 0) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.LeftStereoMode) return 0;
                    if (message.SvParamID == 441) return 0;
                    if (message.SvParamID == 442) return 0;
                    if (message.SvParamID == 447) return 0;
                    if (message.SvParamID == 445) return 0;
                    if (message.SvParamID == 448) return 0;
                    if (message.SvParamID == 444) return 0;
                    if (message.SvParamID == 446) return 0;

                    if (message.SvParamID == (ushort)OutputChannelSvIds.InputTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnSwSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnEnable) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSendAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == 451) return 0;

                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroInputTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroInsertSendTrimSv) return 0;

                    if (BusModeSwSV.Data == (ushort)OutputChannelBusModes.Direct)
                    {
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelayDisplaySv) return 0;
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelaySwDisplaySv) return 0;
                    }


                    if (message.SvParamID >= 95 && message.SvParamID <= 406) return 0;
                    // On a width-3 channel, the direct and insert-send sources also stay per-side.
                    // On a width-2 channel they are mirrored to the partner.
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOutAudioSourceSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSendAudioSourceSv) return 0;
                    PairedChannel.EntryPointMessageLeft(message);
                }
                else if (Name == SystemMixChannelNames[0])
                {
                    if ((message.SvParamID >= 455) && (message.SvParamID <= 457)) return 0;
                    if ((message.SvParamID >= 461) && (message.SvParamID <= 462)) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.BusFaderSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.BusIndependentOnSwSv) return 0;
                    if (message.SvParamID == 0) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.LeftStereoMode) return 0;
                    if (message.SvParamID == 441) return 0;
                    if (message.SvParamID == 442) return 0;
                    if (message.SvParamID == 447) return 0;
                    if (message.SvParamID == 445) return 0;
                    if (message.SvParamID == 448) return 0;
                    if (message.SvParamID == 444) return 0;
                    if (message.SvParamID == 446) return 0;

                    if (message.SvParamID == (ushort)OutputChannelSvIds.InputTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnSwSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnEnable) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSendAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.HardMute_SvId) return 0;

                    if (message.SvParamID >= 95 && message.SvParamID <= 406) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOutAudioSourceSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSendAudioSourceSv) return 0;
                    // LCRPairedChannelA must be set for this mix channel, or the call throws into
                    // the outer catch.
                    LCRPairedChannelA.EntryPointMessageRight(message);
                }
                else if (Name == SystemMixChannelNames[1])
                {
                    if ((message.SvParamID >= 455) && (message.SvParamID <= 457)) return 0;
                    if ((message.SvParamID >= 461) && (message.SvParamID <= 462)) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.BusFaderSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.BusIndependentOnSwSv) return 0;
                    if (message.SvParamID == 0) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.LeftStereoMode) return 0;
                    if (message.SvParamID == 441) return 0;
                    if (message.SvParamID == 442) return 0;
                    if (message.SvParamID == 447) return 0;
                    if (message.SvParamID == 445) return 0;
                    if (message.SvParamID == 448) return 0;
                    if (message.SvParamID == 444) return 0;
                    if (message.SvParamID == 446) return 0;

                    if (message.SvParamID == (ushort)OutputChannelSvIds.InputTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnTrimSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnSwSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturnEnable) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSendAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputAudio_PatchSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.HardMute_SvId) return 0;

                    if (message.SvParamID >= 95 && message.SvParamID <= 406) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOutAudioSourceSv) return 0;
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSendAudioSourceSv) return 0;
                    // The second mix name also mirrors to LCRPairedChannelA, but into its left
                    // entry point.
                    LCRPairedChannelA.EntryPointMessageLeft(message);
                }

                // Treat Tb and cues as normal buses 
                else if (Name == SystemListenChannelNames[3])
                {
                    // Listen channel 3 mirrors only the two delay ids, to the partner's right
                    // entry point. Every other id stays local.
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DelayDisplaySv ||
                        message.SvParamID == (ushort)OutputChannelSvIds.DelaySwDisplaySv)
                    {
                        PairedChannel.EntryPointMessageRight(message);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (Name == SystemListenChannelNames[4])
                {
                    // Listen channel 4 mirrors the same two delay ids, to the partner's left entry
                    // point.
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DelayDisplaySv ||
                        message.SvParamID == (ushort)OutputChannelSvIds.DelaySwDisplaySv)
                    {
                        PairedChannel.EntryPointMessageLeft(message);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Errors anywhere, forwarding included, are reported here, and the method still
                // returns 0.
                Globals.ReportMsgError(Ex);
            }
            // The return value is always 0, so callers cannot tell a handled message from a
            // rejected one.
            return 0;
        }

        /// <summary>
        /// Entry point used by the partner channel to mirror messages. It has no automation-safe
        /// checks and no forwarding, so a mirrored message never bounces back. Only the main and
        /// send patch SVs go through SavedPatchsV here.
        /// </summary>
        public UInt16 EntryPointMessageLeft(Message message)
        {
            UInt16 SvID = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.BlockData:
                        var dataMsg = (DataMsg)message;
                        SvID = dataMsg.SvParamID;
                        StateVars myStateVars;
                        SvMap.TryGetValue((OutputChannelSvIds)SvID, out myStateVars);
                        if ((SvID == (ushort)OutputChannelSvIds.MainOutputAudio_PatchSv) || (SvID == (ushort)OutputChannelSvIds.InsertSendAudio_PatchSv))
                        {
                            // The decode result is not checked on this path, so the handler runs
                            // even when decoding reports failure.
                            DecodeMessage(dataMsg, SavedPatchsV);
                        }
                        else
                        {
                            DecodeMessage(dataMsg, myStateVars);
                        }

                        CommandHandler gotCom;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)SvID, out gotCom);
                        if (gotCom != null)
                        {
                            // Handlers run with automation false. A handler exception is reported
                            // through ReportMsgError instead of only being printed, as it is in
                            // EntryPointMessage.
                            gotCom(SvID);
                        }
                        else
                        {
                            myStateVars.NotifySubscriber();
                        }
                        break;

                    case Message.eMsgType.FrameData:
                        var frameMsg = (DataMsg)message;
                        SvID = frameMsg.SvParamID;
                        StateVars StateVar;
                        SvMap.TryGetValue((OutputChannelSvIds)SvID, out StateVar);
                        DecodeMessage(frameMsg, StateVar);
                        CommandHandler Cmd;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)SvID, out Cmd);
                        if (Cmd != null)
                        {
                            Cmd(SvID);
                        }
                        else
                        {
                            StateVar.NotifySubscriber();
                        }
                        break;

                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Globals.ReportMsgError(Ex);
            }
            return (0);
        }

        /// <summary>
        /// Same as EntryPointMessageLeft, called for the right side of a pair.
        /// </summary>
        public UInt16 EntryPointMessageRight(Message message)
        {
            UInt16 SvID = 0;
            try
            {
                // The body is identical to EntryPointMessageLeft. Make a change to both so the
                // left and right sides behave alike.
                switch (message.MessageType)
                {
                    case Message.eMsgType.BlockData:
                        var dataMsg = (DataMsg)message;
                        SvID = dataMsg.SvParamID;
                        StateVars myStateVars;
                        SvMap.TryGetValue((OutputChannelSvIds)SvID, out myStateVars);
                        if ((SvID == (ushort)OutputChannelSvIds.MainOutputAudio_PatchSv) || (SvID == (ushort)OutputChannelSvIds.InsertSendAudio_PatchSv))
                        {
                            DecodeMessage(dataMsg, SavedPatchsV);
                        }
                        else
                        {
                            DecodeMessage(dataMsg, myStateVars);
                        }

                        CommandHandler gotCom;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)SvID, out gotCom);
                        if (gotCom != null)
                        {
                            gotCom(SvID);
                        }
                        else
                        {
                            myStateVars.NotifySubscriber();
                        }
                        break;

                    case Message.eMsgType.FrameData:
                        var frameMsg = (DataMsg)message;
                        SvID = frameMsg.SvParamID;
                        StateVars StateVar;
                        SvMap.TryGetValue((OutputChannelSvIds)SvID, out StateVar);
                        DecodeMessage(frameMsg, StateVar);
                        CommandHandler Cmd;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)SvID, out Cmd);
                        if (Cmd != null)
                        {
                            Cmd(SvID);
                        }
                        else
                        {
                            StateVar.NotifySubscriber();
                        }
                        break;

                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Globals.ReportMsgError(Ex);
            }
            return (0);
        }

        // **************************
        // New Phys Console Functions
        // **************************

        public override StateVars getSV(UInt16 SvNumber)
        {
            // An unknown id logs a generic message and returns null. Callers that cast the result,
            // such as ProcessHardMute, need an id the constructor mapped.
            StateVars data;
            SvMap.TryGetValue((OutputChannelSvIds)SvNumber, out data);
            if (data == null)
            {
                Logger.Write(String.Format("Can't find SV "), ClassSettings.Default.ProcessName);
            }
            return data;
        }

        /// <summary>
        /// An LCR channel starts with the bus fader at 0 dB and on, and the master at minimum and
        /// off. The master handlers run straight away so the DSP gets the muted state, which is
        /// needed because the master switch gates the bus mute.
        /// </summary>
        public void InitAsLCR() // this is a stereo bus so requires more setup data
        {
            // The bus fader is set without calling ProcessFaderGain. ProcessMasterFaderGain below
            // sums the same three values, so the gain sent still includes this 0 dB bus fader.
            BusFaderSv.Data = DspDriver.Zero_dBs;
            BusNoSv.Data = DspDriver.Channel_ON;
            OnOffColourStatusSV.Data = 0x70;
            MasterFaderSv.Data = DspDriver.Min_dBs;
            ProcessMasterFaderGain((ushort)OutputChannelSvIds.MasterFaderSv);
            // The master switch is turned off after the gain is sent, and ProcessMasterOn then
            // sends the resulting mute value.
            MasterNoSv.Data = Switch_OFF;
            ProcessMasterOn((ushort)OutputChannelSvIds.MasterIndependentOnSwSv);
        }

        /// <summary>
        /// The talkback bus starts with the DSP fader at the lowest DSP level and the trim at 0 dB.
        /// </summary>
        public void InitAsTB() // sets up extra odd sv's
        {
            // Only BusNoSv and ChannelSoloModeSv change. Mute, fader and trim go straight to the
            // drivers, so the fader and trim SVs keep their values.
            BusNoSv.Data = DspDriver.Channel_ON;
            ChannelSoloModeSv.Data = 1;
            FaderDriver.MuteValueChanged(1);
            FaderDriver.FaderValueChanged(DspDriver.Min_DSP_dBs, true);
            Micdriver.TrimValueChanged(DspDriver.Zero_dBs);
        }

        /// <summary>
        /// The DSP gain is the sum of bus fader, master fader and VCA in dB, clamped to
        /// Min_dBs..Max_dBs. Example: -10 + 0 + -5 sends -15.
        /// </summary>
        public void ProcessFaderGain(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The SV is announced before the DSP is written, so the panel shows the fader even if
            // the driver call throws.
            BusFaderSv.NotifySubscriber();
            var TotalGain = BusFaderSv.Data + MasterFaderSv.Data + VcaGainSV.Data;
            if (TotalGain >= DspDriver.Max_dBs)
            {
                TotalGain = DspDriver.Max_dBs;
            }
            else if (TotalGain <= DspDriver.Min_dBs)
            {
                TotalGain = DspDriver.Min_dBs;
            }

            // The second argument is true here and false in ProcessMasterFaderGain. Both handlers
            // write the same FaderDriver.
            FaderDriver.FaderValueChanged(TotalGain, true);
        }

        public void ProcessInputTrim(ushort SvID, bool FromAutoMationFlag = false)
        {
            TrimGainSV.NotifySubscriber();
            Micdriver.TrimValueChanged(TrimGainSV.Data);
        }

        /// <summary>
        /// The reset id's offset from ZeroInputTrimSv is added to InputTrimSv. This relies on the
        /// trim ids and zero ids being in the same order. Example: the second zero id resets the id
        /// one past InputTrimSv. The spoof echoes 0 dB back so the panel control follows.
        /// </summary>
        public void ProcessZeroTrim(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            var Index = (ushort)(SvID - (ushort)OutputChannelSvIds.ZeroInputTrimSv);
            StateVars svarToReset;
            // The id is found by adding Index to InputTrimSv on the enum, so the target is
            // whichever id sits at that offset from InputTrimSv. It must be mapped to a gain SV
            // for the cast below.
            SvMap.TryGetValue((OutputChannelSvIds)(OutputChannelSvIds.InputTrimSv + Index), out svarToReset);
            ((StateVarsGain)svarToReset).Data = DspDriver.Zero_dBs;
            ((StateVarsGain)svarToReset).NotifySubscriber();

            var gainSpoof = new SpoofGain(this);
            gainSpoof.SetServer(Handle, (ushort)(OutputChannelSvIds.InputTrimSv + Index), Handle);
            gainSpoof.Data = DspDriver.Zero_dBs;
            gainSpoof.SpoofData();
            gainSpoof.SendSpoof();
        }

        /// <summary>
        /// Keeps the send and return status bits mutually exclusive. On a send, at most one of
        /// PATCHED, FX and USB is set. On a return, at most one of ON, FX and USB is set. Data 0
        /// clears all of a group. FxFlag goes with sockets 201–232 / 203–234, and WavesFxFlag with
        /// 233–296 / 235–298. If both flags are passed, WavesFxFlag wins on a send and FxFlag wins
        /// on a return, because each is applied last in its branch.
        /// </summary>
        public void UpdatesInputStaustFlags(Byte Data, OutputChannelSvIds SvID, bool FxFlag = false, bool WavesFxFlag = false)
        {
            // Starts from the current word, so the bits for the other two outputs are kept. Only
            // the branch for SvID changes any bits.
            uint Flags = OutputStatusSV.Data;

            // Any other SvID changes nothing, but the word is still stored and announced.
            switch (SvID)
            {
                case OutputChannelSvIds.DirectOutputAudio_PatchSv:
                    // The direct output has a single bit, and FxFlag and WavesFxFlag have no
                    // effect in this branch.
                    if (Data == 0)
                    {
                        Flags &= ~DspDriver.OUT_DIRECT_PATCHED; // Clear Direct Patched Flag
                    }
                    else
                    {
                        Flags |= DspDriver.OUT_DIRECT_PATCHED;
                    }
                    break;

                case OutputChannelSvIds.InsertSendAudio_PatchSv:

                    if (Data == 0)
                    {
                        Flags &= ~DspDriver.OUT_SEND_PATCHED; // Clear Send Patched Flag
                        Flags &= ~DspDriver.OUT_SEND_FX;
                        Flags &= ~DspDriver.OUT_SEND_USB;
                    }
                    else
                    {
                        // Example: Data 1 with only FxFlag clears PATCHED and USB and sets FX.
                        if (FxFlag | WavesFxFlag)
                        {
                            if (FxFlag)
                            {
                                Flags &= ~DspDriver.OUT_SEND_PATCHED;
                                Flags &= ~DspDriver.OUT_SEND_USB;
                                Flags |= DspDriver.OUT_SEND_FX;
                            }
                            if (WavesFxFlag)
                            {
                                Flags &= ~DspDriver.OUT_SEND_PATCHED;
                                Flags &= ~DspDriver.OUT_SEND_FX;
                                Flags |= DspDriver.OUT_SEND_USB;
                            }
                        }
                        else
                        {
                            Flags |= DspDriver.OUT_SEND_PATCHED; // Set Send Patched Flag
                            Flags &= ~DspDriver.OUT_SEND_FX;
                            Flags &= ~DspDriver.OUT_SEND_USB;
                        }
                    }
                    break;

                case OutputChannelSvIds.InsertReturnSwSv:
                    if (Data == 0)
                    {
                        Flags &= ~DspDriver.OUT_RETURN_ON; // Clear Return On Flag
                        Flags &= ~DspDriver.OUT_RETURN_FX;
                        Flags &= ~DspDriver.OUT_RETURN_USB;
                    }
                    else
                    {
                        if (WavesFxFlag | FxFlag)
                        {
                            if (WavesFxFlag)
                            {
                                Flags &= ~DspDriver.OUT_RETURN_ON;
                                Flags |= DspDriver.OUT_RETURN_USB;
                                Flags &= ~DspDriver.OUT_RETURN_FX;
                            }
                            if (FxFlag)
                            {
                                Flags &= ~DspDriver.OUT_RETURN_ON;
                                Flags |= DspDriver.OUT_RETURN_FX;
                                Flags &= ~DspDriver.OUT_RETURN_USB;
                            }
                        }
                        else
                        {
                            Flags &= ~DspDriver.OUT_RETURN_USB;
                            Flags &= ~DspDriver.OUT_RETURN_FX;
                            Flags |= DspDriver.OUT_RETURN_ON; // Set Return On Flag
                        }
                    }
                    break;
            }
            // The flag word is narrowed to 16 bits, so any bit above bit 15 of the DspDriver masks
            // would be dropped here.
            OutputStatusSV.Data = (ushort)Flags;
            OutputStatusSV.NotifySubscriber();
        }

        /// <summary>
        /// Decides whether a patch or source change may go ahead while the insert return is on.
        /// With the insert switch off, every request is allowed. Otherwise a return patched to
        /// 203–234 or 235–298 sends the request to the matching conflict test. Any other return
        /// socket allows the request.
        /// </summary>
        private bool TestForValidPatch(PatchType CommandSrc, UInt16 PatchNumber)
        {
            if (InsertReturnSwSv.Data == Switch_OFF)
            {
                return true;
            }
            else if ((CommandSrc == PatchType.InsertRtnPatch) && (((PatchNumber >= 203) && (PatchNumber <= 234)) || ((PatchNumber >= 235) && (PatchNumber <= 298))))
            {
                return (TestReturnPatch(PatchNumber));
            }
            else if ((((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234)) || ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))))
            {
                switch (CommandSrc)
                {
                    case PatchType.DirectSrc:
                        return (TestDirectScr());

                    case PatchType.InsertSrc:
                        return (TestInsertScr());

                    case PatchType.InsertBtn:
                        return (TestInsertBtn());

                    case PatchType.InsertRtnPatch:
                        return (TestReturnPatch(PatchNumber));

                    case PatchType.DirectPatch:
                        return (TestDirectPatch(PatchNumber));

                    case PatchType.SendPatch:
                        return (TestInsertSendPatch(PatchNumber));
                }

            }
            // Every test method returns true on all paths, so this method always returns true. A
            // clash is resolved by zeroing a source, not by refusing the change.
            return true;
        }

        /// <summary>
        /// Compares the requested return socket with the current send and direct sockets. Returns
        /// 203–234 pair with outputs 201–232, and returns 235–298 pair with outputs 233–296, at the
        /// same offset. Example: return 210 is socket 7 (210 - 203), and send 208 is also socket 7
        /// (208 - 201). When they match, the clashing source is set to 0 so the output is not fed
        /// from its own return.
        /// </summary>
        private bool TestReturnPatch(UInt16 patchnumber)
        {
            UInt16 SendSocketNumber = 0;
            UInt16 ReturnSocketNumber = 0;
            UInt16 DirectOutSocketNumber = 0;

            if ((patchnumber >= 203) && (patchnumber <= 234))
            {
                if ((InsertSendAudio_PatchSv.Data >= 201) && (InsertSendAudio_PatchSv.Data <= 232))
                {
                    // The names are swapped here: SendSocketNumber holds the return offset and
                    // ReturnSocketNumber holds the send offset. The comparison only needs the two
                    // to be equal.
                    SendSocketNumber = (ushort)(patchnumber - 203);
                    ReturnSocketNumber = (ushort)(InsertSendAudio_PatchSv.Data - 201);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        // patchnumber is at least 203 here, so this check always passes. The send
                        // source is then zeroed and announced even when it is already 0.
                        if (patchnumber != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
                // Reached only if the send did not clash, because a send clash returns before the
                // direct socket is checked. Example: return 205 with direct 203 gives offset 2 on
                // both, which zeroes a non-zero direct source.
                if ((DirectOutputAudio_PatchSv.Data >= 201) && (DirectOutputAudio_PatchSv.Data <= 232))
                {
                    SendSocketNumber = (ushort)(patchnumber - 203);
                    ReturnSocketNumber = (ushort)(DirectOutputAudio_PatchSv.Data - 201);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if ((patchnumber >= 235) && (patchnumber <= 298))
            {
                // In this range the direct socket is checked before the send, the reverse of the
                // first range. Example: return 240 with direct 238 gives offset 5 on both.
                if ((DirectOutputAudio_PatchSv.Data >= 233) && (DirectOutputAudio_PatchSv.Data <= 296))
                {
                    SendSocketNumber = (ushort)(patchnumber - 235);
                    ReturnSocketNumber = (ushort)(DirectOutputAudio_PatchSv.Data - 233);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
                if ((InsertSendAudio_PatchSv.Data >= 233) && (InsertSendAudio_PatchSv.Data <= 296))
                {
                    SendSocketNumber = (ushort)(patchnumber - 235);
                    DirectOutSocketNumber = (ushort)(InsertSendAudio_PatchSv.Data - 233);
                    if (DirectOutSocketNumber == SendSocketNumber)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Direct-out counterpart of TestInsertSendPatch. A requested direct socket at the same
        /// offset as the current return zeroes the direct source.
        /// </summary>
        private bool TestDirectPatch(UInt16 patchnumber)
        {
            UInt16 SendSocketNumber = 0;
            UInt16 ReturnSocketNumber = 0;

            // Example: return 205 (offset 2) with requested direct 203 (offset 2) zeroes the
            // direct source, while a request for 204 does not.
            if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
            {
                if ((patchnumber >= 201) && (patchnumber <= 232))
                {
                    ReturnSocketNumber = (ushort)(patchnumber - 201);
                    SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 203);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
            {
                if ((patchnumber >= 233) && (patchnumber <= 296))
                {
                    SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 235);
                    ReturnSocketNumber = (ushort)(patchnumber - 233);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A requested send socket at the same offset as the current return zeroes the insert-send
        /// source. Example: return 240 is offset 5 (240 - 235), and send 238 is offset 5 (238 -
        /// 233), so the send source becomes 0.
        /// </summary>
        private bool TestInsertSendPatch(UInt16 patchnumber)
        {
            UInt16 SendSocketNumber = 0;
            UInt16 ReturnSocketNumber = 0;

            if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
            {
                // Example: return 210 (offset 7) with requested send 208 (offset 7) zeroes a
                // non-zero send source.
                if ((patchnumber >= 201) && (patchnumber <= 232))
                {
                    ReturnSocketNumber = (ushort)(patchnumber - 201);
                    SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 203);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
            {
                // The return offset is computed before the request's range is checked. It is used
                // only if the request lies in 233–296.
                SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 235);

                if ((patchnumber >= 233) && (patchnumber <= 296))
                {
                    ReturnSocketNumber = (ushort)(patchnumber - 233);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs when the insert switch is pressed. It checks both the direct and the send socket
        /// against the current return. A direct clash zeroes the direct source and returns at once,
        /// so in that case the send is not checked in the same call.
        /// </summary>
        private bool TestInsertBtn()
        {
            UInt16 SendSocketNumber = 0;
            UInt16 DirectOutSocketNumber = 0;
            UInt16 ReturnSocketNumber = 0;

            if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
            {
                // SendSocketNumber holds the return's offset throughout this method, and both the
                // direct and send offsets are compared with it.
                SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 203);

                if ((DirectOutputAudio_PatchSv.Data >= 201) && (DirectOutputAudio_PatchSv.Data <= 232))
                {
                    DirectOutSocketNumber = (ushort)(DirectOutputAudio_PatchSv.Data - 201);
                    if (DirectOutSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
                if ((InsertSendAudio_PatchSv.Data >= 201) && (InsertSendAudio_PatchSv.Data <= 232))
                {
                    ReturnSocketNumber = (ushort)(InsertSendAudio_PatchSv.Data - 201);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
            {
                // Example: return 236 (offset 1) with direct 234 (offset 1) zeroes the direct
                // source.
                SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 235);

                if ((DirectOutputAudio_PatchSv.Data >= 233) && (DirectOutputAudio_PatchSv.Data <= 296))
                {
                    DirectOutSocketNumber = (ushort)(DirectOutputAudio_PatchSv.Data - 233);
                    if (DirectOutSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
                if ((InsertSendAudio_PatchSv.Data >= 233) && (InsertSendAudio_PatchSv.Data <= 296))
                {
                    ReturnSocketNumber = (ushort)(InsertSendAudio_PatchSv.Data - 233);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs when the direct source changes. If the direct socket shares an offset with the
        /// return, the direct source is forced back to 0.
        /// </summary>
        private bool TestDirectScr()
        {
            UInt16 SendSocketNumber = 0;
            UInt16 DirectOutSocketNumber = 0;

            if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
            {
                if ((DirectOutputAudio_PatchSv.Data >= 201) && (DirectOutputAudio_PatchSv.Data <= 232))
                {
                    DirectOutSocketNumber = (ushort)(DirectOutputAudio_PatchSv.Data - 201);
                    SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 203);
                    if (DirectOutSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            // A separate if, not else-if. The two return ranges do not overlap, so at most one
            // block can act.
            if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
            {
                if ((DirectOutputAudio_PatchSv.Data >= 233) && (DirectOutputAudio_PatchSv.Data <= 296))
                {
                    DirectOutSocketNumber = (ushort)(DirectOutputAudio_PatchSv.Data - 233);
                    SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 235);
                    if (DirectOutSocketNumber == SendSocketNumber)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs when the insert-send source changes. If the send socket shares an offset with the
        /// return, the send source is forced back to 0. Example: return 203 with send 201 is offset
        /// 0 on both.
        /// </summary>
        private bool TestInsertScr()
        {
            UInt16 SendSocketNumber = 0;
            UInt16 ReturnSocketNumber = 0;

            if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
            {
                if ((InsertSendAudio_PatchSv.Data >= 201) && (InsertSendAudio_PatchSv.Data <= 232))
                {
                    ReturnSocketNumber = (ushort)(InsertSendAudio_PatchSv.Data - 201);
                    SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 203);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }

            if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
            {
                // The offset is computed again inside the block, and both assignments give the
                // same value.
                SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 235);
                if ((InsertSendAudio_PatchSv.Data >= 233) && (InsertSendAudio_PatchSv.Data <= 296))
                {
                    ReturnSocketNumber = (ushort)(InsertSendAudio_PatchSv.Data - 233);
                    SendSocketNumber = (ushort)(InsertReturn_AudioPatchSv.Data - 235);
                    if (ReturnSocketNumber == SendSocketNumber)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        public void ProcessInsert(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Button changes pass 0. The test may zero a direct or send source that clashes with
            // the return before the status bits are rebuilt.
            if (TestForValidPatch(PatchType.InsertBtn, 0))
            {
                // An unpatched return clears every return bit, whatever the switch holds.
                if (InsertReturn_AudioPatchSv.Data == 0)
                {
                    UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv);
                }
                else
                {
                    // The switch decides whether to set or clear, and the return range picks the
                    // bit: 203–234 passes FxFlag, 235–298 passes WavesFxFlag, and other sockets
                    // pass neither. Example: switch 1 with return 210 sets RETURN_FX and clears ON
                    // and USB.
                    if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
                    {
                        if (InsertReturnSwSv.Data == 1)
                        {
                            UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertReturnSwSv, true);
                        }
                        else
                        {
                            UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv, true);
                        }
                    }
                    else if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
                    {
                        if (InsertReturnSwSv.Data == 1)
                        {
                            UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertReturnSwSv, false, true);
                        }
                        else
                        {
                            UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv, false, true);
                        }
                    }
                    else
                    {
                        if (InsertReturnSwSv.Data == 1)
                        {
                            UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertReturnSwSv);
                        }
                        else
                        {
                            UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv);
                        }
                    }
                }
                InsertReturnSwSv.NotifySubscriber();
                // The last argument is 0 in every SelectReturnSource call in this class. The
                // hard-mute and no-input states are passed along with the switch.
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
            }
        }

        public void ProcessInsertEnable(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            InsertReturnEnableSwSv.NotifySubscriber();
            // Selects the return source again with the current switch. The enable value itself is
            // only announced.
            Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
        }

        /// <summary>
        /// The displayed name always comes from input socket 193, whatever patch value was
        /// received.
        /// </summary>
        public void ProcessMicPatch(UInt16 SvId, bool FromAutoMationFlag = false)
        {
            string Temp = SystemInputSocketNames[193];
            MicPatchNameSv.Data = Temp;
            MicPatchNameSv.NotifySubscriber();
            MicInput_PatchSv.NotifySubscriber();
            // The driver still receives the received patch value, although the displayed name is
            // fixed to socket 193.
            Micdriver.InputMicPatchData = MicInput_PatchSv.Data;
            Micdriver.Select_Mic_Input_Source();
        }

        /// <summary>
        /// The return socket is applied only if the device manager reports it usable. A non-zero
        /// return enables the insert checkbox. A zero return also turns the insert switch off. The
        /// return source is then selected again either way.
        /// </summary>
        public void ProcessInsertReturn_PatchChange(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.InsertRtnPatch, SavedPatchsV.Data))
            {
                // Both the requested and the existing socket are read before any SV changes, so
                // the old socket can be released below.
                var savedPatch = SavedPatchsV.Data;
                var existingPatchNumber = InsertReturn_AudioPatchSv.Data;
                // An unusable socket ends the handler with every SV, the driver and the insert
                // switch unchanged.
                if (AudioDeviceManager.isthisInputSocketUsable(savedPatch))
                {
                    string socktype;
                    string location;
                    AudioDeviceManager.getInputCurrentSocketType(savedPatch, out socktype, out location);
                    InsertReturnPatchNameSv.Data = location;
                    InsertReturnPatchNameSv.NotifySubscriber();
                    InsertReturn_AudioPatchSv.Data = savedPatch;
                    InsertReturn_AudioPatchSv.NotifySubscriber();
                    // The old return socket is released and the new one registered in one call.
                    AudioDeviceManager.processInputUsedPatch(existingPatchNumber, savedPatch); // clears the patch in the existing location

                    // The driver reference is set before Select_Insert_Return_Source, so the new
                    // socket is the one selected.
                    Micdriver.InsertReturnPatchDataRef = InsertReturn_AudioPatchSv.Data;
                    Micdriver.Select_Insert_Return_Source(false);
                    if (InsertReturn_AudioPatchSv.Data != 0)
                    {
                        // Enable is set here but announced only after the status bits, at the same
                        // point as in the zero-return path.
                        InsertReturnEnableSwSv.Data = 1; // Checkbox

                        if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
                        {
                            if (InsertReturnSwSv.Data == 1) // Insert Switch
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertReturnSwSv, true);
                            }
                            else
                            {
                                UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv, true);
                            }
                        }
                        else if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
                        {
                            if (InsertReturnSwSv.Data == 1) // Insert Switch
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertReturnSwSv, false, true);
                            }
                            else
                            {
                                UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv, false, true);
                            }
                        }
                        else
                        {
                            if (InsertReturnSwSv.Data == 1) // Insert Switch
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertReturnSwSv);
                            }
                            else
                            {
                                UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv);
                            }
                        }
                    }
                    else
                    {
                        InsertReturnEnableSwSv.Data = 0; // Checkbox
                        // With no return, the insert switch is forced off and announced, so
                        // SelectReturnSource below receives 0.
                        InsertReturnSwSv.Data = 0;
                        InsertReturnSwSv.NotifySubscriber();
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertReturnSwSv);
                    }
                    InsertReturnEnableSwSv.NotifySubscriber();
                    // Runs in both the patched and the unpatched case, with the switch value as it
                    // now stands.
                    Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
                }
            }
        }

        /// <summary>
        /// Moves the insert send to the requested socket after clearing that socket from every
        /// other channel. The status bits follow the socket range: 201–232 sets the FX bit, 233–296
        /// the USB bit, and anything else PATCHED.
        /// </summary>
        public void ProcessInsertSend_PatchChange(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // The requested socket is tested against the current return first. A clash zeroes the
            // send source, and the move still goes ahead.
            if (TestForValidPatch(PatchType.SendPatch, SavedPatchsV.Data))
            {
                var savedPatch = SavedPatchsV.Data;
                var existingPatchNumber = InsertSendAudio_PatchSv.Data;

                // An unusable socket leaves the send and its status bits unchanged.
                if (AudioDeviceManager.isthisOutputSocketUsable(savedPatch))
                {
                    // The channel scan runs only when the manager reports the socket in use. Each
                    // TestAndClearOutputPatch releases the socket from whichever of main, send or
                    // direct holds it on that channel.
                    if (AudioDeviceManager.TestOutputPatchUsed(savedPatch))
                    {
                        // This channel is skipped in the bus, LCR and monitor loops. The input
                        // channels are all scanned.
                        for (int i = 0; i < MaxOutputChannels; i++)
                        {
                            var ChannelArray = AudioDeviceManager.OutputBusArray[i];
                            if (ChannelArray != this)
                            {
                                ChannelArray.TestAndClearOutputPatch(savedPatch);
                            }
                        }
                        for (int i = 0; i < MaxMixChannels; i++)
                        {
                            var ChannelArray = AudioDeviceManager.LcrArray[i];
                            if (ChannelArray != this)
                            {
                                ChannelArray.TestAndClearOutputPatch(savedPatch);
                            }
                        }
                        for (int i = 0; i < NumberOfExtraSlots; i++)
                        {
                            var ChannelArray = AudioDeviceManager.MonitorBusArray[i];
                            if (ChannelArray != this)
                            {
                                ChannelArray.TestAndClearOutputPatch(savedPatch);
                            }
                        }
                        // Input channels are scanned from MinInputChannels, not from 0.
                        for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        {
                            var indevice = AudioDeviceManager.InputChannelArray[i];
                            indevice.TestAndClearOutputPatch(savedPatch);
                        }
                    }
                    // Frees the socket this send used to hold and claims the new one with the
                    // device manager. This must run before the SV takes the new number.
                    AudioDeviceManager.processOutputUsedPatch(existingPatchNumber, savedPatch);   // clears the patches from the existing socket location
                    // The new value comes from SavedPatchsV, so savedPatch and the SV agree.
                    InsertSendAudio_PatchSv.Data = SavedPatchsV.Data;
                    InsertSendAudio_PatchSv.NotifySubscriber();
                    string socktype;
                    string location;
                    AudioDeviceManager.getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data, out socktype, out location);
                    InsertSendPatchNameSv.Data = location;
                    InsertSendPatchNameSv.NotifySubscriber();
                    Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
                    // The driver needs both the socket and the current source before
                    // ProcessOutputpatch routes them.
                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                    // The status bits follow the new socket. Example: socket 240 sets SEND_USB and
                    // clears PATCHED and FX.
                    if (savedPatch == 0)
                    {
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertSendAudio_PatchSv);
                    }
                    else
                    {
                        if ((savedPatch >= 201) && (savedPatch <= 232))
                        {
                            UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertSendAudio_PatchSv, true);
                        }
                        else if ((savedPatch >= 233) && (savedPatch <= 296))
                        {
                            UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertSendAudio_PatchSv, false, true);
                        }
                        else
                        {
                            UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertSendAudio_PatchSv);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the direct output like the insert send. The direct status bit has no FX or USB
        /// variant.
        /// </summary>
        public void ProcessDirectOut_PatchChange(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // The direct request is tested against the current return, and a clash zeroes the
            // direct source before the move.
            if (TestForValidPatch(PatchType.DirectPatch, SavedPatchsV.Data))
            {
                var savedPatch = SavedPatchsV.Data;
                var existingPatchNumber = DirectOutputAudio_PatchSv.Data;

                if (AudioDeviceManager.isthisOutputSocketUsable(savedPatch))
                {
                    if (AudioDeviceManager.TestOutputPatchUsed(savedPatch))
                    {
                        for (int i = 0; i < MaxOutputChannels; i++)
                        {
                            var ChannelArray = AudioDeviceManager.OutputBusArray[i];
                            if (ChannelArray != this)
                            {
                                ChannelArray.TestAndClearOutputPatch(savedPatch);
                            }
                        }
                        for (int i = 0; i < MaxMixChannels; i++)
                        {
                            var ChannelArray = AudioDeviceManager.LcrArray[i];
                            if (ChannelArray != this)
                            {
                                ChannelArray.TestAndClearOutputPatch(savedPatch);
                            }
                        }
                        for (int i = 0; i < NumberOfExtraSlots; i++)
                        {
                            var ChannelArray = AudioDeviceManager.MonitorBusArray[i];
                            if (ChannelArray != this)
                            {
                                ChannelArray.TestAndClearOutputPatch(savedPatch);
                            }
                        }
                        for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        {
                            var indevice = AudioDeviceManager.InputChannelArray[i];
                            indevice.TestAndClearOutputPatch(savedPatch);
                        }
                    }
                    AudioDeviceManager.processOutputUsedPatch(existingPatchNumber, savedPatch); // clears the patches from the existing socket location
                    DirectOutputAudio_PatchSv.Data = SavedPatchsV.Data;
                    DirectOutputAudio_PatchSv.NotifySubscriber();

                    string socktype;
                    string location;
                    AudioDeviceManager.getOutputCurrentSocketType(DirectOutputAudio_PatchSv.Data, out socktype, out location);
                    DirectOutputPatchNameSv.Data = location;
                    DirectOutputPatchNameSv.NotifySubscriber();

                    Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                    Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                    if (savedPatch == 0)
                    {
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                    else
                    {
                        // Any non-zero socket sets the single direct bit, whatever range it lies
                        // in.
                        UpdatesInputStaustFlags(1, OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                }
            }
        }

        /// <summary>
        /// Re-announces the insert switch, so the panel refreshes the insert state whenever the
        /// main source gain changes.
        /// </summary>
        public void ProcessMainSourceGain(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            InsertReturnSwSv.NotifySubscriber();
            Micdriver.AdjustMainSource(MainSourceGainSv.Data);
        }

        /// <summary>
        /// The bus mute reaches the DSP only when hard mute is off and either SIP is off or this
        /// bus is solo-safe. Master off forces the mute value to 0 whatever the bus switch says.
        /// </summary>
        public void ProcessOn(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            StateVars svar;
            // The switch is looked up by the incoming id. In this class that id is
            // BusIndependentOnSwSv.
            SvMap.TryGetValue((OutputChannelSvIds)SvID, out svar);
            svar.NotifySubscriber();
            // Example: SIPActive true, HardMuteActive false and SoloSafeSv 0 fail both sides, so
            // only the SV is announced and the DSP mute stays as it was.
            if ((!SIPActive && !HardMuteActive) || (!HardMuteActive && SoloSafeSv.Data == 1))
            {
                int stat;
                if (MasterNoSv.Data == 0)
                {
                    stat = 0;
                }
                else
                {
                    stat = ((StateVarsSwitch)svar).Data;
                }

                FaderDriver.MuteValueChanged(stat);
                // Mutes are saved only when the DSP was actually written.
                AudioDeviceManager.SaveMutes(1);
            }
        }

        private void ProcessHardMuteStatus(UInt16 SVID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// Toggles hard mute using HardMuteStatus. Each press also sets the bus switch to 0. On
        /// release, the on/off colour returns to the colour for the current bus mode, or 0x70 on an
        /// LCR channel.
        /// </summary>
        private void ProcessHardMute(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            StateVars svar;
            SvMap.TryGetValue((OutputChannelSvIds)SvID, out svar);
            svar.NotifySubscriber();
            BusNoSv.Data = 0; // simulate push and hold fader off
            // HardMuteStatus is mapped by the constructor, so getSV finds it. The toggle state
            // lives in that SV, not only in HardMuteActive.
            var stat = (StateVarsSwitch)getSV((UInt16)OutputChannelSvIds.HardMuteStatus);
            if (stat.Data == 0)
            {
                stat.Data = 1;
                PandHStatusSv.Data = 1;
                // Engaging sends mute value 0 and releasing sends 1. These are the values
                // ProcessOn sends for bus switch 0 and 1.
                FaderDriver.MuteValueChanged(0);
                OnOffColourStatusSV.Data = 0x11;
                OnOffFlashStatusSv.Data = 0x60;
                HardMuteActive = true;
                // The return source is selected again with the new hard-mute state in both
                // branches.
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
            }
            else
            {
                stat.Data = 0;
                PandHStatusSv.Data = 0;
                FaderDriver.MuteValueChanged(1);
                StateVars DonSv;
                SvMap.TryGetValue(OutputChannelSvIds.BusMode, out DonSv);
                // Bus modes other than Direct, PFLAFL and Monitor leave the colour as it stood.
                OutputChannelBusModes mode = (OutputChannelBusModes)((StateVarsSwitch)DonSv).Data;
                if (LCRChannel)
                {
                    OnOffColourStatusSV.Data = 0x70;
                }
                else
                {
                    switch ((UInt16)mode)
                    {
                        case (UInt16)OutputChannelBusModes.Direct:
                            OnOffColourStatusSV.Data = 0x60;
                            break;

                        case (UInt16)OutputChannelBusModes.PFLAFL:
                            OnOffColourStatusSV.Data = 0x50;
                            break;

                        case (UInt16)OutputChannelBusModes.Monitor:
                            OnOffColourStatusSV.Data = 0x30;
                            break;
                    }
                }
                OnOffFlashStatusSv.Data = 0x70;
                HardMuteActive = false;
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
            }
            // All five SVs are announced after either branch, including BusNoSv, which every press
            // sets to 0.
            OnOffColourStatusSV.NotifySubscriber();
            BusNoSv.NotifySubscriber();
            OnOffFlashStatusSv.NotifySubscriber();
            PandHStatusSv.NotifySubscriber();
            stat.NotifySubscriber();
        }

        /// <summary>
        /// Moves the main output to the socket in SavedPatchsV. Any other bus, LCR, monitor or
        /// input channel holding that socket is cleared first, so one output socket never has two
        /// feeds. There is no return-socket conflict test on this path.
        /// </summary>
        public void ProcessMainOutput_PatchChange(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // UpdatesInputStaustFlags has no case for the main output, so no status bits change on
            // this path.
            var savedPatch = SavedPatchsV.Data;
            var existingPatchNumber = MainOutputAudio_PatchSv.Data;

            if (AudioDeviceManager.isthisOutputSocketUsable(savedPatch))
            {
                if (AudioDeviceManager.TestOutputPatchUsed(savedPatch))
                {
                    for (int i = 0; i < MaxOutputChannels; i++)
                    {
                        var ChannelArray = AudioDeviceManager.OutputBusArray[i];
                        if (ChannelArray != this)
                        {
                            ChannelArray.TestAndClearOutputPatch(savedPatch);
                        }
                    }
                    for (int i = 0; i < MaxMixChannels; i++)
                    {
                        var ChannelArray = AudioDeviceManager.LcrArray[i];
                        if (ChannelArray != this)
                        {
                            ChannelArray.TestAndClearOutputPatch(savedPatch);
                        }
                    }
                    for (int i = 0; i < NumberOfExtraSlots; i++)
                    {
                        var ChannelArray = AudioDeviceManager.MonitorBusArray[i];
                        if (ChannelArray != this)
                        {
                            ChannelArray.TestAndClearOutputPatch(savedPatch);
                        }
                    }
                    for (int i = MinInputChannels; i < MaxInputChannels; i++)
                    {
                        var indevice = AudioDeviceManager.InputChannelArray[i];
                        indevice.TestAndClearOutputPatch(savedPatch);
                    }
                }
                // Releases the old socket and claims the new one after the other channels are
                // cleared. Only then does the SV take the new number.
                AudioDeviceManager.processOutputUsedPatch(existingPatchNumber, savedPatch);   // clears the patches from the existing socket location
                MainOutputAudio_PatchSv.Data = SavedPatchsV.Data;
                MainOutputAudio_PatchSv.NotifySubscriber();
                string socktype;
                string location;
                AudioDeviceManager.getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out socktype, out location);
                // An empty location from the socket lookup is shown as "UnAssigned".
                if (location == "") location = "UnAssigned";
                MainOutputPatchNameSv.Data = location;
                MainOutputPatchNameSv.NotifySubscriber();
                Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
                Micdriver.MainOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)MainOutputAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();
            }
        }

        public void ProcessInsertSend(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            SendTrimSV.NotifySubscriber();
            Micdriver.SendTrimValueChanged(SendTrimSV.Data);
        }

        public void ProcessSecondSourceGain(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Like ProcessMainSourceGain, announces the insert switch again before the driver
            // call.
            InsertReturnSwSv.NotifySubscriber();
            Micdriver.AdjustSecondSource(SecondSourceGainSv.Data);
        }

        public static void ProcessVcaGain()
        {
        }

        /// <summary>
        /// Leaving Monitor mode drops every bus send to minimum and off, so matrix levels set in
        /// Monitor mode do not carry over. CopyMode follows so a copy takes the new mode.
        /// </summary>
        public void SetBusColourFunction(UInt16 newMode)
        {
            string Temp;

            // The sends are cleared only on a real change away from Monitor. Calling with the
            // current mode keeps them.
            if (newMode != BusModeSwSV.Data)
            {
                if (BusModeSwSV.Data == (ushort)OutputChannelBusModes.Monitor)
                {
                    // The length equals MaxOutputChannels from InitAudioArrays, so every send
                    // object must already exist.
                    for (ushort i = 0; i < BusObjectArray.Length; i++)
                    {
                        BusObjectArray[i].BusMatrixValue(DspDriver.Min_dBs);
                        BusObjectArray[i].BusToggleMatrixOn(0);
                    }
                }
            }

            // The mode is narrowed to a byte and copied to CopyMode before the colour is chosen.
            BusModeSwSV.Data = (byte)newMode;
            CopyMode.Data = BusModeSwSV.Data;
            Temp = Name;
            // Modes not listed keep the previous colour. The access-left and access-right variants
            // share the colour of their base mode.
            switch (newMode)
            {
                case (ushort)OutputChannelBusModes.Direct:
                    OnOffColourStatusSV.Data = 0x60;
                    break;

                case (ushort)OutputChannelBusModes.PFLAFL:
                    OnOffColourStatusSV.Data = 0x50;
                    break;

                case (ushort)OutputChannelBusModes.Monitor:
                    OnOffColourStatusSV.Data = 0x30;
                    break;

                case (ushort)OutputChannelBusModes.DirectAccLeft:
                    OnOffColourStatusSV.Data = 0x60;
                    break;

                case (ushort)OutputChannelBusModes.DirectAccRight:
                    OnOffColourStatusSV.Data = 0x60;
                    break;

                case (ushort)OutputChannelBusModes.PFLAFLAccessLeft:
                    OnOffColourStatusSV.Data = 0x50;
                    break;

                case (ushort)OutputChannelBusModes.PFLAFLAccessRight:
                    OnOffColourStatusSV.Data = 0x50;
                    break;
            }

            // Mode and colour are both announced even when the mode did not change.
            BusModeSwSV.NotifySubscriber();
            OnOffColourStatusSV.NotifySubscriber();
        }

        // link source sel to the combined rack for source sel routing
        public void SetBusSourceFunction(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            try
            {
                StateVars svarToSet;

                SvMap.TryGetValue((OutputChannelSvIds)SvID, out svarToSet);
                // The local SV is announced before the rack update, so it stays announced even if
                // the rack lookup fails.
                svarToSet.NotifySubscriber();

                // now notify
                StateVars svarCombSource;
                SvMap.TryGetValue(OutputChannelSvIds.BusModeSelect, out svarCombSource);

                // The combined-rack mode index for this bus is its module index minus 640, offset
                // by MaxMixChannels. The subtraction happens after the add so that mix (LCR)
                // modules ahead of the buses do not use up bus slots. Example: with ModuleID 650
                // and MaxMixChannels 2, the id is Bus00Source + 10 - 2 = Bus00Source + 8.
                UInt32 ModuleIndex = ModuleID - 640; // calculate index into combined rack
                UInt16 CombinedRackSvID = (ushort)((ushort)(AudioDeviceIDs.Bus00Source + (ushort)ModuleIndex) - (ushort)MaxMixChannels);

                StateVars svarToMode;
                // An id missing from the manager's map leaves svarToMode null, and the cast below
                // throws into the catch.
                AudioDeviceManager.SvMap.TryGetValue((AudioDeviceIDs)CombinedRackSvID, out svarToMode);
                ((StateVarsSwitch)svarToMode).SetAndNotify(((StateVarsSwitch)svarToSet).Data);
                // The rack value is echoed as a spoof addressed to the parent's handle, with the
                // rack id and this channel's handle.
                var ModeSpoof = new SpoofSwitch(Parent);
                ModeSpoof.SetServer(Parent.Handle, CombinedRackSvID, Handle);
                ModeSpoof.Data = ((StateVarsSwitch)svarToMode).Data;
                ModeSpoof.SpoofData();
                ModeSpoof.SendSpoof();
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        // special function required to notify mode change
        public void SetBusModefromCopyFunction(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            try
            {
                StateVars svarToSet;

                SvMap.TryGetValue((OutputChannelSvIds)SvID, out svarToSet);
                svarToSet.NotifySubscriber();

                UInt32 ModuleIndex = ModuleID - 640; // calculate index into combined rack
                // Same arithmetic as SetBusSourceFunction, with Bus00Mode as the base. Example:
                // ModuleID 645 and MaxMixChannels 0 give Bus00Mode + 5.
                UInt16 CombinedRackSvID = (ushort)((ushort)(AudioDeviceIDs.Bus00Mode + (ushort)ModuleIndex) - (ushort)MaxMixChannels);

                StateVars svarToMode;
                AudioDeviceManager.SvMap.TryGetValue((AudioDeviceIDs)CombinedRackSvID, out svarToMode);
                ((StateVarsSwitch)svarToMode).SetAndNotify(((StateVarsSwitch)svarToSet).Data);

                var ModeSpoof = new SpoofSwitch(Parent);
                ModeSpoof.SetServer(Parent.Handle, CombinedRackSvID, Handle);
                ModeSpoof.Data = ((StateVarsSwitch)svarToMode).Data;
                ModeSpoof.SpoofData();
                ModeSpoof.SendSpoof();
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        // link width sel to the combined rack for width sel routing
        public void SetBusWidthFunction(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            try
            {
                StateVars svarToSet;

                SvMap.TryGetValue((OutputChannelSvIds)SvID, out svarToSet);
                // now have to work out which combined rack Module and Sv it the width height
                UInt32 ModuleIndex = ModuleID - 640 - (ushort)MaxMixChannels; // calculate index into combined rack

                // fix here for new ordering
                if ((ModuleIndex & 0x1) == 0)
                {
                    ModuleIndex /= 2;
                }
                else
                {
                    ModuleIndex--;
                    ModuleIndex /= 2;
                }
                StateVars CombSource;
                // width source is always from the left faders
                SvMap.TryGetValue(OutputChannelSvIds.OutputChannelWidth, out CombSource);
                OutputChannelBusWidths WidthSelectMode = (OutputChannelBusWidths)((StateVarsSwitch)svarToSet).Data;

                // if mode is in stereo we need always to send a mono type
                if ((WidthSelectMode == OutputChannelBusWidths.Stereo) 
                    || (WidthSelectMode == OutputChannelBusWidths.LeftAccessStereo))
                {
                    WidthSelectMode = OutputChannelBusWidths.Mono;
                }
                
                UInt16 CombinedRackSvID = (UInt16)(AudioDeviceIDs.Bus00Width + (ushort)ModuleIndex);

                StateVars svarToMode;
                AudioDeviceManager.SvMap.TryGetValue((AudioDeviceIDs)CombinedRackSvID, out svarToMode);
                ((StateVarsSwitch)svarToMode).Data = (byte)WidthSelectMode;
                
                // The rack SV is written without notifying, and SetBusWidthMode is handed its id
                // to act on the new value.
                AudioDeviceManager.SetBusWidthMode((AudioDeviceIDs)CombinedRackSvID);
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        /// <summary>
        /// Solo presses on LCR channels are ignored, and the others are reported to the device with
        /// the module index.
        /// </summary>
        private void OutputSoloPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The module index goes to the manager as a UInt32. LCR channels report nothing.
            if (LCRChannel) return;
            AudioDeviceManager.AudioOutputProcessSoloPressAndHold(ModuleID - 640, OutputSoloPressAndHoldSv.Data);
        }

        private void OutputSoloPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (LCRChannel) return;
            AudioDeviceManager.AudioOutputProcessSoloPressed(ModuleID - 640, OutputSoloPressedSv.Data);
        }

        private void OutputSoloReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (LCRChannel) return;
            AudioDeviceManager.AudioOutputProcessSoloReleased(ModuleID - 640, OutputSoloReleasedSv.Data);
        }

        private void OutputSoloStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (LCRChannel)
            {

            }
        }

        private void procesMuteGrpStatus(ushort SvID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// Uses the same sum as ProcessFaderGain, but clamps the low end to Min_DSP_dBs and passes
        /// false to the driver.
        /// </summary>
        private void ProcessMasterFaderGain(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            MasterFaderSv.NotifySubscriber();
            MasterGain = BusFaderSv.Data + MasterFaderSv.Data + VcaGainSV.Data;
            if (MasterGain >= DspDriver.Max_dBs)
            {
                MasterGain = DspDriver.Max_dBs;
            }
            else if (MasterGain <= DspDriver.Min_DSP_dBs)
            {
                MasterGain = DspDriver.Min_DSP_dBs;
            }
            FaderDriver.FaderValueChanged(MasterGain, false); // same as fader function
        }

        private void ProcessMasterOn(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            StateVars svar;
            SvMap.TryGetValue((OutputChannelSvIds)SvID, out svar);
            svar.NotifySubscriber();
            int val;
            // Master off sends 0. Otherwise the bus switch is sent directly, without the
            // hard-mute, SIP or solo-safe checks that ProcessOn makes.
            if (MasterNoSv.Data == 0)
            {
                val = 0;
            }
            else
            {
                val = BusNoSv.Data;
            }
            FaderDriver.MuteValueChanged(val);
        }

        /// <summary>
        /// Puts the DSP into a muted, lowest-level, 0 dB trim state and resets the EQ.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            // Only the EQ section is reset here. The GEQ, dynamics, pan and monitor sections keep
            // their DSP state.
            FaderDriver.MuteValueChanged(0);
            FaderDriver.FaderValueChanged(DspDriver.Min_DSP_dBs, true);
            Micdriver.TrimValueChanged(DspDriver.Zero_dBs);
            EqSection.OutputDefaultValuestoDSP();
        }

        /// <summary>
        /// Only the name, the return and send patches, and the mic patch become the new defaults.
        /// </summary>
        public override void CopyDefaultValues()
        {
            BusNameSv.CopyToDefault();
            InsertReturn_AudioPatchSv.CopyToDefault();
            InsertSendAudio_PatchSv.CopyToDefault();
            MicInput_PatchSv.CopyToDefault();
        }

        // function to process the selection of the Solo button of channel
        public void UpdateSoloStatus(short SoloState, BaseObject.SoloModes Solo_Mode, bool ExtTbMon = true)
        {
            // Off is mapped to AFL, so this method never stores Off in ChannelSoloModeSv.
            if (Solo_Mode == BaseObject.SoloModes.Off)
            {
                Solo_Mode = BaseObject.SoloModes.AFL;
            }
            ChannelSoloModeSv.Data = (byte)Solo_Mode;

            if (Solo_Mode == BaseObject.SoloModes.AFL)
            {
                // AFL routes the monitors and phones and, when talk-to-bus is on, the talkback
                // channel. The talkback bus number is the module index without the mix channels.
                SoloStatusColourSv.Data = (byte)((byte)AudioDeviceManager.InputOnAFLSoloColour << 4);
                SoloStatusColourSv.NotifySubscriber();
                if (SoloState == 1)
                {
                    // SetAFL runs only when the solo turns on. Turning it off leaves the monitor
                    // section's mode as it was.
                    MonitorSection.SetAFL();
                    MonitorSection.MonitorRoute_LSV.Data = 1;
                    MonitorSection.MonitorRoute_RSV.Data = 1;
                    MonitorSection.MonitorRoute_WSV.Data = 1;
                    MonitorSection.PhonesRoute_LSV.Data = 1;
                    MonitorSection.PhonesRoute_RSV.Data = 1;
                    OutputSoloStatusSv.Data = Switch_ON;
                    if (AudioDeviceManager.MonitorCtlObj.Talk_To_Bus == Switch_ON)
                    {
                        if (AudioDeviceManager.TalkBackChannelArray[0] != null)
                        {
                            InputChannel TalkBackChannel = AudioDeviceManager.TalkBackChannelArray[0];
                            // Example: ModuleID 650 with MaxMixChannels 2 routes talkback to bus
                            // 8. The same number clears the route when the solo goes off.
                            TalkBackChannel.RouteTalkBack((ushort)(ModuleID - 640 - (ushort)MaxMixChannels), Switch_ON);
                        }
                    }
                }
                else
                {
                    MonitorSection.MonitorRoute_LSV.Data = 0;
                    MonitorSection.MonitorRoute_RSV.Data = 0;
                    MonitorSection.MonitorRoute_WSV.Data = 0;
                    MonitorSection.PhonesRoute_LSV.Data = 0;
                    MonitorSection.PhonesRoute_RSV.Data = 0;
                    OutputSoloStatusSv.Data = Switch_OFF;
                    if (AudioDeviceManager.MonitorCtlObj.Talk_To_Bus == Switch_ON)
                    {
                        if (AudioDeviceManager.TalkBackChannelArray[0] != null)
                        {
                            Console.WriteLine("Clear talk to Bus {0}", Name);
                            InputChannel TalkBackChannel = AudioDeviceManager.TalkBackChannelArray[0];
                            TalkBackChannel.RouteTalkBack((ushort)(ModuleID - 640 - (ushort)MaxMixChannels), Switch_OFF);
                        }
                    }
                }
            }
            else if (Solo_Mode == BaseObject.SoloModes.PFL)
            {
                // SetPFL runs on every PFL call, whether the solo turns on or off.
                MonitorSection.SetPFL();
                SoloStatusColourSv.Data = (byte)((byte)AudioDeviceManager.InputOnPFLSoloColour << 4);
                SoloStatusColourSv.NotifySubscriber();
                // In PFL only one group of routes changes per call: ExtTbMon selects the monitor
                // routes, otherwise the phone routes.
                if (ExtTbMon) // Always process Monitor SW as these only EXISTANT so far in Output rack
                {
                    if (SoloState == 1)
                    {
                        MonitorSection.MonitorRoute_LSV.Data = 1;
                        MonitorSection.MonitorRoute_RSV.Data = 1;
                        MonitorSection.MonitorRoute_WSV.Data = 1;
                        OutputSoloStatusSv.Data = Switch_ON;
                    }
                    else
                    {
                        MonitorSection.MonitorRoute_LSV.Data = 0;
                        MonitorSection.MonitorRoute_RSV.Data = 0;
                        MonitorSection.MonitorRoute_WSV.Data = 0;
                        OutputSoloStatusSv.Data = Switch_OFF;
                    }
                }
                else  // Only process phone SW as these only EXISTANT so far in Input rack
                {
                    if (SoloState == 1)
                    {
                        MonitorSection.PhonesRoute_LSV.Data = 1;
                        MonitorSection.PhonesRoute_RSV.Data = 1;
                        OutputSoloStatusSv.Data = Switch_ON;
                    }
                    else
                    {
                        MonitorSection.PhonesRoute_LSV.Data = 0;
                        MonitorSection.PhonesRoute_RSV.Data = 0;
                        OutputSoloStatusSv.Data = Switch_OFF;
                    }
                }
            }
            else if (Solo_Mode == BaseObject.SoloModes.SIP)
            {
                // SIP shows the AFL solo colour. OutputSoloStatusSv is not changed in this branch.
                SoloStatusColourSv.Data = (byte)((byte)AudioDeviceManager.InputOnAFLSoloColour << 4);
                SoloStatusColourSv.NotifySubscriber();

                if (SoloState == 1)
                {
                    MonitorSection.SetAFL();
                    // ChannelSoloModeSv holds SIP at this point, so ProcessSIP(1) mutes the bus
                    // unless hard mute or solo-safe is active.
                    ProcessSIP(1);
                    MonitorSection.MonitorRoute_LSV.Data = 1;
                    MonitorSection.MonitorRoute_RSV.Data = 1;
                    MonitorSection.MonitorRoute_WSV.Data = 1;
                    MonitorSection.PhonesRoute_LSV.Data = 1;
                    MonitorSection.PhonesRoute_RSV.Data = 1;

                }
                else
                {
                    // Leaving SIP sets the solo mode back to AFL before ProcessSIP runs, so the
                    // SIP branch there releases the mute.
                    ChannelSoloModeSv.Data = (byte)BaseObject.SoloModes.AFL;
                    ProcessSIP(0);
                    MonitorSection.MonitorRoute_LSV.Data = 0;
                    MonitorSection.MonitorRoute_RSV.Data = 0;
                    MonitorSection.MonitorRoute_WSV.Data = 0;
                    MonitorSection.PhonesRoute_LSV.Data = 0;
                    MonitorSection.PhonesRoute_RSV.Data = 0;
                }
            }

            // Every mode ends by pushing all six routes. The phones calls get the phones route ids
            // and the others get 0.
            MonitorSection.RouteToMonitors(0);
            MonitorSection.RouteToLeft(0);
            MonitorSection.RouteToRight(0);
            MonitorSection.RouteToWedge(0);
            MonitorSection.RouteToLeftPhones((ushort)OutputChannelSvIds.PhonesRoute_L);
            MonitorSection.RouteToRightPhones((ushort)OutputChannelSvIds.PhonesRoute_R);
        }

        // function to update the PFL trim in the output rack
        public void UpdatePFLTrim()
        {
            if (ChannelSoloModeSv.Data == (ushort)BaseObject.SoloModes.PFL)
            {
                StateVars Svar;
                BaseObject Pparent;
                // The monitor controller is looked up by name. If it is missing, Mon is null and
                // the SvMap access throws, and this method does not catch it.
                AudioDeviceManager.ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out Pparent);
                MonitorCtl Mon = (MonitorCtl)Pparent;
                Mon.SvMap.TryGetValue(MonitorControlIDs.PflTrimSv, out Svar);
                var PflTrimSv = (StateVarsGain)Svar;
                if (InsertReturnSwSv.Data == 0) // only apply PfLTrim if solo in front off
                {
                    MonitorSection.PhonesRoute_L_GainSV.Data = PflTrimSv.Data;
                    MonitorSection.PhonesRoute_R_GainSV.Data = PflTrimSv.Data;
                }
                else
                {
                    MonitorSection.PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                    MonitorSection.PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                }

                // Both phone routes are sent again so the new gains take effect.
                MonitorSection.RouteToLeftPhones(0);
                MonitorSection.RouteToRightPhones(0);
            }
        }

        private void OutputSelectPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Select presses are reported on LCR channels too, unlike the solo presses.
            AudioDeviceManager.AudioOutputProcessSelectPressAndHold(ModuleID - 640, OutputSelectPressAndHoldSv.Data);
        }

        private void OutputSelectPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            AudioDeviceManager.AudioOutputProcessSelectPressed(ModuleID - 640, OutputSelectPressedSv.Data);
        }

        private void OutputSelectReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            AudioDeviceManager.AudioOutputProcessSelectReleased(ModuleID - 640, OutputSelectReleasedSv.Data);
        }

        private void OutputSelectStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// Selecting a bus pastes an active copy onto it, or, when safe assign is active instead,
        /// applies the shared safe block to it.
        /// </summary>
        public void UpdateSelectStatus(short SelectState, BaseObject.SelectModes Select_Mode)
        {
            ChannelSelectModeSv.Data = (byte)Select_Mode;
            if (Select_Mode == BaseObject.SelectModes.Multi)
            {
                SelectStatusColourSv.Data = (byte)((byte)AudioDeviceManager.InputMultSelectColour << 4);
                SelectStatusColourSv.NotifySubscriber();
            }
            else
            {
                SelectStatusColourSv.Data = (byte)((byte)AudioDeviceManager.InputSelectColour << 4);
                SelectStatusColourSv.NotifySubscriber();
            }

            if (SelectState == 1)
            {
                // Copy takes priority over safe. With neither active, selecting changes only the
                // colour.
                if (AudioDeviceManager.CopyActive)
                {
                    AudioDeviceManager.PasteCopyFunction(Name);
                }
                else if (AudioDeviceManager.SafeActive)
                {
                    UpdateSafeData(AudioDeviceManager.SafeDataBlock.Data);
                }
            }
        }

        /// <summary>
        /// Records solo-safe for this bus at index SSbutton, which must be below MaxOutputChannels.
        /// Solo routing changes only while SIP is active.
        /// </summary>
        public void Process_SS(UInt16 SSbutton, UInt16 Data)
        {
            SoloSafeSv.Data = (byte)Data;
            // SoloSafeSv is set before the array write, so an out-of-range index still leaves the
            // SV changed when the exception is thrown.
            SoloSafeDataArray[SSbutton] = (byte)Data;
            
            if (SIPActive) // Must be either    Mute and Talk    or    Mute to Talk
            {
                if (Data == 1) // Solo / Talk active
                {
                    // Turning solo-safe on during SIP routes the bus as an AFL solo and restores
                    // the mode colour.
                    UpdateSoloStatus((short)Data, BaseObject.SoloModes.AFL, true);
                    StateVars DonSv;
                    SvMap.TryGetValue(OutputChannelSvIds.BusMode, out DonSv);
                    OutputChannelBusModes mode = (OutputChannelBusModes)((StateVarsSwitch)DonSv).Data;
                    switch ((ushort)mode)
                    {
                        case (UInt16)OutputChannelBusModes.Direct:
                            OnOffColourStatusSV.Data = 0x60;
                            break;

                        case (UInt16)OutputChannelBusModes.PFLAFL:
                            OnOffColourStatusSV.Data = 0x50;
                            break;

                        case (UInt16)OutputChannelBusModes.Monitor:
                            OnOffColourStatusSV.Data = 0x30;
                            break;
                    }
                    OnOffColourStatusSV.NotifySubscriber();
                }
                else
                {
                    // Turning it off takes UpdateSoloStatus's SIP-release path: the mode becomes
                    // AFL, then ProcessSIP(0) runs with SoloSafeSv already 0. Unless hard mute is
                    // active, the DSP then gets mute value 0 and the colour becomes 0x11.
                    UpdateSoloStatus((short)Data, BaseObject.SoloModes.SIP, true);
                }
                
            }
        }

        /// <summary>
        /// Hard mute always takes priority, and a solo-safe bus only gets its mode colour back.
        /// Otherwise, in SIP mode, 1 mutes with 0x22 and 0 unmutes with 0x11. In any other mode the
        /// bus is unmuted.
        /// </summary>
        public void ProcessSIP(ushort data)
        {
            // The double negation means that when hard mute is active the method returns at once.
            if (!(!HardMuteActive))
            {
                return;
            }
            // A solo-safe bus gets no DSP change here, only its mode colour.
            if (!(SoloSafeSv.Data == 0))
            {
                StateVars StateVarsChannelSoloModeSwitch;
                SvMap.TryGetValue(OutputChannelSvIds.BusMode, out StateVarsChannelSoloModeSwitch);
                OutputChannelBusModes mode = (OutputChannelBusModes)((StateVarsSwitch)StateVarsChannelSoloModeSwitch).Data;
                switch ((UInt16)mode)
                {
                    case (UInt16)OutputChannelBusModes.Direct:
                        OnOffColourStatusSV.Data = 0x60;
                        break;
                    case (UInt16)OutputChannelBusModes.PFLAFL:
                        OnOffColourStatusSV.Data = 0x50;
                        break;
                    case (UInt16)OutputChannelBusModes.Monitor:
                        OnOffColourStatusSV.Data = 0x30;
                        break;
                }
                OnOffColourStatusSV.NotifySubscriber();
            }
            else
            {
                if (ChannelSoloModeSv.Data == (ushort)BaseObject.SoloModes.SIP)
                {

                    // Example: in SIP mode, data 1 sends mute value 1 and colour 0x22, while data
                    // 0 sends 0 and 0x11.
                    if (data == 1)
                    {
                        FaderDriver.MuteValueChanged(1);
                        OnOffColourStatusSV.Data = 0x22; // 0x22 dark yellow flash when SIP and truly muted
                        OnOffColourStatusSV.NotifySubscriber();
                    }
                    else
                    {
                        FaderDriver.MuteValueChanged(0);
                        OnOffColourStatusSV.Data = 0x11; // 0x11 green flash when SIP and truly unmuted
                        OnOffColourStatusSV.NotifySubscriber();
                    }
                }
                else
                {
                    // Any mode other than SIP sends mute value 0 and colour 0x11, whatever data
                    // holds.
                    FaderDriver.MuteValueChanged(0);
                    OnOffColourStatusSV.Data = 0x11; // 0x11 green flash when SIP and truly unmuted
                    OnOffColourStatusSV.NotifySubscriber();
                }
            }
        }

        private void ProcessVcaGain(UInt16 SvID, bool FromAutoMationFlag = false)
        {
        }

        // the SIP function is responsible for controlling the mutes when a SIP is in play
        // and immediately overrides the off condition set by BusNoSv.data
        public void UpdateSIPMutes(Byte Data)
        {
            if (HardMuteActive)          // dont update unless activated via UI
            {
                return;
            }
            // Data goes to the DSP as given. BusNoSv is announced again but not changed.
            FaderDriver.MuteValueChanged(Data);    // DSP Update

            StateVars DonSv;
            SvMap.TryGetValue(OutputChannelSvIds.BusMode, out DonSv);
            OutputChannelBusModes mode = (OutputChannelBusModes)((StateVarsSwitch)DonSv).Data;
            // Modes other than the three listed keep the previous colour.
            switch ((UInt16)mode)
            {
                case (UInt16)OutputChannelBusModes.Direct:
                    OnOffColourStatusSV.Data = 0x60;
                    break;

                case (UInt16)OutputChannelBusModes.PFLAFL:
                    OnOffColourStatusSV.Data = 0x50;
                    break;

                case (UInt16)OutputChannelBusModes.Monitor:
                    OnOffColourStatusSV.Data = 0x30;
                    break;
            }
             
            OnOffColourStatusSV.NotifySubscriber();
            BusNoSv.NotifySubscriber();
        }

        private void ProcesDelayValue(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            DelaySV.NotifySubscriber();
            // The delay value is pushed to the mic driver after the announce. The units SV is
            // display-only and makes no driver call.
            Micdriver.DelayValueChanged(DelaySV.Data);
        }

        private void ProcessDelaySw(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            DelaySwSV.NotifySubscriber();
            Micdriver.DelaySwValueChanged(DelaySwSV.Data);
        }

        private void ProcesDelayUnitsValue(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            DelayUnitsSV.NotifySubscriber();
        }

        /// <summary>
        /// Keeps CopyStereo in step with the width so a later copy takes the current width.
        /// </summary>
        public void ChangeBusWidth(OutputChannelBusWidths NewWidth)
        {
            StateVars Svar;
            SvMap.TryGetValue(OutputChannelSvIds.OutputChannelWidth, out Svar);
            var WidthSv = (StateVarsSwitch)Svar;
            // The new width affects EntryPointMessage's forwarding from the next message on.
            // CopyStereo is set but not announced.
            WidthSv.Data = (byte)NewWidth;
            Svar.NotifySubscriber();
            CopyStereo.Data = (byte)NewWidth;
        }

        /// <summary>
        /// Keeps CopySourceSv in step with the bus source for the same reason.
        /// </summary>
        public void ChangeBusSource(byte NewSource)
        {
            StateVars Svar;
            SvMap.TryGetValue(OutputChannelSvIds.BusModeSelect, out Svar);
            // Writes SourceSv, the SV mapped as BusModeSelect. CopySourceSv is set but not
            // announced.
            var WidthSv = (StateVarsSwitch)Svar;
            WidthSv.Data = NewSource;
            Svar.NotifySubscriber();
            CopySourceSv.Data = NewSource;
        }

        private void ReturnTrimFunction(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            InsertReturnTrimSV.NotifySubscriber();
            Micdriver.ReturnTrimValueChanged(InsertReturnTrimSV.Data);
        }

        /// <summary>
        /// Restores only SVs marked resettable and announces each one; no handlers run.
        /// </summary>
        public override void RestoreFactoryDefaults()
        {
            foreach (var item in SvMap)
            {
                StateVars sv = item.Value;
                if (sv.DefaultsResetable)
                {
                    // Restored values are announced but not sent to the DSP, because no handler
                    // runs.
                    sv.CopyFromDefault();
                    sv.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// These handlers ignore the incoming value and reset their placeholder SV to a fixed
        /// value, so those controls always read back the same state.
        /// </summary>
        private void ProcessDummy_Fader(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Fader.Data = DspDriver.Min_dBs;
            Dummy_Fader.NotifySubscriber();
        }

        private void ProcessDummy_Switch_ON(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Switch_ON.Data = 1;
            Dummy_Switch_ON.NotifySubscriber();
        }

        private void ProcessDummy_Switch_OFF(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Switch_OFF.Data = 0x00;
            Dummy_Switch_OFF.NotifySubscriber();
        }

        private void ProcessDummy_Encoder(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Encoder.Data = DspDriver.Zero_dBs;
            Dummy_Encoder.NotifySubscriber();
        }

        /// <summary>
        /// Applies patching-safe to this bus. Data shorter than 2 bytes is ignored. The per-item
        /// bytes are only rewritten when the channel is not locally safe, or is entire-safe. Byte 0
        /// always becomes the OR of the three safe states.
        /// </summary>
        public void ProcessPatchingSafe(bool recallSafe)
        {
            // The array comes from the getter. The loop edits it, and assigning it back runs the
            // setter, which saves the file.
            var ProcessingByteArray = SafeData;
            if (ProcessingByteArray.Length < 2) return;
            // PatchingSafe is updated before the local-safe check, so it changes even when the
            // per-item bytes are left alone.
            PatchingSafe = recallSafe;
            if (!LocalSafe || EntireSafe)
            {
                // The patching part of the safe assignment is applied before the bytes are
                // rewritten.
                SafeAssignObj.AssignPartSafeData(this, false, SafeAssignObj.OutputPatching, recallSafe);
                int i = 0;
                // Byte i tracks entry i of OutputTrim. Only entries that start with the
                // insert-switch spoof take the new safe value.
                foreach (List<SpoofMessage> item in SafeAssignObj.OutputTrim)
                {
                    // OutputTrim must not have more entries than the safe data has bytes, or the
                    // index write throws.
                    if (item[0] == SafeAssignObj.InsertSwSp)
                        ProcessingByteArray[i] = Convert.ToByte(recallSafe);
                    i++;
                }
                SafeData = ProcessingByteArray;
            }
            // This is an element write, not an assignment to SafeData, so the setter's file save
            // does not run for byte 0.
            SafeData[0] = (byte)(Convert.ToByte(recallSafe) | Convert.ToByte(EntireSafe) | Convert.ToByte(LocalSafe));

            // Safe block layout sent to the panel: byte 0 is 0, byte 1 is the module index
            // (ModuleID - 640), and the safe bytes follow from byte 2. Example: module 645 with
            // safe data {1,0} gives {0,5,1,0}.
            var safeBlockSpoof = new SpoofBlock(Parent);
            safeBlockSpoof.SetServer(Parent.Handle, (ushort)OutputChannelSvIds.SafeDataSv, Handle);
            safeBlockSpoof.Data[0] = 0;
            safeBlockSpoof.Data[1] = (byte)(ModuleID - 640);
            Array.Copy(SafeData, 0, safeBlockSpoof.Data, 2, SafeData.Length);
            safeBlockSpoof.SpoofData();
            safeBlockSpoof.SendSpoof();
        }

        /// <summary>
        /// Turns every safe byte on or off together, then rebuilds byte 0 from the entire and
        /// patching states. When switching off, LocalSafe is cleared. Because that also clears
        /// PatchingSafe, the earlier patching state is put back afterwards.
        /// </summary>
        public void ProcessEntireSafe(bool recallSafe)
        {
            // Returns before any state changes when the block is shorter than two bytes.
            if (SafeData.Length < 2) return;
            EntireSafe = recallSafe;
            byte[] original = SafeData;
            byte[] processingByteArray = SafeData;
            for (int i = 0; i < SafeData.Length; i++)
            {
                processingByteArray[i] = Convert.ToByte(recallSafe);
            }
            SafeData = processingByteArray;
            // The whole block is applied through the safe assigner with the last argument false.
            SafeAssignObj.SetAssignSafe(this, false, SafeDataVal, false);
            SafeData[0] = (byte)(Convert.ToByte(recallSafe) | Convert.ToByte(PatchingSafe));
            original[0] = (byte)(Convert.ToByte(recallSafe) | Convert.ToByte(PatchingSafe));
            bool tempHashVal = PatchingSafe;
            if (!recallSafe)
            {
                LocalSafe = false;
                PatchingSafe = tempHashVal;
            }
            // The patch SVs take their automation-safe flags from the patching state, not the
            // entire state. These are the flags EntryPointMessage checks before allowing automated
            // patch changes. The direct-out patch SV is not included.
            InsertReturn_AudioPatchSv.AutomationSafeFlag = PatchingSafe;
            InsertSendAudio_PatchSv.AutomationSafeFlag = PatchingSafe;
            MainOutputAudio_PatchSv.AutomationSafeFlag = PatchingSafe;

            var safeBlockSpoof = new SpoofBlock(Parent);
            safeBlockSpoof.SetServer(Parent.Handle, (ushort)OutputChannelSvIds.SafeDataSv, Handle);
            safeBlockSpoof.Data[0] = 0;
            safeBlockSpoof.Data[1] = (byte)(ModuleID - 640);
            // The spoof repeats byte 0 at offset 2. The loop then fills offsets 3 onward to the
            // end of the safe data, mirroring the same values into bytes 1 and up of original.
            safeBlockSpoof.Data[2] = (byte)(Convert.ToByte(recallSafe) | Convert.ToByte(PatchingSafe));
            int index = 1;
            // Example: with a 3-byte safe block, i runs from 3 to 4, filling spoof bytes 3 and 4
            // and original[1] and original[2].
            for (int i = 3; i < SafeDataVal.Data.Length + 2; i++)
            {
                safeBlockSpoof.Data[i] = Convert.ToByte(recallSafe);
                original[index] = Convert.ToByte(recallSafe);
                index++;
            }
            // Only on switch-off is original written back, which runs the setter and its file save
            // again.
            if (!recallSafe)
                SafeData = original;
            safeBlockSpoof.SpoofData();
            safeBlockSpoof.SendSpoof();
        }

        /// <summary>
        /// Marks the combined-rack bus-name SV as automation-safe. Modules whose index, after
        /// removing the mix channels, falls outside MaxOutputChannels are skipped, so no
        /// out-of-range SV is looked up.
        /// </summary>
        public void ProcessNameSafe(bool recallSafe)
        {
            StateVars svarToSet;

            // Example: ModuleID 645 with MaxMixChannels 2 gives index 3 and BusName + 3. The index
            // is unsigned, so a module below 640 + MaxMixChannels wraps to a large value and fails
            // the range check.
            UInt32 ModuleIndex = ModuleID - 640 - (ushort)MaxMixChannels; // calculate index into combined rack
            UInt16 CombinedRackSvID = (ushort)(AudioDeviceIDs.BusName + (ushort)ModuleIndex);

            if (ModuleIndex < MaxOutputChannels)
            {
                AudioDeviceManager.SvMap.TryGetValue((AudioDeviceIDs)CombinedRackSvID, out svarToSet);
                ((StateVarsString)svarToSet).AutomationSafeFlag = recallSafe;
            }
        }

        public void ProcessModeSafe(bool recallSafe)
        {
            StateVars svarToSet;

            // set width 
            UInt32 ModuleIndex = ModuleID - 640 - (ushort)MaxMixChannels; // calculate index into combined rack

            // fix three for new ordering
            if ((ModuleIndex & 0x1) == 0)
            {
                ModuleIndex /= 2;
            }
            else
            {
                ModuleIndex--;
                ModuleIndex /= 2;
            }

            UInt16 CombinedRackSvID = (ushort)(AudioDeviceIDs.Bus00Width + (ushort)ModuleIndex);

            AudioDeviceManager.SvMap.TryGetValue((AudioDeviceIDs)CombinedRackSvID, out svarToSet);
            ((StateVarsSwitch)svarToSet).AutomationSafeFlag = recallSafe;

            // set mode 
            ModuleIndex = ModuleID - 640; // calculate index into combined rack
            CombinedRackSvID = (ushort)((ushort)(AudioDeviceIDs.Bus00Mode + (ushort)ModuleIndex) - (ushort)MaxMixChannels);
            AudioDeviceManager.SvMap.TryGetValue((AudioDeviceIDs)CombinedRackSvID, out svarToSet);
            ((StateVarsSwitch)svarToSet).AutomationSafeFlag = recallSafe;
        }

        /// <summary>
        /// Replaces the safe data, applies it through the safe assigner, and echoes the block to
        /// the panel. LocalSafe is read from byte 0 last, so it reflects the data just applied.
        /// Clearing it resets the entire and patching states.
        /// </summary>
        public void UpdateSafeData(byte[] Data, bool IgnoreSafeFalse = false)
        {
            // Assigning through the setter saves the new block to the recall-safe file before it
            // is applied.
            SafeData = Data;
            // notify all
            SafeAssignObj.SetAssignSafe(this, false, SafeDataVal, true, IgnoreSafeFalse);
            var safeBlockSpoof = new SpoofBlock(Parent);
            safeBlockSpoof.SetServer(Parent.Handle, (ushort)OutputChannelSvIds.SafeDataSv, Handle);
            safeBlockSpoof.Data[0] = 0;
            safeBlockSpoof.Data[1] = (byte)(ModuleID - 640);
            Array.Copy(SafeData, 0, safeBlockSpoof.Data, 2, SafeData.Length);
            safeBlockSpoof.SpoofData();
            safeBlockSpoof.SendSpoof();
            LocalSafe = Convert.ToBoolean(SafeDataVal.Data[0]);
        }

        /// <summary>
        /// Startup merge. Longer incoming data replaces the current block. On a project change it
        /// also replaces it. Otherwise each incoming byte is ORed into the existing one, so a safe
        /// already set is never cleared at startup. Example: existing {1,0,1} with incoming {0,1}
        /// gives {1,1,1}.
        /// </summary>
        public void StartupSafeData(byte[] Data, bool IsProjectChange = false)
        {
            // localDataVar wraps the incoming bytes, not the merged block, so the safe assigner
            // and LocalSafe are driven by the incoming data.
            StateVarsBlock localDataVar = new StateVarsBlock(Data);
            if (Data.Length > SafeData.Length)
            {
                SafeData = Data;
            }
            else if (!IsProjectChange)
            {
                for (int i = 0; i < Data.Length; i++)
                {
                    // Element writes bypass the setter, so this merge branch does not save the
                    // file. SafeDataVal is read per byte and must be at least as long as Data,
                    // which the length check above ensures.
                    SafeData[i] = (byte)((int) Data[i] | (int) SafeDataVal.Data[i]);
                }
            }
            else
            {
                SafeData = Data;
            }
            // notify all
            SafeAssignObj.SetAssignSafe(this, false, localDataVar, true, true);
            var safeBlockSpoof = new SpoofBlock(Parent);
            safeBlockSpoof.SetServer(Parent.Handle, (ushort)OutputChannelSvIds.SafeDataSv, Handle);
            safeBlockSpoof.Data[0] = 0;
            safeBlockSpoof.Data[1] = (byte)(ModuleID - 640);
            Array.Copy(SafeData, 0, safeBlockSpoof.Data, 2, SafeData.Length);
            safeBlockSpoof.SpoofData();
            safeBlockSpoof.SendSpoof();
            LocalSafe = Convert.ToBoolean(localDataVar.Data[0]);
        }

        /// <summary>
        /// Passes a moved send position on to every bus send object.
        /// </summary>
        public void upDateBusDriverSends(UInt16 BusNumber, int movedto)
        {
            for (ushort i = 0; i < BusObjectArray.Length; i++)
            {
                // Each send object moves its matrix driver send. The new position and the bus
                // number are passed in the reverse order of this method's parameters.
                BusObjectArray[i].upMatrixDriverSend(movedto, BusNumber);
            }
        }

        /// <summary>
        /// Re-applies the insert return when its socket lies in the range of the rack being reset:
        /// Slot00 129–192, Slot01 1–64, Slot02 65–128, Slot03 203–234, Slot04 235–298. The new
        /// patch is staged in SavedPatchsV first, because the handler reads it from there.
        /// </summary>
        public void ResetRackInputAssignments(BaseObject.TabMode RackType, BaseObject.InputAudioPatch NewPatch)
        {
            // Staged for every rack type, even when no branch below matches and nothing is
            // repatched.
            SavedPatchsV.Data = (UInt16)NewPatch;
            switch (RackType)
            {
                case BaseObject.TabMode.Slot03:
                    if ((InsertReturn_AudioPatchSv.Data >= 203) && (InsertReturn_AudioPatchSv.Data <= 234))
                    {
                        ProcessInsertReturn_PatchChange((ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot00:
                    if ((InsertReturn_AudioPatchSv.Data >= 129) && (InsertReturn_AudioPatchSv.Data <= 192))
                    {
                        ProcessInsertReturn_PatchChange((ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot01:
                    if ((InsertReturn_AudioPatchSv.Data >= 1) && (InsertReturn_AudioPatchSv.Data <= 64))
                    {
                        ProcessInsertReturn_PatchChange((ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot02:
                    if ((InsertReturn_AudioPatchSv.Data >= 65) && (InsertReturn_AudioPatchSv.Data <= 128))
                    {
                        ProcessInsertReturn_PatchChange((ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot04:
                    if ((InsertReturn_AudioPatchSv.Data >= 235) && (InsertReturn_AudioPatchSv.Data <= 298))
                    {
                        ProcessInsertReturn_PatchChange((ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot05:
                    // Slot05 covers 193–202 and 299–301.
                    if (((InsertReturn_AudioPatchSv.Data >= 193) && (InsertReturn_AudioPatchSv.Data <= 202)) ||
                        ((InsertReturn_AudioPatchSv.Data >= 299) && (InsertReturn_AudioPatchSv.Data <= 301)))
                    {
                        ProcessInsertReturn_PatchChange((ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv);
                    }
                    break;
            }
        }

        /// <summary>
        /// Output version for the send, direct and main sockets. The ranges are Slot00 129–192,
        /// Slot01 1–64, Slot02 65–128, Slot03 201–232, Slot04 233–296, Slot05 193–200. Each
        /// matching output is repatched in turn from the same SavedPatchsV.
        /// </summary>
        public void ResetRackOutputAssignments(BaseObject.TabMode RackType, BaseObject.OutputAudioPatch NewPatch)
        {
            SavedPatchsV.Data = (UInt16)NewPatch;
            switch (RackType)
            {
                // Send, direct and main are checked in that order, each against the rack's socket
                // range, and each match is repatched from the same SavedPatchsV value.
                case BaseObject.TabMode.Slot03:
                    // handle send for aux controller
                    if ((InsertSendAudio_PatchSv.Data >= 201) && (InsertSendAudio_PatchSv.Data <= 232))
                    {
                        ProcessInsertSend_PatchChange((ushort)OutputChannelSvIds.InsertSendAudio_PatchSv);
                    }
                    if ((DirectOutputAudio_PatchSv.Data >= 201) && (DirectOutputAudio_PatchSv.Data <= 232))
                    {
                        ProcessDirectOut_PatchChange((ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                    if ((MainOutputAudio_PatchSv.Data >= 201) && (MainOutputAudio_PatchSv.Data <= 232))
                    {
                        ProcessMainOutput_PatchChange((ushort)OutputChannelSvIds.MainOutputAudio_PatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot00:
                    // handle send for aux controller
                    if ((InsertSendAudio_PatchSv.Data >= 129) && (InsertSendAudio_PatchSv.Data <= 192))
                    {
                        ProcessInsertSend_PatchChange((ushort)OutputChannelSvIds.InsertSendAudio_PatchSv);
                    }
                    if ((DirectOutputAudio_PatchSv.Data >= 129) && (DirectOutputAudio_PatchSv.Data <= 192))
                    {
                        ProcessDirectOut_PatchChange((ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                    if ((MainOutputAudio_PatchSv.Data >= 129) && (MainOutputAudio_PatchSv.Data <= 192))
                    {
                        ProcessMainOutput_PatchChange((ushort)OutputChannelSvIds.MainOutputAudio_PatchSv);
                    }

                    break;
                case BaseObject.TabMode.Slot01:
                    // handle send for aux controller
                    if ((InsertSendAudio_PatchSv.Data >= 1) && (InsertSendAudio_PatchSv.Data <= 64))
                    {
                        ProcessInsertSend_PatchChange((ushort)OutputChannelSvIds.InsertSendAudio_PatchSv);
                    }
                    if ((DirectOutputAudio_PatchSv.Data >= 1) && (DirectOutputAudio_PatchSv.Data <= 64))
                    {
                        ProcessDirectOut_PatchChange((ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                    if ((MainOutputAudio_PatchSv.Data >= 1) && (MainOutputAudio_PatchSv.Data <= 64))
                    {
                        ProcessMainOutput_PatchChange((ushort)OutputChannelSvIds.MainOutputAudio_PatchSv);
                    }

                    break;
                case BaseObject.TabMode.Slot02:
                    // handle send for aux controller
                    if ((InsertSendAudio_PatchSv.Data >= 65) && (InsertSendAudio_PatchSv.Data <= 128))
                    {
                        ProcessInsertSend_PatchChange((ushort)OutputChannelSvIds.InsertSendAudio_PatchSv);
                    }
                    if ((DirectOutputAudio_PatchSv.Data >= 65) && (DirectOutputAudio_PatchSv.Data <= 128))
                    {
                        ProcessDirectOut_PatchChange((ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                    if ((MainOutputAudio_PatchSv.Data >= 65) && (MainOutputAudio_PatchSv.Data <= 128))
                    {
                        ProcessMainOutput_PatchChange((ushort)OutputChannelSvIds.MainOutputAudio_PatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot05:
                    // handle send for aux controller
                    if ((InsertSendAudio_PatchSv.Data >= 193) && (InsertSendAudio_PatchSv.Data <= 200))
                    {
                        ProcessInsertSend_PatchChange((ushort)OutputChannelSvIds.InsertSendAudio_PatchSv);
                    }
                    if ((DirectOutputAudio_PatchSv.Data >= 193) && (DirectOutputAudio_PatchSv.Data <= 200))
                    {
                        ProcessDirectOut_PatchChange((ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                    if ((MainOutputAudio_PatchSv.Data >= 193) && (MainOutputAudio_PatchSv.Data <= 200))
                    {
                        ProcessMainOutput_PatchChange((ushort)OutputChannelSvIds.MainOutputAudio_PatchSv);
                    }
                    break;
                case BaseObject.TabMode.Slot04:
                    // handle send for aux controller
                    if ((InsertSendAudio_PatchSv.Data >= 233) && (InsertSendAudio_PatchSv.Data <= 296))
                    {
                        ProcessInsertSend_PatchChange((ushort)OutputChannelSvIds.InsertSendAudio_PatchSv);
                    }
                    if ((DirectOutputAudio_PatchSv.Data >= 233) && (DirectOutputAudio_PatchSv.Data <= 296))
                    {
                        ProcessDirectOut_PatchChange((ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    }
                    if ((MainOutputAudio_PatchSv.Data >= 233) && (MainOutputAudio_PatchSv.Data <= 296))
                    {
                        ProcessMainOutput_PatchChange((ushort)OutputChannelSvIds.MainOutputAudio_PatchSv);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stages the socket worked out for the rack in SavedPatchsV and runs the matching patch
        /// handler. Mic sockets are ignored.
        /// </summary>
        public void RemoteSocketAssignment(BaseObject.SocketSourceType SocketType, BaseObject.TabMode RackType, UInt16 Socket)
        {
            // The socket helpers fill Ip or Op by ref from the rack and socket, and the result is
            // staged just before its handler runs.
            BaseObject.InputAudioPatch Ip = 0;
            BaseObject.OutputAudioPatch Op = 0;

            switch (SocketType)
            {
                case BaseObject.SocketSourceType.Mic:
                    break;

                case BaseObject.SocketSourceType.Return:
                    RemoteInputSocketAssignment(RackType, Socket, ref Ip);
                    SavedPatchsV.Data = (UInt16)Ip;
                    ProcessInsertReturn_PatchChange((ushort)OutputChannelSvIds.InsertReturn_AudioPatchSv);
                    break;

                case BaseObject.SocketSourceType.Bus:
                    RemoteOutputSocketAssignment(RackType, Socket, ref Op);
                    SavedPatchsV.Data = (UInt16)Op;
                    ProcessMainOutput_PatchChange((ushort)OutputChannelSvIds.MainOutputAudio_PatchSv);
                    break;

                case BaseObject.SocketSourceType.Direct:
                    RemoteOutputSocketAssignment(RackType, Socket, ref Op);
                    SavedPatchsV.Data = (UInt16)Op;
                    ProcessDirectOut_PatchChange((ushort)OutputChannelSvIds.DirectOutputAudio_PatchSv);
                    break;

                case BaseObject.SocketSourceType.Send:
                    RemoteOutputSocketAssignment(RackType, Socket, ref Op);
                    SavedPatchsV.Data = (UInt16)Op;
                    ProcessInsertSend_PatchChange((ushort)OutputChannelSvIds.InsertSendAudio_PatchSv);
                    break;
            }
        }

        // Insert Function Controls
        private void InsertSendAudio_Function(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Source changes pass 0. A clash with the return zeroes the source before the driver
            // is updated, and the SV is announced whether or not a send is patched.
            if (TestForValidPatch(PatchType.InsertSrc, 0))
            {
                if (InsertSendAudio_PatchSv.Data != 0)
                {
                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                }

                InsertSendAudio_SourceSv.NotifySubscriber();
            }
        }

        private void MainOutputAudio_Function(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Only announces. In this class the main source reaches the driver in
            // ProcessMainOutput_PatchChange and TestAndClearOutputPatch.
            MainOutputAudio_SourceSv.NotifySubscriber();
        }

        /// <summary>
        /// Same as the insert-send source: the DSP is updated only for a patched direct output.
        /// </summary>
        private void DirectOutputAudio_Function(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.DirectSrc, 0))
            {
                if (DirectOutputAudio_PatchSv.Data != 0)
                {
                    Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                }

                DirectOutputAudio_SourceSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Like RestoreFactoryDefaults, but each restored SV is passed to
        /// ProcessRestoreDefaultValues with its id.
        /// </summary>
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (var item in SvMap)
            {
                StateVars sv = item.Value;
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    // The key is passed as its numeric id together with the SV it has just
                    // restored.
                    ProcessRestoreDefaultValues(((ushort)item.Key), sv);
                }
            }
        }

        /// <summary>
        /// Releases PatchNumber from this channel when main, send or direct holds it, checked in
        /// that order. Only the first match is cleared. Each cleared output is set to 0, renamed,
        /// and pushed to the driver.
        /// </summary>
        public void TestAndClearOutputPatch(int PatchNumber)
        {
            string socktype;
            string location;
            if (MainOutputAudio_PatchSv.Data == PatchNumber)
            {
                // For main, the socket is released before the SV is cleared, while send and direct
                // clear the SV first.
                AudioDeviceManager.processOutputUsedPatch((ushort)PatchNumber, 0);
                MainOutputAudio_PatchSv.Data = 0;
                MainOutputAudio_PatchSv.NotifySubscriber();
                // The name is looked up for socket 0, and an empty result is shown as UnAssigned.
                AudioDeviceManager.getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out socktype, out location);
                if (location == "") location = "UnAssigned";
                MainOutputPatchNameSv.Data = location;
                MainOutputPatchNameSv.NotifySubscriber();
                Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
                Micdriver.MainOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)MainOutputAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();
            }
            else if (InsertSendAudio_PatchSv.Data == PatchNumber)
            {
                InsertSendAudio_PatchSv.Data = 0;
                InsertSendAudio_PatchSv.NotifySubscriber();
                AudioDeviceManager.processOutputUsedPatch((ushort)PatchNumber, 0);
                AudioDeviceManager.getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data, out socktype, out location);
                if (location == "") location = "UnAssigned";
                InsertSendPatchNameSv.Data = location;
                InsertSendPatchNameSv.NotifySubscriber();
                Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
                Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();
                // Send and direct also clear their status bits. Main has no status bits to clear.
                UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertSendAudio_PatchSv);
            }
            else if (DirectOutputAudio_PatchSv.Data == PatchNumber)
            {
                DirectOutputAudio_PatchSv.Data = 0;
                DirectOutputAudio_PatchSv.NotifySubscriber();
                AudioDeviceManager.processOutputUsedPatch((ushort)PatchNumber, 0);
                AudioDeviceManager.processOutputUsedPatch((ushort)PatchNumber, 0);
                AudioDeviceManager.getOutputCurrentSocketType(DirectOutputAudio_PatchSv.Data, out socktype, out location);
                if (location == "") location = "UnAssigned";
                DirectOutputPatchNameSv.Data = location;
                DirectOutputPatchNameSv.NotifySubscriber();

                Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();
                UpdatesInputStaustFlags(0, OutputChannelSvIds.DirectOutputAudio_PatchSv);
            }
        }
    }
}
