/*
 * Drives one input channel strip. The constructor creates the DSP and FPGA parameter drivers, and
 * SetParameterIDs and the Set*ModuleID methods address them. Each *Changed method then turns a
 * control value into a RealValue, DataIndex or PatchData and pushes it with UpdateSmDsp or
 * UpdateFpga, or queues it. The head-amp value is folded into the trim gain through a shared
 * offset. Output routing packs up to four 12-bit destination fields into one 64-bit word taken
 * from FpgaOutputPatching. Patch references in the 129–192 and 233/235-based ranges also send a
 * six-byte USB message to the surface. Until SetParameterIDs runs, every driver it covers carries
 * parameter ID zero.
 */
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace TalmeLin    
{
    /// <summary>
    /// Etype6 Mic/Line input control Module
    /// </summary>
    public class MicDspDriver
    {
        #region Constructor
        /// <summary>
        /// Etype6 Mic/Line input control Constructor
        /// </summary>
        public MicDspDriver()
        {
            this.SlaveHeadAmpMode = false;

            // ChannelOutputRouting is made of four 12-bit destination fields, at bits 0–11, 12–23,
            // 36–47 and 48–59. Each field is preset to 0x7FF here, and ProcessOutputpatch rebuilds
            // the same default before it fills any field.
            this.ChannelOutputRouting = 0x00000000000007FFL;
            //Internal
            this.ChannelOutputRouting |= 0x00000000007FF000;
            //AB Out
            this.ChannelOutputRouting |= 0x00007FF000000000;
            //Return out
            this.ChannelOutputRouting |= 0x07FF000000000000;

            MicIdentParameter = new InputIdentDriver();
            delayParameter = new DspDriver();
            PhaseParameter = new DspDriver();       //InPolarity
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
            
            // False makes ProcessOutputpatch take its patch address from
            // DirectOutputSharkAddressLookup through getDspOutputMapping. True selects
            // DirectInputSharkAddressLookup instead.
            InputChannelType = false;

            // Every parameter ID starts at zero. SetParameterIDs later overwrites all of them
            // except InsertReturnParameter and MicParameter, which stay at zero.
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

            // OutputSelectArray is static, so the null check means only the first constructed
            // instance allocates it. Every later instance shares the same array, which is sized by
            // BaseObject.TotalFpgaBuss.
            if (OutputSelectArray == null)
            {
                OutputSelectArray = new ulong[BaseObject.TotalFpgaBuss];
                for (int wk = 0; wk < BaseObject.TotalFpgaBuss; wk++)
                {
                    OutputSelectArray[wk] = 0;
                }
            }
        }
        #endregion

        #region SetParameters
        /// <summary>
        /// Set Parameter Id's 
        /// </summary>
        /// <param name="Input_trim"></param>
        /// <param name="MicPhase"></param>
        /// <param name="MicDelay"></param>
        /// <param name="MicIdent"></param>
        /// <param name="ReturnSw1"></param>
        /// <param name="ReturnSw2"></param>
        /// <param name="ReturnTrim"></param>
        /// <param name="SendTrim"></param>
        /// <param name="SendSrc"></param>
        public void SetParameterIDs ( 
            BaseObject.DspParameterIDs Input_trim, 
            BaseObject.DspParameterIDs MicPhase, 
            BaseObject.DspParameterIDs MicDelay, 
            BaseObject.DspParameterIDs MicIdent, 
            BaseObject.DspParameterIDs ReturnSw1, 
            BaseObject.DspParameterIDs ReturnSw2, 
            BaseObject.DspParameterIDs ReturnTrim, 
            BaseObject.DspParameterIDs SendTrim, 
            BaseObject.DspParameterIDs SendSrc                        
            )
        {
            // Parameters are assigned in a different order from the argument list. For example,
            // Input_trim feeds TrimParameter and SendSrc feeds InsertReturnSoureParameter, which
            // SelectReturnSource and SendInsertreturnSrcValueChanged later drive.
            delayParameter.ParameterID = (UInt32)MicDelay;
            PhaseParameter.ParameterID = (UInt32)MicPhase;         
            MicIdentParameter.ParameterID = (UInt32)MicIdent;
            TrimParameter.ParameterID = (UInt32)Input_trim;
            ReturnSw1Parameter.ParameterID = (UInt32)ReturnSw1;
            ReturnSw2Parameter.ParameterID = (UInt32)ReturnSw2;
            ReturnTrimParameter.ParameterID = (UInt32)ReturnTrim;
            SendTrimParameter.ParameterID = (UInt32)SendTrim;
            InsertReturnSoureParameter.ParameterID = (UInt32)SendSrc;            
        }
        #endregion

        #region Mic Gain and Offset Control
        private float MicValueCurrent = DspDriver.Min_dBs;
        private float MicOffset = DspDriver.Zero_dBs;
        /// <summary>
        /// AudoMicOffset is the offset that TrimValueChanged adds to the trim. MicValueChanged
        /// builds the offset in MicOffset and then copies it here.
        /// </summary>
        private float AudoMicOffset = DspDriver.Zero_dBs;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="value">
        /// The headamp values are integers in the range 0 to 70dB
        /// </param>
        public void MicValueChanged(float value)
        {
            MicValueCurrent = value;
            // The value is split into a whole part, truncated toward zero, and a fraction. Only
            // whole parts from 0 to 7 become the offset; larger ones fall back to Zero_dBs, and
            // the fraction is always added. For example, 5.5 gives 5 + 0.5 = 5.5, 32.25 gives
            // Zero_dBs + 0.25, and -0.5 gives 0 + (-0.5) = -0.5.
            int mical = (int)value;
            float fmical = value - mical;

            if ((mical >= 0) && (mical <= 7))
            {
                MicOffset = mical;
            }
            else
            {
                MicOffset = DspDriver.Zero_dBs;
            }

            MicOffset += fmical;
            AudoMicOffset = MicOffset;
            // Reapplies the stored trim so the new offset reaches TrimParameter at once, without
            // waiting for the next trim change.
            TrimValueChanged(CurrentTrimValue);
        }
       
        #endregion

        #region Module Gain
        private float CurrentTrimValue = DspDriver.Zero_dBs;
        /// <summary>
        /// Trim Gain control -20dB to +20dB
        /// </summary>
        /// <param name="Value"></param>
        public void TrimValueChanged(float Value)
        {           
            CurrentTrimValue = Value;
            // The DSP receives the trim plus the head-amp offset. For example, a trim of 3 with an
            // offset of 5.5 sends 8.5, while CurrentTrimValue keeps the plain 3 for the next
            // recalculation.
            TrimParameter.RealValue = Value + AudoMicOffset;
            TrimParameter.UpdateSmDsp();            
        }
        #endregion

        #region MicIdent Led
        /// <summary>
        /// Mic Ident Led control
        /// </summary>
        /// <param name="value">
        /// 0=No Led Driving, 32 Drive Led
        /// </param>
        public void IdentValueChanged(int value)
        {
            // Any nonzero value drives the LED with index 32; only zero turns it off.
            if (value == 0)
            {
                MicIdentParameter.DataIndex = (uint)0;
            }
            else
            {
                MicIdentParameter.DataIndex = (uint)32;
            }

            //Check if we have a Valid PHY Address
            if (MicIdentParameter.ModuleID != 0xFFFF)
            {
                // The LED update is sent only when ModuleID is not 0xFFFF. SetDSPModuleID sets
                // that value, and InputPatchChanged sets it for every patch outside 1–128.
                MicIdentParameter.UpdateFpga();
            }
        }
        #endregion

        #region Phase
        /// <summary>
        /// Mic phase control
        /// </summary>
        /// <param name="value"></param>
        public void PhaseValueChanged(int value)
        {
            // Only exactly 1 inverts the polarity to -1. Zero and every other value give +1.
            if (value == 1)
            {
                PhaseParameter.RealValue = -1;
            }
            else
            {
                PhaseParameter.RealValue = +1;
            }
            PhaseParameter.UpdateSmDsp();          
        }
        #endregion

        #region Delay
        
        /// <summary>
        /// delayin holds the delay switch state, and only the value 1 enables the delay.
        /// </summary>
        private int delayin;
        private float delayValueCurrent;
        /// <summary>
        /// This offset is added to the user delay, and the sum is clamped at zero before it is
        /// sent.
        /// </summary>
        public float delayOffsetCurrent { get; set; }

        /// <summary>
        /// Mic Delay Switch
        /// </summary>
        /// <param name="value"></param>
        public void DelaySwValueChanged(int value)
        {
            delayin = value;
            if (delayin == 1)
            {
                // For example, a delay of 2.0 with an offset of -3.0 gives Math.Max(0, -1) = 0.
                delayParameter.RealValue = Math.Max(0f, delayValueCurrent + delayOffsetCurrent);
            }
            else
            {
                delayParameter.RealValue = 0.0f;
            }

            // The update is sent in both states, so switching the delay off pushes 0 to the DSP.
            delayParameter.UpdateSmDsp();
        }
        
        /// <summary>
        /// Mic Delay Control
        /// </summary>
        /// <param name="value">
        /// 0.00 -> 20.00 ms
        /// </param>
        public void DelayValueChanged(float value)
        {
            delayValueCurrent = value;
            // While the switch is off, the new value is only stored. DelaySwValueChanged applies
            // it when the switch is turned on.
            if (delayin == 1)
            {
                double DelayVal = delayValueCurrent + delayOffsetCurrent;
                if (DelayVal < 0)
                {
                    DelayVal = 0;
                }

                delayParameter.RealValue = (float)DelayVal;
                // Unlike the other controls, the delay is queued on AudioDevice.AudioDriverList
                // instead of being sent at once. The Contains check stops the same driver from
                // being enqueued again while an entry for it is already pending.
                if(!AudioDevice.AudioDriverList.Contains(delayParameter))
                {
                    AudioDevice.AudioDriverList.Enqueue(delayParameter);
                }
            }
        }
        #endregion

        #region HardMute
        /// <summary>
        /// Input Change
        /// </summary>
        /// <param name="value">
        /// if value=1 from XLR otherwise from DSP
        /// </param>
        public void InputPatchChanged(int value)
        {
            //Turn off LED
            IdentValueChanged(0);

            // The ident LED was turned off just before this, while MicIdentParameter still
            // addressed the previously patched module. Reassigning ModuleID first would leave that
            // module's LED lit.
            InputPatchDataRef = (ushort)(value);

            // Patch references 1–64 address rack 2 with module ref-1, and 65–128 address rack 3
            // with module ref-65; for example, 70 gives module 5 on rack 3. References 235–298 and
            // 129–192 have no ident target and send a USB routing message instead. Any other
            // reference, including 0, only loads its patch data.
            if ((InputPatchDataRef >= 1) && (InputPatchDataRef <= 64))
            {
                Input_AB_SwitchParameter.PatchData = DspDriver.FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = (uint)(InputPatchDataRef - 1);
                MicIdentParameter.MegaCommsChannel = 4;
                MicIdentParameter.RackNumber = 2;
                MicIdentParameter.DspParameter = (ushort)(MicIdentParameter.ModuleID);
            } //64 IO modules
            else if ((InputPatchDataRef >= 65) && (InputPatchDataRef <= 128))
            {
                Input_AB_SwitchParameter.PatchData = DspDriver.FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = (uint)(InputPatchDataRef - 65);
                MicIdentParameter.MegaCommsChannel = 4;
                MicIdentParameter.RackNumber = 3;
                MicIdentParameter.DspParameter = (ushort)(MicIdentParameter.ModuleID);
            }
            else if ((InputPatchDataRef >= 235) && (InputPatchDataRef <= 298))
            {
                Input_AB_SwitchParameter.PatchData = DspDriver.FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = 0xFFFF;
                //Set Wave Out routing
                RouteFromPatchChangedWaveMgs((ushort)(InputPatchDataRef - 235), BaseObject.Switch_ON);
            }
            else if ((InputPatchDataRef >= 129) && (InputPatchDataRef <= 192))
            {
                Input_AB_SwitchParameter.PatchData = DspDriver.FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = 0xFFFF;
                RouteFromPatchChangedWaveMgs((ushort)(InputPatchDataRef - 129), BaseObject.Switch_OFF);
            }
            else
            {
                Input_AB_SwitchParameter.PatchData = DspDriver.FpgaInputPatching[InputPatchDataRef].PatchData;
                MicIdentParameter.ModuleID = 0xFFFF;
            }

            // The patch address is looked up by the FPGA module ID from SetFPGAModuleID, not by
            // the patch reference, so the same address is used whatever source is patched.
            Input_AB_SwitchParameter.PatchAddr = DspDriver.MainInputSharkAddressLookup[Input_AB_SwitchParameter.ModuleID];
            Input_AB_SwitchParameter.UpdateFpga();            
        }

        /// <summary>
        /// Both USB helpers send the same six-byte message shape, which differs only in its third
        /// byte. The last byte is 1 for Switch_ON and 0 otherwise, and the socket number is cast to
        /// a byte. Nothing is sent while the USB client thread or its device is null.
        /// ProcessOutputpatch uses this "To" variant, while input and insert-return patching use
        /// the "From" variant.
        /// </summary>
        private static void RouteToPatchChangedWaveMgs(ushort SocketNo, byte InOut)
        {
            if (MainWindow.UsbWavesClientThread?.SurfaceUsbTD != null)
            {
                byte data = 0;
                if (InOut == BaseObject.Switch_ON) data = 1;
                byte[] MsgBytes = { 0x57, 0x06, 0x12, 0x04, (byte)SocketNo, data };
                MainWindow.UsbWavesClientThread?.SurfaceUsbTD.WriteUsbData(MsgBytes);
            }
        }

        private static void RouteFromPatchChangedWaveMgs(ushort SocketNo, byte InOut)
        {
            if (MainWindow.UsbWavesClientThread?.SurfaceUsbTD != null)
            {
                byte data = 0;
                if (InOut == BaseObject.Switch_ON) data = 1;
                byte[] MsgBytes = { 0x57, 0x06, 0x11, 0x04, (byte)SocketNo, data };
                MainWindow.UsbWavesClientThread?.SurfaceUsbTD.WriteUsbData(MsgBytes);
            }
        }
        #endregion

        /// <summary>
        /// Mic Input Source select from Pot. 1= XLR, X = Line/TB (from 3072 as a relative address)
        /// </summary>
        public void Select_Mic_Input_Source()
        {
            // PatchData comes from InputMicPatchData. PatchAddr is recomputed only when
            // MaxOutputChannels is 56; otherwise the address already on MicParameter is sent.
            MicParameter.PatchData = DspDriver.FpgaInputPatching[InputMicPatchData].PatchData;

            if (BaseObject.MaxOutputChannels == 56)
            {
                // The address is the DSP return mapping of this module minus BusInputOffsett,
                // which is 1.
                MicParameter.PatchAddr = (ushort)(DspDriver.DspReturnChannelMappings[DspDriver.getDspOutputMapping((ushort)MicParameter.ModuleID)] - BusInputOffsett);
            }

            MicParameter.UpdateFpga();
        }

        public void Select_Insert_Return_Source(bool FromInputChannel = true)
        {
            // With FromInputChannel true, the address comes from ReturnInputSharkAddressLookup by
            // module ID. With false, it comes from the same DSP return mapping as
            // Select_Mic_Input_Source, but without subtracting the offset.
            InsertReturnParameter.PatchData = DspDriver.FpgaInputPatching[InsertReturnPatchDataRef].PatchData;

            if (FromInputChannel)
            {
                InsertReturnParameter.PatchAddr = DspDriver.ReturnInputSharkAddressLookup[InsertReturnParameter.ModuleID];
            }
            else
            {
                InsertReturnParameter.PatchAddr = DspDriver.DspReturnChannelMappings[DspDriver.getDspOutputMapping((ushort)InsertReturnParameter.ModuleID)];
            }

            InsertReturnParameter.UpdateFpga();

            // The same range rules as InputPatchChanged apply here; for example, reference 130
            // sends socket 1 with the OFF flag. The single & evaluates both comparisons but gives
            // the same result as &&.
            if ((InsertReturnPatchDataRef >= 235) & (InsertReturnPatchDataRef <= 298))
            {
                RouteFromPatchChangedWaveMgs((ushort)(InsertReturnPatchDataRef - 235), BaseObject.Switch_ON);
            }
            else if ((InsertReturnPatchDataRef >= 129) & (InsertReturnPatchDataRef <= 192))
            {
                RouteFromPatchChangedWaveMgs((ushort)(InsertReturnPatchDataRef - 129), BaseObject.Switch_OFF);
            }
        }

        /// <summary>
        /// Mic As Direct Out Audio Routing  
        /// </summary>
        public DspDriver.MixerSourceSelect MainOutputAssignPatchSrcRef { get; set; }
        public DspDriver.MixerSourceSelect DirectOutputAssignPatchSrcRef { get; set; }
        public DspDriver.MixerSourceSelect InsertSendPatchDataSrcRef { get; set; }
        public DspDriver.InsertReturnSourceSelect InsertReturnSoureSrcRef { get; set; }

        /// <summary>
        /// ChannelOutputRouting is rebuilt from its defaults on each ProcessOutputpatch call, so no
        /// routing carries over from earlier calls.
        /// </summary>
        private ulong ChannelOutputRouting;
        private static ulong[] OutputSelectArray = null;

        /// <summary>
        /// Converts up to three patch entries (main, insert send and direct) into 12-bit fields of
        /// one routing word. Each field is the low 8 bits of PatchData combined with the source
        /// select and bits 0x400 and 0x800. Internal destinations (references 1–128) take bits 0–11
        /// and then 36–47, and all other destinations take bits 12–23 and then 48–59. Fields are
        /// placed in the order main, insert, direct, so the direct output is dropped when both
        /// slots of its kind are already taken.
        /// </summary>
        public void ProcessOutputpatch()
        {
            int Internal = 0;
            int Ext = 0;

            ulong MainOutputData = DspDriver.FpgaOutputPatching[MainOutputAssignPatchDataRef].PatchData;
            ulong InsertData = DspDriver.FpgaOutputPatching[InsertSendPatchDataRef].PatchData;
            ulong DirectOutputData = DspDriver.FpgaOutputPatching[DirectOutputAssignPatchDataRef].PatchData;

            ChannelOutputRouting = 0x00000000000007FFL;
            ChannelOutputRouting |= 0x00000000007FF000;
            ChannelOutputRouting |= 0x00007FF000000000;
            ChannelOutputRouting |= 0x07FF000000000000;

            // An entry whose PatchData equals 0x7FF is skipped, leaving its field at the default.
            if (MainOutputData != 0x00000000000007FF)
            {
                MainOutputData &= 0xFF;
                // For example, PatchData 0x1234 becomes 0x34, and with a source value of zero the
                // two flag bits make it 0xC34.
                MainOutputData |= (UInt16)(MainOutputAssignPatchSrcRef);
                MainOutputData |= 0x0400;
                MainOutputData |= 0x0800;

                if ((MainOutputAssignPatchDataRef >= 1) && (MainOutputAssignPatchDataRef <= 128))
                {
                    //Internal
                    ChannelOutputRouting &= 0xFFFFFFFFFFFFF000L;
                    ChannelOutputRouting |= MainOutputData;
                    Internal++;
                }
                else
                {
                    //Ext
                    ChannelOutputRouting &= 0xFFFFFFFFFF000FFFL;
                    // For example, field 0xC34 shifted by 12 becomes 0xC34000, which lands in bits
                    // 12–23.
                    MainOutputData = MainOutputData << 12;
                    ChannelOutputRouting |= MainOutputData;
                    Ext++;

                    // For external destinations, references 233–296 send socket ref-233 with the
                    // ON flag, and 129–192 send ref-129 with the OFF flag. For example, reference
                    // 240 gives socket 7 on.
                    if ((MainOutputAssignPatchDataRef >= 233) && (MainOutputAssignPatchDataRef <= 296))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(MainOutputAssignPatchDataRef - 233), BaseObject.Switch_ON);
                    }
                    else if ((MainOutputAssignPatchDataRef >= 129) && (MainOutputAssignPatchDataRef <= 192))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(MainOutputAssignPatchDataRef - 129), BaseObject.Switch_OFF);
                    }
                }
            }

            if (InsertData != 0x00000000000007FF)
            {
                InsertData &= 0xFF;
                // Unlike the main and direct sources, the insert source is masked to 12 bits
                // before it is combined.
                InsertData |= (UInt16)(InsertSendPatchDataSrcRef) & 0xFFFu;
                InsertData |= 0x0400;
                InsertData |= 0x0800;

                if ((InsertSendPatchDataRef >= 1) && (InsertSendPatchDataRef <= 128))
                {
                    //Internal
                    if (Internal == 0)
                    {
                        // The insert send takes bits 0–11 when the main output is not internal.
                        // Otherwise it moves to bits 36–47, which the mask clears first.
                        ChannelOutputRouting &= 0xFFFFFFFFFFFFF000L;
                        ChannelOutputRouting |= InsertData;
                    }
                    else
                    {
                        ChannelOutputRouting &= 0x0FFF000FFFFFFFFF;
                        InsertData <<= 36;
                        ChannelOutputRouting |= InsertData;
                    }
                    Internal++;
                }
                else
                {
                    //Ext
                    if (Ext == 0)
                    {
                        ChannelOutputRouting &= 0xFFFFFFFFFF000FFFL;
                        InsertData <<= 12;
                        ChannelOutputRouting |= InsertData;
                    }
                    else if (Ext == 1)
                    {
                        // The mask clears bits 48–63, and the 48-bit shift places the field in
                        // bits 48–59.
                        ChannelOutputRouting &= 0x0000FFFFFFFFFFFF;
                        InsertData <<= 48;
                        ChannelOutputRouting |= InsertData;
                    }

                    Ext++;
                    if ((InsertSendPatchDataRef >= 233) && (InsertSendPatchDataRef <= 296))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(InsertSendPatchDataRef - 233), BaseObject.Switch_ON);
                    }
                    else if ((InsertSendPatchDataRef >= 129) && (InsertSendPatchDataRef <= 192))
                    {
                        RouteToPatchChangedWaveMgs((ushort)(InsertSendPatchDataRef - 129), BaseObject.Switch_OFF);
                    }
                }
            }

            if (DirectOutputData != 0x00000000000007FF)
            {
                DirectOutputData &= 0xFF;
                DirectOutputData |= (UInt16)(DirectOutputAssignPatchSrcRef);
                DirectOutputData |= 0x0400;
                DirectOutputData |= 0x0800;

                if ((DirectOutputAssignPatchDataRef >= 1) && (DirectOutputAssignPatchDataRef <= 128))
                {
                    //Internal
                    if (Internal < 2)
                    {
                        if (Internal == 0)
                        {
                            ChannelOutputRouting &= 0xFFFFFFFFFFFFF000L;
                            ChannelOutputRouting |= DirectOutputData;
                        }
                        else
                        {
                            ChannelOutputRouting &= 0x0FFF000FFFFFFFFF;
                            DirectOutputData <<= 36;
                            ChannelOutputRouting |= DirectOutputData;
                        }
                        Internal++;
                    }
                }
                else
                {
                    //Ext
                    if (Ext < 2)
                    {
                        if (Ext == 0)
                        {
                            ChannelOutputRouting &= 0xFFFFFFFFFF000FFFL;
                            DirectOutputData <<= 12;
                            ChannelOutputRouting |= DirectOutputData;
                        }
                        else if (Ext == 1)
                        {
                            ChannelOutputRouting &= 0x0000FFFFFFFFFFFF;
                            DirectOutputData <<= 48;
                            ChannelOutputRouting |= DirectOutputData;
                        }

                        if ((DirectOutputAssignPatchDataRef >= 233) && (DirectOutputAssignPatchDataRef <= 296))
                        {
                            RouteToPatchChangedWaveMgs((ushort)(DirectOutputAssignPatchDataRef - 233), BaseObject.Switch_ON);
                        }
                        else if ((DirectOutputAssignPatchDataRef >= 129) && (DirectOutputAssignPatchDataRef <= 192))
                        {
                            RouteToPatchChangedWaveMgs((ushort)(DirectOutputAssignPatchDataRef - 129), BaseObject.Switch_OFF);
                        }
                    }
                }
            }

            if (InputChannelType == true)
            {
                // The patch address is chosen by channel type. Input channels index the lookup
                // table by module ID directly, and output channels go through getDspOutputMapping
                // first.
                Output_SwitchParameter.PatchAddr = DspDriver.DirectInputSharkAddressLookup[Output_SwitchParameter.ModuleID];
            }
            else
            {
                Output_SwitchParameter.PatchAddr = DspDriver.DirectOutputSharkAddressLookup[DspDriver.getDspOutputMapping((ushort)(Output_SwitchParameter.ModuleID))];
            }

            // The whole word is written on every call, even when all three entries were skipped,
            // which restores the defaults on the FPGA.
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
            //Value required 0.0 = Insert Send from Input, 1.0 = Insert Send from Channel Out
            InsertReturnSoureParameter.RealValue = value;
            InsertReturnSoureParameter.UpdateSmDsp();
        }

        public void ReturnTrimValueChanged(float value)
        {
            ReturnTrimParameter.RealValue = value;
            ReturnTrimParameter.UpdateSmDsp();
        }

        /// <summary>
        /// When nothing is patched or hard mute is active, both return switches go to Min_DSP_dBs
        /// and the insert source resets to 0. A normal mic return with value 1 opens ReturnSw2
        /// only, and any other value opens ReturnSw1 only. An insert return ignores value: it opens
        /// ReturnSw1, sets the insert source to 1, and switches the insert send to
        /// VirtualPostFaderSend.
        /// </summary>
        public void SelectReturnSource(int value, bool HardMuteActive, bool NoIpPatched, byte InsertReturnSouce = 0)
        {
            if (NoIpPatched)
            {
                ReturnSw1Parameter.RealValue = DspDriver.Min_DSP_dBs;
                ReturnSw2Parameter.RealValue = DspDriver.Min_DSP_dBs;
                ReturnSw1Parameter.UpdateSmDsp();
                ReturnSw2Parameter.UpdateSmDsp();
                //Reset to post trim
                InsertReturnSoureParameter.RealValue = 0.0f;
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
                    //Reset to post trim
                    InsertReturnSoureParameter.RealValue = 0.0f;
                    InsertReturnSoureParameter.UpdateSmDsp();
                }
                else
                {
                    if (InsertReturnSouce == 0)
                    {
                        //Normal Mic Return Channel
                        if (value == 1)
                        {
                            InsertReturnSoureParameter.RealValue = 0.0f;
                            InsertReturnSoureParameter.UpdateSmDsp();

                            //Show As Active (Route DSP to Stream 1)
                            ReturnSw1Parameter.RealValue = DspDriver.Min_DSP_dBs;
                            ReturnSw2Parameter.RealValue = DspDriver.Zero_dBs;
                            ReturnSw1Parameter.UpdateSmDsp();
                            ReturnSw2Parameter.UpdateSmDsp();
                        }
                        else
                        {
                            //Hide Return Channel (Route FPGA to Stream 2)
                            ReturnSw1Parameter.RealValue = DspDriver.Zero_dBs;
                            ReturnSw2Parameter.RealValue = DspDriver.Min_DSP_dBs;
                            ReturnSw1Parameter.UpdateSmDsp();
                            ReturnSw2Parameter.UpdateSmDsp();

                            InsertReturnSoureParameter.RealValue = 0.0f;
                            InsertReturnSoureParameter.UpdateSmDsp();
                        }
                    }
                    else
                    {
                        //Insert Return Channel
                        //Show As Active (Route DSP to Stream 1)
                        ReturnSw1Parameter.RealValue = DspDriver.Zero_dBs;
                        ReturnSw2Parameter.RealValue = DspDriver.Min_DSP_dBs;
                        ReturnSw1Parameter.UpdateSmDsp();
                        ReturnSw2Parameter.UpdateSmDsp();
                        // The changed insert-send source only reaches the FPGA through the
                        // ProcessOutputpatch call at the end of this method.
                        InsertReturnSoureParameter.RealValue = 1.0f;
                        InsertReturnSoureParameter.UpdateSmDsp();
                        
                        //Source Send
                        InsertSendPatchDataSrcRef = DspDriver.MixerSourceSelect.VirtualPostFaderSend;
                    }
                }
            }

            // Routing is recomputed on every path. InsertSendPatchDataSrcRef keeps
            // VirtualPostFaderSend after a later call takes a different branch, because no other
            // branch here assigns it.
            ProcessOutputpatch();
        }
        #region Etype6 Interface
        /// <summary>
        /// Main Source Return Trim
        /// </summary>
        /// <param name="value"></param>
        public void AdjustMainSource(float value)
        {
            // Writes any level directly to ReturnSw1, replacing what SelectReturnSource set until
            // that method runs again.
            ReturnSw1Parameter.RealValue = value;
            ReturnSw1Parameter.UpdateSmDsp();
        }

        /// <summary>
        /// Second Return Source Trim
        /// </summary>
        /// <param name="value"></param>
        public void AdjustSecondSource(float value)
        {
            ReturnSw2Parameter.RealValue = value;
            ReturnSw2Parameter.UpdateSmDsp();
        }
        #endregion

        #region Audio Driver Class
        public Input48vLocalDriver Input_Local48Parameter;
        public InputMicGainLocalDriver Input_LocalGainParameter;
        public InputPadLocalDriver Input_LocalPadParameter;
        #endregion

        #region ModuleID management
        /// <summary>
        /// Gives every DSP driver the same module ID. It also resets the ident target to 0xFFFF, so
        /// IdentValueChanged sends nothing until InputPatchChanged assigns a module.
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
        /// The three FPGA input patch drivers share this ID. InputPatchChanged and the two Select
        /// methods use it as the index into their address lookup tables.
        /// </summary>
        public void SetFPGAModuleID(uint id)
        {
            Input_AB_SwitchParameter.ModuleID = id;
            InsertReturnParameter.ModuleID = id;
            MicParameter.ModuleID = id;
        }

        public void SetOpFPGAModuleID(uint id)
        {
            // The output patch driver has its own ID, which ProcessOutputpatch uses to look up the
            // direct output address.
            Output_SwitchParameter.ModuleID = id;
        }
        #endregion

        #region Audio Drivers
        /// <summary>
        /// These drivers are created once in the constructor. Only their properties change
        /// afterwards.
        /// </summary>
        private readonly InputIdentDriver MicIdentParameter;
        private readonly DspDriver delayParameter;
        private readonly DspDriver PhaseParameter;
        private readonly DspDriver ReturnSw1Parameter;
        private readonly DspDriver ReturnSw2Parameter;
        private readonly DspDriver ReturnTrimParameter;
        private readonly DspDriver SendTrimParameter;
        private readonly DspDriver TrimParameter;

        private readonly InputPatchDriver Input_AB_SwitchParameter;
        private readonly OutputPatchDriver Output_SwitchParameter;
        private readonly InputPatchDriver InsertReturnParameter;
        private readonly DspDriver InsertReturnSoureParameter;
        private readonly InputPatchDriver MicParameter;
        #endregion

        #region Patching Variables

        /// <summary>
        /// InputPatchChanged overwrites InputPatchDataRef, and Select_Mic_Input_Source reads
        /// InputMicPatchData.
        /// </summary>
        public ushort InputPatchDataRef { get; set; }
        public UInt16 InputMicPatchData { get; set; }

        /// <summary>
        /// Type required by Etype6_overview
        /// </summary>
        public ushort MainOutputAssignPatchDataRef { get; set; }
        /// <summary>
        /// Type required by Etype6_overview
        /// </summary>
        public ushort DirectOutputAssignPatchDataRef { get; set; }
        /// <summary>
        /// Type required by Etype6_overview
        /// </summary>
        public ushort InsertSendPatchDataRef { get; set; }
        /// <summary>
        /// Type required by Etype6_overview
        /// </summary>
        public ushort InsertReturnPatchDataRef { get; set; }
        public bool InputChannelType { get; set; }
        private static readonly ushort BusInputOffsett = 1;
        public bool SlaveHeadAmpMode { get; set; }
        #endregion
    }
}
