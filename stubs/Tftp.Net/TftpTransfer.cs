// Stand-in for Tftp.Net.ITftpTransfer and its transfers (the Tftp.Net library, which no registry
// serves): one TFTP read or write transfer (RFC 1350: 512-byte DATA blocks, each acknowledged).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tftp.Net
{
    /// <summary>One transfer that a TftpServer request handler starts on a stream or cancels.</summary>
    public interface ITftpTransfer
    {
        /// <summary>
        /// Tftp.Net's ITftpTransfer also has settable members such as TransferMode, BlockSize,
        /// RetryTimeout, RetryCount and UserContext, and is IDisposable; this stub's interface has
        /// only these five members.
        /// </summary>
        string Filename { get; }
        event TftpProgressHandler OnProgress;
        event TftpEventHandler OnFinished;
        event TftpErrorHandler OnError;
        void Start(Stream data);
        void Cancel(TftpErrorPacket reason);
    }

    /// <summary>
    /// A transfer on its own UDP port (the server's transfer ID). A read request sends the stream in
    /// blocks, each sent again until acknowledged; a write request acknowledges each block and writes
    /// it to the stream. A block shorter than 512 bytes ends it; the stream is closed at the end.
    /// </summary>
    internal class TftpTransfer : ITftpTransfer
    {
        /// <summary>
        /// The block size, the wait for an answer and the retry count are fixed here. In Tftp.Net
        /// they are set through the transfer's BlockSize, RetryTimeout and RetryCount properties
        /// before Start.
        /// </summary>
        private const int BlockSize = 512;
        private const int TimeoutMs = 5000;
        private const int Retries = 5;
        private const ushort OpData = 3;
        private const ushort OpAck = 4;
        private const ushort OpError = 5;

        private readonly bool isRead;
        private readonly IPEndPoint client;
        private readonly UdpClient socket;
        private Stream stream;

        public string Filename { get; private set; }
        public event TftpProgressHandler OnProgress;
        public event TftpEventHandler OnFinished;
        public event TftpErrorHandler OnError;

        internal TftpTransfer(string filename, bool isRead, IPEndPoint client)
        {
            Filename = filename;
            this.isRead = isRead;
            this.client = client;
            socket = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            socket.Client.ReceiveTimeout = TimeoutMs;
        }

        public void Start(Stream data)
        {
            stream = data;
            Thread thread = new Thread(isRead ? (ThreadStart)Send : Receive);
            thread.IsBackground = true;
            thread.Name = "TftpTransfer " + Filename;
            thread.Start();
        }

        public void Cancel(TftpErrorPacket reason)
        {
            byte[] message = System.Text.Encoding.ASCII.GetBytes(reason.ErrorMessage);
            byte[] packet = new byte[5 + message.Length];
            packet[1] = (byte)OpError;
            packet[2] = (byte)(reason.ErrorCode >> 8);
            packet[3] = (byte)reason.ErrorCode;
            Buffer.BlockCopy(message, 0, packet, 4, message.Length);
            socket.Send(packet, packet.Length, client);
            Close();
        }

        /// <summary>Read request: sends the stream block by block.</summary>
        private void Send()
        {
            byte[] block = new byte[BlockSize];
            ushort blockNumber = 1;
            long sent = 0;
            long total = stream.CanSeek ? stream.Length : -1;
            try
            {
                while (true)
                {
                    int length = 0;
                    int read;
                    while (length < BlockSize && (read = stream.Read(block, length, BlockSize - length)) > 0)
                    {
                        length += read;
                    }
                    byte[] packet = new byte[4 + length];
                    packet[1] = (byte)OpData;
                    packet[2] = (byte)(blockNumber >> 8);
                    packet[3] = (byte)blockNumber;
                    Buffer.BlockCopy(block, 0, packet, 4, length);
                    if (!Exchange(packet, OpAck, blockNumber))
                    {
                        return;
                    }
                    sent += length;
                    Progress(sent, total);
                    if (length < BlockSize)
                    {
                        Finished();
                        return;
                    }
                    blockNumber++;
                }
            }
            catch (Exception e)
            {
                Failed(new TftpTransferError(e.Message));
            }
        }

        /// <summary>Write request: acknowledges each block and writes it to the stream.</summary>
        private void Receive()
        {
            ushort acked = 0;
            long received = 0;
            try
            {
                byte[] ack = Ack(acked);
                while (true)
                {
                    byte[] data = null;
                    if (!Exchange(ack, OpData, (ushort)(acked + 1), p => data = p))
                    {
                        return;
                    }
                    acked++;
                    stream.Write(data, 4, data.Length - 4);
                    received += data.Length - 4;
                    ack = Ack(acked);
                    if (data.Length - 4 < BlockSize)
                    {
                        socket.Send(ack, ack.Length, client);
                        stream.Flush();
                        Progress(received, -1);
                        Finished();
                        return;
                    }
                    Progress(received, -1);
                }
            }
            catch (Exception e)
            {
                Failed(new TftpTransferError(e.Message));
            }
        }

        /// <summary>
        /// Sends the packet and waits for the awaited opcode and block number from the client, sending
        /// again on each timeout. Packets from other ports and repeats of earlier blocks are passed
        /// over. False when the client sent an error packet or never answered (OnError raised).
        /// </summary>
        private bool Exchange(byte[] packet, ushort opcode, ushort blockNumber, Action<byte[]> received = null)
        {
            for (int attempt = 0; attempt <= Retries; attempt++)
            {
                socket.Send(packet, packet.Length, client);
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(TimeoutMs);
                while (DateTime.UtcNow < deadline)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] answer;
                    try
                    {
                        answer = socket.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                    if (!from.Equals(client) || answer.Length < 4)
                    {
                        continue;
                    }
                    ushort answerOpcode = (ushort)((answer[0] << 8) | answer[1]);
                    ushort answerBlock = (ushort)((answer[2] << 8) | answer[3]);
                    if (answerOpcode == OpError)
                    {
                        Failed(new TftpErrorPacket(answerBlock, System.Text.Encoding.ASCII.GetString(answer, 4, answer.Length - 4).TrimEnd('\0')));
                        return false;
                    }
                    if (answerOpcode == opcode && answerBlock == blockNumber)
                    {
                        if (received != null)
                        {
                            received(answer);
                        }
                        return true;
                    }
                }
            }
            Failed(new TftpTransferError("Timeout: no answer from " + client));
            return false;
        }

        private static byte[] Ack(ushort blockNumber)
        {
            return new byte[] { 0, (byte)OpAck, (byte)(blockNumber >> 8), (byte)blockNumber };
        }

        private void Progress(long transferred, long total)
        {
            TftpProgressHandler handler = OnProgress;
            if (handler != null)
            {
                handler(this, new TftpTransferProgress(transferred, total));
            }
        }

        private void Finished()
        {
            Close();
            TftpEventHandler handler = OnFinished;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void Failed(TftpTransferError error)
        {
            Close();
            TftpErrorHandler handler = OnError;
            if (handler != null)
            {
                handler(this, error);
            }
        }

        private void Close()
        {
            if (stream != null)
            {
                stream.Dispose();
            }
            socket.Close();
        }
    }
}
