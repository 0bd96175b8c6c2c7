/*
 * Keeps an input channel's state in step with device-level and rack-level state. It maps the
 * channel's mode onto a shared device input-mode slot and syncs left and right bus send settings
 * when an output bus changes mode or width. It mirrors device bus-source switches into the
 * channel, keeps the "safe" byte array that is pushed to the rack, and applies mic gain, phantom,
 * pad and socket-type updates coming from the rack. Most methods write a StateVars value and then
 * call NotifySubscriber so listeners refresh. Changes that must reach the server build a Spoof
 * object and call SetServer, set Data, then SpoofData and SendSpoof, in that order. The safe
 * methods share SafeData, SafeDataVal and GlobalSafe, and bus ids are a base id plus BusSpacing
 * times a pair offset.
 */
#region Using directives

using Galritra;
using Galritra.Objects;
using System;
using System.Timers;
using System.Runtime.CompilerServices;
using System.Windows.Automation;
using System.Windows;
using System.Diagnostics.SymbolStore;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Linq;
using System.Security.Policy;
using static Galritra.Objects.StateVariablesIds;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

using System.Collections.Generic;
#endregion

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        #region Private Methods

        /// <summary>
        /// Reads this channel's mode switch, reduces it to Off, Stereo or Mono, writes that into
        /// the device's input-mode slot for this channel's pair, then has the device apply it.
        /// </summary>
        private void ProcessMode(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars mySv;
            SvMap.TryGetValue((InputChannelSvIds)SvID, out mySv);

            uint myChannel = (uint)ModuleID;
            // Both channels of a pair resolve to the same slot index. ModuleID 4 (even) gives 4/2
            // = 2, and ModuleID 5 (odd) gives (5-1)/2 = 2.
            if ((myChannel & 1) == 0)
            {
                myChannel /= 2;
            }
            else
            {
                myChannel--;
                myChannel /= 2;
            }

            var convert_Mode = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)mySv).Data;

            // The device slot only takes three values: Dolby and DTS are sent as Stereo,
            // MonoOutput and Multichannel as Mono, and any unlisted value as Off.
            switch (convert_Mode)
            {
                case StateVariableIDs.InputChannelModes.Off:
                    //Do Nothing
                    convert_Mode = StateVariableIDs.InputChannelModes.Off;
                    break;
                case StateVariableIDs.InputChannelModes.Stereo:       //Stereo
                case StateVariableIDs.InputChannelModes.Dolby:        //Dolby
                case StateVariableIDs.InputChannelModes.DTS:          //DTS
                    convert_Mode = StateVariableIDs.InputChannelModes.Stereo;
                    break;
                case StateVariableIDs.InputChannelModes.Mono:         //Mono
                case StateVariableIDs.InputChannelModes.MonoOutput:   //MonoOutput
                case StateVariableIDs.InputChannelModes.Multichannel: //Multichannel
                    convert_Mode = StateVariableIDs.InputChannelModes.Mono;
                    break;
                default:
                    convert_Mode = StateVariableIDs.InputChannelModes.Off;
                    break;
            }

            // Device input-mode ids are contiguous from ADA_InputMode_00, one per pair. Pair 2
            // uses ADA_InputMode_00 + 2.
            ushort push_svID = (ushort)((ushort)StateVariableIDs.AudioDeviceIDs.ADA_InputMode_00 + (ushort)myChannel);

            ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((AudioDeviceIDs)push_svID, out mySv);
            ((StateVarsSwitch)mySv).Data = (byte)convert_Mode;

            ((AudioDevice)MyDeviceManager).SetChannelMode((AudioDeviceIDs)push_svID);

        }

        #endregion

        #region Public Method

        /// <summary>
        /// Reacts to an output bus mode change by reading that bus's width from the device, at
        /// ADA_OutputBusWidth_00 + busNumber.
        /// </summary>
        public void ProcessNewBusModes(int busNumber, OutputChannelBusModes NewMode)
        {
            StateVars bWidth = MyDeviceManager.getSV((ushort)((ushort)ADA_OutputBusWidth_00 + (ushort)busNumber));

            OutputChannelBusModes convert_width = (OutputChannelBusModes)((StateVarsSwitch)bWidth).Data;

            // Buses come in pairs that share one block of channel ids. busNumber 3 gives index 1
            // and shuffle BusSpacing, and being odd, it uses the B-side ids of that block.
            ushort offset = (ushort)InputChannelSvIds.BusSpacing;
            ushort index = (ushort)(busNumber / 2);
            ushort shuffle = (ushort)(offset * index);

            // For a mono bus whose on-toggle is set, the bus send value is forced to Zero_dBs on
            // the server. If the toggle is off, nothing is sent.
            if (convert_width == OutputChannelBusModes.Mono)
            {

                ushort SourceID;
                ushort BusID;

                if ((busNumber & 0x1) == 1)
                {
                    SourceID = (ushort)((ushort)InputChannelSvIds.BusBtoggleA + shuffle);
                    BusID = (ushort)((ushort)InputChannelSvIds.BusBValueA + shuffle); ;
                }
                else
                {
                    SourceID = (ushort)((ushort)InputChannelSvIds.BusAtoggleA + shuffle);
                    BusID = (ushort)((ushort)InputChannelSvIds.BusAValueA + shuffle);
                }

                StateVars svBusToggleLeftOn = getSV(SourceID);

                if (((StateVarsSwitch)svBusToggleLeftOn).Data == BaseObject.Switch_ON)
                {
                    // The spoof names this channel's Handle as both server and source. Data must
                    // be set before SpoofData and SendSpoof are called.
                    SpoofGain spoof = new SpoofGain(this);
                    spoof.SetServer(Handle, BusID, Handle);
                    spoof.Data = DspDriver.Zero_dBs;
                    spoof.SpoofData();
                    spoof.SendSpoof();
                }
            }
            else        //Change from Mono To Stereo Need to Set Link to FALSE
            {
                // Only an even (left) bus number clears BusLinkA, and only when it is currently
                // ON, so no message goes out if the link is already off. Odd bus numbers do
                // nothing in this branch.
                if ((busNumber & 0x1) == 0)                                                 //if side is left side
                {
                    StateVars svBusToggleLeftLink = getSV((ushort)((ushort)InputChannelSvIds.BusLinkA + shuffle));

                    if (((StateVarsSwitch)svBusToggleLeftLink).Data == BaseObject.Switch_ON)
                    {
                        SpoofSwitch spoof = new SpoofSwitch(this);
                        spoof.SetServer(Handle, (ushort)((ushort)InputChannelSvIds.BusLinkA + shuffle), Handle);
                        spoof.Data = BaseObject.Switch_OFF;
                        spoof.SpoofData();
                        spoof.SendSpoof();
                    }
                }
            }
        }

        /// <summary>
        /// Here busNumber is used as a pair index, unlike ProcessNewBusModes, which halves it. It
        /// indexes BusObjectArray directly, and the id offset is busNumber * BusSpacing. For
        /// busNumber 2 that is BusObjectArray[2] with offset 2*BusSpacing.
        /// </summary>
        public void ProcessNewBusWidths(int busNumber, OutputChannelBusWidths NewWidth)
        {
            ushort index = (ushort)busNumber;
            ushort offset = (ushort)InputChannelSvIds.BusSpacing;
            busNumber *= offset;

            // On a change to mono, the B side is made a copy of the A side for the send value, the
            // on-toggle, the source toggle and the vca-off switch.
            if (NewWidth == OutputChannelBusWidths.Mono)        //Stereo to Mono
            {
                StateVars svBusLeft;
                StateVars svBusRight;
                //---------- Sync Right Side Left and Right Side

                ////------VCA
                svBusLeft = getSV((ushort)((ushort)InputChannelSvIds.BusAValueA + busNumber));
                svBusRight = getSV((ushort)((ushort)InputChannelSvIds.BusBValueA + busNumber));

                ((StateVarsGain)svBusRight).Data = ((StateVarsGain)svBusLeft).Data;

                // Both sides are notified after each copy so subscribers of each side see the
                // matched values.
                svBusLeft.NotifySubscriber();
                svBusRight.NotifySubscriber();

                ////------VCA LINKE BUTTON
                svBusLeft = getSV((ushort)((ushort)InputChannelSvIds.BusAtoggleA + busNumber));
                svBusRight = getSV((ushort)((ushort)InputChannelSvIds.BusBtoggleA + busNumber));

                ((StateVarsSwitch)svBusRight).Data = ((StateVarsSwitch)svBusLeft).Data;

                svBusLeft.NotifySubscriber();
                svBusRight.NotifySubscriber();

                ////------VCA FOLLOW BUTTON
                svBusLeft = getSV((ushort)((ushort)InputChannelSvIds.BusAtoggleB + busNumber));
                svBusRight = getSV((ushort)((ushort)InputChannelSvIds.BusBtoggleB + busNumber));

                ((StateVarsSwitch)svBusRight).Data = ((StateVarsSwitch)svBusLeft).Data;

                svBusLeft.NotifySubscriber();
                svBusRight.NotifySubscriber();

                ////------VCA OFF BUTTON
                svBusLeft = getSV((ushort)((ushort)InputChannelSvIds.BusAvcaoffA + busNumber));
                svBusRight = getSV((ushort)((ushort)InputChannelSvIds.BusBvcaoffA + busNumber));

                ((StateVarsSwitch)svBusRight).Data = ((StateVarsSwitch)svBusLeft).Data;

                svBusLeft.NotifySubscriber();
                svBusRight.NotifySubscriber();
            }

            // These nine calls run for every width, after any copying above, and hand the pair's
            // bus object each of its nine ids with false.
            BusObjectArray[index].BusToggleLeftOn((ushort)((ushort)InputChannelSvIds.BusAtoggleA + busNumber), false);
            BusObjectArray[index].BusToggleRightOn((ushort)((ushort)InputChannelSvIds.BusBtoggleA + busNumber), false);
            BusObjectArray[index].BusToggleLeftSource((ushort)((ushort)InputChannelSvIds.BusAtoggleB + busNumber), false);
            BusObjectArray[index].BusToggleRightSource((ushort)((ushort)InputChannelSvIds.BusBtoggleB + busNumber), false);
            BusObjectArray[index].BusLeftValue((ushort)((ushort)InputChannelSvIds.BusAValueA + busNumber), false);
            BusObjectArray[index].BusRightValue((ushort)((ushort)InputChannelSvIds.BusBValueA + busNumber), false);
            BusObjectArray[index].BusToggleLeftVca((ushort)((ushort)InputChannelSvIds.BusAvcaoffA + busNumber), false);
            BusObjectArray[index].BusToggleRightVca((ushort)((ushort)InputChannelSvIds.BusBvcaoffA + busNumber), false);
            BusObjectArray[index].BusPanValue((ushort)((ushort)InputChannelSvIds.BusPanValueA + busNumber), false);
        }

        /// <summary>
        /// Copies a device switch (svID) into this channel's BusAtoggleB for the bus, notifies
        /// subscribers, and sends the same value to the server.
        /// </summary>
        public void ProcessLeftBusSource(ushort Busnum, AudioDeviceIDs svID)
        {
            StateVars targetSv = MyDeviceManager.getSV((ushort)svID);
            StateVars requestSv;
            ushort shuffle = (ushort)InputChannelSvIds.BusSpacing;

            // The offset is (Busnum * BusSpacing) / 2, multiplied before dividing. With a
            // BusSpacing of 20, Busnum 4 gives 80 / 2 = 40. The compound assignment truncates the
            // product to ushort, so it wraps past 65535.
            Busnum *= shuffle;
            Busnum /= 2;

            // The resulting id must exist in SvMap and svID must exist on the device manager;
            // otherwise a null StateVars is dereferenced below.
            SvMap.TryGetValue((InputChannelSvIds)(ushort)(InputChannelSvIds.BusAtoggleB + Busnum), out requestSv);

            ((StateVarsSwitch)requestSv).Data = ((StateVarsSwitch)targetSv).Data;
            requestSv.NotifySubscriber();

            // The server is sent the value now held in requestSv, which equals the device switch
            // just copied.
            SpoofSwitch spoof = new SpoofSwitch(this);

            spoof.SetServer(Handle, (ushort)((ushort)InputChannelSvIds.BusAtoggleB + Busnum), Handle);
            spoof.Data = ((StateVarsSwitch)requestSv).Data;
            spoof.SpoofData();
            spoof.SendSpoof();
        }

        /// <summary>
        /// Same steps and the same id arithmetic as ProcessLeftBusSource: the device switch is
        /// copied into BusAtoggleB + offset, notified, and sent.
        /// </summary>
        public void ProcessRightBusSource(ushort Busnum, AudioDeviceIDs svID)
        {
            StateVars targetSv = MyDeviceManager.getSV((ushort)svID);
            StateVars requestSv;
            ushort shuffle = (ushort)InputChannelSvIds.BusSpacing;

            Busnum *= shuffle;
            Busnum /= 2;

            SvMap.TryGetValue((InputChannelSvIds)(ushort)(InputChannelSvIds.BusAtoggleB + Busnum), out requestSv);

            ((StateVarsSwitch)requestSv).Data = ((StateVarsSwitch)targetSv).Data;
            requestSv.NotifySubscriber();

            SpoofSwitch spoof = new SpoofSwitch(this);

            spoof.SetServer(Handle, (ushort)((ushort)InputChannelSvIds.BusAtoggleB + Busnum), Handle);
            spoof.Data = ((StateVarsSwitch)requestSv).Data;
            spoof.SpoofData();
            spoof.SendSpoof();
        }

        /// <summary>
        /// Restores only the entries flagged DefaultsResetable. Each one is notified as soon as it
        /// is restored, so subscribers may see partly restored state until the loop ends.
        /// </summary>
        public override void RestoreFactoryDefaults()
        {
            foreach (KeyValuePair<InputChannelSvIds, StateVars> entry in SvMap)
            {
                var mySv = entry.Value;
                if (mySv.DefaultsResetable)
                {
                    mySv.CopyFromDefault();
                    mySv.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Only these three state variables have their current values stored as defaults here.
        /// </summary>
        public override void CopyDefaultValues()
        {
            ChannelNameSv.CopyToDefault();
            InsertReturnAudio_PatchSv.CopyToDefault();
            InsertSendAudio_PatchSv.CopyToDefault();
        }

        /// <summary>
        /// Sets the patching safe and, unless GlobalSafe is set, writes recallSafe into SafeData.
        /// Either way, it then sends the whole array to the rack. SafeData must hold at least 2
        /// bytes, or nothing happens.
        /// </summary>
        public void ProcessPatchingSafe(bool recallSafe)
        {
            if (SafeData.Length < 2) return;
            PatchingSafe = recallSafe;

            byte[] MyData = SafeData;
            if (!GlobalSafe)
            {
                SafeAssignObj.AssignPartSafeData(this, true, SafeAssignObj.InputPatching, recallSafe);
                // The per-entry flags start at byte 3, one byte per InputGainAB entry in list
                // order. Only entries whose first message is InputMainA_AudioPatchSp get written,
                // and the other bytes are left for ProcessHeadAmpSafe.
                int index = 3;
                foreach (List<SpoofMessage> i in SafeAssignObj.InputGainAB)
                {
                    if (i[0] == SafeAssignObj.InputMainA_AudioPatchSp)
                    {
                        MyData[index] = Convert.ToByte(recallSafe);
                    }
                    index++;
                }
                SafeData = MyData;
            }
            // Rack block layout: byte 0 is 1, byte 1 is ModuleID truncated to a byte, then
            // SafeData from byte 2. A 6-byte SafeData fills bytes 2 to 7. spoof.Data must be at
            // least SafeData.Length + 2 long.
            SpoofBlock spoof = new SpoofBlock(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioRackIDs.RackInputSafe, Handle);
            spoof.Data[0] = 1;
            spoof.Data[1] = (byte)ModuleID;
            Array.Copy(SafeData, 0, spoof.Data, 2, SafeData.Length);
            spoof.SpoofData();
            spoof.SendSpoof();
        }

        /// <summary>
        /// Only sets the automation-safe flag on the device's ADA_InputModeSafe block. No
        /// subscriber is notified and no message is sent.
        /// </summary>
        public void ProcessModeSafe(bool recallSafe)
        {
            StateVars mySv;
            ((AudioDevice)MyDeviceManager).SvMap.TryGetValue(AudioDeviceIDs.ADA_InputModeSafe, out mySv);
            ((StateVarsBlock)mySv).AutomationSafeFlag = recallSafe;
        }

        /// <summary>
        /// Replaces SafeData with Data, reapplies the safe assignment from SafeDataVal, and sends
        /// the rack block. GlobalSafe is taken last from SafeDataVal byte 0, where any nonzero
        /// value means true.
        /// </summary>
        public void UpdateSafeData(byte[] Data, bool IgnoreSafeFalse = false)
        {
            SafeData = Data;
            SafeAssignObj.SetAssignSafe(this, true, SafeDataVal, true, IgnoreSafeFalse);
            SpoofBlock spoof = new SpoofBlock(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioRackIDs.RackInputSafe, Handle);
            spoof.Data[0] = 1;
            spoof.Data[1] = (byte)ModuleID;
            Array.Copy(SafeData, 0, spoof.Data, 2, SafeData.Length);
            spoof.SpoofData();
            spoof.SendSpoof();
            GlobalSafe = Convert.ToBoolean(SafeDataVal.Data[0]);
        }

        /// <summary>
        /// Merges startup safe bytes into SafeData. A longer incoming array or a project change
        /// replaces SafeData outright; otherwise each incoming byte is ORed with SafeDataVal.
        /// </summary>
        public void StartupSafeData(byte[] Data, bool IsProjectChange = false)
        {
            // tempData wraps the incoming bytes, so the assignment and GlobalSafe below follow
            // Data itself, not the merged SafeData.
            StateVarsBlock tempData = new StateVarsBlock(Data, false, false);
            if (Data.Length > SafeData.Length)
            {
                SafeData = Data;
            }
            else if (IsProjectChange)
            {
                SafeData = Data;
            }
            else
            {
                // SafeDataVal.Data must be at least Data.Length long, and bytes of SafeData past
                // Data.Length keep their old values. Data {0,1,0} with SafeDataVal {1,0,0} gives
                // {1,1,0}.
                for (int i = 0; i < Data.Length; i++)
                {
                    SafeData[i] = (byte)(Data[i] | SafeDataVal.Data[i]);
                }
            }

            SafeAssignObj.SetAssignSafe(this, true, tempData, true, true);
            SpoofBlock spoof = new SpoofBlock(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioRackIDs.RackInputSafe, Handle);
            spoof.Data[0] = 1;
            spoof.Data[1] = (byte)ModuleID;
            Array.Copy(SafeData, 0, spoof.Data, 2, SafeData.Length);
            spoof.SpoofData();
            spoof.SendSpoof();
            GlobalSafe = Convert.ToBoolean(tempData.Data[0]); ;
        }

        /// <summary>
        /// Each dummy handler ignores its arguments, resets its dummy to a fixed value and
        /// notifies: the fader to Min_dBs, the encoder to Zero_dBs, the switches to 1 and 0, and
        /// the string to empty.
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
        /// Headamp counterpart of ProcessPatchingSafe. It assigns the InputGainAB safe part and
        /// writes recallSafe only into bytes whose entry's first message is not
        /// InputMainA_AudioPatchSp, starting at byte 3.
        /// </summary>
        public void ProcessHeadAmpSafe(bool recallSafe)
        {
            if (SafeData.Length < 2) return;

            var bArray = SafeData;

            if (bArray.Length < 2) return;

            HeadampSafe = recallSafe;
            if (!GlobalSafe)
            {
                SafeAssignObj.AssignPartSafeData(this, true, SafeAssignObj.InputGainAB, recallSafe);
                int index = 3;
                foreach (List<SpoofMessage> i in SafeAssignObj.InputGainAB)
                {
                    if (i[0] != SafeAssignObj.InputMainA_AudioPatchSp)
                    {
                        bArray[index] = Convert.ToByte(recallSafe);
                    }
                    index++;
                }
                SafeData = bArray;
            }

            // The rack block is sent even when GlobalSafe skipped the per-entry update, so the
            // rack always gets the current SafeData.
            SpoofBlock spoof = new SpoofBlock(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioRackIDs.RackInputSafe, Handle);
            spoof.Data[0] = 1;
            spoof.Data[1] = (byte)ModuleID;
            Array.Copy(SafeData, 0, spoof.Data, 2, SafeData.Length);
            spoof.SpoofData();
            spoof.SendSpoof();
        }

        /// <summary>
        /// Applies a mic safe from the rack. InputA_Safes or InputB_Safes sets the gain, phantom
        /// and pad automation-safe flags of that input, and any other patch id changes no flags.
        /// This is skipped entirely when GlobalSafe is set.
        /// </summary>
        public override void UpdateFromRackSafe(ushort patch, bool data)        //This is for the Mic
        {
            if (SafeData.Length < 2) return;

            var bArray = SafeData;
            if (!GlobalSafe)
            {
                switch ((InputChannelSvIds)patch)
                {
                    case InputChannelSvIds.InputA_Safes:
                        MicInputSection.InputA_MicGainSv.AutomationSafeFlag = data;
                        MicInputSection.InputA_PhantomSwSv.AutomationSafeFlag = data;
                        MicInputSection.InputA_PadSv.AutomationSafeFlag = data;
                        break;
                    case InputChannelSvIds.InputB_Safes:
                        MicInputSection.InputB_MicGainSv.AutomationSafeFlag = data;
                        MicInputSection.InputB_PhantomSwSv.AutomationSafeFlag = data;
                        MicInputSection.InputB_PadSv.AutomationSafeFlag = data;
                        break;
                }

                // Byte 3 holds one mic-safe flag for both inputs: 1 if either input's gain is
                // safe. A true and B false gives 1.
                byte temp_mic = Convert.ToByte(MicInputSection.InputA_MicGainSv.AutomationSafeFlag);
                temp_mic |= Convert.ToByte(MicInputSection.InputB_MicGainSv.AutomationSafeFlag);

                bArray[3] = temp_mic;

                SafeData = bArray;
            }
            SpoofBlock spoof = new SpoofBlock(Parent);
            spoof.SetServer(Parent.Handle, (ushort)StateVariableIDs.AudioRackIDs.RackInputSafe, Handle);
            spoof.Data[0] = 1;
            spoof.Data[1] = (byte)ModuleID;
            Array.Copy(SafeData, 0, spoof.Data, 2, SafeData.Length);
            spoof.SpoofData();
            spoof.SendSpoof();
        }

        /// <summary>
        /// Stores a phantom or pad value for input A or B. It is mirrored to the active-input state
        /// only when that input is selected (Select_A_B 0 for A, 1 for B). Other patch ids are
        /// ignored.
        /// </summary>
        public override void UpdateFromRackByte(ushort patch, byte data)
        {
            switch ((InputChannelSvIds)patch)
            {
                case InputChannelSvIds.InputA_PhantomSw:
                    MicInputSection.InputA_PhantomSwSv.Data = data;
                    MicInputSection.InputA_PhantomSwSv.NotifySubscriber();

                    if (MicInputSection.Select_A_B_sv.Data == 0)
                    {
                        MicInputSection.ActiveInput_PhantomSwSv.Data = data;
                        MicInputSection.ActiveInput_PhantomSwSv.NotifySubscriber();
                        // The active-input status flags are refreshed with the same byte, keyed by
                        // the active phantom id.
                        MicInputSection.UpdatesInputStaustFlags(data, (InputChannelSvIds)ecActiveInput_PhantomSw);
                    }
                    break;
                case InputChannelSvIds.InputB_PhantomSw:
                    MicInputSection.InputB_PhantomSwSv.Data = data;
                    MicInputSection.InputB_PhantomSwSv.NotifySubscriber();

                    if (MicInputSection.Select_A_B_sv.Data == 1)
                    {
                        MicInputSection.ActiveInput_PhantomSwSv.Data = data;
                        MicInputSection.ActiveInput_PhantomSwSv.NotifySubscriber();
                        MicInputSection.UpdatesInputStaustFlags(data, (InputChannelSvIds)ecActiveInput_PhantomSw);
                    }
                    break;
                case InputChannelSvIds.InputA_PadSwitch:
                    MicInputSection.InputA_PadSv.Data = data;
                    MicInputSection.InputA_PadSv.NotifySubscriber();

                    if (MicInputSection.Select_A_B_sv.Data == 0)
                    {
                        MicInputSection.ActiveInputPadSv.Data = data;
                        MicInputSection.ActiveInputPadSv.NotifySubscriber();
                        MicInputSection.UpdatesInputStaustFlags(data, (InputChannelSvIds)ecActive_Pad);
                    }
                    break;
                case InputChannelSvIds.InputB_PadSwitch:
                    MicInputSection.InputB_PadSv.Data = data;
                    MicInputSection.InputB_PadSv.NotifySubscriber();

                    if (MicInputSection.Select_A_B_sv.Data == 1)
                    {
                        MicInputSection.ActiveInputPadSv.Data = data;
                        MicInputSection.ActiveInputPadSv.NotifySubscriber();
                        MicInputSection.UpdatesInputStaustFlags(data, (InputChannelSvIds)ecActive_Pad);
                    }
                    break;
            }            
        }

        /// <summary>
        /// Asks the device for the socket type of input A's current patch. The type goes to
        /// InputA_TypeSV and the second name string becomes the patch name. The active input is
        /// only updated when A is selected.
        /// </summary>
        public override void UpdateFromRacktypeA()
        {
            string str1, str2;
            MicInputSection.InputA_TypeSV.Data = (byte)((AudioDevice)MyDeviceManager).getInputCurrentSocketType(MicInputSection.InputMainA_AudioPatchSv.Data, out str1, out str2);

            MicInputSection.InputA_PatchNameSv.Data = str2;

            if (MicInputSection.Select_A_B_sv.Data == 0)
            {
                MicInputSection.ActiveInput_TypeSV.Data = MicInputSection.InputA_TypeSV.Data;

                StateVars InputMode = getSV((ushort)InputChannelSvIds.A_StereoMode00);
                // The mode is read from this channel's A_StereoMode00 switch. In Multichannel mode
                // the paired channel is given the same values so both channels stay in sync.
                if (((StateVarsSwitch)InputMode).Data == (byte)StateVariableIDs.InputChannelModes.Multichannel)   //Make sure the A and B channel are in sync for this mode
                {
                    StateVars PairATypeSV;                    
                    // The paired channel must contain both ids in its SvMap, or the casts below
                    // dereference null.
                    PairedChannel.SvMap.TryGetValue((InputChannelSvIds)ARAP_dev_inputA_type, out PairATypeSV);
                    StateVars PairInputPatchNameSv;                    
                    PairedChannel.SvMap.TryGetValue((InputChannelSvIds)ARAP_dev_inputa_name, out PairInputPatchNameSv);
                    
                    ((StateVarsSwitch)PairATypeSV).Data = MicInputSection.ActiveInput_TypeSV.Data;
                    ((StateVarsSwitch)PairInputPatchNameSv).Data = MicInputSection.ActiveInput_TypeSV.Data;
                    
                    PairATypeSV.NotifySubscriber();
                    PairInputPatchNameSv.NotifySubscriber();
                }

                // The active patch name and type are notified after the paired channel, so the
                // pair is already updated when these subscribers run.
                MicInputSection.ActiveInputPatchNameSv.Data = str2;
                MicInputSection.ActiveInputPatchNameSv.NotifySubscriber();
                MicInputSection.ActiveInput_TypeSV.NotifySubscriber();

            }
        }

        /// <summary>
        /// Input B version of UpdateFromRacktypeA. Here any nonzero Select_A_B value counts as B
        /// selected, whereas the byte and float handlers test for exactly 1.
        /// </summary>
        public override void UpdateFromRacktypeB()
        {
            string str1, str2;
            MicInputSection.InputB_TypeSV.Data = (byte)((AudioDevice)MyDeviceManager).getInputCurrentSocketType(MicInputSection.InputMainB_AudioPatchSv.Data, out str1, out str2);

            MicInputSection.InputB_PatchNameSv.Data = str2;

            if (MicInputSection.Select_A_B_sv.Data != 0)
            {
                MicInputSection.ActiveInput_TypeSV.Data = MicInputSection.InputB_TypeSV.Data;
                StateVars InputMode = getSV((ushort)InputChannelSvIds.A_StereoMode00);
                if (((StateVarsSwitch)InputMode).Data == (byte)StateVariableIDs.InputChannelModes.Multichannel)   //Make sure the A and B channel are in sync for this mode
                {
                    StateVars PairBTypeSV;                    
                    PairedChannel.SvMap.TryGetValue((InputChannelSvIds)ARAP_dev_inputB_type, out PairBTypeSV);

                    StateVars PairInputPatchNameSv;                    
                    PairedChannel.SvMap.TryGetValue((InputChannelSvIds)ARAP_dev_inputa_name, out PairInputPatchNameSv);

                    ((StateVarsSwitch)PairBTypeSV).Data = MicInputSection.ActiveInput_TypeSV.Data;
                    ((StateVarsSwitch)PairInputPatchNameSv).Data = MicInputSection.ActiveInput_TypeSV.Data;

                    PairBTypeSV.NotifySubscriber();
                    PairInputPatchNameSv.NotifySubscriber();
                    
                }
                MicInputSection.ActiveInputPatchNameSv.Data = str2;

                MicInputSection.ActiveInputPatchNameSv.NotifySubscriber();
                MicInputSection.ActiveInput_TypeSV.NotifySubscriber();

            }
        }

        /// <summary>
        /// Stores a mic gain from the rack on input A or B. When that input is selected, the gain
        /// also goes to the active-input gain and to the mic driver.
        /// </summary>
        public override void UpdateFromRackFloat(ushort patch, float data)
        {
            switch ((InputChannelSvIds)patch)
            {
                case InputChannelSvIds.InputA_MicGain:
                    MicInputSection.InputA_MicGainSv.Data = data;
                    MicInputSection.InputA_MicGainSv.NotifySubscriber();
                    if (MicInputSection.Select_A_B_sv.Data == 0)
                    {
                        MicInputSection.ActiveInput_MicGainSv.Data = data;
                        MicInputSection.ActiveInput_MicGainSv.NotifySubscriber();
                        MicInputSection.InputMicDriver.MicValueChanged(data);
                        
                        // This check uses ChannelMode, not the A_StereoMode00 switch read by the
                        // type handlers. In Multichannel mode the active gain is copied to the
                        // paired channel's gain entry.
                        if (ChannelMode == (byte)StateVariableIDs.InputChannelModes.Multichannel)
                        {
                            StateVars PairMicGain;
                            PairedChannel.SvMap.TryGetValue((InputChannelSvIds)ARAP_hdv_INPB_gr_main, out PairMicGain);
                            ((StateVarsGain)PairMicGain).Data = MicInputSection.ActiveInput_MicGainSv.Data;
                            PairMicGain.NotifySubscriber();
                        }
                    }
                    break;
                case InputChannelSvIds.InputB_MicGain:
                    MicInputSection.InputB_MicGainSv.Data = data;
                    MicInputSection.InputB_MicGainSv.NotifySubscriber();
                    if (MicInputSection.Select_A_B_sv.Data == 1)
                    {
                        MicInputSection.ActiveInput_MicGainSv.Data = data;
                        MicInputSection.ActiveInput_MicGainSv.NotifySubscriber();
                        MicInputSection.InputMicDriver.MicValueChanged(data);
                        
                        if (ChannelMode == (byte)StateVariableIDs.InputChannelModes.Multichannel)
                        {
                            StateVars PairMicGain;
                            PairedChannel.SvMap.TryGetValue((InputChannelSvIds)ARAP_hdv_INPB_gr_main, out PairMicGain);
                            ((StateVarsGain)PairMicGain).Data = MicInputSection.ActiveInput_MicGainSv.Data;
                            PairMicGain.NotifySubscriber();
                            
                        }
                    }
                    break;
            }
        }

        #endregion
    }
}
