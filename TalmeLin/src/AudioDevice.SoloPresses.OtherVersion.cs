namespace TalmeLin
{
    using System;
    using Galritra.Objects;
    using Galritra.Objects.StateVariablesIds;
    using Microsoft.Practices.EnterpriseLibrary.Logging;

    public partial class AudioDevice : DeviceManager
    {
        public void AudioInputProcessSoloPressed(uint ChannelNo, int SwitchState)
        {
            Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioChannelProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));
            // The channel is checked before any solo state changes, so an invalid channel does not
            // clear output solos.
            TestInputChannel(ChannelNo);

            // An input press cancels active output solos. Outside priority mode the output solos
            // are dropped. In priority mode they are saved first, so they can come back later.
            if (OutputSoloCount !=0)
            {
                if (!PriorityMode)
                {
                    // Clear any prev solos
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), 0, SwitchState);
                }
                else
                {
                    SaveOutputSolos();
                    // In priority mode the output solos are saved before they are cleared, so
                    // saving must come first or the saved set would be empty. The clear handler is
                    // taken from the SoloCleared event, but the next state passed is the one for
                    // SoloReleased. It is called with channel 0 and switch state 1, not the
                    // pressed channel.
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);
                }
            }

            // The input press runs last, after any output solos have been cleared or saved.
            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloPressed_Event).Invoke(InputSoloStateMachine.getNextState(InputSoloEvents.SoloPressed_Event), ChannelNo, SwitchState);

        }
        /// <summary>
        /// The release event only drives the input state machine. Other solo types are not touched
        /// on release.
        /// </summary>
        public void AudioInputProcessSoloReleased(uint ChannelNo, int SwitchState)
        {
            TestInputChannel(ChannelNo);
            Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioChannelProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));
            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloReleased_Event).Invoke(InputSoloStateMachine.getNextState(InputSoloEvents.SoloReleased_Event), ChannelNo, SwitchState);

        }

        public void AudioOutputProcessSoloPressAndHold(uint ChannelNo, int SwitchState)
        {
            TestOutputChannel(ChannelNo);

            // Switch state 0 means the held button was let go, and any other value means it is
            // being held. The release goes to the press-and-hold-released event, which in the
            // OnePressedAndHeld state drops back to no active solos.
            if (SwitchState == 0)
            {
                Logger.Write(String.Format("<<<<<<<<<<<<<<<<<<<<< Output SoloPressAndHoldReleased_Event Channel [{0}] Solo = 0", ChannelNo));
                OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloPressAndHoldReleased_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloPressAndHoldReleased_Event), ChannelNo, SwitchState);
            }
            else
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>> Output SoloPressAndHoldPressed_Event Channel [{0}] Solo = 1", ChannelNo));
                OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloPressAndHoldPressed_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloPressAndHoldPressed_Event), ChannelNo, SwitchState);
            }
        }

        public void AudioOutputProcessSoloPressed(uint ChannelNo, int SwitchState)
        {
            TestOutputChannel(ChannelNo);
            Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioOutputProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            // An output solo press cancels all input and VCA solos first, so output solos never
            // sound together with them. Both clears run before the output press so the output
            // machine sees the new press last.
            if (InputSoloCount !=0)
            {
                Logger.Write(String.Format("Clear current Input Solos"));
                InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event).Invoke(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), ChannelNo, SwitchState);
            }

            if (VcaSoloCount !=0)
                VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event).Invoke(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), ChannelNo, SwitchState);

            // The output press is always dispatched, even when no other solos were active.
            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloPressed_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloPressed_Event), ChannelNo, SwitchState);
        }

        public void AudioOutputProcessSoloReleased(uint ChannelNo, int SwitchState)
        {
            TestOutputChannel(ChannelNo);
            Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioOutputProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));
            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloReleased_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), ChannelNo, SwitchState);
        }

        public void AudioVcaProcessSoloPressAndHold(uint ChannelNo, int SwitchState)
        {
            TestInputChannel(ChannelNo);

            // Same hold and release split as the output press-and-hold handler, but routed to the
            // VCA machine. Channel numbers are checked against the input range, not the output
            // range.
            if (SwitchState == 0)
            {
                Logger.Write(String.Format("<<<<<<<<<<<<<<<<<<<<<ChannelVcaPressAndHoldReleased_Event Channel [{0}] Solo = 0", ChannelNo));
                VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloPressAndHoldReleased_Event).Invoke(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloPressAndHoldReleased_Event), ChannelNo, SwitchState);
            }
            else
            {
                Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>VcaSoloPressAndHoldPressed_Event Channel [{0}] Solo = 1", ChannelNo));
                VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloPressAndHoldPressed_Event).Invoke(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloPressAndHoldPressed_Event), ChannelNo, SwitchState);
            }
        }

        public void AudioVcaProcessSoloPressed(uint ChannelNo, int SwitchState)
        {
            // VCA channel numbers are checked against the input channel range.
            TestInputChannel(ChannelNo);
            Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioVcaProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            if (OutputSoloCount != 0)
            {
                if (!PriorityMode)
                {
                // Clear any prev solos
                OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), ChannelNo, SwitchState);
                }
                else
                {
                    SaveOutputSolos();
                    // Same save-then-clear sequence as the input press. The saved output solos
                    // come before the clear because the clear empties the live set.
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);
                }
            }

            // This clears input solos only when no VCA solo is active yet. Once a VCA solo exists,
            // pressing another VCA solo keeps the input solos already set, so input and VCA solos
            // can stack from the second VCA press on.
            if (VcaSoloCount == 0)
            {
                Logger.Write(String.Format("Clear current Input Solos"));
                InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event).Invoke(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), ChannelNo, SwitchState);
            }

            // The VCA press is dispatched last, after the output and input clearing decisions.
            VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloPressed_Event).Invoke(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloPressed_Event), ChannelNo, SwitchState);
        }
        public void AudioVcaProcessSoloReleased(uint ChannelNo, int SwitchState)
        {
            TestInputChannel(ChannelNo);
            Logger.Write(String.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioVcaProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));
            VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloReleased_Event).Invoke(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloReleased_Event), ChannelNo, SwitchState);
        }

        /// <summary>
        /// Clears every input, output and VCA solo and any saved output solos, whatever the
        /// machines' current states. SvID is not read here.
        /// </summary>
        public void MasterSoloClear(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(String.Format("MasterSoloClear"));
            // If no object is registered under MonitorControllerName, obj is null and the cast
            // gives a null MonitorCtl. The cast throws if a different type is registered.
            ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out BaseObject obj);
            MonitorCtl MonitorCtl = (MonitorCtl)obj;

            for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
            {
                // The saved priority-mode output solos are wiped before the live solos are
                // cleared, so a master clear leaves nothing to bring back. The loop covers indices
                // 0 to MaxOutputChannels - 1, so SavedOutputSolos must hold at least that many
                // entries.
                SavedOutputSolos[i] = 0;
            }

            // Input Solos, clear all.
            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event).Invoke(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);

            // Output Solos, clear all.
            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event).Invoke(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);

            VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event).Invoke(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);

            // The counters are checked only after all three machines have run their clear
            // handlers.
            testSoloCounters();

            // Both surfaces are told last, after the internal solo state has been cleared.
            LeftSurface_MonitorModeObj.SoloClear();
            RightSurface_MonitorModeObj.SoloClear();
        }

        private void InitInputStateMachine()
        {
            // Table of input solo transitions indexed by current state (row) and event (column).
            // Each cell gives the next state and the handler to run. Rows must follow the
            // InputSoloStates order and columns the InputSoloEvents order, so adding a state or
            // event means adding a whole row or column in matching position.
            InputSoloSM = new InputSoloStateMachine[6,6]
            {
                {
                    // No Solos
                    // current state =  Input_No_Active_Solos_State
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloNoFunction)),                       // Input Solo Pressed
                    new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State, new InputStateFunctionHandler(InputSoloAddSoloFunction)),               // Input Solo Pressed Add Solo
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State, new InputStateFunctionHandler(InputSoloAddPressAndHoldSoloFunction)),   // Input Solo Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Released and held
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo))                     // Input Solo cleared
                },
                    {
                    // One Solo
                    // current state =  Input_OneChannelInSolo_State
                    new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State, new InputStateFunctionHandler(InputSoloNoFunction)),                       // Input Solo Pressed
                    new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State, new InputStateFunctionHandler(InputSoloAddSoloFunction)),                   // Input Solo Pressed Add Solo
                    new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State, new InputStateFunctionHandler(InputSoloClearLatchAllSolo)),              // Input Solo Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Released and held
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo))                     // Input Solo cleared
                },
                {
                    // One Solo pressed and still holding
                    // current state is Input_OnePressedAndHeld_State
                    new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed
                    new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State, new InputStateFunctionHandler(InputSoloAddSoloFunction)),                  // Input Solo Pressed Add Solo
                    new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloreleasedPressAndHoldSoloFunction)), // Input Solo Released and held
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo))                     // Input Solo cleared
                },
                {
                    // two Solos pressed and still holding
                    // current state is Input_TwoPressedAndHeld_State
                    new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed
                    new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed Add Solo
                    new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Released and held
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo))                     // Input Solo cleared
                },
                {
                    // One Solo pressed while 1 or more other solos pressed
                    // current state is Input_OneHeldMoreAdded_State
                    new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed
                    new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State, new InputStateFunctionHandler(InputSoloAddSoloFunction)),                  // Input Solo Pressed Add Solo
                    new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State, new InputStateFunctionHandler(InputSoloNoFunction)),                      // Input Solo Pressed Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State, new InputStateFunctionHandler(InputSoloJoinTheDotsSolo)),             // Input Solo Pressed and hold join the dots
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo)),                   // Input Solo Released and held
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo))                    // Input Solo cleared
                },
                {
                    // Two or more in solo mode
                    // current state is Input_TwoOrMoreAdded_State
                    new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State, new InputStateFunctionHandler(InputSoloNoFunction)),                       // Input Solo Pressed
                    new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State, new InputStateFunctionHandler(InputSoloAddSoloFunction)),                   // Input Solo Pressed Add Solo
                    new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State, new InputStateFunctionHandler(InputSoloNoFunction)),                       // Input Solo Pressed Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State, new InputStateFunctionHandler(InputSoloNoFunction)),                       // Input Solo Pressed and hold
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo)),                    // Input Solo Released and held
                    new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State, new InputStateFunctionHandler(InputSoloClearAllSolo))                     // Input Solo cleared
                }
            };
        }
        private void InitOutputStateMachine()
        {
            // Output solo transition table, laid out cell for cell like the input table. Keeping
            // the two tables in step means a change to one solo behaviour usually needs the same
            // change here.
            OutputSoloSM = new OutputSoloStateMachine[6, 6]
            {
                {
                    // No Solos
                    // current state =  Output_No_Active_Solos_State
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                       // Output Solo Pressed
                    new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State, new OutputStateFunctionHandler(OutputSoloAddSoloFunction)),               // Output Solo Pressed Add Solo
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloAddPressAndHoldSoloFunction)),   // Output Solo Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Released and held
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo))                     // Output Solo cleared
                },
                    {
                    // One Solo
                    // current state =  Output_OneChannelInSolo_State
                    new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                       // Output Solo Pressed
                    new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State, new OutputStateFunctionHandler(OutputSoloAddSoloFunction)),                   // Output Solo Pressed Add Solo
                    new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloClearLatchAllSolo)),              // Output Solo Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Released and held
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo))                     // Output Solo cleared
                },
                {
                    // One Solo pressed and still holding
                    // current state is Output_OnePressedAndHeld_State
                    new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed
                    new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State, new OutputStateFunctionHandler(OutputSoloAddSoloFunction)),                  // Output Solo Pressed Add Solo
                    new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloreleasedPressAndHoldSoloFunction)), // Output Solo Released and held
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo))                     // Output Solo cleared
                },
                {
                    // two Solos pressed and still holding
                    // current state is Output_TwoPressedAndHeld_State
                    new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed
                    new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed Add Solo
                    new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Released and held
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo))                     // Output Solo cleared
                },
                {
                    // One Solo pressed while 1 or more other solos pressed
                    // current state is Output_OneHeldMoreAdded_State
                    new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed
                    new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State, new OutputStateFunctionHandler(OutputSoloAddSoloFunction)),                  // Output Solo Pressed Add Solo
                    new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                      // Output Solo Pressed Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State, new OutputStateFunctionHandler(OutputSoloJoinTheDotsSolo)),             // Output Solo Pressed and hold join the dots
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo)),                   // Output Solo Released and held
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo))                    // Output Solo cleared
                },
                {
                    // Two or more in solo mode
                    // current state is Output_TwoOrMoreAdded_State
                    new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                       // Output Solo Pressed
                    new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State, new OutputStateFunctionHandler(OutputSoloAddSoloFunction)),                   // Output Solo Pressed Add Solo
                    new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                       // Output Solo Pressed Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State, new OutputStateFunctionHandler(OutputSoloNoFunction)),                       // Output Solo Pressed and hold
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo)),                    // Output Solo Released and held
                    new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State, new OutputStateFunctionHandler(OutputSoloClearAllSolo))                     // Output Solo cleared
                }
            };
        }
    }
}
