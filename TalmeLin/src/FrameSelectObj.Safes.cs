/*
 * Sets automation-safe flags on an input or output channel's state variables. It works either from
 * a packed byte block or from one boolean applied to chosen message groups. SetAssignSafe applies
 * the block and repeats it on the paired channel. AssignFullSafeData walks fixed group lists in
 * order and uses one byte per group, so the byte layout must follow the order of InputGainA/B/AB,
 * InputList and OutputList. Mic amp and output name entries go through their own section methods
 * instead of the flag, and input bus safes also depend on device state variables read per output
 * channel.
 */
using System;
using System.Collections.Generic;


using GalritraClassLib.Properties;

using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;

using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin {
	public partial class FrameSelectObj : AudioObject {
		/// <summary>
		/// Underlying values are implicit, 0 through 3 in declaration order.
		/// </summary>
		public enum FrameType : ushort {
			Copy,       // Copy
			Safe,       // Safe
			Linked,    // Linked
			CopyWithOutMode
		}

		public void SetAssignSafe(BaseObject Channel, bool Input, StateVarsBlock SafeData, 
			bool IncludePatching = true, bool IgnoreSafefalse = false) {
			AssignFullSafeData(Channel, Input, SafeData);
			// An input in ChannelMode 5 gets the same block written to its PairedChannel too, read
			// again from the start.
			if (Input && (((InputChannel)Channel).ChannelMode == 5)) { AssignFullSafeData(((InputChannel)Channel).PairedChannel, Input, SafeData); }
		}

		/// <summary>
		/// Sets every listed message's flag to PartChange; MicAmpSp goes to the mic section instead
		/// of its flag.
		/// </summary>
		public void AssignPartSafeData(BaseObject Channel, bool Input, List<List<SpoofMessage>> DataList, bool PartChange) {
			if (Input) {
				foreach (List<SpoofMessage> t in DataList) {
					foreach (SpoofMessage p in t) {
						if (p == MicAmpSp) {
							((InputChannel)Channel).MicInputSection.Process_MicAmpSafe(PartChange, true, true);
						}
						else {
							// In InputGainAB, reaching InputMainA_AudioPatchSp ends that inner
							// group, so it and later messages in the same group keep their current
							// flags.
							if ((DataList == InputGainAB) && (p == InputMainA_AudioPatchSp)) { break; }
							((InputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = PartChange;
						}
					}
				}
			}
			else {
				foreach (List<SpoofMessage> t in DataList) {
					foreach (SpoofMessage p in t) {
						((OutputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = PartChange;
					}
				}
			}
		}

		private void AssignFullSafeData(BaseObject Channel, bool Input, StateVarsBlock SafeData) {
			try {
				// Blocks shorter than two bytes are ignored. A later exception, such as reading
				// past the end of Data or a failed cast, is logged by the catch, and flags already
				// set stay set.
				if (SafeData.Data.Length < 2) { return; }
				StateVars svB;
				int index = 0;
				if (Input) {
					// On inputs, bytes 0 and 1 choose gain A or B, and per-group values start at
					// byte 3. Convert.ToBoolean treats any nonzero byte as true.
					index = 3;
					// ReSharper disable once InvertIf
					if (SafeData.Data[0] == 1) {
						foreach (List<SpoofMessage> t in InputGainA) {
							foreach (SpoofMessage p in t) {
								if (p == MicAmpSp) { ((InputChannel)Channel).MicInputSection.Process_MicAmpSafe(Convert.ToBoolean(SafeData.Data[index]), true, false); }
								else { ((InputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]); }
							}
							index++;
						}
						// The B loop therefore ends with index at 3 plus the InputGainB group
						// count, which is where reading of InputList begins.
						index = 3;
						foreach (List<SpoofMessage> t in InputGainB) {
							foreach (SpoofMessage p in t) {
								if (p == MicAmpSp) { ((InputChannel)Channel).MicInputSection.Process_MicAmpSafe(false, false, false); }
								else { ((InputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = false; }
							}
							index++;
						}
					}
					else if (SafeData.Data[1] == 1) {
						// Gain B selected: every A entry is cleared, and B then takes its values
						// from byte 3.
						foreach (List<SpoofMessage> t in InputGainA) {
							foreach (SpoofMessage p in t) {
								if (p == MicAmpSp) { ((InputChannel)Channel).MicInputSection.Process_MicAmpSafe(false, true, false); }
								else { ((InputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = false; }
							}
							index++;
						}
						index = 3;
						foreach (List<SpoofMessage> t in InputGainB) {
							foreach (SpoofMessage p in t) {
								if (p == MicAmpSp) { ((InputChannel)Channel).MicInputSection.Process_MicAmpSafe(Convert.ToBoolean(SafeData.Data[index]), false, false); }
								else { ((InputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]); }
							}
							index++;
						}
					}
					else {
						// With neither A nor B flagged, the combined list is read from byte 3.
						foreach (List<SpoofMessage> t in InputGainAB) {
							foreach (SpoofMessage p in t) {
								if (p == MicAmpSp) { ((InputChannel)Channel).MicInputSection.Process_MicAmpSafe(Convert.ToBoolean(SafeData.Data[index]), true, true); }
								else { ((InputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]); }
							}
							index++;
						}
					}
					foreach (List<List<SpoofMessage>> l in InputList) {
						if (l == FakeBusses) {
							// Three bytes follow for the busses, and each output channel's device
							// switch value 0, 1 or 2 picks which one applies.
							int vi_s = index;
							int do_s = index + 1;
							int iv_s = index + 2;
							int fn;
							for (int i = 0; i < MaxOutputChannels; i++) {
								int t = 205 + i;
								((AudioDevice)MySurfaceManager).SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)t, out svB);
								// Even i uses Busses[0] and odd i uses Busses[1], with i/2 as the
								// array slot. Example: i = 5 with switch value 1 sets slot 2 of
								// Busses[1] from byte do_s.
								fn = i / 2;
								// ReSharper disable once SwitchStatementMissingSomeCases
								switch (((StateVarsSwitch)svB).Data) {
									case 0:
										if (i % 2 == 0) { foreach (SpoofMessage[] p in Busses[0]) { ((InputChannel)Channel).getSV(p[fn].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[vi_s]); } }
										else { foreach (SpoofMessage[] p in Busses[1]) { ((InputChannel)Channel).getSV(p[fn].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[vi_s]); } }
										break;

									case 1:
										if (i % 2 == 0) { foreach (SpoofMessage[] p in Busses[0]) { ((InputChannel)Channel).getSV(p[fn].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[do_s]); } }
										else { foreach (SpoofMessage[] p in Busses[1]) { ((InputChannel)Channel).getSV(p[fn].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[do_s]); } }
										break;

									case 2:
										if (i % 2 == 0) { foreach (SpoofMessage[] p in Busses[0]) { ((InputChannel)Channel).getSV(p[fn].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[iv_s]); } }
										else { foreach (SpoofMessage[] p in Busses[1]) { ((InputChannel)Channel).getSV(p[fn].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[iv_s]); } }
										break;
								}
							}
							index += 3;
						}
						else {
							// Every other input list takes one byte per group.
							foreach (List<SpoofMessage> t in l) {
								foreach (SpoofMessage p in t) { ((InputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]); }
								index++;
							}
						}
					}
				}
				else {
					// Output bytes start at 0, and GEQon keeps the byte read for GEQ_OnSp.
					byte GEQon = 0;
					foreach (List<List<SpoofMessage>> l in OutputList) {
						// FakeMatrix uses one byte for the enable, name, on and gain entries of
						// every output bus.
						if (l == FakeMatrix) {
							for (int i = 0; i < MaxOutputChannels; i++) {
								((OutputChannel)Channel).getSV(Bus_EnableSp[i].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]);
								((OutputChannel)Channel).getSV(Bus_NameSp[i].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]);
								((OutputChannel)Channel).getSV(Bus_OnSwSp[i].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]);
								((OutputChannel)Channel).getSV(Bus_GainSp[i].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]);
							}
							index++;
						}
						else {
							foreach (List<SpoofMessage> t in l) {
								foreach (SpoofMessage p in t) {
									// ReSharper disable once MergeConditionalExpression
									if (p == NameSp) { ((OutputChannel)Channel).ProcessNameSafe(Convert.ToBoolean(SafeData.Data[index])); }
									else {
										((OutputChannel)Channel).getSV(p.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index]);
										if (p == GEQ_OnSp) { GEQon = SafeData.Data[index]; }
									}
								}
								index++;
							}
						}
						// This runs after each list in OutputList, so the 31 GEQ bands finish with
						// the last GEQ_OnSp byte, or false if it never appears.
						for (int i = 0; i < 31; i++) { foreach (SpoofMessage[] p in GEQList[0]) { ((OutputChannel)Channel).getSV(p[i].SvParamID).AutomationSafeFlag = Convert.ToBoolean(GEQon); } }
					}
				}
			}
			catch (Exception e) { Logger.Write(string.Format("Exception {0}", e), ClassSettings.Default.ProcessName); }
		}
	}
}
