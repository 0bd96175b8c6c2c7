/*
 * Routes solo press-and-hold switch changes into the input solo state machine, builds the 6×6
 * output select table, and holds the handlers those select tables call. Every select handler
 * follows one pattern. It looks up a channel by its system name in ObjectNameMap and flips the
 * StateVarsSwitch from getSV (587 for inputs, 420 for outputs). It then sets the channel's select
 * status as source or target from the copy-select mode, notifies subscribers, and adjusts the
 * select count and the first and second pressed IDs. The counts, IDs and join-the-dots flags are
 * instance state shared by all handlers, so each press works on what earlier presses left behind.
 * Handlers ignore their nextState argument and advance through the static MoveToNextState, except
 * when the last selected channel is released, where SelectCleared_Event is dispatched instead.
 */
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeLin
{
	public partial class AudioDevice : DeviceManager
	{
		private bool SavedMutes { get; set; }

		private bool SavedMonDim { get; set; }

		private bool PriorityMode { get; set; }

		private bool AutoCancel { get; set; }

		private bool LastPressedOutput { get; set; }

		/// <summary>
		/// SwitchState 0 is treated as a release and every other value as a press; both paths log
		/// and then call the solo handler with the next state the machine reports for that same
		/// event.
		/// </summary>
		public void AudioInputProcessSoloPressAndHold(uint ChannelNo, int SwitchState)
		{
			// The range check only compares and calls BaseObject.dumpStack; nothing here returns
			// early, so the event below is still dispatched.
			TestInputChannel(ChannelNo);
			if (SwitchState == 0)
			{
				Logger.Write(string.Format("<<<<<<<<<<<<<<<<<<<<<ChannelSoloPressAndHoldReleased_Event Channel [{0}] Solo = 0", ChannelNo));
				// getFunctionForEvent picks the handler delegate for the event, and getNextState
				// supplies the state that handler receives as its first argument.
				InputSoloStateMachine.getFunctionForEvent(AudioDevice.InputSoloEvents.SoloPressAndHoldReleased_Event)(InputSoloStateMachine.getNextState(AudioDevice.InputSoloEvents.SoloPressAndHoldReleased_Event), ChannelNo, SwitchState);
				return;
			}
			Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>ChannelSoloPressAndHoldPressed_Event Channel [{0}] Solo = 1", ChannelNo));
			InputSoloStateMachine.getFunctionForEvent(AudioDevice.InputSoloEvents.SoloPressAndHoldPressed_Event)(InputSoloStateMachine.getNextState(AudioDevice.InputSoloEvents.SoloPressAndHoldPressed_Event), ChannelNo, SwitchState);
		}

		/// <summary>
		/// Only numbers strictly greater than MaxInputChannels reach dumpStack; for example, with a
		/// limit of 48, channel 48 passes and 49 does not.
		/// </summary>
		private void TestInputChannel(uint ChannelNo)
		{
			if ((long)ChannelNo > BaseObject.MaxInputChannels)
			{
				BaseObject.dumpStack();
			}
		}

		/// <summary>
		/// The limit is output plus mix channels, the same span the output select loops walk
		/// through getSystemOutputChannelNames.
		/// </summary>
		private void TestOutputChannel(uint ChannelNo)
		{
			if ((long)ChannelNo > BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels)
			{
				BaseObject.dumpStack();
			}
		}

		/// <summary>
		/// Each cell pairs a next state with a handler. In every row, column 5 leads to
		/// No_Active_Selects_State through OutputSelectClearAllSelect, and column 0 uses
		/// OutputSelectNoFunction.
		/// </summary>
		private void InitOutputSelectStateMachine()
		{
			AudioDevice.OutputSelectStateMachine[,] array = new AudioDevice.OutputSelectStateMachine[6, 6];
			array[0, 0] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectNoFunction));
			array[0, 1] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneChannelInSelect_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectAddSelectFunction));
			array[0, 2] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			// Only cell [0,3] uses the press-and-hold add handler, which changes no channel and
			// just advances.
			array[0, 3] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OnePressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectAddPressAndHoldSelectFunction));
			array[0, 4] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[0, 5] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[1, 0] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneChannelInSelect_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectNoFunction));
			array[1, 1] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoOrMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectAddSelectFunction));
			array[1, 2] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneChannelInSelect_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			// The only cell that clears everything except the pressed output, leaving that one
			// output latched with a count of 1.
			array[1, 3] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OnePressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearLatchAllSelect));
			array[1, 4] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneChannelInSelect_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[1, 5] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[2, 0] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OnePressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectNoFunction));
			array[2, 1] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneHeldMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectAddSelectFunction));
			array[2, 2] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OnePressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[2, 3] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OnePressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			// The only cell using the release handler, which deselects the held output unless a
			// join-the-dots range was just drawn.
			array[2, 4] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectreleasedPressAndHoldSelectFunction));
			array[2, 5] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[3, 0] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoPressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectNoFunction));
			array[3, 1] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoPressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[3, 2] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoPressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[3, 3] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoPressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[3, 4] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OnePressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectNoFunction));
			array[3, 5] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[4, 0] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneHeldMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectNoFunction));
			array[4, 1] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneHeldMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectAddSelectFunction));
			array[4, 2] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.OneHeldMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			// The only route into OutputSelectJoinTheDotsSelect, which selects every output
			// between the first pressed ID and the current channel.
			array[4, 3] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoPressedAndHeld_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectJoinTheDotsSelect));
			array[4, 4] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[4, 5] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[5, 0] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoOrMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectNoFunction));
			array[5, 1] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoOrMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectAddSelectFunction));
			array[5, 2] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoOrMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[5, 3] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.TwoOrMoreAdded_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[5, 4] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			array[5, 5] = new AudioDevice.OutputSelectStateMachine(AudioDevice.OutputSelectStates.No_Active_Selects_State, new AudioDevice.OutputSelectStateFunctionHandler(OutputSelectClearAllSelect));
			// The table is static, but its delegates are bound to this instance, so the handlers
			// always act on the AudioDevice that last ran this method.
			AudioDevice.OutputSelectSM = array;
		}

		/// <summary>
		/// Only advances the input machine; no channel switch or count changes here.
		/// </summary>
		private void InputSelectAddPressAndHoldSelectFunction(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			AudioDevice.InputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Toggles one input's select. An unselected channel is added and the count raised; a
		/// selected one is removed and the count lowered. How far the count has moved decides
		/// whether other channels are remarked.
		/// </summary>
		private void InputSelectAddSelectFunction(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			BaseObject baseObject;
			ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)ChannelNo], out baseObject);
			StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((InputChannel)baseObject).getSV(587);
			InputChannel inputChannel = (InputChannel)baseObject;
			// Data 0 means the channel is not selected, so this branch adds it; any other value
			// takes the removal branch.
			if ((int)stateVarsSwitch.Data == 0)
			{
				this.InputSelectCount += 1;
				if (this.InputSelectCount == 1)
				{
					this.InputFirstSelectPressedID = ChannelNo;
					stateVarsSwitch.Data = 1;
					// For the first selection, IpCopySelectMode 0 or 1 marks the channel as
					// source; 2 and any higher value mark it as target.
					byte data = this.IpCopySelectMode.Data;
					if (data != 0)
					{
						if (data != 1)
						{
							if (data != 2)
							{
								inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
							else
							{
								inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
						}
						else
						{
							inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						}
					}
					else
					{
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
					}
				}
				else if (this.InputSelectCount == 2)
				{
					this.InputSecondSelectPressedID = ChannelNo;
					stateVarsSwitch.Data = 1;
					// For the second selection only mode 1 gives source; every other mode gives
					// target.
					byte data2 = this.IpCopySelectMode.Data;
					if (data2 != 0)
					{
						if (data2 != 1)
						{
							if (data2 != 2)
							{
								inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
							else
							{
								inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
						}
						else
						{
							inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						}
					}
					else
					{
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
					}
					// The first-selected channel is fetched again and remarked so both ends agree.
					// With mode 0 it was marked source while alone and becomes target here.
					ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)this.InputFirstSelectPressedID], out baseObject);
					StateVarsSwitch stateVarsSwitch2 = (StateVarsSwitch)((InputChannel)baseObject).getSV(587);
					inputChannel = (InputChannel)baseObject;
					stateVarsSwitch2.Data = 1;
					switch (this.IpCopySelectMode.Data)
					{
					case 0:
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
						break;
					case 1:
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						break;
					case 2:
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
						break;
					default:
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
						break;
					}
					// The first channel's switch is notified separately, since the notify at the
					// end of the method reaches only the pressed channel.
					stateVarsSwitch2.NotifySubscriber();
				}
				else
				{
					// From the third selection on, InputSecondSelectPressedID is overwritten each
					// time, so it holds the most recent press, not the second one.
					this.InputSecondSelectPressedID = ChannelNo;
					stateVarsSwitch.Data = 1;
					byte data3 = this.IpCopySelectMode.Data;
					if (data3 != 0)
					{
						if (data3 != 1)
						{
							if (data3 != 2)
							{
								inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
							else
							{
								inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
						}
						else
						{
							inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						}
					}
					else
					{
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
					}
				}
				AudioDevice.InputSelectStateMachine.MoveToNextState();
			}
			else
			{
				stateVarsSwitch.Data = 0;
				// The mode byte is cast straight to SelectModes, so the deselect status carries
				// whatever mode value is stored.
				inputChannel.UpdateSelectStatus(0, (BaseObject.SelectModes)this.IpCopySelectMode.Data);
				this.InputSelectCount -= 1;
				if (this.InputSelectCount == 0)
				{
					// When the count reaches zero, the handler the machine maps to
					// SelectCleared_Event runs at once with its next state. This branch makes no
					// MoveToNextState call of its own.
					AudioDevice.InputSelectStateMachine.getFunctionForEvent(AudioDevice.InputSelectEvents.SelectCleared_Event)(AudioDevice.InputSelectStateMachine.getNextState(AudioDevice.InputSelectEvents.SelectCleared_Event), ChannelNo, SwitchState);
				}
				else if (this.InputSelectCount == 1)
				{
					// The pressed channel is notified here because in mode 0 the loop below reuses
					// stateVarsSwitch, so the notify at the end of the method reaches the last
					// input channel instead.
					stateVarsSwitch.NotifySubscriber();
					// In mode 0 the one channel still selected is returned to source, matching how
					// a lone first selection is marked.
					if (this.IpCopySelectMode.Data == 0)
					{
						for (int i = 0; i < (int)BaseObject.MaxInputChannels; i++)
						{
							ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out baseObject);
							inputChannel = (InputChannel)baseObject;
							stateVarsSwitch = (StateVarsSwitch)((InputChannel)baseObject).getSV(587);
							if ((int)stateVarsSwitch.Data == 1)
							{
								inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
							}
						}
					}
					AudioDevice.InputSelectStateMachine.MoveToNextState();
				}
				else
				{
					AudioDevice.InputSelectStateMachine.MoveToNextState();
				}
			}
			// Runs after every branch, including the nested clear dispatch, so the switch held in
			// stateVarsSwitch is notified at least once more.
			stateVarsSwitch.NotifySubscriber();
			this.testSelectCounters();
		}

		/// <summary>
		/// Deselects every input from 0 to MaxInputChannels−1, whatever its current state, then
		/// resets the count, the join flag and both pressed IDs.
		/// </summary>
		private void InputSelectClearAllSelect(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			for (int i = 0; i < (int)BaseObject.MaxInputChannels; i++)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out baseObject);
				InputChannel inputChannel = (InputChannel)baseObject;
				StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((InputChannel)baseObject).getSV(587);
				stateVarsSwitch.Data = 0;
				inputChannel.UpdateSelectStatus(0, BaseObject.SelectModes.TargetMode);
				stateVarsSwitch.NotifySubscriber();
			}
			this.InputSelectCount = 0;
			// Both IDs are set to the channel whose press caused the clear, not to a neutral
			// value.
			this.InputFirstSelectPressedID = ChannelNo;
			this.InputSecondSelectPressedID = ChannelNo;
			this.InputJoinToDotsSelectMode = false;
			this.testSelectCounters();
			AudioDevice.InputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Clears every input except the one whose ModuleID equals ChannelNo; that channel's switch
		/// and status are left untouched.
		/// </summary>
		private void InputSelectClearLatchAllSelect(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			this.InputFirstSelectPressedID = ChannelNo;
			for (int i = 0; i < (int)BaseObject.MaxInputChannels; i++)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out baseObject);
				InputChannel inputChannel = (InputChannel)baseObject;
				// Input ModuleIDs are compared with the channel number directly; the output
				// version adds 640.
				if ((ulong)inputChannel.ModuleID != (ulong)ChannelNo)
				{
					StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((InputChannel)baseObject).getSV(587);
					stateVarsSwitch.Data = 0;
					inputChannel.UpdateSelectStatus(0, BaseObject.SelectModes.TargetMode);
					stateVarsSwitch.NotifySubscriber();
				}
			}
			// The count is forced to 1 to stand for the one channel skipped by the loop.
			this.InputSelectCount = 1;
			this.InputJoinToDotsSelectMode = false;
			this.testSelectCounters();
			AudioDevice.InputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Selects every input lying on screen between the first pressed channel and this one.
		/// </summary>
		private void InputSelectJoinTheDotsSelect(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			this.InputSecondSelectPressedID = ChannelNo;
			// Positions come from the on-screen name list, so the range follows screen order
			// rather than channel numbers.
			List<string> list = Enumerable.ToList<string>(this.ScreenChannelsNamesMapSV.DatatoStringArray());
			int num = list.IndexOf(BaseObject.SystemInputChannelNames[(int)this.InputFirstSelectPressedID]);
			int num2 = list.IndexOf(BaseObject.SystemInputChannelNames[(int)this.InputSecondSelectPressedID]);
			// When a name is not on screen, the channel before it by number is used instead.
			if (num < 0 && this.InputFirstSelectPressedID > 0U)
			{
				num = list.IndexOf(BaseObject.SystemInputChannelNames[(int)(this.InputFirstSelectPressedID - 1U)]);
			}
			if (num2 < 0 && this.InputSecondSelectPressedID > 0U)
			{
				num2 = list.IndexOf(BaseObject.SystemInputChannelNames[(int)(this.InputSecondSelectPressedID - 1U)]);
			}
			// An end with no visible channel before it starts at the first screen position.
			num = Math.Max(num, 0);
			num2 = Math.Max(num2, 0);
			// The two local positions are swapped when needed; the stored pressed IDs keep their
			// order.
			if (num2 < num)
			{
				int num3 = num2;
				num2 = num;
				num = num3;
			}
			// The range is inclusive. First at screen position 2 and second at 5 selects positions
			// 2, 3, 4 and 5, four channels.
			for (int i = num; i <= num2; i++)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(list[i], out baseObject);
				InputChannel inputChannel = (InputChannel)baseObject;
				StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((InputChannel)baseObject).getSV(587);
				stateVarsSwitch.Data = 1;
				// Here mode 1 gives source, and mode 0, mode 2 and any higher value all give
				// target.
				byte data = this.IpCopySelectMode.Data;
				if (data != 0)
				{
					if (data != 1)
					{
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
					}
					else
					{
						inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
					}
				}
				else
				{
					inputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
				}
				stateVarsSwitch.NotifySubscriber();
				this.InputSelectCount++;
			}
			// Each channel in the range added one to the count; two are then taken off. In the
			// four-channel example the count rises by 4 and falls by 2, a net gain of 2.
			this.InputSelectCount -= 2;
			// This flag tells the release handler to leave the drawn range selected.
			this.InputJoinToDotsSelectMode = true;
			this.testSelectCounters();
			AudioDevice.InputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Advances the input machine without touching any channel or counter.
		/// </summary>
		private void InputSelectNoFunction(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			AudioDevice.InputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// On releasing a held input, deselects that channel unless the press drew a join-the-dots
		/// range. The join flag is cleared on both paths.
		/// </summary>
		private void InputSelectreleasedPressAndHoldSelectFunction(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			// After a join the whole range stays selected; only a plain hold is undone here.
			if (!this.InputJoinToDotsSelectMode)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)ChannelNo], out baseObject);
				StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((InputChannel)baseObject).getSV(587);
				InputChannel inputChannel = (InputChannel)baseObject;
				stateVarsSwitch.Data = 0;
				// Unlike the add and clear handlers, this one notifies before updating the select
				// status.
				stateVarsSwitch.NotifySubscriber();
				inputChannel.UpdateSelectStatus(0, BaseObject.SelectModes.TargetMode);
				// The guard keeps the count from dropping below zero when nothing was counted.
				if (this.InputSelectCount != 0U)
				{
					this.InputSelectCount -= 1U;
				}
				this.testSelectCounters();
			}
			this.InputJoinToDotsSelectMode = false;
			AudioDevice.InputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Only advances the output machine; no output switch or count changes here.
		/// </summary>
		private void OutputSelectAddPressAndHoldSelectFunction(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			AudioDevice.OutputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Toggles one output's select. It mirrors the input version with
		/// getSystemOutputChannelNames, getSV(420) and OpCopySelectMode, except for how a lone
		/// first selection is marked.
		/// </summary>
		private void OutputSelectAddSelectFunction(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			BaseObject baseObject;
			ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)ChannelNo), out baseObject);
			StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((OutputChannel)baseObject).getSV(420);
			OutputChannel outputChannel = (OutputChannel)baseObject;
			if ((int)stateVarsSwitch.Data == 0)
			{
				this.OutputSelectCount += 1;
				if (this.OutputSelectCount == 1)
				{
					this.OutputFirstSelectPressedID = ChannelNo;
					stateVarsSwitch.Data = 1;
					// For the first output selection only mode 2 gives target; modes 0, 1 and any
					// value above 2 give source.
					byte data = this.OpCopySelectMode.Data;
					if (data != 0)
					{
						if (data != 1)
						{
							if (data != 2)
							{
								outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
							}
							else
							{
								outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
						}
						else
						{
							outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						}
					}
					else
					{
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
					}
				}
				else if (this.OutputSelectCount == 2)
				{
					this.OutputSecondSelectPressedID = ChannelNo;
					stateVarsSwitch.Data = 1;
					byte data2 = this.OpCopySelectMode.Data;
					if (data2 != 0)
					{
						if (data2 != 1)
						{
							if (data2 != 2)
							{
								outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
							else
							{
								outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
						}
						else
						{
							outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						}
					}
					else
					{
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
					}
					// The first-selected output is fetched again and remarked with the mode table
					// used for the second selection.
					ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)this.OutputFirstSelectPressedID), out baseObject);
					StateVarsSwitch stateVarsSwitch2 = (StateVarsSwitch)((OutputChannel)baseObject).getSV(420);
					outputChannel = (OutputChannel)baseObject;
					stateVarsSwitch2.Data = 1;
					switch (this.OpCopySelectMode.Data)
					{
					case 0:
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
						break;
					case 1:
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						break;
					case 2:
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
						break;
					default:
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
						break;
					}
					stateVarsSwitch2.NotifySubscriber();
				}
				else
				{
					// From the third selection on, OutputSecondSelectPressedID keeps being
					// overwritten with the latest press.
					this.OutputSecondSelectPressedID = ChannelNo;
					stateVarsSwitch.Data = 1;
					byte data3 = this.OpCopySelectMode.Data;
					if (data3 != 0)
					{
						if (data3 != 1)
						{
							if (data3 != 2)
							{
								outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
							else
							{
								outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
							}
						}
						else
						{
							outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
						}
					}
					else
					{
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
					}
				}
				AudioDevice.OutputSelectStateMachine.MoveToNextState();
			}
			else
			{
				stateVarsSwitch.Data = 0;
				outputChannel.UpdateSelectStatus(0, (BaseObject.SelectModes)this.OpCopySelectMode.Data);
				this.OutputSelectCount -= 1;
				if (this.OutputSelectCount == 0)
				{
					// On reaching zero, the SelectCleared_Event handler runs immediately; there is
					// no MoveToNextState in this branch.
					AudioDevice.OutputSelectStateMachine.getFunctionForEvent(AudioDevice.OutputSelectEvents.SelectCleared_Event)(AudioDevice.OutputSelectStateMachine.getNextState(AudioDevice.OutputSelectEvents.SelectCleared_Event), ChannelNo, SwitchState);
				}
				else if (this.OutputSelectCount == 1)
				{
					// Notified here because in mode 0 the loop below reassigns stateVarsSwitch to
					// the last output it visits.
					stateVarsSwitch.NotifySubscriber();
					if (this.OpCopySelectMode.Data == 0)
					{
						// The loop walks output and mix channels together, indices 0 up to
						// MaxOutputChannels + MaxMixChannels − 1.
						for (int i = 0; i < (int)(BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels); i++)
						{
							ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)i), out baseObject);
							outputChannel = (OutputChannel)baseObject;
							stateVarsSwitch = (StateVarsSwitch)((OutputChannel)baseObject).getSV(420);
							if ((int)stateVarsSwitch.Data == 1)
							{
								outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
							}
						}
					}
					AudioDevice.OutputSelectStateMachine.MoveToNextState();
				}
				else
				{
					AudioDevice.OutputSelectStateMachine.MoveToNextState();
				}
			}
			// Runs after every branch, notifying whichever switch stateVarsSwitch holds by then.
			stateVarsSwitch.NotifySubscriber();
			this.testSelectCounters();
		}

		/// <summary>
		/// Deselects every output and mix channel and resets the count, flag and both IDs; unlike
		/// the input version it makes no testSelectCounters call.
		/// </summary>
		private void OutputSelectClearAllSelect(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			for (int i = 0; i < (int)(BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels); i++)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)i), out baseObject);
				OutputChannel outputChannel = (OutputChannel)baseObject;
				StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((OutputChannel)baseObject).getSV(420);
				stateVarsSwitch.Data = 0;
				outputChannel.UpdateSelectStatus(0, BaseObject.SelectModes.TargetMode);
				stateVarsSwitch.NotifySubscriber();
			}
			this.OutputSelectCount = 0;
			this.OutputFirstSelectPressedID = ChannelNo;
			this.OutputSecondSelectPressedID = ChannelNo;
			this.OutputJoinToDotsSelectMode = false;
			AudioDevice.OutputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Clears all but the held output. The loop covers output and mix channels, and writes
		/// OutputOffSelectColour instead of 0.
		/// </summary>
		private void OutputSelectClearLatchAllSelect(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			this.OutputFirstSelectPressedID = ChannelNo;
			for (int i = 0; i < (int)(BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels); i++)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)i), out baseObject);
				// Output ModuleIDs are offset by 640 from the channel number: for channel 3, the
				// output with ModuleID 643 is skipped and keeps its select.
				if (((OutputChannel)baseObject).ModuleID != ChannelNo + 640U)
				{
					StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((OutputChannel)baseObject).getSV(420);
					stateVarsSwitch.Data = this.OutputOffSelectColour;
					((OutputChannel)baseObject).UpdateSelectStatus(0, BaseObject.SelectModes.TargetMode);
					stateVarsSwitch.NotifySubscriber();
				}
			}
			// The count is set to 1 for the held output left out of the loop.
			this.OutputSelectCount = 1;
			this.OutputJoinToDotsSelectMode = false;
			AudioDevice.OutputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// Selects every output whose channel number lies between the first pressed ID and this
		/// one, ordering by number, not by screen position.
		/// </summary>
		private void OutputSelectJoinTheDotsSelect(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			this.OutputSecondSelectPressedID = ChannelNo;
			// The swap is written back to the fields, so after a join OutputFirstSelectPressedID
			// holds the lower number.
			if (this.OutputSecondSelectPressedID < this.OutputFirstSelectPressedID)
			{
				uint outputSecondSelectPressedID = this.OutputSecondSelectPressedID;
				this.OutputSecondSelectPressedID = this.OutputFirstSelectPressedID;
				this.OutputFirstSelectPressedID = outputSecondSelectPressedID;
			}
			// With a first ID of 7 and a pressed channel of 3, the swap gives 3 to 7, so five
			// outputs are selected; the count gains 5 and then loses 2, a net gain of 3.
			for (uint num = this.OutputFirstSelectPressedID; num <= this.OutputSecondSelectPressedID; num += 1U)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)num), out baseObject);
				OutputChannel outputChannel = (OutputChannel)baseObject;
				StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((OutputChannel)baseObject).getSV(420);
				stateVarsSwitch.Data = 1;
				// Mode 1 gives source; mode 0, mode 2 and any higher value give target.
				byte data = this.OpCopySelectMode.Data;
				if (data != 0)
				{
					if (data != 1)
					{
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
					}
					else
					{
						outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.SourceMode);
					}
				}
				else
				{
					outputChannel.UpdateSelectStatus(1, BaseObject.SelectModes.TargetMode);
				}
				stateVarsSwitch.NotifySubscriber();
				this.OutputSelectCount++;
			}
			this.OutputSelectCount -= 2;
			this.OutputJoinToDotsSelectMode = true;
			this.testSelectCounters();
			AudioDevice.OutputSelectStateMachine.MoveToNextState();
		}

		private void OutputSelectNoFunction(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			AudioDevice.OutputSelectStateMachine.MoveToNextState();
		}

		/// <summary>
		/// On releasing a held output, deselects it unless a join-the-dots range was drawn. The
		/// join flag is always cleared before advancing.
		/// </summary>
		private void OutputSelectreleasedPressAndHoldSelectFunction(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState)
		{
			if (!this.OutputJoinToDotsSelectMode)
			{
				BaseObject baseObject;
				ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)ChannelNo), out baseObject);
				StateVarsSwitch stateVarsSwitch = (StateVarsSwitch)((OutputChannel)baseObject).getSV(420);
				OutputChannel outputChannel = (OutputChannel)baseObject;
				stateVarsSwitch.Data = 0;
				stateVarsSwitch.NotifySubscriber();
				outputChannel.UpdateSelectStatus(0, BaseObject.SelectModes.TargetMode);
				// Keeps the output count from dropping below zero.
				if (this.OutputSelectCount != 0U)
				{
					this.OutputSelectCount -= 1U;
				}
				this.testSelectCounters();
			}
			this.OutputJoinToDotsSelectMode = false;
			AudioDevice.OutputSelectStateMachine.MoveToNextState();
		}

		private void testSelectCounters()
		{
		}
	}
}
