using System;
using System.Text;

namespace Galritra.Messages
{
    /// <summary>
    /// Carries one state variable value. The value travels as bytes in DataBlock: one byte for a
    /// switch or byte, two for a 16-bit switch, four for a 32-bit switch or a float, the UTF-8
    /// bytes of a string, or the block itself.
    /// </summary>
    [Serializable]
    public class DataMsg : Message
    {
        public DataMsg()
        {
            MessageType = eMsgType.SV_DATA_MSG;
        }

        /// <summary>The value's bytes; null when the message carries no value.</summary>
        public byte[] DataBlock { get; set; }

        /// <summary>A float value, held as its four bytes in DataBlock.</summary>
        public float DataFloat
        {
            get { return BitConverter.ToSingle(DataBlock, 0); }
            set { DataBlock = BitConverter.GetBytes(value); }
        }

        /// <summary>A string value, held as its UTF-8 bytes in DataBlock.</summary>
        internal string DataString
        {
            get { return Encoding.UTF8.GetString(DataBlock); }
            set { DataBlock = Encoding.UTF8.GetBytes(value ?? string.Empty); }
        }
    }
}
