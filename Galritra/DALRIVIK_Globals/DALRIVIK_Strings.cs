namespace DALRIVIK_Globals
{
    /// <summary>
    /// Registry key names of the DALRIVIK consoles (under HKEY_CURRENT_USER).
    /// </summary>
    public static class DALRIVIK_Strings
    {
        public const string STR_DALRIVIK_InfoKey = @"Software\Galritra\DALRIVIK\Info";
    }
}
