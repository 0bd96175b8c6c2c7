using System;
using System.Configuration;
using System.Threading;
using System.Windows;
using Galritra.Messages;
using Galritra.Objects;
using MinimalisticTelnet;

namespace TalmeLin
{
    /// <summary>
    /// The audio rack's window, opened by App's StartupUri. When it opens it starts the rack: the
    /// FPGA link and the rack receivers, the USB clients, the DSP's and the EFX library's callbacks,
    /// the DSP console's telnet session, the audio device and its objects, and the pipes that the
    /// surface programs connect to.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The running audio device.
        /// </summary>
        public AudioDevice AudioDM;

        /// <summary>
        /// The DSP's and the EFX library's error and loader callbacks, kept while the libraries hold them.
        /// </summary>
        private DSP_ErrorCallBack DspErrorCallBack;
        private DSP_LoadErrorCallBack DspLoadErrorCallBack;
        private EFX_ErrorCallBack EfxErrorCallBack;
        private EFX_LoadErrorCallBack EfxLoadErrorCallBack;

        public MainWindow()
        {
            InitializeComponent();
            Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            AudioClientThread = new AudioClient();
            AudioClientThread.AudionetWorkFPGATxTD = new FpgaNetworkCommsTX();
            AudioClientThread.AudionetWorkFPGATxTD.ServerAddress = Setting("FpgaAddress");
            AudioClientThread.AudionetWorkFPGATxTD.ServerPort = int.Parse(Setting("FpgaPort"));
            StartThread(AudioClientThread.AudionetWorkFPGATxTD.GoFpgaTransmitThread, "FPGA Tx Thread");
            AudioClientThread.MeterNetworkRxTD = new MeterNetworkCommsRX(short.Parse(Setting("MeterPort")));
            AudioClientThread.RackOverLoadNetworkRxTD = new OverLoadNetworkCommsRX(short.Parse(Setting("OverloadPort")));
            AudioClientThread.RackNetworkRxTD = new RackDataNetworkCommsRX(short.Parse(Setting("RackDataPort")));
            DspTelnetCommsRX dspTelnetRxTD = new DspTelnetCommsRX();
            dspTelnetRxTD.telnet = new TelnetConnection(Setting("DspConsoleAddress"), int.Parse(Setting("DspConsolePort")));
            UsbAudioRackClientThread = new SurfaceUsbClient(Setting("UsbAudioRackDevice"));
            UsbWavesClientThread = new SurfaceUsbClient(Setting("UsbWavesDevice"));

            // A loader error restarts the DSP's server over a telnet session of its own.
            AudioDriver dspDriver = new AudioDriver();
            dspDriver.telnet = new TelnetConnection(Setting("DspConsoleAddress"), int.Parse(Setting("DspConsolePort")));
            DspErrorCallBack = new DSP_ErrorCallBack(dspDriver);
            DspLoadErrorCallBack = new DSP_LoadErrorCallBack(dspDriver);

            // The EFX library is up once its callbacks are in place; the reverb presets go to it from then on.
            AudioDriver efxDriver = new AudioDriver();
            EfxErrorCallBack = new EFX_ErrorCallBack(efxDriver);
            EfxLoadErrorCallBack = new EFX_LoadErrorCallBack(efxDriver);
            DspDriver.EFX_InitStatus = true;

            AudioDM = new AudioDevice();
            AudioDM.mainWindow = this;
            AudioClientThread.AudionetWorkFPGATxTD.setAudioDM(AudioDM);
            AudioClientThread.MeterNetworkRxTD.setAudioDM(AudioDM);
            AudioClientThread.RackOverLoadNetworkRxTD.setAudioDM(AudioDM);
            AudioClientThread.RackNetworkRxTD.setAudioDM(AudioDM);
            dspTelnetRxTD.setAudioDM(AudioDM);
            AudioDM.CreateAudioObjects();
            AudioDM.InitAudioObjects();
            AudioDM.InitFtpServer();
            StartThread(AudioDM.ScanforNetworkDevices, "Network Scan Thread");

            StartThread(AudioClientThread.MeterNetworkRxTD.GoMeterRecieveThread, "Meter Rx Thread");
            StartThread(AudioClientThread.RackOverLoadNetworkRxTD.GoOverLoadRecieveThread, "Overload Rx Thread");
            StartThread(AudioClientThread.RackNetworkRxTD.GoRackReadBackRecieveThread, "Rack Data Rx Thread");
            StartThread(dspTelnetRxTD.GoMeterRecieveThread, "DSP Telnet Rx Thread");

            // Each surface program connects to its own pipe; every message read from a pipe is
            // handed to the device.
            AudioPipes pipes = new AudioPipes(AudioDM);
            AudioDM.TxTreads = pipes;
            pipes.Connected = AudioDM.UpdatePipeSvs;
            pipes.Listen(Message.eServerIDs.CENTRE_MASTER_SURFACE, Globals.CentreMasterPipeName, Globals.CentreMasterThreadName);
            pipes.Listen(Message.eServerIDs.CENTRE_SLAVE_SURFACE, Globals.CentreSlavePipeName, Globals.CentreSlaveThreadName);
            pipes.Listen(Message.eServerIDs.LEFT_MASTER_SURFACE, Globals.LeftMasterPipeName, Globals.LeftMasterThreadName);
            pipes.Listen(Message.eServerIDs.LEFT_SLAVE_SURFACE, Globals.LeftSlavePipeName, Globals.LeftSlaveThreadName);
            pipes.Listen(Message.eServerIDs.RIGHT_MASTER_SURFACE, Globals.RightMasterPipeName, Globals.RightMasterThreadName);
            pipes.Listen(Message.eServerIDs.RIGHT_SLAVE_SURFACE, Globals.RightSlavePipeName, Globals.RightSlaveThreadName);
            pipes.Listen(Message.eServerIDs.REMOTE_SURFACE, Globals.RemotePipeName, Globals.RemoteThreadName);
            pipes.Listen(Message.eServerIDs.TEST_SURFACE, Globals.TestPipeName, Globals.TestThreadName);
            pipes.Listen(Message.eServerIDs.AUTO_SURFACE, Globals.AutoPipeName, Globals.AutoThreadName);
            pipes.Listen(Message.eServerIDs.SAM_MASTER_SURFACE, Globals.SamMasterPipeName, Globals.SamMasterThreadName);
            pipes.Listen(Message.eServerIDs.SAM_SLAVE_SURFACE, Globals.SamSlavePipeName, Globals.SamSlaveThreadName);
        }

        /// <summary>
        /// A value of the program's settings (App.config, appSettings).
        /// </summary>
        private static string Setting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Runs a link's loop on its own background thread.
        /// </summary>
        private static void StartThread(ThreadStart loop, string name)
        {
            Thread thread = new Thread(loop);
            thread.Name = name;
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
