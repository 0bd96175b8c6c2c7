/*
 * Handles state-variable changes for the main surface and holds the helpers they share. Each
 * handler takes a SurfaceDeviceIDs value, reads the matching state variable from SvMap or a named
 * SV field, and reacts. Reactions include updating WPF controls through their Dispatcher,
 * rebuilding the input mapping and switching layers through LayerController, or sending brightness
 * messages over USB. Many handlers do nothing unless AudioRunningFlag is set. The helpers near the
 * end turn channel and bus indices into SV ids offset from 124 or 196 and read those SVs, or write
 * them and call NotifySubscriber so the new value is pushed out.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.Linq;
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using System.ComponentModel;

using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Microsoft.Win32;



namespace Etype_MainSurface
{
    public partial class MainSurfaceDm : SurfaceDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// Updates the "Copy from Bus" button label from MultiBusCopySourceName and does nothing
        /// unless AudioRunningFlag is set. Both the not-subscribed value and zero restore the
        /// default two-line label.
        /// </summary>
        public void MultiBusCopySourceName_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            string BusNo;
            if (AudioRunningFlag)
            {
                Console.WriteLine("MultiBusCopySourceName_Function");

                // BeginInvoke only queues the lambda, so this method returns before the button
                // changes. The lambda reads MultiBusCopySourceName.Data when it runs on the UI
                // thread, not when the method was called.
                Dispatcher.BeginInvoke((Action)(() =>
                {


                    if (MultiBusCopySourceName.Data == INT_NotSubscribed)
                    {
                        BusBarMultiInfo.CopyFromBus_btn.Content = "Copy from\n     Bus";

                    }
                    else if (MultiBusCopySourceName.Data == 0)
                    {
                        BusBarMultiInfo.CopyFromBus_btn.Content = "Copy from\n     Bus";
                    }
                    else
                    {
                        BusNo = string.Format(" {0}", MultiBusCopySourceName.Data);
                    }

                }));

             
            }
        }

        /// <summary>
        /// Sets the Paste button label from MultiBusCopyDestName, only while AudioRunningFlag is
        /// set. The update is queued on the dispatcher, so the value is read when the lambda runs.
        /// </summary>
        public void MultiBusCopyDestName_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            if (AudioRunningFlag)
            {


                Dispatcher.BeginInvoke((Action)(() =>
                {


                    // The not-subscribed check comes first, so that value never reaches the lookup
                    // below.
                    if (MultiBusCopyDestName.Data == INT_NotSubscribed)
                    {
                        BusBarMultiInfo.Paste_btn.Content = "Paste";


                    }
                    else if (MultiBusCopyDestName.Data == 0)
                    {
                        BusBarMultiInfo.Paste_btn.Content = "  Paste\nMain Mix";
                    }
                    else
                    {
                        StateVarsString Temp;

                        // Data is 1-based here because zero is handled above as Main Mix. A value
                        // of 3 looks up MapIndexName key 2. If the key is missing, Temp stays null
                        // and the button keeps whatever label it already had.
                        MapIndexName.TryGetValue(MultiBusCopyDestName.Data - 1, out Temp);


                        if(Temp != null)
                        BusBarMultiInfo.Paste_btn.Content = " Paste\n" + Temp.Data;


                    }



                }));


                
            }
        }



        /// <summary>
        /// Rebuilds the input-channel mapping after the routed block for the selected bus changes,
        /// then moves the surface to a layer that matches the current bus state. It does nothing
        /// while AudioRunningFlag is clear.
        /// </summary>
        public void Selected_Bus_Routed_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            Console.WriteLine("Selected_Bus_Routed_Function");

            // The routed block is read first but is only used in collapsed bus mode. Every other
            // path replaces it with a layout SV.
            byte[] BlockData = Selected_Bus_Routed.Data;

            if (AudioRunningFlag)
            {

                int CurrentIndex;

                // In collapsed bus mode with Selected_Bus not equal to 255, the routed block
                // supplies the mapping. It must hold at least MaxInputChannels bytes, or the copy
                // throws.
                if (CollapsedBusMode && Selected_Bus.Data != 255)
                {

                    for (int i = 0; i < MaxInputChannels; i++)
                    {
                        I_O_MappingObj.InputMapping[i] = BlockData[i];
                    }
                }
                else
                {
                    // Otherwise the mapping comes from the custom layout when the custom-layer
                    // switch is on, and from the default layout when it is not.
                    if (CustomLayerSwitchtSv.Data == Switch_ON)
                    {
                        BlockData = CustomInputChannelLayoutSv.Data;
                    }
                    else
                    {
                        BlockData = DefaultInputChannelLayoutSv.Data;
                    }


                    for (int i = 0; i < MaxInputChannels; i++)
                    {
                        I_O_MappingObj.InputMapping[i] = BlockData[i];
                    }

                }

                // regenerateMaps must run after InputMapping is filled so the derived maps reflect
                // the new bytes. processAllChannelModes then runs against those maps.
                I_O_MappingObj.regenerateMaps();
                processAllChannelModes(false, false, true);

                // Layer choice: a FollowBusVCAProperty other than 255 with a selected bus goes to
                // layer 287. With no follow value, a focused GEQ goes to 289, collapsed mode goes
                // to 3 and any other selected-bus state goes to 2. With no selected bus (255), the
                // layer is 2.
                CurrentIndex = LayerController.FollowBusVCAProperty;
                if (CurrentIndex != 255 && Selected_Bus.Data != 255)
                {

                    LayerController.FollowBusVCAProperty = CurrentIndex;
                    LayerController.InputChangelayer(287, false);

                }
                else if (Selected_Bus.Data != 255)
                {
                    if (BusBarMultiInfo.GEQ_InFocus)
                    {

                        LayerController.InputChangelayer(289, false);
                    }
                    else
                    {

                        // CollapsedBusMode is read through MyDeviceManager cast to MainSurfaceDm.
                        // The strip index is reset to 0 before layer 3 is chosen.
                        if (((MainSurfaceDm)MyDeviceManager).CollapsedBusMode)
                        {
                            LayerController.CurrentStripIndex = 0;

                            LayerController.InputChangelayer(3, false);

                        }
                        else
                        {
                            LayerController.InputChangelayer(2, false);

                        }
                    }
                }
                else
                {
                    LayerController.InputChangelayer(2, false);
                }
            }
        }

        public void Selected_Bus_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            Console.WriteLine("Selected_Bus_Function");
        }

        /// <summary>
        /// Queues UpdateSingleBusControlName with SvID on the dispatcher of the BusControlSmall
        /// registered for SvID. WindObjMap must hold an entry for SvID of that type, or the cast or
        /// the call fails.
        /// </summary>
        public void ProcessBusName_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            StateVars MyStateVar;
            Object       MyWindow;

            SvMap.TryGetValue(SvID, out MyStateVar);
            WindObjMap.TryGetValue(SvID, out MyWindow);

            BusControlSmall BusControlSmall =       (BusControlSmall)MyWindow;

            BusControlSmall.Dispatcher.BeginInvoke(new UpdateSingleBusStatus(UpdateSingleBusControlName), SvID);
        }

        /// <summary>
        /// Reads the percentage SV through GetSV and passes its value to the static
        /// SetMetersBrightness. The SV for SvID must exist and be a StateVarsPercentage.
        /// </summary>
        public void MetersBrightness_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            StateVarsPercentage MetersBrightnessValue = (StateVarsPercentage)GetSV(SvID);

            SetMetersBrightness(MetersBrightnessValue.Data);
        }



        /// <summary>
        /// Returns the SV registered for svID, or null after logging "SV NOT FOUND". Callers that
        /// cast the result must cope with null.
        /// </summary>
        public virtual StateVars GetSV( StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs svID )
        {
            StateVars retSV = null;

            if( SvMap.TryGetValue(svID, out retSV) == false)
            {
                Logger.Write( string.Format("SV NOT FOUND: {0}", svID));
            }

            return retSV;
        }


	    /// <summary>
	    /// Turns a brightness percentage into an inverted 16-bit value, builds a five-byte message
	    /// and writes it to the USB indices that fit the console type. Exceptions are logged with a
	    /// stack dump and not rethrown, so callers never see a failure.
	    /// </summary>
	    public static void SetMetersBrightness( float brightnessPercent)
	    {

            Logger.Write(string.Format("SetMeterBrightness: {0}%", brightnessPercent));
		    try
		    {
                UInt16   DispValue;

                // The inner cast truncates before the subtraction. 50% gives 339.5, truncated to
                // 339, so DispValue is 340. 100% gives 0 and 0% gives 679.
                DispValue = (UInt16)(679 - (UInt16)((brightnessPercent * 679f) / 100f));
                // These two clamps keep the result for 0..100% within 1..678. 0% becomes 678
                // instead of 679, and 100% becomes 1 instead of 0.
                if( DispValue >= 679 )
                {
                    DispValue = 678;

                }

                if(DispValue == 0)
                {
                    DispValue = 1;
                }
                // Two fixed header bytes, then DispValue high byte and low byte, then a selector
                // byte. The selector is 1 here and 2 in SetSurfaceBrightness, and it is the only
                // byte in which the two messages differ.
                Byte[] XkeyMessage = new Byte[5];

                XkeyMessage[0] = 0x42;
                XkeyMessage[1] = 0x05;

                // Big-endian split: 340 is 0x0154, so byte 2 is 0x01 and byte 3 is 0x54.
                XkeyMessage[2] = (Byte)((DispValue & 0xff00) >> 8);
                XkeyMessage[3] = (Byte)((DispValue & 0xff));
                XkeyMessage[4] = 1;


                // Each console type writes to its own set of USB indices. Types not listed in the
                // switch send nothing.
                switch (BaseObject.CDC_Consoletype)
                {
                    case BaseObject.eCDC_ConsoleType.BaseLayout32:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        break;
                    case BaseObject.eCDC_ConsoleType.ExtensionLayout16:
                    case BaseObject.eCDC_ConsoleType.ExtensionLayout8:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(2, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(3, XkeyMessage);
                        break;
                    case BaseObject.eCDC_ConsoleType.MixRackRightHandSurface_CDCV2:
                    case BaseObject.eCDC_ConsoleType.MixRackLeftHandSurface_CDCV2:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(2, XkeyMessage);

                        // Mix-rack surfaces write index 3 only when this is the left-hand surface,
                        // so a right-hand surface gets three writes.
                        if (MainWindow.LargeScreenSurface.IsThistheLefthandSurface)
                        {

                            MainWindow.LargeScreenSurface.CallUsbWriteFunction(3, XkeyMessage);
                        }
                        break;
                    case BaseObject.eCDC_ConsoleType.SideCar16:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(2, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(3, XkeyMessage);
                        break;
                }

            }
		    catch ( Exception E)
		    {
                // The exception is swallowed after logging, so a failed USB write leaves the other
                // indices unwritten and returns normally.
                Logger.Write( E );
                BaseObject.dumpStack();

		    }        
	    }


	    /// <summary>
	    /// Uses the same conversion and clamping as SetMetersBrightness (1..678, inverted), but
	    /// with selector byte 2. BaseLayout32 writes to indices 0, 1, 6 and 7 instead of 0 and 1.
	    /// Errors are logged and swallowed.
	    /// </summary>
	    public static void SetSurfaceBrightness( float brightnessPercent )
	    {

            Logger.Write(string.Format("SetSurfaceBrightness: {0}%", brightnessPercent));
		    try
		    {
                UInt16   DispValue;

                DispValue = (UInt16)( 679 - (UInt16)((brightnessPercent * 679f) / 100f));

                if( DispValue >= 679 )
                {
                    DispValue = 678;

                }

                if(DispValue == 0)
                {
                    DispValue = 1;
                }
                Byte[] XkeyMessage = new Byte[5];

                XkeyMessage[0] = 0x42;
                XkeyMessage[1] = 0x05;

                XkeyMessage[2] = (Byte)((DispValue & 0xff00) >> 8);
                XkeyMessage[3] = (Byte)((DispValue & 0xff));
                XkeyMessage[4] = 2;


                switch (BaseObject.CDC_Consoletype)
                {
                    case BaseObject.eCDC_ConsoleType.BaseLayout32:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(6, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(7, XkeyMessage);
                        break;
                    case BaseObject.eCDC_ConsoleType.ExtensionLayout16:
                    case BaseObject.eCDC_ConsoleType.ExtensionLayout8:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(2, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(3, XkeyMessage);
                        break;
                    case BaseObject.eCDC_ConsoleType.MixRackRightHandSurface_CDCV2:
                    case BaseObject.eCDC_ConsoleType.MixRackLeftHandSurface_CDCV2:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(2, XkeyMessage);

                        if (MainWindow.LargeScreenSurface.IsThistheLefthandSurface)
                        {

                            MainWindow.LargeScreenSurface.CallUsbWriteFunction(3, XkeyMessage);
                        }
                        break;
                    case BaseObject.eCDC_ConsoleType.SideCar16:
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(0, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(1, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(2, XkeyMessage);
                        MainWindow.LargeScreenSurface.CallUsbWriteFunction(3, XkeyMessage);
                        break;
                }

            }
		    catch ( Exception E)
		    {
                Logger.Write( E );

                BaseObject.dumpStack();
		    }        
	    }

        /// <summary>
        /// Copies the whole overload block into OverloadDataCopy from index 0. The destination must
        /// be at least as long as the source, or CopyTo throws.
        /// </summary>
        public void Overloads_Function( StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            OverloadsSv.Data.CopyTo(OverloadDataCopy, 0);
        }


        /// <summary>
        /// Acts only when the stored Rack1Present differs from the SV. It logs the rack type, then
        /// stores the new value so the same value is not logged again. A value not listed in the
        /// switch prints nothing but is still stored.
        /// </summary>
        public void Rack1Present_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            #pragma warning disable 612, 618

            if ((int)Rack1Present != Rack1PresentSv.Data)
            {

                switch ((BaseObject.eMegCommsRackTypes)Rack1PresentSv.Data)
                {
                    case BaseObject.eMegCommsRackTypes.MC_CDC_32_16_AUDIO_RACK:
                        Console.WriteLine("Rack 1 CDC 32x16");
                        break;
                    case BaseObject.eMegCommsRackTypes.MC_CDC_MADI_RACK:
                        Console.WriteLine("Rack 1 CDC MADI");
                        break;

                    case BaseObject.eMegCommsRackTypes.MC_CDC_64_48_AUDIO_RACK:
                        Console.WriteLine("Rack 1 CDC 64x48");
                        break;
                    case BaseObject.eMegCommsRackTypes.MC_CDC_AES_RACK:
                        Console.WriteLine("Rack 1 CDC AES");
                        break;
                    case BaseObject.eMegCommsRackTypes.MC_CDC_DANTE_RACK:
                        Console.WriteLine("Rack 1 CDC Dante");
                        break;

                    case BaseObject.eMegCommsRackTypes.MC_NotPresent:
                        Console.WriteLine("Rack 1 NOT Present");
                        break;
                }

                Rack1Present = (BaseObject.eMegCommsRackTypes)Rack1PresentSv.Data;
            }
            #pragma warning restore 612, 618
        }

        /// <summary>
        /// Reports whether the registry value CDC8_ConsoleType, under the current user's CDC info
        /// key, exactly matches one of three sidecar strings. The comparison is case-sensitive. A
        /// missing key or value gives false. The key is opened for writing.
        /// </summary>
        public bool SideCar()
        {
            bool Retval = false;

            using ( RegistryKey subKey = Registry.CurrentUser.OpenSubKey(CDC_Globals.CDC_Strings.STR_CDC_InfoKey, true))
 {
     if( subKey != null )
     {


         var value = (String)subKey.GetValue("CDC8_ConsoleType");

         if( value != null )
         {
             if( value == "CDC8-16 1PC Sidecar A" )
             {
                Retval = true;

             }
             else if( value == "CDC8-16 1PC Sidecar B")
             {
                 Retval = true;

             }
             else if( value == "CDC8-16 1PC Sidecar DEMO")
             {
                 Retval = true;

             }


         }
         subKey.Close();
     }

 }
            return Retval;
        }

        /// <summary>
        /// Closes setup windows according to the switch value. It returns early on a sidecar
        /// (SideCar true) or on any surface that is not the left-hand one.
        /// </summary>
        public void WndTopDisplay_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            bool ignoreScreenUp;
            ignoreScreenUp = false;

            ignoreScreenUp = SideCar();

            if(ignoreScreenUp)
            {
                return;
            }



            if( IsThistheLefthandSurface == false )
            {
                return;
            }


            StateVars MyStateVar;

            SvMap.TryGetValue(SvID, out MyStateVar);

            // Which windows close for each value: 1 closes buses and channels; 3 closes VCA and
            // channels; 4 closes buses and VCA; 2, 5, 6, 7 and 8 close all three. Any other value
            // closes nothing.
            int MyNewState = ((StateVarsSwitch)MyStateVar).Data;


            if (MyNewState == 1)
            {
                // Dispatcher.Invoke is synchronous, so each window finishes closing before the
                // next close starts, in the order written.
                busesSetupWndMain.Dispatcher.Invoke(() =>
                {
                    busesSetupWndMain.CloseBusesSettingsWnd();

                });

                channelsSetupWndMain.Dispatcher.Invoke(() =>
                {
                    channelsSetupWndMain.CloseChannelSettingsWnd();

                });
            }


            if (MyNewState == 2)
            {
                busesSetupWndMain.Dispatcher.Invoke(() =>
                {
                    busesSetupWndMain.CloseBusesSettingsWnd();

                });

                vcaSetupWndMain.Dispatcher.Invoke(() =>
                {
                    vcaSetupWndMain.Close_VCA_MUTE_Window();

                });

                channelsSetupWndMain.Dispatcher.Invoke(() =>
                {
                    channelsSetupWndMain.CloseChannelSettingsWnd();

                });
            }

            if (MyNewState == 3)
            {
                vcaSetupWndMain.Dispatcher.Invoke(() =>
                {
                    vcaSetupWndMain.Close_VCA_MUTE_Window();


                });

                channelsSetupWndMain.Dispatcher.Invoke(() =>
                {
                    channelsSetupWndMain.CloseChannelSettingsWnd();

                });

            }

            if (MyNewState == 4)
            {

                busesSetupWndMain.Dispatcher.Invoke(() =>
                {
                    busesSetupWndMain.CloseBusesSettingsWnd();
                });

                vcaSetupWndMain.Dispatcher.Invoke(() =>
                {
                    vcaSetupWndMain.Close_VCA_MUTE_Window();

                });

            }

            if (MyNewState == 5)
            {

                busesSetupWndMain.Dispatcher.Invoke(() =>
                {
                    busesSetupWndMain.CloseBusesSettingsWnd();
                });


                vcaSetupWndMain.Dispatcher.Invoke(() =>
                {
                    vcaSetupWndMain.Close_VCA_MUTE_Window();
                });


                channelsSetupWndMain.Dispatcher.Invoke(() =>
                {
                    channelsSetupWndMain.CloseChannelSettingsWnd();
                });

            }


            if (MyNewState == 6)
            {
                busesSetupWndMain.Dispatcher.Invoke(() =>
                {
                    busesSetupWndMain.CloseBusesSettingsWnd();


                });


                vcaSetupWndMain.Dispatcher.Invoke(() =>
                {
                    vcaSetupWndMain.Close_VCA_MUTE_Window();

                });


                channelsSetupWndMain.Dispatcher.Invoke(() =>
                {
                    channelsSetupWndMain.CloseChannelSettingsWnd();

                });

            }

            if (MyNewState == 7)
            {
                busesSetupWndMain.Dispatcher.Invoke(() =>
                {
                    busesSetupWndMain.CloseBusesSettingsWnd();
                });

                vcaSetupWndMain.Dispatcher.Invoke(() =>
                {
                    vcaSetupWndMain.Close_VCA_MUTE_Window();
                });


                channelsSetupWndMain.Dispatcher.Invoke(() =>
                {
                    channelsSetupWndMain.CloseChannelSettingsWnd();
                });

            }


            if (MyNewState == 8)
            {
                busesSetupWndMain.Dispatcher.Invoke(() =>
                {
                    busesSetupWndMain.CloseBusesSettingsWnd();


                });

                vcaSetupWndMain.Dispatcher.Invoke(() =>
                {
                    vcaSetupWndMain.Close_VCA_MUTE_Window();

                });


                channelsSetupWndMain.Dispatcher.Invoke(() =>
                {
                    channelsSetupWndMain.CloseChannelSettingsWnd();

                });

            }
        }




        /// <summary>
        /// Tracks whether cue-ripple parameter select is active. The setter is private, so only
        /// CueRippleParameterSelect_Function changes it from outside the getter.
        /// </summary>
        public bool CueRippleParameterSelectFlag
        {
            get
            {
                return _CueRippleParameterSelectFlag;
            }

            private set
            {

                bool NotifyCueChange;

                // The change is worked out before the field is overwritten, because afterwards old
                // and new would compare equal.
                NotifyCueChange = value != _CueRippleParameterSelectFlag;



                _CueRippleParameterSelectFlag = value;


                // With no CueRippleParamsWnd, only the field is updated and the selection state
                // below is left alone.
                if (CueRippleParamsWnd != null)
                {
                    // Only a true-to-false change hides the window, and only if it is visible and
                    // marked shown. It moves windows out of view, deactivates select mode and
                    // clears IsShown.
                    if (NotifyCueChange && _CueRippleParameterSelectFlag == false)
                    {


                        Dispatcher.Invoke(() =>
                        {

                     

                            if (CueRippleParamsWnd.Visibility == Visibility.Visible && CueRippleParamsWnd.IsShown)
                            {
                                MyMultiChannelWindow.MoveOutOfViewWindows();

                                MainWindow.LargeScreenSurface.LayerController.SelectModeDeactivation(true);
                                CueRippleParamsWnd.IsShown = false;

                            }

                        });



                    }
                    // While the window exists, these run on every set, even when the value is
                    // unchanged.
                    LayerController.ClearSelectedSwitch();
                    MainWindow.LargeScreenSurface.LayerController.PressandHoldSelectActive = false;

                }
            }

        }

        /// <summary>
        /// Any non-zero switch value turns the flag on. Cue-ripple data is then reset whenever
        /// LayerController exists, whether or not the flag changed.
        /// </summary>
        private void CueRippleParameterSelect_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            StateVars MyStateVar;

            SvMap.TryGetValue(SvID, out MyStateVar);


            CueRippleParameterSelectFlag = ((StateVarsSwitch)MyStateVar).Data > 0;

            if (LayerController != null)
                LayerController.CueRippleResetData();
        }

        /// <summary>
        /// Same as Rack1Present_Function but for rack 2. It logs and stores only when the SV
        /// differs from the stored Rack2Present.
        /// </summary>
        public void Rack2Present_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            #pragma warning disable 612, 618
            if ((int)Rack2Present != Rack2PresentSv.Data)
            {

                switch ((BaseObject.eMegCommsRackTypes)Rack2PresentSv.Data)
                {
                    case BaseObject.eMegCommsRackTypes.MC_CDC_32_16_AUDIO_RACK:
                        Console.WriteLine("Rack 2 CDC 32x16");
                        break;
                    case BaseObject.eMegCommsRackTypes.MC_CDC_MADI_RACK:
                        Console.WriteLine("Rack 2 CDC MADI");
                        break;

                    case BaseObject.eMegCommsRackTypes.MC_CDC_64_48_AUDIO_RACK:
                        Console.WriteLine("Rack 2 CDC 64x48");
                        break;
                    case BaseObject.eMegCommsRackTypes.MC_CDC_AES_RACK:
                        Console.WriteLine("Rack 2 CDC AES");
                        break;
                    case BaseObject.eMegCommsRackTypes.MC_CDC_DANTE_RACK:
                        Console.WriteLine("Rack 2 CDC Dante");
                        break;

                    case BaseObject.eMegCommsRackTypes.MC_NotPresent:
                        Console.WriteLine("Rack 2 NOT Present");
                        break;
                }

                Rack2Present = (BaseObject.eMegCommsRackTypes)Rack2PresentSv.Data;
            }
            #pragma warning restore 612, 618
        }

        /// <summary>
        /// Only logs the head-amp console mode. Any value other than master or slave is reported as
        /// not set.
        /// </summary>
        public void HeadAmpConsoleMode_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            #pragma warning disable 612, 618

            switch (((BaseObject.HeadAmpConsoleModes)HeadAmpConsoleModeSv.Data))
            {
                case BaseObject.HeadAmpConsoleModes.HA_MASTER_MODE:
                    Console.WriteLine("HeadAmpConsoleMode_Function MASTER MODE");

                    break;
                case BaseObject.HeadAmpConsoleModes.HA_SLAVE_MODE:
                    Console.WriteLine("HeadAmpConsoleMode_Function SLAVE MODE");
                    break;

                default:
                    Console.WriteLine("HeadAmpConsoleMode_Function Not SET");
                    break;

            }
            #pragma warning restore 612, 618

        }


        /// <summary>
        /// Sends change notifications for the left and right input gain offset columns, named by
        /// their enum strings.
        /// </summary>
        public void MicTracking_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            #pragma warning disable 612, 618

            MyMultiChannelWindow.NotifyUpdate(DataBaseManager.TableColumnNames.LeftWndInputGainOffset.ToString());
	        MyMultiChannelWindow.NotifyUpdate(DataBaseManager.TableColumnNames.RightWndInputGainOffset.ToString());
            #pragma warning restore 612, 618

        }



        public void MuteGrpSetup_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            EcoReportError("Not yet implemented MuteGrpSetup_Function");
            throw new MyException();

        }



        public static void MyVcaFunction()
        {
        }


        /// <summary>
        /// Looks up the top, middle and bottom strip controls for one channel. It queues five
        /// visibility updates, each on its own control's dispatcher, so they run later and in no
        /// set order across controls.
        /// </summary>
        private void SetChannelModeExtracted(UInt16 channel, bool Visible)
        {

            TopControls topControl      = MyMultiChannelWindow.myStripController.SingleTopControl(channel);
            BottomControls bottomControl= MyMultiChannelWindow.myStripController.SingleBottomControl(channel);


	        MiddleControls middleControl= MyMultiChannelWindow.myStripController.SingleMiddleControl(channel);

            topControl.Dispatcher.BeginInvoke(new UpdateInputVisiableStatus(UpdateInputVisible),      topControl, Visible);
            topControl.Dispatcher.BeginInvoke(new UpdateDynamicsVisiableStatus(UpdateDynamicsVisible),topControl, Visible);
            topControl.Dispatcher.BeginInvoke(new UpdateEqVisiableStatus(UpdateEqVisible),            topControl, Visible);

            bottomControl.Dispatcher.BeginInvoke(new UpdatePanVisibleStatus(UpdatePanVisible),        bottomControl, Visible);
            middleControl.Dispatcher.BeginInvoke(new UpdateBusesVisibleStatus(UpdateBusesVisible),    middleControl, Visible);

        }

       /// <summary>
       /// Stores a mode byte for one channel pair and notifies subscribers. Offsets at or above
       /// MaxInputChannels/2 are ignored without notice. modeval is truncated to a byte, and
       /// exceptions are logged, not thrown.
       /// </summary>
       public void SendChannelModeToAudio(int ChannelOffset, int modeval )
        {
            {
                try
                {
                    if(ChannelOffset < (MaxInputChannels/2))
                    {
                        ChannelModeBlockDataEvent.Data[ChannelOffset] = (Byte)modeval;
                        ChannelModeBlockDataEvent.NotifySubscriber();
                    }
                }
                catch (Exception E)
                {
                    Logger.Write( String.Format("Can't find object") ,"General");
                    Logger.Write( String.Format(E.ToString()) ,"General");

                    Galritra.Objects.BaseObject.dumpStack();
                }
            }
        }

        /// <summary>
        /// The test is != 0, so negative odd values also count as odd (-3 % 2 is -1).
        /// </summary>
        public bool IsOdd(int value)
        {
           return value % 2 != 0;
        }

        public bool IsEven(int value)
        {
            return value % 2 == 0;
        }

        /// <summary>
        /// Channels share a mode entry in pairs: channels 4 and 5 both read index 2. An index past
        /// the status block returns mode 0.
        /// </summary>
        public StateVariableIDs.InputChannelModes getChannelMode(UInt16 ChannelNo)
        {
           
            UInt16 ChannelModeindex = (UInt16)(ChannelNo >> 1);
            StateVariableIDs.InputChannelModes currentMode = (StateVariableIDs.InputChannelModes)0;

            if (ChannelModeindex < ChannelModeBlockDataStatus.Data.Length)
            {
                currentMode = (StateVariableIDs.InputChannelModes)ChannelModeBlockDataStatus.Data[ChannelModeindex];


            }

            return currentMode;
        }


        /// <summary>
        /// Returns 2 below MaxMixChannels and 3 at or above MaxMixChannels + MaxOutputChannels.
        /// Otherwise it reads the switch SV at 124 plus the offset past the mix channels, so
        /// MaxMixChannels + 3 reads SV 127.
        /// </summary>
        public Byte GetBusMode(int Channel)
        {
            if(Channel < BaseObject.MaxMixChannels)
            {
                return 2;
            }
            if(Channel >= (BaseObject.MaxMixChannels+ BaseObject.MaxOutputChannels))
            {
                return 3;
            }
            if (Channel > (BaseObject.MaxMixChannels + BaseObject.MaxOutputChannels))
            {
                return 2;
            }

            UInt16 SvID;
            SvID = (UInt16)(124 + (Channel - BaseObject.MaxMixChannels));
            StateVars MyStateVar;

            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs)SvID, out MyStateVar);

            return ((StateVarsSwitch)MyStateVar).Data;
        }

        /// <summary>
        /// Bus width SVs start at 196 with one per channel pair, so channels 6 and 7 both read SV
        /// 199. The SV must exist or the cast of null fails.
        /// </summary>
        public StateVariablesIds.StateVariableIDs.OutputChannelBusWidths GetBusWidth(int Channel)
        {
            int SvID;

            SvID = 196 + (Channel >> 1);

            StateVars MyStateVar;

            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs)SvID, out MyStateVar);

            return  (StateVariablesIds.StateVariableIDs.OutputChannelBusWidths)((StateVarsSwitch)MyStateVar).Data;

        }

        /// <summary>
        /// Adds Channel straight to 124. GetBusMode subtracts MaxMixChannels first before using the
        /// same base.
        /// </summary>
        public StateVariablesIds.StateVariableIDs.OutputChannelBusModes GetCurrentBusMode(int Channel)
        {
            int SvID;

            SvID = 124 + Channel;

            StateVars MyStateVar;

            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs)SvID, out MyStateVar);

            return  (StateVariablesIds.StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)MyStateVar).Data;

        }

        /// <summary>
        /// Each bus owns two consecutive mode SVs from 124. busind 3 writes 130 when isright is
        /// false and 131 when it is true. Setting Data alone does not send anything;
        /// NotifySubscriber pushes it out.
        /// </summary>
        public void SendBusModeToAudio(int busind, int modeval, bool isright)
        {

            int SvID ;

            StateVars MyStateVar;


            bool stereoLHS = isright;

            if (stereoLHS)
            { 
                SvID = 124 + (busind * 2) + 1;
            }
            else
            {
                SvID = 124 + (busind * 2);
            }

            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs)SvID, out MyStateVar);
            ((StateVarsSwitch)MyStateVar).Data = (Byte)modeval;
            MyStateVar.NotifySubscriber();

        }

        /// <summary>
        /// Writes the stereo mode SV at 196 + busind and notifies subscribers. Bus 3 writes SV 199,
        /// the same SV that GetBusWidth reads for channels 6 and 7.
        /// </summary>
        public void SendBusStereoModeToAudio(int busind, int modeval)
        {
            int SvID;

            StateVars MyStateVar;

            SvID = 196 + busind;

            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs)SvID, out MyStateVar);
            ((StateVarsSwitch)MyStateVar).Data = (Byte)modeval;
            MyStateVar.NotifySubscriber();
        }
    }
}
