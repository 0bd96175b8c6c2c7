using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// An on/off or small-choice switch (one byte).
    /// </summary>
    public class StateVarsSwitch : StateVars<byte>
    {
        public StateVarsSwitch(byte data = 0, bool ResettableSV = true, bool SaveableSV = true)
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
