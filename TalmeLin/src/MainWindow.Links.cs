using Galritra.Objects;

namespace TalmeLin
{
    public partial class MainWindow
    {
        /// <summary>
        /// The links to the audio server that the drivers write to and the receivers feed.
        /// </summary>
        public static AudioClient AudioClientThread;

        /// <summary>
        /// USB links to the local I/O rack and to the Waves card; null until the device is open.
        /// </summary>
        public static SurfaceUsbClient UsbAudioRackClientThread = null;
        public static SurfaceUsbClient UsbWavesClientThread = null;
    }
}
