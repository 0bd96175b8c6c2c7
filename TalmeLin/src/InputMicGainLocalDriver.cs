/*
 * Sends a gain value for one rack socket over the surface USB link. UpdateFpga reads DataIndex,
 * multiplies it by ten and writes the result as two bytes into a seven-byte frame. The header and
 * byte count are fixed in the constructor, and nothing is sent while SurfaceUsbTD is null.
 */
using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class InputMicGainLocalDriver : GenericIO_Driver
    {
        private enum mOffset : ushort
        {
            MessageHeaderB1 = 0x0,
            OverallBCB1 = 0x1,
            MessageType = 0x2,
            Data1 = 0x3,
            Data2 = 0x4,
            Data3 = 0x5,
            Data4 = 0x6,

            SizeofBuffer = 0x7,
        }
        private byte[] TxBuffer;

        public InputMicGainLocalDriver(byte CardNumber, byte SocketNo)
            : this()
        {
            SocketAddr = SocketNo;
            RackNumber = CardNumber;
        }
        public InputMicGainLocalDriver()
        {
            // The length 7 must match mOffset.SizeofBuffer, which is written into the frame as its
            // byte count.
            TxBuffer = new byte[7];
            TxBuffer[(int)mOffset.MessageHeaderB1] = 0x43; // 'C'
            TxBuffer[(int)mOffset.OverallBCB1] = (byte)(mOffset.SizeofBuffer);
        }
        public ushort SocketAddr { get; set; }
        public ushort SwitchData { get; set; }
        public byte RackNumber { get; set; }
        public ushort GainData { get; set; }
        public ushort Gaintenthdb { get; set; }

        public override void UpdateFpga()
        {
            GainData = (ushort)DataIndex;

           // Scaled by ten and cut to 16 bits, so inputs above 6553 wrap. Example: DataIndex 35
           // gives 350, which is 0x015E.
           Gaintenthdb= (ushort)(GainData * 10);
            TxBuffer[(int)mOffset.MessageType] = (byte)'D';
            TxBuffer[(int)mOffset.Data1] = RackNumber;
            TxBuffer[(int)mOffset.Data2] = (byte)SocketAddr;
            // The high byte goes to Data4 and the low byte to Data3, so 350 is sent as 0x5E at
            // offset 5 and 0x01 at offset 6.
            TxBuffer[(int)mOffset.Data4] = (byte)((Gaintenthdb & 0xFF00) >> 8);
            TxBuffer[(int)mOffset.Data3] = (byte)(Gaintenthdb & 0xFF);

            if (MainWindow.UsbAudioRackClientThread.SurfaceUsbTD != null)
            {
                MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(TxBuffer);
            }
        }
    }
}
