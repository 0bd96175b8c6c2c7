using System.Collections.Generic;
using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A state variable: one value of an object, its default, and the subscribers that are sent
    /// the value each time NotifySubscriber is called.
    /// </summary>
    public abstract class StateVars
    {
        /// <summary>One subscriber: the sv id and handle of the object to send to, and its server.</summary>
        struct Subscriber
        {
            public ushort SvId;
            public ushort Handle;
            public Message.eServerIDs Server;
        }

        readonly List<Subscriber> subscribers = new List<Subscriber>();

        /// <param name="ResettableSV">Whether a restore to defaults resets this value; the typed
        /// state variables leave it off unless asked (BaseObject.ReSettableSV), so command switches
        /// are not replayed by a restore.</param>
        /// <param name="SaveableSV">Whether the value is kept when the console state is saved.</param>
        protected StateVars(bool ResettableSV, bool SaveableSV)
        {
            DefaultsResetable = ResettableSV;
            Saveable = SaveableSV;
        }

        /// <summary>The owning object; its device manager carries the notifications.</summary>
        public BaseObject Parent { get; set; }

        public bool DefaultsResetable { get; }

        public bool Saveable { get; }

        /// <summary>Set when an automation recall must leave this value alone.</summary>
        public bool AutomationSafeFlag { get; set; }

        /// <summary>Makes the current value the default.</summary>
        public abstract void CopyToDefault();

        /// <summary>Sets the value back to the default.</summary>
        public abstract void CopyFromDefault();

        /// <summary>Writes the value into a data message.</summary>
        internal abstract void Encode(DataMsg msg);

        /// <summary>Takes the value from a data message; false when it holds no value of this type.</summary>
        internal abstract bool Decode(DataMsg msg);

        /// <summary>
        /// Adds a subscriber (sv id, handle, server); the same subscriber is kept once.
        /// </summary>
        public void SubscribeTo(ushort SvId, ushort Handle, Message.eServerIDs Server)
        {
            Subscriber s = new Subscriber { SvId = SvId, Handle = Handle, Server = Server };
            if (!subscribers.Contains(s))
            {
                subscribers.Add(s);
            }
        }

        /// <summary>
        /// Adds a subscriber; with SendNow the current value is sent to it at once.
        /// </summary>
        public void SubscribeTo(ushort SvId, ushort Handle, Message.eServerIDs Server, bool SendNow)
        {
            SubscribeTo(SvId, Handle, Server);
            if (SendNow)
            {
                Send(new Subscriber { SvId = SvId, Handle = Handle, Server = Server });
            }
        }

        public void UnSubscribe(ushort SvId, ushort Handle, Message.eServerIDs Server)
        {
            subscribers.Remove(new Subscriber { SvId = SvId, Handle = Handle, Server = Server });
        }

        /// <summary>
        /// Sends the current value to every subscriber as a DataMsg, through the device manager
        /// of Parent.
        /// </summary>
        public void NotifySubscriber()
        {
            foreach (Subscriber s in subscribers.ToArray())
            {
                Send(s);
            }
        }

        void Send(Subscriber s)
        {
            DeviceManager dm = Parent.Manager;
            DataMsg msg = new DataMsg
            {
                SvParamID = s.SvId,
                DestHandle = s.Handle,
                DestServerID = s.Server,
                SrcHandle = Parent.Handle,
                SourceServerID = dm.DeviceServerID
            };
            Encode(msg);
            dm.DmSendMessage(msg);
        }

        /// <summary>
        /// Sv ids of an input channel that its bus drivers read.
        /// </summary>
        public static class ChannelBits
        {
            /// <summary>The channel on switch: a bus follows the fader only while the channel is on.</summary>
            public const ushort Channel_At_Unity_Gain = (ushort)StateVariablesIds.StateVariableIDs.InputChannelSvIds.ChannelOn;

            public const ushort Fader_Gain = (ushort)StateVariablesIds.StateVariableIDs.InputChannelSvIds.ChannelFader;
        }
    }

    /// <summary>
    /// The typed part of every state variable: Data, DefaultData and the default copies.
    /// </summary>
    public abstract class StateVars<T> : StateVars
    {
        protected StateVars(T data, bool ResettableSV, bool SaveableSV) : base(ResettableSV, SaveableSV)
        {
            Data = data;
            DefaultData = Copy(data);
        }

        public T Data { get; set; }

        public T DefaultData { get; set; }

        public override void CopyToDefault()
        {
            DefaultData = Copy(Data);
        }

        public override void CopyFromDefault()
        {
            Data = Copy(DefaultData);
        }

        /// <summary>Sets the value and sends it to the subscribers.</summary>
        public void SetAndNotify(T value)
        {
            Data = value;
            NotifySubscriber();
        }

        /// <summary>A copy of a value that the default may keep (blocks are cloned).</summary>
        protected virtual T Copy(T value)
        {
            return value;
        }
    }

    /// <summary>
    /// A state variable holding a float, carried in DataFloat.
    /// </summary>
    public abstract class FloatStateVars : StateVars<float>
    {
        protected FloatStateVars(float data, bool ResettableSV, bool SaveableSV) : base(data, ResettableSV, SaveableSV)
        {
        }

        internal override void Encode(DataMsg msg)
        {
            msg.DataFloat = Data;
        }

        internal override bool Decode(DataMsg msg)
        {
            if (msg.DataBlock.Length < 4)
            {
                return false;
            }
            Data = msg.DataFloat;
            return true;
        }
    }

    /// <summary>
    /// A state variable holding one byte, carried as a one-byte block.
    /// </summary>
    public abstract class ByteStateVars : StateVars<byte>
    {
        protected ByteStateVars(byte data, bool ResettableSV, bool SaveableSV) : base(data, ResettableSV, SaveableSV)
        {
        }

        internal override void Encode(DataMsg msg)
        {
            msg.DataBlock = new byte[] { Data };
        }

        internal override bool Decode(DataMsg msg)
        {
            if (msg.DataBlock.Length < 1)
            {
                return false;
            }
            Data = msg.DataBlock[0];
            return true;
        }
    }
}
