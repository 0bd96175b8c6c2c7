/*
 * Drives a 31-band graphic EQ through 33 DspDriver parameters: one per band at consecutive IDs
 * from 106, plus an on/off parameter at 104 and a master gain parameter at 105. Each setter stores
 * a value on the affected parameter and calls its UpdateSmDsp at once. SetModuleID gives all 33
 * parameters one module ID.
 */
using Galritra.Objects;

namespace TalmeLin {

  public class GeqDspDriver  {

    DspDriver On_Parameter;
    DspDriver Gain_Parameter;
    /// <summary>
    /// Holds exactly 31 instances, matching the i &lt; 31 loops. A BandNumber or Index above 30
    /// throws IndexOutOfRangeException.
    /// </summary>
    DspDriver[] GraphicsEqDriverArray = { new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(),new DspDriver(),
                                          new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(),
                                          new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(),
                                          new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(),
                                          new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(),
                                          new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(), new DspDriver(),
                                          new DspDriver()};

    public GeqDspDriver() {

      On_Parameter = new DspDriver();
      Gain_Parameter = new DspDriver();

      for (ushort i = 0; i < 31; i++) {
        // Band 0 gets ID 106 and band 30 gets ID 136.
        GraphicsEqDriverArray[i].ParameterID = 106u + i;   // GEQ BAND
      }
      On_Parameter.ParameterID = 104u;                      // GEQ ON
      Gain_Parameter.ParameterID = 105u;                    // GEQ MASTER GAIN
    }


    public void GeqBandGainChanged(ushort BandNumber, float value) {
      GraphicsEqDriverArray[BandNumber].RealValue = value;
      GraphicsEqDriverArray[BandNumber].UpdateSmDsp();
    }

    /// <summary>
    /// The mapping is inverted: value 1 writes 0 to the on parameter, and any other value writes 1.
    /// </summary>
    public void EqBypass(int value) {
      if (value == 1) {
        On_Parameter.RealValue = 0f;
        On_Parameter.UpdateSmDsp();
      }
      else {
        On_Parameter.RealValue = 1f;
        On_Parameter.UpdateSmDsp();
      }
    }

    /// <summary>
    /// Sets every band to 0 whatever value is passed, and sends each band in turn: 31 sends.
    /// </summary>
    public void GeqFlat(float value ) {
      for (ushort i = 0; i < 31; i++) {
        GraphicsEqDriverArray[i].RealValue = 0f;
        GraphicsEqDriverArray[i].UpdateSmDsp();
      }
    }

    /// <summary>
    /// Only Index is used; the band goes to 0 whatever value is passed.
    /// </summary>
    public void GeqBandFlat(float value, int Index) {
      GraphicsEqDriverArray[Index].RealValue = 0f;
      GraphicsEqDriverArray[Index].UpdateSmDsp();
    }

    public void SetModuleID(uint id) {
      On_Parameter.ModuleID = id;
      Gain_Parameter.ModuleID = id;
      for (ushort i = 0; i < 31; i++) {
        GraphicsEqDriverArray[i].ModuleID = id;
      }
    }

  }  // End Class GeqDspDriver

}  // End Name Space
