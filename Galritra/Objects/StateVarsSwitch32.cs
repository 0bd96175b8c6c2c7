/*
 * Holds a 32-bit switch or bit set as the four BitConverter bytes in machine byte order; on a
 * little-endian machine, 1 is sent as 01 00 00 00.
 */
using System;
using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A 32-bit switch or bit set.
    /// </summary>
    public class StateVarsSwitch32 : StateVars<uint>
    {
        public StateVarsSwitch32(uint data = 0, bool ResettableSV = false, bool SaveableSV = true)
            : base(data, ResettableSV, SaveableSV)
        {
        }

        internal override void Encode(DataMsg msg)
        {
            msg.DataBlock = BitConverter.GetBytes(Data);
        }

        internal override bool Decode(DataMsg msg)
        {
            // A block of under four bytes leaves Data as it was; only the first four bytes are
            // read.
            if (msg.DataBlock.Length < 4)
            {
                return false;
            }
            Data = BitConverter.ToUInt32(msg.DataBlock, 0);
            return true;
        }
    }
}
