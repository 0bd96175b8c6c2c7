/*
 * Translates between numeric state-variable ids and their XML element names, in both directions,
 * from one hand-written table. The reverse table is built from the forward one when the class is
 * first used, so adding a pair to _SvidtoName is enough for both lookups. A missing entry is
 * logged and then answered with a default instead of an exception: null for an unknown id and 0
 * for an unknown name. The ids are not in order, and mute groups 1 to 40 take ids 31 to 70.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using SharedResources;
using GalritraClassLib.Properties;

namespace TalmeLin
{
    /// <summary>
    /// Maps between SV ordinals and their XML element tag names.
    /// </summary>
    static class SvidToElName
    {
        /// <summary>
        /// Mapping function to retrieve the Note SV name from the enumeration value
        /// </summary>
        /// <param name="svid">The SV being Requested</param>
        /// <returns>The xml attribute name of the SV</returns>
        internal static string GetXmlElementNameFromSvid(object svid)
        {
            // Stays null when the lookup misses, and that null is what the caller receives after
            // the log entry.
            string name;

            // The dynamic cast accepts a boxed id enum or any boxed integer and converts it to
            // ushort at run time. An object with no numeric conversion throws a binder exception
            // here.
            ushort sv = (ushort)(dynamic)svid;
            if (!_SvidtoName.TryGetValue(sv, out name))
            {
                Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.",
                                         MethodBase.GetCurrentMethod().Name,
                                         ExceptionHelper.GetExceptionLine(null),
                                         @"Missing entry from User Option -> SV table"));
            }

            return (name);
        }

        /// <summary>
        /// Mapping function to retrieve the Note SV from the enumeration value
        /// </summary>
        /// <param name="elementName">The SV name being requested</param>
        /// <returns>The element as an object</returns>
        internal static dynamic GetSvidFromXmlElementName(string elementName)
        {
            // Stays 0 when the lookup misses, and 0 is not a key in the table.
            ushort ord;

            // A null elementName makes TryGetValue throw ArgumentNullException rather than take
            // the logging path.
            if (!_NametoSvid.TryGetValue(elementName, out ord))
            {
                Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.",
                                         MethodBase.GetCurrentMethod().Name,
                                         ExceptionHelper.GetExceptionLine(null),
                                         @"Missing entry from User Option -> SV table"));
            }

            // The result is a boxed ushort, returned as dynamic so that a caller's cast to an id enum converts it.
            return (ord);
        }

        /// <summary>
        /// SvNumber -> XML tag name.
        /// </summary>
        static Dictionary<ushort, string> _SvidtoName = new Dictionary<ushort, string>()
        {
            {3, "UserOption_AutoMuteVCA"},
            {4, "UserOptions_AutoOnVCA"},
            {14, "UserOption_BusHightLights"},
            {23, "UserOption_FocusHightLights"},
            {24, "UserOption_BusFocus_On_and_Up"},
            {15, "UserOption_MonitorFollow"},
            {16, "UserOption_SurfaceLink"},
            {17, "UserOption_VcaPopOut_RightOnScreen"},
            {18, "UserOption_AutoSave"},
            {19, "UserOption_Monitor_Solo_select"},
            {21, "UserOption_VCAColours"},
            {22, "UserOption_FaderDisplay"},
            {5, "UserOption_RecallSafeFaderVCA"},
            {6, "UserOption_RecallSafeMuteVCA"},
            {7, "UserOption_RecallSafeIO_PatchingIn"},
            {8, "UserOption_RecallSafeIO_PatchingOut"},
            {9, "UserOption_RecallSafeOutputs"},
            {10, "UserOption_RecallSafeChannelModes"},
            {11, "UserOption_RecallSafeBusModes"},
            {12, "UserOption_RecallSafeHeadAmp"},
            {13, "UserOption_RecallSafeBrightness"},
            {380, "IpSoloMode"},
            {384, "Solo_PrioMode"},
            {387, "AutoCancelMode"},
            {92, "MonitorDimTrim"},
            {93, "PFLtrim"},
            {25, "MeterOption_Mode"},
            {26, "MeterOption_ModeRight"},
            {27, "MeterOption_Bottom"},
            {28, "MeterOption_BottomRight"},
            {29, "MeterOption_BusFollowLeft"},
            {30, "MeterOption_BusFollowRight"},
            {647, "SoloSafeData"},
            {88, "MonitorController_GAIN_HEADPHONE_LEVEL"},
            {89, "MonitorController_GAIN_MONITOR_LEVEL"},
            {2315, "TimingAflArb"},
            {2316, "TimingPflArb"},
            {2317, "TimingSipArb"},
            {2320, "UserOption_LED_Intensity_BusAssign"},
            {2321, "UserOption_LED_Intensity_BusMaster"},
            {2322, "UserOption_LED_Intensity_Encoder"},
            {2323, "UserOption_LED_Intensity_EncoderParent"},
            {2324, "UserOption_LED_Intensity_Meter"},
            {2325, "UserOption_LED_Intensity_MeterParent"},
            {31, "UserOption_MuteGroup1"},
            {32, "UserOption_MuteGroup2"},
            {33, "UserOption_MuteGroup3"},
            {34, "UserOption_MuteGroup4"},
            {35, "UserOption_MuteGroup5"},
            {36, "UserOption_MuteGroup6"},
            {37, "UserOption_MuteGroup7"},
            {38, "UserOption_MuteGroup8"},
            {39, "UserOption_MuteGroup9"},
            {40, "UserOption_MuteGroup10"},
            {41, "UserOption_MuteGroup11"},
            {42, "UserOption_MuteGroup12"},
            {43, "UserOption_MuteGroup13"},
            {44, "UserOption_MuteGroup14"},
            {45, "UserOption_MuteGroup15"},
            {46, "UserOption_MuteGroup16"},
            {47, "UserOption_MuteGroup17"},
            {48, "UserOption_MuteGroup18"},
            {49, "UserOption_MuteGroup19"},
            {50, "UserOption_MuteGroup20"},
            {51, "UserOption_MuteGroup21"},
            {52, "UserOption_MuteGroup22"},
            {53, "UserOption_MuteGroup23"},
            {54, "UserOption_MuteGroup24"},
            {55, "UserOption_MuteGroup25"},
            {56, "UserOption_MuteGroup26"},
            {57, "UserOption_MuteGroup27"},
            {58, "UserOption_MuteGroup28"},
            {59, "UserOption_MuteGroup29"},
            {60, "UserOption_MuteGroup30"},
            {61, "UserOption_MuteGroup31"},
            {62, "UserOption_MuteGroup32"},
            {63, "UserOption_MuteGroup33"},
            {64, "UserOption_MuteGroup34"},
            {65, "UserOption_MuteGroup35"},
            {66, "UserOption_MuteGroup36"},
            {67, "UserOption_MuteGroup37"},
            {68, "UserOption_MuteGroup38"},
            {69, "UserOption_MuteGroup39"},
            {70, "UserOption_MuteGroup40"},
        };

        /// <summary>
        /// Built by inverting _SvidtoName. ToDictionary throws on a repeated name, which would fail
        /// the class's static initialisation, so each tag must stay unique. Static initialisers run
        /// in textual order, so this field must stay after _SvidtoName, which would otherwise still
        /// be null here. Example: UserOption_MuteGroup15 maps back to 45.
        /// </summary>
        static Dictionary<string, ushort> _NametoSvid = _SvidtoName.ToDictionary(x => x.Value, x => x.Key);
    }
}
