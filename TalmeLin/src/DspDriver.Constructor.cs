/*
 * Packs a DSP module number and parameter number into one 32-bit word and sends that word, with a
 * float value, through SetPar. The constructor zeroes the packed fields and fills SoMixParaMap,
 * which gives each listed SoMixDsp value a consecutive integer starting at 1. The ModuleID and
 * ParameterID setters each write one 16-bit half of DspParameter, so the two can be set in either
 * order. UpdateSmDsp sends DspParameter and RealValue only while AudioDriver.ConsoleWarmStart
 * equals BaseObject.Switch_OFF. UpdateFpga does nothing at this level.
 */
using Galritra.Objects;
using System.Collections.Generic;

namespace TalmeLin
{
    public partial class DspDriver
    {
        /// <summary>
        /// Resets the packed parameter state, then fills SoMixParaMap if it is still null when this
        /// constructor runs.
        /// </summary>
        public DspDriver()
        {
            // All four start at zero, so DspParameter's two halves agree with ModuleID and
            // ParameterID until one of those setters runs.
            m_ModuleID = 0;
            m_ParameterID = 0;
            m_DataIndex = 0;
            m_DspParameter = 0;

            // The map is built only if it is null at this point; if it already holds entries, they
            // are kept as they are.
            if (SoMixParaMap == null)
            {
                SoMixParaMap = new Dictionary<SoMixDsp, int>();

                // Numbering starts at 1 and goes up by one per Add, so the number for each entry
                // depends only on its position in the list below.
                int index = 1;

                // NO_DSP gets 1, Out_DSP gets 2 and OutFader_DSP gets 3, continuing to 117 for the
                // last entry. Inserting, removing or reordering a line renumbers every entry after
                // it. Adding a key that is already present makes Dictionary.Add throw
                // ArgumentException, which aborts the constructor partway through the list.
                SoMixParaMap.Add(SoMixDsp.NO_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Out_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OutFader_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OutEqFrFLowQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OutEqFrFLowGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OutEqFrFHighQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OutEqFrFHighGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OdcFrFOut1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OdcFrFOut2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OutLevelMeterOffset_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.OutLevelMeterTauFactor_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Microphone1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Microphone2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.CustomizedNoise_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.HighFilter_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.HighFilterGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.HighFilterQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1LevelMeterOffset_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1LevelMeterTauFactor_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2LevelMeterOffset_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2LevelMeterTauFactor_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.LowFilterGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.LowFilterQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.LowFilter_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1EqFrFLowQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1EqFrFLowGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1EqFrFHighQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1EqFrFHighGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2EqFrFLowQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2EqFrFLowGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2EqFrFHighQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2EqFrFHighGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2FDE_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Noise_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.BandPassFilter_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.BandPassFilterGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.BandPassFilterQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.PresenceFilter_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.PresenceFilterGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.PresenceFilterQ_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_BalMicSig1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_BalMicSig2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_DynCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_Expander_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_HighCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_LimitGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_LowCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_LvlMtrOfs_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_LvlMtrTauFctr_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_PeakHold_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_BalMicSig1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_BalMicSig2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_DynCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_Expander_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_HighCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_LimitGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_LowCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_LvlMtrOfs_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_LvlMtrTauFctr_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2R_PeakHold_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_BalMicSig1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_BalMicSig2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_DynCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_Expander_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_HighCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_LimitGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_LowCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_LvlMtrOfs_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_LvlMtrTauFctr_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_PeakHold_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_BalMicSig1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_BalMicSig2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_DynCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_Expander_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_HighCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_LimitGain_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_LowCmp_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_LvlMtrOfs_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_LvlMtrTauFctr_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic2L_PeakHold_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic1Par1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic1Par1_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic2Par1_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1R_OutputLvl_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Noise_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Noise_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Noise_1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic1Par2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic1Par2_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic1Par2_1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic2Par2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic2Par2_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic2Par2_1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic2Par1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1R_Mic2Par1_1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic1Par1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic1Par1_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic2Par1_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mic1L_OutputLvl_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Noise_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Noise_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Noise_1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic1Par2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic1Par2_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic1Par2_1_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic2Par2_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic2Par2_0_DSP, index++);
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic2Par2_1_DSP, index++);
                // This is the 117th and last Add, so it gets 117 and index ends at 118.
                SoMixParaMap.Add(SoMixDsp.Mixer1L_Mic2Par1_DSP, index++);
            }
        }

        #region Properties
        /// <summary>
        /// Holds an index kept to 11 bits, so stored values stay in the range 0 to 2047.
        /// </summary>
        public virtual uint DataIndex
        {
            get
            {
                return m_DataIndex;
            }
            set
            {
                // Only the low 11 bits are kept. For example, 0x0805 (2053) is stored as 5 and
                // higher bits are dropped without any error.
                m_DataIndex = value & 0x07FF;
            }
        }
        /// <summary>
        /// Packed word with the module number in bits 16 to 31 and the parameter number in bits 0
        /// to 15. It is built by the ModuleID and ParameterID setters.
        /// </summary>
        public uint DspParameter
        {
            get
            {
                return m_DspParameter;
            }
            set
            {
                // A direct assignment replaces the whole word but does not update m_ModuleID or
                // m_ParameterID, so those getters can then disagree with the packed value.
                m_DspParameter = value;
            }
        }
        /// <summary>
        /// Module number, kept to 16 bits and mirrored into the high half of DspParameter.
        /// </summary>
        public uint ModuleID
        {
            get
            {
                return m_ModuleID;
            }
            set
            {
                // Anything above 16 bits is dropped, so a value of 0x10012 is stored as 0x12.
                m_ModuleID = value & 0xFFFF;
                // Clearing the high half first and keeping the parameter bits lets a new module
                // replace the old one instead of being ORed onto it.
                m_DspParameter &= 0xFFFF;
                // With ModuleID 0x12 and ParameterID 0x34 in either order, DspParameter becomes
                // 0x00120034.
                m_DspParameter |= (m_ModuleID << 16);
            }
        }
        /// <summary>
        /// Parameter number, kept to 16 bits and mirrored into the low half of DspParameter.
        /// </summary>
        public uint ParameterID
        {
            get
            {
                return m_ParameterID;
            }
            set
            {
                m_ParameterID = value & 0xFFFF;
                // Clearing only the low half keeps the module bits that the ModuleID setter placed
                // in the high half.
                m_DspParameter &= 0xFFFF0000;
                m_DspParameter |= m_ParameterID;
            }
        }
        /// <summary>
        /// Value sent together with DspParameter by UpdateSmDsp. The constructor does not reset it.
        /// </summary>
        public float RealValue
        {
            get
            {
                return m_RealValue;
            }
            set
            {
                m_RealValue = value;
            }
        }
        #endregion

        /// <summary>
        /// Empty at this level, so calling it does nothing unless a derived class overrides it.
        /// </summary>
        public virtual void UpdateFpga() { }

        /// <summary>
        /// Sends the current packed parameter and RealValue. While the warm-start switch is not
        /// off, the call returns without sending anything.
        /// </summary>
        public void UpdateSmDsp()
        {
            // The uint-to-int cast keeps the same bits. In an unchecked context, a module number
            // of 0x8000 or more makes the int passed to SetPar negative.
            if (AudioDriver.ConsoleWarmStart == BaseObject.Switch_OFF)
            {
                // send new parameter & value to DSP
                SetPar((int)DspParameter, RealValue);
            }
        }
    }
}
