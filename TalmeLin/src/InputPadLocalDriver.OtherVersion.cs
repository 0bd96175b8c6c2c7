/*
 * Sends a single switch byte for one socket of a rack as a 6-byte USB request packet. The packet
 * is written through the surface USB thread only when that thread exists, and the same buffer is
 * reused for every send.
 */
namespace TalmeLin
{
    public class InputPadLocalDriver : TalmeLin.Dspdrivers.GenericIO_Driver
    {
      
        private enum mOffset : ushort
        {

            MessageHeaderB1 = 0,
            OverallBCB1 = 1,
            MessageType = 2,

            Data1 = 3,
            Data2 = 4,                // Socket Number
            Data3 = 5,        


           

            SizeofBuffer = 6,
        };


        private byte[] TxBuffer;
        public InputPadLocalDriver(byte CardNumber, byte SocketNo) : this()
        {
            this.SocketAddr = SocketNo;
            this.RackNumber = CardNumber;
        }

        public InputPadLocalDriver()
        {
            // Only bytes 0 and 1 are written here; UpdateFpga overwrites bytes 2 to 5 on each
            // send.
            TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];
            TxBuffer[(ushort)mOffset.MessageHeaderB1] = 0x43;
            TxBuffer[(ushort)mOffset.OverallBCB1] = 0x06;

        }



        public ushort SocketAddr
        { get; set; }

        public ushort SwitchData { get; set; }

        public byte RackNumber { get; set; }



        /// <summary>
        /// Stores the byte in DataIndex and sends it at once.
        /// </summary>
        public override void SendData(byte data)
        {
            DataIndex = data;
            UpdateFpga();

        }


        public override void UpdateFpga()
        {
            SwitchData = (ushort)DataIndex;
            TxBuffer[(ushort)mOffset.MessageType] = 0x4B;          // USB Messages REQ_IO_PAD_SWITCH = 0x4B,
            TxBuffer[(ushort)mOffset.Data1] = RackNumber;
            TxBuffer[(ushort)mOffset.Data2] = (byte)SocketAddr;
            // Only the low bytes of the switch value and of SocketAddr reach the packet.
            TxBuffer[(ushort)mOffset.Data3] = (byte)(SwitchData & 0x00ff);


            if (TalmeLin.MainWindow.UsbAudioRackClientThread.SurfaceUsbTD != null)
            {

                TalmeLin.MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(this.TxBuffer);
            }


        }
    };

}
