/*
 * Routes network messages for the mute group controller to per-ID state variables and handlers,
 * and builds the mute group sub-objects that apply the mutes. The constructor fills SvMap and
 * SvFunctionMap with matching keys and creates one MuteGrpObj per group. It registers each
 * MuteGrpObj in the device's handle and name maps and sets this controller as Parent of every
 * state variable. EntryPointMessage decodes a RQST into the matching state variable and runs its
 * handler, while a DST is decoded and rebroadcast with no handler. MuteSubscriber records the bus
 * and channel pair that one subscriber refers to.
 */
using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Galritra.Messages;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    //********************************************************************************************************
    /// <summary>
    /// This will control the Mutes that can be assigned to audio channels and to allow an audio channel to
    /// be muted in real time
    /// </summary>
    //********************************************************************************************************
    internal class MuteGroupCtl : AudioObject
    {
        //****************************************************************************************************
        /// <summary>
        /// Declare delegate that can handle command of this type.
        /// </summary>
        /// <param name="SvID"></param>
        //****************************************************************************************************
        public delegate void CommandHandler(ushort SvID);

        /// <summary>
        /// One switch state variable per mute group; MuteGrpNFunction pairs MuteGrpNSv with
        /// MuteObjectArray[N-1], so group 1 drives index 0.
        /// </summary>
        private StateVarsSwitch MuteGrp1Sv;
        private StateVarsSwitch MuteGrp2Sv;
        private StateVarsSwitch MuteGrp3Sv;
        private StateVarsSwitch MuteGrp4Sv;
        private StateVarsSwitch MuteGrp5Sv;
        private StateVarsSwitch MuteGrp6Sv;
        private StateVarsSwitch MuteGrp7Sv;
        private StateVarsSwitch MuteGrp8Sv;
        /// <summary>
        /// Stored under key kMuteGrp0; its handler only rebroadcasts it and passes nothing to any
        /// mute object.
        /// </summary>
        private StateVarsSwitch MuteGrpSetupSv;

        //****************************************************************************************************
        /// <summary>
        /// Generic map of function stored in this object
        /// </summary>
        //****************************************************************************************************
        public Dictionary<StateVariableIDs.MuteGroupCtrlIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.MuteGroupCtrlIDs, CommandHandler>();

        //****************************************************************************************************
        /// <summary>
        /// Generic map of state variables stored in this object
        /// </summary>
        //****************************************************************************************************
        public Dictionary<StateVariableIDs.MuteGroupCtrlIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.MuteGroupCtrlIDs, StateVars>();

        /// <summary>
        /// Answers requests for kName with a fixed display string; its handler only writes to the
        /// console.
        /// </summary>
        StateVarsString ChannelNameSv = new StateVarsString("Mute Group Controller", false, false);
        /// <summary>
        /// Switch whose requests run CLEAR_AllMuteChannels, which resets every group's mute from
        /// all channels.
        /// </summary>
        private StateVarsSwitch CLEAR_AllInd = new StateVarsSwitch(0, false, false);

        /// <summary>
        /// One sub-object per mute group, indexed from 0. The constructor also registers each one
        /// in the device's ObjectMap and ObjectNameMap so it can be reached by handle or name.
        /// </summary>
        MuteGrpObj[] MuteObjectArray = new MuteGrpObj[BaseObject.MaxMuteGrps];

        //****************************************************************************************************
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dm"></param>
        //****************************************************************************************************
        public MuteGroupCtl(DeviceManager dm) : base(dm)
        {
            MyDeviceManager = dm;
            MuteGrpSetupSv = new StateVarsSwitch(0, false, false);

            // Each ID goes into SvMap and SvFunctionMap together, so every ID with a state
            // variable also has a handler; Dictionary.Add throws if an ID is added twice.
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp0, MuteGrpSetupSv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp0, new CommandHandler(MuteGrpSetupFunction));

            MuteGrp1Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp1, MuteGrp1Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp1, new CommandHandler(MuteGrp1Function));

            MuteGrp2Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp2, MuteGrp2Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp2, new CommandHandler(MuteGrp2Function));

            MuteGrp3Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp3, MuteGrp3Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp3, new CommandHandler(MuteGrp3Function));

            MuteGrp4Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp4, MuteGrp4Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp4, new CommandHandler(MuteGrp4Function));

            MuteGrp5Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp5, MuteGrp5Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp5, new CommandHandler(MuteGrp5Function));

            MuteGrp6Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp6, MuteGrp6Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp6, new CommandHandler(MuteGrp6Function));

            MuteGrp7Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp7, MuteGrp7Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp7, new CommandHandler(MuteGrp7Function));

            MuteGrp8Sv = new StateVarsSwitch(0, false, false);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp8, MuteGrp8Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kMuteGrp8, new CommandHandler(MuteGrp8Function));

            // The name and clear IDs keep the same pairing of state variable and handler.
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kName, ChannelNameSv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kName, new CommandHandler(DummyFunction));

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kCLEAR_AllInd, CLEAR_AllInd);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.kCLEAR_AllInd, new CommandHandler(CLEAR_AllMuteChannels));

            // Create the sub objects for each mute group
            for (ushort MuteNo = 0; MuteNo < BaseObject.MaxMuteGrps; MuteNo++)
            {
                MuteObjectArray[MuteNo] = new MuteGrpObj(MyDeviceManager);
                // Names are read two entries into the shared tables, so mute 0 gets
                // MuteControllerNames[2] and DisplayedMuteNames[2]. Both tables therefore need at
                // least MaxMuteGrps + 2 entries.
                MuteObjectArray[MuteNo].Name = BaseObject.MuteControllerNames[MuteNo+2];
                // The cast requires the device manager to be an AudioDevice, or it throws
                // InvalidCastException. Post-increment gives each sub-object the current handle
                // and then advances it, so starting at 10 the groups get 10, 11, 12 and so on.
                MuteObjectArray[MuteNo].Handle = ((AudioDevice)MyDeviceManager).currentHandle++;
                MuteObjectArray[MuteNo].Parent = MyDeviceManager;
                MuteObjectArray[MuteNo].MuteNumber = MuteNo;
                // The sub-object's own kName state variable holds the displayed name, separate
                // from the Name used for the name map.
                StateVars TempSV = MuteObjectArray[MuteNo].getSV((ushort)StateVariableIDs.MuteGroupCtrlIDs.kName);
                ((StateVarsString)TempSV).Data = BaseObject.DisplayedMuteNames[MuteNo+2];

                // Add to the handle based name map & name maps so messages can be routed...
                ((AudioDevice)MyDeviceManager).ObjectMap.Add(MuteObjectArray[MuteNo].Handle, MuteObjectArray[MuteNo]);
                ((AudioDevice)MyDeviceManager).ObjectNameMap.Add(MuteObjectArray[MuteNo].Name, MuteObjectArray[MuteNo]);
            }

            // Set the group parent...
            try
            {
                // Runs after both maps are complete, so every state variable, including the name
                // and clear ones, gets this controller as Parent; an exception is reported and
                // does not stop construction.
                foreach (KeyValuePair<StateVariableIDs.MuteGroupCtrlIDs, StateVars> StateVarEntry in SvMap)
                {
                    StateVars SvObj = StateVarEntry.Value;
                    SvObj.Parent = this;
                    Type t = SvObj.GetType();
                }
            }
            catch (Exception ex)
            {
                Globals.ReportMsgError(ex);
            }
        }

        /// <summary>
        /// Calls each mute object in index order and passes that object's own group index.
        /// </summary>
        public void CLEAR_AllMuteChannels(ushort iChannelNo)
        {
            for (int MuteNo = 0; MuteNo < MaxMuteGrps; MuteNo++)
            {
                MuteObjectArray[MuteNo].ResetMuteFromAllChannels((ushort)MuteNo);
            }
        }

        /// <summary>
        /// Handler for kName: a request only writes the ID it is given to the console and sends no
        /// notification.
        /// </summary>
        public void DummyFunction(ushort data)
        {
            Console.WriteLine("Mute group {0}", data);
        }

        //****************************************************************************************************
        /// <summary>
        /// Entrypoint for all message processing for the MuteGroupControler
        /// NOTE: DST messages handled by this object only are dummy messags only used to notify pcs of this
        ///       objects presence on the network. All Mute sends are handled by the Mute Object Array
        /// SVN: $Date: 2022-10-07 09:44:42 +0100 (Fri, 07 Oct 2022) $
        /// $Revision: 8047 $
        /// </summary>
        /// <param name="message"></param>
        //****************************************************************************************************
        public override ushort EntryPointMessage(Message message)
        {
            // Declared outside the try so the catch can report the ID. It stays 0 if the failure
            // comes before the ID is read, for example on a failed cast to DataMsg.
            ushort SVId = 0; // for the log messages
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.kRQST:
                    {
                        // The cast assumes every RQST is a DataMsg; any other type throws
                        // InvalidCastException and ends in the catch.
                        DataMsg RqstMsg = (DataMsg)message;
                        SVId = RqstMsg.SvParamID;
                        StateVars SvObj;
                        // TryGetValue leaves SvObj null for an ID that is not in the map, and
                        // DecodeMessage is then given null.
                        SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SVId, out SvObj);
                        DecodeMessage(RqstMsg, SvObj);

                        CommandHandler handler;
                        // Both maps are filled with the same keys, so a known ID always finds a
                        // handler. The handler receives the ID rather than the decoded value and
                        // reads the value from its own state variable.
                        SvFunctionMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SVId, out handler);
                        if (handler != null)
                        {
                            //hands-on to specific object handler
                            handler(SVId);
                        }
                        else
                        {
                            // Default behaviour is to set any state variable and update all subscribers
                            SvObj.NotifySubscriber();
                        }
                        break;
                    }

                    case Message.eMsgType.kDST:
                    {
                        DataMsg DstMsg = (DataMsg)message;
                        SVId = DstMsg.SvParamID;
                        StateVars SvObj;
                        SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SVId, out SvObj);
                        DecodeMessage(DstMsg, SvObj);
                        // A DST value is stored and rebroadcast without running a handler, so no
                        // mute object is told. An unknown ID leaves SvObj null, and this call
                        // throws into the catch.
                        SvObj.NotifySubscriber();
                        break;
                    }

                    // Other message types go to the base class; its return value is discarded, and
                    // this method returns 0 in every case.
                    default:
                    {
                        // If it's not a RQST or DST let the base class handle it
                        base.EntryPointMessage(message);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Every exception is logged with the same not-found text, whatever its cause, then
                // the full exception and a stack dump follow; nothing is rethrown.
                Logger.Write(String.Format("Can't find {0} SV in this object", SVId), ClassSettings.Default.ProcessName);
                Logger.Write(String.Format(Ex.ToString()), ClassSettings.Default.ProcessName);
                dumpStack();
            }
            return 0;
        }

        /// <summary>
        /// Casts the number to the ID enum for the lookup; an unknown number is logged and null is
        /// returned, so callers need to handle null.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars SvObj;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SvNumber, out SvObj);
            if (SvObj == null)
            {
                Logger.Write(String.Format("Can't find SV "), ClassSettings.Default.ProcessName);
            }

            return SvObj;
        }

        public void MuteGrp1Function(ushort data)
        {
            // A group with subscribers first rebroadcasts the decoded value and then applies it
            // through processMute. A group with none forces the switch back to 0 and rebroadcasts
            // that, so a request on an empty group 1 is answered with 0.
            if (MuteObjectArray[0].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp1Function");
                MuteGrp1Sv.NotifySubscriber();
                MuteObjectArray[0].processMute(MuteGrp1Sv.Data);
            }
            else
            {
                MuteGrp1Sv.Data = 0;
                MuteGrp1Sv.NotifySubscriber();
            }
        }

        public void MuteGrp2Function(ushort data)
        {
            // Same pattern as group 1, using MuteObjectArray[1] and MuteGrp2Sv.
            if (MuteObjectArray[1].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp2Function");
                MuteGrp2Sv.NotifySubscriber();
                MuteObjectArray[1].processMute(MuteGrp2Sv.Data);
            }
            else
            {
                MuteGrp2Sv.Data = 0;
                MuteGrp2Sv.NotifySubscriber();
            }
        }

        public void MuteGrp3Function(ushort data)
        {
            if (MuteObjectArray[2].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp3Function");
                MuteGrp3Sv.NotifySubscriber();
                MuteObjectArray[2].processMute(MuteGrp3Sv.Data);
            }
            else
            {
                MuteGrp3Sv.Data = 0;
                MuteGrp3Sv.NotifySubscriber();
            }
        }

        public void MuteGrp4Function(ushort data)
        {
            if (MuteObjectArray[3].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp4Function");
                MuteGrp4Sv.NotifySubscriber();
                MuteObjectArray[3].processMute(MuteGrp4Sv.Data);
            }
            else
            {
                MuteGrp4Sv.Data = 0;
                MuteGrp4Sv.NotifySubscriber();
            }
        }

        public void MuteGrp5Function(ushort data)
        {
            if (MuteObjectArray[4].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp5Function");
                MuteGrp5Sv.NotifySubscriber();
                MuteObjectArray[4].processMute(MuteGrp5Sv.Data);
            }
            else
            {
                MuteGrp5Sv.Data = 0;
                MuteGrp5Sv.NotifySubscriber();
            }
        }

        public void MuteGrp6Function(ushort data)
        {
            if (MuteObjectArray[5].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp6Function");
                MuteGrp6Sv.NotifySubscriber();
                MuteObjectArray[5].processMute(MuteGrp6Sv.Data);
            }
            else
            {
                MuteGrp6Sv.Data = 0;
                MuteGrp6Sv.NotifySubscriber();
            }
        }

        public void MuteGrp7Function(ushort data)
        {
            if (MuteObjectArray[6].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp7Function");
                MuteGrp7Sv.NotifySubscriber();
                MuteObjectArray[6].processMute(MuteGrp7Sv.Data);
            }
            else
            {
                MuteGrp7Sv.Data = 0;
                MuteGrp7Sv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Same pattern for the last handled group, using MuteObjectArray[7] and MuteGrp8Sv.
        /// </summary>
        public void MuteGrp8Function(ushort data)
        {
            if (MuteObjectArray[7].SubscriberList.Count > 0)
            {
                Console.WriteLine("MuteGrp8Function");
                MuteGrp8Sv.NotifySubscriber();
                MuteObjectArray[7].processMute(MuteGrp8Sv.Data);
            }
            else
            {
                MuteGrp8Sv.Data = 0;
                MuteGrp8Sv.NotifySubscriber();
            }
        }

        /// <summary>
        /// EntryPointMessage passes the ID kMuteGrp0 as data, so the lookup returns MuteGrpSetupSv,
        /// which is rebroadcast with no mute object involved.
        /// </summary>
        public void MuteGrpSetupFunction(ushort data)
        {
            Console.WriteLine("MuteGrpSetupFunction");
            StateVars SvObj;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)data, out SvObj);
            SvObj.NotifySubscriber();
        }

        //****************************************************************************************************
        /// <summary>
        /// Restore object to default values
        /// </summary>
        //****************************************************************************************************
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (KeyValuePair<StateVariableIDs.MuteGroupCtrlIDs, StateVars> entry in SvMap)
            {
                StateVars Sv = entry.Value;
                // Only state variables flagged DefaultsResetable are restored. Each one is copied
                // from its default and then passed with its ID to ProcessRestoreDefaultValues.
                if (Sv.DefaultsResetable)
                {
                    Sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)entry.Key, Sv);
                }
            }
        }
    }

    /// <summary>
    /// Holds one mute subscriber's bus number and channel number, plus optional references to an
    /// input or output channel object.
    /// </summary>
    public class MuteSubscriber
    {
        #region members
        private InputChannel m_IpChannel = null;
        private OutputChannel m_OpChannel = null;
        /// <summary>
        /// Both numbers start at NotAssigned (0xffff) until the constructor sets them.
        /// </summary>
        private ushort m_BusNo = (ushort)ChannelBusNumbers.NotAssigned;
        private ushort m_ChannelNo = (ushort)ChannelBusNumbers.NotAssigned;
        #endregion

        public enum ChannelBusNumbers : UInt16
        {
            /// <summary>
            /// 0xffff is the largest UInt16 and serves as the unassigned marker for bus and channel
            /// numbers.
            /// </summary>
            NotAssigned = 0xffff
        };

        //*  MuteSubscriber::Constructor ****************************************
        public MuteSubscriber(UInt16 iBusNo, UInt16 iChannelNo)
        {
            // Assigned through the properties; passing 0xffff leaves a number marked NotAssigned.
            this.ChannelNo = iChannelNo;
            this.BusNo = iBusNo;
        }

        public UInt16 BusNo
        {
            get { return m_BusNo; }
            set { m_BusNo = value; }
        }

        public UInt16 ChannelNo
        {
            get { return m_ChannelNo; }
            set { m_ChannelNo = value; }
        }

        /// <summary>
        /// Null until a caller sets it; nothing in this class ties it to BusNo or ChannelNo.
        /// </summary>
        public InputChannel IpChannel
        {
            get { return m_IpChannel; }
            set { m_IpChannel = value; }
        }

        public OutputChannel OpChannel
        {
            get { return m_OpChannel; }
            set { m_OpChannel = value; }
        }
    }
}
