/*
 * Drives the high-shelf and low-shelf filter of one effect through six FxDriver instances, one
 * each for frequency, gain and in/out on each shelf. After construction a caller picks parameter
 * numbers with one of the Setup...FilterIds methods and the module with SetModuleID. The change
 * handlers then range-check values and push them one at a time. Switching a shelf in or out
 * resends its gain, either the remembered value or Zero_dBs, rather than sending to its own in/out
 * driver.
 */
namespace TalmeLin
{
    using Microsoft.Practices.EnterpriseLibrary.Logging;

    using GalritraClassLib.Properties;

    /// <summary>
    /// Keeps high-shelf and low-shelf frequency, gain and in/out state for one effect. It remembers
    /// the last accepted gain so that re-enabling a filter restores it.
    /// </summary>
    internal class FxFilterDriver
    {
        /// <summary>
        /// Each shelf pairs a driver with a remembered field. The float and ushort fields hold the
        /// last accepted choice, and the drivers hold what was last handed to the DSP.
        /// </summary>
        private readonly FxDriver HS_Freq_Parameter;
        /// <summary>
        /// The starting frequencies, 15000 for the high shelf and 20 for the low shelf, both lie
        /// within the 20 to 20000 range the handlers check.
        /// </summary>
        private float HS_Freq = 15000;

        private readonly FxDriver HS_Gain_Parameter;
        private float HS_Gain = FxDriver.Zero_dBs;

        private readonly FxDriver HS_In_Parameter;
        /// <summary>
        /// Zero means the shelf is out and any other value means in. Both shelves start out, so a
        /// gain change sends Zero_dBs until a *_Filter_In call passes a nonzero value.
        /// </summary>
        private ushort HS_In = 0;

        private readonly FxDriver LS_Freq_Parameter;
        private float LS_Freq = 20;

        private readonly FxDriver LS_Gain_Parameter;
        private float LS_Gain = FxDriver.Zero_dBs;

        private readonly FxDriver LS_In_Parameter;
        private ushort LS_In = 0;

        /// <summary>
        /// All parameter numbers start at 0 until a Setup method runs. The drivers keep
        /// GAIN_Not_Used, so each value is sent as given, without dB conversion.
        /// </summary>
        public FxFilterDriver()
        {
            HS_Freq_Parameter = new FxDriver();
            HS_Gain_Parameter = new FxDriver();
            HS_In_Parameter = new FxDriver();
            LS_Freq_Parameter = new FxDriver();
            LS_Gain_Parameter = new FxDriver();
            LS_In_Parameter = new FxDriver();
            HS_Freq_Parameter.ParameterID = 0;
            HS_Gain_Parameter.ParameterID = 0;
            HS_In_Parameter.ParameterID = 0;
            LS_Freq_Parameter.ParameterID = 0;
            LS_Gain_Parameter.ParameterID = 0;
            LS_In_Parameter.ParameterID = 0;
        }

        /// <summary>
        /// Delay numbering: high shelf frequency 97 and gain 98, low shelf 94 and 95. The in/out
        /// drivers stay at 0 in each layout, because in/out is carried by the gain parameter.
        /// </summary>
        public void SetupDelayFilterIds()
        {
            HS_Freq_Parameter.ParameterID = 97;
            HS_Gain_Parameter.ParameterID = 98;
            HS_In_Parameter.ParameterID = 0;
            LS_Freq_Parameter.ParameterID = 94;
            LS_Gain_Parameter.ParameterID = 95;
            LS_In_Parameter.ParameterID = 0;
        }

        /// <summary>
        /// Reverb numbering follows the same pattern: low shelf frequency 26 and gain 27, high
        /// shelf frequency 29 and gain 30.
        /// </summary>
        public void SetupReverbFilterIds()
        {
            HS_Freq_Parameter.ParameterID = 29;
            HS_Gain_Parameter.ParameterID = 30;
            HS_In_Parameter.ParameterID = 0;
            LS_Freq_Parameter.ParameterID = 26;
            LS_Gain_Parameter.ParameterID = 27;
            LS_In_Parameter.ParameterID = 0;
        }

        /// <summary>
        /// Modulation numbering: low shelf 46 and 47, high shelf 49 and 50.
        /// </summary>
        public void SetupModulationFilterIds()
        {
            HS_Freq_Parameter.ParameterID = 49;
            HS_Gain_Parameter.ParameterID = 50;
            HS_In_Parameter.ParameterID = 0;
            LS_Freq_Parameter.ParameterID = 46;
            LS_Gain_Parameter.ParameterID = 47;
            LS_In_Parameter.ParameterID = 0;
        }

        /// <summary>
        /// Gives all six drivers the same module, so one call retargets both shelves.
        /// </summary>
        public void SetModuleID(uint id)
        {
            HS_Freq_Parameter.ModuleID = id;
            HS_Gain_Parameter.ModuleID = id;
            HS_In_Parameter.ModuleID = id;
            LS_Freq_Parameter.ModuleID = id;
            LS_Gain_Parameter.ModuleID = id;
            LS_In_Parameter.ModuleID = id;
        }

        /// <summary>
        /// The field is overwritten before the 20 to 20000 check (bounds included), so an
        /// out-of-range request is kept here but only logged. The driver keeps its previous value,
        /// which UpdateAllFilterParams would resend. Example: 25000 is logged and nothing is sent.
        /// </summary>
        public void HS_Freq_Changed(float value)
        {
            HS_Freq = value;

            if (HS_Freq < 20.0 || HS_Freq > 20000.0)
            {
                Logger.Write($">>>>>>>>>>>>>>>>>>>>>>>>>>> Fx HS_Freq_Changed Out of range {value}",
                    ClassSettings.Default.ProcessName);
            }
            else
            {
                HS_Freq_Parameter.RealValue = HS_Freq;
                HS_Freq_Parameter.UpdateSmFx();
            }
        }

        public void HS_Gain_Changed(float value)
        {
            // The requested gain is checked against ±18 dB before it is remembered, whether the
            // filter is in or out. A gain outside it is logged and neither kept nor sent, so
            // HS_Filter_In never restores it.
            if (value < -18.0 || value > 18.0)
            {
                Logger.Write($">>>>>>>>>>>>>>>>>>>>>>>>>>> Fx HS_Gain_Changed Out of range {value}",
                    ClassSettings.Default.ProcessName);
            }
            else
            {
                // An accepted gain is remembered even while the filter is out, so HS_Filter_In
                // can restore it later.
                HS_Gain = value;

                // With the shelf out, Zero_dBs is sent instead of the new gain.
                if (HS_In != 0)
                {
                    HS_Gain_Parameter.RealValue = HS_Gain;
                }
                else
                {
                    HS_Gain_Parameter.RealValue = FxDriver.Zero_dBs;
                }

                HS_Gain_Parameter.UpdateSmFx();
            }
        }

        /// <summary>
        /// Same handling as HS_Freq_Changed: the value is stored first and sent only if it is
        /// between 20 and 20000.
        /// </summary>
        public void LS_Freq_Changed(float value)
        {
            LS_Freq = value;

            if (LS_Freq < 20.0 || LS_Freq > 20000.0)
            {
                Logger.Write($">>>>>>>>>>>>>>>>>>>>>>>>>>> Fx LS_Freq_Changed Out of range {value}",
                    ClassSettings.Default.ProcessName);
            }
            else
            {
                LS_Freq_Parameter.RealValue = LS_Freq;
                LS_Freq_Parameter.UpdateSmFx();
            }
        }

        public void LS_Gain_Changed(float value)
        {
            // Same ±18 dB check as the high shelf, applied to the requested gain before it is
            // remembered.
            if (value < -18.0 || value > 18.0)
            {
                Logger.Write($">>>>>>>>>>>>>>>>>>>>>>>>>>> Fx LS_Gain_Changed Out of range {value}",
                    ClassSettings.Default.ProcessName);
            }
            else
            {
                LS_Gain = value;

                if (LS_In != 0)
                {
                    LS_Gain_Parameter.RealValue = LS_Gain;
                }
                else
                {
                    LS_Gain_Parameter.RealValue = FxDriver.Zero_dBs;
                }

                LS_Gain_Parameter.UpdateSmFx();
            }
        }

        /// <summary>
        /// Stores the state and resends the gain right away, so toggling takes effect without a new
        /// gain change. Value 3 counts as in and sends the remembered HS_Gain. Value 0 sends
        /// Zero_dBs while HS_Gain stays for the next switch-in.
        /// </summary>
        public void HS_Filter_In(ushort value)
        {
            HS_In = value;

            if (HS_In != 0)
            {
                // reload last selected gain
                HS_Gain_Parameter.RealValue = HS_Gain;
            }
            else
            {
                // set gain to 0 if filter disabled
                HS_Gain_Parameter.RealValue = FxDriver.Zero_dBs;
            }

            HS_Gain_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// Mirror of HS_Filter_In for the low shelf.
        /// </summary>
        public void LS_Filter_In(ushort value)
        {
            LS_In = value;

            if (LS_In != 0)
            {
                // reload last selected gain
                LS_Gain_Parameter.RealValue = LS_Gain;
            }
            else
            {
                // set gain to 0 if filter disabled
                LS_Gain_Parameter.RealValue = FxDriver.Zero_dBs;
            }

            LS_Gain_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// Resends the last values held by the four drivers, gains before frequencies, without
        /// re-checking ranges or reading the remembered fields. The in/out drivers are not sent,
        /// and each send is still skipped during a warm start.
        /// </summary>
        public void UpdateAllFilterParams()
        {
            // update gain
            LS_Gain_Parameter.UpdateSmFx();
            HS_Gain_Parameter.UpdateSmFx();

            // update frequency
            LS_Freq_Parameter.UpdateSmFx();
            HS_Freq_Parameter.UpdateSmFx();
        }
    }
}
