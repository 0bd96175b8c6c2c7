/*
 * Holds one control's user-option state variables (SVs) and turns incoming messages for them into
 * actions on the parent AudioDevice. The constructor registers every SV in SvMap and most of them
 * in SvFunctionMap, both keyed by the MuteGroupUserOptions ID. EntryPointMessage decodes a message
 * into the SV found by that ID. For unsolicited messages it then runs the mapped handler, or
 * notifies the SV's subscribers if there is no handler. Most handlers toggle a matching SV on the
 * parent device, notify it, and copy its value back into the local SV. The global-delay handler
 * instead keeps tap-tempo timing state across calls.
 */
using Galritra.Objects;
using Galritra.Properties;
using GalritraClassLib;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;
using StateVariableIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
   {
   /// <summary>
   /// Both maps are filled only in the constructor, and message dispatch, getSV and
   /// restoreDefaultValues all read from them, so an ID missing from SvMap yields a null SV
   /// everywhere.
   /// </summary>
   public class UserOptionButtonCtl : AudioObject
      {
      /// <summary>
      /// Handler signature for SvFunctionMap; the ushort is the raw SV ID from the message, so one
      /// method such as MutegroupFunction can serve several IDs. The new modifier hides a base
      /// member of the same name.
      /// </summary>
      public new delegate void CommandHandler(ushort SvID);
      /// <summary>
      /// Every key here is also a key of SvMap. Only GlobalDelayStatus and DummySv are registered
      /// without a handler, so unsolicited messages for them just notify subscribers.
      /// </summary>
      public Dictionary<StateVariablesIds.StateVariableIDs.MuteGroupUserOptions, CommandHandler> SvFunctionMap = new Dictionary<StateVariablesIds.StateVariableIDs.MuteGroupUserOptions, CommandHandler>();
      /// <summary>
      /// Dictionary.Add throws on a duplicate key, so two equal IDs in the constructor would make
      /// construction fail.
      /// </summary>
      public Dictionary<StateVariablesIds.StateVariableIDs.MuteGroupUserOptions, StateVars> SvMap = new Dictionary<StateVariablesIds.StateVariableIDs.MuteGroupUserOptions, StateVars>();

      #region sv's
      #region ctl specific SV's

      // Create global delay SV here
      StateVarsSwitch GlobalDelay_UserOptionSv;
      /// <summary>
      /// Written only through UpdateGlobalDelay; it has no handler, so incoming messages for it are
      /// decoded and passed on to subscribers.
      /// </summary>
      private StateVarsSwitch GlobalDelayStatus_Sv;
      public StateVarsSwitch FXWindow_UserOptionSv;
      public StateVarsSwitch FastVcaLeft_UserOptionSv;
      public StateVarsSwitch FastVcaRight_UserOptionSv;
      public StateVarsSwitch GlobalB_UserOptionSv;
      public StateVarsSwitch WavesSmall_UserOptionSv;
      public StateVarsSwitch WavesLarge_UserOptionSv;
      public StateVarsSwitch TalktoBus_UserOptionSv;
      public StateVarsSwitch TalktoBuses_UserOptionSV;
      public StateVarsSwitch LayerWnd_UserOptionSV;
      public StateVarsSwitch FlipButton_UserOptionSV;
      public StateVarsSwitch Last_UserOptionSV;
      public StateVarsSwitch Next_UserOptionSV;
      public StateVarsSwitch GoTo_UserOptionSV;
      /// <summary>
      /// Receives the decoded value that GoTo_UserOptionStatusFunction copies into GoToData.
      /// </summary>
      public StateVarsSwitch GoTo_UserOptionStatusSv;
      public StateVarsSwitch DummySv;
      #endregion
      #region generic SV's

      /// <summary>
      /// The sixteen mute-group SVs are created by field initializers, which run before the
      /// constructor body adds them to SvMap.
      /// </summary>
      StateVarsSwitch MuteGrp9_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp10_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp11_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp12_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp13_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp14_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp15_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp16_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp1_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp2_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp3_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp4_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp5_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp6_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp7_UserOptionsSv = new StateVarsSwitch(0, false, false);
      StateVarsSwitch MuteGrp8_UserOptionsSv = new StateVarsSwitch(0, false, false);

      #endregion
      #endregion

      #region local data members

      /// <summary>
      /// Only its Interval is set, in GlobalDelay_UserOptionFunction, where it is set to half the
      /// measured beat.
      /// </summary>
      readonly System.Windows.Threading.DispatcherTimer TapTempoTimer = new System.Windows.Threading.DispatcherTimer();
      /// <summary>
      /// Tap-tempo state: 0 means the next press arms the measurement, and 1 means presses are
      /// being timed. Any other value resets to 0.
      /// </summary>
      int iTabStatus = 0;
      /// <summary>
      /// These times are whole milliseconds from DateTime ticks; the long division truncates before
      /// the result is stored as a double. Case 0 of the tap handler overwrites the starting
      /// values.
      /// </summary>
      double uiTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
      double uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
      double uiDelayTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
      int iUpdateState = 0;
      int iSelectedDelay = 0;
      int iTabCount = 0;
      /// <summary>
      /// Floored tempo from the last tap measurement, passed to the parent's CheckGlobalDelays.
      /// </summary>
      float delay;
      private StateVarsSwitch GoToChannelDataSV = new StateVarsSwitch(0, false, false);

      /// <summary>
      /// Holds the last value decoded into the GoTo status SV, which the GoTo handler then pushes
      /// to the parent device.
      /// </summary>
      public byte GoToData { get; set; }

      private int CtlIndex { get; set; }
      #endregion

      /// <summary>
      /// Every local SV is built with the same (0, false, false) arguments and registered under its
      /// ID. Each SV then gets this control as its Parent. The Parent that handlers cast to
      /// AudioDevice is this object's own parent, not the SVs'.
      /// </summary>
      public UserOptionButtonCtl(Galritra.Objects.DeviceManager dm, int CtlNum)
          : base(dm)
         {
         MyDeviceManager = dm;
         CtlIndex = CtlNum;

         // Init local SV's
         GlobalDelay_UserOptionSv = new StateVarsSwitch(0, false, false);
         // Each option is registered in both maps in turn: the SV for decoding and lookup, and the
         // handler for unsolicited messages.
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.GlobalDelay_UserOption, GlobalDelay_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.GlobalDelay_UserOption, GlobalDelay_UserOptionFunction);

         // Status SV registered in SvMap only; see UpdateGlobalDelay.
         GlobalDelayStatus_Sv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.GlobalDelayStatus, GlobalDelayStatus_Sv);

         FXWindow_UserOptionSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.FXWindow_UserOption, FXWindow_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.FXWindow_UserOption, FXWindow_UserOptionFunction);

         FastVcaLeft_UserOptionSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.FastVcaLeft_UserOption, FastVcaLeft_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.FastVcaLeft_UserOption, FastVcaLeft_UserOptionFunction);

         FastVcaRight_UserOptionSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.FastVcaRight_UserOption, FastVcaRight_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.FastVcaRight_UserOption, FastVcaRight_UserOptionFunction);

         GlobalB_UserOptionSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.GlobalB_UserOption, GlobalB_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.GlobalB_UserOption, GlobalB_UserOptionFunction);

         WavesSmall_UserOptionSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.WavesSmall_UserOption, WavesSmall_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.WavesSmall_UserOption, WavesSmall_UserOptionFunction);

         WavesLarge_UserOptionSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.WavesLarge_UserOption, WavesLarge_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.WavesLarge_UserOption, WavesLarge_UserOptionFunction);

         TalktoBus_UserOptionSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.TalktoBus_UserOption, TalktoBus_UserOptionSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.TalktoBus_UserOption, TalktoBus_UserOptionFunction);

         TalktoBuses_UserOptionSV = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.TalktoBuses_UserOption, TalktoBuses_UserOptionSV);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.TalktoBuses_UserOption, TalktoBuses_UserOptionFunction);

         LayerWnd_UserOptionSV = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.LayerWnd_UserOption, LayerWnd_UserOptionSV);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.LayerWnd_UserOption, LayerWnd_UserOptionFunction);

         FlipButton_UserOptionSV = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.FlipButton_UserOption, FlipButton_UserOptionSV);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.FlipButton_UserOption, FlipButton_UserOptionFunction);

         Last_UserOptionSV = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.Last_UserOption, Last_UserOptionSV);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.Last_UserOption, Last_UserOptionFunction);

         Next_UserOptionSV = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.Next_UserOption, Next_UserOptionSV);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.Next_UserOption, Next_UserOptionFunction);

         GoTo_UserOptionSV = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.GoTo_UserOption, GoTo_UserOptionSV);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.GoTo_UserOption, GoTo_UserOptionFunction);

         GoTo_UserOptionStatusSv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.GoTo_UserOptionStatus, GoTo_UserOptionStatusSv);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.GoTo_UserOptionStatus, GoTo_UserOptionStatusFunction);

         // Registered for lookup and default restoration only, with no handler.
         DummySv = new StateVarsSwitch(0, false, false);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.DummySv, DummySv);

         // Mute Group Generic's
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp9_UserOption, MuteGrp9_UserOptionsSv);
         // The mute-group IDs are added in the order 9 to 16 and then 1 to 8. Dictionary lookups
         // do not depend on insertion order.
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp10_UserOption, MuteGrp10_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp11_UserOption, MuteGrp11_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp12_UserOption, MuteGrp12_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp13_UserOption, MuteGrp13_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp14_UserOption, MuteGrp14_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp15_UserOption, MuteGrp15_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp16_UserOption, MuteGrp16_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp1_UserOption, MuteGrp1_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp2_UserOption, MuteGrp2_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp3_UserOption, MuteGrp3_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp4_UserOption, MuteGrp4_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp5_UserOption, MuteGrp5_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp6_UserOption, MuteGrp6_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp7_UserOption, MuteGrp7_UserOptionsSv);
         SvMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp8_UserOption, MuteGrp8_UserOptionsSv);

         // All sixteen mute-group IDs share one handler, which receives the ID to tell them apart.
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp9_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp10_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp11_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp12_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp13_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp14_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp15_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp16_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp1_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp2_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp3_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp4_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp5_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp6_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp7_UserOption, MutegroupFunction);
         SvFunctionMap.Add(StateVariableIDs.MuteGroupUserOptions.MuteGrp8_UserOption, MutegroupFunction);

         // Links each SV back to this control. Any exception is reported through ReportMsgError
         // rather than aborting construction.
         try
            {
            foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.MuteGroupUserOptions, StateVars> kvp in SvMap)
               {
               StateVars TempSV = kvp.Value;
               TempSV.Parent = this;
               var mType = TempSV.GetType();
               }
            }
         catch (Exception ex)
            {
            Galritra.Globals.ReportMsgError(ex);
            }
         }

      /// <summary>
      /// Always returns 0. Solicited updates only refresh the value and notify subscribers.
      /// Unsolicited sets also trigger the option's action. Other message types go to the base
      /// class. Any exception, including the InvalidCastException raised when a handler's Parent is
      /// not an AudioDevice, is logged in the catch.
      /// </summary>
      public override ushort EntryPointMessage(Galritra.Messages.Message message)
         {
         ushort SvNumber = 0;
         try
            {
            switch (message.MessageType)
               {
               // The casts assume both update kinds arrive as DataMsg.
               case Galritra.Messages.Message.eMsgType.SetUnsolicited:
                  {
                  Galritra.Messages.DataMsg IncommingMessage = (Galritra.Messages.DataMsg)message;
                  SvNumber = IncommingMessage.SvParamID;   // SvNumber is used in the debug message
                  StateVars SV=null;

                  // Casting the ushort to the enum never fails. An unknown ID simply leaves SV
                  // null.
                  SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MuteGroupUserOptions) SvNumber, out SV);
                  // Decoding happens before the handler runs, so handlers such as
                  // GoTo_UserOptionStatusFunction read the new value. The toggle handlers then
                  // overwrite it with the parent device's value.
                  DecodeMessage(IncommingMessage, SV);

                  CommandHandler Func;
                  SvFunctionMap.TryGetValue((StateVariablesIds.StateVariableIDs.MuteGroupUserOptions)SvNumber, out Func);
                  // When a handler exists, this method does not notify the SV itself; the handler
                  // decides. For the mute groups the decoded value is therefore stored without
                  // notification.
                  if (null != Func)
                     {
                     Func(SvNumber);
                     }
                  else
                     SV.NotifySubscriber();
                  }
                  break;

               // Solicited updates never invoke handlers, so refreshing values cannot trigger
               // toggles or spoofed switches.
               case Galritra.Messages.Message.eMsgType.SetSolicitedDataUpdate:
                  {
                  Galritra.Messages.DataMsg IncommingMessage = (Galritra.Messages.DataMsg)message;
                  SvNumber = IncommingMessage.SvParamID;   // SvNumber is used in the debug message
                  StateVars UpdateSV=null;

                  SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MuteGroupUserOptions)SvNumber, out UpdateSV);
                  DecodeMessage(IncommingMessage, UpdateSV);
                  // With an unknown ID, UpdateSV is null and this call throws; the catch then logs
                  // the ID as not found.
                  UpdateSV.NotifySubscriber();
                  }
                  break;

               // Message types not handled here are passed to AudioObject unchanged.
               default:
                  {
                  base.EntryPointMessage(message);
                  }
                  break;
               }
            }
         catch (Exception ex)
            {

            // SvNumber is still 0 if the failure happened before it was read from the message.
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Can't find {0} SV in this object", SvNumber), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);

            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("{0}", ex), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            BaseObject.dumpStack();
            }

         return 0;
         }

      /// <summary>
      /// Returns null for an ID that is not in SvMap, because TryGetValue leaves the out value at
      /// its default.
      /// </summary>
      public override StateVars getSV(ushort SvNumber)
         {
         StateVars TargetSV;
         SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MuteGroupUserOptions)SvNumber, out TargetSV);
         return TargetSV;
         }

      /// <summary>
      /// Writes only the numeric ID to the console and changes no state.
      /// </summary>
      void MutegroupFunction(ushort SvID)
         {
         StateVars TargetSV;
         SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.MuteGroupUserOptions)SvID, out TargetSV);
         int y = SvID;
         Console.WriteLine("Mute Group {0} Function", y);
         }

      /// <summary>
      /// Flips the parent's FX window SV between 0 and 1, where any nonzero value counts as on and
      /// becomes 0. It notifies the parent SV, then copies the result into the local SV and
      /// notifies that too.
      /// </summary>
      void FXWindow_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("FXWindow_UserOptionFunction");
         if (((AudioDevice)Parent).FxWindowUserOptionSV.Data == 0)
            ((AudioDevice)Parent).FxWindowUserOptionSV.Data = 1;
         else
            ((AudioDevice)Parent).FxWindowUserOptionSV.Data = 0;
         ((AudioDevice)Parent).FxWindowUserOptionSV.NotifySubscriber();
         // Copying after the parent update keeps the local SV equal to the device's value,
         // whatever value was just decoded into it.
         FXWindow_UserOptionSv.Data = ((AudioDevice)Parent).FxWindowUserOptionSV.Data;
         FXWindow_UserOptionSv.NotifySubscriber();

         }

      /// <summary>
      /// Turns fast-VCA left on only when it is off and TestForAnyVca reports a VCA. The on state
      /// sets the popout group to 0x80. In every other case, including a press while it is already
      /// on, it turns off and sets the popout group to 0xFF.
      /// </summary>
      void FastVcaLeft_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("FastVcaLeft_UserOptionFunction");
         // If the VCA test fails, a press on an off option still takes the else branch and
         // rewrites the off state.
         if (((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data == 0 && ((AudioDevice)Parent).TestForAnyVca())
            {
            ((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data = 1;
            ((AudioDevice)Parent).LeftVcaPopoutGroupSv.Data = 0x80;
            }
         else
            {
            ((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data = 0;
            ((AudioDevice)Parent).LeftVcaPopoutGroupSv.Data = 0xFF;
            }
         ((AudioDevice)Parent).FastVcaLeftUserOptionSV.NotifySubscriber();
         // The local mirror is notified before the popout group SV, so subscribers see the option
         // state first.
         FastVcaLeft_UserOptionSv.Data = ((AudioDevice)Parent).FastVcaLeftUserOptionSV.Data;
         FastVcaLeft_UserOptionSv.NotifySubscriber();
         ((AudioDevice)Parent).LeftVcaPopoutGroupSv.NotifySubscriber();
         }

      /// <summary>
      /// Same logic as the left side, applied to the right-side option and popout group SVs.
      /// </summary>
      void FastVcaRight_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("FastVcaRight_UserOptionFunction");
         if (((AudioDevice)Parent).FastVcaRightUserOptionSV.Data == 0 && ((AudioDevice)Parent).TestForAnyVca())
            {
            ((AudioDevice)Parent).FastVcaRightUserOptionSV.Data = 1;
            ((AudioDevice)Parent).RightVcaPopoutGroupSv.Data = 0x80;
            }
         else
            {
            ((AudioDevice)Parent).FastVcaRightUserOptionSV.Data = 0;
            ((AudioDevice)Parent).RightVcaPopoutGroupSv.Data = 0xFF;
            }
         ((AudioDevice)Parent).FastVcaRightUserOptionSV.NotifySubscriber();
         FastVcaRight_UserOptionSv.Data = ((AudioDevice)Parent).FastVcaRightUserOptionSV.Data;
         FastVcaRight_UserOptionSv.NotifySubscriber();
         ((AudioDevice)Parent).RightVcaPopoutGroupSv.NotifySubscriber();
         }

      /// <summary>
      /// Toggles the parent's A/B global SV between 0 and 1, then sends the new value as a spoofed
      /// switch. The local SV copies the value only after the spoof has been sent.
      /// </summary>
      void GlobalB_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("GlobalB_UserOptionFunction");
         if (((AudioDevice)Parent).AB_GlobaltoggleSv.Data == 0)
            ((AudioDevice)Parent).AB_GlobaltoggleSv.Data = 1;
         else
            ((AudioDevice)Parent).AB_GlobaltoggleSv.Data = 0;
         // The spoof is built on the parent device. SetServer gets the parent's handle, a fixed
         // parameter number and this control's handle.
         SpoofSwitch SpoofSwitch = new SpoofSwitch((BaseObject)Parent);
         // Data is cast to byte for the spoof, so only the 0 or 1 set above is expected.
         SpoofSwitch.SetServer(((BaseObject)Parent).Handle, 0x026D, Handle);
         SpoofSwitch.Data = (byte)((AudioDevice)Parent).AB_GlobaltoggleSv.Data;
         SpoofSwitch.SpoofData();
         SpoofSwitch.SendSpoof();
         // The mirror is notified after the spoof, so its subscribers see a value already sent to
         // the device.
         GlobalB_UserOptionSv.Data = ((AudioDevice)Parent).AB_GlobaltoggleSv.Data;
         GlobalB_UserOptionSv.NotifySubscriber();

         }
      /// <summary>
      /// Plain 0/1 toggle of the parent SV, then a mirror into the local SV. A nonzero value
      /// becomes 0.
      /// </summary>
      void WavesLarge_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("WavesLarge_UserOptionFunction");
         if (((AudioDevice)Parent).WavesLargeUserOptionSV.Data == 0) ((AudioDevice)Parent).WavesLargeUserOptionSV.Data = 1;
         else ((AudioDevice)Parent).WavesLargeUserOptionSV.Data = 0;
         ((AudioDevice)Parent).WavesLargeUserOptionSV.NotifySubscriber();
         WavesLarge_UserOptionSv.Data = ((AudioDevice)Parent).WavesLargeUserOptionSV.Data;
         WavesLarge_UserOptionSv.NotifySubscriber();

         }
      /// <summary>
      /// Same toggle-and-mirror pattern as the large option, on the small option's SVs.
      /// </summary>
      void WavesSmall_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("WavesSmall_UserOptionFunction");
         if (((AudioDevice)Parent).WavesSmallUserOptionSV.Data == 0) ((AudioDevice)Parent).WavesSmallUserOptionSV.Data = 1;
         else ((AudioDevice)Parent).WavesSmallUserOptionSV.Data = 0;
         ((AudioDevice)Parent).WavesSmallUserOptionSV.NotifySubscriber();
         WavesSmall_UserOptionSv.Data = ((AudioDevice)Parent).WavesSmallUserOptionSV.Data;
         WavesSmall_UserOptionSv.NotifySubscriber();

         }

      /// <summary>
      /// Unlike the toggles above, this handler never writes the parent SV. It sends a spoofed
      /// switch to the parent's monitor control carrying the flipped value. It then notifies and
      /// mirrors whatever the parent SV holds once SendSpoof has returned.
      /// </summary>
      void TalktoBus_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("TalktoBus_UserOptionFunction");
         SpoofSwitch SpoofSwitch = new SpoofSwitch((BaseObject)((AudioDevice)Parent).MonitorCtlObj);
         SpoofSwitch.SetServer(((BaseObject)((AudioDevice)Parent).MonitorCtlObj).Handle, 0x0062, Handle);
         // The flipped value is computed from the parent's current data, not from the value just
         // decoded into the local SV.
         byte VCAUserOption = ((AudioDevice)Parent).TalktoBusUserOptionSv.Data;
         // XOR with 1 flips only the low bit: 0 becomes 1 and 1 becomes 0, but 2 would become 3.
         VCAUserOption ^= 1;
         SpoofSwitch.Data = VCAUserOption;
         SpoofSwitch.SpoofData();
         SpoofSwitch.SendSpoof();
         ((AudioDevice)Parent).TalktoBusUserOptionSv.NotifySubscriber();
         // If the spoof has not changed the parent SV by this point, the mirror receives the old
         // value.
         TalktoBus_UserOptionSv.Data = ((AudioDevice)Parent).TalktoBusUserOptionSv.Data;
         TalktoBus_UserOptionSv.NotifySubscriber();

         }
      /// <summary>
      /// Same spoof-then-mirror flow as TalktoBus_UserOptionFunction, using its own parameter
      /// number and the parent's TalktoBuses SV.
      /// </summary>
      void TalktoBuses_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("TalktoBuses_UserOptionFunction");
         SpoofSwitch SpoofSwitch = new SpoofSwitch((BaseObject)((AudioDevice)Parent).MonitorCtlObj);
         SpoofSwitch.SetServer(((BaseObject)((AudioDevice)Parent).MonitorCtlObj).Handle, 0x0063, Handle);
         byte VCAUserOption = ((AudioDevice)Parent).TalktoBusesUserOptionSv.Data;
         VCAUserOption ^= 1;
         SpoofSwitch.Data = VCAUserOption;
         SpoofSwitch.SpoofData();
         SpoofSwitch.SendSpoof();
         ((AudioDevice)Parent).TalktoBusesUserOptionSv.NotifySubscriber();
         TalktoBuses_UserOptionSV.Data = ((AudioDevice)Parent).TalktoBusesUserOptionSv.Data;
         TalktoBuses_UserOptionSV.NotifySubscriber();

         }


      /// <summary>
      /// Flips the parent's layer-window SV between 0 and 1, notifies it, and mirrors it locally.
      /// </summary>
      void LayerWnd_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("LayerWnd_UserOptionFunction");
         if (((AudioDevice)Parent).LayerWnd_UserOptionSV.Data == 0) ((AudioDevice)Parent).LayerWnd_UserOptionSV.Data = 1;
         else ((AudioDevice)Parent).LayerWnd_UserOptionSV.Data = 0;
         ((AudioDevice)Parent).LayerWnd_UserOptionSV.NotifySubscriber();
         LayerWnd_UserOptionSV.Data = ((AudioDevice)Parent).LayerWnd_UserOptionSV.Data;
         LayerWnd_UserOptionSV.NotifySubscriber();

         }
      /// <summary>
      /// Same toggle-and-mirror pattern on the parent's flip-button SV.
      /// </summary>
      void FlipButton_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("FlipButton_UserOption");
         if (((AudioDevice)Parent).FlipButton_UserOptionSV.Data == 0) ((AudioDevice)Parent).FlipButton_UserOptionSV.Data = 1;
         else ((AudioDevice)Parent).FlipButton_UserOptionSV.Data = 0;
         ((AudioDevice)Parent).FlipButton_UserOptionSV.NotifySubscriber();
         FlipButton_UserOptionSV.Data = ((AudioDevice)Parent).FlipButton_UserOptionSV.Data;
         FlipButton_UserOptionSV.NotifySubscriber();

         }
      /// <summary>
      /// Same toggle-and-mirror pattern on the parent's Last SV.
      /// </summary>
      void Last_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("Last_UserOption");
         if (((AudioDevice)Parent).Last_UserOptionSV.Data == 0) ((AudioDevice)Parent).Last_UserOptionSV.Data = 1;
         else ((AudioDevice)Parent).Last_UserOptionSV.Data = 0;
         ((AudioDevice)Parent).Last_UserOptionSV.NotifySubscriber();
         Last_UserOptionSV.Data = ((AudioDevice)Parent).Last_UserOptionSV.Data;
         Last_UserOptionSV.NotifySubscriber();
         }
      /// <summary>
      /// Same toggle-and-mirror pattern on the parent's Next SV.
      /// </summary>
      void Next_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("FlipButton_UserOption");
         if (((AudioDevice)Parent).Next_UserOptionSV.Data == 0) ((AudioDevice)Parent).Next_UserOptionSV.Data = 1;
         else ((AudioDevice)Parent).Next_UserOptionSV.Data = 0;
         ((AudioDevice)Parent).Next_UserOptionSV.NotifySubscriber();
         Next_UserOptionSV.Data = ((AudioDevice)Parent).Next_UserOptionSV.Data;
         Next_UserOptionSV.NotifySubscriber();
         }

      /// <summary>
      /// Tap-tempo detector. The first press arms it, the second starts timing, and each later
      /// press within 2000 ms of the previous one updates the tempo. A gap of 2000 ms or more
      /// disarms it, so at least three presses are needed before CheckGlobalDelays is called.
      /// </summary>
      void GlobalDelay_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("GlobalDelay_UserOptionFunction");
         // State lives in fields, so the result depends on the order and timing of earlier calls
         // on this instance.
         switch (iTabStatus)
            {
            // Arming press: the count and accumulated time are cleared and the press time is
            // stored, so the next press is measured against it.
            case 0:
               iTabCount = 0;
               uiTabTime = 0;
               uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
               iTabStatus++;
               break;
            // Timing phase. Each accepted press adds one interval to the count.
            case 1:
               // Compares this press with the previous one, not with the first, so a slow press
               // anywhere in the run resets detection.
               if (((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - uiLastTabTime) < 2000)
                  {
                  // The first press after arming only restarts the clock, so the interval between
                  // the arming press and this press is not counted.
                  if (iTabCount == 0)
                     {
                     uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
                     }
                  else
                     {
                     // uiTabTime is the total of all counted intervals in milliseconds, and
                     // iTabCount is the number of intervals included.
                     uiTabTime += ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - uiLastTabTime);
                     // Beats per minute from the average interval. For example, with intervals of
                     // 500 and 600 ms: average 550, 60 / 0.55 ≈ 109.09, which is floored to a
                     // delay of 109.
                     double temp = 60 / ((uiTabTime / iTabCount) / 1000);
                     uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
                     delay = (float)temp;
                     delay = (float)Math.Floor(delay);
                     // 60 / temp * 1000 gives back the average interval in ms, so the timer runs
                     // at half a beat. For the example above that is 275 ms, and for 120 bpm it is
                     // 250 ms.
                     TapTempoTimer.Interval = TimeSpan.FromMilliseconds((60 / temp * 1000) / 2);
                     ((AudioDevice)Parent).CheckGlobalDelays(delay);
                     }
                  iTabCount++;
                  }
               else
                  {
                  // A press after too long a gap only disarms. It does not start a new run, so the
                  // next press goes through case 0 again.
                  iTabStatus = 0;
                  uiLastTabTime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
                  }
               break;

            // Recovers from any unexpected state value by returning to the arming state.
            default:
               iTabStatus = 0;
               break;

            }
         }
      /// <summary>
      /// Callers push the tap-tempo status value here. It goes only to the status SV's subscribers
      /// and does not touch the tap-timing fields.
      /// </summary>
      public void UpdateGlobalDelay(byte TapTempo)
         {
         GlobalDelayStatus_Sv.Data = TapTempo;
         GlobalDelayStatus_Sv.NotifySubscriber();
         }
      /// <summary>
      /// Sends the value last stored by the status handler to the parent device. If no status
      /// message has arrived, GoToData is still 0.
      /// </summary>
      void GoTo_UserOptionFunction(ushort SvID)
         {
         Console.WriteLine("GoTo_UserOption");
         StateVars TargetSV;
         SvMap.TryGetValue(StateVariableIDs.MuteGroupUserOptions.GoTo_UserOption, out TargetSV);
         ((AudioDevice)Parent).GoTo_UserOptionSV.Data = GoToData;
         ((AudioDevice)Parent).GoTo_UserOptionSV.NotifySubscriber();
         }

      /// <summary>
      /// Runs after EntryPointMessage has decoded the status message into the SV, so it reads the
      /// new value.
      /// </summary>
      void GoTo_UserOptionStatusFunction(ushort SvID)
         {
         StateVars TargetSV;
         SvMap.TryGetValue(StateVariableIDs.MuteGroupUserOptions.GoTo_UserOptionStatus, out TargetSV);
         // The cast holds because every SV in SvMap was created as a StateVarsSwitch.
         GoToData = ((StateVarsSwitch)TargetSV).Data;
         }

      /// <summary>
      /// Restores only SVs marked DefaultsResetable, each through CopyFromDefault followed by
      /// ProcessRestoreDefaultValues. SVs are visited in dictionary enumeration order.
      /// </summary>
      public override void restoreDefaultValues()
      {
         Console.WriteLine("RestoreDefaultValues for {0}", Name);
         foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.MuteGroupUserOptions, StateVars> kvp in SvMap)
            {
            StateVars SV = kvp.Value;
            // SVs not marked resetable keep their current values.
            if (SV.DefaultsResetable)
               {
               SV.CopyFromDefault();
               // The enum key is converted back to the ushort SV ID used in messages.
               ProcessRestoreDefaultValues((ushort)kvp.Key, SV);
               }
            }
      }
      }
   }
