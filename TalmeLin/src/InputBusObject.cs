/*
 * Keeps one input channel's send settings for a single output bus and turns changes to them into
 * calls on a BusDspDriver. addSvToMap must run before any handler. It stores the shared state
 * variable map, adds this object's twelve state variables under ids shifted by the bus number, and
 * gives the driver its DSP parameter ids; addBusSvToFunctionMap registers the handler methods
 * under the same ids. Each handler takes a state variable id and finds its neighbours by fixed
 * offsets. It reads bus width and mode from the parent's side and the channel mode from the
 * parent, then picks driver calls. PanToAux and the two VCA offsets carry state from one handler
 * call to the next.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra.Objects;
using static Galritra.Objects.BaseObject;
using Parameters = Galritra.Equipment.AudioRack.StateVariables.Parameters;
using StateVariableIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs;
namespace TalmeLin
{
    /// <summary>
    /// One instance serves one bus of one input channel. Several handlers cast the parent
    /// AudioObject given to the constructor to InputChannel, so those handlers throw
    /// InvalidCastException if the parent is any other kind of AudioObject.
    /// </summary>
    public class InputBusObject

    {

                /// <summary>
                /// When true, BusPanValue drops pan changes. BusTogglePanToGroups sets it only when
                /// pan-to-groups is switched on for a stereo-mode channel on a mix or link bus,
                /// after copying the channel pan into the bus pan. Both branches of that method
                /// clear it before choosing a route, and the PTG_Property setter clears it as well.
                /// </summary>
                private bool PanToAux = false;
        /// <summary>
        /// Created in the constructor, but it is told which DSP parameter ids belong to this bus
        /// only when addSvToMap calls SetParameterIDs.
        /// </summary>
        public BusDspDriver BusDriver;
        


        /// <summary>
        /// Holds the dictionary passed to addSvToMap by reference, so entries the caller adds later
        /// are seen here too. It is null until addSvToMap runs, and any handler called before then
        /// throws NullReferenceException on its first lookup.
        /// </summary>
        public Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> SvMap;
        /// <summary>
        /// addBusSvToFunctionMap(InputBusObject BusObj, ushort BusNumber, Dictionary&lt;StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        /// </summary>
        /// <param name="BusObj"></param>
        /// <param name="BusNumber"></param>
        /// <param name="SvFunctionMap"></param>
        public void addBusSvToFunctionMap(InputBusObject BusObj, ushort BusNumber, Dictionary<StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            const ushort BusSvIdOffset = 10; //this is how many statevariables there are for each bus
            // Bus n's ids sit n * 10 past the bus-0 ids. For bus 2 the offset is 20, so BUS_PAN +
            // 20 is bus 2's pan id and BUS_RIGHT_LEVEL + 20 its right level id.
            ushort BusSvIdCalcOffset = (ushort)(BusNumber * BusSvIdOffset);
            // The indexer assigns rather than adds, so calling this twice for the same bus
            // replaces the earlier handlers instead of throwing. The handlers stored are those of
            // BusObj, which need not be this instance.
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_PAN + BusSvIdCalcOffset] = BusObj.BusPanValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_PTG + BusSvIdCalcOffset] = BusObj.BusTogglePanToGroups;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusSvIdCalcOffset] = BusObj.BusLeftValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + BusSvIdCalcOffset] = BusObj.BusRightValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_LEFT_ON + BusSvIdCalcOffset] = BusObj.BusToggleLeftOn;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_RIGHT_ON + BusSvIdCalcOffset] = BusObj.BusToggleRightOn;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_LEFT_SOURCE + BusSvIdCalcOffset] = BusObj.BusToggleLeftSource;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_RIGHT_SOURCE + BusSvIdCalcOffset] = BusObj.BusToggleRightSource;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_LEFT_VCA + BusSvIdCalcOffset] = BusObj.BusToggleLeftVca;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_RIGHT_VCA + BusSvIdCalcOffset] = BusObj.BusToggleRightVca;
            // Press-and-hold ids step by two per bus instead of ten, so bus 2 registers
            // BUS_LEFT_PRESSHOLD + 4 and BUS_RIGHT_PRESSHOLD + 4. BusPressandHoldLeft and
            // BusPressandHoldRight undo this by halving the difference and multiplying by ten.
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_LEFT_PRESSHOLD + (BusNumber * 2)] = BusObj.BusPressandHoldLeft;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.BUS_RIGHT_PRESSHOLD + (BusNumber * 2)] = BusObj.BusPressandHoldRight;
        }

        /// <summary>
        /// addSvToMap(ushort BusNumber, Dictionary&lt;StateVariableIDs.InputChannelSvIds, StateVars> MapforSV)
        /// </summary>
        /// <param name="BusNumber"></param>
        /// <param name="MapforSV"></param>
        public void addSvToMap(ushort BusNumber, Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> MapforSV)
        {
            // Stored first, because every handler reaches its state variables and their neighbours
            // through SvMap.
            SvMap = MapforSV;
            const ushort BusSvIdOffset = 10;
            ushort BusSvIdCalcOffset = (ushort)(BusNumber * BusSvIdOffset);
            // Each bus owns four matrix RAM parameter ids. Bus 2 therefore passes BUS_MATRIXRAM_A
            // through BUS_MATRIXRAM_D, each shifted by 8, together with the bus number and the
            // parent's ModuleID.
            const ushort BusIdOffset = 4;
            ushort BusIdCalcOffset = (ushort)(BusNumber * BusIdOffset);
            BusDriver.SetParameterIDs(BusNumber, (ushort)parent.ModuleID, (DspParameterIDs)(DspParameterIDs.BUS_MATRIXRAM_A + BusIdCalcOffset), (DspParameterIDs)(DspParameterIDs.BUS_MATRIXRAM_B + BusIdCalcOffset), (DspParameterIDs)(DspParameterIDs.BUS_MATRIXRAM_C + BusIdCalcOffset), (DspParameterIDs)(DspParameterIDs.BUS_MATRIXRAM_D + BusIdCalcOffset));
            // Dictionary.Add throws ArgumentException when a key is already present. Registering
            // the same bus twice in one map therefore fails at the first duplicate, and the
            // entries added before it stay in the map. The keys match those used by
            // addBusSvToFunctionMap, so each handler finds its own variable under the id it is
            // called with.
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_PAN + BusSvIdCalcOffset, Bus_PanSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_LEFT_ON + BusSvIdCalcOffset, Bus_leftOnSwSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_LEFT_SOURCE + BusSvIdCalcOffset, Bus_leftSourceSwSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_LEFT_VCA + BusSvIdCalcOffset, Bus_leftVcaCtrlSwSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusSvIdCalcOffset, Bus_leftGainSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_PTG + BusSvIdCalcOffset, Bus_leftPTGSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_ON + BusSvIdCalcOffset, Bus_RightOnSwSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_SOURCE + BusSvIdCalcOffset, Bus_RightSourceSwSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_VCA + BusSvIdCalcOffset, Bus_RightVcaCtrlSwSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + BusSvIdCalcOffset, Bus_RightGainSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_LEFT_PRESSHOLD + (BusNumber * 2), Bus_PressHoldLeftSv);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_PRESSHOLD + (BusNumber * 2), Bus_PressHoldRightSv);
        }

        #region bus parameter delegates

        /// <summary>
        /// BusLeftValue(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusLeftValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Mix-minus is the default mode. The mode state variable is read only when
            // TalkbackBusFlag is false, so a talkback bus is handled as mix-minus here.
            StateVariableIDs.OutputChannelBusModes modeToUse = StateVariableIDs.OutputChannelBusModes.BusMixMonoMode;
            StateVars SV;
            // An id that is not in the map leaves SV null, and the next line then throws
            // NullReferenceException. This method has no try block, so the exception reaches the
            // caller.
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);
            SV.NotifySubscriber();
            // Recovers the bus number from the id: for bus 2 the id is BUS_LEFT_LEVEL + 20, giving
            // 20 / 10 = 2. The width is read at BUS_CONFIG + 2 and the mode at BUS_TX_LEFT_TYPE +
            // 4, because the mode ids step by two per bus.
            ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL);
            busNumber = (ushort)(busNumber / 10);
            StateVars BusWidthSV = parent.Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_CONFIG + busNumber));
            StateVars BusModeSV = parent.Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_TX_LEFT_TYPE + (ushort)(busNumber * 2)));
            if (!TalkbackBusFlag)
            {
                modeToUse = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)BusModeSV).Data;
            }

            // On a stereo bus the right side is made to follow the left. With L as this level id,
            // L + 2 is set from the left on switch at L - 3, and L + 5 gets this level; both are
            // notified before the driver is called. L - 4 supplies the bus pan used below.
            if (((StateVarsSwitch)BusWidthSV).Data == (byte)StateVariableIDs.OutputChannelBusWidths.BusStereoWidth)
            {
                StateVars RightBus_SV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 2), out RightBus_SV);
                StateVars RightBusLevel_SV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID + 5), out RightBusLevel_SV);
                StateVars BusPanSV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 4), out BusPanSV);
                StateVars BusOnSV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(SvID - 3), out BusOnSV);
                ((StateVarsSwitch)RightBus_SV).Data = (((StateVarsSwitch)BusOnSV).Data);
                RightBus_SV.NotifySubscriber();
                ((StateVarsGain)RightBusLevel_SV).Data = (((StateVarsGain)SV).Data);
                RightBusLevel_SV.NotifySubscriber();

                // The driver is called only while the left on switch is ChannelActive. With the
                // send off, the mirrored right-side values are still written and notified, but
                // nothing reaches the DSP.
                if (((StateVarsSwitch)BusOnSV as StateVarsSwitch).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                {
                    if (modeToUse != StateVariableIDs.OutputChannelBusModes.BusAuxMode)
                    {
                        // Outside aux mode the input channel mode decides how the level is spread.
                        // Left and right mode channels use the balance call for their own side
                        // with that side's VCA offset, and any other mode pans across both sides
                        // with the left offset.
                        StateVariableIDs.InputChannelModes mode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)(parent.getSV((ushort)Parameters.Channel_Mode))).Data;
                        switch (mode)
                        {
                            case StateVariableIDs.InputChannelModes.LeftMode:
                                BusDriver.BalanceLeftChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)SV).Data, BusVCA_Offset_Left);
                                break;
                            case StateVariableIDs.InputChannelModes.RightMode:
                                BusDriver.BalanceRightChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)SV).Data, BusVCA_Offset_Right);
                                break;
                            default:
                                BusDriver.PanValueChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)SV).Data, BusVCA_Offset_Left);
                                break;
                        }
                    }
                    else //Aux Mode
                    {
                        // In aux mode the pan is ignored and the same level goes to both sides,
                        // each with its own VCA offset.
                        BusDriver.RightValueChanged(((StateVarsGain)SV).Data, BusVCA_Offset_Right);
                        BusDriver.leftValueChanged(((StateVarsGain)SV).Data, BusVCA_Offset_Left);
                    }
                }
            }
            else
            {
                // On a mono bus only the left output is driven, and this happens whatever the
                // state of the left on switch.
                BusDriver.leftValueChanged(((StateVarsGain)SV).Data, BusVCA_Offset_Left);
            }
        }
        /// <summary>
        /// Stores the new left VCA offset for later level calls. The current left level is resent
        /// with it only while the left send is on; with the send off the offset just waits for the
        /// next level change.
        /// </summary>
        public void Adjust_BVCA_Left(float GainOffset)
        {
            BusVCA_Offset_Left = GainOffset;
            var leftBusOn = Bus_LeftOnSw;
            if (leftBusOn == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                BusDriver.leftValueChanged(LeftBusGain, GainOffset);
            }
        }

        /// <summary>
        /// Right-side twin of Adjust_BVCA_Left: it stores the offset and resends the right level
        /// only while the right on switch is ChannelActive.
        /// </summary>
        public void Adjust_BVCA_Right(float GainOffset)
        {
            BusVCA_Offset_Right = GainOffset;
            var rightBusOn = Bus_RightOnSw;
            if (rightBusOn == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                BusDriver.RightValueChanged(RightBusGain, GainOffset);
            }
        }

        /// <summary>
        /// For a stereo-panned send one offset replaces both sides' offsets. While the left on
        /// switch is ChannelActive, the stored pan and left level are resent through
        /// PanValueChanged.
        /// </summary>
        public void Adjust_Stereo_BVCA_Left(float GainOffset)
        {
            BusVCA_Offset_Left = GainOffset;
            BusVCA_Offset_Right = GainOffset;
            var leftBusOn = Bus_LeftOnSw;
            if (leftBusOn == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                var currentLeftBusGain = LeftBusGain;
                BusDriver.PanValueChanged(BusPan, currentLeftBusGain, BusVCA_Offset_Left);
            }
        }

        /// <summary>
        /// Balance variant for a left-mode channel. Only the left offset changes, and the stored
        /// pan and left level are resent through BalanceLeftChanged while the left send is on.
        /// </summary>
        public void Adjust_Stereo_Balance_BVCA_Left(float GainOffset)
        {
            BusVCA_Offset_Left = GainOffset;
            var leftBusOn = Bus_LeftOnSw;
            if (leftBusOn == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                BusDriver.BalanceLeftChanged(BusPan, LeftBusGain, BusVCA_Offset_Left);
            }
        }

        /// <summary>
        /// Stores the right offset and, gated on the left on switch, resends the stored pan and the
        /// left level through BalanceRightChanged.
        /// </summary>
        public void Adjust_Stereo_Balance_BVCA_Right(float GainOffset)
        {
            BusVCA_Offset_Right = GainOffset;
            var leftBusOn = Bus_LeftOnSw;
            if (leftBusOn == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                BusDriver.BalanceRightChanged(BusPan, LeftBusGain, BusVCA_Offset_Right);
            }
        }

        /// <summary>
        /// BusPanValue(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusPanValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // While PanToAux is set, pan changes arriving here are dropped, so the bus keeps the
            // pan BusTogglePanToGroups copied from the channel. ProcessBusPanValue has no such
            // check and still applies a pan when called directly.
            if (!PanToAux)
            {
                ProcessBusPanValue(SvID, FromAutoMationFlag);
            }
        }




        /// <summary>
        /// ProcessBusPanValue(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessBusPanValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers are notified of the new pan before any check, so the shown value updates
            // even when nothing is sent to the DSP.
            StateVars PanSV;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out PanSV);
            PanSV.NotifySubscriber();
            // Bus number from the pan id: BUS_PAN + 30 gives 30 / 10 = 3, and the parent's parent
            // is read at BUS_CONFIG + 3. The pan is applied only when that value equals
            // ChannelActive.
            ushort tempSvID = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_PAN);
            tempSvID = (ushort)(tempSvID / 10);
            StateVars ChannelActiveSV = parent.Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_CONFIG + tempSvID));
            if (((StateVarsSwitch)ChannelActiveSV).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                StateVars BusWidthSV;
                StateVars leftOnSvID;
                // Neighbours of the pan id P: P + 4 supplies the gain handed to the driver, and P
                // + 1 is the left on switch that gates the update.
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID + 4), out BusWidthSV);
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID + 1), out leftOnSvID);
                // Nothing is sent while the left send is off. Otherwise the channel mode picks the
                // call: left or right mode uses the matching balance call with that side's VCA
                // offset, and any other mode pans with the left offset.
                if (((StateVarsSwitch)leftOnSvID).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                {
                    StateVariableIDs.InputChannelModes mode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)(parent.getSV((ushort)Parameters.Channel_Mode))).Data;
                    switch (mode)
                    {
                        case StateVariableIDs.InputChannelModes.LeftMode:
                            BusDriver.BalanceLeftChanged(((StateVarsDegree)PanSV).Data, ((StateVarsGain)BusWidthSV).Data, BusVCA_Offset_Left);
                            break;
                        case StateVariableIDs.InputChannelModes.RightMode:
                            BusDriver.BalanceRightChanged(((StateVarsDegree)PanSV).Data, ((StateVarsGain)BusWidthSV).Data, BusVCA_Offset_Right);
                            break;
                        default:
                            BusDriver.PanValueChanged(((StateVarsDegree)PanSV).Data, ((StateVarsGain)BusWidthSV).Data, BusVCA_Offset_Left);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// BusPanToGroupsValue(ushort SvID, float PanValue, float GainValue, bool SubPan, bool PTG)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="PanValue"></param>
        /// <param name="GainValue"></param>
        /// <param name="SubPan"></param>
        /// <param name="PTG"></param>
        public void BusPanToGroupsValue(ushort SvID, float PanValue, float GainValue, bool SubPan, bool PTG)
        {
            // SvID must be a bus pan id, and SvID + 1 is read as the left on switch. SubPan and
            // PTG choose the route within each channel mode, while PanValue and GainValue are
            // passed through unchanged. The channel mode and the channel pan state both come from
            // the parent.
            StateVars LeftOnSV;
            StateVariableIDs.InputChannelModes InputChannelMode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)(parent.getSV((ushort)Parameters.Channel_Mode))).Data;
            Pan_States InputPanMode = (Pan_States)((StateVarsSwitch)(parent.getSV((ushort)Parameters.Channel_Pan_State))).Data;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID + 1), out LeftOnSV);
            if (((StateVarsSwitch)LeftOnSV).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                switch (InputChannelMode)
                {
                    case StateVariableIDs.InputChannelModes.LeftMode:
                        {
                            // Left mode tests three cases in order. PTG without SubPan pans the
                            // left channel onto the stereo bus. Next, a balance-left pan state
                            // with neither flag set uses BalanceLeftChanged with offset 0.
                            // Otherwise neither flag sends the gain left with the right side at
                            // Min_dBs. SubPan sends nothing. With bool operands & evaluates both
                            // sides but gives the same result as &&.
                            if (!SubPan & PTG)
                            {
                                BusDriver.PanLeftToStereoBus(PanValue, GainValue);
                            }
                            else
                                if ((InputPanMode == Pan_States.BalanceLeftWithFull || InputPanMode == Pan_States.BalanceLeftWithSub) && !SubPan && !PTG)
                            {
                                BusDriver.BalanceLeftChanged(PanValue, GainValue, 0);
                            }
                            else
                                 if (!SubPan && !PTG)
                            {
                                // Example: switching pan-to-groups off on a left-mode channel
                                // passes pan -45, Zero_dBs, SubPan false and PTG false. Unless the
                                // pan state is a balance-left one, that lands here, with Zero_dBs
                                // on the left and Min_dBs on the right.
                                BusDriver.leftValueChanged(GainValue, BusVCA_Offset_Left, true);
                                BusDriver.RightValueChanged(DspDriver.Min_dBs, BusVCA_Offset_Right, true);
                            }
                        }
                        break;
                    case StateVariableIDs.InputChannelModes.RightMode:
                        {
                            // Right mode uses SubPan to mark the right side. SubPan with PTG pans
                            // the right channel onto the stereo bus. PTG without SubPan under a
                            // balance-left pan state uses BalanceRightChanged with the right
                            // offset. SubPan without PTG sends the gain right with the left side
                            // at Min_dBs. Any other combination sends nothing.
                            if (SubPan & PTG)
                            {
                                BusDriver.PanRightToStereoBus(PanValue, GainValue);
                            }
                            else if (((InputPanMode == Pan_States.BalanceLeftWithFull || InputPanMode == Pan_States.BalanceLeftWithSub) && !SubPan) & PTG)
                            {
                                BusDriver.BalanceRightChanged(PanValue, GainValue, BusVCA_Offset_Right);
                            }
                            else if (SubPan && !PTG)
                            {
                                BusDriver.leftValueChanged(DspDriver.Min_dBs, BusVCA_Offset_Left, true);
                                BusDriver.RightValueChanged(GainValue, BusVCA_Offset_Right, true);
                            }
                        }
                        break;
                    default:
                        {
                            // Stereo and all other modes ignore SubPan. With PTG the given pan is
                            // applied; without it the pan is replaced by 0 and only the gain is
                            // passed on.
                            if (PTG)
                            {
                                BusDriver.PanValueChanged(PanValue, GainValue);
                            }
                            else
                            {
                                BusDriver.PanValueChanged(0, GainValue);
                            }
                        }
                        break;
                }
            }
            else
            {
                // With the left send off, the mode's path gets pan 0 and Min_dBs. The left balance
                // and pan calls pass an offset of 0, while the right balance call passes the
                // stored right VCA offset.
                switch (InputChannelMode)
                {
                    case StateVariableIDs.InputChannelModes.LeftMode:
                        {
                            BusDriver.BalanceLeftChanged(0, DspDriver.Min_dBs, 0f);
                        }
                        break;
                    case StateVariableIDs.InputChannelModes.RightMode:
                        {
                            BusDriver.BalanceRightChanged(0, DspDriver.Min_dBs, BusVCA_Offset_Right);
                        }
                        break;
                    default:
                        {
                            BusDriver.PanValueChanged(0, DspDriver.Min_dBs, 0f);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// BusRightValue(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusRightValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Right-level handler with no try block: an id that is not in the map leaves SV null,
            // and the notify below then throws to the caller.
            StateVars SV;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);
            SV.NotifySubscriber();
            // Bus number from the right level id: BUS_RIGHT_LEVEL + 20 gives 2, and the width is
            // read at BUS_CONFIG + 2.
            ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL);
            busNumber = (ushort)(busNumber / 10);
            StateVars WidthSV = parent.Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_CONFIG + busNumber));
            // Only a mono-width bus drives the right output from here. On a stereo bus
            // BusLeftValue copies the left level onto the right level, so a right-level change on
            // its own only notifies subscribers.
            if (((StateVarsSwitch)WidthSV).Data == (byte)StateVariableIDs.OutputChannelBusWidths.BusMonoWidth)
            {
                BusDriver.RightValueChanged(((StateVarsGain)SV).Data, BusVCA_Offset_Right);
            }
        }


        /// <summary>
        /// Used by BusToggleLeftOn for a stereo-width bus when the channel is in stereo mode or an
        /// unlisted mode. Mix-minus and link modes behave alike: when the prefader status allows
        /// the send, both outputs follow the left on switch. When it is on, the bus pan at SvID - 1
        /// and the left level are also applied with offset 0. MuteSend switches both outputs off,
        /// and an unlisted bus mode does nothing.
        /// </summary>
        private void BusToggleOnStereoBus(ushort SvID, StateVars LeftOnSv, StateVars LeftGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            StateVars BusPanSV;
            switch (Mode)
            {
                case StateVariableIDs.OutputChannelBusModes.BusMixMonoMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out BusPanSV);
                            BusDriver.PanValueChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)LeftGainsV).Data, 0);
                        }
                        else
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }
                    break;
                // Aux mode tests the left on switch before the prefader status. A send that is
                // off, or one with MuteSend, switches both outputs off.
                case StateVariableIDs.OutputChannelBusModes.BusAuxMode:
                    if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                    {
                        if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                        {
                            // The entry one past the left level is read as a switch and compared
                            // with the input channel LinkMode value. That comparison decides
                            // between following the channel pan and sending a fixed level.
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)((ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusOffset) + 1), out BusPanSV);
                            if (((StateVarsSwitch)BusPanSV).Data == (byte)StateVariableIDs.InputChannelModes.LinkMode)
                            {
                                //Pan Value for Link
                                BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                                StateVars LocalPanSV;
                                InputChannel parentobject = (InputChannel)parent;
                                parentobject.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.INPUT_CH_PAN, out LocalPanSV);
                                // Panned aux: it follows the input channel's own pan at Zero_dBs
                                // through BusPanToGroupsValue, with SubPan false and PTG true.
                                BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + BusOffset), ((StateVarsDegree)LocalPanSV).Data, DspDriver.Zero_dBs, false, true);
                            }
                            else
                            {
                                //NO Pan
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusOffset), out BusPanSV);
                                ((StateVarsGain)BusPanSV).Data = DspDriver.Zero_dBs;
                                // Without that link the left and right levels are rewritten to
                                // Zero_dBs and notified, then sent. After that both outputs take
                                // the left on switch's value, so both sides run at Zero_dBs.
                                BusPanSV.NotifySubscriber();
                                BusDriver.leftValueChanged(((StateVarsGain)BusPanSV).Data, BusVCA_Offset_Left);
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + BusOffset), out BusPanSV);
                                ((StateVarsGain)BusPanSV).Data = DspDriver.Zero_dBs;
                                BusPanSV.NotifySubscriber();
                                BusDriver.RightValueChanged(((StateVarsGain)BusPanSV).Data, BusVCA_Offset_Right);
                                BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                            }

                        }
                        else
                        {
                            BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }

                    break;
                case StateVariableIDs.OutputChannelBusModes.BusLinkMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out BusPanSV);
                            BusDriver.PanValueChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)LeftGainsV).Data, 0);
                        }
                        else
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }
                    break;
            }
        }

        /// <summary>
        /// Used for a left-mode channel on a stereo-width bus. In mix-minus and link modes an
        /// active send turns on only the left output and applies the bus pan at SvID - 1 and the
        /// left level through BalanceLeftChanged with the left offset. In aux mode a linked send
        /// follows the channel pan through BusPanToGroupsValue. An unlinked one turns the right
        /// output off and drives only the left at Zero_dBs.
        /// </summary>
        private void BusToggleOnLeftStereoBus(ushort SvID, StateVars LeftOnSv, StateVars LeftGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            StateVars BusPanSV;
            switch (Mode)
            {
                case StateVariableIDs.OutputChannelBusModes.BusMixMonoMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);

                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out BusPanSV);
                            BusDriver.BalanceLeftChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)LeftGainsV).Data, BusVCA_Offset_Left);
                        }
                        else
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }
                    break;
                case StateVariableIDs.OutputChannelBusModes.BusAuxMode:
                    // Unlike BusToggleOnStereoBus, the aux branch here tests the prefader status
                    // before the left on switch.
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)((ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusOffset) + 1), out BusPanSV);
                            if (((StateVarsSwitch)BusPanSV).Data == (byte)StateVariableIDs.InputChannelModes.LinkMode)
                            {
                                //Pan Value for Link
                                BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                                StateVars LocalPanSV;
                                InputChannel parentobject = (InputChannel)parent;
                                parentobject.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.INPUT_CH_PAN, out LocalPanSV);
                                BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + BusOffset), ((StateVarsDegree)LocalPanSV).Data, DspDriver.Zero_dBs, false, true);
                            }
                            else
                            {
                                //NO Pan
                                BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                                BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusOffset), out BusPanSV);
                                ((StateVarsGain)BusPanSV).Data = DspDriver.Zero_dBs;
                                BusPanSV.NotifySubscriber();
                                BusDriver.leftValueChanged(((StateVarsGain)BusPanSV).Data, BusVCA_Offset_Left);
                            }
                        }
                        else
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }

                    break;
                case StateVariableIDs.OutputChannelBusModes.BusLinkMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out BusPanSV);
                            BusDriver.BalanceLeftChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)LeftGainsV).Data, BusVCA_Offset_Left);
                        }
                        else
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Right);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }
                    break;
            }
        }

        /// <summary>
        /// Used for a right-mode channel on a stereo-width bus; BusToggleLeftOn passes its left on
        /// and left level variables in as RightOnSv and RightGainsV. In mix-minus and link modes an
        /// active send turns on the right output and applies the pan and level through
        /// BalanceRightChanged with the right offset. In aux mode an unlinked send turns the left
        /// output off and drives the right output at Zero_dBs.
        /// </summary>
        private void BusToggleOnRightStereoBus(ushort SvID, StateVars RightOnSv, StateVars RightGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            StateVars BusPanSV;
            switch (Mode)
            {
                case StateVariableIDs.OutputChannelBusModes.BusMixMonoMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)RightOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);

                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out BusPanSV);
                            BusDriver.BalanceRightChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)RightGainsV).Data, BusVCA_Offset_Right);
                        }
                        else
                        {
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                            BusDriver.leftOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Left);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }
                    break;
                case StateVariableIDs.OutputChannelBusModes.BusAuxMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)RightOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            // Reads the same link switch, one past the left level, as the other
                            // stereo helpers.
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)((ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusOffset) + 1), out BusPanSV);
                            if (((StateVarsSwitch)BusPanSV).Data == (byte)StateVariableIDs.InputChannelModes.LinkMode)
                            {
                                //Pan Value for Link
                                BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                                StateVars LocalPanSV;
                                InputChannel parentobject = (InputChannel)parent;
                                // A linked send takes its pan from the entry three past
                                // INPUT_CH_BP_RIGHT in the parent's map. It passes SubPan and PTG
                                // both true, which reaches PanRightToStereoBus when the left on
                                // switch at the pan id + 1 is active.
                                parentobject.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.INPUT_CH_BP_RIGHT + 3), out LocalPanSV);
                                BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + BusOffset), ((StateVarsDegree)LocalPanSV).Data, DspDriver.Zero_dBs, true, true);
                            }
                            else
                            {
                                //NO Pan
                                BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);

                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + BusOffset), out BusPanSV);
                                ((StateVarsGain)BusPanSV).Data = DspDriver.Zero_dBs;
                                BusPanSV.NotifySubscriber();
                                BusDriver.RightValueChanged(((StateVarsGain)BusPanSV).Data, BusVCA_Offset_Right);
                                BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                            }

                        }
                        else
                        {
                            BusDriver.leftOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Left);
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }

                    break;
                case StateVariableIDs.OutputChannelBusModes.BusLinkMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)RightOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out BusPanSV);
                            BusDriver.BalanceRightChanged(((StateVarsDegree)BusPanSV).Data, ((StateVarsGain)RightGainsV).Data, BusVCA_Offset_Right);
                        }
                        else
                        {
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                            BusDriver.leftOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Left);
                        }
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                        BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                    }
                    break;
            }
        }



        /// <summary>
        /// Used for a mono-width bus in every channel mode. When the send is allowed and the left
        /// on switch is active, the level is sent first and the on state second; when the switch is
        /// inactive only the on state is sent. MuteSend forces the left output off. In aux mode
        /// Zero_dBs is written into the left level, notified and sent in place of the stored level.
        /// </summary>
        private void BusToggleLeftOnMonoBus(StateVars LeftOnSv, StateVars LeftGainsV, ushort BusOffset, StateVariableIDs.OutputChannelBusModes Mode, BusPrefaderMuteStatus PrefaderMute)
        {
            switch (Mode)
            {
                case StateVariableIDs.OutputChannelBusModes.BusMixMonoMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.leftValueChanged(((StateVarsGain)LeftGainsV).Data, BusVCA_Offset_Left);
                        }
                        BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                    }
                    break;
                case StateVariableIDs.OutputChannelBusModes.BusAuxMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {

                            StateVars BusPanSV;
                            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + BusOffset), out BusPanSV);
                            ((StateVarsGain)BusPanSV).Data = DspDriver.Zero_dBs;
                            BusPanSV.NotifySubscriber();
                            BusDriver.leftValueChanged(((StateVarsGain)BusPanSV).Data, BusVCA_Offset_Left);
                        }
                        BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                    }

                    break;
                case StateVariableIDs.OutputChannelBusModes.BusLinkMode:
                    if (PrefaderMute == BusPrefaderMuteStatus.NoAction || PrefaderMute == BusPrefaderMuteStatus.UnMuteSend)
                    {
                        if (((StateVarsSwitch)LeftOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                        {
                            BusDriver.leftValueChanged(((StateVarsGain)LeftGainsV).Data, BusVCA_Offset_Left);
                        }
                        BusDriver.leftOnChanged(((StateVarsSwitch)LeftOnSv).Data, BusVCA_Offset_Left);
                    }
                    else
                    {
                        BusDriver.leftOnChanged(Switch_OFF, BusVCA_Offset_Left);
                    }
                    break;
            }
        }

        /// <summary>
        /// BusToggleLeftOn(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusToggleLeftOn(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The try block means any exception in the lookup, cast or dispatch is logged through
            // the Enterprise Library Logger under the General category, not passed to the caller.
            try
            {
                StateVars LeftOnSv;
                StateVars LeftGainsV;
                StateVariableIDs.OutputChannelBusModes modeToUse = StateVariableIDs.OutputChannelBusModes.BusMixMonoMode;
                BusPrefaderMuteStatus PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.NoAction;
                byte isInputChannelActive = Switch_OFF;

                if (((InputChannel)parent).IsChannelOn)
                {
                    isInputChannelActive = Switch_ON;
                }

                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out LeftOnSv);
                // busOffset keeps the raw offset from the bus-0 left on id, ten per bus, for
                // neighbour lookups. busNumber becomes offset / 5, two per bus, which is the step
                // of the BUS_TX_*_TYPE ids, and busConfigNumber halves that again. For bus 3 the
                // values are 30, 6 and 3.
                ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_LEFT_ON);
                ushort busOffset = busNumber;

                busNumber = (ushort)(busNumber / 5);
                ushort busConfigNumber = (ushort)(busNumber >> 1);
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + busOffset), out LeftGainsV);
                StateVars LeftSourceSV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_SOURCE + busOffset), out LeftSourceSV);
                BusSource leftSource = (BusSource)((StateVarsSwitch)LeftSourceSV).Data;
                // The bus mode is read through parent.MyDeviceManager, while the width, as in the
                // other handlers, comes from parent.Parent.
                StateVars BusModeSV = parent.MyDeviceManager.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_TX_LEFT_TYPE + busNumber));
                StateVariableIDs.OutputChannelBusWidths BusWidth = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)parent.Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_CONFIG + busConfigNumber))).Data;
                // Only a send fed from the talkback bus is gated by the channel's on state. If the
                // channel is on the send is unmuted; if it is off it is muted and the helpers
                // switch its outputs off. Any other source gets NoAction and follows its on switch
                // alone.
                if (leftSource == BusSource.TalkbackBus)
                {
                    if (isInputChannelActive == Switch_ON)
                    {
                        PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.UnMuteSend;
                    }
                    else
                    {
                        PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.MuteSend;
                    }
                }
                else
                {
                    PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.NoAction;
                }
                // As in BusLeftValue, a talkback bus keeps the mix-minus default instead of
                // reading its mode.
                if (!TalkbackBusFlag)
                {
                    modeToUse = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)BusModeSV).Data;
                }

                StateVariableIDs.InputChannelModes InputChannelMode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)(parent.getSV((ushort)Parameters.Channel_Mode))).Data;
                
                // In aux mode the level is tied to the on switch before dispatch: any value other
                // than off gives Zero_dBs, and off gives Min_dBs. The new level is not notified at
                // this point.
                if (modeToUse == StateVariableIDs.OutputChannelBusModes.BusAuxMode) //Aux
                {
                    if (((StateVarsSwitch)LeftOnSv).Data != Switch_OFF)
                    {
                        ((StateVarsGain)LeftGainsV).Data = DspDriver.Zero_dBs;
                    }
                    else
                    {
                        ((StateVarsGain)LeftGainsV).Data = DspDriver.Min_dBs;
                    }
                }
                // Left mode goes to the left stereo helper and right mode to the right stereo
                // helper. Stereo and any other mode go to the stereo helper. Every mode uses the
                // mono helper when the width is not stereo.
                switch (InputChannelMode)
                {
                    case StateVariableIDs.InputChannelModes.LeftMode:
                        if (BusWidth == StateVariableIDs.OutputChannelBusWidths.BusStereoWidth)
                        {
                            BusToggleOnLeftStereoBus(SvID, LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        break;
                    case StateVariableIDs.InputChannelModes.RightMode:
                        if (BusWidth == StateVariableIDs.OutputChannelBusWidths.BusStereoWidth)
                        {
                            BusToggleOnRightStereoBus(SvID, LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        break;
                    case StateVariableIDs.InputChannelModes.StereoMode:
                        if (BusWidth == StateVariableIDs.OutputChannelBusWidths.BusStereoWidth)
                        {
                            BusToggleOnStereoBus(SvID, LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        break;
                    default:
                        if (BusWidth == StateVariableIDs.OutputChannelBusWidths.BusStereoWidth)
                        {
                            BusToggleOnStereoBus(SvID, LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        else
                        {
                            BusToggleLeftOnMonoBus(LeftOnSv, LeftGainsV, busOffset, modeToUse, PreFaderBusMuteActionToTake);
                        }
                        break;
                }
                // Runs only after the helper has updated the DSP: the left on switch is notified,
                // and the parent's pan-to-group indicator is recomputed with TestAll_PTG and
                // notified.
                LeftOnSv.NotifySubscriber();
                InputChannel parentObj = (InputChannel)parent;
                parentObj.PanToGroupActiveSV.Data = parentObj.TestAll_PTG();
                parentObj.PanToGroupActiveSV.NotifySubscriber();
            }
            catch (Exception err)
            {
                // The message puts the id, as its enum name, before the exception text.
                Logger.Write(string.Format("BusToggleLeftOn Exception = {1},{0}", err, (StateVariableIDs.InputChannelSvIds)SvID), "General");
            }

        }

        /// <summary>
        /// BusToggleLeftSource(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusToggleLeftSource(ushort SvID, bool FromAutoMationFlag = false)
        {
            bool RelatedToTalkbackBus = false;
            try
            {
                StateVars SV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);
                // Stores the new source and sets BusNumberProperty to offset / 5, two per bus, so
                // bus 2 gives 4. The left and right bus modes are then read at BUS_TX_LEFT_TYPE +
                // 4 and + 5.
                LeftBusSourceProperty = (BusSource)((StateVarsSwitch)SV).Data;
                BusNumberProperty = (ushort)((ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_LEFT_SOURCE) / 5);
                byte SourceSwitchPosition = ((StateVarsSwitch)(parent.getSV((ushort)Parameters.SourceToggle_Switch))).Data;
                LeftBusModeProperty = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)((InputChannel)parent).Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_TX_LEFT_TYPE + BusNumberProperty))).Data;
                RightBusModeProperty = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)((InputChannel)parent).Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_TX_LEFT_TYPE + BusNumberProperty + 1))).Data;
                // A talkback source is flagged as talkback-related only when the parent's
                // SourceToggle_Switch is not at position 1. That flag goes to the driver together
                // with the source value.
                if (LeftBusSourceProperty == BusSource.TalkbackBus)
                {
                    if (SourceSwitchPosition == 1)
                    {
                        RelatedToTalkbackBus = false;//panel
                    }
                    else
                    {
                        RelatedToTalkbackBus = true;//CPU
                    }
                }

                BusDriver.LeftSourceValueChanged(((StateVarsSwitch)SV).Data, RelatedToTalkbackBus);
                // Once the driver has the new source and the current fader value, BusToggleLeftOn
                // re-runs the send logic for the left on id at SvID - 1. It reads the new source
                // from the map to choose the prefader mute status.
                BusDriver.CurrentFaderChanged(((InputChannel)parent).getFadervalue());
                BusToggleLeftOn((ushort)(SvID - 1), false);

                // BusNumberProperty halved gives the bus index for BUS_CONFIG. The width is cached
                // in BusWidthProperty, which BusPressandHoldRight reads later.
                ushort busNumber = (ushort)(BusNumberProperty >> 1);
                BusWidthProperty = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)((InputChannel)parent).Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_CONFIG + busNumber))).Data;
                if (BusWidthProperty == StateVariableIDs.OutputChannelBusWidths.BusStereoWidth)
                {
                    StateVars RightSourceSV;
                    // On a stereo bus the right source at SvID + 5 is made equal to the left. For
                    // a send not tied to talkback, the right source is sent, then the left level
                    // at SvID + 2 and the right on switch at SvID + 4 are re-applied through their
                    // handlers. A talkback-related send only passes the source with the flag set.
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID + 5), out RightSourceSV);
                    ((StateVarsSwitch)RightSourceSV).Data = ((StateVarsSwitch)SV).Data;
                    if (!RelatedToTalkbackBus)
                    {
                        BusDriver.RightSourceValueChanged(((StateVarsSwitch)RightSourceSV).Data, false);
                        BusLeftValue((ushort)(SvID + 2), false);
                        BusToggleRightOn((ushort)(SvID + 4), false);
                    }
                    else
                    {
                        BusDriver.RightSourceValueChanged(((StateVarsSwitch)RightSourceSV).Data, true);
                    }
                    RightSourceSV.NotifySubscriber();
                }
                // The left source is notified last, after any right-side update.
                SV.NotifySubscriber();
            }
            catch (Exception err)
            {
                Logger.Write(string.Format("BusToggleSource Exception = {1},{0}", err, (StateVariableIDs.InputChannelSvIds)SvID), "General");
            }

        }

        /// <summary>
        /// BusToggleLeftVca(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusToggleLeftVca(ushort SvID, bool FromAutoMationFlag = false)
        {
            try
            {
                StateVars SV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);

                // busNumber is the offset divided by 5, two per bus, and BusConfigNumber halves
                // it; for bus 1 that is 10, then 2, then 1.
                ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_LEFT_VCA);
                busNumber = (ushort)(busNumber / 5);
                StateVars SourceSV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out SourceSV);
                // The VCA switch and the left source at SvID - 1 are both resent, with the
                // talkback flag false whatever the source is.
                BusDriver.LeftVcaChanged(((StateVarsSwitch)SV).Data);
                BusDriver.LeftSourceValueChanged(((StateVarsSwitch)SourceSV).Data, false);
                ushort BusConfigNumber = (ushort)(busNumber >> 1);
                StateVariableIDs.OutputChannelBusWidths BusWidth = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)((InputChannel)parent).Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_CONFIG + BusConfigNumber))).Data;
                // On a stereo bus the right VCA at SvID + 5 is copied from the left. The right VCA
                // and a right source carrying the left source value are sent, then
                // BusPanToGroupsValue runs for the pan id at SvID - 3. It is given this map's
                // INPUT_CH_PAN entry, Zero_dBs and both flags false.
                if (BusWidth == StateVariableIDs.OutputChannelBusWidths.BusStereoWidth)
                {

                    StateVars RightVcaSV;
                    SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID + 5), out RightVcaSV);
                    ((StateVarsSwitch)RightVcaSV).Data = ((StateVarsSwitch)SV).Data;
                    BusDriver.RightVcaChanged(((StateVarsSwitch)SV).Data);
                    BusDriver.RightSourceValueChanged(((StateVarsSwitch)SourceSV).Data, false);
                    RightVcaSV.NotifySubscriber();
                    StateVars BusPanSV;
                    SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.INPUT_CH_PAN, out BusPanSV);
                    BusPanToGroupsValue((ushort)(SvID - 3), ((StateVarsDegree)BusPanSV).Data, DspDriver.Zero_dBs, false, false);
                }
                SV.NotifySubscriber();
            }
            catch (Exception err)
            {
                Logger.Write(string.Format("BusToggleLeftVca Exception = {1},{0}", err, (StateVariableIDs.InputChannelSvIds)SvID), "General");
            }
        }

        /// <summary>
        /// BusTogglePanToGroups(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusTogglePanToGroups(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars SV;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);
            SV.NotifySubscriber();

            // busOffset is the raw offset, ten per bus, and busNumber the bus index, so the mode
            // is read at BUS_TX_LEFT_TYPE + 2 * bus. Beyond the notify above, nothing happens
            // unless the entry at SvID - 4 is ChannelActive.
            ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_PTG);
            ushort busOffset = busNumber;
            busNumber = (ushort)(busNumber / 10);

            StateVars BusModeSV = parent.Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_TX_LEFT_TYPE + (ushort)(busNumber * 2)));
            StateVariableIDs.OutputChannelBusModes localBusMode = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)BusModeSV).Data;
            StateVars ChannelActiveSV;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 4), out ChannelActiveSV);
            //Only do somthing if the bus to group is active ie light pused in for the channel
            if (((StateVarsSwitch)ChannelActiveSV).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
            {
                StateVariableIDs.InputChannelModes InputChannelMode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)(parent.getSV((ushort)Parameters.Channel_Mode))).Data;
                InputChannel parentObject = (InputChannel)parent;
                // Switching off: a left-mode channel gets pan -45 with SubPan false, and a
                // right-mode channel gets pan 45 with SubPan true, both with PTG false, which
                // sends Zero_dBs to that side. A stereo channel on an aux bus gets pan 0. On a mix
                // or link bus its stored bus pan is re-applied through ProcessBusPanValue.
                if (((StateVarsSwitch)SV).Data == 0) //being toggled off
                {
                    PanToAux = false;
                    switch (InputChannelMode)
                    {
                        case StateVariableIDs.InputChannelModes.LeftMode:
                            BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset), -45, DspDriver.Zero_dBs, false, false);
                            break;
                        case StateVariableIDs.InputChannelModes.RightMode:
                            BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset), 45, DspDriver.Zero_dBs, true, false);
                            break;
                        default://stereo
                            StateVars PanSV;
                            parentObject.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.INPUT_CH_PAN, out PanSV);
                            if (localBusMode == StateVariableIDs.OutputChannelBusModes.BusAuxMode) //Aux
                            {
                                BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset), 0, DspDriver.Zero_dBs, false, false);
                            }
                            else if (localBusMode == StateVariableIDs.OutputChannelBusModes.BusMixMonoMode || localBusMode == StateVariableIDs.OutputChannelBusModes.BusLinkMode) //Mix-Minus or Link
                            {
                                SvID = (ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset);
                                StateVars localSv;
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out localSv);
                                ProcessBusPanValue(SvID, false);
                            }
                            break;
                    }
                }
                else //being toggled ON
                {
                    // Switching on: left and right mode channels follow their own pan with PTG
                    // true. The right one reads the entry three past INPUT_CH_BP_RIGHT and sets
                    // SubPan, leading to PanRightToStereoBus, while the left one leads to
                    // PanLeftToStereoBus. A stereo channel on an aux bus follows INPUT_CH_PAN.
                    PanToAux = false;
                    switch (InputChannelMode)
                    {
                        case StateVariableIDs.InputChannelModes.LeftMode:
                            StateVars PanSV;
                            parentObject.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.INPUT_CH_PAN, out PanSV);
                            BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset), ((StateVarsDegree)PanSV).Data, DspDriver.Zero_dBs, false, true);
                            break;
                        case StateVariableIDs.InputChannelModes.RightMode:
                            parentObject.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.INPUT_CH_BP_RIGHT + 3), out PanSV);
                            BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset), ((StateVarsDegree)PanSV).Data, DspDriver.Zero_dBs, true, true);
                            break;
                        default://stereo
                            StateVars PanSVLocal;
                            parentObject.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.INPUT_CH_PAN), out PanSVLocal);
                            if (localBusMode == StateVariableIDs.OutputChannelBusModes.BusAuxMode) //Aux
                            {
                                BusPanToGroupsValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset), ((StateVarsDegree)PanSVLocal).Data, DspDriver.Zero_dBs, false, true);
                            }
                            else if (localBusMode == StateVariableIDs.OutputChannelBusModes.BusMixMonoMode || localBusMode == StateVariableIDs.OutputChannelBusModes.BusLinkMode) //Mix-Minus or Link
                            {
                                // On a mix or link bus the channel pan is written into the bus pan
                                // variable and applied through ProcessBusPanValue. PanToAux is set
                                // first, so later BusPanValue calls leave the copied pan in place
                                // until pan-to-groups is toggled again or PTG_Property is written.
                                PanToAux = true;
                                StateVars localSv2;
                                float localpan = ((StateVarsDegree)PanSVLocal).Data;
                                SvID = (ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busOffset);
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out localSv2);
                                ((StateVarsDegree)localSv2).Data = localpan;
                                ProcessBusPanValue(SvID, false);
                            }
                            break;
                    }
                }
                // The parent's pan-to-group indicator is recomputed only inside the active branch;
                // while the send is off it keeps its previous value.
                parentObject.PanToGroupActiveSV.Data = parentObject.TestAll_PTG();
                parentObject.PanToGroupActiveSV.NotifySubscriber();
            }
        }

        /// <summary>
        /// BusToggleRightOn(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusToggleRightOn(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Right-side counterpart of BusToggleLeftOn, but with no try block, so an id that is
            // not in the map throws to the caller.
            StateVars RightOnSv;
            StateVars RightGainsV;
            StateVariableIDs.OutputChannelBusModes modeToUse = StateVariableIDs.OutputChannelBusModes.BusMixMonoMode;
            BusPrefaderMuteStatus PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.NoAction;
            byte isInputChannelActive = Switch_OFF;

            if (((InputChannel)parent).IsChannelOn)
            {
                isInputChannelActive = Switch_ON;
            }

            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out RightOnSv);
            // Same id arithmetic as the left side: the offset steps ten per bus, busNumber two per
            // bus for BUS_TX_RIGHT_TYPE, and busConfigNumber one per bus for BUS_CONFIG.
            ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_RIGHT_ON);
            ushort busOffset = busNumber;

            busNumber = (ushort)(busNumber / 5);
            ushort busConfigNumber = (ushort)(busNumber >> 1);
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + busOffset), out RightGainsV);
            StateVars RightSourceSV;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_SOURCE + busOffset), out RightSourceSV);
            BusSource rightSource = (BusSource)((StateVarsSwitch)RightSourceSV).Data;
            StateVars RightBusModeSV = parent.MyDeviceManager.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_TX_RIGHT_TYPE + busNumber));
            StateVariableIDs.OutputChannelBusWidths BusWidth = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)parent.Parent.getSV((ushort)(StateVariableIDs.OutputChannelSvIds.BUS_CONFIG + busConfigNumber))).Data;

            if (rightSource == BusSource.TalkbackBus)
            {

                if (isInputChannelActive == Switch_ON)
                {
                    PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.UnMuteSend;
                }
                else
                {
                    PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.MuteSend;
                }
            }
            else
            {
                PreFaderBusMuteActionToTake = BusPrefaderMuteStatus.NoAction;
            }
            if (!TalkbackBusFlag)
            {
                modeToUse = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)RightBusModeSV).Data;
            }
            if (modeToUse == StateVariableIDs.OutputChannelBusModes.BusAuxMode) //Aux
            {
                // Aux mode ties the right level to the on switch: Zero_dBs when on, Min_dBs when
                // off.
                if (((StateVarsSwitch)RightOnSv).Data != Switch_OFF)
                {
                    ((StateVarsGain)RightGainsV).Data = DspDriver.Zero_dBs;
                }
                else
                {
                    ((StateVarsGain)RightGainsV).Data = DspDriver.Min_dBs;
                }

            }
            // On a stereo-width bus the driver is not called at all, and only the notify at the
            // end runs.
            if (BusWidth == StateVariableIDs.OutputChannelBusWidths.BusMonoWidth) // Set to stereo so does nothing
            {
                switch (modeToUse)
                {
                    case StateVariableIDs.OutputChannelBusModes.BusMixMonoMode:
                        // Each mode works like BusToggleLeftOnMonoBus on the right side. An active
                        // send gets its level and then its on state, an inactive one only its on
                        // state, and MuteSend turns it off. Aux mode sends Zero_dBs after writing
                        // it into the right level.
                        if (PreFaderBusMuteActionToTake == BusPrefaderMuteStatus.NoAction || PreFaderBusMuteActionToTake == BusPrefaderMuteStatus.UnMuteSend)
                        {
                            if (((StateVarsSwitch)RightOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                            {
                                BusDriver.RightValueChanged(((StateVarsGain)RightGainsV).Data, BusVCA_Offset_Right);
                            }
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                        }
                        else
                        {
                            BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                        }
                        break;
                    case StateVariableIDs.OutputChannelBusModes.BusAuxMode:
                        if (PreFaderBusMuteActionToTake == BusPrefaderMuteStatus.NoAction || PreFaderBusMuteActionToTake == BusPrefaderMuteStatus.UnMuteSend)
                        {
                            if (((StateVarsSwitch)RightOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                            {
                                StateVars BusPanSV;
                                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + busOffset), out BusPanSV);
                                ((StateVarsGain)BusPanSV).Data = DspDriver.Zero_dBs;
                                BusPanSV.NotifySubscriber();
                                BusDriver.RightValueChanged(((StateVarsGain)BusPanSV).Data, BusVCA_Offset_Right);
                            }
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                        }
                        else
                        {
                            BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                        }

                        break;
                    case StateVariableIDs.OutputChannelBusModes.BusLinkMode:
                        if (PreFaderBusMuteActionToTake == BusPrefaderMuteStatus.NoAction || PreFaderBusMuteActionToTake == BusPrefaderMuteStatus.UnMuteSend)
                        {
                            if (((StateVarsSwitch)RightOnSv).Data == (byte)StateVariableIDs.InputChannelOnStates.ChannelActive)
                            {
                                BusDriver.RightValueChanged(((StateVarsGain)RightGainsV).Data, BusVCA_Offset_Right);
                            }
                            BusDriver.RightOnChanged(((StateVarsSwitch)RightOnSv).Data, BusVCA_Offset_Right);
                        }
                        else
                        {
                            BusDriver.RightOnChanged(Switch_OFF, BusVCA_Offset_Right);
                        }
                        break;
                }
            }
            RightOnSv.NotifySubscriber();
        }

        /// <summary>
        /// BusToggleRightSource(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusToggleRightSource(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Uses the same talkback test as BusToggleLeftSource but touches only the right side:
            // source and fader go to the driver, then BusToggleRightOn runs for the right on id at
            // SvID - 1, then the notify. Nothing is mirrored, and there is no try block.
            bool RelatedToTalkbackBus = false;
            BusSource RightSource;
            StateVars SV;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);
            RightSource = (BusSource)((StateVarsSwitch)SV).Data;


            byte SourceSwitchPosition = ((StateVarsSwitch)(parent.getSV((ushort)Parameters.SourceToggle_Switch))).Data;
            if (RightSource == BusSource.TalkbackBus)
            {
                if (SourceSwitchPosition == 1)
                {
                    RelatedToTalkbackBus = false;//panel
                }
                else
                {
                    RelatedToTalkbackBus = true;//CPU
                }
            }
            BusDriver.RightSourceValueChanged(((StateVarsSwitch)SV).Data, RelatedToTalkbackBus);
            BusDriver.CurrentFaderChanged(((InputChannel)parent).getFadervalue());
            BusToggleRightOn((ushort)(SvID - 1), false);
            SV.NotifySubscriber();
        }

        /// <summary>
        /// BusToggleRightVca(ushort SvID, bool FromAutoMationFlag = false)
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void BusToggleRightVca(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Sends the right VCA switch and resends the right source at SvID - 1 with the
            // talkback flag false. Unlike the left VCA handler it leaves the other side and the
            // pan untouched.
            try
            {
                StateVars SV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);


                ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_RIGHT_VCA);
                busNumber = (ushort)(busNumber / 5);
                StateVars RightSourceSV;
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(SvID - 1), out RightSourceSV);
                BusDriver.RightVcaChanged(((StateVarsSwitch)SV).Data);
                BusDriver.RightSourceValueChanged(((StateVarsSwitch)RightSourceSV).Data, false);
                SV.NotifySubscriber();
            }
            catch (Exception err)
            {
                Logger.Write(string.Format("BusToggleRightVca Exception = {1},{0}", err, (StateVariableIDs.InputChannelSvIds)SvID), "General");
            }
        }

        /// <summary>
        /// Forces one bus's left send fully on: the left level becomes Zero_dBs and the left on
        /// switch Channel_ON. BusToggleLeftOn then applies the on state, and BusLeftValue applies
        /// the level and its stereo mirroring. Both handlers notify the values they are given.
        /// </summary>
        public void BusPressandHoldLeft(ushort SvID, bool FromAutoMationFlag = false)
        {
            Console.WriteLine("Pressed");
            StateVars SV;
            StateVars LeftOnSv;
            // The press-and-hold id steps by two per bus, so BUS_LEFT_PRESSHOLD + 6 gives 6 / 2 =
            // 3 and an offset of 30 into the ten-per-bus ids.
            ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_LEFT_PRESSHOLD);
            const ushort BusIdOffset = 10;
            busNumber = (ushort)(busNumber / 2);
            busNumber = (ushort)(busNumber * BusIdOffset);
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_ON + busNumber), out LeftOnSv);
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + busNumber), out SV);
            ((StateVarsGain)SV).Data = DspDriver.Zero_dBs;
            ((StateVarsSwitch)LeftOnSv).Data = DspDriver.Channel_ON;
            BusToggleLeftOn((ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_ON + busNumber), false);
            BusLeftValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL + busNumber), false);
            

        }

        /// <summary>
        /// The branch depends on BusWidthProperty, the width cached by the last BusToggleLeftSource
        /// call, not on BUS_CONFIG. The constructor sets it to mono, so the mono branch runs until
        /// a left source change records another width.
        /// </summary>
        public void BusPressandHoldRight(ushort SvID, bool FromAutoMationFlag = false)
        {
            Console.WriteLine("Pressed");
            StateVars SV;
            StateVars RightOnSv;
            // Mono width: the right send is forced on at Zero_dBs, as in the left handler, through
            // BusToggleRightOn and then BusRightValue.
            if (BusWidthProperty == StateVariableIDs.OutputChannelBusWidths.BusMonoWidth)
            {
                ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_RIGHT_PRESSHOLD);
                const ushort BusIdOffset = 10;
                busNumber = (ushort)(busNumber / 2);
                busNumber = (ushort)(busNumber * BusIdOffset);
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_ON + busNumber), out RightOnSv);
                SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + busNumber), out SV);
                ((StateVarsGain)SV).Data = DspDriver.Zero_dBs;
                ((StateVarsSwitch)RightOnSv).Data = DspDriver.Channel_ON;
                BusToggleRightOn((ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_ON + busNumber), false);
                BusRightValue((ushort)(StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL + busNumber), false);
            }
            else
            {
                ushort busNumber = (ushort)(SvID - (ushort)StateVariableIDs.InputChannelSvIds.BUS_RIGHT_PRESSHOLD);
                const ushort BusIdOffset = 10;
                busNumber = (ushort)(busNumber / 2);
                busNumber = (ushort)(busNumber * BusIdOffset);
                // Otherwise a SpoofDegree addressed to this bus's BUS_PAN id on the parent's
                // handle is given the value Zero_dBs and sent. The right send's own state
                // variables are not changed here.
                var lpSpoof = new SpoofDegree(parent);
                lpSpoof.SetServer(parent.Handle, (ushort)(StateVariableIDs.InputChannelSvIds.BUS_PAN + busNumber), parent.Handle);
                lpSpoof.Data = DspDriver.Zero_dBs;
                lpSpoof.SpoofData();
                lpSpoof.SendSpoof();
            }

        }

        #endregion

        /// <summary>
        /// Prefader decision made by the on handlers: NoAction and UnMuteSend let the send follow
        /// its on switch, while MuteSend forces the outputs off.
        /// </summary>
        private enum BusPrefaderMuteStatus
        {
            NoAction,
            MuteSend,
            UnMuteSend
        }
        #region variables
        /// <summary>
        /// The twelve state variables this object owns. addSvToMap registers each in the shared
        /// map, and the handlers reach them through that map, while the properties below read them
        /// through these fields.
        /// </summary>
        private Galritra.Objects.StateVarsGain Bus_leftGainSV;
        private Galritra.Objects.StateVarsSwitch Bus_leftOnSwSV;
        private Galritra.Objects.StateVarsSwitch Bus_leftPTGSV;
        private Galritra.Objects.StateVarsSwitch Bus_leftSourceSwSV;
        private Galritra.Objects.StateVarsSwitch Bus_leftVcaCtrlSwSV;
        private Galritra.Objects.StateVarsDegree Bus_PanSV;
        private Galritra.Objects.StateVarsSwitch Bus_PressHoldLeftSv;
        private Galritra.Objects.StateVarsSwitch Bus_PressHoldRightSv;
        private Galritra.Objects.StateVarsGain Bus_RightGainSV; 
        private Galritra.Objects.StateVarsSwitch Bus_RightOnSwSV;
        private Galritra.Objects.StateVarsSwitch Bus_RightSourceSwSV;
        private Galritra.Objects.StateVarsSwitch Bus_RightVcaCtrlSwSV;
        /// <summary>
        /// Set once in the constructor. Handlers read the channel mode, pan state and source switch
        /// from it, and bus width and mode from its Parent or MyDeviceManager.
        /// </summary>
        private Galritra.Objects.AudioObject parent;

        /// <summary>
        /// These getters return the owned variables' Data as last written, whether or not that
        /// value has reached the driver yet.
        /// </summary>
        public float LeftBusGain
        {
            get
            {
                return Bus_leftGainSV.Data;
            }
        }

        public byte Bus_LeftOnSw
        {
            get
            {
                return Bus_leftOnSwSV.Data;
            }
        }

        /// <summary>
        /// Outside the constructor, LeftBusSourceProperty, the two mode properties,
        /// BusWidthProperty and BusNumberProperty are written in this class only by
        /// BusToggleLeftSource. RightBusSourceProperty is set only by the constructor.
        /// </summary>
        public BusSource LeftBusSourceProperty { get; set; }

        public BusSource RightBusSourceProperty { get; set; }

        public StateVariableIDs.OutputChannelBusModes LeftBusModeProperty { get; set; }

        public StateVariableIDs.OutputChannelBusModes RightBusModeProperty { get; set; }

        public StateVariableIDs.OutputChannelBusWidths BusWidthProperty { get; set; }

        public ushort BusNumberProperty { get; set; }

        /// <summary>
        /// The setter writes and notifies the PTG switch and clears PanToAux. It does not call
        /// BusTogglePanToGroups, so the DSP routing does not change here.
        /// </summary>
        public byte PTG_Property
        {
            get { return Bus_leftPTGSV.Data; }
            set
            {
                PanToAux = false;
                Bus_leftPTGSV.Data = (value);
                Bus_leftPTGSV.NotifySubscriber();

            }
        }

        public float BusPan
        {
            get { return Bus_PanSV.Data; }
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
        /// When true, the on and level handlers skip reading the bus mode and use mix-minus.
        /// </summary>
        public bool TalkbackBusFlag { get; set; }

        /// <summary>
        /// VCA gain offsets passed with the level, pan and on calls. They start at Zero_dBs and are
        /// changed in this class only by the Adjust_* methods.
        /// </summary>
        public float BusVCA_Offset_Left { get; set; } = DspDriver.Zero_dBs;

        public float BusVCA_Offset_Right { get; set; } = DspDriver.Zero_dBs;
        #endregion
        #region constructor
        /// <summary>
        /// Builds the default state: pan 0, both on switches off, both sources post-fader, both VCA
        /// switches on, both levels at Min_dBs and PTG off. The two press-and-hold switches get
        /// false instead of ReSettableSV as their second argument. BusNumberProperty starts at 255
        /// until BusToggleLeftSource computes it.
        /// </summary>
        public InputBusObject(AudioObject p)
        {
            parent = p;
            TalkbackBusFlag = false;

            BusDriver = new BusDspDriver(parent);
            Bus_PanSV = new StateVarsDegree(0, BaseObject.ReSettableSV, false);
            Bus_leftOnSwSV = new StateVarsSwitch(Switch_OFF, BaseObject.ReSettableSV, false);
            Bus_leftSourceSwSV = new StateVarsSwitch((byte)BusSource.PostFaderBus, BaseObject.ReSettableSV, false);
            Bus_leftVcaCtrlSwSV = new StateVarsSwitch(Switch_ON, BaseObject.ReSettableSV, false);
            Bus_leftGainSV = new StateVarsGain(DspDriver.Min_dBs, BaseObject.ReSettableSV, false);
            Bus_leftPTGSV = new StateVarsSwitch(Switch_OFF, BaseObject.ReSettableSV, false);

            Bus_RightOnSwSV = new StateVarsSwitch(Switch_OFF, BaseObject.ReSettableSV, false);
            Bus_RightSourceSwSV = new StateVarsSwitch((byte)BusSource.PostFaderBus, BaseObject.ReSettableSV, false);
            Bus_RightVcaCtrlSwSV = new StateVarsSwitch(Switch_ON, BaseObject.ReSettableSV, false);
            Bus_RightGainSV = new StateVarsGain(DspDriver.Min_dBs, BaseObject.ReSettableSV, false);
            Bus_PressHoldLeftSv = new StateVarsSwitch(Switch_OFF, false, false);
            Bus_PressHoldRightSv = new StateVarsSwitch(Switch_OFF, false, false);
            LeftBusSourceProperty = BusSource.PostFaderBus;
            RightBusSourceProperty = BusSource.PostFaderBus;
            BusWidthProperty = StateVariableIDs.OutputChannelBusWidths.BusMonoWidth;
            BusNumberProperty = 255;

        }
        #endregion
    }

}
