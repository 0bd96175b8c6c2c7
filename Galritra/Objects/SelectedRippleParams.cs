using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Galritra.Objects
{
    /// <summary>
    /// The cue ripple selection of the audio device: the channel the ripple started from and, for
    /// each channel that the surface has sent a selection for, the parameter items selected on it.
    /// A selection block is the channel type (0 an output/mix channel, any other an input
    /// channel), the channel number, then one byte per parameter item (non-zero = selected).
    /// </summary>
    public class SelectedRippleParams
    {
        /// <summary>Selection blocks by channel (type, number); a later block for a channel replaces the earlier.</summary>
        readonly SortedDictionary<int, byte[]> channelParams = new SortedDictionary<int, byte[]>();

        /// <summary>The console's mix channels, which come first among the output channels.</summary>
        public int NumberOfMixChannels { get; set; }

        /// <summary>Type of the channel the ripple started from.</summary>
        public DeviceManager.StaticCueData.ChannelType MyChannelType { get; set; }

        /// <summary>Number of the channel the ripple started from.</summary>
        public ushort SelectedChannelNo { get; set; }

        public bool IsSelectedChannelStereo { get; set; }

        public bool IsSelectedChannelLinked { get; set; }

        /// <summary>While set, the surface is choosing parameters; switching it off sends them.</summary>
        public bool SelectionIsOn { get; set; }

        static int Key(DeviceManager.StaticCueData.ChannelType type, int channel)
        {
            return ((int)type << 16) | channel;
        }

        static DeviceManager.StaticCueData.ChannelType TypeOf(byte typeByte)
        {
            return typeByte == 0 ? DeviceManager.StaticCueData.ChannelType.MixChannel : DeviceManager.StaticCueData.ChannelType.InputChannel;
        }

        /// <summary>The object name of a channel (the names of ObjectNameMap).</summary>
        static string ChannelName(int key)
        {
            var type = (DeviceManager.StaticCueData.ChannelType)(key >> 16);
            ushort channel = (ushort)(key & 0xFFFF);
            return type == DeviceManager.StaticCueData.ChannelType.InputChannel
                ? BaseObject.SystemInputChannelNames[channel]
                : BaseObject.getSystemOutputChannelNames(channel);
        }

        /// <summary>
        /// Stores a selection block (type, channel, items) for its channel. A block whose items are
        /// all zero removes the channel from the selection.
        /// </summary>
        public void SetChannelParams(byte[] data)
        {
            int key = Key(TypeOf(data[0]), data[1]);
            if (data.Skip(2).All(b => b == 0))
            {
                channelParams.Remove(key);
            }
            else
            {
                channelParams[key] = (byte[])data.Clone();
            }
        }

        /// <summary>
        /// One byte per input channel: 1 where the channel has selected items. Output channels
        /// follow the inputs, one byte each (mix channels first).
        /// </summary>
        public byte[] GetSelectedChannels()
        {
            byte[] selected = new byte[BaseObject.MaxInputChannels + NumberOfMixChannels + BaseObject.MaxOutputChannels];
            foreach (int key in channelParams.Keys)
            {
                int channel = key & 0xFFFF;
                if ((DeviceManager.StaticCueData.ChannelType)(key >> 16) != DeviceManager.StaticCueData.ChannelType.InputChannel)
                {
                    channel += BaseObject.MaxInputChannels;
                }
                if (channel < selected.Length)
                {
                    selected[channel] = 1;
                }
            }
            return selected;
        }

        /// <summary>
        /// The selection block of the channel with the given object name, or an empty block when
        /// that channel has nothing selected.
        /// </summary>
        public byte[] GetSelectedItems4Channel(string channelName)
        {
            foreach (KeyValuePair<int, byte[]> pair in channelParams)
            {
                if (ChannelName(pair.Key) == channelName)
                {
                    return (byte[])pair.Value.Clone();
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// The whole selection as XML: the channel the ripple started from, then each selected
        /// channel with its items (hex, one pair of digits per item).
        /// </summary>
        public string ConvertToXML()
        {
            XElement root = new XElement("SelectedRippleParams",
                new XAttribute("ChannelType", MyChannelType),
                new XAttribute("Channel", SelectedChannelNo),
                new XAttribute("Stereo", IsSelectedChannelStereo),
                new XAttribute("Linked", IsSelectedChannelLinked),
                new XAttribute("MixChannels", NumberOfMixChannels));
            foreach (KeyValuePair<int, byte[]> pair in channelParams)
            {
                root.Add(new XElement("Channel",
                    new XAttribute("Type", (DeviceManager.StaticCueData.ChannelType)(pair.Key >> 16)),
                    new XAttribute("No", pair.Key & 0xFFFF),
                    new XAttribute("Name", ChannelName(pair.Key)),
                    new XAttribute("Items", BitConverter.ToString(pair.Value, 2).Replace("-", ""))));
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Forgets every channel's selection.</summary>
        public void ClearAll()
        {
            channelParams.Clear();
        }
    }
}
