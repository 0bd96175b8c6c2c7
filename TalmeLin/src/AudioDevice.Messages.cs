/*
 * This part of AudioDevice routes messages to the device's audio objects and handles the state
 * variables (SVs) that describe its output buses. Messages addressed to this server go straight to
 * the object registered under their handle; any other message goes out through TxTreads.
 * EntryPointMessage handles data updates, sync requests and single or bulk subscription changes,
 * and passes any other message type to the base class. Data updates look up the SV in SvMap,
 * decode into it, then run the handler registered in SvFunctionMap or notify subscribers. The bus
 * handlers share PostProcessBuses and BusAutoMationRecall, so that during a bus recall
 * processBusModes runs only once, at EndOfBuses_Function.
 */
using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using CDC_Globals;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Globals;
namespace TalmeLin
{
  public partial class AudioDevice : Galritra.Objects.DeviceManager
  {
    #region HandyMethods
    /// <summary>
    /// Looks up the input channel whose system name is at ChannelIndex in SystemInputChannelNames
    /// and casts it to InputChannel. It returns null if no object has that name. A bad index or a
    /// failed cast is logged with a stack dump, and null is returned.
    /// </summary>
    public InputChannel findIpChannelObj(ushort ChannelIndex)
    {
      BaseObject inputChannelObj;
      InputChannel result = null;

      try
      {
        ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelIndex], out inputChannelObj);
        result = (InputChannel)inputChannelObj;
      }
      catch (Exception ex)
      {
        Logger.Write(string.Format("Can't find object"), "General");
        Logger.Write(string.Format(ex.ToString()), "General");
        Galritra.Objects.BaseObject.dumpStack();
      }
      return result;
    }
    public OutputChannel findOpChannelObj(ushort ChannelIndex)
    {
      BaseObject op;
      OutputChannel result = null;
      try
      {
        // Output channel names come after the mix channels in the system name table, so
        // ChannelIndex is shifted by MaxMixChannels. For example, index 3 looks up the name at 3 +
        // MaxMixChannels.
        ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)(ChannelIndex + BaseObject.MaxMixChannels)), out op);
        result = (OutputChannel)op;
      }
      catch (Exception ex)
      {
        Logger.Write(string.Format("Can't find object"), "General");
        Logger.Write(string.Format(ex.ToString()), "General");
        Galritra.Objects.BaseObject.dumpStack();
      }
      return result;
    }
    /// <summary>
    /// Returns the object registered under ObjectName, or null when no object has that name. Any
    /// exception from the lookup is logged and also gives null.
    /// </summary>
    public Galritra.Objects.BaseObject findObject(string ObjectName)
    {
      BaseObject op = null;
      try
      {
        ObjectNameMap.TryGetValue(ObjectName, out op);
      }
      catch (Exception ex)
      {
        Logger.Write(string.Format("Can't find object"), "General");
        Logger.Write(string.Format(ex.ToString()), "General");
        Galritra.Objects.BaseObject.dumpStack();
      }
      return op;
    }
    // these spoof functions are used to spoof control from one object to another
    #region Spoof Functions
    public void spoofMessageToAudioObject16(string ObjectName, ushort stateVariableID, ushort InPutData)
    {
      // Builds a 16-bit switch spoof for the named object and sends it, using the object's own
      // handle as both server and source. An unknown name is ignored silently.
      BaseObject op;
      ObjectNameMap.TryGetValue(ObjectName, out op);
      if (op != null)
      {
        SpoofSwitch16 switchMessage = new SpoofSwitch16(op);
        switchMessage.SetServer(op.Handle, stateVariableID, op.Handle);
        switchMessage.Data = InPutData;
        switchMessage.SpoofData();
        switchMessage.SendSpoof();
      }

    }
    /// <summary>
    /// Each overload follows the same steps: look up the object by name, create the spoof type that
    /// matches the data type, address it with SetServer, set Data, call SpoofData and then
    /// SendSpoof. If the name is not found, nothing is sent.
    /// </summary>
    public void spoofMessageToAudioObject(string ObjectName, ushort stateVariableID, byte InPutData)
    {
      BaseObject op;
      ObjectNameMap.TryGetValue(ObjectName, out op);
      if (op != null)
      {
        SpoofByte subByte = new SpoofByte(op);
        subByte.SetServer(op.Handle, stateVariableID, op.Handle);
        subByte.Data = InPutData;
        subByte.SpoofData();
        subByte.SendSpoof();
      }

    }
    public void spoofMessageToAudioObject(string ObjectName, ushort stateVariableID, string InPutData)
    {
      BaseObject op;
      ObjectNameMap.TryGetValue(ObjectName, out op);
      if (op != null)
      {
        SpoofString subString = new SpoofString(op);
        subString.SetServer(op.Handle, stateVariableID, op.Handle);
        subString.Data = InPutData;
        subString.SpoofData();
        subString.SendSpoof();
      }
    }
    /// <summary>
    /// This has the same body as spoofMessageToAudioObject16, so the two can be swapped for ushort
    /// data.
    /// </summary>
    public void spoofMessageToAudioObject(string ObjectName, ushort stateVariableID, ushort InPutData)
    {
      BaseObject op;
      ObjectNameMap.TryGetValue(ObjectName, out op);
      if (op != null)
      {
        SpoofSwitch16 switchMessage = new SpoofSwitch16(op);
        switchMessage.SetServer(op.Handle, stateVariableID, op.Handle);
        switchMessage.Data = InPutData;
        switchMessage.SpoofData();
        switchMessage.SendSpoof();
      }     
    }
    /// <summary>
    /// Only the Data payload of the StateVarsGain argument is copied into the spoof; the argument
    /// object itself is not sent.
    /// </summary>
    public void spoofMessageToAudioObject(string ObjectName, ushort stateVariableID, StateVarsGain InPutData)
    {
      BaseObject op;
      ObjectNameMap.TryGetValue(ObjectName, out op);
      if (op != null)
      {
        SpoofGain subGainMessage = new SpoofGain(op);
        subGainMessage.SetServer(op.Handle, stateVariableID, op.Handle);
        subGainMessage.Data = InPutData.Data;
        subGainMessage.SpoofData();
        subGainMessage.SendSpoof();
      }
    }
    public void spoofMessageToAudioObject(string ObjectName, ushort stateVariableID, StateVarsTime InPutData)
    {
      BaseObject op;
      ObjectNameMap.TryGetValue(ObjectName, out op);
      if (op != null)
      {
        SpoofTime subTimeMessge = new SpoofTime(op);
        subTimeMessge.SetServer(op.Handle, stateVariableID, op.Handle);
        subTimeMessge.Data = InPutData.Data;
        subTimeMessge.SpoofData();
        subTimeMessge.SendSpoof();
      }
    }
    public void spoofMessageToAudioObject(string ObjectName, ushort stateVariableID, StateVarsBlock InPutData)
    {
      BaseObject op;
      ObjectNameMap.TryGetValue(ObjectName, out op);
      if (op != null)
      {
        SpoofBlock subBlcokMessage = new SpoofBlock(op);
        subBlcokMessage.SetServer(op.Handle, stateVariableID, op.Handle);
        subBlcokMessage.Data = InPutData.Data;
        subBlcokMessage.SpoofData();
        subBlcokMessage.SendSpoof();
      }
    }
    /// <summary>
    /// Targets this device rather than a named object, so the byte lands in one of its own
    /// AudioDeviceIDs SVs.
    /// </summary>
    public void spoofMessagetoExtensionRack(StateVariableIDs.AudioDeviceIDs SvID, byte CardData)
    {
      SpoofByte subByte = new SpoofByte(this);
      subByte.SetServer(this.Handle, (ushort)SvID, this.Handle);
      subByte.Data = CardData;
      subByte.SpoofData();
      subByte.SendSpoof();

    }

    #endregion

    #endregion

    /// <summary>
    /// Local delivery calls the target's EntryPointMessage directly and returns 0; it assumes
    /// DestHandle is registered in ObjectMap. Messages for other servers return whatever
    /// TxTreads.SendServerMessage returns.
    /// </summary>
    public override int DmSendMessage(Message mess)
    {
      if (mess.DestServerID == DeviceServerID)
      {
        BaseObject np;
        ObjectMap.TryGetValue(mess.DestHandle, out np);
        np.EntryPointMessage(mess);
        return 0;
      }
      return TxTreads.SendServerMessage(mess);
    }

    #region Function
    // used for debug
    public void Dummy_Function(StateVariableIDs.AudioDeviceIDs SvID)
    {
      // Always throws, so any SV mapped to this handler raises an error that EntryPointMessage
      // passes to Globals.ReportMsgError.
      throw new MyException();
    }
    #endregion

    #region Message_Process
    /// <summary>
    /// Every exception raised while handling a message goes to Globals.ReportMsgError, and the
    /// method always returns 0.
    /// </summary>
    public override ushort EntryPointMessage(Message message)
    {
      try
      {
        switch (message.MessageType)
        {
          // Clipped data takes the same decode-and-notify path as normal new data.
          case Message.eMsgType.NewData:
          case Message.eMsgType.ClippedData:
            ProcessDataMsg(message);
            break;
          case Message.eMsgType.SyncRequestMsg:
            // The requester gets one ack for each object in ObjectMap, carrying its handle and
            // name, so it can rebuild its handle-to-name table.
            foreach (KeyValuePair<ushort, BaseObject> kv in ObjectMap)
            {
              BaseObject op = kv.Value;
              AudioObjectAckMsg ackMessage = new AudioObjectAckMsg();
              ackMessage.DestHandle = message.SrcHandle;
              ackMessage.SrcHandle = this.Handle;
              ackMessage.SourceServerID = this.DeviceServerID;
              ackMessage.DestServerID = message.SourceServerID;
              ackMessage.ObjectHandle = kv.Key;
              ackMessage.ObjectName = op.Name;
              DmSendMessage(ackMessage);
            }
            // The sync message is sent after all acks and carries AudioSyncString, which marks the
            // end of the object list for the requester.
            AudioObjectSyncMsg syncMessage = new AudioObjectSyncMsg();
            syncMessage.DestHandle = message.SrcHandle;
            syncMessage.SrcHandle = this.Handle;
            syncMessage.SourceServerID = this.DeviceServerID;
            syncMessage.DestServerID = message.SourceServerID;
            syncMessage.ObjectName = BaseObject.AudioSyncString;
            DmSendMessage(syncMessage);
            Logger.Write("Audio sent Object sync message", "General");
            break;
          case Message.eMsgType.AudioSubscription:
            {
              AudioSubscriptionMsg sSCM = (AudioSubscriptionMsg)message;
              StateVariableIDs.AudioDeviceIDs ct = (StateVariableIDs.AudioDeviceIDs)sSCM.AudioSubscriberSvID;
              StateVars sv;
              try
              {
                sv = getSV(ct);
                // An unknown SV ID only prints diagnostics to the console; the subscription is
                // dropped and no reply is sent.
                if (sv == null)
                {
                  Console.WriteLine("SubscribeSource Message to {0}", Name);
                  Console.WriteLine("Audio SV {0}", sSCM.AudioSubscriberSvID);
                  Console.WriteLine("Audio Handle {0}", sSCM.DestHandle);
                  Console.WriteLine("SurfaceSV {0}", sSCM.SurfaceSubscriberSvID);
                  Console.WriteLine("Surface Handle {0}", sSCM.SurfaceSubscriberHandle);
                  Console.WriteLine("SvID {0} Null", ct);
                }
                if (sv != null)
                {
                  // The subscriber is identified by the surface SV ID, its handle and the server
                  // that sent the request.
                  sv.SubscribeTo(sSCM.SurfaceSubscriberSvID, sSCM.SurfaceSubscriberHandle, sSCM.SourceServerID, true);
                }
              }
              catch (Exception ex)
              {
                // The break in this catch ends the whole subscription case after logging.
                Logger.Write(string.Format("Can't find SV {0} in object {1}", ct, Name));
                Logger.Write(string.Format("Exception {0}", ex));
                dumpStack();
                break;
              }

              break;
            }
          case Message.eMsgType.AudioUnsubscription:
            {
              AudioUnSubscribeMsg sSCM = (AudioUnSubscribeMsg)message;
              StateVariableIDs.AudioDeviceIDs ct = (StateVariableIDs.AudioDeviceIDs)sSCM.AudioSubscriberSvID;
              // Unlike the subscribe path, this path checks no SV for null; any exception ends up
              // in the outer catch.
              StateVars sv = getSV(ct);
              sv.UnSubscribe(sSCM.SurfaceSubscriberSvID, sSCM.SurfaceSubscriberHandle, sSCM.SourceServerID);
              break;
            }
          case Message.eMsgType.BulkAudioSubscription:
            {
              BulkAudioSubscriptionMsg bulkMessage = (BulkAudioSubscriptionMsg)message;
              // counter is shared with the bulk unsubscription case and goes up once per bulk
              // message, not once per link.
              Console.WriteLine("Audio RX Bulk SubscribeSource Message {0} ", counter++);
              // Each link is handled on its own; an unknown SV skips only that link, and all links
              // use the bulk message's SourceServerID.
              foreach (SingleAudioLink sSCM in bulkMessage.BulkMessage)
              {
                StateVars sv;
                sv = getSV((StateVariableIDs.AudioDeviceIDs)sSCM.AudioSubscriberSvID);
                if (sv == null)
                {
                  Console.WriteLine("Name {0}", Name);
                  Console.WriteLine("Audio SV ID {0}", sSCM.AudioSubscriberSvID);
                  Console.WriteLine("Surface ID SV {0}", sSCM.SurfaceSubscriberSvID);
                  Console.WriteLine("Surface Handle {0}", sSCM.SurfaceSubscriberHandle);
                  Console.WriteLine("");
                  Console.WriteLine("SvID = null {0}", getSV((StateVariableIDs.AudioDeviceIDs)sSCM.AudioSubscriberSvID));
                }
                if (sv != null)
                {
                  sv.SubscribeTo(sSCM.SurfaceSubscriberSvID, sSCM.SurfaceSubscriberHandle, bulkMessage.SourceServerID, true);
                }
              }
              break;
            }
          case Message.eMsgType.BulkAudioUnsubscription:
            {
              BulkAudioUnSubscriptionMsg bulkMessage2 = (BulkAudioUnSubscriptionMsg)message;
              Logger.Write(string.Format("Audio RX Bulk UnSubscribeSource Message {0} ", counter++), "General");
              foreach (SingleAudioLink sUSM in bulkMessage2.BulkMessage)
              {
                StateVariableIDs.AudioDeviceIDs ct = (StateVariableIDs.AudioDeviceIDs)sUSM.AudioSubscriberSvID;
                StateVars sv = getSV(ct);
                // Links whose SV ID is unknown are skipped without logging.
                if (sv != null) sv.UnSubscribe(sUSM.SurfaceSubscriberSvID, sUSM.SurfaceSubscriberHandle, bulkMessage2.SourceServerID);
              }
              break;
            }
          // Message types not handled here go to the base class after a log entry.
          default:               
            Logger.Write("Unknown Message type - calling base class");
            base.EntryPointMessage(message);
            break;
        }
      }
      catch (Exception ex)
      {
        Globals.ReportMsgError(ex);
      }
      return 0;
    }
    // Extract data and update state variable, this causes messages to be sent to subscribers
    void ProcessDataMsg(Message message)
    {
      // Data messages are assumed to be DataMsg; a different type makes the cast throw, and
      // EntryPointMessage reports the error.
      DataMsg dm = (DataMsg)message;
      StateVariableIDs.AudioDeviceIDs ct = (StateVariableIDs.AudioDeviceIDs)dm.SvParamID;
      StateVars sv;
      SvMap.TryGetValue(ct, out sv);
      // The automation flag is stored before decoding, so the decode step and any handler it
      // triggers can tell recalled data from live control.
      MsgFromAutomation = dm.AutomationFlag;
      // If DecodeMessage returns false, the update stops here: no handler runs and no subscribers
      // are notified.
      if (DecodeMessage(dm, sv) == false)
      {
        return;
      }
      CommandHandler cHandle;
      SvFunctionMap.TryGetValue(ct, out cHandle);
      // The handlers in this file each call NotifySubscriber themselves, so notification here
      // happens only for SVs without a handler.
      if (cHandle != null)
      {
        cHandle(ct);
      }
      else
      {
        sv.NotifySubscriber();
      }
    }
    #endregion


    // getter that returns a reference to a state variable object for a given SV number - returns null if not found
    public StateVars getSV(StateVariableIDs.AudioDeviceIDs SvNumber)
    {
      StateVars sv;
      SvMap.TryGetValue(SvNumber, out sv);
      return sv;
    }
    #region Functions   

    // this function is used by behaviours to tell surface what state the audio rack is in
    public void SendAudioRackStatus(AudioDeviceStatus status)
    {
      try
      {
        StateVars sv;
        // The status enum is stored as a byte in the rack status switch SV, and subscribers are
        // notified at once. If the SV is missing or is not a switch, the exception is logged and
        // nothing is sent.
        SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.AudioRackDeviceStatusSwitch,out sv);
        StateVarsSwitch svS = (StateVarsSwitch)sv;
        svS.Data = (byte)status;
        svS.NotifySubscriber();
      }
      catch (Exception ex)
      {
        Logger.Write(ex);
        Galritra.Objects.BaseObject.dumpStack();
      }
    }

    #region Buses fast changing

    /// <summary>
    /// SvID is SetBus_LeftSource plus a bus number. The new value is always notified, but the
    /// channels are updated only for a non-zero source. For example, SetBus_LeftSource + 3 gives
    /// bus 3.
    /// </summary>
    public void SetBusLeftSource(StateVariableIDs.AudioDeviceIDs SvID)
    {
      StateVars sv;
      SvMap.TryGetValue(SvID, out sv);
      sv.NotifySubscriber();
      if (((StateVarsSwitch)sv).Data != 0)
      {
        StateVars vsv;
        ushort BusNumber = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.SetBus_LeftSource);
        ushort vSv = (ushort)(StateVariableIDs.AudioDeviceIDs.ForceBusToSource_Panel1);
        ushort toffSet;
        toffSet = (ushort)(BusNumber / 2);
        SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(vSv + toffSet), out vsv);
        BaseObject op;
        // Each input channel from MinInputChannels up to, but not including, MaxInputChannels is
        // told about the new left source for this bus.
        for (ushort i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
        {
          ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out op);
          ((InputChannel)op).ProcessLeftBusSource(BusNumber, SvID);
        }
        // The output channel for the bus sits MaxMixChannels entries into the output name table.
        ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)(BusNumber + BaseObject.MaxMixChannels)), out op);
        OutputChannel op2 = (OutputChannel)op;
        // SetBus_LeftSource + BusNumber is the SV given by SvID, so the output channel gets the
        // switch value that was just notified.
        SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(StateVariableIDs.AudioDeviceIDs.SetBus_LeftSource + BusNumber), out sv);
        op2.ChangeBusSource(((StateVarsSwitch)(sv)).Data);
      }
    }

    /// <summary>
    /// The bus number is measured from SetBus_LeftSource, and the source value is read back from
    /// SetBus_LeftSource + BusNumber, which is the SvID SV itself.
    /// </summary>
    public void SetBusRightSource(StateVariableIDs.AudioDeviceIDs SvID)
    {
      StateVars sv;
      SvMap.TryGetValue(SvID, out sv);
      sv.NotifySubscriber();
      if (((StateVarsSwitch)sv).Data != 0)
      {
        ushort BusNumber = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.SetBus_LeftSource);
        BaseObject op;
        for (ushort i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
        {
          ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out op);
          ((InputChannel)op).ProcessRightBusSource(BusNumber, SvID);
        }
        ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)(BusNumber + BaseObject.MaxMixChannels)), out op);
        OutputChannel op2 = (OutputChannel)op;
        SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(StateVariableIDs.AudioDeviceIDs.SetBus_LeftSource + BusNumber), out sv);
        op2.ChangeBusSource(((StateVarsSwitch)(sv)).Data);
      }
    }
    /// <summary>
    /// SvID is ForceBusToSource_Panel1 plus a bus-pair index. For example, pair 2 gives BusNumber 2
    /// and OpChannel 4, so the left channel is output 4 and the right channel is its PairedChannel.
    /// </summary>
    public void SetBusWidthMode(StateVariableIDs.AudioDeviceIDs SvID)
    {
      // Index of the normal output inversion switch within an output channel's SVs, read through
      // getSV on the left channel.
      const ushort NormalOutputInversionSwitch = 2;
      try
      {
        ushort OpChannel = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.ForceBusToSource_Panel1);
        ushort BusNumber = OpChannel;  // used for calculating bus numbers
        OpChannel *=  2;
        StateVars sv;
        SvMap.TryGetValue(SvID, out sv);
        BaseObject optemp;
        ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)(OpChannel + BaseObject.MaxMixChannels)), out optemp);
        OutputChannel leftBusCh = (OutputChannel)optemp;
        OutputChannel rightBusCh = leftBusCh.PairedChannel;
        // Name SVs are laid out one per output channel, so the left label is nameID and the right
        // label is nameID + 1.
        ushort nameID = (ushort)(StateVariableIDs.AudioDeviceIDs.OutputChannel_1_2_Name_Panel1 + OpChannel);
        StateVariableIDs.OutputChannelBusWidths width = (StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)sv).Data;
        // Both split-right widths are treated as continued mode, and the value is written back
        // into the width SV before it is notified.
        if ((width == StateVariableIDs.OutputChannelBusWidths.SplitRightOffMode) ||
          (width == StateVariableIDs.OutputChannelBusWidths.SplitRightInvertMode))
        {
          width = StateVariableIDs.OutputChannelBusWidths.ContinuiedMode;
          ((StateVarsSwitch)sv).Data = (byte)width;
        } 
        StateVars sv2;
        if (width == StateVariableIDs.OutputChannelBusWidths.ContinuiedMode)
        {
          byte dataToChangeto;
          StateVarsSwitch sv3;
          // In continued mode the right channel's mode SV (SetBus_LeftMode + OpChannel + 1) takes
          // the left channel's inversion switch value and then runs through SetBus_RightMode.
          dataToChangeto = ((StateVarsSwitch)leftBusCh.getSV(NormalOutputInversionSwitch)).Data;
          StateVariableIDs.AudioDeviceIDs svId = (StateVariableIDs.AudioDeviceIDs)(StateVariableIDs.AudioDeviceIDs.SetBus_LeftMode + OpChannel + 1);
          sv3 = (StateVarsSwitch)getSV(svId);
          sv3.Data = dataToChangeto;
          SetBus_RightMode(svId);
          // The left channel's EQ, output dynamics and misc sections are copied to the right
          // channel, so the pair starts out matched. OutputCopy keeps the copy object in a field.
          OutputCopy = new FrameSelectObj(MyDeviceManager, leftBusCh, false, FrameSelectObj.FrameType.CopyWithOutMode);
          OutputCopy.PasteSpecific(rightBusCh, false, OutputCopy.EQSectionOut);
          OutputCopy.PasteSpecific(rightBusCh, false, OutputCopy.OutputDynamics);
          OutputCopy.PasteSpecific(rightBusCh, false, OutputCopy.MiscSectionOutput);
          // The left label is copied to the right label and notified.
          SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)nameID, out sv2);
          string dataToCopy = ((StateVarsString)sv2).Data;
          SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(nameID + 1), out sv2);
          ((StateVarsString)sv2).Data = dataToCopy;
          sv2.NotifySubscriber();
          // The left channel takes the two-channel width and the right channel takes the
          // opposite-side two-channel width.
          leftBusCh.ChangeBusWidth(StateVariableIDs.OutputChannelBusWidths.TwoChannelOutputWidth);
          rightBusCh.ChangeBusWidth(StateVariableIDs.OutputChannelBusWidths.OppositeSideModeTwoChWidth);
        }
        else if (width == StateVariableIDs.OutputChannelBusWidths.BreakoutMode)
        {
          // Breakout resets the right label to its default and sets both channels to mono.
          SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(nameID + 1), out sv2);   // this is the channel label
          ((StateVarsString)sv2).Data = ((StateVarsString)sv2).DefaultData;
          sv2.NotifySubscriber();
          leftBusCh.ChangeBusWidth(StateVariableIDs.OutputChannelBusWidths.MonoOutputWidth);
          rightBusCh.ChangeBusWidth(StateVariableIDs.OutputChannelBusWidths.MonoOutputWidth);
        }
        // The width SV is notified only after the channel changes, so subscribers see the value
        // after any split-right coercion.
        sv.NotifySubscriber();
        BaseObject op;
        // Input channels get the pair index (BusNumber), not the output channel index.
        for (ushort i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
        {
          ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out op);
          ((InputChannel)op).ProcessNewBusWidths(BusNumber, width);
        }
        // Bus modes are reprocessed now, unless a bus recall is under way; in that case
        // PostProcessBuses makes EndOfBuses_Function run processBusModes once at the end.
        PostProcessBuses = true;
        if (BusAutoMationRecall == false)
        {
          processBusModes();
        }
      }
      catch (Exception ex)
      {
        Logger.Write("SetBusWidthMode Error", "General");
        Logger.Write(ex.ToString(), "General");
        Galritra.Objects.BaseObject.dumpStack();
      }
    }

    /// <summary>
    /// Marks the start of a bus recall; bus width and mode changes only flag PostProcessBuses until
    /// EndOfBuses_Function runs.
    /// </summary>
    public void StartOfBuses_Function(StateVariableIDs.AudioDeviceIDs SvID)
    {
      BusAutoMationRecall = true;
      StartOfBuses.NotifySubscriber();
    }

    public void EndOfBuses_Function(StateVariableIDs.AudioDeviceIDs SvID)
    {
      BusAutoMationRecall = false;
      EndOfBuses.NotifySubscriber();
      // Channel modes are processed before bus modes. Bus modes are processed only if some bus
      // width or mode changed during the recall, and then the flag is cleared for the next recall.
      ProcessAllChannelModes();
      if (PostProcessBuses)
      {        
        processBusModes();
      }
      PostProcessBuses = false;
    }

    /// <summary>
    /// VcaAutoMationRecall stays false from this end marker until the next start marker; the marker
    /// SV is notified so subscribers see the end of the recall.
    /// </summary>
    public void End_Of_VCA_Recall_Function(StateVariableIDs.AudioDeviceIDs SvID)
    {
      VcaAutoMationRecall = false;
      End_Of_VCA_Recall.NotifySubscriber();
    }

    /// <summary>
    /// VcaAutoMationRecall stays true from this point until End_Of_VCA_Recall_Function clears it.
    /// </summary>
    public void Start_Of_VCA_Recall_Function(StateVariableIDs.AudioDeviceIDs SvID)
    {
      VcaAutoMationRecall = true;
      Start_Of_VCA_Recall.NotifySubscriber();
    }

    /// <summary>
    /// Ends a DG recall: DgAutoMationRecall is cleared and the end marker SV is notified.
    /// </summary>
    public void End_Of_DG_Recall_Function(StateVariableIDs.AudioDeviceIDs SvID)
    {
      DgAutoMationRecall = false;
      End_Of_DG_Recall.NotifySubscriber();
    }

    /// <summary>
    /// Starts a DG recall: DgAutoMationRecall is set and the start marker SV is notified.
    /// </summary>
    public void Start_Of_DG_Recall_Function(StateVariableIDs.AudioDeviceIDs SvID)
    {
      DgAutoMationRecall = true;
      Start_Of_DG_Recall.NotifySubscriber();
    }


    /// <summary>
    /// SvID is OutputChannel_1_2_Name_Panel1 plus an output channel index. A null name is replaced
    /// with the SV's default before subscribers are notified.
    /// </summary>
    public void SetBus_LeftBusName(StateVariableIDs.AudioDeviceIDs SvID)
    {
      try
      {
        StateVars sv;
        SvMap.TryGetValue(SvID, out sv);
        string str = ((StateVarsString)sv).Data;
        if  (str == null)
        {
            ((StateVarsString)sv).Data = ((StateVarsString)sv).DefaultData;            
        }
        sv.NotifySubscriber();
        // Two name SVs make up one bus pair, so halving the offset gives the pair index. For
        // example, offset 4 gives pair 2, which is checked against ForceBusToSource_Panel1 + 2.
        ushort BusNumber = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.OutputChannel_1_2_Name_Panel1);
        BusNumber /= 2;
        ushort vSv = (ushort)(StateVariableIDs.AudioDeviceIDs.ForceBusToSource_Panel1);
        SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(vSv + BusNumber), out sv);
        if (((StateVarsSwitch)sv).Data == (byte)StateVariableIDs.OutputChannelBusWidths.ContinuiedMode)
        {
          // When the pair is in continued mode, the name in str is also written into the next name
          // SV (SvID + 1) and notified.
          SvMap.TryGetValue(SvID + 1, out sv);
          ((StateVarsString)sv).Data = str;
          sv.NotifySubscriber();
        }

      }
      catch (Exception ex)
      {
        Logger.Write(string.Format("SetBus_LeftBusName Error"), "General");
        Logger.Write(string.Format(ex.ToString()), "General");
        Galritra.Objects.BaseObject.dumpStack();
      }
    }

    /// <summary>
    /// SvID is SetBus_LeftMode plus an output channel index. The index picks the channel whose
    /// colour changes, and half of it gives the bus-pair width SV.
    /// </summary>
    public void SetBus_LeftMode(StateVariableIDs.AudioDeviceIDs SvID)
    {
      try
      {
        StateVars sv;
        SvMap.TryGetValue(SvID, out sv);
        StateVariableIDs.OutputChannelBusModes value = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)sv).Data;
        sv.NotifySubscriber();
        ushort RightBus = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.SetBus_LeftMode);
        ushort OutputChannelIndex = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.SetBus_LeftMode);
        ushort busNumber = OutputChannelIndex;
        OutputChannelIndex /= 2;
        // All output solos are cleared before the bus mode changes if any solo is active.
        if (OutputSoloCount != 0)
        {
          MasterSoloClear(StateVariableIDs.AudioDeviceIDs.None);
        }
        OutputChannel op = findOpChannelObj(RightBus);
        op.SetBusColourFunction((ushort)value);
        SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(StateVariableIDs.AudioDeviceIDs.ForceBusToSource_Panel1 + OutputChannelIndex), out sv);
        // In continued mode the odd channel of the pair gets the same colour and mode. For
        // example, offset 4 gives pair 2, and channel 5 is updated through SV SetBus_LeftMode + 5.
        if (((StateVarsSwitch)sv).Data == (byte)StateVariableIDs.OutputChannelBusWidths.ContinuiedMode)
        {
          OutputChannelIndex *= 2;
          OutputChannelIndex++;
          op = findOpChannelObj(OutputChannelIndex);
          op.SetBusColourFunction((ushort)value);
          OutputChannelIndex = (ushort)(StateVariableIDs.AudioDeviceIDs.SetBus_LeftMode + OutputChannelIndex);
          if (((StateVarsSwitch)sv).Data == (byte)StateVariableIDs.OutputChannelBusWidths.ContinuiedMode)
          {
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)OutputChannelIndex, out sv);
            ((StateVarsSwitch)sv).SetAndNotify((byte)value);
          }
        }
        // In VizMix mode a spoof clears DigitalNormSourceSwitch on op, which is the pair's odd
        // channel in continued mode and the selected channel otherwise.
        if (value == StateVariableIDs.OutputChannelBusModes.VizMixMode)
        {
          StateVars sv2;
          op.SvMap.TryGetValue(StateVariableIDs.OutputChannelSvIds.DigitalNormSourceSwitch, out sv2);
          SpoofSwitch otherchSpoofState = new SpoofSwitch(op);
          otherchSpoofState.SetServer(op.Handle, (ushort)StateVariableIDs.OutputChannelSvIds.DigitalNormSourceSwitch, this.Handle);
          otherchSpoofState.Data = 0x00;
          otherchSpoofState.SpoofData();
          otherchSpoofState.SendSpoof();
        }       
        // Input channels get the output channel index (busNumber) together with the new mode.
        for (ushort i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
        {
          BaseObject op2;
          ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[i], out op2);
          ((InputChannel)op2).ProcessNewBusModes(busNumber, value);
        }
        // As with width changes, processBusModes is deferred to EndOfBuses_Function while a bus
        // recall is in progress.
        PostProcessBuses = true;
        if (BusAutoMationRecall == false)
        {
          processBusModes();
        }
      }
      catch (Exception ex)
      {
        Logger.Write("SetBus_LeftMode Error", "General");
        Logger.Write(ex.ToString(), "General");
        Galritra.Objects.BaseObject.dumpStack();
      }
    }
    #endregion
    #endregion
  }
}
