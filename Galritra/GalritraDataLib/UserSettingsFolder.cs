using System.Collections.Generic;

namespace GalritraDataLib
{
    /// <summary>
    /// The files kept in the user settings folder, which a project load copies over.
    /// </summary>
    public static class UserSettingsFolder
    {
        public static List<string> ListOfFileNames
        {
            get { return new List<string> { EcoProp.GalritraUserSettingsFile, EcoProp.GalritraRecallSafeSettingFile }; }
        }
    }

    /// <summary>
    /// Default names of the user option (mute group) buttons: DefaultStartup for most consoles,
    /// DefaultStartupCDC5 for the RSCL console.
    /// </summary>
    public static class UserOptionDataObj
    {
        public static readonly string[] DefaultStartup =
        {
            "Mute 1", "Mute 2", "Mute 3", "Mute 4", "Mute 5", "Mute 6", "Mute 7", "Mute 8",
            "Mute 9", "Mute 10", "Mute 11", "Mute 12", "Mute 13", "Mute 14", "Mute 15", "Mute 16"
        };

        public static readonly string[] DefaultStartupCDC5 =
        {
            "Band", "Vocals", "Drums", "FX", "Playback", "Talkback", "Audience", "Spare",
            "Mute 9", "Mute 10", "Mute 11", "Mute 12", "Mute 13", "Mute 14", "Mute 15", "Mute 16"
        };
    }
}
