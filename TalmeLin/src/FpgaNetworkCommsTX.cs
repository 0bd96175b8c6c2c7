/*
 * Keeps one TCP link to the FPGA server alive and sends raw byte buffers over it.
 * GoFpgaTransmitThread is meant to run on its own thread and loops forever. While NetworkActive is
 * false it keeps trying to connect. Once connected it checks the socket every 10 seconds.
 * WriteFPGA is called from other code to push data through TxStream. The thread and WriteFPGA
 * share TxClientSocket, TxStream and NetworkActive, and either one can tear the link down under
 * TxLock, which sends the thread back to reconnecting.
 */
using System;

using System.Xml.Serialization;
using System.IO;
using System.Net.Sockets;

using System.Threading;

using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Net.NetworkInformation;
using Galritra.Objects;

namespace TalmeLin
{
    public class FpgaNetworkCommsTX
    {        
        /// <summary>
        /// Replaced with a new instance after a lost link instead of being reused, because Close
        /// and Dispose leave the old object unusable for another Connect.
        /// </summary>
        public TcpClient TxClientSocket = new TcpClient();
        public NetworkStream TxStream;
        public int TxSequenceNo = 1;        
        /// <summary>The FPGA server; the program's settings may point it elsewhere.</summary>
        public string ServerAddress = "10.13.42.10";
        public int ServerPort = 51236;
        AudioDevice m_AudioDM;

        /// <summary>
        /// Selects the transmit loop's branch: false means try to connect, true means watch the
        /// existing link. It is cleared by both teardown paths.
        /// </summary>
        bool NetworkActive = false;
        readonly object TxLock = new object();

        //---------------------------------------------------------------------
        public AudioDevice getAudioDM()
        {
            return m_AudioDM;
        }
        //---------------------------------------------------------------------
        public void GoFpgaTransmitThread()
        {
            try
            {                
                while (true)
                {
                    if (NetworkActive) // client connected
                    {
                        if (!TxClientSocket.Connected)  // lost the resource
                        {
                            // Same teardown as in WriteFPGA's catch; the lock stops both paths
                            // from closing and replacing the socket at once.
                            lock (TxLock)
                            {
                                if (TxStream != null)
                                    TxStream.Close();
                                TxStream = null;
                                NetworkActive = false;

                                Logger.Write(String.Format("FPGA Stream Gone alway"), "General");
                                TxClientSocket.Close();
                                TxClientSocket.Dispose();
                                TxClientSocket = new TcpClient();
                            }
                        }
                        else    // No Network error just wait
                            Thread.Sleep(10000);
                    }
                    else // network down  try connect
                    {
                        try
                        {
                            // Connect blocks until it either succeeds or throws SocketException;
                            // on failure the catch waits 10 ms before the loop tries again.
                            TxClientSocket.Connect(ServerAddress, ServerPort);
                            if (TxClientSocket.Connected)
                            {
                                NetworkActive = true;

                                Logger.Write(String.Format("FPGA Tx Connected to Audio Server"), "General");                                    
                                TxStream = TxClientSocket.GetStream();
                                // A write that cannot finish within 10 ms throws, and WriteFPGA's
                                // catch handles it rather than the caller stalling.
                                TxStream.WriteTimeout = 10; //milliseconds
                            }

                        }
                        catch (SocketException)
                        {
                            Thread.Sleep(10);  // 10 ms timing loop
                            Console.WriteLine("Retry TX Audio Server connect");

                        }
                    }
                }
            }
            catch(Exception e)
            {
                Console.ResetColor();
                Logger.Write(String.Format(e.ToString()), "General");
            }
        }
        //---------------------------------------------------------------------
        public void setAudioDM(AudioDevice sDM)
        {
            this.m_AudioDM = sDM;
        }
        //---------------------------------------------------------------------
        public void WriteFPGA(byte[] TxData)
        {        
            try
            {
                // Unless the warm-start flag equals Switch_OFF, the buffer is dropped without any
                // log entry.
                if (AudioDriver.ConsoleWarmStart == BaseObject.Switch_OFF)
                {
                    // A null stream means no link is up yet, so the data is dropped quietly until
                    // the transmit thread reconnects.
                    if (TxStream != null)
                    {
                        if (TxStream.CanWrite)
                        {
                            if (TxData != null)
                                TxStream.Write(TxData, 0, TxData.Length);
                            else
                                Logger.Write(String.Format("TxData Buffer = NULL"), "General");
                        }
                        else
                            Logger.Write(String.Format("1 CANT WRITE To Fpga"), "General");
                    }
                }
            }
            catch (Exception e)
            {                
                Logger.Write(String.Format("{0}", e));
                Logger.Write(String.Format("2 CANT WRITE To FPGA "), "General");

                // The link is torn down only if the socket also reports disconnected; after a
                // failure such as a write timeout on a still-connected socket, the stream is kept.
                lock (TxLock)
                if (!TxClientSocket.Connected)  // lost the resource
                {
                    if (TxStream != null)
                        TxStream.Close();
                    TxStream = null;
                    // Clearing this flag makes GoFpgaTransmitThread start reconnecting on its next
                    // pass.
                    NetworkActive = false;                    
                    Logger.Write(String.Format("FPGA Stream Gone alway"), "General");

                    TxClientSocket.Close();
                    TxClientSocket.Dispose();
                    TxClientSocket = new TcpClient();
                }
            }
        }
        //---------------------------------------------------------------------
    }
}
