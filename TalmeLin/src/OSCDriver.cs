/*
 * Builds and sends a 21-byte oscillator frame with a single data byte taken from Data. The
 * constructor fixes the header, counts and command header. UpdateFpga stamps the shared sequence
 * number, adds a checksum, writes through the transmitter on MainWindow.AudioClientThread and then
 * advances it.
 */
using System;
using Galritra;
using Galritra.Objects;

namespace TalmeLin
{
	/// <summary>
	/// This is a driver class for Oscillator module
	/// </summary>

	// Note: we only need single osc frequency TLV for TestOscillatorAddress

	public class OscDriver: DspDriver
	{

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

			CommandByteCount = 0x11,
			Data = 0x12,
			CheckSum = 0x13,
			GlennsDummy = 0x14,
			SizeofBuffer = 0x15
		};

		private byte[] TxBuffer;

		public OscDriver()
		{
			// 0x15 = 21 bytes, from the header at offset 0 to the padding byte at 0x14.
			TxBuffer = new byte[(int)mOffset.SizeofBuffer];

			TxBuffer[(UInt16)mOffset.MessageHeaderB1] = 0x53;
			TxBuffer[(UInt16)mOffset.MessageHeaderB2] = 0x50;
			TxBuffer[(UInt16)mOffset.MessageHeaderB3] = 0x49;
			TxBuffer[(UInt16)mOffset.MessageHeaderB4] = 0x44;

			TxBuffer[(UInt16)mOffset.OverallBCB1] = 0x0D;
			TxBuffer[(UInt16)mOffset.OverallBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB4] = 0x00;
			
			TxBuffer[(UInt16)mOffset.BlockBCB1] = 0x09;
			TxBuffer[(UInt16)mOffset.BlockBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB4] = 0x00;

			TxBuffer[(UInt16)mOffset.CommandHeader] = 0x13; // 19 - 0x13 
			TxBuffer[(UInt16)mOffset.MessageType] = 0x00;

			TxBuffer[(UInt16)mOffset.CommandByteCount] = 0x01;
		}

		/// <summary>
		/// Only the low 8 bits are sent: 0x1234 goes out as 0x34.
		/// </summary>
		public ushort Data {get; set;}

		public override void UpdateFpga()
		{
			// The sequence number is split low byte first; it and the checksum are rebuilt on
			// every send.
			TxBuffer[(UInt16)mOffset.SequenceNo1] = (byte) (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x000000FF);
			TxBuffer[(UInt16)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x0000FF00) >> 8);
			TxBuffer[(UInt16)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);

			TxBuffer[(UInt16)mOffset.Data] = (byte)Data;

			// 8-bit sum of type, sequence, command header, count and data. For example, type 0,
			// sequence 1, header 0x13, count 1 and data 0x34 sum to 0x49.
			TxBuffer[(UInt16)mOffset.CheckSum] = (byte)(TxBuffer[(UInt16)mOffset.MessageType] + 
				TxBuffer[(UInt16)mOffset.SequenceNo1] + TxBuffer[(UInt16)mOffset.SequenceNo2] + TxBuffer[(UInt16)mOffset.SequenceNo3] +
                TxBuffer[(UInt16)mOffset.CommandHeader] + TxBuffer[(UInt16)mOffset.CommandByteCount] + TxBuffer[(UInt16)mOffset.Data]);

			TxBuffer[(UInt16)mOffset.GlennsDummy] = 0x00; // Placedholder just keep at zero

			// Without a stream nothing is sent and the counter stays; it wraps after 0xFFFFFF to
			// fit three bytes.
			if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null) {
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo ++;
				if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0x00FFFFFF)
				  MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
			}
		}
	}
}
