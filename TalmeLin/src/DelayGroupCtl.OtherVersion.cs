/*
 * Owns a fixed array of MaxDelayGroups DelayGroupObj children and serves three controller-level
 * state variables through the message entry point. The constructor creates each child and takes a
 * handle for it from the device's running counter. It then registers the child in the device's
 * handle map and name map, so the children can be found there only after this constructor has run.
 * Data and DataRequest messages are resolved through SvMap, decoded, and answered by notifying
 * subscribers. The public helpers apply one operation to every child group, or to one group picked
 * by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galritra;
using Galritra.Objects.StateVariablesIds;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;
using Galritra.Messages;

namespace TalmeLin
{
    /// <summary>
    /// Each child sits at the array index that is also given to it as DelayGroupNumber, so index
    /// and group number match throughout.
    /// </summary>
    public class DelayGroupCtl : AudioObject
    {
        /// <summary>
        /// A handler receives the SV id that triggered it, so one method can serve several ids.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);
        private StateVarsSwitch SetupSv;
        private StateVarsSwitch CLEAR_AllInd = new StateVarsSwitch(0, false, false);
        private StateVarsString NameSv = new StateVarsString("Delay Group Controller", false, false);
        private DelayGroupObj[] DelayGroupObjectArray;
        /// <summary>
        /// Keyed by the raw ushort id, while SvMap is keyed by the enum. Both maps must hold the
        /// same ids for EntryPointMessage to find both the SV and its handler.
        /// </summary>
        public Dictionary<ushort, CommandHandler> SvFunctionMap = new Dictionary<ushort, CommandHandler>();
        public Dictionary<StateVariableIDs.DelayGroupCtrlIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.DelayGroupCtrlIDs, StateVars>();

        public DelayGroupCtl(DeviceManager dm): base(dm)
        {
            MyDeviceManager = dm;
            try
            {
                DelayGroupObjectArray = new DelayGroupObj[MaxDelayGroups];
                for (ushort i = 0; i < MaxDelayGroups; i++)
                {
                    DelayGroupObjectArray[i] = new DelayGroupObj(MyDeviceManager);
                    // The name tables are read from index 1, so group 0 takes entry 1 and this
                    // loop never reads entry 0.
                    DelayGroupObjectArray[i].Name = DelaygroupControllerNames[i + 1];
                    // The post-increment hands this child the device's current counter and then
                    // advances it, so each child gets a distinct handle and later objects continue
                    // from the next value.
                    DelayGroupObjectArray[i].Handle = ((AudioDevice)MyDeviceManager).currentHandle++;
                    DelayGroupObjectArray[i].Parent = MyDeviceManager;
                    DelayGroupObjectArray[i].DelayGroupNumber = i;
                    DelayGroupObjectArray[i].CtlParent = this;
                    (DelayGroupObjectArray[i].getSV(0) as StateVarsString).Data = DisplayedDelayGroupNames[i + 1];
                    ((AudioDevice)MyDeviceManager).ObjectMap.Add(DelayGroupObjectArray[i].Handle, DelayGroupObjectArray[i]);
                    ((AudioDevice)MyDeviceManager).ObjectNameMap.Add(DelaygroupControllerNames[i + 1], DelayGroupObjectArray[i]);
                }

                SetupSv = new StateVarsSwitch(0, false, false);

                // All three controller ids are routed to DelayGroupSetupFunction, which only
                // notifies the subscribers of that SV.
                SvMap.Add(StateVariableIDs.DelayGroupCtrlIDs.SETUP_DELAYGROUPS, SetupSv);
                SvFunctionMap.Add((ushort)StateVariableIDs.DelayGroupCtrlIDs.SETUP_DELAYGROUPS, DelayGroupSetupFunction);

                SvMap.Add((StateVariableIDs.DelayGroupCtrlIDs.OBJECT_NAME), NameSv);
                SvFunctionMap.Add((ushort)StateVariableIDs.DelayGroupCtrlIDs.OBJECT_NAME, DelayGroupSetupFunction);

                SvMap.Add((StateVariableIDs.DelayGroupCtrlIDs.DG_CONTROLLER_CLEAR_ALL), CLEAR_AllInd);
                SvFunctionMap.Add((ushort)StateVariableIDs.DelayGroupCtrlIDs.DG_CONTROLLER_CLEAR_ALL, DelayGroupSetupFunction);

                // Parent is set after all SVs are added, so each one refers back to this
                // controller.
                foreach (var pair in SvMap)
                {
                    StateVars sv = pair.Value;
                    sv.Parent = this;
                }
            }
            catch (Exception ex)
            {
                // Any exception above is reported and swallowed. Any children not yet created stay
                // null, and the maps stay partly filled.
                Globals.ReportMsgError(ex);
            }
        }
        /// <summary>
        /// Calls ResetDelayGroupFromAllChannels on each group in index order.
        /// </summary>
        public void CLEAR_AllDelayGroupChannels(ushort iChannelNo)
        {
            for (int dgr = 0; dgr < MaxDelayGroups; dgr++)
            {
                DelayGroupObjectArray[dgr].ResetDelayGroupFromAllChannels();
            }
        }

        public override ushort EntryPointMessage(Message message)
        {
            // Declared outside the try so the catch block can log which id was being handled.
            ushort SvIDNumber = 0;

            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.Data:
                        {
                            DataMsg DataMessage = (DataMsg)message;
                            SvIDNumber = DataMessage.SvParamID;
                            StateVars svout;
                            // An unknown id leaves svout null, and it is passed to DecodeMessage
                            // as is.
                            SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)SvIDNumber, out svout);

                            // A false result ends handling with 0 before any handler runs.
                            if (!DecodeMessage(DataMessage, svout))
                            {
                                return (0); // not for us or wrong SV
                            }

                            CommandHandler CmdHandler;
                            SvFunctionMap.TryGetValue(SvIDNumber, out CmdHandler);

                            // A mapped handler takes over notification; without one, the SV
                            // notifies its own subscribers directly.
                            if (CmdHandler != null)
                            {
                                CmdHandler(SvIDNumber);
                            }
                            else
                            {
                                svout.NotifySubscriber();
                            }
                        }
                        break;
                    // A data request only decodes and re-notifies, so the handler map is not
                    // consulted.
                    case Message.eMsgType.DataRequest:
                        {
                            DataMsg DataMessage = (DataMsg)message;
                            SvIDNumber = DataMessage.SvParamID;
                            StateVars svout;
                            SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)SvIDNumber, out svout);

                            if (!DecodeMessage(DataMessage, svout))
                            {
                                return (0); // not for us or wrong SV
                            }
                            svout.NotifySubscriber();
                        }
                        break;
                    // Port association is passed unchanged to the base class, as are all unlisted
                    // message types below.
                    case Message.eMsgType.setPortAssociation:
                        {
                            AudioSubscriptionMsg setPortAssociationMsg = (AudioSubscriptionMsg)message;
                            base.EntryPointMessage(message);
                        }
                        break;
                    default:
                        {
                            base.EntryPointMessage(message);
                        }
                        break;
                }
            }
            catch (Exception odd)
            {
                // the local log message
                Logger.Write(string.Format("Can't find {0} SV in this object",
                                SvIDNumber),
                            ClassSettings.Default.ProcessName); // the actual mesg sent to the log

                // the exception we tried to handle
                Logger.Write(string.Format(odd.ToString()),
                             ClassSettings.Default.ProcessName); // the actual mesg sent to the log

                // Every path, including this catch, returns 0 to the caller.
                dumpStack();
            }

            return (0);
        }

        /// <summary>
        /// Returns null for any id not in SvMap.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars svout;
            SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)SvNumber, out svout);
            return (svout);
        }
        /// <summary>
        /// The argument is the SV id that arrived; it is looked up again in SvMap and its
        /// subscribers are notified.
        /// </summary>
        public void DelayGroupSetupFunction(ushort data)
        {
            Logger.Write(string.Format("DelayGroupSetupFunction"),
                ClassSettings.Default.ProcessName); // the actual mesg sent to the log

            StateVars svout;
            SvMap.TryGetValue((StateVariableIDs.DelayGroupCtrlIDs)data, out svout);
            svout.NotifySubscriber();
        }

        public void ProcessDGFaderSafe(bool option)
        {
            for (int dgr = 0; dgr < MaxDelayGroups; dgr++)
            {
                // Sets the automation safe flag on SV 3 of every group; ProcessDGMuteSafe below
                // does the same on SV 2.
                DelayGroupObjectArray[dgr].getSV(3).AutomationSafeFlag = option;
            }
        }
        public void updateDelaygroupTime(ushort groupnumber, float timevalue)
        {
            // Group numbers at or beyond MaxDelayGroups are ignored without error.
            if (groupnumber < MaxDelayGroups)
            { 
                DelayGroupObjectArray[groupnumber].ProcessDelayGroup_Time(timevalue);
            }
        }
        public void ProcessDGMuteSafe(bool option)
        {
            for (int dgr = 0; dgr < MaxDelayGroups; dgr++)
            {
                DelayGroupObjectArray[dgr].getSV(2).AutomationSafeFlag = option;
            }
        }
        public int getDGCount(int DelayGroupNumber)
        {
            int retvalue = 0;

            // Only the upper bound is checked, so callers must pass a non-negative number. Numbers
            // at or beyond MaxDelayGroups return 0.
            if (DelayGroupNumber < MaxDelayGroups)
            {
                retvalue = DelayGroupObjectArray[DelayGroupNumber].getDelayGroupCount();
            }

            return retvalue;
        }
        public bool getAnyDGCount()
        {
            bool retvalue = false;

            // Stops at the first group with a positive count and returns false when no group has
            // one.
            for (int i = 0; i < MaxDelayGroups; i++)
            {
                if (DelayGroupObjectArray[i].getDelayGroupCount() > 0  )
                {
                    retvalue = true;
                    break;
                }
            }

            return retvalue;
        }
        public void ClearAllDelatGroups()
        {
            Console.WriteLine("ClearAllDelatGroups");
            for (ushort dgr = 0; dgr < MaxDelayGroups; dgr++)
            {
                // Each group is passed its own index.
                DelayGroupObjectArray[dgr].ResetDelayGroupIndexFromAllChannels(dgr);
            }
        }

        // Due to a timing race we occasionally get a duplicated delay group used in more than one line button
        // This code removes duplicates if found
        public void TestAndClearDuplicatedDelayGroups(ushort channel)
        {
            LinkedList<DelayGroupSubscriber> SubscriberQueue;
            List<byte> AssignedDelayGroups = new List<byte>();
            bool removedItems = false;
            Console.WriteLine($"TestAndClearDuplicatedDelayGroups ChNo:{channel} ");

            for (ushort dgr = 0; dgr < MaxDelayGroups; dgr++)
            {
                // Groups with no assignments are skipped without touching their subscriber list.
                if (DelayGroupObjectArray[dgr].getDelayGroupCount() == 0)
                {
                    continue;
                }

                AssignedDelayGroups.Clear();
                SubscriberQueue = DelayGroupObjectArray[dgr].SubscriberList;

                int countRemainingItems = SubscriberQueue.Count;
                // Walks from the tail by index, so removing the current element never shifts the
                // positions still to be visited.
                for (int reverse = countRemainingItems - 1; reverse >= 0; reverse--)
                {
                    DelayGroupSubscriber sub = SubscriberQueue.ElementAt(reverse);
                    if (channel == sub.ChannelNo)
                    {
                        Console.WriteLine($"Remove Channel {channel} from DelayGroup {dgr}");
                        // Removes the channel from the group and also clears this group on that
                        // input line, keeping both sides in step.
                        SubscriberQueue.Remove(sub);
                        ObjectInputLine line = ((AudioDevice)MyDeviceManager).findIpChannelObj(sub.ChannelNo);
                        line.DeAssignDGTo(dgr);
                        removedItems = true;
                    }
                    else
                    {
                        // Kept channels are collected tail first. Example: subscribers on channels
                        // 4, 7 and 9, with channel 7 removed, give the list 9, 4.
                        AssignedDelayGroups.Add((byte)sub.ChannelNo);
                    }
                }

                if (removedItems)
                {
                    byte[] bAssignmentsSvProperty = new byte[AssignedDelayGroups.Count];
                    int i = 0;
                    // Reversing again restores list order, so 9, 4 becomes 4, 9. Each channel is
                    // stored as its low byte only.
                    for (int reverse = AssignedDelayGroups.Count - 1; reverse >= 0; reverse--)
                    {
                        bAssignmentsSvProperty[i++] = AssignedDelayGroups.ElementAt(reverse);
                    }
                    // The rebuilt array replaces the group's assignment property.
                    DelayGroupObjectArray[dgr].AssignmentsSvProperty = bAssignmentsSvProperty;
                }
            }
        }

        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (KeyValuePair<StateVariableIDs.DelayGroupCtrlIDs, StateVars> entry in SvMap)
            {
                StateVars sv = entry.Value;
                // Only SVs marked DefaultsResetable are restored. Each is copied from its default
                // before ProcessRestoreDefaultValues sees it.
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)entry.Key, sv);
                }
            }
        }
    }
}
