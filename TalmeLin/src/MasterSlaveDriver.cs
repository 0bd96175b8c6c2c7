/*
 * Builds and sends a 22-byte console-mode frame whose two data bytes carry MessageData, a word of
 * mode flags. The Set methods and SetSlaveProperty only change MessageData. Nothing is sent until
 * UpdateFpga runs; it stamps the shared sequence number, adds a checksum and writes through the
 * transmitter on MainWindow.AudioClientThread.
 */
using System;
using Galritra;
using Galritra.Objects;

namespace TalmeLin
{
	/// <summary>
	/// This is a driver class for setting Console Mode
	/// </summary>
	public class MasterSlaveDriver: DspDriver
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
			DataMSB = 0x12, DataLSB = 0x13,
			CheckSum = 0x14,
            GlennsDummy = 0x15,
			SizeofBuffer = 0x16
		};

		private readonly byte[] TxBuffer;
		/// <summary>
		/// Last value chosen by SetSlaveProperty: console code in the high byte, slave flag in bit
		/// 0.
		/// </summary>
		private UInt16 m_Data;
		/// <summary>
		/// Word sent in the frame: bit 0 is the slave flag, bits 1 to 3 are the optical and test
		/// flags, and the high byte is the console code.
		/// </summary>
		private UInt16 MessageData;

		public MasterSlaveDriver()
		{
			TxBuffer = new byte[(UInt16)mOffset.SizeofBuffer];

			TxBuffer[(UInt16)mOffset.MessageHeaderB1] = 0x53;
			TxBuffer[(UInt16)mOffset.MessageHeaderB2] = 0x50;
			TxBuffer[(UInt16)mOffset.MessageHeaderB3] = 0x49;
			TxBuffer[(UInt16)mOffset.MessageHeaderB4] = 0x44;

			TxBuffer[(UInt16)mOffset.OverallBCB1] = 0x0E;
			TxBuffer[(UInt16)mOffset.OverallBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.OverallBCB4] = 0x00;
			
			TxBuffer[(UInt16)mOffset.BlockBCB1] = 0x0A;
			TxBuffer[(UInt16)mOffset.BlockBCB2] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB3] = 0x00;
			TxBuffer[(UInt16)mOffset.BlockBCB4] = 0x00;

			TxBuffer[(UInt16)mOffset.CommandHeader] = 0x15;	// 21 - 0x15
			TxBuffer[(UInt16)mOffset.MessageType] = 0x00;

			TxBuffer[(UInt16)mOffset.CommandByteCount] = 0x02;

			// Running the setter here puts the console code into MessageData before the first
			// send.
			SetSlaveProperty = false;
		}

		/// <summary>
		/// Each clear mask removes only its own bit and keeps the rest of MessageData.
		/// </summary>
		public void SetMegaTestMode(bool TestData) {if (TestData) MessageData |= 0x0008; else MessageData &= 0xFFF7;}
		public void SetMegaCommsA_To_optical(bool TestData) {if (TestData) MessageData |= 0x0002; else MessageData &= 0xFFFD;}
		public void SetMegaCommsB_To_optical(bool TestData) {if (TestData) MessageData |= 0x0004; else MessageData &= 0xFFFB;}
		public bool SetSlaveProperty {
			// Reads bit 0 of Data, not of MessageData.
			get{if ((Data & 0x0001) == 0)return false;else return true;}
			// Clearing the high byte as well as bit 0 lets a new console code replace the old one;
			// flags in bits 1 to 3 survive. Example: with MessageData at 0x000B, setting slave on
			// a Sirius gives 0x000A and then 0x060B. A console type with no case leaves Data
			// unchanged and MessageData with no code.
			set {MessageData &= (UInt16) 0x00FE;
				switch (BaseObject.CDC_Consoletype)
				{
					case BaseObject.eCDC_ConsoleType.Leo: if (value) {Data = 0x0500 | 0x01; MessageData |= Data;} else {Data = 0x0500; MessageData |= Data;} break;
					case BaseObject.eCDC_ConsoleType.LeoS:
					case BaseObject.eCDC_ConsoleType.Sirius: if (value) {Data = 0x0600 | 0x01; MessageData |= Data;} else {Data = 0x0600; MessageData |= Data;} break;
					case BaseObject.eCDC_ConsoleType.Centaurus:
					case BaseObject.eCDC_ConsoleType.Prima: if (value) {Data = 0x0700 | 0x01; MessageData |= Data;} else {Data = 0x0700;  MessageData |= Data;} break;
				}

			}
		}

		private ushort Data {
			get { return m_Data; }
			set { m_Data = value; }
		}

		public override void UpdateFpga()
		{
			TxBuffer[(UInt16)mOffset.SequenceNo1] = (byte) (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x000000FF);
			TxBuffer[(UInt16)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x0000FF00) >> 8);
			TxBuffer[(UInt16)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00FF0000) >> 16);

			// Offset 0x12 receives the low byte and 0x13 the high byte: 0x060B goes out as 0x0B,
			// 0x06.
			TxBuffer[(UInt16)mOffset.DataLSB] = (byte)(MessageData >> 8);
			TxBuffer[(UInt16)mOffset.DataMSB] = (byte)(MessageData & 0xFF);

			// 8-bit sum of the type, sequence, command header, count and both data bytes; the
			// header and the frame counts are excluded.
			TxBuffer[(UInt16)mOffset.CheckSum] = (byte)(TxBuffer[(UInt16)mOffset.MessageType] + 
				TxBuffer[(UInt16)mOffset.SequenceNo1] + TxBuffer[(UInt16)mOffset.SequenceNo2] + TxBuffer[(UInt16)mOffset.SequenceNo3] +
				TxBuffer[(UInt16)mOffset.CommandHeader] + TxBuffer[(UInt16)mOffset.CommandByteCount] + TxBuffer[(UInt16)mOffset.DataLSB] + TxBuffer[(UInt16)mOffset.DataMSB]);

			TxBuffer[(UInt16)mOffset.GlennsDummy] = 0x00; // Placedholder just keep at zero

			// Without a stream nothing is sent and the counter stays; after a send the counter
			// wraps past 0xFFFFFF to fit three bytes.
			if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null) {
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
				MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo ++;
				if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0x00FFFFFF)
				  MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
			}
		}
	}
}
