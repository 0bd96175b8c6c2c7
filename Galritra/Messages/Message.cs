using System;

namespace Galritra.Messages
{
    /// <summary>
    /// A message between objects and servers. DestHandle picks the object, DestServerID the
    /// program (audio rack or surface) that holds it.
    /// </summary>
    [Serializable]
    public partial class Message
    {
        /// <summary>What the message asks; each object switches on it in EntryPointMessage.</summary>
        public eMsgType MessageType { get; set; }

        /// <summary>The state variable the message is about.</summary>
        public ushort SvParamID { get; set; }

        public ushort SrcHandle { get; set; }

        public ushort DestHandle { get; set; }

        public eServerIDs SourceServerID { get; set; }

        public eServerIDs DestServerID { get; set; }

        /// <summary>True when the value comes from an automation recall rather than a control.</summary>
        public bool AutomationFlag { get; set; }
    }
}
