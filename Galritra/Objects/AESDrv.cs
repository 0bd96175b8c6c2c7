using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    /// <summary>
    /// Stand-in for the driver of the AES card (a device): no file gives the card's path or
    /// command format, so it keeps and logs what it is sent.
    /// The driver of one AES port of the AES card: it holds the port's sample rate and clock
    /// source, which are always set as a pair (the control copies the other half in before each
    /// UpdateStatus).
    /// </summary>
    public class AESDrv
    {
        readonly DeviceManager device;
        readonly int card;
        readonly int port;

        /// <param name="dm">The device manager that owns the AES control.</param>
        /// <param name="cardNo">The AES card (0 on every console).</param>
        /// <param name="portNo">The port, numbered 1 to 4.</param>
        public AESDrv(DeviceManager dm, int cardNo, int portNo)
        {
            device = dm;
            card = cardNo;
            port = portNo;
        }

        /// <summary>The port's clock source (the value of its ClockSource state variable).</summary>
        public byte ClockSourceByte { get; set; }

        /// <summary>The port's sample rate (the value of its SampleRate state variable).</summary>
        public byte SampleRateByte { get; set; }

        /// <summary>
        /// Takes the port's current pair as its status after the state variable SvID changed.
        /// No compiled file names the hardware path of the AES card, so the pair is kept here
        /// and logged.
        /// </summary>
        public void UpdateStatus(ushort SvID)
        {
            Logger.Write(string.Format("{0}: AES card {1} port {2} (sv {3}): sample rate {4}, clock source {5}",
                device.Name, card, port, SvID, SampleRateByte, ClockSourceByte), "General");
        }
    }
}
