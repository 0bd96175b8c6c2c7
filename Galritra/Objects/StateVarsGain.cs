namespace Galritra.Objects
{
    /// <summary>
    /// A gain in dB.
    /// </summary>
    public class StateVarsGain : FloatStateVars
    {
        public StateVarsGain(float data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
