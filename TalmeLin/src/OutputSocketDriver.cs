/*
 * Sends a 24-byte routing frame that carries a socket address and a 16-bit value.
 * PacketAddrProperty is an index into SocketAddressLookup, and the entry it selects is sent as the
 * address. PacketDataProperty is sent as the value. Both are read only when UpdateFpga runs, which
 * stamps the shared sequence number, adds a checksum and writes through the transmitter on
 * MainWindow.AudioClientThread.
 */
using System;
using Galritra;
using Galritra.Objects;

namespace TalmeLin
{
	/// <summary>
	/// This is a driver class for routing changes
	/// </summary>
	public class OutputSocketDriver: DspDriver
	{
		/// <summary>
		/// 128 addresses in 16 runs of eight: index i maps to 32 * (i / 8) + 2 + i % 8, so index 9
		/// gives 35.
		/// </summary>
		private static ushort[] SocketAddressLookup = {2,3,4,5,6,7,8,9,34,35,36,37,38,39,40,41,66,67,68,69,70,71,72,73
		                                              ,98,99,100,101,102,103,104,105,130,131,132,133,134,135,136,137, 
		                                              162,163,164,165,166,167,168,169,194,195,196,197,198,199,200,201,
		                                              226,227,228,229,230,231,232,233,258,259,260,261,262,263,264,265,
		                                              290,291,292,293,294,295,296,297,322,323,324,325,326,327,328,329,
		                                              354,355,356,357,358,359,360,361,386,387,388,389,390,391,392,393,
		                                              418,419,420,421,422,423,424,425,450,451,452,453,454,455,456,457,
		                                              482,483,484,485,486,487,488,489};
		
		private enum mOffset {
			MessageHeaderB1 = 0x00, MessageHeaderB2 = 0x01,
			MessageHeaderB3 = 0x02, MessageHeaderB4 = 0x03,

			OverallBCB1 = 0x04, OverallBCB2 = 0x05,
			OverallBCB3 = 0x06, OverallBCB4 = 0x07,

			BlockBCB1 = 0x08,	BlockBCB2 = 0X09,
			BlockBCB3 = 0X0A,	BlockBCB4 = 0x0B,

			MessageType = 0X0C,

			SequenceNo1 = 0x0D, SequenceNo2 = 0x0E, SequenceNo3 = 0x0F,

			CommandHeader = 0x10,

			CommandByteCount = 0x11,	// added to emulate 16 bit data
			Data1 = 0x12, Data2 = 0x13, Data3 = 0x14, Data4 = 0x15,

			CheckSum = 0x16,
			GlennsDummy = 0x17,
			SizeofBuffer = 0x18
		};

		private byte[] TxBuffer;

		public OutputSocketDriver()
		{
			TxBuffer = new byte[(UInt16)mOffset.SizeofBuffer];

			TxBuffer[(UInt16)mOffset.MessageHeaderB1] = 0x53;
			TxBuffer[(UInt16)mOffset.MessageHeaderB2] = 0x50;
			TxBuffer[(UInt16)mOffset.MessageHeaderB3] = 0x49;
			TxBuffer[(UInt16)mOffset.MessageHeaderB4] = 0x44;

			TxBuffer[(UInt16)mOffset.OverallBCB1] = 0x10;
			TxBuffer[(UInt16)mOffset.OverallBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB4] = 0x00;
			
			TxBuffer[(UInt16)mOffset.BlockBCB1] = 0x0C;
			TxBuffer[(UInt16)mOffset.BlockBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB4] = 0x00;

			TxBuffer[(UInt16)mOffset.CommandHeader] = 0x14;
			TxBuffer[(UInt16)mOffset.MessageType] = 0x00;

			// Four data bytes: the address low and high, then the value low and high.
			TxBuffer[(UInt16)mOffset.CommandByteCount] = 0x04;

			// A zero index means the first send uses lookup entry 0, address 2, unless changed.
			PacketAddrProperty = 0;
			PacketDataProperty = 0;
		}

		public ushort SocketAddr { get; set; }
		public ushort SwitchData { get; set; }
		public byte RackNumber { get; set; }
		public byte MegaCommsChannel { get; set; }
		public UInt16 PacketAddrProperty { get; set; }
		public UInt16 PacketDataProperty { get; set; }

		public override void UpdateFpga()
		{
		    TxBuffer[(UInt16)mOffset.SequenceNo1] = (byte) (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x000000FF);
		    TxBuffer[(UInt16)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x0000FF00) >> 8);
		    TxBuffer[(UInt16)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);

		    // The index must be 0 to 127; any other value throws IndexOutOfRangeException before
		    // anything is sent. Index 9 gives 35 = 0x0023, so Data1 is 0x23 and Data2 is 0x00.
		    TxBuffer[(UInt16)mOffset.Data2] = (byte)(SocketAddressLookup [(int)PacketAddrProperty] >> 8);
		    TxBuffer[(UInt16)mOffset.Data1] = (byte)(SocketAddressLookup [(int)PacketAddrProperty] & 0xFF);

		    // The value's low byte goes to Data3 and its high byte to Data4: 0x1234 gives 0x34,
		    // 0x12.
		    TxBuffer[(UInt16)mOffset.Data4] = (byte)(PacketDataProperty >>8);
		    TxBuffer[(UInt16)mOffset.Data3] = (byte)(PacketDataProperty &0xFF);
			
		    // 8-bit sum of type, sequence, command header, count and the four data bytes; the
		    // header and the frame counts are excluded.
		    TxBuffer[(UInt16)mOffset.CheckSum] = (byte)(TxBuffer[(UInt16)mOffset.MessageType] + 
				TxBuffer[(UInt16)mOffset.SequenceNo1] + TxBuffer[(UInt16)mOffset.SequenceNo2] + TxBuffer[(UInt16)mOffset.SequenceNo3] + 
				TxBuffer[(UInt16)mOffset.CommandHeader] + TxBuffer[(UInt16)mOffset.CommandByteCount] + TxBuffer[(UInt16)mOffset.Data1] + 
				TxBuffer[(UInt16)mOffset.Data2] + TxBuffer[(UInt16)mOffset.Data3] + TxBuffer[(UInt16)mOffset.Data4]);

		    TxBuffer[(UInt16)mOffset.GlennsDummy] = 0x00; // Placedholder just keep at zero

		    // No stream means no send and no increment.
		    if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
		    {
		        MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
		        // No wrap is applied here; the masks above send only the low 24 bits of the
		        // counter.
		        MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
		    }
		}


	}
}
