/*
 * Holds the mixer device's state variables and the plumbing that registers them and moves pending
 * work to the hardware. DriverCallback empties the queue of pending DSP drivers by calling
 * UpdateSmDsp on each one. It then picks up a pending IO rack upgrade, signalled by a flag set
 * elsewhere. AttachSv and its typed helpers record each state variable in SvMap under its
 * AudioDeviceIDs key and point the matching SvFunctionMap entry at FindAndNotify. FindAndNotify
 * later looks the variable up by ID and notifies its subscribers. SvMap, SvFunctionMap,
 * AudioDriverList and IO_Rack_Upgrade are the state shared between these paths.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Threading;
using Galritra.Objects;
using static Galritra.Objects.SwitchDrv;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Data.SqlTypes;
using GalritraDataLib;
using static Galritra.Objects.StateVariablesIds;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
{
    /// <summary>
    /// main mixer application
    /// </summary>
    public partial class AudioDevice : DeviceManager
    {
        #region public

        #region command callback

        /// <summary>
        /// callback that runs the pending audio drivers
        /// </summary>
        public void DriverCallback(object sender, EventArgs e)
        {
            // The signature fits an EventHandler such as DispatcherTimer.Tick, and neither
            // argument is read. Count is read again on every pass, so a driver queued while
            // UpdateSmDsp runs is handled in this same call. When the queue is empty, the loop
            // body does not run at all.
            while (AudioDriverList.Count > 0)
            {
                DspDriver d = AudioDriverList.Dequeue();
                d.UpdateSmDsp();
            }

            // An uploaded IO_Racks.txt (transfer_OnFinished) is taken in here, on the device's thread.
            if (IO_Rack_Upgrade)
            {
                // The flag is cleared before the read starts. If ReadNewCustomSlaveRacks throws,
                // the upgrade is not retried on the next call. If a new upload sets the flag
                // during the read, it is picked up on a later call.
                IO_Rack_Upgrade = false;
                ReadNewCustomSlaveRacks();
            }



        }
        #endregion //command callback

        #region surface access and management

        /// <summary>
        /// Plain accessor over m_mainWindow. CallUsbWriteFunction reaches the USB writer through
        /// the MainWindow type, not through this instance.
        /// </summary>
        public MainWindow mainWindow
        {
            get { return m_mainWindow; }
            set { m_mainWindow = value; }
        }


        /// <summary>
        /// Plain accessor over m_DeviceManager, a separate DeviceManager reference held by this
        /// device, which itself derives from DeviceManager.
        /// </summary>
        public DeviceManager MyDeviceManager
        {
            get { return m_DeviceManager; }
            set { m_DeviceManager = value; }
        }

        /// <summary>
        /// Plain accessor over m_TxTreads.
        /// </summary>
        public AudioPipes TxTreads
        {
            get { return m_TxTreads; }
            set { m_TxTreads = value; }
        }


        #region CallUsbWriteFunction
        /// <summary>
        /// write data to the surface over usb
        /// </summary>
        public override void CallUsbWriteFunction( int device, byte[] data )
        {   
            // The device argument is ignored. Every call writes the bytes to the surface USB
            // writer, whatever device number is passed.
            MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData( data );
        }
        #endregion //CallUsbWriteFunction
        

        #endregion //surface access and management


        #endregion //public


        #region private functions  to hide tread access

        /// <summary>
        /// a helper object to create state variables and hook them to a command handler
        /// </summary>
        private void AttachSv(StateVariableIDs.AudioDeviceIDs svID, StateVars sv)
        {
            // Dictionary.Add throws ArgumentException for an ID that is already registered, so
            // each ID can be attached only once. On a duplicate, the throw comes before the
            // handler is reassigned and before Parent is set. SvFunctionMap uses the indexer, so
            // if this line is reached it replaces any earlier handler.
            SvMap.Add(svID, sv);
            SvFunctionMap[svID] = FindAndNotify;
            // Links the state variable back to this device as its owner.
            sv.Parent = this;
        }
        private void AttachStringSv(StateVariableIDs.AudioDeviceIDs svID)
        {
            // String state variables start as the empty string.
            AttachSv(svID, new StateVarsString(string.Empty));
        }

        private void AttachBlockSv(StateVariableIDs.AudioDeviceIDs svID)
        {
            // Block state variables start as a zero-length byte array, not null, so their length
            // can be read before the first write.
            AttachSv(svID, new StateVarsBlock(new byte[0]));
        }

        private void AttachSwitchSv(StateVariableIDs.AudioDeviceIDs svID, byte defaultValue=0)
        {
            // Switch state variables default to byte 0 unless the caller passes another value.
            AttachSv(svID, new StateVarsSwitch(defaultValue));
        }

        private void AttachPercentageSv(StateVariableIDs.AudioDeviceIDs svID, float defaultValue=0f)
        {
            // Percentage state variables default to 0f unless the caller passes another value.
            AttachSv(svID, new StateVarsPercentage(defaultValue));
        }

        private void FindAndNotify(StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                // Every exception from the lookup or from NotifySubscriber is caught here. It is
                // written to the Enterprise Library Logger and the stack is dumped, so a failing
                // ID never propagates to the caller of the handler.
                StateVars sv = getSV(SvID);
                sv.NotifySubscriber();
            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString());
                dumpStack();
            }
        }
        #endregion//private functions  to hide tread access

        #region private

        #region customerproject directory

        //Customer project path
        private string CurrentProjectLoc;
        /// <summary>
        /// A one-shot flag, held as a plain bool and not as a state variable.
        /// </summary>
        private bool firstTime;

        /// <summary>
        /// Default input channel layout, kept as a raw byte block.
        /// </summary>
        private StateVarsBlock DefaultInputChannelLayoutSv;

        /// <summary>
        /// User-defined input channel layout, kept as a raw byte block next to the default.
        /// </summary>
        private StateVarsBlock CustomInputChannelLayoutSv;

        /// <summary>
        /// Public, mutable colour defaults for switch lighting: blue for multi-select, yellow for
        /// select, green for AFL solo and red for PFL solo. Other code can change them at run time.
        /// </summary>
        public SwitchColours InputMultSelectColour = SwitchColours.BlueRGB;

        public SwitchColours InputSelectColour = SwitchColours.YellowRGB;

        public SwitchColours InputOnAFLSoloColour = SwitchColours.GreenRGB;

        public SwitchColours InputOnPFLSoloColour = SwitchColours.RedRGB;

        
        /// <summary>
        /// Sixteen bytes forming four 4-byte records. Each record begins with SmDsp.VcaMute split
        /// high byte first, then low byte, followed by 1, 2, 8 or 9 and a trailing 0. For a VcaMute
        /// of 0x1234, each record starts 0x12, 0x34. Convert.ToByte throws OverflowException if
        /// VcaMute exceeds 0xFFFF, because the high part would then exceed 255.
        /// </summary>
        private byte[] VcaMuteData = new byte[16] { Convert.ToByte(((uint)SmDsp.VcaMute) >> 8), Convert.ToByte(((uint)SmDsp.VcaMute) & 0xFF), 1, 0,
                                                                       Convert.ToByte(((uint)SmDsp.VcaMute) >> 8), Convert.ToByte(((uint)SmDsp.VcaMute) & 0xFF), 2, 0,
                                                                       Convert.ToByte(((uint)SmDsp.VcaMute) >> 8), Convert.ToByte(((uint)SmDsp.VcaMute) & 0xFF), 8, 0,
                                                                       Convert.ToByte(((uint)SmDsp.VcaMute) >> 8), Convert.ToByte(((uint)SmDsp.VcaMute) & 0xFF), 9, 0
                                                                       };
        /// <summary>
        /// Holds a previous monitor dim switch state, separate from the live one.
        /// </summary>
        private StateVarsSwitch PrevMonitorDimSv;

        /*SiGMa driver instantiations*/
        public readonly MasterSlaveDriver MasterFPGA_driver;

        /// <summary>
        /// Custom rack control names, held as a string state variable.
        /// </summary>
        private StateVarsString RackControlCustomNames;

        /// <summary>
        /// Readonly reference. The string state variable it points to can still change its value.
        /// </summary>
        private readonly StateVarsString ConsoleTypeString;

        /// <summary>
        /// 16-bit switch variables and a byte block used for clearing rack input and output
        /// assignments and for assigning a socket range.
        /// </summary>
        public StateVarsSwitch16 ClearRackInputAssignSv;
        public StateVarsSwitch16 ClearRackOutputAssignSv;
        public StateVarsBlock AssignSocketRangeSv;

        /// <summary>
        /// One IORackControl per rack. The length is set wherever the array is created.
        /// </summary>
        public IORackControl[] IO_RackArray;

        public InputChannel[] TalkBackChannelArray;

        /// <summary>
        /// Group and mode state variables for talk-to-buses, A/B switching and VCA pop-out and mode
        /// on the left and right sides.
        /// </summary>
        public StateVarsBlock TalkToBusesGroupSv;
        public StateVarsBlock AB_SwitchingGroupSv;
        public StateVarsSwitch AB_GlobaltoggleSv;
        public StateVarsSwitch GlobalBusVcaModeSv;
        public StateVarsSwitch LeftVcaPopoutGroupSv;
        public StateVarsSwitch RightVcaPopoutGroupSv;
        public StateVarsSwitch LeftBusVcaModeSv;
        public StateVarsSwitch RightBusVcaModeSv;

        /// <summary>
        /// Automation preview and default mode switches.
        /// </summary>
        public StateVarsSwitch AutoMationPreviewMode_SV;
        public StateVarsSwitch AutoMationDefaultMode_SV;
        

        
        /// <summary>
        /// Readonly fixes only the array reference. Elements can still be written, and the length
        /// is set during construction.
        /// </summary>
        private readonly float[] LocalVcaGroupGainDataArray;
        public readonly byte[] VcaGroupOnDataArray;
        public readonly float[] DelayGroup_TimeDataArray;
        /// <summary>
        /// Public, mutable int with no state variable behind it, so changes to it notify no
        /// subscriber.
        /// </summary>
        public int AssignListNumber;

        private StateVarsSwitch LeftSurfaceRunningSv;

        private StateVarsSwitch ConsoleRestartSv;

        /// <summary>
        /// Rack types, console modes and related switches. MicAutoNullSv is the only 16-bit switch
        /// among them.
        /// </summary>
        private StateVarsSwitch Rack1TypeSv;
        private StateVarsSwitch Rack2TypeSv;
        private StateVarsSwitch ConsoleModeSv;
        private StateVarsSwitch ConsoleTypeSv;
        private StateVarsSwitch HeadAmpConsoleModeSv;
        private StateVarsSwitch16 MicAutoNullSv;
        private StateVarsSwitch MicTrackingSv;
        private StateVarsSwitch ProcessWavesSv;
        private StateVarsSwitch LockConsoleSv;
        private StateVarsSwitch ScrollLockforLeftSV;
        private StateVarsSwitch ScrollLockforRightSV;
        private StateVarsSwitch ShowCentralWindowsSV;

        /// <summary>
        /// A WPF DispatcherTimer raises Tick on the Dispatcher thread that owns it. Readonly, so it
        /// is created during construction.
        /// </summary>
        public readonly DispatcherTimer DriverCallbacktiner;

        /// <summary>
        /// Custom layer switch and its separate status switch.
        /// </summary>
        private StateVarsSwitch CustomLayerSwitchSv;
        private StateVarsSwitch CustomLayerSwitchStatusSv;

        /// <summary>
        /// Current input strip index as a block, plus per-screen offsets and a string map of screen
        /// channel names.
        /// </summary>
        private StateVarsBlock CurrentInputStripIndexSV;
        private StateVarsSwitch LeftScreenCustomOffsettSV;
        private StateVarsSwitch RightScreenCustomOffsettSV;
        private StateVarsString ScreenChannelsNamesMapSV;

        
        /// <summary>
        /// Surface role switches: left, right and centre master and slave, plus remote, auto and
        /// two Sam roles.
        /// </summary>
        private StateVarsSwitch LeftMasterSurface;

        private StateVarsSwitch RightMasterSurface;

        private StateVarsSwitch CentreMasterSurface;

        private StateVarsSwitch LeftSlaveSurface;

        private StateVarsSwitch RightSlaveSurface;

        private StateVarsSwitch CentreSlaveSurface;

        private StateVarsSwitch RemoteSurface;

        private StateVarsSwitch AutoSurface;

        private StateVarsSwitch SamMasterSurface;

        private StateVarsSwitch SamSlaveSurface;

        /// <summary>
        /// Public meter and overload blocks.
        /// </summary>
        public StateVarsBlock Meterdata;
        public StateVarsBlock OverloadsSv;

        /// <summary>
        /// Rack presence and optical comms link switches.
        /// </summary>
        public StateVarsSwitch Rack1PresentSv;
        public StateVarsSwitch Rack2PresentSv;
        public StateVarsSwitch MegaCommsOpticalASv;
        public StateVarsSwitch MegaCommsOpticalBSv;
        /// <summary>
        /// Keyed by device state-variable ID and filled by AttachSv. An ID appears at most once
        /// because Add is used.
        /// </summary>
        public Dictionary<StateVariableIDs.AudioDeviceIDs, StateVars> SvMap =
            new Dictionary<StateVariableIDs.AudioDeviceIDs, StateVars>();
        /// <summary>
        /// Objects indexed both by ushort ID and by name. The two maps are separate, and no code
        /// shown here keeps them in step.
        /// </summary>
        public Dictionary<ushort, BaseObject> ObjectMap = new Dictionary<ushort, BaseObject>();
        public Dictionary<string, BaseObject> ObjectNameMap = new Dictionary<string, BaseObject>();
        /// <summary>
        /// Maps each ID to the handler that runs for it. AttachSv always stores FindAndNotify here.
        /// </summary>
        public Dictionary<StateVariableIDs.AudioDeviceIDs, CommandHandler> SvFunctionMap =
            new Dictionary<StateVariableIDs.AudioDeviceIDs, CommandHandler>();

        /// <summary>
        /// Handler signature keyed by state-variable ID. FindAndNotify matches it.
        /// </summary>
        public delegate void CommandHandler(StateVariableIDs.AudioDeviceIDs svID);

        /// <summary>
        /// Readonly DSP driver instances, each assigned once during construction.
        /// </summary>
        private readonly MixerLevelDriver LocalMixerLevelDriver;
        private readonly MonitorMuteDriver MonitorMuteDrv;
        private readonly SharcRxTDM_MapDrive LocalMatrixPatchDriver;
        private readonly NumberOfAuxDriver LocalNumberOfAuxDriver;
        private readonly NumberOfMtxDriver LocalNumberOfMtxDriver;
        private readonly PerToSharkMapDriver LocalPerToSharkMapDriver;
        private readonly OscDriver LocalOscControl;
        /// <summary>
        /// Monitor lookup tables of ushort values, one used with LCR and one without.
        /// </summary>
        private ushort[] With_LCR_MonitorLookup;
        private ushort[] WithOut_LCR_MonitorLookup;
        /// <summary>
        /// Switches holding channel, bus, FX, aux, group and matrix counts, plus setup-processing
        /// and audio-reset triggers.
        /// </summary>
        private StateVarsSwitch NumberOfChannelsSv;
        private StateVarsSwitch NumberOfListenBusesSv;
        private StateVarsSwitch NumberOfMixBusesSv;
        private StateVarsSwitch NumberOfOutputBusesSv;
        private StateVarsSwitch NumberOfFxSv;
        private StateVarsSwitch NumberOfAuxSv;
        private StateVarsSwitch NumberOfGroupSv;
        private StateVarsSwitch NumberOfMatrixSv;
        private StateVarsSwitch ProcessSetupDataSv;
        private StateVarsSwitch ResetAudioSv;
        /// <summary>
        /// Holds copy data as a byte block.
        /// </summary>
        private StateVarsBlock CopyData;

        /// <summary>
        /// The only byte-typed state variable here, holding an assignment-set status.
        /// </summary>
        public StateVarsByte AssignMentSet_Status;

        /// <summary>
        /// Audio rack status switch and a block named safedata.
        /// </summary>
        private StateVarsSwitch AudioRackStatus;
        private StateVarsBlock safedata;

        #region Recall Filter
        //Recall filter
        private StateVarsSwitch Start_Of_AutoMationRecall;
        /// <summary>
        /// Start and end marker switches, paired for automation, buses, VCA and DG recall.
        /// </summary>
        private StateVarsSwitch End_Of_AutoMationRecall;
        private StateVarsSwitch StartOfBuses;
        private StateVarsSwitch EndOfBuses;
        private StateVarsSwitch Start_Of_VCA_Recall;
        private StateVarsSwitch End_Of_VCA_Recall;
        private StateVarsSwitch Start_Of_DG_Recall;
        private StateVarsSwitch End_Of_DG_Recall;
        #endregion

        /// <summary>
        /// Switches named for opening rename-channel, rename-bus and VCA windows.
        /// </summary>
        private StateVarsSwitch RenameChannelWndCall;
        private StateVarsSwitch RenameBusWndCall;
        private StateVarsSwitch VCAWndCall;

        #region Cue_Remote_Commands

        /// <summary>
        /// Cue list remote commands. Most are switches, while the cue list string and the cue
        /// rename are strings.
        /// </summary>
        private StateVarsSwitch NextCueRemoteCall;
        private StateVarsSwitch LastCueRemoteCall;
        private StateVarsSwitch UpCueRemoteCall;
        private StateVarsSwitch DownCueRemoteCall;
        private StateVarsSwitch UpCueGetRemoteCall;
        private StateVarsSwitch DownCueGetRemoteCall;
        private StateVarsSwitch CurrentCueIndexGetCall;
        private StateVarsString CueListStringRemoteCall;

        private StateVarsSwitch LoadCueRemoteCall;

        private StateVarsString CueRenameRemoteCall;

        private StateVarsSwitch CueDeleteRemoteCall;

        private StateVarsSwitch CueAddRemoteCall;

        /// <summary>
        /// Two switches declared in one statement.
        /// </summary>
        private StateVarsSwitch CueUpdateRemoteCall,
            CueInsertRemoteCall;

        private StateVarsSwitch CueSelectionChangedCall;

        private StateVarsSwitch TotalNumberOfCues;

        /// <summary>
        /// Three switches declared in one statement.
        /// </summary>
        private StateVarsSwitch IsCurrentRemoteCall,
            IsNextRemoteCall,
            IsLastRemoteCall;

        #endregion Cue_Remote_Commands

        /// <summary>
        /// Bridge client data as a string, plus a top-display switch and three reset switches.
        /// </summary>
        private StateVarsString BridgeClientData;
        private StateVarsSwitch WndTopDisplay;
        private StateVarsSwitch FactoryResetSW;
        private StateVarsSwitch SafeResetSW;
        private StateVarsSwitch UserOptionResetSW;
        /// <summary>
        /// Public user-option switches for FX, fast VCA, Waves, talk-to-bus and layer windows.
        /// </summary>
        public StateVarsSwitch FxWindowUserOptionSV;
        public StateVarsSwitch FastVcaLeftUserOptionSV;
        public StateVarsSwitch FastVcaRightUserOptionSV;
        public StateVarsSwitch WavesLargeUserOptionSV;
        public StateVarsSwitch WavesSmallUserOptionSV;
        public StateVarsSwitch TalktoBusUserOptionSv;
        public StateVarsSwitch TalktoBusesUserOptionSv;
        public StateVarsSwitch LayerWnd_UserOptionSV;

        

        /// <summary>
        /// Public user-option switches for flip, next, last and go-to buttons.
        /// </summary>
        public StateVarsSwitch FlipButton_UserOptionSV;

        public StateVarsSwitch Next_UserOptionSV;

        public StateVarsSwitch Last_UserOptionSV;

        public StateVarsSwitch GoTo_UserOptionSV;

        /*Bus LCR copy and paste variables*/
        public StateVarsSwitch Selected_Bus;
        /// <summary>
        /// Routing of the selected bus as a block. The copy, paste and solo-follow switches sit
        /// next to it, and the 16-bit source and destination variables follow.
        /// </summary>
        public StateVarsBlock Selected_Bus_Routed;
        public StateVarsSwitch MultiBusCopyFromMain;
        public StateVarsSwitch MultiBusCopyFromBus;
        public StateVarsSwitch MultiBusPaste;
        public StateVarsSwitch MultiBusSoloFollow;
        public StateVarsSwitch16 MultiBusCopySource;
        public StateVarsSwitch16 MultiBusCopyDest;
        public StateVarsSwitch16 MultiBusCopySourceName;
        public StateVarsSwitch16 MultiBusCopyDestName;
        /// <summary>
        /// A raw byte buffer held outside any state variable, so writes to it notify no subscriber.
        /// </summary>
        private byte[] BusCopyBufferArray;
        #region Multi Bus Parameters

        /// <summary>
        /// Names of the listen and phones buses, held as strings.
        /// </summary>
        private StateVarsString BusListenLeftBusName;
        private StateVarsString BusListenRightBusName;
        private StateVarsString BusListenWedgeBusName;
        private StateVarsString BusPhonesLeftBusName;
        private StateVarsString BusPhonesRightBusName;

        /// <summary>
        /// Control modes for the listen and phones sides.
        /// </summary>
        private StateVarsSwitch BusListen_LeftControlMode;
        private StateVarsSwitch BusListen_RightControlMode;
        private StateVarsSwitch BusListen_WedgeControlMode;

        private StateVarsSwitch BusPhones_LeftControlMode;
        private StateVarsSwitch BusPhones_RightControlMode;

        /// <summary>
        /// Width control switch for listen.
        /// </summary>
        private StateVarsSwitch BusListen_WidthControl;

        /// <summary>
        /// Bus name, control mode and width for the L/R mix and the C mix.
        /// </summary>
        private StateVarsString BusLMixLeftBusName;
        private StateVarsSwitch BusLMix_LeftControlMode;
        private StateVarsString BusRMixRightBusName;
        private StateVarsSwitch BusRMix_RightControlMode;
        private StateVarsSwitch BusLRMix_WidthControl;

        private StateVarsString BusCMixLeftBusName;
        private StateVarsSwitch BusCMix_LeftControlMode;
        private StateVarsSwitch BusCSMix_WidthControl;

        #endregion Multi Bus Parameters
        /// <summary>
        /// Gate state switch.
        /// </summary>
        private StateVarsSwitch Gate_GateState;
        /// <summary>
        /// Sixty-five channel-mode switches, each named for a channel pair from 001_002 to 129_130.
        /// </summary>
        private StateVarsSwitch IpChannelMode_001_002,
            IpChannelMode_003_004,
            IpChannelMode_005_006,
            IpChannelMode_007_008;

        private StateVarsSwitch IpChannelMode_009_010,
            IpChannelMode_011_012,
            IpChannelMode_013_014,
            IpChannelMode_015_016;

        private StateVarsSwitch IpChannelMode_017_018,
            IpChannelMode_019_020,
            IpChannelMode_021_022,
            IpChannelMode_023_024;

        private StateVarsSwitch IpChannelMode_025_026,
            IpChannelMode_027_028,
            IpChannelMode_029_030,
            IpChannelMode_031_032;

        private StateVarsSwitch IpChannelMode_033_034,
            IpChannelMode_035_036,
            IpChannelMode_037_038,
            IpChannelMode_039_040;

        private StateVarsSwitch IpChannelMode_041_042,
            IpChannelMode_043_044,
            IpChannelMode_045_046,
            IpChannelMode_047_048;

        private StateVarsSwitch IpChannelMode_049_050,
            IpChannelMode_051_052,
            IpChannelMode_053_054,
            IpChannelMode_055_056;

        private StateVarsSwitch IpChannelMode_057_058,
            IpChannelMode_059_060,
            IpChannelMode_061_062,
            IpChannelMode_063_064;

        private StateVarsSwitch IpChannelMode_065_066,
            IpChannelMode_067_068,
            IpChannelMode_069_070,
            IpChannelMode_071_072;

        private StateVarsSwitch IpChannelMode_073_074,
            IpChannelMode_075_076,
            IpChannelMode_077_078,
            IpChannelMode_079_080;

        private StateVarsSwitch IpChannelMode_081_082,
            IpChannelMode_083_084,
            IpChannelMode_085_086,
            IpChannelMode_087_088;

        private StateVarsSwitch IpChannelMode_089_090,
            IpChannelMode_091_092,
            IpChannelMode_093_094,
            IpChannelMode_095_096;

        private StateVarsSwitch IpChannelMode_097_098,
            IpChannelMode_099_100,
            IpChannelMode_101_102,
            IpChannelMode_103_104;

        private StateVarsSwitch IpChannelMode_105_106,
            IpChannelMode_107_108,
            IpChannelMode_109_110,
            IpChannelMode_111_112;

        private StateVarsSwitch IpChannelMode_113_114,
            IpChannelMode_115_116,
            IpChannelMode_117_118,
            IpChannelMode_119_120;

        private StateVarsSwitch IpChannelMode_121_122,
            IpChannelMode_123_124,
            IpChannelMode_125_126,
            IpChannelMode_127_128;

        private StateVarsSwitch IpChannelMode_129_130;
        /// <summary>
        /// Channel modes also held as a single byte block, alongside the per-pair switches.
        /// </summary>
        private StateVarsBlock ChannelModeBlockData;
        /// <summary>
        /// A string state variable named NewName.
        /// </summary>
        private StateVarsString NewName;
        /// <summary>
        /// Solo and copy-select mode switches for inputs, outputs, VCA and SIP.
        /// </summary>
        private StateVarsSwitch IpSoloMode;
        private StateVarsSwitch OpSoloMode;
        private StateVarsSwitch VcaSoloMode;
        private StateVarsSwitch IpCopySelectMode;
        private StateVarsSwitch OpCopySelectMode;
        private StateVarsSwitch SIP_SoloMode;

        
        /// <summary>
        /// Switches for solo priority mode, auto-cancel mode, SIP solo off, SIP solo status, SIP
        /// centre and all-mute status, plus a solo count.
        /// </summary>
        private StateVarsSwitch SoloPrioModeSV;
        private StateVarsSwitch AutoCancelModeSv;
        private StateVarsSwitch SIP_SoloModeOff;
        private StateVarsSwitch SIP_SoloStatus;
        private StateVarsSwitch SIP_CentreSv;
        private StateVarsSwitch ALL_MuteStatus;
        private StateVarsSwitch SoloCountSv;
        /// <summary>
        /// Eight extension-rack input switches, numbered 1 to 8.
        /// </summary>
        private StateVarsSwitch ExtensionRackIn_1_SV;
        private StateVarsSwitch ExtensionRackIn_2_SV;
        private StateVarsSwitch ExtensionRackIn_3_SV;
        private StateVarsSwitch ExtensionRackIn_4_SV;
        private StateVarsSwitch ExtensionRackIn_5_SV;
        private StateVarsSwitch ExtensionRackIn_6_SV;
        private StateVarsSwitch ExtensionRackIn_7_SV;
        private StateVarsSwitch ExtensionRackIn_8_SV;

        /// <summary>
        /// Eight extension-rack output switches, numbered 1 to 8.
        /// </summary>
        private StateVarsSwitch ExtensionRackOut_1_SV;
        private StateVarsSwitch ExtensionRackOut_2_SV;
        private StateVarsSwitch ExtensionRackOut_3_SV;
        private StateVarsSwitch ExtensionRackOut_4_SV;
        private StateVarsSwitch ExtensionRackOut_5_SV;
        private StateVarsSwitch ExtensionRackOut_6_SV;
        private StateVarsSwitch ExtensionRackOut_7_SV;
        private StateVarsSwitch ExtensionRackOut_8_SV;


        /// <summary>
        /// Four master select switches, numbered 1 to 4.
        /// </summary>
        private StateVarsSwitch MasterSel1_SV;
        private StateVarsSwitch MasterSel2_SV;
        private StateVarsSwitch MasterSel3_SV;
        private StateVarsSwitch MasterSel4_SV;

        /// <summary>
        /// A status switch kept for each of the four master selects.
        /// </summary>
        private StateVarsSwitch MasterSel1Status_SV;
        private StateVarsSwitch MasterSel2Status_SV;
        private StateVarsSwitch MasterSel3Status_SV;
        private StateVarsSwitch MasterSel4Status_SV;

        /// <summary>
        /// An IO rack update switch and a copy-assign switch.
        /// </summary>
        private StateVarsSwitch UpdateIORack_SV;
        private StateVarsSwitch CopyAssignSw_SV;
        /// <summary>
        /// Readonly blocks for copy and cue ripple. The references are fixed after construction,
        /// but their contents are not.
        /// </summary>
        private readonly StateVarsBlock CopyActivateSv;
        private readonly StateVarsBlock CopyDataSV;
        private StateVarsSwitch CueRippleAssignSw_SV;
        private readonly StateVarsBlock CueRippleActivateSv;
        private readonly StateVarsBlock CueRippleDataSelectionSV;
        private readonly StateVarsString CueRippleChannelDataReqSV;
        private readonly StateVarsBlock CueRippleData4ChannelSV;
        private readonly StateVarsBlock CueRippleSelectedChannelsSV;
        
        /// <summary>
        /// Public byte array with no state variable behind it. Its length is set wherever it is
        /// created.
        /// </summary>
        public byte[] LocalRackType;
        

        /// <summary>
        /// Safe-assign switch and readonly safe blocks, including solo safe data.
        /// </summary>
        private StateVarsSwitch SafeAssignSw_SV;
        private readonly StateVarsBlock SafeActivateSv;
        private readonly StateVarsBlock SafeDataSV;
        private readonly StateVarsBlock SafeIndicationSv;
        private readonly StateVarsBlock SoloSafeDataSv;
        /// <summary>
        /// Menu, back and cue switches, a press-and-hold cue switch, and colour switches for menu,
        /// back and cue.
        /// </summary>
        private StateVarsSwitch Menuswitchsv;
        private StateVarsSwitch Backswitchsv;
        private StateVarsSwitch Cueswitchsv;
        private StateVarsSwitch CueswitchPressandHoldsv;
        private StateVarsSwitch MenuswitchColoursv;
        private StateVarsSwitch BackswitchColoursv;
        private StateVarsSwitch CueswitchColoursv;
        /// <summary>
        /// Public bool with no state variable behind it, so setting it notifies no subscriber.
        /// </summary>
        public bool MuteAll;

        #endregion //customerproject directory
        #endregion
    }
}
