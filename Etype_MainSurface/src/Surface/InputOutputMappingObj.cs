using Galritra;

namespace Galritra.Objects
{
    /// <summary>
    /// Status of an input channel pair, as the audio rack reports it per pair in the channel-mode
    /// block (the same codes as BottomControls.ChannelMode).
    /// </summary>
    public enum ChannelModeStatusFlags
    {
        MONO = 0,
        MasterMonoLinkedSlave = 1,
        CurrentStereoDisplay = 2,
        StereoLRTalkBack = 4,
        UserOptionChannelModes = 8
    }

    /// <summary>
    /// Where an input channel lands: the strip it is shown on and its mapping flag.
    /// </summary>
    public class OutputMappingData
    {
        public ushort Strip;
        public SurfaceDevice.ChannelModeTypeFlags Flag;
    }

    /// <summary>
    /// The order of the input channels on the surface: InputMapping[strip] is the channel shown on
    /// that strip. regenerateMaps derives the inverse map, the linked flags and the meter indexes.
    /// </summary>
    public class InputOutputMappingObj : SurfaceObject
    {
        public byte[] InputMapping;
        private ushort[] StripOfChannel;
        private SurfaceDevice.ChannelModeTypeFlags[] Flags;
        private ushort[] MonoIndex;
        private readonly StateVarsBlock ChannelModes;

        /// <summary>
        /// channelModes is the channel-mode status (one byte per channel pair), read on each
        /// regenerateMaps.
        /// </summary>
        public InputOutputMappingObj(DeviceManager dm, int channels, StateVarsBlock channelModes) : base(dm)
        {
            ChannelModes = channelModes;
            InputMapping = new byte[channels];
            for (int i = 0; i < channels; i++)
            {
                InputMapping[i] = (byte)i;
            }
            regenerateMaps();
        }

        /// <summary>
        /// Rebuilds the derived maps from InputMapping and the channel modes. A channel of a pair in
        /// stereo is DSP-linked; its meters take two entries, a mono channel's one.
        /// </summary>
        public void regenerateMaps()
        {
            int channels = InputMapping.Length;
            StripOfChannel = new ushort[channels];
            Flags = new SurfaceDevice.ChannelModeTypeFlags[channels];
            MonoIndex = new ushort[channels];
            for (ushort strip = 0; strip < channels; strip++)
            {
                if (InputMapping[strip] < channels)
                {
                    StripOfChannel[InputMapping[strip]] = strip;
                }
            }
            byte[] modes = ChannelModes.Data;
            ushort meter = 0;
            for (int channel = 0; channel < channels; channel++)
            {
                int pair = channel / 2;
                bool linked = pair < modes.Length && modes[pair] == (byte)ChannelModeStatusFlags.CurrentStereoDisplay;
                Flags[channel] = linked ? SurfaceDevice.ChannelModeTypeFlags.DSPLinked : SurfaceDevice.ChannelModeTypeFlags.Mono;
                MonoIndex[channel] = meter;
                meter += (ushort)(linked ? 2 : 1);
            }
        }

        /// <summary>The channel shown on a strip.</summary>
        public ushort getMappedInputChannel(ushort strip)
        {
            return InputMapping[strip];
        }

        /// <summary>The channel a layer item number maps to.</summary>
        public ushort getMappedInputIndex(ushort number)
        {
            return InputMapping[number];
        }

        public SurfaceDevice.ChannelModeTypeFlags getMappedInputChannelFlag(ushort channel)
        {
            return Flags[channel];
        }

        /// <summary>The channel's first entry in a meter block packed by channel mode.</summary>
        public ushort getMonoInputIndex(ushort channel)
        {
            return MonoIndex[channel];
        }

        public OutputMappingData getOutputMappedData(ushort channel)
        {
            return new OutputMappingData { Strip = StripOfChannel[channel], Flag = Flags[channel] };
        }
    }
}
