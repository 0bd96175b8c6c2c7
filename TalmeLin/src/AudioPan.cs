/*
 * Holds the pan, width, balance, sub-pan, L/R offset and zeroing state variables of one mixer
 * channel. It turns changes to them into calls on an LCR pan DSP driver, the parent's monitor
 * section and the parent's group routing. The parent gets the variables through addSvToMap and the
 * handlers through one of the addPanSvToFunctionMap overloads. Handlers take only an ID and read
 * the variable's current Data, so a new value must be stored before its handler runs. Every
 * handler branches on the shared Pan_State and on whether the parent's exact type is InputChannel.
 * Process_PanState re-routes the driver's L, R and centre outputs and replays pan, sub-pan and
 * balance, while the zeroing and offset handlers write new positions back through SpoofDegree
 * objects aimed at the parent's own handle.
 */
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using System;
using System.Collections.Generic;
namespace TalmeLin
{
    /// <summary>
    /// Owned by one channel object held in parent. Any parent whose exact type is not InputChannel
    /// is cast to OutputChannel in the handlers, so a parent of any other type makes those casts
    /// throw InvalidCastException.
    /// </summary>
    public class AudioPan
    {
        /// <summary>
        /// Fixed DSP parameter IDs for the left, right and centre pan gains, passed to the driver
        /// both by the constructor and by SetParameters.
        /// </summary>
        private const BaseObject.DspParameterIDs PanLeftParam = (BaseObject.DspParameterIDs)128;
        private const BaseObject.DspParameterIDs PanRightParam = (BaseObject.DspParameterIDs)129;
        private const BaseObject.DspParameterIDs PanCentreParam = (BaseObject.DspParameterIDs)130;
        /// <summary>
        /// ID of the parent's state variable that Process_LR_LR_Offset reads as a StateVarsSwitch;
        /// the offset only moves the pans while that switch holds 5.
        /// </summary>
        private const ushort ChannelPanInputSvId = 1;

        /// <summary>
        /// Acted on only in the MB and SMB pan states (see process_Balance), and re-sent to the
        /// driver by MonoLeft and MonoRight for stereo-pan inputs.
        /// </summary>
        public StateVarsDegree Mix_BalanceSv;
        /// <summary>
        /// Main pan position in degrees. Process_PanValue resets anything outside -45 to 45 to 0.
        /// In the split states LLRRout and MMRRout it carries the left leg.
        /// </summary>
        public StateVarsDegree Mix_PanSv;
        /// <summary>
        /// Private, but the parent can still reach it through the map filled by addSvToMap; its
        /// value reaches the driver only in BothWithPan.
        /// </summary>
        private StateVarsPercentage Mix_WidthSv;
        /// <summary>
        /// Second pan position, used as the right leg in the split states and sent to groups with
        /// the sub-pan flag set to true.
        /// </summary>
        public StateVarsDegree Mix_SubPanSv;
        /// <summary>
        /// Offset control centred on 30. A value above 30 steps both legs right by 0.5 degree, and
        /// any other value steps them left. The handler puts it back to 30 after each step or
        /// refusal.
        /// </summary>
        public StateVarsDegree LR_LR_OffsetSv;
        /// <summary>
        /// Trigger only: its own value is never read, and the current Pan_State decides what
        /// Process_ZeroingPan resets.
        /// </summary>
        public StateVarsSwitch Zero_PanSv;
        public readonly LcrPanDspDriver PanDriver;
        /// <summary>
        /// Current pan state as a BaseObject.Pan_States byte. Process_PanState may rewrite it,
        /// LLRRout to MB and MMRRout to SMB, when an input is not in a stereo-pan mode.
        /// </summary>
        public StateVarsSwitch Pan_State;
        private AudioObject parent;
        private ushort SvBase;
        /// <summary>
        /// Read by Process_PanState, Process_PanValue, Process_SubPanValue and Process_ZeroingPan.
        /// It starts at the enum default and changes only through its setter, while process_Balance
        /// and SetPanStateInMonitor read the parent's own ChannelMode byte instead.
        /// </summary>
        public StateVariableIDs.InputChannelModes ChannelMode { get; set; }

        /// <summary>
        /// Initializes pan vars
        /// </summary>
        public AudioPan(AudioObject p, ushort SvOffset)
        {
            parent = p;
            SvBase = SvOffset;
            ChannelMode = default(StateVariableIDs.InputChannelModes);
            // Every variable starts at zero with both flags false, so Pan_State begins at value 0
            // until a real state is stored.
            Mix_PanSv = new StateVarsDegree(0f, false, false);
            Mix_WidthSv = new StateVarsPercentage(0f, false, false);
            Mix_BalanceSv = new StateVarsDegree(0f, false, false);
            Mix_SubPanSv = new StateVarsDegree(0f, false, false);
            Pan_State = new StateVarsSwitch(0, false, false);
            LR_LR_OffsetSv = new StateVarsDegree(0f, false, false);
            Zero_PanSv = new StateVarsSwitch(0, false, false);
            PanDriver = new LcrPanDspDriver();
            // The driver takes its module ID from the parent at construction, so the parent's
            // ModuleID must already be set when this runs.
            PanDriver.SetModuleID(this.parent.ModuleID);
            // Only a parent whose exact type is InputChannel gets parameter IDs and the
            // DspPanGaindata table here; subclasses fail this exact type test. Other parents can
            // get them through SetParameters.
            if (parent.GetType() == typeof(InputChannel))
            {
                PanDriver.SetParameterIDs((ushort)this.parent.ModuleID, DspDriver.DspPanGaindata, PanLeftParam, PanRightParam, PanCentreParam);
            }
        }

        /// <summary>
        /// Forwards a new gain address offset straight to the driver.
        /// </summary>
        public void updatePanGainAddresses(ushort newOffset)
        {
            PanDriver.UpDateGainAddress(newOffset);
        }

        /// <summary>
        /// Input-channel handler registration. The indexer replaces any handler already stored
        /// under an ID, so calling this after the WithoutLCR overload extends the map instead of
        /// throwing.
        /// </summary>
        public void addPanSvToFunctionMapWithLCR(Dictionary<StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Mix_PanSv] = Process_PanValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Mix_WidthSv] = Process_WidthValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Mix_BalanceSv] = process_Balance;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Mix_SubPanSv] = Process_SubPanValue;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Pan_StateSv] = Process_PanState;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LR_LR_OffsetSv] = Process_LR_LR_Offset;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Zero_PanSv] = Process_ZeroingPan;
        }

        /// <summary>
        /// Registers only the pan handler, so on such a channel width, balance, state, offset and
        /// zeroing IDs get no handler from this class.
        /// </summary>
        public void addPanSvToFunctionMapWithoutLCR(Dictionary<StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Mix_PanSv] = Process_PanValue;
        }

        /// <summary>
        /// Output-channel version; output channels have no sub-pan or L/R offset entry.
        /// </summary>
        public void addPanSvToFunctionMapWithLCR(Dictionary<StateVariableIDs.OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.Mix_PanSv] = Process_PanValue;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.Mix_WidthSv] = Process_WidthValue;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.Mix_BalanceSv] = process_Balance;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.Pan_StateSv] = Process_PanState;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.Zero_PanSv] = Process_ZeroingPan;
        }

        public void addPanSvToFunctionMapWithoutLCR(Dictionary<StateVariableIDs.OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.Mix_PanSv] = Process_PanValue;
        }

        /// <summary>
        /// Uses Add, which throws ArgumentException if any of these IDs is already in the map, so
        /// this can run only once per map.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> MapforSV)
        {
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.Mix_PanSv, Mix_PanSv);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.Mix_WidthSv, Mix_WidthSv);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.Mix_BalanceSv, Mix_BalanceSv);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.Mix_SubPanSv, Mix_SubPanSv);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.Pan_StateSv, Pan_State);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LR_LR_OffsetSv, LR_LR_OffsetSv);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.Zero_PanSv, Zero_PanSv);

        }

        /// <summary>
        /// Adds five of the seven variables to an output map, matching the IDs registered by the
        /// output handler overload.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.OutputChannelSvIds, StateVars> MapforSV)
        {
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.Mix_PanSv, Mix_PanSv);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.Mix_WidthSv, Mix_WidthSv);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.Mix_BalanceSv, Mix_BalanceSv);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.Pan_StateSv, Pan_State);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.Zero_PanSv, Zero_PanSv);
        }

        /// <summary>
        /// if mode is pan L or pan R balance the L and R
        /// Or update Pan Driver Values for PanLorR Chnanel modes
        /// </summary>
        public void process_Balance(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers are notified even when the state check below skips every driver and
            // group call.
            Mix_BalanceSv.NotifySubscriber();
            // Balance applies only in MB and SMB; in any other state the method ends after the
            // notification.
            if (this.Pan_State.Data == (byte)BaseObject.Pan_States.MB || Pan_State.Data == (byte)BaseObject.Pan_States.SMB)
            {
                // Input channels send the balance to one side only when the parent is in a
                // stereo-pan mode. In any other input mode neither the driver nor the monitor is
                // told, but groups still are.
                if (parent.GetType() == typeof(InputChannel))
                {
                    // Solo mode and channel mode are read from the parent here, not from this
                    // class's ChannelMode property.
                    byte ChannelSoloMode2 = ((InputChannel)this.parent).ChannelSoloMode;
                    byte ChannelMode2 = ((InputChannel)this.parent).ChannelMode;
                    if (ChannelMode2 == (byte)StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                    {
                        // A stereo-pan-L input drives the left balance on the driver and the
                        // monitor; the next branch does the same for the right.
                        this.PanDriver.LeftBalanceValueChanged(this.Mix_BalanceSv.Data);
                        ((InputChannel)this.parent).MonitorSection.LeftBalanceChangedValue(this.Mix_BalanceSv.Data, ChannelSoloMode2);
                    }
                    else if (ChannelMode2 == (byte)StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                    {
                        this.PanDriver.RightBalanceValueChanged(this.Mix_BalanceSv.Data);
                        ((InputChannel)this.parent).MonitorSection.RightBalanceChangedValue(this.Mix_BalanceSv.Data, ChannelSoloMode2);
                    }
                }
                else
                {
                    // Output channels always use the combined balance call and the solo mode held
                    // in the parent's ChannelSoloModeSv.
                    this.PanDriver.BalanceValueChanged(this.Mix_BalanceSv.Data);
                    byte ChannelSoloMode = ((OutputChannel)this.parent).ChannelSoloModeSv.Data;
                    ((OutputChannel)this.parent).MonitorSection.BalanceChangedValue(this.Mix_BalanceSv.Data, ChannelSoloMode);
                }
                // Runs for both parent types once the state check passes, passing the current
                // state along with the balance.
                this.parent.ProcessBalanceToGroups(this.Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
            }
        }

        /// <summary>
        /// Repositions pans by the offset step
        /// </summary>
        private void Process_LR_LR_Offset(ushort SvId, bool FromAutoMationFlag = false)
        {
            // Notified before anything else, so subscribers see the requested offset even if no
            // step is taken.
            LR_LR_OffsetSv.NotifySubscriber();
            // Steps only when the parent's switch at ChannelPanInputSvId holds 5. Inside this
            // branch the parent is treated as an InputChannel.
            if (((StateVarsSwitch)parent.getSV(ChannelPanInputSvId)).Data == 5)
            {
                // Pan_L and Pan_R are looked up in the parent's SvMap under the main pan and
                // sub-pan IDs.
                StateVars Pan_L, Pan_R;
                ((InputChannel)parent).SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Mix_PanSv, out Pan_L);//left
                ((InputChannel)parent).SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Mix_SubPanSv, out Pan_R);//right

                bool shouldReturn;
                float newRightPan;
                float newLeftPan;
                // GetCurrentPosition either writes the stepped values into both variables, or
                // leaves them unchanged, resets the offset and sets shouldReturn when a leg would
                // pass ±45.
                GetCurrentPosition(Pan_L, Pan_R, out newRightPan, out newLeftPan, out shouldReturn);
                if (shouldReturn) return;
                // Both legs and the parent's right mic gain variable are notified only after a
                // step has been accepted.
                Pan_L.NotifySubscriber();
                Pan_R.NotifySubscriber();
                ((InputChannel)parent).MicGainRightChannelSV.NotifySubscriber();

                // The new left position is also sent as a spoof bound to the parent's handle and
                // the Mix_PanSv ID. Every spoof here is sent in the same order: SetServer, Data,
                // SpoofData, SendSpoof.
                SpoofDegree SpoofLeftPan = new SpoofDegree(parent);
                SpoofLeftPan.SetServer(parent.Handle, (ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, parent.Handle);
                SpoofLeftPan.Data = newLeftPan;
                SpoofLeftPan.SpoofData();
                SpoofLeftPan.SendSpoof();

                // Same spoof sequence for the right leg under the Mix_SubPanSv ID.
                SpoofDegree SpoofRightPan = new SpoofDegree(parent);
                SpoofRightPan.SetServer(parent.Handle, (ushort)StateVariableIDs.InputChannelSvIds.Mix_SubPanSv, parent.Handle);
                SpoofRightPan.Data = newRightPan;
                SpoofRightPan.SpoofData();
                SpoofRightPan.SendSpoof();

                // Put back to the centre value 30, so the next move away from 30 is read as a new
                // one-step request.
                LR_LR_OffsetSv.Data = 30;
                LR_LR_OffsetSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Returns current position of LeftPan and RightPan SVs, can return after updating LR_LR_OffsetSv.
        /// </summary>
        private void GetCurrentPosition(StateVars SvLeftPan, StateVars SvRightPan, out float newRightPan, out float newLeftPan, out bool shouldReturn)
        {
            // Callers must check shouldReturn before using the out values, because on refusal they
            // hold positions that were never stored.
            shouldReturn = false;
            float LeftPan = ((StateVarsDegree)SvLeftPan).Data;
            float RightPan = ((StateVarsDegree)SvRightPan).Data;
            // Only the sign of the distance from 30 is used, so each call moves by exactly 0.5
            // degree. Example: Data 34 gives 4 and a step of +0.5, while Data 30 or below gives
            // -0.5.
            float offset = (LR_LR_OffsetSv.Data - 30);
            if (offset > 0)
                offset = 0.5f;
            else
                offset = -0.5f;
            // Both legs move by the same step. Example: left -10 and right 10 with +0.5 become
            // -9.5 and 10.5.
            newLeftPan = LeftPan + offset;
            newRightPan = RightPan + offset;
            if (offset >= 0)
            {
                // A move past 45 on either leg is refused as a whole. Example: with right at 44.8,
                // +0.5 gives 45.3 > 45, so neither leg moves and the offset goes back to 30.
                if (newLeftPan > 45 || newRightPan > 45)
                {
                    LR_LR_OffsetSv.Data = 30f;
                    LR_LR_OffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }
            else if (offset < 0)
            {
                // Mirror check for leftward steps: a leg at -44.8 would reach -45.3, so the step
                // is refused.
                if (newLeftPan < -45 || newRightPan < -45)
                {
                    LR_LR_OffsetSv.Data = 30f;
                    LR_LR_OffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }
            ((StateVarsDegree)SvLeftPan).Data = newLeftPan;
            ((StateVarsDegree)SvRightPan).Data = newRightPan;
        }

        public void Process_PanState(ushort SvId, bool FromAutoMationFlag = false)
        {
            // Most cases push the new state to groups for input channels, then set the driver's L,
            // R and centre route flags (1 on, 0 off). For input channels the flags depend on the
            // stereo-pan mode, and output channels take the same flags as a non-stereo input.
            switch ((BaseObject.Pan_States)Pan_State.Data)
            {
                // Every route is cleared, including the paired LR and LCR routes.
                case BaseObject.Pan_States.Off:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    this.PanDriver.RoutedLChanged(0);
                    this.PanDriver.RoutedRChanged(0);
                    this.PanDriver.RoutedCChanged(0);
                    this.PanDriver.RoutedLRChanged(0, 0);
                    this.PanDriver.RoutedLCRChanged(0);
                    break;
                // Only the centre route is on, whatever the channel mode.
                case BaseObject.Pan_States.LoutCout:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    this.PanDriver.RoutedLChanged(0);
                    this.PanDriver.RoutedRChanged(0);
                    this.PanDriver.RoutedCChanged(1);
                    break;
                // Left plus centre, except for a stereo-pan-R input, which keeps only the centre.
                case BaseObject.Pan_States.MonoAsPanLCentreMute:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(1);
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(1);
                        }
                        else
                        {
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(1);
                        }
                    }
                    else
                    {
                        this.PanDriver.RoutedLChanged(1);
                        this.PanDriver.RoutedRChanged(0);
                        this.PanDriver.RoutedCChanged(1);
                    }
                    break;
                // Right plus centre, except for a stereo-pan-L input, which keeps only the centre.
                case BaseObject.Pan_States.MonoAsPanRCentreMute:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(1);
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(1);
                        }
                        else
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(1);
                        }
                    }
                    else
                    {
                        this.PanDriver.RoutedLChanged(0);
                        this.PanDriver.RoutedRChanged(1);
                        this.PanDriver.RoutedCChanged(1);
                    }
                    break;
                // Left, right and centre outside the stereo-pan modes; each stereo-pan input keeps
                // only its own side plus centre.
                case BaseObject.Pan_States.MonoAsBothCentreMute:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(1);
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(1);
                        }
                        else
                        {
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(1);
                        }
                    }
                    else
                    {
                        this.PanDriver.RoutedLChanged(1);
                        this.PanDriver.RoutedRChanged(1);
                        this.PanDriver.RoutedCChanged(1);
                    }
                    break;
                // Only left is routed with the centre off, and a stereo-pan-R input has every
                // route off.
                case BaseObject.Pan_States.LoutRout:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(0);
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(0);
                        }
                        else
                        {
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedCChanged(0);
                        }
                    }
                    else
                    {
                        this.PanDriver.RoutedRChanged(0);
                        this.PanDriver.RoutedLChanged(1);
                        this.PanDriver.RoutedCChanged(0);
                    }
                    break;
                // Left and right without centre; each stereo-pan input keeps only its own side.
                case BaseObject.Pan_States.LoutMout:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(0);
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(0);
                        }
                        else
                        {
                            this.PanDriver.RoutedLChanged(1);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(0);
                        }
                    }
                    else
                    {
                        this.PanDriver.RoutedLChanged(1);
                        this.PanDriver.RoutedRChanged(1);
                        this.PanDriver.RoutedCChanged(0);
                    }
                    break;
                // Replays the pan value first, then turns on the paired LR and LCR routes and
                // sends the pan to the driver again with this state. Groups get only the balance
                // here, because for input channels Process_PanValue has already sent the pan.
                case BaseObject.Pan_States.BothWithPan:
                    Process_PanValue((ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, false);
                    this.PanDriver.RoutedLRChanged(1, 1);
                    this.PanDriver.RoutedLCRChanged(1);
                    this.PanDriver.PanValueChanged(this.Mix_PanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    break;
                // Centre route off. Stereo-pan inputs re-send their own side's balance instead of
                // changing routes; other modes route LR as (1, 0).
                case BaseObject.Pan_States.MonoLeft:
                    Process_PanValue((ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, false);
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    this.PanDriver.RoutedCChanged(0);
                    if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                    {
                        this.PanDriver.LeftBalanceValueChanged(this.Mix_BalanceSv.Data);
                    }
                    else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                    {
                        this.PanDriver.RightBalanceValueChanged(this.Mix_BalanceSv.Data);
                    }
                    else
                    {
                        this.PanDriver.RoutedLRChanged(1, 0);
                    }
                    break;
                // Same pattern as MonoLeft, but with the centre route on and LR routed as (1, 1).
                case BaseObject.Pan_States.MonoRight:
                    Process_PanValue((ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, false);
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    this.PanDriver.RoutedCChanged(1);
                    if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                    {
                        this.PanDriver.LeftBalanceValueChanged(this.Mix_BalanceSv.Data);
                    }
                    else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                    {
                        this.PanDriver.RightBalanceValueChanged(this.Mix_BalanceSv.Data);
                    }
                    else
                    {
                        this.PanDriver.RoutedLRChanged(1, 1);
                    }
                    break;
                // Right only with the centre off; a stereo-pan-L input has every route off.
                case BaseObject.Pan_States.LoutRcout:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(0);
                            this.PanDriver.RoutedCChanged(0);
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(0);
                        }
                        else
                        {
                            this.PanDriver.RoutedLChanged(0);
                            this.PanDriver.RoutedRChanged(1);
                            this.PanDriver.RoutedCChanged(0);
                        }
                    }
                    else
                    {
                        this.PanDriver.RoutedLChanged(0);
                        this.PanDriver.RoutedRChanged(1);
                        this.PanDriver.RoutedCChanged(0);
                    }
                    break;
                // Split state. Input channels replay both legs, then a stereo-pan input sends its
                // own leg: left uses Mix_PanSv, and right uses Mix_SubPanSv with the sub-pan flag
                // set. Output channels only get the centre route cleared.
                case BaseObject.Pan_States.LLRRout:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        Process_PanValue((ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, false);
                        Process_SubPanValue((ushort)StateVariableIDs.InputChannelSvIds.Mix_SubPanSv, false);
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                            this.PanDriver.PanValueChanged(this.Mix_PanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            parent.ProcessPanToGroups(Mix_SubPanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, true);
                            this.PanDriver.PanValueChanged(this.Mix_SubPanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                        }
                        else
                        {
                            // Outside the stereo-pan modes the split state is replaced by MB. The
                            // new value is stored in Pan_State, so the groups calls and the
                            // notification at the end all see MB.
                            this.Pan_State.Data = (byte)BaseObject.Pan_States.MB;
                            parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                            parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                            this.PanDriver.RoutedLRChanged(1, 0);
                        }
                    }
                    this.PanDriver.RoutedCChanged(0);
                    break;
                // Like LLRRout, but the legs are not replayed first, the centre route is on, and
                // the fallback state is SMB.
                case BaseObject.Pan_States.MMRRout:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                        {
                            parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                            this.PanDriver.PanValueChanged(this.Mix_PanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                        }
                        else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                        {
                            parent.ProcessPanToGroups(Mix_SubPanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, true);
                            this.PanDriver.PanValueChanged(this.Mix_SubPanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                        }
                        else
                        {
                            this.Pan_State.Data = (byte)BaseObject.Pan_States.SMB;
                            parent.ProcessPanToGroups(Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                            parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (BaseObject.Pan_States)this.Pan_State.Data);
                            this.PanDriver.RoutedLRChanged(1, 1);
                        }
                    }
                    this.PanDriver.RoutedCChanged(1);
                    break;
            }
            // These notifications run for every state, including values no case matches, and after
            // any rewrite of Pan_State above.
            this.Pan_State.NotifySubscriber();
            this.Mix_PanSv.NotifySubscriber();
            this.Mix_BalanceSv.NotifySubscriber();
            this.Mix_SubPanSv.NotifySubscriber();
            // The monitor is updated last, so it gets the final state.
            this.SetPanStateInMonitor();
        }

        public void Process_PanValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Out-of-range input is reset to centre, not clamped: 50 becomes 0, while exactly -45
            // or 45 is kept.
            if (Mix_PanSv.Data < -45 || Mix_PanSv.Data > 45)
            {
                Console.Write(String.Format("Fixing Channel Pan {0}", Mix_PanSv.Data));
                Mix_PanSv.Data = 0.0f;
            }
            Mix_PanSv.NotifySubscriber();
            // The driver and monitor change only in states that carry a pan position; other states
            // go straight to the group update at the end.
            if (Pan_State.Data == (byte)BaseObject.Pan_States.BothWithPan || Pan_State.Data == (byte)BaseObject.Pan_States.MB || Pan_State.Data == (byte)BaseObject.Pan_States.MMRRout || Pan_State.Data == (byte)BaseObject.Pan_States.LLRRout || Pan_State.Data == (byte)BaseObject.Pan_States.SMB)
            {
                if (parent.GetType() == typeof(InputChannel))
                {
                    // In a split state each stereo-pan input drives its own leg, so a stereo-pan-R
                    // input sends Mix_SubPanSv even though this handler is for the main pan.
                    bool splitPan = Pan_State.Data == (byte)BaseObject.Pan_States.LLRRout || Pan_State.Data == (byte)BaseObject.Pan_States.MMRRout;
                    if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn && splitPan)
                    {
                        this.PanDriver.PanValueChanged(this.Mix_PanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                    }
                    else if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn && splitPan)
                    {
                        this.PanDriver.PanValueChanged(this.Mix_SubPanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                    }
                    else if (Pan_State.Data == (byte)BaseObject.Pan_States.BothWithPan || Pan_State.Data == (byte)BaseObject.Pan_States.MB || Pan_State.Data == (byte)BaseObject.Pan_States.SMB)
                    {
                        if (!(this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn || this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn))
                            this.PanDriver.PanValueChanged(this.Mix_PanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                    }
                }
                else
                {
                    // Output channels send the main pan to the driver in every pan-carrying state.
                    this.PanDriver.PanValueChanged(this.Mix_PanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                }
                // The monitor gets the main pan with the parent's solo mode. Input channels also
                // send it to groups here.
                if (parent.GetType() == typeof(InputChannel))
                {
                    byte ChannelSoloMode = ((InputChannel)this.parent).ChannelSoloMode;
                    ((InputChannel)this.parent).MonitorSection.PanChangedValue(this.Mix_PanSv.Data, ChannelSoloMode);
                    this.parent.ProcessPanToGroups(this.Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
                }
                else
                {
                    byte ChannelSoloMode = ((OutputChannel)this.parent).ChannelSoloModeSv.Data;
                    ((OutputChannel)this.parent).MonitorSection.PanChangedValue(this.Mix_PanSv.Data, ChannelSoloMode);
                }
            }
            // Input channels send the pan to groups in every pan state, including the states
            // skipped above.
            if (parent.GetType() == typeof(InputChannel))
            {
                this.parent.ProcessPanToGroups(this.Mix_PanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, false);
            }
        }

        public void Process_SubPanValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers are notified before any state or mode check.
            Mix_SubPanSv.NotifySubscriber();
            if (parent.GetType() == typeof(InputChannel))
            {
                // An input channel passes the sub-pan to the driver only when it is a stereo-pan-R
                // input in a split state.
                if (this.ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn && (Pan_State.Data == (byte)BaseObject.Pan_States.LLRRout || Pan_State.Data == (byte)BaseObject.Pan_States.MMRRout))
                {
                    this.PanDriver.PanValueChanged(this.Mix_SubPanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
                }
            }
            else
            {
                // Output channels send the sub-pan to the driver whatever the pan state.
                this.PanDriver.PanValueChanged(this.Mix_SubPanSv.Data, (BaseObject.Pan_States)(this.Pan_State.Data));
            }
            if (parent.GetType() == typeof(InputChannel))
            {
                // Group update with the sub-pan flag set to true, done in every state.
                this.parent.ProcessPanToGroups(this.Mix_SubPanSv.Data, (BaseObject.Pan_States)this.Pan_State.Data, true);
            }
            
        }

        /// <summary>
        /// Tells the parent's monitor section the current pan state with the solo mode and status.
        /// Stereo-pan inputs, left and right alike, use StereoPanState, which also takes the
        /// balance; every other parent uses PanState.
        /// </summary>
        public void SetPanStateInMonitor()
        {
            if (parent.GetType() == typeof(InputChannel))
            {
                byte ChannelSoloMode = ((InputChannel)this.parent).ChannelSoloMode;
                byte ChannelSoloStatus = ((InputChannel)this.parent).ChannelSoloStatus;
                byte ChannelMode = ((InputChannel)this.parent).ChannelMode;
                if (ChannelMode == (byte)StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn)
                {
                    ((InputChannel)this.parent).MonitorSection.StereoPanState(this.Pan_State.Data, ChannelSoloMode, ChannelSoloStatus, Mix_BalanceSv.Data);
                }
                else if (ChannelMode == (byte)StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                {
                    ((InputChannel)this.parent).MonitorSection.StereoPanState(this.Pan_State.Data, ChannelSoloMode, ChannelSoloStatus, Mix_BalanceSv.Data);
                }
                else
                {
                    ((InputChannel)this.parent).MonitorSection.PanState(this.Pan_State.Data, ChannelSoloMode, ChannelSoloStatus);
                }
            }
            else
            {
                // Output channels take the solo mode from ChannelSoloModeSv and the status from
                // OutputSoloStatus.
                byte ChannelSoloMode = ((OutputChannel)this.parent).ChannelSoloModeSv.Data;
                byte ChannelSoloStatus = ((OutputChannel)this.parent).OutputSoloStatus;
                ((OutputChannel)this.parent).MonitorSection.PanState(this.Pan_State.Data, ChannelSoloMode, ChannelSoloStatus);
            }
        }

        /// <summary>
        /// Re-targets the driver at a module and gain table, using the class's left, right and
        /// centre parameter ID constants.
        /// </summary>
        public void SetParameters(ushort ModuleNo, DspDriver.FgpaGainData[] datatable, BaseObject.DspParameterIDs left, BaseObject.DspParameterIDs right, BaseObject.DspParameterIDs centre)
        {
            PanDriver.SetParameterIDs(ModuleNo, datatable, PanLeftParam, PanRightParam, PanCentreParam);
        }

        /// <summary>
        /// Width reaches the driver and the monitor only in BothWithPan; in other states only
        /// subscribers are notified.
        /// </summary>
        public void Process_WidthValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            Mix_WidthSv.NotifySubscriber();
            if (this.Pan_State.Data == (byte)BaseObject.Pan_States.BothWithPan)
            {
                this.PanDriver.WidthValueChanged(this.Mix_WidthSv.Data);
                byte ChannelSoloMode;
                if (parent.GetType() == typeof(InputChannel))
                {
                    ChannelSoloMode = ((InputChannel)this.parent).ChannelSoloMode;
                    ((InputChannel)this.parent).MonitorSection.WidthChangedValue(this.Mix_WidthSv.Data, ChannelSoloMode);
                }
                else
                {
                    ChannelSoloMode = ((OutputChannel)this.parent).ChannelSoloModeSv.Data;
                    ((OutputChannel)this.parent).MonitorSection.WidthChangedValue(this.Mix_WidthSv.Data, ChannelSoloMode);
                }
            }
        }

        /// <summary>
        /// Resets positions according to the pan state. Each new value is stored locally with a
        /// notification and also sent as a spoof to the parent's handle. States that no case
        /// matches change nothing.
        /// </summary>
        public void Process_ZeroingPan(ushort SvID, bool FromAutoMationFlag = false)
        {
            switch ((BaseObject.Pan_States)Pan_State.Data)
            {
                // States that only set routes reset the main pan to 0, and only on input channels;
                // output channels in these states are left unchanged.
                case BaseObject.Pan_States.Off:
                case BaseObject.Pan_States.LoutCout:
                case BaseObject.Pan_States.MonoAsPanLCentreMute:
                case BaseObject.Pan_States.MonoAsPanRCentreMute:
                case BaseObject.Pan_States.MonoAsBothCentreMute:
                case BaseObject.Pan_States.LoutRout:
                case BaseObject.Pan_States.LoutMout:
                case BaseObject.Pan_States.LoutRcout:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        SpoofDegree spoofPan = new SpoofDegree(parent);
                        spoofPan.SetServer(parent.Handle, (ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, parent.Handle);
                        spoofPan.Data = 0.0f;
                        spoofPan.SpoofData();
                        spoofPan.SendSpoof();
                        Mix_PanSv.Data = 0.0f;
                        this.Mix_PanSv.NotifySubscriber();
                    }
                    break;
                case BaseObject.Pan_States.MB:
                case BaseObject.Pan_States.SMB:
                case BaseObject.Pan_States.BothWithPan:
                    // Stereo-pan modes zero the balance, the value process_Balance drives in those
                    // modes; every other mode zeroes the main pan.
                    if (ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanLMonoIn || ChannelMode == StateVariableIDs.InputChannelModes.StereoPanAsPanRMonoIn)
                    {
                        SpoofDegree spoofBalabce = new SpoofDegree(parent);
                        spoofBalabce.SetServer(parent.Handle, (ushort)StateVariableIDs.InputChannelSvIds.Mix_BalanceSv, parent.Handle);
                        spoofBalabce.Data = 0.0f;
                        spoofBalabce.SpoofData();
                        spoofBalabce.SendSpoof();
                        Mix_BalanceSv.Data = 0.0f;
                        this.Mix_BalanceSv.NotifySubscriber();
                    }
                    else
                    {
                        SpoofDegree spoofPan = new SpoofDegree(parent);
                        spoofPan.SetServer(parent.Handle, (ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, parent.Handle);
                        spoofPan.Data = 0.0f;
                        spoofPan.SpoofData();
                        spoofPan.SendSpoof();
                        Mix_PanSv.Data = 0.0f;
                        this.Mix_PanSv.NotifySubscriber();
                    }
                    break;
                // Split states are spread fully instead of centred: left leg to -45 and right leg
                // to 45, the edge values that Process_PanValue keeps and GetCurrentPosition
                // accepts.
                case BaseObject.Pan_States.LLRRout:
                case BaseObject.Pan_States.MMRRout:
                    Mix_PanSv.Data = -45.0f;
                    this.Mix_PanSv.NotifySubscriber();
                    SpoofDegree spoofPanLeft = new SpoofDegree(parent);
                    spoofPanLeft.SetServer(parent.Handle, (ushort)StateVariableIDs.InputChannelSvIds.Mix_PanSv, parent.Handle);
                    spoofPanLeft.Data = -45.0f;
                    spoofPanLeft.SpoofData();
                    spoofPanLeft.SendSpoof();
                    Mix_SubPanSv.Data = 45.0f;
                    this.Mix_SubPanSv.NotifySubscriber();
                    SpoofDegree spoofPanRight = new SpoofDegree(parent);
                    spoofPanRight.SetServer(parent.Handle, (ushort)StateVariableIDs.InputChannelSvIds.Mix_SubPanSv, parent.Handle);
                    spoofPanRight.Data = 45.0f;
                    spoofPanRight.SpoofData();
                    spoofPanRight.SendSpoof();
                    break;
            }
        }
    }
}
