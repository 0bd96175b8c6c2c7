using Galritra;
using Galritra.Objects;
using TalmeLin.Devices;
using TalmeLin.MultiLang;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace TalmeLin
{
    internal class PrefixedWriter : TextWriter
    {
        private TextWriter originalOut;

        public PrefixedWriter()
        {
            originalOut = Console.Out;
        }

        public override System.Text.Encoding Encoding
        {
            get { return new System.Text.ASCIIEncoding(); }
        }

        public override void WriteLine(string message)
        {
            originalOut.WriteLine(String.Format("{0} {1}", DateTime.Now, message));
        }

        public override void Write(string message)
        {
            originalOut.Write(String.Format("{0} {1}", DateTime.Now, message));
        }
    }

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public class App : Application
    {
        // Command line arguments

        const int SW_HIDE = 0;
        const int SW_SHOW = 5;
        bool _contentLoaded;
        public static Hashtable CommandLineArgs = new Hashtable();

        [DllImport("kernel32.dll", SetLastError = true)] //Allows us to create a console
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow(); //Obtains a pointer to the created console

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow); //Allows to show or hide the console

        static void UnhandledExHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            Galritra.MiniDumper.ProcessMiniDump();

            // Do exception logging etc...            
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Exception: {0}", e.Message));
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Stack: {0}", e.InnerException));
            StringBuilder sb = new StringBuilder();
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(e, true);

            foreach (System.Diagnostics.StackFrame sf in st.GetFrames())
            {
                //Display file name and line number 
                if (sf.GetFileLineNumber() != 0)
                {
                    sb.AppendLine(sf.GetFileName() + ": " + sf.GetMethod() + ": " + sf.GetFileLineNumber());
                }
            }
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Stack: " + sb.ToString());
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Bad AudioRack Exited."));
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.FlushContextItems();
            Process.GetCurrentProcess().Kill();
        }

        public App()
        {
            AllocConsole();
            Console.SetOut(new PrefixedWriter());

            IntPtr hWnd = GetConsoleWindow();
            ShowWindow(hWnd, SW_SHOW);

            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExHandler);
        }
        private void app_Startup(object sender, StartupEventArgs e)
        {
            // Process Command line args
            {
                ShutdownMode shutdownMode = ShutdownMode;
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                SelectLanguage LanguageDlg = new SelectLanguage();
                LanguageDlg.LoadSettingsAndShow();
                ShutdownMode = shutdownMode;
                
                string pattern = @"(?<argname>/\w+):(?<argvalue>\w+)";
                foreach (string arg in e.Args)
                {
                    Match m = Regex.Match(arg, pattern);
                    if (m.Success)
                    {
                        CommandLineArgs[m.Groups["argname"].Value] = m.Groups["argvalue"].Value;
                    }
                }
            }
            
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (e.ApplicationExitCode != 0)
                {
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Failure {0}", e.ApplicationExitCode));
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Bad AudioRack Exited."));
                    BaseObject.dumpStack();
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.FlushContextItems();

                    Shutdown();
                    Process.GetCurrentProcess().Kill();
                }
                else
                {
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Success {0}", e.ApplicationExitCode));
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Good AudioRack Exited."));
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.FlushContextItems();

                    Shutdown();
                    Process.GetCurrentProcess().Kill();
                }
            }
            catch
            {
                e.ApplicationExitCode = 2;
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            this.Startup += new System.Windows.StartupEventHandler(this.app_Startup);
            
            this.Exit += new ExitEventHandler(App_Exit);
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            System.Uri resourceLocater = new System.Uri("/TalmeLin;component/app.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            TalmeLin.App app = new TalmeLin.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
