/*
 * Records loader errors reported by the native EFX library. The constructor registers Handler
 * through SetEfxLoaderCallback, and Handler logs each message and sets getErrorStatus.
 */
using System.Runtime.InteropServices;
using Microsoft.Practices.EnterpriseLibrary.Logging;


namespace TalmeLin
{
    public class EFX_LoadErrorCallBack
    {
        [DllImport("EFX_DSPInterface.dll")]
        private static extern void SetEfxLoaderCallback(Callback fn);

        delegate int Callback(string text);

        private AudioDriver MyAudioDriver;
        private Callback mInstance;
        /// <summary>
        /// Stays 0 until the first loader error, then becomes 1. Unlike the DSP loader handler, no
        /// server restart follows.
        /// </summary>
        public int getErrorStatus { get; set; }

        public EFX_LoadErrorCallBack(AudioDriver ad)
        {
            MyAudioDriver = ad;
            getErrorStatus = 0;
            mInstance = new Callback(Handler);
            SetEfxLoaderCallback(mInstance);
        }


        [DllImport("EFX_DSPInterface.dll")]
        private static extern void TestCallback();


        public void Test()
        {
            TestCallback();
        }


        int Handler(string text)
        {
            Logger.Write("EFX Loader ERROR " + text, "General");
            getErrorStatus = 1;

            return 42;
        }
    }
}
