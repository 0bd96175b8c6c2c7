using System.IO;

namespace Galritra.Objects
{
    /// <summary>
    /// Stand-in for the surface's USB (HID) transport (a device): it writes each report to a device
    /// file; on the surface's Windows host a HID panel needs the HID API instead of a FileStream.
    /// A USB (HID) panel of the surface, reached through its device file (a setting of the
    /// program that opens the panel).
    /// </summary>
    public class SurfaceUsbClient
    {
        public SurfaceUsbClient(string devicePath)
        {
            SurfaceUsbTD = new SurfaceUsbTransmit(devicePath);
        }

        /// <summary>
        /// The panel's transmit side.
        /// </summary>
        public SurfaceUsbTransmit SurfaceUsbTD { get; private set; }
    }

    /// <summary>
    /// Writes reports to one USB device file.
    /// </summary>
    public class SurfaceUsbTransmit
    {
        private readonly string DevicePath;
        private readonly object WriteLock = new object();

        public SurfaceUsbTransmit(string devicePath)
        {
            DevicePath = devicePath;
        }

        /// <summary>
        /// Writes one report to the device.
        /// </summary>
        public void WriteUsbData(byte[] data)
        {
            lock (WriteLock)
            {
                using (FileStream stream = new FileStream(DevicePath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // A device file cannot seek; a plain file (a recording of the reports) grows.
                    if (stream.CanSeek)
                    {
                        stream.Seek(0, SeekOrigin.End);
                    }
                    stream.Write(data, 0, data.Length);
                }
            }
        }
    }
}
