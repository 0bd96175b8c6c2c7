/*
 * A ratio held as a float in DataFloat; it starts at 0 and is kept when state is saved.
 */
namespace Galritra.Objects
{
    /// <summary>
    /// A ratio.
    /// </summary>
    public class StateVarsRatio : FloatStateVars
    {
        public StateVarsRatio(float data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
