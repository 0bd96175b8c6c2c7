/*
 * Builds a DSP parameter command. The constructor zeroes the module, parameter, data index and
 * packed parameter fields. If SoMixParaMap does not exist yet, it fills it with SoMixDsp entries
 * numbered from 1 in the order they are added. ModuleID and ParameterID each keep 16 bits and
 * write them into the upper and lower halves of the packed DspParameter, so either can be set
 * first without disturbing the other. UpdateSmDsp sends that packed word with RealValue through
 * SetPar, but only while AudioDriver.ConsoleWarmStart is at Switch_OFF. DataIndex is masked to 11
 * bits, and UpdateFpga is empty here but virtual, so a derived class can override it.
 */
using System;
using System.Collections.Generic;
using Galritra.Diagnostics.Core;
using Galritra.Events;
using TalmeLin;

namespace TalmeLin
{
    public partial class DspDriver
    {
        /// <summary>
        /// Every ID starts at zero, so DspParameter stays 0 until ModuleID or ParameterID is set.
        /// RealValue is not assigned here.
        /// </summary>
        public DspDriver()
        {
            m_ModuleID = 0;
            m_ParameterID = 0;

            m_DataIndex = 0;
            m_DspParameter = 0;

            // parameter ID depending on index:
            if (SoMixParaMap == null)
            {
                // The map is built only when the field is null, so a map that already exists is
                // left as it is and is not renumbered by later constructions.
                SoMixParaMap = new Dictionary<SoMixDsp, Int32>();
                // Numbering starts at 1 and rises by one per Add, so each id is the entry's
                // position in the list below: CHENBYP__CHENBYPASS gets 1 and CHENFADERA__CHFADERA
                // gets 2.
                int index = 1;
                // Because ids come from position, inserting, removing or reordering any line
                // renumbers every entry after it. Dictionary.Add throws ArgumentException if the
                // same key is added twice.
                SoMixParaMap.Add(SoMixDsp.CHENBYP__CHENBYPASS, index++);
                SoMixParaMap.Add(SoMixDsp.CHENFADERA__CHFADERA, index++);
                SoMixParaMap.Add(SoMixDsp.CHENFADERB__CHFADERB, index++);
                SoMixParaMap.Add(SoMixDsp.CHENMUTE__CHENMUTE, index++);
                SoMixParaMap.Add(SoMixDsp.CHENPFLS__CHENPFLSTO, index++);
                SoMixParaMap.Add(SoMixDsp.CHENSEL__SOURCESELECT, index++);
                SoMixParaMap.Add(SoMixDsp.CHREP1GAIN__HPMICGAIN, index++);
                SoMixParaMap.Add(SoMixDsp.CHREP1SEL1__HMICSEL1, index++);
                SoMixParaMap.Add(SoMixDsp.CHREP1SEL2__HMICSEL2, index++);
                SoMixParaMap.Add(SoMixDsp.CHREP1SEL3__HMICSEL3, index++);
                SoMixParaMap.Add(SoMixDsp.CHREPFL1__HMICTESTLR, index++);
                SoMixParaMap.Add(SoMixDsp.CHREPFL2__HMICTESTA, index++);
                SoMixParaMap.Add(SoMixDsp.CHRRXGAIN__RXLVL, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL1, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL2, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL3, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL4, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL5, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL6, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL7, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL8, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL9, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL10, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL11, index++);
                SoMixParaMap.Add(SoMixDsp.HCHMIXER__ENABLELEVEL12, index++);
                // Counting on from the entries above, MICTEST__TESTENABLE gets 26 and
                // NORMLEVEL__NORMALLEVL100 gets 27.
                SoMixParaMap.Add(SoMixDsp.MICTEST__TESTENABLE, index++);
                SoMixParaMap.Add(SoMixDsp.NORMLEVEL__NORMALLEVL100, index++);
                SoMixParaMap.Add(SoMixDsp.PFLCHSEL__PFLONA, index++);
                SoMixParaMap.Add(SoMixDsp.PFLCHSEL__PFLONB, index++);
                SoMixParaMap.Add(SoMixDsp.PFLCHSEL__PFLONC, index++);
                SoMixParaMap.Add(SoMixDsp.EXT1_FADER_ON__SELECT1, index++);
                SoMixParaMap.Add(SoMixDsp.EXT1_FADER_ON__SELECT2, index++);
                SoMixParaMap.Add(SoMixDsp.EXT1_FADER_ON__SELECT3, index++);
                // The four PRINT groups each hold 21 consecutive entries: PRINT1 takes 34 to 54,
                // PRINT2 55 to 75, PRINT3 76 to 96 and PRINT4 97 to 117.
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT11, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT12, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT13, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT14, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT15, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT16, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT17, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT18, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT19, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT110, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT111, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT112, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT113, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT114, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT115, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT116, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT117, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT118, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT119, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT120, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT1__PRINT121, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT21, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT22, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT23, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT24, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT25, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT26, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT27, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT28, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT29, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT210, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT211, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT212, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT213, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT214, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT215, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT216, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT217, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT218, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT219, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT220, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT2__PRINT221, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT31, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT32, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT33, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT34, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT35, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT36, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT37, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT38, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT39, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT310, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT311, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT312, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT313, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT314, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT315, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT316, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT317, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT318, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT319, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT320, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT3__PRINT321, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT41, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT42, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT43, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT44, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT45, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT46, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT47, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT48, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT49, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT410, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT411, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT412, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT413, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT414, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT415, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT416, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT417, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT418, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT419, index++);
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT420, index++);
                // The last entry gets 117, so the map holds 117 entries. index is left at 118 and
                // is not read again.
                SoMixParaMap.Add(SoMixDsp.PRINT4__PRINT421, index++);
            }
        }

        /// <summary>
        /// Virtual, so a derived class may replace the masking below.
        /// </summary>
        public virtual UInt32 DataIndex
        {
            get { return m_DataIndex; }
            set
            {
                // Keeps only the low 11 bits, so the setter stores 0 to 2047 and larger values
                // wrap: 2050 (0x802) is stored as 2.
                m_DataIndex = value & 0x000007ff;
            }
        }

        /// <summary>
        /// Setting the packed word directly does not update m_ModuleID or m_ParameterID, so
        /// afterwards the ModuleID and ParameterID getters can disagree with the halves of
        /// DspParameter.
        /// </summary>
        public UInt32 DspParameter
        {
            get { return m_DspParameter; }
            set
            {
                m_DspParameter = value;
            }
        }

        /// <summary>
        /// The DSP Module to receive the transfer
        /// </summary> 
        public UInt32 ModuleID
        {
            get { return m_ModuleID; }
            set
            {
                // Keeps the low 16 bits of the module ID, clears the upper half of DspParameter
                // and puts the ID there, leaving the parameter half alone. With DspParameter at
                // 0x0000_0007, setting ModuleID to 0x12345 stores 0x2345 and makes DspParameter
                // 0x2345_0007.
                m_ModuleID = value & 0xFFFF;
                m_DspParameter &= 0xFFFF;
                m_DspParameter |= m_ModuleID << 16;
            }
        }

        /// <summary>
        /// The DSP Parameter to receive the data
        /// </summary> 
        public UInt32 ParameterID
        {
            get { return m_ParameterID; }
            set
            {
                // Same pattern for the lower half: mask to 16 bits, clear bits 0 to 15, OR the ID
                // in. Continuing the example, ParameterID 0x1ABCD stores 0xABCD and DspParameter
                // becomes 0x2345_ABCD.
                m_ParameterID = value & 0xFFFF;
                m_DspParameter &= 0xFFFF0000;
                m_DspParameter |= m_ParameterID;
            }
        }

        /// <summary>
        /// Plain stored value, read by UpdateSmDsp and passed with DspParameter to SetPar.
        /// </summary>
        public float RealValue
        {
            get { return m_RealValue; }
            set { m_RealValue = value; }
        }

        /// <summary>
        /// Empty here, so calling it on this class has no effect.
        /// </summary>
        public virtual void UpdateFpga()
        {
        }
               
        public void UpdateSmDsp()
        {
            // The send is skipped unless ConsoleWarmStart equals Switch_OFF. Nothing is queued or
            // retried here, so a later call is needed once the switch changes.
            if (AudioDriver.ConsoleWarmStart == Galritra.Objects.BaseObject.Switch_OFF)
            {

                // The cast reinterprets the packed word as a signed int. A module ID of 0x8000 or
                // above therefore yields a negative argument in the default unchecked context,
                // while 0x2345_ABCD stays positive.
                SetPar((int)DspParameter, RealValue);
            }
        }        
    }
}
