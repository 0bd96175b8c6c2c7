/*
 * Forwards error text from the native EFX library to the application log. The constructor
 * registers Handler through SetCallback, and Handler writes each message to the General category.
 */
using System.Runtime.InteropServices;
using Microsoft.Practices.EnterpriseLibrary.Logging;


namespace TalmeLin
{
    public class EFX_ErrorCallBack
    {
        [DllImport("EFX_DSPInterface.dll")]
        private static extern void SetCallback(Callback fn);

        delegate int Callback(string text);

        private AudioDriver MyAudioDriver;
        /// <summary>
        /// Keeps the registered delegate reachable while this object lives, because native code
        /// holds only a function pointer to it.
        /// </summary>
        private Callback mInstance;


        public EFX_ErrorCallBack(AudioDriver ad)
        {
            MyAudioDriver = ad;
            mInstance = new Callback(Handler);
            SetCallback(mInstance);
        }


        [DllImport("EFX_DSPInterface.dll")]
        private static extern void TestCallback();


        public void Test()
        {
            TestCallback();
        }


        int Handler(string text)
        {
            Logger.Write("EFX ERROR " + text, "General");
            return 42;
        }
    }
}
