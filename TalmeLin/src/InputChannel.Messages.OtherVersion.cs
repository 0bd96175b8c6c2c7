/*
 * Routes control messages for one audio input channel. State-variable data and pulse messages
 * first pass automation, safe-mode and channel-mode checks. They are then decoded into state
 * variables looked up by id in SvMap and handed to a per-id handler from SvFunctionMap, or
 * announced to subscribers when no handler is mapped. In paired modes 5, 7 and 8, the main entry
 * point then forwards most messages to PairedChannel through EntryPointMessageRight or
 * EntryPointMessageLeft, which decode and dispatch without the checks and never forward again.
 * Mute helpers combine per-group mute bytes with hard, VCA and SIPActive state to set the fader
 * mute and status colour, and the direct-output handler moves an output socket onto this channel
 * after clearing it from other objects.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

using TalmeLin;

using System.Xaml;
using System.Resources;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows.Markup;

using Galritra.Messages;
using Galritra.Objects;

using CDC_Globals;
using CDC_Class_Files_Version_2;
using DeviceManager = Galritra.Objects._DeviceManager;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using StoredFiles;
using GalritraClassLib.Properties;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        #region Public functions

        /// <summary>
        /// Main entry for messages addressed to this channel; it returns 0 on every path, including
        /// ignored messages and caught exceptions, so the result carries no status. Early returns
        /// inside the switch also skip the paired-channel forwarding further down.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            // Debug.Print is compiled only into builds with DEBUG defined, so this trace costs
            // nothing in release builds.
            Debug.Print("TalmeLin.InputChannel.EntryPointMessage({0}) - InputChannel.base.SrcHandle={1} srcModule={2} destModule={3}", message, base.SrcHandle, getHandleModule(base.SrcHandle), getHandleModule(base.DestHandle));
            ushort SvParamID = 0;

            #region TryCatch for debugging

            try
            {
                // Read before the switch so the catch block below can still log an id if the cast
                // or anything after it throws.
                SvParamID = message.SvParamID;

                // Keep hold of the message handle so we can send msg back to its source
                currentMsghandle = message.SrcHandle;

                switch (message.MessageType)
                {
                    // SV SETTING
                    // ==========

                    //		SV_DATA_MSG		=	 9,
                    case Message.eMsgType.SV_DATA_MSG:
                        {
                            //  Set SV data to local map
                            DataMsg dataMsg = (DataMsg)message;

                            // From here SvParamID may be rewritten (the 49–61 remap below), while
                            // message.SvParamID keeps the original id used by the pairing filter
                            // after the switch.
                            SvParamID = dataMsg.SvParamID;
                            // Records whether the channel-on step below changed ChannelOnSv, so a
                            // later unchanged decode of the same message does not stop it.
                            bool bChannelOnChanged = false;

                            // This code can take action on setting an SVs data...
                            if (SvParamID == 593)
                            {
                                // Hold/lock these SVs when mixer in monitor mode
                                bool bIgnoreIt =
                                    (ChannelModeSv.Data == 9
                                        && dataMsg.AutomationFlag == true)
                                || (
                                    ChannelModeSv.Data == 10
                                        && dataMsg.AutomationFlag == true
                                   );

                                // Automation data for this id is dropped while ChannelModeSv is 9
                                // or 10; returning here also skips the paired forwarding.
                                if (bIgnoreIt == true)
                                    return 0;

                                // Because && binds tighter than ||, this reads as (automation and
                                // fader not automation-safe) or UnSafeRecall, so UnSafeRecall true
                                // alone enters the block, even for manual data. The decoded on
                                // state is also copied to SavedChannelOnStatus.
                                if (dataMsg.AutomationFlag == true
                                    && ChannelFaderSv.AutomationSafeFlag == false
                                    || UnSafeRecall == true
                                    )
                                {
                                    bChannelOnChanged = DecodeMessage(dataMsg, ChannelOnSv);
                                    SavedChannelOnStatus = ChannelOnSv.Data;
                                }

                                // This block of code lines allows safeties to be established
                                if (dataMsg.AutomationFlag == false && MyAudioDevice.SafeAssignSwData == Switch_ON)
                                {
                                    // Reached only for non-automation data while the device
                                    // safe-assign switch is on: a hard mute is processed under id
                                    // 597 only when HardMuteStatus is off, and the message stops
                                    // here either way.
                                    if (HardMuteStatus.Data == Switch_OFF)
                                    {
                                        ProcessHardMute(597, false);
                                    }
                                    return 0;
                                }

                                // Manual presses are checked in a fixed order: VcaMuteSv 0 calls
                                // the mute override, HardMuteStatus 1 drops the press, MuteGrpSv 1
                                // calls the override. With VcaMuteSv 1, HardMuteStatus 0 and
                                // MuteGrpSv 0, the message falls through to the normal decode
                                // below.
                                if (dataMsg.AutomationFlag == false)
                                {
                                    if (VcaMuteSv.Data == 0)
                                    {
                                        CallMuteOverRide();
                                        return 0;
                                    }

                                    if (HardMuteStatus.Data == 1)
                                    {
                                        return 0;
                                    }

                                    if (MuteGrpSv.Data == 1)
                                    {
                                        CallMuteOverRide();
                                        return 0;
                                    }
                                } // Safe Check
                            } // Channel On

                            // Returns before any SV is decoded, so nothing for this id reaches
                            // SvMap, handlers or the paired channel when MaxMixChannels is 0.
                            if (MaxMixChannels == 0 && SvParamID == 611)
                            {
                                // This is a N series Router
                                return 0;
                            }

                            //EqId
                            if ((SvParamID >= 49) && (SvParamID <= 61))
                            {
                                //Set the new message value to the saveId message
                                SvParamID = (ushort)MicInputSection.PreprocessSvIds((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID);
                            } //EqId

                            // This code can take action on setting an SVs data...
                            if (SvParamID == 592)
                            {
                                // Hold/lock the fader gain in monitor mode
                                if (ChannelModeSv.Data == 9 && dataMsg.AutomationFlag == true)
                                    return 0;

                                // As with the channel-on id, automation fader data is ignored
                                // while ChannelModeSv is 9 or 10.
                                if (ChannelModeSv.Data == 10 && dataMsg.AutomationFlag == true)
                                    return 0;

                                // Same precedence as the channel-on check: UnSafeRecall true
                                // alone, or automation data on a fader that is not
                                // automation-safe, decodes straight into ChannelFaderSv.
                                if (dataMsg.AutomationFlag == true && ChannelFaderSv.AutomationSafeFlag == false
                                    || UnSafeRecall == true
                                    )
                                {
                                    // Decodes straight into ChannelFaderSv rather than through the
                                    // SvMap lookup, then applies the gain and returns, so this
                                    // path skips SvFunctionMap and the paired forwarding.
                                    DecodeMessage(dataMsg, ChannelFaderSv);

                                    ProcessFaderGain(592, dataMsg.AutomationFlag);

                                    // Otherwise ProcessSafeFaderMode runs, and the fader id
                                    // carries on into the generic lookup, decode and dispatch
                                    // below.
                                    return 0;
                                }

                                // only call if safe mode NOT enabled
                                ProcessSafeFaderMode(dataMsg);
                            }

                            // Get relating SV
                            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out StateVars curSv);

                            // Ids 7, 8, 10, 18 and 19 share one path. Automation data is refused,
                            // unless UnSafeRecall is set, when any one of the five patch SVs is
                            // automation-safe. Accepted data goes to the staging SV SavedPatchsV,
                            // not to curSv, and the handler always runs, even if the value did not
                            // change.
                            if (SvParamID == 8 || SvParamID == 7
                              || SvParamID == 18 || SvParamID == 10
                              || SvParamID == 19)
                            {
                                // Each of these five tests stops the message when its patch SV is
                                // automation-safe; the order has no effect on the result.
                                if (UnSafeRecall == false && dataMsg.AutomationFlag == true && InsertReturnAudio_PatchSv.AutomationSafeFlag == true)
                                    return 0;

                                if (UnSafeRecall == false && dataMsg.AutomationFlag == true && InsertSendAudio_PatchSv.AutomationSafeFlag == true)
                                    return 0;

                                if (UnSafeRecall == false && dataMsg.AutomationFlag == true && MicInputSection.InputMainA_AudioPatchSv.AutomationSafeFlag == true)
                                    return 0;

                                if (UnSafeRecall == false && dataMsg.AutomationFlag == true && MicInputSection.InputMainB_AudioPatchSv.AutomationSafeFlag == true)
                                    return 0;

                                if (UnSafeRecall == false && dataMsg.AutomationFlag == true && DirectOutputAudio_PatchSv.AutomationSafeFlag == true)
                                    return 0;

                                // Handlers such as ProcessDirectOut_PatchChange read the requested
                                // socket from SavedPatchsV, so this decode must come before the
                                // handler call.
                                DecodeMessage(dataMsg, SavedPatchsV);
                            } // Patch SVs
                            else if (DecodeMessage(dataMsg, curSv) == false && bChannelOnChanged == false)
                            {
                                // Message data has not changed in the state variable
                                return 0;
                            }

                            // Action function for special SV
                            CommandHandler curFunction;
                            // curSv stays at its default value when the id is not in SvMap, and
                            // curFunction stays null when no handler is mapped. The handler gets
                            // the message's automation flag, so it can tell automation changes
                            // from manual ones.
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out curFunction);
                            if (curFunction != null)
                            {
                                curFunction(SvParamID, dataMsg.AutomationFlag);
                            }
                            else
                            {
                                // Notify handle by mapping
                                curSv.NotifySubscriber();
                            }
                            // Breaking rather than returning lets this message go on to the
                            // paired-channel forwarding after the switch.
                            break;
                        }

                    // SV PULSING
                    // ==========

                    //		SV_PULSE_MSG	=	 8
                    case Message.eMsgType.SV_PULSE_MSG:
                        {
                            // A pulse is read as a DataMsg; any other message type throws here and
                            // is handled by the catch block.
                            DataMsg pulseMsg = (DataMsg)message;

                            // As in the data case, ids 49–61 are remapped before lookup, while
                            // message.SvParamID keeps the original for the pairing filter.
                            SvParamID = pulseMsg.SvParamID;

                            //PeqId
                            if (SvParamID >= 49 && SvParamID <= 61)
                            {
                                //Set the new message value to the saveId message
                                SvParamID = (ushort)MicInputSection.PreprocessSvIds((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID);
                            }//Peq Id

                            // Fader pulses are ignored while ChannelModeSv is 9 or 10 and the
                            // pulse comes from automation.
                            if (SvParamID == 592)
                            {
                                if (ChannelModeSv.Data == 9 && pulseMsg.AutomationFlag == true)
                                    return 0;

                                if (ChannelModeSv.Data == 10 && pulseMsg.AutomationFlag == true)
                                    return 0;

                                // Unlike the data path, this applies the gain only when the fader
                                // is automation-safe (or UnSafeRecall is set), and it returns
                                // without decoding the pulse into any SV.
                                if (pulseMsg.AutomationFlag == true && ChannelFaderSv.AutomationSafeFlag == true
                                    || UnSafeRecall == true
                                    )
                                {
                                    // Returns straight after applying the gain, so this path skips
                                    // the generic decode, handler dispatch and paired forwarding.
                                    ProcessFaderGain(592, pulseMsg.AutomationFlag);
                                    return 0;
                                }
                            }

                            // Get relating SV
                            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out StateVars curSv);

                            // Set the SV value

                            if (DecodeMessage(pulseMsg, curSv) == false)
                            {
                                //Not Button pulse data
                                return 0;
                            }

                            // Action function for special SV
                            CommandHandler curFunction;
                            // Pulses whose decode returns false never reach this point. Handlers
                            // for pulses are always called with a false automation flag, whatever
                            // the message carried.
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out curFunction);
                            if (curFunction != null)
                            {
                                curFunction(SvParamID, false);
                            }
                            else
                            {
                                //Notify online handle by mapping
                                curSv.NotifySubscriber();
                            }
                            // As with data messages, breaking lets the pulse reach the pairing
                            // filter below.
                            break;
                        } // SV_PULSE_MSG (8)

                    //		SINGLE_OBJECT_CONNECT	=	 10
                    case Message.eMsgType.SINGLE_OBJECT_CONNECT:
                        {
                            // The connect message is cast to its own type; its device name and
                            // type appear only in the debug trace.
                            SingleObjectConnectMsg connectMsg = (SingleObjectConnectMsg)message;

                            Debug.Print("TalmeLin.InputChannel.EntryPointMessage() - SINGLE_OBJECT_CONNECT - OutputHndl={0} - {1} ({2})", base.SrcHandle, connectMsg.PCDeviceName, connectMsg.PCDeviceType);

                            // The whole connect action is delegated; this case only casts, traces
                            // and hands the message on.
                            ProcessSingleObjectConnect(connectMsg);
                            break;
                        } // SINGLE_OBJECT_CONNECT (10)

                    //		SINGLE_OBJECT_DISCONNECT =  11
                    case Message.eMsgType.SINGLE_OBJECT_DISCONNECT:
                        {
                            // Disconnect mirrors the connect case with its own message type.
                            SingleObjectDisConnectMsg disconnectMsg = (SingleObjectDisConnectMsg)message;

                            Debug.Print("TalmeLin.InputChannel.EntryPointMessage() - SINGLE_OBJECT_DISCONNECT - OutputHndl={0} - {1} ({2})", base.SrcHandle, disconnectMsg.PCDeviceName, disconnectMsg.PCDeviceType);

                            // The whole disconnect action is delegated; this case only casts,
                            // traces and hands the message on.
                            ProcessSingleObjectDisConnect(disconnectMsg);
                            break;
                        } //SINGLE_OBJECT_DISCONNECT
                    // Every other message type goes to the base object's entry point and can still
                    // reach the pairing filter afterwards.
                    default:
                        base.EntryPointMessage(message);
                        break;

                } //switch()

                // Paired channels: SVs that belong to this channel only are not passed on,
                // so the pair can stay linked without affecting what the router shows.

                if (ChannelModeSv.Data == 5)
                {
                    // Mode 5 filter: each listed id returns here and stays on this channel only.
                    // Every other id, whatever the message type, is passed to the partner's
                    // right-side entry. The test uses the original message.SvParamID, not the
                    // remapped local id.
                    if (message.SvParamID == 5) { return 0; }
                    if (message.SvParamID == 18) { return 0; }
                    if (message.SvParamID == 19) { return 0; }
                    if (message.SvParamID == 52) { return 0; }
                    if (message.SvParamID == 76) { return 0; }
                    if (message.SvParamID == 53) { return 0; }
                    if (message.SvParamID == 56) { return 0; }
                    if (message.SvParamID == 0) { return 0; }
                    if (message.SvParamID == 49) { return 0; }
                    if (message.SvParamID == 57) { return 0; }
                    if (message.SvParamID == 54) { return 0; }
                    if (message.SvParamID == 24) { return 0; }
                    if (message.SvParamID == 25) { return 0; }
                    if (message.SvParamID == 59) { return 0; }
                    if (message.SvParamID == 58) { return 0; }
                    if (message.SvParamID == 38) { return 0; }
                    if (message.SvParamID == 39) { return 0; }
                    if (message.SvParamID == 40) { return 0; }
                    if (message.SvParamID == 41) { return 0; }
                    if (message.SvParamID == 26) { return 0; }
                    if (message.SvParamID == 27) { return 0; }
                    if (message.SvParamID == 55) { return 0; }
                    if (message.SvParamID == 50) { return 0; }
                    if (message.SvParamID == 32) { return 0; }
                    if (message.SvParamID == 30) { return 0; }
                    if (message.SvParamID == 36) { return 0; }
                    if (message.SvParamID == 66) { return 0; }
                    if (message.SvParamID == 68) { return 0; }
                    if (message.SvParamID == 70) { return 0; }
                    if (message.SvParamID == 67) { return 0; }
                    if (message.SvParamID == 7) { return 0; }
                    if (message.SvParamID == 8) { return 0; }
                    if (message.SvParamID == 10) { return 0; }
                    if (message.SvParamID == 16) { return 0; }
                    if (message.SvParamID == 14) { return 0; }
                    // Forwarded messages enter EntryPointMessageRight, which does not forward
                    // again, so a linked pair cannot bounce a message back and forth.
                    this.PairedChannel.EntryPointMessageRight(message);
                }
                else if (ChannelModeSv.Data == 7)
                {
                    // Mode 7 keeps a longer list on this channel than mode 5, including 22, 23,
                    // 31, 37, 607, 608, 611, 613 and 81–83, before forwarding to the right-side
                    // entry.
                    if (message.SvParamID == 5) { return 0; }
                    if (message.SvParamID == 18) { return 0; }
                    if (message.SvParamID == 19) { return 0; }
                    if (message.SvParamID == 52) { return 0; }
                    if (message.SvParamID == 22) { return 0; }
                    if (message.SvParamID == 23) { return 0; }
                    if (message.SvParamID == 32) { return 0; }
                    if (message.SvParamID == 76) { return 0; }
                    if (message.SvParamID == 53) { return 0; }
                    if (message.SvParamID == 56) { return 0; }
                    if (message.SvParamID == 49) { return 0; }
                    if (message.SvParamID == 30) { return 0; }
                    if (message.SvParamID == 31) { return 0; }
                    if (message.SvParamID == 54) { return 0; }
                    if (message.SvParamID == 24) { return 0; }
                    if (message.SvParamID == 25) { return 0; }
                    if (message.SvParamID == 57) { return 0; }
                    if (message.SvParamID == 36) { return 0; }
                    if (message.SvParamID == 37) { return 0; }
                    if (message.SvParamID == 0) { return 0; }
                    if (message.SvParamID == 607) { return 0; }
                    if (message.SvParamID == 611) { return 0; }
                    if (message.SvParamID == 66) { return 0; }
                    if (message.SvParamID == 59) { return 0; }
                    if (message.SvParamID == 58) { return 0; }
                    if (message.SvParamID == 38) { return 0; }
                    if (message.SvParamID == 39) { return 0; }
                    if (message.SvParamID == 40) { return 0; }
                    if (message.SvParamID == 41) { return 0; }
                    if (message.SvParamID == 608) { return 0; }
                    if (message.SvParamID == 55) { return 0; }
                    if (message.SvParamID == 26) { return 0; }
                    if (message.SvParamID == 27) { return 0; }
                    if (message.SvParamID == 50) { return 0; }
                    if (message.SvParamID == 17) { return 0; }
                    if (message.SvParamID == 6) { return 0; }
                    if (message.SvParamID == 68) { return 0; }
                    if (message.SvParamID == 70) { return 0; }
                    if (message.SvParamID == 67) { return 0; }
                    if (message.SvParamID == 7) { return 0; }
                    if (message.SvParamID == 8) { return 0; }
                    if (message.SvParamID == 10) { return 0; }
                    // Inclusive range: 538 - 163 + 1 = 376 ids are held back here in one test
                    // instead of one line each.
                    if (message.SvParamID >= 163 && message.SvParamID <= 538) { return 0; }
                    if (message.SvParamID == 16) { return 0; }
                    if (message.SvParamID == 14) { return 0; }
                    if (message.SvParamID == 81) { return 0; }
                    if (message.SvParamID == 82) { return 0; }
                    if (message.SvParamID == 83) { return 0; }
                    if (message.SvParamID == 613) { return 0; }
                    // Mode 7 forwards to the partner's right-side entry, the same target as mode
                    // 5.
                    this.PairedChannel.EntryPointMessageRight(message);
                }
                else if (ChannelModeSv.Data == 8)
                {
                    // Mode 8 holds back the same set of ids as mode 7, listed in a different
                    // order, but forwards through the left-side entry instead.
                    if (message.SvParamID == 5) { return 0; }
                    if (message.SvParamID == 18) { return 0; }
                    if (message.SvParamID == 19) { return 0; }
                    if (message.SvParamID == 52) { return 0; }
                    if (message.SvParamID == 22) { return 0; }
                    if (message.SvParamID == 23) { return 0; }
                    if (message.SvParamID == 32) { return 0; }
                    if (message.SvParamID == 30) { return 0; }
                    if (message.SvParamID == 31) { return 0; }
                    if (message.SvParamID == 66) { return 0; }
                    if (message.SvParamID == 608) { return 0; }
                    if (message.SvParamID == 76) { return 0; }
                    if (message.SvParamID == 53) { return 0; }
                    if (message.SvParamID == 56) { return 0; }
                    if (message.SvParamID == 49) { return 0; }
                    if (message.SvParamID == 54) { return 0; }
                    if (message.SvParamID == 24) { return 0; }
                    if (message.SvParamID == 25) { return 0; }
                    if (message.SvParamID == 57) { return 0; }
                    if (message.SvParamID == 36) { return 0; }
                    if (message.SvParamID == 37) { return 0; }
                    if (message.SvParamID == 0) { return 0; }
                    if (message.SvParamID == 607) { return 0; }
                    if (message.SvParamID == 611) { return 0; }
                    if (message.SvParamID == 59) { return 0; }
                    if (message.SvParamID == 58) { return 0; }
                    if (message.SvParamID == 38) { return 0; }
                    if (message.SvParamID == 39) { return 0; }
                    if (message.SvParamID == 40) { return 0; }
                    if (message.SvParamID == 41) { return 0; }
                    if (message.SvParamID == 55) { return 0; }
                    if (message.SvParamID == 26) { return 0; }
                    if (message.SvParamID == 27) { return 0; }
                    if (message.SvParamID == 50) { return 0; }
                    if (message.SvParamID == 17) { return 0; }
                    if (message.SvParamID == 6) { return 0; }
                    if (message.SvParamID == 68) { return 0; }
                    if (message.SvParamID == 70) { return 0; }
                    if (message.SvParamID == 67) { return 0; }
                    if (message.SvParamID == 7) { return 0; }
                    if (message.SvParamID == 8) { return 0; }
                    if (message.SvParamID == 10) { return 0; }
                    // The same 376-id inclusive range is held back here as in mode 7.
                    if (message.SvParamID >= 163 && message.SvParamID <= 538) { return 0; }
                    if (message.SvParamID == 16) { return 0; }
                    if (message.SvParamID == 14) { return 0; }
                    if (message.SvParamID == 81) { return 0; }
                    if (message.SvParamID == 82) { return 0; }
                    if (message.SvParamID == 83) { return 0; }
                    if (message.SvParamID == 613) { return 0; }
                    // Only mode 8 uses the left-side entry of the partner; no other ChannelModeSv
                    // value forwards at all.
                    this.PairedChannel.EntryPointMessageLeft(message);
                }
            }
            // } // Left and right channels

            #endregion

            catch (Exception ex)
            {
                // The id is printed as its InputChannelSvIds name, so an unmapped or remapped id
                // appears in the log as a number or a different name.
                Logger.Write((string.Format("Can't find {0} SV in this object", (StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID)), ClassSettings.Default.ProcessName);
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName);
                // After logging, the stack dump is written and the method still falls through to
                // return 0, so callers never see the exception.
                dumpStack();
            }

            // The single exit for handled messages; callers get 0 whether the message was applied,
            // ignored or failed.
            return 0;
        }

        /// <summary>
        /// Receives messages forwarded by a partner in mode 5 or 7. It decodes and dispatches
        /// without the automation, safe or mode checks of EntryPointMessage and never forwards
        /// further.
        /// </summary>
        public ushort EntryPointMessageRight(Message message)
        {

            // Debug-only trace of the forwarded message and the handles of this object.
            Debug.Print("TalmeLin.InputChannel.EntryPointMessageRight({0}) - InputChannel.base.SrcHandle={1} srcModule={2} destModule={3}", message, base.SrcHandle, getHandleModule(base.SrcHandle), getHandleModule(base.DestHandle));
            ushort SvParamID = 0;

            #region TryCatch for debugging
            // The try block below mirrors the main entry's data and pulse cases without any of its
            // gating.
            try
            {
                // Keep hold of the message handle so we can send msg back to its source
                currentMsghandle = message.SrcHandle;

                switch (message.MessageType)
                {
                    // SV SETTING
                    // ==========
                    case Message.eMsgType.SV_DATA_MSG:
                        {
                            //  Set SV data to local map
                            DataMsg dataMsg = (DataMsg)message;

                            // There is no 49–61 remap here, so a forwarded id is looked up exactly
                            // as it arrives.
                            SvParamID = dataMsg.SvParamID;


                            // Get relating SV
                            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out StateVars curSv);

                            // The changed/unchanged result is ignored, so the handler or
                            // subscriber notification runs even when the forwarded value equals
                            // the stored one.
                            DecodeMessage(dataMsg, curSv);

                            // Action function for special SV
                            CommandHandler curFunction;
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out curFunction);

                            if (curFunction != null)
                            {
                                // Handlers always get a false automation flag on this path, so
                                // automation-only behaviour in a handler does not run for
                                // forwarded data.
                                curFunction(SvParamID, false);
                            }
                            else
                            {
                                // Notify handle by mapping
                                curSv.NotifySubscriber();
                            }

                            // No pairing step follows the switch here, so the message ends on this
                            // channel.
                            break;
                        }

                    // SV PULSING
                    // ==========

                    case Message.eMsgType.SV_PULSE_MSG:
                        {
                            //  Set SV data to local map
                            DataMsg pulseMsg = (DataMsg)message;

                            // As in the data case, the pulse id is used without remapping.
                            SvParamID = pulseMsg.SvParamID;

                            // Get relating SV
                            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out StateVars curSv);

                            // As for data, the decode result is ignored and dispatch always
                            // follows.
                            DecodeMessage(pulseMsg, curSv);

                            // Action function for special SV
                            CommandHandler curFunction;
                            // The handler lookup uses the same map as the main entry, so forwarded
                            // pulses reach the same per-id handlers.
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out curFunction);

                            if (curFunction != null)
                            {
                                // As in the data case, the handler gets a false automation flag.
                                curFunction(SvParamID, false);
                            }
                            else
                            {
                                // Notify handle by mapping
                                curSv.NotifySubscriber();
                            }

                            // The pulse ends here; nothing is forwarded further.
                            break;
                        }

                    default:
                        // Non-SV message types go to the base entry point, as in the main entry.
                        base.EntryPointMessage(message);
                        break;

                } //switch()
            } // Right Channel


            #endregion
            catch (Exception ex)
            {
                // Unlike the main entry, the id is logged as a plain number rather than an enum
                // name.
                Logger.Write((string.Format("Can't find {0} SV in this object", SvParamID)), ClassSettings.Default.ProcessName);
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName);
                dumpStack();
            }

            // Always returns 0, as the other entry points do.
            return 0;

        } // EntryPointMessageRight()


        /// <summary>
        /// Left-side counterpart of EntryPointMessageRight, reached only from a partner in mode 8.
        /// Its body matches the right-side entry line for line.
        /// </summary>
        public ushort EntryPointMessageLeft(Message message)
        {
            // Debug-only trace, as in the other entry points.
            Debug.Print("TalmeLin.InputChannel.EntryPointMessageLeft({0}) - InputChannel.base.SrcHandle={1} srcModule={2} destModule={3}", message, base.SrcHandle, getHandleModule(base.SrcHandle), getHandleModule(base.DestHandle));
            ushort SvParamID = 0;

            #region TryCatch for debugging

            try
            {
                // Keep hold of the message handle so we can send msg back to its source
                currentMsghandle = message.SrcHandle;

                switch (message.MessageType)
                {
                    // SV SETTING
                    // ==========
                    case Message.eMsgType.SV_DATA_MSG:
                        {
                            //  Set SV data to local map
                            DataMsg dataMsg = (DataMsg)message;

                            // The id is used unremapped, as on the right side.
                            SvParamID = dataMsg.SvParamID;


                            // Get relating SV
                            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out StateVars curSv);

                            // The decode result is ignored here too, so every forwarded value is
                            // applied and dispatched.
                            DecodeMessage(dataMsg, curSv);


                            // Action function for special SV
                            CommandHandler curFunction;
                            // The same SvFunctionMap lookup as the other entry points; a missing
                            // id leaves curFunction null.
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out curFunction);

                            if (curFunction != null)
                            {
                                // The automation flag is always false here, matching the right
                                // side.
                                curFunction(SvParamID, false);
                            }
                            else
                            {
                                // Notify handle by mapping
                                curSv.NotifySubscriber();
                            }

                            // The message ends here; this entry has no pairing step.
                            break;
                        }

                    // SV PULSING
                    // ==========

                    case Message.eMsgType.SV_PULSE_MSG:
                        {
                            //  Set SV data to local map
                            DataMsg pulseMsg = (DataMsg)message;

                            // The pulse id is used as it arrives.
                            SvParamID = pulseMsg.SvParamID;

                            // Get relating SV
                            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out StateVars curSv);

                            // The decode result is ignored, matching the right-side pulse case.
                            DecodeMessage(pulseMsg, curSv);

                            // Action function for special SV
                            CommandHandler curFunction;
                            // The handler lookup is the same as for data messages.
                            SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvParamID, out curFunction);

                            if (curFunction != null)
                            {
                                // The automation flag is always false here as well.
                                curFunction(SvParamID, false);
                            }
                            else
                            {
                                // Notify handle by mapping
                                curSv.NotifySubscriber();
                            }

                            // The pulse ends here.
                            break;
                        }

                    default:
                        // Other message types go to the base entry point.
                        base.EntryPointMessage(message);
                        break;

                } //switch()
            } // left channel



            #endregion
            catch (Exception ex)
            {
                // The numeric id is logged, as on the right side.
                Logger.Write((string.Format("Can't find {0} SV in this object", SvParamID)), ClassSettings.Default.ProcessName);
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName);
                dumpStack();
            }

            // Always returns 0.
            return 0;
        }



        /// <summary>
        /// Looks up an SV by its numeric id; an id missing from SvMap returns the default StateVars
        /// value rather than throwing.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.InputChannelSvIds)SvNumber, out StateVars curSv);

            return curSv;
        }


        //First Step in Determining if the THE FADER MUTE is On
        // or Off for this Input Channel.
        //This is the 3rd check in the chain.
        // 1 Hard Mute Button has Highest Priority Built into Gui.
        // 2 VCAM Mute has Second Highest Priority.
        // 3 Determine The Present state of all Mute Groups attached to
        //   the Desired Input Channel.
        public void UpdateMuteData()
        {
            // Becomes true as soon as any mute group slot holds a non-zero byte; only slots 0 to
            // MaxMuteGrps - 1 are scanned.
            bool bMesg = false;

            // Stops at the first muting group; for example, slots [0, 0, 1, …] set bMesg on index
            // 2.
            for (ushort hh = 0; hh < MaxMuteGrps; hh++)
            {
                if (MuteGroupMuteDataArray[hh] != 0)
                {
                    bMesg = true;
                    break;
                }
            } // for

            // Without hard mute the fader takes the ChannelOnSv state, or is muted with colour
            // 17 while any group mute applies.
            if (HardMuteActive == false)
            {
                // When any group mutes, the fader gets 0; otherwise it gets ChannelOnSv.Data, so
                // with no groups muting and ChannelOnSv at 1 the fader receives 1.
                FaderDriver.MuteValueChanged(bMesg ? 0 : ChannelOnSv.Data);

                // 0010 0000 = Pass Status LED bits
                OnOffStatusColourSv.Data = (byte)(bMesg ? 17 : 32);

                // The colour is notified before ChannelOnSv, so subscribers see the new status
                // colour first.
                OnOffStatusColourSv.NotifySubscriber();

                ChannelOnSv.NotifySubscriber();
            }

            // Runs whether or not hard mute is active, so the open-status test always sees the
            // latest mute-group state.
            TestForChannelOpenStatus();
        }

        // If First Step in Determining if the THE FADER MUTE is On
        // or Off for this Input Channel then FaderDriver_Functions.MuteValueChanged
        //  Be executed
        //This is the 3rd check in the chain.
        // 1 Hard Mute Button has Highest Priority Built into Gui.
        // 2 VCAM Mute has Second Highest Priority.
        // 3 Determine The Present state of all Mute Groups attached to
        //   the Desired Input Channel.
        public void procesMuteGrpStatus(ushort MuteGrpNo, ushort Data)
        {
            // Set true below when any group, including the one just updated, holds a non-zero mute
            // byte.
            bool bMesg = false;

            // MuteGrpSv takes only this group's byte, so it can read 0 while another group is
            // still muting; the fader decision below uses the whole array.
            MuteGrpSv.Data = (byte)Data;

            // MuteGrpNo indexes the array directly and must be below its length.
            MuteGroupMuteDataArray[MuteGrpNo] = (byte)Data;

            // Rescans every group after the update, so clearing one group leaves the channel muted
            // while any other group is still set.
            for (ushort hh = 0; hh < MaxMuteGrps; hh++)
            {
                if (MuteGroupMuteDataArray[hh] != 0)
                {
                    bMesg = true;
                    break;
                }
            } // for


            // With SIPActive or HardMuteActive set, only the stored group data changes; the fader,
            // colour and IsChannelOn stay as they are.
            if (!SIPActive && !HardMuteActive)
            {
                // Unmuting needs both no muting group and VcaMuteSv at 1. For example, groups all
                // 0, VcaMuteSv 1 and ChannelOnSv 1 give fader 1, IsChannelOn true and colour 32;
                // with VcaMuteSv 0 the else branch mutes instead.
                if ((bMesg == false) && (VcaMuteSv.Data == 1))
                {
                    FaderDriver.MuteValueChanged(ChannelOnSv.Data);

                    if (ChannelOnSv.Data == 1)
                    {
                        IsChannelOn = true;
                    }
                    else
                    {
                        IsChannelOn = false;
                    }

                    OnOffStatusColourSv.Data = (byte)32;
                }
                else
                {
                    // Any muting group, or VcaMuteSv not 1, forces the fader mute value to 0 and
                    // the colour to 17.
                    FaderDriver.MuteValueChanged(0);

                    OnOffStatusColourSv.Data = (byte)17;

                    IsChannelOn = false;
                }

                // Pre-fader mutes follow the outcome just reached: 1 when the channel ended up on,
                // 0 otherwise.
                if (IsChannelOn)
                    processPreFaderMutes(1);
                else
                    processPreFaderMutes(0);

                // Notifies after the SV data is set, so subscribers read the final colour and on
                // state.
                OnOffStatusColourSv.NotifySubscriber();

                ChannelOnSv.NotifySubscriber();
            }

            // Runs even when SIPActive or HardMuteActive skipped the block above.
            TestForChannelOpenStatus();
        }
        #endregion Public functions

        #region SV functions

        /// <summary>
        /// Ignores SvID and the flag: each call resends the current SendTrimSV value to subscribers
        /// and to the mic driver.
        /// </summary>
        public void ProcessInsertSend(ushort SvID, bool FromAutoMationFlag = false)
        {
            SendTrimSV.NotifySubscriber();
            // The driver gets the trim data after subscribers have been notified of it.
            Micdriver.SendTrimValueChanged(SendTrimSV.Data);
        }

        private void ProcessSendTrimEnable(ushort SvID, bool FromAutoMationFlag = false)
        {

        }

        public void DanDugan_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// Reads the requested socket from SavedPatchsV, staged by the entry point. Nothing changes
        /// if the patch is not valid for a direct output or the socket is not usable. Otherwise the
        /// socket is first cleared from other objects, then committed, named and sent to the
        /// driver.
        /// </summary>
        public void ProcessDirectOut_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            // A rejected value stays in SavedPatchsV, while DirectOutputAudio_PatchSv keeps the
            // socket it had before.
            if (TestForValidPatch(PatchType.DirectPatch, SavedPatchsV.Data) == true)
            {
                // The new socket comes from the staged SV and the old one from the current
                // direct-output SV; both are kept before the commit below overwrites the current
                // value.
                ushort newSocket = SavedPatchsV.Data;
                ushort oldSocket = DirectOutputAudio_PatchSv.Data;

                // Verify Socket is patchable
                if (((AudioDevice)MyDeviceManager).isthisOutputSocketUsable(newSocket))
                {
                    // Verify this patch is not already assigned to another object
                    if (((AudioDevice)MyDeviceManager).TestOutputPatchUsed(newSocket))
                    {
                        // Disconnect patch from all otherobjects
                        for (var ii = 0; ii < MaxOutputChannels; ii++)
                        {
                            ((AudioDevice)MyDeviceManager).OutputBusArray[ii].TestAndClearOutputPatch(newSocket);
                        }

                        // The LCR objects are scanned up to MaxMixChannels, so none are scanned
                        // when MaxMixChannels is 0.
                        for (var ii = 0; ii < MaxMixChannels; ii++)
                        {
                            ((AudioDevice)MyDeviceManager).LcrArray[ii].TestAndClearOutputPatch(newSocket);
                        }

                        // Monitor buses are scanned up to NumberOfExtraSlots.
                        for (var ii = 0; ii < NumberOfExtraSlots; ii++)
                        {
                            ((AudioDevice)MyDeviceManager).MonitorBusArray[ii].TestAndClearOutputPatch(newSocket);
                        }

                        // Input channels from MinInputChannels up to, but not including,
                        // MaxInputChannels are cleared of the new socket.
                        for (var ii = MinInputChannels; ii < MaxInputChannels; ii++)
                        {
                            // Each channel is taken from the device's shared array, so clearing
                            // changes the live objects.
                            InputChannel currentChannel = ((AudioDevice)MyDeviceManager).InputChannelArray[ii];

                            // This channel's own patch is handled further on
                            if (currentChannel != this)
                            {
                                // Skips this channel so its own current patch is not cleared
                                // before processOutputUsedPatch compares old and new.
                                currentChannel.TestAndClearOutputPatch(newSocket);
                            }
                        }
                    }

                    // If the Direct output was in the Monitor Bus, disconnect this before setting the new
                    ((AudioDevice)MyDeviceManager).processOutputUsedPatch(oldSocket, newSocket);

                    //  Update the 'N' powered driver
                    DirectOutputAudio_PatchSv.Data = SavedPatchsV.Data;
                    // Subscribers are told of the committed socket before its name is looked up.
                    DirectOutputAudio_PatchSv.NotifySubscriber();

                    // Find patch object numbers connected to audio engine
                    string mAudioDest, mSocketName;

                    ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(
                        DirectOutputAudio_PatchSv.Data, out mAudioDest, out mSocketName);

                    // The name comes from the device's lookup of the committed socket; the
                    // destination text it also returns is not used here.
                    DirectOutputPatchNameSv.Data = mSocketName;
                    // Subscribers get the socket name right after it is set.
                    DirectOutputPatchNameSv.NotifySubscriber();

                    // The driver takes both the committed socket and the current source selection
                    // before ProcessOutputpatch applies them; for example, old socket 12 and new
                    // socket 5 end with the driver set to 5.
                    Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                    // The source SV's data is cast straight to the driver's source enum.
                    Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;

                    // Called only after both driver fields above are set.
                    Micdriver.ProcessOutputpatch();

                    // Disable pre/post/out patch if disabled
                    if (newSocket == 0)
                    {
                        // Socket 0 clears the direct-output status flag; any other socket sets it
                        // to 1.
                        UpdatesInputStaustFlags(0, StateVariablesIds.StateVariableIDs.InputChannelSvIds.DirectOutputPatchIds, false);
                    }
                    else
                    {
                        // Any non-zero socket marks the direct output as patched in the status
                        // flags, with a false automation flag.
                        UpdatesInputStaustFlags(1, StateVariablesIds.StateVariableIDs.InputChannelSvIds.DirectOutputPatchIds, false);
                    }
                } // IsthisOutputSocketUsable()
            }

        }

        #endregion SV functions

    }
}
