using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Etype_MainSurface;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Objects.StateVariablesIds;

namespace Galritra.Objects
{
    /// <summary>
    /// The layer controller's construction, its timers and the layer changes the surface asks for.
    /// </summary>
    public partial class LayerControllerObj : SurfaceObject
    {
        /// <summary>The layer the strips show now.</summary>
        public int CurrentLayer { get; private set; }

        /// <summary>
        /// Builds the layer controller of a surface. The fader-disable timer re-enables the faders
        /// 500 ms after a layer change.
        /// </summary>
        public LayerControllerObj(MainSurfaceDm surface) : base(surface)
        {
            MySurfaceDM = surface;
            Name = "LayerController";
            Handle = surface.currentHandle++;
            surface.ObjectHandleMap.Add(Handle, this);
            surface.ObjectNameMap.Add(Name, this);

            SvFunctionMap = new Dictionary<ushort, CommandHandler>();
            SvMap = new Dictionary<StateVariableIDs.LayerCtlSvIds, StateVars>();
            WindObjMap = new Dictionary<StateVariableIDs.LayerCtlSvIds, object>();
            HardwareEnableMap = new Dictionary<StateVariableIDs.LayerCtlSvIds, bool>();
            CurrentCustomLayer = new List<LayerLibItem.Libitem>();
            _CueRippleSelectedChannels = new byte[BaseObject.MaxInputChannels];
            _FollowBusVCAProperty = 255;
            InputLayerActive = true;

            FaderDisableTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            FaderDisableTimer.Tick += FaderDisableTimer_Tick;
        }

        /// <summary>
        /// Ends the fader lock-out that a layer change starts.
        /// </summary>
        private void FaderDisableTimer_Tick(object sender, EventArgs e)
        {
            FaderDisableTimer.Stop();
            RunningFlag = true;
        }

        /// <summary>
        /// Changes the layer the strips show. The faders are locked out for the fader-disable time
        /// so a moving fader does not send the old layer's value to the new one.
        /// </summary>
        public void InputChangelayer(int layer, bool fromHardware)
        {
            Logger.Write(string.Format("Layer change to {0} ({1})", layer, fromHardware ? "surface" : "screen"));
            CurrentLayer = layer;
            RunningFlag = false;
            FaderDisableTimer.Stop();
            FaderDisableTimer.Start();
            LayerStart?.Invoke(layer);
        }

        /// <summary>
        /// Puts the custom layer that DeActivateCurrentLayer set aside back on the screen.
        /// </summary>
        public void ActivateCurrentLayer(bool redraw)
        {
            MySurfaceDM.MoveForCustomStrips(MySurfaceDM.SavedScreenOffsett, MySurfaceDM.IsThistheLefthandSurface, MySurfaceDM.CustomScreenSideIsLeft, CurrentCustomLayer, CurrentMainCustomLayer, redraw);
            MySurfaceDM.SavedScreenOffsett = 0;
        }

        /// <summary>
        /// Takes the custom strips off the screen; their layer stays current.
        /// </summary>
        public void DeActivateCurrentLayer(bool redraw)
        {
            MySurfaceDM.MoveForCustomStrips(0, MySurfaceDM.IsThistheLefthandSurface, MySurfaceDM.CustomScreenSideIsLeft, CurrentCustomLayer, CurrentMainCustomLayer, redraw);
        }

        /// <summary>Clears the selected strip switch.</summary>
        public void ClearSelectedSwitch()
        {
            SelectedIndex = 0;
        }

        /// <summary>Forgets the channels selected for a cue ripple.</summary>
        public void CueRippleResetData()
        {
            Array.Clear(_CueRippleSelectedChannels, 0, _CueRippleSelectedChannels.Length);
        }

        /// <summary>Leaves select mode: press-and-hold select and assign end.</summary>
        public void SelectModeDeactivation(bool clearSelection)
        {
            PressandHoldSelectActive = false;
            AssignActive = false;
            if (clearSelection)
            {
                ClearSelectedSwitch();
            }
        }

        /// <summary>
        /// A VCA pop-out request for this side: 0 or 0xFF closes the pop-out, any other value pops
        /// out VCA group value - 1 onto the faders.
        /// </summary>
        public void processVcaPopouRequest(byte group)
        {
            if (group == 0 || group == 0xFF)
            {
                VCA_PopoutActive = false;
            }
            else
            {
                VCA_PopoutChannel = (ushort)(group - 1);
                VCA_PopoutActive = true;
            }
        }
    }
}
