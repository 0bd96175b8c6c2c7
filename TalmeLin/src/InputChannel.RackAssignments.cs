/*
 * Reroutes an input channel's audio patches when rack sockets are reassigned or cleared, and
 * restores its resettable state to defaults. Each reassignment stores the new patch number in
 * SavedPatchsV and then calls a Process method with a state-variable id and false.
 * ResetRackInputAssignments and ResetRackOutputAssignments choose which of the channel's patches
 * fall inside the given rack's numeric range. RemoteSocketAssignment turns a rack type and socket
 * into a patch through RemoteSocketAssignmentExtracted (input patches) or
 * RemoteSocketAssignmentExtracted1 (output patches). TestAndClearOutputPatch sets a matching
 * output patch back to 0 and pushes the change into Micdriver before Micdriver.ProcessOutputpatch
 * runs.
 */
using System.Windows;
using System.Windows.Controls;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Galritra;
using SharedResources;
using Microsoft.CSharp;
using static TalmeLin.DspDriver;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;





namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// Re-applies at most one input patch that belongs to the given rack. For each rack type
        /// the tests run Main A, then Main B, then insert return as an else-if chain, so only the
        /// first patch found in range is reprocessed. Example: with RackType DANTE, Main A on an
        /// analog socket and Main B on DANTE_INPUT_3, only Main B is processed, and the insert
        /// return is not checked. TabMode values without a case store NewPatch and do nothing else.
        /// </summary>
        public void ResetRackInputAssignments(TabMode RackType,InputAudioPatch NewPatch)
        {
            // Written before the switch, so it holds NewPatch even when no patch matches. The
            // Process calls below receive only an id and false, and this is the only place
            // NewPatch is stored.
            SavedPatchsV.Data = (ushort)NewPatch;

            switch (RackType)
            {
                case TabMode.ANALOG:
                    // Range tests are inclusive at both ends and compare raw numbers, so any
                    // InputAudioPatch whose value lies between DUGAN_INPUT_1 and DUGAN_INPUT_32
                    // counts as part of the ANALOG rack.
                    if ((MicInputSection.InputMainA_AudioPatchSv.Data >= (ushort)InputAudioPatch.DUGAN_INPUT_1) && (MicInputSection.InputMainA_AudioPatchSv.Data <= (ushort)InputAudioPatch.DUGAN_INPUT_32))
                    { MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputChannelSvIds.MainBtnA_PatchSelectHMIAction, false); }
                    else if ((MicInputSection.InputMainB_AudioPatchSv.Data >= (ushort)InputAudioPatch.DUGAN_INPUT_1) && (MicInputSection.InputMainB_AudioPatchSv.Data <= (ushort)InputAudioPatch.DUGAN_INPUT_32))
                    { MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputChannelSvIds.MainBtnB_PatchSelectHMIAction, false); }
                    else if ((InsertReturnAudio_PatchSv.Data >= (ushort)InputAudioPatch.DUGAN_INPUT_1) && (InsertReturnAudio_PatchSv.Data <= (ushort)InputAudioPatch.DUGAN_INPUT_32))
                    { ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false); }
                    break;

                case TabMode.CAT_5:
                    // The order is the same as for ANALOG, but CAT_5 uses the 64-wide range
                    // CAT_5_INPUT_1 to CAT_5_INPUT_64.
                    if ((MicInputSection.InputMainA_AudioPatchSv.Data >= (ushort)InputAudioPatch.CAT_5_INPUT_1) && (MicInputSection.InputMainA_AudioPatchSv.Data <= (ushort)InputAudioPatch.CAT_5_INPUT_64))
                    { MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputChannelSvIds.MainBtnA_PatchSelectHMIAction, false); }
                    else if ((MicInputSection.InputMainB_AudioPatchSv.Data >= (ushort)InputAudioPatch.CAT_5_INPUT_1) && (MicInputSection.InputMainB_AudioPatchSv.Data <= (ushort)InputAudioPatch.CAT_5_INPUT_64))
                    { MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputChannelSvIds.MainBtnB_PatchSelectHMIAction, false); }
                    else if ((InsertReturnAudio_PatchSv.Data >= (ushort)InputAudioPatch.CAT_5_INPUT_1) && (InsertReturnAudio_PatchSv.Data <= (ushort)InputAudioPatch.CAT_5_INPUT_64))
                    { ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false); }
                    break;

                case TabMode.DANTE:
                    if ((MicInputSection.InputMainA_AudioPatchSv.Data >= (ushort)InputAudioPatch.DANTE_INPUT_1) && (MicInputSection.InputMainA_AudioPatchSv.Data <= (ushort)InputAudioPatch.DANTE_INPUT_64))
                    { MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputChannelSvIds.MainBtnA_PatchSelectHMIAction, false); }
                    else if ((MicInputSection.InputMainB_AudioPatchSv.Data >= (ushort)InputAudioPatch.DANTE_INPUT_1) && (MicInputSection.InputMainB_AudioPatchSv.Data <= (ushort)InputAudioPatch.DANTE_INPUT_64))
                    { MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputChannelSvIds.MainBtnB_PatchSelectHMIAction, false); }
                    else if ((InsertReturnAudio_PatchSv.Data >= (ushort)InputAudioPatch.DANTE_INPUT_1) && (InsertReturnAudio_PatchSv.Data <= (ushort)InputAudioPatch.DANTE_INPUT_64))
                    { ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false); }
                    break;

                // Only the A_MADI range is tested. A MADI patch numbered outside A_MADI_INPUT_1 to
                // A_MADI_INPUT_64 is not reprocessed here.
                case TabMode.MADI:
                    if ((MicInputSection.InputMainA_AudioPatchSv.Data >= (ushort)InputAudioPatch.A_MADI_INPUT_1) && (MicInputSection.InputMainA_AudioPatchSv.Data <= (ushort)InputAudioPatch.A_MADI_INPUT_64))
                    { MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputChannelSvIds.MainBtnA_PatchSelectHMIAction, false); }
                    else if ((MicInputSection.InputMainB_AudioPatchSv.Data >= (ushort)InputAudioPatch.A_MADI_INPUT_1) && (MicInputSection.InputMainB_AudioPatchSv.Data <= (ushort)InputAudioPatch.A_MADI_INPUT_64))
                    { MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputChannelSvIds.MainBtnB_PatchSelectHMIAction, false); }
                    else if ((InsertReturnAudio_PatchSv.Data >= (ushort)InputAudioPatch.A_MADI_INPUT_1) && (InsertReturnAudio_PatchSv.Data <= (ushort)InputAudioPatch.A_MADI_INPUT_64))
                    { ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false); }
                    break;

                case TabMode.AVIOM:
                    if ((MicInputSection.InputMainA_AudioPatchSv.Data >= (ushort)InputAudioPatch.AVIOM_1) && (MicInputSection.InputMainA_AudioPatchSv.Data <= (ushort)InputAudioPatch.AVIOM_64))
                    { MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputChannelSvIds.MainBtnA_PatchSelectHMIAction, false); }
                    else if ((MicInputSection.InputMainB_AudioPatchSv.Data >= (ushort)InputAudioPatch.AVIOM_1) && (MicInputSection.InputMainB_AudioPatchSv.Data <= (ushort)InputAudioPatch.AVIOM_64))
                    { MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputChannelSvIds.MainBtnB_PatchSelectHMIAction, false); }
                    else if ((InsertReturnAudio_PatchSv.Data >= (ushort)InputAudioPatch.AVIOM_1) && (InsertReturnAudio_PatchSv.Data <= (ushort)InputAudioPatch.AVIOM_64))
                    { ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false); }
                    break;

                case TabMode.NA:
                    // NA is not one range. It matches the two single values NA_MIC_1 and NA_MIC_2,
                    // plus TALK_1 to TALK_3. Example: Main A on TALK_2 matches through the range
                    // test, and on NA_MIC_2 through the equality test.
                    if ((MicInputSection.InputMainA_AudioPatchSv.Data == (ushort)InputAudioPatch.NA_MIC_1) || (MicInputSection.InputMainA_AudioPatchSv.Data == (ushort)InputAudioPatch.NA_MIC_2) || ((MicInputSection.InputMainA_AudioPatchSv.Data >= (ushort)InputAudioPatch.TALK_1) && (MicInputSection.InputMainA_AudioPatchSv.Data <= (ushort)InputAudioPatch.TALK_3)))
                    { MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputChannelSvIds.MainBtnA_PatchSelectHMIAction, false); }
                    else if ((MicInputSection.InputMainB_AudioPatchSv.Data == (ushort)InputAudioPatch.NA_MIC_1) || (MicInputSection.InputMainB_AudioPatchSv.Data == (ushort)InputAudioPatch.NA_MIC_2) || ((MicInputSection.InputMainB_AudioPatchSv.Data >= (ushort)InputAudioPatch.TALK_1) && (MicInputSection.InputMainB_AudioPatchSv.Data <= (ushort)InputAudioPatch.TALK_3)))
                    { MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputChannelSvIds.MainBtnB_PatchSelectHMIAction, false); }
                    else if ((InsertReturnAudio_PatchSv.Data == (ushort)InputAudioPatch.NA_MIC_1) || (InsertReturnAudio_PatchSv.Data == (ushort)InputAudioPatch.NA_MIC_2) || ((InsertReturnAudio_PatchSv.Data >= (ushort)InputAudioPatch.TALK_1) && (InsertReturnAudio_PatchSv.Data <= (ushort)InputAudioPatch.TALK_3)))
                    { ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false); }
                    break;
            }
        }

        /// <summary>
        /// This is the output counterpart of ResetRackInputAssignments. Here the three tests are
        /// separate ifs, so insert send, direct out and main output are each reprocessed whenever
        /// they fall in the rack's range. Example: with DANTE and all three on DANTE_OUTPUT_n,
        /// three Process calls run in that order after a single write to SavedPatchsV.
        /// </summary>
        public void ResetRackOutputAssignments(TabMode RackType, OutputAudioPatch NewPatch)
        {
            SavedPatchsV.Data = (ushort)NewPatch;

            switch (RackType)
            {
                case TabMode.ANALOG:
                    // For ANALOG the output bounds are the OutputAudioPatch members DUGAN_INPUT_1
                    // and DUGAN_INPUT_32. Matching is by numeric range, inclusive.
                    if ((InsertSendAudio_PatchSv.Data >= (ushort)OutputAudioPatch.DUGAN_INPUT_1) && (InsertSendAudio_PatchSv.Data <= (ushort)OutputAudioPatch.DUGAN_INPUT_32))
                    { ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertSendPatch, false); }
                    if ((DirectOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.DUGAN_INPUT_1) && (DirectOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.DUGAN_INPUT_32))
                    { ProcessDirectOut_PatchChange((ushort)InputChannelSvIds.DirectOutputPatch, false); }
                    if ((MainOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.DUGAN_INPUT_1) && (MainOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.DUGAN_INPUT_32))
                    { ProcessMainOutput_PatchChange((ushort)InputChannelSvIds.MainPatch, false); }
                    break;

                case TabMode.CAT_5:
                    if ((InsertSendAudio_PatchSv.Data >= (ushort)OutputAudioPatch.CAT_5_INPUT_1) && (InsertSendAudio_PatchSv.Data <= (ushort)OutputAudioPatch.CAT_5_INPUT_64))
                    { ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertSendPatch, false); }
                    if ((DirectOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.CAT_5_INPUT_1) && (DirectOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.CAT_5_INPUT_64))
                    { ProcessDirectOut_PatchChange((ushort)InputChannelSvIds.DirectOutputPatch, false); }
                    if ((MainOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.CAT_5_INPUT_1) && (MainOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.CAT_5_INPUT_64))
                    { ProcessMainOutput_PatchChange((ushort)InputChannelSvIds.MainPatch, false); }
                    break;

                case TabMode.DANTE:
                    // DANTE is the only network rack here whose output bounds use the DANTE_OUTPUT
                    // members rather than input-named ones.
                    if ((InsertSendAudio_PatchSv.Data >= (ushort)OutputAudioPatch.DANTE_OUTPUT_1) && (InsertSendAudio_PatchSv.Data <= (ushort)OutputAudioPatch.DANTE_OUTPUT_64))
                    { ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertSendPatch, false); }
                    if ((DirectOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.DANTE_OUTPUT_1) && (DirectOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.DANTE_OUTPUT_64))
                    { ProcessDirectOut_PatchChange((ushort)InputChannelSvIds.DirectOutputPatch, false); }
                    if ((MainOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.DANTE_OUTPUT_1) && (MainOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.DANTE_OUTPUT_64))
                    { ProcessMainOutput_PatchChange((ushort)InputChannelSvIds.MainPatch, false); }
                    break;

                case TabMode.MADI:
                    if ((InsertSendAudio_PatchSv.Data >= (ushort)OutputAudioPatch.A_MADI_INPUT_1) && (InsertSendAudio_PatchSv.Data <= (ushort)OutputAudioPatch.A_MADI_INPUT_64))
                    { ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertSendPatch, false); }
                    if ((DirectOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.A_MADI_INPUT_1) && (DirectOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.A_MADI_INPUT_64))
                    { ProcessDirectOut_PatchChange((ushort)InputChannelSvIds.DirectOutputPatch, false); }
                    if ((MainOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.A_MADI_INPUT_1) && (MainOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.A_MADI_INPUT_64))
                    { ProcessMainOutput_PatchChange((ushort)InputChannelSvIds.MainPatch, false); }
                    break;

                case TabMode.NA:
                    // One numeric span runs from NA_SPEAKER_OUT_1 through NA_HEAD_PHONE_OUT_8, so
                    // every OutputAudioPatch value between those two members matches.
                    if ((InsertSendAudio_PatchSv.Data >= (ushort)OutputAudioPatch.NA_SPEAKER_OUT_1) && (InsertSendAudio_PatchSv.Data <= (ushort)OutputAudioPatch.NA_HEAD_PHONE_OUT_8))
                    { ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertSendPatch, false); }
                    if ((DirectOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.NA_SPEAKER_OUT_1) && (DirectOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.NA_HEAD_PHONE_OUT_8))
                    { ProcessDirectOut_PatchChange((ushort)InputChannelSvIds.DirectOutputPatch, false); }
                    if ((MainOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.NA_SPEAKER_OUT_1) && (MainOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.NA_HEAD_PHONE_OUT_8))
                    { ProcessMainOutput_PatchChange((ushort)InputChannelSvIds.MainPatch, false); }
                    break;

                case TabMode.AVIOM:
                    if ((InsertSendAudio_PatchSv.Data >= (ushort)OutputAudioPatch.AVIOM_1) && (InsertSendAudio_PatchSv.Data <= (ushort)OutputAudioPatch.AVIOM_64))
                    { ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertSendPatch, false); }
                    if ((DirectOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.AVIOM_1) && (DirectOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.AVIOM_64))
                    { ProcessDirectOut_PatchChange((ushort)InputChannelSvIds.DirectOutputPatch, false); }
                    if ((MainOutputAudio_PatchSv.Data >= (ushort)OutputAudioPatch.AVIOM_1) && (MainOutputAudio_PatchSv.Data <= (ushort)OutputAudioPatch.AVIOM_64))
                    { ProcessMainOutput_PatchChange((ushort)InputChannelSvIds.MainPatch, false); }
                    break;

            }
        }

        /// <summary>
        /// Routes one rack socket to the channel path named by SocketType. Input paths (main,
        /// insert return) get their patch from RemoteSocketAssignmentExtracted, and output paths
        /// (insert send, direct out) from RemoteSocketAssignmentExtracted1. DuganPatch changes
        /// behaviour only for INSERT_SEND on a DANTE rack. SocketType values outside the four cases
        /// do nothing.
        /// </summary>
        public void RemoteSocketAssignment(SocketSourceType SocketType, TabMode RackType, ushort Socket,bool DuganPatch = false )
        {
            // Both start at zero so they are definitely assigned before being passed by ref to the
            // helpers.
            InputAudioPatch noTmp1 = 0;
            OutputAudioPatch noTmp2 = 0;

            switch (SocketType)
            {
                case SocketSourceType.MAIN_INPUT:
                    {
                        RemoteSocketAssignmentExtracted(RackType, Socket, ref noTmp1);
                        SavedPatchsV.Data = (ushort)noTmp1;

                        // A main input goes to whichever of A or B is selected. Switch_OFF sends
                        // it to A, and any other value sends it to B.
                        if (MicInputSection.Select_A_B_sv.Data == Switch_OFF)
                        { MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputChannelSvIds.MainBtnA_PatchSelectHMIAction, false); }
                        else
                        { MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputChannelSvIds.MainBtnB_PatchSelectHMIAction, false); }

                        break;
                    }

                case SocketSourceType.INSERT_RETURN:
                    {
                        RemoteSocketAssignmentExtracted(RackType, Socket, ref noTmp1);
                        SavedPatchsV.Data = (ushort)noTmp1;
                        ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false);
                        break;
                    }

                case SocketSourceType.INSERT_SEND:
                    {
                        // A Dugan patch builds a whole insert loop on one socket number. It turns
                        // the Dugan switch on, renames the rack's input and output sockets, sets
                        // the send and return sources, and updates the driver. Only then are the
                        // send and return patches applied and the insert switched on.
                        if ((RackType == TabMode.DANTE) && (DuganPatch))
                        {
                            DanDuganSwSv.Data = Switch_ON;
                            // Socket + 1 makes the names count from one. Socket 0 gives "From
                            // Dugan 1" and "To Dugan 1".
                            MyAudioDevice.Waves_IO_Rack.SetCustomInputSocketName(Socket, "From Dugan " + (Socket + 1));
                            MyAudioDevice.Waves_IO_Rack.SetCustomOutputSocketName(Socket, "To Dugan " + (Socket + 1));
                            // Each source value is first notified to subscribers and then copied
                            // into Micdriver, so the UI side and the driver hold the same value.
                            // The casts go through short into the driver's enum types.
                            InsertSendAudio_SourceSv.Data = (ushort)MixerSourceSelect.DANTE_SRC_16;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            Micdriver.InsertSendPatchDataSrcRef = (MixerSourceSelect)(short)InsertSendAudio_SourceSv.Data; // So that a Dugan patch remains the signal source for the insert send.
                            InsertReturnSourceSv.Data = 1;
                            InsertReturnSourceSv.NotifySubscriber();
                            Micdriver.InsertReturnSoureSrcRef = (InsertReturnSourceSelect)InsertReturnSourceSv.Data;
                            // The return source reaches the driver by an explicit send, while the
                            // send source is carried into the ProcessOutputpatch call that
                            // follows.
                            Micdriver.SendInsertreturnSrcValueChanged((short)Micdriver.InsertReturnSoureSrcRef);
                            Micdriver.ProcessOutputpatch();
                            // SavedPatchsV is rewritten between the two patch changes. Each
                            // Process call is made right after its own value is stored: first the
                            // output patch for the send, then the input patch for the return.
                            RemoteSocketAssignmentExtracted1(RackType, Socket, ref noTmp2);
                            SavedPatchsV.Data = (ushort)noTmp2;
                            ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false);
                            RemoteSocketAssignmentExtracted(RackType, Socket, ref noTmp1);
                            SavedPatchsV.Data = (ushort)noTmp1;
                            ProcessInputReturn_PatchChange((ushort)InputChannelSvIds.InsertSendPatch, false);
                            // The insert is switched on only after both patches are in place.
                            // ProcessInsert then runs to apply it.
                            InsertReturnSwSv.Data = Switch_ON;
                            ProcessInsert((ushort)InputChannelSvIds.InsertSelectorHMIAction, false);
                        }
                        else
                        {
                            // Without the Dugan setup, only the insert send patch changes and the
                            // Dugan switch is turned off. Sources and socket names set by an
                            // earlier Dugan call are left as they are.
                            RemoteSocketAssignmentExtracted1(RackType, Socket, ref noTmp2);
                            SavedPatchsV.Data = (ushort)noTmp2;
                            ProcessInsertSend_PatchChange((ushort)InputChannelSvIds.InsertReturnPatch, false);
                            DanDuganSwSv.Data = Switch_OFF;
                        }

                        // This is reached from both branches, so subscribers learn the Dugan
                        // switch state whichever path ran.
                        DanDuganSwSv.NotifySubscriber();
                        break;
                    }

                case SocketSourceType.DIRECT_OUT:
                    {
                        // Direct out uses the output-patch helper, as the insert send does.
                        RemoteSocketAssignmentExtracted1(RackType, Socket, ref noTmp2);
                        SavedPatchsV.Data = (ushort)noTmp2;
                        ProcessDirectOut_PatchChange((ushort)InputChannelSvIds.DirectOutputPatch, false);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Resets each state variable in SvMap that is marked DefaultsResetable and leaves the rest
        /// untouched. Each one is copied from its default before ProcessRestoreDefaultValues runs
        /// with its key, so that step is handed the variable already holding its default. Variables
        /// are visited in SvMap's enumeration order.
        /// </summary>
        public override void restoreDefaultValues()
        {
            foreach (var kvp in SvMap)
            {
                StateVars VarToUpdate = kvp.Value;
                if (VarToUpdate.DefaultsResetable)
                {
                    VarToUpdate.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)kvp.Key, VarToUpdate);
                }
            }


        }

        /// <summary>
        /// Frees one output patch number from this channel. The first of insert send, direct out
        /// and main output that holds PatchNumber is set to 0, and the others are left even if they
        /// hold it too. Example: PatchNumber 12 with direct out and main output both on 12 clears
        /// only direct out. PatchNumber 0 matches whichever path already sits at 0, starting with
        /// insert send.
        /// </summary>
        public void TestAndClearOutputPatch(int PatchNumber)
        {
            string strTmp;
            string strTmp1;

            // Data is compared as an int, so a negative PatchNumber never matches. The cast to
            // ushort below is reached only after a match.
            if (InsertSendAudio_PatchSv.Data == PatchNumber)
            {
                ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                // In this branch processOutputUsedPatch runs before the patch is zeroed. The
                // direct and main branches zero first and call it afterwards, but every branch
                // passes PatchNumber, not the stored value.
                InsertSendAudio_PatchSv.Data = 0;
                InsertSendAudio_PatchSv.NotifySubscriber();
                ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data, out strTmp, out strTmp1);
                // An empty name from the lookup falls back to STR_SendOutPatch, so the label is
                // not left blank.
                if (strTmp1 == "")
                {
                    strTmp1 = STR_SendOutPatch;
                }
                InsertSendPatchNameSv.Data = strTmp1;
                InsertSendPatchNameSv.NotifySubscriber();

                // Patch and source are copied into Micdriver before ProcessOutputpatch, so the
                // driver works from the cleared patch.
                Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
                Micdriver.InsertSendPatchDataSrcRef = (MixerSourceSelect)(short)InsertSendAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();

                // Status flags are updated for insert send and direct out with value 0. The main
                // output branch ends after ProcessOutputpatch.
                UpdatesInputStaustFlags(0, InputChannelSvIds.InsertSendPatch, false, false);
            }
            else if (DirectOutputAudio_PatchSv.Data == PatchNumber)
            {
                DirectOutputAudio_PatchSv.Data = 0;
                DirectOutputAudio_PatchSv.NotifySubscriber();
                ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(DirectOutputAudio_PatchSv.Data, out strTmp, out strTmp1);

                if (strTmp1 == "")
                {
                    strTmp1 = STR_SendOutPatch;
                }
                DirectOutputPatchNameSv.Data = strTmp1;
                DirectOutputPatchNameSv.NotifySubscriber();


                Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                Micdriver.DirectOutputAssignPatchSrcRef = (MixerSourceSelect)(short)DirectOutputAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();

                UpdatesInputStaustFlags(0, InputChannelSvIds.DirectOutputPatch, false, false);
            }
            else if (MainOutputAudio_PatchSv.Data == PatchNumber)
            {
                // This branch follows the same zero, notify, rename and driver-update order as
                // direct out.
                MainOutputAudio_PatchSv.Data = 0;
                MainOutputAudio_PatchSv.NotifySubscriber();
                ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out strTmp, out strTmp1);

                if (strTmp1 == "")
                {
                    strTmp1 = STR_SendOutPatch;
                }
                MainOutputPatchNameSv.Data = strTmp1;
                MainOutputPatchNameSv.NotifySubscriber();

                Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
                Micdriver.MainOutputAssignPatchSrcRef = (MixerSourceSelect)(short)MainOutputAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();

            }


        }


        /// <summary>
        /// Has the same shape as the Process calls made in this file: a state-variable id plus a
        /// flag that defaults to false. Every call here passes false explicitly.
        /// </summary>
        public delegate void CommandHandler(ushort SvID, bool FromAutoMationFlag = false);

        /// <summary>
        /// Holds four values copied as given by the constructor: a ushort number, a name, a float
        /// position and an on value stored as a byte.
        /// </summary>
        class cAssignVcaTo
        {
            public ushort LvcaNumber;
            public string LvcaName;
            public float LVcaPos;
            public byte LVcaOn;


            public cAssignVcaTo(ushort vcaNunber, string vcaName, float VcaPos, byte VcaOn)
            {
                this.LvcaNumber = vcaNunber;
                this.LvcaName = vcaName;
                this.LVcaPos = VcaPos;
                this.LVcaOn = VcaOn;
            }



        }

        /// <summary>
        /// Has the same shape as cAssignVcaTo, with fields prefixed LDG: number, name, float
        /// position and a byte on value, all copied unchanged by the constructor.
        /// </summary>
        class cAssignDGTo
        {

            public ushort LDGNumber;
            public string LDGName;
            public float LDGPos;
            public byte LDGOn;


            public cAssignDGTo(ushort DGNumber, string DGName, float DGPos, byte DGOn)
            {
                this.LDGNumber = DGNumber;
                this.LDGName = DGName;
                this.LDGPos = DGPos;
                this.LDGOn = DGOn;
            }



        }





        /// <summary>
        /// Values are set explicitly, so reordering the members does not change the number each one
        /// stands for.
        /// </summary>
        private enum PatchType
        {
            DirectSrc = 0,
            InsertSrc = 1,
            InsertBtn = 2,
            InsertRtnPatch = 3,
            DirectPatch = 4,
            SendPatch = 5
        }

    }
}
