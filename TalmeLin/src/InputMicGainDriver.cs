/*
 * Packs and sends a 29-byte gain command for one socket of an input card, carrying a gain and an
 * optional offset, each scaled by 10. MicTracking and MicOffset only store their values, which
 * take effect on the next UpdateFpga. That call reads gain from DataIndex and socket from
 * DspParameter and multiplies the gain by 10. It uses the offset times 10 only when tracking is
 * 0x01 and writes both as low-byte-first 16-bit values. It then sums the checksum and writes the
 * buffer if a stream exists.
 */
using System;
using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class InputMicGainDriver : GenericIO_Driver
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
			Data9		,
			Data10		,

			CheckSum ,
			GlennsDummy ,

			SizeofBuffer
		}

		private byte[] TxBuffer;

        /// <summary>
        /// The this() call builds the buffer before rack, channel and socket are stored.
        /// </summary>
        public InputMicGainDriver(byte IpRackNumber, byte IpMegaCommsChannel, ushort SocketNo) : this()
        {
            RackNumber = IpRackNumber;
            MegaCommsChannel = IpMegaCommsChannel;
            DspParameter = SocketNo;
        }

        /// <summary>
        /// Only the exact value 0x01 enables the offset; any other value, including the default 0,
        /// sends an offset of 0.
        /// </summary>
        private byte m_MicTracking = 0x0;

		public InputMicGainDriver() : base()
		{
			TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

			// Pack with the MessageHeader contents
			TxBuffer[(ushort)mOffset.MessageHeaderB1] = 83;
			TxBuffer[(ushort)mOffset.MessageHeaderB2] = 80;
			TxBuffer[(ushort)mOffset.MessageHeaderB3] = 73;
			TxBuffer[(ushort)mOffset.MessageHeaderB4] = 68;

			// Pack with the OverallByteCount contents
            TxBuffer[(ushort)mOffset.OverallBCB1] = 21;
			// 21 matches offsets 8 to 28, and the block count 17 matches offsets 12 to 28.
			TxBuffer[(ushort)mOffset.OverallBCB2] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB3] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB4] = 0;

			// Pack with the BlockByteCount contents
            TxBuffer[(ushort)mOffset.BlockBCB1] = 17;
			TxBuffer[(ushort)mOffset.BlockBCB2] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB3] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB4] = 0;

            // 10 matches Data1 to Data10.
            TxBuffer[(ushort)mOffset.CommandByteCount] = 10;
		}



		public UInt16 SocketAddr {get; set;}
		/// <summary>
		/// GainData, Gaintenthdb and Offsettenthdb are overwritten on every UpdateFpga call, while
		/// OffsetData holds the last MicOffset value.
		/// </summary>
		public UInt16 GainData { get; set;}
		public float  OffsetData { get; set; }

		public UInt16 Gaintenthdb { get; set; }
		public UInt16 Offsettenthdb { get; set; }


		public byte RackNumber {get; set;}
		public byte MegaCommsChannel {get; set;}

		/// <summary>
		/// Stores the flag only; nothing is sent until UpdateFpga.
		/// </summary>
		public override void MicTracking(byte data)
		{
		    m_MicTracking = data;
		}

		public override void MicOffset(float data)
		{
            OffsetData = data; //microphone_offset_in_dB;
		}

		public override void UpdateFpga()
		{
            // Pack the sequence no
            TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00ff);
			// Sequence bytes go low first at offsets 13 to 15.
			TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff00) >> 8);
			TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff0000) >> 16);
            

            // The low 16 bits of DataIndex become the gain; 30 gives 300 (0x012C) below, and
            // because the int product is cast to ushort, gains above 6553 wrap.
            GainData = (ushort)DataIndex;

			// for gain, must multiply all by 10!
			Gaintenthdb = (ushort)(GainData * 10);

			if (m_MicTracking == 0x01)
			{
				// The float product is truncated toward zero, so 2.57 gives 25; a product outside
				// 0 to 65535 has no defined result in this unchecked cast.
				Offsettenthdb = (ushort)(OffsetData * 10);
			}
			else
			{
				Offsettenthdb = 0;	
			}


			SocketAddr = (ushort)DspParameter;

			TxBuffer[(ushort)mOffset.MessageType] = MegaCommsChannel;
			TxBuffer[(ushort)mOffset.Data2] = 68; // Etype_Input_Rtype_CLASSD card.
			TxBuffer[(ushort)mOffset.Data1] = RackNumber ;
			TxBuffer[(ushort)mOffset.Data4] = 0 ;
			TxBuffer[(ushort)mOffset.Data3] = 1 ;
			TxBuffer[(ushort)mOffset.Data6] = 0 ;
			// Only the low byte of the socket is sent.
			TxBuffer[(ushort)mOffset.Data5] = (byte)(SocketAddr & 0xff);	// lsb

			// Gain 300 (0x012C) goes out as 0x2C in Data7 and 0x01 in Data8; the offset uses the
			// same order in Data9 and Data10.
			TxBuffer[(ushort)mOffset.Data8] = (byte)((Gaintenthdb & 0xff00) >> 8);	// msb
			TxBuffer[(ushort)mOffset.Data7] = (byte)(Gaintenthdb & 0xff);		// lsb

            TxBuffer[(ushort) mOffset.Data10] = (byte)((Offsettenthdb & 0xff00) >> 8);	// msb
            TxBuffer[(ushort) mOffset.Data9] = (byte)(Offsettenthdb & 0xff);		// lsb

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
                TxBuffer[(ushort)mOffset.Data8] +
                TxBuffer[(ushort)mOffset.Data9] + 
                TxBuffer[(ushort)mOffset.Data10] );

			// The checksum above is the low byte of the sum of offsets 12 to 26.
			TxBuffer[(ushort)mOffset.GlennsDummy] = 00;

			// Without a stream nothing is sent and the counter is unchanged.
			if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				// The counter is not reset here; only its low 24 bits reach the buffer.
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
			}
		}    
    
    
    }
    
}
