/*
 * Packs and sends a 24-byte patch command holding a 16-bit address and a 16-bit data value, both
 * taken from PatchAddr and PatchData rather than the base-class index. The constructor fixes the
 * header, byte counts, command header and a message type of 0. Each UpdateFpga call writes the
 * sequence number and the two values low byte first, then sums the checksum. It writes the buffer
 * when a stream exists, then advances the shared sequence counter and wraps it past 24 bits.
 */
using System;

namespace TalmeLin
{
	public class InputPatchDriver : DspDriver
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

			CommandHeader 	,
			CommandByteCount,
			AddrsLSB		,
			AddrsMSB		,
			DataLSB			,
			DataMSB			,

			CheckSum ,
			GlennsDummy ,

			SizeofBuffer
		}

		private byte[] TxBuffer;

		public InputPatchDriver() : base()
		{
			TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

			// Pack with the MessageHeader contents
			TxBuffer[(ushort)mOffset.MessageHeaderB1] = 83;
			TxBuffer[(ushort)mOffset.MessageHeaderB2] = 80;
			TxBuffer[(ushort)mOffset.MessageHeaderB3] = 73;
			TxBuffer[(ushort)mOffset.MessageHeaderB4] = 68;

			// Pack with the OverallByteCount contents
			TxBuffer[(ushort)mOffset.OverallBCB1] = 16;
			// 16 matches offsets 8 to 23, and the block count 12 matches offsets 12 to 23.
			TxBuffer[(ushort)mOffset.OverallBCB2] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB3] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB4] = 0;

			// Pack with the BlockByteCount contents
			TxBuffer[(ushort)mOffset.BlockBCB1] = 12;
			TxBuffer[(ushort)mOffset.BlockBCB2] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB3] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB4] = 0;

			// Pack with the Command Block header
			TxBuffer[(ushort)mOffset.CommandHeader] = 12;
			// 4 matches the address and data bytes at offsets 18 to 21.
			TxBuffer[(ushort)mOffset.CommandByteCount] = 4;

			// Pack the MegaComms Message Type
			TxBuffer[(ushort)mOffset.MessageType] = 0;
		}

		/// <summary>
		/// Read as they stand on each UpdateFpga call and kept until changed, so a repeat call
		/// resends the same patch with a new sequence number.
		/// </summary>
		public UInt16 PatchAddr { get; set; }
		public UInt16 PatchData { get; set; }

		public override void UpdateFpga()
		{			
			// Pack the sequence no
			TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00ff);
			// Counter 0x012345 is stored as 0x45, 0x23, 0x01.
			TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff00) >> 8);
			TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff0000) >> 16);

			// Packing command block contents
			TxBuffer[(ushort)mOffset.AddrsLSB] = (byte)(PatchAddr & 0xff) ;
			// PatchAddr 0x0203 goes out as 0x03 at offset 18 and 0x02 at offset 19; PatchData uses
			// the same order.
			TxBuffer[(ushort)mOffset.AddrsMSB] = (byte)(PatchAddr >> 8) ;

			TxBuffer[(ushort)mOffset.DataLSB] = (byte)(PatchData & 0xff) ;
			TxBuffer[(ushort)mOffset.DataMSB] = (byte)(PatchData >> 8)  ;

			// Pack with the Check Sum
			TxBuffer[(ushort)mOffset.CheckSum] =  (byte)(TxBuffer[(ushort)mOffset.MessageType] +
				TxBuffer[(ushort)mOffset.SequenceNo1] +
				TxBuffer[(ushort)mOffset.SequenceNo2] +
				TxBuffer[(ushort)mOffset.SequenceNo3] +
				TxBuffer[(ushort)mOffset.CommandHeader] +
				TxBuffer[(ushort)mOffset.CommandByteCount] +
				TxBuffer[(ushort)mOffset.AddrsLSB] +
				TxBuffer[(ushort)mOffset.AddrsMSB] +
				TxBuffer[(ushort)mOffset.DataLSB] +
				TxBuffer[(ushort)mOffset.DataMSB] );

			// The checksum above is the low byte of the sum of offsets 12 to 21.
			TxBuffer[(ushort)mOffset.GlennsDummy] = 00;

           // With no stream nothing is sent and the counter is left unchanged.
           if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
				// Past 0xffffff the counter restarts at 0, matching the three sequence bytes.
				if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xffffff)
				{
					MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
				}
			}

		}
	}   
}
