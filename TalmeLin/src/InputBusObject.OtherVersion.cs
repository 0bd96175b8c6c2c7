/*
 * Connects one bus of an audio input channel to a BusDspDriver. Twelve state variables are
 * registered under IDs offset by the bus number, and handler methods are bound to the same IDs.
 * addSvToMap must run before any handler, because it stores the SvMap that every handler reads and
 * gives BusDriver its DSP parameter IDs; addBusSvToFunctionMap then binds the handlers. Each
 * handler finds its variables by arithmetic on the incoming ID. It reads the bus width and
 * pre/post mode from the parent's Parent or MyDeviceManager and the channel's InputSelect, then
 * picks a mono, stereo, left-input or right-input path. The on-switch handlers turn the source
 * switch and channel on state into a BusPrefaderMuteStatus, and the Adjust methods resend levels
 * when a VCA offset changes.
 */
using System;
using System.Collections.Generic;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using StateVariableIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs;


namespace TalmeLin
{
    /// <summary>
    /// Most handlers take an SvID and look up variables through SvMap, not through the private
    /// fields. Only the property getters and the Adjust methods read the fields directly. So those
    /// follow this object's own variables, while the handlers follow whatever SvMap holds for the
    /// IDs they derive.
    /// </summary>
    public class InputBusObject
    {
        /// <summary>
        /// Result of combining the bus source switch with the channel on state in the on-switch
        /// handlers. NoAction means the source is not PRE_MUTE, UnMuteSend means it is PRE_MUTE
        /// with the channel on, and MuteSend means PRE_MUTE with the channel off. The helper
        /// methods treat NoAction and UnMuteSend alike; only MuteSend changes what they send.
        /// </summary>
        private enum BusPrefaderMuteStatus
        {
            NoAction,
            /// <summary>
            /// The only value that makes the helpers turn the affected sends off whatever the on
            /// switch holds.
            /// </summary>
            MuteSend,
            UnMuteSend
        };

        /// <summary>
        /// When true, BusPanValue drops incoming pan changes instead of forwarding them to
        /// ProcessBusPanValue. BusTogglePanToGroups sets it only on its PTG-on path for a channel
        /// that is neither left nor right input, on a Post_Fade or Stereo bus. The PTG_Property
        /// setter clears it, and so does every other BusTogglePanToGroups pass that gets past the
        /// left-on check.
        /// </summary>
        private bool PanToAux;

        /// <summary>
        /// Gets its bus number, the parent's module ID and four DSP parameter IDs in addSvToMap.
        /// The handlers send levels, on states, sources, VCA states and pans through it.
        /// </summary>
        public BusDspDriver BusDriver;

        /// <summary>
        /// Holds the dictionary passed to addSvToMap and shares it by reference. It is null until
        /// that call, so a handler that runs first throws on its first lookup. Handlers look up IDs
        /// next to their own in it, so it must also hold every variable their offsets reach.
        /// BusToggleLeftVca also looks up InputPan1 in it.
        /// </summary>
        public Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> SvMap;

        /// <summary>
        /// Reads this object's own left gain variable, not the SvMap entry; Adjust_BVCA_Left and
        /// the stereo Adjust methods resend this value.
        /// </summary>
        public float LeftBusGain
        {
            get
            {
                return Bus_leftGainSV.Data;
            }
        }

        /// <summary>
        /// The Adjust methods gate their resends on this field-backed switch value.
        /// </summary>
        public byte Bus_LeftOnSw
        {
            get
            {
                return Bus_leftOnSwSV.Data;
            }
        }

        /// <summary>
        /// Only BusToggleLeftSource fills these, from two consecutive BUS1_PRE_POST entries
        /// starting at BusNumberProperty. Until then they hold the enum's default value.
        /// </summary>
        public StateVariableIDs.OutputChannelBusModes LeftBusModeProperty { get; set; }
        public StateVariableIDs.OutputChannelBusModes RightBusModeProperty { get; set; }
        /// <summary>
        /// Starts as MONO_BUS and only BusToggleLeftSource refreshes it. BusPressandHoldRight
        /// branches on this cached value instead of reading the bus width, so it follows the width
        /// seen at the last left source change.
        /// </summary>
        public StateVariableIDs.OutputChannelBusWidths BusWidthProperty { get; set; }
        /// <summary>
        /// Starts at 255. BusToggleLeftSource sets it to (SvID - 165) / 5, so it reflects the last
        /// left source change, not the number given to addSvToMap.
        /// </summary>
        public ushort BusNumberProperty { get; set; }

        /// <summary>
        /// Both start as POST_MUTE; BusToggleLeftSource overwrites the left one with the new value
        /// of the source switch.
        /// </summary>
        public BaseObject.BusSource LeftBusSourceProperty { get; set; }
        public BaseObject.BusSource RightBusSourceProperty { get; set; }

        /// <summary>
        /// Reads and writes this object's own PTG switch variable, which addSvToMap registers under
        /// BUSn_XX_PAN plus the bus offset.
        /// </summary>
        public byte PTG_Property
        {
            get
            {
                return Bus_leftPTGSV.Data;
            }
            set
            {
                // Clearing PanToAux lets BusPanValue forward pan changes again after
                // BusTogglePanToGroups has blocked them.
                PanToAux = false;
                Bus_leftPTGSV.Data = value;
                // Subscribers are notified after the write, so they see the new value; this setter
                // makes no driver call.
                Bus_leftPTGSV.NotifySubscriber();
            }
        }

        /// <summary>
        /// Field-backed pan value that Adjust_Stereo_BVCA_Left and both balance Adjust methods
        /// resend.
        /// </summary>
        public float BusPan
        {
            get
            {
                return Bus_PanSV.Data;
            }
        }
        public float RightBusGain
        {
            get
            {
                return Bus_RightGainSV.Data;
            }
        }

        public byte Bus_RightOnSw
        {
            get
            {
                return Bus_RightOnSwSV.Data;
            }
        }

        /// <summary>
        /// Gain offset passed with the left-side level, on and balance calls; the right offset
        /// below plays the same part for the right side. The Adjust methods change them. A value
        /// stored while the send is off is first used by the next toggle or level change.
        /// </summary>
        public float BusVCA_Offset_Left
        {
            get;
            set;
        } = DspDriver.Zero_dBs;

        public float BusVCA_Offset_Right
        {
            get;
            set;
        } = DspDriver.Zero_dBs;

        /// <summary>
        /// When true, BusToggleLeftOn, BusToggleRightOn and BusLeftValue skip reading the bus
        /// pre/post mode and keep Post_Fade.
        /// </summary>
        public bool TalkbackBusFlag
        {
            get;
            set;
        }

        /// <summary>
        /// The twelve variables that addSvToMap registers. Handlers reach them through SvMap; the
        /// property getters and Adjust methods reach them through these fields.
        /// </summary>
        private StateVarsSwitch Bus_leftOnSwSV;
        private StateVarsSwitch Bus_leftSourceSwSV;
        private StateVarsSwitch Bus_leftVcaCtrlSwSV;
        private StateVarsGain Bus_leftGainSV;
        private StateVarsSwitch Bus_leftPTGSV;
        private StateVarsSwitch Bus_RightOnSwSV;
        private StateVarsSwitch Bus_RightSourceSwSV;
        private StateVarsSwitch Bus_RightVcaCtrlSwSV;
        private StateVarsGain Bus_RightGainSV;
        private StateVarsDegree Bus_PanSV;
        private StateVarsSwitch Bus_PressHoldLeftSv;
        private StateVarsSwitch Bus_PressHoldRightSv;


        /// <summary>
        /// Cast to InputChannel and to BaseObject throughout, and its Parent is read for bus-level
        /// variables. Each as-cast result is used without a null check, so the handlers need an
        /// InputChannel parent.
        /// </summary>
        private AudioObject parent;

        /// <summary>
        /// Builds the driver and all twelve variables in a neutral state: pan 0, both on switches
        /// off, both sources POST_MUTE, both VCA switches 1, both gains Min_dBs and the PTG switch
        /// 0. Registration happens later, in addSvToMap.
        /// </summary>
        public InputBusObject(AudioObject p)
        {
            parent = p;

            TalkbackBusFlag = false;

            BusDriver = new BusDspDriver(parent);
            Bus_PanSV = new StateVarsDegree(0.0f, BaseObject.ReSettableSV, false);
            Bus_leftOnSwSV = new StateVarsSwitch(BaseObject.Switch_OFF, BaseObject.ReSettableSV, false);
            Bus_leftSourceSwSV = new StateVarsSwitch((byte)BaseObject.BusSource.POST_MUTE, BaseObject.ReSettableSV, false);
            Bus_leftVcaCtrlSwSV = new StateVarsSwitch((byte)1, BaseObject.ReSettableSV, false);
            Bus_leftGainSV = new StateVarsGain(DspDriver.Min_dBs, BaseObject.ReSettableSV, false);
            Bus_leftPTGSV = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);
            Bus_RightOnSwSV = new StateVarsSwitch(BaseObject.Switch_OFF, BaseObject.ReSettableSV, false);
            Bus_RightSourceSwSV = new StateVarsSwitch((byte)BaseObject.BusSource.POST_MUTE, BaseObject.ReSettableSV, false);
            Bus_RightVcaCtrlSwSV = new StateVarsSwitch((byte)1, BaseObject.ReSettableSV, false);
            Bus_RightGainSV = new StateVarsGain(DspDriver.Min_dBs, BaseObject.ReSettableSV, false);
            Bus_PressHoldLeftSv = new StateVarsSwitch(BaseObject.Switch_OFF, false, false);
            Bus_PressHoldRightSv = new StateVarsSwitch(BaseObject.Switch_OFF, false, false);
            LeftBusSourceProperty = BaseObject.BusSource.POST_MUTE;
            RightBusSourceProperty = BaseObject.BusSource.POST_MUTE;
            BusWidthProperty = StateVariableIDs.OutputChannelBusWidths.MONO_BUS;
            BusNumberProperty = 255;
        }

        /// <summary>
        /// Binds the handlers of BusObj, which need not be this instance, to one bus's IDs. The ten
        /// main IDs are offset by BusNumber * 10, so bus 3 uses each base + 30. The product is cast
        /// to ushort, so bus numbers above 6553 wrap. Assigning through the indexer replaces any
        /// handler already stored under an ID.
        /// </summary>
        public void addBusSvToFunctionMap(InputBusObject BusObj, ushort BusNumber, Dictionary<StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            ushort BlockSize = 10;
            ushort BusOffset = (ushort)(BusNumber * BlockSize);

            // Each ID here is the one addSvToMap uses for a variable, so each handler is keyed by
            // the same ID as the variable it processes.
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset] = BusObj.BusPanValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_XX_PAN + BusOffset] = BusObj.BusTogglePanToGroups;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusOffset] = BusObj.BusLeftValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + BusOffset] = BusObj.BusRightValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_SEND_ON + BusOffset] = BusObj.BusToggleLeftOn;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_ON + BusOffset] = BusObj.BusToggleRightOn;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_SEND_SOURCE + BusOffset] = BusObj.BusToggleLeftSource;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_SOURCE + BusOffset] = BusObj.BusToggleRightSource;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_SEND_VCA + BusOffset] = BusObj.BusToggleLeftVca;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_VCA + BusOffset] = BusObj.BusToggleRightVca;

            // Press-and-hold IDs use a stride of 2 from BUSn_cNC_XX_H: bus 3 gets + 6 for left and
            // + 7 for right.
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_cNC_XX_H + (ushort)(BusNumber * 2)] = BusObj.BusPressandHoldLeft;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUSn_cNC_XX_H + (ushort)(BusNumber * 2 + 1)] = BusObj.BusPressandHoldRight;

        }

        /// <summary>
        /// Must run before any handler. It stores MapforSV as SvMap and gives BusDriver the bus
        /// number, the parent's module ID and four DSP parameter IDs. The DSP IDs are spaced 4 per
        /// bus, so bus 2 adds 8 to each base; the state variable IDs are spaced 10 per bus.
        /// Dictionary.Add throws ArgumentException on a key already present. Calling this twice for
        /// one bus, or for buses whose IDs overlap, therefore stops partway with some entries
        /// already added.
        /// </summary>
        public void addSvToMap(ushort BusNumber, Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> MapforSV)
        {
            SvMap = MapforSV;
            ushort BlockSize = 10;
            ushort BusOffset = (ushort)(BusNumber * BlockSize);
            ushort DspBlockSize = 4;
            ushort DspBusOffset = (ushort)(BusNumber * DspBlockSize);
            BusDriver.SetParameterIDs(BusNumber,
                                      (ushort)parent.ModuleID,
                                      (BaseObject.DspParameterIDs)(BaseObject.DspParameterIDs.BUSn_LEFT_SEND_GAIN + DspBusOffset),
                                      (BaseObject.DspParameterIDs)(BaseObject.DspParameterIDs.BUSn_RIGHT_SEND_GAIN + DspBusOffset),
                                      (BaseObject.DspParameterIDs)(BaseObject.DspParameterIDs.BUSn_LEFT_ON + DspBusOffset),
                                      (BaseObject.DspParameterIDs)(BaseObject.DspParameterIDs.BUSn_RIGHT_ON + DspBusOffset));

            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), Bus_PanSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_SEND_ON + BusOffset), Bus_leftOnSwSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_SEND_SOURCE + BusOffset), Bus_leftSourceSwSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_SEND_VCA + BusOffset), Bus_leftVcaCtrlSwSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusOffset), Bus_leftGainSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_XX_PAN + BusOffset), Bus_leftPTGSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_ON + BusOffset), Bus_RightOnSwSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_SOURCE + BusOffset), Bus_RightSourceSwSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_VCA + BusOffset), Bus_RightVcaCtrlSwSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + BusOffset), Bus_RightGainSV);
            // The two press-and-hold switches go into the stride-2 block, matching their handler
            // IDs.
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_cNC_XX_H + (ushort)(BusNumber * 2)), Bus_PressHoldLeftSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds.BUSn_cNC_XX_H + (ushort)(BusNumber * 2 + 1)), Bus_PressHoldRightSv);            
        }

        /// <summary>
        /// Applies the left on switch on a non-stereo bus; BusToggleLeftOn falls back to it for
        /// every channel mode when the width is not STEREO_BUS. In Post_Fade and Stereo, an ON
        /// switch first resends the stored gain. Pre_Fade instead resets the SvMap gain at
        /// BUSn_XX_LEVEL + BusOffset to Zero_dBs and notifies it before sending. With MuteSend
        /// every listed mode turns the left send off; an unlisted mode sends nothing. Gain always
        /// goes out before the on state.
        /// </summary>
        private void BusToggleLeftOnMonoBus(StateVars LeftOnSv, StateVars LeftGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            switch (Mode)
            {
                default:
                    break;
                case StateVariableIDs.OutputChannelBusModes.Post_Fade:
                    if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                    {
                        // Only an ON switch resends the gain; any other value goes straight to
                        // leftOnChanged as it is.
                        if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                        {
                            BusDriver.leftValueChanged((LeftGainsV as StateVarsGain).Data, BusVCA_Offset_Left, false);
                        }
                        BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                    }
                    else
                    {
                        // MuteSend ignores the switch and sends Switch_OFF; the stored gain is not
                        // resent.
                        BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                    }
                    break;
                case StateVariableIDs.OutputChannelBusModes.Pre_Fade:
                    if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                    {
                        if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                        {
                            StateVars GainsV;

                            // Looks the gain up by BusOffset instead of using LeftGainsV. From
                            // BusToggleLeftOn both come from the same key and so are the same
                            // variable. A missing key leaves GainsV null and the next line throws.
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusOffset), out GainsV);
                            (GainsV as StateVarsGain).Data = DspDriver.Zero_dBs;
                            GainsV.NotifySubscriber();
                            BusDriver.leftValueChanged((GainsV as StateVarsGain).Data, BusVCA_Offset_Left, false);
                        }
                        BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                    }
                    else
                    {
                        BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                    }
                    break;
                // Stereo is handled exactly as Post_Fade: the stored gain, not a reset one, goes
                // out when the switch is ON.
                case StateVariableIDs.OutputChannelBusModes.Stereo:
                    if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                    {
                        if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                        {
                            BusDriver.leftValueChanged((LeftGainsV as StateVarsGain).Data, BusVCA_Offset_Left, false);
                        }
                        BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                    }
                    else
                    {
                        BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                    }
                   
                    break;
            }

        }

        /// <summary>
        /// Handles a left-input channel on a stereo bus. In Post_Fade and Stereo, an ON switch
        /// turns the left side on and sends a left balance from the pan variable one ID below SvID.
        /// Any other switch value is passed to both sides, and MuteSend turns both off. In Pre_Fade
        /// with the switch ON, the PTG switch decides. At 1 it pans the channel's InputPan1 through
        /// BusPanToGroupsValue; otherwise only the left side stays on and its level is reset to
        /// Zero_dBs.
        /// </summary>
        private void BusToggleOnLeftStereoBus(ushort SvID, StateVars LeftOnSv, StateVars LeftGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            StateVars NewSv;

            switch (Mode)
            {
                default:
                    break;
                case StateVariableIDs.OutputChannelBusModes.Post_Fade:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                                            

                                // SvID is the left on switch ID, so SvID - 1 must map to a
                                // StateVarsDegree. Any other type makes the as-cast null and the
                                // Data read throws.
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out NewSv);
                                BusDriver.BalanceLeftChanged((NewSv as StateVarsDegree).Data, (LeftGainsV as StateVarsGain).Data, BusVCA_Offset_Left);
                            }
                            else
                            {
                                // The switch is not ON here, and its value is sent to both sides,
                                // so one left switch turns off the whole stereo pair.
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
                case StateVariableIDs.OutputChannelBusModes.Pre_Fade:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                StateVars PTG_SV;

                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_PAN + BusOffset), out PTG_SV);

                                // Only 1 takes the panning branch; any other PTG value falls to
                                // the fixed-level branch.
                                if ((PTG_SV as StateVarsSwitch).Data == 1)
                                {
                                    BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);

                                    InputChannel Inp = parent as InputChannel;

                                    Inp.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan1, out NewSv);

                                    // With SubPan false and PTG true, BusPanToGroupsValue calls
                                    // PanLeftToStereoBus when its control switch at SvID + 1 is 1.
                                    // Otherwise it sends a left balance at Min_dBs.
                                    this.BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset),
                                        (NewSv as StateVarsDegree).Data, DspDriver.Zero_dBs, false, true);
                                }
                                else
                                {
                                    // The right side is forced off, so a left-input channel feeds
                                    // only the left side here. In this branch the on state goes
                                    // out before the level.
                                    BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                    BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);

                                    StateVars BusLevelSv;
                                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusOffset), out BusLevelSv);

                                    (BusLevelSv as StateVarsGain).Data = DspDriver.Zero_dBs;
                                    BusLevelSv.NotifySubscriber();

                                    BusDriver.leftValueChanged((BusLevelSv as StateVarsGain).Data, BusVCA_Offset_Left, false);
                                }
                            }
                            else
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
                // Stereo mode repeats the Post_Fade handling exactly.
                case StateVariableIDs.OutputChannelBusModes.Stereo:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out NewSv);
                                BusDriver.BalanceLeftChanged((NewSv as StateVarsDegree).Data, (LeftGainsV as StateVarsGain).Data, BusVCA_Offset_Left);
                            }
                            else
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Mirror of the left-input helper for a right-input channel. BusToggleLeftOn passes in the
        /// left on switch and left gain as RightOnSv and RightGainsV, so the bus's left switch
        /// drives the right side. In Pre_Fade with PTG at 1, InputPan2 is panned with SubPan true,
        /// which BusPanToGroupsValue sends to PanRightToStereoBus. With PTG off, the left side goes
        /// off and the right level at BUSn_RIGHT_SEND_XX_LEVEL + BusOffset is reset to Zero_dBs and
        /// sent.
        /// </summary>
        private void BusToggleOnRightStereoBus(ushort SvID, StateVars RightOnSv, StateVars RightGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            StateVars NewSv;

            switch (Mode)
            {
                default:
                    break;
                case StateVariableIDs.OutputChannelBusModes.Post_Fade:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((RightOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                BusDriver.RightOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out NewSv);
                                BusDriver.BalanceRightChanged((NewSv as StateVarsDegree).Data, (RightGainsV as StateVarsGain).Data, BusVCA_Offset_Right);
                            }
                            else
                            {
                                BusDriver.RightOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                // A switch value other than ON is passed to both sides, the same
                                // as in the left-input helper.
                                BusDriver.leftOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
                case StateVariableIDs.OutputChannelBusModes.Pre_Fade:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((RightOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                StateVars PTG_SV;

                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_PAN + BusOffset), out PTG_SV);

                                if ((PTG_SV as StateVarsSwitch).Data == 1)
                                {

                                    BusDriver.RightOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);


                                    InputChannel Inp = parent as InputChannel;

                                    Inp.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan2, out NewSv);


                                    // SubPan true and PTG true pick PanRightToStereoBus in
                                    // BusPanToGroupsValue while its control switch is 1.
                                    this.BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), (NewSv as StateVarsDegree).Data, DspDriver.Zero_dBs, true, true);
                                }
                                else
                                {
                                    BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);

                                    StateVars BusLevelSv;
                                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + BusOffset), out BusLevelSv);

                                    (BusLevelSv as StateVarsGain).Data = DspDriver.Zero_dBs;
                                    BusLevelSv.NotifySubscriber();

                                    // Here the level goes out before the right on state, the
                                    // reverse of the order in the left-input helper's PTG-off
                                    // branch.
                                    BusDriver.RightValueChanged((BusLevelSv as StateVarsGain).Data, BusVCA_Offset_Right, false);



                                    BusDriver.RightOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                }
                            }
                            else
                            {
                                BusDriver.leftOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
                // Stereo mode repeats the Post_Fade handling.
                case StateVariableIDs.OutputChannelBusModes.Stereo:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((RightOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                BusDriver.RightOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out NewSv);
                                BusDriver.BalanceRightChanged((NewSv as StateVarsDegree).Data, (RightGainsV as StateVarsGain).Data, BusVCA_Offset_Right);
                            }
                            else
                            {
                                BusDriver.RightOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                BusDriver.leftOnChanged((RightOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Handles InputMono and any unlisted channel mode on a stereo bus, where one left switch
        /// controls both sides. In Post_Fade and Stereo, an ON switch turns both sides on and sends
        /// a pan from the variable at SvID - 1 with the given gain. In Pre_Fade with PTG at 1, only
        /// the left on state is sent before InputPan1 is panned. With PTG off, both level variables
        /// are reset to Zero_dBs, notified and sent, and then both sides are turned on.
        /// </summary>
        private void BusToggleOnStereoBus(ushort SvID, StateVars LeftOnSv, StateVars LeftGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            StateVars NewSv;

            switch (Mode)
            {
                default:
                    break;
                case StateVariableIDs.OutputChannelBusModes.Post_Fade:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                                            

                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out NewSv);
                                BusDriver.PanValueChanged((NewSv as StateVarsDegree).Data, (LeftGainsV as StateVarsGain).Data, 0);
                            }
                            else
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
                case StateVariableIDs.OutputChannelBusModes.Pre_Fade:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                StateVars PTG_SV;

                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_PAN + BusOffset), out PTG_SV);

                                if ((PTG_SV as StateVarsSwitch).Data == 1)
                                {
                                    BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);

                                    InputChannel Inp = parent as InputChannel;

                                    Inp.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan1, out NewSv);

                                    // PTG true, so BusPanToGroupsValue's default case follows
                                    // the channel pan it is given.
                                    this.BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset),
                                        (NewSv as StateVarsDegree).Data, DspDriver.Zero_dBs, false, true);
                                }
                                else
                                {
                                    // Both level variables are written and sent before either on
                                    // state, so both gains reach the driver ahead of both on
                                    // calls.
                                    StateVars BusLevelSv;
                                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusOffset), out BusLevelSv);

                                    (BusLevelSv as StateVarsGain).Data = DspDriver.Zero_dBs;
                                    BusLevelSv.NotifySubscriber();

                                    BusDriver.leftValueChanged((BusLevelSv as StateVarsGain).Data, BusVCA_Offset_Left, false);

                                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + BusOffset), out BusLevelSv);

                                    (BusLevelSv as StateVarsGain).Data = DspDriver.Zero_dBs;
                                    BusLevelSv.NotifySubscriber();

                                    BusDriver.RightValueChanged((BusLevelSv as StateVarsGain).Data, BusVCA_Offset_Right, false);

                                    BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                    BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                }
                            }
                            else
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
                // Stereo mode repeats the Post_Fade handling.
                case StateVariableIDs.OutputChannelBusModes.Stereo:
                    {
                        if ((PrefaderMute == BusPrefaderMuteStatus.NoAction) || (PrefaderMute == BusPrefaderMuteStatus.UnMuteSend))
                        {
                            if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);

                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out NewSv);
                                BusDriver.PanValueChanged((NewSv as StateVarsDegree).Data, (LeftGainsV as StateVarsGain).Data, 0);
                            }
                            else
                            {
                                BusDriver.leftOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged((LeftOnSv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Handler for the left on switch, also called by BusToggleLeftSource and
        /// BusPressandHoldLeft. It derives the bus number and offset from SvID, then gathers the
        /// gain, the source switch, the bus width and the pre/post mode. In Pre_Fade it first
        /// rewrites the gain variable. The channel's InputSelect and the width then pick one of
        /// four helpers. Afterwards the switch is notified and the channel's PTG-active flag is
        /// recomputed. Every derived key must exist in SvMap: TryGetValue leaves a missing entry
        /// null, and the casts that follow throw.
        /// </summary>
        public void BusToggleLeftOn(ushort SvID, bool FromAutoMationFlag = false)
        {  
            StateVars Bus_left_on_sw_Sv, Bus_left_gains_Sv, Bus_left_source_sw_Sv;
            // Post_Fade stays the mode when TalkbackBusFlag is set, because the pre/post read
            // below is skipped.
            StateVariableIDs.OutputChannelBusModes CurrentBusMode = StateVariableIDs.OutputChannelBusModes.Post_Fade;
            BusPrefaderMuteStatus debool_Send_Mode = BusPrefaderMuteStatus.NoAction;

            byte ChOn = BaseObject.Switch_OFF;
            if ((parent as InputChannel).IsChannelOn)
            {
                ChOn = BaseObject.Switch_ON;
            }

            //Get left on sw sv for this balance
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Bus_left_on_sw_Sv);

            //Get bus number SV
            ushort BusNo = (ushort)((SvID - 164) / 5);

            //Get bus offset for I/P bus gains SV
            ushort BusOffset = (ushort)((SvID - 164));

            //Get Bus Gain SV
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusOffset), out Bus_left_gains_Sv);

            //Get left source sw sv for this balance
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(BusOffset + StateVariableIDs.InputChannelSvIds.BUSn_SEND_SOURCE), out Bus_left_source_sw_Sv);

            //Get source sw sv value
            byte Source_SW_Mode = (Bus_left_source_sw_Sv as StateVarsSwitch).Data;

            // SvID 174 gives BusNo (174 - 164) / 5 = 2 and BusOffset 10. BusNo1 is then 1, so the
            // width is read from BUS1_OUTPUT_WIDTH + 1, while the pre/post mode below comes from
            // BUS1_PRE_POST + 2.
            byte BusNo1 = (byte)(BusNo / 2);

            //Determine current Stereo/Mono mode for the left bus
            StateVars TempSV = ((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_OUTPUT_WIDTH + BusNo1));
            // Only STEREO_BUS selects a stereo helper below; every other width value ends in
            // BusToggleLeftOnMonoBus.
            StateVariableIDs.OutputChannelBusWidths LeftBusMode = (StateVariableIDs.OutputChannelBusWidths)(TempSV as StateVarsSwitch).Data;


            //Determine current PrefaderMute Send Status
            if (Source_SW_Mode == (byte)BaseObject.BusSource.PRE_MUTE)
            {
                // With a PRE_MUTE source the channel on state decides: on gives UnMuteSend, off
                // gives MuteSend, and MuteSend later forces the send off whatever the switch
                // holds.
                if (ChOn == BaseObject.Switch_ON)
                {
                    debool_Send_Mode = BusPrefaderMuteStatus.UnMuteSend;
                }
                else
                {
                    debool_Send_Mode = BusPrefaderMuteStatus.MuteSend;
                }
            }
            else
            {
                debool_Send_Mode = BusPrefaderMuteStatus.NoAction;
            }


            //Determine current Pre/Post Mode
            if (TalkbackBusFlag == false)
            {
                // This read goes through MyDeviceManager, whereas the width above comes from the
                // parent's Parent.
                CurrentBusMode = (StateVariableIDs.OutputChannelBusModes)(parent.MyDeviceManager.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_PRE_POST + BusNo))as StateVarsSwitch).Data;
            }

            //Get current channel mode and handle bus on/off as appropriate
            StateVariableIDs.InputChannelModes Mode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.InputSelect)).Data;

            // This write is not notified here; several Pre_Fade helper branches write Zero_dBs
            // again and notify.
            if (CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Pre_Fade)
            {
                //If ON then initialize bus gain to 0dB, otherwise to minimum, for clean channel switch
                if ((Bus_left_on_sw_Sv as StateVarsSwitch).Data != BaseObject.Switch_OFF)
                {
                    (Bus_left_gains_Sv as StateVarsGain).Data = DspDriver.Zero_dBs;
                }
                else
                {
                    (Bus_left_gains_Sv as StateVarsGain).Data = DspDriver.Min_dBs;
                }
            }


            // InputMono and any unlisted mode take the same stereo helper, and a non-stereo width
            // always ends in the mono helper.
            switch (Mode)
            {
                default:
                    {
                        if (LeftBusMode == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
                        {
                            BusToggleOnStereoBus(SvID, Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                    }
                    break;
                case StateVariableIDs.InputChannelModes.InputLeft:
                    {
                        if (LeftBusMode == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
                        {
                            BusToggleOnLeftStereoBus(SvID, Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                    }
                    break;
                case StateVariableIDs.InputChannelModes.InputRight:
                    {
                        if (LeftBusMode == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
                        {
                            BusToggleOnRightStereoBus(SvID, Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                    }
                    break;
                case StateVariableIDs.InputChannelModes.InputMono:
                    {
                        if (LeftBusMode == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
                        {
                            BusToggleOnStereoBus(SvID, Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(Bus_left_on_sw_Sv, Bus_left_gains_Sv, BusOffset, CurrentBusMode, debool_Send_Mode);
                        }
                    }
                    break;
            }


            // The switch is notified only after the helper's driver calls have been made.
            Bus_left_on_sw_Sv.NotifySubscriber();

            //Change PTG On/off status
            InputChannel AC = parent as InputChannel;
            // The channel's PTG-active flag takes TestAll_PTG's result, so toggling this bus's
            // left send refreshes it.
            AC.PanToGroupActiveSV.Data = AC.TestAll_PTG();
            AC.PanToGroupActiveSV.NotifySubscriber();

        }

        /// <summary>
        /// Applies a new left source. It caches the source, bus number and both pre/post modes in
        /// the public properties, works out the mute flag and sends the source and the channel's
        /// fader value. It then re-runs BusToggleLeftOn on SvID - 1 so the on state is checked
        /// against the new source. On a stereo bus it copies the source to the variable at SvID + 5
        /// and sends it as the right source. While the mute flag is off, it also resends the left
        /// level at SvID + 2 and the right on switch at SvID + 4.
        /// </summary>
        public void BusToggleLeftSource(ushort SvID, bool FromAutoMationFlag = false)
        {
            // True only for a PRE_MUTE source while ButtonModeMute is not 1. BusToggleLeftOn makes
            // its own, separate decision from the channel on state.
            bool Mute_Eneabled = false;
            //Get Source_Sw_Sv
            StateVars Source_Sw_Sv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Source_Sw_Sv);
            
            //Send new source value to SP
            LeftBusSourceProperty =(BaseObject.BusSource)(Source_Sw_Sv as StateVarsSwitch).Data;

            //Get bus number SV
            BusNumberProperty = (ushort)((SvID - 165) / 5);

            //Check if Mute Button is enabled
            byte ButtonMuteStatus = ((StateVarsSwitch)parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.ButtonModeMute)).Data;


            // SvID 175 gives BusNumberProperty (175 - 165) / 5 = 2, so these two lines read
            // BUS1_PRE_POST + 2 and + 3.
            LeftBusModeProperty = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)((BaseObject)parent).Parent.getSV((ushort)(BusNumberProperty + StateVariableIDs.OutputBusSvIDs.BUS1_PRE_POST))).Data;
            RightBusModeProperty = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)((BaseObject)parent).Parent.getSV((ushort)(BusNumberProperty + StateVariableIDs.OutputBusSvIDs.BUS1_PRE_POST + 1))).Data;



            if (LeftBusSourceProperty == BaseObject.BusSource.PRE_MUTE)
            {
                if (ButtonMuteStatus == 1)
                    Mute_Eneabled = false;
                else
                    Mute_Eneabled = true;
            }


            //Send new source value to SP
            BusDriver.LeftSourceValueChanged((Source_Sw_Sv as StateVarsSwitch).Data, Mute_Eneabled);

            //Send new level value to SP
            BusDriver.CurrentFaderChanged((parent as InputChannel).getFadervalue());

            //Reset the on value for this bus
            BusToggleLeftOn((ushort)(SvID - 1), false);

            // Halving the bus number picks the width entry, so bus numbers 2 and 3 both read
            // BUS1_OUTPUT_WIDTH + 1.
            ushort BusOffset1 = (ushort)(BusNumberProperty / 2);

            BusWidthProperty = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_OUTPUT_WIDTH + BusOffset1))).Data;

            if (BusWidthProperty == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
            {
                //Set Right bus source to equal the Left bus source
                StateVars RightSourceSV;
                
                //Get offset
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 5), out RightSourceSV);
                (RightSourceSV as StateVarsSwitch).Data = (Source_Sw_Sv as StateVarsSwitch).Data;
                
                // With the mute flag on, only the right source is sent; the left level and right
                // on state are refreshed only when it is off.
                if (!Mute_Eneabled)
                {
                    BusDriver.RightSourceValueChanged((RightSourceSV as StateVarsSwitch).Data, Mute_Eneabled);
                    // On a stereo bus, BusLeftValue copies the left on state and level into the
                    // right variables and notifies them, so both sides match after the source
                    // change.
                    BusLeftValue((ushort)(SvID + 2));
                    BusToggleRightOn((ushort)(SvID + 4));
                }
                else
                {
                    BusDriver.RightSourceValueChanged((RightSourceSV as StateVarsSwitch).Data, Mute_Eneabled);
                    
                }
                RightSourceSV.NotifySubscriber();
            }

            // The left source is notified last, after any right-side changes.
            Source_Sw_Sv.NotifySubscriber();

        }

        /// <summary>
        /// Sends the new left VCA state with the left source from SvID - 1, always with the mute
        /// flag false. On a stereo bus the VCA value is copied to the variable at SvID + 5 and sent
        /// as the right VCA along with the left source. The bus pan is then reset through
        /// BusPanToGroupsValue. SvID 176 gives BusNo (176 - 166) / 5 = 2 and width entry 1.
        /// </summary>
        public void BusToggleLeftVca(ushort SvID, bool FromAutoMationFlag = false)
        {
            //Get Vca_Sw_Sv
            StateVars Vca_Sw_Sv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID), out Vca_Sw_Sv);

            //Get bus number SV
            ushort BusNo = (ushort)((SvID - 166) / 5);

            //Get left source sw sv for this balance

            StateVars Bus_left_source_sw_Sv;

            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out Bus_left_source_sw_Sv);

            //Send new value to SP
            BusDriver.LeftVcaChanged((Vca_Sw_Sv as StateVarsSwitch).Data);
            BusDriver.LeftSourceValueChanged((Bus_left_source_sw_Sv as StateVarsSwitch).Data, false);

            ushort BusOffset = (ushort)(BusNo / 2);
            //Check that Stereo is enabled on this bus
            StateVars TempSV = ((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_OUTPUT_WIDTH + BusOffset));

            if ((StateVariableIDs.OutputChannelBusWidths)(TempSV as StateVarsSwitch).Data == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
            {
                //Set Right bus VCA to equal the Left bus VCA
                StateVars SourceSV;

                //Get offset
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 5), out SourceSV);
                (SourceSV as StateVarsSwitch).Data = (Vca_Sw_Sv as StateVarsSwitch).Data;

                BusDriver.RightVcaChanged((SourceSV as StateVarsSwitch).Data);
                BusDriver.RightSourceValueChanged((Bus_left_source_sw_Sv as StateVarsSwitch).Data, false);

                SourceSV.NotifySubscriber();

                //Reset the Pan value
                StateVars DummySv;
                // InputPan1 is looked up in this object's SvMap, whereas other handlers use the
                // channel's map, so SvMap must hold that ID or the cast below throws.
                SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan1, out DummySv);
                // SubPan and PTG are both false. With the control switch at 1, a default-mode
                // channel is centred at Zero_dBs. A left-input channel gets Zero_dBs left and
                // Min_dBs right, or a balance in the surround pan modes. A right-input channel
                // gets no call.
                this.BusPanToGroupsValue((ushort)(SvID - 3), (DummySv as StateVarsDegree).Data, DspDriver.Zero_dBs, false, false);

            }


            Vca_Sw_Sv.NotifySubscriber();



        }

        /// <summary>
        /// Handler for the bus pan ID. While PanToAux is set the change is dropped without a
        /// notification; otherwise ProcessBusPanValue handles it.
        /// </summary>
        public void BusPanValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (!PanToAux)
            {
                ProcessBusPanValue(SvID, FromAutoMationFlag);
            }
        }

        /// <summary>
        /// Also called directly by BusTogglePanToGroups, which bypasses the PanToAux check. It acts
        /// only on a stereo bus whose variable at SvID + 1 is 1, using the gain at SvID + 4. SvID
        /// 173 gives BusNo (173 - 163) / 10 = 1 and reads width entry 1.
        /// </summary>
        public void ProcessBusPanValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars PortaBleSv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out PortaBleSv);
            // Notified before the width check, so the pan change is published even on a mono bus
            // or with PTG off, where nothing is sent.
            PortaBleSv.NotifySubscriber();

            //Get bus number SV
            ushort BusNo = (ushort)((SvID - 163) / 10);
            StateVars BusWidth_sv = ((BaseObject)this.parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_OUTPUT_WIDTH + BusNo));

            if ((StateVariableIDs.OutputChannelBusWidths)(BusWidth_sv as StateVarsSwitch).Data == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
            {
                //Get current balance SV
                StateVars GainsV, PTG_Sv;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 4), out GainsV);
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 1), out PTG_Sv);

                if ((PTG_Sv as StateVarsSwitch).Data == 1)
                {
                    // A left-input channel gets a left balance and a right-input channel a right
                    // balance with the right offset. Any other mode gets a pan with the left
                    // offset.
                    switch ((StateVariableIDs.InputChannelModes)(parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.InputSelect) as StateVarsSwitch).Data)
                    {
                        case StateVariableIDs.InputChannelModes.InputLeft:
                            BusDriver.BalanceLeftChanged((PortaBleSv as StateVarsDegree).Data, (GainsV as StateVarsGain).Data, BusVCA_Offset_Left);
                            break;
                        case StateVariableIDs.InputChannelModes.InputRight:
                            BusDriver.BalanceRightChanged((PortaBleSv as StateVarsDegree).Data, (GainsV as StateVarsGain).Data, BusVCA_Offset_Right);
                            break;
                        default:
                            BusDriver.PanValueChanged((PortaBleSv as StateVarsDegree).Data, (GainsV as StateVarsGain).Data, BusVCA_Offset_Left);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Sends a pan or level for the bus based on the control switch at SvID + 1, the channel's
        /// InputSelect, the StereoPanning mode and the SubPan and PTG flags. With the control at 1,
        /// the default mode pans by PanValue, or centres when PTG is false. A left-input channel
        /// pans to the stereo bus only with SubPan false and PTG true, a right-input one only with
        /// both true. With any other control value, every mode gets a centred call at Min_dBs. Flag
        /// combinations that match no branch send nothing.
        /// </summary>
        public void BusPanToGroupsValue(ushort SvID, float PanValue, float GainValue, bool SubPan, bool PTG)
        {
            StateVars ControlSwitch;
            StateVariableIDs.InputChannelModes ChannelMode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)this.parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.InputSelect)).Data;

            BaseObject.Pan_States PanMode = (BaseObject.Pan_States)((StateVarsSwitch)this.parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.StereoPanning)).Data;

            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 1), out ControlSwitch);
            
            if ((ControlSwitch as StateVarsSwitch).Data == 1)
            {
                switch (ChannelMode)
                {
                    default:
                        {
                            if (PTG)
                            {
                                BusDriver.PanValueChanged(PanValue, GainValue, 0);
                            }
                            else
                            {
                                BusDriver.PanValueChanged(0, GainValue, 0);
                            }
                        }
                        break;

                    case StateVariableIDs.InputChannelModes.InputLeft:
                        {
                            // Checked first, so the surround test below only sees calls with PTG
                            // false.
                            if (SubPan == false && PTG == true)
                            {
                                BusDriver.PanLeftToStereoBus(PanValue, GainValue);
                            }
                            else if ((PanMode == BaseObject.Pan_States.Mono_to_surround || PanMode == BaseObject.Pan_States.Blend_to_surround || PanMode == BaseObject.Pan_States.Width_to_Surround) && SubPan == false && PTG == false)
                            {
                                BusDriver.BalanceLeftChanged(PanValue, GainValue, 0);
                            }
                            else if (SubPan == false && PTG == false)
                            {
                                // Hard left: GainValue on the left and Min_dBs on the right.
                                // BusTogglePanToGroups reaches this with -45 as the pan, which
                                // this branch does not use.
                                BusDriver.leftValueChanged(GainValue, BusVCA_Offset_Left, true);
                                BusDriver.RightValueChanged(DspDriver.Min_dBs, BusVCA_Offset_Right, true);
                            }

                        }
                        break;

                    case StateVariableIDs.InputChannelModes.InputRight:
                        {
                            // The right-input tests differ from the left ones. The surround
                            // balance needs SubPan false with PTG true, and SubPan true with PTG
                            // false gives the hard-right levels below.
                            if (SubPan == true && PTG == true)
                            {
                                BusDriver.PanRightToStereoBus(PanValue, GainValue);
                            }
                            else if ((PanMode == BaseObject.Pan_States.Mono_to_surround || PanMode == BaseObject.Pan_States.Blend_to_surround || PanMode == BaseObject.Pan_States.Width_to_Surround) && SubPan == false && PTG == true)
                            {
                                BusDriver.BalanceRightChanged(PanValue, GainValue, BusVCA_Offset_Right);
                            }
                            else if (SubPan == true && PTG == false)
                            {
                                BusDriver.leftValueChanged(DspDriver.Min_dBs, BusVCA_Offset_Left, true);
                                BusDriver.RightValueChanged(GainValue, BusVCA_Offset_Right, true);
                            }
                        }
                        break;
                }
            }
            else
            {
                // Control switch not 1: each mode is driven to Min_dBs at pan 0.
                switch (ChannelMode)
                {
                    default:
                        {
                            BusDriver.PanValueChanged(0, DspDriver.Min_dBs, 0);
                        }
                        break;

                    case StateVariableIDs.InputChannelModes.InputLeft:
                        {
                            BusDriver.BalanceLeftChanged(0, DspDriver.Min_dBs, 0);
                        }
                        break;

                    case StateVariableIDs.InputChannelModes.InputRight:
                        {
                            BusDriver.BalanceRightChanged(0, DspDriver.Min_dBs, BusVCA_Offset_Right);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Notifies the right level and sends it only on a mono bus; on a stereo bus nothing is
        /// sent from here. SvID 182 gives BusNo (182 - 172) / 10 = 1 and reads width entry 1.
        /// </summary>
        public void BusRightValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars Bus_right_Sv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Bus_right_Sv);
            Bus_right_Sv.NotifySubscriber();

            //Get bus number SV
            ushort BusNo = (ushort)((SvID - 172) / 10);

            if ((StateVariableIDs.OutputChannelBusWidths)(((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_OUTPUT_WIDTH + BusNo)) as StateVarsSwitch).Data == StateVariableIDs.OutputChannelBusWidths.MONO_BUS)
            {
                BusDriver.RightValueChanged((Bus_right_Sv as StateVarsGain).Data, BusVCA_Offset_Right, false);
            }

        }
        /// <summary>
        /// Handles a change of the bus PTG switch. SvID 188 gives BusOffset 20, BusNo 2 and
        /// pre/post entry BUS1_PRE_POST + 4. It acts only while the left on switch at BUSn_SEND_ON
        /// + BusOffset is ON. PTG 0 returns the send to fixed panning; any other value pans it from
        /// the channel's InputPan1 or InputPan2. On a Post_Fade or Stereo bus, a default-mode
        /// channel also has its pan copied into the bus pan and PanToAux set.
        /// </summary>
        public void BusTogglePanToGroups(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars ControlSwitch;


            //Get new control mode value
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out ControlSwitch);
            // The switch is notified before the left-on check, so the new PTG value is published
            // even when nothing else happens.
            ControlSwitch.NotifySubscriber();

            //Get bus offset
            ushort BusOffset = (ushort)(SvID - 168);

            //Get bus number SV
            ushort BusNo = (ushort)((SvID - 168) / 10);

            // Unlike the on-switch handlers, this read ignores TalkbackBusFlag.
            StateVariableIDs.OutputChannelBusModes CurrentBusMode = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_PRE_POST + (ushort)(BusNo * 2)))).Data;

            //Get bus Left on switch SV
            StateVars LeftOnSv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_SEND_ON + BusOffset), out LeftOnSv);

            // With the left send not ON the handler stops here: no pan is sent, PanToAux keeps its
            // value and the PTG-active flag is not refreshed.
            if ((LeftOnSv as StateVarsSwitch).Data == BaseObject.Switch_ON)
            {
                StateVariableIDs.InputChannelModes Mode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.InputSelect)).Data;

                InputChannel AC = parent as InputChannel;

                if ((ControlSwitch as StateVarsSwitch).Data == 0)
                {
                    PanToAux = false;
                    switch (Mode)
                    {
                        case StateVariableIDs.InputChannelModes.InputLeft:
                            // For a left-input channel, the -45 only matters in the surround pan
                            // modes, where it goes out as a left balance; otherwise the send
                            // becomes Zero_dBs left and Min_dBs right.
                            BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), -45, DspDriver.Zero_dBs, false, false);
                            break;

                        case StateVariableIDs.InputChannelModes.InputRight:
                            // SubPan true with PTG false gives Min_dBs left and Zero_dBs right, so
                            // the 45 is not used.
                            BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), 45, DspDriver.Zero_dBs, true, false);
                            break;

                        default:
                            {
                                StateVars ChannelPan;
                                AC.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan1, out ChannelPan);
                                // Pre_Fade centres the pan at Zero_dBs. Post_Fade and Stereo
                                // resend the stored bus pan through ProcessBusPanValue, which
                                // sends only if the variable one ID above the pan is 1.
                                if (CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Pre_Fade)
                                {
                                    BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), 0, DspDriver.Zero_dBs, false, false);
                                }
                                else if (CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Post_Fade || CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Stereo)
                                {
                                    StateVars Bus_Sv;
                                    SvID = (ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset);

                                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Bus_Sv);
                                    ProcessBusPanValue(SvID, false);
                                }
                            }
                            break;

                    }
                }
                else
                {
                    PanToAux = false;
                    switch (Mode)
                    {
                        case StateVariableIDs.InputChannelModes.InputLeft:
                            StateVars PanPos;
                            AC.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan1, out PanPos);
                            // Pans InputPan1 through PanLeftToStereoBus when the control switch at
                            // BUSn_XX + BusOffset + 1 is 1.
                            BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), (PanPos as StateVarsDegree).Data, DspDriver.Zero_dBs, false, true);
                            break;

                        case StateVariableIDs.InputChannelModes.InputRight:
                            {
                                StateVars PanPos1;
                                AC.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan2, out PanPos1);
                                // Right-input channels pan from InputPan2, and SubPan true selects
                                // PanRightToStereoBus.
                                BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), (PanPos1 as StateVarsDegree).Data, DspDriver.Zero_dBs, true, true);
                            }
                            break;

                        default:
                            {
                                StateVars ChannelPan;
                                AC.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputPan1, out ChannelPan);
                                if (CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Pre_Fade)
                                {
                                    // Pre_Fade pans by the channel pan at Zero_dBs through the
                                    // default case, without touching the bus pan variable or
                                    // PanToAux.
                                    BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset), (ChannelPan as StateVarsDegree).Data, DspDriver.Zero_dBs, false, true);
                                }
                                else if (CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Post_Fade || CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Stereo)
                                {
                                    // Set before ProcessBusPanValue is called directly, so this
                                    // resend goes through while later BusPanValue calls are
                                    // dropped until PanToAux is cleared.
                                    PanToAux = true;
                                    StateVars Bus_Sv;
                                    float PanValue = (ChannelPan as StateVarsDegree).Data;

                                    SvID = (ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusOffset);

                                    // The channel pan is written into the bus pan variable without
                                    // a notification; ProcessBusPanValue notifies that same key
                                    // next.
                                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Bus_Sv);
                                    (Bus_Sv as StateVarsDegree).Data = PanValue;

                                    ProcessBusPanValue(SvID, false);
                                }
                            }
                            break;
                    }
                }

                AC.PanToGroupActiveSV.Data = AC.TestAll_PTG();
                AC.PanToGroupActiveSV.NotifySubscriber();
            }





        }

        /// <summary>
        /// Applies the right on switch. SvID 179 gives SvOffset 10 and BusNo 2, so the pre/post
        /// entry is BUS1_PRE_POST + 3 and the width entry + 1. The mute status comes from the
        /// source and channel on state, as in BusToggleLeftOn, and Pre_Fade rewrites the right gain
        /// first. Only a mono bus reaches the driver from here; for stereo buses, the left-side
        /// helpers make the RightOnChanged calls.
        /// </summary>
        public void BusToggleRightOn(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars Bus_right_sw_Sv, Bus_right_gains_Sv, Source_Sw_Sv;

            StateVariableIDs.OutputChannelBusModes CurrentBusMode = StateVariableIDs.OutputChannelBusModes.Post_Fade;
            BusPrefaderMuteStatus debool_Send_Mode = BusPrefaderMuteStatus.NoAction;

            byte ChOn = BaseObject.Switch_OFF;
            if ((parent as InputChannel).IsChannelOn)
            {
                ChOn = BaseObject.Switch_ON;
            }


            //Get right on sw sv for this balance
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Bus_right_sw_Sv);
            
            //Get bus offset info
            ushort SvOffset = (ushort)(SvID - 169);
            ushort BusNo = (ushort)((SvID - 169) / 5);

            //Get bus width offset
            ushort BusOffset = (ushort)(BusNo / 2);

            //Get Bus Gain SV
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + SvOffset), out Bus_right_gains_Sv);

            //Get right source sw sv for this balance
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_SOURCE + SvOffset), out Source_Sw_Sv);

            //Get source sw sv value
            byte Source_SW_Mode = (Source_Sw_Sv as StateVarsSwitch).Data;

            //Determine current Stereo/Mono mode for the bus
            StateVars TempSV = ((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_OUTPUT_WIDTH + BusOffset));

            StateVariableIDs.OutputChannelBusWidths LeftBusMode = (StateVariableIDs.OutputChannelBusWidths)(TempSV as StateVarsSwitch).Data;


            //Determine current PrefaderMute Send Status
            if (Source_SW_Mode == (byte)BaseObject.BusSource.PRE_MUTE)
            {
                if (ChOn == BaseObject.Switch_ON)
                {
                    debool_Send_Mode = BusPrefaderMuteStatus.UnMuteSend;
                }
                else
                {
                    debool_Send_Mode = BusPrefaderMuteStatus.MuteSend;
                }
            }
            else
            {
                debool_Send_Mode = BusPrefaderMuteStatus.NoAction;
            }

            //Determine current Pre/Post Mode
            if (TalkbackBusFlag == false)
            {
                // The right mode is read one entry above the left one, at BUS1_PRE_POST + 1 +
                // BusNo.
                CurrentBusMode = (StateVariableIDs.OutputChannelBusModes)(parent.MyDeviceManager.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_PRE_POST + 1 + BusNo)) as StateVarsSwitch).Data;
            }

            //Handle bus on/off as appropriate

            if (CurrentBusMode == StateVariableIDs.OutputChannelBusModes.Pre_Fade)
            {
                //If ON then initialize bus gain to 0dB, otherwise to minimum, for clean channel switch
                if ((Bus_right_sw_Sv as StateVarsSwitch).Data != BaseObject.Switch_OFF)
                {
                    (Bus_right_gains_Sv as StateVarsGain).Data = DspDriver.Zero_dBs;
                }
                else
                {
                    (Bus_right_gains_Sv as StateVarsGain).Data = DspDriver.Min_dBs;
                }
            }

            // Other width values send nothing, and a mode outside the three listed is also
            // ignored.
            if (LeftBusMode == StateVariableIDs.OutputChannelBusWidths.MONO_BUS)
            {
                switch (CurrentBusMode)
                {
                    case StateVariableIDs.OutputChannelBusModes.Post_Fade:
                        {
                            if ((debool_Send_Mode == BusPrefaderMuteStatus.NoAction) || (debool_Send_Mode == BusPrefaderMuteStatus.UnMuteSend))
                            {
                                // A missing switch or gain skips the Post_Fade update instead of
                                // throwing.
                                if (Bus_right_sw_Sv != null && Bus_right_gains_Sv != null)
                                {
                                    if ((Bus_right_sw_Sv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                                    {
                                        BusDriver.RightValueChanged((Bus_right_gains_Sv as StateVarsGain).Data, BusVCA_Offset_Right, false);
                                    }
                                    BusDriver.RightOnChanged((Bus_right_sw_Sv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                                }
                            }
                            else
                            {
                                BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                            }

                        }
                        break;
                    case StateVariableIDs.OutputChannelBusModes.Pre_Fade:
                        {
                            if ((debool_Send_Mode == BusPrefaderMuteStatus.NoAction) || (debool_Send_Mode == BusPrefaderMuteStatus.UnMuteSend))
                            {

                                if ((Bus_right_sw_Sv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                                {
                                    //Reset bus right gains
                                    StateVars BusLevelSv1;
                                    // Same key as Bus_right_gains_Sv, so this repeats the Zero_dBs
                                    // write from above and adds the notification.
                                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + SvOffset), out BusLevelSv1);

                                    (BusLevelSv1 as StateVarsGain).Data = DspDriver.Zero_dBs;
                                    BusLevelSv1.NotifySubscriber();

                                    BusDriver.RightValueChanged((BusLevelSv1 as StateVarsGain).Data, BusVCA_Offset_Right, false);
                                }

                                BusDriver.RightOnChanged((Bus_right_sw_Sv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                            else
                            {
                                BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                            }

                        }
                        break;
                    case StateVariableIDs.OutputChannelBusModes.Stereo:
                        {
                            if ((debool_Send_Mode == BusPrefaderMuteStatus.NoAction) || (debool_Send_Mode == BusPrefaderMuteStatus.UnMuteSend))
                            {
                                if ((Bus_right_sw_Sv as StateVarsSwitch).Data == BaseObject.Switch_ON)
                                {
                                    BusDriver.RightValueChanged((Bus_right_gains_Sv as StateVarsGain).Data, BusVCA_Offset_Right, false);
                                }

                                BusDriver.RightOnChanged((Bus_right_sw_Sv as StateVarsSwitch).Data, BusVCA_Offset_Right);
                            }
                            else
                            {
                                BusDriver.RightOnChanged(BaseObject.Switch_OFF, BusVCA_Offset_Right);
                            }

                        }
                        break;
                }


            }

            // Notified on every path, including stereo buses where nothing was sent.
            Bus_right_sw_Sv.NotifySubscriber();



        }
        /// <summary>
        /// Sends the new right source with the mute flag and the channel's current fader value,
        /// re-runs BusToggleRightOn on SvID - 1, and notifies the source last. Unlike the left
        /// handler, it leaves the cached properties alone and does not check the bus width.
        /// </summary>
        public void BusToggleRightSource(ushort SvID, bool FromAutoMationFlag = false)
        {
            bool Mute_Enabled = false;
            //Get Source_Sw_Sv
            StateVars Source_Sw_Sv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Source_Sw_Sv);

            byte Source_SW_Mode = (Source_Sw_Sv as StateVarsSwitch).Data;

            //Check if Mute Button is enabled
            byte ButtonMuteStatus = ((StateVarsSwitch)parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.ButtonModeMute)).Data;


            // Same rule as the left source handler: PRE_MUTE with ButtonModeMute not 1 sets the
            // flag.
            if (Source_SW_Mode == (byte)BaseObject.BusSource.PRE_MUTE)
            {
                if (ButtonMuteStatus == 1)
                    Mute_Enabled = false;
                else
                    Mute_Enabled = true;
            }

            //Send new source value to SP
            BusDriver.RightSourceValueChanged((Source_Sw_Sv as StateVarsSwitch).Data, Mute_Enabled);

            //Send new level value to SP
            BusDriver.CurrentFaderChanged((parent as InputChannel).getFadervalue());

            //Reset the on value for this bus
            BusToggleRightOn((ushort)(SvID - 1), false);

            Source_Sw_Sv.NotifySubscriber();


        }
        /// <summary>
        /// Sends the right VCA state and the right source from SvID - 1 with the mute flag false,
        /// then notifies. No width check or copying to the other side happens here.
        /// </summary>
        public void BusToggleRightVca(ushort SvID, bool FromAutoMationFlag = false)
        {
            //Get Vca_Sw_Sv
            StateVars Vca_Sw_Sv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Vca_Sw_Sv);


            //Get right source sw sv for this balance
            StateVars Source_Sw_Sv;

            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 1), out Source_Sw_Sv);

            //Send new value to SP
            BusDriver.RightVcaChanged((Vca_Sw_Sv as StateVarsSwitch).Data);
            BusDriver.RightSourceValueChanged((Source_Sw_Sv as StateVarsSwitch).Data, false);


            Vca_Sw_Sv.NotifySubscriber();
        }
        /// <summary>
        /// Forces the left send to Zero_dBs and on, then reuses the ordinary handlers. SvID 489
        /// gives (489 - 483) / 2 = 3 and offset 30, and integer division maps 490 to the same bus.
        /// The two writes are not notified here; BusToggleLeftOn notifies the switch and
        /// BusLeftValue the level.
        /// </summary>
        public void BusPressandHoldLeft(ushort SvID, bool FromAutoMationFlag = false)
        {
            System.Console.WriteLine("Pressed");

            StateVars Bus_left_sw_Sv, Bus_left_gains_Sv;

            ushort TempBusNo = (ushort)(SvID - 483);
            ushort BusSize = 10;

            TempBusNo /= 2;

            ushort BusNo = (ushort)(TempBusNo * BusSize);


            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_SEND_ON + BusNo), out Bus_left_sw_Sv);
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusNo), out Bus_left_gains_Sv);

            (Bus_left_gains_Sv as StateVarsGain).Data = DspDriver.Zero_dBs;

            (Bus_left_sw_Sv as StateVarsSwitch).Data = DspDriver.Channel_ON;

            // Passing the on-switch ID lets BusToggleLeftOn derive the bus again with its own
            // arithmetic.
            BusToggleLeftOn((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_SEND_ON + BusNo));
            BusLeftValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX_LEVEL + BusNo));
        }

        /// <summary>
        /// Branches on the cached BusWidthProperty, so the result depends on the width seen by the
        /// last BusToggleLeftSource. On MONO_BUS it mirrors the left handler with the right switch
        /// and level: SvID 490 gives (490 - 484) / 2 = 3 and offset 30. Otherwise it leaves the
        /// right variables alone and sends a SpoofDegree for this bus's pan ID.
        /// </summary>
        public void BusPressandHoldRight(ushort SvID, bool FromAutoMationFlag = false)
        {
            System.Console.WriteLine("Pressed");

            if (BusWidthProperty == StateVariableIDs.OutputChannelBusWidths.MONO_BUS)
            {
                StateVars Bus_right_sw_Sv, Bus_right_gains_Sv;

                ushort TempBusNo = (ushort)(SvID - 484);
                ushort BusSize = 10;

                TempBusNo /= 2;

                ushort BusNo = (ushort)(TempBusNo * BusSize);


                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_ON + BusNo), out Bus_right_sw_Sv);
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + BusNo), out Bus_right_gains_Sv);

                (Bus_right_gains_Sv as StateVarsGain).Data = DspDriver.Zero_dBs;

                (Bus_right_sw_Sv as StateVarsSwitch).Data = DspDriver.Channel_ON;

                BusToggleRightOn((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_SEND_XX_ON + BusNo));
                BusRightValue((ushort)(StateVariableIDs.InputChannelSvIds.BUSn_RIGHT_SEND_XX_LEVEL + BusNo));
            }
            else
            {
                //Need to spoof 0 Data


                ushort TempBusNo = (ushort)(SvID - 484);
                ushort BusSize = 10;

                TempBusNo /= 2;

                ushort BusNo = (ushort)(TempBusNo * BusSize);
                
                // A new SpoofDegree is built on each press, with the parent's handle as both the
                // first and third SetServer arguments.
                SpoofDegree Pan = new SpoofDegree((BaseObject)parent);
                Pan.SetServer(((BaseObject)parent).Handle, (ushort)(StateVariableIDs.InputChannelSvIds.BUSn_XX + BusNo), ((BaseObject)parent).Handle);

                Pan.Data = DspDriver.Zero_dBs;
                Pan.SpoofData();
                Pan.SendSpoof();
                
             }
        }

        /// <summary>
        /// Applies a new left level. A mono bus just sends it. On a stereo bus, the left on state
        /// at SvID - 3 and the level are copied into the variables at SvID + 2 and SvID + 5. The
        /// level is sent only while the left switch is ON. Outside Pre_Fade it goes out as a
        /// balance or pan with the pan at SvID - 4; in Pre_Fade it goes out as equal left and right
        /// levels.
        /// </summary>
        public void BusLeftValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVariableIDs.OutputChannelBusModes CurrentBusMode = StateVariableIDs.OutputChannelBusModes.Post_Fade;

            StateVars Bus_left_Sv;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out Bus_left_Sv);
            // Notified before any driver call, so subscribers see the new level even when nothing
            // is sent.
            Bus_left_Sv.NotifySubscriber();

            // SvID 177 gives BusNo (177 - 167) / 10 = 1, so the width comes from entry 1 and the
            // pre/post mode from BUS1_PRE_POST + 2.
            ushort BusNo = (ushort)((SvID - 167) / 10);

            StateVars BusWidth_sv = ((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_OUTPUT_WIDTH + BusNo));

            StateVars BusMode_Sv = ((BaseObject)parent).Parent.getSV((ushort)(StateVariableIDs.OutputBusSvIDs.BUS1_PRE_POST + (ushort)(BusNo * 2)));

            if (this.TalkbackBusFlag == false)
            {
                CurrentBusMode = (StateVariableIDs.OutputChannelBusModes)(BusMode_Sv as StateVarsSwitch).Data;
            }

            if ((StateVariableIDs.OutputChannelBusWidths)(BusWidth_sv as StateVarsSwitch).Data == StateVariableIDs.OutputChannelBusWidths.STEREO_BUS)
            {
                StateVars BusRightOnSv;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 2), out BusRightOnSv);

                StateVars BusRightGainsSv;

                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 5), out BusRightGainsSv);

                StateVars BusPanSv;

                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 4), out BusPanSv);
                StateVars BusLeftOnSv;

                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 3), out BusLeftOnSv);

                (BusRightOnSv as StateVarsSwitch).Data = (BusLeftOnSv as StateVarsSwitch).Data;
                // The right on and gain copies are notified as they are made, before any driver
                // call.
                BusRightOnSv.NotifySubscriber();

                (BusRightGainsSv as StateVarsGain).Data = (Bus_left_Sv as StateVarsGain).Data;
                BusRightGainsSv.NotifySubscriber();

                StateVarsSwitch LeftOnSv = BusLeftOnSv as StateVarsSwitch;

                // A left switch that is not ON leaves the driver untouched on a stereo bus, though
                // the copies above are still made.
                if (LeftOnSv.Data == BaseObject.Switch_ON)
                {
                    // Outside Pre_Fade the stored pan shapes both sides. TalkbackBusFlag keeps the
                    // mode at Post_Fade, so it always takes this branch.
                    if (CurrentBusMode != StateVariableIDs.OutputChannelBusModes.Pre_Fade)
                    {
                        switch ((StateVariableIDs.InputChannelModes)(parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.InputSelect) as StateVarsSwitch).Data)
                        {
                            case StateVariableIDs.InputChannelModes.InputLeft:
                                BusDriver.BalanceLeftChanged((BusPanSv as StateVarsDegree).Data, (Bus_left_Sv as StateVarsGain).Data, BusVCA_Offset_Left);
                                break;

                            case StateVariableIDs.InputChannelModes.InputRight:
                                BusDriver.BalanceRightChanged((BusPanSv as StateVarsDegree).Data, (Bus_left_Sv as StateVarsGain).Data, BusVCA_Offset_Right);
                                break;

                            default:
                                BusDriver.PanValueChanged((BusPanSv as StateVarsDegree).Data, (Bus_left_Sv as StateVarsGain).Data, BusVCA_Offset_Left);
                                break;
                        }
                    }
                    else
                    {
                        // Pre_Fade sends the left level unchanged to both sides, right first.
                        BusDriver.RightValueChanged((Bus_left_Sv as StateVarsGain).Data, BusVCA_Offset_Right, false);
                        BusDriver.leftValueChanged((Bus_left_Sv as StateVarsGain).Data, BusVCA_Offset_Left, false);
                    }
                }
            }
            else
            {
                // On a mono bus the level is sent whatever the on switch holds.
                BusDriver.leftValueChanged((Bus_left_Sv as StateVarsGain).Data, BusVCA_Offset_Left, false);
            }
        }

        /// <summary>
        /// Stores the new left offset and resends the field-backed left gain with it, but only
        /// while this object's left on switch is ON.
        /// </summary>
        public void Adjust_BVCA_Left(float GainOffset)
        {
            BusVCA_Offset_Left = GainOffset;
            if (Bus_LeftOnSw == BaseObject.Switch_ON)
            {
                BusDriver.leftValueChanged(LeftBusGain, GainOffset, false);
            }
        }

        /// <summary>
        /// Right-side counterpart, gated on this object's right on switch and resending its right
        /// gain.
        /// </summary>
        public void Adjust_BVCA_Right(float GainOffset)
        {
            BusVCA_Offset_Right = GainOffset;

            if (Bus_RightOnSw == BaseObject.Switch_ON)
            {
                BusDriver.RightValueChanged(RightBusGain, GainOffset, false);
            }
        }

        /// <summary>
        /// Sets one offset for both sides and, while the left switch is ON, resends the pan with
        /// the left gain and that offset.
        /// </summary>
        public void Adjust_Stereo_BVCA_Left(float GainOffset)
        {
            BusVCA_Offset_Left = GainOffset;

            BusVCA_Offset_Right = GainOffset;

            if (Bus_LeftOnSw == BaseObject.Switch_ON)
            {
                BusDriver.PanValueChanged(BusPan, LeftBusGain, BusVCA_Offset_Left);
            }
        }

        /// <summary>
        /// Changes only the left offset and, while the left switch is ON, resends the left balance
        /// from the pan and left gain.
        /// </summary>
        public void Adjust_Stereo_Balance_BVCA_Left(float GainOffset)
        {
            BusVCA_Offset_Left = GainOffset;

            if (Bus_LeftOnSw == BaseObject.Switch_ON)
            {
                BusDriver.BalanceLeftChanged(BusPan, LeftBusGain, BusVCA_Offset_Left);
            }
        }

        /// <summary>
        /// Stores the right offset and, while the left on switch is ON, resends the right balance
        /// from the pan and the left gain.
        /// </summary>
        public void Adjust_Stereo_Balance_BVCA_Right(float GainOffset)
        {
            BusVCA_Offset_Right = GainOffset;

            if (Bus_LeftOnSw == BaseObject.Switch_ON)
            {
                BusDriver.BalanceRightChanged(BusPan, LeftBusGain, BusVCA_Offset_Right);
            }
        }
    }
}
