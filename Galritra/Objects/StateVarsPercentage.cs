/*
 * A percentage carried as a float in DataFloat; it defaults to 0, is saved, and is skipped by
 * restores to defaults.
 */
namespace Galritra.Objects
{
    /// <summary>
    /// A percentage.
    /// </summary>
    public class StateVarsPercentage : FloatStateVars
    {
        public StateVarsPercentage(float data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
