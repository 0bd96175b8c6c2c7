using System;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Galritra;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Etype_MainSurface
{
    /// <summary>
    /// Where this surface process is: its name and the geometry of its screen.
    /// </summary>
    public class SurfaceProcessParameters
    {
        public string IpProcessName { get; set; }
        public double MultiChannelWindowTop { get; set; }
        public double MultiChannelWindowLeft { get; set; }
        public double ScreenHight { get; set; }
        public double ScreenWidth { get; set; }
        public Globals.ConcoleNode ConsoleNodeType { get; set; }
    }

    /// <summary>
    /// The surface program's window: it builds the surface device (LargeScreenSurface), shows the
    /// splash while the surface connects to the audio rack over the pipe named for the surface and
    /// asks for the rack's objects, and shows the multichannel window once the rack has answered.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>The surface device of this process.</summary>
        public static MainSurfaceDm LargeScreenSurface;

        /// <summary>The splash shown while the surface starts.</summary>
        public static Splash SplashScreen;

        /// <summary>How long the surface waits for the audio rack's pipe.</summary>
        private const int INT_PipeConnectTimeoutMs = 30000;

        public MainWindow()
        {
            InitializeComponent();
            ProcessParameters = new SurfaceProcessParameters
            {
                IpProcessName = App.SurfaceName,
                MultiChannelWindowTop = 0,
                MultiChannelWindowLeft = SystemParameters.PrimaryScreenWidth * App.ScreenIndex,
                ScreenHight = SystemParameters.PrimaryScreenHeight,
                ScreenWidth = SystemParameters.PrimaryScreenWidth
            };
        }

        public SurfaceProcessParameters ProcessParameters { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Left = ProcessParameters.MultiChannelWindowLeft;
            Top = ProcessParameters.MultiChannelWindowTop;
            Width = ProcessParameters.ScreenWidth;
            Height = ProcessParameters.ScreenHight;
            SplashScreen = new Splash();
            SplashScreen.Show();

            MainSurfaceDm.UsbCDC6424LayerClientThread = OpenUsbPanel("UsbCDC6424Layer");
            MainSurfaceDm.UsbCDC6424LeftFaderClientThread = OpenUsbPanel("UsbCDC6424LeftFader");
            MainSurfaceDm.UsbCDC6424RightFaderClientThread = OpenUsbPanel("UsbCDC6424RightFader");
            MainSurfaceDm.UsbCDC6424ControlClientThread = OpenUsbPanel("UsbCDC6424Control");
            MainSurfaceDm.UsbMasterFaderClientThread = OpenUsbPanel("UsbMasterFader");
            MainSurfaceDm.UsbUserLayerLeftClientThread = OpenUsbPanel("UsbUserLayerLeft");
            MainSurfaceDm.UsbUserLayerRightClientThread = OpenUsbPanel("UsbUserLayerRight");
            MainSurfaceDm.Usb_PDB_SlaveClientThread = OpenUsbPanel("Usb_PDB_Slave");

            string pipeName = SurfacePipes.PipeNameOf(ProcessParameters.IpProcessName);
            LargeScreenSurface = new MainSurfaceDm(this, SurfacePipes.Servers[pipeName]);
            LargeScreenSurface.InitDm();
            LargeScreenSurface.MyMultiChannelWindow.Top = ProcessParameters.MultiChannelWindowTop;
            LargeScreenSurface.MyMultiChannelWindow.Left = ProcessParameters.MultiChannelWindowLeft;
            LargeScreenSurface.MyMultiChannelWindow.Width = ProcessParameters.ScreenWidth;
            LargeScreenSurface.MyMultiChannelWindow.Height = ProcessParameters.ScreenHight;
            LargeScreenSurface.WindowCreateTimer.Start();

            MainSurfaceDm surface = LargeScreenSurface;
            Task.Run(() =>
            {
                try
                {
                    surface.TxTreads.Connect(SurfacePipes.AudioServer, pipeName, INT_PipeConnectTimeoutMs);
                    // The rack answers a sync request once its objects exist; ask each second
                    // until it has answered.
                    for (int waited = 0; !surface.AudioRunningFlag && waited < INT_PipeConnectTimeoutMs; waited += 1000)
                    {
                        surface.RequestAudioSync(SurfacePipes.AudioServer);
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write(string.Format("Surface {0}: no audio rack on its pipe: {1}", ProcessParameters.IpProcessName, ex.Message), "General");
                    Dispatcher.BeginInvoke((Action)(() => Application.Current.Shutdown(1)));
                }
            });
        }

        /// <summary>
        /// The USB panel whose device file the setting names; null when the setting is empty.
        /// </summary>
        private static SurfaceUsbClient OpenUsbPanel(string setting)
        {
            string path = ConfigurationManager.AppSettings[setting];
            return string.IsNullOrEmpty(path) ? null : new SurfaceUsbClient(path);
        }

        /// <summary>
        /// The audio rack has sent all its objects: the splash goes and the surface is shown.
        /// </summary>
        public void AudioRackSynced()
        {
            SplashScreen.Close();
            LargeScreenSurface.MyMultiChannelWindow.Show();
        }
    }
}
