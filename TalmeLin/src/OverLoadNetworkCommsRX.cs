/*
 * Runs an endless blocking receive loop that turns overload datagrams into rack-presence values.
 * GoOverLoadRecieveThread binds a UDP listener, asks the native DSP interface for overload data,
 * then handles each datagram in turn. For each one it reads the presence bytes of both racks,
 * sends a rack-go frame and requests rack data for a present rack not marked found, and publishes
 * the results to the AudioDevice. setAudioDM must be called before the first datagram arrives,
 * because every pass dereferences m_AudioDM.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Runtime.InteropServices;
using Galritra;
using Galritra.Objects;

namespace TalmeLin
{
	/// <summary>
	/// Receives overload and rack-presence datagrams on PortNumber and publishes each datagram
	/// (OverloadsSv) and which of the two racks are present to the AudioDevice given to setAudioDM.
	/// </summary>
	public class OverLoadNetworkCommsRX
	{
		/// <summary>
		/// Index of the byte that reads 0x80 when rack 1 is present; any datagram shorter than 33
		/// bytes fails at the rack 2 check.
		/// </summary>
		private const int Rack1PresentOffset = 14;
		/// <summary>
		/// Same test for rack 2, at byte 32.
		/// </summary>
		private const int Rack2PresentOffset = 32;
		private readonly short PortNumber;                        // What port shall we receive on
		/// <summary>
		/// Holds 0 when the rack is absent, otherwise the value published for it; it persists
		/// between datagrams.
		/// </summary>
		public byte Rack1Here { get; set; }
		public byte Rack2Here { get; set; }
		public bool Rack1Found { get; set; }
		public bool Rack2Found { get; set; }
		private AudioDevice m_AudioDM;
		public TcpClient clientSocket = new TcpClient();
		/// <summary>
		/// True until the first datagram is received, then stays false.
		/// </summary>
		public bool WaitForRxRackData = true;

		/// <summary>
		/// Native calls; their int results are ignored here.
		/// </summary>
		[DllImport("DSPInterface.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern int RequestAudioOver(Int16 port, Int16 TimemS, int ReqMask);
		[DllImport("DSPInterface.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern int RequestRackData(Int16 port);

		public OverLoadNetworkCommsRX(Int16 pNumber) 
		{
			PortNumber = pNumber;
		}

		/// <summary>
		/// Returns the device set by setAudioDM, or null before it is called.
		/// </summary>
		public AudioDevice getAudioDM() {return m_AudioDM;}

		// Thread that receives overload data
		public void GoOverLoadRecieveThread()
		{

			Thread.Sleep(1000);

			// Bound to PortNumber on all local addresses; each Receive overwrites ep with the
			// sender.
			UdpClient listener = new UdpClient(PortNumber);
			IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);

			RequestAudioOver(8891, 2000, 3); // Request Overload and Rack Data from FPGA

			// Presence starts cleared, so both racks count as not found and a present rack
			// triggers the go sequence.
			Rack1Here = 0;
			Rack2Here = 0;
			Rack1Found = false;
			Rack2Found = false;

			// The listener and the native request above sit outside this try, so their exceptions
			// reach the caller.
			try {
				for (;;) 
				{
					try 
					{
						// Blocks until a datagram arrives.
						byte[] m_RXdata = listener.Receive(ref ep);
						WaitForRxRackData = false;

						if (m_RXdata[Rack1PresentOffset] == 0x80) // Rack Present
						{
							// Only logs and sets Rack1Here to 1; a type with no case leaves
							// Rack1Here as the previous datagram set it.
							switch (MainWindow.AudioClientThread.RackNetworkRxTD.Rack1Type)
							{
								case BaseObject.eMegCommsRackTypes.Galritra_32x16: Console.WriteLine("Rack 1 Galritra 32x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[0], m_RXdata[1], m_RXdata[2], m_RXdata[3], m_RXdata[4], m_RXdata[5], m_RXdata[6], m_RXdata[7], m_RXdata[8], m_RXdata[9], m_RXdata[10], m_RXdata[11], m_RXdata[12], m_RXdata[13]); Rack1Here = 1; break;
								case BaseObject.eMegCommsRackTypes.Galritra_40x16: Console.WriteLine("Rack 2 Galritra 40x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack1Here = 1; break;

								case BaseObject.eMegCommsRackTypes.Galritra_MADI: Console.WriteLine("Rack 1 Galritra MADI Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[0], m_RXdata[1], m_RXdata[2], m_RXdata[3], m_RXdata[4], m_RXdata[5], m_RXdata[6], m_RXdata[7], m_RXdata[8], m_RXdata[9], m_RXdata[10], m_RXdata[11], m_RXdata[12], m_RXdata[13]); Rack1Here = 1; break;
								case BaseObject.eMegCommsRackTypes.Galritra_64x48: Console.WriteLine("Rack 1 Galritra 64x48 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[0], m_RXdata[1], m_RXdata[2], m_RXdata[3], m_RXdata[4], m_RXdata[5], m_RXdata[6], m_RXdata[7], m_RXdata[8], m_RXdata[9], m_RXdata[10], m_RXdata[11], m_RXdata[12], m_RXdata[13]); Rack1Here = 1; break;

								case BaseObject.eMegCommsRackTypes.Galritra_AES: Console.WriteLine("Rack 2 Galritra AES Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack1Here = 1; break;
								case BaseObject.eMegCommsRackTypes.Galritra_DANTE: Console.WriteLine("Rack 2 Galritra Dante Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack1Here = 1; break;
								default: Console.WriteLine("Rack 1 Galritra Unknown Found"); break;
							}

							// Runs only while Rack1Found is false. It sends a RackGoDriver frame
							// for rack number 2 on channel 4, then requests rack data, waiting 3 s
							// before and after, so this datagram's publish is delayed by 6 s.
							if (!Rack1Found) {
								RackGoDriver m_RackGoDriver = new RackGoDriver();
								m_RackGoDriver.RackNumber = 2;
								m_RackGoDriver.MegaCommsChannel = (byte)4;
								m_RackGoDriver.UpdateFpga();					// write Rack go to false
							
								Thread.Sleep(3000);
							
								RequestRackData(8890);							// Request download of rack data
							
								Thread.Sleep(3000);							
							}
						} else
						{
							// Clearing Found lets the go sequence run again when rack 1 reappears.
							Console.WriteLine("Rack 1 Not Here");
							Rack1Here = 0;
							Rack1Found = false;
						}

						// Same handling for rack 2, with rack number 3 in the go frame.
						if (m_RXdata[Rack2PresentOffset] == 0x80) // Rack Present
						{
							switch (MainWindow.AudioClientThread.RackNetworkRxTD.Rack2Type)
							{
								case BaseObject.eMegCommsRackTypes.Galritra_32x16: Console.WriteLine("Rack 2 Galritra 32x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack2Here = 1; break;
								case BaseObject.eMegCommsRackTypes.Galritra_40x16: Console.WriteLine("Rack 2 Galritra 40x16 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack2Here = 1; break;

								case BaseObject.eMegCommsRackTypes.Galritra_MADI: Console.WriteLine("Rack 2 Galritra MADI Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack2Here = 1; break;
								case BaseObject.eMegCommsRackTypes.Galritra_64x48: Console.WriteLine("Rack 2 Galritra 64x48 Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack2Here = 1; break;

								case BaseObject.eMegCommsRackTypes.Galritra_AES: Console.WriteLine("Rack 2 Galritra AES Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack2Here = 1; break;
								case BaseObject.eMegCommsRackTypes.Galritra_DANTE: Console.WriteLine("Rack 2 Galritra Dante Found Overloads {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} ", m_RXdata[18], m_RXdata[19], m_RXdata[20], m_RXdata[21], m_RXdata[22], m_RXdata[23], m_RXdata[24], m_RXdata[25], m_RXdata[26], m_RXdata[27], m_RXdata[28], m_RXdata[29], m_RXdata[30], m_RXdata[31]); Rack2Here = 1; break;
								default: Console.WriteLine("Rack 1 Galritra Unknown Found"); break;
							}

							if (!Rack2Found) {
								RackGoDriver m_RackGoDriver = new RackGoDriver();
								m_RackGoDriver.RackNumber = 3;
								m_RackGoDriver.MegaCommsChannel = (byte)4;
								m_RackGoDriver.UpdateFpga();
							
								Thread.Sleep(3000);
							
								RequestRackData(8890);
							
								Thread.Sleep(3000);
							}
						} else
						{
							Console.WriteLine("Rack 2 Not Here");
							Rack2Here = 0;
							Rack2Found = false;
						}

						// DualLink reports 0x80 for both racks whether or not they were seen;
						// otherwise a present rack reports its type as a byte and an absent one
						// reports 0. Example: with rack 1 present, rack 2 absent and no DualLink,
						// Rack1Here becomes (byte)Rack1Type and Rack2Here stays 0.
						if (m_AudioDM.MegaCommsConsoleMode == (int) BaseObject.eMegCommsConsoleModes.DualLink)
						{
							Rack1Here = 0x80;
							Rack2Here = 0x80;
						}
						else
						{
							if (Rack1Here != 0) Rack1Here = (byte)MainWindow.AudioClientThread.RackNetworkRxTD.Rack1Type; // Rack1Type
							if (Rack2Here != 0) Rack2Here = (byte)MainWindow.AudioClientThread.RackNetworkRxTD.Rack2Type; // Rack2Type
						}
						// Data is set on each state variable before NotifySubscriber, so
						// subscribers read this datagram's values.
						m_AudioDM.Rack1PresentSv.Data = Rack1Here;
						m_AudioDM.Rack2PresentSv.Data = Rack2Here;
						m_AudioDM.Rack1PresentSv.NotifySubscriber();
						m_AudioDM.Rack2PresentSv.NotifySubscriber();
						// Publishes the whole received array, presence bytes at 14 and 32
						// included.
						m_AudioDM.OverloadsSv.Data = m_RXdata;
						m_AudioDM.OverloadsSv.NotifySubscriber();
						// IO_RackArray must hold at least two entries.
						m_AudioDM.IO_RackArray[0].Present = Rack1Here;
						m_AudioDM.IO_RackArray[1].Present = Rack2Here;
						
					}
					catch (Exception e) 
					{
						// Any failure in a pass, such as a short datagram or m_AudioDM not yet
						// set, is printed and followed by a 1 s pause before the next receive.
						Console.WriteLine("Audio Server connect Failed {0}", e);
						Thread.Sleep(1000);					
					}
					
					// Thread ends when user closes the application.
					// Otherwise, just loop.
				}
			} catch (Exception e) 
			{
				// Exceptions escaping the loop are logged under the General category and the
				// method returns.
				Logger.Write(e.ToString(), "General");
			}
		}

		/// <summary>
		/// Must be called before datagrams arrive; the receive loop reads m_AudioDM on every pass.
		/// </summary>
		public void setAudioDM(AudioDevice sDM)
		{
			m_AudioDM = sDM;
		}
	}

}
