/*
 * Derives FpgaGainAddr as a base address plus a module ID, recomputed on each change; UpdateFpga
 * sends nothing.
 */
using Galritra;
using Galritra.Objects;
using System;

namespace TalmeLin
{
    public class DummyPanFpgaGainDriver: PanFpgaGainDriver
    {
        public DummyPanFpgaGainDriver()
		{
        }

        UInt16 m_InitModuleID;
        /// <summary>
        /// Setting this reuses the base stored by InitGainAddr, so call InitGainAddr first.
        /// </summary>
        public UInt16 UpdateGainID {
            get { return m_InitModuleID; }
            set {m_InitModuleID = value; 
				FpgaGainAddr = (UInt16)(m_InitGainAddr + m_InitModuleID); 
				}
		}

        UInt16 m_InitGainAddr;
        public void InitGainAddr(UInt16 gainAddr, UInt16 moduleID) {m_InitGainAddr = gainAddr; m_InitModuleID = moduleID;
            // The sum is truncated to 16 bits: base 0xFFFF plus ID 2 gives 1.
            FpgaGainAddr = (UInt16)(m_InitGainAddr + m_InitModuleID); }

        public override void UpdateFpga()
        {
        }
    }
}
