// Stand-in for MinimalisticTelnet.TelnetConnection (a small telnet client that no registry serves):
// a telnet session over TcpClient with the signal processor's console (DspTelnetCommsRX.cs,
// DSP_LoadErrorCallBack.cs).
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MinimalisticTelnet
{
    /// <summary>
    /// A telnet session: WriteLine sends a line, Read returns what has arrived. Option requests of the
    /// other side are refused (DO answered WONT, WILL answered DONT).
    /// </summary>
    public class TelnetConnection
    {
        private const byte Iac = 255;
        private const byte Dont = 254;
        private const byte Do = 253;
        private const byte Wont = 252;
        private const byte Will = 251;

        private readonly TcpClient tcpSocket;

        /// <summary>How long Read waits for more text after the last byte.</summary>
        private const int TimeOutMs = 100;

        /// <summary>Connects to the console; where nothing answers the session stays unconnected.</summary>
        public TelnetConnection(string hostname, int port)
        {
            tcpSocket = new TcpClient();
            try
            {
                tcpSocket.Connect(hostname, port);
            }
            catch (SocketException)
            {
            }
        }

        public void WriteLine(string cmd)
        {
            Write(cmd + "\n");
        }

        private void Write(string cmd)
        {
            if (!tcpSocket.Connected)
            {
                return;
            }
            // A data byte 255 is sent doubled so that it is not read as a command.
            byte[] buf = Encoding.ASCII.GetBytes(cmd.Replace("\xFF", "\xFF\xFF"));
            tcpSocket.GetStream().Write(buf, 0, buf.Length);
        }

        /// <summary>Returns the text that arrives until none has come for TimeOutMs; "" after TimeOutMs when not connected.</summary>
        public string Read()
        {
            if (!tcpSocket.Connected)
            {
                Thread.Sleep(TimeOutMs);
                return "";
            }
            StringBuilder sb = new StringBuilder();
            do
            {
                ParseTelnet(sb);
                Thread.Sleep(TimeOutMs);
            } while (tcpSocket.Available > 0);
            return sb.ToString();
        }

        private void ParseTelnet(StringBuilder sb)
        {
            NetworkStream stream = tcpSocket.GetStream();
            while (tcpSocket.Available > 0)
            {
                int input = stream.ReadByte();
                if (input != Iac)
                {
                    if (input >= 0)
                    {
                        sb.Append((char)input);
                    }
                    continue;
                }
                int verb = stream.ReadByte();
                if (verb == Iac)
                {
                    sb.Append((char)verb);
                }
                else if (verb == Do || verb == Dont || verb == Will || verb == Wont)
                {
                    int option = stream.ReadByte();
                    byte answer = verb == Do ? Wont : Dont;
                    if (verb == Do || verb == Will)
                    {
                        stream.Write(new byte[] { Iac, answer, (byte)option }, 0, 3);
                    }
                }
            }
        }
    }
}
