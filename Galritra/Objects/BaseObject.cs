using System.Collections.Generic;
using System;
using System.Diagnostics;
using Galritra.Messages;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    /// <summary>
    /// Root of every object of the console framework.
    /// </summary>
    public partial class BaseObject
    {
        /// <summary>The objects of the process (one device runs in each) by handle.</summary>
        public static Dictionary<ushort, BaseObject> ObjectMap = new Dictionary<ushort, BaseObject>();

        /// <summary>The objects of the process by name.</summary>
        public static Dictionary<string, BaseObject> ObjectNameMap = new Dictionary<string, BaseObject>();

        /// <summary>
        /// Logs the calling thread's stack; the callers use it in catch blocks after logging.
        /// </summary>
        public static void dumpStack()
        {
            Logger.Write("Stack: " + new StackTrace(1, true));
        }

        /// <summary>The object's key in its device manager's ObjectMap and the address of messages.</summary>
        public ushort Handle { get; set; }

        /// <summary>The object's key in its device manager's ObjectNameMap.</summary>
        public string Name { get; set; }

        /// <summary>The device manager the object belongs to.</summary>
        public DeviceManager Parent { get; set; }

        /// <summary>The device manager that carries this object's messages.</summary>
        internal virtual DeviceManager Manager
        {
            get { return Parent; }
        }

        /// <summary>
        /// Receives a message addressed to this object. Objects handle the types they know and
        /// pass the rest here: (bulk) subscriptions link the object's state variable (getSV) to
        /// the subscriber, whom its current value is sent at once; other messages are logged and
        /// dropped.
        /// </summary>
        public virtual ushort EntryPointMessage(Message message)
        {
            switch (message.MessageType)
            {
                case Message.eMsgType.AudioSubscription:
                    AudioSubscriptionMsg sub = (AudioSubscriptionMsg)message;
                    getSV(sub.AudioSubscriberSvID)?.SubscribeTo(sub.SurfaceSubscriberSvID, sub.SurfaceSubscriberHandle, sub.SourceServerID, true);
                    break;
                case Message.eMsgType.AudioUnsubscription:
                    AudioUnSubscribeMsg unsub = (AudioUnSubscribeMsg)message;
                    getSV(unsub.AudioSubscriberSvID)?.UnSubscribe(unsub.SurfaceSubscriberSvID, unsub.SurfaceSubscriberHandle, unsub.SourceServerID);
                    break;
                case Message.eMsgType.BulkAudioSubscription:
                    foreach (SingleAudioLink link in ((BulkAudioSubscriptionMsg)message).BulkMessage)
                    {
                        getSV(link.AudioSubscriberSvID)?.SubscribeTo(link.SurfaceSubscriberSvID, link.SurfaceSubscriberHandle, message.SourceServerID, true);
                    }
                    break;
                case Message.eMsgType.BulkAudioUnsubscription:
                    foreach (SingleAudioLink link in ((BulkAudioUnSubscriptionMsg)message).BulkMessage)
                    {
                        getSV(link.AudioSubscriberSvID)?.UnSubscribe(link.SurfaceSubscriberSvID, link.SurfaceSubscriberHandle, message.SourceServerID);
                    }
                    break;
                default:
                    Logger.Write(string.Format("{0}: message {1} for sv {2} not handled", Name, message.MessageType, message.SvParamID), "General");
                    break;
            }
            return 0;
        }

        /// <summary>The state variable with the given id, or null.</summary>
        public virtual StateVars getSV(ushort SvNumber)
        {
            return null;
        }

        /// <summary>Sets every resettable state variable back to its default.</summary>
        public virtual void restoreDefaultValues()
        {
        }

        /// <summary>Returns the object to its factory state: its default values.</summary>
        public virtual void RestoreFactoryDefaults()
        {
            restoreDefaultValues();
        }

        /// <summary>
        /// Stores the value of a data message into a state variable, by the state variable's
        /// type. Returns false when nothing was decoded (no state variable, or no value of that
        /// type in the message).
        /// </summary>
        public bool DecodeMessage(DataMsg message, StateVars sv)
        {
            if (sv == null || message == null || message.DataBlock == null)
            {
                return false;
            }
            return sv.Decode(message);
        }

        /// <summary>As above, for a message that is a DataMsg; any other message decodes nothing.</summary>
        public bool DecodeMessage(Message message, StateVars sv)
        {
            return DecodeMessage(message as DataMsg, sv);
        }

        /// <summary>
        /// Runs a state variable whose default has just been restored through the object's own
        /// message handling, so that its handler updates the audio and its subscribers hear of it.
        /// </summary>
        public void ProcessRestoreDefaultValues(ushort SvID, StateVars sv)
        {
            DataMsg msg = new DataMsg
            {
                SvParamID = SvID,
                SrcHandle = Handle,
                DestHandle = Handle
            };
            sv.Encode(msg);
            EntryPointMessage(msg);
        }

        public void ProcessRestoreDefaultValues(ushort SvID, ref StateVars sv)
        {
            ProcessRestoreDefaultValues(SvID, sv);
        }
    }
}
