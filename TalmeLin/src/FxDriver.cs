/*
 * Drives single effect parameters on a native DSP. Each instance holds a value (RealValue, from
 * the base class) and a gain type. UpdateSmFx converts the value through CalcGain and pushes it
 * with the native SetPar call. CalcGain turns a decibel setting into a scaled linear factor for
 * the gain types, or passes the value through for GAIN_Not_Used. The first instance constructed
 * also fills a static table that numbers effect parameters from 1, and every later instance shares
 * that table.
 */
namespace TalmeLin
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Microsoft.Practices.EnterpriseLibrary.Logging;

    using GalritraClassLib.Properties;

    public class FxDriver : DspDriver
    {
        /// <summary>
        /// Each member's numeric value is also the index into vGainCoeffData that CalcGain uses, so
        /// the enum order and the table order must stay in step.
        /// </summary>
        public enum GainTypes : short
        {
            GAIN_TYPE_MASTER = 0,
            GAIN_TYPE_GEQ = 1,
            GAIN_TYPE_INPUT = 2,
            GAIN_TYPE_OUTPUT = 3,
            GAIN_Not_Used = 4
        }

        /// <summary>
        /// Selects the conversion UpdateSmFx applies. The constructor sets GAIN_Not_Used, so an
        /// instance whose type is never changed sends RealValue unchanged.
        /// </summary>
        public GainTypes DspGainType { get; set; }

        /// <summary>
        /// Multipliers indexed by GainTypes: MASTER and GEQ use 1.0, and INPUT and OUTPUT use a
        /// very small and a very large factor. The last entry, 0.0, never reaches the result,
        /// because CalcGain replaces the product with the raw setting for GAIN_Not_Used.
        /// </summary>
        private float[] vGainCoeffData = new[]
                                        {
                                            1.0f, 1.0f, 4.656613E-10f, 2147483648.0f,
                                            0.0f
                                        };

        /// <summary>
        /// Effect parameters, mapped to their DSP parameter index
        /// </summary>
        public static Dictionary<SoMixFx, int> SoMixFxParaMap;

        /// <summary>
        /// The map is static and filled only while it is null, so the additions run once, for the
        /// first instance. Dictionary.Add throws on a repeated key, so listing an effect twice
        /// makes that first construction fail.
        /// </summary>
        public FxDriver()
        {
            DspGainType = GainTypes.GAIN_Not_Used;

            // ------------- SoMix Effect Parameters-----------------------------------------------------
            if (SoMixFxParaMap == null)
            {
                SoMixFxParaMap = new Dictionary<SoMixFx, int>();
                // Indices start at 1 and follow the order of the Add calls, not the numeric key.
                // Keys 0 to 37 get 1 to 38, and key 46 gets 39. Inserting a line shifts every
                // index after it.
                int index = 1;

                // Fx Effects
                SoMixFxParaMap.Add((SoMixFx)0, index++);
                SoMixFxParaMap.Add((SoMixFx)1, index++);
                SoMixFxParaMap.Add((SoMixFx)2, index++);
                SoMixFxParaMap.Add((SoMixFx)3, index++);
                SoMixFxParaMap.Add((SoMixFx)4, index++);
                SoMixFxParaMap.Add((SoMixFx)5, index++);
                SoMixFxParaMap.Add((SoMixFx)6, index++);
                SoMixFxParaMap.Add((SoMixFx)7, index++);
                SoMixFxParaMap.Add((SoMixFx)8, index++);
                SoMixFxParaMap.Add((SoMixFx)9, index++);
                SoMixFxParaMap.Add((SoMixFx)10, index++);
                SoMixFxParaMap.Add((SoMixFx)11, index++);
                SoMixFxParaMap.Add((SoMixFx)12, index++);
                SoMixFxParaMap.Add((SoMixFx)13, index++);
                SoMixFxParaMap.Add((SoMixFx)14, index++);
                SoMixFxParaMap.Add((SoMixFx)15, index++);
                SoMixFxParaMap.Add((SoMixFx)16, index++);
                SoMixFxParaMap.Add((SoMixFx)17, index++);
                SoMixFxParaMap.Add((SoMixFx)18, index++);
                SoMixFxParaMap.Add((SoMixFx)19, index++);
                SoMixFxParaMap.Add((SoMixFx)20, index++);
                SoMixFxParaMap.Add((SoMixFx)21, index++);
                SoMixFxParaMap.Add((SoMixFx)22, index++);
                SoMixFxParaMap.Add((SoMixFx)23, index++);
                SoMixFxParaMap.Add((SoMixFx)24, index++);
                SoMixFxParaMap.Add((SoMixFx)25, index++);
                SoMixFxParaMap.Add((SoMixFx)26, index++);
                SoMixFxParaMap.Add((SoMixFx)27, index++);
                SoMixFxParaMap.Add((SoMixFx)28, index++);
                SoMixFxParaMap.Add((SoMixFx)29, index++);
                SoMixFxParaMap.Add((SoMixFx)30, index++);
                SoMixFxParaMap.Add((SoMixFx)31, index++);
                SoMixFxParaMap.Add((SoMixFx)32, index++);
                SoMixFxParaMap.Add((SoMixFx)33, index++);
                SoMixFxParaMap.Add((SoMixFx)34, index++);
                SoMixFxParaMap.Add((SoMixFx)35, index++);
                SoMixFxParaMap.Add((SoMixFx)36, index++);
                SoMixFxParaMap.Add((SoMixFx)37, index++);
                SoMixFxParaMap.Add((SoMixFx)46, index++);
                SoMixFxParaMap.Add((SoMixFx)47, index++);
                SoMixFxParaMap.Add((SoMixFx)48, index++);
                SoMixFxParaMap.Add((SoMixFx)49, index++);
                SoMixFxParaMap.Add((SoMixFx)50, index++);
                SoMixFxParaMap.Add((SoMixFx)51, index++);
                SoMixFxParaMap.Add((SoMixFx)88, index++);
                SoMixFxParaMap.Add((SoMixFx)89, index++);
                SoMixFxParaMap.Add((SoMixFx)90, index++);
                SoMixFxParaMap.Add((SoMixFx)91, index++);
                SoMixFxParaMap.Add((SoMixFx)92, index++);
                SoMixFxParaMap.Add((SoMixFx)93, index++);
                SoMixFxParaMap.Add((SoMixFx)94, index++);
                SoMixFxParaMap.Add((SoMixFx)95, index++);
                SoMixFxParaMap.Add((SoMixFx)96, index++);
                SoMixFxParaMap.Add((SoMixFx)97, index++);
                SoMixFxParaMap.Add((SoMixFx)98, index++);
                SoMixFxParaMap.Add((SoMixFx)99, index++);
                SoMixFxParaMap.Add((SoMixFx)100, index++);
                SoMixFxParaMap.Add((SoMixFx)101, index++);
                SoMixFxParaMap.Add((SoMixFx)102, index++);
                SoMixFxParaMap.Add((SoMixFx)103, index++);
                SoMixFxParaMap.Add((SoMixFx)104, index++);
                SoMixFxParaMap.Add((SoMixFx)105, index++);
                SoMixFxParaMap.Add((SoMixFx)106, index++);
                SoMixFxParaMap.Add((SoMixFx)107, index++);
                SoMixFxParaMap.Add((SoMixFx)108, index++);
                // From here keys 119 to 125 alternate with 126 to 132, so each pair gets adjacent
                // indices: 119 gets 66, 126 gets 67 and 120 gets 68.
                SoMixFxParaMap.Add((SoMixFx)119, index++);
                SoMixFxParaMap.Add((SoMixFx)126, index++);
                SoMixFxParaMap.Add((SoMixFx)120, index++);
                SoMixFxParaMap.Add((SoMixFx)127, index++);
                SoMixFxParaMap.Add((SoMixFx)121, index++);
                SoMixFxParaMap.Add((SoMixFx)128, index++);
                SoMixFxParaMap.Add((SoMixFx)122, index++);
                SoMixFxParaMap.Add((SoMixFx)129, index++);
                SoMixFxParaMap.Add((SoMixFx)123, index++);
                SoMixFxParaMap.Add((SoMixFx)130, index++);
                SoMixFxParaMap.Add((SoMixFx)124, index++);
                SoMixFxParaMap.Add((SoMixFx)131, index++);
                SoMixFxParaMap.Add((SoMixFx)125, index++);
                SoMixFxParaMap.Add((SoMixFx)132, index++);
                SoMixFxParaMap.Add((SoMixFx)115, index++);
                SoMixFxParaMap.Add((SoMixFx)116, index++);
                SoMixFxParaMap.Add((SoMixFx)117, index++);
                SoMixFxParaMap.Add((SoMixFx)118, index++);
                SoMixFxParaMap.Add((SoMixFx)52, index++);
                SoMixFxParaMap.Add((SoMixFx)53, index++);
                SoMixFxParaMap.Add((SoMixFx)54, index++);
                SoMixFxParaMap.Add((SoMixFx)55, index++);
                SoMixFxParaMap.Add((SoMixFx)56, index++);
                SoMixFxParaMap.Add((SoMixFx)57, index++);
                SoMixFxParaMap.Add((SoMixFx)58, index++);
                SoMixFxParaMap.Add((SoMixFx)59, index++);
                SoMixFxParaMap.Add((SoMixFx)60, index++);
                SoMixFxParaMap.Add((SoMixFx)61, index++);
                SoMixFxParaMap.Add((SoMixFx)63, index++);
                SoMixFxParaMap.Add((SoMixFx)66, index++);
                SoMixFxParaMap.Add((SoMixFx)81, index++);
                SoMixFxParaMap.Add((SoMixFx)76, index++);
                SoMixFxParaMap.Add((SoMixFx)79, index++);
                SoMixFxParaMap.Add((SoMixFx)68, index++);
                SoMixFxParaMap.Add((SoMixFx)65, index++);
                SoMixFxParaMap.Add((SoMixFx)67, index++);
                SoMixFxParaMap.Add((SoMixFx)78, index++);
                SoMixFxParaMap.Add((SoMixFx)80, index++);
                SoMixFxParaMap.Add((SoMixFx)43, index++);
                SoMixFxParaMap.Add((SoMixFx)42, index++);
                SoMixFxParaMap.Add((SoMixFx)254, index++);
                SoMixFxParaMap.Add((SoMixFx)255, index++);
                SoMixFxParaMap.Add((SoMixFx)109, index++);
                SoMixFxParaMap.Add((SoMixFx)110, index++);
                SoMixFxParaMap.Add((SoMixFx)112, index++);
                // Last entry: key 113 gets index 111, the highest in the map, which holds 111
                // entries in all.
                SoMixFxParaMap.Add((SoMixFx)113, index++);
            }
        }

        /// <summary>
        /// Converts a decibel setting into the value sent to the DSP. 0.1151292546497023 is
        /// ln(10)/20, so the exponential equals 10^(fSetGain/20), which is then multiplied by the
        /// type's coefficient. For example, fSetGain = 6 with MASTER gives about 1.995, and with
        /// GEQ the same figure minus 1 gives about 0.995. iType must be one of the five declared
        /// values because it indexes a five-entry array.
        /// </summary>
        private float CalcGain(float fSetGain, GainTypes iType)
        {
            float value = (float)Math.Exp(0.1151292546497023f * fSetGain) * vGainCoeffData[(int)iType];

            // GEQ is sent as an offset from unity: 0 dB becomes 0, boosts become positive, and
            // cuts become values between -1 and 0.
            if (iType == GainTypes.GAIN_TYPE_GEQ)
            {
                value--;
            }
            else if (iType == GainTypes.GAIN_Not_Used)
            {
                // The computed product is discarded and the raw setting goes out. This is the path
                // for drivers that never change DspGainType, such as those in FxFilterDriver.
                value = fSetGain;
            }
            return value;
        }

        /// <summary>
        /// Sends the converted RealValue to the DSP parameter numbered by DspParameter. During a
        /// warm start (ConsoleWarmStart not equal to Switch_OFF) nothing is sent. RealValue stays
        /// set, so a later call such as FxFilterDriver.UpdateAllFilterParams can send it then.
        /// </summary>
        public void UpdateSmFx()
        {
            if (AudioDriver.ConsoleWarmStart == Galritra.Objects.BaseObject.Switch_OFF)
                EFX_SetPar((int)DspParameter, CalcGain(RealValue, DspGainType));
        }

        /// <summary>
        /// Native entry point SetPar in EFX_DSPInterface.dll, using the cdecl calling convention.
        /// The runtime resolves the DLL at the first call and throws there if it cannot be loaded.
        /// </summary>
        [DllImport("EFX_DSPInterface.dll", EntryPoint = "SetPar", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void EFX_SetPar(int id, float val);
    }
}
