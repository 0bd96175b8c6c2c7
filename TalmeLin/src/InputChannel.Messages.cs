/*
 * Routes incoming messages for one input channel and applies them to its state variables (SVs).
 * EntryPointMessage switches on message type. DataReq and DataSet messages are screened by channel
 * mode, automation flags, safe states and mute states, decoded into the SV found in SvMap, then
 * passed to the handler registered in SvFunctionMap, or announced with NotifySubscriber when no
 * handler is registered. Once a message is handled, EntryPointMessage checks ChannelModeSv and, in
 * a paired mode, forwards listed non-patch ids to PairedChannel through EntryPointMessageRight or
 * EntryPointMessageLeft, which decode and dispatch with none of the screening. The remaining
 * methods recompute mute output from MuteGroupMuteDataArray and the hard-mute, SIP and VCA states,
 * and commit a patch staged in SavedPatchsV after clearing that output from every other object.
 */
using System;
using Galritra.Messages;
using static Galritra.Objects.StateVariablesIds;
using DALRIVIK_Globals;
using Galritra.Objects;
using static TalmeLin.DspDriver;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Linq;
using GalritraClassLib.Properties;
using StateVariablesIds = Galritra.Objects.StateVariablesIds.StateVariableIDs;

#pragma warning disable CA1416 // Validate platform compatibility

namespace TalmeLin

{
    /// <summary>
    /// Channel Object for Audio Rack
    /// </summary>
    public partial class InputChannel : AudioObject
    {
        //=========================================================================
        // Entry Point for messages
        public override ushort EntryPointMessage(Message message)
        {
            // Declared outside the try so the catch block can log it. It stays 0 if the failure
            // happens before the id is read.
            UInt16 SvID = 0;

            // The try covers both the switch and the paired forwarding after it. A failed cast, or
            // a null SV reaching NotifySubscriber, ends in the catch below instead of escaping to
            // the caller.
            try
            {
                // The id is read from the base Message so that connect, disconnect and other
                // message types also leave an id for the catch log.
                SvID = message.SvParamID;

                // This value will be used for indexing the AU lists
                currentMsghandle = message.SrcHandle;

                // Only DataReq runs the id 593 branch, stages patch ids in SavedPatchsV and passes
                // the message's AutomationFlag to handlers. DataSet decodes every id straight into
                // its own SV and always passes false.
                switch (message.MessageType)
                {
                    // A DataReq can arrive with AutomationFlag set or cleared, and most of the
                    // gates below branch on that flag.
                    case Message.eMsgType.DataReq:
                      
                        #region DataReq
                        // handle SV requests

                        DataMsg ReqMessage = (DataMsg)message;
                        // The typed DataMsg copy of the id. The mic remap below can replace it
                        // later, but message.SvParamID keeps the original id.
                        SvID = ReqMessage.SvParamID;
                        //===========================================
                        if (SvID == 593) //request for fader recall
                        {
                            // if the channels mode is DirectOutput (9)
                            // we need to stop deltas being processed for Direct Output Mode
                            // and for hard mute state
                            if ((ChannelModeSv.Data == (byte)ChannelModes.DIRECT_OUTPUTS && ReqMessage.AutomationFlag)
                                ||
                                (ChannelModeSv.Data == (byte)ChannelModes.HAR_MUTE && !ReqMessage.AutomationFlag))
                            {
                                // Every early return inside the switch also skips the paired
                                // forwarding at the end of the try. A request blocked here never
                                // reaches PairedChannel.
                                return (0);
                            }

                            // Because && binds tighter than ||, this reads (AutomationFlag &&
                            // ChannelOnSv.AutomationSafeFlag) || UnSafeRecall. With UnSafeRecall
                            // true, the decode runs whether or not the request is automated.
                            if (ReqMessage.AutomationFlag && ChannelOnSv.AutomationSafeFlag || AudioObject.UnSafeRecall)
                            {
                                // The request is decoded into ChannelOnSv, not into the SV that
                                // SvMap holds for id 593.
                                DecodeMessage(ReqMessage, ChannelOnSv);
                                // SavedChannelOnStatus keeps the on-state value that was just
                                // decoded, for code outside this method.
                                SavedChannelOnStatus = ChannelOnSv.Data;
                            }

                            // Only manual requests (AutomationFlag false) are stopped by the
                            // safe-assign switch. Automated requests continue to the checks below.
                            if (!ReqMessage.AutomationFlag)
                            {
                                // When SafeAssignSwData is on, a manual request never goes past
                                // this block.
                                if (MyAudioDevice.SafeAssignSwData == BaseObject.Switch_ON)
                                {
                                    if (HardMuteStatus.Data == BaseObject.Switch_OFF)
                                    {
                                        // Before returning, ProcessHardMute runs with the
                                        // hard-mute status id and a false automation flag, but
                                        // only when HardMuteStatus is currently off.
                                        ProcessHardMute((ushort)StateVariablesIds.InputChannelSvIds.InputHardMuteStatusSvIds, false);
                                    }
                                    
                                    // The return happens whether or not ProcessHardMute ran.
                                    return (0);
                                }
                            }

                            if (ReqMessage.AutomationFlag && ChannelOnSv.AutomationSafeFlag || AudioObject.UnSafeRecall)
                            {
                                //assign to the right sv                                
                                DecodeMessage(ReqMessage, ChannelOnSv);
                                SavedChannelOnStatus = ChannelOnSv.Data;
                            }

                            // Check for mute overwrite of flag so we do not process.
                            if (!ReqMessage.AutomationFlag)
                            {
                                // The three manual-request mute checks run in a fixed order: VCA,
                                // then hard mute, then mute group. For example, with VcaMuteSv off
                                // and HardMuteStatus on, CallMuteOverRide still runs because the
                                // VCA check comes first.
                                if (VcaMuteSv.Data == BaseObject.Switch_OFF)
                                {
                                    // CallMuteOverRide runs before the return, so the request ends
                                    // with the override handler processing the mute-related SVs.
                                    CallMuteOverRide();
                                    return (0);
                                }

                                // A hard mute ends the request without calling the override
                                // handler.
                                if (HardMuteStatus.Data == BaseObject.Switch_ON)
                                {
                                    return (0);
                                }

                                // When MuteGrpSv is on, the override handler runs and the request
                                // stops, as in the VCA case.
                                if (MuteGrpSv.Data == BaseObject.Switch_ON)
                                {
                                    CallMuteOverRide();
                                    return (0);
                                }
                            }
                        }

                        // setup for 192 switch to convert sv number for backward comp
                        if (BaseObject.MaxMixChannels == 0)
                        {
                            // When MaxMixChannels is 0, ChannelOffOverSeasSvIds is dropped without
                            // decoding. DataSet repeats the same check.
                            if (SvID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelOffOverSeasSvIds)
                            {
                                return (0);
                            }
                        }
                        // need to handle the mic A, B  gain & pad
                        if (SvID >= 49 && SvID <= 61)
                        {
                            // Ids 49 through 61 inclusive go through
                            // MicInputSection.PreprocessSvIds, which can return a different id.
                            // The fader check, the SvMap lookup and the SvFunctionMap lookup all
                            // use the returned id, while the paired forwarding uses the original
                            // message.SvParamID.
                            SvID = (UInt16)MicInputSection.PreprocessSvIds((StateVariablesIds.InputChannelSvIds)SvID);
                        }

                        // The fader gain id is handled apart from the generic decode because the
                        // channel mode and the fader's safe flag decide what happens to it.
                        if (SvID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds)
                        {
                            // The same mode gate as the id 593 branch. In DIRECT_OUTPUTS mode
                            // automated requests stop here; in HAR_MUTE mode manual ones do.
                            if ((ChannelModeSv.Data == (byte)ChannelModes.DIRECT_OUTPUTS && ReqMessage.AutomationFlag)
                                ||
                                (ChannelModeSv.Data == (byte)ChannelModes.HAR_MUTE && !ReqMessage.AutomationFlag))
                            {
                                return (0);
                            }

                            // note deltas needto be passed through.
                            if (ReqMessage.AutomationFlag && ChannelFaderSv.AutomationSafeFlag || AudioObject.UnSafeRecall)
                            {
                                //assign to the right sv
                                DecodeMessage(ReqMessage, ChannelFaderSv);
                                // ProcessFaderGain receives the id and the request's
                                // AutomationFlag. The return then skips the generic decode,
                                // handler dispatch and paired forwarding.
                                ProcessFaderGain((ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds, ReqMessage.AutomationFlag);
                                return (0);

                            }
                            else
                            {
                                // When the first condition fails, ProcessSafeFaderMode gets the
                                // request, and execution continues into the generic decode and
                                // handler dispatch below.
                                ProcessSafeFaderMode(ReqMessage);
                            }
                        }


                        //now perform the function
                        StateVars SV;
                        // TryGetValue leaves SV null when the id is not in SvMap. If a null SV
                        // later reaches NotifySubscriber, the NullReferenceException is caught
                        // below and logged as a missing SV.
                        SvMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out SV);

                        // These five ids are decoded into SavedPatchsV, a staging SV, not into
                        // their own SV. Patch handlers such as ProcessDirectOut_PatchChange read
                        // SavedPatchsV before committing the value to the real patch SV.
                        if (SvID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelTalkBackOnSv ||
                            SvID == (ushort)StateVariablesIds.InputChannelSvIds.InsertReturnPatch ||
                            SvID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PrefadeSV ||
                            SvID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PostFrontSV ||
                            SvID == (ushort)StateVariablesIds.InputChannelSvIds.Aux2PrefadeSV)
                        {

                            // With UnSafeRecall set, all five automation checks are skipped and
                            // the value is always staged.
                            if (AudioObject.UnSafeRecall == false)
                            {
                                // Each check tests the safe flag of one patch SV, not the SV named
                                // by SvID. If any one of the five is safe, an automated request
                                // for any of these ids is dropped. For example, an automated
                                // Aux2PrefadeSV request stops here when InsertReturnAudio_PatchSv
                                // is safe.
                                if (ReqMessage.AutomationFlag && InsertReturnAudio_PatchSv.AutomationSafeFlag)
                                {
                                    return (0);
                                }

                                if (ReqMessage.AutomationFlag && InsertSendAudio_PatchSv.AutomationSafeFlag)
                                {
                                    return (0);
                                }

                                // The two main input patch SVs checked here belong to
                                // MicInputSection, not to this object.
                                if (ReqMessage.AutomationFlag && MicInputSection.InputMainA_AudioPatchSv.AutomationSafeFlag)
                                {
                                    return (0);
                                }

                                if (ReqMessage.AutomationFlag && MicInputSection.InputMainB_AudioPatchSv.AutomationSafeFlag)
                                {

                                    return (0);
                                }

                                if (ReqMessage.AutomationFlag && DirectOutputAudio_PatchSv.AutomationSafeFlag)
                                {
                                    return (0);
                                }
                            }

                            // The return value of DecodeMessage is not checked on this path, so
                            // the handler below always runs for a staged patch id.
                            DecodeMessage(ReqMessage, SavedPatchsV);
                        }
                        else
                        {
                            // A false result from DecodeMessage ends the request with no handler
                            // call and no subscriber notification.
                            if (this.DecodeMessage(ReqMessage, SV) == false)
                            {
                                return (0);
                            }
                        }
                        //===========================================
                        // Hand off the processing for sv settings
                        CommandHandler cmdHandler;
                        // SvFunctionMap links an id to a CommandHandler that takes the id and an
                        // automation flag. Handlers such as ProcessDirectOut_PatchChange are
                        // called from here.
                        SvFunctionMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out cmdHandler);
                        if (cmdHandler != null)
                        {
                            // DataReq passes the request's own AutomationFlag, so the handler can
                            // tell automated changes from manual ones.
                            cmdHandler(SvID, ReqMessage.AutomationFlag);
                        }
                        else
                        {
                            // With no handler registered, subscribers are told the newly decoded
                            // value directly.
                            SV.NotifySubscriber();
                        }
                        // The break continues to the paired forwarding after the switch.
                        break;
                    #endregion

                    // DataSet has no id 593 branch, no safe-assign or mute checks and no patch
                    // staging. A DataSet for a patch id is decoded into its own SvMap entry, not
                    // into SavedPatchsV.
                    case Message.eMsgType.DataSet:

                        #region DataSet
                        // A cast failure here, for example a DataSet type that is not a DataMsg,
                        // throws InvalidCastException, which the catch logs.
                        DataMsg SetMessage = (DataMsg)message;
                        // The id is re-read from the typed message before the same
                        // backward-compatibility and mic remap steps used for DataReq.
                        SvID = SetMessage.SvParamID;

                        // setup for 192 switch to convert sv number for backward comp
                        if (BaseObject.MaxMixChannels == 0)
                        {
                            // The same drop of ChannelOffOverSeasSvIds as on the DataReq path.
                            if (SvID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelOffOverSeasSvIds)
                            {
                                return (0);
                            }
                        }
                        // need to handle the mic A, B  gain & pad
                        if (SvID >= 49 && SvID <= 61)
                        {
                            // The same 49 to 61 inclusive remap as for DataReq. Later lookups use
                            // the returned id.
                            SvID = (UInt16)MicInputSection.PreprocessSvIds((StateVariablesIds.InputChannelSvIds)SvID);
                        }

                        if (SvID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds)
                        {
                            // The same channel-mode gate on fader gain as in the DataReq path.
                            if ((ChannelModeSv.Data == (byte)ChannelModes.DIRECT_OUTPUTS && SetMessage.AutomationFlag)
                                ||
                                (ChannelModeSv.Data == (byte)ChannelModes.HAR_MUTE && !SetMessage.AutomationFlag))
                            {
                                return (0);
                            }

                            // note deltas needto be passed through.
                            if (SetMessage.AutomationFlag && ChannelFaderSv.AutomationSafeFlag || AudioObject.UnSafeRecall)
                            {

                                // we cam get faer gain messages in set mode from overseas
                                // so treat the gain sv as normal from this point

                                ProcessFaderGain((ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds, SetMessage.AutomationFlag);
                                // Returning here skips the generic decode, the handler dispatch
                                // and the paired forwarding. When the condition is false there is
                                // no ProcessSafeFaderMode call; the id goes through the generic
                                // decode below.
                                return (0);

                            }
                        }

                        //now perform the function
                        SvMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out SV);
                        // As on the DataReq path, a false decode ends processing without notifying
                        // anyone.
                        if (this.DecodeMessage(SetMessage, SV) == false)
                        {
                            return (0);
                        }
                        //===========================================
                        // Hand off the processing for sv settings
                        CommandHandler Handler;
                        // The handler is looked up with the id after remapping.
                        SvFunctionMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out Handler);
                        if (Handler != null)
                        {
                            // DataSet handlers always get false as their automation flag, whatever
                            // the message carries.
                            Handler(SvID, false);
                        }
                        else
                        {
                            // As on the DataReq path, a null SV here raises an exception that the
                            // catch block logs.
                            SV.NotifySubscriber();
                        }
                #endregion
                        // The break continues to the paired forwarding.
                        break;

                    case Message.eMsgType.ConnectRequest:
                        // Connect requests are cast and handled by ProcessSingleObjectConnect.
                        // They are never forwarded to a paired channel because their id is not
                        // checked against the lists below.
                        ProcessSingleObjectConnect((SingleObjectConnectMsg)message);
                        break;

                    case Message.eMsgType.DisconnectRequest:
                        // Disconnect requests are handled the same way as connect requests,
                        // through ProcessSingleObjectDisConnect.
                        ProcessSingleObjectDisConnect((SingleObjectDisConnectMsg)message);
                        break;
                    default:
                        // Any other message type goes to AudioObject's EntryPointMessage, and its
                        // return value is dropped.
                        base.EntryPointMessage(message);
                        break;
                }

                //--------------------------------------------------------------
                // check for mono channel
                if (ChannelModeSv.Data == (byte)ChannelModes.PAIRED_CHANNEL_RIGHT)
                {
                    // stereo right
                    // we only want to hear messages and updates that do not include patching.
                    if (message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelLabelSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelNameSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MeterPostFaderSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelModeSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PreFadePostOffDeltaSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PostFaderPostOffDeltaSv||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelMuteStatusSv||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgAssignBusSourceSV||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteGroupNoSv||                        
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelBusOTBOnSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.InputHardMuteStatusSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VcaMuteSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectAutoLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectManualLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPreFadeOnSv||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DelayPreFadeOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMaOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMBOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMCOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMDOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackLOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackTOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackCUEOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PostFrontIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux2PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPostFaderSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgOnOffIds 
                         )                            
                    {
                        // Reached only in PAIRED_CHANNEL_RIGHT mode, when the original id is in
                        // the list above: on/fader, names, meter, mode, deltas, mute and lamps,
                        // talkback, aux and some EQ/delay switches, with no patch ids.
                        // ChannelModeSv is read after the switch, so a message that changes the
                        // mode is forwarded according to the new mode.
                        PairedChannel.EntryPointMessageRight(message);
                    }

                }
                else if (ChannelModeSv.Data == (byte)ChannelModes.PAIRED_CHANNEL_RIGHT_GANGED_EQ)
                {
                    // stereo right & eq ganged
                    // we want to hear messages and updates that do not include patching
                    // hpf mute & eq..
                    if (message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelLabelSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelNameSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MeterPostFaderSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelModeSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PreFadePostOffDeltaSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PostFaderPostOffDeltaSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelMuteStatusSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgAssignBusSourceSV ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteGroupNoSv ||                        
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelBusOTBOnSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.InputHardMuteStatusSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VcaMuteSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectAutoLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectManualLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPeqOnSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPreFadeOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DelayPreFadeOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQGlobalLowLimitEnableSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFBoostCutSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFBoostCutLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFCornerFrequencyHzSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFCornerFrequencyHzLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFHPFEnableSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFHPFEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFHPFEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFBoostCutSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFBoostCutLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFCornerFrequencyHzSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFCornerFrequencyHzLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidFrequencyHzSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidFrequencyHzLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidBoostCutSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidBoostCutLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidQSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidQLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMaOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMBOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMCOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMDOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackLOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackTOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackCUEOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFEnableSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PostFrontIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux2PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPostFaderSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQCostModeSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutpOverGainDbSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutpOverLimitSetSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutGangTrimOnSw||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutsGangSelect ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgOnOffIds
                        )
                    {
                        // The ganged-EQ right list extends the plain right list with the EQ band,
                        // limit, HPF, cost-mode and direct-output trim/gang ids. The partner
                        // therefore follows EQ edits as well as level and mute.
                        PairedChannel.EntryPointMessageRight(message);
                    }
                }
                else if (ChannelModeSv.Data == (byte)ChannelModes.PAIRED_CHANNEL_LEFT)
                {
                    // stereo left or mono
                    // we only want to hear messages and updates that do not include patching.
                    if (message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelLabelSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelNameSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MeterPostFaderSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelModeSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PreFadePostOffDeltaSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PostFaderPostOffDeltaSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelMuteStatusSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgAssignBusSourceSV ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteGroupNoSv ||                        
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelBusOTBOnSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.InputHardMuteStatusSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VcaMuteSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectAutoLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectManualLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPreFadeOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DelayPreFadeOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMaOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMBOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMCOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMDOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackLOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackTOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackCUEOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PostFrontIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux2PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPostFaderSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgOnOffIds
                         )
                    {
                        // The plain left list has the same ids as the plain right list but goes to
                        // EntryPointMessageLeft. That method decodes and dispatches the message on
                        // PairedChannel with no gating and a false automation flag.
                        PairedChannel.EntryPointMessageLeft(message);
                    }

                }
                else if (ChannelModeSv.Data == (byte)ChannelModes.PAIRED_CHANNEL_LEFT_GANGED_EQ ||
                    ChannelModeSv.Data == (byte)ChannelModes.PAIRED_CHANNEL_LEFT_GANGED_EQ_HPF_DELAY_DIRECT_OUT )
                {
                    // we want to hear messages and updates that do not include patching
                    // hpf mute & eq..
                    if (message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelFaderGainSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelLabelSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelNameSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MeterPostFaderSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelModeSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PreFadePostOffDeltaSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.PostFaderPostOffDeltaSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelMuteStatusSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgAssignBusSourceSV ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteGroupNoSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ChannelBusOTBOnSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.InputHardMuteStatusSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VcaMuteSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectAutoLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MuteSelectManualLampIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPeqOnSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPreFadeOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DelayPreFadeOnSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQGlobalLowLimitEnableSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFBoostCutSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFBoostCutLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFCornerFrequencyHzSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFCornerFrequencyHzLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFHPFEnableSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFHPFEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.LFHPFEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFBoostCutSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFBoostCutLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFCornerFrequencyHzSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.HFCornerFrequencyHzLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidFrequencyHzSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidFrequencyHzLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidBoostCutSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidBoostCutLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidQSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.MidQLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.SourceCAEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMaOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMBOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMCOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackMDOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackLOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackTOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.TalkBackCUEOnIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFEnableSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFEnableLampSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFEnableLampColourSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.VariableHPFLimitSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux1PostFrontIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.Aux2PrefadeIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQPostFaderSvIds ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.EQCostModeSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutpOverGainDbSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutpOverLimitSetSv ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutGangTrimOnSw ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.DirectOutsGangSelect ||
                        message.SvParamID == (ushort)StateVariablesIds.InputChannelSvIds.ProgOnOffIds
                        )
                    {
                        // Both left ganged modes share the larger EQ/HPF/direct-output list used
                        // by the ganged right mode.
                        PairedChannel.EntryPointMessageLeft(message);
                    }
                }
            }

            catch (Exception e)
            {
                // SvID is cast to the enum so the log shows a name. For an id with no enum member,
                // the number is printed instead. The id may be the remapped one.
                Logger.Write($"Can't find {(StateVariablesIds.InputChannelSvIds)SvID} SV in this object", ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), ClassSettings.Default.ProcessName);
                // After the two log writes, dumpStack runs and execution continues to the normal
                // return.
                BaseObject.dumpStack();
            }

            // Every path through this method returns 0, so a caller cannot tell a handled, dropped
            // or failed message apart by the result.
            return (0);
        }

        //=========================================================================
        // Entry Point for messages
        // used when slaving channel objects
        public ushort EntryPointMessageRight(Message message)
        {
            // Runs on the partner channel when a paired channel forwards a message. It keeps only
            // the decode and dispatch steps of EntryPointMessage: no mode or automation gates, no
            // mic id remap, no patch staging, and no further forwarding.
            UInt16 SvID = 0;

            try
            {
                // This value will be used for indexing the AU lists
                currentMsghandle = message.SrcHandle;

                // Connect and disconnect requests have no case here, so they fall to the default
                // branch and go to the base class.
                switch (message.MessageType)
                {
                    case Message.eMsgType.DataReq:
                      
                        #region DataReq
                        DataMsg ReqMesage = (DataMsg)message;
                        // The id is used exactly as received. Mic ids 49 to 61 are not remapped on
                        // this path.
                        SvID = ReqMesage.SvParamID;

                        //now to perform the function
                        StateVars SV;

                        // A missing id leaves SV null. The NotifySubscriber call below would then
                        // throw, and the catch logs it.
                        SvMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out SV);
                        // The return value of DecodeMessage is ignored, so the handler or
                        // notification below runs even when decoding reports false.
                        this.DecodeMessage(ReqMesage, SV);
                        //===========================================
                        // Hand off the processing for sv settings
                        CommandHandler cmdHandler;
                        SvFunctionMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out cmdHandler);
                        if (cmdHandler != null)
                        {
                            // Forwarded requests always reach the handler with a false automation
                            // flag.
                            cmdHandler(SvID, false);
                        }
                        else
                        {
                            // Subscribers hear the decoded value when no handler is registered.
                            SV.NotifySubscriber();
                        }
                        break;
                    #endregion

                    case Message.eMsgType.DataSet:

                        #region DataSet
                        DataMsg SetMessage = (DataMsg)message;
                        SvID = SetMessage.SvParamID;

                        //now performs the function
                        StateVars mySV;
                        SvMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out mySV);
                        // As on the DataReq path here, the decode result is not checked before
                        // dispatch.
                        this.DecodeMessage(SetMessage, mySV);
                        //===========================================
                        // Hand off the processing for sv settings
                        CommandHandler Handler;
                        SvFunctionMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out Handler);
                        if (Handler != null)
                        {
                            // DataSet handlers on the partner also receive false.
                            Handler(SvID,false);
                        }
                        else
                        {
                            mySV.NotifySubscriber();
                        }
                        #endregion
                        break;
                    default:
                        // Any type other than DataReq or DataSet, including connect requests, goes
                        // to AudioObject's EntryPointMessage.
                        base.EntryPointMessage(message);
                        break;
                }
            }

            catch (Exception e)
            {
                // This log prints the raw numeric id, not the enum name used by EntryPointMessage.
                Logger.Write($"Can't find {SvID} SV in this object", ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();
            }

            // Returns 0 on every path, like EntryPointMessage.
            return (0);
        }

        /// <summary>
        /// Used when the channel is slaved to the left channel.
        /// to allow certian messages to come in but we process them as through the object was master
        /// Joystick stacking
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public ushort EntryPointMessageLeft(Message message)
        {
            // Used for paired-left forwarding. Its body repeats EntryPointMessageRight step for
            // step: decode into the SvMap entry without checking the result, then run the handler
            // with a false flag or notify subscribers.
            UInt16 SvID = 0;

            try
            {
                // This value will be used for indexing the AU lists
                currentMsghandle = message.SrcHandle;

                switch (message.MessageType)
                {
                    case Message.eMsgType.DataReq:
                       
                        #region DataReq
                        DataMsg ReqMesage = (DataMsg)message;
                        SvID = ReqMesage.SvParamID;

                        //now to perform the function
                        StateVars SV;

                        SvMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out SV);
                        // Decoding runs with whatever SvMap returned, including null for an
                        // unmapped id.
                        this.DecodeMessage(ReqMesage, SV);
                        //===========================================
                        // Hand off the processing for sv settings
                        CommandHandler cmdHandler;
                        SvFunctionMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out cmdHandler);
                        if (cmdHandler != null)
                        {
                            // The automation flag is fixed at false even when the original message
                            // was automated.
                            cmdHandler(SvID, false);
                        }
                        else
                        {
                            // A null SV here throws, and the catch below logs it.
                            SV.NotifySubscriber();
                        }
                        break;
                    #endregion

                    case Message.eMsgType.DataSet:

                        #region DataSet
                        DataMsg SetMessage = (DataMsg)message;
                        SvID = SetMessage.SvParamID;

                        //now performs the function
                        StateVars mySV;
                        SvMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out mySV);
                        // The decode result is ignored before dispatch, as in the DataReq case
                        // above.
                        this.DecodeMessage(SetMessage, mySV);                       
                        //===========================================
                        // Hand off the processing for sv settings
                        CommandHandler Handler;
                        SvFunctionMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvID, out Handler);
                        if (Handler != null)
                        {
                            // DataSet dispatch on the left partner also uses a false flag.
                            Handler(SvID, false);
                        }
                        else
                        {
                            mySV.NotifySubscriber();
                        }
                        #endregion
                        break;
                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }

            catch (Exception e)
            {
                // Logs the numeric id, then the exception text, then the stack dump.
                Logger.Write($"Can't find {SvID} SV in this object", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();
            }

            return (0);
        }


        //==============================================
        /// <summary>
        /// Channel Objects' Get StateVariable Method
        /// </summary>
        /// <param name="SvNumber">State variable number</param>
        /// <returns>A ref to the coorect SV</returns>
        public override StateVars getSV(UInt16 SvNumber)
        {           
            StateVars ret;

            // Takes the raw number as an InputChannelSvIds value. An id not in SvMap leaves ret
            // null.
            SvMap.TryGetValue((StateVariablesIds.InputChannelSvIds)SvNumber, out ret);

            // A lookup miss is logged with the object's Name, not the requested number, and null
            // is returned. Callers must check the result.
            if (ret == null)
            {
                Logger.Write($"Can't find SV {Name} ", ClassSettings.Default.ProcessName);
            }

            // The returned object is the SV held in SvMap, not a copy, so changes made by the
            // caller affect this channel.
            return (ret);
        }

        /// <summary>
        /// Updates the 'hard mute' on the driver
        /// this checks all the mute (SIP'S & GROUPS)
        /// Calls the mute override handler which processes
        /// mute related SV's to the panel.
        /// </summary>
        public void UpdateMuteData()
        {
            // Becomes true if any mute group slot holds a non-zero value.
            bool MuteActiveFlags = false;
            // Scans indices 0 to MaxMuteGrps-1 and stops at the first non-zero slot. For example,
            // with slots [0, 0, 1, 0] the loop stops at i = 2 with the flag set.
            for (ushort i = 0; i < BaseObject.MaxMuteGrps; i++)
            {
                if (MuteGroupMuteDataArray[i] != 0)
                {
                    MuteActiveFlags = true;
                    break;
                }
            }


            // While a hard mute is active nothing goes to FaderDriver and no SV is notified. Only
            // the open-mic test below runs.
            if (!HardMuteActive)
            {
                {
                    if (!MuteActiveFlags)
                    {
                        // With no active group, the driver receives the channel's own on-state, so
                        // a channel that is off stays muted.
                        FaderDriver.MuteValueChanged(ChannelOnSv.Data);
                        // Sets the colour value used for the not-group-muted state. The
                        // group-muted branch uses 17.
                        OnOffStatusColourSv.Data = 32;
                    }
                    else
                    {
                        // Any active mute group forces the driver to 0 whatever the on-state is.
                        FaderDriver.MuteValueChanged(0);
                        OnOffStatusColourSv.Data = 17;
                    }

                    // The colour is notified before ChannelOnSv. Both are notified on every
                    // non-hard-mute call, even when nothing changed. Unlike procesMuteGrpStatus,
                    // this method does not check SIPActive or VcaMuteSv.
                    OnOffStatusColourSv.NotifySubscriber();
                    ChannelOnSv.NotifySubscriber();
                }
            }

            // also need to check for open mic alarm
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// process to mute settings for the mute groups.
        /// if there is a mute group assigned which is not ON,
        /// then the channel will mute.
        /// so to process, we need to tdrive the Fadervalue changed
        /// method to restore the mute setting.
        /// </summary>
        public void procesMuteGrpStatus(UInt16 MuteGrpNo, UInt16 Data)
        {

            //first process the sv and then digest what to do with it.
            MuteGrpSv.Data = (byte)Data;

            // set the active flag
            bool MuteActiveFlags = false;
            // get the mute group asssign...
            MuteGroupMuteDataArray[MuteGrpNo] = (byte)Data;

            // MuteGrpNo indexes MuteGroupMuteDataArray directly, so it must be below the array
            // length or an IndexOutOfRangeException escapes. Data is cast to byte before storing,
            // so 256 wraps to 0. The slot is written before this scan so the new value counts.
            for (ushort i = 0; i < BaseObject.MaxMuteGrps; i++)
            {
                if (MuteGroupMuteDataArray[i] != 0)
                {
                    MuteActiveFlags = true;
                    break;
                }
            }

            // ok now we have a testing mechanism, now procees the channel...
            // note if any mute method overide is happening, ....
            // return..
            if (!SIPActive && !HardMuteActive)
            {
                
                // The channel is unmuted only when no group slot is set and VcaMuteSv is 1. For
                // example, all slots 0 but VcaMuteSv 0 still takes the else branch and sends 0 to
                // the driver. MuteGrpSv holds only the last group's data, but the decision uses
                // the whole array.
                if (!MuteActiveFlags && VcaMuteSv.Data == 1)
                {
                    // The driver gets the channel's on-state, so a switched-off channel stays
                    // muted even though no group mutes it.
                    FaderDriver.MuteValueChanged(ChannelOnSv.Data);

                    if (ChannelOnSv.Data == 1)
                    {
                        // IsChannelOn mirrors ChannelOnSv here and decides the pre-fader mute call
                        // below.
                        IsChannelOn = true;
                    }
                    else
                    {
                        IsChannelOn = false;
                    }
                    OnOffStatusColourSv.Data = 32;
                }
                else
                {
                    // A group or VCA mute sends 0 to the driver and clears IsChannelOn, whatever
                    // the on-state.
                    FaderDriver.MuteValueChanged(0);
                    OnOffStatusColourSv.Data = 17;
                    IsChannelOn = false;
                }
                
                // The pre-fader mutes follow the IsChannelOn result just computed: 1 when on, 0
                // otherwise. Under SIP or hard mute this whole block is skipped, but the array and
                // MuteGrpSv are already updated, so the next call sees the new group state.
                if (IsChannelOn)
                {
                    processPreFaderMutes(1); 
                }
                else
                {
                    processPreFaderMutes(0);
                }

                // Colour then on-state are notified, in the same order as UpdateMuteData.
                OnOffStatusColourSv.NotifySubscriber();
                ChannelOnSv.NotifySubscriber();
            }

            // also need to check for open mic alarm
            TestForChannelOpenStatus();
        }

        /// <summary>
        /// handles the sending of the insert and the send.
        /// </summary>
        /// <param name="SvID"></param>
        public void ProcessInsertSend(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers receive the current SendTrimSV data before Micdriver receives the same
            // value.
            SendTrimSV.NotifySubscriber();
            Micdriver.SendTrimValueChanged(SendTrimSV.Data);
        }

        /// <summary>
        /// Need to process the mute of the send trim
        /// This happens for digital inputs to digital outputs
        /// </summary>
        private void ProcessSendTrimEnable(UInt16 SvID, bool FromAutoMationFlag = false)
        {
        }

        public void DanDugan_Function(UInt16 SvID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// This method processes the Direct Output Patch change
        /// also clears the output if it IS used by another
        /// output channel, or any other output type.
        /// </summary>
        /// <param name="SvID"></param>
        public void ProcessDirectOut_PatchChange(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // this is sent from the web server when the new patch is applied.
            // need to process the final change first.

            // I anticipate that we may have more than one patching scenario in this code
            // the saved patch sv is used to help keep the patching processing in one place.

            if (TestForValidPatch(PatchType.DirectPatch, SavedPatchsV.Data))
            {
                // The staged value written by the DataReq path at the SavedPatchsV decode. It is
                // committed only if both checks below pass; otherwise nothing changes and nothing
                // is reported.
                UInt16 NewPatch = SavedPatchsV.Data;
                // The previous patch is kept so processOutputUsedPatch can release it after the
                // new one is claimed.
                UInt16 OldPatch = DirectOutputAudio_PatchSv.Data;

                // An unusable socket ends the method quietly, leaving DirectOutputAudio_PatchSv
                // and the driver unchanged.
                if (MyAudioDevice.isthisOutputSocketUsable(NewPatch))
                {
                    // now to test to see if this patch is already used by another object.
                    if (MyAudioDevice.TestOutputPatchUsed(NewPatch))
                    {
                        // we need this patch to be clear for us to use.
                        for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
                        {
                            // Clearing runs on every output bus, then each entry of LcrArray,
                            // MonitorBusArray and InputChannelArray in turn. Each element must be
                            // an OutputChannel or InputChannel or the cast throws. When called
                            // through EntryPointMessage, that exception is caught and logged
                            // there.
                            OutputChannel Output = (OutputChannel)MyAudioDevice.OutputBusArray[i];
                            Output.TestAndClearOutputPatch(NewPatch);
                        }
                        for (int i = 0; i < BaseObject.MaxMixChannels; i++)
                        {
                            // When MaxMixChannels is 0, this loop is skipped and no entry of
                            // LcrArray is checked.
                            OutputChannel Output = (OutputChannel)MyAudioDevice.LcrArray[i];
                            Output.TestAndClearOutputPatch(NewPatch);
                        }
                        for (int i = 0; i < BaseObject.NumberOfExtraSlots; i++)
                        {
                            OutputChannel Output = (OutputChannel)MyAudioDevice.MonitorBusArray[i];
                            Output.TestAndClearOutputPatch(NewPatch);
                        }

                        // Input channels are scanned from MinInputChannels up to
                        // MaxInputChannels-1, so indices below MinInputChannels are never cleared.
                        for (int i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
                        {
                            InputChannel Input = (InputChannel)MyAudioDevice.InputChannelArray[i];

                            // This channel is skipped. Its own old patch is handled by
                            // processOutputUsedPatch instead of being cleared like a foreign
                            // holder.
                            if (Input != this)
                            {
                                Input.TestAndClearOutputPatch(NewPatch);
                            }
                        }
                    }
                    // Called after other holders are cleared and before the new patch is assigned,
                    // with both the old and new patch numbers.
                    MyAudioDevice.processOutputUsedPatch(OldPatch, NewPatch);

                    // finally when everything is OK we can assign the new patch number
                    DirectOutputAudio_PatchSv.Data = SavedPatchsV.Data;
                    // Subscribers see the new patch number before the socket name is looked up and
                    // sent.
                    DirectOutputAudio_PatchSv.NotifySubscriber();
                    // finally update drivers and the name sv.                 
                    MyAudioDevice.getOutputCurrentSocketType(DirectOutputAudio_PatchSv.Data, out string TempStringType, out string TempStringName);

                    // The name comes from getOutputCurrentSocketType for the committed patch. The
                    // type string is fetched but not used here.
                    DirectOutputPatchNameSv.Data = TempStringName;
                    DirectOutputPatchNameSv.NotifySubscriber();

                    // Both the patch reference and the source reference are set before
                    // ProcessOutputpatch, which then uses them. The source data is cast through
                    // short into MixerSourceSelect.
                    Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                    Micdriver.DirectOutputAssignPatchSrcRef = (MixerSourceSelect)(short)DirectOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();

                    // Patch 0 clears the direct-output status flag. Any non-zero patch sets it to
                    // 1, with both extra arguments false.
                    if (NewPatch == 0)
                    {
                        UpdatesInputStaustFlags(0, StateVariablesIds.InputChannelSvIds.InputDirectOutputsOnSvIds,false,false);

                    }
                    else
                    {
                        UpdatesInputStaustFlags(1, StateVariablesIds.InputChannelSvIds.InputDirectOutputsOnSvIds, false, false);
                    }

                    // Console trace of the committed socket name.
                    Console.WriteLine("ProcessDirectOut_PatchChange " + DirectOutputPatchNameSv.Data);

                }
                
            }
        }

        /// <summary>
        /// This method processes the Insert send Patch change
        /// also clears the output if it IS used by another
        /// output channel, or any other output type.
        /// </summary>
        /// <param name="SvID"></param>
        public void ProcessInsertSend_PatchChange(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // this is sent from the web server when the new patch is applied.
            // need to process the final change first.

            // I anticipate that we may have more than one patching scenario in this code
            // the saved patch sv is used to help keep the patching processing in one place.

            if (TestForValidPatch(PatchType.SendPatch, SavedPatchsV.Data))
            {
                // The staged patch from SavedPatchsV. The remaining steps follow
                // ProcessDirectOut_PatchChange but apply to the insert send patch and its driver
                // fields.
                UInt16 NewPatch = SavedPatchsV.Data;
                // The old send patch is needed below both for releasing it and for the 233 to 296
                // range check when the send is cleared.
                UInt16 OldPatch = InsertSendAudio_PatchSv.Data;

                // As for the direct output, an unusable socket ends the method with no change.
                if (MyAudioDevice.isthisOutputSocketUsable(NewPatch))
                {
                    // now to test to see if this patch is already used by another object.
                    if (MyAudioDevice.TestOutputPatchUsed(NewPatch))
                    {

                        // we need this patch to be clear for us to use.
                        for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
                        {
                            // Every output bus is asked to clear the new patch if it holds it.
                            OutputChannel Output = (OutputChannel)MyAudioDevice.OutputBusArray[i];
                            Output.TestAndClearOutputPatch(NewPatch);
                        }
                        for (int i = 0; i < BaseObject.MaxMixChannels; i++)
                        {
                            OutputChannel Output = (OutputChannel)MyAudioDevice.LcrArray[i];
                            Output.TestAndClearOutputPatch(NewPatch);
                        }
                        for (int i = 0; i < BaseObject.MaxMixChannels; i++)
                        {
                            OutputChannel Output = (OutputChannel)MyAudioDevice.LcrArray[i];
                            Output.TestAndClearOutputPatch(NewPatch);
                        }
                        for (int i = 0; i < BaseObject.NumberOfExtraSlots; i++)
                        {
                            // Monitor buses are checked up to NumberOfExtraSlots.
                            OutputChannel Output = (OutputChannel)MyAudioDevice.MonitorBusArray[i];
                            Output.TestAndClearOutputPatch(NewPatch);
                        }
                        for (int i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
                        {
                            InputChannel Input = (InputChannel)MyAudioDevice.InputChannelArray[i];
                            // This channel is excluded, as in the direct-output handler.
                            if (Input != this)
                            {
                                Input.TestAndClearOutputPatch(NewPatch);
                            }
                        }
                    }

                    // The old and new patch numbers go to the device's usage tracking before
                    // InsertSendAudio_PatchSv changes.
                    MyAudioDevice.processOutputUsedPatch(OldPatch, NewPatch);

                    // finally when everything is OK we can assign the new patch number
                    InsertSendAudio_PatchSv.Data = SavedPatchsV.Data;
                    // Subscribers see the new number, then the socket name is looked up for it.
                    InsertSendAudio_PatchSv.NotifySubscriber();
                    MyAudioDevice.getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data, out string TempStringType, out string TempStringName);

                    // finally update drivers and the name sv.

                    InsertSendPatchNameSv.Data = TempStringName;
                    // Subscribers get the socket name for the committed insert send patch.
                    InsertSendPatchNameSv.NotifySubscriber();

                    Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
                    Micdriver.InsertSendPatchDataSrcRef = (MixerSourceSelect)(short)InsertSendAudio_SourceSv.Data;
                    // The driver is sent the patch and source references just set.
                    Micdriver.ProcessOutputpatch();
                    // ok for processing of the input return patch
                    UInt16 InsertReturnTemp = 0;

                    // The status flag depends on ranges of NewPatch. 0 gives flag 0. 201 to 232
                    // inclusive gives flag 1 with the third argument true. 233 to 296 gives flag 1
                    // with the fourth argument true. Anything else gives flag 1 with both false.
                    // For example, 210 leads to UpdatesInputStaustFlags(1, ..., true, false).
                    if (NewPatch == 0)
                    {
                        // The extra teardown runs only when the send is cleared, that switch SV is
                        // 1, and the old patch was in 233 to 296.
                        if (DanDuganSwSv.Data == 1)
                        {
                            // Both range ends are included.
                            if (OldPatch >= 233 && OldPatch <= 296)
                            {
                                // retain the input return source if any
                                // if we are going to waves we need to sort the names
                                InsertReturnTemp = (ushort)(OldPatch - 233);
                                // The index is OldPatch minus 233, and the name shows index plus
                                // 1. For example, OldPatch 240 gives index 7, and both the input
                                // and output socket names carry the number 8.
                                MyAudioDevice.Waves_IO_Rack.SetCustomInputSocketName(InsertReturnTemp, $"From waves {InsertReturnTemp + 1}");
                                MyAudioDevice.Waves_IO_Rack.SetCustomOutputSocketName(InsertReturnTemp, $"To Waves {InsertReturnTemp + 1}"); // both will need to be sent.

                                // update the sv to set the source to prepatched.
                                InsertSendAudio_SourceSv.Data = 0;// preset
                                // The send source is reset to 0 and notified, then the driver's
                                // source reference is updated to match.
                                InsertSendAudio_SourceSv.NotifySubscriber();
                                Micdriver.InsertSendPatchDataSrcRef = (MixerSourceSelect)(short)InsertSendAudio_SourceSv.Data;

                                InsertReturnSourceSv.Data = 0;
                                InsertReturnSourceSv.NotifySubscriber();
                                // The return source is reset to 0 and sent to the driver before
                                // ProcessOutputpatch runs again.
                                Micdriver.InsertReturnSoureSrcRef = (InsertReturnSourceSelect)InsertReturnSourceSv.Data;
                                Micdriver.SendInsertreturnSrcValueChanged((short)Micdriver.InsertReturnSoureSrcRef);
                                Micdriver.ProcessOutputpatch();

                                // The return switch is set off without notification.
                                // ProcessInsert, called next, runs with the switch already off.
                                InsertReturnSwSv.Data = BaseObject.Switch_OFF;

                                // ProcessInsert is called with the insert switch id and a false
                                // automation flag.
                                ProcessInsert((UInt16)(StateVariablesIds.InputChannelSvIds.InsertSwSv), false);

                                // Zeroing SavedPatchsV must come before the next call, because
                                // ProcessInputReturn_PatchChange reads its new patch from this
                                // staging SV. The return patch is therefore also set to 0.
                                SavedPatchsV.Data = 0;
                                // The return-patch handler is called with the InsertOPWOnSvIds id
                                // and a false automation flag.
                                ProcessInputReturn_PatchChange((UInt16)(StateVariablesIds.InputChannelSvIds.InsertOPWOnSvIds), false); 
                                // The switch SV checked on entry to this block is turned off and
                                // notified, so this teardown does not repeat on a later clear
                                // unless the switch is turned on again.
                                DanDuganSwSv.Data = BaseObject.Switch_OFF;
                                DanDuganSwSv.NotifySubscriber();
                            }
                        }

                        // Runs for every zero patch, whether or not the teardown above ran, and
                        // clears the insert status flag.
                        UpdatesInputStaustFlags(0, StateVariablesIds.InputChannelSvIds.InsertOPWOnSvIds, false, false);
                    }
                    else if (NewPatch >= 201 && NewPatch <= 232)
                    {
                        // update the input list..                            
                        UpdatesInputStaustFlags(1, StateVariablesIds.InputChannelSvIds.InsertOPWOnSvIds, true, false);
                    }
                    else if (NewPatch >= 233 && NewPatch <= 296)
                    {
                        // The 233 to 296 range sets the fourth argument. This is the same range
                        // the teardown checks for the old patch.
                        UpdatesInputStaustFlags(1, StateVariablesIds.InputChannelSvIds.InsertOPWOnSvIds, false, true);
                    }
                    else
                    {
                        // Any other non-zero patch outside both ranges sets the flag with both
                        // extra arguments false.
                        UpdatesInputStaustFlags(1, StateVariablesIds.InputChannelSvIds.InsertOPWOnSvIds, false, false);
                    }
                }
            }
        }
    }
}
#pragma warning restore CA1416 // Validate platform compatibility
