using System;
using System.Collections.Generic;
using Galritra;
using static Galritra.Objects.StateVariablesIds;

// Stand-ins for the surface's panel and screen objects, which the surface program declares and
// creates but does not hold: each keeps what its callers hand it (strip assignments, encoder
// modes, meter blocks) and drives no hardware; the objects of the screen sections are empty.
namespace Galritra.Objects
{
    /// <summary>
    /// Controller of one input strip: which input channel it shows and which control shows each of
    /// the channel's state variables.
    /// </summary>
    public class InputChannelCtrlObj : SurfaceObject
    {
        public readonly Dictionary<StateVariableIDs.InputChannelCtlSvIds, object> WindObjMap = new Dictionary<StateVariableIDs.InputChannelCtlSvIds, object>();

        public InputChannelCtrlObj(DeviceManager dm, int objIndex, bool custom, int channel) : base(dm)
        {
            IpObjIndex = objIndex;
            IsCustom = custom;
            Channel = channel;
        }

        public int IpObjIndex { get; set; }
        public bool IsCustom { get; private set; }
        public int Channel { get; private set; }

        /// <summary>Last routing values seen; 255 forces the next value through.</summary>
        public int oldLeftMain;
        public int oldLeftInsert;
        public int oldRightMain;
        public int oldRightInsert;

        public TopControls TopControl { get; private set; }
        public MiddleControls MiddleControl { get; private set; }
        public BottomControls BottomControl { get; private set; }

        /// <summary>Attaches the strip's three sections.</summary>
        public void setupGuiObjects(TopControls top, MiddleControls middle, BottomControls bottom)
        {
            TopControl = top;
            MiddleControl = middle;
            BottomControl = bottom;
        }
    }

    /// <summary>Controller of the bus sends of one input strip.</summary>
    public class InputChannelCtrlObjBus : SurfaceObject
    {
        public readonly Dictionary<StateVariableIDs.InputChannelCtlSvIds, object> WindObjMap = new Dictionary<StateVariableIDs.InputChannelCtlSvIds, object>();

        public InputChannelCtrlObjBus(DeviceManager dm, int objIndex) : base(dm)
        {
            ObjIndex = objIndex;
        }

        public int ObjIndex { get; private set; }
    }

    /// <summary>Controller of one output strip.</summary>
    public class OutputChannelCtrlObj : SurfaceObject
    {
        public readonly Dictionary<StateVariableIDs.OutputChannelCtlSvIds, object> WindObjMap = new Dictionary<StateVariableIDs.OutputChannelCtlSvIds, object>();

        public OutputChannelCtrlObj(DeviceManager dm, int objIndex, bool custom, int channel) : base(dm)
        {
            OpObjIndex = objIndex;
            IsCustom = custom;
            Channel = channel;
        }

        public int OpObjIndex { get; set; }
        public bool IsCustom { get; private set; }
        public int Channel { get; private set; }

        public int oldLeftMain;
        public int oldLeftInsert;
        public int oldRightMain;
        public int oldRightInsert;
    }

    /// <summary>Controller of the matrix sends of one output strip.</summary>
    public class OutputChannelCtrlObjBus : SurfaceObject
    {
        public readonly Dictionary<StateVariableIDs.OutputChannelCtlSvIds, object> WindObjMap = new Dictionary<StateVariableIDs.OutputChannelCtlSvIds, object>();

        public OutputChannelCtrlObjBus(DeviceManager dm, int objIndex) : base(dm)
        {
            ObjIndex = objIndex;
        }

        public int ObjIndex { get; private set; }
    }

    /// <summary>Controller of the VCA strips shown on the screen.</summary>
    public class VCADisplayObj : SurfaceObject
    {
        public readonly List<VCAstrip> DisplayedVCAStrips = new List<VCAstrip>();

        /// <summary>Which VCA strip shows each VCA (by VCA number).</summary>
        public readonly Dictionary<int, VCAstrip> WndObjMap = new Dictionary<int, VCAstrip>();

        public VCADisplayObj(DeviceManager dm) : base(dm)
        {
        }

        /// <summary>Maps the displayed strips, in order, to VCA 0, 1, ...</summary>
        public void MapSVIdsToWndObjMap()
        {
            WndObjMap.Clear();
            for (int i = 0; i < DisplayedVCAStrips.Count; i++)
            {
                WndObjMap[i] = DisplayedVCAStrips[i];
            }
        }
    }

    /// <summary>The lower encoder bank and what it controls.</summary>
    public class LowerEncoderCtrlObj : SurfaceObject
    {
        public LowerEncoderCtrlObj(DeviceManager dm) : base(dm)
        {
        }

        public EncoderControllerModes CurrentEncoderMode { get; private set; }
        public ushort CurrentEncoderChannel { get; private set; }
        private EncoderControllerModes PreviousEncoderMode;

        /// <summary>Puts the encoders in a mode for a channel; the mode before it is kept.</summary>
        public void setEncoderModes(EncoderControllerModes mode, BaseObject target, ushort channel, bool keepPrevious)
        {
            if (!keepPrevious)
            {
                PreviousEncoderMode = CurrentEncoderMode;
            }
            CurrentEncoderMode = mode;
            CurrentEncoderChannel = channel;
        }

        /// <summary>Returns the encoders to the mode they had before the last setEncoderModes.</summary>
        public void FindEncoderMode()
        {
            CurrentEncoderMode = PreviousEncoderMode;
        }
    }

    /// <summary>The master fader panel.</summary>
    public class MasterFaderObj : SurfaceObject
    {
        public MasterFaderObj(DeviceManager dm) : base(dm)
        {
        }

        public bool HardwareEventsIn { get; private set; }
        public byte[] MeterBuffer { get; private set; }
        public byte[] LCRMeterBuffer { get; private set; }
        public byte[] MonitorMeterBuffer { get; private set; }

        /// <summary>Starts taking the panel's hardware events.</summary>
        public void addHardwareEventsIn()
        {
            HardwareEventsIn = true;
        }

        /// <summary>Keeps the latest meter blocks for the panel's meters.</summary>
        public void MeterData_Function(byte[] meterBuffer, byte[] lcrMeterBuffer, byte[] monitorMeterBuffer)
        {
            MeterBuffer = meterBuffer;
            LCRMeterBuffer = lcrMeterBuffer;
            MonitorMeterBuffer = monitorMeterBuffer;
        }
    }

    /// <summary>A user-defined buttons panel.</summary>
    public class UserDefsButtonsObj : SurfaceObject
    {
        public UserDefsButtonsObj(DeviceManager dm) : base(dm)
        {
        }

        public bool HardwareEventsIn { get; private set; }

        /// <summary>Starts taking the panel's hardware events.</summary>
        public void addHardwareEventsIn()
        {
            HardwareEventsIn = true;
        }
    }

    /// <summary>A set of surface controls assigned together to a layer.</summary>
    public class AssignmentSet { }

    /// <summary>Surface objects of the screen sections; declared by the surface device.</summary>
    public class AssignControllerObj : SurfaceObject { public AssignControllerObj(DeviceManager dm) : base(dm) { } }
    public class AssignVCAObjIW : SurfaceObject { public AssignVCAObjIW(DeviceManager dm) : base(dm) { } }
    public class BusesSetupObjIW : SurfaceObject { public BusesSetupObjIW(DeviceManager dm) : base(dm) { } }
    public class ChannelsSetupObjIW : SurfaceObject { public ChannelsSetupObjIW(DeviceManager dm) : base(dm) { } }
    public class BusInputTrimObj : SurfaceObject { public BusInputTrimObj(DeviceManager dm) : base(dm) { } }
    public class BusObj : SurfaceObject { public BusObj(DeviceManager dm) : base(dm) { } }
    public class BusObjOutput : SurfaceObject { public BusObjOutput(DeviceManager dm) : base(dm) { } }
    public class BusPanControlObj : SurfaceObject { public BusPanControlObj(DeviceManager dm) : base(dm) { } }
    public class DynamicsObj : SurfaceObject { public DynamicsObj(DeviceManager dm) : base(dm) { } }
    public class DynamicsObjOutput : SurfaceObject { public DynamicsObjOutput(DeviceManager dm) : base(dm) { } }
    public class EncoderCtrlObj : SurfaceObject { public EncoderCtrlObj(DeviceManager dm) : base(dm) { } }
    public class FollowGEQObj : SurfaceObject { public FollowGEQObj(DeviceManager dm) : base(dm) { } }
    public class GraphicEQObj : SurfaceObject { public GraphicEQObj(DeviceManager dm) : base(dm) { } }
    public class InputFaderCtrlObj : SurfaceObject { public InputFaderCtrlObj(DeviceManager dm) : base(dm) { } }
    public class OutputOutputMappingObj : SurfaceObject { public OutputOutputMappingObj(DeviceManager dm) : base(dm) { } }
    public class SettingsLibCtlObj : SurfaceObject { public SettingsLibCtlObj(DeviceManager dm) : base(dm) { } }
    public class SingleEqObj : SurfaceObject { public SingleEqObj(DeviceManager dm) : base(dm) { } }
    public class SingleFxUnitSurfaceObj : SurfaceObject { public SingleFxUnitSurfaceObj(DeviceManager dm) : base(dm) { } }
    public class SingleFxDelaySurfaceObj : SurfaceObject { public SingleFxDelaySurfaceObj(DeviceManager dm) : base(dm) { } }
    public class SingleFxReverbSurfaceObj : SurfaceObject { public SingleFxReverbSurfaceObj(DeviceManager dm) : base(dm) { } }
    public class SingleFxModulationSurfaceObj : SurfaceObject { public SingleFxModulationSurfaceObj(DeviceManager dm) : base(dm) { } }
    public class SocketAssignObj : SurfaceObject { public SocketAssignObj(DeviceManager dm) : base(dm) { } }
    public class SocketRemapperObj : SurfaceObject { public SocketRemapperObj(DeviceManager dm) : base(dm) { } }
    public class UpperEncoderCtrlObj : SurfaceObject { public UpperEncoderCtrlObj(DeviceManager dm) : base(dm) { } }
    public class VerticalLeftEncoderCtrlObj : SurfaceObject { public VerticalLeftEncoderCtrlObj(DeviceManager dm) : base(dm) { } }
    public class VerticalRightEncoderCtrlObj : SurfaceObject { public VerticalRightEncoderCtrlObj(DeviceManager dm) : base(dm) { } }
    public class FaderObj : SurfaceObject { public FaderObj(DeviceManager dm) : base(dm) { } }
    public class ColourOled96_96Obj : SurfaceObject { public ColourOled96_96Obj(DeviceManager dm) : base(dm) { } }
    public class CustomHardware : SurfaceObject { public CustomHardware(DeviceManager dm) : base(dm) { } }

    /// <summary>How the surface follows the selected bus.</summary>
    public enum FollowModes
    {
    }

    /// <summary>Test server of the surface (takes commands from a test client).</summary>
    public class TestServer { }

    /// <summary>Called when a layer has been started.</summary>
    public delegate void StartLayerHandler(int layer);

    /// <summary>A UI update posted to a pop-out window.</summary>
    public delegate void UIUpdate();
}
