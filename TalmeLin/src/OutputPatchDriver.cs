/*
 * Builds and sends the 29-byte output-patch frame to the FPGA under command code 13, carrying one
 * address byte and eight data bytes. The constructor sets the constant signature, byte counts and
 * message type. UpdateFpga reads the shared transmit object's sequence counter, fills the address
 * and data from PatchAddr and PatchData, and recomputes the checksum. It then writes the buffer
 * and advances and wraps the counter.
 */
using System;
using TalmeLin;

namespace TalmeLin
{
    public class OutputPatchDriver : DspDriver
    {
        byte[] TxBuffer;

        public OutputPatchDriver()
		{
            // 29 less the 8 bytes of signature and overall count yields the overall count of 21,
            // and 29 less 12 yields the block count of 17.
            TxBuffer = new byte[29];

            TxBuffer[(byte)(mOffset.MessageHeaderB1)] = (byte)'S';
            TxBuffer[(byte)(mOffset.MessageHeaderB2)] = (byte)'P';
            TxBuffer[(byte)(mOffset.MessageHeaderB3)] = (byte)'I';
            TxBuffer[(byte)(mOffset.MessageHeaderB4)] = (byte)'D';

            TxBuffer[(byte)(mOffset.OverallBCB1)] = (byte)(21 & 255);
            TxBuffer[(byte)(mOffset.OverallBCB2)] = (byte)((21 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.OverallBCB3)] = (byte)((21 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.OverallBCB4)] = (byte)((21 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.BlockBCB1)] = (byte)(17 & 255);
            TxBuffer[(byte)(mOffset.BlockBCB2)] = (byte)((17 & 65280) >> 8);
            TxBuffer[(byte)(mOffset.BlockBCB3)] = (byte)((17 & 16711680) >> 16);
            TxBuffer[(byte)(mOffset.BlockBCB4)] = (byte)((17 & 0xFF000000) >> 24);

            TxBuffer[(byte)(mOffset.CommandHeader)] = (byte)13;
            // Nine payload bytes: the address plus the eight bytes of PatchData.
            TxBuffer[(byte)(mOffset.CommandByteCount)] = 9;

            TxBuffer[(byte)(mOffset.MessageType)] = (byte)0;
        }

        /// <summary>
        /// Only the low 8 bits of this value are placed in the frame.
        /// </summary>
        public ushort PatchAddr { get; set; }

        /// <summary>
        /// 8 Byte Patch Data
        /// </summary>
        public ulong PatchData { get; set; }

        public override void UpdateFpga()
		{
            // The sequence number must be written before the checksum, which includes these three
            // bytes.
            TxBuffer[(byte)(mOffset.SequenceNo1)] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 255);
            TxBuffer[(byte)(mOffset.SequenceNo2)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 65280) >> 8);
            TxBuffer[(byte)(mOffset.SequenceNo3)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);
            TxBuffer[(byte)(mOffset.Addrs)] = (byte)((PatchAddr) & (0xFF));
            // PatchData is laid out lowest byte first: 0x0102030405060708 puts 0x08 in Data1 and
            // 0x01 in Data8.
            TxBuffer[(byte)(mOffset.Data1)] = (byte)((PatchData) & (0xFF));
            TxBuffer[(byte)(mOffset.Data2)] = (byte)((PatchData & 0xFF00) >> 8);
            TxBuffer[(byte)(mOffset.Data3)] = (byte)((PatchData & 0xFF0000) >> 16);
            TxBuffer[(byte)(mOffset.Data4)] = (byte)((PatchData & 0xFF000000) >> 24);
            TxBuffer[(byte)(mOffset.Data5)] = (byte)((PatchData & 0xFF00000000) >> 32);
            TxBuffer[(byte)(mOffset.Data6)] = (byte)((PatchData & 0xFF0000000000) >> 40);
            TxBuffer[(byte)(mOffset.Data7)] = (byte)((PatchData & 0xFF000000000000) >> 48);
            TxBuffer[(byte)(mOffset.Data8)] = (byte)((PatchData & 0xFF00000000000000) >> 56);
            // The sum of fifteen bytes, MessageType through Data8, can reach 3825, so only its low
            // byte is kept; for example, a total of 600 is stored as 88.
            TxBuffer[(byte)(mOffset.CheckSum)] = (byte)(TxBuffer[(byte)mOffset.MessageType] + TxBuffer[(byte)mOffset.SequenceNo1] + TxBuffer[(byte)mOffset.SequenceNo2] + TxBuffer[(byte)mOffset.SequenceNo3] + TxBuffer[(byte)mOffset.CommandHeader] + TxBuffer[(byte)mOffset.CommandByteCount] + TxBuffer[(byte)mOffset.Addrs] + TxBuffer[(byte)mOffset.Data1] + TxBuffer[(byte)mOffset.Data2] + TxBuffer[(byte)mOffset.Data3] + TxBuffer[(byte)mOffset.Data4] + TxBuffer[(byte)mOffset.Data5] + TxBuffer[(byte)mOffset.Data6] + TxBuffer[(byte)mOffset.Data7] + TxBuffer[(byte)mOffset.Data8]);
            TxBuffer[(byte)(mOffset.GlennsDummy)] = (byte)0;

            // This step is skipped entirely when there is no stream, which leaves the sequence
            // counter unchanged.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;

                // Three sequence bytes hold at most 16777215, so the counter goes back to 0 after
                // that.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 16777215)
                {
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
                }
            }
        }

        /// <summary>
        /// Offsets into TxBuffer. CheckSum and the closing byte follow the last data byte, and
        /// SizeofBuffer matches the length allocated in the constructor.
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
            Addrs = 18,
            Data1 = 19,
            Data2 = 20,
            Data3 = 21,
            Data4 = 22,
            Data5 = 23,
            Data6 = 24,
            Data7 = 25,
            Data8 = 26,
            CheckSum = 27,
            GlennsDummy = 28,
            SizeofBuffer = 29,
        };
    }
}
