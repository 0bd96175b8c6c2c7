/*
 * Receives meter frames over UDP and passes each one to the audio device's Meterdata, which then
 * notifies its subscriber. GoMeterRecieveThread first binds the UDP port. Until a packet is
 * waiting, it publishes random simulated frames every 40 ms. It then blocks on Receive in an
 * endless loop. For a limited number of early packets it also compares a fixed set of header bytes
 * against a known pattern and logs a clock-sync failure when they match. setAudioDM must be called
 * before the thread starts.
 */
using System;
using System.Linq;
using System.Text;

using System.Net.Sockets;
using System.Net;

using System.Threading;

using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Net.NetworkInformation;

using System.Xml.Serialization;
using Galritra.Objects;

namespace TalmeLin
{
    public class MeterNetworkCommsRX
    {
        AudioDevice m_AudioDM;
        /// <summary>
        /// UDP port to listen on; the parameterless constructor leaves it 0, which makes UdpClient
        /// bind to a port chosen by the OS.
        /// </summary>
        readonly short PortNumber;
        public TcpClient clientSocket = new TcpClient();

        public MeterNetworkCommsRX(Int16 pNumber)
        {
            PortNumber = pNumber;
        }

        public MeterNetworkCommsRX()   // Default Constructor
        {}

        //---------------------------------------------------------------------

        public AudioDevice getAudioDM()
        {
            return m_AudioDM;
        }
      
        //---------------------------------------------------------------------
       
        public void GoMeterRecieveThread()
        {
            // TestSeq and count limit the clock check to early packets; Bit holds the 13 sampled
            // bytes of the current packet.
            Boolean TestSeq = true;
            int count = 500;
            int[] Bit = new int[16];

            // Bound before simulation starts, so real packets queue in the socket and Available
            // can report them.
            UdpClient udpClient = new UdpClient(PortNumber);
            // IPAddress.Any with port 0 accepts datagrams from any sender; Receive overwrites
            // remoteEP with the actual source.
            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, 0);
            Random rnd = new Random();
                        
            byte[] receivebytes_simulation;
            // The simulated frame size depends on the console type: 496 bytes for the IP500 type,
            // 976 bytes otherwise.
            if (BaseObject.DALRIVIK_Consoletype == BaseObject.eDALRIVIK_ConsoleType.eConsoleType_DADC_IP500)
                receivebytes_simulation = new byte[496];
            else
                receivebytes_simulation = new byte[976];

            // If no UDP packets read then simulate some meter data
            do
            {
                // Bytes 0 to 15 stay zero; the rest get values from 255 down to 147. For example,
                // Next returns 20, and 0 - 20 = -20 wraps to byte 236 in the default unchecked
                // context.
                for (int ctr = 16; ctr < receivebytes_simulation.Length; ctr++)
                {
                    receivebytes_simulation[ctr] = (byte)(0 - rnd.Next(1, 110));
                }
                // The same array is refilled and republished on every pass, so subscribers see
                // each frame's contents change in place.
                m_AudioDM.Meterdata.Data = receivebytes_simulation;
                m_AudioDM.Meterdata.NotifySubscriber();
                Thread.Sleep(40);
            } while (udpClient.Available == 0);

            try
            {
                while (true)
                {
                    try
                    {
                        // Blocks until a datagram arrives.
                        byte[] receivebytes = udpClient.Receive(ref remoteEP);

                        if (TestSeq)
                        {
                            // Check for a failed clock sequence discontinuity
                            // This happened if the Board Master Clock has been restarted with a partialy configured UDP header
                            //
                            //  CLOCK FAILED TEST
                            //  Channels 128 - 159, Recieved Channel reverts to 0 and then follows normal reveive sequence
                            // 129 129 129 129 129 129 0 129 0 129 129 0 129

                            if (count >= 0)
                            {
                                // The comparison runs while count is still non-negative, so for up
                                // to 501 packets (count 500 down to 0) unless a match ends it
                                // sooner.
                                count--;


                                // Samples every fifth byte from 16 to 76; a packet shorter than 77
                                // bytes throws here and is dropped by the inner catch.
                                Bit[0] = receivebytes[16];
                                Bit[1] = receivebytes[21];
                                Bit[2] = receivebytes[26];
                                Bit[3] = receivebytes[31];
                                Bit[4] = receivebytes[36];
                                Bit[5] = receivebytes[41];
                                Bit[6] = receivebytes[46];
                                Bit[7] = receivebytes[51];
                                Bit[8] = receivebytes[56];
                                Bit[9] = receivebytes[61];
                                Bit[10] = receivebytes[66];
                                Bit[11] = receivebytes[71];
                                Bit[12] = receivebytes[76];


                                /*ie an E64 with bits
                                16    129
                                21    129
                                26    129
                                31    129
                                36    129
                                41    129
                                46    000    <-- first reload and jams the sequence on the "built in version"
                                51    129
                                56    000
                                61    129
                                66    129
                                71    000
                                76    129
                                */

                                if (Bit[0] == 129 && Bit[1] == 129 && Bit[2] == 129 && Bit[3] == 129 && Bit[4] == 129
                                    && Bit[5] == 129 && Bit[6] == 000 && Bit[7] == 129 && Bit[8] == 000 && Bit[9] == 129
                                    && Bit[10] == 129 && Bit[11] == 000 && Bit[12] == 129)
                                {
                                    Logger.Write(String.Format("-----------------------------------  DSP Failed Clock Sync -----------------------------------"));
                                    // Once the pattern has been seen and logged, no further
                                    // packets are checked.
                                    TestSeq = false;
                                }
                            }
                            else
                            {
                                count--;
                                if (count == 0)
                                    TestSeq = false;
                            }
                        }
                        string returndata = Encoding.ASCII.GetString(receivebytes);

                        // The received buffer is passed on at whatever length the sender used, not
                        // the simulated size.
                        m_AudioDM.Meterdata.Data = receivebytes;
                        m_AudioDM.Meterdata.NotifySubscriber();
                    }
                    catch (Exception)
                    {
                        // Any failure in receiving or checking drops that packet and pauses one
                        // second before the next Receive.
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write(e.ToString(), "General");
            }
        }
        //---------------------------------------------------------------------

        public void setAudioDM(AudioDevice sDM)
        {
            // Must be set before GoMeterRecieveThread runs, because the simulation loop uses
            // m_AudioDM at once.
            this.m_AudioDM = sDM;
        }
        //---------------------------------------------------------------------
    }
}
