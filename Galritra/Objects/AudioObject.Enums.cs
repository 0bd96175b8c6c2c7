using static Galritra.Objects.StateVariablesIds;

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

        /// <summary>
        /// The first send bus's ids of an input (Base + 10 * bus), as InputChannel.ChannelMode.cs hands them
        /// to the bus handlers: level, on and source of each side.
        /// </summary>
        public enum InputSV_BusRouting_Indexes : ushort
        {
            Input_Mix_Bus1_Start_Idx = StateVariableIDs.InputChannelSvIds.BUS_LEFT_ON,
            Input_Bus1R_Gain_Idx = StateVariableIDs.InputChannelSvIds.BUS_RIGHT_LEVEL,
            Input_Bus1L_Gain_Idx = StateVariableIDs.InputChannelSvIds.BUS_LEFT_LEVEL,
            Input_Bus1R_Source_Idx = StateVariableIDs.InputChannelSvIds.BUS_RIGHT_ON,
            Input_Bus_Right_Index = StateVariableIDs.InputChannelSvIds.BUS_RIGHT_SOURCE,
            Input_Bus1L_Index = StateVariableIDs.InputChannelSvIds.BUS_LEFT_ON,
            Input_Bus_Left_Index = StateVariableIDs.InputChannelSvIds.BUS_LEFT_SOURCE,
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

        /// <summary>
        /// Channel pairing modes (the ChannelMode byte of a channel), on the scale the device writes
        /// with InputChannelModes (AudioDevice.CuesAndChannelModes.cs through ChangeChannelMode): 9 and 10 are the
        /// talkback pair, held from automation (InputChannel.Messages.cs "DirectOutput (9)", its other version and
        /// InputChannel.FaderInsertOnPan.cs test 9 and 10); 5 (the stereo-pan pair's first channel, as AudioPan and
        /// FrameSelectObj.Safes read it) relays to the partner's right, 7 to the right and 8 to the
        /// left, as InputChannel.Messages.OtherVersion.cs relays them.
        /// </summary>
        public static class ChannelModes
        {
            public const byte Off = (byte)StateVariableIDs.InputChannelModes.Off;
            public const byte DIRECT_OUTPUTS = (byte)StateVariableIDs.InputChannelModes.TalkbackFollower;
            public const byte HAR_MUTE = (byte)StateVariableIDs.InputChannelModes.TalkbackSub;
            public const byte PAIRED_CHANNEL_RIGHT = (byte)StateVariableIDs.InputChannelModes.StereoPanFollower;
            public const byte PAIRED_CHANNEL_RIGHT_GANGED_EQ = 7;
            public const byte PAIRED_CHANNEL_LEFT = 8;
            public const byte PAIRED_CHANNEL_LEFT_GANGED_EQ = PAIRED_CHANNEL_LEFT;  // no file gives its number; InputChannel.Messages.OtherVersion.cs has one left relay (8)
            public const byte PAIRED_CHANNEL_LEFT_GANGED_EQ_HPF_DELAY_DIRECT_OUT = PAIRED_CHANNEL_LEFT;
            public const byte TalkBackA = (byte)StateVariableIDs.InputChannelModes.TalkbackFollower;
            public const byte TalkBackB = (byte)StateVariableIDs.InputChannelModes.TalkbackSub;
        }

        /// <summary>Colours of an input channel's on/off switch (switch colour bytes).</summary>
        public static class InputChannelAssColours
        {
            /// <summary>Talkback mode of a mix-mode channel.</summary>
            public const byte MixMode_TB_Mode_Colour = (byte)SwitchDrv.SwitchColours.YellowRGB;
        }

        /// <summary>
        /// The state variables that the audio device reads on other objects by name, each equal to
        /// the id under which that object keeps it (CH_ on an input channel, OP_ on an output
        /// channel, VCA_ on a VCA group, the rest on the monitor controller).
        /// </summary>
        public enum StateVarNames : ushort
        {
            CH_SoloSw = (ushort)StateVariableIDs.InputChannelSvIds.ChannelSoloStatus,
            CH_MuteData = (ushort)StateVariableIDs.InputChannelSvIds.ChannelOn,
            OP_SoloSw = (ushort)StateVariableIDs.OutputChannelSvIds.OutputSoloStatus,
            VCA_SoloSw = (ushort)StateVariableIDs.VcaGroupIDs.VcaSoloStatus,
            VCA_MuteData = (ushort)StateVariableIDs.VcaGroupIDs.VcaOn,
            SOLO_Active = (ushort)StateVariableIDs.MonitorControlIDs.Solo_Clear_Switch,
            SOLO_SOLO_PeakScribbleMode = (ushort)StateVariableIDs.MonitorControlIDs.Solo_Clear_Colour,
            Mon_Dim_SW = (ushort)StateVariableIDs.MonitorControlIDs.Monitor_Dim_SW,
        }

        /// <summary>Levels the FPGA mixers are set to when the bus modes are rebuilt.</summary>
        public enum BackupLevelScriptNumbers : uint
        {
            SetMixBusMixer = 0,
            SetMatrixMixer = 1,
            UpdateMonitorMixer = 2,
        }

        /// <summary>The talkback actions, as the monitor controller's talkback switch ids.</summary>
        public static class AudioDataStreamGenerator
        {
            public enum ActionCodes : ushort
            {
                ActionCode_TalkToBus1 = (ushort)StateVariableIDs.MonitorControlIDs.Talkback_On,
                ActionCode_TalkToMonitor = (ushort)StateVariableIDs.MonitorControlIDs.Ext_TB_To_Monitor_SW,
                ActionCode_Talk_From_External = (ushort)StateVariableIDs.MonitorControlIDs.Ext_TB_To_Phones_SW,
                ActionCode_Talk_From_Internal = (ushort)StateVariableIDs.MonitorControlIDs.Int_TB_To_Phones_SW,
            }
        }

        /// <summary>Console colour values.</summary>
        public static class ConsoleLib
        {
            /// <summary>Colours of an on/off status switch (the channel LED bytes).</summary>
            public enum eOnOffStatusColour : byte
            {
                OFF_USED = 17,
                LIT_SEND = 32,
            }
        }

        /// <summary>Ids of the engine's network state variables.</summary>
        public static class EngCtl
        {
            public static class NetworkSvEnumerations
            {
                /// <summary>Audio device requests sent by the controls.</summary>
                public enum eAudioDevice : ushort
                {
                    SOLO_CLEAR = 0,
                }
            }
        }

        /// <summary>DSP module numbers of the output channels: output n is Audiooutputchannel1 + n.</summary>
        public static class moduleaudiooutputchannel
        {
            public const uint Audiooutputchannel1 = 640;
        }
    }
}
