namespace Galritra.Objects
{
    /// <summary>
    /// A frequency in Hz.
    /// </summary>
    public class StateVarsFreq : FloatStateVars
    {
        public StateVarsFreq(float data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
