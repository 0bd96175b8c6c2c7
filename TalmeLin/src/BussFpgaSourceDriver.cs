using System;

namespace TalmeLin
{
	/// <summary>
	/// Builds a source routing packet with one packed 16-bit address and one data byte.
	/// </summary>
	public class BussFpgaSourceDriver : DspDriver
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

			CommandHeader ,
			CommandByteCount,
			AddrsLSB ,
			AddrsMSB ,
			Data ,
			CheckSum ,
			GlennsDummy ,

			SizeofBuffer,
		}

		private byte[] TxBuffer;

		private UInt32 m_DataIndex;
		private UInt32 SavedDataIndex = 0;


		public BussFpgaSourceDriver() : base()
		{
			TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

			// Pack with the MessageHeader contents
			TxBuffer[(ushort)mOffset.MessageHeaderB1] = 83;
			TxBuffer[(ushort)mOffset.MessageHeaderB2] = 80;
			TxBuffer[(ushort)mOffset.MessageHeaderB3] = 73;
			TxBuffer[(ushort)mOffset.MessageHeaderB4] = 68;

			// Pack with the OverallByteCount contents
			TxBuffer[(ushort)mOffset.OverallBCB1] = 15;
			TxBuffer[(ushort)mOffset.OverallBCB2] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB3] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB4] = 0;

			// Pack with the BlockByteCount contents
			TxBuffer[(ushort)mOffset.BlockBCB1] = 11;
			TxBuffer[(ushort)mOffset.BlockBCB2] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB3] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB4] = 0;

			// Pack with the Command Block header
			TxBuffer[(ushort)mOffset.CommandHeader] = 17;
			TxBuffer[(ushort)mOffset.CommandByteCount] = 3;

			// Pack the MegaComms Message Type
			TxBuffer[(ushort)mOffset.MessageType] = 0;
		}



		// Defines the source channel number into the xb rack 
		public UInt16 ChannelNo { get; set; }

		public byte MixerLevel { get ; set ; }

		// stores the index value
		public override UInt32 DataIndex
		{
			get
			{
				return m_DataIndex;
			}
			set
			{
				// Only the low 11 bits are kept, so 0x0FFF is stored as 0x07FF; only the low byte
				// is sent.
				m_DataIndex = value & 0x07FF;
			}
		}

		public override void UpdateFpga()
		{
			SavedDataIndex = DataIndex;

			// Pack the sequence no
			TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00ff);
			TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff00) >> 8);
			TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff0000) >> 16);

			// Packing command block contents
			// get the mixer block number in the lower 4 bits
			short TempChannel = FpgaMixerBlockNo;

			// get the channel number from bit 4
			TempChannel |= (short)(ChannelNo << 4);

			// get the mixer level in the 11 - 12
			TempChannel |= (short)(MixerLevel << 11);

			// get the mixer number in the 13 - 14
			TempChannel |= (short)(FpgaMixerNumber << 13);

			TxBuffer[(ushort)mOffset.AddrsLSB] = (byte)(TempChannel & 0xff) ;
			TxBuffer[(ushort)mOffset.AddrsMSB] = (byte)(TempChannel >> 8) ;

			// This cast drops bits 8 through 10 of the index kept by the setter.
			TxBuffer[(ushort)mOffset.Data] = (byte)DataIndex ;

			// Pack with the Check Sum
			TxBuffer[(ushort)mOffset.CheckSum] =  (byte)(			
				TxBuffer[(ushort)mOffset.MessageType] +
				TxBuffer[(ushort)mOffset.SequenceNo1] +
				TxBuffer[(ushort)mOffset.SequenceNo2] +
				TxBuffer[(ushort)mOffset.SequenceNo3] +
				TxBuffer[(ushort)mOffset.CommandHeader] +
				TxBuffer[(ushort)mOffset.CommandByteCount] +
				TxBuffer[(ushort)mOffset.AddrsLSB] +
				TxBuffer[(ushort)mOffset.AddrsMSB] +
				TxBuffer[(ushort)mOffset.Data] );

			TxBuffer[(ushort)mOffset.GlennsDummy] = 00;

			if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
				if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xffffff)
				{
					MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
				}
			}
		}
	}  
}
