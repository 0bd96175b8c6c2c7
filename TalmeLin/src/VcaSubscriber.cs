/*
 * Holds one VCA assignment: a bus number, a channel number, and optional links to an input and an
 * output channel. The parameterless constructor leaves both numbers at NotAssigned and both links
 * null. The properties store values as given, with no range checks.
 */
using Galritra.Objects;

namespace TalmeLin
{
    public class VcaSubscriber
    {
        public enum ChannelBusNumbers : ushort
        {
            /// <summary>
            /// Marks a bus or channel number that has not been set.
            /// </summary>
            NotAssigned = 0xFFFF
        }

        ushort m_BusNo = (ushort)ChannelBusNumbers.NotAssigned;
        ushort m_ChannelNo = (ushort)ChannelBusNumbers.NotAssigned;
        InputChannel m_IpChannel;
        OutputChannel m_OpChannel;

        /// <summary>
        /// The channel is set before the bus.
        /// </summary>
        public VcaSubscriber(ushort iBusNo, ushort iChannelNo)
        {
            ChannelNo = iChannelNo;
            BusNo = iBusNo;
        }

        public VcaSubscriber()
        {
        }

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
    }
}
