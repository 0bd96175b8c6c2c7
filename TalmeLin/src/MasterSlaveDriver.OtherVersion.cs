/*
 * Builds and sends a 22-byte command frame that carries a 16-bit mode word made of a role code and
 * several link-setting bits. The Set* methods and the SetSlaveProperty setter only edit the
 * private MessageData word. Nothing is transmitted until UpdateFpga packs that word, the shared
 * sequence number and a checksum into the reused buffer and passes it to the shared FPGA writer.
 * The constructor runs the SetSlaveProperty setter with false, so the starting word depends on the
 * console type in effect at construction.
 */
using Galritra.Objects;

namespace TalmeLin
{
  public class MasterSlaveDriver : DspDriver
  {
    private enum mOffset : ushort
    {
      MessageHeaderB1,
      MessageHeaderB2,
      MessageHeaderB3,
      MessageHeaderB4,
      OverallBCB1,
      OverallBCB2,
      OverallBCB3,
      OverallBCB4,
      BlockBCB1,
      BlockBCB2,
      BlockBCB3,
      BlockBCB4,
      MessageType,
      SequenceNo1,
      SequenceNo2,
      SequenceNo3,
      CommandHeader,
      CommandByteCount,
      DataMSB,
      DataLSB,
      CheckSum,
      GlennsDummy,
      SizeofBuffer,
    };

    private readonly byte[] TxBuffer;

    /// <summary>
    /// m_Data holds the last role word chosen by the setter; MessageData is the word actually sent,
    /// and it combines that role word with the bits set by the Set* methods.
    /// </summary>
    private ushort m_Data = 0;
    private ushort MessageData = 0;

    public MasterSlaveDriver()
    {
      TxBuffer = new byte[(int)mOffset.SizeofBuffer];

      TxBuffer[(int)mOffset.MessageHeaderB1] = (byte)'S';
      TxBuffer[(int)mOffset.MessageHeaderB2] = (byte)'P';
      TxBuffer[(int)mOffset.MessageHeaderB3] = (byte)'I';
      TxBuffer[(int)mOffset.MessageHeaderB4] = (byte)'D';
      // 14 and 10 are the 22-byte frame minus its first 8 and first 12 bytes.
      TxBuffer[(int)mOffset.OverallBCB1] = 14;        // Message length
      TxBuffer[(int)mOffset.OverallBCB2] = 0;
      TxBuffer[(int)mOffset.OverallBCB3] = 0;
      TxBuffer[(int)mOffset.OverallBCB4] = 0;
      TxBuffer[(int)mOffset.BlockBCB1] = 10;          // Block Length
      TxBuffer[(int)mOffset.BlockBCB2] = 0;
      TxBuffer[(int)mOffset.BlockBCB3] = 0;
      TxBuffer[(int)mOffset.BlockBCB4] = 0;
      TxBuffer[(int)mOffset.CommandHeader] = 21;
      TxBuffer[(int)mOffset.CommandByteCount] = 2;    // Number of Data bytes added in this message
      TxBuffer[(int)mOffset.MessageType] = (byte)0;  // Rack 1 = 2;  Rack 2 = 3;   App Rack 1 = 4;      App Rack 2 = 5;     PC Master = 1; 
      SetSlaveProperty = false;
    }

    public void SetMegaTestMode(bool TestData)
    {
      // Uses bit 3 (value 8); clearing masks with 0xFFF7 so every other bit is kept.
      if(TestData)
        MessageData |= 8;
      else
        MessageData &= 0xFFF7;
    }
    public void SetMegaCommsA_To_optical(bool TestData)
    {
      // Uses bit 1 (value 2), set and cleared the same way as the test-mode bit.
      if (TestData)
        MessageData |= 2;
      else
        MessageData &= 0xFFFD;
    }

    public void SetMegaCommsB_To_optical(bool TestData)
    {
      // Uses bit 2 (value 4).
      if (TestData)
        MessageData |= 4;
      else
        MessageData &= 0xFFFB;
    }

    public bool SetSlaveProperty
    {
      get
      {
        // Reads bit 0 of the stored role word, not of MessageData, so the setter changes it only
        // when the console type matches one of its cases.
        if ((Data & 1) == 0)
          return false;
        return true;
      }
      set
      {
          // The 0xFE mask also clears the whole high byte, which removes the previous role code
          // while keeping bits 1 to 7. For example, 0x060E set to true on a Micsys console becomes
          // 0x000E and then 0x050F.
          MessageData &= 0xFE;  // Clear Master bit
          // For a console type with no case, MessageData keeps only bits 1 to 7 and the stored
          // role word is left unchanged.
          switch (BaseObject.CDC_Consoletype)
          {
              case BaseObject.eCDC_ConsoleType.Micsys:
                  if (!value)
                  {
                      Data = 0x500;
                      MessageData |= Data;
                  }
                  else
                  {
                      Data = 0x501;
                      MessageData |= Data;
                  }
                  break;
              case BaseObject.eCDC_ConsoleType.Minimal:
              case BaseObject.eCDC_ConsoleType.Maximal:
                  if (!value)
                  {
                      Data = 0x600;
                      MessageData |= Data;
                  }
                  else
                  {
                      Data = 0x601;
                      MessageData |= Data;
                  }
                  break;
              case BaseObject.eCDC_ConsoleType.DeltaMono:
              case BaseObject.eCDC_ConsoleType.DeltaStereo:
                  if (!value)
                  {
                      Data = 0x700;
                      MessageData |= Data;
                  }
                  else
                  {
                      Data = 0x701;
                      MessageData |= Data;
                  }
                  break;
          }
      }
    }

    private ushort Data
    {
      get
      {
        return m_Data;
      }
      set
      {
        m_Data = value;
      }
    }

    public override void UpdateFpga()
    {
      TxBuffer[(int)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF);
      TxBuffer[(int)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF00) >> 8);
      TxBuffer[(int)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0xFF0000) >> 16);
      // The DataLSB offset receives the high byte and DataMSB the low byte, so 0x050F goes out as
      // 0x0F at DataMSB and 0x05 at DataLSB.
      TxBuffer[(int)mOffset.DataLSB] = (byte)(MessageData >> 8);
      TxBuffer[(int)mOffset.DataMSB] = (byte)(MessageData & 0xff);
      // Byte-truncated sum of MessageType, the sequence bytes, CommandHeader, CommandByteCount and
      // both data bytes.
      TxBuffer[(int)mOffset.CheckSum] = (byte)((TxBuffer[(int)mOffset.MessageType] + TxBuffer[(int)mOffset.SequenceNo1] + TxBuffer[(int)mOffset.SequenceNo2] +
                                                TxBuffer[(int)mOffset.SequenceNo3] + TxBuffer[(int)mOffset.CommandHeader] +
                                                TxBuffer[(int)mOffset.CommandByteCount] + TxBuffer[(int)mOffset.DataMSB] +
                                                TxBuffer[(int)mOffset.DataLSB]));
      TxBuffer[(int)mOffset.GlennsDummy] = 0;

      // A frame is sent only when the stream is open; otherwise the sequence number is kept for
      // the next attempt.
      if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)
      {
        MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(TxBuffer);
        ++MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo;     // increment sequence no
        if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xFFFFFF)    // Roll over
          MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;
      }
    }
  }
}
