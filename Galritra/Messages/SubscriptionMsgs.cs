using System;
using System.Collections;

namespace Galritra.Messages
{
    /// <summary>
    /// A surface asks to be sent every change of one audio state variable: the audio object's sv
    /// (AudioSubscriberSvID) is linked to the surface object's sv and handle.
    /// </summary>
    [Serializable]
    public class AudioSubscriptionMsg : Message
    {
        public AudioSubscriptionMsg()
        {
            MessageType = eMsgType.AudioSubscription;
        }

        public ushort AudioSubscriberSvID { get; set; }

        public ushort SurfaceSubscriberSvID { get; set; }

        public ushort SurfaceSubscriberHandle { get; set; }
    }

    /// <summary>
    /// Removes the link that an AudioSubscriptionMsg with the same three values made.
    /// </summary>
    [Serializable]
    public class AudioUnSubscribeMsg : Message
    {
        public AudioUnSubscribeMsg()
        {
            MessageType = eMsgType.AudioUnsubscription;
        }

        public ushort AudioSubscriberSvID { get; set; }

        public ushort SurfaceSubscriberSvID { get; set; }

        public ushort SurfaceSubscriberHandle { get; set; }
    }

    /// <summary>
    /// One link of a bulk (un)subscription: audio sv to surface handle and sv.
    /// </summary>
    [Serializable]
    public class SingleAudioLink
    {
        public SingleAudioLink(ushort audioSvId, ushort surfaceHandle, ushort surfaceSvId)
        {
            AudioSubscriberSvID = audioSvId;
            SurfaceSubscriberHandle = surfaceHandle;
            SurfaceSubscriberSvID = surfaceSvId;
        }

        public ushort AudioSubscriberSvID { get; set; }

        public ushort SurfaceSubscriberHandle { get; set; }

        public ushort SurfaceSubscriberSvID { get; set; }
    }

    /// <summary>
    /// Many subscriptions to one audio object in one message; BulkMessage holds SingleAudioLinks.
    /// </summary>
    [Serializable]
    public class BulkAudioSubscriptionMsg : Message
    {
        public BulkAudioSubscriptionMsg()
        {
            MessageType = eMsgType.BulkAudioSubscription;
        }

        public ArrayList BulkMessage { get; } = new ArrayList();

        public void addedAudioChannelIn(SingleAudioLink link)
        {
            BulkMessage.Add(link);
        }
    }

    /// <summary>
    /// Removes many subscriptions from one audio object; BulkMessage holds SingleAudioLinks.
    /// </summary>
    [Serializable]
    public class BulkAudioUnSubscriptionMsg : Message
    {
        public BulkAudioUnSubscriptionMsg()
        {
            MessageType = eMsgType.BulkAudioUnsubscription;
        }

        public ArrayList BulkMessage { get; } = new ArrayList();
    }
}
