using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galritra.Objects;

namespace TalmeLin
{
    public partial class DspDriver
    {
        /// <summary>
        /// Fills the dB constants and the parameter tables once, before any driver reads them, for
        /// every output count the getters switch on. The address and mapping tables are built from
        /// the enums of the other DspDriver pieces (IP_Channel_n, InputSharkAddress, Bus_n_Return,
        /// InputSharkData, OutputSharkData, TA_Sport_Mapping_lookupNN, BusToMixerDataOffsetNN,
        /// DspChannelMappingNN, DspOpChannelMappingNN).
        /// </summary>
        static DspDriver()
        {
            // The fader runs from Min_dBs ("10% Mute", 10% of the DSP range above its floor) to
            // Max_dBs (the +10 dB the bus faders clamp to); at or below the floor the channel is
            // cut and the DSP gets its own minimum. A fader value of -200 or below carries a mute:
            // level - Embedded_Mute for every level from Min_dBs to Max_dBs. Equal sums of two or
            // three sources take 20·log10(1/2) and 20·log10(1/3), to 0.1 dB. Mic gain counts from 0.
            Zero_dBs = 0f;
            Max_dBs = 10f;
            Min_DSP_dBs = -100f;
            Min_dBs = -90f;
            FaderCutoff_dBs = Min_dBs;
            BusFollowCutoff_dBs = Min_dBs;
            Embedded_Mute = 300f;
            Min_Mic_dBs = 0f;
            MonoMix_dBs = -6f;
            TripleMix_dBs = -9.5f;
            // The fader driver mutes on 0 and opens on 1; on/off as the framework numbers them.
            Channel_OFF = BaseObject.Channel_OFF;
            Channel_ON = BaseObject.Channel_ON;
            Channel_Mute = 0;
            Channel_UnMute = 1;

            // Stand-in for the processor's own gain words: the word counts 0.1 dB steps above
            // Min_DSP_dBs (Min_DSP_dBs is 0, silence), keyed by the gain rounded to 0.1 dB as the
            // drivers round it; it stays within the 11 bits DataIndex keeps.
            BusGainMap = new Dictionary<float, uint> { { Min_DSP_dBs, 0 } };
            for (int k = (int)(Min_dBs * 10); k <= (int)(Max_dBs * 10); k++)
            {
                BusGainMap[(float)(k / 10.0)] = (uint)(k - (int)(Min_DSP_dBs * 10));
            }

            // Stand-in for the processor's pan law (constant power, BusGainMap keys). Balance:
            // index pan + 45, the near side stays at 0 dB and the far side follows cos to Min_dBs.
            // LcrTable: column (pan + 45)·2, left cos and right (column 180 - c) sin of the same
            // angle; the centre (W) takes the row's share (row = 100 - width) of a sine peaking
            // at the middle column, so row 100, which the fixed-width modes use, keeps full L/R.
            BalanceTable = new float[91];
            for (int i = 0; i <= 90; i++)
            {
                BalanceTable[i] = PanKey(i <= 45 ? 1 : Math.Cos((i - 45) * Math.PI / 90));
            }
            LcrTable = new PanTable[101, 181];
            for (int r = 0; r <= 100; r++)
            {
                for (int c = 0; c <= 180; c++)
                {
                    LcrTable[r, c] = new PanTable(PanKey(Math.Cos(c * Math.PI / 360)), PanKey(Math.Sin(c * Math.PI / 180) * r / 100));
                }
            }

            // Single tables, indexed by channel (or bus) number counted from 0.
            DspInputChannelMappings = Lookup(typeof(DspChannelMapping56), "IP_Channel_{0}", 1, 128);
            MainInputSharkAddressLookup = Lookup(typeof(InputSharkAddress), "Channel_{0}_Main", 1, 128);
            ReturnInputSharkAddressLookup = Lookup(typeof(InputSharkAddress), "Channel_{0}_Return", 1, 128);
            DirectInputSharkAddressLookup = Lookup(typeof(IP_DirectSharkAddress), "Channel_{0}_Main", 1, 128);
            DspReturnChannelMappings = Lookup(typeof(InputSharkAddress), "Bus_{0}_Return", 1, 64);
            ReturnOutputSharkAddressLookup = Lookup(typeof(ReturnOutputSharkAddress), "Bus_{0}_Return", 0, 64);
            MainOutputSharkAddressLookup = Lookup(typeof(OutputSharkAddress), "Channel_{0}_Output", 1, 64);
            DirectOutputSharkAddressLookup = Lookup(typeof(OP_DirectSharkAddress), "Channel_{0}_Output", 1, 64);
            // The patch words, indexed by patch number as MicDspDriver reads them; the numbers are
            // AudioDevice.MultiBusAndSockets.cs's: inputs 1-64 rack 1, 65-128 rack 2, 129-192 local, 203-234
            // effects, 235-298 Waves; outputs the same to 192, then 201-232 effects, 233-296 Waves.
            FpgaInputPatching = Patches(typeof(InputSharkData), "Unasigned_IP", ("Rack_1_Input_{0}", 1), ("Rack_2_Input_{0}", 65),
                ("LocalIP_{0}", 129), ("Fx_{0:00}_Input", 203), ("WavesIP_{0}", 235)).Select(v => new InputPatchData((InputSharkData)v)).ToArray();
            FpgaOutputPatching = Patches(typeof(OutputSharkData), "Unasigned_OP", ("Rack_1_Output_{0}", 1), ("Rack_2_Output_{0}", 65),
                ("LocalOP_{0}", 129), ("Fx_{0:00}_Output", 201), ("WavesOP_{0}", 233)).Select(v => new OutputPatchData((OutputSharkData)v)).ToArray();

            // Stand-in for the FPGA gain addresses: a mixer's gain word for a source sits at the
            // source's SPORT slot (channels 0x00-0x7F, buses from 0x80, then the mains), which the
            // drivers add as the module number; mixers are numbered 4 to a block in the
            // BusToMixerDataOffset layout, and the monitor mixers are those MonitorIndexlookup names.
            DspPanGaindata = Gains(new ushort[] { 0, 1, 2 }, 0);
            FpgaBusMonitorOffset = 0;
            FgpaMonitorGainDataYesLCR = FgpaBusMonitorGainDataYesLCR = Gains(With_LCR_MonitorLookup56.Take(5), 0);
            FgpaMonitorGainData30BusNoLCR = FgpaBusMonitorGainData30NoLCR = Gains(WithOut_LCR_MonitorLookup30.Take(5), 0);
            FgpaMonitorGainData54BusNoLCR = FgpaBusMonitorGainData54NoLCR = Gains(WithOut_LCR_MonitorLookup54.Take(5), 0);
            FgpaMonitorGainData62BusNoLCR = FgpaBusMonitorGainData62NoLCR = Gains(WithOut_LCR_MonitorLookup62.Take(5), 0);

            int romLength = Enum.GetNames(typeof(TA_Sport_Mapping_lookup56)).Length;
            foreach (int n in new[] { 24, 30, 48, 54, 56, 62 })
            {
                Type offsets = Nested("BusToMixerDataOffset", n), sport = Nested("TA_Sport_Mapping_lookup", n);
                Type outputs = Nested("DspOpChannelMapping", n), channels = Nested("DspChannelMapping", n);
                ushort[] busSlots = Declared(offsets).Where(f => f.Name.StartsWith("Bus")).Select(f => Convert.ToUInt16(f.GetValue(null))).ToArray();
                ushort lcrOffset = (ushort)(128 + Enum.GetNames(sport).Count(s => s.StartsWith("BUS_")));
                IEnumerable<ushort> monitors = ((ushort[])Table("With_LCR_MonitorLookup", n) ?? (ushort[])Table("WithOut_LCR_MonitorLookup", n)).Take(5);

                Table("BusToMixerAndBlock", n, Declared(offsets).Select(f => Convert.ToUInt16(f.GetValue(null))).Select(s => new BusToMixerData((ushort)(s / 4), (ushort)(s % 4))).ToArray());
                Table("FpgaLcrOffet", n, lcrOffset);
                Table("FpgaAuxOffet", n, (ushort)128);
                Table("FpgaMtxOffet", n, (ushort)128);
                Table("FpgaLcrMonitorOffset", n, (ushort)0);
                Table("DspBusGaindata", n, Gains(busSlots, 0));
                Table("DspLcrMatrixGaindata", n, Gains(busSlots, lcrOffset));
                Table("DspAuxToMatrixGaindata", n, Gains(busSlots, 128));
                Table("DspMatrixGaindata", n, Gains(busSlots, 128));
                Table("DspOpPanGaindata", n, Gains(new ushort[] { 0, 1, 2 }, 0));
                Table("FgpaLcrMonitorGainData", n, Gains(monitors, 0));
                Table("DspMtxToMonGaindata", n, Gains(monitors, 0));

                // Per output (DspOpChannelMapping order): its DSP module (the OP_ member of
                // DspChannelMapping) and its SPORT bus (the TA_Sport member, counted from 0x80).
                string[] outNames = Enum.GetNames(outputs);
                ushort[] dspModules = new ushort[outNames.Length], sportBuses = new ushort[outNames.Length], fpga = new ushort[outNames.Length];
                foreach (string name in outNames)
                {
                    int i = Convert.ToInt32(Enum.Parse(outputs, name));
                    dspModules[i] = Matching(channels, name, 0);
                    sportBuses[i] = Matching(sport, name, 128);
                    fpga[i] = (ushort)(sportBuses[i] + 128);
                }
                Table("DspOutputChannelMappings", n, dspModules);
                Table("DspOutputMapping", n, sportBuses);
                Table("FpgaOutputChannelMappings", n, fpga);
                Table("FpgaOutputMonitorMappings", n, fpga.ToArray());

                // The SPORT slot of every IO buffer in the order the enum lists them, padded with
                // DUMMY to one length (getfull_sport_rom_lenght reads the 56 table's).
                ushort dummy = Convert.ToUInt16(Enum.Parse(sport, "DUMMY"));
                Table("full_128in_sport_rom", n, Declared(sport).Select(f => Convert.ToUInt16(f.GetValue(null))).Concat(Enumerable.Repeat(dummy, romLength)).Take(romLength).ToArray());
            }
        }

        /// <summary>A gain in dB (from a linear gain) on a BusGainMap key: 0.1 dB steps, floor Min_dBs.</summary>
        static float PanKey(double gain)
        {
            return (float)(Math.Max(Math.Round(200 * Math.Log10(gain)), Min_dBs * 10) / 10.0);
        }

        static FgpaGainData[] Gains(IEnumerable<ushort> mixerSlots, ushort gainAddress)
        {
            return mixerSlots.Select(s => new FgpaGainData((byte)(s / 4), (byte)(s % 4), gainAddress, 0)).ToArray();
        }

        /// <summary>Enum members in the order the enum lists them.</summary>
        static IEnumerable<FieldInfo> Declared(Type e)
        {
            return e.GetFields(BindingFlags.Public | BindingFlags.Static);
        }

        static Type Nested(string name, int outputs)
        {
            return typeof(DspDriver).GetNestedType(name + outputs);
        }

        static object Table(string name, int outputs, object value = null)
        {
            FieldInfo field = typeof(DspDriver).GetField(name + outputs, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            if (field != null && value != null)
            {
                field.SetValue(null, value);
            }
            return field?.GetValue(null);
        }

        /// <summary>
        /// A patch table to 2047: from each range's first patch on, the members named format(1..)
        /// that e has; 0 (no patch), 2047 (unpatched) and the numbers between hold unassigned.
        /// </summary>
        static object[] Patches(Type e, string unassigned, params (string format, int first)[] ranges)
        {
            object[] table = Enumerable.Repeat(Enum.Parse(e, unassigned), 2048).ToArray();
            foreach ((string format, int first) in ranges)
            {
                for (int n = 1; Enum.IsDefined(e, string.Format(format, n)); n++)
                {
                    table[first + n - 1] = Enum.Parse(e, string.Format(format, n));
                }
            }
            return table;
        }

        /// <summary>Values of the members named format(first..first+count-1); 0 where none.</summary>
        static ushort[] Lookup(Type e, string format, int first, int count)
        {
            return Enumerable.Range(first, count).Select(i => string.Format(format, i)).Select(s => Enum.IsDefined(e, s) ? Convert.ToUInt16(Enum.Parse(e, s)) : (ushort)0).ToArray();
        }

        /// <summary>
        /// The value, less bias, of the member of e that names the same output as name (OP_Left,
        /// OP_Channel_Left, MAIN_OUT_Left; OP_Left_Phones, Phones_OUT_Left; OP_Bus_5, BUS_05); 0
        /// where e has none.
        /// </summary>
        static ushort Matching(Type e, string name, int bias)
        {
            string match = Enum.GetNames(e).FirstOrDefault(s => s.StartsWith("IP_") == false && OutputKey(s) == OutputKey(name));
            return match == null ? (ushort)0 : (ushort)(Convert.ToInt32(Enum.Parse(e, match)) - bias);
        }

        static string OutputKey(string name)
        {
            List<string> parts = name.Split('_').Where(s => s != "OP" && s != "Bus" && s != "BUS" && s != "OUT" && s != "MAIN" && s != "Channel")
                .Select(s => s == "Mon" ? "Monitor" : int.TryParse(s, out int number) ? number.ToString() : s).ToList();
            if (parts.Contains("Phones"))
            {
                parts.Remove("Monitor");
            }
            parts.Sort(StringComparer.Ordinal);
            return string.Join("_", parts);
        }
    }
}
