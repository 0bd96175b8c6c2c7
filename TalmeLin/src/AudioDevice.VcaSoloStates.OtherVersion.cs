/*
 * Runs the solo logic for VCA, output and input channels on the console. The solo handlers are
 * called by the VCA, output and input solo state machines. Each handler finds a channel object in
 * ObjectNameMap, sets or clears its solo switch state variable, updates the matching solo counter
 * and then advances its machine. testSoloCounters turns the three counters into monitor solo and
 * mute status, monitor-bus switching, SIP processing and dim. When every count is zero it restores
 * saved mutes and, in priority mode, saved output solos. The rest holds mute and solo snapshots,
 * bounds-checked VCA gain arrays, console mode properties and the array setup that follows the
 * console size.
 */
using System;
using Galritra.Objects;
using Galritra.DataLinkLayer.Tftp;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using DALRIVIKLibTfpt;
using System.Windows;
using Galritra.Config;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// Only logs the requested state and advances the output solo machine; the channel and
        /// switch arguments are not used.
        /// </summary>
        private void OutputSoloNoFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("NoFunction {0}", nextState));
            OutputSoloStateMachine.MoveToNextState();
        }
        //================================================
        private void OutputSoloreleasedPressAndHoldSoloFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // A release that ends a join-the-dots press keeps every solo it set. Only a plain
            // press-and-hold release clears the solo on this output channel.
            if (!OutputJoinToDotsMode)
            {
                // ChannelNo is cast to ushort to look up the output or mix channel name, and state
                // variable 415 is used as that channel's solo switch.
                var channel = ObjectNameMap[getSystemOutputChannelNames((ushort)ChannelNo)];
                var solo = (StateVarsSwitch)((OutputChannel)channel).getSV(415);
                var ch = (OutputChannel)channel;
                solo.Data = 0;
                solo.NotifySubscriber();
                // Marks the last solo action as an output one. testSoloCounters reads this flag to
                // decide whether ReplaceOutputSolos may run when all input and VCA solos have
                // cleared.
                LastPressedOutput = true;
                ch.UpdateSoloStatus(0, SoloModes.GALRITRA, true);

                // Keeps the counter from dropping below zero when a release arrives with no
                // counted output solo.
                if (OutputSoloCount != 0)
                {
                    OutputSoloCount--;
                }
                testSoloCounters();
            }

            // Cleared on both paths, so the next press-and-hold release clears its channel
            // normally.
            OutputJoinToDotsMode = false;
            OutputSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("releasedPressAndHoldSoloFunction Solo Count {0}", OutputSoloCount));
        }


        //================================================
        private void VcaSoloAddPressAndHoldSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // Logs and advances without touching any switch. The solo itself is toggled by
            // VcaSoloAddSoloFunction.
            Logger.Write(string.Format("AddPressAndHoldSoloFunction Solo Count {0}", VcaSoloCount));
            VcaSoloStateMachine.MoveToNextState();
            LastPressedOutput = false;
        }

        //================================================
        private void VcaSoloAddSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {

            // VCA names are indexed one above the channel number, so ChannelNo 0 reads
            // VcaControllerNames[1]. State variable 4 is the VCA's solo switch.
            var channel = ObjectNameMap[VcaControllerNames[ChannelNo + 1]];
            var solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);
            var ch = (VcaObj)channel;


            // Acts as a toggle. A switch at 0 adds a solo; any other value removes it.
            if (solo.Data == 0)
            {
                VcaSoloCount++;
                // With AutoCancel on, adding a second solo cancels the VCA stored in
                // VcaFirstPressedID. For example, if VCA 2 is soloed with count 1 and VCA 5 is
                // pressed, the count goes to 2, VCA 2 is cleared and the count returns to 1. VCA 5
                // is then set and becomes the stored ID.
                if (AutoCancel && VcaSoloCount > 1)
                {
                    channel = ObjectNameMap[VcaControllerNames[VcaFirstPressedID + 1]];
                    solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);
                    ch = (VcaObj)channel;
                    solo.Data = 0;
                    ch.UpdateSoloStatus(0, (SoloModes)VcaSoloMode.Data);
                    VcaSoloCount--;
                    solo.NotifySubscriber();
                    // The three locals were pointed at the cancelled VCA, so they are reloaded for
                    // the pressed channel before its switch is set.
                    channel = ObjectNameMap[VcaControllerNames[ChannelNo + 1]];
                    solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);
                    ch = (VcaObj)channel;
                }
                solo.Data = 1;
                // The stored ID is the raw ChannelNo; VcaControllerNames is indexed with
                // ID + 1.
                VcaFirstPressedID = ChannelNo;
                // Modes 0, 2 and any unknown value map to GALRITRA; 1 maps to Yamaha and 3 to
                // Harrison.
                switch (VcaSoloMode.Data)
                {
                    case 0: ch.UpdateSoloStatus(1, SoloModes.GALRITRA); break;
                    case 2: ch.UpdateSoloStatus(1, SoloModes.GALRITRA); break;
                    case 1: ch.UpdateSoloStatus(1, SoloModes.Yamaha); break;
                    case 3: ch.UpdateSoloStatus(1, SoloModes.Harrison); break;
                    default: ch.UpdateSoloStatus(1, SoloModes.GALRITRA); break;
                }



                // Only the add path advances here; the remove path chooses its own way forward
                // below.
                VcaSoloStateMachine.MoveToNextState();
            }
            else
            {
                // Removal path: the switch is cleared, and this time the mode value is cast
                // straight to SoloModes for the status update.
                solo.Data = 0;
                ch.UpdateSoloStatus(0, (SoloModes)VcaSoloMode.Data);
                VcaSoloCount--;
                // When the last VCA solo goes, the handler registered for SoloCleared_Event is
                // looked up and called with that event's next state, in place of a MoveToNextState
                // call on this path.
                if (VcaSoloCount == 0)
                {
                    VcaSoloStateMachine.getFunctionForEvent(VcaSoloEvents.SoloCleared_Event)(VcaSoloStateMachine.getNextState(VcaSoloEvents.SoloCleared_Event), ChannelNo, SwitchState); //VcaSoloClearAllSolo
                }
                else
                    if (VcaSoloCount == 1)
                {
                    // With one solo left, the released channel is notified now, because solo may
                    // be reassigned by the loop below.
                    solo.NotifySubscriber();
                    // In mode 0 every VCA whose switch is still 1 is restated with
                    // SoloModes.Yamaha. For example, with VCAs 1 and 3 soloed, releasing 3 leaves
                    // count 1 and VCA 1 gets UpdateSoloStatus(1, Yamaha).
                    if (VcaSoloMode.Data == 0)
                    {
                        for (int i = 0; i < MaxVcas; i++)
                        {
                            channel = ObjectNameMap[VcaControllerNames[i + 1]];
                            ch = (VcaObj)channel;
                            solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);
                            if (solo.Data == 1)
                            {
                                ch.UpdateSoloStatus(1, SoloModes.Yamaha);
                            }
                        }
                    }
                    VcaSoloStateMachine.MoveToNextState();
                }
                else
                {
                    VcaSoloStateMachine.MoveToNextState();
                }
            }
            // Common tail for all paths. After the mode 0 loop, solo refers to the last VCA
            // visited, so that switch is the one notified here.
            LastPressedOutput = false;
            solo.NotifySubscriber();
            testSoloCounters();
            Logger.Write(string.Format("AddSoloFunction Solo Count {0}", VcaSoloCount));
        }

        //================================================
        private void VcaSoloClearAllSolo(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // Clears every soloed VCA to GALRITRA status and resets the shared VCA solo state.
            // Both join-the-dots IDs are anchored at the channel that triggered the clear.
            Logger.Write(string.Format("ClearAllSolo Solo Count {0}", VcaSoloCount));

            for (int i = 0; i < MaxVcas; i++)
            {
                var channel = ObjectNameMap[VcaControllerNames[i + 1]];
                var ch = (VcaObj)channel;
                var solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);
                if (solo.Data == 1)
                {
                    solo.Data = 0;
                    ch.UpdateSoloStatus(0, SoloModes.GALRITRA);
                    solo.NotifySubscriber();
                }
            }

            VcaSoloCount = 0;
            VcaFirstPressedID = ChannelNo;
            VcaSecondPressedID = ChannelNo;
            // Resetting this flag makes the next press-and-hold release clear its channel again.
            VcaJoinToDotsMode = false;
            testSoloCounters();
            VcaSoloStateMachine.MoveToNextState();
        }


        //================================================
        private void VcaSoloClearLatchAllSolo(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // Clears every VCA except the one whose ModuleID equals ChannelNo. That VCA's switch
            // is left as it is, and the count is set to 1 whatever its state.
            VcaFirstPressedID = ChannelNo;
            Logger.Write(string.Format("ClearLatchAllSolo Solo Count {0}", VcaSoloCount));
            for (int i = 0; i < MaxVcas; i++)
            {
                var channel = ObjectNameMap[VcaControllerNames[i + 1]];
                var ch = (VcaObj)channel;
                if (ch.ModuleID != ChannelNo)
                {
                    var solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);

                    solo.Data = 0;
                    ch.UpdateSoloStatus(0, SoloModes.GALRITRA);
                    solo.NotifySubscriber();
                }

            }
            VcaSoloCount = 1;
            VcaJoinToDotsMode = false;
            LastPressedOutput = false;
            testSoloCounters();
            VcaSoloStateMachine.MoveToNextState();
        }

        //================================================
        private void VcaSoloJoinTheDotsSolo(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            Logger.Write(string.Format("JoinTheDotsSolo Solo Count {0}", VcaSoloCount));

            // The new channel becomes the second end of the range. The two IDs are swapped if
            // needed so the loop below can run upward.
            VcaSecondPressedID = ChannelNo;
            if (VcaSecondPressedID < VcaFirstPressedID)
            {
                uint temp = VcaSecondPressedID;
                VcaSecondPressedID = VcaFirstPressedID;
                VcaFirstPressedID = temp;
            }
            Logger.Write(string.Format(">>>>>>>>>>>>>>>>>>>>>>Join the dots between {0}<--> {1} <<<<<<<<<<<<<<<<<<<<<<<", VcaFirstPressedID, VcaSecondPressedID));
            // Every VCA in the inclusive range is soloed and counted, including the two ends.
            for (uint i = VcaFirstPressedID; i <= VcaSecondPressedID; i++)
            {
                var channel = ObjectNameMap[VcaControllerNames[i + 1]];
                var ch = (VcaObj)channel;
                var solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);
                solo.Data = 1;
                // Here only 1 (Yamaha) and 3 (Harrison) get their own mode; every other value, 2
                // included, maps to GALRITRA.
                switch (VcaSoloMode.Data)
                {
                    case 1: ch.UpdateSoloStatus(1, SoloModes.Yamaha); break;
                    case 3: ch.UpdateSoloStatus(1, SoloModes.Harrison); break;
                    default: ch.UpdateSoloStatus(1, SoloModes.GALRITRA); break;
                }

                solo.NotifySubscriber();
                VcaSoloCount++;
            }
            // The net change is the range length minus two. A range of 2..5 adds 4 and removes 2,
            // for a net of +2, leaving the two end VCAs uncounted by this call. If both IDs are
            // equal, the loop runs once and the count drops by one net.
            VcaSoloCount -= 2;
            // Set so that the release of the held button (VcaSoloreleasedPressAndHoldSoloFunction)
            // keeps the range soloed instead of clearing the pressed channel.
            VcaJoinToDotsMode = true;
            testSoloCounters();
            VcaSoloStateMachine.MoveToNextState();
        }

        //================================================
        private void VcaSoloNoFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // Only logs the requested state and advances the VCA solo machine.
            Logger.Write(string.Format("NoFunction {0}", nextState));
            VcaSoloStateMachine.MoveToNextState();
        }

        //================================================
        private void VcaSoloreleasedPressAndHoldSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // VCA counterpart of the output release handler. A release that follows a
            // join-the-dots selection leaves every solo in place.
            if (!VcaJoinToDotsMode)
            {
                var channel = ObjectNameMap[VcaControllerNames[ChannelNo + 1]];
                var solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);
                var ch = (VcaObj)channel;
                solo.Data = 0;
                solo.NotifySubscriber();
                LastPressedOutput = false;
                ch.UpdateSoloStatus(0, SoloModes.GALRITRA);

                if (VcaSoloCount != 0)
                {
                    VcaSoloCount--;
                }
                testSoloCounters();
            }

            VcaJoinToDotsMode = false;
            VcaSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("releasedPressAndHoldSoloFunction Solo Count {0}", VcaSoloCount));
        }



        //================================================
        private void RemoveSoloFunction(InputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            // Input channels are indexed by ChannelNo directly, with no +1 offset. State variable
            // 580 is the input solo switch.
            var channel = ObjectNameMap[SystemInputChannelNames[ChannelNo]];
            var solo = (StateVarsSwitch)((InputChannel)channel).getSV(580);
            var ch = (InputChannel)channel;
            solo.Data = 0;
            ch.UpdateSoloStatus(0, SoloModes.GALRITRA);
            solo.NotifySubscriber();
            if (InputSoloCount != 0)
            {
                InputSoloCount--;
            }

            InputSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("RemoveSoloFunction Solo Count {0}", InputSoloCount));
            testSoloCounters();
        }

        //================================================
        private void RemoveSoloFunction(OutputSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            var channel = ObjectNameMap[getSystemOutputChannelNames((ushort)ChannelNo)];
            var solo = (StateVarsSwitch)((OutputChannel)channel).getSV(415);
            // Writes OutputOffSoloColour into the switch instead of 0, and does not call
            // testSoloCounters afterwards.
            solo.Data = OutputOffSoloColour;
            solo.NotifySubscriber();
            OutputSoloCount--;

            OutputSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("RemoveSoloFunction Solo Count {0}", OutputSoloCount));
        }
        //================================================
        private void RemoveSoloFunction(VcaSoloStates nextState, uint ChannelNo, int SwitchState)
        {
            var channel = ObjectNameMap[VcaControllerNames[ChannelNo + 1]];
            var solo = (StateVarsSwitch)((VcaObj)channel).getSV(4);

            // Writes VcaOffSoloColour into the VCA solo switch; like the output overload, it does
            // not call testSoloCounters.
            solo.Data = VcaOffSoloColour;
            solo.NotifySubscriber();
            VcaSoloCount--;
            VcaSoloStateMachine.MoveToNextState();
            Logger.Write(string.Format("RemoveSoloFunction Solo Count {0}", VcaSoloCount));

        }

        //================================================
        private void testSoloCounters()
        {
            var mon = ObjectNameMap[MonitorControllerName];
            var monctl = (MonitorCtl)mon;
            var solostatus = (StateVarsSwitch)monctl.getSV(107);
            var mutestatus = (StateVarsSwitch)monctl.getSV(108);
            // Any nonzero counter counts as solo active; only all three at zero take the else
            // branch.
            if ((InputSoloCount != 0) || (OutputSoloCount != 0) || (VcaSoloCount != 0))
            {
                mutestatus.Data = 16;
                solostatus.Data = 1;

                // In priority mode, a solo on an input or VCA while output solos exist clears the
                // output solos. It calls the output machine's SoloCleared handler with the
                // SoloReleased next state, channel 0 and switch state 1.
                if (PriorityMode)//--------------------------Output solos overule input solos if priority is on
                {
                    if ((InputSoloCount != 0) || (VcaSoloCount != 0))
                    {
                        if (OutputSoloCount != 0)
                        {
                            OutputSoloStateMachine.getFunctionForEvent(OutputSoloEvents.SoloCleared_Event)(OutputSoloStateMachine.getNextState(OutputSoloEvents.SoloReleased_Event), 0, 1);
                        }
                    }
                }

                // SIP_SoloMode 0 simply switches the monitor to the solo bus. Any other value uses
                // the SIP path below.
                if (SIP_SoloMode.Data == 0)
                {                   
                    monctl.SwitchMonitorToSoloBus(1);
                }
                else
                {
                    // On a count of exactly 1, the current monitor dim (state variable 91) is
                    // saved into PrevMonitorDimSv and dim is turned on. SavedMonDim guards this so
                    // the saved value is taken only once until UpdateMutes restores it and clears
                    // the flag.
                    if ((InputSoloCount == 1) || (VcaSoloCount == 1))
                    {
                        if (!SavedMonDim)
                        {
                            var monitorDimSw = (StateVarsSwitch)((MonitorCtl)mon).getSV(91);
                            PrevMonitorDimSv.Data = monitorDimSw.Data;
                            monitorDimSw.Data = 1;
                            monitorDimSw.NotifySubscriber();
                            /* turn mon dim on*/
                            monctl.MonitorDimFunction(91);
                            SavedMonDim = true;
                        }
                    }

                    // With a single input solo, ProcessSIP(1) runs on every input channel except
                    // those with ChannelMode 9 or 10. This runs on each call while the count is 1,
                    // not only when it first becomes 1.
                    if (InputSoloCount == 1)
                    {
                        for (var i = 0; i < MaxInputChannels; i++)
                        {
                            var ic = ObjectNameMap[SystemInputChannelNames[i]];
                            var iChannel = (InputChannel)ic;
                            if ((iChannel.ChannelMode != 10) && (iChannel.ChannelMode != 9))
                            {
                                iChannel.ProcessSIP(1);
                                iChannel.SIPActive = true;
                            }
                        }
                    }
                    // With a single VCA solo, every VCA and every input channel get ProcessSIP(1),
                    // with no ChannelMode filter.
                    if (VcaSoloCount == 1)
                    {
                        for (var i = 0; i < MaxVcas; i++)
                        {
                            var ic = ObjectNameMap[VcaControllerNames[i + 1]];
                            var iChannel = (VcaObj)ic;
                            iChannel.ProcessSIP(1);
                            iChannel.SIPActive = true;
                        }
                        for (var i = 0; i < MaxInputChannels; i++)
                        {
                            var ic = ObjectNameMap[SystemInputChannelNames[i]];
                            var iChannel = (InputChannel)ic;
                            iChannel.ProcessSIP(1);
                            iChannel.SIPActive = true;
                        }
                    }
                }
            }
            else
            {
                // No solos left: both status values go to 0 and the monitor leaves the solo bus.
                // Saved mutes and dim are restored only when SavedMutes is true.
                mutestatus.Data = 0;
                solostatus.Data = 0;
                monctl.SwitchMonitorToSoloBus(0);
                if (SavedMutes)
                {
                    UpdateMutes(1);
                }
            // In priority mode, output solos cleared earlier by an input or VCA solo come back
            // once those are all gone. This is skipped when the last action was an output one
            // (LastPressedOutput).
            if ((PriorityMode) && (InputSoloCount == 0) && (VcaSoloCount == 0) && (!LastPressedOutput))//restore output solos
                {
                    ReplaceOutputSolos();
                }   
            }
            solostatus.NotifySubscriber();
            mutestatus.NotifySubscriber();
        }
        /// <summary>
        /// Snapshots input mutes (state variable 593) and VCA mutes (state variable 2) so that
        /// UpdateMutes can restore them. VCA i is read from VcaControllerNames[i + 1] but stored at
        /// index i.
        /// </summary>
        public void SaveMutes(ushort Data)
        {
            for (var i = 0; i < MaxInputChannels; i++)
            {
                var ic = ObjectNameMap[SystemInputChannelNames[i]];
                // ReSharper disable once UnusedVariable
                var iChannel = (InputChannel)ic;
                var mute = (StateVarsSwitch)((InputChannel)ic).getSV(593);
                ChannelMuteData[i] = mute.Data;
            }
            for (var i = 0; i < MaxVcas; i++)
            {
                var ic = ObjectNameMap[VcaControllerNames[i + 1]];
                // ReSharper disable once UnusedVariable
                var vChannel = (VcaObj)ic;
                var mute = (StateVarsSwitch)((VcaObj)ic).getSV(2);
                VcaMuteData[i] = mute.Data;
            }
        }
        /// <summary>
        /// Restores the dim value saved by testSoloCounters and clears SavedMonDim. It then writes
        /// the SaveMutes snapshot back to every input and VCA and turns SIPActive off. Input
        /// entries are zero until SaveMutes has run, because InitAudioArrays allocates
        /// ChannelMuteData.
        /// </summary>
        public void UpdateMutes(ushort Data)
        {
            var mon = ObjectNameMap[MonitorControllerName];
            var monitorDimSw = (StateVarsSwitch)((MonitorCtl)mon).getSV(91);
            var monctl = (MonitorCtl)mon;
            monitorDimSw.Data = PrevMonitorDimSv.Data;
            monitorDimSw.NotifySubscriber();
            monctl.MonitorDimFunction(91);
            SavedMonDim = false;

            // Each input channel gets its mute value and then refreshes SIP mutes, mute data and
            // VCA data, in that order.
            for (var i = 0; i < MaxInputChannels; i++)
            {
                var ic = ObjectNameMap[SystemInputChannelNames[i]];
                var iChannel = (InputChannel)ic;
                var mute = (StateVarsSwitch)((InputChannel)ic).getSV(593);
                mute.Data = ChannelMuteData[i];
                iChannel.UpdateSIPMutes(mute.Data);
                iChannel.UpdateMuteData();
                iChannel.UpdateVCAData();
                iChannel.SIPActive = false;
            }
            for (var i = 0; i < MaxVcas; i++)
            {
                var ic = ObjectNameMap[VcaControllerNames[i + 1]];
                var iChannel = (VcaObj)ic;
                var mute = (StateVarsSwitch)((VcaObj)ic).getSV(2);
                mute.Data = VcaMuteData[i];
                iChannel.UpdateSIPMutes();
                iChannel.SIPActive = false;
            }
        }

        //================================================

        public void SaveOutputSolos()
        {
            // Covers output and mix channels together, matching the size of SavedOutputSolos set
            // in InitAudioArrays. It stores state variable 415, the same switch the output solo
            // handlers use.
            for (var i = 0; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                var ic = ObjectNameMap[getSystemOutputChannelNames((ushort)i)];
                // ReSharper disable once UnusedVariable
                var iChannel = (OutputChannel)ic;
                var mute = (StateVarsSwitch)((OutputChannel)ic).getSV(415);
                SavedOutputSolos[i] = mute.Data;
            }
        }

        //================================================
        public void ReplaceOutputSolos()
        {
            // Only entries saved as exactly 1 are restored. Each one raises OutputSoloCount, so
            // calling this while those channels are still counted raises the count again.
            for (var i = 0; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                var ic = ObjectNameMap[getSystemOutputChannelNames((ushort)i)];
                var iChannel = (OutputChannel)ic;
                var mute = (StateVarsSwitch)((OutputChannel)ic).getSV(415);
                if (SavedOutputSolos[i] == 1) /* if previous solo state output*/
                {
                    OutputSoloCount++;
                    mute.Data = SavedOutputSolos[i];
                    mute.NotifySubscriber();
                    iChannel.UpdateSoloStatus(mute.Data, SoloModes.GALRITRA, true);
                }
            }
        }

        private StateVarsSwitch CopyAssignSw { get; set; }
        /// <summary>
        /// SafeAssignSw backs SafeAssignSwData; its getter returns 0 while this is null.
        /// </summary>
        private StateVarsSwitch SafeAssignSw { get; set; }

        //================================================
        public void SetVcaGroupGainDataArray(int VcaNumber, Single Gain)
        {
            // Only the upper bound is checked. A set past the end is ignored and a get past the
            // end returns 0.
            if (VcaNumber < LocalVcaGroupGainDataArray.Length)
            {
                LocalVcaGroupGainDataArray[VcaNumber] = Gain;
            }
        }
        //================================================
        public Single GetVcaGroupGainDataArray(int VcaNumber)
        {
            if (VcaNumber < LocalVcaGroupGainDataArray.Length)
            {
                return LocalVcaGroupGainDataArray[VcaNumber];
            }
            return 0;
        }
        //================================================
        public void SetBusVcaGroupGainDataArray(int VcaNumber, int BusNumber, Single Gain)
        {
            // For this two-dimensional array, Length is the total element count; BusNumber is used
            // as given.
            if (VcaNumber < LocalBusVcaGroupGainDataArray.Length)
            {
                LocalBusVcaGroupGainDataArray[VcaNumber, BusNumber] = Gain;
            }
        }
        //================================================
        public Single GetBusVcaGroupGainDataArray(int VcaNumber, int BusNumber)
        {
            if (VcaNumber < LocalBusVcaGroupGainDataArray.Length)
            {
                return LocalBusVcaGroupGainDataArray[VcaNumber, BusNumber];
            }
            return 0;
        }
        //================================================
        public void SetBusVcaGroupOnDataArray(int VcaNumber, int BusNumber, byte OnOffState)
        {
            if (VcaNumber < LocalBusVcaGroupOnDataArray.Length)
            {
                LocalBusVcaGroupOnDataArray[VcaNumber, BusNumber] = OnOffState;
            }
        }
        //================================================
        public byte GetBusVcaGroupOnDataArray(int VcaNumber, int BusNumber)
        {
            if (VcaNumber < LocalBusVcaGroupOnDataArray.Length)
            {
                return LocalBusVcaGroupOnDataArray[VcaNumber, BusNumber];
            }
            return 0;
        }
        //================================================
        // ReSharper disable once InconsistentNaming
        public bool BusAutoMationRecall { get; set; }
        public bool VcaAutoMationRecall { get; set; }
        public bool DgAutoMationRecall { get; set; }

        //================================================
        public bool PostProcessBuses { get; set; }

            //-------------------------------
            // ReSharper disable once InconsistentNaming
        public byte MegaCommsConsoleMode
        {
            // The getter reads the state variable, and the setter writes it and then notifies its
            // subscribers.
            get { return ConsoleModeSv.Data; }
            set
            {
                ConsoleModeSv.Data = value;
                ConsoleModeSv.NotifySubscriber();
            }
        }

        //-------------------------------
        public byte HeadAmpConsoleMode
        {
            // Same pattern as MegaCommsConsoleMode, backed by HeadAmpConsoleModeSv.
            get { return HeadAmpConsoleModeSv.Data; }
            set
            {
                HeadAmpConsoleModeSv.Data = value;
                HeadAmpConsoleModeSv.NotifySubscriber();
            }
        }

        public StateVarsBlock CopyDataBlock { get; set; }
        public StateVarsBlock CueRippleDataBlock { get; set; }
        public StateVarsBlock SafeDataBlock { get; set; }
        public byte CopyAssignSwData
        {
            get { return CopyAssignSw_SV.Data; }
            set
            {
                // Backed by CopyAssignSw_SV. Unlike the console mode setters, this writes without
                // calling NotifySubscriber.
                CopyAssignSw_SV.Data = value;
            }
        }
        public byte SafeAssignSwData
        {
            get
            {
                if (SafeAssignSw == null)
                {
                    return 0;
                }
                return SafeAssignSw.Data;
            }
            set
            {
                SafeAssignSw.Data = value;
            }
        }
        //================================================
        private void InitAudioArrays()
        {
            // GetConsoleSize must succeed before the Max counts below are used. On failure a modal
            // AudioError dialog is shown, the error is logged and the process exits with code 0.
            if (!GetConsoleSize())
            {
                var error = new AudioError();
                error.ErrorMessage.Content = "Error In ConsoleType settings";
                // ReSharper disable once UnusedVariable
                var result = error.ShowDialog();
                Logger.Write(string.Format("Error In ConsoleType settings"));
                Environment.Exit(0);
            }

            InputChannelArray = new InputChannel[MaxInputChannels];
            ChannelMuteData = new byte[MaxInputChannels];
            // Bus indexing starts at 0 when mix channels exist; otherwise it starts at
            // OutputChannelsOffset.
            if (MaxMixChannels != 0)
            {
                GlobalBusOffset = 0;
            }
            else
            {
                GlobalBusOffset = OutputChannelsOffset;
            }

            LcrArray = new OutputChannel[MaxMixChannels];
            MonitorBusArray = new OutputChannel[MaxListenChannels];
            OutputBusArray = new OutputChannel[MaxOutputChannels];

            // The counts are cast to byte to fill the size state variables, so in an unchecked
            // context a count above 255 keeps only its low 8 bits.
            NumberOfChannelsSv.Data = (byte)MaxInputChannels;
            NumberOfListenBusesSv.Data = (byte)MaxListenChannels;
            NumberOfMixBusesSv.Data = (byte)MaxMixChannels;
            NumberOfOutputBusesSv.Data = (byte)MaxOutputChannels;
            // The aux count is taken from MaxOutputChannels.
            NumberOfAuxSv.Data = (byte)MaxOutputChannels;

            OldBussArray = new int[MaxFpgaBuss];
            OutputMuteData = new byte[MaxOutputChannels + MaxMixChannels];
            // Sized for output plus mix channels, which is the range SaveOutputSolos and
            // ReplaceOutputSolos loop over.
            SavedOutputSolos = new byte[MaxOutputChannels + MaxMixChannels];
            SelectedItem = new StateVarsString(getScrollOrderOutputChannelNames(3), false, false);
        }

    }
}
