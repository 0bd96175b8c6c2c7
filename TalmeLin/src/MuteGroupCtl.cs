/*
 * Implements a mute-group controller object that keeps eight group switches, a setup switch, a
 * name string and a clear-all switch as state variables, each addressed by a MuteGroupCtrlIDs
 * value. The constructor fills SvMap and SvFunctionMap with the same eleven keys, and it creates
 * one MuteGrpObj per group and registers it with the device manager's object maps.
 * EntryPointMessage decodes each set request into the matching state variable and then runs the
 * handler registered for that ID. Each group handler forwards its switch value to its MuteGrpObj,
 * or forces the switch back to 0 when that group has no subscribers. MuteSubscriber is a small
 * holder for the bus and channel numbers and the channels that one group member refers to.
 */
using System;
using System.Collections.Generic;

using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    class MuteGroupCtl : AudioObject
    {
        /// <summary>
        /// Maps each state-variable ID to the method that EntryPointMessage runs after a set
        /// request has updated that variable.
        /// </summary>
        public Dictionary<StateVariableIDs.MuteGroupCtrlIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.MuteGroupCtrlIDs, CommandHandler>();
        /// <summary>
        /// Maps each state-variable ID to its state variable, for getSV, message decoding and
        /// restoreDefaultValues.
        /// </summary>
        public Dictionary<StateVariableIDs.MuteGroupCtrlIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.MuteGroupCtrlIDs, StateVars>();

        StateVarsSwitch MuteGrp1Sv;
        StateVarsSwitch MuteGrp2Sv;
        StateVarsSwitch MuteGrp3Sv;
        StateVarsSwitch MuteGrp4Sv;
        StateVarsSwitch MuteGrp5Sv;
        StateVarsSwitch MuteGrp6Sv;
        StateVarsSwitch MuteGrp7Sv;
        StateVarsSwitch MuteGrp8Sv;
        StateVarsSwitch MuteGrpSetupSv;
        StateVarsString ChannelNameSv = new StateVarsString("Mute Group Controller");

        /// <summary>
        /// Switch state for ClearAllMutes; its handler clears subscribers from every group object.
        /// </summary>
        private StateVarsSwitch CLEAR_AllInd = new StateVarsSwitch();

        /// <summary>
        /// One group object per mute group; index i serves group i+1, so MuteGrp1Function uses
        /// index 0.
        /// </summary>
        MuteGrpObj[] MuteObjectArray = new MuteGrpObj[MaxMuteGrps];

        public delegate void CommandHandler(ushort SvID);

        /// <summary>
        /// The order of the Add calls does not matter, but each ID may be added only once, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public MuteGroupCtl(DeviceManager dm) :
            base(dm)
        {
            MyDeviceManager = dm;

            MuteGrpSetupSv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrpSetup, MuteGrpSetupSv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrpSetup, MuteGrpSetupFunction);
            MuteGrp1Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp1, MuteGrp1Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp1, MuteGrp1Function);
            MuteGrp2Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp2, MuteGrp2Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp2, MuteGrp2Function);
            MuteGrp3Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp3, MuteGrp3Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp3, MuteGrp3Function);
            MuteGrp4Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp4, MuteGrp4Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp4, MuteGrp4Function);
            MuteGrp5Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp5, MuteGrp5Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp5, MuteGrp5Function);
            MuteGrp6Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp6, MuteGrp6Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp6, MuteGrp6Function);
            MuteGrp7Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp7, MuteGrp7Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp7, MuteGrp7Function);
            MuteGrp8Sv = new StateVarsSwitch();
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp8, MuteGrp8Sv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.MuteGrp8, MuteGrp8Function);

            // The name string is registered with a handler that only prints, so a set request for
            // it never takes the fallback NotifySubscriber path.
            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.Name, ChannelNameSv);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.Name, DummyFunction);

            SvMap.Add(StateVariableIDs.MuteGroupCtrlIDs.ClearAllMutes, CLEAR_AllInd);
            SvFunctionMap.Add(StateVariableIDs.MuteGroupCtrlIDs.ClearAllMutes, CLEAR_AllMuteChannels);
            // Group i takes name entry i+2, so group 0 gets entry 2 and group 7 gets entry 9.
            for (ushort i = 0; i < MaxMuteGrps; i++)
            {
                MuteObjectArray[i] = new MuteGrpObj(MyDeviceManager);
                MuteObjectArray[i].Name = MuteControllerNames[i + 2];
                // The post-increment gives each group object the current handle and then advances
                // the device's counter, so the eight handles are consecutive.
                MuteObjectArray[i].Handle = ((AudioDevice)MyDeviceManager).currentHandle++;
                MuteObjectArray[i].Parent = MyDeviceManager;
                MuteObjectArray[i].MuteNumber = i;
                ((StateVarsString)MuteObjectArray[i].getSV(0)).Data = DisplayedMuteNames[i + 2];
                ((AudioDevice)MyDeviceManager).ObjectMap.Add(MuteObjectArray[i].Handle, MuteObjectArray[i]);
                ((AudioDevice)MyDeviceManager).ObjectNameMap.Add(MuteObjectArray[i].Name, MuteObjectArray[i]);
            }
            try
            {
                // Sets this controller as parent of every mapped state variable before any message
                // arrives; any error is reported rather than thrown out of the constructor.
                foreach (KeyValuePair<StateVariableIDs.MuteGroupCtrlIDs, StateVars> pair in SvMap)
                {
                    StateVars sv = pair.Value;
                    sv.Parent = this;
                    sv.GetType();
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        /// <summary>
        /// The argument is the SvId of the request; each group resets its own channels with its
        /// index as the group number.
        /// </summary>
        public void CLEAR_AllMuteChannels(ushort iChannelNo)
        {
            for (int i = 0; i < MaxMuteGrps; i++)
            {
                MuteObjectArray[i].ResetMuteFromAllChannels((ushort)i);
            }
        }

        /// <summary>
        /// Handler for the name ID: it writes the ID to the console and sends no notification.
        /// </summary>
        public void DummyFunction(ushort data)
        {
            Console.WriteLine("Mute group {0}", data);
        }
        /// <summary>
        /// Handles set and reset-to-default requests for this controller's state variables and
        /// passes every other message type to the base class. It always returns 0.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            ushort SvId = 0;
            try
            {
                switch (message.MessageType)
                {
                    // Decode first, so that the handler reads the new value from the state
                    // variable.
                    case Message.eMsgType.SetRequest:
                        DataMsg inMsg = (DataMsg)message;
                        SvId = inMsg.SvParamID;
                        StateVars sv;
                        // The raw ID is cast to the enum without a check; an unmapped ID leaves sv
                        // null, and the exception that follows is caught below and logged as a
                        // missing SV.
                        SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SvId, out sv);
                        DecodeMessage(inMsg, sv);
                        CommandHandler cmd;
                        SvFunctionMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SvId, out cmd);
                        // Both maps are filled with the same keys, so a mapped ID always finds a
                        // handler here.
                        if (cmd != null)
                        {
                            cmd(SvId);
                        }
                        else
                        {
                            sv.NotifySubscriber();
                        }
                        break;
                    // A reset request stores the decoded value and notifies, but does not run the
                    // ID's handler, so group objects are not told.
                    case Message.eMsgType.RstDefault:
                        DataMsg inMsg1 = (DataMsg)message;
                        SvId = inMsg1.SvParamID;
                        StateVars sv2;
                        SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SvId, out sv2);
                        DecodeMessage(inMsg1, sv2);
                        sv2.NotifySubscriber();
                        break;
                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception e)
            {
                // The log names the ID read before the failure, which is 0 if the message was
                // never cast.
                Logger.Write(String.Format("Can't find {0} SV in this object", SvId), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(String.Format(e.ToString()), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }
            return 0;
        }

        /// <summary>
        /// Returns null when the number has no mapped state variable, because TryGetValue sets the
        /// out value to its default.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)SvNumber, out sv);
            return sv;
        }

        /// <summary>
        /// Group 1: with members, the switch value is echoed to subscribers and then applied
        /// through processMute. With no members, the switch is forced to 0 and that value is
        /// echoed, so an empty group never reports itself on.
        /// </summary>
        public void MuteGrp1Function(ushort data)
        {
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

        /// <summary>
        /// Same flow as group 1, using group object index 1.
        /// </summary>
        public void MuteGrp2Function(ushort data)
        {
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

        /// <summary>
        /// Same flow as group 1, using group object index 2.
        /// </summary>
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

        /// <summary>
        /// Same flow as group 1, using group object index 3.
        /// </summary>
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

        /// <summary>
        /// Same flow as group 1, using group object index 4.
        /// </summary>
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

        /// <summary>
        /// Same flow as group 1, using group object index 5.
        /// </summary>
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

        /// <summary>
        /// Same flow as group 1, using group object index 6.
        /// </summary>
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
        /// Same flow as group 1, using group object index 7.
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
        /// Receives the SvId from EntryPointMessage, so data here is the setup switch's own ID. It
        /// only echoes the decoded value to subscribers.
        /// </summary>
        public void MuteGrpSetupFunction(ushort data)
        {
            Console.WriteLine("MuteGrpSetupFunction");
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.MuteGroupCtrlIDs)data, out sv);
            sv.NotifySubscriber();
        }

        /// <summary>
        /// Only variables flagged DefaultsResetable are reset. Each one copies its default value
        /// first and is then passed with its ID, so the later step sees the restored value.
        /// </summary>
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", this.Name);
            foreach (KeyValuePair<StateVariableIDs.MuteGroupCtrlIDs, StateVars> pair in SvMap)
            {
                StateVars sv = pair.Value;
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)pair.Key, sv);
                }
            }
        }

    }
    /// <summary>
    /// Holds the bus and channel numbers that name one member of a mute group, along with optional
    /// input and output channel references.
    /// </summary>
    public class MuteSubscriber
    {
        /// <summary>
        /// 0xFFFF marks a bus or channel number as unset.
        /// </summary>
        public enum ChannelBusNumbers : ushort
        {
            NotAssigned = 0xFFFF
        }

        /// <summary>
        /// Both numbers start as NotAssigned, and the constructor then replaces them with its
        /// arguments.
        /// </summary>
        private ushort m_BusNo = (ushort)ChannelBusNumbers.NotAssigned;
        private ushort m_ChannelNo = (ushort)ChannelBusNumbers.NotAssigned;
        private InputChannel m_IpChannel;
        private OutputChannel m_OpChannel;
        /// <summary>
        /// The channel references are not set here and stay null until assigned through IpChannel
        /// or OpChannel.
        /// </summary>
        public MuteSubscriber(ushort iBusNo, ushort iChannelNo)
        {
            ChannelNo = iChannelNo; 
            BusNo = iBusNo;
        }

        public ushort BusNo
        {
            get { return m_BusNo; }
            set { m_BusNo = value; }
        }

        public ushort ChannelNo
        {
            get { return m_ChannelNo; }
            set { m_ChannelNo = value; }
        }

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
