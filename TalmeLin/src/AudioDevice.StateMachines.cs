using System;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Microsoft.Win32;
using CDC_Globals;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{

    public partial class AudioDevice : DeviceManager
    {

        #region ants
        private void ProcessRightVcaPopoutGroupSv_function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Console.WriteLine("ProcessRightVcaPopoutGroupSv_function {0}",RightVcaPopoutGroupSv.Data);
            // Any value other than 0xff enables locking. Only the unlock path also clears the
            // device's own option.
            if (RightVcaPopoutGroupSv.Data == 0xff)             //unlock
            {
                foreach (var obj in UserOptionControllerObj)
                {
                    obj.FastVcaRight_UserOptionSv.Data = (byte)0;
                }
                this.FastVcaRightUserOptionSV.Data = (byte)0;
            }
            else        //enable locking
            {
                foreach (var obj in UserOptionControllerObj)
                {
                    obj.FastVcaRight_UserOptionSv.Data = (byte)1;
                }
            }
            // Subscribers are notified only after every controller holds its new value, so none
            // sees a partly updated set. The group variable itself is notified last.
            foreach (var obj in UserOptionControllerObj  )
            {
                obj.FastVcaRight_UserOptionSv.NotifySubscriber();
            }
            RightVcaPopoutGroupSv.NotifySubscriber();
        }
        public bool TestForVcasp(UInt16 VcaNumber)
        {
            bool ActiveVca = false;
   
            // A VCA counts as active once getVcaCount reports at least one.
            if (VcaCotrollerObj.getVcaCount(VcaNumber) > 0)
            {
                ActiveVca = true;
            }
            return ActiveVca;
        }
        public bool TestForAnyVca()
        {
            return VcaCotrollerObj.getAnyVcaCount();
        }
        public void RackControlCustomNames_Functions(StateVariableIDs.AudioDeviceIDs SvID)
       {
           StateVars SV ;
           // If SvID is missing from SvMap, SV stays null and the Data read below throws
           // NullReferenceException.
           SvMap.TryGetValue(SvID, out SV);
           StateVarsString SvCustomNames = (StateVarsString)SV;
           Console.WriteLine("RackControlCustomNames_Functions {0}", SvCustomNames.Data);
           // Contains is an ordinal, case-sensitive substring test, and both checks always run, so
           // one string naming both racks matches both.
           if ( SvCustomNames.Data .Contains("clearrack1") )
           {

           }
           if (SvCustomNames.Data.Contains("clearrack2"))
           {

           }
       }
        private void ProcessWarmStart_function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Console.WriteLine("ProcessWarmStart_function");
            StateVars SV;
            // If SvID is missing from SvMap, Sv is null. It is only read when the key exists,
            // inside the try, so the NullReferenceException is logged rather than thrown.
            SvMap.TryGetValue(SvID, out SV);
            StateVarsSwitch Sv = (StateVarsSwitch)SV;

            try
            {
                RegistryKey Key;
                // Opened writable so the mode can be stored. A null result means the key does not
                // exist yet.
                Key = Registry.CurrentUser.OpenSubKey(CDC_Strings.STR_CDC_InfoKey, true);
                if (Key != null)
                {
                    // Zero selects cold start; any non-zero switch value selects warm start.
                    if (Sv.Data == 0)
                    {
                        // The driver flag is set before the registry write. If SetValue throws,
                        // the running mode has changed but the stored mode has not.
                        AudioDriver.ConsoleWarmStart = Switch_OFF;
                        Key.SetValue(CDC_Strings.STR_CDC_ConsoleStartMode, CDC_Strings.STR_CDC_ColdStartFlag);
                        Logger.Write("Console Set Into Cold Start Mode", "General");
                    }
                    else
                    {
                        AudioDriver.ConsoleWarmStart = Switch_ON;
                        Key.SetValue(CDC_Strings.STR_CDC_ConsoleStartMode, CDC_Strings.STR_CDC_WarmStartFlag);
                        Logger.Write("Console Set Into Warm Start Mode", "General");
                    }
                }
                else
                {
                    // With no key present, the console is forced to cold start whatever the switch
                    // says, and the key is created holding the cold flag.
                    AudioDriver.ConsoleWarmStart = Switch_OFF;
                    Logger.Write("CDC8 ColdStart", "General");
                    Key = Registry.CurrentUser.CreateSubKey(CDC_Strings.STR_CDC_InfoKey);
                    Key.SetValue(CDC_Strings.STR_CDC_ConsoleStartMode, CDC_Strings.STR_CDC_ColdStartFlag);
                    Key.Close();
                }
            }//End Of Try
            catch (Exception e)
            {
                Logger.Write(e, "General");
            }
        }

        #endregion

        #region Input Select Solis 

        /// <summary>
        /// Static, so one saved solo mode is shared by all AudioDevice instances. Both saved modes
        /// start as InPlace.
        /// </summary>
        static BaseObject.SoloModes SavedInputSoloMode = BaseObject.SoloModes.InPlace;
        static BaseObject.SoloModes SavedVcaSoloMode = BaseObject.SoloModes.InPlace;

        /// <summary>
        /// The action delegate types take the target state, the channel number and the switch
        /// state, and must match the ActionFunction stored in each table entry.
        /// </summary>
        public delegate void InputSelectStateFunctionHandler(InputSelectStates nextState,  UInt32 ChannelNo, Int32 SwitchState);

        public delegate void InputStateFunctionHandler(InputSoloStates nextState, UInt32 ChannelNo, Int32 SwitchState);

        public delegate void OutputSelectStateFunctionHandler(OutputSelectStates nextState, UInt32 ChannelNo, Int32 SwitchState);

        public delegate void OutputStateFunctionHandler(OutputSoloStates nextState, UInt32 ChannelNo, Int32 SwitchState);

        public delegate void VcaStateFunctionHandler(VcaSoloStates nextState, UInt32 ChannelNo, Int32 SwitchState);

        /// <summary>
        /// The states for the Set Acc / Latch SM
        /// </summary>
        public enum InputSelectStates : ushort
        {
            /// <summary>
            /// These values index the first dimension of InputSelectSM, so inserting or reordering
            /// states changes which table row each state uses.
            /// </summary>
            No_Active_Selects_State = 0,            //No Soloes Selected
            OneChannelInSelect_State,              //One channel In Solo
            OnePressedAndHeld_State,
            TwoPressedAndHeld_State,
            OneHeldMoreAdded_State,
            TwoOrMoreAdded_State
        }

        /// <summary>
        /// The Input Select  SM
        /// </summary>
        public enum InputSelectEvents : ushort
        {
            /// <summary>
            /// Dummy_Event holds value 0, so the first table column belongs to it and real button
            /// events start at 1.
            /// </summary>
            Dummy_Event = 0,
            SelectPressed_Event,
            SelectReleased_Event,
            SelectPressAndHoldPressed_Event,
            SelectPressAndHoldReleased_Event,
            SelectCleared_Event
        }

        /// <summary>
        /// Record structure to hold transition state and action fucntion for each state
        /// X transitions.
        /// </summary>
        public class InputSelectStateMachine
        {
            #region statics for transition arrays

            /// <summary>
            /// Current state of the Solo SM
            /// </summary>
            public static InputSelectStates CurrentState;

            /// <summary>
            /// Last event to move the Solo SM
            /// </summary>
            public static InputSelectEvents LastEvent;
            #endregion
            
            /// <summary>
            /// Transition function handler for this state
            /// </summary>
            public InputSelectStateFunctionHandler ActionFunction;

            /// <summary>
            /// Next state after function has completed transition
            /// </summary>
            public InputSelectStates NextState;

            /// <summary>
            /// Create a state Machine object
            /// </summary>
            /// <param name="State">then state post a successfu transition</param>
            /// <param name="function">the action function</param>

            public InputSelectStateMachine(InputSelectStates State, InputSelectStateFunctionHandler function)
            {
                ActionFunction = function;
                NextState = State;
            }

            /// <summary>
            /// Return a pointer to the function that will process the event.
            /// </summary>
            /// <param name="ev">Event to be processed</param>
            /// <returns></returns>
            public static InputSelectStateFunctionHandler getFunctionForEvent(InputSelectEvents ev)
            {
                InputSelectStates State;

                // CurrentState and LastEvent are static, so every AudioDevice shares this one
                // select machine, which starts in state 0, No_Active_Selects_State. The table is
                // indexed [state, event] by the enum values cast to UInt16, so both enums must
                // stay numbered from 0 without gaps and within the table's two dimensions.
                State = InputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                // Only LastEvent is recorded here. CurrentState does not move until
                // MoveToNextState, so the returned action runs while the machine still reports the
                // old state.
                LastEvent = ev;
                return new InputSelectStateFunctionHandler(InputSelectSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction);
            }

            /// <summary>
            /// Return the state that the event will move the object into
            /// </summary>
            /// <param name="ev">Event</param>
            /// <returns>State Option</returns>
            public static InputSelectStates getNextState(InputSelectEvents ev)
            {
                InputSelectStates State;

                // This only looks ahead: neither CurrentState nor LastEvent changes, so it can be
                // called before deciding whether to fire the event.
                State = InputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                return State;
            }

            /// <summary>
            /// Move the SM into the current state - after a succssful transition has completed.
            /// </summary>
            public static void MoveToNextState()
            {
                // This reads LastEvent, so it must follow the getFunctionForEvent call for the
                // same event with CurrentState unchanged in between. Calling it twice looks up
                // [new state, LastEvent] and moves a second time.
                CurrentState = InputSelectSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
        }

        /// <summary>
        /// Output Select SM
        /// </summary>
        public class OutputSelectStateMachine
        {
            #region statics for transition arrays
            /// <summary>
            /// Current state of the Solo SM
            /// </summary>
            public static OutputSelectStates CurrentState;
            /// <summary>
            /// Last event to move the Solo SM
            /// </summary>
            public static OutputSelectEvents LastEvent;
            #endregion
            /// <summary>
            /// Transition function handler for this state
            /// </summary>
            public OutputSelectStateFunctionHandler ActionFunction;
            /// <summary>
            /// Next state after function has completed transition
            /// </summary>
            public OutputSelectStates NextState;
            /// <summary>
            /// Create a state Machine object
            /// </summary>
            /// <param name="State">then state post a successfu transition</param>
            /// <param name="function">the action function</param>

            public OutputSelectStateMachine(OutputSelectStates State, OutputSelectStateFunctionHandler function)
            {
                ActionFunction = function;
                NextState = State;
            }
            /// <summary>
            /// Return a pointer to the function that will process the event.
            /// </summary>
            /// <param name="ev">Event to be processed</param>
            /// <returns></returns>

            public static OutputSelectStateFunctionHandler getFunctionForEvent(OutputSelectEvents ev)
            {
                OutputSelectStates State;

                // Same protocol as the input select machine: static state shared by all instances,
                // LastEvent recorded here, and CurrentState moved only by MoveToNextState.
                State = OutputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                LastEvent = ev;
                return new OutputSelectStateFunctionHandler(OutputSelectSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction);
            }
            /// <summary>
            /// Return the state that the event will move the object into
            /// </summary>
            /// <param name="ev">Event</param>
            /// <returns>State Option</returns>

            public static OutputSelectStates getNextState(OutputSelectEvents ev)
            {
                OutputSelectStates State;

                State = OutputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                return State;
            }
            /// <summary>
            /// Move the SM into the current state - after a succssful transition has completed.
            /// </summary>
            public static void MoveToNextState()
            {
                // Must follow getFunctionForEvent for the same event; a second call moves again
                // from the new state.
                CurrentState = OutputSelectSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
        }
        /// <summary>
        /// List of all the states for the output select sm
        /// </summary>
        public enum OutputSelectStates : ushort
        {
            /// <summary>
            /// These values index the first dimension of OutputSelectSM and must stay in step with
            /// that table's rows.
            /// </summary>
            No_Active_Selects_State = 0,            //No Soloes Selected
            OneChannelInSelect_State,              //One channel In Solo
            OnePressedAndHeld_State,
            TwoPressedAndHeld_State,
            OneHeldMoreAdded_State,
            TwoOrMoreAdded_State
        }

        /// <summary>
        /// List pf all the events for the  Output solo input
        /// </summary>
        public enum OutputSelectEvents : ushort
        {
            /// <summary>
            /// Dummy_Event takes column 0, so real output select events start at 1.
            /// </summary>
            Dummy_Event = 0,
            SelectPressed_Event,
            SelectReleased_Event,
            SelectPressAndHoldPressed_Event,
            SelectPressAndHoldReleased_Event,
            SelectCleared_Event
        }
        #endregion

        #region Dsp Input Solos
        /// <summary>
        /// List of all the states for the Dsp  input solo sm
        /// </summary>
        public enum InputSoloStates : ushort
        {
            /// <summary>
            /// These values index the first dimension of InputSoloSM and must stay in step with
            /// that table's rows.
            /// </summary>
            No_Active_Solos_State = 0,            //No Soloes Selected
            OneChannelInSolo_State,              //One channel In Solo
            OnePressedAndHeld_State,
            TwoPressedAndHeld_State,
            OneHeldMoreAdded_State,
            TwoOrMoreAdded_State
        }
    
        /// <summary>
        /// List pf all the events for the  Dsp solo input
        /// </summary>
        public enum InputSoloEvents : ushort
        {
            Dummy_Event = 0,
            SoloPressed_Event,
            SoloReleased_Event,
            SoloPressAndHoldPressed_Event,
            SoloPressAndHoldReleased_Event,
            SoloCleared_Event
        }

        /// <summary>
        /// SM to handle solo events for coupled outputs is similar to the SM for eq selects
        /// </summary>
        public class InputSoloStateMachine
        {
            #region statics for transition arrays
            /// <summary>
            /// Current state of the Solo SM
            /// </summary>
            public static InputSoloStates CurrentState;
            /// <summary>
            /// Last event to move the Solo SM
            /// </summary>
            public static InputSoloEvents LastEvent;
            #endregion

            /// <summary>
            /// Transition function handler for this state
            /// </summary>
            public InputStateFunctionHandler ActionFunction;

            /// <summary>
            /// Next state after function has completed transition
            /// </summary>
            public InputSoloStates NextState;

            /// <summary>
            /// Create a state Machine object
            /// </summary>
            /// <param name="State">then state post a successfu transition</param>
            /// <param name="function">the action function</param>

            public InputSoloStateMachine(InputSoloStates State, InputStateFunctionHandler function)
            {
                ActionFunction = function;
                NextState = State;
            }

            /// <summary>
            /// Return a pointer to the function that will process the event.
            /// </summary>
            /// <param name="ev">Event to be processed</param>
            /// <returns></returns>
            public static InputStateFunctionHandler getFunctionForEvent(InputSoloEvents ev)
            {
                InputSoloStates State;

                // Same protocol as the select machines: the [state, event] lookup uses the enum
                // values as indices, and CurrentState moves only in MoveToNextState.
                State = InputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                LastEvent = ev;
                return new InputStateFunctionHandler(InputSoloSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction);
            }

            /// <summary>
            /// Return the state that the event will move the object into
            /// </summary>
            /// <param name="ev">Event</param>
            /// <returns>State Option</returns>
            public static InputSoloStates getNextState(InputSoloEvents ev)
            {
                InputSoloStates State;

                State = InputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                return State;
            }

            /// <summary>
            /// Move the SM into the current state - after a succssful transition has completed.
            /// </summary>
            public static void MoveToNextState()
            {
                // Must follow getFunctionForEvent for the same event; a second call moves again
                // from the new state.
                CurrentState = InputSoloSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
        }
        #endregion

        #region Output Input Solos

        /// <summary>
        /// List of all the states for the Dsp  output solo sm
        /// </summary>
        public enum OutputSoloStates : ushort
        {
            /// <summary>
            /// These values index the first dimension of OutputSoloSM and must stay in step with
            /// that table's rows.
            /// </summary>
            No_Active_Solos_State = 0,            //No Soloes Selected
            OneChannelInSolo_State,              //One channel In Solo
            OnePressedAndHeld_State,
            TwoPressedAndHeld_State,
            OneHeldMoreAdded_State,
            TwoOrMoreAdded_State
        }

        /// <summary>
        /// List pf all the events for the  Dsp solo input
        /// </summary>
        public enum OutputSoloEvents : ushort
        {
            Dummy_Event = 0,
            SoloPressed_Event,
            SoloReleased_Event,
            SoloPressAndHoldPressed_Event,
            SoloPressAndHoldReleased_Event,
            SoloCleared_Event
        }

        /// <summary>
        /// SM to handle solo events for coupled outputs is similar to the SM for eq selects
        /// </summary>
        public class OutputSoloStateMachine
        {
            #region statics for transition arrays
            /// <summary>
            /// Current state of the Solo SM
            /// </summary>
            public static OutputSoloStates CurrentState;
            /// <summary>
            /// Last event to move the Solo SM
            /// </summary>
            public static OutputSoloEvents LastEvent;
            #endregion

            /// <summary>
            /// Transition function handler for this state
            /// </summary>
            public OutputStateFunctionHandler ActionFunction;

            /// <summary>
            /// Next state after function has completed transition
            /// </summary>
            public OutputSoloStates NextState;

            /// <summary>
            /// Create a state Machine object
            /// </summary>
            /// <param name="State">then state post a successfu transition</param>
            /// <param name="function">the action function</param>

            public OutputSoloStateMachine(OutputSoloStates State, OutputStateFunctionHandler function)
            {
                ActionFunction = function;
                NextState = State;
            }

            /// <summary>
            /// Return a pointer to the function that will process the event.
            /// </summary>
            /// <param name="ev">Event to be processed</param>
            /// <returns></returns>
            public static OutputStateFunctionHandler getFunctionForEvent(OutputSoloEvents ev)
            {
                OutputSoloStates State;

                // Same protocol as the other machines: static state shared by all instances,
                // LastEvent recorded here, and CurrentState moved only by MoveToNextState.
                State = OutputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                LastEvent = ev;
                return new OutputStateFunctionHandler(OutputSoloSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction);
            }

            /// <summary>
            /// Return the state that the event will move the object into
            /// </summary>
            /// <param name="ev">Event</param>
            /// <returns>State Option</returns>
            public static OutputSoloStates getNextState(OutputSoloEvents ev)
            {
                OutputSoloStates State;

                State = OutputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                return State;
            }

            /// <summary>
            /// Move the SM into the current state - after a succssful transition has completed.
            /// </summary>
            public static void MoveToNextState()
            {
                // Must follow getFunctionForEvent for the same event; a second call moves again
                // from the new state.
                CurrentState = OutputSoloSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
        }

        #endregion

        #region Main and Monitor Output Levels

        /// <summary>
        /// Main and monitor members share the values 0 to 2. They cannot both be case labels in one
        /// switch, and turning 0, 1 or 2 back into a name may give either member.
        /// </summary>
        enum MonitorIDs : short
        {
            Left_Main = 0,
            Right_Main = 1,
            Centre_Main = 2,
            Left_Main_Monitor = 0,
            Right_Main_Monitor = 1,
            Wedge_Main_Monitor = 2,
            Left_Phones_Monitor = 3,
            Right_Phones_Monitor = 4
        }
        #endregion


        #region Vca  Solos
        /// <summary>
        /// List of all the states for the Dsp  output solo sm
        /// </summary>
        public enum VcaSoloStates : ushort
        {
            /// <summary>
            /// These values index the first dimension of VcaSoloSM and must stay in step with that
            /// table's rows.
            /// </summary>
            No_Active_Solos_State = 0,            //No Soloes Selected
            OneChannelInSolo_State,              //One channel In Solo
            OnePressedAndHeld_State,
            TwoPressedAndHeld_State,
            OneHeldMoreAdded_State,
            TwoOrMoreAdded_State
        }
        /// <summary>
        /// List pf all the events for the  Dsp solo input
        /// </summary>
        public enum VcaSoloEvents : ushort
        {
            Dummy_Event = 0,
            SoloPressed_Event,
            SoloReleased_Event,
            SoloPressAndHoldPressed_Event,
            SoloPressAndHoldReleased_Event,
            SoloCleared_Event
        }

        /// <summary>
        /// SM to handle solo events for coupled outputs is similar to the SM for eq selects
        /// </summary>
        public class VcaSoloStateMachine
        {
            #region statics for transition arrays
            /// <summary>
            /// Current state of the Solo SM
            /// </summary>
            public static VcaSoloStates CurrentState;
            /// <summary>
            /// Last event to move the Solo SM
            /// </summary>
            public static VcaSoloEvents LastEvent;
            #endregion

            /// <summary>
            /// Transition function handler for this state
            /// </summary>
            public VcaStateFunctionHandler ActionFunction;

            /// <summary>
            /// Next state after function has completed transition
            /// </summary>
            public VcaSoloStates NextState;

            /// <summary>
            /// Create a state Machine object
            /// </summary>
            /// <param name="State">then state post a successfu transition</param>
            /// <param name="function">the action function</param>

            public VcaSoloStateMachine(VcaSoloStates State, VcaStateFunctionHandler function)
            {
                ActionFunction = function;
                NextState = State;
            }

            /// <summary>
            /// Return a pointer to the function that will process the event.
            /// </summary>
            /// <param name="ev">Event to be processed</param>
            /// <returns></returns>
            public static VcaStateFunctionHandler getFunctionForEvent(VcaSoloEvents ev)
            {
                VcaSoloStates State;

                // Same protocol as the other machines: static state shared by all instances,
                // LastEvent recorded here, and CurrentState moved only by MoveToNextState.
                State = VcaSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                LastEvent = ev;
                return new VcaStateFunctionHandler(VcaSoloSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction);
            }

            /// <summary>
            /// Return the state that the event will move the object into
            /// </summary>
            /// <param name="ev">Event</param>
            /// <returns>State Option</returns>
            public static VcaSoloStates getNextState(VcaSoloEvents ev)
            {
                VcaSoloStates State;

                State = VcaSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
                return State;
            }

            /// <summary>
            /// Move the SM into the current state - after a succssful transition has completed.
            /// </summary>
            public static void MoveToNextState()
            {
                // Must follow getFunctionForEvent for the same event; a second call moves again
                // from the new state.
                CurrentState = VcaSoloSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
        }

        private class MyException : Exception
        {
            public MyException()
            {
            }
        }

        #endregion

        /// <summary>
        /// Static, so this flag is shared by every AudioDevice in the process.
        /// </summary>
        public static bool RunningFlag = false;
        static int counter = 0;

        /// <summary>
        /// A Queue hands drivers back in the order they were added.
        /// </summary>
        public static Queue<DspDriver> AudioDriverList = new Queue<DspDriver>();

        /// <summary>
        /// Static flags shared by every AudioDevice in the process.
        /// </summary>
        static bool MsgFromAutomation = false;
        static bool DontSend = false;

        public static string CurrentProjectLocnameKey = "";

        public static bool TX_IO_Racks = false;
        public static bool IO_Rack_Upgrade = false;
      }
}
