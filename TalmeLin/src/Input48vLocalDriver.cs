/*
 * Sends one socket's switch setting on a rack over the surface USB link. SendData stores the byte
 * as DataIndex, and UpdateFpga packs the rack number, socket and value into a six-byte frame. The
 * header and byte count are set once in the constructor; only the type and data bytes are
 * rewritten per send. Nothing is written while SurfaceUsbTD is null.
 */
using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class Input48vLocalDriver : GenericIO_Driver
    {
        private byte[] TxBuffer;

        public Input48vLocalDriver(byte CardNumber, byte SocketNo)
            : this()
        {
            SocketAddr = SocketNo;
            RackNumber = CardNumber;
        }
        public Input48vLocalDriver()
        {
            // The length 6 must match mOffset.SizeofBuffer, which is also written into the frame
            // as its byte count.
            TxBuffer = new byte[6];
            TxBuffer[(int)mOffset.MessageHeaderB1] = 0x43; // 'C'
            TxBuffer[(int)mOffset.OverallBCB1] = (byte)(mOffset.SizeofBuffer);
        }
        public ushort SocketAddr { get; set; }
        public ushort SwitchData { get; set; }
        public byte RackNumber { get; set; }

        public override void SendData(byte data)
        {
            DataIndex = data;
            UpdateFpga();
        }
        public override void UpdateFpga()
        {
            SwitchData = (ushort)DataIndex;
            // Type byte 'E' marks this frame; the pad driver builds the same layout with 'K'.
            TxBuffer[(int)mOffset.MessageType] = (byte)'E';
            TxBuffer[(int)mOffset.Data1] = RackNumber;
            TxBuffer[(int)mOffset.Data2] = (byte)SocketAddr;
            // Only the low eight bits of the value go out; SocketAddr on the line above is also
            // cut to a byte.
            TxBuffer[(int)mOffset.Data3] = (byte)(SwitchData & 0xFF);

            if (MainWindow.UsbAudioRackClientThread.SurfaceUsbTD != null)
            {
                MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(TxBuffer);
            }
        }
        private enum mOffset : ushort
        {
            MessageHeaderB1 = 0x0,
            OverallBCB1 = 0x1,
            MessageType = 0x2,
            Data1 = 0x3,
            Data2 = 0x4,
            Data3 = 0x5,

            SizeofBuffer = 0x6,
        }
    }
}
