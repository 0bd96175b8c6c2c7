using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class DummyBussFpgaSourceDriver : BussFpgaSourceDriver
    {
        public DummyBussFpgaSourceDriver()
        {
            
        }
        public ushort ChannelNo { get; set; }

        private uint m_DataIndex;

        public override uint DataIndex
        {
            get { return m_DataIndex; }
            // Keeps only the low 11 bits, so 0x900 is stored as 0x100.
            set { m_DataIndex = value & 0x7FF; }
        }
        
        public override void UpdateFpga()
        {
        }
    }
}
