using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A percentage.
    /// </summary>
    public class StateVarsPercentage : StateVars<float>
    {
        public StateVarsPercentage(float data = 0, bool ResettableSV = true, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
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
}
