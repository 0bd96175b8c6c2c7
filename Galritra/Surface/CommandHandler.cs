using static Galritra.Objects.StateVariablesIds;

namespace Galritra.Objects
{
    /// <summary>
    /// A surface state-variable handler: called with the id of the state variable that changed.
    /// </summary>
    public delegate void CommandHandler(StateVariableIDs.SurfaceDeviceIDs SvID);
}
