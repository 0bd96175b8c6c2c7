/*
 * Handles state-variable updates for the audio device: almost every handler takes an SvID, looks
 * its state variable up in SvMap and passes it on to subscribers with NotifySubscriber, sometimes
 * after changing or checking its value. A snapshot-load reply of "Y" raises an unsafe-recall flag,
 * and the end-of-automation-recall handler clears it again. Channel pair modes are kept in two
 * places, the shared ChannelModeBlockData byte array indexed by channel pair and the per-pair
 * Input_x_ModeSelect switch variables. SetChannelMode always writes the array first and then
 * applies the mode to the InputChannel objects through SetChannelModeExtracted, but only when the
 * message did not come from automation. Other handlers rename output buses, record local I/O rack
 * card types, change bus modes, wipe stored data on a factory reset and program a fixed set of
 * FPGA patch entries.
 */
using System;
using System.IO;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    /// <summary>
    /// Class to specialise DeviceManager for Audio specific operations
    /// </summary>
    public partial class AudioDevice : DeviceManager
    {
#region Private Methods

        /// <summary>
        /// Passes the confirmation variable to subscribers without reading its value. SvID must be
        /// present in SvMap and must hold a StateVarsString, otherwise the cast or the notify call
        /// throws.
        /// </summary>
        private void LoadSnapShotConfirml_StatusFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars CurrentSv;
            SvMap.TryGetValue(SvID, out CurrentSv);
            StateVarsString ConfirmSv = (StateVarsString)CurrentSv;
            CurrentSv.NotifySubscriber();
        }

        /// <summary>
        /// Subscribers are notified before the reply is checked, so they see the raw reply either
        /// way. Any reply other than "Y" leaves both unsafe flags as they were, and only
        /// End_Of_AutoMationRecalll_StatusFunction resets them.
        /// </summary>
        private void LoadSnapShotReply_StatusFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars CurrentSv;
            SvMap.TryGetValue(SvID, out CurrentSv);
            StateVarsString ReplySv = (StateVarsString)CurrentSv;
            CurrentSv.NotifySubscriber();
            //a reply of "Y" marks the recall as unsafe
            if (ReplySv.Data == "Y")
            {
                // The device flag and AudioObject.UnSafeRecall are always set together here and
                // cleared together at the end of automation recall, so the two stay in step.
                SnapshotRecallUnsafeFlag = true;
                AudioObject.UnSafeRecall = true;

                Console.WriteLine(@"......................... UnSafeRecall True ......................SnapshotRecallUnsafeFlag {0}", SnapshotRecallUnsafeFlag);
            }
        }

        /// <summary>
        /// Renames an output bus. The target channel name comes from the RenameChannelSelect
        /// variable and the new name from the RenameChannelInput variable. If the target matches an
        /// input channel name, or matches no name at all, nothing is changed and no subscriber is
        /// notified.
        /// </summary>
        private void NewNameFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars RenameChannelSelectSv;
            SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.AudioDeviceIDs.RenameChannelSelectSvId, out RenameChannelSelectSv);
            StateVars RenameChannelInputSv;
            SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.AudioDeviceIDs.RenameChannelInputSvId, out RenameChannelInputSv);
            string sChannelName = ((StateVarsString)RenameChannelSelectSv).Data;
            string newName = ((StateVarsString)RenameChannelInputSv).Data;

            // Input channels are checked first, and any match ends the method, so only output
            // buses are renamed here.
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                string sPort = SystemInputChannelNames[i];

                if (sChannelName == sPort)
                {
                    return;
                }
            }
            //Do a rename Bus if it is not an input
            for (ushort i = (ushort)MaxMixChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                // The output range starts at MaxMixChannels, so index i maps to output position i
                // - MaxMixChannels. The first matching name wins.
                string sPort = getSystemOutputChannelNames(i);
                if (sChannelName == sPort)
                {
                    // The bus name variable is found by offset from OutputChannel_1_2_Name_Panel1.
                    // For example, i = MaxMixChannels + 2 selects OutputChannel_1_2_Name_Panel1 +
                    // 2, and that variable's Data is overwritten with the new name before it is
                    // sent on.
                    StateVariablesIds.StateVariableIDs.AudioDeviceIDs ch = StateVariablesIds.StateVariableIDs.AudioDeviceIDs.OutputChannel_1_2_Name_Panel1 + (i - MaxMixChannels);
                    StateVars BusNameSv;
                    SvMap.TryGetValue(ch, out BusNameSv);
                    ((StateVarsString)BusNameSv).Data = newName;
                    BusNameSv.NotifySubscriber();
                    return;
                }
            }
        }


        /// <summary>
        /// Records which card type sits in each local I/O rack slot. Every SvID is notified first.
        /// Input slots 0–7 are stored in LocalRackType[0..7] and output slots 0–7 in
        /// LocalRackType[8..15]. For example, LOCAL_I_O_OUTPUT_3 writes LocalRackType[11] and sets
        /// the title of output card 3. Any other SvID only notifies.
        /// </summary>
        private void ExtensionRackFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {

#region Extension_Rack_And_Flash
            StateVars CurrentSv;
            SvMap.TryGetValue(SvID, out CurrentSv);
            CurrentSv.NotifySubscriber();
            if ((SvID >= StateVariablesIds.StateVariableIDs.AudioDeviceIDs.LOCAL_I_O_INPUT_0) &&
              (SvID <= StateVariablesIds.StateVariableIDs.AudioDeviceIDs.LOCAL_I_O_INPUT_7))
            {
                int cardNumber = SvID - StateVariablesIds.StateVariableIDs.AudioDeviceIDs.LOCAL_I_O_INPUT_0;
                LocalRackType[cardNumber] = ((StateVarsSwitch)CurrentSv).Data;
                // The card type is stored even when no rack display exists, so the value is
                // already in LocalRackType when it is needed later.
                if (LocalIO_Rack != null)
                    LocalIO_Rack.SetInputCardTitle((BaseObject.eLocal_I_O_CardType)LocalRackType[cardNumber], (ushort)cardNumber);
            }
            else if ((SvID >= StateVariablesIds.StateVariableIDs.AudioDeviceIDs.LOCAL_I_O_OUTPUT_0) &&
              (SvID <= StateVariablesIds.StateVariableIDs.AudioDeviceIDs.LOCAL_I_O_OUTPUT_7))
            {
                ushort cardNumber = (ushort)(SvID - StateVariablesIds.StateVariableIDs.AudioDeviceIDs.LOCAL_I_O_OUTPUT_0);
                // The offset of 8 keeps output cards after the eight input entries in the same
                // array.
                LocalRackType[cardNumber + 8] = ((StateVarsSwitch)CurrentSv).Data;
                if (LocalIO_Rack != null)
                    LocalIO_Rack.SetOutputCardTitle((BaseObject.eLocal_I_O_CardType)LocalRackType[cardNumber + 8], cardNumber);
            }
#endregion
        }

        /// <summary>
        /// Only writes a log entry. The SvID and its variable are not used or notified.
        /// </summary>
        private void SelectedItemFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(String.Format("SelectedItemFunction"), "General");
        }

        private void AssignMentSet_StatusFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(String.Format("AssignMentSet_StatusFunction"), "General");
        }

        /// <summary>
        /// Has no body, so this update reaches no subscriber.
        /// </summary>
        private void RenameChannelWndCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
        }

        private void NumberOfOutputBusesFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            // A bus count of zero is treated as unset and replaced with
            // BaseObject.MaxOutputChannels cast to byte. Subscribers therefore never receive zero
            // from this handler.
            if (NumberOfOutputBusesSv.Data == 0)
            {
                NumberOfOutputBusesSv.Data = (byte)BaseObject.MaxOutputChannels;
            }
            NumberOfOutputBusesSv.NotifySubscriber();
        }

        private void WndTopDisplayFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            WndTopDisplay.NotifySubscriber();
        }

        /// <summary>
        /// Static and independent of any device state. An IOException from the recursive delete is
        /// printed by the inner catch. Any other exception, such as from the folder lookup or an
        /// UnauthorizedAccessException from Directory.Delete, reaches the outer catch and is also
        /// only printed, so callers never see a failure.
        /// </summary>
        private static void CleanSnapshots()
        {
            try
            {
                // Targets the Galritra folder under the user's Personal (My Documents) folder and
                // deletes it with everything inside.
                string myDocPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                // Path.Combine with a single argument returns that argument unchanged, so the
                // folder path is built by plain concatenation with a backslash.
                string galritraFolder = myDocPath + "\\Galritra";
                if (System.IO.Directory.Exists(galritraFolder))
                {
                    try
                    {
                        System.IO.Directory.Delete(galritraFolder, true);
                    }
                    catch (System.IO.IOException ioe)
                    {
                        Console.WriteLine(ioe);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }


        /// <summary>
        /// Does nothing unless BaseObject.TestShutDown() returns true. When it does, the steps run
        /// in this order: snapshot folder, files in the root calibration folder, its subfolders,
        /// the user settings folder, the application data folder, and finally a second TestShutDown
        /// check before powering off.
        /// </summary>
        private void FactoryResetFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            // ReSharper disable once ConvertIfToOrExpression
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (BaseObject.TestShutDown())
            {
                Logger.Write("FactoryResetFunction Entered");
#region Shutdown and Cleanup Logic
                Logger.Write("Cleaning Sanpshots");
                // Errors inside CleanSnapshots are caught there, so the reset always continues
                // past this call.
                CleanSnapshots();

                //and the windows cal files
                string galritraFolder = "C:\\Galritra";
                // Like the other folders, C:\Galritra is checked for existence first.
                DirectoryInfo di = new DirectoryInfo(galritraFolder);

                // Files are deleted one at a time. Any file whose name contains "FaderCal"
                // (case-sensitive) is kept. No try/catch surrounds this loop or the next one, so a
                // file that cannot be deleted throws out of the method and skips every later step,
                // including the shutdown.
                if (di.Exists)
                foreach (FileInfo file in di.GetFiles())
                {
                    // When Factory does a factory Reset, do not delete Fader Cal file as it is needed for Quick Test panel.
                    if (!file.Name.Contains("FaderCal"))
                        file.Delete();
                }
                // Subdirectories are deleted recursively with everything inside them. The FaderCal
                // exclusion applies only to top-level files, so a FaderCal file inside a subfolder
                // is removed too.
                if (di.Exists)
                foreach (DirectoryInfo subDirectory in di.GetDirectories())
                {
                    subDirectory.Delete(true);
                }

#region Cleaning File System
                //and the user settings and cal files
                galritraFolder = "C:\\GalritraUserSettings";
                // Only an IOException is caught and logged, with the method name and exception
                // line. Other exception types leave the method.
                if (System.IO.Directory.Exists(galritraFolder))
                {
                    try
                    {
                        Logger.Write(string.Format("Deleting {0}...", galritraFolder));
                        System.IO.Directory.Delete(galritraFolder, true);
                    }
                    catch (System.IO.IOException ioe)
                    {
                        Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.",
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            SharedResources.ExceptionHelper.GetExceptionLine(ioe), ioe.ToString()));
                    }
                }
#endregion
                //cleanup QuickTest if exists.
                galritraFolder = "C:\\Users\\ecomixer\\AppData\\Local\\Galritra_Holdings_LTD";
                // Same pattern as the settings folder above: check for the folder, delete it
                // recursively, and log but do not rethrow an IOException.
                if (System.IO.Directory.Exists(galritraFolder))
                {
                    try
                    {
                        Logger.Write(string.Format("Deleting {0}...", galritraFolder));
                        System.IO.Directory.Delete(galritraFolder, true);
                    }
                    catch (System.IO.IOException ioe)
                    {
                        Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.",
                            System.Reflection.MethodBase.GetCurrentMethod().Name,
                            SharedResources.ExceptionHelper.GetExceptionLine(ioe), ioe.ToString()));
                        
                    }
                }
                // TestShutDown is checked a second time after cleanup, so the machine is powered
                // off only if the condition still holds.
                if (BaseObject.TestShutDown())
                {
                  // Runs the Windows shutdown command with /s (power off) and /t 0 (no delay). The
                  // process is started without waiting, so this method returns while the shutdown
                  // is under way.
                  System.Diagnostics.Process.Start("shutdown", "/s /t 0");
                }
                
#endregion
            }
        }

        private void RenameBusWndCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            RenameBusWndCall.NotifySubscriber();
        }

        private void VCAWndCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            VCAWndCall.NotifySubscriber();
        }

        /// <summary>
        /// The cue handlers from here down ignore SvID and only re-notify their own dedicated state
        /// variable. Subscribers receive whatever value was last written into that field.
        /// </summary>
        private void NextCueRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            NextCueRemoteCall.NotifySubscriber();
        }
        private void LastCueRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            LastCueRemoteCall.NotifySubscriber();
        }

        private void UpCueRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            UpCueRemoteCall.NotifySubscriber();
        }
        private void DownCueRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            DownCueRemoteCall.NotifySubscriber();
        }

        private void UpCueGetRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            UpCueGetRemoteCall.NotifySubscriber();
        }
        private void DownCueGetRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            DownCueGetRemoteCall.NotifySubscriber();
        }

        private void CurrentCueIndexGetCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CurrentCueIndexGetCall.NotifySubscriber();
        }

        private void CueListStringRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CueListStringRemoteCall.NotifySubscriber();
        }

        private void LoadCueRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            LoadCueRemoteCall.NotifySubscriber();
        }

        private void CueRenameRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CueRenameRemoteCall.NotifySubscriber();
        }

        private void CueDeleteRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CueDeleteRemoteCall.NotifySubscriber();
        }

        private void CueAddRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CueAddRemoteCall.NotifySubscriber();
        }

        private void CueUpdateRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CueUpdateRemoteCall.NotifySubscriber();
        }

        private void CueInsertRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CueInsertRemoteCall.NotifySubscriber();
        }

        private void IsCurrentRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Like the cue handlers above, this only forwards the field's current value.
            IsCurrentRemoteCall.NotifySubscriber();
        }
        private void IsNextRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            IsNextRemoteCall.NotifySubscriber();
        }

        private void IsLastRemoteCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            IsLastRemoteCall.NotifySubscriber();
        }

        private void CueSelectionChangedCallFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            CueSelectionChangedCall.NotifySubscriber();
        }

        /// <summary>
        /// Sends the stored cue count on unchanged. No bounds or zero check is made here.
        /// </summary>
        private void TotalNumberOfCuesFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notify any subscriber
            TotalNumberOfCues.NotifySubscriber();
        }

        /// <summary>
        /// Forwards the bridge client variable as it is and does not read SvID.
        /// </summary>
        private void BridgeClientDataFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            //Notofy any subscriber
            BridgeClientData.NotifySubscriber();
        }

        /// <summary>
        /// The start of recall is logged and then passed on. No flags are touched here.
        /// </summary>
        private void Start_Of_AutoMationRecall_StatusFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(String.Format("Start_Of_AutoMationRecall_StatusFunction"), "General");
            Start_Of_AutoMationRecall.NotifySubscriber();
        }

        /// <summary>
        /// Closes an automation recall. The end variable's Data is forced to 2 before notifying, so
        /// subscribers get 2 whatever value arrived.
        /// </summary>
        private void End_Of_AutoMationRecalll_StatusFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(String.Format("End_Of_AutoMationRecall_StatusFunction"), "General");
            End_Of_AutoMationRecall.Data = 2;
            End_Of_AutoMationRecall.NotifySubscriber();
            //now check if this was not a safe recall
            if (SnapshotRecallUnsafeFlag)
            {
                SnapshotRecallUnsafeFlag = false;
                AudioObject.UnSafeRecall = false;

                Console.WriteLine(@"........................ UnSafeRecall False .......................SnapshotRecallUnsafeFlag {0}", SnapshotRecallUnsafeFlag);
            }
        }

        /// <summary>
        /// Applies the shared channel mode block to the per-pair mode switches. Each byte i holds
        /// the mode of pair i, meaning channels 2i and 2i+1.
        /// </summary>
        private void ProcessChannelBlockdata(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars CurrentSv;
            StateVariablesIds.StateVariableIDs.InputChannelModes Mode;
            //check if the array size is correct in the channel mode video data
            if (ChannelModeBlockData.Data.Length != MaxProcessingChannels)
            {
                // A block of the wrong length is replaced by a zero-filled array of
                // MaxProcessingChannels bytes, with the old bytes copied to its start. Entries
                // missing from a shorter block therefore read as mode 0.
                StateVarsBlock sv = new StateVarsBlock(new byte[MaxProcessingChannels], false, false);
                System.Array.Copy(ChannelModeBlockData.Data, sv.Data, ChannelModeBlockData.Data.Length);
                ChannelModeBlockData.Data = sv.Data;
            }
            //now check if this different from current array and then do all modes that have changed
            for (ushort i = 0; i < (BaseObject.MaxInputChannels / 2); i++)
            {
                // Only pairs whose switch value differs from the block byte are written, notified
                // and re-applied through SetChannelModeExtracted, so unchanged pairs are left
                // alone. For example, with 48 input channels there are 24 pairs to check.
                Mode = (StateVariablesIds.StateVariableIDs.InputChannelModes)(ChannelModeBlockData.Data[i]);
                SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Input_1_2_ModeSelect + i, out CurrentSv);
                if (((StateVarsSwitch)CurrentSv).Data != (int)Mode)
                {
                    ((StateVarsSwitch)CurrentSv).Data = (byte)(int)Mode;
                    CurrentSv.NotifySubscriber();
                    SetChannelModeExtracted((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)(StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Input_1_2_ModeSelect + i));
                }
            }
            // ReSharper disable once RedundantCast
            ((StateVars)ChannelModeBlockData).NotifySubscriber();
        }

        //the first part of a channel mode change, updates required. Can be called during automation recall
        private void SetChannelModeBlock(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID, bool AutomationFlag)
        {
            try
            {
                // The pair index is the offset from Input_1_2_ModeSelect. For example,
                // Input_1_2_ModeSelect + 3 gives index 3, which SetChannelModeExtracted maps to
                // SystemInputChannelNames[6] and that channel's paired channel.
                ushort sourcechannelId = (ushort)(SvID -
                    StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Input_1_2_ModeSelect);
                StateVars CurrentSv;
                SvMap.TryGetValue(SvID, out CurrentSv);
                var Mode = (StateVariablesIds.StateVariableIDs.InputChannelModes)(((StateVarsSwitch)CurrentSv).Data);
                //Update the channel mode and push the new mode to the three operations blocks
                if (sourcechannelId < MaxInputChannels)
                {
                    // The block byte is always updated. Subscribers of the block are notified only
                    // outside automation and when DontSend is false, so automation can change many
                    // pairs without sending one update per pair.
                    ChannelModeBlockData.Data[sourcechannelId] = (byte)Mode;
                    if ((!AutomationFlag) && (!DontSend))
                    {
                        // ReSharper disable once RedundantCast
                        ((StateVars)ChannelModeBlockData).NotifySubscriber();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing or non-switch variable, is only logged with a
                // stack dump, so the caller continues as if the update succeeded.
                Logger.Write(String.Format("Can't find object"), "General");
                Logger.Write(String.Format(e.ToString()), "General");
                BaseObject.dumpStack();
            }
        }

        /// <summary>
        /// Maps a channel number to its pair by halving it. For example, channel 5 gives pair 2.
        /// </summary>
        public StateVariablesIds.StateVariableIDs.InputChannelModes getCurrentChannelWidth(short ChannelNo)
        {
            var mode = (StateVariablesIds.StateVariableIDs.InputChannelModes)(0);
            //ensure we don't overflow
            var channel = (ushort)(ChannelNo >> 1);
            if (channel < MaxInputChannels)
            {
                mode = (StateVariablesIds.StateVariableIDs.InputChannelModes)ChannelModeBlockData.Data[channel];
            }
            return mode;
        }

        public void setCurrentChannelWidth(short ChannelNo, StateVariablesIds.StateVariableIDs.InputChannelModes Mode)
        {
            // Uses the same pair mapping as the getter. An out-of-range channel is silently
            // ignored. The block is changed in place with no subscriber notified, so any
            // notification must come from the caller.
            var channel = (ushort)(ChannelNo >> 1);
            if (channel < MaxInputChannels)
            {
                ChannelModeBlockData.Data[channel] = (byte)Mode;
            }
        }

        /// <summary>
        /// Re-applies the stored switch mode of every channel pair, even pairs that have not
        /// changed, so each pair's InputChannel objects end up in the mode held by its switch.
        /// </summary>
        private void ProcessAllChannelModes()
        {
            for (StateVariablesIds.StateVariableIDs.AudioDeviceIDs id =
                StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Input_1_2_ModeSelect;
                id < (StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Input_1_2_ModeSelect + (BaseObject.MaxInputChannels / 2));
                id++)
            {
                SetChannelModeExtracted(id);
            }

        }

        /// <summary>
        /// Applies a pair's mode switch to the InputChannel objects. The first channel is found by
        /// name at index pair*2, and the second is that channel's PairedChannel. The mode switch is
        /// notified before any channel changes.
        /// </summary>
        private void SetChannelModeExtracted(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            ushort sourcechannelId = (ushort)(SvID -
                    StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Input_1_2_ModeSelect);
            StateVars CurrentSv;
            SvMap.TryGetValue(SvID, out CurrentSv);
            var Mode = (StateVariablesIds.StateVariableIDs.InputChannelModes)(((StateVarsSwitch)CurrentSv).Data);
            CurrentSv.NotifySubscriber();

            BaseObject obj;
            // If the name is not in ObjectNameMap, obj stays null and the PairedChannel access
            // throws. Unlike SetChannelMode, this method has no catch of its own.
            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[sourcechannelId * 2], out obj);
            InputChannel CurrentChannel = ((InputChannel)obj);
            InputChannel PairedChannel = CurrentChannel.PairedChannel;
            StateVars ModeSv;
            StateVars PairedMode;

            CurrentChannel.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.ModeSelect, out ModeSv);
            PairedChannel.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.ModeSelect, out PairedMode);
            switch (Mode)
            {
                case StateVariablesIds.StateVariableIDs.InputChannelModes.MonoForce:
                    // Whenever ChangeChannelMode returns true, a channel that was recorded as a
                    // talkback channel is removed from TalkBackChannelArray, so the array never
                    // keeps a channel that has left talkback this way.
                    if (CurrentChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.MonoForce))
                    {
                        if (TalkBackChannelArray[0] == CurrentChannel)
                            TalkBackChannelArray[0] = null;
                    }
                    if (PairedChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.MonoForce))
                    {
                        if (TalkBackChannelArray[1] == PairedChannel)
                            TalkBackChannelArray[1] = null;
                    }
                    break;
                case StateVariablesIds.StateVariableIDs.InputChannelModes.StereoForce:
                    // Settings are copied from the first channel to its partner before either
                    // channel changes mode. For StereoForce the copied sections are EQ, input
                    // dynamics and faders.
                    InputModeCopy = new FrameSelectObj(MyDeviceManager, CurrentChannel, true, FrameSelectObj.FrameType.Copy);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.EQSection);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.InputDynamics);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.Faders);

                    if (CurrentChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.StereoForceFollower))
                    {
                        if (TalkBackChannelArray[0] == CurrentChannel)
                            TalkBackChannelArray[0] = null;
                    }

                    // The first channel becomes the follower and the partner becomes the sub.
                    // TalkBack uses the same split.
                    if (PairedChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.StereoForceSub))
                    {
                        if (TalkBackChannelArray[1] == PairedChannel)
                            TalkBackChannelArray[1] = null;
                    }
                    break;
                case StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPan:
                    // StereoPan copies two more sections than StereoForce, FakeBusses and
                    // PanSection, before switching the pair to follower and sub.
                    InputModeCopy = new FrameSelectObj(MyDeviceManager, CurrentChannel, true, FrameSelectObj.FrameType.Copy);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.EQSection);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.InputDynamics);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.FakeBusses);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.Faders);
                    InputModeCopy.PasteSpecific(PairedChannel, true, InputModeCopy.PanSection);
                    if (CurrentChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPanFollower))
                    {
                        if (TalkBackChannelArray[0] == CurrentChannel)
                            TalkBackChannelArray[0] = null;
                    }

                    if (PairedChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPanSub))
                    {
                        if (TalkBackChannelArray[1] == PairedChannel)
                            TalkBackChannelArray[1] = null;
                    }

                    break;
                // StereoUnlinked and unlisted modes leave both channels unchanged. Only the switch
                // notification above has been sent.
                case StateVariablesIds.StateVariableIDs.InputChannelModes.StereoUnlinked:
                    break;
                case StateVariablesIds.StateVariableIDs.InputChannelModes.TalkBack:
                    Console.WriteLine("StateVariableIDs.InputChannelModes.TalkBack");
                    // The return values of ChangeChannelMode are ignored here. Both slots of
                    // TalkBackChannelArray are overwritten with this pair, replacing any earlier
                    // talkback pair.
                    CurrentChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.TalkbackFollower);
                    PairedChannel.ChangeChannelMode(StateVariablesIds.StateVariableIDs.InputChannelModes.TalkbackSub);
                    TalkBackChannelArray[0] = CurrentChannel;
                    TalkBackChannelArray[1] = PairedChannel;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Public entry for a pair mode change. The block is always updated first. The channel
        /// objects are reconfigured here only when the message did not come from automation, and
        /// during automation that step is not run.
        /// </summary>
        public void SetChannelMode(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                SetChannelModeBlock(SvID, MsgFromAutomation);
                if (!MsgFromAutomation) SetChannelModeExtracted(SvID);
            }
            catch (Exception e)
            {
                Logger.Write(String.Format("Can't find object"), "General");
                Logger.Write(String.Format(e.ToString()), "General");
                BaseObject.dumpStack();
            }
        }

        /// <summary>
        /// Manages the Scanning for EcoMixers on this network
        /// </summary>
        public void ScanforNetworkDevices()
        {
            // A new NetworkBrowser is assigned to NetworkObjects each time, while the listing
            // itself comes from the static getNetworkComputers. Results are only written to the
            // console. Any failure during listing is printed with a stack dump and nothing is
            // returned.
            NetworkObjects = new ListNetworkComputers.NetworkBrowser();
            try
            {
                Console.WriteLine("\nScan For EcoMixers");
                foreach (String computer in ListNetworkComputers.NetworkBrowser.getNetworkComputers())
                {
                    // Each name is sorted into one of three groups. An exact case-insensitive
                    // match with this machine's host name counts as this machine. Otherwise, if
                    // its first 8 characters match the global mixer host-name constant, ignoring
                    // case, it counts as a mixer. Anything else is a plain PC.
                    if (computer.ToLower() == System.Net.Dns.GetHostName().ToLower())
                    {
                        Console.WriteLine("\n>>>>>>>>>>>> Found Me       [{0}] On local Network <<<<<<<<<<<\n", computer);
                    }
                    else if (String.Compare(computer, 0, Galritra.Globals.STR_EcoMixerHostName, 0, 8, true) == 0)
                    {
                        Console.WriteLine("\n************ Found EcoMixer [{0}] On local Network *********\n", computer);
                    }
                    else
                    {
                        Console.WriteLine("Found PC [{0}] On local Network", computer);
                    }
                }
                // ReSharper disable once RedundantAssignment
                Console.WriteLine("\n");
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred trying to access the network computers {0} ", e);
                BaseObject.dumpStack();
            }
        }

        /// <summary>
        /// Returns the switch value, or 0 when SvID is not in SvMap, so a missing entry looks the
        /// same as a stored 0. A non-switch variable makes the cast throw.
        /// </summary>
        public byte GetSwitchValue(StateVariablesIds.StateVariableIDs.AudioDeviceIDs svID)
        {
            StateVars SwitchSv;
            byte returnValue = 0;
            if (SvMap.TryGetValue(svID, out SwitchSv))
            {
                returnValue = ((StateVarsSwitch)SwitchSv).Data;
            }
            return returnValue;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// A null bus name is replaced by the variable's DefaultData before notifying. An empty
        /// string counts as a real name and is kept.
        /// </summary>
        public void SetBus_RightBusName(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                StateVars CurrentSv;
                SvMap.TryGetValue(SvID, out CurrentSv);
                if (((StateVarsString)CurrentSv).Data == null)
                {
                    ((StateVarsString)CurrentSv).Data = ((StateVarsString)CurrentSv).DefaultData;
                }
                CurrentSv.NotifySubscriber();
            }
            catch (Exception e)
            {
                Logger.Write("SetBus_RightBusName Error", "General");
                Logger.Write(e.ToString(), "General");
                BaseObject.dumpStack();
            }
        }

        /// <summary>
        /// Handles a change to a bus mode rotary. It clears any output solo, mirrors the mode into
        /// a linked variable when the pair switch reads 1, sets the bus colour, forces mix output
        /// off for Projection, updates every input channel and then processes the bus modes.
        /// </summary>
        public void SetBus_RightMode(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                StateVars CurrentSv;
                SvMap.TryGetValue(SvID, out CurrentSv);
                var OutputMode = (StateVariablesIds.StateVariableIDs.OutputChannelBusModes)(((StateVarsSwitch)CurrentSv).Data);
                CurrentSv.NotifySubscriber();
                //Which of the Rotaries was updated
                ushort RightSideModeId = (ushort)(SvID - StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Bus_2_Mode);
                ushort BusNumber = RightSideModeId;
                ushort devisor = 2;
                ushort LeftSideModeId = RightSideModeId; //Bus_2_Mode becomes Bus_1_Mode
                // Integer division maps two neighbouring bus indexes to one pair. For example,
                // index 4 and index 5 both give pair 2.
                LeftSideModeId = (ushort)(RightSideModeId / devisor);

                // Any active output solo is cleared before the bus mode changes.
                if (OutputSoloCount != 0)
                {
                    MasterSoloClear(0);
                }

                //Update The Associated output bus
                OutputChannel UpdateBus = (OutputChannel)findOpChannelObj(RightSideModeId);
                SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)((ushort)StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Bus_1_2_Mode + LeftSideModeId), out CurrentSv);
                // The pair is read from Bus_1_2_Mode + pair. Only when that value is 1 is the mode
                // copied to a second variable, whose id is pair*2 plus a fixed offset. For
                // example, pair 2 gives 4 + 205 = 209.
                if (((StateVarsSwitch)CurrentSv).Data == (byte)1)
                {
                    LeftSideModeId *= 2;
                    LeftSideModeId += 205;

                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)LeftSideModeId + 0, out CurrentSv);
                    ((StateVarsSwitch)CurrentSv).SetAndNotify((byte)OutputMode);
                }
                // The colour is set from the new mode whether or not the pair check above passed.
                UpdateBus.SetBusColourFunction((ushort)OutputMode);

                //Mixoutput spoof
                if (OutputMode == StateVariablesIds.StateVariableIDs.OutputChannelBusModes.Projection)
                {
                    //if you select projection, then mixoutput is disabled
                    StateVars MixOutputSvCopy;
                    UpdateBus.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.OutputChannelSvIds.MixoutputSelect, out MixOutputSvCopy);
                    // A SpoofSwitch aimed at this bus's MixoutputSelect variable, with this device
                    // as sender, is given the value 0 and sent. This turns mix output off without
                    // changing the bus's own stored variable here.
                    SpoofSwitch MixOutputSv = new SpoofSwitch(UpdateBus);
                    MixOutputSv.SetServer(UpdateBus.Handle, (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSvIds.MixoutputSelect, this.Handle);
                    MixOutputSv.Data = 0;
                    MixOutputSv.SpoofData();
                    MixOutputSv.SendSpoof();
                }


                //tell all input channels to update their buses
                for (int i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
                {
                    // Every input channel from MinInputChannels to MaxInputChannels - 1 is told
                    // about the new mode with the unhalved bus index. A missing name would leave
                    // CurrentObject null, and the exception would go to the catch below.
                    BaseObject CurrentObject;
                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out CurrentObject);
                    ((InputChannel)CurrentObject).ProcessNewBusModes(BusNumber, OutputMode);
                }
                // PostProcessBuses is set on every call. During a bus automation recall only the
                // flag is left set, and processBusModes runs later instead of for each change.
                PostProcessBuses = true;

                // [06-11-2019] Avoid these intermideate BusSends registers within
                // Automation recall calls - will be called at completion
                if (BusAutoMationRecall == false)
                {
                    processBusModes();
                }
            }
            catch (Exception e)
            {
                // Errors from any step are logged with a stack dump. Steps already done before the
                // error, such as a cleared solo or a new colour, are not undone.
                Logger.Write("SetBus_RightMode Error", "General");
                Logger.Write(e.ToString(), "General");
                BaseObject.dumpStack();
            }
        }
        #endregion

#region Timing Test control
        /// <summary>
        /// Programs eight fixed patch entries in the FPGA map. For each entry PatchAddr and
        /// PatchData are set and then UpdateFpga is called, so both fields must hold the new pair
        /// before each call. The listed comments give the routing each entry stands for.
        /// </summary>
        private void SetupPertoSharkMap()
        {
            //DSPmapping
            //U45|Input_17_FAT_D      => Input_17_FAT_C      193
            //U45|Input_18_FAT_D      => Input_18_FAT_C      194
            //U45|Input_19_FAT_D      => Input_19_FAT_C      195
            //U45|Input_20_FAT_D      => Input_20_FAT_C      196
            LocalPerToSharkMapDriver.PatchAddr = 186;
            LocalPerToSharkMapDriver.PatchData = 2104;
            // The first entry is pushed before the fields are overwritten for the next one, so
            // each call follows its own pair of assignments.
            LocalPerToSharkMapDriver.UpdateFpga();
            //U45|Input_17_Delay_D    => Input_17_Delay_C    193
            //U45|Input_18_Delay_D    => Input_18_Delay_C    194
            //U45|Input_19_Delay_D    => Input_19_Delay_C    195
            //U45|Input_20_Delay_D    => Input_20_Delay_C    196
            LocalPerToSharkMapDriver.PatchAddr = 250;
            LocalPerToSharkMapDriver.PatchData = 2105;
            LocalPerToSharkMapDriver.UpdateFpga();
            //U45|Input_17_EQ_D       => Input_17_EQ_C       193
            //U45|Input_18_EQ_D       => Input_18_EQ_C       194
            //U45|Input_19_EQ_D       => Input_19_EQ_C       195
            //U45|Input_20_EQ_D       => Input_20_EQ_C       196
            LocalPerToSharkMapDriver.PatchAddr = 314;
            LocalPerToSharkMapDriver.PatchData = 2106;
            LocalPerToSharkMapDriver.UpdateFpga();
            //U45|EQ_17_D             => EQ_17_C             193
            //U45|EQ_18_D             => EQ_18_C             194
            //U45|EQ_19_D             => EQ_19_C             195
            //U45|EQ_20_D             => EQ_20_C             196
            LocalPerToSharkMapDriver.PatchAddr = 378;
            LocalPerToSharkMapDriver.PatchData = 2107;
            LocalPerToSharkMapDriver.UpdateFpga();
            //U45|Bus_17_FAT_D        => Bus_17_FAT_C        193
            //U45|Bus_18_FAT_D        => Bus_18_FAT_C        194
            //U45|Bus_19_FAT_D        => Bus_19_FAT_C        195
            //U45|Bus_20_FAT_D        => Bus_20_FAT_C        196
            LocalPerToSharkMapDriver.PatchAddr = 190;
            LocalPerToSharkMapDriver.PatchData = 2108;
            LocalPerToSharkMapDriver.UpdateFpga();
            //U45|Bus_17_Delay_D      => Bus_17_Delay_C      193
            //U45|Bus_18_Delay_D      => Bus_18_Delay_C      194
            //U45|Bus_19_Delay_D      => Bus_19_Delay_C      195
            //U45|Bus_20_Delay_D      => Bus_20_Delay_C      196
            LocalPerToSharkMapDriver.PatchAddr = 254;
            LocalPerToSharkMapDriver.PatchData = 2109;
            LocalPerToSharkMapDriver.UpdateFpga();
            //U45|Bus_17_EQ_D         => Bus_17_EQ_C         193
            //U45|Bus_18_EQ_D         => Bus_18_EQ_C         194
            //U45|Bus_19_EQ_D         => Bus_19_EQ_C         195
            //U45|Bus_20_EQ_D         => Bus_20_EQ_C         196
            LocalPerToSharkMapDriver.PatchAddr = 318;
            LocalPerToSharkMapDriver.PatchData = 2110;
            LocalPerToSharkMapDriver.UpdateFpga();
            //U45|EQ_17_D             => EQ_17_C             193
            //U45|EQ_18_D             => EQ_18_C             194
            //U45|EQ_19_D             => EQ_19_C             195
            //U45|EQ_20_D             => EQ_20_C             196
            LocalPerToSharkMapDriver.PatchAddr = 382;
            LocalPerToSharkMapDriver.PatchData = 2111;
            // This is the eighth and last write. The method returns straight after it without
            // reading anything back.
            LocalPerToSharkMapDriver.UpdateFpga();
        }

#endregion //Timing Test control
    }
}
