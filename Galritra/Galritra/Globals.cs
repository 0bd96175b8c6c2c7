using System;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra
{
    /// <summary>
    /// Names shared by the console programs, and error reporting.
    /// </summary>
    public static class Globals
    {
        public const string STR_LeftMasterSurfaceName = "LeftMasterSurface";
        public const string STR_LeftSlaveSurfaceName = "LeftSlaveSurface";
        public const string STR_RightMasterSurfaceName = "RightMasterSurface";
        public const string STR_RightSlaveSurfaceName = "RightSlaveSurface";

        /// <summary>Object name of the audio rack device.</summary>
        public const string STR_AudioRackName = "AudioRack";
        /// <summary>Host name of the mixer engine PC.</summary>
        public const string STR_EcoMixerHostName = "EcoMixer";

        /// <summary>The node (PC) of the console a program runs on.</summary>
        public class ConcoleNode
        {
        }

        /// <summary>Logs an exception that stopped a message from being handled.</summary>
        public static void ReportMsgError(Exception ex)
        {
            Logger.Write("Message error: " + ex, ClassSettings.Default.ProcessName);
        }
    }
}
