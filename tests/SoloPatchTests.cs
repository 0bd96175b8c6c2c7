using System;
using System.IO;
using Galritra.Messages;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using static Tests.Parts;

namespace Tests
{
    /// <summary>
    /// A solo's mode reaching the monitor routes, and the FPGA patch words. OutputChannel's
    /// UpdateSoloStatus reads AudioDevice, which does not load here; the monitor reads the mode
    /// the output keeps. The patch and route words are read from their FPGA drivers, whose send
    /// stops at MainWindow's link.
    /// </summary>
    [Collection("ConsoleData")]
    public class SoloPatchTests : IDisposable
    {
        const ushort Handle = 9001;
        readonly DeviceManager dm = new DeviceManager { DeviceServerID = Message.eServerIDs.ANALOGUE_DSP };
        readonly string log = Path.GetTempFileName();

        public SoloPatchTests()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", log);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", null);
            dm.ObjectMap.Remove(Handle);
            File.Delete(log);
        }

        /// <summary>Output channel 3 as the device makes it (Audiodevice2055.cs).</summary>
        OutputChannel Output()
        {
            OutputChannel output = new OutputChannel(dm, AudioObject.moduleaudiooutputchannel.Audiooutputchannel1 + 3) { Parent = dm, Handle = Handle };
            dm.ObjectMap[Handle] = output;
            output.OutputDefaultValuestoDSP();
            return output;
        }

        [Fact]
        public void An_outputs_pan_state_routes_its_monitors_in_the_AFL_solo_it_starts_in()
        {
            // The pan state goes to the monitor with the solo mode the output keeps, as AudioPan's
            // SetPanStateInMonitor passes it (its handler names InputChannel, which does not load
            // here once AudioDevice has failed): the monitor routes only in AFL (2,
            // AudioMonitor.PanState), left and right (at 0 dB) sent closed while the output is not
            // soloed. The send itself stops at MainWindow's link.
            OutputChannel output = Output();
            SoloDspDriver monitor = Part<SoloDspDriver>(output.MonitorSection, "MonitorDriver");

            Fpga(() => output.MonitorSection.PanState(3, output.ChannelSoloModeSv.Data, output.OutputSoloStatus));

            Assert.Equal(DspDriver.BusGainMap[DspDriver.Min_dBs], Part<PanFpgaGainDriver>(monitor, "LeftMonitorParameter").DataIndex);
        }

        [Theory]
        [InlineData(0, 0x0465)]   // no patch: Unasigned_IP
        [InlineData(130, 0x0401)] // local input 2
        [InlineData(297, 0x043E)] // Waves input 63
        public void An_input_patch_sends_the_word_of_its_patch_number(int patch, int word)
        {
            // An input channel's driver as InputChannel.3.cs makes it.
            MicDspDriver mic = new MicDspDriver { InputChannelType = true };
            mic.SetOpFPGAModuleID(3);
            mic.SetFPGAModuleID(3);
            mic.SetDSPModuleID(DspDriver.DspInputChannelMappings[3]);

            Fpga(() => mic.InputPatchChanged(patch));

            Assert.Equal(word, Part<InputPatchDriver>(mic, "Input_AB_SwitchParameter").PatchData);
        }

        [Fact]
        public void An_outputs_unpatched_sends_leave_every_routing_slot_unassigned()
        {
            MicDspDriver mic = Output().Micdriver;

            Fpga(() => mic.ProcessOutputpatch());

            Assert.Equal(2047UL | 2047UL << 12 | 2047UL << 36 | 2047UL << 48, Part<OutputPatchDriver>(mic, "Output_SwitchParameter").PatchData);
        }
    }
}
