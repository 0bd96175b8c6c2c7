/*
 * Models one mute group on an audio device. It keeps its state variables in SvMap, takes set-data
 * and subscription messages through EntryPointMessage, and holds a linked list of the input
 * channels assigned to the group. A set-data message is decoded into the matching state variable
 * and then either passed to a handler in SvFunctionMap or simply sent to subscribers. The
 * assignment handlers add or remove MuteSubscriber entries, tell each InputChannel to assign or
 * deassign the group, rebuild the assignment block from the channels' module IDs and refresh the
 * LED colour state. ProcessAssignments depends on EntryPointMessage capturing AssignmentBlock
 * before the new data is decoded.
 */
using System;
using System.Collections.Generic;

using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Galritra.Messages;
using Galritra;

using System.Linq;
using GalritraClassLib.ClassDefs;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using MuteGroupIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs.MuteGroupIDs;

namespace TalmeLin
{
    /// <summary>
    /// DecodeMessage, ProcessRestoreDefaultValues and MyDeviceManager are not defined in this class
    /// and come through AudioObject.
    /// </summary>
    class MuteGrpObj : AudioObject
    {
        /// <summary>
        /// Backing store for MuteNumber.
        /// </summary>
        private ushort m_MuteNumber;
        /// <summary>
        /// Snapshot of the assignment block, built in EntryPointMessage from the block's Data
        /// before a set-data message is decoded. ProcessAssignments diffs the new bytes against it.
        /// It is set to null for every other state variable ID.
        /// </summary>
        Galritra.Objects.StateVarsBlock AssignmentBlock;
        public readonly AudioDevice MyAudioDevice;

        /// <summary>
        /// Channels assigned to this group. The subscribe methods remove any existing entry for a
        /// channel number before deciding whether to add one, so through them a channel number
        /// appears at most once.
        /// </summary>
        public LinkedList<MuteSubscriber> SubscriberList = new LinkedList<MuteSubscriber>();

        /// <summary>
        /// Handlers that run after a V2_SET_DATA message has been decoded. An ID with no entry here
        /// just has its state variable's subscribers notified.
        /// </summary>
        public Dictionary<MuteGroupIDs, CommandHandler> SvFunctionMap = new Dictionary<MuteGroupIDs, CommandHandler>();

        /// <summary>
        /// Taken around list walks and changes in processMute and in the subscribe methods.
        /// </summary>
        public readonly object syncLock = new object();

        /// <summary>
        /// Assignment bytes set by the constructor and by ProcessAssignments. The rebuild code in
        /// the reset and subscribe methods writes to locals of the same name, not to this field.
        /// </summary>
        private byte[] AssignedChannels;

        /// <summary>
        /// Receives the raw SvParamID from the message, and each handler applies the byte cast
        /// itself.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);

        /// <summary>
        /// Lookups cast the incoming number to byte, so only its low byte selects an entry.
        /// </summary>
        public Dictionary<MuteGroupIDs, StateVars> SvMap = new Dictionary<MuteGroupIDs, StateVars>();

        /// <summary>
        /// Holds the channel number that ProcessSubscribeChannelToMuteGrp reads when a channel is
        /// assigned or unassigned.
        /// </summary>
        private StateVarsSwitch AssignChannelInd = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// The default block is the single byte 255. That is the same marker every rebuild writes
        /// when the subscriber list is empty.
        /// </summary>
        private StateVarsBlock AssignmentsSv = new StateVarsBlock(new byte[] { System.Convert.ToByte(255) }, false, false);
        private StateVarsString NameSv = new StateVarsString("Mute 01", false, false);
        /// <summary>
        /// LED colour status. SetupMuteLedColours writes 0 to it when no channel is assigned and 19
        /// otherwise.
        /// </summary>
        private StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// On state. processMute forwards it to subscribed channels, and AssignMuteTo hands it to
        /// each newly assigned channel.
        /// </summary>
        private StateVarsSwitch OnSwSV = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// ResetInd and SetAllInd act only as triggers. Their handlers ignore the decoded value and
        /// work over every input channel.
        /// </summary>
        private StateVarsSwitch ResetInd = new StateVarsSwitch(0, false, false);
        private StateVarsSwitch SetAllInd = new StateVarsSwitch(0, false, false);

        /// <summary>
        /// The device manager must be an AudioDevice. The cast sits outside the try block, so any
        /// other type throws out of the constructor.
        /// </summary>
        public MuteGrpObj(DeviceManager dm) : base(dm)
        {
            MyDeviceManager = dm;
            this.MyAudioDevice = (AudioDevice)this.MyDeviceManager;

            try
            {

                // A duplicate key throws here. The catch below then reports it, leaving the
                // remaining maps unfilled.
                SvMap.Add(MuteGroupIDs.MUTE_GROUP_ASSIGNMENTS, AssignmentsSv);
                SvMap.Add(MuteGroupIDs.MUTE_GROUP_NAME, NameSv);
                SvMap.Add(MuteGroupIDs.MUTE_GROUP_ASSIGN_CHAN, AssignChannelInd);
                SvMap.Add(MuteGroupIDs.MUTE_GROUP_ON, OnSwSV);
                SvMap.Add(MuteGroupIDs.MUTE_GROUP_LED_STATUS, OnOffColourStatusSV);
                SvMap.Add(MuteGroupIDs.MUTE_GROUP_RESET, ResetInd);
                SvMap.Add(MuteGroupIDs.MUTE_GROUP_SET_ALL, SetAllInd);

                // MUTE_GROUP_NAME and MUTE_GROUP_LED_STATUS get no handler, so a set-data message
                // on them only notifies subscribers.
                SvFunctionMap[MuteGroupIDs.MUTE_GROUP_ASSIGN_CHAN] = ProcessSubscribeChannelToMuteGrp;
                SvFunctionMap[MuteGroupIDs.MUTE_GROUP_RESET] = ResetMuteFromAllChannels;
                SvFunctionMap[MuteGroupIDs.MUTE_GROUP_SET_ALL] = SetAllMuteChannels;
                SvFunctionMap[MuteGroupIDs.MUTE_GROUP_ASSIGNMENTS] = ProcessAssignments;
                SvFunctionMap[MuteGroupIDs.MUTE_GROUP_ON] = ProcessOn;


                // The field starts from the assignment block's initial Data.
                AssignedChannels = AssignmentsSv.Data;



                foreach (KeyValuePair<MuteGroupIDs, StateVars> svitem in SvMap)
                {
                    StateVars sv = svitem.Value;
                    sv.Parent = this;
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        /// <summary>
        /// Group number passed to channels in every assign and deassign call. SetupMuteLedColours
        /// also uses it to pick controller state variable 3 + MuteNumber.
        /// </summary>
        public ushort MuteNumber
        {
            get
            {
                return this.m_MuteNumber;
            }

            set
            {
                this.m_MuteNumber = value;
            }
        }

        #region EntryPointMessage

        // message entry point
        public override ushort EntryPointMessage(Message message)
        {
            // retVal is never changed, so the method returns 0 on every path, including after a
            // logged exception.
            ushort SvId = 0;
            ushort retVal = 0;
            try
            {

                switch (message.MessageType)
                {
                    case Message.eMsgType.V2_SET_DATA:
                        DataMsg msg = (DataMsg)message;
                        SvId = msg.SvParamID;

                        StateVars SetDataSv = null;
                        // An unknown low byte leaves SetDataSv null.
                        SvMap.TryGetValue((MuteGroupIDs)(byte)SvId, out SetDataSv);

                        // Byte value 1 is treated as the assignment block and cast to
                        // StateVarsBlock. Its current Data is captured in AssignmentBlock before
                        // DecodeMessage writes the new value, so ProcessAssignments can compare
                        // old with new.
                        if ((byte)SvId == 1)
                        {
                            this.AssignmentBlock = new Galritra.Objects.StateVarsBlock(((StateVarsBlock)SetDataSv).Data, false, false);
                        }
                        else
                        {
                            this.AssignmentBlock = null;
                        }

                        // Decoding comes before dispatch because the handlers read the newly
                        // decoded value from the state variable.
                        this.DecodeMessage(msg, SetDataSv);

                        CommandHandler SetDatafunc = null;
                        SvFunctionMap.TryGetValue((MuteGroupIDs)(byte)SvId, out SetDatafunc);
                        if (SetDatafunc != null)
                        {
                            // The handler gets the full SvId, not just its low byte.
                            SetDatafunc(SvId);
                        }
                        else
                        {
                            SetDataSv.NotifySubscriber();
                        }


                        break;

                    // A forced set decodes and notifies but never runs a handler, so no channel
                    // assignments change on this path.
                    case Message.eMsgType.V2_SET_DATA_FORCED:
                        DataMsg Fmsg = (DataMsg)message;
                        SvId = Fmsg.SvParamID;

                        StateVars SetFDataSv = null;
                        SvMap.TryGetValue((MuteGroupIDs)(byte)SvId, out SetFDataSv);
                        this.DecodeMessage(Fmsg, SetFDataSv);

                        SetFDataSv.NotifySubscriber();
                        break;

                    case Message.eMsgType.AUDIO_SUBSCRIBE:

                        BulkAudioSubscriptionMsg bulkAudioSubscribemsg = (BulkAudioSubscriptionMsg)message;

                        // Each link names one of this object's state variables by
                        // AudioSubscriberSvID and a surface-side variable and handle on the
                        // message's source server. The variable is subscribed to that target and
                        // then notified.
                        foreach (SingleAudioLink sal in bulkAudioSubscribemsg.BulkMessage)
                        {
                            StateVars lsv = this.getSV(sal.AudioSubscriberSvID);
                            lsv.SubscribeTo(sal.SurfaceSubscriberSvID, sal.SurfaceSubscriberHandle, bulkAudioSubscribemsg.SourceServerID, false);
                            lsv.NotifySubscriber();
                        }

                        break;

                    // Unsubscribing sends no notification.
                    case Message.eMsgType.AUDIO_UNSUBSCRIBE:
                        BulkAudioUnSubscriptionMsg bulkAudioUnSubscribemsg = (BulkAudioUnSubscriptionMsg)message;
                        foreach (SingleAudioLink sal in bulkAudioUnSubscribemsg.BulkMessage)
                        {
                            StateVars lsv = this.getSV(sal.AudioSubscriberSvID);
                            lsv.UnSubscribe(sal.SurfaceSubscriberSvID, sal.SurfaceSubscriberHandle, bulkAudioUnSubscribemsg.SourceServerID);
                        }
                        break;

                    default:
                        // Any other message type is left to AudioObject.
                        base.EntryPointMessage(message);
                        break;

                }
            }
            catch (Exception e)
            {
                // SvId is logged to show which variable failed. For subscribe and unsubscribe
                // messages it is still 0.
                Logger.Write(e, ClassSettings.Default.ProcessName);
                Logger.Write(String.Format("MuteGrpObj: SvID:{0}", SvId), ClassSettings.Default.ProcessName);
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Returns null when the low byte matches no ID. For example, 0x0105 and 0x0005 resolve to
        /// the same variable.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars sv;
            SvMap.TryGetValue((MuteGroupIDs)(byte)SvNumber, out sv);
            return sv;
        }

        public void HandleMuteFromChannels(ushort iChannelNo)
        {
        }

        /// <summary>
        /// Stores the new on state, then under syncLock passes the group number and that state to
        /// each subscribed channel whose ChannelNo is not 65535, and finally notifies the on
        /// switch's subscribers.
        /// </summary>
        public void processMute(byte data)
        {
            this.OnSwSV.Data = data;
            lock (this.syncLock)
            {
                foreach (MuteSubscriber Item in this.SubscriberList)
                {
                    if (Item.ChannelNo != 65535)
                    {
                        Item.IpChannel.procesMuteGrpStatus(this.MuteNumber, this.OnSwSV.Data);
                    }
                }
            }

            this.OnSwSV.NotifySubscriber();
        }

        /// <summary>
        /// Runs the non-notifying reset for channels 0 to MaxInputChannels−1, then sends one
        /// assignment notification instead of one per channel. The argument, which is the SvID when
        /// this runs as a handler, is ignored.
        /// </summary>
        public void ResetMuteFromAllChannels(ushort iChannelNo)
        {
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                this.ResetMuteFromChannelsNoNotify((ushort)i);
            }
            this.AssignmentsSv.NotifySubscriber();
        }

        /// <summary>
        /// Removes one channel's entry, deassigns the group from that channel and rebuilds the
        /// assignment block, without notifying the block's subscribers.
        /// </summary>
        public void ResetMuteFromChannelsNoNotify(ushort iChannelNo)
        {
            // remove IpChannelObj from subscription list, but indicate
            // on the deassignment that the subscription has been removed.
            // search for the IpChannelObj in the subscription list
            for (int index = this.SubscriberList.Count - 1; index >= 0; index--)
            {
                // The walk goes backwards by index because entries are removed during it.
                // ElementAt on a LinkedList steps from the head on every call.
                MuteSubscriber listitem = this.SubscriberList.ElementAt(index);
                if (iChannelNo == listitem.ChannelNo)
                {
                    this.SubscriberList.Remove(listitem);
                    InputChannel IpChannelObj = ((AudioDevice)this.MyDeviceManager).findIpChannelObj(listitem.ChannelNo);
                    // A channel holding more than one group gets DeAssignMuteGrp. If this is its
                    // last group, DeAssignMuteGrp255 is used instead.
                    if (IpChannelObj.MuteCountInThisChannel() > 1)

                    { IpChannelObj.DeAssignMuteGrp(this.MuteNumber); }
                    else
                    {
                        IpChannelObj.DeAssignMuteGrp255(this.MuteNumber);
                    }
                    // check if we have any other subscribers in the list
                    if (this.SubscriberList.Count <= 0) { break; }
                }
            }

            // Rebuilds the block from scratch, sized to the whole list. Each entry contributes the
            // low byte of its channel's ModuleID, so ModuleID 260 becomes 4, and entries with
            // ChannelNo 65535 are skipped.
            byte[] AssignedChannels = new byte[this.SubscriberList.Count];
            int i2 = 0;

            foreach (MuteSubscriber item in this.SubscriberList)
            {
                if (item.ChannelNo != 65535)
                {
                    uint cId = item.IpChannel.ModuleID;
                    AssignedChannels[i2++] = (byte)cId;
                }
            }

            // An empty list is stored as the single marker byte 255, not as an empty array.
            if (AssignedChannels.Length == 0) { AssignedChannels = new byte[] { System.Convert.ToByte(255) }; }

            this.AssignmentsSv.Data = AssignedChannels;

            // LED colours are refreshed after every change to the list.
            this.SetupMuteLedColours();
        }

        /// <summary>
        /// Same removal and rebuild as ResetMuteFromChannelsNoNotify, but it also notifies the
        /// assignment block's subscribers. Use it when one channel is removed on its own.
        /// </summary>
        public void ResetMuteFromChannels(ushort iChannelNo)
        {
            // remove IpChannelObj from subscription list, but indicate
            // on the deassignment that the subscription has been removed.
            // search for the IpChannelObj in the subscription list
            for (int index = this.SubscriberList.Count - 1; index >= 0; index--)
            {
                MuteSubscriber listitem = this.SubscriberList.ElementAt(index);
                if (iChannelNo == listitem.ChannelNo)
                {
                    this.SubscriberList.Remove(listitem);
                    InputChannel IpChannelObj = ((AudioDevice)this.MyDeviceManager).findIpChannelObj(listitem.ChannelNo);
                    if (IpChannelObj.MuteCountInThisChannel() > 1)

                    { IpChannelObj.DeAssignMuteGrp(this.MuteNumber); }
                    else
                    {
                        IpChannelObj.DeAssignMuteGrp255(this.MuteNumber);
                    }
                    // check if we have any other subscribers in the list
                    if (this.SubscriberList.Count <= 0) { break; }
                }
            }

            byte[] AssignedChannels = new byte[this.SubscriberList.Count];
            int i = 0;

            foreach (MuteSubscriber item in this.SubscriberList)
            {
                if (item.ChannelNo != 65535)
                {
                    uint cId = item.IpChannel.ModuleID;
                    AssignedChannels[i++] = (byte)cId;
                }
            }

            if (AssignedChannels.Length == 0) { AssignedChannels = new byte[] { System.Convert.ToByte(255) }; }

            this.AssignmentsSv.Data = AssignedChannels;

            this.AssignmentsSv.NotifySubscriber();

            this.SetupMuteLedColours();
        }

        /// <summary>
        /// Assigns every input channel through SubscribeChannelToMuteNoNotifyForAll, which never
        /// toggles a channel off, then notifies the assignment block once.
        /// </summary>
        public void SetAllMuteChannels(ushort iChannelNo)
        {
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                this.SubscribeChannelToMuteNoNotifyForAll((ushort)i);
            }
            this.AssignmentsSv.NotifySubscriber();
        }

        /// <summary>
        /// Makes sure one channel ends up assigned. Any existing entry is removed and the group
        /// deassigned, then a fresh entry is added and the channel is assigned again with the
        /// current on state and name. No assignment notification is sent here.
        /// </summary>
        public void SubscribeChannelToMuteNoNotifyForAll(ushort iChannelNo)
        {
            bool itemFound = false;
            // search subscription list so that we do not add duplicate subscriptions
            lock (this.syncLock)
            {
                foreach (MuteSubscriber listitem in this.SubscriberList)
                {
                    if (iChannelNo == listitem.ChannelNo)
                    {
                        // The break right after Remove ends the enumeration before the changed
                        // list would be enumerated again.
                        this.SubscriberList.Remove(listitem);
                        itemFound = true;

                        break;
                    }
                }
            }

            // build linked list item
            MuteSubscriber mutesubscriber = new MuteSubscriber(65535, iChannelNo);


            // find the IpChannelObject for the supplied Channel
            InputChannel IpChannelObj = ((AudioDevice)this.MyDeviceManager).findIpChannelObj(iChannelNo);

            // attach the IpChannelObj to the MuteSubscriber item
            mutesubscriber.IpChannel = IpChannelObj;

            // Unlike the toggling subscribe methods, a found channel is deassigned and then
            // re-added and reassigned, so it still ends up in the group.
            if (itemFound == true)
            {
                if (IpChannelObj.MuteCountInThisChannel() > 1)
                { IpChannelObj.DeAssignMuteGrp(this.MuteNumber); }
                else
                {
                    IpChannelObj.DeAssignMuteGrp255(this.MuteNumber);
                }
                lock (this.syncLock)
                {
                    this.SubscriberList.AddLast(mutesubscriber);
                }

                IpChannelObj.AssignMuteTo(this.OnSwSV.Data, this.MuteNumber, this.NameSv.Data);
            }
            else
            {
                // add item to subscription list
                lock (this.syncLock)
                {
                    this.SubscriberList.AddLast(mutesubscriber);
                }
                IpChannelObj.AssignMuteTo(this.OnSwSV.Data, this.MuteNumber, this.NameSv.Data);
            }

            // Same rebuild as in the reset methods: low bytes of module IDs, or 255 when the list
            // is empty.
            byte[] AssignedChannels = new byte[this.SubscriberList.Count];
            int i = 0;

            foreach (MuteSubscriber item in this.SubscriberList)
            {
                if (item.ChannelNo != 65535)
                {
                    uint cId = item.IpChannel.ModuleID;
                    AssignedChannels[i++] = (byte)cId;
                }
            }

            if (AssignedChannels.Length == 0) { AssignedChannels = new byte[] { System.Convert.ToByte(255) }; }

            this.AssignmentsSv.Data = AssignedChannels;

            this.SetupMuteLedColours();
        }






        /// <summary>
        /// Toggles one channel. If the channel is present it is removed and deassigned; if it is
        /// absent it is added and assigned. The assignment block is rebuilt but not notified.
        /// </summary>
        public void SubscribeChannelToMuteNoNotify(ushort iChannelNo)
        {
            bool itemFound = false;

            // search subscription list so that we do not add duplicate subscriptions
            lock (this.syncLock)
            {
                foreach (MuteSubscriber listitem in this.SubscriberList)
                {
                    if (iChannelNo == listitem.ChannelNo)
                    {
                        this.SubscriberList.Remove(listitem);
                        itemFound = true;

                        break;
                    }
                }
            }


            // build linked list item
            MuteSubscriber mutesubscriber = new MuteSubscriber(65535, iChannelNo);


            // find the IpChannelObject for the supplied Channel
            InputChannel IpChannelObj = ((AudioDevice)this.MyDeviceManager).findIpChannelObj(iChannelNo);

            // attach the IpChannelObj to the MuteSubscriber item
            mutesubscriber.IpChannel = IpChannelObj;

            if (itemFound == true)
            {
                if (IpChannelObj.MuteCountInThisChannel() > 1)
                { IpChannelObj.DeAssignMuteGrp(this.MuteNumber); }
                else
                {
                    IpChannelObj.DeAssignMuteGrp255(this.MuteNumber);
                }
            }
            else
            {
                // add item to subscription list
                this.SubscriberList.AddLast(mutesubscriber);
                IpChannelObj.AssignMuteTo(this.OnSwSV.Data, this.MuteNumber, this.NameSv.Data);
            }
            byte[] AssignedChannels = new byte[this.SubscriberList.Count];
            int i = 0;

            foreach (MuteSubscriber item in this.SubscriberList)
            {
                if (item.ChannelNo != 65535)
                {
                    uint cId = item.IpChannel.ModuleID;
                    AssignedChannels[i++] = (byte)cId;
                }
            }

            if (AssignedChannels.Length == 0) { AssignedChannels = new byte[] { System.Convert.ToByte(255) }; }

            this.AssignmentsSv.Data = AssignedChannels;

            this.SetupMuteLedColours();
        }


        /// <summary>
        /// Handler for the assign-channel switch, whose Data is the channel number. A stereo
        /// channel toggles itself and the next channel. A linked channel toggles itself and its
        /// pair partner: even n pairs with n+1 and odd n with n−1, so linked 5 toggles 5 and 4. Any
        /// other channel toggles alone.
        /// </summary>
        public void ProcessSubscribeChannelToMuteGrp(ushort SvID)
        {
            StateVars sv;
            this.SvMap.TryGetValue((MuteGroupIDs)(byte)SvID, out sv);

            ushort iChannelNo = ((StateVarsSwitch)sv).Data;

            bool IsChannelStereo = this.MyAudioDevice.TestChannelStereo(iChannelNo);
            bool IsChannelLinked = this.MyAudioDevice.TestChannelLinked(iChannelNo);
            // Stereo is tested first and wins over linked. Each call toggles on its own, so a pair
            // with only channel 4 assigned ends with 5 assigned and 4 removed.
            if (IsChannelStereo == true)
            {
                this.SubscribeChannelToMuteGrp(iChannelNo);
                this.SubscribeChannelToMuteGrp((ushort)(iChannelNo + 1));
            }
            else
            {
                if (IsChannelLinked == true)
                {
                    this.SubscribeChannelToMuteGrp(iChannelNo);

                    if ((iChannelNo % 2) == 0)
                    { this.SubscribeChannelToMuteGrp((ushort)(iChannelNo + 1)); }
                    else
                    { this.SubscribeChannelToMuteGrp((ushort)(iChannelNo - 1)); }
                }
                else
                {
                    this.SubscribeChannelToMuteGrp(iChannelNo);
                }
            }
        }

        /// <summary>
        /// Toggles one channel into or out of the group, rebuilds and notifies the assignment block
        /// and refreshes the LED state. It serves single and paired assignment requests and
        /// ProcessAssignments.
        /// </summary>
        public void SubscribeChannelToMuteGrp(ushort iChannelNo)
        {
            bool itemFound = false;

            // search subscription list so that we do not add duplicate subscriptions
            lock (this.syncLock)
            {
                foreach (MuteSubscriber listitem in this.SubscriberList)
                {
                    if (iChannelNo == listitem.ChannelNo)
                    {
                        this.SubscriberList.Remove(listitem);
                        itemFound = true;

                        break;
                    }
                }
            }


            // build linked list item
            MuteSubscriber mutesubscriber = new MuteSubscriber(65535, iChannelNo);


            // find the IpChannelObject for the supplied Channel
            InputChannel IpChannelObj = ((AudioDevice)this.MyDeviceManager).findIpChannelObj(iChannelNo);

            // attach the IpChannelObj to the MuteSubscriber item
            mutesubscriber.IpChannel = IpChannelObj;

            // The found entry was already removed above and is not re-added, so this branch is the
            // toggle-off case.
            if (itemFound == true)
            {
                if (IpChannelObj.MuteCountInThisChannel() > 1)
                { IpChannelObj.DeAssignMuteGrp(this.MuteNumber); }
                else
                {
                    IpChannelObj.DeAssignMuteGrp255(this.MuteNumber);
                }
            }
            else
            {
                // add item to subscription list
                lock (this.syncLock)
                {
                    this.SubscriberList.AddLast(mutesubscriber);
                }
                IpChannelObj.AssignMuteTo(this.OnSwSV.Data, this.MuteNumber, this.NameSv.Data);
            }
            // Same rebuild as in the reset methods, with the 255 marker for an empty list.
            byte[] AssignedChannels = new byte[this.SubscriberList.Count];
            int i = 0;

            foreach (MuteSubscriber item in this.SubscriberList)
            {
                if (item.ChannelNo != 65535)
                {
                    uint cId = item.IpChannel.ModuleID;                   
                    AssignedChannels[i++] = (byte)cId;
                }
            }

            if (AssignedChannels.Length == 0) { AssignedChannels = new byte[] { System.Convert.ToByte(255) }; }

            this.AssignmentsSv.Data = AssignedChannels;

            // Every call notifies, so ProcessAssignments sends one notification per toggled
            // channel plus its own final one.
            this.AssignmentsSv.NotifySubscriber();

            this.SetupMuteLedColours();
        }

        /// <summary>
        /// Removes the first entry for the channel and returns true, or returns false if there is
        /// none. LED state is refreshed either way. Unlike the reset methods, it always uses
        /// DeAssignMuteGrp and leaves the assignment block unchanged.
        /// </summary>
        public bool UnSubscribeChannelFromMuteGrp(ushort iChannelNo)
        {
            foreach (MuteSubscriber listitem in this.SubscriberList)
            {
                if (iChannelNo == listitem.ChannelNo)
                {
                    listitem.IpChannel.DeAssignMuteGrp(this.MuteNumber);
                    // Returning right after Remove ends the foreach before the modified list is
                    // enumerated again.
                    this.SubscriberList.Remove(listitem);
                    this.SetupMuteLedColours();

                    return true;
                }
            }
            this.SetupMuteLedColours();
            return false;
        }

        // Decide in what colour the "Mute" switch must be lit.

        private void SetupMuteLedColours()
        {
            // With an empty list, the LED colour and on switch go to 0 and the first mute
            // controller's variable 3 + MuteNumber is cleared, so group 2 clears variable 5. With
            // any entry, the colour becomes 19 and the on state is left alone.
            if (this.SubscriberList != null)
            {
                if (this.SubscriberList.Count == 0)
                {
                    // No channels assigned to this mute group.
                    this.OnOffColourStatusSV.Data = 0;
                    this.OnOffColourStatusSV.NotifySubscriber();
                    OnSwSV.Data = 0;
                    this.OnSwSV.NotifySubscriber();

                    // The controller is looked up by the first name in
                    // BaseObject.MuteControllerNames and is cast to MuteGroupCtl.
                    BaseObject Controller;
                    ((AudioDevice)this.MyDeviceManager).ObjectNameMap.TryGetValue(BaseObject.MuteControllerNames[0], out Controller);

                    StateVars sv;
                    sv = ((MuteGroupCtl)Controller).getSV((ushort)(3 + this.MuteNumber));
                    ((StateVarsSwitch)sv).Data = 0;
                    sv.NotifySubscriber();
                }
                else
                {
                    this.OnOffColourStatusSV.Data = 19;
                    this.OnOffColourStatusSV.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Handles a new assignment block, replacing an empty block with the single byte 255 first.
        /// It splits old (AssignmentBlock) and new bytes into kept, added and dropped channel
        /// numbers, ignoring any byte of MaxInputChannels or more, which drops the 255 marker. For
        /// example, old {2,5} and new {5,7} give added {7} and dropped {2}.
        /// </summary>
        public virtual void ProcessAssignments(ushort SvId)
        {
            StateVars sv;
            this.SvMap.TryGetValue((MuteGroupIDs)(byte)SvId, out sv);
            StateVarsBlock sv1 = (StateVarsBlock)sv;
            if (sv1.Data.Length == 0)
            {
                sv1.Data = new byte[] { System.Convert.ToByte(255) };
            }
            this.AssignedChannels = sv1.Data;

            Byte[] NewAssignments = sv1.Data;
            Byte[] TwSubAssignments = AssignmentBlock.Data;

            List<Byte> Unassigned = new List<byte>();
            List<Byte> Assigned = new List<byte>();
            List<Byte> New = new List<byte>();
            // Match the current and the past to sort all into removed, noChange and added
            if (NewAssignments.Length >= TwSubAssignments.Length)
            {
                // There's more new as previously.

                // Add the now assigned channels from the one that dropped out
                for (int i = 0; i < NewAssignments.Length; i++)
                {
                    if (TwSubAssignments.Contains(NewAssignments[i]))
                    {
                        // This one was there before as well.
                        if (NewAssignments[i] < BaseObject.MaxInputChannels)
                        {
                            Assigned.Add(NewAssignments[i]);
                        }
                    }
                    else
                    {
                        // Didn't have it before
                        if (NewAssignments[i] < BaseObject.MaxInputChannels)
                        {
                            New.Add(NewAssignments[i]);
                        }
                    }
                }

                // And add what's in excess of the new now (before, it didn't have that excess).
                for (int i = 0; i < TwSubAssignments.Length; i++)
                {
                    if (!NewAssignments.Contains(TwSubAssignments[i]))
                    {
                        if (TwSubAssignments[i] < BaseObject.MaxInputChannels)
                        {
                            Unassigned.Add(TwSubAssignments[i]);
                        }
                    }
                }
            }
            else
            {
                //  There's less new as previously.
                // So, pop in all that weren't there before into the New.
                for (int i = 0; i < TwSubAssignments.Length; i++)
                {
                    if (NewAssignments.Contains(TwSubAssignments[i]))
                    {
                        // the ones that were there before still are
                        if (TwSubAssignments[i] < BaseObject.MaxInputChannels)
                        {
                            Assigned.Add(TwSubAssignments[i]);
                        }
                    }
                    else
                    {
                        // drop out
                        if (TwSubAssignments[i] < BaseObject.MaxInputChannels)
                        {
                            Unassigned.Add(TwSubAssignments[i]);
                        }
                    }
                }
                // Now, get the new interred as well. They were not there before, might not now exist in the new.
                for (int i = 0; i < NewAssignments.Length; i++)
                {
                    if (!TwSubAssignments.Contains(NewAssignments[i]))
                    {
                        if (NewAssignments[i] < BaseObject.MaxInputChannels)
                        {
                            New.Add(NewAssignments[i]);
                        }
                    }
                }
            }

            // Toggle off the dropped ones.
            foreach (Byte b in Unassigned)
            {
                // Dropped and added channels both go through the toggling
                // SubscribeChannelToMuteGrp. With old {2,5} and new {5,7}, channel 2 is removed, 7
                // is added and 5 is not touched.
                ushort iChannelNo = (ushort)b;
                this.SubscribeChannelToMuteGrp(iChannelNo);
            }
            // Add the New ones.
            foreach (Byte b in New)
            {
                ushort iChannelNo = (ushort)b;
                this.SubscribeChannelToMuteGrp(iChannelNo);
            }
            // This is AssignmentsSv. If any channel was toggled, SubscribeChannelToMuteGrp has
            // already rewritten its Data from the subscriber list, so the rebuilt bytes are
            // notified rather than the ones received.
            sv1.NotifySubscriber();
        }

        /// <summary>
        /// Only notifies the on switch's subscribers of the decoded value. Forwarding the state to
        /// channels is done by processMute, which this handler does not call.
        /// </summary>
        public void ProcessOn(ushort SvID)
        {
            StateVars sv;
            this.SvMap.TryGetValue((MuteGroupIDs)(byte)SvID, out sv);

            sv.NotifySubscriber();
        }

        /// <summary>
        /// Resets only variables flagged DefaultsResetable. Each one copies in its default, then
        /// ProcessRestoreDefaultValues is called with its ID cast to ushort.
        /// </summary>
        public override void restoreDefaultValues()
        {
            foreach (KeyValuePair<MuteGroupIDs, StateVars> svitem in this.SvMap)
            {
                StateVars sv = svitem.Value;
                if (sv.DefaultsResetable == true)
                {
                    sv.CopyFromDefault();
                    this.ProcessRestoreDefaultValues((ushort)svitem.Key, sv);
                }
            }
        }
    }
}
