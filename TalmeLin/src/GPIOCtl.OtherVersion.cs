/*
 * GPIOCtl represents eight general-purpose inputs, eight outputs and eight output-off controls,
 * each as a switch state variable. The constructor creates every variable and registers it twice:
 * in SvMap under its enum ID, and in SvFunctionMap under the same ID as a ushort, together with
 * its handler. EntryPointMessage decodes request and hardware-event messages into the matching
 * variable, then runs its handler or notifies subscribers; all other message types go to the base
 * object. Input handlers only notify, while the output and output-off handlers first force the
 * variable's Data to Switch_ON or Switch_OFF. restoreDefaultValues walks the same SvMap, so only
 * registered variables are reset.
 */
namespace TalmeLin
{
    using Galritra;
    using Galritra.Objects;
    using Galritra.Objects.StateVariablesIds;
    using Microsoft.Practices.EnterpriseLibrary.Logging;
    using System;
    using System.Collections.Generic;



    /// <summary>
    /// Class for TalmeLin's GPIOControl object
    /// </summary>
    internal class GPIOCtl : AudioObject
    {
        #region Constructor
        /// <summary>
        /// Constructor for TalmeLin's GPIOControl object
        /// </summary>
        /// <param name="dm">Reference to DeviceManager</param>
        public GPIOCtl(DeviceManager dm) : base(dm)
        {
            // The device manager is passed to the base constructor and also kept in
            // MyDeviceManager.
            this.MyDeviceManager = dm;
            // Dictionary.Add throws on a repeated key, so each ID must be registered only once. If
            // anything throws, registration stops at that point, the error is reported, and the
            // object is built with the later entries missing.
            try
            {
                // Each variable is added to both maps under the same ID, because EntryPointMessage
                // looks up the variable and its handler with the same number. An ID present in
                // only one map either has no stored value or falls back to a plain notification.
                this.GPI1_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI1, this.GPI1_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI1, this.GPInputFunction);
                this.GPI2_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI2, this.GPI2_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI2, this.GPInputFunction);
                this.GPI3_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI3, this.GPI3_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI3, this.GPInputFunction);
                this.GPI4_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI4, this.GPI4_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI4, this.GPInputFunction);
                this.GPI5_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI5, this.GPI5_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI5, this.GPInputFunction);
                this.GPI6_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI6, this.GPI6_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI6, this.GPInputFunction);
                this.GPI7_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI7, this.GPI7_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI7, this.GPInputFunction);
                this.GPI8_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPI8, this.GPI8_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPI8, this.GPInputFunction);
                // Output IDs get GPOutputFunction, so any request on them ends with the value set
                // to Switch_ON, whatever the message carried.
                this.GPO1_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO1, this.GPO1_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO1, this.GPOutputFunction);
                this.GPO2_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO2, this.GPO2_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO2, this.GPOutputFunction);
                this.GPO3_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO3, this.GPO3_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO3, this.GPOutputFunction);
                this.GPO4_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO4, this.GPO4_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO4, this.GPOutputFunction);
                this.GPO5_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO5, this.GPO5_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO5, this.GPOutputFunction);
                this.GPO6_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO6, this.GPO6_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO6, this.GPOutputFunction);
                this.GPO7_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO7, this.GPO7_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO7, this.GPOutputFunction);
                this.GPO8_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO8, this.GPO8_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO8, this.GPOutputFunction);
                

                // Off IDs get GPOutputOFFFunction, which sets Switch_OFF on the variable
                // registered under the off ID itself.
                this.GPO1OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO1OFF, this.GPO1OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO1OFF, this.GPOutputOFFFunction);
                this.GPO2OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO2OFF, this.GPO2OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO2OFF, this.GPOutputOFFFunction);
                this.GPO3OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO3OFF, this.GPO3OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO3OFF, this.GPOutputOFFFunction);
                this.GPO4OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO4OFF, this.GPO4OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO4OFF, this.GPOutputOFFFunction);
                this.GPO5OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO5OFF, this.GPO5OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO5OFF, this.GPOutputOFFFunction);
                this.GPO6OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO6OFF, this.GPO6OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO6OFF, this.GPOutputOFFFunction);
                this.GPO7OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO7OFF, this.GPO7OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO7OFF, this.GPOutputOFFFunction);
                this.GPO8OFF_Sv = new StateVarsSwitch(0x00, false, false);
                this.SvMap.Add(StateVariableIDs.GPIOControlIDs.GPO8OFF, this.GPO8OFF_Sv);
                this.SvFunctionMap.Add((ushort)StateVariableIDs.GPIOControlIDs.GPO8OFF, this.GPOutputOFFFunction);
                

                // This runs after all 24 variables are registered, so every one gets this object
                // as Parent.
                foreach (var s in this.SvMap)
                {
                    StateVars sv = s.Value;
                    sv.Parent = this;
                    var type = sv.GetType();
                }

            }
            catch (Exception ex)
            {
                // The failure is only reported. The constructor does not rethrow, so callers
                // receive a possibly partly filled object.
                Globals.ReportMsgError(ex);
            }
        }
        #endregion

        #region (child) EntryPoint Function

        /// <summary>
        /// EntryPointMessage is a big switch statement with the type being the message type to check for.
        /// eMsgType.RequestMsg and eMsgType.HwEventMsg - The state variable is decoded from the message,
        /// then its handler is called, or its subscribers are notified when it has no handler.
        /// All other messages are passed on to the base object.
        /// </summary>
        /// <param name="message"></param>
        /// <returns>Returns 0</returns>
        public override ushort EntryPointMessage(Galritra.Messages.Message message)
        {
            // svid is declared outside the try so the catch block can log which ID failed.
            ushort svid = 0;
            try
            {
                // RequestMsg and HwEventMsg run the same steps: cast to DataMsg, find the
                // variable, decode into it, then dispatch.
                switch (message.MessageType)
                {
                    case Galritra.Messages.Message.eMsgType.RequestMsg:
                    {
                        Galritra.Messages.DataMsg msgSetReq = (Galritra.Messages.DataMsg)message;
                        svid = msgSetReq.SvParamID;
                        StateVars sv;
                        // The ID is cast through byte, so only its low 8 bits select the variable;
                        // for example 0x0102 finds the entry for 0x02. If nothing matches, sv
                        // stays null and is still passed to DecodeMessage.
                        this.SvMap.TryGetValue((StateVariableIDs.GPIOControlIDs)(byte)(svid), out sv);
                        // Decoding happens before the handler runs, so input handlers publish the
                        // decoded value. Output handlers then overwrite that value.
                        this.DecodeMessage(msgSetReq, sv);
                        CommandHandler handler;
                        // SvFunctionMap is keyed by the full ushort, not the low byte. An ID of
                        // 0x0102 therefore finds no handler even when the SV lookup succeeds, and
                        // takes the notify branch.
                        this.SvFunctionMap.TryGetValue(svid, out handler);
                        if (handler != null)
                        {
                            handler(svid);
                        }
                        else
                        {
                            // If sv is null here, the call throws, and the catch below logs the
                            // "Can't find" message.
                            sv.NotifySubscriber();
                        }
                        break;
                    }
                    // Hardware events are handled exactly like requests.
                    case Galritra.Messages.Message.eMsgType.HwEventMsg:
                    {
                        Galritra.Messages.DataMsg msgSetReq = (Galritra.Messages.DataMsg)message;
                        svid = msgSetReq.SvParamID;
                        StateVars sv;
                        this.SvMap.TryGetValue((StateVariableIDs.GPIOControlIDs)(byte)(svid), out sv);
                        this.DecodeMessage(msgSetReq, sv);
                        CommandHandler handler;
                        this.SvFunctionMap.TryGetValue(svid, out handler);
                        if (handler != null)
                        {
                            handler(svid);
                        }
                        else
                        {
                            sv.NotifySubscriber();
                        }
                        break;
                    }
                    case Galritra.Messages.Message.eMsgType.AudioSubscriptionMsg:
                    {

                        // The cast throws if the message object is not an AudioSubscriptionMsg;
                        // that exception is logged by the catch. The message is then handed to the
                        // base object unchanged.
                        Galritra.Messages.AudioSubscriptionMsg msgSetReq = (Galritra.Messages.AudioSubscriptionMsg)message;
                        base.EntryPointMessage(message);
                        break;
                    }
                    default:
                    {
                        base.EntryPointMessage(message);
                        break;
                    }
                }
            }
            catch (Exception ex) 
            {
                // Every exception from the switch is logged with the ID and stack, and then
                // swallowed. The caller still gets 0.
                Logger.Write(string.Format("Can't find {0} SV in this object", svid), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(string.Format(ex.ToString()), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();
            }
            // The return value is 0 on every path, including failures, so it carries no status.
            return 0;
        }
        #endregion

        /// <summary>
        /// Uses the same low-byte lookup as EntryPointMessage and returns null when the ID is not
        /// registered.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars sv;
            this.SvMap.TryGetValue((StateVariableIDs.GPIOControlIDs)(byte)SvNumber, out sv);
            return sv;
        }
        /// <summary>
        /// Changes no data: the value written by DecodeMessage is only pushed to subscribers.
        /// </summary>
        private void GPInputFunction(ushort Input)
        {
            StateVars sv;
            this.SvMap.TryGetValue((StateVariableIDs.GPIOControlIDs)(byte)Input, out sv);
            sv.NotifySubscriber();
        }
        /// <summary>
        /// The as cast works for every registered ID, because the constructor puts only
        /// StateVarsSwitch objects in SvMap. An unknown ID leaves sv null, and the following line
        /// throws.
        /// </summary>
        private void GPOutputFunction(ushort Output)
        {
            StateVars sv;
            this.SvMap.TryGetValue((StateVariableIDs.GPIOControlIDs)(byte)Output, out sv);
            (sv as StateVarsSwitch).Data = BaseObject.Switch_ON;
            sv.NotifySubscriber();
        }
        /// <summary>
        /// Same as GPOutputFunction, but writes Switch_OFF. It writes to the variable found under
        /// the ID it receives, which for registered IDs is an off entry.
        /// </summary>
        private void GPOutputOFFFunction(ushort Output)
        {
            StateVars sv;
            this.SvMap.TryGetValue((StateVariableIDs.GPIOControlIDs)(byte)Output, out sv) ;
            (sv as StateVarsSwitch).Data = BaseObject.Switch_OFF;
            sv.NotifySubscriber();
        }
        #region State variable storage
        /// <summary>
        /// These fields hold the same objects stored in SvMap; the constructor is the only code
        /// shown that assigns them.
        /// </summary>
        StateVarsSwitch GPI1_Sv;
        StateVarsSwitch GPI2_Sv;
        StateVarsSwitch GPI3_Sv;
        StateVarsSwitch GPI4_Sv;
        StateVarsSwitch GPI5_Sv;
        StateVarsSwitch GPI6_Sv;
        StateVarsSwitch GPI7_Sv;
        StateVarsSwitch GPI8_Sv;
        StateVarsSwitch GPO1_Sv;
        StateVarsSwitch GPO2_Sv;
        StateVarsSwitch GPO3_Sv;
        StateVarsSwitch GPO4_Sv;
        StateVarsSwitch GPO5_Sv;
        StateVarsSwitch GPO6_Sv;
        StateVarsSwitch GPO7_Sv;
        StateVarsSwitch GPO8_Sv;
        StateVarsSwitch GPO1OFF_Sv;
        StateVarsSwitch GPO2OFF_Sv;
        StateVarsSwitch GPO3OFF_Sv;
        StateVarsSwitch GPO4OFF_Sv;
        StateVarsSwitch GPO5OFF_Sv;
        StateVarsSwitch GPO6OFF_Sv;
        StateVarsSwitch GPO7OFF_Sv;
        StateVarsSwitch GPO8OFF_Sv;
        #endregion

        #region State variable map and function*
        /// <summary>
        /// Maps a ushort ID to the method run after a message has been decoded into that ID's
        /// variable.
        /// </summary>
        public Dictionary<ushort, CommandHandler> SvFunctionMap = new Dictionary<ushort, CommandHandler>();
        /// <summary>
        /// Handlers receive the ID, not the variable, so each one looks the variable up again in
        /// SvMap.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);
        /// <summary>
        /// The single registry used for message lookups, getSV, and the Parent and default-restore
        /// loops.
        /// </summary>
        public Dictionary<StateVariableIDs.GPIOControlIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.GPIOControlIDs, StateVars>();
        /// <summary>
        /// NameSv is not added to SvMap, so ID lookups and restoreDefaultValues never reach it.
        /// </summary>
        StateVarsString NameSv = new StateVarsString(BaseObject.GPIOControllerName, false, false);
        #endregion

        #region Restore Default Values Function
        /// <summary>
        /// Restore state variable to default value
        /// </summary>
        public override void restoreDefaultValues()
        {
            // Only variables flagged DefaultsResetable are reset. The default is copied in before
            // ProcessRestoreDefaultValues is called, so that call sees the restored value under
            // the key cast to ushort.
            foreach (var s in this.SvMap)
            {
                StateVars sv = s.Value;
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    this.ProcessRestoreDefaultValues((ushort)s.Key, sv);
                }
            }
        }
        #endregion
    }
}
