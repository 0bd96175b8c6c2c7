/*
 * Builds and sends a fixed 27-byte framed command that sets a switch value on one socket of a
 * rack. The constructor fills the constant header once. Each UpdateFpga call then stamps the
 * shared transmit sequence number, copies the base-class DataIndex and DspParameter into the
 * payload, recomputes the checksum and hands the buffer to the shared FPGA writer. SendData stores
 * its byte as DataIndex and transmits at once. The same buffer is reused for every frame, so each
 * call overwrites the previous frame's variable bytes.
 */
using System;
using System.CodeDom;
using Galritra.Objects;
using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class InputPadDriver : GenericIO_Driver
    {
        /// <summary>
        /// Byte offsets into TxBuffer; SizeofBuffer is the last member and equals the frame length
        /// of 27.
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
            CommandByteCount,
            Data1,
            Data2,
            Data3,
            Data4,
            Data5,
            Data6,
            Data7,
            Data8,
            CheckSum,
            GlennsDummy,
            SizeofBuffer,
        };

        private byte[] TxBuffer;

        /// <summary>
        /// Chains to the parameterless constructor so the header template exists before the rack,
        /// channel and socket are stored; SocketNo goes into the base DspParameter and is read back
        /// in UpdateFpga.
        /// </summary>
        public InputPadDriver(byte IpRackNumber, byte IpMegaCommsChannel, ushort SocketNo) : this()
        {
            RackNumber = IpRackNumber;
            MegaCommsChannel = IpMegaCommsChannel;
            DspParameter = SocketNo;
        }

        public ushort SocketAddr { get; set; }
        public override void SendData(byte data)
        {
            // Every call produces one frame immediately, with no batching, and uses up one
            // sequence number when the stream is open.
            DataIndex = data;
            UpdateFpga();
        }

        public ushort SwitchData { get; set; }

        public byte RackNumber { get; set; }

        public byte MegaCommsChannel { get; set; }

        public InputPadDriver()
        {
            TxBuffer = new byte[(int)mOffset.SizeofBuffer];

            TxBuffer[(int)mOffset.MessageHeaderB1] = (byte)'S';
            TxBuffer[(int)mOffset.MessageHeaderB2] = (byte)'P';
            TxBuffer[(int)mOffset.MessageHeaderB3] = (byte)'I';
            TxBuffer[(int)mOffset.MessageHeaderB4] = (byte)'D';
            // 19 is the 27-byte frame minus the four header bytes and the four overall-count
            // bytes; the block count of 15 also leaves out the four block-count bytes.
            TxBuffer[(int)mOffset.OverallBCB1] = 19;        // Message length
            TxBuffer[(int)mOffset.OverallBCB2] = 0;
            TxBuffer[(int)mOffset.OverallBCB3] = 0;
            TxBuffer[(int)mOffset.OverallBCB4] = 0;
            TxBuffer[(int)mOffset.BlockBCB1] = 15;          // Block Length
            TxBuffer[(int)mOffset.BlockBCB2] = 0;
            TxBuffer[(int)mOffset.BlockBCB3] = 0;
            TxBuffer[(int)mOffset.BlockBCB4] = 0;
            TxBuffer[(int)mOffset.CommandByteCount] = 8;    // Number of Data bytes added in this buffer
        }

        public override void UpdateFpga()
        {
            // The 24-bit sequence number is sent low byte first: 0x012345 gives 0x45, 0x23, 0x01.
            TxBuffer[(int)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF);
            TxBuffer[(int)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF00) >> 8);
            TxBuffer[(int)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);

            // Both properties are refreshed from base-class values on every send, so any value set
            // on them directly is overwritten here.
            SwitchData = (ushort) DataIndex;
            SocketAddr = (ushort) DspParameter;

            TxBuffer[(int)mOffset.MessageType] = MegaCommsChannel;     // Rack 1 = 2;  Rack 2 = 3;   App Rack 1 = 4;      App Rack 2 = 5;     PC Master = 1;    
            // Offsets CommandByteCount+1 to +8 are Data1 to Data8, filled in pairs with the higher
            // offset first: +1 holds the rack number, +2 the 'C' marker, +5 the low socket byte
            // and +7 the low switch byte.
            TxBuffer[(int)mOffset.CommandByteCount + 2] = (byte)'C';       // Data Packet
            TxBuffer[(int)mOffset.CommandByteCount + 1] = RackNumber;      // Rack Number
            TxBuffer[(int)mOffset.CommandByteCount + 4] = 0;               // Fader Address
            TxBuffer[(int)mOffset.CommandByteCount + 3] = 0;               // Fader Address
            TxBuffer[(int)mOffset.CommandByteCount + 6] = 0;               // Address
            TxBuffer[(int)mOffset.CommandByteCount + 5] = (byte)(SocketAddr & 0xff);
            TxBuffer[(int)mOffset.CommandByteCount + 8] = 3;               // Command Byte Count
            TxBuffer[(int)mOffset.CommandByteCount + 7] = (byte)(SwitchData & 0xff);
            // The checksum is the byte-truncated sum of MessageType, the three sequence bytes, the
            // count byte and the eight data bytes, so the header and length fields are not
            // covered; a sum of 300 is stored as 44.
            TxBuffer[(int)mOffset.CheckSum] = (byte)((TxBuffer[(int)mOffset.MessageType] + TxBuffer[(int)mOffset.SequenceNo1] + TxBuffer[(int)mOffset.SequenceNo2] +
                                                 TxBuffer[(int)mOffset.SequenceNo3] + TxBuffer[(int)mOffset.CommandByteCount] +
                                                 TxBuffer[(int)mOffset.CommandByteCount + 1] + TxBuffer[(int)mOffset.CommandByteCount + 2] +
                                                 TxBuffer[(int)mOffset.CommandByteCount + 3] + TxBuffer[(int)mOffset.CommandByteCount + 4] +
                                                 TxBuffer[(int)mOffset.CommandByteCount + 5] + TxBuffer[(int)mOffset.CommandByteCount + 6] + 
                                                 TxBuffer[(int)mOffset.CommandByteCount + 7] + TxBuffer[(int)mOffset.CommandByteCount + 8]));
            TxBuffer[(int)mOffset.GlennsDummy] = 0;
            // With no open stream nothing is sent and the sequence number does not advance, so the
            // next frame reuses it.
            if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
            {
                MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
                ++MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo;     // increment sequence no
                // Keeps the counter within the 24 bits that the three sequence bytes can carry.
                if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xFFFFFF)    // Roll over
                    MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
            }
        }
    }
}
