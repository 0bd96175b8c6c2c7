/*
 * Holds one FxDriver per modulation-effect control and forwards value changes to them: each setter
 * stores the float in the driver's RealValue and then calls UpdateSmFx. The constructor builds
 * fourteen drivers and fixes most of their parameter IDs. SetModuleID must run next, because it
 * creates the eleven delay, delay-modulation and pre-delay drivers and stamps the module ID on
 * every driver. DEL_T_Len_Changed and Mod_DelayGain_Changed let a caller pick a driver by integer
 * index instead of by method. The gain setters can also send a value through UpdateSmFx without
 * keeping it in RealValue.
 */
namespace TalmeLin
{
    using Microsoft.Practices.EnterpriseLibrary.Logging;
    using System;

    internal class FxModulationDriver
    {
        /// <summary>
        /// These eleven drivers stay null until SetModuleID builds them, so calling any DEL or
        /// DEL_MOD setter, or AdjustModulationPreDelay, before then throws NullReferenceException.
        /// </summary>
        private FxDriver FXMOD_DSP_DEL10_Parameter;
        private FxDriver FXMOD_DSP_DEL11_Parameter;
        private FxDriver FXMOD_DSP_DEL12_Parameter;
        private FxDriver FXMOD_DSP_DEL20_Parameter;
        private FxDriver FXMOD_DSP_DEL21_Parameter;
        private FxDriver FXMOD_DSP_DEL22_Parameter;
        private FxDriver PreDelay_Parameter;

        private FxDriver FXMOD_DSP_DEL_MOD11_Parameter;
        private FxDriver FXMOD_DSP_DEL_MOD12_Parameter;
        private FxDriver FXMOD_DSP_DEL_MOD21_Parameter;
        private FxDriver FXMOD_DSP_DEL_MOD22_Parameter;
        /// <summary>
        /// These drivers are created once in the constructor and are never replaced; SetModuleID
        /// only updates their ModuleID, so a RealValue they already hold survives a change of
        /// module.
        /// </summary>
        private readonly FxDriver LFO_Freq_Parameter;
        private readonly FxDriver LFO_Gain_Parameter;
        private readonly FxDriver Speed_Parameter;
        private readonly FxDriver Intensity_Parameter;
        private readonly FxDriver Mod_S10_Gain2_Parameter;
        private readonly FxDriver Mod_S11_Gain2_Parameter;
        private readonly FxDriver Mod_S22_Gain2_Parameter;
        private readonly FxDriver Mod_S20_Gain2_Parameter;
        private readonly FxDriver Mod_S21_Gain2_Parameter;
        private readonly FxDriver Mod_S12_Gain2_Parameter;
        private readonly FxDriver Mod_S11_Gain1_Parameter;
        private readonly FxDriver Mod_S12_Gain1_Parameter;
        private readonly FxDriver Mod_S21_Gain1_Parameter;
        private readonly FxDriver Mod_S22_Gain1_Parameter;

        public FxModulationDriver()
        {
            // Only the parameter IDs are fixed here; ModuleID is left for SetModuleID to fill in.
            this.LFO_Freq_Parameter = new FxDriver();
            this.LFO_Gain_Parameter = new FxDriver();
            this.Speed_Parameter = new FxDriver();
            this.Intensity_Parameter = new FxDriver();
            this.Mod_S10_Gain2_Parameter = new FxDriver();
            this.Mod_S11_Gain2_Parameter = new FxDriver();
            this.Mod_S22_Gain2_Parameter = new FxDriver();
            this.Mod_S20_Gain2_Parameter = new FxDriver();
            this.Mod_S21_Gain2_Parameter = new FxDriver();
            this.Mod_S12_Gain2_Parameter = new FxDriver();
            this.Mod_S11_Gain1_Parameter = new FxDriver();
            this.Mod_S12_Gain1_Parameter = new FxDriver();
            this.Mod_S21_Gain1_Parameter = new FxDriver();
            this.Mod_S22_Gain1_Parameter = new FxDriver();
            this.LFO_Freq_Parameter.ParameterID = 43;
            this.LFO_Gain_Parameter.ParameterID = 42;
            // The gain IDs are listed out of numeric order; sorted, they run 0x3f, 0x41, 0x42,
            // 0x43, 0x44, 0x4c, 0x4e, 0x4f, 0x50 (written as 80) and 0x51.
            this.Mod_S10_Gain2_Parameter.ParameterID = 0x3f;
            this.Mod_S11_Gain2_Parameter.ParameterID = 0x42;
            this.Mod_S22_Gain2_Parameter.ParameterID = 0x51;
            this.Mod_S20_Gain2_Parameter.ParameterID = 0x4c;
            this.Mod_S21_Gain2_Parameter.ParameterID = 0x4f;
            this.Mod_S12_Gain2_Parameter.ParameterID = 0x44;
            this.Mod_S11_Gain1_Parameter.ParameterID = 0x41;
            this.Mod_S12_Gain1_Parameter.ParameterID = 0x43;
            this.Mod_S21_Gain1_Parameter.ParameterID = 0x4e;
            this.Mod_S22_Gain1_Parameter.ParameterID = 80;

        }



        //SetModuleID
        public void SetModuleID(uint id)
        {
            // Each call builds new instances, so any values set earlier through these eleven
            // drivers are not carried over to the new module. IDs 0x34 to 0x3d form one contiguous
            // block shared between the DEL and DEL_MOD drivers, for example DEL11 at 0x35 and
            // MOD11 at 0x36.
            this.FXMOD_DSP_DEL_MOD11_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x36 };
            this.FXMOD_DSP_DEL_MOD12_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x38 };
            this.FXMOD_DSP_DEL_MOD21_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3b };
            this.FXMOD_DSP_DEL_MOD22_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3d };
            this.FXMOD_DSP_DEL10_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x34 };
            this.FXMOD_DSP_DEL11_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x35 };
            this.FXMOD_DSP_DEL12_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x37 };
            this.FXMOD_DSP_DEL20_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x39 };
            this.FXMOD_DSP_DEL21_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3a };
            this.FXMOD_DSP_DEL22_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3c };
            // Pre-delay is the only driver here given GainTypes.GAIN_Not_Used; the others keep the
            // DspGainType that FxDriver starts with.
            this.PreDelay_Parameter = new FxDriver { ParameterID = 15 , ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            this.LFO_Freq_Parameter.ModuleID = id;
            this.LFO_Gain_Parameter.ModuleID = id;
            this.Speed_Parameter.ModuleID = id;
            this.Intensity_Parameter.ModuleID = id;
            this.Mod_S10_Gain2_Parameter.ModuleID = id;
            this.Mod_S11_Gain2_Parameter.ModuleID = id;
            this.Mod_S22_Gain2_Parameter.ModuleID = id;
            this.Mod_S20_Gain2_Parameter.ModuleID = id;
            this.Mod_S21_Gain2_Parameter.ModuleID = id;
            this.Mod_S12_Gain2_Parameter.ModuleID = id;
            this.Mod_S11_Gain1_Parameter.ModuleID = id;
            this.Mod_S12_Gain1_Parameter.ModuleID = id;
            this.Mod_S21_Gain1_Parameter.ModuleID = id;
            this.Mod_S22_Gain1_Parameter.ModuleID = id;
        }

        //FXMOD_DSP_DEL10
        public void FXMOD_DSP_DEL10_Changed(float value)
        {
            // RealValue is written before UpdateSmFx, so the update call runs with the new value
            // already in place. Every plain setter below follows the same two-step order.
            this.FXMOD_DSP_DEL10_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL10_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL11
        public void FXMOD_DSP_DEL11_Changed(float value)
        {
            this.FXMOD_DSP_DEL11_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL11_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL12
        public void FXMOD_DSP_DEL12_Changed(float value)
        {
            this.FXMOD_DSP_DEL12_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL12_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL20
        public void FXMOD_DSP_DEL20_Changed(float value)
        {
            this.FXMOD_DSP_DEL20_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL20_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL21
        public void FXMOD_DSP_DEL21_Changed(float value)
        {
            this.FXMOD_DSP_DEL21_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL21_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL22
        public void FXMOD_DSP_DEL22_Changed(float value)
        {
            this.FXMOD_DSP_DEL22_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL22_Parameter.UpdateSmFx();
        }

        //DEL_T_Len_Changed
        public void DEL_T_Len_Changed(float value, int Index)
        {
            // Index 0 to 2 selects DEL10 to DEL12, and 3 to 5 selects DEL20 to DEL22. For example,
            // Index 4 reaches DEL21 (parameter ID 0x3a). Any other index, including a negative
            // one, only writes "Error" to the console and changes no driver.
            switch (Index)
            {
                case 0:
                    this.FXMOD_DSP_DEL10_Changed(value);
                    break;

                case 1:
                    this.FXMOD_DSP_DEL11_Changed(value);
                    break;

                case 2:
                    this.FXMOD_DSP_DEL12_Changed(value);
                    break;

                case 3:
                    this.FXMOD_DSP_DEL20_Changed(value);
                    break;

                case 4:
                    this.FXMOD_DSP_DEL21_Changed(value);
                    break;

                case 5:
                    this.FXMOD_DSP_DEL22_Changed(value);
                    break;

                default:
                    System.Console.WriteLine("Error");
                    break;
            }
        }

        //FXMOD_DSP_DEL_MOD11
        public void FXMOD_DSP_DEL_MOD11_Changed(float value)
        {
            // The four DEL_MOD drivers have no index dispatcher, so callers reach them only
            // through these named methods.
            this.FXMOD_DSP_DEL_MOD11_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL_MOD11_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL_MOD12
        public void FXMOD_DSP_DEL_MOD12_Changed(float value)
        {
            this.FXMOD_DSP_DEL_MOD12_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL_MOD12_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL_MOD21
        public void FXMOD_DSP_DEL_MOD21_Changed(float value)
        {
            this.FXMOD_DSP_DEL_MOD21_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL_MOD21_Parameter.UpdateSmFx();
        }

        //FXMOD_DSP_DEL_MOD22
        public void FXMOD_DSP_DEL_MOD22_Changed(float value)
        {
            this.FXMOD_DSP_DEL_MOD22_Parameter.RealValue = value;
            this.FXMOD_DSP_DEL_MOD22_Parameter.UpdateSmFx();
        }

        //LFO_Freq_Changed
        public void LFO_Freq_Changed(float value)
        {
            // This driver exists from construction, so calling this before SetModuleID does not
            // hit a null field, although this class has not yet set its ModuleID.
            this.LFO_Freq_Parameter.RealValue = value;
            this.LFO_Freq_Parameter.UpdateSmFx();
        }

        //LFO_Gain_Changed

        public void LFO_Gain_Changed(float value)
        {
            // LFO gain uses parameter ID 42, one below LFO frequency at 43.
            this.LFO_Gain_Parameter.RealValue = value;
            this.LFO_Gain_Parameter.UpdateSmFx();
        }

        //Speed

        public void Speed_Changed(float value)
        {
            this.Speed_Parameter.RealValue = value;
            this.Speed_Parameter.UpdateSmFx();
        }

        //Intensity

        public void Intensity_Changed(float value)
        {
            this.Intensity_Parameter.RealValue = value;
            this.Intensity_Parameter.UpdateSmFx();
        }

        //Mod_S10_Gain2
        public void Mod_S10_Gain2_Changed(float value, bool save = false)
        {
            // With save true, the new value is held only long enough for UpdateSmFx to see it, and
            // then the earlier RealValue is put back. For example, if RealValue is 0.5 and the
            // call passes 0.8 with save true, UpdateSmFx sees 0.8 but RealValue ends at 0.5. With
            // save false, RealValue stays at 0.8.
            if (save)
            {
                float tempvalue = this.Mod_S10_Gain2_Parameter.RealValue;
                this.Mod_S10_Gain2_Parameter.RealValue = value;
                this.Mod_S10_Gain2_Parameter.UpdateSmFx();

                // Restoring the value here means a later read of RealValue, or a later save call,
                // still starts from the value held before this call.
                this.Mod_S10_Gain2_Parameter.RealValue = tempvalue;
            }
            else
            {
                // Without save, the value stays in RealValue after the update, as it does in the
                // plain setters.
                this.Mod_S10_Gain2_Parameter.RealValue = value;
                this.Mod_S10_Gain2_Parameter.UpdateSmFx();
            }
        }

        /// <summary>
        /// Only values below 100 are applied. A value of 100 or more is dropped with no message,
        /// and so is NaN, because it fails the comparison. Negative values pass the check. The
        /// value goes to parameter ID 15 on the driver that SetModuleID creates.
        /// </summary>
        public void AdjustModulationPreDelay(float value)
        {
          if(value < 100)
          {
            PreDelay_Parameter.RealValue = value;
            PreDelay_Parameter.UpdateSmFx();
          }
        }

        //Mod_S11_Gain2
        public void Mod_S11_Gain2_Changed(float value, bool save = false)
        {
            // Same save-and-restore behaviour as Mod_S10_Gain2_Changed, here on parameter ID 0x42;
            // Mod_DelayGain_Changed reaches it with index 1.
            if (save)
            {
                float tempvalue = this.Mod_S11_Gain2_Parameter.RealValue;
                this.Mod_S11_Gain2_Parameter.RealValue = value;
                this.Mod_S11_Gain2_Parameter.UpdateSmFx();

                this.Mod_S11_Gain2_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S11_Gain2_Parameter.RealValue = value;
                this.Mod_S11_Gain2_Parameter.UpdateSmFx();
            }
        }

        //Mod_S22_Gain2
        public void Mod_S22_Gain2_Changed(float value, bool save = false)
        {
            // Parameter ID 0x51; Mod_DelayGain_Changed reaches it with index 2, ahead of S20 and
            // S21.
            if (save)
            {
                float tempvalue = this.Mod_S22_Gain2_Parameter.RealValue;
                this.Mod_S22_Gain2_Parameter.RealValue = value;
                this.Mod_S22_Gain2_Parameter.UpdateSmFx();

                this.Mod_S22_Gain2_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S22_Gain2_Parameter.RealValue = value;
                this.Mod_S22_Gain2_Parameter.UpdateSmFx();
            }
        }

        //Mod_S20_Gain2
        public void Mod_S20_Gain2_Changed(float value, bool save = false)
        {
            // Parameter ID 0x4c, index 3 in Mod_DelayGain_Changed; with save true, RealValue is
            // left as it was before the call.
            if (save)
            {
                float tempvalue = this.Mod_S20_Gain2_Parameter.RealValue;
                this.Mod_S20_Gain2_Parameter.RealValue = value;
                this.Mod_S20_Gain2_Parameter.UpdateSmFx();

                this.Mod_S20_Gain2_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S20_Gain2_Parameter.RealValue = value;
                this.Mod_S20_Gain2_Parameter.UpdateSmFx();
            }
        }

        //Mod_S21_Gain2
        public void Mod_S21_Gain2_Changed(float value, bool save = false)
        {
            // Parameter ID 0x4f, index 4 in Mod_DelayGain_Changed.
            if (save)
            {
                float tempvalue = this.Mod_S21_Gain2_Parameter.RealValue;
                this.Mod_S21_Gain2_Parameter.RealValue = value;
                this.Mod_S21_Gain2_Parameter.UpdateSmFx();

                this.Mod_S21_Gain2_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S21_Gain2_Parameter.RealValue = value;
                this.Mod_S21_Gain2_Parameter.UpdateSmFx();
            }
        }

        //Mod_S12_Gain2
        public void Mod_S12_Gain2_Changed(float value, bool save = false)
        {
            // Parameter ID 0x44, index 5, the last of the Gain2 group in the dispatcher.
            if (save)
            {
                float tempvalue = this.Mod_S12_Gain2_Parameter.RealValue;
                this.Mod_S12_Gain2_Parameter.RealValue = value;
                this.Mod_S12_Gain2_Parameter.UpdateSmFx();

                this.Mod_S12_Gain2_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S12_Gain2_Parameter.RealValue = value;
                this.Mod_S12_Gain2_Parameter.UpdateSmFx();
            }
        }

        //Mod_S11_Gain1
        public void Mod_S11_Gain1_Changed(float value, bool save = false)
        {
            // First Gain1 driver: parameter ID 0x41, index 6 in Mod_DelayGain_Changed. S10 and S20
            // have no Gain1 setter in this class.
            if (save)
            {
                float tempvalue = this.Mod_S11_Gain1_Parameter.RealValue;
                this.Mod_S11_Gain1_Parameter.RealValue = value;
                this.Mod_S11_Gain1_Parameter.UpdateSmFx();

                this.Mod_S11_Gain1_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S11_Gain1_Parameter.RealValue = value;
                this.Mod_S11_Gain1_Parameter.UpdateSmFx();
            }
        }

        //Mod_S12_Gain1
        public void Mod_S12_Gain1_Changed(float value, bool save = false)
        {
            // Parameter ID 0x43, index 7 in Mod_DelayGain_Changed.
            if (save)
            {
                float tempvalue = this.Mod_S12_Gain1_Parameter.RealValue;
                this.Mod_S12_Gain1_Parameter.RealValue = value;
                this.Mod_S12_Gain1_Parameter.UpdateSmFx();

                this.Mod_S12_Gain1_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S12_Gain1_Parameter.RealValue = value;
                this.Mod_S12_Gain1_Parameter.UpdateSmFx();
            }
        }

        //Mod_S21_Gain1
        public void Mod_S21_Gain1_Changed(float value, bool save = false)
        {
            // Parameter ID 0x4e, index 8 in Mod_DelayGain_Changed.
            if (save)
            {
                float tempvalue = this.Mod_S21_Gain1_Parameter.RealValue;
                this.Mod_S21_Gain1_Parameter.RealValue = value;
                this.Mod_S21_Gain1_Parameter.UpdateSmFx();

                this.Mod_S21_Gain1_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S21_Gain1_Parameter.RealValue = value;
                this.Mod_S21_Gain1_Parameter.UpdateSmFx();
            }
        }

        //Mod_S22_Gain1
        public void Mod_S22_Gain1_Changed(float value, bool save = false)
        {
            // Parameter ID 80 (0x50), index 9, the highest index Mod_DelayGain_Changed accepts.
            if (save)
            {
                float tempvalue = this.Mod_S22_Gain1_Parameter.RealValue;
                this.Mod_S22_Gain1_Parameter.RealValue = value;
                this.Mod_S22_Gain1_Parameter.UpdateSmFx();

                this.Mod_S22_Gain1_Parameter.RealValue = tempvalue;
            }
            else
            {
                this.Mod_S22_Gain1_Parameter.RealValue = value;
                this.Mod_S22_Gain1_Parameter.UpdateSmFx();
            }
        }

        //Mod_DelayGain_Changed
        public void Mod_DelayGain_Changed(float value, int Index, bool save = false)
        {
            // The index order does not follow the names. Indexes 0 to 5 are the Gain2 drivers in
            // the order S10, S11, S22, S20, S21, S12, and 6 to 9 are the Gain1 drivers S11, S12,
            // S21, S22. So Index 2 reaches Mod_S22_Gain2 (0x51), not S12. The save flag is passed
            // through unchanged.
            switch (Index)
            {
                case 0:
                    this.Mod_S10_Gain2_Changed(value, save);
                    break;

                case 1:
                    this.Mod_S11_Gain2_Changed(value, save);
                    break;

                case 2:
                    this.Mod_S22_Gain2_Changed(value, save);
                    break;

                case 3:
                    this.Mod_S20_Gain2_Changed(value, save);
                    break;

                case 4:
                    this.Mod_S21_Gain2_Changed(value, save);
                    break;

                case 5:
                    this.Mod_S12_Gain2_Changed(value, save);
                    break;

                case 6:
                    this.Mod_S11_Gain1_Changed(value, save);
                    break;

                case 7:
                    this.Mod_S12_Gain1_Changed(value, save);
                    break;

                case 8:
                    this.Mod_S21_Gain1_Changed(value, save);
                    break;

                case 9:
                    this.Mod_S22_Gain1_Changed(value, save);
                    break;

                default:
                    // No exception is thrown, so a wrong index shows only in the console output.
                    System.Console.WriteLine("Error");
                    break;


            }

        }
    }
}
