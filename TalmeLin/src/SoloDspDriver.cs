/*
 * Drives solo monitoring for one channel on the FPGA mixer through ten child drivers: five gain
 * drivers and five source selectors, one of each for the left monitor, right monitor, centre
 * wedge, left phones and right phones. After construction every parameter ID is zero, so
 * SetParameterIDs must run before the children address real parameters. Pan and width are stored
 * together and mapped through LcrTable and BusGainMap into gain indexes for the monitor pair and
 * the wedge. The Routed methods set a single output to a given gain or to the minimum. The class's
 * own UpdateFpga builds and sends one gain message from its own fields.
 */
using Galritra.Objects;


namespace TalmeLin
{
    public class SoloDspDriver : DspDriver
    {
        /// <summary>
        /// Byte offsets in the message that UpdateFpga builds. Offsets 0 to 12, 16 and 17 are never
        /// written there, so they keep the zero that a new byte array starts with.
        /// </summary>
        private enum mOffset : ushort
        {
            MessageHeaderB1 = 0,
            MessageHeaderB2 = 1,
            MessageHeaderB3 = 2,
            MessageHeaderB4 = 3,
            OverallBCB1 = 4,
            OverallBCB2 = 5,
            OverallBCB3 = 6,
            OverallBCB4 = 7,
            BlockBCB1 = 8,
            BlockBCB2 = 9,
            BlockBCB3 = 10,
            BlockBCB4 = 11,
            MessageType = 12,
            SequenceNo1 = 13,
            SequenceNo2 = 14,
            SequenceNo3 = 15,
            CommandHeader = 16,
            CommandByteCount = 17,
            MixerBlockNumber = 18,
            MixerNumber = 19,
            GainAddrsLSB = 20,
            GainAddrsMSB = 21,
            GainDataLSB = 22,
            GainDataMSB = 23,
            /// <summary>
            /// The checksum covers offsets 12 through 23 only, so the header bytes 0 to 11 are
            /// outside it.
            /// </summary>
            CheckSum = 24,
            GlennsDummy = 25,
            SizeofBuffer = 26
        }


        //TD Driver for FPGA parameter drving
        private PanFpgaGainDriver CentreWedgeParameter;
        /// <summary>
        /// Gain drivers set the level of each output, while the source drivers declared below
        /// select what feeds each output.
        /// </summary>
        private PanFpgaGainDriver LeftMonitorParameter;
        private PanFpgaGainDriver LeftPhonesParameter;
        private ushort m_GainAddr;
        private byte m_MixerBlockNo;
        private byte m_MixerNumber;
        private PanFpgaGainDriver RightMonitorParameter;
        private PanFpgaGainDriver RightPhonesParameter;
        private BussFpgaSourceDriver CentreWedgeSourceParameter;
        private BussFpgaSourceDriver LeftMonitorSourceParameter;
        private BussFpgaSourceDriver RightMonitorSourceParameter;

        private BussFpgaSourceDriver leftPhonesSourceParameter;
        private BussFpgaSourceDriver RighPhonesSourceParameter;

        /// <summary>
        /// Pan and width are kept as table indexes so that a change to either can recompute all
        /// three outputs using the stored other value. 90 is the middle of the 0 to 180 pan range,
        /// and 100 is the width row reached when WidthValueChanged gets 0.
        /// </summary>
        private uint PanValueCurrent = 90;
        private uint WidthValueCurrent = 100;

        /// <summary>
        /// When BaseObject.MaxMixChannels is 0, the monitor and wedge drivers are the dummy
        /// variants. The phones drivers are always the real ones.
        /// </summary>
        public SoloDspDriver()
        {
            
            if (BaseObject.MaxMixChannels != 0)
            {
                this.LeftMonitorParameter = new PanFpgaGainDriver();
                this.RightMonitorParameter = new PanFpgaGainDriver();
                this.CentreWedgeParameter = new PanFpgaGainDriver();

                this.CentreWedgeSourceParameter = new BussFpgaSourceDriver();
                this.LeftMonitorSourceParameter = new BussFpgaSourceDriver();
                this.RightMonitorSourceParameter = new BussFpgaSourceDriver();
            }
            else
            {
                //dummy outputs
                 this.LeftMonitorParameter = new DummyPanFpgaGainDriver();
                this.RightMonitorParameter = new DummyPanFpgaGainDriver();
                this.CentreWedgeParameter = new DummyPanFpgaGainDriver();

                this.CentreWedgeSourceParameter = new DummyBussFpgaSourceDriver();
                this.LeftMonitorSourceParameter = new DummyBussFpgaSourceDriver();
                this.RightMonitorSourceParameter = new DummyBussFpgaSourceDriver();
            }

            this.LeftPhonesParameter = new PanFpgaGainDriver();
            this.RightPhonesParameter = new PanFpgaGainDriver();

            this.leftPhonesSourceParameter = new BussFpgaSourceDriver();
            this.RighPhonesSourceParameter = new BussFpgaSourceDriver();

            this.LeftMonitorParameter.ParameterID = 0;
            this.RightMonitorParameter.ParameterID = 0;
            this.CentreWedgeParameter.ParameterID = 0;

            this.LeftPhonesParameter.ParameterID = 0;
            this.RightPhonesParameter.ParameterID = 0;

            this.CentreWedgeSourceParameter.ParameterID = 0;
            this.LeftMonitorSourceParameter.ParameterID = 0;
            this.RightMonitorSourceParameter.ParameterID = 0;

            this.leftPhonesSourceParameter.ParameterID = 0;
            this.RighPhonesSourceParameter.ParameterID = 0;


            // These zeros are replaced when SetParameterIDs sets the left monitor's block number
            // and calls InitGainAddr.
            this.LeftMonitorParameter.FpgaMixerBlockNo = 0;
            this.LeftMonitorParameter.FpgaGainAddr = 0;

        }


        /// <summary>
        /// GainAddr, MixerBlockNo and MixerNumber feed only this object's own UpdateFpga message.
        /// The child drivers get their addresses from SetParameterIDs instead.
        /// </summary>
        public ushort GainAddr
        {
        get
            {
                return this.m_GainAddr;
            }
        set
            {
            this.m_GainAddr = value;
            }
        }

        public byte MixerBlockNo
        {
            get
            {
                return this.m_MixerBlockNo;
            }
            set
            {
                this.m_MixerBlockNo = value;
            }
        }

        public byte MixerNumber
        {
            get
            {
                return this.m_MixerNumber;
            }
            set
            {
                this.m_MixerNumber = value;
            }
        }


        /// <summary>
        /// Points all five source selectors, monitors and phones alike, at selector index 0 and
        /// sends each one at once. SetPFL does the same with index 2 and differs in nothing else.
        /// </summary>
        public void SetAFL()
        {
            this.CentreWedgeSourceParameter.DataIndex = 0;
            this.LeftMonitorSourceParameter.DataIndex = 0;
            this.RightMonitorSourceParameter.DataIndex = 0;
            this.leftPhonesSourceParameter.DataIndex = 0;
            this.RighPhonesSourceParameter.DataIndex = 0;

            this.CentreWedgeSourceParameter.UpdateFpga();
            this.LeftMonitorSourceParameter.UpdateFpga();
            this.RightMonitorSourceParameter.UpdateFpga();
            this.leftPhonesSourceParameter.UpdateFpga();
            this.RighPhonesSourceParameter.UpdateFpga();
        }

        /// <summary>
        /// Same steps as SetAFL, but with selector index 2.
        /// </summary>
        public void SetPFL()
        {
            this.CentreWedgeSourceParameter.DataIndex = 2;
            this.LeftMonitorSourceParameter.DataIndex = 2;
            this.RightMonitorSourceParameter.DataIndex = 2;
            this.leftPhonesSourceParameter.DataIndex = 2;
            this.RighPhonesSourceParameter.DataIndex = 2;

            this.CentreWedgeSourceParameter.UpdateFpga();
            this.LeftMonitorSourceParameter.UpdateFpga();
            this.RightMonitorSourceParameter.UpdateFpga();
            this.leftPhonesSourceParameter.UpdateFpga();
            this.RighPhonesSourceParameter.UpdateFpga();
        }

        public void PanValueChanged(float value)
        {
            uint TableOffset;
            // Input -45 gives index 0, 0 gives 90, and 45 gives 180. The uint cast drops any
            // fraction, so 10.3 becomes 110.6 and then 110.
            value = value + 45;
            value = value * 2;    //convert the 90 degree span from the 0-45 degrees required for the LCR table

            PanValueCurrent = (uint)value;

            // Right reads the mirrored column, 180 minus pan. For pan index 110, left reads column
            // 110 and right reads column 70. The wedge level comes from the left entry's W_Value.
            PanTable ValueL = DspDriver.LcrTable[WidthValueCurrent, PanValueCurrent];                //get the pan table values for both speakers and convert to FGPA bus gain values
            PanTable ValueR = DspDriver.LcrTable[WidthValueCurrent, 180 - PanValueCurrent];
            // BusGainMap turns each table level into the bus gain index that the driver sends.
            DspDriver.BusGainMap.TryGetValue(ValueL.LR_Value, out TableOffset);
            uint ValueR1;
            DspDriver.BusGainMap.TryGetValue(ValueR.LR_Value, out ValueR1);
            uint ValueCentre;
            DspDriver.BusGainMap.TryGetValue(ValueL.W_Value, out ValueCentre);

   

            this.LeftMonitorParameter.DataIndex = TableOffset;
            this.RightMonitorParameter.DataIndex = ValueR1;
            this.CentreWedgeParameter.DataIndex = ValueCentre;

            // All three indexes are set before any is sent, then they go out as left, right and
            // wedge in that order.
            this.LeftMonitorParameter.UpdateFpga();
            this.RightMonitorParameter.UpdateFpga();
            this.CentreWedgeParameter.UpdateFpga();
        }

        /// <summary>
        /// Value 0 sets the wedge to the BusGainMap entry for Min_dBs, whatever Gain is. Value 1
        /// sets the entry for Gain, and any other value changes nothing. The four methods below
        /// follow the same rule for their own output.
        /// </summary>
        public void RoutedMonitorWedgeChanged(byte value, float Gain = 0)
        {
            
            if (value == 0)
            {
                DspDriver.BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint value1);
                this.CentreWedgeParameter.DataIndex = value1 ;
                this.CentreWedgeParameter.UpdateFpga();
            }
            else
            {
                if (value == 1)
                {
                    DspDriver.BusGainMap.TryGetValue(Gain, out uint value1);
                    this.CentreWedgeParameter.DataIndex = value1;
                    this.CentreWedgeParameter.UpdateFpga();
                }
            }
        }

        /// <summary>
        /// Acts on the left monitor gain only. The level it sets holds until the next
        /// PanValueChanged or WidthValueChanged, which rewrites the left monitor index.
        /// </summary>
        public void RoutedMonLeftChanged(byte value, float Gain = 0)
        {
            if (value == 0)
            {
                DspDriver.BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint value1);
                this.LeftMonitorParameter.DataIndex = value1;
                this.LeftMonitorParameter.UpdateFpga();
            }
            else
            {
                if (value == 1)
                {
                    DspDriver.BusGainMap.TryGetValue(Gain, out uint value1);
                    this.LeftMonitorParameter.DataIndex = value1;
                    this.LeftMonitorParameter.UpdateFpga();
                }
            }
        }

        /// <summary>
        /// The right monitor counterpart of RoutedMonLeftChanged. A later pan or width change also
        /// rewrites this level.
        /// </summary>
        public void RoutedMonRightChanged(byte value, float Gain = 0)
        {
            if (value == 0)
            {
                DspDriver.BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint value1);
                this.RightMonitorParameter.DataIndex = value1;
                this.RightMonitorParameter.UpdateFpga();
            }
            else
            {
                if (value == 1)
                {
                    DspDriver.BusGainMap.TryGetValue(Gain, out uint value1);
                    this.RightMonitorParameter.DataIndex = value1;
                    this.RightMonitorParameter.UpdateFpga();
                }
            }
        }

        /// <summary>
        /// Pan and width never touch the phones, so this method and RoutedPhonesRightChanged are
        /// the only ones here that set a phones gain.
        /// </summary>
        public void RoutedPhonesLeftChanged(byte value, float Gain = 0)
        {
            if (value == 0)
            {
               DspDriver.BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint value1);
                this.LeftPhonesParameter.DataIndex = value1;
                this.LeftPhonesParameter.UpdateFpga();
            }
            else
            {
                if (value == 1)
                {
                    DspDriver.BusGainMap.TryGetValue(Gain, out uint value1);
                    this.LeftPhonesParameter.DataIndex = value1;
                    this.LeftPhonesParameter.UpdateFpga();
                }
            }
        }
        /// <summary>
        /// Same 0 or 1 rule, applied to the right phones gain.
        /// </summary>
        public void RoutedPhonesRightChanged(byte value, float Gain = 0)
        {
            if (value == 0)
            {
                DspDriver.BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint value1);
                this.RightPhonesParameter.DataIndex = value1;
                this.RightPhonesParameter.UpdateFpga();
            }
            else
            {
                if (value == 1)
                {
                    DspDriver.BusGainMap.TryGetValue(Gain, out uint value1);
                    this.RightPhonesParameter.DataIndex = value1;
                    this.RightPhonesParameter.UpdateFpga();
                }
            }
        }

        /// <summary>
        /// Sets the module ID on all ten children. SetParameterIDs sets it as well, so whichever of
        /// the two runs later decides the value.
        /// </summary>
        public void SetModuleID(uint id)
        {
            this.LeftMonitorParameter.ModuleID = id;
            this.RightMonitorParameter.ModuleID = id;
            this.CentreWedgeParameter.ModuleID = id;

            this.LeftPhonesParameter.ModuleID = id;
            this.RightPhonesParameter.ModuleID = id;

            this.CentreWedgeSourceParameter.ModuleID = id;
            this.LeftMonitorSourceParameter.ModuleID = id;
            this.RightMonitorSourceParameter.ModuleID = id;

            this.leftPhonesSourceParameter.ModuleID = id;
            this.RighPhonesSourceParameter.ModuleID = id;
        }

        /// <summary>
        /// datatable must hold at least five entries, in the order left monitor, right monitor,
        /// centre wedge, left phones, right phones. With fewer entries an IndexOutOfRangeException
        /// is thrown partway, after the IDs have already been set. Each source selector takes the
        /// same parameter ID, block and mixer number as the gain driver for its output.
        /// </summary>
        public void SetParameterIDs(ushort ModuleID, FgpaGainData[] datatable, BaseObject.DspParameterIDs left, BaseObject.DspParameterIDs right, BaseObject.DspParameterIDs centre, BaseObject.DspParameterIDs LeftPhones, BaseObject.DspParameterIDs RightPhones)
        {
            this.LeftMonitorParameter.ParameterID = (uint)left;                                //each pan instance controls only one DSP parameter, so one left and one right for Monitor  and wedge and two for headphones 
            this.RightMonitorParameter.ParameterID = (uint)right;
            this.CentreWedgeParameter.ParameterID = (uint)centre;

            this.LeftPhonesParameter.ParameterID = (uint)LeftPhones;
            this.RightPhonesParameter.ParameterID = (uint)RightPhones;


            this.CentreWedgeSourceParameter.ParameterID = (uint)centre;
            this.LeftMonitorSourceParameter.ParameterID = (uint)left;
            this.RightMonitorSourceParameter.ParameterID = (uint)right;

            this.leftPhonesSourceParameter.ParameterID = (uint)LeftPhones;
            this.RighPhonesSourceParameter.ParameterID = (uint)RightPhones;

            this.LeftMonitorParameter.ModuleID = ModuleID;
            this.RightMonitorParameter.ModuleID = ModuleID;
            this.CentreWedgeParameter.ModuleID = ModuleID;

            this.LeftPhonesParameter.ModuleID = ModuleID;
            this.RightPhonesParameter.ModuleID = ModuleID;

            this.CentreWedgeSourceParameter.ModuleID = ModuleID;
            this.LeftMonitorSourceParameter.ModuleID = ModuleID;
            this.RightMonitorSourceParameter.ModuleID = ModuleID;

            this.leftPhonesSourceParameter.ModuleID = ModuleID;
            this.RighPhonesSourceParameter.ModuleID = ModuleID;

            // Only the source selectors get a channel number, and it is the module ID.
            this.CentreWedgeSourceParameter.ChannelNo = ModuleID;
            this.LeftMonitorSourceParameter.ChannelNo = ModuleID;
            this.RightMonitorSourceParameter.ChannelNo = ModuleID;

            this.leftPhonesSourceParameter.ChannelNo = ModuleID;
            this.RighPhonesSourceParameter.ChannelNo = ModuleID;



            // Only the gain drivers get InitGainAddr, which takes the table's gain address
            // together with the module ID. The source selectors get only block and mixer numbers.
            this.LeftMonitorParameter.FpgaMixerBlockNo = datatable[0].m_MixerBlock;
            this.LeftMonitorParameter.FpgaMixerNumber = datatable[0].m_MixerNumber;
            this.LeftMonitorParameter.InitGainAddr(datatable[0].GainAddress, ModuleID);


            this.LeftMonitorSourceParameter.FpgaMixerBlockNo = datatable[0].m_MixerBlock;
            this.LeftMonitorSourceParameter.FpgaMixerNumber = datatable[0].m_MixerNumber;

            this.RightMonitorParameter.FpgaMixerBlockNo = datatable[1].m_MixerBlock;
            this.RightMonitorParameter.FpgaMixerNumber =  datatable[1].m_MixerNumber;
            this.RightMonitorParameter.InitGainAddr(datatable[1].GainAddress, ModuleID);

            this.RightMonitorSourceParameter.FpgaMixerBlockNo = datatable[1].m_MixerBlock;
            this.RightMonitorSourceParameter.FpgaMixerNumber = datatable[1].m_MixerNumber;

             this.CentreWedgeParameter.FpgaMixerBlockNo = datatable[2].m_MixerBlock;
            this.CentreWedgeParameter.FpgaMixerNumber = datatable[2].m_MixerNumber;
            this.CentreWedgeParameter.InitGainAddr(datatable[2].GainAddress, ModuleID);

            this.CentreWedgeSourceParameter.FpgaMixerBlockNo = datatable[2].m_MixerBlock;
            this.CentreWedgeSourceParameter.FpgaMixerNumber = datatable[2].m_MixerNumber;

            this.LeftPhonesParameter.FpgaMixerBlockNo = datatable[3].m_MixerBlock;
            this.LeftPhonesParameter.FpgaMixerNumber = datatable[3].m_MixerNumber;
            this.LeftPhonesParameter.InitGainAddr(datatable[3].GainAddress, ModuleID);

            this.leftPhonesSourceParameter.FpgaMixerBlockNo = datatable[3].m_MixerBlock;
            this.leftPhonesSourceParameter.FpgaMixerNumber = datatable[3].m_MixerNumber;

            this.RightPhonesParameter.FpgaMixerBlockNo = datatable[4].m_MixerBlock;
            this.RightPhonesParameter.FpgaMixerNumber = datatable[4].m_MixerNumber;
            this.RightPhonesParameter.InitGainAddr(datatable[4].GainAddress, ModuleID);

            this.RighPhonesSourceParameter.FpgaMixerBlockNo = datatable[4].m_MixerBlock;
            this.RighPhonesSourceParameter.FpgaMixerNumber = datatable[4].m_MixerNumber;
        }


        /// <summary>
        /// Builds a 40-byte buffer, writes offsets 13 to 15 and 18 to 25, and hands it to the
        /// network writer. The 24-bit sequence number goes least significant byte first, so
        /// 0x012345 is written as 0x45, 0x23, 0x01.
        /// </summary>
        public override void UpdateFpga()
        {
            byte[] MessageData = new byte[40];


            MessageData[(int)SoloDspDriver.mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff);
            MessageData[(int)SoloDspDriver.mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff00) >> 8);
            MessageData[(int)SoloDspDriver.mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff0000) >> 16);

            MessageData[(int)SoloDspDriver.mOffset.MixerBlockNumber] = (byte)MixerBlockNo;
            MessageData[(int)SoloDspDriver.mOffset.MixerNumber] = (byte)MixerNumber;
            // The gain address is also split least significant byte first, so 0x0102 is written as
            // 0x02 then 0x01.
            MessageData[(int)SoloDspDriver.mOffset.GainAddrsLSB] = (byte)(GainAddr & 0xff);
            MessageData[(int)SoloDspDriver.mOffset.GainAddrsMSB] = (byte)((GainAddr) >> 8);
            // Only the low 16 bits of DataIndex are sent, so 0x1234 is written as 0x34 then 0x12.
            MessageData[(int)SoloDspDriver.mOffset.GainDataLSB] = (byte)DataIndex;
            MessageData[(int)SoloDspDriver.mOffset.GainDataMSB] = (byte)(DataIndex >> 8);
            // The sum is cast to byte, keeping its low eight bits. For example, bytes summing to
            // 300 give a checksum of 44.
            MessageData[(int)SoloDspDriver.mOffset.CheckSum] =

                  (byte)(MessageData[(int)SoloDspDriver.mOffset.MessageType] +
                         MessageData[(int)SoloDspDriver.mOffset.SequenceNo1] +
                         MessageData[(int)SoloDspDriver.mOffset.SequenceNo2] +
                         MessageData[(int)SoloDspDriver.mOffset.SequenceNo3] +
                         MessageData[(int)SoloDspDriver.mOffset.CommandHeader] +
                         MessageData[(int)SoloDspDriver.mOffset.CommandByteCount] +
                         MessageData[(int)SoloDspDriver.mOffset.MixerBlockNumber] +
                         MessageData[(int)SoloDspDriver.mOffset.MixerNumber] +
                         MessageData[(int)SoloDspDriver.mOffset.GainAddrsLSB] +
                         MessageData[(int)SoloDspDriver.mOffset.GainAddrsMSB] +
                         MessageData[(int)SoloDspDriver.mOffset.GainDataLSB] +
                         MessageData[(int)SoloDspDriver.mOffset.GainDataMSB]);
            // Offset 25 is written as 0 explicitly and is not included in the checksum.
            MessageData[(int)SoloDspDriver.mOffset.GlennsDummy] = 0;
            // With no transmit stream the message is dropped and the sequence number stays
            // unchanged, so the messages that are sent carry consecutive numbers.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(MessageData);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo += 1;
                // The sequence number wraps from 0xFFFFFF to 0 so it always fits in the three
                // sequence bytes.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xffffff)
                {
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
                }
            }
        }

        public void WidthValueChanged(float value)
        {
            uint TableOffset;
            // Width is reversed into a table row: 0 gives row 100, 100 gives row 0, and 30 gives
            // row 70. The cast drops any fraction.
            value = 100 - value;

            WidthValueCurrent = (uint)value;
            // Uses the stored pan index, so for the same pan and width pair the result matches
            // PanValueChanged whichever of the two was called last.
            PanTable ValueL = DspDriver.LcrTable[WidthValueCurrent, PanValueCurrent];
            PanTable ValueR = DspDriver.LcrTable[WidthValueCurrent, 180 - PanValueCurrent];
            DspDriver.BusGainMap.TryGetValue(ValueL.LR_Value, out TableOffset);
            DspDriver.BusGainMap.TryGetValue(ValueR.LR_Value, out uint ValueR1);
            DspDriver.BusGainMap.TryGetValue(ValueL.W_Value, out uint ValueCentre);

            this.LeftMonitorParameter.DataIndex = TableOffset;
            this.RightMonitorParameter.DataIndex = ValueR1;
            this.CentreWedgeParameter.DataIndex = ValueCentre;

            this.LeftMonitorParameter.UpdateFpga();
            this.RightMonitorParameter.UpdateFpga();
            this.CentreWedgeParameter.UpdateFpga();
        }
        /// <summary>
        /// Passes the new ID to the five gain drivers only. The source selectors keep the module ID
        /// and channel number they already have.
        /// </summary>
        public void UpDateGainAddress(ushort NewModuleID)
        {
            this.LeftMonitorParameter.UpdateGainID = NewModuleID;
            this.RightMonitorParameter.UpdateGainID = NewModuleID;
            this.CentreWedgeParameter.UpdateGainID = NewModuleID;

            this.LeftPhonesParameter.UpdateGainID = NewModuleID;
            this.RightPhonesParameter.UpdateGainID = NewModuleID;


        }
    }
}
