/*
 * Checks that messages sent under state-variable ids reach the intended value, handler or
 * processor call on device objects built as the device builds them. Each test registers its
 * objects in one DeviceManager's object map through Add. Where it needs to see forwarded data, it
 * subscribes the Subscriber kept under SurfaceHandle. It then feeds DataMsg values into an
 * object's EntryPointMessage and asserts on the resulting state or on the "DSPInterface SetPar"
 * lines read back from the temporary file that DSP_STUB_LOG names. The constructor and Dispose set
 * and clear that variable and the map registrations around every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Galritra.Messages;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using static Tests.Parts;
using Id = Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace Tests
{
    /// <summary>
    /// State-variable ids as the code uses them: a message sent under the id a surface or the
    /// device sends reaches the value or handler meant, built as the device builds the object.
    /// </summary>
    [Collection("ConsoleData")]
    public class IdsTests : IDisposable
    {
        /// <summary>
        /// The handle the test surface is mapped under. Objects under test use 9001 and 9002 so
        /// they never replace it in the object map.
        /// </summary>
        const ushort SurfaceHandle = 9000;

        /// <summary>A subscriber on the device, as a surface's object is: it keeps what it is sent.</summary>
        internal class Subscriber : BaseObject
        {
            /// <summary>
            /// Every message delivered, in arrival order; tests take the single expected entry with
            /// Assert.Single, so any extra forward fails them.
            /// </summary>
            public readonly List<DataMsg> Got = new List<DataMsg>();

            /// <summary>
            /// Casts without checking, so a message that is not a DataMsg throws
            /// InvalidCastException here instead of being recorded.
            /// </summary>
            public override ushort EntryPointMessage(Message message)
            {
                Got.Add((DataMsg)message);
                return 0;
            }
        }

        /// <summary>
        /// A fresh empty file per test instance; Sent reads and truncates it.
        /// </summary>
        readonly string log = Path.GetTempFileName();
        /// <summary>
        /// The server id here matches the one every SubscribeTo call passes, so subscriptions and
        /// the manager name the same server.
        /// </summary>
        readonly DeviceManager dm = new DeviceManager { DeviceServerID = Message.eServerIDs.ANALOGUE_DSP };
        readonly Subscriber surface = new Subscriber { Handle = SurfaceHandle };
        /// <summary>
        /// Starts with the surface's handle so Dispose unregisters it along with everything Add
        /// records.
        /// </summary>
        readonly List<ushort> handles = new List<ushort> { SurfaceHandle };

        public IdsTests()
        {
            // The environment variable is process-wide, so it points at this test's own file for
            // the test's lifetime; the ConsoleData collection keeps xUnit from running these tests
            // in parallel with each other.
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", log);
            // Registered before any test subscribes, so forwards addressed to SurfaceHandle find
            // the Subscriber.
            dm.ObjectMap[SurfaceHandle] = surface;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", null);
            // Removes every handle this test registered, including any recorded twice.
            handles.ForEach(h => dm.ObjectMap.Remove(h));
            File.Delete(log);
        }

        /// <summary>
        /// Wires an object the way the device does: parent, handle, then map entry, and records the
        /// handle for Dispose. Returns the same object so construction and registration fit in one
        /// expression.
        /// </summary>
        T Add<T>(T obj, ushort handle) where T : BaseObject
        {
            obj.Parent = dm;
            obj.Handle = handle;
            dm.ObjectMap[handle] = obj;
            handles.Add(handle);
            return obj;
        }

        static DataMsg Data(ushort svId, byte[] block)
        {
            return new DataMsg { SvParamID = svId, DataBlock = block };
        }

        string[] Sent()
        {
            // Reads everything written since the last call; an empty file gives an empty array.
            string[] lines = File.ReadAllLines(log);
            // Truncating makes the next call return only lines written after this one, which is
            // how setup output is kept out of a test's assertions.
            File.WriteAllText(log, "");
            return lines;
        }

        [Theory]
        [InlineData(0, BaseObject.eRackType.mioIS)]
        [InlineData(1, BaseObject.eRackType.csCDCIR3)]
        [InlineData(2, BaseObject.eRackType.mio)]
        [InlineData(4, BaseObject.eRackType.mioWL)]
        [InlineData(5, BaseObject.eRackType.csCDCIR4)]
        public void A_socket_name_sent_to_each_rack_the_device_makes_reaches_its_subscriber(int rackNumber, BaseObject.eRackType type)
        {
            // The name comes from RackControllerNames by the same index as the rack number, so
            // each case builds rack 0, 1, 2, 4 or 5 under its own name.
            IORackControl rack = Add(new IORackControl(dm, rackNumber, type) { Name = BaseObject.RackControllerNames[rackNumber] }, 9001);
            const ushort firstOutputName = 282; // the id the surface subscribes the rack's output names at
            // Subscribes the surface under id 7, not 282, so the assertion below shows the forward
            // is renamed to the subscriber's id.
            rack.getSV(firstOutputName).SubscribeTo(7, SurfaceHandle, Message.eServerIDs.ANALOGUE_DSP);

            rack.EntryPointMessage(Data(firstOutputName, Encoding.UTF8.GetBytes("Vox")));

            DataMsg seen = Assert.Single(surface.Got);
            Assert.Equal(7, seen.SvParamID);
            Assert.Equal("Vox", Encoding.UTF8.GetString(seen.DataBlock));
        }

        [Fact]
        public void An_output_assignment_lands_in_that_outputs_block()
        {
            IORackControl rack = Add(new IORackControl(dm, 2, BaseObject.eRackType.mio) { Name = BaseObject.RackControllerNames[2] }, 9001);
            // 218 + 5 = 223, the block for output 5. The string at 282 + 5 = 287 is checked below
            // to stay a separate value.
            const ushort output5 = 218 + 5;
            rack.getSV(output5).SubscribeTo(1, SurfaceHandle, Message.eServerIDs.ANALOGUE_DSP);

            rack.EntryPointMessage(Data(output5, new byte[] { 5, 12 }));

            // The two bytes are kept as sent and forwarded unchanged to the subscriber.
            Assert.Equal(new byte[] { 5, 12 }, ((StateVarsBlock)rack.getSV(output5)).Data);
            Assert.Equal(new byte[] { 5, 12 }, Assert.Single(surface.Got).DataBlock);
            Assert.IsType<StateVarsString>(rack.getSV(282 + 5));
        }

        [Fact]
        public void A_data_message_switches_a_GPIO_output_on()
        {
            // GPIOCtl is internal: made by its constructor as the device makes it.
            BaseObject gpio = (BaseObject)Activator.CreateInstance(typeof(OutputChannel).Assembly.GetType("TalmeLin.GPIOCtl"), dm);
            Add(gpio, 9001).Name = "GPIOController";
            ushort gpo3 = (ushort)Id.GPIOControlIDs.GPO3Id;
            gpio.getSV(gpo3).SubscribeTo(3, SurfaceHandle, Message.eServerIDs.ANALOGUE_DSP);

            gpio.EntryPointMessage(Data(gpo3, new byte[] { BaseObject.Switch_ON }));

            Assert.Equal(BaseObject.Switch_ON, ((StateVarsSwitch)gpio.getSV(gpo3)).Data);
            Assert.Equal(new[] { BaseObject.Switch_ON }, Assert.Single(surface.Got).DataBlock);
        }

        [Fact]
        public void The_user_option_loader_finds_each_monitor_option_by_the_name_it_was_saved_under()
        {
            // AudioUserOptions.cs:461-485 matches a saved element by the name of these ids, then
            // looks the value up by the id that the name gives back.
            Type table = typeof(OutputChannel).Assembly.GetType("TalmeLin.SvidToElName");
            // Both lookups are non-public statics, reached by reflection and invoked with a null
            // target.
            Func<object, string> name = id => (string)table.GetMethod("GetXmlElementNameFromSvid", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new[] { id });
            Func<string, object> id_of = n => table.GetMethod("GetSvidFromXmlElementName", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { n });

            foreach (Id.MonitorControlIDs level in new[] { Id.MonitorControlIDs.MonitorController_GAIN_MONITOR_LEVEL, Id.MonitorControlIDs.MonitorController_GAIN_HEADPHONE_LEVEL })
            {
                // A round trip, id to name to id, must give back the same id for both levels.
                Assert.Equal((ushort)level, (ushort)id_of(name(level)));
            }
            // This option's name resolves to a different id, SoloSafeData, so the round trip is
            // checked against that id.
            Assert.Equal((ushort)Id.AudioDeviceIDs.SoloSafeData, (ushort)id_of(name(Id.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor)));
            // The monitor controller saves its trims under the low byte of their ids.
            Assert.Equal("MonitorDimTrim", name((Id.MonitorControlIDs)(byte)Id.MonitorControlIDs.Monitor_Dim_Trim));
            Assert.Equal("PFLtrim", name((Id.MonitorControlIDs)(byte)Id.MonitorControlIDs.PFL_Trim));
        }

        OutputChannel Output()
        {
            // As the device makes output channel 3 (AudioDevice.CreateObjects.cs).
            OutputChannel output = Add(new OutputChannel(dm, AudioObject.moduleaudiooutputchannel.Audiooutputchannel1 + 3), 9001);
            // Sends the defaults and then discards their lines, so a test's first Sent sees only
            // its own messages.
            output.OutputDefaultValuestoDSP();
            Sent();
            return output;
        }

        /// <summary>
        /// An output switched on. The start leaves it off; its on switch saves the mutes through
        /// AudioDevice, which does not load here, and the master switch then applies it.
        /// </summary>
        OutputChannel Opened()
        {
            OutputChannel output = Output();
            // Both bus numbers are set to 1 in this order, and the lines they produce are dropped
            // by the Sent call below.
            output.EntryPointMessage(Data((ushort)Id.OutputChannelSvIds.fader1BusNo, new byte[] { 1 }));
            output.EntryPointMessage(Data((ushort)Id.OutputChannelSvIds.MasterFaderBusNo, new byte[] { 1 }));
            Sent();
            return output;
        }

        [Fact]
        public void A_fader_level_reaches_the_processor()
        {
            OutputChannel output = Opened();
            // The channel mapping for output 3 goes in the upper 16 bits and the Level parameter
            // id in the lower bits; the expected line prints the combined value in decimal.
            int level = (int)(DspDriver.getDspOutputChannelMappings(3) << 16) | (int)BaseObject.DspParameterIDs.Level;

            output.EntryPointMessage(new DataMsg { SvParamID = (ushort)Id.OutputChannelSvIds.FaderGain, DataFloat = -10f });

            Assert.Equal(new[] { "DSPInterface SetPar " + level + " -10" }, Sent());
        }

        [Fact]
        public void A_matrix_send_switched_on_and_moved_sets_its_gain_word_on_its_matrix_mixer()
        {
            // The ids the surface's frame select links for send n: on 97 + 4n, level 98 + 4n
            // (FrameSelectObj.Constructor.cs). The FPGA send itself stops at MainWindow's link.
            OutputChannel output = Output();
            const int matrix = 5;
            // OutputOn + 4 × 5 = OutputOn + 20, so with OutputOn at 97 the on switch is 117 and
            // its level, one id higher, is 118.
            ushort on = (ushort)((ushort)Id.OutputChannelSvIds.OutputOn + 4 * matrix);

            output.EntryPointMessage(Data(on, new byte[] { 1 }));
            // The send is switched on first and then given its level.
            output.EntryPointMessage(new DataMsg { SvParamID = (ushort)(on + 1), DataFloat = -6f });

            MtxDspDriver send = Part<OutBusObject[]>(output, "BusObjectArray")[matrix].MtxDriver;
            BussFpgaGainDriver gain = Part<BussFpgaGainDriver>(send, "BusLeftValueParameter");
            // -6 dB must map to the same gain index the bus gain table holds for it, on the mixer
            // and address given for matrix 5.
            Assert.Equal(DspDriver.BusGainMap[-6f], gain.DataIndex);
            Assert.Equal(DspDriver.getDspAuxToMatrixGaindata(matrix).m_MixerNumber, gain.FpgaMixerNumber);
            Assert.Equal(DspDriver.getDspAuxToMatrixGaindata(matrix).GainAddress, gain.FpgaGainAddr);
        }

        [Fact]
        public void A_monitor_route_sent_to_one_bus_of_a_stereo_pair_stays_on_that_bus()
        {
            // As the device pairs output buses (AudioDevice.CreateObjects.cs); width 2 passes all but the
            // bus's own monitor routes (455-457, the phones routes) to its partner.
            OutputChannel left = Output();
            OutputChannel right = Add(new OutputChannel(dm, AudioObject.moduleaudiooutputchannel.Audiooutputchannel1 + 4), 9002);
            left.PairedChannel = right;
            right.PairedChannel = left;
            // The width is set on the state variable directly, without going through
            // ChangeBusWidth.
            left.BusWidthSv.Data = 2;
            const ushort routeLeft = 456; // MonitorCtl's MIX_CHAN_1_GAIN, kept local by OutputChannel.EntryPointMessage

            left.EntryPointMessage(Data(routeLeft, new byte[] { 1 }));

            Assert.Equal(1, ((StateVarsSwitch)left.getSV(routeLeft)).Data);
            // The partner's copy keeps its initial 0, showing the route was not passed across.
            Assert.Equal(0, ((StateVarsSwitch)right.getSV(routeLeft)).Data);
        }

        [Fact]
        public void The_monitor_level_trim_adds_to_the_output_fader()
        {
            OutputChannel output = Opened();
            output.EntryPointMessage(new DataMsg { SvParamID = (ushort)Id.OutputChannelSvIds.FaderGain, DataFloat = -10f });
            // Discards the fader's line so the single line checked below comes from the trim.
            Sent();

            output.EntryPointMessage(new DataMsg { SvParamID = 426, DataFloat = -20f }); // MonitorCtl's dim / LCR level trim

            // -10 from the fader plus -20 from the trim gives -30.
            Assert.EndsWith(" -30", Assert.Single(Sent()));
        }

        [Fact]
        public void A_linked_pairs_left_output_passes_its_fader_to_the_right()
        {
            // As SetBusWidthMode sets the widths of a continued pair (AudioDevice.Messages.cs).
            OutputChannel left = Output();
            OutputChannel right = Add(new OutputChannel(dm, AudioObject.moduleaudiooutputchannel.Audiooutputchannel1 + 4), 9002);
            left.PairedChannel = right;
            right.PairedChannel = left;
            // The left side takes the two-channel width and the right side the opposite-side
            // width, the pairing under which the left's fader is expected to reach the right.
            left.ChangeBusWidth(Id.OutputChannelBusWidths.TwoChannelOutputWidth);
            right.ChangeBusWidth(Id.OutputChannelBusWidths.OppositeSideModeTwoChWidth);

            left.EntryPointMessage(new DataMsg { SvParamID = (ushort)Id.OutputChannelSvIds.FaderGain, DataFloat = -10f });

            Assert.Equal(-10f, ((StateVarsGain)right.getSV((ushort)Id.OutputChannelSvIds.FaderGain)).Data);
        }

        [Fact]
        public void A_whole_output_paste_walks_every_section_and_carries_the_trim_and_mode()
        {
            // Each list a whole-output Paste walks (OutputList: trims and patches, EQ, dynamics,
            // matrix, pan, misc), pasted as PasteSpecific does; Paste's CheckChannelData names
            // InputChannel, which does not load here.
            OutputChannel source = Output();
            OutputChannel target = Add(new OutputChannel(dm, AudioObject.moduleaudiooutputchannel.Audiooutputchannel1 + 6), 9002);
            source.EntryPointMessage(new DataMsg { SvParamID = (ushort)Id.OutputChannelSvIds.TrimGain, DataFloat = -6f });
            ((StateVarsSwitch)source.getSV((ushort)Id.OutputChannelSvIds.Mode)).Data = (byte)Id.OutputChannelBusModes.AUX;

            FrameSelectObj copy = new FrameSelectObj(dm, source, false, FrameSelectObj.FrameType.Copy);
            // Each section is pasted separately, in OutputList order.
            copy.OutputList.ForEach(section => copy.PasteSpecific(target, false, section));

            Assert.Equal(-6f, ((StateVarsGain)target.getSV((ushort)Id.OutputChannelSvIds.TrimGain)).Data);
            Assert.Equal((byte)Id.OutputChannelBusModes.AUX, ((StateVarsSwitch)target.getSV((ushort)Id.OutputChannelSvIds.Mode)).Data);
        }

        [Fact]
        public void An_output_pan_out_of_range_sent_by_the_frame_selects_id_is_centred()
        {
            OutputChannel output = Output();
            const ushort pan = 441; // "Mix_Pan" as the frame select links it (FrameSelectObj.Constructor.cs)

            output.EntryPointMessage(new DataMsg { SvParamID = pan, DataFloat = 50f });

            // A pan of 50 is not kept; the stored value is asserted to be 0, the centre.
            Assert.Equal(0f, ((StateVarsDegree)output.getSV(pan)).Data);
        }

        [Fact]
        public void A_zero_trim_sets_the_output_trim_to_zero_and_sends_it()
        {
            OutputChannel output = Output();
            output.EntryPointMessage(new DataMsg { SvParamID = (ushort)Id.OutputChannelSvIds.TrimGain, DataFloat = -6f });
            // The -6 trim must be sent before the reset, so the reset below is shown to change a
            // non-zero trim.
            Assert.EndsWith(" -6", Assert.Single(Sent()));

            // Id 14 with a byte of 1 acts as the zero-trim switch.
            output.EntryPointMessage(Data(14, new byte[] { 1 }));

            Assert.Equal(DspDriver.Zero_dBs, ((StateVarsGain)output.getSV((ushort)Id.OutputChannelSvIds.TrimGain)).Data);
            Assert.EndsWith(" " + DspDriver.Zero_dBs, Assert.Single(Sent()));
        }

        [Fact]
        public void An_EQ_band_and_a_graphic_EQ_band_reach_the_processor_by_the_surfaces_ids()
        {
            OutputChannel output = Output();
            const ushort lfGain = 41, geqIn = 466, geqBand1 = 469; // FrameSelectObj: "LF_Gain" 41, "GEQ_On" 466, "GraphicsEqArray" 469-499

            output.EntryPointMessage(new DataMsg { SvParamID = lfGain, DataFloat = 4.5f });
            Assert.Contains(Sent(), line => line.StartsWith("DSPInterface SetPar") && line.EndsWith(" 4.5"));

            // Sets the graphic EQ switch to 0; the Sent call after it drops the lines that switch
            // produces, so the next check sees only the band's line.
            output.EntryPointMessage(Data(geqIn, new byte[] { 0 }));
            Sent();
            output.EntryPointMessage(new DataMsg { SvParamID = geqBand1, DataFloat = -3.5f });
            Assert.Contains(Sent(), line => line.StartsWith("DSPInterface SetPar") && line.EndsWith(" -3.5"));
        }
    }
}
