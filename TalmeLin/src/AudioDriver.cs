using MinimalisticTelnet;

namespace TalmeLin
{
    /// <summary>
    /// The audio rack's link to its signal processor: how the console started and whether the
    /// processor takes writes, and the telnet session on the processor's console.
    /// </summary>
    public class AudioDriver
    {
        /// <summary>
        /// Switch_ON while the console warm-starts (or previews automation); the FPGA and DSP
        /// writers send nothing until it is back to Switch_OFF.
        /// </summary>
        public static byte ConsoleWarmStart;

        /// <summary>
        /// Whether the signal processor is taken as connected; preview mode clears it.
        /// </summary>
        public static bool ConnectDSP_Status;

        /// <summary>
        /// Mega-comms mode of the console, copied into AudioDevice.MegaCommsConsoleMode.
        /// </summary>
        public static byte ConsoleMode;

        /// <summary>
        /// Telnet session on the processor's console, used to restart its server after a load error.
        /// </summary>
        public TelnetConnection telnet { get; set; }
    }

    /// <summary>
    /// State of the audio rack, sent to the surface as the byte of AudioRackDeviceStatusSwitch.
    /// </summary>
    public enum AudioDeviceStatus : byte
    {
    }
}
