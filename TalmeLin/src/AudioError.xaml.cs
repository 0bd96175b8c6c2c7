/*
 * Code-behind for a WPF window that closes through its button, reporting a true dialog result.
 */
using System.Windows;
using System.Windows.Controls;


namespace TalmeLin
{
    /// <summary>
    /// Interaction logic for AudioError.xaml
    /// </summary>
    public partial class AudioError : Window
    {

        public AudioError()
        {
            InitializeComponent();
        }

        private void Exit_Button(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true to the
            // caller.
            this.DialogResult = true;
        }
    }
}
