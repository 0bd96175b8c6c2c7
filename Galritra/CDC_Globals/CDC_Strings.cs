namespace CDC_Globals
{
    /// <summary>
    /// Registry key and value names of the CDC consoles (under HKEY_CURRENT_USER).
    /// </summary>
    public static class CDC_Strings
    {
        /// <summary>The console's settings key: console model, start mode.</summary>
        public const string STR_CDC_InfoKey = @"Software\Galritra\CDC\Info";
        /// <summary>Value holding how the console last started (cold or warm).</summary>
        public const string STR_CDC_ConsoleStartMode = "ConsoleStartMode";
        public const string STR_CDC_ColdStartFlag = "ColdStart";
        public const string STR_CDC_WarmStartFlag = "WarmStart";
    }
}
