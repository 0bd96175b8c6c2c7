using System.Windows;
using System.Windows.Controls;

namespace Etype_MainSurface
{
    /// <summary>
    /// The start-up splash: a progress bar that start-up steps advance.
    /// </summary>
    public class Splash : Window
    {
        /// <summary>Advances the splash progress bar by one step.</summary>
        public delegate void UpdateProgressStatus();

        private readonly ProgressBar Bar = new ProgressBar { Minimum = 0, Maximum = 200, Height = 20 };

        public Splash()
        {
            Title = "Virtual Audio initialising";
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            Content = Bar;
        }

        /// <summary>One step of progress; the bar wraps when full.</summary>
        public void UpdateBarStatus()
        {
            Bar.Value = Bar.Value >= Bar.Maximum ? 0 : Bar.Value + 1;
        }
    }
}
