namespace Galritra.Objects
{
    public partial class DeviceManager
    {
        /// <summary>Monitor modes.</summary>
        public enum AudioModes
        {
            mstMON = 0,
            mstMONMST = 1,
        }

        /// <summary>Programs a device talks to.</summary>
        public enum ProgramIDs : ushort
        {
            ConsoleFeedback = 0,
        }

        /// <summary>SHARC DSP functions.</summary>
        public enum SmDsp : ushort
        {
            VcaMute = 0,
        }

        /// <summary>Switch colour values.</summary>
        public enum SwitchSvIds : ushort
        {
            BLACK = 0,
            MUSTARD = 1,
        }

        /// <summary>Data of the cue ripple.</summary>
        public static class StaticCueData
        {
            /// <summary>The type byte of a cue ripple block: 0 an output (mix) channel, otherwise an input.</summary>
            public enum ChannelType
            {
                MixChannel = 0,
                InputChannel = 1,
            }
        }
    }
}
