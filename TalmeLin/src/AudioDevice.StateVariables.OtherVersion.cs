/*
 * Holds the audio device's state variables, driver references and lookup tables, plus the helpers
 * that register state variables and deliver their notifications. Each Attach helper creates a
 * state variable with a starting value and passes it to AttachSv, which stores it in SvMap and
 * installs FindAndNotify for the same ID in SvFunctionMap. When FindAndNotify is called with an
 * ID, it fetches the variable through getSV and tells its subscribers, logging any failure.
 * DriverCallback empties the AudioDriverList queue, asking each DSP driver to update.
 * CallUsbWriteFunction sends outgoing bytes to the surface USB writer.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Threading;
using Galritra.Properties;
using Galritra.Objects;
using Galritra.Objects.AudioDspDrivers;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using SharedResources;
using SM;
using StateVariablesEnums = Galritra.Objects.StateVariablesIds.StateVariableIDs;
using Tftp.Net;
using utils;
using static Galritra.Objects.AudioDspDrivers.SharcRxTDM_MapDrive;
using Galritra.Objects.SwitchDrv;
using Galritra.VistaWavesLoader;
using Galritra.VistaWavesLoader.Loader;
using Galritra.Web;
using static Galritra.Console.CueMixSubManager;
using static Galritra.Objects.AudioDspDrivers.PerToSharkMapDriver;
using System.Windows;
using static Galritra.Objects.SwitchDrv.SwitchPanel;
using STD = System.Timers;
using STAXIO = System.IO;

namespace TalmeLin
{
    public partial class AudioDevice : Galritra.Objects.DeviceManager
    {
        /// <summary>
        /// Returns and stores m_mainWindow as it is, with no null check or change notification.
        /// </summary>
        public MainWindow mainWindow
        {
            get
            {
                return this.m_mainWindow;
            }
            set
            {
                this.m_mainWindow = value;
            }
        }

        #region Driver accessors

        /// <summary>
        /// Keeps a second DeviceManager reference in m_DeviceManager. AudioDevice already derives
        /// from DeviceManager, but the getter returns whatever was last assigned, not this.
        /// </summary>
        public Galritra.Objects.DeviceManager MyDeviceManager
        {
            get
            {
                return this.m_DeviceManager;
            }
            set
            {
                this.m_DeviceManager = value;
            }
        }

        /// <summary>
        /// Gives direct access to the m_TxTreads pipes object; assigning replaces the reference for
        /// every later reader.
        /// </summary>
        public AudioPipes TxTreads
        {
            get { return m_TxTreads; }
            set { m_TxTreads = value; }
        }
        #endregion


        /// <summary>
        /// The (object, EventArgs) signature matches EventHandler, so this can serve as the Tick
        /// handler of a DispatcherTimer such as DriverCallbacktiner. The sender and e arguments are
        /// not read.
        /// </summary>
        public void DriverCallback(object sender, EventArgs e)
        {
       
            // Count is checked again before each dequeue, so a driver queued during an earlier
            // UpdateSmDsp call is handled in this same pass. With an empty queue the method does
            // nothing.
            while (AudioDriverList.Count > 0)
            {
                DspDriver driver = AudioDriverList.Dequeue();
                // A driver is dequeued before its update runs. If UpdateSmDsp throws, that driver
                // is already gone, the exception leaves this method, and any drivers still queued
                // wait for the next call.
                driver.UpdateSmDsp();
            }

        }
        /// <summary>
        /// Overrides the DeviceManager hook. The payload goes to SurfaceUsbTD.WriteUsbData, reached
        /// through MainWindow.UsbAudioRackClientThread and not through the mainWindow property, so
        /// this call depends on that client thread object existing.
        /// </summary>
        public override void CallUsbWriteFunction(int device, byte[] data)
        {
            MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData( data);
        }
        #region StateVars
        /// <summary>
        /// The default and custom input channel layouts are held as raw byte blocks.
        /// </summary>
        private StateVarsBlock DefaultInputChannelLayoutSv;
        private StateVarsBlock CustomInputChannelLayoutSv;
        /// <summary>
        /// The select and solo settings below come in matching input, output and VCA groups: a mode
        /// flag, the colours for the off and on states, and a count.
        /// </summary>
        public bool InputJoinToDotsSelectMode;
        public Galritra.Objects.SwitchDrv.SwitchColours InputOffSelectColour;
        public Galritra.Objects.SwitchDrv.SwitchColours InputMultSelectColour;
        public Galritra.Objects.SwitchDrv.SwitchColours InputSelectColour;
        public bool OutputJoinToDotsSelectMode;
        private int InputSelectCount;

        /// <summary>
        /// Because it is readonly, OutputOffSelectColour can be set only in a field initializer or
        /// constructor; otherwise it keeps the byte default of zero.
        /// </summary>
        private readonly byte OutputOffSelectColour;
        private int OutputSelectCount;

        public bool InputJoinToDotsMode;
        public Galritra.Objects.SwitchDrv.SwitchColours InputOffSoloColour;
        public Galritra.Objects.SwitchDrv.SwitchColours InputOnAFLSoloColour;
        public Galritra.Objects.SwitchDrv.SwitchColours InputOnPFLSoloColour;
        public bool OutputJoinToDotsMode;
        public bool VcaJoinToDotsMode;
        private byte[] VcaMuteData;
        public int InputSoloCount;
        private byte OutputOffSoloColour;
        private int OutputSoloCount;
        private int VcaSoloCount;
        private byte VcaOffSoloColour;
        private StateVarsSwitch PrevMonitorDimSv;
        /// <summary>
        /// Readonly fields such as this driver are fixed once the object is constructed, and no
        /// method here can replace them.
        /// </summary>
        public readonly MasterSlaveDriver MasterFPGA_driver;
        private StateVarsString RackControlCustomNames;
        private readonly StateVarsString ConsoleTypeString;
        public StateVarsSwitch16 ClearRackInputAssignSv;
        public StateVarsSwitch16 ClearRackOutputAssignSv;

        /// <summary>
        /// One IORackControl per rack. Rack1PresentSv and Rack2PresentSv hold the presence state as
        /// separate switches.
        /// </summary>
        public IORackControl[] IO_RackArray;
        public InputChannel[] TalkBackChannelArray;

       public StateVarsBlock TalkToBusesGroupSv;
        public StateVarsBlock AssignSocketRangeSv;
        public StateVarsBlock AB_SwitchingGroupSv;
        public StateVarsSwitch AB_GlobaltoggleSv;
        #region  8 / 16 Vca Popout Grrr States

        public StateVarsSwitch GlobalBusVcaModeSv;
        public StateVarsSwitch LeftVcaPopoutGroupSv;
        public StateVarsSwitch RightVcaPopoutGroupSv;
        public StateVarsSwitch LeftBusVcaModeSv;
        public StateVarsSwitch RightBusVcaModeSv;

        #endregion


        public StateVarsSwitch AutoMationPreviewMode_SV;
        public StateVarsSwitch AutoMationDefaultMode_SV;


        /// <summary>
        /// These arrays are readonly only as references. Their elements can still be written, so
        /// code that changes the contents alters data every holder of the array sees.
        /// </summary>
        private readonly float[] LocalVcaGroupGainDataArray;

        public readonly byte[] VcaGroupOnDataArray;

        public readonly float[] DelayGroup_TimeDataArray;
        public int AssignListNumber;
        private StateVarsSwitch LeftSurfaceRunningSv;
        private StateVarsSwitch ConsoleRestartSv;
        private StateVarsSwitch Rack1TypeSv, Rack2TypeSv;
        private StateVarsSwitch ConsoleModeSv, ConsoleTypeSv, HeadAmpConsoleModeSv;
        private StateVarsSwitch16 MicAutoNullSv;
        private StateVarsSwitch MicTrackingSv;
        private StateVarsSwitch ProcessWavesSv;
        private StateVarsSwitch LockConsoleSv;
        private StateVarsSwitch ScrollLockforLeftSV, ScrollLockforRightSV, ShowCentralWindowsSV;
        /// <summary>
        /// Only the field is readonly; the timer can still be started, stopped or given new Tick
        /// handlers.
        /// </summary>
        public readonly DispatcherTimer DriverCallbacktiner;

        private StateVarsSwitch CustomLayerSwitchSv, CustomLayerSwitchStatusSv;
        private StateVarsBlock CurrentInputStripIndexSV;
        public StateVarsBlock OverloadsSv;
        private StateVarsSwitch LeftScreenCustomOffsettSV, RightScreenCustomOffsettSV;
        private StateVarsString ScreenChannelsNamesMapSV;
        private StateVarsSwitch LeftMasterSurface, RightMasterSurface, CentreMasterSurface;
        private StateVarsSwitch LeftSlaveSurface, RightSlaveSurface, CentreSlaveSurface;
        private StateVarsSwitch RemoteSurface;
        private StateVarsSwitch AutoSurface;
        private StateVarsSwitch SamMasterSurface, SamSlaveSurface;
        public ushort currentHandle;
        public StateVarsBlock Meterdata;
        public StateVarsSwitch Rack1PresentSv;
        public StateVarsSwitch Rack2PresentSv;
        public StateVarsSwitch MegaCommsOpticalASv;
        public StateVarsSwitch MegaCommsOpticalBSv;



        /// <summary>
        /// These four flags are plain fields with no notification. Unlike the state variables,
        /// changing them tells no subscriber.
        /// </summary>
        public bool SnapshotRecallUnsafeFlag;
        public bool CopyActive;
        public bool SafeActive;
        public bool RippleActive;

        #endregion

        #region map initializers
        /// <summary>
        /// Registry of state variables by AudioDeviceIDs, filled through AttachSv. Dictionary.Add
        /// makes a second registration of the same ID throw.
        /// </summary>
        public Dictionary<StateVariablesEnums.AudioDeviceIDs, StateVars> SvMap;
        /// <summary>
        /// Objects keyed by a ushort handle and, in ObjectNameMap, by a string name.
        /// </summary>
        public Dictionary<ushort, BaseObject> ObjectMap;

        public Dictionary<string, BaseObject> ObjectNameMap;

        /// <summary>
        /// Command handler for each state-variable ID. Because AttachSv stores FindAndNotify here,
        /// CommandHandler must accept a single AudioDeviceIDs argument.
        /// </summary>
        public Dictionary<StateVariablesEnums.AudioDeviceIDs, CommandHandler> SvFunctionMap;

        #endregion

        /// <summary>
        /// Switch values holding the configured counts of channels, buses, FX, auxes, groups and
        /// matrices.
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
        public byte[] LocalRackType;
        private StateVarsBlock CopyData;
        public StateVarsByte AssignMentSet_Status;
        private StateVarsSwitch AudioRackStatus;
        private StateVarsBlock safedata;
        private StateVarsSwitch Start_Of_AutoMationRecall;
        private StateVarsSwitch End_Of_AutoMationRecall;
        private StateVarsSwitch StartOfBuses;
        private StateVarsSwitch EndOfBuses;
        private StateVarsSwitch Start_Of_VCA_Recall;
        private StateVarsSwitch End_Of_VCA_Recall;
        private StateVarsSwitch Start_Of_DG_Recall;
        private StateVarsSwitch End_Of_DG_Recall;
        private StateVarsSwitch RenameChannelWndCall;
        private StateVarsSwitch RenameBusWndCall;
        private StateVarsSwitch VCAWndCall;
       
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
        private StateVarsSwitch CueUpdateRemoteCall;
        private StateVarsSwitch CueInsertRemoteCall;
        private StateVarsSwitch CueSelectionChangedCall;
        private StateVarsSwitch TotalNumberOfCues;

        private StateVarsSwitch IsCurrentRemoteCall;
        private StateVarsSwitch IsNextRemoteCall;
        private StateVarsSwitch IsLastRemoteCall;

        private StateVarsString BridgeClientData;
        private StateVarsSwitch WndTopDisplay;

        private StateVarsSwitch FactoryResetSW;
        private StateVarsSwitch SafeResetSW;
        private StateVarsSwitch UserOptionResetSW;

        public StateVarsSwitch FxWindowUserOptionSV;
        public StateVarsSwitch FastVcaLeftUserOptionSV;
        public StateVarsSwitch FastVcaRightUserOptionSV;
        public StateVarsSwitch WavesLargeUserOptionSV;
        public StateVarsSwitch WavesSmallUserOptionSV;
        public StateVarsSwitch TalktoBusUserOptionSv;
        public StateVarsSwitch TalktoBusesUserOptionSv;
        public StateVarsSwitch LayerWnd_UserOptionSV;
        public StateVarsSwitch FlipButton_UserOptionSV;
        public StateVarsSwitch Next_UserOptionSV;
        public StateVarsSwitch Last_UserOptionSV;
        public StateVarsSwitch GoTo_UserOptionSV;

        public StateVarsSwitch Selected_Bus;
        public StateVarsBlock Selected_Bus_Routed;


        public StateVarsSwitch MultiBusCopyFromMain;
        public StateVarsSwitch MultiBusCopyFromBus;
        public StateVarsSwitch MultiBusPaste;
        public StateVarsSwitch MultiBusSoloFollow;

        public StateVarsSwitch16 MultiBusCopySource;
        public StateVarsSwitch16 MultiBusCopyDest;
        public StateVarsSwitch16 MultiBusCopySourceName;
        public StateVarsSwitch16 MultiBusCopyDestName;




        private StateVarsString BusListenLeftBusName;
        private StateVarsString BusListenRightBusName;
        private StateVarsString BusListenWedgeBusName;
        private StateVarsString BusPhonesLeftBusName;
        private StateVarsString BusPhonesRightBusName;
        private StateVarsSwitch BusListen_LeftControlMode;
        private StateVarsSwitch BusListen_RightControlMode;
        private StateVarsSwitch BusListen_WedgeControlMode;
        private StateVarsSwitch BusPhones_LeftControlMode;
        private StateVarsSwitch BusPhones_RightControlMode;
        private StateVarsSwitch BusListen_WidthControl;



        private StateVarsString BusLMixLeftBusName;
        private StateVarsSwitch BusLMix_LeftControlMode;
        private StateVarsString BusRMixRightBusName;
        private StateVarsSwitch BusRMix_RightControlMode;
        private StateVarsSwitch BusLRMix_WidthControl;


        private StateVarsString BusCMixLeftBusName;
        private StateVarsSwitch BusCMix_LeftControlMode;
        private StateVarsSwitch BusCSMix_WidthControl;



        private StateVarsSwitch Gate_GateState;
        /// <summary>
        /// Sixty-five mode switches, one for each name suffix from 001_002 through 129_130.
        /// ChannelModeBlockData holds block data alongside them.
        /// </summary>
        private StateVarsSwitch IpChannelMode_001_002;
        private StateVarsSwitch IpChannelMode_003_004;
        private StateVarsSwitch IpChannelMode_005_006;
        private StateVarsSwitch IpChannelMode_007_008;
        private StateVarsSwitch IpChannelMode_009_010;

        private StateVarsSwitch IpChannelMode_011_012;
        private StateVarsSwitch IpChannelMode_013_014;
        private StateVarsSwitch IpChannelMode_015_016;
        private StateVarsSwitch IpChannelMode_017_018;
        private StateVarsSwitch IpChannelMode_019_020;

        private StateVarsSwitch IpChannelMode_021_022;
        private StateVarsSwitch IpChannelMode_023_024;
        private StateVarsSwitch IpChannelMode_025_026;
        private StateVarsSwitch IpChannelMode_027_028;
        private StateVarsSwitch IpChannelMode_029_030;

        private StateVarsSwitch IpChannelMode_031_032;
        private StateVarsSwitch IpChannelMode_033_034;
        private StateVarsSwitch IpChannelMode_035_036;
        private StateVarsSwitch IpChannelMode_037_038;
        private StateVarsSwitch IpChannelMode_039_040;

        private StateVarsSwitch IpChannelMode_041_042;
        private StateVarsSwitch IpChannelMode_043_044;
        private StateVarsSwitch IpChannelMode_045_046;
        private StateVarsSwitch IpChannelMode_047_048;
        private StateVarsSwitch IpChannelMode_049_050;

        private StateVarsSwitch IpChannelMode_051_052;
        private StateVarsSwitch IpChannelMode_053_054;
        private StateVarsSwitch IpChannelMode_055_056;
        private StateVarsSwitch IpChannelMode_057_058;
        private StateVarsSwitch IpChannelMode_059_060;

        private StateVarsSwitch IpChannelMode_061_062;
        private StateVarsSwitch IpChannelMode_063_064;
        private StateVarsSwitch IpChannelMode_065_066;
        private StateVarsSwitch IpChannelMode_067_068;
        private StateVarsSwitch IpChannelMode_069_070;

        private StateVarsSwitch IpChannelMode_071_072;
        private StateVarsSwitch IpChannelMode_073_074;
        private StateVarsSwitch IpChannelMode_075_076;
        private StateVarsSwitch IpChannelMode_077_078;
        private StateVarsSwitch IpChannelMode_079_080;

        private StateVarsSwitch IpChannelMode_081_082;
        private StateVarsSwitch IpChannelMode_083_084;
        private StateVarsSwitch IpChannelMode_085_086;
        private StateVarsSwitch IpChannelMode_087_088;
        private StateVarsSwitch IpChannelMode_089_090;

        private StateVarsSwitch IpChannelMode_091_092;
        private StateVarsSwitch IpChannelMode_093_094;
        private StateVarsSwitch IpChannelMode_095_096;
        private StateVarsSwitch IpChannelMode_097_098;
        private StateVarsSwitch IpChannelMode_099_100;

        private StateVarsSwitch IpChannelMode_101_102;
        private StateVarsSwitch IpChannelMode_103_104;
        private StateVarsSwitch IpChannelMode_105_106;
        private StateVarsSwitch IpChannelMode_107_108;
        private StateVarsSwitch IpChannelMode_109_110;

        private StateVarsSwitch IpChannelMode_111_112;
        private StateVarsSwitch IpChannelMode_113_114;
        private StateVarsSwitch IpChannelMode_115_116;
        private StateVarsSwitch IpChannelMode_117_118;
        private StateVarsSwitch IpChannelMode_119_120;

        private StateVarsSwitch IpChannelMode_121_122;
        private StateVarsSwitch IpChannelMode_123_124;
        private StateVarsSwitch IpChannelMode_125_126;
        private StateVarsSwitch IpChannelMode_127_128;
        private StateVarsSwitch IpChannelMode_129_130;

        private StateVarsBlock ChannelModeBlockData;
        private StateVarsString NewName;

        private StateVarsSwitch IpSoloMode;
        private StateVarsSwitch OpSoloMode;
        private StateVarsSwitch VcaSoloMode;

        private StateVarsSwitch IpCopySelectMode;
        private StateVarsSwitch OpCopySelectMode;

        private StateVarsSwitch SIP_SoloMode;
        private StateVarsSwitch SoloPrioModeSV;
        private StateVarsSwitch AutoCancelModeSv;
        private StateVarsSwitch SIP_SoloModeOff;
        private StateVarsSwitch SIP_SoloStatus;
        private StateVarsSwitch SIP_CentreSv;
        private StateVarsSwitch ALL_MuteStatus;
        private StateVarsSwitch SoloCountSv;



        /// <summary>
        /// Eight input and eight output extension rack switches, one field per number.
        /// </summary>
        private StateVarsSwitch ExtensionRackIn_1_SV, ExtensionRackIn_2_SV, ExtensionRackIn_3_SV, ExtensionRackIn_4_SV, ExtensionRackIn_5_SV, ExtensionRackIn_6_SV, ExtensionRackIn_7_SV, ExtensionRackIn_8_SV;
        private StateVarsSwitch ExtensionRackOut_1_SV, ExtensionRackOut_2_SV, ExtensionRackOut_3_SV, ExtensionRackOut_4_SV, ExtensionRackOut_5_SV, ExtensionRackOut_6_SV, ExtensionRackOut_7_SV, ExtensionRackOut_8_SV;

        /// <summary>
        /// Four selector switches, each paired with a separate status switch.
        /// </summary>
        private StateVarsSwitch MasterSel1_SV;
        private StateVarsSwitch MasterSel2_SV;
        private StateVarsSwitch MasterSel3_SV;
        private StateVarsSwitch MasterSel4_SV;
        private StateVarsSwitch MasterSel1Status_SV;
        private StateVarsSwitch MasterSel2Status_SV;
        private StateVarsSwitch MasterSel3Status_SV;
        private StateVarsSwitch MasterSel4Status_SV;

        private StateVarsSwitch UpdateIORack_SV;

        private StateVarsSwitch CopyAssignSw_SV;

        /// <summary>
        /// For copy, cue ripple and safe, one switch is paired with readonly block or string
        /// variables, so those variable objects are fixed after construction.
        /// </summary>
        private readonly StateVarsBlock CopyActivateSv;

        private readonly StateVarsBlock CopyDataSV;

        private StateVarsSwitch CueRippleAssignSw_SV;

        private readonly StateVarsBlock CueRippleActivateSv;

        private readonly StateVarsBlock CueRippleDataSelectionSV;

        private readonly StateVarsString CueRippleChannelDataReqSV;

        private readonly StateVarsBlock CueRippleData4ChannelSV;

        private readonly StateVarsBlock CueRippleSelectedChannelsSV;

        private StateVarsSwitch SafeAssignSw_SV;

        private readonly StateVarsBlock SafeActivateSv;

        private readonly StateVarsBlock SafeDataSV;

        private readonly StateVarsBlock SafeIndicationSv;

        private readonly StateVarsBlock SoloSafeDataSv;

        private StateVarsSwitch Menuswitchsv;
        private StateVarsSwitch Backswitchsv;
        private StateVarsSwitch Cueswitchsv;
        private StateVarsSwitch CueswitchPressandHoldsv;

        private StateVarsSwitch MenuswitchColoursv;
        private StateVarsSwitch BackswitchColoursv;
        private StateVarsSwitch CueswitchColoursv;
        /// <summary>
        /// MuteAll and SIP are plain booleans kept apart from the ALL_MuteStatus and SIP_* state
        /// variables; nothing here keeps the two in step.
        /// </summary>
        public bool MuteAll;
        public bool SIP;
        /// <summary>
        /// Driver instances fixed at construction, which the state-variable handlers can use to
        /// reach DSP and OSC hardware.
        /// </summary>
        private readonly MixerLevelDriver LocalMixerLevelDriver;
        private readonly MonitorMuteDriver MonitorMuteDrv;
        private readonly SharcRxTDM_MapDrive LocalMatrixPatchDriver;
        private readonly NumberOfAuxDriver LocalNumberOfAuxDriver;
        private readonly NumberOfMtxDriver LocalNumberOfMtxDriver;
        private readonly PerToSharkMapDriver LocalPerToSharkMapDriver;
        private readonly OscDriver LocalOscControl;

        private ushort[] With_LCR_MonitorLookup;

        private ushort[] WithOut_LCR_MonitorLookup;

        #region Cciroc Parameters
        private bool firstTime;
        #endregion
        /// <summary>
        /// Working byte buffer for bus copy. The OldFx, OldGroup and OldMatrix bytes keep earlier
        /// values apart from the NumberOf* switches.
        /// </summary>
        private byte[] BusCopyBufferArray;
        private byte OldFx, OldGroup, OldMatrix;
        string CurrentProjectLoc;
        /// <summary>
        /// Registration needs SvMap and SvFunctionMap to exist already; a null map gives a
        /// NullReferenceException.
        /// </summary>
        void AttachSv(StateVariablesEnums.AudioDeviceIDs svID, StateVars sv)
        {
            // Add runs first, so a duplicate ID throws here and SvFunctionMap is left as it was
            // for that ID.
            SvMap.Add(svID, sv);
            // The indexer assignment adds or overwrites, so a handler set earlier for this ID is
            // replaced by FindAndNotify.
            SvFunctionMap[svID] = FindAndNotify;
        }

        /// <summary>
        /// Registers a string variable that starts as String.Empty, with both constructor flags
        /// false.
        /// </summary>
        private void AttachStringSv(StateVariablesEnums.AudioDeviceIDs svID)
        {
            AttachSv(svID, new StateVarsString(String.Empty, false, false));
        }

        /// <summary>
        /// Registers a block variable that starts as a zero-length byte array, so readers must
        /// handle a length of 0 until data arrives.
        /// </summary>
        private void AttachBlockSv(StateVariablesEnums.AudioDeviceIDs svID)
        {
            AttachSv(svID, new StateVarsBlock(new byte[] { }, false, false));
        }

        /// <summary>
        /// Registers a switch with a starting byte that defaults to 0x00, for example
        /// AttachSwitchSv(id, 0x01) to start at 1. Both flags are false.
        /// </summary>
        private void AttachSwitchSv(StateVariablesEnums.AudioDeviceIDs svID, byte defaultValue = 0x00)
        {
            AttachSv(svID, new StateVarsSwitch(defaultValue, false, false));
        }

        /// <summary>
        /// Registers a percentage variable, starting at 0.0f unless a default is passed.
        /// </summary>
        private void AttachPercentageSv(StateVariablesEnums.AudioDeviceIDs svID, float defaultValue = 0.0f)
        {
            AttachSv(svID, new StateVarsPercentage(defaultValue, false, false));
        }

        #region Sofware driver callbacks

        /// <summary>
        /// The handler that AttachSv installs for each ID it registers. It only notifies
        /// subscribers of the variable's current value and does not change the value.
        /// </summary>
        private void FindAndNotify(StateVariablesEnums.AudioDeviceIDs SvID)
        {

            try
            {
                // If getSV fails or a subscriber throws, control moves to the catch block, so
                // subscribers after the failing one may not be notified.
                getSV(SvID).NotifySubscriber();

            }
            catch (Exception exception)
            {
                // The exception is logged through the Enterprise Library Logger and a stack dump
                // is written; it is not rethrown, so the command caller goes on as if the
                // notification had worked.
                Logger.Write(exception.ToString());
                BaseObject.dumpStack();
            }

            return;
        }

        #endregion
    }
}
