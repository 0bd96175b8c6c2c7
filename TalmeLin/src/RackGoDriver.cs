/*
 * Builds a fixed 27-byte frame whose eight-byte payload carries a rack number, then sends it
 * through the same FPGA transmitter and shared sequence counter used by
 * MainWindow.AudioClientThread. The constructor sets the header and byte counts once. UpdateFpga
 * takes the message type from MegaCommsChannel, fills the sequence number, payload and checksum,
 * and writes the buffer when a stream exists. RackNumber and MegaCommsChannel must be set before
 * each call because they are read every time.
 */
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    public class RackGoDriver : DspDriver
    {
        /// <summary>
        /// One array is reused for every send; MessageType is 0 from the array default until
        /// UpdateFpga first writes it.
        /// </summary>
        private byte[] TxBuffer;
        /// <summary>
        /// Field offsets; SizeofBuffer sizes the array. There is no command header byte here, so
        /// the byte count sits at 16 and the payload at 17 to 24.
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

            CommandByteCount = 16,

            Data1 = 17,
            Data2 = 18,
            Data3 = 19,
            Data4 = 20,
            Data5 = 21,
            Data6 = 22,
            Data7 = 23,
            Data8 = 24,

            CheckSum = 25,
            GlennsDummy = 26,
            SizeofBuffer = 27

        }

        public RackGoDriver()
        {
            TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

            TxBuffer[(ushort)mOffset.MessageHeaderB1] = 0x53;
            TxBuffer[(ushort)mOffset.MessageHeaderB2] = 0x50;
            TxBuffer[(ushort)mOffset.MessageHeaderB3] = 0x49;
            TxBuffer[(ushort)mOffset.MessageHeaderB4] = 0x44;

            // 0x13 = 19 equals the bytes from offset 8 to the end of the 27-byte buffer, and 0x0F
            // = 15 equals those from offset 12; CommandByteCount 8 equals Data1 to Data8.
            TxBuffer[(ushort)mOffset.OverallBCB1] = 0x13;
            TxBuffer[(ushort)mOffset.OverallBCB2] = 0x00;
            TxBuffer[(ushort)mOffset.OverallBCB3] = 0x00;
            TxBuffer[(ushort)mOffset.OverallBCB4] = 0x00;

            TxBuffer[(ushort)mOffset.BlockBCB1] = 0x0F;
            TxBuffer[(ushort)mOffset.BlockBCB2] = 0x00;
            TxBuffer[(ushort)mOffset.BlockBCB3] = 0x00;
            TxBuffer[(ushort)mOffset.BlockBCB4] = 0x00;

            TxBuffer[(ushort)mOffset.CommandByteCount] = 0x08;

        }

        public ushort SocketAddr { get; set; }
        public ushort SwitchData { get; set; }
        public byte RackNumber { get; set; }
        public byte MegaCommsChannel { get; set; }

        public override void UpdateFpga()
        {
            // The sequence number is split low byte first, e.g. 0x000105 gives 0x05, 0x01, 0x00.
            TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x0000FF));
            TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF00) >> 8);
            TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);

            SwitchData =(ushort)DataIndex;
            SocketAddr = (ushort)DspParameter;

            // Command Header
            TxBuffer[(ushort)mOffset.MessageType] = MegaCommsChannel;

            // Rack number required for routing
            TxBuffer[(ushort)mOffset.Data1] = 67;
            TxBuffer[(ushort)mOffset.Data2] = RackNumber;

            // Address of switch
            TxBuffer[(ushort)mOffset.Data4] = 0;
            // Each byte's position comes only from its offset, so writing Data4 before Data3 has
            // no effect on the frame.
            TxBuffer[(ushort)mOffset.Data3] = 48;

            // Data5 to Data8 are cleared on every call, so the payload is fully defined each time
            // it is sent.
            TxBuffer[(ushort)mOffset.Data6] = 0;
            TxBuffer[(ushort)mOffset.Data5] = 0;
            TxBuffer[(ushort)mOffset.Data8] = 0;
            TxBuffer[(ushort)mOffset.Data7] = 0;

            TxBuffer[(ushort)mOffset.CheckSum] = (byte)(TxBuffer[(ushort)mOffset.MessageType] +
                                                  TxBuffer[(ushort)mOffset.SequenceNo1] +
                                                  TxBuffer[(ushort)mOffset.SequenceNo2] +
                                                  TxBuffer[(ushort)mOffset.SequenceNo3] +
                                                  
                                                  TxBuffer[(ushort)mOffset.CommandByteCount] +
                                                 
                                                  TxBuffer[(ushort)mOffset.Data1] +
                                                  TxBuffer[(ushort)mOffset.Data2] +
                                                  TxBuffer[(ushort)mOffset.Data3] +
                                                  TxBuffer[(ushort)mOffset.Data4] +
                                                  TxBuffer[(ushort)mOffset.Data5] +
                                                  TxBuffer[(ushort)mOffset.Data6] +
                                                  TxBuffer[(ushort)mOffset.Data7] +
                                                  TxBuffer[(ushort)mOffset.Data8]);


            // The checksum above is the byte-truncated sum of offsets 12 to 24; e.g. channel 2,
            // sequence 5, count 8, then 67, rack 3 and 48 sum to 133 = 0x85. The trailing byte is
            // always zero and outside the sum.
            TxBuffer[(ushort)mOffset.GlennsDummy] = (byte)(0);

            // Without a stream nothing is sent and the counter is not advanced, so the next call
            // reuses the number.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                // Only incremented here; when the next frame is built, the masks above drop any
                // bits beyond 24.
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
            }
        }
    }
}
