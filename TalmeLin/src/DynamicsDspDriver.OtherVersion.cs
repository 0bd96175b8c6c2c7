/*
 * Turns channel-strip control changes for an EQ, a compressor and a gate into DSP parameter
 * writes. Each control is a DspDriver that gets a fixed ParameterID in the constructor and a
 * ModuleID from SetModuleID. Every public setter stores a value in the driver's RealValue and then
 * calls UpdateSmDsp on it. The EQ methods share Current_Gain, Current_Freq, Bell and HighShelf.
 * One of the bell, high shelf or low shelf filters gets the gain and the other two get
 * DspDriver.Zero_dBs, and gain and frequency are only sent while the EQ on driver holds a nonzero
 * value. A few setters change the value before sending it: vintage is inverted, gate depth is
 * negated, and both thresholds are shifted.
 */
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib;
// The etypes dsp shared Dsp class library [for translating from physical units to dsp host format]
using DspHost.Library;

namespace TalmeLin
{
  public class DynamicsDspDriver
	{
		#region ### Channel Eq Module instances --------------------
		/// <summary>
		/// Acts as the EQ's on flag for the other methods. While its RealValue is zero,
		/// EqFreqChange and EqGain only remember their input and ProcessFilterType does nothing.
		/// EqIn is the only method here that writes to it.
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

        /// <summary>
        /// When true, the bell filter takes Current_Gain whatever HighShelf holds. EqShelfChange
        /// clears it for any nonzero input and sets it for zero, so by default the bell is the
        /// active filter.
        /// </summary>
        private bool Bell = true;
        /// <summary>
        /// Read only when Bell is false. True gives the gain to the high shelf and false gives it
        /// to the low shelf.
        /// </summary>
        private bool HighShelf = true;

        // Gain and Freq must be in memory to keep the values when the customer want to switch o other type of filter
        private float Current_Gain = 0f;
        /// <summary>
        /// Sent to all three filters by ProcessFilterType if EqIn turns the EQ on before any
        /// EqFreqChange has stored a value. Current_Gain likewise starts at 0.
        /// </summary>
        private float Current_Freq = 80f;
        #endregion
		#region ### Module instances ------------------------------
		/// <history>
		/// Gate-> [Hold -> SideChain -> GateStages -> Detector -> SideChainOff -> Mute -> Attack -> Delay -> Release -> 
		/// GateStages ->[Mode -> Depth -> Ratio -> Threshold --> Hysteresis -> Delay] -> Output ]
		/// (Enable, On, Threshold, Attack, Hold, Release, Depth[50] RangePinMin,RangePinMax ), External KeyInput
		/// [-42] 
		/// [-43] (LookAhead:1ms ..20ms)?
		/// [-44] (Hold: 0..100ms)
		/// [-45] (Attack: 0..100ms)
		/// [-46] (Release: Hold Time to 10000 = 0..10S Logarithmic)
		/// [-47] GateOn
		/// </history>
		private DspDriver GateThresholdParameter;
		private DspDriver GateOnParameter;
		private DspDriver GateAttackParameter;
		private DspDriver GateDelayParameter;
		private DspDriver GateDepthParameter;
		private DspDriver GateHoldParameter;
		private DspDriver GateReleaseParameter;

		/// <history>
		/// [-48], [-49]] Comp [ Comp-> [Comp-> External KeyInput->Detector->Threshold->Output-> Ratio,Vintage,MakeupGain ]
		/// Threshold, RatioAmount, Attack, Release, ReleaseSlopeMode, OutputGain, OptoComp, Vintage Mode, LookAhead:0..10ms, MakeUpGain
		/// Output Gain is last gain block in chain and is normally made up by [Output Trim Gain];
		/// OptoComp: Soft/Hard knee modes 0..100
		/// SlopeMode: RC mode RefV1,RefV2 or Manual
		/// [-50] "On" [-51] "Ratio","Attack","Release"
		/// *-52] ReleaseSlopeMode:{"Fast Max Att", "Std rep Vol Pk", "Hold Vol Pk","FastRel4Atk"},
		/// [-54] Vintage mode: 0,1 -> modern,vintage
		/// [-55] MakeupGain: 0.. 12dB
		/// </history>
		private DspDriver CompOnParameter;
		private DspDriver CompRatioParameter;
		private DspDriver CompThresholdParameter;
		private DspDriver CompAttackParameter;
		private DspDriver CompMakeUpGainParameter;
		private DspDriver CompReleaseParameter;
		private DspDriver CompVintageParameter;

		#endregion
		#region ### Public driver methods ------------------------
		/// <summary>
		/// Only creates the drivers and assigns their ParameterIDs. No value is sent to the
		/// processor here, and the ModuleID is left to SetModuleID.
		/// </summary>
		public DynamicsDspDriver()
		{
			#region Comp init
			// Composit Dsp Drivers that handle the conversion from client GUI model object to 32-bit dsp unit
			CompThresholdParameter = new DspDriver();
			CompOnParameter = new DspDriver();
			CompRatioParameter = new DspDriver();
			CompAttackParameter = new DspDriver();
			CompReleaseParameter = new DspDriver();
			CompMakeUpGainParameter = new DspDriver();
			CompVintageParameter = new DspDriver();
			#endregion
			#region Chain Eq init
			// [-89] Audio() Channel Eq Processor enable ChainEqOnParameter
			ChainEqOnParameter = new DspDriver();

            // [-250] Low Shelf Filter Settings within the EQ section
            ChainLSfOnParameter = new DspDriver();
            // [-249] Low Shelf Filter Slope settings 
            ChainLSfSlopeParameter = new DspDriver();
            // [-248] Low Shelf Gain
            ChainLSfGainParameter = new DspDriver();
            // [-247] Low Shelf Frequency
            ChainLSfFreqParameter = new DspDriver();

            // [-246] High Shelf Filter Settings
            ChainHSfOnParameter = new DspDriver();
            // [-245] High Shelf Filter Slope settings
            ChainHSfSlopeParameter = new DspDriver();
            // [-244] High Shelf Gain
            ChainHSfGainParameter = new DspDriver();
            // [-243] High Shelf Frequency
            ChainHSfFreqParameter = new DspDriver();

            // [-242] Parametric Filter Settings
            ChainBellOnParameter = new DspDriver();
            // [-241] Parametric Filter Gain
            ChainBellGainParameter = new DspDriver();
            // [-240] Parametric Filter Frequency
            ChainBellFreqParameter = new DspDriver();
            // [-239] Parametric Filter Q
            ChainBellQParameter = new DspDriver();
            #endregion
            #region ### Initialize Driver Parameter ID -------------
            // Gate Constructor ---
            GateThresholdParameter = new DspDriver();
			GateDepthParameter = new DspDriver();
			GateHoldParameter = new DspDriver();
			GateReleaseParameter = new DspDriver();
			GateAttackParameter = new DspDriver();
			GateDelayParameter = new DspDriver();
			GateOnParameter = new DspDriver();

            #region Chain Eq parameters

            // The IDs below are fixed per driver. Several drivers share one module, so a parameter
            // is told apart only by this ID together with the ModuleID set later.
            ChainEqOnParameter.ParameterID = 89;

            #region Low Shelf parameters

            ChainLSfOnParameter.ParameterID = 94;
            ChainLSfSlopeParameter.ParameterID = 93;
            ChainLSfGainParameter.ParameterID = 92;
            ChainLSfFreqParameter.ParameterID = 91;
            #endregion

            #region High Shelf parameters

            ChainHSfOnParameter.ParameterID = 98;
            ChainHSfSlopeParameter.ParameterID = 97;
            ChainHSfGainParameter.ParameterID = 96;
            ChainHSfFreqParameter.ParameterID = 95;
            #endregion

            #region Parametric parameters

            ChainBellOnParameter.ParameterID = 103;
            ChainBellGainParameter.ParameterID = 100;
            ChainBellFreqParameter.ParameterID = 99;
            ChainBellQParameter.ParameterID = 101;
            #endregion
            #endregion
            #region Comp parameters  
            CompOnParameter.ParameterID = 56;

			CompRatioParameter.ParameterID = 50;
			CompThresholdParameter.ParameterID = 48;
			
			CompAttackParameter.ParameterID = 51;

			CompMakeUpGainParameter.ParameterID = 55;
			CompReleaseParameter.ParameterID = 52;
			CompVintageParameter.ParameterID = 54;
			#endregion
			#region Gate parameters
			GateThresholdParameter.ParameterID = 42;
			GateDepthParameter.ParameterID = 43;
			GateHoldParameter.ParameterID = 44;
			GateReleaseParameter.ParameterID = 46;
			GateAttackParameter.ParameterID = 45;
			GateOnParameter.ParameterID = 47;
			#endregion
			#endregion
		}
		/// <summary>
		/// The value is stored and then UpdateSmDsp is called on the same driver. There is no range
		/// check here, so the caller's value is passed on unchanged.
		/// </summary>
		public void CompAttackChange(float value)
		{
			CompAttackParameter.RealValue = value;
			CompAttackParameter.UpdateSmDsp();
		}

		/// <summary>
		/// The float is passed straight through, so the on state depends on what the caller sends
		/// and not on a mapping done here.
		/// </summary>
		public void CompOnChange(float value)
		{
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
		/// The threshold sent is the panel value minus the offset read from Galritra.Meters at the
		/// moment of the call, so a later change of that offset does not reach the processor until
		/// the threshold is moved again. For example a panel value of -20 with an offset of 4 sends
		/// -24.
		/// </summary>
		public void CompThresholdChange(float value)
		{
			// Offset is for VinageMode
			CompThresholdParameter.RealValue = value - Galritra.Meters.getCompThresholdOffset();
			CompThresholdParameter.UpdateSmDsp();
		}

		public void CompReleaseChange(float value)
		{
			CompReleaseParameter.RealValue = value;
			CompReleaseParameter.UpdateSmDsp();
		}

        /// <summary>
        /// The mapping is inverted, unlike CompOnChange: an input of 0 sends 1, and any nonzero
        /// input, for example 1 or 0.5, sends 0.
        /// </summary>
        public void CompVintageChange(float value)
        {
            if (value == 0)
            {
                CompVintageParameter.RealValue = 1f;
            }
            else
            {
                CompVintageParameter.RealValue = 0f;
            }

            CompVintageParameter.UpdateSmDsp();
        }


        #region ChainEq Values inputs

        /// <summary>
        /// The frequency is stored first, so it survives while the EQ is off and is sent later by
        /// ProcessFilterType. One value drives the bell, high shelf and low shelf together, so
        /// changing the filter type keeps the frequency.
        /// </summary>
        public void EqFreqChange(float value)
        {
            Current_Freq = value;
            
            // With the EQ off, nothing reaches the processor and the call only updates
            // Current_Freq.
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
        /// The gain is stored first, so EqShelfChange, EqHighShelfChange or EqIn can later resend
        /// it to whichever filter is then selected.
        /// </summary>
        public void EqGain(float value)
        {
            Current_Gain = value;

            if (ChainEqOnParameter.RealValue != 0)
            {
                // Exactly one filter gets the gain. For example, with Bell false and HighShelf
                // false, a gain of 6 goes to the low shelf while the bell and high shelf get
                // Zero_dBs.
                if (Bell)
                {
                    ChainBellGainParameter.RealValue = Current_Gain;
                    ChainHSfGainParameter.RealValue = DspDriver.Zero_dBs;
                    ChainLSfGainParameter.RealValue = DspDriver.Zero_dBs;
                }
                else
                {
                    if (HighShelf)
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
                }

                // All three are sent, not just the active one, so a filter that held the gain
                // before a type change is pulled back to Zero_dBs on the processor.
                ChainBellGainParameter.UpdateSmDsp();
                ChainLSfGainParameter.UpdateSmDsp();
                ChainHSfGainParameter.UpdateSmDsp();
            }
        }

        /// <summary>
        /// Nonzero selects the high shelf and zero the low shelf. The choice has no audible effect
        /// while Bell is true, but ProcessFilterType still resends the gains and frequencies.
        /// </summary>
        public void EqHighShelfChange(ushort value)
        {
            if(value != 0)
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
        /// Nonzero means shelf mode, which clears Bell. The shelf that is used then depends on the
        /// last EqHighShelfChange.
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
        /// The on driver's RealValue is set before ProcessFilterType runs, because that method
        /// checks it. This is what lets the stored gain and frequency go out on switch-on.
        /// </summary>
        public void EqIn(int value)
        {
            // On switch-off only the on drivers are sent. Gains and frequencies stay on the
            // processor as they were, and Current_Gain and Current_Freq are kept for the next
            // switch-on.
            if (value == 0)
            {
                ChainEqOnParameter.RealValue = 0f;
                ChainHSfOnParameter.RealValue = 0f;
                ChainLSfOnParameter.RealValue = 0f;
                ChainBellOnParameter.RealValue = 0f;
                ChainLSfOnParameter.UpdateSmDsp();
                ChainHSfOnParameter.UpdateSmDsp();
                ChainBellOnParameter.UpdateSmDsp();
            }
            else
            {
                ChainEqOnParameter.RealValue = 1f;
                ChainHSfOnParameter.RealValue = 1f;
                ChainLSfOnParameter.RealValue = 1f;
                ChainBellOnParameter.RealValue = 1f;
                ChainLSfOnParameter.UpdateSmDsp();
                ChainHSfOnParameter.UpdateSmDsp();
                ChainBellOnParameter.UpdateSmDsp();

                // Called only on switch-on, so the processor gets the remembered filter choice,
                // gain and frequency right after the three filters are enabled.
                ProcessFilterType();
            }
            // Sent last in both branches, after the per-filter on drivers.
            ChainEqOnParameter.UpdateSmDsp();
        }

        /// <summary>
        /// Repeats EqGain's selection from the stored fields and then resends the shared frequency.
        /// It is the single place that brings the processor in line with Bell, HighShelf,
        /// Current_Gain and Current_Freq. It does nothing while the EQ on value is zero.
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
                else
                {
                    if (HighShelf)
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
                }
                
                ChainBellGainParameter.UpdateSmDsp();
                ChainHSfGainParameter.UpdateSmDsp();
                ChainLSfGainParameter.UpdateSmDsp();


                // The frequency is resent here as well, because EqFreqChange drops its sends while
                // the EQ is off.
                ChainBellFreqParameter.RealValue = Current_Freq;
                ChainHSfFreqParameter.RealValue = Current_Freq;
                ChainLSfFreqParameter.RealValue = Current_Freq;

                ChainBellFreqParameter.UpdateSmDsp();
                ChainHSfFreqParameter.UpdateSmDsp();
                ChainLSfFreqParameter.UpdateSmDsp();
            
            }
        }

        /// <summary>
        /// Only the bell filter has a Q driver. Unlike gain and frequency, this is sent whether or
        /// not the EQ is on, and it is not stored in a field.
        /// </summary>
        public void EqQChange(float value)
        {
            ChainBellQParameter.RealValue = value;
            ChainBellQParameter.UpdateSmDsp();
        }

        #endregion

        /// <summary>
        /// The gate setters follow the compressor pattern: store the value, then call UpdateSmDsp.
        /// Depth and threshold alter the value first.
        /// </summary>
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

        /// <summary>
        /// The caller gives depth as a positive amount and the processor gets its negative. For
        /// example, 30 is sent as -30.
        /// </summary>
        public void GateDepthChange(float value)
        {
            GateDepthParameter.RealValue = -value;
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
            GateOnParameter.RealValue = value;
            GateOnParameter.UpdateSmDsp();
        }

        /// <summary>
        /// A fixed 22 is subtracted. For example, a panel threshold of -40 is sent as -62, and 0 is
        /// sent as -22.
        /// </summary>
        public void GateThresholdChange(float value)
        {
            GateThresholdParameter.RealValue = value - 22f;
            
            GateThresholdParameter.UpdateSmDsp();
        }

        #endregion
        #region ### Module ID setup --------------------------
        /// <summary>
        /// Writes the same id into every driver field of the class: the EQ, compressor and gate
        /// drivers. A setter called before this uses whatever ModuleID the driver held after
        /// construction.
        /// </summary>
        public void SetModuleID(uint id)
        {
            ChainEqOnParameter.ModuleID = id;

            ChainLSfOnParameter.ModuleID = id;
            ChainLSfSlopeParameter.ModuleID = id;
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
            GateOnParameter.ModuleID = id;
            GateThresholdParameter.ModuleID = id;
			GateDepthParameter.ModuleID = id;
			GateHoldParameter.ModuleID = id;
			GateReleaseParameter.ModuleID = id;
			GateAttackParameter.ModuleID = id;
			GateDelayParameter.ModuleID = id;
		}
		#endregion
	}
}
