/*
 * Fills the section lists of FrameSelectObj with groups of SpoofMessage fields, partly chosen by
 * FrameType. CreateInputLists and CreateOutputLists each follow the same steps: clear their
 * section lists, add message groups in a fixed order, then add several of those sections to
 * InputList or OutputList. Each group is a List<SpoofMessage>, or a List<SpoofMessage[]> for the
 * bus, matrix and GEQ entries. The same message field can appear in several groups and sections at
 * once. FrameType selects the gain and misc groups, while the EQ, dynamics, pan and bus groups are
 * added the same way for every type.
 */
using System.Collections.Generic;
using Galritra.Objects;

namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {
        /// <summary>
        /// Rebuilds the input-side sections for FType. The gain groups, MiscSection and Faders are
        /// filled only in the Copy and Safe cases. The EQ, dynamics, patching, bus and pan groups
        /// are added whatever FType is.
        /// </summary>
        void CreateInputLists(FrameType FType)
        {
            // Clearing first makes a second call, for example with another FrameType, replace
            // these sections' contents rather than append to them.
            InputGainA.Clear();
            InputGainB.Clear();
            InputGainAB.Clear();
            EQSection.Clear();
            InputDynamics.Clear();
            PanSection.Clear();
            MiscSection.Clear();
            Faders.Clear();

            // InputList holds the section lists themselves, so clearing it stops a repeat call
            // from adding the same sections to it twice.
            InputList.Clear();

            switch (FType)
            {
                // Copy puts mix gain, mic gain and stereo offset in one group, and keeps phantom
                // power, phase and line as single-message groups. InputGainAB merges the A and B
                // groups one by one, giving seven groups like InputGainA and InputGainB.
                // MicGainRightChannelsp appears in the A and AB first groups but not in B's.
                case (FrameType.Copy):
                    //InputGainA
                    InputGainA.Add(new List<SpoofMessage>() { InputA_MixGainsp, InputA_MicGainsp, InputA_MicGainStereoOffsetsp, MicGainRightChannelsp });

                    // DirectOutTrimSp and returntrimsp sit in the A, B and AB trim groups alike,
                    // so all three sections share those fields.
                    InputGainA.Add(new List<SpoofMessage>() { InputA_TrimGainsp, InputA_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainA.Add(new List<SpoofMessage>() { InputA_DelayValueSp, InputA_DelaySwSp });
                    InputGainA.Add(new List<SpoofMessage>() { InputMainA_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainA.Add(new List<SpoofMessage>() { InputA_PhantomPWRsp });
                    InputGainA.Add(new List<SpoofMessage>() { InputA_phasesp });
                    InputGainA.Add(new List<SpoofMessage>() { InputA_Linesp });

                    //InputGainB
                    InputGainB.Add(new List<SpoofMessage>() { InputB_MixGainsp, InputB_MicGainsp, InputB_MicGainStereoOffsetsp });

                    InputGainB.Add(new List<SpoofMessage>() { InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainB.Add(new List<SpoofMessage>() { InputB_DelayValueSp, InputB_DelaySwSp });
                    InputGainB.Add(new List<SpoofMessage>() { InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainB.Add(new List<SpoofMessage>() { InputB_PhantomPWRsp });
                    InputGainB.Add(new List<SpoofMessage>() { InputB_phasesp });
                    InputGainB.Add(new List<SpoofMessage>() { InputB_Linesp });

                    //InputGainAB
                    InputGainAB.Add(new List<SpoofMessage>() { InputA_MixGainsp, InputA_MicGainsp, InputA_MicGainStereoOffsetsp, MicGainRightChannelsp, InputB_MixGainsp, InputB_MicGainsp, InputB_MicGainStereoOffsetsp });

                    InputGainAB.Add(new List<SpoofMessage>() { InputA_TrimGainsp, InputA_TrimStereoOffsetsp, InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputA_DelayValueSp, InputA_DelaySwSp, InputB_DelayValueSp, InputB_DelaySwSp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputMainA_AudioPatchSp, InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputA_PhantomPWRsp, InputB_PhantomPWRsp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputA_phasesp, InputB_phasesp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputA_Linesp, InputB_Linesp });

                    //Misc
                    MiscSection.Add(new List<SpoofMessage>() { OnButtonSp, FaderSp });
                    // Copy keeps OnButtonSp and FaderSp together in one group, followed by a
                    // Modesp group.
                    MiscSection.Add(new List<SpoofMessage>() { Modesp });

                    // Faders is filled only here, with the same on/fader pair as the first Copy
                    // MiscSection group.
                    Faders.Add(new List<SpoofMessage>() { OnButtonSp, FaderSp });

                    break;
                // Safe replaces the mix/mic gain group with the single MicAmpSp and drops the
                // phantom power and line groups. It ends each gain section with an Input_ABsp
                // group, so InputGainA, InputGainB and InputGainAB each have six groups.
                case (FrameType.Safe):
                    //InputGainA
                    InputGainA.Add(new List<SpoofMessage>() { MicAmpSp });

                    InputGainA.Add(new List<SpoofMessage>() { InputA_TrimGainsp, InputA_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainA.Add(new List<SpoofMessage>() { InputA_DelayValueSp, InputA_DelaySwSp });
                    InputGainA.Add(new List<SpoofMessage>() { InputMainA_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainA.Add(new List<SpoofMessage>() { InputA_phasesp });
                    InputGainA.Add(new List<SpoofMessage>() { Input_ABsp });

                    //InputGainB
                    InputGainB.Add(new List<SpoofMessage>() { MicAmpSp });
                    InputGainB.Add(new List<SpoofMessage>() { InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainB.Add(new List<SpoofMessage>() { InputB_DelayValueSp, InputB_DelaySwSp });
                    InputGainB.Add(new List<SpoofMessage>() { InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainB.Add(new List<SpoofMessage>() { InputB_phasesp });
                    InputGainB.Add(new List<SpoofMessage>() { Input_ABsp });

                    //InputGainAB
                    InputGainAB.Add(new List<SpoofMessage>() { MicAmpSp});

                    InputGainAB.Add(new List<SpoofMessage>() { InputA_TrimGainsp, InputA_TrimStereoOffsetsp, InputB_TrimGainsp, InputB_TrimStereoOffsetsp, DirectOutTrimSp, returntrimsp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputA_DelayValueSp, InputA_DelaySwSp, InputB_DelayValueSp, InputB_DelaySwSp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputMainA_AudioPatchSp, InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });
                    InputGainAB.Add(new List<SpoofMessage>() { InputA_phasesp, InputB_phasesp });
                    InputGainAB.Add(new List<SpoofMessage>() { Input_ABsp });

                    //Misc
                    MiscSection.Add(new List<SpoofMessage>() { FaderSp });
                    // Unlike Copy, Safe puts fader and on button in separate groups, has no Modesp
                    // group and adds NameSp, giving three misc groups instead of two.
                    MiscSection.Add(new List<SpoofMessage>() { OnButtonSp });
                    MiscSection.Add(new List<SpoofMessage>() { NameSp });
                    break;
                // Linked adds nothing, so its gain sections, MiscSection and Faders stay empty
                // after the Clear calls above. Any FrameType without a case, such as
                // CopyWithOutMode, ends up the same way.
                case (FrameType.Linked):
                    break;
            }

            // InputPatching receives the same five patch and insert messages as the combined A+B
            // patch group in InputGainAB.
            InputPatching.Add(new List<SpoofMessage>() { InputMainA_AudioPatchSp, InputMainB_AudioPatchSp, InsertReturn_AudioPatchSp, InsertSendOutput_AudioPatchSp, InsertSwSp });

            // The EQ groups run band by band from the high-pass filter to the low-pass filter,
            // then a group of whole-EQ controls. CreateOutputLists builds the same seven groups
            // for EQSectionOut.
            EQSection.Add(new List<SpoofMessage>() { HPF_ByPassSp, HPF_FreqSp });
            EQSection.Add(new List<SpoofMessage>() { LF_ByPassSp, LF_FreqSp, LF_GainSp, LF_QSp, LF_ShelfSp });
            EQSection.Add(new List<SpoofMessage>() { LMF_ByPassSp, LMF_FreqSp, LMF_GainSp, LMF_QSp });
            EQSection.Add(new List<SpoofMessage>() { HMF_ByPassSp, HMF_FreqSp, HMF_GainSp, HMF_QSp });
            EQSection.Add(new List<SpoofMessage>() { HF_ByPassSp, HF_FreqSp, HF_GainSp, HF_QSp, HF_ShelfSp });
            EQSection.Add(new List<SpoofMessage>() { LPF_ByPassSp, LPF_FreqSp });
            EQSection.Add(new List<SpoofMessage>() { EQ_ByPassSp, EQ_FlatSp, EQ_FreqRangeSp });

            // The three dynamics groups are chain filter, gate and compressor. The output side has
            // no gate group, and its compressor group omits Compressor_GainReductionSp.
            InputDynamics.Add(new List<SpoofMessage>() { Chain_CutBoostSp, Chain_FreqSp, Chain_HIGH_ShelfSp, Chain_InOutSp, Chain_QSp, Chain_ShelfSp });
            InputDynamics.Add(new List<SpoofMessage>() { Gate_AttackTimeSp, Gate_DepthSp, Gate_GateStateSp, Gate_HoldTimeSp, Gate_InOutSp, Gate_ReleaseTimeSp, Gate_RMSSp, Gate_ThresholdSp });
            InputDynamics.Add(new List<SpoofMessage>() { Compressor_AttackTimeSp, Compressor_CompHoldTimeSp, Compressor_GainReductionSp,Compressor_InOutSp, Compressor_KneeSp, Compressor_MakeUpGainSp, Compressor_RatioSp, Compressor_ReleaseTimeSp, Compressor_RMSSp, Compressor_ThresholdLevelSp });

            // Busses takes lists of SpoofMessage arrays rather than single messages. The left
            // group has six arrays, including Bus_leftPTGSp and Bus_PanSp, and the right group has
            // four.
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

            // PanSection has a single group. The output version drops Mix_SubPanSp and adds a
            // time-delay group.
            PanSection.Add(new List<SpoofMessage>() { Pan_StateSp, Mix_BalanceSp, Mix_PanSp, Mix_SubPanSp, Mix_WidthSp });

            // InputList collects five sections in this order: EQ, dynamics, FakeBusses, pan and
            // misc. The gain sections, Faders and InputPatching are not added to it.
            InputList.Add(EQSection);
            InputList.Add(InputDynamics);
            InputList.Add(FakeBusses);
            InputList.Add(PanSection);

            InputList.Add(MiscSection);

        }
        /// <summary>
        /// Rebuilds the output-side sections. Unlike the input side, only MiscSectionOutput depends
        /// on FType, and every other group is added the same way for each type.
        /// </summary>
        void CreateOutputLists(FrameType FType)
        {
            // These eight lists are cleared so that a repeat call rebuilds them instead of
            // appending to them.
            OutputTrim.Clear();
            EQSectionOut.Clear();
            OutputDynamics.Clear();
            Matrix.Clear();
            PanSectionOutput.Clear();
            MiscSectionOutput.Clear();
            OutputList.Clear();
            GEQList.Clear();

            // The first trim group pairs InputA_TrimGainsp with ReturnTrimSp and DirectOutSp.
            // These two are separate fields from the returntrimsp and DirectOutTrimSp used on the
            // input side.
            OutputTrim.Add(new List<SpoofMessage>() { InputA_TrimGainsp, ReturnTrimSp, DirectOutSp });
            // The next line adds the same five patch and insert messages to OutputPatching, so
            // both lists hold an identical group.
            OutputTrim.Add(new List<SpoofMessage>() { InsertSwSp, InsertReturn_AudioPatchOutputSp, InsertSend_AudioPatchSp, OutputPatch_AudioPatchSp, DirectOutputPatch_AudioPatchSp });
            OutputPatching.Add(new List<SpoofMessage>() { InsertSwSp, InsertReturn_AudioPatchOutputSp, InsertSend_AudioPatchSp, OutputPatch_AudioPatchSp, DirectOutputPatch_AudioPatchSp });

            EQSectionOut.Add(new List<SpoofMessage>() { HPF_ByPassSp, HPF_FreqSp });
            EQSectionOut.Add(new List<SpoofMessage>() { LF_ByPassSp, LF_FreqSp, LF_GainSp, LF_QSp, LF_ShelfSp });
            EQSectionOut.Add(new List<SpoofMessage>() { LMF_ByPassSp, LMF_FreqSp, LMF_GainSp, LMF_QSp });
            EQSectionOut.Add(new List<SpoofMessage>() { HMF_ByPassSp, HMF_FreqSp, HMF_GainSp, HMF_QSp });
            EQSectionOut.Add(new List<SpoofMessage>() { HF_ByPassSp, HF_FreqSp, HF_GainSp, HF_QSp, HF_ShelfSp });
            EQSectionOut.Add(new List<SpoofMessage>() { LPF_ByPassSp, LPF_FreqSp });
            EQSectionOut.Add(new List<SpoofMessage>() { EQ_ByPassSp, EQ_FlatSp, EQ_FreqRangeSp });

            OutputDynamics.Add(new List<SpoofMessage>() { Chain_CutBoostSp, Chain_FreqSp, Chain_HIGH_ShelfSp, Chain_InOutSp, Chain_QSp, Chain_ShelfSp });
            OutputDynamics.Add(new List<SpoofMessage>() { Compressor_AttackTimeSp, Compressor_CompHoldTimeSp, Compressor_InOutSp, Compressor_KneeSp, Compressor_MakeUpGainSp, Compressor_RatioSp, Compressor_ReleaseTimeSp, Compressor_RMSSp, Compressor_ThresholdLevelSp });

            // Matrix holds a single group of four message arrays.
            Matrix.Add(new List<SpoofMessage[]>()
            {
                Bus_EnableSp,
                Bus_GainSp,
                Bus_NameSp,
                Bus_OnSwSp
            });

            PanSectionOutput.Add(new List<SpoofMessage>() { Pan_StateSp, Mix_BalanceSp, Mix_PanSp, Mix_WidthSp });
            // The time-delay switch and value form a second pan group.
            PanSectionOutput.Add(new List<SpoofMessage>() { TimeDelaySwSp, TimeDelaySp});

            // Copy and CopyWithOutMode differ only by the group of Modesp, ModeCopysp and
            // StereoSp. Safe has no SourceSp group, puts fader and on button in separate groups
            // and adds NameSp. Any other FrameType, such as Linked, leaves MiscSectionOutput
            // empty.
            switch (FType)
            {
                case (FrameType.Copy):
                    MiscSectionOutput.Add(new List<SpoofMessage>() { OnButtonSp, FaderSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { Modesp, ModeCopysp, StereoSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { SourceSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { GEQ_OnSp, GEQ_GainSp, GEQ_FlatSp });
                    break;
                case (FrameType.CopyWithOutMode):
                    MiscSectionOutput.Add(new List<SpoofMessage>() { OnButtonSp, FaderSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { SourceSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { GEQ_OnSp, GEQ_GainSp, GEQ_FlatSp });
                    break;
                case (FrameType.Safe):
                    MiscSectionOutput.Add(new List<SpoofMessage>() { FaderSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { OnButtonSp});
                    MiscSectionOutput.Add(new List<SpoofMessage>() { GEQ_OnSp, GEQ_GainSp, GEQ_FlatSp });
                    MiscSectionOutput.Add(new List<SpoofMessage>() { NameSp });
                    break;
            }
            // GEQList gets one group of three message arrays. It is not added to OutputList,
            // unlike the GEQ on/gain/flat group in MiscSectionOutput.
            GEQList.Add(new List<SpoofMessage[]>()
            {
                GraphicsEqArraySp,
                GEQONSwitch_Sp,
                GEQColourSwitch_Sp
            });

            // OutputList collects six sections in this order, with FakeMatrix in the matrix
            // position.
            OutputList.Add(OutputTrim);
            OutputList.Add(EQSectionOut);
            OutputList.Add(OutputDynamics);
            OutputList.Add(FakeMatrix);
            OutputList.Add(PanSectionOutput);
            OutputList.Add(MiscSectionOutput);

        }

    }
}
