/*
 * Routes solo switch events for input channels, output channels and VCAs into three solo state
 * machines, and builds the transition tables for the input and output machines. Each dispatch
 * looks up a machine's handler for an event, asks the same machine for the next state for an
 * event, and calls the handler with that state, a channel number and a switch state. Before
 * dispatching a press, a handler may first clear solos of another kind, chosen by the shared
 * counters OutputSoloCount, InputSoloCount and VcaSoloCount. Input and VCA presses clear output
 * solos, saving them first when PriorityMode is set, and an output press clears input and VCA
 * solos. MasterSoloClear clears all three machines, the saved output solos and both surfaces at
 * once.
 */
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using GalritraClassLib;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.IO.Compression;

namespace TalmeLin
{
	public partial class AudioDevice : DeviceManager
	{
		#region State Machines

		#region Input Solo

        /// <summary>
        /// Handles a latching input solo press in two steps: any output solos are sent a clear
        /// event first, and only then is the press sent to the input machine as SoloPressed_Event.
        /// </summary>
        public void AudioInputProcessSoloPressed(uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioChannelProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            // The channel is checked against the input range before any machine is driven.
            TestInputChannel(ChannelNo);
            // The cross-clear is skipped when OutputSoloCount is 0. In both branches the output
            // machine's SoloCleared_Event handler runs with channel 0. Without PriorityMode it
            // gets the next state for SoloCleared_Event and the caller's switch state. With
            // PriorityMode it gets the next state for SoloReleased_Event and a fixed switch state
            // of 1.
            if (OutputSoloCount != 0)
            {
                //IF we are in Priority Mode Hold Down the outputs and drop in the inputs
                //else we just want to clear the Outputs.
                if (!PriorityMode)
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(
                        OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), 0, (int)SwitchState);
                else
                {
                    // SaveOutputSolos is called before the clear handler runs, so whatever it
                    // records is taken from the output state as it was before the clear.
                    SaveOutputSolos();
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(
                        OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);
                }
            }

            // The input press is dispatched last, after any output clear, with the pressed channel
            // and its switch state.
            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloPressed_Event)(
                InputSoloStateMachine.getNextState(InputSoloEvents.SoloPressed_Event), ChannelNo, (int)SwitchState);
		}

		/// <summary>
		/// Sends the input machine SoloReleased_Event for the channel. Unlike a press, a release
		/// clears no other kind of solo.
		/// </summary>
		public void AudioInputProcessSoloReleased(uint ChannelNo, int SwitchState)
		{
			TestInputChannel(ChannelNo);

            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioChannelProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloReleased_Event)(
				InputSoloStateMachine.getNextState(InputSoloEvents.SoloReleased_Event), ChannelNo, (int)SwitchState);
		}

		/// <summary>
		/// Handles an output press-and-hold switch without clearing any input or VCA solos first.
		/// </summary>
		public void AudioOutputProcessSoloPressAndHold(uint ChannelNo, int SwitchState)
		{
			TestOutputChannel(ChannelNo);

			// A SwitchState of exactly 0 dispatches SoloPressAndHoldReleased_Event. Any other
			// value, including a negative one, dispatches SoloPressAndHoldPressed_Event.
			if (SwitchState == 0)
			{
			    Logger.Write(string.Format("<<<<<<<<<<<<<<<<<<<<< Output SoloPressAndHoldReleased_Event Channel [{0}] Solo = 0", ChannelNo));

                OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloPressAndHoldReleased_Event)(
					OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloPressAndHoldReleased_Event), ChannelNo, SwitchState);
			}
			else
			{
			    Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>> Output SoloPressAndHoldPressed_Event Channel [{0}] Solo = 1", ChannelNo));
                OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloPressAndHoldPressed_Event)(
					OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloPressAndHoldPressed_Event), ChannelNo, SwitchState);
			}
		}

		#  endregion

		#region Output Solo

        /// <summary>
        /// Handles a latching output solo press. Input and VCA solos are cleared before the output
        /// press is dispatched, which mirrors the input and VCA press handlers clearing output
        /// solos.
        /// </summary>
        public void AudioOutputProcessSoloPressed(uint ChannelNo, int SwitchState)
        {
            TestOutputChannel(ChannelNo);

            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioOutputProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            // The input clear runs only when InputSoloCount is nonzero.
            if (InputSoloCount != 0)
            {
                Logger.Write(string.Format("Clear current Input Solos"));

                // Unlike the output clear in the input handler, which passes channel 0, this clear
                // passes the pressed output channel and its switch state on to the input machine.
                InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(
                    InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), ChannelNo, (int)SwitchState);
            }

            // The two clears are checked independently. With both input and VCA solos active, the
            // input clear runs first and then the VCA clear.
            if (VcaSoloCount != 0)
            {
                VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(
                    VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), ChannelNo, (int)SwitchState);
            }

            // The output press is dispatched only after both possible clears have run.
            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloPressed_Event)(
                OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloPressed_Event), ChannelNo, (int)SwitchState);
        }

		/// <summary>
		/// Releases only the output machine. No input or VCA state is touched.
		/// </summary>
		public void AudioOutputProcessSoloReleased(uint ChannelNo, int SwitchState)
		{
			TestOutputChannel(ChannelNo);

            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioOutputProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloReleased_Event)(
				OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), ChannelNo, (int)SwitchState);
		}

		#  endregion

        /// <summary>
        /// Handles a VCA press-and-hold switch. It splits on SwitchState as the output version
        /// does: 0 sends SoloPressAndHoldReleased_Event and any other value sends
        /// SoloPressAndHoldPressed_Event.
        /// </summary>
        public void AudioVcaProcessSoloPressAndHold(uint ChannelNo, int SwitchState)
        {
            // VCA channel numbers are checked with TestInputChannel, the same check used for input
            // channels, not TestOutputChannel.
            TestInputChannel(ChannelNo);

            if (SwitchState == 0)
            {
                Logger.Write(string.Format("<<<<<<<<<<<<<<<<<<<<<ChannelVcaPressAndHoldReleased_Event Channel [{0}] Solo = 0", ChannelNo));
                VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloPressAndHoldReleased_Event)(
					VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloPressAndHoldReleased_Event), ChannelNo, SwitchState);
            }
			else
            {
                Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>VcaSoloPressAndHoldPressed_Event Channel [{0}] Solo = 1", ChannelNo));
                VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloPressAndHoldPressed_Event)(
					VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloPressAndHoldPressed_Event), ChannelNo, SwitchState);
			}
        }

		/// <summary>
		/// Handles a latching VCA press in three steps. Output solos are cleared as for an input
		/// press, input solos are cleared only when no VCA solo is active yet, and then
		/// SoloPressed_Event is sent to the VCA machine.
		/// </summary>
		public void AudioVcaProcessSoloPressed(uint ChannelNo, int SwitchState)
		{
            TestInputChannel(ChannelNo);

            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioVcaProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            // This is the same output handling as in AudioInputProcessSoloPressed, except that the
            // non-priority clear passes the pressed channel and switch state instead of channel 0.
            if (OutputSoloCount != 0)
            {
                //IF we are in Priority Mode Hold Down the outputs and drop in the inputs
                //else we just want to clear the Outputs.
                if (!PriorityMode)
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(
                        OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), ChannelNo, (int)SwitchState);
                else
                {
                    // Saving comes before the clear, as in the input press handler.
                    SaveOutputSolos();
                    OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(
                        OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);
                }
            }

            // Input solos are cleared only when VcaSoloCount is 0. For example, a first VCA press
            // with VcaSoloCount 0 clears the inputs, while a second VCA press with VcaSoloCount 1
            // leaves any input solos alone.
            if (VcaSoloCount == 0)
            {
                Logger.Write(string.Format("Clear current Input Solos"));

                InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(
                    InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), ChannelNo, (int)SwitchState);
            }

            // SwitchState is already an int, so it is passed on without the cast the other
            // handlers use.
            VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloPressed_Event)(
				VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloPressed_Event), ChannelNo, SwitchState);
		}

		/// <summary>
		/// Sends the VCA machine SoloReleased_Event. The range check is TestInputChannel, like the
		/// other VCA handlers.
		/// </summary>
		public void AudioVcaProcessSoloReleased(uint ChannelNo, int SwitchState)
		{
			TestInputChannel(ChannelNo);

            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AudioVcaProcessSoloPressed Channel [{0}] Solo = 0", ChannelNo));

            VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloReleased_Event)(
				VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloReleased_Event), ChannelNo, SwitchState);
	}

		/// <summary>
		/// Clears every kind of solo without looking at the counters, unlike the per-press
		/// handlers, which check a count before each cross-clear.
		/// </summary>
		public void MasterSoloClear(StateVariableIDs.AudioDeviceIDs SvID)
		{
		    Logger.Write(string.Format("MasterSoloClear"));

			BaseObject baseObject;
			ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out baseObject);
			MonitorCtl monCtl = (MonitorCtl)baseObject;

			// Zeroes every one of the MaxOutputChannels entries in SavedOutputSolos, so output
			// solos saved by a priority-mode input or VCA press do not survive a master clear.
			for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
			{
				SavedOutputSolos[i] = 0;
			}

			// Each machine gets SoloCleared_Event with channel 0 and switch state 1, in the order
			// input, output, VCA.
			InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(
				InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);

			OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(
				OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), 0, 1);

			VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(
				VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);

			// testSoloCounters runs after all three clears, so it sees the counters as the clears
			// left them.
			testSoloCounters ();

			// Both surface monitor-mode objects are cleared last, after the state machines.
			LeftSurface_MonitorModeObj.SoloClear();
			RightSurface_MonitorModeObj.SoloClear();
		}

		/// <summary>
		/// Fills InputSoloSM, a 6 by 6 table in which each row, named by its trailing comment,
		/// stands for one state. Each entry pairs a target state with a handler delegate.
		/// </summary>
		private void InitInputStateMachine()
		{
			// Each handler is wrapped once as an InputStateFunctionHandler, and many table entries
			// share the same delegate instance.
			var NoFunction = new InputStateFunctionHandler(InputSoloNoFunction);
			var AddSoloFunction = new InputStateFunctionHandler(InputSoloAddSoloFunction);
			var ClearAllSoloFunction = new InputStateFunctionHandler(InputSoloClearAllSolo);
			var ClearLatchAllSolo = new InputStateFunctionHandler(InputSoloClearLatchAllSolo);
			var AddPressAndHoldSoloFunction = new InputStateFunctionHandler(InputSoloAddPressAndHoldSoloFunction);
			var releasedPressAndHoldSoloFunction = new InputStateFunctionHandler(InputSoloreleasedPressAndHoldSoloFunction);
			var JoinTheDotsSoloFunction = new InputStateFunctionHandler(InputSoloJoinTheDotsSolo);

			// In every row, the last entry goes to No_Active_Solos_State with
			// ClearAllSoloFunction, and the first and third entries keep the row's own state with
			// NoFunction. Following the second entry, repeated adds move from
			// No_Active_Solos_State to OneChannelInSolo_State to TwoOrMoreAdded_State, which then
			// stays put, with AddSoloFunction run at each step. The fourth entry takes an empty
			// machine to OnePressedAndHeld_State with AddPressAndHoldSoloFunction, and takes
			// OneHeldMoreAdded_State to TwoPressedAndHeld_State with JoinTheDotsSoloFunction. The
			// fifth entry takes OnePressedAndHeld_State back to empty with
			// releasedPressAndHoldSoloFunction, and takes TwoPressedAndHeld_State to
			// OnePressedAndHeld_State with NoFunction.
			InputSoloSM = new InputSoloStateMachine[,]
			{
				{	new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State,		AddSoloFunction),	new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State,		AddPressAndHoldSoloFunction),	new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,		NoFunction),						new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,	ClearAllSoloFunction)	},	// InputSoloStates.No_Active_Solos_State
				{	new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State,			AddSoloFunction),	new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State,		ClearLatchAllSolo),				new InputSoloStateMachine(InputSoloStates.OneChannelInSolo_State,		NoFunction),						new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,	ClearAllSoloFunction)	},	// InputSoloStates.OneChannelInSolo_State
				{	new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State,		AddSoloFunction),	new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State,		NoFunction),					new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,		releasedPressAndHoldSoloFunction),	new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,	ClearAllSoloFunction)	},	// InputSoloStates.OnePressedAndHeld_State
				{	new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State,		NoFunction),		new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State,		NoFunction),					new InputSoloStateMachine(InputSoloStates.OnePressedAndHeld_State,		NoFunction),						new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,	ClearAllSoloFunction)	},	// InputSoloStates.TwoPressedAndHeld_State
				{	new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State,		AddSoloFunction),	new InputSoloStateMachine(InputSoloStates.OneHeldMoreAdded_State,		NoFunction),	new InputSoloStateMachine(InputSoloStates.TwoPressedAndHeld_State,		JoinTheDotsSoloFunction),		new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction),				new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,	ClearAllSoloFunction)	},	// InputSoloStates.OneHeldMoreAdded_State
				{	new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State,			NoFunction),	new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State,			AddSoloFunction),	new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State,			NoFunction),	new InputSoloStateMachine(InputSoloStates.TwoOrMoreAdded_State,			NoFunction),					new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction),				new InputSoloStateMachine(InputSoloStates.No_Active_Solos_State,	ClearAllSoloFunction)	},	// InputSoloStates.TwoOrMoreAdded_State
			};
		}

		/// <summary>
		/// Fills OutputSoloSM with the same 6 by 6 shape as InputSoloSM, using
		/// OutputStateFunctionHandler delegates over the output handlers.
		/// </summary>
		private void InitOutputStateMachine()
		{
			var NoFunction = new OutputStateFunctionHandler(OutputSoloNoFunction);
			var AddSoloFunction = new OutputStateFunctionHandler(OutputSoloAddSoloFunction);
			var ClearAllSoloFunction = new OutputStateFunctionHandler(OutputSoloClearAllSolo);
			var ClearLatchAllSolo = new OutputStateFunctionHandler(OutputSoloClearLatchAllSolo);
			var AddPressAndHoldSoloFunction = new OutputStateFunctionHandler(OutputSoloAddPressAndHoldSoloFunction);
			var releasedPressAndHoldSoloFunction = new OutputStateFunctionHandler(OutputSoloreleasedPressAndHoldSoloFunction);
			var JoinTheDotsSoloFunction = new OutputStateFunctionHandler(OutputSoloJoinTheDotsSolo);

			// Each entry has the same target state and the same kind of handler as the input table
			// entry in the same position. The two machines therefore follow identical transitions
			// and differ only in which handler methods run, so a change to one table's transitions
			// leaves the two out of step unless it is copied to the other.
			OutputSoloSM = new OutputSoloStateMachine[,]
			{
				{	new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State,		AddSoloFunction),	new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State,	AddPressAndHoldSoloFunction),	new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		NoFunction),						new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction)	},	// OutputSoloStates.No_Active_Solos_State
				{	new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State,		AddSoloFunction),	new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State,	ClearLatchAllSolo),				new OutputSoloStateMachine(OutputSoloStates.OneChannelInSolo_State,		NoFunction),						new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction)	},	// OutputSoloStates.OneChannelInSolo_State
				{	new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State,	NoFunction),	new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State,		AddSoloFunction),	new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State,	NoFunction),	new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State,	NoFunction),					new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		releasedPressAndHoldSoloFunction),	new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction)	},	// OutputSoloStates.OnePressedAndHeld_State
				{	new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State,	NoFunction),	new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State,	NoFunction),		new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State,	NoFunction),	new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State,	NoFunction),					new OutputSoloStateMachine(OutputSoloStates.OnePressedAndHeld_State,	NoFunction),						new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction)	},	// OutputSoloStates.TwoPressedAndHeld_State
				{	new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State,		AddSoloFunction),	new OutputSoloStateMachine(OutputSoloStates.OneHeldMoreAdded_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.TwoPressedAndHeld_State,	JoinTheDotsSoloFunction),		new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction),				new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction)	},	// OutputSoloStates.OneHeldMoreAdded_State
				{	new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State,		AddSoloFunction),	new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State,		NoFunction),	new OutputSoloStateMachine(OutputSoloStates.TwoOrMoreAdded_State,		NoFunction),					new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction),				new OutputSoloStateMachine(OutputSoloStates.No_Active_Solos_State,		ClearAllSoloFunction)	},	// OutputSoloStates.TwoOrMoreAdded_State
			};
		}
		#endregion
	}
}
