/*
 * Sends output mute and input ident states for one rack. Each call fills one of eight reusable
 * parameter slots, chosen by channel modulo 8, with the full channel number, the rack number and
 * fixed comms channel 4, then writes it to the FPGA.
 */
namespace TalmeLin
{
    public class RackDspDriver : TalmeLin.BaseRackDspDriver
    {
        public RackDspDriver(int RNumber) : base(RNumber) { }
        public override void OutputMuteStatus(int Ch, int value)
        {
            // Example: channel 13 uses slot 5 with SocketAddr 13. Channels 5 and 13 share that
            // slot object, and each call overwrites all its fields.
            ushort baseCh = (ushort)(Ch % 8);

            OutputParameter[baseCh].SocketAddr = (ushort)Ch;
            OutputParameter[baseCh].RackNumber = (byte)RackNumber;
            OutputParameter[baseCh].MegaCommsChannel = 4;
            OutputParameter[baseCh].SwitchData = (ushort)value;
            OutputParameter[baseCh].UpdateFpga();
        }
        public override void InputIdentStatus(int Ch, int value)
        {
            ushort baseCh = (ushort)(Ch % 8);

            inputParameter[baseCh].SocketAddr = (ushort)Ch;
            inputParameter[baseCh].DspParameter = (ushort)Ch;
            inputParameter[baseCh].RackNumber = (byte)RackNumber;
            inputParameter[baseCh].MegaCommsChannel = 4;
            inputParameter[baseCh].SwitchData = (ushort)value;
            inputParameter[baseCh].UpdateFpga();
        }
    }
}
