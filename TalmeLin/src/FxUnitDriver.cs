/*
 * Keeps the input, mix, mute, wet/dry, output level and pan state of one effects unit and turns it
 * into DSP parameter values held by FxDriver objects, each addressed by a module ID and a
 * parameter ID. Mix, mute and wet/dry changes all pass through CalculateFinalOutputValue, which
 * recomputes and resends the ten mix, wet and cross-feed parameters together. Output level, mute
 * and pan share FinalGain, FinalMute and PanValueCurrent, and they resend only the two final gain
 * parameters. Routing setters only store values, and OutputUnitConfiguration later sends all
 * eighteen routing parameters in one pass.
 */
using System.Net.Sockets;
using Galritra.Objects;

namespace TalmeLin
{
    /// <summary>
    /// Holds the gain, mute and pan state of one effects unit and turns it into DSP parameter
    /// writes. SetModuleID must run first, because every FxDriver field is null until then and any
    /// other call throws NullReferenceException.
    /// </summary>
    class FxUnitDriver
    {
        const float MsToSamples = 96.15385f;
        // DSP Level control varibles
        float FinalGain = DspDriver.Min_dBs;
        /// <summary>
        /// Mute bytes: 0 is unmuted and any other value mutes in CalculateFinalOutputValue.
        /// MainOutputMute only ever stores 0 or 1 here.
        /// </summary>
        byte FinalMute;
        /// <summary>
        /// Effect mix levels in dB are stored per side, but every setter in this class writes the
        /// same value to both sides.
        /// </summary>
        float DelayMixValueLeft = DspDriver.Min_dBs;
        float DelayMixValueRight = DspDriver.Min_dBs;
        /// <summary>
        /// AdjustDelayMixMute sets this byte as it is given, and any nonzero value forces both
        /// delay mix values to Min_dBs.
        /// </summary>
        byte DelayMute;

        /// <summary>
        /// The reverb and modulation groups below follow the same pattern as the delay group: a
        /// level pair and a mute byte.
        /// </summary>
        float ReverbMixValueLeft = DspDriver.Min_dBs;
        float ReverbMixValueRight = DspDriver.Min_dBs;
        byte ReverbMute;

        float ModulationMixValueLeft = DspDriver.Min_dBs;
        float ModulationMixValueRight = DspDriver.Min_dBs;
        byte ModulationMute;

        /// <summary>
        /// No method in this class changes the wet mix pair, so the WetLeft and WetRight parameters
        /// vary only with DryValue.
        /// </summary>
        float WetMixValueLeft = DspDriver.Zero_dBs;
        float WetMixValueRight = DspDriver.Zero_dBs;

        /// <summary>
        /// DryValue and WetValue hold the two halves of the wet/dry balance set by
        /// AdjustMainWetLevel. Until that method runs, the dry side is at Min_dBs and the wet side
        /// is at Zero_dBs.
        /// </summary>
        float DryValue = DspDriver.Min_dBs;
        float WetValue = DspDriver.Zero_dBs;
        /// <summary>
        /// These keep the last gains passed to AdjustInputGains, which forwards them to the DSP
        /// without the cutoff check.
        /// </summary>
        float InputLeft = DspDriver.Zero_dBs;
        float InputRight = DspDriver.Zero_dBs;
        /// <summary>
        /// Index into LcrTable from 0 to 180. 90 is centre, which is what a pan of 0 maps to.
        /// </summary>
        int PanValueCurrent = 90;

        // DSP Network variables
        FxDriver InputLeft_Parameter;
        FxDriver InputRight_Parameter;

        FxDriver WetLeft_Parameter;
        FxDriver WetRight_Parameter;
        FxDriver DelayMixLeft_Parameter;
        FxDriver DelayMixRight_Parameter;
        FxDriver ReverbMixLeft_Parameter;
        FxDriver ReverbMixRight_Parameter;
        FxDriver ModulationMixLeft_Parameter;
        FxDriver ModulationMixRight_Parameter;
        FxDriver RightToMixLeft_Parameter;
        FxDriver LeftToMixRight_Parameter;
        
        FxDriver OutputDelayLeft_Parameter;
        FxDriver OutputDelayRight_Parameter;
        FxDriver OutputFinalGainLeft_Parameter;
        FxDriver OutputFinalGainRight_Parameter;
        FxDriver OutputFinalPhaseLeft_Parameter;
        FxDriver OutputFinalPhaseRight_Parameter;
        FxDriver OutputFinalClipLeft_Parameter;
        FxDriver OutputFinalClipRight_Parameter;

        /// <summary>
        /// Routing gains into the reverb, from the main input and from the other two effects. Their
        /// setters only store RealValue, and nothing reaches the DSP until OutputUnitConfiguration
        /// runs.
        /// </summary>
        FxDriver LeftMainInReverb;
        FxDriver RightMainInReverb;
        FxDriver LeftReverbFromModulation;
        FxDriver RightReverbFromModulation;
        FxDriver LeftReverbFromDelay;
        FxDriver RightReverbFromDelay;

        FxDriver LeftMainInModulation;
        FxDriver RightMainInModulation;
        FxDriver LeftModulationFromReverb;
        FxDriver RightModulationFromReverb;
        FxDriver LeftModulationFromDelay;
        FxDriver RightModulationFromDelay;

        FxDriver LeftMainInDelay;
        FxDriver RightMainInDelay;
        FxDriver LeftDelayFromReverb;
        FxDriver RightDelayFromReverb;
        FxDriver LeftDelayFromModulation;
        FxDriver RightDelayFromModulation;

        /// <summary>
        /// Builds one FxDriver per DSP parameter, all with the same module id, and left and right
        /// each get their own parameter ID. Calling it again replaces every driver and drops any
        /// RealValue already stored, so levels and routing must be set and sent again afterwards.
        /// </summary>
        public void SetModuleID(uint id)
        {
            InputLeft_Parameter = new FxDriver() { ParameterID = 0, ModuleID = id};
            InputRight_Parameter = new FxDriver() { ParameterID = 2, ModuleID = id };

            // Mix, wet, cross-feed and routing parameters use GAIN_TYPE_MASTER. Input and output
            // parameters are created without setting DspGainType.
            WetLeft_Parameter = new FxDriver() { ParameterID = 14, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            WetRight_Parameter = new FxDriver() { ParameterID = 19, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            // The left and right mix IDs are five apart: reverb is 11 and 16, modulation 12 and
            // 17, delay 13 and 18, and wet 14 and 19.
            DelayMixLeft_Parameter = new FxDriver() { ParameterID = 13, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            DelayMixRight_Parameter = new FxDriver() { ParameterID = 18, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            ReverbMixLeft_Parameter = new FxDriver() { ParameterID = 11, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            ReverbMixRight_Parameter = new FxDriver() { ParameterID = 16, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            ModulationMixLeft_Parameter = new FxDriver() { ParameterID = 12, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            ModulationMixRight_Parameter = new FxDriver() { ParameterID = 17, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightToMixLeft_Parameter = new FxDriver() { ParameterID = 254, ModuleID = id , DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER};
            LeftToMixRight_Parameter = new FxDriver() { ParameterID = 255, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            // Routing IDs run in left/right pairs: reverb uses 20 to 25, modulation 32 to 37 and
            // delay 88 to 93. Each group is ordered main input first, then the two other effects.
            LeftMainInReverb = new FxDriver() { ParameterID = 20, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightMainInReverb = new FxDriver() { ParameterID = 21, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            LeftReverbFromModulation = new FxDriver() { ParameterID = 22, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightReverbFromModulation = new FxDriver() { ParameterID = 23, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            LeftReverbFromDelay = new FxDriver() { ParameterID = 24, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightReverbFromDelay = new FxDriver() { ParameterID = 25, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };

            LeftMainInModulation = new FxDriver() { ParameterID = 32, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightMainInModulation = new FxDriver() { ParameterID = 33, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            LeftModulationFromReverb = new FxDriver() { ParameterID = 34, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightModulationFromReverb = new FxDriver() { ParameterID = 35, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            LeftModulationFromDelay = new FxDriver() { ParameterID = 36, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightModulationFromDelay = new FxDriver() { ParameterID = 37, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };

            LeftMainInDelay = new FxDriver() { ParameterID = 88, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightMainInDelay = new FxDriver() { ParameterID = 89, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            LeftDelayFromReverb = new FxDriver() { ParameterID = 90, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightDelayFromReverb = new FxDriver() { ParameterID = 91, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            LeftDelayFromModulation = new FxDriver() { ParameterID = 92, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };
            RightDelayFromModulation = new FxDriver() { ParameterID = 93, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER };

            OutputDelayLeft_Parameter = new FxDriver() { ParameterID = 10, ModuleID = id };
            OutputDelayRight_Parameter = new FxDriver() { ParameterID = 15, ModuleID = id };
            OutputFinalGainLeft_Parameter = new FxDriver() { ParameterID = 4, ModuleID = id };
            OutputFinalGainRight_Parameter = new FxDriver() { ParameterID = 7, ModuleID = id };
            OutputFinalPhaseLeft_Parameter = new FxDriver() { ParameterID = 5, ModuleID = id };
            OutputFinalPhaseRight_Parameter = new FxDriver() { ParameterID = 8, ModuleID = id };
            OutputFinalClipLeft_Parameter = new FxDriver() { ParameterID = 6, ModuleID = id };
            OutputFinalClipRight_Parameter = new FxDriver() { ParameterID = 9, ModuleID = id };
        }
       
        //-------------------------------------------------------------------
        private float AdjustforOffGain(float Value)
        {
            // A value strictly below the cutoff becomes Min_DSP_dBs, and a value equal to the
            // cutoff passes unchanged. For example, a mix of -6 plus a wet of -3 gives -9, which
            // is sent as it is unless it lies below FaderCutoff_dBs.
            if (Value < DspDriver.FaderCutoff_dBs) Value = DspDriver.Min_DSP_dBs;
            return Value;
        }
        //-------------------------------------------------------------------
        private void CalculateFinalOutputValue()
        {
            // clamp the faders at fully off
            float TempValueDelayLeft = DspDriver.Min_dBs;
            // The mute branches below overwrite these starting values on every path. Only the two
            // cross-feed values keep them.
            float TempValueDelayRight = DspDriver.Min_dBs;
            float TempValueReverbLeft = DspDriver.Min_dBs;
            float TempValueReverbRight = DspDriver.Min_dBs;
            float TempValueModulationLeft = DspDriver.Min_dBs;
            float TempValueModulationRight = DspDriver.Min_dBs;
            float TempValueWetLeft = DspDriver.Min_dBs;
            float TempValueWetRight = DspDriver.Min_dBs;
            float TempValueRightToLeft = DspDriver.Min_dBs;
            float TempValueLeftToRight = DspDriver.Min_dBs;

            // A nonzero mute byte forces the off level. Otherwise the effect mix is offset by
            // WetValue from the wet/dry balance, and adding in dB multiplies the gains: a mix of
            // -6 plus a wet of -3 sends -9.
            if (DelayMute == 0)
            {
                TempValueDelayLeft = DelayMixValueLeft + WetValue;
                TempValueDelayRight = DelayMixValueRight + WetValue;
            }
            else
            {
                TempValueDelayLeft = DspDriver.Min_dBs;
                TempValueDelayRight = DspDriver.Min_dBs;
            }
            if (ReverbMute == 0)
            {
                TempValueReverbLeft = ReverbMixValueLeft + WetValue;
                TempValueReverbRight = ReverbMixValueRight + WetValue;
            }
            else
            {
                TempValueReverbLeft = DspDriver.Min_dBs;
                TempValueReverbRight = DspDriver.Min_dBs;
            }

            if (ModulationMute == 0)
            {
                TempValueModulationLeft = ModulationMixValueLeft + WetValue;
                TempValueModulationRight = ModulationMixValueRight + WetValue;
            }
            else
            {
                TempValueModulationLeft = DspDriver.Min_dBs;
                TempValueModulationRight = DspDriver.Min_dBs;
            }

            // The WetLeft/WetRight parameters take the DryValue side of the balance, while the
            // three effect mixes above take WetValue.
            TempValueWetLeft = WetMixValueLeft + DryValue;
            TempValueWetRight = WetMixValueRight + DryValue;


            // All ten values are stored on their drivers before any is sent. As a result, each
            // call resends every mix, even when only one level or mute has changed.
            WetLeft_Parameter.RealValue = AdjustforOffGain(TempValueWetLeft);
            WetRight_Parameter.RealValue = AdjustforOffGain(TempValueWetRight);
            DelayMixLeft_Parameter.RealValue = AdjustforOffGain(TempValueDelayLeft);
            DelayMixRight_Parameter.RealValue = AdjustforOffGain(TempValueDelayRight);
            ReverbMixLeft_Parameter.RealValue = AdjustforOffGain(TempValueReverbLeft);
            ReverbMixRight_Parameter.RealValue = AdjustforOffGain(TempValueReverbRight);
            ModulationMixLeft_Parameter.RealValue = AdjustforOffGain(TempValueModulationLeft);
            ModulationMixRight_Parameter.RealValue = AdjustforOffGain(TempValueModulationRight);

            // No method in this class changes these two cross-feeds, so they are always sent from
            // Min_dBs.
            RightToMixLeft_Parameter.RealValue = AdjustforOffGain(TempValueRightToLeft);
            LeftToMixRight_Parameter.RealValue = AdjustforOffGain(TempValueLeftToRight);

            // Sending comes last. If it ran above the RealValue writes, the previous values would
            // go out instead.
            UpdateMainFXOutputData();
        }
        //-------------------------------------------------------------------
        public void AdjustMainOutputPan(float value)
        {            
            // Maps a pan of -45 to 45 onto a table index of 0 to 180 by adding 45 and doubling.
            // For example, 0 gives 90 (centre), -45 gives 0, and 10.3 gives 110.6, which the int
            // cast truncates to 110.
            float tempvalue =value + 45.0f;
            tempvalue *= 2;
            // The index is stored even while muted, and AdjustMainOutputlevel reads it the next
            // time the level is sent.
            PanValueCurrent = (int)tempvalue;
            // While muted the pan is only stored, because sending the level now would overwrite
            // the muted output gain. It takes effect when the output is unmuted.
            if (FinalMute != 1)
                AdjustMainOutputlevel(FinalGain);
        }
        //-------------------------------------------------------------------
        public void AdjustInputGains(float Left_in, float Right_in)
        {
            // Input gains are sent as they are given, with no cutoff, pan or mute handling.
            InputLeft = Left_in;
            InputRight = Right_in;
            InputLeft_Parameter.RealValue = InputLeft;
            InputRight_Parameter.RealValue = InputRight;
            InputLeft_Parameter.UpdateSmFx();
            InputRight_Parameter.UpdateSmFx();
        }
        //-------------------------------------------------------------------
        private void UpdateMainFXOutputData()
        {
            // Sends the ten values that CalculateFinalOutputValue has just stored. That method is
            // the only caller.
            WetLeft_Parameter.UpdateSmFx();
            WetRight_Parameter.UpdateSmFx();
            DelayMixLeft_Parameter.UpdateSmFx();
            DelayMixRight_Parameter.UpdateSmFx();
            ReverbMixLeft_Parameter.UpdateSmFx();
            ReverbMixRight_Parameter.UpdateSmFx();
            ModulationMixLeft_Parameter.UpdateSmFx();
            ModulationMixRight_Parameter.UpdateSmFx();
            RightToMixLeft_Parameter.UpdateSmFx();
            LeftToMixRight_Parameter.UpdateSmFx();
        }
        //-------------------------------------------------------------------
        public void MainOutputMute(ushort value)
        {
            // Only the value 1 mutes. Any other value, such as 2, takes the unmute branch.
            if (value == 1) // MUTE
            {
                FinalMute = 1;
                // Muting writes the off level straight to both final gain parameters and leaves
                // FinalGain untouched, so unmuting can restore the stored level.
                OutputFinalGainLeft_Parameter.RealValue = DspDriver.Min_DSP_dBs;
                OutputFinalGainRight_Parameter.RealValue = DspDriver.Min_DSP_dBs;
                OutputFinalGainLeft_Parameter.UpdateSmFx();
                OutputFinalGainRight_Parameter.UpdateSmFx();
            }
            else
            {
                FinalMute = 0;
                // The stored level goes out again with the current pan, as a pan change sends it.
                AdjustMainOutputlevel(FinalGain);
            }
        }
        //-------------------------------------------------------------------
        public void AdjustMainOutputlevel(float value)
        {
            // These defaults are always replaced by the table lookups before anything is sent.
            float tempLeftpan = DspDriver.Zero_dBs;
            float tempRightpan = DspDriver.Zero_dBs;
            // FinalGain is stored before the mute check, so a level set while muted is kept and
            // goes out when MainOutputMute unmutes.
            FinalGain = value;
            if (FinalMute != 0)
                return;
            // Here a value equal to the cutoff is also forced off, whereas AdjustforOffGain lets
            // an equal value pass.
            if (value <= DspDriver.FaderCutoff_dBs)
                value = DspDriver.Min_DSP_dBs;
            // Left reads the table at the pan index and right at its mirror, 180 - index, so at
            // centre (90) both read the same entry. Both subtract 4.5, and AdjustforOffGain then
            // catches a sum that the pan offset pushes below the cutoff.
            tempLeftpan = DspDriver.LcrTable[100, PanValueCurrent].LR_Value - 4.5f;
            // Worked example: a pan index of 110 reads entry 110 for the left side and entry 70
            // for the right side.
            tempRightpan = DspDriver.LcrTable[100, 180 - PanValueCurrent].LR_Value - 4.5f;

            // The pan offset is added in dB to the level on each side. For example, a level of -10
            // at centre sends -10 plus the same table offset on both sides.
            OutputFinalGainLeft_Parameter.RealValue = AdjustforOffGain(value + tempLeftpan);
            OutputFinalGainRight_Parameter.RealValue = AdjustforOffGain(value + tempRightpan);
            OutputFinalGainLeft_Parameter.UpdateSmFx();
            OutputFinalGainRight_Parameter.UpdateSmFx();
        }
        //-------------------------------------------------------------------
        public void AdjustMainWetLevel(float value)
        {
            // Uses the same -45 to 45 onto 0 to 180 mapping as the pan. For example, -45 reads
            // entry 0 for the dry side and entry 180 for the wet side, and 45 reads them the other
            // way round.
            int lr_pan = (int)((value +45.0f) * 2.0f);
            DryValue = DspDriver.LcrTable[100, lr_pan].LR_Value - 4.5f;
            WetValue = DspDriver.LcrTable[100, 180 - lr_pan].LR_Value - 4.5f;

            // Both halves must be set before the recompute, because CalculateFinalOutputValue
            // reads WetValue for the three effect mixes and DryValue for the wet parameters.
            CalculateFinalOutputValue();
        }
        //-------------------------------------------------------------------
        public void AdjustReverbMixLevel(float value)
        {
            // One value drives both sides. The recompute then adds WetValue and applies the reverb
            // mute before sending.
            ReverbMixValueLeft = value;
            ReverbMixValueRight = value;
            CalculateFinalOutputValue();
        }
        //-------------------------------------------------------------------
        public void AdjustdelayMixLevel(float value)
        {
            // Same pattern as the reverb level: store on both sides, then recompute and resend all
            // ten mix parameters.
            DelayMixValueLeft = value;
            DelayMixValueRight = value;

            CalculateFinalOutputValue();
        }
        //-------------------------------------------------------------------
        public void AdjustModulaionMixLevel(float value)
        {
            ModulationMixValueLeft = value;
            ModulationMixValueRight = value;

            CalculateFinalOutputValue();
        }
        //-------------------------------------------------------------------
        public void AdjustReverbMixMute(byte Mute)
        {
            // Any nonzero byte mutes. The stored mix level is kept, so clearing the mute
            // recomputes from the old level.
            ReverbMute = Mute;
            CalculateFinalOutputValue();
        }
        //-------------------------------------------------------------------
        public void AdjustDelayMixMute(byte Mute)
        {
            DelayMute = Mute;
            CalculateFinalOutputValue();
        }
        //-------------------------------------------------------------------
        public void AdjustModulationMixMute(byte Mute)
        {
            ModulationMute = Mute;
            CalculateFinalOutputValue();
        }
        //-------------------------------------------------------------------
        public void setLeftMainInReverb(float value)
        {
            // Main-input routing values pass through the cutoff, while the from-effect setters
            // below store the value unchanged. Nothing is sent until OutputUnitConfiguration runs.
            LeftMainInReverb.RealValue = AdjustforOffGain(value);
        }
        //-------------------------------------------------------------------
        public void setRightMainInReverb(float value)
        {
            RightMainInReverb.RealValue = AdjustforOffGain(value);
        }
        //-------------------------------------------------------------------
        public void setLeftModulationToReverb(float value)
        {
            // Stored without the cutoff check, so the value reaches the DSP as given when
            // OutputUnitConfiguration runs.
            LeftReverbFromModulation.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setRightModulationToReverb(float value)
        {
            RightReverbFromModulation.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setLeftDelayToReverb(float value)
        {
            LeftReverbFromDelay.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setRightDelayToReverb(float value)
        {
            RightReverbFromDelay.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setLeftMainInModulation(float value)
        {
            // Like the reverb main-input setters, both modulation main-input setters apply the
            // cutoff before storing.
            LeftMainInModulation.RealValue = AdjustforOffGain(value);
        }
        //-------------------------------------------------------------------
        public void setRightMainInModulation(float value)
        {
            RightMainInModulation.RealValue = AdjustforOffGain(value);
        }
        //-------------------------------------------------------------------
        public void setLeftReverbToModulation(float value)
        {
            LeftModulationFromReverb.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setRightReverbToModulation(float value)
        {
            RightModulationFromReverb.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setLeftDelayToModulation(float value)
        {
            LeftModulationFromDelay.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setRightDelayToModulation(float value)
        {
            RightModulationFromDelay.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setLeftMainInDelay(float value)
        {
            // The delay main-input pair also applies the cutoff, while the four delay from-effect
            // setters below store their values as they are.
            LeftMainInDelay.RealValue = AdjustforOffGain(value);
        }
        //-------------------------------------------------------------------
        public void setRightMainInDelay(float value)
        {
            RightMainInDelay.RealValue = AdjustforOffGain(value); ;
        }
        //-------------------------------------------------------------------
        public void setLeftReverbToDelay(float value)
        {
            LeftDelayFromReverb.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setRightReverbToDelay(float value)
        {
            RightDelayFromReverb.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setLeftModulationToDelay(float value)
        {
            LeftDelayFromModulation.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void setRightModulationToDelay(float value)
        {
            RightDelayFromModulation.RealValue = value;
        }
        //-------------------------------------------------------------------
        public void OutputUnitConfiguration()
        {
            // Sends all eighteen routing parameters in reverb, modulation, delay order, with main
            // input first in each group. Call it after the set routing methods, because those only
            // store values and a later setter change stays local until this runs again.
            LeftMainInReverb.UpdateSmFx();
            RightMainInReverb.UpdateSmFx();
            LeftReverbFromModulation.UpdateSmFx();
            RightReverbFromModulation.UpdateSmFx();
            LeftReverbFromDelay.UpdateSmFx();
            RightReverbFromDelay.UpdateSmFx();

            LeftMainInModulation.UpdateSmFx();
            RightMainInModulation.UpdateSmFx();
            LeftModulationFromReverb.UpdateSmFx();
            RightModulationFromReverb.UpdateSmFx();
            LeftModulationFromDelay.UpdateSmFx();
            RightModulationFromDelay.UpdateSmFx();

            LeftMainInDelay.UpdateSmFx();
            RightMainInDelay.UpdateSmFx();
            LeftDelayFromReverb.UpdateSmFx();
            RightDelayFromReverb.UpdateSmFx();
            LeftDelayFromModulation.UpdateSmFx();
            RightDelayFromModulation.UpdateSmFx();
        }
    }
}
