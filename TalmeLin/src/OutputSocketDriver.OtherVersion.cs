/*
 * Builds and sends a 24-byte command frame that pairs a socket address with a 16-bit value.
 * PacketAddrProperty is an index that UpdateFpga maps through SocketAddressLookup to the address
 * actually sent, while PacketDataProperty is sent unchanged. Each update stamps the shared
 * sequence number and fills the four data bytes and the checksum in the reused buffer. It then
 * passes the buffer to the shared FPGA writer when that writer's stream exists.
 */
using Galritra.Objects;

namespace TalmeLin
{
    public class OutputSocketDriver : DspDriver
    {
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
            Data1,
            Data2,
            Data3,
            Data4,
            CheckSum,
            GlennsDummy,
            SizeofBuffer,
        };
        private byte[] TxBuffer;

        /// <summary>
        /// Sixteen rows of eight consecutive values, with each row starting 32 above the previous
        /// one and the first at 2. Index i maps to 2 + 32*(i/8) + i%8, so index 10 gives 36 and
        /// index 127 gives 489. Valid indexes are 0 to 127.
        /// </summary>
        private static readonly ushort[] SocketAddressLookup = {
          2, 3, 4, 5, 6, 7, 8, 9,
          34, 35, 36, 37, 38, 39, 40, 41,
          66, 67, 68, 69, 70, 71, 72, 73,
          98, 99, 100, 101, 102, 103, 104, 105,
          130, 131, 132, 133, 134, 135, 136, 137,
          162, 163, 164, 165, 166, 167, 168, 169,
          194, 195, 196, 197, 198, 199, 200, 201,
          226, 227, 228, 229, 230, 231, 232, 233,
          258, 259, 260, 261, 262, 263, 264, 265,
          290, 291, 292, 293, 294, 295, 296, 297,
          322, 323, 324, 325, 326, 327, 328, 329,
          354, 355, 356, 357, 358, 359, 360, 361,
          386, 387, 388, 389, 390, 391, 392, 393,
          418, 419, 420, 421, 422, 423, 424, 425,
          450, 451, 452, 453, 454, 455, 456, 457,
          482, 483, 484, 485, 486, 487, 488, 489
        };

        public OutputSocketDriver()
        {
            TxBuffer = new byte[(int)mOffset.SizeofBuffer];

            TxBuffer[(int)mOffset.MessageHeaderB1] = (byte)'S';
            TxBuffer[(int)mOffset.MessageHeaderB2] = (byte)'P';
            TxBuffer[(int)mOffset.MessageHeaderB3] = (byte)'I';
            TxBuffer[(int)mOffset.MessageHeaderB4] = (byte)'D';
            // 16 and 12 are the 24-byte frame minus its first 8 and first 12 bytes.
            TxBuffer[(int)mOffset.OverallBCB1] = 16;        // Message length
            TxBuffer[(int)mOffset.OverallBCB2] = 0;
            TxBuffer[(int)mOffset.OverallBCB3] = 0;
            TxBuffer[(int)mOffset.OverallBCB4] = 0;
            TxBuffer[(int)mOffset.BlockBCB1] = 12;          // Block Length
            TxBuffer[(int)mOffset.BlockBCB2] = 0;
            TxBuffer[(int)mOffset.BlockBCB3] = 0;
            TxBuffer[(int)mOffset.BlockBCB4] = 0;
            TxBuffer[(int)mOffset.CommandHeader] = 20;
            TxBuffer[(int)mOffset.CommandByteCount] = 4;    // Number of Data bytes added in this buffer
            TxBuffer[(int)mOffset.MessageType] = (byte)0;  // Rack 1 = 2;  Rack 2 = 3;   App Rack 1 = 4;      App Rack 2 = 5;     PC Master = 1; 
            // With index 0 and value 0, an update made before either property is set sends address
            // 2 with data 0.
            PacketAddrProperty = 0;
            PacketDataProperty = 0;
        }

        public ushort SocketAddr { get; set; }

        public ushort SwitchData { get; set; }

        public byte RackNumber { get; set; }

        public byte MegaCommsChannel { get; set; }

        /// <summary>
        /// Index into SocketAddressLookup; a value of 128 or more makes UpdateFpga throw
        /// IndexOutOfRangeException before anything is sent.
        /// </summary>
        public ushort PacketAddrProperty { get; set; }
        public ushort PacketDataProperty { get; set; }

        public override void UpdateFpga()
        {
            TxBuffer[(int)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF);
            TxBuffer[(int)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF00) >> 8);
            TxBuffer[(int)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);
            // Address and data are each sent low byte first: index 127 (address 489, 0x1E9) gives
            // Data1 0xE9 and Data2 0x01.
            TxBuffer[(int)mOffset.Data2] = (byte)(SocketAddressLookup[PacketAddrProperty] >> 8);
            TxBuffer[(int)mOffset.Data1] = (byte)(SocketAddressLookup[PacketAddrProperty] & 0xff);
            TxBuffer[(int)mOffset.Data4] = (byte)(PacketDataProperty >> 8);
            TxBuffer[(int)mOffset.Data3] = (byte)(PacketDataProperty & 0xff);
            // Byte-truncated sum over MessageType, the sequence bytes, CommandHeader,
            // CommandByteCount and the four data bytes.
            TxBuffer[(int)mOffset.CheckSum] = (byte)((TxBuffer[(int)mOffset.MessageType] + TxBuffer[(int)mOffset.SequenceNo1] + TxBuffer[(int)mOffset.SequenceNo2] +
                                                      TxBuffer[(int)mOffset.SequenceNo3] + TxBuffer[(int)mOffset.CommandHeader] + TxBuffer[(int)mOffset.CommandByteCount] +
                                                      TxBuffer[(int)mOffset.Data1] + TxBuffer[(int)mOffset.Data2] + TxBuffer[(int)mOffset.Data3] + TxBuffer[(int)mOffset.Data4]));
            TxBuffer[(int)mOffset.GlennsDummy] = 0;
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                // Each frame carries only bits 0 to 23 of this counter in its three sequence
                // bytes.
                ++MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo;
            }
        }
    }
}
