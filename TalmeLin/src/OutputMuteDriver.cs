/*
 * Packs and sends a 27-byte switch command to a socket on an output card. SocketAddr and
 * SwitchData are used exactly as the caller set them, not derived from base-class values. The
 * constructor fixes the header and byte counts. Each UpdateFpga call writes the sequence number,
 * channel, rack and the two values, sums the checksum and writes the buffer when a stream exists.
 */
using System;

namespace TalmeLin
{
	public class OutputMuteDriver : DspDriver
	{
		private enum mOffset : ushort
		{
			MessageHeaderB1 = 0,
			MessageHeaderB2	,
			MessageHeaderB3	,
			MessageHeaderB4	,			
			OverallBCB1		,
			OverallBCB2		,
			OverallBCB3		,
			OverallBCB4		,
			BlockBCB1		,
			BlockBCB2		,
			BlockBCB3		,
			BlockBCB4		,
			MessageType		,
			SequenceNo1		,
			SequenceNo2		,
			SequenceNo3		,
			CommandByteCount,
			Data1		,
			Data2		,
			Data3		,
			Data4		,
			Data5		,
			Data6		,
			Data7		,
			Data8		,

			CheckSum ,
			GlennsDummy ,

			SizeofBuffer
		}

		private byte[] TxBuffer;

		public OutputMuteDriver() : base()
		{
			TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

			// Pack with the MessageHeader contents
			TxBuffer[(ushort)mOffset.MessageHeaderB1] = 83;
			TxBuffer[(ushort)mOffset.MessageHeaderB2] = 80;
			TxBuffer[(ushort)mOffset.MessageHeaderB3] = 73;
			TxBuffer[(ushort)mOffset.MessageHeaderB4] = 68;

			// Pack with the OverallByteCount contents
			TxBuffer[(ushort)mOffset.OverallBCB1] = 19;
			// 19 matches offsets 8 to 26, and the block count 15 matches offsets 12 to 26.
			TxBuffer[(ushort)mOffset.OverallBCB2] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB3] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB4] = 0;

			// Pack with the BlockByteCount contents
			TxBuffer[(ushort)mOffset.BlockBCB1] = 15;
			TxBuffer[(ushort)mOffset.BlockBCB2] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB3] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB4] = 0;

			// 8 matches Data1 to Data8.
			TxBuffer[(ushort)mOffset.CommandByteCount] = 8;
		}



		/// <summary>
		/// The caller sets these before UpdateFpga; only the low byte of each is sent, so 0x0110
		/// goes out as 0x10.
		/// </summary>
		public UInt16 SocketAddr {get; set;}
		public UInt16 SwitchData { get; set;}

		/// <summary>
		/// Both default to 0 until set and are read on every send.
		/// </summary>
		public byte RackNumber {get; set;}
		public byte MegaCommsChannel {get; set;}


		public override void UpdateFpga()
		{
            // Pack the sequence no
            TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00ff);
			// Counter 0x000102 is stored as 0x02, 0x01, 0x00.
			TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff00) >> 8);
			TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff0000) >> 16);



			// The channel fills the message type, set per call and counted in the checksum.
			TxBuffer[(ushort)mOffset.MessageType] = MegaCommsChannel;
			TxBuffer[(ushort)mOffset.Data2] = 67; // Etype_Output_Classic_Switch card.
			TxBuffer[(ushort)mOffset.Data1] = RackNumber ;
			TxBuffer[(ushort)mOffset.Data4] = 0 ;
			TxBuffer[(ushort)mOffset.Data3] = 0 ;
			TxBuffer[(ushort)mOffset.Data6] = 16 ;
			TxBuffer[(ushort)mOffset.Data5] = (byte)(SocketAddr & 0xff);
			TxBuffer[(ushort)mOffset.Data8] = 1 ;
			TxBuffer[(ushort)mOffset.Data7] = (byte)(SwitchData & 0xff);

			// Pack with the Check Sum
			TxBuffer[(ushort)mOffset.CheckSum] =  (byte)(
				TxBuffer[(ushort)mOffset.MessageType] +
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
				TxBuffer[(ushort)mOffset.Data8] );

			// The checksum above is the low byte of the sum of offsets 12 to 24.
			TxBuffer[(ushort)mOffset.GlennsDummy] = 00;



			// With no stream nothing is sent and the next message reuses this sequence number.
			if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				// No wrap here; the masks above still send only the low 24 bits of the counter.
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
			}
		}
	}    
}
