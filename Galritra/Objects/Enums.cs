namespace Galritra.Objects
{
    /// <summary>Routings of the three effects (delay, modulation, reverb) of an FX unit.</summary>
    public enum FxConfigurations
    {
        Serial_R_Parallel_D_M = 0,
        Serial_D_Parallel_R_M = 1,
        Serial_M_Parallel_R_D = 2,
        Parallel_R_D_Serial_M = 3,
        Parallel_M_D_Serial_R = 4,
        Parallel_R_M_Serial_D = 5,
        Dummy = 6,
        Delay_Only = 7,
        Reverb_Only = 8,
        Serial_D_M = 9,
        Serial_M_D = 10,
        Serial_R_M = 11,
        Serial_M_R = 12,
        Serial_R_D = 13,
        Serial_D_R = 14,
        Modulation_Only = 15,
        Serial_R_D_M = 16,
        Serial_R_M_D = 17,
        Serial_D_R_M = 18,
        Serial_D_M_R = 19,
        Serial_M_R_D = 20,
        Serial_M_D_R = 21,
        Parallel_R_D_M = 22,
        Parallel_M_D = 23,
        Parallel_M_R = 24,
        Parallel_R_D = 25,
        Mono_Modulation_Left = 26,
        Mono_Modulation_Right = 27,
        Mono_Delay_Left = 28,
        Mono_Delay_Right = 29,
        Mono_Reverb_Left = 30,
        Mono_Reverb_Right = 31,
        Mono_Modulation_Delay = 32,
        Mono_Modulation_Reverb = 33,
        Mono_Delay_Reverb = 34,
        Mono_Delay_Modulation = 35,
        Mono_Reverb_Modulation = 36,
        Mono_Reverb_Delay = 37,
    }

    /// <summary>Head amp modes.</summary>
    public enum HeadAmpMode : byte
    {
        HEADAMP_MODE_DRONE = 0,
    }

    /// <summary>The A and B inputs of a channel.</summary>
    public enum InputSocket : byte
    {
        Select_InputA = 0,
        Select_InputB = 1,
    }

    /// <summary>Socket type constants.</summary>
    public enum TypeSconstants : byte
    {
        MIC_RP_MODE = 0,
        MIC_RA_MODE = 1,
    }

    /// <summary>
    /// Handles audio data from the racks.
    /// </summary>
    public static class AudioHandler
    {
        /// <summary>Which rack a data packet came from.</summary>
        public enum eAudioMessages : ushort
        {
            DATA_FROM_RACK_ONE = StateVariablesIds.StateVariableIDs.AudioDeviceIDs.ProcessRack1_function,
            DATA_FROM_RACK_TWO = StateVariablesIds.StateVariableIDs.AudioDeviceIDs.ProcessRack2_function,
        }
    }
}
