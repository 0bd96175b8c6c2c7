/*
 * Switches an input channel between mix modes, routes talkback onto output buses, and clears or
 * counts this channel's VCA, mute-group and delay-group assignments. ChangeChannelMode stores the
 * new mode and, when talkback is entered or left, rebuilds the channel: name, input patches, trim,
 * fader, on state, bus sends and the monitor section's talkback switches. It then adjusts pan
 * state, reprocesses the main mix section if the mode changed, and re-runs the mic input settings.
 * RouteTalkBack and AdjustTalkBackGain split an output bus number into a bus object (number / 2)
 * and a side (odd means right), writing state vars in blocks of 10 ids per bus object. The VCA and
 * mute helpers mark a slot unassigned with 0xFF and then reprocess gain, on state and status.
 */
using System.Linq;
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// Returns true only when the previous mode was a talkback mode and differs from NewMode. A
        /// direct switch from one talkback mode to the other runs the entry block and then the exit
        /// block, so the exit block's settings are the ones left in place.
        /// </summary>
        public bool ChangeChannelMode(InputChannelModes NewMode)
        {
            //define talback switches to do turn
            bool resetboth = false;

            StateVars myChannelMixModeSv;
            // The lookup result is not checked, so the map must hold the channel mode id or the
            // cast below fails on null.
            SvMap.TryGetValue(InputChannelSvIds.ChannelModeSvId, out myChannelMixModeSv);
            // The previous mode is read before the write below, because the talkback blocks
            // compare it with NewMode.
            InputChannelModes prevMode = (InputChannelModes) ((StateVarsSwitch) myChannelMixModeSv).Data;

            ((StateVarsSwitch)myChannelMixModeSv).Data = (byte) NewMode;
            // Subscribers are told only after the new value is written, so they see NewMode.
            myChannelMixModeSv.NotifySubscriber();

            CopyModeSv.Data = (byte) NewMode;

            // Record handed to copySafeArrayValueSetToSafeSvData: byte 3 carries the state var id
            // and byte 5 the new mode, and every other byte stays zero.
            byte[] dataSet = new byte[64];
            dataSet[3] = (byte) InputChannelSvIds.ChannelModeSvId;
            dataSet[5] = (byte) NewMode;

            // Only the talkback entry and exit work depends on an actual change; the pan, mix and
            // mic reprocessing below runs even when NewMode equals the old mode.
            if (prevMode != NewMode)
            {
                if ((((NewMode == InputChannelModes.TalkbackMasterChannel))
                   || (NewMode == InputChannelModes.TalkbackExternalChannel)))
                {
                    //initial state for talkback

                    if (NewMode == InputChannelModes.TalkbackMasterChannel) //Talk to Master channel
                    {
                        ChannelNameSv.Data = "TB -->> Stage";
                        ChannelNameSv.NotifySubscriber();
                        // The talkback source is patched to main input A, and the trim then comes
                        // from the monitor section's talkback level.
                        PatchMainA(InputAudioPatch.TB_MasteringChannel_LEFT);

                        ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_level;
                    }
                    else if (NewMode == InputChannelModes.TalkbackExternalChannel) // Talk from external
                    {
                        ChannelNameSv.Data = "TB <<-- Stage";
                        ChannelNameSv.NotifySubscriber();
                        PatchMainA(InputAudioPatch.LivePlayBack_LEFT);
                        // For external talkback the trim comes from the monitor's external trim
                        // instead of the talkback level.
                        ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_Trim;
                    }

                    // The mode record is applied only after the name and patch are set.
                    copySafeArrayValueSetToSafeSvData(dataSet, 0);

                    // Input B is patched to the mic source, and the A/B select is then zeroed and
                    // reprocessed with the notify flag false.
                    PatchMainB(InputAudioPatch.Mic_Source_B_MIC);

                    MicInputSection.Select_A_B_sv.Data = 0;
                    MicInputSection.ProcessSelect_A_B((ushort)InputSv_SelectAB_Indexes.Input_SelectAB_Idx, false);
                    // The hard mute is cleared first, so that the fader driver is told the current
                    // on value without it.
                    HardMuteActive = false;
                    FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                    OnOffStatusColourSv.Data = InputChannelAssColours.MixMode_TB_Mode_Colour;

                    // The master-talkback channel starts switched off and the external one starts
                    // switched on; ProcessOn then applies whichever value was set.
                    if (NewMode == InputChannelModes.TalkbackMasterChannel)
                    {
                        ChannelOnSv.Data = AudioObject.Channel_OFF; 
                    }
                    else
                    {
                        ChannelOnSv.Data = (byte)Channel_ON;
                    }

                    ProcessOn(0, false);

                    // fader gain'
                    ChannelFaderSv.Data = DspDriver.Zero_dBs;
                    // The fader is set to zero dB and processed, so the talkback level is set by
                    // the trim alone.
                    ProcessFaderGain(0, false);

                    // Mix Element Mode
                    MainMixSection.Pan_State.Data = 0;

                    // Each bus object owns a block of 10 state var ids: the left switch sits at
                    // the block start and the right switch 5 ids later. Starting from base B, bus
                    // 0 uses B and B+5, and bus 1 uses B+10 and B+15.
                    ushort tStartDisplayIndex = 10;
                    ushort busTypeIndex = (ushort)InputSV_BusRouting_Indexes.Input_Mix_Bus1_Start_Idx;
                    ushort i;
                    for (i = 0; ((i < BusObjectArray.Length)); ++i)
                    {
                        StateVars SvObject;
                        // Neither lookup is checked; a missing id gives null and the cast
                        // assignment below throws.
                        SvMap.TryGetValue((InputChannelSvIds)(int)busTypeIndex, out SvObject);
                        StateVars SVRObject;
                        SvMap.TryGetValue((InputChannelSvIds) (ushort) (busTypeIndex + 5), out SVRObject);

                        ((StateVarsSwitch) SvObject).Data = Bus_OFF;
                        ((StateVarsSwitch) SVRObject).Data = Bus_OFF;

                        // Both sides are stored as off and then toggled with the flag false, so
                        // every bus send of the channel ends up off.
                        BusObjectArray[i].BusToggleLeftOn(busTypeIndex, false);
                        BusObjectArray[i].BusToggleRightOn((ushort) (busTypeIndex + 5), false);

                        busTypeIndex += tStartDisplayIndex;
                    }
                    //needed to kill talkback in destination devices with onscene isolation
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Bus = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Buses = Switch_OFF;

                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusFunction(Switch_OFF);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusesFunction(Switch_OFF);

                    //monitor
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_On = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Int_TB_To_Phones = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Monitor = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Phones = Switch_OFF;

                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_Talk_From_Internal);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_TalkToBus1);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_Talk_From_External);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_TalkToMonitor);
                }

                // Exit from talkback runs whenever the old mode was a talkback mode, whatever the
                // new mode is.
                if ((((prevMode == InputChannelModes.TalkbackMasterChannel))
                   ||(prevMode == InputChannelModes.TalkbackExternalChannel)))
                {
                   
                    // The same two bytes were set above; they are written again before the record
                    // is applied.
                    dataSet[3] = (byte) InputChannelSvIds.ChannelModeSvId;
                    dataSet[5] = (byte) NewMode;
                    copySafeArrayValueSetToSafeSvData(dataSet, 0);

                    //Load Patches levels and controls
                    ChannelFaderTrimSv.Data = DspDriver.Zero_dBs;
                    // Both inputs and the main output are cleared, so the channel carries no
                    // source after leaving talkback.
                    PatchMainA(InputAudioPatch.No_Source);
                    PatchMainB(InputAudioPatch.No_Source);
                    PatchMainOutput(OutputAudioPatch.NO_source_Channel_Silenced);

                    // busses
                    ushort tStartDisplayIndex = 10;
                    
                    // Same 10-id block walk as on entry: each bus's left and right sends are
                    // stored off and toggled.
                    ushort busTypeIndex = (ushort)InputSV_BusRouting_Indexes.Input_Mix_Bus1_Start_Idx;
                    ushort i;
                    for (i = 0; ((i < BusObjectArray.Length)); ++i)
                    {
                        StateVars SvObject;
                        SvMap.TryGetValue((InputChannelSvIds) (int) busTypeIndex, out SvObject);
                        StateVars SVRObject;
                        SvMap.TryGetValue((InputChannelSvIds) (ushort) (busTypeIndex + 5), out SVRObject);

                        ((StateVarsSwitch) SvObject).Data = Bus_OFF;
                        ((StateVarsSwitch) SVRObject).Data = Bus_OFF;

                        BusObjectArray[i].BusToggleLeftOn(busTypeIndex, false);
                        BusObjectArray[i].BusToggleRightOn((ushort) (busTypeIndex + 5), false);

                        busTypeIndex += tStartDisplayIndex;
                    }
                   

                    // Banner Text
                    ChannelNameSv.Data =
                        BaseObject.DisplayedInputChannelMainNames[
                            (int) ((AudioDevice)MyDeviceManager).AudioChannelIndexArray[ModuleID].InputsInDevice];
                    // The banner goes back to the channel's main name, indexed by this module's
                    // InputsInDevice entry.
                    ChannelNameSv.NotifySubscriber();

                    ChannelOnSv.Data = AudioObject.Channel_OFF;
                    // The channel is left off and its fader at the minimum level, so no audio
                    // passes until the user reopens it.
                    ChannelOnSv.NotifySubscriber();

                    //muting
                    ChannelFaderSv.Data = DspDriver.Min_dBs;
                    ProcessFaderGain(0, false);

                    // Set only on this exit path; it is the method's return value.
                    resetboth = true;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Bus = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Buses = Switch_OFF;

                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusFunction(Switch_OFF);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_BusesFunction(Switch_OFF);

                    //monitor
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_On = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Int_TB_To_Phones = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Monitor = Switch_OFF;
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.Ext_TB_To_Phones = Switch_OFF;

                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_Talk_From_Internal);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_TalkToBus1);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_Talk_From_External);
                    ((AudioDevice)MyDeviceManager).MonitorCtlObj.TalkBackSwitches((byte)AudioDataStreamGenerator.ActionCodes.ActionCode_TalkToMonitor);
                }
            }

            // MainMixSection.ChannelMode is not updated until further down, so this test checks
            // the mode held before the call. Pan_State 11 becomes 8 and 12 becomes 9. In
            // inverted-phase mode the sub pan value is also copied into the main pan.
            if ((MainMixSection.ChannelMode == InputChannelModes.EqualPanChannel) ||
                (MainMixSection.ChannelMode == InputChannelModes.InvPhaseChannel)) // target is equal power pan or invert phase'
            {
                if (MainMixSection.Pan_State.Data == 11) //target is left'
                {
                    MainMixSection.Pan_State.Data = 8;
                    if (MainMixSection.ChannelMode == InputChannelModes.InvPhaseChannel)
                    {
                        MainMixSection.Mix_PanSv.Data = MainMixSection.Mix_SubPanSv.Data;
                    }
                }
                else if (MainMixSection.Pan_State.Data == 12) //target is right'
                {
                    MainMixSection.Pan_State.Data = 9;
                    if (MainMixSection.ChannelMode == InputChannelModes.InvPhaseChannel)
                    {
                        MainMixSection.Mix_PanSv.Data = MainMixSection.Mix_SubPanSv.Data;
                    }
                }
            }
            else if ((NewMode == InputChannelModes.InvPhaseChannel) && (MainMixSection.Pan_State.Data == 10) ) // priors balance, target is inv phase;' 
            {
                MainMixSection.Pan_State.Data = 12; //right stereo position
                PairedChannel.MainMixSection.Pan_State.Data = 12;

                MainMixSection.Mix_PanSv.Data = -45.0f;

                MainMixSection.Mix_SubPanSv.Data = 45.0f;
            }

            if (NewMode == InputChannelModes.EqualPanChannel || NewMode == InputChannelModes.InvPhaseChannel)
            {
                // Entering equal pan or inverted phase switches off the PTG property on the bus
                // objects.
                killPTG();
            }

            // The mix section is reprocessed only when its stored mode actually changes, and only
            // if MaxMixChannels is nonzero.
            if (MainMixSection.ChannelMode != NewMode)
            {
                MainMixSection.ChannelMode = NewMode;

                if (MaxMixChannels != 0)
                {
                    // Pan state, pan, both width entries and balance are reprocessed with the
                    // notify flag false, in that order.
                    MainMixSection.Process_PanState(611, false);
                    MainMixSection.Process_PanValue(607, false);
                    MainMixSection.Process_WidthValue(608, false);
                    MainMixSection.Process_WidthValue ( 610, false );
                    MainMixSection.process_Balance(609, false);
                }
            }

            // The monitor copy of the pan state is updated on every call, whether or not the mode
            // changed.
            MainMixSection.SetPanStateInMonitor();

            // Gain, phantom power and pad for inputs A and B are re-run on every call, so they
            // follow the new mode.
            MicInputSection.ProcessMicGainA((ushort) InputSV_Gain_Indexes.Input_MicGainA_Idx, false);
            MicInputSection.ProcessMicGainB((ushort) InputSV_Gain_Indexes.Input_MicGainB_Idx, false);
            MicInputSection.ProcessInputGainControlModeRight_RightStereo();
            MicInputSection.ProcessInputA_PhantomSw((ushort) InputSV_Mic_Indexes.Input_PhantomPowerA_Idx, false);
            MicInputSection.ProcessInputB_PhantomSw((ushort) InputSV_Mic_Indexes.Input_PhantomPowerB_Idx, false);
            MicInputSection.ProcessInputPadA((ushort) InputSV_Mic_Indexes.Input_PadA_Idx, false);
            MicInputSection.ProcessInputPadB((ushort) InputSV_Mic_Indexes.Input_PadB_Idx, false);

            // status colours and mute if applies
            TestForChannelOpenStatus();

            return resetboth;
          
        }

        // kill all ptg'
        private void killPTG()
        {
            // Walks the first MaxOutputChannels/2 bus objects, one per output pair (16 outputs
            // gives 8), so BusObjectArray must hold at least that many.
            for (ushort i = 0; i < BaseObject.MaxOutputChannels/2; i++)
            {
                // this one affectively turns off the ptg
                BusObjectArray[i].PTG_Property = Switch_OFF;
            }
        }

        // needs to fade gain, based upon a trim control in the monitor section';

        public void AdjustTalkBackGain(ushort BusNumber)
        {
            // Output bus 5 gives Odd 1 and bus object 2, so the id offset is 2*10 = 20 and the
            // right gain id is Input_Bus1R_Gain_Idx + 20. A bus beyond the array is ignored.
            ushort Odd = (ushort) (BusNumber & 1);
            BusNumber = (ushort) (BusNumber/2);
            if (BusNumber < BusObjectArray.Length)
            {
                InputBusObject tbs = BusObjectArray[BusNumber];
                ushort tBusOffset = 10;

                BusNumber = (ushort) (BusNumber*tBusOffset);
                // TalkbackBusFlag is raised only while the bus object processes the new gain and
                // is lowered afterwards.
                tbs.TalkbackBusFlag = true;
                // The chained assignment also sets the channel trim to the talkback level.
                float gainValue = ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_level;
                if (Odd == 1)
                {
                    ((StateVarsGain) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1R_Gain_Idx + BusNumber)))
                        .Data = gainValue;
                    tbs.BusRightValue((ushort) (InputSV_BusRouting_Indexes.Input_Bus1R_Gain_Idx + BusNumber), false);
                }
                else
                {
                    ((StateVarsGain) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1L_Gain_Idx + BusNumber)))
                        .Data = gainValue;
                    tbs.BusLeftValue((ushort) ((ushort) InputSV_BusRouting_Indexes.Input_Bus1L_Gain_Idx + BusNumber),
                        false);
                }
                tbs.TalkbackBusFlag = false;
            }
        }

        /// <summary>
        /// Differs from processTalkToBusesStatus in that it also switches off unsoloed buses that
        /// are not safe.
        /// </summary>
        public void processTalkToBusStatus(byte TalkToBusStatus, byte[] SafeTable)
        {
            for (ushort i = 0; i < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; ++i)
            {
                // Only buses whose safe entry is off are touched: a soloed bus takes
                // TalkToBusStatus and any other bus is switched off. SafeTable must cover every
                // output bus.
                if (SafeTable[i] == Switch_OFF)
                {
                    if (((AudioDevice)MyDeviceManager).OutputBusArray[i].OutputSoloStatus == Switch_ON)
                    {
                        RouteTalkBack(i, TalkToBusStatus);
                    }
                    else
                    {
                        RouteTalkBack(i, Switch_OFF);
                    }
                }
            }
        }

        /// <summary>
        /// Only buses whose safe entry is on take TalkToBusStatus; the other buses are left
        /// unchanged.
        /// </summary>
        public void processTalkToBusesStatus(byte TalkToBusStatus, byte[] SafeTable)
        {
            for (ushort i = 0; i < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; ++i)
            {
                if (SafeTable[i] == Switch_ON)
                {
                    RouteTalkBack(i, TalkToBusStatus);
                }
            }
        }

        /// <summary>
        /// Each SafeTable entry is used directly as that bus's switch value, so the table must hold
        /// one entry for each output bus.
        /// </summary>
        public void processTalkToBusesStatus(byte[] SafeTable)
        {
            for (ushort i = 0; i < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; ++i)
            {
                RouteTalkBack(i, SafeTable[i]);
            }
        }

        // needs to fade gain, based upon a trim control in the monitor section;
        // the fader driver does capture additional talkback routings
        public void RouteTalkBack(ushort BusNumber, byte SwitchStatus)
        {
            // Same bus mapping as AdjustTalkBackGain: bus 3 goes to bus object 1 on the right
            // side, with ids offset by 10. Bus numbers beyond the array are ignored.
            ushort Odd = (ushort) (BusNumber & 1);
            BusNumber = (ushort) (BusNumber/2);
            if (BusNumber < BusObjectArray.Length)
            {
                InputBusObject tbs = BusObjectArray[BusNumber];
                ushort tBusOffset = 10;

                BusNumber = (ushort) (BusNumber*tBusOffset);

                // TalkbackBusFlag is set while the bus object processes these changes and is
                // cleared at the end.
                tbs.TalkbackBusFlag = true;
                if (SwitchStatus == Switch_ON)
                {
                    // When switching on, the trim is set to the talkback level, and the send gain
                    // is that level plus the current channel fader value. For example, a level of
                    // -10 and a fader of 0 give -10.
                    float gainValue = ChannelFaderTrimSv.Data = ((AudioDevice)MyDeviceManager).MonitorCtlObj.Talkback_level;
 
                    // system is adding the channel computed f
                    gainValue = gainValue + ChannelFaderSv.Data;

                    // The gain, the on switch and a source value of 1 are all stored first, then
                    // processed in the order gain, source, on.
                    if (Odd == 1)
                    {
                        ((StateVarsGain) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1R_Gain_Idx + BusNumber)))
                            .Data = gainValue;
                        ((StateVarsSwitch) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1R_Source_Idx + BusNumber)))
                            .Data = Switch_ON;
                        ((StateVarsSwitch) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus_Right_Index + BusNumber)))
                            .Data = (byte) 1;

                        tbs.BusRightValue((ushort) (InputSV_BusRouting_Indexes.Input_Bus1R_Gain_Idx + BusNumber), false);
                        tbs.BusToggleRightSource((ushort)(InputSV_BusRouting_Indexes.Input_Bus_Right_Index + BusNumber), false);
                        tbs.BusToggleRightOn((ushort)(InputSV_BusRouting_Indexes.Input_Bus1R_Source_Idx + BusNumber),
                            false);

                        
                    }
                    else
                    {
                        ((StateVarsGain) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1L_Gain_Idx + BusNumber)))
                            .Data = gainValue;
                        ((StateVarsSwitch) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1L_Index + BusNumber)))
                            .Data = Switch_ON;
                        ((StateVarsSwitch) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus_Left_Index + BusNumber)))
                            .Data = (byte) 1;

                        tbs.BusLeftValue((ushort)((ushort)InputSV_BusRouting_Indexes.Input_Bus1L_Gain_Idx + BusNumber), false);
                        tbs.BusToggleLeftSource((ushort)((ushort)InputSV_BusRouting_Indexes.Input_Bus_Left_Index + BusNumber), false);
                        tbs.BusToggleLeftOn((ushort)((ushort)InputSV_BusRouting_Indexes.Input_Bus1L_Index + BusNumber),
                            false);
                    }

                    // make sure the ON bus control is set on;
                }
                else
                {
                   
                    // When switching off, the send gain goes to the minimum and the on switch goes
                    // off, while the source value is still set to 1 and processed in the same
                    // order.
                    if (Odd == 1)
                    {
                        ((StateVarsGain)getSV((ushort)(InputSV_BusRouting_Indexes.Input_Bus1R_Gain_Idx + BusNumber)))
                            .Data = DspDriver.Min_dBs;
                        ((StateVarsSwitch)getSV((ushort)(InputSV_BusRouting_Indexes.Input_Bus1R_Source_Idx + BusNumber)))
                            .Data = Switch_OFF;
                        ((StateVarsSwitch)getSV((ushort)(InputSV_BusRouting_Indexes.Input_Bus_Right_Index + BusNumber)))
                            .Data = (byte)1;

                        tbs.BusRightValue((ushort)(InputSV_BusRouting_Indexes.Input_Bus1R_Gain_Idx + BusNumber), false);
                        tbs.BusToggleRightSource((ushort)(InputSV_BusRouting_Indexes.Input_Bus_Right_Index + BusNumber), false);
                        tbs.BusToggleRightOn((ushort)(InputSV_BusRouting_Indexes.Input_Bus1R_Source_Idx + BusNumber),
                            false);
                    }
                    else
                    {
                        ((StateVarsGain) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1L_Gain_Idx + BusNumber)))
                            .Data = DspDriver.Min_dBs;
                        ((StateVarsSwitch) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus1L_Index + BusNumber)))
                            .Data = Switch_OFF;
                        ((StateVarsSwitch) getSV((ushort) (InputSV_BusRouting_Indexes.Input_Bus_Left_Index + BusNumber)))
                            .Data = (byte) 1;

                        tbs.BusLeftValue((ushort)((ushort)InputSV_BusRouting_Indexes.Input_Bus1L_Gain_Idx + BusNumber), false);
                        tbs.BusToggleLeftSource((ushort)((ushort)InputSV_BusRouting_Indexes.Input_Bus_Left_Index + BusNumber), false);
                        tbs.BusToggleLeftOn((ushort)((ushort)InputSV_BusRouting_Indexes.Input_Bus1L_Index + BusNumber),
                            false);
                    }
                }

                tbs.TalkbackBusFlag = false;
            }
        }

        /// <summary>
        /// The three patch helpers each store the requested patch in the shared SavedPatchsV and
        /// then call the matching processor with the notify flag false. After a call, SavedPatchsV
        /// holds the most recent patch.
        /// </summary>
        void PatchMainA(InputAudioPatch Patch)
        {
            SavedPatchsV.Data = (ushort) Patch;
            MicInputSection.ProcessInputMainA_AudioPatch((ushort)InputSV_Mic_Indexes.Input_MainA_Idx, false);
        }

        void PatchMainB(InputAudioPatch Patch)
        {
            SavedPatchsV.Data = (ushort) Patch;
            MicInputSection.ProcessInputMainB_AudioPatch((ushort)InputSV_Mic_Indexes.Input_MainB_Idx, false);
        }

        void PatchMainOutput(OutputAudioPatch Patch)
        {
            SavedPatchsV.Data = (ushort) Patch;
            ProcessMainOutput_PatchChange((ushort) InputSV_Mic_Indexes.Input_MainOutput_Idx, false);
        }

        /// <summary>
        /// The slot index is not range checked. The group is marked unassigned with 0xFF, and its
        /// status is processed as 0.
        /// </summary>
        public void DeAssignMuteGrp(ushort MuteNunber)
        {
            MuteAssignNameSv.Data = "";
            MuteAssignNameSv.NotifySubscriber();

            MuteGroupAssArraySv.Data[MuteNunber] = 0xFF;
            MuteGroupAssArraySv.NotifySubscriber();
            ResetMuteDisplay();

            // might be best to process a 255 mute group as off'
            // it basically is turning off this input's fader mute control'
            // pocess to 0 will mute the control from the process mute status update'
            procesMuteGrpStatus(MuteNunber, 0);
        }

        /// <summary>
        /// Has the same body as DeAssignMuteGrp.
        /// </summary>
        public void DeAssignMuteGrp255(ushort MuteNunber)
        {
            MuteAssignNameSv.Data = "";
            MuteAssignNameSv.NotifySubscriber();

            MuteGroupAssArraySv.Data[MuteNunber] = 0xFF;
            MuteGroupAssArraySv.NotifySubscriber();
            ResetMuteDisplay();

            // might be best to process a 255 mute group as off
            // it basically is turning off this input's fader mute control
            // pocess to 0 will mute the control from the process mute status update
            procesMuteGrpStatus(MuteNunber, 0);
        }

        /// <summary>
        /// A direct call clears the assignment at once and returns the VCA to zero dB and on. From
        /// automation the removal is only queued with an empty name, and the fader driver is sent a
        /// mute value of 0. Both paths then refresh the channel status.
        /// </summary>
        public void DeAssignVcaTo(ushort vcaNumber, bool fromAutomation)
        {
            if (!fromAutomation)
            {
                // ezx reset
                VcaAssignNameSv.Data = "";
                VcaAssignNameSv.NotifySubscriber();
                VcaGroupAssArraySv.Data[vcaNumber] = 0xFF;
                VcaGroupAssArraySv.NotifySubscriber();
                ResetVcaDisplay();

                ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
                ProcessVcaOn(vcaNumber, Switch_ON);
            }
            else
            {
                VcaUnAssignList.Add(new cAssignVcaTo(vcaNumber, "", 0, 0));
                FaderDriver.MuteValueChanged(0);
            }

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// Always clears the assignment immediately. muteOnItsWay also stores the channel as off,
        /// without notifying subscribers.
        /// </summary>
        public void replayDeAssignVcaTo(ushort vcaNumber, bool muteOnItsWay)
        {
            // ezx reset
            VcaAssignNameSv.Data = "";
            VcaAssignNameSv.NotifySubscriber();
            VcaGroupAssArraySv.Data[vcaNumber] = 0xFF;
            VcaGroupAssArraySv.NotifySubscriber();
            ResetVcaDisplay();
            if (muteOnItsWay)
            {
                FaderDriver.MuteValueChanged(0);
                ChannelOnSv.Data = 0;
            }

            ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
            ProcessVcaOn(vcaNumber, Switch_ON);

            TestForChannelOpenStatus();
        }


        /// <summary>
        /// As replayDeAssignVcaTo, and it also undoes the VCA-to-bus processing after resetting the
        /// VCA.
        /// </summary>
        public void ReplayDeAssignVcaTo255(ushort vcaNumber, bool muteOnItsWay)
        {
            // ezx reset
            VcaAssignNameSv.Data = "";
            VcaAssignNameSv.NotifySubscriber();
            VcaGroupAssArraySv.Data[vcaNumber] = 0xFF;

            VcaGroupAssArraySv.NotifySubscriber();
            ResetVcaDisplay();
            if (muteOnItsWay)
            {
                FaderDriver.MuteValueChanged(0);
                ChannelOnSv.Data = 0;
            }

            ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
            ProcessVcaOn(vcaNumber, Switch_ON);
            UnProcessVcasToBusses();

            TestForChannelOpenStatus();
        }

        /// <summary>
        /// For a direct call, the channel is muted and subscribers told only when the user's
        /// auto-mute VCA option is nonzero. From automation the removal is queued under the name
        /// "Off".
        /// </summary>
        public void DeAssignVcaTo255(ushort vcaNumber, bool fromAutomation)
        {
            if (!fromAutomation)
            {
                // ezx reset
                VcaAssignNameSv.Data = "";
                VcaAssignNameSv.NotifySubscriber();
                VcaGroupAssArraySv.Data[vcaNumber] = 0xFF;

                VcaGroupAssArraySv.NotifySubscriber();

                ResetVcaDisplay();

                if (((AudioDevice)MyDeviceManager).UserOptions.getUserOption_AutoMuteVCA() != 0)
                {
                    FaderDriver.MuteValueChanged(0);
                    ChannelOnSv.Data = 0;
                    ChannelOnSv.NotifySubscriber();
                }

                ProcessVcaGain(vcaNumber, DspDriver.Zero_dBs);
                ProcessVcaOn(vcaNumber, Switch_ON);
                UnProcessVcasToBusses();
            }
            else
            {
                VcaUnAssign255List.Add(new cAssignVcaTo(vcaNumber, "Off", 0, 0));
                FaderDriver.MuteValueChanged(0);
            }

            TestForChannelOpenStatus();
        }

        /*
     *    CountVcasInChannel
     *      
    */

        public int VCACountInThisChannel()
        {
            // Counts the VCA slots that do not hold 0xFF across MaxVcas entries. Two assigned VCAs
            // with every other slot at 0xFF give 2.
            int rtnCode = 0;
            for (ushort i = 0; i < BaseObject.MaxVcas; ++i)
            {
                if (VcaGroupAssArraySv.Data[i] != 0xFF)
                {
                    ++rtnCode;
                }
            }

            return (rtnCode);
        }

        public int DGCountInThisChannel()
        {
            // A channel can belong to at most one delay group, so the result is 0 or 1; 0xFF means
            // none.
            if (MicInputSection.Current_DelayGroup_Property != 0xFF)
            {
                return (1);
            }
            else
            {
                return (0);
            }
        }

        public int MuteCountInThisChannel()
        {
            int i = 0;

            // Counts the mute group slots that do not hold 0xFF across MaxMuteGrps entries, the
            // same way VCACountInThisChannel counts VCAs.
            for (ushort x = 0; x < BaseObject.MaxMuteGrps; ++x)
            {
                if (MuteGroupAssArraySv.Data[x] != 0xFF)
                {
                    ++i;
                }
            }

            return (i);
        }
    }
}
