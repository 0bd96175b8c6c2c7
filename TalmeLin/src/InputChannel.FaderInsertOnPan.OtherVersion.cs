/*
 * Applies control-surface changes to one input channel: output and insert patching, fader gain,
 * solo-safe and solo-in-place muting, hard mute, the on switch, and a bus scan. The three patch
 * handlers share a pattern. Each reads the requested patch from SavedPatchsV and may clear that
 * socket from other owners on the audio device. It then stores and names the patch in its own
 * state variable and hands it to Micdriver. Gain and mute handlers combine several state variables
 * into a single value for FaderDriver, notify subscribers of what changed, and most end by
 * re-testing whether the channel is open. The insert-send and insert-return handlers can unwind a
 * linked state through ProcessInsert and a nested ProcessInputReturn_PatchChange, so SavedPatchsV
 * doubles as the argument for that nested call.
 */
using System;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Galritra.Util;
using static Galritra.Objects.BaseObject;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// Moves this channel's insert send to the patch held in SavedPatchsV, then sets status
        /// flags from the new patch's number range. Setting the patch to 0 while DanDuganSwSv is on
        /// can also tear down the insert return.
        /// </summary>
        public void ProcessInsertSend_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Nothing changes when TestForValidPatch rejects the saved patch for a send.
            if (!TestForValidPatch(PatchType.SendPatch, SavedPatchsV.Data)) return;

            var newPatch = SavedPatchsV.Data;
            // The old patch is captured before InsertSendAudio_PatchSv is overwritten, because
            // both the used-patch bookkeeping and the teardown branch below need it.
            var oldPatch = InsertSendAudio_PatchSv.Data;
            if (!((AudioDevice)MyDeviceManager).isthisOutputSocketUsable(newPatch)) return;

            // When the target socket is already in use, every output bus, LCR, monitor bus and
            // other input channel is asked to test for and clear that patch, so the socket is
            // released before this channel takes it.
            if (((AudioDevice)MyDeviceManager).TestOutputPatchUsed(newPatch))
            {
                for (var j = 0; j < MaxOutputChannels; j++)
                {
                    ((AudioDevice)MyDeviceManager).OutputBusArray[j].TestAndClearOutputPatch(newPatch);
                }

                for (var j = 0; j < MaxMixChannels; j++)
                {
                    ((AudioDevice)MyDeviceManager).LcrArray[j].TestAndClearOutputPatch(newPatch);
                }

                for (var j = 0; j < MaxMixChannels; j++)
                {
                    ((AudioDevice)MyDeviceManager).LcrArray[j].TestAndClearOutputPatch(newPatch);
                }

                for (var i = 0; i < NumberOfExtraSlots; i++)
                {
                    ((AudioDevice)MyDeviceManager).MonitorBusArray[i].TestAndClearOutputPatch(newPatch);
                }

                for (var i = MinInputChannels; i < MaxInputChannels; i++)
                {
                    InputChannel myDevice = ((AudioDevice)MyDeviceManager).InputChannelArray[i];
                    // This channel is skipped so its own current assignment is left to the
                    // bookkeeping that follows.
                    if (myDevice != this)
                    {
                        myDevice.TestAndClearOutputPatch(newPatch);
                    }
                }
            }
            ((AudioDevice)MyDeviceManager).processOutputUsedPatch(oldPatch, newPatch);

            // From here on, InsertSendAudio_PatchSv holds newPatch, and the socket name is looked
            // up from the stored value.
            InsertSendAudio_PatchSv.Data = SavedPatchsV.Data;
            InsertSendAudio_PatchSv.NotifySubscriber();

            ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data, out _, out var patchInfo);
            InsertSendPatchNameSv.Data = patchInfo;
            InsertSendPatchNameSv.NotifySubscriber();

            // Patch and source references are both assigned on Micdriver before ProcessOutputpatch
            // is invoked.
            Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
            Micdriver.InsertSendPatchDataSrcRef =
                (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
            Micdriver.ProcessOutputpatch();
            
            
            // Only the teardown branch gives index a value.
            ushort index = 0;

            // A patch of 0 unpatches the send.
            if (newPatch == 0)
            {
                // Teardown runs only with DanDuganSwSv on and an old patch in 233..296. For
                // example, oldPatch 240 gives index 7, which restores the names "From waves 8" and
                // "To Waves 8".
                if (DanDuganSwSv.Data == 1 && oldPatch >= 233 && oldPatch <= 296)
                {
                    index = (ushort)(oldPatch - 233);
                    MyAudioDevice.Waves_IO_Rack.SetCustomInputSocketName(index, $"From waves {index + 1}");
                    MyAudioDevice.Waves_IO_Rack.SetCustomOutputSocketName(index, $"To Waves {index + 1}");
                    // The send source and insert-return source are both reset to 0 and pushed to
                    // Micdriver before the insert switch is turned off.
                    InsertSendAudio_SourceSv.Data = 0;
                    InsertSendAudio_SourceSv.NotifySubscriber();

                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    InsertReturnSourceSv.Data =0;
                    InsertReturnSourceSv.NotifySubscriber();

                    Micdriver.InsertReturnSoureSrcRef = (DspDriver.InsertReturnSourceSelect)InsertReturnSourceSv.Data;
                    Micdriver.SendInsertreturnSrcValueChanged((short)Micdriver.InsertReturnSoureSrcRef);
                    Micdriver.ProcessOutputpatch();
                    InsertReturnSwSv.Data = Switch_OFF;
                    // ProcessInsert re-evaluates the insert with InsertReturnSwSv already off, so
                    // it takes its switch-off path.
                    ProcessInsert(68);
                    
                    // Zeroing SavedPatchsV makes the nested call unpatch the insert return.
                    // DanDuganSwSv is still 1 during that call, so its own teardown can run if the
                    // old return patch lies in 235..298. Its further nested call then sees an old
                    // patch of 0 and stops.
                    SavedPatchsV.Data = 0;
                    ProcessInputReturn_PatchChange(8);
                    // The switch is cleared only after the nested call, so that call can still see
                    // it on.
                    DanDuganSwSv.Data = Switch_OFF;
                    DanDuganSwSv.NotifySubscriber();
                }
                // Flags are cleared whenever the send ends up unpatched, whether or not teardown
                // ran.
                UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTSND8, false, false);
            }
            else if (newPatch >= 201 && newPatch <= 232)
            {
                // Patches 201..232 set the first of the two range flags.
                UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTSND8, true, false);
            }
            else if (newPatch >= 233 && newPatch <= 296)
            {
                // Patches 233..296 set the second range flag.
                UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTSND8, false, true);
            }
            else
            {
                // Any other nonzero patch marks the send active with neither range flag set.
                UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTSND8, false, false);
            }
        }

        /// <summary>
        /// Repatches the main output using the same clear, store, name and driver steps as the
        /// insert send, with no TestForValidPatch check and no range-dependent flags.
        /// </summary>
        public void ProcessMainOutput_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The old patch is read before MainOutputAudio_PatchSv is overwritten, for the
            // used-patch bookkeeping.
            var newPatch = SavedPatchsV.Data;
            var oldPatch = MainOutputAudio_PatchSv.Data;
            if (!((AudioDevice)MyDeviceManager).isthisOutputSocketUsable(newPatch)) return;

            // An in-use target socket is released from every other owner. Unlike the send path,
            // the LCR array is scanned only once.
            if (((AudioDevice)MyDeviceManager).TestOutputPatchUsed(newPatch))
            {
                for (var j = 0; j < MaxOutputChannels; j++)
                {
                    ((AudioDevice)MyDeviceManager).OutputBusArray[j].TestAndClearOutputPatch(newPatch);
                }

                for (var j = 0; j < MaxMixChannels; j++)
                {
                    ((AudioDevice)MyDeviceManager).LcrArray[j].TestAndClearOutputPatch(newPatch);
                }

                for (var i = 0; i < NumberOfExtraSlots; i++)
                {
                    ((AudioDevice)MyDeviceManager).MonitorBusArray[i].TestAndClearOutputPatch(newPatch);
                }

                for (var i = MinInputChannels; i < MaxInputChannels; i++)
                {
                    InputChannel myDevice = ((AudioDevice)MyDeviceManager).InputChannelArray[i];
                    // This channel's own assignment is not cleared here.
                    if (myDevice != this)
                    {
                        myDevice.TestAndClearOutputPatch(newPatch);
                    }
                }
            }
            ((AudioDevice)MyDeviceManager).processOutputUsedPatch(oldPatch, newPatch);
            // SavedPatchsV equals newPatch at this point, so the stored patch is the one that
            // passed the usability check.
            MainOutputAudio_PatchSv.Data = SavedPatchsV.Data;
            MainOutputAudio_PatchSv.NotifySubscriber();

            ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out _, out var patchInfo);
            MainOutputPatchNameSv.Data = patchInfo;
            MainOutputPatchNameSv.NotifySubscriber();
            
            // The driver's patch and source references are set, then ProcessOutputpatch is
            // invoked.
            Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
            Micdriver.MainOutputAssignPatchSrcRef =
                (DspDriver.MixerSourceSelect)MainOutputAudio_SourceSv.Data;
            Micdriver.ProcessOutputpatch();
        }

        /// <summary>
        /// Publishes the trim value, then recomputes the combined gain through ProcessFaderGain.
        /// </summary>
        public void ProcessFaderTrimGain(ushort SvID = 0, bool FromAutoMationFlag = false)
        {
            ChannelFaderTrimSv.NotifySubscriber();
            ProcessFaderGain();
        }

        /// <summary>
        /// Computes the same combined fader gain as ProcessFaderGain, but with no hard-mute
        /// detection and no mute call to FaderDriver.
        /// </summary>
        private void ProcessSafeFaderMode(DataMsg Msg)
        {
            float processedFader;
            float existingVcaGains = DspDriver.Zero_dBs;

            // before applying vca we have to disengage vca if it was already engaged
            ProcessSavedVcaAssignments();
            // A group value of 255 is treated as no VCA assigned.
            if (AssignedVcaGrpSv.Data != 255)
            {
                ProcessVcasToBusses(ChannelFaderSv.Data);
            }

            // Sums the gain of every assigned VCA slot. Any assigned slot at or below Min_dBs pins
            // the total to Min_dBs and stops the loop. Example: slots at -3 and -2 add -5 dB to
            // Zero_dBs.
            for (ushort i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupAssArraySv.Data[i] != 255)
                {
                    if (VcaGroupGainDataArray[i] <= DspDriver.Min_dBs)
                    {
                        existingVcaGains = DspDriver.Min_dBs;
                        break;
                    }

                    existingVcaGains += VcaGroupGainDataArray[i];
                }
            }

            // The combined value is VCA total plus fader plus trim. For example, -5 from VCAs, a
            // -10 fader and +1 trim give Zero_dBs - 14.
            processedFader = existingVcaGains + ChannelFaderSv.Data + ChannelFaderTrimSv.Data;

            // Subscribers get the channel fader value itself, not the combined, clamped figure.
            ChannelFaderSv.NotifySubscriber();

            // The combined value is clamped to the range Min_dBs..Max_dBs before it reaches
            // FaderDriver.
            if (processedFader >= DspDriver.Max_dBs)
            {
                processedFader = DspDriver.Max_dBs;
            }
            else if (processedFader <= DspDriver.Min_dBs)
            {
                processedFader = DspDriver.Min_dBs;
            }

            FaderDriver.FaderValueChanged(processedFader);
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Recomputes the gain sent to FaderDriver from the VCA gains, the fader and the trim. A
        /// fader value of -200 or lower is treated as a hard-mute request.
        /// </summary>
        public void ProcessFaderGain(ushort SvID = 0, bool FromAutoMationFlag = false)
        {
            float processedFader;
            float existingVcaGains = DspDriver.Zero_dBs;

            bool hardMute = false;
            // On a value of -200 or below, the hard-mute flag is set and the fader is shifted by
            // Embedded_Mute. This shifted value then feeds both the VCA handling and the sum.
            if (ChannelFaderSv.Data <= -200)
            {
                hardMute = true;
                ChannelFaderSv.Data += DspDriver.Embedded_Mute;
                // Rounding to one decimal keeps the stored fader on a 0.1 grid after the float
                // addition.
                ChannelFaderSv.Data = (float)Math.Round((double)ChannelFaderSv.Data, 1);
            }

            // before applying vca we have to disengage vca if it was already engaged
            ProcessSavedVcaAssignments(hardMute);
            // The 255 sentinel means no VCA group is assigned, so the busses are only updated for
            // an assigned group.
            if (AssignedVcaGrpSv.Data != 255)
            {
                ProcessVcasToBusses(ChannelFaderSv.Data);
            }

            // Accumulates assigned VCA gains. The first assigned slot at or below Min_dBs forces
            // the whole total to Min_dBs.
            for (ushort i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupAssArraySv.Data[i] != 255)
                {
                    if (VcaGroupGainDataArray[i] <= DspDriver.Min_dBs)
                    {
                        existingVcaGains = DspDriver.Min_dBs;
                        break;
                    }

                    existingVcaGains += VcaGroupGainDataArray[i];
                }
            }

            // Trim is added after the VCA sum and the shifted fader value.
            processedFader = existingVcaGains + ChannelFaderSv.Data + ChannelFaderTrimSv.Data;
            
            ChannelFaderSv.NotifySubscriber();

            // The combined value is clamped to the range Min_dBs..Max_dBs.
            if (processedFader >= DspDriver.Max_dBs)
            {
                processedFader = DspDriver.Max_dBs;
            }
            else if (processedFader <= DspDriver.Min_dBs)
            {
                processedFader = DspDriver.Min_dBs;
            }

            // A hard mute sends mute value 0 before the fader value is applied.
            if (hardMute)
            {
                FaderDriver.MuteValueChanged(0);
            }
            FaderDriver.FaderValueChanged(processedFader);
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Repatches the insert return from SavedPatchsV, refreshes its type and name, and sets the
        /// enable switch and status flags from the patch range. Unpatching it resets the insert
        /// switch and can trigger the same teardown as the send path.
        /// </summary>
        public void ProcessInputReturn_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Nothing changes if the saved patch is not a valid insert-return patch.
            if (!TestForValidPatch(PatchType.InsertRtnPatch, SavedPatchsV.Data)) return;
            
            ushort newPatch = SavedPatchsV.Data;
            // The old patch is kept for the used-patch bookkeeping and the teardown range test.
            ushort oldPatch = InsertReturnAudio_PatchSv.Data;
            if (!((AudioDevice)MyDeviceManager).isthisInputSocketUsable(newPatch)) return;

            // The socket type and the name for the new patch come from one lookup. The type is
            // narrowed to a byte.
            InsertReturnTypeSv.Data =
                (byte)((AudioDevice)MyDeviceManager).getInputCurrentSocketType(newPatch, out _, out var patchInfo);
            InsertReturnPatchNameSv.Data = patchInfo;
            InsertReturnPatchNameSv.NotifySubscriber();

            // The new patch is stored before the teardown branch runs, so a nested call made from
            // that branch reads 0 as its old patch.
            InsertReturnAudio_PatchSv.Data = newPatch;
            InsertReturnAudio_PatchSv.NotifySubscriber();

            ((AudioDevice)MyDeviceManager).processInputUsedPatch(oldPatch, newPatch);
            ushort index = 0;

            // Micdriver takes the new patch reference before the return source is reselected.
            Micdriver.InsertReturnPatchDataRef = InsertReturnAudio_PatchSv.Data;
            Micdriver.Select_Insert_Return_Source();

            // Any nonzero patch enables the return. The first flag argument follows
            // InsertReturnSwSv, and the range picks which extra flag is set.
            if (InsertReturnAudio_PatchSv.Data != 0)
            {
                InsertReturnEnableSwSV.Data = 1;
                // The return's ranges are 203..234 and 235..298, which differ from the send's
                // 201..232 and 233..296.
                if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
                {
                    if (InsertReturnSwSv.Data == 1)
                    {
                        UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, true, false);
                    }
                    else
                    {
                        UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, true, false);
                    }
                }
                else if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
                {
                    if (InsertReturnSwSv.Data == 1)
                    {
                        UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, true);
                    }
                    else
                    {
                        UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, true);
                    }
                }
                else
                {
                    if (InsertReturnSwSv.Data == 1)
                    {
                        UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, false);
                    }
                    else
                    {
                        UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, false);
                    }
                }
            }
            else
            {
                // Same teardown as the send path, but offset from 235. For example, oldPatch 240
                // gives index 5 and the names "From waves 6" and "To Waves 6".
                if (DanDuganSwSv.Data == 1 && oldPatch >= 235 && oldPatch <= 298)
                {
                    index = (ushort)(oldPatch - 235);
                    MyAudioDevice.Waves_IO_Rack.SetCustomInputSocketName(index, $"From waves {index + 1}");
                    MyAudioDevice.Waves_IO_Rack.SetCustomOutputSocketName(index, $"To Waves {index + 1}");
                    InsertSendAudio_SourceSv.Data = 0;
                    InsertSendAudio_SourceSv.NotifySubscriber();

                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    InsertReturnSourceSv.Data = 0;
                    InsertReturnSourceSv.NotifySubscriber();

                    Micdriver.InsertReturnSoureSrcRef = (DspDriver.InsertReturnSourceSelect)InsertReturnSourceSv.Data;
                    Micdriver.SendInsertreturnSrcValueChanged((short)Micdriver.InsertReturnSoureSrcRef);
                    Micdriver.ProcessOutputpatch();
                    InsertReturnSwSv.Data = Switch_OFF;
                    ProcessInsert(68);
                    
                    SavedPatchsV.Data = 0;
                    // The nested call re-enters with patch 0. Its old patch is already 0, so it
                    // skips teardown and just clears the switches.
                    ProcessInputReturn_PatchChange(8);
                    DanDuganSwSv.Data = Switch_OFF;
                    DanDuganSwSv.NotifySubscriber();
                }
                // Unpatching disables the return, turns the insert switch off and clears the
                // flags.
                InsertReturnEnableSwSV.Data = 0;
                InsertReturnSwSv.Data = 0;
                InsertReturnSwSv.NotifySubscriber();
                UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, false);
            }
            // Enable and type are notified on both the patched and unpatched paths.
            InsertReturnEnableSwSV.NotifySubscriber();
            InsertReturnTypeSv.NotifySubscriber();

            // The return source is reselected with the final switch state, the hard-mute flag and
            // the input-patch status.
            Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive,NoInputPatched);
        }

        /// <summary>
        /// Reapplies the insert switch. It sets the return status flags, decides which no-input
        /// state to report, and selects the return source on Micdriver.
        /// </summary>
        public void ProcessInsert(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The insert button is validated with a patch argument of 0.
            if (!TestForValidPatch(PatchType.InsertBtn, 0)) return;

            // A local copy is used so the reported no-input state can differ from NoInputPatched
            // without changing it.
            bool noInputPatch = NoInputPatched;
            // With no return patch, a nonzero active input pad forces the no-input state to true.
            if (InsertReturnAudio_PatchSv.Data == 0)
            {
                UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, false);
                if (MicInputSection.ActiveInputPadSv.Data != 0)
                {
                    noInputPatch = true;
                }
            }
            else if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
            {
                // With the switch on and a return patched, the no-input state is forced false.
                // With the switch off, it reverts to NoInputPatched. The same rule holds in each
                // range below.
                if (InsertReturnSwSv.Data == 1)
                {
                    UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, true, false);
                    noInputPatch = false;
                }
                else
                {
                    UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, true, false);
                    noInputPatch = NoInputPatched;
                }
            }
            else if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
            {
                if (InsertReturnSwSv.Data == 1)
                {
                    UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, true);
                    noInputPatch = false;
                }
                else
                {
                    UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, true);
                    noInputPatch = NoInputPatched;
                }
            }
            else
            {
                if (InsertReturnSwSv.Data == 1)
                {
                    UpdatesInputStaustFlags(1, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, false);
                    noInputPatch = false;
                }
                else
                {
                    UpdatesInputStaustFlags(0, StateVariableIDs.InputChannelSvIds.ININSERTRTN8, false, false);
                    noInputPatch = NoInputPatched;
                }
            }
            InsertReturnSwSv.NotifySubscriber();
            // With the insert on and the send sourced post-fader, return source 1 is chosen. The
            // method returns without resetting Micdriver's send source from
            // InsertSendAudio_SourceSv.
            if (InsertReturnSwSv.Data == 1)
            {
                if (Micdriver.InsertSendPatchDataSrcRef == DspDriver.MixerSourceSelect.PostFader)
                {
                    InsertReturnSourceSv.Data = 1;
                    Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, noInputPatch, InsertReturnSourceSv.Data);
                    return;
                }

                // Every other case copies the send source back into Micdriver and selects return
                // source 0.
                Micdriver.InsertSendPatchDataSrcRef =
                    (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                InsertReturnSourceSv.Data=0;
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, noInputPatch, InsertReturnSourceSv.Data);
            }
            else
            {
                Micdriver.InsertSendPatchDataSrcRef =
                    (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                InsertReturnSourceSv.Data = 0;
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, noInputPatch, InsertReturnSourceSv.Data);
            }
        }

        /// <summary>
        /// Only republishes the insert-return enable switch.
        /// </summary>
        public void ProcessInsertEnable(ushort SvID, bool FromAutoMationFlag = false)
        {
            InsertReturnEnableSwSV.NotifySubscriber();
        }

        /// <summary>
        /// Sets solo safe from a button press. The value is stored both in SoloSafeSv and in
        /// SoloSafeDataArray at SSbutton, which must be a valid index. Data is truncated to a byte.
        /// </summary>
        public void Process_SS(ushort SSbutton, ushort Data)
        {
            SoloSafeSv.Data = (byte)Data;
            SoloSafeDataArray[SSbutton] = (byte)Data;
            // The solo status is changed only while solo-in-place is active.
            if (SIPActive)
            {
                if (Data == 1)
                {
                    // Turning solo safe on switches the channel to the SoloSafe mode and sets
                    // on/off colour 0x20. Turning it off returns the channel to SoloAFL.
                    UpdateSoloStatus(((byte)Data), SoloModes.SoloSafe);
                    OnOffStatusColourSv.Data = 0x20;
                    OnOffStatusColourSv.NotifySubscriber();
                }
                else
                {
                    UpdateSoloStatus(((byte)Data), SoloModes.SoloAFL);
                }
            }
        }

        /// <summary>
        /// Reacts to a change of SoloSafeSv. It follows Process_SS, except that the first argument
        /// to UpdateSoloStatus is 1 in both branches.
        /// </summary>
        public void SoloSafeFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            SoloSafeSv.NotifySubscriber();

            if (SIPActive)
            {
                if (SoloSafeSv.Data == 1)
                {
                    UpdateSoloStatus(1, SoloModes.SoloSafe);
                    OnOffStatusColourSv.Data = 0x20;
                    OnOffStatusColourSv.NotifySubscriber();
                }
                else
                {
                    UpdateSoloStatus(1, SoloModes.SoloAFL);
                }
            }
        }

        /// <summary>
        /// Applies a solo-in-place change to this channel's mute. It is skipped for channel modes 9
        /// and 10 and while hard mute is active. The channel-open test runs in every case.
        /// </summary>
        public void ProcessSIP(ushort data)
        {
            if (ChannelModeSv.Data != 10 && ChannelModeSv.Data != 9 && !HardMuteActive)
            {
                if (SoloSafeSv.Data == 0)
                {
                    // In the SoloAFL mode, data 1 sends mute value 1 with colour 0x22. Any other
                    // data, or any other solo mode, sends mute value 0 with colour 0x11.
                    if (ChannelSoloModeSv.Data == (int)SoloModes.SoloAFL)
                    {
                        if (data == 1)
                        {
                            FaderDriver.MuteValueChanged(1);
                            OnOffStatusColourSv.Data = 0x22;
                            OnOffStatusColourSv.NotifySubscriber();
                        }
                        else
                        {
                            FaderDriver.MuteValueChanged(0);
                            OnOffStatusColourSv.Data = 0x11;
                            OnOffStatusColourSv.NotifySubscriber();
                        }
                    }
                    else
                    {
                        FaderDriver.MuteValueChanged(0);
                        OnOffStatusColourSv.Data = 0x11;
                        OnOffStatusColourSv.NotifySubscriber();
                    }
                }
                else
                {
                    // For a solo-safe channel, the mute value is left unchanged. Only the colours
                    // are updated, and only when the mute group is off and VcaMuteSv is on.
                    if (MuteGrpSv.Data == Switch_OFF && VcaMuteSv.Data == Switch_ON)
                    {
                        OnOffStatusColourSv.Data = 0x20;
                        OnOffStatusColourSv.NotifySubscriber();

                        SoloStatusColourSv.Data = 0x33;
                        SoloStatusColourSv.NotifySubscriber();
                    }
                }
            }

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Applies a solo-in-place mute value to FaderDriver unless hard mute or the mute group is
        /// active. It then refreshes the solo colour of a solo-safe channel.
        /// </summary>
        public void UpdateSIPMutes(byte Data)
        {
            if (!HardMuteActive && MuteGrpSv.Data == Switch_OFF)
            {
                FaderDriver.MuteValueChanged(Data);
                OnOffStatusColourSv.Data = 0x20;
                OnOffStatusColourSv.NotifySubscriber();
                ChannelOnSv.NotifySubscriber();
            }

            if (SoloSafeSv.Data == 1)
            {
                // The device's AFL solo colour is shifted into the upper four bits of
                // SoloStatusColourSv.
                SoloStatusColourSv.Data =
                    (byte)((byte)((AudioDevice)MyDeviceManager).InputOnAFLSoloColour << 4);
                SoloStatusColourSv.NotifySubscriber();
                UpdateSoloStatus(0, SoloModes.SoloSafe);
            }

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Toggles hard mute. State variable 597 holds the current state, and each call flips it,
        /// updating the mute value, colours, HardMuteActive and the return source to match.
        /// </summary>
        private void ProcessHardMute(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The state variable identified by SvID is looked up in SvMap and notified first.
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out var thisSV);
            thisSV.NotifySubscriber();

            ChannelOnSv.Data = SavedChannelOnStatus;

            var phSV = (StateVarsSwitch)getSV(597);

            // A current state of 0 means hard mute is being engaged. The mute value is forced to
            // 0.
            if (phSV.Data == 0)
            {
                phSV.Data = 1;
                PandHStatusSv.Data = 0x01;

                FaderDriver.MuteValueChanged(0);

                OnOffStatusColourSv.Data = 0x11;

                OnOffFlashStatusSv.Data = 0x60;

                // HardMuteActive is set before SelectReturnSource so the return source sees the
                // new state.
                HardMuteActive = true;

                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive,NoInputPatched);

                ChannelOnSv.Data = SavedChannelOnStatus;
                ChannelOnSv.NotifySubscriber();
            }
            else
            {
                // Releasing hard mute restores the mute value from SavedChannelOnStatus. The
                // colour then depends on whether the mute group is on.
                phSV.Data = 0;
                PandHStatusSv.Data = 0x00;
                FaderDriver.MuteValueChanged(SavedChannelOnStatus);

                ChannelOnSv.Data = SavedChannelOnStatus;
                ChannelOnSv.NotifySubscriber();

                if (MuteGrpSv.Data == 1)
                {
                    OnOffStatusColourSv.Data = 0x11;
                }
                else
                {
                    OnOffStatusColourSv.Data = 0x20;
                }

                OnOffFlashStatusSv.Data = 0x70;

                // HardMuteActive is cleared before the return source is reselected.
                HardMuteActive = false;

                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched);
            }

            // All the notifications are sent after either branch. ChannelOnSv is notified a second
            // time here.
            PandHStatusSv.NotifySubscriber();
            phSV.NotifySubscriber();

            OnOffStatusColourSv.NotifySubscriber();
            OnOffFlashStatusSv.NotifySubscriber();
            ChannelOnSv.NotifySubscriber();

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Cycles a temporary mute override. Trace from off with the flag clear: the first call
        /// turns the channel on and sets TempMuteStatus, the next call turns it off and clears the
        /// flag, and the next turns it on again. If the flag is set but the channel is off, it
        /// turns on and the flag stays set.
        /// </summary>
        private void CallMuteOverRide()
        {
            if (!TempMuteStatus)
            {
                ChannelOnSv.Data = Switch_ON;
                TempMuteStatus = true;
                OnOffStatusColourSv.Data = 0x20;
            }
            else
            {
                if (ChannelOnSv.Data == Switch_ON)
                {
                    ChannelOnSv.Data = Switch_OFF;
                    TempMuteStatus = false;
                    OnOffStatusColourSv.Data = 0x11;
                }
                else
                {
                    ChannelOnSv.Data = Switch_ON;
                    OnOffStatusColourSv.Data = 0x20;
                }
            }

            // The resulting on state drives the mute value, IsChannelOn and the pre-fader mutes.
            FaderDriver.MuteValueChanged(ChannelOnSv.Data);

            if (ChannelOnSv.Data == 1)
            {
                IsChannelOn = true;
            }
            else
            {
                IsChannelOn = false;
            }

            OnOffStatusColourSv.NotifySubscriber();
            ChannelOnSv.NotifySubscriber();

            if (IsChannelOn)
            {
                processPreFaderMutes(1);
            }
            else
            {
                processPreFaderMutes(0);
            }
        }

        /// <summary>
        /// Applies the channel on switch, gated by the mute group and VCA mute. In channel mode 9,
        /// it first forwards the switch value to the monitor control object.
        /// </summary>
        public void ProcessOn(ushort SvID = 0, bool FromAutoMationFlag = false)
        {

            if (ChannelModeSv.Data == 9)
            {
                // A SpoofSwitch is bound to the monitor control object, takes ChannelOnSv's value
                // and is sent.
                var sp = new SpoofSwitch(((AudioDevice)MyDeviceManager).MonitorCtlObj);
                sp.SetServer(((AudioDevice)MyDeviceManager).MonitorCtlObj.Handle, 100, ((AudioDevice)MyDeviceManager).MonitorCtlObj.Handle);
                sp.Data = ChannelOnSv.Data;
                sp.SpoofData();
                sp.SendSpoof();
            }

            // This condition is equivalent to: hard mute inactive, and either solo-in-place
            // inactive or the channel solo safe.
            if ((!SIPActive && !HardMuteActive) ||
                (!HardMuteActive && SoloSafeSv.Data == 1))
            {
                // An active mute group forces mute value 0. Otherwise VcaMuteSv 1 lets the on
                // switch through to FaderDriver, and VcaMuteSv 0 forces mute value 0.
                if (MuteGrpSv.Data == 1)
                {
                    FaderDriver.MuteValueChanged(0);
                    OnOffStatusColourSv.Data = 0x11;
                    IsChannelOn = false;
                }
                else
                {
                    if (VcaMuteSv.Data == 1)
                    {
                        FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                        OnOffStatusColourSv.Data = 0x20;
                        if (ChannelOnSv.Data == 1)
                        {
                            IsChannelOn = true;
                        }
                        else
                        {
                            IsChannelOn = false;
                        }
                    }
                    else
                    {
                        FaderDriver.MuteValueChanged(0);
                        OnOffStatusColourSv.Data = 0x11;
                        IsChannelOn = false;
                    }
                }

                ((AudioDevice)MyDeviceManager).SaveMutes(1);

                OnOffStatusColourSv.NotifySubscriber();
                ChannelOnSv.NotifySubscriber();

                // VCA busses are refreshed only when a group is assigned, and the pre-fader mutes
                // then follow IsChannelOn.
                if (AssignedVcaGrpSv.Data != 255)
                {
                    ProcessVcasToBusses(ChannelFaderSv.Data);
                }
                if (IsChannelOn)
                {
                    processPreFaderMutes(1);
                }
                else
                {
                    processPreFaderMutes(0);
                }
            }

            // ChannelOnSv is notified on every path, so the gated path notifies it twice.
            ChannelOnSv.NotifySubscriber();
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Returns 1 when any bus has both of its two switch state variables on, and 0 otherwise.
        /// </summary>
        public byte TestAll_PTG()
        {
            int gap = 0x0A;
            // Each bus uses a block of state-variable IDs. The first block starts at 0xA3 and each
            // next block is 0x0A further on. For example, the first bus reads IDs 0xA8 and 0xA4,
            // and the second bus reads 0xB2 and 0xAE.
            ushort BBsenddata = 0xA3;

            for (var i = 0; i < BusObjectArray.Length; i++)
            {
                var ptg2 = (StateVarsSwitch)getSV((ushort)(BBsenddata + 5));
                var ptg1 = (StateVarsSwitch)getSV((ushort)(BBsenddata + 1));

                // if both are at 1, return 1
                if (ptg2.Data == 1 && ptg1.Data == 1)
                {
                    return 1;
                }

                // The base is advanced once per entry in BusObjectArray. A match returns at once,
                // so later buses are not read.
                BBsenddata += (ushort)gap;
            }
            return 0;
        }
    }
}
