// Global project parameters for Etype AudioRack project

namespace TalmeLin
{
    /// <summary>
    /// Holds a pair of string constants for each control surface: a pipe name and a thread name.
    /// The pairs cover the centre, left, right and SAM master and slave surfaces, plus the remote,
    /// test and auto surfaces.
    /// </summary>
    internal class Globals
    {
        /// <summary>
        /// Each surface has a PipeName and a ThreadName constant with the same prefix, so a new
        /// surface needs both constants added in that pattern.
        /// </summary>
        public const string CentreMasterPipeName		= "centremastersurface";

        public const string CentreMasterThreadName       = "C Master Surface Pipe Thread";
        public const string CentreSlavePipeName         = "centreslavesurface";
        public const string CentreSlaveThreadName       = "C Slave Surface Pipe Thread";
        public const string LeftMasterPipeName          = "leftmastersurface";
        public const string LeftMasterThreadName        = "L Master  Surface Pipe Thread";
        public const string LeftSlavePipeName           = "leftslavesurface";
        public const string LeftSlaveThreadName         = "L Slave Surface Pipe Thread";
        public const string RemotePipeName              = "remotesurface";
        public const string RemoteThreadName            = "Remote Surface Pipe Thread";
        public const string TestPipeName                = "testsurface";
        public const string TestThreadName              = "Test Surface Pipe Thread";
        public const string AutoPipeName                = "autosurface";
        public const string AutoThreadName              = "Auto Surface Pipe Thread";
        public const string RightMasterPipeName         = "rightmastersurface";
        public const string RightMasterThreadName       = "R Master Surface Pipe Thread";
        public const string RightSlavePipeName          = "rightslavesurface";
        public const string RightSlaveThreadName        = "R Slave Surface Pipe Thread";
        public const string SamMasterPipeName           = "Sammastersurface";
        public const string SamMasterThreadName         = "SAM Master Surface Pipe Thread";
        public const string SamSlavePipeName            = "samslavesurface";
        public const string SamSlaveThreadName          = "SAM Slave Surface Pipe Thread";

        /// <summary>
        /// Reports an error caught by an audio object; the framework's report does the work.
        /// </summary>
        public static void ReportMsgError(System.Exception e)
        {
            // The call is forwarded with no handling of its own, so the effect is whatever
            // Galritra.Globals.ReportMsgError does. Code in this namespace can call
            // Globals.ReportMsgError without naming the other namespace.
            Galritra.Globals.ReportMsgError(e);
        }
    }
}
