using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra
{
    /// <summary>
    /// A control surface: the device manager of one surface process. It owns the surface's objects,
    /// learns the audio rack's object handles from the rack's sync messages, and keeps the meter
    /// blocks that the rack's meter data is split into.
    /// </summary>
    public partial class SurfaceDevice : DeviceManager
    {
        /// <summary>
        /// Audio rack object handles by object name, filled from the rack's object acks.
        /// </summary>
        protected readonly Dictionary<string, ushort> AudioHandleMap = new Dictionary<string, ushort>();

        public SurfaceDevice()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The dispatcher of the thread that built the surface (the UI thread).
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// True once the audio rack has sent its object sync, so rack handles are known.
        /// </summary>
        public bool AudioRunningFlag { get; set; }

        /// <summary>
        /// The surface's objects by handle; the same map that messages are routed through.
        /// </summary>
        public Dictionary<ushort, BaseObject> ObjectHandleMap
        {
            get { return ObjectMap; }
        }

        public byte MeterMode { get; set; }
        public byte MeterModeR { get; set; }
        public byte MeterModeB { get; set; }
        public byte MeterModeBR { get; set; }
        public byte MeterModeB_FL { get; set; }
        public byte MeterModeB_FR { get; set; }

        /// <summary>
        /// Records the handle the audio rack gave one of its objects.
        /// </summary>
        public void SetAudioHandle(string objectName, ushort handle)
        {
            AudioHandleMap[objectName] = handle;
        }

        /// <summary>
        /// The audio rack's handle for the named object; 0 while the rack has not reported it.
        /// </summary>
        public ushort GetAudioHandle(string objectName)
        {
            ushort handle;
            if (!AudioHandleMap.TryGetValue(objectName, out handle))
            {
                Logger.Write(string.Format("Audio object not known: {0}", objectName));
            }
            return handle;
        }

        /// <summary>
        /// Logs an error of the surface.
        /// </summary>
        public void EcoReportError(string text)
        {
            Logger.Write(text, "General");
        }

        /// <summary>
        /// Splits one meter packet from the audio rack into the port meter blocks. After a 16-byte
        /// header the packet holds one byte per input channel, then one per output channel; inputs
        /// 0-63, 64-127 and 128-191 go to IP0, IP1 and IP2, outputs 0-63 to IP0..IP2's output
        /// blocks, and what follows the inputs and outputs (up to 6 bytes) to OP0's LCR block.
        /// </summary>
        public static void SplitMeterData(byte[] packet, int inputs, int outputs)
        {
            const int header = 16;
            MeterPort[] ports = { IP0, IP1, IP2 };
            for (int p = 0; p < ports.Length; p++)
            {
                int inStart = header + p * MeterPort.BlockSize;
                if (p * MeterPort.BlockSize < inputs && inStart < packet.Length)
                {
                    ports[p].Load(ports[p].MeterBlockInputA, packet, inStart, Math.Min(inputs - p * MeterPort.BlockSize, MeterPort.BlockSize));
                }
                int outStart = header + inputs + p * MeterPort.BlockSize;
                if (p * MeterPort.BlockSize < outputs && outStart < packet.Length)
                {
                    ports[p].Load(ports[p].MeterBlockOutputA, packet, outStart, Math.Min(outputs - p * MeterPort.BlockSize, MeterPort.BlockSize));
                }
            }
            int lcrStart = header + inputs + outputs;
            if (lcrStart < packet.Length)
            {
                OP0.Load(OP0.MeterBlockOutputLCR, packet, lcrStart, 6);
            }
        }

        /// <summary>
        /// The meter blocks of one processor port, and whether the port has reported (its port map
        /// status).
        /// </summary>
        public class MeterPort
        {
            public const int BlockSize = 64;

            public readonly byte[] MeterBlockInputA = new byte[BlockSize];
            public readonly byte[] MeterBlockInputB = new byte[BlockSize];
            public readonly byte[] MeterBlockInputC = new byte[BlockSize];
            public readonly byte[] MeterBlockInputD = new byte[BlockSize];
            public readonly byte[] MeterBlockInputComp = new byte[BlockSize];
            public readonly byte[] MeterBlockInputGateState = new byte[BlockSize];
            public readonly byte[] MeterBlockOutputA = new byte[BlockSize];
            public readonly byte[] MeterBlockOutputB = new byte[BlockSize];
            public readonly byte[] MeterBlockOutputComp = new byte[BlockSize];
            public readonly byte[] MeterBlockOutputLCR = new byte[6];

            public bool PortMapped;

            /// <summary>Whether the port has reported.</summary>
            public bool getPORTMAPstatus()
            {
                return PortMapped;
            }

            /// <summary>
            /// Copies up to count bytes from source into one of this port's blocks and marks the
            /// port as reporting.
            /// </summary>
            public void Load(byte[] block, byte[] source, int offset, int count)
            {
                count = Math.Min(Math.Min(count, block.Length), source.Length - offset);
                Array.Copy(source, offset, block, 0, count);
                PortMapped = true;
            }
        }

        /// <summary>Input processors 0, 1 and 2 (inputs 0-63, 64-127, 128-191).</summary>
        public static readonly MeterPort IP0 = new MeterPort(), IP1 = new MeterPort(), IP2 = new MeterPort();

        /// <summary>Redundant partners of IP0..IP2: their status only is read.</summary>
        public static readonly MeterPort IP0r = new MeterPort(), IP1r = new MeterPort(), IP2r = new MeterPort();

        /// <summary>Output processor 0 (LCR meters) and 1 (outputs after the input processors' outputs).</summary>
        public static readonly MeterPort OP0 = new MeterPort(), OP1 = new MeterPort();

        /// <summary>
        /// Window positions on the main screen.
        /// </summary>
        public static class MainScreen
        {
            /// <summary>A Top that puts a window below the visible screen.</summary>
            public static double OffScreenPositionTop = 3000;
            /// <summary>Top of the data information bar.</summary>
            public static double dataInfoBarPositionTop = 0;
        }

        /// <summary>
        /// Names of the surface database columns that screen bindings refresh by name.
        /// </summary>
        public static class DataBaseManager
        {
            public enum TableColumnNames
            {
                LeftWndInputGainOffset,
                RightWndInputGainOffset
            }
        }

        /// <summary>
        /// Sizes shared by the surface controls.
        /// </summary>
        public static class vsSharedSurfaceResources
        {
            /// <summary>The bottom encoder: 118 wide, 40 high.</summary>
            public static readonly Size rBottomEncoder = new Size(118, 40);
        }

        /// <summary>
        /// How an input strip is mapped onto the DSP.
        /// </summary>
        public enum ChannelModeTypeFlags
        {
            Mono = 0,
            DSPLinked = 1
        }
    }
}
