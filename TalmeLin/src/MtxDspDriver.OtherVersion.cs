/*
 * Drives one bus send into a matrix through FPGA gain and source parameters. The bus on/off state
 * and the requested gain are cached, so whichever handler changes last sends the gain index for
 * the current combination. SetParameterIDs must run first, because it sets the module IDs and the
 * FPGA gain address, and UpdateMatrixSend only rewrites that address's low byte.
 */
namespace TalmeLin
{
    using Galritra.Objects;
    using static Galritra.Objects.BaseObject;

    public class MtxDspDriver : DspDriver
    {
        /// <summary>
        /// Not used by the switch below, which casts to BusSource.
        /// </summary>
        private enum BusSources
        {
            Post_Fader, // 0
            Pre_Fader,  // 1
            Pre_EQ
        }

        private BussFpgaSourceDriver BusLeftSourceParameter;
        private BussFpgaGainDriver BusLeftValueParameter;

        /// <summary>
        /// Held while the bus is off and sent when it is switched on.
        /// </summary>
        private float BusLeftValueCurrent = DspDriver.Min_dBs;

        private byte LeftBusOnCurrent = 0;

        public MtxDspDriver() : base()
        {
            BusLeftValueParameter = new BussFpgaGainDriver();
            BusLeftSourceParameter = new BussFpgaSourceDriver();
        }

        /// <summary>
        /// Zero sends the index for Min_dBs; any nonzero value sends the cached gain. Example: gain
        /// held at -10 while off is sent when switched on.
        /// </summary>
        public void leftOnChanged(byte value)
        {
            LeftBusOnCurrent = value;
            uint gainindex;
            if (value == 0)
            {
                BusGainMap.TryGetValue(Min_dBs, out gainindex);
            }
            else
            {
                BusGainMap.TryGetValue(BusLeftValueCurrent, out gainindex);
            }
            BusLeftValueParameter.DataIndex = gainindex;
            BusLeftValueParameter.UpdateFpga();
        }

        /// <summary>
        /// Post_Fader maps to 0, Pre_Fader to 1 and Pre_EQ to 2. Any other value falls back to 0.
        /// </summary>
        public void LeftSourceValueChanged(short value)
        {
            switch ((BusSource)value)
            {
                case BusSource.Post_Fader:
                    BusLeftSourceParameter.DataIndex = 0;
                    break;

                case BusSource.Pre_Fader:
                    BusLeftSourceParameter.DataIndex = 1;
                    break;

                case BusSource.Pre_EQ:
                    BusLeftSourceParameter.DataIndex = 2;
                    break;

                default:
                    BusLeftSourceParameter.DataIndex = 0;
                    break;
            }
            BusLeftSourceParameter.UpdateFpga();
        }

        /// <summary>
        /// Sends only when the stored on state is exactly 1, while leftOnChanged treats any nonzero
        /// value as on.
        /// </summary>
        public void leftValueChanged(float value)
        {
            BusLeftValueCurrent = value;
            if (LeftBusOnCurrent == 1)
            {
                uint gainindex;
                BusGainMap.TryGetValue(value, out gainindex);
                BusLeftValueParameter.DataIndex = gainindex;
                BusLeftValueParameter.UpdateFpga();
            }
        }

        /// <summary>
        /// Sets only the gain driver's module ID; the source driver keeps its earlier one.
        /// </summary>
        public void SetModuleID(uint id)
        {
            BusLeftValueParameter.ModuleID = id;
        }

        /// <summary>
        /// ModuleID here is this driver's inherited property, not the ones set in SetParameterIDs.
        /// Modules 640 to 642 keep their address.
        /// </summary>
        public void UpdateMatrixSend(int newMtx)
        {
            if ((ModuleID == 640) || (ModuleID == 641) || (ModuleID == 642))
            {
                return;
            }
            else
            {
                ushort BusFpgaAddr = (ushort)BusLeftValueParameter.FpgaGainAddr;
                // Keeps the high byte and replaces the low byte with newMtx. Example: 0x1234 with
                // newMtx 7 gives 0x1207.
                BusFpgaAddr = (ushort)(BusFpgaAddr & 0xFF00);
                ushort Mtx = (ushort)BusLeftValueParameter.FpgaGainAddr;
                Mtx = (ushort)(Mtx & 0x00FF); 
                Mtx = (ushort)newMtx;
                BusLeftValueParameter.FpgaGainAddr = (ushort)(BusFpgaAddr | (ushort)Mtx);
            }
        }

        /// <summary>
        /// The ModuleID parameter hides the inherited property inside this method.
        /// </summary>
        public void SetParameterIDs(ushort BusNumber, ushort ModuleID, DspParameterIDs BusLeft, DspParameterIDs BusLeftSource)
        {
            BusLeftValueParameter.ParameterID = (uint)BusLeft;
            BusLeftSourceParameter.ParameterID = (uint)BusLeftSource;
            BusLeftValueParameter.ModuleID = ModuleID;
            BusLeftSourceParameter.ModuleID = ModuleID;

            // Modules 640 to 642 use LCR matrix gain data with offset ModuleID - 640. Others use
            // aux-to-matrix data with offset ModuleID - 643. Example: 641 gives +1, and 650 gives
            // +7.
            if (ModuleID == 640 || ModuleID == 641 ||
                ModuleID == 642)

            {
                BusLeftValueParameter.FpgaMixerBlockNo = getDspLcrMatrixGaindata(BusNumber).m_MixerBlock;
                BusLeftValueParameter.FpgaMixerNumber = getDspLcrMatrixGaindata(BusNumber).m_MixerNumber;
                BusLeftValueParameter.FpgaGainAddr = (ushort)(getDspLcrMatrixGaindata(BusNumber).GainAddress
                                                                + (BusLeftValueParameter.ModuleID - 640u));
            }
            else
            {
                BusLeftValueParameter.FpgaMixerBlockNo = getDspAuxToMatrixGaindata(BusNumber).m_MixerBlock;
                BusLeftValueParameter.FpgaMixerNumber = getDspAuxToMatrixGaindata(BusNumber).m_MixerNumber;
                BusLeftValueParameter.FpgaGainAddr = (ushort)(getDspAuxToMatrixGaindata(BusNumber).GainAddress
                                                                + (BusLeftValueParameter.ModuleID - 640u - 3u));
            }
        }
    }
}
