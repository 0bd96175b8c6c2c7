/*
 * Holds the data of a surface device class that derives from SurfaceDevice and implements
 * INotifyPropertyChanged: static USB client slots and byte buffers shared by every instance,
 * per-instance lists of custom strip controls, many state-variable handles, window and
 * control-object references, and a block of string and numeric constants. Fields without an
 * initializer start as null, zero, false or the enum value 0. The custom-control lists, the OLED
 * image collection, the two card arrays, three Mutex objects, syncLock and the high-resolution
 * timer are created up front. Static members are shared across instances and threads. The Mutex
 * fields and the ConcurrentDictionary OLED buffers carry their own synchronisation, while the
 * plain static arrays, bools and counters do not.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using static GalritraDataLib.LayerLibItem;
using Galritra;
using System.Diagnostics;
using Etype_MainSurface;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Collections.ObjectModel;


namespace Etype_MainSurface

//--------------------------------------------------

{
  

    //============================================================
    public partial class MainSurfaceDm : Galritra.SurfaceDevice, INotifyPropertyChanged
    //============================================================
    {
        /// <summary>
        /// Static, so this pair of scratch meter buffers is shared by every MainSurfaceDm instance;
        /// both stay null until assigned.
        /// </summary>
        private static byte[] MeterUsbFirstTempBuffer;
        private static byte[] MeterUsbSecondTempBuffer;

        /// <summary>
        /// One static slot for each of the eight USB client connections, all starting null; being
        /// static, a second instance of this class would see and replace the same clients rather
        /// than get its own.
        /// </summary>
        public static SurfaceUsbClient UsbCDC6424LayerClientThread = null;
        public static SurfaceUsbClient UsbCDC6424LeftFaderClientThread = null;
        public static SurfaceUsbClient UsbCDC6424RightFaderClientThread = null;
        public static SurfaceUsbClient UsbCDC6424ControlClientThread = null;
        public static SurfaceUsbClient UsbMasterFaderClientThread = null;
        public static SurfaceUsbClient UsbUserLayerLeftClientThread = null;
        public static SurfaceUsbClient UsbUserLayerRightClientThread = null;
        public static SurfaceUsbClient Usb_PDB_SlaveClientThread = null;

        /// <summary>
        /// Static int that starts at 0 and is shared by every instance.
        /// </summary>
        public static int NumberOfVerticalBussesInScroll;

        /// <summary>
        /// Public references to surface control objects; none is created here, so each is null
        /// until assigned and readers must allow for that.
        /// </summary>
        public MasterFaderObj MasterFaderObject;
        public UserDefsButtonsObj LeftUserDefsObject;
        public UserDefsButtonsObj RightUserDefsObject;
        /// <summary>
        /// Three OLED display objects of the same HozOledDisplay16 type, one per field, each null
        /// until assigned.
        /// </summary>
        public HozOledDisplay16 InputLayerOledDisplay;
        public HozOledDisplay16 MasterfaderOledDisplay;
        public HozOledDisplay16 UserOledDisplay;

        /// <summary>
        /// Fully qualified because both System.Timers and System.Threading are imported and each
        /// defines a Timer class, so a bare Timer would not compile as ambiguous. A
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless SynchronizingObject is
        /// set, so an Elapsed handler does not run on the WPF UI thread.
        /// </summary>
        private static System.Timers.Timer LeftFaderBuffertimer;
        private static System.Timers.Timer RightFaderBuffertimer;
        private static System.Timers.Timer MasterFaderBuffertimer;
        private static System.Timers.Timer UserLayerLeftBuffertimer;
        private static System.Timers.Timer UserLayerRightBuffertimer;

        /// <summary>
        /// Plain static byte arrays with no locking of their own; code that fills them on one
        /// thread while another reads them has to coordinate access itself.
        /// </summary>
        private static byte[] LeftFaderBuffer;
        private static byte[] RightFaderBuffer;
        private static byte[] MasterFaderBuffer;
        /// <summary>
        /// ConcurrentDictionary makes adding, reading and replacing entries by ulong key safe
        /// across threads, but the byte arrays held as values are not protected, so changing an
        /// array in place after storing it is not synchronised.
        /// </summary>
        private static ConcurrentDictionary<ulong, byte[]> LeftFaderOledBuffer;
        private static ConcurrentDictionary<ulong, byte[]> RightFaderOledBuffer;
        private static ConcurrentDictionary<ulong, byte[]> MasterFaderOledBuffer;

        /// <summary>
        /// Same split as the fader buffers: plain arrays for raw data and concurrent dictionaries
        /// keyed by ulong for OLED data, one pair for each side.
        /// </summary>
        private static byte[] UserLayerLeftBuffer;
        private static byte[] UserLayerRightBuffer;
        private static ConcurrentDictionary<ulong, byte[]> UserLayerLeftOledBuffer;
        private static ConcurrentDictionary<ulong, byte[]> UserLayerRightOledBuffer;

        /// <summary>
        /// Const, so 270 is fixed at compile time and can be used in the instance initializer
        /// below.
        /// </summary>
        private const int busextendedwndtop = 270; // allow a space for title bar and window edging
        /// <summary>
        /// Computed once for each instance when it is constructed, from the constant plus half the
        /// encoder height read at that moment; for a height of 60 it gives 270 + 0.5 * 60 = 300.
        /// Later changes to rBottomEncoder.Height do not update this field.
        /// </summary>
        private double busextendedwndtopm = (busextendedwndtop + (.5 * vsSharedSurfaceResources.rBottomEncoder.Height)); // allow for half the height of the emcoders e.g. Lhz channel pro >

        /// <summary>
        /// These five public lists are created empty with the instance, so they are not null after
        /// construction; List&lt;T&gt; has no locking, so a list must not be changed on one thread
        /// while another enumerates it.
        /// </summary>
        public List<InputChannelCtrlObj> CustomInputCtrls = new List<InputChannelCtrlObj>();
        public List<OutputChannelCtrlObj> CustomOutputCtrls = new List<OutputChannelCtrlObj>();
        /// <summary>
        /// The fully qualified type name is the same class as the imported InputChannelCtrlObjBus
        /// on the left.
        /// </summary>
        public List<InputChannelCtrlObjBus> CustomBusCtrls = new List<Galritra.Objects.InputChannelCtrlObjBus>();
        public List<OutputChannelCtrlObjBus> CustomMatrixCtrls = new List<OutputChannelCtrlObjBus>();
        public List<VCADisplayObj> CustomVCACtrls = new List<VCADisplayObj>();

        /// <summary>
        /// Typed by BaseObject rather than by a single control type; created empty with the
        /// instance.
        /// </summary>
        private List<BaseObject> CustomStripsinMap = new List<BaseObject>();

        /// <summary>
        /// Static readonly, so this process-local Mutex is shared by all instances and cannot be
        /// replaced. A Mutex is owned by the thread that acquires it and must be released by that
        /// same thread, or ReleaseMutex throws; a thread may acquire it again recursively but must
        /// release it once per acquisition.
        /// </summary>
        public static readonly Mutex CustomLayerMutexMS = new Mutex();        // For surface
        /// <summary>
        /// A separate Mutex from the surface one, so holding one does not block a thread waiting on
        /// the other; code that takes both has to take them in the same order every time to avoid
        /// deadlock.
        /// </summary>
        public static readonly Mutex CustomLayerMutexMeters = new Mutex();
        /// <summary>
        /// No access modifier, so these lists are private by default; they are created empty and
        /// are distinct list objects from the public Custom*Ctrls lists above.
        /// </summary>
        List<InputChannelCtrlObj> CustomChannelObjects = new List<InputChannelCtrlObj>();
        List<InputChannelCtrlObjBus> CustomChannelBusObjects = new List<InputChannelCtrlObjBus>();
        List<OutputChannelCtrlObj> CustomOutputObjects = new List<OutputChannelCtrlObj>();
        List<OutputChannelCtrlObjBus> CustomOutputMatrixObjects = new List<OutputChannelCtrlObjBus>();
        List<VCADisplayObj> CustomVCAObjects = new List<VCADisplayObj>();

        /// <summary>
        /// Starts false with each new instance.
        /// </summary>
        public bool CustomassignmentsMade;

        /// <summary>
        /// Static and shared, unlike the per-instance LocalmeterMods further down; both start at 0.
        /// </summary>
        public static int meterMods = 0;

        /// <summary>
        /// Static output buffer, null until assigned.
        /// </summary>
        public static byte[] MeterUsbOutputBuffer;
       
        /// <summary>
        /// Per-instance byte arrays for decoded meter values, each null until allocated.
        /// </summary>
        public byte[] DecodedCompMeterData;
        public byte[] DecodedPreInputMeterDataA;
        public byte[] DecodedPreInputMeterDataB;
        public byte[] DecodedPostInputMeterData;
        public byte[] DecodedGateMeterData;

        /// <summary>
        /// State-variable handles for meter brightness and a block of meter data.
        /// </summary>
        public StateVarsPercentage MetersBrightness;
        public StateVarsBlock Meterdata;
        

        /// <summary>
        /// Six meter-mode switch handles, null until assigned.
        /// </summary>
        public StateVarsSwitch MeterModesSv;
        public StateVarsSwitch MeterModesRSv;
        public StateVarsSwitch MeterModesBSv;
        public StateVarsSwitch MeterModesBRSv;
        public StateVarsSwitch MeterModesBusFollowLeftSv;
        public StateVarsSwitch MeterModesBusFollowRightSv;

        /// <summary>
        /// Eleven raw meter blocks plus RawMeterBlock_All, all per instance and unallocated here.
        /// </summary>
        public byte[] RawMeterBlockInputA;
        public byte[] RawMeterBlockInputB;
        public byte[] RawMeterBlockInputC;
        public byte[] RawMeterBlockInputComp;
        public byte[] RawMeterBlockInputD;
        public byte[] RawMeterBlockInputGateState;
        public byte[] RawMeterBlockLCR;
        public byte[] RawMeterBlockMonitors;
        public byte[] RawMeterBlockOutputA;
        public byte[] RawMeterBlockOutputB;
        public byte[] RawMeterBlockOutputComp;
        public byte[] RawMeterBlock_All;
        /// <summary>
        /// Static, unlike the raw blocks above, so one copy buffer is shared by all instances.
        /// </summary>
        private static byte[] MeterdataCopy;

        //-------------------------
        private ushort LocalCurrentControllerStripIndex = 0;
        //-------------------------


        private bool localInputLayerActive;
        /// <summary>
        /// Instance counterpart of the static meterMods; defaults to 0.
        /// </summary>
        private int LocalmeterMods;

        // Local for compressor.
        private sbyte RawLeftComp;
        /// <summary>
        /// sbyte holds -128 to 127, so values outside that range need an explicit cast, which wraps
        /// in an unchecked context.
        /// </summary>
        private sbyte RawRightComp;
        private sbyte RawLeftRgComp;
        private sbyte RawRightRgComp;

        /// <summary>
        /// A new HiResTimer is created for every instance when it is constructed.
        /// </summary>
        private GalritraClassLib.Objects.HiResTimer timer = new GalritraClassLib.Objects.HiResTimer();

        /// <summary>
        /// Static plain bool with no volatile or lock, so a write on one thread is not guaranteed
        /// to be seen at once by another.
        /// </summary>
        private static bool InMeters = false;

        //-------------------------------------------------------------------

        private int testChannel;

        // Master 'partition' lock
        public object DispatcherLock;

        /// <summary>
        /// A DispatcherTimer raises Tick on the thread of the Dispatcher it belongs to, so it has
        /// to be created on the UI thread for Tick handlers to touch WPF objects directly.
        /// </summary>
        public DispatcherTimer WindowCreateTimer;
        /// <summary>
        /// Private test server reference, null until assigned.
        /// </summary>
        private TestServer SurfaceTestServer;
        /// <summary>
        /// Readonly keeps the lock object fixed, so every lock on syncLock synchronises on the same
        /// instance.
        /// </summary>
        public readonly object syncLock = new object();    // for exclusive console access.

        // Screen Offset Handling Params
        int _ScreenOffsett = 0;

        // Left Screen Offset Switch to Group (Standard presults, Extended Wnds, Vca stepper move)
        private StateVarsSwitch LeftScreenOffsettSv;

        // Right Screen Offset Switch to Group (Standard presults, Extended Wnds, Vca stepper move)
        private StateVarsSwitch RightScreenOffsettSv;

        //-------------------
        private List<Libitem> SavedCustomLayer = null;
        //------------------------------------------------

        // speed up layer display by caching XML layer file lists
        // (note this caching will be disabled if cue 1 is ever loaded!!)
        public List<XDocument> CachedLayerFileList = null;
        /// <summary>
        /// Created empty with each instance; ObservableCollection raises CollectionChanged on
        /// whichever thread makes the change.
        /// </summary>
        private ObservableCollection<Image> leftFaderOLEDImages = new ObservableCollection<Image>();
        // Active Cards Rack 1 & 2 Eng required on Surface side only in both Input and Output Cards
        public BaseObject.eLocal_I_O_RackCardNames[] ActiveInputCards = new Galritra.Objects.BaseObject.eLocal_I_O_RackCardNames[(int)BaseObject.eAudioRackNumber.k_Card_Max];
        public BaseObject.eLocal_I_O_RackCardNames[] ActiveOutputCards = new Galritra.Objects.BaseObject.eLocal_I_O_RackCardNames[(int)BaseObject.eAudioRackNumber.k_Card_Max];

        // Clear Rack No needed by GUI to fire a RULES ENGINE when a Rack is REMOVED
        public StateVarsSwitch16 ClearRackInputAssignSv;
        public StateVarsSwitch16 ClearRackOutputAssignSv;

        /// <summary>
        /// Block state variable, null until assigned.
        /// </summary>
        public StateVarsBlock AssignSocketRangeSv;
        //------------------------------------------------------------------------------------

        public List<Libitem> CurrentCustSurface = null;

        //========================
        public bool AllowOutputChannelsBusScrollVertically;
        //========================

        private bool ProcessCustomLayers;

        /// <summary>
        /// Private switch handles for custom layer selection and its status.
        /// </summary>
        private StateVarsSwitch CustomLayerSwitchtSv;
        private StateVarsSwitch CustomLayerSwitchStatusSv;

        /// <summary>
        /// Public block handle for the current strip index.
        /// </summary>
        public StateVarsBlock CurrentStripIndexSv;

        ////Input channel layout list
        private StateVarsBlock CustomInputChannelLayoutSv;
        /// <summary>
        /// Default layout block, kept apart from the custom layout block just above it.
        /// </summary>
        private StateVarsBlock DefaultInputChannelLayoutSv;

        /// <summary>
        /// Block handle for the VCA pop-out group.
        /// </summary>
        private StateVarsBlock VcaPopOutgroupSv;


        /// <summary>
        /// Information bar references of three distinct bar types; none is created here.
        /// </summary>
        public InformationBar VcaInfoBar;
        public InformationBar BusInfoBar;
        public MultiBusInfoBar BusBarMultiInfo;
        public DataPopupInfoBar FaderDataPopupInfo;

        
        //------------------------------------------------
        //-----------------------------------------------
        //------------------------------------------
        public StateVarsSwitch LeftSurfaceRunningSv;
        /// <summary>
        /// Switch handles, one per user option, all null until assigned.
        /// </summary>
        public StateVarsSwitch ConsoleRestartSv;
        public StateVarsSwitch UserOption_BusHightLights;
        public StateVarsSwitch UserOption_FocusHightLights;
        public StateVarsSwitch UserOption_BusFocus_On_and_Up;
        public StateVarsSwitch UserOption_MonitorFollow;
        public StateVarsSwitch UserOption_SurfaceLink;
        public StateVarsSwitch UserOption_Monitor_Solo_select;
        public StateVarsSwitch UserOption_VcaPopOut_RightOnScreen;
        public StateVarsSwitch UserOption_VCAColourSv;
        public StateVarsSwitch UserOption_FaderDisplaySv;
        public StateVarsSwitch UserOption_GoToSV;
       

        /// <summary>
        /// One scroll-lock switch for each side.
        /// </summary>
        public StateVarsSwitch ScrollLockforLeftSv;
        public StateVarsSwitch ScrollLockforRightSv;

        ////// AssignMentSet Updated  Status
        public StateVarsByte AssignMentSet_Status;

        ////// Automation Recall Start and End
        public StateVarsSwitch Start_Of_AutoMationRecall;
        public StateVarsSwitch End_Of_AutoMationRecall;
        //-------------------
        ////// VCA folder Start and End Recall
        public StateVarsSwitch Start_Of_VCA_Recall;
        public StateVarsSwitch End_Of_VCA_Recall;

        ////// DG folder Start and End Recalls
        public StateVarsSwitch Start_Of_DG_Recall;
        public StateVarsSwitch End_Of_DG_Recall;

        ////// Output extended window secondary flag
        public StateVarsByte OutPutExtWindow;


        //--------------------------------Multibus Controls
        public static string[] BusNamesArr;

        /// <summary>
        /// Selected bus name, switch and routing block handles.
        /// </summary>
        public StateVarsString Selected_Bus_Name;
        public StateVarsSwitch Selected_Bus;
        public StateVarsBlock Selected_Bus_Routed;

        /// <summary>
        /// Four multi-bus switch handles.
        /// </summary>
        public StateVarsSwitch MultiBusCopyFromMain;
        public StateVarsSwitch MultiBusCopyFromBus;
        public StateVarsSwitch MultiBusPaste;
        public StateVarsSwitch MultiBusSoloFollow;


        /// <summary>
        /// Source and destination handles use StateVarsSwitch16, as do the two name fields below.
        /// </summary>
        public StateVarsSwitch16 MultiBusCopySource;
        public StateVarsSwitch16 MultiBusCopyDest;

        public StateVarsSwitch16 MultiBusCopySourceName;
        public StateVarsSwitch16 MultiBusCopyDestName;
        
        /// <summary>
        /// Fully qualified, though Galritra.Objects is imported, so StateVarsSwitch alone would
        /// name the same type.
        /// </summary>
        public Galritra.Objects.StateVarsSwitch LeftVcaPopoutGroupSv;
        public Galritra.Objects.StateVarsSwitch RightVcaPopoutGroupSv;
        public Galritra.Objects.StateVarsSwitch ShowCentralWindowsSv;

        /// <summary>
        /// Private arrays of string state variables; the arrays themselves are null until
        /// allocated.
        /// </summary>
        private StateVarsString[] LocalIO_OutputNames;
        private StateVarsString[] IO_RackOutputNames;
        private StateVarsString[] IO_RackInputNames;

        
        /// <summary>
        /// Extended bus windows of two window types, one of each for the left and the right side.
        /// </summary>
        public BusExtendedWnd busextendwnd_left;
        public BusExtendedWnd busextendwnd_right;
        public BusExtendedWndOutput matrixextendwnd_left;
        public BusExtendedWndOutput matrixextendwnd_right;

        /// <summary>
        /// Bus objects for each side in input and output form.
        /// </summary>
        public BusObj BusLeft;
        public BusObjOutput BusLeftOutput;
        
        public BusObj BusRight;
        public BusObjOutput BusRightOutput;

        public Galritra.Objects.StateVarsString ch1Name;

        public Galritra.Objects.StateVarsGain Compressor_GainReduction;
        public Galritra.Objects.StateVarsSwitch Compressor_InOut;
        /// <summary>
        /// ushort, so the handle ranges from 0 to 65535; INT_NotSubscribed below equals that upper
        /// limit.
        /// </summary>
        public ushort currentHandle;

        public DynamicsObj Dynamics;
        public DynamicsObjOutput DynamicsOutput;
        public GraphicEQObj GraphicEqObject;
        public FollowGEQObj FollowGEQobj;
        public SettingsLibCtlObj SettingsLibObj;

        public EQSectionWindow EQSectionDisplay;

        public StateVarsBlock Gate_GateState;
        public StateVarsSwitch Gate_InOut;
        public Galritra.Objects.InputGainObj InputGainLeft;
        public Galritra.Objects.InputGainObj InputGainRight;
        public Galritra.Objects.VCADisplayObj vcadisplayObj;

        /// <summary>
        /// Window references, each null until assigned.
        /// </summary>
        public InputGainExtendedWnd inputgainwnd_left;
        public VCADisplayWnd vcaDisplayWnd;
        public SelectionFrameWnd cpwnd;
        public CueRippleSelectionFrameWnd CueRippleParamsWnd;
        public SelectionFrameWnd RecallSafeWnd;


        /// <summary>
        /// Setup windows are held next to their matching setup objects.
        /// </summary>
        public ChannelsSetupWndIW channelsSetupWndMain;
        public ChannelsSetupObjIW channelsSetup;
        public BusesSetupWndIW busesSetupWndMain;
        public BusesSetupObjIW busesSetup;

        public VcaSetupWindowIW vcaSetupWndMain;
        public AssignVCAObjIW vcaSetup;



        /// <summary>
        /// Four SwapWindow references: two plain and two custom.
        /// </summary>
        public SwapWindow bottomswapwnd;
        public SwapWindow topswapwnd;
        public SwapWindow bottomswapwndCustom;
        public SwapWindow topswapwndCustom;

        public GraphicEQExtendedWnd GEQExtendedWnd;
        public InputGainExtendedWnd inputgainwnd_right;

        public DynamicsExtended dynext;
        public DynamicsExtendedOutput dynextoutput;

        public BusPanControlObj BusPanControllerObject;
        public BusInputTrimObj inputTrimObjLeft;
        public BusInputTrimObj inputTrimObjRight;

        /// <summary>
        /// Control-object arrays, null until allocated; indexing one before that throws
        /// NullReferenceException.
        /// </summary>
        public InputChannelCtrlObj[] IpCtlObjArray;

        public InputOutputMappingObj I_O_MappingObj;

        public LayerControllerObj LayerController;

        public InputFaderCtrlObj[] InputFaderControlArray;

        public AssignControllerObj AssignController;

        public VerticalLeftEncoderCtrlObj LeftEncoderCtrl;

        public LowerEncoderCtrlObj LowerEncoderCtrl;
        public OutputPanExtendedWnd Outputpanwnd;
        public LeftRightPanExtendedWnd InputPanWnd;

        public SocketRemapperObj SocketRemapper;

        public SocketAssignObj SocketAssignController;

        //==========================================
        public SingleFxUnitSurfaceObj SingleFXUnit;
        /// <summary>
        /// Three FX surface objects alongside the single FX unit declared just above.
        /// </summary>
        public SingleFxDelaySurfaceObj SingleFXDelay;
        public SingleFxReverbSurfaceObj SingleFXReverb;
        public SingleFxModulationSurfaceObj SingleFXModulation;
        public FxUnitExtendedWnd FxExtendedWnd;
        //============================================

        public Dictionary<int, StateVarsSwitch> MapBusOffsetToBusLeftMode;
        /// <summary>
        /// Dictionaries keyed by int, null until created; once built, Add with an existing key
        /// throws ArgumentException and the indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        public Dictionary<int, StateVarsSwitch> MapBusOffsetToBusRightMode;
        public Dictionary<int, StateVarsSwitch> MapBusOffsetToStereoValue;
        public Dictionary<int, StateVarsString> MapIndexName;

        public StateVarsBlock OverloadsSv;

        /// <summary>
        /// Rack presence switches; Rack1Present and Rack2Present further down hold enum values
        /// rather than state-variable handles.
        /// </summary>
        public StateVarsSwitch Rack1PresentSv;
        public StateVarsSwitch Rack2PresentSv;
        public StateVarsSwitch HeadAmpConsoleModeSv;
        public StateVarsSwitch ConsoleModeSv;
        /// <summary>
        /// Private handles, unlike the public rack and mode switches just above.
        /// </summary>
        private StateVarsSwitch16 MicAutoNullSv;
        private StateVarsSwitch MicTrackingSv;

        private StateVarsSwitch ProcessWavesSv;
        private StateVarsSwitch SelectCueRippleChannels_Sv;
        public StateVarsSwitch MutegrpSetupMode;
        //----------------------------------------
        //----------------------------------------
        //----------------------------------------
        

        public bool GoToUsed;

        /// <summary>
        /// Window references, null until assigned.
        /// </summary>
        public DebugWindow MyDebugWindows;
        public MainWindow MyMainWindows;
        public MultiChannelView MyMultiChannelWindow;

        /// <summary>
        /// Output counterpart of IpCtlObjArray, also null until allocated.
        /// </summary>
        public OutputChannelCtrlObj[] OpCtlObjArray;

        public OutputPanObj outputPanObj;
        public OutputTrimExtendedWnd outputtrimwnd_left;
        public OutputTrimExtendedWnd outputtrimwnd_right;

        public OutputOutputMappingObj O_O_MappingObj;

        public PanLeftRightObj PanLeftRight;

        public VerticalRightEncoderCtrlObj RightEncoderCtrl;

        /// <summary>
        /// Two references of the same EncoderCtrlObj type.
        /// </summary>
        public EncoderCtrlObj MicGainEncoders;
        public EncoderCtrlObj PanEncoders;

        /// <summary>
        /// Eight Task fields; each defaults to null, so awaiting or waiting on one that was never
        /// assigned throws NullReferenceException.
        /// </summary>
        public Task ScrollTaskA;
        public Task ScrollTaskB;
        public Task ScrollTaskC;
        public Task ScrollTaskD;
        public Task ScrollTaskE;
        public Task ScrollTaskF;
        public Task ScrollTaskG;
        public Task ScrollTask;


        /// <summary>
        /// Two references of the same SingleEqObj type.
        /// </summary>
        public SingleEqObj SingleEq;
        public SingleEqObj SingleEqOutput;


        /// <summary>
        /// SvFunctionMap and SvMap share the SurfaceDeviceIDs enum as their key type, one holding
        /// CommandHandler values and the other StateVars; both are null until created.
        /// </summary>
        public Dictionary<Galritra.Objects.StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs, CommandHandler> SvFunctionMap;
        public Dictionary<Galritra.Objects.StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs, Galritra.Objects.StateVars> SvMap;
        //-------------
        public Dictionary<Galritra.Objects.StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs, int> SvMapBusControlIndex;
        public Dictionary<Galritra.Objects.StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs, bool> SvMapBusControlLeftBool;

        public StateVarsPercentage SurfaceBrightness;

        public UpperEncoderCtrlObj UpperEncoderCtrl;

        public StateVarsSwitch VcaSetupMode;
        public StateVarsSwitch FXSetupScreenSv;
        /// <summary>
        /// Values are typed Object, so anything read from this map must be cast to its window type
        /// before use.
        /// </summary>
        public Dictionary<Galritra.Objects.StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs, Object> WindObjMap;

        /// <summary>
        /// Fields with no access modifier are private; these bus names and control-mode switches
        /// are null until assigned.
        /// </summary>
        StateVarsString BusCMixLeftBusName;
        StateVarsSwitch BusCMix_LeftControlMode;
        StateVarsSwitch BusCSMix_WidthControl;
        StateVarsString BusListenLeftBusName;
        StateVarsString BusListenRightBusName;
        StateVarsSwitch BusListen_LeftControlMode;
        StateVarsSwitch BusListen_RightControlMode;
        StateVarsSwitch BusListen_WidthControl;
        StateVarsString BusLMixLeftBusName;
        StateVarsSwitch BusLMix_LeftControlMode;
        StateVarsSwitch BusLRMix_WidthControl;
        StateVarsString BusRMixRightBusName;

        StateVarsSwitch BusRMix_RightControlMode;
        /// <summary>
        /// Sixteen separate VCA block fields, Vca1Block to Vca16Block.
        /// </summary>
        StateVarsBlock Vca1Block;
        StateVarsBlock Vca2Block;
        StateVarsBlock Vca3Block;
        StateVarsBlock Vca4Block;
        StateVarsBlock Vca5Block;
        StateVarsBlock Vca6Block;
        StateVarsBlock Vca7Block;
        StateVarsBlock Vca8Block;
        StateVarsBlock Vca9Block;
        StateVarsBlock Vca10Block;
        StateVarsBlock Vca11Block;
        StateVarsBlock Vca12Block;
        StateVarsBlock Vca13Block;
        StateVarsBlock Vca14Block;
        StateVarsBlock Vca15Block;
        StateVarsBlock Vca16Block;
        /// <summary>
        /// readonly fixes only the array reference, which can be set only in an initializer or
        /// constructor; the slots inside can still be replaced, and with no initializer here it
        /// stays null unless a constructor assigns it.
        /// </summary>
        public readonly StateVarsBlock[] VcaDataBlock;

        /// <summary>
        /// Sixteen VCA name handles.
        /// </summary>
        StateVarsString VcaSetupNameSv1;
        StateVarsString VcaSetupNameSv2;
        StateVarsString VcaSetupNameSv3;
        StateVarsString VcaSetupNameSv4;
        StateVarsString VcaSetupNameSv5;
        StateVarsString VcaSetupNameSv6;
        StateVarsString VcaSetupNameSv7;
        StateVarsString VcaSetupNameSv8;
        StateVarsString VcaSetupNameSv9;
        StateVarsString VcaSetupNameSv10;
        StateVarsString VcaSetupNameSv11;
        StateVarsString VcaSetupNameSv12;
        StateVarsString VcaSetupNameSv13;
        StateVarsString VcaSetupNameSv14;
        StateVarsString VcaSetupNameSv15;
        StateVarsString VcaSetupNameSv16;
        /// <summary>
        /// Not readonly, unlike VcaDataBlock, so the whole array reference can be swapped later.
        /// </summary>
        StateVarsString[] VcaNameBlock;
        /// <summary>
        /// Sixteen delay-group time handles, lettered A to P.
        /// </summary>
        StateVarsTime DelayGroup_A_Time;
        StateVarsTime DelayGroup_B_Time;
        StateVarsTime DelayGroup_C_Time;
        StateVarsTime DelayGroup_D_Time;
        StateVarsTime DelayGroup_E_Time;
        StateVarsTime DelayGroup_F_Time;
        StateVarsTime DelayGroup_G_Time;
        StateVarsTime DelayGroup_H_Time;
        StateVarsTime DelayGroup_I_Time;
        StateVarsTime DelayGroup_J_Time;
        StateVarsTime DelayGroup_K_Time;
        StateVarsTime DelayGroup_L_Time;
        StateVarsTime DelayGroup_M_Time;
        StateVarsTime DelayGroup_N_Time;
        StateVarsTime DelayGroup_O_Time;
        StateVarsTime DelayGroup_P_Time;
        /// <summary>
        /// Sixteen delay-group name handles, lettered A to P to match the time fields.
        /// </summary>
        StateVarsString DelayGroup_A_Name;
        StateVarsString DelayGroup_B_Name;
        StateVarsString DelayGroup_C_Name;
        StateVarsString DelayGroup_D_Name;
        StateVarsString DelayGroup_E_Name;
        StateVarsString DelayGroup_F_Name;
        StateVarsString DelayGroup_G_Name;
        StateVarsString DelayGroup_H_Name;
        StateVarsString DelayGroup_I_Name;
        StateVarsString DelayGroup_J_Name;
        StateVarsString DelayGroup_K_Name;
        StateVarsString DelayGroup_L_Name;
        StateVarsString DelayGroup_M_Name;
        StateVarsString DelayGroup_N_Name;
        StateVarsString DelayGroup_O_Name;
        StateVarsString DelayGroup_P_Name;

        /// <summary>
        /// Two channel-mode block handles.
        /// </summary>
        StateVarsBlock ChannelModeBlockDataEvent;
        StateVarsBlock ChannelModeBlockDataStatus;

        /// <summary>
        /// Private AssignmentSet references.
        /// </summary>
        private AssignmentSet AssChannelIpBuses;
        private AssignmentSet MeterAssignment;


        /// <summary>
        /// readonly with no initializer, so each of these switches can be set only in a constructor
        /// and is null otherwise; once set, the field cannot point at another object.
        /// </summary>
        private readonly StateVarsSwitch AudioRack_1_typeSv;       // For data events
        private readonly StateVarsSwitch AudioRack_2_typeSv;       // For data events
        private readonly StateVarsSwitch AudioRack_FX_typeSv;      // For data events
        private readonly StateVarsSwitch AudioRack_Local_typeSv;   // For data events
        private readonly StateVarsSwitch AudioRack_Waves_typeSv;   // For data events

        /// <summary>
        /// Eight readonly input extension switches, numbered 1 to 8, under the same readonly rule
        /// as the rack type switches.
        /// </summary>
        private readonly StateVarsSwitch ExtensionRackIn_1;        // Only used for data events
        private readonly StateVarsSwitch ExtensionRackIn_2;        // Only used for data events
        private readonly StateVarsSwitch ExtensionRackIn_3;        // Only used for data events
        private readonly StateVarsSwitch ExtensionRackIn_4;        // Only used for data events
        private readonly StateVarsSwitch ExtensionRackIn_5;        // Only used for data events
        private readonly StateVarsSwitch ExtensionRackIn_6;        // Only used for data events
        private readonly StateVarsSwitch ExtensionRackIn_7;        // Only used for data events
        private readonly StateVarsSwitch ExtensionRackIn_8;        // Only used for data events

        /// <summary>
        /// Eight output extension switches, declared the same way as the input set.
        /// </summary>
        private readonly StateVarsSwitch ExtensionRackOut_1;       // Only used for data events
        private readonly StateVarsSwitch ExtensionRackOut_2;       // Only used for data events
        private readonly StateVarsSwitch ExtensionRackOut_3;       // Only used for data events
        private readonly StateVarsSwitch ExtensionRackOut_4;       // Only used for data events
        private readonly StateVarsSwitch ExtensionRackOut_5;       // Only used for data events
        private readonly StateVarsSwitch ExtensionRackOut_6;       // Only used for data events
        private readonly StateVarsSwitch ExtensionRackOut_7;       // Only used for data events
        private readonly StateVarsSwitch ExtensionRackOut_8;       // Only used for data events


        //-------------------------

        public StateVarsSwitch RenameChannelWndCall;               // For data events
        /// <summary>
        /// Public and not readonly, unlike the rack switches, so code outside the class can replace
        /// these references.
        /// </summary>
        public StateVarsSwitch RenameBusWndCall;                   // For data events
        public StateVarsSwitch WndTopDisplay;                      // For data events
        public StateVarsSwitch VCAWndCall;                          // For data events




        //---------------------------
       
        private int m_ChannelScrollLeftCounter = 0;
        /// <summary>
        /// int counters start at 0; in the default unchecked context they wrap to negative past
        /// int.MaxValue rather than throw.
        /// </summary>
        private int m_ChannelScrollRightCounter = 0;
        private int m_ChannelLayerCounter = 0;


        /// <summary>
        /// ushort counters start at 0; an increment past 65535 in an unchecked context wraps to 0.
        /// </summary>
        private ushort OpStartupCounter = 0;
        private ushort StartupCounter = 0;

        /// <summary>
        /// Thread reference, null until a thread is created and assigned.
        /// </summary>
        private Thread StartupThread;
        private AssignmentSet setAsg;

        /// <summary>
        /// Slot for a saved channel-mode block, null until assigned.
        /// </summary>
        private byte[] SavedChannelModeBlock;

        /// <summary>
        /// Constants are fixed at compile time and copied into each place that uses them.
        /// </summary>
        private const int INT_DefaultBrightness = 50;
        private const int INT_defaultgain = 50;
        private const string STR_Drums = "Drums";
        private const string STR_AudioRackInitialising = "Virtual Audio initialising";
        private const int INT_MaxMetersBrightness = 679;              // Change this to fix brightness after PDB VCAs removed
        private const int INT_MaxSurfaceBrightness = 679;             // Change this to fix brightness after PDB VCAs removed
        private const int INT_MuteSetupLeftMargin = 40;
        /// <summary>
        /// 65535 is ushort.MaxValue, the top of the range of the ushort handle field above.
        /// </summary>
        private const int INT_NotSubscribed = 65535;
        private const int INT_RawMeterBlockDefault = 129;
        private const int INT_VCASetupLeftMargin = 40;
        /// <summary>
        /// Both strings have the form of file-search wildcard patterns.
        /// </summary>
        private const string STR_AllFiles = "*.*";
        private const string STR_Askerisk = "*";
        private const string STR_BusesSetup = "BusesSetup";
        private const string STR_ChannelsSetup = "ChannelsSetup";
        private const string STR_AssignVCA = "AssignVCA";
        private const string STR_AutomationAssignments = "Automation Assignments";
        private const string STR_AutomationCtrl = "AutomationCtrl";
        private const string STR_BusAssignments = "Bus Assignments";
        private const string STR_BusA_LMode = "BusA_LMode";
        private const string STR_BusA_RMode = "BusA_RMode";
        private const string STR_BusA_Stereo = "BusA_Stereo";
        private const string STR_BusB_LMode = "BusB_LMode";
        private const string STR_BusB_RMode = "BusB_RMode";
        private const string STR_BusB_Stereo = "BusB_Stereo";
        private const string STR_BusC_LMode = "BusC_LMode";
        private const string STR_BusC_RMode = "BusC_RMode";
        private const string STR_BusC_Stereo = "BusC_Stereo";
        private const string STR_CannotImportShowFile = "Cannot Import Show File!";
        private const string STR_CentreSurface = "CentreSurface";
        private const string STR_Comma = ",";
        private const string STR_CouldNotCreateProject = "Could not create project!";
        private const string STR_CreateProject = "Create Project";
        private const string STR_CueCtrl = "CueCtrl";
        private const string STR_CurrentProjectName = "CurrentProjectName";
        private const string STR_DeleteProject = "Delete Project";
        private const string STR_DELETING = "D e l e t i n g . . .";
        private const string STR_DUPLICATING = "D u p l i c a t i n g . . .";
        private const string STR_ExportingProject = "E x p o r t i n g   P r o j e c t . . .";
        private const string STR_ExportingShow = "E x p o r t i n g   S h o w . . .";
        private const string STR_File = "File";
        private const string STR_Folder = "Folder";
        /// <summary>
        /// Composite format with two placeholders and a trailing slash: String.Format(STR_Format,
        /// "Shows", "A") gives "ShowsA/", with no separator between the two arguments.
        /// </summary>
        private const string STR_Format = "{0}{1}/";
        private const string STR_GPIOCtrl = "GPIOCtrl";
        private const string STR_ImportingShow = "I m p o r t i n g   S h o w . . .";
        private const string STR_ImportingProject = "I m p o r t i n g   P r o j e c t . . .";
        private const string STR_Key = "Key";
        /// <summary>
        /// Three keyboard-entry file names, all ending with the same .xml extension as STR_Xml.
        /// </summary>
        private const string STR_KeyBoardEntryxml = "KeyBoardEntry.xml";
        private const string STR_BusesKeyBoardEntryxml = "BusesKeyBoardEntry.xml";
        private const string STR_ChannelsKeyBoardEntryxml = "ChannelsKeyBoardEntry.xml";
        private const string STR_KeyboardSource = "KeyboardSource";
        private const string STR_KeyEntry = "KeyEntry";
        private const string STR_KeyNameList = "KeyNameList";
        private const string STR_MonitorCtrl = "MonitorCtrl";
        private const string STR_MuteAssignments = "Mute Assignments";
        private const string STR_MuteGrpCtrl = "MuteGrpCtrl";
        private const string STR_Name = "Name";
        private const string STR_NewProjectName = "NewProjectName";
        private const string STR_NewShow = "New Show";
        private const string STR_NewTmp = "NewTmp";
        private const string STR_OldTmp = "OldTmp";
        private const string STR_Path = "Path";
        private const string STR_Percussion = "Percussion";
        private const string STR_ProjectAlreadyExists = "Project already exists!";
        private const string STR_ProjectName = "ProjectName";
        private const string STR_Sample = "Sample";
        private const string STR_ShowActivate = "ShowActivate";
        /// <summary>
        /// Two placeholders: {0} follows the letter V and {1} follows "Timestamp ", so formatting
        /// with 3 and a time string puts "3" after V and the time at the end.
        /// </summary>
        private const string STR_ShowFileComment = "V{0} GalritraCDCEight: Timestamp {1}";
        private const string STR_ShowName = "ShowName";
        private const string STR_SorryButTheProjectCouldNotBeDeleted = "Sorry, but the project could not be deleted!";
        private const string STR_SorryCannotDeleteAProjectThatContainsShows = "Sorry, cannot delete a project with shows!";
        private const string STR_SurfaceStartupThread = "Surface Startup Thread";
        private const string STR_SystemAssignments = "System Assignments";
        private const string STR_SystemCtrl = "SystemCtrl";
        private const string STR_Text = "Text";
        private const string STR_TmpNew = "TmpNew";
        private const string STR_TmpOld = "TmpOld";
        private const string STR_Type = "Type";
        private const string STR_USBKey = "USBKey";
        private const string STR_VCAAssignments = "VCA Assignments";
        private const string STR_VcaGrpCtrl = "VcaGrpCtrl";
        private const string STR_VCASetup = "V C A   S E T U P";
        /// <summary>
        /// Includes the leading dot.
        /// </summary>
        private const string STR_Xml = ".xml";

        /// <summary>
        /// Static, so one count is shared by all instances; a plain ++ on it is not atomic between
        /// threads.
        /// </summary>
        private static int FunctionCounter = 0;

        /// <summary>
        /// Static readonly Mutex shared by all instances and separate from the two custom-layer
        /// mutexes; the same thread-ownership rules apply.
        /// </summary>
        private static readonly Mutex HardwareEventFunctionMutex = new Mutex();

        /// <summary>
        /// Static arrays, null until allocated.
        /// </summary>
        private static int[] loggcounter;
        private static byte[] OverloadDataCopy;

        /// <summary>
        /// Enum-typed fields, so they default to the enum value 0 until set.
        /// </summary>
        public BaseObject.eMegCommsRackTypes Rack1Present;
        public BaseObject.eMegCommsRackTypes Rack2Present;

        //---------------------------------
        //---------------------------------
        private bool _CueRippleParameterSelectFlag = false;
        //---------------------------------
        //---------------------------------
        //---------------------------------
        private bool LocalVcaPopOutActive = false;
        /// <summary>
        /// Pop-out flags that start false.
        /// </summary>
        private bool LocalBusPopOutActive = false;
        private bool LocalMultiBusPopOutActive = false;
        private ushort localSlotNumber;
        /// <summary>
        /// Visibility defaults to its value 0, which is Visibility.Visible.
        /// </summary>
        private Visibility localTalkbackVisibilty;

        // LocalStereo Bus Flag
        private bool localStereoBusFlag;
        
        /// <summary>
        /// Two trigger flags, false with each new instance.
        /// </summary>
        private bool triggerMatrixExtendedWndClose_Update;
        private bool triggerMatrixGUI_Update;

        /// <summary>
        /// Public static and writable from anywhere; shared by all instances.
        /// </summary>
        public static int TestCompValue = 0;

        /// <summary>
        /// Static ushort and byte fields shared by all instances; the two pop status bytes start at
        /// 0.
        /// </summary>
        private static ushort savedData;
        private static byte LeftVcaPopStatus = 0;
        private static byte RightVcaPopStatus = 0;
       
    }
}
