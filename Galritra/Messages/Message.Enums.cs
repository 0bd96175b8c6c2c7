namespace Galritra.Messages
{
    public partial class Message
    {
        /// <summary>
        /// What a message asks. The surfaces, racks and PCs use different names for the same kinds of
        /// message; the names for one kind share its number (a value set by any
        /// of them is SV_DATA_MSG).
        /// </summary>
        public enum eMsgType
        {
            FILE_XFER_OPEN_REQ = 0,
            FILE_XFER_CLOSE_REQ = 1,
            SUBSCRIBE_REQ = AudioSubscription,
            AUDIO_SUBSCRIPT_MSG = AudioSubscription,
            AudioObjectSyncMsg = 4,
            AudioSubscribeBulkRequest = BulkAudioSubscription,
            AudioSubscription = 6,
            AudioUnSubscribeBulkRequest = BulkAudioUnsubscription,
            SV_PULSE_MSG = 8,
            SV_DATA_MSG = 9,
            SINGLE_OBJECT_CONNECT = 10,
            SINGLE_OBJECT_DISCONNECT = 11,
            AudioUnsubscription = 12,
            BULK_SUBSCRIPTION_MSG = BulkAudioSubscription,
            BULK_UNSUBSCRIPTION_MSG = BulkAudioUnsubscription,
            BulkAudioSubscription = 15,
            BulkAudioUnsubscription = 16,
            CONFIGURE_MESSAGE = 17,
            ClippedData = 18,
            ConnectRequest = SINGLE_OBJECT_CONNECT,
            DATA = SV_DATA_MSG,
            DATA_GET_MESSAGE = 21,
            DATA_MSG = SV_DATA_MSG,
            DATA_PARAM_MSG = SV_DATA_MSG,
            DATA_SET_MESSAGE = SV_DATA_MSG,
            DELTA = 25,
            DatMsg = SV_DATA_MSG,
            Data = SV_DATA_MSG,
            DataMsg = SV_DATA_MSG,
            DataReq = SV_DATA_MSG,  // InputChannel.Messages handles a value message (InputChannel.Messages.OtherVersion.cs: SV_DATA_MSG) under DataReq
            DataSet = SV_PULSE_MSG,  // ... and a pulse (InputChannel.Messages.OtherVersion.cs: SV_PULSE_MSG) under DataSet
            DisconnectRequest = SINGLE_OBJECT_DISCONNECT,
            GetCommand = 32,
            GetValueRequest = 33,
            IncCmd = 34,
            LinkAudioPatch = BulkAudioSubscription,
            NewData = SV_DATA_MSG,
            Parameter = 37,
            REINIT_MSG = 38,
            RdReq = 39,
            ReadRequest = 40,
            RealTimeData = SV_DATA_MSG,
            RstDefault = 42,
            SET_SV = 43,
            SUBSCRIPTION = AudioSubscription,
            SVArrayInit = 45,
            SVSET = SV_DATA_MSG,
            SVSet = SV_DATA_MSG,
            SV_UPDATE = SV_DATA_MSG,
            SV_UpdateMsg = SV_DATA_MSG,
            SetCmd = SV_DATA_MSG,
            SetDataRequest = SV_DATA_MSG,
            SetRequest = SV_DATA_MSG,
            SyncRequestMsg = 53,
            TEST_SV = 54,
            TextMsg = 55,
            UPDATE_MSG = 56,
            UnLinkAudioPatch = BulkAudioUnsubscription,
            WrRq = SV_DATA_MSG,
            eGETMsg = 29,
            eMsgTypeData = SV_DATA_MSG,
            eMsgTypeFollower = 61,
            eSETMsg = SV_DATA_MSG,
            eSubscriptionUpdateMsg = 63,
        }

        /// <summary>
        /// The program (server) that holds an object.
        /// </summary>
        public enum eServerIDs
        {
            NULL_SERVER_ID = 0,
            ANALOGUE_DSP = 1,
            AUTO_SURFACE = 2,
            CENTRE_MASTER_SURFACE = 3,
            CENTRE_SLAVE_SURFACE = 4,
            LEFT_MASTER_SURFACE = 5,
            LEFT_SLAVE_SURFACE = 6,
            REMOTE_SURFACE = 7,
            RIGHT_MASTER_SURFACE = 8,
            RIGHT_SLAVE_SURFACE = 9,
            SAM_MASTER_SURFACE = 10,
            SAM_SLAVE_SURFACE = 11,
            TEST_SURFACE = 12,
        }

        /// <summary>
        /// Which set of state variables a surface asks for when it connects to an object.
        /// </summary>
        public enum eConnectionControlCodes
        {
            CTRL_TYPE__40_PATCH_DEVICE = 0,
            CTRL_TYPE__KGM = 1,
            CTRL_TYPE__STD = 2,
            CTRL_TYPE__STD_LINEMON = 3,
            CTRL_TYPE__SURFACE_1 = 4,
        }
    }
}
