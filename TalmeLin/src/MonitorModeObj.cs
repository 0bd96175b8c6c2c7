using System;
using System.Collections;
using System.Collections.Generic;

using Tftp.Net;

using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using GalritraClassLib.Properties;
using TalmeLin;


namespace TalmeLin {
	/// <summary>
	/// Holds the monitor-mode state variables and the handlers run when one of them changes. Copy
	/// and paste work is handed to MonitorModeCopyObj, and its CurrentBusCopyMode is the state
	/// machine that every button handler below switches on.
	/// </summary>
	public class MonitorModeObj : AudioObject {
		readonly public AudioDevice MyAudioDevice;


		MonitorModeCopy MonitorModeCopyObj;

		public Dictionary<StateVariableIDs.MonitorModeIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.MonitorModeIDs, CommandHandler>();

		public delegate void CommandHandler(StateVariableIDs.MonitorModeIDs SvID);
		public Dictionary<StateVariableIDs.MonitorModeIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.MonitorModeIDs, StateVars>();
		public StateVarsSwitch Selected_Bus = new StateVarsSwitch(AudioDevice.BusNone, false, false);
		public StateVarsString Selected_Bus_Name = new StateVarsString("", false, false);

		/// <summary>
		/// The initial block is a single byte. Selected_Bus_Function later replaces it with an
		/// array of MaxInputChannels entries.
		/// </summary>
		public StateVarsBlock Selected_Bus_Routed = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false, false);

		public StateVarsSwitch MultiBusCopyFromMain = new StateVarsSwitch(Switch_Disabled, false, false);
		public StateVarsSwitch MultiBusCopyFromBus = new StateVarsSwitch(Switch_Disabled, false, false);
		public StateVarsSwitch MultiBusPaste = new StateVarsSwitch(Switch_Disabled, false, false);

		public StateVarsSwitch MultiBusSoloFollow = new StateVarsSwitch(Switch_OFF, false, false);

		public StateVarsSwitch16 MultiBusCopySource = new StateVarsSwitch16(StateVarsSwitch16.NONE, false, false);
		public StateVarsSwitch16 MultiBusCopyDest = new StateVarsSwitch16(StateVarsSwitch16.NONE, false, false);

		public StateVarsSwitch16 MultiBusCopySourceName = new StateVarsSwitch16(StateVarsSwitch16.NONE, false, false);
		public StateVarsSwitch16 MultiBusCopyDestName = new StateVarsSwitch16(StateVarsSwitch16.NONE, false, false);

		public StateVarsSwitch MultiBusAudioSoloFollow = new StateVarsSwitch(Switch_Disabled, false, false);

		/// <summary>
		/// This is the output whose solo this object last toggled on. Selected_Bus_Function
		/// compares it with BusNone to decide whether an earlier solo must be toggled off first. It
		/// is reset by SoloClear without touching the hardware.
		/// </summary>
		ushort CurrentSoloedOutput = TalmeLin.AudioDevice.BusNone;


		#region init

		public MonitorModeObj(DeviceManager dm)
			: base(dm) {
			MyDeviceManager = dm;
			MyAudioDevice = (AudioDevice)MyDeviceManager;
			try {


				SvMap.Add(StateVariableIDs.MonitorModeIDs.Selected_Bus, Selected_Bus);
				SvMap.Add(StateVariableIDs.MonitorModeIDs.Selected_Bus_Name, Selected_Bus_Name);
				
				
				SvMap.Add(StateVariableIDs.MonitorModeIDs.Selected_Bus_Routed, Selected_Bus_Routed);

				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyFromMain, MultiBusCopyFromMain);
				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyFromBus, MultiBusCopyFromBus);
				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusPaste, MultiBusPaste);
				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusSoloFollow, MultiBusSoloFollow);
				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusAudioSoloFollow, MultiBusAudioSoloFollow);

				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopySource, MultiBusCopySource);
				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyDest, MultiBusCopyDest);

				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopySourceName, MultiBusCopySourceName);
				SvMap.Add(StateVariableIDs.MonitorModeIDs.MultiBusCopyDestName, MultiBusCopyDestName);

				// sets the parent for all the members of "SvMap" to this object
				foreach (KeyValuePair<StateVariableIDs.MonitorModeIDs, StateVars> p in SvMap) {
					p.Value.Parent = this;
				}

				SvFunctionMap[StateVariableIDs.MonitorModeIDs.Selected_Bus] = Selected_Bus_Function;

				SvFunctionMap[StateVariableIDs.MonitorModeIDs.Selected_Bus_Name] = Selected_Bus_Name_Function;


				SvFunctionMap[StateVariableIDs.MonitorModeIDs.Selected_Bus_Routed] = Selected_Bus_Routed_Function;

				SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusCopyFromMain] = MultiBusCopyFromMain_Function;
				SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusCopyFromBus] = MultiBusCopyFromBus_Function;
				SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusPaste] = MultiBusPaste_Function;
				SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusSoloFollow] = MultiBusSoloFollow_Function;
				SvFunctionMap[StateVariableIDs.MonitorModeIDs.MultiBusAudioSoloFollow] = MultiBusAudioSoloFollow_Function;



				MonitorModeCopyObj = new MonitorModeCopy(MyAudioDevice);

			} catch (Exception e) {
				Globals.ReportMsgError(e);
			}
		}

		#endregion init

		public override UInt16 EntryPointMessage(Message message) {
			UInt16 SvID = 0;
			try {
				switch (message.MessageType) {
					// An unmapped SvID leaves sv null. If there is also no handler, the else
					// branch throws, and the catch below logs the exception together with the
					// SvID.
					case Message.eMsgType.DatMsg: //Messages send between servers always Big Endian
					{
                            DataMsg dmsg = (DataMsg)message;
                            SvID = dmsg.SvParamID;
                            StateVars sv;
                            SvMap.TryGetValue((StateVariableIDs.MonitorModeIDs)SvID, out sv);
							this.DecodeMessage(dmsg, sv);

							CommandHandler ch = null;
							SvFunctionMap.TryGetValue((StateVariableIDs.MonitorModeIDs)SvID, out ch);
							// Ids with a handler are left to that handler to notify subscribers.
							// Only ids without a handler, such as the copy source and dest ids,
							// are echoed back directly.
							if (ch is CommandHandler) {
								ch((StateVariableIDs.MonitorModeIDs)SvID);
							} else {
								sv.NotifySubscriber();
							}
						}
						break;
					case Message.eMsgType.ReadRequest:
						{
							DataMsg dmsg = (DataMsg)message;
                            SvID = dmsg.SvParamID;
                            StateVars sv;

							SvMap.TryGetValue((StateVariableIDs.MonitorModeIDs)SvID, out sv);
							this.DecodeMessage(dmsg, sv);
							// A read request decodes into the SV and then answers with its current
							// value. An unknown id throws here and is logged by the catch.
							sv.NotifySubscriber();
						}
						break;
					case Message.eMsgType.AudioSubscribeBulkRequest:
						{
							BulkAudioSubscriptionMsg bmsg = (BulkAudioSubscriptionMsg)message;

							ArrayList Result = bmsg.BulkMessage;
							foreach (object o in Result) {
								SingleAudioLink sal = (SingleAudioLink)o;
								StateVars asv = getSV(sal.AudioSubscriberSvID);
								// Each link subscribes the surface SV and pushes the current value
								// at once, so the surface does not wait for the next change. A
								// null from getSV throws, and the remaining links in the bulk list
								// are skipped.
								asv.SubscribeTo(sal.SurfaceSubscriberSvID, sal.SurfaceSubscriberHandle, bmsg.SourceServerID, false);
								asv.NotifySubscriber();
							}
						}
						break;
					case Message.eMsgType.AudioUnSubscribeBulkRequest:
						{
							BulkAudioUnSubscriptionMsg bmsg = (BulkAudioUnSubscriptionMsg)message;

							ArrayList Result = bmsg.BulkMessage;
							foreach (object o in Result) {
								SingleAudioLink sal = (SingleAudioLink)o;
								StateVars asv = getSV(sal.AudioSubscriberSvID);
								asv.UnSubscribe(sal.SurfaceSubscriberSvID, sal.SurfaceSubscriberHandle, bmsg.SourceServerID);
							}
						}
						break;
					default:
						base.EntryPointMessage(message);
						break;
				}
			} catch (Exception e) {
				Logger.Write(e, ClassSettings.Default.ProcessName);
				Logger.Write(String.Format("MonitorModeObj: SvID:{0}", SvID), ClassSettings.Default.ProcessName);
			}
			// This always returns 0, even when handling failed and was only logged.
			return 0;
		}

		public override StateVars getSV(UInt16 SvNumber) {
			StateVars rc;
			SvMap.TryGetValue((StateVariableIDs.MonitorModeIDs)SvNumber, out rc);
			if (rc == null) {
				// Returns null when the id is not mapped. Callers in this file dereference the
				// result without checking it.
				Logger.Write(String.Format("Can't find SV "),ClassSettings.Default.ProcessName);
			}
			return rc;
		}



		#region "HelperFunctions"



		public void Selected_Bus_Name_Function(StateVariableIDs.MonitorModeIDs Data) {

			Console.WriteLine("Selected_Bus_Name_Function {0}",Selected_Bus.Data);
			Selected_Bus.NotifySubscriber();

		}

		/// <summary>
		/// Runs when the selected bus changes. It updates the bus name and the routed-input list,
		/// retargets the copy module and moves the output solo. It then adjusts the copy and paste
		/// buttons for the current copy mode. The order matters: the solo and copy-mode steps read
		/// busValue and CurrentSoloedOutput after the route list has been rebuilt.
		/// </summary>
		public void Selected_Bus_Function(StateVariableIDs.MonitorModeIDs Data) {

			int BusName_SV_Id = 0;
			StateVars TempSv;
			int busValue = Selected_Bus.Data;
			int busfollowmode;
			ushort indexroutecount = 0;
			byte[] routelist = new byte[AudioDevice.MaxInputChannels];

			// The BusObjectArray index of a stereo pair. An even bus is the left side and an odd
			// bus is the right side, so buses 6 and 7 both map to pair 3.
			int StereoBusNumber = Selected_Bus.Data / 2;

			// The cast keeps only the low byte of the bus number, BusNone included.
			MyAudioDevice.GlobalBusVcaModeSv.Data = (byte)busValue;

			if (busValue != AudioDevice.BusNone) {
				// The bus-name SVs are consecutive, one per bus, starting at FirstMixBusName. Bus
				// 5 therefore reads FirstMixBusName + 5. A missing SV leaves TempSv null, and the
				// cast then throws.
				BusName_SV_Id = ((int)StateVariableIDs.AudioDeviceIDs.FirstMixBusName) + Selected_Bus.Data;
				MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)BusName_SV_Id, out TempSv);
				Selected_Bus_Name.Data = ((StateVarsString)TempSv).Data;
				Selected_Bus_Name.NotifySubscriber();
			}
			
			//let's build a list of busses we should be following.
			List<int> routelist_int = new List<int>();

			//initialize the list to inactive
			
			for (int i = 0; i < AudioDevice.MaxInputChannels; i++) {
				// 0xFF marks an unused slot. Only the first N entries get overwritten with routed
				// inputs, so the tail stays 0xFF as an end marker.
				routelist[i] = 0xFF;
				
				// When busValue is BusNone or any other value at or above MaxOutputChannels, this
				// test fails, no input is added, and the list stays all 0xFF.
				if (busValue < AudioDevice.MaxOutputChannels) {
					//determine if we are Left or right
					if (busValue % 2 == 0) {
						//odd/left
						if(MyAudioDevice.UserOptions.UserOption_FocusHightLights == 1 && MyAudioDevice.UserOptions.UserOption_BusFocus_On_and_Up == 0) {
							//if highlight for above gain
							if (MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].LeftBusGain > DspDriver.BusFollowCutoff_dBs || MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_LeftOnSw == 1) {
								busfollowmode = 1;
							} else {
								busfollowmode = 0;
							}
						}else if (MyAudioDevice.UserOptions.UserOption_FocusHightLights == 0 && MyAudioDevice.UserOptions.UserOption_BusFocus_On_and_Up == 1) {
							//only if above gian
							if (MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].LeftBusGain > DspDriver.BusFollowCutoff_dBs && MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_LeftOnSw == 1) {
								busfollowmode = 1;
							} else {
								busfollowmode = 0;
							}
						}else if (MyAudioDevice.UserOptions.UserOption_FocusHightLights == 1 && MyAudioDevice.UserOptions.UserOption_BusFocus_On_and_Up == 1) {
							//if any above gain
							if (MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].LeftBusGain > DspDriver.BusFollowCutoff_dBs || MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].LeftBusGain > DspDriver.BusFollowCutoff_dBs
								&& MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_LeftOnSw == 1) {
								busfollowmode = 1;
							} else {
								busfollowmode = 0;
							}
						} else {
							//nuttin... show all that are on (Stock)
							busfollowmode = MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_LeftOnSw;
						}

					} else {
						if (MyAudioDevice.UserOptions.UserOption_FocusHightLights == 1 && MyAudioDevice.UserOptions.UserOption_BusFocus_On_and_Up == 0) {
							//if highlight for above gain
							if (MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].RightBusGain > DspDriver.BusFollowCutoff_dBs || MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_RightOnSw == 1) {
								busfollowmode = 1;
							} else {
								busfollowmode = 0;
							}
						} else if (MyAudioDevice.UserOptions.UserOption_FocusHightLights == 0 && MyAudioDevice.UserOptions.UserOption_BusFocus_On_and_Up == 1) {
							//only if above gian
							if (MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].RightBusGain > DspDriver.BusFollowCutoff_dBs && MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_RightOnSw == 1) {
								busfollowmode = 1;
							} else {
								busfollowmode = 0;
							}
						} else if (MyAudioDevice.UserOptions.UserOption_FocusHightLights == 1 && MyAudioDevice.UserOptions.UserOption_BusFocus_On_and_Up == 1) {
							//if any above gain
							if (MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].RightBusGain > DspDriver.BusFollowCutoff_dBs || MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].RightBusGain > DspDriver.BusFollowCutoff_dBs
								&& MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_RightOnSw == 1) {
								busfollowmode = 1;
							} else {
								busfollowmode = 0;
							}
						} else {
							//nuttin... show all that are on (Stock)
							busfollowmode = MyAudioDevice.InputChannelArray[i].BusObjectArray[StereoBusNumber].Bus_RightOnSw;
						}

					}
					// The four option combinations above decide what counts as routed: stock mode
					// follows only the bus on switch, and the other modes also weigh send gain
					// against BusFollowCutoff_dBs.
					if (busfollowmode == 1) {
						
						routelist_int.Add(i);
						indexroutecount += 1;
						
					}

				}
			}
			
			
			//sort the list
			routelist_int.Sort();
			// The count is reset because it is reused as the write index. Inputs were added in
			// ascending i, so the sort leaves the order unchanged.
			indexroutecount = 0;

			//build the byte array from the sorted index list
			foreach (int i in routelist_int) { routelist[indexroutecount++] = (byte)i; }
			//clear the list
			routelist_int = null;
			
			Selected_Bus_Routed.Data = routelist;
			Selected_Bus_Routed.NotifySubscriber();


			//Send the new data to the copy module
			MonitorModeCopyObj.Destination_Bus = busValue;


			// Solo follow is active only when this user option is 1. Each solo toggle is a press
			// followed by a release on output busValue + MaxMixChannels, the number the output
			// solo handlers use for that bus. For a stereo pair the next output is toggled as
			// well.
			if (MyAudioDevice.UserOptions.getUserOption_UserOption_Monitor_Solo_select() == 1) {
				if (busValue != AudioDevice.BusNone) {
					Console.WriteLine("Try to Solo Output For Bus {0}", busValue + 1);
					// All master solos are cleared first, so that only the newly selected bus
					// output ends up soloed.
					MyAudioDevice.MasterSoloClear(StateVariableIDs.AudioDeviceIDs.MasterSolo_Switch);

					if (CurrentSoloedOutput == AudioDevice.BusNone) {
						//left
						
						MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(busValue + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place on
						MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(busValue + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place off

						//is this bus a stereo master
						if (TestForStereoBuses(busValue)) {
							//right stereo part
							MyAudioDevice.AudioOutputProcessSoloPressed((ushort)((busValue) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place on
							MyAudioDevice.AudioOutputProcessSoloReleased((ushort)((busValue) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place off
						}

						CurrentSoloedOutput = (ushort)busValue;

					} else {
						//new soloed bus clear the last bus

						//left
						MyAudioDevice.AudioOutputProcessSoloPressed((ushort)((CurrentSoloedOutput) + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place on
						MyAudioDevice.AudioOutputProcessSoloReleased((ushort)((CurrentSoloedOutput) + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place off

						//is this bus a stereo master
						if (TestForStereoBuses(CurrentSoloedOutput)) {
							//right stereo part
							MyAudioDevice.AudioOutputProcessSoloPressed((ushort)((CurrentSoloedOutput) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place on
							MyAudioDevice.AudioOutputProcessSoloReleased((ushort)((CurrentSoloedOutput) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place off
						}

						//left
						MyAudioDevice.AudioOutputProcessSoloPressed((ushort)(busValue + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place on
						MyAudioDevice.AudioOutputProcessSoloReleased((ushort)(busValue + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place off

						//is this bus a stereo master
						if (TestForStereoBuses(busValue)) {
							//right stereo part
							MyAudioDevice.AudioOutputProcessSoloPressed((ushort)((busValue) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place on
							MyAudioDevice.AudioOutputProcessSoloReleased((ushort)((busValue) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place off
						}
						CurrentSoloedOutput = (ushort)busValue;

					}
				} else {
					//new bus is none clear current bus
					Console.WriteLine("Clear Bus Solos");
					// Selecting no bus only un-toggles a solo that this object started. If
					// CurrentSoloedOutput is already BusNone, nothing is sent.
					if (CurrentSoloedOutput != AudioDevice.BusNone) {
						//left
						MyAudioDevice.AudioOutputProcessSoloPressed((ushort)((CurrentSoloedOutput) + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place on
						MyAudioDevice.AudioOutputProcessSoloReleased((ushort)((CurrentSoloedOutput) + AudioDevice.MaxMixChannels), (ushort)1); //Solo in-place off

						//is this bus a stereo master
						if (TestForStereoBuses(CurrentSoloedOutput)) {
							//right stereo part
							MyAudioDevice.AudioOutputProcessSoloPressed((ushort)((CurrentSoloedOutput) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place on
							MyAudioDevice.AudioOutputProcessSoloReleased((ushort)((CurrentSoloedOutput) + (AudioDevice.MaxMixChannels + 1)), (ushort)1); //Solo in-place off
						}
						CurrentSoloedOutput = AudioDevice.BusNone;
					}
				}
			}
			// The copy and paste button states depend on the bus that was just selected.
			// CopyFromMain_WithDest falls back to WithSource when no bus is left to paste into.
			switch (MonitorModeCopyObj.CurrentBusCopyMode) {
				case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
					//nothing is pressed

					Console.WriteLine("NoBusCopyMode");

					if (Selected_Bus.Data != AudioDevice.BusNone) {
						MultiBusCopyFromBus.Data = Switch_OFF;
						MultiBusCopySourceName.Data = StateVarsSwitch16.NONE;
						MultiBusCopySourceName.NotifySubscriber();
						MultiBusCopyFromBus.NotifySubscriber();
					} else {
						MultiBusCopyFromBus.Data = Switch_Disabled;
						MultiBusCopyFromBus.NotifySubscriber();
					}

					break;
				case MonitorModeCopy.BusCopyModes.CopyFromBus_WithSource:
					//we are in a copy from main but with a from bus button pressed as the source
					Console.WriteLine("CopyFromBus_WithSource");

					break;
				case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
					//we are in a copy from main but we don't have a bus yet
					Console.WriteLine("CopyFromMain_WithDest");

					if (Selected_Bus.Data != AudioDevice.BusNone) {
						MultiBusPaste.Data = Switch_ON;
						MultiBusPaste.NotifySubscriber();

						// 0 appears to be the name value meaning main or the current selection.
						// StateVarsSwitch16.NONE clears the name.
						MultiBusCopyDestName.Data = 0;
						MultiBusCopyDestName.NotifySubscriber();

						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
					} else {
						MultiBusPaste.Data = Switch_Disabled;
						MultiBusPaste.NotifySubscriber();

						MultiBusCopyDestName.Data = StateVarsSwitch16.NONE;
						MultiBusCopyDestName.NotifySubscriber();

						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
					}

					break;
				case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:
					Console.WriteLine("CopyFromMain_WithSource");
					if (Selected_Bus.Data != AudioDevice.BusNone) {

						MultiBusPaste.Data = Switch_ON;
						MultiBusPaste.NotifySubscriber();

						//for the copy operation to be done, the front panel needs to be able to bounce this back to
						//reset the state of the copy function
						MultiBusCopyFromBus.Data = Switch_OFF; //Main button will be selected automatically on the front panel
						MultiBusCopyFromBus.NotifySubscriber();

						MultiBusCopySourceName.Data = 0;
						MultiBusCopySourceName.NotifySubscriber();

						MultiBusCopyDestName.Data = 0;
						MultiBusCopyDestName.NotifySubscriber();

						// The source is main and a destination now exists, so the mode moves to
						// paste-ready.
						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
					}
					break;
				case MonitorModeCopy.BusCopyModes.CopyFromBus:
						//we are in a copy from bus  but we don't have a bus yet

						//if we are going into none, escape!
					if (Selected_Bus.Data == AudioDevice.BusNone) {
						MultiBusPaste.Data = Switch_Disabled;
						MultiBusPaste.NotifySubscriber();

						//reset the bus copy direction sw mode to main
						MultiBusCopyFromBus.Data = Switch_Disabled;//update main
						MultiBusCopyFromBus.NotifySubscriber();

						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
					} else {
						Console.WriteLine("test");
					}

					break;
			}

		}


		public void Selected_Bus_Routed_Function(StateVariableIDs.MonitorModeIDs Data) {

			Console.WriteLine("Selected_Bus_Routed_Function");
		}


		/// <summary>
		/// Returns true when the bus's pair has the stereo flag set. The flags are one per pair
		/// starting at FirstBusStereoMixerFlag, so bus 12 or 13 reads the flag at offset 6. A
		/// missing SV makes the cast throw.
		/// </summary>
		bool TestForStereoBuses(int busNumber) {
			bool rc = false;
			ushort tempSV = ((ushort)StateVariableIDs.AudioDeviceIDs.FirstBusStereoMixerFlag);
			ushort startSv = (ushort)((busNumber >> 1) + tempSV);
			StateVars foundItem = MyAudioDevice.getSV((StateVariableIDs.AudioDeviceIDs)startSv);

			if (((StateVarsSwitch)foundItem).Data == 1) {
				rc = true;
			}
			
			return rc;
		}
		#region Test_Monitor_Mode_TXRX_Functions

		/// <summary>
		/// Copies every input's main fader and on value into the copy module. The list is
		/// processed once after all channels have been added, so that the copy holds a full
		/// snapshot.
		/// </summary>
		void CopyMainChannels() {
			for (int j = 0; j < AudioDevice.MaxInputChannels; j++) {
				MonitorModeCopyObj.AddChannelData(j, MyAudioDevice.InputChannelArray[j].getFadervalue(), MyAudioDevice.InputChannelArray[j].getNovalue());
			}
			MonitorModeCopyObj.processChannelList();
		}

		/// <summary>
		/// Toggles the copy-from-main source through the copy-mode states. Entering from
		/// NoBusCopyMode captures every input's main fader and on value into the copy module.
		/// </summary>
		public void MultiBusCopyFromMain_Function(StateVariableIDs.MonitorModeIDs Data) {
			Console.WriteLine("MultiBusCopyFromMain_Function");

			//this routine is only called when needed
			//a) user is in no copy mode
			//b) user is in copyfromMain mode with no destination selected button pressed. with source button pressed then unpressing the main source select button
			//c) user is in copyfromMain mode with destination selected button pressed. and main source select button pressed then depressed

			switch (MonitorModeCopyObj.CurrentBusCopyMode) {
				case MonitorModeCopy.BusCopyModes.NoBusCopyMode:


					//we are in no bus copy mode, let's loop through the channel list and copy the data over
					CopyMainChannels();

					//after processing the list we are in copykfromMain_WithSource mode 
					MultiBusCopyFromMain.Data = Switch_ON;
					MultiBusCopyFromMain.NotifySubscriber();


					//if a bus source is selected go into copyfromMain-WithDest mode else copyfromMain with source mode
					if (Selected_Bus.Data != AudioDevice.BusNone) { 
						//The user does have a bus selected

						
						//now we are in copyfromMain-WithDest mode, we have to activate the paste button because we have a dest we are paste ready.
						MultiBusPaste.Data = Switch_ON;
						MultiBusPaste.NotifySubscriber();

						MultiBusCopyDestName.Data = 0;
						MultiBusCopyDestName.NotifySubscriber();

						// A bus is already selected, so the mode goes straight to paste-ready.
						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
					} else {
						//the user doesn't have a dest selected already so  we goto copyfromMain-WithSource mode
						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
					}
				  break;
				case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:
					//a) user is in copyfromMain-WithSource mode with the main copy source button pressed for a bus destination
					//	we want to go back into no bus copy mode

					//the user is already in this mode and presssed the main button again to release it.

					MultiBusCopyFromMain.Data = Switch_OFF;
					MultiBusCopyFromMain.NotifySubscriber();
					MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;

				  break;

				case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
					//b) user is in copyfromMain mode with destination selected button pressed. with source button pressed
					//	then unpressing the main source select button

					MultiBusPaste.Data = Switch_Disabled; 
					MultiBusPaste.NotifySubscriber();

					MultiBusCopyFromMain.Data = Switch_OFF;
					MultiBusCopyFromMain.NotifySubscriber();

					MultiBusCopyDestName.Data = StateVarsSwitch16.NONE;
					MultiBusCopyDestName.NotifySubscriber();

					MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
					
				  break;

				case MonitorModeCopy.BusCopyModes.CopyFromBus:

					MultiBusPaste.Data = Switch_Disabled; 
					MultiBusPaste.NotifySubscriber();

					MultiBusCopyFromBus.Data = Switch_OFF;//revert back to copy from main (front panel will push this button automatically)
					MultiBusCopyFromBus.NotifySubscriber();

					//if bus source is selected go into copyfromMain_WithSource
					if (Selected_Bus.Data != AudioDevice.BusNone) {
						CopyMainChannels();
						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;

					} else {
						//no bus source go into no bus copy mode
						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
					}
				  break;
			}
		}



		/// <summary>
		/// Snapshots the selected bus's send from every input so that it can be pasted later. A
		/// stereo pair copies the left gain, on switch and pan together. A mono bus copies only its
		/// own side: even takes left and odd takes right, and the other side is left at Min_dBs and
		/// off.
		/// </summary>
		void MultiBusCopyFromBus_FunctionCopyBus() {
			
			bool needsbusJumping = false;
			bool stereomastermode = false;

			//get the SV for Master STrereo Flag for this bus
			MonitorModeCopyObj.Selected_Bus = Selected_Bus.Data; //stash this since it is changed by the front panel eariler
			ushort busstarindex = (ushort)(Selected_Bus.Data / 2);
			
			// This is the same per-pair stereo flag lookup used in TestForStereoBuses.
			StateVars foundItem = ((DeviceManager)MyAudioDevice).getSV((ushort)((int)StateVariableIDs.AudioDeviceIDs.FirstBusStereoMixerFlag + busstarindex));

			if (((StateVarsSwitch)foundItem).Data == 1) {
				needsbusJumping = true;
				//master bus 12 for example maps to the second output (virtual output 13)
			} else {
				// master bus has been picked see if this bus is odd or even is odd do we care
				if (Selected_Bus.Data % 2 == 0) {
					// The name says stereo, but this only marks the even or left side of a
					// non-stereo pair. AddBusData receives it as such.
					stereomastermode = true;
				}else {
					stereomastermode = false;
				}
			}

			int tempbusoffset = Selected_Bus.Data / 2;

			//loop through 
			float copyBusLeftFader;
			byte copyBusLeftBypass;
			float copyBusRightFader;
			byte copyBusRightBypass;
			float copyBusPan;

			for (int j = 0; j < AudioDevice.MaxInputChannels; j++) {

				copyBusLeftFader = DspDriver.Min_dBs;
				copyBusLeftBypass = Switch_OFF;

				copyBusRightFader = DspDriver.Min_dBs;
				copyBusRightBypass = Switch_OFF;

				//we don't want to do the pan if the pair is already busjumped since it's in the busobject
				copyBusPan = 0.0f;

				//two different modes 
				if (needsbusJumping) {
					copyBusLeftFader = MyAudioDevice.InputChannelArray[j].BusObjectArray[tempbusoffset].LeftBusGain;
					copyBusLeftBypass = MyAudioDevice.InputChannelArray[j].BusObjectArray[tempbusoffset].Bus_LeftOnSw;

					copyBusPan = MyAudioDevice.InputChannelArray[j].BusObjectArray[tempbusoffset].BusPan;
				} else {
					if (stereomastermode) {
						//pair of a stereo
						copyBusLeftFader = MyAudioDevice.InputChannelArray[j].BusObjectArray[tempbusoffset].LeftBusGain;
						copyBusLeftBypass = MyAudioDevice.InputChannelArray[j].BusObjectArray[tempbusoffset].Bus_LeftOnSw;
					} else {

						copyBusRightFader = MyAudioDevice.InputChannelArray[j].BusObjectArray[tempbusoffset].RightBusGain;
						copyBusRightBypass = MyAudioDevice.InputChannelArray[j].BusObjectArray[tempbusoffset].Bus_RightOnSw;

					}
				}




				MonitorModeCopyObj.AddBusData(j, needsbusJumping, stereomastermode, copyBusLeftFader, copyBusLeftBypass, copyBusRightFader, copyBusRightBypass, copyBusPan);
			}

			MonitorModeCopyObj.processBusList();

		}


		/// <summary>
		/// Handles the copy-from-bus button. From idle it arms a copy of the current bus and lights
		/// paste. Pressed again, it returns to idle. From main-with-dest it switches the source to
		/// the current bus.
		/// </summary>
		public void MultiBusCopyFromBus_Function(StateVariableIDs.MonitorModeIDs Data) {
			//two modes here, first we are coming from nothing (no copy mode). this means that the user presse the busIfc select button. this needs a few things from the front panel
			//a) paste to be selected (enabled on the front panel)
			//b) set name off to be the frontpanel bus select in the guild name socket.
			//c) copy mode sw to paste in bus.
			//these commands sent back will enableable the copy source button from the frontpanel in this instance.

			//then the user presses the correct bus to copy from.

			//second mode is when the user has already pressed the copy from. the guid will have the bus block name which is passed to the monitor mode object
			// the user picks the first bus to copy , then presses the from bus button again , this unselects this state and puts the front panel back into copy source main

			//send back this data
			//a) change copy mode back to main
			//b) disable paste button
			//c) clear the data in the monitor mode object back to nothing


			//the second thing that we are trying to do with this button is to highlight the from bus button


			//this routine is only called when there are needed
			//a) user is in no copy mode
			//b) user is in copyfromBus mode and pressed somewhere on the bus input bar. . user then presses the copyfromBus button t

			Console.WriteLine("MultiBusCopyFromBus_Function");

			switch (MonitorModeCopyObj.CurrentBusCopyMode) {
				case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
					if (Selected_Bus.Data == AudioDevice.BusNone)
						break;
					//bring the button back into copy source from main mode
					MultiBusCopyFromBus.Data = 1;
					MultiBusCopyFromBus.NotifySubscriber();

					MultiBusPaste.Data = 1; //already done on the front panel but do it here as well
					MultiBusPaste.NotifySubscriber();

					// The dest name is shown one-based, so bus 0 displays as 1.
					MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data + 1);
					MultiBusCopyDestName.NotifySubscriber();

					MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;
					//now go take a copy of the data
					MultiBusCopyFromBus_FunctionCopyBus();

					break;
				case MonitorModeCopy.BusCopyModes.CopyFromBus:
					//used to set it back to to copy back into the next buss.
					Console.WriteLine("");

					// When no bus is selected the button SVs are left unchanged, but the mode
					// still resets to idle.
					if (Selected_Bus.Data != AudioDevice.BusNone) {
						
						MultiBusCopyFromBus.Data = Switch_OFF;
						MultiBusCopyFromBus.NotifySubscriber();

						MultiBusPaste.Data = Switch_Disabled;
						MultiBusPaste.NotifySubscriber();
					}

					MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
					break;

				case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
					//we are in copyfromMain mode with dest selected and main pressed. the user pressed the copyFromBus button
					//highlight the bus source button,  take a copy of the bus, and setup the paste mode conditions

					if (Selected_Bus.Data != AudioDevice.BusNone) {

						//first clear the paste button mode back to availible (still pressed on front panel, are in copyFromMain_WithSource
						MultiBusPaste.Data = Switch_ON;
						MultiBusPaste.NotifySubscriber();

						MultiBusCopyFromMain.Data = Switch_OFF;
						MultiBusCopyFromMain.NotifySubscriber();

						MultiBusCopyFromBus.Data = Switch_ON;
						MultiBusCopyFromBus.NotifySubscriber();

						MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data + 1);
						MultiBusCopyDestName.NotifySubscriber();

						MultiBusCopyFromBus_FunctionCopyBus();


						MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;
					}

					break;
			}			
		}


		/// <summary>
		/// Applies the stored copy to the selected bus. Paste in NoBusCopyMode or
		/// CopyFromMain_WithSource does nothing, because there is either nothing copied or no
		/// destination.
		/// </summary>
		public void MultiBusPaste_Function(StateVariableIDs.MonitorModeIDs Data) {
			Console.WriteLine("MultiBusPaste_Function");

			//places the data stored in the copy to the bus that is now selected

			//two modes
			//A) we got here from copyfromMainMode
			//B) we got here from copyfromBusMode

			switch (MonitorModeCopyObj.CurrentBusCopyMode) {
				case MonitorModeCopy.BusCopyModes.NoBusCopyMode :
					//we should never get this
					Console.WriteLine("MultiBusPaste_Function do no");
					break;
				case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
					
					// The paste switch value is passed as the argument, not Selected_Bus.
					MonitorModeCopyObj.CopyToBus(MultiBusPaste.Data);
					
					break;
				case MonitorModeCopy.BusCopyModes.CopyFromBus:
					Console.WriteLine("CopyFromBus");
					if (Selected_Bus.Data != AudioDevice.BusNone) {
						MonitorModeCopyObj.CopyBusToBus(Selected_Bus.Data);
					}
					break;
			}
			
		}

		/// <summary>
		/// Flips the device's local solo-track switch and lets the user options apply it. No
		/// subscriber is notified here; the comment above says the toggle is sent back from there.
		/// </summary>
		public void MultiBusSoloFollow_Function(StateVariableIDs.MonitorModeIDs Data) {

			//we need to access the audio object and store the value. it sends back the toggle now

			StateVars tempsv =  MyAudioDevice.getSV(StateVariableIDs.AudioDeviceIDs.LocalBlockSoloTrackSwitch);
			StateVarsSwitch tempsw = (StateVarsSwitch)tempsv;


			if (tempsw.Data == Switch_OFF) {
				Console.WriteLine("MultiBusSoloFollow_Function 0");
				tempsw.Data = Switch_ON;
			} else {
				Console.WriteLine("MultiBusSoloFollow_Function 1");
				tempsw.Data = Switch_OFF;
			}
			MyAudioDevice.UserOptions.ProcessUserOption_UserOption_Monitor_Solo_select(StateVariableIDs.AudioDeviceIDs.LocalBlockSoloTrackSwitch);
		}


		/// <summary>
		/// Mirrors the audio-side switch onto MultiBusSoloFollow. It treats any value other than
		/// Switch_OFF, Switch_Disabled included, as on.
		/// </summary>
		public void MultiBusAudioSoloFollow_Function(StateVariableIDs.MonitorModeIDs Data) {
			if (this.MultiBusAudioSoloFollow.Data == Switch_OFF) {
				Console.WriteLine("MultiBusAudioSoloFollow_Function 0");

				this.MultiBusSoloFollow.Data = Switch_OFF;
				this.MultiBusSoloFollow.NotifySubscriber();
			} else {
				Console.WriteLine("MultiBusAudioSoloFollow_Function 1");
				this.MultiBusSoloFollow.Data = Switch_ON;
				this.MultiBusSoloFollow.NotifySubscriber();
			}
		}

		/// <summary>
		/// Forgets the tracked solo without sending toggles. Call it when the solos have already
		/// been cleared elsewhere, so that the next bus selection does not toggle a stale output
		/// back on.
		/// </summary>
		public void SoloClear() {
			CurrentSoloedOutput = TalmeLin.AudioDevice.BusNone;
		}

		#endregion Test_Monitor_Mode_TXRX_Functions


		#endregion "HelperFunctions"
		public override void restoreDefaultValues() {
			Console.WriteLine("RestoreDefaultValues for {0}", Name);
			foreach (KeyValuePair<StateVariableIDs.MonitorModeIDs, StateVars> p in SvMap) {
				StateVars sv = p.Value;
				// Only resettable SVs are restored. Each one is pushed through
				// ProcessRestoreDefaultValues so that subscribers see the new value.
				if (sv.DefaultsResetable == true) {
					sv.CopyFromDefault();
					this.ProcessRestoreDefaultValues((ushort)p.Key, sv);
				}
			}
		}
	}
}
