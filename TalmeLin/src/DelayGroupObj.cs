/*
 * Manages one delay group: the channels assigned to it and its delay time, name and on/off state.
 * The constructor registers each state variable in SvMap and a handler for five IDs in
 * SvFunctionMap. EntryPointMessage decodes SVSet and SVArrayInit messages into the matching
 * variable, then runs its handler or just notifies that variable's subscribers. The handlers keep
 * SubscriberList (one DelayGroupSubscriber per input channel) in step with the InputChannel
 * objects through AssignDGTo and DeAssignDGTo. Most of them then rebuild the Assignments block
 * from the subscribed channels' module IDs and publish it. Delay time changes go to the
 * device-wide time array and to every subscribed channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galritra;
using Galritra.Objects;
using System.Threading;
using System.Threading.Tasks;
using Galritra.Messages;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;

// AudioRack specific functionality for the DelayGroup Object
namespace TalmeLin
{
    class DelayGroupObj : AudioObject
    {
        
        #region Mapping structures

        /// <summary>
        /// Each handler receives the SV ID from the message that triggered it, so it can look its
        /// own state variable up in SvMap.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);
        /// <summary>
        /// Maps message command to function call
        /// </summary>
        ///
        public Dictionary<StateVariablesIds.StateVariableIDs.DelayGroupIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariablesIds.StateVariableIDs.DelayGroupIDs, CommandHandler>(); 

        // Lock instance used to sync access and modifying of the subscriber wrapper.

         public readonly object syncLock = new Object();

        #endregion

        #region instance variables

        #region Constant instances

        /// <summary>
        /// Holds one entry per input channel in this group. Iterations over it take syncLock.
        /// Because C# locks are reentrant on the same thread, a method already holding the lock can
        /// still call SubscribeChannelToDG.
        /// </summary>
        public LinkedList<DelayGroupSubscriber> SubscriberList = new LinkedList<DelayGroupSubscriber>();

        #region Dynamic Instance Variables

        /// <summary>
        /// Channel-number block last read by ProcessAssignments. The constructor seeds it from
        /// AssignmentsSv.Data.
        /// </summary>
        private byte[] AssignedChannels;


        /// <summary>
        /// Every state variable reachable by ID through getSV and EntryPointMessage. A lookup of an
        /// ID not listed in the constructor yields null.
        /// </summary>
        public Dictionary<StateVariablesIds.StateVariableIDs.DelayGroupIDs, StateVars> SvMap = new Dictionary<StateVariablesIds.StateVariableIDs.DelayGroupIDs, StateVars>();

        public readonly AudioDevice MyAudioDevice;

        readonly StateVarsSwitch AssignChannelInd = new StateVarsSwitch(0, false, false); 
        /// <summary>
        /// Starts as the single byte 255. The rebuild code publishes the same value when it
        /// collects no module IDs. ProcessAssignments treats a lone 255 as a request to drop every
        /// subscriber.
        /// </summary>
        readonly StateVarsBlock AssignmentsSv = new StateVarsBlock(new byte[] { Convert.ToByte(255) }, false, false); 
        readonly StateVarsTime DelayTimeSV = new StateVarsTime(0.0f, false, false); 
        readonly StateVarsString NameSv = new StateVarsString("DG 01", false, false); 
        readonly StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// Starts at 1. Its value is what SubscribeChannelToDGSingleAll passes to AssignDGTo as the
        /// on/off argument.
        /// </summary>
        readonly StateVarsSwitch OnSwSV = new StateVarsSwitch(1, false, false); 
        readonly StateVarsSwitch ResetInd = new StateVarsSwitch(0, false, false); 
        readonly StateVarsSwitch SetAllInd = new StateVarsSwitch(0, false, false); 
        readonly StateVarsSwitch SoloPressAndHoldSv = new StateVarsSwitch(0, false, false); 
        readonly StateVarsSwitch SoloPressAndHoldDummySv = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch SoloPressAndHoldDummyStatusSv = new StateVarsSwitch(0, false, false); 
        readonly StateVarsSwitch SoloPressedSv = new StateVarsSwitch(0, false, false); 
        readonly StateVarsSwitch SoloReleasedSv = new StateVarsSwitch(0, false, false); 
        readonly StateVarsSwitch SoloStatusColourSv = new StateVarsSwitch(96, false, false);
        readonly StateVarsSwitch FlashOnOffSv = new StateVarsSwitch(119, false, false);

        /// <summary>
        /// Public, but it is not added to SvMap, so neither getSV nor incoming messages can reach
        /// it.
        /// </summary>
        public readonly StateVarsSwitch SoloModeSv = new StateVarsSwitch(2, false, false); 
        readonly StateVarsSwitch SoloStatusSv = new StateVarsSwitch(0, false, false);
        #endregion

        #endregion

        #region Variables


        /// <summary>
        /// Copied from each incoming message's AutomationFlag before that message's handler runs,
        /// and forwarded to every AssignDGTo call.
        /// </summary>
        public bool IsFromAutomation { get; set; }

        public bool SIPActive { get; set; }

        /// <summary>
        /// Returns 0 when the list is null, otherwise its current count.
        /// </summary>
        public int getDelayGroupCount()
        {
            int iCount = 0;
            if (this.SubscriberList != null)
            {
                iCount = this.SubscriberList.Count;
            }
            return iCount;
        }

        /// <summary>
        /// Must be set before SetAllDGChannels or SubscribeChannelToDG runs, because both call it
        /// without a null check.
        /// </summary>
        public DelayGroupCtl CtlParent { get; set; }

        #endregion

        #region Setter properties

        /// <summary>
        /// Setting replaces the block and notifies its subscribers directly. It does not touch
        /// SubscriberList, unlike an ASSIGNMENTS message, which runs ProcessAssignments.
        /// </summary>
        public byte[] AssignmentsSvProperty
        {
            get { return AssignmentsSv.Data; }
            set
            {
                AssignmentsSv.Data = value;
                AssignmentsSv.NotifySubscriber();
            }
        }


        /// <summary>
        /// Used as the index into the device's DelayGroup_TimeDataArray and as the group number
        /// passed to channel assign and deassign calls. It is 0 until set.
        /// </summary>
        public ushort DelayGroupNumber
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region Constructor

        public DelayGroupObj(DeviceManager dm)
            : base(dm)
        {
            MyDeviceManager = dm;
            // This cast is outside the try block, so a DeviceManager that is not an AudioDevice
            // throws InvalidCastException to the caller.
            MyAudioDevice = (AudioDevice)MyDeviceManager; 

            try
            {
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.NAME, NameSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.ASSIGNMENTS, AssignmentsSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.DELAYTIME, DelayTimeSV);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.ONOFF, OnSwSV);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.ONOFFCOLOURSTATUS, OnOffColourStatusSV);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SOLOSTATUSCOLOUR, SoloStatusColourSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SOLOSTATUS, SoloStatusSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SOLOPRESSED, SoloPressedSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SOLORELEASED, SoloReleasedSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SOLOPRESSANDHOLD, SoloPressAndHoldSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SOLOPRESSANDHOLDDUMMY, SoloPressAndHoldDummySv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SOLOPRESSANDHOLDDUMMYSTATUS, SoloPressAndHoldDummyStatusSv);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SUBSCRIBECHANNELTODELAYGROUP, AssignChannelInd);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.RESETDELAYGROUPSFROMALLCHANNELS, ResetInd);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.SETALLDGCHANNELS, SetAllInd);
                SvMap.Add(StateVariablesIds.StateVariableIDs.DelayGroupIDs.FLASHONOFF, FlashOnOffSv);

                // Only these five IDs run handler code. Every other mapped ID is just stored by
                // DecodeMessage and echoed through NotifySubscriber.
                SvFunctionMap[StateVariablesIds.StateVariableIDs.DelayGroupIDs.DELAYTIME] = ProcessDelayGroup_Time;
                SvFunctionMap[StateVariablesIds.StateVariableIDs.DelayGroupIDs.SUBSCRIBECHANNELTODELAYGROUP] = ProcessSubscribeChannelToDG;
                SvFunctionMap[StateVariablesIds.StateVariableIDs.DelayGroupIDs.ASSIGNMENTS] = ProcessAssignments;
                SvFunctionMap[StateVariablesIds.StateVariableIDs.DelayGroupIDs.RESETDELAYGROUPSFROMALLCHANNELS] = ProcessResetDelayGroupsFromAllChannels;
                SvFunctionMap[StateVariablesIds.StateVariableIDs.DelayGroupIDs.SETALLDGCHANNELS] = ProcessSetAllDGChannels;

                AssignedChannels = AssignmentsSv.Data;

                foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.DelayGroupIDs, StateVars> kvp in SvMap)
                {
                    // Gives each state variable a reference back to this object.
                    kvp.Value.Parent = this;

                }
            }
            catch (Exception e)
            {
                // A failing Add, such as a duplicate key, ends the setup early, so later entries
                // and handlers are left unregistered.
                Globals.ReportMsgError(e);
                dumpStack();
            }
        }

        #endregion

        #region Message Entry point

        /// <summary>
        /// Routes a message by type: decoded SV messages go to a handler or an echo, and other
        /// types go to the base class. Every path returns 0, and any exception is logged with the
        /// SV ID instead of being thrown.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {

            ushort ucSvId = 0;

            try
            {

                switch (message.MessageType)
                {
                    case Message.eMsgType.SVSet:

                        DataMsg pMsg = (DataMsg)message;
                        ucSvId = pMsg.SvParamID;

                        StateVars sv;
                        // For an ID not in SvMap, sv stays null and is passed to DecodeMessage as
                        // is.
                        SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)ucSvId, out sv);

                        // Set before decoding so that AssignDGTo calls made by the handler carry
                        // this message's flag.
                        IsFromAutomation = pMsg.AutomationFlag; 

                        // When decoding fails, the method returns at once, with no handler call
                        // and no notification.
                        if (DecodeMessage(pMsg, sv))
                        {
                            CommandHandler sf;
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)ucSvId, out sf);
                            if (sf != null)
                            {
                                sf.Invoke(ucSvId);
                            }
                            else
                            {
                                // No handler for this ID, so the stored value is sent back to
                                // subscribers as is.
                                sv.NotifySubscriber();

                            }
                        }
                        else
                        {

                            return 0;
                        }

                        break;
                    // Array-init messages follow the same decode, handler-or-notify path as a
                    // single set.
                    case Message.eMsgType.SVArrayInit:

                        DataMsg pMsgInit = (DataMsg)message;
                        ucSvId = pMsgInit.SvParamID;

                        StateVars st;
                        SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)ucSvId, out st);

                        IsFromAutomation = pMsgInit.AutomationFlag; 

                        if (DecodeMessage(pMsgInit, st))
                        {
                            CommandHandler sf;
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)ucSvId, out sf);
                            if (sf != null)
                            {
                                sf.Invoke(ucSvId);
                            }
                            else
                            {
                                st.NotifySubscriber();
                            }

                        }
                        else
                        {

                            return 0;
                        }

                        break;


                    default:
                        // The base result is discarded, because this method returns 0 regardless.
                        base.EntryPointMessage(message);
                        break;
                }
                
            }
            catch (Exception e)
            {
                // Catches any exception from decoding or a handler, not only a missing SV, and
                // logs its ID and full text.
                Logger.Write(string.Format("Can't find {0} SV in this object", ucSvId) , ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), ClassSettings.Default.ProcessName); 
                dumpStack();
            }
            
            return 0;
        }

        #endregion

        #region getSV

        /// <summary>
        /// Returns null when SvNumber does not map to a delay group ID in SvMap.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {

            StateVars sv = null;

            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)SvNumber, out sv);

            return sv;

        }

        #endregion

        #region functions

        #region Set / Get the DG Time(Latency)


        /// <summary>
        /// Takes the value just decoded into DelayTimeSV. It stores it in the device array slot for
        /// this group, pushes it to every subscribed channel, then echoes it back.
        /// </summary>
        public void ProcessDelayGroup_Time(ushort SvID)
        {
            MyAudioDevice.DelayGroup_TimeDataArray[DelayGroupNumber] = DelayTimeSV.Data;


            lock (syncLock)
            {

                // The calling thread holds syncLock for the whole loop. ProcessDG_Time runs
                // concurrently on pool threads, one per subscriber. Parallel.ForEach returns only
                // after all calls finish, so the notify below sees them done.
                Parallel.ForEach(SubscriberList, sub =>
                {
                    sub.IpChannel.ProcessDG_Time(this.DelayGroupNumber, this.DelayTimeSV.Data);
                });

            }

            // return delay time back to subscribes.

            DelayTimeSV.NotifySubscriber();
        }

        /// <summary>
        /// Overload for callers outside the message path. It stores the value in DelayTimeSV first,
        /// so the device array, the channels and the echo all get the same number.
        /// </summary>
        public void ProcessDelayGroup_Time(float timevalue)
        {
            DelayTimeSV.Data = timevalue;
            MyAudioDevice.DelayGroup_TimeDataArray[DelayGroupNumber] = timevalue;

            lock (syncLock)
            {

                Parallel.ForEach(SubscriberList, sub =>
                {
                    sub.IpChannel.ProcessDG_Time(this.DelayGroupNumber, this.DelayTimeSV.Data);
                });

            }

            // return delay time back to subscribes.

            DelayTimeSV.NotifySubscriber();
        }
        #endregion

        public void ProcessResetDelayGroupsFromAllChannels(ushort SvID)
        {
           

            StateVars sv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)SvID, out sv);

            // The reset switch's value is read as the delay group index to release channels from.
            int thisDg = ((StateVarsSwitch)sv).Data;

            ResetDelayGroupIndexFromAllChannels(thisDg);
            
        }

        /// <summary>
        /// Removes every input channel from this group, deassigning each on its InputChannel, then
        /// rebuilds and publishes the Assignments block.
        /// </summary>
        public void ResetDelayGroupIndexFromAllChannels(int DGindex)
        {
            for (int iDg = 0; iDg < BaseObject.MaxDelayGroups; iDg++)
            {
                int iDgNumToReset = ((DelayGroupObj)((AudioDevice)MyDeviceManager).findObject(BaseObject.DelaygroupControllerNames[iDg + 1])).DelayGroupNumber;
            }

            // Each call removes that channel's list entries, so after this pass every channel
            // below MaxInputChannels is gone from SubscriberList.
            for (int iChannelcounter = 0; iChannelcounter < BaseObject.MaxInputChannels; iChannelcounter++)
            {
               ResetDelayGroupIndexFromChannelsSingleNotify((ushort)iChannelcounter,DGindex); 

            }

           // The array is sized to the list count. Entries whose ChannelNo is NotAssigned are
           // skipped, leaving trailing zeros. For example, subscribers with module IDs 3 and 7
           // give {3, 7}.
           byte[] ucSubs = new byte[SubscriberList.Count]; 

           int iIndex = 0;


           lock (syncLock)
           {


               foreach (DelayGroupSubscriber sb in SubscriberList)
               {
                   if (sb.ChannelNo != (ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned)
                   {
                       uint ucSb = (uint)sb.IpChannel.ModuleID;
                       // Module IDs are truncated to one byte, so an ID of 300 is published as 44.
                       ucSubs[iIndex++] = (byte)ucSb;
                   }
               }
           }

            

            // An empty list is published as the single byte 255 rather than an empty block.
            if (ucSubs.Length == 0)
            {
                ucSubs = new byte[] { Convert.ToByte(255) };
            }

            AssignmentsSv.Data = ucSubs;
            AssignmentsSv.NotifySubscriber(); 
        }

        /// <summary>
        /// Same sequence as ResetDelayGroupIndexFromAllChannels, except that the per-channel step
        /// only edits the list and makes no deassign call.
        /// </summary>
        public void ResetDelayGroupFromAllChannels()
        {
            for (int iDg = 0; iDg < BaseObject.MaxDelayGroups; iDg++)
            {
                int iDgNumToReset = ((DelayGroupObj)((AudioDevice)MyDeviceManager).findObject(BaseObject.DelaygroupControllerNames[iDg + 1])).DelayGroupNumber;
            }

            for (int iChannelcounter = 0; iChannelcounter < BaseObject.MaxInputChannels; iChannelcounter++)
            {
                ResetDelayGroupFromChannelsSingleNotify((ushort)iChannelcounter);

            }

            byte[] ucSubs = new byte[SubscriberList.Count];

            int iIndex = 0;

            lock (syncLock)
            {

                foreach (DelayGroupSubscriber sb in SubscriberList)
                {
                    if (sb.ChannelNo != (ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned)
                    {
                        uint ucSb = (uint)sb.IpChannel.ModuleID;
                        ucSubs[iIndex++] = (byte)ucSb;
                    }
                }
            }

            if (ucSubs.Length == 0)
            {
                ucSubs = new byte[] { Convert.ToByte(255) };
            }

            AssignmentsSv.Data = ucSubs;
            AssignmentsSv.NotifySubscriber(); 
        }

        /// <summary>
        /// Walks indexes from the end, so removing an entry never shifts one that has not been
        /// visited yet. ElementAt walks the linked list on every step.
        /// </summary>
        public void ResetDelayGroupIndexFromChannelsSingleNotify(ushort iChannelNo, int DGind)
        {
            for (int iDeleteCounter = SubscriberList.Count - 1; iDeleteCounter >= 0; iDeleteCounter--)
            {
                DelayGroupSubscriber sub = SubscriberList.ElementAt(iDeleteCounter);

                if (iChannelNo == sub.ChannelNo)
                {
                    SubscriberList.Remove(sub);

                    InputChannel ipChannel = ((AudioDevice)MyDeviceManager).findIpChannelObj(sub.ChannelNo);

                    // A channel in more than one group is deassigned from this group's number. A
                    // channel in only one group goes through DeAssignDGTo255 with the index read
                    // from the reset switch.
                    if (ipChannel.DGCountInThisChannel() > 1)
                        ipChannel.DeAssignDGTo(DelayGroupNumber);
                    else
                        ipChannel.DeAssignDGTo255((ushort)DGind);

                    // Stops once the list is empty, since there is nothing left to match.
                    if (SubscriberList.Count <= 0)
                        break;


                }

            }
        }

        /// <summary>
        /// Removes this channel's entries from the list only. The InputChannel's own group
        /// assignment is left as it was.
        /// </summary>
        public void ResetDelayGroupFromChannelsSingleNotify(ushort iChannelNo)
        {
            for (int iDeleteCounter = SubscriberList.Count - 1; iDeleteCounter >= 0; iDeleteCounter--)
            {
                DelayGroupSubscriber sub = SubscriberList.ElementAt(iDeleteCounter);

                if (iChannelNo == sub.ChannelNo)
                {
                    SubscriberList.Remove(sub);

                    InputChannel ipChannel = ((AudioDevice)MyDeviceManager).findIpChannelObj(sub.ChannelNo);

                    if (SubscriberList.Count <= 0)
                        break;


                }

            }
        }
      
        public void ProcessSetAllDGChannels(ushort SvID)
        {
            SetAllDGChannels();
        }

        /// <summary>
        /// Clears groups through the controller first, then subscribes every input channel to this
        /// group, then publishes the resulting Assignments block.
        /// </summary>
        public void SetAllDGChannels()
        {

            CtlParent.ClearAllDelatGroups();

         
            
            for (ushort ushIchannelNo = 0; ushIchannelNo < MaxInputChannels; ushIchannelNo++)
            {
              
                SubscribeChannelToDGSingleAll(ushIchannelNo); 
            }

            byte[] ucSubs = new byte[SubscriberList.Count];

            int iIndex = 0;
             
            lock (syncLock)
            {
                foreach (DelayGroupSubscriber sb in SubscriberList)
                {
                    if (sb.ChannelNo != (ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned)
                    {
                        uint ucSb = (uint)sb.IpChannel.ModuleID;
                        ucSubs[iIndex++] = (byte)ucSb;
                    }
                }
            }

            if (ucSubs.Length == 0)
            {
                ucSubs = new byte[] { Convert.ToByte(255) };
            }

            AssignmentsSv.Data = ucSubs;
            AssignmentsSv.NotifySubscriber(); 
        }

        /// <summary>
        /// Unlike SubscribeChannelToDG, this always leaves the channel subscribed. An existing
        /// entry is removed, deassigned and added again. In both cases the channel is assigned with
        /// this group's current name, time and on/off value.
        /// </summary>
        public void SubscribeChannelToDGSingleAll(ushort iChannelNo)
        {
            bool boolChannelAlreadyAssigned = false; 

           
            lock (syncLock)
            {
                foreach (DelayGroupSubscriber sub in SubscriberList)
                {
                    if (iChannelNo == sub.ChannelNo)
                    {
                        // Removing inside foreach is followed at once by break. Continuing would
                        // advance an enumerator over a changed list, which throws.
                        SubscriberList.Remove(sub);
                        boolChannelAlreadyAssigned = true; 
                        break;
                    }

                }
            }

            DelayGroupSubscriber SubscribeToDG = new DelayGroupSubscriber((ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned , iChannelNo);
            
            if (boolChannelAlreadyAssigned)
            {
                InputChannel IpChannel = ((AudioDevice)MyDeviceManager).findIpChannelObj(iChannelNo);

                SubscribeToDG.IpChannel = IpChannel; 
                IpChannel.DeAssignDGTo(DelayGroupNumber);

                SubscriberList.AddLast(SubscribeToDG);

                IpChannel.AssignDGTo(DelayGroupNumber, NameSv.Data, DelayTimeSV.Data, OnSwSV.Data, IsFromAutomation);
            }
            else
            {
                InputChannel IpChannel = ((AudioDevice)MyDeviceManager).findIpChannelObj(iChannelNo);
                SubscribeToDG.IpChannel = IpChannel;
                SubscriberList.AddLast(SubscribeToDG);

                IpChannel.AssignDGTo(DelayGroupNumber, NameSv.Data, DelayTimeSV.Data, OnSwSV.Data, IsFromAutomation);
            }
             

        }

        #region Set / Get the DG Subscriber List


        /// <summary>
        /// Reads the channel number from the switch variable and toggles its membership. For a
        /// stereo channel it also toggles the next channel, and for a linked channel its pair.
        /// </summary>
        public void ProcessSubscribeChannelToDG(ushort SvID)
        {
            StateVars sv;
            
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)SvID, out sv);
            
            ushort iChannelNo = ((StateVarsSwitch)sv).Data;

            bool isChannelStereo = MyAudioDevice.TestChannelStereo(iChannelNo);
            bool isChannelLinked = MyAudioDevice.TestChannelLinked(iChannelNo);
            
            if (isChannelStereo)
            {
                SubscribeChannelToDG(iChannelNo);
                SubscribeChannelToDG((ushort)(iChannelNo + 1));
            }
            else if (isChannelLinked)
            {

                SubscribeChannelToDG(iChannelNo);
                // Linked channels pair even with odd. Channel 6 also toggles 7, and channel 5 also
                // toggles 4.
                if (((iChannelNo) % 2) == 0)
                {
                    SubscribeChannelToDG((ushort)(iChannelNo + 1));
                }
                else
                {
                    SubscribeChannelToDG((ushort)(iChannelNo - 1));
                }
            }
            else
            {
                SubscribeChannelToDG(iChannelNo);
            }

        }

        /// <summary>
        /// Toggles one channel. If it is in the list, it is removed and deassigned. Otherwise it is
        /// added and assigned. Either way the Assignments block is rebuilt and published
        /// afterwards.
        /// </summary>
        public void SubscribeChannelToDG(ushort iChannelNo)
        {
            bool boolChannelAlreadyAssigned = false;


            lock (syncLock)
            {
                foreach (DelayGroupSubscriber sub in SubscriberList)
                {
                    if (iChannelNo == sub.ChannelNo)
                    {
                        SubscriberList.Remove(sub);
                        boolChannelAlreadyAssigned = true;
                        break;
                    }

                }
            }

            // The controller check runs on every toggle, before this group's assign or deassign
            // call for the channel.
            CtlParent.TestAndClearDuplicatedDelayGroups(iChannelNo);

            for (int iDg = 0; iDg < BaseObject.MaxDelayGroups; iDg++)
            {
                int iDgNumToIterate = ((DelayGroupObj)((AudioDevice)MyDeviceManager).findObject(BaseObject.DelaygroupControllerNames[iDg + 1])).DelayGroupNumber;
            }

            DelayGroupSubscriber SubscribeToDG = new DelayGroupSubscriber((ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned, iChannelNo);


            if (boolChannelAlreadyAssigned)
            {
                InputChannel IpChannel = ((AudioDevice)MyDeviceManager).findIpChannelObj(iChannelNo);
                SubscribeToDG.IpChannel = IpChannel; 

                // A channel in more than one group has only this group removed. Otherwise
                // DeAssignDGTo255 is called with this group's number.
                if(IpChannel.DGCountInThisChannel()>1)
                    IpChannel.DeAssignDGTo(DelayGroupNumber);
                else
                    IpChannel.DeAssignDGTo255(DelayGroupNumber);
            }
            else
            {
                InputChannel IpChannel = ((AudioDevice)MyDeviceManager).findIpChannelObj(iChannelNo);
                SubscribeToDG.IpChannel = IpChannel;
                lock (syncLock)
                {
                    SubscriberList.AddLast(SubscribeToDG);
                }

                // Passes 0 as the on/off argument, whereas SubscribeChannelToDGSingleAll passes
                // OnSwSV.Data.
                IpChannel.AssignDGTo(DelayGroupNumber, NameSv.Data, DelayTimeSV.Data, 0, IsFromAutomation);
            }

            // Same rebuild as in the reset methods: module IDs of assigned entries, truncated to
            // bytes, or the single byte 255 when the list is empty.
            byte[] ucSubs = new byte[SubscriberList.Count];

            int iIndex = 0;

            lock (syncLock)
            {

                foreach (DelayGroupSubscriber sb in SubscriberList)
                {
                    if (sb.ChannelNo != (ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned)
                    {
                        uint ucSb = (uint)sb.IpChannel.ModuleID;
                        ucSubs[iIndex++] = (byte)ucSb;
                    }
                }
            }

            if (ucSubs.Length == 0)
            {
                ucSubs = new byte[] { Convert.ToByte(255) };
            }

            AssignmentsSv.Data = ucSubs;
            AssignmentsSv.NotifySubscriber(); 
        }
        #endregion

        /// <summary>
        /// Reconciles SubscriberList with the received channel-number block. Each change goes
        /// through SubscribeChannelToDG, which toggles a channel, so a channel is toggled only when
        /// its membership must change.
        /// </summary>
        public virtual void ProcessAssignments(ushort SvId)
        {

            StateVars AssignedChannelsSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.DelayGroupIDs)SvId, out AssignedChannelsSv);

            AssignedChannels = ((StateVarsBlock)AssignedChannelsSv).Data;

            // This is the factory default condition where no channels are subscribed to DelayGroup 1.

            if (SubscriberList.Count == 0)
            {
                // SubscribeChannelToDG takes syncLock again on the same thread. That works because
                // lock is reentrant. Each call also republishes the Assignments block.
                lock (syncLock)
                {
                    foreach (byte b in AssignedChannels)
                    {
                        // Entries from MaxInputChannels up are skipped.
                        if (b < MaxInputChannels)
                        {
                            this.SubscribeChannelToDG(b);

                        }
                    }

                }
            }
            else
            {
                // Clear up the subscriber list
                if (AssignedChannels.Length == 1)
                {
                    if (AssignedChannels[0] == 255)
                    {
                        // Channel numbers are copied out first, because each SubscribeChannelToDG
                        // call below removes an entry from the list being read.
                        ushort[] channelarrary = new ushort[SubscriberList.Count];
                        ushort counter = 0;
                        lock (syncLock)
                        {
                            foreach (DelayGroupSubscriber sub in SubscriberList)
                            {
                                channelarrary[counter++] = sub.ChannelNo;
                            }
                        }

                        counter = 0;

                        do
                        {
                            SubscribeChannelToDG(channelarrary[counter]);

                        } while (++counter < channelarrary.Length);

                    }
                }

                ushort iInSLIndex = 0;

                // Snapshot taken after any clear above. iFoundChannel records which current
                // subscribers also appear in the new block.
                ushort[] iCurrentSslChs = new ushort[SubscriberList.Count];
                bool[] iFoundChannel = new bool[SubscriberList.Count];

                lock (syncLock)
                {
                    foreach (DelayGroupSubscriber l in SubscriberList)
                    {
                        iCurrentSslChs[iInSLIndex] = l.ChannelNo;
                        iFoundChannel[iInSLIndex++] = false;

                    }
                }

                ushort iIndex = 0;

                ushort iToggle;

                if (AssignedChannels.Length >= iCurrentSslChs.Length)
                    iToggle = 0;
                else
                    iToggle = 1;

                if (iToggle == 0)

                    do
                    {
                        bool iBoolFound = false;


                        // A received channel already subscribed is only marked found. For example,
                        // with current {2, 5} and received {5, 8}, 5 is marked and 8 is
                        // subscribed.
                        for (ushort i = 0; i < iCurrentSslChs.Length; i++)
                        {
                            if ((AssignedChannels[iIndex] == iCurrentSslChs[i]))
                            {
                                iBoolFound = true;
                                iFoundChannel[i] = true;
                                break;
                            }
                        }

                        if (!iBoolFound)
                        {
                            if (AssignedChannels[iIndex] < MaxInputChannels)
                                SubscribeChannelToDG(AssignedChannels[iIndex]);
                        }

                        iIndex++;

                    } while (iIndex < AssignedChannels.Length);
                else
                    do
                    {
                        bool iBoolFound = false;

                        for (ushort i = 0; i < iCurrentSslChs.Length; i++)
                        {
                            if ((AssignedChannels[iIndex] == iCurrentSslChs[i]))
                            {
                                iBoolFound = true;
                                iFoundChannel[i] = true;
                                break;
                            }
                        }

                        if (!iBoolFound)
                        {
                            if (AssignedChannels[iIndex] < MaxInputChannels)
                                SubscribeChannelToDG(AssignedChannels[iIndex]);
                        }

                        iIndex++;

                    } while (iIndex < AssignedChannels.Length);


                // Current subscribers missing from the received block are toggled off. In the {2,
                // 5} to {5, 8} example, channel 2 is removed here.
                for (ushort i = 0; i < iFoundChannel.Length; i++)
                {
                    if (iFoundChannel[i] == false)
                    {
                        if (iCurrentSslChs[i] < MaxInputChannels)
                        {
                            SubscribeChannelToDG(iCurrentSslChs[i]);
                        }
                    }
                }

                // Only the non-empty branch sends this final notify. The first-subscription branch
                // relies on the publishes inside each SubscribeChannelToDG call.
                AssignmentsSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// copy all the default values in to there corrasponding state varibles
        /// </summary>
        public override void restoreDefaultValues()
        {



            foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.DelayGroupIDs, StateVars> kvp in SvMap)
            {

                // Copy Default to State Value if it's resetable

                StateVars sv = kvp.Value;
                // Only resettable variables are restored. Each is then handed with its ID to
                // ProcessRestoreDefaultValues.
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort) kvp.Key, sv);

                }
            }

        }

        #endregion

    }

}
