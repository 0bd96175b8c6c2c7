/*
 * Handles pop-out windows and rack assignment requests for a surface device. It reads shared state
 * variables, and it also writes them and calls NotifySubscriber so that subscribers receive the
 * change. The screen placement methods read the console type from a registry value under the
 * current user and shift the app's screen index by 2 or 3 for the two sidecar variants. Window
 * updates run on the owning dispatcher: synchronously with Invoke for the channel setup window and
 * custom strips, and asynchronously with BeginInvoke for bus selection. The rack methods either
 * pack a command as action in the high byte and rack index in the low byte, or build a byte packet
 * for a socket range assignment.
 */
namespace Etype_MainSurface
{
	using Galritra;
	using Galritra.Objects;
	using static Galritra.Objects.StateVariablesIds;
	using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
	using GalritraDataLib;
	using Microsoft.Win32;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Media.Animation;

	public partial class MainSurfaceDm : SurfaceDevice, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Works out the effective screen index, then, when a VCA layer is active, writes 0xFF into
		/// that slot of the parent's current strip index array and notifies. After that it tells
		/// the channel setup window about the VCA pop-out on the window's own dispatcher. For
		/// example, screen index 1 on a sidecar B console becomes slot 4.
		/// </summary>
		public void UpdateMoveChannelVisibilityFunction(bool VCALayerActive, bool VCAPopOut = false)
		{
			int ScreenNumber = App.ScreenIndex;

			// When the key or the value is absent, the screen number stays at App.ScreenIndex.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(CDC_Globals.CDC_Strings.STR_CDC_InfoKey, true);
			if (key != null)
			{
				string value = (string)key.GetValue("CDC8_ConsoleType");
				if (value != null)
				{
					if ((value == "CDC8-16 1PC Sidecar A") || (value == "CDC8-16 1PC Sidecar DEMO"))
					{
						ScreenNumber += 2;
					}
					else if (value == "CDC8-16 1PC Sidecar B")
					{
						ScreenNumber += 3;
					}

				}
				key.Close();
			}

			// Writes into the parent's state variable at the adjusted screen number, so that
			// number must lie within its Data array.
			if (VCALayerActive)
			{
				((MainSurfaceDm)Parent).CurrentStripIndexSv.Data[ScreenNumber] = (byte)0xFF;
				((MainSurfaceDm)Parent).CurrentStripIndexSv.NotifySubscriber();
			}

			channelsSetupWndMain.Dispatcher.Invoke(() =>
			{
				channelsSetupWndMain.VCAPopoutActive(VCAPopOut, ScreenNumber);
			});
		}


		/// <summary>
		/// Shows the channel setup window on the current screen. From the centre the base index is
		/// 0, otherwise it is App.ScreenIndex, and sidecar consoles add 2 or 3 and mark the window
		/// as a sidecar screen. The window is then slid to Top 0 over 50 ms, activated and flagged
		/// as shown.
		/// </summary>
		public void LaunchChannelSettingWindow(bool fromCentre = false)
		{
			int ThisScreen = 0;
			if (!fromCentre)
			{
				ThisScreen = App.ScreenIndex;
			}
			StateVars sv;
			SvMap.TryGetValue(StateVariableIDs.SurfaceDeviceIDs.CHANSETUPBUTTON, out sv);

			StateVarsSwitch switchSv = (StateVarsSwitch)sv;
			int temp = switchSv.Data;

			bool IsSidecarScreen = false;
			RegistryKey key = Registry.CurrentUser.OpenSubKey(CDC_Globals.CDC_Strings.STR_CDC_InfoKey, true);
			if (key != null)
			{
				string value = (string)key.GetValue("CDC8_ConsoleType");
				if (value != null)
				{
					if ((value == "CDC8-16 1PC Sidecar A") || (value == "CDC8-16 1PC Sidecar DEMO"))
					{
						IsSidecarScreen = true;
						ThisScreen += 2;
					}
					else if (value == "CDC8-16 1PC Sidecar B")
					{
						IsSidecarScreen = true;
						ThisScreen += 3;
					}
					
				}
				key.Close();
			}
			// The horizontal position always comes from LeftOfCurrentScreen; only the vertical
			// position is animated below.
			channelsSetupWndMain.Left = LeftOfCurrentScreen;
			if (!IsSidecarScreen)
			{
				if (sv != null)
				{
					if (IsThistheLefthandSurface)
					{
						// Only the left-hand surface latches the setup switch to 1; the right-hand
						// surface leaves it as it is.
						switchSv.Data = 1;

						channelsSetupWndMain.IsOnLeftScreen = true;
						channelsSetupWndMain.ScreenIndex = ThisScreen;

					}
					else
					{
						channelsSetupWndMain.IsOnLeftScreen = false;
						channelsSetupWndMain.ScreenIndex = ThisScreen;

					}

				}
			}

			channelsSetupWndMain.IsOnSideCarScreen = IsSidecarScreen;
			// Set again outside the branch so that sidecar screens also receive the adjusted
			// index.
			channelsSetupWndMain.ScreenIndex = ThisScreen;
			// Animating Window.TopProperty to 0 brings the window into view. Because an active WPF
			// animation holds its end value, later direct assignments to Top have no visible
			// effect until the animation is removed.
			DoubleAnimation anim1 = new DoubleAnimation(0, new Duration(TimeSpan.FromSeconds(0.05)));
			channelsSetupWndMain.BeginAnimation(Window.TopProperty, anim1);
			channelsSetupWndMain.Activate();
			channelsSetupWndMain.IsShown = true;

		}


		/// <summary>
		/// Looks up the name state variable for a bus number in MapIndexName and returns its text.
		/// </summary>
		public string GetBusName(ushort Busnumber)
		{
			StateVarsString sv;
			MapIndexName.TryGetValue(Busnumber, out sv);
			return sv.Data;
		}

		/// <summary>
		/// A true MultiPopState shows and enables the multi-bus pop-out group; false hides it.
		/// </summary>
		public void ProcessBusPopOutgroup(int Channel, bool MultiPopState)
		{
			if (MultiPopState)
			{
				DisplayMultiBusPopOutgroup(true);
				EnableMultiBusPopOutgroup();
			}
			else
			{
				HideMultiBusPopoutgroup();
			}
		}

		/// <summary>
		/// Only the true case acts, showing the fader pop-out group; false leaves the group as it
		/// is.
		/// </summary>
		public void ProcessFaderPopOutgroup(int Channel, bool MultiPopState)
		{
			if (MultiPopState)
			{
				DisplayFaderPopOutgroup(true);

			}
			else
			{
			}
		}


		/// <summary>
		/// Queued on the bus display's dispatcher, this marks SelectedSwitch as the only selected
		/// bus (0) and every other bus as deselected (0xFF), counting the deselected ones. With a
		/// match it shows the bus pans and re-creates the GEQ at the pop-out window's left edge if
		/// the GEQ is shown. It also saves and drops any custom strip offset and points the lower
		/// encoders at that bus unless the GEQ has focus. Without a match, for example
		/// SelectedSwitch 255, it hides the pans, lets the encoders choose a new mode and may
		/// restore the layer.
		/// </summary>
		public void SelectMultiBusPopOutgroup(ushort SelectedSwitch, OutputChannelBusModes BusMode = OutputChannelBusModes.MODE_12, OutputChannelBusWidths BusWidth = OutputChannelBusWidths.MONO)
		{
			BusBarMultiInfo.Dispatcher.BeginInvoke(new Action(() =>
			{
				int count = 0;
				bool busSelectedEncoderState = false;
				BusBarMultiInfo.MySurfaceDM = this;

				for (ushort loop = 0; loop < BaseObject.MaxOutputChannels; loop++)
				{
					if (loop != SelectedSwitch)
					{
						BusBarMultiInfo.BusDisplayArray[loop].Selected_Value = (byte)0xff;
						count++;
					}
					else
					{
						BusBarMultiInfo.BusDisplayArray[loop].Selected_Value = 0;
						busSelectedEncoderState = true;
					}
				}
				if (busSelectedEncoderState)
				{
					BusBarMultiInfo.SelectedBusProperty = SelectedSwitch;
					BusBarMultiInfo.ShowBusPans = true;
					if (BusBarMultiInfo.ShowGEQProperty) //Deatach GEQ from Window
					{
						BusBarMultiInfo.CreateGEQ((int)MyMultiChannelWindow.Left, this);
					}
					// A positive ScreenOffsett means custom strips occupy part of the screen; it
					// is saved so the deselect path can tell that the layer was deactivated.
					if (ScreenOffsett > 0)
					{
						SavedScreenOffsett = ScreenOffsett;
						LayerController.DeActivateCurrentLayer(false);
					}

					if (!(BusBarMultiInfo.GEQ_InFocus))
					{
						LowerEncoderCtrl.setEncoderModes(SurfaceObject.EncoderControllerModes.ENCODER_MODE_OUTPUT_BUS_FADER, null, SelectedSwitch, false);
					}
					MyMultiChannelWindow.MoveOutOfViewWindows();
				}
				else
				{
					BusBarMultiInfo.ShowBusPans = false;
					// The encoders leave bus-fader mode only if they were in it, so any other
					// encoder mode survives a deselect.
					if (LowerEncoderCtrl.CurrentEncoderMode == SurfaceObject.EncoderControllerModes.ENCODER_MODE_OUTPUT_BUS_FADER)
					{
						LowerEncoderCtrl.FindEncoderMode();

					}
					if (SavedScreenOffsett > 0)
					{   // if wind size has changed on deSelect, restore
						if (ScreenOffsett < 1)   // stops layer being reinstated when bus hidden on Centre Screen
							LayerController.ActivateCurrentLayer(false);

					}
				}
				// count reaches MaxOutputChannels only when no slot matched SelectedSwitch, so the
				// GEQ is removed and the selection is reset to 255.
				if (count == BaseObject.MaxOutputChannels)
				{
					BusBarMultiInfo.KillGEQ();
					BusBarMultiInfo.SelectedBusProperty = 255;
				}

				// Width and pan mode are applied on both paths before the opacity is recomputed.
				BusBarMultiInfo.BusWidth = BusWidth;
				BusBarMultiInfo.ShowBusPanMode = BusMode;
				BusBarMultiInfo.UpDateBusOpacity();

			}));
		}

		public void Call_processAllChannelModes()
		{
			this.processAllChannelModes(false, false, true);
		}

		public byte LeftVcaPopoutGroup_Property
		{
			get
			{
				return LeftVcaPopoutGroupSv.Data;
			}
			set
			{
				LeftVcaPopoutGroupSv.Data = value;
			}
		}

		public void LeftVcaPopoutGroup_Notify()
		{
			LeftVcaPopoutGroupSv.NotifySubscriber();
		}

		public byte RightVcaPopoutGroup_Property
		{
			get
			{
				return RightVcaPopoutGroupSv.Data;
			}
			set
			{
				RightVcaPopoutGroupSv.Data = value;
			}
		}

		public void RightVcaPopoutGroup_Notify()
		{
			RightVcaPopoutGroupSv.NotifySubscriber();
		}



		/// <summary>
		/// Acts only when the left VCA pop-out value differs from the last one handled and this is
		/// the left-hand surface; it then records the value and passes it to the layer controller.
		/// The right-hand surface does not update LeftVcaPopStatus, so the value still counts as
		/// new there.
		/// </summary>
		void Process_LeftVcaPopoutGroup(StateVariableIDs.SurfaceDeviceIDs SvID)
		{
			if (LeftVcaPopStatus != LeftVcaPopoutGroupSv.Data)
			{
				if (IsThistheLefthandSurface)
				{
					LeftVcaPopStatus = LeftVcaPopoutGroupSv.Data;
					Console.WriteLine("Process_LeftVcaPopoutGroup {0}", LeftVcaPopoutGroupSv.Data);
					LayerController.processVcaPopouRequest(LeftVcaPopoutGroupSv.Data);
				}
			}
		}

		/// <summary>
		/// Mirrors the left handler: only the right-hand surface consumes the right group value.
		/// </summary>
		void Process_RightVcaPopoutGroup(StateVariableIDs.SurfaceDeviceIDs SvID)
		{
			if (RightVcaPopStatus != RightVcaPopoutGroupSv.Data)
			{

				if (!IsThistheLefthandSurface)
				{
					RightVcaPopStatus = RightVcaPopoutGroupSv.Data;
					Console.WriteLine("Process_RightVcaPopoutGroup {0}", RightVcaPopoutGroupSv.Data);
					LayerController.processVcaPopouRequest(RightVcaPopoutGroupSv.Data);
				}
			}
		}

		/// <summary>
		/// The delay group number is the offset of SvID from DELAYGROUP1 and is logged one-based,
		/// so DELAYGROUP1 prints as 1; the time value is only logged.
		/// </summary>
		void Process_DelayGroup(StateVariableIDs.SurfaceDeviceIDs SvID)
		{
			int switchNumber = (ushort)(SvID - StateVariableIDs.SurfaceDeviceIDs.DELAYGROUP1);
			StateVars sv;
			SvMap.TryGetValue(SvID, out sv);
			StateVarsTime switchSv = (StateVarsTime)sv;

			Console.WriteLine(string.Format(" Process Delay group Time status {0}  {1}", switchNumber + 1, switchSv.Data));
		}

		/// <summary>
		/// Applies a custom strip layout only on the surface whose side matches IsLefthandScreen;
		/// the other surface returns unchanged. The layer list is stored first, then the side, the
		/// offset and the window's strip offset are set on the dispatcher thread.
		/// </summary>
		public void MoveForCustomStrips(int numberofStrips, bool IsLefthandScreen, bool OnLeftSide, List<LayerLibItem.Libitem> Customlayer, string LayerName, bool Redraw = true)
		{

			if (IsThistheLefthandSurface == IsLefthandScreen)
			{
				CurrentCustSurface = Customlayer;

				Dispatcher.Invoke(() =>
				{
					CustomScreenSideIsLeft = OnLeftSide;
					ScreenOffsett = numberofStrips;
					MyMultiChannelWindow.SetStripOffsett(numberofStrips, OnLeftSide, Customlayer, LayerName, Redraw);

				});
			}

		}

		/// <summary>
		/// Each surface reacts to one lock switch: the left-hand surface to CENTERSCROLLLOCK and
		/// the right-hand surface to RIGHTSCROLLLOCK. A non-zero switch value locks scrolling and
		/// zero unlocks it, while any other ID leaves IsScrollLocked unchanged.
		/// </summary>
		void ProcessScrollLockFunction(SurfaceDeviceIDs svID)
		{
			StateVars sv;
			SvMap.TryGetValue(svID, out sv);

			if (IsThistheLefthandSurface)
			{
				if (svID == SurfaceDeviceIDs.CENTERSCROLLLOCK)
				{
					if (Convert.ToBoolean(((StateVarsSwitch)sv).Data))
					{
						IsScrollLocked = true;
					}
					else
					{
						IsScrollLocked = false;
					}
				}


			}
			else
			{
				if (svID == SurfaceDeviceIDs.RIGHTSCROLLLOCK)
				{

					if (Convert.ToBoolean(((StateVarsSwitch)sv).Data))
					{
						IsScrollLocked = true;
					}
					else
					{
						IsScrollLocked = false;
					}
				}

			}

		}


		public void ProcessOutputRackName(StateVariableIDs.SurfaceDeviceIDs SvID)
		{
			Console.WriteLine("ProcessOutputRackName");
		}

		public void ProcessLocalOutputRackName(StateVariableIDs.SurfaceDeviceIDs SvID)
		{
			Console.WriteLine("ProcessLocalOutputRackName");
		}


		/// <summary>
		/// Encodes the request as one ushort, with the action in the high byte and the rack index
		/// in the low byte. ClearOther selects action 2 and otherwise action 1, whatever
		/// ClearInputChannels is. For example, rack index 3 with ClearOther gives 0x0203 (515).
		/// </summary>
		public void ClearAssignmentsFromRacks(BaseObject.TabMode RackIndex, bool ClearInputChannels, bool ClearOther)
		{
			ushort outputcommand;

			if (ClearInputChannels)
			{
				if (ClearOther)
				{
					outputcommand = (ushort)(2 << 8 | (ushort)RackIndex);
				}
				else
				{
					outputcommand = (ushort)(1 << 8 | (ushort)RackIndex);
				}
			}
			else
			{
				if (ClearOther == false)
				{
					outputcommand = (ushort)(1 << 8 | (ushort)RackIndex);
				}
				else
				{
					outputcommand = (ushort)(2 << 8 | (ushort)RackIndex);
				}
			}

			ClearRackInputAssignSv.Data = outputcommand;
			ClearRackInputAssignSv.NotifySubscriber();
		}

		/// <summary>
		/// Uses the same command encoding as ClearAssignmentsFromRacks but sends it through the
		/// output assignment state variable.
		/// </summary>
		public void ClearAssignmentsToRacks(BaseObject.TabMode RackIndex, bool ClearInputChannels, bool ClearOther)
		{
			ushort outputcommand;

			if (ClearInputChannels)
			{
				if (ClearOther)
				{
					outputcommand = (ushort)(2 << 8 | (ushort)RackIndex);
				}
				else
				{
					outputcommand = (ushort)(1 << 8 | (ushort)RackIndex);
				}
			}
			else
			{
				if (!ClearOther)
				{
					outputcommand = (ushort)(1 << 8 | (ushort)RackIndex);
				}
				else
				{
					outputcommand = (ushort)(2 << 8 | (ushort)RackIndex);
				}
			}

			ClearRackOutputAssignSv.Data = outputcommand;
			ClearRackOutputAssignSv.NotifySubscriber();
		}

		/// <summary>
		/// Builds a packet: byte 0 is 1 for input channels and 0 otherwise, byte 1 is the rack
		/// index, byte 2 the socket type and byte 3 the flags. Bytes 4–5 hold the rack size high
		/// byte first, byte 6 the first patch, byte 7 the end patch and byte 8 the assign count.
		/// From byte 9 there is one channel byte per rack slot.
		/// </summary>
		public void CreateAssignmentsFromRacks(ushort StartingChannel, ushort RackSize, ushort AssignCount, BaseObject.SocketSourceType SocketType, BaseObject.TabMode RackIndex, bool FromInputChannels, ushort StartingPatchNumber = 0, bool DuganPatch = false)
		{
			Console.WriteLine("CreateAssignmentsFromRacks");

			if (!FromInputChannels)
			{
				// Output channels are numbered after the mix channels, so subtracting
				// MaxMixChannels gives an index into the output range; an index above
				// MaxOutputChannels ends the request without sending anything.
				StartingChannel = (ushort)(StartingChannel - BaseObject.MaxMixChannels);
				if ((StartingChannel < 0) || (StartingChannel > BaseObject.MaxOutputChannels))
				{
					Console.WriteLine("Duff 1:1");
					return;
				}
			}
			byte[] dataPacket = new byte[RackSize + 9];

			if (FromInputChannels)
			{
				dataPacket[0] = (byte)0x01;
			}
			else
			{
				dataPacket[0] = (byte)0x00;
			}

			dataPacket[1] = (byte)RackIndex;
			dataPacket[2] = (byte)SocketType;
			//Flags Set to zero
			dataPacket[3] = (byte)0x00;
			//Means that Dugan is asigned
			if (DuganPatch)
			{
				dataPacket[3] |= (byte)0x01;
				//Consol is custom and needs 48 channels
				if ((StartingPatchNumber == 56) & (RackSize == 8))
				{
					RackSize = 6;
				}
			}
			//Number of channels to asign
			dataPacket[4] = (byte)((RackSize & 0xFF00) >> 8);        //Rack size High Byte
			dataPacket[5] = (byte)(RackSize & 0x00ff);               //Rack size Low Byte
																	 //Number of Channels to Assign
			dataPacket[8] = (byte)AssignCount;          //Low Byte

			// Only the low byte of StartingPatchNumber is sent. Byte 7 starts as start plus rack
			// size, for example 32 + 8 = 40, and may be replaced below.
			dataPacket[6] = (byte)StartingPatchNumber;

			dataPacket[7] = (byte)(StartingPatchNumber + RackSize);
			// After a Dugan reduction only six of eight slots are filled with 0xFF; the array was
			// sized from the original RackSize, so the last two stay 0.
			for (int i = 0; i < RackSize; i++)
			{
				dataPacket[9 + i] = 0xFF;
			}
			int range = 0;
			// On RACK1 the span runs from the start patch to a block boundary chosen by console
			// type; in the first case group, start 44 gives range 12 and end 56. A start outside
			// the listed bands leaves range at 0, so every slot keeps 0xFF.
			if (RackIndex == BaseObject.TabMode.RACK1)
			{
				switch (BaseObject.CDC_Consoletype)
				{
					case BaseObject.eCDC_ConsoleType.CDC_8_32_DEMO:
					case BaseObject.eCDC_ConsoleType.CDC_8_32:
						if ((StartingPatchNumber >= 32) && (StartingPatchNumber<40))
						{
							range = 40 - StartingPatchNumber;
							dataPacket[7] = 40;
						}
						else if ((StartingPatchNumber >= 40) && (StartingPatchNumber<56))
						{
							range = 56 - StartingPatchNumber;
							dataPacket[7] = 56;
						}
						break;
					case BaseObject.eCDC_ConsoleType.CDC_8_24_DEMO:
					case BaseObject.eCDC_ConsoleType.CDC_8_24:
					case BaseObject.eCDC_ConsoleType.CDC_8_24_2_2_DEMO:
					case BaseObject.eCDC_ConsoleType.CDC_8_24_2_2:
						if ((StartingPatchNumber >= 40) && (StartingPatchNumber < 48))
						{
							range = 48 - StartingPatchNumber;
							dataPacket[7] = 48;
						}
						else if ((StartingPatchNumber >= 48) && (StartingPatchNumber < 56))
						{
							range = 56 - StartingPatchNumber;
							dataPacket[7] = 56;
						}
						break;
					case BaseObject.eCDC_ConsoleType.CDC_8_16:
						range = 48 - StartingPatchNumber;
						dataPacket[7] = 48;
						break;
					default:
						range = 64 - StartingPatchNumber;
						dataPacket[7] = 48;
						break;
				}
			}
			else
			{
				// Other racks take AssignCount channels and send RackSize as the end value.
				range = AssignCount;
				dataPacket[7] = (byte)RackSize;
			}

			// Range is capped at RackSize, so only the slots after byte 9 are written; a negative
			// range, when StartingPatchNumber is past the upper bound, writes nothing.
			for (int i = 0; i < range && i < RackSize; i++)

			{
				// Slots take the mapped input of consecutive channels from StartingChannel, so
				// StartingChannel plus the copied count must stay inside InputMapping.
				dataPacket[9 + i] = (byte)I_O_MappingObj.InputMapping[(StartingChannel) + i];
			}
			// The whole packet replaces the state variable's data before subscribers are notified.
			AssignSocketRangeSv.Data = dataPacket;
			AssignSocketRangeSv.NotifySubscriber();
		}

	}
}
