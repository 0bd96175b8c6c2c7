/*
 * Drives one effects output unit: each field is an FxDriver that SetModuleID ties to a parameter
 * number in one module, and UpdateSmFx sends its RealValue. SetModuleID must run first, because
 * every FxDriver field is null until then. The mix, wet-position and mute setters store their
 * input and call CalculateFinalOutputValue, which rebuilds and sends all mix gains from stored
 * state. Output level, pan and output mute share FinalGain, PanValueCurrent and FinalMute to
 * resend the output gain. The routing setters only store values until OutputUnitConfiguration
 * sends them together.
 */
using System;
using System.Linq;

namespace TalmeLin
{
    class FxUnitDriver
    {
        /// <summary>
        /// The trailing numbers match the ParameterID each field gets in SetModuleID; for the
        /// output unit fields below, it is the number after the equals sign.
        /// </summary>
        private FxDriver InputLeft_Parameter; // index 0
private FxDriver InputRight_Parameter; // index 2
private FxDriver WetLeft_Parameter; // 14
private FxDriver WetRight_Parameter; // 19
private FxDriver DelayMixLeft_Parameter; // 13
private FxDriver DelayMixRight_Parameter; // 18
private FxDriver ReverbMixLeft_Parameter; // 11
private FxDriver ReverbMixRight_Parameter; // 16
private FxDriver ModulationMixLeft_Parameter; // 12
private FxDriver ModulationMixRight_Parameter; // 17
private FxDriver RightToMixLeft_Parameter; // 254
private FxDriver LeftToMixRight_Parameter; // 255
private FxDriver OutputDelayLeft_Parameter; // 10
private FxDriver OutputDelayRight_Parameter; // 15
private FxDriver OutputFinalGainLeft_Parameter; // 4
private FxDriver OutputFinalGainRight_Parameter; // 7
private FxDriver OutputFinalPhaseLeft_Parameter; // 5
private FxDriver OutputFinalPhaseRight_Parameter; // 8
private FxDriver OutputFinalClipLeft_Parameter; // 6
private FxDriver OutputFinalClipRight_Parameter; // 9
// Parameters associated with the new FX Output Unit
// New FX Output Unit
private FxDriver LeftMainInReverb; // DSP10 27 = 20
private FxDriver RightMainInReverb; // DSP10 28 = 21
private FxDriver LeftReverbFromModulation; // DSP10 29 = 22
private FxDriver RightReverbFromModulation; // DSP10 30 = 23
private FxDriver LeftReverbFromDelay; // DSP10 31 = 24
private FxDriver RightReverbFromDelay; // DSP10 32 = 25
private FxDriver LeftMainInModulation; // DSP10 49 = 32
private FxDriver RightMainInModulation; // DSP10 50 = 33
private FxDriver LeftModulationFromReverb; // DSP10 51 = 34
private FxDriver RightModulationFromReverb; // DSP10 52 =35
private FxDriver LeftModulationFromDelay; // DSP10 53 = 36
private FxDriver RightModulationFromDelay; // DSP10 54 = 37
private FxDriver LeftMainInDelay; // DSP10 57 = 88
private FxDriver RightMainInDelay; // DSP10 58 = 89
private FxDriver LeftDelayFromReverb; // DSP10 59 = 90
private FxDriver RightDelayFromReverb; // DSP10 60 = 91
private FxDriver LeftDelayFromModulation; // DSP10 61 = 92
private FxDriver RightDelayFromModulation; // DSP10 62 = 93

        /// <summary>
        /// Starts at Min_dBs, so a pan change or unmute before any level is set sends Min_dBs plus
        /// the pan gain, put through the cutoff checks.
        /// </summary>
        private float FinalGain = DspDriver.Min_dBs;

        /// <summary>
        /// Only MainOutputMute assigns it, to 0 or 1. AdjustMainOutputlevel returns early on any
        /// non-zero value, and AdjustMainOutputPan skips the resend on 1.
        /// </summary>
        private byte FinalMute = 0;

        /// <summary>
        /// The left and right copies of each mix level are always given the same value by the
        /// Adjust...MixLevel methods.
        /// </summary>
        private float DelayMixValueLeft = DspDriver.Min_dBs;

        private float DelayMixValueRight = DspDriver.Min_dBs;

        private float ReverbMixValueLeft = DspDriver.Min_dBs;

        private float ReverbMixValueRight = DspDriver.Min_dBs;

        private float ModulationMixValueLeft = DspDriver.Min_dBs;

        private float ModulationMixValueRight = DspDriver.Min_dBs;

        /// <summary>
        /// No method of this class assigns WetMixValueLeft or WetMixValueRight, so the wet master
        /// gains change only through DryValue.
        /// </summary>
        private float WetMixValueLeft = DspDriver.Zero_dBs;

        private float WetMixValueRight = DspDriver.Zero_dBs;

        /// <summary>
        /// DryValue and WetValue come from the table lookup in AdjustMainWetLevel. WetValue is
        /// added to each effect mix, and DryValue to the wet master gains.
        /// </summary>
        private float DryValue = DspDriver.Min_dBs;

        private float WetValue = DspDriver.Zero_dBs;

        private float InputLeft = DspDriver.Zero_dBs;

        private float InputRight = DspDriver.Zero_dBs;

        /// <summary>
        /// For the three effect mutes, 0 means unmuted and any other value mutes.
        /// </summary>
        private byte DelayMute = 0;

        private byte ReverbMute = 0;

        private byte ModulationMute = 0;

        /// <summary>
        /// 90 is the centre of the 0 to 180 index range, the index that an input of 0 produces in
        /// AdjustMainOutputPan.
        /// </summary>
        private int PanValueCurrent = 90;

        private const float MsToSamples = 96.15385f;
        /// <summary>
        /// Creates a fresh FxDriver for every parameter, so calling it again discards values
        /// already set, including routing values not yet sent. All parameters share one module id.
        /// The mix, cross-feed and routing parameters get GAIN_TYPE_MASTER; the input and output
        /// ones keep FxDriver's default gain type.
        /// </summary>
        public void SetModuleID(uint id)
        {
            // Set up delay/gain parameters
            // Control parameters
            InputLeft_Parameter = new FxDriver()     // 0, q8, special case
            {
                ParameterID = 0,
                ModuleID = id,

            };

            InputRight_Parameter = new FxDriver()    // 1, q8 
                {
                    ParameterID = 2,
                    ModuleID = id,
                };

            WetLeft_Parameter = new FxDriver() // 20, dB
            {
                ParameterID = 14,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER

            };

            WetRight_Parameter = new FxDriver()	// 20, dB
                {
                    ParameterID = 19,
                    ModuleID = id,
                    DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
                };

            DelayMixLeft_Parameter = new FxDriver() // 20, dB
            {
                ParameterID = 13,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            DelayMixRight_Parameter = new FxDriver() // 20, dB
                {
                    ParameterID = 18,
                    ModuleID = id,
                    DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
                };

            ReverbMixLeft_Parameter = new FxDriver() // 20, dB
            {
                ParameterID = 11,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            ReverbMixRight_Parameter = new FxDriver() // 20, dB
                {
                    ParameterID = 16,
                    ModuleID = id,
                    DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
                };

            ModulationMixLeft_Parameter = new FxDriver() // 20, dB
            {
                ParameterID = 12,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            ModulationMixRight_Parameter = new FxDriver() // 20, dB
                {
                    ParameterID = 17,
                    ModuleID = id,
                    DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
                };

            RightToMixLeft_Parameter = new FxDriver()
            {
                ParameterID = 254,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftToMixRight_Parameter = new FxDriver()
            {
                ParameterID = 255,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            // New FX Output Unit
            LeftMainInReverb= new FxDriver() // DSP10 27 modifier 32
            {
                ParameterID = 20,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightMainInReverb = new FxDriver() // DSP10 28 modifier 33
            {
                ParameterID = 21,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftReverbFromModulation = new FxDriver() // DSP10 29 modifier 34
            {
                ParameterID = 22,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightReverbFromModulation= new FxDriver() // DSP10 30 modifier 35
            {
                ParameterID = 23,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftReverbFromDelay= new FxDriver() // DSP10 31 modifier 36
            {
                ParameterID = 24,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightReverbFromDelay = new FxDriver() //  DSP10 32 modifier 37
            {
                ParameterID = 25,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftMainInModulation = new FxDriver() // DSP10 49 modifier 56
            {
                ParameterID = 32,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightMainInModulation = new FxDriver() // DSP10 50 modifier 57
            {
                ParameterID = 33,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftModulationFromReverb = new FxDriver() // DSP10 51 modifier 58
            {
                ParameterID = 34,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightModulationFromReverb = new FxDriver() // DSP10 52 modifier 59
            {
                ParameterID = 35,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftModulationFromDelay = new FxDriver() // DSP10 53 modifier 60
            {
                ParameterID = 36,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightModulationFromDelay = new FxDriver() // DSP10 54 modifier 61
            {
                ParameterID = 37,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftMainInDelay = new FxDriver() // DSP10 57 modifier 88
            {
                ParameterID = 88,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightMainInDelay = new FxDriver() // DSP10 58 modifier 89
            {
                ParameterID = 89,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftDelayFromReverb = new FxDriver() // DSP10 59 modifier 90
            {
                ParameterID = 90,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightDelayFromReverb = new FxDriver() // DSP10 60 modifier 91
            {
                ParameterID = 91,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            LeftDelayFromModulation = new FxDriver() // DSP10 61 modifier 92
            {
                ParameterID = 92,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            RightDelayFromModulation = new FxDriver() // DSP10 62 modifier 93
            {
                ParameterID = 93,
                ModuleID = id,
                DspGainType = FxDriver.GainTypes.GAIN_TYPE_MASTER
            };

            OutputDelayLeft_Parameter = new FxDriver() // 10 ms
            {
                ParameterID = 10,
                ModuleID = id,

            };

            OutputDelayRight_Parameter = new FxDriver() // 10 ms
                {
                    ParameterID = 15,
                    ModuleID = id,

                };

            OutputFinalGainLeft_Parameter = new FxDriver() // 40 dB
            {
                ParameterID = 4,
                ModuleID = id,
            };

            OutputFinalGainRight_Parameter = new FxDriver() // 40 dB
                {
                    ParameterID = 7,
                    ModuleID = id,
                };

            OutputFinalPhaseLeft_Parameter = new FxDriver()  // Left to Left Phase change
            {
                ParameterID = 5,
                ModuleID = id,

            };

            OutputFinalPhaseRight_Parameter = new FxDriver() // Phase change
                {
                    ParameterID = 8,
                    ModuleID = id,

                };

            OutputFinalClipLeft_Parameter = new FxDriver() // +/- 4095
            {
                ParameterID = 6,
                ModuleID = id,
            };

            OutputFinalClipRight_Parameter = new FxDriver() // +/- 4095
                {
                    ParameterID = 9,
                    ModuleID = id,
                };
        }



        //May 2010 change: 
        // setting to "Adjust for off Gain"
        // 
        private float AdjustforOffGain(float Value)
        {
            // Values below FaderCutoff_dBs are replaced by Min_DSP_dBs; a value equal to the
            // cutoff, or above it, passes through unchanged.
            if (Value < DspDriver.FaderCutoff_dBs)
                Value = DspDriver.Min_DSP_dBs;

            return Value;
        }

        /// <summary>
        /// Every call recomputes all ten mix gains from stored fields, so the order of the setter
        /// calls does not matter and the last stored state wins.
        /// </summary>
        private void CalculateFinalOutputValue()
        {
            // May 2010 
            float DelayMixNewLeft = DspDriver.Min_dBs;
            float DelayMixNewRight = DspDriver.Min_dBs;

            float ReverbMixNewLeft = DspDriver.Min_dBs;
            float ReverbMixNewRight = DspDriver.Min_dBs;

            float ModulationMixNewLeft = DspDriver.Min_dBs;
            float ModulationMixNewRight = DspDriver.Min_dBs;

            float WetMixNewLeft = DspDriver.Min_dBs;
            float WetMixNewRight = DspDriver.Min_dBs;

            float OutputDampingLeft = DspDriver.Min_dBs;
            float OutputDampingRight = DspDriver.Min_dBs;

            // Example: with DelayMixValueLeft at -10 and WetValue at -4.5, the left delay mix
            // becomes -14.5 before the cutoff check. A muted effect gets Min_dBs on both sides,
            // while its stored levels are kept for the next unmute.
            if (DelayMute == 0)
            {
                DelayMixNewLeft = DelayMixValueLeft + WetValue;
                DelayMixNewRight = DelayMixValueRight + WetValue;
            }
            else
            {
                DelayMixNewLeft = DspDriver.Min_dBs;
                DelayMixNewRight = DspDriver.Min_dBs;
            }

            if (ReverbMute == 0)
            {
                ReverbMixNewLeft = ReverbMixValueLeft + WetValue;
                ReverbMixNewRight = ReverbMixValueRight + WetValue;
            }
            else
            {
                ReverbMixNewLeft = DspDriver.Min_dBs;
                ReverbMixNewRight = DspDriver.Min_dBs;
            }

            if (ModulationMute == 0)
            {
                ModulationMixNewLeft = ModulationMixValueLeft + WetValue;
                ModulationMixNewRight = ModulationMixValueRight + WetValue;
            }
            else
            {
                ModulationMixNewLeft = DspDriver.Min_dBs;
                ModulationMixNewRight = DspDriver.Min_dBs;
            }


            // Unlike the effect mixes, the wet master has no mute and adds DryValue.
            WetMixNewLeft = WetMixValueLeft + DryValue;
            WetMixNewRight = WetMixValueRight + DryValue;


            WetLeft_Parameter.RealValue =  AdjustforOffGain(WetMixNewLeft);                 
            WetRight_Parameter.RealValue = AdjustforOffGain(WetMixNewRight);                 

            DelayMixLeft_Parameter.RealValue = AdjustforOffGain(DelayMixNewLeft);                 
            DelayMixRight_Parameter.RealValue = AdjustforOffGain(DelayMixNewRight);              

            ReverbMixLeft_Parameter.RealValue = AdjustforOffGain(ReverbMixNewLeft);              
            ReverbMixRight_Parameter.RealValue = AdjustforOffGain(ReverbMixNewRight);                

            ModulationMixLeft_Parameter.RealValue = AdjustforOffGain(ModulationMixNewLeft);               
            ModulationMixRight_Parameter.RealValue = AdjustforOffGain(ModulationMixNewRight);                

            // OutputDampingLeft and OutputDampingRight are never changed, so the two cross-feed
            // parameters always receive AdjustforOffGain(Min_dBs).
            RightToMixLeft_Parameter.RealValue = AdjustforOffGain(OutputDampingLeft);
            LeftToMixRight_Parameter.RealValue = AdjustforOffGain(OutputDampingRight);

            // Sending is part of every recalculation, so each mix, wet-position or mute change
            // reaches the DSP at once.
            UpdateMainFXOutputData();
        }

        /// <summary>
        /// Maps a position to an index with (value + 45) * 2, so -45 gives 0, 0 gives 90 and 45
        /// gives 180. The cast truncates, e.g. 10.3 gives 110.6 and then 110. Inputs outside
        /// -45..45 yield indices outside 0..180 for the LcrTable lookups.
        /// </summary>
        public void AdjustMainOutputPan(float value)
        {
            float pan = value;
            pan = pan + 45;
            pan = pan * 2;
            PanValueCurrent = (int)pan;

            // While muted only the pan position is stored; unmuting through MainOutputMute resends
            // FinalGain with this pan applied.
            if (FinalMute != 1)
            {
                // Resending the stored level recomputes both output gains with the new
                // PanValueCurrent.
                AdjustMainOutputlevel(FinalGain);
            }
        }

        /// <summary>
        /// Input gains are stored and sent as given, without the cutoff snapping used for the other
        /// gains.
        /// </summary>
        public void AdjustInputGains(float Left_in, float Right_in)
        {
            InputLeft = Left_in;
            InputRight = Right_in;
            InputLeft_Parameter.RealValue = InputLeft;
            InputRight_Parameter.RealValue = InputRight;
            InputLeft_Parameter.UpdateSmFx();
            InputRight_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// Sends the ten mix parameters in the order wet, delay, reverb, modulation, cross-feed;
        /// their RealValues must already be set, as CalculateFinalOutputValue does.
        /// </summary>
        private void UpdateMainFXOutputData()
        {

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

        /// <summary>
        /// Only 1 mutes; any other value unmutes and resends FinalGain with the current pan applied.
        /// </summary>
        public void MainOutputMute(ushort value)
        {
            // Muting sends Min_DSP_dBs on both sides but keeps FinalGain, so the level can be
            // restored later.
            if (value == 1)
            {
                FinalMute = 1;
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

        /// <summary>
        /// Stores the unclamped level so later pan and unmute calls reuse the user's value, then,
        /// unless muted, sends it plus the pan law from LcrTable row 100.
        /// </summary>
        public void AdjustMainOutputlevel(float value)
        {
            float OutLeft_gain = DspDriver.Zero_dBs;
            float OutRight_gain = DspDriver.Zero_dBs;

            // FinalGain is stored before the mute check, so a level set while muted is applied at
            // unmute.
            FinalGain = value;
            if (FinalMute != 0)
                return;
            // The cutoff test here uses <=, so a level exactly at FaderCutoff_dBs is snapped,
            // unlike in AdjustforOffGain.
            if (value <= DspDriver.FaderCutoff_dBs)
                value = DspDriver.Min_DSP_dBs;
                       
            // Pan
            OutLeft_gain = DspDriver.LcrTable[100, PanValueCurrent].LR_Value - 4.5f;
            // Both sides read row 100 of LcrTable at mirrored columns. At index 90 both read
            // column 90 and get equal gains; at index 0 the left reads column 0 and the right
            // column 180. Each side is then lowered by 4.5 dB.
            OutRight_gain = DspDriver.LcrTable[100, (180 - PanValueCurrent)].LR_Value - 4.5f;  

            // Add user gain and pan
            OutputFinalGainLeft_Parameter.RealValue = AdjustforOffGain(value + OutLeft_gain);                    
            // The sum of level and pan gain is checked against the cutoff again, so a low pan gain
            // can push a side down to Min_DSP_dBs.
            OutputFinalGainRight_Parameter.RealValue = AdjustforOffGain(value + OutRight_gain);                  

            OutputFinalGainLeft_Parameter.UpdateSmFx();
            OutputFinalGainRight_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// Uses the same -45..45 to 0..180 mapping as the pan, but as a crossfade between DryValue
        /// and WetValue. For example, -45 gives index 0, so DryValue reads column 0 and WetValue
        /// reads column 180. The index is not kept in PanValueCurrent.
        /// </summary>
        public void AdjustMainWetLevel(float value)
        {
            // Figure out x/y pan position
            float pan = value;
            pan = pan + 45;
            pan = pan * 2;
            int PanValue = (int)pan;

            // Both lookups subtract 4.5 dB like the output pan, so at index 90 DryValue equals
            // WetValue.
            DryValue = DspDriver.LcrTable[100, PanValue].LR_Value-4.5f;
            WetValue = DspDriver.LcrTable[100, (180 - PanValue)].LR_Value-4.5f;

            CalculateFinalOutputValue();
            
        }

        /// <summary>
        /// Sets the same level on both sides, then resends every mix gain, not just the reverb
        /// ones.
        /// </summary>
        public void AdjustReverbMixLevel(float value)
        {
            ReverbMixValueLeft = value;
            ReverbMixValueRight = value;

            CalculateFinalOutputValue();
        }
        /// <summary>
        /// Same pattern as the reverb level: both sides get the value and all mix gains are resent.
        /// </summary>
        public void AdjustdelayMixLevel(float value)
        {
            DelayMixValueLeft = value;
            DelayMixValueRight = value;

            CalculateFinalOutputValue();
        }
        public void AdjustModulaionMixLevel(float value)
        {
            ModulationMixValueLeft = value;
            ModulationMixValueRight = value;

            CalculateFinalOutputValue();
        }

        /// <summary>
        /// Each mute change resends all mix gains, not just those of the muted effect.
        /// </summary>
        public void AdjustReverbMixMute(Byte Mute)
        {
            ReverbMute = Mute;
            CalculateFinalOutputValue();
        }

        public void AdjustDelayMixMute(Byte Mute)
        {
            DelayMute = Mute;
            CalculateFinalOutputValue();
        }

        public void AdjustModulationMixMute(Byte Mute)
        {
            ModulationMute = Mute;
            CalculateFinalOutputValue();
        }

        /***********************************************
         * Code for new output unit from here on in
         ***********************************************/
        public void setLeftMainInReverb(float value)
        {
            // The routing setters only set RealValue; nothing reaches the DSP until
            // OutputUnitConfiguration. Main-input routes like this one pass through
            // AdjustforOffGain.
            LeftMainInReverb.RealValue = AdjustforOffGain(value);
        }

        public void setRightMainInReverb(float value)
        {
            RightMainInReverb.RealValue = AdjustforOffGain(value);
        }

        /// <summary>
        /// Routes between effects store the value as given, so values below FaderCutoff_dBs are not
        /// snapped to Min_DSP_dBs.
        /// </summary>
        public void setLeftModulationToReverb(float value)
        {
            LeftReverbFromModulation.RealValue = value;
        }

        public void setRightModulationToReverb(float value)
        {
            RightReverbFromModulation.RealValue = value;
        }

        public void setLeftDelayToReverb(float value)
        {
            LeftReverbFromDelay.RealValue = value;
        }
        public void setRightDelayToReverb(float value)
        {
            RightReverbFromDelay.RealValue = value;
        }

        public void setLeftMainInModulation(float value)
        {
            LeftMainInModulation.RealValue = AdjustforOffGain(value);
        }

        public void setRightMainInModulation(float value)
        {
            RightMainInModulation.RealValue = AdjustforOffGain(value);
        }

        /// <summary>
        /// A value set here overwrites any earlier one for that route, so only the last value
        /// before OutputUnitConfiguration is sent.
        /// </summary>
        public void setLeftReverbToModulation(float value)
        {
            LeftModulationFromReverb.RealValue = value;
        }

        public void setRightReverbToModulation(float value)
        {
            RightModulationFromReverb.RealValue = value;
        }

        public void setLeftDelayToModulation(float value)
        {
            LeftModulationFromDelay.RealValue = value;
        }
        public void setRightDelayToModulation(float value)
        {
            RightModulationFromDelay.RealValue = value;
        }

        public void setLeftMainInDelay(float value)
        {
            LeftMainInDelay.RealValue = AdjustforOffGain(value);
        }

        public void setRightMainInDelay(float value)
        {
            RightMainInDelay.RealValue = AdjustforOffGain(value);
        }

        public void setLeftReverbToDelay(float value)
        {
            LeftDelayFromReverb.RealValue = value;
        }

        public void setRightReverbToDelay(float value)
        {
            RightDelayFromReverb.RealValue = value;
        }

        public void setLeftModulationToDelay(float value)
        {
            LeftDelayFromModulation.RealValue = value;
        }
        public void setRightModulationToDelay(float value)
        {
            RightDelayFromModulation.RealValue = value;
        }

        /// <summary>
        /// Sends all eighteen routing parameters in a fixed order, each with its stored RealValue.
        /// Call it after SetModuleID and after the set methods.
        /// </summary>
        public void OutputUnitConfiguration()
        {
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
