/*
 * Exposes the layer controller's button and layer state as properties. Most are plain flags or
 * indexes, but three setters do more: the VCA popout flag is forwarded to the surface data model,
 * the output strip index is range-checked, and the strip index is also written into a per-screen
 * byte array on the parent and its subscriber notified. MySurfaceDM must be assigned before
 * VCA_PopoutActive is set, or the setter throws a NullReferenceException.
 */
using System;
using System.Timers;
using System.Windows;
using CDC_Globals;
using Etype_MainSurface;

namespace Galritra.Objects
{
    #region LayerControllerObj

    public partial class LayerControllerObj : SurfaceObject
    {
        #region Button Activation Properties

        public bool VCA_PopoutActive
        {
            get { return _VCA_PopoutActive; }
            set
            {
                _VCA_PopoutActive = value;
                // The same flag is passed as both arguments, so turning the popout on or off
                // drives both values together.
                MySurfaceDM.UpdateMoveChannelVisibilityFunction(value, value);
            }
        }

        public bool BUS_PopoutActive
        {
            get { return _BUS_PopoutActive; }
            set { _BUS_PopoutActive = value; }
        }

        public int FollowGEQFreqProperty { get; set; }

        public int FollowGEQProperty
        {
            get { return _FollowGEQProperty; }
            set { _FollowGEQProperty = value; }
        }

        public int FollowBusVCAProperty
        {
            get { return _FollowBusVCAProperty; }
            set { _FollowBusVCAProperty = value; }
        }

        public bool MultiBus_PopoutActive { get; set; }

        public bool Automated_VCA_RecallActive { get; set; }

        private bool IsShiftOn { get; set; }

        public ushort CurrentOutputStripIndex
        {
            get { return m_CurrentOutputStripIndex; }
            set
            {
                // The lower bound always holds for a ushort; only the upper limit of output plus
                // listen channels can reject a value.
                if ((value >= 0) && (value < (BaseObject.MaxOutputChannels + BaseObject.MaxListenChannels)))
                    m_CurrentOutputStripIndex = value;
                else
                {
                    // An out-of-range value falls back to strip 0 and is logged rather than
                    // throwing.
                    m_CurrentOutputStripIndex = 0;
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("CurrentOutputStripIndex Out Of Range {0}", value));
                }
            }
        }

        public ushort CurrentStripIndex
        {
            get { return m_CurrentStripIndex; }
            set
            {
                // The field is updated even when publishing below fails.
                m_CurrentStripIndex = value;

                int i = App.ScreenIndex;

                Microsoft.Win32.RegistryKey key;
                // If the key or the console type value is missing, the slot stays at
                // App.ScreenIndex.
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CDC_Strings.STR_CDC_InfoKey, true);
                if ( key != null)
                {
                    string consoletype = (string)key.GetValue("CDC8_ConsoleType");
                    if (consoletype != null)
                    {
                        if ((consoletype == "CDC8-16 1PC Sidecar A") || (consoletype == "CDC8-16 1PC Sidecar DEMO"))
                            i = i + 2;   // skip over 2 screens
                        else if (consoletype == "CDC8-16 1PC Sidecar B")
                            i = i + 3; // skip over 3 screens
                    }
                    key.Close();
                }

                // Example: ScreenIndex 1 on "Sidecar B" gives slot 4. The byte cast keeps only the
                // low 8 bits, so 300 is stored as 44.
                if (i < ((MainSurfaceDm)Parent).CurrentStripIndexSv.Data.Length)
                {
                    ((MainSurfaceDm)Parent).CurrentStripIndexSv.Data[i] = (byte)value;
                    ((MainSurfaceDm)Parent).CurrentStripIndexSv.NotifySubscriber();
                }
                else
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("CurrentStripIndex Error");
            }
        }

        public ushort SelectedIndex { get; set; }
        public ushort BusFollowIndex { get; set; }

        public bool InputLayerActive { get; set; }

        public bool VcaLayerActive { get; set; }

        public bool GEQLayerActive { get; set; }

        public bool PressandHoldSelectActive { get; set; }

        public bool AssignActive { get; set; }

        public MainSurfaceDm MySurfaceDM { get; set; }

        #endregion
    }

    #endregion
}
