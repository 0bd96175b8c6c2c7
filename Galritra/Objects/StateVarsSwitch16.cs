/*
 * Holds a 16-bit switch or index, sent as the two bytes BitConverter gives in machine byte order;
 * NONE (0xFFFF) marks no selection.
 */
using System;
using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A 16-bit switch or index.
    /// </summary>
    public class StateVarsSwitch16 : StateVars<ushort>
    {
        /// <summary>The value meaning "no selection".</summary>
        public const ushort NONE = 0xFFFF;

        public StateVarsSwitch16(ushort data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }

        internal override void Encode(DataMsg msg)
        {
            msg.DataBlock = BitConverter.GetBytes(Data);
        }

        internal override bool Decode(DataMsg msg)
        {
            // A block of fewer than two bytes leaves Data unchanged and reports failure; any extra
            // bytes are ignored.
            if (msg.DataBlock.Length < 2)
            {
                return false;
            }
            Data = BitConverter.ToUInt16(msg.DataBlock, 0);
            return true;
        }
    }
}
