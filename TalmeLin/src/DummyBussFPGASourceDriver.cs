/*
 * Holds an 11-bit data index for a source driver whose FPGA update does nothing.
 */
using Galritra;
using Galritra.Objects;
using System;

namespace TalmeLin
{
	public class DummyBussFpgaSourceDriver: BussFpgaSourceDriver {

		private UInt32 m_DataIndex;

		public DummyBussFpgaSourceDriver() 
		{
		}

		public UInt16 ChannelNo { get; set; }

		public override uint DataIndex {
			get { return m_DataIndex; }
			// 0x900 is stored as 0x100.
			set { m_DataIndex = value & (0x7FF); }
		}

		public override void UpdateFpga() {
		}
	}
}
