/*
 * Handles solo modes, solo-in-place and the global mute for the audio device. InitVcaStateMachine
 * fills the VCA solo transition table: each row is a current state and each column an event, and
 * every cell holds the next state and the action to run. Each mode handler invokes the action each
 * solo machine maps to SoloCleared_Event, then rechecks the solo counters and notifies
 * subscribers. Solo-in-place saves the input and VCA solo modes and the mutes, and forces both
 * modes to SoloInPlace; turning it off restores them. All-mute keeps a marker file on disk while
 * muted and drives three rack controllers and the monitor mute hardware.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra.Properties;
using Galritra;
using Galritra.Config;
using Galritra.Interfaces;
using Galritra.ExceptionHandling;
using Galritra.Util;

using System.Windows.Ink;

using Galritra.Config.ObjectProperties;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using TalmeLin;
using Galritra.Objects.Commands;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        //-----------------------------------------------
        private void InitVcaStateMachine()
        {
            // Rows follow the states named in the row comments and columns follow the events in
            // the header comment. For example, in OneChannelInSolo_State an AddSoloRelease_Event
            // moves to TwoOrMoreAdded_State and runs VcaSoloAddSoloFunction. Every row sends
            // SoloClear_Event to No_Active_Solos_State with VcaSoloClearAllSolo. From
            // OnePressedAndHeld_State, SoloCleared_Event runs the released press-and-hold action.
            VcaSoloSM = new VcaSoloStateMachine[,] {
                //				AddSoloSelect_Event,					AddSoloRelease_Event,							AddSoloHold_Event,									AddSoloHoldRelease_Event,							 SoloCleared_Event,							SoloClear_Event,
                /*No_Active_Solos_State, */ { new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State,VcaSoloNoFunction),    new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State,VcaSoloAddSoloFunction),new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State,VcaSoloAddPressAndHoldSoloFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State ,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State , VcaSoloClearAllSolo) },

                /*OneChannelInSolo_State*/ { new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State,VcaSoloAddSoloFunction),new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State,VcaSoloNoFunction),    new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State,VcaSoloClearLatchAllSolo),   new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State , VcaSoloClearAllSolo)},

                /*OnePressedAndHeld_State*/ { new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State,VcaSoloAddSoloFunction),new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State,VcaSoloNoFunction),    new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State,VcaSoloNoFunction),   new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State,VcaSoloreleasedPressAndHoldSoloFunction),   new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State , VcaSoloClearAllSolo)},

                /*OneHeldMoreAdded_State*/ { new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State,VcaSoloNoFunction),new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State,VcaSoloNoFunction),    new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State,VcaSoloNoFunction),  new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State , VcaSoloClearAllSolo)},

                /*TwoOrMoreAdded_State*/ { new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State,VcaSoloAddSoloFunction),new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State,VcaSoloNoFunction),    new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State,VcaSoloClearAllSolo),  new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State , VcaSoloClearAllSolo)},

                /*TwoPressedAndHeld_State*/ { new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State,VcaSoloAddSoloFunction),new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State,VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State,VcaSoloNoFunction),    new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State,VcaSoloClearAllSolo),  new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State , VcaSoloClearAllSolo)} };
        }
        //-----------------------------------------------
        private void IpSoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // The byte is cast to SoloModes so the log shows the mode name instead of a number.
            Logger.Write(string.Format("IpSoloModeFunction [{0}]", (SoloModes)IpSoloMode.Data));

            // Fetches the action mapped to SoloCleared_Event and calls it with that event's next
            // state, channel 0 and switch state 1.
            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);

            // The output machine runs the action it maps to SoloCleared_Event, but the state it
            // passes comes from SoloReleased_Event.
            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);

            // The VCA machine is reset the same way, so all three machines have run their cleared
            // action before the counters are checked.
            _VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(_VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);

            testSoloCounters();
            // Only this handler and the priority and auto-cancel handlers save their value as a
            // user option. The output and VCA mode handlers do not.
            UserOptions.UpdateSingleUserOption((ushort)SvID, IpSoloMode.Data);

            // Subscribers are notified only after the solos are cleared and the option is saved.
            IpSoloMode.NotifySubscriber();
        }
        //-----------------------------------------------
        private void OpSoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Runs the same sequence as the input handler for a change to the output solo mode,
            // but does not save a user option.
            Logger.Write(string.Format("OpSoloModeFunction [{0}]", (SoloModes)OpSoloMode.Data));
            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);

            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);

            _VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(_VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);

            testSoloCounters();
            OpSoloMode.NotifySubscriber();
        }
        //-----------------------------------------------
        private void VcaSoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Runs the same sequence for a change to the VCA solo mode. SIP_SoloModeFunctionOff
            // also calls this handler to apply a restored VCA mode.
            Logger.Write(string.Format("VcaSoloModeFunction [{0}]", (SoloModes)VcaSoloMode.Data));
            InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);

            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);

            _VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(_VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);

            testSoloCounters();
            VcaSoloMode.NotifySubscriber();
        }
        //-----------------------------------------------
        private void SIP_SoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Guards against a repeat entry. A second call would otherwise save SoloInPlace over
            // the stored input and VCA modes, so the original modes could not be restored on exit.
            if (SIP)
            {
                return;
            }
            Logger.Write(string.Format("SIP_SoloModeFunction [{0}]", SIP_SoloMode.Data));

            // Only the input and VCA machines run their cleared action here. The output machine is
            // not touched.
            _InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(_InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);

            _VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(_VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);

            // The mode switch and the status switch are set on and published before the SIP flag
            // and the saved state are changed.
            SIP_SoloMode.Data = Switch_ON;
            SIP_SoloMode.NotifySubscriber();
            SIP = true;
            SIP_SoloStatus.Data = Switch_ON;
            SIP_SoloStatus.NotifySubscriber();

            BaseObject tc;
            // The monitor controller must be registered under MonitorControllerName as a
            // MonitorCtl, or the getSV call on tc fails.
            ObjectNameMap.TryGetValue(MonitorControllerName, out tc);
            StateVarsSwitch TcpaSw = (StateVarsSwitch)((MonitorCtl)tc).getSV((ushort)StateVariableIDs.MonitorCtl.MonoSwitch);
            // Copies the monitor MonoSwitch value into PrevMonitorDimSv.
            PrevMonitorDimSv.Data = TcpaSw.Data;
            SavedMonDim = false;

            // SavedMutes is set before SaveMutes(1) runs. The exit path clears it before
            // UpdateMutes(1).
            SavedMutes = true;
            SaveMutes(1);

            // The current input and VCA modes are stored before being overwritten, so
            // SIP_SoloModeFunctionOff can restore them.
            SavedInputSoloMode = (SoloModes)IpSoloMode.Data;
            IpSoloMode.Data =(byte) SoloModes.SoloInPlace;
            IpSoloMode.NotifySubscriber();

            SavedVcaSoloMode = (SoloModes)VcaSoloMode.Data;
            // Only IpSoloMode is published here. The new VCA mode is stored but subscribers are
            // not notified.
            VcaSoloMode.Data = (byte)SoloModes.SoloInPlace;

            // SIP_SoloCentreFunction reads SIP_CentreSv to choose between entering and leaving
            // solo-in-place.
            SIP_CentreSv.Data = Switch_ON;
            SIP_CentreSv.NotifySubscriber();
            testSoloCounters();
        }
        //-----------------------------------------------
        private void SIP_SoloModeFunctionOff(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // A call when solo-in-place is not active does nothing, so the saved modes are only
            // restored once.
            if (!SIP)
            {
                return;
            }
            // The flag is cleared first, so any call that reaches SIP_SoloModeFunctionOff again
            // during this exit returns at once.
            SIP = false;
            Logger.Write(string.Format("SIP_SoloModeFunction [{0}]", SIP_SoloMode.Data));

            _InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(_InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);


            _VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(_VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);


            // SIP_SoloModeOff is published as it stands, before the mode, centre and status
            // switches are turned off.
            SIP_SoloModeOff.NotifySubscriber();
            SIP_SoloMode.Data = Switch_OFF;
            SIP_SoloMode.NotifySubscriber();
            SIP_CentreSv.Data = Switch_OFF;
            SIP_CentreSv.NotifySubscriber();
            SIP_SoloStatus.Data = Switch_OFF;
            SIP_SoloStatus.NotifySubscriber();

            SavedMutes = false;
            // Restores the mutes that SaveMutes(1) stored when solo-in-place began.
            UpdateMutes(1);

            // Restores the input mode saved on entry and publishes it. IpSoloModeFunction then
            // clears solos again, saves the restored mode as a user option and notifies a second
            // time.
            IpSoloMode.Data = (byte)SavedInputSoloMode;
            IpSoloMode.NotifySubscriber();
            IpSoloModeFunction(StateVariableIDs.AudioDeviceIDs.InputSoloMode);


            // Restores the saved VCA mode. VcaSoloModeFunction clears solos under that mode and
            // publishes it.
            VcaSoloMode.Data = (byte)SavedVcaSoloMode;
            VcaSoloModeFunction(StateVariableIDs.AudioDeviceIDs.VcaSoloMode);

            testSoloCounters();
        }
        //-----------------------------------------------
        private void SIP_SoloCentreFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // A value of 1 enters solo-in-place and any other value leaves it. The SIP guards in
            // both functions make repeated values harmless.
            if (SIP_CentreSv.Data == 1)
            {
                SIP_SoloModeFunction(SvID);
            }
            else
            {
                SIP_SoloModeFunctionOff(SvID);
            }
        }
        //-----------------------------------------------
        private void SIP_SoloStatusFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
        }
        //-----------------------------------------------
        private void Solo_PrioModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(string.Format("Solo_PrioModeFunction [{0}]", SoloPrioModeSV.Data));
            // A value of 1 turns priority mode on. Any other value turns it off and replaces the
            // output solos.
            if (SoloPrioModeSV.Data == 1)
            {
                PriorityMode = true;
            }
            else
            {
                PriorityMode = false;
                ReplaceOutputSolos();
                // Input and VCA solos are cleared only if either counter is nonzero. With no
                // active solos, neither machine runs its action.
                if ((InputSoloCount != 0) || (VcaSoloCount != 0))
                {
                    _InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(_InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);
                    _VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(_VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
                }
            }
            // The new value is saved in both branches.
            UserOptions.UpdateSingleUserOption((ushort)SvID, SoloPrioModeSV.Data);
        }
        //-----------------------------------------------
        private void AutoCancelModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(string.Format("AutoCancelFunction [{0}]", AutoCancelModeSv.Data));
            // A value of 1 turns auto-cancel on, and any other value turns it off.
            if (AutoCancelModeSv.Data == 1)
            {
                AutoCancel = true;
            }
            else
            {
                AutoCancel = false;
            }
            UserOptions.UpdateSingleUserOption((ushort)SvID, AutoCancelModeSv.Data);
        }
        //-----------------------------------------------
        private void All_MuteCommandFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Reads the status switch itself as the command. Switch_ON mutes everything and any
            // other value unmutes and sets the status to Switch_OFF.
            if (ALL_MuteStatus.Data == Switch_ON)
            {
                MuteAll = true;
               ALL_MuteStatus.Data = Switch_ON;
                ALL_MuteStatus.NotifySubscriber();
                AllMute();
            }
            else
            {
                MuteAll = false;
                ALL_MuteStatus.Data = Switch_OFF;
                ALL_MuteStatus.NotifySubscriber();
                allUnMute();
            }
        }
        //-----------------------------------------------
        private void AllMute()
        {
            // The marker file exists only while the console is muted. It is created only if
            // missing, so an existing file is kept as it is.
            if (!File.Exists(MutedFilePath))
            {
                // Create a file to write to. 
                using (FileStream fs = File.Create(MutedFilePath))
                {
                    // GetBytes returns only the encoded text and never the byte-order mark, so the
                    // file holds just the message.
                    Byte[] info = new UTF8Encoding(true).GetBytes("This Console is MUTED");
                    // Add some information to the file.
                    fs.Write(info, 0, info.Length);
                    fs.Close();
                }

            }

            // Rack controllers at indexes 2, 3 and 0 get the mute switch, and index 1 is not sent.
            // RackControllerNames must have at least four entries.
            spoofMessageToAudioObject(RackControllerNames[2], (ushort)StateVariableIDs.RackCtlStateVar.MuteSw, Switch_ON);
            spoofMessageToAudioObject(RackControllerNames[3], (ushort)StateVariableIDs.RackCtlStateVar.MuteSw, Switch_ON);
            spoofMessageToAudioObject(RackControllerNames[0], (ushort)StateVariableIDs.RackCtlStateVar.MuteSw, Switch_ON);
            // The monitor mute driver takes 0 for mute and 1 for unmute, the opposite of the
            // switch values. UpdateFpga applies the command.
            MonitorMuteDrv.MuteCommand = 0;
            MonitorMuteDrv.UpdateFpga();
        }
        //-----------------------------------------------
        private void allUnMute()
        {
            // Deleting the marker file records on disk that the console is no longer muted.
            if (File.Exists(MutedFilePath))
            {
                File.Delete(MutedFilePath);
            }

            spoofMessageToAudioObject(RackControllerNames[2], (ushort)StateVariableIDs.RackCtlStateVar.MuteSw, Switch_OFF);
            spoofMessageToAudioObject(RackControllerNames[3], (ushort)StateVariableIDs.RackCtlStateVar.MuteSw, Switch_OFF);
            spoofMessageToAudioObject(RackControllerNames[0], (ushort)StateVariableIDs.RackCtlStateVar.MuteSw, Switch_OFF);
            // Writes 1 to take the monitor mute driver out of mute, then pushes the change to the
            // hardware.
            MonitorMuteDrv.MuteCommand = 1;
            MonitorMuteDrv.UpdateFpga();
        }
        //-----------------------------------------------
        private void InputSoloAddPressAndHoldSoloFunction(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // The nextState, ChannelNo and SwitchState arguments are not used. The input machine
            // advances with MoveToNextState, and LastPressedOutput is cleared.
            Logger.Write(string.Format("AddPressAndHoldSoloFunction Solo Count {0}", InputSoloCount));
            InputSoloStateMachine.MoveToNextState();
            LastPressedOutput = false;
        }
    }
}
