using static Galritra.Objects.StateVariablesIds;

namespace Galritra.Objects
{
    /// <summary>Sets the input gain section of a strip to a channel mode (0 mono, 1 linked, 2 stereo, 4 talkback).</summary>
    public delegate void UpdateSingleInputGainStereo(TopControls control, int channelMode);
    /// <summary>Shows or hides the input section of a strip.</summary>
    public delegate void UpdateInputVisiableStatus(TopControls control, bool visible);
    /// <summary>Shows or hides the dynamics section of a strip.</summary>
    public delegate void UpdateDynamicsVisiableStatus(TopControls control, bool visible);
    /// <summary>Shows or hides the EQ section of a strip.</summary>
    public delegate void UpdateEqVisiableStatus(TopControls control, bool visible);
    /// <summary>Shows or hides the pan of a strip.</summary>
    public delegate void UpdatePanVisibleStatus(BottomControls control, bool visible);
    /// <summary>Shows or hides the bus sends of a strip.</summary>
    public delegate void UpdateBusesVisibleStatus(MiddleControls control, bool visible);
    /// <summary>Refreshes the bus control that shows a bus name state variable.</summary>
    public delegate void UpdateSingleBusStatus(StateVariableIDs.SurfaceDeviceIDs svID);
}
