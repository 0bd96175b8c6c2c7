/*
 * Builds a fixed 24-byte frame carrying one 16-bit address and one 16-bit data value, then sends
 * it through the FPGA transmitter held by MainWindow.AudioClientThread. The constructor writes the
 * parts that never change. Each call to UpdateFpga fills in the sequence number, PatchAddr,
 * PatchData and the checksum, then writes the buffer. PatchAddr and PatchData must be set before
 * that call, and the sequence counter it reads and advances is shared through that transmitter.
 */
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    public class PerToSharkMapDriver : DspDriver
    {
        /// <summary>
        /// One array is reused for every send; only the fields set in UpdateFpga change between
        /// calls.
        /// </summary>
        private byte[] TxBuffer;

        /// <summary>
        /// Byte offsets of each frame field; SizeofBuffer is one past the last field and sets the
        /// array length.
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

            MapAddressLSB = 18,
            MapAddressMSB = 19,

            MapDataLSB = 20,
            MapDataMSB = 21,

            CheckSum = 22,

            GlennsDummy = 23,
            SizeofBuffer = 24,
        }

        public PerToSharkMapDriver()
        {
            TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

            TxBuffer[(ushort)mOffset.MessageHeaderB1] = 0x53;
            TxBuffer[(ushort)mOffset.MessageHeaderB2] = 0x50;
            TxBuffer[(ushort)mOffset.MessageHeaderB3] = 0x49;
            TxBuffer[(ushort)mOffset.MessageHeaderB4] = 0x44;

            // 0x10 = 16 equals the bytes from offset 8 to the end of the 24-byte buffer, and the
            // block count 0x0C = 12 equals offset 12 to the end, so both must change if the layout
            // grows.
            TxBuffer[(ushort)mOffset.OverallBCB1] = 0x10;
            TxBuffer[(ushort)mOffset.OverallBCB2] = 0x00;
            TxBuffer[(ushort)mOffset.OverallBCB3] = 0x00;
            TxBuffer[(ushort)mOffset.OverallBCB4] = 0x00;

            TxBuffer[(ushort)mOffset.BlockBCB1] = 0x0C;
            TxBuffer[(ushort)mOffset.BlockBCB2] = 0x00;
            TxBuffer[(ushort)mOffset.BlockBCB3] = 0x00;
            TxBuffer[(ushort)mOffset.BlockBCB4] = 0x00;

            TxBuffer[(ushort)mOffset.CommandHeader] = 0x0C;
            TxBuffer[(ushort)mOffset.CommandByteCount] = 0x04;

            TxBuffer[(ushort)mOffset.MessageType] = 0x00;
        }
        public ushort PatchAddr { get; set; }
        public ushort PatchData { get; set; }
            
        public override void UpdateFpga()
        {
            // The 24-bit sequence number is split low byte first, e.g. 0x123456 gives 0x56, 0x34,
            // 0x12.
            TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x0000FF));
            TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF00) >> 8);
            TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);

            // Peri bus address
            TxBuffer[(ushort)mOffset.MapAddressLSB] =  (byte)(PatchAddr  & 0x0000FF);
            // Same low-byte-first order: PatchAddr 0x1234 is sent as 0x34 then 0x12.
            TxBuffer[(ushort)mOffset.MapAddressMSB] = (byte)((PatchAddr & 0x00FF00) >> 8);

            // Map data
            TxBuffer[(ushort)mOffset.MapDataLSB] = (byte)(PatchData & 0x0000FF);
            TxBuffer[(ushort)mOffset.MapDataMSB] = (byte)((PatchData & 0x00FF00) >> 8);

            // Checksum
            TxBuffer[(ushort)mOffset.CheckSum] = (byte)(TxBuffer[(ushort)mOffset.MessageType] +
                                                  TxBuffer[(ushort)mOffset.SequenceNo1] +
                                                  TxBuffer[(ushort)mOffset.SequenceNo2] +
                                                  TxBuffer[(ushort)mOffset.SequenceNo3] +
                                                  TxBuffer[(ushort)mOffset.CommandHeader] +
                                                  TxBuffer[(ushort)mOffset.CommandByteCount] +
                                                 
                                                  TxBuffer[(ushort)mOffset.MapAddressLSB] +
                                                  TxBuffer[(ushort)mOffset.MapAddressMSB] +
                                                  
                                                  TxBuffer[(ushort)mOffset.MapDataLSB] +
                                                  TxBuffer[(ushort)mOffset.MapDataMSB]);


            // The checksum above is the byte-truncated sum of offsets 12 to 21; e.g. sequence 1,
            // command bytes 0x0C and 0x04, address 0x1234 and data 0x0100 sum to 88 = 0x58. The
            // trailing byte is always zero and outside the sum.
            TxBuffer[(ushort)mOffset.GlennsDummy] = (byte)(0);

            // With no stream, the frame is built but not sent and the counter stays unchanged, so
            // the next call reuses the number.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;

                // Keeps the counter within the three sequence bytes: 0xFFFFFF is followed by 0.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xFFFFFF)
                {
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
                }
            }
        }
    }
}
