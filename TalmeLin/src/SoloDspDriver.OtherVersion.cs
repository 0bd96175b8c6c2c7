/*
 * Drives the solo bus of one channel module through FPGA gain and source parameters. Each of five
 * outputs (left and right monitor, centre wedge, left and right phones) has a PanFpgaGainDriver
 * for its level and a BussFpgaSourceDriver for its source. SetParameterIDs must run before the
 * outputs are used, since it gives each driver its IDs and FPGA mixer addresses from a five-entry
 * table. Pan and width changes go through LcrTable and BusGainMap to gain indices for the monitors
 * and wedge. The Routed methods switch single outputs between a given gain and Min_dBs, and SetAFL
 * and SetPFL reroute every source at once.
 */
using Galritra.Objects;
using System;

namespace TalmeLin
{
    public class SoloDspDriver : DspDriver
    {

        /// <summary>
        /// Gain driver for the centre wedge output; its level comes from the W_Value of the left
        /// pan-table entry, not from a separate lookup.
        /// </summary>
        private PanFpgaGainDriver CentreWedgeParameter;
        private BussFpgaSourceDriver CentreWedgeSourceParameter;

        /// <summary>
        /// m_GainAddr, m_MixerBlockNo and m_MixerNumber address only the packet this object sends
        /// itself in UpdateFpga; the child drivers keep their own addresses, set in
        /// SetParameterIDs.
        /// </summary>
        private ushort m_GainAddr;
        private byte m_MixerBlockNo;
        private byte m_MixerNumber;
        private PanFpgaGainDriver LeftMonitorParameter;

        private BussFpgaSourceDriver LeftMonitorSourceParameter;
        private PanFpgaGainDriver LeftPhonesParameter;
        /// <summary>
        /// Pan is stored as a column index into LcrTable, 0 to 180, where 90 is centre (a pan input
        /// of 0). PanValueChanged reads WidthValueCurrent and WidthValueChanged reads this field,
        /// so each change keeps the other's last setting.
        /// </summary>
        private uint PanValueCurrent = 90;
        private PanFpgaGainDriver RightMonitorParameter;

        private BussFpgaSourceDriver RightMonitorSourceParameter;
        private PanFpgaGainDriver RightPhonesParameter;
        /// <summary>
        /// Width is stored as a row index equal to 100 minus the width input, so the start value of
        /// 100 matches a width input of 0.
        /// </summary>
        private uint WidthValueCurrent = 100;

        private BussFpgaSourceDriver leftPhonesSourceParameter;
        private BussFpgaSourceDriver RighPhonesSourceParameter;

        public SoloDspDriver()
        {
            // With no mix channels, the monitor and wedge outputs get dummy drivers of the same
            // base types, so the rest of the class can call them without checks. The phones
            // outputs below always get real drivers.
            if (BaseObject.MaxMixChannels != 0)
            {

				LeftMonitorParameter = new PanFpgaGainDriver();
				RightMonitorParameter = new PanFpgaGainDriver();
				CentreWedgeParameter = new PanFpgaGainDriver();

				CentreWedgeSourceParameter = new BussFpgaSourceDriver();
				LeftMonitorSourceParameter = new BussFpgaSourceDriver();
				RightMonitorSourceParameter = new BussFpgaSourceDriver();
			}
            else
            {
				LeftMonitorParameter = new DummyPanFpgaGainDriver();
				RightMonitorParameter = new DummyPanFpgaGainDriver();
				CentreWedgeParameter = new DummyPanFpgaGainDriver();

				CentreWedgeSourceParameter = new DummyBussFpgaSourceDriver();
				LeftMonitorSourceParameter = new DummyBussFpgaSourceDriver();
				RightMonitorSourceParameter = new DummyBussFpgaSourceDriver();
			}

            LeftPhonesParameter = new PanFpgaGainDriver();
            RightPhonesParameter = new PanFpgaGainDriver();

            leftPhonesSourceParameter = new BussFpgaSourceDriver();
            RighPhonesSourceParameter = new BussFpgaSourceDriver();


            // Parameter IDs start at 0 and only get real values in SetParameterIDs.
            LeftMonitorParameter.ParameterID = 0;
            RightMonitorParameter.ParameterID = 0;
            CentreWedgeParameter.ParameterID = 0;
            LeftPhonesParameter.ParameterID = 0;
            RightPhonesParameter.ParameterID = 0;


			CentreWedgeSourceParameter.ParameterID = 0;
			LeftMonitorSourceParameter.ParameterID = 0;
			RightMonitorSourceParameter.ParameterID = 0;
            leftPhonesSourceParameter.ParameterID = 0;
            RighPhonesSourceParameter.ParameterID = 0;

            // Only the left monitor has its block and gain address cleared here; SetParameterIDs
            // later overwrites the block number and calls InitGainAddr for it.
            LeftMonitorParameter.FpgaMixerBlockNo = 0x00;
            LeftMonitorParameter.FpgaGainAddr = 0x00;
        }

        public ushort GainAddr
        {
            get
            {
                return m_GainAddr;
            }
            set
            {
                m_GainAddr = value;
            }
        }

        public byte MixerBlockNo
        {
            get
            {
                return m_MixerBlockNo;
            }
            set
            {
                m_MixerBlockNo = value;
            }
        }

        public byte MixerNumber
        {
            get
            {
                return m_MixerNumber;
            }
            set
            {
                m_MixerNumber = value;
            }
        }

        /// <summary>
        /// Sets every source driver to data index 0 and sends each one to the FPGA; SetPFL does the
        /// same with index 2. Only source drivers change, so gain levels set by pan, width or
        /// routing stay as they were.
        /// </summary>
        public void SetAFL()
        {
            CentreWedgeSourceParameter.DataIndex = 0;
            LeftMonitorSourceParameter.DataIndex = 0;
            RightMonitorSourceParameter.DataIndex = 0;
            leftPhonesSourceParameter.DataIndex = 0;
            RighPhonesSourceParameter.DataIndex = 0;

            CentreWedgeSourceParameter.UpdateFpga();
            LeftMonitorSourceParameter.UpdateFpga();
            RightMonitorSourceParameter.UpdateFpga();
            leftPhonesSourceParameter.UpdateFpga();
            RighPhonesSourceParameter.UpdateFpga();
        }

        public void SetPFL()
        {
            CentreWedgeSourceParameter.DataIndex = 2;
            LeftMonitorSourceParameter.DataIndex = 2;
            RightMonitorSourceParameter.DataIndex = 2;
            leftPhonesSourceParameter.DataIndex = 2;
            RighPhonesSourceParameter.DataIndex = 2;

            CentreWedgeSourceParameter.UpdateFpga();
            LeftMonitorSourceParameter.UpdateFpga();
            RightMonitorSourceParameter.UpdateFpga();
            leftPhonesSourceParameter.UpdateFpga();
            RighPhonesSourceParameter.UpdateFpga();
        }

        /// <summary>
        /// Maps the pan input to a column: real = (value + 45) * 2, so -45 gives 0, 0 gives 90 and
        /// 45 gives 180. Fractions are truncated, so 10.3 gives 110.6 and then 110. The right
        /// output reads the mirrored column 180 - pan, so both sides come from the same table row
        /// at the current width.
        /// </summary>
        public void PanValueChanged(float value)
        {
            float real = value + 45;
            real *= 2;

            PanValueCurrent = (uint)(real);

            PanTable LeftVal = LcrTable[(int)WidthValueCurrent, (int)PanValueCurrent];
            PanTable RightVal = LcrTable[(int)WidthValueCurrent, (180 - (int)PanValueCurrent)];

            uint LeftInd, RightInd, CentreInd;

            // The table's gain values are turned into the FPGA data indices that the drivers send;
            // the wedge uses the left entry's W_Value.
            BusGainMap.TryGetValue(LeftVal.LR_Value, out LeftInd);
            BusGainMap.TryGetValue(RightVal.LR_Value, out RightInd);
            BusGainMap.TryGetValue(LeftVal.W_Value, out CentreInd);

            LeftMonitorParameter.DataIndex = LeftInd;
            RightMonitorParameter.DataIndex = RightInd;
            CentreWedgeParameter.DataIndex = CentreInd;

            // All three indices are set before any is sent, so the three writes go out back to
            // back in left, right, centre order.
            LeftMonitorParameter.UpdateFpga();
            RightMonitorParameter.UpdateFpga();
            CentreWedgeParameter.UpdateFpga();
        }

        /// <summary>
        /// A value of 1 sets the wedge to Gain mapped through BusGainMap, and a value of 0 sets it
        /// to Min_dBs. Any other value changes nothing and sends nothing. The next four methods
        /// follow the same pattern, each for its own output.
        /// </summary>
        public void RoutedMonitorWedgeChanged(byte value, float Gain=0f)
        {
            uint Index;

            switch (value)
            {
                case 1:
                    {
                        BusGainMap.TryGetValue(Gain, out Index);
						CentreWedgeParameter.DataIndex = Index;
						CentreWedgeParameter.UpdateFpga();
                        break;
                    }

                case 0:
                    {
                        BusGainMap.TryGetValue(Min_dBs, out Index);
						CentreWedgeParameter.DataIndex = Index;
						CentreWedgeParameter.UpdateFpga();
                        break;
                    }
            }
        }

        public void RoutedMonLeftChanged(byte value, float Gain = 0f)
        {
			uint Index;

			switch (value)
            {
                case 1:
                    {
                        BusGainMap.TryGetValue(Gain, out Index);
						LeftMonitorParameter.DataIndex = Index;
						LeftMonitorParameter.UpdateFpga();
                        break;
                    }

                case 0:
                    {
                        BusGainMap.TryGetValue(Min_dBs, out Index);
						LeftMonitorParameter.DataIndex = Index;
						LeftMonitorParameter.UpdateFpga();
                        break;
                    }
            }
        }


        public void RoutedMonRightChanged(byte value, float Gain = 0f)
        {
			uint Index;

			switch (value)
            {
                case 1:
                    {
                        BusGainMap.TryGetValue(Gain, out Index);
						RightMonitorParameter.DataIndex = Index;
						RightMonitorParameter.UpdateFpga();
                        break;
                    }

                case 0:
                    {
                        BusGainMap.TryGetValue(Min_dBs, out Index);
						RightMonitorParameter.DataIndex = Index;
						RightMonitorParameter.UpdateFpga();
                        break;
                    }
            }
        }

        public void RoutedPhonesLeftChanged(byte value, float Gain = 0f)
        {
            uint Index;

            switch (value)
            {
                case 1:
                    {
                        BusGainMap.TryGetValue(Gain, out Index);
                        LeftPhonesParameter.DataIndex = Index;
                        LeftPhonesParameter.UpdateFpga();
                        break;
                    }

                case 0:
                    {
                        BusGainMap.TryGetValue(Min_dBs, out Index);
                        LeftPhonesParameter.DataIndex = Index;
                        LeftPhonesParameter.UpdateFpga();
                        break;
                    }
            }
        }

        public void RoutedPhonesRightChanged(byte value, float Gain = 0f)
        {
            uint Index;

            switch (value)
            {
                case 1:
                    {
                        BusGainMap.TryGetValue(Gain, out Index);
                        RightPhonesParameter.DataIndex = Index;
                        RightPhonesParameter.UpdateFpga();
                        break;
                    }

                case 0:
                    {
                        BusGainMap.TryGetValue(Min_dBs, out Index);
                        RightPhonesParameter.DataIndex = Index;
                        RightPhonesParameter.UpdateFpga();
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets the module ID on all ten drivers, gain and source alike, without touching parameter
        /// IDs or FPGA addresses.
        /// </summary>
        public void SetModuleID(uint id)
        {
            LeftMonitorParameter.ModuleID = id;
            RightMonitorParameter.ModuleID = id;
            CentreWedgeParameter.ModuleID = id;
            LeftPhonesParameter.ModuleID = id;
            RightPhonesParameter.ModuleID = id;

            CentreWedgeSourceParameter.ModuleID = id;
            LeftMonitorSourceParameter.ModuleID = id;
            RightMonitorSourceParameter.ModuleID = id;
            leftPhonesSourceParameter.ModuleID = id;
            RighPhonesSourceParameter.ModuleID = id;
        }

        /// <summary>
        /// datatable must hold at least five entries, in the order left monitor, right monitor,
        /// centre wedge, left phones, right phones. Each output's gain and source driver share that
        /// entry's mixer block and number, and they share the same parameter ID. ModuleID also
        /// becomes each source driver's ChannelNo, and only the gain drivers get InitGainAddr.
        /// </summary>
        public void SetParameterIDs(ushort ModuleID, FgpaGainData[] datatable, BaseObject.DspParameterIDs left, BaseObject.DspParameterIDs right, BaseObject.DspParameterIDs centre, BaseObject.DspParameterIDs LeftPhones, BaseObject.DspParameterIDs RightPhones)
        {

            LeftMonitorParameter.ParameterID = (uint)left;
            RightMonitorParameter.ParameterID = (uint)right;
            CentreWedgeParameter.ParameterID = (uint)centre;
            LeftPhonesParameter.ParameterID = (uint)LeftPhones;
            RightPhonesParameter.ParameterID = (uint)RightPhones;

            CentreWedgeSourceParameter.ParameterID = (uint)centre;
            LeftMonitorSourceParameter.ParameterID = (uint)left;
            RightMonitorSourceParameter.ParameterID = (uint)right;
            leftPhonesSourceParameter.ParameterID = (uint)LeftPhones;
            RighPhonesSourceParameter.ParameterID = (uint)RightPhones;

            LeftMonitorParameter.ModuleID = ModuleID;
            RightMonitorParameter.ModuleID = ModuleID;
            CentreWedgeParameter.ModuleID = ModuleID;
            LeftPhonesParameter.ModuleID = ModuleID;
            RightPhonesParameter.ModuleID = ModuleID;

            CentreWedgeSourceParameter.ModuleID = ModuleID;
            LeftMonitorSourceParameter.ModuleID = ModuleID;
            RightMonitorSourceParameter.ModuleID = ModuleID;
            leftPhonesSourceParameter.ModuleID = ModuleID;
            RighPhonesSourceParameter.ModuleID = ModuleID;

            CentreWedgeSourceParameter.ChannelNo = ModuleID;
            LeftMonitorSourceParameter.ChannelNo = ModuleID;
            RightMonitorSourceParameter.ChannelNo = ModuleID;
            leftPhonesSourceParameter.ChannelNo = ModuleID;
            RighPhonesSourceParameter.ChannelNo = ModuleID;

            LeftMonitorParameter.FpgaMixerBlockNo = datatable[0].m_MixerBlock;
            LeftMonitorParameter.FpgaMixerNumber = datatable[0].m_MixerNumber;
            LeftMonitorParameter.InitGainAddr(datatable[0].GainAddress, ModuleID);

            LeftMonitorSourceParameter.FpgaMixerBlockNo = datatable[0].m_MixerBlock;
            LeftMonitorSourceParameter.FpgaMixerNumber = datatable[0].m_MixerNumber;

            RightMonitorParameter.FpgaMixerBlockNo = datatable[1].m_MixerBlock;
            RightMonitorParameter.FpgaMixerNumber = datatable[1].m_MixerNumber;
            RightMonitorParameter.InitGainAddr(datatable[1].GainAddress, ModuleID);

            RightMonitorSourceParameter.FpgaMixerBlockNo = datatable[1].m_MixerBlock;
            RightMonitorSourceParameter.FpgaMixerNumber = datatable[1].m_MixerNumber;

            CentreWedgeParameter.FpgaMixerBlockNo = datatable[2].m_MixerBlock;
            CentreWedgeParameter.FpgaMixerNumber = datatable[2].m_MixerNumber;
            CentreWedgeParameter.InitGainAddr(datatable[2].GainAddress, ModuleID);

            CentreWedgeSourceParameter.FpgaMixerBlockNo = datatable[2].m_MixerBlock;
            CentreWedgeSourceParameter.FpgaMixerNumber = datatable[2].m_MixerNumber;

            LeftPhonesParameter.FpgaMixerBlockNo = datatable[3].m_MixerBlock;
            LeftPhonesParameter.FpgaMixerNumber = datatable[3].m_MixerNumber;
            LeftPhonesParameter.InitGainAddr(datatable[3].GainAddress, ModuleID);

            leftPhonesSourceParameter.FpgaMixerBlockNo = datatable[3].m_MixerBlock;
            leftPhonesSourceParameter.FpgaMixerNumber = datatable[3].m_MixerNumber;

            RightPhonesParameter.FpgaMixerBlockNo = datatable[4].m_MixerBlock;
            RightPhonesParameter.FpgaMixerNumber = datatable[4].m_MixerNumber;
            RightPhonesParameter.InitGainAddr(datatable[4].GainAddress, ModuleID);

            RighPhonesSourceParameter.FpgaMixerBlockNo = datatable[4].m_MixerBlock;
            RighPhonesSourceParameter.FpgaMixerNumber = datatable[4].m_MixerNumber;
        }


        /// <summary>
        /// Builds one gain-write packet from this object's own GainAddr, MixerBlockNo, MixerNumber
        /// and DataIndex, with each byte placed at its mOffset position. The header, byte-count,
        /// message type and command fields are not set here, so they stay zero from the new array.
        /// </summary>
        public override void UpdateFpga()
        {
            byte[] txData = new byte[40];

            // The shared transmit sequence number is sent as its low 24 bits, least significant
            // byte first: 0x012345 gives the bytes 0x45, 0x23, 0x01.
            txData[(UInt16)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF);
            txData[(UInt16)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF00) >> 8);
            txData[(UInt16)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);


            txData[(UInt16)mOffset.MixerBlockNumber] = MixerBlockNo;
            txData[(UInt16)mOffset.MixerNumber] = MixerNumber;


            txData[(UInt16)mOffset.GainAddrsLSB] = (byte)(GainAddr & 0xFF);
            txData[(UInt16)mOffset.GainAddrsMSB] = (byte)(GainAddr >> 8);
            // DataIndex is split into two bytes, and any bits above 16 are dropped.
            txData[(UInt16)mOffset.GainDataLSB] = (byte)(DataIndex);
            txData[(UInt16)mOffset.GainDataMSB] = (byte)(DataIndex >> 8);
            // The checksum is the plain sum of the listed bytes cut to one byte, so overflow wraps
            // modulo 256; a sum of 0x1A3 stores 0xA3. A field written after this line is not
            // covered by the checksum.
            txData[(UInt16)mOffset.CheckSum] = (byte)(txData[(UInt16)mOffset.MessageType] +
                                                    txData[(UInt16)mOffset.SequenceNo1] +
                                                    txData[(UInt16)mOffset.SequenceNo2] +
                                                    txData[(UInt16)mOffset.SequenceNo3] +
                                                    txData[(UInt16)mOffset.CommandHeader] +
                                                    txData[(UInt16)mOffset.CommandByteCount] +
                                                    txData[(UInt16)mOffset.MixerBlockNumber] +
                                                    txData[(UInt16)mOffset.MixerNumber] +
                                                    txData[(UInt16)mOffset.GainAddrsLSB] +
                                                    txData[(UInt16)mOffset.GainAddrsMSB] +
                                                    txData[(UInt16)mOffset.GainDataLSB] +
                                                    txData[(UInt16)mOffset.GainDataMSB]);

            // The byte after the checksum is written as zero explicitly. Bytes from SizeofBuffer
            // (26) to the end of the 40-byte buffer are never written and stay zero.
            txData[(UInt16)mOffset.GlennsDummy] = 0x00;



            // With no open TxStream the packet is dropped and the sequence number does not
            // advance, so the next packet sent still uses the current number.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(txData);

                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;

                // The sequence counter wraps to 0 after 0xFFFFFF, matching the three bytes it is
                // sent in.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xFFFFFF)
                {
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
                }
            }
        }

        /// <summary>
        /// The width input is turned into a table row as 100 - value, so an input of 0 gives row
        /// 100 and an input of 100 gives row 0. The three outputs are then recomputed exactly as in
        /// PanValueChanged, using the stored pan column.
        /// </summary>
        public void WidthValueChanged(float value)
        {
            value = 100 - value;
            WidthValueCurrent = (uint)(value);

            PanTable LeftVal = LcrTable[(int)WidthValueCurrent, (int)PanValueCurrent];
            PanTable RightVal = LcrTable[(int)WidthValueCurrent, (180 - (int)PanValueCurrent)];

            uint LeftInd, RightInd, CentreInd;

            BusGainMap.TryGetValue(LeftVal.LR_Value, out LeftInd);
            BusGainMap.TryGetValue(RightVal.LR_Value, out RightInd);
            BusGainMap.TryGetValue(LeftVal.W_Value, out CentreInd);

            LeftMonitorParameter.DataIndex = LeftInd;
            RightMonitorParameter.DataIndex = RightInd;
            CentreWedgeParameter.DataIndex = CentreInd;

            LeftMonitorParameter.UpdateFpga();
            RightMonitorParameter.UpdateFpga();
            CentreWedgeParameter.UpdateFpga();
        }

        /// <summary>
        /// Passes the new ID to the five gain drivers only; the source drivers keep the ModuleID
        /// and ChannelNo set in SetParameterIDs.
        /// </summary>
        public void UpDateGainAddress(UInt16 NewModuleID)
        {
            LeftMonitorParameter.UpdateGainID = NewModuleID;
            RightMonitorParameter.UpdateGainID = NewModuleID;
            CentreWedgeParameter.UpdateGainID = NewModuleID;
            LeftPhonesParameter.UpdateGainID = NewModuleID;
            RightPhonesParameter.UpdateGainID = NewModuleID;
        }

        /// <summary>
        /// Byte positions within the packet built by UpdateFpga. Each member's value is its index,
        /// so inserting or reordering members moves every later field.
        /// </summary>
        private enum mOffset : ushort
        {
            MessageHeaderB1,
            MessageHeaderB2,
            MessageHeaderB3,
            MessageHeaderB4,
            OverallBCB1,
            OverallBCB2,
            OverallBCB3,
            OverallBCB4,
            BlockBCB1,
            BlockBCB2,
            BlockBCB3,
            BlockBCB4,
            MessageType,
            SequenceNo1,
            SequenceNo2,
            SequenceNo3,
            CommandHeader,
            CommandByteCount,
            MixerBlockNumber,
            MixerNumber,
            GainAddrsLSB,
            GainAddrsMSB,
            GainDataLSB,
            GainDataMSB,
            CheckSum,
            GlennsDummy,
            SizeofBuffer
        }
    }
}
