/*
 * WPF dialog that, once rendered, runs the installer at DriveLetter plus DotnetString with quiet,
 * no-restart switches and closes itself with whether the install succeeded.
 */
using System;
using System.Windows;

namespace CommandControl {
  public partial class DotNetDialogue : Window {
    private string _DriveLetter;
    public string DriveLetter {
      get { return _DriveLetter; }
      set { _DriveLetter = value; }
    }
    private string _DotnetString;
    public string DotnetString {
      get { return _DotnetString; }
      set { _DotnetString = value; }
    }

    public DotNetDialogue() {
      InitializeComponent();
    }

    /// <summary>
    /// A separate thread waits for the installer, so the dialog stays responsive meanwhile.
    /// </summary>
    private void Window_ContentRendered(object sender, EventArgs e) {
      System.Threading.Thread t1 = new System.Threading.Thread(new System.Threading.ThreadStart(startUpdate));
      t1.Start();
    }

    public void startUpdate() {
      try {
        // Both properties should be set before rendering; the executable path is simply their
        // concatenation.
        System.Diagnostics.Process p = System.Diagnostics.Process.Start(DriveLetter + DotnetString, "/q /norestart");
        p.WaitForExit();
        // DialogResult must be set on the UI thread; setting it closes the dialog.
        // The installer's exit codes 1641 and 3010 mean installed, with a restart needed.
        bool succeeded = p.ExitCode == 0 || p.ExitCode == 1641 || p.ExitCode == 3010;
        this.Dispatcher.BeginInvoke(new Action(() => { this.DialogResult = succeeded; }));
      } catch (Exception) {
        // Any failure to start or wait, such as a missing file, closes the dialog as failed.
        this.Dispatcher.BeginInvoke(new Action(() => { this.DialogResult = false; }));
      }
    }
  }
}
