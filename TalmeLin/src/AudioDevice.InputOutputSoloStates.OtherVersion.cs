/*
 * Toggles and clears the solo state of input and output channels for the input and output solo
 * state machines, keeping three things in step: each channel's switch state variable (read with
 * getSV(580) on inputs and getSV(415) on outputs), its routing (UpdateSoloStatus), and a running
 * count of soloed channels. Inputs are found in ObjectNameMap through SystemInputChannelNames and
 * outputs through getSystemOutputChannelNames. Every handler takes (nextState, ChannelNo,
 * SwitchState) so the state machine can call it. Each one advances its machine with
 * MoveToNextState, except that a removal leaving no solos calls the SoloCleared_Event handler
 * instead. The fields below carry state between calls: the first and second pressed channels, the
 * mode at the first press, the counts and the join-the-dots flags. The add handlers read them for
 * auto-cancel and mode rewrites, and the join-the-dots handlers use them as the ends of a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Galritra.Objects;
using Galritra.Properties;
using Galritra.Equipment;
using Galritra.Objects.AliceConfigurationStateVariable;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using AliceProducts.UIComponents.Documents;
using Galritra.Objects.DeviceCommands;
using Galritra.Data;
using Galritra.Objects.StateVariablesIds;

using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {

        /// <summary>
        /// Set true by InputSoloJoinTheDotsSolo and set false by the input clear-all, clear-latch
        /// and release handlers. While it is true, releasing a held input solo leaves the joined
        /// channels soloed.
        /// </summary>
        public bool InputJoinToDotsMode;
        /// <summary>
        /// Output counterpart of InputJoinToDotsMode, set true by OutputSoloJoinTheDotsSolo and
        /// false by both output clear handlers.
        /// </summary>
        public bool OutputJoinToDotsMode;
        /// <summary>
        /// When true, a new solo press switches off earlier solos. If the count reaches 2 and the
        /// first channel is mono, the first is switched off; once the count passes 2, both the
        /// first and the second are switched off.
        /// </summary>
        private bool AutoCancel{ get; set; }
        /// <summary>
        /// Index into SystemInputChannelNames of the channel that anchors the current input group.
        /// It is used by auto-cancel, by the mode rewrites on later presses, and as one end of a
        /// join-the-dots range.
        /// </summary>
        private uint InputFirstPressedID;
        /// <summary>
        /// Index of an input added after the first. Every press at a count of 3 or more overwrites
        /// it, so it tracks the latest one; auto-cancel switches it off and join-the-dots uses it
        /// as the other end.
        /// </summary>
        private uint InputSecondPressedID;
        /// <summary>
        /// IpSoloMode value captured at the first press of a group. When it was Clear, the second
        /// and third presses also rewrite the earlier channels' solo mode.
        /// </summary>
        private uint InputFirstPressedState;
        /// <summary>
        /// Number of soloed inputs as tracked here. The add and remove branches choose their
        /// behaviour by its value after the increment or decrement.
        /// </summary>
        public int InputSoloCount;
        /// <summary>
        /// Set false by the input add and join-the-dots handlers and true by the output add,
        /// press-and-hold and join-the-dots handlers, so it records which side acted last.
        /// </summary>
        private bool LastPressedOutput { get; set; }
        /// <summary>
        /// Output channel number that anchors the current output group. The first add sets it, both
        /// output clear handlers set it to ChannelNo, and join-the-dots may swap it with the second
        /// ID.
        /// </summary>
        private uint OutputFirstPressedID;
        /// <summary>
        /// Written directly into every other output's switch state variable by
        /// OutputSoloClearLatchAllSolo.
        /// </summary>
        private byte OutputOffSoloColour;
        /// <summary>
        /// Output channel number of the latest output added after the first one.
        /// </summary>
        private uint OutputSecondPressedID;
        /// <summary>
        /// Count of soloed outputs, maintained the same way as InputSoloCount.
        /// </summary>
        private int OutputSoloCount;

        /// <summary>
        /// Toggles the solo of input ChannelNo: an Off switch state means add, anything else means
        /// remove. The mode each channel receives depends on the count and on the first channel's
        /// ChannelMode.
        /// </summary>
        private void InputSoloAddSoloFunction(AudioDevice.InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject inputChannel;
            // ChannelNo must index SystemInputChannelNames, and its name must map to an
            // InputChannel, for the casts below to succeed.
            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)ChannelNo], out inputChannel);
            StateVarsSwitch inputSoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
            InputChannel inputChannelObject = (InputChannel)inputChannel;
            // This compares against SoloColours.Off, while the add path writes
            // OutputJustMeSoloColours values.
            if (inputSoloSv.Data == (byte)StateVariableIDs.SoloColours.Off)
            {
                // The count is raised before auto-cancel runs, so the checks below include this
                // press.
                InputSoloCount++;
                InputChannel channelObject;
                if (AutoCancel)
                {
                    // inputChannel is reused for the first pressed channel. The new channel's
                    // objects are already held in inputSoloSv and inputChannelObject, so they are
                    // not lost.
                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out inputChannel);
                    StateVarsSwitch inputfirstsoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                    channelObject = (InputChannel)inputChannel;
                    // A mono first channel is replaced by the new press. For example, the count
                    // goes from 1 to 2 here, the first is switched off, and the count drops back
                    // to 1. The new channel then takes the count==1 path below and becomes the
                    // first.
                    if (InputSoloCount == 2 && (InputChannelModes)channelObject.ChannelMode == InputChannelModes.MonoChannel)
                    {
                        inputfirstsoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                        channelObject.UpdateSoloStatus(0, (SoloModes)IpSoloMode.Data);
                        InputSoloCount--;
                        inputfirstsoloSv.NotifySubscriber();
                    }
                        
                    // Both the first and the second channel are switched off, so a count of 3
                    // becomes 1 and the new press starts a fresh group. After the mono case above
                    // the count is 1, so this block does not also run.
                    if (InputSoloCount > 2)
                    {
                        inputfirstsoloSv.Data = (byte)StateVariableIDs.SoloColours.Off;
                        channelObject.UpdateSoloStatus(0, (SoloModes)IpSoloMode.Data);
                        InputSoloCount--;
                        inputfirstsoloSv.NotifySubscriber();
						// The same locals are pointed at the second pressed channel, so it can be
						// cleared the same way as the first.
						ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)InputSecondPressedID], out inputChannel);
						inputfirstsoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
						channelObject = (InputChannel)inputChannel;
						inputfirstsoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                        channelObject.UpdateSoloStatus(0, (SoloModes)IpSoloMode.Data);
                        InputSoloCount--;
                        inputfirstsoloSv.NotifySubscriber();
                    }
                }

                // This is the first solo of a group, so its index becomes InputFirstPressedID.
                if (InputSoloCount == 1)
                {
                    InputFirstPressedID = ChannelNo;
                    inputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                    // Stored so that the second and third presses can tell whether the group began
                    // in Clear mode.
                    InputFirstPressedState = IpSoloMode.Data;
                    switch (IpSoloMode.Data)
                    {
                        // In Clear mode a lone solo gets Monitor_With_Mute. Any IpSoloMode value
                        // outside the listed cases falls to Just_Me.
                        case (uint)SoloModes.Clear:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                            break;
                        case (uint)SoloModes.Just_Me:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                            break;
                        case (uint)SoloModes.Monitor_With_Mute:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                            break;
                        case (uint)SoloModes.Monitor_Rather_Than_Mute:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                            break;
                        default:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                            break;

                    }
                }
                else if (InputSoloCount == 2)
                {
                    // The branch is chosen by the first channel's ChannelMode, not by the new
                    // channel's.
                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out inputChannel);
                    channelObject = (InputChannel)inputChannel;
                    switch ((InputChannelModes)channelObject.ChannelMode)
                    {
                        // With a mono first channel, a second solo in Clear mode gets Just_Me
                        // rather than the Monitor_With_Mute a lone solo gets.
                        case InputChannelModes.MonoChannel:
                            InputSecondPressedID = ChannelNo;
                            inputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                            switch (IpSoloMode.Data)
                            {
                                case (uint)SoloModes.Clear:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                                case (uint)SoloModes.Just_Me:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                                case (uint)SoloModes.Monitor_With_Mute:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                    break;
                                case (uint)SoloModes.Monitor_Rather_Than_Mute:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                                    break;
                                default:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                            }
                            // If the group began in Clear mode, the first channel is re-sent with
                            // this second-press mapping so both channels match. It received
                            // Monitor_With_Mute at its own press; for example, Clear now gives
                            // both channels Just_Me.
                            if (InputFirstPressedState == (uint)SoloModes.Clear)
                            {
                                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out inputChannel);
                                StateVarsSwitch inputsoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                                InputChannel inputchannelObject = (InputChannel)inputChannel;
                                inputsoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                                switch (IpSoloMode.Data)
                                {
                                    case (uint)SoloModes.Clear:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                    case (uint)SoloModes.Just_Me:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                    case (uint)SoloModes.Monitor_With_Mute:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                        break;
                                    case (uint)SoloModes.Monitor_Rather_Than_Mute:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                                        break;
                                    default:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                }
                                inputsoloSv.NotifySubscriber();
                            }
                            break;
                        // For stereo, linked and four-channel first channels, the second press
                        // maps Clear to Monitor_With_Mute, the same mapping a lone solo gets.
                        case InputChannelModes.PartOfStereoLink:
                        case InputChannelModes.StereoChannelLeft:
                        case InputChannelModes.StereoChannelRight:
                        case InputChannelModes.Reverb4Ch:
                        case InputChannelModes.Aux4Ch:
                        case InputChannelModes.Aux4Ch2:
                            InputSecondPressedID = ChannelNo;
                            inputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                            switch (IpSoloMode.Data)
                            {
                                case (uint)SoloModes.Clear:
                                    inputChannelObject.UpdateSoloStatus(1,SoloModes.Monitor_With_Mute);
                                    break;
                                case (uint)SoloModes.Just_Me:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                                case (uint)SoloModes.Monitor_With_Mute:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                    break;
                                case (uint)SoloModes.Monitor_Rather_Than_Mute:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                                    break;
                                default:
                                    inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                            }
                            // The first channel's switch state is set to FirstPress again and
                            // re-sent with the same Clear-to-Monitor_With_Mute mapping, then
                            // notified.
                            if (InputFirstPressedState == (uint)SoloModes.Clear)
                            {
                                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out inputChannel);
                                StateVarsSwitch inputsoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                                InputChannel inputchannelObject = (InputChannel)inputChannel;
                                inputsoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                                switch (IpSoloMode.Data)
                                {
                                    case (uint)SoloModes.Clear:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                        break;
                                    case (uint)SoloModes.Just_Me:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                    case (uint)SoloModes.Monitor_With_Mute:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                        break;
                                    case (uint)SoloModes.Monitor_Rather_Than_Mute:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                                        break;
                                    default:
                                        inputchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                }
                                inputsoloSv.NotifySubscriber();
                            }
                            break;
                    }
                }
                else
                {
                    // The earlier channels are rewritten only at exactly three solos and only when
                    // the first channel is not mono. At four or more, only the new channel is set
                    // below.
                    if (InputSoloCount == 3)
                    {
                        ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)InputFirstPressedID], out inputChannel);
                        channelObject = (InputChannel)inputChannel;
                        if ((InputChannelModes)channelObject.ChannelMode != InputChannelModes.MonoChannel)
                        {
                            // The first channel now takes the multi-solo mapping, where Clear
                            // gives Just_Me.
                            switch (IpSoloMode.Data)
                            {
                                case (uint)SoloModes.Clear:
                                    channelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                                case (uint)SoloModes.Just_Me:
                                    channelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                                case (uint)SoloModes.Monitor_With_Mute:
                                    channelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                    break;
                                case (uint)SoloModes.Monitor_Rather_Than_Mute:
                                    channelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                                    break;
                                default:
                                    channelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                    break;
                            }
                            // If the group began in Clear mode, the second pressed channel is also
                            // moved to the multi-solo mapping, and its switch state is set to
                            // FirstPress and notified.
                            if (InputFirstPressedState == (uint)SoloModes.Clear)
                            {
                                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)InputSecondPressedID], out inputChannel);
                                StateVarsSwitch inputsecondsoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                                InputChannel inputsecondchannelObject = (InputChannel)inputChannel;
                                inputsecondsoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                                switch (IpSoloMode.Data)
                                {
                                    case (uint)SoloModes.Clear:
                                        inputsecondchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                    case (uint)SoloModes.Just_Me:
                                        inputsecondchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                    case (uint)SoloModes.Monitor_With_Mute:
                                        inputsecondchannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                        break;
                                    case (uint)SoloModes.Monitor_Rather_Than_Mute:
                                        inputsecondchannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                                        break;
                                    default:
                                        inputsecondchannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                                        break;
                                }
                                inputsecondsoloSv.NotifySubscriber();
                            }
                        }
                    }
                    // For three or more presses, InputSecondPressedID is overwritten with each new
                    // channel. Auto-cancel and join-the-dots then use the most recent press.
                    InputSecondPressedID = ChannelNo;
                    inputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                    switch (IpSoloMode.Data)
                    {
                        case (uint)SoloModes.Clear:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                            break;
                        case (uint)SoloModes.Just_Me:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                            break;
                        case (uint)SoloModes.Monitor_With_Mute:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                            break;
                        case (uint)SoloModes.Monitor_Rather_Than_Mute:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                            break;
                        default:
                            inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                            break;
                    }
                }
                // The machine advances after the switch states and solo statuses are set. The new
                // channel's NotifySubscriber still follows at the end of the method.
                InputSoloStateMachine.MoveToNextState();
            }
            else
            {
                //remove this obj
                inputSoloSv.Data = (byte)StateVariableIDs.SoloColours.Off;
                // Removal casts the current IpSoloMode straight to SoloModes for the status
                // update, without the mapping used when adding.
                inputChannelObject.UpdateSoloStatus(0, (SoloModes)IpSoloMode.Data);
                InputSoloCount--;
                if (InputSoloCount == 0)
                {
                    // At zero, the handler the state machine maps to SoloCleared_Event is looked
                    // up and called directly, with that event's next state. This branch makes no
                    // MoveToNextState call of its own.
                    InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), ChannelNo, SwitchState);
                }
                else if (InputSoloCount == 1)
                {
                    // The removed channel is notified here because the scan below reuses
                    // inputSoloSv. After that scan, the NotifySubscriber at the end of the method
                    // refers to the last channel scanned.
                    inputSoloSv.NotifySubscriber();
                    if (IpSoloMode.Data == (uint)SoloModes.Clear)
                    {
                        // In Clear mode, every input is scanned for a FirstPress switch state.
                        // Each one found gets Monitor_With_Mute, the mode a lone Clear-mode solo
                        // gets, and becomes InputFirstPressedID, so the last match wins.
                        for (int i = 0; i < BaseObject.MaxInputChannels; i++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out inputChannel);
                            inputChannelObject = (InputChannel)inputChannel;
                            inputSoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                            if (inputSoloSv.Data == (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress)
                            {
                                inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                InputFirstPressedID = (uint)i;
                            }
                        }
                    }
                    InputSoloStateMachine.MoveToNextState();
                }
                else if (InputSoloCount == 2)
                {
                    // Notified before the scan for the same reason as in the count==1 branch.
                    inputSoloSv.NotifySubscriber();
                    if (IpSoloMode.Data == (uint)SoloModes.Clear)
                    {
                        // inputCount separates the first match from later ones. The first non-mono
                        // FirstPress channel becomes InputFirstPressedID, and each later match
                        // overwrites InputSecondPressedID.
                        int inputCount = 0;
                        for (int i = 0; i < BaseObject.MaxInputChannels; i++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out inputChannel);
                            inputChannelObject = (InputChannel)inputChannel;
                            inputSoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                            // Mono channels are skipped, so only non-mono channels that are still
                            // soloed go back to Monitor_With_Mute.
                            if (inputSoloSv.Data == (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress && (InputChannelModes)inputChannelObject.ChannelMode != InputChannelModes.MonoChannel)
                            {
                                inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                                if (inputCount == 0)
                                {
                                    InputFirstPressedID = (uint)i;
                                    inputCount++;
                                }
                                else
                                {
                                    InputSecondPressedID = (uint)i;
                                }
                            }
                        }
                    }
                    InputSoloStateMachine.MoveToNextState();
                }
                else
                {
                    // With three or more inputs still soloed, no other channel's mode is changed.
                    InputSoloStateMachine.MoveToNextState();
                }
            }
            LastPressedOutput = false;
            inputSoloSv.NotifySubscriber();
            testSoloCounters();
            Logger.Write(string.Format("AddSoloFunction Solo Count {0}", InputSoloCount));
        }
        /// <summary>
        /// Switches off every input whose switch state is FirstPress, using Just_Me, and resets the
        /// input tracking. It then advances the input machine and runs the VCA solo machine's
        /// cleared handler.
        /// </summary>
        private void InputSoloClearAllSolo(AudioDevice.InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("ClearAllSolo Solo Count {0}", InputSoloCount));
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                BaseObject inputChannel;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out inputChannel);
                InputChannel inputChannelObject = (InputChannel)inputChannel;
                StateVarsSwitch inputSoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
				// Only channels in the FirstPress state are touched; switch states with other
				// values are left as they are.
				if (inputSoloSv.Data == (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress)
                {
					inputSoloSv.Data = (byte)StateVariableIDs.SoloColours.Off;
					inputChannelObject.UpdateSoloStatus(0, SoloModes.Just_Me); 
					inputSoloSv.NotifySubscriber();
                }
            }
            InputSoloCount = 0;
            // Both pressed IDs are reset to ChannelNo, the channel whose event triggered the
            // clear.
            InputFirstPressedID = ChannelNo;
            InputSecondPressedID = ChannelNo;
            InputJoinToDotsMode = false;
            testSoloCounters();
            // The input machine is advanced first. The handler the VCA machine maps to
            // SoloCleared_Event is then called directly, with channel 0 and switch state 1.
            InputSoloStateMachine.MoveToNextState();
            VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
        }
        /// <summary>
        /// Keeps ChannelNo soloed, switches off every other input, and makes ChannelNo the first
        /// pressed channel.
        /// </summary>
        private void InputSoloClearLatchAllSolo(AudioDevice.InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            InputFirstPressedID = ChannelNo;
            Logger.Write(string.Format("ClearLatchAllSolo Solo Count {0}", InputSoloCount));
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                BaseObject inputChannel;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out inputChannel);
                InputChannel inputChannelObject = (InputChannel)inputChannel;
                // The comparison uses ModuleID rather than the loop index. Every channel whose
                // ModuleID differs is set Off with Just_Me and notified, whatever its previous
                // state.
                if (inputChannelObject.ModuleID != ChannelNo)
                {
                    StateVarsSwitch inputSoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                    inputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                    inputChannelObject.UpdateSoloStatus(0, SoloModes.Just_Me);
                    inputSoloSv.NotifySubscriber();     
                }
            }
            // The count is forced to 1 instead of being decremented once per cleared channel.
            InputSoloCount = 1;
            InputJoinToDotsMode = false;
            testSoloCounters();
            InputSoloStateMachine.MoveToNextState();
        }
        /// <summary>
        /// Solos every input between InputFirstPressedID and ChannelNo inclusive, using screen
        /// order from ScreenChannelsNamesMapSV rather than channel numbers.
        /// </summary>
        private void InputSoloJoinTheDotsSolo(AudioDevice.InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("JoinTheDotsSolo Solo Count {0}", InputSoloCount));
            InputSecondPressedID= ChannelNo;

            // The screen name list supplies the display order, and each end of the range is
            // located in it by its system channel name.
            List<String> screenNames = ScreenChannelsNamesMapSV.DatatoStringArray().ToList<String>();
            int firstPressed = screenNames.IndexOf(BaseObject.SystemInputChannelNames[(int)InputFirstPressedID]);
            int secondPressed = screenNames.IndexOf(BaseObject.SystemInputChannelNames[(int)InputSecondPressedID]);
            // The ends are swapped so the loop always runs upward. Only these local positions
            // change; the stored IDs stay as pressed.
            if(secondPressed < firstPressed)
            {
                int temp = secondPressed;
                 secondPressed = firstPressed;
                 firstPressed = temp;
            }
            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>Join the dots between {0}<--> {1} <<<<<<<<<<<<<<<<<<<<<<<", InputFirstPressedID, InputSecondPressedID));
            for (int i = firstPressed; i <= secondPressed; i++)
            {
                BaseObject inputChannel;
                ObjectNameMap.TryGetValue(screenNames[i], out inputChannel);
                InputChannel inputChannelObject = (InputChannel)inputChannel;
                StateVarsSwitch inputSoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                inputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                // IpSoloMode value 1 selects Monitor_With_Mute and value 3 selects
                // Monitor_Rather_Than_Mute; every other value gives Just_Me.
                switch (IpSoloMode.Data)
                {
                    case 1:
                        inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute);
                        break;
                    case 3:
                        inputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_Rather_Than_Mute);
                        break;
                        default:
                        inputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me);
                        break;
                }
                inputSoloSv.NotifySubscriber();
                // The count rises once for every position in the range, including both ends.
                InputSoloCount++;
            }
            LastPressedOutput = false;
            // Two are taken off after the loop. For example, a range of five screen positions adds
            // 5, and this step leaves a net rise of 3.
            InputSoloCount = InputSoloCount - 2;
            // Setting this makes the following release of the held button leave the range soloed.
            InputJoinToDotsMode = true;
            testSoloCounters();
            InputSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Changes no channel; it only logs the target state and advances the input machine.
        /// </summary>
        private void InputSoloNoFunction(AudioDevice.InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("NoFunction {0}",nextState));
            InputSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Handles release of a press-and-hold input solo. Unless a join-the-dots range was just
        /// made, the held channel is switched off.
        /// </summary>
        private void InputSoloreleasedPressAndHoldSoloFunction(AudioDevice.InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            if(!InputJoinToDotsMode)
            {
                BaseObject inputChannel;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[(int)ChannelNo], out inputChannel);
                StateVarsSwitch inputSoloSv = (StateVarsSwitch)((InputChannel)inputChannel).getSV(580);
                InputChannel inputChannelObject = (InputChannel)inputChannel;
                inputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                inputSoloSv.NotifySubscriber();
                inputChannelObject.UpdateSoloStatus(0, SoloModes.Just_Me);
                // The count is never taken below zero here.
                if (InputSoloCount != 0)
                {
                    InputSoloCount--;
                }
                testSoloCounters();
            }
            // Join mode is cleared on every release, so only the first release after a
            // join-the-dots keeps its channels.
            InputJoinToDotsMode = false;
            InputSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("releasedPressAndHoldSoloFunction Solo Count {0}", InputSoloCount));
        }

       

        /// <summary>
        /// Changes no output channel. It only logs, advances the output machine and marks the
        /// output side as the latest action.
        /// </summary>
        private void OutputSoloAddPressAndHoldSoloFunction(AudioDevice.OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("AddPressAndHoldSoloFunction Solo Count {0}", OutputSoloCount));
            OutputSoloStateMachine.MoveToNextState();
            LastPressedOutput = true;
        }
        /// <summary>
        /// Output counterpart of InputSoloAddSoloFunction. It uses getSV(415) on OutputChannel
        /// objects found through getSystemOutputChannelNames, and passes true as the third
        /// UpdateSoloStatus argument.
        /// </summary>
        private void OutputSoloAddSoloFunction(AudioDevice.OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject outputChannel;
            ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)ChannelNo), out outputChannel);
            StateVarsSwitch outputSoloSv = (StateVarsSwitch)((OutputChannel)outputChannel).getSV(415);
            OutputChannel outputChannelObject = (OutputChannel)outputChannel;
            // This is compared against OutputJustMeSoloColours.Off, where the input path compares
            // against SoloColours.Off.
            if (outputSoloSv.Data == (byte)StateVariableIDs.OutputJustMeSoloColours.Off)
            {
                OutputSoloCount++;
                if (AutoCancel)
                {
                    ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)OutputFirstPressedID), out outputChannel);
                    StateVarsSwitch outputfirstSoloSv = (StateVarsSwitch)((OutputChannel)outputChannel).getSV(415);
                    OutputChannel outputChannelfirstObject = (OutputChannel)outputChannel;
                    
                    // Mono is read here from the first output's BusWidthSv. As on the input side,
                    // a count of 2 with a mono first output switches the first off, and the new
                    // press becomes the first.
                    if (OutputSoloCount == 2 && outputChannelfirstObject.BusWidthSv.Data==(int)OutputBusWidth.Mono)
                    {
                        outputfirstSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                        outputChannelfirstObject.UpdateSoloStatus(0, (SoloModes)OpSoloMode.Data, true);
                        OutputSoloCount--;
                        outputfirstSoloSv.NotifySubscriber();
                    }
                    // Three or more soloed outputs clear both the first and the second, so 3
                    // becomes 1.
                    if (OutputSoloCount > 2)
                    {
                        outputfirstSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                        outputChannelfirstObject.UpdateSoloStatus(0, (SoloModes)OpSoloMode.Data, true);
                        OutputSoloCount--;
                        outputfirstSoloSv.NotifySubscriber();
                        ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)OutputSecondPressedID), out outputChannel);
                        outputfirstSoloSv = (StateVarsSwitch)((OutputChannel)outputChannel).getSV(415);
                        outputChannelfirstObject = (OutputChannel)outputChannel;
                        outputfirstSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                        outputChannelfirstObject.UpdateSoloStatus(0, (SoloModes)OpSoloMode.Data, true);
                        OutputSoloCount--;
                        outputfirstSoloSv.NotifySubscriber();
                    }
                }

                // The output path has no separate count==2 branch and never rewrites earlier
                // outputs. Every press beyond the first uses the multi-solo mapping and becomes
                // OutputSecondPressedID.
                if (OutputSoloCount == 1)
                {
                    OutputFirstPressedID = ChannelNo;
                    outputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                    // For a lone output solo, Clear and any unlisted OpSoloMode value give
                    // Monitor_With_Mute. There is no Monitor_Rather_Than_Mute case on the output
                    // side.
                    switch (OpSoloMode.Data)
                    {
                        case (uint)SoloModes.Clear:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute, true);
                            break;
                        case (uint)SoloModes.Just_Me:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me, true);
                            break;
                        case (uint)SoloModes.Monitor_With_Mute:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute, true);
                            break;
                        default:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute, true);
                            break;

                    }
                }
                else
                {
                    OutputSecondPressedID = ChannelNo;
                    outputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                    // For further outputs, Clear and any unlisted value give Just_Me.
                    switch (OpSoloMode.Data)
                    {
                        case (uint)SoloModes.Clear:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me, true);
                            break;
                        case (uint)SoloModes.Just_Me:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me, true);
                            break;
                        case (uint)SoloModes.Monitor_With_Mute:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute, true);
                            break;
                        default:
                            outputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me, true);
                            break;

                    }
                }
                OutputSoloStateMachine.MoveToNextState();
            }
            else
            {
                //remove this obj
                outputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                outputChannelObject.UpdateSoloStatus(0, (SoloModes)OpSoloMode.Data, true);
                OutputSoloCount--;
                // At zero, the mapped SoloCleared_Event handler is called directly, as on the
                // input side, with no MoveToNextState here.
                if (OutputSoloCount == 0)
                {
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), ChannelNo, SwitchState);
                }
                else if (OutputSoloCount == 1)
                {
                    // Notified before the scan because the scan reuses outputSoloSv.
                    outputSoloSv.NotifySubscriber();
                    if (OpSoloMode.Data == (uint)SoloModes.Clear)
                    {
                        // The scan covers output and mix channels together, at indices 0 through
                        // MaxOutputChannels + MaxMixChannels - 1.
                        for (int i = 0; i < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; i++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)i), out outputChannel);
                            outputChannelObject = (OutputChannel)outputChannel;
                            outputSoloSv = (StateVarsSwitch)((OutputChannel)outputChannel).getSV(415);
                            // The channel that remains becomes OutputFirstPressedID, as on the
                            // input path.
                            if (outputSoloSv.Data == (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress)
                            {
                                outputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute, true);
                                OutputFirstPressedID = (uint)i;
                            }
                        }
                    }
                    OutputSoloStateMachine.MoveToNextState();
                }
                else
                {
                    // Two or more remaining outputs are left unchanged; there is no count==2
                    // rescan as on the input side.
                    OutputSoloStateMachine.MoveToNextState();
                }
            }
            // Marks the output side as the latest solo action.
            LastPressedOutput = true;
            outputSoloSv.NotifySubscriber();
            // SaveOutputSolos runs after every output add or remove, once the switch state has
            // been notified.
            SaveOutputSolos();
            testSoloCounters();
            Logger.Write(string.Format("AddSoloFunction Solo Count {0}", OutputSoloCount));
        }
        /// <summary>
        /// Switches off every output and mix channel in FirstPress, using Just_Me, and resets the
        /// output tracking. Unlike the input version, it does not call into the VCA machine.
        /// </summary>
        private void OutputSoloClearAllSolo(AudioDevice.OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("ClearAllSolo Solo Count {0}", OutputSoloCount));
            for (int i = 0; i < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; i++)
            {
                BaseObject outputChannel;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)i), out outputChannel);
                StateVarsSwitch outputSoloSv = (StateVarsSwitch)((OutputChannel)outputChannel).getSV(415);
                OutputChannel outputChannelObject = (OutputChannel)outputChannel;
                if (outputSoloSv.Data == (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress)
                {
                    outputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.Off;
                    outputChannelObject.UpdateSoloStatus(0, SoloModes.Just_Me, true);
                    outputSoloSv.NotifySubscriber();
                }
            }
            OutputSoloCount = 0;
            OutputFirstPressedID = ChannelNo;
            OutputSecondPressedID = ChannelNo;
            OutputJoinToDotsMode = false;
            testSoloCounters();
            OutputSoloStateMachine.MoveToNextState();
        }
        private void OutputSoloClearLatchAllSolo(AudioDevice.OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // ChannelNo becomes the first pressed output before the others are cleared.
            OutputFirstPressedID = ChannelNo;
            Logger.Write(string.Format("ClearLatchAllSolo Solo Count {0}", OutputSoloCount));
            // Only the first MaxOutputChannels indices are scanned, so mix channels keep their
            // switch states.
            for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
            {
                BaseObject outputChannel;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)i), out outputChannel);
                // The kept output is the one whose ModuleID equals ChannelNo + 640. For example,
                // ChannelNo 3 keeps the output whose ModuleID is 643.
                if (((OutputChannel)outputChannel).ModuleID != ChannelNo + 640)
                {
                    StateVarsSwitch outputSoloSv = (StateVarsSwitch)((OutputChannel)outputChannel).getSV(415);
                    // Only the switch state variable is written and notified; UpdateSoloStatus is
                    // not called for these outputs.
                    outputSoloSv.Data = OutputOffSoloColour;
                    outputSoloSv.NotifySubscriber();
                }
            }
            // The count is forced to 1 and testSoloCounters is not called here.
            OutputSoloCount = 1;
            OutputJoinToDotsMode = false;
            OutputSoloStateMachine.MoveToNextState();
        }
        /// <summary>
        /// Solos every output from OutputFirstPressedID to ChannelNo inclusive, in output channel
        /// number order rather than screen order.
        /// </summary>
        private void OutputSoloJoinTheDotsSolo(AudioDevice.OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("JoinTheDotsSolo Solo Count {0}", OutputSoloCount));
            OutputSecondPressedID = ChannelNo;
            // The stored IDs themselves are swapped, so afterwards OutputFirstPressedID holds the
            // lower number. For example, a first press on 7 and a press on 4 give the range 4 to
            // 7.
            if (OutputSecondPressedID < OutputFirstPressedID)
            {
                uint temp = OutputSecondPressedID;
                OutputSecondPressedID = OutputFirstPressedID;
                OutputFirstPressedID = temp;
            }
            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>Join the dots between {0}<--> {1} <<<<<<<<<<<<<<<<<<<<<<<", OutputFirstPressedID, OutputSecondPressedID));
            for (uint i = OutputFirstPressedID; i <= OutputSecondPressedID; i++)
            {
                BaseObject outputChannel;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)i), out outputChannel);
                OutputChannel outputChannelObject = (OutputChannel)outputChannel;
                StateVarsSwitch outputSoloSv = (StateVarsSwitch)((OutputChannel)outputChannel).getSV(415);
                outputSoloSv.Data = (byte)StateVariableIDs.OutputJustMeSoloColours.FirstPress;
                // Monitor_With_Mute is kept; every other OpSoloMode value gives Just_Me.
                if(OpSoloMode.Data==(uint)SoloModes.Monitor_With_Mute)
                    outputChannelObject.UpdateSoloStatus(1, SoloModes.Monitor_With_Mute, true);
                else
                    outputChannelObject.UpdateSoloStatus(1, SoloModes.Just_Me, true);

                outputSoloSv.NotifySubscriber();
                OutputSoloCount++;
            }
            LastPressedOutput=true;
            // Same adjustment as the input side. For example, the range 4 to 7 adds 4, and taking
            // off 2 leaves a net rise of 2.
            OutputSoloCount = OutputSoloCount - 2;
            // While set, it records that the output solos came from a join-the-dots range; the
            // output clear handlers reset it.
            OutputJoinToDotsMode = true;
            testSoloCounters();
            OutputSoloStateMachine.MoveToNextState();
        }
    }
}
