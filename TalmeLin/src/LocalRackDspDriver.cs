/*
 * Sends an output mute state for one channel as a four-byte frame over the surface USB link. The
 * channel and value are cut to their low byte, and the frame is dropped while SurfaceUsbTD is
 * null.
 */
using System;
using SharedResources;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;
using TalmeLin;

namespace TalmeLin
{
    public class LocalRackDspDriver : BaseRackDspDriver
    {
        public LocalRackDspDriver(int RNumber) : base(RNumber)   
        {               
        }

        public override void OutputMuteStatus(int Ch, int value)
        {
            byte[] b = new byte[4]
            {
                89,         //'Y'
                0,          //Always 0
                (Byte)Ch,
                (Byte)value
            };
   
            if (MainWindow.UsbAudioRackClientThread.SurfaceUsbTD != null)
            {
                MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(b);
            }
        }
    }
}
