namespace TalmeLin
{
    /// <summary>
    /// The audio rack's links to the audio server: the FPGA transmit link and the receivers of the
    /// rack data, the rack overloads and the meters.
    /// </summary>
    public class AudioClient
    {
        public FpgaNetworkCommsTX AudionetWorkFPGATxTD;
        public RackDataNetworkCommsRX RackNetworkRxTD;
        public OverLoadNetworkCommsRX RackOverLoadNetworkRxTD;
        public MeterNetworkCommsRX MeterNetworkRxTD;

        /// <summary>
        /// Brings the racks up again, as after a project load: the overload receiver forgets that
        /// it found them, so its next report runs each present rack's start sequence again (rack
        /// go, then a request for the rack data).
        /// </summary>
        public void GoRacks()
        {
            RackOverLoadNetworkRxTD.Rack1Found = false;
            RackOverLoadNetworkRxTD.Rack2Found = false;
        }
    }
}
