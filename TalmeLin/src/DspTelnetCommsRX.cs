/*
 * Drives a DSP shell over a TelnetConnection that must already be open and assigned to the telnet
 * property. GoMeterRecieveThread sends a bare newline, stops and restarts a process named
 * EcoServer, and then reads incoming text and prints it to the console without end.
 */
using System;
using System.Net.Sockets;
using MinimalisticTelnet;

namespace TalmeLin
{
    public class DspTelnetCommsRX
    {
        private AudioDevice m_AudioDM;
        public TelnetConnection telnet { get; set; }
        public System.Net.Sockets.TcpClient clientSocket = new System.Net.Sockets.TcpClient(); 
  
        public DspTelnetCommsRX()
        { }

        public AudioDevice getAudioDM()
        {
            return m_AudioDM;
        }

        private void ReadTelnet()
        {
            string Outstring = telnet.Read();

            if (Outstring != "")
            {
                System.Console.WriteLine("[DSP Telnet Message" + Outstring + "]\n");
            }

        }

        /// <summary>
        /// Between writes there is one ReadTelnet call for each command, so the shell's output so
        /// far is printed before the next line is sent.
        /// </summary>
        public void GoMeterRecieveThread()
        {
            ReadTelnet();

            string cmd = "\n";
            telnet.WriteLine(cmd);

            ReadTelnet();

            cmd = "killall EcoServer \n";
            telnet.WriteLine(cmd);

            ReadTelnet();
            cmd = "./EcoServer \n";
            telnet.WriteLine(cmd);

            ReadTelnet();

            bool ContinueProcessing = true;

            // ContinueProcessing is never cleared here, so this loop ends only with the thread
            // that runs it. A read that throws is logged, and reading starts again.
            while (ContinueProcessing)
            {
                try
                {
                    ReadTelnet();
                }
                catch (Exception e)
                {
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(e.ToString(), "General");
                } 
            }
        }

        public void setAudioDM(AudioDevice sDM)
        {
            m_AudioDM = sDM;
        }
    }
}
