/*
 * Keeps one mute group of an audio device. It holds a set of state variables (assignments, name,
 * on switch, on status, and channel, reset and set-all indicators) reached by id through SvMap,
 * plus a list of MuteSubscriber entries for the input channels now in the group. Messages arrive
 * at EntryPointMessage, which decodes a data message into its state variable and then either
 * dispatches by id through SvFunctionMap or only notifies subscribers. Assignment changes add or
 * remove subscriber entries and tell each InputChannel through AssignMuteTo or a DeAssign call.
 * They then rebuild the assignments block from module ids and refresh the colour status through
 * SetupMuteLedColours.
 */
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Galritra.Messages;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace TalmeLin
{
    class MuteGrpObj : Galritra.Objects.AudioObject
    {
        /// <summary>
        /// Signature of the handlers kept in SvFunctionMap; EntryPointMessage passes the state
        /// variable id of the message, so handlers such as ResetMuteFromAllChannels and
        /// SetAllMuteChannels receive that id in their channel-number parameter.
        /// </summary>
        public delegate void CommandHandler(UInt16 SvID);
        
        /// <summary>
        /// Lock taken around walks over and additions to SubscriberList in processMute and the
        /// subscribe methods; it is public, so other objects can take the same lock.
        /// </summary>
        public readonly object syncLock = new object();
        private static int counter = 0;
        /// <summary>
        /// Backing field for MuteNumber, the number passed to input channels in AssignMuteTo and
        /// DeAssign calls and used to pick this group's On variable in the mute controller.
        /// </summary>
        private UInt16 m_MuteNumber;
        /// <summary>
        /// Assignments as they stood just before the latest DATA_PARAM_MSG for ASSIGNMENTS was
        /// decoded; ProcessAssignments compares against it, and any other DATA_PARAM_MSG sets it
        /// back to null.
        /// </summary>
        private StateVarsBlock AssignmentBlock;
          /// <summary>
        /// internal references
        /// </summary>
        
        public readonly AudioDevice MyAudioDevice;

        /// <summary>
        /// Last assignment data accepted by ProcessAssignments, first taken from the assignments
        /// variable's initial data in the constructor.
        /// </summary>
        private byte[] AssignedChannels;
        
        private StateVarsSwitch AssignChannelInd = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// Assignment list as bytes; a single 0xff is the value this class writes whenever no entry
        /// is left.
        /// </summary>
        private StateVarsBlock AssignmentsSv = new StateVarsBlock(new Byte[] {Convert.ToByte(0xff)}, false, false);
        private StateVarsString NameSv = new StateVarsString("Mute 01", false, false);
        private StateVarsSwitch OnSwSV = new StateVarsSwitch(0, false, false);
        private StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch(0, false, false);
        private StateVarsSwitch ResetInd = new StateVarsSwitch(0, false, false);
        private StateVarsSwitch SetAllInd = new StateVarsSwitch(0, false, false);

        /// <summary>
        /// Channels now in this group, added by the subscribe methods and removed by the reset,
        /// toggle and unsubscribe paths; entries whose ChannelNo is 65535 are skipped when module
        /// ids are collected and when mute status is pushed to channels.
        /// </summary>
        public LinkedList<MuteSubscriber> SubscriberList = new LinkedList<MuteSubscriber>();

        /// <summary>
        /// Ids whose data messages need work beyond notification; ids not listed here, such as NAME
        /// and ON_STATUS, are only notified after decoding.
        /// </summary>
        public Dictionary<StateVariableIDs.MuteGroupIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.MuteGroupIDs, CommandHandler>();
        /// <summary>
        /// Every state variable of this group by id; getSV, EntryPointMessage and
        /// restoreDefaultValues all look variables up here.
        /// </summary>
        public Dictionary<StateVariableIDs.MuteGroupIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.MuteGroupIDs, StateVars>();
        // constructor:---------------------------------
        public MuteGrpObj(DeviceManager dm) : base(dm)
        {
            MyDeviceManager = dm;
            // This cast sits outside the try block, so a device manager that is not an AudioDevice
            // makes construction throw instead of being reported.
            MyAudioDevice = (AudioDevice)MyDeviceManager;
            
            try
            {
                // Add throws on a duplicate id; such an error lands in the catch below and leaves
                // the maps partly filled.
                SvMap.Add(StateVariableIDs.MuteGroupIDs.ASSIGNMENTS, AssignmentsSv);
                SvMap.Add(StateVariableIDs.MuteGroupIDs.NAME, NameSv);
                SvMap.Add(StateVariableIDs.MuteGroupIDs.ASSIGN_CH_IND, AssignChannelInd);
                SvMap.Add(StateVariableIDs.MuteGroupIDs.ON, OnSwSV);
                SvMap.Add(StateVariableIDs.MuteGroupIDs.ON_STATUS, OnOffColourStatusSV);
                SvMap.Add(StateVariableIDs.MuteGroupIDs.RESET_IND, ResetInd);
                SvMap.Add(StateVariableIDs.MuteGroupIDs.SET_ALL_IND, SetAllInd);

                // Indexer assignment is used here, so registering the same id twice keeps the
                // later handler.
                SvFunctionMap[StateVariableIDs.MuteGroupIDs.ASSIGN_CH_IND] = ProcessSubscribeChannelToMuteGrp;
                SvFunctionMap[StateVariableIDs.MuteGroupIDs.RESET_IND] = ResetMuteFromAllChannels;
                SvFunctionMap[StateVariableIDs.MuteGroupIDs.SET_ALL_IND] = SetAllMuteChannels;
                SvFunctionMap[StateVariableIDs.MuteGroupIDs.ASSIGNMENTS] = ProcessAssignments;
                SvFunctionMap[StateVariableIDs.MuteGroupIDs.ON] = ProcessOn;

                AssignedChannels = AssignmentsSv.Data;

                foreach (KeyValuePair<StateVariableIDs.MuteGroupIDs, StateVars> kv in SvMap)
                {
                    StateVars mySv = kv.Value;
                    mySv.Parent = this;
                    Type type = mySv.GetType();
                }
            }
            catch (Exception ex)
            {
                Globals.ReportMsgError(ex);
            }
        }
        // Properties:----------------------------------
        public UInt16 MuteNumber
        {
            get => m_MuteNumber;
            set => m_MuteNumber = value;
        }

        /// <summary>
        /// Returns 0 on every path, including when an exception is caught and logged together with
        /// the id being handled.
        /// </summary>
        public override UInt16 EntryPointMessage(Message message)
        {
            UInt16 myId = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.DATA_PARAM_MSG:
                        DataMsg dMsg = (DataMsg)message;
                        myId = dMsg.SvParamID;

                        StateVars SvIF = null;
                        SvMap.TryGetValue((StateVariableIDs.MuteGroupIDs)dMsg.SvParamID, out SvIF);
                        
                        // Records the assignments before DecodeMessage is given the same state
                        // variable, so ProcessAssignments, run afterwards as the ASSIGNMENTS
                        // handler, can compare the previous list with the new one.
                        if (myId == (int)StateVariableIDs.MuteGroupIDs.ASSIGNMENTS)
                        {
                            AssignmentBlock = new StateVarsBlock(((StateVarsBlock)SvIF).Data, false, false);
                        }
                        else
                        {
                            AssignmentBlock = null;
                        }
                        // Handler lookup comes after decoding, so each handler reads the new value
                        // from its state variable; an id without a handler is only notified.
                        DecodeMessage(dMsg, SvIF);

                        CommandHandler Handler = null;
                        SvFunctionMap.TryGetValue((StateVariableIDs.MuteGroupIDs)myId, out Handler);
                        if (Handler != null)
                            Handler(myId);
                        else   
                            SvIF.NotifySubscriber();

                        break;

                    // Reinitialisation decodes and notifies like a data message but never calls a
                    // handler, so subscribers, channel assignments and indicators are left as they
                    // are.
                    case Message.eMsgType.REINIT_MSG:
                        DataMsg dReinitMsg = (DataMsg)message;
                        myId = dReinitMsg.SvParamID;

                        StateVars SvIFReinit;
                        SvMap.TryGetValue((StateVariableIDs.MuteGroupIDs)dReinitMsg.SvParamID, out SvIFReinit);
                        DecodeMessage(dReinitMsg, SvIFReinit);

                        SvIFReinit.NotifySubscriber();
                        break;
                    // Each link subscribes one of this group's state variables to a surface
                    // variable and handle from the source server, then notifies at once so the new
                    // subscriber gets the current value.
                    case Message.eMsgType.BULK_SUBSCRIPTION_MSG:
                        BulkAudioSubscriptionMsg BulkMsg = (BulkAudioSubscriptionMsg)message;
                        ArrayList AudioSubList = BulkMsg.BulkMessage;
                        foreach (SingleAudioLink SAL in AudioSubList)
                        {
                            StateVars sObj = getSV(SAL.AudioSubscriberSvID);
                            sObj.SubscribeTo(SAL.SurfaceSubscriberSvID, SAL.SurfaceSubscriberHandle, BulkMsg.SourceServerID, false);
                            sObj.NotifySubscriber();
                        }
                        break;
                    // Unsubscription removes the same kind of links and sends no notification.
                    case Message.eMsgType.BULK_UNSUBSCRIPTION_MSG:
                        BulkAudioUnSubscriptionMsg UnSubscriptionMsg = (BulkAudioUnSubscriptionMsg)message;
                        ArrayList UnSubscribeList = UnSubscriptionMsg.BulkMessage;
                        foreach (SingleAudioLink kUnSub in UnSubscribeList)
                        {
                            StateVars sObj = getSV(kUnSub.AudioSubscriberSvID);
                            sObj.UnSubscribe(kUnSub.SurfaceSubscriberSvID,  kUnSub.SurfaceSubscriberHandle, UnSubscriptionMsg.SourceServerID);
                        }
                        break;

                    // Message types not handled here go to AudioObject.
                    default:
                        base.EntryPointMessage(message);
                        break;
                }
                
            }
            catch (Exception ex)
            {
                Logger.Write(ex, ClassSettings.Default.ProcessName);
                Logger.Write(string.Format("MuteGrpObj: SvID:{0}",myId), ClassSettings.Default.ProcessName);
            }

            return 0;
        }

        /// <summary>
        /// TryGetValue leaves Obj null for an id that is not in SvMap, so callers get null for
        /// unknown ids.
        /// </summary>
        public override StateVars getSV(UInt16 SvNumber)
        {
            StateVars Obj;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupIDs)SvNumber, out Obj);
            return Obj;
        }

        public void HandleMuteFromChannels(ushort iChannelNo)
        {

        }


        /// <summary>
        /// Stores the new on value, pushes it with MuteNumber to each subscribed channel under
        /// syncLock, and notifies the on variable only after all channels have been told.
        /// </summary>
        public void processMute(byte data)
        {
            OnSwSV.Data = data;
            lock (syncLock)
            {
                foreach (MuteSubscriber ms in SubscriberList)
                {
                    if (ms.ChannelNo != 65535)
                    {
                        ms.IpChannel.procesMuteGrpStatus(MuteNumber, OnSwSV.Data);
                    }
                }
            }
            OnSwSV.NotifySubscriber();
        }
        // Resets a Muted channel
        public void ResetMuteFromAllChannels(ushort iChannelNo)
        {
            // for all channels in audio processor    
            for(int i = 0; i < BaseObject.MaxInputChannels; i++)
                ResetMuteFromChannelsNoNotify((ushort)i);

            // Clears this group from every input channel index 0 to MaxInputChannels - 1 with the
            // no-notify variant, then notifies the assignments once instead of once per channel.
            AssignmentsSv.NotifySubscriber();
        }
        /// <summary>
        /// Removes every subscriber for the given channel and has that channel drop this group,
        /// then rebuilds the assignments data and colour status; notifying the assignments variable
        /// is left to the caller.
        /// </summary>
        public void ResetMuteFromChannelsNoNotify(ushort iChannelNo)
        {
            // Walks indices backwards so a removal doesn't shift entries still to be visited;
            // ElementAt walks the linked list from the start on each step.
            for (int i = SubscriberList.Count - 1; i >= 0; i--)
            {
                MuteSubscriber Subscriber = SubscriberList.ElementAt(i);

                if (iChannelNo == (Subscriber).ChannelNo)
                {
                    SubscriberList.Remove(Subscriber);
                    InputChannel ip = ((AudioDevice)MyDeviceManager).findIpChannelObj((Subscriber).ChannelNo);

                    int count = 0;
                    count = ip.MuteCountInThisChannel();

                    // Only if the mute group to be deassigned is the only assigned one, shall this mute group be deassigned (only one mute group to a channel)
                    if ( count > 1)
                        ip.DeAssignMuteGrp(MuteNumber);
                    else
                        ip.DeAssignMuteGrp255(MuteNumber);

                    // Stops as soon as the list is empty, since ElementAt would throw for any
                    // lower index.
                    if (SubscriberList.Count <= 0)
                    {
                        break;
                    }
                }
            }

            // Rebuilt from the remaining subscribers: each entry with a real channel adds the low
            // byte of its channel's ModuleID, so a ModuleID of 300 is stored as 44.
            Byte[] data = new Byte[SubscriberList.Count];

            var j = 0;

            foreach (MuteSubscriber mute_sub in SubscriberList)
            {
                if (mute_sub.ChannelNo != 65535)
                {
                    UInt32 id = mute_sub.IpChannel.ModuleID;
                    data[j++] = (byte)(id);
                }
            }

            // An empty result becomes the single 0xff used for no assignments.
            if (data.Length == 0)
            {
                data = new Byte[] { Convert.ToByte(0xff) }; 
            }
            AssignmentsSv.Data = data;

            SetupMuteLedColours();
        }

        /// <summary>
        /// Same work as ResetMuteFromChannelsNoNotify for one channel, but notifies the assignments
        /// variable before refreshing the colour status.
        /// </summary>
        public void ResetMuteFromChannels(ushort iChannelNo)
        {
            for (int i = SubscriberList.Count - 1; i >= 0; i--)
            {
                MuteSubscriber Subscriber = SubscriberList.ElementAt(i);

                if (iChannelNo == (Subscriber).ChannelNo)
                {
                    SubscriberList.Remove(Subscriber);
                    InputChannel ip = ((AudioDevice)MyDeviceManager).findIpChannelObj((Subscriber).ChannelNo);

                    int count = 0;
                    count = ip.MuteCountInThisChannel();

                    // Only if the mute group to be deassigned is the only assigned one, shall this mute group be deassigned (only one mute group to a channel)
                    if ( count > 1)
                        ip.DeAssignMuteGrp(MuteNumber);
                    else
                        ip.DeAssignMuteGrp255(MuteNumber);

                    if (SubscriberList.Count <= 0)
                    {
                        break;
                    }
                }
            }

            Byte[] data = new Byte[SubscriberList.Count];

            var j = 0;

            foreach (MuteSubscriber mute_sub in SubscriberList)
            {
                if (mute_sub.ChannelNo != 65535)
                {
                    UInt32 id = mute_sub.IpChannel.ModuleID;
                    data[j++] = (byte)(id);
                }
            }

            if (data.Length == 0) {
                data = new Byte[] { Convert.ToByte(0xff) }; 
            }
            AssignmentsSv.Data = data;

            AssignmentsSv.NotifySubscriber();
            SetupMuteLedColours();
        }

        /// <summary>
        /// Assigns this group to every input channel index, then notifies the assignments once; the
        /// parameter receives the SET_ALL_IND id from EntryPointMessage.
        /// </summary>
        public void SetAllMuteChannels(ushort iChannelNo) {

            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
                SubscribeChannelToMuteNoNotifyForAll((ushort)i);

            AssignmentsSv.NotifySubscriber();
        }

        //  Subscribes all channels to the mute
        public void SubscribeChannelToMuteNoNotifyForAll(ushort iChannelNo)
        {
            // Unlike the toggle methods, this always leaves the channel assigned: an existing
            // entry is removed and the channel deassigned, then a new entry is added and
            // AssignMuteTo sends the current on value, MuteNumber and name again.
            bool needsDeAssignment = false;

            // The lock covers only the search; the break right after Remove ends the walk before
            // the changed list is enumerated again, which a LinkedList enumerator would reject
            // with an exception.
            lock (syncLock)
            foreach (MuteSubscriber Subscriber in SubscriberList)    // MuteSubscriber.ChannelNo == 65535 serve the purpose of internal labels connected to a mute group
            {
                // Mute has already been actived for that Channel, then deassign that first
                if (iChannelNo == (Subscriber).ChannelNo)
                {
                    SubscriberList.Remove(Subscriber);
                    needsDeAssignment = true;
                    break;
                }
            }

            MuteSubscriber NewSubscriber = new MuteSubscriber(65535, iChannelNo);
            InputChannel ip = ((AudioDevice)MyDeviceManager).findIpChannelObj(iChannelNo);
            //  temp fix to get OnColour displayed correctly
            NewSubscriber.IpChannel = ip;
            if (needsDeAssignment)
            {
                int count = 0;
                count = ip.MuteCountInThisChannel();

                // Only if the mute group to be deassigned is the only assigned one, shall this mute group be deassigned (only one mute group to a channel)
                if (count > 1)
                    ip.DeAssignMuteGrp(MuteNumber);
                else
                    ip.DeAssignMuteGrp255(MuteNumber);

                lock (syncLock)
                    SubscriberList.AddLast(NewSubscriber);

                ip.AssignMuteTo(OnSwSV.Data, MuteNumber, NameSv.Data);
            }
            else
            {
                lock (syncLock)
                    SubscriberList.AddLast(NewSubscriber);

                ip.AssignMuteTo(OnSwSV.Data, MuteNumber, NameSv.Data);
            }

            // Rebuilt the same way as in the reset methods and not notified here;
            // SetAllMuteChannels sends one notification after all channels.
            Byte[] data = new Byte[SubscriberList.Count];

            var i = 0;

            foreach (MuteSubscriber mute_sub in SubscriberList)
            {
                if (mute_sub.ChannelNo != 65535)
                {  
                    UInt32 id = mute_sub.IpChannel.ModuleID;
                    data[i++] = (byte)(id);
                }
            }

            if (data.Length == 0){
                data = new Byte[] { Convert.ToByte(0xff) };
            }
            AssignmentsSv.Data = data;
            SetupMuteLedColours();
        }

        /// <summary>
        /// Toggles the channel without notifying the assignments variable: a channel already
        /// present is removed and deassigned and not added back, while a new channel is appended
        /// and assigned.
        /// </summary>
        public void SubscribeChannelToMuteNoNotify(ushort iChannelNo)
        {
            bool needsDeAssignment = false;
            lock (syncLock) {
                foreach (MuteSubscriber Subscriber in SubscriberList) {   // MuteSubscriber.ChannelNo == 65535 serve the purpose of internal labels connected to a mute group
                                                                          // Mute has already been activated for that Channel, then deassign that first
                    if (iChannelNo == (Subscriber).ChannelNo) {
                        SubscriberList.Remove(Subscriber);
                        needsDeAssignment = true;
                        break;
                    }
                }
            }
            MuteSubscriber NewSubscriber = new MuteSubscriber(65535, iChannelNo);
            InputChannel ip = ((AudioDevice)MyDeviceManager).findIpChannelObj(iChannelNo);
            //  temp fix to get OnColour displayed correctly
            NewSubscriber.IpChannel = ip;
            if (needsDeAssignment)
            {
                int count = 0;
                count = ip.MuteCountInThisChannel();

                // Only if the mute group to be deassigned is the only assigned one, shall this mute group be deassigned (only one mute group to a channel)
                if (count > 1)
                    ip.DeAssignMuteGrp(MuteNumber);
                else
                    ip.DeAssignMuteGrp255(MuteNumber);
            }
           else 
            {
                SubscriberList.AddLast(NewSubscriber);

                ip.AssignMuteTo(OnSwSV.Data, MuteNumber, NameSv.Data);
            }

            Byte[] data = new Byte[SubscriberList.Count];

            var i = 0;

            foreach (MuteSubscriber mute_sub in SubscriberList)
            {
                if (mute_sub.ChannelNo != 65535)
                {  
                    UInt32 id = mute_sub.IpChannel.ModuleID;
                    data[i++] = (byte)(id);
                }
            }

            if (data.Length == 0) {
                data = new Byte[] { Convert.ToByte(0xff) };
            }
            AssignmentsSv.Data = data;
            SetupMuteLedColours();
        }
       
        /// <summary>
        /// Reads the channel number from the ASSIGN_CH_IND switch and toggles it together with its
        /// partner when the device reports it stereo or linked; every toggle sends its own
        /// assignments notification.
        /// </summary>
        public void ProcessSubscribeChannelToMuteGrp(UInt16 SvID)
        {
            StateVars Obj;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupIDs)SvID, out Obj);
            StateVarsSwitch tmpSv = (StateVarsSwitch)Obj;

            UInt16 tmpCh = tmpSv.Data;
            bool tmpStereo = MyAudioDevice.TestChannelStereo(tmpCh);
            bool tmpLinked = MyAudioDevice.TestChannelLinked(tmpCh);

            // For a stereo channel the partner is always the next index, so 6 pairs with 7.
            if (tmpStereo)
            {
                // also mute other half of stereo pair
                    SubscribeChannelToMuteGrp(tmpCh);
                    SubscribeChannelToMuteGrp((ushort)(tmpCh + 1));
            }
            else if (tmpLinked)
            {
                SubscribeChannelToMuteGrp(tmpCh);
                // For a linked channel the partner depends on parity: 4 pairs with 5, and 7 pairs
                // with 6.
                if (tmpCh % 2 == 0)
                    SubscribeChannelToMuteGrp((ushort)(tmpCh + 1));
                else
                    SubscribeChannelToMuteGrp((ushort)(tmpCh - 1));
            }
            else
            {
                    SubscribeChannelToMuteGrp(tmpCh);
            }
        }



        /// <summary>
        /// Toggles one channel in or out of this group and notifies the assignments variable;
        /// ProcessAssignments also relies on this toggle to take out channels that left the list.
        /// </summary>
        public void SubscribeChannelToMuteGrp(ushort iChannelNo)
        {
            bool needsDeAssignment = false;
            lock (syncLock) {
                foreach (MuteSubscriber Subscriber in SubscriberList) { // MuteSubscriber.ChannelNo == 65535 serve the purpose of internal labels connected to a mute group
                                                                        // Mute has already been active for that Channel, then deassign that first
                    if (iChannelNo == (Subscriber).ChannelNo) {
                        SubscriberList.Remove(Subscriber);
                        needsDeAssignment = true;
                        break;
                    }
                }
            }
            MuteSubscriber NewSubscriber = new MuteSubscriber(65535, iChannelNo);
            InputChannel ip = ((AudioDevice)MyDeviceManager).findIpChannelObj(iChannelNo);
            //  temp fix to get OnColour displayed correctly
            NewSubscriber.IpChannel = ip;
            // A channel found above is only removed and deassigned here, so calling this twice for
            // the same channel returns it to its earlier state.
            if (needsDeAssignment)
            {
                int count = 0;
                count = ip.MuteCountInThisChannel();

                // Only if the mute group to be deassigned is the only assigned one, shall this mute group be deassigned (only one mute group to a channel)
                if (count > 1)
                    ip.DeAssignMuteGrp(MuteNumber);
                else
                    ip.DeAssignMuteGrp255(MuteNumber);
            }
            else
            {
                lock (syncLock)
                    SubscriberList.AddLast(NewSubscriber);

                ip.AssignMuteTo(OnSwSV.Data, MuteNumber, NameSv.Data);
            }
            // Assignments are rebuilt from the module ids of the remaining entries, with a single
            // 0xff when none are left.
            Byte[] data = new Byte[SubscriberList.Count];

            var i = 0;

            foreach (MuteSubscriber mute_sub in SubscriberList)
            {
                if (mute_sub.ChannelNo != 65535)
                {
                    UInt32 id = mute_sub.IpChannel.ModuleID;
                    data[i++] = (byte)(id);
                }
            }

            if (data.Length == 0) {
                data = new Byte[] { Convert.ToByte(0xff) }; 
            }
            AssignmentsSv.Data = data;

            AssignmentsSv.NotifySubscriber();
            SetupMuteLedColours();
        }

        /// <summary>
        /// ChannelNo is matched against the argument; the channel is deassigned from this group's
        /// MuteNumber. The method returns true when a subscriber matched and false otherwise.
        /// </summary>
        public bool UnSubscribeChannelFromMuteGrp(ushort iChannelNo)
        {
            // Unlike the toggle paths, this calls DeAssignMuteGrp without checking
            // MuteCountInThisChannel, and uses the channel stored in the entry instead of looking
            // it up on the device.
            foreach (MuteSubscriber Subscriber in SubscriberList)
            {
                if (iChannelNo == (Subscriber).ChannelNo)
                {
                    InputChannel ip = Subscriber.IpChannel;
                    ip.DeAssignMuteGrp(MuteNumber);
                    // Returning right after the removal keeps the enumeration from going on
                    // after the collection has changed.
                    SubscriberList.Remove(Subscriber); //triggers object's unsubscribe actions 
                                                   // may not happen if mute groups were assigned to a channel mutliple times.  
                    SetupMuteLedColours();
                    return true;
                }
            }
            SetupMuteLedColours();
            return false;
        }

        /// <summary>
        /// Sets status 0 and clears the on state when no subscriber is left, otherwise sets status
        /// 19; every change is notified.
        /// </summary>
        private void SetupMuteLedColours() {
            if (SubscriberList != null) {
                if (SubscriberList.Count == 0) {
                    OnOffColourStatusSV.Data = 0;
                    OnOffColourStatusSV.NotifySubscriber();

                    OnSwSV.Data = 0;
                    OnSwSV.NotifySubscriber();
                    //resetting the "on" monitoring indicator on the mixer GUI,
                    // one process to do this (GUI) however this mute monitoring can be set through assign pots or scenes,
                    // need to make sure constant update.  
                    BaseObject bObj;
                    // Also clears the matching On variable in the first mute controller, at id 3 +
                    // MuteNumber, which gives id 5 for MuteNumber 2.
                    MyAudioDevice.ObjectNameMap.TryGetValue(BaseObject.MuteControllerNames[0], out bObj);
                    StateVars On = ((MuteGroupCtl)bObj).getSV((ushort)(3+MuteNumber)); // the first 3 svs are not actual Mute group "On" sv's
                    ((StateVarsSwitch)On).Data = 0;
                    On.NotifySubscriber();
                }
                else {
                    OnOffColourStatusSV.Data = 19;
                    OnOffColourStatusSV.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Runs as the ASSIGNMENTS handler right after EntryPointMessage has stored the previous
        /// assignments in AssignmentBlock; on any other path AssignmentBlock may be null or out of
        /// date.
        /// </summary>
        public virtual void ProcessAssignments(UInt16 SvId)
        {
            StateVars SvIF;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupIDs)SvId, out SvIF);

            StateVarsBlock CurrentAssignSv = (StateVarsBlock)SvIF;
            /*if static mute (empty mute tab)*/
            if (CurrentAssignSv.Data.Length == 0)
            {
                CurrentAssignSv.Data = new byte[] { Convert.ToByte(0xff) };
            }
            //update the assigned to controller
            AssignedChannels = CurrentAssignSv.Data;

            //  do your best to update muting by processing only the difference 
            //         compare the possible difference, subscribe and unsubscribe
            byte[] newData = CurrentAssignSv.Data;
            byte[] oldData = AssignmentBlock.Data;

            List<byte> needsSubList = new List<byte>();
            List<byte> needsUnSubList = new List<byte>();

            List<byte> needsUnSubList255 = new List<byte>();

            // Channels found only in the new list go to needsSubList and channels found only in
            // the old list go to needsUnSubList; values not below MaxInputChannels are left out.
            // For example, old {1, 2} and new {2, 3} give needsSubList {3} and needsUnSubList {1}.
            if (newData.Length < oldData.Length)
            {
                // look for channels in newData that are not in old data -> subscribe 
                for (int i = 0; i < newData.Length; i++)
                {
                    if (!oldData.Contains(newData[i]))
                    {
                        //  ignore 255 
                        //  it ends mutes by reseting muting to this module            
                        if (newData[i] < BaseObject.MaxInputChannels)
                        {
                            needsSubList.Add(newData[i]);
                        }
                    }
                    else
                    {
                        if (newData[i] < BaseObject.MaxInputChannels)
                        {
                            needsUnSubList255.Add(newData[i]);
                        }
                    }
                }
                // look for channels in oldData that are not in new data -> unsubscribe 
                for (int i = 0; i < oldData.Length; i++)
                {
                    if (!newData.Contains(oldData[i]))
                    {
                        if (oldData[i] < BaseObject.MaxInputChannels)
                        {
                            needsUnSubList.Add(oldData[i]);
                        }
                    }
                }
            }
            else
            {

                // look for channels in newData that are not in old data -> subscribe 
                for (int i = 0; i < newData.Length; i++)
                {
                    if (!oldData.Contains(newData[i]))
                    {
                        if (newData[i] < BaseObject.MaxInputChannels)
                        {
                            needsSubList.Add(newData[i]);
                        }
                    }
                    else
                    {
                        if (newData[i] < BaseObject.MaxInputChannels)
                        {
                            needsUnSubList255.Add(newData[i]);
                        }
                    }

                }
                // look for channels in oldData that are not in new data -> unsubscribe 
                for (int i = 0; i < oldData.Length; i++)
                {
                    if (!newData.Contains(oldData[i]))
                    {
                        if (oldData[i] < BaseObject.MaxInputChannels)
                        {
                            needsUnSubList.Add(oldData[i]);
                        }
                    }
                }

            }

            //items that need Unsubscription from this mute
            foreach (byte unsub in needsUnSubList)
            {
                // Removals run before additions, and both go through the SubscribeChannelToMuteGrp
                // toggle, which also rewrites AssignmentsSv.Data and notifies it each time.
                ushort index = unsub;

                // subscribing an already assigned channel removes it from this mute
                SubscribeChannelToMuteGrp(index);
            }

            // items that need subscription to this mute
            foreach (byte sub in needsSubList)
            {
                ushort index = sub;

                SubscribeChannelToMuteGrp(index);
            }

            // CurrentAssignSv is the AssignmentsSv object from SvMap, so this final notify sends
            // the data rebuilt by the last toggle, or the decoded list when no channel changed.
            CurrentAssignSv.NotifySubscriber();
        }

        /// <summary>
        /// The value was already decoded by EntryPointMessage; this only notifies, and unlike
        /// processMute it does not push the value to the channels.
        /// </summary>
        public void ProcessOn(UInt16 SvID)
        {
            StateVars Sv;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupIDs)SvID, out Sv);
            Sv.NotifySubscriber();
        }

        /// <summary>
        /// Only variables marked DefaultsResetable are restored; each is copied from its default
        /// and then passed with its id to ProcessRestoreDefaultValues.
        /// </summary>
        public override void restoreDefaultValues()
        {
            foreach (KeyValuePair<StateVariableIDs.MuteGroupIDs, StateVars> kv in SvMap)
            {
                StateVars sv = kv.Value;
                if (sv.DefaultsResetable) {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)kv.Key, sv);
                }
            }
        }

    }
}
