using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Galritra.Messages;
using Galritra.Objects;
using MinimalisticTelnet;
using TalmeLin;
using Xunit;
using static Tests.Parts;

namespace Tests
{
    /// <summary>
    /// The rules by which the input and output jobs reach the signal processor: the fader cut-off
    /// and mute, the mic offset folded into the trim, the warm-start hold, the output counts the
    /// gain tables accept, the bus, matrix and pan gain words, the monitor routes a solo mode
    /// opens and the patch words. Each SetPar reaches libDSPInterface.so (SetPar of the FX drivers
    /// libEFX_DSPInterface.so, once the start has brought the EFX library up: MainWindow_Loaded
    /// sets DspDriver.EFX_InitStatus, a step the tests take as the window does not load here),
    /// which logs it to DSP_STUB_LOG. The FPGA drivers' UpdateFpga needs MainWindow's link, which
    /// does not load here: their gain and patch words are read from the drivers once set. A loader
    /// error that the library reports restarts the processor's server over its console's telnet.
    /// </summary>
    [Collection("ConsoleData")]
    public class DspDriverTests : IDisposable
    {
        const uint Module = 3;
        const int FaderPar = (3 << 16) | (int)BaseObject.DspParameterIDs.FaderValue;
        const int TrimPar = (3 << 16) | (int)BaseObject.DspParameterIDs.MicTrim;

        const ushort Handle = 9001;
        readonly DeviceManager dm = new DeviceManager { DeviceServerID = Message.eServerIDs.ANALOGUE_DSP };
        readonly string log = Path.GetTempFileName();
        readonly int outputs = BaseObject.MaxOutputChannels;
        readonly BaseObject.eCDC_ConsoleType model = BaseObject.CDC_Consoletype;

        public DspDriverTests()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", log);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", null);
            BaseObject.SetConsoleSize(model);
            BaseObject.MaxOutputChannels = outputs;
            AudioDriver.ConsoleWarmStart = BaseObject.Switch_OFF;
            DspDriver.EFX_InitStatus = false;
            dm.ObjectMap.Remove(Handle);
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

            // The floor (-90 dB) cuts the channel: the DSP gets its own minimum, -100 dB.
            fader.FaderValueChanged(-89.9f);
            Assert.Equal(new[] { "DSPInterface SetPar " + FaderPar + " -89.9000015" }, Sent());
            fader.FaderValueChanged(-90f);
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
        public void Fader_pulled_off_after_a_move_while_muted_sends_the_DSP_minimum()
        {
            FaderDspDriver fader = Fader();
            fader.FaderValueChanged(-6f);
            fader.MuteValueChanged(0);
            fader.FaderValueChanged(-20f);
            fader.MuteValueChanged(1);
            Sent();

            fader.FaderValueChanged(-90f);
            Assert.Equal(new[] { "DSPInterface SetPar " + FaderPar + " -100" }, Sent());
        }

        [Fact]
        public void Dynamics_on_switches_reach_the_module_set()
        {
            DynamicsDspDriver dynamics = new DynamicsDspDriver();
            dynamics.SetModuleID(Module);

            dynamics.CompOnChange(1);
            dynamics.GateOnChange(1);
            Assert.Equal(new[] { "DSPInterface SetPar " + (3 << 16 | 56) + " 1", "DSPInterface SetPar " + (3 << 16 | 47) + " 1" }, Sent());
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

        [Fact]
        public void Gain_tables_refuse_an_output_count_outside_24_30_48_54_56_62()
        {
            BaseObject.MaxOutputChannels = 40;

            Assert.Throws<ArgumentException>(() => DspDriver.getDspLcrMatrixGaindata(0));
            Assert.Throws<ArgumentException>(() => DspDriver.getDspAuxToMatrixGaindata(0));
        }

        [Fact]
        public void Every_console_size_maps_its_outputs_to_mixers_and_its_bus_slots_into_the_patch_ROM()
        {
            // One model of each size: 24, 30, 48, 54, 56 and 62 outputs.
            foreach (BaseObject.eCDC_ConsoleType size in new[] { BaseObject.eCDC_ConsoleType.CDC_8_16, BaseObject.eCDC_ConsoleType.CDC_8_24,
                BaseObject.eCDC_ConsoleType.CDC_8_32, BaseObject.eCDC_ConsoleType.CDC_8_24_2_2, BaseObject.eCDC_ConsoleType.Odin2_32,
                BaseObject.eCDC_ConsoleType.RSCL })
            {
                BaseObject.SetConsoleSize(size);
                int count = BaseObject.MaxOutputChannels;
                int mixes = count == 24 || count == 48 || count == 56 ? 8 : 0;
                ushort[] rom = Enumerable.Range(0, DspDriver.getfull_sport_rom_lenght()).Select(i => DspDriver.getfull_sport_rom((ushort)i)).ToArray();

                // processBusModes: one mixer per output from the first bus slot, and a patch ROM
                // holding every bus slot from 128 (its search ends only then).
                for (int i = 0; i < count; i++)
                {
                    DspDriver.BusToMixerData mixer = DspDriver.getBusToMixerAndBlock((ushort)(mixes + i));
                    Assert.Equal(mixes + i, mixer.m_MixerBlock * 4 + mixer.m_MixerNumber);
                }
                Assert.All(Enumerable.Range(128, BaseObject.MaxFpgaBuss), slot => Assert.Contains((ushort)slot, rom));
            }
        }

        [Fact]
        public void Bus_send_sends_the_gain_word_of_its_level_to_its_bus_mixer()
        {
            BaseObject.MaxOutputChannels = 48;
            BusDspDriver bus = new BusDspDriver(null);
            BaseObject.DspParameterIDs id = BaseObject.DspParameterIDs.BUS_MATRIXRAM_A;
            bus.SetParameterIDs(3, 5, id, id, id, id);

            Fpga(() => bus.leftValueChanged(-6f, -0.5f, true));

            BussFpgaGainDriver left = Part<BussFpgaGainDriver>(bus, "BusLeftValueParameter");
            Assert.Equal(DspDriver.BusGainMap[-6.5f], left.DataIndex);
            Assert.NotEqual(DspDriver.BusGainMap[DspDriver.Min_dBs], left.DataIndex);
            Assert.Equal(DspDriver.getDspBusGaindata(6).m_MixerNumber, left.FpgaMixerNumber);
            Assert.Equal(DspDriver.getDspBusGaindata(6).GainAddress + 5, left.FpgaGainAddr);
        }

        [Fact]
        public void Matrix_send_sends_its_level_and_a_matrix_change_moves_only_aux_sends()
        {
            BaseObject.MaxOutputChannels = 48;
            MtxDspDriver aux = new MtxDspDriver(), lcr = new MtxDspDriver();
            BaseObject.DspParameterIDs id = BaseObject.DspParameterIDs.BUS_MATRIXRAM_A;
            aux.SetParameterIDs(2, 645, id, id);
            lcr.SetParameterIDs(2, 641, id, id);
            BussFpgaGainDriver auxGain = Part<BussFpgaGainDriver>(aux, "BusLeftValueParameter");
            BussFpgaGainDriver lcrGain = Part<BussFpgaGainDriver>(lcr, "BusLeftValueParameter");
            ushort lcrAddress = lcrGain.FpgaGainAddr;

            aux.leftValueChanged(-6f);
            Fpga(() => aux.leftOnChanged(1));
            Assert.Equal(DspDriver.BusGainMap[-6f], auxGain.DataIndex);

            aux.UpdateMatrixSend(7);
            lcr.UpdateMatrixSend(7);
            Assert.Equal(7, auxGain.FpgaGainAddr & 0xFF);
            Assert.Equal(lcrAddress, lcrGain.FpgaGainAddr);
        }

        [Theory]
        [InlineData(BaseObject.Pan_States.BothWithPan, true)]
        [InlineData(BaseObject.Pan_States.LLRRout, false)]
        public void Pan_move_sends_the_pan_law_words_in_the_states_AudioPan_passes(BaseObject.Pan_States state, bool centreOn)
        {
            LcrPanDspDriver pan = new LcrPanDspDriver();
            pan.SetParameterIDs(7, DspDriver.DspPanGaindata, BaseObject.DspParameterIDs.PanLeftGain, BaseObject.DspParameterIDs.PanRightGain, BaseObject.DspParameterIDs.PanCentreGain);

            Fpga(() => pan.PanValueChanged(-22.5f, state));

            uint[] words = new[] { "LeftParameter", "RightParameter", "CentreParameter" }.Select(n => Part<PanFpgaGainDriver>(pan, n).DataIndex).ToArray();
            Assert.Equal(DspDriver.BusGainMap[DspDriver.LcrTable[100, 45].LR_Value], words[0]);
            Assert.Equal(DspDriver.BusGainMap[DspDriver.LcrTable[100, 135].LR_Value], words[1]);
            Assert.True(words[0] > words[1]);
            Assert.Equal(DspDriver.BusGainMap[centreOn ? DspDriver.Zero_dBs : DspDriver.Min_DSP_dBs], words[2]);
        }

        [Fact]
        public void A_reverb_preset_reaches_the_effects_processor_once_the_start_has_brought_the_EFX_library_up()
        {
            ReverbObj reverb = new ReverbObj(dm) { Handle = Handle, Parent = dm };
            dm.ObjectMap[Handle] = reverb;
            reverb.SetupModuleID(2);
            DspDriver.EFX_InitStatus = true;

            // Preset 4 is Bright Plate: the module, the plate type (4) and the time index (0) go out.
            reverb.EntryPointMessage(new DataMsg { SvParamID = (ushort)StateVariablesIds.StateVariableIDs.FxReverbSvIDs.FxReverbPresetNumber, DataBlock = new byte[] { 4 } });

            Assert.Contains("EFX_DSPInterface SetReverbPar 2 4 0", File.ReadAllLines(log));
        }

        [Fact]
        public void A_loader_error_is_marked_and_restarts_the_processors_server_over_its_console()
        {
            TcpListener console = new TcpListener(IPAddress.Loopback, 0);
            console.Start();
            AudioDriver driver = new AudioDriver { telnet = new TelnetConnection("127.0.0.1", ((IPEndPoint)console.LocalEndpoint).Port) };
            DSP_LoadErrorCallBack loader = new DSP_LoadErrorCallBack(driver);

            using (TcpClient session = console.AcceptTcpClient())
            {
                loader.Test();
                byte[] sent = new byte[session.Available];
                session.GetStream().Read(sent, 0, sent.Length);
                Assert.Equal(new[] { "\x03", "killall EcoServer ", "./EcoServer" }, Encoding.ASCII.GetString(sent).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            console.Stop();
            Assert.Equal(1, loader.getErrorStatus);
        }

        /// <summary>Sets one of the modulation effect's values as a surface's message does.</summary>
        static void Set(ModulationObj fx, StateVariablesIds.StateVariableIDs.FxModulationSvIDs id, DataMsg message)
        {
            message.MessageType = Message.eMsgType.SVSET;
            message.SvParamID = (ushort)id;
            fx.EntryPointMessage(message);
        }

        [Fact]
        public void FX_filter_switched_out_sends_no_gain_and_switched_in_sends_the_stored_gain()
        {
            ModulationObj fx = new ModulationObj(new DeviceManager());
            fx.SetupModuleID(3);

            Set(fx, StateVariablesIds.StateVariableIDs.FxModulationSvIDs.HS_FilterIn, new DataMsg { DataBlock = new byte[] { 0 } });
            string flat = Sent().Single();
            Set(fx, StateVariablesIds.StateVariableIDs.FxModulationSvIDs.HS_FilterGain, new DataMsg { DataFloat = 6f });
            Assert.Equal(new[] { flat }, Sent());

            Set(fx, StateVariablesIds.StateVariableIDs.FxModulationSvIDs.HS_FilterIn, new DataMsg { DataBlock = new byte[] { 1 } });
            Assert.NotEqual(flat, Sent().Single());
        }

        [Fact]
        public void FX_filter_gain_beyond_18_dB_is_not_sent_when_the_filter_is_switched_in()
        {
            ModulationObj fx = new ModulationObj(new DeviceManager());
            fx.SetupModuleID(3);

            foreach (var (filterIn, gain) in new[] {
                (StateVariablesIds.StateVariableIDs.FxModulationSvIDs.HS_FilterIn, StateVariablesIds.StateVariableIDs.FxModulationSvIDs.HS_FilterGain),
                (StateVariablesIds.StateVariableIDs.FxModulationSvIDs.LS_FilterIn, StateVariablesIds.StateVariableIDs.FxModulationSvIDs.LS_FilterGain) })
            {
                Set(fx, filterIn, new DataMsg { DataBlock = new byte[] { 0 } });
                Set(fx, gain, new DataMsg { DataFloat = 6f });
                Set(fx, gain, new DataMsg { DataFloat = 30f });
                Sent();

                // The out-of-range 30 dB was refused; switching in restores the last accepted 6 dB.
                Set(fx, filterIn, new DataMsg { DataBlock = new byte[] { 1 } });
                Assert.EndsWith(" 6", Sent().Single());
            }
        }

        [Fact]
        public void A_muted_FX_unit_output_stays_silent_when_its_level_moves()
        {
            // FxUnitDriver is internal to the program; FxUnitObj, which drives it, holds a DelayObj
            // and does not load here.
            object fx = Activator.CreateInstance(typeof(ReverbObj).Assembly.GetType("TalmeLin.FxUnitDriver", true));
            void Call(string name, object arg) => fx.GetType().GetMethod(name).Invoke(fx, new[] { arg });
            Call("SetModuleID", 3u);
            Call("MainOutputMute", (ushort)1);
            Sent();

            Call("AdjustMainOutputlevel", -10f);

            Assert.Empty(Sent());
        }

        /// <summary>Output channel 3 as the device makes it (AudioDevice.CreateObjects.cs).</summary>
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

        [Fact]
        public void The_custom_bus_setups_VCA_data_leaves_an_outputs_insert_on_and_its_DSP_alone()
        {
            // The setup spoofs a gain under LeftVCAData to every output (AudioDevice.ConsoleSetup.cs), which holds no such id.
            OutputChannel output = Output();
            output.EntryPointMessage(new DataMsg { SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSvIds.Return1_OnOffSw, DataBlock = new byte[] { 1 } });
            Sent();

            SpoofGain vca = new SpoofGain(output);
            vca.SetServer(Handle, (ushort)StateVariablesIds.StateVariableIDs.LocalStateVariableIDsForS6.LeftVCAData, Handle);
            vca.Data = new StateVarsGain(DspDriver.Min_dBs).Data;
            vca.SpoofData();
            vca.SendSpoof();

            Assert.Equal(BaseObject.Switch_ON, output.InsertReturnSwSv.Data);
            Assert.Empty(Sent());
        }

        [Fact]
        public void A_switched_out_compressor_is_pushed_without_its_make_up_gain()
        {
            // The compressor starts switched out (CompressorIn 0). The push is InputChannel's,
            // made here on the output's section (Dynamics is internal).
            OutputChannel output = Output();
            output.EntryPointMessage(new DataMsg { SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSvIds.CompressorMakeUpGain, DataFloat = 6f });
            Sent();

            object dynamics = Part<object>(output, "DynamicsSection");
            dynamics.GetType().GetMethod("OutputDefaultValuestoDSP").Invoke(dynamics, null);

            int makeUp = (int)(DspDriver.getDspOutputChannelMappings(3) << 16) | 55;
            Assert.Contains("DSPInterface SetPar " + makeUp + " 0", Sent());
        }

        [Theory]
        [InlineData(0, 0x0465)]   // no patch: Unasigned_IP
        [InlineData(130, 0x0401)] // local input 2
        [InlineData(297, 0x04BE)] // Waves input 63
        public void An_input_patch_sends_the_word_of_its_patch_number(int patch, int word)
        {
            // An input channel's driver as InputChannel.SvMap.cs makes it.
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
