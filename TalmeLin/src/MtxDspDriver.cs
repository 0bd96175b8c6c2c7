/*
 * Controls one bus-to-matrix send on the FPGA through a gain driver and a source driver.
 * SetParameterIDs sets their IDs and derives the gain driver's mixer block, mixer number and gain
 * address from the bus number. It uses the LCR matrix table for module IDs 640–642 and the
 * aux-to-matrix table for all others. leftOnChanged and leftValueChanged share the stored level
 * and on state, so the level is always remembered but sent only while the bus is on.
 */
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;

namespace TalmeLin
{
    public class MtxDspDriver : DspDriver
    {
        #region Constructor
        /// <summary>
        /// Etype6 Misc Module Constructor
        /// </summary>
        public MtxDspDriver()
        {
            BusLeftValueParameter = new BussFpgaGainDriver();
            BusLeftSourceParameter = new BussFpgaSourceDriver();
        }
        #endregion

        #region SetParameters
        /// <summary>
        /// Set Parameter Id's 
        /// </summary>
        /// <param name="BusLeft"></param>
        public void SetParameterIDs(
            UInt16 BusNumber,
            UInt16 ModuleID,
            BaseObject.DspParameterIDs BusLeft,
            BaseObject.DspParameterIDs BusLeftSource
            )
        {
            BusLeftValueParameter.ParameterID = (UInt32)BusLeft;
            BusLeftSourceParameter.ParameterID = (UInt32)BusLeftSource;

            BusLeftValueParameter.ModuleID = ModuleID;
            BusLeftSourceParameter.ModuleID = ModuleID;

            // For example, module 641 uses the LCR gain address plus 1, and module 645 uses the
            // aux address plus 645 − 640 − 3 = 2.
            if ((ModuleID == 640) || (ModuleID == 641) || (ModuleID == 642))
            {
                BusLeftValueParameter.FpgaMixerBlockNo = DspDriver.getDspLcrMatrixGaindata(BusNumber).m_MixerBlock;
                BusLeftValueParameter.FpgaMixerNumber = DspDriver.getDspLcrMatrixGaindata(BusNumber).m_MixerNumber;
                BusLeftValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspLcrMatrixGaindata(BusNumber).GainAddress + (BusLeftValueParameter.ModuleID - 640));
            }
            else
            {
                BusLeftValueParameter.FpgaMixerBlockNo = DspDriver.getDspAuxToMatrixGaindata(BusNumber).m_MixerBlock;
                BusLeftValueParameter.FpgaMixerNumber = DspDriver.getDspAuxToMatrixGaindata(BusNumber).m_MixerNumber;
                BusLeftValueParameter.FpgaGainAddr = (ushort)(DspDriver.getDspAuxToMatrixGaindata(BusNumber).GainAddress + (BusLeftValueParameter.ModuleID - 640) - 3);
            }
        }
        #endregion

        #region Left Bus control
        private float BusLeftValueCurrent = Min_dBs;
        private byte LeftBusOnCurrent;
        /// <summary>
        /// Left Bus On/Off
        /// </summary>
        /// <param name="value"></param>

        public void leftOnChanged(byte value)
        {
            LeftBusOnCurrent = value;
            UInt32 GainDataIndex;

            if (value == 0)
            {
                // Switching off sends the Min_dBs gain index but keeps BusLeftValueCurrent, so
                // switching on again resends the remembered level.
                BusGainMap.TryGetValue(Min_dBs, out GainDataIndex);
            }
            else
            {
                BusGainMap.TryGetValue(BusLeftValueCurrent, out GainDataIndex);
            }

            BusLeftValueParameter.DataIndex = GainDataIndex;
            BusLeftValueParameter.UpdateFpga();
        }
        #endregion

        #region Left Source control
        public void LeftSourceValueChanged(short value)
        {
            // Values that are not PreFader, PreEQ or PostFader fall back to index 0, the same as
            // PreFader.
            switch ((BaseObject.BusSource)value)
            {
                case BaseObject.BusSource.PreFader:
                    BusLeftSourceParameter.DataIndex = 0;
                    break;
                case BaseObject.BusSource.PreEQ:
                    BusLeftSourceParameter.DataIndex = 1;
                    break;
                case BaseObject.BusSource.PostFader:
                    BusLeftSourceParameter.DataIndex = 2;
                    break;
                default:
                    BusLeftSourceParameter.DataIndex = 0;
                    break;
            }

            BusLeftSourceParameter.UpdateFpga();
        }
        #endregion

        #region Bus level Control
        /// <summary>
        /// Left Bus Level
        /// </summary>
        /// <param name="value"></param>
        public void leftValueChanged(float value)
        {
            BusLeftValueCurrent = value;
            // Here only exactly 1 counts as on, whereas leftOnChanged treats any nonzero value as
            // on. For example, after leftOnChanged(2) has sent the level, later level changes are
            // stored but not sent.
            if (LeftBusOnCurrent == 1)
            {
                UInt32 GainDataIndex;
                DspDriver.BusGainMap.TryGetValue(value, out GainDataIndex);
                BusLeftValueParameter.DataIndex = GainDataIndex;
                BusLeftValueParameter.UpdateFpga();
            }
        }

        private enum BusSources
        {
            Post_Fader,
            Pre_Fader,
            Pre_EQ
        }
        #endregion

        #region Audio Drivers
        private BussFpgaSourceDriver BusLeftSourceParameter;
        private BussFpgaGainDriver BusLeftValueParameter;
        #endregion

        #region Module Management
        public void SetModuleID(uint id)
        {
            // Only the gain driver's module changes. The source driver keeps the ID from
            // SetParameterIDs, and the gain address is not recomputed.
            BusLeftValueParameter.ModuleID = id;
        }

        public void UpdateMatrixSend(int newMtx)
        {
            if ((BusLeftValueParameter.ModuleID != 640) && (BusLeftValueParameter.ModuleID != 641) && (BusLeftValueParameter.ModuleID != 642))
            {
                ushort addr = BusLeftValueParameter.FpgaGainAddr;
                addr &= 0xFF00;
                ushort mtx = BusLeftValueParameter.FpgaGainAddr;
                mtx &= 0x00FF;
                mtx = (ushort)newMtx;

                // For non-LCR modules, the low byte of the gain address is replaced with newMtx
                // and the high byte is kept. For example, 0x1234 with newMtx 5 becomes 0x1205.
                BusLeftValueParameter.FpgaGainAddr = (ushort)(addr | mtx);
            }
        }
        #endregion
    }
}
