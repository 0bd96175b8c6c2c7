namespace Galritra.Objects
{
    /// <summary>
    /// Drives a surface switch.
    /// </summary>
    public class SwitchDrv
    {
        /// <summary>LED colours of a surface switch (stored as a byte).</summary>
        public enum SwitchColours : byte
        {
            Black = 0,
            BlueRGB = 1,
            YellowRGB = 2,
            GreenRGB = 3,
            RedRGB = 4,
        }
    }
}
