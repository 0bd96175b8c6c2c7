/*
 * Runs the solo switches of output channels, VCAs and input channels from state-machine handlers,
 * and keeps one solo counter for each of the three kinds. Each handler gets a next state, a
 * channel number and a switch state. It sets the channel's solo switch state variable and solo
 * status, adjusts its counter, and advances its own state machine. testSoloCounters is where the
 * three counters meet: it routes the monitor to the solo bus or runs solo-in-place, dims the
 * monitor, and, once the last solo is gone, puts back saved mutes and saved output solos. The rest
 * of the file holds the VCA gain tables, the console mode switches and the array setup done by
 * InitAudioArrays.
 */
using System;
using Galritra.Objects;
using System.Windows;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using DALRIVIK_Globals;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// Lights every output channel from the first pressed channel to ChannelNo, both ends
        /// included. The two ends are swapped into ascending order first, so either press order
        /// works, and the ID fields keep the sorted ends afterwards.
        /// </summary>
        private void OutputSoloJoinTheDotsSolo(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("JoinTheDotsSolo Solo Count {0}", OutputSoloCount));
            OutputSecondPressedID = ChannelNo;
            if (OutputSecondPressedID < OutputFirstPressedID)
            {
                uint temp = OutputSecondPressedID;
                OutputSecondPressedID = OutputFirstPressedID;
                OutputFirstPressedID = temp;
            }
            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>Join the dots between {0}<--> {1} <<<<<<<<<<<<<<<<<<<<<<<", OutputFirstPressedID, OutputSecondPressedID));
            // Every channel name in the range must be in ObjectNameMap, because a missing name
            // leaves bob null and the getSV call below then throws.
            for (uint index = OutputFirstPressedID; index <= OutputSecondPressedID; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)index), out bob);
                OutputChannel OpChannel = (OutputChannel)bob;
                StateVarsSwitch outputSoloSwitchSv = (StateVarsSwitch)(OpChannel).getSV((ushort)OutputChannel.StateVarNames.OP_SoloSw);
                outputSoloSwitchSv.Data = 1;
                // An OpSoloMode value of 1 marks the channel Safe, and any other value marks it
                // Solo. Every output status update in this file passes true as the third argument.
                if(OpSoloMode.Data == 1)
                    OpChannel.UpdateSoloStatus(1, SoloModes.Safe, true);
                else
                    OpChannel.UpdateSoloStatus(1, SoloModes.Solo, true);
                outputSoloSwitchSv.NotifySubscriber();
                OutputSoloCount++;
            }
            // testSoloCounters reads this flag: in priority mode it puts back saved output solos
            // only when the last press was not an output.
            LastPressedOutput = true;
            // The net count change is the range length minus two. Pressing 3 and then 6 runs four
            // loop passes and adds 4, then subtracts 2, leaving the count 2 higher, so the two end
            // channels add nothing here.
            OutputSoloCount -= 2;
            // Makes the next press-and-hold release skip turning its channel off, so the joined
            // range stays lit.
            OutputJoinToDotsMode = true;
            testSoloCounters();
            OutputSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Only logs the next state and advances, for transitions that change no switch or counter.
        /// </summary>
        private void OutputSoloNoFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {            
            Logger.Write(string.Format("NoFunction {0}", nextState));
            OutputSoloStateMachine.MoveToNextState();
        }

        private void OutputSoloreleasedPressAndHoldSoloFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // After a join-the-dots range, releasing the held key must not turn off a channel in
            // that range. The flag is cleared on both paths, so the release after this one acts
            // normally.
            if (!OutputJoinToDotsMode)
            {
                BaseObject bob; 
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)ChannelNo), out bob);
                StateVarsSwitch outputSoloSwitchSv = (StateVarsSwitch)((OutputChannel)bob).getSV((ushort)OutputChannel.StateVarNames.OP_SoloSw);                
                OutputChannel OpChannel = (OutputChannel)bob;
                outputSoloSwitchSv.Data = 0;
                outputSoloSwitchSv.NotifySubscriber();
                LastPressedOutput = true;
                OpChannel.UpdateSoloStatus(0, SoloModes.Solo, true); 
                // Keeps the counter from going below zero when a release arrives while no solo is
                // counted.
                if (OutputSoloCount != 0)
                {
                    OutputSoloCount--;
                }
                testSoloCounters();
            }
            OutputJoinToDotsMode = false;
            OutputSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("releasedPressAndHoldSoloFunction Solo Count {0}", OutputSoloCount));
        }

        /// <summary>
        /// Records the press only by advancing the VCA state machine, with no switch or count
        /// change. LastPressedOutput is cleared after the move.
        /// </summary>
        private void VcaSoloAddPressAndHoldSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("AddPressAndHoldSoloFunction Solo Count {0}", VcaSoloCount));
            VcaSoloStateMachine.MoveToNextState();
            LastPressedOutput = false;
        }

        private void VcaSoloAddSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject bob;
            // VCA channel numbers are zero-based but VcaControllerNames starts at one, so channel
            // 0 reads entry 1. The same offset is used by every VCA lookup in this file.
            ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[ChannelNo + 1], out bob);
            StateVarsSwitch vcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);
            VcaObj VcaChannel = (VcaObj)bob;              
            // if solo to is NOT Already On - then TURN IT ON
            if (vcaSoloSwitchSv.Data == 0)
            {
                // The new solo is counted before the auto-cancel test, so a count above 1 means
                // another VCA was already on.
                VcaSoloCount++;
                if (AutoCancel == true)
                {
                    // With AutoCancel, turning on a second VCA turns off the one held in
                    // VcaFirstPressedID and lowers the count again. For example, the count goes 1
                    // to 2 and back to 1, so only one VCA stays soloed.
                    if (VcaSoloCount > 1)
                    {                        
                        ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[VcaFirstPressedID + 1], out bob);
                        StateVarsSwitch firstVcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);
                        VcaObj FirstVcaChannel = (VcaObj)bob;

                        firstVcaSoloSwitchSv.Data = 0;
                        // For turning a VCA off, VcaSoloMode.Data is cast straight into SoloModes.
                        FirstVcaChannel.UpdateSoloStatus(0, (SoloModes)VcaSoloMode.Data);
                        VcaSoloCount--;
                        firstVcaSoloSwitchSv.NotifySubscriber();
                    }
                }
                vcaSoloSwitchSv.Data = 1;
                // Stored as ChannelNo, like the other handlers. Lookups add one into the name table.
                VcaFirstPressedID = ChannelNo;
             
                // Modes 0, 2 and any unlisted value give Solo status, 1 gives Safe and 3 gives
                // Off.
                switch (VcaSoloMode.Data)
                {
                    case 0://Safe
                        VcaChannel.UpdateSoloStatus(1, SoloModes.Solo);
                        break;
                    case 2://Solo
                        VcaChannel.UpdateSoloStatus(1, SoloModes.Solo);
                        break;
                    case 1://Highlight
                        VcaChannel.UpdateSoloStatus(1, SoloModes.Safe);
                        break;
                    case 3://Off
                        VcaChannel.UpdateSoloStatus(1, SoloModes.Off);
                        break;
                    default:
                        VcaChannel.UpdateSoloStatus(1, SoloModes.Solo);
                        break;
                }

                VcaSoloStateMachine.MoveToNextState();
            }
            else
            {
                // A press on a VCA whose switch already reads 1 turns it off and lowers the count.
                vcaSoloSwitchSv.Data = 0;
                VcaChannel.UpdateSoloStatus(0, (SoloModes)VcaSoloMode.Data);
                VcaSoloCount--;
                // When that was the last solo, the handler registered for SoloCleared_Event is
                // called directly with that event's next state. MoveToNextState is not called here
                // on this path.
                if (VcaSoloCount == 0)
                {
                    VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event).Invoke(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), ChannelNo, SwitchState);
                }
                else if (VcaSoloCount == 1)
                {
                    // The switch is notified here and again after the branch ends.
                    vcaSoloSwitchSv.NotifySubscriber();
                    // In mode 0 with the count at 1, every VCA whose switch still reads 1 is set
                    // back to Safe status.
                    if (VcaSoloMode.Data == 0)
                    {
                        for (int i = 0; i < BaseObject.MaxVcas; i++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[i + 1], out bob);
                            VcaChannel = (VcaObj)bob;
                            vcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);

                            if (vcaSoloSwitchSv.Data == 1)
                            {
                                VcaChannel.UpdateSoloStatus(1, SoloModes.Safe);
                            }
                        }
                    }
                    VcaSoloStateMachine.MoveToNextState();
                }
                else
                {                    
                    VcaSoloStateMachine.MoveToNextState();
                }
            }
            // Every path through this handler ends by refreshing the monitor solo state from the
            // counters.
            LastPressedOutput = false;
            vcaSoloSwitchSv.NotifySubscriber();
            testSoloCounters();
            Logger.Write(string.Format("AddSoloFunction Solo Count {0}", VcaSoloCount));
        }

        /// <summary>
        /// Turns off every lit VCA, sets the count to zero and resets both range ends to ChannelNo,
        /// so a later join-the-dots range starts from this channel.
        /// </summary>
        private void VcaSoloClearAllSolo(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("ClearAllSolo Solo Count {0}", VcaSoloCount));
            for (int i = 0; i < BaseObject.MaxVcas; i++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[i + 1], out bob);
                VcaObj VcaChannel = (VcaObj)bob;

                StateVarsSwitch vcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);
                // Only switches reading 1 are cleared and notified, and the rest are left alone.
                if (vcaSoloSwitchSv.Data == 1)
                {
                    vcaSoloSwitchSv.Data = 0;
                    VcaChannel.UpdateSoloStatus(0, SoloModes.Solo);
                    vcaSoloSwitchSv.NotifySubscriber();
                }
            }
            VcaSoloCount = 0;
            VcaFirstPressedID = ChannelNo;
            VcaSecondPressedID = ChannelNo;
            VcaJoinToDotsMode = false;
            testSoloCounters();
            VcaSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Turns off every VCA whose ModuleID differs from ChannelNo and sets the count to 1. The
        /// matching VCA's switch is not touched, so it keeps its current value.
        /// </summary>
        private void VcaSoloClearLatchAllSolo(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // Stored before the loop so that a later join-the-dots range runs from this channel.
            VcaFirstPressedID = ChannelNo;
            Logger.Write(string.Format("ClearLatchAllSolo Solo Count {0}", VcaSoloCount));
            for (int i = 0; i < BaseObject.MaxVcas; i++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[i + 1], out bob);
                VcaObj VcaChannel = (VcaObj)bob;
                if ((VcaChannel.ModuleID != ChannelNo))
                {

                    StateVarsSwitch vcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);
                    vcaSoloSwitchSv.Data = 0;
                    VcaChannel.UpdateSoloStatus(0, SoloModes.Solo);
                    vcaSoloSwitchSv.NotifySubscriber();
                }
            }
            VcaSoloCount = 1;
            VcaJoinToDotsMode = false;
            LastPressedOutput = false;
            testSoloCounters();
            VcaSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// Uses the same range logic as the output join, over VcaControllerNames with the one-based
        /// offset. For example, ends 5 and 2 are swapped to 2..5, four VCAs are lit, and the count
        /// rises by 2.
        /// </summary>
        private void VcaSoloJoinTheDotsSolo(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("JoinTheDotsSolo Solo Count {0}", VcaSoloCount));
            VcaSecondPressedID = ChannelNo;
            if (VcaSecondPressedID < VcaFirstPressedID)
            {
                uint temp = VcaSecondPressedID;
                VcaSecondPressedID = VcaFirstPressedID;
                VcaFirstPressedID = temp;
            }
            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>Join the dots between {0}<--> {1} <<<<<<<<<<<<<<<<<<<<<<<", VcaFirstPressedID, VcaSecondPressedID));
            for (uint index = VcaFirstPressedID; index <= VcaSecondPressedID; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[index + 1], out bob);
                VcaObj OpChannel = (VcaObj)bob;

                StateVarsSwitch vcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);
                vcaSoloSwitchSv.Data = 1;
                // Mode 1 gives Safe, 3 gives Off and every other value gives Solo, the same
                // mapping VcaSoloAddSoloFunction ends up with.
                switch (VcaSoloMode.Data)
                {
                    case 1://Highlight
                        OpChannel.UpdateSoloStatus(1, SoloModes.Safe);
                        break;
                    case 3://Off
                        OpChannel.UpdateSoloStatus(1, SoloModes.Off);
                        break;
                    default:
                        OpChannel.UpdateSoloStatus(1, SoloModes.Solo);
                        break;

                }
                vcaSoloSwitchSv.NotifySubscriber();
                VcaSoloCount++;
            }
            VcaSoloCount -= 2;
            VcaJoinToDotsMode = true;
            testSoloCounters();
            VcaSoloStateMachine.MoveToNextState();
        }

        private void VcaSoloNoFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("NoFunction {0}", nextState));
            VcaSoloStateMachine.MoveToNextState();
        }

        /// <summary>
        /// The VCA version of the output release handler: it is skipped after a join-the-dots
        /// range, and the count cannot go below zero.
        /// </summary>
        private void VcaSoloreleasedPressAndHoldSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            if (!VcaJoinToDotsMode)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[ChannelNo + 1], out bob);
                StateVarsSwitch vcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);
                VcaObj VcaChannel = (VcaObj)bob;
                vcaSoloSwitchSv.Data = 0;
                vcaSoloSwitchSv.NotifySubscriber();
                LastPressedOutput = false;
                VcaChannel.UpdateSoloStatus(0, SoloModes.Solo);
                if (VcaSoloCount != 0)
                {
                    VcaSoloCount--;
                }
                testSoloCounters();
            }
            VcaJoinToDotsMode = false;
            VcaSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("releasedPressAndHoldSoloFunction Solo Count {0}", VcaSoloCount));
        }

        /// <summary>
        /// Input channels are looked up in SystemInputChannelNames by ChannelNo with no offset. The
        /// handler turns the solo off, keeps the count from going below zero, advances, and then
        /// refreshes the monitor state.
        /// </summary>
        private void RemoveSoloFunction(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject bob;
            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelNo], out bob);
            StateVarsSwitch inputSoloSwitchSv = (StateVarsSwitch)((InputChannel)bob).getSV((ushort)InputChannel.StateVarNames.CH_SoloSw);
            InputChannel InChannel = (InputChannel)bob;
            inputSoloSwitchSv.Data = 0;
            InChannel.UpdateSoloStatus(0, SoloModes.Solo);
            inputSoloSwitchSv.NotifySubscriber();
            if (InputSoloCount != 0)
            {
                InputSoloCount--;
            }
            InputSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("RemoveSoloFunction Solo Count {0}", InputSoloCount));
            testSoloCounters();
        }
        /// <summary>
        /// Writes OutputOffSoloColour to the switch instead of 0, and calls neither
        /// UpdateSoloStatus nor testSoloCounters.
        /// </summary>
        private void RemoveSoloFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject bob;
            ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)ChannelNo), out bob);            
            StateVarsSwitch outputSoloSwitchSv = (StateVarsSwitch)((OutputChannel)bob).getSV((ushort)OutputChannel.StateVarNames.OP_SoloSw);
            outputSoloSwitchSv.Data = OutputOffSoloColour;
            outputSoloSwitchSv.NotifySubscriber();
            OutputSoloCount--;
            OutputSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("RemoveSoloFunction Solo Count {0}", OutputSoloCount));
        }

        /// <summary>
        /// Writes VcaOffSoloColour to the VCA switch and lowers VcaSoloCount, without a status
        /// update or a monitor refresh.
        /// </summary>
        private void RemoveSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            BaseObject bob;
            ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[ChannelNo + 1], out bob);
            StateVarsSwitch vcaSoloSwitchSv = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_SoloSw);
            vcaSoloSwitchSv.Data = VcaOffSoloColour;
            vcaSoloSwitchSv.NotifySubscriber();
            VcaSoloCount--;
            VcaSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("RemoveSoloFunction Solo Count {0}", VcaSoloCount));
        }

        /// <summary>
        /// Rebuilds the monitor controller's solo state from the three counters, and runs after
        /// most handlers that change them. Any nonzero counter sets SOLO_Active to 1 and the peak
        /// scribble mode to 16, while all three at zero set both to 0. Both are notified at the end
        /// whichever branch ran.
        /// </summary>
        private void testSoloCounters()
        {
            BaseObject bob;
            ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out bob);
            MonitorCtl monCntrl = (MonitorCtl)bob;          
            StateVarsSwitch mcSoloActivePressedSwitch = (StateVarsSwitch)(monCntrl.getSV((ushort)MonitorCtl.StateVarNames.SOLO_Active));
            StateVarsSwitch peakScribleMode = (StateVarsSwitch)(monCntrl.getSV((ushort)MonitorCtl.StateVarNames.SOLO_SOLO_PeakScribbleMode));
            if ((InputSoloCount != 0) || (OutputSoloCount != 0) || (VcaSoloCount != 0))
            {                
                peakScribleMode.Data = 16;
                mcSoloActivePressedSwitch.Data = 1;
                if (PriorityMode == true)
                {
                    // In priority mode, input and VCA solos take precedence: while either counter
                    // is nonzero, output solos are dropped through the output machine's
                    // SoloCleared handler. That handler is called with channel 0, switch state 1
                    // and the next state for SoloReleased_Event.
                    if ((InputSoloCount != 0) || (VcaSoloCount != 0))
                    {
                        if (OutputSoloCount != 0)
                        {
                            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);                            
                        }
                    }
                }

                // A SIP_SoloMode value of 0 routes the monitor to the solo bus, and any other
                // value uses solo-in-place on the channels.
                if (SIP_SoloMode.Data == 0)
                {                    
                    monCntrl.SwitchMonitorToSoloBus(1);
                }
                else
                {
                    // The monitor is dimmed only when an input or VCA counter is exactly 1, and
                    // SavedMonDim limits this to once. The earlier dim value is kept in
                    // PrevMonitorDimSv so UpdateMutes can put it back.
                    if (InputSoloCount == 1 || VcaSoloCount == 1)
                    {
                        if (SavedMonDim == false)
                        {
                            StateVarsSwitch monitorDim = (StateVarsSwitch)((MonitorCtl)bob).getSV((ushort)MonitorCtl.StateVarNames.Mon_Dim_SW);
                            PrevMonitorDimSv.Data = monitorDim.Data;
                            monitorDim.Data = (byte)1;
                            monitorDim.NotifySubscriber();
                            monCntrl.MonitorDimFunction((ushort)MonitorCtl.StateVarNames.Mon_Dim_SW);
                            SavedMonDim = true;
                        }
                    }
                    // Solo-in-place goes to every input channel except those in mstMON or
                    // mstMONMST mode.
                    if (InputSoloCount == 1)
                    {
                        BaseObject bob2;
                        for (int index = 0; index < BaseObject.MaxInputChannels; index++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[index], out bob2);
                            InputChannel InChannel = (InputChannel)bob2;
                            if ((InChannel.ChannelMode != (byte)AudioModes.mstMON)&&(InChannel.ChannelMode != (byte)AudioModes.mstMONMST))
                            {
                                InChannel.ProcessSIP(1);
                                InChannel.SIPActive = true;
                            }
                        }  
                    }
                    // A single VCA solo applies solo-in-place to every VCA and then to every input
                    // channel, with no channel mode filter.
                    if (VcaSoloCount == 1)
                    {
                        BaseObject bob2;
                        for (int index = 0; index < BaseObject.MaxVcas; index++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[index + 1], out bob2);
                            VcaObj VcaInChannel = (VcaObj)bob2;
                            VcaInChannel.ProcessSIP(1);
                            VcaInChannel.SIPActive = true;
                        }
                        BaseObject bob1;
                        for (int index = 0; index < BaseObject.MaxInputChannels; index++)
                        {
                            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[index], out bob1);
                            InputChannel InChannel = (InputChannel)bob1;
                            InChannel.ProcessSIP(1);
                            InChannel.SIPActive = true;
                        }                      
                    }
                }

            }
            else
            {
                // With all counters at zero, the monitor leaves the solo bus and saved mutes are
                // put back if SavedMutes is set.
                peakScribleMode.Data = 0;
                mcSoloActivePressedSwitch.Data = 0;
                monCntrl.SwitchMonitorToSoloBus(0);
                if (SavedMutes == true)
                {
                    UpdateMutes(1);
                }
                if (PriorityMode == true)
                {
                    // When the last input and VCA solos clear in priority mode, the output solos
                    // stored by SaveOutputSolos are put back, unless the last press was an output.
                    if ((InputSoloCount == 0) && (VcaSoloCount == 0))
                    {
                        if (LastPressedOutput == false)
                        {
                            ReplaceOutputSolos();
                        }
                    }
                }
            }
            mcSoloActivePressedSwitch.NotifySubscriber();
            peakScribleMode.NotifySubscriber();
        }

        /// <summary>
        /// Copies each input channel's and each VCA's mute data into ChannelMuteData and
        /// VcaMuteData, both zero-based, for UpdateMutes to write back later.
        /// </summary>
        public void SaveMutes(ushort Data)
        {
            for (int index = 0; index < BaseObject.MaxInputChannels; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[index], out bob);
                InputChannel InChannel = (InputChannel)bob;
                StateVarsSwitch MuteData = (StateVarsSwitch)((InputChannel)bob).getSV((ushort)InputChannel.StateVarNames.CH_MuteData);
                ChannelMuteData[index] = MuteData.Data;
            }
            for (int index = 0; index < BaseObject.MaxVcas; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[index + 1], out bob);
                VcaObj vcachannel = (VcaObj)bob;
                StateVarsSwitch MuteData = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_MuteData);
                VcaMuteData[index] = MuteData.Data;
            }
        }

        /// <summary>
        /// Undoes solo-in-place. It restores the dim value that testSoloCounters saved and clears
        /// SavedMonDim so the next first solo saves it again. It also writes back the saved mute
        /// data and clears SIPActive on every input and VCA.
        /// </summary>
        public void UpdateMutes(ushort Data)
        {
            BaseObject bob2;

            ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out bob2);
            StateVarsSwitch monitorDim = (StateVarsSwitch)((MonitorCtl)bob2).getSV((ushort)MonitorCtl.StateVarNames.Mon_Dim_SW);            
            MonitorCtl SourceCntrl = (MonitorCtl)bob2;

            // The restored value is notified before the dim function runs again, so that function
            // sees the restored switch.
            monitorDim.Data = PrevMonitorDimSv.Data;
            monitorDim.NotifySubscriber();
            SourceCntrl.MonitorDimFunction((ushort)MonitorCtl.StateVarNames.Mon_Dim_SW);
            SavedMonDim = false;

            for (int index = 0; index < BaseObject.MaxInputChannels; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[index], out bob);
                InputChannel InChannel = (InputChannel)bob;
                StateVarsSwitch MuteData = (StateVarsSwitch)((InputChannel)bob).getSV((ushort)InputChannel.StateVarNames.CH_MuteData);
                // The mute data is written back from the saved array first, and then the input's
                // mute and VCA data are refreshed from it.
                MuteData.Data = ChannelMuteData[index];
                //Update Virtual desk GUI button data
                InChannel.UpdateSIPMutes(MuteData.Data);

                InChannel.UpdateMuteData();
                InChannel.UpdateVCAData();
                InChannel.SIPActive = false;
            }
            for (int index = 0; index < BaseObject.MaxVcas; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.VcaControllerNames[index + 1], out bob);
                VcaObj vcachannel = (VcaObj)bob;
                StateVarsSwitch MuteData = (StateVarsSwitch)((VcaObj)bob).getSV((ushort)VcaObj.StateVarNames.VCA_MuteData);
                MuteData.Data = VcaMuteData[index];
                vcachannel.UpdateSIPMutes();
                vcachannel.SIPActive = false;

            }
        }

        /// <summary>
        /// Saves every output and mix bus solo switch into SavedOutputSolos. The index covers
        /// outputs plus mix buses, the same span InitAudioArrays uses to size the array.
        /// </summary>
        public void SaveOutputSolos()
        {
            for (int index = 0; index < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)index), out bob);
                OutputChannel OpChannel = (OutputChannel)bob;
                StateVarsSwitch outputSoloSwitchSv = (StateVarsSwitch)((OutputChannel)bob).getSV((ushort)OutputChannel.StateVarNames.OP_SoloSw);
                SavedOutputSolos[index] = (byte)outputSoloSwitchSv.Data;
            }
        }

        public void ReplaceOutputSolos()
        {
            for (int index = 0; index < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; index++)
            {
                BaseObject bob;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)index), out bob);
                OutputChannel OpChannel = (OutputChannel)bob;
                StateVarsSwitch outputSoloSwitchSv = (StateVarsSwitch)((OutputChannel)bob).getSV((ushort)OutputChannel.StateVarNames.OP_SoloSw);
                // Only saved values of exactly 1 are restored, and each adds to OutputSoloCount,
                // so three saved solos raise the count by 3. Other values are skipped, and
                // switches that are on now but were saved as 0 are left as they are.
                if (SavedOutputSolos[index] == 1)
                {
                    OutputSoloCount++;
                    outputSoloSwitchSv.Data = SavedOutputSolos[index];
                    outputSoloSwitchSv.NotifySubscriber();
                    OpChannel.UpdateSoloStatus(outputSoloSwitchSv.Data, SoloModes.Solo, true);
                }
            }
        }

        public void SetVcaGroupGainDataArray(int VcaNumber, float Gain)
        {
            // An index at or past the array length is ignored on set, and the getter returns 0 for
            // it.
            if (VcaNumber < LocalVcaGroupGainDataArray.Length)
            {
                LocalVcaGroupGainDataArray[VcaNumber] = Gain;
            }
        }

        public float GetVcaGroupGainDataArray(int VcaNumber)
        {
            if (VcaNumber < LocalVcaGroupGainDataArray.Length)
            {
                return LocalVcaGroupGainDataArray[VcaNumber];
            }
            return 0;
        }
        //Local Mix Vca related buses

        public void SetBusVcaGroupGainDataArray(int VcaNumber, int BusNumber, float Gain)
        {
            // Both indices are checked against their own dimension, and an out-of-range pair is
            // ignored here and reads as 0 in the getter.
            if (VcaNumber < LocalBusVcaGroupGainDataArray.GetLength(0) && BusNumber < LocalBusVcaGroupGainDataArray.GetLength(1))
            {
                LocalBusVcaGroupGainDataArray[VcaNumber, BusNumber] = Gain;
            }
        }

        public float GetBusVcaGroupGainDataArray(int VcaNumber, int BusNumber)
        {
            if (VcaNumber < LocalBusVcaGroupGainDataArray.GetLength(0) && BusNumber < LocalBusVcaGroupGainDataArray.GetLength(1))
            {
                return LocalBusVcaGroupGainDataArray[VcaNumber, BusNumber];
            }
            return 0;
        }

        /// <summary>
        /// Uses the same bounds rule as the gain table, with on/off bytes instead of gains.
        /// </summary>
        public void SetBusVcaGroupOnDataArray(int VcaNumber, int BusNumber, byte OnOffState)
        {
            if (VcaNumber < LocalBusVcaGroupOnDataArray.GetLength(0) && BusNumber < LocalBusVcaGroupOnDataArray.GetLength(1))
            {
                LocalBusVcaGroupOnDataArray[VcaNumber, BusNumber] = OnOffState;
            }
        }

        public byte GetBusVcaGroupOnDataArray(int VcaNumber, int BusNumber)
        {
            if (VcaNumber < LocalBusVcaGroupOnDataArray.GetLength(0) && BusNumber < LocalBusVcaGroupOnDataArray.GetLength(1))
            {
                return LocalBusVcaGroupOnDataArray[VcaNumber, BusNumber];
            }
            return 0;
        }

        public bool BusAutoMationRecall { get; set; }
        public bool VcaAutoMationRecall { get; set; }
        public bool DgAutoMationRecall { get; set; }
        public bool PostProcessBuses { get; set; }

        /// <summary>
        /// The setter writes the console mode switch and notifies its subscribers, and the getter
        /// reads the switch directly.
        /// </summary>
        public byte MegaCommsConsoleMode
        {
            get
            {
                return ConsoleModeSv.Data;
            }
            set
            {
                ConsoleModeSv.Data = value;
                ConsoleModeSv.NotifySubscriber();
            }            
        }

        /// <summary>
        /// Works like MegaCommsConsoleMode: setting the value notifies the head amp switch's
        /// subscribers.
        /// </summary>
        public byte HeadAmpConsoleMode
        {
            get
            {
                return HeadAmpConsoleModeSv.Data;
            }
            set
            {
                HeadAmpConsoleModeSv.Data = value;
                HeadAmpConsoleModeSv.NotifySubscriber();
            }
        }

        public StateVarsBlock CopyDataBlock { get; set; }
        public StateVarsBlock CueRippleDataBlock { get; set; }

        StateVarsSwitch CopyAssignSw { get; set; }
        public StateVarsBlock SafeDataBlock { get; set; }

        StateVarsSwitch SafeAssignSw { get; set; }

        /// <summary>
        /// Reads and writes CopyAssignSw_SV, not the CopyAssignSw property, and the setter notifies
        /// no subscribers.
        /// </summary>
        public byte CopyAssignSwData
        {
            get { return this.CopyAssignSw_SV.Data; }
            set { this.CopyAssignSw_SV.Data = value; }
        }


        public byte SafeAssignSwData
        {
            get
            {
                // A null SafeAssignSw reads as 0.
                byte Data = (SafeAssignSw == null) ? (byte)0 : SafeAssignSw.Data;
                return Data;
            }
            set
            {
                SafeAssignSw.Data = value;
            }
        }

        /// <summary>
        /// Sizes the channel arrays from the console size that BaseObject.GetConsoleSize reads. If
        /// that call fails, it shows an error dialog, logs the error and exits the process with
        /// code 0 before any array is made.
        /// </summary>
        private void InitAudioArrays()
        {
            if (!BaseObject.GetConsoleSize())
            {
                AudioError dlg1 = new AudioError();
                dlg1.ErrorMessage.Content = "Error In ConsoleType settings";
                bool? showdialog = dlg1.ShowDialog();
                Logger.Write("Error In ConsoleType settings");
                System.Environment.Exit(0);
            }
            InputChannelArray = new InputChannel[BaseObject.MaxInputChannels];
            ChannelMuteData = new byte[BaseObject.MaxInputChannels];
            // When mix channels exist the global bus offset is 0, and without them buses start at
            // OutputChannelsOffset.
            if (BaseObject.MaxMixChannels != 0)
            {
                BaseObject.GlobalBusOffset = 0;
            }
            else
            {
                BaseObject.GlobalBusOffset = BaseObject.OutputChannelsOffset;
            }            
            LcrArray = new OutputChannel[BaseObject.MaxMixChannels];
            MonitorBusArray = new OutputChannel[BaseObject.MaxListenChannels];
            OutputBusArray = new OutputChannel[BaseObject.MaxOutputChannels];
            // Each count is cast to byte, so it must be 255 or less to be reported unchanged.
            NumberOfChannelsSv.Data = (byte)BaseObject.MaxInputChannels;
            NumberOfListenBusesSv.Data = (byte)BaseObject.MaxListenChannels;
            NumberOfMixBusesSv.Data = (byte)BaseObject.MaxMixChannels;
            NumberOfOutputBusesSv.Data = (byte)BaseObject.MaxOutputChannels;
            // The aux count is also set from the output channel count.
            NumberOfAuxSv.Data = (byte)BaseObject.MaxOutputChannels;
            OldBussArray = new int[BaseObject.MaxFpgaBuss];
            // Both arrays span outputs plus mix buses, matching the loops in SaveOutputSolos and
            // ReplaceOutputSolos.
            OutputMuteData = new byte[BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels];
            SavedOutputSolos = new byte[BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels];

            SelectedItem = new StateVarsString(this.getScrollOrderOutputChannelNames((ushort)3), false, false);

        }


    }
}
