/*
 * Drives the monitor and phones routing of one audio channel's solo path. It holds switch and gain
 * state variables for the left, right and wedge monitor sends and for the left and right phones
 * sends, computes gains from the routing state, pan, width or balance, and pushes each
 * switch-and-gain pair to a SoloDspDriver. The constructor binds that driver to the parent's
 * module and picks a gain table and parameter mapping by the parent's kind. StereoPanState and
 * PanState store the routing state in Monitor_State and, when SoloMode is 2, rewrite the gains;
 * RouteToMonitors and the pan, width and balance handlers later branch on that stored state.
 * addSvToMap and addPanSvToFunctionMap expose the state variables and the RouteTo handlers to the
 * owning channel's lookup tables.
 */
using Galritra.Objects;
using Galritra.Properties;
using GalritraIOLib;
using System;
using System.Collections.Generic;

using DSPDriver = TalmeLin.DspDriver;
using DspParameterIDs = Galritra.Objects.BaseObject.DspParameterIDs;
using StateVariableIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs;
using InputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds;
using OutputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds;

namespace TalmeLin
{
    /// <summary>
    /// One instance belongs to one parent AudioObject. Its gain state variables also record what
    /// was last handed to the driver, because each driver call passes the current Data of a switch
    /// field together with the gain field of the same path.
    /// </summary>
    public class AudioMonitor
    {

        /// <summary>
        /// Routing states compared against Monitor_State.Data after a cast to byte. Values run
        /// consecutively from Monitor_OFF = 0 to Route_LR_LR_and_C = 12, so inserting or reordering
        /// members changes which stored state byte maps to which route.
        /// </summary>
        public enum Monitor_States : short
        {
            Monitor_OFF = 0,
            Route_L,
            Route_R,
            Route_L_and_R,
            Route_C,
            Route_C_and_L,
            Route_C_and_R,
            Route_C_and_R_and_L,
            Route_LR,
            Route_LR_and_C,
            Route_LCR,
            Route_LR_LR,
            Route_LR_LR_and_C
        }

        /// <summary>
        /// Monitor send state. For each of left, right and wedge, a switch and a gain form a pair
        /// that is passed together to the matching Routed* driver call; both are public and are
        /// also handed out through addSvToMap.
        /// </summary>
        public StateVarsSwitch MonitorRoute_LSV;
        public StateVarsGain MonitorRoute_L_GainSV;
        public StateVarsSwitch MonitorRoute_RSV;
        public StateVarsGain MonitorRoute_R_GainSV;
        public StateVarsSwitch MonitorRoute_WSV;
        public StateVarsGain MonitorRoute_W_GainSV;

        /// <summary>
        /// Phones send state for left and right, paired the same way and passed to
        /// RoutedPhonesLeftChanged and RoutedPhonesRightChanged.
        /// </summary>
        public StateVarsSwitch PhonesRoute_LSV;
        public StateVarsGain PhonesRoute_L_GainSV;
        public StateVarsSwitch PhonesRoute_RSV;
        public StateVarsGain PhonesRoute_R_GainSV;


        /// <summary>
        /// Last pan, width and balance values received. Mix_PanSV feeds the LcrTable column index
        /// in every pan-based case; each of the three is written only by its own handler
        /// (PanChangedValue, WidthChangedValue and the balance handlers).
        /// </summary>
        private StateVarsGain Mix_BalanceSV;
        private StateVarsDegree Mix_PanSV;
        private StateVarsPercentage Mix_WidthSV;

        /// <summary>
        /// The single driver that receives every gain and route update from this class. It is
        /// configured in the constructor and can be reconfigured by SetParameters or
        /// updatePanGainAddresses.
        /// </summary>
        private SoloDspDriver MonitorDriver;

        /// <summary>
        /// Routing state byte set by StereoPanState and PanState. RouteToMonitors, PanChangedValue,
        /// WidthChangedValue, BalanceChangedValue and the left/right balance handlers branch on it,
        /// so they act on whatever state was stored last.
        /// </summary>
        private StateVarsSwitch Monitor_State;
        /// <summary>
        /// Owner object. Its runtime type selects the gain table in the constructor and the
        /// per-mode gain choices in the state methods, and its ModuleID keys the driver.
        /// </summary>
        private AudioObject parent;
        private StateVarsSwitch Route_LCRSV;
        /// <summary>
        /// Backing state for the public Route_LR property.
        /// </summary>
        private StateVarsSwitch Route_LRSV;
        /// <summary>
        /// Offset passed to the constructor, kept as given.
        /// </summary>
        private ushort SvBase;




        /// <summary>
        /// Creates every state variable with the arguments 0 and false, then configures the driver
        /// along one of three paths. An InputChannel parent uses its own module ID and the monitor
        /// gain table. For other parents, LCR true selects the LCR gain table and false selects the
        /// bus gain table, and both of these use an output mapping looked up from the module ID.
        /// Each path calls SetParameterIDs exactly once with the same five route parameter IDs.
        /// </summary>
        public AudioMonitor(AudioObject p, ushort SvOffset, bool LCR = false)
        {
            parent = p;
            SvBase = SvOffset;

            // These mix values change only through PanChangedValue, WidthChangedValue and the
            // balance handlers.
            Mix_PanSV = new StateVarsDegree(0, false);
            Mix_WidthSV = new StateVarsPercentage(0, false);
            Mix_BalanceSV = new StateVarsGain(0, false);

            Route_LRSV = new StateVarsSwitch(0, false);
            Route_LCRSV = new StateVarsSwitch(0, false);

            MonitorRoute_WSV = new StateVarsSwitch(0, false);
            MonitorRoute_LSV = new StateVarsSwitch(0, false);
            MonitorRoute_RSV = new StateVarsSwitch(0, false);
            MonitorRoute_W_GainSV = new StateVarsGain(0, false);
            MonitorRoute_L_GainSV = new StateVarsGain(0, false);
            MonitorRoute_R_GainSV = new StateVarsGain(0, false);

            PhonesRoute_LSV = new StateVarsSwitch(0, false);
            PhonesRoute_RSV = new StateVarsSwitch(0, false);
            PhonesRoute_L_GainSV = new StateVarsGain(0, false);
            PhonesRoute_R_GainSV = new StateVarsGain(0, false);


            Monitor_State = new StateVarsSwitch(0, false);


            // The driver receives the parent's module ID before its parameter IDs are set below.
            MonitorDriver = new SoloDspDriver();
            MonitorDriver.SetModuleID(parent.ModuleID);


            // This monitor gain table is used only on the InputChannel path; the bus path below
            // overwrites GainTable with the bus table.
            DSPDriver.FgpaGainData[] GainTable;
            DSPDriver.getFgpaMonitorGainData(out GainTable);
            // GetType() == typeof matches only the exact InputChannel type, so a class derived
            // from InputChannel takes the output paths below.
            if (parent.GetType() == typeof(InputChannel))
            {
                // Input channels address the driver by their raw module ID. The early return means
                // the LCR flag has no effect for them.
                MonitorDriver.SetParameterIDs((ushort)parent.ModuleID, GainTable, DspParameterIDs.MONITOR_ROUTE_LEFT, DspParameterIDs.MONITOR_ROUTE_RIGHT,
                                DspParameterIDs.MONITOR_ROUTE_WEDGE, DspParameterIDs.PHONES_ROUTE_LEFT, DspParameterIDs.PHONES_ROUTE_RIGHT);
                return;
            }
            // For non-input parents, the LCR flag chooses between the LCR and bus gain tables;
            // both choices use the same output monitor mapping.
            if (LCR)
            {
                DSPDriver.FgpaGainData[] newArrayNoDuplicates;
                DSPDriver.getFgpaLcrMonitorGainDataArray(out newArrayNoDuplicates);
                // The mapping lookup takes the module ID minus 640 in ushort arithmetic. For
                // example, 650 gives 10, while 639 wraps to 65535 under the default unchecked
                // context.
                MonitorDriver.SetParameterIDs(DSPDriver.GetFpgaOutputMonitorMappings((ushort)((ushort)parent.ModuleID - 640)), newArrayNoDuplicates,
                                        DspParameterIDs.MONITOR_ROUTE_LEFT, DspParameterIDs.MONITOR_ROUTE_RIGHT, DspParameterIDs.MONITOR_ROUTE_WEDGE,
                                        DspParameterIDs.PHONES_ROUTE_LEFT, DspParameterIDs.PHONES_ROUTE_RIGHT);
                return;
            }
            // Bus path: replaces the earlier table with the bus monitor gain data and reuses the
            // same output mapping as the LCR path.
            DSPDriver.getFgpaBusMonitorGainData(out GainTable);
            MonitorDriver.SetParameterIDs(DSPDriver.GetFpgaOutputMonitorMappings((ushort)((ushort)parent.ModuleID - 640)), GainTable,
                                     DspParameterIDs.MONITOR_ROUTE_LEFT, DspParameterIDs.MONITOR_ROUTE_RIGHT, DspParameterIDs.MONITOR_ROUTE_WEDGE,
                                     DspParameterIDs.PHONES_ROUTE_LEFT, DspParameterIDs.PHONES_ROUTE_RIGHT);

        }

        /// <summary>
        /// Forwards the AFL selection to the driver; no state held here changes.
        /// </summary>
        public void SetAFL()
        {
            MonitorDriver.SetAFL();
        }

        /// <summary>
        /// Forwards the PFL selection to the driver, the counterpart of SetAFL.
        /// </summary>
        public void SetPFL()
        {
            MonitorDriver.SetPFL();
        }
        /// <summary>
        /// Exposes the LR route switch byte directly. Setting it only stores the value and sends
        /// nothing to the driver.
        /// </summary>
        public byte Route_LR { get { return Route_LRSV.Data; } set { Route_LRSV.Data = value; } }
        /// <summary>
        /// For input channels, only the wedge switch ID is bound to a handler. The indexer
        /// assignment replaces any handler already stored under that key.
        /// </summary>
        public void addPanSvToFunctionMap(Dictionary<InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[InputChannelSvIds.MONITOR_WEDGE_SW] = RouteToWedge;
        }

        /// <summary>
        /// Output channels get handlers for all five switch IDs. Each handler re-sends its own
        /// path's current switch and gain, so a switch change reaches the driver with whatever gain
        /// the last state computation left.
        /// </summary>
        public void addPanSvToFunctionMap(Dictionary<OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[OutputChannelSvIds.MONITOR_WEDGE_SW] = RouteToWedge;
            SvFunctionMap[OutputChannelSvIds.MONITOR_ROUTE_LEFT_SW] = RouteToLeft;
            SvFunctionMap[OutputChannelSvIds.MONITOR_ROUTE_RIGHT_SW] = RouteToRight;
            SvFunctionMap[OutputChannelSvIds.PHONES_ROUTE_LEFT_SW] = RouteToLeftPhones;
            SvFunctionMap[OutputChannelSvIds.PHONES_ROUTE_RIGHT_SW] = RouteToRightPhones;
        }

        /// <summary>
        /// Registers the ten route state variables plus Monitor_State under input-channel IDs.
        /// Dictionary.Add throws ArgumentException if a key is already present, so this can run
        /// only once per map and only if nothing else has added these IDs.
        /// </summary>
        public void addSvToMap(Dictionary<InputChannelSvIds, StateVars> MapforSV)
        {

            MapforSV.Add(InputChannelSvIds.MONITOR_WEDGE_SW, MonitorRoute_WSV);
            MapforSV.Add(InputChannelSvIds.MONITOR_ROUTE_LEFT_SW,MonitorRoute_LSV);
            MapforSV.Add(InputChannelSvIds.MONITOR_ROUTE_RIGHT_SW, MonitorRoute_RSV);
            MapforSV.Add(InputChannelSvIds.MONITOR_WEDGE_GAIN, MonitorRoute_W_GainSV);
            MapforSV.Add(InputChannelSvIds.MONITOR_ROUTE_LEFT_GAIN, MonitorRoute_L_GainSV);
            MapforSV.Add(InputChannelSvIds.MONITOR_ROUTE_RIGHT_GAIN, MonitorRoute_R_GainSV);

            MapforSV.Add(InputChannelSvIds.PHONES_ROUTE_LEFT_SW, PhonesRoute_LSV);
            MapforSV.Add(InputChannelSvIds.PHONES_ROUTE_RIGHT_SW, PhonesRoute_RSV);
            MapforSV.Add(InputChannelSvIds.PHONES_ROUTE_LEFT_GAIN, PhonesRoute_L_GainSV);
            MapforSV.Add(InputChannelSvIds.PHONES_ROUTE_RIGHT_GAIN, PhonesRoute_R_GainSV);

            MapforSV.Add(InputChannelSvIds.MONITOR_STATE, Monitor_State);
        }

        /// <summary>
        /// Registers the same eleven entries under output-channel IDs, with the same once-only
        /// requirement imposed by Dictionary.Add.
        /// </summary>
        public void addSvToMap(Dictionary<OutputChannelSvIds, StateVars> MapforSV)
        {

            MapforSV.Add(OutputChannelSvIds.MONITOR_WEDGE_SW, MonitorRoute_WSV);
            MapforSV.Add(OutputChannelSvIds.MONITOR_ROUTE_LEFT_SW, MonitorRoute_LSV);
            MapforSV.Add(OutputChannelSvIds.MONITOR_ROUTE_RIGHT_SW, MonitorRoute_RSV);
            MapforSV.Add(OutputChannelSvIds.MONITOR_WEDGE_GAIN, MonitorRoute_W_GainSV);
            MapforSV.Add(OutputChannelSvIds.MONITOR_ROUTE_LEFT_GAIN, MonitorRoute_L_GainSV);
            MapforSV.Add(OutputChannelSvIds.MONITOR_ROUTE_RIGHT_GAIN, MonitorRoute_R_GainSV);

            MapforSV.Add(OutputChannelSvIds.PHONES_ROUTE_LEFT_SW, PhonesRoute_LSV);
            MapforSV.Add(OutputChannelSvIds.PHONES_ROUTE_RIGHT_SW, PhonesRoute_RSV);
            MapforSV.Add(OutputChannelSvIds.PHONES_ROUTE_LEFT_GAIN, PhonesRoute_L_GainSV);
            MapforSV.Add(OutputChannelSvIds.PHONES_ROUTE_RIGHT_GAIN, PhonesRoute_R_GainSV);

            MapforSV.Add(OutputChannelSvIds.MONITOR_STATE, Monitor_State);
        }

        /// <summary>
        /// Passes the new offset straight to the driver's UpDateGainAddress; the gain values held
        /// here are not re-sent.
        /// </summary>
        public void updatePanGainAddresses(ushort newOffset)
        {

            MonitorDriver.UpDateGainAddress(newOffset);
        }


        //stereo channels
        public void StereoPanState(byte Data, byte SoloMode, byte SoloStatus, float Balance)
        {

            // Stereo-channel variant. Stores Data as the routing state and then, only when
            // SoloMode is 2, rewrites and pushes the gains for that state. The Balance argument is
            // used only by the LR-family cases for an InputChannel in Stereo_L or Stereo_R mode,
            // and a trailing Solo_inSafe check can override the Monitor_OFF result.
            Monitor_State.Data = Data;

            // SoloMode 2 gates the whole switch; any other value leaves the gains alone apart from
            // the Solo_inSafe block at the end. States with no case here, such as
            // Route_LR_LR_and_C, also leave everything unchanged.
            if (SoloMode == 2)
                switch (Monitor_State.Data)
                {

                    case (byte)Monitor_States.Monitor_OFF:
                        // SoloStatus is compared against a SoloModes member. Solo_inNone closes
                        // the three monitor sends and breaks early, so the phones gains and phones
                        // sends are left as they were.
                        if (SoloStatus == (byte)SoloDspDriver.SoloModes.Solo_inNone)
                        {
                            MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                            MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                            MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;

                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);

                            break;
                        }
                        else
                        {
                            // Any other SoloStatus restores Zero_dBs gains; for an exact
                            // InputChannel parent, the channel mode decides which side stays open.
                            if (parent.GetType() == typeof(InputChannel))
                            {
                                // Stereo_L keeps the left monitor and left phones at Zero_dBs and
                                // closes the right ones, Stereo_R mirrors this, and any other mode
                                // opens all five. The wedge is at Zero_dBs in every mode.
                                switch (((InputChannel)parent).ChannelMode)
                                {
                                    case (byte)StateVariableIDs.InputChannelModes.Stereo_L:
                                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                                        PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        break;
                                    case (byte)StateVariableIDs.InputChannelModes.Stereo_R:
                                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                                        PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        break;
                                    default:
                                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        break;
                                }
                            }
                            else
                            {
                                // Non-input parents open all five paths at Zero_dBs.
                                MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                            }
                        }
                        // Shared by both non-None branches: sends all five pairs after the gains
                        // above are set. The Solo_inNone branch has already broken out before this
                        // point.
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Route_C only forces the wedge open; the left and right monitor sends and
                    // both phones are re-sent with their previously stored gains.
                    case (byte)Monitor_States.Route_C:
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Route_C_and_L opens the wedge and closes the right phones and right monitor.
                    // The left monitor and left phones keep their stored gains.
                    case (byte)Monitor_States.Route_C_and_L:
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        // The right phones gain is set to Min_dBs before the phones pushes, so
                        // RoutedPhonesRightChanged sends the closed value.
                        PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        // The right monitor is closed last and sent on its own; its assignment has
                        // to stay above its push or the old gain would be sent.
                        MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        break;

                    // Mirror of Route_C_and_L: the wedge is open, the left phones and left monitor
                    // are closed, and the right paths keep their stored gains.
                    case (byte)Monitor_States.Route_C_and_R:
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        break;

                    // Only the wedge gain is forced here; left, right and both phones are re-sent
                    // unchanged.
                    case (byte)Monitor_States.Route_C_and_R_and_L:
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Route_L sends the left monitor with its stored gain first, then closes the
                    // wedge, right monitor and right phones. The left phones keeps its stored
                    // gain.
                    case (byte)Monitor_States.Route_L:
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);

                        MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // The left and right monitor and both phones keep their stored gains; only the
                    // wedge is closed.
                    case (byte)Monitor_States.Route_L_and_R:
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);

                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    // LR-family state for stereo input channels: Stereo_L delegates to
                    // LeftBalanceChangedValue and Stereo_R to RightBalanceChangedValue, which set
                    // and send the four left/right gains from the balance table. Other modes and
                    // non-input parents send nothing here except the wedge below.
                    case (byte)Monitor_States.Route_LR:
                        if (parent.GetType() == typeof(InputChannel))
                        {
                            switch (((InputChannel)parent).ChannelMode)
                            {
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_L:
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_R:
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;
                            }
                        }
                        // Route_LR closes the wedge, while the three LR-family cases below open it
                        // at Zero_dBs.
                        MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        break;
                    // Route_LR_and_C, Route_LCR and Route_LR_LR repeat the Route_LR logic but set
                    // the wedge to Zero_dBs. In Route_LR_and_C the balance handler has already
                    // sent the wedge once, so the same value is sent twice.
                    case (byte)Monitor_States.Route_LR_and_C:
                        if (parent.GetType() == typeof(InputChannel))
                        {
                            switch (((InputChannel)parent).ChannelMode)
                            {
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_L:
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_R:
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;
                            }
                        }
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        break;
                    case (byte)Monitor_States.Route_LCR:
                        if (parent.GetType() == typeof(InputChannel))
                        {
                            switch (((InputChannel)parent).ChannelMode)
                            {
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_L:
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_R:
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;
                            }
                        }
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        break;
                    case (byte)Monitor_States.Route_LR_LR:
                        if (parent.GetType() == typeof(InputChannel))
                        {
                            switch (((InputChannel)parent).ChannelMode)
                            {
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_L:
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (byte)StateVariableIDs.InputChannelModes.Stereo_R:
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;
                            }
                        }
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        break;

                    // Route_R mirrors Route_L: the right monitor is sent with its stored gain,
                    // then the wedge, left monitor and left phones are closed.
                    case (byte)Monitor_States.Route_R:
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                }
            // Runs after the SoloMode 2 switch whatever that switch did. With a Solo_inSafe solo
            // mode and the state at Monitor_OFF, all five gains go to Min_dBs and are sent,
            // replacing anything the switch wrote for Monitor_OFF.
            if (SoloMode == (int)SoloDspDriver.SoloModes.Solo_inSafe && Monitor_State.Data == (byte)Monitor_States.Monitor_OFF)
            {
                MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;

                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);

                PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;

                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
            }
        }
        //mono channels
        public void PanState(byte Data, byte SoloMode, byte SoloStatus)
        {
            // Mono-channel variant with the same Data storage, the same SoloMode 2 gate and the
            // same trailing Solo_inSafe block. Unlike the stereo version, each case sets an
            // explicit gain for every path it sends, and the LR-family cases compute left and
            // right from the LcrTable using the stored pan.
            Monitor_State.Data = Data;

            // There is one case for each of the thirteen states; any other byte in Data matches no
            // case.
            if (SoloMode == 2)
                switch (Monitor_State.Data)
                {
                    case (byte)Monitor_States.Monitor_OFF:
                        // Unlike the stereo version, Solo_inNone here opens all five paths at
                        // Zero_dBs instead of closing them.
                        if (SoloStatus == (byte)SoloDspDriver.SoloModes.Solo_inNone)
                        {
                            MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                            MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                            MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                            PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                            PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;

                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        }
                        else
                        {
                            // For other solo statuses, an exact OutputChannel parent chooses by
                            // bus width, and any other parent opens all five paths.
                            if (parent.GetType() == typeof(OutputChannel))
                            {
                                // A Left bus width opens the left monitor and left phones and
                                // closes the right ones, Right does the reverse, and any other
                                // width opens both sides. The wedge is at Zero_dBs for every
                                // width.
                                switch (((OutputChannel)parent).BusWidthSv.Data)
                                {
                                    case (byte)StateVariableIDs.OutputChannelBusWidths.Left:
                                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;

                                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                        break;

                                    case (byte)StateVariableIDs.OutputChannelBusWidths.Right:
                                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                                        PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                        break;

                                    default:
                                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                        break;
                                }
                            }
                            else
                            {
                                // Non-output parents open every path at Zero_dBs and send all five
                                // pairs.
                                MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                                PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                            }
                        }

                        break;

                    // Route_C leaves only the wedge open on the monitors and closes the left and
                    // right monitor sends, but opens both phones at Zero_dBs.
                    case (byte)Monitor_States.Route_C:
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Route_C_and_L opens the left monitor, wedge and left phones and closes the
                    // right phones and right monitor; the right monitor is sent last.
                    case (byte)Monitor_States.Route_C_and_L:
                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;

                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        break;

                    // Route_C_and_R mirrors Route_C_and_L with the left paths closed and the left
                    // monitor sent last.
                    case (byte)Monitor_States.Route_C_and_R:
                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;

                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        break;

                    // All three monitor paths and both phones are set to Zero_dBs.
                    case (byte)Monitor_States.Route_C_and_R_and_L:
                        MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Route_L opens the left monitor and left phones and closes the wedge and both
                    // right paths.
                    case (byte)Monitor_States.Route_L:
                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);

                        MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Route_L_and_R opens both sides on the monitors and phones and closes the
                    // wedge.
                    case (byte)Monitor_States.Route_L_and_R:
                        MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    case (byte)Monitor_States.Route_LCR:
                        {
                            // Column index from the pan: (pan + 45) * 2, truncated to uint. Pan
                            // -45 gives 0, 0 gives 90 and 45 gives 180, so a pan within -45..45
                            // keeps both this index and its mirror 180 - index inside 0..180.
                            uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                            // Row 100 of LcrTable is read for the left column and for the mirrored
                            // right column. At centre pan both sides read column 90, while a
                            // hard-left pan pairs column 0 with column 180.
                            PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                            PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];

                            // The left table value drives both the left monitor and the left
                            // phones, and the mirrored value drives both right paths.
                            MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            // In this mono handler, Route_LCR sets the wedge to Zero_dBs, whereas
                            // RouteToMonitors and WidthChangedValue take the wedge from the
                            // table's W_Value.
                            MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);

                            PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        }
                        break;
                    // Route_LR uses the same pan computation without touching the wedge, which
                    // keeps its stored gain and is not sent.
                    case (byte)Monitor_States.Route_LR:
                        {
                            uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                            PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                            PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];

                            MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;


                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                            PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        }
                        break;
                    // Route_LR_LR is handled identically to Route_LR here.
                    case (byte)Monitor_States.Route_LR_LR:
                        {
                            uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                            PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                            PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];

                            MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;


                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                            PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        }
                        break;
                    // Route_LR_LR_and_C, like Route_LR_and_C below, adds a wedge at Zero_dBs to
                    // the pan-derived left and right gains.
                    case (byte)Monitor_States.Route_LR_LR_and_C:
                        {
                            uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                            PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                            PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];

                            MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;

                            MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);


                            PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        }
                        break;

                    case (byte)Monitor_States.Route_LR_and_C:
                        {
                            uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                            PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                            PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];

                            MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;

                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);


                            PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        }
                        break;

                    // Route_R mirrors Route_L: the right monitor and right phones are open, and
                    // the wedge and both left paths are closed.
                    case (byte)Monitor_States.Route_R:
                        MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                        PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                }
            // The same Solo_inSafe override as in StereoPanState: with the state at Monitor_OFF,
            // all five paths end at Min_dBs and are sent after whatever the switch did.
            if (SoloMode == (int)SoloDspDriver.SoloModes.Solo_inSafe && Monitor_State.Data == (byte)Monitor_States.Monitor_OFF)
            {
                MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                MonitorRoute_W_GainSV.Data = DSPDriver.Min_dBs;

                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);

                PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;

                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
            }
        }


        // Bus or L-C-R mix
        public void RouteToMonitors(ushort BusStereo = 0)
        {
            // Re-sends the routing for the stored state, with no SoloMode gate. Fixed-route states
            // push only the paths they include, using the gains already stored. The LR-family
            // states recompute left and right from the pan table, and Route_LCR, Route_LR_and_C
            // and Route_LR_LR_and_C also take the wedge from the table's W_Value.
            switch (Monitor_State.Data)
            {


                case (byte)Monitor_States.Monitor_OFF:
                    // Monitor_OFF writes a console trace and changes gains only for an exact
                    // OutputChannel parent, chosen by bus width; other parents send nothing. The
                    // wedge is neither set nor sent in this case.
                    Console.WriteLine("monitor off");
                    if (parent.GetType() == typeof(OutputChannel))
                    {
                        switch (((OutputChannel)parent).BusWidthSv.Data)
                        {
                            // A Left width closes the right monitor and right phones and opens the
                            // left ones, Right reverses this, and other widths open both sides.
                            // All four left/right pairs are sent.
                            case (byte)StateVariableIDs.OutputChannelBusWidths.Left:
                                MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                                PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                                MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                break;

                            case (byte)StateVariableIDs.OutputChannelBusWidths.Right:
                                MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                                PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                                MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                break;

                            default:
                                MonitorRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                PhonesRoute_L_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                PhonesRoute_R_GainSV.Data = DSPDriver.Zero_dBs;
                                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                break;
                        }
                    }
                    break;

                // Fixed-route cases send only the listed paths with their stored gains. Paths
                // outside the route are not re-sent and keep whatever the driver last received;
                // for example, Route_C sends the wedge and both phones but not the left or right
                // monitor.
                case (byte)Monitor_States.Route_C:
                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                case (byte)Monitor_States.Route_C_and_L:
                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    break;

                case (byte)Monitor_States.Route_C_and_R:
                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;

                case (byte)Monitor_States.Route_C_and_R_and_L:
                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;

                case (byte)Monitor_States.Route_L:
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    break;

                case (byte)Monitor_States.Route_L_and_R:
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                case (byte)Monitor_States.Route_LR:
                    {
                        // Route_LR, and Route_LR_LR below, recompute the left/right pair from row
                        // 100 and the stored pan, as in PanState, and leave the wedge unsent.
                        uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                        PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                        PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];

                        MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;

                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                        PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                    }
                    break;
                case (byte)Monitor_States.Route_LR_LR:
                    {
                        uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                        PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                        PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];


                        MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                        PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                    }
                    break;
                case (byte)Monitor_States.Route_LCR:
                    {
                        uint index =(uint) ((Mix_PanSV.Data + 45f) * 2);

                        PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                        PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];


                        MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        // In these three cases the wedge gain comes from the left column's W_Value
                        // rather than a fixed Zero_dBs.
                        MonitorRoute_W_GainSV.Data = PanTableValue.W_Value;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);


                        PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                    }
                    break;
                case (byte)Monitor_States.Route_LR_and_C:
                    {
                        uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                        PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                        PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];


                        MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorRoute_W_GainSV.Data = PanTableValue.W_Value;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                        PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                    }
                    break;
                case (byte)Monitor_States.Route_LR_LR_and_C:
                    {
                        uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                        PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                        PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];


                        MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorRoute_W_GainSV.Data = PanTableValue.W_Value;

                        MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                        PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                        PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                    }
                    break;

                // Route_R sends only the right monitor and right phones.
                case (byte)Monitor_States.Route_R:
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;


            }

        }

        // the following for 2 state solo enable
        public void RouteToLeft(ushort SvId = 0, bool FromAutoMationFlag = false)
        {
            // The SvId and FromAutoMationFlag parameters fit the handler signature used in
            // addPanSvToFunctionMap. The body does not read them; it re-sends the left monitor
            // switch with its stored gain.
            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
        }
        /// <summary>
        /// Handler for the left phones switch: re-sends that switch with its stored gain.
        /// </summary>
        public void RouteToLeftPhones(ushort SvId = 0, bool FromAutoMationFlag = false)
        {
            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
        }

        /// <summary>
        /// Handler for the right monitor switch: re-sends that switch with its stored gain.
        /// </summary>
        public void RouteToRight(ushort SvId = 0, bool FromAutoMationFlag = false)
        {
            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
        }
        /// <summary>
        /// Handler for the right phones switch: re-sends that switch with its stored gain.
        /// </summary>
        public void RouteToRightPhones(ushort SvId = 0, bool FromAutoMationFlag = false)
        {
            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
        }


        /// <summary>
        /// Handler bound to the wedge switch for both input and output channels; re-sends the wedge
        /// switch with its stored gain.
        /// </summary>
        public void RouteToWedge(ushort SvId = 0, bool FromAutoMationFlag = false)
        {
            MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
        }
        public void PanChangedValue(float PanValue, byte SoloMode)
        {
            // The new pan is always stored, so a later RouteToMonitors or PanState uses it. Only
            // with SoloMode 2 and a state of Route_LR, Route_LR_and_C or Route_LCR are the
            // left/right monitor and phones gains recomputed and sent; the wedge is left alone
            // even in Route_LCR.
            Mix_PanSV.Data = PanValue;

            if (SoloMode == 2)
                switch (Monitor_State.Data)
                {

                    case (byte)Monitor_States.Route_LR:
                    case (byte)Monitor_States.Route_LR_and_C:
                    case (byte)Monitor_States.Route_LCR:
                        {
                            // For example, pan 22.5 gives (22.5 + 45) * 2 = 135 for the left
                            // column and 180 - 135 = 45 for the right; pan 10.3 gives 110.6, which
                            // truncates to 110.
                            uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                            PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                            PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];
                            // first send to monitoring 
                            MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;

                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                            //second send to phones 

                            PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        }
                        break;
                }
        }
        public void WidthChangedValue(float WidthValue, byte SoloMode)
        {
            // The width is always stored. Only in Route_LCR with SoloMode 2 are all five gains
            // rebuilt, from the LcrTable row chosen by the width.
            Mix_WidthSV.Data = WidthValue;
            if (SoloMode == 2 && Monitor_State.Data == (byte)Monitor_States.Route_LCR)
            { 

                // The row is 100 minus the width, cast to int. Width 100 reads row 0, width 0
                // reads row 100 (the row every other pan lookup uses), and width 37.5 gives 62.5,
                // truncated to row 62; a width within 0..100 keeps the row inside 0..100.
                WidthValue = 100 - WidthValue;
                uint pIndex = (uint)((Mix_PanSV.Data + 45f) * 2);

                // Both sides read the same width row; the columns use the same pan index and
                // mirror as the other pan lookups.
                PanTable PanTableValue = DSPDriver.LcrTable[(int)WidthValue, pIndex];
                PanTable W_RPanTableValue = DSPDriver.LcrTable[(int)WidthValue, 180 - pIndex];
                MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                // The wedge takes W_Value from the left-column entry, and the phones copy the
                // monitor left and right values.
                MonitorRoute_W_GainSV.Data = PanTableValue.W_Value;

                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);


                PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
            }
        }
        public void BalanceChangedValue(float BalanceValue, byte SoloMode)
        {
            // The balance is always stored. With SoloMode 2 and the state Route_LR, the left/right
            // monitor and phones gains are recomputed from the stored pan on row 100, as in
            // PanChangedValue.
            Mix_BalanceSV.Data = BalanceValue;
            if (SoloMode == 2)
                switch (Monitor_State.Data)
                {
                    case (byte)Monitor_States.Route_LR:
                        {
                            uint index = (uint)((Mix_PanSV.Data + 45f) * 2);

                            PanTable PanTableValue = DSPDriver.LcrTable[100, index];
                            PanTable W_RPanTableValue = DSPDriver.LcrTable[100, 180 - index];

                            MonitorRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            MonitorRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;


                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                            PhonesRoute_L_GainSV.Data = PanTableValue.LR_Value;
                            PhonesRoute_R_GainSV.Data = W_RPanTableValue.LR_Value;
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        }
                        break;
                }
        }

        public void LeftBalanceChangedValue(float BalanceValue, byte SoloMode)
        {
            // Handles the left half of a stereo pair and is called from StereoPanState for
            // Stereo_L inputs. It stores the balance and, with SoloMode 2, sets the left monitor
            // and left phones from BalanceTable while closing both right paths.
            Mix_BalanceSV.Data = BalanceValue;
            if (SoloMode == 2)
            {
                // Balance -45 reads BalanceTable[0], 0 reads [45] and 45 reads [90]. A fractional
                // balance is truncated, so 12.7 reads [57]; keeping the balance within -45..45
                // keeps the index inside 0..90.
                uint index = (uint)(BalanceValue + 45f);
                float BalanceTableValue = DSPDriver.BalanceTable[index];

                MonitorRoute_L_GainSV.Data = BalanceTableValue;
                // The right side of this half is closed on both the monitor and the phones, so
                // only the left outputs carry this channel.
                MonitorRoute_R_GainSV.Data = DSPDriver.Min_dBs;

                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                PhonesRoute_L_GainSV.Data = BalanceTableValue;
                PhonesRoute_R_GainSV.Data = DSPDriver.Min_dBs;
                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                // Only Route_LR_and_C touches the wedge here; in other states the wedge is neither
                // set nor sent.
                if (Monitor_State.Data == (byte)Monitor_States.Route_LR_and_C)
                {
                    MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);

                }
            }
        }
        public void RightBalanceChangedValue(float BalanceValue, byte SoloMode)
        {
            // Mirror of LeftBalanceChangedValue for the right half of a stereo pair: the right
            // paths take the table value and both left paths are closed.
            Mix_BalanceSV.Data = BalanceValue;
            if (SoloMode == 2)
            {
                uint index = (uint)(BalanceValue + 45f);
                // The table is read from the opposite end: balance 45 gives index 90 and reads
                // BalanceTable[0], balance -45 reads [90], and centre 0 reads [45], the same entry
                // the left half reads at centre.
                float BalanceTableValue = DSPDriver.BalanceTable[90 - index];

                MonitorRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                MonitorRoute_R_GainSV.Data = BalanceTableValue;

                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);


                PhonesRoute_L_GainSV.Data = DSPDriver.Min_dBs;
                PhonesRoute_R_GainSV.Data = BalanceTableValue; ;
                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                // As in the left handler, only Route_LR_and_C opens and sends the wedge.
                if (Monitor_State.Data == (byte)Monitor_States.Route_LR_and_C)
                {
                    MonitorRoute_W_GainSV.Data = DSPDriver.Zero_dBs;
                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                }
            }
        }

        /// <summary>
        /// Reconfigures the driver with a new module number and gain table. The five route
        /// parameter IDs passed on are the same fixed monitor and phones IDs the constructor uses.
        /// </summary>
        public void SetParameters(ushort ModuleNo, DSPDriver.FgpaGainData[] datatable, DspParameterIDs left, DspParameterIDs right,
                                                DspParameterIDs centre)
        {
            MonitorDriver.SetParameterIDs(ModuleNo, datatable, DspParameterIDs.MONITOR_ROUTE_LEFT, DspParameterIDs.MONITOR_ROUTE_RIGHT, DspParameterIDs.MONITOR_ROUTE_WEDGE,
                                     DspParameterIDs.PHONES_ROUTE_LEFT, DspParameterIDs.PHONES_ROUTE_RIGHT);

        }
    }
}
