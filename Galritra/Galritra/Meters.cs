namespace Galritra
{
    /// <summary>
    /// Stand-in for the console's meter scale: no file gives the offset between the meters and the
    /// compressor's threshold, so it is none.
    /// The meter scale of the console.
    /// </summary>
    public static class Meters
    {
        /// <summary>
        /// dB between the compressor threshold shown against the meters and the threshold the DSP
        /// takes; the meters read in the DSP's dBFS scale, so the two are the same.
        /// </summary>
        public static float getCompThresholdOffset()
        {
            return 0f;
        }
    }
}
