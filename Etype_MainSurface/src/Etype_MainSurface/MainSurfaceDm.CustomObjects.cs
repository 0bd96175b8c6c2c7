/*
 * Fills a console surface's custom layer from a list of library items, and handles some related
 * display and hardware jobs: the fader data popup, hiding the OLED test windows, and master-fader
 * metering. CreateCustomObjects builds one pooled input, input-bus, output, output-matrix and VCA
 * object per multi-channel slot and registers each by handle and by name.
 * AttachControltoCustomLayer later clears the layer and walks the item list, handing each item to
 * a per-type routine. Each routine reuses the pooled object whose index equals the item's position
 * and binds it to that position's GUI controls. Window changes go through Dispatcher.Invoke, which
 * blocks the caller until the UI thread has applied them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using GalritraDataLib;
using static GalritraDataLib.LayerLibItem;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace Etype_MainSurface
{
    public partial class MainSurfaceDm : SurfaceDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// Shows or hides the fader data popup. The popup is shown only when WindowsUp is true and
        /// the user's fader-display option equals 1; any other option value hides it even when
        /// WindowsUp is true.
        /// </summary>
        public void DisplayFaderPopOutgroup(bool WindowsUp)
        {
            FaderDataPopupInfo.Dispatcher.Invoke(new Action(() =>
            {
                if (WindowsUp && (UserOption_FaderDisplaySv.Data == 1))
                {
                    // Places the popup at the data info bar height and lines its left edge up with
                    // the multi-channel window; the cast to int drops any fractional part of Left.
                    FaderDataPopupInfo.Top = MainScreen.dataInfoBarPositionTop;
                    FaderDataPopupInfo.Left = (int)MyMultiChannelWindow.Left;
                    FaderDataPopupInfo.Topmost = true;
                    FaderDataPopupInfo.Activate();
                    FaderDataPopupInfo.Visibility = Visibility.Visible;
                    FaderDataPopupInfo.Enable();
                }
                else
                {
                    // Hides the popup by calling displayDownFast and then parking it at the
                    // off-screen top position, keeping the same left edge as when shown.
                    FaderDataPopupInfo.displayDownFast();
                    FaderDataPopupInfo.Top = MainScreen.OffScreenPositionTop;
                    FaderDataPopupInfo.Left = (int)MyMultiChannelWindow.Left;
                }
            }));
        }
        /// <summary>
        /// Connects the extra objects to hardware events. The master fader is connected only on the
        /// left-hand surface, while both user-definable objects are connected on either surface;
        /// the null-conditional calls skip any object that has not been created.
        /// </summary>
        private void AddExtraObjectsHardware()
        {
            if (MainWindow.LargeScreenSurface.IsThistheLefthandSurface)
            {
                MasterFaderObject?.addHardwareEventsIn();
            }
            LeftUserDefsObject?.addHardwareEventsIn();
            RightUserDefsObject?.addHardwareEventsIn();
        }
        /// <summary>
        /// Forwards the main, LCR and monitor meter buffers to the master fader, but only on the
        /// left-hand surface, so meter data arriving on the right-hand surface is dropped here.
        /// </summary>
        private void UpdateMasterFaders(byte[] MeterBuffer, byte[] LCRMeterBuffer, byte[] MonitorMeterBuffer)
        {
            //Left Hand Surface
            if (MainWindow.LargeScreenSurface.IsThistheLefthandSurface)
            {
                MasterFaderObject?.MeterData_Function(MeterBuffer, LCRMeterBuffer, MonitorMeterBuffer);
            }
        }
        /// <summary>
        /// Moves the input-layer, master-fader and user OLED windows off screen. Each window is
        /// updated through its own dispatcher, and each Invoke finishes before the next one starts.
        /// </summary>
        public void HideOledTest()
        {
            InputLayerOledDisplay.Dispatcher.Invoke(new Action(() =>
            {
                InputLayerOledDisplay.Top = MainScreen.OffScreenPositionTop;
            }));
            MasterfaderOledDisplay.Dispatcher.Invoke(new Action(() =>
            {
                MasterfaderOledDisplay.Top = MainScreen.OffScreenPositionTop;
            }));
            UserOledDisplay.Dispatcher.Invoke(new Action(() =>
            {
                UserOledDisplay.Top = MainScreen.OffScreenPositionTop;
            }));
        }
        /// <summary>
        /// The Channel argument is not used. A true state starts the OLED test display, and a false
        /// state hides every OLED test window.
        /// </summary>
        public void ProcessOledTest(int Channel, bool OledTestState)
        {
            //What ever channel you are on don't care just starts the whole thing
            if (OledTestState)
                DisplayTestOleds(true);
            else
                HideOledTest();
        }

        /// <summary>
        ///  Assign the names for the rack Output Channels
        /// </summary>
        private void AssignRackNames()
        {
            //======================================================================================================//
            Console.WriteLine("AssignRackNames");
            // Builds one bulk subscription to the rack controller at RackControllerNames[2], with
            // this device as the source.
            BulkAudioSubscriptionMsg message = new BulkAudioSubscriptionMsg()
            {
                SrcHandle = this.Handle,
                DestHandle = GetAudioHandle(Galritra.Objects.BaseObject.RackControllerNames[2]),
                SourceServerID = this.DeviceServerID
            };
            // Each rack output gets its own name handle, counting up from this base. With N
            // outputs per rack, outputs 282..282+N-1 pair with handles 0x013C..0x013C+N-1.
            ushort BusOutputNameHandle = 0x013C;
            // Both racks use the same audio channel numbers, from 282 up to
            // MaxNumberOfOutputsPerRack channels later; only the base of the name handles differs.
            for (int Outputs = 282; Outputs < (282 + BaseObject.MaxNumberOfOutputsPerRack); Outputs++)
            {
                // Advances the splash screen's progress bar once for each output link. The call is
                // synchronous, so each link waits for the UI thread.
                MainWindow.SplashScreen.Dispatcher.Invoke(new Splash.UpdateProgressStatus(MainWindow.SplashScreen.UpdateBarStatus)); //Call the update progress bar->
                // Both the channel number and the name handle are cast to ushort for the link.
                message.addedAudioChannelIn(new SingleAudioLink((ushort)Outputs, Handle, BusOutputNameHandle));
                BusOutputNameHandle++;
            }
            // The whole rack's links go out in a single message.
            DmSendMessage(message);
            //======================================================================================================//
            message = new BulkAudioSubscriptionMsg()
            {
                SrcHandle = this.Handle,
                DestHandle = GetAudioHandle(Galritra.Objects.BaseObject.RackControllerNames[3]),
                SourceServerID = this.DeviceServerID
            };
            // The second rack's name handles start 0x40 (64) higher than the first rack's, so the
            // two handle blocks do not overlap as long as a rack has at most 64 outputs.
            BusOutputNameHandle = 0x017C;
            for (int Outputs = 282; Outputs < (282 + BaseObject.MaxNumberOfOutputsPerRack); Outputs++)
            {
                MainWindow.SplashScreen.Dispatcher.Invoke(new Splash.UpdateProgressStatus(MainWindow.SplashScreen.UpdateBarStatus)); //Call the update progress bar->
                message.addedAudioChannelIn(new SingleAudioLink((ushort)Outputs, Handle, BusOutputNameHandle));
                BusOutputNameHandle++;
            }
            // Sends the second rack's subscription, built the same way as the first but addressed
            // to RackControllerNames[3].
            DmSendMessage(message);
            //======================================================================================================//
            message = new BulkAudioSubscriptionMsg()
            {
                SrcHandle = this.Handle,
                DestHandle = GetAudioHandle(BaseObject.RackControllerNames[0]),
                SourceServerID = this.DeviceServerID
            };
        }
        /// <summary>
        /// Fills the per-slot pools. Each of the NumberOfMultiChannelSlots iterations takes five
        /// consecutive values from currentHandle. If currentHandle is h on entry, slot C's objects
        /// get handles h+5C through h+5C+4, and the list index of each object equals its slot.
        /// </summary>
        private void CreateCustomObjects()
        {
            for (int C = 0; C < BaseObject.NumberOfMultiChannelSlots; C++)
            {
                // Object names end with the slot number, so objects of the same kind in different
                // slots get different names for the name map.
                InputChannelCtrlObj input = new InputChannelCtrlObj(this, C, true, C)
                {
                    Name = "Custom Input" + C.ToString(),
                    Handle = currentHandle++
                };
                // Each object goes into both lookup maps and into its kind's list. Later code
                // picks objects out of the list by position.
                ObjectHandleMap.Add(input.Handle, input);
                ObjectNameMap.Add(input.Name, input);
                CustomChannelObjects.Add(input);
                //Setup the Multi Channel Objects
                InputChannelCtrlObjBus inputBus = new InputChannelCtrlObjBus(this, C)
                {
                    Name = "Custom Input Bus" + C.ToString(),
                    Handle = currentHandle++
                };
                ObjectHandleMap.Add(inputBus.Handle, inputBus);
                ObjectNameMap.Add(inputBus.Name, inputBus);
                CustomChannelBusObjects.Add(inputBus);

                // Each output slot is paired with an output-matrix object and a VCA object, built
                // and registered in the same way.
                OutputChannelCtrlObj output = new OutputChannelCtrlObj(this, C, true, C)
                {
                    Name = "Custom Output" + C.ToString(),
                    Handle = currentHandle++
                };
                ObjectHandleMap.Add(output.Handle, output);
                ObjectNameMap.Add(output.Name, output);
                CustomOutputObjects.Add(output);

                OutputChannelCtrlObjBus outputBus = new OutputChannelCtrlObjBus(this, C)
                {
                    Name = "Custom Output Matrix" + C.ToString(),
                    Handle = currentHandle++
                };
                ObjectHandleMap.Add(outputBus.Handle, outputBus);
                ObjectNameMap.Add(outputBus.Name, outputBus);
                CustomOutputMatrixObjects.Add(outputBus);

                VCADisplayObj vca = new VCADisplayObj(this)
                {
                    Name = "Custom VCA" + C.ToString(),
                    Handle = currentHandle++
                };
                ObjectHandleMap.Add(vca.Handle, vca);
                ObjectNameMap.Add(vca.Name, vca);
                CustomVCAObjects.Add(vca);
            }
        }

        /// <summary>
        /// Rebuilds the custom layer from CustomLayer, where each item's list position chooses the
        /// strip. Item i uses index i of the pooled lists, so the list can be no longer than the
        /// pools built by CreateCustomObjects.
        /// </summary>
        public void AttachControltoCustomLayer(List<Libitem> CustomLayer)
        {
            // CustomassignmentsMade stays false while the layer is cleared and refilled, and is
            // set again before the loop starts in case clearing changed it.
            CustomassignmentsMade = false;
            this.ClearCustomLayer();
            CustomassignmentsMade = false;

            //Use this Layer to populate the Custom layer
            for (int i = 0; i < CustomLayer.Count; i++)
            {
                // An item whose type matches none of these cases is skipped, and its position
                // stays unassigned.
                switch (CustomLayer[i].Type)
                {
                    case Libitem.Types.Input:
                        CustomInput(CustomLayer[i].Number, i);
                        break;

                    case Libitem.Types.Bus:
                        // The four monitor names go to CustomLCRGroup, and every other bus name
                        // goes to CustomOutput. The match is an exact, case-sensitive string
                        // compare.
                        switch (CustomLayer[i].Name)
                        {
                            case "LCR":
                            case "Phones":
                            case "Monitor LR":
                            case "Wedge":
                                CustomLCRGroup(CustomLayer[i].Number, i, CustomLayer[i].Name);
                                break;

                            default:
                                CustomOutput(CustomLayer[i].Number, i, CustomLayer[i].Name);
                                break;
                        }
                        break;

                    // Matrix items go to the same output routine as ordinary buses, with their
                    // name passed along.
                    case Libitem.Types.Mtx:
                        CustomOutput(CustomLayer[i].Number, i, CustomLayer[i].Name);
                        break;

                    case Libitem.Types.VCA:
                        CustomVCA(CustomLayer[i].Number, i);
                        break;
                }
            }
            // Set only after every item has been handled.
            CustomassignmentsMade = true;
        }

        /// <summary>
        /// Binds the pooled input strip at layernum to input channel channumber, then connects its
        /// state variables to the GUI controls at the same layer position.
        /// </summary>
        private void CustomInput(int channumber, int layernum)
        {
            //Assign input channel numbers
            InputChannelCtrlObj InputChanStrip = CustomChannelObjects[layernum];
            InputChanStrip.IpObjIndex = channumber;
            // All four old main and insert routing fields are set to 255 every time a pooled strip
            // is reassigned.
            InputChanStrip.oldLeftMain = 255;
            InputChanStrip.oldLeftInsert = 255;
            InputChanStrip.oldRightMain = 255;
            InputChanStrip.oldRightInsert = 255;
            // The map is emptied first because the pooled strip is reused, so entries from its
            // last assignment would otherwise stay.
            InputChanStrip.WindObjMap.Clear();
            CustomInputCtrls.Add(InputChanStrip);
            CustomStripsinMap.Add(InputChanStrip);

            // The controls are fetched by layernum, so the GUI column always matches the item's
            // position in the layer.
            TopControls topstripctrl = MyMultiChannelWindow.CustomStripController.SingleTopControl(layernum);
            BottomControls bottomstripctrl = MyMultiChannelWindow.CustomStripController.SingleBottomControl(layernum);
            MiddleControls middlestripctrl = MyMultiChannelWindow.CustomStripController.SingleMiddleControl(layernum);

            // The strip receives its GUI controls before the map entries that name the same
            // controls are added.
            InputChanStrip.setupGuiObjects(topstripctrl, middlestripctrl, bottomstripctrl);
            // Top Control Map
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_inserted, topstripctrl);
            // These state variables, covering routing, buss assigns, trim, pan and gate settings,
            // all map to the strip's top control.
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_phaseinvert, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_phantom, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_buss_1, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_buss_2, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_buss_3, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_buss_6, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_1, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_2, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_3, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_4, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_5, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_6, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_stereo_buss_1, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_stereo_buss_2, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_stereo_buss_3, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_7, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_8, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_9, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_10, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_11, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_relay_buss_12, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_stereo_buss_4, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_stereo_buss_5, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_stereo_buss_6, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_master, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_mono, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_LCR, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_Phones, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_Monitor_LR, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_strip_wedge, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_presetting, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_open, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_trim, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_pot, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_gate_use_listen, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_gate_threshold, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_gate_range, topstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_gate_attack, topstripctrl);
            // Switch States
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_lowmid_inserted, bottomstripctrl);
            // Print, status, insert ids and the dead-screen flag map to the bottom control.
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_print, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_lowmid_inserted_id, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_gate_inserted_id, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_filter_inserted_id, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_eq_inserted_id, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_compressor_inserted_id, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_tube, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_dead_screen, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_status, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_filter_inserted, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_betty_boop, bottomstripctrl);
            InputChanStrip.WindObjMap.Add(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelCtlSvIds.MCstrip_gate_inserted, bottomstripctrl);

            //Setup Bus MapObject
            InputChannelCtrlObjBus InputBus = CustomChannelBusObjects[layernum];
            // The paired bus object from the same slot is cleared and reused in the same way as
            // the input strip.
            InputBus.WindObjMap.Clear();
            CustomBusCtrls.Add(InputBus);
            CustomStripsinMap.Add(InputBus);

            // The loop runs MaxOutputChannels / 2 times, using integer division. Each pass handles
            // one middle-strip bus control, which covers a left/right pair.
            BusControlSmall busctrl;
            StateVarsString BusLabel;
            StateVarsSwitch StereoBus;
            // C starts at -1 and is pre-incremented, so the first pass uses bus control 0 and
            // stereo key 1.
            int C = -1;
            int offset = 0;
            int BusModeId = 124;
            // BusModeId advances by two and BusWindId by five per pass. Pass 0 uses names 0–1,
            // modes 124–125 and wind ids 64–68; pass 1 uses names 2–3, modes 126–127 and wind ids
            // 69–73.
            int BusWindId = 64;
            //<==============================================================================>//
            for (int B = 0; B < (BaseObject.MaxOutputChannels / 2); B++)
            {
                // Fetches bus control C from the middle strip. C is pre-incremented here, so the
                // first pass reads control 0.
                busctrl = middlestripctrl.getBusControl(++C);

                //Setup Stereo Bus Labels
                MapIndexName.TryGetValue((offset++), out BusLabel);
                busctrl.BusA_LeftName_Value = BusLabel.Data;
                MapIndexName.TryGetValue((offset++), out BusLabel);
                busctrl.BusA_RightName_Value = BusLabel.Data;

                //Setup Modes
                SvMap.TryGetValue((SurfaceDeviceIDs)BusModeId++, out StateVars aSV);
                // The mode state variable found in SvMap is cast to StateVarsSwitch, and its Data
                // value is copied as an int into the control's mode.
                busctrl.BusA_LeftMode_Value = (int)((StateVarsSwitch)aSV).Data;
                SvMap.TryGetValue((SurfaceDeviceIDs)BusModeId++, out aSV);
                busctrl.BusA_RightMode_Value = (int)((StateVarsSwitch)aSV).Data;
                //StereoSetup
                MapBusOffsetToStereoValue.TryGetValue((C + 1), out StereoBus);
                busctrl.BusAStereo_Value = (int)StereoBus.Data;

                //<==============================================================================>//
                //Setup Wind Object Map
                InputBus.WindObjMap.Add((InputChannelCtlSvIds)BusWindId++, busctrl);
                InputBus.WindObjMap.Add((InputChannelCtlSvIds)BusWindId++, busctrl);
                InputBus.WindObjMap.Add((InputChannelCtlSvIds)BusWindId++, busctrl);
                InputBus.WindObjMap.Add((InputChannelCtlSvIds)BusWindId++, busctrl);
                InputBus.WindObjMap.Add((InputChannelCtlSvIds)BusWindId++, busctrl);
            }
        }

        /// <summary>
        /// Binds the pooled output strip at layernum to a monitor-type output. getMonitorNumber
        /// first converts the item's number using the layer name, and the result is stored as the
        /// strip's output index.
        /// </summary>
        private void CustomLCRGroup(int channumber, int layernum, string LayerName)
        {
            channumber = getMonitorNumber(LayerName, channumber);
            OutputChannelCtrlObj OutputChanStrip = CustomOutputObjects[layernum];
            OutputChanStrip.OpObjIndex = channumber;
            OutputChanStrip.WindObjMap.Clear();
            CustomOutputCtrls.Add(OutputChanStrip);
            CustomStripsinMap.Add(OutputChanStrip);

            // Uses the output-channel versions of the custom strip controls for the same layer
            // position.
            TopControlsOutputChannels topstripctrl = MyMultiChannelWindow.CustomStripController.SingleTopControlOutputCUSTOM(layernum);
            BottomControlsOutputChannels bottomstripctrl = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(layernum);
            MiddleControlsOutputChannels middlestripctrl = MyMultiChannelWindow.CustomStripController.SingleMiddleControlOutputCUSTOM(layernum);

            //Remove the Higher Level Controls
            bottomstripctrl.OutputPanCtrl.Visibility = Visibility.Hidden;
            topstripctrl.TopControlsOutputChannels_TrimControl.Visibility = Visibility.Hidden;
            topstripctrl.TopControlsOutputChannels_FGQControl.Visibility = Visibility.Hidden;
            topstripctrl.topctrlOutputCompressor.Visibility = Visibility.Hidden;
            //Set Monitor Selected
            switch (LayerName)
            {
                case "LCR":
                    middlestripctrl.LCRStrip = true;
                    break;
                case "Phones":
                    //Set Monitor Selected    
                    middlestripctrl.PhonesStrip = true;
                    break;
                case "Monitor LR":
                    //Select Monitor Selected    
                    middlestripctrl.MonitorLRStrip = true;
                    break;
                case "Wedge":
                    //Select Monitor Selected    
                    middlestripctrl.WedgeStrip = true;
                    break;
            }
            // The layer name itself is written into the strip's name label.
            bottomstripctrl.StripeChannelNameOutput.TextValue_Value = LayerName;
        }
    }
}
