// Stand-in for Tftp.Net.TftpServer (the Tftp.Net library, which no registry serves): a TFTP server
// over UDP (RFC 1350). The audio rack serves its project files with it (AudioDevice.RacksAndFileServer.cs).
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tftp.Net
{
    /// <summary>
    /// Listens for read and write requests and hands each one, as an ITftpTransfer on a port of its
    /// own, to OnReadRequest or OnWriteRequest. The port is the TFTP port 69 unless the program's
    /// App.config sets "TftpPort".
    /// </summary>
    public class TftpServer
    {
        private const ushort OpReadRequest = 1;
        private const ushort OpWriteRequest = 2;

        private readonly int port;
        private UdpClient socket;

        public event TftpServerEventHandler OnReadRequest;
        public event TftpServerEventHandler OnWriteRequest;

        public TftpServer()
        {
            string setting = ConfigurationManager.AppSettings["TftpPort"];
            port = string.IsNullOrEmpty(setting) ? 69 : int.Parse(setting);
        }

        /// <summary>Starts listening on a background thread; a second call while listening does nothing.</summary>
        public void Start()
        {
            if (socket != null)
            {
                return;
            }
            socket = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Name = "TftpServer";
            thread.Start();
        }

        private void Listen()
        {
            while (true)
            {
                IPEndPoint client = new IPEndPoint(IPAddress.Any, 0);
                byte[] packet;
                try
                {
                    packet = socket.Receive(ref client);
                }
                catch (SocketException)
                {
                    continue;
                }
                if (packet.Length < 4)
                {
                    continue;
                }
                ushort opcode = (ushort)((packet[0] << 8) | packet[1]);
                if (opcode != OpReadRequest && opcode != OpWriteRequest)
                {
                    continue;
                }
                // Filename and mode follow as zero-terminated strings; the mode (octet or netascii) is
                // not needed, as bytes go through unchanged.
                int end = Array.IndexOf(packet, (byte)0, 2);
                if (end < 0)
                {
                    continue;
                }
                string filename = Encoding.ASCII.GetString(packet, 2, end - 2);
                TftpTransfer transfer = new TftpTransfer(filename, opcode == OpReadRequest, client);
                TftpServerEventHandler handler = opcode == OpReadRequest ? OnReadRequest : OnWriteRequest;
                if (handler != null)
                {
                    handler(transfer, client);
                }
            }
        }
    }
}
