/*
 * Declares the spoof fields that back one FrameSelectObj's parameters, each typed by the kind of
 * value it carries: switch, 16-way switch, gain, frequency, Q, time, ratio, degree, percentage or
 * string. Nothing here assigns them, so each reference stays null until it is set, and any code
 * reading one must run after that assignment. Alongside them the class keeps the copy-mode source
 * channels, a surface manager and the frame's type, all shared by every method of the class.
 */
using Galritra.Objects;


namespace TalmeLin
{
    /// <summary>
    /// The FrameSelect object is a place to hold the spoofees that may belong to either a output frame or
    /// an input frame.
    /// These additional spoofees are patch points that get us to the output and input racks and a pass thru
    /// parameter that doesn't do anything to the audio but allows the Surface to communicate with the code file.
    /// </summary>
    public partial class FrameSelectObj : AudioObject
    {
        /// <summary>
        /// Input-stage settings mostly come as A and B pairs of the same spoof type, so a setting
        /// added for one input normally needs its twin for the other.
        /// </summary>
        private SpoofSwitch MicAmpSp;
        private SpoofSwitch Input_ABsp;
        private SpoofSwitch Input_AB_Modesp;
        private SpoofGain InputA_MixGainsp;
        private SpoofGain InputB_MixGainsp;
        private SpoofSwitch InputA_PhantomPWRsp;
        private SpoofSwitch InputB_PhantomPWRsp;
        private SpoofSwitch InputA_Linesp;
        private SpoofSwitch InputB_Linesp;
        private SpoofGain InputA_MicGainsp;
        private SpoofGain InputB_MicGainsp;
        private SpoofSwitch InputA_phasesp;
        private SpoofSwitch InputB_phasesp;
        private SpoofGain InputA_TrimGainsp;
        private SpoofGain InputB_TrimGainsp;
        private SpoofGain InputA_MicGainStereoOffsetsp;
        private SpoofGain InputB_MicGainStereoOffsetsp;
        private SpoofGain InputA_TrimStereoOffsetsp;
        private SpoofGain InputB_TrimStereoOffsetsp;
        /// <summary>
        /// Each input's delay is split into a time value and a separate on/off switch, so both must
        /// be consulted to know whether delay applies.
        /// </summary>
        private SpoofTime InputA_DelayValueSp;
        private SpoofTime InputB_DelayValueSp;
        private SpoofSwitch InputA_DelaySwSp;
        private SpoofSwitch InputB_DelaySwSp;
        private SpoofGain returntrimsp;
        private SpoofGain MicGainRightChannelsp;
        private SpoofGain DirectOutTrimSp;

        /// <summary>
        /// Public, unlike the B patch on the next line, so code outside the class can read or
        /// replace this reference directly.
        /// </summary>
        public SpoofSwitch16 InputMainA_AudioPatchSp;
        private SpoofSwitch16 InputMainB_AudioPatchSp;
        private SpoofSwitch16 InsertReturn_AudioPatchSp;
        private SpoofSwitch16 InsertSendOutput_AudioPatchSp;
        /// <summary>
        /// The LF, LMF, HMF and HF bands each have bypass, frequency, gain and Q, and LF and HF
        /// also have a shelf switch; HPF and LPF carry only bypass and frequency, with no gain or
        /// Q.
        /// </summary>
        private SpoofSwitch EQ_ByPassSp;
        private SpoofSwitch EQ_FlatSp;
        private SpoofSwitch HF_ByPassSp;
        private SpoofFreq HF_FreqSp;
        private SpoofGain HF_GainSp;
        private SpoofQ HF_QSp;
        private SpoofSwitch HF_ShelfSp;
        private SpoofSwitch HMF_ByPassSp;
        private SpoofFreq HMF_FreqSp;
        private SpoofGain HMF_GainSp;
        private SpoofQ HMF_QSp;
        private SpoofSwitch HPF_ByPassSp;
        private SpoofFreq HPF_FreqSp;
        private SpoofSwitch LF_ByPassSp;
        private SpoofFreq LF_FreqSp;
        private SpoofGain LF_GainSp;
        private SpoofQ LF_QSp;
        private SpoofSwitch LF_ShelfSp;
        private SpoofSwitch LMF_ByPassSp;
        private SpoofFreq LMF_FreqSp;
        private SpoofGain LMF_GainSp;
        private SpoofQ LMF_QSp;
        private SpoofSwitch LPF_ByPassSp;
        private SpoofFreq LPF_FreqSp;
        private SpoofSwitch EQ_FreqRangeSp;
        private SpoofGain Chain_CutBoostSp;
        private SpoofFreq Chain_FreqSp;
        private SpoofSwitch Chain_HIGH_ShelfSp;
        private SpoofSwitch Chain_InOutSp;
        private SpoofQ Chain_QSp;
        private SpoofSwitch Chain_ShelfSp;
        /// <summary>
        /// Compressor and gate parameters use SpoofTime for attack, hold and release and SpoofGain
        /// for levels, so time and level values stay in separate types.
        /// </summary>
        private SpoofTime Compressor_AttackTimeSp;
        private SpoofTime Compressor_CompHoldTimeSp;
        private SpoofGain Compressor_GainReductionSp;
        private SpoofSwitch Compressor_InOutSp;
        private SpoofSwitch Compressor_KneeSp;
        private SpoofGain Compressor_MakeUpGainSp;
        private SpoofRatio Compressor_RatioSp;
        private SpoofTime Compressor_ReleaseTimeSp;
        private SpoofSwitch Compressor_RMSSp;
        private SpoofGain Compressor_ThresholdLevelSp;
        private SpoofTime Gate_AttackTimeSp;
        private SpoofGain Gate_DepthSp;
        private SpoofSwitch Gate_GateStateSp;
        private SpoofTime Gate_HoldTimeSp;
        private SpoofSwitch Gate_InOutSp;
        private SpoofTime Gate_ReleaseTimeSp;
        private SpoofSwitch Gate_RMSSp;
        private SpoofGain Gate_ThresholdSp;
        /// <summary>
        /// Pan, sub-pan and balance are SpoofDegree values, while width is a SpoofPercentage.
        /// </summary>
        private SpoofDegree Mix_PanSp;
        private SpoofDegree Mix_SubPanSp;
        private SpoofPercentage Mix_WidthSp;
        private SpoofSwitch Pan_StateSp;
        private SpoofDegree Mix_BalanceSp;
        private SpoofSwitch OnButtonSp;
        private SpoofGain FaderSp;
        private SpoofString NameSp;
        private SpoofSwitch Modesp;
        private SpoofSwitch ModeCopysp;
        private SpoofSwitch SourceSp;
        private SpoofSwitch StereoSp;
        private SpoofGain DirectOutSp;
        /// <summary>
        /// Separate from returntrimsp declared above: C# names are case-sensitive, so these are two
        /// distinct fields of the same type.
        /// </summary>
        private SpoofGain ReturnTrimSp;
        /// <summary>
        /// Public like the A input patch, so outside code can reach this switch without going
        /// through the class.
        /// </summary>
        public SpoofSwitch InsertSwSp;
        private SpoofSwitch16 InsertReturn_AudioPatchOutputSp;
        private SpoofSwitch16 InsertSend_AudioPatchSp;
        private SpoofSwitch16 OutputPatch_AudioPatchSp;
        private SpoofSwitch16 DirectOutputPatch_AudioPatchSp;
        /// <summary>
        /// As with the input delays, output delay keeps its switch and time apart.
        /// </summary>
        private SpoofSwitch TimeDelaySwSp;
        private SpoofTime TimeDelaySp;
        private SpoofSwitch GEQ_OnSp;
        private SpoofGain GEQ_GainSp;
        private SpoofSwitch GEQ_FlatSp;
        /// <summary>
        /// Channel being copied in copy mode (CopyTo).
        /// </summary>
        public BaseObject CopyChannel { get; set; }

        /// <summary>
        /// Right Channel being copied in copy mode (CopyTo).
        /// </summary>
        public BaseObject CopyChannelRight { get; set; }

        /// <summary>
        /// Kept private, so only code inside the class can reach this manager.
        /// </summary>
        private DeviceManager MySurfaceManager { get; set; }

        private FrameType MyType;
    }
}
