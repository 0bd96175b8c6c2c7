using System.Windows;

namespace TalmeLin
{
    /// <summary>
    /// The audio rack's window, opened by App's StartupUri.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
