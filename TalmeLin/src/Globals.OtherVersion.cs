/*
 * Defines compile-time string constants in pairs, one pair per surface: a pipe name and a label
 * for the thread that serves it. The pairs cover centre, left, right and SAM surfaces in master
 * and slave forms, plus remote, test and auto surfaces. Because these are const, their values are
 * copied into the code that uses them when that code is compiled, so a change here needs that code
 * rebuilt.
 */
namespace TalmeLin
{
    class Globals
    {

        /// <summary>
        /// Each pipe name is paired with the thread name on the next line; keep both in step when
        /// adding a surface.
        /// </summary>
        public const string CentreMasterPipeName = "centremastersurface";
        public const string CentreMasterThreadName = "C Master Surface Pipe Thread";
        public const string CentreSlavePipeName = "centreslavesurface";
        public const string CentreSlaveThreadName = "C Slave Surface Pipe Thread";
        public const string LeftMasterPipeName = "leftmastersurface";
        public const string LeftMasterThreadName = "L Master  Surface Pipe Thread";
        public const string LeftSlavePipeName = "leftslavesurface";
        public const string LeftSlaveThreadName = "L Slave Surface Pipe Thread";
        public const string RemotePipeName = "remotesurface";
        public const string RemoteThreadName = "Remote Surface Pipe Thread";
        public const string TestPipeName = "testsurface";
        public const string TestThreadName = "Test Surface Pipe Thread";
        public const string AutoPipeName = "autosurface";
        public const string AutoThreadName = "Auto Surface Pipe Thread";
        public const string RightMasterPipeName = "rightmastersurface";
        public const string RightMasterThreadName = "R Master Surface Pipe Thread";
        public const string RightSlavePipeName = "rightslavesurface";
        public const string RightSlaveThreadName = "R Slave Surface Pipe Thread";
        public const string SamMasterPipeName = "Sammastersurface";
        public const string SamMasterThreadName = "SAM Master Surface Pipe Thread";
        public const string SamSlavePipeName = "samslavesurface";
        public const string SamSlaveThreadName = "SAM Slave Surface Pipe Thread";

    }
}
