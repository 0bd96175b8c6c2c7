/*
 * Five push-button state machines for the audio device (input select, output select, input solo,
 * output solo and VCA solo), each made of a state enum, an event enum, an action delegate and a
 * class that reads a two-dimensional table indexed by current state and event. For each event a
 * caller first calls getFunctionForEvent, which records the event and returns the cell's action,
 * then runs the action, passing getNextState's result as nextState, then calls MoveToNextState to
 * commit the transition. The same partial class also serves TFTP read requests from
 * ServerDirectory, where a finished transfer can raise the IO_Rack_Upgrade flag. It also has
 * handlers that react to state variable changes: VCA popout groups, custom rack names, and storing
 * the warm or cold start mode in the registry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

using Galritra;
using Galritra.Data;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Galritra.Configuration;
using Galritra.UtilityClasses;

using System.Xml.Serialization;
using System.Net;
using System.IO;
using Microsoft.Win32;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using SharedResources;

using Tftp.Net;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// These are static, so every AudioDevice instance shares one saved input and one saved VCA
        /// solo mode, both starting at BOTH_ALLOWED until something assigns them.
        /// </summary>
        private static BaseObject.SoloModes SavedInputSoloMode = BaseObject.SoloModes.BOTH_ALLOWED;
        private static BaseObject.SoloModes SavedVcaSoloMode = BaseObject.SoloModes.BOTH_ALLOWED;
        public static bool RunningFlag = false;
        static int counter = 0;
        /// <summary>
        /// One queue for the whole process, not one per device; a Queue hands drivers back in the
        /// order they were enqueued.
        /// </summary>
        public static Queue<DspDriver> AudioDriverList = new Queue<DspDriver>();
        private static bool MsgFromAutomation = false;
        private static bool DontSend = false;
        public static string CurrentProjectLocnameKey = "";
        /// <summary>
        /// When true, transfer_OnFinished treats each completed TFTP transfer as new I/O rack data
        /// and sets IO_Rack_Upgrade.
        /// </summary>
        public static bool TX_IO_Racks = false;
        /// <summary>
        /// Set to true by transfer_OnFinished; once set, it stays true after that handler returns.
        /// </summary>
        public static bool IO_Rack_Upgrade = false;
        /*
         *  STATE MACHINE FOR INPUT SELECTS CONTROL
         */
        public enum InputSelectStates : ushort
        {
            /// <summary>
            /// These explicit values are the row index into InputSelectSM once cast to UInt16, so
            /// renumbering or reordering them changes which table row a state reads.
            /// </summary>
            No_Active_Selects_State = 0,
            OneChannelInSelect_State = 1,
            OnePressedAndHeld_State = 2,
            TwoPressedAndHeld_State = 3,
            OneHeldMoreAdded_State = 4,
            TwoOrMoreAdded_State = 5
        };

        public enum InputSelectEvents : ushort
        {
            /// <summary>
            /// Event values are the column index into the table; Dummy_Event takes column 0, so
            /// real events start at column 1.
            /// </summary>
            Dummy_Event = 0,
            SelectPressed_Event = 1,
            SelectReleased_Event = 2,
            SelectPressAndHoldPressed_Event = 3,
            SelectPressAndHoldReleased_Event = 4,
            SelectCleared_Event = 5
        };

        /// <summary>
        /// The signature every select action in the table must match: the state being entered, the
        /// channel the event came from and the switch position.
        /// </summary>
        public delegate void InputSelectStateFunctionHandler(AudioDevice.InputSelectStates nextState, uint ChannelNo, int SwitchState);

        /// <summary>
        /// Each instance is one cell of the transition table, and the static members drive that
        /// table. CurrentState and LastEvent are static, so only one input select machine exists,
        /// no matter how many cells are built.
        /// </summary>
        public class InputSelectStateMachine
        {
            /// <summary>
            /// Builds one table cell that pairs the state to enter with the action to run when its
            /// (state, event) pair occurs.
            /// </summary>
            public InputSelectStateMachine(AudioDevice.InputSelectStates State, AudioDevice.InputSelectStateFunctionHandler function)
            {
                ActionFunction = function; // store function for action on event
                NextState = State; // store next state
            }

            /// <summary>
            /// Looks up the cell for (CurrentState, ev), stores ev in LastEvent for the later
            /// MoveToNextState call, and returns a new delegate wrapping that cell's action.
            /// CurrentState is left unchanged here.
            /// </summary>
            public static InputSelectStateFunctionHandler getFunctionForEvent(AudioDevice.InputSelectEvents ev)
            {
                InputSelectStates nextstate = InputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState; // get the next state
                LastEvent = ev;
                InputSelectStateFunctionHandler func = new InputSelectStateFunctionHandler(InputSelectSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction); // get the function to run
                return func;
            }

            /// <summary>
            /// Pure lookup with no side effects. Callers can read the target state before the move,
            /// for example to pass it as the action's nextState argument.
            /// </summary>
            public static InputSelectStates getNextState(AudioDevice.InputSelectEvents ev)
            {
                return InputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState;
            }

            /// <summary>
            /// Takes the transition for LastEvent, not for a passed event, so getFunctionForEvent
            /// must be called first for the same event. If it is called twice without a new event,
            /// the state advances twice along the same event column.
            /// </summary>
            public static void MoveToNextState()
            {
                CurrentState = InputSelectSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }

            /// <summary>
            /// Being a static enum field, it starts at value 0, No_Active_Selects_State, before any
            /// event is handled.
            /// </summary>
            public static InputSelectStates CurrentState;
            public static InputSelectEvents LastEvent;
            /// <summary>
            /// Per-cell data, set only by the constructor in the shown code: the action to run and
            /// the state that this cell moves to.
            /// </summary>
            public InputSelectStateFunctionHandler ActionFunction;
            public InputSelectStates NextState;
        }

        /*
         *  STATE MACHINE FOR OUTPUT SELECTS CONTROL
         */
        public enum OutputSelectStates : ushort
        {
            No_Active_Selects_State = 0,
            OneChannelInSelect_State = 1,
            OnePressedAndHeld_State = 2,
            TwoPressedAndHeld_State = 3,
            OneHeldMoreAdded_State = 4,
            TwoOrMoreAdded_State = 5
        };

        public enum OutputSelectEvents : ushort
        {
            Dummy_Event = 0,
            SelectPressed_Event = 1,
            SelectReleased_Event = 2,
            SelectPressAndHoldPressed_Event = 3,
            SelectPressAndHoldReleased_Event = 4,
            SelectCleared_Event = 5
        };

        public delegate void OutputSelectStateFunctionHandler(AudioDevice.OutputSelectStates nextState, uint ChannelNo, int SwitchState);

        /// <summary>
        /// The output select machine uses the same table-driven scheme over OutputSelectSM. It has
        /// its own static CurrentState and LastEvent, so it advances independently of the input
        /// select machine.
        /// </summary>
        public class OutputSelectStateMachine
        {
            public OutputSelectStateMachine(AudioDevice.OutputSelectStates State, AudioDevice.OutputSelectStateFunctionHandler function)
            {
                ActionFunction = function; // store function for action on event
                NextState = State; // store next state
            }

            public static OutputSelectStateFunctionHandler getFunctionForEvent(AudioDevice.OutputSelectEvents ev)
            {
                // The lookup order matters here as well: LastEvent is written now and read later
                // by MoveToNextState.
                OutputSelectStates nextstate = OutputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState; // get the next state
                LastEvent = ev;
                OutputSelectStateFunctionHandler func = new OutputSelectStateFunctionHandler(OutputSelectSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction); // get the function to run
                return func;
            }

            public static OutputSelectStates getNextState(AudioDevice.OutputSelectEvents ev)
            {
                return OutputSelectSM[(UInt16)CurrentState, (UInt16)ev].NextState;
            }

            public static void MoveToNextState()
            {
                CurrentState = OutputSelectSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
            public static OutputSelectStates CurrentState;
            public static OutputSelectEvents LastEvent;
            public OutputSelectStateFunctionHandler ActionFunction;
            public OutputSelectStates NextState;
        }

        /// <summary>
        /// The Process*_function and RackControlCustomNames_Functions methods below all take a
        /// state variable ID and return nothing, so they fit this delegate.
        /// </summary>
        public delegate void CommandHandler(StateVariableIDs.AudioDeviceIDs SvID);

        /*
         *  STATE MACHINE FOR INPUT SOLO CONTROL
         */
        public enum InputSoloStates : ushort
        {
            No_Active_Solos_State = 0,
            OneChannelInSolo_State = 1,
            OnePressedAndHeld_State = 2,
            TwoPressedAndHeld_State = 3,
            OneHeldMoreAdded_State = 4,
            TwoOrMoreAdded_State = 5
        };

        public enum InputSoloEvents : ushort
        {
            Dummy_Event = 0,
            SoloPressed_Event = 1,
            SoloReleased_Event = 2,
            SoloPressAndHoldPressed_Event = 3,
            SoloPressAndHoldReleased_Event = 4,
            SoloCleared_Event = 5
        };

        public delegate void InputStateFunctionHandler(AudioDevice.InputSoloStates nextState, uint ChannelNo, int SwitchState);

        /// <summary>
        /// The input solo machine uses the same scheme over InputSoloSM. It starts in
        /// No_Active_Solos_State, which has value 0, the default of the static field.
        /// </summary>
        public class InputSoloStateMachine
        {
            public InputSoloStateMachine(AudioDevice.InputSoloStates State, AudioDevice.InputStateFunctionHandler function)
            {
                ActionFunction = function; // store function for action on event
                NextState = State; // store next state
            }

            public static InputStateFunctionHandler getFunctionForEvent(AudioDevice.InputSoloEvents ev)
            {
                InputSoloStates nextstate = InputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState; // get the next state
                LastEvent = ev;
                InputStateFunctionHandler func = new InputStateFunctionHandler(InputSoloSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction); // get the function to run
                return func;
            }

            public static InputSoloStates getNextState(AudioDevice.InputSoloEvents ev)
            {
                return InputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
            }

            public static void MoveToNextState()
            {
                CurrentState = InputSoloSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
            public static InputSoloStates CurrentState;
            public static InputSoloEvents LastEvent;
            public InputStateFunctionHandler ActionFunction;
            public InputSoloStates NextState;
        }

        /*
         *  STATE MACHINE FOR OUTPUT SOLO CONTROL
         */
        public enum OutputSoloStates : ushort
        {
            No_Active_Solos_State = 0,
            OneChannelInSolo_State = 1,
            OnePressedAndHeld_State = 2,
            TwoPressedAndHeld_State = 3,
            OneHeldMoreAdded_State = 4,
            TwoOrMoreAdded_State = 5
        };

        public enum OutputSoloEvents : ushort
        {
            Dummy_Event = 0,
            SoloPressed_Event = 1,
            SoloReleased_Event = 2,
            SoloPressAndHoldPressed_Event = 3,
            SoloPressAndHoldReleased_Event = 4,
            SoloCleared_Event = 5
        };

        public delegate void OutputStateFunctionHandler(AudioDevice.OutputSoloStates nextState, uint ChannelNo, int SwitchState);

        /// <summary>
        /// The output solo machine uses the same scheme over OutputSoloSM, with its own static
        /// state, separate from the input solo machine.
        /// </summary>
        public class OutputSoloStateMachine
        {
            public OutputSoloStateMachine(AudioDevice.OutputSoloStates State, AudioDevice.OutputStateFunctionHandler function)
            {
                ActionFunction = function; // store function for action on event
                NextState = State; // store next state
            }

            public static OutputStateFunctionHandler getFunctionForEvent(AudioDevice.OutputSoloEvents ev)
            {
                OutputSoloStates nextstate = OutputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState; // get the next state
                LastEvent = ev;
                OutputStateFunctionHandler func = new OutputStateFunctionHandler(OutputSoloSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction); // get the function to run
                return func;
            }

            public static OutputSoloStates getNextState(AudioDevice.OutputSoloEvents ev)
            {
                return OutputSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
            }

            public static void MoveToNextState()
            {
                CurrentState = OutputSoloSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
            public static OutputSoloStates CurrentState;
            public static OutputSoloEvents LastEvent;
            public OutputStateFunctionHandler ActionFunction;
            public OutputSoloStates NextState;
        }

        /*
         *  STATE MACHINE FOR VCA SOLO CONTROL
         */
        public enum VcaSoloStates : ushort
        {
            No_Active_Solos_State = 0,
            OneChannelInSolo_State = 1,
            OnePressedAndHeld_State = 2,
            TwoPressedAndHeld_State = 3,
            OneHeldMoreAdded_State = 4,
            TwoOrMoreAdded_State = 5
        };

        public enum VcaSoloEvents : ushort
        {
            Dummy_Event = 0,
            SoloPressed_Event = 1,
            SoloReleased_Event = 2,
            SoloPressAndHoldPressed_Event = 3,
            SoloPressAndHoldReleased_Event = 4,
            SoloCleared_Event = 5
        };

        public delegate void VcaStateFunctionHandler(AudioDevice.VcaSoloStates nextState, uint ChannelNo, int SwitchState);

        /// <summary>
        /// The VCA solo machine uses the same scheme over VcaSoloSM. Its handlers receive the VCA
        /// number through the ChannelNo argument in the same way.
        /// </summary>
        public class VcaSoloStateMachine
        {
            public VcaSoloStateMachine(AudioDevice.VcaSoloStates State, AudioDevice.VcaStateFunctionHandler function)
            {
                ActionFunction = function; // store function for action on event
                NextState = State; // store next state
            }

            public static VcaStateFunctionHandler getFunctionForEvent(AudioDevice.VcaSoloEvents ev)
            {
                VcaSoloStates nextstate = VcaSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState; // get the next state
                LastEvent = ev;
                VcaStateFunctionHandler func = new VcaStateFunctionHandler(VcaSoloSM[(UInt16)CurrentState, (UInt16)ev].ActionFunction); // get the function to run
                return func;
            }

            public static VcaSoloStates getNextState(AudioDevice.VcaSoloEvents ev)
            {
                return VcaSoloSM[(UInt16)CurrentState, (UInt16)ev].NextState;
            }

            public static void MoveToNextState()
            {
                CurrentState = VcaSoloSM[(UInt16)CurrentState, (UInt16)LastEvent].NextState;
            }
            public static VcaSoloStates CurrentState;
            public static VcaSoloEvents LastEvent;
            public VcaStateFunctionHandler ActionFunction;
            public VcaSoloStates NextState;
        }

        /// <summary>
        /// Two name sets overlap here: Left_Main and Left_Main_Monitor are both 0, and so on up to
        /// 2. Casting a number back to this enum cannot tell which name was meant. Only the phones
        /// entries have values 3 and 4.
        /// </summary>
        enum MonitorIDs : short
        {
            // Monitors Left to right
            Left_Main = 0,
            Right_Main = 1,
            Centre_Main = 2,

            Left_Main_Monitor = 0,
            Right_Main_Monitor = 1,
            Wedge_Main_Monitor = 2,

            Left_Phones_Monitor = 3,
            Right_Phones_Monitor = 4
        };

        /// <summary>
        /// An exception type with no message or fields; it only lets a catch block tell it apart by
        /// type.
        /// </summary>
        class MyException : Exception
        {
            public MyException()
            {
            }
        }

        /// <summary>
        /// Handles a TFTP read request. It resolves the requested name under ServerDirectory,
        /// refuses names that resolve outside it, refuses missing files, and otherwise streams the
        /// file to the client.
        /// </summary>
        private static void server_OnReadRequest(ITftpTransfer transfer, EndPoint client)
        {
            try
            {
                // If transfer.Filename is an absolute path, Path.Combine returns it unchanged, so
                // the prefix check below decides whether the request is allowed.
                string path = Path.Combine(ServerDirectory, transfer.Filename);

                var file = new FileInfo(path);

                // FileInfo normalises "..". With ServerDirectory "C:\tftp", the request
                // "..\boot.ini" becomes FullName "C:\boot.ini", which fails the case-insensitive
                // prefix test and gets AccessViolation.
                if (!file.FullName.StartsWith(ServerDirectory, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Prevent path traversal
                    CancelTransfer(transfer, TftpErrorPacket.AccessViolation);
                }
                else if (!file.Exists)
                {
                    CancelTransfer(transfer, TftpErrorPacket.FileNotFound);
                }
                else
                {
                    OutputTransferStatus(transfer, "Accepting request from " + client);
                    // The stream is opened read-only with FileShare.Read, so other readers can
                    // open the same file during the transfer, but a writer is refused while it is
                    // open.
                    StartTransfer(transfer, new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read));
                }
            }
            catch (Exception ex)
            {
                // The exception is only written to the console and is not rethrown, so it never
                // reaches the TFTP server's callback.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The handlers are attached before Start, so progress, error and finish events raised once
        /// the transfer begins reach them.
        /// </summary>
        private static void StartTransfer(ITftpTransfer transfer, Stream stream)
        {
            transfer.OnProgress += transfer_OnProgress;
            transfer.OnError += transfer_OnError;
            transfer.OnFinished += transfer_OnFinished;
            transfer.Start(stream);
        }

        /// <summary>
        /// Logs the reason, then sends the TFTP error packet to the client through Cancel.
        /// </summary>
        private static void CancelTransfer(ITftpTransfer transfer, TftpErrorPacket reason)
        {
            OutputTransferStatus(transfer, "Cancelling transfer: " + reason.ErrorMessage);
            transfer.Cancel(reason);
        }

        private static void transfer_OnError(ITftpTransfer transfer, TftpTransferError error)
        {
            OutputTransferStatus(transfer, "Error: " + error);
        }

        /// <summary>
        /// Runs for every completed transfer, not only rack files; the TX_IO_Racks flag alone
        /// decides whether IO_Rack_Upgrade is raised.
        /// </summary>
        private static void transfer_OnFinished(ITftpTransfer transfer)
        {
            OutputTransferStatus(transfer, "Finished");

            if (TX_IO_Racks)
            {
                Console.WriteLine("Trigger New Rack Data");

                IO_Rack_Upgrade = true;
            }

        }

        private static void transfer_OnProgress(ITftpTransfer transfer, TftpTransferProgress progress)
        {
            OutputTransferStatus(transfer, "Progress " + progress);
        }

        /// <summary>
        /// Prints lines such as "[rack.bin] Finished", keyed by the requested file name, so
        /// interleaved transfers can be told apart.
        /// </summary>
        private static void OutputTransferStatus(ITftpTransfer transfer, string message)
        {
            Console.WriteLine("[{0}] {1}", transfer.Filename, message);
        }

        /// <summary>
        /// Mirrors the left VCA popout group value into every user option controller's FastVcaLeft
        /// variable, then notifies subscribers.
        /// </summary>
        private void ProcessLeftVcaPopoutGroupSv_function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Console.WriteLine("ProcessLeftVcaPopoutGroupSv_function {0}",LeftVcaPopoutGroupSv.Data);

            // The value 255 sets every option's FastVcaLeft to 0 and also clears the parent
            // device's FastVcaLeftUserOptionSV. Any other value sets the options to 1 and leaves
            // the parent's variable as it was.
            if (LeftVcaPopoutGroupSv.Data == 255)
            {
                foreach (UserOptionButtonCtl Option in UserOptionControllerObj)
                {
                    Option.FastVcaLeft_UserOptionSv.Data = 0;
                }
                ((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data = 0;
            }
            else
            {
                foreach (UserOptionButtonCtl Option in UserOptionControllerObj)
                {
                    Option.FastVcaLeft_UserOptionSv.Data = 1;
                }
            }

            // Notification happens in its own loop after all data is written, so no subscriber
            // sees some options updated and others not. The popout variable itself is notified
            // last.
            foreach (UserOptionButtonCtl Option in UserOptionControllerObj)
            {
                Option.FastVcaLeft_UserOptionSv.NotifySubscriber();
            }

            LeftVcaPopoutGroupSv.NotifySubscriber();

        }


        /// <summary>
        /// Same logic as the left handler, applied to the FastVcaRight variables and to the
        /// parent's FastVcaRightUserOptionSV.
        /// </summary>
        private void ProcessRightVcaPopoutGroupSv_function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Console.WriteLine("ProcessRightVcaPopoutGroupSv_function {0}", RightVcaPopoutGroupSv.Data);

            if (RightVcaPopoutGroupSv.Data == 255)
            {
                foreach (UserOptionButtonCtl Option in UserOptionControllerObj)
                {
                    Option.FastVcaRight_UserOptionSv.Data = 0;
                }
                ((AudioDevice)Parent).FastVcaRightUserOptionSV.Data = 0;
            }
            else
            {
                foreach (UserOptionButtonCtl Option in UserOptionControllerObj)
                {
                    Option.FastVcaRight_UserOptionSv.Data = 1;
                }
            }

            foreach (UserOptionButtonCtl Option in UserOptionControllerObj)
            {
                Option.FastVcaRight_UserOptionSv.NotifySubscriber();
            }

            RightVcaPopoutGroupSv.NotifySubscriber();

        }

        /// <summary>
        /// Returns true when getVcaCount reports at least one entry for this VCA number, and false
        /// for a count of 0 or below.
        /// </summary>
        public bool TestForVcasp(UInt16 VcaNumber)
        {
            bool vcaspfound = false;

            if (VcaCotrollerObj.getVcaCount(VcaNumber) > 0)
            {
                vcaspfound = true;
            }

            return vcaspfound;
        }

        /// <summary>
        /// Passes the controller's answer straight through, with no count test of its own.
        /// </summary>
        public bool TestForAnyVca()
        {
            return VcaCotrollerObj.getAnyVcaCount();
        }

        /// <summary>
        /// Fetches the string variable for SvID from SvMap, logs it, and tests it for the two rack
        /// markers. String.Contains is ordinal and case-sensitive, so "ClearRack1" would not match.
        /// </summary>
        public void RackControlCustomNames_Functions(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars SvObj;
            SvMap.TryGetValue(SvID, out SvObj);
            // The cast assumes that the variable mapped to this ID is a StateVarsString; any other
            // type throws InvalidCastException here, outside any try block.
            StateVarsString StateVarsStringObj = (StateVarsString)SvObj;
            Console.WriteLine("RackControlCustomNames_Functions {0}",StateVarsStringObj.Data);

            if (StateVarsStringObj.Data.Contains("clearrack1"))
            {
            }

            if (StateVarsStringObj.Data.Contains("clearrack2"))
            {
            }
        }



        /// <summary>
        /// Turns a switch variable into the console start mode. It sets
        /// AudioDriver.ConsoleWarmStart and writes the matching flag string under the current
        /// user's CDC info registry key.
        /// </summary>
        private void ProcessWarmStart_function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Console.WriteLine("ProcessWarmStart_function");
            StateVars SvObj;
            SvMap.TryGetValue(SvID, out SvObj);
            StateVarsSwitch StateVarsSwitchObj = (StateVarsSwitch)SvObj;

            try
            {

                RegistryKey regKey;

                // The key is opened writable (second argument true), because SetValue on a
                // read-only key would throw.
                if ((regKey = Registry.CurrentUser.OpenSubKey(
                        CDC_Globals.CDC_Strings.STR_CDC_InfoKey,
                        true)) != null)
                {

                    // 0 selects cold start. Any non-zero switch value, not just 1, selects warm
                    // start.
                    if (StateVarsSwitchObj.Data == 0)
                    {
                        AudioDriver.ConsoleWarmStart = BaseObject.Switch_OFF;

                        regKey.SetValue(
                            CDC_Globals.CDC_Strings.STR_CDC_ConsoleStartMode,
                            CDC_Globals.CDC_Strings.STR_CDC_ColdStartFlag);
                        Logger.Write("Console Set Into Cold Start Mode", "General");
                    }
                    else
                    {
                        AudioDriver.ConsoleWarmStart = BaseObject.Switch_ON;

                        regKey.SetValue(
                            CDC_Globals.CDC_Strings.STR_CDC_ConsoleStartMode,
                            CDC_Globals.CDC_Strings.STR_CDC_WarmStartFlag);
                        Logger.Write("Console Set Into Warm Start Mode", "General");
                    }

                }
                else
                {
                    // The key does not exist yet, so the mode is forced to cold start whatever the
                    // switch says. The key is then created and given the cold start flag.
                    AudioDriver.ConsoleWarmStart = BaseObject.Switch_OFF;

                    Logger.Write("CDC8 ColdStart", "General");
                    // Create Key and set Cold Start Mode
                    regKey = Registry.CurrentUser.CreateSubKey(CDC_Globals.CDC_Strings.STR_CDC_InfoKey);
                    // Set In Cold Start Mode
                    regKey.SetValue(
                        CDC_Globals.CDC_Strings.STR_CDC_ConsoleStartMode,
                        CDC_Globals.CDC_Strings.STR_CDC_ColdStartFlag);

                    regKey.Close();
                }

            }
            catch (Exception ex1)
            {
                // Registry failures, such as denied access, are logged under the General category
                // and not rethrown. In that case ConsoleWarmStart may or may not have been
                // changed, depending on which call failed.
                Logger.Write(ex1, "General");
            }

        }
    }// end of class

}// end of namespace
