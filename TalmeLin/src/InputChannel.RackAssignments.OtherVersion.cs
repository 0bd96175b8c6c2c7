/*
 * Re-applies or reassigns this input channel's audio patches when a rack's patches change or a
 * socket is assigned remotely, and clears an output patch matched by number. Each TabMode owns a
 * fixed range of patch numbers, for example Slot9_16 covers 1–64 on both the input and output
 * side, and the reset methods use these ranges to decide which of the channel's patch state
 * variables belong to the rack. No patch is ever passed to a process method as an argument: it is
 * written to SavedPatchsV just before each Process…PatchChange or ProcessInputMainA/B_AudioPatch
 * call. The file also restores resettable state variables to their defaults and declares small
 * helper types.
 */
using System.Collections.Generic;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using static TalmeLin.DspDriver;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// Stores NewPatch in SavedPatchsV, then takes the first of main input A, main input B and
        /// insert return whose current patch lies in RackType's input range and re-runs only that
        /// one's processing, with id 18, 19 or 7; any later match is not processed in the same
        /// call. Example: with Slot9_16, main A on 200 and main B on 40, only main B is processed,
        /// because 40 lies in 1–64. A TabMode without a case here, such as MetOsc_30OscMet, only
        /// updates SavedPatchsV.
        /// </summary>
        public void ResetRackInputAssignments(TabMode RackType, InputAudioPatch NewPatch)
        {
            SavedPatchsV.Data = (ushort)NewPatch;
            switch (RackType)
            {
                case TabMode.Slot1_4:
                    // The Slot1_4 input range 203–234 holds 32 patches, while Slot1_8, Slot9_16,
                    // Slot9_12 and Slot5_8 each span 64.
                    if (MicInputSection.InputMainA_AudioPatchSv.Data >= 203 && MicInputSection.InputMainA_AudioPatchSv.Data <= 234)
                    {
                        MicInputSection.ProcessInputMainA_AudioPatch(18);
                        return;
                    }

                    if (MicInputSection.InputMainB_AudioPatchSv.Data >= 203 && MicInputSection.InputMainB_AudioPatchSv.Data <= 234)
                    {
                        MicInputSection.ProcessInputMainB_AudioPatch(19);
                        return;
                    }

                    if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
                    {
                        ProcessInputReturn_PatchChange(7);
                        return;
                    }

                    break;
                case TabMode.Slot1_8:
                    if (MicInputSection.InputMainA_AudioPatchSv.Data >= 129 && MicInputSection.InputMainA_AudioPatchSv.Data <= 192)
                    {
                        MicInputSection.ProcessInputMainA_AudioPatch(18);
                        return;
                    }

                    if (MicInputSection.InputMainB_AudioPatchSv.Data >= 129 && MicInputSection.InputMainB_AudioPatchSv.Data <= 192)
                    {
                        MicInputSection.ProcessInputMainB_AudioPatch(19);
                        return;
                    }

                    if (InsertReturnAudio_PatchSv.Data >= 129 && InsertReturnAudio_PatchSv.Data <= 192)
                    {
                        ProcessInputReturn_PatchChange(7);
                        return;
                    }

                    break;
                case TabMode.Slot9_16:
                    if (MicInputSection.InputMainA_AudioPatchSv.Data >= 1 && MicInputSection.InputMainA_AudioPatchSv.Data <= 64)
                    {
                        MicInputSection.ProcessInputMainA_AudioPatch(18);
                        return;
                    }

                    if (MicInputSection.InputMainB_AudioPatchSv.Data >= 1 && MicInputSection.InputMainB_AudioPatchSv.Data <= 64)
                    {
                        MicInputSection.ProcessInputMainB_AudioPatch(19);
                        return;
                    }

                    if (InsertReturnAudio_PatchSv.Data >= 1 && InsertReturnAudio_PatchSv.Data <= 64)
                    {
                        ProcessInputReturn_PatchChange(7);
                        return;
                    }

                    break;
                case TabMode.Slot9_12:
                    if (MicInputSection.InputMainA_AudioPatchSv.Data >= 65 && MicInputSection.InputMainA_AudioPatchSv.Data <= 128)
                    {
                        MicInputSection.ProcessInputMainA_AudioPatch(18);
                        return;
                    }

                    if (MicInputSection.InputMainB_AudioPatchSv.Data >= 65 && MicInputSection.InputMainB_AudioPatchSv.Data <= 128)
                    {
                        MicInputSection.ProcessInputMainB_AudioPatch(19);
                        return;
                    }

                    if (InsertReturnAudio_PatchSv.Data >= 65 && InsertReturnAudio_PatchSv.Data <= 128)
                    {
                        ProcessInputReturn_PatchChange(7);
                        return;
                    }

                    break;
                case TabMode.Slot5_8:
                    if (MicInputSection.InputMainA_AudioPatchSv.Data >= 235 && MicInputSection.InputMainA_AudioPatchSv.Data <= 298)
                    {
                        MicInputSection.ProcessInputMainA_AudioPatch(18);
                        return;
                    }

                    if (MicInputSection.InputMainB_AudioPatchSv.Data >= 235 && MicInputSection.InputMainB_AudioPatchSv.Data <= 298)
                    {
                        MicInputSection.ProcessInputMainB_AudioPatch(19);
                        return;
                    }

                    if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
                    {
                        ProcessInputReturn_PatchChange(7);
                        return;
                    }

                    break;
                case TabMode.Input_Ouput:
                    // && binds tighter than ||, so this is two ranges: 193–202 and 299–301.
                    // Together with the slot ranges they cover input patches 1–301 with no
                    // overlap, so a patch in that span belongs to exactly one rack type.
                    if (MicInputSection.InputMainA_AudioPatchSv.Data >= 193 &&
                        MicInputSection.InputMainA_AudioPatchSv.Data <= 202 ||
                        MicInputSection.InputMainA_AudioPatchSv.Data >= 299 &&
                        MicInputSection.InputMainA_AudioPatchSv.Data <= 301)
                    {
                        MicInputSection.ProcessInputMainA_AudioPatch(18);
                        return;
                    }

                    if (MicInputSection.InputMainB_AudioPatchSv.Data >= 193 &&
                        MicInputSection.InputMainB_AudioPatchSv.Data <= 202 ||
                        MicInputSection.InputMainB_AudioPatchSv.Data >= 299 &&
                        MicInputSection.InputMainB_AudioPatchSv.Data <= 301)
                    {
                        MicInputSection.ProcessInputMainB_AudioPatch(19);
                        return;
                    }

                    if (InsertReturnAudio_PatchSv.Data >= 193 && InsertReturnAudio_PatchSv.Data <= 202 ||
                        InsertReturnAudio_PatchSv.Data >= 299 && InsertReturnAudio_PatchSv.Data <= 301)
                    {
                        ProcessInputReturn_PatchChange(7);
                    }

                    break;
            }
        }

        /// <summary>
        /// Unlike the input version, the insert send, direct output and main output tests are
        /// independent. Every path whose patch lies in the rack's output range is re-processed,
        /// with ids 8, 10 and 22, and all of them use the single SavedPatchsV value set on entry.
        /// Example: with Slot1_8, insert send on 130, direct out on 10 and main out on 150, the
        /// insert send and main output are processed and the direct out is skipped.
        /// </summary>
        public void ResetRackOutputAssignments(TabMode RackType, OutputAudioPatch NewPatch)
        {
            SavedPatchsV.Data = (ushort)NewPatch;
            switch (RackType)
            {
                case TabMode.Slot1_4:
                    // From Slot1_4 on, the output ranges start two below the input ones (201
                    // against 203, 233 against 235). Input_Ouput covers only 193–200 here, and
                    // there is no 299–301 range.
                    if (InsertSendAudio_PatchSv.Data >= 201 && InsertSendAudio_PatchSv.Data <= 232)
                    {
                        ProcessInsertSend_PatchChange(8);
                    }

                    if (DirectOutputAudio_PatchSv.Data >= 201 && DirectOutputAudio_PatchSv.Data <= 232)
                    {
                        ProcessDirectOut_PatchChange(10);
                    }

                    // The test is inverted: a main output patch outside the range breaks out of
                    // the switch, and one inside the range falls through to processing and
                    // returns.
                    if (MainOutputAudio_PatchSv.Data < 201 || MainOutputAudio_PatchSv.Data > 232)
                    {
                        break;
                    }

                    ProcessMainOutput_PatchChange(22);
                    return;
                case TabMode.Slot1_8:
                    if (InsertSendAudio_PatchSv.Data >= 129 && InsertSendAudio_PatchSv.Data <= 192)
                    {
                        ProcessInsertSend_PatchChange(8);
                    }

                    if (DirectOutputAudio_PatchSv.Data >= 129 && DirectOutputAudio_PatchSv.Data <= 192)
                    {
                        ProcessDirectOut_PatchChange(10);
                    }

                    if (MainOutputAudio_PatchSv.Data < 129 || MainOutputAudio_PatchSv.Data > 192)
                    {
                        break;
                    }

                    ProcessMainOutput_PatchChange(22);
                    return;
                case TabMode.Slot9_16:
                    if (InsertSendAudio_PatchSv.Data >= 1 && InsertSendAudio_PatchSv.Data <= 64)
                    {
                        ProcessInsertSend_PatchChange(8);
                    }

                    if (DirectOutputAudio_PatchSv.Data >= 1 && DirectOutputAudio_PatchSv.Data <= 64)
                    {
                        ProcessDirectOut_PatchChange(10);
                    }

                    if (MainOutputAudio_PatchSv.Data < 1 || MainOutputAudio_PatchSv.Data > 64)
                    {
                        break;
                    }

                    ProcessMainOutput_PatchChange(22);
                    return;
                case TabMode.Slot9_12:
                    if (InsertSendAudio_PatchSv.Data >= 65 && InsertSendAudio_PatchSv.Data <= 128)
                    {
                        ProcessInsertSend_PatchChange(8);
                    }

                    if (DirectOutputAudio_PatchSv.Data >= 65 && DirectOutputAudio_PatchSv.Data <= 128)
                    {
                        ProcessDirectOut_PatchChange(10);
                    }

                    if (MainOutputAudio_PatchSv.Data < 65 || MainOutputAudio_PatchSv.Data > 128)
                    {
                        break;
                    }

                    ProcessMainOutput_PatchChange(22);
                    return;
                case TabMode.Input_Ouput:
                    if (InsertSendAudio_PatchSv.Data >= 193 && InsertSendAudio_PatchSv.Data <= 200)
                    {
                        ProcessInsertSend_PatchChange(8);
                    }

                    if (DirectOutputAudio_PatchSv.Data >= 193 && DirectOutputAudio_PatchSv.Data <= 200)
                    {
                        ProcessDirectOut_PatchChange(10);
                    }

                    if (MainOutputAudio_PatchSv.Data < 193 || MainOutputAudio_PatchSv.Data > 200)
                    {
                        break;
                    }

                    ProcessMainOutput_PatchChange(22);
                    return;
                case TabMode.Slot5_8:
                    if (InsertSendAudio_PatchSv.Data >= 233 && InsertSendAudio_PatchSv.Data <= 296)
                    {
                        ProcessInsertSend_PatchChange(8);
                    }

                    if (DirectOutputAudio_PatchSv.Data >= 233 && DirectOutputAudio_PatchSv.Data <= 296)
                    {
                        ProcessDirectOut_PatchChange(10);
                    }

                    if (MainOutputAudio_PatchSv.Data < 233 || MainOutputAudio_PatchSv.Data > 296)
                    {
                        break;
                    }

                    ProcessMainOutput_PatchChange(22);
                    return;
            }
        }

        /// <summary>
        /// Routes a remotely chosen Socket on RackType to the channel path that SocketType selects.
        /// Input-side paths get their patch from RemoteSocketAssignmentExtracted and output-side
        /// paths from RemoteSocketAssignmentExtracted1, both filled through ref. DuganPatch is read
        /// only in the Dugan case.
        /// </summary>
        public void RemoteSocketAssignment(SocketSourceType SocketType, TabMode RackType, ushort Socket,
            bool DuganPatch = false)
        {
            // Both locals start at 0, so if a ref helper leaves one unassigned, patch 0 is what
            // gets written to SavedPatchsV.
            InputAudioPatch NewPatch = 0;
            OutputAudioPatch outputAudioPatch = 0;
            switch (SocketType)
            {
                case SocketSourceType.MicA_Select_SharedRtnSrc:
                    RemoteSocketAssignmentExtracted(RackType, Socket, ref NewPatch);
                    SavedPatchsV.Data = (ushort)NewPatch;
                    // The shared return source follows the A/B selector: Switch_OFF targets main
                    // input A and any other value targets main input B. Both calls pass false as
                    // the second argument, which the reset methods omit.
                    if (MicInputSection.Select_A_B_sv.Data == Switch_OFF)
                    {
                        MicInputSection.ProcessInputMainA_AudioPatch(18, false);
                        return;
                    }

                    MicInputSection.ProcessInputMainB_AudioPatch(19, false);
                    return;
                case SocketSourceType.InsertRtnIn:
                    RemoteSocketAssignmentExtracted(RackType, Socket, ref NewPatch);
                    SavedPatchsV.Data = (ushort)NewPatch;
                    ProcessInputReturn_PatchChange(7);
                    return;
                case SocketSourceType.Dugan:
                    // The full Dugan insert is built only for Slot5_8 with DuganPatch true. Any
                    // other rack, or a false flag, only patches the insert send and turns the
                    // Dugan switch off.
                    if (RackType == TabMode.Slot5_8 & DuganPatch)
                    {
                        DanDuganSwSv.Data = Switch_ON;
                        // Socket is zero-based but the labels are one-based: Socket 2 names both
                        // the input and the output socket with the same index "… Dugan 3".
                        MyAudioDevice.Waves_IO_Rack.SetCustomInputSocketName(Socket,
                            string.Format("From Dugan {0}", Socket + 1));
                        MyAudioDevice.Waves_IO_Rack.SetCustomOutputSocketName(Socket,
                            string.Format("To Dugan {0}", Socket + 1));
                        // insert send to dugan
                        InsertSendAudio_SourceSv.Data = 768;
                        // Each source state variable is set, its subscribers are notified, and
                        // then its value is copied into Micdriver, so listeners and the driver
                        // hold the same source.
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        Micdriver.InsertSendPatchDataSrcRef = (MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                        // insert return ro input source
                        InsertReturnSourceSv.Data = 1;
                        InsertReturnSourceSv.NotifySubscriber();
                        Micdriver.InsertReturnSoureSrcRef = (InsertReturnSourceSelect)InsertReturnSourceSv.Data;
                        // The return source is sent and the output patch processed only after both
                        // sources have been copied into Micdriver.
                        Micdriver.SendInsertreturnSrcValueChanged((short)Micdriver.InsertReturnSoureSrcRef);
                        Micdriver.ProcessOutputpatch();
                        // assign patch
                        RemoteSocketAssignmentExtracted1(RackType, Socket, ref outputAudioPatch);
                        SavedPatchsV.Data = (ushort)outputAudioPatch;
                        ProcessInsertSend_PatchChange(7);
                        RemoteSocketAssignmentExtracted(RackType, Socket, ref NewPatch);
                        SavedPatchsV.Data = (ushort)NewPatch;
                        ProcessInputReturn_PatchChange(8);
                        // The insert return switch is set on before ProcessInsert(68) runs.
                        InsertReturnSwSv.Data = Switch_ON;
                        ProcessInsert(68);
                    }
                    else
                    {
                        RemoteSocketAssignmentExtracted1(RackType, Socket, ref outputAudioPatch);
                        SavedPatchsV.Data = (ushort)outputAudioPatch;
                        ProcessInsertSend_PatchChange(7);
                        DanDuganSwSv.Data = Switch_OFF;
                    }

                    // Reached from both branches, so subscribers are notified once, after the
                    // Dugan switch holds its final value.
                    DanDuganSwSv.NotifySubscriber();
                    return;
                case SocketSourceType.DirectOutOut:
                    // Uses the output-side helper and process id 10, the same id that
                    // ResetRackOutputAssignments uses for the direct output.
                    RemoteSocketAssignmentExtracted1(RackType, Socket, ref outputAudioPatch);
                    SavedPatchsV.Data = (ushort)outputAudioPatch;
                    ProcessDirectOut_PatchChange(10);
                    return;
                default:
                    // Socket is added to the rack's output base, and each base is the lower bound
                    // that ResetRackOutputAssignments tests. Example: Slot9_12 with Socket 5 gives
                    // 70. Input_Ouput and both MetOsc modes give 0, and a sum above 65535 wraps in
                    // the ushort cast.
                    switch (RackType)
                    {
                        case TabMode.Slot1_4:
                            outputAudioPatch = (OutputAudioPatch)(ushort)(201 + Socket);
                            break;
                        case TabMode.Slot1_8:
                            outputAudioPatch = (OutputAudioPatch)(ushort)(129 + Socket);
                            break;
                        case TabMode.Slot9_16:
                            outputAudioPatch = (OutputAudioPatch)(ushort)(1 + Socket);
                            break;
                        case TabMode.Slot9_12:
                            outputAudioPatch = (OutputAudioPatch)(ushort)(65 + Socket);
                            break;
                        case TabMode.Slot5_8:
                            outputAudioPatch = (OutputAudioPatch)(ushort)(233 + Socket);
                            break;
                        case TabMode.Input_Ouput:
                        case TabMode.MetOsc_30OscMet:
                        case TabMode.MetOsc_31OscMet:
                            outputAudioPatch = 0;
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Walks every entry in SvMap and, for each state variable marked DefaultsResetable, copies
        /// the default in before calling ProcessRestoreDefaultValues with the key as a ushort id,
        /// so processing sees the restored value. Entries not marked resettable keep their current
        /// data.
        /// </summary>
        public override void restoreDefaultValues()
        {
            foreach (KeyValuePair<StateVariableIDs.InputChannelSvIds, StateVars> keyValuePair in SvMap)
            {
                StateVars value = keyValuePair.Value;
                if (value.DefaultsResetable)
                {
                    value.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)keyValuePair.Key, value);
                }
            }
        }

        /// <summary>
        /// Checks insert send, then direct output, then main output, and clears only the first
        /// whose patch equals PatchNumber; if none matches, nothing changes. Clearing sets the
        /// patch to 0, reports the old number to processOutputUsedPatch with 0, refreshes the
        /// displayed name, and passes the new patch and its source to Micdriver before
        /// ProcessOutputpatch. Passing 0 matches whichever of these paths is already unpatched, in
        /// the same order, and re-runs its refresh.
        /// </summary>
        public void TestAndClearOutputPatch(int PatchNumber)
        {
            // On this path processOutputUsedPatch runs before the patch is zeroed; the direct and
            // main paths zero their patch first.
            if (InsertSendAudio_PatchSv.Data == PatchNumber)
            {
                ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                InsertSendAudio_PatchSv.Data = 0;
                InsertSendAudio_PatchSv.NotifySubscriber();
                ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data,
                    out var insertSocketType, out var insertSocketName);
                // The name is looked up for the new patch value 0, and an empty result falls back
                // to STR_SendOutPatch, as on the other two paths.
                if (insertSocketName == "")
                {
                    insertSocketName = STR_SendOutPatch;
                }

                InsertSendPatchNameSv.Data = insertSocketName;
                InsertSendPatchNameSv.NotifySubscriber();
                Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
                Micdriver.InsertSendPatchDataSrcRef = (MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();
                // Records the cleared value 0 under the OutputPatch id; the direct output path
                // does the same under DirectOutputPatch.
                UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.OutputPatch);
                return;
            }

            if (DirectOutputAudio_PatchSv.Data == PatchNumber)
            {
                DirectOutputAudio_PatchSv.Data = 0;
                DirectOutputAudio_PatchSv.NotifySubscriber();
                ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(DirectOutputAudio_PatchSv.Data,
                    out var directSocketType, out var directSocketName);
                if (directSocketName == "")
                {
                    directSocketName = STR_SendOutPatch;
                }

                DirectOutputPatchNameSv.Data = directSocketName;
                DirectOutputPatchNameSv.NotifySubscriber();
                Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                Micdriver.DirectOutputAssignPatchSrcRef = (MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();
                UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.DirectOutputPatch);
                return;
            }

            // Inverted test: the method returns when main output does not hold PatchNumber either.
            if (MainOutputAudio_PatchSv.Data != PatchNumber)
            {
                return;
            }

            MainOutputAudio_PatchSv.Data = 0;
            MainOutputAudio_PatchSv.NotifySubscriber();
            ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
            ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out var mainSocketType,
                out var mainSocketName);
            if (mainSocketName == "")
            {
                mainSocketName = STR_SendOutPatch;
            }

            MainOutputPatchNameSv.Data = mainSocketName;
            MainOutputPatchNameSv.NotifySubscriber();
            Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
            Micdriver.MainOutputAssignPatchSrcRef = (MixerSourceSelect)MainOutputAudio_SourceSv.Data;
            Micdriver.ProcessOutputpatch();
        }

        /// <summary>
        /// Private list of six patch kinds: two sources, an insert button and three patches.
        /// </summary>
        private enum PatchType
        {
            DirectSrc,
            InsertSrc,
            InsertBtn,
            InsertRtnPatch,
            DirectPatch,
            SendPatch
        }

        /// <summary>
        /// Handler signature taking a state variable id. FromAutoMationFlag defaults to false, so
        /// callers may leave it out.
        /// </summary>
        public delegate void CommandHandler(ushort SvID, bool FromAutoMationFlag = false);


        /// <summary>
        /// Plain holder whose constructor copies its four arguments unchanged into public fields,
        /// which stay writable afterwards.
        /// </summary>
        private class cAssignVcaTo
        {
            public ushort LvcaNumber;
            public string LvcaName;
            public float LVcaPos;
            public byte LVcaOn;

            public cAssignVcaTo(ushort vcaNunber, string vcaName, float VcaPos, byte VcaOn)
            {
                LvcaNumber = vcaNunber;
                LvcaName = vcaName;
                LVcaPos = VcaPos;
                LVcaOn = VcaOn;
            }
        }

        /// <summary>
        /// Same four-field holder shape as cAssignVcaTo, using DG-prefixed names.
        /// </summary>
        private class cAssignDGTo
        {
            public ushort LDGNumber;
            public string LDGName;
            public float LDGPos;
            public byte LDGOn;

            public cAssignDGTo(ushort DGNumber, string DGName, float DGPos, byte DGOn)
            {
                LDGNumber = DGNumber;
                LDGName = DGName;
                LDGPos = DGPos;
                LDGOn = DGOn;
            }
        }
    }
}
