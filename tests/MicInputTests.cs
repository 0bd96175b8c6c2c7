using System.Reflection;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using static Galritra.Objects.StateVariablesIds;

namespace Tests
{
    /// <summary>
    /// Rules of the channel's head-amp handlers (AudioMicInput). The device builds the section
    /// with its InputChannel, whose constructor casts to AudioDevice and so does not load under
    /// Mono; the section's own constructor without a channel does, and the phantom handler needs
    /// no more. The status word is the channel's, so that rule gets a channel holding only it.
    /// </summary>
    public class MicInputTests
    {
        /// <summary>A channel holding only the status word, as InputChannel registers it.</summary>
        class Channel : AudioObject
        {
            public readonly StateVarsSwitch32 Status = new StateVarsSwitch32();

            public Channel() : base(new DeviceManager()) { }

            public override StateVars getSV(ushort SvNumber)
            {
                return SvNumber == (ushort)StateVariableIDs.InputChannelSvIds.InputStatus ? Status : null;
            }
        }

        [Fact]
        public void A_48V_request_on_a_padded_input_is_refused()
        {
            AudioMicInput mic = new AudioMicInput();
            mic.InputA_PadSv.Data = 1;
            mic.InputA_PhantomSwSv.Data = 1;

            mic.ProcessInputA_PhantomSw(0);

            Assert.Equal(0, mic.InputA_PhantomSwSv.Data);
            Assert.Equal(0, mic.ActiveInput_PhantomSwSv.Data);
        }

        [Theory]
        [InlineData(2)]
        [InlineData(13)]
        [InlineData(14)]
        public void The_status_word_holds_the_delay_group_plus_one_in_bits_27_to_31(byte group)
        {
            // The section's channel is given here as the two-argument constructor would (it casts
            // the channel's manager to AudioDevice).
            AudioMicInput mic = new AudioMicInput();
            Channel channel = new Channel();
            typeof(AudioMicInput).GetField("parent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mic, channel);

            mic.UpdatesInputStaustFlags(group, StateVariableIDs.InputChannelSvIds.InputActive_DelayGroup);

            Assert.Equal((uint)(group + 1) << 27, channel.Status.Data);
        }
    }
}
