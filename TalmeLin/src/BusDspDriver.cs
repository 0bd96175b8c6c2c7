/*
 * Drives one channel's left and right sends to a bus on the FPGA. It keeps gain, source, on/off
 * and VCA state for each side, and turns dB sums into gain-map indices that it writes through four
 * FPGA parameter objects. The setup methods (SetParameterIDs, the per-side
 * SetLeft/RightParameterIDs, SetModuleID and ChangeBusGainTable) fill in parameter IDs, module
 * IDs, mixer blocks and gain addresses. The value, on, source, pan and balance methods then
 * compute a dB figure, look it up in BusGainMap and call UpdateFpga. The fader and source methods
 * cast the parent to InputChannel, so it must be that type whenever they run.
 */
namespace TalmeLin
{
    using System;
    using Galritra.Objects;
    #region BusDspDriver Class

    /// <summary>
    /// Every method that sends a gain reads the per-side trims and the stored raw values, so the
    /// order of calls decides what reaches the hardware.
    /// </summary>
    public class BusDspDriver : DspDriver
    { 
        /// <summary>
        /// Local enumeration setting the Left and Right Bus's FPGA parameter data for Source Byte
        /// </summary>
        public enum DriverBusSources
        {
            /// <summary>
            /// These codes are written as the DataIndex of the source parameters. The LCR and
            /// Post_LCR bus sources both send Pre_Fader, so the hardware code alone does not tell
            /// them apart.
            /// </summary>
            Post_Fader = 0x00,  //Post Fader
            Pre_EQ = 0x01,   //Pre EQ
            Pre_Fader = 0x02,  //Pre Fader
        }
        /// <summary>
        /// Two source parameters and two gain parameters, one of each per side. UpdateFpga is
        /// called on them after their DataIndex is set.
        /// </summary>
        private BussFpgaSourceDriver BusLeftSourceParameter; 

        private BussFpgaGainDriver BusLeftValueParameter;

        private BussFpgaSourceDriver BusRightSourceParameter;

        private BussFpgaGainDriver BusRightValueParameter;


        /// <summary>
        /// Raw bus value from the last leftValueChanged call. LeftFaderChanged replays it and
        /// leftOnChanged adds the VCA gain to it, so it must hold the value without the trim or
        /// offset.
        /// </summary>
        private float BusLeftValueCurrent = Min_dBs;

        private float BusRightValueCurrent = Min_dBs;

        /// <summary>
        /// When this is 1, leftValueChanged writes to the FPGA. Any other value makes it only store
        /// its inputs, unless the bypass flag is set.
        /// </summary>
        private byte LeftBusOnCurrent;

        /// <summary>
        /// This starts at 1. When it is 0, LeftFaderChanged makes the trim follow the fader. In
        /// LeftSourceValueChanged's Post case, a value of 1 selects the Post_Fader source code and
        /// any other value selects Pre_Fader.
        /// </summary>
        private byte LeftBusVcaCurrent = (byte)1;

        /// <summary>
        /// Last table index from a pan or balance call. Pan indices run from 0 to 180 and balance
        /// indices from 0 to 90, so the scale depends on which method ran last.
        /// </summary>
        private uint PanValueCurrent;

        private byte RightBusOnCurrent;

        private byte RightBusVcaCurrent = (byte)1;

        /// <summary>
        /// Last gain from the GUI or a fader call. The Copy methods move it into a trim.
        /// </summary>
        private float CurrentFaderValue = Min_dBs;

        /// <summary>
        /// Per-side trim in dB, kept between Min_dBs and 10 by the property. It is added into every
        /// value, pan and balance sum for this side.
        /// </summary>
        private float LocalLeftFaderValue = Zero_dBs;

        private float LocalRightFaderValue = Zero_dBs;

        /// <summary>
        /// Offset from the last leftValueChanged call, kept so LeftFaderChanged can resend the same
        /// sum.
        /// </summary>
        private float LeftOffset;

        private float RightOffset;

        /// <summary>
        /// Cast to InputChannel whenever channel state variables are read.
        /// </summary>
        private AudioObject parent;

        /// <summary>
        /// Sums up to three dB terms, rounds to one decimal, then clamps. Above Max_dBs it becomes
        /// Max_dBs. Below Min_dBs it becomes Min_DSP_dBs, not Min_dBs. For example, -3.04 + 2 + 0
        /// gives -1.04, which is stored as -1.0.
        /// </summary>
        private float DoFaderGainAdd(float V1, float V2 =0, float V3 =0)
        {
            // Math.Round without a mode rounds exact midpoints to even. Rounding keeps the result
            // on the 0.1 dB steps used for the BusGainMap lookups.
            float tempval=(float)Math.Round(((V1 + V2 + V3)),1);
            //Saturate if into the ranges in dB
            if (tempval > Max_dBs)
            {
                tempval = Max_dBs;
            }
            else if (tempval < Min_dBs)
            {
                tempval = Min_DSP_dBs;
            }
            return tempval;
        }
        /// <summary>
        /// Any value at or below Min_dBs is stored as Min_dBs, and anything at or above 10 is
        /// stored as 10. For example, setting 12 stores 10 and setting -3.5 stores -3.5.
        /// </summary>
        public float LeftFaderValueProperty
        {
            get
            {
                return this.LocalLeftFaderValue;
            }
            set
            {
                if (value <= Min_dBs)
                {
                    this.LocalLeftFaderValue = Min_dBs;
                }
                else
                {
                    if (value >= 10f)
                    {
                        this.LocalLeftFaderValue = 10f;
                    }
                    else
                    {
                        this.LocalLeftFaderValue = value;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same clamp as the left trim: from Min_dBs up to a ceiling of 10.
        /// </summary>
        public float RightFaderValueProperty
        {
            get
            {
                return this.LocalRightFaderValue;
            }
            set
            {
                if (value <= Min_dBs)
                {
                    this.LocalRightFaderValue = Min_dBs;
                }
                else
                {
                    if (value >= 10f)
                    {
                        this.LocalRightFaderValue = 10f;
                    }
                    else
                    {
                        this.LocalRightFaderValue = value;
                    }
                }
            }
        }

        /// <summary>
        /// Last source chosen for the left send. leftOnChanged checks it for Post_LCR, and
        /// LeftSourceValueChanged may reset it to Post.
        /// </summary>
        public BaseObject.BusSource LeftSourceProperty {get;set;}

        public BaseObject.BusSource RightSourceProperty {get;set;}

        /// <summary>
        /// Initialize an instance of BusDspDriver Class then create all necessary FPGA parameter objects.
        /// </summary>
        public BusDspDriver(AudioObject Parent)
        {
            // Only the parent and four empty parameter objects are set here. IDs, mixer data and
            // addresses stay unset until one of the SetParameterIDs methods or ChangeBusGainTable
            // runs.
            parent =Parent;
            this.BusLeftValueParameter = new BussFpgaGainDriver();

            this.BusRightValueParameter = new BussFpgaGainDriver();
            this.BusLeftSourceParameter = new BussFpgaSourceDriver();
            this.BusRightSourceParameter = new BussFpgaSourceDriver();

            //Set Initial defaults
            this.LeftSourceProperty = BaseObject.BusSource.Post;
            this.RightSourceProperty = BaseObject.BusSource.Post;
            // Assigning through the properties applies the trim clamp even to these defaults.
            this.LeftFaderValueProperty = Zero_dBs;
            this.RightFaderValueProperty = Zero_dBs;
        }

        /// <summary>
        /// Gain Mapping that the Driver is using
        /// </summary>
        public DspDriver.FgpaGainData CurrentBusGainMap { get; set; }

        /// <summary>
        /// Change the Bus gain map used by the this driver.
        /// </summary>
        /// <param name="newGainTable">New Bus gain table</param>
        public void ChangeBusGainTable(DspDriver.FgpaGainData newGainTable)
        {
            // Each gain address is the table's base address plus the parameter's current ModuleID,
            // so the module ID must be set before this runs. Both sides take the same table entry
            // here, and the source parameters get block and number but no address.
            this.CurrentBusGainMap = newGainTable;
            this.BusLeftValueParameter.FpgaMixerBlockNo = this.CurrentBusGainMap.m_MixerBlock;
            this.BusLeftValueParameter.FpgaMixerNumber = this.CurrentBusGainMap.m_MixerNumber;
            this.BusLeftValueParameter.FpgaGainAddr = (ushort)(this.CurrentBusGainMap.GainAddress + this.BusLeftValueParameter.ModuleID);
            this.BusLeftSourceParameter.FpgaMixerBlockNo = this.CurrentBusGainMap.m_MixerBlock;
            this.BusLeftSourceParameter.FpgaMixerNumber = this.CurrentBusGainMap.m_MixerNumber;
            this.BusRightValueParameter.FpgaMixerBlockNo = this.CurrentBusGainMap.m_MixerBlock;
            this.BusRightValueParameter.FpgaMixerNumber = this.CurrentBusGainMap.m_MixerNumber;
            this.BusRightValueParameter.FpgaGainAddr = (ushort)(this.CurrentBusGainMap.GainAddress + this.BusRightValueParameter.ModuleID);
            this.BusRightSourceParameter.FpgaMixerBlockNo = this.CurrentBusGainMap.m_MixerBlock;
            this.BusRightSourceParameter.FpgaMixerNumber = this.CurrentBusGainMap.m_MixerNumber;
        }

        /// <summary>
        /// GUI Call for Change Gain that doesnt effect DSP values
        /// </summary>
        /// <param name="gain">New Gain</param>
        public void CurrentFaderChanged(float gain)
        {
            // Only stores the value. Nothing is sent until a Copy method or a fader method uses
            // it.
            CurrentFaderValue = gain;
        }

        /// <summary>
        /// Set Current Gain as Left Fader value. Needed for Copy/Paste left to right or multi fill.
        /// </summary>
        public void CopyFaderChanged()
        {            
            // Goes through the property clamp but sends nothing. The new trim reaches the FPGA on
            // the next value, pan or balance call for this side.
            LeftFaderValueProperty = CurrentFaderValue;
        }
        /// <summary>
        /// Set Current Gain as Right Fader value. Needed for Copy/Paste left to right or multi fill.
        /// </summary>
        public void CopyRightFaderChanged()
        {            
            RightFaderValueProperty = CurrentFaderValue;
        }

        /// <summary>
        /// Gain Adjust Left Bus Current Gain 
        /// </summary>
        /// <param name="gain">New Gain</param>
        public void LeftFaderChanged(float gain)
        {
            // Stored first so the Copy methods see the latest gain.
            CurrentFaderValue = gain;
            // The parent must be an InputChannel and this state variable a StateVarsSwitch, or the
            // casts below throw.
            StateVars sv= ((InputChannel)parent).getSV(StateVars.ChannelBits.Channel_At_Unity_Gain);
            // Only with a VCA value of 0 does the trim follow the fader. Then a unity switch of 0
            // forces Min_DSP_dBs and any other switch value takes the gain. With any other VCA
            // value, the trim is left as it is.
            if (LeftBusVcaCurrent == 0)
            {
                if (((StateVarsSwitch)sv).Data == 0)
                {
                    LeftFaderValueProperty = Min_DSP_dBs;
                }
                else
                {
                    LeftFaderValueProperty = gain;
                }
            }
            
            // Resends the stored raw value and offset with the current trim, without bypass. It
            // reaches the FPGA only if the left bus is on.
            leftValueChanged(BusLeftValueCurrent, this.LeftOffset, false);
        }

        /// <summary>
        /// Gain Adjust Right Bus Current Gain
        /// </summary>
        /// <param name="gain">New Gain</param>
        public void RightFaderChanged(float gain)
        {
            CurrentFaderValue = gain;
           
            StateVars sv = ((InputChannel)parent).getSV(StateVars.ChannelBits.Channel_At_Unity_Gain);
            if (RightBusVcaCurrent == 0)
            {
                if (((StateVarsSwitch)sv).Data == 0)
                {
                    RightFaderValueProperty = Min_DSP_dBs;
                }
                else
                {
                    RightFaderValueProperty = gain;
                }
            }
           
            RightValueChanged(BusRightValueCurrent, RightOffset, false);      
        }

        /// <summary>
        /// Set Left Bus VCA Valve
        /// </summary>
        /// <param name="value">New Value</param>
        public void LeftVcaChanged(byte value)
        {
            // Only stores the value. It takes effect on the next fader or source call for the left
            // side.
            this.LeftBusVcaCurrent = value;
        }

        /// <summary>
        /// Set Right Bus VCA Valve
        /// </summary>
        /// <param name="value">New Value</param>
        public void RightVcaChanged(byte value)
        {
            this.RightBusVcaCurrent = value;
        }

        /// <summary>
        /// DSP Call that changes Left Bus Mute, On Hardcoded to ZERO dB Trim
        /// </summary>
        /// <param name="value">New Value 0  = Off, 1 = On</param>
        public void leftOnChanged(byte value,float BusVca)
        {
            // Stored before the gain is chosen, so later leftValueChanged calls know whether they
            // may write.
            this.LeftBusOnCurrent = value;
            // With a Post_LCR source, the on state also sets the trim: on gives 0 dB and off gives
            // Min_DSP_dBs.
            if (this.LeftSourceProperty == BaseObject.BusSource.Post_LCR)
            {
                if (this.LeftBusOnCurrent == Galritra.Objects.BaseObject.Switch_ON)
                {
                    this.LeftFaderValueProperty = DspDriver.Zero_dBs;
                }
                else
                {
                    this.LeftFaderValueProperty = DspDriver.Min_DSP_dBs;
                }
            }
            uint tempValue;
            // Off sends the Min_dBs entry. On sends the stored raw value plus the VCA gain through
            // DoFaderGainAdd; the trim and offset are not part of this sum.
            if (value == 0)
            {
                DspDriver.BusGainMap.TryGetValue(DspDriver.Min_dBs, out tempValue);
            }
            else
            {
                DspDriver.BusGainMap.TryGetValue(DoFaderGainAdd(this.BusLeftValueCurrent, BusVca), out tempValue);
            } 
            this.BusLeftValueParameter.DataIndex = tempValue;

            // The gain is written whether the bus was switched on or off.
            this.BusLeftValueParameter.UpdateFpga();
        }



        /// <summary>
        /// Dsp Call that changes Left Bus TX Source
        /// </summary>
        /// <param name="value">New Source</param>
        public void LeftSourceValueChanged(short value, bool PostMuteFlag=false)
        {
            // The source is stored first. Values outside the named cases fall to the default
            // branch, which resets it to Post.
            this.LeftSourceProperty = (BaseObject.BusSource)value;
            switch ((BaseObject.BusSource)value)
            {
                case BaseObject.BusSource.Post: //Post Fader
                    // With a VCA value of 1, the Post_Fader code is sent. The trim is stepped to
                    // -30 and then to 0 dB, and each step replays leftValueChanged, so an enabled
                    // bus receives two gain writes in that order.
                    if (LeftBusVcaCurrent == 1)
                    {
                        this.BusLeftSourceParameter.DataIndex = (uint)DriverBusSources.Post_Fader;

                        this.LeftFaderValueProperty = -30;
                        LeftFaderChanged(this.LeftFaderValueProperty);
                        this.LeftFaderValueProperty = DspDriver.Zero_dBs;
                        LeftFaderChanged(this.LeftFaderValueProperty);
                    }
                    else
                    {
                        // Any VCA value other than 1 selects Pre_Fader, and the channel's
                        // Fader_Gain state variable is moved into the trim. If the VCA value is 0,
                        // each LeftFaderChanged call may overwrite the trim again according to the
                        // unity switch.
                        this.BusLeftSourceParameter.DataIndex = (uint)DriverBusSources.Pre_Fader;
                        StateVars sv = ((InputChannel)parent).getSV(StateVars.ChannelBits.Fader_Gain);
                        this.LeftFaderValueProperty = -30;
                        LeftFaderChanged(this.LeftFaderValueProperty);
                        // The channel fader gain becomes the current gain, so the Copy methods
                        // also see it.
                        CurrentFaderValue = ((StateVarsGain)sv).Data;
                        LeftFaderValueProperty = CurrentFaderValue;
                        LeftFaderChanged(this.LeftFaderValueProperty);
                    }
                    break;
                case BaseObject.BusSource.LCR: //Pre LCR
                    // This case and the ones below only set the trim and the source code. No gain
                    // is written until the next value, pan or balance call.
                    this.BusLeftSourceParameter.DataIndex = (uint)DriverBusSources.Pre_Fader;
                    this.LeftFaderValueProperty = DspDriver.Zero_dBs;
                    break;
                case BaseObject.BusSource.Pre_EQ: //Pre EQ
                    this.BusLeftSourceParameter.DataIndex = (uint)DriverBusSources.Pre_EQ;
                    this.LeftFaderValueProperty = DspDriver.Zero_dBs;
                    break;
                case BaseObject.BusSource.Post_LCR://Post LCR
                    this.BusLeftSourceParameter.DataIndex = (uint)DriverBusSources.Pre_Fader;
                    // PostMuteFlag picks the trim: Min_DSP_dBs when set, 0 dB otherwise.
                    if (PostMuteFlag == true)
                    {
                        this.LeftFaderValueProperty = DspDriver.Min_DSP_dBs;
                    }
                    else
                    {
                        this.LeftFaderValueProperty = DspDriver.Zero_dBs;
                    }
                    break;
                default:
                    this.BusLeftSourceParameter.DataIndex = (uint)DriverBusSources.Post_Fader;
                    this.LeftFaderValueProperty = DspDriver.Zero_dBs;
                    this.LeftSourceProperty = BaseObject.BusSource.Post;
                    break;
            }
            // The source parameter is sent once, after any gain writes made inside the Post case.
            this.BusLeftSourceParameter.UpdateFpga();
        }


        /// <summary>
        /// DSP Call that changes left Bus Value
        /// </summary>
        /// <param name="value">New Value</param>
        public void leftValueChanged(float value, float Offset, bool ByPassOn = false)
        {
            // The raw value and offset are stored before summing, so later fader and on calls can
            // rebuild the same sum.
            this.BusLeftValueCurrent = value;
            this.LeftOffset = Offset;
            // Raw value, trim and offset are summed and clamped. For example, -10 plus 0 plus 2.5
            // gives -7.5.
            value = DoFaderGainAdd(value, this.LeftFaderValueProperty, Offset);
            // The non-short-circuit OR evaluates both operands. ByPassOn lets a write through
            // while the bus is off; otherwise an off bus only remembers its inputs.
            if ((this.LeftBusOnCurrent == 1)| ByPassOn)
            {                
                uint tempValue;
                DspDriver.BusGainMap.TryGetValue(value, out tempValue);
                this.BusLeftValueParameter.DataIndex = tempValue;
                this.BusLeftValueParameter.UpdateFpga();
            }
        }

        /// <summary>
        /// Adding 45 and truncating gives the table index. For example, -45 gives 0, 0 gives 45 and
        /// 45 gives 90. The index is also stored in PanValueCurrent.
        /// </summary>
        public void BalanceLeftChanged(float value, float Gain, float BusVcaGain = 0)
        {
            value = value + 45.0f;
            this.PanValueCurrent = (uint)(value);
            float LeftValue = DspDriver.BalanceTable[(int)this.PanValueCurrent];

            // Gain and VCA gain are combined through DoFaderGainAdd, so this sum is rounded and
            // clamped before the table value is added.
            float TotalGain = DoFaderGainAdd(Gain, BusVcaGain);
            float LeftTableValue = LeftValue;
            // The right side starts from Min_dBs rather than a table value. After adding the gains
            // it rises above Min_dBs only when the gain sum plus the trim is positive.
            float RightTableValue = DspDriver.Min_dBs;
            // If the left trim is at its floor, both sides are sent at Min_dBs. Otherwise each
            // side is floored at Min_dBs and rounded to one decimal, with no ceiling applied here.
            if (DspDriver.Min_dBs < this.LeftFaderValueProperty)
            {
                LeftTableValue = LeftTableValue + TotalGain + this.LeftFaderValueProperty;
                RightTableValue = RightTableValue + TotalGain + this.LeftFaderValueProperty;
                if (LeftTableValue < Min_dBs)
                {
                    LeftTableValue = Min_dBs;
                }
                if (RightTableValue < Min_dBs)
                {
                    RightTableValue = Min_dBs;
                }
                LeftTableValue = (float)Math.Round(LeftTableValue, 1);
                RightTableValue = (float)Math.Round(RightTableValue, 1);
            }
            else
            {
                LeftTableValue = Min_dBs;
                RightTableValue = Min_dBs;
            }
            uint value2;
            DspDriver.BusGainMap.TryGetValue(LeftTableValue, out value2);
            uint num5;
            DspDriver.BusGainMap.TryGetValue(RightTableValue, out num5);
            // A left balance call writes both the left and the right gain parameters.
            this.BusLeftValueParameter.DataIndex = value2;
            this.BusRightValueParameter.DataIndex = num5;
            this.BusLeftValueParameter.UpdateFpga();
            this.BusRightValueParameter.UpdateFpga();
        }

        /// <summary>
        /// Forwards the call to PanValueChanged with no VCA gain, as PanRightToStereoBus does.
        /// </summary>
        public void PanLeftToStereoBus(float value,float Gain)
        {
            PanValueChanged(value, Gain);
        }

        public void PanRightToStereoBus(float value, float Gain)
        {
            PanValueChanged(value, Gain);
        }

        /// <summary>
        /// Mirror of BalanceLeftChanged. The table is read at 90 minus the index, so 45 reads entry
        /// 0 and -45 reads entry 90.
        /// </summary>
        public void BalanceRightChanged(float value, float Gain, float BusVcaGain)
        {
            
            value = value + 45.0f;
            this.PanValueCurrent = (uint)(value);
            float RightValue = DspDriver.BalanceTable[90 - (int)this.PanValueCurrent];

            // Unlike the left balance, the gain and VCA gain are added directly without
            // DoFaderGainAdd's rounding and clamp.
            float TotalGain = Gain + BusVcaGain;
            float LeftTableValue = DspDriver.Min_dBs;
            float RightTableValue = RightValue;
            // The right trim gates and offsets both sides here.
            if (DspDriver.Min_dBs < this.RightFaderValueProperty)
            {
                LeftTableValue = LeftTableValue + TotalGain + this.RightFaderValueProperty;
                RightTableValue = RightTableValue + TotalGain + this.RightFaderValueProperty;
                if (LeftTableValue < Min_dBs)
                {
                    LeftTableValue = Min_dBs;
                }
                if (RightTableValue < Min_dBs)
                {
                    RightTableValue = Min_dBs;
                }
                LeftTableValue = (float)Math.Round(LeftTableValue, 1);
                RightTableValue = (float)Math.Round(RightTableValue, 1);
            }
            else
            {
                LeftTableValue = Min_dBs;
                RightTableValue = Min_dBs;
            }
            uint value2;
            DspDriver.BusGainMap.TryGetValue(LeftTableValue, out value2);
            uint num5;
            DspDriver.BusGainMap.TryGetValue(RightTableValue, out num5);
            this.BusLeftValueParameter.DataIndex = value2;
            this.BusRightValueParameter.DataIndex = num5;
            this.BusLeftValueParameter.UpdateFpga();
            this.BusRightValueParameter.UpdateFpga();

        }

        /// <summary>
        /// DSP Call that changes Bus Pans
        /// </summary>
        /// <param name="value">New Value Bounded [-45°, 45°]</param>
        public void PanValueChanged(float value, float Gain, float BusVcaGain = 0)
        {
            // Adding 45 and doubling maps [-45, 45] to indices 0 to 180 in half-degree steps. For
            // example, -45 gives 0, 0 gives 90 and 22.5 gives 135.
            value = value + 45.0f;
            value = value * 2.0f;
            this.PanValueCurrent = (uint)(value);
            // Both reads use row 100. The right side reads the mirrored column 180 minus the
            // index, so at centre both read column 90.
            PanTable LeftPan = DspDriver.LcrTable[100, (int)this.PanValueCurrent];
            PanTable RightPan = DspDriver.LcrTable[100, 180 - (int)this.PanValueCurrent];

            // The sum is used without DoFaderGainAdd. Each side is clamped below at Min_dBs and
            // above at 20 instead.
            float TotalGain = Gain + BusVcaGain;
            float LeftPanValue = LeftPan.LR_Value;
            float RightPanValue = RightPan.LR_Value;
            // Both sides add and are gated by the left trim; the right trim is not read by this
            // method.
            if (DspDriver.Min_dBs < this.LeftFaderValueProperty)
            {
                LeftPanValue = LeftPanValue + TotalGain + this.LeftFaderValueProperty;
                if (LeftPanValue < Min_dBs)
                {
                    LeftPanValue = Min_dBs;
                }
                if (LeftPanValue > 20)
                {
                    LeftPanValue = 20;
                }
            }
            else
            {
                LeftPanValue = Min_dBs;
            }
            if (DspDriver.Min_dBs < this.LeftFaderValueProperty)
            {
                RightPanValue = RightPanValue + TotalGain + this.LeftFaderValueProperty;
                if (RightPanValue < Min_dBs)
                {
                    RightPanValue = Min_dBs;
                }
                if (RightPanValue > 20)
                {
                    RightPanValue = 20;
                }
            }
            else
            {
                RightPanValue = Min_dBs;
            }
            // Rounding to one decimal happens after clamping, so the lookups use values on 0.1 dB
            // steps.
            LeftPanValue = (float)Math.Round(LeftPanValue, 1);
            RightPanValue = (float)Math.Round(RightPanValue, 1);
            uint NorLeftValue;
            DspDriver.BusGainMap.TryGetValue(LeftPanValue, out NorLeftValue);
            uint NorRightValue;
            DspDriver.BusGainMap.TryGetValue(RightPanValue, out NorRightValue);
            // Both gain parameters are written on every pan call.
            this.BusLeftValueParameter.DataIndex = NorLeftValue;
            this.BusRightValueParameter.DataIndex = NorRightValue;
            this.BusLeftValueParameter.UpdateFpga();
            this.BusRightValueParameter.UpdateFpga();
        }

        /// <summary>
        /// DSP Call that changes Right Bus Mute, On Hardcoded to ZERO dB Trim
        /// </summary>
        /// <param name="value">New Value 0  = Off, 1 = On</param>
        public void RightOnChanged(byte value, float BusVca)
        {
            // Mirror of leftOnChanged. A Post_LCR source makes the trim follow the on state, and
            // the sum sent when on leaves out the trim and offset.
            this.RightBusOnCurrent = value;
            if (this.RightSourceProperty == BaseObject.BusSource.Post_LCR)
            {
                if (this.RightBusOnCurrent == Galritra.Objects.BaseObject.Switch_ON)
                {
                    this.RightFaderValueProperty = DspDriver.Zero_dBs;
                }
                else
                {
                    this.RightFaderValueProperty = DspDriver.Min_DSP_dBs;
                }
            }
            uint tempValue;
            if (value == 0)
            {
                DspDriver.BusGainMap.TryGetValue(DspDriver.Min_dBs, out tempValue);
            }
            else
            {
                DspDriver.BusGainMap.TryGetValue(DoFaderGainAdd(this.BusRightValueCurrent, BusVca), out tempValue);
            }
            this.BusRightValueParameter.DataIndex = tempValue;
            this.BusRightValueParameter.UpdateFpga();
        }

        /// <summary>
        /// DSP Call that changes Right Bus TX Source
        /// </summary>
        /// <param name="value">New Source</param>
        public void RightSourceValueChanged(short value, bool PostMuteFlag = false)
        {
            // Mirror of LeftSourceValueChanged. It uses the right VCA value, the right trim and
            // RightFaderChanged, and sends the right source parameter at the end.
            this.RightSourceProperty =(BaseObject.BusSource)value;
            switch ((BaseObject.BusSource)value)
            {
                case BaseObject.BusSource.Post: //Post Fader
                    // A VCA value of 1 selects Post_Fader and steps the trim from -30 to 0 dB,
                    // replaying RightValueChanged at each step.
                    if (RightBusVcaCurrent == 1)
                    {
                        this.BusRightSourceParameter.DataIndex = (uint)DriverBusSources.Post_Fader;

                        this.RightFaderValueProperty = -30;
                        RightFaderChanged(this.RightFaderValueProperty);
                        this.RightFaderValueProperty = DspDriver.Zero_dBs;
                        RightFaderChanged(this.RightFaderValueProperty);
                    }
                    else
                    {
                        this.BusRightSourceParameter.DataIndex = (uint)DriverBusSources.Pre_Fader;
                        // The parent must be an InputChannel and this state variable a
                        // StateVarsGain for the casts below.
                        StateVars sv = ((InputChannel)parent).getSV(StateVars.ChannelBits.Fader_Gain);
                        this.RightFaderValueProperty = -30;
                        RightFaderChanged(this.RightFaderValueProperty);
                        CurrentFaderValue = ((StateVarsGain)sv).Data;
                        RightFaderValueProperty = CurrentFaderValue;
                        RightFaderChanged(this.RightFaderValueProperty);
                    }
                    break;
                case BaseObject.BusSource.LCR: //Pre LCR
                    this.BusRightSourceParameter.DataIndex = (uint)DriverBusSources.Pre_Fader;
                    this.RightFaderValueProperty = DspDriver.Zero_dBs;
                    break;
                case BaseObject.BusSource.Pre_EQ: //Pre EQ
                    this.BusRightSourceParameter.DataIndex = (uint)DriverBusSources.Pre_EQ;
                    this.RightFaderValueProperty = DspDriver.Zero_dBs;
                    break;
                case BaseObject.BusSource.Post_LCR://Post LCR
                    this.BusRightSourceParameter.DataIndex = (uint)DriverBusSources.Pre_Fader;
                    if (PostMuteFlag == true)
                    {
                        this.RightFaderValueProperty = DspDriver.Min_DSP_dBs;
                    }
                    else
                    {
                        this.RightFaderValueProperty = DspDriver.Zero_dBs;
                    }
                    break;
                default:
                    this.BusRightSourceParameter.DataIndex = (uint)DriverBusSources.Post_Fader;
                    this.RightFaderValueProperty = DspDriver.Zero_dBs;
                    this.RightSourceProperty = BaseObject.BusSource.Post;
                    break;
            }
            this.BusRightSourceParameter.UpdateFpga();
        }



        /// <summary>
        /// DSP Call that changes Right Bus Value
        /// </summary>
        /// <param name="value">New Value</param>
        public void RightValueChanged(float value,float Offset, bool ByPassOn = false)
        {
            // The raw value and offset are kept for RightFaderChanged to replay. The same sum and
            // the same on-or-bypass check as on the left side decide whether anything is sent.
            this.BusRightValueCurrent = value;
            this.RightOffset = Offset;
            value = DoFaderGainAdd(value, this.RightFaderValueProperty,Offset);
            if ((this.RightBusOnCurrent == 1)|ByPassOn)
            {               
                uint tempValue;
                DspDriver.BusGainMap.TryGetValue(value, out tempValue);
                this.BusRightValueParameter.DataIndex = tempValue;
                this.BusRightValueParameter.UpdateFpga();
            }
        }

        /// <summary>
        /// Only the left gain parameter gets mixer data here; the left source parameter only gets
        /// its ID. If neither branch matches, the mixer fields keep their earlier values.
        /// </summary>
        public void SetLeftParameterIDs(ushort BusNumber, ushort ModuleID, BaseObject.DspParameterIDs BusLeft, BaseObject.DspParameterIDs BusLeftSource)
        {
            //Setup DSP Objects
            this.BusLeftValueParameter.ParameterID = (uint)BusLeft;
            this.BusLeftSourceParameter.ParameterID = (uint)BusLeftSource;
            // The stored module ID is the given ID minus 640. For example, 641 gives 1. The ushort
            // cast wraps values below 640, so 639 gives 65535.
            this.BusLeftValueParameter.ModuleID =(ushort)(ModuleID-640);
            // Module IDs 640 to 642 use the LCR matrix entry for buses below 16. Other IDs use the
            // matrix entry only when the bus is below 8, the stored offset is below 656 and
            // MaxOutputChannels is 56.
            if ((ModuleID == 640)||(ModuleID == 641) || (ModuleID == 642))            
            {
                if (BusNumber < 16)
                {
                    this.BusLeftValueParameter.FpgaMixerBlockNo = DspDriver.getDspLcrMatrixGaindata(BusNumber).m_MixerBlock;
                    this.BusLeftValueParameter.FpgaMixerNumber = DspDriver.getDspLcrMatrixGaindata(BusNumber).m_MixerNumber;
                    this.BusLeftValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspLcrMatrixGaindata(BusNumber).GainAddress + this.BusLeftValueParameter.ModuleID);
                }                
            }
            else
            {
                // The non-short-circuit AND evaluates all three conditions even when an earlier
                // one is false.
                if ((BusNumber < 8) & ((ushort)this.BusLeftValueParameter.ModuleID < 656) & (Galritra.Objects.BaseObject.MaxOutputChannels == 56))
                {
                    this.BusLeftValueParameter.FpgaMixerBlockNo = DspDriver.getDspMatrixGaindata(BusNumber).m_MixerBlock;
                    this.BusLeftValueParameter.FpgaMixerNumber = DspDriver.getDspMatrixGaindata(BusNumber).m_MixerNumber;
                    this.BusLeftValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspMatrixGaindata(BusNumber).GainAddress + this.BusLeftValueParameter.ModuleID);
                }
            }
        }

        /// <summary>
        /// Gain addresses already computed keep the old module ID. They change only when
        /// ChangeBusGainTable or a SetParameterIDs method recomputes them.
        /// </summary>
        public void SetModuleID(uint id)
        {
            BusLeftValueParameter.ModuleID = id;
            BusRightValueParameter.ModuleID = id;
        }

        /// <summary>
        /// Sets up both sides from the bus gain table. Unlike the per-side methods, the module ID
        /// is used without subtracting 640.
        /// </summary>
        public void SetParameterIDs(ushort BusNumber, ushort ModuleID, BaseObject.DspParameterIDs BusLeft, BaseObject.DspParameterIDs BusRight, BaseObject.DspParameterIDs BusLeftSource, BaseObject.DspParameterIDs BusRightSource)
        {
          
            //Setup DSP Objects
            this.BusLeftValueParameter.ParameterID = (uint)BusLeft;
            this.BusRightValueParameter.ParameterID = (uint)BusRight;
            this.BusLeftSourceParameter.ParameterID = (uint)BusLeftSource;
            this.BusRightSourceParameter.ParameterID = (uint)BusRightSource;
            // The module ID must be assigned before the address lines below, because each gain
            // address adds it to the table's base address.
            this.BusLeftValueParameter.ModuleID = ModuleID;
            this.BusRightValueParameter.ModuleID = ModuleID;
            // Each bus uses two adjacent table entries: BusNumber*2 for the left side and the next
            // entry for the right. For example, bus 3 uses entries 6 and 7.
            ushort tempIndex = (ushort)(BusNumber  * 2);

            // Only the left entry is kept as CurrentBusGainMap. A later ChangeBusGainTable call
            // gives both sides that same entry.
            this.CurrentBusGainMap = DspDriver.getDspBusGaindata(tempIndex);
            this.BusLeftValueParameter.FpgaMixerBlockNo = DspDriver.getDspBusGaindata(tempIndex).m_MixerBlock;
            this.BusLeftValueParameter.FpgaMixerNumber = DspDriver.getDspBusGaindata(tempIndex).m_MixerNumber;
            this.BusLeftValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspBusGaindata(tempIndex).GainAddress + this.BusLeftValueParameter.ModuleID);
            this.BusLeftSourceParameter.FpgaMixerBlockNo = DspDriver.getDspBusGaindata(tempIndex).m_MixerBlock;
            this.BusLeftSourceParameter.FpgaMixerNumber = DspDriver.getDspBusGaindata(tempIndex).m_MixerNumber;
            // The source parameters also get the raw module ID as their channel number.
            this.BusLeftSourceParameter.ChannelNo = ModuleID;
            this.BusRightValueParameter.FpgaMixerBlockNo = DspDriver.getDspBusGaindata((ushort)(tempIndex+1)).m_MixerBlock;
            this.BusRightValueParameter.FpgaMixerNumber = DspDriver.getDspBusGaindata((ushort)(tempIndex + 1)).m_MixerNumber;
            this.BusRightValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspBusGaindata((ushort)(tempIndex + 1)).GainAddress + this.BusRightValueParameter.ModuleID);
            this.BusRightSourceParameter.FpgaMixerBlockNo = DspDriver.getDspBusGaindata((ushort)(tempIndex + 1)).m_MixerBlock;
            this.BusRightSourceParameter.FpgaMixerNumber = DspDriver.getDspBusGaindata((ushort)(tempIndex + 1)).m_MixerNumber;
            this.BusRightSourceParameter.ChannelNo = ModuleID;

        }


        /// <summary>
        /// Mirror of SetLeftParameterIDs for the right gain parameter. The stored module ID is
        /// again the given ID minus 640.
        /// </summary>
        public void SetRightParameterIDs(ushort BusNumber, ushort ModuleID, BaseObject.DspParameterIDs BusRight, BaseObject.DspParameterIDs BusRightSource)
        {
            //Setup DSP Objects            
            this.BusRightValueParameter.ParameterID = (uint)BusRight;            
            this.BusRightSourceParameter.ParameterID = (uint)BusRightSource;
            this.BusRightValueParameter.ModuleID = (ushort)(ModuleID - 640);
            // Module IDs 640 to 642 use the LCR matrix entry for buses below 16. Other IDs go to
            // the plain matrix branch.
            if ((ModuleID == 640) || (ModuleID == 641) || (ModuleID == 642))
            {
                if (BusNumber < 16)
                {
                    this.BusRightValueParameter.FpgaMixerBlockNo = DspDriver.getDspLcrMatrixGaindata(BusNumber).m_MixerBlock;
                    this.BusRightValueParameter.FpgaMixerNumber = DspDriver.getDspLcrMatrixGaindata(BusNumber).m_MixerNumber;
                    this.BusRightValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspLcrMatrixGaindata(BusNumber).GainAddress + this.BusRightValueParameter.ModuleID);
                }
            }
            else
            {
                // In this branch the stored offset must be below 32, together with a bus below 8
                // and 56 output channels. Otherwise the right mixer fields keep their earlier
                // values.
                if ((BusNumber < 8) & ((ushort)this.BusRightValueParameter.ModuleID < 32) & (Galritra.Objects.BaseObject.MaxOutputChannels == 56))
                {
                    this.BusRightValueParameter.FpgaMixerBlockNo = DspDriver.getDspMatrixGaindata(BusNumber).m_MixerBlock;
                    this.BusRightValueParameter.FpgaMixerNumber = DspDriver.getDspMatrixGaindata(BusNumber).m_MixerNumber;
                    this.BusRightValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspMatrixGaindata(BusNumber).GainAddress + this.BusRightValueParameter.ModuleID);
                }
            }

        }



        #endregion
    }
}
