/*
 * Receives meter datagrams over UDP on the port given to the constructor and passes each one to
 * the audio device's Meterdata, notifying its subscriber. Until the first datagram is waiting,
 * GoMeterRecieveThread feeds random meter bytes every 40 ms instead. For the first packets it also
 * compares fixed byte positions against one pattern and logs a clock sync failure once. setAudioDM
 * must be called before the loop starts, because both phases dereference m_AudioDM.
 */
using System;
using System.Linq;
using System.Text;


using System.Net;
using System.Net.Sockets;
using System.Threading;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    public class MeterNetworkCommsRX
    {
        private AudioDevice m_AudioDM;
        
        /// <summary>
        /// Stays 0 when the parameterless constructor is used.
        /// </summary>
        private readonly short PortNumber;
        
        public TcpClient clientSocket = new TcpClient();

        public MeterNetworkCommsRX(short pNumber)
        {
            PortNumber = pNumber;
        }
        public MeterNetworkCommsRX()
        {
        }

        public AudioDevice getAudioDM()
        {
            return m_AudioDM;
        }
        /// <summary>
        /// This is the main thread the listens for packets coming from the
        /// DSP. It makes data available to interested parties
        /// </summary>
        /// 
        public void GoMeterRecieveThread()
        {
            bool ClockSyncTestACtive =true;
            // LoopCount and ClockSyncTestACtive limit the clock sync check to the start of
            // reception.
            int LoopCount = 500;
            int[] converts = new int[16];
            UdpClient listener = new UdpClient(PortNumber);
            IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, 0);
            Random r = new Random();

            //MeterType 64 Ch 
            // 496 
            byte[] receiveBytes;
            // Only the placeholder buffer's size depends on the console type; received datagrams
            // are passed on at their own length.
            if (BaseObject.DALRIVIK_Consoletype == BaseObject.eDALRIVIK_ConsoleType.CONSOLE_TYPE_AUDIO_RACK_64_CH)
                receiveBytes = new byte[496];
            else
                receiveBytes = new byte[976];
            ////////////////////////////
		    // Random Values till connected
            do
            {
                // The first 16 bytes stay zero. Each other byte gets (byte)(0 - n) for n from 1 to
                // 109, which wraps to 147..255. The same array is handed over on every pass.
                for (int i = 16; i < receiveBytes.Length; i++)
                {
                    receiveBytes[i] = (byte)(0-r.Next(1, 110));
                }
                m_AudioDM.Meterdata.Data = receiveBytes;
                m_AudioDM.Meterdata.NotifySubscriber();
                // After this pause, the loop ends only when a datagram is waiting; there is no
                // timeout, so with no sender it runs indefinitely.
                Thread.Sleep(40);

            } while (listener.Available == 0);

            /////////////////////////////
            // Test for Clock Sync Error
            //////////////////////////
            try
            {
                while (true)
                {
                    try
                    {
                        byte[] receiveBytes1 = listener.Receive(ref groupEP);
                        if (ClockSyncTestACtive)
                        {
                            // The check runs while LoopCount is at least 0 before the decrement,
                            // so on at most 501 packets (500 down to 0). A datagram shorter than
                            // 77 bytes throws here and is handled by the inner catch.
                            if (LoopCount >= 0)
                            {
                                LoopCount--;
                                converts[0] = receiveBytes1[16];
                                converts[1] = receiveBytes1[21];
                                converts[2] = receiveBytes1[26];
                                converts[3] = receiveBytes1[31];
                                converts[4] = receiveBytes1[36];
                                converts[5] = receiveBytes1[41];
                                converts[6] = receiveBytes1[46];
                                converts[7] = receiveBytes1[51];
                                converts[8] = receiveBytes1[56];
                                converts[9] = receiveBytes1[61];
                                converts[10] = receiveBytes1[66];
                                converts[11] = receiveBytes1[71];
                                converts[12] = receiveBytes1[76];

                                // Thirteen bytes, every fifth one from offset 16, are compared
                                // with a fixed pattern; a match is logged once and ends the test.
                                if ((converts[0] == 129) && (converts[1] == 129) && (converts[2] == 129) && (converts[3] == 129) &&
                                    (converts[4] == 129) && (converts[5] == 129) && (converts[6] == 0) && (converts[7] == 129) &&
                                    (converts[8] == 0) && (converts[9] == 129) && (converts[10] == 129) && (converts[11] == 0) &&
                                    (converts[12] == 129))
                                {
                                    Logger.Write(String.Format("-----------------------------------  DSP Failed Clock Sync -----------------------------------"));
                                    ClockSyncTestACtive = false;
                                }
                            }
                            else
                            {
                                LoopCount--;
                                if (LoopCount == 0)
                                {
                                    ClockSyncTestACtive = false;
                                }
                            }
                        }
                        string returnData = Encoding.ASCII.GetString(receiveBytes1);
                        // The array returned by Receive is handed over directly, a new one for
                        // each datagram.
                        m_AudioDM.Meterdata.Data = receiveBytes1;
                        m_AudioDM.Meterdata.NotifySubscriber();
                    }
                    catch (Exception)
                    {
                        // Any failure in receiving or handing over the data pauses for 1 second
                        // and the loop continues, so the outer catch is reached only if this
                        // handling itself throws.
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception E)
            {
                Logger.Write(E.ToString(), "General");
            }

        }

        /// <summary>
        /// This method links the server with the data model
        /// 
        /// </summary>
        /// <param name="sDM"></param>
        public void setAudioDM(AudioDevice sDM)
        {
            m_AudioDM = sDM;

        }

    }
}
