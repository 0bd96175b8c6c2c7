/*
 * Builds, for one console channel, a full set of proxy control objects that each target one state
 * variable of that channel. The constructor's Input flag picks either the input-channel variable
 * set or the bus-channel variable set. Each proxy is created around the copied channel and then
 * given its state-variable ID with SetSV. In the input branch, part of that set is also recorded
 * in InputSpoofMap, so a proxy can be looked back up to its named ID. Per-bus and graphic-EQ
 * controls are generated in loops whose IDs step by a fixed stride from a base number. When every
 * proxy for the branch exists, the constructor passes the frame type to CreateInputLists or
 * CreateOutputLists, which fill the grouped list fields declared at the end.
 */
using System.Collections.Generic;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Galritra.Methods;

namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {

        #region Objects and variables

        #region Input Objects

        //Input Specific
        public SpoofSwitch Input_AB_Modesp;

        /// <summary>
        /// Created only by the input branch, bound to IN_MODE and entered in InputSpoofMap; for an
        /// output frame it stays null.
        /// </summary>
        public SpoofSwitch Input_ABsp;

        /// <summary>
        /// Per-pair send controls, one slot for each two output channels. The integer division
        /// drops an odd last channel: 9 outputs give 4 slots, 8 give 4. These arrays are filled
        /// only by the input branch; for output frames every slot stays null.
        /// </summary>
        private readonly SpoofGain[] Bus_leftGainSp = new SpoofGain[BaseObject.MaxOutputChannels / 2];
        private readonly SpoofSwitch[] Bus_leftOnSwSp = new SpoofSwitch[BaseObject.MaxOutputChannels / 2];
        private readonly SpoofSwitch[] Bus_leftPTGSp = new SpoofSwitch[BaseObject.MaxOutputChannels / 2];
        /// <summary>
        /// Like the other left-side arrays, slot i is bound to an ID in the block of ten that
        /// starts at 163 + 10*i; for this array the offset within the block is 2 (165 + 10*i).
        /// </summary>
        private readonly SpoofSwitch[] Bus_leftSourceSwSp = new SpoofSwitch[BaseObject.MaxOutputChannels / 2];
        private readonly SpoofSwitch[] Bus_leftVcaCtrlSwSp = new SpoofSwitch[BaseObject.MaxOutputChannels / 2];

        //Input Busses
        private readonly SpoofDegree[] Bus_PanSp = new SpoofDegree[BaseObject.MaxOutputChannels / 2];

        /// <summary>
        /// Right-side counterparts of the left-side pair arrays, filled in the same loop and with
        /// the same slot count. Their IDs sit at offsets 6 to 9 of each block of ten, so with i = 0
        /// the right gain gets 172.
        /// </summary>
        private readonly SpoofGain[] Bus_RightGainSp = new SpoofGain[BaseObject.MaxOutputChannels / 2];
        private readonly SpoofSwitch[] Bus_RightOnSwSp = new SpoofSwitch[BaseObject.MaxOutputChannels / 2];

        /// <summary>
        /// Offset 7 of each pair block: slot 0 gets 170 and slot 1 gets 180.
        /// </summary>
        private readonly SpoofSwitch[] Bus_RightSourceSwSp = new SpoofSwitch[BaseObject.MaxOutputChannels / 2];

        /// <summary>
        /// Offset 8 of each pair block: slot 0 gets 171 and slot 1 gets 181.
        /// </summary>
        private readonly SpoofSwitch[] Bus_RightVcaCtrlSwSp = new SpoofSwitch[BaseObject.MaxOutputChannels / 2];
        /// <summary>
        /// Maps a proxy back to its named input ID. Only the input branch adds to it, and only for
        /// the mode, level, phantom, line, mic, polarity, trim, offset, delay, return-trim,
        /// direct-trim and insert-switch controls. EQ, dynamics, pan, patch and per-bus proxies are
        /// never entered. Dictionary.Add throws if the same key is added twice, so each proxy may
        /// be entered only once.
        /// </summary>
        public Dictionary<SpoofMessage, StateVariableIDs.InputChannelSvIds> InputSpoofMap = new Dictionary<SpoofMessage, StateVariableIDs.InputChannelSvIds>();
        public Dictionary<SpoofMessage, StateVariableIDs.OutputChannelSvIds> OutputSpoofMap = new Dictionary<SpoofMessage, StateVariableIDs.OutputChannelSvIds>();
        /// <summary>
        /// Input-only level controls for the A and B sources, bound to LEVEL_A and LEVEL_B and both
        /// entered in InputSpoofMap.
        /// </summary>
        public SpoofGain InputA_MixGainsp;

        public SpoofSwitch InputA_phasesp;

        public SpoofSwitch InputA_Linesp;

        /// <summary>
        /// Input-only mic gain for source A, bound to MIC_A; its B twin below uses MIC_B.
        /// </summary>
        public SpoofGain InputA_MicGainsp;

        /// <summary>
        /// Bound to sv_CAL_GAIN_A_OFFSET; the B field below takes sv_CAL_GAIN_B_OFFSET. Both are
        /// input-only and both are mapped.
        /// </summary>
        public SpoofGain InputA_MicGainStereoOffsetsp;

        /// <summary>
        /// In the input branch this tracks TRIM_A. The output branch reuses this same field for
        /// MASTER_TRIM, so what it controls depends on which branch built the object.
        /// </summary>
        public SpoofGain InputA_TrimGainsp;

        /// <summary>
        /// Bound to TRIM_OFFSET, while the B counterpart below is bound to TRIM_B_OFFSET.
        /// </summary>
        public SpoofGain InputA_TrimStereoOffsetsp;

        public SpoofSwitch InputA_PhantomPWRsp;

        /// <summary>
        /// Input-only delay time for source A (DELAY_SEC_A). It is paired with InputA_DelaySwSp,
        /// which carries DELAY_SWITCH_A.
        /// </summary>
        public SpoofTime InputA_DelayValueSp;

        public SpoofSwitch InputA_DelaySwSp;

        public SpoofGain InputB_MixGainsp;

        public SpoofSwitch InputB_phasesp;

        public SpoofSwitch InputB_Linesp;

        public SpoofGain InputB_MicGainsp;

        public SpoofGain InputB_MicGainStereoOffsetsp;

        public SpoofGain InputB_TrimGainsp;

        public SpoofGain InputB_TrimStereoOffsetsp;

        public SpoofSwitch InputB_PhantomPWRsp;

        public SpoofTime InputB_DelayValueSp;

        public SpoofSwitch InputB_DelaySwSp;

        /// <summary>
        /// Input-only and bound to sv_PRE_GAIN_OFFSET. It is the only control here whose name
        /// refers to the right channel, and it lives on the same IChan as every other proxy.
        /// </summary>
        public SpoofGain MicGainRightChannelsp;

        /// <summary>
        /// Input-only direct-out trim (DIRECT_TRIM). Output frames use DirectOutSp instead, so code
        /// that handles both frame kinds must pick the field that matches the branch.
        /// </summary>
        public SpoofGain DirectOutTrimSp;

        /// <summary>
        /// Set by both branches, each time with INSERT_IN from that branch's own ID set. Only the
        /// input branch also enters it in InputSpoofMap.
        /// </summary>
        public SpoofSwitch InsertSwSp;

        /// <summary>
        /// Full-width bus controls, one slot per output channel. Only the output branch fills them,
        /// using a stride of four IDs from base 95, so every slot is null for input frames.
        /// </summary>
        private readonly SpoofGain[] Bus_GainSp = new SpoofGain[BaseObject.MaxOutputChannels];
        private readonly SpoofSwitch[] Bus_EnableSp = new SpoofSwitch[BaseObject.MaxOutputChannels];
        /// <summary>
        /// Slot i takes ID 96 + 4*i, for example 100 for i = 1.
        /// </summary>
        private readonly SpoofString[] Bus_NameSp = new SpoofString[BaseObject.MaxOutputChannels];
        private readonly SpoofSwitch[] Bus_OnSwSp = new SpoofSwitch[BaseObject.MaxOutputChannels];

        //Input Mic Processing
        public SpoofSwitch HPF_ByPassSp;
        /// <summary>
        /// The filter and EQ fields from here on are shared by both branches. The same field is
        /// bound to an input-channel ID or a bus-channel ID depending on the frame kind. Neither
        /// branch adds them to InputSpoofMap.
        /// </summary>
        public SpoofFreq HPF_FreqSp;

        public SpoofSwitch LF_ByPassSp;
        public SpoofFreq LF_FreqSp;
        public SpoofGain LF_GainSp;
        public SpoofQ LF_QSp;
        /// <summary>
        /// Shelf switch for the low band. Only the low and high bands have one; the two mid bands
        /// have none.
        /// </summary>
        public SpoofSwitch LF_ShelfSp;

        public SpoofSwitch LMF_ByPassSp;
        public SpoofFreq LMF_FreqSp;
        public SpoofGain LMF_GainSp;
        public SpoofQ LMF_QSp;

        public SpoofSwitch HMF_ByPassSp;
        public SpoofFreq HMF_FreqSp;
        public SpoofGain HMF_GainSp;
        public SpoofQ HMF_QSp;

        public SpoofSwitch HF_ByPassSp;
        public SpoofFreq HF_FreqSp;
        public SpoofGain HF_GainSp;
        public SpoofQ HF_QSp;
        public SpoofSwitch HF_ShelfSp;

        public SpoofSwitch LPF_ByPassSp;
        public SpoofFreq LPF_FreqSp;

        /// <summary>
        /// The EQ-wide switches (range, cut/boost in, flat) are created by both branches from
        /// same-named IDs in each ID set.
        /// </summary>
        public SpoofSwitch EQ_FreqRangeSp;

        public SpoofSwitch EQ_ByPassSp;
        public SpoofSwitch EQ_FlatSp;

        //Input Dynamics Processing
        public SpoofGain Chain_CutBoostSp;
        /// <summary>
        /// The chain-filter fields are shared by both branches and bound to the CHAIN_* IDs of
        /// whichever set is in use.
        /// </summary>
        public SpoofFreq Chain_FreqSp;
        public SpoofSwitch Chain_HIGH_ShelfSp;
        public SpoofSwitch Chain_InOutSp;
        public SpoofQ Chain_QSp;
        public SpoofSwitch Chain_ShelfSp;

        /// <summary>
        /// Compressor controls are shared by both branches. The one exception is
        /// Compressor_GainReductionSp, which only the input branch creates.
        /// </summary>
        public SpoofTime Compressor_AttackTimeSp;
        public SpoofTime Compressor_CompHoldTimeSp;
        /// <summary>
        /// Input-only; it stays null for output frames.
        /// </summary>
        public SpoofGain Compressor_GainReductionSp;
        public SpoofSwitch Compressor_InOutSp;
        public SpoofSwitch Compressor_KneeSp;
        public SpoofGain Compressor_MakeUpGainSp;
        public SpoofRatio Compressor_RatioSp;
        public SpoofTime Compressor_ReleaseTimeSp;
        public SpoofSwitch Compressor_RMSSp;
        public SpoofGain Compressor_ThresholdLevelSp;

        /// <summary>
        /// Gate controls are created only by the input branch, so every Gate_* field is null on an
        /// output frame.
        /// </summary>
        public SpoofTime Gate_AttackTimeSp;
        public SpoofGain Gate_DepthSp;
        public SpoofSwitch Gate_GateStateSp;
        public SpoofTime Gate_HoldTimeSp;
        public SpoofSwitch Gate_InOutSp;
        public SpoofTime Gate_ReleaseTimeSp;
        public SpoofSwitch Gate_RMSSp;
        public SpoofGain Gate_ThresholdSp;

        /// <summary>
        /// The input branch binds this and the Mix_* fields to literal numeric IDs. The output
        /// branch binds them to named BUS_PAN_* IDs.
        /// </summary>
        public SpoofSwitch Pan_StateSp;
        public SpoofDegree Mix_BalanceSp;
        public SpoofDegree Mix_PanSp;
        /// <summary>
        /// Input-only sub-pan; the output branch has no counterpart, so it stays null there.
        /// </summary>
        public SpoofDegree Mix_SubPanSp;
        public SpoofPercentage Mix_WidthSp;

        public SpoofSwitch ReturnTrim_OR_DirectPatch_Button;

        /// <summary>
        /// Input-only 16-bit patch selectors for the A and B sources. They are not entered in
        /// InputSpoofMap.
        /// </summary>
        public SpoofSwitch16 InputMainA_AudioPatchSp;
        public SpoofSwitch16 InputMainB_AudioPatchSp;

        //Output Specific
        public SpoofSwitch Modesp;
        /// <summary>
        /// Output-only copy of the bus mode (BUS_MODE_COPY).
        /// </summary>
        public SpoofSwitch ModeCopysp;
        /// <summary>
        /// Output-only, bound to LINK_0_1.
        /// </summary>
        public SpoofSwitch StereoSp;
        /// <summary>
        /// Output-only direct-out trim; input frames use DirectOutTrimSp.
        /// </summary>
        public SpoofGain DirectOutSp;
        /// <summary>
        /// Output-only and bound to the bus RETURN_TRIM. It differs from returntrimsp on the next
        /// line only by letter case: that field is input-only and bound to the input RETURN_TRIM.
        /// </summary>
        public SpoofGain ReturnTrimSp;
        public SpoofGain returntrimsp;
        /// <summary>
        /// These two insert patch selectors are built only by the input branch (INSERT_PATCH_IN and
        /// INSERT_PATCH_OUT).
        /// </summary>
        public SpoofSwitch16 InsertReturn_AudioPatchSp;
        public SpoofSwitch16 InsertSendOutput_AudioPatchSp;
        /// <summary>
        /// These four patch selectors are built only by the output branch, from the bus IDs
        /// INSERT_IN_PATCH, INSERT_OUT_PATCH, OUTPUT_PATCH and DIRECT_OUT_PATCH.
        /// </summary>
        public SpoofSwitch16 InsertReturn_AudioPatchOutputSp;
        public SpoofSwitch16 InsertSend_AudioPatchSp;
        public SpoofSwitch16 OutputPatch_AudioPatchSp;
        public SpoofSwitch16 DirectOutputPatch_AudioPatchSp;

        #endregion Input Objects

        #region Output Objects

        public SpoofSwitch StereoButton;
        //EQ
        private readonly SpoofSwitch[] GEQColourSwitch_Sp = new SpoofSwitch[31];
        private readonly SpoofSwitch[] GEQONSwitch_Sp = new SpoofSwitch[31];
        private readonly SpoofGain[] GraphicsEqArraySp = new SpoofGain[31];
        /// <summary>
        /// The GEQ master gain, flat and on switches are output-only, bound to GEQ_MASTER_GAIN,
        /// GEQ_FLAT and GEQ_IN.
        /// </summary>
        public SpoofGain GEQ_GainSp;
        public SpoofSwitch GEQ_FlatSp;
        public SpoofSwitch GEQ_OnSp;
        // Busses
        public SpoofSwitch SourceSp;
        /// <summary>
        /// Set by both branches: BUS_SEND_LEVEL on input frames and BUS_MASTER_LEVEL on output
        /// frames.
        /// </summary>
        public SpoofGain FaderSp;
        /// <summary>
        /// Set by both branches: BUS_SEND_ENABLE on input frames and BUS_ENABLE on output frames.
        /// </summary>
        public SpoofSwitch OnButtonSp;

        /// <summary>
        /// The send-delay switch and time are output-only (BUS_SEND_DELAY_IN and BUS_SEND_DELAY).
        /// </summary>
        public SpoofSwitch TimeDelaySwSp;
        public SpoofTime TimeDelaySp;
        /// <summary>
        /// In C#, instance field initializers run before the base constructor call. So this list
        /// and the other grouped lists already exist, empty, when the constructor body reaches
        /// CreateInputLists or CreateOutputLists.
        /// </summary>
        public List<List<SpoofMessage>> EQSectionOut = new List<List<SpoofMessage>>();
        /// <summary>
        /// The elements here are SpoofMessage arrays rather than single messages, giving three
        /// levels: outer list, inner list, array.
        /// </summary>
        public List<List<SpoofMessage[]>> GEQList = new List<List<SpoofMessage[]>>();
        public List<List<SpoofMessage[]>> Matrix = new List<List<SpoofMessage[]>>();

        public List<List<SpoofMessage>> OutputDynamics = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> PanSectionOutput = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> FakeMatrix = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> MiscSectionOutput = new List<List<SpoofMessage>>();

        #endregion Output Objects

        /// <summary>
        /// Frame kinds stored in MyType and passed to the list builders. The members take implicit
        /// values from 0 in declared order, so inserting one shifts the numbers of every later
        /// member.
        /// </summary>
        public enum FrameType
        {
            Ax,
            Sw,
            At, Xp, Xf, Xe,
            S6, S7, S8, S9, S10, S11, S12, Sc,
            Bl, Br,
            Bxp, Bap,
            Blr, Blrxp,
            Bmn, Bmf,
            Bou, Buo,
            Int,
            Rp,
            AX4

        }

        /// <summary>
        /// Set once, from FType, at the start of construction.
        /// </summary>
        public FrameType MyType;

        /// <summary>
        /// IChan is the channel every proxy targets. When Input is true it must be an InputChannel:
        /// the cast throws InvalidCastException for any other type, and a null IChan fails when
        /// PairedChannel is read.
        /// </summary>
        public FrameSelectObj(DeviceManager dm, BaseObject IChan, bool Input, FrameType FType)
            : base(dm)
        {

            // Keeps the same device manager that was handed to the base constructor.
            this.MySurfaceManager = dm;
            CopyChannel = IChan;
            MyType = FType;
            #region Input

            // The branch is chosen once per object. Fields that belong only to the other branch
            // are never assigned and stay null.
            if (Input)
            {
                // Resolved before any proxy is created, so a bad IChan fails here before any
                // control is built.
                CopyChannelRight = ((InputChannel) this.CopyChannel).PairedChannel;

                // Each control follows the same three steps: construct it around IChan, cast the
                // enum ID to ushort for SetSV, then record the pair in InputSpoofMap.
                this.Input_ABsp = new SpoofSwitch(IChan);
                this.Input_ABsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.IN_MODE);
                this.InputSpoofMap.Add(Input_ABsp, StateVariableIDs.InputChannelSvIds.IN_MODE);
                this.Input_AB_Modesp = new SpoofSwitch(IChan);
                this.Input_AB_Modesp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.AB);
                this.InputSpoofMap.Add(Input_AB_Modesp, StateVariableIDs.InputChannelSvIds.AB);
                this.InputA_MixGainsp = new SpoofGain(IChan);
                this.InputA_MixGainsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LEVEL_A);
                this.InputSpoofMap.Add(InputA_MixGainsp, StateVariableIDs.InputChannelSvIds.LEVEL_A);
                this.InputB_MixGainsp = new SpoofGain(IChan);
                this.InputB_MixGainsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LEVEL_B);
                this.InputSpoofMap.Add(InputB_MixGainsp, StateVariableIDs.InputChannelSvIds.LEVEL_B);
                this.InputA_PhantomPWRsp = new SpoofSwitch(IChan);
                this.InputA_PhantomPWRsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.PHANTOM_A);
                this.InputSpoofMap.Add(InputA_PhantomPWRsp, StateVariableIDs.InputChannelSvIds.PHANTOM_A);
                this.InputB_PhantomPWRsp = new SpoofSwitch(IChan);
                this.InputB_PhantomPWRsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.PHANTOM_B);
                this.InputSpoofMap.Add(InputB_PhantomPWRsp, StateVariableIDs.InputChannelSvIds.PHANTOM_B);
                this.InputA_Linesp = new SpoofSwitch(IChan);
                this.InputA_Linesp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LINE_A);
                this.InputSpoofMap.Add(InputA_Linesp, StateVariableIDs.InputChannelSvIds.LINE_A);
                this.InputB_Linesp = new SpoofSwitch(IChan);
                this.InputB_Linesp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LINE_B);
                this.InputSpoofMap.Add(InputB_Linesp, StateVariableIDs.InputChannelSvIds.LINE_B);
                this.InputA_MicGainsp = new SpoofGain(IChan);
                this.InputA_MicGainsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.MIC_A);
                this.InputSpoofMap.Add(InputA_MicGainsp, StateVariableIDs.InputChannelSvIds.MIC_A);
                this.InputB_MicGainsp = new SpoofGain(IChan);
                this.InputB_MicGainsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.MIC_B);
                this.InputSpoofMap.Add(InputB_MicGainsp, StateVariableIDs.InputChannelSvIds.MIC_B);
                this.InputA_phasesp = new SpoofSwitch(IChan);
                this.InputA_phasesp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.POLARITY_A);
                this.InputSpoofMap.Add(InputA_phasesp, StateVariableIDs.InputChannelSvIds.POLARITY_A);
                this.InputB_phasesp = new SpoofSwitch(IChan);
                this.InputB_phasesp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.POLARITY_B);
                this.InputSpoofMap.Add(InputB_phasesp, StateVariableIDs.InputChannelSvIds.POLARITY_B);
                this.InputA_TrimGainsp = new SpoofGain(IChan);
                this.InputA_TrimGainsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.TRIM_A);
                this.InputSpoofMap.Add(InputA_TrimGainsp, StateVariableIDs.InputChannelSvIds.TRIM_A);
                this.InputB_TrimGainsp = new SpoofGain(IChan);
                this.InputB_TrimGainsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.TRIM_B);
                this.InputSpoofMap.Add(InputB_TrimGainsp, StateVariableIDs.InputChannelSvIds.TRIM_B);
                // This is the lower-case returntrimsp, not the output-branch ReturnTrimSp.
                this.returntrimsp = new SpoofGain(IChan);
                this.returntrimsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.RETURN_TRIM);
                this.InputSpoofMap.Add(returntrimsp, StateVariableIDs.InputChannelSvIds.RETURN_TRIM);
                this.MicGainRightChannelsp = new SpoofGain(IChan);
                // The pre-gain offset ID is stored in the field named for the right-channel mic
                // gain.
                this.MicGainRightChannelsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.sv_PRE_GAIN_OFFSET);
                this.InputSpoofMap.Add(MicGainRightChannelsp, StateVariableIDs.InputChannelSvIds.sv_PRE_GAIN_OFFSET);
                this.InputA_MicGainStereoOffsetsp = new SpoofGain(IChan);
                this.InputA_MicGainStereoOffsetsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.sv_CAL_GAIN_A_OFFSET);
                this.InputSpoofMap.Add(InputA_MicGainStereoOffsetsp, StateVariableIDs.InputChannelSvIds.sv_CAL_GAIN_A_OFFSET);
                this.InputB_MicGainStereoOffsetsp = new SpoofGain(IChan);
                this.InputB_MicGainStereoOffsetsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.sv_CAL_GAIN_B_OFFSET);
                this.InputSpoofMap.Add(InputB_MicGainStereoOffsetsp, StateVariableIDs.InputChannelSvIds.sv_CAL_GAIN_B_OFFSET);
                this.InputA_TrimStereoOffsetsp = new SpoofGain(IChan);
                this.InputA_TrimStereoOffsetsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.TRIM_OFFSET);
                this.InputSpoofMap.Add(InputA_TrimStereoOffsetsp, StateVariableIDs.InputChannelSvIds.TRIM_OFFSET);
                this.InputB_TrimStereoOffsetsp = new SpoofGain(IChan);
                this.InputB_TrimStereoOffsetsp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.TRIM_B_OFFSET);
                this.InputSpoofMap.Add(InputB_TrimStereoOffsetsp, StateVariableIDs.InputChannelSvIds.TRIM_B_OFFSET);
                this.InputA_DelayValueSp = new SpoofTime(IChan);
                this.InputA_DelayValueSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.DELAY_SEC_A);
                this.InputSpoofMap.Add(InputA_DelayValueSp, StateVariableIDs.InputChannelSvIds.DELAY_SEC_A);
                this.InputB_DelayValueSp = new SpoofTime(IChan);
                this.InputB_DelayValueSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.DELAY_SEC_B);
                this.InputSpoofMap.Add(InputB_DelayValueSp, StateVariableIDs.InputChannelSvIds.DELAY_SEC_B);
                this.InputA_DelaySwSp = new SpoofSwitch(IChan);
                this.InputA_DelaySwSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.DELAY_SWITCH_A);
                this.InputSpoofMap.Add(this.InputA_DelaySwSp, StateVariableIDs.InputChannelSvIds.DELAY_SWITCH_A);
                this.InputB_DelaySwSp = new SpoofSwitch(IChan);
                this.InputB_DelaySwSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.DELAY_SWITCH_B);
                this.InputSpoofMap.Add(InputB_DelaySwSp, StateVariableIDs.InputChannelSvIds.DELAY_SWITCH_B);
                this.DirectOutTrimSp = new SpoofGain(IChan);
                this.DirectOutTrimSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.DIRECT_TRIM);
                this.InputSpoofMap.Add(DirectOutTrimSp, StateVariableIDs.InputChannelSvIds.DIRECT_TRIM);
                this.InsertSwSp = new SpoofSwitch(IChan);
                this.InsertSwSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.INSERT_IN);
                this.InputSpoofMap.Add(InsertSwSp, StateVariableIDs.InputChannelSvIds.INSERT_IN);
                // From here to the end of the input branch, controls get an ID but no
                // InputSpoofMap entry, so a map lookup finds none of them.
                this.InputMainA_AudioPatchSp = new SpoofSwitch16(IChan);
                this.InputMainA_AudioPatchSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.INPUT_PATCH_A);
                this.InputMainB_AudioPatchSp = new SpoofSwitch16(IChan);
                this.InputMainB_AudioPatchSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.INPUT_PATCH_B);
                this.InsertReturn_AudioPatchSp = new SpoofSwitch16(IChan);
                this.InsertReturn_AudioPatchSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.INSERT_PATCH_IN);
                this.InsertSendOutput_AudioPatchSp = new SpoofSwitch16(IChan);
                this.InsertSendOutput_AudioPatchSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.INSERT_PATCH_OUT);

                // The input EQ block uses the *_BAND_* and *_PASS_* names of the input ID set; the
                // output branch binds the same fields to the *_FILTER_* names.
                this.EQ_FreqRangeSp = new SpoofSwitch(IChan);
                this.EQ_FreqRangeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.EQ_FREQ_RANGE);
                this.EQ_ByPassSp = new SpoofSwitch(IChan);
                this.EQ_ByPassSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.EQ_CUT_BOOST_IN);
                this.EQ_FlatSp = new SpoofSwitch(IChan);
                this.EQ_FlatSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.EQ_CUT_BOOST_FLAT);
                this.HPF_ByPassSp = new SpoofSwitch(IChan);
                this.HPF_ByPassSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HI_PASS_IN);
                this.HPF_FreqSp = new SpoofFreq(IChan);
                this.HPF_FreqSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HI_PASS_FREQUENCY);
                this.LF_ByPassSp = new SpoofSwitch(IChan);
                this.LF_ByPassSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LF_BAND_IN);
                this.LF_FreqSp = new SpoofFreq(IChan);
                this.LF_FreqSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LF_BAND_FREQUENCY);
                this.LF_GainSp = new SpoofGain(IChan);
                this.LF_GainSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LF_BAND_GAIN);
                this.LF_QSp = new SpoofQ(IChan);
                this.LF_QSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LF_BAND_Q);
                this.LF_ShelfSp = new SpoofSwitch(IChan);
                this.LF_ShelfSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LF_BAND_SHELF_IN);
                this.LMF_ByPassSp = new SpoofSwitch(IChan);
                this.LMF_ByPassSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LO_MID_BAND_IN);
                this.LMF_FreqSp = new SpoofFreq(IChan);
                this.LMF_FreqSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LO_MID_BAND_FREQUENCY);
                this.LMF_GainSp = new SpoofGain(IChan);
                this.LMF_GainSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LO_MID_BAND_GAIN);
                this.LMF_QSp = new SpoofQ(IChan);
                this.LMF_QSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LO_MID_BAND_Q);
                this.HMF_ByPassSp = new SpoofSwitch(IChan);
                this.HMF_ByPassSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HI_MID_BAND_IN);
                this.HMF_FreqSp = new SpoofFreq(IChan);
                this.HMF_FreqSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HI_MID_BAND_FREQUENCY);
                this.HMF_GainSp = new SpoofGain(IChan);
                this.HMF_GainSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HI_MID_BAND_GAIN);
                this.HMF_QSp = new SpoofQ(IChan);
                this.HMF_QSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HI_MID_BAND_Q);
                this.HF_ByPassSp = new SpoofSwitch(IChan);
                this.HF_ByPassSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HF_BAND_IN);
                this.HF_FreqSp = new SpoofFreq(IChan);
                this.HF_FreqSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HF_BAND_FREQUENCY);
                this.HF_GainSp = new SpoofGain(IChan);
                this.HF_GainSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HF_BAND_GAIN);
                this.HF_QSp = new SpoofQ(IChan);
                this.HF_QSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HF_BAND_Q);
                this.HF_ShelfSp = new SpoofSwitch(IChan);
                this.HF_ShelfSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.HF_BAND_SHELF_IN);
                this.LPF_ByPassSp = new SpoofSwitch(IChan);
                this.LPF_ByPassSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LO_PASS_IN);
                this.LPF_FreqSp = new SpoofFreq(IChan);
                this.LPF_FreqSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.LO_PASS_FREQUENCY);

                this.Chain_CutBoostSp = new SpoofGain(IChan);
                this.Chain_CutBoostSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.CHAIN_CUT_BOOST);
                this.Chain_FreqSp = new SpoofFreq(IChan);
                this.Chain_FreqSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.CHAIN_FREQUENCY);
                this.Chain_HIGH_ShelfSp = new SpoofSwitch(IChan);
                this.Chain_HIGH_ShelfSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.CHAIN_HF_SHELF);
                this.Chain_InOutSp = new SpoofSwitch(IChan);
                this.Chain_InOutSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.CHAIN_IN_OUT);
                this.Chain_QSp = new SpoofQ(IChan);
                this.Chain_QSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.CHAIN_Q);
                this.Chain_ShelfSp = new SpoofSwitch(IChan);
                this.Chain_ShelfSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.CHAIN_SHELF);
                this.Compressor_AttackTimeSp = new SpoofTime(IChan);
                this.Compressor_AttackTimeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_ATTACK);
                this.Compressor_CompHoldTimeSp = new SpoofTime(IChan);
                this.Compressor_CompHoldTimeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_HOLD);
                this.Compressor_GainReductionSp = new SpoofGain(IChan);
                this.Compressor_GainReductionSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_GAIN_REDUCTION);
                this.Compressor_InOutSp = new SpoofSwitch(IChan);
                this.Compressor_InOutSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_IN_OUT);
                this.Compressor_KneeSp = new SpoofSwitch(IChan);
                this.Compressor_KneeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_KNEE_SWITCH);
                this.Compressor_MakeUpGainSp = new SpoofGain(IChan);
                this.Compressor_MakeUpGainSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_MAKEUP);
                this.Compressor_RatioSp = new SpoofRatio(IChan);
                this.Compressor_RatioSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_RATIO);
                this.Compressor_ReleaseTimeSp = new SpoofTime(IChan);
                this.Compressor_ReleaseTimeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_RELEASE);
                this.Compressor_RMSSp = new SpoofSwitch(IChan);
                this.Compressor_RMSSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_RMS);
                this.Compressor_ThresholdLevelSp = new SpoofGain(IChan);
                this.Compressor_ThresholdLevelSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.COMPRESSOR_THRESHOLD);
                this.Gate_AttackTimeSp = new SpoofTime(IChan);
                this.Gate_AttackTimeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_ATTACK);
                this.Gate_DepthSp = new SpoofGain(IChan);
                this.Gate_DepthSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_DEPTH);
                this.Gate_GateStateSp = new SpoofSwitch(IChan);
                this.Gate_GateStateSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_ON_OFF_BUTTON);
                this.Gate_HoldTimeSp = new SpoofTime(IChan);
                this.Gate_HoldTimeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_HOLD);
                this.Gate_InOutSp = new SpoofSwitch(IChan);
                this.Gate_InOutSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_IN_OUT);
                this.Gate_ReleaseTimeSp = new SpoofTime(IChan);
                this.Gate_ReleaseTimeSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_RELEASE);
                this.Gate_RMSSp = new SpoofSwitch(IChan);
                this.Gate_RMSSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_RMS);
                this.Gate_ThresholdSp = new SpoofGain(IChan);
                this.Gate_ThresholdSp.SetSV((ushort)StateVariableIDs.InputChannelSvIds.GATE_THRESHOLD);
                this.Pan_StateSp = new SpoofSwitch(IChan);
                // These five pan controls take bare numeric IDs rather than enum members; the
                // numbers are passed to SetSV as they stand.
                this.Pan_StateSp.SetSV(611);
                this.Mix_BalanceSp = new SpoofDegree(IChan);
                this.Mix_BalanceSp.SetSV(609);
                this.Mix_PanSp = new SpoofDegree(IChan);
                this.Mix_PanSp.SetSV(607);
                this.Mix_SubPanSp = new SpoofDegree(IChan);
                this.Mix_SubPanSp.SetSV(610);
                this.Mix_WidthSp = new SpoofPercentage(IChan);
                this.Mix_WidthSp.SetSV(608);

                // Each send pair takes a block of ten consecutive IDs, so num2 is the stride
                // between pair i and pair i + 1.
                ushort num2 = (ushort)10;
                ushort num3 = 0;
                // The bound is half of MaxOutputChannels, matching the length of the ten pair
                // arrays. Each iteration fills the same slot in every one of them.
                for (int i = 0; i < ((BaseObject.MaxOutputChannels) / 2); i++)
                {
                    // The product is computed as an int and truncated to ushort. For i = 3, num3 =
                    // 30, so that pair's block runs from 193 to 202.
                    num3 = (ushort)(i * num2);
                    this.Bus_leftGainSp[i] = new SpoofGain(IChan);
                    // Within a block the offsets run 163 pan, 164 left on, 165 left source, 166
                    // left VCA, 167 left gain, 168 left PTG, 169 right on, 170 right source, 171
                    // right VCA, 172 right gain. For i = 1 the left gain is 177.
                    this.Bus_leftGainSp[i].SetSV((ushort)(167 + num3));
                    this.Bus_leftOnSwSp[i] = new SpoofSwitch(IChan);
                    this.Bus_leftOnSwSp[i].SetSV((ushort)(164 + num3));
                    this.Bus_leftPTGSp[i] = new SpoofSwitch(IChan);
                    this.Bus_leftPTGSp[i].SetSV((ushort)(168 + num3));
                    this.Bus_leftSourceSwSp[i] = new SpoofSwitch(IChan);
                    this.Bus_leftSourceSwSp[i].SetSV((ushort)(165 + num3));
                    this.Bus_leftVcaCtrlSwSp[i] = new SpoofSwitch(IChan);
                    this.Bus_leftVcaCtrlSwSp[i].SetSV((ushort)(166 + num3));
                    this.Bus_PanSp[i] = new SpoofDegree(IChan);
                    this.Bus_PanSp[i].SetSV((ushort)(163 + num3));
                    this.Bus_RightGainSp[i] = new SpoofGain(IChan);
                    this.Bus_RightGainSp[i].SetSV((ushort)(172 + num3));
                    this.Bus_RightOnSwSp[i] = new SpoofSwitch(IChan);
                    this.Bus_RightOnSwSp[i].SetSV((ushort)(169 + num3));
                    this.Bus_RightSourceSwSp[i] = new SpoofSwitch(IChan);
                    this.Bus_RightSourceSwSp[i].SetSV((ushort)(170 + num3));
                    this.Bus_RightVcaCtrlSwSp[i] = new SpoofSwitch(IChan);
                    this.Bus_RightVcaCtrlSwSp[i].SetSV((ushort)(171 + num3));
                }

                // The bus send enable and level go into OnButtonSp and FaderSp, the same fields
                // the output branch uses for the bus enable and master level.
                this.OnButtonSp = new SpoofSwitch(IChan);
                this.OnButtonSp.SetSV((ushort)(StateVariableIDs.InputChannelSvIds.BUS_SEND_ENABLE));
                this.FaderSp = new SpoofGain(IChan);
                this.FaderSp.SetSV((ushort)(StateVariableIDs.InputChannelSvIds.BUS_SEND_LEVEL));
                // The input branch takes its mode and name IDs from OutputChannelSvIds, not
                // InputChannelSvIds.
                this.Modesp = new SpoofSwitch(IChan);
                this.Modesp.SetSV((ushort)StateVariableIDs.OutputChannelSvIds.OUT_MODE);
                this.NameSp = new SpoofString(IChan);
                this.NameSp.SetSV((ushort)StateVariableIDs.OutputChannelSvIds.CHAN_NAME);
                // Called last, after every control of this branch exists. Moving it earlier would
                // leave those fields null at the time of the call.
                this.CreateInputLists(FType);

                #endregion Input
            }
            else
            {
                #region Output

                // The output branch uses BusChannelSvIds throughout and never touches
                // InputSpoofMap or CopyChannelRight.
                this.Modesp = new SpoofSwitch(IChan);
                this.Modesp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_MODE);
                this.ModeCopysp = new SpoofSwitch(IChan);
                this.ModeCopysp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_MODE_COPY);
                this.StereoSp = new SpoofSwitch(IChan);
                this.StereoSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LINK_0_1);

                // The output branch reuses the input A trim field to hold the bus MASTER_TRIM.
                this.InputA_TrimGainsp = new SpoofGain(IChan);
                this.InputA_TrimGainsp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.MASTER_TRIM);
                this.DirectOutSp = new SpoofGain(IChan);
                this.DirectOutSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.DIRECT_OUT_TRIM);
                this.ReturnTrimSp = new SpoofGain(IChan);
                this.ReturnTrimSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.RETURN_TRIM);
                this.InsertSwSp = new SpoofSwitch(IChan);
                this.InsertSwSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.INSERT_IN);
                this.InsertReturn_AudioPatchOutputSp = new SpoofSwitch16(IChan);
                this.InsertReturn_AudioPatchOutputSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.INSERT_IN_PATCH);
                this.InsertSend_AudioPatchSp = new SpoofSwitch16(IChan);
                this.InsertSend_AudioPatchSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.INSERT_OUT_PATCH);
                this.OutputPatch_AudioPatchSp = new SpoofSwitch16(IChan);
                this.OutputPatch_AudioPatchSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.OUTPUT_PATCH);
                this.DirectOutputPatch_AudioPatchSp = new SpoofSwitch16(IChan);
                this.DirectOutputPatch_AudioPatchSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.DIRECT_OUT_PATCH);

                //EQ
                this.EQ_FreqRangeSp = new SpoofSwitch(IChan);
                // Same field names as the input EQ, bound here to the bus IDs, so code reading
                // these fields need not know the frame kind.
                this.EQ_FreqRangeSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.EQ_FREQ_RANGE);
                this.EQ_ByPassSp = new SpoofSwitch(IChan);
                this.EQ_ByPassSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.EQ_CUT_BOOST_IN);
                this.EQ_FlatSp = new SpoofSwitch(IChan);
                this.EQ_FlatSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.EQ_CUT_BOOST_FLAT);
                this.HPF_ByPassSp = new SpoofSwitch(IChan);
                this.HPF_ByPassSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HI_PASS_FILTER_IN);
                this.HPF_FreqSp = new SpoofFreq(IChan);
                this.HPF_FreqSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HI_PASS_FREQUENCY);
                this.LF_ByPassSp = new SpoofSwitch(IChan);
                this.LF_ByPassSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LF_FILTER_IN);
                this.LF_FreqSp = new SpoofFreq(IChan);
                this.LF_FreqSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LF_FREQUENCY);
                this.LF_GainSp = new SpoofGain(IChan);
                this.LF_GainSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LF_GAIN);
                this.LF_QSp = new SpoofQ(IChan);
                this.LF_QSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LF_Q);
                this.LF_ShelfSp = new SpoofSwitch(IChan);
                this.LF_ShelfSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LF_FILTER_SHELF);
                this.LMF_ByPassSp = new SpoofSwitch(IChan);
                this.LMF_ByPassSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LO_MID_FILTER_IN);
                this.LMF_FreqSp = new SpoofFreq(IChan);
                this.LMF_FreqSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LO_MID_FREQUENCY);
                this.LMF_GainSp = new SpoofGain(IChan);
                this.LMF_GainSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LO_MID_GAIN);
                this.LMF_QSp = new SpoofQ(IChan);
                this.LMF_QSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LO_MID_Q);
                this.HMF_ByPassSp = new SpoofSwitch(IChan);
                this.HMF_ByPassSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HI_MID_FILTER_IN);
                this.HMF_FreqSp = new SpoofFreq(IChan);
                this.HMF_FreqSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HI_MID_FREQUENCY);
                this.HMF_GainSp = new SpoofGain(IChan);
                this.HMF_GainSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HI_MID_GAIN);
                this.HMF_QSp = new SpoofQ(IChan);
                this.HMF_QSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HI_MID_Q);
                this.HF_ByPassSp = new SpoofSwitch(IChan);
                this.HF_ByPassSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HF_FILTER_IN);
                this.HF_FreqSp = new SpoofFreq(IChan);
                this.HF_FreqSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HF_FREQUENCY);
                this.HF_GainSp = new SpoofGain(IChan);
                this.HF_GainSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HF_GAIN);
                this.HF_QSp = new SpoofQ(IChan);
                this.HF_QSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HF_Q);
                this.HF_ShelfSp = new SpoofSwitch(IChan);
                this.HF_ShelfSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.HF_FILTER_SHELF);
                this.LPF_ByPassSp = new SpoofSwitch(IChan);
                this.LPF_ByPassSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LO_PASS_FILTER_IN);
                this.LPF_FreqSp = new SpoofFreq(IChan);
                this.LPF_FreqSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.LO_PASS_FREQUENCY);

                this.Chain_CutBoostSp = new SpoofGain(IChan);
                this.Chain_CutBoostSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.CHAIN_CUT_BOOST);
                this.Chain_FreqSp = new SpoofFreq(IChan);
                this.Chain_FreqSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.CHAIN_FREQUENCY);
                this.Chain_HIGH_ShelfSp = new SpoofSwitch(IChan);
                this.Chain_HIGH_ShelfSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.CHAIN_HF_SHELF);
                this.Chain_InOutSp = new SpoofSwitch(IChan);
                this.Chain_InOutSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.CHAIN_IN_OUT);
                this.Chain_QSp = new SpoofQ(IChan);
                this.Chain_QSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.CHAIN_Q);
                this.Chain_ShelfSp = new SpoofSwitch(IChan);
                this.Chain_ShelfSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.CHAIN_SHELF);
                this.Compressor_AttackTimeSp = new SpoofTime(IChan);
                this.Compressor_AttackTimeSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_ATTACK);
                this.Compressor_CompHoldTimeSp = new SpoofTime(IChan);
                this.Compressor_CompHoldTimeSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_HOLD);
                this.Compressor_InOutSp = new SpoofSwitch(IChan);
                this.Compressor_InOutSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_IN_OUT);
                this.Compressor_KneeSp = new SpoofSwitch(IChan);
                this.Compressor_KneeSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_KNEE_SWITCH);
                this.Compressor_MakeUpGainSp = new SpoofGain(IChan);
                this.Compressor_MakeUpGainSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_MAKEUP);
                this.Compressor_RatioSp = new SpoofRatio(IChan);
                this.Compressor_RatioSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_RATIO);
                this.Compressor_ReleaseTimeSp = new SpoofTime(IChan);
                this.Compressor_ReleaseTimeSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_RELEASE);
                this.Compressor_RMSSp = new SpoofSwitch(IChan);
                this.Compressor_RMSSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_RMS);
                this.Compressor_ThresholdLevelSp = new SpoofGain(IChan);
                this.Compressor_ThresholdLevelSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.COMPRESSOR_THRESHOLD);
                // The output branch has no sub-pan; Mix_SubPanSp stays null here.
                this.Pan_StateSp = new SpoofSwitch(IChan);
                this.Pan_StateSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_PAN_STATE);
                this.Mix_BalanceSp = new SpoofDegree(IChan);
                this.Mix_BalanceSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_PAN_BALANCE);
                this.Mix_PanSp = new SpoofDegree(IChan);
                this.Mix_PanSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_PAN);
                this.Mix_WidthSp = new SpoofPercentage(IChan);
                this.Mix_WidthSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_PAN_WIDTH);

                this.TimeDelaySwSp = new SpoofSwitch(IChan);
                this.TimeDelaySwSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_SEND_DELAY_IN);
                this.TimeDelaySp = new SpoofTime(IChan);
                this.TimeDelaySp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_SEND_DELAY);

                // Each bus takes four consecutive IDs (enable, name, on, gain), so Offset is the
                // step between bus i and bus i + 1.
                ushort Offset = (ushort)4;
                ushort offset2 = 0;
                //We need to ready the busses
                for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
                {
                    // For i = 3, offset2 = 12, so that bus gets enable 107, name 108, on 109 and
                    // gain 110.
                    offset2 = (ushort)(i * Offset);
                    this.Bus_EnableSp[i] = new SpoofSwitch(IChan);
                    this.Bus_EnableSp[i].SetSV((ushort)(95 + offset2));
                    this.Bus_NameSp[i] = new SpoofString(IChan);
                    this.Bus_NameSp[i].SetSV((ushort)(96 + offset2));
                    this.Bus_OnSwSp[i] = new SpoofSwitch(IChan);
                    this.Bus_OnSwSp[i].SetSV((ushort)(97 + offset2));
                    this.Bus_GainSp[i] = new SpoofGain(IChan);
                    this.Bus_GainSp[i].SetSV((ushort)(98 + offset2));
                }
                // Master enable, level and source are single controls, separate from the per-bus
                // arrays filled above.
                this.OnButtonSp = new SpoofSwitch(IChan);
                this.OnButtonSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_ENABLE);
                this.FaderSp = new SpoofGain(IChan);
                this.FaderSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_MASTER_LEVEL);
                this.SourceSp = new SpoofSwitch(IChan);
                this.SourceSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.BUS_MASTER_SOURCE);
                this.GEQ_OnSp = new SpoofSwitch(IChan);
                this.GEQ_OnSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.GEQ_IN);
                this.GEQ_GainSp = new SpoofGain(IChan);
                this.GEQ_GainSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.GEQ_MASTER_GAIN);
                this.GEQ_FlatSp = new SpoofSwitch(IChan);
                this.GEQ_FlatSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.GEQ_FLAT);

                // 31 iterations fill all three GEQ arrays; the bound must stay equal to their
                // length or the arrays overrun.
                for (int i = 0; i < 31; i++)
                {
                    GraphicsEqArraySp[i] = new SpoofGain(IChan);
                    // The sum is computed as an int and then cast to ushort. The last band, i =
                    // 30, gets 499, just before the on-switch run begins at 500.
                    GraphicsEqArraySp[i].SetSV((ushort)(469 + (ushort)i));
                    GEQONSwitch_Sp[i] = new SpoofSwitch(IChan);
                    // For i = 30 this gives 530; the colour run starts at 531.
                    GEQONSwitch_Sp[i].SetSV((ushort)(500 + (ushort)i));
                    GEQColourSwitch_Sp[i] = new SpoofSwitch(IChan);
                    // For i = 30 this gives 561, the last ID the output branch derives
                    // arithmetically.
                    GEQColourSwitch_Sp[i].SetSV((ushort)(531 + (ushort)i));
                }
                
                // The bus-channel CHAN_NAME, from a different ID set than the one the input branch
                // uses for the same field.
                this.NameSp = new SpoofString(IChan);
                this.NameSp.SetSV((ushort)StateVariableIDs.BusChannelSvIds.CHAN_NAME);
                // As in the input branch, the list builder runs only after every output control
                // has been assigned.
                this.CreateOutputLists(FType);

                #endregion Output
            }
        }



            #region PerBusDynamics

            /// <summary>
            /// Three levels of nesting with arrays at the bottom, like GEQList. It starts empty and
            /// this constructor adds nothing to it directly.
            /// </summary>
            public List<List<SpoofMessage[]>> Busses = new List<List<SpoofMessage[]>>();

            #endregion PerBusDynamics

            #region Inputs


        /// <summary>
        /// One level deeper than the other grouped lists; its elements have the same shape as the
        /// section lists declared below.
        /// </summary>
        public List<List<List<SpoofMessage>>> InputList = new List<List<List<SpoofMessage>>>();

        /// <summary>
        /// The section lists from here down start empty and are filled only outside this
        /// constructor's own body.
        /// </summary>
        public List<List<SpoofMessage>> InputGainA = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> InputGainB = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> InputGainAB = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> EQSection = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> InputDynamics = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> InputPatching = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> OutputPatching = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> ChannelModes = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> BusModes = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> FakeBusses = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> PanSection = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> MiscSection = new List<List<SpoofMessage>>();

        public List<List<SpoofMessage>> OutputTrim = new List<List<SpoofMessage>>();

        #endregion Inputs

        #region Outputs

        public List<List<SpoofMessage>> Faders = new List<List<SpoofMessage>>();
        #endregion Outputs

        /// <summary>
        /// Same three-level shape as InputList, starting empty.
        /// </summary>
        public List<List<List<SpoofMessage>>> OutputList = new List<List<List<SpoofMessage>>>();


        #endregion Objects and variables
    }
}
