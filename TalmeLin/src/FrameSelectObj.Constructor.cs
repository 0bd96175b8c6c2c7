using System;
using System.Collections.Generic;
using Galritra.Objects;
using System.Windows;
using SV = Galritra.Objects.StateVariablesIds.StateVariableIDs;
using MON = Galritra.Objects.StateVariablesIds.StateVariableIDs;
namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {
        /// <summary>
        /// Keys are the message objects themselves, so a lookup needs the same instance created in
        /// the constructor, not an equal copy. Only the input branch fills this map, and only for
        /// the gain, mode, phantom, line, phase, trim, delay and insert settings.
        /// </summary>
        public Dictionary<SpoofMessage, SV.InputChannelSvIds> InputSpoofMap = new Dictionary<SpoofMessage, SV.InputChannelSvIds>();
        
        /// <summary>
        /// The constructor shown never adds to this map, so for an output channel it stays empty
        /// unless other code fills it.
        /// </summary>
        public Dictionary<SpoofMessage, SV.OutputChannelSvIds> OutputSpoofMap = new Dictionary<SpoofMessage, SV.OutputChannelSvIds>();

        public List<List<SpoofMessage>> InputGainA = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> InputGainB = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> InputGainAB = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> EQSection = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> InputDynamics = new List<List<SpoofMessage>>();
        /// <summary>
        /// Each inner element is an array because a bus send is made of several messages that
        /// belong together.
        /// </summary>
        public List<List<SpoofMessage[]>> Busses = new List<List<SpoofMessage[]>>();// Inputs busses are differnt to the outputs busses as they have a pan coltrol.
        public List<List<SpoofMessage>> FakeBusses = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> PanSection = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> MiscSection = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> OutputTrim = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> EQSectionOut = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> OutputDynamics = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage[]>> Matrix = new List<List<SpoofMessage[]>>();
        public List<List<SpoofMessage>> PanSectionOutput = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> MiscSectionOutput = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> FakeMatrix = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage[]>> GEQList = new List<List<SpoofMessage[]>>();


        // alias for lists of lists.
        public List<List<List<SpoofMessage>>> InputList = new List<List<List<SpoofMessage>>>();
        /// <summary>
        /// Like InputList, this groups the per-section lists so callers can walk all sections of
        /// one channel in one loop.
        /// </summary>
        public List<List<List<SpoofMessage>>> OutputList = new List<List<List<SpoofMessage>>>();

        public List<List<SpoofMessage>> InputPatching = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> OutputPatching = new List<List<SpoofMessage>>();


        public List<List<SpoofMessage>> ChannelModes = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> BusModes = new List<List<SpoofMessage>>();
        public List<List<SpoofMessage>> Faders = new List<List<SpoofMessage>>();



        #region bus mix spoof message arrays for output channels.

        /// <summary>
        /// These ten arrays hold one entry per stereo bus pair, which is why they are sized
        /// MaxOutputChannels / 2. They are only filled when the object is built for an input
        /// channel; for an output channel every slot stays null.
        /// </summary>
        readonly SpoofGain[] Bus_leftGainSp = 
            new SpoofGain[MaxOutputChannels / 2];

        readonly SpoofSwitch[] Bus_leftOnSwSp = 
            new SpoofSwitch[MaxOutputChannels / 2];

        readonly SpoofSwitch[] Bus_leftPTGSp = 
            new SpoofSwitch[MaxOutputChannels / 2];

        readonly SpoofSwitch[] Bus_leftSourceSwSp = 
            new SpoofSwitch[MaxOutputChannels / 2];

        readonly SpoofSwitch[] Bus_leftVcaCtrlSwSp = 
            new SpoofSwitch[MaxOutputChannels / 2];

        readonly SpoofDegree[] Bus_PanSp = 
            new SpoofDegree[MaxOutputChannels / 2];

        readonly SpoofGain[] Bus_RightGainSp = 
            new SpoofGain[MaxOutputChannels / 2];

        readonly SpoofSwitch[] Bus_RightOnSwSp = 
            new SpoofSwitch[MaxOutputChannels / 2];

        readonly SpoofSwitch[] Bus_RightSourceSwSp = 
            new SpoofSwitch[MaxOutputChannels / 2];

        readonly SpoofSwitch[] Bus_RightVcaCtrlSwSp = 
            new SpoofSwitch[MaxOutputChannels / 2];
        
        #endregion

        /// <summary>
        /// These four arrays hold one entry per output channel and are only filled for an output
        /// channel. For an input channel every slot stays null.
        /// </summary>
        readonly SpoofSwitch[] Bus_EnableSp = 
            new SpoofSwitch[MaxOutputChannels];

        readonly SpoofGain[] Bus_GainSp = 
            new SpoofGain[MaxOutputChannels];

        readonly SpoofString[] Bus_NameSp = 
            new SpoofString[MaxOutputChannels];

        readonly SpoofSwitch[] Bus_OnSwSp = 
            new SpoofSwitch[MaxOutputChannels];

        /// <summary>
        /// The graphic EQ has 31 bands. The band loop in the output branch runs exactly 31 times to
        /// match these three arrays, so the sizes and the loop bound must change together.
        /// </summary>
        readonly SpoofGain[] GraphicsEqArraySp = 
            new SpoofGain[31];

        readonly SpoofSwitch[] GEQONSwitch_Sp = 
            new SpoofSwitch[31];

        readonly SpoofSwitch[] GEQColourSwitch_Sp = 
            new SpoofSwitch[31];
        //=============================================== Constructor ===============================================//
        public FrameSelectObj(DeviceManager dm, BaseObject IChan, bool Input, FrameType FType) : base(dm)
        {
            // MySurfaceManager is set to the same manager passed to the base constructor, so both
            // refer to one device manager.
            MySurfaceManager = dm;
            
            // passed object 

            CopyChannel = IChan;
            // The frame type is stored here and also passed on to the list builder at the end of
            // each branch.
            MyType = FType;
            // Input decides which state variable id set is used. Every SetSV call in the first
            // branch takes input channel ids and every call in the second takes output channel
            // ids, so passing the wrong flag for the channel gives wrong ids.
            if (Input) // Input channel
            {
                #region INPUT stereo link SM

                //Copy objects
                CopyChannelRight = ((InputChannel)CopyChannel).PairedChannel;
                // AB
                Input_ABsp = new SpoofSwitch(IChan);
                // From here on, each message is bound to one state variable of the copied channel,
                // then recorded in InputSpoofMap with the same id. SetSV gets the id cast to
                // ushort while the map keeps the enum value, so both must name the same member.
                Input_ABsp.SetSV((ushort)SV.InputChannelSvIds.Mode); // linked as "input_AB" SVId: 6
                InputSpoofMap.Add(Input_ABsp, SV.InputChannelSvIds.Mode);

                Input_AB_Modesp = new SpoofSwitch(IChan);
                Input_AB_Modesp.SetSV((ushort)SV.InputChannelSvIds.TwinInputModeSelectSwitch); // linked as "input_AB_Mode" SVId: 17
                InputSpoofMap.Add(Input_AB_Modesp, SV.InputChannelSvIds.TwinInputModeSelectSwitch);

                InputA_MixGainsp = new SpoofGain(IChan);
                InputA_MixGainsp.SetSV((ushort)SV.InputChannelSvIds.MixGain); // linked as "input_A_MixGain" SVId: 22
                InputSpoofMap.Add(InputA_MixGainsp, SV.InputChannelSvIds.MixGain);
                
                InputB_MixGainsp = new SpoofGain(IChan);
                InputB_MixGainsp.SetSV((ushort)SV.InputChannelSvIds.MixGainB); // linked as "input_B_MixGain" SVId: 23
                InputSpoofMap.Add(InputB_MixGainsp,SV.InputChannelSvIds.MixGainB);

                InputA_PhantomPWRsp = new SpoofSwitch(IChan);
                InputA_PhantomPWRsp.SetSV((ushort)SV.InputChannelSvIds.PhantomPowerOnA); // linked as "input_A_PhantomPWR" SVId: 30
                InputSpoofMap.Add(InputA_PhantomPWRsp, SV.InputChannelSvIds.PhantomPowerOnA);

                InputB_PhantomPWRsp = new SpoofSwitch(IChan);
                InputB_PhantomPWRsp.SetSV((ushort)SV.InputChannelSvIds.PhantomPowerOnB); //  input_B_PhantomPWR" SVId: 31
                InputSpoofMap.Add(InputB_PhantomPWRsp,SV.InputChannelSvIds.PhantomPowerOnB);

                InputA_Linesp = new SpoofSwitch(IChan);
                InputA_Linesp.SetSV((ushort)SV.InputChannelSvIds.LineOnA); // linked as "Input_A_Line" SVId: 24
                InputSpoofMap.Add(InputA_Linesp, SV.InputChannelSvIds.LineOnA);

                InputB_Linesp = new SpoofSwitch(IChan);
                InputB_Linesp.SetSV((ushort)SV.InputChannelSvIds.LineOnB); // linked as "Input_B_Line" SVId: 25
                InputSpoofMap.Add(InputB_Linesp,SV.InputChannelSvIds.LineOnB);

                InputA_MicGainsp = new SpoofGain(IChan);
                InputA_MicGainsp.SetSV((ushort)SV.InputChannelSvIds.MicTrimGainsA); // linked as "Input_A_MicGain" SVId: 32
                InputSpoofMap.Add(InputA_MicGainsp, SV.InputChannelSvIds.MicTrimGainsA);
                
                InputB_MicGainsp = new SpoofGain(IChan);
                InputB_MicGainsp.SetSV((ushort)SV.InputChannelSvIds.MicTrimGainsB); // linked as "Input_B_MicGain" SVId: 33
                InputSpoofMap.Add(InputB_MicGainsp,SV.InputChannelSvIds.MicTrimGainsB);

                InputA_phasesp = new SpoofSwitch(IChan);
                InputA_phasesp.SetSV((ushort)SV.InputChannelSvIds.PolarityReverseA); // linked as "Input_A_phase" SVId: 36
                InputSpoofMap.Add(InputA_phasesp, SV.InputChannelSvIds.PolarityReverseA);

                InputB_phasesp = new SpoofSwitch(IChan);
                InputB_phasesp.SetSV((ushort)SV.InputChannelSvIds.PolarityReverseB); // linked as "Input_B_phase" SVId: 37
                InputSpoofMap.Add(InputB_phasesp,SV.InputChannelSvIds.PolarityReverseB);
                
                InputA_TrimGainsp = new SpoofGain(IChan);
                InputA_TrimGainsp.SetSV((ushort)SV.InputChannelSvIds.LineTrimGainA); // linked as "Input_A_Trim" SVId: 26
                InputSpoofMap.Add(InputA_TrimGainsp, SV.InputChannelSvIds.LineTrimGainA);
                
                InputB_TrimGainsp = new SpoofGain(IChan);
                InputB_TrimGainsp.SetSV((ushort)SV.InputChannelSvIds.LineTrimGainB); // linked as "Input_B_Trim" SVId: 27
                InputSpoofMap.Add(InputB_TrimGainsp,SV.InputChannelSvIds.LineTrimGainB);

                returntrimsp = new SpoofGain(IChan);
                returntrimsp.SetSV((ushort)SV.InputChannelSvIds.InsertReturnTrimGain); // linked as "Input_ReturnTrim" SVId: 67
                InputSpoofMap.Add(returntrimsp,SV.InputChannelSvIds.InsertReturnTrimGain);

                #endregion
                #region link stereo SM

                // This stereo-link block only creates and records messages. Whether they are used
                // depends on the channel's link mode elsewhere.
                MicGainRightChannelsp = new SpoofGain(IChan);
                MicGainRightChannelsp.SetSV((ushort)SV.InputChannelSvIds.MicTrimGainsRightChannel); // linked as "Input_A_MicGain" SVId: 76
                InputSpoofMap.Add(MicGainRightChannelsp, SV.InputChannelSvIds.MicTrimGainsRightChannel);
                
                // gain offset
                InputA_MicGainStereoOffsetsp = new SpoofGain(IChan);
                InputA_MicGainStereoOffsetsp.SetSV((ushort)SV.InputChannelSvIds.MicTrimGainsOffsetToRight); // linked as "Input_A_MicGainOffset" SVId: 34
                InputSpoofMap.Add(InputA_MicGainStereoOffsetsp,SV.InputChannelSvIds.MicTrimGainsOffsetToRight);

                // B side gain offset
                InputB_MicGainStereoOffsetsp = new SpoofGain(IChan);
                InputB_MicGainStereoOffsetsp.SetSV((ushort)SV.InputChannelSvIds.MicTrimGainsOffsetToRightB); // linked as "Input_B_MicGainOffset" SVId: 35
                InputSpoofMap.Add(InputB_MicGainStereoOffsetsp, SV.InputChannelSvIds.MicTrimGainsOffsetToRightB);

                // link stereo trim offset
                InputA_TrimStereoOffsetsp = new SpoofGain(IChan);
                InputA_TrimStereoOffsetsp.SetSV((ushort)SV.InputChannelSvIds.LineTrimGainOffsetToRight); // linked as "Input_A_TrimOffsetStereoLink" SVId: 28 for StereoChannels link mode.
                InputSpoofMap.Add(InputA_TrimStereoOffsetsp, SV.InputChannelSvIds.LineTrimGainOffsetToRight);
                
                // B side link stereo trim offset
                InputB_TrimStereoOffsetsp = new SpoofGain(IChan);
                InputB_TrimStereoOffsetsp.SetSV((ushort)SV.InputChannelSvIds.LineTrimGainToRightB); // linked as "Input_B_TrimOffsetStereoLink" SVId: 29 for StereoChannels link mode.
                InputSpoofMap.Add(InputB_TrimStereoOffsetsp, SV.InputChannelSvIds.LineTrimGainToRightB);

                #endregion

                #region  Input A/B Delay

                // Delay values use SpoofTime and the on/off states use SpoofSwitch. Keep the
                // message type in step with the kind of value the state variable holds.
                InputA_DelayValueSp = new SpoofTime(IChan);
                InputA_DelayValueSp.SetSV((ushort)SV.InputChannelSvIds.DelayValueA); // linked as "input_A_DelayValue" SVId: 38
                InputSpoofMap.Add(InputA_DelayValueSp, SV.InputChannelSvIds.DelayValueA);
                
                InputB_DelayValueSp = new SpoofTime(IChan);
                InputB_DelayValueSp.SetSV((ushort)SV.InputChannelSvIds.DelayValueB); // linked as "input_A_DelayValueB" SVId: 39
                InputSpoofMap.Add(InputB_DelayValueSp,SV.InputChannelSvIds.DelayValueB);

                InputA_DelaySwSp = new SpoofSwitch(IChan);
                InputA_DelaySwSp.SetSV((ushort)SV.InputChannelSvIds.DelayOnA); // linked as "input_A_DelaySW" SVId: 40
                InputSpoofMap.Add(InputA_DelaySwSp, SV.InputChannelSvIds.DelayOnA);
                
                InputB_DelaySwSp = new SpoofSwitch(IChan);
                InputB_DelaySwSp.SetSV((ushort)SV.InputChannelSvIds.DelayOnB); // linked as "input_B_DelayswB" SVId: 41
                InputSpoofMap.Add(InputB_DelaySwSp,SV.InputChannelSvIds.DelayOnB);

                #endregion

                #region Insert (Outboard) 

                DirectOutTrimSp = new SpoofGain(IChan);
                DirectOutTrimSp.SetSV((ushort)SV.InputChannelSvIds.DirectOutTrimGain); // linked as "Input_DirectOutTrim" 66
                InputSpoofMap.Add(DirectOutTrimSp, SV.InputChannelSvIds.DirectOutTrimGain);

                InsertSwSp = new SpoofSwitch(IChan);
                InsertSwSp.SetSV((ushort)SV.InputChannelSvIds.InsertLoopOn); // linked as "Inset_On-Off" SVId: 68
                InputSpoofMap.Add(InsertSwSp, SV.InputChannelSvIds.InsertLoopOn);

                #endregion
                #region Audio patch selection and Input processing stage.
                
                #region SA/BB out Patches

                // Asignal Patch in 
                InputMainA_AudioPatchSp = new SpoofSwitch16(IChan);
                // The four patch messages use SpoofSwitch16 and, unlike the settings above, are
                // not added to InputSpoofMap. A lookup by setting will not find them.
                InputMainA_AudioPatchSp.SetSV((ushort)SV.InputChannelSvIds.ASignalAudioPatch); // linked as "Asignal Patch" SVId: 18

                // BSignal Patch in 
                InputMainB_AudioPatchSp = new SpoofSwitch16(IChan);
                InputMainB_AudioPatchSp.SetSV((ushort)SV.InputChannelSvIds.BSignalAudioPatch); // linked as "BSignal Patch" SVId: 19

                // DigitalInsert Return
                InsertReturn_AudioPatchSp = new SpoofSwitch16(IChan);
                InsertReturn_AudioPatchSp.SetSV((ushort)SV.InputChannelSvIds.InsertReturnAudioPatch); // linked as "DigitalInsert in" SVId: 7

                // send out insert
                InsertSendOutput_AudioPatchSp = new SpoofSwitch16(IChan);
                InsertSendOutput_AudioPatchSp.SetSV((ushort)SV.InputChannelSvIds.InsertSendAudioPatch); // linked as "DigitalInsert in" SVId: 8

                #endregion

                #region Processing chain

                // EQ Section
                EQ_FreqRangeSp = new SpoofSwitch(IChan);
                // MON and SV are aliases of the same StateVariableIDs type, so ids taken through
                // either name come from the same enums. From here the EQ and dynamics messages are
                // created without being recorded in InputSpoofMap.
                EQ_FreqRangeSp.SetSV((ushort)MON.InputChannelSvIds.GraphicsEqFrqRange); // linked as "Eq_HighFreqRange" SVId: 162

                EQ_ByPassSp = new SpoofSwitch(IChan);
                EQ_ByPassSp.SetSV((ushort)MON.InputChannelSvIds.EqBypass); // linked as "Eq_Bypass" SVId: 134

                EQ_FlatSp = new SpoofSwitch(IChan);
                EQ_FlatSp.SetSV((ushort)MON.InputChannelSvIds.GraphicsEqFlat); // linked as "EQ_Flat" SVId: 135

                HPF_ByPassSp = new SpoofSwitch(IChan);
                HPF_ByPassSp.SetSV((ushort)MON.InputChannelSvIds.HighPassFilterBypass); // linked as "HPF_Bypass" SVId: 136

                HPF_FreqSp = new SpoofFreq(IChan);
                HPF_FreqSp.SetSV((ushort)MON.InputChannelSvIds.HighPassFilterFrequency); // linked as "HPFreq_Freq" SVId: 137

                LF_ByPassSp = new SpoofSwitch(IChan);
                LF_ByPassSp.SetSV((ushort)MON.InputChannelSvIds.LowFilterBypass); // linked as "LF_Bypass" SVId: 138

                LF_FreqSp = new SpoofFreq(IChan);
                LF_FreqSp.SetSV((ushort)MON.InputChannelSvIds.LowFilterFrequency); // linked as "LF_Freq" SVId: 139

                LF_GainSp = new SpoofGain(IChan);
                LF_GainSp.SetSV((ushort)MON.InputChannelSvIds.LowFilterGain); // linked as "LF_Gain" SVId: 140

                LF_QSp = new SpoofQ(IChan);
                LF_QSp.SetSV((ushort)MON.InputChannelSvIds.LowFilterQ); // linked as "LF_Q" SVId: 141

            	LF_ShelfSp = new SpoofSwitch(IChan);
                LF_ShelfSp.SetSV((ushort)MON.InputChannelSvIds.LowFilterShelfOn); // linked as "LF_on" SVId: 142

                LMF_ByPassSp = new SpoofSwitch(IChan);
                LMF_ByPassSp.SetSV((ushort)MON.InputChannelSvIds.LowMidFilterBypass); // linked as "LFM_Bypass" SVId: 144

                LMF_FreqSp = new SpoofFreq(IChan);
                LMF_FreqSp.SetSV((ushort)MON.InputChannelSvIds.LowMidFilterFrequency); // linked as "LFM_Freq" SVId: 145

                LMF_GainSp = new SpoofGain(IChan);
                LMF_GainSp.SetSV((ushort)MON.InputChannelSvIds.LowMidFilterGain); // linked as "LMF_Gain" SVId: 146

                LMF_QSp = new SpoofQ(IChan);
                LMF_QSp.SetSV((ushort)MON.InputChannelSvIds.LowMidFilterQ); // linked as "LFM_Q" SVId: 147

                HMF_ByPassSp = new SpoofSwitch(IChan);
                HMF_ByPassSp.SetSV((ushort)MON.InputChannelSvIds.HighMidFilterBypass); // linked as "HMF_Bypass" SVId: 149

                HMF_FreqSp = new SpoofFreq(IChan);
                HMF_FreqSp.SetSV((ushort)MON.InputChannelSvIds.HighMidFilterFrequency); // linked as "HMF_Freq" SVId: 150

                HMF_GainSp = new SpoofGain(IChan);
                HMF_GainSp.SetSV((ushort)MON.InputChannelSvIds.HighMidFilterGain); // linked as "HMF_Gain" SVId: 151

                HMF_QSp = new SpoofQ(IChan);
                HMF_QSp.SetSV((ushort)MON.InputChannelSvIds.HighMidFilterQ); // linked as "HMF_Q" SVId: 152

                HF_ByPassSp = new SpoofSwitch(IChan);
                HF_ByPassSp.SetSV((ushort)MON.InputChannelSvIds.HighFilterBypass); // linked as "HF_Bypass" SVId: 154

                HF_FreqSp = new SpoofFreq(IChan);
                HF_FreqSp.SetSV((ushort)MON.InputChannelSvIds.HighFilterFrequency); // linked as "HF_Freq" SVId: 155

                HF_GainSp = new SpoofGain(IChan);
                HF_GainSp.SetSV((ushort)MON.InputChannelSvIds.HighFilterGain); // linked as "HF_Gain" SVId: 156

                HF_QSp = new SpoofQ(IChan);
                HF_QSp.SetSV((ushort)MON.InputChannelSvIds.HighFilterQ); // linked as "HF_Q" SVId: 157

                HF_ShelfSp = new SpoofSwitch(IChan);
                HF_ShelfSp.SetSV((ushort)MON.InputChannelSvIds.HighFilterShelfOn); // linked as "HF_on" SVId: 158

                LPF_ByPassSp = new SpoofSwitch(IChan);
                LPF_ByPassSp.SetSV((ushort)MON.InputChannelSvIds.LowPassFilterBypass); // linked as "LPF_Bypass" SVId: 160

                LPF_FreqSp = new SpoofFreq(IChan);
                LPF_FreqSp.SetSV((ushort)MON.InputChannelSvIds.LowPassFilterFrequency); // linked as "LPF_Freq" SVId: 161

                // Parametric EQ
                Chain_CutBoostSp = new SpoofGain(IChan);
                // On an input channel the parametric EQ ids come from the dynamics option group,
                // DynamicsParametricEqOption*. The output branch uses the ParametricEq* ids for
                // the same six messages.
                Chain_CutBoostSp.SetSV((ushort)MON.InputChannelSvIds.DynamicsParametricEqOptionGain); // linked as "Eq_Cut/Boost" SVId: 86

                Chain_FreqSp = new SpoofFreq(IChan);
                Chain_FreqSp.SetSV((ushort)MON.InputChannelSvIds.DynamicsParametricEqOptionFrequency); // linked as "Eq_Freq" SVId: 85

                Chain_HIGH_ShelfSp = new SpoofSwitch(IChan);
                Chain_HIGH_ShelfSp.SetSV((ushort)MON.InputChannelSvIds.DynamicsParametricEqOptionHighShelfOn); // linked as "Eq_HighShelf" SVId: 90

                Chain_InOutSp = new SpoofSwitch(IChan);
                Chain_InOutSp.SetSV((ushort)MON.InputChannelSvIds.DynamicsParametricEqOptionIn); // linked as "Eq_In" SVId: 88

                Chain_QSp = new SpoofQ(IChan);
                Chain_QSp.SetSV((ushort)MON.InputChannelSvIds.DynamicsParametricEqOptionQ); // linked as "Eq_Q" SVId: 87

                Chain_ShelfSp = new SpoofSwitch(IChan);
                Chain_ShelfSp.SetSV((ushort)MON.InputChannelSvIds.DynamicsParametricEqOptionShelfOn); // linked as "Eq_LowShelf" SVId: 89

                // compressor
            	Compressor_AttackTimeSp = new SpoofTime(IChan);
                // The input compressor also binds a gain reduction message. The output branch
                // creates none, so that field is only set for input channels.
                Compressor_AttackTimeSp.SetSV((ushort)MON.InputChannelSvIds.CompressorAttackTime); // linked as "Comp_Attack"  SVId: 102

                Compressor_CompHoldTimeSp = new SpoofTime(IChan);
                Compressor_CompHoldTimeSp.SetSV((ushort)MON.InputChannelSvIds.CompressorHoldTime); // linked as "Comp_Hold" SVId: 105

                Compressor_GainReductionSp = new SpoofGain(IChan);
                Compressor_GainReductionSp.SetSV((ushort)MON.InputChannelSvIds.CompressorGainReduction); // linked as "Comp_GainRed" SVId: 108

                Compressor_InOutSp = new SpoofSwitch(IChan);
                Compressor_InOutSp.SetSV((ushort)MON.InputChannelSvIds.CompressorIn); // linked as "Comp_In" SVId: 100

                Compressor_KneeSp = new SpoofSwitch(IChan);
                Compressor_KneeSp.SetSV((ushort)MON.InputChannelSvIds.CompressorKnee); // linked as "Comp_Knee" SVId: 104

                Compressor_MakeUpGainSp = new SpoofGain(IChan);
                Compressor_MakeUpGainSp.SetSV((ushort)MON.InputChannelSvIds.CompressorMakeUpGain); // linked as "Comp_MakeUp" SVId: 107

                Compressor_RatioSp = new SpoofRatio(IChan);
                Compressor_RatioSp.SetSV((ushort)MON.InputChannelSvIds.CompressorRatio); // linked as "Comp_Ratio" SVId: 103

                Compressor_ReleaseTimeSp = new SpoofTime(IChan);
                Compressor_ReleaseTimeSp.SetSV((ushort)MON.InputChannelSvIds.CompressorReleaseTime); // linked as "Comp_Release" SVId: 106

                Compressor_RMSSp = new SpoofSwitch(IChan);
                Compressor_RMSSp.SetSV((ushort)MON.InputChannelSvIds.CompressorRms); // linked as "Comp_RMS" SVId: 99

                Compressor_ThresholdLevelSp = new SpoofGain(IChan);
                Compressor_ThresholdLevelSp.SetSV((ushort)MON.InputChannelSvIds.CompressorThreshold); // linked as "Comp_Threshold" SVId: 101

                // Gate
                Gate_AttackTimeSp = new SpoofTime(IChan);
                Gate_AttackTimeSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsAttackTime); // linked as "Gate_AttackTime" SVId: 93

                Gate_DepthSp = new SpoofGain(IChan);
                Gate_DepthSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsDepth); // linked as "Gate_Depth" SVId: 98

                Gate_GateStateSp = new SpoofSwitch(IChan);
                Gate_GateStateSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsGateState); // linked as "Gate_Active" SVId: 96

                Gate_HoldTimeSp = new SpoofTime(IChan);
                Gate_HoldTimeSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsHoldTime); // linked as "Gate_Hold" SVId: 95

                Gate_InOutSp = new SpoofSwitch(IChan);
                Gate_InOutSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsIn); // linked as "Gate_In" SVId: 92

                Gate_ReleaseTimeSp = new SpoofTime(IChan);
                Gate_ReleaseTimeSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsReleaseTime); // linked as "Gate_Release" SVId: 94

                Gate_RMSSp = new SpoofSwitch(IChan);
                Gate_RMSSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsRms); // linked as "Gate_RMS" SVId: 91

                Gate_ThresholdSp = new SpoofGain(IChan);
                Gate_ThresholdSp.SetSV((ushort)MON.InputChannelSvIds.GateDynamicsThreshold); // linked as "Gate_Threshold" SVId: 97

                #endregion

                #region Pan and width
                // The input channel gets a sub pan message. The output branch creates none.
                Pan_StateSp = new SpoofSwitch(IChan);
                Pan_StateSp.SetSV((ushort)MON.InputChannelSvIds.PanState); // linked as "Pan_State" SVId: 611

                Mix_BalanceSp = new SpoofDegree(IChan);
                Mix_BalanceSp.SetSV((ushort)MON.InputChannelSvIds.PanBalance); // linked as "Mix_Balance" SVId: 609

                Mix_PanSp = new SpoofDegree(IChan);
                Mix_PanSp.SetSV((ushort)MON.InputChannelSvIds.Pan); // linked as "Mix_Pan" SVId: 607

                Mix_SubPanSp = new SpoofDegree(IChan);
                Mix_SubPanSp.SetSV((ushort)MON.InputChannelSvIds.SubPan); // linked as "Mix_SubPan" SVId: 610

                Mix_WidthSp = new SpoofPercentage(IChan);
                Mix_WidthSp.SetSV((ushort)MON.InputChannelSvIds.StereoWidth); // linked as "Mix_Width" SVId: 608

                #endregion
                #region Busses

                // Each stereo bus pair takes a block of 10 consecutive output channel ids, and the
                // loop makes 10 messages per pair. The base id for pair n is the member id plus n
                // * 10. For example, pair 0 uses LeftGain, pair 1 uses LeftGain + 10, and pair 3
                // uses LeftGain + 30.
                const ushort numberOfSV = 10;
                ushort Type = 0;
                // The loop bound must equal the array size, MaxOutputChannels / 2. A larger bound
                // would index past the end of the bus arrays.
                for (int bus = 0; bus < MaxOutputChannels / 2; bus++)
                {
                    // The product is cast to ushort, so it wraps if bus * 10 ever goes beyond
                    // 65535.
                    Type = (ushort)(bus * numberOfSV);

                    Bus_leftGainSp[bus] = new SpoofGain(IChan);
                    // The bus send ids other than the pan come from OutputChannelSvIds, though this is
                    // the input branch. Each offset is applied to the member for the first pair.
                    Bus_leftGainSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.LeftGain + Type)); // linked as "Bus_Left_Gain" SVId: 167

                    Bus_leftOnSwSp[bus] = new SpoofSwitch(IChan);
                    Bus_leftOnSwSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.LeftOn + Type)); // linked as "Bus_Left_On" SVId: 164

                    Bus_leftPTGSp[bus] = new SpoofSwitch(IChan);
                    Bus_leftPTGSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.LeftPreFader + Type)); // linked as "Bus_Left_PTG" SVId: 168

                    Bus_leftSourceSwSp[bus] = new SpoofSwitch(IChan);
                    Bus_leftSourceSwSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.LeftSrcAB + Type)); // linked as "Bus_Left_SourceAB" SVId: 165

                    Bus_leftVcaCtrlSwSp[bus] = new SpoofSwitch(IChan);
                    Bus_leftVcaCtrlSwSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.LeftVca + Type)); // linked as "Bus_Left_VCA" SVId: 166

                    Bus_PanSp[bus] = new SpoofDegree(IChan);
                    // The pan id sits in the same 10-id block as the left and right controls, so
                    // it shifts by the same offset.
                    Bus_PanSp[bus].SetSV((ushort)(MON.InputChannelSvIds.BUS_PAN + Type));  // linked as "Bus_Pan" SVId: 163

                    Bus_RightGainSp[bus] = new SpoofGain(IChan);
                    Bus_RightGainSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.RightGain + Type));  // linked as "Bus_Right_Gain" SVId: 172

                    Bus_RightOnSwSp[bus] = new SpoofSwitch(IChan);
                    Bus_RightOnSwSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.RightOn + Type));  // linked as "Bus_Right_Gain" SVId: 169

                    Bus_RightSourceSwSp[bus] = new SpoofSwitch(IChan);
                    Bus_RightSourceSwSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.RightSrcAB + Type));  // linked as "Bus_Right_SourceAB" SVId: 170

                    Bus_RightVcaCtrlSwSp[bus] = new SpoofSwitch(IChan);
                    Bus_RightVcaCtrlSwSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.RightVca + Type));  // linked as "Bus_Right_VCA" SVId: 171
                }

                #endregion
                #region faders and others

                OnButtonSp = new SpoofSwitch(IChan);
                // On an input channel, the on button and fader bind to the mute group ids rather
                // than separate on and fader ids.
                OnButtonSp.SetSV((ushort)MON.InputChannelSvIds.MuteGroup); // linked as "onButton" SVId: 593

                FaderSp = new SpoofGain(IChan);
                FaderSp.SetSV((ushort)MON.InputChannelSvIds.MuteGroupFader); // linked as "FaderSp" SVId: 592
                
                Modesp = new SpoofSwitch(IChan);
                // The channel type and name are created here but not recorded in InputSpoofMap.
                Modesp.SetSV((ushort)SV.InputChannelSvIds.ChannelType); // linked as "ModeSw" SVId: 3

                NameSp = new SpoofString(IChan);
                NameSp.SetSV((ushort)SV.InputChannelSvIds.Name); // linked as "NameSp" SVId: 0

                #endregion

                // This runs last so that every message field above already holds an object when
                // the lists are built.
                CreateInputLists(FType);
                #endregion
            }
            else  // Output Channel
            {
                #region Link stereo
                // From here, every id comes from OutputChannelSvIds. Nothing in this branch is
                // added to either spoof map.
                Modesp = new SpoofSwitch(IChan);
                Modesp.SetSV((ushort)SV.OutputChannelSvIds.ChannelType); // linked as "Modesp" SVId: 2

                // ChannelType and ChannelTypeCopy are separate state variables, so this branch
                // keeps one message for each.
                ModeCopysp = new SpoofSwitch(IChan);
                ModeCopysp.SetSV((ushort)SV.OutputChannelSvIds.ChannelTypeCopy); // linked as "ModeCopysp" SVId: 5

                StereoSp = new SpoofSwitch(IChan);
                // The link state has its own message, StereoSp, which the input branch does not
                // create.
                StereoSp.SetSV((ushort)SV.OutputChannelSvIds.Link); // linked as "StereoSp" SVId: 4 for StereoChannels link mode.
                #endregion
                #region Input Trim
                // The output channel has one line trim, so only the A-side trim field is set. The
                // other input-side gain fields stay null.
                InputA_TrimGainsp = new SpoofGain(IChan);
                InputA_TrimGainsp.SetSV((ushort)SV.OutputChannelSvIds.LineTrimGain); // linked as "InputA_TrimGainsp" SVId: 9
                #endregion
                #region Direct output

                // On an output channel the direct out trim goes into DirectOutSp, a different
                // field from the input branch's DirectOutTrimSp.
                DirectOutSp = new SpoofGain(IChan);
                DirectOutSp.SetSV((ushort)SV.OutputChannelSvIds.DirectOutTrimGain); // linked as "DirectOutSp" SVId: 10
                #endregion
                #region Insert return
                // The output branch uses ReturnTrimSp while the input branch uses returntrimsp.
                // These are separate fields, so code reading one will not see the other.
                ReturnTrimSp = new SpoofGain(IChan);
                ReturnTrimSp.SetSV((ushort)SV.OutputChannelSvIds.InsertReturnTrimGain); // linked as "ReturnTrimspSP" SVId: 11

                InsertSwSp = new SpoofSwitch(IChan);
                InsertSwSp.SetSV((ushort)SV.OutputChannelSvIds.InsertLoopOn); // linked as "InsertSw" SVId: 12
                #endregion
                #region outboard/patching stage

                // Outboard insert
                // return
                InsertReturn_AudioPatchOutputSp = new SpoofSwitch16(IChan);
                // These four patch messages use SpoofSwitch16, the same type as the input patches.
                InsertReturn_AudioPatchOutputSp.SetSV((ushort)SV.OutputChannelSvIds.InsertReturnAudioPatch); // linked as "InsertReturn_AudioPatchOutputSp" SVId: 24

                // send
                InsertSend_AudioPatchSp = new SpoofSwitch16(IChan);
                InsertSend_AudioPatchSp.SetSV((ushort)SV.OutputChannelSvIds.InsertSendAudioPatch); // linked as "DigitalInsert in" SVId: 23


                // output patching
                OutputPatch_AudioPatchSp = new SpoofSwitch16(IChan);
                OutputPatch_AudioPatchSp.SetSV((ushort)SV.OutputChannelSvIds.OutputAudioPatch); // linked as "DigitalInsert in" SVId: 22

                // Direct output patch
                DirectOutputPatch_AudioPatchSp = new SpoofSwitch16(IChan);
                DirectOutputPatch_AudioPatchSp.SetSV((ushort)SV.OutputChannelSvIds.DirectOutPatch); // linked as "Direct_OUTPatch" SVId: 25
                #endregion
                #region processing chain

                // EQ Section
                EQ_FreqRangeSp = new SpoofSwitch(IChan);
                // The EQ messages reuse the same fields as the input branch but bind them to
                // output channel ids. Which ids a field holds depends on the branch taken.
                EQ_FreqRangeSp.SetSV((ushort)MON.OutputChannelSvIds.GraphicsEqFreqRange); // linked as "Eq_HighFreqOutput" SVId: 63

                EQ_ByPassSp = new SpoofSwitch(IChan);
                EQ_ByPassSp.SetSV((ushort)MON.OutputChannelSvIds.EqBypass); // linked as "Eq_Bypass" SVId: 35

                EQ_FlatSp = new SpoofSwitch(IChan);
                EQ_FlatSp.SetSV((ushort)MON.OutputChannelSvIds.GraphicsEqFlat); // linked as "EQ_Flat" SVId: 36

                HPF_ByPassSp = new SpoofSwitch(IChan);
                HPF_ByPassSp.SetSV((ushort)MON.OutputChannelSvIds.HighPassFilterBypass); // linked as "HPF_Bypass" SVId: 37

                HPF_FreqSp = new SpoofFreq(IChan);
                HPF_FreqSp.SetSV((ushort)MON.OutputChannelSvIds.HighPassFilterFrequency); // linked as "HPFreq_Freq" SVId: 38

                LF_ByPassSp = new SpoofSwitch(IChan);
                LF_ByPassSp.SetSV((ushort)MON.OutputChannelSvIds.LowFilterBypass); // linked as "LF_Bypass" SVId: 39

                LF_FreqSp = new SpoofFreq(IChan);
                LF_FreqSp.SetSV((ushort)MON.OutputChannelSvIds.LowFilterFrequency); // linked as "LF_Freq" SVId: 40

                LF_GainSp = new SpoofGain(IChan);
                LF_GainSp.SetSV((ushort)MON.OutputChannelSvIds.LowFilterGain); // linked as "LF_Gain" SVId: 41

                LF_QSp = new SpoofQ(IChan);
                LF_QSp.SetSV((ushort)MON.OutputChannelSvIds.LowFilterQ); // linked as "LF_Q" SVId: 42

            	LF_ShelfSp = new SpoofSwitch(IChan);
                LF_ShelfSp.SetSV((ushort)MON.OutputChannelSvIds.LowFilterShelfOn); // linked as "LF_on" SVId: 43

                LMF_ByPassSp = new SpoofSwitch(IChan);
                LMF_ByPassSp.SetSV((ushort)MON.OutputChannelSvIds.LowMidFilterBypass); // linked as "LFM_Bypass" SVId: 45

                LMF_FreqSp = new SpoofFreq(IChan);
                LMF_FreqSp.SetSV((ushort)MON.OutputChannelSvIds.LowMidFilterFrequency); // linked as "LFM_Freq" SVId: 46

                LMF_GainSp = new SpoofGain(IChan);
                LMF_GainSp.SetSV((ushort)MON.OutputChannelSvIds.LowMidFilterGain); // linked as "LMF_Gain" SVId: 47

                LMF_QSp = new SpoofQ(IChan);
                LMF_QSp.SetSV((ushort)MON.OutputChannelSvIds.LowMidFilterQ); // linked as "LFM_Q" SVId: 48

                HMF_ByPassSp = new SpoofSwitch(IChan);
                HMF_ByPassSp.SetSV((ushort)MON.OutputChannelSvIds.HighMidFilterBypass); // linked as "HMF_Bypass" SVId: 50

                HMF_FreqSp = new SpoofFreq(IChan);
                HMF_FreqSp.SetSV((ushort)MON.OutputChannelSvIds.HighMidFilterFrequency); // linked as "HMF_Freq" SVId: 51

                HMF_GainSp = new SpoofGain(IChan);
                HMF_GainSp.SetSV((ushort)MON.OutputChannelSvIds.HighMidFilterGain); // linked as "HMF_Gain" SVId: 52

                HMF_QSp = new SpoofQ(IChan);
                HMF_QSp.SetSV((ushort)MON.OutputChannelSvIds.HighMidFilterQ); // linked as "HMF_Q" SVId: 53

                HF_ByPassSp = new SpoofSwitch(IChan);
                HF_ByPassSp.SetSV((ushort)MON.OutputChannelSvIds.HighFilterBypass); // linked as "HF_Bypass" SVId: 55

                HF_FreqSp = new SpoofFreq(IChan);
                HF_FreqSp.SetSV((ushort)MON.OutputChannelSvIds.HighFilterFrequency); // linked as "HF_Freq" SVId: 56

                HF_GainSp = new SpoofGain(IChan);
                HF_GainSp.SetSV((ushort)MON.OutputChannelSvIds.HighFilterGain); // linked as "HF_Gain" SVId: 57

                HF_QSp = new SpoofQ(IChan);
                HF_QSp.SetSV((ushort)MON.OutputChannelSvIds.HighFilterQ); // linked as "HF_Q" SVId: 58

                HF_ShelfSp = new SpoofSwitch(IChan);
                HF_ShelfSp.SetSV((ushort)MON.OutputChannelSvIds.HighFilterShelfOn); // linked as "HF_on" SVId: 59

                LPF_ByPassSp = new SpoofSwitch(IChan);
                LPF_ByPassSp.SetSV((ushort)MON.OutputChannelSvIds.LowPassFilterBypass); // linked as "LPF_Bypass" SVId: 61

                LPF_FreqSp = new SpoofFreq(IChan);
                LPF_FreqSp.SetSV((ushort)MON.OutputChannelSvIds.LowPassFilterFrequency); // linked as "LPF_Freq" SVId: 62

                // Parametric EQ
                Chain_CutBoostSp = new SpoofGain(IChan);
                // On an output channel the parametric EQ binds to the ParametricEq* ids, not the
                // dynamics option ids used for inputs.
                Chain_CutBoostSp.SetSV((ushort)MON.OutputChannelSvIds.ParametricEqGain); // linked as "Eq_Cut/Boost" SVId: 66

                Chain_FreqSp = new SpoofFreq(IChan);
                Chain_FreqSp.SetSV((ushort)MON.OutputChannelSvIds.ParametricEqFrequency); // linked as "Eq_Freq" SVId: 65

                Chain_HIGH_ShelfSp = new SpoofSwitch(IChan);
                Chain_HIGH_ShelfSp.SetSV((ushort)MON.OutputChannelSvIds.ParametricEqHighShelfOn); // linked as "Eq_HighShelf" SVId: 70

                Chain_InOutSp = new SpoofSwitch(IChan);
                Chain_InOutSp.SetSV((ushort)MON.OutputChannelSvIds.ParametricEqIn); // linked as "Eq_In" SVId: 68

                Chain_QSp = new SpoofQ(IChan);
                Chain_QSp.SetSV((ushort)MON.OutputChannelSvIds.ParametricEqQ); // linked as "Eq_Q" SVId: 67

                Chain_ShelfSp = new SpoofSwitch(IChan);
                Chain_ShelfSp.SetSV((ushort)MON.OutputChannelSvIds.ParametricEqShelfOn); // linked as "Eq_LowShelf" SVId: 69

                // compressor
            	Compressor_AttackTimeSp = new SpoofTime(IChan);
                // The output compressor has no gain reduction message. Compressor_GainReductionSp
                // stays unset here.
                Compressor_AttackTimeSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorAttackTime); // linked as "Comp_Attack"  SVId: 74

                Compressor_CompHoldTimeSp = new SpoofTime(IChan);
                Compressor_CompHoldTimeSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorHoldTime); // linked as "Comp_Hold" SVId: 77

                Compressor_InOutSp = new SpoofSwitch(IChan);
                Compressor_InOutSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorIn); // linked as "Comp_In" SVId: 72

            	Compressor_KneeSp = new SpoofSwitch(IChan);
                Compressor_KneeSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorKnee); // linked as "Comp_Knee" SVId: 76

                Compressor_MakeUpGainSp = new SpoofGain(IChan);
                Compressor_MakeUpGainSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorMakeUpGain); // linked as "Comp_MakeUp" SVId: 79

                Compressor_RatioSp = new SpoofRatio(IChan);
                Compressor_RatioSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorRatio); // linked as "Comp_Ratio" SVId: 75

                Compressor_ReleaseTimeSp = new SpoofTime(IChan);
                Compressor_ReleaseTimeSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorReleaseTime); // linked as "Comp_Release" SVId: 78

                Compressor_RMSSp = new SpoofSwitch(IChan);
                Compressor_RMSSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorRms); // linked as "Comp_RMS" SVId: 71

                Compressor_ThresholdLevelSp = new SpoofGain(IChan);
                Compressor_ThresholdLevelSp.SetSV((ushort)MON.OutputChannelSvIds.CompressorThreshold); // linked as "Comp_Threshold" SVId: 73
                #endregion
                #region pan and width

                Pan_StateSp = new SpoofSwitch(IChan);
                Pan_StateSp.SetSV((ushort)MON.OutputChannelSvIds.PanState); // linked as "Pan_State" SVId: 449

                Mix_BalanceSp = new SpoofDegree(IChan);
                Mix_BalanceSp.SetSV((ushort)MON.OutputChannelSvIds.PanBalance); // linked as "Mix_Balance" SVId: 443

                Mix_PanSp = new SpoofDegree(IChan);
                Mix_PanSp.SetSV((ushort)MON.OutputChannelSvIds.Pan); // linked as "Mix_Pan" SVId: 441

                Mix_WidthSp = new SpoofPercentage(IChan);
                Mix_WidthSp.SetSV((ushort)MON.OutputChannelSvIds.StereoWidth); // linked as "Mix_Width" SVId: 442

                // Time delay
                TimeDelaySwSp = new SpoofSwitch(IChan);
                // The time delay fields are only set for output channels. Inputs use the separate
                // A and B delay fields.
                TimeDelaySwSp.SetSV((ushort)MON.OutputChannelSvIds.DelayOn); // linked as "TimeDelaysw" SVId: 593

                TimeDelaySp = new SpoofTime(IChan);
                TimeDelaySp.SetSV((ushort)MON.OutputChannelSvIds.DelayValue); // linked as "TimeDelaysw" SVId: 594

                #endregion
                #region mix matrix

                // Each output bus takes 4 consecutive ids: enable, name, on and gain. For bus n
                // the offset is n * 4, so bus 0 uses OutputEnable and bus 2 uses OutputEnable + 8.
                const ushort numberOfSV = 4;
                ushort Type = 0;
                // This loop runs over every output, MaxOutputChannels, unlike the input bus loop,
                // which runs over half as many pairs. Its bound must match the size of the four
                // arrays.
                for (int bus = 0; bus < MaxOutputChannels; bus++)
                {
                    Type = (ushort)(bus * numberOfSV);

                    Bus_EnableSp[bus] = new SpoofSwitch(IChan);
                    Bus_EnableSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.OutputEnable + Type)); // linked as "Bus_Enable" SVId: 95

                    Bus_NameSp[bus] = new SpoofString(IChan);
                    Bus_NameSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.OutputName + Type)); // linked as "Bus_Name" SVId: 96

                    Bus_OnSwSp[bus] = new SpoofSwitch(IChan);
                    Bus_OnSwSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.OutputOn + Type)); // linked as "Bus_On" SVId: 97

                    Bus_GainSp[bus] = new SpoofGain(IChan);
                    Bus_GainSp[bus].SetSV((ushort)(MON.OutputChannelSvIds.OutputGain + Type)); // linked as "Bus_Gain" SVId: 98
                }

                #endregion
                #region faders 

                OnButtonSp = new SpoofSwitch(IChan);
                // On an output channel the on button binds to the LROn id and the fader to the
                // Fader id, not the mute group ids used for inputs.
                OnButtonSp.SetSV((ushort)MON.OutputChannelSvIds.LROn); // linked as "onButton" SVId: 427

                FaderSp = new SpoofGain(IChan);
                FaderSp.SetSV((ushort)MON.OutputChannelSvIds.Fader); // linked as "FaderSp" SVId: 425

                SourceSp = new SpoofSwitch(IChan);
                // The source A/B switch is only created for output channels.
                SourceSp.SetSV((ushort)MON.OutputChannelSvIds.SrcAB); // linked as "SourceSp" SVId: 435
                #endregion
                #region GEQ

                GEQ_OnSp = new SpoofSwitch(IChan);
                GEQ_OnSp.SetSV((ushort)MON.OutputChannelSvIds.GraphicalEqOn); // linked as "GEQ_On" SVId: 466

                GEQ_GainSp = new SpoofGain(IChan);
                GEQ_GainSp.SetSV((ushort)MON.OutputChannelSvIds.GraphicalEqMasterGain); // linked as "GEQ_Gain" SVId: 467

                GEQ_FlatSp = new SpoofSwitch(IChan);
                GEQ_FlatSp.SetSV((ushort)MON.OutputChannelSvIds.GraphicalEqResetFilters); // linked as "GEQ_Bypass" SVId: 468

                // Band ids are laid out as three blocks of 31 right after GraphicalEqResetFilters.
                // Gains use offsets +1 to +31, on switches +32 to +62, and colour switches +63 to
                // +93. For example, band f = 4 uses +5, +36 and +67. Adding a band or moving a
                // block means changing these offsets and the 31s together.
                for (int f = 0; f < 31; f++)
                {
                    GraphicsEqArraySp[f] = new SpoofGain(IChan);
                    // The offset is applied to the enum value before the outer ushort cast, so the
                    // result depends on the enum's underlying value plus f.
                    GraphicsEqArraySp[f].SetSV((ushort)(MON.OutputChannelSvIds.GraphicalEqResetFilters + 1 + (ushort)f)); // linked as "GraphicsEqArray" SVId: 469 - 499

                    GEQONSwitch_Sp[f] = new SpoofSwitch(IChan);
                    GEQONSwitch_Sp[f].SetSV((ushort)(MON.OutputChannelSvIds.GraphicalEqResetFilters + 32 + (ushort)f)); // linked as "GEQONSwitchSp" SVId: 500 - 530

                    GEQColourSwitch_Sp[f] = new SpoofSwitch(IChan);
                    GEQColourSwitch_Sp[f].SetSV((ushort)(MON.OutputChannelSvIds.GraphicalEqResetFilters + 63 + (ushort)f)); // linked as "GEQConselectours_Sp" SVId: 531 - 561
                }
                #endregion

                // The name is bound last on output channels, but before CreateOutputLists runs, so
                // the list builder sees it.
                NameSp = new SpoofString(IChan);
                NameSp.SetSV((ushort)SV.OutputChannelSvIds.Name); // linked as "NameSp" SVId: 1

                // This runs last so that every message field above already holds an object when
                // the output lists are built.
                CreateOutputLists(FType);
            }
        }
    }
}
