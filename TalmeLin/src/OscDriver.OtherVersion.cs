/*
 * Builds and sends a 21-byte command frame carrying a single data byte. The constructor fills the
 * fixed header, command header and byte count once. Each UpdateFpga call stamps the shared 24-bit
 * sequence number and writes the data byte and checksum into the reused buffer. It then passes the
 * buffer to the shared FPGA writer if that writer's stream exists, and advances the counter only
 * in that case.
 */
using System.CodeDom;
using Galritra.Objects;

namespace TalmeLin
{
    public class OscDriver : DspDriver
    {
        /// <summary>
        /// Offsets into TxBuffer; SizeofBuffer gives 21, so the overall count of 13 is 21 minus the
        /// first 8 bytes and the block count of 9 is 21 minus the first 12.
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
            Data,
            CheckSum,
            GlennsDummy,
            SizeofBuffer,
        };
        private byte[] TxBuffer;

        public OscDriver()
        {
            TxBuffer = new byte[(int)mOffset.SizeofBuffer];

            TxBuffer[(int)mOffset.MessageHeaderB1] = (byte)'S';
            TxBuffer[(int)mOffset.MessageHeaderB2] = (byte)'P';
            TxBuffer[(int)mOffset.MessageHeaderB3] = (byte)'I';
            TxBuffer[(int)mOffset.MessageHeaderB4] = (byte)'D';
            TxBuffer[(int)mOffset.OverallBCB1] = 13;        // Message length
            TxBuffer[(int)mOffset.OverallBCB2] = 0;
            TxBuffer[(int)mOffset.OverallBCB3] = 0;
            TxBuffer[(int)mOffset.OverallBCB4] = 0;
            TxBuffer[(int)mOffset.BlockBCB1] = 9;          // Block Length
            TxBuffer[(int)mOffset.BlockBCB2] = 0;
            TxBuffer[(int)mOffset.BlockBCB3] = 0;
            TxBuffer[(int)mOffset.BlockBCB4] = 0;
            TxBuffer[(int)mOffset.CommandHeader] = 19;
            TxBuffer[(int)mOffset.CommandByteCount] = 1;    // Number of Data bytes added in this buffer
            TxBuffer[(int)mOffset.MessageType] = (byte)0;  // Rack 1 = 2;  Rack 2 = 3;   App Rack 1 = 4;      App Rack 2 = 5;     PC Master = 1; 
        }

        /// <summary>
        /// Only the low byte is transmitted, so 0x1234 goes out as 0x34.
        /// </summary>
        public ushort Data { get; set; }  // This could be up to FFFF

        public override void UpdateFpga()
        {
            // Sequence bytes go low byte first and take bits 0 to 23 of the shared counter.
            TxBuffer[(int)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF);
            TxBuffer[(int)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF00) >> 8);
            TxBuffer[(int)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);

            TxBuffer[(int)mOffset.Data] = (byte)Data;     // Data to write
            // Byte-truncated sum over MessageType, the sequence bytes, CommandHeader,
            // CommandByteCount and Data; a sum of 0x1F0 is stored as 0xF0.
            TxBuffer[(int)mOffset.CheckSum] = (byte)((TxBuffer[(int)mOffset.MessageType] + TxBuffer[(int)mOffset.SequenceNo1] + TxBuffer[(int)mOffset.SequenceNo2] +
                                                 TxBuffer[(int)mOffset.SequenceNo3] + TxBuffer[(int)mOffset.CommandHeader] +
                                                 TxBuffer[(int)mOffset.CommandByteCount] + TxBuffer[(int)mOffset.Data]));
            TxBuffer[(int)mOffset.GlennsDummy] = 0;
 
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                ++MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo;     // increment sequence no
                // Wraps the shared counter to 0 after 0xFFFFFF so it fits in the three sequence
                // bytes.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xFFFFFF)    // Roll over
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
            }
        }
    }
}
