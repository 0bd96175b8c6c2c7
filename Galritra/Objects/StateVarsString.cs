using System.Collections.Generic;
using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A text value (names, labels).
    /// </summary>
    public class StateVarsString : StateVars<string>
    {
        public StateVarsString(string data = "", bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }

        /// <summary>
        /// The items of a list value, in order; the value separates them with commas.
        /// </summary>
        public IEnumerable<string> DatatoStringArray()
        {
            return Data.Split(',');
        }

        internal override void Encode(DataMsg msg)
        {
            msg.DataString = Data;
        }

        internal override bool Decode(DataMsg msg)
        {
            Data = msg.DataString;
            return true;
        }
    }
}
