/*
 * Reports an output channel's mute state as a 4-byte USB packet, sent only when the surface USB
 * thread exists.
 */
using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class LocalRackDspDriver : BaseRackDspDriver
    {
        public LocalRackDspDriver(int RNumber): base(RNumber)
        {
            
        }

        public override void OutputMuteStatus(int Ch, int value)
        {

            // A new buffer is built per call. Channel and value are narrowed to one byte each, and
            // byte 1 is always 0.
            byte[] tempbuf = new byte[4];
            tempbuf[0] = 0x59;
            tempbuf[1] = 0;
            tempbuf[2] = (byte)Ch;
            tempbuf[3] = (byte)value;

            if(MainWindow.UsbAudioRackClientThread.SurfaceUsbTD !=null)
            {
                MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(tempbuf);
            }

        }



    };
}
