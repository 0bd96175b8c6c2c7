using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Galritra.Messages;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    /// <summary>
    /// The named pipes between the audio rack and each surface program. Each pipe joins this
    /// device to one other server; a message goes down the pipe of its DestServerID, and each
    /// message read from a pipe is handed to the device's DmSendMessage. A message travels as a
    /// four-byte length followed by the serialized message.
    /// </summary>
    public class AudioPipes
    {
        readonly DeviceManager device;
        readonly Dictionary<Message.eServerIDs, PipeStream> pipes = new Dictionary<Message.eServerIDs, PipeStream>();

        public AudioPipes(DeviceManager dm)
        {
            device = dm;
        }

        /// <summary>Told the pipe's name each time a surface connects to a pipe this end serves.</summary>
        public Action<string> Connected { get; set; }

        /// <summary>
        /// Serves the pipe pipeName for the server surface (the audio rack's end): a thread of that
        /// name waits for the surface to connect, then reads its messages; when the surface goes,
        /// the pipe is served again for its next start.
        /// </summary>
        public void Listen(Message.eServerIDs surface, string pipeName, string threadName)
        {
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    pipe.WaitForConnection();
                    Add(surface, pipe);
                    Connected?.Invoke(pipeName);
                    Read(surface, pipe);
                }
            });
            t.Name = threadName;
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Connects to the pipe pipeName that the server rack serves (a surface's end), then reads
        /// its messages on a background thread.
        /// </summary>
        public void Connect(Message.eServerIDs rack, string pipeName, int timeoutMs)
        {
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            pipe.Connect(timeoutMs);
            Add(rack, pipe);
            Thread t = new Thread(() => Read(rack, pipe));
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Sends a message down the pipe of its DestServerID. Returns 0 when sent, -1 when that
        /// server has no connected pipe.
        /// </summary>
        public int SendServerMessage(Message mess)
        {
            PipeStream pipe;
            lock (pipes)
            {
                pipes.TryGetValue(mess.DestServerID, out pipe);
            }
            if (pipe == null || !pipe.IsConnected)
            {
                return -1;
            }
            MemoryStream body = new MemoryStream();
            new BinaryFormatter().Serialize(body, mess);
            byte[] frame = new byte[4 + body.Length];
            BitConverter.GetBytes((int)body.Length).CopyTo(frame, 0);
            body.ToArray().CopyTo(frame, 4);
            lock (pipe)
            {
                pipe.Write(frame, 0, frame.Length);
                pipe.Flush();
            }
            return 0;
        }

        void Add(Message.eServerIDs server, PipeStream pipe)
        {
            lock (pipes)
            {
                pipes[server] = pipe;
            }
        }

        /// <summary>
        /// Hands every message read from a connected pipe to the device, until the other end
        /// closes or goes; then the pipe is dropped.
        /// </summary>
        void Read(Message.eServerIDs server, PipeStream pipe)
        {
            byte[] length = new byte[4];
            while (ReadFully(pipe, length))
            {
                byte[] body = new byte[BitConverter.ToInt32(length, 0)];
                if (!ReadFully(pipe, body))
                {
                    break;
                }
                Message mess = (Message)new BinaryFormatter().Deserialize(new MemoryStream(body));
                try
                {
                    device.DmSendMessage(mess);
                }
                catch (Exception ex)
                {
                    Logger.Write(string.Format("Pipe message {0} to handle {1} failed: {2}", mess.MessageType, mess.DestHandle, ex), "General");
                }
            }
            lock (pipes)
            {
                pipes.Remove(server);
            }
            pipe.Dispose();
        }

        static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n;
                try
                {
                    n = stream.Read(buffer, read, buffer.Length - read);
                }
                catch (IOException)
                {
                    // The other end went with data of ours unread (a reset): as a close.
                    return false;
                }
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }
    }
}
