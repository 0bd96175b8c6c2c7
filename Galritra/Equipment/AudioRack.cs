using static Galritra.Objects.StateVariablesIds;

namespace Galritra.Equipment
{
    /// <summary>
    /// The audio rack equipment.
    /// </summary>
    public class AudioRack
    {
        /// <summary>
        /// State variables of the rack's channels.
        /// </summary>
        public class StateVariables
        {
            /// <summary>Input channel parameters, under the input channel's own state-variable ids.</summary>
            public enum Parameters : ushort
            {
                Channel_Mode = StateVariableIDs.InputChannelSvIds.ChannelMode,
                Channel_Pan_State = StateVariableIDs.InputChannelSvIds.PanState,
                SourceToggle_Switch = StateVariableIDs.InputChannelSvIds.TwinInputModeSelectSwitch,
            }
        }
    }
}
