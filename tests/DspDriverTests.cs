using System;
using System.IO;
using Galritra.Objects;
using TalmeLin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules by which the input and output jobs reach the signal processor: the fader cut-off
    /// and mute, the mic offset folded into the trim, the warm-start hold, and the output counts
    /// the gain tables accept. Each SetPar reaches libDSPInterface.so, which logs it to DSP_STUB_LOG.
    /// </summary>
    [Collection("ConsoleData")]
    public class DspDriverTests : IDisposable
    {
        const uint Module = 3;
        const int FaderPar = (3 << 16) | (int)BaseObject.DspParameterIDs.FaderValue;
        const int TrimPar = (3 << 16) | (int)BaseObject.DspParameterIDs.MicTrim;

        readonly string log = Path.GetTempFileName();
        readonly float cutoff = DspDriver.FaderCutoff_dBs, minimum = DspDriver.Min_DSP_dBs;
        readonly int outputs = BaseObject.MaxOutputChannels;

        public DspDriverTests()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", log);
            DspDriver.FaderCutoff_dBs = -80f;
            DspDriver.Min_DSP_dBs = -100f;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", null);
            DspDriver.FaderCutoff_dBs = cutoff;
            DspDriver.Min_DSP_dBs = minimum;
            BaseObject.MaxOutputChannels = outputs;
            AudioDriver.ConsoleWarmStart = BaseObject.Switch_OFF;
            File.Delete(log);
        }

        /// <summary>The SetPar lines logged since the last call, then clears the log.</summary>
        string[] Sent()
        {
            string[] lines = File.ReadAllLines(log);
            File.WriteAllText(log, "");
            return lines;
        }

        static FaderDspDriver Fader()
        {
            FaderDspDriver fader = new FaderDspDriver();
            fader.SetModuleID(Module);
            fader.SetParameterIDs(BaseObject.DspParameterIDs.FaderValue);
            return fader;
        }

        [Fact]
        public void Fader_sends_its_level_above_the_cutoff_and_the_DSP_minimum_at_or_below_it()
        {
            FaderDspDriver fader = Fader();

            fader.FaderValueChanged(-10f);
            Assert.Equal(new[] { "DSPInterface SetPar " + FaderPar + " -10" }, Sent());
            Assert.Equal(0, fader.GetChannelStatus());

            // The same level is not sent again unless change detection is turned off.
            fader.FaderValueChanged(-10f);
            Assert.Empty(Sent());
            fader.FaderValueChanged(-10f, false);
            Assert.Single(Sent());

            fader.FaderValueChanged(-80f);
            Assert.Equal(new[] { "DSPInterface SetPar " + FaderPar + " -100" }, Sent());
            Assert.Equal(1, fader.GetChannelStatus());

            // During a warm start nothing reaches the processor.
            AudioDriver.ConsoleWarmStart = BaseObject.Switch_ON;
            fader.FaderValueChanged(-20f);
            Assert.Empty(Sent());
        }

        [Fact]
        public void Fader_mute_sends_the_DSP_minimum_and_unmute_restores_the_level()
        {
            FaderDspDriver fader = Fader();
            fader.FaderValueChanged(-6f);
            Sent();

            fader.MuteValueChanged(0);
            Assert.Equal(new[] { "DSPInterface SetPar " + FaderPar + " -100" }, Sent());
            Assert.Equal(1, fader.GetChannelStatus());

            fader.MuteValueChanged(1);
            Assert.Equal(new[] { "DSPInterface SetPar " + FaderPar + " -6" }, Sent());
            Assert.Equal(0, fader.GetChannelStatus());
        }

        [Fact]
        public void Mic_trim_sent_adds_the_mic_offset_whose_whole_part_counts_only_from_0_to_7()
        {
            MicDspDriver mic = new MicDspDriver();
            mic.SetDSPModuleID(Module);
            BaseObject.DspParameterIDs none = BaseObject.DspParameterIDs.BUS_MATRIXRAM_A;
            mic.SetParameterIDs(BaseObject.DspParameterIDs.MicTrim, none, none, none, none, none, none, none, none);

            mic.MicValueChanged(3.25f);
            mic.TrimValueChanged(-6f);
            Assert.Equal(new[] { "DSPInterface SetPar " + TrimPar + " 3.25", "DSPInterface SetPar " + TrimPar + " -2.75" }, Sent());

            // 9.5 is out of range in its whole part: only the 0.5 is kept, and the trim is re-sent.
            mic.MicValueChanged(9.5f);
            Assert.Equal(new[] { "DSPInterface SetPar " + TrimPar + " -5.5" }, Sent());
        }

        [Theory]
        [InlineData(40)]
        [InlineData(64)]
        public void Gain_tables_refuse_an_output_count_outside_24_30_48_54_56_62(int count)
        {
            BaseObject.MaxOutputChannels = count;

            Assert.Throws<ArgumentException>(() => DspDriver.getDspLcrMatrixGaindata(0));
            Assert.Throws<ArgumentException>(() => DspDriver.getDspAuxToMatrixGaindata(0));
        }
    }
}
