/*
 * A time held as a float in DataFloat; its constructor defaults make it saved but not reset by
 * restores.
 */
namespace Galritra.Objects
{
    /// <summary>
    /// A time.
    /// </summary>
    public class StateVarsTime : FloatStateVars
    {
        public StateVarsTime(float data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
