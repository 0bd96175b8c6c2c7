using Galritra.Objects;
using System.Windows;

namespace TalmeLin
{
    /*==========================================================================*/
    /* Class : RackDspDriver                                                    */
    /* This Class defines the RackDspDriver structure that holds the audio      */
    /* drivers for a rack.	                                                    */
    /*==========================================================================*/
    /// <summary>
    /// Etype Rack DSP Driver
    /// </summary>
    public class RackDspDriver : BaseRackDspDriver
    {
        public RackDspDriver(int RNumber) : base(RNumber)
        {
        }

        public override void OutputMuteStatus(int Ch, int value)
        {
            // Channels share eight drivers by Ch % 8, e.g. channels 3 and 11 both use slot 3. The
            // slot's fields are overwritten on each call and the full Ch is sent as SocketAddr.
            var PIndex = (ushort)(Ch % 8);

            OutputParameter[PIndex].SocketAddr = (ushort)(Ch);
            OutputParameter[PIndex].RackNumber = (byte)RackNumber;
            OutputParameter[PIndex].MegaCommsChannel = 4;
            OutputParameter[PIndex].SwitchData = (ushort)value;
            OutputParameter[PIndex].UpdateFpga();
        }

        /// <summary>
        /// Input Module Ident
        /// </summary>
        /// <param name="Ch">RackChannel(SocketNumber)</param>
        /// <param name="value">
        /// 0=No Led Driving, 32 Drive Led
        /// </param>
        public override void InputIdentStatus(int Ch, int value)
        {
            var PIndex = (ushort)(Ch % 8);

            // The channel goes out both as socket and as DSP parameter. Value 0 leaves the lamp
            // off and 32 drives it.
            inputParameter[PIndex].SocketAddr = (ushort)(Ch);
            inputParameter[PIndex].DspParameter = (ushort)(Ch);
            inputParameter[PIndex].RackNumber = (byte)RackNumber;
            inputParameter[PIndex].MegaCommsChannel = 4;
            inputParameter[PIndex].SwitchData = (ushort)(value);
            inputParameter[PIndex].UpdateFpga();
        }
    }
}
