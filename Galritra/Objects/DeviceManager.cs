using System.Collections.Generic;
using System.Linq;
using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A device (the audio rack, a surface): owns its objects and routes messages between them
    /// and the other servers.
    /// </summary>
    public partial class DeviceManager : BaseObject
    {
        /// <summary>Every object of the device by handle: the process's registry.</summary>
        public new Dictionary<ushort, BaseObject> ObjectMap
        {
            get { return BaseObject.ObjectMap; }
        }

        /// <summary>Every object of the device by name: the process's registry.</summary>
        public new Dictionary<string, BaseObject> ObjectNameMap
        {
            get { return BaseObject.ObjectNameMap; }
        }

        /// <summary>The next free handle: objects take Handle = currentHandle++.</summary>
        public ushort currentHandle { get; set; }

        /// <summary>The server this device is; messages for it are delivered locally.</summary>
        public Message.eServerIDs DeviceServerID { get; set; }

        /// <summary>The pipes to the other servers.</summary>
        public AudioPipes TxTreads { get; set; }

        internal override DeviceManager Manager
        {
            get { return this; }
        }

        /// <summary>
        /// Sends a message: to the object DestHandle of this device when DestServerID is this
        /// device, otherwise over the pipes. Returns 0, or the pipes' status.
        /// </summary>
        public virtual int DmSendMessage(Message mess)
        {
            if (mess.DestServerID == DeviceServerID)
            {
                ObjectMap[mess.DestHandle].EntryPointMessage(mess);
                return 0;
            }
            return TxTreads.SendServerMessage(mess);
        }

        /// <summary>Writes a block to a USB device; a device with a USB link overrides it.</summary>
        public virtual void CallUsbWriteFunction(int device, byte[] data)
        {
        }

        /// <summary>Receives a block read from USB; a device with a USB link overrides it.</summary>
        public virtual void ReceiveUSBMessage(byte[] DataBlock)
        {
        }

        /// <summary>Where each input DSP module sits in the device: entry m is module m.</summary>
        public AudioChannelIndex[] AudioChannelIndexArray { get; } =
            Enumerable.Range(0, SystemInputChannelNames.Length).Select(i => new AudioChannelIndex { InputsInDevice = (ushort)i }).ToArray();

        /// <summary>The place of one input DSP module in the device.</summary>
        public class AudioChannelIndex
        {
            /// <summary>The input channel number (index of SystemInputChannelNames) the module serves.</summary>
            public ushort InputsInDevice { get; set; }
        }
    }
}
