using System;
using Galritra.Objects;
using Galritra.Commands;
using System.Threading;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// DSP_zero trim_allmics_hdl, VM function 11323, GalritraTrnTestDevice APPL MicInput_TestDev.Ctl
        /// Clears gain where...  Intent is to simulate manually setting gains back to all zeros.
        /// Called from hdlAutoMicTrimStart, which is called automatically
        /// and can also be called from the Send Message Menu as well.
        /// 
        /// also is called from plug/unplug where the [SvId] gets OR'd (" :|") with the 80 
        /// to indicate it is a plug or unplug action that went through the processing, 
        /// such as spoofing for zero'ing out an T/R gain
        /// 
        /// Tested with SendMesages Menu:  OK - plus 3 7th bits logged - 81 82 83
        /// Tested with plug Unplug Of XLR Mic/Line: OK for T gain/TrimL  STEREO, Mono
        /// Tested with plug Unplug Of XLR Mic/Line: OK for R gain/TrimR  STEREO, Mono
        /// 
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>       If the call to process this should come from Automation.  Default is false;
        public void ProcessZeroTrim(ushort SvID, bool FromAutoMationFlag = false)        //11352
        {
            // Zeroes one trim SV and spoofs the matching gain back to the DSP. SvID 81 uses
            // trim_mic_gain, 82 uses tr_mic_gain, and 83 uses tr_mic_gaintrim. The SV taken from
            // SvMap and SvID_Value must name the same gain, so a new case has to set both.
            StateVars TempSVGama;
            // For any other SvID, Gairand stays this freshly built gain and is not taken from
            // SvMap, while SvID_Value stays trim_mic_gain.
            StateVarsGain Gairand = new StateVarsGain(DspDriver.Zero_dBs, false, false); //Gairand and Gantil gains
            ushort SvID_Value = (ushort)StateVariablesIds.StateVariableIDs.InputChannelSvIds.trim_mic_gain;  //saved matching SvID value for spoof use later
            switch ((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvID)
            {
                case StateVariablesIds.StateVariableIDs.InputChannelSvIds.trimleft_mic_gain: // 81
                    SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.trim_mic_gain, out TempSVGama);               //trimleft_mic_gain                   
                    Gairand = (StateVarsGain)TempSVGama;
                    break;
                case StateVariablesIds.StateVariableIDs.InputChannelSvIds.trimright_mic_gain://82
                    SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.tr_mic_gain, out TempSVGama);                //trimright_mic_gain
                    Gairand = (StateVarsGain)TempSVGama;
                    SvID_Value = (ushort)StateVariablesIds.StateVariableIDs.InputChannelSvIds.tr_mic_gain;                              // change saved (opcode reset) value for upcoming spoof use later
                    break;
                case StateVariablesIds.StateVariableIDs.InputChannelSvIds.phantompwr_and_micgainright: // 83
                    SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.tr_mic_gaintrim, out TempSVGama);             //trimright_mic_gaintrim
                    Gairand = (StateVarsGain)TempSVGama;
                    SvID_Value = (ushort)StateVariablesIds.StateVariableIDs.InputChannelSvIds.tr_mic_gaintrim;                           // change saved (opcode reset) value for upcoming spoof use later
                    break;
                default:
                    break;
            }
            // The local SV is zeroed and notified before the spoof, so subscribers see zero before
            // the DSP write is sent.
            Gairand.Data = DspDriver.Zero_dBs;// zero's out the Local/calling SV
            Gairand.NotifySubscriber();

            SpoofGain ReSpGain = new SpoofGain(this);
            ReSpGain.SetServer(Handle,
                   SvID_Value, //corresponding signal value adjust
                   Handle);
            // Data has to be set before SpoofData and SendSpoof, which act on it.
            ReSpGain.Data = DspDriver.Zero_dBs;
            ReSpGain.SpoofData();
            ReSpGain.SendSpoof(); // zero but spoof the corresponding adjusting signal gain back to DSP
        }

        /// <summary>
        /// DSP_vca_vca_paramdata_hdl, VM function 10912, DEVICE APPL VcaGrpDataCtl.Ctl,
        /// process Vca Group adjusts for side effects on overall gain
        /// used to handle actual MASTER VCA groups (1-8)
        /// (called from output with: vca_group_param_chng:, DEVICE APPL GlobCtl.CMD.Ctl)
        /// </summary>
        /// <param name="VcaNumber"> 0 based </param>
        /// <param name="gain"> 1 based </param>
        public void ProcessVcaGain(ushort VcaNumber, float gain)                     //10912
        {
            float NewGainLevel;
            float Total = DspDriver.Zero_dBs;

            // The new group gain is stored before the fader check, so it is kept even when the
            // early return skips the recalculation.
            VcaGroupGainDataArray[VcaNumber] = gain;

            if (ChannelFaderSv.Data <= DspDriver.Min_dBs)
            {
                return;
            }

            // Only assigned slots count, since 255 marks an unassigned slot. Their dB gains add,
            // and any assigned group at or below Min_dBs forces the total to Min_dBs. Example:
            // groups at +3 and -5 add -2 dB to Zero_dBs, and a fader at -10 gives Zero_dBs - 12
            // before clamping.
            for (ushort i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupAssArraySv.Data[i] != 255)
                {
                    if (VcaGroupGainDataArray[i] <= DspDriver.Min_dBs)
                    {
                        Total = DspDriver.Min_dBs;
                        break;
                    }
                    else
                    {
                        Total += VcaGroupGainDataArray[i];
                    }
                }
            }
            NewGainLevel = Total + ChannelFaderSv.Data;

            // The fader driver only ever receives a value within Min_dBs to Max_dBs.
            if (NewGainLevel >= DspDriver.Max_dBs)
            {
                NewGainLevel = DspDriver.Max_dBs;
            }

            else if (NewGainLevel <= DspDriver.Min_dBs)
            {
                NewGainLevel = DspDriver.Min_dBs;
            }

            // TestForChannelOpenStatus runs after the fader value is applied, so it sees the new
            // level.
            FaderDriver.FaderValueChanged(NewGainLevel, true);
            TestForChannelOpenStatus();
        }

        public void ProcessBusVcaGain(ushort VcaNumber, ushort BusNumber, float gain)
        {

            // The gain is stored in the device-wide table first, so the recalculation reads the
            // new value.
            MyAudioDevice.SetBusVcaGroupGainDataArray((ushort)VcaNumber, (ushort)BusNumber, gain);
            DoBusVcaGainCal(BusNumber);
        }

        /// <summary>
        /// <para> 
        /// DSP_vca_bus_vca_Args_hdl, VM  function 10918, DEVICE APPL VcaGrpDataCtl.Ctl	</para>
        /// <para> 
        /// process the per Channel to Bus VCA group gain levels. This code had to be adjusted in order for it
        /// to work reasonable, since idx can point to the right VCA SV, even if the VCa is set to unused
        /// 
        /// since this is the processor for the InputChannel, this needs to be setting it's unique Bus VCA BVGA Gain's up</para>
        /// 
        /// <para> 
        /// called from output.cs c62 :  hdlVcaGrp_Bus_Param 0x306						
        /// DSP_vca_grp_hdl_bus_param,  VM function 10946, DEVICE APPL GlobCTl.Cmd.Ctl</para>
        /// </summary>
        /// <param name="BusNumber">     UseBus_Num + ??  (01-07 ... 01-15 (16 is not valid for Bus VCAs)</param>
        public void DoBusVcaGainCal(ushort BusNumber)
        {
            float NewGainLevel;
            float Total = DspDriver.Zero_dBs;
            bool IsVcaChannelInModeWithBalWidth = false;                                // new 3.3.1   for StereoPan ('P' Mode_) Balanced and Balanced(Mono) and Stereo widths


            // A closed fader leaves the bus VCA adjust untouched rather than driving it to
            // Min_dBs.
            if (ChannelFaderSv.Data <= DspDriver.Min_dBs)
            {
                return;
            }

            for (ushort i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupAssArraySv.Data[i] != 255)
                {
                    // The bus on/off and gain tables are read with the slot index i, not with a
                    // VCA number. A switched-off bus VCA on any assigned slot forces Min_dBs for
                    // the whole bus.
                    if (MyAudioDevice.GetBusVcaGroupOnDataArray(i, BusNumber) == Switch_OFF)       // NOTE .. this is idx, not VCaNumber
                    {
                        Total = DspDriver.Min_dBs;
                        break;
                    }
                    else
                    {
                        if (MyAudioDevice.GetBusVcaGroupGainDataArray(i, BusNumber) <= DspDriver.Min_dBs)
                        {
                            Total = DspDriver.Min_dBs;
                            break;
                        }
                        else
                        {
                            Total += MyAudioDevice.GetBusVcaGroupGainDataArray(i, BusNumber);
                        }
                    }
                }
            }
            // Unlike ProcessVcaGain, the fader level is not added here. The bus result is the VCA
            // sum alone, and the fader only decides the early return above.
            NewGainLevel = Total;

            if (NewGainLevel >= DspDriver.Max_dBs)
            {
                NewGainLevel = DspDriver.Max_dBs;
            }

            else if (NewGainLevel <= DspDriver.Min_dBs)
            {
                NewGainLevel = DspDriver.Min_dBs;
            }
            //can't use ChannelMode == 2 to as stereo to mono due to balance / width and PanStates separations (Opcodes collapse PanStates to SendAtoB in Sttereo and Opcodes remove balance/width in Mono).
            //so we use IsVcaChannelInModeWithBalWidth which passsed as true later if ChannelMode is  5 (StereoPan and Balanced) , 6 (StereoPan and Balanced-Mono), ,  2 (Mono)
            if (ChannelMode == 2 || ChannelMode == 5 || ChannelMode == 6)
            {
                IsVcaChannelInModeWithBalWidth = true;
            }

            // Bus numbers share a width SV in pairs: buses 4 and 5 both shift to pair index 2 and
            // read bus1_2_width + 2. The width comes from BusNumber, but the bus object adjusted
            // below comes from GlobalBusVcaModeSv.
            var BusPairingIDX = (ushort)(BusNumber >> 1);
            var BusChannelWidthPair = (StateVariablesIds.StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)Parent.getSV((ushort)(StateVariablesIds.StateVariableIDs.OutputChannelSvIds.bus1_2_width + BusPairingIDX))).Data;

            // 0xFF in GlobalBusVcaModeSv means no bus VCA mode is active, and nothing is applied.
            // Otherwise the low bit picks the side and Data / 2 picks the bus object: 6 adjusts
            // BusObjectArray[3] left, 7 adjusts BusObjectArray[3] right.
            if (MyAudioDevice.GlobalBusVcaModeSv.Data != 0xFF)
            {
                if ((MyAudioDevice.GlobalBusVcaModeSv.Data & 0x01) != 0x01)
                { //Bus_VCA_Left
                    // With a mono bus width, the adjust depends on the channel mode. Modes other
                    // than 2, 5 and 6 take the plain stereo left adjust. Mode 5 takes the balance
                    // left adjust, and mode 6 takes the balance right adjust. Mode 2 matches none
                    // of these, so no adjust is sent for it.
                    if (BusChannelWidthPair == StateVariablesIds.StateVariableIDs.OutputChannelBusWidths.Mono) //mono   !!!  (balance / width not enabled so uses Pan State B)
                    {
                        if (!IsVcaChannelInModeWithBalWidth)
                        {
                            BusObjectArray[(MyAudioDevice.GlobalBusVcaModeSv.Data / 2)].Adjust_Stereo_BVCA_Left(NewGainLevel);
                            return;
                        }
                        else if(ChannelMode == 5)  //StereoPan .. SV .. 5    ..  
                        {
                            BusObjectArray[(MyAudioDevice.GlobalBusVcaModeSv.Data / 2)].Adjust_Stereo_Balance_BVCA_Left(NewGainLevel);
                            return;
                        }
                        else if(ChannelMode == 6)  //StereoPan SV 6
                        {
                            BusObjectArray[(MyAudioDevice.GlobalBusVcaModeSv.Data / 2)].Adjust_Stereo_Balance_BVCA_Right(NewGainLevel);
                            return;
                        }


                    }
                    else
                    {
                        BusObjectArray[(MyAudioDevice.GlobalBusVcaModeSv.Data / 2)].Adjust_BVCA_Left(NewGainLevel);
                        return;
                    }

                }
                else    // !("Bus_VCA_Left")
                {
                    BusObjectArray[(MyAudioDevice.GlobalBusVcaModeSv.Data / 2)].Adjust_BVCA_Right(NewGainLevel);

                }
            }
        }


        public void DeAssignDGTo(ushort DG_Number)
        {
            // Any DG_Number clears the assignment, and 255 means no delay group.
            MicInputSection.Current_DelayGroup_Property = 255;
        }

        public void DeAssignDGTo255(ushort DG_Number)
        {
            MicInputSection.Current_DelayGroup_Property = 255;
        }

        public void ProcessDG_Time(ushort DelaygroupNumber, float Time)
        {
            // Time and group are written only for a real group, with the time stored before the
            // group number.
            if (DelaygroupNumber != 255)
            {
                MicInputSection.Input_DelayGroupTimeValue_Property = Time;
                MicInputSection.Current_DelayGroup_Property = (byte)DelaygroupNumber;
            }
        }
        /// <summary>
        /// <para>
        /// DSP_vca_mute_status_hdl, VM function 11218, DEVICE APPL VcaGrpDataCtl.Ctl	</para>
        ///                    
        /// <para>called from output.cs c62 :  hdlVcaGrp_Master_Param 0x204
        /// DSP_vca_grp_hdl_moff,  VM function 11224, DEVICE APPL GlobCTl.Cmd.Ctl</para>
        /// 
        /// (This is the mute @ the vca grp 1-7)
        /// </summary>
        public void UpdateVCAData()
        {
            // Unlike ProcessVcaOn, this needs only one group flag to be nonzero. It acts only when
            // there is no hard mute and the mute group is off.
            bool IsAnyVcaOn = false;

            for (ushort i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupOnDataArray[i] != 0)
                {
                    IsAnyVcaOn = true;
                    break;
                }
            }


            if (!HardMuteActive && (MuteGrpSv.Data == Switch_OFF))                            
            {
                // With no group on, the channel is muted. With some group on, it follows
                // ChannelOnSv only when VcaMuteSv is 1.
                if (!IsAnyVcaOn)
                {
                    FaderDriver.MuteValueChanged(0);
                    OnOffStatusColourSv.Data = (byte)OnOffColour.RedFront;
                }
                else if (VcaMuteSv.Data == 1)
                {
                    FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                    OnOffStatusColourSv.Data = (byte)OnOffColour.DeepRedFront;
                }
                else
                {
                    FaderDriver.MuteValueChanged(0);
                    OnOffStatusColourSv.Data = (byte)OnOffColour.RedFront;
                }

                OnOffStatusColourSv.NotifySubscriber();
                ChannelOnSv.NotifySubscriber();

                TestForChannelOpenStatus();
            }



        }

        public void ProcessBusVcaOn(ushort VcaNumber, ushort BusNumber, ushort Data)
        {
            // VcaMuteSv is set to 1 on every bus on/off change. The loop below never clears it.
            VcaMuteSv.Data = 1;
            MyAudioDevice.SetBusVcaGroupOnDataArray(VcaNumber, BusNumber, (byte)Data);


            for (ushort i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupAssArraySv.Data[i] != 255)
                {
                    if (MyAudioDevice.GetBusVcaGroupOnDataArray(i, BusNumber) == Switch_OFF)
                    {
                        // the VcaMute on/off is not reset here
                        break;
                    }

                }
            }

            // The gain recalculation runs only when a bus VCA mode is active. DoBusVcaGainCal
            // still returns early on a closed fader.
            if (MyAudioDevice.GlobalBusVcaModeSv.Data != 0xFF)
            {
                DoBusVcaGainCal(BusNumber);
            }
        }

        /// <summary>
        /// DSP_vca_vca_mute_status_hdl, VM function 10968, device APPL InputCtl.CMD.Ctl
        /// Called from DSP_vca_grp_hdl_moff, VM function 10972, device app UDA_FN51.CMD.CTL, M5_VCA_enbl_bus_Args    
        /// (move from galritra that was brought into cs as is) 
        /// </summary>
        /// <param name="VcaNumber"></param>        idx
        /// <param name="Data"></param>
        public void ProcessVcaOn(ushort VcaNumber, ushort Data)
        {
            // Every slot up to MaxVcas counts here, assigned or not, unlike the 255 check in the
            // gain sums. VcaMuteSv starts at 1 and is cleared to 0 by the first slot found off.
            bool IsAnyVcaOff = false;

            VcaMuteSv.Data = 1;            //StateVariablesIds.StateVariableIDs.InputChannelSvIds.vca_1_7_mute

            // The on flag is stored before the SIP and hard mute test, so the state is kept even
            // when the outputs below are skipped.
            VcaGroupOnDataArray[VcaNumber] = (byte)Data;    // needs to be like this



            for (ushort i = 0; i < MaxVcas; i++)
            {
                if (VcaGroupOnDataArray[i] == 0)
                {
                    IsAnyVcaOff = true;
                    VcaMuteSv.Data = 0;
                    break;
                }


            }


            // While SIP or hard mute is active, the fader mute, the colour, IsChannelOn and the
            // pre-fader mutes are left as they are.
            if ((!SIPActive)  && (!HardMuteActive))//SIP-Hard Mute
            {
                if (IsAnyVcaOff)
                {
                    FaderDriver.MuteValueChanged(0);
                    OnOffStatusColourSv.Data = (byte)OnOffColour.RedFront;
                    IsChannelOn = false;
                }
                else if (VcaMuteSv.Data == 1 && MuteGrpSv.Data == 0)
                {
                    FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                    OnOffStatusColourSv.Data = (byte)OnOffColour.DeepRedFront;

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
                    OnOffStatusColourSv.Data = (byte)OnOffColour.RedFront;
                    IsChannelOn = false;
                }

                //Disable the UDAs and NAs when the channel is not on NA Breakdown
                // uses the Active state variable for processing Pre Fader mute states
                if (IsChannelOn)
                    processPreFaderMutes(1);
                else
                    processPreFaderMutes(0);

                OnOffStatusColourSv.NotifySubscriber();
                ChannelOnSv.NotifySubscriber();

                TestForChannelOpenStatus();
            }


        }

        /// <summary>
        /// The gain is always stored, but it reaches the routes only while the monitor or phone
        /// talkback status is enabled.
        /// </summary>
        public void Ext_TalkBackGain(float gain)        // called when we manually change the value of the SetupLink talk back gain
        {

            ExternalTalkBackGain = gain;

            if (EnableTBtoMonStatus)                    // call the Monitor Section update function to make the changes - if talkback CBs are still active
            {
                MonitorSection.MonitorRoute_L_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.MonitorRoute_R_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.MonitorRoute_W_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.RouteToLeft(0, false);
                MonitorSection.RouteToRight(0, false);
                MonitorSection.RouteToWedge(0, false);
            }
            if (EnableTBtoPhoneStatus)                    // call the Monitor Section update function to make the changes - if talkback CBs are still active
            {
                MonitorSection.PhonesRoute_L_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.PhonesRoute_R_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.RouteToLeftPhones(0, false);
                MonitorSection.RouteToRightPhones(0, false);
            }    


        }

        public void EnableTbtoMonitors(float Gain, bool EnableTBtoMon, bool AFLMode)
        {

            ExternalTalkBackGain = Gain;

            // Gains are written only when enabling. Disabling clears the routing flags but leaves
            // the last gain values in the route gain SVs.
            if (EnableTBtoMon)
            {
                MonitorSection.MonitorRoute_LSV.Data = 1;           //set the left, right and wedge routing CBs.
                MonitorSection.MonitorRoute_RSV.Data = 1;
                MonitorSection.MonitorRoute_WSV.Data = 1;

                // This and EnableTbtoPhones both call SetAFL or SetPFL on the same MonitorSection.
                if (AFLMode)                                        //set the AFL or PFL, depending on the Mode we are currently in.
                {
                    MonitorSection.SetAFL();
                }
                else
                {
                    MonitorSection.SetPFL();
                }

                MonitorSection.MonitorRoute_L_GainSV.Data = ExternalTalkBackGain;      //set the gains
                MonitorSection.MonitorRoute_R_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.MonitorRoute_W_GainSV.Data = ExternalTalkBackGain;
            }
            else
            {
                MonitorSection.MonitorRoute_LSV.Data = 0;           //clear the left, right and wedge routing CBs.
                MonitorSection.MonitorRoute_RSV.Data = 0;
                MonitorSection.MonitorRoute_WSV.Data = 0;
            }

            // The status is stored before the routes are re-run. The routes re-run in both cases,
            // so a disable takes effect at once.
            EnableTBtoMonStatus = EnableTBtoMon;
            MonitorSection.RouteToLeft(0, false);               //call the Monitor Section update function to make the changes
            MonitorSection.RouteToRight(0, false);
            MonitorSection.RouteToWedge(0, false);
        }

        public void EnableTbtoPhones(float Gain, bool EnableTBtoPhone, bool AFLMode)
        {

            ExternalTalkBackGain = Gain;

            if (EnableTBtoPhone)
            {
                MonitorSection.PhonesRoute_LSV.Data = 1;           //set the left and right phone routing CBs
                MonitorSection.PhonesRoute_RSV.Data = 1;           

                if (AFLMode)                                        //set the AFL or PFL, depending on the Mode we are currently in.
                {
                    MonitorSection.SetAFL();
                }
                else
                {
                    MonitorSection.SetPFL();
                }

                MonitorSection.PhonesRoute_L_GainSV.Data = ExternalTalkBackGain;      //set the gains
                MonitorSection.PhonesRoute_R_GainSV.Data = ExternalTalkBackGain;
            }
            else
            {
                MonitorSection.PhonesRoute_LSV.Data = 0;           //clear the left and right routing
                MonitorSection.PhonesRoute_RSV.Data = 0;
            }

            EnableTBtoPhoneStatus = EnableTBtoPhone;
            MonitorSection.RouteToLeftPhones(0, false);               //call the Monitor Section update function to make the changes
            MonitorSection.RouteToRightPhones(0, false);
        }



        public void UpdateSoloStatus(short SoloState, SoloModes Solo_Mode)
        {
            // None is stored as Last_Solo, so this method writes 0 to ChannelSoloModeSv only on
            // the SIP off path.
            if (Solo_Mode == SoloModes.None)                                        //0. when called from structure.cs for previous cue state with no CTRL solo mode stored
            {
                Solo_Mode = SoloModes.Last_Solo;
            }

            ChannelSoloModeSv.Data = (byte)Solo_Mode;               // 0 = none, 1 = PFL, 2 = last solo, 3 = SIP

            if (Solo_Mode == SoloModes.Last_Solo)                   // If we are in last solo mode ,  don't bother with the gain Settings as well.
            {
                if (SoloState == 1)                                 // when turning it on  - solo active state
                {
                    // The colour index goes in the high nibble and the low nibble is 0. Colour 3
                    // gives 0x30, and bits of an index above 15 fall outside the byte.
                    SoloStatusColourSv.Data = (byte)((byte)(((AudioDevice)MyDeviceManager).InputOnAFLSoloColour) << 4 | ((0)));  //set the solo current state matching +LAST SOLO ON COLOUR in Colors.tbl ,, 
                    SoloStatusColourSv.NotifySubscriber();

                    MonitorSection.MonitorRoute_LSV.Data = 1;           //set the left, right and wedge routing CBs.
                    MonitorSection.MonitorRoute_RSV.Data = 1;
                    MonitorSection.MonitorRoute_WSV.Data = 1;
                    MonitorSection.PhonesRoute_LSV.Data = 1;            //set the left, right routing CBs.
                    MonitorSection.PhonesRoute_RSV.Data = 1;

                    MonitorSection.SetAFL();

                    // In last solo mode the on path ends with the pan state call instead of the
                    // RouteTo calls. Modes 5 and 6 also pass the mix balance.
                    if (ChannelModeSv.Data == 5 || ChannelModeSv.Data == 6)     //StereoPan 5 or 6  = (SP)Bal or  (SP)Bal Mono
                    {
                        MonitorSection.StereoPanState(MainMixSection.Pan_State.Data, (byte)Solo_Mode, (byte)SoloState, MainMixSection.Mix_BalanceSv.Data);
                    }
                    else                                                        // Mono 2
                    {
                        MonitorSection.PanState(MainMixSection.Pan_State.Data, (byte)Solo_Mode,(byte)SoloState);
                    }



                }
                else                                                    // when turning it off  - solo inactive state
                {
                    MonitorSection.MonitorRoute_LSV.Data = 0;           //clear the Monitor left, right and wedge routing CBs.
                    MonitorSection.MonitorRoute_RSV.Data = 0;
                    MonitorSection.MonitorRoute_WSV.Data = 0;
                    MonitorSection.PhonesRoute_LSV.Data = 0;            //clear the phone left, right CBs.
                    MonitorSection.PhonesRoute_RSV.Data = 0;
                    MonitorSection.RouteToLeft(0, false);               //call the Monitor Section update function to make the changes
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);         //call the Phone Section update function to make the changes
                    MonitorSection.RouteToRightPhones(0, false);
                }
            }
            else if (Solo_Mode == SoloModes.PFL_Solo)               // If we are in Pre Fader Solo mode ,  change the nuances  ... sets PFLs and gains individually and better suited for this aspect. vs. the AFL above.
            {
                if (SoloState == 1)                                 // when turning it on  - solo active state
                {
                    SoloStatusColourSv.Data = (byte)((byte)(((AudioDevice)MyDeviceManager).InputOnPFLSoloColour) << 4 | ((0)));  //set the solo current state matching solo ON colour in Colors.tbl ,, 
                    SoloStatusColourSv.NotifySubscriber();
                    StateVars TempSv;
                    ((AudioDevice)MyDeviceManager).ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out BaseObject TheMon);
                    ((MonitorCtl)TheMon).SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.MonitorControlIDs.monitor_pfl_trim, out TempSv);
                    StateVarsGain MonPFLTrim = (StateVarsGain)TempSv;

                    MonitorSection.MonitorRoute_LSV.Data = 1;           //set the left, right and wedge routing CBs.
                    MonitorSection.MonitorRoute_RSV.Data = 1;
                    MonitorSection.MonitorRoute_WSV.Data = 1;
                    MonitorSection.PhonesRoute_LSV.Data = 1;            //set the left, right routing CBs.
                    MonitorSection.PhonesRoute_RSV.Data = 1;

                    MonitorSection.SetPFL();

                    // PFL gains by mode: in mode 5 only the left and wedge routes get the monitor
                    // PFL trim, in mode 6 only the right and wedge routes get it, and the rest get
                    // Min_dBs. This table is repeated in UpdatePFLTrim, and the two must stay in
                    // step.
                    switch ((StateVariablesIds.StateVariableIDs.InputChannelModes)ChannelModeSv.Data)
                    {
                        case StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPan_S:             //= 5,   (SP) Bal  ... 
                            MonitorSection.MonitorRoute_L_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal" StereoPan Mode                    
                            MonitorSection.MonitorRoute_R_GainSV.Data = (float)DspDriver.Min_dBs;          //"(SP) Bal" StereoPan Mode                    
                            MonitorSection.MonitorRoute_W_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal" StereoPan Mode                    

                            MonitorSection.PhonesRoute_L_GainSV.Data = MonPFLTrim.Data;                    //"(SP) Bal" StereoPan Mode                    
                            MonitorSection.PhonesRoute_R_GainSV.Data = (float)DspDriver.Min_dBs;           //"(SP) Bal" StereoPan Mode                    

                            break;                                                                         //"(SP) Bal" StereoPan Mode                    

                        // SPLIT between left and right for each Phone section ... we need independent routing
                        case StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPanBalanced_Mon:   //= 6,  (SP) Bal-M mode
                            MonitorSection.MonitorRoute_L_GainSV.Data = (float)DspDriver.Min_dBs;          //1.  "(SP) Bal-M" StereoPAn Mono mode
                            MonitorSection.MonitorRoute_R_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal-M" StereoPAn Mono mode
                            MonitorSection.MonitorRoute_W_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal-M" StereoPAn Mono mode

                            MonitorSection.PhonesRoute_L_GainSV.Data = (float)DspDriver.Min_dBs;           //"(SP) Bal-M" StereoPAn Mono mode
                            MonitorSection.PhonesRoute_R_GainSV.Data = MonPFLTrim.Data;                    //"(SP) Bal-M" StereoPAn Mono mode
                            break;

                        default:                                                                           //"Mono" and all other modes
                            MonitorSection.MonitorRoute_L_GainSV.Data = MonPFLTrim.Data;                   //"Mono"
                            MonitorSection.MonitorRoute_R_GainSV.Data = MonPFLTrim.Data;                   //"Mono"
                            MonitorSection.MonitorRoute_W_GainSV.Data = MonPFLTrim.Data;                   //"Mono"

                            MonitorSection.PhonesRoute_L_GainSV.Data = MonPFLTrim.Data;                    //"Mono"
                            MonitorSection.PhonesRoute_R_GainSV.Data = MonPFLTrim.Data;                    //"Mono" 
                           break;
                    }

                    MonitorSection.RouteToLeft(0, false);               //call the Monitor Section update function to make the changes
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);         //call the Phone Section update function to make the changes
                    MonitorSection.RouteToRightPhones(0, false);
                }
                else                                                    // when turning it off  - solo inactive state
                {
                    MonitorSection.MonitorRoute_LSV.Data = 0;           //clear the Monitor left, right and wedge routing CBs.
                    MonitorSection.MonitorRoute_RSV.Data = 0;
                    MonitorSection.MonitorRoute_WSV.Data = 0;
                    MonitorSection.PhonesRoute_LSV.Data = 0;            //clear the phone left, right CBs.
                    MonitorSection.PhonesRoute_RSV.Data = 0;
                    MonitorSection.RouteToLeft(0, false);               //call the Monitor Section update function to make the changes
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);         //call the Phone Section update function to make the changes
                    MonitorSection.RouteToRightPhones(0, false);


                }


            }
            else if (Solo_Mode == SoloModes.SIP)                    // If we are in Safe in Place Solo mode ,  activate the routing to the talkback phone and system.
            {
                // SIP sets the same AFL colour when turning on or off. The off path does not reset
                // it.
                SoloStatusColourSv.Data = (byte)((byte)(((AudioDevice)MyDeviceManager).InputOnAFLSoloColour) << 4 | ((0)));  //set the solo current state matching SIP ON colour in Colors.tbl ,, 
                SoloStatusColourSv.NotifySubscriber();

                if (SoloState == 1)                                 // when turning it on  - solo active state
                {
                    // ProcessSIP runs before the routing flags change, both when turning on and
                    // when turning off.
                    ProcessSIP(1);                                  // this is the MCR function which actually turns on and off the hardware limiters and tb routes.

                    MonitorSection.MonitorRoute_LSV.Data = 1;           //set the left, right and wedge routing CBs.
                    MonitorSection.MonitorRoute_RSV.Data = 1;
                    MonitorSection.MonitorRoute_WSV.Data = 1;
                    MonitorSection.PhonesRoute_LSV.Data = 1;            //set the left, right routing CBs.
                    MonitorSection.PhonesRoute_RSV.Data = 1;

                    MonitorSection.SetAFL();
                }
                else                                                // when turning it off  - solo inactive state
                {

                    // Clearing the solo mode to 0 stops UpdatePFLTrim from acting on this channel.
                    ChannelSoloModeSv.Data = 0;

                    ProcessSIP(0);                              // this is the MCR function which actually turns on and off the hardware limiters and tb routes.

                    MonitorSection.MonitorRoute_LSV.Data = 0;           //clear the Monitor left, right and wedge routing CBs.
                    MonitorSection.MonitorRoute_RSV.Data = 0;
                    MonitorSection.MonitorRoute_WSV.Data = 0;
                    MonitorSection.PhonesRoute_LSV.Data = 0;            //clear the phone left, right CBs.
                    MonitorSection.PhonesRoute_RSV.Data = 0;
                    MonitorSection.RouteToLeft(0, false);               //call the Monitor Section update function to make the changes
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);         //call the Phone Section update function to make the changes
                    MonitorSection.RouteToRightPhones(0, false);
                }
            }

        }


        /// <summary>
        /// The channel solo PFL trim seems to be stuck either to the min_dbs level when a group of channels is solo PFL'd,
        /// or to zero if an individual channel is solo PFL'd.
        /// This function gets called (after the DSP delay from the opcode that changes the trim level) to refresh the trim value to what it should be.
        /// </summary>
        public void UpdatePFLTrim()
        {
            // Acts only while the stored solo mode is 1 (PFL). It writes the same per-mode gains
            // as the PFL branch of UpdateSoloStatus and then re-runs every route.
            if (ChannelSoloModeSv.Data == 1)            // solo is on -  PFL Solo Mode
            {
                StateVars TempSv;
                ((AudioDevice)MyDeviceManager).ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out BaseObject TheMon);
                ((MonitorCtl)TheMon).SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.MonitorControlIDs.monitor_pfl_trim, out TempSv);
                StateVarsGain MonPFLTrim = (StateVarsGain)TempSv;

                switch ((StateVariablesIds.StateVariableIDs.InputChannelModes)ChannelModeSv.Data)
                {
                    case StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPan_S:             //= 5,   (SP) Bal  ... 
                        MonitorSection.MonitorRoute_L_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal" StereoPan Mode                    
                        MonitorSection.MonitorRoute_R_GainSV.Data = (float)DspDriver.Min_dBs;          //"(SP) Bal" StereoPan Mode                    
                        MonitorSection.MonitorRoute_W_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal" StereoPan Mode                    

                        MonitorSection.PhonesRoute_L_GainSV.Data = MonPFLTrim.Data;                    //"(SP) Bal" StereoPan Mode                    
                        MonitorSection.PhonesRoute_R_GainSV.Data = (float)DspDriver.Min_dBs;           //"(SP) Bal" StereoPan Mode                    

                        break;                                                                         //"(SP) Bal" StereoPan Mode                    

                    // SPLIT between left and right for each Phone section ... we need independent routing
                    case StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPanBalanced_Mon:   //= 6,  (SP) Bal-M mode
                        MonitorSection.MonitorRoute_L_GainSV.Data = (float)DspDriver.Min_dBs;          //1.  "(SP) Bal-M" StereoPAn Mono mode
                        MonitorSection.MonitorRoute_R_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal-M" StereoPAn Mono mode
                        MonitorSection.MonitorRoute_W_GainSV.Data = MonPFLTrim.Data;                   //"(SP) Bal-M" StereoPAn Mono mode

                        MonitorSection.PhonesRoute_L_GainSV.Data = (float)DspDriver.Min_dBs;           //"(SP) Bal-M" StereoPAn Mono mode
                        MonitorSection.PhonesRoute_R_GainSV.Data = MonPFLTrim.Data;                    //"(SP) Bal-M" StereoPAn Mono mode
                        break;

                    default:                                                                           //"Mono" and all other modes
                        MonitorSection.MonitorRoute_L_GainSV.Data = MonPFLTrim.Data;                   //"Mono"
                        MonitorSection.MonitorRoute_R_GainSV.Data = MonPFLTrim.Data;                   //"Mono"
                        MonitorSection.MonitorRoute_W_GainSV.Data = MonPFLTrim.Data;                   //"Mono"

                        MonitorSection.PhonesRoute_L_GainSV.Data = MonPFLTrim.Data;                    //"Mono"
                        MonitorSection.PhonesRoute_R_GainSV.Data = MonPFLTrim.Data;                    //"Mono" 
                        break;
                }

                MonitorSection.RouteToLeft(0, false);               //call the Monitor Section update function to make the changes
                MonitorSection.RouteToRight(0, false);
                MonitorSection.RouteToWedge(0, false);
                MonitorSection.RouteToLeftPhones(0, false);         //call the Phone Section update function to make the changes
                MonitorSection.RouteToRightPhones(0, false);
            }
        }

        private void ChannelSoloPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Talkback and Voicer channels never pass solo actions on.
            if (ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.Talkback
                    || ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.Voicer)
            {
                System.Console.WriteLine("This is a talkback channel");
                return;
            }

            ((AudioDevice)MyDeviceManager).AudioInputProcessSoloPressAndHold(ModuleID, ChannelSoloPressAndHoldSv.Data);
        }

        private void ChannelSoloPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.Talkback
                   || ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.Voicer)
            {
                return;
            }

            var Mode = (StateVarsSwitch)((DeviceManager)MyDeviceManager).getSV((ushort)StateVariablesIds.StateVariableIDs.DeviceDefaultIds.mode_safe); 
            // In safe mode a press toggles SoloSafeSv. Clearing it sets the green colour, and the
            // press is still passed on in either mode.
            if (Mode.Data == (ushort)StateVariablesIds.StateVariableIDs.SafeSoloModes.Safe)
            {
                if (SoloSafeSv.Data == 0)
                {
                    SoloSafeSv.Data = 1;
                }
                else
                {
                    SoloSafeSv.Data = 0;

                    SoloStatusColourSv.Data = (byte)OnOffColour.GreenFront;               //set the current state matching OFF colour in Colors.tbl ,, we are not visually acitve, but safe is active
                    SoloStatusColourSv.NotifySubscriber();
                }
            }

            ((AudioDevice)MyDeviceManager).AudioInputProcessSoloPressed(ModuleID, ChannelSoloPressedSv.Data);
        }

        private void ChannelSoloReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.Talkback
                     || ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.Voicer)
            {
                return;
            }

            ((AudioDevice)MyDeviceManager).AudioInputProcessSoloReleased(ModuleID, ChannelSoloReleasedSv.Data);
        }
        

        private void ChannelSoloStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
        }

        public void UpdateSelectStatus(short SelectState, SelectModes Select_Mode)
        {
            ChannelSelectModeSv.Data = (byte)Select_Mode;

            if (Select_Mode == SelectModes.Multi_Select)    // Multiple select mode
            {
                SelectStatusColourSv.Data = (byte)((byte)(((AudioDevice)MyDeviceManager).InputMultSelectColour) << 4 | ((0)));
                SelectStatusColourSv.NotifySubscriber();
            }
            else
            {
                SelectStatusColourSv.Data = (byte)((byte)(((AudioDevice)MyDeviceManager).InputSelectColour) << 4 | ((0)));
                SelectStatusColourSv.NotifySubscriber();
            }

            // Copy and safe handling run only when select turns on. The colour is updated for
            // either state.
            if (SelectState == 1)
            {
                // While copy is active, a select pastes into this channel and returns, so safe
                // data is not applied.
                if (((AudioDevice)MyDeviceManager).CopyActive)
                {
                    ((AudioDevice)MyDeviceManager).PasteCopyFunction(Name, true);
                    return;
                }

                if (((AudioDevice)MyDeviceManager).SafeActive)
                {
                    UpdateSafeData(((AudioDevice)MyDeviceManager).SafeDataBlock.Data, false);
                }
            }
        }

        private void ChannelSelectPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            ((AudioDevice)MyDeviceManager).AudioInputProcessSelectPressAndHold(ModuleID, ChannelSelectPressAndHoldSv.Data);
        }

        private void ChannelSelectPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Channels in mode 6 ignore select presses.
            if (MainMixSection.ChannelMode == StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPanBalanced_Mon)
            {
                return;
            }

            ((AudioDevice)MyDeviceManager).AudioInputProcessSelectPressed(ModuleID, ChannelSelectPressedSv.Data);
        }

        private void ChannelSelectReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            ((AudioDevice)MyDeviceManager).AudioInputProcessSelectReleased(ModuleID, ChannelSelectReleasedSv.Data);
        }

        private void ChannelSelectStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// Right Pan Function  VM function 11470
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void PanRightFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // populate radiator response gain
            Mix_PanRightSV.NotifySubscriber();

            // populate Device APPL InputCtl.CMD.Ctl --'Handler' function 11490
            StateVars TempSV_1;
            // This channel's pan right value is written into the paired channel's stereodelayright
            // SV. The paired channel's handler then runs with this channel's SvID, or the SV is
            // notified when no handler is registered.
            PairedChannel.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.stereodelayright, out TempSV_1);
            ((StateVarsDegree)TempSV_1).Data = Mix_PanRightSV.Data;

            // use 'Handler' function 11490 to calculate the left and right gains from the SVs populated by the radiator response
            CommandHandler TempHandler;

            PairedChannel.SvFunctionMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.stereodelayright, out TempHandler);
            if (TempHandler != null)
            {
                TempHandler(SvID);
            }
            else
            {
                TempSV_1.NotifySubscriber();

            }

        }

        /// <summary>
        /// the right side trim gain indep, only when we are in Stereo + Pan mode
        /// ChannelModeSv.Data == (ushort)InputChannelModes.StereoPan_S
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void ProcessRightTrimGain(ushort SvID, bool FromAutoMationFlag = false)     // VM functin 11467 RackE OK
        {
            // Acts only in StereoPan_S mode. PreprocessSvIds turns the left trim id into the id
            // used for the right trim on the paired channel, and that SV gets this channel's right
            // trim value.
            if (ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPan_S)
            {
                //writes to the GUI Pan interface the info from the right channel gain SV
                TrimRightChannelSV.NotifySubscriber();

                StateVariablesIds.StateVariableIDs.InputChannelSvIds SrcSvId = StateVariablesIds.StateVariableIDs.InputChannelSvIds.trim_mic_gain;  //option opcode 55 is for trim (left channel) 
                StateVariablesIds.StateVariableIDs.InputChannelSvIds DstSvId = MicInputSection.PreprocessSvIds(SrcSvId);             //conditionally produces a modified Opcode (83) for the right channel trim

                StateVars TempSV;
                PairedChannel.SvMap.TryGetValue(DstSvId, out TempSV);

                ((StateVarsGain)TempSV).Data = TrimRightChannelSV.Data;

                CommandHandler TempHandler;
                PairedChannel.SvFunctionMap.TryGetValue(DstSvId, out TempHandler);

                if (TempHandler != null)
                {
                    // The handler gets this channel's SvID, not DstSvId.
                    TempHandler(SvID);
                }

                else
                {
                    TempSV.NotifySubscriber();
                }
            }
        }


        /// <summary>
        ///  the right side Mic analog pre-gain indep, only when we are in Stereo + Pan mode
        /// analog gain of the right channel in pan mode
        /// ChannelModeSv.Data == (ushort)InputChannelModes.StereoPan_S
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void ProcessRightMicGain(ushort SvID, bool FromAutoMationFlag = false)   // VM functin 11468 RackE without G1-G2 OK
        {
            // Same pattern as ProcessRightTrimGain, applied to the analog mic gain instead of the
            // trim.
            if (ChannelModeSv.Data == (ushort)StateVariablesIds.StateVariableIDs.InputChannelModes.StereoPan_S)
            {
                //writes to the GUI Pan interface the info from the right channel gain SV
                MicGainRightChannelSV.NotifySubscriber();

                StateVariablesIds.StateVariableIDs.InputChannelSvIds SrcSvId = StateVariablesIds.StateVariableIDs.InputChannelSvIds.mic_gain;  //option opcode 52 is for the analog pre gain SV (the left channel)
                StateVariablesIds.StateVariableIDs.InputChannelSvIds DstSvId = MicInputSection.PreprocessSvIds(SrcSvId);             //conditionally produces a modified Opcode (82) for the right channel analog sv

                StateVars TempSV;
                PairedChannel.SvMap.TryGetValue(DstSvId, out TempSV);

                ((StateVarsGain)TempSV).Data = MicGainRightChannelSV.Data;

                CommandHandler TempHandler;
                PairedChannel.SvFunctionMap.TryGetValue(DstSvId, out TempHandler);

                if (TempHandler != null)
                {
                    TempHandler(SvID);
                }

                else
                {
                    TempSV.NotifySubscriber();
                }
            }
        }

        private void StereoBalanceFunction(ushort SvID, bool FromAutoMationFlag = false)
        {

        }

        public override void OutputDefaultValuestoDSP()
        {            
            // Only the dynamics and EQ sections are pushed here.
            DynamicsSection.OutputDefaultValuestoDSP();
            EqSection.OutputDefaultValuestoDSP();
        }

        /// <summary>
        /// execute when StereoDelayLeft ( voiceover_col7  675 ) or StereoDelayRight (stereodelayright ( voiceover_col16/vca 607 ) are updated in HardwareCtl.cs (via call from VM 11442 handler) ....
        /// to set the VCA -> right pair -> gain .. via Gcommand into the DSP.
        /// </summary>
        private void VcaObjAssign(ushort SvID, bool FromAutoMationFlag = false)                  // function for opcode 0403 , called via fucntion in handler dsp_vca_set_mask_hdl //VM function 11467
        {
            StateVars TmpSV;
            // SvID must name a switch SV in SvMap. Its value both indexes VcaControllerNames and
            // is passed on as the VCA number.
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvID, out TmpSV);

            ushort TempVal = ((StateVarsSwitch)TmpSV).Data;

            ((VcaObj)((AudioDevice)MyDeviceManager).findObject(BaseObject.VcaControllerNames[TempVal])).SubscribeChannelToVca(TempVal);
        }


    }
}
