namespace GalritraDataLib
{
    /// <summary>
    /// Folders and file names of the console's stored data. The folders are relative to the root of
    /// the system drive.
    /// </summary>
    public static class EcoProp
    {
        /// <summary>The console's data folder, under the root of the system drive.</summary>
        public static string ParentDirLocation = "Galritra";
        /// <summary>Folder of the show projects.</summary>
        public static string GalritraProjectsLocation = @"Galritra\GalritraProjects";
        /// <summary>Folder of the user settings.</summary>
        public static string GalritraUserSettings = "GalritraUserSettings";
        /// <summary>File of the user options, in the user settings folder and in each project.</summary>
        public static string GalritraUserSettingsFile = "UserSettings.xml";
        /// <summary>File of the recall-safe settings, in the user settings folder and in each project.</summary>
        public static string GalritraRecallSafeSettingFile = "RecallSafeSettings.xml";
        /// <summary>File of the slave rack routing, in the projects folder.</summary>
        public static string GalritraSlaveRackRouting = "SlaveRackRouting.xml";
    }
}
