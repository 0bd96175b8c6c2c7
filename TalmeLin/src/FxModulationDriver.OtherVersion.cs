/*
 * Passes value changes from callers to the parameters of a modulation effect. Each parameter is an
 * FxDriver that holds a module ID, a parameter ID and a real value. The constructor builds the
 * LFO, speed, intensity and per-path gain drivers, and gives most of them fixed parameter IDs.
 * SetModuleID then writes the module ID onto those drivers and creates the delay-time,
 * delay-modulation and pre-delay drivers anew. Every setter stores a value and calls UpdateSmFx on
 * its driver, and the two index-based methods pick a setter by position. SetModuleID must run
 * before any delay or pre-delay setter, because those fields are null until it does.
 */
using System;

namespace TalmeLin
{
    /// <summary>
    /// Holds one FxDriver per effect parameter and keeps no other state, so every setter acts on
    /// exactly one driver.
    /// </summary>
    class FxModulationDriver
    {
        #region Private Variables
        /// <summary>
        /// The delay-time drivers are not readonly because SetModuleID replaces them with new
        /// instances on each call. They stay null until its first call.
        /// </summary>
        private FxDriver FXMOD_DSP_DEL10_Parameter;
        private FxDriver FXMOD_DSP_DEL11_Parameter;
        private FxDriver FXMOD_DSP_DEL12_Parameter;
        private FxDriver FXMOD_DSP_DEL20_Parameter;
        private FxDriver FXMOD_DSP_DEL21_Parameter;
        private FxDriver FXMOD_DSP_DEL22_Parameter;
        /// <summary>
        /// Created only in SetModuleID, so AdjustModulationPreDelay needs that call to have
        /// happened first.
        /// </summary>
        private FxDriver PreDelay_Parameter;

        /// <summary>
        /// The delay-modulation drivers follow the same lifecycle as the delay-time drivers:
        /// created and replaced by SetModuleID.
        /// </summary>
        private FxDriver FXMOD_DSP_DEL_MOD11_Parameter;
        private FxDriver FXMOD_DSP_DEL_MOD12_Parameter;
        private FxDriver FXMOD_DSP_DEL_MOD21_Parameter;
        private FxDriver FXMOD_DSP_DEL_MOD22_Parameter;
        /// <summary>
        /// These readonly drivers are built once in the constructor. SetModuleID only updates their
        /// ModuleID, so any RealValue already stored on them survives later module changes.
        /// </summary>
        private readonly FxDriver LFO_Freq_Parameter;
        private readonly FxDriver LFO_Gain_Parameter;
        private readonly FxDriver Speed_Parameter;
        private readonly FxDriver Intensity_Parameter;

        /// <summary>
        /// Per-path gain drivers. Their setters take a save flag that can leave the stored
        /// RealValue unchanged after sending.
        /// </summary>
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
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Allocates every readonly driver before assigning IDs, because the ID assignments below
        /// dereference them.
        /// </summary>
        public FxModulationDriver()
        {
            LFO_Freq_Parameter = new FxDriver();
            LFO_Gain_Parameter = new FxDriver();
            Speed_Parameter = new FxDriver();
            Intensity_Parameter = new FxDriver();
            Mod_S10_Gain2_Parameter = new FxDriver();
            Mod_S11_Gain2_Parameter = new FxDriver();
            Mod_S22_Gain2_Parameter = new FxDriver();
            Mod_S20_Gain2_Parameter = new FxDriver();
            Mod_S21_Gain2_Parameter = new FxDriver();
            Mod_S12_Gain2_Parameter = new FxDriver();
            Mod_S11_Gain1_Parameter = new FxDriver();
            Mod_S12_Gain1_Parameter = new FxDriver();
            Mod_S21_Gain1_Parameter = new FxDriver();
            Mod_S22_Gain1_Parameter = new FxDriver();


            LFO_Freq_Parameter.ParameterID = 0x2B;
            LFO_Gain_Parameter.ParameterID = 0x2A;

            // Gain IDs pair up per path, Gain1 then Gain2: S11 is 0x41/0x42, S12 is 0x43/0x44, S21
            // is 0x4E/0x4F and S22 is 0x50/0x51. S10 (0x3F) and S20 (0x4C) have only a Gain2
            // driver.
            Mod_S10_Gain2_Parameter.ParameterID = 0x3F;
            Mod_S11_Gain2_Parameter.ParameterID = 0x42;
            Mod_S22_Gain2_Parameter.ParameterID = 0x51;
            Mod_S20_Gain2_Parameter.ParameterID = 0x4C;
            Mod_S21_Gain2_Parameter.ParameterID = 0x4F;
            Mod_S12_Gain2_Parameter.ParameterID = 0x44;
            Mod_S11_Gain1_Parameter.ParameterID = 0x41;
            Mod_S12_Gain1_Parameter.ParameterID = 0x43;
            Mod_S21_Gain1_Parameter.ParameterID = 0x4E;
            Mod_S22_Gain1_Parameter.ParameterID = 0x50;
        }
        #endregion

        /// <summary>
        /// With this Method you can change the module id
        /// </summary>
        /// <param name="id">ModuleID</param>
        public void SetModuleID(UInt32 id)
        {
            // Each call builds fresh drivers with the module ID and parameter ID already filled
            // in. Values set earlier on the replaced objects are discarded, so callers must resend
            // delay settings after changing the module. The modulation IDs sit between the time
            // IDs; for example, DEL11 is 0x35, DEL_MOD11 is 0x36 and DEL12 is 0x37.
            FXMOD_DSP_DEL_MOD11_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x36 };
            FXMOD_DSP_DEL_MOD12_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x38 };
            FXMOD_DSP_DEL_MOD21_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3B };
            FXMOD_DSP_DEL_MOD22_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3D };
            FXMOD_DSP_DEL10_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x34 };
            FXMOD_DSP_DEL11_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x35 };
            FXMOD_DSP_DEL12_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x37 };
            FXMOD_DSP_DEL20_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x39 };
            FXMOD_DSP_DEL21_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3A };
            FXMOD_DSP_DEL22_Parameter = new FxDriver { ModuleID = id, ParameterID = 0x3C };

            // Pre-delay uses parameter 0xF. It is the only driver in this class given an explicit
            // DspGainType.
            PreDelay_Parameter = new FxDriver { ParameterID = 0xF, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };

            // For the readonly drivers only the module ID changes here; their parameter IDs come
            // from the constructor.
            LFO_Freq_Parameter.ModuleID = id;
            LFO_Gain_Parameter.ModuleID = id;
            Speed_Parameter.ModuleID = id;
            Intensity_Parameter.ModuleID = id;
            Mod_S10_Gain2_Parameter.ModuleID = id;
            Mod_S11_Gain2_Parameter.ModuleID = id;
            Mod_S22_Gain2_Parameter.ModuleID = id;
            Mod_S20_Gain2_Parameter.ModuleID = id;
            Mod_S21_Gain2_Parameter.ModuleID = id;
            Mod_S12_Gain2_Parameter.ModuleID = id;
            Mod_S11_Gain1_Parameter.ModuleID = id;
            Mod_S12_Gain1_Parameter.ModuleID = id;
            Mod_S21_Gain1_Parameter.ModuleID = id;
            Mod_S22_Gain1_Parameter.ModuleID = id;
        }


        #region DelayIllex
        //Time
        public void FXMOD_DSP_DEL10_Changed(float value)
        {
            // Throws NullReferenceException if SetModuleID has not been called yet, because this
            // driver is created there.
            FXMOD_DSP_DEL10_Parameter.RealValue = value;
            FXMOD_DSP_DEL10_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL11_Changed(float value)
        {
            FXMOD_DSP_DEL11_Parameter.RealValue = value;
            FXMOD_DSP_DEL11_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL12_Changed(float value)
        {
            FXMOD_DSP_DEL12_Parameter.RealValue = value;
            FXMOD_DSP_DEL12_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL20_Changed(float value)
        {
            FXMOD_DSP_DEL20_Parameter.RealValue = value;
            FXMOD_DSP_DEL20_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL21_Changed(float value)
        {
            FXMOD_DSP_DEL21_Parameter.RealValue = value;
            FXMOD_DSP_DEL21_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL22_Changed(float value)
        {
            FXMOD_DSP_DEL22_Parameter.RealValue = value;
            FXMOD_DSP_DEL22_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// Maps a flat index onto the six delay-time setters: 0 to 2 give DEL10, DEL11 and DEL12,
        /// and 3 to 5 give DEL20, DEL21 and DEL22. For example, Index 4 updates DEL21 (parameter
        /// 0x3A).
        /// </summary>
        public void DEL_T_Len_Changed(float value, int Index)
        {
            switch (Index)
            {
                case 0:
                    FXMOD_DSP_DEL10_Changed(value);
                    break;
                case 1:
                    FXMOD_DSP_DEL11_Changed(value);
                    break;
                case 2:
                    FXMOD_DSP_DEL12_Changed(value);
                    break;
                case 3:
                    FXMOD_DSP_DEL20_Changed(value);
                    break;
                case 4:
                    FXMOD_DSP_DEL21_Changed(value);
                    break;
                case 5:
                    FXMOD_DSP_DEL22_Changed(value);
                    break;
                default:
                    // An out-of-range index, negative or above 5, only writes to the console. No
                    // driver changes and no exception is raised.
                    Console.WriteLine("Error");
                    break;
            }
        }
        //Modulationsparameter Verzögerung
        public void FXMOD_DSP_DEL_MOD11_Changed(float value)
        {
            // Like the delay-time setters, this needs SetModuleID first, or the field is still
            // null.
            FXMOD_DSP_DEL_MOD11_Parameter.RealValue = value;
            FXMOD_DSP_DEL_MOD11_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL_MOD12_Changed(float value)
        {
            FXMOD_DSP_DEL_MOD12_Parameter.RealValue = value;
            FXMOD_DSP_DEL_MOD12_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL_MOD21_Changed(float value)
        {
            FXMOD_DSP_DEL_MOD21_Parameter.RealValue = value;
            FXMOD_DSP_DEL_MOD21_Parameter.UpdateSmFx();
        }
        public void FXMOD_DSP_DEL_MOD22_Changed(float value)
        {
            FXMOD_DSP_DEL_MOD22_Parameter.RealValue = value;
            FXMOD_DSP_DEL_MOD22_Parameter.UpdateSmFx();
        }
        #endregion
        #region Modulatorique

        /// <summary>
        /// LFO frequency (0x2B) and gain (0x2A) drivers exist from construction. They can be set
        /// before SetModuleID, but they carry no module ID until it runs.
        /// </summary>
        public void LFO_Freq_Changed(float value)
        {
            LFO_Freq_Parameter.RealValue = value;
            LFO_Freq_Parameter.UpdateSmFx();
        }
        public void LFO_Gain_Changed(float value)
        {
            LFO_Gain_Parameter.RealValue = value;
            LFO_Gain_Parameter.UpdateSmFx();
        }
        public void Speed_Changed(float value)
        {
            Speed_Parameter.RealValue = value;
            Speed_Parameter.UpdateSmFx();
        }
        public void Intensity_Changed(float value)
        {
            Intensity_Parameter.RealValue = value;
            Intensity_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// When save is true, the value is sent through UpdateSmFx and RealValue is then put back
        /// to its previous value. For example, with RealValue 0.5, a call with 0.8 and save true
        /// sends 0.8 but leaves 0.5 stored. When save is false, the new value is sent and kept.
        /// </summary>
        public void Mod_S10_Gain2_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S10_Gain2_Parameter.RealValue;
                Mod_S10_Gain2_Parameter.RealValue = value;
                Mod_S10_Gain2_Parameter.UpdateSmFx();
                // The restore happens after UpdateSmFx, so a later read of RealValue, or another
                // update that reuses it, sees the old value and not the one just sent.
                Mod_S10_Gain2_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S10_Gain2_Parameter.RealValue = value;
                Mod_S10_Gain2_Parameter.UpdateSmFx();
            }
        }

        /// <summary>
        /// This Method sets the Predelay of the Effect
        /// </summary>
        public void AdjustModulationPreDelay(float value)
        {
            // Only values below 100 are applied. 99.9 is sent, while 100 or more is ignored
            // without notice, and negative values are not filtered. Needs SetModuleID first, since
            // PreDelay_Parameter is created there.
            if (value < 100)
            {
                PreDelay_Parameter.RealValue = value;
                PreDelay_Parameter.UpdateSmFx();
            }
        }
        /// <summary>
        /// Same save behaviour as Mod_S10_Gain2_Changed, applied to the S11 Gain2 driver (0x42).
        /// The remaining gain setters repeat this pattern for their own drivers.
        /// </summary>
        public void Mod_S11_Gain2_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S11_Gain2_Parameter.RealValue;
                Mod_S11_Gain2_Parameter.RealValue = value;
                Mod_S11_Gain2_Parameter.UpdateSmFx();
                Mod_S11_Gain2_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S11_Gain2_Parameter.RealValue = value;
                Mod_S11_Gain2_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S22_Gain2_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S22_Gain2_Parameter.RealValue;
                Mod_S22_Gain2_Parameter.RealValue = value;
                Mod_S22_Gain2_Parameter.UpdateSmFx();
                Mod_S22_Gain2_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S22_Gain2_Parameter.RealValue = value;
                Mod_S22_Gain2_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S20_Gain2_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S20_Gain2_Parameter.RealValue;
                Mod_S20_Gain2_Parameter.RealValue = value;
                Mod_S20_Gain2_Parameter.UpdateSmFx();
                Mod_S20_Gain2_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S20_Gain2_Parameter.RealValue = value;
                Mod_S20_Gain2_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S21_Gain2_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S21_Gain2_Parameter.RealValue;
                Mod_S21_Gain2_Parameter.RealValue = value;
                Mod_S21_Gain2_Parameter.UpdateSmFx();
                Mod_S21_Gain2_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S21_Gain2_Parameter.RealValue = value;
                Mod_S21_Gain2_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S12_Gain2_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S12_Gain2_Parameter.RealValue;
                Mod_S12_Gain2_Parameter.RealValue = value;
                Mod_S12_Gain2_Parameter.UpdateSmFx();
                Mod_S12_Gain2_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S12_Gain2_Parameter.RealValue = value;
                Mod_S12_Gain2_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S11_Gain1_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S11_Gain1_Parameter.RealValue;
                Mod_S11_Gain1_Parameter.RealValue = value;
                Mod_S11_Gain1_Parameter.UpdateSmFx();
                Mod_S11_Gain1_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S11_Gain1_Parameter.RealValue = value;
                Mod_S11_Gain1_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S12_Gain1_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S12_Gain1_Parameter.RealValue;
                Mod_S12_Gain1_Parameter.RealValue = value;
                Mod_S12_Gain1_Parameter.UpdateSmFx();
                Mod_S12_Gain1_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S12_Gain1_Parameter.RealValue = value;
                Mod_S12_Gain1_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S21_Gain1_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S21_Gain1_Parameter.RealValue;
                Mod_S21_Gain1_Parameter.RealValue = value;
                Mod_S21_Gain1_Parameter.UpdateSmFx();
                Mod_S21_Gain1_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S21_Gain1_Parameter.RealValue = value;
                Mod_S21_Gain1_Parameter.UpdateSmFx();
            }
        }
        public void Mod_S22_Gain1_Changed(float value, bool save = false)
        {
            if (save)
            {
                var oldValue = Mod_S22_Gain1_Parameter.RealValue;
                Mod_S22_Gain1_Parameter.RealValue = value;
                Mod_S22_Gain1_Parameter.UpdateSmFx();
                Mod_S22_Gain1_Parameter.RealValue = oldValue;
            }
            else
            {
                Mod_S22_Gain1_Parameter.RealValue = value;
                Mod_S22_Gain1_Parameter.UpdateSmFx();
            }
        }
        /// <summary>
        /// Index order does not follow parameter ID order. 0 to 5 select Gain2 for S10, S11, S22,
        /// S20, S21 and S12, then 6 to 9 select Gain1 for S11, S12, S21 and S22. For example, Index
        /// 2 updates S22 Gain2 (0x51), not S12. The save flag is passed through unchanged.
        /// </summary>
        public void Mod_DelayGain_Changed(float value, int Index, bool save = false)
        {
            switch (Index)
            {
                case 0:
                    Mod_S10_Gain2_Changed(value, save);
                    break;
                case 1:
                    Mod_S11_Gain2_Changed(value, save);
                    break;
                case 2:
                    Mod_S22_Gain2_Changed(value, save);
                    break;
                case 3:
                    Mod_S20_Gain2_Changed(value, save);
                    break;
                case 4:
                    Mod_S21_Gain2_Changed(value, save);
                    break;
                case 5:
                    Mod_S12_Gain2_Changed(value, save);
                    break;
                case 6:
                    Mod_S11_Gain1_Changed(value, save);
                    break;
                case 7:
                    Mod_S12_Gain1_Changed(value, save);
                    break;
                case 8:
                    Mod_S21_Gain1_Changed(value, save);
                    break;
                case 9:
                    Mod_S22_Gain1_Changed(value, save);
                    break;
                default:
                    // Indexes outside 0 to 9 only print to the console and leave every driver
                    // untouched.
                    Console.WriteLine("Error");
                    break;
            }
        }
        #endregion Modulatorique
    }


}
