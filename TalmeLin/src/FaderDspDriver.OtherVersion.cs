/*
 * Turns fader and mute changes into one level on a single DspDriver parameter. A muted channel, or
 * a fader at or below FaderCutoff_dBs, gets Min_DSP_dBs; otherwise the fader value passes through.
 * Both handlers share the remembered fader value, mute value and last level, so either event
 * recomputes the level from the other's state.
 */
using Galritra.Objects;

namespace TalmeLin {

  public class FaderDspDriver {

    DspDriver FaderParameter;
    float FaderValueCurrent = DspDriver.Zero_dBs;
    /// <summary>
    /// The value 1 lets the fader level through; any other value forces Min_DSP_dBs.
    /// </summary>
    int MuteValueCurrent = 1;
    /// <summary>
    /// The handlers set this to 1 when the level is forced to Min_DSP_dBs and to 0 when the fader
    /// value passes.
    /// </summary>
    byte ChannelOpen = 0;
    float savedValue = 1000;

    public FaderDspDriver() {
      FaderParameter = new DspDriver();
      FaderParameter.ParameterID = 4u;     // All Faders  
    }

    public  void FaderValueChanged (float value, bool ChangeDection = true) {
      FaderValueCurrent = value;
      if (MuteValueCurrent == 1) {
        if (value <= DspDriver.FaderCutoff_dBs) // FADER IS OFF
        {
          FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
          ChannelOpen = 1;
        }
        else {
          FaderParameter.RealValue = value;
          ChannelOpen = 0;
        }          
      }
      else{
        FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
        ChannelOpen = 1;
      }
      // Skips UpdateSmDsp when the level is unchanged. For example, two fader moves that are both
      // at or below the cutoff both map to Min_DSP_dBs, so the second is not sent. Passing
      // ChangeDection as false forces the send.
      if (savedValue != FaderParameter.RealValue || !ChangeDection) {
        FaderParameter.UpdateSmDsp();
      }
      savedValue = FaderParameter.RealValue;
    }

    public void MuteValueChanged(int value) {
      MuteValueCurrent = value;
      if (MuteValueCurrent == 1) {
        if (FaderValueCurrent <= DspDriver.FaderCutoff_dBs) {   // FADER IS OFF
          FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
          ChannelOpen = 1;
        }
        else {
          FaderParameter.RealValue = FaderValueCurrent;
          ChannelOpen = 0;
        }
      }
      else {
        FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
        ChannelOpen = 1;
      }
      // Always sends, and records the sent level in savedValue.
      FaderParameter.UpdateSmDsp();
      savedValue = FaderParameter.RealValue;
    }

    public void SetModuleID(uint id) {
      FaderParameter.ModuleID = id;
    }

    public void SetParameterIDs(BaseObject.DspParameterIDs Fader) {
      FaderParameter.ParameterID = (uint)Fader;
    }

    public byte GetChannelStatus() {
      return ChannelOpen;
    }

  }  // End Class FaderDspDriver

}  // End Namespace
