/*
 * Keeps the pan, width, balance, sub-pan, offset, zero-pan and pan-state values for one channel
 * owned by an AudioObject, and turns changes to them into calls on an LcrPanDspDriver, the
 * parent's monitor section and the parent's group processing. A channel registers the Process_
 * handlers into its command map and the state variables into its automation map; when a value
 * arrives, the matching handler reads Pan_State and the channel mode to decide which driver and
 * monitor calls to make. Most handlers branch on whether the parent's exact runtime type is
 * InputChannel, and several cast any other parent to OutputChannel. Process_PanState is the
 * central switch: it sets routing flags, may re-run the pan handlers, then notifies subscribers
 * and refreshes the monitor through SetPanStateInMonitor.
 */
using System;
using System.Collections.Generic;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
using static Galritra.Objects.BaseObject;

namespace TalmeLin
{
    /// <summary>
    /// This class is an object to keep all the state variables and functions required for an AudioObjects Panning and Balance
    /// </summary>
    public class AudioPan
    {
        #region State variables

        /// <summary>
        /// State vars for mix pan, width and balance
        /// </summary>
        #region SVs
        public StateVarsDegree Mix_BalanceSv;

        /// <summary>
        /// Main pan angle. Process_PanValue resets it to 0 when it is outside -45..45; zeroing sets
        /// it to 0, or to -45 in the left/right panning states.
        /// </summary>
        public StateVarsDegree Mix_PanSv;

        /// <summary>
        /// Has no access modifier, so it is private; outside code reaches it only through the map
        /// filled by addSvToMap. It is applied to the driver only while Pan_State is Stereo.
        /// </summary>
        StateVarsPercentage Mix_WidthSv;

        /// <summary>
        /// Second pan angle, sent to the driver for StereoR input channels in the left/right
        /// panning states and passed to group processing with the extra true argument.
        /// </summary>
        public StateVarsDegree Mix_SubPanSv;

        /// <summary>
        /// How far this value is from 30 selects the direction of a 0.5 step in GetCurrentPosition;
        /// the value is put back to 30 after every step or refused step.
        /// </summary>
        public StateVarsDegree LR_LR_OffsetSv;

        /// <summary>
        /// Registered with Process_ZeroingPan in the command maps; its own Data is not read
        /// anywhere in this class.
        /// </summary>
        public StateVarsSwitch Zero_PanSv;

        #endregion SVs

        #endregion State variables

        #region Objects

        /// <summary>
        /// Created once in the constructor; every routing, pan, balance and width change in this
        /// class ends up as a call on it.
        /// </summary>
        public readonly LcrPanDspDriver PanDriver;

        /// <summary>
        /// Holds a Pan_States value as a byte and selects the behaviour of every handler.
        /// Process_PanState can overwrite it for non-stereo input channels in the left/right
        /// panning states.
        /// </summary>
        public StateVarsSwitch Pan_State;

        /// <summary>
        /// Owner of this pan; its exact runtime type selects the input or output path, and its
        /// Handle and ModuleID are used for spoofs and the driver.
        /// </summary>
        private AudioObject parent;

        /// <summary>
        /// Set from the constructor's SvOffset argument.
        /// </summary>
        private UInt16 SvBase;

        /// <summary>
        /// Starts as Normal. Process_PanState, Process_PanValue, Process_SubPanValue and
        /// Process_ZeroingPan compare this property, whereas process_Balance and
        /// SetPanStateInMonitor read the parent's own ChannelMode byte instead.
        /// </summary>
        public InputChannelModes ChannelMode { get; set; }

        #endregion Objects

        #region Constructors / Constructor helpers

        /// <summary>
        /// Constructor added AudioObject as a parameter so we can get module Id.
        /// </summary>
        /// <param name="p"></param>
        public AudioPan(AudioObject p, UInt16 SvOffset)
        {
            // The parent must be set before the driver setup below, which reads its ModuleID and
            // type.
            parent = p;
            SvBase = SvOffset;
            //initialise channel mode to normal.
            ChannelMode = InputChannelModes.Normal;

            // All state variables start at 0 with both flags false, so a new channel begins
            // centred with Pan_State 0.
            Mix_PanSv = new StateVarsDegree(0.0f, false, false);
            Mix_WidthSv = new StateVarsPercentage(0.0f, false, false);
            Mix_BalanceSv = new StateVarsDegree(0.0f, false, false);
            Mix_SubPanSv = new StateVarsDegree(0.0f, false, false);

            Pan_State = new StateVarsSwitch(0, false, false);
            LR_LR_OffsetSv = new StateVarsDegree(0, false, false);
            Zero_PanSv = new StateVarsSwitch(0, false, false);

            // The driver gets the module ID for every parent, but parameter IDs only when the
            // parent is exactly an InputChannel; for any other parent this constructor sets none,
            // and SetParameters can set them later.
            PanDriver = new LcrPanDspDriver();
            PanDriver.SetModuleID(parent.ModuleID);
            if (parent.GetType() == typeof(InputChannel))
                PanDriver.SetParameterIDs((UInt16)parent.ModuleID, DspDriver.DspPanGaindata, DspParameterIDs.LeftPanDataaddress, DspParameterIDs.RightPanDataaddress, DspParameterIDs.CentrePanDataaddress);
        }

        #endregion Constructors / Constructor helpers

        #region Functions

        /// <summary>
        /// Passes the new offset straight to the driver's gain-address update; nothing is stored
        /// here.
        /// </summary>
        public void updatePanGainAddresses(ushort newOffset)
        {
            PanDriver.UpDateGainAddress(newOffset);
        }

        /// <summary>
        /// Adds pan statevars to the function map.
        /// </summary>
        /// <param name="SvFunctionMap"></param>
        public void addPanSvToFunctionMapWithLCR(Dictionary<InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            // The indexer overwrites existing entries, so calling this after the WithoutLCR
            // variant, or twice, simply replaces handlers rather than throwing. Seven IDs are
            // registered, including sub-pan and the LR offset, which exist only for input
            // channels.
            SvFunctionMap[InputChannelSvIds.Mix_PanValueSv] = Process_PanValue;
            SvFunctionMap[InputChannelSvIds.Mix_WidthSv] = Process_WidthValue;
            SvFunctionMap[InputChannelSvIds.Mix_BalanceSv] = process_Balance;
            SvFunctionMap[InputChannelSvIds.Mix_SubPanSv] = Process_SubPanValue;
            SvFunctionMap[InputChannelSvIds.Mix_PanStateSv] = Process_PanState;
            SvFunctionMap[InputChannelSvIds.Mix_LR_LR_Offset_Sv] = Process_LR_LR_Offset;
            SvFunctionMap[InputChannelSvIds.Mix_ZeroPanSv] = Process_ZeroingPan;
        }

        /// <summary>
        /// Registers only the pan-value handler; handlers already in the map for the other pan IDs
        /// are left as they were.
        /// </summary>
        public void addPanSvToFunctionMapWithoutLCR(Dictionary<InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[InputChannelSvIds.Mix_PanValueSv] = Process_PanValue;
        }
        /// <summary>
        /// Adds pan statevars to function map.
        /// </summary>
        /// <param name="SvFunctionMap"></param>
        public void addPanSvToFunctionMapWithLCR(Dictionary<OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            // The output form registers five handlers; output channels have no sub-pan or LR
            // offset IDs.
            SvFunctionMap[OutputChannelSvIds.Mix_PanValueSv] = Process_PanValue;
            SvFunctionMap[OutputChannelSvIds.Mix_WidthSv] = Process_WidthValue;
            SvFunctionMap[OutputChannelSvIds.Mix_BalanceSv] = process_Balance;
            SvFunctionMap[OutputChannelSvIds.Mix_PanStateSv] = Process_PanState;
            SvFunctionMap[OutputChannelSvIds.Mix_ZeroPanSv] = Process_ZeroingPan;
        }
        

        /// <summary>
        /// Output counterpart of the pan-only registration; other entries in the map are untouched.
        /// </summary>
        public void addPanSvToFunctionMapWithoutLCR(Dictionary<OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[OutputChannelSvIds.Mix_PanValueSv] = Process_PanValue;
        }
        /// <summary>
        /// Adds pan statevars to a map that keeps track of changes for automation
        /// </summary>
        /// <param name="MapforSV"></param>
        public void addSvToMap(Dictionary<InputChannelSvIds, StateVars> MapforSV)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so this must run once
            // per map and only on a map that does not already hold these IDs.
            MapforSV.Add(InputChannelSvIds.Mix_PanValueSv, Mix_PanSv);
            MapforSV.Add(InputChannelSvIds.Mix_WidthSv, Mix_WidthSv);
            MapforSV.Add(InputChannelSvIds.Mix_BalanceSv, Mix_BalanceSv);
            MapforSV.Add(InputChannelSvIds.Mix_SubPanSv, Mix_SubPanSv);
            MapforSV.Add(InputChannelSvIds.Mix_PanStateSv, Pan_State);
            MapforSV.Add(InputChannelSvIds.Mix_LR_LR_Offset_Sv, LR_LR_OffsetSv);
            MapforSV.Add(InputChannelSvIds.Mix_ZeroPanSv, Zero_PanSv);
        }
        /// <summary>
        /// /// Adds pan statevars to a map that keeps track of changes for automation
        /// </summary>
        /// <param name="MapforSV"></param>
        public void addSvToMap(Dictionary<OutputChannelSvIds, StateVars> MapforSV)
        {
            // Same duplicate-key rule as the input form; five state variables are added, matching
            // the five output handlers.
            MapforSV.Add(OutputChannelSvIds.Mix_PanValueSv, Mix_PanSv);
            MapforSV.Add(OutputChannelSvIds.Mix_WidthSv, Mix_WidthSv);
            MapforSV.Add(OutputChannelSvIds.Mix_BalanceSv, Mix_BalanceSv);
            MapforSV.Add(OutputChannelSvIds.Mix_PanStateSv, Pan_State);
            MapforSV.Add(OutputChannelSvIds.Mix_ZeroPanSv, Zero_PanSv);
        }

        /// <summary>
        /// Subscribers are notified for every balance change, but the driver, monitor and groups
        /// hear of it only while Pan_State is Mono_StereoBalance or Mono_StereoBalanceLCR.
        /// </summary>
        public void process_Balance(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            Mix_BalanceSv.NotifySubscriber();
            if (Pan_State.Data == (byte)(Pan_States.Mono_StereoBalance) || Pan_State.Data == (byte)(Pan_States.Mono_StereoBalanceLCR))
            {
                // For an input channel the parent's ChannelMode decides which half gets the
                // balance; if it is neither StereoL nor StereoR, no driver or monitor call is
                // made, though the group call below still runs.
                if (parent.GetType() == typeof(InputChannel))
                {
                    // The input channel's solo mode is forwarded to the monitor alongside the
                    // balance value.
                    byte ChannelSoloStatus;
                    ChannelSoloStatus = ((InputChannel)parent).ChannelSoloMode;
                    //there will only be on interface that can do balance with Left_right its stereo interface
                    Byte pan_MonitorImage;
                    pan_MonitorImage = ((InputChannel)parent).ChannelMode;
                    if (pan_MonitorImage == (byte)InputChannelModes.StereoL)
                    {
                        // A StereoL channel sends the balance as the left-side value to both the
                        // driver and the monitor.
                        PanDriver.LeftBalanceValueChanged(Mix_BalanceSv.Data);

                        ((InputChannel)parent).MonitorSection.LeftBalanceChangedValue(this.Mix_BalanceSv.Data, ChannelSoloStatus);
                    }
                    else if (pan_MonitorImage == (byte)InputChannelModes.StereoR)
                    {
                        // A StereoR channel sends the same balance value as the right-side value.
                        PanDriver.RightBalanceValueChanged(Mix_BalanceSv.Data);

                        ((InputChannel)parent).MonitorSection.RightBalanceChangedValue(this.Mix_BalanceSv.Data, ChannelSoloStatus);
                    }
                }
                else
                {
                    // Any other parent is treated as an OutputChannel and gets the single,
                    // non-sided balance call.
                    PanDriver.BalanceValueChanged(Mix_BalanceSv.Data);
                    byte ChannelSoloStatus = ((OutputChannel)parent).ChannelSoloModeSv.Data;
                    ((OutputChannel)parent).MonitorSection.BalanceChangedValue(this.Mix_BalanceSv.Data, ChannelSoloStatus);
                }
                // Runs for both parent types whenever the state test above passed, passing the
                // current state so groups can apply it.
                parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);

            }

        }
       
        /// <summary>
        /// Handles one nudge of the offset control. It acts only when the switch returned by
        /// parent.getSV(1) holds Mono_Balance; that value is cast to StateVarsSwitch, so any other
        /// type throws InvalidCastException. The parent is cast to InputChannel without a type
        /// check.
        /// </summary>
        void Process_LR_LR_Offset(UInt16 SvId, bool FromAutoMationFlag = false)
        {
            Console.WriteLine("Process_LR_LR_Offset");
            LR_LR_OffsetSv.NotifySubscriber();
            var state = parent.getSV(1);
            if(((StateVarsSwitch)state).Data == (byte)Pan_States.Mono_Balance)
            {
                ((InputChannel)parent).SvMap.TryGetValue(InputChannelSvIds.Mix_PanValueSv, out var svLeftPan);
                ((InputChannel)parent).SvMap.TryGetValue(InputChannelSvIds.Mix_SubPanSv, out var svRightPan);
                // Moves both pan values by 0.5 in place; when either would pass ±45 it resets the
                // offset and sets shouldReturn, and nothing further is sent.
                GetCurrentPosition(svLeftPan, svRightPan, out var currentRightPan, out var currentLeftPan, out var shouldReturn);
                if (shouldReturn)
                    return;

                // Notified after GetCurrentPosition has written the new values into them.
                svLeftPan.NotifySubscriber();
                svRightPan.NotifySubscriber();
                ((InputChannel)parent).MicGainRightChannelSV.NotifySubscriber();


                // Builds a spoof for the parent's Mix_PanValueSv and sends the new left value
                // through SpoofData and SendSpoof; the second spoof below does the same for
                // Mix_SubPanSv with the right value.
                var lspoof = new SpoofDegree(parent);
                lspoof.SetServer(parent.Handle, (UInt16)InputChannelSvIds.Mix_PanValueSv, parent.Handle);

                lspoof.Data = currentLeftPan;

                lspoof.SpoofData();
                lspoof.SendSpoof();

                lspoof = new SpoofDegree(parent);
                lspoof.SetServer(parent.Handle, (UInt16)InputChannelSvIds.Mix_SubPanSv, parent.Handle);

                lspoof.Data = currentRightPan;

                lspoof.SpoofData();
                lspoof.SendSpoof();

                // Putting the offset back to 30 makes every later change read as a fresh step. For
                // example, an offset of 31 gives one +0.5 step, then returns to 30.
                this.LR_LR_OffsetSv.Data = 30.0f;
                LR_LR_OffsetSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// The step direction comes only from the sign of LR_LR_OffsetSv.Data - 30, never from its
        /// size. For example, offset 31 with pans 10 and 20 gives 10.5 and 20.5; offset 30 gives a
        /// difference of 0, which counts as negative, so 9.5 and 19.5. Both out values are assigned
        /// before any early return, so callers always receive them.
        /// </summary>
        private void GetCurrentPosition(StateVars SvLeftPan, StateVars SvRightPan, out float newRightPan, out float newLeftPan,
            out bool shouldReturn)
        {
            shouldReturn = false;
            var currentLeftPan = ((StateVarsDegree)SvLeftPan).Data;
            var currentRightPan = ((StateVarsDegree)SvRightPan).Data;

            // The variable first holds the distance from 30 and is then replaced by the step size.
            var decrement = this.LR_LR_OffsetSv.Data - 30;
            if (decrement > 0)
            {
                decrement = 0.5f;
            }
            else
            {
                decrement = -0.5f;
            }

            newLeftPan = currentLeftPan + decrement;
            newRightPan = currentRightPan + decrement;

            // The step is only ever +0.5 or -0.5, so this simply tests the direction.
            if (decrement >= 0)
            {
                // Either side passing +45 refuses the whole step: with left at 45, 45.5 > 45, so
                // neither pan changes, the offset is reset and the caller is told to stop.
                if (newLeftPan > 45 || newRightPan > 45)
                {
                    this.LR_LR_OffsetSv.Data = 30f;
                    LR_LR_OffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }
            else
            {
                // The negative direction mirrors this with -45; both pans are left unchanged.
                if (newLeftPan < -45 || newRightPan < -45)
                {
                    this.LR_LR_OffsetSv.Data = 30f;
                    LR_LR_OffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }

            // pan the indiviudal channels to route two mono pan new angle.
            ((StateVarsDegree)SvLeftPan).Data = newLeftPan;
            ((StateVarsDegree)SvRightPan).Data = newRightPan;
        }
        /// <summary>
        /// Applies Pan_State to the driver's routing. Input channels in most states first get pan
        /// and balance sent to groups. A value matching no case skips the switch, but the
        /// notifications and monitor refresh at the end still run.
        /// </summary>
        public void Process_PanState(UInt16 SvId, bool FromAutoMationFlag = false)
        {
            switch (Pan_State.Data)
            {
                // Normal clears all five routes, including the combined LR and LCR ones, which
                // only Normal and Stereo set here.
                case (byte)Pan_States.Normal:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    // Output parents reach the routing calls too; only the group calls are limited
                    // to input channels.
                    PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                    PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                    PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                    PanDriver.RoutedLRChanged(((byte)Output_Routing.No), ((byte)Output_Routing.No));
                    PanDriver.RoutedLCRChanged(((byte)Output_Routing.No));
                    
                    break;
                // Left_Mono sets C only, for every parent and channel mode.
                case (byte)Pan_States.Left_Mono:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                    PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                    PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                    break;
                // Mono_Balance sets L and C, except for a StereoR input channel, which gets C
                // only.
                case (byte)Pan_States.Mono_Balance:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        // Here and in the later cases this pan's ChannelMode property is compared,
                        // not the parent's ChannelMode byte.
                        if (ChannelMode == InputChannelModes.StereoL)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                        else if (ChannelMode == InputChannelModes.StereoR)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                        else
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                    } else
                    {
                        PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                        PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                    }                
                    break;
                // Right_Mono sets R and C, except for a StereoL input channel, which gets C only.
                case (byte)Pan_States.Right_Mono:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (ChannelMode == InputChannelModes.StereoL)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                        else if (ChannelMode == InputChannelModes.StereoR)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                        else
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                    }
                    else
                    {
                        PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                        PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                    }
                    break;
                // LCR_Mono sets all three for non-stereo input and output channels; a StereoL
                // channel gets L and C, a StereoR channel R and C.
                case (byte)Pan_States.LCR_Mono:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (ChannelMode == InputChannelModes.StereoL)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                        else if (ChannelMode == InputChannelModes.StereoR)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                        else
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                        }
                    }
                    else
                    {
                        PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                    }
                    break;
                // Left sets L only; a StereoR input channel ends with all three routes off.
                case (byte)Pan_States.Left:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (ChannelMode == InputChannelModes.StereoL)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                        else if (ChannelMode == InputChannelModes.StereoR)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                        else
                        {
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                    } else
                    {
                        PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                        PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                    }                    
                    break;
                // Right sets L and R for non-stereo input and output channels; a StereoL input
                // gets L only, a StereoR input R only; C is off in all branches.
                case (byte)Pan_States.Right:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (ChannelMode == InputChannelModes.StereoL)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));

                        }
                        else if (ChannelMode == InputChannelModes.StereoR)
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                        else
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                    } else
                    {
                        PanDriver.RoutedLChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                    }
                    break;
                // Process_PanValue does not read its SvID, so the input-channel ID passed here is
                // harmless for output parents. It runs first so the pan is range-checked before
                // the driver calls below.
                case (byte)Pan_States.Stereo:
                    Process_PanValue((UInt16)InputChannelSvIds.Mix_PanValueSv);
                    PanDriver.RoutedLRChanged(((byte)Output_Routing.Yes), ((byte)Output_Routing.Yes));

                    PanDriver.RoutedLCRChanged(((byte)Output_Routing.Yes));
                    PanDriver.PanValueChanged(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    break;
                // C is turned off. Stereo halves send the balance to their side of the driver;
                // other channel modes get combined routing L Yes, R No.
                case (byte)Pan_States.Mono_StereoBalance:
                    Process_PanValue((UInt16)InputChannelSvIds.Mix_PanValueSv);
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                    if (ChannelMode == (InputChannelModes.StereoL))
                    {
                        PanDriver.LeftBalanceValueChanged(Mix_BalanceSv.Data);
                    }
                    else if (ChannelMode == (InputChannelModes.StereoR))
                    {
                        PanDriver.RightBalanceValueChanged(Mix_BalanceSv.Data);
                    }
                    else
                    {
                        PanDriver.RoutedLRChanged(((byte)Output_Routing.Yes), ((byte)Output_Routing.No));
                    }

                    break;
                // Differs from Mono_StereoBalance only in turning C on and setting the combined
                // routing to Yes, Yes.
                case (byte)Pan_States.Mono_StereoBalanceLCR:
                    Process_PanValue((UInt16)InputChannelSvIds.Mix_PanValueSv);
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                    if (ChannelMode == (InputChannelModes.StereoL))
                    {
                        PanDriver.LeftBalanceValueChanged(Mix_BalanceSv.Data);
                    }
                    else if (ChannelMode == (InputChannelModes.StereoR))
                    {
                        PanDriver.RightBalanceValueChanged(Mix_BalanceSv.Data);
                    }
                    else
                    {
                        PanDriver.RoutedLRChanged(((byte)Output_Routing.Yes),((byte)Output_Routing.Yes));

                    }
                    break;
                    
                // Centre sets R only for non-stereo input channels, StereoR input channels and
                // output channels; a StereoL input ends with all three routes off.
                case (byte)Pan_States.Centre:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                        parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                    }
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (ChannelMode == (InputChannelModes.StereoL))
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                        else if (ChannelMode == (InputChannelModes.StereoR))
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                        else
                        {
                            PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                            PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                            PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                        }
                    } else
                    {
                        PanDriver.RoutedLChanged(((byte)Output_Routing.No));
                        PanDriver.RoutedRChanged(((byte)Output_Routing.Yes));
                        PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                    }                   
                    break;
                // Only input channels get the pan processing; an output parent in this state only
                // has C turned off.
                case (byte)Pan_States.LeftRightPanning:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        // Both pan handlers run first so each value is range-checked, notified and
                        // sent where the mode allows, before the side-specific driver call below.
                        Process_PanValue((UInt16)InputChannelSvIds.Mix_PanValueSv);
                        Process_SubPanValue((UInt16)InputChannelSvIds.Mix_SubPanSv);
                        if (ChannelMode == (InputChannelModes.StereoL))
                        {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                        PanDriver.PanValueChanged(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                        }
                        else if (ChannelMode == (InputChannelModes.StereoR))
                        {
                        // A StereoR channel drives its side and its groups from the sub-pan,
                        // marked by the extra true argument.
                        parent.ProcessPanToGroups(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data, true);
                        PanDriver.PanValueChanged(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data);
                        }
                        else
                        {
                            // A non-stereo input channel cannot use this state, so Pan_State is
                            // rewritten to Mono_StereoBalance; the rewrite does not re-run this
                            // switch, but the notification and monitor refresh at the end publish
                            // the new value.
                            Pan_State.Data = (byte)Pan_States.Mono_StereoBalance;
                            parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                            parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                        PanDriver.RoutedLRChanged(((byte)Output_Routing.Yes), ((byte)Output_Routing.No));
                        }
                    }
                    PanDriver.RoutedCChanged(((byte)Output_Routing.No));
                    break;
                // Like LeftRightPanning, but without re-running the pan handlers, falling back to
                // Mono_StereoBalanceLCR and leaving C on.
                case (byte)Pan_States.LeftRightPanningLCR:
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        if (ChannelMode == (InputChannelModes.StereoL))
                        {
                        parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                        PanDriver.PanValueChanged(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                        }
                        else if (ChannelMode == (InputChannelModes.StereoR))
                        {
                        parent.ProcessPanToGroups(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data, true);
                        PanDriver.PanValueChanged(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data);
                        }
                        else
                        {
                            Pan_State.Data = (byte)Pan_States.Mono_StereoBalanceLCR;
                            parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);

                            parent.ProcessBalanceToGroups(Mix_BalanceSv.Data, (Pan_States)Pan_State.Data);
                        PanDriver.RoutedLRChanged(((byte)Output_Routing.Yes),((byte)Output_Routing.Yes));

                        }
                    }
                    PanDriver.RoutedCChanged(((byte)Output_Routing.Yes));
                    break;


            }
            // Runs for every state: subscribers see the final Pan_State, including a rewritten
            // one, and the three angles, whether or not they changed.
            Pan_State.NotifySubscriber();
            Mix_PanSv.NotifySubscriber();
            Mix_BalanceSv.NotifySubscriber();
            Mix_SubPanSv.NotifySubscriber();

            // Comes last so the monitor receives the Pan_State value as it stands after any
            // rewrite above.
            SetPanStateInMonitor();
        }
        /// <summary>
        /// Out-of-range values are reset to 0 rather than clamped: 50 becomes 0, not 45. The
        /// message is written without a newline.
        /// </summary>
        public void Process_PanValue(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            if (Mix_PanSv.Data < -45 || Mix_PanSv.Data > 45)
            {
                Console.Write(String.Format("Fixing Channel Pan {0}", Mix_PanSv.Data));
                Mix_PanSv.Data = 0;
            }

            Mix_PanSv.NotifySubscriber();
            // Once the negation is expanded, this block runs only for Stereo, Mono_StereoBalance,
            // Mono_StereoBalanceLCR, LeftRightPanning and LeftRightPanningLCR. In all other states
            // input channels get only the group call at the end.
            if (!(Pan_State.Data != (byte)Pan_States.Stereo && Pan_State.Data != (byte)Pan_States.Mono_StereoBalance && Pan_State.Data != (byte)Pan_States.LeftRightPanning && Pan_State.Data != (byte)Pan_States.LeftRightPanningLCR)
                || Pan_State.Data == (byte)Pan_States.Mono_StereoBalanceLCR)
            {
                if (parent.GetType() == typeof(InputChannel))
                {
                    // In the left/right panning states a StereoL channel sends the main pan, while
                    // a StereoR channel sends its sub-pan, so a main-pan change there resends the
                    // unchanged sub-pan.
                    if (ChannelMode == InputChannelModes.StereoL && ((Pan_States)Pan_State.Data == Pan_States.LeftRightPanning || (Pan_States)Pan_State.Data == Pan_States.LeftRightPanningLCR))
                    {
                        PanDriver.PanValueChanged(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                    }
                    else if (ChannelMode == InputChannelModes.StereoR && ((Pan_States)Pan_State.Data == Pan_States.LeftRightPanning || (Pan_States)Pan_State.Data == Pan_States.LeftRightPanningLCR))
                    {
                        PanDriver.PanValueChanged(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data);

                    }
                    else if (!(Pan_State.Data != (byte)Pan_States.Stereo && Pan_State.Data != (byte)Pan_States.Mono_StereoBalance) || Pan_State.Data == (byte)Pan_States.Mono_StereoBalanceLCR)
                    {
                        if (ChannelMode != InputChannelModes.StereoL && ChannelMode != InputChannelModes.StereoR)
                        {
                            PanDriver.PanValueChanged(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                        }
                    }
                }
                else
                {
                    // Output parents send the pan in all five states without checking channel
                    // mode.
                    PanDriver.PanValueChanged(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                }
                // The monitor hears of the change in all five states. For input channels the group
                // call here is followed by the unconditional one below, so groups receive the
                // value twice.
                if (parent.GetType() == typeof(InputChannel))
                {
                    byte ChannelSoloStatus;
                    ChannelSoloStatus = ((InputChannel)parent).ChannelSoloMode;
                    ((InputChannel)parent).MonitorSection.PanChangedValue(this.Mix_PanSv.Data, ChannelSoloStatus);
                    parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
                } else
                {
                    byte ChannelSoloStatus = ((OutputChannel)parent).ChannelSoloModeSv.Data;
                    ((OutputChannel)parent).MonitorSection.PanChangedValue(this.Mix_PanSv.Data, ChannelSoloStatus);
                }
            }
            // Runs for input channels in every pan state, including those the block above skips.
            if (parent.GetType() == typeof(InputChannel))
            {
                parent.ProcessPanToGroups(Mix_PanSv.Data, (Pan_States)Pan_State.Data);
            }
        }

        /// <summary>
        /// Sub-pan has no range check. An input channel sends it to the driver only as StereoR in a
        /// left/right panning state; an output parent always sends it.
        /// </summary>
        public void Process_SubPanValue(UInt16 SvID, bool FromAutoMationFlag = false)
        {

            Mix_SubPanSv.NotifySubscriber();
            if (parent.GetType() == typeof(InputChannel))
            {
                if (ChannelMode == InputChannelModes.StereoR && ((Pan_States)Pan_State.Data == Pan_States.LeftRightPanning || (Pan_States)Pan_State.Data == Pan_States.LeftRightPanningLCR))
                {
                    PanDriver.PanValueChanged(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data);

                }
            }
            else
            {
                PanDriver.PanValueChanged(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data);
            }
            // Groups are told with the extra true argument, matching the sub-pan calls in
            // Process_PanState.
            if (parent.GetType() == typeof(InputChannel))
            {
                parent.ProcessPanToGroups(Mix_SubPanSv.Data, (Pan_States)Pan_State.Data, true);
            }

        }
        /// <summary>
        /// Pushes the current Pan_State to the monitor. The input path chooses by the parent's
        /// ChannelMode byte, and both stereo halves make the same StereoPanState call, including
        /// the balance.
        /// </summary>
        public void SetPanStateInMonitor()
        {
            if (parent.GetType() == typeof(InputChannel))
            {
                //upate monitor image
                byte ChannelSoloModeCopy;
                ChannelSoloModeCopy = ((InputChannel)parent).ChannelSoloMode;
                byte ChannelSoloStatusCopy;
                ChannelSoloStatusCopy = ((InputChannel)parent).ChannelSoloStatus;
                Byte pan_MonitorImage;
                pan_MonitorImage = ((InputChannel)parent).ChannelMode;
                if (pan_MonitorImage == (byte)InputChannelModes.StereoL)
                {
                    ((InputChannel)parent).MonitorSection.StereoPanState(Pan_State.Data, ChannelSoloModeCopy, ChannelSoloStatusCopy, Mix_BalanceSv.Data);
                }
                else if (pan_MonitorImage == (byte)InputChannelModes.StereoR)
                {
                    ((InputChannel)parent).MonitorSection.StereoPanState(Pan_State.Data, ChannelSoloModeCopy, ChannelSoloStatusCopy, Mix_BalanceSv.Data);
                }
                else
                {
                    ((InputChannel)parent).MonitorSection.PanState(Pan_State.Data, ChannelSoloModeCopy, ChannelSoloStatusCopy);
                }
            } else
            {
                // Output channels use OutputSoloStatus where input channels use ChannelSoloStatus;
                // neither path sends a pan or balance angle here.
                Pan_States pan_Status = (Pan_States)Pan_State.Data;
                byte ChannelSoloMode = ((OutputChannel)parent).ChannelSoloModeSv.Data;
                byte ChannelSoloStatus = ((OutputChannel)parent).OutputSoloStatus;

                ((OutputChannel)parent).MonitorSection.PanState((byte)pan_Status, ChannelSoloMode, ChannelSoloStatus);
            }
        }

        /// <summary>
        /// ModuleNo and datatable pass through; the address IDs sent are always the three fixed pan
        /// data addresses, the same ones the constructor uses for input channels.
        /// </summary>
        public void SetParameters(UInt16 ModuleNo, DspDriver.FgpaGainData[] datatable, DspParameterIDs left, DspParameterIDs right, DspParameterIDs centre)
        {
            this.PanDriver.SetParameterIDs(ModuleNo, datatable, DspParameterIDs.LeftPanDataaddress, DspParameterIDs.RightPanDataaddress, DspParameterIDs.CentrePanDataaddress);

        }
        /// <summary>
        /// Subscribers hear of every width change, but driver and monitor are updated only while
        /// Pan_State is Stereo; in other states the value is just kept.
        /// </summary>
        public void Process_WidthValue(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            Mix_WidthSv.NotifySubscriber();

            if (Pan_State.Data == (byte)Pan_States.Stereo)
            {
                PanDriver.WidthValueChanged(Mix_WidthSv.Data);

                if (parent.GetType() == typeof(InputChannel))
                {
                    byte ChannelSoloStatus;
                    ChannelSoloStatus = ((InputChannel)parent).ChannelSoloMode;
                    ((InputChannel)parent).MonitorSection.WidthChangedValue(this.Mix_WidthSv.Data, ChannelSoloStatus);
                }
                else
                {
                    byte ChannelSoloStatus = ((OutputChannel)parent).ChannelSoloModeSv.Data;
                    ((OutputChannel)parent).MonitorSection.WidthChangedValue(Mix_WidthSv.Data, ChannelSoloStatus);
                }
            }
        }
        /// <summary>
        /// Resets the pan for the current state. Spoofs always use InputChannelSvIds, whatever the
        /// parent type, and states not listed below do nothing.
        /// </summary>
        public void Process_ZeroingPan(UInt16 SvID, bool FromAutoMationFlag = false)
        {

            switch ((Pan_States)Pan_State.Data)
            {
                case Pan_States.Normal:
                case Pan_States.Left:
                case Pan_States.Centre:
                case Pan_States.Right:
                case Pan_States.Left_Mono:
                case Pan_States.Mono_Balance:
                case Pan_States.Right_Mono:
                case Pan_States.LCR_Mono:
                    // In the routed and mono states only input channels are zeroed; an output
                    // parent is left untouched.
                    if (parent.GetType() == typeof(InputChannel))
                    {
                        var pp = new SpoofDegree(parent);
                        pp.SetServer(parent.Handle, (ushort)InputChannelSvIds.Mix_PanValueSv, parent.Handle);
                        pp.Data = 0.0f;
                        pp.SpoofData();
                        pp.SendSpoof();

                        Mix_PanSv.Data = 0;

                        Mix_PanSv.NotifySubscriber();
                    }
                    break;
                case Pan_States.Mono_StereoBalance:
                case Pan_States.Mono_StereoBalanceLCR:
                case Pan_States.Stereo:
                    // Stereo halves zero their balance instead of the pan, because in these states
                    // their driver output follows balance.
                    if (ChannelMode == InputChannelModes.StereoL || ChannelMode == InputChannelModes.StereoR)
                    {
                        var pp = new SpoofDegree(parent);
                        pp.SetServer(parent.Handle, (ushort)InputChannelSvIds.Mix_BalanceSv, parent.Handle);
                        pp.Data = 0.0f;
                        pp.SpoofData();
                        pp.SendSpoof();

                        Mix_BalanceSv.Data = 0;

                        Mix_BalanceSv.NotifySubscriber();
                    }
                    else
                    {
                        // Non-stereo channels in these states zero the main pan; output parents
                        // take this branch as well.
                        var pp = new SpoofDegree(parent);
                        pp.SetServer(parent.Handle, (ushort)InputChannelSvIds.Mix_PanValueSv, parent.Handle);
                        pp.Data = 0.0f;
                        pp.SpoofData();
                        pp.SendSpoof();

                        Mix_PanSv.Data = 0;

                        Mix_PanSv.NotifySubscriber();
                    }
                    break;
                // The left/right panning states reset to a full spread: main pan at -45 and
                // sub-pan at 45, the limits Process_PanValue accepts. Unlike the other cases, the
                // stored value is set and notified before its spoof is sent.
                case Pan_States.LeftRightPanning:
                case Pan_States.LeftRightPanningLCR:
                    Mix_PanSv.Data = -45;
                    Mix_PanSv.NotifySubscriber();


                    var pp1 = new SpoofDegree(parent);
                    pp1.SetServer(parent.Handle, (ushort)InputChannelSvIds.Mix_PanValueSv, parent.Handle);
                    pp1.Data = -45.0f;
                    pp1.SpoofData();
                    pp1.SendSpoof();

                    this.Mix_SubPanSv.Data = 45;
                    this.Mix_SubPanSv.NotifySubscriber();

                    pp1 = new SpoofDegree(parent);
                    pp1.SetServer(parent.Handle, (ushort)InputChannelSvIds.Mix_SubPanSv, parent.Handle);
                    pp1.Data = 45.0f;
                    pp1.SpoofData();
                    pp1.SendSpoof();

                    break;




            }
        }
        #endregion Functions
    }
}
