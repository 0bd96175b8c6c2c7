namespace Galritra.Objects
{
    public partial class AudioObject
    {
        /// <summary>Patch numbers of the audio rack option cards.</summary>
        public enum AudioRackOptionPatches : ushort
        {
            Din1Patch = 0,
            Din32Patch = 31,
            WRet1Patch = 32,
        }

        /// <summary>Bus configurations.</summary>
        public enum BusConfig
        {
            MIX = 0,
        }

        /// <summary>Patch number ranges of the I/O matrix (the number in each name is its value).</summary>
        public enum IO_Matrix_Ranges : ushort
        {
            AnaloguePatch1 = 1,
            AnaloguePatch64 = 64,
            AnaloguePatch65 = 65,
            AnaloguePatch128 = 128,
            AnaloguePatch129 = 129,
            AnaloguePatch192 = 192,
            AnaloguePatch193_RCLROL = 193,
            AnaloguePatch194_SPKRTN = 194,
            AnaloguePatch200_UNAV = 200,
            Switched201_RTE1 = 201,
            Switched232_RTE32 = 232,
            Switched233_DDI1 = 233,
            Switched296_DDI64 = 296,
            Digital299_DANTE1 = 299,
            Digital301_DANTE3 = 301,
            Switched1001_RTE1 = 1001,
            Switched1032_RTE32 = 1032,
            Switched1033_DDI1 = 1033,
            Switched1096_DDI64 = 1096,
        }

        /// <summary>Per-bus routing state-variable indexes of an input (Base + bus).</summary>
        public enum InputSV_BusRouting_Indexes : ushort
        {
            Input_Mix_Bus1_Start_Idx = 0,
            Input_Bus1R_Gain_Idx = 64,
            Input_Bus1L_Gain_Idx = 128,
            Input_Bus1R_Source_Idx = 192,
            Input_Bus_Right_Index = 256,
            Input_Bus1L_Index = 320,
            Input_Bus_Left_Index = 384,
        }

        /// <summary>Gain state-variable indexes of an input.</summary>
        public enum InputSV_Gain_Indexes : ushort
        {
            Input_MicGainA_Idx = 0,
            Input_MicGainB_Idx = 1,
        }

        /// <summary>Mic state-variable indexes of an input.</summary>
        public enum InputSV_Mic_Indexes : ushort
        {
            Input_PhantomPowerA_Idx = 0,
            Input_PhantomPowerB_Idx = 1,
            Input_PadA_Idx = 2,
            Input_PadB_Idx = 3,
            Input_MainA_Idx = 4,
            Input_MainB_Idx = 5,
            Input_MainOutput_Idx = 6,
        }

        /// <summary>Input status flags.</summary>
        public enum InputStatusFlags : uint
        {
            EqB1Fx = 1,
            EqB1waves = 2,
            EqBand1est = 4,
            EqHpftest = 8,
            EqHpftfx = 16,
            EqHpftwaves = 32,
            Eqorder = 64,
        }

        /// <summary>A/B select state-variable index of an input.</summary>
        public enum InputSv_SelectAB_Indexes : ushort
        {
            Input_SelectAB_Idx = 0,
        }

        /// <summary>VCA output statuses.</summary>
        public enum OutputStatuses
        {
            VcaOff = 0,
            VcaAssignedFlashUnselected = 1,
            VcaSolo = 2,
            VcaRed = 3,
            VcaFlashRedUnselected = 4,
        }

        /// <summary>Pre-fader source switch values.</summary>
        public enum Source_PreFader
        {
            Switch_OFF = 0,
        }

        /// <summary>Source select switch values.</summary>
        public enum Source_Select
        {
            Switch_OFF = 0,
            Switch_ON = 1,
        }

        /// <summary>Subscriber states.</summary>
        public enum SubscriberStates
        {
            Unassigned = 0,
        }

        /// <summary>Switch values.</summary>
        public enum Switch
        {
            Off = 0,
            On = 1,
        }

        /// <summary>Channel pairing modes (the ChannelMode byte of a channel).</summary>
        public static class ChannelModes
        {
            public const byte Off = 0;
            public const byte DIRECT_OUTPUTS = 1;
            public const byte HAR_MUTE = 2;
            public const byte PAIRED_CHANNEL_RIGHT = 3;
            public const byte PAIRED_CHANNEL_RIGHT_GANGED_EQ = 4;
            public const byte PAIRED_CHANNEL_LEFT = 5;
            public const byte PAIRED_CHANNEL_LEFT_GANGED_EQ = 6;
            public const byte PAIRED_CHANNEL_LEFT_GANGED_EQ_HPF_DELAY_DIRECT_OUT = 7;
            public const byte TalkBackA = 8;
            public const byte TalkBackB = 9;
        }

        /// <summary>Colours of an input channel's on/off switch (switch colour bytes).</summary>
        public static class InputChannelAssColours
        {
            /// <summary>Talkback mode of a mix-mode channel.</summary>
            public const byte MixMode_TB_Mode_Colour = (byte)SwitchDrv.SwitchColours.YellowRGB;
        }
    }
}
