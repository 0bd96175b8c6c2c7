/*
 * Builds the audio device's own state in one fixed order. It sets the name and server id, shares
 * the object maps with BaseObject, and sizes the arrays once InitAudioArrays has run. It then
 * registers a long run of state variables under their ids, each with an optional handler in
 * SvFunctionMap, through the Attach, AttachSwitch and AttachBrightness helpers. The user options
 * add their own variables and handlers, and every variable in SvMap is then given this device as
 * Parent. After that come the select and solo state machines and the device-level drivers, and
 * last a DispatcherTimer that calls DriverCallback every 10 ms.
 */
using System;
using System.IO;
using System.Windows.Threading;
using Galritra.Messages;
using Galritra.Objects;
using GalritraDataLib;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
using Id = Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs;

namespace TalmeLin
{
    /// <summary>
    /// The audio device's start: its own state variables and their handlers, the select and solo
    /// state machines, the device-level drivers, the driver timer and the user options.
    /// </summary>
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>How often the driver timer drains AudioDriverList.</summary>
        const int DriverCallbackIntervalMs = 10;

        /// <summary>
        /// Builds the device. The console size is read (InitAudioArrays) before the blocks that
        /// are sized by it are made. The objects are created afterwards by CreateAudioObjects.
        /// </summary>
        public AudioDevice()
        {
            Name = Galritra.Globals.STR_AudioRackName;
            // The device answers as the analogue DSP server, the same id that
            // SurfacePipes.AudioServer names on the surface side, so messages addressed to the
            // rack reach this device.
            DeviceServerID = Message.eServerIDs.ANALOGUE_DSP;
            // One pair of maps for the device and its objects: the objects that register through
            // their DeviceManager (FxUnitObj) and those that register through the device.
            ObjectMap = BaseObject.ObjectMap;
            ObjectNameMap = BaseObject.ObjectNameMap;

            // These three switches are made without Attach, so no id or handler is bound to them
            // here; they are plain holders read and written through their fields.
            NumberOfChannelsSv = new StateVarsSwitch();
            NumberOfListenBusesSv = new StateVarsSwitch();
            NumberOfMixBusesSv = new StateVarsSwitch();
            // AttachSwitch returns the new switch, so each field here is the same object stored in
            // SvMap under the id, and the handler runs when that id changes.
            NumberOfOutputBusesSv = AttachSwitch(Id.NumberOfOutputBusesFunction, NumberOfOutputBusesFunction);
            NumberOfAuxSv = AttachSwitch(Id.NumberOfAux_Function, NumberOfAux_Function);
            // Must stay ahead of the arrays built below, which InitAudioArrays sizes or sets up.
            InitAudioArrays();
            // The external racks: one array for the device's readers and BaseObject's, which
            // CreateAudioObjects fills.
            BaseObject.IO_RackArray = IO_RackArray = new IORackControl[BaseObject.MaxNumberOfIoRacks];
            // Two talkback channel slots, both null until assigned.
            TalkBackChannelArray = new InputChannel[2];
            // One gain per VCA, indexed by VCA number from 0 to MaxVcas - 1.
            LocalVcaGroupGainDataArray = new float[BaseObject.MaxVcas];
            // Each VCA's fader starts at the DSP floor (VcaObj) and reaches the device only when it moves.
            for (int i = 0; i < LocalVcaGroupGainDataArray.Length; i++)
            {
                // Without this loop each entry would stay at the float default of 0 rather than at
                // the DSP floor.
                LocalVcaGroupGainDataArray[i] = DspDriver.Min_DSP_dBs;
            }
            // Byte arrays start at 0, so every VCA on flag and every delay group time begins at
            // zero until set.
            VcaGroupOnDataArray = new byte[BaseObject.MaxVcas];
            DelayGroup_TimeDataArray = new float[BaseObject.MaxDelayGroups];
            // Two-dimensional: the first index is the VCA and the second is one of its VCA outputs
            // (a bus).
            LocalBusVcaGroupGainDataArray = new float[BaseObject.MaxVcas, BaseObject.MaxNumberOfVCAOutputs];
            LocalBusVcaGroupOnDataArray = new byte[BaseObject.MaxVcas, BaseObject.MaxNumberOfVCAOutputs];
            // Each VCA's bus on switches start on (VcaObj) and reach the device only when they change.
            for (int i = 0; i < LocalBusVcaGroupOnDataArray.Length; i++)
            {
                // The loop walks the flat Length and splits i into row i / MaxNumberOfVCAOutputs
                // and column i % MaxNumberOfVCAOutputs. For example, were MaxNumberOfVCAOutputs 4,
                // i = 9 would set [2, 1].
                LocalBusVcaGroupOnDataArray[i / BaseObject.MaxNumberOfVCAOutputs, i % BaseObject.MaxNumberOfVCAOutputs] = Switch_ON;
            }
            // The monitor mode copy helper is handed this device at construction, before the
            // monitor-related switches below exist.
            MonitorModeCopyObj = new MonitorModeCopy(this);

            // Solo, mute and SIP
            IpSoloMode = AttachSwitch(Id.IpSoloModeFunction, IpSoloModeFunction);
            // Each solo mode is a switch with its own handler; the fields keep the same instances
            // that SvMap holds.
            OpSoloMode = AttachSwitch(Id.OpSoloModeFunction, OpSoloModeFunction);
            VcaSoloMode = AttachSwitch(Id.VcaSoloModeFunction, VcaSoloModeFunction);
            SIP_SoloMode = AttachSwitch(Id.SIP_SoloModeFunction, SIP_SoloModeFunction);
            SIP_SoloModeOff = AttachSwitch(Id.SIP_SoloModeFunctionOff, SIP_SoloModeFunctionOff);
            SIP_CentreSv = AttachSwitch(Id.SIP_SoloCentreFunction, SIP_SoloCentreFunction);
            SIP_SoloStatus = AttachSwitch(Id.SIP_SoloStatusFunction, SIP_SoloStatusFunction);
            SoloPrioModeSV = AttachSwitch(Id.Solo_PrioModeFunction, Solo_PrioModeFunction);
            AutoCancelModeSv = AttachSwitch(Id.AutoCancelModeFunction, AutoCancelModeFunction);
            ALL_MuteStatus = AttachSwitch(Id.All_MuteCommandFunction, All_MuteCommandFunction);
            // Kept in no field: the master solo clear is reached only by its id through SvMap and
            // SvFunctionMap.
            AttachSwitch(Id.MasterSolo_Switch, MasterSoloClear);
            AttachSwitch(Id.Dummy_Function, Dummy_Function);
            // Not attached, so it has no id or handler; it holds the previous dim state for code
            // that reads the field.
            PrevMonitorDimSv = new StateVarsSwitch();
            // A null handler leaves SvFunctionMap without an entry from this call, so the default
            // notify applies to the copy select modes.
            IpCopySelectMode = AttachSwitch(Id.IpCopySelectMode, null);
            OpCopySelectMode = AttachSwitch(Id.OpCopySelectMode, null);
            // One byte per input channel; Attach returns the block, which lets the field be
            // assigned inside the call.
            Attach(Id.SoloSafeData, SoloSafeDataSv = new StateVarsBlock(new byte[BaseObject.MaxInputChannels]), ProcessSoloSafeData_Function);

            // Buses: sources, names, modes and widths, one id per output channel or pair
            for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
            {
                // Ids run from SetBus_LeftSource up, one per output channel. Even i gets the left
                // handler and odd i the right one, so i = 0 maps to SetBusLeftSource and i = 1 to
                // SetBusRightSource. The cast gives the conditional a delegate type, which two
                // bare method groups do not have.
                AttachSwitch(Id.SetBus_LeftSource + i, (i % 2 == 0) ? (CommandHandler)SetBusLeftSource : SetBusRightSource);
                // The starting name is taken from the system output channel list, offset by
                // MaxMixChannels: output i is system channel i + MaxMixChannels.
                AttachSv(Id.OutputChannel_1_2_Name_Panel1 + i, new StateVarsString(BaseObject.getSystemOutputChannelNames((ushort)(i + BaseObject.MaxMixChannels))));
                // Setting the map directly after AttachSv does what Attach does with a handler.
                // For i = 3 the name id gets SetBus_RightBusName.
                SvFunctionMap[Id.OutputChannel_1_2_Name_Panel1 + i] = (i % 2 == 0) ? (CommandHandler)SetBus_LeftBusName : SetBus_RightBusName;
                AttachSwitch(Id.SetBus_LeftMode + i, (i % 2 == 0) ? (CommandHandler)SetBus_LeftMode : SetBus_RightMode);
            }
            // One width switch per output pair; integer division drops a lone last channel, so 16
            // outputs give 8 switches and 17 would also give 8.
            for (int i = 0; i < BaseObject.MaxOutputChannels / 2; i++)
            {
                // Every pair shares SetBusWidthMode, so the handler tells pairs apart by the id it
                // receives.
                AttachSwitch(Id.ForceBusToSource_Panel1 + i, SetBusWidthMode);
            }
            // A string variable with no handler, so it takes the default notify.
            AttachStringSv(Id.Bus17Or18);
            // The start and end switches mark the two edges of a bus, VCA, delay group or
            // automation recall, each edge with its own handler.
            StartOfBuses = AttachSwitch(Id.StartOfBuses_Function, StartOfBuses_Function);
            EndOfBuses = AttachSwitch(Id.EndOfBuses_Function, EndOfBuses_Function);
            Start_Of_VCA_Recall = AttachSwitch(Id.Start_Of_VCA_Recall_Function, Start_Of_VCA_Recall_Function);
            End_Of_VCA_Recall = AttachSwitch(Id.End_Of_VCA_Recall_Function, End_Of_VCA_Recall_Function);
            Start_Of_DG_Recall = AttachSwitch(Id.Start_Of_DG_Recall_Function, Start_Of_DG_Recall_Function);
            End_Of_DG_Recall = AttachSwitch(Id.End_Of_DG_Recall_Function, End_Of_DG_Recall_Function);
            Start_Of_AutoMationRecall = AttachSwitch(Id.Start_Of_AutoMationRecall_StatusFunction, Start_Of_AutoMationRecall_StatusFunction);
            End_Of_AutoMationRecall = AttachSwitch(Id.End_Of_AutoMationRecalll_StatusFunction, End_Of_AutoMationRecalll_StatusFunction);
            // The counts of effects, groups and matrices are switches whose handlers apply the new
            // count.
            NumberOfFxSv = AttachSwitch(Id.NumberOfFxt_Function, NumberOfFxt_Function);
            NumberOfGroupSv = AttachSwitch(Id.NumberOfGroup_Function, NumberOfGroup_Function);
            NumberOfMatrixSv = AttachSwitch(Id.NumberOfMatrix_Function, NumberOfMatrix_Function);
            ProcessSetupDataSv = AttachSwitch(Id.ProcessSetupData_Function, ProcessSetupData_Function);
            ResetAudioSv = AttachSwitch(Id.ProcessResetAudio_Function, ProcessResetAudio_Function);

            // Input channel modes: one switch per channel pair, and the whole block
            StateVarsSwitch[] pairModes = new StateVarsSwitch[BaseObject.MaxInputChannels / 2];
            // Pair i covers input channels 2i+1 and 2i+2, so pair 0 is channels 1 and 2 and pair
            // 10 is channels 21 and 22.
            for (int i = 0; i < pairModes.Length; i++)
            {
                // All pairs share SetChannelMode, which tells them apart by id.
                pairModes[i] = AttachSwitch(Id.Input_1_2_ModeSelect + i, SetChannelMode);
            }
            // Copies the pair switches into the named per-pair fields; it must run after the loop
            // has filled pairModes.
            AssignPairModeFields(pairModes);
            // One mode byte per processing channel, set as a whole block rather than pair by pair.
            Attach(Id.ProcessChannelBlockdata, ChannelModeBlockData = new StateVarsBlock(new byte[BaseObject.MaxProcessingChannels]), ProcessChannelBlockdata);

            // Renames
            AttachStringSv(Id.RenameChannelSelectSvId);
            AttachStringSv(Id.RenameChannelInputSvId);
            // The rename variables' handlers react to the new name, the selected item and the
            // assignment status that the surfaces send.
            Attach(Id.NewNameFunction, NewName = new StateVarsString(), NewNameFunction);
            Attach(Id.SelectedItemFunction, new StateVarsString(), SelectedItemFunction);
            Attach(Id.AssignMentSet_StatusFunction, AssignMentSet_Status = new StateVarsByte(), AssignMentSet_StatusFunction);
            RenameChannelWndCall = AttachSwitch(Id.RenameChannelWndCallFunction, RenameChannelWndCallFunction);
            RenameBusWndCall = AttachSwitch(Id.RenameBusWndCallFunction, RenameBusWndCallFunction);
            VCAWndCall = AttachSwitch(Id.VCAWndCallFunction, VCAWndCallFunction);
            WndTopDisplay = AttachSwitch(Id.WndTopDisplayFunction, WndTopDisplayFunction);

            // Racks: local I/O cards, extension racks, rack types and present flags
            LocalRackType = new byte[16];
            // Sixteen local I/O card switches: slots 0 to 7 are inputs and slots 8 to 15 are
            // outputs.
            StateVarsSwitch[] cards = new StateVarsSwitch[16];
            for (int i = 0; i < 8; i++)
            {
                // Inputs and outputs share ExtensionRackFunction, so the handler tells the cards
                // apart by id.
                cards[i] = AttachSwitch(Id.LOCAL_I_O_INPUT_0 + i, ExtensionRackFunction);
                cards[i + 8] = AttachSwitch(Id.LOCAL_I_O_OUTPUT_0 + i, ExtensionRackFunction);
            }
            // Slot k (0 to 7) becomes ExtensionRackIn_(k+1) and slot k+8 becomes
            // ExtensionRackOut_(k+1).
            ExtensionRackIn_1_SV = cards[0]; ExtensionRackIn_2_SV = cards[1]; ExtensionRackIn_3_SV = cards[2]; ExtensionRackIn_4_SV = cards[3];
            ExtensionRackIn_5_SV = cards[4]; ExtensionRackIn_6_SV = cards[5]; ExtensionRackIn_7_SV = cards[6]; ExtensionRackIn_8_SV = cards[7];
            ExtensionRackOut_1_SV = cards[8]; ExtensionRackOut_2_SV = cards[9]; ExtensionRackOut_3_SV = cards[10]; ExtensionRackOut_4_SV = cards[11];
            ExtensionRackOut_5_SV = cards[12]; ExtensionRackOut_6_SV = cards[13]; ExtensionRackOut_7_SV = cards[14]; ExtensionRackOut_8_SV = cards[15];
            // Each listed rack config id gets a switch with the default notify and no field; these
            // are read and written by id only.
            foreach (Id rack in new[] { Id.IO1Config, Id.IO2Config, Id.IO3Config, Id.IO4Config, Id.IO5Config, Id.IO6Config, Id.IO7Config,
                Id.IO9Config, Id.IO10Config, Id.IO11Config, Id.IO12Config, Id.IO13Config, Id.IO14Config, Id.IO15Config })
            {
                AttachSwitch(rack, null);
            }
            // The rack type switches have handlers that process a new type, while the present
            // flags only notify.
            UpdateIORack_SV = AttachSwitch(Id.UpdateIOrack, UpdateIOrack);
            Rack1TypeSv = AttachSwitch(Id.ProcessRack1_function, ProcessRack1_function);
            Rack2TypeSv = AttachSwitch(Id.ProcessRack2_function, ProcessRack2_function);
            Rack1PresentSv = AttachSwitch(Id.Rack1Present, null);
            Rack2PresentSv = AttachSwitch(Id.Rack2Present, null);
            // Created first and then attached, so the field and the map entry are the same object.
            ClearRackInputAssignSv = new StateVarsSwitch16();
            Attach(Id.ProcessClearInputRack_Function, ClearRackInputAssignSv, ProcessClearInputRack_Function);
            ClearRackOutputAssignSv = new StateVarsSwitch16();
            Attach(Id.ProcessClearOutputRack_Function, ClearRackOutputAssignSv, ProcessClearOutputRack_Function);
            // Starts as an empty block; its length comes from whatever data is later written to
            // it.
            Attach(Id.ProcessAssignSocketRange_Function, AssignSocketRangeSv = new StateVarsBlock(new byte[0]), ProcessAssignSocketRange_Function);
            MicAutoNullSv = new StateVarsSwitch16();
            Attach(Id.MicAutoNull_Function, MicAutoNullSv, MicAutoNull_Function);
            MicTrackingSv = AttachSwitch(Id.MicTracking_Function, MicTracking_Function);
            ProcessWavesSv = AttachSwitch(Id.ProcessWaves_Function, ProcessWaves_Function);
            Attach(Id.RackControlCustomNames_Functions, RackControlCustomNames = new StateVarsString(), RackControlCustomNames_Functions);

            // Console state, surfaces, meters
            AttachSwitch(Id.AudioRackDeviceStatusSwitch, null);
            // Console mode, type and head amp mode are plain switches that only notify when they
            // change.
            ConsoleModeSv = AttachSwitch(Id.ConsoleMode, null);
            ConsoleTypeSv = AttachSwitch(Id.ConsoleType, null);
            HeadAmpConsoleModeSv = AttachSwitch(Id.HeadAmpConsoleMode, null);
            // The type string starts as the text of BaseObject.CDC_Consoletype at the time the
            // device is built.
            AttachSv(Id.ConsoleTypeString, ConsoleTypeString = new StateVarsString(BaseObject.CDC_Consoletype.ToString()));
            // The left surface running switch and the console restart switch carry handlers that
            // act on the change.
            LeftSurfaceRunningSv = AttachSwitch(Id.ProcessLeftSurfaceRunning, ProcessLeftSurfaceRunning);
            ConsoleRestartSv = AttachSwitch(Id.ProcessConsoleRestart, ProcessConsoleRestart);
            AttachSwitch(Id.ProcessWarmStart_function, ProcessWarmStart_function);
            AttachSwitch(Id.CmdShutdownConfirm_Function, CmdShutdownConfirm_Function);
            Attach(Id.ProcessActiveProjectLocation, new StateVarsString(), ProcessActiveProjectLocation);
            Attach(Id.LoadSnapShotConfirml_StatusFunction, new StateVarsString(), LoadSnapShotConfirml_StatusFunction);
            Attach(Id.LoadSnapShotReply_StatusFunction, new StateVarsString(), LoadSnapShotReply_StatusFunction);
            LockConsoleSv = AttachSwitch(Id.LockConsole_Function, LockConsole_Function);
            // Both scroll locks share one handler, which tells left from right by id.
            ScrollLockforLeftSV = AttachSwitch(Id.ScrollLockforLeft, ScrollLockConsole_Function);
            ScrollLockforRightSV = AttachSwitch(Id.ScrollLockforRight, ScrollLockConsole_Function);
            ShowCentralWindowsSV = AttachSwitch(Id.ShowCentralWindowsFunction, ShowCentralWindowsFunction);
            // One switch per surface role, each with the default notify; they sit beside the
            // server ids that MainWindow listens on for the pipes.
            LeftMasterSurface = AttachSwitch(Id.LeftMasterSurface, null);
            RightMasterSurface = AttachSwitch(Id.RightMasterSurface, null);
            CentreMasterSurface = AttachSwitch(Id.CentreMasterSurface, null);
            LeftSlaveSurface = AttachSwitch(Id.LeftSlaveSurface, null);
            RightSlaveSurface = AttachSwitch(Id.RightSlaveSurface, null);
            CentreSlaveSurface = AttachSwitch(Id.CentreSlaveSurface, null);
            RemoteSurface = AttachSwitch(Id.RemoteSurface, null);
            AutoSurface = AttachSwitch(Id.AutoSurface, null);
            SamMasterSurface = AttachSwitch(Id.SamMasterSurface, null);
            SamSlaveSurface = AttachSwitch(Id.SamSlaveSurface, null);
            // Meters and overloads start as empty blocks; the two extra constructor flags are
            // passed as false.
            AttachSv(Id.Meterdata, Meterdata = new StateVarsBlock(new byte[0], false, false));
            AttachSv(Id.Overloads, OverloadsSv = new StateVarsBlock(new byte[0], false, false));
            // Each brightness starts at INT_DefaultBrightness and has its own handler.
            AttachBrightness(Id.MetersBrightness_Function, MetersBrightness_Function);
            AttachBrightness(Id.SurfaceBrightness_Function, SurfaceBrightness_Function);
            AttachBrightness(Id.ScreenBrightness_Function, ScreenBrightness_Function);
            AttachBrightness(Id.LampBrightness_Function, LampBrightness_Function);
            AttachBrightness(Id.MasterBrightness_Function, MasterBrightness_Function);
            foreach (Id meter in new[] { Id.MeterOption_Mode, Id.MeterOption_ModeRight, Id.MeterOption_Bottom,
                Id.MeterOption_BottomRight, Id.MeterOption_BusFollowLeft, Id.MeterOption_BusFollowRight })
            {
                // All six meter options share UpdateMeterUserOptions, which tells them apart by
                // id.
                AttachSwitch(meter, UpdateMeterUserOptions);
            }
            foreach (Id timing in new[] { Id.TimingAflArb, Id.TimingPflArb, Id.TimingSipArb })
            {
                // The timing arbitration switches have no handler and only notify.
                AttachSwitch(timing, null);
            }

            // Custom layers and screens: relayed to the surfaces
            Attach(Id.CustomInputChannelLayout, CustomInputChannelLayoutSv = new StateVarsBlock(new byte[0]), NotifySV_Function);
            // Each custom layer and screen variable uses NotifySV_Function, so its changes are
            // passed on to the surfaces.
            Attach(Id.DefaultInputChannelLayout, DefaultInputChannelLayoutSv = new StateVarsBlock(new byte[0]), NotifySV_Function);
            CustomLayerSwitchSv = AttachSwitch(Id.CustomLayerSwitch, NotifySV_Function);
            CustomLayerSwitchStatusSv = AttachSwitch(Id.CustomLayerSwitchStatus, NotifySV_Function);
            Attach(Id.CurrentInputStripIndex, CurrentInputStripIndexSV = new StateVarsBlock(new byte[0]), NotifySV_Function);
            LeftScreenCustomOffsettSV = AttachSwitch(Id.LeftScreenCustomOffsett, NotifySV_Function);
            RightScreenCustomOffsettSV = AttachSwitch(Id.RightScreenCustomOffsett, NotifySV_Function);
            Attach(Id.ScreenChannelsNamesMap, ScreenChannelsNamesMapSV = new StateVarsString(), NotifySV_Function);
            // Menu, back, cue and cue hold share MenuButtonFunction; the id tells the handler
            // which button moved.
            Menuswitchsv = AttachSwitch(Id.MenuButtonFunction, MenuButtonFunction);
            Backswitchsv = AttachSwitch(Id.Backswitch, MenuButtonFunction);
            Cueswitchsv = AttachSwitch(Id.Cueswitch, MenuButtonFunction);
            CueswitchPressandHoldsv = AttachSwitch(Id.CueswitchPressandHold, MenuButtonFunction);
            AttachSwitch(Id.UserOptionEditWindowFunction, UserOptionEditWindowFunction);

            // VCA pop-outs, A/B, talk to buses, automation
            AttachSv(Id.TalkToBusesGroup, TalkToBusesGroupSv = new StateVarsBlock(new byte[0]));
            // Every channel starts free (0xFF), as the mute-group assigns do, so all follow the global A/B.
            AB_SwitchingGroupSv = new StateVarsBlock(new byte[BaseObject.MaxInputChannels]);
            // AB_SwitchingGroupSv is built without Attach, so no id or handler is bound to it
            // here; the loop sets all MaxInputChannels bytes to 0xFF.
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                AB_SwitchingGroupSv.Data[i] = 0xFF;
            }
            // Global A/B, the VCA pop-out groups and the automation modes each run their handler
            // on change.
            AB_GlobaltoggleSv = AttachSwitch(Id.ProcessGlobalABSwitching, ProcessGlobalABSwitching);
            // Made without an id, like the other unattached switches, so nothing dispatches to it
            // by id.
            GlobalBusVcaModeSv = new StateVarsSwitch();
            LeftVcaPopoutGroupSv = AttachSwitch(Id.ProcessLeftVcaPopoutGroupSv_function, ProcessLeftVcaPopoutGroupSv_function);
            RightVcaPopoutGroupSv = AttachSwitch(Id.ProcessRightVcaPopoutGroupSv_function, ProcessRightVcaPopoutGroupSv_function);
            AutoMationPreviewMode_SV = AttachSwitch(Id.AutoMationPreviewMode_Function, AutoMationPreviewMode_Function);
            AutoMationDefaultMode_SV = AttachSwitch(Id.AutoMationDefaultMode_Function, AutoMationDefaultMode_Function);
            Gate_GateState = AttachSwitch(Id.Gate_GateState, null);
            AudioRackStatus = AttachSwitch(Id.AudioRackStatus, null);

            // User option buttons
            FxWindowUserOptionSV = AttachSwitch(Id.FXWindow_UserOptionFunction, FXWindow_UserOptionFunction);
            // Each user option button is a switch paired with its own handler.
            FastVcaLeftUserOptionSV = AttachSwitch(Id.FastVcaLeft_UserOptionFunction, FastVcaLeft_UserOptionFunction);
            FastVcaRightUserOptionSV = AttachSwitch(Id.FastVcaRight_UserOptionFunction, FastVcaRight_UserOptionFunction);
            WavesLargeUserOptionSV = AttachSwitch(Id.WavesL_UserOptionFunction, WavesL_UserOptionFunction);
            WavesSmallUserOptionSV = AttachSwitch(Id.WavesS_UserOptionFunction, WavesS_UserOptionFunction);
            TalktoBusUserOptionSv = AttachSwitch(Id.TalktoBus_UserOptionFunction, TalktoBus_UserOptionFunction);
            TalktoBusesUserOptionSv = AttachSwitch(Id.TalktoBuses_UserOptionFunction, TalktoBuses_UserOptionFunction);
            LayerWnd_UserOptionSV = AttachSwitch(Id.LayerWnd_UserOptionFunction, LayerWnd_UserOptionFunction);
            FlipButton_UserOptionSV = AttachSwitch(Id.FlipButton_UserOptionFunction, FlipButton_UserOptionFunction);
            Next_UserOptionSV = AttachSwitch(Id.Next_UserOptionFunction, Next_UserOptionFunction);
            Last_UserOptionSV = AttachSwitch(Id.Last_UserOptionFunction, Last_UserOptionFunction);
            GoTo_UserOptionSV = AttachSwitch(Id.GoTo_UserOptionFunction, GoTo_UserOptionFunction);

            // Multi-bus copy and the listen / mix bus parameters
            Selected_Bus = AttachSwitch(Id.Selected_Bus_Function, Selected_Bus_Function);
            // The routed bus list starts empty; its handler runs when a routing arrives.
            Attach(Id.Selected_Bus_Routed_Function, Selected_Bus_Routed = new StateVarsBlock(new byte[0]), Selected_Bus_Routed_Function);
            MultiBusCopyFromMain = AttachSwitch(Id.MultiBusCopyFromMain_Function, MultiBusCopyFromMain_Function);
            MultiBusCopyFromBus = AttachSwitch(Id.MultiBusCopyFromBus_Function, MultiBusCopyFromBus_Function);
            MultiBusPaste = AttachSwitch(Id.MultiBusPaste_Function, MultiBusPaste_Function);
            MultiBusSoloFollow = AttachSwitch(Id.MultiBusSoloFollow_Function, MultiBusSoloFollow_Function);
            // The four copy source and destination values are 16-bit switches with no handler.
            AttachSv(Id.MultiBusCopySource, MultiBusCopySource = new StateVarsSwitch16());
            AttachSv(Id.MultiBusCopyDest, MultiBusCopyDest = new StateVarsSwitch16());
            AttachSv(Id.MultiBusCopySourceName, MultiBusCopySourceName = new StateVarsSwitch16());
            AttachSv(Id.MultiBusCopyDestName, MultiBusCopyDestName = new StateVarsSwitch16());
            // The copy buffer starts empty and is replaced when a copy is made.
            BusCopyBufferArray = new byte[0];
            // The listen, phones and mix bus names are strings with no handler.
            AttachSv(Id.BusListenLeftBusName, BusListenLeftBusName = new StateVarsString());
            AttachSv(Id.BusListenRightBusName, BusListenRightBusName = new StateVarsString());
            AttachSv(Id.BusListenWedgeBusName, BusListenWedgeBusName = new StateVarsString());
            AttachSv(Id.BusPhonesLeftBusName, BusPhonesLeftBusName = new StateVarsString());
            AttachSv(Id.BusPhonesRightBusName, BusPhonesRightBusName = new StateVarsString());
            AttachSv(Id.BusLMixLeftBusName, BusLMixLeftBusName = new StateVarsString());
            AttachSv(Id.BusRMixRightBusName, BusRMixRightBusName = new StateVarsString());
            AttachSv(Id.BusCMixLeftBusName, BusCMixLeftBusName = new StateVarsString());
            // The control mode and width switches for these buses likewise only notify.
            BusListen_LeftControlMode = AttachSwitch(Id.BusListen_LeftControlMode, null);
            BusListen_RightControlMode = AttachSwitch(Id.BusListen_RightControlMode, null);
            BusListen_WedgeControlMode = AttachSwitch(Id.BusListen_WedgeControlMode, null);
            BusPhones_LeftControlMode = AttachSwitch(Id.BusPhones_LeftControlMode, null);
            BusPhones_RightControlMode = AttachSwitch(Id.BusPhones_RightControlMode, null);
            BusListen_WidthControl = AttachSwitch(Id.BusListen_WidthControl, null);
            BusLMix_LeftControlMode = AttachSwitch(Id.BusLMix_LeftControlMode, null);
            BusRMix_RightControlMode = AttachSwitch(Id.BusRMix_RightControlMode, null);
            BusLRMix_WidthControl = AttachSwitch(Id.BusLRMix_WidthControl, null);
            BusCMix_LeftControlMode = AttachSwitch(Id.BusCMix_LeftControlMode, null);
            BusCSMix_WidthControl = AttachSwitch(Id.BusCSMix_WidthControl, null);

            // Copy, recall-safe and cue ripple
            CopyAssignSw = CopyAssignSw_SV = AttachSwitch(Id.CopyAssignSw_Function, CopyAssignSw_Function);
            // Copy, safe and cue ripple activation each take a two-byte block.
            Attach(Id.CopyActivateFunction, CopyActivateSv = new StateVarsBlock(new byte[2]), CopyActivateFunction);
            Attach(Id.UpdateCopyData, CopyDataSV = new StateVarsBlock(new byte[0]), UpdateCopyData);
            // CopyData has no handler; UpdateCopyData is the id whose handler acts.
            AttachSv(Id.CopyData, CopyData = new StateVarsBlock(new byte[0]));
            SafeAssignSw_SV = AttachSwitch(Id.SafeAssignSw_Function, SafeAssignSw_Function);
            Attach(Id.SafeActivateFunction, SafeActivateSv = new StateVarsBlock(new byte[2]), SafeActivateFunction);
            // The safe data block is sized by Max_Safe_data from the start, unlike the other
            // blocks here that start empty.
            Attach(Id.UpdateSafeData, SafeDataSV = new StateVarsBlock(new byte[BaseObject.Max_Safe_data]), UpdateSafeData);
            Attach(Id.SafeIndicationFunction, SafeIndicationSv = new StateVarsBlock(new byte[0]), SafeIndicationFunction);
            // Kept in no field; reached by id only.
            AttachSv(Id.DialogCallData, new StateVarsBlock(new byte[2]));
            // The safe, factory and user option resets each run their own handler.
            SafeResetSW = AttachSwitch(Id.SafeResetFunction, SafeResetFunction);
            FactoryResetSW = AttachSwitch(Id.FactoryResetFunction, FactoryResetFunction);
            UserOptionResetSW = AttachSwitch(Id.UserOptionResetFunction, UserOptionResetFunction);
            CueRippleAssignSw_SV = AttachSwitch(Id.CueRippleAssignSw_Function, CueRippleAssignSw_Function);
            Attach(Id.CueRippleActivateFunction, CueRippleActivateSv = new StateVarsBlock(new byte[2]), CueRippleActivateFunction);
            Attach(Id.UpdateCueRippleData, CueRippleDataSelectionSV = new StateVarsBlock(new byte[0]), UpdateCueRippleData);
            // Cue ripple requests and the per-channel data are answered through their handlers.
            Attach(Id.CueRippleChannelDataReqFunction, CueRippleChannelDataReqSV = new StateVarsString(), CueRippleChannelDataReqFunction);
            Attach(Id.CueRippleData4Channel, CueRippleData4ChannelSV = new StateVarsBlock(new byte[0]), CueRippleData4ChannelFunction);
            Attach(Id.CueRippleSelectedChannelsFunction, CueRippleSelectedChannelsSV = new StateVarsBlock(new byte[0]), CueRippleSelectedChannelsFunction);
            AttachSwitch(Id.SelectCueRippleParams_Function, SelectCueRippleParams_Function);
            // A string with no handler, so it takes the default notify.
            AttachStringSv(Id.LogReplayData);

            // Remote cue commands and the bridge
            NextCueRemoteCall = AttachSwitch(Id.NextCueRemoteCallFunction, NextCueRemoteCallFunction);
            // Each remote cue command is a switch with a handler of the same name.
            LastCueRemoteCall = AttachSwitch(Id.LastCueRemoteCallFunction, LastCueRemoteCallFunction);
            UpCueRemoteCall = AttachSwitch(Id.UpCueRemoteCallFunction, UpCueRemoteCallFunction);
            DownCueRemoteCall = AttachSwitch(Id.DownCueRemoteCallFunction, DownCueRemoteCallFunction);
            UpCueGetRemoteCall = AttachSwitch(Id.UpCueGetRemoteCallFunction, UpCueGetRemoteCallFunction);
            DownCueGetRemoteCall = AttachSwitch(Id.DownCueGetRemoteCallFunction, DownCueGetRemoteCallFunction);
            CurrentCueIndexGetCall = AttachSwitch(Id.CurrentCueIndexGetCallFunction, CurrentCueIndexGetCallFunction);
            // The cue list, cue rename and bridge client data come in as strings and are handled
            // on change.
            Attach(Id.CueListStringRemoteCallFunction, CueListStringRemoteCall = new StateVarsString(), CueListStringRemoteCallFunction);
            LoadCueRemoteCall = AttachSwitch(Id.LoadCueRemoteCallFunction, LoadCueRemoteCallFunction);
            Attach(Id.CueRenameRemoteCallFunction, CueRenameRemoteCall = new StateVarsString(), CueRenameRemoteCallFunction);
            CueDeleteRemoteCall = AttachSwitch(Id.CueDeleteRemoteCallFunction, CueDeleteRemoteCallFunction);
            CueAddRemoteCall = AttachSwitch(Id.CueAddRemoteCallFunction, CueAddRemoteCallFunction);
            CueUpdateRemoteCall = AttachSwitch(Id.CueUpdateRemoteCallFunction, CueUpdateRemoteCallFunction);
            CueInsertRemoteCall = AttachSwitch(Id.CueInsertRemoteCallFunction, CueInsertRemoteCallFunction);
            CueSelectionChangedCall = AttachSwitch(Id.CueSelectionChangedCallFunction, CueSelectionChangedCallFunction);
            TotalNumberOfCues = AttachSwitch(Id.TotalNumberOfCuesFunction, TotalNumberOfCuesFunction);
            IsCurrentRemoteCall = AttachSwitch(Id.IsCurrentRemoteCallFunction, IsCurrentRemoteCallFunction);
            IsNextRemoteCall = AttachSwitch(Id.IsNextRemoteCallFunction, IsNextRemoteCallFunction);
            IsLastRemoteCall = AttachSwitch(Id.IsLastRemoteCallFunction, IsLastRemoteCallFunction);
            Attach(Id.BridgeClientDataFunction, BridgeClientData = new StateVarsString(), BridgeClientDataFunction);

            // Runs after the shared variables are attached and before the Parent loop, so anything
            // it puts into SvMap is reached by that loop.
            PlatformSpecificSVs();

            // User options: their state variables and handlers join the device's maps
            di = new DirectoryInfo(Environment.SystemDirectory);
            // Rooted at the drive of the system directory: with a system directory of C:\Windows
            // the root name is C:\, giving C:\, then the settings folder, then the file.
            SafeRecallFileName = Path.Combine(di.Root.Name, EcoProp.GalritraUserSettings, EcoProp.GalritraRecallSafeSettingFile);
            // The user options are built with this device.
            UserOptions = new AudioUserOptions(this);
            // The user options add their variables to SvMap and their handlers to SvFunctionMap;
            // this must come before the loop below so their variables also get a Parent.
            UserOptions.addSvToMap(SvMap);
            UserOptions.addUserOptionsSvToFunctionMap(SvFunctionMap);
            // Every variable in SvMap, whether attached here or added by the user options, is
            // given this device as Parent. Variables kept only in fields are not visited.
            foreach (StateVars sv in SvMap.Values)
            {
                sv.Parent = this;
            }

            // The state machines are set up after the state variables exist, and the input and
            // output select machines come first.
            InitInputSelectStateMachine();
            InitOutputSelectStateMachine();
            InitInputStateMachine();
            InitOutputStateMachine();
            InitVcaStateMachine();

            // The device-level drivers are created after the state machines and before the timer
            // starts.
            MasterFPGA_driver = new MasterSlaveDriver();
            LocalMixerLevelDriver = new MixerLevelDriver();
            MonitorMuteDrv = new MonitorMuteDriver();
            LocalMatrixPatchDriver = new SharcRxTDM_MapDrive();
            LocalNumberOfAuxDriver = new NumberOfAuxDriver();
            LocalNumberOfMtxDriver = new NumberOfMtxDriver();
            LocalPerToSharkMapDriver = new PerToSharkMapDriver();
            LocalOscControl = new OscDriver();

            // DispatcherTimer ticks on the dispatcher of the thread that built the device, so
            // DriverCallback runs on that thread between its other work, never alongside it.
            DriverCallbacktiner = new DispatcherTimer();
            DriverCallbacktiner.Interval = TimeSpan.FromMilliseconds(DriverCallbackIntervalMs);
            DriverCallbacktiner.Tick += DriverCallback;
            // Started last, once the drivers and every variable are in place.
            DriverCallbacktiner.Start();
        }

        /// <summary>
        /// Attaches a state variable under its id; a handler, when given, replaces the default
        /// notify.
        /// </summary>
        private T Attach<T>(Id svID, T sv, CommandHandler handler) where T : StateVars
        {
            // The variable goes into SvMap under svID whether or not a handler is given.
            AttachSv(svID, sv);
            // A null handler leaves SvFunctionMap as it is for this id, so any entry set earlier
            // stays and otherwise the default notify applies.
            if (handler != null)
            {
                // Assigning by index replaces any handler already set for this id.
                SvFunctionMap[svID] = handler;
            }
            // Returns the same instance, which lets callers attach and assign the field in one
            // expression.
            return sv;
        }

        /// <summary>
        /// Attaches a switch under its id; a handler, when given, replaces the default notify.
        /// </summary>
        private StateVarsSwitch AttachSwitch(Id svID, CommandHandler handler)
        {
            // Each call makes a new switch, so no two ids share one.
            return Attach(svID, new StateVarsSwitch(), handler);
        }

        /// <summary>
        /// Attaches a brightness (percentage) under its id, starting at the default brightness.
        /// </summary>
        private void AttachBrightness(Id svID, CommandHandler handler)
        {
            // The brightness starts at INT_DefaultBrightness; the percentage object itself is not
            // kept in a field.
            Attach(svID, new StateVarsPercentage(INT_DefaultBrightness), handler);
        }

        /// <summary>
        /// Points the per-pair mode fields at the pair switches (pair 0 is channels 1 and 2).
        /// Pairs beyond the console's size keep no switch.
        /// </summary>
        private void AssignPairModeFields(StateVarsSwitch[] p)
        {
            // 65 slots, one per named field. Copying Math.Min(p.Length, 65) switches means extra
            // pairs are ignored and missing ones stay null. With 96 input channels, for example,
            // there are 48 pairs, so m[48] to m[64] stay null and IpChannelMode_097_098 onward are
            // null.
            StateVarsSwitch[] m = new StateVarsSwitch[65];
            Array.Copy(p, m, Math.Min(p.Length, m.Length));
            // Slot k is channels 2k+1 and 2k+2, so m[0] is channels 1 and 2 and m[3] is channels 7
            // and 8.
            IpChannelMode_001_002 = m[0]; IpChannelMode_003_004 = m[1]; IpChannelMode_005_006 = m[2]; IpChannelMode_007_008 = m[3];
            IpChannelMode_009_010 = m[4]; IpChannelMode_011_012 = m[5]; IpChannelMode_013_014 = m[6]; IpChannelMode_015_016 = m[7];
            IpChannelMode_017_018 = m[8]; IpChannelMode_019_020 = m[9]; IpChannelMode_021_022 = m[10]; IpChannelMode_023_024 = m[11];
            IpChannelMode_025_026 = m[12]; IpChannelMode_027_028 = m[13]; IpChannelMode_029_030 = m[14]; IpChannelMode_031_032 = m[15];
            IpChannelMode_033_034 = m[16]; IpChannelMode_035_036 = m[17]; IpChannelMode_037_038 = m[18]; IpChannelMode_039_040 = m[19];
            IpChannelMode_041_042 = m[20]; IpChannelMode_043_044 = m[21]; IpChannelMode_045_046 = m[22]; IpChannelMode_047_048 = m[23];
            IpChannelMode_049_050 = m[24]; IpChannelMode_051_052 = m[25]; IpChannelMode_053_054 = m[26]; IpChannelMode_055_056 = m[27];
            IpChannelMode_057_058 = m[28]; IpChannelMode_059_060 = m[29]; IpChannelMode_061_062 = m[30]; IpChannelMode_063_064 = m[31];
            IpChannelMode_065_066 = m[32]; IpChannelMode_067_068 = m[33]; IpChannelMode_069_070 = m[34]; IpChannelMode_071_072 = m[35];
            IpChannelMode_073_074 = m[36]; IpChannelMode_075_076 = m[37]; IpChannelMode_077_078 = m[38]; IpChannelMode_079_080 = m[39];
            IpChannelMode_081_082 = m[40]; IpChannelMode_083_084 = m[41]; IpChannelMode_085_086 = m[42]; IpChannelMode_087_088 = m[43];
            IpChannelMode_089_090 = m[44]; IpChannelMode_091_092 = m[45]; IpChannelMode_093_094 = m[46]; IpChannelMode_095_096 = m[47];
            IpChannelMode_097_098 = m[48]; IpChannelMode_099_100 = m[49]; IpChannelMode_101_102 = m[50]; IpChannelMode_103_104 = m[51];
            IpChannelMode_105_106 = m[52]; IpChannelMode_107_108 = m[53]; IpChannelMode_109_110 = m[54]; IpChannelMode_111_112 = m[55];
            IpChannelMode_113_114 = m[56]; IpChannelMode_115_116 = m[57]; IpChannelMode_117_118 = m[58]; IpChannelMode_119_120 = m[59];
            IpChannelMode_121_122 = m[60]; IpChannelMode_123_124 = m[61]; IpChannelMode_125_126 = m[62]; IpChannelMode_127_128 = m[63];
            // The last slot, m[64], is channels 129 and 130; it is filled only when there are at
            // least 65 pairs.
            IpChannelMode_129_130 = m[64];
        }
    }
}
