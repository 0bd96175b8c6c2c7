/*
 * Drives a 31-band graphic equaliser. Each band has its own DspDriver with parameter IDs 106 to
 * 136, plus an on/off parameter at 104 and a gain parameter at 105. Band changes and flat resets
 * write a band's RealValue and send it at once, with no change detection. SetModuleID gives all 33
 * drivers the same module ID.
 */
using System;
using SharedResources;
using TalmeLin;

namespace TalmeLin
{
    public class GeqDspDriver
    {

        DspDriver On_Parameter;
        DspDriver Gain_Parameter;
        /// <summary>
        /// The array is indexed by band number 0 to 30; any larger index throws
        /// IndexOutOfRangeException.
        /// </summary>
        DspDriver[] GraphicsEqDriverArray = { new DspDriver(), new DspDriver(),new DspDriver(), new DspDriver(),
                                                  new DspDriver(), new DspDriver(),new DspDriver(), new DspDriver(),
                                                  new DspDriver(), new DspDriver(),new DspDriver(), new DspDriver(),
                                                  new DspDriver(), new DspDriver(),new DspDriver(), new DspDriver(),
                                                  new DspDriver(), new DspDriver(),new DspDriver(), new DspDriver(),
                                                  new DspDriver(), new DspDriver(),new DspDriver(), new DspDriver(),
                                                  new DspDriver(), new DspDriver(),new DspDriver(), new DspDriver(),
                                                    new DspDriver(), new DspDriver(),new DspDriver() 
                                                     };

        public GeqDspDriver()
        {
            On_Parameter = new DspDriver();
            Gain_Parameter = new DspDriver();
            for (UInt16 i = 0; i < 31; i++)
            {
                GraphicsEqDriverArray[i].ParameterID = (uint)106 + i;
            }
            On_Parameter.ParameterID = (uint)104;
            Gain_Parameter.ParameterID = (uint)105;

        }
        /// <summary>
        /// BandNumber selects the driver directly, so band 0 uses parameter ID 106 and band 30 uses
        /// 136.
        /// </summary>
        public void GeqBandGainChanged(UInt16 BandNumber, float value)
        {
            GraphicsEqDriverArray[BandNumber].RealValue = value;
            GraphicsEqDriverArray[BandNumber].UpdateSmDsp();

        }

        /// <summary>
        /// The flag is inverted: value 1 sends 0 to the on parameter, and any other value sends 1.
        /// </summary>
        public void EqBypass(int value)
        {
            if (value == 1)
            {
                On_Parameter.RealValue = 0;
                On_Parameter.UpdateSmDsp();
            }
            else
            {
                On_Parameter.RealValue = 1;
                On_Parameter.UpdateSmDsp();
            }
        }

        /// <summary>
        /// Sends 0 to each of the 31 bands, one update per band, in band order.
        /// </summary>
        public void GeqFlat(float value)
        {
            for (UInt16 i = 0; i < 31; i++)
            {
                GraphicsEqDriverArray[i].RealValue = 0;
                GraphicsEqDriverArray[i].UpdateSmDsp();
            }
        }

        /// <summary>
        /// Index must be 0 to 30; only that band is reset to 0 and sent.
        /// </summary>
        public void GeqBandFlat(float value,int Index)
        {
            GraphicsEqDriverArray[Index].RealValue = 0;
            GraphicsEqDriverArray[Index].UpdateSmDsp();
        }

        /// <summary>
        /// The module ID is stamped on all 33 drivers, and the per-band parameter IDs stay as the
        /// constructor set them.
        /// </summary>
        public void SetModuleID(uint id)
        {
            On_Parameter.ModuleID = id;
            Gain_Parameter.ModuleID = id;
            for (UInt16 i = 0; i < 31; i++)
            {
                GraphicsEqDriverArray[i].ModuleID = id;
            }
        }
    }
}
