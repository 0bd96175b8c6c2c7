namespace Galritra.Objects
{
    /// <summary>
    /// An on/off or small-choice switch (one byte).
    /// </summary>
    public class StateVarsSwitch : ByteStateVars
    {
        public StateVarsSwitch(byte data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }
    }
}
