using System;
using System.Collections.Generic;

namespace Galritra.Objects
{
    /// <summary>
    /// Splits a long XML text into parts that are sent one after another through one string state
    /// variable. Each part is "n/m:" (part n of m, from 1) followed by at most MaxPartLength
    /// characters of the text; the receiver joins the parts in order once part m arrives.
    /// </summary>
    public class XmlMsgSplitter
    {
        /// <summary>Characters of the text carried by one part.</summary>
        public const int MaxPartLength = 1024;

        /// <summary>The parts of the last text given to TxMessage, in sending order.</summary>
        public List<string> MsgPartsToSend { get; } = new List<string>();

        /// <summary>Splits the text into MsgPartsToSend (one part for an empty text).</summary>
        public void TxMessage(string message)
        {
            MsgPartsToSend.Clear();
            int count = Math.Max(1, (message.Length + MaxPartLength - 1) / MaxPartLength);
            for (int i = 0; i < count; i++)
            {
                int start = i * MaxPartLength;
                string part = message.Substring(start, Math.Min(MaxPartLength, message.Length - start));
                MsgPartsToSend.Add(string.Format("{0}/{1}:{2}", i + 1, count, part));
            }
        }
    }
}
