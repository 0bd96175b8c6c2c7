/*
 * A one-byte state variable that defaults to 0, is saved, and is left alone by restores to
 * defaults.
 */
namespace Galritra.Objects
{
    /// <summary>
    /// A one-byte value.
    /// </summary>
    public class StateVarsByte : ByteStateVars
    {
        public StateVarsByte(byte data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
