/*
 * Runs the select-button and solo press-and-hold logic for input, output and mix channels as
 * table-driven state machines. Each handler takes the next state, a channel number and a switch
 * state, and finds channels by name in ObjectNameMap. It sets each channel's select switch state
 * variable (587 for inputs, 420 for outputs), calls UpdateSelectStatus to pick the display style,
 * and calls NotifySubscriber so listeners see the change. The shared select count, first and
 * second pressed IDs and join-the-dots flag carry state between presses. Each handler ends by
 * calling MoveToNextState on its state machine, either directly or through a handler it invokes
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra.Objects;
using Tftp.Net;
using CDC_Globals;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {

        #region Output_State_Machine 

        /// <summary>
        /// Fills the static AudioDevice.OutputSelectSM with a 6-by-6 table. Each entry pairs the
        /// state to move to with the handler to run for that cell; the handlers below receive that
        /// state as nextState.
        /// </summary>
        private void InitOutputSelectStateMachine()
        {
            // The first entries of the rows name No_Active_Selects, OneChannelInSelect,
            // OnePressedAndHeld, TwoPressedAndHeld, OneHeldMoreAdded and TwoOrMoreAdded in that
            // order, each paired with OutputSelectNoFunction. In each row the fifth and sixth
            // entries lead back to No_Active_Selects_State, except that the OnePressedAndHeld and
            // TwoPressedAndHeld rows fall back one step on the fifth entry.
            AudioDevice.OutputSelectSM = new OutputSelectStateMachine[6, 6]
            {
            {new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectNoFunction),
             new OutputSelectStateMachine(OutputSelectStates.OneChannelInSelect_State, OutputSelectAddSelectFunction),
             new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect),
             new OutputSelectStateMachine(OutputSelectStates.OnePressedAndHeld_State,  OutputSelectAddPressAndHoldSelectFunction),
             new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect),
             new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect)
             },
           {new OutputSelectStateMachine(OutputSelectStates.OneChannelInSelect_State, OutputSelectNoFunction),
            new OutputSelectStateMachine(OutputSelectStates.TwoOrMoreAdded_State, OutputSelectAddSelectFunction),
            new OutputSelectStateMachine(OutputSelectStates.OneChannelInSelect_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.OnePressedAndHeld_State, OutputSelectClearLatchAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.OneChannelInSelect_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect)
            },
           {new OutputSelectStateMachine(OutputSelectStates.OnePressedAndHeld_State, OutputSelectNoFunction),
            new OutputSelectStateMachine(OutputSelectStates.OneHeldMoreAdded_State, OutputSelectAddSelectFunction),
            new OutputSelectStateMachine(OutputSelectStates.OnePressedAndHeld_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.OnePressedAndHeld_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectreleasedPressAndHoldSelectFunction),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect)
            },
           {new OutputSelectStateMachine(OutputSelectStates.TwoPressedAndHeld_State, OutputSelectNoFunction),
            new OutputSelectStateMachine(OutputSelectStates.TwoPressedAndHeld_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.TwoPressedAndHeld_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.TwoPressedAndHeld_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.OnePressedAndHeld_State, OutputSelectNoFunction),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect)
            },
           {new OutputSelectStateMachine(OutputSelectStates.OneHeldMoreAdded_State, OutputSelectNoFunction),
            new OutputSelectStateMachine(OutputSelectStates.OneHeldMoreAdded_State, OutputSelectAddSelectFunction),
            new OutputSelectStateMachine(OutputSelectStates.OneHeldMoreAdded_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.TwoPressedAndHeld_State, OutputSelectJoinTheDotsSelect),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect)
            },
           {new OutputSelectStateMachine(OutputSelectStates.TwoOrMoreAdded_State, OutputSelectNoFunction),
            new OutputSelectStateMachine(OutputSelectStates.TwoOrMoreAdded_State, OutputSelectAddSelectFunction),
            new OutputSelectStateMachine(OutputSelectStates.TwoOrMoreAdded_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.TwoOrMoreAdded_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect),
            new OutputSelectStateMachine(OutputSelectStates.No_Active_Selects_State, OutputSelectClearAllSelect)
            }
           };
        }

        /// <summary>
        /// Pressing and holding an input select changes no switch, count or ID here; only the state
        /// advances.
        /// </summary>
        private void InputSelectAddPressAndHoldSelectFunction(AudioDevice.InputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            InputSelectStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Toggles one input channel's select. If its switch Data is 0 the channel is added and lit
        /// according to IpCopySelectMode and how many selects are now active. Otherwise it is
        /// removed and the count is decremented.
        /// </summary>
        private void InputSelectAddSelectFunction(AudioDevice.InputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            BaseObject theChannelObject;
            // ChannelNo indexes BaseObject.SystemInputChannelNames, and the cast below expects
            // ObjectNameMap to hold an InputChannel under that name.
            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelNo], out theChannelObject);
            StateVarsSwitch theSelectSw = (StateVarsSwitch) ((InputChannel) theChannelObject).getSV(587);

            InputChannel selectedChannelObj = (InputChannel) theChannelObject;
            // The switch Data doubles as the selected flag, so a second press on a selected
            // channel takes the else branch and deselects it.
            if (theSelectSw.Data == 0)
            {
                //unselected go to selected and add to active selects
                InputSelectCount++;
                // Example in mode 0: pressing channel 3 makes the count 1 and lights it
                // bright_Select; pressing channel 5 next makes the count 2, lights 5
                // Crossed_Select and relights 3 Crossed_Select.
                if (InputSelectCount == 1)
                {
                    InputFirstSelectPressedID = ChannelNo;
                    theSelectSw.Data = 1;
                    // For a lone select, modes 0 and 1 give bright_Select; mode 2 and any other
                    // value give Crossed_Select.
                    switch (IpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        case 2: //Hi light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                    }
                }
                else if (InputSelectCount == 2)
                {
                    //update previous select too!!
                    InputSecondSelectPressedID = ChannelNo;
                    theSelectSw.Data = 1;
                    // From the second select on, only mode 1 gives bright_Select; every other mode
                    // value gives Crossed_Select.
                    switch (IpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 2: //Hi light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                    }


                    // The first channel is looked up again by InputFirstSelectPressedID and relit
                    // with the same mapping, so both ends of the pair share one style.
                    ObjectNameMap.TryGetValue(
                        BaseObject.SystemInputChannelNames[InputFirstSelectPressedID],
                        out theChannelObject);
                    StateVarsSwitch theSelectFirstSw = (StateVarsSwitch) ((InputChannel) theChannelObject).getSV(587);
                    InputChannel selectedFirstChannelObj = (InputChannel) theChannelObject;

                    theSelectFirstSw.Data = 1;
                    switch (IpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 2: //Hi light
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                    }
                    //Notify Subscriber brackets channel
                    theSelectFirstSw.NotifySubscriber();
                }
                else //>2
                {
                    //update previous select too!!
                    InputSecondSelectPressedID = ChannelNo;
                    // For a third or later select, only the new channel is lit, and
                    // InputSecondSelectPressedID is overwritten with it; channels selected earlier
                    // keep their current style.
                    theSelectSw.Data = 1;
                    switch (IpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 2: //Hi light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                    }
                }

                // Advancing happens once for every add case, after the count and lighting are
                // updated.
                InputSelectStateMachine.MoveToNextState();
            }

            else //channel was active and has been cancelled by a second swift press
            {
                // Deselecting passes IpCopySelectMode.Data straight through as a SelectModes value
                // rather than using the switch mapping above.
                theSelectSw.Data = 0;
                selectedChannelObj.UpdateSelectStatus(0, (BaseObject.SelectModes) IpCopySelectMode.Data);
                InputSelectCount--;

                if (InputSelectCount == 0)
                {
                    // When the last select is removed, the handler registered for
                    // SelectCleared_Event runs with that event's next state. This branch itself
                    // does not call MoveToNextState and leaves that to the invoked handler.
                    InputSelectStateMachine.getFunctionForEvent(
                        InputSelectEvents.SelectCleared_Event)(
                        InputSelectStateMachine.getNextState(
                            InputSelectEvents.SelectCleared_Event),
                        ChannelNo,
                        SwitchState);
                }
                else if (InputSelectCount == 1) //2nd last input cancelled, light any remaining if needed
                {
                    theSelectSw.NotifySubscriber();

                    // Only in mode 0 are all MaxInputChannels scanned, and every channel whose
                    // switch Data is still 1 is relit with the mode value cast to SelectModes.
                    if (IpCopySelectMode.Data == 0) //light any no longer correctly lit sel channels
                    {
                        for (int i = 0; i < BaseObject.MaxInputChannels; i++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i],
                                out theChannelObject);
                            selectedChannelObj = (InputChannel) theChannelObject;
                            theSelectSw = (StateVarsSwitch) ((InputChannel) theChannelObject).getSV(587);
                            if (theSelectSw.Data == 1)
                            {
                                selectedChannelObj.UpdateSelectStatus(1, (BaseObject.SelectModes)IpCopySelectMode.Data);
                            }
                        }
                    }

                    InputSelectStateMachine.MoveToNextState();
                }
                else
                {
                    InputSelectStateMachine.MoveToNextState();
                }
            }

            // Notify all SW subscribers that this SW is active i.e. highlight
            theSelectSw.NotifySubscriber();
            testSelectCounters();
        }

        /// <summary>
        /// Deselects every input channel from 0 to MaxInputChannels - 1, sets each switch to 0,
        /// styles it Crossed_Select and notifies subscribers. Then it resets the shared select
        /// state and advances.
        /// </summary>
        private void InputSelectClearAllSelect(AudioDevice.InputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out theChannelObject);
                InputChannel selectedChannelObj = (InputChannel) theChannelObject;
                StateVarsSwitch theSelectSw = (StateVarsSwitch) ((InputChannel) theChannelObject).getSV(587);
                theSelectSw.Data = 0;
                selectedChannelObj.UpdateSelectStatus(0, BaseObject.SelectModes.Crossed_Select);
                theSelectSw.NotifySubscriber();
            }
            // After a clear, both pressed IDs point at ChannelNo, so a later join or add starts
            // from the channel that caused the clear.
            InputSelectCount = 0;
            InputFirstSelectPressedID = ChannelNo;
            InputSecondSelectPressedID = ChannelNo;
            InputJoinToDotsSelectMode = false;
            testSelectCounters();
            InputSelectStateMachine.MoveToNextState();

        }


        /// <summary>
        /// Deselects every input channel whose ModuleID differs from ChannelNo. The matching
        /// channel's switch and style are left as they were, and it is recorded as the first
        /// select.
        /// </summary>
        private void InputSelectClearLatchAllSelect(AudioDevice.InputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            InputFirstSelectPressedID = ChannelNo;
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out theChannelObject);
                InputChannel selectedChannelObj = (InputChannel) theChannelObject;
                if (selectedChannelObj.ModuleID != ChannelNo)
                {
                    StateVarsSwitch theSelectSw = (StateVarsSwitch) ((InputChannel) theChannelObject).getSV(587);

                    theSelectSw.Data = 0;
                    selectedChannelObj.UpdateSelectStatus(0, BaseObject.SelectModes.Crossed_Select);
                    theSelectSw.NotifySubscriber();
                }
            }
            // The count is forced to 1 whether or not the kept channel's switch is set.
            InputSelectCount = 1;
            InputJoinToDotsSelectMode = false;
            testSelectCounters();
            InputSelectStateMachine.MoveToNextState();

        }

        /// <summary>
        /// Selects every input channel lying between the first pressed channel and ChannelNo in
        /// on-screen order, taken from ScreenChannelsNamesMapSV, rather than by channel number.
        /// </summary>
        private void InputSelectJoinTheDotsSelect(AudioDevice.InputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            InputSecondSelectPressedID = ChannelNo;
            List<string> theInputChannelNameList = ScreenChannelsNamesMapSV.DatatoStringArray().ToList();
            // IndexOf returns -1 when a channel's name is not in the screen list.
            int firstChannelNameIndex = theInputChannelNameList.IndexOf(BaseObject.SystemInputChannelNames[InputFirstSelectPressedID]);
            int secondChannelNameIndex = theInputChannelNameList.IndexOf(BaseObject.SystemInputChannelNames[InputSecondSelectPressedID]);
            // A missing end falls back to the name of the channel one number lower. Only one step
            // back is tried, so the index can still be -1 and is then clamped to 0 below.
            if (firstChannelNameIndex < 0 && InputFirstSelectPressedID > 0) //Not found
            {
                firstChannelNameIndex = theInputChannelNameList.IndexOf(BaseObject.SystemInputChannelNames[InputFirstSelectPressedID-1]);
            }
            if (secondChannelNameIndex < 0 && InputSecondSelectPressedID > 0) //Not found
            {
                secondChannelNameIndex = theInputChannelNameList.IndexOf(BaseObject.SystemInputChannelNames[InputSecondSelectPressedID - 1]);
            }
            // An end with no visible channel before it starts at the first screen position.
            firstChannelNameIndex = Math.Max(firstChannelNameIndex, 0);
            secondChannelNameIndex = Math.Max(secondChannelNameIndex, 0);

            // The ends are swapped so the loop always runs upward, whichever end was pressed
            // first.
            if (secondChannelNameIndex < firstChannelNameIndex)
            {
                int temp = secondChannelNameIndex;
                secondChannelNameIndex = firstChannelNameIndex;
                firstChannelNameIndex = temp;
            }

            // Equal indices still select one channel.
            for (int i = firstChannelNameIndex; i <= secondChannelNameIndex; i++) //in the case of only 1 output increment
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(theInputChannelNameList[i], out theChannelObject);
                InputChannel selectedChannelObj = (InputChannel) theChannelObject;
                StateVarsSwitch theSelectSw = (StateVarsSwitch) ((InputChannel) theChannelObject).getSV(587);
                theSelectSw.Data = 1;
                if (IpCopySelectMode.Data == 1)
                {
                    selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                }
                else
                {
                    selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                }
                theSelectSw.NotifySubscriber();
                // Each channel in the range adds one, including both ends, which the add handler
                // had already counted. Example: ends at screen positions 2 and 5 with a count of 2
                // before; the loop adds 4, and subtracting 2 below gives 4.
                InputSelectCount++;
            }

            // Remove both [] candidates because they will be out of order in a Joined To select
            // just transform active to crossed
            InputSelectCount -= 2;
            // This flag makes the next press-and-hold release keep the whole range selected
            // instead of dropping the released channel.
            InputJoinToDotsSelectMode = true;
            testSelectCounters();
            InputSelectStateMachine.MoveToNextState();

        }


        /// <summary>
        /// Advances with no side effects; the table uses it for events that change only the state.
        /// </summary>
        private void InputSelectNoFunction(AudioDevice.InputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            InputSelectStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Handles release of a held input select. Outside join mode the released channel is
        /// deselected and the count decremented, never below 0.
        /// </summary>
        private void InputSelectreleasedPressAndHoldSelectFunction(AudioDevice.InputSelectStates nextState,
            uint ChannelNo, int SwitchState)
        {
            // After a join the release leaves every channel in the range selected.
            if (InputJoinToDotsSelectMode == false)
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelNo],
                    out theChannelObject);
                StateVarsSwitch theSelectSw = (StateVarsSwitch) ((InputChannel) theChannelObject).getSV(587);
                InputChannel selectedChannelObj = (InputChannel) theChannelObject;
                theSelectSw.Data = 0;
                // Notify all SW subscribers that this SW is Inactive i.e. NO highlight
                theSelectSw.NotifySubscriber();
                selectedChannelObj.UpdateSelectStatus(0, BaseObject.SelectModes.Crossed_Select);
                if (InputSelectCount != 0)
                {
                    InputSelectCount--;
                }

                testSelectCounters();
            }

            // The join flag is cleared on every release, so it affects only the first release
            // after a join.
            InputJoinToDotsSelectMode = false;
            InputSelectStateMachine.MoveToNextState();
        }

        #endregion

        /// <summary>
        /// Pressing and holding an output select changes no switch, count or ID here; only the
        /// output state advances.
        /// </summary>
        private void OutputSelectAddPressAndHoldSelectFunction(OutputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            OutputSelectStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Output counterpart of InputSelectAddSelectFunction. It uses getSystemOutputChannelNames,
        /// switch state variable 420, OpCopySelectMode and the Output counters and IDs.
        /// </summary>
        private void OutputSelectAddSelectFunction(OutputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            BaseObject theChannelObject;
            ObjectNameMap.TryGetValue(
                BaseObject.getSystemOutputChannelNames((ushort) ChannelNo),
                out theChannelObject);
            StateVarsSwitch theSelectSw = (StateVarsSwitch) ((OutputChannel) theChannelObject).getSV(420);

            OutputChannel selectedChannelObj = (OutputChannel) theChannelObject;
            // Data 0 means the output is unselected; any other value, including
            // OutputOffSelectColour set by the latch clear, takes the deselect branch.
            if (theSelectSw.Data == 0)
            {
                //unselected go to selected and add to active selects
                OutputSelectCount++;
                if (OutputSelectCount == 1)
                {
                    OutputFirstSelectPressedID = ChannelNo;
                    theSelectSw.Data = 1;
                    // For a lone output select, modes 0 and 1 and any other value give
                    // bright_Select; only mode 2 gives Crossed_Select. Here the default differs
                    // from the input side.
                    switch (OpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        case 2: //Hi light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                    }
                }
                else if (OutputSelectCount == 2)
                {
                    //update previous select too!!
                    OutputSecondSelectPressedID = ChannelNo;
                    theSelectSw.Data = 1;
                    switch (OpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 2: //Hi light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                    }


                    // The first output is looked up again by OutputFirstSelectPressedID and relit
                    // so the pair shares one style.
                    ObjectNameMap.TryGetValue(
                        BaseObject.getSystemOutputChannelNames((ushort) OutputFirstSelectPressedID),
                        out theChannelObject);
                    StateVarsSwitch theSelectFirstSw =
                        (StateVarsSwitch) ((OutputChannel) theChannelObject).getSV(420);
                    OutputChannel selectedFirstChannelObj = (OutputChannel) theChannelObject;

                    theSelectFirstSw.Data = 1;
                    switch (OpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 2: //Hi light
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedFirstChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                    }
                    //Notify Subscriber brackets channel
                    theSelectFirstSw.NotifySubscriber();
                }
                else //>2
                {
                    //update previous select too!!
                    OutputSecondSelectPressedID = ChannelNo;
                    // For a third or later output, only the new channel is lit and
                    // OutputSecondSelectPressedID is overwritten.
                    theSelectSw.Data = 1;
                    switch (OpCopySelectMode.Data)
                    {
                        case 0: //Normal
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 2: //Hi light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                        case 1: //Drop light
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            break;
                        default:
                            selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                            break;
                    }
                }

                OutputSelectStateMachine.MoveToNextState();
            }

            else //channel was active and has been cancelled by a second swift press
            {
                // Deselecting passes OpCopySelectMode.Data straight through as a SelectModes
                // value.
                theSelectSw.Data = 0;
                selectedChannelObj.UpdateSelectStatus(0, (BaseObject.SelectModes) OpCopySelectMode.Data);
                OutputSelectCount--;
                if (OutputSelectCount == 0)
                {
                    // When the last output is removed, the handler for SelectCleared_Event runs
                    // and does the advancing.
                    OutputSelectStateMachine.getFunctionForEvent(
                        OutputSelectEvents.SelectCleared_Event)(
                        OutputSelectStateMachine.getNextState(
                            OutputSelectEvents.SelectCleared_Event),
                        ChannelNo,
                        SwitchState);
                }
                else if (OutputSelectCount == 1) //2nd last output cancelled, light any remaining if needed
                {
                    theSelectSw.NotifySubscriber();

                    // In mode 0, every output and mix channel still flagged 1 is relit
                    // bright_Select, a fixed style here rather than the mode value used on the
                    // input side.
                    if (OpCopySelectMode.Data == 0) //light any no longer correctly lit sel channels
                    {
                        for (int i = 0;
                            i < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels;
                            i++)
                        {
                            ObjectNameMap.TryGetValue(
                                BaseObject.getSystemOutputChannelNames((ushort) i),
                                out theChannelObject);
                            selectedChannelObj = (OutputChannel) theChannelObject;
                            theSelectSw =
                                (StateVarsSwitch) ((OutputChannel) theChannelObject).getSV(420);
                            if (theSelectSw.Data == 1)
                            {
                                selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                            }
                        }
                    }

                    OutputSelectStateMachine.MoveToNextState();
                }
                else
                {
                    OutputSelectStateMachine.MoveToNextState();
                }
            }

            // Notify all SW subscribers that this SW is in Lit i.e. highlight
            theSelectSw.NotifySubscriber();
            testSelectCounters();
        }

        /// <summary>
        /// Deselects every channel from 0 to MaxOutputChannels + MaxMixChannels - 1, which covers
        /// outputs and mixes, then resets the output count, IDs and join flag and advances.
        /// </summary>
        private void OutputSelectClearAllSelect(AudioDevice.OutputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            for (int i = 0; i < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; i++)
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(
                    BaseObject.getSystemOutputChannelNames((ushort) i),
                    out theChannelObject);
                OutputChannel selectedChannelObj = (OutputChannel) theChannelObject;
                StateVarsSwitch theSelectSw =
                    (StateVarsSwitch) ((OutputChannel) theChannelObject).getSV(420);

                theSelectSw.Data = 0;

                selectedChannelObj.UpdateSelectStatus(0, BaseObject.SelectModes.Crossed_Select);
                theSelectSw.NotifySubscriber();
            }


            OutputSelectCount = 0;
            // Both IDs point at ChannelNo after the clear, so the next join starts from this
            // channel.
            OutputFirstSelectPressedID = ChannelNo;
            OutputSecondSelectPressedID = ChannelNo;
            OutputJoinToDotsSelectMode = false;
            OutputSelectStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Keeps only ChannelNo selected among output and mix channels and sets the count to 1.
        /// </summary>
        private void OutputSelectClearLatchAllSelect(AudioDevice.OutputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            // ChannelNo becomes the first select before the loop, so a later join starts from it.
            OutputFirstSelectPressedID = ChannelNo;
            for (int i = 0; i < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; i++)
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(
                    BaseObject.getSystemOutputChannelNames((ushort) i),
                    out theChannelObject);
                // The kept channel is the one whose ModuleID equals ChannelNo + 640. Its switch
                // and style are left untouched.
                if (((OutputChannel) theChannelObject).ModuleID != ChannelNo + 640)
                {
                    StateVarsSwitch theSelectSw =
                        (StateVarsSwitch) ((OutputChannel) theChannelObject).getSV(420);

                    // The other outputs take OutputOffSelectColour here rather than 0.
                    theSelectSw.Data = OutputOffSelectColour;
                    ((OutputChannel) theChannelObject).UpdateSelectStatus(0, BaseObject.SelectModes.Crossed_Select);
                    theSelectSw.NotifySubscriber();
                }
            }

            // The count is set to 1 regardless of the kept channel's switch value.
            OutputSelectCount = 1;
            OutputJoinToDotsSelectMode = false;
            OutputSelectStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Selects outputs by channel number from the first pressed ID to ChannelNo inclusive. It
        /// does not use screen order as the input version does.
        /// </summary>
        private void OutputSelectJoinTheDotsSelect(AudioDevice.OutputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            OutputSecondSelectPressedID = ChannelNo;
            //Dont rely on range- check for greater than
            if (OutputSecondSelectPressedID < OutputFirstSelectPressedID)
            {
                // The swap is written back to the fields, so after a join
                // OutputFirstSelectPressedID always holds the lower number.
                uint temp = OutputSecondSelectPressedID;
                OutputSecondSelectPressedID = OutputFirstSelectPressedID;
                OutputFirstSelectPressedID = temp;
            }

            // Example: first 7, second 4 are swapped to 4 and 7, and channels 4 to 7 are selected.
            for (uint i = OutputFirstSelectPressedID;
                i <= OutputSecondSelectPressedID;
                i++) //in the case of only 1 output increment
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort) i),
                    out theChannelObject);
                OutputChannel selectedChannelObj = (OutputChannel) theChannelObject;
                StateVarsSwitch theSelectSw = (StateVarsSwitch) ((OutputChannel) theChannelObject).getSV(420);
                theSelectSw.Data = 1;
                if (OpCopySelectMode.Data == 1)
                {
                    selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.bright_Select);
                }
                else
                {
                    selectedChannelObj.UpdateSelectStatus(1, BaseObject.SelectModes.Crossed_Select);
                }
                theSelectSw.NotifySubscriber();
                // Four channels in the example add 4; subtracting 2 below for the two
                // already-counted ends gives a net increase of 2.
                OutputSelectCount++;
            }

            // Remove both [] candidates because they will be out of order in a Joined To select
            // just transform active to crossed
            OutputSelectCount -= 2;
            OutputJoinToDotsSelectMode = true;
            testSelectCounters();
            OutputSelectStateMachine.MoveToNextState();
        }


        private void OutputSelectNoFunction(AudioDevice.OutputSelectStates nextState, uint ChannelNo,
            int SwitchState)
        {
            OutputSelectStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Handles release of a held output select. Outside join mode the released output is
        /// deselected and the count decremented, never below 0; the join flag is always cleared.
        /// </summary>
        private void OutputSelectreleasedPressAndHoldSelectFunction(AudioDevice.OutputSelectStates nextState,
            uint ChannelNo, int SwitchState)
        {
            if (OutputJoinToDotsSelectMode == false)
            {
                BaseObject theChannelObject;
                ObjectNameMap.TryGetValue(
                    BaseObject.getSystemOutputChannelNames((ushort) ChannelNo),
                    out theChannelObject);
                StateVarsSwitch theSelectSw =
                    (StateVarsSwitch) ((OutputChannel) theChannelObject).getSV(420);
                OutputChannel selectedChannelObj = (OutputChannel) theChannelObject;
                theSelectSw.Data = 0;
                // Notify all SW subscribers that this SW is Inactive i.e. NO highlight
                theSelectSw.NotifySubscriber();
                selectedChannelObj.UpdateSelectStatus(0, BaseObject.SelectModes.Crossed_Select);
                if (OutputSelectCount != 0)
                {
                    OutputSelectCount--;
                }

                testSelectCounters();
            }

            // Clearing the flag here means only the first release after a join is skipped.
            OutputJoinToDotsSelectMode = false;
            OutputSelectStateMachine.MoveToNextState();
        }


        private void testSelectCounters()
        {
        }

        private bool SavedMutes
        {
            get;
            set;
        }

        private bool SavedMonDim
        {
            get;
            set;
        }

        private bool PriorityMode
        {
            get;
            set;
        }

        private bool AutoCancel
        {
            get;
            set;
        }

        private bool LastPressedOutput
        {
            get;
            set;
        }

        /// <summary>
        /// Only reports a ChannelNo above BaseObject.MaxInputChannels through BaseObject.dumpStack;
        /// it neither throws nor returns a result, so the caller goes on with the same value.
        /// </summary>
        private void TestInputChannel(uint ChannelNo)
        {
            if (ChannelNo > BaseObject.MaxInputChannels)
            {
                // Logging index error
                BaseObject.dumpStack();
            }
        }

        /// <summary>
        /// The bound is MaxOutputChannels + MaxMixChannels because output and mix channels share
        /// one numbering. Like the input check, it only calls dumpStack.
        /// </summary>
        private void TestOutputChannel(uint ChannelNo)
        {
            if (ChannelNo > (BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels))
            {
                // Logging index error
                BaseObject.dumpStack();
            }
        }

        /// <summary>SoloPressAndHold Switch Functions</summary>
        public void AudioInputProcessSoloPressAndHold(uint ChannelNo, int SwitchState)
        {
            // Checks the channel number, logs the event and then dispatches to the input solo
            // state machine's handler for the matching event with that event's next state.
            TestInputChannel(ChannelNo);

            // Only 0 counts as a release; any other SwitchState value is treated as a press.
            if (SwitchState == 0) // Released Event
            {
                Logger.Write(
                    string.Format(
                        "<<<<<<<<<<<<<<<<<<<<<ChannelSoloPressAndHoldReleased_Event Channel [{0}] Solo = 0",
                        ChannelNo));

                InputSoloStateMachine.getFunctionForEvent(
                    InputSoloEvents.SoloPressAndHoldReleased_Event)(
                    InputSoloStateMachine.getNextState(
                        InputSoloEvents.SoloPressAndHoldReleased_Event),
                    ChannelNo, SwitchState);
            }
            else // Pressed Event
            {
                Logger.Write(
                    string.Format(
                        ">>>>>>>>>>>>>>>>>>>>>>>ChannelSoloPressAndHoldPressed_Event Channel [{0}] Solo = 1",
                        ChannelNo));

                InputSoloStateMachine.getFunctionForEvent(
                    InputSoloEvents.SoloPressAndHoldPressed_Event)(
                    InputSoloStateMachine.getNextState(
                        InputSoloEvents.SoloPressAndHoldPressed_Event),
                    ChannelNo, SwitchState);
            }
        }
    }
}
