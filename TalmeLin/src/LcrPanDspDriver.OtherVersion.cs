/*
 * Converts pan, balance, width and routing changes into gain writes for a channel's left, right
 * and centre mixers. Each handler picks a gain level from BalanceTable or LcrTable (indexed by
 * width row and pan column), maps it to a data index through BusGainMap, stores it on the matching
 * PanFpgaGainDriver and calls its UpdateFpga. The last pan column and width row are kept between
 * calls, so routing and width changes reuse the stored pan position. SetParameterIDs supplies each
 * driver's mixer block, mixer number and gain address. The class's own UpdateFpga override builds
 * and sends one gain packet from this object's own properties.
 */
using Galritra;
using Galritra.Data;
using Galritra.Objects;
using SharedResources;
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace TalmeLin {
  public class LcrPanDspDriver : DspDriver {
    /// <summary>
    /// Byte positions within the send buffer. UpdateFpga writes only the sequence, mixer, gain
    /// address, gain data, checksum and trailing bytes, so the header, byte-count, type and command
    /// bytes stay 0.
    /// </summary>
    enum mOffset : ushort {
      MessageHeaderB1 = 0x00,
      MessageHeaderB2 = 0x01,
      MessageHeaderB3 = 0x02,
      MessageHeaderB4 = 0x03,
      OverallBCB1     = 0x04,
      OverallBCB2     = 0x05,
      OverallBCB3     = 0x06,
      OverallBCB4     = 0x07,
      BlockBCB1       = 0x08,
      BlockBCB2       = 0x09,
      BlockBCB3       = 0x0a,
      BlockBCB4       = 0x0b,
      MessageType     = 0x0c,
      SequenceNo1     = 0x0d,
      SequenceNo2     = 0x0e,
      SequenceNo3     = 0x0f,
      CommandHeader   = 0x10,
      CommandByteCount= 0x11,
      MixerBlockNumber= 0x12,
      MixerNumber     = 0x13,
      GainAddrsLSB    = 0x14,
      GainAddrsMSB    = 0x15,
      GainDataLSB     = 0x16,
      GainDataMSB     = 0x17,
      CheckSum        = 0x18,
      GlennsDummy     = 0x19,
      SizeofBuffer    = 0x1a
    };
    /// <summary>
    /// Each of the three drivers writes one mixer gain. The handlers set DataIndex on a driver and
    /// then call its UpdateFpga.
    /// </summary>
    PanFpgaGainDriver CentreParameter;
    PanFpgaGainDriver LeftParameter;
    /// <summary>
    /// These three values feed this object's own UpdateFpga packet. They are separate from the
    /// drivers' addresses set in SetParameterIDs.
    /// </summary>
    ushort m_GainAddr;
    byte m_MixerBlockNo;
    byte m_MixerNumber;
    PanFpgaGainDriver RightParameter;
    /// <summary>
    /// Table column for the current position. Pan uses 0 to 180 (centre 90).
    /// </summary>
    uint PanValueCurrent = 90;
    /// <summary>
    /// Row of LcrTable used by LCR mode. WidthValueChanged stores 100 minus the control value, so
    /// this default of 100 matches a control value of 0. Row 100 is also the fixed row used by the
    /// mono and stereo modes.
    /// </summary>
    uint WidthValueCurrent = 100;

    

    /// <summary>
    /// All three parameter IDs start at 0 until SetParameterIDs replaces them. The left driver's
    /// mixer block and gain address are also zeroed here.
    /// </summary>
    public LcrPanDspDriver() {
      LeftParameter = new PanFpgaGainDriver();
      RightParameter = new PanFpgaGainDriver();
      CentreParameter = new PanFpgaGainDriver();

      LeftParameter.ParameterID = 0u;
      RightParameter.ParameterID = 0u;
      CentreParameter.ParameterID = 0u;

      LeftParameter.FpgaMixerBlockNo = 0;
      LeftParameter.FpgaGainAddr = 0;

    }

    public ushort GainAddr {
      get { return m_GainAddr; }
      set { m_GainAddr = value; }
    }
    public byte MixerBlockNo {
      get { return m_MixerBlockNo; }
      set { m_MixerBlockNo = value; }
    }
    public byte MixerNumber {
      get { return m_MixerNumber; }
      set { m_MixerNumber = value; }
    }
    public void PanTogrpsChanged(byte value) {

    }
    /// <summary>
    /// A value v maps to column v+45 for left and the mirrored column 90-(v+45) for right. For
    /// example, v = 0 gives 45 for both, and v = -45 gives left 0 and right 90. The value is
    /// expected within -45..45 so both unsigned indexes stay in 0..90.
    /// </summary>
    public void BalanceValueChanged(float value) {

      float position = value + 45;  // normalise so 0 == 45 == Leftm 90 == 0, 135 == 45 == RIght
      uint BalanceIndex = (uint)position;
      float LeftGain = BalanceTable[BalanceIndex];
      float RightGain = BalanceTable[90 - BalanceIndex];

      uint LeftIndex;
      // The found flag from TryGetValue is not checked; whatever index comes back is written to
      // the FPGA.
      BusGainMap.TryGetValue(LeftGain, out LeftIndex);   // Use the data index to update FPGA
      uint RightIndex;
      BusGainMap.TryGetValue(RightGain, out RightIndex);
      LeftParameter.DataIndex = LeftIndex;
      RightParameter.DataIndex = RightIndex;
      LeftParameter.UpdateFpga();
      RightParameter.UpdateFpga();

    }

    /// <summary>
    /// Uses the same left column as BalanceValueChanged, but forces right to Min_dBs, which gives
    /// no sound on the right.
    /// </summary>
    public void LeftBalanceValueChanged(float value) {

      float position = value + 45;  // normalise so 0 == 45 == Leftm 90 == 0, 135 == 45 == RIght
      uint BalanceIndex = (uint)position;
      float LeftGain = BalanceTable[BalanceIndex];
      float RightGain = Min_dBs;

      uint LeftIndex;
      BusGainMap.TryGetValue(LeftGain, out LeftIndex);   // Use the data index to update FPGA
      uint RightIndex;
      BusGainMap.TryGetValue(RightGain, out RightIndex);
      LeftParameter.DataIndex = LeftIndex;
      RightParameter.DataIndex = RightIndex;
      LeftParameter.UpdateFpga();
      RightParameter.UpdateFpga();

    }

    /// <summary>
    /// Mirror of LeftBalanceValueChanged: left is forced to Min_dBs, and right reads column
    /// 90-(v+45). For example, v = 45 gives column 0.
    /// </summary>
    public void RightBalanceValueChanged(float value) {
      float position = value + 45;  // normalise so 0 == 45 == Leftm 90 == 0, 135 == 45 == RIght
      uint BalanceIndex = (uint)position;
      float LeftGain = Min_dBs;
      float RightGain = BalanceTable[90 - BalanceIndex];

      uint LeftIndex;
      BusGainMap.TryGetValue(LeftGain, out LeftIndex);   // Use the data index to update FPGA
      uint RightIndex;
      BusGainMap.TryGetValue(RightGain, out RightIndex);
      LeftParameter.DataIndex = LeftIndex;
      RightParameter.DataIndex = RightIndex;
      LeftParameter.UpdateFpga();
      RightParameter.UpdateFpga();

    }

    /// <summary>
    /// The pan column is doubled to cover 0..180: v = -45 gives 0, v = 0 gives 90 and v = 45 gives
    /// 180. A fractional result is truncated, so v = 10.3 gives 110.6, then 110. Right reads the
    /// mirrored column 180 minus the column. The column is kept in PanValueCurrent for the routing
    /// and width handlers.
    /// </summary>
    public void PanValueChanged(float value, BaseObject.Pan_States PanState) {

     float position = value + 45; //normalise so 0 == 45 == Leftm 90 == 0, 135 == 45 == RIght
     position = position * 2;
     PanValueCurrent = (uint)position;

     uint LeftGain = 0;
      uint RightGain = 0;
      uint CentreGain = 0;

      // MONO and ForceMono read row 100 and set centre to Min_DSP_dBs. Stereo and ForceStereo read
      // row 100 and set centre to Zero_dBs. LCR reads the stored width row and takes centre from
      // the cell's W_Value.
      switch (PanState) {
        case BaseObject.Pan_States.MONO:
          BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftGain);
          BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightGain);
          BusGainMap.TryGetValue(Min_DSP_dBs, out CentreGain);
          break;

        case BaseObject.Pan_States.ForceMono:
          BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftGain);
          BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightGain);
          BusGainMap.TryGetValue(Min_DSP_dBs, out CentreGain);
          break;

        case BaseObject.Pan_States.Stereo:
          BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftGain);
          BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightGain);
          BusGainMap.TryGetValue(Zero_dBs, out CentreGain);
          break;

        case BaseObject.Pan_States.ForceStereo:
          BusGainMap.TryGetValue(LcrTable[100, PanValueCurrent].LR_Value, out LeftGain);
          BusGainMap.TryGetValue(LcrTable[100, 180 - PanValueCurrent].LR_Value, out RightGain);
          BusGainMap.TryGetValue(Zero_dBs, out CentreGain);
          break;

        case BaseObject.Pan_States.LCR:
          BusGainMap.TryGetValue(LcrTable[WidthValueCurrent, PanValueCurrent].LR_Value, out LeftGain);
          BusGainMap.TryGetValue(LcrTable[WidthValueCurrent, 180 - PanValueCurrent].LR_Value, out RightGain);
          BusGainMap.TryGetValue(LcrTable[WidthValueCurrent, PanValueCurrent].W_Value, out CentreGain);
          break;

        default:
                      // Just in case we missed something.
          BusGainMap.TryGetValue(Min_DSP_dBs, out LeftGain);
          BusGainMap.TryGetValue(Min_DSP_dBs, out RightGain);
          BusGainMap.TryGetValue(Min_DSP_dBs, out CentreGain);
          break;
      }
      // All three indexes are set before any send; the sends then go left, right, centre.
      LeftParameter.DataIndex = LeftGain;     
      RightParameter.DataIndex = RightGain;
      CentreParameter.DataIndex = CentreGain;

      LeftParameter.UpdateFpga();
      RightParameter.UpdateFpga();
      CentreParameter.UpdateFpga();
    }

    /// <summary>
    /// Toggles only the centre between Zero_dBs and Min_dBs, without reading the pan table. A later
    /// pan, width or LCR routing call overwrites the result.
    /// </summary>
    public void RoutedCChanged(byte value) {

      uint gain;
      if (value == 1) {
        BusGainMap.TryGetValue(Zero_dBs, out gain);
        CentreParameter.DataIndex = gain;
        CentreParameter.UpdateFpga();
      }
      else {
        BusGainMap.TryGetValue(Min_dBs, out gain);   // No Gain: no sound
        CentreParameter.DataIndex = gain;
        CentreParameter.UpdateFpga();
      }

    }

    /// <summary>
    /// Same toggle as RoutedCChanged, applied to the left driver only.
    /// </summary>
    public void RoutedLChanged(byte value) {

      uint gain;
      if (value == 1) {
        BusGainMap.TryGetValue(Zero_dBs, out gain);
        LeftParameter.DataIndex = gain;
        LeftParameter.UpdateFpga();
      }
      else {
        BusGainMap.TryGetValue(Min_dBs, out gain);    // No Gain: no sound
        LeftParameter.DataIndex = gain;
        LeftParameter.UpdateFpga();
      }

    }

    /// <summary>
    /// Value 1 recomputes all three gains from the stored width row and pan column, the same lookup
    /// WidthValueChanged uses. Any other value writes Min_dBs to all three.
    /// </summary>
    public void RoutedLCRChanged(byte value) {

      if (value == 1) {

        PanTable pan = LcrTable[WidthValueCurrent, PanValueCurrent];
        PanTable pan1 = LcrTable[WidthValueCurrent, 180 - PanValueCurrent];

        uint LeftGain;
        uint RightGain;
        uint CentreGain;
        BusGainMap.TryGetValue(pan.LR_Value, out LeftGain);
        BusGainMap.TryGetValue(pan1.LR_Value, out RightGain);
        BusGainMap.TryGetValue(pan.W_Value, out CentreGain);

        LeftParameter.DataIndex = LeftGain;
        RightParameter.DataIndex = RightGain;
        CentreParameter.DataIndex = CentreGain;

        LeftParameter.UpdateFpga();
        RightParameter.UpdateFpga();
        CentreParameter.UpdateFpga();

      }
      else {                                  // No Gain: no sound
        uint LeftGain;
        uint RightGain;
        uint CentreGain;
        BusGainMap.TryGetValue(Min_dBs, out LeftGain);
        BusGainMap.TryGetValue(Min_dBs, out RightGain);
        BusGainMap.TryGetValue(Min_dBs, out CentreGain);

        LeftParameter.DataIndex = LeftGain;
        RightParameter.DataIndex = RightGain;
        CentreParameter.DataIndex = CentreGain;

        LeftParameter.UpdateFpga();
        RightParameter.UpdateFpga();
        CentreParameter.UpdateFpga();
      }

    }

    /// <summary>
    /// Value 1 recomputes left and right from row 100 at the stored pan column. It then sets centre
    /// to Min_dBs when centreValue is 0, else to Zero_dBs. Any other value silences left and right
    /// only, so the centre keeps its last written index.
    /// </summary>
    public void RoutedLRChanged(byte value,byte centreValue) {

      if (value == 1) {
        PanTable pan = LcrTable[100, PanValueCurrent];
        PanTable pan1 = LcrTable[100, 180 - PanValueCurrent];

        uint LeftGain;
        uint RightGain;
        uint CentreGain;
        BusGainMap.TryGetValue(pan.LR_Value, out LeftGain);
        BusGainMap.TryGetValue(pan1.LR_Value, out RightGain);
        if(centreValue == 0) { BusGainMap.TryGetValue(Min_dBs, out CentreGain); }
        else {BusGainMap.TryGetValue(Zero_dBs, out CentreGain);}

        LeftParameter.DataIndex = LeftGain;
        RightParameter.DataIndex = RightGain; 
        CentreParameter.DataIndex = CentreGain;

        LeftParameter.UpdateFpga();
        RightParameter.UpdateFpga();
        CentreParameter.UpdateFpga();

      }
      else {                                  // No Gain: no sound
        uint LeftGain;
        uint RightGain;
        BusGainMap.TryGetValue(Min_dBs, out LeftGain);
        BusGainMap.TryGetValue(Min_dBs, out RightGain);

        LeftParameter.DataIndex = LeftGain;
        RightParameter.DataIndex = RightGain;

        LeftParameter.UpdateFpga();
        RightParameter.UpdateFpga();
      }
      
    }  // End RoutedLRChanged

    /// <summary>
    /// Same toggle as RoutedCChanged, applied to the right driver only.
    /// </summary>
    public void RoutedRChanged(byte value) {

      uint gain;
      if (value == 1) {
        BusGainMap.TryGetValue(Zero_dBs, out gain);
        RightParameter.DataIndex = gain;
        RightParameter.UpdateFpga();
      }
      else {
        BusGainMap.TryGetValue(Min_dBs, out gain);     // No Gain: no sound
        RightParameter.DataIndex = gain;
        RightParameter.UpdateFpga();
      }

    }


    /// <summary>
    /// Sets the module ID on the three drivers only.
    /// </summary>
    public void SetModuleID(uint id) {
      LeftParameter.ModuleID = id;
      RightParameter.ModuleID = id;
      CentreParameter.ModuleID = id;
      
    }


    
    /// <summary>
    /// Reads datatable at indexes 0, 1 and 2 for left, right and centre, so the table needs at
    /// least three entries. ModuleID is also passed to each InitGainAddr call along with that
    /// entry's gain address.
    /// </summary>
    public void SetParameterIDs(ushort ModuleID, FgpaGainData[] datatable, BaseObject.DspParameterIDs left, BaseObject.DspParameterIDs right, BaseObject.DspParameterIDs centre)
    {
      LeftParameter.ParameterID = (uint)left;              // Saved parameter ID
      RightParameter.ParameterID = (uint)right;
      CentreParameter.ParameterID = (uint)centre;

      LeftParameter.ModuleID = ModuleID;                   // Set ModuleIDs
      RightParameter.ModuleID = ModuleID;
      CentreParameter.ModuleID = ModuleID;

      LeftParameter.FpgaMixerBlockNo = datatable[0].m_MixerBlock; // 3 Mixers for each channel
      LeftParameter.FpgaMixerNumber = datatable[0].m_MixerNumber;
      LeftParameter.InitGainAddr(datatable[0].GainAddress, ModuleID);

      RightParameter.FpgaMixerBlockNo = datatable[1].m_MixerBlock; 
      RightParameter.FpgaMixerNumber = datatable[1].m_MixerNumber;
      RightParameter.InitGainAddr(datatable[1].GainAddress, ModuleID);

      CentreParameter.FpgaMixerBlockNo = datatable[2].m_MixerBlock;
      CentreParameter.FpgaMixerNumber = datatable[2].m_MixerNumber;
      CentreParameter.InitGainAddr(datatable[2].GainAddress, ModuleID);

    }

    //Used to Update The ID incase it changes after init.
    public void UpDateGainAddress(ushort NewModuleID) {
      LeftParameter.UpdateGainID = NewModuleID;
      RightParameter.UpdateGainID = NewModuleID;
      CentreParameter.UpdateGainID = NewModuleID;
    }


    /// <summary>
    /// Builds one 40-byte buffer from this object's MixerBlockNo, MixerNumber, GainAddr and
    /// DataIndex, not from the three drivers. Any byte not written stays 0.
    /// </summary>
    public override void UpdateFpga() {
      const int MessageSize = 40;              // 0 index so 39 actual.

      byte[] mSendBuffer = new byte[MessageSize];
      // The 24-bit sequence number goes into three bytes, low byte first. For example, 0x123456
      // gives 0x56, 0x34, 0x12.
      mSendBuffer[(int)mOffset.SequenceNo1] = (byte)(MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x000000ff);         // Set Sequence Number
      mSendBuffer[(int)mOffset.SequenceNo2] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x0000ff00) >> 8);
      mSendBuffer[(int)mOffset.SequenceNo3] = (byte)((MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo & 0x00ff0000) >> 16);

      
      mSendBuffer[(int)mOffset.MixerBlockNumber] = MixerBlockNo;
      mSendBuffer[(int)mOffset.MixerNumber] = MixerNumber;
      // The 16-bit fields go low byte first: GainAddr 0x0A05 gives 0x05, then 0x0A. Only the low
      // 16 bits of DataIndex are kept.
      mSendBuffer[(int)mOffset.GainAddrsLSB] = (byte)GainAddr;
      mSendBuffer[(int)mOffset.GainAddrsMSB] = (byte)(GainAddr >> 8);
      mSendBuffer[(int)mOffset.GainDataLSB] = (byte)DataIndex;
      mSendBuffer[(int)mOffset.GainDataMSB] = (byte)(DataIndex >> 8);

 
      // The checksum is the int sum of the bytes at 0x0c to 0x17, cast to byte; the bytes at 0x00
      // to 0x0b are left out. For example, a sum of 0x1F3 stores 0xF3.
      mSendBuffer[(int)mOffset.CheckSum] = (byte)(mSendBuffer[(int)mOffset.MessageType
                                                            ] + mSendBuffer[(int)mOffset.SequenceNo1
                                                                  ] + mSendBuffer[(int)mOffset.SequenceNo2
                                                                       ] + mSendBuffer[(int)mOffset.SequenceNo3
                                                                            ] + mSendBuffer[(int)mOffset.CommandHeader
                                                                                 ] + mSendBuffer[(int)mOffset.CommandByteCount
                                                                                       ] + mSendBuffer[(int)mOffset.MixerBlockNumber
                                                                                             ] + mSendBuffer[(int)mOffset.MixerNumber
                                                                                                   ] + mSendBuffer[(int)mOffset.GainAddrsLSB
                                                                                                        ] + mSendBuffer[(int)mOffset.GainAddrsMSB
                                                                                                              ] + mSendBuffer[(int)mOffset.GainDataLSB
                                                                                                                    ] + mSendBuffer[(int)mOffset.GainDataMSB]);
      mSendBuffer[(int)mOffset.GlennsDummy] = 0x00;


      // When TxStream is null, nothing is sent and the sequence number does not advance.
      if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxStream != null)  // AudionetWorkFPGATxTD
      {
        MainWindow.AudioClientThread.AudionetWorkFPGATxTD.WriteFPGA(mSendBuffer);  // AudionetWorkFPGATxTD
        // The sequence number wraps from 0xffffff back to 0, so it keeps fitting the three
        // sequence bytes.
        MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo++;  // AudionetWorkFPGATxTD
        if (MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo > 0xffffff)
        {  // AudionetWorkFPGATxTD
          MainWindow.AudioClientThread.AudionetWorkFPGATxTD.TxSequenceNo = 0;  // AudionetWorkFPGATxTD
        }
      }

    }


    /// <summary>
    /// Width is inverted before it becomes the row: control 0 selects row 100 and control 100
    /// selects row 0. For example, 30.7 gives 69.3, which is truncated to 69. Centre uses W_Value
    /// from the left-side column.
    /// </summary>
    public void WidthValueChanged(float value) {
      value = 100 - value;
      WidthValueCurrent = (uint)value;

      PanTable pan = LcrTable[WidthValueCurrent, PanValueCurrent];
      PanTable pan1 = LcrTable[WidthValueCurrent, 180 - PanValueCurrent];

      uint LeftGain;
      uint RightGain;
      uint CentreGain;
      BusGainMap.TryGetValue(pan.LR_Value, out LeftGain);
      BusGainMap.TryGetValue(pan1.LR_Value, out RightGain);
      BusGainMap.TryGetValue(pan.W_Value, out CentreGain);

      LeftParameter.DataIndex = LeftGain;
      RightParameter.DataIndex = RightGain;
      CentreParameter.DataIndex = CentreGain;

      LeftParameter.UpdateFpga();
      RightParameter.UpdateFpga();
      CentreParameter.UpdateFpga();
    }

  }  // End Class LcrPanDspDriver

  /// <summary>
  /// One LcrTable cell. LR_Value is read at the pan column for left and at the mirrored column for
  /// right. W_Value is the centre gain read at the pan column.
  /// </summary>
  public struct PanTable {
    public float LR_Value;   // Index 0
    public float W_Value;    // Index 1

    public PanTable(float lr, float w) {
      LR_Value = lr;
      W_Value = w;
    }
  };

}  // End Namespace
