/*
 * Turns UDP rack reports into rack state. The receive loop blocks its calling thread and reads
 * each datagram as up to two 32-byte rack blocks. For each block whose type byte is nonzero, it
 * sets Rack1Type or Rack2Type, flags the shared rack overload receiver, logs the bytes as hex
 * pairs, copies them into a per-rack key under HKCU, and forwards the type to the AudioDevice
 * given to setAudioDM. setAudioDM must therefore be called before any such report arrives. The
 * loop ends only when an exception gets past its per-datagram handler; a failure inside that
 * handler costs the datagram and a one-second pause.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Galritra.Objects;
using System.Threading;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    /// <summary>
    /// Listens on a UDP port for rack reports. Each report is logged, stored in the registry under
    /// HKCU, and passed to the audio device as a message for rack one or rack two.
    /// </summary>
    public class RackDataNetworkCommsRX
    {
        #region Globals
        /// <summary>
        /// Binds to a native Cdecl export taking a 16-bit port and returning an int; strings would
        /// be marshalled as ANSI, and the library is located when the function is first called.
        /// </summary>
        [DllImport("DSPInterface.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RequestRackData(Int16 port);


        public bool gotdata { get; set; }

        public TcpClient clientSocket = new TcpClient();
        /// <summary>
        /// Public field that starts true; the receive loop only ever sets it to false, so other
        /// code can read it to tell whether any long-enough report has come in.
        /// </summary>
        public bool WaitForRxRackData = true;


        /// <summary>
        /// Null until setAudioDM is called. If a report with a nonzero rack type arrives first, the
        /// forwarding call throws, the per-datagram handler catches it, and the rest of that
        /// datagram is dropped.
        /// </summary>
        private AudioDevice m_AudioDM = null;
        /// <summary>
        /// Stays 0 when the parameterless constructor is used. A UdpClient on port 0 binds to any
        /// free port the system picks.
        /// </summary>
        private readonly Int16 PortNumber;
        #endregion

        //*********************************************************************************
        public RackDataNetworkCommsRX(Int16 pNumber)
        {
            // Int16 limits the usable port to 32767; a negative value is passed on unchanged and
            // is only rejected when the UdpClient is constructed in the receive loop.
            PortNumber = pNumber;
        }
        //*********************************************************************************
        public RackDataNetworkCommsRX()
        {

        }
      


        //*********************************************************************************
        public BaseObject.eMegCommsRackTypes Rack1Type { get; set; }
        /// <summary>
        /// Both rack types hold the enum's zero value until a report names that rack, and a later
        /// report with a zero type byte leaves the last value in place.
        /// </summary>
        public BaseObject.eMegCommsRackTypes Rack2Type { get; set; }
        //*********************************************************************************
        // Return our AudioDM
        //*********************************************************************************
        public AudioDevice getAudioDM()
        {
            // Returns exactly what setAudioDM stored, so it is null before that call.
            return m_AudioDM;
        }
        //*********************************************************************************
        // Thread to hang out on receiving the required data from the requested UDP data
        // This data should contain the DALRIVIK available Racktypes in the system.
        // 
        //*********************************************************************************

        public void GoRackReadBackRecieveThread()
        {
            // Constructing the client outside the try means a bind failure, such as a port already
            // in use, is thrown to the caller and is not logged.
            UdpClient udpClient = new UdpClient(PortNumber);
            // A placeholder that each Receive overwrites with the sender; the same instance is
            // reused on every pass of the loop.
            IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
            // This outer handler only sees exceptions that escape the inner one, for example one
            // thrown while the inner handler is sleeping; it logs them and lets the method return,
            // which ends the loop.
            try
            {
                // Loop waiting for a response
                while (true)
                {
                    // Each datagram gets its own handler, so a receive error or a failed forward
                    // costs that datagram and the loop keeps running.
                    try
                    {
                        // Blocks until a datagram arrives. The sender's address is written into
                        // RemoteIpEndPoint but is not checked.
                        byte[] receiveBytes = udpClient.Receive(ref RemoteIpEndPoint);

                        // A rack report carries at least the rack 1 block and the rack 2 type byte
                        if (receiveBytes == null || receiveBytes.Length < 34)
                        {
                            // Short datagrams are dropped without logging and leave
                            // WaitForRxRackData and both rack types unchanged.
                            continue;
                        }

                        // Cleared on the first report long enough to pass the check above, whether
                        // or not a rack type is present.
                        WaitForRxRackData = false;

                        // Each rack block is 32 bytes: 2 backplane bytes, then 2 PIC bytes, then
                        // 14 slots of 2 bytes each. Byte 1 is the rack 1 type, and 0 means no rack
                        // 1.
                        if (receiveBytes[1] != 0)
                        {
                            // The cast does not check that the byte names a defined enum member,
                            // so any nonzero value is accepted as a rack type.
                            Rack1Type = (BaseObject.eMegCommsRackTypes)receiveBytes[1];
                            // Set on an object shared through MainWindow and never cleared here,
                            // so once rack 1 has been seen it stays marked found.
                            MainWindow.AudioClientThread.RackOverLoadNetworkRxTD.Rack1Found = true;
                            // The block goes to the logger's default category, with each line
                            // showing two bytes as uppercase hex, e.g. bytes 3 and 161 print as
                            // "03 A1".
                            Logger.Write("************************************************************");
                            Logger.Write("Found Rack 1");
                            Logger.Write(string.Format("BackPlane   {0:X2} {1:X2}", receiveBytes[0], receiveBytes[1]));
                            Logger.Write(string.Format("Pic         {0:X2} {1:X2}", receiveBytes[2], receiveBytes[3]));
                            Logger.Write(string.Format("Position 1  {0:X2} {1:X2}", receiveBytes[4], receiveBytes[5]));
                            Logger.Write(string.Format("Position 2  {0:X2} {1:X2}", receiveBytes[6], receiveBytes[7]));
                            Logger.Write(string.Format("Position 3  {0:X2} {1:X2}", receiveBytes[8], receiveBytes[9]));
                            Logger.Write(string.Format("Position 4  {0:X2} {1:X2}", receiveBytes[10], receiveBytes[11]));
                            Logger.Write(string.Format("Position 5  {0:X2} {1:X2}", receiveBytes[12], receiveBytes[13]));
                            Logger.Write(string.Format("Position 6  {0:X2} {1:X2}", receiveBytes[14], receiveBytes[15]));
                            Logger.Write(string.Format("Position 7  {0:X2} {1:X2}", receiveBytes[16], receiveBytes[17]));
                            Logger.Write(string.Format("Position 8  {0:X2} {1:X2}", receiveBytes[18], receiveBytes[19]));
                            Logger.Write(string.Format("Position 9  {0:X2} {1:X2}", receiveBytes[20], receiveBytes[21]));
                            Logger.Write(string.Format("Position 10 {0:X2} {1:X2}", receiveBytes[22], receiveBytes[23]));
                            Logger.Write(string.Format("Position 11 {0:X2} {1:X2}", receiveBytes[24], receiveBytes[25]));
                            Logger.Write(string.Format("Position 12 {0:X2} {1:X2}", receiveBytes[26], receiveBytes[27]));
                            Logger.Write(string.Format("Position 13 {0:X2} {1:X2}", receiveBytes[28], receiveBytes[29]));
                            Logger.Write(string.Format("Position 14 {0:X2} {1:X2}", receiveBytes[30], receiveBytes[31]));
                            Logger.Write("************************************************************");

                            // Registry errors for rack 1 are swallowed here, so the shared flag
                            // and the forwarded message do not depend on the registry write
                            // succeeding.
                            try
                            {
                                RegistryKey RackKey;
                                // Opened for write and created if missing, then opened again
                                // because the second open decides whether the values are written.
                                if ((RackKey = Registry.CurrentUser.OpenSubKey("DALRIVIK_RACK_1", true)) == null)
                                {
                                    // CreateSubKey returns a writable key, but it is replaced by
                                    // the reopen on the next test.
                                    RackKey = Registry.CurrentUser.CreateSubKey("DALRIVIK_RACK_1");
                                }
                                if ((RackKey = Registry.CurrentUser.OpenSubKey("DALRIVIK_RACK_1", true)) != null)
                                {
                                    // Rack1Type is boxed as an enum, not an int, so
                                    // RegistryKey.SetValue stores it as a string value holding the
                                    // enum's text.
                                    RackKey.SetValue("DALRIVIK Racktype", Rack1Type);
                                    // The backplane pair includes byte 1, the rack type itself, so
                                    // a rack of type 3 with byte 0 equal to 0 is stored as "00
                                    // 03".
                                    RackKey.SetValue("Main BackPlane", string.Format("{0:X2} {1:X2}", receiveBytes[0], receiveBytes[1]));
                                    RackKey.SetValue("Pic", string.Format("{0:X2} {1:X2}", receiveBytes[2], receiveBytes[3]));
                                    RackKey.SetValue("Slot 01", string.Format("{0:X2} {1:X2}", receiveBytes[4], receiveBytes[5]));
                                    RackKey.SetValue("Slot 02", string.Format("{0:X2} {1:X2}", receiveBytes[6], receiveBytes[7]));
                                    RackKey.SetValue("Slot 03", string.Format("{0:X2} {1:X2}", receiveBytes[8], receiveBytes[9]));
                                    RackKey.SetValue("Slot 04", string.Format("{0:X2} {1:X2}", receiveBytes[10], receiveBytes[11]));
                                    RackKey.SetValue("Slot 05", string.Format("{0:X2} {1:X2}", receiveBytes[12], receiveBytes[13]));
                                    RackKey.SetValue("Slot 06", string.Format("{0:X2} {1:X2}", receiveBytes[14], receiveBytes[15]));
                                    RackKey.SetValue("Slot 07", string.Format("{0:X2} {1:X2}", receiveBytes[16], receiveBytes[17]));
                                    RackKey.SetValue("Slot 08", string.Format("{0:X2} {1:X2}", receiveBytes[18], receiveBytes[19]));
                                    RackKey.SetValue("Slot 09", string.Format("{0:X2} {1:X2}", receiveBytes[20], receiveBytes[21]));
                                    RackKey.SetValue("Slot 10", string.Format("{0:X2} {1:X2}", receiveBytes[22], receiveBytes[23]));
                                    RackKey.SetValue("Slot 11", string.Format("{0:X2} {1:X2}", receiveBytes[24], receiveBytes[25]));
                                    RackKey.SetValue("Slot 12", string.Format("{0:X2} {1:X2}", receiveBytes[26], receiveBytes[27]));
                                    RackKey.SetValue("Slot 13", string.Format("{0:X2} {1:X2}", receiveBytes[28], receiveBytes[29]));
                                    // Slot 14 uses bytes 30 and 31, the end of the rack 1 block;
                                    // byte 32 starts rack 2.
                                    RackKey.SetValue("Slot 14", string.Format("{0:X2} {1:X2}", receiveBytes[30], receiveBytes[31]));
                                }

                                // The key from the first open or create is never closed here. If
                                // the second open returns null, this Close throws and the catch
                                // below swallows it, so the message to the audio device is still
                                // sent.
                                RackKey.Close();
                            }
                            catch (Exception)
                            {
                                // We tried.......
                            }
                            // The type goes back out as the same byte it was read from, tagged as
                            // rack one data. If m_AudioDM is still null, this throws after the
                            // registry write and the shared flag have already happened.
                            m_AudioDM.spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (ushort)AudioHandler.eAudioMessages.DATA_FROM_RACK_ONE, (byte)Rack1Type);
                        }
                        // Rack 2 starts at byte 32, and its type is at byte 33. A report between
                        // 34 and 63 bytes long has its rack 2 block ignored, so the 64-byte check
                        // keeps the reads at 32 to 63 in range.
                        if (receiveBytes.Length >= 64 && receiveBytes[33] != 0)
                        {
                            // Same unchecked cast as rack 1, reading the type from byte 33.
                            Rack2Type = (BaseObject.eMegCommsRackTypes)receiveBytes[33];
                            // Set independently of Rack1Found, so a report with rack 1 type 0 and
                            // a nonzero rack 2 type marks only rack 2 as found.
                            MainWindow.AudioClientThread.RackOverLoadNetworkRxTD.Rack2Found = true;

                            // Same log layout as rack 1, with every index shifted by 32.
                            Logger.Write("************************************************************");
                            Logger.Write("Found Rack 2");
                            Logger.Write(string.Format("BackPlane   {0:X2} {1:X2}", receiveBytes[32], receiveBytes[33]));
                            Logger.Write(string.Format("Pic         {0:X2} {1:X2}", receiveBytes[34], receiveBytes[35]));
                            Logger.Write(string.Format("Position 1  {0:X2} {1:X2}", receiveBytes[36], receiveBytes[37]));
                            Logger.Write(string.Format("Position 2  {0:X2} {1:X2}", receiveBytes[38], receiveBytes[39]));
                            Logger.Write(string.Format("Position 3  {0:X2} {1:X2}", receiveBytes[40], receiveBytes[41]));
                            Logger.Write(string.Format("Position 4  {0:X2} {1:X2}", receiveBytes[42], receiveBytes[43]));
                            Logger.Write(string.Format("Position 5  {0:X2} {1:X2}", receiveBytes[44], receiveBytes[45]));
                            Logger.Write(string.Format("Position 6  {0:X2} {1:X2}", receiveBytes[46], receiveBytes[47]));
                            Logger.Write(string.Format("Position 7  {0:X2} {1:X2}", receiveBytes[48], receiveBytes[49]));
                            Logger.Write(string.Format("Position 8  {0:X2} {1:X2}", receiveBytes[50], receiveBytes[51]));
                            Logger.Write(string.Format("Position 9  {0:X2} {1:X2}", receiveBytes[52], receiveBytes[53]));
                            Logger.Write(string.Format("Position 10 {0:X2} {1:X2}", receiveBytes[54], receiveBytes[55]));
                            Logger.Write(string.Format("Position 11 {0:X2} {1:X2}", receiveBytes[56], receiveBytes[57]));
                            Logger.Write(string.Format("Position 12 {0:X2} {1:X2}", receiveBytes[58], receiveBytes[59]));
                            Logger.Write(string.Format("Position 13 {0:X2} {1:X2}", receiveBytes[60], receiveBytes[61]));
                            Logger.Write(string.Format("Position 14 {0:X2} {1:X2}", receiveBytes[62], receiveBytes[63]));
                            Logger.Write("************************************************************");

                            // Registry errors for rack 2 are caught here, so the rack two message
                            // below is still sent.
                            try
                            {
                                RegistryKey RackKey;
                                // Rack 2 uses its own key name, so the two racks' values never
                                // overwrite each other.
                                if ((RackKey = Registry.CurrentUser.OpenSubKey("DALRIVIK_RACK_2", true)) == null)
                                {
                                    RackKey = Registry.CurrentUser.CreateSubKey("DALRIVIK_RACK_2");
                                }
                                if ((RackKey = Registry.CurrentUser.OpenSubKey("DALRIVIK_RACK_2", true)) != null)
                                {
                                    // Stored as enum text, as for rack 1.
                                    RackKey.SetValue("DALRIVIK Racktype", Rack2Type);
                                    // The pair includes byte 33, so the rack 2 type appears again
                                    // inside the backplane string.
                                    RackKey.SetValue("Main BackPlane", string.Format("{0:X2} {1:X2}", receiveBytes[32], receiveBytes[33]));
                                    RackKey.SetValue("Pic", string.Format("{0:X2} {1:X2}", receiveBytes[34], receiveBytes[35]));
                                    RackKey.SetValue("Slot 01", string.Format("{0:X2} {1:X2}", receiveBytes[36], receiveBytes[37]));
                                    RackKey.SetValue("Slot 02", string.Format("{0:X2} {1:X2}", receiveBytes[38], receiveBytes[39]));
                                    RackKey.SetValue("Slot 03", string.Format("{0:X2} {1:X2}", receiveBytes[40], receiveBytes[41]));
                                    RackKey.SetValue("Slot 04", string.Format("{0:X2} {1:X2}", receiveBytes[42], receiveBytes[43]));
                                    RackKey.SetValue("Slot 05", string.Format("{0:X2} {1:X2}", receiveBytes[44], receiveBytes[45]));
                                    RackKey.SetValue("Slot 06", string.Format("{0:X2} {1:X2}", receiveBytes[46], receiveBytes[47]));
                                    RackKey.SetValue("Slot 07", string.Format("{0:X2} {1:X2}", receiveBytes[48], receiveBytes[49]));
                                    RackKey.SetValue("Slot 08", string.Format("{0:X2} {1:X2}", receiveBytes[50], receiveBytes[51]));
                                    RackKey.SetValue("Slot 09", string.Format("{0:X2} {1:X2}", receiveBytes[52], receiveBytes[53]));
                                    RackKey.SetValue("Slot 10", string.Format("{0:X2} {1:X2}", receiveBytes[54], receiveBytes[55]));
                                    RackKey.SetValue("Slot 11", string.Format("{0:X2} {1:X2}", receiveBytes[56], receiveBytes[57]));
                                    RackKey.SetValue("Slot 12", string.Format("{0:X2} {1:X2}", receiveBytes[58], receiveBytes[59]));
                                    RackKey.SetValue("Slot 13", string.Format("{0:X2} {1:X2}", receiveBytes[60], receiveBytes[61]));
                                    // Slot 14 of rack 2 reads bytes 62 and 63, the last two bytes
                                    // that the 64-byte length check guarantees.
                                    RackKey.SetValue("Slot 14", string.Format("{0:X2} {1:X2}", receiveBytes[62], receiveBytes[63]));
                                }

                                // The same double-open pattern as rack 1. A failure here is
                                // written to the console, not to the logger.
                                RackKey.Close();
                            }
                            catch (Exception ex)
                            {
                                // Only the registry exception is reported here, printed under this
                                // fixed text.
                                Console.WriteLine("Audio Server connect Failed {0}", ex);
                            }
                            // When both racks are present in one report, rack one's message goes
                            // out first and this one follows. A throw from the rack 1 forward
                            // skips this block entirely.
                            m_AudioDM.spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (ushort)AudioHandler.eAudioMessages.DATA_FROM_RACK_TWO, (byte)Rack2Type);
                        }
                    }
                    catch (Exception)
                    {
                        // The pause keeps the loop from spinning on a failure that repeats, such
                        // as a socket error on each Receive; the loop retries once per second.
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under the "General" category, after which the method returns and no more
                // reports are received.
                Logger.Write(ex.ToString(), "General");
            }
        }
        //*********************************************************************************
        // Set the DataManager from the Audio DataManager
        //*********************************************************************************
        public void setAudioDM(AudioDevice sDM)
        {
            // Stores the reference as given, with no null check; it should be called before the
            // receive loop gets its first report with a nonzero rack type.
            m_AudioDM = sDM;
        }
    }
}
