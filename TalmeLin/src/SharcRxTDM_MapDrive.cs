/*
 * Builds and sends the 22-byte frame, command code 14, that carries one map address byte and one
 * map data byte to the FPGA. The constructor fills the constant signature, byte counts and message
 * type. Each UpdateFpga call adds the current sequence number from the shared transmit object, the
 * low bytes of PatchAddr and PatchData, and a fresh checksum. It then writes the buffer and
 * advances the counter.
 */
using System;
using TalmeLin;

namespace TalmeLin
{
    public class SharcRxTDM_MapDrive : DspDriver
    {
        byte[] TxBuffer;

        public SharcRxTDM_MapDrive()
		{
            // Byte counts follow from this length: 22 less 8 is the overall count of 14, and 22
            // less 12 is the block count of 10.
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

            TxBuffer[(byte)(mOffset.CommandHeader)] = (byte)14;
            // Two payload bytes follow the command byte count.
            TxBuffer[(byte)(mOffset.CommandByteCount)] = 2;

            TxBuffer[(byte)(mOffset.MessageType)] = (byte)0;
        }

        /// <summary>
        /// 2 Bytes Map Address
        /// </summary>
        public ushort PatchAddr { get; set; }
        /// <summary>
        /// 2 Byte Map Data
        /// </summary>
        public ushort PatchData { get; set; }

        public override void UpdateFpga()
		{
            TxBuffer[(byte)(mOffset.SequenceNo1)] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 255);
            TxBuffer[(byte)(mOffset.SequenceNo2)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 65280) >> 8);
            TxBuffer[(byte)(mOffset.SequenceNo3)] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);

            // Only the low 8 bits of each ushort are sent, so an address of 0x0203 goes out as
            // 0x03.
            TxBuffer[(byte)(mOffset.MapAddressData)] = (byte)((PatchAddr) & (0xFF));
            TxBuffer[(byte)(mOffset.MapDataMSB)] = (byte)((PatchData) & (0xFF));
            // Sums MessageType, the three sequence bytes, the command, the byte count and the two
            // payload bytes, and keeps the low byte. For example 0+2+0+0+14+2+3+9 = 30.
            TxBuffer[(byte)(mOffset.CheckSum)] = (byte)(TxBuffer[(byte)mOffset.MessageType] + TxBuffer[(byte)mOffset.SequenceNo1] + TxBuffer[(byte)mOffset.SequenceNo2] + TxBuffer[(byte)mOffset.SequenceNo3] + TxBuffer[(byte)mOffset.CommandHeader] + TxBuffer[(byte)mOffset.CommandByteCount] + TxBuffer[(byte)mOffset.MapAddressData] + TxBuffer[(byte)mOffset.MapDataMSB]);
            TxBuffer[(byte)(mOffset.GlennsDummy)] = (byte)0;

            // While there is no stream, nothing is written and the shared counter stays the same.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;

                // Keeps the counter within the 24 bits the frame carries, returning it to 0 after
                // 16777215.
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
            MapAddressData = 18,
            MapDataMSB = 19,
            CheckSum = 20,
            GlennsDummy = 21,
            SizeofBuffer = 22,
        };
    }
}
