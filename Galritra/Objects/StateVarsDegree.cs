using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A pan position or angle.
    /// </summary>
    public class StateVarsDegree : StateVars<float>
    {
        public StateVarsDegree(float data = 0, bool ResettableSV = true, bool SaveableSV = true)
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
