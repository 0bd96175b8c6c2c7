/*
 * Listens on a UDP port for status datagrams about two racks and publishes whether each rack is
 * present to the audio device model. GoOverLoadRecieveThread never returns normally once receiving
 * has started. It first asks the native interface to start sending, then loops over incoming
 * datagrams and tests a marker byte for each rack. For a present rack whose Found flag is false,
 * it sends a RackGoDriver frame and asks the native interface to resend rack data. setAudioDM must
 * be called before datagrams arrive, because handling each datagram ends by writing presence
 * values into that device's shared variables and rack array.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra.Objects;

namespace TalmeLin
{
    public class OverLoadNetworkCommsRX
    {
        /// <summary>
        /// Byte offsets in each datagram whose value 0x80 marks rack 1 or rack 2 as present; a
        /// datagram shorter than 33 bytes throws on the rack 2 test.
        /// </summary>
        private const int Rack1PresentOffset = 14;
        private const int Rack2PresentOffset = 32;
        private AudioDevice m_AudioDM;
        public TcpClient clientSocket = new TcpClient();
        /// <summary>
        /// UDP port the listener binds to; the native requests use their own literal port numbers.
        /// </summary>
        private readonly short PortNumber;
        /// <summary>
        /// Starts true and is cleared by the first datagram received, whatever that datagram
        /// contains.
        /// </summary>
        public bool WaitForRxRackData = true;

        public OverLoadNetworkCommsRX(short pNumber)
        {
            PortNumber = pNumber;
        }

        /// <summary>
        /// Native entry points in DSPInterface.dll with the C calling convention; the calls shown
        /// ignore their int results.
        /// </summary>
        [DllImport("DSPInterface.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int RequestAudioOver(short port, short TimemS, int ReqMask);

        [DllImport("DSPInterface.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int RequestRackData(short port);

        /// <summary>
        /// Presence codes published for each datagram: 0 when the rack is absent or not recognised,
        /// otherwise the rack type as a byte, or 0x80 for both racks when the console mode is 2.
        /// </summary>
        public byte Rack1Here { get; set; }
        public byte Rack2Here { get; set; }
        /// <summary>
        /// Reset to false when a rack is reported absent and read to decide whether the handshake
        /// runs; nothing in this class sets them to true.
        /// </summary>
        public bool Rack1Found { get; set; }
        public bool Rack2Found { get; set; }

        public AudioDevice getAudioDM()
        {
            return m_AudioDM;
        }

        public void GoOverLoadRecieveThread()
        {
            // Waits one second before binding. The UdpClient constructor and RequestAudioOver sit
            // outside both try blocks, so a failure to bind the port propagates to the caller.
            Thread.Sleep(1000);

            var listener = new UdpClient(PortNumber);
            // Accepts any sender; Receive overwrites groupEp with the sender's address for each
            // datagram.
            IPEndPoint groupEp = new IPEndPoint(IPAddress.Any, 0);
            RequestAudioOver(8891, 2000, 3);

            Rack1Here = 0;
            Rack2Here = 0;
            Rack1Found = false;
            Rack2Found = false;

            // The inner catch handles every Exception and keeps looping, so the outer catch sees
            // only exceptions raised inside that handler.
            try
            {
                while (true)
                {
                    try
                    {
                        // Blocks until a datagram arrives.
                        var p = listener.Receive(ref groupEp);

                        WaitForRxRackData = false;
                        // Rack 1 counts as present only when byte 14 equals exactly 0x80; any
                        // other value, including 0x80 with other bits set, counts as absent.
                        if (p[Rack1PresentOffset] == 0x80)
                        {
                            // Each known rack type logs fourteen bytes of the datagram and marks
                            // the rack as here. The default case only logs and leaves Rack1Here at
                            // its previous value, which is 0 after a reset.
                            switch (MainWindow.AudioClientThread.RackNetworkRxTD.Rack1Type)
                            {
                                case BaseObject.eMegCommsRackTypes.Galritra32x16:
                                    Console.WriteLine("Rack 1 Galritra 32x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[0], p[1], p[2], p[3], p[4], p[5], p[6], p[7], p[8], p[9], p[10], p[11], p[12], p[13]);
                                    Rack1Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.Galritra40x16:
                                    Console.WriteLine("Rack 2 Galritra 40x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack1Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.GalritraMADI:
                                    Console.WriteLine("Rack 1 Galritra MADI Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[0], p[1], p[2], p[3], p[4], p[5], p[6], p[7], p[8], p[9], p[10], p[11], p[12], p[13]);
                                    Rack1Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.Galritra64x48:
                                    Console.WriteLine("Rack 1 Galritra 64x48 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[0], p[1], p[2], p[3], p[4], p[5], p[6], p[7], p[8], p[9], p[10], p[11], p[12], p[13]);
                                    Rack1Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.GalritraAES:
                                    Console.WriteLine("Rack 2 Galritra AES Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack1Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.GalritraDante:
                                    Console.WriteLine("Rack 2 Galritra Dante Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack1Here = 1;
                                    break;
                                default: //BaseObject.eMegCommsRackTypes.Unknown
                                    Console.WriteLine("Rack 1 Galritra Unknown Found");
                                    break;
                            }
                            // While Rack1Found is false, every datagram reporting rack 1 present
                            // repeats this handshake, which blocks the loop for about six seconds
                            // and delays later datagrams.
                            if (!Rack1Found)
                            {
                                // The handshake frame for rack 1 uses rack number 2 and channel 4;
                                // the one for rack 2 uses rack number 3.
                                var refreshRateAV = new RackGoDriver
                                {
                                    RackNumber = 2,
                                    MegaCommsChannel = 4
                                };

                                refreshRateAV.UpdateFpga();
                                Thread.Sleep(3000);
                                RequestRackData(8890);   // Ask server to resend the Rack Data
                                Thread.Sleep(3000);
                            }
                        }
                        else
                        {
                            Console.WriteLine("Rack 1 Not Here");
                            // Absence resets both the presence code and the Found flag, so the
                            // handshake runs again when the rack reappears.
                            Rack1Here = 0;
                            Rack1Found = false;
                        }

                        // Same checks as for rack 1, but at byte 32 and using Rack2Type.
                        if (p[Rack2PresentOffset] == 0x80)          // Test for Rack 2 Present bit
                        {
                            switch (MainWindow.AudioClientThread.RackNetworkRxTD.Rack2Type)
                            {
                                case BaseObject.eMegCommsRackTypes.Galritra32x16:
                                    Console.WriteLine("Rack 2 Galritra 32x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack2Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.Galritra40x16:
                                    Console.WriteLine("Rack 2 Galritra 40x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack2Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.GalritraMADI:
                                    Console.WriteLine("Rack 2 Galritra MADI Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack2Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.Galritra64x48:
                                    Console.WriteLine("Rack 2 Galritra 64x48 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack2Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.GalritraAES:
                                    Console.WriteLine("Rack 2 Galritra AES Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack2Here = 1;
                                    break;
                                case BaseObject.eMegCommsRackTypes.GalritraDante:
                                    Console.WriteLine("Rack 2 Galritra Dante Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ",
                                                        p[18], p[19], p[20], p[21], p[22], p[23], p[24], p[25], p[26], p[27], p[28], p[29], p[30], p[31]);
                                    Rack2Here = 1;
                                    break;
                                default: //BaseObject.eMegCommsRackTypes.Unknown
                                    Console.WriteLine("Rack 1 Galritra Unknown Found");
                                    break;
                            }
                            if (!Rack2Found)
                            {
                                var refreshRateAV = new RackGoDriver
                                {
                                    RackNumber = 3,
                                    MegaCommsChannel = 4
                                };

                                refreshRateAV.UpdateFpga();               // Once this has had a response we know we can talk to the Racks
                                Thread.Sleep(3000);
                                RequestRackData(8890);  // Ask server to resend the Rack Data
                                Thread.Sleep(3000);
                            }
                        }
                        else
                        {
                            Console.WriteLine("Rack 2 Not Here");
                            Rack2Here = 0;
                            Rack2Found = false;
                        }

                        // Console mode 2 overrides detection and reports both racks present with
                        // code 0x80, even when the marker bytes said absent.
                        if (m_AudioDM.MegaCommsConsoleMode == 2)
                        {
                            Rack1Here = 0x80;
                            Rack2Here = 0x80;
                        }
                        else
                        {
                            // Otherwise a present rack is reported by its type value cast to byte:
                            // a Rack1Here of 1 becomes the numeric value of Rack1Type, while 0
                            // stays 0.
                            if (Rack1Here != 0)
                                Rack1Here = (byte)MainWindow.AudioClientThread.RackNetworkRxTD.Rack1Type;
                            if (Rack2Here != 0)
                                Rack2Here = (byte)MainWindow.AudioClientThread.RackNetworkRxTD.Rack2Type;
                        }

                        // Both values are stored before either subscriber is notified, and the
                        // rack array is updated after both notifications.
                        m_AudioDM.Rack1PresentSv.Data = Rack1Here;
                        m_AudioDM.Rack2PresentSv.Data = Rack2Here;
                        m_AudioDM.Rack1PresentSv.NotifySubscriber();
                        m_AudioDM.Rack2PresentSv.NotifySubscriber();

                        m_AudioDM.IO_RackArray[0].Present = Rack1Here;
                        m_AudioDM.IO_RackArray[1].Present = Rack2Here;
                    }

                    catch (Exception ex)
                    {
                        // Any failure while receiving or publishing, such as a short datagram or
                        // m_AudioDM not yet set, is written to the console and the loop retries
                        // after one second.
                        Console.WriteLine("Audio Server connect Failed {0}", ex);
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when the inner exception handler itself throws, and this ends the
                // receive loop.
                Logger.Write(ex.ToString(), "General");
            }
        }

        /// <summary>
        /// Must be called before the receive loop handles a datagram; until then every datagram
        /// fails at the publish step.
        /// </summary>
        public void setAudioDM(AudioDevice sDM)
        {
            m_AudioDM = sDM;
        }
    }
}
