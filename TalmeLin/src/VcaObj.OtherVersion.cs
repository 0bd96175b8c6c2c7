/*
 * Keeps one VCA group: its state variables, registered in SvMap by VCA group ID, and
 * SubscriberList, the input channels and buses that follow it. EntryPointMessage decodes a data or
 * update-request message into the addressed state variable, then runs the handler mapped for that
 * ID in SvFunctionMap or, if there is none, just notifies. Gain and on handlers write
 * MyAudioDevice's VCA arrays first and then push the value to each member input channel in
 * parallel. Assignment methods toggle members, rebuild the Assignments block from the list and
 * refresh the LED colour, and the solo methods walk the same list to switch channel solos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using GalritraClassLib;
using Galritra;
using Galritra.Messages;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    class VcaObj : AudioObject
    {
        /// <summary>
        /// Signature of the handlers stored in SvFunctionMap. It receives the ID that arrived, so
        /// one handler such as ProcessBusVcaGain can serve a whole range of IDs and derive its bus
        /// from the ID.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);

        /// <summary>
        ///     VCA Global members
        /// </summary>
        private readonly StateVarsGain[] BusVcaGain;

        /// <summary>
        /// Per-bus on switches, indexed by bus number. The same objects are registered in SvMap
        /// under ID 90 + bus, as BusVcaGain is under 20 + bus, so decoding and the bus handlers
        /// work on one shared instance.
        /// </summary>
        private readonly StateVarsSwitch[] BusVcaOn;

        /// <summary>
        ///     VCA members
        /// </summary>
        byte[] AssignedChannels;

        /// <summary>
        /// The device manager, cast once in the constructor. Every VCA-wide array, channel lookup,
        /// solo event and solo count goes through it.
        /// </summary>
        public readonly AudioDevice MyAudioDevice;

        /// <summary>
        /// Overwritten from each incoming message's automation flag before its handler runs, so the
        /// assignment calls made from that handler pass on the current message's flag. When it is
        /// set, SubscribeChannelToVca neither cancels solos nor announces the new list.
        /// </summary>
        public bool IsFromAutomation { get; set; }
        /// <summary>
        /// Read here only by Process_SS. When true, a solo-safe change also switches the member
        /// channels' solos.
        /// </summary>
        public bool SIPActive { get; set; }
        public enum VcaSoloStates : ushort
        {
            SoloOff = 0,
            SoloOn = 1,
            SoloOnStage1 = 2,
            WaitForPH_Up = 3
        }

        public enum VcaSoloEvents : ushort
        {
            Pressed = 0,
            PandH_Down = 1,
            PandH_Up = 2,
            Released = 3
        }

        /// <summary>
        /// Counts subscriber entries, input channels and buses alike. Returns 0 when the list is
        /// null.
        /// </summary>
        public int getVcaCount()
        {
            var vcaCount = 0;

            if (SubscriberList != null)
                vcaCount = SubscriberList.Count;

            return vcaCount;
        }

        /// <summary>
        /// Members of this VCA. Channel entries are built as (ushort.MaxValue, channel) and given
        /// IpChannel, and bus entries as (bus, ushort.MaxValue) and given OpChannel. Code that
        /// wants channels only tests ChannelNo against ushort.MaxValue or IpChannel against null.
        /// </summary>
        public LinkedList<VcaSubscriber> SubscriberList = new LinkedList<VcaSubscriber>();

        /// <summary>
        /// An ID without an entry here is still decoded by EntryPointMessage, but the only
        /// follow-up is NotifySubscriber on its state variable.
        /// </summary>
        public Dictionary<StateVariableIDs.VcaGroupIDs, CommandHandler> SvFunctionMap =
            new Dictionary<StateVariableIDs.VcaGroupIDs, CommandHandler>();

        /// <summary>
        /// Guards enumeration of SubscriberList. Monitor locks are re-entrant on one thread, which
        /// lets ProcessAssignments hold it while SubscribeChannelToVca takes it again.
        /// </summary>
        public readonly object syncLock = new object();


        /// <summary>
        /// Every addressable state variable of this VCA, by ID. getSV and EntryPointMessage look up
        /// here, and an ID missing from it yields null.
        /// </summary>
        public Dictionary<StateVariableIDs.VcaGroupIDs, StateVars> SvMap =
            new Dictionary<StateVariableIDs.VcaGroupIDs, StateVars>();

        /// <summary>
        ///     VCA State Variables
        /// </summary>
        readonly StateVarsSwitch AssignChannelInd = new StateVarsSwitch(0, false, false);

        /// <summary>
        /// Starts as the single byte 255. The list rebuilds write the same one-byte block when no
        /// channel is a member, and ProcessAssignments reads it as "clear all channels".
        /// </summary>
        readonly StateVarsBlock AssignmentsSv = new StateVarsBlock(new[] {Convert.ToByte(255)}, false, false);
        readonly StateVarsGain GainSV = new StateVarsGain(DspDriver.Min_DSP_dBs, false, false);
        readonly StateVarsString NameSv = new StateVarsString("VCA 01", false, false);
        /// <summary>
        /// LED colour code of this VCA. SetupVcaLedColours, ProcessSIP, Process_SS and
        /// UpdateSIPMutes rewrite it with a notify, while the reset methods set it to 0 without
        /// one.
        /// </summary>
        readonly StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch OnSwSV = new StateVarsSwitch(1, false, false);
        readonly StateVarsSwitch ResetInd = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch SetAllInd = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch VcaSoloPressAndHoldSv = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch VcaSoloPressAndHoldDummySv = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch VcaSoloPressAndHoldDummyStatusSv = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch VcaSoloPressedSv = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch VcaSoloReleasedSv = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch VcaSoloStatusColourSv = new StateVarsSwitch(96, false, false);
        readonly StateVarsSwitch VcaFlashOnOffSv = new StateVarsSwitch(0x77, false, false);

        /// <summary>
        /// Public and not registered in SvMap. UpdateSoloStatus stores the requested mode here and
        /// ProcessSIP reads it back to choose the LED colour.
        /// </summary>
        public readonly StateVarsSwitch VcaSoloModeSv = new StateVarsSwitch(2, false, false);
        /// <summary>
        /// Solo status as decoded from messages. Other VCAs read it directly, and a value of 1
        /// makes them send this VCA a pressed event before assignment changes.
        /// </summary>
        readonly StateVarsSwitch VcaSoloStatusSv = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// Indexed by the SSbutton argument of Process_SS, so that argument must be below
        /// BaseObject.MaxVcas.
        /// </summary>
        public byte[] SoloSafeDataArray = new byte[BaseObject.MaxVcas];
        /// <summary>
        /// Not registered in SvMap, so EntryPointMessage cannot decode into it. Here only
        /// Process_SS writes it, and UpdateSoloStatus, ProcessSIP and UpdateSIPMutes read it.
        /// </summary>
        readonly StateVarsSwitch SoloSafeSv = new StateVarsSwitch(0, false, false);


        readonly StateVarsBlock DisplayStatusBlockSv = new StateVarsBlock(new byte[4], false, false);
        readonly StateVarsSwitch DummyOffSwitchSv = new StateVarsSwitch(0, false, false);
        readonly StateVarsSwitch DummyOnSwitchSv = new StateVarsSwitch(1, false, false);


        /// <summary>
        /// The cast to AudioDevice runs before the try, so a manager of another type throws out of
        /// the constructor. Errors inside the try are only reported, and the maps stay as far as
        /// they got.
        /// </summary>
        public VcaObj(DeviceManager dm)
            : base(dm)
        {
            MyDeviceManager = dm;
            MyAudioDevice = (AudioDevice) MyDeviceManager;

            try
            {
                /////////////////
                /// VCA Setup ///
                /////////////////
                SvMap.Add(StateVariableIDs.VcaGroupIDs.Name, NameSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.Assignments, AssignmentsSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.Level, GainSV);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.Active, OnSwSV);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.LedStatus, OnOffColourStatusSV);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SoloLedOnData, VcaSoloStatusColourSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SoloStatus, VcaSoloStatusSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SoloPressed, VcaSoloPressedSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SoloReleased, VcaSoloReleasedSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SoloPressAndHold, VcaSoloPressAndHoldSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SoloPressAndHoldDummy, VcaSoloPressAndHoldDummySv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SoloPressAndHoldDummyStatus, VcaSoloPressAndHoldDummyStatusSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.AssignChannelInd, AssignChannelInd);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.ResetInd, ResetInd);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.SetAllInd, SetAllInd);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaFlashOnOff, VcaFlashOnOffSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.DisplayStatusBlock, DisplayStatusBlockSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.DummyOn, DummyOnSwitchSv);
                SvMap.Add(StateVariableIDs.VcaGroupIDs.DummyOff, DummyOffSwitchSv);

                // SvMap.Add throws on a duplicate key, so the IDs 20 + bus and 90 + bus must not
                // hit a named ID registered above. Such a throw jumps to the catch and skips the
                // handler mapping and parent setup.
                BusVcaGain = new StateVarsGain[MaxNumberOfVCAOutputs];
                BusVcaOn = new StateVarsSwitch[MaxNumberOfVCAOutputs];

                // For bus 3 this registers gain under ID 23 and on under ID 93. The bus handlers
                // subtract the same offsets to find the array slot.
                for (ushort busNo = 0; busNo < MaxNumberOfVCAOutputs; busNo++)

                {
                    BusVcaGain[busNo] = new StateVarsGain(DspDriver.Zero_dBs, false, false);
                    SvMap.Add((StateVariableIDs.VcaGroupIDs) (20 + busNo), BusVcaGain[busNo]);
                    SvFunctionMap[(StateVariableIDs.VcaGroupIDs) (20 + busNo)] = ProcessBusVcaGain;

                    BusVcaOn[busNo] = new StateVarsSwitch(Switch_ON, false, false);
                    SvMap.Add((StateVariableIDs.VcaGroupIDs) (90 + busNo), BusVcaOn[busNo]);
                    SvFunctionMap[(StateVariableIDs.VcaGroupIDs) (90 + busNo)] = ProcessBusVcaOn;
                }

                ///////////////////
                /// Map Methods ///
                ///////////////////
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.Level] = ProcessVcaGain;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.Active] = processOnStatus;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.SoloStatus] = VcaSoloStatusFunction;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.SoloPressed] = VcaSoloPressedFunction;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.SoloReleased] = VcaSoloReleasedFunction;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.SoloPressAndHold] = VcaSoloPressAndHoldFunction;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.SoloPressAndHoldDummyStatus] =
                    VcaSoloPressAndHoldDummyStatusFunction;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.AssignChannelInd] = ProcessSubscribeChannelToVca;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.ResetInd] = ProcessResetVcaFromAllChannels;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.SetAllInd] = ProcessSetAllVcaChannels;
                SvFunctionMap[StateVariableIDs.VcaGroupIDs.Assignments] = ProcessAssignments;

                // Holds the initial single-255 block until ProcessAssignments replaces it with
                // decoded data.
                AssignedChannels = AssignmentsSv.Data;

                ///////////////////////
                /// Set SV's parent ///
                ///////////////////////
                foreach (var svhanpair in SvMap)
                {
                    // Each state variable gets this VCA as its parent. This happens only if every
                    // earlier step succeeded.
                    svhanpair.Value.Parent = this;
                }
            }
            catch (Exception excep)
            {
                Globals.ReportMsgError(excep);
                dumpStack();
            }
        }

        /// <summary>
        /// Index into the device's VCA arrays and the number passed to channels on assign, deassign
        /// and every fan-out. It is not set in the constructor, so it is 0 until a caller assigns
        /// it.
        /// </summary>
        public ushort VcaNumber { get; set; }

        ////////////////////////////////
        /// Incoming message handler ///
        ////////////////////////////////
        public override ushort EntryPointMessage(Message message)
        {
            // Declared outside the try so that the catch can log which ID was being handled.
            var svid = 0;

            try
            {
                var msgType = message.MessageType;
                // Data messages and update requests follow identical steps: decode into the
                // addressed state variable, then dispatch.
                if (msgType == Message.eMsgType.DataMsg)
                {
                    var m1 = (DataMsg) message;
                    svid = message.SvParamID;
                    StateVars sv;
                    // An unknown ID leaves sv null. Anything DecodeMessage or the notify below
                    // then throws is caught and logged with this ID.
                    SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) svid, out sv);
                    // Set before dispatch because the handlers, and the channel calls they make,
                    // pass this flag on.
                    IsFromAutomation = message.AutomationFlag;
                    // A false result from DecodeMessage ends handling with no handler call and no
                    // notify.
                    if (!DecodeMessage(m1, sv))
                        return 0;

                    CommandHandler Action;
                    SvFunctionMap.TryGetValue((StateVariableIDs.VcaGroupIDs) svid, out Action);
                    // A mapped handler does its own notifying. The plain notify covers only IDs
                    // without a handler.
                    if (Action != null)
                        Action((ushort) svid);
                    else
                        sv.NotifySubscriber();
                }
                else if (msgType == Message.eMsgType.UpdateReqMsg)
                {
                    var m = (DataMsg) message;
                    svid = message.SvParamID;
                    StateVars sv;
                    SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) svid, out sv);
                    IsFromAutomation = message.AutomationFlag;
                    if (!DecodeMessage(m, sv))
                        return 0;
                    CommandHandler Action;
                    SvFunctionMap.TryGetValue((StateVariableIDs.VcaGroupIDs) svid, out Action);
                    if (Action != null)
                        Action((ushort) svid);
                    else
                        sv.NotifySubscriber();
                }
                else
                {
                    // Other message types go to the base object unchanged.
                    base.EntryPointMessage(message);
                }
            }
            catch (Exception EX)
            {
                Logger.Write(string.Format("Can't find {0} SV in this object", svid),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(EX.ToString(),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }

            // Every path returns 0, including the one after a logged exception.
            return 0;
        }

        /// <summary>
        /// Returns null for an ID not registered in SvMap.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars retSv;
            SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvNumber, out retSv);
            return retSv;
        }

        /// <summary>
        ///     Vca state variable handler
        /// </summary>
        public void processOnStatus(ushort SvID)
        {
            // The device array is written first, so it already holds the new on state while the
            // channels are being updated.
            MyAudioDevice.VcaGroupOnDataArray[VcaNumber] = OnSwSV.Data;

            lock (syncLock)
            {
                // Parallel.ForEach runs the body on several threads while this thread holds
                // syncLock. The channel calls must therefore cope with running concurrently and
                // must not wait on syncLock. Bus entries have no IpChannel and are passed over.
                Parallel.ForEach(
                        SubscriberList, (sub) =>
                        {
                            if (sub.IpChannel != null) sub.IpChannel.ProcessVcaOn(VcaNumber, OnSwSV.Data);
                        });
            }

            // Parallel.ForEach returns only when all bodies are done, so this notify follows the
            // update of every channel.
            OnSwSV.NotifySubscriber();
        }

        public void ProcessBusVcaOn(ushort SvID)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sv);
            // Undoes the 90 offset from the constructor: ID 95 gives bus 5, which indexes
            // BusVcaOn. sv is the same object as BusVcaOn[BusNumber].
            var BusNumber = (ushort) (SvID - 90);

            MyAudioDevice.SetBusVcaGroupOnDataArray(VcaNumber, BusNumber, BusVcaOn[BusNumber].Data);

            // Unlike the gain handlers, this handler sends its notify before the channels are
            // updated.
            BusVcaOn[BusNumber].NotifySubscriber();

            lock (syncLock)
            {
                Parallel.ForEach(
                        SubscriberList, (sub) =>
                        {
                            if (sub.IpChannel != null) sub.IpChannel.ProcessBusVcaOn(VcaNumber, BusNumber, ((StateVarsSwitch) sv).Data);
                        });
            }
        }

        public void ProcessVcaGain(ushort SvID)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sv);

            // GainSV is the object registered under Level, so it is the same as sv. The device
            // array receives the value before the channels do.
            MyAudioDevice.SetVcaGroupGainDataArray(VcaNumber, GainSV.Data);
            lock (syncLock)
            {
                Parallel.ForEach(
                        SubscriberList, (sub) =>
                        {
                            if (sub.IpChannel != null) sub.IpChannel.ProcessVcaGain(VcaNumber, ((StateVarsGain) sv).Data);
                        });
            }
            sv.NotifySubscriber();
        }

        public void ProcessBusVcaGain(ushort SvID)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sv);
            // ID 20 maps to bus 0 and ID 27 to bus 7, each indexing BusVcaGain.
            var BusNumber = (ushort) (SvID - 20);

            MyAudioDevice.SetBusVcaGroupGainDataArray(VcaNumber, BusNumber, BusVcaGain[BusNumber].Data);

            lock (syncLock)
            {
                Parallel.ForEach(
                        SubscriberList, (sub) =>
                        {
                            if (sub.IpChannel != null) sub.IpChannel.ProcessBusVcaGain(VcaNumber, BusNumber, ((StateVarsGain) sv).Data);
                        });
            }
            sv.NotifySubscriber();
        }

        public void ProcessResetVcaFromAllChannels(ushort SvID)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sv);
            // The value written to the reset indicator is not a channel. It becomes the VCA slot
            // that is cleared on channels left with no other VCA.
            var vcaindex = ((StateVarsSwitch) sv).Data;
            ResetVcaIndexFromAllChannels(vcaindex);
        }

        /// <summary>
        /// Removes every input-channel member and publishes the shorter list. Bus entries are never
        /// matched by a channel number, so they stay.
        /// </summary>
        public void ResetVcaIndexFromAllChannels(int vcaindex)
        {
            //Disable all vcas in solo
            for (var vcanum = 0; vcanum < MaxVcas; vcanum++)
            {
                // Names are looked up from index 1, so VcaControllerNames needs entries 1 to
                // MaxVcas, and each must resolve to a VcaObj. Any VCA whose solo status is 1, this
                // one included, gets a pressed event with data 0 before membership changes.
                var vg = (VcaObj)MyAudioDevice.findObject(VcaControllerNames[vcanum + 1]);
                var vca = vg.VcaNumber;
                if (vg.VcaSoloStatusSv.Data == 1)
                {
                    MyAudioDevice.AudioVcaProcessSoloPressed(vca, 0);
                }
            }

            // Every channel number below MaxInputChannels is tried, member or not. Each call also
            // refreshes the LED, so one LED update goes out per channel number.
            for (ushort i = 0; i < MaxInputChannels; i++)
                ResetVcaIndexFromChannelsSingleNotify(i, vcaindex);

            //do the assignment statevar

            var bytelist = new byte[SubscriberList.Count];
            // Only channel entries are written, each as the low 8 bits of its input channel's
            // ModuleID. For example, a module ID of 300 is stored as 44.
            var ind = 0;

            lock (syncLock)
            {
                foreach (var vca in SubscriberList)
                {
                    if (vca.ChannelNo != ushort.MaxValue)
                    {
                        var chanNum = vca.IpChannel.ModuleID;
                        bytelist[ind++] = (byte)chanNum;
                    }
                }
            }

            // With no channel left, the block becomes the single 255 marker rather than an empty
            // array.
            if (bytelist.Length == 0)
                bytelist = new[] { byte.MaxValue };
            AssignmentsSv.Data = bytelist;
            AssignmentsSv.NotifySubscriber();
        }

        /// <summary>
        /// Follows ResetVcaIndexFromAllChannels, except that every removed channel has all of its
        /// VCA slots cleared, not only one.
        /// </summary>
        public void ResetVcaFromAllChannels()
        {
            //Disable all vcas in solo
            for (var vcanum = 0; vcanum < MaxVcas; vcanum++)
            {
                var vg = (VcaObj)MyAudioDevice.findObject(VcaControllerNames[vcanum + 1]);
                var vca = vg.VcaNumber;
                if (vg.VcaSoloStatusSv.Data == 1)
                {
                    MyAudioDevice.AudioVcaProcessSoloPressed(vca, 0);
                }
            }

            for (ushort i = 0; i < MaxInputChannels; i++)
                ResetVcaFromChannelsSingleNotify(i);

            //do the assignment statevar

            var bytelist = new byte[SubscriberList.Count];
            var ind = 0;

            lock (syncLock)
            {
                foreach (var vca in SubscriberList)
                {
                    if (vca.ChannelNo != ushort.MaxValue)
                    {
                        var chanNum = vca.IpChannel.ModuleID;
                        bytelist[ind++] = (byte) chanNum;
                    }
                }
            }

            if (bytelist.Length == 0)
                bytelist = new[] {byte.MaxValue};
            AssignmentsSv.Data = bytelist;
            AssignmentsSv.NotifySubscriber();
        }

        /// <summary>
        /// Removes the entry for one channel and releases the channel from this VCA.
        /// </summary>
        public void ResetVcaIndexFromChannelsSingleNotify(ushort iChannelNo, int vcaind)
        {
            // Walks from the end so that a Remove does not shift the positions still to be
            // visited. ElementAt walks the linked list from the start on every step.
            for (var loop = SubscriberList.Count - 1; loop >= 0; loop--)
            {
                var chan = SubscriberList.ElementAt(loop);
                if (iChannelNo == chan.ChannelNo)
                {
                    SubscriberList.Remove(chan);

                    var ipChnl = MyAudioDevice.findIpChannelObj(chan.ChannelNo);
                    // A channel still on another VCA drops only this VCA number. Otherwise slot
                    // vcaind is cleared. For example, a channel on VCAs 2 and 5 that is removed
                    // from 2 has a count of 2, so DeAssignVcaTo(2) runs.
                    if (ipChnl.VCACountInThisChannel() > 1)
                        ipChnl.DeAssignVcaTo(VcaNumber, IsFromAutomation);
                    else
                        ipChnl.DeAssignVcaTo255((ushort) vcaind, IsFromAutomation);

                    if (SubscriberList.Count <= 0)
                        break;
                }
            }

            // SetupVcaLedColours notifies its colour first. The 0 written afterwards is not
            // notified and shows only in later reads of the value.
            SetupVcaLedColours();
            OnOffColourStatusSV.Data = 0;
        }

        public void ResetVcaFromChannelsSingleNotify(ushort iChannelNo)
        {
            for (var loop = SubscriberList.Count - 1; loop >= 0; loop--)
            {
                var chan = SubscriberList.ElementAt(loop);
                if (iChannelNo == chan.ChannelNo)
                {
                    SubscriberList.Remove(chan);

                    var ipChnl = MyAudioDevice.findIpChannelObj(chan.ChannelNo);

                    // Clears every VCA slot from 0 to MaxVcas - 1 on the channel, so the channel's
                    // side of its other VCA memberships is dropped as well.
                    for (var indx = 0; indx < MaxVcas; indx++)
                        ipChnl.DeAssignVcaTo255((ushort) indx, IsFromAutomation);

                    if (SubscriberList.Count <= 0)
                        break;
                }
            }

            SetupVcaLedColours();
            OnOffColourStatusSV.Data = 0;
        }

        /// <summary>
        /// Removes one channel, deassigning only this VCA number from it, then republishes the
        /// assignment block and the LED colour.
        /// </summary>
        public void ResetVcaFromChannels(ushort iChannelNo)
        {
            for (var loop = SubscriberList.Count - 1; loop >= 0; loop--)
            {
                var chan = SubscriberList.ElementAt(loop);
                if (iChannelNo == chan.ChannelNo)
                {
                    SubscriberList.Remove(chan);
                    var ipChnl = MyAudioDevice.findIpChannelObj(chan.ChannelNo);
                    ipChnl.DeAssignVcaTo(VcaNumber, IsFromAutomation);
                    if (SubscriberList.Count <= 0)
                        break;
                }
            }

            //do the assignment statevar

            var bytelist = new byte[SubscriberList.Count];
            var ind = 0;

            lock (syncLock)
            {
                foreach (var vca in SubscriberList)
                {
                    if (vca.ChannelNo != ushort.MaxValue)
                    {
                        var chanNum = vca.IpChannel.ModuleID;
                        bytelist[ind++] = (byte) chanNum;
                    }
                }
            }

            if (bytelist.Length == 0)
                bytelist = new[] {byte.MaxValue};
            AssignmentsSv.Data = bytelist;
            AssignmentsSv.NotifySubscriber();

            SetupVcaLedColours();
            OnOffColourStatusSV.Data = 0;
        }

        /////////////////////////////////////
        /// Manages Set all VCA's channels//
        ////////////////////////////////////
        public void ProcessSetAllVcaChannels(ushort SvID)
        {
            SetAllVcaChannels();
        }

        /// <summary>
        /// Makes every input channel a member, then builds and announces the full assignment block
        /// once.
        /// </summary>
        public void SetAllVcaChannels()
        {
            // SubscribeChannelToVcaSingleAll always leaves the channel subscribed, unlike the
            // toggling SubscribeChannelToVca.
            for (ushort i = 0; i < MaxInputChannels; i++)
                SubscribeChannelToVcaSingleAll(i);
            //Set up the assignments

            var bytelist = new byte[SubscriberList.Count];
            var ind = 0;

            lock (syncLock)
            {
                foreach (var vca in SubscriberList)
                {
                    if (vca.ChannelNo != ushort.MaxValue)
                    {
                        var chanNum = vca.IpChannel.ModuleID;
                        bytelist[ind++] = (byte)chanNum;
                    }
                }
            }
            if (bytelist.Length == 0)
                bytelist = new[] { byte.MaxValue };
            AssignmentsSv.Data = bytelist;
            AssignmentsSv.NotifySubscriber();
        }

        public void SubscribeChannelToVcaSingleAll(ushort iChannelNo)
        {
            var isexist = false;

            lock (syncLock)
            {
                foreach (var chan in SubscriberList)
                {
                    if (iChannelNo == chan.ChannelNo)
                    {
                        // The break right after Remove matters: continuing to enumerate a
                        // LinkedList after changing it throws InvalidOperationException.
                        SubscriberList.Remove(chan);
                        isexist = true;
                        break;
                    }
                }
            }
            
            // Add to subscriber list
            var newchan = new VcaSubscriber(ushort.MaxValue, iChannelNo);

            // Assign VCA to input chanel Object
            var channel = MyAudioDevice.findIpChannelObj(iChannelNo);
            newchan.IpChannel = channel;

            // An existing member is deassigned and then assigned again, so the channel ends up
            // with the current name, gain and on state either way, and its entry moves to the end
            // of the list.
            if (isexist)
            {
                channel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
                SubscriberList.AddLast(newchan);
                channel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
            }
            else
            {
                SubscriberList.AddLast(newchan);
                channel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
            }

            SetupVcaLedColours();
        }

        /// <summary>
        /// Toggles one channel like SubscribeChannelToVca, but does not cancel solos or rebuild the
        /// assignment block.
        /// </summary>
        public void SubscribeChannelToVcaSingleNotify(ushort iChannelNo)
        {
            var isexist = false;

            lock (syncLock)
            {
                foreach (var chan in SubscriberList)
                {
                    if (iChannelNo == chan.ChannelNo)
                    {
                        SubscriberList.Remove(chan);
                        isexist = true;
                        break;
                    }
                }
            }
            // Add to subscriber list
            var newchan = new VcaSubscriber(ushort.MaxValue, iChannelNo);

            // Assign VCA to input chanel Object
            var channel = MyAudioDevice.findIpChannelObj(iChannelNo);
            newchan.IpChannel = channel;

            // For an existing member, the entry removed above stays removed and newchan is
            // dropped. Only the channel side is told, through DeAssignVcaTo.
            if (isexist)
            {
                channel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
            }
            else
            {
                SubscriberList.AddLast(newchan);
                channel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
            }

            SetupVcaLedColours();
        }

        /// <summary>
        /// Adds without checking for an existing entry, so two calls for one bus give two entries,
        /// and UnSubscribeBusFromVca removes one per call. The output channel receives only the VCA
        /// number and name.
        /// </summary>
        public void SubscribeBusToVca(ushort iBusNo)
        {
            var newchan = new VcaSubscriber(iBusNo, ushort.MaxValue);

            // Assign VCA to Output chanel Object
            var channel = MyAudioDevice.findOpChannelObj(iBusNo);
            newchan.OpChannel = channel;

            SubscriberList.AddLast(newchan);

            channel.AssignVcaTo(VcaNumber, NameSv.Data);
        }


        public void ProcessSubscribeChannelToVca(ushort SvID)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sv);
            // The indicator's value is the channel number to toggle.
            var chanNumber = ((StateVarsSwitch) sv).Data;
            var isstereo = MyAudioDevice.TestChannelStereo(chanNumber);
            var islinked = MyAudioDevice.TestChannelLinked(chanNumber);

            // Stereo takes chanNumber and chanNumber + 1 with no parity check, so 6 gives 6 and 7.
            if (isstereo)
            {
                SubscribeChannelToVca(chanNumber);
                SubscribeChannelToVca((ushort) (chanNumber + 1));
            }
            else if (islinked)
            {
                SubscribeChannelToVca(chanNumber);

                // Linked channels pair by parity: 6 pairs with 7 and 7 pairs with 6. Each call
                // toggles, so if only one of the pair was a member, the two end with their states
                // swapped.
                if (chanNumber%2 == 0)
                    SubscribeChannelToVca((ushort) (chanNumber + 1));
                else
                    SubscribeChannelToVca((ushort) (chanNumber - 1));
            }
            else
            {
                SubscribeChannelToVca(chanNumber);
            }
        }

        /// <summary>
        /// Toggles one channel's membership. A member is removed and deassigned, and a non-member
        /// is added and assigned with this VCA's name, gain and on state. The assignment block is
        /// then rebuilt from the list.
        /// </summary>
        public void SubscribeChannelToVca(ushort iChannelNo)
        {
            var isexist = false;

            lock (syncLock)
            {
                foreach (var chan in SubscriberList)
                {
                    if (iChannelNo == chan.ChannelNo)
                    {
                        SubscriberList.Remove(chan);
                        isexist = true;
                        break;
                    }
                }
            }

            // For a manual change, every VCA with solo status 1 gets a pressed event with data 0
            // before the channel is added or removed.
            if (!IsFromAutomation)
            {
                //Disable all vcas in solo
                for (var vcanum = 0; vcanum < MaxVcas; vcanum++)
                {
                    var vg = (VcaObj)MyAudioDevice.findObject(VcaControllerNames[vcanum + 1]);
                    var vca = vg.VcaNumber;
                    if (vg.VcaSoloStatusSv.Data == 1)
                    {
                        MyAudioDevice.AudioVcaProcessSoloPressed(vca, 0);
                    }
                } 
            }

            // Add to subscriber list
            var newchan = new VcaSubscriber(ushort.MaxValue, iChannelNo);

            // Assign VCA to input chanel Object
            var channel = MyAudioDevice.findIpChannelObj(iChannelNo);
            newchan.IpChannel = channel;

            if (isexist)
            {
                // If another VCA still holds the channel, only this VCA number is removed.
                // Otherwise DeAssignVcaTo255 clears the slot given by VcaNumber.
                if (channel.VCACountInThisChannel() > 1)
                    channel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
                else
                    channel.DeAssignVcaTo255(VcaNumber, IsFromAutomation);
            }
            else
            {
                SubscriberList.AddLast(newchan);
                channel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
            }

            //do the assignment statevar

            var bytelist = new byte[SubscriberList.Count];
            var ind = 0;

            lock (syncLock)
            {
                foreach (var vca in SubscriberList)
                {
                    if (vca.ChannelNo != ushort.MaxValue)
                    {
                        var chanNum = vca.IpChannel.ModuleID;
                        bytelist[ind++] = (byte)chanNum;
                    }
                }
            }
            if (bytelist.Length == 0)
                bytelist = new[] { byte.MaxValue };

            // The block always takes the new list. Under automation, though, no notify goes out
            // and the LED colour is left as it was.
            AssignmentsSv.Data = bytelist;
            if (!IsFromAutomation)
            {
                AssignmentsSv.NotifySubscriber();
                SetupVcaLedColours();
            }
        }

        /// <summary>
        /// Returns true after removing the first entry for the bus, or false if there is none. The
        /// output channel itself is not told.
        /// </summary>
        public bool UnSubscribeBusFromVca(ushort iBusNo)
        {
            lock (syncLock)
            {
                foreach (var chan in SubscriberList)
                {
                    if (iBusNo == chan.BusNo)
                    {
                        SubscriberList.Remove(chan);
                        // Returning right after Remove ends the enumeration, so the changed list
                        // is never enumerated further.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     Setup Vca Led colours
        /// </summary>
        void SetupVcaLedColours()
        {
            // With no members, the LED goes off, an active solo (status 1) gets a pressed event
            // with data 0, and the on switch returns to Switch_ON with a notify. With any member,
            // channel or bus, colour 81 is sent.
            if (SubscriberList != null)
                if (SubscriberList.Count == 0)
                {
                    OnOffColourStatusSV.Data = (byte) VcaChannelColours.Off;
                    OnOffColourStatusSV.NotifySubscriber();
                    if (VcaSoloStatusSv.Data == 1)
                        MyAudioDevice.AudioVcaProcessSoloPressed(VcaNumber, 0);
                    OnSwSV.Data = Switch_ON;
                    OnSwSV.NotifySubscriber();
                }
                else
                {
                    OnOffColourStatusSV.Data = 81;
                    OnOffColourStatusSV.NotifySubscriber();
                }
        }

        #region Processing SIP/SS and Solo

        /// <summary>
        /// Applies a solo state to every member input channel. SoloState 1 turns on channels whose
        /// ChanPtcSolo switch is 0, and any other value turns off those at 1. InputSoloCount moves
        /// by one only on an actual change, so repeating a call leaves the count unchanged.
        /// </summary>
        public void UpdateSoloStatus(short SoloState, BaseObject.SoloModes Solo_Mode)
        {
            // Stored before the loop, so the mode kept here is the requested one even when solo
            // safe downgrades the channels. The SIP switch-off path below can still rewrite it.
            VcaSoloModeSv.Data = (byte)Solo_Mode;

            lock (syncLock)
            {
                foreach (var chan in SubscriberList)
                {
                    var busno = chan.BusNo;
                    if (chan.ChannelNo != ushort.MaxValue)
                    {
                        var chanNum = chan.ChannelNo;
                        var ipChnl = MyAudioDevice.findIpChannelObj(chanNum);
                        // Solo_Mode is the parameter itself. Once solo safe downgrades
                        // VCA_SIP_SOLO to VCA_SOLO, the downgrade holds for every later member in
                        // this call.
                        if (Solo_Mode == BaseObject.SoloModes.VCA_SIP_SOLO)
                            if (SoloSafeSv.Data == 1)
                                Solo_Mode = BaseObject.SoloModes.VCA_SOLO;
                        if (Solo_Mode == BaseObject.SoloModes.VCA_SOLO)
                        {
                            if (SoloState == 1)
                            {
                                var soloSsv = (StateVarsSwitch) ipChnl.getSV(BaseObject.ChanPtcSolo);
                                if (soloSsv.Data == 0)
                                {
                                    soloSsv.Data = 1;
                                    ipChnl.UpdateSoloStatus(1, BaseObject.SoloModes.VCA_SOLO);
                                    soloSsv.NotifySubscriber();
                                    MyAudioDevice.InputSoloCount = MyAudioDevice.InputSoloCount + 1;
                                }
                            }
                            else
                            {
                                var soloSsv = (StateVarsSwitch) ipChnl.getSV(BaseObject.ChanPtcSolo);
                                if (soloSsv.Data == 1)
                                {
                                    soloSsv.Data = 0;
                                    ipChnl.UpdateSoloStatus(0, BaseObject.SoloModes.VCA_SOLO);
                                    soloSsv.NotifySubscriber();
                                    MyAudioDevice.InputSoloCount = MyAudioDevice.InputSoloCount - 1;
                                }
                            }
                        }
                        else if (Solo_Mode == BaseObject.SoloModes.DIRECT_SOLO)
                        {
                            if (SoloState == 1)
                            {
                                var soloSsv = (StateVarsSwitch) ipChnl.getSV(BaseObject.ChanPtcSolo);
                                if (soloSsv.Data == 0)
                                {
                                    soloSsv.Data = 1;
                                    ipChnl.UpdateSoloStatus(1, BaseObject.SoloModes.DIRECT_SOLO);
                                    soloSsv.NotifySubscriber();
                                    MyAudioDevice.InputSoloCount = MyAudioDevice.InputSoloCount + 1;
                                }
                            }
                            else
                            {
                                var soloSsv = (StateVarsSwitch) ipChnl.getSV(BaseObject.ChanPtcSolo);
                                if (soloSsv.Data == 1)
                                {
                                    soloSsv.Data = 0;
                                    ipChnl.UpdateSoloStatus(0, BaseObject.SoloModes.DIRECT_SOLO);
                                    soloSsv.NotifySubscriber();
                                    MyAudioDevice.InputSoloCount = MyAudioDevice.InputSoloCount - 1;
                                }
                            }
                        }
                        else if (Solo_Mode == BaseObject.SoloModes.VCA_SIP_SOLO)
                        {
                            if (SoloState == 1)
                            {
                                var soloSsv = (StateVarsSwitch) ipChnl.getSV(BaseObject.ChanPtcSolo);
                                if (soloSsv.Data == 0)
                                {
                                    soloSsv.Data = 1;
                                    ipChnl.UpdateSoloStatus(1, BaseObject.SoloModes.VCA_SIP_SOLO);
                                    soloSsv.NotifySubscriber();
                                    // Under SIP, each channel switched on also calls
                                    // ProcessSIP(1), which recomputes this VCA's LED colour.
                                    ProcessSIP(1);
                                    MyAudioDevice.InputSoloCount = MyAudioDevice.InputSoloCount + 1;
                                }
                            }
                            else
                            {
                                var soloSsv = (StateVarsSwitch) ipChnl.getSV(BaseObject.ChanPtcSolo);
                                if (soloSsv.Data == 1)
                                {
                                    soloSsv.Data = 0;
                                    // The stored mode becomes VCA_SOLO before ProcessSIP(0), so
                                    // ProcessSIP takes its non-SIP path and sends colour 17.
                                    VcaSoloModeSv.Data = (byte)BaseObject.SoloModes.VCA_SOLO;
                                    ipChnl.UpdateSoloStatus(0, BaseObject.SoloModes.VCA_SIP_SOLO);
                                    soloSsv.NotifySubscriber();
                                    ProcessSIP(0);
                                    MyAudioDevice.InputSoloCount = MyAudioDevice.InputSoloCount - 1;
                                }
                            }
                        }
                    }
                }                
            }
        }
        /// <summary>
        /// Resets the dummy status to 0 without a notify.
        /// </summary>
        void VcaSoloPressAndHoldDummyStatusFunction(ushort SvID)
        {
            VcaSoloPressAndHoldDummyStatusSv.Data = 0;
        }

        /// <summary>
        /// The pressed, released and press-and-hold events reach the device only when the VCA has
        /// members. An empty VCA ignores its solo buttons.
        /// </summary>
        void VcaSoloPressAndHoldFunction(ushort SvID)
        {
            if (SubscriberList.Count != 0)
                MyAudioDevice.AudioVcaProcessSoloPressAndHold(VcaNumber, VcaSoloPressAndHoldSv.Data);
        }

        void VcaSoloPressedFunction(ushort SvID)
        {
            if (SubscriberList.Count != 0)
                MyAudioDevice.AudioVcaProcessSoloPressed(VcaNumber, VcaSoloPressedSv.Data);
        }

        void VcaSoloReleasedFunction(ushort SvID)
        {
            if (SubscriberList.Count != 0)
                MyAudioDevice.AudioVcaProcessSoloReleased(VcaNumber, VcaSoloReleasedSv.Data);
        }

        /// <summary>
        /// Solo status values are stored by EntryPointMessage. Because this ID has a handler, they
        /// are not notified either.
        /// </summary>
        void VcaSoloStatusFunction(ushort SvID)
        {
        }

        /// <summary>
        /// Sets solo safe for this VCA and copies it to every member input channel, both in the
        /// channel's own array slot and in its SoloSafeSv.
        /// </summary>
        public void Process_SS(ushort SSbutton, ushort Data)
        {
            SoloSafeSv.Data = (byte)Data;
            SoloSafeDataArray[SSbutton] = (byte)Data;
            lock (syncLock)
            {
                foreach (var chan in SubscriberList)
                {
                    if (chan.ChannelNo != ushort.MaxValue)
                    {
                        var chanNum = chan.ChannelNo;
                        var ipChannel = MyAudioDevice.findIpChannelObj(chanNum);
                        ipChannel.SoloSafeDataArray[chanNum] = (byte)Data;
                        ipChannel.SoloSafeSv.Data = (byte)Data;
                    }
                }
            }
            // Only with SIP active does solo safe reach channel solos. Data 1 solos every member
            // channel in VCA_SOLO mode and sends colour 32. Any other value releases them through
            // the SIP path, whose per-channel ProcessSIP sets the LED.
            if (SIPActive)
            {
                if (Data == 1)
                {
                    UpdateSoloStatus((byte)Data, BaseObject.SoloModes.VCA_SOLO);
                    OnOffColourStatusSV.Data = 32;
                    OnOffColourStatusSV.NotifySubscriber();
                }
                else
                {
                    UpdateSoloStatus((byte)Data, BaseObject.SoloModes.VCA_SIP_SOLO);
                }
            }
        }
        /// <summary>
        /// Picks the LED colour only when the VCA has members. Solo safe on gives 81. Otherwise SIP
        /// mode gives 34 for data 1 and 17 for anything else, and any other mode gives 17.
        /// </summary>
        public void ProcessSIP(ushort data)
        {
            if (SubscriberList.Count != 0)
            {

                if (SoloSafeSv.Data == 0)
                {
                    if (VcaSoloModeSv.Data == (byte)BaseObject.SoloModes.VCA_SIP_SOLO)
                    {
                        if (data == 1)
                        {
                            OnOffColourStatusSV.Data = 34;
                        }
                        else
                        {
                            OnOffColourStatusSV.Data = 17;
                        }
                        OnOffColourStatusSV.NotifySubscriber();
                    }
                    else
                    {
                        OnOffColourStatusSV.Data = 17;
                        OnOffColourStatusSV.NotifySubscriber();
                    }
                }
                else
                {
                    OnOffColourStatusSV.Data = 81;
                    OnOffColourStatusSV.NotifySubscriber();
                }
            }

        }
        
        /// <summary>
        /// For a VCA with members, sends colour 81 and, if solo safe is on, releases its channel
        /// solos in VCA_SOLO mode.
        /// </summary>
        public void UpdateSIPMutes()
        {
            if (SubscriberList.Count != 0)
            {
                OnOffColourStatusSV.Data = 81;
                OnOffColourStatusSV.NotifySubscriber();
                if (SoloSafeSv.Data == 1)
                {
                    UpdateSoloStatus(0, BaseObject.SoloModes.VCA_SOLO);
                }
            }
        }
        #endregion

        /// <summary>
        /// Sends a pressed event with data 0 to each VCA whose solo status is 1, then announces the
        /// assignment block as it stands and refreshes the LED. ProcessAssignments calls it after
        /// changing membership.
        /// </summary>
        void ProcessVcaSoloAndAssignments()
        {
            //Disable all vcas in solo
            for (var vcanum = 0; vcanum < MaxVcas; vcanum++)
            {
                var vg = (VcaObj)MyAudioDevice.findObject(VcaControllerNames[vcanum + 1]);
                var vca = vg.VcaNumber;
                if (vg.VcaSoloStatusSv.Data == 1)
                {
                    MyAudioDevice.AudioVcaProcessSoloPressed(vca, 0);
                }
            }
            //update assignments
            AssignmentsSv.NotifySubscriber();
            SetupVcaLedColours();
        }
        /// <summary>
        ///     Assignment statevariable
        /// </summary>
        public virtual void ProcessAssignments(ushort SvId)
        {
            // Brings membership in line with a decoded assignment block by toggling channels
            // through SubscribeChannelToVca. Block entries that are not below MaxInputChannels are
            // never subscribed.
            StateVars varState;
            SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvId, out varState);

            AssignedChannels = ((StateVarsBlock) varState).Data;

            //future assignment list
            if (SubscriberList.Count == 0)
            {
                // With no members, every listed channel is toggled on, so [3, 9] subscribes 3 and
                // then 9. A repeated entry toggles twice: [3, 3] leaves channel 3 out.
                lock (syncLock)
                {
                    foreach (var future in AssignedChannels)
                    {
                        if (future < MaxInputChannels)
                            SubscribeChannelToVca(future);
                    }

                    ProcessVcaSoloAndAssignments();
                }                
            }
            else
            {
                // The single 0xff marker toggles each current input channel, which removes them
                // all; bus members stay. Matching below then works on what is left.
                if(AssignedChannels.Length == 1 && AssignedChannels[0] == 0xff)
                {
                    // Channel numbers are copied first because each SubscribeChannelToVca call
                    // changes SubscriberList.
                    ushort[] tempAssignments = new ushort[SubscriberList.Count];
                    ushort index = 0;

                    lock (syncLock)
                    {
                        foreach (var channel in SubscriberList)
                        {
                            tempAssignments[index++] = channel.ChannelNo;
                        }
                    }
                    for(index = 0; index < tempAssignments.Length; index++)
                    {
                        if (tempAssignments[index] < MaxInputChannels)
                            SubscribeChannelToVca(tempAssignments[index]);
                    }
                }
                // Snapshot of the members after any clear-all. matchedChannels marks which of them
                // the incoming block still lists.
                ushort index2 = 0;
                var subscribedChannels = new ushort[SubscriberList.Count];
                var matchedChannels = new bool[SubscriberList.Count];

                lock (syncLock)
                {
                    foreach (var channel in SubscriberList)
                    {
                        subscribedChannels[index2] = channel.ChannelNo;
                        matchedChannels[index2++] = false;
                    }
                }
                #region Match assignments to channels
                ushort i = 0;

                // Example: members 2 and 5, block [5, 7]. 5 matches member 5; 7 has no match and
                // is toggled on; member 2 stays unmatched and is toggled off, leaving 5 and 7. The
                // else branch handles a block shorter than the member list with the same steps.
                if (AssignedChannels.Length >= subscribedChannels.Length)
                {
                    do
                    {
                        bool hit = false;
                        for (ushort j = 0; j < subscribedChannels.Length; j++)
                        {
                            // A repeated block entry matches the same member again, so here,
                            // unlike the empty-list path, it is not toggled twice.
                            if (AssignedChannels[i] == subscribedChannels[j])
                            {
                                hit = true;
                                matchedChannels[j] = true;
                                break;
                            }
                        }
                        if (!hit)
                        {
                            if (AssignedChannels[i] < MaxInputChannels)
                                SubscribeChannelToVca(AssignedChannels[i]);
                        }
                        i++;
                    } while (i < AssignedChannels.Length);

                    // Members the block no longer lists are toggled off, which removes and
                    // deassigns them.
                    for (ushort j = 0; j < matchedChannels.Length; j++)
                    {
                        if (matchedChannels[j] == false)
                        {
                            if (subscribedChannels[j] < MaxInputChannels)
                                SubscribeChannelToVca(subscribedChannels[j]);
                        }
                    }
                }
                else
                {
                    do
                    {
                        bool hit = false;
                        for (ushort j = 0; j < subscribedChannels.Length; j++)
                        {
                            if (AssignedChannels[i] == subscribedChannels[j])
                            {
                                hit = true;
                                matchedChannels[j] = true;
                                break;
                            }
                        }
                        if (!hit)
                        {
                            if (AssignedChannels[i] < MaxInputChannels)
                                SubscribeChannelToVca(AssignedChannels[i]);
                        }
                        i++;
                    } while (i < AssignedChannels.Length);

                    for (ushort j = 0; j < matchedChannels.Length; j++)
                    {
                        if (matchedChannels[j] == false)
                        {
                            if (subscribedChannels[j] < MaxInputChannels)
                                SubscribeChannelToVca(subscribedChannels[j]);
                        }
                    }
                }
                #endregion

                ProcessVcaSoloAndAssignments();
            }
        }

        /// <summary>
        /// Resets only state variables marked DefaultsResetable. Each one has its default copied in
        /// and is then passed with its ID to ProcessRestoreDefaultValues.
        /// </summary>
        public override void restoreDefaultValues()
        {
            // Reset current variables SVs
            foreach (var pair in SvMap)
            {
                var sv = pair.Value;
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)pair.Key, sv);
                }
            }
        }
    }
}
