/*
 * Sends one socket's switch setting on a rack over the surface USB link, using type byte 'K'.
 * SendData stores the byte as DataIndex, and UpdateFpga packs the rack, socket and low byte of the
 * value into a six-byte frame. The header and byte count are fixed in the constructor, and nothing
 * is sent while SurfaceUsbTD is null.
 */
using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class InputPadLocalDriver : GenericIO_Driver
    {
        private byte[] TxBuffer;

        public InputPadLocalDriver(byte CardNumber, byte SocketNo)
            : this()
        {
            SocketAddr = SocketNo;
            RackNumber = CardNumber;
        }
        public InputPadLocalDriver()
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
            TxBuffer[(int)mOffset.MessageType] = (byte)'K';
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
