/*
 * Implements the actions that the input and output solo state machines call on solo switch events.
 * These actions keep each channel's SOLO switch state variable, its displayed solo status and the
 * shared counters InputSoloCount and OutputSoloCount in step. Each action looks channels up by
 * name in ObjectNameMap, changes the SOLO variable, calls UpdateSoloStatus with a mode chosen from
 * IpSoloMode or OpSoloMode, and publishes the change with NotifySubscriber. The first-pressed and
 * second-pressed channel IDs are shared fields, and later calls read them to choose what to
 * auto-cancel, where a join-the-dots range starts and which channels to restore. Each action ends
 * by advancing its machine with MoveToNextState, or on the cleared path by calling the function
 * the machine returns for SoloCleared_Event.
 */
#region Using Directives
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using static Galritra.Objects.StateVariablesIds;
#endregion

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// Toggles solo on input channel ChannelNo. If it is off, the count rises, older solos may
        /// be auto-cancelled, and a display mode is picked from the new count, the first channel's
        /// ChannelMode and IpSoloMode. If it is on, it is switched off, the count falls and the
        /// first/second IDs may be recomputed from the channels still soloed.
        /// </summary>
        private void InputSoloAddSoloFunction(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject selObj;
            // The channel name must be present in ObjectNameMap; the result of TryGetValue is not
            // checked, so a missing name leaves selObj null for the casts below.
            ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)ChannelNo], out selObj);

            StateVarsSwitch selChSoloSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
            InputChannel selInputChannel = (InputChannel)selObj;

            StateVarsSwitch selChSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.CommonStateVariables.ON_OFF);

            // SOLO Data 0 means this channel is not soloed, so the press adds a solo; otherwise
            // the else branch removes it.
            if (selChSoloSV.Data == 0)
            {
                // The count is raised before auto-cancel so the checks below see the total
                // including this new press.
                InputSoloCount += 1;

                //Check if Autcancel of 3rd or 2nd input is needed
                if (AutoCancel)
                {
                    // Auto-cancel always starts from the channel recorded as first pressed,
                    // whichever channel that is.
                    ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out selObj);
                    StateVarsSwitch selChAutoCancelSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                    InputChannel selInputAutoCancelChannel = (InputChannel)selObj;
                    
                    // With two solos, a first-pressed channel in INPUT mode is cancelled and the
                    // count drops back to 1, so the new press takes its place as first pressed
                    // below; any other ChannelMode keeps both soloed.
                    if (InputSoloCount == 2)
                    {
                        switch (selInputAutoCancelChannel.ChannelMode)
                        {
                            // The cancelled channel's status is switched off using the raw
                            // IpSoloMode value cast directly to SoloModes.
                            case (byte)StateVariableIDs.InputChannelModes.INPUT: selChAutoCancelSV.Data = 0;
                                selInputAutoCancelChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)IpSoloMode.Data);
                                InputSoloCount -= 1;
                                selChAutoCancelSV.NotifySubscriber();
                                break;
                        }
                    }

                    // With three or more solos, both the first and second pressed channels are
                    // cancelled and the count drops by two, e.g. 3 becomes 1, so the new press is
                    // handled as a fresh first solo.
                    if (InputSoloCount > 2)
                    {
                        selChAutoCancelSV.Data = 0;
                        selInputAutoCancelChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)IpSoloMode.Data);
                        InputSoloCount -= 1;
                        selChAutoCancelSV.NotifySubscriber();

                        ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputSecondPressedID], out selObj);
                        selChAutoCancelSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                        selInputAutoCancelChannel = (InputChannel)selObj;

                        selChAutoCancelSV.Data = 0;
                        selInputAutoCancelChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)IpSoloMode.Data);
                        InputSoloCount -= 1;
                        selChAutoCancelSV.NotifySubscriber();


                    }
                }

                // Only one solo: the new channel becomes first pressed, and InputFirstPressedState
                // keeps the IpSoloMode value of this moment for later checks. Mapping here: 0 and
                // 1 give SMALL_FIRST, 3 gives SMALL_SOLO, 2 and anything else give SOLO_FIRST.
                if (InputSoloCount == 1)
                {
                    InputFirstPressedID = ChannelNo;
                    selChSoloSV.Data = 1;
                    InputFirstPressedState = IpSoloMode.Data;
                    switch (IpSoloMode.Data)
                    {
                        case 0: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                            break;
                        case 2: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                            break;
                        case 1: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                            break;
                        case 3: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                            break;
                        default: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                            break;
                    }
            
                }
                else if (InputSoloCount == 2)
                {
                    // Second solo: the behaviour depends on the ChannelMode of the first-pressed
                    // channel. A mode that matches neither case group leaves the new channel's
                    // SOLO variable untouched.
                    ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out selObj);
                    StateVarsSwitch selChFirstSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                    InputChannel selInputFirstChannel = (InputChannel)selObj;
                    byte FirstChannelMode = selInputFirstChannel.ChannelMode ;
                    switch ((Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelModes)FirstChannelMode)
                    {
                            // If first channel selected is main input then set second press as INPUT mode and first key to SoloFirst mode
                        case StateVariableIDs.InputChannelModes.INPUT :
                                // When the first channel is an INPUT, the new channel becomes
                                // second pressed. Unlike the first-press mapping, mode 0 gives
                                // SOLO_FIRST here, e.g. IpSoloMode 0 shows SOLO_FIRST rather than
                                // SMALL_FIRST.
                                InputSecondPressedID = ChannelNo;
                                selChSoloSV.Data = 1;
                                switch (IpSoloMode.Data)
                                {
                                    case 0: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                    case 2: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                    case 1: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                        break;
                                    case 3: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                                        break;
                                    default: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                }
                    
                       
                                // If the first channel was pressed while IpSoloMode was 0, its
                                // status is reissued with the current mapping. For mode 0 this
                                // moves it from SMALL_FIRST to SOLO_FIRST. It is published here
                                // because the final NotifySubscriber only covers the new channel.
                                if (InputFirstPressedState == 0)
                                {
                                    ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out selObj);
                                    StateVarsSwitch selChInputFirstSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                                    selInputChannel = (InputChannel)selObj;

                                    selChInputFirstSV.Data = 1;
                                    switch (IpSoloMode.Data)
                                    {
                                        case 0: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                        case 2: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                        case 1: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                            break;
                                        case 3: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                                            break;
                                        default: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                    }
                    
                                    selChInputFirstSV.NotifySubscriber();
                                }

                                break;

                    // If first channel selected is not main input then set second press as INPUT mode and first key to normal mode
                        case StateVariableIDs.InputChannelModes.MON_AUX:
                        case StateVariableIDs.InputChannelModes.CUE_BUS:
                        case StateVariableIDs.InputChannelModes.ACA:
                        case StateVariableIDs.InputChannelModes.PHONE_PATCH:
                        case StateVariableIDs.InputChannelModes.STUDIO_COMMONS:
                        case StateVariableIDs.InputChannelModes.GEN_PURPOSE:

                                // When the first channel is not an INPUT, mode 0 keeps the new
                                // channel at SMALL_FIRST; modes 1, 2, 3 and others map as on the
                                // first press.
                                InputSecondPressedID = ChannelNo;
                                selChSoloSV.Data = 1;
                    
                                switch (IpSoloMode.Data)
                                {
                                    case 0: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                        break;
                                    case 2: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                    case 1: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                        break;
                                    case 3: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                                        break;
                                    default: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                }
                    
                                // For a first press made in mode 0, the first channel is refreshed
                                // with the same mapping, so both non-INPUT solos end up with
                                // matching statuses, e.g. both SMALL_FIRST under mode 0.
                                if (InputFirstPressedState == 0)
                                {
                                    ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out selObj);
                                    StateVarsSwitch selChInputFirstSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                                    selInputChannel = (InputChannel)selObj;

                                    selChInputFirstSV.Data = 1;
                                    switch (IpSoloMode.Data)
                                    {
                                        case 0: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                            break;
                                        case 2: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                        case 1: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                            break;
                                        case 3: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                                            break;
                                        default: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                    }
                    
                                    selChInputFirstSV.NotifySubscriber();
                                }

                                break;

                    }
                }
                else 
                {
                    // At the third solo, a non-INPUT first channel gets its status reissued with
                    // the mapping where 0 gives SOLO_FIRST, moving it out of SMALL_FIRST; its SOLO
                    // Data is not changed or published here.
                    if (InputSoloCount == 3)
                    {
                        // If first channel selected is non main input then set first channel to normal smallfirst mode
                        ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out selObj);
                        StateVarsSwitch selChFirstSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                        InputChannel selInputFirstChannel = (InputChannel)selObj;
                        byte FirstChannelMode = selInputFirstChannel.ChannelMode;
                        switch ((Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelModes)FirstChannelMode)
                        {
                            case StateVariableIDs.InputChannelModes.MON_AUX:
                            case StateVariableIDs.InputChannelModes.CUE_BUS:
                            case StateVariableIDs.InputChannelModes.ACA:
                            case StateVariableIDs.InputChannelModes.PHONE_PATCH:
                            case StateVariableIDs.InputChannelModes.STUDIO_COMMONS:
                            case StateVariableIDs.InputChannelModes.GEN_PURPOSE:

                                switch (IpSoloMode.Data)
                                {
                                    case 0: selInputFirstChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                    case 2: selInputFirstChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                    case 1: selInputFirstChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                        break;
                                    case 3: selInputFirstChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                                        break;
                                    default: selInputFirstChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                        break;
                                }

                                // The test uses InputFirstPressedState, the mode recorded at the
                                // first press, not the current IpSoloMode; when it was 0, the
                                // second channel is moved to the same wider mapping and published.
                                if (InputFirstPressedState == 0)
                                {
                                    ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputSecondPressedID], out selObj);
                                    StateVarsSwitch selChInputSecondSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                                    InputChannel selInputSecondChannel = (InputChannel)selObj;

                                    selChInputSecondSV.Data = 1;
                                    switch (IpSoloMode.Data)
                                    {
                                        case 0: selInputSecondChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                        case 2: selInputSecondChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                        case 1: selInputSecondChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                            break;
                                        case 3: selInputSecondChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                                            break;
                                        default: selInputSecondChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                                            break;
                                    }

                                    selChInputSecondSV.NotifySubscriber();
                                }

                                break;
                        }

                    }

                    // From the third solo on, each new press overwrites InputSecondPressedID, so a
                    // later auto-cancel clears the first channel and only the most recent extra
                    // channel.
                    InputSecondPressedID = ChannelNo;
                    selChSoloSV.Data = 1;

                    switch (IpSoloMode.Data)
                    {
                        case 0: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                            break;
                        case 2: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                            break;
                        case 1: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                            break;
                        case 3: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);
                            break;
                        default: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                            break;
                    }
                }
                // Reached on every add path after the counts and IDs are final.
                InputSoloStateMachine.MoveToNextState();
            
            }
            else 
            {
                // Press on a channel that is already soloed: switch it off, using IpSoloMode cast
                // directly as the mode.
                selChSoloSV.Data = 0;
                selInputChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)IpSoloMode.Data);
                InputSoloCount -= 1;
               
                // When no solos remain, the function the machine maps to SoloCleared_Event is
                // called with that event's next state, the channel and switch state.
                // MoveToNextState is not called here, because that function handles the
                // transition.
                if (InputSoloCount == 0)
                {
                    InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine //Our State Machine
                         .getNextState(InputSoloEvents.SoloCleared_Event),    // State to transition from
                         ChannelNo,                                             // channel Name passed to function
                         SwitchState);                                        // Switch State
                }
                else if (InputSoloCount == 1)
                {
                    // Publish the released channel now, because selChSoloSV is reassigned in the
                    // scan below and the final NotifySubscriber would then publish a different
                    // channel.
                    selChSoloSV.NotifySubscriber();

                    // In mode 0 every input channel is scanned. Each still-soloed channel is put
                    // back to SMALL_FIRST and recorded as first pressed; if several match, the
                    // highest index wins.
                    if (IpSoloMode.Data == 0)
                    {
                        for (int ctr = 0; ctr < BaseObject.MaxInputChannels; ctr++)
                        {
                            ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[ctr], out selObj);
                            selInputChannel = (InputChannel)selObj;
                            selChSoloSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                            if (selChSoloSV.Data == 1)
                            {
                                selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                InputFirstPressedID = (uint)ctr;
                            }
                        }
                    }

                    InputSoloStateMachine.MoveToNextState();
                }
                else if (InputSoloCount == 2)
                    {
                        selChSoloSV.NotifySubscriber();

                        if (IpSoloMode.Data == 0)
                        {
                            // With two left in mode 0, only non-INPUT soloed channels are reset to
                            // SMALL_FIRST. The lowest such index becomes first pressed and each
                            // later one overwrites second pressed. Example: 4 (GEN_PURPOSE) and 9
                            // (MON_AUX) give First 4, Second 9. INPUT survivors keep their status
                            // and IDs.
                            int timesFound = 0;
                            for (int ctr = 0; ctr < BaseObject.MaxInputChannels; ctr++)
                                {
                                    ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[ctr], out selObj);
                                    selInputChannel = (InputChannel)selObj;
                                    selChSoloSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                                if (selChSoloSV.Data == 1)
                                {
                                    if (selInputChannel.ChannelMode != (byte)StateVariableIDs.InputChannelModes.INPUT)
                                    {
                                        selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);
                                        if (timesFound == 0)
                                        {
                                            InputFirstPressedID = (uint)ctr;
                                            timesFound += 1;
                                        }
                                        else
                                        {
                                            InputSecondPressedID = (uint)ctr;
                                        }
                                    }
                                }

                            }
                        
                        }

                        InputSoloStateMachine.MoveToNextState();
                    }
                    else
                {
                    // Three or more solos remain: no statuses or IDs are recomputed; only the
                    // machine advances.
                    InputSoloStateMachine.MoveToNextState();
                }
            }

            // Records that the latest solo action came from an input; the output handlers set this
            // to true.
            LastPressedOutput = false;
            // Publishes whatever selChSoloSV last referred to: normally the pressed channel, but
            // after a mode-0 rescan, the last channel that was examined.
            selChSoloSV.NotifySubscriber();
            testSoloCounters();
            Logger.Write(string.Format("AddSoloFunction Solo Count {0}", InputSoloCount));
        }
        /// <summary>
        /// Clears every input solo. Only channels whose SOLO is 1 are changed and published, so
        /// channels already off produce no notifications. After that, the counters and IDs are
        /// reset, the input machine advances, and the VCA solo machine's cleared function is
        /// triggered.
        /// </summary>
        private void InputSoloClearAllSolo(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("ClearAllSolo Solo Count {0}", InputSoloCount));
            for (int Ctr = 0; Ctr < BaseObject.MaxInputChannels; Ctr++) 
            {
                // Turn off all Solo Lights
                BaseObject selObj;
                ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[Ctr], out selObj);
                InputChannel selInputChannel = (InputChannel)selObj;
                StateVarsSwitch selChSoloSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);

                if (selChSoloSV.Data == 1)
                {
                    selChSoloSV.Data = 0;
                    // Off status is always sent with SOLO_FIRST here, whatever IpSoloMode holds.
                    selInputChannel.UpdateSoloStatus(0, BaseObject.SoloModes.SOLO_FIRST);
                    selChSoloSV.NotifySubscriber();
                }
            }

            InputSoloCount = 0;
            // Both IDs point at the channel that caused the clear, so later lookups by these IDs
            // index that channel and not a stale earlier selection.
            InputFirstPressedID = ChannelNo;
            InputSecondPressedID = ChannelNo;
            // Clearing also ends any join-the-dots range, so a following release handler will
            // switch its channel off normally.
            InputJoinToDotsMode = false;

            testSoloCounters();
            
            // The input machine is advanced before the VCA clear is dispatched.
            InputSoloStateMachine.MoveToNextState();
            // The VCA machine's SoloCleared_Event function is called with that event's next state,
            // channel 0 and switch state 1.
            VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine    //Our State Machine
                                               .getNextState(VcaSoloEvents.SoloCleared_Event),              // State to transition from
                                                 (uint)0,                                                      // channel Name passed to function
                                                 (int)1);   

      
        }
        /// <summary>
        /// Keeps one input soloed and clears all others; the kept channel is matched by ModuleID
        /// against ChannelNo, not by name position. The SOLO variable of every other channel is set
        /// to 0 and published, even if it was already 0. The kept channel's own Data is not changed
        /// here.
        /// </summary>
        private void InputSoloClearLatchAllSolo(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            InputFirstPressedID = ChannelNo;
            Logger.Write(string.Format("ClearLatchAllSolo Solo Count {0}", InputSoloCount));
            for (int Ctr = 0; Ctr < BaseObject.MaxInputChannels; Ctr++)
            {
                // Turn off all Solo Lights apart from lit one!!
                BaseObject selObj;
                ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[Ctr], out selObj);
                InputChannel selInputChannel = (InputChannel)selObj;
                if (selInputChannel.ModuleID != ChannelNo)
                {
                    StateVarsSwitch selChSoloSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                    selChSoloSV.Data = 0;
                    selInputChannel.UpdateSoloStatus(0, BaseObject.SoloModes.SOLO_FIRST);
                    selChSoloSV.NotifySubscriber();
                }
            }

            // The count is forced to 1 whatever it was, matching the single channel left on.
            InputSoloCount = 1;
            InputJoinToDotsMode = false;
            testSoloCounters();
            InputSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Solos every input channel shown between the first-pressed channel and ChannelNo, both
        /// ends included. Positions come from the on-screen name list ScreenChannelsNamesMapSV, not
        /// from system channel numbers, and are swapped if needed so the loop runs upward.
        /// </summary>
        private void InputSoloJoinTheDotsSolo(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("JoinTheDotsSolo Solo Count {0}", InputSoloCount));
            
            InputSecondPressedID = ChannelNo;
            // The channel range follows the order of the screen map, so channels that sit between
            // the two ends on screen are included even if their system numbers are not between
            // them.
            List<string> InputChannelNameList = ScreenChannelsNamesMapSV.DatatoStringArray().ToList();

            // Work out the channle number to start to stop ...
            int startChannel = InputChannelNameList.IndexOf(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputFirstPressedID]);
            // Both channels are expected to be in the screen list; IndexOf gives -1 for a name
            // that is not found.
            int stopChannel = InputChannelNameList.IndexOf(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)InputSecondPressedID]);

            // Swapping makes the loop run upward no matter which end was pressed first, e.g.
            // positions 7 and 3 become start 3, stop 7.
            if (stopChannel < startChannel)
            {
                int swapchanel = stopChannel;
                stopChannel = startChannel;
                startChannel = swapchanel;
            }

            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>Join the dots between {0}<--> {1} <<<<<<<<<<<<<<<<<<<<<<<", InputFirstPressedID, InputSecondPressedID));
            
            // Every channel in the inclusive range gets SOLO 1, a status and a notification, and
            // the count rises once per channel, even for channels that were already on.
            for (int Ctr = startChannel; Ctr <= stopChannel; Ctr++)
            {
                BaseObject selObj;
                ObjectNameMap.TryGetValue(InputChannelNameList[Ctr], out selObj);
                InputChannel selInputChannel = (InputChannel)selObj;
                StateVarsSwitch selChSoloSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                selChSoloSV.Data = 1;
                // Mapping for joined channels: 1 gives SMALL_FIRST, 3 gives SMALL_SOLO, and 0, 2
                // and any other value give SOLO_FIRST.
                switch (IpSoloMode.Data)
                {
                    case 1: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST);break;                       
                    case 3: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_SOLO);break;                       
                    default: selInputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);break;
                }

                selChSoloSV.NotifySubscriber();
                InputSoloCount++;
                }

            LastPressedOutput = false;
            // Worked example: positions 2 to 6 cover five channels, so the loop adds 5 and this
            // line takes 2 off, a net rise of 3.
            InputSoloCount-=2;
            // Tells InputSoloreleasedPressAndHoldSoloFunction to leave the joined solos on when
            // the held key is released.
            InputJoinToDotsMode = true;
            testSoloCounters();
            InputSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Makes no solo change; it only logs the requested next state and advances the machine.
        /// </summary>
        private void InputSoloNoFunction(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {

            Logger.Write(string.Format("NoFunction {0}", nextState));
            InputSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Handles release of a held input solo key. Outside join-the-dots mode, the channel's solo
        /// is switched off and the count falls by one. The join flag is then always cleared, so
        /// only the first release after a join keeps the range lit.
        /// </summary>
        private void InputSoloreleasedPressAndHoldSoloFunction(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            
            if (!InputJoinToDotsMode)
            {
                BaseObject selObj;
                ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.SystemInputChannelNames[(int)ChannelNo], out selObj);
                StateVarsSwitch selChSoloSV = (StateVarsSwitch)((InputChannel)selObj).getSV((ushort)StateVariableIDs.InputChannelStateVariables.SOLO);
                InputChannel selInputChannel = (InputChannel)selObj;

                selChSoloSV.Data = 0;
                selChSoloSV.NotifySubscriber();
                selInputChannel.UpdateSoloStatus(0, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST);
                // Keeps the count from being decremented when it is already zero.
                if (InputSoloCount != 0)
                {
                    InputSoloCount -= 1;
                }
                testSoloCounters();
            }
            InputJoinToDotsMode = false;
            InputSoloStateMachine.MoveToNextState();
            
            Logger.Write(string.Format("releasedPressAndHoldSoloFunction Solo Count {0}", InputSoloCount));
        }

        /// <summary>
        /// Changes no channel state; it only logs, advances the output machine and marks the last
        /// action as an output.
        /// </summary>
        private void OutputSoloAddPressAndHoldSoloFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("AddPressAndHoldSoloFunction Solo Count {0}", OutputSoloCount));
            OutputSoloStateMachine.MoveToNextState();
            LastPressedOutput = true;
               
        }
        /// <summary>
        /// The output counterpart of InputSoloAddSoloFunction. Names come from
        /// getSystemOutputChannelNames, and UpdateSoloStatus gets a third argument of true.
        /// Differences: auto-cancel at two solos tests BusWidthSv.Data against PROGRAM, every press
        /// after the first takes one branch, there is no mode-3 case, and the result is saved
        /// through SaveOutputSolos.
        /// </summary>
        private void OutputSoloAddSoloFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject selObj;
            // The output name must be present in ObjectNameMap; as with inputs, the lookup result
            // is not checked before the cast.
            ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.getSystemOutputChannelNames((ushort)ChannelNo), out selObj);
            StateVarsSwitch selChSoloSV = (StateVarsSwitch)((OutputChannel)selObj).getSV((ushort)StateVariableIDs.OutputChannelStateVariables.SOLO);

            OutputChannel selOutputChannel = (OutputChannel)selObj;

            if (selChSoloSV.Data == 0)
            {
                OutputSoloCount += 1;

                //Check if Autcancel of 3rd or 2nd input is needed
                if (AutoCancel)
                {
                    ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.getSystemOutputChannelNames((ushort)OutputFirstPressedID), out selObj);
                    StateVarsSwitch selChAutoCancelSV = (StateVarsSwitch)((OutputChannel)selObj).getSV((ushort)StateVariableIDs.OutputChannelStateVariables.SOLO);
                    OutputChannel selOutputAutoCancelChannel = (OutputChannel)selObj;

                    if (OutputSoloCount == 2)
                    {
                        // With two output solos, only a first-pressed output whose BusWidthSv.Data
                        // equals PROGRAM is cancelled, leaving the new press as the only solo.
                        switch (selOutputAutoCancelChannel.BusWidthSv.Data)
                        {
                            case (byte)StateVariableIDs.OutputChannelModes.PROGRAM: selChAutoCancelSV.Data = 0;
                                selOutputAutoCancelChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)OpSoloMode.Data, true);
                                OutputSoloCount -= 1;
                                selChAutoCancelSV.NotifySubscriber();
                                break;
                        }
                    }

                    // Three or more output solos: both recorded outputs are cancelled and the
                    // count drops by two, e.g. 3 becomes 1.
                    if (OutputSoloCount > 2)
                    {
                        selChAutoCancelSV.Data = 0;
                        selOutputAutoCancelChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)OpSoloMode.Data, true);
                        OutputSoloCount -= 1;
                        selChAutoCancelSV.NotifySubscriber();

                        ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.getSystemOutputChannelNames((ushort)OutputSecondPressedID), out selObj);
                        selChAutoCancelSV = (StateVarsSwitch)((OutputChannel)selObj).getSV((ushort)StateVariableIDs.OutputChannelStateVariables.SOLO);
                        selOutputAutoCancelChannel = (OutputChannel)selObj;

                        selChAutoCancelSV.Data = 0;
                        selOutputAutoCancelChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)OpSoloMode.Data, true);
                        OutputSoloCount -= 1;
                        selChAutoCancelSV.NotifySubscriber();


                    }
                }

                // First output solo: mode 2 gives SOLO_FIRST, and 0, 1 and any other value give
                // SMALL_FIRST. No first-press mode is stored for outputs.
                if (OutputSoloCount == 1)
                {
                    OutputFirstPressedID = ChannelNo;
                    selChSoloSV.Data = 1;
                    switch (OpSoloMode.Data)
                    {
                        case 0: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST, true);
                            break;
                        case 2: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST, true);
                            break;
                        case 1: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST, true);
                            break;
                        default: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST, true);
                            break;
                    }
                }
                else
                {
                    // Any later output becomes second pressed, overwriting the previous one: mode
                    // 1 gives SMALL_FIRST, and every other value gives SOLO_FIRST.
                    OutputSecondPressedID = ChannelNo;
                    selChSoloSV.Data = 1;
                    switch (OpSoloMode.Data)
                    {
                        case 0: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST, true);
                            break;
                        case 2: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST, true);
                            break;
                        case 1: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST, true);
                            break;
                        default: selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SOLO_FIRST, true);
                            break;
                    }
                }
                OutputSoloStateMachine.MoveToNextState();
            }
            else
            {
                selChSoloSV.Data = 0;
                // Removing an output solo passes OpSoloMode cast directly to SoloModes.
                selOutputChannel.UpdateSoloStatus(0, (BaseObject.SoloModes)OpSoloMode.Data, true);
                OutputSoloCount -= 1;

                // As with inputs, a count of zero hands control to the function mapped to
                // SoloCleared_Event instead of calling MoveToNextState.
                if (OutputSoloCount == 0)
                {
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine //Our State Machine
                         .getNextState(OutputSoloEvents.SoloCleared_Event),    // State to transition from
                         ChannelNo,                                             // channel Name passed to function
                         SwitchState);                                        // Switch State
                }
                else if (OutputSoloCount == 1)
                {

                    // Published before the scan, because selChSoloSV is reused inside the loop
                    // below.
                    selChSoloSV.NotifySubscriber();
                    if (OpSoloMode.Data == 0)
                    {
                        // The scan covers MaxOutputChannels plus MaxMixChannels indices; if
                        // several outputs are still soloed, the highest index ends up as first
                        // pressed.
                        for (int ctr = 0; ctr < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; ctr++)
                        {
                            ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.getSystemOutputChannelNames((ushort)ctr), out selObj);
                            selOutputChannel = (OutputChannel)selObj;
                            selChSoloSV = (StateVarsSwitch)((OutputChannel)selObj).getSV((ushort)StateVariableIDs.OutputChannelStateVariables.SOLO);
                            if (selChSoloSV.Data == 1)
                            {
                                // Survivors are restored to SMALL_FIRST and become the
                                // first-pressed output.
                                selOutputChannel.UpdateSoloStatus(1, Galritra.Objects.BaseObject.SoloModes.SMALL_FIRST, true);
                                OutputFirstPressedID = (uint)ctr;
                            }
                        }
                    

                    }

                    OutputSoloStateMachine.MoveToNextState();
                }
                else
                {
                    // With two or more outputs still soloed, no rescan or status reset happens,
                    // unlike the input side, which rescans at two.
                    OutputSoloStateMachine.MoveToNextState();
                }
            }

            LastPressedOutput = true;
            // Publishes the pressed output, or after a mode-0 rescan, the last output the scan
            // examined.
            selChSoloSV.NotifySubscriber();
         
            // The output solo state is saved after every add or remove, once the change has been
            // published.
            SaveOutputSolos();
            testSoloCounters();
            Logger.Write(string.Format("AddSoloFunction Solo Count {0}", OutputSoloCount));

        }

        /// <summary>
        /// Clears every output and mix-channel solo, then resets the output counters, IDs and join
        /// flag. Only outputs whose SOLO is 1 are changed and published.
        /// </summary>
        private void OutputSoloClearAllSolo(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("ClearAllSolo Solo Count {0}", OutputSoloCount));
            for (int Ctr = 0; Ctr < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; Ctr++)
            {
                // Turn off all Solo Lights
                BaseObject selObj;
                ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.getSystemOutputChannelNames((ushort)Ctr), out selObj);
                StateVarsSwitch selChSoloSV = (StateVarsSwitch)((OutputChannel)selObj).getSV((ushort)StateVariableIDs.OutputChannelStateVariables.SOLO);
                OutputChannel selOutputChannel = (OutputChannel)selObj;

                if (selChSoloSV.Data == 1)
                {
                    selChSoloSV.Data = 0;
                    // Off status is always sent with SOLO_FIRST and true, whatever OpSoloMode
                    // holds.
                    selOutputChannel.UpdateSoloStatus( 0, BaseObject.SoloModes.SOLO_FIRST, true);
                    selChSoloSV.NotifySubscriber();
                }
            }

            OutputSoloCount = 0;
            // Both IDs point at the triggering channel, matching the reset done on the input side.
            OutputFirstPressedID = ChannelNo;
            OutputSecondPressedID = ChannelNo;
            OutputJoinToDotsMode = false;
            testSoloCounters();

            OutputSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Keeps one output soloed and changes the SOLO variable of the others. It loops over the
        /// first MaxOutputChannels indices only, so mix channels are not visited. Other outputs get
        /// OutputOffSoloColour as their Data rather than 0, and UpdateSoloStatus is not called for
        /// them.
        /// </summary>
        private void OutputSoloClearLatchAllSolo(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            OutputFirstPressedID = ChannelNo;
            Logger.Write(string.Format("ClearLatchAllSolo Solo Count {0}", OutputSoloCount));
            for (int Ctr = 0; Ctr < BaseObject.MaxOutputChannels; Ctr++)
            {
                // Turn off all Solo Lights
                BaseObject selObj;
                ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.getSystemOutputChannelNames((ushort)Ctr), out selObj);
                // ModuleID is compared with ChannelNo plus 640; for example, ChannelNo 3 keeps the
                // output whose ModuleID is 643.
                if(((OutputChannel)selObj).ModuleID != ChannelNo + 640u)
                {
                    StateVarsSwitch tmpSV = (StateVarsSwitch)((OutputChannel)selObj).getSV((ushort)StateVariableIDs.OutputChannelStateVariables.SOLO);
                    tmpSV.Data = OutputOffSoloColour;
                    tmpSV.NotifySubscriber();
                }

            }

            // The count is forced to 1, matching the single output left on, and the join flag is
            // cleared.
            OutputSoloCount = 1;
            OutputJoinToDotsMode = false;

            OutputSoloStateMachine.MoveToNextState();
        }
    }

}
