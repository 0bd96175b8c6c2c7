/*
 * Works out the gains for the left, right and wedge monitor outputs and the left and right
 * headphone outputs of one channel or bus, stores each gain in a public gain state variable, and
 * sends switch and gain pairs to a SoloDspDriver. The constructor picks the driver's gain table
 * and module number from the parent's exact type and module ID. StereoPanState or PanState stores
 * a route state in Monitor_State. RouteToMonitors, PanChangedValue, WidthChangedValue and
 * BalanceChangedValue later read that stored state and the stored pan to decide which outputs to
 * recompute and resend. Gains come from fixed Zero_dBs or Min_dBs levels, from LcrTable cells
 * chosen by pan and width, or from BalanceTable. The addSvToMap and addPanSvToFunctionMap
 * overloads hand these state variable objects and the resend handlers to the parent channel's
 * maps.
 */
using System;
using System.Collections.Generic;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
{

    /// <summary>
    /// Works out the monitor and headphone gains for one channel or bus and sends each one to the
    /// solo driver. Each gain is first stored in its gain state variable, and the driver call then
    /// reads that stored value. The switch state variables go to the driver unchanged alongside the
    /// gains.
    /// </summary>
    public class AudioMonitor 
    {
        #region Public Members
        /// <summary>
        /// These values are compared against Monitor_State.Data as bytes, so they must stay within
        /// 0..255 and must match the values stored in the Monitor state variable.
        /// </summary>
        public enum Monitor_States: short {Monitor_OFF=0, Route_L=1, Route_R=2, Route_L_and_R=3, Route_C =4, Route_C_and_L =5, Route_C_and_R =6, Route_C_and_R_and_L =7, Route_LR=8,Route_LR_and_C= 9,Route_LCR = 10, Route_LR_LR= 11, Route_LR_LR_and_C=12 };

        /// <summary>
        /// Switch for the left monitor output. This class only reads its Data and passes it to the
        /// driver beside the left gain. addSvToMap puts this same object into the parent's map
        /// under the left route ID.
        /// </summary>
        public Galritra.Objects.StateVarsSwitch MonitorRoute_LSV;
        /// <summary>
        /// Gain for the left monitor output. Each state, pan and balance method writes it just
        /// before RoutedMonLeftChanged and then passes the stored value as the call's argument. The
        /// driver therefore always gets the value this field now holds.
        /// </summary>
        public Galritra.Objects.StateVarsGain MonitorRoute_L_GainSV;
        /// <summary>
        /// Switch for the right monitor output. It is read only, and is sent alongside
        /// MonitorRoute_R_GainSV in every RoutedMonRightChanged call.
        /// </summary>
        public Galritra.Objects.StateVarsSwitch MonitorRoute_RSV;
        /// <summary>
        /// Gain for the right monitor output. It is set to Min_dBs whenever a state mutes the right
        /// side, for example Route_L or Route_C_and_L.
        /// </summary>
        public Galritra.Objects.StateVarsGain MonitorRoute_R_GainSV;
        /// <summary>
        /// Switch for the wedge output. It is sent with MonitorRoute_W_GainSV in each
        /// RoutedMonitorWedgeChanged call, including the resend from RouteToWedge.
        /// </summary>
        public Galritra.Objects.StateVarsSwitch MonitorRoute_WSV;
        /// <summary>
        /// Gain for the wedge output. It comes from Zero_dBs, Min_dBs or an LcrTable W_Value,
        /// depending on the state and on which method runs. PanState and RouteToMonitors can
        /// therefore leave different wedge gains for the same LCR state.
        /// </summary>
        public Galritra.Objects.StateVarsGain MonitorRoute_W_GainSV;

        /// <summary>
        /// Switch for the left headphone output. It is passed unchanged to RoutedPhonesLeftChanged
        /// together with PhonesRoute_L_GainSV.
        /// </summary>
        public Galritra.Objects.StateVarsSwitch PhonesRoute_LSV;
        /// <summary>
        /// Gain for the left headphone output. On the pan-table paths it gets the same LR_Value as
        /// the left monitor gain, so the left monitor and left phones track each other.
        /// </summary>
        public Galritra.Objects.StateVarsGain PhonesRoute_L_GainSV;
        /// <summary>
        /// Switch for the right headphone output. It is read only and goes to
        /// RoutedPhonesRightChanged beside PhonesRoute_R_GainSV.
        /// </summary>
        public Galritra.Objects.StateVarsSwitch PhonesRoute_RSV;
        /// <summary>
        /// Gain for the right headphone output. It mirrors the right monitor gain on the pan and
        /// balance paths, and is muted in the left-only states.
        /// </summary>
        public Galritra.Objects.StateVarsGain PhonesRoute_R_GainSV;
        #endregion

        #region Private Members

        /// <summary>
        /// Holds the last balance value passed in. The gain calculations read the balance argument
        /// directly, not this field.
        /// </summary>
        private Galritra.Objects.StateVarsGain Mix_BalanceSV;

        /// <summary>
        /// Holds the last pan value. Every pan table lookup reads it, so PanChangedValue must run
        /// before any route state that depends on pan is applied.
        /// </summary>
        private Galritra.Objects.StateVarsDegree Mix_PanSV;

        /// <summary>
        /// Holds the last width value. Only WidthChangedValue uses width for a table lookup; every
        /// other path uses table row 100.
        /// </summary>
        private Galritra.Objects.StateVarsPercentage Mix_WidthSV;

        /// <summary>
        /// Driver that receives every switch and gain change made in this class. The constructor
        /// creates it and sets its module ID and parameter IDs before any routing method can use
        /// it.
        /// </summary>
        private SoloDspDriver MonitorDriver;

 
        /// <summary>
        /// Holds the current Monitor_States value. Most methods switch on this value, so the state
        /// methods must set it before the other methods run.
        /// </summary>
        private Galritra.Objects.StateVarsSwitch Monitor_State;
        /// <summary>
        /// Parent channel or bus passed to the constructor. Its exact runtime type chooses the
        /// setup in the constructor and the branches in StereoPanState, PanState and
        /// RouteToMonitors. Each cast to InputChannel or OutputChannel sits behind a matching exact
        /// type check, so those casts do not fail.
        /// </summary>
        private Galritra.Objects.AudioObject parent;


        private Galritra.Objects.StateVarsSwitch Route_LCRSV;
    
        /// <summary>
        /// Backing store for the Route_LR property. It is a separate object from Monitor_State, so
        /// writing Route_LR does not change which routing case runs.
        /// </summary>
        private Galritra.Objects.StateVarsSwitch Route_LRSV;
   

        /// <summary>
        /// Holds the SvOffset given to the constructor. updatePanGainAddresses sends its new offset
        /// straight to the driver and leaves this field as it was.
        /// </summary>
        private UInt16 SvBase;
       
        #endregion

        #region Constructor
        /// <summary>
        /// Input channels use their module ID directly when setting up the driver. Any other parent
        /// has 640 subtracted from its module ID and goes through the output monitor mapping. With
        /// LCR set, the parent gets its own gain table and the constructor returns early.
        /// </summary>
        public AudioMonitor(AudioObject p, UInt16 SvOffset, bool LCR = false)
        {
            // p must not be null, because the next steps read its ModuleID and call GetType on it.
            parent = p;
            SvBase = SvOffset;

            // Pan, width and balance all start at 0. Until PanChangedValue runs, a pan table
            // lookup uses column (0 + 45) * 2 = 90 for both left and right.
            Mix_PanSV = new StateVarsDegree(0);
            Mix_WidthSV = new StateVarsPercentage(0);

            Mix_BalanceSV = new StateVarsGain(0);


            // The LR switch starts at 0, and only the Route_LR property changes it afterwards.
            Route_LRSV = new StateVarsSwitch(0);
            Route_LCRSV = new StateVarsSwitch(0);


            // Every route switch and gain starts at 0. If a resend handler such as RouteToWedge
            // runs before any state method, the driver receives these zero values.
            MonitorRoute_WSV = new Galritra.Objects.StateVarsSwitch(0);
            MonitorRoute_LSV = new Galritra.Objects.StateVarsSwitch(0);
            MonitorRoute_RSV = new Galritra.Objects.StateVarsSwitch(0);
            MonitorRoute_W_GainSV = new Galritra.Objects.StateVarsGain(0);
            MonitorRoute_L_GainSV = new Galritra.Objects.StateVarsGain(0);
            MonitorRoute_R_GainSV = new Galritra.Objects.StateVarsGain(0);

            PhonesRoute_LSV = new Galritra.Objects.StateVarsSwitch(0);
            PhonesRoute_RSV = new Galritra.Objects.StateVarsSwitch(0);
            PhonesRoute_L_GainSV = new Galritra.Objects.StateVarsGain(0);
            PhonesRoute_R_GainSV = new Galritra.Objects.StateVarsGain(0);

            // 0 equals Monitor_States.Monitor_OFF, so a new object is in the off state until
            // StereoPanState or PanState stores another value.
            Monitor_State = new StateVarsSwitch(0);

            // A new driver is created for each AudioMonitor, so two monitors never share driver
            // state.
            MonitorDriver = new SoloDspDriver();
            // The module ID must be set before SetParameterIDs below, because that call depends on
            // the parent's module.
            MonitorDriver.SetModuleID(parent.ModuleID);


            // a is declared without a value. Every path assigns it through an out call before
            // reading it.
            DspDriver.FgpaGainData[] a;

            // Loads the input channel gain table by default. The bus path below overwrites it
            // unless LCR is set.
            DspDriver.getFgpaMonitorGainData(out a);
            // This is an exact type check, so a subclass of InputChannel takes the bus/output
            // path.
            if (parent.GetType() == typeof(InputChannel))
            {
              


                // For an input channel, the raw module ID is the module number, and the input
                // monitor gain table loaded above is used. The LCR argument has no effect on this
                // path.
                MonitorDriver.SetParameterIDs((UInt16) parent.ModuleID, a, BaseObject.DspParameterIDs.MONITOR_ROUTE_L_G,BaseObject.DspParameterIDs.MONITOR_ROUTE_R_G,BaseObject.DspParameterIDs.MONITOR_ROUTE_W_G,BaseObject.DspParameterIDs.PHONES_ROUTE_L_G,
                    BaseObject.DspParameterIDs.PHONES_ROUTE_R_G);


            }
            else
            {
                // LCR is checked only for parents that are not exactly InputChannel. It picks
                // between the LCR gain table and the bus gain table.
                if (LCR)
                {
                    // b is a separate array so that the LCR table never goes through `a` and the
                    // bus loading below.
                    DspDriver.FgpaGainData[] b;

                    // The out parameter fills b with the LCR monitor gain data before the mapping
                    // call below reads it.
                    DspDriver.getFgpaLcrMonitorGainDataArray(out b);

                    // A parent module ID of 640 gives mapping index 0. The LCR gain table is used
                    // in place of the default one.
                    MonitorDriver.SetParameterIDs(DspDriver.GetFpgaOutputMonitorMappings((ushort) (parent.ModuleID - 640)), b,BaseObject.DspParameterIDs.MONITOR_ROUTE_L_G,BaseObject.DspParameterIDs.MONITOR_ROUTE_R_G,BaseObject.DspParameterIDs.MONITOR_ROUTE_W_G,BaseObject.DspParameterIDs.PHONES_ROUTE_L_G,
                        BaseObject.DspParameterIDs.PHONES_ROUTE_R_G);
                    // Returning here skips the shared SetParameterIDs call below, so the LCR table
                    // is not overwritten by the bus table.
                    return;
                }
                else
                {
                    // This replaces the input table loaded above with the bus table. The call that
                    // follows uses whichever table `a` now holds.
                    DspDriver.getFgpaBusMonitorGainData(out a);
                }
                // This is the non-LCR bus path. The mapping index is the module ID minus 640, so a
                // module ID of 643 gives index 3, and `a` now holds the bus table.
                MonitorDriver.SetParameterIDs(DspDriver.GetFpgaOutputMonitorMappings((ushort)(parent.ModuleID - 640)), a, BaseObject.DspParameterIDs.MONITOR_ROUTE_L_G, BaseObject.DspParameterIDs.MONITOR_ROUTE_R_G, BaseObject.DspParameterIDs.MONITOR_ROUTE_W_G, BaseObject.DspParameterIDs.PHONES_ROUTE_L_G,
                    BaseObject.DspParameterIDs.PHONES_ROUTE_R_G);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The property reads and writes the switch Data with no side effect. Setting it sends
        /// nothing to the driver.
        /// </summary>
        public Byte Route_LR
        {
            get
            {
               // Returns the raw byte stored in Route_LRSV.
               return  Route_LRSV.Data;
            }
            set
            {
                // Stores the byte only. The routing methods do not react to this change.
                Route_LRSV.Data = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the indexer, so calling this again replaces the existing handler rather than
        /// throwing. Input channels get only the wedge handler.
        /// </summary>
        public void addPanSvToFunctionMap(Dictionary<InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
             // The method group is turned into a CommandHandler bound to this instance. A later
             // call through the map therefore resends this object's wedge switch and gain.
             SvFunctionMap[InputChannelSvIds.InputChannel_MonitorRouteWedgeSv] = RouteToWedge;
         }

        /// <summary>
        /// Output channels get wedge, left, right and both headphone handlers. Each handler resends
        /// its stored switch and gain to the driver.
        /// </summary>
        public void addPanSvToFunctionMap(Dictionary<OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            // Each indexer assignment replaces any handler already stored for that ID, so repeated
            // calls leave one handler per ID.
            SvFunctionMap[OutputChannelSvIds.OutputChannel_MonitorRouteWedgeSv] = RouteToWedge;
            SvFunctionMap[OutputChannelSvIds.OutputChannel_MonitorRouteLeftSv] = RouteToLeft;
            SvFunctionMap[OutputChannelSvIds.OutputChannel_MonitorRouteRightSv] = RouteToRight;
            SvFunctionMap[OutputChannelSvIds.OutputChannel_MonitorRoutePhonesLeftSv] = RouteToLeftPhones;
            SvFunctionMap[OutputChannelSvIds.OutputChannel_MonitorRoutePhonesRightSv] = RouteToRightPhones;


        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException if any of these IDs is already in the map, so
        /// call this only once per map.
        /// </summary>
        public void addSvToMap(Dictionary<InputChannelSvIds, Galritra.Objects.StateVars> MapforSV)
        {
            // The map stores references to these state variable objects. Data written through the
            // map is the same Data that the driver calls here read.
            MapforSV.Add(InputChannelSvIds.InputChannel_MonitorRouteWedgeSv, this.MonitorRoute_WSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_MonitorRouteLeftSv, this.MonitorRoute_LSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_MonitorRouteRightSv, this.MonitorRoute_RSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_MonitorRoutedWedgeGainSv, this.MonitorRoute_W_GainSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_MonitorRoutedLeftGainSv, this.MonitorRoute_L_GainSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_MonitorRoutedRightGainSv, this.MonitorRoute_R_GainSV);

            MapforSV.Add(InputChannelSvIds.InputChannel_PhonesRouteLeftSv, this.PhonesRoute_LSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_PhonesRouteRightSv, this.PhonesRoute_RSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_PhonesRoutedLeftGainSv, this.PhonesRoute_L_GainSV);
            MapforSV.Add(InputChannelSvIds.InputChannel_PhonesRoutedRightGainSv, this.PhonesRoute_R_GainSV);
            // Putting Monitor_State into the map lets a map write change the route state directly.
            // That bypasses StereoPanState and PanState, so nothing is sent until a routing method
            // runs.
            MapforSV.Add(InputChannelSvIds.InputChannel_MonitorStateSv, this.Monitor_State);
        }



        /// <summary>
        /// Same rule as the input overload: registering twice throws on the duplicate key. The
        /// output map has no phones-state entry apart from the shared monitor state.
        /// </summary>
        public void addSvToMap(Dictionary<OutputChannelSvIds, Galritra.Objects.StateVars> MapforSV)
        {

            // The same eleven objects are added as in the input overload, under output channel
            // IDs.
            MapforSV.Add(OutputChannelSvIds.OutputChannel_MonitorRouteWedgeSv, this.MonitorRoute_WSV);            
            MapforSV.Add(OutputChannelSvIds.OutputChannel_MonitorRouteLeftSv, this.MonitorRoute_LSV);
            MapforSV.Add(OutputChannelSvIds.OutputChannel_MonitorRouteRightSv, this.MonitorRoute_RSV);
            MapforSV.Add(OutputChannelSvIds.OutputChannel_MonitorRoutedWedgeGainSv, this.MonitorRoute_W_GainSV);
            MapforSV.Add(OutputChannelSvIds.OutputChannel_MonitorRoutedLeftGainSv, this.MonitorRoute_L_GainSV);
            MapforSV.Add(OutputChannelSvIds.OutputChannel_MonitorRoutedRightGainSv, this.MonitorRoute_R_GainSV);

            MapforSV.Add(OutputChannelSvIds.OutputChannel_PhonesRouteLeftSv, this.PhonesRoute_LSV);
            MapforSV.Add(OutputChannelSvIds.OutputChannel_PhonesRouteRightSv, this.PhonesRoute_RSV);
            MapforSV.Add(OutputChannelSvIds.OutputChannel_PhonesRoutedLeftGainSv, this.PhonesRoute_L_GainSV);
            MapforSV.Add(OutputChannelSvIds.OutputChannel_PhonesRoutedRightGainSv, this.PhonesRoute_R_GainSV);

            // Monitor_State is shared through the map here as well. Writes through it are seen by
            // the next RouteToMonitors or pan call.
            MapforSV.Add(OutputChannelSvIds.OutputChannel_MonitorStateSv, this.Monitor_State);

        }

        /// <summary>
        /// Forwards to the driver only. No stored gain or state changes, so later routing calls
        /// still use the current Monitor_State.
        /// </summary>
        public void SetAFL()
        {
            // The driver call takes no arguments, so the outcome depends only on the driver's own
            // state.
            MonitorDriver.SetAFL();
        }

        /// <summary>
        /// Forwards to the driver only, like SetAFL, and leaves every stored gain and the route
        /// state unchanged.
        /// </summary>
        public void SetPFL()
        {
            // The driver call takes no arguments, and this class keeps no record of whether PFL or
            // AFL was chosen last.
            MonitorDriver.SetPFL();
        }

        /// <summary>
        /// Forwards the new offset to the driver so later gain writes go to the moved parameter
        /// addresses.
        /// </summary>
        public void updatePanGainAddresses(UInt16 newOffset)
        {
            // The offset goes straight to the driver, and nothing else in this object changes.
            MonitorDriver.UpDateGainAddress(newOffset);
        }

        /// <summary>
        /// Applies a route state for a stereo source. Nothing happens unless SoloMode is 2,
        /// although the state is still stored first. Balance is passed on only for LR route states
        /// on input channels in left or right mode.
        /// </summary>
        public void StereoPanState(Byte Data, byte SoloMode, byte SoloStatus, float Balance)
        {
            // The state is stored before the SoloMode check. A later RouteToMonitors,
            // PanChangedValue or WidthChangedValue call then acts on it, even when this call sends
            // nothing.
            Monitor_State.Data = Data;

            // Any SoloMode other than 2 leaves every gain and the driver untouched. Only
            // Monitor_State has changed at this point.
            if (SoloMode == 2)
            {
                // The stored byte is compared with each enum value cast to Byte. Every one of the
                // thirteen enum values has a case below.
                switch (Monitor_State.Data)
                {

                    case (Byte)Monitor_States.Monitor_OFF:
                        // With SoloStatus 0 (not soloed), monitor left, right and wedge are set to
                        // Min_dBs. The headphone gains are not touched in this branch.
                        if (SoloStatus == 0)
                        {
                            // Example with SoloStatus 0: left, right and wedge become Min_dBs and
                            // are sent. Both phones keep their previous gains and are not resent.
                            MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                            MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                            MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data,this.MonitorRoute_W_GainSV.Data);
                           
                        }
                        else
                        {
                            // When soloed, the input channel mode decides which side stays at
                            // Zero_dBs. In left mode, right is muted on both monitors and phones;
                            // right mode is the mirror of that.
                            if (parent.GetType() == typeof(InputChannel))
                            {

                                // ChannelMode is cast to InputChannelModes, and only LeftMode and
                                // RightMode get their own branch.
                                InputChannelModes mode = (InputChannelModes)((InputChannel)parent).ChannelMode;
                                switch (mode)
                                {
                                    // Left mode example: wedge, left monitor and left phones are
                                    // set to Zero_dBs, while right monitor and right phones are
                                    // set to Min_dBs.
                                    case (InputChannelModes.LeftMode):

                                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                        MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                                        PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                                        MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;

                                        PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                        break;
                                    case (InputChannelModes.RightMode):

                                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                        MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                                        PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                                        MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;

                                        PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                        break;

                                    // Any other input mode, and every non-input parent, opens all
                                    // outputs at Zero_dBs.
                                    default:

                                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                        MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                        MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;

                                        PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                        PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                        break;


                                }

                            }
                            else
                            {
                                // Any parent that is not exactly InputChannel, including a
                                // subclass, opens all five outputs here, whatever its mode.
                                MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;

                                PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                            }

                            // All five outputs are resent, including those whose gains this branch
                            // left unchanged.
                            MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                            // Left and right monitors are sent after the wedge. In every branch
                            // their gains have already been set above.
                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                            // The phones are sent last. The non-soloed branch never reaches these
                            // calls, so phone gains stay as they were there.
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        }
                        break;

                    // The wedge is set to Zero_dBs here. Left, right and phones are resent with
                    // the gains they already hold.
                    case (Byte)Monitor_States.Route_C:
                        // Only the wedge gain changes in this case. The other four outputs are
                        // resent with whatever earlier calls stored.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        break;

                    // Right monitor and right phones are forced to Min_dBs, while left keeps its
                    // stored gain. The right monitor is sent last, after its gain has been
                    // changed.
                    case (Byte)Monitor_States.Route_C_and_L:

                        // The wedge opens first, and left monitor and left phones are resent with
                        // their stored gains.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        // Right phones are muted before the phones are sent. The right monitor
                        // gain is still the old value at this point and is changed two lines
                        // later.
                        PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        break;

                    // This is the mirror of C_and_L: left monitor and left phones are muted, and
                    // the left monitor is sent last.
                    case (Byte)Monitor_States.Route_C_and_R:

                        // This is the mirror order: the wedge opens first and the right monitor is
                        // resent before the left side is muted.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        // Left phones are muted here, so the phones pair sent next already has the
                        // muted left value.
                        PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);

                        break;

                    // This case changes only the wedge gain to Zero_dBs. Left, right and both
                    // phones are resent as stored, so they keep levels set by earlier pan or
                    // balance calls.
                    case (Byte)Monitor_States.Route_C_and_R_and_L:

                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        break;
                    // Left is sent with its stored gain, then the wedge, right monitor and right
                    // phones are muted.
                    case (Byte)Monitor_States.Route_L:
                        // The left monitor is sent first with its stored gain, before any gain in
                        // this case changes.
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        // Wedge and right are set together, so both driver calls below send
                        // Min_dBs.
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        // Left phones keep their stored gain. Only right phones are forced to
                        // Min_dBs before both are resent.
                        PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Left and right monitors are resent unchanged before the wedge is muted.
                    case (Byte)Monitor_States.Route_L_and_R:
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        // Only the wedge gain changes in this state. Both phones are resent with
                        // their stored gains.
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);

                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // The stereo path does nothing for LCR; the state has already been stored
                    // above.
                    case (Byte)Monitor_States.Route_LCR:

                        // Nothing is sent and no gain changes, so every output keeps whatever the
                        // driver was last given.
                        break;


                    // For LR states on input channels, the balance helpers set left and right. Any
                    // other input mode leaves left and right unchanged. The wedge is then muted
                    // for states without C and opened for states with C.
                    case (Byte)Monitor_States.Route_LR:

                        // Example: a left-mode input with balance 0 in Route_LR.
                        // LeftBalanceChangedValue sets left monitor and left phones to
                        // BalanceTable[45] and mutes both right outputs, then the wedge is muted
                        // below.
                        if (parent.GetType() == typeof(InputChannel))
                        {

                            InputChannelModes mode = (InputChannelModes)((InputChannel)parent).ChannelMode;
                            switch (mode)
                            {
                                case (InputChannelModes.LeftMode):
                                    // The helper stores Balance in Mix_BalanceSV and, since
                                    // SoloMode is already 2 here, sends four outputs itself.
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (InputChannelModes.RightMode):
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;

                            }
                        }

                        // This runs after any balance helper, so the wedge ends at Min_dBs even
                        // though the helper may have sent it.
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        break;
                    // Same handling as Route_LR. The helper does not touch the wedge for this
                    // state, and the wedge is then muted.
                    case (Byte)Monitor_States.Route_LR_LR:

                        if (parent.GetType() == typeof(InputChannel))
                        {

                            InputChannelModes mode = (InputChannelModes)((InputChannel)parent).ChannelMode;
                            switch (mode)
                            {
                                case (InputChannelModes.LeftMode):
                                    // For this state the helper sets left and right only, because
                                    // its wedge branch checks for Route_LR_and_C alone.
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (InputChannelModes.RightMode):
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;

                            }
                        }

                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        break;
                    // For input channels in left or right mode, the helper sends the wedge at
                    // Zero_dBs itself. The lines below set and send it again, so the driver gets
                    // the wedge twice.
                    case (Byte)Monitor_States.Route_LR_and_C:

                        if (parent.GetType() == typeof(InputChannel))
                        {

                            InputChannelModes mode = (InputChannelModes)((InputChannel)parent).ChannelMode;
                            switch (mode)
                            {
                                case (InputChannelModes.LeftMode):
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (InputChannelModes.RightMode):
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;

                            }
                        }

                        // The wedge is opened for every parent type and mode, including parents
                        // for which no helper ran.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        break;
                    // The helper's wedge branch does not match this state. The wedge is therefore
                    // opened only by the lines after the mode switch.
                    case (Byte)Monitor_States.Route_LR_LR_and_C:
                        if (parent.GetType() == typeof(InputChannel))
                        {

                            InputChannelModes mode = (InputChannelModes)((InputChannel)parent).ChannelMode;
                            switch (mode)
                            {
                                case (InputChannelModes.LeftMode):
                                    LeftBalanceChangedValue(Balance, SoloMode);
                                    break;
                                case (InputChannelModes.RightMode):
                                    RightBalanceChangedValue(Balance, SoloMode);
                                    break;

                            }
                        }


                        // Input channels in other modes and non-input parents skip the helpers.
                        // For them only the wedge changes in this state.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        break;

                    // Right is sent with its stored gain, then the wedge, left monitor and left
                    // phones are muted.
                    case (Byte)Monitor_States.Route_R:
                        // The right monitor is sent first with its stored gain, before the other
                        // gains are set.
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        // Right phones are resent with their stored gain, and only the left phones
                        // are muted.
                        PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    // Every enum value has its own case, so only bytes 13 to 255 reach here, and
                    // they send nothing.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Applies a route state for a mono source. SoloMode 2 sets the gains per state. SoloMode 3
        /// only handles Monitor_OFF, muting everything. Any other mode just stores the state.
        /// </summary>
        public void PanState(Byte Data, byte SoloMode, byte SoloStatus)
        {
            // Stored before any mode check, as in StereoPanState, so routing calls made later see
            // the new state.
            Monitor_State.Data = Data;

            // SoloMode 2 is handled by the full switch. SoloMode 3 has its own short switch
            // further down.
            if (SoloMode == 2)
            {
                // The case values match StereoPanState. This mono path, however, sets most gains
                // to fixed levels instead of keeping stored ones.
                switch (Monitor_State.Data)
                {

                    case (Byte)Monitor_States.Monitor_OFF:
                        // With SoloStatus 0, every output is opened at Zero_dBs, which is the
                        // opposite of the stereo path where not soloed means muted.
                        if (SoloStatus == 0)
                        {
                            MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                            MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                            MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                            PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                            PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        }
                        else
                        {
                            // This is an exact type check on OutputChannel. Input channels and
                            // OutputChannel subclasses go to the else branch and open all outputs.
                            if (parent.GetType() == typeof(OutputChannel))
                            {
                                // The bus width decides which side is heard when soloed. Width 2
                                // keeps only left open, width 3 keeps only right open, and any
                                // other width opens both.
                                Byte busWidth=((OutputChannel)parent).BusWidthSv.Data;
                                // Example with bus width 2: the wedge, left monitor and left
                                // phones are set to Zero_dBs, while right monitor and right phones
                                // are set to Min_dBs. The three monitors are sent before the two
                                // phones.
                                if (busWidth == 2)
                                {
                                    
                                    MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                                    MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                                    PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                    PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                }
                                else if (busWidth==3)
                                {
                                    // Bus width 3 mirrors width 2: the right side and the wedge
                                    // open, and the left monitor and left phones are muted.
                                    MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                                    PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                                    PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                }
                                else
                                {
                                    // Any other bus width opens the wedge, both monitors and both
                                    // phones at Zero_dBs.
                                    MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                                    PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                    PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                                }
                            }else{

                               
                                // Non-output parents open all five outputs without looking at any
                                // channel mode. StereoPanState, by contrast, checks input channel
                                // mode in the matching branch.
                                MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                                MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
                                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                                PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                                PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                            }
                        }
                        break;

                    // The wedge and both phones are opened, while the left and right monitors are
                    // muted.
                    case (Byte)Monitor_States.Route_C:
                        // The wedge is sent before the left and right monitors are muted, so its
                        // driver call goes out first.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    case (Byte)Monitor_States.Route_C_and_L:
                        // Unlike the stereo path, the left gains are forced to Zero_dBs here
                        // instead of keeping their stored values.
                        MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        // The right monitor is muted and sent last, after both phones have gone
                        // out.
                        MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        break;

                    case (Byte)Monitor_States.Route_C_and_R:
                        // Right monitor and wedge are opened before any send, so the first two
                        // driver calls carry Zero_dBs.
                        MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        // The left monitor is muted and sent last, which mirrors Route_C_and_L.
                        MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        break;

                    case (Byte)Monitor_States.Route_C_and_R_and_L:
                        // All five gains are set to Zero_dBs whatever the stored pan, and the
                        // three monitors are sent before the phones.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                        break;
                    case (Byte)Monitor_States.Route_L:
                        // The left gain is set and sent first, then the wedge and right monitor
                        // are muted.
                        MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;


                    case (Byte)Monitor_States.Route_L_and_R:
                        // Both monitors open and the wedge is muted. Both phones then open at
                        // Zero_dBs.
                        MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                    // Pan is offset and doubled to get a table column in the range 0..180. For
                    // example, pan -45 gives column 0, pan 0 gives 90 and pan 45 gives 180. The
                    // right column is 180 minus the left, so pan 0 reads 90 for both sides and pan
                    // 45 reads 180 for left and 0 for right. Row 100 is used in every case here.
                    case (Byte)Monitor_States.Route_LCR:
                        float dataf4 = this.Mix_PanSV.Data + 45;
                        dataf4 *= 2;
                        // The float-to-uint cast truncates, so pan 10.3 becomes 110.6 and reads
                        // column 110.
                        uint i4 = (uint)dataf4;
                        // Example with pan -20: (-20 + 45) * 2 = 50, so the left gain reads column
                        // 50 and the right reads column 180 - 50 = 130.
                        PanTable temp4 = DspDriver.LcrTable[100, i4];
                        PanTable temp5 = DspDriver.LcrTable[100, (180 - i4)];

                        // Each side's LR_Value goes into its monitor gain now and into its phones
                        // gain below, so monitors and phones match.
                        MonitorRoute_L_GainSV.Data = temp4.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp5.LR_Value;
                        // In this method the wedge is opened at Zero_dBs rather than taking
                        // W_Value from the table, whereas RouteToMonitors takes W_Value for the
                        // same state.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;

                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);

                        // The phones reuse the two table entries already read, so no second lookup
                        // is made.
                        PhonesRoute_L_GainSV.Data = temp4.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp5.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    // Same column calculation as LCR, but the wedge is neither set nor sent.
                    case (Byte)Monitor_States.Route_LR:
                        float dataf = this.Mix_PanSV.Data + 45;
                        dataf *= 2;
                        uint i = (uint)dataf;
                        // Example with pan 20: column (20 + 45) * 2 = 130 for left and 50 for
                        // right.
                        PanTable temp = DspDriver.LcrTable[100, i];
                        PanTable temp2 = DspDriver.LcrTable[100, (180 - i)];

                        // The wedge keeps its previous gain, and no wedge call is made for this
                        // state.
                        MonitorRoute_L_GainSV.Data = temp.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp2.LR_Value;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = temp.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp2.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    case (Byte)Monitor_States.Route_LR_and_C:
                        float dataf2 = this.Mix_PanSV.Data + 45;
                        dataf2 *= 2;
                        uint i2 = (uint)dataf2;
                        // Same lookup as Route_LR, with the wedge then opened at Zero_dBs instead
                        // of taking W_Value.
                        PanTable temp3 = DspDriver.LcrTable[100, i2];
                        PanTable temp22 = DspDriver.LcrTable[100, (180 - i2)];

                        MonitorRoute_L_GainSV.Data = temp3.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp22.LR_Value;
                        // In this method the wedge comes from Zero_dBs, not from the table's
                        // W_Value.
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;

                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = temp3.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp22.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    case (Byte)Monitor_States.Route_LR_LR:
                        float dataf3 = this.Mix_PanSV.Data + 45;
                        dataf3 *= 2;
                        uint i3 = (uint)dataf3;
                        // Same as Route_LR: left and right come from mirrored columns of row 100
                        // and the wedge is not sent.
                        PanTable temp23 = DspDriver.LcrTable[100, i3];
                        PanTable temp24 = DspDriver.LcrTable[100, (180 - i3)];

                        MonitorRoute_L_GainSV.Data = temp23.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp24.LR_Value;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = temp23.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp24.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    case (Byte)Monitor_States.Route_LR_LR_and_C:
                        float dataf5 = this.Mix_PanSV.Data + 45;
                        dataf5 *= 2;
                        uint i5 = (uint)dataf5;
                        // Same as Route_LR_and_C: pan-table left and right, with the wedge at
                        // Zero_dBs.
                        PanTable temp6 = DspDriver.LcrTable[100, i5];
                        PanTable temp7 = DspDriver.LcrTable[100, (180 - i5)];

                        MonitorRoute_L_GainSV.Data = temp6.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp7.LR_Value;
                        MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;

                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = temp6.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp7.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    case (Byte)Monitor_States.Route_R:
                        // The right gain is set and sent first, then the wedge and left monitor
                        // are muted.
                        MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        // Left phones are muted and right phones opened before both are sent.
                        PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                    // Bytes above 12 match no case and leave every gain unchanged.
                    default:
                        break;

                }
            }
            else if (SoloMode == 3)
            {
                // SoloMode 3 with the monitor off mutes all five outputs, whatever the bus width
                // or solo status.
                switch (this.Monitor_State.Data)
                {
                    // Only Monitor_OFF has a case here. Any other stored state with SoloMode 3
                    // leaves all gains and the driver untouched.
                    case (Byte)Monitor_States.Monitor_OFF:
                        MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorRoute_W_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                        PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                        PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;

                }
            }
        }

        /// <summary>
        /// Resends the current state to the driver. Most states keep the stored gains and send only
        /// the outputs they route to. LR-family states recompute gains from the stored pan.
        /// </summary>
        public void RouteToMonitors(UInt16 BusStereo=0)
        {
            // There is no SoloMode check here. The stored state is resent whatever solo mode the
            // last state call used.
            switch (this.Monitor_State.Data)
            {
                // Only output channels are handled here. For any other parent, Monitor_OFF only
                // writes to the console.
                case (Byte)Monitor_States.Monitor_OFF:
                    // The console write happens on every call in the off state, before the parent
                    // type is checked.
                    Console.WriteLine("monitor off");
                    // This is an exact type check, so OutputChannel subclasses and every other
                    // parent send nothing in the off state.
                    if (parent.GetType() == typeof(OutputChannel))
                    {
                        Byte busWidth = ((OutputChannel)parent).BusWidthSv.Data;
                        // Bus width 2 mutes right and opens left, width 3 does the reverse, and
                        // any other width opens both. The wedge is not changed in any of these
                        // cases.
                        if (busWidth == 2)
                        {
                            // With bus width 2, the right gains are muted first and the left gains
                            // are opened, then left is sent before right.
                            MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                            PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;

                            MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                            PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        }
                        else if (busWidth == 3)
                        {
                            // With bus width 3, the left gains are muted and the right gains
                            // opened. Right is sent before left.
                            MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                            PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;

                            MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                            PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        }
                        else
                        {
                            // Any other width opens all four side outputs, and the wedge is
                            // neither set nor sent.
                            MonitorRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                            PhonesRoute_L_GainSV.Data = DspDriver.Zero_dBs;
                            MonitorRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                            PhonesRoute_R_GainSV.Data = DspDriver.Zero_dBs;
                            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        }
                        
                       
                    }
                    
                    
                    break;
                // Only the outputs that take part in the route are resent. Outputs left out keep
                // whatever the driver was last sent.
                case (Byte)Monitor_States.Route_C:
              
                    // Left and right monitors are not resent for Route_C. The driver keeps
                    // whatever it last received for them.
                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;

                case (Byte)Monitor_States.Route_C_and_L:
               
                    // Only left-side outputs and the wedge are resent. The right monitor and right
                    // phones are not touched.
                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    break;

                case (Byte)Monitor_States.Route_C_and_R:

                
                    // This is the mirror of C_and_L: the right side and the wedge are resent, and
                    // the left outputs are skipped.
                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                case (Byte)Monitor_States.Route_C_and_R_and_L:

                 
                    // All five outputs are resent with their stored gains, and no gain is
                    // recomputed.
                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;

                case (Byte)Monitor_States.Route_L:
            
                    // Only the left monitor and left phones are resent. The wedge and right side
                    // keep their last driver values.
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    break;


                case (Byte)Monitor_States.Route_L_and_R:
                    // Both monitors and both phones are resent as stored, and the wedge is
                    // skipped.
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                    break;

                // Unlike in PanState, the wedge here takes W_Value from the left-column entry, so
                // the centre level follows pan.
                case (Byte)Monitor_States.Route_LCR:
                    float dataf4 = this.Mix_PanSV.Data + 45;
                    dataf4 *= 2;
                    uint i4 = (uint)dataf4;
                    PanTable temp4 = DspDriver.LcrTable[100, i4];
                    PanTable temp5 = DspDriver.LcrTable[100, (180 - i4)];

                    MonitorRoute_L_GainSV.Data = temp4.LR_Value;
                    MonitorRoute_R_GainSV.Data = temp5.LR_Value;
                    // Example with pan -45: the column is 0, so the wedge takes W_Value from
                    // LcrTable[100, 0] and the right takes LR_Value from column 180.
                    MonitorRoute_W_GainSV.Data = temp4.W_Value;

                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);

                    PhonesRoute_L_GainSV.Data = temp4.LR_Value;
                    PhonesRoute_R_GainSV.Data = temp5.LR_Value;
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                // The wedge is neither set nor sent, so it keeps whatever it was last given.
                case (Byte)Monitor_States.Route_LR:
                    // The same pan-to-column step as PanState. A pan changed since then gives new
                    // left and right gains.
                    float dataf = this.Mix_PanSV.Data + 45;
                    dataf *= 2;
                    uint i = (uint)dataf;
                    PanTable temp = DspDriver.LcrTable[100, i];
                    PanTable temp2 = DspDriver.LcrTable[100, (180 - i)];

                    // Stored gains are overwritten before sending, so balance-derived gains set by
                    // StereoPanState are replaced by pan-table values here.
                    MonitorRoute_L_GainSV.Data = temp.LR_Value;
                    MonitorRoute_R_GainSV.Data = temp2.LR_Value;


                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    PhonesRoute_L_GainSV.Data = temp.LR_Value;
                    PhonesRoute_R_GainSV.Data = temp2.LR_Value;
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                // As in Route_LCR here, the wedge takes W_Value from the left-column entry instead
                // of Zero_dBs.
                case (Byte)Monitor_States.Route_LR_and_C:
                    float dataf2 = this.Mix_PanSV.Data + 45;
                    dataf2 *= 2;
                    uint i2 = (uint)dataf2;
                    PanTable temp3 = DspDriver.LcrTable[100, i2];
                    PanTable temp22 = DspDriver.LcrTable[100, (180 - i2)];

                    MonitorRoute_L_GainSV.Data = temp3.LR_Value;
                    MonitorRoute_R_GainSV.Data = temp22.LR_Value;
                    // The wedge level therefore follows pan in this method, while PanState fixes
                    // it at Zero_dBs for the same state.
                    MonitorRoute_W_GainSV.Data = temp3.W_Value;

                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                    PhonesRoute_L_GainSV.Data = temp3.LR_Value;
                    PhonesRoute_R_GainSV.Data = temp22.LR_Value;
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                // Same handling as Route_LR: left and right are recomputed from pan and the wedge
                // is left alone.
                case (Byte)Monitor_States.Route_LR_LR:
                    float dataf3 = this.Mix_PanSV.Data + 45;
                    dataf3 *= 2;
                    uint i3 = (uint)dataf3;
                    PanTable temp23 = DspDriver.LcrTable[100, i3];
                    PanTable temp24 = DspDriver.LcrTable[100, (180 - i3)];

                    MonitorRoute_L_GainSV.Data = temp23.LR_Value;
                    MonitorRoute_R_GainSV.Data = temp24.LR_Value;

                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                    PhonesRoute_L_GainSV.Data = temp23.LR_Value;
                    PhonesRoute_R_GainSV.Data = temp24.LR_Value;
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                // Same handling as Route_LR_and_C, with the wedge taken from the left entry's
                // W_Value.
                case (Byte)Monitor_States.Route_LR_LR_and_C:
                    float dataf5 = this.Mix_PanSV.Data + 45;
                    dataf5 *= 2;
                    uint i5 = (uint)dataf5;
                    PanTable temp6 = DspDriver.LcrTable[100, i5];
                    PanTable temp7 = DspDriver.LcrTable[100, (180 - i5)];

                    MonitorRoute_L_GainSV.Data = temp6.LR_Value;
                    MonitorRoute_R_GainSV.Data = temp7.LR_Value;
                    MonitorRoute_W_GainSV.Data = temp6.W_Value;

                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                    MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                    PhonesRoute_L_GainSV.Data = temp6.LR_Value;
                    PhonesRoute_R_GainSV.Data = temp7.LR_Value;
                    MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                // Only the right monitor and right phones are resent, both with their stored
                // gains.
                case (Byte)Monitor_States.Route_R:
          
                    MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                    MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                    break;
                // Bytes above 12 match no case, so nothing is sent.
                default:
                    break;
               
            }
        }
        #endregion

        #region Attribute handling       
        /// <summary>
        /// Resends the current left switch and gain unchanged. The SvId and automation flag are
        /// accepted only to fit the handler signature.
        /// </summary>
        public void RouteToLeft(UInt16 SvId=0, bool FromAutoMationFlag=false)
        {
            // Monitor_State is not checked. The gain sent is whatever the last state, pan or
            // balance method stored.
            MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
      
        }

        /// <summary>
        /// Resends the stored left phones switch and gain. Neither argument affects the call.
        /// </summary>
        public void RouteToLeftPhones(UInt16 SvId = 0, bool FromAutoMationFlag = false)
        {
            MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
        }

        /// <summary>
        /// Resends the stored right monitor switch and gain, whatever the current route state.
        /// </summary>
        public void RouteToRight(UInt16 SvId=0, bool FromAutoMationFlag=false)
        {
            MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
           
        }

        /// <summary>
        /// Resends the stored right phones switch and gain unchanged.
        /// </summary>
        public void RouteToRightPhones(UInt16 SvId = 0, bool FromAutoMationFlag = false)
        {
            MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
        }

       

        /// <summary>
        /// This is the only handler the input channel map receives. It resends the wedge switch and
        /// gain as stored.
        /// </summary>
        public void RouteToWedge(UInt16 SvId = 0, bool FromAutoMationFlag = false)
        {
       
                MonitorDriver.RoutedMonitorWedgeChanged(MonitorRoute_WSV.Data, MonitorRoute_W_GainSV.Data);
        }

        /// <summary>
        /// Stores the pan value, then recomputes left and right only for LR, LR_and_C and LCR with
        /// SoloMode 2. The wedge is left unchanged, so the wedge set by WidthChangedValue or
        /// RouteToMonitors is kept.
        /// </summary>
        public void PanChangedValue(float PanValue, byte SoloMode)
        {
            // Pan is stored even when SoloMode is not 2. A later RouteToMonitors or
            // WidthChangedValue then uses the new value.
            Mix_PanSV.Data = PanValue;


            if (SoloMode == 2)
            {

                // Route_LR_LR and Route_LR_LR_and_C are not listed, so a pan change in those
                // states is only applied by a later RouteToMonitors or PanState call.
                switch (this.Monitor_State.Data)
                {

                   
                    case (Byte)Monitor_States.Route_LR:
                    case (Byte)Monitor_States.Route_LR_and_C:
                    case (Byte)Monitor_States.Route_LCR:

                        // Pan -45..45 maps to columns 0..180 as above. A value outside that range
                        // gives a column outside 0..180.
                        float dataf = this.Mix_PanSV.Data + 45;
                        dataf *= 2;
                        uint i = (uint)dataf;
                        // Example with pan 0: column 90 on both sides, so left and right read the
                        // same table cell.
                        PanTable temp = DspDriver.LcrTable[100, i];
                        PanTable temp2 = DspDriver.LcrTable[100, (180 - i)];

                        // The phones get the same LR_Value as the monitors below, which keeps each
                        // side's monitor and phones in step.
                        MonitorRoute_L_GainSV.Data = temp.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp2.LR_Value;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = temp.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp2.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                }
            }
        }

        /// <summary>
        /// Width sets the table row only in the LCR state, as 100 minus width. For example, width
        /// 100 reads row 0, width 0 reads row 100 and width 30 reads row 70. Row 100 is the row
        /// every other path uses.
        /// </summary>
        public void WidthChangedValue(float WidthValue, byte SoloMode)
        {
            // The width is stored before the SoloMode check. The table row below is worked out
            // from the parameter, not read back from this field.
            Mix_WidthSV.Data = WidthValue;

            if (SoloMode == 2)
            {

                switch (this.Monitor_State.Data)
                {

                    // Only Route_LCR responds to width. In every other state, width changes are
                    // stored and nothing is sent.
                    case (Byte)Monitor_States.Route_LCR:
                    

                        // This overwrites the parameter, but Mix_WidthSV has already stored the
                        // original value.
                        WidthValue = 100 - WidthValue;
                        // The column comes from the stored pan, so PanChangedValue must have run
                        // for this lookup to use the current pan.
                        float dataf4 = this.Mix_PanSV.Data + 45;
                        dataf4 *= 2;
                        uint i4 = (uint)dataf4;
                        // The (int) cast truncates, so width 29.7 gives row 70 after the
                        // subtraction.
                        PanTable temp = DspDriver.LcrTable[(int)WidthValue, i4];
                        // Example with width 30 and pan 0: row 70, column 90 on both sides, so
                        // left and right read the same cell.
                        PanTable temp2 = DspDriver.LcrTable[(int)WidthValue, (180 - i4)];

                        MonitorRoute_L_GainSV.Data = temp.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp2.LR_Value;
                        // The wedge takes W_Value from the same row, so in LCR its level changes
                        // with both width and pan.
                        MonitorRoute_W_GainSV.Data = temp.W_Value;
                      
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);
                        MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);

                        // The phones take the same row-based LR_Value as the monitors.
                        PhonesRoute_L_GainSV.Data = temp.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp2.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                }
            }
        }

        /// <summary>
        /// Balance is stored, but in the LR state the gains are recomputed from pan with row 100.
        /// The balance value itself does not affect the result here.
        /// </summary>
        public void BalanceChangedValue(float BalanceValue, byte SoloMode)
        {
            // Balance is stored whatever the SoloMode, and nothing in this method reads it back.
            Mix_BalanceSV.Data = BalanceValue;


            if (SoloMode == 2)
            {

                switch (this.Monitor_State.Data)
                {

                    // Only Route_LR is handled. Any other state leaves all gains unchanged and
                    // sends nothing.
                    case (Byte)Monitor_States.Route_LR:

                        float dataf = this.Mix_PanSV.Data + 45;
                        dataf *= 2;
                        uint i = (uint)dataf;
                        // Row 100 and the stored pan decide the result. Example with pan -10:
                        // column 70 for left and 110 for right.
                        PanTable temp = DspDriver.LcrTable[100, i];
                        PanTable temp2 = DspDriver.LcrTable[100, (180 - i)];

                        MonitorRoute_L_GainSV.Data = temp.LR_Value;
                        MonitorRoute_R_GainSV.Data = temp2.LR_Value;
                        MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                        MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                        PhonesRoute_L_GainSV.Data = temp.LR_Value;
                        PhonesRoute_R_GainSV.Data = temp2.LR_Value;
                        MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                        MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);
                        break;
                }
            }
        }
        
        /// <summary>
        /// For a left-mode input channel, balance -45..45 maps to BalanceTable indices 0..90; for
        /// example, balance 0 reads index 45. The right monitor and right phones are muted. The
        /// wedge is opened only in the LR_and_C state.
        /// </summary>
        public void LeftBalanceChangedValue(float BalanceValue, byte SoloMode)
        {
            // The balance is stored before the SoloMode check, as in the other value handlers.
            Mix_BalanceSV.Data = BalanceValue;


            if (SoloMode == 2)
            {

                // Example with balance -45: index 0. With balance 45: index 90.
                float dataf = BalanceValue + 45;
                // The cast truncates, so balance 0.9 reads index 45.
                uint i = (uint)dataf;
                // The BalanceTable value is used directly as the gain for both left outputs.
                float temp = DspDriver.BalanceTable[i];
                MonitorRoute_L_GainSV.Data = temp;
                // The right side is muted on both outputs, whatever the balance value.
                MonitorRoute_R_GainSV.Data = DspDriver.Min_dBs;
                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data,MonitorRoute_L_GainSV.Data);
                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                PhonesRoute_L_GainSV.Data = temp;
                PhonesRoute_R_GainSV.Data = DspDriver.Min_dBs;
                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                // Only Route_LR_and_C opens the wedge here. Callers handling other states set the
                // wedge themselves afterwards.
                if (this.Monitor_State.Data == (Byte)Monitor_States.Route_LR_and_C)
                {
                    MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                  
                }
            }
        }
        /// <summary>
        /// This is the mirror of the left version: the index is counted from the other end. For
        /// example, balance 45 gives i = 90 and reads index 0, and balance -45 reads index 90.
        /// </summary>
        public void RightBalanceChangedValue(float BalanceValue, byte SoloMode)
        {
            // The balance is stored before the mode check, as in LeftBalanceChangedValue.
            Mix_BalanceSV.Data = BalanceValue;


            if (SoloMode == 2)
            {

                // Example with balance 0: i is 45 and the index read is 90 - 45 = 45, the same
                // cell the left version reads.
                float dataf = BalanceValue + 45;
                uint i = (uint)dataf;
                float temp = DspDriver.BalanceTable[90 - i];
                // The left side is muted on both outputs, and the right side takes the table
                // value.
                MonitorRoute_L_GainSV.Data = DspDriver.Min_dBs;
                MonitorRoute_R_GainSV.Data = temp;
                MonitorDriver.RoutedMonLeftChanged(MonitorRoute_LSV.Data, MonitorRoute_L_GainSV.Data);
                MonitorDriver.RoutedMonRightChanged(MonitorRoute_RSV.Data, MonitorRoute_R_GainSV.Data);

                PhonesRoute_L_GainSV.Data = DspDriver.Min_dBs;
                PhonesRoute_R_GainSV.Data = temp;
                MonitorDriver.RoutedPhonesLeftChanged(PhonesRoute_LSV.Data, PhonesRoute_L_GainSV.Data);
                MonitorDriver.RoutedPhonesRightChanged(PhonesRoute_RSV.Data, PhonesRoute_R_GainSV.Data);

                // As in the left version, only Route_LR_and_C opens and resends the wedge.
                if (this.Monitor_State.Data == (Byte)Monitor_States.Route_LR_and_C)
                {
                    MonitorRoute_W_GainSV.Data = DspDriver.Zero_dBs;
                    MonitorDriver.RoutedMonitorWedgeChanged(this.MonitorRoute_WSV.Data, this.MonitorRoute_W_GainSV.Data);
                  
                }
            }
        }
        /// <summary>
        /// Reregisters the driver with the given module number and gain table. The five parameter
        /// IDs passed are always the fixed monitor and headphone IDs.
        /// </summary>
        public void SetParameters(UInt16 ModuleNo, DspDriver.FgpaGainData[] datatable, Galritra.Objects.BaseObject.DspParameterIDs left,Galritra.Objects.BaseObject.DspParameterIDs right, Galritra.Objects.BaseObject.DspParameterIDs centre)
        {
            // This is the same SetParameterIDs call the constructor makes, but with the caller's
            // module number and table instead of ones taken from the parent.
            MonitorDriver.SetParameterIDs(ModuleNo,datatable,BaseObject.DspParameterIDs.MONITOR_ROUTE_L_G,BaseObject.DspParameterIDs.MONITOR_ROUTE_R_G,BaseObject.DspParameterIDs.MONITOR_ROUTE_W_G,BaseObject.DspParameterIDs.PHONES_ROUTE_L_G,
                BaseObject.DspParameterIDs.PHONES_ROUTE_R_G);
           

        }
        #endregion
    }
}
