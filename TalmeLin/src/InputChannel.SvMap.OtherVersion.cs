/*
 * Builds an input channel by creating and configuring its DSP and FPGA drivers and audio sections.
 * It then registers every state variable in SvMap and the handlers that react to them in
 * SvFunctionMap, both keyed by InputChannelSvIds. The sections and per-bus objects add their own
 * entries to the same two maps. The file also keeps mute-group and VCA assignment arrays, where
 * 255 marks an empty slot, and reduces them to a one-byte display summary. VCA assignments that
 * arrive from automation are queued and later replayed by ProcessSavedVcaAssignments.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using System.Linq;
using InputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds;

#endregion

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {

        /// <summary>
        /// Everything before the try block runs unguarded, so a bad cast or an out-of-range
        /// ModuleID throws out of the constructor. Failures inside the try block are only reported,
        /// and the channel is still constructed.
        /// </summary>
        public InputChannel(DeviceManager dm, uint ImoduleID)
            : base(dm)
        {
            MyDeviceManager = dm;
            // The cast throws InvalidCastException if the device manager is not an AudioDevice,
            // because it sits outside the try block.
            MyAudioDevice = (AudioDevice)dm;

            Parent = dm;
            ModuleID = ImoduleID;

            // CHANNEL_LINK_SV is flagged true in all three link maps before any state variable is
            // registered.
            StereoLeftMap.Add(InputChannelSvIds.CHANNEL_LINK_SV, true);
            LinkedLeftMap.Add(InputChannelSvIds.CHANNEL_LINK_SV, true);
            LinkedRightMap.Add(InputChannelSvIds.CHANNEL_LINK_SV, true);

            // MainMix panner
            MainMixSection = new AudioPan(this, 606);

            // pass pan module pointer to main DSP module
            MainMixSection.SetParameters((ushort)ModuleID, DspDriver.DspPanGaindata,  BaseObject.DspParameterIDs.PARAMETERID_PEAKMETER,
                BaseObject.DspParameterIDs.PARAMETERID_OSCILLATOR, BaseObject.DspParameterIDs.PARAMETERID_NETWORKGEN);

            // Monitor
            MonitorSection = new AudioMonitor(this, 631,false);

            // Eq module
            EqSection = new AudioEQ(this, 133);
            // DspInputChannelMappings turns the channel's module ID into its DSP module ID, and
            // ModuleID must be a valid index into it. The same lookup is repeated for dynamics,
            // the fader and the mic driver, so all four address the same DSP module.
            EqSection.SetModuleID(DspDriver.DspInputChannelMappings[(int)ModuleID]);

            // Dynamics module
            DynamicsSection = new Dynamics(this,84);
            DynamicsSection.SetModuleID(DspDriver.DspInputChannelMappings[(int)ModuleID]);

            // fader driver
            FaderDriver = new FaderDspDriver();
            FaderDriver.SetModuleID(DspDriver.DspInputChannelMappings[(int)ModuleID]);
            FaderDriver.SetParameterIDs(BaseObject.DspParameterIDs.PARAMETERID_FADER);

            // mic Driver
            Micdriver = new MicDspDriver();
            Micdriver.InputChannelType = true;
            // The mic driver takes the raw ModuleID for both FPGA IDs, but takes the mapped ID for
            // the DSP.
            Micdriver.SetOpFPGAModuleID(ModuleID);

            Micdriver.SetFPGAModuleID(ModuleID);            // FPGA 0-63 for assignment mapping

            Micdriver.SetDSPModuleID(DspDriver.DspInputChannelMappings[(int)ModuleID]);

            Micdriver.SetParameterIDs(BaseObject.DspParameterIDs.PARAMETERID_MIC_PAD,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_PHANTOM,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_MUTE,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_INPUT_GAIN,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_PREAMP,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_REF_PREAMP,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_PHASE,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_A_B,
                BaseObject.DspParameterIDs.PARAMETERID_MIC_MINI_OSC);

            // The mic input section is built only after the driver has received all of its module
            // and parameter IDs.
            MicInputSection = new AudioMicInput(this, Micdriver);

            // SvMap.Add throws ArgumentException on a duplicate key. Any such clash, here or
            // inside a section, ends registration at that point, and every later entry is skipped.
            try
            {
                // Input Channels

                // general driver stuff
                SvMap.Add(InputChannelSvIds.CHANNEL_COPY_INPUT_ACTIVATE_SV, CopyInputActivateSv);

                SvMap.Add(InputChannelSvIds.CHANNEL_MODE_SV, ChannelModeSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_COPY_MODE_SV, CopyModeSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_NAME_SV, ChannelNameSv);

                SvMap.Add(InputChannelSvIds.SEND_TRIM_SV, SendTrimSV);
                SvMap.Add(InputChannelSvIds.INSERT_RETURN_TRIM_SV, InsertReturnTrimSV);
                SvMap.Add(InputChannelSvIds.SEND_TRIM_ENABLE_SV, SendTrimEnableSV);
                // L_TRIM_SV, R_TRIM_SV and TRIM_23_LINK_SV share one ZeroTrimSv object, so a write
                // through any of the three IDs changes the value seen by all of them.
                SvMap.Add(InputChannelSvIds.L_TRIM_SV, ZeroTrimSv);
                SvMap.Add(InputChannelSvIds.R_TRIM_SV, ZeroTrimSv);
                SvMap.Add(InputChannelSvIds.TRIM_23_LINK_SV, ZeroTrimSv);

                SvMap.Add(InputChannelSvIds.SAFE_SV, SafeDataVal);

                SvMap.Add(InputChannelSvIds.INSERT_RETURN_SW_SV, InsertReturnSwSv);
                SvMap.Add(InputChannelSvIds.INSERT_RETURN_ENABLE_SW_SV, InsertReturnEnableSwSV);
                // Patch pickers

                SvMap.Add(InputChannelSvIds.INSERT_RETURN_PATCH_SV, InsertReturnAudio_PatchSv);
                SvMap.Add(InputChannelSvIds.INSERT_RETURN_TYPE_SV, InsertReturnTypeSv);
                SvMap.Add(InputChannelSvIds.INSERT_RETURN_SOURCE_SV, InsertReturnSourceSv);

                SvMap.Add(InputChannelSvIds.DANDUGAN_SW_SV, DanDuganSwSv);
                // Main Out

                SvMap.Add(InputChannelSvIds.MAIN_PATCH_SV, MainOutputAudio_PatchSv);
                SvMap.Add(InputChannelSvIds.MAIN_PATCH_NAME_SV, MainOutputPatchNameSv);

                // Insert Send

                SvMap.Add(InputChannelSvIds.INSERT_SEND_PATCH_SV, InsertSendAudio_PatchSv);

                // Direct Out

                SvMap.Add(InputChannelSvIds.DIRECT_OUTPUT_PATCH_SV, DirectOutputAudio_PatchSv);
                SvMap.Add(InputChannelSvIds.INSERT_SEND_SOURCE_SV, InsertSendAudio_SourceSv);

                SvMap.Add(InputChannelSvIds.MAIN_OUTPUT_SOURCE_SV, MainOutputAudio_SourceSv);
                SvMap.Add(InputChannelSvIds.DIRECT_OUTPUT_SOURCE_SV, DirectOutputAudio_SourceSv);

                SvMap.Add(InputChannelSvIds.DIRECT_OUTPUT_PATCH_NAME_SV, DirectOutputPatchNameSv);
                SvMap.Add(InputChannelSvIds.INSERT_RETURN_PATCH_NAME_SV, InsertReturnPatchNameSv);
                SvMap.Add(InputChannelSvIds.INSERT_SEND_PATCH_NAME_SV, InsertSendPatchNameSv);

                SvMap.Add(InputChannelSvIds.INPUT_STATUS_SV, InputStatusSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_STEREO_R_GAIN_SV, MicGainRightChannelSV);
                SvMap.Add(InputChannelSvIds.CHANNEL_STEREO_R_TRIM_SV, TrimRightChannelSV);
                SvMap.Add(InputChannelSvIds.CHANNEL_STEREO_R_PAN_SV, Mix_PanRightSV);

                SvMap.Add(InputChannelSvIds.CHANNEL_STEREO_ON_SV, StereoBalanceSwSV);
                SvMap.Add(InputChannelSvIds.PAN_GROUP_ACTIVE_SV, PanToGroupActiveSV);

                // Only the source IDs get handlers; the patch-name IDs registered above are stored
                // in SvMap without one.
                SvFunctionMap[InputChannelSvIds.INSERT_SEND_SOURCE_SV] = InsertSendAudio_Function;
                SvFunctionMap[InputChannelSvIds.MAIN_OUTPUT_SOURCE_SV] = MainOutputAudio_Function;
                SvFunctionMap[InputChannelSvIds.DIRECT_OUTPUT_SOURCE_SV] = DirectOutputAudio_Function;

                SvMap.Add(InputChannelSvIds.DUMMY_FADER, Dummy_Fader);
                SvMap.Add(InputChannelSvIds.DUMMY_SWITCH_OFF, Dummy_Switch_OFF);
                SvMap.Add(InputChannelSvIds.DUMMY_SWITCH_ON, Dummy_Switch_ON);
                SvMap.Add(InputChannelSvIds.DUMMY_TEXT, Dummy_String);
                SvMap.Add(InputChannelSvIds.DUMMY_ENCODER, Dummy_Encoder);


                SvFunctionMap[InputChannelSvIds.DUMMY_FADER] = ProcessDummy_Fader;
                SvFunctionMap[InputChannelSvIds.DUMMY_SWITCH_ON] = ProcessDummy_Switch_ON;
                SvFunctionMap[InputChannelSvIds.DUMMY_SWITCH_OFF] = ProcessDummy_Switch_OFF;
                SvFunctionMap[InputChannelSvIds.DUMMY_TEXT] = ProcessDummy_String;
                SvFunctionMap[InputChannelSvIds.DUMMY_ENCODER] = ProcessDummy_Encoder;


                // Each section adds its own state variables and handlers into this channel's maps.
                // Their IDs must not collide with those registered here or by the other sections.
                EqSection.addSvToMap(SvMap);
                EqSection.addEqSvToFunctionMap(SvFunctionMap);

                MicInputSection.addSvToMap(SvMap);
                MicInputSection.addMicSvToFunctionMap(SvFunctionMap);

                DynamicsSection.addSvToMap(SvMap);
                DynamicsSection.addEqSvToFunctionMap(SvFunctionMap);

                // One InputBusObject is made for each pair of output channels. For example, 16
                // output channels give 8 bus objects with indices 0 to 7, and each passes its
                // index so it can register its own IDs. BusObjectArray must hold at least that
                // many slots.
                for (ushort bri = 0; bri < BaseObject.MaxOutputChannels / 2; bri++)
                {
                    BusObjectArray[bri] = new InputBusObject(this);
                    BusObjectArray[bri].addSvToMap(bri, SvMap);
                    BusObjectArray[bri].addBusSvToFunctionMap(BusObjectArray[bri], bri, SvFunctionMap);
                }

                SvMap.Add(InputChannelSvIds.SOLO_STATUS_COLOUR_SV, SoloStatusColourSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SOLO_STATUS_SV, ChannelSoloStatusSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SOLO_PRESSED_SV, ChannelSoloPressedSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SOLO_RELEASED_SV, ChannelSoloReleasedSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SOLO_PRESSANDHOLD_SV, ChannelSoloPressAndHoldSv);
                SvMap.Add(InputChannelSvIds.SOLO_SAFE_SV, SoloSafeSv);

                SvMap.Add(InputChannelSvIds.CHANNEL_FADER_SV, ChannelFaderSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_FADER_TRIM_SV, ChannelFaderTrimSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_ON_SV, ChannelOnSv);
                SvMap.Add(InputChannelSvIds.ON_OFF_STATUS_COLOUR_SV, OnOffStatusColourSv);
                SvMap.Add(InputChannelSvIds.ON_OFF_FLASH_STATUS_SV, OnOffFlashStatusSv);
                SvMap.Add(InputChannelSvIds.ASSIGNED_VCA_GRP_SV, AssignedVcaGrpSv);
                SvMap.Add(InputChannelSvIds.ASSIGNED_MUTE_GRP_SV, AssignedMuteGrpSv);
                SvMap.Add(InputChannelSvIds.SELECT_STATUS_COLOUR_SV, SelectStatusColourSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SELECT_STATUS_SV, ChannelSelectStatusSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SELECT_PRESSED_SV, ChannelSelectPressedSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SELECT_RELEASED_SV, ChannelSelectReleasedSv);
                SvMap.Add(InputChannelSvIds.CHANNEL_SELECT_PRESSANDHOLD_SV, ChannelSelectPressAndHoldSv);
                SvMap.Add(InputChannelSvIds.HARD_MUTE_SV, HardMuteSv);
                SvMap.Add(InputChannelSvIds.P_AND_H_STATUS_SV, PandHStatusSv);
                SvMap.Add(InputChannelSvIds.HARD_MUTE_STATUS_SV, HardMuteStatus);
                SvMap.Add(InputChannelSvIds.CHANNEL_STATUS_SV, ChannelOpenSv);
                // A value of 255 marks an unassigned mute-group slot, and ResetMuteDisplay skips
                // it. An assigned slot holds its own group number.
                MuteGroupAssArraySv.Data = new byte[BaseObject.MaxMuteGrps];


                for (ushort ii = 0; ii < BaseObject.MaxMuteGrps; ii++)
                {
                    MuteGroupAssArraySv.Data[ii] = 255;
                }
                SvMap.Add(InputChannelSvIds.MUTE_ARRAY_SV, MuteGroupAssArraySv);
                MuteGroupMuteDataArray = new byte[BaseObject.MaxMuteGrps];
                for (ushort tt = 0; tt < BaseObject.MaxMuteGrps; tt++)
                {
                    MuteGroupMuteDataArray[tt] = 0;
                }

              
                // The VCA assignment array uses the same convention, with 255 meaning the VCA is
                // not assigned.
                VcaGroupAssArraySv.Data = new byte[BaseObject.MaxVcas];
                for (ushort hh = 0; hh < BaseObject.MaxVcas; hh++)
                {
                    VcaGroupAssArraySv.Data[hh] = 255;
                }
                SvMap.Add(InputChannelSvIds.VCA_ARRAY_SV, VcaGroupAssArraySv);
                VcaGroupOnDataArray = new byte[BaseObject.MaxVcas];

                // VcaGroupGainDataArray and VcaSoloOnArray are not allocated here, so they must
                // already hold at least MaxVcas entries.
                for (ushort tt = 0; tt < BaseObject.MaxVcas; tt++)
                {
                    VcaGroupOnDataArray[tt] = 1;
                    VcaGroupGainDataArray[tt] = 0;
                    VcaSoloOnArray[tt] = 1;
                }
              
                // These default SVs are created locally, so after the constructor returns they can
                // be reached only through SvMap.
                StateVarsGain DefaultInputGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false); //fader is always ZERO at start

                StateVarsSwitch DefaultInputSignThreeSv = new StateVarsSwitch(0, false, false);

                SvMap.Add(InputChannelSvIds.DEFAULT_INPUT_GAIN_SV, DefaultInputGainSv);
                SvMap.Add(InputChannelSvIds.DEFAULT_INPUT_PHASE_SV, DefaultInputSignThreeSv);
                SvMap.Add(InputChannelSvIds.DISPLAY_STATUS_BLOCK_SV, DisplayStatusBlockSv);
                SvFunctionMap[InputChannelSvIds.CHANNEL_FADER_SV] = ProcessFaderGain;
                SvFunctionMap[InputChannelSvIds.CHANNEL_FADER_TRIM_SV] = ProcessFaderTrimGain;

                SvFunctionMap[InputChannelSvIds.CHANNEL_ON_SV] = ProcessOn;
                SvFunctionMap[InputChannelSvIds.CHANNEL_COPY_MODE_SV] = ProcessMode;

                SvFunctionMap[InputChannelSvIds.CHANNEL_SOLO_STATUS_SV] = ChannelSoloStatusFunction;
                SvFunctionMap[InputChannelSvIds.CHANNEL_SOLO_PRESSED_SV] = ChannelSoloPressedFunction;
                SvFunctionMap[InputChannelSvIds.CHANNEL_SOLO_RELEASED_SV] = ChannelSoloReleasedFunction;
                SvFunctionMap[InputChannelSvIds.CHANNEL_SOLO_PRESSANDHOLD_SV] = ChannelSoloPressAndHoldFunction;
                SvFunctionMap[InputChannelSvIds.SOLO_SAFE_SV] = SoloSafeFunction;

                SvFunctionMap[InputChannelSvIds.CHANNEL_SELECT_STATUS_SV] = ChannelSelectStatusFunction;
                SvFunctionMap[InputChannelSvIds.CHANNEL_SELECT_PRESSED_SV] = ChannelSelectPressedFunction;
                SvFunctionMap[InputChannelSvIds.CHANNEL_SELECT_RELEASED_SV] = ChannelSelectReleasedFunction;
                SvFunctionMap[InputChannelSvIds.CHANNEL_SELECT_PRESSANDHOLD_SV] = ChannelSelectPressAndHoldFunction;

                SvFunctionMap[InputChannelSvIds.CHANNEL_STEREO_R_GAIN_SV] = ProcessRightMicGain;
                SvFunctionMap[InputChannelSvIds.CHANNEL_STEREO_R_TRIM_SV] = ProcessRightTrimGain;


                SvFunctionMap[InputChannelSvIds.INSERT_RETURN_PATCH_SV] = ProcessInputReturn_PatchChange;
                SvFunctionMap[InputChannelSvIds.INSERT_SEND_PATCH_SV] = ProcessInsertSend_PatchChange;
                SvFunctionMap[InputChannelSvIds.DIRECT_OUTPUT_PATCH_SV] = ProcessDirectOut_PatchChange;

                SvFunctionMap[InputChannelSvIds.SEND_TRIM_SV] = ProcessInsertSend;
                SvFunctionMap[InputChannelSvIds.SEND_TRIM_ENABLE_SV] = ProcessSendTrimEnable;

                SvFunctionMap[InputChannelSvIds.INSERT_RETURN_TRIM_SV] = ProcessReturnTrim;

                SvFunctionMap[InputChannelSvIds.INSERT_RETURN_SW_SV] = ProcessInsert;
                SvFunctionMap[InputChannelSvIds.INSERT_RETURN_ENABLE_SW_SV] = ProcessInsertEnable;

                SvFunctionMap[InputChannelSvIds.CHANNEL_STEREO_R_PAN_SV] = PanRightFunction;
                SvFunctionMap[InputChannelSvIds.CHANNEL_STEREO_ON_SV] = StereoBalanceFunction;

                SvFunctionMap[InputChannelSvIds.DANDUGAN_SW_SV] = DanDugan_Function;

                SvFunctionMap[InputChannelSvIds.ASSIGNED_VCA_GRP_SV] = VcaObjAssign;

                SvFunctionMap[InputChannelSvIds.L_TRIM_SV] = ProcessZeroTrim;
                SvFunctionMap[InputChannelSvIds.R_TRIM_SV] = ProcessZeroTrim;
                SvFunctionMap[InputChannelSvIds.TRIM_23_LINK_SV] = ProcessZeroTrim;

                SvFunctionMap[InputChannelSvIds.HARD_MUTE_SV] = ProcessHardMute;


                MainMixSection.addSvToMap(SvMap);


                // A nonzero MaxMixChannels selects the pan handlers that include a centre
                // position.
                if (BaseObject.MaxMixChannels != 0)
                {
                    MainMixSection.addPanSvToFunctionMapWithLCR(SvFunctionMap);
                }
                else // no centre
                {
                    MainMixSection.addPanSvToFunctionMapWithoutLCR(SvFunctionMap);
                }


                SafeAssignObj = new FrameSelectObj(MyDeviceManager, this, true, FrameSelectObj.FrameType.Safe);
         

                // Sets this channel as Parent on every registered state variable, including those
                // added by the sections and bus objects. That is why the loop must come after all
                // registration. A shared object such as ZeroTrimSv is simply set more than once.
                foreach (KeyValuePair<InputChannelSvIds, StateVars> keyValue in SvMap)
                {
                    StateVars sv = keyValue.Value;
                    sv.Parent = this;
                }
            }
            catch (Exception e)
            {
                // The error is logged and the stack dumped. The exception is not rethrown, so the
                // caller gets a partly registered channel.
                Globals.ReportMsgError(e);
                BaseObject.dumpStack();
            }
            // Logs both map sizes even after a failure, so a short count is the sign that
            // registration stopped early.
            Console.WriteLine("SvFunctionMap {0}", SvFunctionMap.Count);
            Console.WriteLine("SvMap {0}", SvMap.Count);
        }

        /// <summary>
        /// Gets fader value
        /// </summary>
        /// <returns>sv value
        /// </returns>
        public float getFadervalue()
        {
            return ChannelFaderSv.Data;
        }
        /// <summary>
        /// Gets channel on value
        /// </summary>
        /// <returns>sv value
        /// </returns>
        public byte getNovalue()
        {
            return ChannelOnSv.Data;
        }
        /// <summary>
        /// Hands out the live dictionary rather than a copy. A map supplied through the setter does
        /// not get the Parent pass the constructor performs.
        /// </summary>
        public Dictionary<InputChannelSvIds, StateVars> MySvMap
        {
            get { return SvMap; }
            set { SvMap = value; }
        }
        /// <summary>
        /// Stores the group number in the slot of the same index. MuteNunber must therefore be
        /// below MaxMuteGrps, and it must not be 255, which means unassigned. The display summary
        /// is refreshed before the mute status is applied with data.
        /// </summary>
        public void AssignMuteTo(ushort data, ushort MuteNunber, string MuteName)
        {
            byte[] m = new byte[1];
            m[0] = (byte)MuteNunber;
            MuteAssignNameSv.Data = MuteName;
            MuteGroupAssArraySv.Data[MuteNunber] = (byte)MuteNunber;
            MuteGroupAssArraySv.NotifySubscriber();
            ResetMuteDisplay();
            procesMuteGrpStatus(MuteNunber, data);
        }

        /// <summary>
        /// Reduces the VCA assignment array to one byte. The result is 255 when no VCA is assigned,
        /// and the lowest assigned VCA number when there is one. When there are several, bit 0x80
        /// is also set; for example, VCAs 2 and 5 give 0x82. The loop stops at the second match
        /// because the count beyond two is not recorded.
        /// </summary>
        private void ResetVcaDisplay()
        {
            AssignedVcaGrpSv.Data = 255;
            bool fnd = false;
            for (int ii = 0; ii < BaseObject.MaxVcas; ii++)
            {
                if (VcaGroupAssArraySv.Data[ii] != 255)
                {
                    if (fnd == false)
                    {
                        AssignedVcaGrpSv.Data = VcaGroupAssArraySv.Data[ii];
                        fnd = true;
                    }
                    else
                    {
                        AssignedVcaGrpSv.Data |= 0x80;
                        break;
                    }
                }
            }
            AssignedVcaGrpSv.NotifySubscriber();
        }
        /// <summary>
        /// Uses the same summary rule as ResetVcaDisplay, applied to the mute-group array. For
        /// example, only group 4 gives 4, and groups 4 and 7 give 0x84.
        /// </summary>
        private void ResetMuteDisplay()
        {
            AssignedMuteGrpSv.Data = 255;
            bool fnd = false;
            for (int ii = 0; ii < BaseObject.MaxMuteGrps; ii++)
            {
                if (MuteGroupAssArraySv.Data[ii] != 255)
                {
                    if (fnd == false)
                    {
                        AssignedMuteGrpSv.Data = MuteGroupAssArraySv.Data[ii];
                        fnd = true;
                    }
                    else
                    {
                        AssignedMuteGrpSv.Data |= 0x80;
                        break;
                    }
                }
            }
            AssignedMuteGrpSv.NotifySubscriber();
        }
        /// <summary>
        /// Test if Channel is Open
        /// </summary>
        void TestForChannelOpenStatus()
        {
         
            // Subscribers are notified only when the fader driver reports a status different from
            // the one stored.
            byte newStatus = FaderDriver.GetChannelStatus();
            if (newStatus != ChannelOpenSv.Data)
            {
                ChannelOpenSv.Data = newStatus;
                ChannelOpenSv.NotifySubscriber();
            }
        }
        /// <summary>
        /// Assign Audio to VCA
        /// </summary>
        public void AssignVcaTo(ushort vcaNumber, string vcaName, float VcaPos, byte VcaOn, bool fromAutomation)
        {
            if (fromAutomation == false)
            {
                VcaAssignNameSv.Data = vcaName;
                VcaAssignNameSv.NotifySubscriber();
                VcaGroupAssArraySv.Data[vcaNumber] = (byte)vcaNumber;
                VcaGroupAssArraySv.NotifySubscriber();
                ResetVcaDisplay();
                // When the auto-on option is nonzero, the channel is switched on and its fader
                // reset to 0 dB before the VCA gain is applied.
                if (((AudioDevice)(MyDeviceManager)).UserOptions.getUserOption_AutoONVCA() != 0)
                {
                    ChannelOnSv.Data = 1;
                    ChannelFaderSv.Data = DspDriver.Zero_dBs;
                    ChannelOnSv.NotifySubscriber();
                    ChannelFaderSv.NotifySubscriber();
                }
                ProcessVcaGain(vcaNumber, VcaPos);
                ProcessVcaOn(vcaNumber, VcaOn);
                ReProcessVcasToBusses();
            }
            else
            {
                VcaAssignList.Add(new cAssignVcaTo(vcaNumber,
                      vcaName, VcaPos, VcaOn));
                FaderDriver.MuteValueChanged(0);
            }
            TestForChannelOpenStatus();

        }
        public void AssignDGTo(ushort DGNumber, string DGName, float DGTime, byte DGOn, bool fromAutomation)
        {

            ProcessDG_Time(DGNumber, DGTime);
        }
        /// <summary>
        /// Replays queued VCA changes and returns true if any queue held entries. Each replayed
        /// deassignment receives muteOnItsWay. Gains are read from the device through
        /// GetVcaGroupGainDataArray rather than taken from the queued VcaPos.
        /// </summary>
        private bool ProcessSavedVcaAssignments(bool muteOnItsWay)
        {
            byte unassignCount = 0;
            // When both the 255 unassign queue and the assign queue have entries, the queued
            // assignments are replayed before the first 255 unassignment. The assign queue is then
            // cleared, so later unassignments in the loop replay no assignments.
            if(VcaUnAssign255List.Count != 0)
            {
                if (VcaAssignList.Count != 0)
                {
                    foreach (cAssignVcaTo sss in VcaUnAssign255List)
                    {
                        foreach (cAssignVcaTo vcaAssignInfo in VcaAssignList)
                        {
                            float gainFromOnlineServer = ((AudioDevice)(MyDeviceManager)).GetVcaGroupGainDataArray(vcaAssignInfo.LvcaNumber);
                            this.SavedAssignVcaTo(vcaAssignInfo.LvcaNumber, vcaAssignInfo.LvcaName, gainFromOnlineServer,
                                vcaAssignInfo.LVcaOn);
                        }
                        ReplayDeAssignVcaTo255(sss.LvcaNumber, muteOnItsWay);
                        VcaAssignList.Clear();
                        unassignCount++;
                    }
                    VcaUnAssign255List.Clear();
                    unassignCount++;
                }
            }
            // After the combined case this queue is already empty. It is processed here only when
            // the assign queue was empty from the start.
            if (VcaUnAssign255List.Count != 0)
            {
                foreach (cAssignVcaTo sss in VcaUnAssign255List)
                {
                    ReplayDeAssignVcaTo255(sss.LvcaNumber, muteOnItsWay);
                }
                VcaUnAssign255List.Clear();
                unassignCount++;
            }
            // Plain unassignments run before the remaining assignments, so a VCA that was
            // unassigned and then reassigned in the queues ends up assigned.
            if(VcaUnAssignList.Count != 0)
            {
                foreach (cAssignVcaTo sss in VcaUnAssignList)
                {
                    this.replayDeAssignVcaTo(sss.LvcaNumber, muteOnItsWay);
                }
                VcaUnAssignList.Clear();
                unassignCount++;
            }
            
            if (VcaAssignList.Count != 0)
            {
                foreach (cAssignVcaTo vcaAssignInfo in VcaAssignList)
                {
                    float gainFromOnlineServer = ((AudioDevice)(MyDeviceManager)).GetVcaGroupGainDataArray(vcaAssignInfo.LvcaNumber);
                    this.SavedAssignVcaTo(vcaAssignInfo.LvcaNumber, vcaAssignInfo.LvcaName, gainFromOnlineServer,
                        vcaAssignInfo.LVcaOn);
                }
                VcaAssignList.Clear();
                unassignCount++;
            }
            // The counter is used only to tell whether any queue was processed, not how many
            // entries there were.
            if (unassignCount != 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Assign Audio to VCA
        /// </summary>
        public void SavedAssignVcaTo(ushort vcaNumber, string vcaName, float VcaPos, byte VcaOn)
        {
            VcaAssignNameSv.Data = vcaName;
            VcaAssignNameSv.NotifySubscriber();
            VcaGroupAssArraySv.Data[vcaNumber] = (byte)vcaNumber;
            VcaGroupAssArraySv.NotifySubscriber();
            ResetVcaDisplay();
            ProcessVcaGain(vcaNumber, VcaPos);
            ProcessVcaOn(vcaNumber, VcaOn);
            ReProcessVcasToBusses();
        }
    }

}
