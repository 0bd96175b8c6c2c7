/*
 * Turns per-band EQ settings into writes on 24 DspDriver objects, one for each processor
 * parameter. Each change method sets RealValue on the matching DspDriver and then calls
 * UpdateSmDsp to send it. The constructor fixes every parameter ID, and SetModuleID gives them all
 * one module id, so afterwards only RealValue and ModuleID change here. Frequency, gain and Q
 * requests are range-checked first, and a rejected value is written to the Enterprise Library
 * logger under the configured process name with nothing sent. For bands 2 to 5, the gain and
 * bypass calls share a stored gain and a bypass flag, so either may come first and the other later
 * brings the band to its current state.
 */
namespace TalmeLin
{
    /// <summary>
    /// Drives one module's six-band EQ. Bands 1 and 6 have frequency, slope, type and an on flag,
    /// but no gain or Q. Bands 2 to 5 have gain, frequency, Q and type. Bands 2 to 5 are switched
    /// off by sending Zero_dBs gain rather than an on flag, so each keeps its requested gain in a
    /// field to restore it later.
    /// </summary>
    public class EqDspDriver
    {
        /// <summary>
        /// Bands 1 and 6 each use four parameter objects: frequency, on flag, slope and type.
        /// </summary>
        private DspDriver B1_Freq_Parameter;
        private DspDriver B1_On_Parameter;
        private DspDriver B1_Slope_Parameter;
        private DspDriver B1_Type_Parameter;
        /// <summary>
        /// Bands 2 to 5 each use frequency, gain, Q and type parameters, plus a float holding the
        /// last requested gain.
        /// </summary>
        private DspDriver B2_Freq_Parameter;
        /// <summary>
        /// The last gain requested for band 2. It is stored whether or not the band is on, and even
        /// when the range check rejects it.
        /// </summary>
        private float B2_Gain;
        /// <summary>
        /// Written by both EqGainB2Change and EqByPassB2Change, so the value sent is Zero_dBs while
        /// the band is off and the requested gain otherwise.
        /// </summary>
        private DspDriver B2_Gain_Parameter;
        private DspDriver B2_Q_Parameter;
        private DspDriver B2_Type_Parameter;
        private DspDriver B3_Freq_Parameter;
        /// <summary>
        /// Same role as B2_Gain for band 3: set by EqGainB3Change and restored by EqByPassB3Change.
        /// </summary>
        private float B3_Gain;
        private DspDriver B3_Gain_Parameter;
        private DspDriver B3_Q_Parameter;
        private DspDriver B3_Type_Parameter;
        private DspDriver B4_Freq_Parameter;
        /// <summary>
        /// Same role as B2_Gain for band 4: set by EqGainB4Change and restored by EqByPassB4Change.
        /// </summary>
        private float B4_Gain;
        private DspDriver B4_Gain_Parameter;
        private DspDriver B4_Q_Parameter;
        private DspDriver B4_Type_Parameter;
        private DspDriver B5_Freq_Parameter;
        /// <summary>
        /// Same role as B2_Gain for band 5: set by EqGainB5Change and restored by EqByPassB5Change.
        /// </summary>
        private float B5_Gain;
        private DspDriver B5_Gain_Parameter;
        private DspDriver B5_Q_Parameter;
        private DspDriver B5_Type_Parameter;
        private DspDriver B6_Freq_Parameter;
        private DspDriver B6_On_Parameter;
        private DspDriver B6_Slope_Parameter;
        private DspDriver B6_Type_Parameter;
        /// <summary>
        /// Zero means the band is off: the on flag is 0 for bands 1 and 6, and the gain is Zero_dBs
        /// for bands 2 to 5. Fields start at 0, so every band starts off. Until its
        /// EqByPassB*Change call arrives, its gain changes are stored but Zero_dBs is sent.
        /// </summary>
        private ushort EqB1ByPassed;
        /// <summary>
        /// Holds the raw value passed to EqByPassB2Change, so any nonzero value, not only 1, counts
        /// as on; EqGainB2Change reads it to choose between the request and Zero_dBs.
        /// </summary>
        private ushort EqB2ByPassed;
        /// <summary>
        /// Band 3 flag, same rule: EqByPassB3Change writes it and EqGainB3Change reads it.
        /// </summary>
        private ushort EqB3ByPassed;
        /// <summary>
        /// Band 4 flag, same rule: EqByPassB4Change writes it and EqGainB4Change reads it.
        /// </summary>
        private ushort EqB4ByPassed;
        /// <summary>
        /// Band 5 flag, same rule: EqByPassB5Change writes it and EqGainB5Change reads it.
        /// </summary>
        private ushort EqB5ByPassed;
        private ushort EqB6ByPassed;

        /// <summary>
        /// Each parameter gets its own DspDriver with a fixed processor ID within the module.
        /// </summary>
        public EqDspDriver()
        {
            // All 24 objects are created here because the change methods and SetModuleID
            // dereference their parameters without any null check.
            B1_Freq_Parameter = new DspDriver();
            B1_Slope_Parameter = new DspDriver();
            B1_Type_Parameter = new DspDriver();
            B1_On_Parameter = new DspDriver();
            B2_Gain_Parameter = new DspDriver();
            B2_Freq_Parameter = new DspDriver();
            B2_Q_Parameter = new DspDriver();
            B2_Type_Parameter = new DspDriver();
            B3_Gain_Parameter = new DspDriver();
            B3_Freq_Parameter = new DspDriver();
            B3_Q_Parameter = new DspDriver();
            B3_Type_Parameter = new DspDriver();
            B4_Gain_Parameter = new DspDriver();
            B4_Freq_Parameter = new DspDriver();
            B4_Q_Parameter = new DspDriver();
            B4_Type_Parameter = new DspDriver();
            B5_Gain_Parameter = new DspDriver();
            B5_Freq_Parameter = new DspDriver();
            B5_Q_Parameter = new DspDriver();
            B5_Type_Parameter = new DspDriver();
            B6_Freq_Parameter = new DspDriver();
            B6_Slope_Parameter = new DspDriver();
            B6_Type_Parameter = new DspDriver();
            B6_On_Parameter = new DspDriver();
            // Bands 1 and 6 take IDs 61 to 68, each in the order frequency, slope, type, on. Bands
            // 2 to 5 each take four consecutive IDs in the order frequency, gain, Q, type,
            // starting at 69 and rising by 5 per band, so 73, 78 and 83 are not assigned here.
            B1_On_Parameter.ParameterID = 64;
            B1_Freq_Parameter.ParameterID = 61;
            B1_Slope_Parameter.ParameterID = 62;
            B1_Type_Parameter.ParameterID = 63;
            B2_Gain_Parameter.ParameterID = 70;
            B2_Freq_Parameter.ParameterID = 69;
            B2_Q_Parameter.ParameterID = 71;
            B2_Type_Parameter.ParameterID = 72;
            B3_Gain_Parameter.ParameterID = 75;
            B3_Freq_Parameter.ParameterID = 74;
            B3_Q_Parameter.ParameterID = 76;
            B3_Type_Parameter.ParameterID = 77;
            B4_Gain_Parameter.ParameterID = 80;
            B4_Freq_Parameter.ParameterID = 79;
            B4_Q_Parameter.ParameterID = 81;
            B4_Type_Parameter.ParameterID = 82;
            B5_Gain_Parameter.ParameterID = 85;
            B5_Freq_Parameter.ParameterID = 84;
            B5_Q_Parameter.ParameterID = 86;
            B5_Type_Parameter.ParameterID = 87;
            B6_On_Parameter.ParameterID = 68;
            B6_Freq_Parameter.ParameterID = 65;
            B6_Slope_Parameter.ParameterID = 66;
            B6_Type_Parameter.ParameterID = 67;

        }
        /// <summary>
        /// Band 5 type: zero sends type 1, and any other value sends type 4.
        /// </summary>
        public void ChangeHiShelf(int value)
        {
            // EqTypeB5Change writes the same parameter with any value, so whichever runs last sets
            // band 5's type. For example, ChangeHiShelf(7) sends 4, and a later EqTypeB5Change(2)
            // replaces it with 2.
            if (value == 0)
            {
                B5_Type_Parameter.RealValue = 1;
                B5_Type_Parameter.UpdateSmDsp();
            }
            else
            {
                B5_Type_Parameter.RealValue = 4;
                B5_Type_Parameter.UpdateSmDsp();
            }
        }
        /// <summary>
        /// Band 2 type: zero sends type 1, and any other value sends type 3.
        /// </summary>
        public void ChangeLoShelf(int value)
        {

            // EqTypeB2Change writes the same parameter, so the later of the two calls sets band
            // 2's type. For example, ChangeLoShelf(9) sends 3 and ChangeLoShelf(0) sends 1.
            if (value == 0)
            {
                B2_Type_Parameter.RealValue = 1;
                B2_Type_Parameter.UpdateSmDsp();
            }
            else
            {
                B2_Type_Parameter.RealValue = 3;
                B2_Type_Parameter.UpdateSmDsp();
            }
        }
        /// <summary>
        /// Bands 1 and 6 switch with their on flag: zero sends 0 and any nonzero value sends 1.
        /// </summary>
        public void EqByPassB1Change(ushort value)
        {
            EqB1ByPassed = value;
            // Any nonzero input is sent as 1, so both 1 and 5 switch the band on.
            if (value == 0)
            {
                B1_On_Parameter.RealValue = 0;
            }
            else
            {
                B1_On_Parameter.RealValue = 1;
            }
            B1_On_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Zero sends Zero_dBs. Nonzero restores the stored B2_Gain, which is the value last passed
        /// to EqGainB2Change.
        /// </summary>
        public void EqByPassB2Change(ushort value)
        {
            // Stored first so that later EqGainB2Change calls know whether to send the request or
            // Zero_dBs.
            EqB2ByPassed = value;
            if (value == 0)
            {
                B2_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                // If EqGainB2Change has never been called, B2_Gain is still 0, so switching the
                // band on sends a gain of 0.
                B2_Gain_Parameter.RealValue = B2_Gain;
            }
            // The value about to be sent is checked against -18 to 18 inclusive. Out-of-range
            // values are logged under the configured process name and not sent. For example, a
            // stored gain of 20 is logged each time the band is switched in.
            if (B2_Gain_Parameter.RealValue < -18 || B2_Gain_Parameter.RealValue > 18)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB2Change Out of range {0}", B2_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            else
            {
                B2_Gain_Parameter.UpdateSmDsp();
            }
        }
        /// <summary>
        /// Same steps as EqByPassB2Change for band 3: store the flag, pick Zero_dBs or the stored
        /// B3_Gain, check it against -18 to 18, and send only if it passes.
        /// </summary>
        public void EqByPassB3Change(ushort value)
        {
            EqB3ByPassed = value;
            if (value == 0)
            {
                B3_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                B3_Gain_Parameter.RealValue = B3_Gain;
            }
            // RealValue is already set at this point, so after a rejection the DspDriver holds the
            // out-of-range gain even though it was not sent.
            if (B3_Gain_Parameter.RealValue < -18 || B3_Gain_Parameter.RealValue > 18)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB3Change Out of range {0}", B3_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B3_Gain_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 4 counterpart of EqByPassB2Change, using B4_Gain and the same -18 to 18 limits.
        /// </summary>
        public void EqByPassB4Change(ushort value)
        {
            EqB4ByPassed = value;
            if (value == 0)
            {
                B4_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                B4_Gain_Parameter.RealValue = B4_Gain;
            }
            if (B4_Gain_Parameter.RealValue < -18 || B4_Gain_Parameter.RealValue > 18)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB4Change Out of range {0}", B4_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B4_Gain_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 5 counterpart of EqByPassB2Change, using B5_Gain and the same -18 to 18 limits.
        /// </summary>
        public void EqByPassB5Change(ushort value)
        {
            EqB5ByPassed = value;
            if (value == 0)
            {
                B5_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                B5_Gain_Parameter.RealValue = B5_Gain;
            }
            if (B5_Gain_Parameter.RealValue < -18 || B5_Gain_Parameter.RealValue > 18)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB5Change Out of range {0}", B5_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B5_Gain_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Mirrors EqByPassB1Change for band 6: the value goes to the on flag as 0 or 1, with no
        /// gain and no range check involved.
        /// </summary>
        public void EqByPassB6Change(ushort value)
        {
            EqB6ByPassed = value;
            if (value == 0)
            {
                B6_On_Parameter.RealValue = 0;
            }
            else
            {
                B6_On_Parameter.RealValue = 1;
            }
            B6_On_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// The frequency is checked before RealValue is touched, so a rejected call leaves the
        /// DspDriver exactly as the last accepted call set it.
        /// </summary>
        public void EqFreqB1Change(float value)
        {
            // Accepted range is 10 to 22000 inclusive. An out-of-range value is logged and
            // ignored, and the parameter keeps its previous value.
            if (value < 10 || value > 22000)
            {
                 Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>  EqFreqB1Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B1_Freq_Parameter.RealValue = value;
            B1_Freq_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Same check and send as EqFreqB1Change, applied to band 2's frequency parameter.
        /// </summary>
        public void EqFreqB2Change(float value)
        {
            if (value < 10 || value > 22000)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>  EqFreqB2Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B2_Freq_Parameter.RealValue = value;
            B2_Freq_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Same check and send as EqFreqB1Change, applied to band 3's frequency parameter.
        /// </summary>
        public void EqFreqB3Change(float value)
        {
            if (value < 10 || value > 22000)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB3Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B3_Freq_Parameter.RealValue = value;
            B3_Freq_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Because of the higher lower limit, a request of 15 is accepted for bands 1, 2, 3, 5 and
        /// 6 but is logged and dropped here.
        /// </summary>
        public void EqFreqB4Change(float value)
        {
            // Band 4's lower limit is 20, not the 10 used by the other bands.
            if (value < 20 || value > 22000)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB4Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B4_Freq_Parameter.RealValue = value;
            B4_Freq_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Same check and send as EqFreqB1Change, applied to band 5's frequency parameter.
        /// </summary>
        public void EqFreqB5Change(float value)
        {
            if (value < 10 || value > 22000)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB5Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B5_Freq_Parameter.RealValue = value;
            B5_Freq_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Same check and send as EqFreqB1Change, applied to band 6's frequency parameter.
        /// </summary>
        public void EqFreqB6Change(float value)
        {
            if (value < 10 || value > 22000)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB6Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B6_Freq_Parameter.RealValue = value;
            B6_Freq_Parameter.UpdateSmDsp();
        }
        public void EqGainB1Change(float value)
        {
        }
        public void EqGainB2Change(float value)
        {
            // Stored before the range check, so a rejected value is still the one EqByPassB2Change
            // tries to restore. That method then checks the range again.
            B2_Gain = value;
            // While the band is off, Zero_dBs is sent in place of the requested gain.
            if (EqB2ByPassed == 0)
            {
                B2_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                B2_Gain_Parameter.RealValue = value;
            }
            // The check is on the requested gain, not the value sent. So while the band is off, a
            // request of 25 is still logged and nothing is sent, while a request of 6 sends
            // Zero_dBs.
            if (value < -18 || value > 18)
            {
                 Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB2Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            // Reached only when the request is within range, and it sends whichever value the
            // bypass branch chose above.
            B2_Gain_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 3 counterpart of EqGainB2Change: the request is stored, Zero_dBs takes its place
        /// while EqB3ByPassed is 0, and the range check on the request decides whether anything is
        /// sent.
        /// </summary>
        public void EqGainB3Change(float value)
        {
            // Stored even if it is rejected below, so EqByPassB3Change later retries this value
            // and logs it again if it is out of range.
            B3_Gain = value;
            if (EqB3ByPassed == 0)
            {
                B3_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                B3_Gain_Parameter.RealValue = value;
            }
            // The limits are inclusive: -18 and 18 are sent, while 18.5 is logged and dropped.
            if (value < -18 || value > 18)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB3Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B3_Gain_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 4 counterpart of EqGainB2Change, reading EqB4ByPassed and storing into B4_Gain for
        /// EqByPassB4Change.
        /// </summary>
        public void EqGainB4Change(float value)
        {
            B4_Gain = value;
            if (EqB4ByPassed == 0)
            {
                B4_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                B4_Gain_Parameter.RealValue = value;
            }
            if (value < -18 || value > 18)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB4Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B4_Gain_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 5 counterpart of EqGainB2Change, reading EqB5ByPassed and storing into B5_Gain for
        /// EqByPassB5Change.
        /// </summary>
        public void EqGainB5Change(float value)
        {
            B5_Gain = value;
            if (EqB5ByPassed == 0)
            {
                B5_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
            {
                B5_Gain_Parameter.RealValue = value;
            }
            if (value < -18 || value > 18)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB5Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B5_Gain_Parameter.UpdateSmDsp();
        }
        public void EqGainB6Change(float value)
        {
        }
        public void EqQB1Change(float value)
        {
        }
        /// <summary>
        /// The limit 0.3 is a double, so the float argument is widened before the comparison. 0.3f
        /// widens to slightly above 0.3 and is therefore accepted.
        /// </summary>
        public void EqQB2Change(float value)
        {
            // Accepted Q is 0.3 to 15 inclusive. Anything else is logged and ignored.
            if (value < 0.3 || value > 15)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB2Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B2_Q_Parameter.RealValue = value;
            B2_Q_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Same Q limits and send as EqQB2Change, applied to band 3.
        /// </summary>
        public void EqQB3Change(float value)
        {
            if (value < 0.3 || value > 15)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB3Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B3_Q_Parameter.RealValue = value;
            B3_Q_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Same Q limits and send as EqQB2Change, applied to band 4.
        /// </summary>
        public void EqQB4Change(float value)
        {
            if (value < 0.3 || value > 15)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB4Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B4_Q_Parameter.RealValue = value;
            B4_Q_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Same Q limits and send as EqQB2Change, applied to band 5.
        /// </summary>
        public void EqQB5Change(float value)
        {
            if (value < 0.3 || value > 15)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB5Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                return;
            }
            B5_Q_Parameter.RealValue = value;
            B5_Q_Parameter.UpdateSmDsp();
        }
        public void EqQB6Change(float value)
        {
        }
        /// <summary>
        /// Type values are sent exactly as given, with no range check; the ushort converts
        /// implicitly to RealValue.
        /// </summary>
        public void EqTypeB1Change(ushort value)
        {
            B1_Type_Parameter.RealValue = value;
            B1_Type_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Shares band 2's type parameter with ChangeLoShelf, and the later of the two calls wins.
        /// </summary>
        public void EqTypeB2Change(ushort value)
        {
            B2_Type_Parameter.RealValue = value;
            B2_Type_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 3 type, sent unchecked just like the band 1 version.
        /// </summary>
        public void EqTypeB3Change(ushort value)
        {
            B3_Type_Parameter.RealValue = value;
            B3_Type_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 4 type, sent unchecked just like the band 1 version.
        /// </summary>
        public void EqTypeB4Change(ushort value)
        {
            B4_Type_Parameter.RealValue = value;
            B4_Type_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Shares band 5's type parameter with ChangeHiShelf, and the later of the two calls wins.
        /// </summary>
        public void EqTypeB5Change(ushort value)
        {
            B5_Type_Parameter.RealValue = value;
            B5_Type_Parameter.UpdateSmDsp();
        }
        /// <summary>
        /// Band 6 type, sent unchecked just like the band 1 version.
        /// </summary>
        public void EqTypeB6Change(ushort value)
        {
            B6_Type_Parameter.RealValue = value;
            B6_Type_Parameter.UpdateSmDsp();
        }

        /// <summary>
        /// Gives all 24 parameters the same module id.
        /// </summary>
        public void SetModuleID(uint id)
        {
            // No change method sets ModuleID, so every send uses whatever this call last gave, and
            // calling it again moves all 24 parameters to the new id together.
            B1_Freq_Parameter.ModuleID = id;
            B1_Slope_Parameter.ModuleID = id;
            B1_Type_Parameter.ModuleID = id;
            B1_On_Parameter.ModuleID = id;
            B2_Gain_Parameter.ModuleID = id;
            B2_Freq_Parameter.ModuleID = id;
            B2_Q_Parameter.ModuleID = id;
            B2_Type_Parameter.ModuleID = id;
            B3_Gain_Parameter.ModuleID = id;
            B3_Freq_Parameter.ModuleID = id;
            B3_Q_Parameter.ModuleID = id;
            B3_Type_Parameter.ModuleID = id;
            B4_Gain_Parameter.ModuleID = id;
            B4_Freq_Parameter.ModuleID = id;
            B4_Q_Parameter.ModuleID = id;
            B4_Type_Parameter.ModuleID = id;
            B5_Gain_Parameter.ModuleID = id;
            B5_Freq_Parameter.ModuleID = id;
            B5_Q_Parameter.ModuleID = id;
            B5_Type_Parameter.ModuleID = id;
            B6_Freq_Parameter.ModuleID = id;
            B6_Slope_Parameter.ModuleID = id;
            B6_Type_Parameter.ModuleID = id;
            B6_On_Parameter.ModuleID = id;
        }
    }
}
