/*
 * Packs and sends a 27-byte command that sets a switch on one socket of an input rack card. The
 * constructor fixes the header and byte counts; the overload also stores rack, channel and socket.
 * SendData stores its byte in DataIndex and calls UpdateFpga. UpdateFpga derives SwitchData and
 * SocketAddr from DataIndex and DspParameter, writes them with the rack number and channel, sums
 * the checksum and writes the buffer if a stream exists. The sequence counter it reads and
 * advances is the same one the other drivers use.
 */
using System;
using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class Input48vDriver : GenericIO_Driver
    {
        /// <summary>
        /// One byte per member; SizeofBuffer (27) is the buffer length.
        /// </summary>
        private enum mOffset : ushort
		{
			MessageHeaderB1	= 0,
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

    /// <summary>
    /// The this() call runs first, so these assignments land on a driver whose buffer is already
    /// built.
    /// </summary>
    public Input48vDriver(byte IpRackNumber, byte IpMegaCommsChannel, ushort SocketNo) : this()
    {
        RackNumber = IpRackNumber;
        MegaCommsChannel = IpMegaCommsChannel;
        DspParameter = SocketNo;
    }

    public Input48vDriver() : base()
		{
		    TxBuffer = new byte[(ushort)mOffset.SizeofBuffer];

			// Pack with the MessageHeader contents
			TxBuffer[(ushort)mOffset.MessageHeaderB1] = 83;
			TxBuffer[(ushort)mOffset.MessageHeaderB2] = 80;
			TxBuffer[(ushort)mOffset.MessageHeaderB3] = 73;
			TxBuffer[(ushort)mOffset.MessageHeaderB4] = 68;

			// Pack with the OverallByteCount contents
            TxBuffer[(ushort)mOffset.OverallBCB1] = 19;
			// 19 matches offsets 8 to 26, and the block count 15 matches offsets 12 to 26, the
			// bytes after each count field.
			TxBuffer[(ushort)mOffset.OverallBCB2] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB3] = 0;
			TxBuffer[(ushort)mOffset.OverallBCB4] = 0;

			// Pack with the BlockByteCount contents
            TxBuffer[(ushort)mOffset.BlockBCB1] = 15;
			TxBuffer[(ushort)mOffset.BlockBCB2] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB3] = 0;
			TxBuffer[(ushort)mOffset.BlockBCB4] = 0;

            // 8 matches the payload bytes Data1 to Data8.
            TxBuffer[(ushort)mOffset.CommandByteCount] = 8;
		}

    public UInt16 SocketAddr { get; set; }
	public UInt16 SwitchData { get; set; }

	/// <summary>
	/// The byte becomes DataIndex and is sent at once, so only values 0 to 255 reach Data7 by this
	/// path.
	/// </summary>
	public override void SendData(byte data)
	{
		this.DataIndex = data;
		this.UpdateFpga();
	}

		public byte RackNumber {get; set;}
		public byte MegaCommsChannel {get; set;}


		public override void UpdateFpga()
		{
            // Pack the sequence no
            TxBuffer[(ushort)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00ff);
			TxBuffer[(ushort)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff00) >> 8);
			TxBuffer[(ushort)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xff0000) >> 16);
            
			// Both are overwritten on every call from the base-class values, so anything set on
			// these properties beforehand is discarded.
			SwitchData = (ushort)DataIndex;
			SocketAddr = (ushort)DspParameter;

			// The message type here is the channel, set per call and included in the checksum.
			TxBuffer[(ushort)mOffset.MessageType] = MegaCommsChannel;
			TxBuffer[(ushort)mOffset.Data2] = 67; // Etype_Input_Rtype_Switch card.
			TxBuffer[(ushort)mOffset.Data1] = RackNumber ;
			TxBuffer[(ushort)mOffset.Data4] = 0 ;
			TxBuffer[(ushort)mOffset.Data3] = 0 ;
			TxBuffer[(ushort)mOffset.Data6] = 0 ;
			// Only the low byte of the socket is sent: 0x0105 goes out as 0x05.
			TxBuffer[(ushort)mOffset.Data5] = (byte)(SocketAddr & 0xff);
			TxBuffer[(ushort)mOffset.Data8] = 1 ;    // This is the 48v commands for the Etype_Input_Rtype_Switch card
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

			// The checksum above is the low byte of the sum of offsets 12 to 24; bytes summing to
			// 0x1A3 store 0xA3.
			TxBuffer[(ushort)mOffset.GlennsDummy] = 0;

			// With no stream nothing is sent and the counter keeps its value for the next message.
			if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
			{
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				// The counter is not reset here; the masks above still place only its low 24 bits
				// in the buffer.
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;
			}
		}    
    
    
    }
}
