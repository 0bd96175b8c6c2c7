using System;

namespace Galritra.Messages
{
    /// <summary>
    /// A surface connects to one object, which then subscribes the surface to the set of state
    /// variables that SurfaceControlCode names.
    /// </summary>
    [Serializable]
    public class SingleObjectConnectMsg : Message
    {
        public SingleObjectConnectMsg()
        {
            MessageType = eMsgType.SINGLE_OBJECT_CONNECT;
        }

        public ushort SurfaceSubscriberHandle { get; set; }

        public eConnectionControlCodes SurfaceControlCode { get; set; }
    }

    /// <summary>
    /// A surface disconnects from one object, undoing a SingleObjectConnectMsg.
    /// </summary>
    [Serializable]
    public class SingleObjectDisConnectMsg : Message
    {
        public SingleObjectDisConnectMsg()
        {
            MessageType = eMsgType.SINGLE_OBJECT_DISCONNECT;
        }

        public ushort SurfaceSubscriberHandle { get; set; }

        public eConnectionControlCodes SurfaceControlCode { get; set; }
    }

    /// <summary>
    /// Answer to a sync request: the handle and name of one object of the audio rack.
    /// </summary>
    [Serializable]
    public class AudioObjectAckMsg : Message
    {
        public AudioObjectAckMsg()
        {
            MessageType = eMsgType.AudioObjectSyncMsg;
        }

        public ushort ObjectHandle { get; set; }

        public string ObjectName { get; set; }
    }

    /// <summary>
    /// Sent after the last AudioObjectAckMsg of a sync; ObjectName is BaseObject.AudioSyncString.
    /// </summary>
    [Serializable]
    public class AudioObjectSyncMsg : Message
    {
        public AudioObjectSyncMsg()
        {
            MessageType = eMsgType.AudioObjectSyncMsg;
        }

        public string ObjectName { get; set; }
    }
}
