/*
 * Handles an input channel's patch routing for the main output and insert return, its fader gain
 * (fader plus trim plus assigned VCA gains), the insert switch, solo-safe and solo-in-place
 * muting, hard mute and on/off, and pan or balance forwarding to group buses. Each handler updates
 * state variables and then calls NotifySubscriber to publish them, and pushes hardware changes
 * through Micdriver and FaderDriver. Requested patches are read from SavedPatchsV, so callers must
 * stage a patch there before invoking a patch-change handler. HardMuteActive, SIPActive,
 * SavedChannelOnStatus, TempMuteStatus and IsChannelOn are shared between handlers and gate one
 * another's behaviour. ProcessInputReturn_PatchChange can call ProcessInsert and then call itself
 * again while it clears a Waves return.
 */
using Galritra.Messages;
using Galritra.Objects;
using SharedResources;
using System;
using static TalmeLin.InputChannel;
using StateIds = Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        #region Functions


        /// <summary>
        /// Updates the main output patch and its socket name
        /// </summary>
        public void ProcessMainOutput_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The requested patch is staged in SavedPatchsV; OldPatch is captured before
            // MainOutputAudio_PatchSv is overwritten so processOutputUsedPatch can be given both
            // the released and the newly claimed socket.
            var PatchSelected = SavedPatchsV.Data;
            var OldPatch = MainOutputAudio_PatchSv.Data;

            //only process patch changes if channel is active Card type has been validated
            //if socket is unusable just store patch in a storage sv

            if (((AudioDevice)MyDeviceManager).isthisOutputSocketUsable(PatchSelected))
            {
                // When the socket is not usable, nothing here changes: the request stays only in
                // SavedPatchsV and the current main output patch is kept.
                string CurrentPatchside, CurrentPatchfunction;

                // A patch already in use is removed from every other owner (output buses, LCR
                // objects, monitor buses, other input channels) before this channel takes it, so
                // one output socket ends up with a single source.
                if (((AudioDevice)MyDeviceManager).TestOutputPatchUsed(PatchSelected)) //check for same patch use
                {
                    // Output buses are scanned up to MaxOutputChannels, LCR objects up to
                    // MaxMixChannels and monitor buses up to NumberOfExtraSlots; each array must
                    // hold at least that many entries.
                    for (var idx = 0; idx < MaxOutputChannels; idx++)
                        ((AudioDevice)MyDeviceManager).OutputBusArray[idx].TestAndClearOutputPatch(PatchSelected);

                    for (var idx = 0; idx < MaxMixChannels; idx++)
                        ((AudioDevice)MyDeviceManager).LcrArray[idx].TestAndClearOutputPatch(PatchSelected);

                    for (var idx = 0; idx < NumberOfExtraSlots; idx++)
                        ((AudioDevice)MyDeviceManager).MonitorBusArray[idx].TestAndClearOutputPatch(PatchSelected);

                    // Input channels are scanned from MinInputChannels, not from zero, and this
                    // channel is skipped so it does not clear the patch it is about to claim.
                    for (var idx = MinInputChannels; idx < MaxInputChannels; idx++)
                    {
                        var channel = ((AudioDevice)MyDeviceManager).InputChannelArray[idx];

                        if (channel != this)
                            channel.TestAndClearOutputPatch(PatchSelected);
                    }
                }

                ((AudioDevice)MyDeviceManager).processOutputUsedPatch(OldPatch, PatchSelected);


                // The new patch is committed and published only after other owners have been
                // cleared and the used-patch bookkeeping has run, so subscribers never see two
                // owners of the same socket.
                MainOutputAudio_PatchSv.Data = SavedPatchsV.Data;
                MainOutputAudio_PatchSv.NotifySubscriber();

                ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out CurrentPatchside, out CurrentPatchfunction);

                // getOutputCurrentSocketType fills both out values; the function part is what is
                // published as the visible patch name.
                MainOutputPatchNameSv.Data = CurrentPatchfunction;
                MainOutputPatchNameSv.NotifySubscriber();

                // The patch and source references are assigned before ProcessOutputpatch is
                // invoked; keep that order when adding references the driver call depends on.
                Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
                Micdriver.MainOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)(MainOutputAudio_SourceSv.Data);
                Micdriver.ProcessOutputpatch();
            }
        }

        /// <summary>
        /// Publishes the new trim and then recomputes the whole gain, because ProcessFaderGain adds
        /// ChannelFaderTrimSv into the total sent to the fader driver.
        /// </summary>
        public void ProcessFaderTrimGain(ushort SvID = 0, bool FromAutoMationFlag = false)
        {
            ChannelFaderTrimSv.NotifySubscriber();
            ProcessFaderGain();
        }


        /// <summary>
        /// Runs the same gain sum as ProcessFaderGain without the embedded-mute decoding: saved VCA
        /// assignments are applied with false, and no mute is sent to the driver.
        /// </summary>
        private void ProcessSafeFaderMode(DataMsg Msg)
        {
            var faderTrimState = new StateVarsGain(0.0f, false, false);
            float faderValue;

            // VCA gains are summed in dB starting from Zero_dBs; for example, two assigned VCAs at
            // -6 and -3 give -9 added to the fader and trim.
            var VcaGrpValueCalculation = DspDriver.Zero_dBs;

            ProcessSavedVcaAssignments(false);
            //set the VCA Trim Values
            if (AssignedVcaGrpSv.Data != 0xff)
                ProcessVcasToBusses(ChannelFaderSv.Data);

            //check for any muted VCAs
            for (ushort id = 0; id < MaxVcas; id++)
            {
                // A slot value of 0xff marks a VCA slot with no assignment, and it contributes
                // nothing.
                if (VcaGroupAssArraySv.Data[id] != 0xff)// not active skip
                {

                    // Any assigned VCA at or below Min_dBs replaces the whole VCA contribution
                    // with Min_dBs and ends the loop, so one VCA fully down pulls the total to the
                    // floor whatever the others hold.
                    if (VcaGroupGainDataArray[id] <= DspDriver.Min_dBs)
                    {
                        VcaGrpValueCalculation = DspDriver.Min_dBs;
                        break;
                    }
                    else
                        VcaGrpValueCalculation += VcaGroupGainDataArray[id];
                }
            }

            //total gain value
            faderValue = VcaGrpValueCalculation + ChannelFaderSv.Data + ChannelFaderTrimSv.Data;

            // Only the raw fader value is published; the clamped total goes to the driver and is
            // not stored in any state variable.
            ChannelFaderSv.NotifySubscriber();
            //update with maximum gain limits
            if (faderValue >= DspDriver.Max_dBs)
                faderValue = DspDriver.Max_dBs;
            else if (faderValue <= DspDriver.Min_dBs)
                faderValue = DspDriver.Min_dBs;

            // The clamp keeps the driver within Min_dBs..Max_dBs; for example, a fader at -10,
            // trim +4 and VCAs summing -6 send -12, and a sum above Max_dBs is sent as Max_dBs.
            FaderDriver.FaderValueChanged(faderValue, true);
            // The open-status test runs after the driver update so it sees the new gain state.
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Main gain path: it decodes an embedded mute from the fader value, reapplies VCA
        /// assignments, sums VCA, fader and trim in dB, clamps the sum and sends it to FaderDriver.
        /// </summary>
        public void ProcessFaderGain(ushort SvID = 0, bool FromAutoMationFlag = false)
        {
            float faderValue;

            var VcaGrpValueCalculation = DspDriver.Zero_dBs;
            var processMute = false;
            // A fader value at or below -200 is treated as carrying a mute: Embedded_Mute is added
            // back to recover the level, the result is rounded to one decimal place, and
            // processMute records that the driver must be muted.
            if (ChannelFaderSv.Data <= -200)
            {
                processMute = true;
                ChannelFaderSv.Data += DspDriver.Embedded_Mute;
                ChannelFaderSv.Data = (float)Math.Round(ChannelFaderSv.Data, 1);
            }
            // The decoded mute flag is passed on so saved VCA assignments are reapplied with the
            // same mute state before the VCA gains are read below.
            ProcessSavedVcaAssignments(processMute);

            // AssignedVcaGrpSv at 0xff means no VCA group is assigned, so the fader is not
            // forwarded to the VCA buses.
            if (AssignedVcaGrpSv.Data != 0xff)
                ProcessVcasToBusses(ChannelFaderSv.Data);

            //check for any muted VCAs
            for (ushort id = 0; id < MaxVcas; id++)
            {
                if (VcaGroupAssArraySv.Data[id] != 0xff)// not active skip
                {

                    if (VcaGroupGainDataArray[id] <= DspDriver.Min_dBs)
                    {
                        VcaGrpValueCalculation = DspDriver.Min_dBs;
                        break;
                    }
                    else
                        VcaGrpValueCalculation += VcaGroupGainDataArray[id];
                }
            }

            //total gain value
            faderValue = VcaGrpValueCalculation + ChannelFaderSv.Data + ChannelFaderTrimSv.Data;

            ChannelFaderSv.NotifySubscriber();
            //update with maximum gain limits
            if (faderValue >= DspDriver.Max_dBs)
                faderValue = DspDriver.Max_dBs;
            else if (faderValue <= DspDriver.Min_dBs)
                faderValue = DspDriver.Min_dBs;


            // The mute is issued before the gain value, so the decoded level reaches the driver
            // while the channel is already muted.
            if (processMute)
                FaderDriver.MuteValueChanged(0);
            FaderDriver.FaderValueChanged(faderValue, true);
            TestForChannelOpenStatus();
        }


        /// <summary>
        /// Applies a new insert-return patch staged in SavedPatchsV, updates the return type, name,
        /// enable and switch flags, and reselects the return source; clearing a Waves return while
        /// Dan Dugan is on also resets that socket's names, sources and switches.
        /// </summary>
        public void ProcessInputReturn_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.InsertRtnPatch, SavedPatchsV.Data))
            {
                // OldPatch is read before InsertReturnAudio_PatchSv is overwritten so
                // processInputUsedPatch and the Dan Dugan cleanup below can see what was patched
                // before.
                var patchSelected = SavedPatchsV.Data;
                var OldPatch = InsertReturnAudio_PatchSv.Data;

                //only process patch changes if channel is active Card type has been validated
                //if socket is unusable just store patch in a storage sv
                if (((AudioDevice)MyDeviceManager).isthisInputSocketUsable(patchSelected))
                {
                    // getInputCurrentSocketType returns the socket type stored in
                    // InsertReturnTypeSv and fills the function name used as the visible return
                    // name.
                    string CurrentPatchside, CurrentPatchfunction;

                    // check to see if patch is Waves Socket patch
                    InsertReturnTypeSv.Data = (byte)(((AudioDevice)MyDeviceManager).getInputCurrentSocketType(patchSelected, out CurrentPatchside, out CurrentPatchfunction));
                    // The return type is set here, but it is published only near the end of the
                    // method, after the enable and switch states are settled.
                    InsertReturnPatchNameSv.Data = CurrentPatchfunction;
                    InsertReturnPatchNameSv.NotifySubscriber();

                    // process the PatchDescription Change update the Sv
                    InsertReturnAudio_PatchSv.Data = patchSelected;
                    // The new return patch is published before processInputUsedPatch runs, the
                    // reverse of the order used for the main output patch.
                    InsertReturnAudio_PatchSv.NotifySubscriber();

                    //if same use patch as other input or outputs clear then have both

                    ((AudioDevice)MyDeviceManager).processInputUsedPatch(OldPatch, patchSelected);

                    // process for Waves specialty

                    // If Default then not patched and so leave as is
                    Micdriver.InsertReturnPatchDataRef = InsertReturnAudio_PatchSv.Data;
                    // The driver is given the new patch reference before it reselects the return
                    // source.
                    Micdriver.Select_Insert_Return_Source(true);


                    // Zero is the unpatched value, so the enable switch is set only when a real
                    // socket is patched.
                    if (InsertReturnAudio_PatchSv.Data != 0)
                    {
                        // default patch is no patch so only process if a socket is used
                        InsertReturnEnableSwSV.Data = (byte)1;

                        // normal insert in or return patch
                        if (InsertReturnAudio_PatchSv.Data >= (ushort)AudioRackOptionPatches.Din1Patch && InsertReturnAudio_PatchSv.Data <= (ushort)AudioRackOptionPatches.Din32Patch)
                        {
                            // The first argument mirrors the insert switch (1 or 0); the third
                            // argument is true only for patches from Din1Patch to Din32Patch, and
                            // the fourth only for the 64 patches starting at WRet1Patch.
                            if (InsertReturnSwSv.Data == 1)
                                UpdatesInputStaustFlags(1, StateIds.InputChannelSvIds.InsertReturnSw, true, false);
                            else
                                UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, true, false);
                        }
                        else if (InsertReturnAudio_PatchSv.Data >= (ushort)AudioRackOptionPatches.WRet1Patch && InsertReturnAudio_PatchSv.Data <= (ushort)AudioRackOptionPatches.WRet1Patch + 63)
                        {
                            // Waves return range: WRet1Patch through WRet1Patch + 63; for example,
                            // WRet1Patch + 5 takes this branch.
                            if (InsertReturnSwSv.Data == 1)
                                UpdatesInputStaustFlags(1, StateIds.InputChannelSvIds.InsertReturnSw, false, true);
                            else
                                UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, false, true);

                        }
                        else
                        {
                            // Any other patched socket sends both range flags as false.
                            if (InsertReturnSwSv.Data == 1)
                                UpdatesInputStaustFlags(1, StateIds.InputChannelSvIds.InsertReturnSw, false, false);
                            else
                                UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, false, false);

                        }

                    }
                    else // no patch
                    {

                        // Dan Dugan cleanup runs only when the return is being unpatched and the
                        // previous patch lay in the Waves return range.
                        if (DanDuganSwSv.Data == 1) // if Dan Dugan enabled Clear down settings
                        {
                            if (OldPatch >= (ushort)AudioRackOptionPatches.WRet1Patch && OldPatch <= (ushort)AudioRackOptionPatches.WRet1Patch + 63)
                            {
                                // as is waves input only firstly clear down name
                                // clear down name data
                                ushort wavesSocketNo = (ushort)(OldPatch - (ushort)AudioRackOptionPatches.WRet1Patch); //clear down name defaults are only availible froma  socket position to another and not qualifired per socket

                                // The socket index is the old patch minus WRet1Patch and the names
                                // are one-based; for example, OldPatch = WRet1Patch + 2 gives
                                // socket 2 and the names "From waves 3" and "To Waves 3".
                                MyAudioDevice.Waves_IO_Rack.SetCustomInputSocketName(wavesSocketNo, string.Format("From waves {0}", (wavesSocketNo + 1)));
                                MyAudioDevice.Waves_IO_Rack.SetCustomOutputSocketName(wavesSocketNo, string.Format("To Waves {0}", (wavesSocketNo + 1)));

                                // then force source as down line


                                InsertSendAudio_SourceSv.Data = (ushort)Source_PreFader.Switch_OFF;
                                // The insert send source is forced off, published, and copied into
                                // the driver reference so the next ProcessOutputpatch call follows
                                // the new source.
                                InsertSendAudio_SourceSv.NotifySubscriber();
                                Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;


                                // The return source is forced off, published, and sent to the
                                // driver as a short.
                                InsertReturnSourceSv.Data = (byte)Source_Select.Switch_OFF;
                                InsertReturnSourceSv.NotifySubscriber();
                                Micdriver.InsertReturnSoureSrcRef = (DspDriver.InsertReturnSourceSelect)InsertReturnSourceSv.Data;
                                Micdriver.SendInsertreturnSrcValueChanged((short)(Micdriver.InsertReturnSoureSrcRef));

                                // then disable insert switch if was enabled
                                Micdriver.ProcessOutputpatch();


                                // The insert switch is cleared before ProcessInsert runs, so
                                // ProcessInsert takes its switch-off path and restores the send
                                // source reference.
                                InsertReturnSwSv.Data = Switch_OFF;
                                ProcessInsert((ushort)StateIds.InputChannelSvIds.InsertReturnSw);
                                // SavedPatchsV is zeroed and the method re-enters with SvID 8;
                                // DanDuganSwSv is still on during that nested call, because it is
                                // cleared only after the call returns.
                                SavedPatchsV.Data = 0;
                                ProcessInputReturn_PatchChange(8);

                                //lastly disable Dan Dugan mode
                                DanDuganSwSv.Data = Switch_OFF;
                                // Dan Dugan mode is turned off last, after the nested patch change
                                // has finished.
                                DanDuganSwSv.NotifySubscriber();
                            }
                        }
                        // With no return patch, the enable and the insert switch are both forced
                        // to 0 and the status flags are cleared with no range flags.
                        InsertReturnEnableSwSV.Data = (byte)0;
                        InsertReturnSwSv.Data = (byte)0;
                        InsertReturnSwSv.NotifySubscriber();
                        UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, false, false);
                    }
                    // Both branches set the enable switch, so it is published once here.
                    InsertReturnEnableSwSV.NotifySubscriber();

                    InsertReturnTypeSv.NotifySubscriber();
                    // The return source is reselected with the final switch and hard-mute state
                    // and a source value of 0.
                    Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);

                }
            }
        }

        /// <summary>
        /// Applies the insert switch: it refreshes the status flags for the current return patch
        /// range, works out whether a signal is patched for the driver, and selects the return
        /// source from the insert send source.
        /// </summary>
        public void ProcessInsert(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.InsertBtn, 0))
            {
                // signalPatched starts from the channel's NoInputPatched state and is changed only
                // by the branches below.
                var signalPatched = NoInputPatched;

                // Without a return patch, an active input pad counts as a patched signal.
                if (InsertReturnAudio_PatchSv.Data == 0)
                {
                    UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, false, false);

                    if (MicInputSection.ActiveInputPadSv.Data != 0)
                        signalPatched = true;
                }
                else
                {
                    // The return-patch range chooses the range flags exactly as in
                    // ProcessInputReturn_PatchChange: Din1Patch to Din32Patch, then the 64 Waves
                    // returns, then everything else.
                    if (InsertReturnAudio_PatchSv.Data >= (ushort)AudioRackOptionPatches.Din1Patch && InsertReturnAudio_PatchSv.Data <= (ushort)AudioRackOptionPatches.Din32Patch)
                    {
                        // An engaged insert with a patched return reports signalPatched as false;
                        // a disengaged insert keeps the channel's NoInputPatched value.
                        if (InsertReturnSwSv.Data == 1)
                        {
                            UpdatesInputStaustFlags(1, StateIds.InputChannelSvIds.InsertReturnSw, true, false);
                            signalPatched = false;
                        }
                        else
                        {
                            UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, true, false);
                            signalPatched = NoInputPatched;
                        }
                    }
                    else if (InsertReturnAudio_PatchSv.Data >= (ushort)AudioRackOptionPatches.WRet1Patch && InsertReturnAudio_PatchSv.Data <= (ushort)AudioRackOptionPatches.WRet1Patch + 63)
                    {

                        if (InsertReturnSwSv.Data == 1)
                        {
                            UpdatesInputStaustFlags(1, StateIds.InputChannelSvIds.InsertReturnSw, false, true);
                            signalPatched = false;
                        }
                        else
                        {
                            UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, false, true);
                            signalPatched = NoInputPatched;
                        }

                    }
                    else
                    {
                        if (InsertReturnSwSv.Data == 1)
                        {
                            UpdatesInputStaustFlags(1, StateIds.InputChannelSvIds.InsertReturnSw, false, false);
                            signalPatched = false;
                        }
                        else
                        {
                            UpdatesInputStaustFlags(0, StateIds.InputChannelSvIds.InsertReturnSw, false, false);
                            signalPatched = NoInputPatched;
                        }

                    }
                }


                // The switch is published before the return source is selected, whichever branch
                // ran.
                InsertReturnSwSv.NotifySubscriber();

                //copy source switch button press
                if (InsertReturnSwSv.Data == 1)
                {
                    // With the insert engaged and the send taken post-fader, the return source is
                    // switched on.
                    if (Micdriver.InsertSendPatchDataSrcRef == DspDriver.MixerSourceSelect.PostFader)
                    {
                        InsertReturnSourceSv.Data = (byte)Source_Select.Switch_ON;
                        Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, signalPatched, InsertReturnSourceSv.Data);
                    }
                    else
                    {
                        // In every other case the driver's send source reference is restored from
                        // InsertSendAudio_SourceSv and the return source is switched off.
                        Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                        InsertReturnSourceSv.Data = (byte)Source_Select.Switch_OFF;
                        Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, signalPatched, InsertReturnSourceSv.Data);

                    }
                }
                else
                {
                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)(InsertSendAudio_SourceSv.Data);
                    InsertReturnSourceSv.Data = (byte)Source_Select.Switch_OFF;
                    Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, signalPatched, InsertReturnSourceSv.Data);

                }
            }
        }
        #region Solo/Safe

        /// <summary>
        /// The insert enable is only republished here; its value is set by
        /// ProcessInputReturn_PatchChange.
        /// </summary>
        public void ProcessInsertEnable(ushort SvID, bool FromAutoMationFlag = false)
        {
            InsertReturnEnableSwSV.NotifySubscriber();
        }

        /// <summary>
        /// Stores a solo-safe value both in SoloSafeSv and at index SSbutton of SoloSafeDataArray,
        /// so SSbutton must fall inside that array; solo status changes only while solo-in-place is
        /// active.
        /// </summary>
        public void Process_SS(ushort SSbutton, ushort Data)
        {
            SoloSafeSv.Data = (byte)Data;
            SoloSafeDataArray[SSbutton] = (byte)Data;

            if (SIPActive)
            {
                if (Data == Switch_ON)
                {
                    UpdateSoloStatus((byte)Data, BaseObject.SoloModes.Safe);
                    // Colour 32 is used throughout this class as the channel-on LED and 17 as the
                    // channel-off LED.
                    OnOffStatusColourSv.Data = (byte)32; // channel on led
                    OnOffStatusColourSv.NotifySubscriber();
                }
                else
                    UpdateSoloStatus((byte)Data, BaseObject.SoloModes.IPSolo);
            }
        }

        /// <summary>
        /// Acts on a solo-safe change already stored in SoloSafeSv: it publishes it and, when
        /// solo-in-place is active, switches the solo mode between Safe and IPSolo.
        /// </summary>
        public void SoloSafeFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            SoloSafeSv.NotifySubscriber();

            if (SIPActive)
            {
                if (SoloSafeSv.Data == Switch_ON)
                {
                    UpdateSoloStatus(Switch_ON, BaseObject.SoloModes.Safe);
                    OnOffStatusColourSv.Data = (byte)32; // channel on led
                    OnOffStatusColourSv.NotifySubscriber();
                }
                else
                    UpdateSoloStatus(Switch_ON, BaseObject.SoloModes.IPSolo);
            }
        }

        /// <summary>
        /// Solo-in-place mute for this channel; modes 9 and 10 and a hard-muted channel are left
        /// untouched, though the open-status test still runs.
        /// </summary>
        public void ProcessSIP(ushort data)
        {
            // This if has no braces; its body is the nested HardMuteActive test alone, and the
            // final TestForChannelOpenStatus runs in every case.
            if (ChannelModeSv.Data != 10 && ChannelModeSv.Data != 9)
                if (HardMuteActive == false)
                {
                    if (SoloSafeSv.Data == 0)
                    {
                        // In solo mode 3, data 1 unmutes the channel with LED colour 34 and any
                        // other value mutes it; in other solo modes a non-safe channel is muted
                        // whatever data holds.
                        if (ChannelSoloModeSv.Data == 3) // fix for SIP/AFL conflict
                        {
                            if (data == 1) // channel is in solo
                            {
                                FaderDriver.MuteValueChanged(1);
                                OnOffStatusColourSv.Data = (byte)34;
                                OnOffStatusColourSv.NotifySubscriber();
                            }
                            else // false so mute it
                            {
                                FaderDriver.MuteValueChanged(0);
                                OnOffStatusColourSv.Data = (byte)17; // channel off led
                                OnOffStatusColourSv.NotifySubscriber();
                            }
                        }
                        else
                        {
                            FaderDriver.MuteValueChanged(0);
                            OnOffStatusColourSv.Data = (byte)17; // channel off led
                            OnOffStatusColourSv.NotifySubscriber();
                        }
                    }
                    else
                    {
                        // A solo-safe channel is never muted here; its LEDs are set to on only
                        // when the mute group is off and VcaMuteSv is on.
                        if (MuteGrpSv.Data == BaseObject.Switch_OFF && VcaMuteSv.Data == BaseObject.Switch_ON)
                        {

                            OnOffStatusColourSv.Data = (byte)32; // channel on led
                            OnOffStatusColourSv.NotifySubscriber();

                            SoloStatusColourSv.Data = 0x33;
                            SoloStatusColourSv.NotifySubscriber();
                        }
                    }
                }
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Applies a solo-in-place mute value straight to the driver when the channel is not
        /// hard-muted and its mute group is off; the LED is set to the on colour whatever Data
        /// holds.
        /// </summary>
        public void UpdateSIPMutes(byte Data)
        {
            if (HardMuteActive == false)
            {
                if (MuteGrpSv.Data == BaseObject.Switch_OFF)
                {
                    FaderDriver.MuteValueChanged(Data);

                    OnOffStatusColourSv.Data = (byte)32; // channel on led
                    OnOffStatusColourSv.NotifySubscriber();
                    ChannelOnSv.NotifySubscriber();
                }
            }

            if (SoloSafeSv.Data == 1)
            {
                // The solo colour is the device's AFL solo colour in the high nibble with a zero
                // low nibble; for example, a colour of 3 gives 0x30.
                SoloStatusColourSv.Data = (byte)(((byte)((AudioDevice)MyDeviceManager).InputOnAFLSoloColour << 4) | 0);
                SoloStatusColourSv.NotifySubscriber();
                UpdateSoloStatus(0, BaseObject.SoloModes.Safe);
            }
            TestForChannelOpenStatus();
        }

        #endregion Solo/Safe

        #region On/Off

        /// <summary>
        /// Toggles the hard mute button: it mutes or restores the driver, sets LED, flash and
        /// status values, and reselects the return source with the new hard-mute state, then
        /// publishes everything together.
        /// </summary>
        private void ProcessHardMute(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars state;
            // The state variable that triggered the call is looked up by SvID and republished
            // before the toggle.
            SvMap.TryGetValue((Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvID, out state);
            state.NotifySubscriber();
            // ChannelOnSv is restored from SavedChannelOnStatus in both branches, so hard mute
            // changes the driver mute but leaves the stored on state unchanged.
            ChannelOnSv.Data = SavedChannelOnStatus;

            StateVarsSwitch HardMuteBtn = (StateVarsSwitch)getSV((ushort)StateIds.InputChannelSvIds.HardMuteBtn);

            if (HardMuteBtn.Data == Switch_OFF)
            {
                HardMuteBtn.Data = Switch_ON;
                PandHStatusSv.Data = 1;
                FaderDriver.MuteValueChanged(0);
                OnOffStatusColourSv.Data = (byte)17; // channel off led
                OnOffFlashStatusSv.Data = 0x60;//flash state
                HardMuteActive = true;
                // HardMuteActive is updated before SelectReturnSource, so the driver call receives
                // the new hard-mute state.
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
                //set channel on Sv to false
                ChannelOnSv.Data = SavedChannelOnStatus;
                ChannelOnSv.NotifySubscriber();
            }
            else
            {
                HardMuteBtn.Data = Switch_OFF;
                PandHStatusSv.Data = 0;
                // Releasing the hard mute sends the saved on state to the driver, and the LED
                // follows the mute group: off when it is active, on otherwise.
                FaderDriver.MuteValueChanged(SavedChannelOnStatus);
                ChannelOnSv.Data = SavedChannelOnStatus;
                ChannelOnSv.NotifySubscriber();

                if (MuteGrpSv.Data == 1)
                    OnOffStatusColourSv.Data = (byte)17; // channel off led
                else
                    OnOffStatusColourSv.Data = (byte)32; // channel on led

                OnOffFlashStatusSv.Data = 0x70;//flashing state

                HardMuteActive = false;
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
            }

            // All changed state variables are published after the branch, so subscribers see a
            // consistent set.
            PandHStatusSv.NotifySubscriber();
            HardMuteBtn.NotifySubscriber();
            OnOffStatusColourSv.NotifySubscriber();
            OnOffFlashStatusSv.NotifySubscriber();
            ChannelOnSv.NotifySubscriber();
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Cycles a temporary mute override using TempMuteStatus: the first call forces the channel
        /// on and sets the flag; a later call with the channel on turns it off and clears the flag;
        /// a later call with the channel off turns it back on and keeps the flag set.
        /// </summary>
        private void CallMuteOverRide()
        {
            if (TempMuteStatus == false)
            {
                ChannelOnSv.Data = Switch_ON;
                TempMuteStatus = true;
                OnOffStatusColourSv.Data = (byte)32; // channel on led
            }
            else
            {
                if (ChannelOnSv.Data == Switch_ON)
                {
                    ChannelOnSv.Data = Switch_OFF;
                    TempMuteStatus = false;
                    OnOffStatusColourSv.Data = (byte)17; // channel off led
                }
                else
                {
                    ChannelOnSv.Data = Switch_ON;
                    OnOffStatusColourSv.Data = (byte)32; // channel on led
                }
            }

            // The driver gets the resulting on state, IsChannelOn mirrors it, and pre-fader mutes
            // on the monitor outputs follow it.
            FaderDriver.MuteValueChanged(ChannelOnSv.Data);

            if (ChannelOnSv.Data == 1)
                IsChannelOn = true;
            else
                IsChannelOn = false;

            OnOffStatusColourSv.NotifySubscriber();
            ChannelOnSv.NotifySubscriber();

            if (IsChannelOn)
                processPreFaderMutes(1);   //process Pre Fader Props on Monitor outputs
            else
                processPreFaderMutes(0);
        }

        /// <summary>
        /// Applies the channel on/off switch: in mode 9 it first forwards the switch value to the
        /// monitor control object's SelectedUserBtn as a spoofed message, then sets the driver mute
        /// from the mute group and VCA mute states.
        /// </summary>
        public void ProcessOn(ushort SvID = 0, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == 9)
            {
                SpoofSwitch Msg = new SpoofSwitch(((AudioDevice)MyDeviceManager).MonitorCtlObj);

                Msg.SetServer(((AudioDevice)MyDeviceManager).MonitorCtlObj.Handle, (ushort)StateIds.MonitorControlSvIds.SelectedUserBtn, ((AudioDevice)MyDeviceManager).MonitorCtlObj.Handle);
                Msg.Data = ChannelOnSv.Data;
                Msg.SpoofData();
                Msg.SendSpoof();
            }


            // && binds tighter than ||, so this reads as: not hard-muted, and either solo-in-place
            // inactive or solo-safe on.
            if (SIPActive == false && HardMuteActive == false || (HardMuteActive == false && SoloSafeSv.Data == 1))
            {
                // An active mute group mutes the channel regardless of its on switch.
                if (MuteGrpSv.Data == 1) //mute active
                {
                    FaderDriver.MuteValueChanged(0);
                    OnOffStatusColourSv.Data = (byte)17; // channel off led
                    IsChannelOn = false;
                }
                else
                {
                    // VcaMuteSv at 1 lets ChannelOnSv drive the mute and IsChannelOn; any other
                    // value mutes the channel.
                    if (VcaMuteSv.Data == 1)
                    {
                        FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                        OnOffStatusColourSv.Data = (byte)32; // channel on led
                        if (ChannelOnSv.Data == 1)
                            IsChannelOn = true;
                        else
                            IsChannelOn = false;
                    }
                    else
                    {
                        FaderDriver.MuteValueChanged(0);
                        OnOffStatusColourSv.Data = (byte)17; // channel off led
                        IsChannelOn = false;
                    }
                }

                ((AudioDevice)MyDeviceManager).SaveMutes(1);

                OnOffStatusColourSv.NotifySubscriber();
                ChannelOnSv.NotifySubscriber();

                //process Vca merges
                if (AssignedVcaGrpSv.Data != 0xff)
                    ProcessVcasToBusses(ChannelFaderSv.Data);

                // Pre-fader mutes follow the resolved IsChannelOn, not the raw switch.
                if (IsChannelOn) //process the props is needed else no
                    processPreFaderMutes(1);   //process Pre Fader Props
                else
                    processPreFaderMutes(0);//process Pre Fader Props on Monitor outputs
            }

            // Runs in every case, so ChannelOnSv is published even when the on/off logic above was
            // skipped.
            ChannelOnSv.NotifySubscriber();
            TestForChannelOpenStatus();

        }



        #endregion On/Off


        #region Pan

        /// <summary>
        /// Returns 1 at the first bus block whose switches at offset + 5 and offset + 1 are both
        /// on, and 0 when none match or BusObjectArray is empty.
        /// </summary>
        public byte TestAll_PTG()
        {
            // Each bus block spans ToGroup_Opsz state ids, counted from ToPanGroup1Btn.
            var Opsz = (int)StateIds.InputChannelSvIds.ToGroup_Opsz;
            ushort offset;

            //from mono input spread channel 1 is root
            offset = (ushort)StateIds.InputChannelSvIds.ToPanGroup1Btn;
            for (var idx = 0; idx < BusObjectArray.Length; idx++)
            {
                var panEnableBtn = (StateVarsSwitch)getSV((ushort)(offset + 5));
                var ptgBtn = (StateVarsSwitch)getSV((ushort)(offset + 1));

                if (panEnableBtn.Data == Switch_ON && ptgBtn.Data == Switch_ON)
                    return 1;
                else
                    offset += (ushort)Opsz;
            }
            return 0;
        }

        /// <summary>
        /// Sends a pan value to each enabled group-bus block; PanToGroupActiveSV ends at 1 if any
        /// block's enable switch is on, even when that block's bus mode or width leads to no pan
        /// being sent.
        /// </summary>
        public override void ProcessPanToGroups(float PanValue, Galritra.Objects.BaseObject.Pan_States panState, bool SubPan)
        {
            var CompareOffSet = (int)StateIds.InputChannelSvIds.ToPanGroup1Btn;
            var Opsz = (int)StateIds.InputChannelSvIds.ToGroup_Opsz;

            // The flag is cleared first so it reflects only blocks enabled on this pass.
            PanToGroupActiveSV.Data = (byte)Switch_OFF;

            ushort offset = (ushort)StateIds.InputChannelSvIds.ToPanGroup1Btn;
            for (var idx = 0; idx < BusObjectArray.Length; idx++)
            {
         
                // Each step (ToGroup_Opsz) is one bus pair, two groups of five ids, so dividing by 5
                // gives the group index of the pair's left bus. Shifting right by one gives the
                // bus-pair width index; for example, group 2 reads width index 1.
                var basesv = (ushort)((offset - CompareOffSet) / 5);
                var widthIdx = (ushort)(basesv >> 1);

                //get path type and width
                var busConfigSv = MyDeviceManager.getSV((ushort)(StateIds.AudioDeviceIDs.SetBus_LeftMode + basesv));
                // The bus mode is read from the device manager at SetBus_LeftMode + basesv, while
                // the width comes from the parent at ForceBusToSource_Panel1 + widthIdx.
                var modeSv = (StateIds.OutputChannelBusModes)((StateVarsSwitch)busConfigSv).Data;

                var widthsv = base.Parent.getSV((ushort)(StateIds.AudioDeviceIDs.ForceBusToSource_Panel1 + widthIdx));
                var destWidth = (StateIds.OutputChannelBusWidths)((StateVarsSwitch)widthsv).Data;

                var panGroupEnable =(StateVarsSwitch)getSV((ushort)(offset + 5));

                if (panGroupEnable.Data == 1)
                    PanToGroupActiveSV.Data = 1;

                //pan to group pan avaliable only in st buss or input mono
                if (modeSv == StateIds.OutputChannelBusModes.Stereo && destWidth == StateIds.OutputChannelBusWidths.NarMono && panGroupEnable.Data == 1)
                {
                    // Halving gives the stereo bus pair. For example, group 2 maps to
                    // bus 1.
                    basesv /= 2; //first dest buss root st 1,2 //exact what we want

                    // Stereo buses with a narrow mono width take the pan through
                    // BusPanToGroupsValue at Zero_dBs gain, with SubPan passed through.
                    BusObjectArray[basesv].BusPanToGroupsValue(offset, PanValue, DspDriver.Zero_dBs, SubPan, true);
                }
                else if ((modeSv == StateIds.OutputChannelBusModes.Spread && destWidth == StateIds.OutputChannelBusWidths.NarMono && panGroupEnable.Data == 1)
                            ||
                            (modeSv == StateIds.OutputChannelBusModes.DualMono && destWidth == StateIds.OutputChannelBusWidths.NarMono && panGroupEnable.Data == 1))
                {//standard state var pan but for channel outs
                    basesv/=2; //first dest buss root st 1,2 //exact what we want
                    // For spread or dual-mono buses the pan is written into this channel's own
                    // state variable at offset before the bus is asked to process that id, so the
                    // bus reads the new value.
                    StateVars sv; this.SvMap.TryGetValue((Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)offset, out sv);
                    ((StateVarsDegree)(sv)).Data= PanValue;
                                        BusObjectArray[basesv].ProcessBusPanValue(offset);
                }
                // The offset advances one block per bus, so the loop covers BusObjectArray.Length
                // blocks.
                offset += (ushort)Opsz;
            }

            // Published once, after every block has been examined.
            PanToGroupActiveSV.NotifySubscriber();
        }
     
        /// <summary>
        /// Forwards a balance value to group buses, depending on the input mode read from state
        /// variable 1; modes other than StLink and DualMono send nothing.
        /// </summary>
        public override void ProcessBalanceToGroups(float PanValue, Pan_States panState)
        {
            
            var CompareOffSet = (int)StateIds.InputChannelSvIds.ToPanGroup1Btn;
            var Opsz = (int)StateIds.InputChannelSvIds.ToGroup_Opsz;

            ushort offset = (ushort)StateIds.InputChannelSvIds.ToPanGroup1Btn;
            var inputMode = (StateIds.InputChannelModes)((StateVarsSwitch)getSV((ushort)1)).Data;

            switch (inputMode)
            {
                case StateIds.InputChannelModes.StLink:
                    for (var idx = 0; idx < BusObjectArray.Length; idx++)
                    {
                        var basesv = (ushort)((offset - CompareOffSet) / 5);
                        var widthIdx = (ushort)(basesv >> 1);

                        //get path type and width
                        var busConfigSv = MyDeviceManager.getSV((ushort)(StateIds.AudioDeviceIDs.SetBus_LeftMode + basesv));
                        var modeSv = (StateIds.OutputChannelBusModes)((StateVarsSwitch)busConfigSv).Data;

                        var widthsv = Parent.getSV((ushort)(StateIds.AudioDeviceIDs.ForceBusToSource_Panel1 + widthIdx));
                        var destWidth = (StateIds.OutputChannelBusWidths)((StateVarsSwitch)widthsv).Data;

                        var panGroupEnable = (StateVarsSwitch)getSV((ushort)(offset + 5));

                        //pan to group pan avaliable only in st buss or input mono
                        if (modeSv == StateIds.OutputChannelBusModes.Stereo && destWidth == StateIds.OutputChannelBusWidths.NarMono && panGroupEnable.Data == 1)
                        {
                            basesv /= 2; //first dest buss root st 1,2 //exact what we want

                            // Left, Balance and Right send the given value; any other pan state
                            // sends 0.0, both with SubPan false and a final argument of false.
                            switch (panState)
                            {
                                case Pan_States.Left:
                                case Pan_States.Balance:
                                case Pan_States.Right:
                                    BusObjectArray[basesv].BusPanToGroupsValue(offset, PanValue, DspDriver.Zero_dBs, false, false);
                                    break;
                                default:
                                    BusObjectArray[basesv].BusPanToGroupsValue(offset, 0.0f, DspDriver.Zero_dBs, false, false);
                                    break;
                            }


                        }
                        offset += (ushort)Opsz;
                    }
                    break;
                case StateIds.InputChannelModes.DualMono:
                    // Dual mono loops MaxOutputChannels / 2 times rather than over
                    // BusObjectArray.Length.
                    for (var idx = 0; idx < Galritra.Objects.BaseObject.MaxOutputChannels / 2; idx++)
                    {
                        var basesv = (ushort)((offset - CompareOffSet) / 5);
                        // The group index is raised by one before the mode and width lookups; for
                        // example, the first block gives basesv 1, widthIdx 0, bus mode
                        // SetBus_LeftMode + 1, and after halving bus 0.
                        basesv++;// no 1 on dual mono
                        var widthIdx = (ushort)(basesv >> 1);

                        //get path type and width
                        var busConfigSv = MyDeviceManager.getSV((ushort)(StateIds.AudioDeviceIDs.SetBus_LeftMode + basesv));
                        var modeSv = (StateIds.OutputChannelBusModes)((StateVarsSwitch)busConfigSv).Data;

                        var widthsv = Parent.getSV((ushort)(StateIds.AudioDeviceIDs.ForceBusToSource_Panel1 + widthIdx));
                        var destWidth = (StateIds.OutputChannelBusWidths)((StateVarsSwitch)widthsv).Data;

                        var panGroupEnable = (StateVarsSwitch)getSV((ushort)(offset + 5));

                        //pan to group pan avaliable only in st buss or input mono
                        if (modeSv == StateIds.OutputChannelBusModes.Stereo && destWidth == StateIds.OutputChannelBusWidths.NarMono && panGroupEnable.Data == 1)
                        {
                            basesv /= 2; //first dest buss root st 1,2 //exact what we want

                            //standard state var pan but for channel outs
                            BusObjectArray[basesv].BusPanToGroupsValue(offset, PanValue, DspDriver.Zero_dBs, false, true);
                        }
                        // Dual mono sends the balance value unchanged, with a final argument of
                        // true, unlike the StLink branch.
                        offset += (ushort)Opsz;
                    }
                    break;
            }
        }

        #endregion Pan
        #endregion
    }
}
