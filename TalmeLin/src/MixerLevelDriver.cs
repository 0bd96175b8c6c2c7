/*
 * Builds and sends the 23-byte frame that sets one mixer's level on the FPGA. The constructor
 * writes the parts that never change. Each UpdateFpga call fills in the current sequence number,
 * mixer block, mixer number and level, recomputes the checksum, and passes the same array to the
 * transmit object reached through MainWindow.AudioClientThread. The sequence counter lives on that
 * shared object, so the drivers that send through it share one running count.
 */
using TalmeLin;

namespace TalmeLin
{
    public class MixerLevelDriver : DspDriver
    {
        byte[] TxBuffer;

        public MixerLevelDriver()
		{
            // The byte counts below follow from this length: 23 less the 8 bytes of signature and
            // overall count is 15, and 23 less 12 is 11.
            TxBuffer = new byte[23];

            TxBuffer[(byte)(mOffset.MessageHeaderB1)] = (byte)'S';
            TxBuffer[(byte)(mOffset.MessageHeaderB2)] = (byte)'P';
            TxBuffer[(byte)(mOffset.MessageHeaderB3)] = (byte)'I';
            TxBuffer[(byte)(mOffset.MessageHeaderB4)] = (byte)'D';

            // Counts go out lowest byte first, so for 15 only the first byte is nonzero and the
            // other three come out 0.
            TxBuffer[(byte)(mOffset.OverallBCB1)] = (byte)(15 & 255);
            TxBuffer[(byte)(mOffset.OverallBCB2)] = (byte)((15 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.OverallBCB3)] = (byte)((15 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.OverallBCB4)] = (byte)((15 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.BlockBCB1)] = (byte)(11 & 255);
            TxBuffer[(byte)(mOffset.BlockBCB2)] = (byte)((11 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.BlockBCB3)] = (byte)((11 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.BlockBCB4)] = (byte)((11 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.CommandHeader)] = (byte)5;
            // Three payload bytes follow the command: block number, mixer number and level.
            TxBuffer[(byte)(mOffset.CommandByteCount)] = 3;

            TxBuffer[(byte)(mOffset.MessageType)] = (byte)0;
        }

        /// <summary>
        /// 2 Bytes Mixer Level
        /// </summary>
        public ushort MixerLevel { get; set; }

        public override void UpdateFpga()
		{
            TxBuffer[(byte)(mOffset.SequenceNo1)] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 255);
            TxBuffer[(byte)(mOffset.SequenceNo2)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 65280) >> 8);
            TxBuffer[(byte)(mOffset.SequenceNo3)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);
            TxBuffer[(byte)(mOffset.MixerBlockNumber)] = (byte)((FpgaMixerBlockNo) & (0xFF));
            TxBuffer[(byte)(mOffset.MixerNumber)] = (byte)((FpgaMixerNumber) & (0xFF));
            // Only the low 8 bits of the level are sent, so 300 (0x12C) goes out as 0x2C.
            TxBuffer[(byte)(mOffset.MixerLevel)] = (byte)((MixerLevel) & (0xFF));
            // Sums MessageType, the sequence bytes, the command, the byte count and the payload,
            // but not the signature or the byte counts, and keeps the low byte. For example 0,
            // 1,0,0, 5, 3, block 2, mixer 4 and level 200 give 215, and a total of 300 is stored
            // as 44.
            TxBuffer[(byte)(mOffset.CheckSum)] = (byte)(TxBuffer[(byte)mOffset.MessageType] + TxBuffer[(byte)mOffset.SequenceNo1] + TxBuffer[(byte)mOffset.SequenceNo2] + TxBuffer[(byte)mOffset.SequenceNo3] + TxBuffer[(byte)mOffset.CommandHeader] + TxBuffer[(byte)mOffset.CommandByteCount] + TxBuffer[(byte)mOffset.MixerBlockNumber] + TxBuffer[(byte)mOffset.MixerNumber] + TxBuffer[(byte)mOffset.MixerLevel]);
            TxBuffer[(byte)(mOffset.GlennsDummy)] = (byte)0;

            // Without an open stream nothing is sent and the counter stays put, so the next send
            // reuses this number.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;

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
            MixerLevel = 20,
            CheckSum = 21,
            GlennsDummy = 22,
            SizeofBuffer = 23,
        };
    }
}
