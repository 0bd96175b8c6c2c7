/*
 * Checks proposed signal routings on an input channel against its insert return patch and resolves
 * clashes. It also pushes channel fader, VCA and trim changes out to the bus and DSP drivers.
 * Patch numbers fall in two banks, and each return patch sits two above the send or direct-output
 * patch it can collide with. The send and direct-output handlers call TestForValidPatch as a gate,
 * and it dispatches by PatchType to one test per command source. Most tests settle a clash by
 * zeroing the other source or switching the insert return off, and still return true; only
 * TestInsertBtn refuses. The bus methods walk BusObjectArray, stepping state-variable IDs by ten
 * per bus and reading each bus's width from the parent object.
 */
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// Gate run before a routing change is applied. It returns false only when TestInsertBtn
        /// finds a clash, because every other test returns true on every path. With the insert
        /// return switched off nothing can clash and no test runs. A return-patch request in range
        /// is tested even when the current return patch is not. Every other source is checked only
        /// while the current return patch lies in 203–298.
        /// </summary>
        private bool TestForValidPatch(PatchType CommandSrc, ushort PatchNumber)
        {
            if (InsertReturnSwSv.Data == Switch_OFF)
            {
                return true;
            }

            // The two ranges adjoin, so together they accept any patch from 203 to 298; each
            // helper splits them again because the banks use different offsets.
            if ((CommandSrc == PatchType.InsertRtnPatch) && ((PatchNumber >= 203 && PatchNumber <= 234) || (PatchNumber >= 235 && PatchNumber <= 298)))
            {
                return TestReturnPatch(PatchNumber);
            }

            // Outside 203–298 the current return patch cannot collide with a send or direct
            // output, so every other request falls through to the final true.
            if ((InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234) ||
               (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298))
            {
                // A PatchType value not listed here leaves the switch and reaches the final true.
                switch (CommandSrc)
                {
                    case PatchType.DirectSrc: return TestDirectScr();
                    case PatchType.InsertSrc: return TestInsertScr();
                    case PatchType.InsertBtn: return TestInsertBtn();
                    // An InsertRtnPatch request reaching this point has a PatchNumber outside
                    // 203–298, so TestReturnPatch matches neither bank and just returns true.
                    case PatchType.InsertRtnPatch: return TestReturnPatch(PatchNumber);
                    case PatchType.DirectPatch: return TestDirectPatch(PatchNumber);
                    case PatchType.SendPatch: return TestInsertSendPatch(PatchNumber);
                }
            }

            return true;
        }

        /// <summary>
        /// Compares a proposed return patch with the current send and direct-output patches. The
        /// two numbered ranges line up by offset: return 203–234 pairs with send/direct 201–232,
        /// and return 235–298 pairs with 233–296. For example, return 210 and direct 208 both
        /// reduce to index 7. A clash clears the clashing source and notifies subscribers.
        /// Every path returns true.
        /// </summary>
        private bool TestReturnPatch(ushort patchnumber)
        {
            ushort source;
            ushort target;
            ushort conditionrouting;

            if (patchnumber >= 203 && patchnumber <= 234)
            {
                // check if clashing with Send if routed to a Dan Dugan output 
                if (InsertSendAudio_PatchSv.Data >= 201 && InsertSendAudio_PatchSv.Data <= 232)
                {
                    target = (ushort)(patchnumber - 203);
                    source = (ushort)(InsertSendAudio_PatchSv.Data - 201);

                    if (source == target)
                    {
                        // patchnumber is at least 203 in this bank, so this test always passes.
                        // The send source is therefore cleared on any index match, even when it is
                        // already 0, whereas the direct-output check below needs a nonzero source.
                        if (patchnumber != 0)
                        {
                            // A send clash in the lower range clears the send source and notifies
                            // subscribers.
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            // Returning here skips the direct-output check, so at most one source
                            // is cleared per call.
                            return true;
                        }
                    }
                }

                // check if clashing with a direct. 
                if (DirectOutputAudio_PatchSv.Data >= 201 && DirectOutputAudio_PatchSv.Data <= 232)
                {
                    target = (ushort)(patchnumber - 203);
                    source = (ushort)(DirectOutputAudio_PatchSv.Data - 201);

                    if (source == target)
                    {
                        // The direct source is cleared only if it is nonzero, so a direct output
                        // that is already off triggers no notification.
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if (patchnumber >= 235 && patchnumber <= 298)
            {
                // Check if clashing with direct output
                if (DirectOutputAudio_PatchSv.Data >= 233 && DirectOutputAudio_PatchSv.Data <= 296)
                {
                    // Upper bank: return 235 and direct 233 both reduce to index 0, and return 298
                    // and direct 296 both reduce to 63.
                    target = (ushort)(patchnumber - 235);
                    source = (ushort)(DirectOutputAudio_PatchSv.Data - 233);

                    if (source == target)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }

                // Check if clashing with a Send
                if (InsertSendAudio_PatchSv.Data >= 233 && InsertSendAudio_PatchSv.Data <= 296)
                {
                    target = (ushort)(patchnumber - 235);
                    conditionrouting = (ushort)(InsertSendAudio_PatchSv.Data - 233);

                    // In the upper bank a matching send returns true without changing any state,
                    // provided the send source is nonzero and the extra switch tested beside it
                    // reads 0. Only the direct-output match above clears anything in this bank.
                    if (conditionrouting == target)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0 && DanDuganSwSv.Data == 0)
                        {
                            // That is a clash.
                            return true;
                        }
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Checks a proposed direct-output patch against the current return patch, in whichever
        /// bank the return sits. On an index match with a nonzero direct source it zeroes
        /// DirectOutputAudio_SourceSv and notifies. It returns true on every path, so the new patch
        /// always goes ahead. Example: return 210 and proposed direct 208 both give index 7 and
        /// clash; direct 209 gives 8 and does not.
        /// </summary>
        private bool TestDirectPatch(ushort patchnumber)
        {
            ushort conditionrouting;
            ushort target;

            if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
            {
                // check if clashing with a return
                if (patchnumber >= 201 && patchnumber <= 232)
                {
                    // Lower-bank example: proposed direct 205 gives index 4, which matches return
                    // 207.
                    conditionrouting = (ushort)(patchnumber - 201);
                    target = (ushort)(InsertReturnAudio_PatchSv.Data - 203);

                    if (conditionrouting == target)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
            {
                // Check if clashing with direct output
                if (patchnumber >= 233 && patchnumber <= 296)
                {
                    target = (ushort)(InsertReturnAudio_PatchSv.Data - 235);
                    conditionrouting = (ushort)(patchnumber - 233);

                    if (conditionrouting == target)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0)
                        {
                            DirectOutputAudio_SourceSv.Data = 0;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Works like TestDirectPatch but for a proposed insert-send patch. The send source is
        /// cleared only while it is nonzero and the extra switch tested beside it reads 0. It
        /// returns true on every path.
        /// </summary>
        private bool TestInsertSendPatch(ushort patchnumber)
        {
            ushort conditionrouting;
            ushort target;

            if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
            {
                //check if clashing with a return
                if (patchnumber >= 201 && patchnumber <= 232)
                {
                    conditionrouting = (ushort)(patchnumber - 201);
                    target = (ushort)(InsertReturnAudio_PatchSv.Data - 203);

                    if (conditionrouting == target)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0 && DanDuganSwSv.Data == 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true; 
                        }
                    }
                }
            }
            else if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
            {
                target = (ushort)(InsertReturnAudio_PatchSv.Data - 235);

                // check if clashing with a return
                if (patchnumber >= 233 && patchnumber <= 296)
                {
                    // Upper-bank example: proposed send 240 gives index 7, which matches return
                    // 242.
                    conditionrouting = (ushort)(patchnumber - 233);

                    if (conditionrouting == target)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0 && DanDuganSwSv.Data == 0)
                        {
                            InsertSendAudio_SourceSv.Data = 0;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true; 
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The only test that can refuse a change, and it has no side effects. It returns false
        /// when a direct output or insert send sits on the same index as the current return patch
        /// with a source that is neither 0 nor 768. Example: return 236 (index 1) with send patch
        /// 234 (index 1) and send source 256 returns false; the same setup with send source 768
        /// returns true.
        /// </summary>
        private bool TestInsertBtn()
        {
            ushort target;
            ushort conditionrouting;

            if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
            {
                // The target comes from the current return patch and is shared by both checks in
                // this bank.
                target = (ushort)(InsertReturnAudio_PatchSv.Data - 203);
                // check if clashing with a return
                if (DirectOutputAudio_PatchSv.Data >= 201 && DirectOutputAudio_PatchSv.Data <= 232)
                {
                    conditionrouting = (ushort)(DirectOutputAudio_PatchSv.Data - 201);

                    if (conditionrouting == target)
                    {
                        // Both 0 and 768 count as free here, so a source holding either value may
                        // share the return's index.
                        if (DirectOutputAudio_SourceSv.Data != 0 && DirectOutputAudio_SourceSv.Data != 768)
                        {
                            // In the lower range a matching direct output is a clash, as in the
                            // upper range.
                            return false; // this is a clash
                        }
                    }
                }

                //check if any insert sends assigned to source have a clash
                if (InsertSendAudio_PatchSv.Data >= 201 && InsertSendAudio_PatchSv.Data <= 232)
                {
                    conditionrouting = (ushort)(InsertSendAudio_PatchSv.Data - 201);

                    if (conditionrouting == target)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0 && InsertSendAudio_SourceSv.Data != 768)
                        {
                            return false; // this is a clash
                        }
                    }
                }
            }
            else if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
            {
                // Upper-bank example: return 240 gives index 5, matching a direct or send patch of
                // 238.
                target = (ushort)(InsertReturnAudio_PatchSv.Data - 235);

                // check if clashing with a return
                if (DirectOutputAudio_PatchSv.Data >= 233 && DirectOutputAudio_PatchSv.Data <= 296)
                {
                    conditionrouting = (ushort)(DirectOutputAudio_PatchSv.Data - 233);

                    if (conditionrouting == target)
                    {
                        if (DirectOutputAudio_SourceSv.Data != 0 && DirectOutputAudio_SourceSv.Data != 768)
                        {
                            return false; // this is a clash
                        }
                    }
                }

                // Check if clashing with a Send
                if (InsertSendAudio_PatchSv.Data >= 233 && InsertSendAudio_PatchSv.Data <= 296)
                {
                    conditionrouting = (ushort)(InsertSendAudio_PatchSv.Data - 233);

                    if (conditionrouting == target)
                    {
                        if (InsertSendAudio_SourceSv.Data != 0 && InsertSendAudio_SourceSv.Data != 768)
                        {
                            return false; // That is a clash. dont allow it. 
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs when the direct-output source changes. If the direct output sits on the same index
        /// as the return and its source is 512 or 256, the method switches the insert return off,
        /// calls ProcessInsert(68, false) and returns true. Every other case returns true with
        /// nothing changed. The return patch can be in only one bank, so at most one of the two
        /// blocks can act.
        /// </summary>
        private bool TestDirectScr()
        {
            ushort conditionrouting;
            ushort target;

            if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
            {
                // check if clashing with a direct -- turn off conditioning
                if (DirectOutputAudio_PatchSv.Data >= 201 && DirectOutputAudio_PatchSv.Data <= 232)
                {
                    conditionrouting = (ushort)(DirectOutputAudio_PatchSv.Data - 201);
                    target = (ushort)(InsertReturnAudio_PatchSv.Data - 203);

                    if (conditionrouting == target)
                    {
                        // Only these two source values count as a clash here; other nonzero
                        // sources, 768 included, leave the return on.
                        if (DirectOutputAudio_SourceSv.Data == 512 ||
                            DirectOutputAudio_SourceSv.Data == 256)
                        {
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert(68, false);
                            return true; // this is a clash
                        }
                    }
                }
            }

            if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
            {
                // Check if clashing with direct output -- turn off conditioning
                if (DirectOutputAudio_PatchSv.Data >= 233 && DirectOutputAudio_PatchSv.Data <= 296)
                {
                    conditionrouting = (ushort)(DirectOutputAudio_PatchSv.Data - 233);
                    target = (ushort)(InsertReturnAudio_PatchSv.Data - 235);

                    if (conditionrouting == target)
                    {
                        if (DirectOutputAudio_SourceSv.Data == 512 ||
                            DirectOutputAudio_SourceSv.Data == 256)
                        {
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert(68, false);
                            return true; // this is a clash
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Send-side twin of TestDirectScr. It compares the insert-send patch with the return
        /// patch, and for a send source of 512 or 256 on the matching index it turns the insert
        /// return off through InsertReturnSwSv and ProcessInsert(68, false). It returns true on
        /// every path, so InsertSendAudio_Function always proceeds.
        /// </summary>
        private bool TestInsertScr()
        {
            ushort conditionrouting;
            ushort target;

            if (InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234)
            {
                // check if clashing with a send -- turn off conditioning
                if (InsertSendAudio_PatchSv.Data >= 201 && InsertSendAudio_PatchSv.Data <= 232)
                {
                    conditionrouting = (ushort)(InsertSendAudio_PatchSv.Data - 201);
                    target = (ushort)(InsertReturnAudio_PatchSv.Data - 203);

                    if (conditionrouting == target)
                    {
                        if (InsertSendAudio_SourceSv.Data == 512 ||
                            InsertSendAudio_SourceSv.Data == 256)
                        {
                            // The send patch is in range here and so nonzero, so the
                            // SelectReturnSource call that follows in InsertSendAudio_Function
                            // receives the switch already off.
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert(68, false);
                            return true; // this is a clash
                        }
                    }
                }
            }

            if (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298)
            {
                target = (ushort)(InsertReturnAudio_PatchSv.Data - 235);

                // Check if clashing with a Send -- turn off conditioning
                if (InsertSendAudio_PatchSv.Data >= 233 && InsertSendAudio_PatchSv.Data <= 296)
                {
                    conditionrouting = (ushort)(InsertSendAudio_PatchSv.Data - 233);
                    target = (ushort)(InsertReturnAudio_PatchSv.Data - 235);

                    if (conditionrouting == target)
                    {
                        if (InsertSendAudio_SourceSv.Data == 512 ||
                            InsertSendAudio_SourceSv.Data == 256)
                        {
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert(68, false);
                            return true; // this is a clash
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Handler for a change to the insert-send source. With InsertSrc, TestForValidPatch never
        /// blocks, because TestInsertScr returns true on every path, but it may first turn the
        /// insert return off. With a nonzero send patch the handler sets the mic driver's send
        /// source and reselects the return source. Subscribers are notified even when the patch is
        /// 0.
        /// </summary>
        private void InsertSendAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.InsertSrc, 0))
            {
                if (InsertSendAudio_PatchSv.Data != 0)
                {
                    // Source 768 with the return on selects the send as the return source
                    // (InsertReturnSourceSv = 1). Any other combination passes the raw source
                    // value through as a MixerSourceSelect and sets the return source to 0.
                    // Example: source 768 with the return off takes the else branch and passes 768
                    // on unchanged.
                    if ((InsertSendAudio_SourceSv.Data == 768) && (InsertReturnSwSv.Data == Switch_ON))
                    {
                        InsertReturnSourceSv.Data = 1;
                        Micdriver.InsertSendPatchDataSrcRef = DspDriver.MixerSourceSelect.Send;
                    }
                    else
                    {
                        InsertReturnSourceSv.Data = 0;
                        Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    }
                    // Passes the return switch as it stands after the patch test, which may have
                    // just turned it off.
                    Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, false, InsertReturnSourceSv.Data);
                }
                InsertSendAudio_SourceSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Only republishes the main output source to subscribers; no patch test or driver call is
        /// made.
        /// </summary>
        private void MainOutputAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            MainOutputAudio_SourceSv.NotifySubscriber();
        }

        /// <summary>
        /// Direct-output counterpart of InsertSendAudio_Function. TestDirectScr returns true on
        /// every path, so after possibly switching the insert return off the handler always
        /// continues. It hands the source to the mic driver and rebuilds the output patch, but
        /// skips the driver while the direct patch is 0.
        /// </summary>
        private void DirectOutputAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.DirectSrc, 0))
            {
                if (DirectOutputAudio_PatchSv.Data != 0)
                {
                    // Assigned before ProcessOutputpatch is called; the cast passes the stored
                    // source value unchanged.
                    Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                }
                DirectOutputAudio_SourceSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Walks the buses and calls the bus object's toggle for each side whose bus-source state
        /// variable reads Mute. For bus k (counting from 0), indexstart is 164 + 10k, so indexend
        /// is 2k and node is k. Width comes from parent SV 274 + k, mode from device SV 205 + 2k,
        /// the left source from SV 165 + 10k and, for mono buses only, the right source from SV 170
        /// + 10k. Example: bus 2 reads width SV 276, left source 185 and right source 190.
        /// </summary>
        private void processPreFaderMutes(byte ChannelOnStatus)
        {
            ushort indexstart = 164;
            ushort indexend;

            // get index for specific bus and width
            int offset = 10;
            foreach (var bofObject in BusObjectArray)
            {
                indexend = (ushort)(indexstart - 164);
                indexend /= 5;
                ushort node = (ushort)(indexend >> 1);

                StateVariableIDs.OutputChannelBusWidths width = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)Parent.getSV((ushort)(274 + node))).Data;

                // This is the same ID (165 + 10k) that the VCA methods below read as the left
                // source switch at indexstart - 1, since they start indexstart at 166.
                BusSource BusSource = (BusSource)((StateVarsSwitch)getSV((ushort)(indexstart + 1))).Data;
                StateVariableIDs.OutputChannelBusModes mode = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + indexend))).Data;

                if (width == StateVariableIDs.OutputChannelBusWidths.Mono)
                {
                    if (BusSource == BusSource.Mute)
                    {
                        // The left toggle receives indexstart and the right toggle indexstart + 5,
                        // each one below the source ID just read.
                        bofObject.BusToggleLeftOn(indexstart);
                    }

                    BusSource = (BusSource)((StateVarsSwitch)getSV((ushort)(indexstart + 6))).Data;

                    if (BusSource == BusSource.Mute)
                    {
                        bofObject.BusToggleRightOn((ushort)(indexstart + 5));
                    }
                }
                else
                {
                    // Stereo buses check only the left source, so a Mute on the right-side ID is
                    // ignored.
                    if (BusSource == BusSource.Mute)
                    {
                        bofObject.BusToggleLeftOn(indexstart);
                    }
                }

                // Ten IDs per bus: the left side uses the lower five and the mono right side the
                // upper five.
                indexstart += (ushort)offset;
            }
        }

        /// <summary>
        /// Pushes a fader value to each bus driver, but applies it to a side only when that side's
        /// VCA switch reads 0 and its source switch reads 1. Here indexstart is 166 + 10k, so the
        /// left source, VCA and gain IDs are 165, 166 and 167 + 10k, and the right ones 170, 171
        /// and 172 + 10k. Example: bus 1 checks SVs 175 and 176 on the left; with 176 at 0 and 175
        /// at 1 it calls LeftFaderChanged.
        /// </summary>
        private void ProcessVcasToBusses(float FaderValue)
        {
            var indexstart = (ushort)166;
            var fadermask = 10;

            foreach (var bofObject in BusObjectArray)
            {
                bofObject.BusDriver.CurrentFaderChanged(FaderValue);
                // (indexstart - 166) / 5 gives 2k for bus k, so node = k selects the parent's
                // width SV 274 + k, and mode is read from device SV 205 + 2k.
                var indexend = (ushort)(indexstart - 166);
                indexend /= 5;

                ushort node = (ushort)(indexend >> 1);

                var mode = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + indexend))).Data;
                var width = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)Parent.getSV((ushort)(274 + node))).Data;
                var sws = (StateVarsSwitch)getSV((ushort)(indexstart - 1));

                // if mono
                if (width == StateVariableIDs.OutputChannelBusWidths.Mono)
                {
                    var sw = (StateVarsSwitch)getSV(indexstart);
                    var gain = (StateVarsGain)getSV((ushort)(indexstart + 1));

                    if ((sw.Data == 0) && (sws.Data == 1))
                    {
                        bofObject.BusDriver.LeftFaderChanged(FaderValue);
                    }

                    sws = (StateVarsSwitch)getSV((ushort)(indexstart + 4));
                    sw = (StateVarsSwitch)getSV((ushort)(indexstart + 5));
                    gain = (StateVarsGain)getSV((ushort)(indexstart + 6));

                    if ((sw.Data == 0) && (sws.Data == 1))
                    {
                        bofObject.BusDriver.RightFaderChanged(FaderValue);
                    }

                    // Mono buses get CurrentFaderChanged again after the side updates; stereo
                    // buses get it only at the top of the loop.
                    bofObject.BusDriver.CurrentFaderChanged(FaderValue);
                }
                else //stereo
                {
                    var sw = (StateVarsSwitch)getSV(indexstart);
                    var gain = (StateVarsGain)getSV((ushort)(indexstart + 1));
                    sws = (StateVarsSwitch)getSV((ushort)(indexstart - 1));

                    // Stereo buses test only the left pair. On a match the driver copies the fader
                    // to both sides, and BusLeftValue is given the left gain ID (167 + 10k).
                    if ((sw.Data == 0) && (sws.Data == 1))
                    {
                        bofObject.BusDriver.CopyFaderChanged();
                        bofObject.BusDriver.CopyRightFaderChanged();
                        bofObject.BusLeftValue((ushort)(indexstart + 1));
                    }
                }

                indexstart += (ushort)fadermask;
            }
        }

        /// <summary>
        /// Reapplies the channel's own fader and every stored VCA and source switch to each bus
        /// driver, using the same 166 + 10k layout as ProcessVcasToBusses. The driver's current
        /// fader is first reset to Zero_dBs and then set to ChannelFaderSv.Data, and the fader
        /// copies are made before the switches are passed on. Mono buses also copy the right fader;
        /// stereo buses end with BusLeftValue on the left gain ID instead. Each ID must be present
        /// in SvMap: a missing one leaves the out value null and the following .Data read fails.
        /// </summary>
        private void ReProcessVcasToBusses()
        {
            var indexstart = (ushort)166;
            var fadermask = 10;

            foreach (var bofObject in BusObjectArray)
            {
                bofObject.BusDriver.CurrentFaderChanged(DspDriver.Zero_dBs);
                var indexend = (ushort)(indexstart - 166);
                indexend /= 5;

                ushort node = (ushort)(indexend >> 1);

                var mode = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + indexend))).Data;
                var width = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)Parent.getSV((ushort)(274 + node))).Data;

                if (width == StateVariableIDs.OutputChannelBusWidths.Mono)
                {
                    bofObject.BusDriver.CurrentFaderChanged(ChannelFaderSv.Data);
                    bofObject.BusDriver.CopyFaderChanged();
                    bofObject.BusDriver.CopyRightFaderChanged();
                    // 165 + 10k is the left source switch and 166 + 10k its VCA switch; the right
                    // pair sits five higher.
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart - 1), out var tempsv); // switch
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)indexstart, out var vcatempsv); // vca switch
                    bofObject.BusDriver.LeftVcaChanged(((StateVarsSwitch)vcatempsv).Data);

                    bofObject.BusDriver.LeftSourceValueChanged(((StateVarsSwitch)tempsv).Data);

                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart + 4), out tempsv); // Right switch
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart + 5), out vcatempsv); // vca switch
                    bofObject.BusDriver.RightVcaChanged(((StateVarsSwitch)vcatempsv).Data);
                    bofObject.BusDriver.RightSourceValueChanged(((StateVarsSwitch)tempsv).Data);
                }
                else
                {
                    bofObject.BusDriver.CurrentFaderChanged(ChannelFaderSv.Data);
                    bofObject.BusDriver.CopyFaderChanged();
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart - 1), out var tempsv);
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)indexstart, out var vcatempsv);
                    bofObject.BusDriver.LeftVcaChanged(((StateVarsSwitch)vcatempsv).Data);
                    bofObject.BusDriver.LeftSourceValueChanged(((StateVarsSwitch)tempsv).Data);

                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart + 4), out tempsv);
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart + 5), out vcatempsv);
                    bofObject.BusDriver.RightVcaChanged(((StateVarsSwitch)vcatempsv).Data);
                    bofObject.BusDriver.RightSourceValueChanged(((StateVarsSwitch)tempsv).Data);

                    bofObject.BusLeftValue((ushort)(indexstart + 1));
                }
                indexstart += (ushort)fadermask;
            }
        }

        /// <summary>
        /// Undoes the VCA routing for each bus. The current fader is set to Zero_dBs, both VCA
        /// switches are forced to 1 in the driver, and the stored source switches (165 + 10k left,
        /// 170 + 10k right) are passed on unchanged. Mono buses also copy the fader; stereo buses
        /// call BusLeftValue on 167 + 10k instead. Unlike ReProcessVcasToBusses, the stored VCA
        /// switch values at 166 and 171 + 10k are never read.
        /// </summary>
        private void UnProcessVcasToBusses()
        {
            var indexstart = (ushort)166;
            var fadermask = 10;

            foreach (var bofObject in BusObjectArray)
            {
                bofObject.BusDriver.CurrentFaderChanged(DspDriver.Zero_dBs);
                var indexend = (ushort)(indexstart - 166);
                indexend /= 5;

                var node = (ushort)(indexend >> 1);

                var mode = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + indexend))).Data;
                var width = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)Parent.getSV((ushort)(274 + node))).Data;

                if (width == StateVariableIDs.OutputChannelBusWidths.Mono)
                {
                    bofObject.BusDriver.CurrentFaderChanged(DspDriver.Zero_dBs);
                    bofObject.BusDriver.CopyFaderChanged();
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart - 1), out var tempsv);
                    // The 1 goes only to the driver; the VCA switch state variables themselves
                    // keep their values.
                    bofObject.BusDriver.LeftVcaChanged(1);
                    bofObject.BusDriver.LeftSourceValueChanged(((StateVarsSwitch)tempsv).Data);

                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart + 4), out tempsv); // attenuated right switch
                    bofObject.BusDriver.RightVcaChanged(1);
                    bofObject.BusDriver.RightSourceValueChanged(((StateVarsSwitch)tempsv).Data);
                }
                else
                {
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart - 1), out var tempsv);
                    bofObject.BusDriver.LeftVcaChanged(1);
                    bofObject.BusDriver.LeftSourceValueChanged(((StateVarsSwitch)tempsv).Data);
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(indexstart + 4), out tempsv);
                    bofObject.BusDriver.RightVcaChanged(1);
                    bofObject.BusDriver.RightSourceValueChanged(((StateVarsSwitch)tempsv).Data);

                    bofObject.BusLeftValue((ushort)(indexstart + 1));
                }
                indexstart += (ushort)fadermask;
            }
        }
        
        /// <summary>
        /// Notifies subscribers first, then passes the new trim value to the mic driver.
        /// </summary>
        public void ProcessReturnTrim(ushort SvID, bool FromAutoMationFlag = false)
        {
            InsertReturnTrimSV.NotifySubscriber();
            Micdriver.ReturnTrimValueChanged(InsertReturnTrimSV.Data);
        }
        
        /// <summary>
        /// Handles a trim reset trigger. It picks the trim gain state variable (1 to 3) that
        /// matches the trigger ID, sets it to Zero_dBs and notifies subscribers. It then sends a
        /// SpoofGain, addressed to this object's Handle and that trim ID, carrying the same value.
        /// For an SvID that is none of the three triggers, sv stays the local StateVarsGain made
        /// above and sv_ref stays TrimGain1_Ctrl, so no stored trim changes but the spoof still
        /// names trim 1.
        /// </summary>
        public void ProcessZeroTrim(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars tempsv;
            var sv = new StateVarsGain(DspDriver.Zero_dBs, false);
            var sv_ref = StateVariableIDs.InputChannelSvIds.TrimGain1_Ctrl;
            switch ((StateVariableIDs.InputChannelSvIds)SvID)
            {
                //TrimGainChange
                case StateVariableIDs.InputChannelSvIds.TrimResetTrigger1:
                    SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.TrimGain1_Ctrl, out tempsv);
                    sv = tempsv as StateVarsGain;
                    break;
                case StateVariableIDs.InputChannelSvIds.TrimResetTrigger2:
                    SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.TrimGain2_Ctrl, out tempsv);
                    sv = tempsv as StateVarsGain;
                    sv_ref = StateVariableIDs.InputChannelSvIds.TrimGain2_Ctrl;
                    break;
                case StateVariableIDs.InputChannelSvIds.TrimResetTrigger3:
                    SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.TrimGain3_Ctrl, out tempsv);
                    sv = tempsv as StateVarsGain;
                    sv_ref = StateVariableIDs.InputChannelSvIds.TrimGain3_Ctrl;
                    break;
            }

            sv.Data = DspDriver.Zero_dBs;
            sv.NotifySubscriber();
            var sp = new SpoofGain(this);
            sp.SetServer(Handle, (ushort)sv_ref, Handle);
            sp.Data = DspDriver.Zero_dBs;
            sp.SpoofData();
            sp.SendSpoof();
        }

        /// <summary>
        /// Stores a VCA group's gain and recomputes the channel's effective level as the channel
        /// fader plus the gains of every assigned VCA, clamped to Min_dBs..Max_dBs. It hands that
        /// level to FaderDriver and then rechecks the channel's open status. The gain is stored
        /// even when the channel fader is at or below Min_dBs; in that case nothing else happens,
        /// and the stored value counts at the next call.
        /// </summary>
        public void ProcessVcaGain(ushort VcaNumber, float gain)
        {
            float totalVcaGain;
            float vcatotal = DspDriver.Zero_dBs;
            VcaGroupGainDataArray[VcaNumber] = gain;

            if (ChannelFaderSv.Data <= DspDriver.Min_dBs)
            {
                return;
            }

            // Slots whose assignment is 255 are skipped. Any assigned VCA at or below Min_dBs
            // forces the total to Min_dBs and ends the loop. Example: assigned VCAs at -6 and +3
            // with the fader at -10 give Zero_dBs - 13 before clamping.
            for (ushort index = 0; index < MaxVcas; index++)
            {
                if (VcaGroupAssArraySv.Data[index] != 255)
                {
                    if (VcaGroupGainDataArray[index] <= DspDriver.Min_dBs)
                    {
                        vcatotal = DspDriver.Min_dBs;
                        break;
                    }
                    vcatotal += VcaGroupGainDataArray[index];
                }
            }

            totalVcaGain = vcatotal + ChannelFaderSv.Data;

            if (totalVcaGain >= DspDriver.Max_dBs)
            {
                totalVcaGain = DspDriver.Max_dBs;
            }
            else if (totalVcaGain <= DspDriver.Min_dBs)
            {
                totalVcaGain = DspDriver.Min_dBs;
            }

            // TestForChannelOpenStatus runs only after the fader driver has been given the new
            // level.
            FaderDriver.FaderValueChanged(totalVcaGain, true);
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Records the gain in the audio device's per-bus VCA table before DoBusVcaGainCal is run
        /// for that same bus.
        /// </summary>
        public void ProcessBusVcaGain(ushort VcaNumber, ushort BusNumber, float gain)
        {
            MyAudioDevice.SetBusVcaGroupGainDataArray(VcaNumber, BusNumber, gain);
            DoBusVcaGainCal(BusNumber);
        }
    }
}
