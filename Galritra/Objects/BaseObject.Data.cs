using System;
using System.Linq;
using Microsoft.Win32;

namespace Galritra.Objects
{
    /// <summary>
    /// The console's static data: the channel, bus, group and rack counts of the console model,
    /// the name tables that objects are created and found under, and the small shared helpers.
    /// </summary>
    public partial class BaseObject
    {
        #region switch values and flags

        public const byte Switch_OFF = 0;
        public const byte Switch_ON = 1;
        /// <summary>A switch that is shown but cannot be pressed.</summary>
        public const byte Switch_Disabled = 2;
        public const byte Channel_OFF = 0;
        public const byte Channel_ON = 1;
        public const byte Bus_OFF = 0;
        /// <summary>An unset byte in channel and bus lists.</summary>
        public const int INVALID_BYTE = 0xFF;
        /// <summary>No bus selected.</summary>
        public const byte BusNone = 0xFF;
        /// <summary>State variables built with this flag are put back to their default on a reset.</summary>
        public const bool ReSettableSV = true;
        /// <summary>Object name sent after the last object of an object sync.</summary>
        public const string AudioSyncString = "AudioSyncComplete";

        public static bool UpdateViewer;

        /// <summary>Registry value (under DALRIVIK_Strings.STR_DALRIVIK_InfoKey) holding the bridge address.</summary>
        public const string STR_DALRIVIK_BridgeAddress = "BridgeAddress";

        #endregion

        #region console model and sizes

        /// <summary>Registry value (under CDC_Strings.STR_CDC_InfoKey) naming the console model.</summary>
        public const string ConsoleTypeValueName = "CDC8_ConsoleType";
        /// <summary>Registry value (under CDC_Strings.STR_CDC_InfoKey); "1" lets the console power the PC off.</summary>
        public const string ShutDownValueName = "CDC8_ShutDownEnabled";

        public static eCDC_ConsoleType CDC_Consoletype = eCDC_ConsoleType.CDC_8_32;
        public static eDALRIVIK_ConsoleType DALRIVIK_Consoletype = eDALRIVIK_ConsoleType.None;

        public static int MaxInputChannels = 64;
        public static ushort MinInputChannels = 0;
        public static int MaxOutputChannels = 48;
        public static int MinOutputChannels = 0;
        /// <summary>The LCR mix channels, which come before the output buses in the output name table.</summary>
        public static int MaxMixChannels = 3;
        public static int MaxListenChannels = 5;
        public static int MaxVcas = 8;
        public static ushort MaxMuteGrps = 8;
        public static int MaxDelayGroups = 8;
        public static int MaxUserButtons = 8;
        public static ushort MaxNumberOfVCAOutputs = 8;
        public static int NumberOfExtraSlots = 2;
        public static int NumberOfMultiChannelSlots = 8;
        /// <summary>Where the buses start when the console has no mix channels.</summary>
        public static int OutputChannelsOffset = 3;
        public static int GlobalBusOffset = 0;
        public static int MaxFpgaBuss = 64;
        public static int TotalFpgaBuss = 64;
        public static int MaxProcessingChannels = 64;
        public static int MaxInputDSP_Channels = 64;
        public static int Max_Safe_data = 64;
        public static int MaxNumberOfFx = 4;
        public static int MaxNumberOfIoRacks = 2;
        public static ushort MaxNumberOfInputsPerRack = 64;
        public static int MaxNumberOfOutputsPerRack = 64;
        public static int NumberOfInputsPerRack = 64;
        public static int NumberOfOutputPerRack = 64;
        public static int AuxRackMaxInput = 8;
        public static int AuxRackMaxOutput = 8;

        /// <summary>The console models named by the registry value, with the display strings the installer writes.</summary>
        private static readonly System.Collections.Generic.Dictionary<string, eCDC_ConsoleType> ConsoleTypeNames =
            new System.Collections.Generic.Dictionary<string, eCDC_ConsoleType>
            {
                { "CDC8-32 Single PC", eCDC_ConsoleType.CDC_8_32 },
                { "CDC7-32 Single PC", eCDC_ConsoleType.CDC_8_32 },
                { "CDC7s-32 Single PC", eCDC_ConsoleType.CDC_8_32 },
                { "CDC8-16 1PC Sidecar A", eCDC_ConsoleType.SideCar16 },
                { "CDC8-16 1PC Sidecar B", eCDC_ConsoleType.SideCar16 },
                { "CDC8-16 1PC Sidecar DEMO", eCDC_ConsoleType.SideCar16 },
            };

        /// <summary>
        /// Reads the console model from HKCU\CDC_Strings.STR_CDC_InfoKey, value CDC8_ConsoleType (a
        /// display string or a model name), and sets CDC_Consoletype and every count from it.
        /// Returns false, leaving the counts as they were, when the key or value is missing or names
        /// no known model.
        /// </summary>
        public static bool GetConsoleSize()
        {
            string value;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(CDC_Globals.CDC_Strings.STR_CDC_InfoKey))
            {
                value = key?.GetValue(ConsoleTypeValueName) as string;
            }
            if (value == null)
            {
                return false;
            }
            eCDC_ConsoleType type;
            if (!ConsoleTypeNames.TryGetValue(value, out type) && !Enum.TryParse(value, out type))
            {
                return false;
            }
            return SetConsoleSize(type);
        }

        /// <summary>
        /// Sets the counts of one console model. The DSP tables exist only for 24, 30, 48, 54, 56 and
        /// 62 outputs, so every model uses one of those. Only the 24, 48 and 56 tables hold the LCR mix
        /// and its three monitor buses; the 30, 54 and 62 tables have the buses and the phones pair only.
        /// </summary>
        public static bool SetConsoleSize(eCDC_ConsoleType type)
        {
            int inputs, outputs, mix = 3, vcas = 8, muteGroups = 8;
            switch (type)
            {
                case eCDC_ConsoleType.CDC_8_16:
                case eCDC_ConsoleType.SideCar16:
                case eCDC_ConsoleType.ExtensionLayout16:
                case eCDC_ConsoleType.ExtensionLayout8:
                    inputs = 32; outputs = 24;
                    break;
                case eCDC_ConsoleType.CDC_8_24:
                case eCDC_ConsoleType.CDC_8_24_DEMO:
                    inputs = 48; outputs = 30; mix = 0;
                    break;
                case eCDC_ConsoleType.CDC_8_24_2_2:
                case eCDC_ConsoleType.CDC_8_24_2_2_DEMO:
                    inputs = 48; outputs = 54; mix = 0;
                    break;
                case eCDC_ConsoleType.CDC_8_32:
                case eCDC_ConsoleType.CDC_8_32_DEMO:
                    inputs = 64; outputs = 48;
                    break;
                case eCDC_ConsoleType.Odin2_32:
                case eCDC_ConsoleType.MixRackLeftHandSurface_CDCV2:
                case eCDC_ConsoleType.MixRackRightHandSurface_CDCV2:
                    inputs = 64; outputs = 56;
                    break;
                case eCDC_ConsoleType.csCDCST:
                case eCDC_ConsoleType.RSCL:
                    // Stage and recording consoles have no LCR mix channels; buses start at OutputChannelsOffset.
                    inputs = 64; outputs = 62; mix = 0; vcas = 12;
                    break;
                default:
                    inputs = 96; outputs = 62; mix = 0; vcas = 12;
                    break;
            }
            CDC_Consoletype = type;
            MaxInputChannels = inputs;
            MaxOutputChannels = outputs;
            MaxMixChannels = mix;
            MaxListenChannels = mix == 0 ? 2 : 5;
            MaxVcas = vcas;
            MaxNumberOfVCAOutputs = (ushort)vcas;
            MaxMuteGrps = (ushort)muteGroups;
            MaxProcessingChannels = inputs;
            MaxInputDSP_Channels = inputs;
            Max_Safe_data = inputs;
            MaxFpgaBuss = outputs + mix;
            TotalFpgaBuss = outputs + mix;
            return true;
        }

        /// <summary>
        /// True when the console may power the PC off (registry value CDC8_ShutDownEnabled = "1"
        /// under CDC_Strings.STR_CDC_InfoKey); false when it is missing, so a development PC stays on.
        /// </summary>
        public static bool TestShutDown()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(CDC_Globals.CDC_Strings.STR_CDC_InfoKey))
            {
                return Convert.ToString(key?.GetValue(ShutDownValueName)) == "1";
            }
        }

        #endregion

        #region helpers

        /// <summary>Rounds a gain to the nearest 0.5 dB (halves round away from zero).</summary>
        public static float AdjustToPointFive(float value)
        {
            return (float)(Math.Round(value * 2.0, MidpointRounding.AwayFromZero) / 2.0);
        }

        /// <summary>
        /// Socket index on the aux rack of an aux input patch: patches 193-202 are sockets 0-9 and
        /// patches 299-301 sockets 10-12.
        /// </summary>
        public static ushort ConvertAuxInputPatch(ushort patch)
        {
            if (patch >= 299)
            {
                return (ushort)(patch - 299 + 10);
            }
            return (ushort)(patch - 193);
        }

        #endregion

        #region name tables

        private const int NameTableSize = 256;

        private static string[] Numbered(string prefix, int count, int first = 1)
        {
            return Enumerable.Range(first, count).Select(i => prefix + i).ToArray();
        }

        /// <summary>Object names of the input channels (index = channel).</summary>
        public static readonly string[] SystemInputChannelNames = Numbered("InputChannel", NameTableSize);
        /// <summary>Object names of the LCR mix channels.</summary>
        public static readonly string[] SystemMixChannelNames = Numbered("MixChannel", 16);
        /// <summary>Object names of the listen (monitor) buses, indexed with GlobalBusOffset added; 3 and 4 are the phones pair.</summary>
        public static readonly string[] SystemListenChannelNames = Numbered("ListenChannel", 3)
            .Concat(new[] { "Output_PhonesLeft", "Output_PhonesRight" }).Concat(Numbered("ListenChannel", NameTableSize - 5, 6)).ToArray();
        /// <summary>Rack objects: 0 local, 1 FX, 2-3 external, 4 Waves, 5 aux, 6 AES, 7 extension.</summary>
        public static readonly string[] RackControllerNames =
        {
            "LocalRack", "FxRack", "ExternalRack1", "ExternalRack2", "WavesRack", "AuxRack", "AesRack", "ExtensionRack"
        };
        /// <summary>Index 0 is the VCA controller, index n + 1 the VCA group n.</summary>
        public static readonly string[] VcaControllerNames = new[] { "VcaController" }.Concat(Numbered("VcaGroup", 32)).ToArray();
        /// <summary>Index 0 is the mute controller, index n + 1 the mute group n, as MuteGroupCtl reads group MuteNo + 1 at MuteNo + 2.</summary>
        public static readonly string[] MuteControllerNames = new[] { "MuteController" }.Concat(Numbered("MuteGroup", 33, 0)).ToArray();
        /// <summary>Index 0 is the delay group controller, index n + 1 the delay group n.</summary>
        public static readonly string[] DelaygroupControllerNames = new[] { "DelayGroupController" }.Concat(Numbered("DelayGroup", 32)).ToArray();
        public static readonly string[] UserControlObjNames = Numbered("UserOptionButton", 32);
        public static readonly string MonitorControllerName = "MonitorController";
        public static readonly string GPIOControllerName = "GPIOController";
        public static readonly string LeftMonitorModeControllerName = "LeftMonitorModeController";
        public static readonly string RightMonitorModeControllerName = "RightMonitorModeController";
        public static readonly string FxControllerName = "FxController";
        public static readonly string FxUnitName = "FxUnit";
        public static readonly string FxDelayName = "FxDelay";
        public static readonly string FxModulationName = "FxModulation";
        public static readonly string FxReverbName = "FxReverb";

        /// <summary>
        /// Object name of an output channel: indexes below MaxMixChannels are the mix channels, the
        /// rest are the output buses in order.
        /// </summary>
        public static string getSystemOutputChannelNames(ushort index)
        {
            if (index < MaxMixChannels)
            {
                return SystemMixChannelNames[index];
            }
            return "OutputChannel" + (index - MaxMixChannels + 1);
        }

        /// <summary>
        /// Output channel names in the order the surface scrolls them: the mix (LCR) channels first,
        /// which MonitorCtl's LCR fader and on take as 0..2, then the output buses.
        /// </summary>
        public string getScrollOrderOutputChannelNames(int index)
        {
            return getSystemOutputChannelNames((ushort)index);
        }

        /// <summary>Names shown on the surface.</summary>
        public static readonly string[] DisplayedInputChannelMainNames = Numbered("Ch ", NameTableSize);
        public static readonly string[] DislayedLCROutputBusNames = { "L", "C", "R", "LCR 4", "LCR 5", "LCR 6", "LCR 7", "LCR 8", "LCR 9", "LCR 10", "LCR 11", "LCR 12", "LCR 13", "LCR 14", "LCR 15", "LCR 16" };
        public static readonly string[] DisplayedOutputBusNames = Numbered("Bus ", NameTableSize);
        public static readonly string[] DisplayedListenChannelNames = Numbered("Listen ", NameTableSize);
        public static readonly string[] DisplayedVcaNames = Numbered("VCA ", 33, 0);
        public static readonly string[] DisplayedMuteNames = Numbered("Mute ", 34, -1);  // group n at n + 1, as MuteControllerNames
        public static readonly string[] DisplayedDelayGroupNames = Numbered("Delay ", 33, 0);

        /// <summary>System names of the rack sockets, indexed by patch number.</summary>
        public static readonly string[] SystemInputSocketNames = Numbered("In ", 512, 0);
        public static readonly string[] SystemOutPutSocketNames = Numbered("Out ", 512, 0);
        public const string UnAssignedSystemSocketName = "----";

        /// <summary>Band labels of the 31-band graphic EQ.</summary>
        public static readonly string[] GEQBandLables =
        {
            "20", "25", "31", "40", "50", "63", "80", "100", "125", "160", "200", "250", "315", "400", "500", "630",
            "800", "1K", "1K25", "1K6", "2K", "2K5", "3K15", "4K", "5K", "6K3", "8K", "10K", "12K5", "16K", "20K"
        };

        /// <summary>Frequency limits (Hz) per EQ band, rows HPF, LF, LMF, HMF, HF, LPF; column 0 low, 1 high.</summary>
        public static readonly float[,] FreqBandMapRefMinMax =
        {
            { 20f, 1000f }, { 20f, 2000f }, { 50f, 8000f }, { 200f, 16000f }, { 1000f, 20000f }, { 1000f, 20000f }
        };

        /// <summary>The external I/O racks (IORackControl objects of the audio device).</summary>
        public static dynamic[] IO_RackArray = new dynamic[2];

        #endregion

        #region nested enums

        /// <summary>Names of the cards in the local I/O rack slots.</summary>
        public enum eLocal_I_O_RackCardNames : byte
        {
        }

        /// <summary>Where a bus send takes its signal from.</summary>
        public enum BusSource : byte
        {
            TalkbackBus = 0,
            PostFaderBus = 1,
            LCR = 2,
            Post = 3,
            PostFader = 4,
            Post_LCR = 5,
            PreEQ = 6,
            PreFader = 7,
            Pre_EQ = 8,
            Mute = 9,
        }

        /// <summary>Listen state of a channel.</summary>
        public enum ChannelState
        {
            PFL = 1,  // SoloModes.PFL, the mode UpdatePFLTrim tests (OutputChannel.OtherVersion.cs: InitAsTB writes 1)
        }

        /// <summary>Mic input channel types.</summary>
        public enum ChannelTypesEnum
        {
            ChannelMic_Mono = 0,
            ChannelMic_Stereo = 6,  // the link-mode type AudioMicInput.OtherVersion.cs compares getSV(1) with
        }

        /// <summary>Parameter ids of the DSP (SetPar); blocks addressed as Base + n are contiguous.</summary>
        public enum DspParameterIDs : ushort
        {
            BUS_MATRIXRAM_A = 0,
            BUS_MATRIXRAM_B = 1,
            BUS_MATRIXRAM_C = 2,
            BUS_MATRIXRAM_D = 3,
            PanLeftGain = 131,
            PanRightGain = 132,
            PanCentreGain = 133,
            FaderValue = 134,
            ImpedanceMode = 135,
            MicModelType = 136,
            MicGain = 137,
            MicPhantomPower = 138,
            MicTrim = 139,
            MicInputDAD = 140,
            InputVoltage = 141,
            RoomSimOption = 142,
            Calibration = 143,
            Status = 144,
            Status_2 = 145,
            Level = 146,
            Fader = 147,
            HardMute = 148,
            Phase = 149,
            Delay = 150,
            PhantomPower = 151,
            LineInput = 152,
            DelaySw = 153,
            MONITOR_ROUTE_L_G = 154,
            MONITOR_ROUTE_R_G = 155,
            MONITOR_ROUTE_W_G = 156,
            PHONES_ROUTE_L_G = 157,
            PHONES_ROUTE_R_G = 158,
        }

        /// <summary>Which console owns the head amps.</summary>
        public enum HeadAmpConsoleModes
        {
            HA_MASTER_MODE = 0,
            HA_SLAVE_MODE = 1,
        }

        /// <summary>Input patch numbers; 0 is no source.</summary>
        public enum InputAudioPatch : ushort
        {
            No_Source = 0,
            DUGAN_INPUT_1 = 1,
            DUGAN_INPUT_32 = 32,
            CAT_5_INPUT_1 = 33,
            CAT_5_INPUT_64 = 96,
            DANTE_INPUT_1 = 97,
            DANTE_INPUT_64 = 160,
            A_MADI_INPUT_1 = 161,
            A_MADI_INPUT_64 = 224,
            AVIOM_1 = 225,
            AVIOM_64 = 288,
            NA_MIC_1 = 289,
            NA_MIC_2 = 290,
            TALK_1 = 291,
            TALK_3 = 293,
            TB_MasteringChannel_LEFT = 294,
            LivePlayBack_LEFT = 295,
            Mic_Source_B_MIC = 296,
        }

        /// <summary>Output patch numbers; 0 silences the output.</summary>
        public enum OutputAudioPatch : ushort
        {
            NO_source_Channel_Silenced = 0,
            DUGAN_INPUT_1 = 1,
            DUGAN_INPUT_32 = 32,
            CAT_5_INPUT_1 = 33,
            CAT_5_INPUT_64 = 96,
            DANTE_OUTPUT_1 = 97,
            DANTE_OUTPUT_64 = 160,
            A_MADI_INPUT_1 = 161,
            A_MADI_INPUT_64 = 224,
            NA_SPEAKER_OUT_1 = 225,
            NA_HEAD_PHONE_OUT_8 = 226,
            AVIOM_1 = 227,
            AVIOM_64 = 290,
        }

        /// <summary>Pan law of a channel (the Pan_State switch value).</summary>
        public enum Pan_States : byte
        {
            Off = 0,
            BalanceLeftWithFull = 1,
            BalanceLeftWithSub = 2,
            Left = 3,
            Right = 4,
            BothWithPan = 5,
            LLRRout = 6,
            LoutCout = 7,
            LoutMout = 8,
            LoutRcout = 9,
            Balance = 10,
            LoutRout = 11,
            MB = 12,
            MMRRout = 13,
            MonoAsBothCentreMute = 14,
            MonoAsPanLCentreMute = 15,
            MonoAsPanRCentreMute = 16,
            MonoLeft = 17,
            MonoRight = 18,
            SMB = 19,
            Steering = 20,
            TransLCR = 21,
            TransLRC = 22,
            TransLRTc = 23,
            TransLcRT = 24,
        }

        /// <summary>Type of a rack input socket.</summary>
        public enum RackInputSocketTypes : byte
        {
            MicIn = 0,
            RiAES = 1,
            RiNull = 2,
            RiWaves = 3,
            RoAuxOutput = 4,
            Invalid = 5,
            LineIn = 6,
            RiDante = 7,
            MicInSlave = 8,
            RiMadi = 9,
        }

        /// <summary>Type of a rack output socket.</summary>
        public enum RackOutputSocketTypes : byte
        {
            LineOut = 0,
            RoAES = 1,
            Invalid = 2,
            RoMadi = 3,
            RoAuxOutput = 4,
            RoDante = 5,
            RoLineOut = 6,
            MicOut480V = 7,
        }

        /// <summary>How channel select buttons behave.</summary>
        public enum SelectModes : byte
        {
            Single = 0,
            Crossed_Select = 1,
            Multiple = 2,
            SelectNone = 3,
            SelectShift = 4,
            bright_Select = 5,
        }

        /// <summary>Which point of a channel a socket is patched to.</summary>
        public enum SocketSourceType : byte
        {
            MAIN_INPUT = 0,
            INSERT_RETURN = 1,
            INSERT_SEND = 2,
            DIRECT_OUT = 3,
            Insert_Input = 4,
            Main_Output_Output = 5,
            Direct_Output = 6,
            Insert_Output = 7,
        }

        /// <summary>
        /// Solo modes and states, as the device passes them: the raw input-solo mode (0 none,
        /// 1 PFL, 2 last solo (AFL), 3 SIP; InputChannel.SoloAndSelect.OtherVersion.cs), the names it gives a first press
        /// in each mode (AudioDevice.InputOutputSoloStates.cs), the output and VCA states (AudioDevice.VcaSoloStates.cs), and
        /// the VCA's names for its channels (VcaObj.cs). AudioMonitor tests 2 and 3.
        /// </summary>
        public enum SoloModes : byte
        {
            SoloNone = 0,
            SoloUndefined = SoloNone,
            SoloOff = SoloNone,
            PFL = 1,
            SoloPFL = PFL,
            SMALL_FIRST = PFL,
            Safe = PFL,  // output join in mode 1, VCA mode 1
            KillAFL = PFL,
            AFL = 2,
            SoloAFL = AFL,
            SOLO_FIRST = AFL,
            Solo = AFL,
            Latching = AFL,
            IPSolo = AFL,  // InputChannel.FaderInsertOnPan.OtherVersion.cs passes SoloAFL here
            SIP = 3,
            SoloSIP = SIP,
            SMALL_SOLO = SIP,
            SoloModes_SIP = SIP,
            Off = SIP,  // VCA mode 3
            InPlace = 9,
        }

        /// <summary>Solo state flags.</summary>
        public enum SoloState
        {
            SoloEnable = 1,
        }

        /// <summary>Status colours of a control.</summary>
        public enum StatusColours
        {
            BackgroundCC = 0,
            BackgroundGreenSwitchOff = 1,
            BackgroungGray = 2,
        }

        /// <summary>Patch page (tab) a socket assignment comes from.</summary>
        public enum TabMode : byte
        {
            ASSIGN_DND = 0,
            ANALOG = 1,
            CAT_5 = 2,
            DANTE = 3,
            MADI = 4,
            AVIOM = 5,
            NA = 6,
            Multicore = 7,
            Tab1 = 8,
            Tab2 = 9,
            Tab3 = 10,
            Tab4 = 11,
            Analogue = 12,
            RACK1 = 13,
        }

        /// <summary>Audio rack card limits.</summary>
        public enum eAudioRackNumber
        {
            k_Card_Max = 0,
        }

        /// <summary>The console models (CDC_Consoletype).</summary>
        public enum eCDC_ConsoleType
        {
            Odin2_32 = 0,
            CDC_8_16 = 2,
            CDC_8_24 = 10,
            CDC_8_32 = 18,
            /// <summary>The 32-fader base surface: the surface of a CDC_8_32 (single PC) console.</summary>
            BaseLayout32 = CDC_8_32,
            CDC_8_24_2_2 = 19,
            CDC_8_24_2_2_DEMO = 20,
            CDC_8_24_DEMO = 21,
            CDC_8_32_DEMO = 29,
            Centaurus = 30,
            ExtensionLayout8 = 31,
            ExtensionLayout16 = 39,
            Leo = 40,
            LeoS = 41,
            MixRackLeftHandSurface_CDCV2 = 42,
            MixRackRightHandSurface_CDCV2 = 43,
            Prima = 44,
            RSCL = 45,
            SideCar16 = 46,
            Sirius = 47,
            csCDCST = 48,
        }

        /// <summary>The DALRIVIK console models (DALRIVIK_Consoletype).</summary>
        public enum eDALRIVIK_ConsoleType
        {
            None = 0,
            MegaComms = 1,
            ASPEN = 2,
            Galritra_7_MAC = 3,
            eConsoleType_DADC_IP500 = 4,
        }

        /// <summary>Card types of the local I/O slots.</summary>
        public enum eLocal_I_O_CardType : byte
        {
            Blank_Slot = 0,
            Card_Dtype_8_Way = 1,
            Card_Not_Fitted = 2,
            Card_Out_XLR_8_Way = 3,
            Card_TRS_8_Way = 4,
            Card_XLR_4_Way = 5,
            Card_XLR_8_Way = 9,
            Input_Card_Micx4_XLR4 = 10,
            Input_Card_Mic_8_XLR = 11,
            Input_Card_AES_8_XLR_DALRIVIK6 = 12,
            Input_Card_MIC_8_XLR_DALRIVIK6 = 13,
            Output_Card_AES_4_XLR = 14,
            Output_Card_AES_8_XLR_DALRIVIK6 = 15,
            Output_Card_LINE_8_XLR_DALRIVIK6 = 16,
        }

        /// <summary>MegaComms link modes.</summary>
        public enum eMegCommsConsoleModes
        {
            DualLink = 0,
        }

        /// <summary>Rack types reported over MegaComms.</summary>
        public enum eMegCommsRackTypes : byte
        {
            NoRackType = 0,
            DALRIVIK_32x16 = 1,
            DALRIVIK_40x16 = 2,
            DALRIVIK_64x48 = 3,
            DALRIVIK_64x64_AES = 4,
            DALRIVIK_64x64_Dante = 5,
            DALRIVIK_MADI = 6,
            Custom = 7,
            E6418AudioRack_Input = 8,
            Galritra_32x16 = 9,
            Galritra_40x16 = 10,
            Galritra_64x48 = 11,
            Galritra_AES = 12,
            Galritra_DANTE = 13,
            Galritra_MADI = 14,
            MC_CDC_32_16_AUDIO_RACK = 15,
            MC_CDC_64_48_AUDIO_RACK = 16,
            MC_CDC_AES_RACK = 17,
            MC_CDC_DANTE_RACK = 18,
            MC_CDC_MADI_RACK = 19,
            MC_NotPresent = 20,
            Nonspecified = 21,
        }

        /// <summary>Types of I/O rack.</summary>
        public enum eRackType : byte
        {
            DALRIVIK_DanteRack = 0,
            DALRIVIK_MetaRack = 1,
            OuputRackAtoD = 2,
            OuputRackAtoH = 3,
            DALRIVIK_Rack6 = 4,
            DALRIVIK_AesRack = 5,
            AR_DALRIVIK7_SpecialtyRack = 6,
            AR_DALRIVIK7_SpecialtyRack_Spain = 7,
            DALRIVIK_BiuRack_DALRIVIK6 = 8,
            DALRIVIK_Auxrack = 9,
            // The types the device builds its racks with, as the rack switch knows them
            csCDCIR3 = DALRIVIK_MetaRack,  // FX rack
            csCDCIR4 = DALRIVIK_Auxrack,  // aux rack
            mio = DALRIVIK_DanteRack,  // external racks
            mioIS = AR_DALRIVIK7_SpecialtyRack,  // local rack
            mioST = AR_DALRIVIK7_SpecialtyRack_Spain,  // local rack of a csCDCST console
            mioWL = DALRIVIK_AesRack,  // Waves/AES rack
        }

        /// <summary>The I/O racks of the console.</summary>
        public enum e_I_O_Racks : byte
        {
            LocalRack = 0,
            FxRack = 1,
            ExternalRack1 = 2,
            ExternalRack2 = 3,
            AesRack = 4,
            AuxRack = 5,
        }
        #endregion
    }
}
