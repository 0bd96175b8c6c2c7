using System;
using System.Collections.Generic;
using System.Linq;
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Galritra.Messages;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    /// <summary>
    /// Group controller that owns MaxVcas VcaObj instances, registers them with the device manager,
    /// and routes its own state variables to handlers.
    /// </summary>
    public class VcaGroupCtl : AudioObject
    {
        /*
         * Command handler for state variable processing
         * These functions are accessed when an SV changes or needs some additional processing
         */
        public delegate void CommandHandler(UInt16 SvID);

        /*
         * List of functions to call when processing commands. Added with a key ushort indicating the Sv ID, so when we see them
         * here we can call the proccessing function. 
         */
        public Dictionary<UInt16, CommandHandler> SvFunctionMap = new Dictionary<UInt16, CommandHandler>();

        // State variable list for this object, using the SV ID enumerations
        public Dictionary<StateVariableIDs.VcaGroupCtrlIDs, StateVars> SvMap
            = new Dictionary<StateVariableIDs.VcaGroupCtrlIDs, StateVars>();

        // Local State Variables for this object
        StateVarsSwitch CLEAR_AllInd = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// A constant display name for the group.
        /// </summary>
        StateVarsString NameSv = new StateVarsString("VCA AK Controller", false, false);
        StateVarsSwitch SetupSv;
        VcaObj[] VcaObjectArray;
        
        /*
         * Constructor for Vca object
         * Called with the device manager which is its parent
         */

        public VcaGroupCtl(DeviceManager dm) : base(dm)
        {
            // Creates one VcaObj per VCA. The name tables are read at i + 1, so each must hold at
            // least MaxVcas + 1 entries.
            MyDeviceManager = dm;

            // If a name is already registered, ObjectMap.Add or ObjectNameMap.Add throws. It is
            // only reported below, and construction stops there, leaving the SV maps incomplete.
            try
            {
                VcaObjectArray = new VcaObj[MaxVcas];

                for (UInt16 i = 0; i < MaxVcas; i++)
                {
                    VcaObjectArray[i] = new VcaObj(MyDeviceManager);
                    // The controller name is the key in ObjectNameMap, so it must be unique across
                    // the device.
                    VcaObjectArray[i].Name = BaseObject.VcaControllerNames[i + 1];

                    // Every object must have a handle for network communications
                    VcaObjectArray[i].Handle = ((AudioDevice)MyDeviceManager).currentHandle++;
                    // The handle is taken from the device counter and post-incremented, so every
                    // VCA gets a distinct network handle.
                    VcaObjectArray[i].Parent = MyDeviceManager;

                    // The physical VCA number
                    VcaObjectArray[i].VcaNumber = i;
                    // Give the SV its name here
                    StateVars sv = VcaObjectArray[i].getSV((UInt16)StateVariableIDs.VcaChannelIDs.NAME);
                    ((StateVarsString)sv).Data = BaseObject.DisplayedVcaNames[i + 1];

                    // Now register this Vca object with the device manager
                    ((AudioDevice)MyDeviceManager).ObjectMap.Add(VcaObjectArray[i].Handle, VcaObjectArray[i]);
                    ((AudioDevice)MyDeviceManager).ObjectNameMap.Add(BaseObject.VcaControllerNames[i + 1], VcaObjectArray[i]);
                }

                // Vca Controller SVs

                // The SetupSv is a switch
                SetupSv = new StateVarsSwitch(0, false, false);

                // Register it with the object.
                SvMap.Add(StateVariableIDs.VcaGroupCtrlIDs.VCA_SELECT, SetupSv);

                // Now we create the function call to handle messages with this Sv.
                // In the entry point we will decode this Sv as a switch and then use the value to call this function.
                SvFunctionMap.Add((UInt16)StateVariableIDs.VcaGroupCtrlIDs.VCA_SELECT, VcaSetupFunction);

                // The Name state variable is a constant string
                SvMap.Add(StateVariableIDs.VcaGroupCtrlIDs.NAME, NameSv);
                // NAME uses the same handler as VCA_SELECT, which only notifies the subscribers of
                // the given SV.
                SvFunctionMap.Add((UInt16)StateVariableIDs.VcaGroupCtrlIDs.NAME, VcaSetupFunction);

                SvMap.Add(StateVariableIDs.VcaGroupCtrlIDs.CLEAR_ALL_IND, CLEAR_AllInd);
                // CLEAR_ALL_IND clears every VCA's channel assignments instead of just notifying.
                SvFunctionMap.Add((UInt16)StateVariableIDs.VcaGroupCtrlIDs.CLEAR_ALL_IND, CLEAR_AllVcaChannels);

                // Set the parent of all the SVs in this object. This is useful if an SV function needs a reference to its owner.
                foreach (KeyValuePair<StateVariableIDs.VcaGroupCtrlIDs, StateVars> pair in SvMap)
                {
                    // Sets the owner on every registered SV, so any SV added to SvMap must come
                    // before this loop.
                    StateVars sv = pair.Value;
                    sv.Parent = this;
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        /*
         * If this is a "Select ALL Vca chanels..." then clear the Assignment for all
         * VCAs before we back in the new value. the SetChannelAssignment function will *ADD* the 
         * the new assignment to whatever it already has, so we have to clear first.
         */
        public void CLEAR_AllVcaChannels(ushort iChannelNo)
		{
            // The handler argument is ignored; all MaxVcas VCAs are always reset.
            for (int n = 0; n < MaxVcas; ++n)
            {
                VcaObjectArray[n].ResetVcaFromAllChannels();
            }
        }

        // State Variable specific overload of this function to process changes to the object's contained SVs
        // Called by the Audio Device when a new message for the object arrives
        //
        // The UI will send the SV ID as part of the message. Each SV is registered with the object here with a handler for dedicated 
        // processing.
        //
        public override UInt16 EntryPointMessage(Message message)
        {
            // Kept outside the try so the catch can log which SV ID failed.
            UInt16 lookup = 0;

            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.AUDIO_SUBSCRIPT_MSG:
                        // UI / ANT is requesting the permission to subscribe to asset manager events
                        AudioSubscriptionMsg Submessage = (AudioSubscriptionMsg)message;

                        // The subscription itself is done by the base class. The cast only checks
                        // the message type and throws on a mismatch.
                        base.EntryPointMessage(message);
                        break;

                    case Message.eMsgType.DATA_MSG:
                        {
                            // The SV is found by the low 8 bits of SvParamID, while the handler
                            // map uses the full 16-bit ID.
                            DataMsg msgData = (DataMsg)message;
                            lookup = msgData.SvParamID;

                            StateVars sv;

                            // Check if we have this state variable and for real, if we are in the Sv Map
                            SvMap.TryGetValue((StateVariableIDs.VcaGroupCtrlIDs)(byte)lookup, out sv);

                            // When DecodeMessage returns false, no handler runs and no subscriber
                            // is notified.
                            if (!(DecodeMessage(msgData, sv)))
                                return 0;

                            // Processing for this Sv comes from a delegate function for this Sv
                            // when it was added to this object. 
                            CommandHandler fn;

                            SvFunctionMap.TryGetValue(lookup, out fn);

                            // If there is no function specified in the map, then 
                            // just trigger the subscribers in the case of a value change
                            if (fn != null)
                            {
                                // Call the function to process a change in the SV
                                fn(lookup);
                            }
                            else
                            {
                                // Reached only for IDs with no handler. If the ID is also missing
                                // from SvMap, sv is null, and the exception lands in the catch
                                // below.
                                sv.NotifySubscriber();
                            }

                            break;
                        }

                    case Message.eMsgType.UPDATE_MSG:
                        {
                            // Get the message with the SV Uint16
                            // and look up the SV in our list
                            // process should only contain code for setting the new values. Processing the changes, if any,
                            // is part of the subscription processing
                            DataMsg msgData = (DataMsg)message;
                            // Unlike DATA_MSG, this path never calls a handler; it only decodes
                            // and notifies.
                            lookup = msgData.SvParamID;

                            StateVars sv;

                            // Check if we have this state variable and for real, if we are in the Sv Map
                            SvMap.TryGetValue((StateVariableIDs.VcaGroupCtrlIDs)(byte)lookup, out sv);

                            // put the new data into the sv as part of the decode
                            if (!DecodeMessage(msgData, sv))
                                return 0;

                            // Trigger the reset and all subscriptions will be notified
                            sv.NotifySubscriber();

                            break;
                        }

                    default:
                        {
                            // All other messages are handled by the base class entry point
                            base.EntryPointMessage(message);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // Any exception in dispatch, including an unknown SV ID, is logged here and the
                // method still returns 0.
                Logger.Write(string.Format("Can't find {0} SV in this object", lookup), ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), ClassSettings.Default.ProcessName);
                dumpStack();
            }

            return 0;
        }

        // Return the SV, given the ID. Necessary overload for the manager and data processing via user interface
        public override StateVars getSV(UInt16 SvNumber)
        {
            StateVars sv;

            // Only the low 8 bits of SvNumber are used, so IDs that differ only above bit 7 return
            // the same SV. Returns null if the ID is not registered.
            SvMap.TryGetValue((StateVariableIDs.VcaGroupCtrlIDs)(byte)SvNumber, out sv);

            return sv;
        }

        // Notifies the subscribers of the SV whose ID is given. When the function is called you can look
        // up the new values in the Sv Map
        public void VcaSetupFunction(UInt16 data)
        {
            // Same low-byte lookup as getSV. An unregistered ID leaves sv null and makes
            // NotifySubscriber throw.
            Logger.Write("VcaSetupFunction", ClassSettings.Default.ProcessName);
            StateVars sv;

            // Check if we have this state variable and for real, if we are in the Sv Map
            SvMap.TryGetValue((StateVariableIDs.VcaGroupCtrlIDs)(byte)data, out sv);

            // Now notify all the subscribers that a new value has been placed into this object's SV
            sv.NotifySubscriber();
        }

        public void ProcessVcaFaderSafe(bool option)
		{
            // Applies the same automation-safe flag to every VCA's VCA_SAFE SV.
            for (int i = 0; i < MaxVcas; ++i)
            {
                VcaObjectArray[i].getSV((ushort)StateVariableIDs.VcaChannelIDs.VCA_SAFE).AutomationSafeFlag = option;
            }
        }

        public void ProcessVcaMuteSafe(bool option)
		{
            // Applies the same automation-safe flag to every VCA's MUTE_SAFE SV.
            for (int i = 0; i < MaxVcas; ++i)
            {
                VcaObjectArray[i].getSV((ushort)StateVariableIDs.VcaChannelIDs.MUTE_SAFE).AutomationSafeFlag = option;
            }
        }

        public int getVcaCount(int VcaNumber)
		{
            int count = 0;
            // Numbers at or above MaxVcas return 0 instead of indexing past the array.
            if (VcaNumber < MaxVcas)
			{
                count = VcaObjectArray[VcaNumber].getVcaCount();
            }

            return count;
        }

        public bool getAnyVcaCount()
        {
            bool count_notZero = false;
            // Stops at the first VCA with a nonzero count.
            for (int i = 0; i < MaxVcas; ++i)
            {
                if (VcaObjectArray[i].getVcaCount() > 0)
                {
                    count_notZero = true;
                    break;
                }
            }

            return count_notZero;
        }

        // Send back unadjusted default values
        public override void restoreDefaultValues()
        {
            // Only SVs marked DefaultsResetable are restored. Each is passed on with its ID after
            // its default is copied in.
            foreach (KeyValuePair<StateVariableIDs.VcaGroupCtrlIDs, StateVars> pair in SvMap)
            {
                StateVars sv = pair.Value;
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((UInt16)pair.Key,sv);
                }
            }
        }
    }
}
