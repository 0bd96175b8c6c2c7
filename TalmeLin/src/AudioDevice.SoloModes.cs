/*
 * Handles the audio device's solo-mode, SIP, solo-priority, auto-cancel and all-mute switches,
 * with one handler for each state variable change. A solo-mode change first sends
 * SoloCleared_Event to the input, output and VCA solo state machines. It then recounts the solos
 * with testSoloCounters and notifies subscribers. SIP entry and exit share the SIP flag and the
 * Saved* fields: entry stores the monitor dim value, the mutes and the input and VCA solo modes,
 * and exit restores the mutes and modes and reruns their mode handlers. All-mute keeps a marker
 * file, rack controller messages and the monitor mute FPGA command in step. The 6-by-6 VCA solo
 * transition table is also built here.
 */
using System;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.IO;
using System.Text;
using System.Timers;

namespace TalmeLin
{
   public partial class AudioDevice : DeviceManager
   {
      #region NestedObjects

      private void InitVcaStateMachine()
      {
         // Each entry pairs a next state with the function to run on that transition. In each row
         // the first entry names that row's own state with VcaSoloNoFunction. The last column of
         // every row goes to No_Active_Solos_State through VcaSoloClearAllSolo, so that column
         // empties VCA solos from any state.
         VcaSoloSM = new VcaSoloStateMachine[,]{
         {new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloNoFunction),new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State,  VcaSoloAddSoloFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State, VcaSoloAddPressAndHoldSoloFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo)},
         {new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State, VcaSoloNoFunction),new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State, VcaSoloAddSoloFunction), new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State, VcaSoloClearLatchAllSolo), new VcaSoloStateMachine(VcaSoloStates.OneChannelInSolo_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo)},
         {new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State, VcaSoloNoFunction),new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State, VcaSoloAddSoloFunction), new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloreleasedPressAndHoldSoloFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo)},
         {new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State, VcaSoloNoFunction),new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.OnePressedAndHeld_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo)},
         {new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State, VcaSoloNoFunction),new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State, VcaSoloAddSoloFunction), new VcaSoloStateMachine(VcaSoloStates.OneHeldMoreAdded_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoPressedAndHeld_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo)},
         {new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State, VcaSoloNoFunction),new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State, VcaSoloAddSoloFunction), new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.TwoOrMoreAdded_State, VcaSoloNoFunction), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo), new VcaSoloStateMachine(VcaSoloStates.No_Active_Solos_State, VcaSoloClearAllSolo)}

         };
      }
      #endregion NestedObjects

      #region Init

      #region Input
      private void IpSoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
         Logger.Write(string.Format("IpSoloModeFunction [{0}]", (SoloModes)IpSoloMode.Data));
         // Each machine looks up its handler for SoloCleared_Event in the current state and runs
         // it with that event's next state, channel 0 and switch state 1. This drops every solo
         // before the new mode is used, so no solo set under the old mode carries over.
         InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);
         OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), 0, 1);
         VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
         // Recounts only after all three machines are cleared, so the counters match the empty
         // solo state.
         testSoloCounters();
         // Only this input mode handler stores its value in the user options; the output and VCA
         // handlers below only notify.
         UserOptions.UpdateSingleUserOption((ushort)SvID, IpSoloMode.Data, false);
         IpSoloMode.NotifySubscriber();
      }
      #endregion Input

      #region Output
      /// <summary>
      /// Runs the same clearing sequence as the input mode handler, but stores no user option.
      /// </summary>
      private void OpSoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
         Logger.Write(string.Format("OpSoloModeFunction [{0}]", (SoloModes)OpSoloMode.Data));
         InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);
         OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), 0, 1);
         VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
         testSoloCounters();
         OpSoloMode.NotifySubscriber();
      }
       #endregion Output

      #region Vca

      /// <summary>
      /// Same clearing sequence as the output mode handler, applied when the VCA solo mode changes.
      /// </summary>
      private void VcaSoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
         Logger.Write(string.Format("VcaSoloModeFunction [{0}]", (SoloModes)VcaSoloMode.Data));
         InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);
         OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloCleared_Event), 0, 1);
         VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
         testSoloCounters();
         VcaSoloMode.NotifySubscriber();
      }

      #endregion VCA


      #region SIP
      /// <summary>
      /// Enters SIP solo: it clears the input and VCA solos, saves the monitor dim, the mutes and
      /// both solo modes, and then switches the input and VCA modes to SoloModes_SIP.
      /// </summary>
      private void SIP_SoloModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
         // Without this guard a second entry would overwrite SavedInputSoloMode and
         // SavedVcaSoloMode with SoloModes_SIP, and exit could no longer restore the modes the
         // user had before.
         if (SIP == true) return;
         Logger.Write(string.Format("SIP_SoloModeFunction [{0}]", SIP_SoloMode.Data));
         // Output solos are left as they are here; only the input and VCA machines are cleared.
         InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);
         VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
         SIP_SoloMode.Data = 1;
         SIP_SoloMode.NotifySubscriber();
         SIP = true;
         SIP_SoloStatus.Data = 1;
         SIP_SoloStatus.NotifySubscriber();

         BaseObject MonCtlObj;
         // Finds the monitor controller by its registered name to read its DimFunction switch.
         Galritra.Objects.BaseObject.ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out MonCtlObj);
         StateVarsSwitch MonPtr = (StateVarsSwitch)((MonitorCtl)MonCtlObj).getSV((ushort)StateVariableIDs.MonitorControllerIDs.DimFunction);

         // Copies the current dim value into PrevMonitorDimSv before SIP changes anything.
         PrevMonitorDimSv.Data = MonPtr.Data;
         SavedMonDim = false;
         // SavedMutes is set to true before SaveMutes runs; exit sets it back to false before
         // calling UpdateMutes.
         SavedMutes = true;
         SaveMutes(1);
         // Each mode is read into its Saved field before it is overwritten with SoloModes_SIP, so
         // exit can write it back.
         SavedInputSoloMode = (SoloModes)IpSoloMode.Data;
         IpSoloMode.Data = (byte)SoloModes.SoloModes_SIP;
         IpSoloMode.NotifySubscriber();
         SavedVcaSoloMode = (SoloModes)VcaSoloMode.Data;
         VcaSoloMode.Data = (byte)SoloModes.SoloModes_SIP;
         SIP_CentreSv.Data = 1;
         SIP_CentreSv.NotifySubscriber();
         testSoloCounters();
      }
      private void SIP_SoloModeFunctionOff(StateVariableIDs.AudioDeviceIDs SvID)
      {
         // Leaves SIP solo. The flag is cleared before anything is notified, so any call that
         // reaches this method again while it runs returns at this guard.
         if (SIP == false) return;
         SIP = false;
         Logger.Write(string.Format("SIP_SoloModeFunction [{0}]", SIP_SoloMode.Data));
         InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);
         VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
         SIP_SoloModeOff.NotifySubscriber();
         SIP_SoloMode.Data = 0;
         SIP_SoloMode.NotifySubscriber();
         SIP_CentreSv.Data = 0;
         SIP_CentreSv.NotifySubscriber();
         SIP_SoloStatus.Data = 0;
         SIP_SoloStatus.NotifySubscriber();
         SavedMutes = false;
         // Restores the mutes stored by SaveMutes on entry.
         UpdateMutes(1);
         IpSoloMode.Data = (byte)SavedInputSoloMode;
         IpSoloMode.NotifySubscriber();
         // Rerunning the mode handler clears the solos again, stores the restored input mode in
         // the user options and notifies subscribers.
         IpSoloModeFunction(StateVariableIDs.AudioDeviceIDs.IpSoloModeFunction);
         VcaSoloMode.Data = (byte)SavedVcaSoloMode;
         // The VCA mode goes back to its saved value and its handler clears the solos and
         // notifies, because entry changed this mode without notifying.
         VcaSoloModeFunction(StateVariableIDs.AudioDeviceIDs.VcaSoloModeFunction);

         // Recounts after both restored modes have run their clears.
         testSoloCounters();
      }
      private void SIP_SoloCentreFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
          // A value of 1 enters SIP and any other value leaves it. The SIP guards in both methods
          // make a repeated value do nothing.
          if (SIP_CentreSv.Data == 1) 
          {
              SIP_SoloModeFunction(SvID);
          }
          else 
          {
              SIP_SoloModeFunctionOff(SvID);
          }
      }
      private void SIP_SoloStatusFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
      }
      #endregion SIP

      #region Priority

      /// <summary>
      /// A value of 1 turns priority mode on; any other value turns it off, replaces the output
      /// solos, and clears the input and VCA machines only if either still holds a solo. The
      /// setting is stored in the user options in both cases.
      /// </summary>
      private void Solo_PrioModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
         Logger.Write(string.Format("Solo_PrioModeFunction [{0}]", SoloPrioModeSV.Data));
         if (SoloPrioModeSV.Data == 1)
         {
            PriorityMode = true;
         }
         else
         {
            PriorityMode = false;
            ReplaceOutputSolos();
            if ((InputSoloCount != 0) || (VcaSoloCount != 0))
            {
               // if any channels are in Input or VCA solo state this state machine move to not active.
               InputSoloStateMachine.getFunctionForEvent(InputSoloEvents.SoloCleared_Event)(InputSoloStateMachine.getNextState(InputSoloEvents.SoloCleared_Event), 0, 1);
               VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), 0, 1);
            }
         }
         UserOptions.UpdateSingleUserOption((UInt16)SvID, SoloPrioModeSV.Data, false);
      }

      #endregion Priority

      #region AutoCancel

      /// <summary>
      /// A value of 1 enables auto-cancel and any other value, for example 2, disables it; the
      /// setting is stored in the user options either way.
      /// </summary>
      private void AutoCancelModeFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
         Logger.Write(string.Format("AutoCancelFunction [{0}]", AutoCancelModeSv.Data));
         if (AutoCancelModeSv.Data == 1)
            AutoCancel = true;
         else
            AutoCancel = false;
         UserOptions.UpdateSingleUserOption((UInt16)SvID, AutoCancelModeSv.Data, false);
      }
      #endregion AutoCancel

      #region Mute

      private void All_MuteCommandFunction(StateVariableIDs.AudioDeviceIDs SvID)
      {
         // ALL_MuteStatus is written back as exactly 1 or 0, so any value other than Switch_ON
         // counts as unmuted and is reset to 0 before subscribers are told.
         if (ALL_MuteStatus.Data == Switch_ON)
         {
            MuteAll = true;
            ALL_MuteStatus.Data = 1;
            ALL_MuteStatus.NotifySubscriber();
            AllMute();
         }
         else
         {
            MuteAll = false;
            ALL_MuteStatus.Data = 0;
            ALL_MuteStatus.NotifySubscriber();
            allUnMute();
         }
      }

      /// <summary>
      /// we need a way to tell the audio delay to mute and cause and interlock with the Audio Driver monitor delay
      /// </summary>
      private void AllMute()
      {
         // first write the file that will cause an audio mute
         if (!File.Exists(MutedFilePath))
         {
            // The marker file is created only if it is missing, so repeated mute commands leave
            // one file in place.
            using (FileStream fs = File.Create(MutedFilePath))
            {
               Byte[] info = new UTF8Encoding(true).GetBytes("This Console is MUTED");
               fs.Write(info, 0, info.Length);
               fs.Close();
            }
         }

         // The AllMonMute=1 message goes to the rack controllers at indices 2, 3 and 0, in that
         // order, before the FPGA is written.
         spoofMessageToAudioObject(BaseObject.RackControllerNames[2], (UInt16)StateVariableIDs.AudioDeviceIDs.AllMonMute, 1);

         spoofMessageToAudioObject(BaseObject.RackControllerNames[3], (UInt16)StateVariableIDs.AudioDeviceIDs.AllMonMute, 1);
         
         spoofMessageToAudioObject(BaseObject.RackControllerNames[0], (UInt16)StateVariableIDs.AudioDeviceIDs.AllMonMute, 1);
         // write to the Mon Del FPGA to immidiatly mute
         MonitorMuteDrv.MuteCommand = 0;
         // This driver takes 0 as the mute command; allUnMute writes 1. UpdateFpga is called after
         // each change so the new command is applied.
         MonitorMuteDrv.UpdateFpga();

      }
      /// <summary>
      /// Reverses AllMute: it removes the marker file, sends AllMonMute=0 to the same three rack
      /// controllers and writes 1 to the monitor mute driver.
      /// </summary>
      private void allUnMute()
      {
         // first remove the file that will cause an audio mute
         if (File.Exists(MutedFilePath))
         {
            // Deletes only when the file exists, so an unmute without an earlier mute does nothing
            // to the file system.
            File.Delete(MutedFilePath);
         }

         spoofMessageToAudioObject(BaseObject.RackControllerNames[2], (UInt16)StateVariableIDs.AudioDeviceIDs.AllMonMute, 0);
         spoofMessageToAudioObject(BaseObject.RackControllerNames[3], (UInt16)StateVariableIDs.AudioDeviceIDs.AllMonMute, 0);

         spoofMessageToAudioObject(BaseObject.RackControllerNames[0], (UInt16)StateVariableIDs.AudioDeviceIDs.AllMonMute, 0);
         // write to the Mon Del FPGA to immidiatly UnMute
         MonitorMuteDrv.MuteCommand = 1;
         MonitorMuteDrv.UpdateFpga();
      }
      #endregion Mute

      #region Solos
      /// <summary>
      /// Input solo transition used when a switch is pressed and held. It moves the input machine
      /// on with its own stored next state and marks that the last press was not an output solo.
      /// </summary>
      private void InputSoloAddPressAndHoldSoloFunction(InputSoloStates nextState, uint ChannelNo, int SwitchState)
      {
         // pressed and held switch on we can add a new Solo
         Logger.Write(string.Format("AddPressAndHoldSoloFunction Solo Count {0}", InputSoloCount));
         InputSoloStateMachine.MoveToNextState();
         LastPressedOutput = false;
      }

      #endregion Solos
      #endregion
   }
}
