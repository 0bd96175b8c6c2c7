using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    public class DummyPanFpgaGainDriver : PanFpgaGainDriver
    {
        private ushort m_InitGainAddr;
        private ushort m_InitModuleID;

        public DummyPanFpgaGainDriver()
        {
        }

        public ushort UpdateGainID
        {
            get
            {
                return m_InitModuleID;
            }
            set
            {
                m_InitModuleID = value;
                // Uses the base stored by InitGainAddr, which is zero until that method is called;
                // the ushort cast wraps, so 0xFFFF plus 2 gives 1.
                FpgaGainAddr = (ushort)(m_InitGainAddr + m_InitModuleID);
            }
        }
		
        public void InitGainAddr(ushort gainAddr, ushort moduleID)
        {
            m_InitGainAddr = gainAddr;
            m_InitModuleID = moduleID;
            FpgaGainAddr = (ushort) (m_InitGainAddr + m_InitModuleID);
        }

        public override void UpdateFpga()
        {
        }
            
    }
}
