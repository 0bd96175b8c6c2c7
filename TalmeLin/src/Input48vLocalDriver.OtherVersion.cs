/*
 * Two USB drivers build fixed-length request packets for one socket of a rack input and write them
 * through the surface USB thread. The first sends a single switch byte; the second sends a gain
 * value as two bytes. Each driver keeps one transmit buffer whose header bytes are set once in the
 * constructor and whose remaining bytes are overwritten on every update.
 */
namespace TalmeLin
{
   public class Input48vLocalDriver : TalmeLin.Dspdrivers.GenericIO_Driver
    {
        
        /// <summary>
        /// Byte positions within the packet. SizeofBuffer is the packet length, not a position.
        /// </summary>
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
        /// <summary>
        /// Chains to the parameterless constructor first, so the buffer and its header exist before
        /// the addresses are set.
        /// </summary>
        public Input48vLocalDriver(byte CardNumber, byte SocketNo) : this()
        {

            this.SocketAddr = SocketNo;
            this.RackNumber = CardNumber;
        }

        public Input48vLocalDriver()
        {
            TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];
            TxBuffer[(ushort)mOffset.MessageHeaderB1] = 0x43;
            // Byte 1 holds 0x06, the same as the packet length.
            TxBuffer[(ushort)mOffset.OverallBCB1] = 0x06;

        }



        public ushort SocketAddr
        { get; set; }

        public ushort SwitchData { get; set; }

        public byte RackNumber { get; set; }



        /// <summary>
        /// Stores the value in DataIndex and then sends at once, so each call produces one packet.
        /// </summary>
        public override void SendData(byte data)
        {
            DataIndex = data;
            UpdateFpga();

        }


        public override void UpdateFpga()
        {
            SwitchData = (ushort)DataIndex;
            TxBuffer[(ushort)mOffset.MessageType] = 0x45;          // USB MessageE REQ_48vSwitch_Setting = 0x45,
            TxBuffer[(ushort)mOffset.Data1] = RackNumber;
            TxBuffer[(ushort)mOffset.Data2] = (byte)SocketAddr;
            // Only the low bytes of the switch value and of SocketAddr are sent; higher bits are
            // dropped.
            TxBuffer[(ushort)mOffset.Data3] = (byte)(SwitchData&0x00ff);


            // With no USB thread the packet is not sent, but the buffer still holds the new
            // values.
            if (TalmeLin.MainWindow.UsbAudioRackClientThread.SurfaceUsbTD != null)
            {

                TalmeLin.MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(this.TxBuffer);
            }


        }
    };



    public class InputMicGainLocalDriver : TalmeLin.Dspdrivers.GenericIO_Driver
    {

        private enum mOffset : ushort
        {

            MessageHeaderB1 = 0,
            OverallBCB1 = 1,
            MessageType = 2,

            Data1 = 3,
            Data2 = 4,                // Socket Number
            Data3 = 5,
            Data4 = 6,




            SizeofBuffer = 7,
        };


        private byte[] TxBuffer;
        public InputMicGainLocalDriver(byte CardNumber, byte SocketNo) : this()
        {

            this.SocketAddr = SocketNo;
            this.RackNumber = CardNumber;
        }

        public InputMicGainLocalDriver()
        {
            TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];
            TxBuffer[(ushort)mOffset.MessageHeaderB1] = 0x43;
            // Byte 1 holds 0x07, matching this 7-byte packet.
            TxBuffer[(ushort)mOffset.OverallBCB1] = 0x07;

        }



        public ushort SocketAddr
        { get; set; }

        public ushort SwitchData { get; set; }

        public byte RackNumber { get; set; }

        public ushort GainData { get; set; }

        public ushort Gaintenthdb
        { get; set; }


        public override void UpdateFpga()
        {
            GainData = (ushort)DataIndex;
             // The gain is multiplied by 10 in int arithmetic and then narrowed to ushort, so
             // inputs above 6553 wrap. For example, 30 gives 300 (0x012C).
             Gaintenthdb = (ushort)(GainData *10);
            TxBuffer[(ushort)mOffset.MessageType] = 0x44;
            TxBuffer[(ushort)mOffset.Data1] = RackNumber;
            TxBuffer[(ushort)mOffset.Data2] = (byte)SocketAddr;
            // Sent low byte first: 300 puts 0x2C in Data3 and 0x01 in Data4.
            TxBuffer[(ushort)mOffset.Data4] = (byte)((Gaintenthdb & 0xff00)>>8);
            TxBuffer[(ushort)mOffset.Data3] = (byte)(Gaintenthdb&0x00ff);
           


            if (TalmeLin.MainWindow.UsbAudioRackClientThread.SurfaceUsbTD != null)
            {

                TalmeLin.MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(this.TxBuffer);
            }


        }
    };
}
