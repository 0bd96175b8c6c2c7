namespace Galritra.Objects
{
    /// <summary>
    /// A pan position or angle.
    /// </summary>
    public class StateVarsDegree : FloatStateVars
    {
        public StateVarsDegree(float data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
