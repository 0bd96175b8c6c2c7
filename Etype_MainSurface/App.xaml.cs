using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace Etype_MainSurface
{
    /// <summary>
    /// The surface program. Arguments: /surface:NAME is the surface's process name
    /// (LeftMasterSurface, RightMasterSurface, CentreMasterSurface, ...), which also names its pipe
    /// to the audio rack (the same name in lower case); /screen:N is the screen it runs on
    /// (default 0).
    /// </summary>
    public partial class App : Application
    {
        /// <summary>The screen this surface runs on.</summary>
        public static int ScreenIndex { get; set; }

        /// <summary>The surface's process name.</summary>
        public static string SurfaceName { get; set; } = "LeftMasterSurface";

        private void App_Startup(object sender, StartupEventArgs e)
        {
            Regex argument = new Regex(@"^/(?<argname>\w+):(?<argvalue>\w+)$");
            foreach (string arg in e.Args)
            {
                Match match = argument.Match(arg);
                if (!match.Success)
                {
                    continue;
                }
                switch (match.Groups["argname"].Value.ToLowerInvariant())
                {
                    case "surface":
                        SurfaceName = match.Groups["argvalue"].Value;
                        break;
                    case "screen":
                        ScreenIndex = Convert.ToInt32(match.Groups["argvalue"].Value);
                        break;
                }
            }
        }
    }
}
