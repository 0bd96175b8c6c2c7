using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A one-byte value.
    /// </summary>
    public class StateVarsByte : StateVars<byte>
    {
        public StateVarsByte(byte data = 0, bool ResettableSV = true, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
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
