/*
 * Holds the state of this part of the partial LayerControllerObj class, a SurfaceObject: the
 * on-screen fader, OLED and switch objects, the state variables that sit beside them, assignment
 * sets, two dispatcher timers, queues and per-layer bookkeeping. No methods appear here, so each
 * field starts at its default (null, zero or false) unless it has an initializer. Only syncLock
 * and the three bus ID tables are set inline, and the readonly fields without an initializer can
 * be assigned only in a constructor of the class. Many switch objects have a state variable of
 * matching name, such as FollowSw and FollowSv, or SelectSwitchArray and SelectSwitchSvArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using static Galritra.Objects.StateVariablesIds;
using GalritraDataLib;
using CDC_Globals;
using Etype_MainSurface;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    public partial class LayerControllerObj : SurfaceObject
    {
        /// <summary>
        /// Arrays such as this stay null until assigned, so indexing one before setup throws
        /// NullReferenceException.
        /// </summary>
        private FaderObj[] faderArray;
        private ColourOled96_96Obj[] OledArray;
        private SolidColorBrush BusTextColour;
        private SolidColorBrush BusBackgroundColour;
        private SolidColorBrush BusColor;
        private SwitchObj FollowSw;
        private SwitchObj GEQSw;
        /// <summary>
        /// Eight switch objects named for 16-wide channel ranges from 1 to 128; each range in the
        /// names starts where the previous one ends, e.g. 17_32 follows 1_16.
        /// </summary>
        private SwitchObj InputLayerSw1_16;
        private SwitchObj InputLayerSw17_32;
        private SwitchObj InputLayerSw33_48;
        private SwitchObj InputLayerSw49_64;
        private SwitchObj InputLayerSw65_80;
        private SwitchObj InputLayerSw81_96;
        private SwitchObj InputLayerSw97_112;
        private SwitchObj InputLayerSw113_128;

        private SwitchObj[] OnSwitchArray;
        /// <summary>
        /// Three switch objects named for 16-wide ranges up to 48, the same count as the entries in
        /// each bus ID table below.
        /// </summary>
        private SwitchObj OutputLayerSw1_16;
        private SwitchObj OutputLayerSw17_32;
        private SwitchObj OutputLayerSw33_48;
        private SwitchObj ScrollLeftSw;
        private SwitchObj ScrollRightSw;
        private SwitchObj[] SelectCopyArray;
        public SwitchObj[] SelectSwitchArray;
        private SwitchObj[] SoloSwitchArray;
        private SwitchObj VcaLayerSw;



        /// <summary>
        /// A two-dimensional byte table, so each element holds 0 to 255; its bounds are fixed when
        /// it is created, not here.
        /// </summary>
        private byte[,] SoloSwitchDriverArray;
        private SwitchObj SwapSw;

        /// <summary>
        /// Kept as fields rather than locals, so a reader or writer opened in one call remains
        /// reachable after that call returns; both types implement IDisposable.
        /// </summary>
        private XmlReader Xmlreader;
        private XmlWriter Xmlwriter;

        private SwitchObj MenuSw;
        private SwitchObj BackSw;
        private SwitchObj CueSw;
        private SwitchObj MuteAllSw;
        private SwitchObj SoloClearSw;
        private SwitchObj TB_OnSw;
        private SwitchObj ShiftSw;
        /// <summary>
        /// A switch state variable held alongside ShiftSw, the switch object of matching name.
        /// </summary>
        private StateVarsSwitch ShiftSv;

        /// <summary>
        /// Two float arrays named for fader levels in dB. NewFaderdBsValues is public, so other
        /// objects can read or write its elements directly, while CurrentFaderdBsValues is private.
        /// </summary>
        private float[] CurrentFaderdBsValues;
        public float[] NewFaderdBsValues;
        private LockScreen FullScreenLock;

        /// <summary>
        /// Three string state variables named for activating, deactivating and updating a layer.
        /// </summary>
        private StateVarsString ActivateSv;
        private StateVarsString DeActivateSv;
        private StateVarsString UpdateLayerSv;


        /// <summary>
        /// Lists start null here; calling Add or Count on either before assignment throws
        /// NullReferenceException.
        /// </summary>
        private List<CustomHardware> CustomHardwareList;
        private List<LayerLibItem.Libitem> CurrentCustomLayer;

        private AssignmentSet InputEqDynAss;
        private AssignmentSet InputTopBottomAss;
        private AssignmentSet InputBusAss;
        private AssignmentSet OutputEqDynAss;
        private AssignmentSet OutputTopBottomAss;
        private AssignmentSet VCAAss;

        /// <summary>
        /// Flags and names recorded for the custom layer; CurrentMainCustomLayer and
        /// PreviousMainCustomLayer are strings and start null.
        /// </summary>
        private bool CustomActiveatStart;
        private bool CustomStarted;
        private string CurrentMainCustomLayer;
        private string PreviousMainCustomLayer;

        private StateVarsSwitch LayershaveChanged;
        /// <summary>
        /// A two-dimensional byte table named for the previous mode; like SoloSwitchDriverArray it
        /// has no size until created.
        /// </summary>
        private byte[,] PreviousMode;

        /// <summary>
        /// readonly fixes only the reference: the timer can still be started, stopped and given a
        /// new interval. As a DispatcherTimer its Tick handler runs on the dispatcher thread that
        /// owns the timer, which is the thread of the WPF controls.
        /// </summary>
        public readonly DispatcherTimer CustomQueueTimer;
        /// <summary>
        /// Static, so one queue is shared by every LayerControllerObj instance.
        /// System.Collections.Queue stores items as object, so readers must cast them, and a plain
        /// Queue does not synchronize its own access.
        /// </summary>
        private static Queue CustomQueue;
        /// <summary>
        /// A plain bool; reads and writes of it are not combined with the queue operations into one
        /// atomic step.
        /// </summary>
        private bool QueueAccess;

        /// <summary>
        /// A second dispatcher timer, private and readonly like CustomQueueTimer; its Tick handler
        /// also runs on the owning dispatcher thread.
        /// </summary>
        private readonly DispatcherTimer FaderDisableTimer;
        /// <summary>
        /// Public, so code outside the class can lock on this same object; only sections that lock
        /// this object exclude each other.
        /// </summary>
        public readonly object syncLock = new object();


        private bool RemoteVcaPopupActive;

        #region Popout Delegates
        /// <summary>
        /// Holds a delegate of type UIUpdate; invoking it while it is still null throws
        /// NullReferenceException.
        /// </summary>
        private UIUpdate UIUpdateDelegate;
        #endregion

        public bool RunningFlag;

        /// <summary>
        /// Dictionary lookups by indexer throw KeyNotFoundException for an absent key, while
        /// TryGetValue returns false instead.
        /// </summary>
        private Dictionary<StateVariableIDs.LayerCtlSvIds, bool> HardwareEnableMap;

        /// <summary>
        /// Public and keyed by ushort rather than by an ID enum, so any ushort value can be used as
        /// a key.
        /// </summary>
        public Dictionary<ushort, CommandHandler> SvFunctionMap;

        /// <summary>
        /// Public flag; the two public channel numbers below start at zero.
        /// </summary>
        public bool ActivateVcaPopOut;
        public ushort VCA_PopoutChannel; //VCA channel assigned to faders and multibus encoders on popup
        public ushort BUS_PopoutChannel; //Bus channel

        // Each layer needs to record which bus was last allocated when the selected layer changes. 
        private ushort BUS_PopoutChannelLayerA;
        private ushort BUS_PopoutChannelLayerB;
        private ushort BUS_PopoutChannelLayerC;
        private ushort BUS_PopoutChannelLayerD;
        /// <summary>
        /// A ushort index stored next to the four per-layer bus channels.
        /// </summary>
        private ushort BUS_PopoutChannelSelectedIndex;
        /// <summary>
        /// Underscore-prefixed private fields; each starts at false or zero.
        /// </summary>
        private bool _VCA_PopoutActive;
        private bool _BUS_PopoutActive;
        private int _FollowGEQProperty;
        private int _FollowBusVCAProperty;
        /// <summary>
        /// Byte array named for cue ripple selected channels; null until assigned.
        /// </summary>
        private byte[] _CueRippleSelectedChannels;
        /// <summary>
        /// SvMap and WindObjMap share one key type. WindObjMap stores values as Object, so each
        /// value must be cast to its concrete type before use.
        /// </summary>
        public Dictionary<StateVariableIDs.LayerCtlSvIds, StateVars> SvMap;
        public Dictionary<StateVariableIDs.LayerCtlSvIds, Object> WindObjMap;
        /// <summary>
        /// Public two-dimensional float table, also null until created.
        /// </summary>
        public float[,] testTable;
        private FollowModes BusFollowMode;
        /// <summary>
        /// Two flags named for the 33_48 and 65_80 ranges, both false at start.
        /// </summary>
        private bool Alt33_48;
        private bool Alt65_80;

        /// <summary>
        /// Values named as saved copies of an output bus, input channel, channel index and VCA
        /// layer flag.
        /// </summary>
        private ushort SavedOutputBus;
        private ushort SavedInputChannel;
        private ushort SavedChannelIndex;
        private bool SavedVcaLayer;

        /// <summary>
        /// Forty-eight IDs in ascending order, so index i holds BusGain(i+1): index 0 is BusGain1,
        /// index 47 is BusGain48, and index 48 or above throws IndexOutOfRangeException. readonly
        /// fixes the array reference only; its elements can still be overwritten.
        /// </summary>
        private readonly StateVariableIDs.InputChannelSvIds[] BusGainSvArray =
            new[]
                {
                    StateVariableIDs.InputChannelSvIds.BusGain1,  StateVariableIDs.InputChannelSvIds.BusGain2,  StateVariableIDs.InputChannelSvIds.BusGain3,  StateVariableIDs.InputChannelSvIds.BusGain4,
                    StateVariableIDs.InputChannelSvIds.BusGain5,  StateVariableIDs.InputChannelSvIds.BusGain6,  StateVariableIDs.InputChannelSvIds.BusGain7,  StateVariableIDs.InputChannelSvIds.BusGain8,
                    StateVariableIDs.InputChannelSvIds.BusGain9,  StateVariableIDs.InputChannelSvIds.BusGain10, StateVariableIDs.InputChannelSvIds.BusGain11, StateVariableIDs.InputChannelSvIds.BusGain12,
                    StateVariableIDs.InputChannelSvIds.BusGain13, StateVariableIDs.InputChannelSvIds.BusGain14,StateVariableIDs.InputChannelSvIds.BusGain15, StateVariableIDs.InputChannelSvIds.BusGain16,
                    StateVariableIDs.InputChannelSvIds.BusGain17, StateVariableIDs.InputChannelSvIds.BusGain18, StateVariableIDs.InputChannelSvIds.BusGain19, StateVariableIDs.InputChannelSvIds.BusGain20,
                    StateVariableIDs.InputChannelSvIds.BusGain21, StateVariableIDs.InputChannelSvIds.BusGain22, StateVariableIDs.InputChannelSvIds.BusGain23, StateVariableIDs.InputChannelSvIds.BusGain24,
                    StateVariableIDs.InputChannelSvIds.BusGain25, StateVariableIDs.InputChannelSvIds.BusGain26, StateVariableIDs.InputChannelSvIds.BusGain27, StateVariableIDs.InputChannelSvIds.BusGain28,
                    StateVariableIDs.InputChannelSvIds.BusGain29, StateVariableIDs.InputChannelSvIds.BusGain30, StateVariableIDs.InputChannelSvIds.BusGain31, StateVariableIDs.InputChannelSvIds.BusGain32,
                    StateVariableIDs.InputChannelSvIds.BusGain33, StateVariableIDs.InputChannelSvIds.BusGain34, StateVariableIDs.InputChannelSvIds.BusGain35, StateVariableIDs.InputChannelSvIds.BusGain36,
                    StateVariableIDs.InputChannelSvIds.BusGain37, StateVariableIDs.InputChannelSvIds.BusGain38, StateVariableIDs.InputChannelSvIds.BusGain39, StateVariableIDs.InputChannelSvIds.BusGain40,
                    StateVariableIDs.InputChannelSvIds.BusGain41, StateVariableIDs.InputChannelSvIds.BusGain42, StateVariableIDs.InputChannelSvIds.BusGain43, StateVariableIDs.InputChannelSvIds.BusGain44,
                    StateVariableIDs.InputChannelSvIds.BusGain45, StateVariableIDs.InputChannelSvIds.BusGain46, StateVariableIDs.InputChannelSvIds.BusGain47, StateVariableIDs.InputChannelSvIds.BusGain48
                };

        /// <summary>
        /// Same layout as BusGainSvArray, forty-eight entries where index i holds Pan(i+1); for
        /// example index 5 holds Pan6.
        /// </summary>
        private readonly StateVariableIDs.InputChannelSvIds[] BusPanSvArray =
            new[]
                {
                    StateVariableIDs.InputChannelSvIds.Pan1,  StateVariableIDs.InputChannelSvIds.Pan2,  StateVariableIDs.InputChannelSvIds.Pan3,  StateVariableIDs.InputChannelSvIds.Pan4,
                    StateVariableIDs.InputChannelSvIds.Pan5,  StateVariableIDs.InputChannelSvIds.Pan6,  StateVariableIDs.InputChannelSvIds.Pan7,  StateVariableIDs.InputChannelSvIds.Pan8,
                    StateVariableIDs.InputChannelSvIds.Pan9,  StateVariableIDs.InputChannelSvIds.Pan10, StateVariableIDs.InputChannelSvIds.Pan11, StateVariableIDs.InputChannelSvIds.Pan12,
                    StateVariableIDs.InputChannelSvIds.Pan13, StateVariableIDs.InputChannelSvIds.Pan14,StateVariableIDs.InputChannelSvIds.Pan15, StateVariableIDs.InputChannelSvIds.Pan16,
                    StateVariableIDs.InputChannelSvIds.Pan17, StateVariableIDs.InputChannelSvIds.Pan18, StateVariableIDs.InputChannelSvIds.Pan19, StateVariableIDs.InputChannelSvIds.Pan20,
                    StateVariableIDs.InputChannelSvIds.Pan21, StateVariableIDs.InputChannelSvIds.Pan22, StateVariableIDs.InputChannelSvIds.Pan23, StateVariableIDs.InputChannelSvIds.Pan24,
                    StateVariableIDs.InputChannelSvIds.Pan25, StateVariableIDs.InputChannelSvIds.Pan26, StateVariableIDs.InputChannelSvIds.Pan27, StateVariableIDs.InputChannelSvIds.Pan28,
                    StateVariableIDs.InputChannelSvIds.Pan29, StateVariableIDs.InputChannelSvIds.Pan30, StateVariableIDs.InputChannelSvIds.Pan31, StateVariableIDs.InputChannelSvIds.Pan32,
                    StateVariableIDs.InputChannelSvIds.Pan33, StateVariableIDs.InputChannelSvIds.Pan34, StateVariableIDs.InputChannelSvIds.Pan35, StateVariableIDs.InputChannelSvIds.Pan36,
                    StateVariableIDs.InputChannelSvIds.Pan37, StateVariableIDs.InputChannelSvIds.Pan38, StateVariableIDs.InputChannelSvIds.Pan39, StateVariableIDs.InputChannelSvIds.Pan40,
                    StateVariableIDs.InputChannelSvIds.Pan41, StateVariableIDs.InputChannelSvIds.Pan42, StateVariableIDs.InputChannelSvIds.Pan43, StateVariableIDs.InputChannelSvIds.Pan44,
                    StateVariableIDs.InputChannelSvIds.Pan45, StateVariableIDs.InputChannelSvIds.Pan46, StateVariableIDs.InputChannelSvIds.Pan47, StateVariableIDs.InputChannelSvIds.Pan48
                };

        /// <summary>
        /// Same forty-eight-entry layout, index i holding BusIndicate(i+1). Unlike the gain and pan
        /// tables this field is not readonly, so the whole array reference can be replaced after
        /// construction.
        /// </summary>
        private StateVariableIDs.InputChannelSvIds[] BusOnSvArray =
            new[]
                {
                    StateVariableIDs.InputChannelSvIds.BusIndicate1,  StateVariableIDs.InputChannelSvIds.BusIndicate2,  StateVariableIDs.InputChannelSvIds.BusIndicate3,  StateVariableIDs.InputChannelSvIds.BusIndicate4,
                    StateVariableIDs.InputChannelSvIds.BusIndicate5,  StateVariableIDs.InputChannelSvIds.BusIndicate6,  StateVariableIDs.InputChannelSvIds.BusIndicate7,  StateVariableIDs.InputChannelSvIds.BusIndicate8,
                    StateVariableIDs.InputChannelSvIds.BusIndicate9,  StateVariableIDs.InputChannelSvIds.BusIndicate10, StateVariableIDs.InputChannelSvIds.BusIndicate11, StateVariableIDs.InputChannelSvIds.BusIndicate12,
                    StateVariableIDs.InputChannelSvIds.BusIndicate13, StateVariableIDs.InputChannelSvIds.BusIndicate14,StateVariableIDs.InputChannelSvIds.BusIndicate15, StateVariableIDs.InputChannelSvIds.BusIndicate16,
                    StateVariableIDs.InputChannelSvIds.BusIndicate17, StateVariableIDs.InputChannelSvIds.BusIndicate18, StateVariableIDs.InputChannelSvIds.BusIndicate19, StateVariableIDs.InputChannelSvIds.BusIndicate20,
                    StateVariableIDs.InputChannelSvIds.BusIndicate21, StateVariableIDs.InputChannelSvIds.BusIndicate22, StateVariableIDs.InputChannelSvIds.BusIndicate23, StateVariableIDs.InputChannelSvIds.BusIndicate24,
                    StateVariableIDs.InputChannelSvIds.BusIndicate25, StateVariableIDs.InputChannelSvIds.BusIndicate26, StateVariableIDs.InputChannelSvIds.BusIndicate27, StateVariableIDs.InputChannelSvIds.BusIndicate28,
                    StateVariableIDs.InputChannelSvIds.BusIndicate29, StateVariableIDs.InputChannelSvIds.BusIndicate30, StateVariableIDs.InputChannelSvIds.BusIndicate31, StateVariableIDs.InputChannelSvIds.BusIndicate32,
                    StateVariableIDs.InputChannelSvIds.BusIndicate33, StateVariableIDs.InputChannelSvIds.BusIndicate34, StateVariableIDs.InputChannelSvIds.BusIndicate35, StateVariableIDs.InputChannelSvIds.BusIndicate36,
                    StateVariableIDs.InputChannelSvIds.BusIndicate37, StateVariableIDs.InputChannelSvIds.BusIndicate38, StateVariableIDs.InputChannelSvIds.BusIndicate39, StateVariableIDs.InputChannelSvIds.BusIndicate40,
                    StateVariableIDs.InputChannelSvIds.BusIndicate41, StateVariableIDs.InputChannelSvIds.BusIndicate42, StateVariableIDs.InputChannelSvIds.BusIndicate43, StateVariableIDs.InputChannelSvIds.BusIndicate44,
                    StateVariableIDs.InputChannelSvIds.BusIndicate45, StateVariableIDs.InputChannelSvIds.BusIndicate46, StateVariableIDs.InputChannelSvIds.BusIndicate47, StateVariableIDs.InputChannelSvIds.BusIndicate48
                };


        /// <summary>
        /// A ushort, so it holds 0 to 65535; of those only 0 to 47 fall inside the
        /// forty-eight-entry bus ID tables.
        /// </summary>
        private ushort CurrentBusIndex;
        /// <summary>
        /// readonly switch state variables without an initializer, so each gets its value only in a
        /// constructor and keeps that reference afterwards.
        /// </summary>
        private readonly StateVarsSwitch FollowSv;
        private readonly StateVarsSwitch GEQSv;
        private readonly StateVarsSwitch SwapSv;
        private readonly StateVarsSwitch InputLayer113_128Sv;
        private readonly StateVarsSwitch InputLayer17_32Sv;
        private readonly StateVarsSwitch InputLayer1_16Sv;
        private readonly StateVarsSwitch InputLayer33_48Sv;
        private readonly StateVarsSwitch InputLayer49_64Sv;
        private readonly StateVarsSwitch InputLayer65_80Sv;
        private readonly StateVarsSwitch InputLayer81_96Sv;
        private readonly StateVarsSwitch InputLayer97_112Sv;

        /// <summary>
        /// Two more readonly switch state variables, named for going to a layer and for a screen
        /// swipe.
        /// </summary>
        private readonly StateVarsSwitch GoToLayerSv;

        private readonly StateVarsSwitch ScreenSwipeSv;

        /// <summary>
        /// Assignment sets for the fader, control and bus layers; FaderLayerDummyAssignment is a
        /// separate field from FaderLayerAssignment.
        /// </summary>
        private AssignmentSet EqDynamicsControlLayerAssignment;
        private AssignmentSet FaderLayerAssignment;
        private AssignmentSet FaderLayerDummyAssignment;
        private AssignmentSet TopBottomControlLayerAssignment;
        private AssignmentSet CentreBusLayerAssignment;

        /// <summary>
        /// Public, unlike the other assignment sets, so other objects can replace it.
        /// </summary>
        public AssignmentSet InputSelectAssignment;

        /// <summary>
        /// Six meter LED state variables named for 32-wide channel ranges from 1 to 128, one bus
        /// range of 1 to 32 and one of 33 to 40.
        /// </summary>
        private readonly StateVarsSwitch MeterLed1_32Sv;
        private readonly StateVarsSwitch MeterLed33_64Sv;
        private readonly StateVarsSwitch MeterLed65_96Sv;
        private readonly StateVarsSwitch MeterLed97_128Sv;
        private readonly StateVarsSwitch MeterLedBus1_32Sv;

        private readonly StateVarsSwitch MeterLedBus33_40Sv;


        private bool LocalscrollCall;
        private ushort LocalStartingBusNumber;
        private ushort LocalStartingChannel;

        public int ModeSet;

        private bool startup;
        private double GEQ_SELECTEDINDEX;
        private ushort GEQ_startingnumber;
        private ushort GEQ_Selectedswitch;

        /// <summary>
        /// readonly colour values of type SwitchDrv.SwitchColours, split by name into off and on
        /// states for follow, scroll, single, select, VCA select, ripple select and double.
        /// </summary>
        private readonly SwitchDrv.SwitchColours OffFollowColour;
        private readonly SwitchDrv.SwitchColours OffScrollColour;
        private readonly SwitchDrv.SwitchColours OffSingleColour;

        private readonly SwitchDrv.SwitchColours OnDoubleColour;
        private readonly SwitchDrv.SwitchColours OnVcaSelectColour;

        private readonly SwitchDrv.SwitchColours OnSelectColour;
        private readonly SwitchDrv.SwitchColours OnRippleSelectColour;
        private readonly SwitchDrv.SwitchColours OnFollowColour;
        private readonly SwitchDrv.SwitchColours OnAltFollowColour;
        private readonly SwitchDrv.SwitchColours OnScrollColour;
        private readonly SwitchDrv.SwitchColours OnSingleColour;
        private readonly SwitchDrv.SwitchColours OnSubSingleColour;

        /// <summary>
        /// A matching on and off colour pair named for an open channel.
        /// </summary>
        private readonly SwitchDrv.SwitchColours OnChannelOpen;
        private readonly SwitchDrv.SwitchColours OffChannelOpen;

        /// <summary>
        /// Output layer state variables for the three 16-wide ranges, plus LCR and LCR status.
        /// </summary>
        private readonly StateVarsSwitch OutputLayer1_16Sv;
        private readonly StateVarsSwitch OutputLayer17_32Sv;
        private readonly StateVarsSwitch OutputLayer33_48Sv;
        private readonly StateVarsSwitch OutputLayerLCRSv;
        private readonly StateVarsSwitch OutputlayerLCRstatusSv;

        private readonly StateVarsSwitch ScrollLeftSv;
        private readonly StateVarsSwitch ScrollRightSv;

        /// <summary>
        /// Not readonly, unlike most state variables above, so it can be reassigned after
        /// construction.
        /// </summary>
        private StateVarsSwitch LockConsoleSv;

        /// <summary>
        /// Copy group: one switch state variable that can be reassigned and two readonly block
        /// state variables.
        /// </summary>
        private StateVarsSwitch CopyAssignOnSV;
        private readonly StateVarsBlock CopyActivateSV;
        private readonly StateVarsBlock CopyDataSV;

        /// <summary>
        /// Cue ripple group of block, string and switch state variables; only CueRippleAssignOnSV
        /// here is not readonly.
        /// </summary>
        private readonly StateVarsBlock CueRippleActivateSV;
        private readonly StateVarsBlock CueRippleDataSelectionSV;
        private readonly StateVarsString CueRippleChannelDataReqSV;
        private readonly StateVarsBlock CueRippleData4ChannelSV;
        private readonly StateVarsBlock CueRippleSelectedChannelsSV;
        private StateVarsSwitch CueRippleAssignOnSV;

        /// <summary>
        /// Safe group of one reassignable switch and three readonly block state variables.
        /// </summary>
        private StateVarsSwitch SafeAssignOnSV;
        private readonly StateVarsBlock SafeActivateSV;
        private readonly StateVarsBlock SafeIndicationSV;
        private readonly StateVarsBlock SafeDataSV;

        /// <summary>
        /// readonly arrays of switch state variables; the reference is fixed, but each element can
        /// still be replaced.
        /// </summary>
        private readonly StateVarsSwitch[] SelectCopySVArray;
        private readonly StateVarsSwitch[] SelectSwitchSvArray;
        private readonly StateVarsSwitch[] InfoSwitchSvArray;
        private readonly StateVarsSwitch[] VcaInfoSwitchSvArray;
        private readonly StateVarsSwitch[] UserGroupSwitchSvArray;
        private readonly StateVarsSwitch[] MultiBusRowA_SwitchSvArray;
        private readonly StateVarsSwitch[] MultiBusRowB_SwitchSvArray;
        private readonly StateVarsSwitch[] MultiBusRowC_SwitchSvArray;
        private readonly StateVarsSwitch[] MultiBusRowD_SwitchSvArray;

        /// <summary>
        /// MultiBus state variables, each with a public switch object of matching name declared
        /// below.
        /// </summary>
        private readonly StateVarsSwitch MultiBus_CollaspedSwitchSv;
        private readonly StateVarsSwitch MultiBus_CopyFromMainSv;
        private readonly StateVarsSwitch MultiBus_CopyFromBusSv;
        private readonly StateVarsSwitch MultiBus_PasteSv;
        private readonly StateVarsSwitch MultiBus_SoloFollowSv;
        private readonly StateVarsSwitch MultiBus_BusVCASv;
        private readonly StateVarsSwitch MultiBus_BusGEQSv;
        private readonly StateVarsSwitch MultiBus_FreqGEQSv;
        private readonly StateVarsSwitch MultiBus_DoneGEQSv;

        /// <summary>
        /// Public switch object arrays for user groups and the four MultiBus rows, A to D.
        /// </summary>
        public SwitchObj[] UserGroupSwitchArray;
        public SwitchObj[] MultiBusRowA_SwitchArray;
        public SwitchObj[] MultiBusRowB_SwitchArray;
        public SwitchObj[] MultiBusRowC_SwitchArray;
        public SwitchObj[] MultiBusRowD_SwitchArray;
        public SwitchObj MultiBus_CollaspedSwitch;
        public SwitchObj MultiBus_CopyFromMainSwitch;
        public SwitchObj MultiBus_CopyFromBusSwitch;
        public SwitchObj MultiBus_PasteSwitch;
        public SwitchObj MultiBus_SoloFollowSwitch;
        public SwitchObj MultiBus_BusVCASwitch;
        public SwitchObj MultiBus_BusGEQSwitch;
        public SwitchObj MultiBus_FreqGEQSwitch;
        public SwitchObj MultiBus_DoneGEQSwitch;

        /// <summary>
        /// Public switch object arrays named for info and VCA info, paired by name with
        /// InfoSwitchSvArray and VcaInfoSwitchSvArray.
        /// </summary>
        public SwitchObj[] InfoSwitchArray;
        public SwitchObj[] VcaInfoSwitchArray;

        /// <summary>
        /// Public array of block state variables; other objects can replace single elements or the
        /// whole array.
        /// </summary>
        public StateVarsBlock[] DisplayStatusBlockSv;
        /// <summary>
        /// A string and a switch state variable named for the map of on-screen channels.
        /// </summary>
        private readonly StateVarsString MapofOnScreenChannelNames;
        private readonly StateVarsSwitch MapofOnScreenChannelSv;


        /// <summary>
        /// Switch state variable arrays for solo and channel open, with one VCA layer switch
        /// variable.
        /// </summary>
        private readonly StateVarsSwitch[] SoloSwitchSvArray;
        private readonly StateVarsSwitch[] ChannelOpenSvArray;
        private readonly StateVarsSwitch VcaLayerSv;

        /// <summary>
        /// Not readonly, so it can be reassigned after construction.
        /// </summary>
        private StateVarsSwitch UpdateIORack_SV;

        /// <summary>
        /// A ushort switch index and a private mouse-down flag.
        /// </summary>
        private ushort SwitchNumberIndex;
        private bool localMouseDown;

        /// <summary>
        /// Input and output mapping objects, each null until assigned.
        /// </summary>
        private InputOutputMappingObj InputSelectMapping;

        private OutputOutputMappingObj OutputSelectMapping;

        #region StarttLayer Delegate

        /// <summary>
        /// A public delegate field rather than an event, so any caller can overwrite or invoke it;
        /// a multicast delegate runs its handlers in the order they were added.
        /// </summary>
        public StartLayerHandler LayerStart;

        #endregion


        /// <summary>
        /// Two ushort strip indices for output and other strips, each starting at zero.
        /// </summary>
        private ushort m_CurrentOutputStripIndex;
        private ushort m_CurrentStripIndex;

        /// <summary>
        /// A ushort; incremented past 65535 in the default unchecked context it wraps to 0.
        /// </summary>
        private ushort ScrollCounter;


        /// <summary>
        /// Static and non-generic like CustomQueue, so it is shared by all instances and its items
        /// come back as object.
        /// </summary>
        private static Queue myLayerList;

        /// <summary>
        /// Byte position named for where the EQ is shown; it starts at zero.
        /// </summary>
        private byte m_EQIsShown_Position;


    }
}
