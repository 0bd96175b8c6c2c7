/*
 * Keeps the state variables for one output bus matrix send and passes their changes to a matrix
 * DSP driver. addSvToMap registers five state variables under IDs worked out from the bus number
 * and gives the driver its parameter IDs. addBusSvToFunctionMap registers command handlers under
 * the matching IDs. The SvID-based handlers find their state variable through SvMap, so addSvToMap
 * must run before them. Each handler notifies subscribers and then sends the new value to the
 * driver's left on or level input.
 */
using System.Collections.Generic;
using Galritra.Objects;

using SharedResources;


namespace TalmeLin
{
    public class OutBusObject
    {

        /// <summary>
        /// Created in the constructor; gets its bus number, module ID and DSP parameter IDs in
        /// addSvToMap.
        /// </summary>
        public MtxDspDriver MtxDriver;

        /// <summary>
        /// Set by addSvToMap, so it is null until then and any SvID-based handler called earlier
        /// throws.
        /// </summary>
        public Dictionary<StateVariablesIds.StateVariableIDs.OutputChannelSvIds, Galritra.Objects.StateVars> SvMap;

        StateVarsSwitch Bus_EnableSV;

        StateVarsGain Bus_GainSV;

        StateVarsString Bus_NameSv;

        StateVarsSwitch Bus_OnSwSV;


        StateVarsSwitch Bus_PressSv;

        /// <summary>
        /// Supplies the ModuleID passed to the driver.
        /// </summary>
        AudioObject parent;


        public  OutBusObject(AudioObject p)
        {
            parent = p;
            MtxDriver = new MtxDspDriver();

            Bus_EnableSV = new Galritra.Objects.StateVarsSwitch(0, false, false);
            Bus_NameSv = new Galritra.Objects.StateVarsString("Matr", false, false);
            Bus_OnSwSV = new Galritra.Objects.StateVarsSwitch(0, false, false);
            Bus_GainSV = new Galritra.Objects.StateVarsGain(DspDriver.Min_dBs, false, false);
            Bus_PressSv = new Galritra.Objects.StateVarsSwitch(0, false, false);
            
        }

        /// <summary>
        /// Handlers are bound to BusObj, not to this instance. Indexer assignment replaces any
        /// handler already registered for an ID. Example: bus 1 gives SvBusNum 4, so the on handler
        /// goes to 101 and the gain handler to 102.
        /// </summary>
        public  void addBusSvToFunctionMap(OutBusObject BusObj, ushort BusNumber, Dictionary<StateVariablesIds.StateVariableIDs.OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            ushort ObjCount = 4; // because of the cascaded two bus system, and the way we wire the inBusses AND the OutBusses.
            ushort SvBusNum = (ushort)(BusNumber * ObjCount);


            SvFunctionMap[(Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(98 + SvBusNum)] = new OutputChannel.CommandHandler(BusObj.BusMatrixValue);


            SvFunctionMap[(Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(97 + SvBusNum)] = new OutputChannel.CommandHandler(BusObj.BusToggleMatrixOn);

            
            
            // Press IDs step by one per bus, not by four, so bus 1 uses 352.
            SvFunctionMap[(Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(351 + BusNumber)] = new OutputChannel.CommandHandler(BusObj.BusToggleMatrixPress);
        }


        /// <summary>
        /// Uses Add, so registering the same bus twice in one map throws on the duplicate key.
        /// </summary>
        public  void addSvToMap(ushort BusNumber, Dictionary<StateVariablesIds.StateVariableIDs.OutputChannelSvIds, StateVars> MapforSV)
        {
            SvMap = MapforSV;

            ushort BusCount = 4;

            ushort  SvBusNum = (ushort)(BusNumber * BusCount);


            ushort DspBusCount  = 4;

            ushort DspBusNum  = (ushort)(BusNumber * DspBusCount);

            // DSP parameters step by four per bus: bus 1 uses 35 and 37.
            MtxDriver.SetParameterIDs(BusNumber, (ushort)parent.ModuleID, (Galritra.Objects.BaseObject.DspParameterIDs)(31 + DspBusNum), (Galritra.Objects.BaseObject.DspParameterIDs)(33 + DspBusNum));


            MapforSV.Add((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(95 + SvBusNum), Bus_EnableSV);
            MapforSV.Add((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(96 + SvBusNum), Bus_NameSv);
            MapforSV.Add((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(97 + SvBusNum), Bus_OnSwSV);
            MapforSV.Add((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(98 + SvBusNum), Bus_GainSV);
            // BusToggleMatrixPress recovers the bus number from this ID by subtracting 351.
            MapforSV.Add((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(351 + BusNumber), Bus_PressSv);
        }


        /// <summary>
        /// Stores the given gain first, so subscribers and the driver both see the new value.
        /// </summary>
        public  void  BusMatrixValue(float gain)
        {
            Bus_GainSV.Data = gain;
            Bus_GainSV.NotifySubscriber();
            MtxDriver.leftValueChanged(Bus_GainSV.Data);
        }

        /// <summary>
        /// Sends the value already held in the mapped state variable. The ID must map to a
        /// StateVarsGain or the cast throws.
        /// </summary>
        public  void BusMatrixValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            Galritra.Objects.StateVars stateVar;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)SvID , out stateVar);
            stateVar.NotifySubscriber();
            MtxDriver.leftValueChanged(((Galritra.Objects.StateVarsGain)stateVar).Data);
        }
        /// <summary>
        /// The ID must map to a StateVarsSwitch; the switch's current data is sent as the on state.
        /// </summary>
        public  void BusToggleMatrixOn(ushort SvID, bool FromAutoMationFlag = false)
        {
            Galritra.Objects.StateVars stateVar;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)SvID , out stateVar);
            stateVar.NotifySubscriber();
            MtxDriver.leftOnChanged(((Galritra.Objects.StateVarsSwitch)stateVar).Data);
        }

        public  void BusToggleMatrixOn(byte OnOff)
        {
            Bus_OnSwSV.Data = OnOff;

            Bus_OnSwSV.NotifySubscriber();
            MtxDriver.leftOnChanged(Bus_OnSwSV.Data);
        }

        /// <summary>
        /// Resets the bus to on at 0 dB. Example: SvID 352 gives bus 1, BusNum 4, so it updates the
        /// switch at 101 and the gain at 102.
        /// </summary>
        public void BusToggleMatrixPress(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars cobj;
            StateVars onobj;

            ushort BusNum = (ushort)(SvID - 351);
            ushort BusCount = 4;
            BusNum *= BusCount;


            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(97 + BusNum), out onobj);
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.OutputChannelSvIds)(ushort)(98 + BusNum), out cobj);

            Galritra.Objects.StateVarsGain gobj = (StateVarsGain)cobj;
            Galritra.Objects.StateVarsSwitch swobj = (StateVarsSwitch)onobj;


            ((Galritra.Objects.StateVarsGain)gobj).Data = DspDriver.Zero_dBs;
            ((Galritra.Objects.StateVarsSwitch)swobj).Data = DspDriver.Channel_ON;


            ((StateVarsGain)gobj).NotifySubscriber();
            ((StateVarsSwitch)swobj).NotifySubscriber();

            // The driver gets the on state before the gain.
            MtxDriver.leftOnChanged(DspDriver.Channel_ON);
            MtxDriver.leftValueChanged(DspDriver.Zero_dBs);
        }

        
        /// <summary>
        /// Only movedTo reaches the driver; the bus was fixed by SetParameterIDs.
        /// </summary>
        public  void upMatrixDriverSend(int movedTo, ushort busnumber)
        {
            MtxDriver.UpdateMatrixSend(movedTo);
        }

    }

}
