/*
 * Tests the console settings and helpers of BaseObject. Each test writes the model or shutdown
 * value it needs under the current user's CDC info key through SetInfo, then checks the static
 * counts, names or patch numbers that BaseObject and AudioObject derive from it. The registry
 * values and BaseObject's static sizes are shared between tests, so the class sits in the
 * "ConsoleData" collection, whose tests xUnit does not run in parallel.
 */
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
        /// <summary>
        /// Creates the key when it is missing; a null value deletes the setting instead, and the
        /// false argument keeps DeleteValue from throwing when the value is already absent.
        /// </summary>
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
        [InlineData("CDC8-32 Single PC", BaseObject.eCDC_ConsoleType.CDC_8_32)]
        [InlineData("CDC_8_24_2_2", BaseObject.eCDC_ConsoleType.CDC_8_24_2_2)]
        public void GetConsoleSize_reads_the_model_the_surface_reads(string value, BaseObject.eCDC_ConsoleType type)
        {
            // The surface reads its model from the same value (MainSurfaceDm.PopOuts.cs: "CDC8_ConsoleType").
            SetInfo("CDC8_ConsoleType", value);

            Assert.True(BaseObject.GetConsoleSize());
            Assert.Equal(type, BaseObject.CDC_Consoletype);
        }

        [Theory]
        [InlineData("Not a console")]
        [InlineData(null)]
        public void GetConsoleSize_fails_and_keeps_the_counts_without_a_known_model(string value)
        {
            // A known model is set first so that the output count has a known value before the
            // unknown or missing model is tried.
            SetInfo(BaseObject.ConsoleTypeValueName, "CDC8-32 Single PC");
            BaseObject.GetConsoleSize();
            int outputs = BaseObject.MaxOutputChannels;
            SetInfo(BaseObject.ConsoleTypeValueName, value);

            Assert.False(BaseObject.GetConsoleSize());
            Assert.Equal(outputs, BaseObject.MaxOutputChannels);
        }

        [Fact]
        public void Output_names_start_with_the_mix_channels()
        {
            BaseObject.SetConsoleSize(BaseObject.eCDC_ConsoleType.CDC_8_32);

            // For this model, index 2 still gives a mix channel name and index 3 gives the first
            // output channel's name.
            Assert.Equal(BaseObject.SystemMixChannelNames[2], BaseObject.getSystemOutputChannelNames(2));
            Assert.Equal("OutputChannel1", BaseObject.getSystemOutputChannelNames(3));
        }

        [Fact]
        public void TestShutDown_needs_the_setting()
        {
            SetInfo(BaseObject.ShutDownValueName, null);
            Assert.False(BaseObject.TestShutDown());

            SetInfo(BaseObject.ShutDownValueName, "1");
            Assert.True(BaseObject.TestShutDown());
            // The setting is removed again so that later tests do not see a pending shutdown.
            SetInfo(BaseObject.ShutDownValueName, null);
        }

        [Fact]
        public void AdjustToPointFive_rounds_to_the_nearest_half_and_a_quarter_away_from_zero()
        {
            // 24.3 goes to the nearest half, 24.5; -3.25 lies exactly between -3 and -3.5 and goes
            // away from zero, to -3.5.
            Assert.Equal(24.5f, BaseObject.AdjustToPointFive(24.3f));
            Assert.Equal(-3.5f, BaseObject.AdjustToPointFive(-3.25f));
        }

        [Theory]
        [InlineData(202, 9)]
        [InlineData(299, 10)]
        public void ConvertAuxInputPatch_joins_the_two_aux_ranges(int patch, int socket)
        {
            // Patch 202 ends the first range at socket 9, and patch 299 carries the numbering on
            // at socket 10.
            Assert.Equal((ushort)socket, BaseObject.ConvertAuxInputPatch((ushort)patch));
        }

        [Fact]
        public void Analogue_sockets_take_the_aux_racks_two_patch_ranges()
        {
            // 193-202 and 299-301, the ranges AudioDevice.MultiBusAndSockets.cs releases on the aux rack.
            BaseObject.InputAudioPatch nine = 0, twelve = 0;
            // Sockets count from 193: socket 9 is 193 + 9 = 202, the last of the first range, and
            // socket 12 is 299 + (12 - 10) = 301.
            new AudioObject(null).RemoteInputSocketAssignment(BaseObject.TabMode.Analogue, 9, ref nine);
            new AudioObject(null).RemoteInputSocketAssignment(BaseObject.TabMode.Analogue, 12, ref twelve);
            Assert.Equal(202, (int)nine);
            Assert.Equal(301, (int)twelve);
        }

        [Fact]
        public void A_page_without_sockets_gives_no_patch()
        {
            // Both patches start out as real sources, so the asserts show that the call overwrites
            // them with the no-source values.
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
