/*
 * GPIOCtl keeps twenty-four switch state variables: eight inputs, eight outputs and eight
 * output-off entries, each filed in SvMap under its id and paired in SvFunctionMap with a handler
 * under the same numeric id. GET and SET messages reach EntryPointMessage, which looks up the
 * variable by the message's parameter id, decodes the message into it and then runs the paired
 * handler. Input handlers only notify subscribers, while output handlers first force the switch on
 * or off. Subscription updates and all other message types go to the base class. Both maps must be
 * filled in the constructor before any message arrives, and restoreDefaultValues walks the same
 * SvMap.
 */
using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Objects;
using Galritra.Messages;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;

namespace TalmeLin
{
    class GPIOCtl : AudioObject
    {
        /// <summary>
        /// The handler receives the raw ushort id rather than the variable, so one method can serve
        /// a whole group of ids and look the variable up again itself.
        /// </summary>
        public delegate void CommandHandler(UInt16 SvID);
        /// <summary>
        /// Keyed by the raw UInt16 while SvMap uses the enum; the constructor casts each enum id to
        /// UInt16, so the same SvID taken from a message finds the entry in both maps.
        /// </summary>
        public Dictionary<UInt16, CommandHandler> SvFunctionMap = new Dictionary<UInt16, CommandHandler>();
        /// <summary>
        /// The only registry used by getSV, the handlers and restoreDefaultValues; entries are
        /// added once in the constructor, and Add throws on a duplicate key.
        /// </summary>
        public Dictionary<StateVariablesIds.StateVariableIDs.GPIOControlIDs, StateVars> SvMap = new Dictionary<StateVariablesIds.StateVariableIDs.GPIOControlIDs, StateVars>();

        /* SV's */

        private StateVarsSwitch GPI1_Sv;
        private StateVarsSwitch GPI2_Sv;
        private StateVarsSwitch GPI3_Sv;
        private StateVarsSwitch GPI4_Sv;
        private StateVarsSwitch GPI5_Sv;
        private StateVarsSwitch GPI6_Sv;
        private StateVarsSwitch GPI7_Sv;
        private StateVarsSwitch GPI8_Sv;
        private StateVarsSwitch GPO1_Sv;
        private StateVarsSwitch GPO2_Sv;
        private StateVarsSwitch GPO3_Sv;
        private StateVarsSwitch GPO4_Sv;
        private StateVarsSwitch GPO5_Sv;
        private StateVarsSwitch GPO6_Sv;
        private StateVarsSwitch GPO7_Sv;
        private StateVarsSwitch GPO8_Sv;
        /// <summary>
        /// The OFF entries are state variables of their own, separate from GPO1_Sv to GPO8_Sv, with
        /// their own ids.
        /// </summary>
        private StateVarsSwitch GPO1OFF_Sv;
        private StateVarsSwitch GPO2OFF_Sv;
        private StateVarsSwitch GPO3OFF_Sv;
        private StateVarsSwitch GPO4OFF_Sv;
        private StateVarsSwitch GPO5OFF_Sv;
        private StateVarsSwitch GPO6OFF_Sv;
        private StateVarsSwitch GPO7OFF_Sv;
        private StateVarsSwitch GPO8OFF_Sv;

        /// <summary>
        /// NameSv is not placed in SvMap, so none of the id lookups in this class reach it.
        /// </summary>
        private StateVarsString NameSv = new StateVarsString(GPIOControllerName, false, false);


        #region init
        public GPIOCtl(DeviceManager dm) : base(dm)
        {
            MyDeviceManager = dm;

            // Any exception during registration, such as a duplicate key from Add, is reported and
            // swallowed, leaving the object built with whatever entries were added before the
            // failure.
            try
            {
                //
                // System Vars
                //
                GPI1_Sv = new StateVarsSwitch(0, false, false);
                // Each id takes three steps: create the switch with initial value 0, add it to
                // SvMap, and add its handler to SvFunctionMap. An id missing from SvMap yields a
                // null variable on GET or SET.
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI1Id, GPI1_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI1Id, GPInputFunction);
                GPI2_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI2Id, GPI2_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI2Id, GPInputFunction);
                GPI3_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI3Id, GPI3_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI3Id, GPInputFunction);
                GPI4_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI4Id, GPI4_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI4Id, GPInputFunction);
                GPI5_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI5Id, GPI5_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI5Id, GPInputFunction);
                GPI6_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI6Id, GPI6_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI6Id, GPInputFunction);
                GPI7_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI7Id, GPI7_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI7Id, GPInputFunction);
                GPI8_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI8Id, GPI8_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPI8Id, GPInputFunction); 
                // Output ids use GPOutputFunction, which writes Switch_ON over whatever value the
                // incoming message decoded.
                GPO1_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO1Id, GPO1_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO1Id, GPOutputFunction);
                GPO2_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO2Id, GPO2_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO2Id, GPOutputFunction);
                GPO3_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO3Id, GPO3_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO3Id, GPOutputFunction);
                GPO4_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO4Id, GPO4_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO4Id, GPOutputFunction);
                GPO5_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO5Id, GPO5_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO5Id, GPOutputFunction);
                GPO6_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO6Id, GPO6_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO6Id, GPOutputFunction);
                GPO7_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO7Id, GPO7_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO7Id, GPOutputFunction);
                GPO8_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO8Id, GPO8_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO8Id, GPOutputFunction);
                // Output-off ids use GPOutputOFFFunction, which writes Switch_OFF into the
                // variable registered under the id it is given.
                GPO1OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO1OFFId, GPO1OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO1OFFId, GPOutputOFFFunction);
                GPO2OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO2OFFId, GPO2OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO2OFFId, GPOutputOFFFunction);
                GPO3OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO3OFFId, GPO3OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO3OFFId, GPOutputOFFFunction);
                GPO4OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO4OFFId, GPO4OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO4OFFId, GPOutputOFFFunction);
                GPO5OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO5OFFId, GPO5OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO5OFFId, GPOutputOFFFunction);
                GPO6OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO6OFFId, GPO6OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO6OFFId, GPOutputOFFFunction);
                GPO7OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO7OFFId, GPO7OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO7OFFId, GPOutputOFFFunction);
                GPO8OFF_Sv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO8OFFId, GPO8OFF_Sv);
                SvFunctionMap.Add((UInt16)StateVariablesIds.StateVariableIDs.GPIOControlIDs.GPO8OFFId, GPOutputOFFFunction);
                
                // Every registered variable gets this object as its Parent before construction
                // ends.
                foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.GPIOControlIDs, StateVars> vpr in SvMap)
                {
                    StateVars v = vpr.Value;
                    v.Parent = this;
                    Type vType = v.GetType();
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }

        }
        #endregion


        #region entry point message
        /// <summary>
        /// Entry point for messages concerning this object
        /// </summary>
        /// <param name="message">message passed in</param>
        /// <returns>ushort return value</returns>
        override public UInt16 EntryPointMessage(Message message)
        {
            // Starts at 0, so if a failure happens before a GET or SET reads its id, the catch
            // block logs 0 as the missing id.
            UInt16 SvID = 0;
            try
            {

                switch (message.MessageType)
                {

                    // The cast throws InvalidCastException if the message is not an
                    // AudioSubscriptionMsg, and the catch below then logs it.
                    case Message.eMsgType.eSubscriptionUpdateMsg:
                        AudioSubscriptionMsg smsg = (AudioSubscriptionMsg)message;
                        base.EntryPointMessage(message);
                        break;

                    // Example: a GET for GPO3Id finds GPO3_Sv, decodes the message into it, then
                    // runs GPOutputFunction, which sets GPO3_Sv to Switch_ON and notifies
                    // subscribers, so a GET on an output id also switches it on.
                    case Message.eMsgType.eGETMsg:

                        DataMsg dmsg = (DataMsg)message;
                        SvID = dmsg.SvParamID;
                        StateVars sv;
                        // Any ushort casts to the enum without error; for an id not in the map
                        // TryGetValue leaves sv null, and the later NotifySubscriber call on null
                        // throws, which ends in the catch block's "Can't find" log.
                        SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.GPIOControlIDs)SvID, out sv);

                        DecodeMessage(dmsg, sv);

                        CommandHandler func;
                        SvFunctionMap.TryGetValue(SvID, out func);
                        // func is null only for an id present in SvMap without a handler, and then
                        // the variable is notified directly with its decoded value.
                        if (func != null)
                        {
                            func(SvID);
                        }
                        else
                            sv.NotifySubscriber();
                        break;

                    // SET follows exactly the same lookup, decode and handler steps as GET, so the
                    // two message types have the same effect on these variables.
                    case Message.eMsgType.eSETMsg:

                        DataMsg setMsg = (DataMsg)message;
                        SvID = setMsg.SvParamID;
                        StateVars setSv;
                        SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.GPIOControlIDs)SvID, out setSv);

                        DecodeMessage(setMsg, setSv);

                        CommandHandler setfunc;
                        SvFunctionMap.TryGetValue(SvID, out setfunc);
                        if (setfunc != null)
                        {
                            setfunc(SvID);
                        }
                        else
                            setSv.NotifySubscriber();
                        break;
                     

                    // Every other message type is handled entirely by the base class.
                    default:
                        base.EntryPointMessage(message);
                        break;

                }
            }
            catch (Exception e)
            {
                // Logs the id and the exception and dumps the stack; the exception does not
                // propagate to the caller.
                Logger.Write(String.Format("Can't find {0} SV in this object", SvID), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(String.Format(e.ToString()), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);

                BaseObject.dumpStack();
            }
            // The result is 0 whether the message was handled or an exception was caught, so
            // callers cannot detect failure from it.
            return 0;
        }
        #endregion

        #region get statevar object
        /// <summary>
        /// Method to return a SV object from this object
        /// </summary>
        /// <param name="SvNumber">ushort SV number</param>
        /// <returns>StateVar.SV or null if not found</returns>
        override public StateVars getSV(UInt16 SvNumber)
        {
            StateVars sv;

            // An unknown number gives null and a log line that does not name the id, so callers
            // must check the result for null.
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.GPIOControlIDs)SvNumber, out sv);
            if (sv == null)
            {
                Logger.Write(String.Format("Can't find SV "), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }

            return (sv);

        }
        #endregion

        #region Func Methods
        /// <summary>
        /// Leaves the value decoded from the message unchanged and only tells subscribers about it.
        /// </summary>
        private void GPInputFunction(UInt16 Input)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.GPIOControlIDs)Input, out sv);

            sv.NotifySubscriber();
        }


        /// <summary>
        /// The cast succeeds for every entry the constructor created, since each is a
        /// StateVarsSwitch; the decoded value is replaced by Switch_ON before notification.
        /// </summary>
        private void GPOutputFunction(UInt16 Output)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.GPIOControlIDs)Output, out sv);
            StateVarsSwitch svs = (StateVarsSwitch)sv;
            svs.Data = Switch_ON;

            sv.NotifySubscriber();
        }

        /// <summary>
        /// Example: called with GPO2OFFId, it finds GPO2OFF_Sv and sets that variable's Data to
        /// Switch_OFF, then notifies its subscribers.
        /// </summary>
        private void GPOutputOFFFunction(UInt16 Output)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.GPIOControlIDs)Output, out sv);
            StateVarsSwitch svs = (StateVarsSwitch)sv;
            svs.Data = Switch_OFF;

            sv.NotifySubscriber();
        }

        #endregion
        #region restore default values
        ///
		/// Resets the ones that need resetting
		///
		public override void restoreDefaultValues()
        {
            // Only variables marked DefaultsResetable are touched; the default is copied in first,
            // so ProcessRestoreDefaultValues receives the numeric id and a variable that already
            // holds its default.
            foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.GPIOControlIDs, StateVars> vpr in SvMap)
            {

                StateVars v = vpr.Value;

                if (v.DefaultsResetable == true)
                {
                    v.CopyFromDefault();
                    ProcessRestoreDefaultValues((UInt16)vpr.Key, v);
                }
            }

            return;
        }

        #endregion

    }
}
