/*
 * Handles this input channel's bus routing and width, its stereo mode, its automation-safe data
 * and the values the rack reports for inputs A and B. Every change is written into a state
 * variable and then announced with NotifySubscriber. Values that must also reach the far side are
 * sent as spoof messages, set up in a fixed order: SetServer, Data, SpoofData, then SendSpoof. The
 * safe methods share the SafeData byte array and all send it as a block to ID 509 on the parent.
 * Rack updates write the A or B variable, copy it into the active variable when Select_A_B_sv
 * selects that input, and copy it into the paired channel when the mode is LINK_A.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        public void UpdatesInputStaustFlags(byte Data, StateVariableIDs.InputChannelSvIds SvID, bool FxFlag = false, bool WavesFxFlag = false)
        {
            // Starts from the current status word, so bits the chosen case does not touch keep
            // their values.
            var result = InputStatusSv.Data;
            switch (SvID)
            {
                // Bit 0x400 records whether the patch name value is nonzero: Data 0 clears it
                // (mask 0xFBFF) and any other value sets it.
                case StateVariableIDs.InputChannelSvIds.Input_PatchNameSv:
                    if (Data == 0)
                    {
                        result &= 0xFBFF;
                    }
                    else
                    {
                        result |= 0x400;
                    }
                    break;
                // Bits 0x8, 0x40 and 0x100 form one group, and this case leaves at most one of
                // them set: 0 clears all three, FxFlag picks 0x40, WavesFxFlag picks 0x100, and a
                // plain nonzero value picks 0x8.
                case StateVariableIDs.InputChannelSvIds.ActiveInput_MicGainSv:
                    if (Data == 0)
                    {
                        result &= 0xFFF7;
                        result &= 0xFFBF;
                        result &= 0xFEFF;
                    }
                    else if(FxFlag || WavesFxFlag)
                    {
                        // If both flags are true, both blocks run and the second one wins. FxFlag
                        // sets 0x40, then WavesFxFlag clears 0x40 and sets 0x100, so only 0x100 is
                        // left.
                        if (FxFlag)
                        {
                            result &= 0xFFF7;
                            result &= 0xFEFF;
                            result |= 0x40;
                        }

                        if (WavesFxFlag)
                        {
                            result &= 0xFFF7;
                            result &= 0xFFBF;
                            result |= 0x100;
                        }
                    }
                    else
                    {
                        result |= 0x8;
                        result &= 0xFFBF;
                        result &= 0xFEFF;
                    }
                    break;
                // Pad uses the same scheme with bits 0x10 (plain), 0x80 (FxFlag) and 0x200
                // (WavesFxFlag). When both flags are set, the result is again the WavesFxFlag bit.
                case StateVariableIDs.InputChannelSvIds.ActiveInput_PadSv:
                    if (Data == 0)
                    {
                        result &= 0xFFEF;
                        result &= 0xFF7F;
                        result &= 0xFDFF;
                    }
                    else if(WavesFxFlag || FxFlag)
                    {
                        if (FxFlag)
                        {
                            result &= 0xFFEF;
                            result |= 0x80;
                            result &= 0xFDFF;
                        }

                        if (WavesFxFlag)
                        {
                            result &= 0xFFEF;
                            result |= 0x200;
                            result &= 0xFF7F;
                        }
                    }
                    else
                    {
                        result &= 0xFDFF;
                        result &= 0xFF7F;
                        result |= 0x10;
                    }
                    break;
            }

            // The ushort cast keeps only the low 16 bits. An SvID that matches no case still gets
            // here, so the unchanged word is written back and subscribers are notified anyway.
            InputStatusSv.Data = (uint)(ushort)result;
            InputStatusSv.NotifySubscriber();
        }

        /// <summary>
        /// Turns this channel's mode variable into one of three device-level modes and stores it in
        /// the device entry shared by this channel and its neighbour. SvID must be in SvMap,
        /// because a failed TryGetValue leaves SV null and reading Data from it then throws.
        /// </summary>
        private void ProcessMode(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars SV;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)SvID, out SV);
            var ChannelNumber = (uint)this.ModuleID;
            // Both branches give ModuleID divided by two, rounded down. For example, 6 gives 3 and
            // 7 gives 3, so the two modules of a pair map to the same device entry.
            if ((ChannelNumber & 0x1) == 0)
            {
                ChannelNumber /= 2;

            }
            else
            {
                --ChannelNumber;
                ChannelNumber /= 2;
            }
            var NewMode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)SV).Data;

            // Folds the channel modes into three: the A links become STEREO_LINK, the B links
            // become STEREO, and any unknown value becomes MONO.
            switch (NewMode)
            {
                default:
                    NewMode = StateVariableIDs.InputChannelModes.MONO;
                    break;
                case StateVariableIDs.InputChannelModes.MONO:
                    NewMode = StateVariableIDs.InputChannelModes.MONO;
                    break;
                case StateVariableIDs.InputChannelModes.LINK_A:
                case StateVariableIDs.InputChannelModes.LINK_A_REV:
                case StateVariableIDs.InputChannelModes.STEREO_LINK:
                    NewMode = StateVariableIDs.InputChannelModes.STEREO_LINK;
                    break;
                case StateVariableIDs.InputChannelModes.LINK_B:
                case StateVariableIDs.InputChannelModes.LINK_B_REV:
                case StateVariableIDs.InputChannelModes.STEREO:
                    NewMode = StateVariableIDs.InputChannelModes.STEREO;
                    break;
            }
            

            // Device mode IDs start at 413, so ModuleID 5 gives channel 2 and ID 415. The Data
            // write must come before SetChannelMode, because that call receives only the ID.
            var ModeSVID = (ushort)(413 + ChannelNumber);
            ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)ModeSVID, out SV);

            ((StateVarsSwitch)SV).Data = (byte)NewMode;
            ((AudioDevice)MyDeviceManager).SetChannelMode((StateVariableIDs.AudioDeviceIDs)ModeSVID);

        }

        /// <summary>
        /// Reacts to a bus mode change by sending one correcting spoof for this channel's send to
        /// that bus. Which spoof is sent depends on the device variable 205 + busNumber and on
        /// whether the bus number is odd.
        /// </summary>
        public void ProcessNewBusModes(int busNumber, StateVariableIDs.OutputChannelBusModes NewMode)
        {
            var ps = ((StateVarsSwitch)MyDeviceManager.getSV((ushort) (205 + busNumber))).Data;
            const int sendBusGap = 10;
            // Each pair of buses shares a block of ten send IDs. Bus 3 gives oss 1 and toff 10, so
            // the odd-bus branch below uses pan switch 179 and fader 182.
            var oss = (ushort) (busNumber / 2);
            var toff = (ushort) (sendBusGap*oss);

            // Only the value 1 takes this branch. In it, odd buses use the right-hand IDs
            // (169/172) and even buses the left-hand ones (164/167).
            if (ps == 1)
            {
                ushort panSourceSVID;
                ushort faderSourceSVID;
                if ((busNumber & 0x1) == 1)
                {
                    panSourceSVID = (ushort)(169 + toff);
                    faderSourceSVID = (ushort)(172 + toff);
                }
                else
                {
                    panSourceSVID = (ushort)(164 + toff);
                    faderSourceSVID = (ushort)(167 + toff);
                }
                var mm = (StateVarsSwitch)getSV(panSourceSVID);
                // Nothing is sent unless that switch is currently on.
                if (mm.Data != BaseObject.Switch_ON) return;
                // Sends Zero_dBs to the fader ID of the chosen side.
                var dm = new SpoofGain(this);
                dm.SetServer(Handle, faderSourceSVID, Handle);
                dm.Data = DspDriver.Zero_dBs;
                dm.SpoofData();
                dm.SendSpoof();
            }
            else if ((busNumber & 0x1) == 0)
            {
                var mm = (StateVarsSwitch)getSV((ushort)(168 + toff));
                if (mm.Data != BaseObject.Switch_ON) return;
                var dm = new SpoofSwitch(this);
                dm.SetServer(Handle, (ushort)(168 + toff), Handle);
                dm.Data = BaseObject.Switch_OFF;
                dm.SpoofData();
                dm.SendSpoof();
                }
        }

        /// <summary>
        /// Applies a bus width change. For TWO_WIDE it first copies the left half of the send block
        /// into the right half. It then hands all nine send IDs of the block to the bus object,
        /// whatever the width.
        /// </summary>
        public void ProcessNewBusWidths(int busNumber, StateVariableIDs.OutputChannelBusWidths NewWidth)
        {
            // Keeps the unscaled bus number as the index into BusObjectArray before busNumber is
            // reused as an offset.
            var busProcess = (ushort)busNumber;
            const ushort sendBusGap = 10;
            // Here the offset is the bus number times ten. Bus 2 gives offset 20, so the left gain
            // at 187 is copied to the right gain at 192.
            busNumber *= sendBusGap;

            // Copies left to right pair by pair: gain 167→172, then switches 164→169, 165→170 and
            // 166→171. Both sides of each pair are notified.
            if (NewWidth == StateVariableIDs.OutputChannelBusWidths.TWO_WIDE)
            {
                var srcSV = getSV((ushort)(167 + busNumber));
                var dstSV = getSV((ushort)(172 + busNumber));
                ((StateVarsGain)dstSV).Data = ((StateVarsGain)srcSV).Data;
                srcSV.NotifySubscriber();
                dstSV.NotifySubscriber();
                 srcSV = getSV((ushort)(164 + busNumber));
                 dstSV = getSV((ushort)(169 + busNumber));
                ((StateVarsSwitch)dstSV).Data = ((StateVarsSwitch)srcSV).Data;
                srcSV.NotifySubscriber();
                dstSV.NotifySubscriber();
                srcSV = getSV((ushort)(165 + busNumber));
                dstSV = getSV((ushort)(170 + busNumber));
                ((StateVarsSwitch)dstSV).Data = ((StateVarsSwitch)srcSV).Data;
                srcSV.NotifySubscriber();
                dstSV.NotifySubscriber();
                srcSV = getSV((ushort)(166 + busNumber));
                dstSV = getSV((ushort)(171 + busNumber));

                ((StateVarsSwitch)dstSV).Data = ((StateVarsSwitch)srcSV).Data;
                srcSV.NotifySubscriber();
                dstSV.NotifySubscriber();
                
            }

            // The IDs within one block are: 163 pan, 164–167 left on/source/VCA/value, and 169–172
            // the matching right-hand IDs.
            BusObjectArray[busProcess].BusToggleLeftOn((ushort) (164 + busNumber),false);
            BusObjectArray[busProcess].BusToggleRightOn((ushort)(169 + busNumber), false);
            BusObjectArray[busProcess].BusToggleLeftSource((ushort)(165 + busNumber), false);
            BusObjectArray[busProcess].BusToggleRightSource((ushort)(170 + busNumber), false);
            BusObjectArray[busProcess].BusLeftValue((ushort)(167 + busNumber), false);
            BusObjectArray[busProcess].BusRightValue((ushort)(172 + busNumber), false);
            BusObjectArray[busProcess].BusToggleLeftVca((ushort)(166 + busNumber), false);
            BusObjectArray[busProcess].BusToggleRightVca((ushort)(171 + busNumber), false);
            BusObjectArray[busProcess].BusPanValue((ushort) (163 + busNumber), false);

            
        }

        /// <summary>
        /// Copies a device-level left source switch into this channel's source variable, notifies,
        /// and sends the same value out as a switch spoof.
        /// </summary>
        public void ProcessLeftBusSource(ushort Busnum, StateVariableIDs.AudioDeviceIDs svID)
        {

            var mixBussLeftSource = MyDeviceManager.getSV((ushort)svID);
            StateVars dstSV;
            const ushort sendBusGap = 10;
            // The offset is Busnum × 10 ÷ 2, which is Busnum × 5. For example, Busnum 2 gives 10
            // and target ID 175.
            var busNumber = (ushort) (Busnum * sendBusGap);
            busNumber /= 2;
            // The computed ID must exist in SvMap; otherwise dstSV is null and the cast and Data
            // access below throw.
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(165 + busNumber), out dstSV);
            ((StateVarsSwitch)dstSV).Data = ((StateVarsSwitch)mixBussLeftSource).Data;
            dstSV.NotifySubscriber();
            var dm = new SpoofSwitch(this);
            dm.SetServer(Handle, (ushort)(165 + busNumber), Handle);
            dm.Data = ((StateVarsSwitch)dstSV).Data;
            dm.SpoofData();
            dm.SendSpoof();
        }

        /// <summary>
        /// Follows the same steps as ProcessLeftBusSource, reading the device variable named by
        /// svID.
        /// </summary>
        public void ProcessRightBusSource(ushort Busnum, StateVariableIDs.AudioDeviceIDs svID)
        {
            var mixBussRightSource = MyDeviceManager.getSV((ushort)svID);
            StateVars dstSV;
            const ushort sendBusGap = 10;
            var busNumber = (ushort)(Busnum * sendBusGap);
            busNumber /= 2;
            SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)(165 + busNumber), out dstSV);
            ((StateVarsSwitch)dstSV).Data = ((StateVarsSwitch) mixBussRightSource).Data;
            dstSV.NotifySubscriber();
            var dm = new SpoofSwitch(this);
            dm.SetServer(Handle, (ushort)(165 + busNumber), Handle);
            dm.Data = ((StateVarsSwitch)dstSV).Data;
            dm.SpoofData();
            dm.SendSpoof();
        }

        /// <summary>
        /// Resets every variable marked DefaultsResetable to its stored default and notifies each
        /// one. Variables not marked that way keep their current values.
        /// </summary>
        public override void RestoreFactoryDefaults()
        {
            foreach (var pair in SvMap)
            {
                var sv = pair.Value;
                if (!sv.DefaultsResetable) continue;
                sv.CopyFromDefault();
                sv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Makes the current name and the two insert patch values the new defaults that
        /// RestoreFactoryDefaults will copy back.
        /// </summary>
        public override void CopyDefaultValues()
        {
            ChannelNameSv.CopyToDefault();
            InsertReturnAudio_PatchSv.CopyToDefault();
            InsertSendAudio_PatchSv.CopyToDefault();

        }

        /// <summary>
        /// Records the patching safe state and, unless global safe is on, writes it into SafeData.
        /// The block is sent to the parent in every case except when the length check below returns
        /// early.
        /// </summary>
        public void ProcessPatchingSafe( bool recallSafe)
        {
            // Fewer than two bytes means there is no safe data to change or send, so the method
            // returns without touching PatchingSafe.
            if (SafeData.Length < 2)
            {
                return;
            }
             PatchingSafe = recallSafe;
             byte[] rackSafe = SafeData;
            if (!GlobalSafe)
            {
                
                SafeAssignObj.AssignPartSafeData(this, true, SafeAssignObj.InputPatching, recallSafe);
                // Safe bytes for the InputGainAB entries start at index 3, one per list. If the
                // second list is the one headed by InputMainA_AudioPatchSp, byte 4 is written.
                int position = 3;
                foreach (List<SpoofMessage> sv in SafeAssignObj.InputGainAB)
                {
                    // Only the list headed by the main-A patch message is written here.
                    // ProcessHeadAmpSafe writes every other position, so the two methods share the
                    // same index range.
                    if (sv[0] == SafeAssignObj.InputMainA_AudioPatchSp)
                    {
                        rackSafe[position] = Convert.ToByte(recallSafe);
                    }
                    ++position;
                }
                SafeData = rackSafe;
            }
            // The block layout is: byte 0 is 1, byte 1 is this module's ID, and the safe bytes
            // follow from index 2.
            var dm = new SpoofBlock(Parent);
            dm.SetServer(Parent.Handle, 509, Handle);
            dm.Data[0] = 1;
            dm.Data[1] = (byte) ModuleID;
            // All SafeData.Length bytes are copied here, as in the other senders.
            Array.Copy(SafeData, 0, dm.Data, 2, SafeData.Length);
            dm.SpoofData();
            dm.SendSpoof();
        }

        /// <summary>
        /// Sets only the automation-safe flag of device variable 478. Nothing is sent and no
        /// subscriber is notified.
        /// </summary>
        public void ProcessModeSafe(bool recallSafe)
        {
            StateVars SV;
            ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs) 478, out SV);
            SV.AutomationSafeFlag = recallSafe;
        }

        /// <summary>
        /// Replaces SafeData with the given bytes, updates the safe assignments from SafeDataVal,
        /// sends the block, and then reads the global safe flag.
        /// </summary>
        public void UpdateSafeData(byte[] Data, bool IgnoreSafeFalse = false)
        {
            SafeData = Data;
            SafeAssignObj.SetAssignSafe(this, true, SafeDataVal, true, IgnoreSafeFalse);
            var dm = new SpoofBlock(Parent);
            dm.SetServer(Parent.Handle, 509, Handle);
            dm.Data[0] = 1;
            dm.Data[1] = (byte) ModuleID;
            Array.Copy(SafeData, 0, dm.Data, 2, SafeData.Length);
            dm.SpoofData();
            dm.SendSpoof();
            // GlobalSafe is set from the first byte of SafeDataVal only after the block has been
            // sent, so the assignment and send above run with the earlier value.
            GlobalSafe = Convert.ToBoolean(SafeDataVal.Data[0]);
        }

        /// <summary>
        /// Loads safe data at startup. Longer data, or any data on a project change, replaces
        /// SafeData. Otherwise each incoming byte is ORed into the existing one.
        /// </summary>
        public void StartupSafeData(byte[] Data, bool IsProjectChange = false)
        {
            var initSafeDataVal = new StateVarsBlock(Data, false, false);
            if (Data.Length > SafeData.Length)
            {
                SafeData = Data;
            }
            else
            {
                if (IsProjectChange)
                {
                    SafeData = Data;
                }
                else
                {
                    // The merge turns a byte on if either side has it on. For example, Data[3] = 0
                    // with SafeDataVal.Data[3] = 1 gives 1. SafeData and SafeDataVal.Data must
                    // each be at least Data.Length long.
                    for (var Count = 0; Count < Data.Length; Count++)
                    {
                        SafeData[Count] = (byte)(Data[Count] | SafeDataVal.Data[Count]);
                    }
                    

                }
            }
            // The assignments are set from the incoming bytes in initSafeDataVal, not from the
            // merged SafeData that is sent next.
            SafeAssignObj.SetAssignSafe(this, true, initSafeDataVal, true, true);
            var dm = new SpoofBlock(Parent);
            dm.SetServer(Parent.Handle, 509, Handle);
            dm.Data[0] = 1;
            dm.Data[1] = (byte) ModuleID;
            Array.Copy(SafeData, 0, dm.Data, 2, SafeData.Length);
            dm.SpoofData();
            dm.SendSpoof();
            // The global flag comes from byte 0 of the incoming data.
            GlobalSafe = Convert.ToBoolean(initSafeDataVal.Data[0]);
        }

        /// <summary>
        /// Each dummy handler ignores its arguments and resets its variable to a fixed value
        /// (minimum level, 0 dB, on, off, or an empty string) before notifying.
        /// </summary>
        private void ProcessDummy_Fader(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Fader.Data = DspDriver.Min_dBs;
            Dummy_Fader.NotifySubscriber();
        }

        private void ProcessDummy_Encoder(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Encoder.Data = DspDriver.Zero_dBs;
            Dummy_Encoder.NotifySubscriber();
        }

        private void ProcessDummy_Switch_ON(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Switch_ON.Data = 1;
            Dummy_Switch_ON.NotifySubscriber();
        }

        private void ProcessDummy_Switch_OFF(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Switch_OFF.Data = 0;
            Dummy_Switch_OFF.NotifySubscriber();
        }

        private void ProcessDummy_String(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_String.Data = "";
            Dummy_String.NotifySubscriber();
        }

        /// <summary>
        /// Records the head amp safe state and, unless global safe is on, applies it to the gain
        /// assignments and to the matching SafeData bytes before sending the block.
        /// </summary>
        public void ProcessHeadAmpSafe( bool recallSafe)
        {
            if (SafeData.Length < 2)
            {
                return;
            }
            byte[] rackSafe =  SafeData;
            if (rackSafe.Length < 2)
            {
                return;
            }
            HeadampSafe = recallSafe;
            if (!GlobalSafe)
            {
                SafeAssignObj.AssignPartSafeData(this, true, SafeAssignObj.InputGainAB, recallSafe);
                var position = 3;
                // Uses the same position counter from index 3 as ProcessPatchingSafe, but writes
                // every list not headed by the main-A patch message.
                foreach (var sv in SafeAssignObj.InputGainAB)
                {
                    if (sv[0] != SafeAssignObj.InputMainA_AudioPatchSp)
                    {
                        rackSafe[position] = Convert.ToByte(recallSafe);
                    }
                    ++position;
                }

                SafeData = rackSafe;
                
            }

            var dm = new SpoofBlock(Parent);
            dm.SetServer(Parent.Handle, 509, Handle);
            dm.Data[0] = 1;
            dm.Data[1] = (byte) ModuleID;
            Array.Copy(SafeData, 0, dm.Data, 2, SafeData.Length);
            dm.SpoofData();
            dm.SendSpoof();
        }

        /// <summary>
        /// Applies a rack safe change to the A or B head amp variables, then updates the summary
        /// byte and sends the block. Global safe skips the update, but the block is still sent.
        /// </summary>
        public override void UpdateFromRackSafe(ushort patch, bool data)
        {
            if (SafeData.Length < 2)
            {
                return;
            }
            var rackSafe = SafeData;
            if (!GlobalSafe)
            {

                // Each input's safe setting covers three variables together: mic gain, phantom
                // switch and pad.
                switch ((StateVariableIDs.InputChannelSvIds)patch)
                {
                    case StateVariableIDs.InputChannelSvIds.InputA_SafeSv:
                        MicInputSection.InputA_MicGainSv.AutomationSafeFlag = data;
                        MicInputSection.InputA_PhantomSwSv.AutomationSafeFlag = data;
                        MicInputSection.InputA_PadSv.AutomationSafeFlag = data;
                        
                        break;
                    case StateVariableIDs.InputChannelSvIds.InputB_SafeSv:
                        MicInputSection.InputB_MicGainSv.AutomationSafeFlag = data;
                        MicInputSection.InputB_PhantomSwSv.AutomationSafeFlag = data;
                        MicInputSection.InputB_PadSv.AutomationSafeFlag = data;
                        break;
                }
                // Byte 3 is on if either input's mic gain is safe. For example, A on and B off
                // gives 1.
                var headampGlobalSafe = (byte)Convert.ToByte(MicInputSection.InputA_MicGainSv.AutomationSafeFlag);
                headampGlobalSafe |= (byte)Convert.ToByte(MicInputSection.InputB_MicGainSv.AutomationSafeFlag);
                rackSafe[3] = headampGlobalSafe;
                SafeData = rackSafe;
            }

            var dm = new SpoofBlock(Parent);
            dm.SetServer(Parent.Handle, 509, Handle);
            dm.Data[0] = 1;
            dm.Data[1] = (byte) ModuleID;
            Array.Copy(SafeData, 0, dm.Data, 2, SafeData.Length);
            dm.SpoofData();
            dm.SendSpoof();
        }

        /// <summary>
        /// Writes a phantom or pad value reported by the rack. When the selected input matches, it
        /// also updates the active variable and the status flags. Any other patch ID is ignored.
        /// </summary>
        public override void UpdateFromRackByte(ushort patch, byte data)
        {
            switch ((StateVariableIDs.InputChannelSvIds)patch)
            {
                case StateVariableIDs.InputChannelSvIds.InputA_PhantomSwSv:
                    MicInputSection.InputA_PhantomSwSv.Data = data;
                    MicInputSection.InputA_PhantomSwSv.NotifySubscriber();
                    // A value of 0 selects input A and 1 selects input B. Mirroring happens only
                    // for the input currently selected.
                    if (MicInputSection.Select_A_B_sv.Data == 0)
                    {
                        MicInputSection.ActiveInput_PhantomSwSv.Data = data;
                        MicInputSection.ActiveInput_PhantomSwSv.NotifySubscriber();
                        MicInputSection.UpdatesInputStaustFlags(data, StateVariableIDs.InputChannelSvIds.ActiveInput_PhantomSwSv);
                    }
                    break;
                case StateVariableIDs.InputChannelSvIds.InputB_PhantomSwSv:
                    MicInputSection.InputB_PhantomSwSv.Data = data;
                    MicInputSection.InputB_PhantomSwSv.NotifySubscriber();
                    if (MicInputSection.Select_A_B_sv.Data == 1)
                    {
                        MicInputSection.ActiveInput_PhantomSwSv.Data = data;
                        MicInputSection.ActiveInput_PhantomSwSv.NotifySubscriber();
                        MicInputSection.UpdatesInputStaustFlags(data, StateVariableIDs.InputChannelSvIds.ActiveInput_PhantomSwSv);
                    }
                    break;
                case StateVariableIDs.InputChannelSvIds.InputA_PadSv:
                    MicInputSection.InputA_PadSv.Data = data;
                    MicInputSection.InputA_PadSv.NotifySubscriber();
                    if (MicInputSection.Select_A_B_sv.Data == 0)
                    {
                        MicInputSection.ActiveInputPadSv.Data = data;
                        MicInputSection.ActiveInputPadSv.NotifySubscriber();
                        MicInputSection.UpdatesInputStaustFlags(data, StateVariableIDs.InputChannelSvIds.ActiveInputPadSv);
                    }
                    break;
                case StateVariableIDs.InputChannelSvIds.InputB_PadSv:
                    MicInputSection.InputB_PadSv.Data = data;
                    MicInputSection.InputB_PadSv.NotifySubscriber();
                    if (MicInputSection.Select_A_B_sv.Data == 1)
                    {
                        MicInputSection.ActiveInputPadSv.Data = data;
                        MicInputSection.ActiveInputPadSv.NotifySubscriber();
                        MicInputSection.UpdatesInputStaustFlags(data, StateVariableIDs.InputChannelSvIds.ActiveInputPadSv);
                    }
                    break;
            }
        }

        /// <summary>
        /// Looks up the socket type and patch name for input A's current patch and stores them.
        /// When A is selected, it updates the active variables and, in LINK_A mode, the paired
        /// channel's link copies.
        /// </summary>
        public override void UpdateFromRacktypeA()
        {
            string headampTypeString, patchNameString;
            MicInputSection.InputA_TypeSV.Data =
                (byte) ((AudioDevice)MyDeviceManager).getInputCurrentSocketType(
                    MicInputSection.InputMainA_AudioPatchSv.Data, out headampTypeString, out patchNameString);

            MicInputSection.InputA_PatchNameSv.Data = patchNameString;
            if (MicInputSection.Select_A_B_sv.Data == 0)
            {
                MicInputSection.ActiveInput_TypeSV.Data = MicInputSection.InputA_TypeSV.Data;
                // In LINK_A mode, the paired channel's A type and active type both receive this
                // channel's active type and are notified.
                if (ChannelMode == (byte) StateVariableIDs.InputChannelModes.LINK_A)
                {
                    StateVars pairedType;
                    PairedChannel.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Link_InputA_TypeSV, out pairedType);
                    StateVars pairedActiveType;
                    PairedChannel.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Link_ActiveInput_TypeSV, out pairedActiveType);
                    ((StateVarsSwitch)pairedType).Data = MicInputSection.ActiveInput_TypeSV.Data;
                    ((StateVarsSwitch)pairedActiveType).Data = MicInputSection.ActiveInput_TypeSV.Data;
                    pairedType.NotifySubscriber();
                    pairedActiveType.NotifySubscriber();
                }
                // The active patch name and type are notified last, after the paired channel has
                // been updated.
                MicInputSection.ActiveInputPatchNameSv.Data = patchNameString;
                MicInputSection.ActiveInputPatchNameSv.NotifySubscriber();
                MicInputSection.ActiveInput_TypeSV.NotifySubscriber();

            }
           

            
        }

        /// <summary>
        /// Does the same for input B. Here any nonzero Select_A_B_sv counts as B being selected,
        /// whereas the rack byte and float handlers test for exactly 1.
        /// </summary>
        public override void UpdateFromRacktypeB()
        {
            string headampTypeString, patchNameString;
            MicInputSection.InputB_TypeSV.Data =
                (byte)((AudioDevice)MyDeviceManager).getInputCurrentSocketType(
                    MicInputSection.InputMainB_AudioPatchSv.Data, out headampTypeString, out patchNameString);

            MicInputSection.InputB_PatchNameSv.Data = patchNameString;
            if (MicInputSection.Select_A_B_sv.Data != 0) 
            {
                MicInputSection.ActiveInput_TypeSV.Data = MicInputSection.InputB_TypeSV.Data;
                if (ChannelMode == (byte) StateVariableIDs.InputChannelModes.LINK_A)
                {
                    StateVars pairedType;
                    PairedChannel.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Link_InputB_TypeSV, out pairedType);
                    StateVars pairedActiveType;
                    PairedChannel.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Link_ActiveInput_TypeSV, out pairedActiveType);
                    ((StateVarsSwitch)pairedType).Data = MicInputSection.ActiveInput_TypeSV.Data;
                    ((StateVarsSwitch)pairedActiveType).Data = MicInputSection.ActiveInput_TypeSV.Data;
                    pairedType.NotifySubscriber();
                    pairedActiveType.NotifySubscriber();
                }
                MicInputSection.ActiveInputPatchNameSv.Data = patchNameString;
                MicInputSection.ActiveInputPatchNameSv.NotifySubscriber();
                MicInputSection.ActiveInput_TypeSV.NotifySubscriber();

            }
        }

        /// <summary>
        /// Writes a mic gain from the rack into input A or B. When that input is selected, it also
        /// updates the active gain, passes the value to the mic driver, and in LINK_A mode updates
        /// the paired channel's link gain.
        /// </summary>
        public override void UpdateFromRackFloat(ushort patch, float data)
        {
            switch ((StateVariableIDs.InputChannelSvIds)patch)
            {
                case StateVariableIDs.InputChannelSvIds.InputA_MicGainSv:
                    MicInputSection.InputA_MicGainSv.Data = data;
                    MicInputSection.InputA_MicGainSv.NotifySubscriber();
                    if (MicInputSection.Select_A_B_sv.Data == 0)
                    {
                        MicInputSection.ActiveInput_MicGainSv.Data = data;
                        MicInputSection.ActiveInput_MicGainSv.NotifySubscriber();
                        // The driver is given the new gain only after the active variable holds it
                        // and has been notified.
                        MicInputSection.InputMicDriver.MicValueChanged(data);
                        // The paired channel's link gain must be in its SvMap; otherwise
                        // pairedSource is null and the cast and Data access throw.
                        if (ChannelMode == (byte) StateVariableIDs.InputChannelModes.LINK_A)
                        {
                            StateVars pairedSource;
                            ((InputChannel) PairedChannel).SvMap.TryGetValue(
                                                StateVariableIDs.InputChannelSvIds.Link_InputA_MicGainSv,
                                                out pairedSource);
                            ((StateVarsGain)pairedSource).Data = MicInputSection.ActiveInput_MicGainSv.Data;
                            pairedSource.NotifySubscriber();
                        }

                    }

                    break;
                case StateVariableIDs.InputChannelSvIds.InputB_MicGainSv:
                    MicInputSection.InputB_MicGainSv.Data = data;
                    MicInputSection.InputB_MicGainSv.NotifySubscriber();
                    if (MicInputSection.Select_A_B_sv.Data == 1)
                    {
                        MicInputSection.ActiveInput_MicGainSv.Data = data;
                        MicInputSection.ActiveInput_MicGainSv.NotifySubscriber();
                        MicInputSection.InputMicDriver.MicValueChanged(data);
                        if (ChannelMode == (byte)StateVariableIDs.InputChannelModes.LINK_A)
                        {
                            StateVars pairedSource;
                            ((InputChannel)PairedChannel).SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Link_InputB_MicGainSv,out pairedSource);
                            ((StateVarsGain) pairedSource).Data = MicInputSection.ActiveInput_MicGainSv.Data;
                            pairedSource.NotifySubscriber();
                        }
                    }
                    break;
            }
        }
    }
}
