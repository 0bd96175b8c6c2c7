/*
 * Controls four AES ports, giving each one a sample-rate state variable and a clock-source state
 * variable, both tied to that port's AESDrv driver. The constructor builds three maps keyed by
 * state-variable ID: the variable itself, the driver that owns it, and the handler that runs when
 * it changes. EntryPointMessage decodes incoming data messages into the matching variable, then
 * runs the mapped handler. Each handler copies the port's other byte onto the driver, sets its own
 * byte, pushes the pair with UpdateStatus and notifies subscribers. Subscription messages attach a
 * subscriber to the named variable, and other message types go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Galritra;
using Galritra.Functions;
using Galritra.Groups;
using Galritra.Messages;
using Galritra.Objects;
using Galritra.Properties;
using SharedResources;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Messages.Message;
using static Galritra.Objects.StateVariablesIds;


namespace TalmeLin
{
    /// <summary>
    /// Audio object that turns state-variable writes for AES ports into driver updates, with one
    /// driver per port.
    /// </summary>
    public class AESCtl : AudioObject
    {


        /// <summary>
        /// Backing variables for the eight port settings, each created with an initial value of 0
        /// and reachable through SvMap.
        /// </summary>
        private StateVarsByte AES_Port1_SampleRate_Sv;
        private StateVarsByte AES_Port2_SampleRate_Sv;
        private StateVarsByte AES_Port3_SampleRate_Sv;
        private StateVarsByte AES_Port4_SampleRate_Sv;
        private StateVarsByte AES_Port1_ClockSource_Sv;
        private StateVarsByte AES_Port2_ClockSource_Sv;
        private StateVarsByte AES_Port3_ClockSource_Sv;
        private StateVarsByte AES_Port4_ClockSource_Sv;

        /// <summary>
        /// Handler signature used by SvFunctionMap; it receives the ID of the state variable that
        /// has just been decoded.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);

        /// <summary>
        /// SvMap finds a variable by ID, DriverObjMap finds the driver for that ID, and
        /// SvFunctionMap (keyed by the raw ushort) finds the handler to run after a write. Each
        /// port's SampleRate and ClockSource IDs both map to the same AESDrv instance.
        /// </summary>
        public Dictionary<StateVariableIDs.AESControlIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.AESControlIDs, StateVars>();
        public Dictionary<StateVariableIDs.AESControlIDs, AESDrv> DriverObjMap = new Dictionary<StateVariableIDs.AESControlIDs, AESDrv>();
        public Dictionary<ushort, CommandHandler> SvFunctionMap = new Dictionary<ushort, CommandHandler>();

        /// <summary>
        /// Sets the size of the driver array; ports are numbered from 1 to this value when drivers
        /// are created.
        /// </summary>
        private const int NO_OF_AES_PORTS = 4;

        public AESCtl(DeviceManager dm)
          : base(dm)
        {
            MyDeviceManager = dm;
            try
            {
                // Builds one driver per port, passing 0 and the 1-based port number, so index 0
                // drives port 1 and index 3 drives port 4.
                AESDrv[] AESDrvList = new AESDrv[NO_OF_AES_PORTS];
                for (int i = 0; i < NO_OF_AES_PORTS; i++)
                    AESDrvList[i] = new AESDrv(this.MyDeviceManager, 0, i + 1);



                // Every sample-rate ID gets the same handler, so the handler tells ports apart
                // only through the SvID it receives. Registering an ID twice would make
                // Dictionary.Add throw, which ends the registration inside the catch below.
                AES_Port1_SampleRate_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port1_SampleRate, AES_Port1_SampleRate_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port1_SampleRate, new CommandHandler(UpdateAESBoardSampleRate));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port1_SampleRate, AESDrvList[0]);

                AES_Port2_SampleRate_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port2_SampleRate, AES_Port2_SampleRate_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port2_SampleRate, new CommandHandler(UpdateAESBoardSampleRate));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port2_SampleRate, AESDrvList[1]);

                AES_Port3_SampleRate_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port3_SampleRate, AES_Port3_SampleRate_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port3_SampleRate, new CommandHandler(UpdateAESBoardSampleRate));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port3_SampleRate, AESDrvList[2]);

                AES_Port4_SampleRate_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port4_SampleRate, AES_Port4_SampleRate_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port4_SampleRate, new CommandHandler(UpdateAESBoardSampleRate));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port4_SampleRate, AESDrvList[3]);

                // Clock-source IDs reuse the driver of the same port as the sample-rate entry
                // above, so both settings for a port reach one AESDrv.
                AES_Port1_ClockSource_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port1_ClockSource, AES_Port1_ClockSource_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port1_ClockSource, new CommandHandler(UpdateAESBoardClockSource));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port1_ClockSource, AESDrvList[0]);

                AES_Port2_ClockSource_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port2_ClockSource, AES_Port2_ClockSource_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port2_ClockSource, new CommandHandler(UpdateAESBoardClockSource));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port2_ClockSource, AESDrvList[1]);

                AES_Port3_ClockSource_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port3_ClockSource, AES_Port3_ClockSource_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port3_ClockSource, new CommandHandler(UpdateAESBoardClockSource));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port3_ClockSource, AESDrvList[2]);

                AES_Port4_ClockSource_Sv = new StateVarsByte(0, false, false);
                SvMap.Add(StateVariableIDs.AESControlIDs.AES_Port4_ClockSource, AES_Port4_ClockSource_Sv);
                SvFunctionMap.Add((ushort)StateVariableIDs.AESControlIDs.AES_Port4_ClockSource, new CommandHandler(UpdateAESBoardClockSource));
                DriverObjMap.Add(StateVariableIDs.AESControlIDs.AES_Port4_ClockSource, AESDrvList[3]);

                // Sets this object as Parent on each registered variable; this pass must come
                // after all Add calls so that it covers all eight variables.
                foreach (var kvp in SvMap)
                {
                    StateVars kvpValue = kvp.Value;
                    kvpValue.Parent = this;
                    Type aFieldType = kvpValue.GetType();
                }
            }
            catch (SystemException ex)
            {
                // Only SystemException-derived errors are caught here, and any registrations made
                // before the error are kept.
                Globals.ReportMsgError(ex);
            }
        }

        #region Entry Point Message
        /// <summary>
        /// Executed on the server-side for entry point messages, including the two Galritra Standard Messages, 
        /// Move Standard Message and Subscription Standard Message
        /// </summary>
        /// <param name="message">The message sent from either the client or the server.</param>
        public override ushort EntryPointMessage(Message message)
        {
            // SvID stays 0 for message types that do not carry one; the method returns 0 on every
            // path, including after a logged exception.
            ushort SvID = 0;
            try
            {

                switch (message.MessageType)
                {
                    case eMsgType.DataRequestStdMsg:
                    case eMsgType.DataStdMsg:
                        DataMsg SvDataMsg = (DataMsg)message;
                        SvID = SvDataMsg.SvParamID;
                        // Cast to byte and then to AESControlIDs inside getSV, so only the low 8
                        // bits of the incoming ID select the variable.
                        StateVars tempSV0 = getSV(SvID);
                        this.DecodeMessage(SvDataMsg, tempSV0);

                        // TryGetValue leaves func null for an ID with no handler, and the else
                        // branch then only notifies subscribers of the decoded value.
                        CommandHandler func;
                        SvFunctionMap.TryGetValue(SvID, out func);
                        if (func != null)
                        {
                            func(SvID);
                        }
                        else
                        {
                            tempSV0.NotifySubscriber();
                        }
                        break;
                    case eMsgType.SubscriptionStdMsg:
                        AudioSubscriptionMsg sub = (AudioSubscriptionMsg)message;

                        // The subscriber ID is cast through AudioDeviceIDs and then back to
                        // ushort, so getSV looks it up by the same numeric value.
                        StateVariableIDs.AudioDeviceIDs SvID1 = (StateVariableIDs.AudioDeviceIDs)sub.AudioSubscriberSvID;
                        StateVars tempSV1 = getSV((ushort)SvID1);
                        tempSV1.SubscribeTo(sub.SurfaceSubscriberSvID, sub.SurfaceSubscriberHandle, sub.SourceServerID, true);
                        break;
                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from decoding, dispatch or subscription is logged with the method
                // name and line, and the stack is dumped instead of being rethrown.
                Logger.Write(string.Format("Unexpected exception in method: \'{0}\', Line: {1}, message: \'{2}\'.",
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
                BaseObject.dumpStack();
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Runs after a sample-rate write. It copies the port's current clock-source byte onto the
        /// driver before setting the new rate, so UpdateStatus sends both values together.
        /// </summary>
        private void UpdateAESBoardSampleRate(ushort SvID)
        {
            try
            {
                StateVarsByte sv = getSV(SvID) as StateVarsByte;
                AESDrv sampleRateDrv;
                // The ID is cut to a byte before it is cast, matching the lookup in getSV.
                DriverObjMap.TryGetValue((StateVariableIDs.AESControlIDs)(byte)SvID, out sampleRateDrv);
                AESDrv clockSrcDrv;
                // The +4 offset relies on each port's ClockSource ID being four above its
                // SampleRate ID; if an ID is not in the map, clockSrcDrv is null and the next line
                // throws into the catch.
                DriverObjMap.TryGetValue((StateVariableIDs.AESControlIDs)(byte)(SvID + 4), out clockSrcDrv);
                sampleRateDrv.ClockSourceByte = clockSrcDrv.ClockSourceByte;
                // If sv.Data does not fit in a byte, Convert.ToByte throws, so the driver keeps
                // the clock byte just copied but not the new rate, and nothing is sent or
                // notified.
                sampleRateDrv.SampleRateByte = Convert.ToByte(sv.Data);
                sampleRateDrv.UpdateStatus(SvID);
                sv.NotifySubscriber();

            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Unexpected exception in method: \'{0}\', Line: {1}, message: \'{2}\'.",
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
                BaseObject.dumpStack();
            }
        }
        /// <summary>
        /// Mirror of the sample-rate handler: it copies the port's sample-rate byte across, sets
        /// the new clock-source byte, sends both with UpdateStatus, and then notifies subscribers.
        /// </summary>
        private void UpdateAESBoardClockSource(ushort SvID)
        {
            try
            {
                StateVarsByte sv = getSV(SvID) as StateVarsByte;
                AESDrv clockSrcDrv;
                DriverObjMap.TryGetValue((StateVariableIDs.AESControlIDs)(byte)SvID, out clockSrcDrv);
                AESDrv sampleRateDrv;
                // Subtracting 4 reaches the same port's SampleRate ID, the inverse of the +4 used
                // by UpdateAESBoardSampleRate.
                DriverObjMap.TryGetValue((StateVariableIDs.AESControlIDs)(byte)(SvID - 4), out sampleRateDrv);
                clockSrcDrv.SampleRateByte = sampleRateDrv.SampleRateByte;
                clockSrcDrv.ClockSourceByte = Convert.ToByte(sv.Data);
                clockSrcDrv.UpdateStatus(SvID);
                sv.NotifySubscriber();
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Unexpected exception in method: \'{0}\', Line: {1}, message: \'{2}\'.",
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
                BaseObject.dumpStack();
            }
        }
        /// <summary>
        /// Returns null for an ID that is not registered; the ushort is cut to a byte before the
        /// enum cast, so for example 0x0102 and 0x0002 select the same entry.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars SV = null;
            SvMap.TryGetValue((StateVariableIDs.AESControlIDs)(byte)SvNumber, out SV);
            return SV;
        }

    }

}
