/*
 * Builds a 27-byte input-pad frame and writes it through the shared FPGA transmitter held by
 * MainWindow.AudioClientThread. The constructor fills the fixed header and byte counts once. Each
 * UpdateFpga then fills in the shared 24-bit sequence number, MegaCommsChannel as the message
 * type, the rack number, the socket number and the pad data, adds a checksum and sends. SendData
 * stores its byte in the inherited DataIndex and sends at once.
 */
using System;
using Galritra.Objects;
using TalmeLin.Dspdrivers;

namespace TalmeLin 
{
	public class InputPadDriver: GenericIO_Driver
	{
		/// <summary>
		/// Byte offsets in TxBuffer; SizeofBuffer (0x1B = 27) is the array length, not a field.
		/// </summary>
		private enum mOffset {
			MessageHeaderB1 = 0x00, MessageHeaderB2 = 0x01,
			MessageHeaderB3 = 0x02, MessageHeaderB4 = 0x03,

			OverallBCB1 = 0x04, OverallBCB2 = 0x05,
			OverallBCB3 = 0x06, OverallBCB4 = 0x07,

			BlockBCB1 = 0x08,	BlockBCB2 = 0X09,
			BlockBCB3 = 0X0A,	BlockBCB4 = 0x0B,

			MessageType = 0X0C,

			SequenceNo1 = 0x0D, SequenceNo2 = 0x0E, SequenceNo3 = 0x0F,

			CommandByteCount = 0x10,
			Data1 = 0x11, Data2 = 0x12, Data3 = 0x13, Data4 = 0x14,
			Data5 = 0x15, Data6 = 0x16, Data7 = 0x17, Data8 = 0x18,

			CheckSum = 0x19,
			GlennsDummy = 0x1A,
			SizeofBuffer = 0x1B};

		private byte[] TxBuffer;

		/// <summary>
		/// The default constructor runs first and builds the buffer; the socket number is kept in
		/// the inherited DspParameter.
		/// </summary>
		public InputPadDriver(byte IpRackNumber, byte IpMegaCommsChannel, ushort SocketNo) : this()
		{
			this.RackNumber = IpRackNumber;
			this.MegaCommsChannel = IpMegaCommsChannel;
			DspParameter = SocketNo;
		}

	  	public InputPadDriver()
	  	{
			TxBuffer = new byte[(UInt16)mOffset.SizeofBuffer];

			TxBuffer[(UInt16)mOffset.MessageHeaderB1] = 0x53;
			TxBuffer[(UInt16)mOffset.MessageHeaderB2] = 0x50;
			TxBuffer[(UInt16)mOffset.MessageHeaderB3] = 0x49;
			TxBuffer[(UInt16)mOffset.MessageHeaderB4] = 0x44;

			TxBuffer[(UInt16)mOffset.OverallBCB1] = 0x13;
			TxBuffer[(UInt16)mOffset.OverallBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB4] = 0x00;
			
			TxBuffer[(UInt16)mOffset.BlockBCB1] = 0x0F;
			TxBuffer[(UInt16)mOffset.BlockBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB4] = 0x00;

			TxBuffer[(UInt16)mOffset.CommandByteCount] = 0x08;
		  }

		public ushort SocketAddr { get; set; }
		public ushort SwitchData { get; set; }
		public byte RackNumber { get; set; }
		public byte MegaCommsChannel { get; set; }
		
		public override void SendData( byte data) { DataIndex = data; UpdateFpga(); }
		public override void UpdateFpga()
		{
			// The sequence number goes out low byte first in three bytes: 0x123456 gives 0x56,
			// 0x34, 0x12.
			TxBuffer[(UInt16)mOffset.SequenceNo1] = (byte) (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x000000FF);
			TxBuffer[(UInt16)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x0000FF00) >> 8);
			TxBuffer[(UInt16)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);

			SwitchData = (ushort)DataIndex;
			SocketAddr = (ushort)DspParameter;
			TxBuffer[(UInt16)mOffset.MessageType] = MegaCommsChannel;

			TxBuffer[(UInt16)mOffset.Data2] = 0x43;
			TxBuffer[(UInt16)mOffset.Data1] = RackNumber;

			TxBuffer[(UInt16)mOffset.Data4] = 0x00;
			TxBuffer[(UInt16)mOffset.Data3] = 0x00;

			TxBuffer[(UInt16)mOffset.Data6] = 0x00;
			// Only the low byte of the socket number is sent, so a socket above 255 wraps: 0x105
			// goes out as 0x05.
			TxBuffer[(UInt16)mOffset.Data5] = (byte)(SocketAddr & 0xFF);
			
			TxBuffer[(UInt16)mOffset.Data8] = 0x03;
			TxBuffer[(UInt16)mOffset.Data7] = (byte)(SwitchData & 0xFF);			// Pad state is last 3 bits

			// 8-bit sum of the message type, sequence bytes, command count and the eight data
			// bytes; the header and the frame counts are left out.
			TxBuffer[(UInt16)mOffset.CheckSum] = (byte)(TxBuffer[(UInt16)mOffset.MessageType] + 
				TxBuffer[(UInt16)mOffset.SequenceNo1] + TxBuffer[(UInt16)mOffset.SequenceNo2] + TxBuffer[(UInt16)mOffset.SequenceNo3] + 
				TxBuffer[(UInt16)mOffset.CommandByteCount] + TxBuffer[(UInt16)mOffset.Data2] + TxBuffer[(UInt16)mOffset.Data1] + TxBuffer[(UInt16)mOffset.Data3] + TxBuffer[(UInt16)mOffset.Data4] +
				TxBuffer[(UInt16)mOffset.Data5] + TxBuffer[(UInt16)mOffset.Data6] + TxBuffer[(UInt16)mOffset.Data7] + TxBuffer[(UInt16)mOffset.Data8]);

			TxBuffer[(UInt16)mOffset.GlennsDummy] = 0x00; // Placedholder just keep at zero

			// With no stream nothing is sent and the sequence number does not advance.
			if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null) {
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo ++;
				// Wraps after 0xFFFFFF so the counter fits the three sequence bytes.
				if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0x00FFFFFF)
				  MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
			}
		}
	}
}
