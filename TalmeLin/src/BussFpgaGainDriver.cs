/*
 * Builds a fixed 26-byte gain command and sends it through the transmit object reached via
 * MainWindow.AudioClientThread.AudionetWorkFPGATxTD. The constructor fills the parts that never
 * change: header bytes, the two byte counts and the command block header. Each UpdateFpga call
 * then writes the current sequence number, mixer block, mixer, 16-bit gain address and 16-bit gain
 * data from the base-class values. It recomputes the checksum over the variable part and hands the
 * buffer to WriteFPGA. The sequence counter is shared transmit state and only advances when a
 * stream exists.
 */
namespace TalmeLin
{
	public class BussFpgaGainDriver : DspDriver
	{
		/// <summary>
		/// Byte offsets into TxBuffer, one byte per member, so SizeofBuffer (26) is also the buffer
		/// length and inserting a member shifts every later offset.
		/// </summary>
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
			MixerBlockNumber,
			MixerNumber		,
			GainAddrsLSB	,
			GainAddrsMSB	,
			GainDataLSB		,
			GainDataMSB		,

			CheckSum 		,
			GlennsDummy		,
			SizeofBuffer	,
		}

		private byte[] TxBuffer;

		/// <summary>
		/// Copies of the base-class address and mixer values, taken at the start of each UpdateFpga
		/// call.
		/// </summary>
		private ushort SavedGainAddr;
		private byte SavedMixerBlockNo;
		private byte SavedMixerNumber;

		public BussFpgaGainDriver() : base()
		{
			TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

			// Pack with the MessageHeader contents
			TxBuffer[(ushort)mOffset.MessageHeaderB1] = 83;
			TxBuffer[(ushort)mOffset.MessageHeaderB2] = 80;
			TxBuffer[(ushort)mOffset.MessageHeaderB3] = 73;
			TxBuffer[(ushort)mOffset.MessageHeaderB4] = 68;

			// Pack with the OverallByteCount contents
			TxBuffer[(ushort)mOffset.OverallBCB1] = 18;
			// With 18 in the low byte, the upper three count bytes stay 0; 18 matches the bytes
			// from BlockBCB1 to the end of the buffer (offsets 8 to 25).
			TxBuffer[(ushort)mOffset.OverallBCB2] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB3] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB4] = 0;

			// Pack with the BlockByteCount contents
			TxBuffer[(ushort)mOffset.BlockBCB1] = 14;
			// 14 matches the bytes from MessageType to the end (offsets 12 to 25); neither count
			// follows the enum automatically.
			TxBuffer[(ushort)mOffset.BlockBCB2] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB3] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB4] = 0;

			// Pack with the Command Block header
			TxBuffer[(ushort)mOffset.CommandHeader] = 4;
			// 6 matches the six payload bytes at offsets 18 to 23.
			TxBuffer[(ushort)mOffset.CommandByteCount] = 6;

			// Pack the MegaComms Message Type
			TxBuffer[(ushort)mOffset.MessageType] = 0;
		}

		/// <summary>
		/// Every field must be written before the checksum is summed, since a later write would
		/// leave the checksum stale.
		/// </summary>
		public override void UpdateFpga()
		{
			SavedMixerNumber = FpgaMixerNumber;

			SavedMixerBlockNo = FpgaMixerBlockNo;
			SavedGainAddr = FpgaGainAddr;

			// Pack the sequence no
			TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00ff);
			// The counter goes out low byte first in three bytes, so 0x012345 becomes 0x45, 0x23,
			// 0x01 at offsets 13 to 15; bits above 23 never reach the buffer.
			TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff00) >> 8);
			TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff0000) >> 16);

			// Packing command block contents

			TxBuffer[(ushort)mOffset.MixerBlockNumber] = (byte)FpgaMixerBlockNo ;
			TxBuffer[(ushort)mOffset.MixerNumber] = FpgaMixerNumber ;
			// Little-endian split: address 0x1234 gives 0x34 at offset 20 and 0x12 at offset 21.
			TxBuffer[(ushort)mOffset.GainAddrsLSB] = (byte)(FpgaGainAddr & 0xff) ;
			TxBuffer[(ushort)mOffset.GainAddrsMSB] = (byte)(FpgaGainAddr >> 8) ;
			// Only the low 16 bits of DataIndex are sent; the byte casts drop the rest.
			TxBuffer[(ushort)mOffset.GainDataLSB] = (byte)DataIndex ;
			TxBuffer[(ushort)mOffset.GainDataMSB] = (byte)(DataIndex >> 8) ;

			// Pack with the Check Sum
			TxBuffer[(ushort)mOffset.CheckSum] =  (byte)(TxBuffer[(ushort)mOffset.MessageType] +
				TxBuffer[(ushort)mOffset.SequenceNo1] +
				TxBuffer[(ushort)mOffset.SequenceNo2] +
				TxBuffer[(ushort)mOffset.SequenceNo3] +
				TxBuffer[(ushort)mOffset.CommandHeader] +
				TxBuffer[(ushort)mOffset.CommandByteCount] +
				TxBuffer[(ushort)mOffset.MixerBlockNumber] +
				TxBuffer[(ushort)mOffset.MixerNumber] +
				TxBuffer[(ushort)mOffset.GainAddrsLSB] +
				TxBuffer[(ushort)mOffset.GainAddrsMSB] +
				TxBuffer[(ushort)mOffset.GainDataLSB] +
				TxBuffer[(ushort)mOffset.GainDataMSB] );

			// The checksum above is the low 8 bits of the sum of offsets 12 to 23, leaving out the
			// header, the byte counts and this trailing byte; a sum of 300 stores 44.
			TxBuffer[(ushort)mOffset.GlennsDummy] = 00;

           // With no stream the packed buffer is not sent and the counter is left as is, so the
           // next message reuses this sequence number.
           if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
				// Past 0xffffff the counter restarts at 0, which keeps it within the 24 bits the
				// sequence bytes carry.
				if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xffffff)
				{
					MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
				}
			}
		}
	}  
}
