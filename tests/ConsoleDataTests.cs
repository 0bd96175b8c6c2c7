using CDC_Globals;
using Galritra.Objects;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The console data rules of BaseObject: console model from the registry, sizes, helpers.
    /// </summary>
    [Collection("ConsoleData")]
    public class ConsoleDataTests
    {
        private static void SetInfo(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CDC_Strings.STR_CDC_InfoKey))
            {
                if (value == null)
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, value);
                }
            }
        }

        [Theory]
        [InlineData("CDC8-32 Single PC", BaseObject.eCDC_ConsoleType.CDC_8_32, 64, 48, 3)]
        [InlineData("CDC8-16 1PC Sidecar A", BaseObject.eCDC_ConsoleType.SideCar16, 32, 24, 3)]
        [InlineData("CDC_8_24", BaseObject.eCDC_ConsoleType.CDC_8_24, 48, 30, 0)]
        [InlineData("CDC_8_24_2_2", BaseObject.eCDC_ConsoleType.CDC_8_24_2_2, 48, 54, 0)]
        [InlineData("Odin2_32", BaseObject.eCDC_ConsoleType.Odin2_32, 64, 56, 3)]
        [InlineData("RSCL", BaseObject.eCDC_ConsoleType.RSCL, 64, 62, 0)]
        [InlineData("Leo", BaseObject.eCDC_ConsoleType.Leo, 96, 62, 0)]
        public void GetConsoleSize_sets_the_model_and_its_counts(string value, BaseObject.eCDC_ConsoleType type, int inputs, int outputs, int mix)
        {
            SetInfo(BaseObject.ConsoleTypeValueName, value);

            Assert.True(BaseObject.GetConsoleSize());
            Assert.Equal(type, BaseObject.CDC_Consoletype);
            Assert.Equal(inputs, BaseObject.MaxInputChannels);
            Assert.Equal(outputs, BaseObject.MaxOutputChannels);
            Assert.Equal(mix, BaseObject.MaxMixChannels);
            Assert.Equal(outputs + mix, BaseObject.MaxFpgaBuss);
        }

        [Theory]
        [InlineData("Not a console")]
        [InlineData(null)]
        public void GetConsoleSize_fails_and_keeps_the_counts_without_a_known_model(string value)
        {
            SetInfo(BaseObject.ConsoleTypeValueName, "CDC8-32 Single PC");
            BaseObject.GetConsoleSize();
            SetInfo(BaseObject.ConsoleTypeValueName, value);

            Assert.False(BaseObject.GetConsoleSize());
            Assert.Equal(48, BaseObject.MaxOutputChannels);
        }

        [Fact]
        public void Output_names_start_with_the_mix_channels_in_system_and_scroll_order()
        {
            BaseObject.SetConsoleSize(BaseObject.eCDC_ConsoleType.CDC_8_32);
            var obj = new BaseObject();

            Assert.Equal(BaseObject.SystemMixChannelNames[2], BaseObject.getSystemOutputChannelNames(2));
            Assert.Equal("OutputChannel1", BaseObject.getSystemOutputChannelNames(3));
            Assert.Equal(BaseObject.SystemMixChannelNames[2], obj.getScrollOrderOutputChannelNames(2));
            Assert.Equal("OutputChannel1", obj.getScrollOrderOutputChannelNames(3));
        }

        [Fact]
        public void TestShutDown_needs_the_setting()
        {
            SetInfo(BaseObject.ShutDownValueName, null);
            Assert.False(BaseObject.TestShutDown());

            SetInfo(BaseObject.ShutDownValueName, "1");
            Assert.True(BaseObject.TestShutDown());
            SetInfo(BaseObject.ShutDownValueName, null);
        }

        [Theory]
        [InlineData(24.2f, 24.0f)]
        [InlineData(24.3f, 24.5f)]
        [InlineData(24.75f, 25.0f)]
        [InlineData(-3.25f, -3.5f)]
        public void AdjustToPointFive_rounds_to_the_nearest_half(float value, float expected)
        {
            Assert.Equal(expected, BaseObject.AdjustToPointFive(value));
        }

        [Theory]
        [InlineData(193, 0)]
        [InlineData(202, 9)]
        [InlineData(299, 10)]
        [InlineData(301, 12)]
        public void ConvertAuxInputPatch_joins_the_two_aux_ranges(int patch, int socket)
        {
            Assert.Equal((ushort)socket, BaseObject.ConvertAuxInputPatch((ushort)patch));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(9)]
        [InlineData(12)]
        public void Analogue_socket_patches_are_read_back_as_the_same_socket(int socket)
        {
            BaseObject.InputAudioPatch patch = 0;
            new AudioObject(null).RemoteInputSocketAssignment(BaseObject.TabMode.Analogue, (ushort)socket, ref patch);
            Assert.Equal((ushort)socket, BaseObject.ConvertAuxInputPatch((ushort)patch));
        }

        [Fact]
        public void A_page_without_sockets_gives_no_patch()
        {
            BaseObject.InputAudioPatch input = BaseObject.InputAudioPatch.DANTE_INPUT_1;
            BaseObject.OutputAudioPatch output = BaseObject.OutputAudioPatch.DANTE_OUTPUT_1;
            AudioObject channel = new AudioObject(null);
            channel.RemoteInputSocketAssignment(BaseObject.TabMode.RACK1, 3, ref input);
            channel.RemoteOutputSocketAssignment(BaseObject.TabMode.RACK1, 3, ref output);
            Assert.Equal(BaseObject.InputAudioPatch.No_Source, input);
            Assert.Equal(BaseObject.OutputAudioPatch.NO_source_Channel_Silenced, output);
        }
    }
}
