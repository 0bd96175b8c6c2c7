/*
 * Drives one channel's send into a left/right bus pair on the mixing FPGA. It turns fader, send
 * level, offset, on/off, source, VCA, balance and pan settings into gain-table indices and source
 * selections. Each side owns a gain driver and a source driver. The Set...IDs methods and
 * ChangeBusGainTable fill in each driver's mixer block, mixer number and gain address, and the
 * change handlers set DataIndex and call UpdateFpga. The last send level, offset, on state and VCA
 * flag for each side are kept in fields, so a later fader or on/off change can rebuild the gain
 * without the caller resending them.
 */
using System;
using Galritra.Objects;

namespace TalmeLin
{
    public class BusDspDriver : DspDriver
    {
        private BussFpgaSourceDriver BusLeftSourceParameter;
        private BussFpgaGainDriver BusLeftValueParameter;
        private BussFpgaSourceDriver BusRightSourceParameter;
        private BussFpgaGainDriver BusRightValueParameter;
        private AudioObject parent;
        /// <summary>
        /// Last raw send level passed to leftValueChanged; LeftFaderChanged and leftOnChanged
        /// rebuild the left gain from it.
        /// </summary>
        private float BusLeftValueCurrent = Min_dBs;
        private float BusRightValueCurrent = Min_dBs;
        /// <summary>
        /// On state of the left send; leftValueChanged writes to the FPGA only when this is 1,
        /// unless bypass is requested.
        /// </summary>
        private byte LeftBusOnCurrent = 0;
        /// <summary>
        /// Last table index from a balance or pan call; left and right balance and pan all
        /// overwrite this same field.
        /// </summary>
        private uint PanValueCurrent = 0;
        private byte RightBusOnCurrent = 0;
        /// <summary>
        /// VCA flags start at 1, the value for which fader handlers leave the trim alone and
        /// Post_Fader selects source index 0.
        /// </summary>
        private byte LeftBusVcaCurrent = (byte)1;
        private byte RightBusVcaCurrent = (byte)1;
        /// <summary>
        /// Offsets are stored with the send levels so that fader changes can reapply them.
        /// </summary>
        private float LeftOffset = 0.0f;
        private float RightOffset = 0.0f;
        /// <summary>
        /// Scratch fader value shared by both sides; the fader handlers and CurrentFaderChanged set
        /// it, and the copy methods read it.
        /// </summary>
        private float CurrentFaderValue = Min_dBs;
        /// <summary>
        /// Per-side fader trims, added into every gain sum and kept between Min_dBs and 10 by the
        /// properties below.
        /// </summary>
        private float LocalLeftFaderValue = Zero_dBs;
        private float LocalRightFaderValue = Zero_dBs;

        public float LeftFaderValueProperty
        {
            get { return LocalLeftFaderValue; }
            set
            {
                // Values at or below Min_dBs store Min_dBs, and values at or above 10 store 10;
                // for example, assigning 12.5 stores 10.
                if (value <= Min_dBs)
                    LocalLeftFaderValue = Min_dBs;
                else if (value >= 10)
                    LocalLeftFaderValue = 10;
                else
                    LocalLeftFaderValue = value;
            }
        }

        public float RightFaderValueProperty
        {
            get { return LocalRightFaderValue; }
            set
            {
                if (value <= Min_dBs)
                    LocalRightFaderValue = Min_dBs;
                else if (value >= 10)
                    LocalRightFaderValue = 10;
                else
                    LocalRightFaderValue = value;
            }
        }

        public BaseObject.BusSource LeftSourceProperty { get; set; }
        public BaseObject.BusSource RightSourceProperty { get; set; }
      

        /// <summary>
        /// Starts both sides at Post_Fader with a 0 dB trim; nothing is written to the FPGA, and
        /// the addresses come from a later Set...IDs or ChangeBusGainTable call.
        /// </summary>
        public BusDspDriver(AudioObject Parent)
        {
            parent = Parent;
            BusLeftValueParameter = new BussFpgaGainDriver();
            BusRightValueParameter = new BussFpgaGainDriver();
            BusLeftSourceParameter = new BussFpgaSourceDriver();
            BusRightSourceParameter = new BussFpgaSourceDriver();
            LeftSourceProperty = BaseObject.BusSource.Post_Fader;
            RightSourceProperty = BaseObject.BusSource.Post_Fader;
            LeftFaderValueProperty = Zero_dBs;
            RightFaderValueProperty = Zero_dBs;
        }

        public FgpaGainData CurrentBusGainMap { get; set; }
        
        /// <summary>
        /// Points all four drivers at the mixer block and number of the new table. Both gain
        /// addresses take the same GainAddress plus each side's own ModuleID, so ModuleID should
        /// already be set. Nothing is sent until the next handler calls UpdateFpga.
        /// </summary>
        public void ChangeBusGainTable(FgpaGainData newGainTable)
        {
            CurrentBusGainMap = newGainTable;
            BusLeftValueParameter.FpgaMixerBlockNo = CurrentBusGainMap.m_MixerBlock;
            BusLeftValueParameter.FpgaMixerNumber = CurrentBusGainMap.m_MixerNumber;
            BusLeftValueParameter.FpgaGainAddr = (ushort)(CurrentBusGainMap.GainAddress + BusLeftValueParameter.ModuleID);
            BusLeftSourceParameter.FpgaMixerBlockNo = CurrentBusGainMap.m_MixerBlock;
            BusLeftSourceParameter.FpgaMixerNumber = CurrentBusGainMap.m_MixerNumber;

            BusRightValueParameter.FpgaMixerBlockNo = CurrentBusGainMap.m_MixerBlock;
            BusRightValueParameter.FpgaMixerNumber = CurrentBusGainMap.m_MixerNumber;
            BusRightValueParameter.FpgaGainAddr = (ushort)(CurrentBusGainMap.GainAddress + BusRightValueParameter.ModuleID);
            BusRightSourceParameter.FpgaMixerBlockNo = CurrentBusGainMap.m_MixerBlock;
            BusRightSourceParameter.FpgaMixerNumber = CurrentBusGainMap.m_MixerNumber;
        }
 
        public void CurrentFaderChanged(float gain)
        {
            CurrentFaderValue = gain;
        }

        public void CopyFaderChanged()
        {
            LeftFaderValueProperty = CurrentFaderValue;
        }

        public void CopyRightFaderChanged()
        {
            RightFaderValueProperty = CurrentFaderValue;
        }

        /// <summary>
        /// Sums up to three dB values and rounds to one decimal before the result is used as a
        /// BusGainMap key; for example, -3.04 + 1.0 gives -2.0. Sums above Max_dBs become Max_dBs,
        /// while sums below Min_dBs become Min_DSP_dBs rather than Min_dBs.
        /// </summary>
        private float DoFaderGainAdd(float V1, float V2 = 0, float V3 = 0)
        {
            float gain = (float)Math.Round(V1 + V2 + V3, 1);
            if (gain > Max_dBs)
                gain = Max_dBs;
            else if (gain < Min_dBs)
                gain = Min_DSP_dBs;
            return gain;
        }

        /// <summary>
        /// Handles a fader move for the left send and rewrites the left gain at once from the
        /// stored level and offset.
        /// </summary>
        public void LeftFaderChanged(float gain)
        {
            CurrentFaderValue = gain;

            // The parent is cast to InputChannel, so this handler works only when the driver was
            // built with one; the BusVca_Mute switch decides the trim in VCA mode.
            InputChannel ic = (InputChannel)parent;
            StateVars BusVcaMute = ic.getSV((ushort)BaseObject.StateVarIDs.BusVca_Mute);

            // In VCA mode (flag 0) the trim follows the fader, or drops to Min_DSP_dBs when the
            // mute switch data is 0. Otherwise the trim stays as it was and only the rewrite below
            // happens.
            if (LeftBusVcaCurrent == 0)
            {
                if (((StateVarsSwitch)BusVcaMute).Data == 0)
                    LeftFaderValueProperty = Min_DSP_dBs;
                else
                    LeftFaderValueProperty = gain ;
            }
            // Reuses the last stored level and offset; whether anything is written still depends
            // on the on-state check inside leftValueChanged.
            leftValueChanged(BusLeftValueCurrent, LeftOffset);
        }
        
        /// <summary>
        /// Mirror of LeftFaderChanged for the right send, using RightBusVcaCurrent and RightOffset.
        /// </summary>
        public void RightFaderChanged(float gain)
        {
            CurrentFaderValue = gain;

            InputChannel ic = (InputChannel)parent;
            StateVars BusVcaMute = ic.getSV((ushort)BaseObject.StateVarIDs.BusVca_Mute);

            if (RightBusVcaCurrent == 0)
            {
                if (((StateVarsSwitch)BusVcaMute).Data == 0)
                    RightFaderValueProperty = Min_DSP_dBs;
                else
                    RightFaderValueProperty = gain;
            }
            RightValueChanged(BusRightValueCurrent, RightOffset);
        }
        /// <summary>
        /// Only records the flag; it takes effect at the next fader or source change.
        /// </summary>
        public void LeftVcaChanged(byte value)
        {
            LeftBusVcaCurrent = value;
        }

        public void RightVcaChanged(byte value)
        {
            RightBusVcaCurrent = value;
        }

        /// <summary>
        /// Records the on state and writes the left gain at once: Min_dBs when off, otherwise the
        /// stored send level plus the BusVca argument. The trim and offset are not part of this
        /// sum, unlike in leftValueChanged.
        /// </summary>
        public void leftOnChanged(byte value, float BusVca)
        {
            LeftBusOnCurrent = value;

            // With PostEqAlt the trim acts as the on switch: 0 dB when on, Min_DSP_dBs otherwise.
            if (LeftSourceProperty == BaseObject.BusSource.PostEqAlt)
            {
                if (LeftBusOnCurrent == BaseObject.Switch_ON)
                    LeftFaderValueProperty = Zero_dBs;
                else
                    LeftFaderValueProperty = Min_DSP_dBs;
            }
        
            uint dataindex;

            // A value of 0 forces the Min_dBs entry whatever the level; when on, level -6 with
            // BusVca 2 gives key -4.0.
            if (value == 0)
                BusGainMap.TryGetValue(Min_dBs, out dataindex);
            else
                BusGainMap.TryGetValue(DoFaderGainAdd(BusLeftValueCurrent, BusVca), out dataindex);
	
			BusLeftValueParameter.DataIndex = dataindex;
            BusLeftValueParameter.UpdateFpga();
        }

        /// <summary>
        /// Sets the left tap point and writes the source index (0, 1 or 2) to the FPGA once, at the
        /// end. Only the Post_Fader branch rewrites the gain; the other branches change just the
        /// trim, which takes effect at the next gain write.
        /// </summary>
        public void LeftSourceValueChanged(short value, bool PostMuteFlag = false)
        {
            // Stored before the switch so that the default branch can replace an unknown value
            // with Post_Fader.
            LeftSourceProperty = (BaseObject.BusSource)value;
            switch ((BaseObject.BusSource)value)
            {
                case BaseObject.BusSource.Post_Fader:
                    // Without VCA, the gain is written first with a -30 trim and then with 0 dB,
                    // each time through LeftFaderChanged. Flag values other than 0 and 1 leave
                    // DataIndex and the trim unchanged.
                    if (LeftBusVcaCurrent == 1)
                    {
                        BusLeftSourceParameter.DataIndex = 0;
                        LeftFaderValueProperty = -30.0f;
                        LeftFaderChanged(LeftFaderValueProperty);
                        LeftFaderValueProperty = Zero_dBs;
                        LeftFaderChanged(LeftFaderValueProperty);
                    }
                    else if (LeftBusVcaCurrent == 0)
                    {
                        // In VCA mode the source index is 2, and the trim steps through -30 to the
                        // gain of the BusVca state variable. Each step passes through
                        // LeftFaderChanged, so a BusVca_Mute data of 0 turns either step into
                        // Min_DSP_dBs.
                        InputChannel ic = (InputChannel)parent;
                        StateVars BusVca = ic.getSV((ushort)BaseObject.StateVarIDs.BusVca);
                        BusLeftSourceParameter.DataIndex = 2;
                        LeftFaderValueProperty = -30.0f;
                        LeftFaderChanged(LeftFaderValueProperty);
                        // CurrentFaderValue is overwritten here as well, so a later copy method
                        // picks up the VCA gain.
                        CurrentFaderValue = ((StateVarsGain)BusVca).Data;
                        LeftFaderValueProperty = CurrentFaderValue;
                        LeftFaderChanged(LeftFaderValueProperty);
                    }

                    break;

                case BaseObject.BusSource.Pre_Fader:
                    BusLeftSourceParameter.DataIndex = 2;
                    LeftFaderValueProperty = Zero_dBs;
                    break;

                case BaseObject.BusSource.Pre_EQ:
                    BusLeftSourceParameter.DataIndex = 1;
                    LeftFaderValueProperty = Zero_dBs;
                    break;

                // PostMuteFlag chooses between a muted and a 0 dB trim; leftOnChanged later ties
                // the trim to the on switch for this source.
                case BaseObject.BusSource.PostEqAlt:
                    BusLeftSourceParameter.DataIndex = 2;
                    if (PostMuteFlag)
                        LeftFaderValueProperty = Min_DSP_dBs;
                    else
                        LeftFaderValueProperty = Zero_dBs;
                    break;

                // Unknown values fall back to Post_Fader's index 0 and a 0 dB trim.
                default:
                    BusLeftSourceParameter.DataIndex = 0;
                    LeftFaderValueProperty = Zero_dBs;
                    LeftSourceProperty = BaseObject.BusSource.Post_Fader;
                    break;
            }

            BusLeftSourceParameter.UpdateFpga();
        }

        /// <summary>
        /// Stores level and offset even when the send is off, so leftOnChanged and LeftFaderChanged
        /// can use them later. The sum with the trim, for example -10 + 0 + 2.5 = -7.5, is written
        /// only when the send is on or ByPassOn is set.
        /// </summary>
        public void leftValueChanged(float value, float Offset, bool ByPassOn = false)
        {
            BusLeftValueCurrent = value;
            LeftOffset = Offset;
            value = DoFaderGainAdd(value, LeftFaderValueProperty, Offset);

            if (LeftBusOnCurrent == 1 || ByPassOn)
            {
                uint dataindex;
                BusGainMap.TryGetValue(value, out dataindex);
                BusLeftValueParameter.DataIndex = dataindex;
                BusLeftValueParameter.UpdateFpga();
            }         
        }

        /// <summary>
        /// value + 45, truncated to uint, picks the BalanceTable row, so -45 to 45 covers rows 0 to
        /// 90; for example, -10.7 gives 34.3 and row 34. The left output gets that table value plus
        /// the gain sum and left trim, while the right output starts from Min_dBs plus the same
        /// terms.
        /// </summary>
        public void BalanceLeftChanged(float value, float Gain, float BusVcaGain = 0)
        {
            float current = value + 90.0f / 2;
            PanValueCurrent = (uint)current;
          
            float left_pan = BalanceTable[PanValueCurrent];
           
            // Gain and BusVcaGain go through DoFaderGainAdd here, so they are rounded and clamped
            // before the trim is added; BalanceRightChanged adds them directly.
            float GainVal = DoFaderGainAdd(Gain, BusVcaGain);
            float buffA = left_pan;
            float buffB = Min_dBs;

            // A trim at Min_dBs sends both outputs to Min_dBs; otherwise each result is floored at
            // Min_dBs and rounded to one decimal for the lookup.
            if (Min_dBs < LeftFaderValueProperty)
            {
                buffA = buffA + GainVal + LeftFaderValueProperty;
                buffB = buffB + GainVal + LeftFaderValueProperty;
                if (buffA < Min_dBs)
                    buffA = Min_dBs;
                if (buffB < Min_dBs)
                    buffB = Min_dBs;

                buffA = (float)Math.Round(buffA, 1);
                buffB = (float)Math.Round(buffB, 1);
            }
            else
            {
                buffA = Min_dBs;
                buffB = Min_dBs;
            }
                    
            // Both gain drivers are written, so a balance change on this side also sets the right
            // output.
            uint dataindex;
            BusGainMap.TryGetValue(buffA, out dataindex);
            uint dataindexRight;
            BusGainMap.TryGetValue(buffB, out dataindexRight);
            BusLeftValueParameter.DataIndex = dataindex;
            BusRightValueParameter.DataIndex = dataindexRight;
            BusLeftValueParameter.UpdateFpga();
            BusRightValueParameter.UpdateFpga();
        }

        /// <summary>
        /// Both stereo helpers call PanValueChanged with no BusVca gain, so the left and right
        /// versions behave the same.
        /// </summary>
        public void PanLeftToStereoBus(float value, float Gain)
        {
            PanValueChanged(value, Gain);
        }

        public void PanRightToStereoBus(float value, float Gain)
        {
            PanValueChanged(value, Gain);
        }

        /// <summary>
        /// Reads the table from the other end, at row 90 minus the index, so value 45 uses row 0
        /// and -45 uses row 90. Only the right output gets the balance value; the left starts from
        /// Min_dBs, and RightFaderValueProperty serves as the trim.
        /// </summary>
        public void BalanceRightChanged(float value, float Gain, float BusVcaGain)
        {
            float current = value + 90.0f / 2;
            PanValueCurrent = (uint)current;

            float right_pan = BalanceTable[90 - PanValueCurrent];

            float GainVal = Gain + BusVcaGain;
            float buffA = Min_dBs;
            float buffB = right_pan;

            if (Min_dBs < RightFaderValueProperty)
            {
                buffA = buffA + GainVal + RightFaderValueProperty;
                buffB = buffB + GainVal + RightFaderValueProperty;

                if (buffA < Min_dBs)
                    buffA = Min_dBs;
                if (buffB < Min_dBs)
                    buffB = Min_dBs;

                buffA = (float)Math.Round(buffA, 1);
                buffB = (float)Math.Round(buffB, 1);
            }
            else
            {
                buffA = Min_dBs;
                buffB = Min_dBs;
            }

            uint dataindex;
            BusGainMap.TryGetValue(buffA, out dataindex);
            uint dataindexRight;
            BusGainMap.TryGetValue(buffB, out dataindexRight);
            BusLeftValueParameter.DataIndex = dataindex; 
            BusRightValueParameter.DataIndex = dataindexRight;
            BusLeftValueParameter.UpdateFpga();
            BusRightValueParameter.UpdateFpga();
        }


        /// <summary>
        /// Doubling value + 45 gives LcrTable columns 0 to 180 for values -45 to 45, in half-unit
        /// steps. For example, 10.25 gives 110.5, so the left reads column 110 and the right reads
        /// column 70; row 100 is used for both sides.
        /// </summary>
        public void PanValueChanged(float value, float Gain, float BusVcaGain = 0.0f)
        {
            float current = value + 90.0f / 2;
            current *= 2;
            PanValueCurrent = (uint)current;

            PanTable leftGainValue = LcrTable[100, PanValueCurrent];
            PanTable rightGainValue = LcrTable[100, 180 - PanValueCurrent];

            float GainVal = Gain + BusVcaGain;
            float buffA = leftGainValue.LR_Value;
            float buffB = rightGainValue.LR_Value;
       
            // Both outputs are gated and trimmed by LeftFaderValueProperty and clamped to between
            // Min_dBs and 20 dB; the rounding below applies in either branch.
            if (Min_dBs < LeftFaderValueProperty)
            {
                buffA = buffA + GainVal + LeftFaderValueProperty;

                if (buffA < Min_dBs)
                    buffA = Min_dBs;

                if (buffA > 20.0f)
                    buffA = 20.0f;
            }
            else
            {
                buffA = Min_dBs;
            }

            if (Min_dBs < LeftFaderValueProperty)
            {
                buffB = buffB + GainVal + LeftFaderValueProperty;
                if (buffB < Min_dBs)
                    buffB = Min_dBs;

                if (buffB > 20.0f)
                    buffB = 20.0f;
            }
            else
            {
                buffB = Min_dBs;
            }

            buffA = (float)Math.Round(buffA, 1);
            buffB = (float)Math.Round(buffB, 1);

            uint leftDataindex;
            BusGainMap.TryGetValue(buffA, out leftDataindex);
            uint rightDataindex;
            BusGainMap.TryGetValue(buffB, out rightDataindex);
            BusLeftValueParameter.DataIndex = leftDataindex;
            BusRightValueParameter.DataIndex = rightDataindex;
            BusLeftValueParameter.UpdateFpga();
            BusRightValueParameter.UpdateFpga();
        }


        /// <summary>
        /// Mirror of leftOnChanged for the right send; as there, the sum leaves out the trim and
        /// offset.
        /// </summary>
        public void RightOnChanged(byte value, float BusVca)
        {
            RightBusOnCurrent = value;

            if (RightSourceProperty == BaseObject.BusSource.PostEqAlt)
            {
                if (RightBusOnCurrent == BaseObject.Switch_ON)
                    RightFaderValueProperty = Zero_dBs;
                else
                    RightFaderValueProperty = Min_DSP_dBs;
            }
            
            uint dataindex;
            if (value == 0)    
                BusGainMap.TryGetValue(Min_dBs, out dataindex);
            else
                BusGainMap.TryGetValue(DoFaderGainAdd(BusRightValueCurrent, BusVca), out dataindex);

            BusRightValueParameter.DataIndex = dataindex;
            BusRightValueParameter.UpdateFpga();
        }

        /// <summary>
        /// Mirror of LeftSourceValueChanged using the right drivers and RightFaderChanged; the
        /// index values and trims for each source are the same.
        /// </summary>
        public void RightSourceValueChanged(short value, bool PostMuteFlag = false)
        {
            RightSourceProperty = (BaseObject.BusSource)value;
            switch ((BaseObject.BusSource)value)
            {
                case BaseObject.BusSource.Post_Fader:
                    if (RightBusVcaCurrent == 1)
                    {
                        BusRightSourceParameter.DataIndex = 0;
                        RightFaderValueProperty = -30.0f;
                        RightFaderChanged(RightFaderValueProperty);
                        RightFaderValueProperty = Zero_dBs;
                        RightFaderChanged(RightFaderValueProperty);
                    }
                    else if (RightBusVcaCurrent == 0)
                    {
                        InputChannel ic = (InputChannel)parent;
                        StateVars BusVca = ic.getSV((ushort)BaseObject.StateVarIDs.BusVca);
                        BusRightSourceParameter.DataIndex = 2;
                        RightFaderValueProperty = -30.0f;
                        RightFaderChanged(RightFaderValueProperty);
                        CurrentFaderValue = ((StateVarsGain)BusVca).Data;
                        RightFaderValueProperty = CurrentFaderValue;
                        RightFaderChanged(RightFaderValueProperty);
                    }

                    break;

                case BaseObject.BusSource.Pre_Fader:
                    BusRightSourceParameter.DataIndex = 2;
                    RightFaderValueProperty = Zero_dBs;
                    break;

                case BaseObject.BusSource.Pre_EQ:
                    BusRightSourceParameter.DataIndex = 1;
                    RightFaderValueProperty = Zero_dBs;
                    break;

                case BaseObject.BusSource.PostEqAlt:
                    BusRightSourceParameter.DataIndex = 2;
                    if (PostMuteFlag)
                        RightFaderValueProperty = Min_DSP_dBs;
                    else
                        RightFaderValueProperty = Zero_dBs;
                    break;

                default:
                    BusRightSourceParameter.DataIndex = 0;
                    RightFaderValueProperty = Zero_dBs;
                    RightSourceProperty = BaseObject.BusSource.Post_Fader;
                    break;
            }

            BusRightSourceParameter.UpdateFpga();
        }

        /// <summary>
        /// Right counterpart of leftValueChanged, using the right trim and on state.
        /// </summary>
        public void RightValueChanged(float value, float Offset, bool ByPassOn = false)
        {
            BusRightValueCurrent = value;
            RightOffset = Offset;
            value = DoFaderGainAdd(value, RightFaderValueProperty, Offset);

            if (RightBusOnCurrent == 1 || ByPassOn)
            {
                uint dataindex;
                BusGainMap.TryGetValue(value, out dataindex);
                BusRightValueParameter.DataIndex = dataindex;
                BusRightValueParameter.UpdateFpga();
            }
           
        }

        /// <summary>
        /// Sets the left IDs and stores ModuleID minus 640 as the gain driver's ModuleID; the
        /// ushort cast wraps values below 640, so 100 becomes 64996. Addresses come from the LCR
        /// matrix table for modules 640 to 642 with BusNumber under 16. Other modules use the
        /// matrix table when BusNumber is under 8, the stored ID is under 656 and there are 56
        /// output channels. In any other case the address fields keep their earlier values, and the
        /// source driver's addresses are never set here.
        /// </summary>
        public void SetLeftParameterIDs(UInt16 BusNumber, UInt16 ModuleID, BaseObject.DspParameterIDs BusLeft, BaseObject.DspParameterIDs BusLeftSource)
        {
            BusLeftValueParameter.ParameterID = (uint)BusLeft;
            BusLeftSourceParameter.ParameterID = (uint)BusLeftSource;

            BusLeftValueParameter.ModuleID = (ushort)(ModuleID - 640);
            if (ModuleID == 640 || ModuleID == 641 || ModuleID == 642)
            {
                if (BusNumber < 16)
                {
                    BusLeftValueParameter.FpgaMixerBlockNo = getDspLcrMatrixGaindata(BusNumber).m_MixerBlock;
                    BusLeftValueParameter.FpgaMixerNumber = getDspLcrMatrixGaindata(BusNumber).m_MixerNumber;
                    BusLeftValueParameter.FpgaGainAddr = (UInt16)(getDspLcrMatrixGaindata(BusNumber).GainAddress + BusLeftValueParameter.ModuleID);
                }
            }
            else
            {
                // The stored ID must be under 656, so ModuleID values 643 to 1295 pass this test.
                if (BusNumber < 8 && (ushort)BusLeftValueParameter.ModuleID < 656)
                {
                    if (BaseObject.MaxOutputChannels == 56)
                    {
                        BusLeftValueParameter.FpgaMixerBlockNo = getDspMatrixGaindata(BusNumber).m_MixerBlock;
                        BusLeftValueParameter.FpgaMixerNumber = getDspMatrixGaindata(BusNumber).m_MixerNumber;
                        BusLeftValueParameter.FpgaGainAddr = (UInt16)(getDspMatrixGaindata(BusNumber).GainAddress + BusLeftValueParameter.ModuleID);
                    }
                }  
            }
         
        }
        
        /// <summary>
        /// Changes only the ModuleID; gain addresses already computed from the old ID stay as they
        /// were until ChangeBusGainTable or a Set...IDs method recalculates them.
        /// </summary>
        public void SetModuleID(uint id)
        {
            BusLeftValueParameter.ModuleID = id;
            BusRightValueParameter.ModuleID = id;
        }

        /// <summary>
        /// Wires a channel to stereo bus BusNumber: the left side uses gain table entry BusNumber*2
        /// and the right side BusNumber*2+1, so bus 3 uses entries 6 and 7. ModuleID is used
        /// unshifted here, added to each entry's GainAddress and given to both source drivers as
        /// ChannelNo. CurrentBusGainMap holds only the left entry.
        /// </summary>
        public void SetParameterIDs(UInt16 BusNumber, UInt16 ModuleID, BaseObject.DspParameterIDs BusLeft, BaseObject.DspParameterIDs BusRight, BaseObject.DspParameterIDs BusLeftSource, BaseObject.DspParameterIDs BusRightSource)
        {
            BusLeftValueParameter.ParameterID = (uint)BusLeft;
            BusRightValueParameter.ParameterID = (uint)BusRight;
            BusLeftSourceParameter.ParameterID = (uint)BusLeftSource;
            BusRightSourceParameter.ParameterID = (uint)BusRightSource;
            BusLeftValueParameter.ModuleID = ModuleID;
            BusRightValueParameter.ModuleID = ModuleID;
            
            UInt16 busRef = (UInt16)(BusNumber*2);
            CurrentBusGainMap = getDspBusGaindata(busRef);
            BusLeftValueParameter.FpgaMixerBlockNo = getDspBusGaindata(busRef).m_MixerBlock;
            BusLeftValueParameter.FpgaMixerNumber = getDspBusGaindata(busRef).m_MixerNumber;
            BusLeftValueParameter.FpgaGainAddr = (UInt16)(getDspBusGaindata(busRef).GainAddress + BusLeftValueParameter.ModuleID);
            BusLeftSourceParameter.FpgaMixerBlockNo = getDspBusGaindata(busRef).m_MixerBlock;
            BusLeftSourceParameter.FpgaMixerNumber = getDspBusGaindata(busRef).m_MixerNumber;
            BusLeftSourceParameter.ChannelNo = ModuleID;
            BusRightValueParameter.FpgaMixerBlockNo = getDspBusGaindata((UInt16)(busRef+1)).m_MixerBlock;
            BusRightValueParameter.FpgaMixerNumber = getDspBusGaindata((UInt16)(busRef+1)).m_MixerNumber;
            BusRightValueParameter.FpgaGainAddr = (UInt16)(getDspBusGaindata((UInt16)(busRef + 1)).GainAddress + BusRightValueParameter.ModuleID);
            BusRightSourceParameter.FpgaMixerBlockNo = getDspBusGaindata((UInt16)(busRef + 1)).m_MixerBlock;
            BusRightSourceParameter.FpgaMixerNumber = getDspBusGaindata((UInt16)(busRef + 1)).m_MixerNumber;
            BusRightSourceParameter.ChannelNo = ModuleID;
        }

        /// <summary>
        /// Right counterpart of SetLeftParameterIDs; its matrix path needs a stored ID below 32, so
        /// only ModuleID values 643 to 671 qualify.
        /// </summary>
        public void SetRightParameterIDs(UInt16 BusNumber, UInt16 ModuleID, BaseObject.DspParameterIDs BusRight, BaseObject.DspParameterIDs BusRightSource)
        {
            BusRightValueParameter.ParameterID = (uint)BusRight;
            BusRightSourceParameter.ParameterID = (uint)BusRightSource;

            BusRightValueParameter.ModuleID = (ushort)(ModuleID - 640);
            if (ModuleID == 640 || ModuleID == 641 || ModuleID == 642)
            {
                if (BusNumber < 16)
                {
                    BusRightValueParameter.FpgaMixerBlockNo = getDspLcrMatrixGaindata(BusNumber).m_MixerBlock;
                    BusRightValueParameter.FpgaMixerNumber = getDspLcrMatrixGaindata(BusNumber).m_MixerNumber;
                    BusRightValueParameter.FpgaGainAddr = (UInt16)(getDspLcrMatrixGaindata(BusNumber).GainAddress + BusRightValueParameter.ModuleID);
                }
            }
            else
            {
                if (BusNumber < 8 && (ushort)BusRightValueParameter.ModuleID < 32)
                {
                    if (BaseObject.MaxOutputChannels == 56)
                    {
                        BusRightValueParameter.FpgaMixerBlockNo = getDspMatrixGaindata(BusNumber).m_MixerBlock;
                        BusRightValueParameter.FpgaMixerNumber = getDspMatrixGaindata(BusNumber).m_MixerNumber;
                        BusRightValueParameter.FpgaGainAddr = (UInt16)(getDspMatrixGaindata(BusNumber).GainAddress + BusRightValueParameter.ModuleID);
                    }
                }
            }

        }

        /// <summary>
        /// These numbers match the source DataIndex values written for Post_Fader without VCA,
        /// Pre_EQ and Pre_Fader.
        /// </summary>
        public enum DriverBusSources
        {
            Post_Fader = 0,
            Pre_EQ = 1,
            Pre_Fader = 2
        };

    }
}
