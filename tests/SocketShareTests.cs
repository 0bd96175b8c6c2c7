using System.Collections.Generic;
using Galritra.Messages;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using Id = Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace Tests
{
    /// <summary>
    /// A rack socket shared by several input channels (IORackControl): a phantom, pad or safe
    /// change reaches every other channel patched to it, under the id of the input (A or B) that
    /// the channel has it on. The channels (InputChannel) cast to AudioDevice and don't load here,
    /// nor does AssignInputAudioPatch: each channel is a receiver that keeps what the rack tells
    /// it, put on the socket's list with the patch id AudioMicInput.cs passes. Socket 0 of the
    /// local rack has no FPGA send, so the change goes on to the channels.
    /// </summary>
    [Collection("ConsoleData")]
    public class SocketShareTests
    {
        const ushort A = (ushort)Id.InputChannelSvIds.Input_MainA_AudioPatch;
        const ushort B = (ushort)Id.InputChannelSvIds.Input_MainB_AudioPatch;

        class Channel : AudioObject
        {
            public readonly List<string> Told = new List<string>();

            public Channel() : base(new DeviceManager()) { }

            public override void UpdateFromRackByte(ushort patch, byte data) => Told.Add(patch + " " + data);

            public override void UpdateFromRackSafe(ushort patch, bool data) => Told.Add(patch + " " + data);
        }

        readonly DeviceManager dm = new DeviceManager { DeviceServerID = Message.eServerIDs.ANALOGUE_DSP };
        readonly Channel source = new Channel(), onA = new Channel(), onB = new Channel();

        /// <summary>What a channel is told: the id that its UpdateFromRack* handler switches on, and the value.</summary>
        static string Told(Id.InputChannelSvIds id, string data) => (ushort)id + " " + data;

        /// <summary>The local rack as AudioDevice.CreateObjects.cs makes it, with socket 0 patched to the three channels.</summary>
        IORackControl Rack()
        {
            IORackControl rack = new IORackControl(dm, 0, BaseObject.eRackType.mioST) { Parent = dm, Name = BaseObject.RackControllerNames[0], Handle = 9001 };
            rack.InputList[0] = new List<IORackControl.PatchSave>
            {
                new IORackControl.PatchSave(A, source), new IORackControl.PatchSave(A, onA), new IORackControl.PatchSave(B, onB),
            };
            return rack;
        }

        [Fact]
        public void A_channels_phantom_switch_reaches_the_others_on_the_socket_on_their_own_input()
        {
            Rack().SetPhamtomValue(0, BaseObject.Switch_ON, A, source);

            Assert.Empty(source.Told);
            Assert.Equal(new[] { Told(Id.InputChannelSvIds.InputA_PhantomSw, "1") }, onA.Told);
            Assert.Equal(new[] { Told(Id.InputChannelSvIds.InputB_PhantomSw, "1") }, onB.Told);
        }

        [Fact]
        public void An_automated_phantom_switch_on_a_later_socket_reaches_its_channels()
        {
            IORackControl rack = Rack();
            rack.InputList[1] = rack.InputList[0];

            rack.EntryPointMessage(new DataMsg { SvParamID = (ushort)Id.IORackControlSvIds.InputPhantomPower1 + 1, DataBlock = new byte[] { BaseObject.Switch_ON }, AutomationFlag = true });

            Assert.Equal(new[] { Told(Id.InputChannelSvIds.InputA_PhantomSw, "1") }, onA.Told);
        }

        [Fact]
        public void A_pad_switched_at_the_rack_reaches_every_channel_on_the_socket()
        {
            Rack().EntryPointMessage(new DataMsg { SvParamID = (ushort)Id.IORackControlSvIds.InputMicLineSwitch1, DataBlock = new byte[] { BaseObject.Switch_ON } });

            Assert.Equal(new[] { Told(Id.InputChannelSvIds.InputA_PadSwitch, "1") }, onA.Told);
            Assert.Equal(new[] { Told(Id.InputChannelSvIds.InputB_PadSwitch, "1") }, onB.Told);
        }

        [Fact]
        public void A_channels_mic_safe_marks_each_channel_on_the_socket_on_its_own_input()
        {
            // No second socket (0xffff): each patch is told under its own input.
            Rack().SaveMicAmp(0, true, false, source, 0xffff);

            Assert.Equal(new[] { Told(Id.InputChannelSvIds.InputA_Safes, "True") }, onA.Told);
            Assert.Equal(new[] { Told(Id.InputChannelSvIds.InputB_Safes, "True") }, onB.Told);
        }
    }
}
