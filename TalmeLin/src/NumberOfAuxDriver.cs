/*
 * Builds and sends the 22-byte frame that carries the NumberOfAux value to the FPGA under command
 * code 8. The constructor fixes the signature, byte counts and message type once. Each UpdateFpga
 * call adds the current 24-bit sequence number and the value, recomputes the checksum and hands
 * the buffer to the shared transmit object. It advances that object's sequence counter only when a
 * stream is open.
 */
using TalmeLin;

namespace TalmeLin
{
    public class NumberOfAuxDriver : DspDriver
    {
        byte[] TxBuffer;

        public NumberOfAuxDriver()
		{
            // 22 less the first 8 bytes gives the overall count of 14, and 22 less 12 gives the
            // block count of 10.
            TxBuffer = new byte[22];

            TxBuffer[(byte)(mOffset.MessageHeaderB1)] = (byte)'S';
            TxBuffer[(byte)(mOffset.MessageHeaderB2)] = (byte)'P';
            TxBuffer[(byte)(mOffset.MessageHeaderB3)] = (byte)'I';
            TxBuffer[(byte)(mOffset.MessageHeaderB4)] = (byte)'D';

            TxBuffer[(byte)(mOffset.OverallBCB1)] = (byte)(14 & 255);
            TxBuffer[(byte)(mOffset.OverallBCB2)] = (byte)((14 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.OverallBCB3)] = (byte)((14 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.OverallBCB4)] = (byte)((14 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.BlockBCB1)] = (byte)(10 & 255);
            TxBuffer[(byte)(mOffset.BlockBCB2)] = (byte)((10 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.BlockBCB3)] = (byte)((10 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.BlockBCB4)] = (byte)((10 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.CommandHeader)] = (byte)8;
            // Two payload bytes follow: the value's high byte, then its low byte.
            TxBuffer[(byte)(mOffset.CommandByteCount)] = 2;

            TxBuffer[(byte)(mOffset.MessageType)] = (byte)0;
        }

        /// <summary>
        /// 2 Bytes Number of AUX
        /// </summary>
        public ushort NumberOfAux { get; set; }

        public override void UpdateFpga()
		{
            TxBuffer[(byte)(mOffset.SequenceNo1)] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 255);
            TxBuffer[(byte)(mOffset.SequenceNo2)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 65280) >> 8);
            TxBuffer[(byte)(mOffset.SequenceNo3)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);

            // The high byte is always sent as 0 and only the low 8 bits of NumberOfAux are used,
            // so a value of 16 goes out as 0x00, 0x10.
            TxBuffer[(byte)(mOffset.NumberOfAuxMSB)] = (byte)0;
            TxBuffer[(byte)(mOffset.NumberOfAuxLSB)] = (byte)((NumberOfAux) & (0xFF));

            // Low byte of the sum from MessageType through the two value bytes; with sequence
            // 7,0,0 and a value of 16 the sum is 0+7+0+0+8+2+0+16 = 33.
            TxBuffer[(byte)(mOffset.CheckSum)] = (byte)(TxBuffer[(byte)mOffset.MessageType] + TxBuffer[(byte)mOffset.SequenceNo1] + TxBuffer[(byte)mOffset.SequenceNo2] + TxBuffer[(byte)mOffset.SequenceNo3] + TxBuffer[(byte)mOffset.CommandHeader] + TxBuffer[(byte)mOffset.CommandByteCount] + TxBuffer[(byte)mOffset.NumberOfAuxMSB] + TxBuffer[(byte)mOffset.NumberOfAuxLSB]);
            TxBuffer[(byte)(mOffset.GlennsDummy)] = (byte)0;

            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;

                // The 24-bit sequence wraps after 16777215 back to 0, matching the three bytes it
                // is sent in.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 16777215)
                {
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
                }
            }
        }

        /// <summary>
        /// Byte positions in TxBuffer. SizeofBuffer repeats the literal length used in the
        /// constructor, so a layout change means updating both, along with the two byte counts.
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
            NumberOfAuxMSB = 18,
            NumberOfAuxLSB = 19,
            CheckSum = 20,
            GlennsDummy = 21,
            SizeofBuffer = 22,
        };
    }
}
