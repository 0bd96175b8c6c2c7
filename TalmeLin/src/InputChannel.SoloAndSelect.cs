/*
 * Handles an input channel's VCA-driven fader muting and per-bus VCA gain, delay-group values,
 * talkback and solo routing into its MonitorSection, select handling, stereo-link mirroring to a
 * paired channel and input status bits. Most methods read state variables, work out a value, write
 * it into SVs of the channel, its MonitorSection or the AudioDevice, then call NotifySubscriber so
 * listeners see the change. Solo, select and press-and-hold handlers forward to the AudioDevice
 * along with this channel's ModuleID. Some state links calls in order: UpdateSoloStatus stores the
 * solo mode that UpdatePFLTrim later checks. EnableTbtoMonitors and EnableTbtoPhones store the
 * flags that decide what Ext_TalkBackGain updates.
 */
namespace TalmeLin
{
    using System;
    using Galritra.Objects;
    using Galritra.Equipment;
    using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
    using static Galritra.Objects.StateVariablesIds;

    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// Sums the gains of every VCA assigned to this channel for one bus, clamps the total to
        /// the DSP range and hands it to the bus object chosen by GlobalBusVcaModeSv. The sum is in
        /// dB and starts from Zero_dBs, so two assigned VCAs at -6 and +3 give Zero_dBs - 3. Any
        /// assigned VCA that is switched off on this bus, or is at or below Min_dBs, forces the
        /// whole result to Min_dBs.
        /// </summary>
        public void DoBusVcaGainCal(ushort BusNumber)
        {
            float NewBusVcaGain;
            // Starting at Zero_dBs means a channel with no assigned VCAs passes Zero_dBs on, not
            // Min_dBs.
            float NewVCA_BusGAIN = DspDriver.Zero_dBs;
            bool MonoChannelMode = false;

            // BusNumber is the bus bus input var bus number
            //  check gui to see if slider moved != min is >min, == min is soloed and =VL is OFF
            if (ChannelFaderSv.Data <= DspDriver.Min_dBs)
                return;

            //work out gain first
            for (ushort VcaLoop = 0; VcaLoop < BaseObject.MaxVcas; VcaLoop++)
            {
                // Entries equal to 0xFF are skipped, so only assigned slots count; VcaLoop is the
                // VCA index used for both bus lookups below.
                if (VcaGroupAssArraySv.Data[VcaLoop] != 0xFF)
                {
                    //whats vca status on this bus
                    if (MyAudioDevice.GetBusVcaGroupOnDataArray(VcaLoop, BusNumber) == Switch_OFF)
                    {
                        // One switched-off VCA is enough to pull the bus to minimum, and the break
                        // stops later VCAs from adding gain back.
                        NewVCA_BusGAIN = DspDriver.Min_dBs;
                        break;
                    }
                    else
                    {
                        if (MyAudioDevice.GetBusVcaGroupGainDataArray(VcaLoop, BusNumber) <= DspDriver.Min_dBs)
                        {
                            // A VCA at or below the floor acts like an off VCA, so the floor value
                            // is never added into the running sum.
                            NewVCA_BusGAIN = DspDriver.Min_dBs;
                            break;
                        }
                        else
                        {
                            // Gains add in dB, the same as multiplying linear gains; the running
                            // total may pass Max_dBs here and is clamped only after the loop.
                            NewVCA_BusGAIN += MyAudioDevice.GetBusVcaGroupGainDataArray(VcaLoop, BusNumber);
                        }
                    }
                }
            }

            //check to see if we go beyond max or min
            NewBusVcaGain = NewVCA_BusGAIN;
            // Clamp: a sum of Max_dBs + 4 becomes Max_dBs, and a Min_dBs result from the loop
            // stays Min_dBs.
            if (NewBusVcaGain >= DspDriver.Max_dBs)
            {
                NewBusVcaGain = DspDriver.Max_dBs;
            }
            else if (NewBusVcaGain <= DspDriver.Min_dBs)
            {
                NewBusVcaGain = DspDriver.Min_dBs;
            }


            //work out caling
            if (ChannelMode == (byte)InputChannelModes.AudioInputGangL || ChannelMode == (byte)InputChannelModes.AudioInputGangR || (byte)InputChannelModes.AudioInputBroadCast == ChannelMode)
            {
                // Ganged left, ganged right and broadcast modes count as mono here; the flag only
                // matters on the mono-bus branch below.
                MonoChannelMode = true;
            }
            // Buses are handled in pairs, so buses 4 and 5 both give pair 2, and that pair's width
            // SV is OutputChannelPair1Type offset by 2.
            ushort BusPairNumber = (ushort)(BusNumber >> 1);
            // The parent's SV is cast to StateVarsSwitch and its Data is read as an
            // OutputChannelBusWidths value.
            OutputChannelBusWidths Bus_Width = (OutputChannelBusWidths)((StateVarsSwitch)base.Parent.getSV((ushort)(StateVariableIDs.AdcObjectServerSvIds.OutputChannelPair1Type + BusPairNumber))).Data;

            // A value of 0xFF skips every bus update, even though the gain has already been worked
            // out above.
            if (MyAudioDevice.GlobalBusVcaModeSv.Data != 0xFF)
            {
                // The mode value picks both the bus object and the side: value / 2 indexes
                // BusObjectArray and the low bit picks the path, so 6 goes to BusObjectArray[3] on
                // the even path and 7 goes to BusObjectArray[3] through Adjust_BVCA_Right.
                if (MyAudioDevice.GlobalBusVcaModeSv.Data %2 ==0)  //is even, VCA left is 0,2,4,6 etc ie even for gain left odd for monitor right
                {
                    if (Bus_Width == OutputChannelBusWidths.MonoChannel)
                    {
                        if (MonoChannelMode == false)
                        {
                            // The clamped NewBusVcaGain is passed on here and below, so the clamp
                            // above reaches the bus object.
                            BusObjectArray[MyAudioDevice.GlobalBusVcaModeSv.Data / 2].Adjust_Stereo_BVCA_Left(NewBusVcaGain);
                        }
                        else
                        {
                            // When neither stereo-pan mode matches, no bus object is adjusted on
                            // this path.
                            if (ChannelMode == (byte)InputChannelModes.StereoPanChannelOddPan)  //if channelis mono and so is bus.. but odd ch old operator.
                            {
                                BusObjectArray[MyAudioDevice.GlobalBusVcaModeSv.Data / 2].Adjust_Stereo_Balance_BVCA_Left(NewBusVcaGain);
                            }
                            else if (ChannelMode == (byte)InputChannelModes.StereoPanChannelEvenPan)
                            {
                                BusObjectArray[MyAudioDevice.GlobalBusVcaModeSv.Data / 2].Adjust_Stereo_Balance_BVCA_Right(NewBusVcaGain);
                            }
                        }
                    }
                    else
                    {
                        // Any bus width other than MonoChannel takes this plain left adjust,
                        // whatever the channel mode.
                        BusObjectArray[MyAudioDevice.GlobalBusVcaModeSv.Data / 2].Adjust_BVCA_Left(NewBusVcaGain);  //mono bus stereo chaneel
                    }
                }
                else
                {
                    // Odd mode values always take this call, regardless of bus width or channel
                    // mode.
                    BusObjectArray[MyAudioDevice.GlobalBusVcaModeSv.Data / 2].Adjust_BVCA_Right(NewBusVcaGain);  //odd
                }
            }
        }
        /// <summary>
        /// Writes 0xFF to the mic section's current delay group whatever number is passed;
        /// DeAssignDGTo255 below writes the same value.
        /// </summary>
        public void DeAssignDGTo(ushort DG_Number)
        {

            MicInputSection.Current_DelayGroup_Property = 0xFF;
  
        }
        public void DeAssignDGTo255(ushort DG_Number)
        {

            MicInputSection.Current_DelayGroup_Property = 0xFF;

        }
        /// <summary>
        /// Pushes a delay time and its group number into MicInputSection; a group of 0xFF leaves
        /// both properties unchanged.
        /// </summary>
        public void ProcessDG_Time(ushort DelaygroupNumber, float Time)
        {
            if (DelaygroupNumber != 0xFF)
            {
                //feed that delay time into the DSP driver via micinputsection assume driver will automatically update
                MicInputSection.Input_DelayGroupTimeValue_Property = Time;
                // The time is written first, then the group number is narrowed to a byte, so a
                // group of 256 would be stored as 0.
                MicInputSection.Current_DelayGroup_Property = (byte)DelaygroupNumber;
            }
            else
            {

            }
        }
        /// <summary>
        /// Works out the fader mute from the VCA on array, the mute group and VcaMuteSv, then
        /// refreshes the status colour and re-tests the open status.
        /// </summary>
        public void UpdateVCAData()
        {

            // This function controls whether or not a channel is on or off.
            // It is typically called when a vca is assigned and turned on or off etc
            // It is also called if channel is recalled off and then back on again.


            bool VcaOn = false;

            // Any entry not equal to Switch_OFF sets VcaOn; an array with every entry at
            // Switch_OFF leaves it false.
            for (ushort Vca_Loop = 0; Vca_Loop < BaseObject.MaxVcas; Vca_Loop++)
            {
                if (VcaGroupOnDataArray[Vca_Loop] != BaseObject.Switch_OFF)
                {
                    VcaOn = true;
                    break;
                }
            }

            // With hard mute active, or with the mute group not at Switch_OFF, the fader mute,
            // colour and notifications are all left unchanged.
            if (HardMuteActive == false)
            {

                if (MuteGrpSv.Data == BaseObject.Switch_OFF)
                {
                    if (VcaOn == false)
                    {
                        // With VcaOn false, the fader driver gets Switch_OFF and the colour goes
                        // gray.
                        FaderDriver.MuteValueChanged(BaseObject.Switch_OFF);
                        OnOffStatusColourSv.Data = (byte)BaseObject.StatusColours.BackgroungGray;
                    }
                    else
                    {
                        // The channel's own on switch reaches the fader driver only when VcaMuteSv
                        // is Switch_ON; otherwise Switch_OFF is passed.
                        if (VcaMuteSv.Data == BaseObject.Switch_ON)
                        {
                            FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                            OnOffStatusColourSv.Data = (byte)(BaseObject.StatusColours.BackgroundGreenSwitchOff);
                        }
                        else
                        {
                            FaderDriver.MuteValueChanged(BaseObject.Switch_OFF);
                            OnOffStatusColourSv.Data = (byte)(BaseObject.StatusColours.BackgroungGray);
                        }
                    }

                    // Both notifications and TestForChannelOpenStatus run after every branch
                    // above, so listeners see the final colour and on state.
                    OnOffStatusColourSv.NotifySubscriber();
                    ChannelOnSv.NotifySubscriber();
                    TestForChannelOpenStatus();
                }
            }
        }
        /// <summary>
        /// Stores one VCA's on value for one bus in the device-wide table, then recomputes that
        /// bus's VCA gain for this channel.
        /// </summary>
        public void ProcessBusVcaOn(ushort VcaNumber, ushort BusNumber, ushort Data)
        {

            bool EnableChannelOn = false;


            // VcaMuteSv is forced to Switch_ON here, and nothing in this method sets it back.
            VcaMuteSv.Data = BaseObject.Switch_ON;
            // The table lives on MyAudioDevice, so DoBusVcaGainCal reads this new value through
            // GetBusVcaGroupOnDataArray.
            MyAudioDevice.SetBusVcaGroupOnDataArray(VcaNumber, BusNumber, (byte)Data);

            for (ushort VcaLoop = 0; VcaLoop < BaseObject.MaxVcas; VcaLoop++)
            {
                if (VcaGroupAssArraySv.Data[VcaLoop] != 0xFF)
                {
                    //whats vca status on this bus
                    if (MyAudioDevice.GetBusVcaGroupOnDataArray(VcaLoop, BusNumber) == 0)
                    {
                        EnableChannelOn = true;
                        break;
                    }
                }
            }


            // DoBusVcaGainCal repeats this 0xFF test before it touches any bus object.
            if (MyAudioDevice.GlobalBusVcaModeSv.Data != 0xFF)
            {
                DoBusVcaGainCal(BusNumber);
            }
        }
        /// <summary>
        /// Stores one VCA's on value in this channel's array and works out VcaMuteSv again from the
        /// whole array. Unless SIP or hard mute is active, it then sets the fader mute, colour,
        /// IsChannelOn and pre-fader mutes.
        /// </summary>
        public void ProcessVcaOn(ushort VcaNumber, ushort Data)
        {
            bool VcaOn = false;

            // Because VcaMuteSv starts at Switch_ON, it stays on unless the scan finds an entry at
            // Switch_OFF; entries ON, ON, OFF clear it at the third slot.
            VcaMuteSv.Data = BaseObject.Switch_ON;
            // Data is narrowed to a byte, and VcaNumber must be a valid index into
            // VcaGroupOnDataArray.
            VcaGroupOnDataArray[VcaNumber] = (byte)Data;

            for (ushort Vca_Loop = 0; Vca_Loop < BaseObject.MaxVcas; Vca_Loop++)
            {
                if (VcaGroupOnDataArray[Vca_Loop] == BaseObject.Switch_OFF)
                {
                    VcaOn = true;
                    VcaMuteSv.Data = BaseObject.Switch_OFF;
                    break;
                }
            }
            // The array and VcaMuteSv are updated even while SIP or hard mute is active; only the
            // outputs below are held back.
            if (SIPActive == false && HardMuteActive == false)
            {
                // Here VcaOn is true when some entry was Switch_OFF, and that case mutes the fader
                // and marks the channel off.
                if (VcaOn)
                {
                    FaderDriver.MuteValueChanged(BaseObject.Switch_OFF);
                    OnOffStatusColourSv.Data = (byte)BaseObject.StatusColours.BackgroungGray;
                    IsChannelOn = false;
                }
                else
                {
                    // The channel's own on switch reaches the fader only when VcaMuteSv is on and
                    // the mute group is off; any other mix mutes the fader.
                    if (VcaMuteSv.Data == BaseObject.Switch_ON && MuteGrpSv.Data == BaseObject.Switch_OFF)  //mutegroup off but vca on
                    {
                        FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                        OnOffStatusColourSv.Data = (byte)BaseObject.StatusColours.BackgroundGreenSwitchOff;
                        if (ChannelOnSv.Data == BaseObject.Switch_ON)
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
                        FaderDriver.MuteValueChanged(BaseObject.Switch_OFF);
                        OnOffStatusColourSv.Data = (byte)BaseObject.StatusColours.BackgroungGray;
                        IsChannelOn = false;
                    }
                }


                // processPreFaderMutes gets 1 or 0 from IsChannelOn, so it follows the same on/off
                // result as the fader.
                if (IsChannelOn == true)
                {
                    processPreFaderMutes(1);
                }
                else
                {
                    processPreFaderMutes(0);
                }

                // As in UpdateVCAData, listeners are notified and the open status is re-tested
                // only after the final state is set.
                OnOffStatusColourSv.NotifySubscriber();
                ChannelOnSv.NotifySubscriber();
                TestForChannelOpenStatus();

            }
        }
        /// <summary>
        /// Stores a new talkback gain and copies it into each monitor or phones route gain group
        /// whose enable flag was last set on. Those flags come from EnableTbtoMonitors and
        /// EnableTbtoPhones, so if neither enabled talkback, only the stored gain changes.
        /// </summary>
        public void Ext_TalkBackGain(float gain)
        {
            ExternalTalkBackGain = gain;
            if (EnableTBtoMonStatus == true)
            {
                MonitorSection.MonitorRoute_L_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.MonitorRoute_R_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.MonitorRoute_W_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.RouteToLeft(BaseObject.Switch_OFF, false);
                MonitorSection.RouteToRight(BaseObject.Switch_OFF, false);
                MonitorSection.RouteToWedge(BaseObject.Switch_OFF, false);
            }
            if (EnableTBtoPhoneStatus == true)
            {
                MonitorSection.PhonesRoute_L_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.PhonesRoute_R_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.RouteToLeftPhones(BaseObject.Switch_OFF, false);
                MonitorSection.RouteToRightPhones(BaseObject.Switch_OFF, false);
            }
        }

        /// <summary>
        /// Turns talkback into the monitor left, right and wedge routes on or off, selects AFL or
        /// PFL, and records the enable flag that Ext_TalkBackGain later checks.
        /// </summary>
        public void EnableTbtoMonitors(float Gain, bool EnableTBtoMon, bool AFLMode)
        {
            // The gain is stored even when disabling, but on disable the route gains themselves
            // are left as they were.
            ExternalTalkBackGain = Gain;

            if (EnableTBtoMon == true)
            {
                MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_ON;
                MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_ON;
                MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_ON;

                // SetAFL or SetPFL runs before the route gains are written.
                if (AFLMode == true)
                {
                    MonitorSection.SetAFL();
                }
                else
                {
                    MonitorSection.SetPFL();
                }
                MonitorSection.MonitorRoute_L_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.MonitorRoute_R_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.MonitorRoute_W_GainSV.Data = ExternalTalkBackGain;
            }
            else
            {
                // Disabling turns the three route switches off but keeps the last route gains.
                MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_OFF;
                MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_OFF;
                MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_OFF;
            }

            // Set bool to reflect to reflect if used when  coning and you dont know SolMode setting
            EnableTBtoMonStatus = EnableTBtoMon;
            MonitorSection.RouteToLeft(BaseObject.Switch_OFF, false);
            MonitorSection.RouteToRight(BaseObject.Switch_OFF, false);
            MonitorSection.RouteToWedge(BaseObject.Switch_OFF, false);
        }
        /// <summary>
        /// Phones counterpart of EnableTbtoMonitors for the left and right phones routes only; it
        /// also calls SetAFL or SetPFL on the same MonitorSection.
        /// </summary>
        public void EnableTbtoPhones(float Gain, bool EnableTBtoPhone, bool AFLMode)
        {
            ExternalTalkBackGain = Gain;
            if (EnableTBtoPhone == true)
            {
                MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_ON;
                MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_ON;
              

                if (AFLMode == true)
                {
                    MonitorSection.SetAFL();
                }
                else
                {
                    MonitorSection.SetPFL();
                }
                MonitorSection.PhonesRoute_L_GainSV.Data = ExternalTalkBackGain;
                MonitorSection.PhonesRoute_R_GainSV.Data = ExternalTalkBackGain;

              
            }
            else
            {
                MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_OFF;
                MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_OFF;
            }
            // Ext_TalkBackGain reads this flag to decide whether the phones gains follow later
            // gain changes.
            EnableTBtoPhoneStatus = EnableTBtoPhone;
    
            MonitorSection.RouteToLeftPhones(BaseObject.Switch_OFF, false);
            MonitorSection.RouteToRightPhones(BaseObject.Switch_OFF, false);
        }
        /// <summary>
        /// Applies a solo state and mode to the channel. It stores the mode, sets the solo colour
        /// on enable, switches the five monitor and phones routes on or off, and runs AFL, PFL or
        /// SIP handling.
        /// </summary>
        public void UpdateSoloStatus(short SoloState, BaseObject.SoloModes Solo_Mode)
        {

            // An undefined mode is treated as AFL before it is stored, so ChannelSoloModeSv never
            // holds SoloUndefined after this call.
            if (Solo_Mode == BaseObject.SoloModes.SoloUndefined)
            {
                Solo_Mode = BaseObject.SoloModes.SoloAFL;
            }


            // UpdatePFLTrim reads this stored mode, and it must be SoloPFL for later trim changes
            // to reach the route gains.
            ChannelSoloModeSv.Data = (byte)Solo_Mode;

            if (Solo_Mode == BaseObject.SoloModes.SoloAFL)
            {

                if (SoloState == (short)BaseObject.SoloState.SoloEnable)
                {
                    // The colour byte puts the device's AFL solo colour in the upper four bits and
                    // SoloNone's value in the lower four; a colour of 2 gives 0x20 combined with
                    // SoloNone, and any colour bits shifted past bit 7 are lost in the byte cast.
                    SoloStatusColourSv.Data = (byte)(((ushort)((AudioDevice)base.MyDeviceManager).InputOnAFLSoloColour << 4) | (ushort)BaseObject.SoloModes.SoloNone);
                    SoloStatusColourSv.NotifySubscriber();

                    MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_ON;
                    MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_ON;
                    MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_ON;
                    MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_ON;
                    MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_ON;

                    MonitorSection.SetAFL();

                    // Stereo-pan channels also pass the mix balance; other modes pass only the pan
                    // state, solo mode and solo state.
                    if (ChannelModeSv.Data == (byte)InputChannelModes.StereoPanChannelOddPan || ChannelModeSv.Data == (byte)InputChannelModes.StereoPanChannelEvenPan)
                    {
                        MonitorSection.StereoPanState(MainMixSection.Pan_State.Data, (byte)Solo_Mode, (byte)SoloState, MainMixSection.Mix_BalanceSv.Data);
                    }
                    else
                    {
                        MonitorSection.PanState(MainMixSection.Pan_State.Data, (byte)Solo_Mode, (byte)SoloState);
                    }

                }
                else
                {
                    // Disabling AFL clears all five route switches and calls each route with 0;
                    // the solo colour is left as it was.
                    MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_OFF;

                    MonitorSection.RouteToLeft(0, false);
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);
                    MonitorSection.RouteToRightPhones(0, false);
                }
            }
            else if (Solo_Mode == BaseObject.SoloModes.SoloPFL)
            {

                if (SoloState == (short)BaseObject.SoloState.SoloEnable)
                {
                    // Same packing as the AFL colour, using the device's PFL solo colour.
                    SoloStatusColourSv.Data = (byte)(((ushort)((AudioDevice)base.MyDeviceManager).InputOnPFLSoloColour << 4) | (ushort)BaseObject.SoloModes.SoloNone);
                    SoloStatusColourSv.NotifySubscriber();


                    StateVars SvTemp;
                    MonitorCtl TempMon;

                    ((AudioDevice)base.MyDeviceManager).ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out BaseObject temp);
                    // If the controller name is not in ObjectNameMap, temp is null, the cast gives
                    // null and TempMon.SvMap throws NullReferenceException.
                    TempMon = (MonitorCtl)temp;

                    TempMon.SvMap.TryGetValue(Galritra.Objects.StateVariablesIds.StateVariableIDs.MonitorControlIDs.TrimSlider, out SvTemp);
                    // The cast throws InvalidCastException if the trim slider SV is not a
                    // StateVarsGain.
                    StateVarsGain tempSVGain = (StateVarsGain)SvTemp;


                    MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_ON;
                    MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_ON;
                    MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_ON;
                    MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_ON;
                    MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_ON;

                    // SetPFL runs before the trim gains are written into the routes.
                    MonitorSection.SetPFL();

                    // The trim gain is mapped by channel mode: even-pan sets the right monitor and
                    // phones gains to Min_dBs, odd-pan sets the left ones to Min_dBs, and the
                    // wedge always gets the trim. UpdatePFLTrim repeats this same mapping, so the
                    // two must be changed together.
                    switch ((InputChannelModes)ChannelModeSv.Data)
                    {
                        case InputChannelModes.StereoPanChannelEvenPan:
                            MonitorSection.MonitorRoute_L_GainSV.Data = tempSVGain.Data;
                            MonitorSection.MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                            MonitorSection.MonitorRoute_W_GainSV.Data = tempSVGain.Data;
                            MonitorSection.PhonesRoute_L_GainSV.Data = tempSVGain.Data;
                            MonitorSection.PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                            break;

                        case InputChannelModes.StereoPanChannelOddPan:

                            MonitorSection.MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                            MonitorSection.MonitorRoute_R_GainSV.Data = tempSVGain.Data;
                            MonitorSection.MonitorRoute_W_GainSV.Data = tempSVGain.Data;
                            MonitorSection.PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                            MonitorSection.PhonesRoute_R_GainSV.Data = tempSVGain.Data;
                            break;

                        default:
                            MonitorSection.MonitorRoute_L_GainSV.Data = tempSVGain.Data;
                            MonitorSection.MonitorRoute_R_GainSV.Data = tempSVGain.Data;
                            MonitorSection.MonitorRoute_W_GainSV.Data = tempSVGain.Data;
                            MonitorSection.PhonesRoute_L_GainSV.Data = tempSVGain.Data;
                            MonitorSection.PhonesRoute_R_GainSV.Data = tempSVGain.Data;
                            break;

                    }



                    // The route calls come after all five gains are set.
                    MonitorSection.RouteToLeft(0, false);
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);
                    MonitorSection.RouteToRightPhones(0, false);
                }
                else
                {
                    // Disabling PFL mirrors disabling AFL: every switch goes off, each route is
                    // called with 0 and the colour is left unchanged.
                    MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_OFF;

                    MonitorSection.RouteToLeft(0, false);
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);
                    MonitorSection.RouteToRightPhones(0, false);

                }
            }
            else if (Solo_Mode == BaseObject.SoloModes.SoloSIP)
            {
                // SIP sets the AFL solo colour on both enable and disable.
                SoloStatusColourSv.Data = (byte)(((ushort)((AudioDevice)base.MyDeviceManager).InputOnAFLSoloColour << 4) | (ushort)BaseObject.SoloModes.SoloNone);
                SoloStatusColourSv.NotifySubscriber();
                if (SoloState == (short)BaseObject.SoloState.SoloEnable)
                {
                    // ProcessSIP runs before the routes switch on, and SetAFL is used for the
                    // monitor section.
                    ProcessSIP(BaseObject.Switch_ON);              
                    MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_ON;
                    MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_ON;
                    MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_ON;
                    MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_ON;
                    MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_ON;
                    MonitorSection.SetAFL();

                }
                else
                {
                    // Disabling SIP replaces the SoloSIP stored above with SoloNone, so
                    // UpdatePFLTrim and any other reader see no solo mode.
                    ChannelSoloModeSv.Data = (byte)BaseObject.SoloModes.SoloNone;
                    ProcessSIP(BaseObject.Switch_OFF);
                    MonitorSection.MonitorRoute_LSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.MonitorRoute_RSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.MonitorRoute_WSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.PhonesRoute_LSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.PhonesRoute_RSV.Data = BaseObject.Switch_OFF;
                    MonitorSection.RouteToLeft(0, false);
                    MonitorSection.RouteToRight(0, false);
                    MonitorSection.RouteToWedge(0, false);
                    MonitorSection.RouteToLeftPhones(0, false);
                    MonitorSection.RouteToRightPhones(0, false);
                }
            }

        }


        /// <summary>
        /// Re-applies the monitor trim slider to the route gains, but only while the stored solo
        /// mode is PFL. It uses the same channel-mode mapping as the PFL branch of
        /// UpdateSoloStatus, and it needs the monitor controller registered, as that branch does.
        /// </summary>
        public void UpdatePFLTrim()
        {

            if (ChannelSoloModeSv.Data == (byte)BaseObject.SoloModes.SoloPFL)
            {
                StateVars SvTemp;
                MonitorCtl TempMon;
                ((AudioDevice)base.MyDeviceManager).ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out BaseObject temp);
                TempMon = (MonitorCtl)temp;
                TempMon.SvMap.TryGetValue(Galritra.Objects.StateVariablesIds.StateVariableIDs.MonitorControlIDs.TrimSlider, out SvTemp);
                StateVarsGain tempSVGain = (StateVarsGain)SvTemp;


                // Even-pan sets the right-side gains to Min_dBs, odd-pan sets the left-side gains
                // to Min_dBs, and other modes send the trim to all five routes.
                switch ((InputChannelModes)ChannelModeSv.Data)
                {
                    case InputChannelModes.StereoPanChannelEvenPan:
                        MonitorSection.MonitorRoute_L_GainSV.Data = tempSVGain.Data;
                        MonitorSection.MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorSection.MonitorRoute_W_GainSV.Data = tempSVGain.Data;
                        MonitorSection.PhonesRoute_L_GainSV.Data = tempSVGain.Data;
                        MonitorSection.PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        break;

                    case InputChannelModes.StereoPanChannelOddPan:

                        MonitorSection.MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorSection.MonitorRoute_R_GainSV.Data = tempSVGain.Data;
                        MonitorSection.MonitorRoute_W_GainSV.Data = tempSVGain.Data;
                        MonitorSection.PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorSection.PhonesRoute_R_GainSV.Data = tempSVGain.Data;
                        break;

                    default:
                        MonitorSection.MonitorRoute_L_GainSV.Data = tempSVGain.Data;
                        MonitorSection.MonitorRoute_R_GainSV.Data = tempSVGain.Data;
                        MonitorSection.MonitorRoute_W_GainSV.Data = tempSVGain.Data;
                        MonitorSection.PhonesRoute_L_GainSV.Data = tempSVGain.Data;
                        MonitorSection.PhonesRoute_R_GainSV.Data = tempSVGain.Data;
                        break;

                }



                // As in UpdateSoloStatus, the route calls follow the gain writes; in any other
                // solo mode nothing here runs.
                MonitorSection.RouteToLeft(0, false);
                MonitorSection.RouteToRight(0, false);
                MonitorSection.RouteToWedge(0, false);
                MonitorSection.RouteToLeftPhones(0, false);
                MonitorSection.RouteToRightPhones(0, false);
            }
            // else do not update



        }
        /// <summary>
        /// Talkback channel modes only write a console line; every other mode forwards the
        /// press-and-hold value, with this channel's ModuleID, to the AudioDevice.
        /// </summary>
        private void ChannelSoloPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectEvenChannel || ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectOddChannel)
            {
                // Should never happen if Output objects are implented fully and are the ones stopping this.
                Console.WriteLine("This is a talkback channel");
            }
            else
                ((AudioDevice)base.MyDeviceManager).AudioInputProcessSoloPressAndHold(base.ModuleID, ChannelSoloPressAndHoldSv.Data);
        }

        /// <summary>
        /// When the EnableChannelSolo switch is on, toggles SoloSafeSv, then forwards the press to
        /// the AudioDevice whether or not it toggled. Talkback channel modes do nothing at all.
        /// </summary>
        private void ChannelSoloPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectEvenChannel || ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectOddChannel)
            {

            }
            else
            {
                // This SV is read from the AudioDevice's SVs, not from this channel's SvMap.
                StateVars temp = ((AudioDevice)MyDeviceManager).getSV((ushort)InputChannelSvIds.EnableChannelSolo);

                if (((StateVarsSwitch)temp).Data == BaseObject.Switch_ON)
                {
                    if (this.SoloSafeSv.Data == BaseObject.Switch_OFF)
                    {
                        SoloSafeSv.Data = BaseObject.Switch_ON;
                    }
                    else
                    {
                        // Turning solo safe off also resets the solo colour to BackgroundCC and
                        // notifies; turning it on leaves the colour as it was.
                        SoloSafeSv.Data = BaseObject.Switch_OFF;
                        SoloStatusColourSv.Data = (byte)BaseObject.StatusColours.BackgroundCC;
                        SoloStatusColourSv.NotifySubscriber();
                    }


                }
                ((AudioDevice)base.MyDeviceManager).AudioInputProcessSoloPressed(base.ModuleID, ChannelSoloPressedSv.Data);
            }
        }
        /// <summary>
        /// Talkback channel modes do nothing; every other mode forwards the release value and
        /// ModuleID to the AudioDevice.
        /// </summary>
        private void ChannelSoloReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectEvenChannel || ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectOddChannel)
            {

            }
            else
                ((AudioDevice)base.MyDeviceManager).AudioInputProcessSoloReleased(base.ModuleID, ChannelSoloReleasedSv.Data);
        }
        /// <summary>
        /// Checks the talkback modes but takes no action in either case.
        /// </summary>
        private void ChannelSoloStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectEvenChannel || ChannelModeSv.Data == (byte)InputChannelModes.TalkBackObjectOddChannel)
            {

            }
        }
        /// <summary>
        /// Stores the select mode and sets the select colour. When SelectState is Switch_ON, it
        /// also runs a pending copy paste or safe update for this channel.
        /// </summary>
        public void UpdateSelectStatus(short SelectState, BaseObject.SelectModes Select_Mode)
        {

            ChannelSelectModeSv.Data = (byte)Select_Mode;  //to be stored in last device recall datablock

            if (Select_Mode == BaseObject.SelectModes.SelectShift)
            {
                // Shift selection uses the multi-select colour and any other mode uses the normal
                // select colour, each packed with SelectNone in the low four bits.
                SelectStatusColourSv.Data = (byte)(((ushort)((AudioDevice)base.MyDeviceManager).InputMultSelectColour << 4) | (ushort)BaseObject.SelectModes.SelectNone);
                SelectStatusColourSv.NotifySubscriber();
            }
            else
            {
                SelectStatusColourSv.Data = (byte)(((ushort)((AudioDevice)base.MyDeviceManager).InputSelectColour << 4) | (ushort)BaseObject.SelectModes.SelectNone);
                SelectStatusColourSv.NotifySubscriber();
            }
            //test for copy
            if (SelectState == BaseObject.Switch_ON)
            {
                // Copy takes priority: when both CopyActive and SafeActive are true, only
                // PasteCopyFunction runs, using this channel's Name.
                if (((AudioDevice)this.MyDeviceManager).CopyActive == true)
                {
                    ((AudioDevice)this.MyDeviceManager).PasteCopyFunction(Name, true);
                }
                else if (((AudioDevice)this.MyDeviceManager).SafeActive == true)
                {
                    // The safe data comes from the device's SafeDataBlock and is applied with the
                    // negated UpdateViewer flag.
                    UpdateSafeData(((AudioDevice)this.MyDeviceManager).SafeDataBlock.Data, !BaseObject.UpdateViewer);
                }
            }
        }
        /// <summary>
        /// Forwards the press-and-hold value and this channel's ModuleID to the AudioDevice without
        /// any mode check.
        /// </summary>
        private void ChannelSelectPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            ((AudioDevice)base.MyDeviceManager).AudioInputProcessSelectPressAndHold(base.ModuleID, ChannelSelectPressAndHoldSv.Data);
        }
        /// <summary>
        /// Presses on a channel whose MainMixSection mode is odd-pan are not forwarded to the
        /// AudioDevice; all other modes forward them.
        /// </summary>
        private void ChannelSelectPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {

            if (MainMixSection.ChannelMode == InputChannelModes.StereoPanChannelOddPan)
            {
                return;
            }


            ((AudioDevice)base.MyDeviceManager).AudioInputProcessSelectPressed(base.ModuleID, ChannelSelectPressedSv.Data);
        }
        private void ChannelSelectReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            ((AudioDevice)base.MyDeviceManager).AudioInputProcessSelectReleased(base.ModuleID, ChannelSelectReleasedSv.Data);
        }
        private void ChannelSelectStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {

        }
        /// <summary>
        /// Mirrors this channel's right pan value onto the paired channel's StereoPanRight SV. It
        /// then runs the paired channel's handler for that SV if one is registered, or just
        /// notifies that SV's subscribers.
        /// </summary>
        private void PanRightFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            Mix_PanRightSV.NotifySubscriber();

            // If PairedChannel has no StereoPanRight entry, st is null and setting Data on the
            // next line throws NullReferenceException.
            PairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds.StereoPanRight), out StateVars st);
            ((StateVarsDegree)st).Data = Mix_PanRightSV.Data;
            PairedChannel.SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.StereoPanRight, out CommandHandler command);
            if (command != null)
            {
                // The handler receives this channel's SvID, not the id of the paired SV.
                command(SvID);
            }
            else
            {
                ((StateVars)st).NotifySubscriber();
            }
        }
        /// <summary>
        /// Only in stereo-link mode: notifies this channel's right trim SV, then copies its value
        /// to the paired channel's trim SV and runs that SV's handler or notifies it.
        /// </summary>
        private void ProcessRightTrimGain(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (byte)InputChannelModes.AudioInputStereoLink)
            {
                TrimRightChannelSV.NotifySubscriber();
                InputChannelSvIds SP = InputChannelSvIds.TrimChannel;
                // The id returned by PreprocessSvIds keys both the SvMap and the SvFunctionMap
                // lookups on the paired channel.
                InputChannelSvIds PSP = MicInputSection.PreprocessSvIds(SP);
                PairedChannel.SvMap.TryGetValue(PSP, out StateVars st);
                ((StateVarsGain)st).Data = TrimRightChannelSV.Data;
                PairedChannel.SvFunctionMap.TryGetValue(PSP, out CommandHandler command);
                if (command != null)
                {
                    command(SvID);
                }
                else
                {
                    ((StateVars)st).NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Mic gain counterpart of ProcessRightTrimGain, with the same stereo-link guard, id
        /// mapping and handler-or-notify step.
        /// </summary>
        private void ProcessRightMicGain(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelModeSv.Data == (byte)InputChannelModes.AudioInputStereoLink)
            {
                MicGainRightChannelSV.NotifySubscriber();

                InputChannelSvIds SP = InputChannelSvIds.MicGainLevel;
                InputChannelSvIds PSP = MicInputSection.PreprocessSvIds(SP);
                PairedChannel.SvMap.TryGetValue(PSP, out StateVars st);
                ((StateVarsGain)st).Data = MicGainRightChannelSV.Data;
                PairedChannel.SvFunctionMap.TryGetValue(PSP, out CommandHandler command);
                if (command != null)
                {
                    command(SvID);
                }
                else
                {
                    ((StateVars)st).NotifySubscriber();

                }
            }

        }
        private void StereoBalanceFunction(ushort SvID, bool FromAutoMationFlag = false)
        {


        }

        /// <summary>
        /// Sends defaults to the DSP for the dynamics section first and then for the EQ section; no
        /// other section is sent here.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {

            DynamicsSection.OutputDefaultValuestoDSP();
            EqSection.OutputDefaultValuestoDSP();


        }

        /// <summary>
        /// The switch value indexes VcaControllerNames to find the VCA object, and this channel's
        /// number is passed to SubscribeChannelToVca.
        /// </summary>
        private void VcaObjAssign(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The SV that fired is read back by SvID and cast to StateVarsSwitch, so this handler
            // suits only switch SVs in this channel's map.
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out StateVars staticuserav);
            byte temp = ((StateVarsSwitch)staticuserav).Data;

            // A switch value past the end of VcaControllerNames throws IndexOutOfRangeException,
            // and a found object that is not a VcaObj throws InvalidCastException on the next
            // line.
            BaseObject VCAobjDEVICE = ((AudioDevice)MyDeviceManager).findObject(BaseObject.VcaControllerNames[temp]);
            VcaObj localvca = (VcaObj)VCAobjDEVICE;

            localvca.SubscribeChannelToVca((ushort)ModuleID);
        }
        /// <summary>
        /// Updates bit flags in InputStatusSv for the de-clip, HPF and band 1 switches by reading
        /// the value, changing one group of bits, writing it back and notifying. For HPF and band
        /// 1, at most one of the test, fx and waves flags stays set, and Data of 0 clears all
        /// three.
        /// </summary>
        public void UpdatesInputStaustFlags(byte Data, InputChannelSvIds SvID, bool FxFlag = false, bool WavesFxFlag = false)
        {
            uint TempData = InputStatusSv.Data;

            switch (SvID)
            {
                // De-clip maps to the Eqorder flag: Data 0 clears it and any other value sets it.
                case InputChannelSvIds.DeClipSwitch:

                    if (Data == 0)
                    {
                        TempData &= ~(uint)InputStatusFlags.Eqorder;
                    }
                    else
                    {
                        TempData |= (uint)InputStatusFlags.Eqorder;
                    }

                    break;

                case InputChannelSvIds.HpfSwitch:

                    if (Data == 0)
                    {
                        TempData &= ~(uint)InputStatusFlags.EqHpftest;
                        TempData &= (uint)~InputStatusFlags.EqHpftfx;
                        TempData &= (uint)~InputStatusFlags.EqHpftwaves;
                    }
                    else
                    {
                        // If FxFlag and WavesFxFlag are both true, the waves block runs last and
                        // wins, leaving only EqHpftwaves set.
                        if (FxFlag || WavesFxFlag)
                        {
                            if (FxFlag)
                            {
                                TempData &= ~(uint)InputStatusFlags.EqHpftest;
                                TempData &= (uint)~InputStatusFlags.EqHpftwaves;
                                TempData |= (uint)InputStatusFlags.EqHpftfx;
                            }
                            if (WavesFxFlag)
                            {
                                TempData &= ~(uint)InputStatusFlags.EqHpftest;
                                TempData &= (uint)~InputStatusFlags.EqHpftfx;
                                TempData |= (uint)InputStatusFlags.EqHpftwaves;
                            }
                        }
                        else
                        {
                            // With neither fx flag set, only EqHpftest is set among the three HPF
                            // flags.
                            TempData |= (uint)InputStatusFlags.EqHpftest;
                            TempData &= (uint)~InputStatusFlags.EqHpftfx;
                            TempData &= (uint)~InputStatusFlags.EqHpftwaves;
                        }

                    }
                    break;

                case InputChannelSvIds.Band1Switch:

                    if (Data == 0)
                    {
                        TempData &= ~(uint)InputStatusFlags.EqBand1est;
                        TempData &= (uint)~InputStatusFlags.EqB1Fx;
                        TempData &= (uint)~InputStatusFlags.EqB1waves;
                    }
                    else
                    {
                        // Same rule as for HPF: with both flags true, the waves block runs last
                        // and only EqB1waves stays set.
                        if (WavesFxFlag || FxFlag)
                        {
                            if (FxFlag)
                            {
                                TempData &= ~(uint)InputStatusFlags.EqBand1est;
                                TempData |= (uint)InputStatusFlags.EqB1Fx;
                                TempData &= (uint)~InputStatusFlags.EqB1waves;
                            }
                            if (WavesFxFlag)
                            {
                                TempData &= ~(uint)InputStatusFlags.EqBand1est;
                                TempData |= (uint)InputStatusFlags.EqB1waves;
                                TempData &= (uint)~InputStatusFlags.EqB1Fx;
                            }

                        }
                        else
                        {
                            // With neither fx flag set, only EqBand1est is set among the three
                            // band 1 flags.
                            TempData &= (uint)~InputStatusFlags.EqB1waves;
                            TempData &= (uint)~InputStatusFlags.EqB1Fx;
                            TempData |= (uint)InputStatusFlags.EqBand1est;
                        }

                    }
                    break;

            }
            // Any other SvID leaves the bits unchanged but still writes and notifies. The ushort
            // cast keeps only the low 16 bits, so a flag above bit 15 is cleared; 0x00010003, for
            // example, is stored as 0x0003.
            InputStatusSv.Data = (uint)(ushort)TempData;
            InputStatusSv.NotifySubscriber();
        }
    }

}
