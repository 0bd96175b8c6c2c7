/*
 * Data holder that pairs a delay group entry with a bus number, a channel number and optional
 * input or output channel objects. The bus and channel numbers start at 65535, the NotAssigned
 * value.
 */
namespace TalmeLin
{
	public class DelayGroupSubscriber
	{
		public enum ChannelBusNumbers : ushort
		{
			NotAssigned = ushort.MaxValue
		}

		private InputChannel m_IpChannel;

		private OutputChannel m_OpChannel;

		private ushort m_BusNo = 65535;

		private ushort m_ChannelNo = 65535;

		public ushort BusNo
		{
			get
			{
				return m_BusNo;
			}
			set
			{
				m_BusNo = value;
			}
		}

		public ushort ChannelNo
		{
			get
			{
				return m_ChannelNo;
			}
			set
			{
				m_ChannelNo = value;
			}
		}

		public InputChannel IpChannel
		{
			get
			{
				return m_IpChannel;
			}
			set
			{
				m_IpChannel = value;
			}
		}

		public OutputChannel OpChannel
		{
			get
			{
				return m_OpChannel;
			}
			set
			{
				m_OpChannel = value;
			}
		}

		/// <summary>
		/// Takes the bus number first and the channel second. DelayGroupObj passes 65535 as the
		/// bus.
		/// </summary>
		public DelayGroupSubscriber(ushort iBusNo, ushort iChannelNo)
		{
			ChannelNo = iChannelNo;
			BusNo = iBusNo;
		}

		public DelayGroupSubscriber()
		{
		}
	}
}
