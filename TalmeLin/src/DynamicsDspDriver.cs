/*
 * Translates control values for an EQ, a compressor and a gate into writes on separate DspDriver
 * objects, one per DSP parameter. Each driver gets a parameter ID in the constructor and a shared
 * module ID through SetModuleID. Every setter stores a value in a driver's RealValue and then
 * calls UpdateSmDsp, sometimes after reshaping it first: an offset threshold, a negated depth or
 * an inverted vintage switch. The EQ exposes one gain and one frequency, which go to a single band
 * (bell, high shelf or low shelf) chosen by two flags, while the other bands are held at
 * DspDriver.Zero_dBs. Gain and frequency changes made while the EQ is off are only remembered, and
 * are pushed when EqIn switches it on.
 */
using Galritra;

namespace TalmeLin
{
    public class DynamicsDspDriver
    {
        /// <summary>
        /// Band selection flags. Bell wins over HighShelf, and HighShelf only chooses between the
        /// two shelves when Bell is false. Both start true, so the bell gets the gain until
        /// EqShelfChange clears Bell.
        /// </summary>
        bool Bell = true;
        bool HighShelf = true;
        /// <summary>
        /// Last requested EQ gain and frequency, kept so they can be reapplied to whichever band is
        /// active. Gain starts at 0 and frequency at 80 until a setter runs.
        /// </summary>
        private float Current_Gain;
        private float Current_Freq = 80;
        /// <summary>
        /// One driver per DSP parameter; each carries the ParameterID given in the constructor and
        /// the ModuleID from SetModuleID.
        /// </summary>
        private DspDriver ChainEqOnParameter;
        private DspDriver ChainLSfOnParameter;
        private DspDriver ChainLSfSlopeParameter;
        private DspDriver ChainLSfGainParameter;
        private DspDriver ChainLSfFreqParameter;
        private DspDriver ChainHSfOnParameter;
        private DspDriver ChainHSfSlopeParameter;
        private DspDriver ChainHSfGainParameter;
        private DspDriver ChainHSfFreqParameter;
        private DspDriver ChainBellOnParameter;
        private DspDriver ChainBellGainParameter;
        private DspDriver ChainBellFreqParameter;
        private DspDriver ChainBellQParameter;
        private DspDriver CompOnParameter;
        private DspDriver CompRatioParameter;
        private DspDriver CompThresholdParameter;
        private DspDriver CompAttackParameter;
        private DspDriver CompMakeUpGainParameter;
        private DspDriver CompReleaseParameter;
        private DspDriver CompVintageParameter;
        private DspDriver GateThresholdParameter;
        private DspDriver GateOnParameter;
        private DspDriver GateAttackParameter;
        private DspDriver GateDelayParameter;
        private DspDriver GateDepthParameter;
        private DspDriver GateHoldParameter;
        private DspDriver GateReleaseParameter;

        public DynamicsDspDriver()
        {
            // Every driver is created before any ID is set, so no setter meets a null field once
            // the constructor returns.
            ChainEqOnParameter = new DspDriver();
            ChainLSfOnParameter = new DspDriver();
            ChainLSfSlopeParameter = new DspDriver();
            ChainLSfGainParameter = new DspDriver();
            ChainLSfFreqParameter = new DspDriver();
            ChainHSfOnParameter = new DspDriver();
            ChainHSfSlopeParameter = new DspDriver();
            ChainHSfGainParameter = new DspDriver();
            ChainHSfFreqParameter = new DspDriver();
            ChainBellOnParameter = new DspDriver();
            ChainBellGainParameter = new DspDriver();
            ChainBellFreqParameter = new DspDriver();
            ChainBellQParameter = new DspDriver();
            CompOnParameter = new DspDriver();
            CompRatioParameter = new DspDriver();
            CompThresholdParameter = new DspDriver();
            CompAttackParameter = new DspDriver();
            CompMakeUpGainParameter = new DspDriver();
            CompReleaseParameter = new DspDriver();
            CompVintageParameter = new DspDriver();
            GateThresholdParameter = new DspDriver();
            GateDepthParameter = new DspDriver();
            GateHoldParameter = new DspDriver();
            GateReleaseParameter = new DspDriver();
            GateAttackParameter = new DspDriver();
            GateDelayParameter = new DspDriver();
            GateOnParameter = new DspDriver();
            ChainEqOnParameter.ParameterID = 89;
            ChainLSfOnParameter.ParameterID = 94;
            ChainLSfSlopeParameter.ParameterID = 93;
            ChainLSfGainParameter.ParameterID = 92;
            ChainLSfFreqParameter.ParameterID = 91;
            ChainHSfOnParameter.ParameterID = 98;
            ChainHSfSlopeParameter.ParameterID = 97;
            ChainHSfGainParameter.ParameterID = 96;
            ChainHSfFreqParameter.ParameterID = 95;
            ChainBellOnParameter.ParameterID = 103;
            ChainBellGainParameter.ParameterID = 100;
            ChainBellFreqParameter.ParameterID = 99;
            ChainBellQParameter.ParameterID = 101;
            CompOnParameter.ParameterID = 56;
            CompRatioParameter.ParameterID = 50;
            CompThresholdParameter.ParameterID = 48;
            CompAttackParameter.ParameterID = 51;
            CompMakeUpGainParameter.ParameterID = 55;
            CompReleaseParameter.ParameterID = 52;
            CompVintageParameter.ParameterID = 54;
            GateThresholdParameter.ParameterID = 42;
            GateDepthParameter.ParameterID = 43;
            GateHoldParameter.ParameterID = 44;
            GateReleaseParameter.ParameterID = 46;
            GateAttackParameter.ParameterID = 45;
            GateOnParameter.ParameterID = 47;
        }

        /// <summary>
        /// A plain pass-through: the value is stored unchanged and sent at once. The other
        /// compressor and gate setters below follow this shape unless noted.
        /// </summary>
        public void CompAttackChange(float value)
        {
            CompAttackParameter.RealValue = value;
            CompAttackParameter.UpdateSmDsp();
        }
        public void CompOnChange(float value)
        {
            // The value is passed as given, with no 0/1 normalisation as in EqIn, so a fraction
            // reaches the DSP unchanged.
            CompOnParameter.RealValue = value;
            CompOnParameter.UpdateSmDsp();
        }
        public void CompMakeUpGainChange(float value)
        {
            CompMakeUpGainParameter.RealValue = value;
            CompMakeUpGainParameter.UpdateSmDsp();
        }
        public void CompRatioChange(float value)
        {
            CompRatioParameter.RealValue = value;
            CompRatioParameter.UpdateSmDsp();
        }
        /// <summary>
        /// The threshold is shifted by the meter offset before sending, so a value of -20 with an
        /// offset of 6 reaches the DSP as -26. The offset is read on each call, not cached.
        /// </summary>
        public void CompThresholdChange(float value)
        {
            CompThresholdParameter.RealValue = value - Meters.getCompThresholdOffset();
            CompThresholdParameter.UpdateSmDsp();
        }
        public void CompReleaseChange(float value)
        {
            CompReleaseParameter.RealValue = value;
            CompReleaseParameter.UpdateSmDsp();
        }
        /// <summary>
        /// Inverts the switch: 0 sends 1, and any non-zero value, including a fraction such as 0.5,
        /// sends 0.
        /// </summary>
        public void CompVintageChange(float value)
        {
            if (value == 0)
                CompVintageParameter.RealValue = 1; else
                CompVintageParameter.RealValue = 0;

            CompVintageParameter.UpdateSmDsp();
        }

        /// <summary>
        /// All three bands share one frequency, so switching band type keeps the same centre. While
        /// the EQ is off only Current_Freq changes, and ProcessFilterType sends it later.
        /// </summary>
        public void EqFreqChange(float value)
        {
            Current_Freq = value;
            if (ChainEqOnParameter.RealValue != 0)
            {
                ChainBellFreqParameter.RealValue = Current_Freq;
                ChainHSfFreqParameter.RealValue = Current_Freq;
                ChainLSfFreqParameter.RealValue = Current_Freq;
                ChainBellFreqParameter.UpdateSmDsp();
                ChainHSfFreqParameter.UpdateSmDsp();
                ChainLSfFreqParameter.UpdateSmDsp();
            }
        }
        /// <summary>
        /// Routes the gain to the selected band and forces the other two to Zero_dBs, so at most
        /// one band carries gain. For example, with Bell false and HighShelf true, a gain of 4 goes
        /// to the high shelf, while the bell and low shelf get Zero_dBs. When the EQ is off, only
        /// Current_Gain is updated.
        /// </summary>
        public void EqGain(float value)
        {
            Current_Gain = value;
            if (ChainEqOnParameter.RealValue != 0)
            {
                if (Bell)
                {
                    ChainBellGainParameter.RealValue = Current_Gain;
                    ChainHSfGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainLSfGainParameter.RealValue = DspDriver.Zero_dBs;
                }
                else if (HighShelf)
                {
                    ChainHSfGainParameter.RealValue = Current_Gain;
                    ChainBellGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainLSfGainParameter.RealValue = DspDriver.Zero_dBs;
                }
                else
                {
                    ChainBellGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainHSfGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainLSfGainParameter.RealValue = Current_Gain;
                }
                // All three gains are sent, because this call may have zeroed a band that held the
                // gain before.
                ChainBellGainParameter.UpdateSmDsp();
                ChainLSfGainParameter.UpdateSmDsp();
                ChainHSfGainParameter.UpdateSmDsp();
            }
        }
        /// <summary>
        /// Only the flag changes here; ProcessFilterType then re-sends gains and frequencies if the
        /// EQ is on. While Bell is true, this switch changes no value sent, because the bell branch
        /// is checked first.
        /// </summary>
        public void EqHighShelfChange(ushort value)
        {
            if (value != 0)
            {
                HighShelf = true;
            }
            else
            {
                HighShelf = false;
            }
            ProcessFilterType();
        }
        /// <summary>
        /// A non-zero value leaves the bell and hands the gain to the shelf chosen by HighShelf;
        /// zero returns it to the bell.
        /// </summary>
        public void EqShelfChange(ushort value)
        {
            if (value != 0)
            {
                Bell = false;
            }
            else
            {
                Bell = true;
            }
            ProcessFilterType();
        }
        /// <summary>
        /// Switches the EQ and all three band enables together. ChainEqOnParameter.RealValue is set
        /// to 1 before ProcessFilterType runs, because that method checks it and would otherwise
        /// skip pushing the stored gain and frequency.
        /// </summary>
        public void EqIn(int value)
        {
            if (value == 0)
            {
                // Turning off zeroes every enable but sends no gain or frequency. Current_Gain and
                // Current_Freq are kept for the next switch-on.
                ChainEqOnParameter.RealValue = 0;
                ChainHSfOnParameter.RealValue = 0;
                ChainLSfOnParameter.RealValue = 0;
                ChainBellOnParameter.RealValue = 0;
                ChainLSfOnParameter.UpdateSmDsp();
                ChainHSfOnParameter.UpdateSmDsp();
                ChainBellOnParameter.UpdateSmDsp();
            }
            else
            {
                ChainEqOnParameter.RealValue = 1;
                ChainHSfOnParameter.RealValue = 1;
                ChainLSfOnParameter.RealValue = 1;
                ChainBellOnParameter.RealValue = 1;
                ChainLSfOnParameter.UpdateSmDsp();
                ChainHSfOnParameter.UpdateSmDsp();
                ChainBellOnParameter.UpdateSmDsp();
                ProcessFilterType();
            }
            // The master EQ switch is sent last in both branches, after the band enables.
            ChainEqOnParameter.UpdateSmDsp();
        }

        /// <summary>
        /// Rebuilds the full band state from Current_Gain, Current_Freq and the two flags, gains
        /// first, then frequencies. It does nothing while the EQ is off.
        /// </summary>
        private void ProcessFilterType()
        {
            if (ChainEqOnParameter.RealValue != 0)
            {
                if (Bell)
                {
                    ChainBellGainParameter.RealValue = Current_Gain;
                    ChainHSfGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainLSfGainParameter.RealValue = DspDriver.Zero_dBs;
                }
                else if (HighShelf)
                {
                    ChainHSfGainParameter.RealValue = Current_Gain;
                    ChainBellGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainLSfGainParameter.RealValue = DspDriver.Zero_dBs;
                }
                else
                {
                    ChainBellGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainHSfGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainLSfGainParameter.RealValue = Current_Gain;
                }
                ChainBellGainParameter.UpdateSmDsp();
                ChainHSfGainParameter.UpdateSmDsp();
                ChainLSfGainParameter.UpdateSmDsp();
                // Frequencies are re-sent as well, because EqFreqChange skips the DSP while the EQ
                // is off; this is where a stored frequency first arrives.
                ChainBellFreqParameter.RealValue = Current_Freq;
                ChainHSfFreqParameter.RealValue = Current_Freq;
                ChainLSfFreqParameter.RealValue = Current_Freq;
                ChainBellFreqParameter.UpdateSmDsp();
                ChainHSfFreqParameter.UpdateSmDsp();
                ChainLSfFreqParameter.UpdateSmDsp();

            }
        }

        /// <summary>
        /// Q goes only to the bell band, and is sent even while the EQ is off, unlike gain and
        /// frequency.
        /// </summary>
        public void EqQChange(float value)
        {
            ChainBellQParameter.RealValue = value;
            ChainBellQParameter.UpdateSmDsp();
        }
        public void GateAttackChange(float value)
        {
            GateAttackParameter.RealValue = value;
            GateAttackParameter.UpdateSmDsp();
        }
        public void GateDelayPChange(float value)
        {
            GateDelayParameter.RealValue = value;
            GateDelayParameter.UpdateSmDsp();
        }
        public void GateDepthChange(float value)
        {
            // Depth is negated before sending: 30 becomes -30, and a negative input becomes
            // positive.
            GateDepthParameter.RealValue = 0 - value;
            GateDepthParameter.UpdateSmDsp();
        }
        public void GateHoldChange(float value)
        {
            GateHoldParameter.RealValue = value;
            GateHoldParameter.UpdateSmDsp();
        }
        public void GateReleaseChange(float value)
        {
            GateReleaseParameter.RealValue = value;
            GateReleaseParameter.UpdateSmDsp();
        }
        public void GateOnChange(float value)
        {
            // Like CompOnChange, the raw value is sent without mapping it to 0 or 1.
            GateOnParameter.RealValue = value;
            GateOnParameter.UpdateSmDsp();
        }
        public void GateThresholdChange(float value)
        {
            // Subtracts a fixed 22, so 0 is sent as -22 and -10 as -32.
            GateThresholdParameter.RealValue = value - 22;
            GateThresholdParameter.UpdateSmDsp();
        }

        /// <summary>
        /// Writes the same id onto every driver field, so all parameters of this object share one
        /// module. Calling it again replaces the id on all of them.
        /// </summary>
        public void SetModuleID(uint id)
        {
           ChainEqOnParameter.ModuleID= id;
           ChainLSfOnParameter.ModuleID = id;
           ChainLSfSlopeParameter.ModuleID= id;
           ChainLSfFreqParameter.ModuleID = id;
           ChainLSfGainParameter.ModuleID = id;
           ChainHSfOnParameter.ModuleID = id;
           ChainHSfSlopeParameter.ModuleID = id;
           ChainHSfFreqParameter.ModuleID = id;
           ChainHSfGainParameter.ModuleID = id;
           ChainBellOnParameter.ModuleID = id;
           ChainBellGainParameter.ModuleID = id;
           ChainBellFreqParameter.ModuleID = id;
           ChainBellQParameter.ModuleID = id;
           CompOnParameter.ModuleID = id;
           CompRatioParameter.ModuleID = id;
           CompThresholdParameter.ModuleID = id;
           CompAttackParameter.ModuleID = id;
           CompReleaseParameter.ModuleID = id;
           CompMakeUpGainParameter.ModuleID = id;
           CompVintageParameter.ModuleID = id;
           GateThresholdParameter.ModuleID = id;
           GateDepthParameter.ModuleID = id;
           GateHoldParameter.ModuleID = id;
           GateReleaseParameter.ModuleID = id;
           GateAttackParameter.ModuleID = id;
           GateDelayParameter.ModuleID = id;
           GateOnParameter.ModuleID = id;

        }

    }
}
