/*
 * Builds one rack's driver tables: output mute drivers, per-output socket drivers and input ident
 * drivers. Each entry gets its own index as socket address, the rack number and comms channel 4,
 * plus a starting value that differs by table. The two status methods are empty virtual hooks that
 * derived types can override.
 */
using Galritra.Messages;
using Galritra.Objects;
using GalritraClassLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
	public class BaseRackDspDriver
	{
		protected int RackNumber;

		protected OutputMuteDriver[] OutputParameter = new OutputMuteDriver[BaseObject.NumberOfOutputPerRack];

		protected InputIdentDriver[] inputParameter = new InputIdentDriver[BaseObject.NumberOfInputsPerRack];

		/// <summary>
		/// Sized by MaxNumberOfOutputsPerRack rather than NumberOfOutputPerRack, and the second
		/// loop below follows this array's Length.
		/// </summary>
		public OutputSocketDriver[] OutputSocketDriver = new OutputSocketDriver[BaseObject.MaxNumberOfOutputsPerRack];

		public BaseRackDspDriver(int RNumber)
		{
			RackNumber = RNumber;
			// Mute drivers start with SwitchData 1, while input idents below start at 0.
			for (int indx = 0; indx < BaseObject.NumberOfOutputPerRack; indx++)
			{
				OutputParameter[indx] = new OutputMuteDriver();
				OutputParameter[indx].SocketAddr = (ushort)indx;
				// The cast to byte keeps only the low 8 bits of the rack number, so rack 256 would
				// be stored as 0.
				OutputParameter[indx].RackNumber = (byte)RackNumber;
				OutputParameter[indx].MegaCommsChannel = 4
					;
				OutputParameter[indx].SwitchData = 1;
			}
			for (int i = 0; i < OutputSocketDriver.Length; i++)
			{
				OutputSocketDriver[i] = new OutputSocketDriver();
				OutputSocketDriver[i].SocketAddr = (ushort)i;
				OutputSocketDriver[i].RackNumber = (byte)RackNumber;
				OutputSocketDriver[i].MegaCommsChannel = 4
					;
				// Each socket's packet address matches its socket index, and its data byte starts
				// at 255.
				OutputSocketDriver[i].PacketAddrProperty = (ushort)i;
				OutputSocketDriver[i].PacketDataProperty = byte.MaxValue;
			}
			for (int indx2 = 0; indx2 < BaseObject.NumberOfInputsPerRack; indx2++)
			{
				inputParameter[indx2] = new InputIdentDriver();
				inputParameter[indx2].SocketAddr = (ushort)indx2;
				// For inputs, the DSP parameter number is the same as the socket index.
				inputParameter[indx2].DspParameter = (ushort)indx2;
				inputParameter[indx2].RackNumber = (byte)RackNumber;
				inputParameter[indx2].MegaCommsChannel = 4
					;
				inputParameter[indx2].SwitchData = 0;
			}
		}

		public virtual void OutputMuteStatus(int Ch, int value)
		{
		}

		public virtual void InputIdentStatus(int Ch, int value)
		{
		}
	}
}
