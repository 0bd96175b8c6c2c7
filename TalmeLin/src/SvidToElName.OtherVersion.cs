/*
 * Gives a two-way lookup between state-variable ids and XML element names for stored user and
 * meter options. One static table maps ids to names, and a second table is derived from it by
 * inverting each pair. Adding an entry to the first table therefore makes it available in both
 * directions. A lookup that misses is logged and returns the dictionary default instead of
 * throwing, so callers must handle a null name or a zero id.
 */
using TalmeLin.Dspdrivers;
using GalritraClassLib;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace TalmeLin
{
    static class SvidToElName
    {
        /// <summary>
        /// The dynamic argument is converted to ushort at run time, so callers may pass an enum
        /// value or a numeric id. An id missing from the table is logged and returns null.
        /// </summary>
        internal static string GetXmlElementNameFromSvid(dynamic svid)
        {
            string retVal;
            var index = (ushort)svid;
            if (_SvidtoName.TryGetValue(index, out retVal) == false)
            {
                Debug.Assert(true, "Missing entry from User Option -> SV table");
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodInfo.GetCurrentMethod().Name, SharedResources.ExceptionHelper.GetExceptionLine(), "Missing entry from User Option -> SV table"));
            }
            return retVal;
        }

        /// <summary>
        /// Returns a dynamic holding the ushort id. A name missing from the table is logged and
        /// gives 0, because TryGetValue leaves its out value at the default.
        /// </summary>
        internal static dynamic GetSvidFromXmlElementName(string elementName)
        {
            ushort retVal;
            if (_NametoSvid.TryGetValue(elementName, out retVal) == false)
            {
                Debug.Assert(true, "Missing entry from User Option -> SV table");
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodInfo.GetCurrentMethod().Name, SharedResources.ExceptionHelper.GetExceptionLine(), "Missing entry from User Option -> SV table"));
            }
            return retVal;
        }

        /// <summary>
        /// Keys are SV ids and values are element names; their order does not matter. Each key must
        /// be unique, or the collection initializer's Add throws. Each name must also be unique,
        /// because the inverse table below is built with ToDictionary, which throws on a duplicate
        /// key. Either failure breaks the type's static initialisation.
        /// </summary>
        private static Dictionary<ushort, string> _SvidtoName =
    new Dictionary<ushort, string>
        {
            {0x0003,    "UserOption_AutoMuteVCA" },
            {0x0004,    "UserOptions_AutoOnVCA"},
            {0x000E,    "UserOption_BusHightLights" },
            {0x0017,    "UserOption_FocusHightLights" },
            {0x0018,    "UserOption_BusFocus_On_and_Up" },
            {0x000F,    "UserOption_MonitorFollow" },
            {0x0010,    "UserOption_SurfaceLink" },
            {0x0011,    "UserOption_VcaPopOut_RightOnScreen" },
            {0x0012,    "UserOption_AutoSave" },
            {0x0013,    "UserOption_Monitor_Solo_select" },
            {0x0015,    "UserOption_VCAColours" },
            {0x0016,    "UserOption_FaderDisplay" },
          //Recall safe
            {0x0005,  "UserOption_RecallSafeFaderVCA" },
            {0x0006,  "UserOption_RecallSafeMuteVCA" },
            {0x0007,  "UserOption_RecallSafeIO_PatchingIn" },
            {0x0008,  "UserOption_RecallSafeIO_PatchingOut" },
            {0x0009,  "UserOption_RecallSafeOutputs"  },
            {0x000A,  "UserOption_RecallSafeChannelModes" },
            {0x000B,  "UserOption_RecallSafeBusModes" },
            {0x000C,  "UserOption_RecallSafeHeadAmp" },
            {0x000D,  "UserOption_RecallSafeBrightness" },
            {0x017C,  "IpSoloMode" },
            {0x0180,   "Solo_PrioMode" },
            {0x183,   "AutoCancelMode" },
            {0x005C,   "MonitorDimTrim" },
            {0x005D,   "PFLtrim" },
            {0x0019,  "MeterOption_Mode" },
            {0x001A,  "MeterOption_ModeRight" },
            {0x001B,  "MeterOption_Bottom" },
            {0x001C,  "MeterOption_BottomRight" },
            {0x001D,  "MeterOption_BusFollowLeft" },
            {0x001E,  "MeterOption_BusFollowRight" },
            {0x0287,  "SoloSafeData" },
            {0x0058,  "MonitorController_GAIN_HEADPHONE_LEVEL" },
            {0x0059,  "MonitorController_GAIN_MONITOR_LEVEL" },
            {0x090B,  "TimingAflArb" },
            {0x090C,  "TimingPflArb" },
            {0x090D,  "TimingSipArb" },
            {0x0910,  "UserOption_LED_Intensity_BusAssign" },
            {0x0911,  "UserOption_LED_Intensity_BusMaster" },
            {0x0912,  "UserOption_LED_Intensity_Encoder" },
            {0x0913,  "UserOption_LED_Intensity_EncoderParent" },
            {0x0914,  "UserOption_LED_Intensity_Meter" },
            {0x0915,  "UserOption_LED_Intensity_MeterParent" },
            {0x001F,  "UserOption_MuteGroup1"  },
            {0x0020,  "UserOption_MuteGroup2"},
            {0x0021,  "UserOption_MuteGroup3"},
            {0x0022,  "UserOption_MuteGroup4"},
            {0x0023,  "UserOption_MuteGroup5"},
            {0x0024,  "UserOption_MuteGroup6"},
            {0x0025,  "UserOption_MuteGroup7"},
            {0x0026,  "UserOption_MuteGroup8"},
            {0x0027,  "UserOption_MuteGroup9"},
            {0x0028,  "UserOption_MuteGroup10"},
            {0x0029,  "UserOption_MuteGroup11"},
            {0x002A,  "UserOption_MuteGroup12"},
            {0x002B,  "UserOption_MuteGroup13"},
            {0x002C,  "UserOption_MuteGroup14"},
            {0x002D,  "UserOption_MuteGroup15"},
            {0x002E,  "UserOption_MuteGroup16"},
            {0x002F,  "UserOption_MuteGroup17"},
            {0x0030,  "UserOption_MuteGroup18"},
            {0x0031,  "UserOption_MuteGroup19"},
            {0x0032,  "UserOption_MuteGroup20"},
            {0x0033,  "UserOption_MuteGroup21"},
            {0x0034,  "UserOption_MuteGroup22"},
            {0x0035,  "UserOption_MuteGroup23"},
            {0x0036,  "UserOption_MuteGroup24"},
            {0x0037,  "UserOption_MuteGroup25"},
            {0x0038,  "UserOption_MuteGroup26"},
            {0x0039,  "UserOption_MuteGroup27"},
            {0x003A,  "UserOption_MuteGroup28"},
            {0x003B,  "UserOption_MuteGroup29"},
            {0x003C,  "UserOption_MuteGroup30"},
            {0x003D,  "UserOption_MuteGroup31"},
            {0x003E,  "UserOption_MuteGroup32"},
            {0x003F,  "UserOption_MuteGroup33"},
            {0x0040,  "UserOption_MuteGroup34"},
            {0x0041,  "UserOption_MuteGroup35"},
            {0x0042,  "UserOption_MuteGroup36"},
            {0x0043,  "UserOption_MuteGroup37"},
            {0x0044,  "UserOption_MuteGroup38"},
            {0x0045,  "UserOption_MuteGroup39"},
            {0x0046,  "UserOption_MuteGroup40"}
        };

        /// <summary>
        /// Must stay declared after _SvidtoName. Static fields initialise in textual order, so
        /// moving this line first would run ToDictionary on a null table.
        /// </summary>
        private static Dictionary<string, ushort> _NametoSvid
            = _SvidtoName.ToDictionary(x => x.Value, x => x.Key);
    }
}
