/*
 * Builds a fixed array of delay-group objects, registers each one with the owning audio device by
 * handle and by name, and exposes the controller's own three state variables through SvMap.
 * Incoming DATA and DELTA messages are decoded into the matching state variable. DATA messages
 * then run the handler from SvFunctionMap or notify subscribers directly, while DELTA messages
 * always notify directly. Subscription and other message types go to the base class. Bulk helpers
 * loop over every group to set automation-safe flags, clear channel assignments or remove one
 * channel from all groups, keeping each group's subscriber list and assignment state in step.
 */
using GalritraClassLib.Properties;
using GalritraDataLib;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
using Galritra.Messages;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeLin
{
    public class DelayGroupCtl : AudioObject
    {

        private StateVarsSwitch SetupSv;
        /// <summary>
        /// Holds MaxDelayGroups entries, each at the index equal to its DelayGroupNumber. Every
        /// bulk helper below indexes it directly, so the constructor must fill it completely.
        /// </summary>
        private DelayGroupObj[] DelayGroupObjectArray;

        private StateVarsSwitch CLEAR_AllInd = new StateVarsSwitch(0, false, false);
        private StateVarsString NameSv = new StateVarsString("Delay Group Controller", false, false);

        /// <summary>
        /// Maps a controller SV id to the handler that EntryPointMessage calls after a DATA message
        /// is decoded. Every id added in the constructor maps to DelayGroupSetupFunction.
        /// </summary>
        public Dictionary<ushort, CommandHandler> SvFunctionMap = new Dictionary<ushort, CommandHandler>();
        /// <summary>
        /// Id to state-variable table used by getSV, EntryPointMessage and restoreDefaultValues.
        /// The constructor adds only the Setup, Name and Signal_clearall entries.
        /// </summary>
        public Dictionary<StateVariableIDs.DelayGroupCtrlIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.DelayGroupCtrlIDs, StateVars>();



        public DelayGroupCtl(DeviceManager dm) : base(dm)
        {
            this.MyDeviceManager = dm;
            try
            {

                this.DelayGroupObjectArray = new DelayGroupObj[BaseObject.MaxDelayGroups];

                // Group i takes its names from entry i + 1 of the name tables, so those tables
                // need MaxDelayGroups + 1 entries. Entry 0 is not read here.
                for (ushort i = 0; i < BaseObject.MaxDelayGroups; i++)
                {
                    // Each group gets the device's next handle; the post-increment moves the
                    // counter past it. The group is then added to the device's ObjectMap and
                    // ObjectNameMap. A handle or name already present makes Dictionary.Add throw,
                    // which lands in the catch below and leaves the controller's own SVs
                    // unregistered.
                    DelayGroupObjectArray[i] = new DelayGroupObj(MyDeviceManager);
                    //Group Names
                    this.DelayGroupObjectArray[i].Name = BaseObject.DelaygroupControllerNames[i + 1];

                    // Put in the list of all objects
                    DelayGroupObjectArray[i].Handle = ((AudioDevice)this.MyDeviceManager).currentHandle++;
                    DelayGroupObjectArray[i].Parent = this.MyDeviceManager;
                    DelayGroupObjectArray[i].DelayGroupNumber = i;
                    DelayGroupObjectArray[i].CtlParent = this;

                    // The group's name SV is filled from DisplayedDelayGroupNames. This is kept
                    // apart from the Name taken from DelaygroupControllerNames, which is the
                    // ObjectNameMap key.
                    StateVars state = DelayGroupObjectArray[i].getSV((ushort)StateVariableIDs.DelayGroup.DelayGroupname);
                    ((StateVarsString)state).Data = BaseObject.DisplayedDelayGroupNames[i + 1];

                    ((AudioDevice)this.MyDeviceManager).ObjectMap.Add(DelayGroupObjectArray[i].Handle, DelayGroupObjectArray[i]);
                    //Add to commandName dictionary

                    ((AudioDevice)this.MyDeviceManager).ObjectNameMap.Add(BaseObject.DelaygroupControllerNames[i + 1], DelayGroupObjectArray[i]);
                }

                // All three controller SVs share DelayGroupSetupFunction, so a DATA write to any
                // of them only logs and notifies that SV's subscribers.
                SetupSv = new StateVarsSwitch(0, false, false);
                SvMap.Add(StateVariableIDs.DelayGroupCtrlIDs.Setup, SetupSv);
                SvFunctionMap.Add((ushort)StateVariableIDs.DelayGroupCtrlIDs.Setup, this.DelayGroupSetupFunction);


                SvMap.Add(StateVariableIDs.DelayGroupCtrlIDs.Name, NameSv);
                SvFunctionMap.Add((ushort)StateVariableIDs.DelayGroupCtrlIDs.Name, this.DelayGroupSetupFunction);

                SvMap.Add(StateVariableIDs.DelayGroupCtrlIDs.Signal_clearall, CLEAR_AllInd);
                SvFunctionMap.Add((ushort)StateVariableIDs.DelayGroupCtrlIDs.Signal_clearall, this.DelayGroupSetupFunction);

                // Every SV in the table gets this controller as its Parent.
                foreach (KeyValuePair<StateVariableIDs.DelayGroupCtrlIDs, StateVars> kvp in SvMap)
                {
                    StateVars thing = kvp.Value;
                    thing.Parent = this;

                    Type dd = thing.GetType();

                }

            }
            catch (System.Exception e)
            {
                // Any failure above is reported here, including the cast of dm when it is not an
                // AudioDevice, and construction ends with whatever was built so far.
                Galritra.Globals.ReportMsgError(e);

            }
        }

        /// <summary>
        /// Calls ResetDelayGroupFromAllChannels on each group in index order.
        /// </summary>
        public void CLEAR_AllDelayGroupChannels(ushort iChannelNo)
        {
            for (int i = 0; i < MaxDelayGroups; i++)
            {
                this.DelayGroupObjectArray[i].ResetDelayGroupFromAllChannels();
            }
        }

        /// <summary>
        /// Always returns 0, whether the message was handled, rejected by DecodeMessage, or failed
        /// with an exception.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {

            ushort SVID = 0;

            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.SUBSCRIPTION:

                        AudioSubscriptionMsg SubsMsg = (AudioSubscriptionMsg)message;
                        base.EntryPointMessage(message);

                        return 0;

                    case Message.eMsgType.DATA:

                        // An id not in SvMap leaves targetSv null, and it is passed to
                        // DecodeMessage as is.
                        DataMsg DMsg = (DataMsg)message;
                        SVID = DMsg.SvParamID;
                        StateVars targetSv;
                        SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)DMsg.SvParamID, out targetSv);
                        if (!DecodeMessage(message, targetSv))
                            return 0;

                        CommandHandler Target;
                        SvFunctionMap.TryGetValue(DMsg.SvParamID, out Target);


                        // A registered handler replaces the direct notify. Without one, the SV's
                        // subscribers are notified here.
                        if (Target != null)
                        {
                            Target(DMsg.SvParamID);
                        }
                        else
                        {
                            targetSv.NotifySubscriber();
                        }

                       break;
                    case Message.eMsgType.DELTA:
                        // DELTA messages are decoded the same way but always notify directly and
                        // never run the SvFunctionMap handler.
                        DataMsg delta = (DataMsg)message;
                        SVID = delta.SvParamID;
                        StateVars sv;
                        SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)delta.SvParamID, out sv);
                        if (!DecodeMessage(message, sv))
                            return 0;
                        sv.NotifySubscriber();
                        break;
                    default:
                        base.EntryPointMessage(message);
                        break;
                };
            }
            catch (Exception e)
            {

                // SVID is still 0 here if the failure came before the message id was read, for
                // example a failed cast of the message.
                Logger.Write(string.Format("Can't find {0} SV in this object", SVID), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(string.Format(e.ToString()), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }

            return 0;
        }


        /// <summary>
        /// For an id not in SvMap this logs and returns null, so callers must check the result
        /// before using it.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {


            StateVars targetSv;
            SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)SvNumber, out targetSv);
            if (targetSv == null)
            {

                Logger.Write(string.Format("Can't find SV "), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }

            return targetSv;
        }

        /// <summary>
        /// Signature for SvFunctionMap entries. The argument is the SV id of the message that
        /// triggered the call.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);
        /// <summary>
        /// Looks the SV up again by id and notifies its subscribers. An id not in SvMap gives a
        /// null SV and a NullReferenceException, which EntryPointMessage catches and logs.
        /// </summary>
        public void DelayGroupSetupFunction(ushort data)
        {
            Logger.Write(string.Format("DelayGroupSetupFunction"), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            StateVars targetSv;
            SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)data, out targetSv);
            targetSv.NotifySubscriber();
        }


        /// <summary>
        /// Sets the automation-safe flag on the Time SV of every group. ProcessDGMuteSafe does the
        /// same for the Mute SV.
        /// </summary>
        public void ProcessDGFaderSafe(bool option)
        {
            for (int x = 0; x < MaxDelayGroups; x++)
            {
                DelayGroupObjectArray[x].getSV((ushort)DelayGroupIDs.Time).AutomationSafeFlag = option;
            }
        }

        /// <summary>
        /// Group numbers at or above MaxDelayGroups are ignored; the ushort type already rules out
        /// negatives.
        /// </summary>
        public void updateDelaygroupTime(ushort groupnumber, float timevalue)
        {
            if (groupnumber < MaxDelayGroups)
            {
                DelayGroupObjectArray[groupnumber].ProcessDelayGroup_Time(timevalue);
            }
        }

        public void ProcessDGMuteSafe(bool option)
        {
            for (int x = 0; x < MaxDelayGroups; x++)
            {
                DelayGroupObjectArray[x].getSV((ushort)DelayGroupIDs.Mute).AutomationSafeFlag = option;
            }
        }

        /// <summary>
        /// Returns 0 for a group number at or above MaxDelayGroups instead of indexing past the
        /// array.
        /// </summary>
        public int getDGCount(int DelayGroupNumber)
        {
            int retVal = 0;
            if (DelayGroupNumber < MaxDelayGroups)
            {
                retVal = DelayGroupObjectArray[DelayGroupNumber].getDelayGroupCount();
            }
            return retVal;
        }
        /// <summary>
        /// Returns true at the first group with a nonzero count and stops looking. It returns false
        /// only when every group reports zero.
        /// </summary>
        public bool getAnyDGCount()
        {
            bool retVal = false;
            for (int x = 0; x < MaxDelayGroups; x++)
            {
                if (DelayGroupObjectArray[x].getDelayGroupCount() > 0)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each group is passed its own index so it can clear that group index from all channels.
        /// </summary>
        public void ClearAllDelatGroups()
        {
            System.Console.WriteLine("ClearAllDelatGroups");

            for (ushort i = 0; i < MaxDelayGroups; i++)
            {
                DelayGroupObjectArray[i].ResetDelayGroupIndexFromAllChannels(i);
            }
        }
        /// <summary>
        /// Removes the given channel from every non-empty group's subscriber list and de-assigns
        /// the group on that input channel. It then rebuilds the group's assignment bytes from the
        /// subscribers that remain.
        /// </summary>
        public void TestAndClearDuplicatedDelayGroups(ushort channel)
        {
            System.Collections.Generic.LinkedList<DelayGroupSubscriber> SubscriptionList;
            System.Collections.Generic.List<byte> Assignments = new System.Collections.Generic.List<byte>();
            int count;
            Boolean ValueFound = false;

            System.Console.WriteLine(string.Format("TestAndClearDuplicatedDelayGroups ChNo:{0} ", channel));
            for (ushort i = 0; i < MaxDelayGroups; i++)
            {
                if (DelayGroupObjectArray[i].getDelayGroupCount() !=0)
                {
                    Assignments.Clear();
                    SubscriptionList = DelayGroupObjectArray[i].SubscriberList;
                    count = SubscriptionList.Count;

                    // Walks backwards by index so that removing the current node does not shift
                    // the indices still to be visited.
                    for (int j = SubscriptionList.Count - 1; j >= 0; j--)
                    {
                        DelayGroupSubscriber sub = SubscriptionList.ElementAt(j);
                        if (channel == sub.ChannelNo)
                        {
                            System.Console.WriteLine(string.Format("Remove Channel {0} from DelayGroup {1}", channel, i));
                            SubscriptionList.Remove(sub);
                            // The channel object is looked up by the removed subscriber's number,
                            // and its own record of group i is cleared.
                            InputChannel Channel = ((AudioDevice)this.MyDeviceManager).findIpChannelObj(sub.ChannelNo);
                            Channel.DeAssignDGTo(i);
                            ValueFound = true;
                        }
                        else
                        {
                            // Channel numbers are narrowed to a byte, so values above 255 wrap.
                            Assignments.Add((byte)sub.ChannelNo);
                        }
                    }

                    // ValueFound is not reset per group. Once the channel has been found in one
                    // group, every later non-empty group also has its assignments rewritten from
                    // its remaining subscribers.
                    if (ValueFound == true)
                    {
                        byte[] tempdata = new byte[Assignments.Count];

                        int k = 0;
                        // Assignments was filled back to front, so reversing it restores list
                        // order. With subscribers 3, 7, 3, 9 and channel 3, Assignments is 9, 7
                        // and tempdata becomes 7, 9.
                        for (int j = Assignments.Count - 1; j >= 0; j--)
                        {
                            tempdata[k++] = Assignments.ElementAt(j);
                        }
                        
                        DelayGroupObjectArray[i].AssignmentsSvProperty = tempdata;
                    }

                }
            }
        }


        /// <summary>
        /// Only SVs marked DefaultsResetable are reset. CopyFromDefault runs first so that
        /// ProcessRestoreDefaultValues sees the default value.
        /// </summary>
        public override void restoreDefaultValues()
        {

            Console.WriteLine("RestoreDefaultValues for {0}", this.Name);

            foreach (KeyValuePair<StateVariableIDs.DelayGroupCtrlIDs, StateVars> item in this.SvMap)
            {
                StateVars obj = item.Value;

                if (obj.DefaultsResetable == true)
                {
                    obj.CopyFromDefault();
                    this.ProcessRestoreDefaultValues(((ushort)(StateVariableIDs.DelayGroupCtrlIDs)item.Key), obj);
                }
            }


        }

    };
}
