/*
 * Holds the static lookup tables for FPGA gain, routing and patching, and for DSP parameter
 * conversion, with one set of tables for each supported output-channel count (24, 30, 48, 54, 56
 * and 62). Every getter reads Galritra.Objects.BaseObject.MaxOutputChannels at call time and
 * indexes the matching set, so that count and the tables must be assigned before the first lookup.
 * Changing the count redirects all later lookups. Most getters throw ArgumentException for any
 * other count, while the monitor, bus-monitor and output-channel getters fall back to a default
 * table. Name decoders turn mixer and DSP addresses into labels for logging, and a stack-dump
 * helper writes through the Enterprise Library Logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using SharedResources;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    public partial class DspDriver : Galritra.Objects.BaseObject
    {
       /// <summary>
       /// Native entry point in DSPInterface.dll, marshalled with the cdecl convention, so the
       /// exported function must also be cdecl or the stack is unbalanced after each call. Both
       /// arguments pass by value. The DLL is loaded on the first call, and a missing DLL or export
       /// only shows up then, as DllNotFoundException or EntryPointNotFoundException.
       /// </summary>
       [DllImport("DSPInterface.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetPar(int id, float val);
               
        /// <summary>
        /// Per-instance state: each DspDriver object carries its own copy of these fields. The
        /// static tables below exist once and are shared by every instance.
        /// </summary>
        private uint m_DataIndex;

        private uint m_DspParameter;
        private uint m_ModuleID;
        private uint m_ParameterID;
        private float m_RealValue;

        /// <summary>
        /// Plain auto-properties with no validation. As bytes, both mixer fields are limited to 0
        /// through 255, so a larger int must be cast down by the caller and wraps on the way.
        /// </summary>
        public byte FpgaMixerNumber
        {
            get;
            set;
        }

        public byte FpgaMixerBlockNo
        {
            get;
            set;
        }
        /// <summary>
        /// Unsigned 16-bit address, range 0 through 65535, stored per instance without any range
        /// check.
        /// </summary>
        public ushort FpgaGainAddr
        {
            get;
            set;
        }

        /// <summary>
        /// Table set for 24 outputs. This group and the five that follow share the same field
        /// layout, and each getter picks one group by MaxOutputChannels. Being static, these fields
        /// are shared by all instances and stay null until assigned, so a getter that reaches an
        /// unassigned array throws NullReferenceException.
        /// </summary>
        private static ushort FpgaLcrOffet24;
        private static FgpaGainData[] DspLcrMatrixGaindata24;
        private static ushort FpgaAuxOffet24;
        private static FgpaGainData[] DspAuxToMatrixGaindata24;
        private static FgpaGainData[] DspOpPanGaindata24;
        private static FgpaGainData[] DspBusGaindata24;
        private static ushort[] DspOutputMapping24;
        private static ushort[] DspOutputChannelMappings24;
        private static ushort FpgaLcrMonitorOffset24;
        private static FgpaGainData[] FgpaLcrMonitorGainData24;
        private static ushort FpgaMtxOffet24;
        /// <summary>
        /// Unlike its neighbours, this field is public, so callers can read the 24-output table
        /// directly and bypass getDspMtxToMonGaindata. The same holds in the 30, 48 and 54 groups,
        /// while the 56 and 62 groups keep it private.
        /// </summary>
        public static FgpaGainData[] DspMtxToMonGaindata24;
        private static FgpaGainData[] DspMatrixGaindata24;
        private static BusToMixerData[] BusToMixerAndBlock24;
        private static ushort[] full_128in_sport_rom24;
        
        #region  ArrayDefinition for 30 Input Channels

        /// <summary>
        /// Same layout as the 24-output group, selected when MaxOutputChannels is 30. Monitor
        /// lookups for this count use the WithOut_LCR table shape.
        /// </summary>
        private static ushort FpgaLcrOffet30;
        private static FgpaGainData[] DspLcrMatrixGaindata30;
        private static ushort FpgaAuxOffet30;
        private static FgpaGainData[] DspAuxToMatrixGaindata30;
        private static FgpaGainData[] DspOpPanGaindata30;
        private static FgpaGainData[] DspBusGaindata30;
        private static ushort[] DspOutputMapping30;
        private static ushort[] DspOutputChannelMappings30;
        private static ushort FpgaLcrMonitorOffset30;
        private static FgpaGainData[] FgpaLcrMonitorGainData30;
        private static ushort FpgaMtxOffet30;
        public static FgpaGainData[] DspMtxToMonGaindata30;
        private static FgpaGainData[] DspMatrixGaindata30;
        private static BusToMixerData[] BusToMixerAndBlock30;
        private static ushort[] full_128in_sport_rom30;

        #endregion

        #region  ArrayDefinition for 48 Input Channels

        /// <summary>
        /// Same layout, selected when MaxOutputChannels is 48. Monitor lookups for this count use
        /// the With_LCR table shape, as for 24 and 56.
        /// </summary>
        private static ushort FpgaLcrOffet48;
        private static FgpaGainData[] DspLcrMatrixGaindata48;
        private static ushort FpgaAuxOffet48;
        private static FgpaGainData[] DspAuxToMatrixGaindata48;
        private static FgpaGainData[] DspOpPanGaindata48;
        private static FgpaGainData[] DspBusGaindata48;
        private static ushort[] DspOutputMapping48;
        private static ushort[] DspOutputChannelMappings48;
        private static ushort FpgaLcrMonitorOffset48;
        private static FgpaGainData[] FgpaLcrMonitorGainData48;
        private static ushort FpgaMtxOffet48;
        public static FgpaGainData[] DspMtxToMonGaindata48;
        private static FgpaGainData[] DspMatrixGaindata48;
        private static BusToMixerData[] BusToMixerAndBlock48;
        private static ushort[] full_128in_sport_rom48;

        #endregion

        #region  ArrayDefinition for 54 Input Channels

        /// <summary>
        /// Same layout, selected when MaxOutputChannels is 54. Monitor lookups use the WithOut_LCR
        /// shape, and the bus-monitor getters pick the 54-specific NoLCR tables.
        /// </summary>
        private static ushort FpgaLcrOffet54;
        private static FgpaGainData[] DspLcrMatrixGaindata54;
        private static ushort FpgaAuxOffet54;
        private static FgpaGainData[] DspAuxToMatrixGaindata54;
        private static FgpaGainData[] DspOpPanGaindata54;
        private static FgpaGainData[] DspBusGaindata54;
        private static ushort[] DspOutputMapping54;
        private static ushort[] DspOutputChannelMappings54;
        private static ushort FpgaLcrMonitorOffset54;
        private static FgpaGainData[] FgpaLcrMonitorGainData54;
        private static ushort FpgaMtxOffet54;
        public static FgpaGainData[] DspMtxToMonGaindata54;
        private static FgpaGainData[] DspMatrixGaindata54;
        private static BusToMixerData[] BusToMixerAndBlock54;
        private static ushort[] full_128in_sport_rom54;

        #endregion

        #region  ArrayDefinition for 56 Input Channels

        /// <summary>
        /// Same layout, selected when MaxOutputChannels is 56. Its sport ROM array is also the one
        /// whose length getfull_sport_rom_lenght reports for every configuration.
        /// </summary>
        private static ushort FpgaLcrOffet56;
        private static FgpaGainData[] DspLcrMatrixGaindata56;
        private static ushort FpgaAuxOffet56;
        private static FgpaGainData[] DspAuxToMatrixGaindata56;
        private static FgpaGainData[] DspOpPanGaindata56;
        private static FgpaGainData[] DspBusGaindata56;
        private static ushort[] DspOutputMapping56;
        private static ushort[] DspOutputChannelMappings56;
        private static ushort FpgaLcrMonitorOffset56;
        private static FgpaGainData[] FgpaLcrMonitorGainData56;
        private static ushort FpgaMtxOffet56;
        private static FgpaGainData[] DspMtxToMonGaindata56;
        private static FgpaGainData[] DspMatrixGaindata56;
        private static BusToMixerData[] BusToMixerAndBlock56;
        private static ushort[] full_128in_sport_rom56;

        #endregion

        #region  ArrayDefinition for 62 Input Channels

        /// <summary>
        /// Same layout, selected when MaxOutputChannels is 62. Monitor lookups use the WithOut_LCR
        /// shape, and the bus-monitor getters pick the 62-specific NoLCR tables.
        /// </summary>
        private static ushort FpgaLcrOffet62;
        private static FgpaGainData[] DspLcrMatrixGaindata62;
        private static ushort FpgaAuxOffet62;
        private static FgpaGainData[] DspAuxToMatrixGaindata62;
        private static FgpaGainData[] DspOpPanGaindata62;
        private static FgpaGainData[] DspBusGaindata62;
        private static ushort[] DspOutputMapping62;
        private static ushort[] DspOutputChannelMappings62;
        private static ushort FpgaLcrMonitorOffset62;
        private static FgpaGainData[] FgpaLcrMonitorGainData62;
        private static ushort FpgaMtxOffet62;
        private static FgpaGainData[] DspMtxToMonGaindata62;
        private static FgpaGainData[] DspMatrixGaindata62;
        private static BusToMixerData[] BusToMixerAndBlock62;
        private static ushort[] full_128in_sport_rom62;

        #endregion

        /// <summary>
        /// Getting the Size of the Fpga signal Patching 
        /// </summary>
        public static ushort getfull_sport_rom_lenght()
        {
            // With the assumption here that all the arrys are the same lenght
            return (ushort)full_128in_sport_rom56.Length;
        }

        /// <summary>
        /// Dsp Lcr Matrix Gaindata
        /// </summary>
        public static FgpaGainData getDspLcrMatrixGaindata(ushort Index)
        {
            // Returns one element of the LCR matrix gain table for the active output count. Index
            // is a ushort, so it cannot be negative, but any value at or past the selected array's
            // length throws IndexOutOfRangeException.
            FgpaGainData temp;

            // Example: with MaxOutputChannels 48 and Index 3, the result is
            // DspLcrMatrixGaindata48[3]. A count of 40 matches no case and reaches the default
            // branch without Index being used.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = DspLcrMatrixGaindata56[Index];
                    break;

                case 62:
                    temp = DspLcrMatrixGaindata62[Index];
                    break;

                case 48:
                    temp = DspLcrMatrixGaindata48[Index];
                    break;

                case 54:
                    temp = DspLcrMatrixGaindata54[Index];
                    break;

                case 30:
                    temp = DspLcrMatrixGaindata30[Index];
                    break;

                case 24:
                    temp = DspLcrMatrixGaindata24[Index];
                    break;

                default:
                    // Raised only when the output count is none of the six supported values. The
                    // message does not name Index, because Index plays no part in this branch.
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }

        /// <summary>
        /// Dsp AUX To Matrix Gaindata
        /// </summary>
        public static FgpaGainData getDspAuxToMatrixGaindata(ushort Index)
        {
            // Same dispatch as getDspLcrMatrixGaindata, over the AUX-to-matrix tables. The cases
            // are listed in a different order, but a switch matches on value, so the order does
            // not change the result.
            FgpaGainData temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = DspAuxToMatrixGaindata56[Index];
                    break;

                case 62:
                    temp = DspAuxToMatrixGaindata62[Index];
                    break;

                case 48:
                    temp = DspAuxToMatrixGaindata48[Index];
                    break;

                case 54:
                    temp = DspAuxToMatrixGaindata54[Index];
                    break;

                case 24:
                    temp = DspAuxToMatrixGaindata24[Index];
                    break;

                case 30:
                    temp = DspAuxToMatrixGaindata30[Index];
                    break;



                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }

        /// <summary>
        /// Dsp Op Pan Gain data
        /// </summary>
        public static void getDspOpPanGaindataArray(out FgpaGainData[] array)
        {
                        
            // Hands back the whole table instead of one element. Arrays are reference types, so
            // the out parameter receives the shared static array itself, and any element the
            // caller writes changes what every later lookup sees. If the count is unsupported, the
            // throw happens before assignment and the caller's variable keeps its previous value.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    array = DspOpPanGaindata56;
                    break;

                case 62:
                    array = DspOpPanGaindata62;
                    break;

                case 48:
                    array = DspOpPanGaindata48;
                    break;

                case 54:
                    array = DspOpPanGaindata54;
                    break;

                case 24:
                    array = DspOpPanGaindata24;
                    break;

                case 30:
                    array = DspOpPanGaindata30;
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            
        }
        /// <summary>
        /// Dsp Bus Gaindata
        /// </summary>
        public static FgpaGainData getDspBusGaindata(ushort Index)
        {
            // Element lookup over the bus gain tables, with the same failure rules as the other
            // single-element getters: an unsupported count throws ArgumentException, and an
            // out-of-range Index throws IndexOutOfRangeException.
            FgpaGainData temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = DspBusGaindata56[Index];
                    break;

                case 62:
                    temp = DspBusGaindata62[Index];
                    break;

                case 48:
                    temp = DspBusGaindata48[Index];
                    break;

                case 54:
                    temp = DspBusGaindata54[Index];
                    break;

                case 24:
                    temp = DspBusGaindata24[Index];
                    break;

                case 30:
                    temp = DspBusGaindata30[Index];
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }

        /// <summary>
        /// Dsp OutputMapping
        /// </summary>
        public static ushort getDspOutputMapping(ushort Index)
        {
            // Reads the DspOutputMapping family only. DspOutputChannelMappings and the public
            // FpgaOutputChannelMappings are separate arrays with their own getters. Example: with
            // MaxOutputChannels 62 and Index 0, the result is DspOutputMapping62[0].
            ushort temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = DspOutputMapping56[Index];
                    break;

                case 62:
                    temp = DspOutputMapping62[Index];
                    break;

                case 48:
                    temp = DspOutputMapping48[Index];
                    break;

                case 54:
                    temp = DspOutputMapping54[Index];
                    break;

                case 24:
                    temp = DspOutputMapping24[Index];
                    break;

                case 30:
                    temp = DspOutputMapping30[Index];
                    break;

                 
                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }

        /// <summary>
        /// Dsp Output Channel Mappings
        /// </summary>
        public static ushort getDspOutputChannelMappings(ushort Index)
        {
            // Reads DspOutputChannelMappings, a different family from the
            // FpgaOutputChannelMappings arrays returned whole by getFpgaOutputChannelMappings.
            // Unlike that method, this one has no fallback table and throws on an unsupported
            // count.
            ushort temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = DspOutputChannelMappings56[Index];
                    break;

                case 62:
                    temp = DspOutputChannelMappings62[Index];
                    break;

                case 48:
                    temp = DspOutputChannelMappings48[Index];
                    break;

                case 54:
                    temp = DspOutputChannelMappings54[Index];
                    break;

                case 24:
                    temp = DspOutputChannelMappings24[Index];
                    break;

                case 30:
                    temp = DspOutputChannelMappings30[Index];
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }

        /// <summary>
        /// Single-element counterpart of getFgpaLcrMonitorGainDataArray. Both select the same table
        /// for a given count, so element i returned here equals element i of the array that method
        /// hands back.
        /// </summary>
        public static FgpaGainData getFgpaLcrMonitorGainData(ushort Index)
        {
            FgpaGainData temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = FgpaLcrMonitorGainData56[Index];
                    break;

                case 62:
                    temp = FgpaLcrMonitorGainData62[Index];
                    break;

                case 48:
                    temp = FgpaLcrMonitorGainData48[Index];
                    break;

                case 54:
                    temp = FgpaLcrMonitorGainData54[Index];
                    break;

                case 24:
                    temp = FgpaLcrMonitorGainData24[Index];
                    break;

                case 30:
                    temp = FgpaLcrMonitorGainData30[Index];
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }


        /// <summary>
        /// FgpaLcr gain
        /// </summary>
        public static void getFgpaLcrMonitorGainDataArray(out FgpaGainData[] array)
        {
            
            // Whole-table form. The caller gets the shared static array itself, so iteration sees
            // the full length of the active table, and any write into it is visible to
            // getFgpaLcrMonitorGainData.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    array = FgpaLcrMonitorGainData56;
                    break;

                case 62:
                    array = FgpaLcrMonitorGainData62;
                    break;

                case 48:
                    array = FgpaLcrMonitorGainData48;
                    break;

                case 54:
                    array = FgpaLcrMonitorGainData54;
                    break;

                case 24:
                    array = FgpaLcrMonitorGainData24;
                    break;

                case 30:
                    array = FgpaLcrMonitorGainData30;
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            
        }

        /// <summary>
        /// Dsp Matrix Gaindata
        /// </summary>
        public static FgpaGainData getDspMatrixGaindata(ushort Index)
        {
            // Element lookup into the matrix gain table of the active configuration. Selection and
            // failure rules match getDspLcrMatrixGaindata, but the tables are distinct from the
            // LCR and AUX matrix tables.
            FgpaGainData temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = DspMatrixGaindata56[Index];
                    break;

                case 62:
                    temp = DspMatrixGaindata62[Index];
                    break;

                case 48:
                    temp = DspMatrixGaindata48[Index];
                    break;

                case 54:
                    temp = DspMatrixGaindata54[Index];
                    break;

                case 24:
                    temp = DspMatrixGaindata24[Index];
                    break;

                case 30:
                    temp = DspMatrixGaindata30[Index];
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }

        /// <summary>
        /// Bus To Mixer And Block data
        /// </summary>
        public static BusToMixerData getBusToMixerAndBlock(ushort Index)
        {
            // Returns a BusToMixerData record rather than gain data, but selection and failure
            // work the same way. The cases run in ascending order here, which has no effect on
            // which table is chosen.
            BusToMixerData temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {

                case 24:
                    temp = BusToMixerAndBlock24[Index];
                    break;

                case 30:
                    temp = BusToMixerAndBlock30[Index];
                    break;
                case 48:
                    temp = BusToMixerAndBlock48[Index];
                    break;

                case 54:
                    temp = BusToMixerAndBlock54[Index];
                    break;

                case 56:
                    temp = BusToMixerAndBlock56[Index];
                    break;

                case 62:
                    temp = BusToMixerAndBlock62[Index];
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");

            }

            return temp;
        }

        /// <summary>
        /// Dsp Mtx to MonGaindata
        /// </summary>
        public static FgpaGainData getDspMtxToMonGaindata(ushort Index)
        {
            // For 24, 30, 48 and 54 outputs, the selected table is also a public field, so this
            // getter and direct field access read the same array. For 56 and 62, this getter is
            // the only route.
            FgpaGainData temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {

                case 56:
                    temp = DspMtxToMonGaindata56[Index];
                    break;

                case 62:
                    temp = DspMtxToMonGaindata62[Index];
                    break;

                case 48:
                    temp = DspMtxToMonGaindata48[Index];
                    break;

                case 54:
                    temp = DspMtxToMonGaindata54[Index];
                    break;

                case 24:
                    temp = DspMtxToMonGaindata24[Index];
                    break;

                case 30:
                    temp = DspMtxToMonGaindata30[Index];
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }

        /// <summary>
        /// Getting The Signal Patching for the FPGA signal routing on the TDM network
        /// </summary>
        public static ushort getfull_sport_rom(ushort Index)
        {
            // Element lookup into the sport ROM patch table of the active configuration.
            // getfull_sport_rom_lenght reports the length of the 56-output table whatever
            // MaxOutputChannels holds. A loop bounded by that length and calling this method
            // therefore relies on the selected table being at least as long, or it throws
            // IndexOutOfRangeException partway through.
            ushort temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    temp = full_128in_sport_rom56[Index];
                    break;

                case 62:
                    temp = full_128in_sport_rom62[Index];
                    break;

                case 48:
                    temp = full_128in_sport_rom48[Index];
                    break;

                case 54:
                    temp = full_128in_sport_rom54[Index];
                    break;

                case 24:
                    temp = full_128in_sport_rom24[Index];
                    break;

                case 30:
                    temp = full_128in_sport_rom30[Index];
                    break;
                

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return temp;
        }
        
        #region Configuration LookUp Tables Based on Number of outputs.

        // Lookup Table For and configuration with LCR mixer IS isntalled
        // With the assumption here that all the arrys are the same lenght
        private static ushort[] With_LCR_MonitorLookup24 = { 18, 19, 20, 21, 0,  1,  2,  3,  4,  5,  6,  7,  8,  9,  10, 11, 12, 13, 14, 15, 16, 17,  0,  0 };
        /// <summary>
        /// There are two table shapes. With_LCR tables (24, 48, 56 outputs) have 24 entries
        /// starting 18, 19, 20, 21. WithOut_LCR tables (30, 54, 62) have 28 entries starting 18
        /// through 25. Both then run 0 to 17 in order and end with two zeros.
        /// </summary>
        private static ushort[] WithOut_LCR_MonitorLookup30 = { 18, 19, 20, 21, 22, 23, 24, 25, 0,   1,  2,  3,  4,  5,  6,  7,  8,  9,  10,  11, 12, 13, 14, 15, 16, 17,  0,  0 };
        private static ushort[] With_LCR_MonitorLookup48 = { 18, 19, 20, 21, 0,  1,  2,  3,  4,  5,  6,  7,  8,  9,  10, 11, 12, 13, 14, 15, 16, 17,  0,  0 };
        private static ushort[] WithOut_LCR_MonitorLookup54 = { 18, 19, 20, 21, 22, 23, 24, 25, 0,  1,  2,  3,  4,  5,  6,  7,  8,  9,  10, 11, 12, 13, 14, 15, 16, 17, 0, 0 };      
        private static ushort[] With_LCR_MonitorLookup56 = { 18, 19, 20, 21, 0,  1,  2,  3,  4,  5,  6,  7,  8,  9,  10, 11, 12, 13, 14, 15, 16, 17,  0,  0 };
        private static ushort[] WithOut_LCR_MonitorLookup62 = { 18, 19, 20, 21, 22, 23, 24, 25, 0,   1,  2,  3,  4,  5,  6,  7,  8,  9,  10,  11, 12, 13, 14, 15, 16, 17,  0,  0 };
         
        /// <summary>
        /// Maps a position to a monitor index for the active configuration. Example: with
        /// MaxOutputChannels 56, ChannelCount 0 gives 18, 3 gives 21 and 4 gives 0. With 62,
        /// ChannelCount 7 gives 25 and 8 gives 0. The last two positions also give 0, so a result
        /// of 0 does not identify one position.
        /// </summary>
        public static  ushort MonitorIndexlookup(int ChannelCount)
        {
            ushort index;

            // An unsupported output count throws ArgumentException before ChannelCount is used.
            // ChannelCount is an int, so a negative value, or one at or above the table length (24
            // or 28), throws IndexOutOfRangeException.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    index = With_LCR_MonitorLookup56[ChannelCount];
                    break;

                case 62:
                    index = WithOut_LCR_MonitorLookup62[ChannelCount];
                    break;

                case 48:
                    index = With_LCR_MonitorLookup48[ChannelCount];
                    break;

                case 54:
                    index = WithOut_LCR_MonitorLookup54[ChannelCount];
                    break;

                case 24:
                    index = With_LCR_MonitorLookup24[ChannelCount];
                    break;

                case 30:
                    index = WithOut_LCR_MonitorLookup30[ChannelCount];
                    break;

                default:
                    throw new ArgumentException("Parameter cannot be found");
            }

            return index;

        }

        #endregion

        /// <summary>
        /// Static flag that starts false and is shared by every instance. Any code can set it,
        /// since it is public.
        /// </summary>
        public static bool EFX_InitStatus = false; 
        /// <summary>
        /// Public static arrays: any caller can replace or edit them, and the change is seen
        /// process-wide. Unlike the per-configuration tables above, each exists once and is not
        /// switched by MaxOutputChannels.
        /// </summary>
        public static ushort[] DspInputChannelMappings;
        public static ushort[] DspReturnChannelMappings;
        public static ushort[] MainInputSharkAddressLookup;
        public static ushort[] ReturnInputSharkAddressLookup;
        public static ushort[] ReturnOutputSharkAddressLookup;
        public static ushort[] MainBusOutputSharkAddressLookup;
        public static ushort[] DirectInputSharkAddressLookup;
        public static ushort[] DirectOutputSharkAddressLookup;
        public static ushort[] MainOutputSharkAddressLookup;
        public static InputPatchData[] FpgaInputPatching;
        public static OutputPatchData[] FpgaOutputPatching;
        /// <summary>
        /// A single public pan gain table, separate from the per-configuration DspOpPanGaindata
        /// tables that getDspOpPanGaindataArray selects between.
        /// </summary>
        public static FgpaGainData[] DspPanGaindata; 
        private static ushort FpgaBusMonitorOffset;
        /// <summary>
        /// Bus-monitor and monitor gain tables come in one shared YesLCR form plus separate NoLCR
        /// forms for 30, 54 and 62 outputs. This matches the With/WithOut split of the monitor
        /// lookup tables, and getFgpaBusMonitorGainData and getFgpaMonitorGainData choose among
        /// them.
        /// </summary>
        private static FgpaGainData[] FgpaBusMonitorGainData62NoLCR;
        private static FgpaGainData[] FgpaBusMonitorGainData54NoLCR;
        private static FgpaGainData[] FgpaBusMonitorGainData30NoLCR;
        private static FgpaGainData[] FgpaBusMonitorGainDataYesLCR;
        private static FgpaGainData[] FgpaMonitorGainDataYesLCR;
        private static FgpaGainData[] FgpaMonitorGainData30BusNoLCR;
        private static FgpaGainData[] FgpaMonitorGainData54BusNoLCR;
        private static FgpaGainData[] FgpaMonitorGainData62BusNoLCR;

        #region Array Definition of Output Channel Mapping

        /// <summary>
        /// Public, so getFpgaOutputChannelMappings and direct reads reach the same arrays. That
        /// getter falls back to the 56-output array for any unsupported count.
        /// </summary>
        public static ushort[] FpgaOutputChannelMappings62;                          
        public static ushort[] FpgaOutputChannelMappings56;                         
        public static ushort[] FpgaOutputChannelMappings54;                        
        public static ushort[] FpgaOutputChannelMappings48;                       
        public static ushort[] FpgaOutputChannelMappings24;                      
        public static ushort[] FpgaOutputChannelMappings30;                     

        #endregion
        
        #region Array Definition of Output Montior Channel Mapping
        // Note this is currently a very unfinsihed piece of development
        private static ushort[] FpgaOutputMonitorMappings24;                     
        private static ushort[] FpgaOutputMonitorMappings30;                     
        private static ushort[] FpgaOutputMonitorMappings48;                     
        private static ushort[] FpgaOutputMonitorMappings54;                      
        private static ushort[] FpgaOutputMonitorMappings56;                         
        private static ushort[] FpgaOutputMonitorMappings62;                     

        #endregion

        #region Soft Mixer Parameter Mapping
        /// <summary>
        /// The static initializer builds this map once, when the type is first used, with distinct
        /// values 0 to 5. Indexing with a SoMixDsp member that is not listed throws
        /// KeyNotFoundException, so other members need TryGetValue or ContainsKey. The field is
        /// public and not readonly, so callers can also replace or edit the map.
        /// </summary>
        public static Dictionary<SoMixDsp, int> SoMixParaMap = new Dictionary<SoMixDsp, int>{
				{SoMixDsp.OpPan,		    (int)0},
                {SoMixDsp.BusLevel,		    (int)1},
                {SoMixDsp.LCRmatrix,		(int)2},
                {SoMixDsp.AuxMatrix,		(int)3},
				{SoMixDsp.BusMonMatrix,		(int)4},
				{SoMixDsp.MonMatrix,		(int)5},
            };

        #endregion 

        #region DSP Parameter Mapping
        /// <summary>
        /// Embedded mute has to be % of the DSP range maximum like -10.2dB or +5.0dB
        /// Min_dBs has to be 10% Mute as per V7 spec
        /// </summary>
        public static float Embedded_Mute, Min_dBs, Zero_dBs, Max_dBs, Min_DSP_dBs, Min_Mic_dBs, FaderCutoff_dBs, BusFollowCutoff_dBs, MonoMix_dBs, TripleMix_dBs;
        /// <summary>
        /// Static byte codes that hold 0 until assigned, so all four compare equal before
        /// initialisation and cannot distinguish mute from on or off.
        /// </summary>
        public static byte Channel_Mute, Channel_OFF, Channel_ON, Channel_UnMute;
        /// <summary>
        /// Trim put on both monitor mix channels when the monitors go mono: each side then carries
        /// left plus right, so each is taken down 6 dB.
        /// </summary>
        public static float Monitors_On_Mono_Trim = -6.0f;
        /// <summary>
        /// These maps are keyed by float, so a lookup matches only when the key is exactly equal to
        /// a stored key. A value produced by arithmetic or by parsing can differ in its last bit
        /// from the stored key and raise KeyNotFoundException. Callers must bring values onto the
        /// map's exact key set first.
        /// </summary>
        public static Dictionary<float, uint> BusGainMap;
        public static Dictionary<float, uint> BusPanMap;
        public static Dictionary<float, uint> EqQMap;
        public static Dictionary<float, uint> PercentageMap;
        public static Dictionary<float, uint> EqFreqMap;
        public static Dictionary<float, uint> MicGainMap;
        public static Dictionary<float, uint> PflTrimGainMap;
        public static Dictionary<float, uint> DimTrimGainMap;
        public static Dictionary<float, uint> InputDelayMap;
        public static Dictionary<float, uint> DynAttackTimeMap;
        public static Dictionary<float, uint> DynReleaseTimeMap;
        public static Dictionary<float, uint> DynRatioMap;
        public static Dictionary<float, uint> Gain1dBMap;
        public static Dictionary<float, uint> FXDelayMap;
        /// <summary>
        /// LcrTable is a rectangular two-dimensional array, indexed as LcrTable[row, column].
        /// GetLength(0) and GetLength(1) give its bounds, while Length gives the total cell count.
        /// </summary>
        public static float[] BalanceTable;
        public static PanTable[,] LcrTable;

        #endregion

        /// <summary>
        /// Writes the current call stack to the General log category as three entries per frame,
        /// then an exit marker. It then flushes context items and blocks the calling thread for
        /// 2000 ms.
        /// </summary>
        public static void dumpStack()
        {
            // Passing true requests file and line details. Without symbol files, GetFileName
            // returns null and GetFileLineNumber returns 0, which string.Format prints as an empty
            // field and 0. Frame 0 is dumpStack itself.
            StackTrace stackTrace = new StackTrace(true);
            string Pad = "";
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                StackFrame sf = stackTrace.GetFrame(i);
                
                Logger.Write(Pad + (string.Format(" Method: {0}", sf.GetMethod())),"General");
                Logger.Write(Pad + (string.Format(" File: {0}", sf.GetFileName())),"General");
                Logger.Write(Pad + (string.Format(" Line Number: {0}", sf.GetFileLineNumber())),"General");
                // Pad grows by two spaces per frame, so frame 3 is written with six leading spaces
                // before " Method:".
                Pad = Pad + "  ";
            }

            Logger.Write("CDC8 StackDump EXIT","General");
            Logger.FlushContextItems();
            // The 2000 ms Sleep holds whichever thread called dumpStack, so calling it from a UI
            // or timing-sensitive thread stalls that thread for two seconds.
            System.Threading.Thread.Sleep(2000);
        }

        /// <summary>
        /// Routine to Simplify Mixer Channel Block And Mixer names at Fpga Level
        /// Note This uses a combination of an 1D array and  2D matrix decode from
        /// Galritra Mixer Channel Block and Mixer Number
        /// </summary>
        public static string DecodeMixerAddress(int MixerBlock, int MixerNumber)
        {
            // The four name arrays are locals, so every call allocates them again. NameLookup24
            // has 78 entries: eight mix, monitor and phones names at 0 to 7, then Bus01 to Bus70
            // at 8 to 77. It serves the 24, 48 and 56 output counts.
            string[] NameLookup24 = { "MixLeft",     "MixRight",     "MixCentre",   "MonitorLeft",   "MonitorRight", 
                                                
                                                "MonitorWedge",  "PhonesLeft",   "PhonesRight",  "Bus01",        "Bus02",        
                                                "Bus03",         "Bus04",        "Bus05",        "Bus06",        "Bus07",        
                                                "Bus08",         "Bus09",        "Bus10",        "Bus11",        "Bus12",        
                                                "Bus13",         "Bus14",        "Bus15",        "Bus16",        "Bus17",        
                                                "Bus18",         "Bus19",        "Bus20",        "Bus21",        "Bus22",        
                                                "Bus23",         "Bus24",        "Bus25",        "Bus26",        "Bus27",        
                                                "Bus28",         "Bus29",        "Bus30",        "Bus31",        "Bus32",        
                                                "Bus33",         "Bus34",        "Bus35",        "Bus36",        "Bus37",        
                                                "Bus38",         "Bus39",        "Bus40",        "Bus41",        "Bus42",        
                                                "Bus43",         "Bus44",        "Bus45",        "Bus46",        "Bus47",        
                                                "Bus48",         "Bus49",        "Bus50",        "Bus51",        "Bus52",        
                                                "Bus53",         "Bus54",        "Bus55",        "Bus56",        "Bus57",        
                                                "Bus58",         "Bus59",        "Bus60",        "Bus61",        "Bus62",        
                                                "Bus63",         "Bus64",        "Bus65",        "Bus66",        "Bus67",        
                                                "Bus68",         "Bus69",        "Bus70"  
                                    };

            // NameLookup30 (32 entries), NameLookup54 (56 entries) and NameLookup62 (64 entries)
            // start with the buses at index 0 and end with PhonesLeft and PhonesRight. They
            // contain no mix or monitor names.
            string[] NameLookup30 = { "Bus01",        "Bus02",        
                                                "Bus03",         "Bus04",        "Bus05",        "Bus06",        "Bus07",        
                                                "Bus08",         "Bus09",        "Bus10",        "Bus11",        "Bus12",        
                                                "Bus13",         "Bus14",        "Bus15",        "Bus16",        "Bus17",        
                                                "Bus18",         "Bus19",        "Bus20",        "Bus21",        "Bus22",        
                                                "Bus23",         "Bus24",        "Bus25",        "Bus26",        "Bus27",        
                                                "Bus28",         "Bus29",        "Bus30", 
                                                 "PhonesLeft",   "PhonesRight"  
                                    };

            string[] NameLookup54 = { "Bus01",        "Bus02",        
                                                "Bus03",         "Bus04",        "Bus05",        "Bus06",        "Bus07",        
                                                "Bus08",         "Bus09",        "Bus10",        "Bus11",        "Bus12",        
                                                "Bus13",         "Bus14",        "Bus15",        "Bus16",        "Bus17",        
                                                "Bus18",         "Bus19",        "Bus20",        "Bus21",        "Bus22",        
                                                "Bus23",         "Bus24",        "Bus25",        "Bus26",        "Bus27",        
                                                "Bus28",         "Bus29",        "Bus30",        "Bus31",        "Bus32",        
                                                "Bus33",         "Bus34",        "Bus35",        "Bus36",        "Bus37",        
                                                "Bus38",         "Bus39",        "Bus40",        "Bus41",        "Bus42",        
                                                "Bus43",         "Bus44",        "Bus45",        "Bus46",        "Bus47",        
                                                "Bus48",         "Bus49",        "Bus50",        "Bus51",        "Bus52",        
                                                "Bus53",         "Bus54",        
                                                 "PhonesLeft",   "PhonesRight" 
                                    };  
        
            string[] NameLookup62 = {           
                                                "Bus01",        "Bus02",        
                                                "Bus03",         "Bus04",        "Bus05",        "Bus06",        "Bus07",        
                                                "Bus08",         "Bus09",        "Bus10",        "Bus11",        "Bus12",        
                                                "Bus13",         "Bus14",        "Bus15",        "Bus16",        "Bus17",        
                                                "Bus18",         "Bus19",        "Bus20",        "Bus21",        "Bus22",        
                                                "Bus23",         "Bus24",        "Bus25",        "Bus26",        "Bus27",        
                                                "Bus28",         "Bus29",        "Bus30",        "Bus31",        "Bus32",        
                                                "Bus33",         "Bus34",        "Bus35",        "Bus36",        "Bus37",        
                                                "Bus38",         "Bus39",        "Bus40",        "Bus41",        "Bus42",        
                                                "Bus43",         "Bus44",        "Bus45",        "Bus46",        "Bus47",        
                                                "Bus48",         "Bus49",        "Bus50",        "Bus51",        "Bus52",        
                                                "Bus53",         "Bus54",        "Bus55",        "Bus56",        "Bus57",        
                                                "Bus58",         "Bus59",        "Bus60",        "Bus61",        "Bus62",        
                                                "PhonesLeft",   "PhonesRight"
                                    };  
            // Fallback label, returned when the index falls outside the chosen table or when the
            // output count matches no case. Unlike the gain getters, this method never throws
            // ArgumentException.
            string Dummy = "Duff NameDecode";

            // Four mixer numbers per block. Example: block 2, number 1 gives i = 9, which reads
            // Bus02 from NameLookup24 and Bus10 from NameLookup30. Block 7, number 2 gives 30,
            // which is Bus23 in NameLookup24 but PhonesLeft in NameLookup30.
            int i = MixerBlock * 4 + MixerNumber;

            // There is no default case, so any other output count skips every branch and returns
            // the fallback label.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 24:
                case 48:
                case 56:
                    
                    // Only the upper bound is tested. A negative i, from a negative block or
                    // number, passes this test and the indexer then throws
                    // IndexOutOfRangeException.
                    if (i < NameLookup24.Length)
                    {

                        Dummy = NameLookup24[i];
                    }      
                    break;

                
                case 30:
                    if (i < NameLookup30.Length)
                    {

                        Dummy = NameLookup30[i];
                    }      
                    break;

                case 54:
                    if (i < NameLookup54.Length)
                    {

                        Dummy = NameLookup54[i];
                    }      
                    break;

                case 62:
                    if (i < NameLookup62.Length)
                    {

                        Dummy = NameLookup62[i];
                    }      
                    break;


            }
            return Dummy;
        }


        /// <summary>
        /// Routine to Simplify DSP Block And Address names at Galritra Level
        /// </summary>
        public static string DecodeDSPAddress(int Address)
        {
            // The table has 207 entries: CH01 to CH128 at 0 to 127, then 70 bus-range names at 128
            // to 197, and nine Dummy labels at 198 to 206. Some bus slots carry names instead of
            // numbers: 176 is MixLeft, 177 MixRight, 178 MixCentre and 183 TalkBack.
            string[] DSPAddress = {                 //Array From DSP Section 1.0 Audio Rack Buses v9 - Appendix A - DSP address list

                                    "CH01",         "CH02",         "CH03",         "CH04",         "CH05",
                                    "CH06",         "CH07",         "CH08",         "CH09",         "CH10",
                                    "CH11",         "CH12",         "CH13",         "CH14",         "CH15",
                                    "CH16",         "CH17",         "CH18",         "CH19",         "CH20",
                                    "CH21",         "CH22",         "CH23",         "CH24",         "CH25", 
                                    "CH26",         "CH27",         "CH28",         "CH29",         "CH30", 
                                    "CH31",         "CH32",         "CH33",         "CH34",         "CH35", 
                                    "CH36",         "CH37",         "CH38",         "CH39",         "CH40",
                                    "CH41",         "CH42",         "CH43",         "CH44",         "CH45",
                                    "CH46",         "CH47",         "CH48",         "CH49",         "CH50",
                                    "CH51",         "CH52",         "CH53",         "CH54",         "CH55",
                                    "CH56",         "CH57",         "CH58",         "CH59",         "CH60",
                                    "CH61",         "CH62",         "CH63",         "CH64",         "CH65",
                                    "CH66",         "CH67",         "CH68",         "CH69",         "CH70",
                                    "CH71",         "CH72",         "CH73",         "CH74",         "CH75",
                                    "CH76",         "CH77",         "CH78",         "CH79",         "CH80",
                                    "CH81",         "CH82",         "CH83",         "CH84",         "CH85",
                                    "CH86",         "CH87",         "CH88",         "CH89",         "CH90",
                                    "CH91",         "CH92",         "CH93",         "CH94",         "CH95",
                                    "CH96",         "CH97",         "CH98",         "CH99",         "CH100",  
                                    "CH101",        "CH102",        "CH103",        "CH104",        "CH105",      
                                    "CH106",        "CH107",        "CH108",        "CH109",        "CH110", 
                                    "CH111",        "CH112",        "CH113",        "CH114",        "CH115",   
                                    "CH116",        "CH117",        "CH118",        "CH119",        "CH120", 
                                    "CH121",        "CH122",        "CH123",        "CH124",        "CH125", 
                                    "CH126",        "CH127",        "CH128",        "Bus01",        "Bus02", 
                                    "Bus03",        "Bus04",        "Bus05",        "Bus06",        "Bus07", 
                                    "Bus08",        "Bus09",        "Bus10",        "Bus11",        "Bus12", 
                                    "Bus13",        "Bus14",        "Bus15",        "Bus16",        "Bus17", 
                                    "Bus18",        "Bus19",        "Bus20",        "Bus21",        "Bus22", 
                                    "Bus23",        "Bus24",        "Bus25",        "Bus26",        "Bus27", 
                                    "Bus28",        "Bus29",        "Bus30",        "Bus31",        "Bus32", 
                                    "Bus33",        "Bus34",        "Bus35",        "Bus36",        "Bus37", 
                                    "Bus38",        "Bus39",        "Bus40",        "Bus41",        "Bus42", 
                                    "Bus43",        "Bus44",        "Bus45",        "Bus46",        "Bus47", 
                                    "Bus48",        "MixLeft",      "MixRight",     "MixCentre",    "Bus52", 
                                    "Bus53",        "Bus54",        "Bus55",        "TalkBack",     "Bus57",
                                    "Bus58",        "Bus59",        "Bus60",        "Bus61",        "Bus62",  
                                    "Bus63",        "Bus64",        "Bus65",        "Bus66",        "Bus67",    
                                    "Bus68",        "Bus69",        "Bus70",
                                    "Dummy-1",      //****XBAR Output 1**
                                    "Dummy-2",      //****XBAR Output 2**
                                    "Dummy-3",      //****XBAR Output 3**
                                    "Dummy-4",      //****XBAR Output 4**
                                    "Dummy-5",      //****XBAR Output 5**
                                    "Dummy-6",      //****XBAR Output 6**       
                                    "Dummy-7",      //****XBAR Output 7**       
                                    "Dummy-8",      //****XBAR Output 8**       
                                    "Dummy-9",      //****XBAR Output 9**  
            }; 
            
            // Returned for any masked address past the end of the table.
            string Dummy = "Duff NameDecode DecodeDSPAddress";

            // The mask keeps the low eight bits, giving 0 to 255, and also turns a negative int
            // into that range. Example: 0x180 becomes 0x80 = 128, which reads Bus01; 0x100 becomes
            // 0, which reads CH01; -1 becomes 255.
            Address = Address & 0xFF;             // Address range 0->128 so we limit it to byte for the translation

            int i = Address;

                // Masked values 207 to 255 lie past the table and return the fallback string.
                if ( i < DSPAddress.Length)
                {

                    Dummy = DSPAddress[i];
                }      
            
            return Dummy;
        }

        /// <summary>
        /// Different FGpa Attenuation data based on display type, using LCR Mixer or not
        /// </summary>
        public static void getFgpaBusMonitorGainData(out FgpaGainData[] array)
        {
            // An unsupported output count does not throw here: the default branch returns the
            // YesLCR table, the same one used for 24, 48 and 56. The out parameter receives the
            // shared static array itself, which stays null until assigned.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    array = FgpaBusMonitorGainDataYesLCR;
                    break;

                case 62:
                    array = FgpaBusMonitorGainData62NoLCR;
                    break;

                case 48:
                    array = FgpaBusMonitorGainDataYesLCR;
                    break;

                case 54:
                    array = FgpaBusMonitorGainData54NoLCR;
                    break;

                case 24:
                    array = FgpaBusMonitorGainDataYesLCR;
                    break;

                case 30:
                    array = FgpaBusMonitorGainData30NoLCR;
                    break;

                default:
                    array = FgpaBusMonitorGainDataYesLCR;
                    break;
            }
        }

        /// <summary>
        /// Different FGpa Attenuation data based on display type, using LCR Mixer or not
        /// </summary>
        public static void getFgpaMonitorGainData(out FgpaGainData[] array)
        {
            // Same split as getFgpaBusMonitorGainData, over the monitor tables instead of the
            // bus-monitor tables. The 30, 54 and 62 counts each get their own NoLCR table, and
            // every other count shares FgpaMonitorGainDataYesLCR.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    array = FgpaMonitorGainDataYesLCR;
                    break;

                case 62:
                    array = FgpaMonitorGainData62BusNoLCR;
                    break;

                case 48:
                    array = FgpaMonitorGainDataYesLCR;
                    break;

                case 54:
                    array = FgpaMonitorGainData54BusNoLCR;
                    break;

                case 24:
                    array = FgpaMonitorGainDataYesLCR;
                    break;

                case 30:
                    array = FgpaMonitorGainData30BusNoLCR;
                    break;

                default:
                    array = FgpaMonitorGainDataYesLCR;
                    break;
            }
        }

        /// <summary>
        /// Output Channel Mappings based on display type
        /// </summary>
        public static void getFpgaOutputChannelMappings(out ushort[] array)
        {
            // Returns the whole public output-channel mapping array. Any unsupported count gets
            // the 56-output array, so the result alone does not show whether a fallback occurred.
            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 56:
                    array = FpgaOutputChannelMappings56;
                    break;

                case 62:
                    array = FpgaOutputChannelMappings62;
                    break;

                case 48:
                    array = FpgaOutputChannelMappings48;
                    break;

                case 54:
                    array = FpgaOutputChannelMappings54;
                    break;

                case 24:
                    array = FpgaOutputChannelMappings24;
                    break;

                case 30:
                    array = FpgaOutputChannelMappings30;
                    break;

                default:
                    array = FpgaOutputChannelMappings56;
                    break;
            }
        }

        /// <summary>
        /// Output Monitor Mappings based on display type
        /// </summary>
        public static ushort GetFpgaOutputMonitorMappings(ushort Index )
        {
            // Index is checked only by the array indexer, so a value past the selected table
            // throws IndexOutOfRangeException.
            ushort temp;

            switch (Galritra.Objects.BaseObject.MaxOutputChannels)
            {
                case 24:
                    temp = FpgaOutputMonitorMappings24[Index];
                    break;

                case 30:
                    temp = FpgaOutputMonitorMappings30[Index];
                    break;

                case 48:
                    temp = FpgaOutputMonitorMappings48[Index];
                    break;

                case 54:
                    temp = FpgaOutputMonitorMappings54[Index];
                    break;

                case 56:
                    temp = FpgaOutputMonitorMappings56[Index];
                    break;

                case 62:
                    temp = FpgaOutputMonitorMappings62[Index];
                    break;

                default:
                    // An unsupported output count yields 0 instead of an exception. A result of 0
                    // can therefore be either a real table entry or a count that matched no case.
                    temp = 0;
                    break;
            }

            return (temp);
            
        }
    }
}
