/*
 * Groups the object's SpoofMessage fields into indexed sections for an input frame and for an
 * output frame, with one builder method per side. Each builder empties most of its collections,
 * adds groups for the given FrameType and groups shared by every type, then gathers several
 * sections into InputList or OutputList. A group is a List of SpoofMessage, or a List of
 * SpoofMessage arrays for busses, matrix and GEQ. Its position is its identity, so the same index
 * can name different parameters under different frame types. A message can sit in several groups
 * at once, such as the insert patch messages.
 */
using Galritra;
using Galritra.Objects;
using Galritra.Properties;
using GalritraDataLib;
using TalmeLin.Settings;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Collections.Generic;
using System.Windows.Forms;
using Tftp.Net;

namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {
        /// <summary>
        /// Only Copy and Safe fill the gain groups and MiscSection, and only Copy fills Faders. For
        /// Linked, CopyWithOutMode or any other value those stay empty, while patching, EQ,
        /// dynamics, bus and pan groups are still added below.
        /// </summary>
        private void CreateInputLists(FrameType FType)
        {
            // Emptying these first means a second call with another frame type replaces their
            // groups instead of stacking new ones after the old.
            InputGainA.Clear();
            InputGainB.Clear();
            InputGainAB.Clear();
            EQSection.Clear();
            InputDynamics.Clear();
            PanSection.Clear();
            MiscSection.Clear();
            Faders.Clear();
            InputList.Clear();

            switch (FType)
            {
                // Copy gives each gain section seven groups, indexed 0 to 6 as marked. Group 0 for
                // input A has four messages, including MicGainRightChannelsp, while input B's
                // group 0 has three.
                case FrameType.Copy:
                    InputGainA.Add(new List<SpoofMessage>() { /* 0 */ InputA_MixGainsp, InputA_MicGainsp, InputA_MicGainStereoOffsetsp, MicGainRightChannelsp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 1 */ InputA_TrimGainsp, InputA_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 2 */ InputA_DelayValueSp, InputA_DelaySwSp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 3 */ InputMainA_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 4 */ InputA_PhantomPWRsp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 5 */ InputA_phasesp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 6 */ InputA_Linesp });

                    InputGainB.Add(new List<SpoofMessage>() { /* 0 */ InputB_MixGainsp, InputB_MicGainsp, InputB_MicGainStereoOffsetsp });
                    // DirectOutTrimSp and returntrimsp sit in group 1 of both A and B, so one
                    // message is reached through either input.
                    InputGainB.Add(new List<SpoofMessage>() { /* 1 */ InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 2 */ InputB_DelayValueSp, InputB_DelaySwSp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 3 */ InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 4 */ InputB_PhantomPWRsp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 5 */ InputB_phasesp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 6 */ InputB_Linesp });

                    // Each AB group merges the A and B groups at the same index, listing shared
                    // messages only once. For example, group 0 holds the 4 A messages plus the 3 B
                    // messages, 7 in all, and group 1 holds both trims plus the two shared trims,
                    // 6 in all.
                    InputGainAB.Add(new List<SpoofMessage>() { /* 0 */ InputA_MixGainsp, InputA_MicGainsp, InputA_MicGainStereoOffsetsp, MicGainRightChannelsp, InputB_MixGainsp, InputB_MicGainsp, InputB_MicGainStereoOffsetsp }); // All Mix Gains
                    InputGainAB.Add(new List<SpoofMessage>() { /* 1 */ InputA_TrimGainsp, InputA_TrimStereoOffsetsp, InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 2 */ InputA_DelayValueSp, InputA_DelaySwSp, InputB_DelayValueSp, InputB_DelaySwSp }); // All delays
                    InputGainAB.Add(new List<SpoofMessage>() { /* 3 */ InputMainA_AudioPatchSp, InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 4 */ InputA_PhantomPWRsp, InputB_PhantomPWRsp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 5 */ InputA_phasesp, InputB_phasesp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 6 */ InputA_Linesp, InputB_Linesp }); // All line faders

                    // MiscSection index 0 pairs OnButtonSp with FaderSp, and Faders repeats that
                    // same pair as its only group.
                    MiscSection.Add(new List<SpoofMessage>() { /* 0 */ OnButtonSp, FaderSp });
                    MiscSection.Add(new List<SpoofMessage>() { /* 1 */ Modesp });
                    Faders.Add(new List<SpoofMessage>() { OnButtonSp, FaderSp });
                    break;

                // Safe gives six groups, 0 to 5, and has no phantom or line group. So index 4
                // means phase here but phantom power under Copy, and code reading these by
                // position must know the frame type. Index 0 is the single MicAmpSp in A, B and AB
                // alike.
                case FrameType.Safe:
                    InputGainA.Add(new List<SpoofMessage>() { /* 0 */ MicAmpSp});
                    InputGainA.Add(new List<SpoofMessage>() { /* 1 */ InputA_TrimGainsp, InputA_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 2 */ InputA_DelayValueSp, InputA_DelaySwSp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 3 */ InputMainA_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 4 */ InputA_phasesp });
                    InputGainA.Add(new List<SpoofMessage>() { /* 5 */ Input_ABsp });

                    InputGainB.Add(new List<SpoofMessage>() { /* 0 */ MicAmpSp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 1 */ InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 2 */ InputB_DelayValueSp, InputB_DelaySwSp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 3 */ InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainB.Add(new List<SpoofMessage>() { /* 4 */ InputB_phasesp });
                    // This is still index 5, matching Input_ABsp at index 5 in A and AB.
                    InputGainB.Add(new List<SpoofMessage>() { Input_ABsp });

                    InputGainAB.Add(new List<SpoofMessage>() { /* 0 */ MicAmpSp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 1 */ InputA_TrimGainsp, InputA_TrimStereoOffsetsp, InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 2 */ InputA_DelayValueSp, InputA_DelaySwSp, InputB_DelayValueSp, InputB_DelaySwSp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 3 */ InputMainA_AudioPatchSp, InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 4 */ InputA_phasesp, InputB_phasesp });
                    InputGainAB.Add(new List<SpoofMessage>() { /* 5 */ Input_ABsp });

                    // Safe splits the Copy pair: FaderSp alone at 0, OnButtonSp alone at 1, and
                    // NameSp at 2. Under Copy, index 1 holds Modesp instead.
                    MiscSection.Add(new List<SpoofMessage>() { /* 0 */ FaderSp });
                    MiscSection.Add(new List<SpoofMessage>() { /* 1 */ OnButtonSp });
                    MiscSection.Add(new List<SpoofMessage>() { /* 2 */ NameSp });
                    break;

                // Linked adds nothing, so InputList's MiscSection entry is an empty section for
                // this type.
                case FrameType.Linked:
                    break;

                default:
                    break;
            }

            // From here on, groups are added whatever FType is.
            InputPatching.Add(new List<SpoofMessage>()
            {
                InputMainA_AudioPatchSp,
                InputMainB_AudioPatchSp,
                InsertReturn_AudioPatchSp,
                InsertSendOutput_AudioPatchSp,
                InsertSwSp
            });

            // EQSection gets seven groups in fixed order: 0 HPF, 1 LF, 2 LMF, 3 HMF, 4 HF, 5 LPF,
            // 6 whole-EQ bypass, flat and range. EQSectionOut uses the same order, so a band's
            // index matches on both sides.
            EQSection.Add(new List<SpoofMessage>()
            {
                HPF_ByPassSp,
                HPF_FreqSp
            });

            // LF and HF each carry a fifth shelf message, which the mid bands lack.
            EQSection.Add(new List<SpoofMessage>()
            {
                LF_ByPassSp,
                LF_FreqSp,
                LF_GainSp,
                LF_QSp,
                LF_ShelfSp
    
            });
            EQSection.Add(new List<SpoofMessage>()
            {
                LMF_ByPassSp,
                LMF_FreqSp,
                LMF_GainSp,
                LMF_QSp
            });

            EQSection.Add(new List<SpoofMessage>()
            {
                HMF_ByPassSp,
                HMF_FreqSp,
                HMF_GainSp,
                HMF_QSp
    
            });

            EQSection.Add(new List<SpoofMessage>()
            {
                 HF_ByPassSp,
                HF_FreqSp,
                HF_GainSp,
                HF_QSp,
                HF_ShelfSp
            });
            EQSection.Add(new List<SpoofMessage>()
            { 

                LPF_ByPassSp,
                LPF_FreqSp
            });

            EQSection.Add(new List<SpoofMessage>()
            {
                EQ_ByPassSp,
                EQ_FlatSp,
                EQ_FreqRangeSp
            });

            // InputDynamics is indexed 0 chain, 1 gate, 2 compressor. OutputDynamics has no gate,
            // so its compressor is at index 1, not 2.
            InputDynamics.Add(new List<SpoofMessage>() { /* 0 */ Chain_CutBoostSp, Chain_FreqSp, Chain_HIGH_ShelfSp, Chain_InOutSp, Chain_QSp, Chain_ShelfSp });
            InputDynamics.Add(new List<SpoofMessage>() { /* 1 */ Gate_AttackTimeSp, Gate_DepthSp, Gate_GateStateSp, Gate_HoldTimeSp, Gate_InOutSp, Gate_ReleaseTimeSp, Gate_RMSSp, Gate_ThresholdSp });
            // Compressor_GainReductionSp is in this input compressor group only; the output
            // compressor group leaves it out.
            InputDynamics.Add(new List<SpoofMessage>() { /* 2 */ Compressor_AttackTimeSp, Compressor_CompHoldTimeSp, Compressor_GainReductionSp, Compressor_InOutSp, Compressor_KneeSp, Compressor_MakeUpGainSp, Compressor_RatioSp, Compressor_ReleaseTimeSp, Compressor_RMSSp, Compressor_ThresholdLevelSp });

            // Each entry here is an array of messages rather than one message. Group 0 is the
            // left-side arrays plus Bus_PanSp, and group 1 is the right-side arrays without a PTG
            // or pan entry.
            Busses.Add(new List<SpoofMessage[]>()
            {
                Bus_leftGainSp,
                Bus_leftOnSwSp,
                Bus_leftPTGSp,
                Bus_leftSourceSwSp,
                Bus_leftVcaCtrlSwSp,
                Bus_PanSp
            });

            Busses.Add(new List<SpoofMessage[]>()
            {
                Bus_RightGainSp,
                Bus_RightOnSwSp,
                Bus_RightSourceSwSp,
                Bus_RightVcaCtrlSwSp
            });

            // This is a single group; it includes Mix_SubPanSp, which the output pan group does
            // not.
            PanSection.Add(new List<SpoofMessage>()
            {
                Pan_StateSp,
                Mix_BalanceSp,
                Mix_PanSp,
                Mix_SubPanSp,
                Mix_WidthSp
            });

              // InputList holds five sections in this order: 0 EQ, 1 dynamics, 2 FakeBusses, 3
              // pan, 4 misc. The gain sections, InputPatching, Faders and Busses are reached
              // directly rather than through it.
              InputList.Add(EQSection);
              InputList.Add(InputDynamics);
              InputList.Add(FakeBusses);
              InputList.Add(PanSection);
              InputList.Add(MiscSection);
        }

        //===========================================================
        private void CreateOutputLists(FrameType FType)
        {
            // Same reason as on the input side: these are emptied so a rebuild replaces their
            // groups. Here GEQList is included as well.
            OutputTrim.Clear();
            EQSectionOut.Clear();
            OutputDynamics.Clear();
            Matrix.Clear();
            PanSectionOutput.Clear();
            MiscSectionOutput.Clear();
            OutputList.Clear();
            GEQList.Clear();

            // OutputTrim group 0 holds the trim and direct-out messages. Group 1 holds the same
            // five insert and patch messages that OutputPatching gets just below.
            OutputTrim.Add(new List<SpoofMessage>()
            {
                InputA_TrimGainsp,
                ReturnTrimSp,
                DirectOutSp
            });

            OutputTrim.Add(new List<SpoofMessage>()
            {
                InsertSwSp,
                InsertReturn_AudioPatchOutputSp,
                InsertSend_AudioPatchSp,
                OutputPatch_AudioPatchSp,
                DirectOutputPatch_AudioPatchSp
    
            });

            OutputPatching.Add(new List<SpoofMessage>()
            {
                InsertSwSp,
                InsertReturn_AudioPatchOutputSp,
                InsertSend_AudioPatchSp,
                OutputPatch_AudioPatchSp,
                DirectOutputPatch_AudioPatchSp
            });

            // Uses the same seven-group band order as EQSection, HPF at 0 through whole-EQ at 6.
            EQSectionOut.Add(new List<SpoofMessage>()
            {
    
                HPF_ByPassSp,
                HPF_FreqSp
            });

            EQSectionOut.Add(new List<SpoofMessage>()
            {
                LF_ByPassSp,
                LF_FreqSp,
                LF_GainSp,
                LF_QSp,
                LF_ShelfSp
            });
            EQSectionOut.Add(new List<SpoofMessage>()
            {
                LMF_ByPassSp,
                LMF_FreqSp,
                LMF_GainSp,
                LMF_QSp
            });

            EQSectionOut.Add(new List<SpoofMessage>()
            {
                HMF_ByPassSp,
                HMF_FreqSp,
                HMF_GainSp,
                HMF_QSp
            });

            EQSectionOut.Add(new List<SpoofMessage>()
            {
                 HF_ByPassSp,
                HF_FreqSp,
                HF_GainSp,
                HF_QSp,
                HF_ShelfSp
            });
            EQSectionOut.Add(new List<SpoofMessage>()
            {
                 LPF_ByPassSp,
                LPF_FreqSp
            });

            EQSectionOut.Add(new List<SpoofMessage>()
            {
                EQ_ByPassSp,
                EQ_FlatSp,
                EQ_FreqRangeSp
            });

            // The output side has no gate group, so it has two groups: 0 chain, 1 compressor.
            OutputDynamics.Add(new List<SpoofMessage>() { /* 0 */ Chain_CutBoostSp, Chain_FreqSp, Chain_HIGH_ShelfSp, Chain_InOutSp, Chain_QSp, Chain_ShelfSp });
            OutputDynamics.Add(new List<SpoofMessage>() { /* 1 */ Compressor_AttackTimeSp, Compressor_CompHoldTimeSp, Compressor_InOutSp, Compressor_KneeSp, Compressor_MakeUpGainSp, Compressor_RatioSp, Compressor_ReleaseTimeSp, Compressor_RMSSp, Compressor_ThresholdLevelSp });

            // Matrix gets one group whose entries are message arrays for enable, gain, name and on
            // switch.
            Matrix.Add(new List<SpoofMessage[]>()
            {
                Bus_EnableSp,
                Bus_GainSp,
                Bus_NameSp,
                Bus_OnSwSp
            });

            // PanSectionOutput has two groups: 0 pan controls without sub-pan, 1 time delay switch
            // and value.
            PanSectionOutput.Add(new List<SpoofMessage>()
            {
                Pan_StateSp,
                Mix_BalanceSp,
                Mix_PanSp,
                Mix_WidthSp
            });

            PanSectionOutput.Add(new List<SpoofMessage>()
            {
                TimeDelaySwSp,
                TimeDelaySp
            });

            // Unlike the input builder, the frame-type switch runs after the shared groups and
            // only shapes MiscSectionOutput. Under Copy it holds 0 on and fader, 1 mode, copy mode
            // and stereo, 2 source, 3 GEQ on, gain and flat.
            switch (FType)
            {
                case FrameType.Copy:
                    MiscSectionOutput.Add(new List<SpoofMessage>() { /* 0 */ OnButtonSp, FaderSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { /* 1 */ Modesp, ModeCopysp, StereoSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { /* 2 */ SourceSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { /* 3 */ GEQ_OnSp, GEQ_GainSp, GEQ_FlatSp});
                    break;

                // Dropping the mode group shifts later indices down by one: source moves from 2 to
                // 1 and the GEQ controls from 3 to 2, compared with Copy.
                case FrameType.CopyWithOutMode:
                    MiscSectionOutput.Add(new List<SpoofMessage>() { OnButtonSp, FaderSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { SourceSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { GEQ_OnSp, GEQ_GainSp, GEQ_FlatSp });
                    break;

                // Safe splits fader (0) and on button (1), puts the GEQ controls at 2 and name at
                // 3, and has no source group.
                case FrameType.Safe:
                    MiscSectionOutput.Add(new List<SpoofMessage>() { FaderSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { OnButtonSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { GEQ_OnSp, GEQ_GainSp, GEQ_FlatSp});
                    MiscSectionOutput.Add(new List<SpoofMessage>() { NameSp });
                    break;

                // Linked adds nothing, so OutputList's last entry is an empty section for this
                // type.
                case FrameType.Linked:
                    break;

                default:
                    break;
            }
            // GEQList holds one group of message arrays for the graphic EQ array, its on switch
            // and its colour switch. This is apart from the GEQ_ messages placed in
            // MiscSectionOutput.
            GEQList.Add(new List<SpoofMessage[]>()
            {
                GraphicsEqArraySp,
                GEQONSwitch_Sp,
                GEQColourSwitch_Sp
            });

            // OutputList has six sections in this order: 0 trim, 1 EQ, 2 dynamics, 3 FakeMatrix, 4
            // pan, 5 misc. Indices do not line up with InputList: index 1 is EQ here but dynamics
            // there.
            OutputList.Add(OutputTrim);
            OutputList.Add(EQSectionOut);
            OutputList.Add(OutputDynamics);
            OutputList.Add(FakeMatrix);
            OutputList.Add(PanSectionOutput);
            OutputList.Add(MiscSectionOutput);
        }
    }
}
