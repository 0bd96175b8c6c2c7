namespace GalritraDataLib
{
    /// <summary>
    /// Folders and file names of the console's stored data.
    /// </summary>
    public static class EcoProp
    {
        /// <summary>The console's data folder, under the root of the system drive.</summary>
        public static string ParentDirLocation = "Galritra";
    }
}
