using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// Puts a value into an object's state variable as if a control surface had sent it, so the
    /// object's own handling runs (decode, handler, driver, notify). Set the server, then Data,
    /// then call SpoofData and SendSpoof, in that order.
    /// </summary>
    public abstract class SpoofMessage
    {
        readonly DataMsg msg = new DataMsg();

        protected SpoofMessage(BaseObject target)
        {
            Parent = target;
        }

        /// <summary>The object the spoof is delivered to.</summary>
        public BaseObject Parent { get; set; }

        /// <summary>The state variable the spoof sets.</summary>
        public ushort SvParamID
        {
            get { return msg.SvParamID; }
        }

        /// <summary>Addresses the spoof: destination handle, state variable and sending handle.</summary>
        public void SetServer(ushort DestHandle, ushort SvID, ushort SrcHandle)
        {
            msg.SvParamID = SvID;
            SetServer(DestHandle, SrcHandle);
        }

        /// <summary>Readdresses the spoof, keeping its state variable (see SetSV).</summary>
        public void SetServer(ushort DestHandle, ushort SrcHandle)
        {
            msg.DestHandle = DestHandle;
            msg.SrcHandle = SrcHandle;
        }

        /// <summary>Sets the state variable only; used when a copy is taken and sent later.</summary>
        public void SetSV(ushort SvID)
        {
            msg.SvParamID = SvID;
        }

        /// <summary>Encodes Data into the message.</summary>
        public void SpoofData()
        {
            Encode(msg);
        }

        /// <summary>Delivers the message to Parent as if a surface had sent it.</summary>
        public void SendSpoof()
        {
            Parent.EntryPointMessage(msg);
        }

        /// <summary>Writes Data into the message.</summary>
        protected abstract void Encode(DataMsg message);
    }

    /// <summary>
    /// The typed part of every spoof: Data, encoded like the matching state variable.
    /// </summary>
    public abstract class SpoofMessage<T, TSv> : SpoofMessage where TSv : StateVars<T>
    {
        protected SpoofMessage(BaseObject target) : base(target)
        {
        }

        public T Data { get; set; }

        protected abstract TSv NewSv(T data);

        protected override void Encode(DataMsg message)
        {
            NewSv(Data).Encode(message);
        }
    }
}
