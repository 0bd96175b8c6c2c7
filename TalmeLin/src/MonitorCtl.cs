/*
 * Keeps the monitor, talkback and solo settings of one audio device as state variables and turns
 * console changes to them into routing for the device's listen, mix and talkback channels.
 * EntryPointMessage decodes each data set or get into the state variable found in SvMap. It then
 * runs the handler registered in SvFunctionMap for that ID, or only echoes the value when none is
 * registered. Most handlers echo first, find output channels by name in the device's ObjectNameMap
 * and pass DataMsg objects straight to their EntryPointMessage; the talkback handlers instead call
 * methods on the two talkback input channels the device holds. SolosMonitoring and MonoChk are
 * shared between handlers: SwitchMonitorToSoloBus sets the first, MonitorMonoChkFunction the
 * second, and the source and mono handlers read both to decide whether to route.
 */
using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Normal = Galritra.Objects.StateVariablesIds.StateVariableIDs.MonitorControlIDs;

namespace TalmeLin
{
    /// <summary>
    /// Keeps the monitor-section state variables for one audio device and turns console changes
    /// into messages to the listen, mix and talkback channels. Every handled ID must sit in SvMap;
    /// IDs that also need action must sit in SvFunctionMap too.
    /// </summary>
    public class MonitorCtl : AudioObject
    {
        /// <summary>
        /// Talkback_level and Ext_TB_Trim only expose the current gain values. Those values change
        /// when EntryPointMessage decodes a set into their state variables, and the matching
        /// handlers then apply them to the talkback channels.
        /// </summary>
        public float Talkback_level
        {
            get { return Talkback_level_Sv.Data; }
        }        
        public float Ext_TB_Trim 
        { 
            get { return Ext_TB_Trim_Sv.Data; } 
        }
        /// <summary>
        /// The byte setters below write straight into the state variable's Data and call neither a
        /// handler of this class nor NotifySubscriber, so any routing or console update has to come
        /// from elsewhere. A handler picks up the new value the next time it reads the state
        /// variable.
        /// </summary>
        public byte Talkback_On 
        { 
            get { return Talkback_On_Sv.Data; }
            set { Talkback_On_Sv.Data = value; }
        }
        public byte Int_TB_To_Phones 
        { 
            get { return Int_TB_To_Phones_Sv.Data; }
            set { Int_TB_To_Phones_Sv.Data = value; }
        }
        public byte Ext_TB_To_Monitor 
        { 
            get{return Ext_TB_To_Monitor_Sv.Data;}
            set{Ext_TB_To_Monitor_Sv.Data = value;}
        }
        public byte Ext_TB_To_Phones 
        { 
            get{return Ext_TB_To_Phones_Sv.Data;}
            set{Ext_TB_To_Phones_Sv.Data = value;}
        }
        public byte Talk_To_Buses 
        { 
            get { return Talk_To_Buses_Sv.Data; } 
            set { Talk_To_Buses_Sv.Data = value; } 
        }

        public byte Talk_To_Bus
        { 
            get { return Talk_To_Bus_Sv.Data; }
            set { Talk_To_Bus_Sv.Data = value; }
        }

        /// <summary>
        /// These three parameter IDs belong to other objects. LevelTrimSvID is sent as the level
        /// trim in the LCR fader and dim messages. OutputPadTrimSvID is looked up through getSV on
        /// the mix outputs before their pad messages. TalkBackGainSvID is the parameter named in
        /// the talkback gain spoofs.
        /// </summary>
        private const ushort LevelTrimSvID = 426;
        private const ushort OutputPadTrimSvID = 458;
        private const ushort TalkBackGainSvID = 644;

        /// <summary>
        /// SoloStatusColourSv and OnOffStatusColourSv are mapped but have no handler, so a console
        /// set is only stored and echoed. Their starting values come from the colour enum or a
        /// literal byte rather than from Switch_OFF.
        /// </summary>
        private readonly StateVarsSwitch SoloStatusColourSv = new StateVarsSwitch((byte) ConsoleLib.eOnOffStatusColour.OFF_USED);
        private readonly StateVarsSwitch OnOffStatusColourSv = new StateVarsSwitch((byte) 32);
        /// <summary>
        /// Unless a line says otherwise, switches start at Switch_OFF and gains at Min_dBs. The dim
        /// trim and the PFL trim are the two gains that start elsewhere.
        /// </summary>
        private readonly StateVarsSwitch Ext_TB_To_Monitor_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch Ext_TB_To_Phones_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsGain Ext_TB_Trim_Sv = new StateVarsGain(DspDriver.Min_dBs);
        private readonly StateVarsSwitch Int_TB_To_Phones_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsGain LCR_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs);
        private readonly StateVarsSwitch LCR_On_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch LCR_Sel_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch LCR_Sel_Status_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch MonitorDim_SW_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        /// <summary>
        /// With no Monitor_Dim_Trim set received yet, turning dim on sends this starting value of
        /// -20 as the level trim to listen outputs 2, 0 and 1.
        /// </summary>
        private readonly StateVarsGain MonitorDimTrimSv = new StateVarsGain(-20);
        /// <summary>
        /// PFLTrimSv starts at Zero_dBs rather than Min_dBs. PFLTrimFunction echoes it, stores it
        /// as a user option and then calls UpdatePFLTrim on every input channel.
        /// </summary>
        private readonly StateVarsGain PFLTrimSv = new StateVarsGain(DspDriver.Zero_dBs);
        private readonly StateVarsGain MonitorLR_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs);
        private readonly StateVarsSwitch MonitorMonoChk_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch MonitorOn_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch MonitorSourceC_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch PrevMonitorDim_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch MonitorWedgeOn_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch MonitorSourceLR_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsGain MonitorWedge_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs);
        private readonly StateVarsSwitch MUTE_ALL_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch PhonesOn_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsGain Phones_Fader_Sv = new StateVarsGain(DspDriver.Min_dBs);
        private readonly StateVarsSwitch SoloClearColour_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch SoloClearSwitch_Sv = new StateVarsSwitch(DspDriver.Switch_OFF); 
        private readonly StateVarsSwitch S_I_P_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsGain Talkback_level_Sv = new StateVarsGain(DspDriver.Min_dBs);
        private readonly StateVarsSwitch Talkback_On_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch Talk_To_Buses_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsSwitch Talk_To_Bus_Sv = new StateVarsSwitch(DspDriver.Switch_OFF);
        private readonly StateVarsGain TB_to_Phones_Trim_Sv = new StateVarsGain(DspDriver.Min_dBs);
        /// <summary>
        /// ExtSwitchColour is written only by the two external cases of TalkBackSwitches, which
        /// echo it at the end of each case. It is also mapped, so a console set is stored and
        /// echoed without any handler running.
        /// </summary>
        private readonly StateVarsSwitch ExtSwitchColour = new StateVarsSwitch((byte) ConsoleLib.eOnOffStatusColour.LIT_SEND);
        
        /// <summary>
        /// SolosMonitoring is true from a SwitchMonitorToSoloBus call with Switch_ON until a call
        /// with any other value. While it is true both source handlers echo without routing, and
        /// MonitorMonoChkFunction refuses mono whenever MonoChk is false.
        /// </summary>
        private bool SolosMonitoring;
        /// <summary>
        /// MonoChk records whether the mono routing was last sent, and only MonitorMonoChkFunction
        /// sets it. The gates there test this flag rather than MonitorMonoChk_Sv, because by the
        /// time the handler runs the state variable already holds the newly decoded request.
        /// </summary>
        private bool MonoChk;
        private bool IntTBOn;
        /// <summary>
        /// SavedRxHandle keeps the source handle of the latest message after EntryPointMessage
        /// returns. A handler called directly by another method therefore compares Handle with the
        /// sender of whichever message arrived last.
        /// </summary>
        private ushort SavedRxHandle = 0;
        /// <summary>
        /// Both group blocks start with a single byte. The constructor replaces each Data with a
        /// new array that holds one Switch_OFF byte for each entry of the device's OutputBusArray,
        /// the same length as the device's TalkToBusesGroupSv.
        /// </summary>
        private StateVarsBlock TalkToBusesGlobalGroupSv = new StateVarsBlock(new[]
            {
                Convert.ToByte(80)
            });
        private StateVarsBlock TalkToBusSafeGroupSv = new StateVarsBlock(new[]
            {
                Convert.ToByte(80)
            });
        
        //** Maps of the Globally accessible parameters in the class, Required for Object Services
        //    - Maps need to be setup with each SvEnum
        public Dictionary<ushort, CommandHandler> SvFunctionMap = new Dictionary<ushort, CommandHandler>();
        /// <summary>
        /// SvMap also drives two loops: the constructor sets Parent on every value in it, and
        /// restoreDefaultValues resets the resettable ones. A state variable left out of SvMap is
        /// therefore not parented, cannot be reached through getSV and is never reset.
        /// </summary>
        public Dictionary<Normal, StateVars> SvMap = new Dictionary<Normal, StateVars>();

        //MonitorControlIDs
        private readonly StateVarsString MonLCRName_SV      = new StateVarsString("LCR");
        private readonly StateVarsString MonLRName_SV       = new StateVarsString("Monitor LR");
        private readonly StateVarsString MonWedgeName_SV    = new StateVarsString("Wedge");
        private readonly StateVarsString MonPhoneName_SV    = new StateVarsString("Phones");
        /// <summary>
        /// ModeSvLCR, ModeSv and OpenStatusSv have no handler. They keep their literal starting
        /// bytes until a console set replaces them, and a set only stores and echoes the new value.
        /// </summary>
        private StateVarsSwitch ModeSvLCR = new StateVarsSwitch((byte) 12);
        private StateVarsSwitch ModeSv = new StateVarsSwitch((byte) 3);
        private StateVarsSwitch OpenStatusSv = new StateVarsSwitch((byte) 0);

        /// <summary>
        /// Sizes the three bus-group arrays from the device's OutputBusArray, so that array must
        /// exist when this object is built. It then registers every state variable and handler and
        /// parents the mapped state variables to this object.
        /// </summary>
        public MonitorCtl(DeviceManager dm)
            : base(dm)
        {
            // The rack is cast to AudioDevice all through this class, so the class works only
            // under an AudioDevice manager.
            base.MyDeviceManager = dm;
            // Everything below runs inside one try. Dictionary.Add throws on a repeated key, and
            // the cast of the manager throws if it is not an AudioDevice. Either failure stops
            // registration at that point, so later map entries are never added, the Parent loop
            // never runs, and the error goes only to ReportMsgError.
            try
              {
                ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data = new byte[((AudioDevice)MyDeviceManager).OutputBusArray.Length];
                TalkToBusSafeGroupSv.Data = new byte[((AudioDevice)MyDeviceManager).OutputBusArray.Length];
                TalkToBusesGlobalGroupSv.Data = new byte[((AudioDevice)MyDeviceManager).OutputBusArray.Length];
                // The loop bound is the device group's length, which equals OutputBusArray.Length
                // as just set, so all three arrays receive the same number of Switch_OFF bytes.
                // With no output buses all three stay empty and the loop body never runs.
                for (ushort b = 0; b < ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data.Length; b++)
                {
                    ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data[b] = DspDriver.Switch_OFF;
                    TalkToBusSafeGroupSv.Data[b] = DspDriver.Switch_OFF;
                    TalkToBusesGlobalGroupSv.Data[b] = DspDriver.Switch_OFF;
                }

                //monitoring section.
                SvMap.Add(Normal.Monitor_Source_LR, MonitorSourceLR_Sv);
                // Keys are cast to byte here but looked up as a ushort in EntryPointMessage, so an
                // ID above 255 would be stored under a different key and never found.
                SvFunctionMap.Add((byte)Normal.Monitor_Source_LR, MonitorSourceLRFunction);
                SvMap.Add(Normal.Monitor_Source_C, MonitorSourceC_Sv);
                SvFunctionMap.Add((byte)Normal.Monitor_Source_C, MonitorSourceCFunction);
                SvMap.Add(Normal.Phones_on, PhonesOn_Sv);
                SvFunctionMap.Add((byte)Normal.Phones_on, PhonesOnFunction);

                SvMap.Add(Normal.Monitors_on, MonitorOn_Sv);
                SvFunctionMap.Add((byte) Normal.Monitors_on, MonitorOnFunction);

                SvMap.Add(Normal.Wedge_On, MonitorWedgeOn_Sv);
                SvFunctionMap.Add((byte) Normal.Wedge_On, WedgeOnFunction);

                SvMap.Add(Normal.Phones_Fader, Phones_Fader_Sv);
                SvFunctionMap.Add((byte)Normal.Phones_Fader, Phones_FaderFunction);
                SvMap.Add(Normal.Monitor_LR_Fader, MonitorLR_Fader_Sv);
                SvFunctionMap.Add((byte)Normal.Monitor_LR_Fader, MonitorLR_FaderFunction);
                SvMap.Add(Normal.Monitor_Wedge_Fader, MonitorWedge_Fader_Sv);
                SvFunctionMap.Add((byte)Normal.Monitor_Wedge_Fader, MonitorWedge_FaderFunction);
                SvMap.Add(Normal.Monitor_Dim_SW, MonitorDim_SW_Sv);
                SvFunctionMap.Add((byte)Normal.Monitor_Dim_SW, MonitorDimFunction);
                SvMap.Add(Normal.Monitor_Dim_Trim, MonitorDimTrimSv);
                SvFunctionMap.Add((byte)Normal.Monitor_Dim_Trim, MonitorDimTrimFunction);
                SvMap.Add(Normal.PFL_Trim, PFLTrimSv);
                SvFunctionMap.Add((byte)Normal.PFL_Trim, PFLTrimFunction);
                SvMap.Add(Normal.Monitor_Mono_Chk, MonitorMonoChk_Sv);
                SvFunctionMap.Add((byte)Normal.Monitor_Mono_Chk, MonitorMonoChkFunction);
                SvMap.Add(Normal.LCR_On, LCR_On_Sv);
                SvFunctionMap.Add((byte)Normal.LCR_On, LCR_OnFunction);
                SvMap.Add(Normal.LCR_Sel, LCR_Sel_Sv);
                SvFunctionMap.Add((byte)Normal.LCR_Sel, LCR_SelFunction);
                SvMap.Add(Normal.LCR_Sel_Status, LCR_Sel_Status_Sv);

                SvMap.Add(Normal.LCR_Fader, LCR_Fader_Sv);
                SvFunctionMap.Add((byte)Normal.LCR_Fader, LCR_FaderFunction);


                //talkback section.
                SvMap.Add(Normal.Talk_To_Bus, Talk_To_Bus_Sv);
                SvFunctionMap.Add((byte)Normal.Talk_To_Bus, Talk_To_BusFunction);
                SvMap.Add(Normal.Talk_To_Buses, Talk_To_Buses_Sv);
                SvFunctionMap.Add((byte)Normal.Talk_To_Buses, Talk_To_BusesFunction);
                SvMap.Add(Normal.Talkback_On, Talkback_On_Sv);
                // Talkback on and the three routing switches share one handler, which switches on
                // the incoming ID.
                SvFunctionMap.Add((byte) Normal.Talkback_On, TalkBackSwitches);
                SvMap.Add(Normal.Talkback_level, Talkback_level_Sv);
                SvFunctionMap.Add((byte)Normal.Talkback_level, Talkback_levelFunction);
                SvMap.Add(Normal.Ext_TB_To_Monitor_SW, Ext_TB_To_Monitor_Sv);
                SvFunctionMap.Add((byte)Normal.Ext_TB_To_Monitor_SW, TalkBackSwitches);
                SvMap.Add(Normal.Ext_TB_To_Phones_SW, Ext_TB_To_Phones_Sv);
                SvFunctionMap.Add((byte)Normal.Ext_TB_To_Phones_SW, TalkBackSwitches);
                SvMap.Add(Normal.Int_TB_To_Phones_SW, Int_TB_To_Phones_Sv);
                SvFunctionMap.Add((byte) Normal.Int_TB_To_Phones_SW, TalkBackSwitches);

                SvMap.Add(Normal.Ext_TB_Trim, Ext_TB_Trim_Sv);
                SvFunctionMap.Add((byte) Normal.Ext_TB_Trim, Ext_TB_TrimFunction);
                SvMap.Add(Normal.TB_to_Phones_Trim, TB_to_Phones_Trim_Sv);
                SvFunctionMap.Add((byte)Normal.TB_to_Phones_Trim, TB_to_PhonesFunction);
                

                //Other
                SvMap.Add(Normal.Solo_Clear_Switch,SoloClearSwitch_Sv);
                SvFunctionMap.Add((byte)Normal.Solo_Clear_Switch, SoloClearSwitchFunction);
                SvMap.Add(Normal.Solo_Clear_Colour, SoloClearColour_Sv);
                SvMap.Add(Normal.External_Switch_Colour, ExtSwitchColour);
                SvMap.Add(Normal.SIP, S_I_P_Sv);
                SvFunctionMap.Add((byte)Normal.SIP, S_I_P_Function);
                SvMap.Add(Normal.Mute_All, MUTE_ALL_Sv);
                SvFunctionMap.Add((byte)Normal.Mute_All, MUTE_ALL_Function);

                // The device owns this group state variable; it is shared here so the console can
                // set it through this object.
                SvMap.Add(Normal.TalkToBusesGroup, ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv);
                SvFunctionMap.Add((byte)Normal.TalkToBusesGroup, TalkToBusesGroup_Function);
                
                SvMap.Add(Normal.OnOffStatusColour, OnOffStatusColourSv);
                SvMap.Add(Normal.SoloStatusColour, SoloStatusColourSv);
                SvMap.Add(Normal.monLCRName, MonLCRName_SV);
                SvMap.Add(Normal.monLRName, MonLRName_SV);
                SvMap.Add(Normal.monPhoneName, MonPhoneName_SV);
                SvMap.Add(Normal.monWedgeName, MonWedgeName_SV);

                SvMap.Add(Normal.ModeSv, ModeSv);
                SvMap.Add(Normal.ModeSvLCR, ModeSvLCR);
                SvMap.Add(Normal.OpenStatus, OpenStatusSv);


                // Every mapped state variable points its Parent back here, so it can reach its
                // owner.
                foreach (KeyValuePair<Normal,StateVars> entry in SvMap)
                {
                    var sv = entry.Value;
                    sv.Parent = this;
                }
            }
            catch (Exception ex)
            {
                Globals.ReportMsgError(ex);
            }
        }

        /// <summary>
        /// Configure messages and every message type other than data set and data get go to the
        /// base class. Sets and gets take the same path: decode into the mapped state variable,
        /// then run the registered handler or echo.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
          {
              ushort data = 0;
              // The sender's handle is saved so handlers can tell a change this object started
              // from one that came from outside. The spoof sends run only when the two differ,
              // which stops the echo from looping back.
              SavedRxHandle = message.SrcHandle;
            try
              {
                  switch (message.MessageType)
                  {
                      case Message.eMsgType.CONFIGURE_MESSAGE:
                          base.EntryPointMessage(message);
                          break;

                      case Message.eMsgType.DATA_SET_MESSAGE:
                          // The cast assumes a data set always arrives as a DataMsg. Any other
                          // message class throws here, and the catch then logs ID 0, because data
                          // has not been read yet.
                          DataMsg dSMessage = (DataMsg) message;

                          // data keeps this ID for the catch below, so a failure in decoding or in
                          // a handler is logged under the ID that was addressed.
                          data = dSMessage.SvParamID;

                          StateVars Set_sv;
                          // An unknown ID leaves Set_sv null. The null dereference below lands in
                          // the catch, which logs the ID as not found.
                          SvMap.TryGetValue((Normal)data, out Set_sv);
                          // Decoding has to come before the handler, because each handler reads
                          // the new value from its state variable and never from the message.
                          DecodeMessage(message, Set_sv); //Process the messages data and hold it in Data/DataFloat/etc, process rhs of //
                          CommandHandler svHandleSet;
                          // SvFunctionMap is keyed by ushort, so data is used here as it is, while
                          // the SvMap lookup above needed the cast to the ID enum.
                          SvFunctionMap.TryGetValue(data, out svHandleSet);
                          // IDs with no handler are only echoed back to the console.
                          if (svHandleSet != null)
                          {
                              svHandleSet(data);
                          }
                          else
                          {
                              // This branch is reached only for IDs held in SvMap but not in
                              // SvFunctionMap, such as LCR_Sel_Status, the colours, names and
                              // modes.
                              Set_sv.NotifySubscriber(); //process lhs
                          }
                          break;

                      case Message.eMsgType.DATA_GET_MESSAGE:
                          DataMsg dGMessage = (DataMsg)message;

                          data = dGMessage.SvParamID;
                          StateVars Get_sv;
                          SvMap.TryGetValue((Normal)data, out Get_sv);
                          // A get is decoded and sent through the same handler as a set, so a get
                          // on a routed ID also sends its routing again.
                          DecodeMessage(message, Get_sv); //Process the messages data and hold it in Data/DataFloat/etc, process rhs of //
                          CommandHandler svHandleGet;
                          SvFunctionMap.TryGetValue(data, out svHandleGet);
                          if (svHandleGet != null)
                          {
                              svHandleGet(data);
                          }
                          else
                          {
                              Get_sv.NotifySubscriber(); //process lhs
                          }
                          break;

                      default:
                          base.EntryPointMessage(message);
                          break;
                  }
              }
              catch (Exception e)
              {
                  // Handler exceptions that escape their handler also arrive here and are logged
                  // with the same text as a missing ID. The second line carries the exception
                  // itself.
                  Logger.Write(string.Format("Can't find {0} SV in this object", data), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                  Logger.Write(e.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                  BaseObject.dumpStack();

              }
             
             
              // Always returns 0, whatever the outcome; errors go only to the log.
              return 0;
          }

         /// <summary>
         /// Handlers take the state-variable ID that the message addressed.
         /// </summary>
         public delegate void CommandHandler(ushort SvID);

       
          /// <summary>
          /// Applies the external talkback trim to talkback channel 1. When the change came from
          /// outside, it first spoofs the trim to TalkBackGainSvID on that channel, then echoes,
          /// then passes the same value to Ext_TalkBackGain.
          /// </summary>
          public void Ext_TB_TrimFunction(ushort data)
          {
              // Index 1 is the external talkback channel; index 0 is used for internal talkback.
              // With no channel the trim is neither echoed nor applied.
              if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[1] != null)
              {
                  InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[1];
                  if (SavedRxHandle != Handle)
                  {


                      // SetServer gets the channel's own handle in both handle positions. The trim
                      // is loaded before SpoofData and SendSpoof run, in that order.
                      // Talkback_levelFunction repeats this sequence on channel 0.
                      SpoofGain spoofGain = new SpoofGain(ic);
                      spoofGain.SetServer(ic.Handle, TalkBackGainSvID, ic.Handle);
                      spoofGain.Data = Ext_TB_Trim_Sv.Data;
                      spoofGain.SpoofData();
                      spoofGain.SendSpoof();
                  }


                  // The echo goes out whether or not the change came from this object.
                  Ext_TB_Trim_Sv.NotifySubscriber();

                  // Applied last, after the echo, so the console already shows the new trim if
                  // Ext_TalkBackGain throws. This handler has no catch, so that exception reaches
                  // the catch in EntryPointMessage.
                  ic.Ext_TalkBackGain(Ext_TB_Trim_Sv.Data);
              }
          }

        /// <summary>
        /// Lets other objects reach any mapped state variable by ID, handled or not. Only SvMap is
        /// searched, so no handler ever runs from here.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars returnSv;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs) SvNumber, out returnSv);
            // An unknown ID returns null after logging, so callers must check for it.
            if (returnSv == null)
            {
                Logger.Write(string.Format("Can't find SV "), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            return returnSv;
        }

        //**************Talkback and external relay switch messages*********************
        public void TalkBackSwitches(ushort SvID)
        {
            try
            {
                StateVars setSV;
                SvMap.TryGetValue((Normal)SvID, out setSV);

                switch (SvID)
                {
                    case (byte)Normal.Talkback_On:
                        // With no internal talkback channel the switch is forced off before the
                        // echo, so the console cannot show talkback on.
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
                        {
                            InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                            // Both branches send the same spoof. The current switch value goes to
                            // the channel's TALK_BACK_ON either way.
                            if (Talkback_On_Sv.Data == DspDriver.Switch_ON)
                            {
                                if (SavedRxHandle != Handle)
                                {
                                    SpoofSwitch spoofSwitch = new SpoofSwitch(ic);
                                    spoofSwitch.SetServer(ic.Handle, (ushort)StateVariablesIds.StateVariableIDs.InputChannelSVs.TALK_BACK_ON,
                                                          ic.Handle);
                                    spoofSwitch.Data = Talkback_On_Sv.Data;
                                    spoofSwitch.SpoofData();
                                    spoofSwitch.SendSpoof();
                                }
                            }
                            else
                            {
                                if (SavedRxHandle != Handle)
                                {
                                    SpoofSwitch spoofSwitch = new SpoofSwitch(ic);
                                    spoofSwitch.SetServer(ic.Handle, (ushort)StateVariablesIds.StateVariableIDs.InputChannelSVs.TALK_BACK_ON,
                                                          ic.Handle);
                                    spoofSwitch.Data = Talkback_On_Sv.Data;
                                    spoofSwitch.SpoofData();
                                    spoofSwitch.SendSpoof();
                                }
                            }
                        }

                        else
                        {
                            Talkback_On_Sv.Data = DspDriver.Switch_OFF;
                        }
  
                        Talkback_On_Sv.NotifySubscriber();
                        break;
                    // The internal switch to phones passes TB_to_Phones_Trim_Sv as the trim, the
                    // same value TB_to_PhonesFunction sends through Ext_TalkBackGain. The switch
                    // state goes as the second argument, and the third argument is true in both
                    // calls.
                    case (byte) Normal.Int_TB_To_Phones_SW:
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
                        {
                            InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                            if (Int_TB_To_Phones_Sv.Data == DspDriver.Switch_ON)
                            {
                                ic.EnableTbtoPhones(TB_to_Phones_Trim_Sv.Data, true, true);
                            }
                            else
                            {
                                ic.EnableTbtoPhones(TB_to_Phones_Trim_Sv.Data, false, true);
                            }
                            // The echo runs only after EnableTbtoPhones returns. If that call
                            // throws, the echo is skipped and this method's catch logs the
                            // exception.
                            Int_TB_To_Phones_Sv.NotifySubscriber();
                        }
                        else
                        {
                            Int_TB_To_Phones_Sv.Data = DspDriver.Switch_OFF;
                            Int_TB_To_Phones_Sv.NotifySubscriber();
                        }
                        break;
                    // Both external cases pass Ext_TB_Trim_Sv as the trim, so these calls receive
                    // whatever external trim is current when the switch is set.
                    case (ushort) Normal.Ext_TB_To_Phones_SW:
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[1] != null)
                        {
                            InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[1];
                            // The external switch lights LIT_SEND while the external channel
                            // exists, and OFF_USED when it does not.
                            ExtSwitchColour.Data = (byte)ConsoleLib.eOnOffStatusColour.LIT_SEND;
                             // Any value other than exactly Switch_ON takes the off branch, where
                             // it is overwritten with Switch_OFF before the echo. A stray byte
                             // such as 2 therefore reaches the console as off.
                             if (Ext_TB_To_Phones_Sv.Data == DspDriver.Switch_ON)
                            {
                                ic.EnableTbtoPhones(Ext_TB_Trim_Sv.Data, true, true);
                            }
                            else
                            {
                                // Off is written again and echoed here, then echoed once more
                                // after the branch, so the console gets the off twice.
                                Ext_TB_To_Phones_Sv.Data = DspDriver.Switch_OFF;
                                Ext_TB_To_Phones_Sv.NotifySubscriber();
                                ic.EnableTbtoPhones(Ext_TB_Trim_Sv.Data, false, true);
                             }
                            Ext_TB_To_Phones_Sv.NotifySubscriber();
                           
                        }
                        else
                        {
                            Ext_TB_To_Phones_Sv.Data = DspDriver.Switch_OFF;
                            Ext_TB_To_Phones_Sv.NotifySubscriber();
                            ExtSwitchColour.Data = (byte)ConsoleLib.eOnOffStatusColour.OFF_USED;
                        }
                        // The colour is echoed once, after either branch has set it.
                        ExtSwitchColour.NotifySubscriber();
                        break;
                    // Same steps as the phones case, using EnableTbtoMonitors on channel 1. A
                    // value other than Switch_ON is again forced to Switch_OFF before the echo.
                    // Both external routes write the one shared colour state variable.
                    case (ushort) Normal.Ext_TB_To_Monitor_SW:
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[1] != null)
                        {
                            InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[1];
                            ExtSwitchColour.Data = (byte)ConsoleLib.eOnOffStatusColour.LIT_SEND;

                            if (Ext_TB_To_Monitor_Sv.Data == DspDriver.Switch_ON)
                            {
                                ic.EnableTbtoMonitors(Ext_TB_Trim_Sv.Data, true, true);
                            }
                            else
                            {
                                Ext_TB_To_Monitor_Sv.Data = DspDriver.Switch_OFF;
                                Ext_TB_To_Monitor_Sv.NotifySubscriber();
                                ic.EnableTbtoMonitors(Ext_TB_Trim_Sv.Data, false, true);
                            }
                            Ext_TB_To_Monitor_Sv.NotifySubscriber();
                        }
                        else
                        {
                            Ext_TB_To_Monitor_Sv.Data = DspDriver.Switch_OFF;
                            Ext_TB_To_Monitor_Sv.NotifySubscriber();
                            ExtSwitchColour.Data = (byte)ConsoleLib.eOnOffStatusColour.OFF_USED;
                        }
                        ExtSwitchColour.NotifySubscriber();
                        break;
                }
            }
          
            catch (Exception ex)
            {
               Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
               BaseObject.dumpStack();
           }
            
        }

        //**************Monitor Control messages*********************
        public void LCR_FaderFunction(ushort data)
        {
            try
            {
                // With no mix channels there are no output channels to route to, so nothing is
                // sent or echoed.
                if (MaxMixChannels == 0)
                    return;
                StateVars getSV;
                SvMap.TryGetValue((Normal)data, out getSV);
                getSV.NotifySubscriber();
                BaseObject tempObject;
                AudioDevice ad = (AudioDevice)MyDeviceManager;
                // The three LCR outputs are looked up by scroll order 0 to 2 and all get the same
                // level trim in one reused message, with only DestHandle changed.
                ad.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(0), out tempObject);
                OutputChannel SCR_LFTChannel = (OutputChannel)tempObject;

                ad.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(1), out tempObject);
                OutputChannel SCR_CENTERChannel = (OutputChannel)tempObject;

                ad.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(2), out tempObject);
                OutputChannel SCR_RIGHTChannel = (OutputChannel)tempObject;
                // DataFloat carries the gain, and one DataMsg goes to all three outputs. A fader
                // at -10, for example, gives each of the three outputs -10 under LevelTrimSvID.
                DataMsg SetMsg = new DataMsg
                {
                    DataFloat = ((StateVarsGain)getSV).Data,
                    DestHandle = SCR_LFTChannel.Handle,
                    DestServerID = Message.eServerIDs.NULL_SERVER_ID,
                    SrcHandle = Handle,
                    SvParamID = LevelTrimSvID,
                    SourceServerID = Message.eServerIDs.NULL_SERVER_ID
                };
                SCR_LFTChannel.EntryPointMessage(SetMsg);
                SetMsg.DestHandle = SCR_CENTERChannel.Handle;
                SCR_CENTERChannel.EntryPointMessage(SetMsg);
                SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
                SCR_RIGHTChannel.EntryPointMessage(SetMsg);

            }
            catch (Exception ex)
            {
                Logger.Write(ex, GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();
            }
        }         
        /// <summary>
        /// Sends the LCR switch byte to the three scroll-order outputs. Switches travel as a
        /// one-byte DataBlock, while the fader handlers use DataFloat. The echo, the lookups and
        /// the failure handling follow LCR_FaderFunction.
        /// </summary>
        public void LCR_OnFunction(ushort data)
        {
            try
            {
                if (MaxMixChannels == 0)
                    return;
                StateVars getSV;
                SvMap.TryGetValue((Normal)data, out getSV);
                getSV.NotifySubscriber();
                BaseObject tempObject;
                AudioDevice ad = (AudioDevice)MyDeviceManager;
                ad.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(0), out tempObject);
                OutputChannel SCR_LFTChannel = (OutputChannel)tempObject;

                ad.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(1), out tempObject);
                OutputChannel SCR_CENTERChannel = (OutputChannel)tempObject;

                ad.ObjectNameMap.TryGetValue(getScrollOrderOutputChannelNames(2), out tempObject);
                OutputChannel SCR_RIGHTChannel = (OutputChannel)tempObject;
                DataMsg SetMsg = new DataMsg();

                byte[] DataTempArray = new byte[1];
                DataTempArray[0] = ((StateVarsSwitch)getSV).Data;
                SetMsg.DataBlock = DataTempArray;

                SetMsg.DestHandle = SCR_LFTChannel.Handle;
                SetMsg.DestServerID = Message.eServerIDs.NULL_SERVER_ID;
                SetMsg.SrcHandle = Handle;
                // The LCR on switch drives the ON parameter of all three scroll-order outputs
                // together.
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.ON; ;
                SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                SCR_LFTChannel.EntryPointMessage(SetMsg);
                SetMsg.DestHandle = SCR_CENTERChannel.Handle;
                SCR_CENTERChannel.EntryPointMessage(SetMsg);
                SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
                SCR_RIGHTChannel.EntryPointMessage(SetMsg);

            }
            catch (Exception ex)
            {
                Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();
            }
        }
         /// <summary>
         /// LCR selection only has its value echoed; no routing is sent from here. Like the other
         /// monitor handlers, it does nothing at all, not even the echo, when there are no mix
         /// channels.
         /// </summary>
         public void LCR_SelFunction(ushort data)
         {
             if (MaxMixChannels == 0)
                 return;
             StateVars getSV;
             SvMap.TryGetValue((Normal)data, out getSV);
             getSV.NotifySubscriber();
         }
         public void LCR_SelStatusFunction(ushort data)
          {
              if (MaxMixChannels == 0)
                  return;
          }

          /// <summary>
          /// Sends one level trim to listen outputs 2, 0 and 1, in that order, after the echo. For
          /// example, with the trim set to -12 and dim on, all three receive -12; turning dim off
          /// then sends Zero_dBs to the same three.
          /// </summary>
          public void MonitorDimFunction(ushort data)               // console says mixer turn the dimming on or off
         {
             try
             {
                 if (MaxMixChannels == 0)
                     return;
                 StateVars getSV;
                 SvMap.TryGetValue((Normal)data, out getSV);
                 getSV.NotifySubscriber();

                 // While internal talkback is on, the dim state is kept in PrevMonitorDim_Sv.
                 if (IntTBOn)
                 {
                     PrevMonitorDim_Sv.Data = MonitorDim_SW_Sv.Data;
                 }
                 BaseObject tempObject;
                 AudioDevice ad = (AudioDevice)MyDeviceManager;
                 // In SystemListenChannelNames, index 2 is the centre or wedge output, 0 and 1 are
                 // left and right, and 3 and 4 are the phones.
                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out tempObject);
                 OutputChannel SCR_CenterChannel = (OutputChannel)tempObject;
                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[0], out tempObject);
                 OutputChannel SCR_LftChannel = (OutputChannel)tempObject;
                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[1], out tempObject);
                 OutputChannel SCR_RgtChannel = (OutputChannel)tempObject;

                 // In either branch, only DestHandle differs between the three sends. SvParamID
                 // and the value are written again before each one.
                 DataMsg SetMsg = new DataMsg
                     {
                         DestServerID = Message.eServerIDs.NULL_SERVER_ID,
                         SrcHandle = Handle
                     };
                 // Any value other than Switch_OFF counts as dim on. Dim on sends the dim trim as
                 // a level trim to all three listen channels, and dim off sends Zero_dBs.
                 if (((StateVarsSwitch)getSV).Data != DspDriver.Switch_OFF)             
                                                                     
                 {
                     SetMsg.DestHandle = SCR_CenterChannel.Handle;
                     SetMsg.SvParamID = LevelTrimSvID;
                     SetMsg.DataFloat = MonitorDimTrimSv.Data;
                     SCR_CenterChannel.EntryPointMessage(SetMsg);
                     SetMsg.DestHandle = SCR_LftChannel.Handle;
                     SetMsg.SvParamID = LevelTrimSvID;
                     SetMsg.DataFloat = MonitorDimTrimSv.Data;
                     SCR_LftChannel.EntryPointMessage(SetMsg);
                     SetMsg.DestHandle = SCR_RgtChannel.Handle;
                     SetMsg.SvParamID = LevelTrimSvID;
                     SetMsg.DataFloat = MonitorDimTrimSv.Data;
                     SCR_RgtChannel.EntryPointMessage(SetMsg);

                 }
                 else
                 {
                     SetMsg.DestHandle = SCR_CenterChannel.Handle;
                     SetMsg.SvParamID = LevelTrimSvID;
                     SetMsg.DataFloat = DspDriver.Zero_dBs;
                     SCR_CenterChannel.EntryPointMessage(SetMsg);
                     SetMsg.DestHandle = SCR_LftChannel.Handle;
                     SetMsg.SvParamID = LevelTrimSvID;
                     SetMsg.DataFloat = DspDriver.Zero_dBs;
                     SCR_LftChannel.EntryPointMessage(SetMsg);
                     SetMsg.DestHandle = SCR_RgtChannel.Handle;
                     SetMsg.SvParamID = LevelTrimSvID;
                     SetMsg.DataFloat = DspDriver.Zero_dBs;
                     SCR_RgtChannel.EntryPointMessage(SetMsg);
                 }
             }
             catch (Exception ex)
             {
                 Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                 BaseObject.dumpStack();
             }
         }          
         /// <summary>
         /// Sets LEVEL on listen outputs 0 and 1 from the fader gain through one reused message.
         /// Dim uses LevelTrimSvID instead, so the two handlers write different parameters on the
         /// same outputs.
         /// </summary>
         public void MonitorLR_FaderFunction(ushort data)
         {
             try
             {
                 if (MaxMixChannels == 0)
                     return;
                 StateVars getSV;
                 SvMap.TryGetValue((Normal)data, out getSV);
                 getSV.NotifySubscriber();
                 BaseObject tempObject;
                 AudioDevice ad = (AudioDevice)MyDeviceManager;
                 // The LR fader sets LEVEL on listen outputs 0 and 1 only; the centre has its own
                 // wedge fader.
                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[0], out tempObject);
                 OutputChannel SCR_LFTChannel = (OutputChannel)tempObject;

                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[1], out tempObject);
                 OutputChannel SCR_RIGHTChannel = (OutputChannel)tempObject;
                 DataMsg SetMsg = new DataMsg
                     {
                         DataFloat = ((StateVarsGain)getSV).Data,
                         DestHandle = SCR_LFTChannel.Handle,
                         DestServerID = Message.eServerIDs.NULL_SERVER_ID,
                         SrcHandle = Handle,
                         SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.LEVEL,
                         SourceServerID = Message.eServerIDs.NULL_SERVER_ID
                     };
                 SCR_LFTChannel.EntryPointMessage(SetMsg);
                 SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
                 SCR_RIGHTChannel.EntryPointMessage(SetMsg);
             }
             catch(Exception ex)
             {
                 Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                 BaseObject.dumpStack();
             }

         }

         /// <summary>
         /// Switches mono check on the two mix outputs. Example: with the LR source on, no solo and
         /// mono off, an on request passes both gates, sets MonoChk and sends Switch_ON in all
         /// eight gain messages. An on request while the LR source is off is answered with an off
         /// echo and no routing.
         /// </summary>
         public void MonitorMonoChkFunction(ushort data)
         {
             try
             {
                 if (MaxMixChannels == 0)
                     return;
                 StateVars getSV;
                 SvMap.TryGetValue((Normal)data, out getSV);
                 
                 // Mono check is refused while the LR source is off or solos are being monitored,
                 // unless mono is already on. The console is told the switch is off and nothing is
                 // routed.
                 if (((MonitorSourceLR_Sv.Data == DspDriver.Switch_OFF) && !MonoChk) || (SolosMonitoring && !MonoChk)) //monitoring is not on
                 {
                     ((StateVarsSwitch)getSV).Data = DspDriver.Switch_OFF;
                     getSV.NotifySubscriber();
                     return;
                 }

                 // When the LR source was turned off with mono still on, the request is forced off
                 // so the code below takes the restore path and MonoChk is cleared.
                 if ((MonitorSourceLR_Sv.Data == DspDriver.Switch_OFF) && (MonoChk))  //monitoring is off but the mono is on
                 {
                     ((StateVarsSwitch)getSV).Data = DspDriver.Switch_OFF;
                 }
                 // From here on the echo carries the value that will actually be routed, which may
                 // be the off forced just above.
                 getSV.NotifySubscriber();
                 BaseObject tempObject;
                 AudioDevice ad = (AudioDevice)MyDeviceManager;
                 // Mono works on mix outputs 0 and 1 from SystemMixChannelNames, not on the listen
                 // outputs that dim and the faders use.
                 ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[0], out tempObject);
                 OutputChannel MIX1Channel = (OutputChannel)tempObject;

                 ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[1], out tempObject);
                 OutputChannel MIX2Channel = (OutputChannel)tempObject;

                 DataMsg SetMsg = new DataMsg
                     {
                         DestServerID = Message.eServerIDs.NULL_SERVER_ID,
                         SrcHandle = Handle
                     };

                 // The byte is taken after the gates, so a request forced off by the second gate
                 // is routed as off.
                 byte[] DataTempArray = new byte[1];
                 DataTempArray[0] = ((StateVarsSwitch)getSV).Data;
                 SetMsg.DataBlock = DataTempArray;

                 // Mono on writes Monitors_On_Mono_Trim into the trim state variables of both mix
                 // channels and sends the switch byte to all four cross-gain IDs on each, so each
                 // side also carries the other.
                 if (((StateVarsSwitch)getSV).Data == DspDriver.Switch_ON)
                 {
                     // On each mix output, a trim state variable is written just before one gain
                     // message: DELAY_TRIM before MIX_CHAN_1_GAIN, DELAY_TRIM_BM before
                     // MIX_CHAN_2_GAIN, BALANCE_TRIM before MIX_CHAN_1_BM_GAIN and BALANCE_TRIM_BM
                     // before MIX_CHAN_2_BM_GAIN. Every message in this branch carries the request
                     // byte set once above.
                     MonoChk = true;
                     StateVarsGain tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM_BM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM_BM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM_BM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM_BM);
                     tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);
                 }

                 else
                 {
                     // Mono off sets the trims back to Zero_dBs and sends a fixed pattern instead
                     // of the request. MIX_CHAN_1 gains get ON for channel 1 and OFF for channel
                     // 2, and MIX_CHAN_2 gains the reverse, which gives plain left and right.
                     MonoChk = false;
                     // The off path writes Zero_dBs to the same four trim state variables on each
                     // mix output, in the same pairing and order as the on path. The trims
                     // therefore end at zero whichever pattern was last sent.
                     StateVarsGain tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     // DataTempArray is the same array held by SetMsg.DataBlock, so each write
                     // here changes the byte every later send carries. Each step must set it again
                     // before it sends.
                     DataTempArray[0] = DspDriver.Switch_ON;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM_BM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     DataTempArray[0] = DspDriver.Switch_OFF;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     DataTempArray[0] = DspDriver.Switch_OFF;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM_BM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     DataTempArray[0] = DspDriver.Switch_ON;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     DataTempArray[0] = DspDriver.Switch_ON;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX1Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM_BM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     DataTempArray[0] = DspDriver.Switch_OFF;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX1Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX1Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     DataTempArray[0] = DspDriver.Switch_OFF;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);

                     tempGain = (StateVarsGain)MIX2Channel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM_BM);
                     tempGain.Data = DspDriver.Zero_dBs;
                     DataTempArray[0] = DspDriver.Switch_ON;
                     SetMsg.DataBlock = DataTempArray;
                     SetMsg.DestHandle = MIX2Channel.Handle;
                     SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
                     SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                     MIX2Channel.EntryPointMessage(SetMsg);
                 }
             }
            catch (Exception ex)
            {
                Logger.Write(ex, GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();
            }
         }                  
         public void MonitorOnFunction(ushort data)
         {
             try
             {
                 if (MaxMixChannels == 0)
                     return;
                 StateVars getSV;
                 SvMap.TryGetValue((Normal)data, out getSV);
                 // The echo goes out before routing, so the console shows the new state even if a
                 // lookup below throws.
                 getSV.NotifySubscriber();
                 BaseObject tempObject;
                 AudioDevice ad = (AudioDevice)MyDeviceManager;
                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[0], out tempObject);
                 OutputChannel SCR_LFTChannel = (OutputChannel)tempObject;

                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[1], out tempObject);
                 OutputChannel SCR_RIGHTChannel = (OutputChannel) tempObject;
                 // One DataMsg serves every send here. The centre send below keeps the PAD ID and
                 // the switch byte and changes only DestHandle.
                 DataMsg SetMsg = new DataMsg();

                 byte[] DataTempArray = new byte[1];
                 DataTempArray[0] = ((StateVarsSwitch) getSV).Data;
                 SetMsg.DataBlock = DataTempArray;

                 SetMsg.DestHandle = SCR_LFTChannel.Handle;
                 SetMsg.DestServerID = Message.eServerIDs.NULL_SERVER_ID;
                 SetMsg.SrcHandle = Handle;
                 // The monitor on switch goes to the PAD parameter on the left and right listen
                 // outputs.
                 SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.PAD;
                 SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                 SCR_LFTChannel.EntryPointMessage(SetMsg);

                 SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
                 SCR_RIGHTChannel.EntryPointMessage(SetMsg);

                 // Only this console type also switches the centre listen output with the
                 // monitors; on others the centre follows Wedge_On alone.
                 if (DALRIVIK_Consoletype == eDALRIVIK_ConsoleType.ASPEN)
                 {
                     ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out tempObject);
                     OutputChannel SCR_CntrChannel = (OutputChannel)tempObject;

                     SetMsg.DestHandle = SCR_CntrChannel.Handle;
                     SCR_CntrChannel.EntryPointMessage(SetMsg);
                 }

             }
             catch (Exception ex)
             {
                 Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                 BaseObject.dumpStack();
             }
         }

         /// <summary>
         /// Turns listen output 2 on or off through its PAD parameter. On the ASPEN console type
         /// MonitorOnFunction writes the same parameter, so whichever of the two handlers runs last
         /// decides the centre output's PAD.
         /// </summary>
         public void WedgeOnFunction(ushort data)
         {
             try
             {
                 if (MaxMixChannels == 0)
                     return;

                 StateVars getSV;
                 SvMap.TryGetValue((Normal)data, out getSV);
                 getSV.NotifySubscriber();

                 BaseObject tempObject;
                 AudioDevice ad = (AudioDevice)MyDeviceManager;
                 // The wedge uses listen output 2, the same output that MonitorOnFunction also
                 // switches on the one console type.
                 ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out tempObject);
                 OutputChannel SCR_CntrChannel = (OutputChannel)tempObject;

                 DataMsg SetMsg = new DataMsg();
                 byte[] DataTempArray = new byte[1];
                 DataTempArray[0] = ((StateVarsSwitch)getSV).Data;
                 SetMsg.DataBlock = DataTempArray;
                 SetMsg.DestServerID = Message.eServerIDs.NULL_SERVER_ID;
                 SetMsg.SrcHandle = Handle;
                 SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.PAD;
                 SetMsg.DestHandle = SCR_CntrChannel.Handle;
                 SCR_CntrChannel.EntryPointMessage(SetMsg);
             }
             catch (Exception ex)
             {
                 Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                 BaseObject.dumpStack();
             }
         }           
         /// <summary>
         /// Routes the centre source on the centre mix output, index 2 of SystemMixChannelNames,
         /// not on listen output 2. The switch byte goes out five times, as MIX_CHAN_1_GAIN,
         /// OUTPUT_PAD, MIX_CHAN_2_GAIN, MIX_CHAN_1_BM_GAIN and MIX_CHAN_2_BM_GAIN. The trims are
         /// written the same way for on and for off.
         /// </summary>
         public void MonitorSourceCFunction(ushort data)
         {
             try
             {
                 if (MaxMixChannels == 0)
                     return;
                 StateVars getSV;
                 SvMap.TryGetValue((Normal)data, out getSV);
                 getSV.NotifySubscriber();
                 // Same rule as the LR source: the echo goes out but the centre routing waits
                 // until solo monitoring ends.
                 if (SolosMonitoring) return; //Don't allow changes on solo monitoring
                 BaseObject tempObject;
                 AudioDevice ad = (AudioDevice)MyDeviceManager;
                 // This is the output that SwitchMonitorToSoloBus switches off while solos are
                 // monitored, so a solo overrides this routing until it is replayed.
                 ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[2], out tempObject);
                 OutputChannel SCR_CntrChannel = (OutputChannel)tempObject;

                 DataMsg SetMsg = new DataMsg();
                 byte[] DataTempArray = new byte[1];
                 DataTempArray[0] = ((StateVarsSwitch)getSV).Data;
                 SetMsg.DataBlock = DataTempArray;
                 SetMsg.DestHandle = SCR_CntrChannel.Handle;
                 SetMsg.DestServerID = Message.eServerIDs.NULL_SERVER_ID;
                 SetMsg.SrcHandle = Handle;
                 // The trim state variables are set before the switch messages, because those
                 // messages carry only the on or off byte.
                 StateVarsGain tempGain = (StateVarsGain)SCR_CntrChannel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM);
                 tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                 tempGain = (StateVarsGain)SCR_CntrChannel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.DELAY_TRIM_BM);
                 tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                 // The centre's pad trim is set to Zero_dBs, while MonitorSourceLRFunction writes
                 // Monitors_On_Mono_Trim into the pad trims of the left and right mix outputs.
                 tempGain = (StateVarsGain)SCR_CntrChannel.getSV(OutputPadTrimSvID);
                 tempGain.Data = DspDriver.Zero_dBs;
                 SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
                 SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                 SCR_CntrChannel.EntryPointMessage(SetMsg);
                 SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.OUTPUT_PAD;
                 SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                 SCR_CntrChannel.EntryPointMessage(SetMsg);
                 SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
                 SetMsg.DestHandle = SCR_CntrChannel.Handle;
                 SCR_CntrChannel.EntryPointMessage(SetMsg);
                 tempGain = (StateVarsGain)SCR_CntrChannel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM);
                 tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                 tempGain = (StateVarsGain)SCR_CntrChannel.getSV((ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.BALANCE_TRIM_BM);
                 tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
                 SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
                 SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                 SCR_CntrChannel.EntryPointMessage(SetMsg);
                 SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
                 SetMsg.DestHandle = SCR_CntrChannel.Handle;
                 SCR_CntrChannel.EntryPointMessage(SetMsg);

             }
             catch (Exception ex)
             {
                 Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                 BaseObject.dumpStack();
             }
         }

         /// <summary>
         /// Routes the LR source on mix outputs 0 and 1. It has no catch, so an exception reaches
         /// EntryPointMessage or, when SwitchMonitorToSoloBus replays it, that method's caller.
         /// Each output gets only its own side: output 0 gets MIX_CHAN_1_GAIN, OUTPUT_PAD and
         /// MIX_CHAN_1_BM_GAIN, and output 1 the MIX_CHAN_2 counterparts with OUTPUT_PAD.
         /// </summary>
         public void MonitorSourceLRFunction(ushort data)
         {
             if (MaxMixChannels == 0)
                 return;
             StateVars getSV;
             SvMap.TryGetValue((Normal)data, out getSV);

             // Turning the LR source off, or any change while solos are monitored, clears mono
             // check first so the mono routing is undone before the source changes.
             if ((((StateVarsSwitch)getSV).Data == DspDriver.Switch_OFF) || SolosMonitoring)
             {
                 // Example: with mono on, turning the LR source off writes off here.
                 // MonitorMonoChkFunction then sees the source off with MonoChk true, takes its
                 // restore path and clears MonoChk before the OFF byte below goes to the mix
                 // gains. The mono switch is echoed here and again inside that handler.
                 MonitorMonoChk_Sv.Data = DspDriver.Switch_OFF;
                 MonitorMonoChk_Sv.NotifySubscriber();
                 MonitorMonoChkFunction((byte)Normal.Monitor_Mono_Chk);
             }
             // The source echo follows any mono clearing, so the console sees the mono switch go
             // off before the source change.
             getSV.NotifySubscriber();

             // The console still gets the echo above, but routing is left alone while solos are
             // monitored; SwitchMonitorToSoloBus replays this handler once solo ends.
             if (SolosMonitoring) return; //Don't allow changes on solo monitoring
             BaseObject tempObject;
             AudioDevice ad = (AudioDevice)MyDeviceManager;
             ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[0], out tempObject);
             OutputChannel MixChannel1 = (OutputChannel)tempObject;

             ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[1], out tempObject);
             OutputChannel MixChannel2 = (OutputChannel)tempObject;

             ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[2], out tempObject);
             OutputChannel CenterChannel = (OutputChannel)tempObject;

             

             // The sends alternate between the two outputs: gain and pad on output 0, gain and pad
             // on output 1, then the two BM gains. SourceServerID is set once and kept for the
             // later sends.
             DataMsg SetMsg = new DataMsg();
             byte[] DataTempArray = new byte[1];
             DataTempArray[0] = ((StateVarsSwitch)getSV).Data;
             SetMsg.DataBlock = DataTempArray;
             SetMsg.DestHandle = MixChannel1.Handle;
             SetMsg.DestServerID = Message.eServerIDs.NULL_SERVER_ID;
             SetMsg.SrcHandle = Handle;
             // The pad trim is written to the state variable before the OUTPUT_PAD messages below,
             // which send only the switch byte.
             StateVarsGain tempGain = (StateVarsGain)MixChannel1.getSV(OutputPadTrimSvID);
                 tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
             tempGain = (StateVarsGain)MixChannel2.getSV(OutputPadTrimSvID);
                 tempGain.Data = DspDriver.Monitors_On_Mono_Trim;
             SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
             SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
             MixChannel1.EntryPointMessage(SetMsg);
             SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.OUTPUT_PAD;
             SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
             MixChannel1.EntryPointMessage(SetMsg);
             SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
             SetMsg.DestHandle = MixChannel2.Handle;
             MixChannel2.EntryPointMessage(SetMsg);
             SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.OUTPUT_PAD;
             SetMsg.DestHandle = MixChannel2.Handle;
             MixChannel2.EntryPointMessage(SetMsg);
             SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
             SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
             MixChannel1.EntryPointMessage(SetMsg);
             SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
             SetMsg.DestHandle = MixChannel2.Handle;
             MixChannel2.EntryPointMessage(SetMsg);
         }              
         /// <summary>
         /// Sets LEVEL on listen output 2 alone from the wedge fader gain. There is no catch, so a
         /// missing output name throws into EntryPointMessage's catch after the echo.
         /// </summary>
         public void MonitorWedge_FaderFunction(ushort data)
         {
             if (MaxMixChannels == 0)
                 return;
             StateVars getSV;
             SvMap.TryGetValue((Normal)data, out getSV);
             getSV.NotifySubscriber();
             BaseObject tempObject;
             AudioDevice ad = (AudioDevice)MyDeviceManager;
             ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[2], out tempObject);
             OutputChannel SCR_CntrChannel = (OutputChannel)tempObject;
             DataMsg SetMsg = new DataMsg
                 {
                     DataFloat = ((StateVarsGain)getSV).Data,
                     DestHandle = SCR_CntrChannel.Handle,
                     DestServerID = Message.eServerIDs.NULL_SERVER_ID,
                     SrcHandle = Handle,
                     SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.LEVEL,
                     SourceServerID = Message.eServerIDs.NULL_SERVER_ID
                 };

             SCR_CntrChannel.EntryPointMessage(SetMsg);

         }               
         /// <summary>
         /// The guard comes first, so with no mix channels the new trim is neither echoed, replayed
         /// nor saved. Otherwise it is echoed, dim is replayed, and the trim is stored through
         /// UpdateSingleUserOption under the Monitor_Dim_Trim ID.
         /// </summary>
         public void MonitorDimTrimFunction(ushort data)
          {
              //set the active trim value;
              if (MaxMixChannels == 0)
                  return;

              MonitorDimTrimSv.NotifySubscriber();
              // A new dim trim is applied at once by replaying the dim switch, so it takes effect
              // only while dim is on; off still sends Zero_dBs.
              MonitorDimFunction((byte)Normal.Monitor_Dim_SW);
               ((AudioDevice)MyDeviceManager).UserOptions.UpdateSingleUserOption((byte)Normal.Monitor_Dim_Trim, 
                  MonitorDimTrimSv.Data, true);
            }                     

         /// <summary>
         /// Runs without the mix-channel guard that the dim trim has. The trim is echoed, stored as
         /// a user option under the PFL_Trim ID, and then UpdatePFLTrim is called on each of the
         /// MaxInputChannels input channels found by name.
         /// </summary>
         public void PFLTrimFunction(ushort data)
         {
             PFLTrimSv.NotifySubscriber();
             ((AudioDevice)MyDeviceManager).UserOptions.UpdateSingleUserOption((byte) Normal.PFL_Trim, 
                 PFLTrimSv.Data, true);


             // Every input channel reads the new PFL trim again; a name missing from ObjectNameMap
             // leaves bo null and throws, since this method has no catch.
             for (int ich = 0; ich < MaxInputChannels; ich++)
             {
                 BaseObject bo;
                 ((AudioDevice)MyDeviceManager).ObjectNameMap.TryGetValue(SystemInputChannelNames[ich], out bo);
                 InputChannel tmpInCh = ((InputChannel)bo);
                 // Channels are updated in index order, so a failure at one channel leaves every
                 // later channel without the call, and the exception goes to EntryPointMessage's
                 // catch.
                 tmpInCh.UpdatePFLTrim();
             }
         }

         #region Mute All Functions

         public void MUTE_ALL_Function(ushort data)
         {
             StateVars getSV;
             SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)data, out getSV);
             // Only the echo is sent; no mute routing is done here.
             getSV.NotifySubscriber(); //only notifying after service as no generic muting method exists yet
         }

         #endregion

         #region Talk To Buses Functions

         /// <summary>
         /// getSV here is the device's own TalkToBusesGroupSv, mapped in the constructor. The bytes
         /// decoded from the console therefore land in the same array that processTalkToBusesStatus
         /// receives below.
         /// </summary>
         public void TalkToBusesGroup_Function(ushort data)
         {
             StateVars getSV;
             SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MonitorControlIDs)data, out getSV);
             getSV.NotifySubscriber();
             // The group is pushed to the talkback channel only while talk to buses is on, but the
             // echo is sent whenever the channel exists.
             if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
             {
                 Talk_To_Buses_Sv.NotifySubscriber();
                 if (Talk_To_Buses_Sv.Data == DspDriver.Switch_ON)
                 {
                     InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                     ic.processTalkToBusesStatus(((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data);
                 }
             }
         }       

         #endregion

         #region Room Monitoring Switching Functions

         /// <summary>
         /// Sends the phones switch byte as PAD to listen outputs 3 and 4 through one message,
         /// changing only DestHandle between the two sends.
         /// </summary>
         public void PhonesOnFunction(ushort data)
          {
              StateVars getSV;
              SvMap.TryGetValue((Normal)data, out getSV);
              getSV.NotifySubscriber();
              BaseObject tempObject;
              AudioDevice ad = (AudioDevice)MyDeviceManager;
              // Phones use listen outputs 3 and 4; these handlers have no MaxMixChannels guard and
              // no catch.
              ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[3], out tempObject);
              OutputChannel SCR_LFTChannel = (OutputChannel)tempObject;
              ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[4], out tempObject);
              OutputChannel SCR_RIGHTChannel = (OutputChannel)tempObject;

              DataMsg SetMsg = new DataMsg();
              byte[] DataTempArray = new byte[1];
              DataTempArray[0] = ((StateVarsSwitch)getSV).Data;
              SetMsg.DataBlock = DataTempArray;
              SetMsg.DestHandle = SCR_LFTChannel.Handle;
              SetMsg.DestServerID = Message.eServerIDs.NULL_SERVER_ID;
              SetMsg.SrcHandle = Handle;
              SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.PAD;
              SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
              SCR_LFTChannel.EntryPointMessage(SetMsg);
              SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
              SCR_RIGHTChannel.EntryPointMessage(SetMsg);
          }         
         /// <summary>
         /// Same two outputs as the phones switch, with the fader gain carried in DataFloat as
         /// LEVEL.
         /// </summary>
         public void Phones_FaderFunction(ushort data)
         {
             StateVars getSV;
             SvMap.TryGetValue((Normal)data, out getSV);
             getSV.NotifySubscriber();
             BaseObject tempObject;
             AudioDevice ad = (AudioDevice)MyDeviceManager;
             ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[3], out tempObject);
             OutputChannel SCR_LFTChannel = (OutputChannel)tempObject;
             ad.ObjectNameMap.TryGetValue(SystemListenChannelNames[4], out tempObject);
             OutputChannel SCR_RIGHTChannel = (OutputChannel)tempObject;

             DataMsg SetMsg = new DataMsg
                 {
                     DataFloat = ((StateVarsGain)getSV).Data,
                     DestHandle = SCR_LFTChannel.Handle,
                     DestServerID = Message.eServerIDs.NULL_SERVER_ID,
                     SrcHandle = Handle,
                     SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.LEVEL,
                     SourceServerID = Message.eServerIDs.NULL_SERVER_ID
                 };
             SCR_LFTChannel.EntryPointMessage(SetMsg);
             SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
             SCR_RIGHTChannel.EntryPointMessage(SetMsg);
         }

         #endregion

         #region Solos  Functions

         /// <summary>
         /// Echoes the switch, then asks the device to clear solos through MasterSoloClear, passing
         /// the SOLO_CLEAR value cast to the device's ID enum. The switch value is not checked, so
         /// an off set also clears.
         /// </summary>
         public void SoloClearSwitchFunction(ushort data)
         {
             StateVars getSV;
             SvMap.TryGetValue((Normal)data, out getSV);
             getSV.NotifySubscriber();
            
            
             // Parent, not MyDeviceManager, is used as the AudioDevice here, so this object must
             // be parented to the device.
             AudioDevice ad = (AudioDevice)Parent;
             ad.MasterSoloClear((StateVariablesIds.StateVariableIDs.AudioDeviceIDs) EngCtl.NetworkSvEnumerations.eAudioDevice.SOLO_CLEAR);
         }

         /// <summary>
         /// S_I_P only has its value echoed; nothing is routed.
         /// </summary>
         public void S_I_P_Function(ushort data)
         {
             StateVars getSV;
             SvMap.TryGetValue((Normal)data, out getSV);
             getSV.NotifySubscriber();
         }          
         /// <summary>
         /// Talkback level applies to channel 0. Example: with four output buses, bus 2 soloed and
         /// talk to buses off, only AdjustTalkBackGain(2) runs. With talk to buses on, it runs for
         /// buses 0 to 3.
         /// </summary>
         public void Talkback_levelFunction(ushort data)
         {
             StateVars getSV;
             SvMap.TryGetValue((Normal)data, out getSV);
             // The level is neither echoed nor applied while no internal talkback channel exists.
             if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null) //Resolved on switch
             {
                 InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];

                 if (SavedRxHandle != Handle) //SpoofCheck
                 {
                     SpoofGain spoofGain = new SpoofGain(ic);
                     spoofGain.SetServer(ic.Handle, TalkBackGainSvID, ic.Handle);
                     spoofGain.Data = Talkback_level_Sv.Data;
                     spoofGain.SpoofData();
                     spoofGain.SendSpoof();
                 }


                 // The echo comes after the spoof and before the bus loop, so a failure inside
                 // AdjustTalkBackGain does not hold back the echo.
                 Talkback_level_Sv.NotifySubscriber();

                 // The gain is adjusted on each bus that is soloed, or on every bus when talk to
                 // buses is on.
                 for (ushort ibus = 0; ibus < ((AudioDevice)MyDeviceManager).OutputBusArray.Length; ibus++)
                 {
                     var outputChnl = ((AudioDevice)MyDeviceManager).OutputBusArray[ibus];
                     // Soloed buses are adjusted even with talk to buses off. Each bus is adjusted
                     // at most once, because the else-if skips the second test when the first one
                     // matched.
                     if (outputChnl.OutputSoloStatus == DspDriver.Switch_ON)
                     {
                         ic.AdjustTalkBackGain(ibus);
                     }
                     else if (Talk_To_Buses_Sv.Data == DspDriver.Switch_ON)
                     {
                         ic.AdjustTalkBackGain(ibus);
                     }
                 }
             }

         }
         #endregion
  
         #region TalkBack Functions

         /// <summary>
         /// Example: with talk to one bus on, turning talk to buses on clears the single-bus switch
         /// and echoes it. It then calls processTalkToBusStatus with off and the all-off global
         /// group, and finally processTalkToBusesStatus with on and the device's group. With no
         /// channel 0 nothing happens, not even the echo.
         /// </summary>
         public void Talk_To_BusesFunction(ushort data)
        {
            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                Talk_To_Buses_Sv.NotifySubscriber();
                // Talk to buses and talk to one bus exclude each other: turning one on turns the
                // other off, echoes it and passes the cleared state to the channel first.
                if (Talk_To_Buses_Sv.Data == DspDriver.Switch_ON)
                {
                    if (Talk_To_Buses_Sv.Data == DspDriver.Switch_ON)
                    {
                        Talk_To_Bus_Sv.Data = DspDriver.Switch_OFF;
                        Talk_To_Bus_Sv.NotifySubscriber();
                        InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                        ic.processTalkToBusStatus(Talk_To_Bus_Sv.Data, TalkToBusesGlobalGroupSv.Data);
                    }
                }
                InputChannel ic1 = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                // The current state is always sent after the exclusion, so the channel ends on
                // this switch's value even when it was turned off.
                ic1.processTalkToBusesStatus(Talk_To_Buses_Sv.Data, ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data);
            }
        }         
        /// <summary>
        /// Mirror image of Talk_To_BusesFunction. Turning talk to one bus on clears talk to buses,
        /// echoes it and sends that cleared state with the all-off global group;
        /// processTalkToBusStatus then gets this switch's value and the device's group. Turning it
        /// off makes only that last call.
        /// </summary>
        public void Talk_To_BusFunction(ushort data)
        {
            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                Talk_To_Bus_Sv.NotifySubscriber();
                if (Talk_To_Bus_Sv.Data == DspDriver.Switch_ON)
                {
                    if (Talk_To_Buses_Sv.Data == DspDriver.Switch_ON) 
                    {
                        Talk_To_Buses_Sv.Data = DspDriver.Switch_OFF;
                        Talk_To_Buses_Sv.NotifySubscriber(); 
                        InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                        // TalkToBusesGlobalGroupSv stays all off after construction, so the
                        // cleared mode goes with an empty bus set.
                        ic.processTalkToBusesStatus(Talk_To_Buses_Sv.Data, TalkToBusesGlobalGroupSv.Data);
                    }
                }
                InputChannel ic1 = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];
                ic1.processTalkToBusStatus(Talk_To_Bus_Sv.Data, ((AudioDevice)MyDeviceManager).TalkToBusesGroupSv.Data);
            }
        } 
        /// <summary>
        /// When channel 0 is missing, the new phones trim is stored but neither echoed nor applied.
        /// EnableTbtoPhones picks it up the next time Int_TB_To_Phones_SW is set.
        /// </summary>
        public void TB_to_PhonesFunction(ushort data)
        {
            if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
            {
                InputChannel ic = ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0];

                TB_to_Phones_Trim_Sv.NotifySubscriber();
                // This trim goes to the internal channel through the same call that
                // Ext_TB_TrimFunction uses on the external one.
                ic.Ext_TalkBackGain(TB_to_Phones_Trim_Sv.Data);
            }
        }

        #endregion

        /// <summary>
        /// Not registered in SvFunctionMap and not called anywhere in this class; its argument is a
        /// switch value, not an ID, and it is the only place SolosMonitoring changes. Entering solo
        /// repeats, with the off byte, every routing message that the LR and centre source handlers
        /// send, on the same three mix outputs.
        /// </summary>
        public void SwitchMonitorToSoloBus(ushort data)
        {
            // With no mix channels, solo monitoring is neither entered nor left, so
            // SolosMonitoring keeps its old value.
            if (MaxMixChannels == 0)
                return;

            BaseObject tempObject;
            AudioDevice ad = (AudioDevice)MyDeviceManager;
            ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[0], out tempObject);
            OutputChannel SCR_LFTChannel = (OutputChannel)tempObject;

            ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[1], out tempObject);
            OutputChannel SCR_RIGHTChannel = (OutputChannel)tempObject;

            ad.ObjectNameMap.TryGetValue(SystemMixChannelNames[2], out tempObject);
            OutputChannel SCR_CntrChannel = (OutputChannel)tempObject;

            DataMsg SetMsg = new DataMsg();
            byte[] DataTempArray = new byte[1];
            DataTempArray[0] = DspDriver.Switch_OFF;
            SetMsg.DataBlock = DataTempArray;
            SetMsg.DestHandle = SCR_LFTChannel.Handle;

            SetMsg.DestServerID = Message.eServerIDs.NULL_SERVER_ID;
            SetMsg.SrcHandle = Handle;
            // Only the exact Switch_ON value enters solo monitoring; any other value leaves it and
            // restores the normal LR and centre source routing.
            if (data == DspDriver.Switch_ON)
            {
                // SolosMonitoring is set before the mono call, yet that call still takes its
                // restore path. MonoChk is true, so neither refusal gate applies, and the request
                // it finds is the Switch_OFF written just before it.
                SolosMonitoring = true;

                // Mono check is cleared before the solo routing is sent, because the mix trims
                // written by the mono path would otherwise stay on the solo feed.
                if (MonoChk)
                {
                    MonitorMonoChk_Sv.Data = DspDriver.Switch_OFF;
                    MonitorMonoChk_Sv.NotifySubscriber();
                    MonitorMonoChkFunction((byte)Normal.Monitor_Mono_Chk);
                }

                // DataTempArray is not changed after being set to Switch_OFF above, and the mono
                // handler builds its own message, so every send in this branch carries the off
                // byte.
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
                SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                SCR_LFTChannel.EntryPointMessage(SetMsg);
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.OUTPUT_PAD;
                SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                SCR_LFTChannel.EntryPointMessage(SetMsg);

                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
                SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
                SCR_RIGHTChannel.EntryPointMessage(SetMsg);
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.OUTPUT_PAD;
                SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
                SCR_RIGHTChannel.EntryPointMessage(SetMsg);

                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_GAIN;
                SetMsg.DestHandle = SCR_CntrChannel.Handle;
                SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                SCR_CntrChannel.EntryPointMessage(SetMsg);
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_GAIN;
                SetMsg.DestHandle = SCR_CntrChannel.Handle;
                SCR_CntrChannel.EntryPointMessage(SetMsg);
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.OUTPUT_PAD;
                SetMsg.DestHandle = SCR_CntrChannel.Handle;
                SCR_CntrChannel.EntryPointMessage(SetMsg);

                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
                SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                SCR_CntrChannel.EntryPointMessage(SetMsg);
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
                SetMsg.DestHandle = SCR_CntrChannel.Handle;
                SCR_CntrChannel.EntryPointMessage(SetMsg);

                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_1_BM_GAIN;
                SetMsg.DestHandle = SCR_LFTChannel.Handle;
                SetMsg.SourceServerID = Message.eServerIDs.NULL_SERVER_ID;
                SCR_LFTChannel.EntryPointMessage(SetMsg);
                SetMsg.SvParamID = (ushort)StateVariablesIds.StateVariableIDs.OutputChannelSVs.MIX_CHAN_2_BM_GAIN;
                SetMsg.DestHandle = SCR_RIGHTChannel.Handle;
                SCR_RIGHTChannel.EntryPointMessage(SetMsg);
            }
            else
            {
                // The flag must be cleared before the two source handlers run, since both return
                // early while SolosMonitoring is true and would leave the solo routing in place.
                SolosMonitoring = false;
                MonitorSourceLRFunction((byte) Normal.Monitor_Source_LR);
                MonitorSourceCFunction((byte) Normal.Monitor_Source_C);
            }
        }

        /// <summary>
        /// Defaults are reset in the dictionary's enumeration order, which Dictionary does not
        /// promise will match the order of the Add calls. The key is passed as a full ushort, with
        /// no byte cast as in SvFunctionMap.
        /// </summary>
        public override void restoreDefaultValues()
        {
            // Only resettable state variables are reset, and each one goes through the restore
            // handling with its own ID.
            foreach (KeyValuePair<Normal, StateVars> entry in SvMap)
            {
                StateVars sv = entry.Value;
                // CopyFromDefault runs before ProcessRestoreDefaultValues, so the restore handling
                // sees the default value already in place.
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)entry.Key, ref sv);
                }
            }
        }
    }
}
