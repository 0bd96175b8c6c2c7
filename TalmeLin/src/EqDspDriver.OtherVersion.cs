using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib;
// The etypes dsp shared Dsp class library [for translating from physical units to dsp host format]
using DspHost.Library;

namespace TalmeLin
{
	/// <summary>
	/// Owns the DspDriver objects for six EQ bands of one channel. B2 to B5 carry gain, frequency,
	/// Q and type; B1 and B6 carry on, frequency, slope and type. SetModuleID must run before any
	/// setter sends.
	/// </summary>
	public class EqDspDriver
	{
		#region & Module instances ------------------------------

		// DSP Flow Chart for ch. EQ :
		// ED_03,Reg,1,(95,99) -> (100) -> (101) (ED_01 segment) ENABLE Parameter-id=(80) dep on B3 Type,
		// ED_06,Reg,1,(104,108) -> (109) [ed_01...4] -> (110) [ed_01...7] ENABLE Parameter-id=(89) dep on B6 Type

		/// <history>
		/// [-61] Frequency band 1: (19Hz - 160Hz) 
		/// "Hp Frequency"
		/// ED_01-00 Type-Mode = LP6dB (used only in segment 1) 
		/// ED_01-01 Restart = 0, Acc =1, FA=0 (segment 1)
		/// ED_01-02 T0 = 7 (segment 1)
		/// ED_01-03 T1 = (FilterLowParameter1)
		/// ED_01-04 A0 = 0 (segment 1)
		/// ED_01-05 A1 = 5 (max) (segment 1)
		/// ED_01-06 B0 = 0 (segment 1)
		/// ED_01-07 B1 = 5 (max) (segment 1)
		/// ED_01-14 R0 = 0 (segment 1)
		/// ED_01-15 R1 = 0 (segment 1)
		/// ED_01-16 R2 = 0 (segment 1)
		///[-62] "Hp Slope": ED_01-08 Type = 1 pole (6dB)
		///  dep: [-64] Eq1 Type:(Low Cut(12 dB / oct),Mid Eq,Hi Cut(12 dB / oct)) [=>(-89)stat = O]
		/// <param name="HpOn">[-63] Hp On/Off:ED_01-19 Temp Onoff (used both segments) aka LoShelfOn Eq1 Mode(LF Hp On:O//Off:I)</param>
		/// ( ED_01-17 Mode Special / from V4 = "Mode Eq1 Mode[O=Type,H.C.1=GainLin//HiCut,L.C.1=GainLin//LoCut]")
		/// ED_01-17 Mode Special (used both segments).
		/// ED_01-18 Temp Ena-Byp (used both segments)
		/// ED_01-19 Temp Onoff (used both segments)
		/// </param>
		/// "Volume control unit",1,1,"LinearFaderOper","_VolumeControlUnit.BitmapID=5236",5236
		/// P-id=(93) Mute: Controlled via Automixer (behind automixer at fader)....<br>
		/// Control-Id=1700 (A1 Mute in range 1700..1799 need individual ids) send to-> P-id=(122) CONTROL SEG - 1 = 
		/// (DE01-00Commit: Commit Control normally = 0)
		/// individual id's: 1701 -> P-id=(123) ZeroCrossing Mute),1702 ->P-id=(124) Master Value (Normally = 0) 
		/// 1703 -> P-id=(125) FaderFast,1704 -> P-id=(126) FormerValue (Normally = 0) 
		/// 1706 -> P-id=(127) Smoothening Step Long,1707 -> P-id=(128) Smoothening Step Short 
		///  <param name="nowait">
		/// <para>"OutputType.Routes"=(3), "OutputType.ImplicitSubPathWithChannel"=(8)                 </para>
		/// <para>pint_dir_path = "/ACC2/DE_02/DE01" TARGET                                            </para>
		/// <para>ch.Eq. (2x102 79 = 204 + 6 = 0x0ce) ==> (20)0x019(4a) stereoaudio Eq ch.Note=[Cell
		/// nr=(1..20) ==> each cell may contain one or more parameter nr]                             </para>
		/// <para>nr19=default String PATH = "/ACC2/DE02/DE01:"=TargetAdress, and here again we have
		/// an alternative "String route" = "0.63.0" = "0x00: 0x3f: 0x00"=BitmapID=16320...</para>
		/// </param> 
		/// </history>
		private DspDriver B1_Freq_Parameter;
		private DspDriver B1_On_Parameter;
		private DspDriver B1_Slope_Parameter;
		private DspDriver B1_Type_Parameter;

		/// <history>
		/// [-69] "LP Frequency",
		///  ED_03-07 Mode Special = Eq1 Mode,
		///  ED_03-08 T0 (used both segments, direct via Eq changes coefficients only if =0/no beat parameter)
		///  ED_03-09 T1  != (FilterLowParameter1),
		///  ED_03-10 A0 = 1 (BEAT mode),
		///  ED_03-11 2x13 * A1,B0,B1 (use in no beat mode)
		///  ED_03-15 R0 = 0 (segment 1)
		///  ED_03-16 R1 = 2^31-1 (how quickly variable T is sent to ch.EQ)
		///  ED_03-17 R2 = 0 (Frequency)
		/// </history>
		private DspDriver B2_Freq_Parameter;
        /// <history>
        /// [-70] "LP Gain",
        ///  ED_03-09 T1  != (SomeLowCorrectionCurve(Parameter1)
        /// </history>
        private float B2_Gain;
        /// <summary>
        /// B2_Gain and the gains of B3 to B5 keep the last panel gain so that removing the bypass
        /// can restore it; the parameter itself holds DspDriver.Zero_dBs while bypassed.
        /// </summary>
        private DspDriver B2_Gain_Parameter;
		/// <history>
		/// [-71] must be powers of 2, i.e. 1,2,4,8,16,32:
		/// default assembly = 4 => 48dB: ED_03:12 2x13 * A2,B2 (Q-factors) = (384,576,768,960,1150) 
		/// where first element = 8x multiplication factor Q => [2/4/6/8/10]; patched: use only static Q in this project,
		///  ED_03:12: B2 = 960,A2 = 1024 (Q-factors in dBs [16,18,28(?),...])
		/// </history>
		private DspDriver B2_Q_Parameter;
		/// <history>[-72] "LP Type" [Low Shelf,Bell],"dB 12 ","dB 24 "
		///  ED_03:07 Type = 0,1,2 = dB 12,dB 24 (enum incorrect in param file),
		///  ED_03:08 T0 = 7 (used both segments, direct via Eq changes coefficients only if = 0/no
		///  beat parameter)
		/// </history>
		private DspDriver B2_Type_Parameter;

		/// <history>
		/// [-74] "HP Frequency",
		///  ED_03-07 Mode Special = Eq1 Mode,
		///  ED_03-08 T0 (used both segments, direct via Eq changes coefficients only if =0/no beat parameter)
		///  ED_03-09 T1  != (FilterLowParameter1),
		///  ED_03-10 A0 = 1 (BEAT mode),
		///  ED_03-11 2x13 * A1,B0,B1 (use in no beat mode)
		///  ED_03-15 R0 = 0 (segment 1)
		///  ED_03-16 R1 = 2^31-1 (how quickly variable T is sent to ch.EQ)
		///  ED_03-17 R2 = 0 (Frequency)
		/// </history>
		private DspDriver B3_Freq_Parameter;
        /// <history>[-75] "HP Gain",
        ///  ED_03-09 T1  != (SomeLowCorrectionCurve(Parameter1)
        /// </history>
        private float B3_Gain;
        private DspDriver B3_Gain_Parameter;
		/// <history>
		/// [-76] must be powers of 2, i.e. 1,2,4,8,16,32:
		/// default assembly = 4 => 48dB: ED_03:12 2x13 * A2,B2 (Q-factors) = (384,576,768,960,1150) 
		/// where first element = 8x multiplication factor Q => [2/4/6/8/10]; patched: use only static Q in this project,
		///  ED_03:12: B2 = 960,A2 = 1024 (Q-factors in dBs [16,18,28(?),...])
		/// </history>
		private DspDriver B3_Q_Parameter;
		/// <history>[-77] "HP Type" [Hi Shelf,Bell],"dB 12 ","dB 24 7.lang!Prm 7.lang!Prm
		///  ED_03:07 Type = 0,1,2 = dB 12,dB 24 (enum incorrect in param file),
		///  ED_03:08 T0 = 7 (used both segments, direct via Eq changes coefficients only if = 0/no
		///  beat parameter)
		/// </history>
		private DspDriver B3_Type_Parameter;

		/// <history>
		/// [-79] "Mid Frequency",
		///  ED_03-07 Mode Special = Eq1 Mode,
		///  ED_03-08 T0 (used both segments, direct via Eq changes coefficients only if =0/no beat parameter)
		///  ED_03-09 T1  != (FilterLowParameter1),
		///  ED_03-10 A0 = 1 (BEAT mode),
		///  ED_03-11 2x13 * A1,B0,B1 (use in no beat mode)
		///  ED_03-15 R0 = 0 (segment 1)
		///  ED_03-16 R1 = 2^31-1 (how quickly variable T is sent to ch.EQ)
		///  ED_03-17 R2 = 0 (Frequency)
		/// </history>
		private DspDriver B4_Freq_Parameter;
        /// <history>[-80] "Mid Gain",
        ///  ED_03-09 T1  != (SomeLowCorrectionCurve(Parameter1)
        /// </history>
        private float B4_Gain;
        private DspDriver B4_Gain_Parameter;
		/// <history>
		/// [-81] Mid Q must be powers of 2, i.e. 1,2,4,8,16,32:
		/// default assembly = 4 => 48dB: ED_03:12 2x13 * A2,B2 (Q-factors) = (384,576,768,960,1150) 
		/// where first element = 8x multiplication factor Q => [2/4/6/8/10]; patched: use only static Q in this project,
		///  ED_03:12: B2 = 960,A2 = 1024 (Q-factors in dBs [16,18,28(?),...])
		/// </history>
		private DspDriver B4_Q_Parameter;
		/// <history>[-82] "Mid Type" (Memory residue)[Hi Shelf,Bell],"dB 12 ","dB 24 7.lang!Prm 7.lang!Prm
		///  ED_03:07 Type = 0,1,2 = dB 12,dB 24 (enum incorrect in param file),
		///  ED_03:08 T0 = 7 (used both segments, direct via Eq changes coefficients only if = 0/no
		///  beat parameter)
		/// </history>
		private DspDriver B4_Type_Parameter;

		/// <history>
		/// [-84] "Hi Frequency"
		/// ED_06-00 Type-Mode = LP6dB (used only in segment 1) 
		/// ED_06-01 Restart = 0, Acc =1, FA=0 (segment 1)
		/// ED_06-02 T0 = 7 (segment 1)
		/// ED_06-03 T1 = (FilterHighParameter1)
		/// ED_06-04 A0 = 0 (segment 1)
		/// ED_06-05 A1 = 5 (max) (segment 1)
		/// ED_06-06 B0 = 0 (segment 1)
		/// ED_06-07 B1 = 5 (max) (segment 1)
		/// ED_01-14 R0 = 0 (segment 1)
		/// ED_01-15 R1 = 0 (segment 1)
		/// ED_01-16 R2 = 0 (segment 1)
		/// </history>
		private DspDriver B5_Freq_Parameter;
        /// <history>[-85] "Hi Gain"dB,
        ///  ED_03-09 T1  != (SomeLowCorrectionCurve(Parameter1)
        /// </history>
        private float B5_Gain;
        private DspDriver B5_Gain_Parameter;
		/// <history>
		/// [-86] "Hi Q" must be powers of 2, i.e. 1,2,4,8,16,32:
		/// default assembly = 4 => 48dB: ED_03:12 2x13 * A2,B2 (Q-factors) = (384,576,768,960,1150) 
		/// where first element = 8x multiplication factor Q => [2/4/6/8/10]; patched: use only static Q in this project,
		///  ED_03:12: B2 = 960,A2 = 1024 (Q-factors in dBs [16,18,28(?),...])
		/// </history>
		private DspDriver B5_Q_Parameter;
		/// <history>[-87] Hi Type [Hi Shelf,Bell],"dB 12 ","dB 24 "
		///  ED_03:07 Type = 0,1,2 = dB 12,dB 24 (enum incorrect in param file),
		///  ED_03:08 T0 = 7 (used both segments, direct via Eq changes coefficients only if = 0/no
		///  beat parameter)
		/// </history>
		private DspDriver B5_Type_Parameter;

		private DspDriver B6_Freq_Parameter;
		private DspDriver B6_On_Parameter;
		private DspDriver B6_Slope_Parameter;
		private DspDriver B6_Type_Parameter;

		/// <history>
		/// [H_Shelf_On,...Eq BPass,...] "HP Switch",
		/// [-89] eq_enable ED_03:94-95 (Note: MAYBE use ONLY on none-audioRack channels. It is already enabled in graphic EQ)
		/// ED_06-06 Enable 
		/// </history>
		private ushort EqB1ByPassed = 0;
		/// <history>
		/// [-63] "Hp Switch",
		/// [-90] "Hp Enable" obsolete	ED_03-18 Eq1 Mode ("Inactive" =0 | "Bypassed" = 1 | "Full Mode" = 2)
		/// individual ID-'s (=(2x13) to B... parameter register numbers) ED_03-15.16 Type On/Byp/off
		///  Eq1 Mode = Mode of mode3 in use in this build...
		/// </history>
		private ushort EqB2ByPassed = 0;
		private ushort EqB3ByPassed = 0;
		private ushort EqB4ByPassed = 0;
		private ushort EqB5ByPassed = 0;
		/// <history>[-89] "Lp Enable",obsolete
		/// PATCH: ED_06-09 Mode Special * use: Restart = 0, Acc =1, FA = 0; finally set = I <==> == 0!
		/// </history>
		private ushort EqB6ByPassed = 0;
		#endregion

		#region & Constructor ----------------------------------
		public EqDspDriver()
		{
			#region ### Init ------------------------------
            // [-61] Lp Freq ==> ED_01: Eq1 filter (7-type o/ passes): -  "RESET" T0=7 ==> T1
			// Composit Dsp Drivers that handle the conversion from client GUI model object to 32-bit dsp unit
			B1_Freq_Parameter = new DspDriver();
			B1_Slope_Parameter = new DspDriver();
			B1_Type_Parameter = new DspDriver();
			B1_On_Parameter = new DspDriver();

            // 102..107 Parameter-group nr 3 ==> ED_03: Eq1 filter (8-type o/ passes): -  "Step,Beat" Acc=1 ==> B2+(T0,T1,A0,A1),B0,B1,B2)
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

            // 109..114 Parameter-group nr 6 ==> ED_06: Eq1 filter (4-type o/ passes): -  "RESET" T0=7 ==> T1
            B5_Gain_Parameter = new DspDriver();
			B5_Freq_Parameter = new DspDriver();
			B5_Q_Parameter = new DspDriver();
			B5_Type_Parameter = new DspDriver();
			B6_Freq_Parameter = new DspDriver();
			B6_Slope_Parameter = new DspDriver();
			B6_Type_Parameter = new DspDriver();
			B6_On_Parameter = new DspDriver();
			#endregion
			#region ### Initialize Driver Parameter ID -------------

			#region ### EQ init Parameter ID -------

            //  ED_06-00 Mode Type  obs! ?? na ?? Should use DynamicsDspDriver [-2]nd ??;
            B1_On_Parameter.ParameterID = 64;
			B1_Freq_Parameter.ParameterID = 61;
			B1_Slope_Parameter.ParameterID = 62;      // Bilinear = 0; Pre-warped BL = 1
			// Each type parameter has its own ID under the one module ID shared by all drivers.
			B1_Type_Parameter.ParameterID = 63;       // unique individual id's needed !!!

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
			B4_Type_Parameter.ParameterID = 82;       // NO "B4_Slope": Bilinear = 0; Pre-warped BL = 1

			B5_Gain_Parameter.ParameterID = 85;
			B5_Freq_Parameter.ParameterID = 84;
			B5_Q_Parameter.ParameterID = 86;
			B5_Type_Parameter.ParameterID = 87;

			B6_On_Parameter.ParameterID = 68;
			B6_Freq_Parameter.ParameterID = 65;
			B6_Slope_Parameter.ParameterID = 66;
			B6_Type_Parameter.ParameterID = 67;

            #endregion 
			#endregion
		}
		#endregion

		#region ### Public driver methods ------------------------

		/// <summary>
		/// Any non-zero value sends type 4 for band 5 and 0 sends type 1; ChangeLoShelf uses 3 for
		/// band 2, so the shelf type numbers differ per band.
		/// </summary>
		public void ChangeHiShelf(int value)
		{
			if (value == 0)
			{
				this.B5_Type_Parameter.RealValue = 1;
				this.B5_Type_Parameter.UpdateSmDsp();
			}
			else
			{
				this.B5_Type_Parameter.RealValue = 4;
				this.B5_Type_Parameter.UpdateSmDsp();
			}
		}

		public void ChangeLoShelf(int value)
		{
			if (value == 0)
			{
				this.B2_Type_Parameter.RealValue = 1;
				this.B2_Type_Parameter.UpdateSmDsp();
			}
			else
			{
				this.B2_Type_Parameter.RealValue = 3;
				this.B2_Type_Parameter.UpdateSmDsp();
            }
		}

		/// <summary>
		/// Unlike B2 to B5, bands 1 and 6 switch an on parameter directly: 0 sends off and any
		/// other value sends on.
		/// </summary>
		public void EqByPassB1Change(ushort value)
		{
			this.EqB1ByPassed = value;
			if (value == 0)
			{
				this.B1_On_Parameter.RealValue = 0;
			}
			else
			{
				this.B1_On_Parameter.RealValue = 1;
			}
			this.B1_On_Parameter.UpdateSmDsp();
		}

		/// <summary>
		/// Restores the stored gain or sends Zero_dBs, then applies the same ±18 dB limit as
		/// EqGainB2Change. A stored gain outside that range is only logged and the processor keeps
		/// its previous gain.
		/// </summary>
		public void EqByPassB2Change(ushort value)
		{
			this.EqB2ByPassed = value;
			if (value == 0)
			{
                this.B2_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
			{
				this.B2_Gain_Parameter.RealValue = this.B2_Gain;
			}

            // Zero_dBs is taken to be within ±18, so the bypass branch is expected to pass this
            // check.
            if ((this.B2_Gain_Parameter.RealValue < -18) || (this.B2_Gain_Parameter.RealValue > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB2Change Out of range {0}", this.B2_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B2_Gain_Parameter.UpdateSmDsp();
            }
		}

		public void EqByPassB3Change(ushort value)
		{
			this.EqB3ByPassed = value;
			if (value == 0)
			{
                this.B3_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
			else
			{
				this.B3_Gain_Parameter.RealValue = this.B3_Gain;
			}

            if ((this.B3_Gain_Parameter.RealValue < -18) || (this.B3_Gain_Parameter.RealValue > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB3Change Out of range {0}", this.B3_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B3_Gain_Parameter.UpdateSmDsp();
            }
		}

		public void EqByPassB4Change(ushort value)
		{
			this.EqB4ByPassed = value;
			if (value == 0)
			{
                this.B4_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
			else
			{
				this.B4_Gain_Parameter.RealValue = this.B4_Gain;
            }

            if ((this.B4_Gain_Parameter.RealValue < -18) || (this.B4_Gain_Parameter.RealValue > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB4Change Out of range {0}", this.B4_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B4_Gain_Parameter.UpdateSmDsp();
            }
		}

		public void EqByPassB5Change(ushort value)
		{
			this.EqB5ByPassed = value;
			if (value == 0)
			{
                this.B5_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
			else
			{
				this.B5_Gain_Parameter.RealValue = this.B5_Gain;
			}

            if ((this.B5_Gain_Parameter.RealValue < -18) || (this.B5_Gain_Parameter.RealValue > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqByPassB5Change Out of range {0}", this.B5_Gain_Parameter.RealValue), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B5_Gain_Parameter.UpdateSmDsp();
            }
		}

		public void EqByPassB6Change(ushort value)
		{
			this.EqB6ByPassed = value;
			if (value == 0)
			{
				this.B6_On_Parameter.RealValue = 0;
			}
			else
			{
				this.B6_On_Parameter.RealValue = 1;
			}
			this.B6_On_Parameter.UpdateSmDsp();
		}

		/// <summary>
		/// FilterLowParameter1 -> calculated frequencies in analog unity
		/// From V4.0:
		///	   Value to LF filter frequency is control value squared *32 Hz (13.856Hz .. 56Hz)
		/// </summary>
		/// <param name="value"></param>
		public void EqFreqB1Change(float value)
		{
			// Values outside 10 to 22000 Hz are logged and dropped, so the processor keeps the
			// last accepted frequency. Band 4 uses a lower bound of 20 Hz instead of 10.
			if (value < 10 || value > 22000)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>  EqFreqB1Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B1_Freq_Parameter.RealValue = value;
				this.B1_Freq_Parameter.UpdateSmDsp();
			}
		}

		/// <param name="value"></param>
		public void EqFreqB2Change(float value)
		{
			if (value < 10 || value > 22000)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>  EqFreqB2Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B2_Freq_Parameter.RealValue = value;
				this.B2_Freq_Parameter.UpdateSmDsp();
			}
		}

		/// <param name="value"></param>
		public void EqFreqB3Change(float value)
		{
			if (value < 10 || value > 22000)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB3Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B3_Freq_Parameter.RealValue = value;
				this.B3_Freq_Parameter.UpdateSmDsp();
			}
		}

		/// <param name="value"></param>
		public void EqFreqB4Change(float value)
		{
			if (value < 20 || value > 22000)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB4Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B4_Freq_Parameter.RealValue = value;
				this.B4_Freq_Parameter.UpdateSmDsp();
			}
		}
		/// <param name="value"></param>
		public void EqFreqB5Change(float value)
		{
			if (value < 10 || value > 22000)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB5Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B5_Freq_Parameter.RealValue = value;
				this.B5_Freq_Parameter.UpdateSmDsp();
			}
		}
		/// <param name="value"></param>
		public void EqFreqB6Change(float value)
		{
			if (value < 10 || value > 22000)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqFreqB6Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B6_Freq_Parameter.RealValue = value;
				this.B6_Freq_Parameter.UpdateSmDsp();
			}
		}
		/// <summary>
		/// FilterLowParameter2-> 11dB dynamic range available in +20db gain model prmFilter_LF; 
		/// in +4dB prm. gain model all prm for Filter_LF &amp; Filter_HF: Frequency = 3Hz + 1991.3 Hz*(value^0.55), 
		/// Gain VC696=0 / VC698/9=0
		/// </summary>
		/// <param name="value">CorrectionCurveParameter1 Smoothening for digital GUI low side filter level control</param>
		public void EqGainB1Change(float value)
		{ }
		/// <param name="value"></param>
		public void EqGainB2Change(float value)
		{
            // The gain is stored before the range check, so an out-of-range value is remembered
            // and later logged again by EqByPassB2Change instead of being sent.
            this.B2_Gain = value;

			if (this.EqB2ByPassed == 0)
			{
                this.B2_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
			else
			{
				this.B2_Gain_Parameter.RealValue = value;
			}

			// The check uses the panel value, not the value set above. While bypassed an
			// out-of-range value therefore also blocks sending Zero_dBs, although RealValue has
			// already been changed locally.
			if ((value < -18) || (value > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB2Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B2_Gain_Parameter.UpdateSmDsp();
            }

		}

		/// <param name="value"></param>
		public void EqGainB3Change(float value)
		{
            this.B3_Gain = value;

			if (this.EqB3ByPassed == 0)
            {
                this.B3_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
			{
				this.B3_Gain_Parameter.RealValue = value;
			}

            if ((value < -18) || (value > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB3Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B3_Gain_Parameter.UpdateSmDsp();
            }
		}

		/// <param name="value"></param>
		public void EqGainB4Change(float value)
		{
            this.B4_Gain = value;

			if (this.EqB4ByPassed == 0)
			{
                this.B4_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
			{
				this.B4_Gain_Parameter.RealValue = value;
			}

            if ((value < -18) || (value > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB4Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B4_Gain_Parameter.UpdateSmDsp();
            }
		}
		/// <param name="value"></param>
		public void EqGainB5Change(float value)
		{

            this.B5_Gain = value;

			if (this.EqB5ByPassed == 0)
			{
                this.B5_Gain_Parameter.RealValue = DspDriver.Zero_dBs;
            }
            else
			{
				this.B5_Gain_Parameter.RealValue = value;
			}

            if ((value < -18) || (value > 18))
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqGainB5Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            else
            {
                this.B5_Gain_Parameter.UpdateSmDsp();
            }
        }
		/// <param name="value"></param>
		public void EqGainB6Change(float value)
		{ }
		/// <param name="value"></param>
		public void EqQB1Change(float value)
		{ }
		/// <param name="value">Range 0...16; "8X Q Multiplication"?: type: 0=LP6dB,1=LP12dB,2=LP18dB,3=LP24dB,4= - = HighPass X dB V/Oct</param>
		public void EqQB2Change(float value)
		{
			// Q values outside 0.3 to 15 are logged and dropped; the processor keeps the last
			// accepted Q.
			if (value < 0.3 || value > 15)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB2Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B2_Q_Parameter.RealValue = value;
				this.B2_Q_Parameter.UpdateSmDsp();
			}
		}
		/// <param name="value">Range 0...16</param>
		public void EqQB3Change(float value)
		{
			if (value < 0.3 || value > 15)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB3Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B3_Q_Parameter.RealValue = value;
				this.B3_Q_Parameter.UpdateSmDsp();
			}
		}
		/// <param name="value">Range 0...16</param>
		public void EqQB4Change(float value)
		{
			if (value < 0.3 || value > 15)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB4Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B4_Q_Parameter.RealValue = value;
				this.B4_Q_Parameter.UpdateSmDsp();
			}
		}
		/// <param name="value">Range 0...16</param>
		public void EqQB5Change(float value)
		{
			if (value < 0.3 || value > 15)
			{
				Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>> EqQB5Change Out of range {0}", value), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			else
			{
				this.B5_Q_Parameter.RealValue = value;
				this.B5_Q_Parameter.UpdateSmDsp();
			}
		}
		/// <param name="value"></param>
		public void EqQB6Change(float value)
		{ }

		/// <history>
		/// Corr: FilterLowParameter4 -> different List number on export to lspHostLib Prm.- Need damage control to file. (= 0..5)
		/// </history>
		/// <param name="value">type shelving (0..6) = -> {"LP6dB", "LP12dB", "LP18dB", "LP24dB", "VoctHp12db", "(Shelving) Low Shelf", "(Shelving) High Shelf", (LADR parm used to switch filters))}</param>
		public void EqTypeB1Change(ushort value)
		{
			// The type setters store the value and send it to the processor.
			this.B1_Type_Parameter.RealValue = value;
			this.B1_Type_Parameter.UpdateSmDsp();
		}
		/// <param name="value"></param>
		public void EqTypeB2Change(ushort value)
		{
			this.B2_Type_Parameter.RealValue = value;
			this.B2_Type_Parameter.UpdateSmDsp();
		}
		/// <param name="value"></param>
		public void EqTypeB3Change(ushort value)
		{
			this.B3_Type_Parameter.RealValue = value;
			this.B3_Type_Parameter.UpdateSmDsp();
		}
		/// <param name="value"></param>
		public void EqTypeB4Change(ushort value)
		{
			this.B4_Type_Parameter.RealValue = value;
			this.B4_Type_Parameter.UpdateSmDsp();
		}
		/// <param name="value"></param>
		public void EqTypeB5Change(ushort value)
		{
			this.B5_Type_Parameter.RealValue = value;
			this.B5_Type_Parameter.UpdateSmDsp();
		}
		/// <param name="value"></param>
		public void EqTypeB6Change(ushort value)
		{
			this.B6_Type_Parameter.RealValue = value;
			this.B6_Type_Parameter.UpdateSmDsp();
		}
		#endregion

		#region & Module driver methods -----------------------------
		/// <summary>
		/// Must be called after instance is created! [Is the responsibility of using class]
		/// </summary>
		/// <param name="id">Value returned from Backplane.AddModule(...)</param>
		public void SetModuleID(uint id)
		{
			// Every band parameter must get the same id; one left out keeps its default module ID
			// and its updates are addressed there.
			this.B1_Freq_Parameter.ModuleID = id;
			this.B1_Slope_Parameter.ModuleID = id;
			this.B1_Type_Parameter.ModuleID = id;
			this.B1_On_Parameter.ModuleID = id;

			this.B2_Gain_Parameter.ModuleID = id;
			this.B2_Freq_Parameter.ModuleID = id;
			this.B2_Q_Parameter.ModuleID = id;
			this.B2_Type_Parameter.ModuleID = id;

			this.B3_Gain_Parameter.ModuleID = id;
			this.B3_Freq_Parameter.ModuleID = id;
			this.B3_Q_Parameter.ModuleID = id;
			this.B3_Type_Parameter.ModuleID = id;
			this.B4_Gain_Parameter.ModuleID = id;
			this.B4_Freq_Parameter.ModuleID = id;
			this.B4_Q_Parameter.ModuleID = id;
			this.B4_Type_Parameter.ModuleID = id;

			this.B5_Gain_Parameter.ModuleID = id;
			this.B5_Freq_Parameter.ModuleID = id;
			this.B5_Q_Parameter.ModuleID = id;
			this.B5_Type_Parameter.ModuleID = id;
			this.B6_Freq_Parameter.ModuleID = id;
			this.B6_Slope_Parameter.ModuleID = id;
			this.B6_Type_Parameter.ModuleID = id;
			this.B6_On_Parameter.ModuleID = id;
		}
		#endregion
	}
}
