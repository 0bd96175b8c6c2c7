/*
 * Works out, for each output bus, how this input channel's pan, balance, fader, VCA and mute
 * settings reach the bus objects, and checks insert and direct-output patch choices against the
 * insert return patch. The bus loops walk BusObjectArray together with a block of ten state
 * variables per bus. Each block starts at a fixed input-channel ID, and each bus's mode is read
 * from the device manager and its width from the parent object. The patch tests pair return
 * patches 203..234 and 235..298 with send and direct patches 201..232 and 233..296 by offset. On a
 * collision they clear the colliding source, switch the insert return off, or refuse the change.
 * TestForValidPatch picks which test runs, and the insert-send and direct-output handlers call it
 * before they push their source selection to Micdriver.
 */
using System.Diagnostics;
using Galritra;
using Galritra.Properties;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Galritra.Security;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        //==============================================================================
        //
        //
        // local functions
        //

        public override void ProcessPanToGroups(float PanValue, Pan_States panState, bool SubPan)
        {
            // Each pass handles one bus, and inputChannelSv advances by 10 per bus. So
            // (inputChannelSv - first ID) / 5 is twice the bus index, and shifting that right by
            // one gives the bus index. For bus 3 the offset is 30, InputFaderswitchCount is 6 and
            // OutputFaderswitchCount is 3. The mode then comes from device SV 211, the width from
            // parent SV 277 and the pan-to-group switch from this object's SV at first ID + 35.
            ushort switchCount;
            ushort InputFaderswitchCount;
            const int AddToEachOBuss = 10;
            const ushort inputobject_PTG_StateVarOffset = 5;
            ushort inputChannelSv = (ushort)StateVariableIDs.InputChannelSvIds.ToggleFirstOutputChannelPanToGroup;
            InputBusObject busObject;

            // The flag is cleared before the loop and set by any bus whose pan-to-group switch is
            // on, so it ends true only if at least one bus has the switch on.
            PanToGroupActiveSV.Data = StateVars.False;

            for (switchCount = 0; switchCount < BusObjectArray.Length; switchCount++)
            {
                busObject = BusObjectArray[switchCount];

                InputFaderswitchCount = (ushort)(inputChannelSv - (ushort)StateVariableIDs.InputChannelSvIds.ToggleFirstOutputChannelPanToGroup);
                InputFaderswitchCount = (ushort)(InputFaderswitchCount / 5);
                ushort OutputFaderswitchCount;
                OutputFaderswitchCount = (ushort)(InputFaderswitchCount >> 1);
                var OutputBusMode = ((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + InputFaderswitchCount))).Data;
                var OutputBusWidth = ((StateVarsSwitch)Parent.getSV((ushort)(274 + OutputFaderswitchCount))).Data;
                // The pan-to-group switch sits 5 IDs above the start of the bus's block.
                var isPtg = ((StateVarsSwitch)getSV((ushort)(inputChannelSv + inputobject_PTG_StateVarOffset))).Data;
                if (isPtg == StateVars.True)
                {
                    PanToGroupActiveSV.Data = StateVars.True;
                }

                // A stereo bus in pan-mono-sends mode with the switch on gets the pan value
                // directly, with SubPan passed through and the final argument true.
                if ((OutputBusMode == (int)StateVariableIDs.OutputChannelBusModes.PanMonoSendsOn) &&
                    (OutputBusWidth == (int)StateVariableIDs.OutputChannelBusWidths.StereoMode) &&
                    (isPtg == StateVars.True))
                {
                    InputFaderswitchCount = (ushort)(InputFaderswitchCount / 2);
                    busObject.BusPanToGroupsValue(inputChannelSv, PanValue, DspDriver.Zero_dBs, SubPan, true);
                }
                else if (((OutputBusMode == (int)StateVariableIDs.OutputChannelBusModes.MonoSendsOnMapToBothMonoSentOutputs) &&
                         (OutputBusWidth == (int)StateVariableIDs.OutputChannelBusWidths.StereoMode) &&
                         (isPtg == StateVars.True))
                         ||
                         ((OutputBusMode == (int)StateVariableIDs.OutputChannelBusModes.MonoSendsOnMapToSingleOutput) &&
                         (OutputBusWidth == (int)StateVariableIDs.OutputChannelBusWidths.StereoMode) &&
                         (isPtg == StateVars.True)))
                {
                    InputFaderswitchCount = (ushort)(InputFaderswitchCount / 2);

                    // In either mono-sends mapping mode the pan value is first written into this
                    // object's degree SV for the block, and only then does ProcessBusPanValue run
                    // for the bus, so the write must come first. SvMap must hold a StateVarsDegree
                    // under this ID, otherwise the as-cast gives null and the assignment throws.
                    StateVars sv;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)inputChannelSv, out sv); 
                    (sv as StateVarsDegree).Data = PanValue;

                    busObject.ProcessBusPanValue(inputChannelSv, false);
                }
                // Buses that match neither case get no pan update, but the ID still advances so
                // that later buses stay aligned with their blocks.
                inputChannelSv = (ushort)(inputChannelSv + AddToEachOBuss);
            }

            // Subscribers are notified once, after all buses are scanned, so they only see the
            // final combined value.
            PanToGroupActiveSV.NotifySubscriber();
        }

        /// <summary>
        /// Applies a balance value to buses according to the mode stored in the ChannelMode SV.
        /// Channel modes other than the two cases below do nothing.
        /// </summary>
        public override void ProcessBalanceToGroups(float PanValue, Pan_States panState)
        {
            ushort switchCount;
            ushort InputFaderswitchCount;
            ushort OutputFaderswitchCount;
            const int AddToEachOBuss = 10;
            const ushort inputobject_PTG_StateVarOffset = 5;
            ushort inputChannelSv = (ushort)StateVariableIDs.InputChannelSvIds.ToggleFirstOutputChannelPanToGroup;
            InputBusObject busObject;

            StateVariableIDs.InputChannelModes ChannelMode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)getSV((ushort)StateVariableIDs.InputChannelSvIds.ChannelMode)).Data;

            switch (ChannelMode)
            {
                // Stereo pan-to-group: only stereo buses in pan-mono-sends mode with the switch on
                // are updated, and false is passed for both trailing flags.
                case StateVariableIDs.InputChannelModes.StereoPanToGroupBus:
                    for (switchCount = 0; switchCount < BusObjectArray.Length; switchCount++)
                    {
                        busObject = BusObjectArray[switchCount];

                        // This uses the same per-bus indexing as ProcessPanToGroups, with mode at
                        // device SV 205 + 2i and width at parent SV 274 + i.
                        InputFaderswitchCount = (ushort)(inputChannelSv - (ushort)StateVariableIDs.InputChannelSvIds.ToggleFirstOutputChannelPanToGroup);
                        InputFaderswitchCount = (ushort)(InputFaderswitchCount / 5);
                        OutputFaderswitchCount = (ushort)(InputFaderswitchCount >> 1);
                        var OutputBusMode = ((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + InputFaderswitchCount))).Data;
                        var OutputBusWidth = ((StateVarsSwitch)Parent.getSV((ushort)(274 + OutputFaderswitchCount))).Data;
                        var isPtg = ((StateVarsSwitch)getSV((ushort)(inputChannelSv + inputobject_PTG_StateVarOffset))).Data;

                        if ((OutputBusMode == (int)StateVariableIDs.OutputChannelBusModes.PanMonoSendsOn) &&
                            (OutputBusWidth == (int)StateVariableIDs.OutputChannelBusWidths.StereoMode) &&
                            (isPtg == StateVars.True))
                        {
                            InputFaderswitchCount = (ushort)(InputFaderswitchCount / 2);
                            // Ambisonic, basic and beam pan states pass the balance value through.
                            // Any other pan state sends 0 instead.
                            if ((panState == Pan_States.AmbisonicPanning) ||
                                (panState == Pan_States.BasicPanning) ||
                                (panState == Pan_States.BeamPanning))
                            {
                                busObject.BusPanToGroupsValue(inputChannelSv, PanValue, DspDriver.Zero_dBs, false, false);
                            }
                            else
                            {
                                busObject.BusPanToGroupsValue(inputChannelSv, 0, DspDriver.Zero_dBs, false, false);   // send both chs to same bus
                            }
                        }
                        inputChannelSv = (ushort)(inputChannelSv + AddToEachOBuss);
                    }
                    break;

                // This loop runs MaxOutputChannels / 2 times whatever BusObjectArray.Length is, so
                // the array needs at least that many entries or indexing throws.
                case StateVariableIDs.InputChannelModes.AudiOBjectChannelBus:
                    for (switchCount = 0; switchCount < AudioObject.MaxOutputChannels / 2; switchCount++)
                    {
                        busObject = BusObjectArray[switchCount];

                        InputFaderswitchCount = (ushort)(inputChannelSv - (ushort)StateVariableIDs.InputChannelSvIds.ToggleFirstOutputChannelPanToGroup);
                        InputFaderswitchCount = (ushort)(InputFaderswitchCount / 5);
                        // The extra increment makes the mode index odd, so bus i reads device SV
                        // 206 + 2i instead of 205 + 2i, while the width index (2i + 1) >> 1 is
                        // still i. For bus 2 the offset is 20, the count goes from 4 to 5, the
                        // mode SV is 210 and the width SV is 276.
                        InputFaderswitchCount++;
                        OutputFaderswitchCount = (ushort)(InputFaderswitchCount >> 1);
                        var OutputBusMode = ((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + InputFaderswitchCount))).Data;
                        var OutputBusWidth = ((StateVarsSwitch)Parent.getSV((ushort)(274 + OutputFaderswitchCount))).Data;
                        var isPtg = ((StateVarsSwitch)getSV((ushort)(inputChannelSv + inputobject_PTG_StateVarOffset))).Data;

                        if ((OutputBusMode == (int)StateVariableIDs.OutputChannelBusModes.PanMonoSendsOn) &&
                            (OutputBusWidth == (int)StateVariableIDs.OutputChannelBusWidths.StereoMode) &&
                            (isPtg == StateVars.True))
                        {
                            InputFaderswitchCount = (ushort)(InputFaderswitchCount / 2);
                            if ((OutputBusMode == (int)StateVariableIDs.OutputChannelBusModes.PanMonoSendsOn) &&
                                (OutputBusWidth == (int)StateVariableIDs.OutputChannelBusWidths.StereoMode) &&
                                (isPtg == StateVars.True))
                            {
                                // In this mode the balance value is sent with the final argument
                                // true, where the stereo pan-to-group case passes false.
                                busObject.BusPanToGroupsValue(inputChannelSv, PanValue, DspDriver.Zero_dBs, false, true);
                            }
                            else
                            {
                                busObject.BusPanToGroupsValue(inputChannelSv, 0, DspDriver.Zero_dBs, false, false);   // send both chs to same bus
                            }
                        }
                        inputChannelSv = (ushort)(inputChannelSv + AddToEachOBuss);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs the patch test that matches CommandSrc and returns whether the change may stand.
        /// While the insert return switch is off, the result is true at once. Of the tests called
        /// here, only TestInsertBtn can return false. The others return true and act through side
        /// effects, clearing a source or switching the return off.
        /// </summary>
        bool TestForValidPatch(PatchType CommandSrc, ushort PatchNumber)
        {
            if (InsertReturnSwSv.Data == Switch_OFF)
            {
                return true;
            }

            // A return-patch command in 203..298 (the two ranges together) is tested against the
            // number passed in, not the stored return patch. Outside that range it falls through
            // to the stored-patch check below.
            if (CommandSrc == PatchType.InsertRtnPatch)
            {
                if ((PatchNumber >= 203 && PatchNumber <= 234) || (PatchNumber >= 235 && PatchNumber <= 298))
                {
                    return TestReturnPatch(PatchNumber);
                }
            }

            // The remaining commands are tested only when the stored return patch is in 203..298.
            // Otherwise the result is true and nothing is changed.
            if ((InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234) || 
                (InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298))
            {
                switch (CommandSrc)
                {
                    // The source and button tests read the stored patch SVs and ignore
                    // PatchNumber. The handlers in this class pass 0 for it.
                    case PatchType.DirectSrc:
                        return TestDirectScr();

                    case PatchType.InsertSrc:
                        return TestInsertScr();

                    case PatchType.InsertBtn:
                        return TestInsertBtn();

                    case PatchType.InsertRtnPatch:
                        return TestReturnPatch(PatchNumber);

                    case PatchType.DirectPatch:
                        return TestDirectPatch(PatchNumber);

                    case PatchType.SendPatch:
                        return TestInsertSendPatch(PatchNumber);
                }
            }
            return true;
        }

        bool TestReturnPatch(ushort patchnumber)
        {
            ushort patchoffset = 0;

            // The return ranges pair with the send and direct ranges by offset: return 203+k
            // collides with 201+k, and return 235+k with 233+k. For example, a return on 210 has
            // offset 7 and collides with a send or direct output on 208. Every path of this method
            // returns true, so its only effect is clearing the colliding source when a collision
            // is found.
            if (patchnumber >= 203 && patchnumber <= 234)
            {
                //
                // are we using insert send on the this object
                // 
                if ((InsertSendAudio_PatchSv.Data >= 201) && (InsertSendAudio_PatchSv.Data <= 232))
                {
                    // The insert send source is cleared without first checking that it is
                    // assigned, and the method returns before the direct-output check. So when
                    // both collide on the same offset, only the insert send is cleared in this
                    // call.
                    patchoffset = (ushort)(patchnumber - 203);
                    {                                                                                   // if the sends patch 
                        // A matching insert send clears the insert send source. The patchnumber != 0
                        // test always holds inside 203..234.
                        if ((InsertSendAudio_PatchSv.Data - 201) == patchoffset && (patchnumber != 0))  // and the return assigned patch match and are on head amp of object
                        {                                                                               // and the patch is valid.
                            InsertSendAudio_SourceSv.Data = StateVariableIDs.AudioType_Unassigned;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
                // This check is reached only when the insert send did not collide, and the direct
                // output is cleared only if its source is assigned.
                if ((DirectOutputAudio_PatchSv.Data >= 201) && (DirectOutputAudio_PatchSv.Data <= 232))
                {
                    //
                    // check if we are using direct out on the this object
                    // make sure the patch isnt on our object if it is unassign the direct out. 
                    patchoffset = (ushort)(patchnumber - 203);
                    {                                                                                           // if the sends patch 
                        if ((DirectOutputAudio_PatchSv.Data - 201) == patchoffset &&                            // and the return assigned patch match and are on head amp of object
                            DirectOutputAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned)           // and the patch is valid.
                        {
                            DirectOutputAudio_SourceSv.Data = StateVariableIDs.AudioType_Unassigned;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if ((patchnumber >= 235 && patchnumber <= 298))
            {
                // In the upper range the direct output is tested before the insert send, the
                // reverse of the lower range.
                if ((DirectOutputAudio_PatchSv.Data >= 233) && (DirectOutputAudio_PatchSv.Data <= 296))
                {
                    //
                    // check if we are using direct out on the this object
                    // make sure the patch isnt on our object if it is unassign the direct out. 
                    patchoffset = (ushort)(patchnumber - 235);
                    {                                                                                   // if the sends patch 
                        if ((DirectOutputAudio_PatchSv.Data - 233) == patchoffset &&                    // and the return assigned patch match and are on head amp of object
                            DirectOutputAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned)   // and the patch is valid.
                        {
                            DirectOutputAudio_SourceSv.Data = StateVariableIDs.AudioType_Unassigned;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
                // A matching, assigned insert send in the upper range returns true whichever way
                // DanDuganSwSv is set, so it stays assigned.
                if ((InsertSendAudio_PatchSv.Data >= 233) && (InsertSendAudio_PatchSv.Data <= 296))
                {
                    //
                    // are we using insert send on the this object
                    // 
                    patchoffset = (ushort)(patchnumber - 235);
                    {
                        if ((InsertSendAudio_PatchSv.Data - 233) == patchoffset &&            // if the sends patch 
                            (InsertSendAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned))             // and the return assigned patch match and are on head amp of object
                        {                                                                               // and the patch is valid.
                            if (DanDuganSwSv.Data != StateVars.True)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return true;
        }

       /// <summary>
       /// Tests a new direct output patch number against the stored return patch. On a match it
       /// unassigns the direct output source if that source is assigned. The result is true on
       /// every path.
       /// </summary>
       bool TestDirectPatch(ushort patchnumber)
        {
            ushort patchoffset = 0;

            if ((InsertReturnAudio_PatchSv.Data >= 203) && (InsertReturnAudio_PatchSv.Data <= 234))
            {
                if ((patchnumber >= 201) && (patchnumber <= 232))
				{
                    // For example, a stored return of 210 has offset 7, and direct patch 208 also
                    // gives 208 - 201 = 7, so the two match.
                    patchoffset = (ushort)(patchnumber - 201);
                    ushort logicValue = (ushort)(InsertReturnAudio_PatchSv.Data - 203);
                    if (patchoffset == logicValue)
					{
                        if (DirectOutputAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned)
                        {
                            DirectOutputAudio_SourceSv.Data = StateVariableIDs.AudioType_Unassigned;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if ((InsertReturnAudio_PatchSv.Data >= 235) && (InsertReturnAudio_PatchSv.Data <= 298))
			{
                // In the upper range a direct patch in 233..296 matches when its offset from 233
                // equals the return's offset from 235. For example, return 240 and direct 238 both
                // give 5.
                if ((patchnumber >= 233) && (patchnumber <= 296))
                {

                    patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 235);
                    ushort logicValue = (ushort)(patchnumber - 233);
                    if (logicValue == patchoffset)
                    {
                        if (DirectOutputAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned)
                        {
                            DirectOutputAudio_SourceSv.Data = StateVariableIDs.AudioType_Unassigned;
                            DirectOutputAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same pairing as TestDirectPatch, but for a new insert send patch. The insert
        /// send source is cleared only when DanDuganSwSv is also False, and the result is true on
        /// every path.
        /// </summary>
        bool TestInsertSendPatch(ushort patchnumber)
        {
            ushort patchoffset = 0;

            if ((InsertReturnAudio_PatchSv.Data >= 203) && (InsertReturnAudio_PatchSv.Data <= 234))
            {
                if ((patchnumber >= 201) && (patchnumber <= 232))
                {
                    patchoffset = (ushort)(patchnumber - 201);
                    ushort logicValue = (ushort)(InsertReturnAudio_PatchSv.Data - 203);
                    if (patchoffset == logicValue)
                    {
                        if (InsertSendAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned && DanDuganSwSv.Data == StateVars.False)
                        {
                            InsertSendAudio_SourceSv.Data = StateVariableIDs.AudioType_Unassigned;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            else if ((InsertReturnAudio_PatchSv.Data >= 235) && (InsertReturnAudio_PatchSv.Data <= 298))
            {
                // Here the return offset is computed before the range check on patchnumber, and it
                // is used only when patchnumber falls in 233..296.
                patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 235);

                if ((patchnumber >= 233) && (patchnumber <= 296))
                {
                    ushort logicValue = (ushort)(patchnumber - 233);
                    if (logicValue == patchoffset)
                    {
                        if (InsertSendAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned && DanDuganSwSv.Data == StateVars.False)
                        {
                            InsertSendAudio_SourceSv.Data = StateVariableIDs.AudioType_Unassigned;
                            InsertSendAudio_SourceSv.NotifySubscriber();
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the stored direct output and insert send patches against the stored return patch
        /// to decide whether the insert button change may go ahead. A side collides when its offset
        /// matches the return's offset and its source is neither unassigned nor 768. For example,
        /// return 220 (offset 17) with an assigned direct output on 218 (offset 17) gives false.
        /// </summary>
        bool TestInsertBtn()
        {
            ushort patchoffset = 0;

            if ((InsertReturnAudio_PatchSv.Data >= 203) && (InsertReturnAudio_PatchSv.Data <= 234))
            {
                patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 203);

                if ((DirectOutputAudio_PatchSv.Data >= 201) && (DirectOutputAudio_PatchSv.Data <= 232))
                {
                    ushort logicValue = (ushort)(DirectOutputAudio_PatchSv.Data - 201);

                    if (logicValue == patchoffset)
                    {
                        if (DirectOutputAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned &&
                            DirectOutputAudio_SourceSv.Data != 768)
                        {
                            // Every collision in this method returns false. This method only
                            // reads state and never clears a source.
                            return false;
                        }
                    }
                }
                // The insert send is checked only after the direct output passes, so a collision
                // on either side gives false.
                if ((InsertSendAudio_PatchSv.Data >= 201) && (InsertSendAudio_PatchSv.Data <= 232))
                {
                    ushort logicValue = (ushort)(InsertSendAudio_PatchSv.Data - 201);
                    if (logicValue == patchoffset)
                    {
                        if (InsertSendAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned &&
                            InsertSendAudio_SourceSv.Data != 768)
                        {
                            return false;
                        }
                    }
                }
            }
            else if ((InsertReturnAudio_PatchSv.Data >= 235) && (InsertReturnAudio_PatchSv.Data <= 298))
            {
                // The upper range uses offsets from 235 for the return and from 233 for the direct
                // and send patches.
                patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 235);

                if ((DirectOutputAudio_PatchSv.Data >= 233) && (DirectOutputAudio_PatchSv.Data <= 296))
                {
                    ushort logicValue = (ushort)(DirectOutputAudio_PatchSv.Data - 233);

                    if (logicValue == patchoffset)
                    {
                        if (DirectOutputAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned &&
                            DirectOutputAudio_SourceSv.Data != 768)
                        {
                            return false;
                        }
                    }
                }
                if ((InsertSendAudio_PatchSv.Data >= 233) && (InsertSendAudio_PatchSv.Data <= 296))
                {
                    ushort logicValue = (ushort)(InsertSendAudio_PatchSv.Data - 233);

                    if (logicValue == patchoffset)
                    {
                        if (InsertSendAudio_SourceSv.Data != StateVariableIDs.AudioType_Unassigned &&
                            InsertSendAudio_SourceSv.Data != 768)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// When the stored direct output patch collides with the stored return patch and the direct
        /// source is 512 or 256, this turns the insert return switch off and then runs
        /// ProcessInsert with the switch ID. Any other source leaves everything unchanged. The
        /// result is true on every path. Once the switch is off, later TestForValidPatch calls
        /// return true at once.
        /// </summary>
        bool TestDirectScr()
        {
            ushort patchoffset = 0;

            if ((InsertReturnAudio_PatchSv.Data >= 203 && InsertReturnAudio_PatchSv.Data <= 234))
            {
                if ((DirectOutputAudio_PatchSv.Data >= 201) && (DirectOutputAudio_PatchSv.Data <= 232))
                {
                    ushort logicValue = (ushort)(DirectOutputAudio_PatchSv.Data - 201);
                    patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 203);
                    if (logicValue == patchoffset)
                    {
                        if (DirectOutputAudio_SourceSv.Data == 512 ||
                            DirectOutputAudio_SourceSv.Data == 256)
                        {
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert((byte)InsertReturn_SvID.Switch);
                            return true;
                        }
                    }
                }
            }
            // The two range checks are separate ifs, but the ranges do not overlap, so at most one
            // of the blocks runs.
            if ((InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298))
            {
                if ((DirectOutputAudio_PatchSv.Data >= 233) && (DirectOutputAudio_PatchSv.Data <= 296))
                {
                    ushort logicValue = (ushort)(DirectOutputAudio_PatchSv.Data - 233);
                    patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 235);
                    if (logicValue == patchoffset)
                    {
                        if (DirectOutputAudio_SourceSv.Data == 512 ||
                            DirectOutputAudio_SourceSv.Data == 256)
                        {
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert((byte)InsertReturn_SvID.Switch);
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors TestDirectScr for the insert send. A colliding insert send whose source is 512
        /// or 256 turns the insert return off through ProcessInsert, and the result is true on
        /// every path.
        /// </summary>
        bool TestInsertScr()
        {
            ushort patchoffset = 0;

            if ((InsertReturnAudio_PatchSv.Data >= 203) && (InsertReturnAudio_PatchSv.Data <= 234))
            {
                if ((InsertSendAudio_PatchSv.Data >= 201) && (InsertSendAudio_PatchSv.Data <= 232))
                {
                    ushort logicValue = (ushort)(InsertSendAudio_PatchSv.Data - 201);
                    patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 203);
                    if (logicValue == patchoffset)
                    {
                        if (InsertSendAudio_SourceSv.Data == 512 ||
                            InsertSendAudio_SourceSv.Data == 256)
                        {
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert((byte)InsertReturn_SvID.Switch);
                            return true;
                        }
                    }
                }
            }
            if ((InsertReturnAudio_PatchSv.Data >= 235 && InsertReturnAudio_PatchSv.Data <= 298))
            {
                patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 235);
                if ((InsertSendAudio_PatchSv.Data >= 233) && (InsertSendAudio_PatchSv.Data <= 296))
                {
                    ushort logicValue = (ushort)(InsertSendAudio_PatchSv.Data - 233);
                    patchoffset = (ushort)(InsertReturnAudio_PatchSv.Data - 235);
                    if (logicValue == patchoffset)
                    {
                        if (InsertSendAudio_SourceSv.Data == 512 ||
                            InsertSendAudio_SourceSv.Data == 256)
                        {
                            InsertReturnSwSv.Data = Switch_OFF;
                            ProcessInsert((byte)InsertReturn_SvID.Switch);
                            return true;
                        }
                    }
                }
            }
            return true;
        }
                
        /// <summary>
        /// Handles a change of the insert send source. TestForValidPatch with InsertSrc returns
        /// true on every path, but it may switch the insert return off first, so InsertReturnSwSv
        /// must be read after that call. A patch of 0 skips the driver update, but subscribers are
        /// still notified.
        /// </summary>
        void InsertSendAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.InsertSrc, 0))
            {
                if (InsertSendAudio_PatchSv.Data != 0)
                {
                    // Source 768 with the return switch on takes the return from Post and the send
                    // patch from Send. Any other case sets the return source to Off and takes the
                    // send patch reference from the source value, cast through short.
                    if (((short)InsertSendAudio_SourceSv.Data == 768)
                        && (InsertReturnSwSv.Data == Switch_ON))
                    {
                        InsertReturnSourceSv.Data = (byte)DspDriver.MixerSourceSelect.Post;
                        Micdriver.InsertSendPatchDataSrcRef = DspDriver.MixerSourceSelect.Send;
                    }
                    else
                    {
                        InsertReturnSourceSv.Data = (byte)DspDriver.MixerSourceSelect.Off;
                        Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)(short)InsertSendAudio_SourceSv.Data;
                    }
                    // The switch state, HardMuteActive and the return source chosen above are
                    // passed to the driver in one call.
                    Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, false, InsertReturnSourceSv.Data);
                }
                InsertSendAudio_SourceSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Only republishes the main output source; there is no patch test or driver call here.
        /// </summary>
        void MainOutputAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            MainOutputAudio_SourceSv.NotifySubscriber();
        }

        /// <summary>
        /// Follows the same flow as the insert send handler, for the direct output. TestDirectScr
        /// may switch the insert return off, and then a nonzero patch sets the driver's source
        /// reference before ProcessOutputpatch is called.
        /// </summary>
        void DirectOutputAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (TestForValidPatch(PatchType.DirectSrc, 0))
            {
                if (DirectOutputAudio_PatchSv.Data != 0)
                {
                    Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)(short)DirectOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                }
                DirectOutputAudio_SourceSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Walks each bus's block starting at ToggleFirstSourceLeft and calls the bus toggle,
        /// passing false, for each side whose source SV reads Thru. In each block of ten the left
        /// toggle is the block start with its source at +1, and the right toggle is at +5 with its
        /// source at +6. Mono buses get both sides checked, stereo buses only the left.
        /// </summary>
        void processPreFaderMutes(byte ChannelOnStatus)
        {
            ushort busCounter;
            const int AddToEachOBuss = 10;
            ushort inputChannelSv = (ushort)StateVariableIDs.InputChannelSvIds.ToggleFirstSourceLeft;
            InputBusObject busObject;

            for (busCounter = 0; busCounter < BusObjectArray.Length; busCounter++)
            {
                busObject = BusObjectArray[busCounter];
                ushort InputFaderswitchCount;
                ushort OutputFaderswitchCount;
                InputFaderswitchCount = (ushort)(inputChannelSv - (ushort)StateVariableIDs.InputChannelSvIds.ToggleFirstSourceLeft);
                InputFaderswitchCount = (ushort)(InputFaderswitchCount / 5);
                OutputFaderswitchCount = (ushort)(InputFaderswitchCount >> 1);
                // The width comes from parent SV 274 plus the bus index. For example, bus 4 has
                // offset 40, count 8 and index 4, so it reads SV 278.
                var stereoMode = ((StateVarsSwitch)Parent.getSV((ushort)(274 + OutputFaderswitchCount))).Data;
                var sourceLeft = ((StateVarsSwitch)getSV((ushort)(inputChannelSv + 1))).Data;
                var OutputBusMode = ((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + InputFaderswitchCount))).Data;

                if (stereoMode == (int)StateVariableIDs.OutputChannelBusWidths.MonoMode)
                {
                    if (sourceLeft == (int)BusSource.Thru)
                    {
                        busObject.BusToggleLeftOn(inputChannelSv, false);
                    }

                    var sourceRight = ((StateVarsSwitch)getSV((ushort)(inputChannelSv + 6))).Data;
                    if (sourceRight == (int)BusSource.Thru)
                    {
                        busObject.BusToggleRightOn((ushort)(inputChannelSv + 5), false);
                    }
                }
                else
                {
                    if (sourceLeft == (int)BusSource.Thru)
                    {
                        busObject.BusToggleLeftOn(inputChannelSv, false);
                    }
                }

                inputChannelSv = (ushort)(inputChannelSv + AddToEachOBuss);
            }
        }

        /// <summary>
        /// Pushes FaderValue to each bus's current fader, then to the sides whose VCA switch is off
        /// and whose source switch is on. Within a block starting at ApplyFaderToPanBussValue, the
        /// left source switch is at -1 and the left VCA switch at 0, and the right source is at +4
        /// and the right VCA at +5. This is the same layout ReProcessVcasToBusses feeds to the
        /// source and VCA setters.
        /// </summary>
        void ProcessVcasToBusses(float FaderValue)
        {
            InputBusObject busObject;
            const ushort InputSwitchLeft = 4;
            const ushort InputSwitchRight = 5;
            const int AddToEachOBuss = 10;
            ushort busCounter;
            ushort InputFaderswitchCount;
            ushort inputChannelSv = (ushort)StateVariableIDs.InputChannelSvIds.ApplyFaderToPanBussValue;
            ushort OutputFaderswitchCount;

            for (busCounter = 0; busCounter < BusObjectArray.Length; busCounter++)
            {
                busObject = BusObjectArray[busCounter];
                busObject.BusDriver.CurrentFaderChanged(FaderValue);
                {
                    InputFaderswitchCount = (ushort)(inputChannelSv - (ushort)StateVariableIDs.InputChannelSvIds.ApplyFaderToPanBussValue);
                    InputFaderswitchCount = (ushort)(InputFaderswitchCount / 5);
                    OutputFaderswitchCount = (ushort)(InputFaderswitchCount >> 1);
                    var OutputBusMode = ((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + InputFaderswitchCount))).Data;
                    var stereoMode = ((StateVarsSwitch)Parent.getSV((ushort)(274 + OutputFaderswitchCount))).Data;

                    var sourceLeft = ((StateVarsSwitch)getSV((ushort)(inputChannelSv - 1))).Data;

                    if (stereoMode == (int)StateVariableIDs.OutputChannelBusWidths.MonoMode)
                    {
                        var sourceOnLeft = ((StateVarsSwitch)getSV(inputChannelSv)).Data;
                        if (sourceOnLeft == StateVars.False)
                        {
                            if (sourceLeft == StateVars.True)
                            {
                                busObject.BusDriver.LeftFaderChanged(FaderValue);
                            }
                        }
                        // sourceLeft is reused here to hold the right side's source switch at +4.
                        sourceLeft = ((StateVarsSwitch)getSV((ushort)(inputChannelSv + InputSwitchLeft))).Data;
                        var busRight = ((StateVarsSwitch)getSV((ushort)(inputChannelSv + InputSwitchRight))).Data;
                        if (busRight == StateVars.False)
                        {
                            if (sourceLeft == StateVars.True)
                            {
                                busObject.BusDriver.RightFaderChanged(FaderValue);
                            }
                        }
                        // In mono mode the current fader is set again after the side updates.
                        busObject.BusDriver.CurrentFaderChanged(FaderValue);
                    }
                    else
                    {
                        // Stereo buses act only on the left pair. When it qualifies, both fader
                        // copies are refreshed and the bus re-reads its left value from the SV at
                        // +1.
                        var sourceOnLeft = ((StateVarsSwitch)getSV(inputChannelSv)).Data;
                        var InputLeftSwitch = ((StateVarsSwitch)getSV((ushort)(inputChannelSv - 1))).Data;
                        if (sourceOnLeft == StateVars.False)
                        {
                            if (InputLeftSwitch == StateVars.True)
                            {
                                busObject.BusDriver.CopyFaderChanged();
                                busObject.BusDriver.CopyRightFaderChanged();
                                busObject.BusLeftValue((ushort)(inputChannelSv + 1), false);
                            }
                        }
                    }
                }
                inputChannelSv = (ushort)(inputChannelSv + AddToEachOBuss);
            }
        }

        /// <summary>
        /// Rebuilds each bus's fader and VCA state from stored SVs, using ChannelFaderSv rather
        /// than a passed value. In both branches the channel fader then replaces the Zero_dBs
        /// write. SvMap must hold a StateVarsSwitch at -1, 0, +4 and +5 of each block, otherwise an
        /// as-cast gives null and the call throws.
        /// </summary>
        void ReProcessVcasToBusses()
        {
            InputBusObject busObject;
            const int AddToEachOBuss = 10;
            ushort busCounter;
            ushort InputFaderswitchCount;
            ushort inputChannelSv = (ushort)StateVariableIDs.InputChannelSvIds.ApplyFaderToPanBussValue;
            ushort OutputFaderswitchCount;

            for (busCounter = 0; busCounter < BusObjectArray.Length; busCounter++)
            {
                busObject = BusObjectArray[busCounter];
                busObject.BusDriver.CurrentFaderChanged(DspDriver.Zero_dBs);
                InputFaderswitchCount = (ushort)(inputChannelSv - (ushort)StateVariableIDs.InputChannelSvIds.ApplyFaderToPanBussValue);
                InputFaderswitchCount = (ushort)(InputFaderswitchCount / 5);
                OutputFaderswitchCount = (ushort)(InputFaderswitchCount >> 1);
                var OutputBusMode = ((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + InputFaderswitchCount))).Data;
                var stereoMode = ((StateVarsSwitch)Parent.getSV((ushort)(274 + OutputFaderswitchCount))).Data;
                if (stereoMode == (int)StateVariableIDs.OutputChannelBusWidths.MonoMode)
                {
                    // Mono buses copy both faders, then load the VCA and source values for the
                    // left and right sides.
                    busObject.BusDriver.CurrentFaderChanged(ChannelFaderSv.Data);
                    busObject.BusDriver.CopyFaderChanged();
                    busObject.BusDriver.CopyRightFaderChanged();

                    StateVars sv;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv - 1)), out sv);
                    
                    StateVars sv2;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)inputChannelSv, out sv2);

                    busObject.BusDriver.LeftVcaChanged((sv2 as StateVarsSwitch).Data);
                    busObject.BusDriver.LeftSourceValueChanged((sv as StateVarsSwitch).Data, false);
                    StateVars sv3;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv + 4)), out sv3);

                    StateVars sv4;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv + 5)), out sv4);
                    
                    busObject.BusDriver.RightVcaChanged((sv4 as StateVarsSwitch).Data);
                    busObject.BusDriver.RightSourceValueChanged((sv3 as StateVarsSwitch).Data, false);
                }
                else
                {
                    // Stereo buses copy only the main fader. Both sides' VCA and source values are
                    // still loaded, and the left value is re-read from +1 last.
                    busObject.BusDriver.CurrentFaderChanged(ChannelFaderSv.Data);
                    busObject.BusDriver.CopyFaderChanged();

                    StateVars sv;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv - 1)), out sv);
                        
                    StateVars sv2;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)inputChannelSv, out sv2);

                    busObject.BusDriver.LeftVcaChanged((sv2 as StateVarsSwitch).Data);
                    busObject.BusDriver.LeftSourceValueChanged((sv as StateVarsSwitch).Data, false);

                    StateVars sv3;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv + 4)), out sv3);

                    StateVars sv4;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv + 5)), out sv4);

                    busObject.BusDriver.RightVcaChanged((sv4 as StateVarsSwitch).Data);
                    busObject.BusDriver.RightSourceValueChanged((sv3 as StateVarsSwitch).Data, false);

                    busObject.BusLeftValue((ushort)(inputChannelSv + 1), false);
                }

                inputChannelSv = (ushort)(inputChannelSv + AddToEachOBuss);
            }
        }

        /// <summary>
        /// Undoes the VCA routing for each bus. The current fader goes to Zero_dBs, both VCAs are
        /// set Off, and the source values are reloaded from the SVs at -1 and +4, so the source
        /// switches keep their stored values. The VCA switches at 0 and +5 are not read here.
        /// </summary>
        void UnProcessVcasToBusses()
        {
            InputBusObject busObject;
            const int AddToEachOBuss = 10;
            ushort busCounter;
            ushort InputFaderswitchCount;
            ushort inputChannelSv = (ushort)StateVariableIDs.InputChannelSvIds.ApplyFaderToPanBussValue;
            ushort OutputFaderswitchCount;

            for (busCounter = 0; busCounter < BusObjectArray.Length; busCounter++)
            {
                busObject = BusObjectArray[busCounter];
                busObject.BusDriver.CurrentFaderChanged(DspDriver.Zero_dBs);

                InputFaderswitchCount = (ushort)(inputChannelSv - (ushort)StateVariableIDs.InputChannelSvIds.ApplyFaderToPanBussValue);
                InputFaderswitchCount = (ushort)(InputFaderswitchCount / 5);
                OutputFaderswitchCount = (ushort)(InputFaderswitchCount >> 1);
                var OutputBusMode = ((StateVarsSwitch)MyDeviceManager.getSV((ushort)(205 + InputFaderswitchCount))).Data;
                var stereoMode = ((StateVarsSwitch)Parent.getSV((ushort)(274 + OutputFaderswitchCount))).Data;
                if (stereoMode == (int)StateVariableIDs.OutputChannelBusWidths.MonoMode)
                {
                    busObject.BusDriver.CurrentFaderChanged(DspDriver.Zero_dBs);
                    busObject.BusDriver.CopyFaderChanged();

                    StateVars sv;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv - 1)), out sv);

                    busObject.BusDriver.LeftVcaChanged((int)DspDriver.MixerVCA.Off);
                    busObject.BusDriver.LeftSourceValueChanged((sv as StateVarsSwitch).Data, false);

                    StateVars sv2;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv + 4)), out sv2);

                    busObject.BusDriver.RightVcaChanged((int)DspDriver.MixerVCA.Off);
                    busObject.BusDriver.RightSourceValueChanged((sv2 as StateVarsSwitch).Data, false);
                }
                else
                {
                    // Stereo buses skip the fader copy and re-read the left value from +1 after
                    // both sides are set.
                    StateVars sv;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv - 1)), out sv);

                    busObject.BusDriver.LeftVcaChanged((int)DspDriver.MixerVCA.Off);
                    busObject.BusDriver.LeftSourceValueChanged((sv as StateVarsSwitch).Data, false);

                    StateVars sv2;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)((ushort)(inputChannelSv + 4)), out sv2);

                    busObject.BusDriver.RightVcaChanged((int)DspDriver.MixerVCA.Off);
                    busObject.BusDriver.RightSourceValueChanged((sv2 as StateVarsSwitch).Data, false);
                    busObject.BusLeftValue((ushort)(inputChannelSv + 1), false);
                }

                inputChannelSv = (ushort)(inputChannelSv + AddToEachOBuss);
            }
        }

        /// <summary>
        /// Subscribers are notified of the trim before its value is passed on to Micdriver.
        /// </summary>
        public void ProcessReturnTrim(ushort SvID, bool FromAutoMationFlag = false)
        {
            InsertReturnTrimSV.NotifySubscriber();
            Micdriver.ReturnTrimValueChanged(InsertReturnTrimSV.Data);
        }
    }
}
