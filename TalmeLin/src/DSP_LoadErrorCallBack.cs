/*
 * Handles loader errors reported by the native DSP library. The constructor registers Handler
 * through SetLoaderCallback. Each reported error is logged and flagged in getErrorStatus, then
 * EcoServer is restarted over the AudioDriver's telnet session.
 */
using System.Runtime.InteropServices;
using Microsoft.Practices.EnterpriseLibrary.Logging;


namespace TalmeLin
{
    public class DSP_LoadErrorCallBack
    {
        [DllImport("DSPInterface.dll")]
        private static extern void SetLoaderCallback(Callback fn);

        delegate int Callback(string text);

        private AudioDriver MyAudioDriver;
        private Callback mInstance;
        /// <summary>
        /// Starts at 0 and becomes 1 after any loader error. Nothing in this class sets it back to
        /// 0.
        /// </summary>
        public int getErrorStatus { get; set; }

        public DSP_LoadErrorCallBack(AudioDriver ad)
        {
            MyAudioDriver = ad;
            getErrorStatus = 0;
            mInstance = new Callback(Handler);
            SetLoaderCallback(mInstance);
        }

        [DllImport("DSPInterface.dll")]
        private static extern void TestCallback();


        public void Test()
        {
            TestCallback();
        }


        int Handler(string text)
        {
            Logger.Write("DSP Loader ERROR " + text, "General");
            getErrorStatus = 1;

            string str;
            // Sends a control character first. Each later command's telnet reply is read and
            // logged.
            str = "" + (char)3 + "\n";
            MyAudioDriver.telnet.WriteLine(str);

            // The kill is sent before ./EcoServer so that the new start follows the stop.
            str = "killall EcoServer " + "\n";
            MyAudioDriver.telnet.WriteLine(str);
            Logger.Write(MyAudioDriver.telnet.Read());

            str = "./EcoServer" + "\n";
            MyAudioDriver.telnet.WriteLine(str);
            Logger.Write(MyAudioDriver.telnet.Read());

            return 42;
        }
    }
}
