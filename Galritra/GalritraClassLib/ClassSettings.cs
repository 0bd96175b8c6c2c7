using System.Diagnostics;

namespace GalritraClassLib.Properties
{
    /// <summary>
    /// Settings of the class library; ProcessName is the log category of the running program.
    /// </summary>
    public sealed class ClassSettings
    {
        public static ClassSettings Default { get; } = new ClassSettings();

        /// <summary>The running program's name.</summary>
        public string ProcessName { get; set; } = Process.GetCurrentProcess().ProcessName;
    }
}
