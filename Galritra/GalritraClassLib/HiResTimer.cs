namespace GalritraClassLib.Objects
{
    /// <summary>
    /// Stand-in for the framework's high-resolution timer: the surface creates one and calls none
    /// of its members, so it holds none.
    /// </summary>
    public class HiResTimer
    {
    }
}
