/*
 * Builds and sends the 26-byte gain frame for one mixer to the FPGA under command code 4. The gain
 * address is a base address plus a module ID. InitGainAddr sets both, and UpdateGainID later
 * replaces just the ID; each recomputes FpgaGainAddr. UpdateFpga then writes the mixer block and
 * number, the 16-bit gain address and the 16-bit DataIndex, recomputes the checksum, and sends the
 * buffer through the shared transmit object, advancing its sequence counter.
 */
using TalmeLin;

namespace TalmeLin
{
    public class PanFpgaGainDriver : DspDriver
    {
        /// <summary>
        /// Base address kept so UpdateGainID can recompute FpgaGainAddr. It is 0 until InitGainAddr
        /// runs, so until then FpgaGainAddr equals the ID alone.
        /// </summary>
        ushort m_InitGainAddr;
        ushort m_InitModuleID;

        byte[] TxBuffer;

        ushort SavedGainAddr;
        byte SavedMixerBlockNo;
        byte SavedMixerNumber;

        public PanFpgaGainDriver()
		{
            // 26 less 8 gives the overall count of 18, and 26 less 12 gives the block count of 14.
            TxBuffer = new byte[26];

            TxBuffer[(byte)(mOffset.MessageHeaderB1)] = (byte)'S';
            TxBuffer[(byte)(mOffset.MessageHeaderB2)] = (byte)'P';
            TxBuffer[(byte)(mOffset.MessageHeaderB3)] = (byte)'I';
            TxBuffer[(byte)(mOffset.MessageHeaderB4)] = (byte)'D';

            TxBuffer[(byte)(mOffset.OverallBCB1)] = (byte)(18 & 255);
            TxBuffer[(byte)(mOffset.OverallBCB2)] = (byte)((18 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.OverallBCB3)] = (byte)((18 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.OverallBCB4)] = (byte)((18 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.BlockBCB1)] = (byte)(14 & 255);
            TxBuffer[(byte)(mOffset.BlockBCB2)] = (byte)((14 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.BlockBCB3)] = (byte)((14 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.BlockBCB4)] = (byte)((14 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.CommandHeader)] = (byte)4;
            // Six payload bytes: block, mixer, two gain-address bytes and two data bytes.
            TxBuffer[(byte)(mOffset.CommandByteCount)] = 6;

            TxBuffer[(byte)(mOffset.MessageType)] = (byte)0;
		}

        public ushort UpdateGainID
		{
            get
			{
                return m_InitModuleID;
            }
			set
			{
                m_InitModuleID = value;
                // The sum wraps in 16 bits: base 0x0100 with ID 5 gives 0x0105, while 65535 plus 1
                // gives 0.
                FpgaGainAddr = (ushort)(m_InitGainAddr + m_InitModuleID);
            }
        }

        public void InitGainAddr(ushort gainAddr, ushort moduleID)
		{
            m_InitGainAddr = gainAddr;
            m_InitModuleID = moduleID;
            FpgaGainAddr = (ushort)(m_InitGainAddr + m_InitModuleID);
        }

        public override void UpdateFpga()
		{
            SavedMixerNumber = FpgaMixerNumber;
            SavedMixerBlockNo = FpgaMixerBlockNo;

            SavedGainAddr = FpgaGainAddr;

            TxBuffer[(byte)(mOffset.SequenceNo1)] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 255);
            TxBuffer[(byte)(mOffset.SequenceNo2)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 65280) >> 8);
            TxBuffer[(byte)(mOffset.SequenceNo3)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);

            TxBuffer[(byte)(mOffset.MixerBlockNumber)] = (byte)FpgaMixerBlockNo;
            TxBuffer[(byte)(mOffset.MixerNumber)] = (byte)FpgaMixerNumber;

            // Address and data go out low byte first, so FpgaGainAddr 0x0105 is sent as 0x05,
            // 0x01.
            TxBuffer[(byte)(mOffset.GainAddrsLSB)] = (byte)((FpgaGainAddr) & (0xFF));
            TxBuffer[(byte)(mOffset.GainAddrsMSB)] = (byte)((FpgaGainAddr & 0xFF00) >> 8);

            TxBuffer[(byte)(mOffset.GainDataLSB)] = (byte)((DataIndex) & (0xFF));
            TxBuffer[(byte)(mOffset.GainDataMSB)] = (byte)((DataIndex & 0xFF00) >> 8);

            // Twelve bytes are summed, MessageType through GainDataMSB, and only the low byte is
            // kept. For example, 0, 1,0,0, 4, 6, 2, 3, 0x05, 0x01, 0x10, 0x00 totals 38.
            TxBuffer[(byte)(mOffset.CheckSum)] = (byte)(TxBuffer[(byte)mOffset.MessageType] + TxBuffer[(byte)mOffset.SequenceNo1] + TxBuffer[(byte)mOffset.SequenceNo2] + TxBuffer[(byte)mOffset.SequenceNo3] + TxBuffer[(byte)mOffset.CommandHeader] + TxBuffer[(byte)mOffset.CommandByteCount] + TxBuffer[(byte)mOffset.MixerBlockNumber] + TxBuffer[(byte)mOffset.MixerNumber] + TxBuffer[(byte)mOffset.GainAddrsLSB] + TxBuffer[(byte)mOffset.GainAddrsMSB] + TxBuffer[(byte)mOffset.GainDataLSB] + TxBuffer[(byte)mOffset.GainDataMSB]);
            TxBuffer[(byte)(mOffset.GlennsDummy)] = (byte)0;

            // With no stream the frame is not written and the sequence number is not consumed.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;

                // Wraps to 0 after 16777215, the most the three sequence bytes can carry.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 16777215)
                {
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
                }
            }
        }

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
        };
    }
}
