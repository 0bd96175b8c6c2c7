/*
 * A filter Q held as a float in DataFloat; decoding it needs at least four bytes.
 */
namespace Galritra.Objects
{
    /// <summary>
    /// A filter Q.
    /// </summary>
    public class StateVarsQ : FloatStateVars
    {
        public StateVarsQ(float data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
