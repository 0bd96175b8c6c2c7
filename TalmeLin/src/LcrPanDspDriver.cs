/*
 * Sets the three bus gains (left, right and centre) of a pan stage from pan, width, balance and
 * routing events. Each event picks dB levels, either from LcrTable at rows and columns derived
 * from the stored pan and width, from BalanceTable, or from the fixed Zero_dBs, Min_dBs and
 * Min_DSP_dBs constants. Each level goes through BusGainMap to a data index, which is pushed
 * through the matching PanFpgaGainDriver's UpdateFpga. PanValueCurrent and WidthValueCurrent are
 * shared state: the pan and width handlers write them and the routing handlers reuse them, so
 * turning routing back on restores the last pan and width. The class's own UpdateFpga override
 * builds a raw gain message from its own GainAddr, MixerBlockNo, MixerNumber and DataIndex.
 */
using SharedResources;
using TalmeLin;
using Galritra.Objects;
using System.Windows;


namespace TalmeLin
{
    public class LcrPanDspDriver : DspDriver
    {
        /// <summary>
        /// These are byte positions in the gain message built by UpdateFpga. Only the sequence,
        /// mixer, gain address, gain data and checksum bytes are written; the header, byte-count,
        /// message type and command header bytes stay zero.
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
                CheckSum = 24,
                GlennsDummy = 25,
                SizeofBuffer = 26,
        }
        PanFpgaGainDriver CentreParameter;
        PanFpgaGainDriver LeftParameter;
        PanFpgaGainDriver RightParameter;
        /// <summary>
        /// Column into LcrTable, from 0 to 180 with 90 as the centre; PanValueChanged writes it as
        /// (pan + 45) * 2.
        /// </summary>
        uint PanValueCurrent = 90;
        /// <summary>
        /// Row into LcrTable; WidthValueChanged writes it as 100 minus the width, so row 100 means
        /// width 0. The fixed pan modes always read row 100.
        /// </summary>
        uint WidthValueCurrent = 100;

        ushort m_GainAddr;
        byte m_MixerBlockNo;
        byte m_MixerNumber;


        /// <summary>
        /// GainAddr, MixerBlockNo and MixerNumber feed only the UpdateFpga override. The three bus
        /// drivers keep their own addresses, which SetParameterIDs sets.
        /// </summary>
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
        /// Every parameter ID starts at 0, and only the left driver's block and address are zeroed
        /// here; SetParameterIDs supplies the real values.
        /// </summary>
        public LcrPanDspDriver()
        {
            LeftParameter = new PanFpgaGainDriver();
            RightParameter = new PanFpgaGainDriver();
            CentreParameter = new PanFpgaGainDriver();
            LeftParameter.ParameterID = 0;
            RightParameter.ParameterID = 0;
            CentreParameter.ParameterID = 0;

            LeftParameter.FpgaMixerBlockNo = 0;
            LeftParameter.FpgaGainAddr = 0;
        }

        public void PanTogrpsChanged(byte value)
        {
        }

        /// <summary>
        /// Value must be -45 to 45. It is shifted to 0 to 90 and truncated, and the right side
        /// reads the mirrored entry. For example, -45 gives left entry 0 and right entry 90, and 0
        /// gives 45 for both. Outside that range the table index is out of bounds. PanValueCurrent,
        /// the LcrTable column of the width and routing methods, is left alone.
        /// </summary>
        public void BalanceValueChanged(float value)
        {
            float PanValue = value + 45F;
            uint BalanceIndex = (uint)PanValue;

            float LeftPan = DspDriver.BalanceTable[BalanceIndex];
            float RightPan = DspDriver.BalanceTable[90 - BalanceIndex];

            // BusGainMap turns a dB level into the gain data index that each bus driver sends.
            BusGainMap.TryGetValue(LeftPan, out uint LeftIndex);
            BusGainMap.TryGetValue(RightPan, out uint RightIndex);

            LeftParameter.DataIndex = LeftIndex;
            RightParameter.DataIndex = RightIndex;

            LeftParameter.UpdateFpga();
            RightParameter.UpdateFpga();
        }


        /// <summary>
        /// Uses the same indexing as BalanceValueChanged, but only the left side follows
        /// BalanceTable, and the right bus is held at Min_dBs. For value 10, the index is 55 and
        /// the left reads BalanceTable[55].
        /// </summary>
        public void LeftBalanceValueChanged(float value)
        {
            float PanValue = value + 45F;
            uint BalanceIndex = (uint)PanValue;

            float LeftPan = DspDriver.BalanceTable[BalanceIndex];
            float RightPan = DspDriver.Min_dBs;

            BusGainMap.TryGetValue(LeftPan, out uint LeftIndex);
            BusGainMap.TryGetValue(RightPan, out uint RightIndex);

            LeftParameter.DataIndex = LeftIndex;
            RightParameter.DataIndex = RightIndex;

            LeftParameter.UpdateFpga();
            RightParameter.UpdateFpga();
        }


        /// <summary>
        /// Mirrors LeftBalanceValueChanged: the left bus is held at Min_dBs and the right reads
        /// BalanceTable[90 - index]. For value 10, that is entry 35.
        /// </summary>
        public void RightBalanceValueChanged(float value)
        {
            float PanValue = value + 45F;
            uint BalanceIndex = (uint)PanValue;

            float LeftPan = DspDriver.Min_dBs;
            float RightPan = DspDriver.BalanceTable[90 - BalanceIndex];

            BusGainMap.TryGetValue(LeftPan, out uint LeftIndex);
            BusGainMap.TryGetValue(RightPan, out uint RightIndex);

            LeftParameter.DataIndex = LeftIndex;
            RightParameter.DataIndex = RightIndex;

            LeftParameter.UpdateFpga();
            RightParameter.UpdateFpga();
        }

        /// <summary>
        /// Value is expected from -45 to 45 and is doubled into a column from 0 to 180, truncated.
        /// For example, 0 gives 90, 22.5 gives 135 for the left and 45 for the right, and 0.3 gives
        /// 90.6, stored as 90. The column is stored before the switch, so later width and routing
        /// calls reuse it even when PanState takes the default case.
        /// </summary>
        public void PanValueChanged(float value, BaseObject.Pan_States PanState)
        {
            float PanValue = value + 45F;
            PanValue *= 2;
            PanValueCurrent = (uint)PanValue;

            uint LeftIndex = 0;
            uint RightIndex = 0;
            uint CentreIndex = 0;
            // Every case except Steering reads row 100 whatever the current width, and only the
            // centre level differs between the groups.
            switch (PanState)
            {
                // The two fixed-width modes with the centre at Min_DSP_dBs, and the split state
                // AudioPan routes with the centre off.
                case BaseObject.Pan_States.TransLRC:
                case BaseObject.Pan_States.LLRRout:
                    BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftIndex);
                    BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightIndex);
                    BusGainMap.TryGetValue(DspDriver.Min_DSP_dBs, out CentreIndex);
                    break;

                case BaseObject.Pan_States.TransLCR:
                    BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftIndex);
                    BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightIndex);
                    BusGainMap.TryGetValue(DspDriver.Min_DSP_dBs, out CentreIndex);
                    break;

                // The two fixed-width modes with the centre at Zero_dBs, and the pan states AudioPan
                // routes with the centre on.
                case BaseObject.Pan_States.TransLRTc:
                case BaseObject.Pan_States.BothWithPan:
                case BaseObject.Pan_States.MB:
                case BaseObject.Pan_States.SMB:
                case BaseObject.Pan_States.MMRRout:
                    BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftIndex);
                    BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightIndex);
                    BusGainMap.TryGetValue(DspDriver.Zero_dBs, out CentreIndex);
                    break;

                case BaseObject.Pan_States.TransLcRT:
                    BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftIndex);
                    BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightIndex);
                    BusGainMap.TryGetValue(DspDriver.Zero_dBs, out CentreIndex);
                    break;

                case BaseObject.Pan_States.Steering:
                    // Steering is the only state that reads the current width row; the centre
                    // takes W_Value from the left column's entry.
                    BusGainMap.TryGetValue(LcrTable[(int)WidthValueCurrent, PanValueCurrent].LR_Value, out LeftIndex);
                    BusGainMap.TryGetValue(LcrTable[(int)WidthValueCurrent, 180 - PanValueCurrent].LR_Value, out RightIndex);
                    BusGainMap.TryGetValue(LcrTable[(int)WidthValueCurrent, PanValueCurrent].W_Value, out CentreIndex);
                    break;

                // Any other state sends Min_DSP_dBs to all three buses, while PanValueCurrent
                // keeps the new column.
                default:
                    BusGainMap.TryGetValue(DspDriver.Min_DSP_dBs, out LeftIndex);
                    BusGainMap.TryGetValue(DspDriver.Min_DSP_dBs, out RightIndex);
                    BusGainMap.TryGetValue(DspDriver.Min_DSP_dBs, out CentreIndex);
                    break;
            }

            // All three drivers get a new index, and each sends one update in left, right, centre
            // order.
            LeftParameter.DataIndex = LeftIndex;
            RightParameter.DataIndex = RightIndex;
            CentreParameter.DataIndex = CentreIndex;

            LeftParameter.UpdateFpga();
            RightParameter.UpdateFpga();
            CentreParameter.UpdateFpga();
        }

        /// <summary>
        /// Only 1 turns the centre on at Zero_dBs; any other value sends Min_dBs, not the
        /// Min_DSP_dBs that the pan modes use. The left and right buses are untouched.
        /// </summary>
        public void RoutedCChanged(byte value)
        {


            if (value == 1)
            {
                BusGainMap.TryGetValue(DspDriver.Zero_dBs, out uint CentreIndex);
                CentreParameter.DataIndex = CentreIndex;
                CentreParameter.UpdateFpga();
            }
            else
            {
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint CentreIndex);
                CentreParameter.DataIndex = CentreIndex;
                CentreParameter.UpdateFpga();
            }
        }

        /// <summary>
        /// Follows the same rule as RoutedCChanged, but for the left bus only.
        /// </summary>
        public void RoutedLChanged(byte value)
        {


            if (value == 1)
            {
                BusGainMap.TryGetValue(DspDriver.Zero_dBs, out uint LeftIndex);
                LeftParameter.DataIndex = LeftIndex;
                LeftParameter.UpdateFpga();
            }
            else
            {
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint LeftIndex);
                LeftParameter.DataIndex = LeftIndex;
                LeftParameter.UpdateFpga();

            }
        }

        /// <summary>
        /// Turning on recomputes all three buses from the stored width row and pan column, the same
        /// way WidthValueChanged does, so the last pan and width come back. Any other value sets
        /// all three buses to Min_dBs.
        /// </summary>
        public void RoutedLCRChanged(byte value)
        {
            PanTable LeftCoord;
            PanTable RightCoord;



            if (value == 1)
            {
                // RightCoord reads the mirrored column, so a stored pan column of 135 reads column
                // 45 for the right.
                LeftCoord = LcrTable[WidthValueCurrent, PanValueCurrent];
                RightCoord = LcrTable[WidthValueCurrent, 180 - PanValueCurrent];

                BusGainMap.TryGetValue(LeftCoord.LR_Value, out uint LeftLevel);
                BusGainMap.TryGetValue(RightCoord.LR_Value, out uint RightLevel);
                BusGainMap.TryGetValue(LeftCoord.W_Value, out uint CentreLevel);

                LeftParameter.DataIndex = LeftLevel;
                RightParameter.DataIndex = RightLevel;
                CentreParameter.DataIndex = CentreLevel;

                LeftParameter.UpdateFpga();
                RightParameter.UpdateFpga();
                CentreParameter.UpdateFpga();
            }
            else
            {
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint LeftLevel);
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint RightLevel);
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint CentreLevel);

                LeftParameter.DataIndex = LeftLevel;
                RightParameter.DataIndex = RightLevel;
                CentreParameter.DataIndex = CentreLevel;

                LeftParameter.UpdateFpga();
                RightParameter.UpdateFpga();
                CentreParameter.UpdateFpga();
            }
        }

        /// <summary>
        /// Uses row 100 regardless of WidthValueCurrent. When on, centreValue 0 puts the centre at
        /// Min_dBs and any other value puts it at Zero_dBs. When off, only left and right are set
        /// to Min_dBs and sent; the centre keeps its last index and gets no update.
        /// </summary>
        public void RoutedLRChanged(byte value, byte centreValue)
        {
            PanTable LeftCoord;
            PanTable RightCoord;

            if (value == 1)
            {
                LeftCoord = LcrTable[100, PanValueCurrent];
                RightCoord = LcrTable[100, 180 - PanValueCurrent];

                BusGainMap.TryGetValue(LeftCoord.LR_Value, out uint LeftLevel);
                BusGainMap.TryGetValue(RightCoord.LR_Value, out uint RightLevel);

                if (centreValue == 0)
                {
                    BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint CentreLevel);
                    LeftParameter.DataIndex = LeftLevel;
                    RightParameter.DataIndex = RightLevel;
                    CentreParameter.DataIndex = CentreLevel;
                }
                else
                {
                    BusGainMap.TryGetValue(DspDriver.Zero_dBs, out uint CentreLevel);
                    LeftParameter.DataIndex = LeftLevel;
                    RightParameter.DataIndex = RightLevel;
                    CentreParameter.DataIndex = CentreLevel;
                }

                LeftParameter.UpdateFpga();
                RightParameter.UpdateFpga();
                CentreParameter.UpdateFpga();
            }
            else
            {
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint LeftLevel);
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint RightLevel);

                LeftParameter.DataIndex = LeftLevel;
                RightParameter.DataIndex = RightLevel;

                LeftParameter.UpdateFpga();
                RightParameter.UpdateFpga();
            }
        }


        /// <summary>
        /// Follows the same rule as RoutedCChanged, but for the right bus only.
        /// </summary>
        public void RoutedRChanged(byte value)
        {


            if (value == 1)
            {
                BusGainMap.TryGetValue(DspDriver.Zero_dBs, out uint RightIndex);
                RightParameter.DataIndex = RightIndex;
                RightParameter.UpdateFpga();
            }
            else
            {
                BusGainMap.TryGetValue(DspDriver.Min_dBs, out uint RightIndex);
                RightParameter.DataIndex = RightIndex;
                RightParameter.UpdateFpga();

            }
        }

        /// <summary>
        /// Sets only the three bus drivers; SetParameterIDs also passes in a module ID.
        /// </summary>
        public void SetModuleID(uint id)
        {
            LeftParameter.ModuleID = id;
            RightParameter.ModuleID = id;
            CentreParameter.ModuleID = id;
        }

        /// <summary>
        /// datatable needs at least three entries, read in the order left (0), right (1), centre
        /// (2); fewer entries throw IndexOutOfRangeException. Each driver gets its parameter ID and
        /// module ID first, then its mixer block and number, then InitGainAddr with the gain
        /// address and module ID.
        /// </summary>
        public void SetParameterIDs(ushort ModuleID, DspDriver.FgpaGainData[] datatable, BaseObject.DspParameterIDs left, BaseObject.DspParameterIDs right, BaseObject.DspParameterIDs centre)
        {
            LeftParameter.ParameterID = (uint)left;
            RightParameter.ParameterID = (uint)right;
            CentreParameter.ParameterID = (uint)centre;

            LeftParameter.ModuleID = ModuleID;
            RightParameter.ModuleID = ModuleID;
            CentreParameter.ModuleID = ModuleID;

            LeftParameter.FpgaMixerBlockNo = datatable[0].m_MixerBlock;
            LeftParameter.FpgaMixerNumber = datatable[0].m_MixerNumber;
            LeftParameter.InitGainAddr(datatable[0].GainAddress, ModuleID);
            RightParameter.FpgaMixerBlockNo = datatable[1].m_MixerBlock;
            RightParameter.FpgaMixerNumber = datatable[1].m_MixerNumber;
            RightParameter.InitGainAddr(datatable[1].GainAddress, ModuleID);
            CentreParameter.FpgaMixerBlockNo = datatable[2].m_MixerBlock;
            CentreParameter.FpgaMixerNumber = datatable[2].m_MixerNumber;
            CentreParameter.InitGainAddr(datatable[2].GainAddress, ModuleID);
        }

        /// <summary>
        /// Passes the new module ID to each bus driver's UpdateGainID without sending anything.
        /// </summary>
        public void UpDateGainAddress(ushort NewModuleID)
        {
            LeftParameter.UpdateGainID = NewModuleID;
            RightParameter.UpdateGainID = NewModuleID;
            CentreParameter.UpdateGainID = NewModuleID;

        }


        /// <summary>
        /// Builds and sends one gain message for this object's own address and DataIndex, not for
        /// the three bus drivers.
        /// </summary>
        public override void UpdateFpga()
        {
            // The buffer is 40 bytes; the written offsets end at 25, and every other byte stays
            // zero.
            byte[] FpgaGainmessage = new byte[40];

            // The 24-bit sequence number goes out low byte first, so 0x010203 gives 0x03, 0x02,
            // 0x01.
            FpgaGainmessage[(int)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF);        // Sequenceno LSB
            FpgaGainmessage[(int)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF00) >> 8);  // Sequenceno
            FpgaGainmessage[(int)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);  // Sequenceno MSB

            FpgaGainmessage[((int)mOffset.MixerBlockNumber)] = MixerBlockNo;       // Mixer Block Number
            FpgaGainmessage[((int)mOffset.MixerNumber)] = MixerNumber;                 // Mixer number 
            FpgaGainmessage[((int)mOffset.GainAddrsLSB)] = (byte)(GainAddr & 0x00FF);     // GainAddress LSB
            FpgaGainmessage[((int)mOffset.GainAddrsMSB)] = (byte)((GainAddr & 0xFF00) >> 8);        // GainAddress MSB 


            // DataIndex is also split low byte first, so 0x0123 sends 0x23 and then 0x01.
            FpgaGainmessage[((int)mOffset.GainDataLSB)] = (byte)(DataIndex & 0x00FF);     // GainData LSB
            FpgaGainmessage[((int)mOffset.GainDataMSB)] = (byte)(DataIndex >> 8);        // GainData MSB                                      


            // This is the 8-bit sum of the message type, the three sequence bytes, the command
            // header, the byte count, and the mixer and gain bytes, wrapping past 255; the zero
            // header bytes add nothing. For example, sequence 0x000102, block 3, mixer 1, address
            // 0x0120 and data 0x0105 sum to 2+1+0+3+1+32+1+5+1 = 46.
            FpgaGainmessage[((int)mOffset.CheckSum)] = (byte)(FpgaGainmessage[((int)mOffset.MessageType)] +
                                                               FpgaGainmessage[((int)mOffset.SequenceNo1)] +
                                                               FpgaGainmessage[((int)mOffset.SequenceNo2)] +
                                                               FpgaGainmessage[((int)mOffset.SequenceNo3)] +
                                                               FpgaGainmessage[((int)mOffset.CommandHeader)] +
                                                               FpgaGainmessage[((int)mOffset.CommandByteCount)] +
                                                               FpgaGainmessage[((int)mOffset.MixerBlockNumber)] +
                                                               FpgaGainmessage[((int)mOffset.MixerNumber)] +
                                                               FpgaGainmessage[((int)mOffset.GainAddrsLSB)] +
                                                               FpgaGainmessage[((int)mOffset.GainAddrsMSB)] +
                                                               FpgaGainmessage[((int)mOffset.GainDataLSB)] +
                                                               FpgaGainmessage[((int)mOffset.GainDataMSB)]);

            FpgaGainmessage[((int)mOffset.GlennsDummy)] = 0; /* This is to make up for the fact that we can not see we have received the end
                                                              * marker unless there is some more data to come.
                                                              */

            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                // This runs only when TxStream exists; otherwise nothing is sent and the sequence
                // number does not advance.
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(FpgaGainmessage);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
                // Wrapping after 0xFFFFFF keeps the number within the three sequence bytes.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xffffff)
                {
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
                }
            }
        }

        /// <summary>
        /// Expects a width from 0 to 100 and inverts it into a row, so width 30 gives row 70 and
        /// width 100 gives row 0. The pan state is not consulted: all three buses are set from that
        /// row and the stored pan column, with the centre taken from the left entry's W_Value, as
        /// in Steering.
        /// </summary>
        public void WidthValueChanged(float value)
        {
            value = 100 - value;
            WidthValueCurrent = (uint)value;
            PanTable LeftCoord = LcrTable[WidthValueCurrent, PanValueCurrent];
            PanTable RightCoord = LcrTable[WidthValueCurrent, 180 - PanValueCurrent];

            BusGainMap.TryGetValue(LeftCoord.LR_Value, out uint LeftLevel);
            BusGainMap.TryGetValue(RightCoord.LR_Value, out uint RightLevel);
            BusGainMap.TryGetValue(LeftCoord.W_Value, out uint CentreLevel);

            LeftParameter.DataIndex = LeftLevel;
            RightParameter.DataIndex = RightLevel;
            CentreParameter.DataIndex = CentreLevel;

            LeftParameter.UpdateFpga();
            RightParameter.UpdateFpga();
            CentreParameter.UpdateFpga();
        }


    }
}
