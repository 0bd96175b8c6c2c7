/*
 * Pairs a bus number and a channel number with the input and output channel objects they refer to.
 * Both numbers default to NotAssigned. DelayGroupObj builds these with bus NotAssigned and a real
 * channel number, then attaches the InputChannel.
 */
using Galritra.Messages;


namespace TalmeLin
{
    #region DelayGroupSubscriber Class
    public class DelayGroupSubscriber
    {
        /// <summary>
        /// NotAssigned equals ushort.MaxValue. DelayGroupObj compares ChannelNo against it to leave
        /// such entries out of the Assignments block.
        /// </summary>
        public enum ChannelBusNumbers : ushort
        {
           
            NotAssigned = 65535
           

        }

        private InputChannel m_IpChannel;
        private OutputChannel m_OpChannel;

        public DelayGroupSubscriber(ushort iBusNo, ushort iChannelNo)
        {
           
            ChannelNo = iChannelNo;
            BusNo = iBusNo;
        

        }

        public DelayGroupSubscriber()
        {
           

        }

        /// <summary>
        /// This default keeps an instance made by the parameterless constructor marked NotAssigned.
        /// </summary>
        private ushort m_BusNo = (ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned;

        public ushort BusNo
        {
            get { return m_BusNo; }
            set { m_BusNo = value; }

        }

        private ushort m_ChannelNo = (ushort)DelayGroupSubscriber.ChannelBusNumbers.NotAssigned;

        public ushort ChannelNo
        {
            get { return m_ChannelNo; }
            set { m_ChannelNo = value; }

        }

        public InputChannel IpChannel
        {
            get { return m_IpChannel; }
            set { m_IpChannel = value; }
        }
        

        public OutputChannel OpChannel
        {
            get { return m_OpChannel; }
            set { m_OpChannel = value; }
        }

       

    }

    

    
    #endregion
}
