/*
 * Switches an input channel between operating modes and handles talkback routing plus VCA and mute
 * group de-assignment. ChangeChannelMode records the new mode in the working and copy state
 * variables, reconfigures patches, fader, on-state and bus sends when entering or leaving a
 * talkback mode, reconciles pan state, then re-runs the mic input processing. Talkback to output
 * buses goes through RouteTalkBack, which maps an output bus number to a bus object and a left or
 * right send. The processTalkTo methods pick which buses to route from a per-bus table. The
 * de-assign methods clear one slot in the VCA or mute assignment arrays, where 255 marks an empty
 * slot, and the count methods depend on that marker.
 */
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// Returns true only when the old mode was one of the two talkback modes and differs from
        /// NewMode. Every other call, including a repeat of the current mode, returns false but
        /// still rewrites the mode variables and re-runs the pan and mic input steps below.
        /// </summary>
        public bool ChangeChannelMode(StateVariableIDs.InputChannelModes NewMode)
        {
            // Set only in the leaving-talkback block.
            bool iChannelWasChanged = false;


            StateVariableIDs.InputChannelModes OldMode;
            StateVars asv;
            // The return value of TryGetValue is ignored, so the working mode entry must exist in
            // SvMap and be a StateVarsSwitch, or the cast below fails.
            SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.WorkingChannelMode, out asv);

            // The previous mode is captured before the overwrite, because the talkback checks
            // below compare it with NewMode.
            OldMode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)asv).Data;

            ((StateVarsSwitch)asv).Data = (byte)NewMode;
            ((StateVars)asv).NotifySubscriber();

            // CopyModeSv is updated with the same byte, but no subscriber notification is sent for
            // it here.
            CopyModeSv.Data = (byte)NewMode;


            // A 64-entry table for UpdateSafeData. Only entries 3 and 5 are set here.
            byte[] mygroupsSafe = new byte[64];

            mygroupsSafe[3] = 1;


            mygroupsSafe[5] = 1;



            // Entering and leaving talkback are tested separately. When switching between
            // Talkback_Int and Talkback_Ext both blocks run, the leaving block last, so its name,
            // fader, on-state and patch values are the ones that remain.
            if (OldMode != NewMode)
            {
                if (
                    NewMode == StateVariableIDs.InputChannelModes.Talkback_Int ||
                    NewMode == StateVariableIDs.InputChannelModes.Talkback_Ext
                    )
                {
                    if (NewMode == StateVariableIDs.InputChannelModes.Talkback_Ext)
                    {
                        ChannelNameSv.Data = "TB -->> Stage";
                        ((StateVars)ChannelNameSv).NotifySubscriber();

                        PatchMainA(InputAudioPatch.NoPatch);
                        // External talkback takes its trim from the monitor's Talkback_level.
                        ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_level;

                    }
                    else if (NewMode == StateVariableIDs.InputChannelModes.Talkback_Int)
                    {
                        ChannelNameSv.Data = "TB <<-- Stage";
                        ((StateVars)ChannelNameSv).NotifySubscriber();

                        PatchMainA(InputAudioPatch.NoPatch);
                        // Internal talkback takes its trim from the monitor's Ext_TB_Trim instead.
                        ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_Trim;
                    }

                    // Applies the table with entries 3 and 5 set to 1.
                    UpdateSafeData(mygroupsSafe);
                    PatchMainB(InputAudioPatch.NoPatch);
                    MicInputSection.Select_A_B_sv.Data = 0;
                    MicInputSection.ProcessSelect_A_B(6); // SELECT_A_B_SV

                    // The hard mute is cleared and the fader driver is told the current on value
                    // before ChannelOnSv is changed below.
                    HardMuteActive = false;
                    FaderDriver.MuteValueChanged(ChannelOnSv.Data);

                    // The on/off status colour is forced to 0x20 for both talkback modes.
                    OnOffStatusColourSv.Data = 0x20;
                    if (NewMode == StateVariableIDs.InputChannelModes.Talkback_Ext)
                    {
                        ChannelOnSv.Data = Channel_OFF;
                    }
                    else
                    {
                        ChannelOnSv.Data = Channel_ON;
                    }

                    // ProcessOn and ProcessFaderGain run after their state variables are written,
                    // so they act on the new on-state and the 0 dB fader.
                    ProcessOn(0);
                    ChannelFaderSv.Data = DspDriver.Zero_dBs;
                    ProcessFaderGain(0);
                    MainMixSection.Pan_State.Data = 0; // PAN_STATE
                    int stepValue = 10;
                    // Bus send ids start at ToBus1 and advance by 10 per bus object. The
                    // right-side id is the left-side id plus 5. For example, I = 1 uses ToBus1+10
                    // and ToBus1+15.
                    ushort sv = (ushort)StateVariableIDs.InputChannelSvIds.ToBus1;
                    for (int I = 0; I < BusObjectArray.Length; I++)
                    {
                        StateVars asvL1;
                        // TryGetValue results are not checked here either, so both ids of every
                        // bus object must map to switch state variables.
                        SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(((int)sv)), out asvL1);
                        StateVars asvR1;
                        SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(((ushort)(sv + 5))), out asvR1);
                        ((StateVarsSwitch)asvL1).Data = Bus_OFF;
                        ((StateVarsSwitch)asvR1).Data = Bus_OFF;
                        // The bus objects are told to re-read the on switches just set to Bus_OFF.
                        BusObjectArray[I].BusToggleLeftOn(sv);
                        BusObjectArray[I].BusToggleRightOn((ushort)(sv + 5));

                        // Overflow is not a concern while BusObjectArray.Length stays small, since
                        // sv grows by only 10 per bus.
                        sv = (ushort)(sv + ((ushort)stepValue));
                    }

                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Bus = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Buses = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusFunction(Switch_OFF);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusesFunction(Switch_OFF);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_On = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Int_TB_To_Phones = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Monitor = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Phones = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(100);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(104);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(103);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(102);
                }
                // The leaving block runs whenever the old mode was talkback, so it also fires
                // after the entering block on a talkback-to-talkback switch.
                if (
                    OldMode == StateVariableIDs.InputChannelModes.Talkback_Int ||
                    OldMode == StateVariableIDs.InputChannelModes.Talkback_Ext
                    )
                {
                    // Entries 3 and 5 go back to 0 so the table applied here releases what the
                    // entering block set.
                    mygroupsSafe[3] = 0;
                    mygroupsSafe[5] = 0;
                    UpdateSafeData(mygroupsSafe);
                    ChannelFaderTrimSv.Data = DspDriver.Zero_dBs;

                    PatchMainA(InputAudioPatch.NoPatch);
                    PatchMainB(InputAudioPatch.NoPatch);
                    // Unlike entering, leaving also clears the main output patch.
                    PatchMainOutput(OutputAudioPatch.NoPatch);

                    int stepValue = 10;
                    ushort sv = (ushort)StateVariableIDs.InputChannelSvIds.ToBus1;
                    for (int i = 0; i < BusObjectArray.Length; i++)
                    {
                        StateVars asvL1;
                        SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(((int)sv)), out asvL1);
                        StateVars asvR1;
                        SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(((ushort)(sv + 5))), out asvR1);
                        ((StateVarsSwitch)asvL1).Data = Bus_OFF;
                        ((StateVarsSwitch)asvR1).Data = Bus_OFF;
                        BusObjectArray[i].BusToggleLeftOn(sv);
                        BusObjectArray[i].BusToggleRightOn((ushort)(sv + 5));


                        sv = (ushort)(sv + ((ushort)stepValue));
                    }

                    // Restores the display name from DisplayedInputChannelMainNames using
                    // base.ModuleID as the index.
                    ChannelNameSv.Data = DisplayedInputChannelMainNames[base.ModuleID];
                    ((StateVars)ChannelNameSv).NotifySubscriber();

                    // After talkback the channel is left switched off with the fader at Min_dBs,
                    // not at the 0 dB used on entry.
                    ChannelOnSv.Data = Channel_OFF;
                    ((StateVars)ChannelOnSv).NotifySubscriber();


                    ChannelFaderSv.Data = DspDriver.Min_dBs;
                    ProcessFaderGain(0);

                    iChannelWasChanged = true;

                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Bus = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Buses = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusFunction(Switch_OFF);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusesFunction(Switch_OFF);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_On = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Int_TB_To_Phones = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Monitor = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Phones = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(100);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(104);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(103);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches(102);
                }
            }

            // MainMixSection.ChannelMode still holds the previous mode here, because it is only
            // updated further down. This branch therefore acts on a channel that was mono before
            // the call.
            if (MainMixSection.ChannelMode == StateVariableIDs.InputChannelModes.Standard_Mono || MainMixSection.ChannelMode == StateVariableIDs.InputChannelModes.Sub_Mono)
            {
                // Pan state 11 becomes 8 and 12 becomes 9. In Sub_Mono the main pan also takes the
                // sub pan value.
                if (MainMixSection.Pan_State.Data == 11)
                {
                    MainMixSection.Pan_State.Data = 8;
                    if (MainMixSection.ChannelMode == StateVariableIDs.InputChannelModes.Sub_Mono)
                    {
                        MainMixSection.Mix_PanSv.Data = MainMixSection.Mix_SubPanSv.Data;
                    }
                }
                else if (MainMixSection.Pan_State.Data == 12)
                {
                    MainMixSection.Pan_State.Data = 9;
                    if (MainMixSection.ChannelMode == StateVariableIDs.InputChannelModes.Sub_Mono)
                    {
                        MainMixSection.Mix_PanSv.Data = MainMixSection.Mix_SubPanSv.Data;
                    }
                }
            }
            // STEREO ..............
            else if ((NewMode == StateVariableIDs.InputChannelModes.Sub_Mono) &&
                     MainMixSection.Pan_State.Data == 10)
            {
                // A stereo channel becoming Sub_Mono with pan state 10 moves both this channel and
                // PairedChannel to state 12, with the pans set to -45 and 45. PairedChannel must
                // be non-null on this path.
                MainMixSection.Pan_State.Data = 12;
                PairedChannel.MainMixSection.Pan_State.Data = 12;

                MainMixSection.Mix_PanSv.Data = -45f;
                MainMixSection.Mix_SubPanSv.Data = 45f;

            }

            // Both mono modes clear the PTG property on the bus objects.
            if (NewMode == StateVariableIDs.InputChannelModes.Standard_Mono || NewMode == StateVariableIDs.InputChannelModes.Sub_Mono)
            {
                killPTG();
            }


            // The mix section is updated and reprocessed only when its mode really changes. The
            // ids passed to the Process calls are fixed state variable ids.
            if (MainMixSection.ChannelMode != NewMode)
            {
                MainMixSection.ChannelMode = NewMode;

                // With MaxMixChannels at 0 the mode is still stored, but no pan, width or balance
                // processing runs.
                if (MaxMixChannels != 0)
                {
                    MainMixSection.Process_PanState(611);
                    MainMixSection.Process_PanValue(607);
                    MainMixSection.Process_WidthValue(608);
                    MainMixSection.Process_WidthValue(610);
                    MainMixSection.process_Balance(609);
                }
            }
            // Runs on every call, even when the mode did not change.
            MainMixSection.SetPanStateInMonitor();


            // The mic gain, phantom and pad processing runs again on every call so the input
            // section matches the mode just set.
            MicInputSection.ProcessMicGainA(32); // MIC_GAIN_A_SV
            MicInputSection.ProcessMicGainB(33); // MIC_GAIN_B_SV
            MicInputSection.ProcessInputGainControlModeRight_RightStereo();
            MicInputSection.ProcessInputA_PhantomSw(30); // INPUT_A_PHANTOM_SW_SV
            MicInputSection.ProcessInputB_PhantomSw(31); // INPUT_B_PHANTOM_SW_SV

            MicInputSection.ProcessInputPadA(24); // INPUT_A_PAD_SW_SV
            MicInputSection.ProcessInputPadB(25); // INPUT_B_PAD_SW_SW

            // Re-evaluated last, after on-state, fader and VCA-related values may have changed.
            TestForChannelOpenStatus();
            return iChannelWasChanged;
        }

        /// <summary>
        /// Clears PTG_Property on the first MaxOutputChannels / 2 bus objects. BusObjectArray must
        /// have at least that many entries.
        /// </summary>
        void killPTG()
        {
            for (int i = 0; i < (int)MaxOutputChannels / 2; i++)
            {
                BusObjectArray[i].PTG_Property = Switch_OFF;
            }
        }

        /// <summary>
        /// Updates only the talkback send gain for one output bus, without touching the on or
        /// source switches. BusNumber is mapped the same way as in RouteTalkBack. Out-of-range
        /// buses are ignored.
        /// </summary>
        public void AdjustTalkBackGain(ushort BusNumber)
        {
            ushort lpair = (ushort)(BusNumber & 1);
            BusNumber /= 2;

            if (BusNumber < BusObjectArray.Length)
            {      
                InputBusObject IBO = BusObjectArray[BusNumber];

                ushort busOffset = 10;
                BusNumber *= busOffset;


                IBO.TalkbackBusFlag = true;

                // The chained assignment also overwrites the channel's fader trim with
                // Talkback_level, not just the local gain.
                var newgain = ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_level;

                if (lpair == 1)
                {
                    // An odd bus drives the right send, whose gain id is ToBus2_Right - 2 plus ten
                    // times the bus object index.
                    StateVars asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right)-2 + BusNumber));

                    ((StateVarsGain)asv).Data = newgain;                                        
                    IBO.BusRightValue((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 2 + BusNumber));
                }
                else
                {
                    StateVars asv = getSV((ushort)(StateVariableIDs.InputChannelSvIds.ToBus2_Left + BusNumber));

                    ((StateVarsGain)asv).Data = newgain;                    
                    IBO.BusLeftValue((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) + BusNumber));
                }
                // TalkbackBusFlag is true only while the bus object handles this update.
                IBO.TalkbackBusFlag = false;
            }
        }


        /// <summary>
        /// Routes talkback only to buses whose SafeTable entry is Switch_OFF. Of those, soloed
        /// outputs get TalkToBusStatus and all others are switched off. Buses marked Switch_ON in
        /// the table are left as they are. SafeTable needs at least OutputBusArray.Length entries.
        /// </summary>
        public void processTalkToBusStatus(byte TalkToBusStatus, byte[] SafeTable)
        {
            for (ushort i = 0; i < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; i++)
            {
                if (SafeTable[i] == Switch_OFF)
                {
                    OutputChannel lc = ((AudioDevice)MyDeviceManager).OutputBusArray[i];

                    if (lc.OutputSoloStatus == Switch_ON)
                    {
                        RouteTalkBack((ushort)i, TalkToBusStatus);
                    }
                    else
                    {
                        RouteTalkBack((ushort)i, Switch_OFF);
                    }
                }
            }
        }

        /// <summary>
        /// The complement of processTalkToBusStatus: only buses whose table entry is Switch_ON
        /// receive TalkToBusStatus, and the rest are untouched.
        /// </summary>
        public void processTalkToBusesStatus(byte TalkToBusStatus, byte[] SafeTable)
        {            
            for (ushort i = 0; i < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; i++)
            {              
                if (SafeTable[i] == Switch_ON)
                {                    
                    RouteTalkBack((ushort)i, TalkToBusStatus);
                }
            }
        }


        /// <summary>
        /// Each bus uses its own table byte directly as the switch status, so every bus in
        /// OutputBusArray is rewritten.
        /// </summary>
        public void processTalkToBusesStatus(byte[] SafeTable)
        {
            for (ushort i = 0; i < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; i++)
            {
                RouteTalkBack((ushort)i, SafeTable[i]);
            }
        }

        /// <summary>
        /// Output bus numbers come in left/right pairs on one bus object: bit 0 selects the side
        /// and BusNumber / 2 selects the object. For example, bus 5 gives lpair 1 and object 2, so
        /// the id base is 20 and the right gain id is ToBus2_Right - 2 + 20. Bus 4 uses the left
        /// gain id ToBus2_Left + 20.
        /// </summary>
        public void RouteTalkBack(ushort BusNumber, byte SwitchStatus)
        {
            ushort lpair = (ushort)(BusNumber & 1);
            BusNumber /= 2; //Alter to output channel array from bus array

            // Bus numbers beyond the bus object array are ignored silently, and the flag is never
            // set for them.
            if (BusNumber < BusObjectArray.Length)
            {               
                InputBusObject IBO = BusObjectArray[BusNumber];

                ushort busOffset = 10;
                // Ten state variable ids per bus object, matching the step used in
                // ChangeChannelMode.
                BusNumber *= busOffset;


                // TalkbackBusFlag stays true while the bus object is told to re-read its send
                // values, and is cleared at the end.
                IBO.TalkbackBusFlag = true;


                if (SwitchStatus == Switch_ON)
                {
                    // The trim is set to Talkback_level. Adding the fader level afterwards changes
                    // only the local value, so the send gain becomes talkback level plus fader
                    // while the trim keeps Talkback_level.
                    var newgain = ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_level; ;

                    newgain += ChannelFaderSv.Data;

                    if (lpair == 1)
                    {
                        StateVars asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 2 + BusNumber));

                        ((StateVarsGain)asv).Data = newgain;

                        // Right side: the on switch is at ToBus2_Right - 5 and the source switch
                        // at ToBus2_Right - 4. The source is set to 0x01 in both the on and the
                        // off branch.
                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 5 + BusNumber));
                        ((StateVarsSwitch)asv).Data = Switch_ON;

                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 4 + BusNumber));
                        ((StateVarsSwitch)asv).Data = 0x01;

                        // The bus object reads the gain, then the source, then the on switch,
                        // after all three state variables are written.
                        IBO.BusRightValue((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 2 + BusNumber));
                        IBO.BusToggleRightSource((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 4 + BusNumber));
                        IBO.BusToggleRightOn((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 5 + BusNumber));
                    }
                    else
                    {
                        StateVars asv = getSV((ushort)(StateVariableIDs.InputChannelSvIds.ToBus2_Left + BusNumber));

                        ((StateVarsGain)asv).Data = newgain;


                        // Left side: the on switch is at ToBus2_Left - 3 and the source switch at
                        // ToBus2_Left - 2, with the gain at ToBus2_Left itself.
                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 3 + BusNumber));
                        ((StateVarsSwitch)asv).Data = Switch_ON;
                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 2 + BusNumber));
                        ((StateVarsSwitch)asv).Data = 0x01;

                        IBO.BusLeftValue((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) + BusNumber));
                        IBO.BusToggleLeftSource((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 2 + BusNumber));
                        IBO.BusToggleLeftOn((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 3 + BusNumber));
                    }
                }
                else
                {
                    // Switching off sets the send gain to Min_dBs and the on switch to Switch_OFF,
                    // in the same order as switching on.
                    if (lpair == 1)
                    {
                        StateVars asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right)-2 + BusNumber));

                        ((StateVarsGain)asv).Data = DspDriver.Min_dBs;

                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right)-5 + BusNumber));
                        ((StateVarsSwitch)asv).Data = Switch_OFF;

                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 4 + BusNumber));
                        ((StateVarsSwitch)asv).Data = 0x01;


                        IBO.BusRightValue((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right)-2 + BusNumber));
                        IBO.BusToggleRightSource((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right)-4 + BusNumber));
                        IBO.BusToggleRightOn((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Right) - 5 + BusNumber));


                    }
                    else
                    {
                        StateVars asv = getSV((ushort)(StateVariableIDs.InputChannelSvIds.ToBus2_Left + BusNumber));

                        ((StateVarsGain)asv).Data = DspDriver.Min_dBs;

                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 3 + BusNumber));
                        ((StateVarsSwitch)asv).Data = Switch_OFF;
                        asv = getSV((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 2 + BusNumber));
                        ((StateVarsSwitch)asv).Data = 0x01;

                        IBO.BusLeftValue((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) + BusNumber));
                        IBO.BusToggleLeftSource((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 2 + BusNumber));
                        IBO.BusToggleLeftOn((ushort)(((ushort)StateVariableIDs.InputChannelSvIds.ToBus2_Left) - 3 + BusNumber));

                    }
                }

                IBO.TalkbackBusFlag = false;
            }            
        }


        /// <summary>
        /// Each patch helper writes the requested patch into SavedPatchsV, shared by all three
        /// helpers, then runs the matching processing with the state variable id shown in its
        /// trailing comment.
        /// </summary>
        private void PatchMainA(InputAudioPatch Patch)
        {
            SavedPatchsV.Data = (ushort)Patch;
            MicInputSection.ProcessInputMainA_AudioPatch(18); // INPUT_MAIN_A_AUDIO_PATCH_SW_SV
        }

        private void PatchMainB(InputAudioPatch Patch)
        {            
            SavedPatchsV.Data = (ushort)Patch;

            MicInputSection.ProcessInputMainB_AudioPatch(19); // INPUT_MAIN_B_AUDIO_PATCH_SW_SV
        }

        private void PatchMainOutput(OutputAudioPatch Patch)
        {
            SavedPatchsV.Data = (ushort)Patch;
            ProcessMainOutput_PatchChange(9); // OUTPUT_A_AUDIO_PATCH_SW_SV
        }


        /// <summary>
        /// Clears the name and marks slot MuteNunber as unassigned with 0xFF, the marker
        /// MuteCountInThisChannel skips. The index must be within the array.
        /// </summary>
        public void DeAssignMuteGrp(ushort MuteNunber)
        {
            MuteAssignNameSv.Data = "";
            ((StateVars)MuteAssignNameSv).NotifySubscriber();
            MuteGroupAssArraySv.Data[MuteNunber] = 0xFF;
            ((StateVars)MuteGroupAssArraySv).NotifySubscriber();

            ResetMuteDisplay();
            procesMuteGrpStatus(MuteNunber, 0);
        }

        /// <summary>
        /// Carries out the same steps as DeAssignMuteGrp.
        /// </summary>
        public void DeAssignMuteGrp255(ushort MuteNunber)
        {
            MuteAssignNameSv.Data = "";
            ((StateVars)MuteAssignNameSv).NotifySubscriber();
            MuteGroupAssArraySv.Data[MuteNunber] = 0xFF;
            ((StateVars)MuteGroupAssArraySv).NotifySubscriber();

            ResetMuteDisplay();
            procesMuteGrpStatus(MuteNunber, 0);
        }

        /// <summary>
        /// A manual call clears the VCA slot to 255 at once and resets its gain to 0 dB and its on
        /// state. From automation, the removal is queued in VcaUnAssignList and only the mute value
        /// is pushed, so the slot stays assigned for now.
        /// </summary>
        public void DeAssignVcaTo(ushort vcaNumber, bool fromAutomation)
        {
            if (!fromAutomation)
            {
                VcaAssignNameSv.Data = "";
                ((StateVars)VcaAssignNameSv).NotifySubscriber();
                VcaGroupAssArraySv.Data[vcaNumber] = 255;
                ((StateVars)VcaGroupAssArraySv).NotifySubscriber();


                ResetVcaDisplay();
                ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
                ProcessVcaOn(vcaNumber, 0x01);
            }
            else
            {
                VcaUnAssignList.Add(new cAssignVcaTo(vcaNumber, "", 0f, 0));

                FaderDriver.MuteValueChanged(0);
            }

            TestForChannelOpenStatus();
        }


        /// <summary>
        /// Replays a queued de-assignment. When muteOnItsWay is set, the channel is muted through
        /// the fader driver and ChannelOnSv is set to 0 without a notification.
        /// </summary>
        public void replayDeAssignVcaTo(ushort vcaNumber, bool muteOnItsWay)
        {
            VcaAssignNameSv.Data = "";
            ((StateVars)VcaAssignNameSv).NotifySubscriber();
            VcaGroupAssArraySv.Data[vcaNumber] = 255;
            ((StateVars)VcaGroupAssArraySv).NotifySubscriber();


            ResetVcaDisplay();
            if (muteOnItsWay)
            {
                FaderDriver.MuteValueChanged(0);
                ChannelOnSv.Data = 0;
            }
            ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
            ProcessVcaOn(vcaNumber, 0x01);

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Same as replayDeAssignVcaTo, plus UnProcessVcasToBusses after the VCA gain and on-state
        /// are reset.
        /// </summary>
        public void ReplayDeAssignVcaTo255(ushort vcaNumber, bool muteOnItsWay)
        {
            VcaAssignNameSv.Data = "";
            ((StateVars)VcaAssignNameSv).NotifySubscriber();

            VcaGroupAssArraySv.Data[vcaNumber] = 255;
            ((StateVars)VcaGroupAssArraySv).NotifySubscriber();


            ResetVcaDisplay();
            if (muteOnItsWay)
            {
                FaderDriver.MuteValueChanged(0);
                ChannelOnSv.Data = 0;
            }

            ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
            ProcessVcaOn(vcaNumber, 0x01);

            UnProcessVcasToBusses();

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// The manual path mutes the channel, with a notification, only when the AutoMuteVCA user
        /// option is non-zero, and also runs UnProcessVcasToBusses. Automation queues the removal
        /// in VcaUnAssign255List with the name "Off".
        /// </summary>
        public void DeAssignVcaTo255(ushort vcaNumber, bool fromAutomation)
        {
            if (!fromAutomation)
            {
                VcaAssignNameSv.Data = "";
                ((StateVars)VcaAssignNameSv).NotifySubscriber();

                VcaGroupAssArraySv.Data[vcaNumber] = 255;
                ((StateVars)VcaGroupAssArraySv).NotifySubscriber();


                ResetVcaDisplay();
                if (((AudioDevice)MyDeviceManager).UserOptions.getUserOption_AutoMuteVCA() != 0)
                {
                    FaderDriver.MuteValueChanged(0);
                    ChannelOnSv.Data = 0;
                    ((StateVars)ChannelOnSv).NotifySubscriber();
                }

                ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
                ProcessVcaOn(vcaNumber, 0x01);

                UnProcessVcasToBusses();
            }
            else
            {
                VcaUnAssign255List.Add(new cAssignVcaTo(vcaNumber, "Off", 0f, 0));
                FaderDriver.MuteValueChanged(0);
            }

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Counts VCA slots not holding the 255 unassigned marker among the first MaxVcas entries.
        /// </summary>
        public int VCACountInThisChannel()
        {
            int count = 0;

            for (var i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupAssArraySv.Data[i] != 255)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// A channel has at most one delay group, so the result is 0 or 1, using 255 as unassigned.
        /// </summary>
        public int DGCountInThisChannel()
        {
            if (MicInputSection.Current_DelayGroup_Property != 255)
            {
                return 1;
            }
            return 0;
        }



        /// <summary>
        /// Counts mute group slots among the first MaxMuteGrps whose value is not 255, the marker
        /// written by the de-assign methods.
        /// </summary>
        public int MuteCountInThisChannel()
        {
            int count = 0;

            for (var i = 0; i < MaxMuteGrps; i++)
            {
                if (MuteGroupAssArraySv.Data[i] != 255)
                    count++;
            }
            return count;
        }





    }
}
