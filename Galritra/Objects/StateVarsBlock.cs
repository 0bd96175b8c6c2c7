/*
 * Holds a byte block as a state variable, cloning it on every default copy, encode and decode so
 * that no array is shared.
 */
using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A block of bytes.
    /// </summary>
    public class StateVarsBlock : StateVars<byte[]>
    {
        public StateVarsBlock(byte[] data, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }

        protected override byte[] Copy(byte[] value)
        {
            return value == null ? null : (byte[])value.Clone();
        }

        internal override void Encode(DataMsg msg)
        {
            msg.DataBlock = Copy(Data);
        }

        internal override bool Decode(DataMsg msg)
        {
            // Any length, even empty, is accepted, so Decode always returns true.
            Data = Copy(msg.DataBlock);
            return true;
        }
    }
}
