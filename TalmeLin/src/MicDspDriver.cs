/*
 * Drives one mic or input channel's DSP parameters and its FPGA input and output patching.
 * Level-style handlers (trim, phase, delay, return switches, send trim) write a RealValue into a
 * DspDriver and push it with UpdateSmDsp or through the shared AudioDevice.AudioDriverList queue.
 * Patch handlers look up data in FpgaInputPatching or FpgaOutputPatching and push it with
 * UpdateFpga. Module IDs and parameter IDs start at 0 and stay there until SetDSPModuleID,
 * SetFPGAModuleID, SetOpFPGAModuleID and SetParameterIDs fill them in. Patch indices in certain
 * ranges also send a short message to the USB surface thread.
 */
namespace TalmeLin
{
    using Galritra.Objects;
    using System;
    using System.Linq;
    using static Galritra.Objects.BaseObject;
    using static TalmeLin.DspDriver;
    using static TalmeLin.AudioDevice;
    using static TalmeLin.MainWindow;
    public class MicDspDriver
    {
        readonly DspDriver delayParameter;
        /// <summary>
        /// Ident writes reach the FPGA only while this driver's ModuleID is not 0xFFFF, and
        /// InputPatchChanged assigns a real module ID only for patch indices 1 to 128.
        /// </summary>
        readonly InputIdentDriver MicIdentParameter;
        readonly DspDriver PhaseParameter;
        /// <summary>
        /// Return switch pair: SelectReturnSource sets one to Zero_dBs and the other to
        /// Min_DSP_dBs, or sets both to Min_DSP_dBs to silence the return.
        /// </summary>
        readonly DspDriver ReturnSw1Parameter;
        readonly DspDriver ReturnSw2Parameter;
        readonly DspDriver ReturnTrimParameter;
        readonly DspDriver SendTrimParameter;
        readonly DspDriver TrimParameter;
        readonly InputPatchDriver Input_AB_SwitchParameter;
        /// <summary>
        /// Carries the whole ChannelOutputRouting word that ProcessOutputpatch builds.
        /// </summary>
        readonly OutputPatchDriver Output_SwitchParameter;
        readonly InputPatchDriver InsertReturnParameter;
        readonly DspDriver InsertReturnSoureParameter;
        readonly InputPatchDriver MicParameter;

        /// <summary>
        /// Delay switch state: only 1 counts as on, and any other value makes the handlers send
        /// zero delay.
        /// </summary>
        private int delayin = 0;
        private float delayValueCurrent = 0;
        private float MicValueCurrent = DspDriver.Min_dBs;
        private float MicOffset = DspDriver.Zero_dBs;
        /// <summary>
        /// Copy of MicOffset that TrimValueChanged adds to every trim it sends.
        /// </summary>
        private float AudoMicOffset = DspDriver.Zero_dBs;
        /// <summary>
        /// Kept so MicValueChanged can resend the trim combined with a new offset.
        /// </summary>
        private float CurrentTrimValue = DspDriver.Zero_dBs;

        /// <summary>
        /// Four 12-bit slots at bits 0, 12, 36 and 48. The default puts 2047 in each slot: 2047,
        /// 2047&lt;&lt;12 (8384512), 2047&lt;&lt;36 and 2047&lt;&lt;48.
        /// </summary>
        private ulong ChannelOutputRouting;
        /// <summary>
        /// Static, so all instances share one array, allocated by the first constructor that finds
        /// it null.
        /// </summary>
        private static ulong[] OutputSelectArray = null;
        /// <summary>
        /// Added to the delay value. Setting it pushes nothing; it takes effect on the next
        /// DelaySwValueChanged or DelayValueChanged.
        /// </summary>
        public float delayOffsetCurrent { get; set; }
        /// <summary>
        /// Subtracted from the return channel mapping in Select_Mic_Input_Source.
        /// </summary>
        private static readonly ushort BusInputOffsett = 1;

        public Input48vLocalDriver Input_Local48Parameter;
        public InputMicGainLocalDriver Input_LocalGainParameter;
        public InputPadLocalDriver Input_LocalPadParameter;
        public bool SlaveHeadAmpMode { get; set; }
        public MicDspDriver()
        {
            SlaveHeadAmpMode = false;
            // Same default word that ProcessOutputpatch resets to before each rebuild.
            ChannelOutputRouting = 2047;
            ChannelOutputRouting |= 8384512;
            ChannelOutputRouting |= 140668768878592;
            ChannelOutputRouting |= 576179277326712832;
            MicIdentParameter = new InputIdentDriver();
            delayParameter = new DspDriver();
            PhaseParameter = new DspDriver();
            TrimParameter = new DspDriver();
            ReturnSw1Parameter = new DspDriver();
            ReturnSw2Parameter = new DspDriver();
            ReturnTrimParameter = new DspDriver();
            SendTrimParameter = new DspDriver();
            Input_AB_SwitchParameter = new InputPatchDriver();
            Output_SwitchParameter = new OutputPatchDriver();
            InsertReturnParameter = new InputPatchDriver();
            MicParameter = new InputPatchDriver();
            InsertReturnSoureParameter = new DspDriver();
            // Starts as a mic channel, so ProcessOutputpatch uses the DSP output mapping until
            // this is set true.
            InputChannelType = false;
            // Every parameter targets ID 0 until SetParameterIDs runs.
            delayParameter.ParameterID = 0;
            PhaseParameter.ParameterID = 0;
            MicIdentParameter.ParameterID = 0;
            TrimParameter.ParameterID = 0;
            ReturnSw1Parameter.ParameterID = 0;
            ReturnSw2Parameter.ParameterID = 0;
            ReturnTrimParameter.ParameterID = 0;
            SendTrimParameter.ParameterID = 0;
            InsertReturnSoureParameter.ParameterID = 0;
            InsertReturnParameter.ParameterID = 0;
            MicParameter.ParameterID = 0;
            InputPatchDataRef = 0;
            MainOutputAssignPatchDataRef = 0;
            InsertReturnPatchDataRef = 0;
            InputMicPatchData = 0;

            if (OutputSelectArray == null)
            {
                OutputSelectArray = new ulong[TotalFpgaBuss];
                for (int i = 0; i < TotalFpgaBuss; i++)
                {
                    OutputSelectArray[i] = 0;
                }
            }
        }

        /// <summary>
        /// Reference to the patch data used (to allow proper recall)
        /// </summary>
        public ushort InputPatchDataRef { get; set; }

        /// <summary>
        /// Reference to the patch data used (to allow proper recall)
        /// </summary>
        public ushort InputMicPatchData { get; set; }

        /// <summary>
        /// Reference to the patch data used (to allow proper recall)
        /// </summary>
        public ushort MainOutputAssignPatchDataRef { get; set; }

        /// <summary>
        /// Reference to the patch data used (to allow proper recall)
        /// </summary>
        public ushort DirectOutputAssignPatchDataRef { get; set; }

        /// <summary>
        /// Reference to the patch data used (to allow proper recall)
        /// </summary>
        public ushort InsertSendPatchDataRef { get; set; }

        /// <summary>
		/// Reference to the source used (to allow proper recall)
		/// </summary>
		public MixerSourceSelect MainOutputAssignPatchSrcRef { get; set; }

        /// <summary>
        /// Reference to the source used (to allow proper recall)
        /// </summary>
        public MixerSourceSelect DirectOutputAssignPatchSrcRef { get; set; }

        /// <summary>
        /// Reference to the source used (to allow proper recall)
        /// </summary>
        public MixerSourceSelect InsertSendPatchDataSrcRef { get; set; }

        /// <summary>
        /// Reference to the source used (to allow proper recall)
        /// </summary>
        public InsertReturnSourceSelect InsertReturnSoureSrcRef { get; set; }

        /// <summary>
        /// Reference to the patch data used (to allow proper recall)
        /// </summary>
        public ushort InsertReturnPatchDataRef { get; set; }

        /// <summary>
        /// Channel Type of input driver
        /// InputChannelType True for input channel
        /// InputChannelType False for MIC channel
        /// </summary>
        public bool InputChannelType { get; set; }
        /// <summary>
        /// Writes the first return switch directly, without the no-patch or hard-mute checks of
        /// SelectReturnSource and without rebuilding output routing.
        /// </summary>
        public void AdjustMainSource(float value)
        {
            ReturnSw1Parameter.RealValue = value;
            ReturnSw1Parameter.UpdateSmDsp();
        }

        public void AdjustSecondSource(float value)
        {
            ReturnSw2Parameter.RealValue = value;
            ReturnSw2Parameter.UpdateSmDsp();
        }

        /// <summary>
        /// Stores the switch state and sends at once through UpdateSmDsp. When on, it sends delay
        /// plus offset clamped at 0; when off, it sends 0, but the cached delay value is kept.
        /// </summary>
        public void DelaySwValueChanged(int value)
        {
            delayin = value;
            if (delayin == 1)
            {
                // Example: delay 3 and offset -5 give -2, which is clamped to 0.
                delayParameter.RealValue = Math.Max(0f, delayValueCurrent + delayOffsetCurrent);
            }
            else
            {
                delayParameter.RealValue = 0;
            }
            delayParameter.UpdateSmDsp();
        }
        /// <summary>
        /// Always caches the value. It only sends while the switch is on; otherwise
        /// DelaySwValueChanged applies it later.
        /// </summary>
        public void DelayValueChanged(float value)
        {
            delayValueCurrent = value;
            if (delayin == 1)
            {
                float finalcal = (float)(delayValueCurrent + delayOffsetCurrent);
                if (finalcal < 0)
                {
                    finalcal = 0;
                }
                delayParameter.RealValue = (float)finalcal;
                // Queues the driver instead of sending at once, and keeps at most one queued entry
                // for it. That entry's RealValue already holds the latest delay.
                if (!AudioDevice.AudioDriverList.Contains(delayParameter))
                {
                    AudioDevice.AudioDriverList.Enqueue(delayParameter);
                }
            }
        }
        /// <summary>
        /// Splits the value into integer and fraction parts. An integer part from 0 to 7 becomes
        /// the offset; any other integer part becomes Zero_dBs. The fraction is then added.
        /// </summary>
        public void MicValueChanged(float value)
        {
            MicValueCurrent = value;
            int Valueint = (int)value;
            float Valuedecimal = (float)(value - Valueint);
            // Example: 3.5 gives offset 3 + 0.5 = 3.5. 9.25 gives Zero_dBs + 0.25. -1.5 gives
            // Zero_dBs - 0.5, because the cast truncates toward zero.
            if (Valueint >= 0 && Valueint <= 7)
            {
                MicOffset = Valueint;
            }
            else
            {
                MicOffset = DspDriver.Zero_dBs;
            }
            MicOffset += Valuedecimal;
            AudoMicOffset = MicOffset;
            // Resends the last trim so the new offset reaches the DSP at once.
            TrimValueChanged(CurrentTrimValue);
        }
        /// <summary>
        /// A value of 1 sends a -1 multiplier (inverted); any other value sends 1.
        /// </summary>
        public void PhaseValueChanged(int value)
        {
            if (value == 1)
            {
                PhaseParameter.RealValue = -1f;
            }
            else
            {
                PhaseParameter.RealValue = 1f;
            }
            PhaseParameter.UpdateSmDsp();
        }
        public void ReturnTrimValueChanged(float value)
        {
            ReturnTrimParameter.RealValue = value;
            ReturnTrimParameter.UpdateSmDsp();
        }
        /// <summary>
        /// No input patched and hard mute both silence both return switches. Otherwise
        /// InsertReturnSouce 0 lets value pick the switch (1 opens the second, anything else opens
        /// the first). A nonzero InsertReturnSouce opens the first switch and sets the return
        /// source to 1.
        /// </summary>
        public void SelectReturnSource(int value, bool HardMuteActive, bool NoIpPatched, byte InsertReturnSouce = 0)
        {
            if (NoIpPatched)
            {
                ReturnSw1Parameter.RealValue = DspDriver.Min_DSP_dBs;
                ReturnSw2Parameter.RealValue = DspDriver.Min_DSP_dBs;
                ReturnSw1Parameter.UpdateSmDsp();
                ReturnSw2Parameter.UpdateSmDsp();
                InsertReturnSoureParameter.RealValue = 0;// Post Fader
                InsertReturnSoureParameter.UpdateSmDsp();
            }
            else
            {
                if (HardMuteActive)
                {
                    ReturnSw1Parameter.RealValue = DspDriver.Min_DSP_dBs;
                    ReturnSw2Parameter.RealValue = DspDriver.Min_DSP_dBs;
                    ReturnSw1Parameter.UpdateSmDsp();
                    ReturnSw2Parameter.UpdateSmDsp();
                    InsertReturnSoureParameter.RealValue = 0;// Post Fader
                    InsertReturnSoureParameter.UpdateSmDsp();
                }
                else
                {
                    if (InsertReturnSouce == 0)
                    {
                        if (value == 1)
                        {
                            InsertReturnSoureParameter.RealValue = 0;// Post Fader
                            InsertReturnSoureParameter.UpdateSmDsp();
                            ReturnSw1Parameter.RealValue = DspDriver.Min_DSP_dBs;
                            ReturnSw2Parameter.RealValue = DspDriver.Zero_dBs;
                            ReturnSw1Parameter.UpdateSmDsp();
                            ReturnSw2Parameter.UpdateSmDsp();
                        }
                        else
                        {
                            ReturnSw1Parameter.RealValue = DspDriver.Zero_dBs;
                            ReturnSw2Parameter.RealValue = DspDriver.Min_DSP_dBs;
                            ReturnSw1Parameter.UpdateSmDsp();
                            ReturnSw2Parameter.UpdateSmDsp();
                            InsertReturnSoureParameter.RealValue = 0;// Post Fader
                            InsertReturnSoureParameter.UpdateSmDsp();
                        }
                    }
                    else
                    {
                        ReturnSw1Parameter.RealValue = DspDriver.Zero_dBs;
                        ReturnSw2Parameter.RealValue = DspDriver.Min_DSP_dBs;
                        ReturnSw1Parameter.UpdateSmDsp();
                        ReturnSw2Parameter.UpdateSmDsp();
                        InsertReturnSoureParameter.RealValue = 1;// Pre Fader
                        InsertReturnSoureParameter.UpdateSmDsp();
                        // Must be set before the ProcessOutputpatch call below, which reads it for
                        // the insert send slot.
                        InsertSendPatchDataSrcRef = MixerSourceSelect.VirtualPostFaderSend;
                    }
                } 
            }      
            // Runs on every path, so output routing is rebuilt after each return source change.
            ProcessOutputpatch();
        }

        /// <summary>
        /// Sends to the surface only when the USB thread and its device exist; otherwise the call
        /// does nothing.
        /// </summary>
        private static void RouteToPatchChangedWaveMgs(ushort SocketNo, byte InOut)
        {
            if (MainWindow.UsbWavesClientThread?.SurfaceUsbTD != null)
            {
                byte InSelect;
                if (InOut == Switch_ON)
                {
                    InSelect = 1;
                }
                else
                {
                    InSelect = 0;
                }
                // Differs from RouteFromPatchChangedWaveMgs only in the third byte (18 here, 17
                // there). SocketNo is cast to a byte, and the callers' ranges give 0 to 63.
                byte[] msg = { 87, 6, 18, 4, (byte)SocketNo, InSelect };
                MainWindow.UsbWavesClientThread?.SurfaceUsbTD.WriteUsbData(msg);
            }
        }
        private static void RouteFromPatchChangedWaveMgs(ushort SocketNo, byte InOut)
        {
            if (MainWindow.UsbWavesClientThread?.SurfaceUsbTD != null)
            {
                byte InSelect;
                if (InOut == Switch_ON)
                {
                    InSelect = 1;
                }
                else
                {
                    InSelect = 0;
                }
                byte[] msg = { 87, 6, 17, 4, (byte)SocketNo, InSelect };
                MainWindow.UsbWavesClientThread?.SurfaceUsbTD.WriteUsbData(msg);
            }
        }

        /// <summary>
        /// Clears the ident first so the reset goes to the previously identified module, before
        /// ModuleID changes below. It then picks a rack and module from the patch index range.
        /// </summary>
        public void InputPatchChanged(int value)
        {
            //Revert Ident back to 0 before updating the Ident to a possibly new Rack ID
            IdentValueChanged(0);
            InputPatchDataRef = (ushort)value;
            if (InputPatchDataRef >= 1 && InputPatchDataRef <= 64)
            {
                Input_AB_SwitchParameter.PatchData = FpgaInputPatching[InputPatchDataRef].PatchData;
                // Example: index 70 falls in 65 to 128, giving ModuleID 5 on rack 3.
                MicIdentParameter.ModuleID = InputPatchDataRef - 1u;
                MicIdentParameter.MegaCommsChannel = 4;
                MicIdentParameter.RackNumber = 0x02;
                MicIdentParameter.DspParameter = (ushort)MicIdentParameter.ModuleID;
            }
            else if (InputPatchDataRef >= 65 && InputPatchDataRef <= 128)
            {
                Input_AB_SwitchParameter.PatchData = FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = InputPatchDataRef - 65u;
                MicIdentParameter.MegaCommsChannel = 4;
                MicIdentParameter.RackNumber = 0x03;
                MicIdentParameter.DspParameter = (ushort)MicIdentParameter.ModuleID;
            }
            else if (InputPatchDataRef >= 235 && InputPatchDataRef <= 298)
            {
                // These indices get no ident module. The socket is index minus 235 and is switched
                // on; for example, 240 turns on socket 5.
                Input_AB_SwitchParameter.PatchData = FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = 0xFFFF;
                ushort TempPatchData = (ushort)(InputPatchDataRef - 235);
                RouteFromPatchChangedWaveMgs(TempPatchData, Switch_ON);
            }
            else if (InputPatchDataRef >= 129 && InputPatchDataRef <= 192)
            {
                // These indices switch their socket (index minus 129) off.
                Input_AB_SwitchParameter.PatchData = FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = 0xFFFF;
                ushort TempPatchData = (ushort)(InputPatchDataRef - 129);
                RouteFromPatchChangedWaveMgs(TempPatchData, Switch_OFF); // Input off
            }
            else
            {
                // Indices 0, 193 to 234 and above 298 only patch. The index must still be valid
                // for FpgaInputPatching.
                Input_AB_SwitchParameter.PatchData = FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = 0xFFFF;
            }

            // The address comes from the switch driver's own ModuleID, set by SetFPGAModuleID, not
            // from the ident module chosen above.
            Input_AB_SwitchParameter.PatchAddr = MainInputSharkAddressLookup[(int)Input_AB_SwitchParameter.ModuleID];
            Input_AB_SwitchParameter.UpdateFpga();       // update fpga
        }

        public void Select_Mic_Input_Source()
        {
            MicParameter.PatchData = FpgaInputPatching[InputMicPatchData].PatchData;
            // PatchAddr is recomputed only for 56 output channels. Otherwise the previous
            // PatchAddr is reused with the new data.
            if (MaxOutputChannels == 56)
            {
                MicParameter.PatchAddr = (ushort)(DspReturnChannelMappings[getDspOutputMapping((ushort)MicParameter.ModuleID)] - BusInputOffsett);
            }
            MicParameter.UpdateFpga();
        }

        /// <summary>
        /// FromInputChannel picks the input-channel return lookup; otherwise the DSP output mapping
        /// is used.
        /// </summary>
        public void Select_Insert_Return_Source(bool FromInputChannel = true)
        {
            InsertReturnParameter.PatchData = FpgaInputPatching[InsertReturnPatchDataRef].PatchData;

            if (FromInputChannel)
            {
                InsertReturnParameter.PatchAddr = ReturnInputSharkAddressLookup[(int)InsertReturnParameter.ModuleID];
            }
            else
            {
                InsertReturnParameter.PatchAddr = DspReturnChannelMappings[getDspOutputMapping((ushort)InsertReturnParameter.ModuleID)];
            }
            InsertReturnParameter.UpdateFpga();

            // The USB surface message follows the FPGA write and uses the same index ranges and
            // offsets as InputPatchChanged.
            if (InsertReturnPatchDataRef >= 235 &
            InsertReturnPatchDataRef <= 298)
            {
                RouteFromPatchChangedWaveMgs((ushort)(InsertReturnPatchDataRef - 235), Switch_ON);
            }
            else if (InsertReturnPatchDataRef >= 129 &
                      InsertReturnPatchDataRef <= 192)
            {
                RouteFromPatchChangedWaveMgs((ushort)(InsertReturnPatchDataRef - 129),
                                             Switch_OFF); // Input off
            }
        }
        /// <summary>
        /// Rebuilds the output routing word from three patch choices: main, insert send, direct.
        /// Indices 1 to 128 fill the slots at bit 0 and then bit 36. Other indices fill bit 12 and
        /// then bit 48. Example: main 5, insert 140, direct 10 puts main at bit 0, insert at bit 12
        /// (socket 11 off), direct at bit 36; bit 48 keeps 2047.
        /// </summary>
        public void ProcessOutputpatch()
        {
            int NumChannelPatch = 0;
            int lastChannelindex = 0;

            ulong MainData = FpgaOutputPatching[MainOutputAssignPatchDataRef].PatchData;
            ulong InsertData = FpgaOutputPatching[InsertSendPatchDataRef].PatchData;
            ulong DirectData = FpgaOutputPatching[DirectOutputAssignPatchDataRef].PatchData;

            // Resets to the default each time, so routes cleared since the last call do not
            // linger.
            ChannelOutputRouting = 2047;
            ChannelOutputRouting |= 140668768878592;
            ChannelOutputRouting |= 576179277326712832;
            ChannelOutputRouting |= 8384512;

            // Patch data equal to 2047 is skipped and its slot keeps the default.
            if (MainData != 2047)
            {
                // Each slot value keeps the low 8 bits of the patch data, ORs in the source, and
                // sets bits 0x400 and 0x800.
                MainData &= 0xff;
                MainData |= ((ulong)MainOutputAssignPatchSrcRef);
                MainData |= 0x0400; // vmixer source enable
                MainData |= 0x0800; // vmixer destination enable
                if ((MainOutputAssignPatchDataRef >= 1) &&
                    (MainOutputAssignPatchDataRef <= 128))
                {
                    ChannelOutputRouting &= 0xFFFFFFFFFFFFF000;
                    ChannelOutputRouting |= MainData;
                    lastChannelindex++;
                }
                else
                {
                    ChannelOutputRouting &= 0xFFFFFFFFFF000FFF;
                    MainData = MainData << 12;
                    ChannelOutputRouting |= MainData;
                    NumChannelPatch++;

                    // Output-side ranges start at 233, while the input-side handlers start at 235.
                    if ((MainOutputAssignPatchDataRef >= 233) && (MainOutputAssignPatchDataRef <= 296))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(MainOutputAssignPatchDataRef - 233), Switch_ON);
                    }
                    else if ((MainOutputAssignPatchDataRef >= 129) && (MainOutputAssignPatchDataRef <= 192))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(MainOutputAssignPatchDataRef - 129), Switch_OFF);
                    }
                }
            }

            if (InsertData != 2047)
            {
                InsertData &= 0xff;
                // Unlike main and direct, the insert source is masked to 12 bits.
                InsertData |= ((ulong)InsertSendPatchDataSrcRef) & (0x0FFF);
                InsertData |= 0x0400; // vmixer source enable
                InsertData |= 0x0800; // vmixer destination enable
                if ((InsertSendPatchDataRef >= 1) &&
                    (InsertSendPatchDataRef <= 128))
                {
                    // Main can only have set lastChannelindex to 0 or 1 by now, so one of these
                    // branches always applies.
                    if (lastChannelindex == 0)
                    {
                        ChannelOutputRouting &= 0xFFFFFFFFFFFFF000;
                        ChannelOutputRouting |= InsertData;
                    }
                    if (lastChannelindex == 1)
                    {
                        ChannelOutputRouting &= 0x0FFF000FFFFFFFFF;
                        InsertData = InsertData << 36;
                        ChannelOutputRouting |= InsertData;
                    }
                    lastChannelindex++;
                }
                else
                {
                    if (NumChannelPatch == 0)
                    {
                        ChannelOutputRouting &= 0xFFFFFFFFFF000FFF;
                        InsertData = InsertData << 12;
                        ChannelOutputRouting |= InsertData;
                    }
                    else if (NumChannelPatch == 1)
                    {
                        ChannelOutputRouting &= 0x0000FFFFFFFFFFFF;
                        InsertData = InsertData << 48;
                        ChannelOutputRouting |= InsertData;
                    }
                    NumChannelPatch++;
                    if ((InsertSendPatchDataRef >= 233) && (InsertSendPatchDataRef <= 296))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(InsertSendPatchDataRef - 233), Switch_ON);
                    }
                    else if ((InsertSendPatchDataRef >= 129) && (InsertSendPatchDataRef <= 192))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(InsertSendPatchDataRef - 129), Switch_OFF);
                    }
                }

            }

            if (DirectData != 2047)
            {
                DirectData &= 0xff;
                DirectData |= ((ulong)DirectOutputAssignPatchSrcRef);
                DirectData |= 0x0400; // vmixer source enable
                DirectData |= 0x0800; // vmixer destination enable
                if ((DirectOutputAssignPatchDataRef >= 1) &&
                    (DirectOutputAssignPatchDataRef <= 128))
                {
                    // When both slots of a group are taken, the direct route is dropped and its
                    // USB surface message is skipped too.
                    if (lastChannelindex < 2)
                    {
                        if (lastChannelindex == 0)
                        {
                            ChannelOutputRouting &= 0xFFFFFFFFFFFFF000;
                            ChannelOutputRouting |= DirectData;
                        }
                        if (lastChannelindex == 1)
                        {
                            ChannelOutputRouting &= 0x0FFF000FFFFFFFFF;
                            DirectData = DirectData << 36;
                            ChannelOutputRouting |= DirectData;
                        }
                        lastChannelindex++;
                    }
                }
                else
                {
                    if (NumChannelPatch < 2)
                    {
                        if (NumChannelPatch == 0)
                        {
                            ChannelOutputRouting &= 0xFFFFFFFFFF000FFF;
                            DirectData = DirectData << 12;
                            ChannelOutputRouting |= DirectData;

                        }
                        else if (NumChannelPatch == 1)
                        {
                            ChannelOutputRouting &= 0x0000FFFFFFFFFFFF;
                            DirectData = DirectData << 48;
                            ChannelOutputRouting |= DirectData;
                        }
                        if ((DirectOutputAssignPatchDataRef >= 233) && (DirectOutputAssignPatchDataRef <= 296))
                        {
                            RouteToPatchChangedWaveMgs((ushort)(DirectOutputAssignPatchDataRef - 233), Switch_ON);
                        }
                        else if ((DirectOutputAssignPatchDataRef >= 129) && (DirectOutputAssignPatchDataRef <= 192))
                        {
                            RouteToPatchChangedWaveMgs((ushort)(DirectOutputAssignPatchDataRef - 129), Switch_OFF);
                        }
                    }
                }

            }

            // Input channels index DirectInputSharkAddressLookup by module ID; mic channels go
            // through getDspOutputMapping first.
            if (InputChannelType)
            {
                Output_SwitchParameter.PatchAddr = DirectInputSharkAddressLookup[(int)Output_SwitchParameter.ModuleID];
            }
            else
            {
                Output_SwitchParameter.PatchAddr = DspDriver.DirectOutputSharkAddressLookup[getDspOutputMapping((ushort)Output_SwitchParameter.ModuleID)];
            }

            Output_SwitchParameter.PatchData = ChannelOutputRouting;
            Output_SwitchParameter.UpdateFpga();
        }

        public void SendTrimValueChanged(float value)
        {
            SendTrimParameter.RealValue = value;
            SendTrimParameter.UpdateSmDsp();
        }

        public void SendInsertreturnSrcValueChanged(float value)
        {
            InsertReturnSoureParameter.RealValue = value;
            InsertReturnSoureParameter.UpdateSmDsp();
        }

        /// <summary>
        /// Sets one shared DSP module ID. The ident is parked at 0xFFFF so no ident write goes out
        /// until InputPatchChanged picks a rack module.
        /// </summary>
        public void SetDSPModuleID(uint id)
        {
            MicIdentParameter.ModuleID = 0xFFFF;
            delayParameter.ModuleID = id;
            PhaseParameter.ModuleID = id;
            TrimParameter.ModuleID = id;
            ReturnTrimParameter.ModuleID = id;
            SendTrimParameter.ModuleID = id;
            InsertReturnSoureParameter.ModuleID = id;
            ReturnSw1Parameter.ModuleID = id;
            ReturnSw2Parameter.ModuleID = id;
        }

        /// <summary>
        /// Set the FPGA Module ID
        /// </summary>
        /// <param name="id"></param>
        public void SetFPGAModuleID(uint id)
        {
			// Only the input-side patch drivers; the output patch driver takes its ID from
			// SetOpFPGAModuleID.
			Input_AB_SwitchParameter.ModuleID = id;
            InsertReturnParameter.ModuleID = id;
            MicParameter.ModuleID = id;
        }

		/// <summary>
		/// ProcessOutputpatch uses this ID to find the output patch address.
		/// </summary>
		public void SetOpFPGAModuleID(uint id)
		{
			Output_SwitchParameter.ModuleID = id;
		}

		/// <summary>
		/// SendSrc goes to the insert return source driver, and MicIdent goes to the ident driver.
		/// </summary>
		public void SetParameterIDs(DspParameterIDs Input_trim, DspParameterIDs MicPhase,
                                    DspParameterIDs MicDelay, DspParameterIDs MicIdent,
                                    DspParameterIDs ReturnSw1, DspParameterIDs ReturnSw2,
                                    DspParameterIDs ReturnTrim, DspParameterIDs SendTrim, DspParameterIDs SendSrc)
        {
            delayParameter.ParameterID = (uint)MicDelay;
            PhaseParameter.ParameterID = (uint)MicPhase;
            MicIdentParameter.ParameterID = (uint)MicIdent;
            TrimParameter.ParameterID = (uint)Input_trim;
            ReturnSw1Parameter.ParameterID = (uint)ReturnSw1;
            ReturnSw2Parameter.ParameterID = (uint)ReturnSw2;
            ReturnTrimParameter.ParameterID = (uint)ReturnTrim;
            SendTrimParameter.ParameterID = (uint)SendTrim;
            InsertReturnSoureParameter.ParameterID = (uint)SendSrc;
        }

        /// <summary>
        /// Sends trim plus the mic offset. Example: trim 2 with offset 3.5 sends 5.5.
        /// </summary>
        public void TrimValueChanged(float Value)
        {
            CurrentTrimValue = Value;

            TrimParameter.RealValue = Value + AudoMicOffset;
            TrimParameter.UpdateSmDsp();
        }

        /// <summary>
        /// Zero sends data index 0; any nonzero value sends 32.
        /// </summary>
        public void IdentValueChanged(int value)
        {
            if (value == 0)
            {
                MicIdentParameter.DataIndex = 0;
            }
            else
            {
                MicIdentParameter.DataIndex = 32;
            }

            if (MicIdentParameter.ModuleID != 0xFFFF)
            {
                MicIdentParameter.UpdateFpga();
			}
        }
    }
}
