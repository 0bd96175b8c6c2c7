/*
 * Keeps one TCP connection to the audio server open and writes byte buffers to it.
 * GoFpgaTransmitThread loops forever. While NetworkActive is false it keeps trying to connect.
 * Once connected it checks every 10 seconds whether the socket has dropped, and if so closes the
 * stream and swaps in a new TcpClient. WriteFPGA writes to the shared TxStream; when a write fails
 * on a disconnected socket, it does the same teardown under TxLock so that the loop reconnects.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    public class FpgaNetworkCommsTX 
    {

        public TcpClient TxClientSocket = new TcpClient();
        
        // Packet Sequence numbers
        public int TxSequenceNo = 1;

        /// <summary>
        /// Selects the loop branch: false means keep connecting, true means watch the open
        /// connection. Only the connect step sets it true, and both teardowns clear it.
        /// </summary>
        bool NetworkActive = false;
        readonly object TxLock = new object();
        
        /// <summary>
        /// Null whenever no connection is up, which makes WriteFPGA drop data without logging.
        /// </summary>
        public NetworkStream TxStream;

        private AudioDevice m_AudioDM;
        
        public AudioDevice getAudioDM()
        {
            return m_AudioDM;
        }

        public void GoFpgaTransmitThread()
        {

            try
            {
                while (true)
                {
                    if (NetworkActive)
                    {
                        // Connected reflects the most recent socket operation, so a drop shows up
                        // here only after a failed read or write, and it is checked once per 10
                        // second pause.
                        if (TxClientSocket.Connected == false)
                        {
                            lock (TxLock)
                            {
                                if (TxStream != null)
                                    TxStream.Close();
                                TxStream = null;
                                NetworkActive = false;
                                Logger.Write("FPGA Stream Gone alway", "General");
                                TxClientSocket.Close();
                                TxClientSocket.Dispose();
                                // A closed TcpClient cannot connect again, so a fresh one is
                                // created for the next attempt.
                                TxClientSocket = new TcpClient();
                            }
                       }
                       else
                       {
                           Thread.Sleep(10000);
                       }
                    }
                    else
                    {
                        try
                        {
                            // Connect blocks until it succeeds or throws; a SocketException leads
                            // to a 10 ms pause and another try.
                            TxClientSocket.Connect("10.13.42.10", 51236);

                            if (TxClientSocket.Connected)
                            {
                                NetworkActive = true;
                                Logger.Write("FPGA Tx Connected to Audio Server", "General");
                                TxStream = TxClientSocket.GetStream();
                                // With a 10 ms write timeout, a stalled write throws into
                                // WriteFPGA's catch instead of blocking the caller.
                                TxStream.WriteTimeout = 10;

                            }
                        }
                        catch (SocketException)
                        {
                            Thread.Sleep(10);
                            Console.WriteLine("Retry TX Audio Server connect");
                        }
                    }
                }
            }
            catch (Exception E)
            {
                Console.ResetColor();
                Logger.Write(String.Format("{0}", E), "General");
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

        /// <summary>
        /// Returns after a successful write. Data is dropped without notice while ConsoleWarmStart
        /// is not Switch_OFF or no stream is open.
        /// </summary>
        public void WriteFPGA(byte[] TxData) 
        {
            try
            {
                if (AudioDriver.ConsoleWarmStart == BaseObject.Switch_OFF)
                {
                    if (TxStream != null)
                    {

                        if (TxStream.CanWrite)
                        {
                            if (TxData != null)
                            {
                                TxStream.Write(TxData, 0, TxData.Length);
                                return; // all OK
                            }
                            else
                            {
                                Logger.Write("TxData Buffer = NULL", "General");
                            }
                        }
                        else 
                        {
                            Logger.Write("1 CANT WRITE To Fpga", "General");
                        }
                    }

                }
            }
            catch (Exception E)
            {
                Logger.Write(String.Format("{0}", E));
                Logger.Write("2 CANT WRITE To FPGA ", "General");
                // The lock covers the following if. The teardown runs only when the socket reports
                // itself disconnected; otherwise the stream stays in place for the next write.
                lock (TxLock)
                if (TxClientSocket.Connected == false)
                {
                    if (TxStream != null)
                        TxStream.Close();
                    TxStream = null;
                    NetworkActive = false;
                    Logger.Write("FPGA Stream Gone alway", "General");
                    TxClientSocket.Close();
                    TxClientSocket.Dispose();
                    TxClientSocket = new TcpClient();
                }
            }
        }
    }
}
