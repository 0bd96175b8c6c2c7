/*
 * Sends one fader value to the DSP through a single DspDriver, whose parameter ID is 4 until
 * SetParameterIDs replaces it. SwitchValueChanged stores the value, then sends it if
 * MuteValueCurrent is 1 and sends Min_dBs otherwise, pushing it with UpdateSmDsp.
 */
using Galritra.Objects;

namespace TalmeLin
{
    public class SwitchDspDriver
    {

        private DspDriver							SwitchParameter;


        private float								FaderValueCurrent = DspDriver.Zero_dBs;
        /// <summary>
        /// 1 lets values through, and any other number makes SwitchValueChanged send Min_dBs
        /// instead.
        /// </summary>
        private int                                 MuteValueCurrent = 1;

        public SwitchDspDriver()
        {
            SwitchParameter = new DspDriver();
            SwitchParameter.ParameterID = 4;
        }

        public void SetModuleID(uint id)
        {
            this.SwitchParameter.ModuleID = id;
        }

        public void SetParameterIDs(BaseObject.DspParameterIDs Fader)
        {
            this.SwitchParameter.ParameterID = (uint)Fader;
        }

        public void SwitchValueChanged(float value)
        {
            this.FaderValueCurrent = value;

            if(MuteValueCurrent == 1)
            {
                this.SwitchParameter.RealValue = value;
            }
            else
            {
                this.SwitchParameter.RealValue = DspDriver.Min_dBs;
            }
            
            this.SwitchParameter.UpdateSmDsp();
        }
    }
}
