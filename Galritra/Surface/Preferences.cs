namespace Galritra.Objects
{
    /// <summary>
    /// Display preferences of the surface.
    /// </summary>
    public static class Preferences
    {
        /// <summary>
        /// Whether the screen faders (and their level meters) are drawn.
        /// </summary>
        public static bool ShowFaders = true;
    }
}
