/*
 * Sends a single switch level to the DSP through one DspDriver, which starts with parameter ID 4
 * until SetParameterIDs replaces it.
 */
using Galritra.Objects;

namespace TalmeLin
{
    public class SwitchDspDriver
    {
        private DspDriver SwitchParameter;
        private float FaderValueCurrent = DspDriver.Zero_dBs;

        private int MuteValueCurrent = 1;
        public SwitchDspDriver()
        {
            SwitchParameter = new DspDriver();
            SwitchParameter.ParameterID = 4;
        }

        public void SetModuleID(uint id)
        {
            SwitchParameter.ModuleID = id;
        }

        public void SetParameterIDs(BaseObject.DspParameterIDs Fader)
        {
            SwitchParameter.ParameterID = (uint)Fader;
        }

        public void SwitchValueChanged(float value)
        {
            FaderValueCurrent = value;

            // The level passes through only while MuteValueCurrent is 1, its starting value.
            // Otherwise Min_dBs is sent, though the given value is still stored.
            if (MuteValueCurrent == 1)
            {
                SwitchParameter.RealValue = value;
            }
            else
            {
                SwitchParameter.RealValue = DspDriver.Min_dBs;
            }

            SwitchParameter.UpdateSmDsp();
        }
    }
}
