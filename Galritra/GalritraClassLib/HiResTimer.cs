namespace GalritraClassLib.Objects
{
    /// <summary>
    /// A high-resolution timer.
    /// </summary>
    public class HiResTimer
    {
    }
}
