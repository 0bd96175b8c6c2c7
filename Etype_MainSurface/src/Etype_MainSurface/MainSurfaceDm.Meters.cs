using Galritra;
using Galritra.Objects;
using static Galritra.Objects.Preferences;
using static Galritra.Objects.StateVariablesIds;
using CDC_Globals;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Etype_MainSurface
{
    public partial class MainSurfaceDm : SurfaceDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// Applies the stored channel mode of every Channel item in the current custom surface to
        /// its strip. j is the strip slot index: it advances for Channel and Group items only, so
        /// items of other types do not use up a slot in this count.
        /// </summary>
        public void processAllCustomChannelModes()
        {
            // A zero or negative offset means no custom slots are on screen, so nothing is
            // updated.
            if (ScreenOffsett > 0)
            {
                var j = 0;
                ushort i = 0;
                ushort mappedChannel = 0;
                foreach (var ChannelInfo in CurrentCustSurface)
                {
                    switch (ChannelInfo.Type)
                    {
                        case GalritraDataLib.LayerLibItem.Libitem.Types.Channel:
                            i = (ushort)ChannelInfo.Number;
                            // The raw item number is mapped to its input index; that mapped index
                            // is the one used for the DSPLinked flag test and the output-mapping
                            // lookup.
                            mappedChannel = I_O_MappingObj.getMappedInputIndex(i);
                            OutputMappingData OutputMappingInfo = I_O_MappingObj.getOutputMappedData(mappedChannel);
                            // The status block holds one entry per channel pair: the double
                            // division is truncated by the ushort cast, so channel 5 gives 2.5 →
                            // 2, and channels 4 and 5 both read entry 2.
                            ushort chmodeindex = (ushort)((double)i / 2);
                            // The status byte is cast straight to the enum; a value matching no
                            // case below falls to default and leaves the strip as it was.
                            ChannelModeStatusFlags chModeStatus = (ChannelModeStatusFlags)ChannelModeBlockDataStatus.Data[chmodeindex];
                            BottomControls myBottomControl = MyMultiChannelWindow.CustomStripController.SingleBottomControl(j);
                            TopControls myTopControl = MyMultiChannelWindow.CustomStripController.SingleTopControl(j);
                            // A DSPLinked flag from the I/O mapping overrides the status block.
                            // The strip gets stereo mode 2, and its input, dynamics, EQ, pan and
                            // bus sections are hidden by passing false to
                            // SetCustomChannelModeView. The name colours are not changed on this
                            // path.
                            if (I_O_MappingObj.getMappedInputChannelFlag(mappedChannel) == ChannelModeTypeFlags.DSPLinked)
                            {
                                myBottomControl.ChannelMode = 2;
                                // BeginInvoke queues the gain-stereo update and returns without
                                // waiting, whereas the Dispatcher.Invoke calls below block until
                                // the UI thread has run them.
                                myTopControl.Dispatcher.BeginInvoke(new UpdateSingleInputGainStereo(UpdateTopCtrlsInputGainStereoMode), myTopControl, 2);
                                SetCustomChannelModeView(j, false);
                                myTopControl.TopControls_InputGainControl.Dispatcher.Invoke(() =>
                                {
                                    myTopControl.TopControls_InputGainControl.StereoChannelModeValue = true;
                                    // Going stereo closes any open bus-extended windows on either
                                    // side; the null checks skip windows that were never created.
                                    if (myTopControl.myMainSurfaceDm.busextendwnd_left != null) { myTopControl.myMainSurfaceDm.busextendwnd_left.CloseBusExtendedWnd(); }
                                    if (myTopControl.myMainSurfaceDm.busextendwnd_right != null) { myTopControl.myMainSurfaceDm.busextendwnd_right.CloseBusExtendedWnd(); }
                                });
                            }
                            else
                            {
                                switch (chModeStatus)
                                {
                                    case ChannelModeStatusFlags.MONO:
                                        // The ChannelMode values used here are 0 for mono, 1 for
                                        // master/linked slave, 2 for stereo and 4 for talkback.
                                        // Each strip's value is also passed to
                                        // UpdateTopCtrlsInputGainStereoMode, so the top and bottom
                                        // controls agree.
                                        myBottomControl.ChannelMode = 0;
                                        myBottomControl.Dispatcher.Invoke(() =>
                                        {
                                            myBottomControl.EnableTalkBack = false;
                                            // FindResource throws if the resource key cannot be
                                            // found, so each colour key named in this switch must
                                            // exist in the control's resources.
                                            myBottomControl.StripeChannelName.Background = (SolidColorBrush)myBottomControl.FindResource("MonoChannelColorResource");
                                            myBottomControl.StripeChannelName.Foreground = (SolidColorBrush)myBottomControl.FindResource("MonoChannelColorResourceFG");
                                            myBottomControl.LeftRightCtrl.StereoChannelModeValue = false;
                                        });
                                        myTopControl.Dispatcher.BeginInvoke(new UpdateSingleInputGainStereo(UpdateTopCtrlsInputGainStereoMode), myTopControl, 0);
                                        SetCustomChannelModeView(j, true);
                                        myTopControl.TopControls_InputGainControl.Dispatcher.Invoke(() => { myTopControl.TopControls_InputGainControl.StereoChannelModeValue = false; });
                                        break;
                                    case ChannelModeStatusFlags.MasterMonoLinkedSlave:
                                        // A linked slave keeps mono-style controls (stereo flags
                                        // false) but gets the linked colour pair.
                                        myBottomControl.ChannelMode = 1;
                                        myBottomControl.Dispatcher.Invoke(() =>
                                        {
                                            myBottomControl.EnableTalkBack = false;
                                            myBottomControl.StripeChannelName.Background = (SolidColorBrush)myBottomControl.FindResource("LinkedChannelColorResource");
                                            myBottomControl.StripeChannelName.Foreground = (SolidColorBrush)myBottomControl.FindResource("LinkedChannelColorResourceFG");
                                            myBottomControl.LeftRightCtrl.StereoChannelModeValue = false;
                                        });
                                        SetCustomChannelModeView(j, true);
                                        myTopControl.Dispatcher.BeginInvoke(new UpdateSingleInputGainStereo(UpdateTopCtrlsInputGainStereoMode), myTopControl, 1);
                                        myTopControl.TopControls_InputGainControl.Dispatcher.Invoke(() => { myTopControl.TopControls_InputGainControl.StereoChannelModeValue = false; });
                                        break;
                                    case ChannelModeStatusFlags.CurrentStereoDisplay:
                                        // The stereo status behaves like the DSPLinked path but
                                        // also recolours the name strip and sets the left/right
                                        // control to stereo.
                                        myBottomControl.ChannelMode = 2;
                                        myBottomControl.Dispatcher.Invoke(() =>
                                        {
                                            myBottomControl.EnableTalkBack = false;
                                            myBottomControl.StripeChannelName.Background = (SolidColorBrush)myBottomControl.FindResource("StereoChannelColorResource");
                                            myBottomControl.StripeChannelName.Foreground = (SolidColorBrush)myBottomControl.FindResource("StereoChannelColorResourceFG");
                                            myBottomControl.LeftRightCtrl.StereoChannelModeValue = true;
                                        });
                                        SetCustomChannelModeView(j, true);
                                        myTopControl.Dispatcher.BeginInvoke(new UpdateSingleInputGainStereo(UpdateTopCtrlsInputGainStereoMode), myTopControl, 2);
                                        myTopControl.TopControls_InputGainControl.Dispatcher.Invoke(() => {
                                            myTopControl.TopControls_InputGainControl.StereoChannelModeValue = true;
                                            if (myTopControl.myMainSurfaceDm.busextendwnd_left != null) { myTopControl.myMainSurfaceDm.busextendwnd_left.CloseBusExtendedWnd(); }
                                            if (myTopControl.myMainSurfaceDm.busextendwnd_right != null) { myTopControl.myMainSurfaceDm.busextendwnd_right.CloseBusExtendedWnd(); }
                                        });

                                        break;
                                    case ChannelModeStatusFlags.StereoLRTalkBack:
                                        // Talkback is the only mode that turns EnableTalkBack on.
                                        myBottomControl.ChannelMode = 4;
                                        myBottomControl.Dispatcher.Invoke(() =>
                                        {
                                            myBottomControl.EnableTalkBack = true;
                                            myBottomControl.StripeChannelName.Background = (SolidColorBrush)myBottomControl.FindResource("TalkBackChannelColorResource");
                                            myBottomControl.StripeChannelName.Foreground = (SolidColorBrush)myBottomControl.FindResource("TalkBackChannelColorResourceFG");
                                            myBottomControl.LeftRightCtrl.StereoChannelModeValue = false;
                                        });
                                        SetCustomChannelModeView(j, true);
                                        myTopControl.Dispatcher.BeginInvoke(new UpdateSingleInputGainStereo(UpdateTopCtrlsInputGainStereoMode), myTopControl, 4);
                                        myTopControl.TopControls_InputGainControl.Dispatcher.Invoke(() => { myTopControl.TopControls_InputGainControl.StereoChannelModeValue = false; });
                                        // Talkback also collapses this slot's bus controls and
                                        // shows the talkback marker, with the bus stereo flag
                                        // false; processCustomMiddleIcons may return early when
                                        // its cached values already match.
                                        processCustomMiddleIcons(j, Visibility.Visible, false);
                                        processCustomMiddleIcons(j, Visibility.Visible, false);                                   
                                        break;
                                    // User-option modes and unknown statuses change nothing, but j
                                    // still advances so the next Channel item lands on the next
                                    // slot.
                                    case ChannelModeStatusFlags.UserOptionChannelModes:
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // Advancing once per Channel item keeps j in step with the strip slot
                            // being drawn.
                            j++;
                            break;

                        // Groups use up a strip slot but get no mode styling.
                        case GalritraDataLib.LayerLibItem.Libitem.Types.Group:
                            j++;
                            break;

                        // Other item types do not advance j.
                        default:
                            break;

                    }
                }

            }
        }

        /// <summary>
        /// Sets the bus stereo flag and switches the middle control of one slot between its bus
        /// controls and the talkback marker. It returns at once when the slot, visibility and flag
        /// all equal the cached local values. The stereo flag is cached on every run, but the
        /// visibility is cached only in the Visible branch.
        /// </summary>
        private void processCustomMiddleIcons(int SlotNumber, Visibility TalkbackVisibilty, bool StereoBusFlag)
        {
            if (localSlotNumber == SlotNumber && localTalkbackVisibilty == TalkbackVisibilty && localStereoBusFlag == StereoBusFlag) { return; }

            MiddleControls myMiddleControl = MyMultiChannelWindow.CustomStripController.SingleMiddleControl(SlotNumber);
            myMiddleControl.Dispatcher.Invoke(() =>
            {
                // One bus control exists per output pair; integer division gives, for example, 30
                // outputs → 15 controls, indices 0 to 14.
                for (int i = 0; i < BaseObject.MaxOutputChannels / 2; ++i)
                {
                    myMiddleControl.getBusControl(i).BusStereoChannel_Value = StereoBusFlag;
                }
                localStereoBusFlag = StereoBusFlag;
                // Collapsed talkback means normal bus view: every bus control is shown and the
                // marker is hidden; any other value does the reverse.
                if (TalkbackVisibilty == Visibility.Collapsed)
                {
                    for (int i = 0; i < BaseObject.MaxOutputChannels / 2; ++i)
                    {
                        myMiddleControl.getBusControl(i).Visibility = Visibility.Visible;
                    }
                    myMiddleControl.TalkBackIdent.Visibility = Visibility.Collapsed;

                }
                else
                {
                    for (int i = 0; i < BaseObject.MaxOutputChannels / 2; ++i)
                    {
                        myMiddleControl.getBusControl(i).Visibility = Visibility.Collapsed;
                    }
                    myMiddleControl.TalkBackIdent.Visibility = Visibility.Visible;
                    localTalkbackVisibilty = TalkbackVisibilty;
                }
            });
        }
        /// <summary>
        /// The channel argument is a strip slot index, not a channel number. All five updates are
        /// queued with BeginInvoke, so this returns before any visibility has changed on screen.
        /// </summary>
        private void SetCustomChannelModeView(int channel, bool Visible)
        {
            TopControls myTopControl = MyMultiChannelWindow.CustomStripController.SingleTopControl(channel);
            BottomControls myBottomControl = MyMultiChannelWindow.CustomStripController.SingleBottomControl(channel);
            MiddleControls myMiddleControl = MyMultiChannelWindow.CustomStripController.SingleMiddleControl(channel);

            //if the Mode is changed internallay trigger a property changed to update the visiblity sets
            myTopControl.Dispatcher.BeginInvoke(new UpdateInputVisiableStatus(UpdateInputVisible), myTopControl, Visible);
            myTopControl.Dispatcher.BeginInvoke(new UpdateDynamicsVisiableStatus(UpdateDynamicsVisible), myTopControl, Visible);
            myTopControl.Dispatcher.BeginInvoke(new UpdateEqVisiableStatus(UpdateEqVisible), myTopControl, Visible);
            myBottomControl.Dispatcher.BeginInvoke(new UpdatePanVisibleStatus(UpdatePanVisible), myBottomControl, Visible);
            myMiddleControl.Dispatcher.BeginInvoke(new UpdateBusesVisibleStatus(UpdateBusesVisible), myMiddleControl, Visible);
        }

        /// <summary>
        /// Matches the layer name exactly, with case-sensitive ordinal comparison. The first group
        /// of names returns the channel unchanged, the second adds MaxOutputChannels, and unknown
        /// names return it unchanged. With 48 outputs, "Wedge" and channel 3 return 51.
        /// </summary>
        public int getMonitorNumber(string LayerName, int channel)
        {
            // Set monitor channel correctly for the CustomChannelMode
            switch (LayerName)
            {
                case "LCR":
                case "Phones":
                case "Monitor LR":
                case "MixLeft":
                case "MixRight":
                case "MixCentre":
                    break;
                    
                case "Monitor R":
                case "Wedge":
                case "Monitor W":
                case "Phones L":
                case "Phones R":
                case "Monitor L":
                    channel = channel + BaseObject.MaxOutputChannels;
                    break;

                default:
                    break;
            }
            return channel;
        }

        /// <summary>
        /// Returns at once while a screen meter refresh is running. Otherwise the work is started
        /// on a pool task, and this method returns without waiting for it to finish.
        /// </summary>
        public void MeterData_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {

            if(InMeters) { return;  }

                Task.Factory.StartNew(() =>
                {
                    #region Update the Meter Modes of existing Processor Units.
                    // The six meter-mode values are copied from their state variables on every
                    // pass, so the refresh below sees the latest modes.
                    this.MeterMode = MeterModesSv.Data;
                    this.MeterModeR = MeterModesRSv.Data;
                    this.MeterModeB = MeterModesBSv.Data;
                    this.MeterModeBR = MeterModesBRSv.Data;
                    this.MeterModeB_FL = MeterModesBusFollowLeftSv.Data;
                    this.MeterModeB_FR = MeterModesBusFollowRightSv.Data;
                    #endregion

                    #region Update Live Meters with whats currently on the outputs (prior to gain)

                    #region Data from the IP Devices has been received. Each device has to update its own output meters            
                    // Each IP device owns a 64-entry slice of every raw block: IP0 at 0–63, IP1 at
                    // 64–127, IP2 at 128–191. A slice is copied when either the device or its
                    // IP0r/IP1r/IP2r partner reports port-map status. The data is always taken
                    // from the first device of the pair.
                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockOutputA, 0, RawMeterBlockOutputA, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockOutputA, 0, RawMeterBlockOutputA, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockOutputA, 0, RawMeterBlockOutputA, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockOutputB, 0, RawMeterBlockOutputB, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockOutputB, 0, RawMeterBlockOutputB, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockOutputB, 0, RawMeterBlockOutputB, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockOutputComp, 0, RawMeterBlockOutputComp, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockOutputComp, 0, RawMeterBlockOutputComp, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockOutputComp, 0, RawMeterBlockOutputComp, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockInputA, 0, RawMeterBlockInputA, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockInputA, 0, RawMeterBlockInputA, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockInputA, 0, RawMeterBlockInputA, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockInputB, 0, RawMeterBlockInputB, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockInputB, 0, RawMeterBlockInputB, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockInputB, 0, RawMeterBlockInputB, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockInputC, 0, RawMeterBlockInputC, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockInputC, 0, RawMeterBlockInputC, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockInputC, 0, RawMeterBlockInputC, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockInputD, 0, RawMeterBlockInputD, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockInputD, 0, RawMeterBlockInputD, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockInputD, 0, RawMeterBlockInputD, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockInputComp, 0, RawMeterBlockInputComp, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockInputComp, 0, RawMeterBlockInputComp, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockInputComp, 0, RawMeterBlockInputComp, 128, 64); }

                    if (IP0.getPORTMAPstatus() || IP0r.getPORTMAPstatus()) { Array.Copy(IP0.MeterBlockInputGateState, 0, RawMeterBlockInputGateState, 0, 64); }
                    if (IP1.getPORTMAPstatus() || IP1r.getPORTMAPstatus()) { Array.Copy(IP1.MeterBlockInputGateState, 0, RawMeterBlockInputGateState, 64, 64); }
                    if (IP2.getPORTMAPstatus() || IP2r.getPORTMAPstatus()) { Array.Copy(IP2.MeterBlockInputGateState, 0, RawMeterBlockInputGateState, 128, 64); }
                    #endregion
                    #region Data from the OP Devices has been received. Each device has to update its own output meters.

                    // OP0 supplies the first 6 LCR meter values. OP1's whole output blocks go in
                    // after the three IP slices at offset 192, so each destination needs at least
                    // 192 plus OP1's block length entries, or Array.Copy throws.
                    if (OP0.getPORTMAPstatus() && OP0.getPORTMAPstatus()) { Array.Copy(OP0.MeterBlockOutputLCR, 0, RawMeterBlockLCR, 0, 6); }
                    if (OP1.getPORTMAPstatus() && OP1.getPORTMAPstatus())
                    {
                        Array.Copy(OP1.MeterBlockOutputA, 0, RawMeterBlockOutputA, 192, OP1.MeterBlockOutputA.Length);
                        Array.Copy(OP1.MeterBlockOutputB, 0, RawMeterBlockOutputB, 192, OP1.MeterBlockOutputB.Length);
                        Array.Copy(OP1.MeterBlockOutputComp, 0, RawMeterBlockOutputComp, 192, OP1.MeterBlockOutputComp.Length);
                    }
                    #endregion
                    #endregion

                    #region Output meters.
                    // Screen meters are refreshed only while the main window is active; otherwise
                    // the task sleeps 100 ms on its pool thread and ends.
                    if (MyMainWindows.IsActive)
                    {
                        if (!InMeters)
                        {
                            // Setting InMeters around the refresh makes further calls to this
                            // method return at their first line until the refresh ends.
                            InMeters = true;
                            if (Preferences.ShowFaders)
                            {
                                UpdatateScreenLevelMeters();
                            }
                            InMeters = false;
                        }
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    #endregion
                    return;
                });
            
        }

        /// <summary>
        /// This function needs to know what is being displayed on the screen, as the meter modes have been changed by the individual cells.
        /// Firstly it needs to control which cells are being displayed and match the meter block appropriately.
        /// Secondly it needs to set the meter pointers for each cell correctly.
        /// </summary>
        private byte[] UpdateScreenFollowMeters(byte[] RawMeterData, ushort StartChannel, byte[] USBMeterBuffer, bool localInputLayerActive, byte[] LCRMeterData, byte[] MonMeterData)
        {
            // Arrays are reference types, so this is the same array as USBMeterBuffer, not a copy;
            // the returned array is the filled input buffer.
            byte[] Local_MeterBlock = USBMeterBuffer;

            //Work out which meter is starting on this desk.
            //Cue Case
            ushort Local_MeterBlock_r = 0;
            // n walks RawMeterData on the input layer; it starts at the mono index of the mapped
            // start channel.
            ushort n = 0;
            if (localInputLayerActive == true)
            {
                Local_MeterBlock_r = I_O_MappingObj.getMappedInputChannel(StartChannel);
                n = I_O_MappingObj.getMonoInputIndex(Local_MeterBlock_r);
            }
            else
            {
                // Outside the input layer, start channels below 64 are moved past the input
                // section; with 64 inputs, channel 10 reads raw entry 74.
                if (StartChannel < 64)
                {
                    StartChannel = (ushort)(StartChannel + BaseObject.MaxInputChannels);
                }
            }

            //Setup Cue Case
            sbyte Local_MeterBlock_CueCase = -128;
            // The -128 filler above becomes byte 128 when cast, the same value InitMeters writes
            // into the output and LCR raw blocks.
            int i_Screen_offset = 0;
            int i_followrightscreen = 0;
            // On the left side the custom pairs come first, ScreenOffsett of them. On the right
            // side, SlotCount minus ScreenOffsett normal pairs come first. With 24 slots and an
            // offset of 8, that gives 16 normal pairs and then 8 custom ones.
            if (CustomScreenSideIsLeft)
            {
                i_Screen_offset = ScreenOffsett;
            }
            else
            {
                i_followrightscreen = BaseObject.NumberOfMultiChannelSlots - ScreenOffsett;
                // When the offset equals the slot count there are no normal pairs, so custom
                // filling starts at once.
                if (i_followrightscreen == 0)
                {
                    i_Screen_offset = ScreenOffsett;
                }
            }

            //Now loop the virtual USB meter buffer
            int customChannelCounter = 0;
            // Bytes 0 and 1 are never written; each pass fills one left/right pair. For a 50-byte
            // buffer i runs 2, 4 … 48, giving 24 pairs.
            for (int i = 2; i < USBMeterBuffer.Length; i = i + 2)
            {
                if (i_Screen_offset > 0)
                {
                    // An empty custom surface fills each custom pair with the 128 filler.
                    if (CurrentCustSurface.Count < 1)
                    {
                        USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                        USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                    }
                    else
                    {
                        // customChannelCounter advances once per custom pair whatever the item
                        // type, so pair k always shows item k.
                        switch (CurrentCustSurface[customChannelCounter].Type)
                        {
                            case GalritraDataLib.LayerLibItem.Libitem.Types.Channel:
                                Local_MeterBlock_r = I_O_MappingObj.getMappedInputIndex((ushort)CurrentCustSurface[customChannelCounter].Number);
                                // A DSPLinked channel shows raw entries Number and Number+1 as a
                                // stereo pair. Other channels show entry Number with filler on the
                                // right. Both index by the item number, not by the mapped index.
                                if (I_O_MappingObj.getMappedInputChannelFlag(Local_MeterBlock_r) == ChannelModeTypeFlags.DSPLinked)
                                {
                                    USBMeterBuffer[i] = RawMeterData[(ushort)CurrentCustSurface[customChannelCounter].Number];
                                    USBMeterBuffer[i + 1] = RawMeterData[(ushort)CurrentCustSurface[customChannelCounter].Number + 1];
                                }
                                else
                                {
                                    USBMeterBuffer[i] = RawMeterData[(ushort)CurrentCustSurface[customChannelCounter].Number];
                                    USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                }
                                break;
                            case GalritraDataLib.LayerLibItem.Libitem.Types.Group:
                                // Group meters are in the raw block after the inputs, at Number +
                                // MaxInputChannels.
                                USBMeterBuffer[i] = RawMeterData[CurrentCustSurface[customChannelCounter].Number + BaseObject.MaxInputChannels];
                                USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                break;

                            case GalritraDataLib.LayerLibItem.Libitem.Types.LCRMeters:
                                switch (CurrentCustSurface[customChannelCounter].Name)
                                {
                                    // Without mix channels, the LCR, Wedge and Monitor LR items
                                    // show only filler.
                                    case "LCR":
                                        if (BaseObject.MaxMixChannels != 0)
                                        {
                                            USBMeterBuffer[i] = LCRMeterData[0];
                                            USBMeterBuffer[i + 1] = LCRMeterData[1];
                                        }
                                        else
                                        {
                                            USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                                            USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                        }
                                        break;
                                    case "Wedge":
                                        if (BaseObject.MaxMixChannels != 0)
                                        {
                                            USBMeterBuffer[i] = MonMeterData[2];
                                            USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                        }
                                        else
                                        {
                                            USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                                            USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                        }
                                        break;
                                    // The Phones pair is chosen by output count: 24, 48 and 56 use
                                    // monitor entries 3 and 4, while 30, 54 and 62 use entries 0
                                    // and 1. Any other count writes nothing, so the pair keeps
                                    // whatever the buffer already held.
                                    case "Phones":
                                        switch (BaseObject.MaxOutputChannels)
                                        {
                                            case 24:
                                                USBMeterBuffer[i] = MonMeterData[3];
                                                USBMeterBuffer[i + 1] = MonMeterData[4];
                                                break;
                                            case 30:
                                                USBMeterBuffer[i] = MonMeterData[0];
                                                USBMeterBuffer[i + 1] = MonMeterData[1];
                                                break;
                                            case 48:
                                                USBMeterBuffer[i] = MonMeterData[3];
                                                USBMeterBuffer[i + 1] = MonMeterData[4];
                                                break;
                                            case 54:
                                                USBMeterBuffer[i] = MonMeterData[0];
                                                USBMeterBuffer[i + 1] = MonMeterData[1];
                                                break;
                                            case 56:
                                                USBMeterBuffer[i] = MonMeterData[3];
                                                USBMeterBuffer[i + 1] = MonMeterData[4];
                                                break;
                                            case 62:
                                                USBMeterBuffer[i] = MonMeterData[0];
                                                USBMeterBuffer[i + 1] = MonMeterData[1];
                                                break;
                                        }
                                        break;

                                    case "Monitor LR":
                                        if (BaseObject.MaxMixChannels != 0)
                                        {
                                            USBMeterBuffer[i] = MonMeterData[0];
                                            USBMeterBuffer[i + 1] = MonMeterData[1];
                                        }
                                        else
                                        {
                                            USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                                            USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                        }
                                        break;

                                    // The mix items read LCR entries 0, 1 and 2 whether or not mix
                                    // channels exist.
                                    case "MixLeft":
                                        USBMeterBuffer[i] = LCRMeterData[0];
                                        USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                        break;
                                    case "MixRight":
                                        USBMeterBuffer[i] = LCRMeterData[1];
                                        USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                        break;
                                    case "MixCentre":
                                        USBMeterBuffer[i] = LCRMeterData[2];
                                        USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                        break;
                                    default:
                                        // For other names, 48 and 56 outputs index the monitor
                                        // data by Number minus MaxMixChannels. 54 and 62 outputs
                                        // match the name against "Phones L" first, then "Phones
                                        // R". Any other output count leaves the pair untouched.
                                        switch (BaseObject.MaxOutputChannels)
                                        {
                                            case 48:
                                                USBMeterBuffer[i] = MonMeterData[CurrentCustSurface[customChannelCounter].Number - BaseObject.MaxMixChannels];
                                                USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                break;
                                            case 54:

                                                if (CurrentCustSurface[customChannelCounter].Name.Contains("Phones L"))
                                                {
                                                    USBMeterBuffer[i] = MonMeterData[0];
                                                    USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                }
                                                else if (CurrentCustSurface[customChannelCounter].Name.Contains("Phones R"))
                                                {
                                                    USBMeterBuffer[i] = MonMeterData[1];
                                                    USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                }
                                                else
                                                {
                                                    USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                                                    USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                }
                                                break;
                                            case 56:
                                                USBMeterBuffer[i] = MonMeterData[CurrentCustSurface[customChannelCounter].Number - BaseObject.MaxMixChannels];
                                                USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                break;
                                            case 62:
                                                if (CurrentCustSurface[customChannelCounter].Name.Contains("Phones L"))
                                                {
                                                    USBMeterBuffer[i] = MonMeterData[0];
                                                    USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                }
                                                else if (CurrentCustSurface[customChannelCounter].Name.Contains("Phones R"))
                                                {
                                                    USBMeterBuffer[i] = MonMeterData[1];
                                                    USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                }
                                                else
                                                {
                                                    USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                                                    USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                                }
                                                break;

                                        }
                                        break;
                                }
                                break;
                            // Item types with no meter source get filler in both halves.
                            default:
                                USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                                USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                                break;
                        }

                        
                    }

                    // When i_Screen_offset reaches zero, the next pair goes back to the normal
                    // channel path.
                    --i_Screen_offset;
                    ++customChannelCounter;
                }
                else
                {
                    if (localInputLayerActive == true)
                    {
                        // Once n passes the last input, the remaining pairs get filler instead of
                        // reading beyond the input section.
                        if (n < BaseObject.MaxInputChannels)
                        {
                            // The linked test uses StartChannel, while the reads use n. A linked
                            // channel uses up two raw entries per pair: n = 10 shows entries 10
                            // and 11, and the next pair starts at 12.
                            if (I_O_MappingObj.getMappedInputChannelFlag(StartChannel) == ChannelModeTypeFlags.DSPLinked)
                            {
                                USBMeterBuffer[i] = RawMeterData[n];
                                ++n;
                                USBMeterBuffer[i + 1] = RawMeterData[n];
                            }
                            else
                            {
                                USBMeterBuffer[i] = RawMeterData[n];
                                USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                            }
                            ++n;
                        }
                        else
                        {
                            USBMeterBuffer[i] = (byte)Local_MeterBlock_CueCase;
                            USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                        }
                    }
                    else
                    {
                        // Non-input layers show one raw entry per pair, with filler on the right.
                        USBMeterBuffer[i] = RawMeterData[StartChannel];
                        USBMeterBuffer[i + 1] = (byte)Local_MeterBlock_CueCase;
                    }

                    ++StartChannel;
                    // On the right side, each normal pair counts down toward the point where the
                    // custom section starts.
                    if (!CustomScreenSideIsLeft)
                    {
                        --i_followrightscreen;
                        if (i_followrightscreen == 0) i_Screen_offset = ScreenOffsett;
                    }
                }
            }
            return Local_MeterBlock;
        }

        /// <summary>
        /// Writes the current values of the six meter-mode state variables to the console.
        /// TryGetValue is used so that an unknown ID does not throw.
        /// </summary>
        public void MeterModes_Function(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs SvID)
        {
            StateVars sv;
            SvMap.TryGetValue(SvID, out sv);
            Console.WriteLine("Meter Modes Change to {0}", MeterModesSv.Data);
            Console.WriteLine("Meter Modes B Change to {0}", MeterModesBSv.Data.ToString());
            Console.WriteLine("Meter Modes R Change to {0}", MeterModesRSv.Data);
            Console.WriteLine("Meter Modes BR Change to {0}", MeterModesBRSv.Data);
            Console.WriteLine("Meter Modes BusFollow Left Change to {0}", MeterModesBusFollowLeftSv.Data);
            Console.WriteLine("Meter Modes BusFollow Right Change to {0}", MeterModesBusFollowRightSv.Data);
        }

        public int BaseSlotIndex { get; set; }
        #region INotyfyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        /// <summary>
        /// Setting this property writes the state variable and then notifies its subscribers.
        /// ProcessWaves works the same way; HeadAmpConsoleMode, ConsoleMode and
        /// UserOption_VCAColour write Data without notifying.
        /// </summary>
        public ushort MicAutoNullMode
        {
            get { return MicAutoNullSv.Data; }
            set { MicAutoNullSv.Data = value; MicAutoNullSv.NotifySubscriber(); }
        }
        public byte MicTracking
        {
            get { return MicTrackingSv.Data; }
            set { MicTrackingSv.Data = value; MicTrackingSv.NotifySubscriber(); }
        }

        public bool IsThistheLefthandSurface
        { get; set; }
        public bool ConsolehasTWOScreens
        { get; set; }
        public double TopOfCurrentScreen
        { get; set; }
        public double LeftOfCurrentScreen
        { get; set; }
        public double CurrentScreenHeight
        { get; set; }
        public double CurrentScreenWidth
        { get; set; }
        public bool IsScrollLocked
        { get; set; }
        /// <summary>
        /// The offset is published to the state variable for this surface's side, but only when the
        /// custom screen side is left; otherwise 0 is published. The byte cast keeps the low 8
        /// bits, so 300 would be sent as 44. Subscribers are notified on every set, even when the
        /// value is unchanged.
        /// </summary>
        public int ScreenOffsett
        {
            get { return _ScreenOffsett; }
            set
            {
                _ScreenOffsett = value;

                if (IsThistheLefthandSurface)
                {
                    if (CustomScreenSideIsLeft)
                    {
                        LeftScreenOffsettSv.Data = (byte)value;
                    }
                    else
                    {
                        LeftScreenOffsettSv.Data = 0;
                    }
                    LeftScreenOffsettSv.NotifySubscriber();
                }
                else
                {
                    if (CustomScreenSideIsLeft)
                    {
                        RightScreenOffsettSv.Data = (byte)value;
                    }
                    else
                    {
                        RightScreenOffsettSv.Data = 0;
                    }
                    RightScreenOffsettSv.NotifySubscriber();
                }
            }
        }
        public bool CustomScreenSideIsLeft
        { get; set; }
        public int SavedScreenOffsett
        { get; set; }


        /// <summary>
        /// Exposes the backing collection itself, so callers see later changes to its contents.
        /// </summary>
        public ObservableCollection<Image> LeftFaderOLEDImages { get { return leftFaderOLEDImages; } }

        public bool MultiBusPopout
        { get; set; }

        public bool ShowUserGroups
        { get; set; }
        public bool CollapsedBusMode
        { get; set; }
        public bool SwapIsShown
        { get; set; }


        public byte UserOption_VCAColour
        {
            get
            {
                return UserOption_VCAColourSv.Data;
            }
            set
            {
                UserOption_VCAColourSv.Data = value;
            }
        }

        /// <summary>
        /// A null entry returns the "Bus Error" text; an index outside the array size set in
        /// InitSurfaceArrays throws.
        /// </summary>
        public string getBusName(int Index)
        {
            if (BusNamesArr[Index] == null)
            {
                return "Bus Error";
            }
            else
                return BusNamesArr[Index];
        }

        public byte ProcessWaves { get { return ProcessWavesSv.Data; } set { ProcessWavesSv.Data = value; ProcessWavesSv.NotifySubscriber(); } }
        public byte HeadAmpConsoleMode { get { return HeadAmpConsoleModeSv.Data; } set { HeadAmpConsoleModeSv.Data = value; } }
        public byte ConsoleMode { get { return ConsoleModeSv.Data; } set { ConsoleModeSv.Data = value; } }
        public Galritra.Globals.ConcoleNode returnConsoleNodeType()
        {
            return MyMainWindows.ProcessParameters.ConsoleNodeType;
        }

        /// <summary>
        /// GetConsoleSize must run first, because every array size below is read from the
        /// BaseObject counts it sets. The bus name and output control arrays cover outputs, mix
        /// channels and extra slots together.
        /// </summary>
        private void InitSurfaceArrays()
        {
            BaseObject.GetConsoleSize();

            StartupCounter = 1;
            IpCtlObjArray = new InputChannelCtrlObj[BaseObject.MaxInputChannels];
            InputFaderControlArray = new InputFaderCtrlObj[BaseObject.MaxInputChannels];

            BusNamesArr = new string[BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels + BaseObject.NumberOfExtraSlots];
            OpCtlObjArray = new OutputChannelCtrlObj[BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels + BaseObject.NumberOfExtraSlots];

            // With mix channels present the global bus offset is 0; otherwise it takes the output
            // channel offset.
            if (BaseObject.MaxMixChannels != 0)
            {
                BaseObject.GlobalBusOffset = 0;
            }
            else
            {
                BaseObject.GlobalBusOffset = BaseObject.OutputChannelsOffset;
            }
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The field is reassigned to its own property value, which is the same reference. The
            // step exists to raise the change notification so that bindings refresh.
            leftFaderOLEDImages = LeftFaderOLEDImages;
            NotifyUpdate("LeftFaderOLEDImages");
        }

        /// <summary>
        /// Sets the surface side from the process name; if the name matches none of the four,
        /// IsThistheLefthandSurface keeps its earlier value. The side must be known before
        /// ScreenOffsett is set, because that setter publishes 0 to the state variable for that
        /// side.
        /// </summary>
        public void InitDm()
        {
            if (MyMainWindows.ProcessParameters.IpProcessName == Globals.STR_RightSlaveSurfaceName ||
                MyMainWindows.ProcessParameters.IpProcessName == Globals.STR_RightMasterSurfaceName)
            {
                IsThistheLefthandSurface = false;
            }

            if (MyMainWindows.ProcessParameters.IpProcessName == Globals.STR_LeftMasterSurfaceName ||
                MyMainWindows.ProcessParameters.IpProcessName == Globals.STR_LeftSlaveSurfaceName)
            {
                IsThistheLefthandSurface = true;
            }

            TopOfCurrentScreen = MyMainWindows.ProcessParameters.MultiChannelWindowTop;
            LeftOfCurrentScreen = MyMainWindows.ProcessParameters.MultiChannelWindowLeft;
            CurrentScreenHeight = MyMainWindows.ProcessParameters.ScreenHight;
            CurrentScreenWidth = MyMainWindows.ProcessParameters.ScreenWidth;
            ScreenOffsett = 0;

            ConsolehasTWOScreens = false;

            #region Identify and apply styling to dual screen desk
            // The key is opened with write access. A missing key or value leaves
            // ConsolehasTWOScreens false, and only the three listed console type strings set it
            // true. The string cast throws if the value is stored as another type.
            Microsoft.Win32.RegistryKey dskVersion = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CDC_Globals.CDC_Strings.STR_CDC_InfoKey, true);
            if (dskVersion != null)
            {
                string strDskVersion = (string)dskVersion.GetValue("CDC8_ConsoleType");
                if (strDskVersion != null)
                {
                    switch (strDskVersion)
                    {
                        case "CDC8-32 Single PC":
                        case "CDC7-32 Single PC":
                        case "CDC7s-32 Single PC":
                            ConsolehasTWOScreens = true;
                            break;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Adds the state variable to SvMap; the handler is recorded in SvFunctionMap only when one
        /// is given.
        /// </summary>
        private void AttachSv(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs svID, StateVars sv, CommandHandler handler = null)
        {
            SvMap.Add(svID, sv);

            if (handler != null)
            {
                SvFunctionMap[svID] = handler;
            }
        }

        /// <summary>
        /// Registers a string state variable whose initial value is the empty string.
        /// </summary>
        private void AttachStringSv(StateVariablesIds.StateVariableIDs.SurfaceDeviceIDs svID, CommandHandler handler = null)
        {
            AttachSv(svID, new StateVarsString(string.Empty, false, false), handler);
        }

        /// <summary>
        /// These counters read and write their backing fields with no checks.
        /// </summary>
        public int ChannelScrollLeftCounter
        {
            get { return m_ChannelScrollLeftCounter; }
            set { m_ChannelScrollLeftCounter = value; }
        }

        public int ChannelScrollRightCounter
        {
            get { return m_ChannelScrollRightCounter; }
            set { m_ChannelScrollRightCounter = value; }
        }
        public int ChannelLayerCounter
        {
            get { return m_ChannelLayerCounter; }
            set { m_ChannelLayerCounter = value; }
        }
        public DeviceManager MyDeviceManager
        { get; set; }



        #region Meter Functions

        /// <summary>
        /// Sets the start-up meter values: MaxInputChannels entries of each input block get
        /// INT_RawMeterBlockDefault. MaxOutputChannels × 2 entries of each output and LCR block get
        /// 128, the same value the buffer mapping uses as filler. Each array must be at least that
        /// long.
        /// </summary>
        void InitMeters()
        {
            for (int i = 0; i < BaseObject.MaxInputChannels; ++i)
            {
                RawMeterBlockInputA[i] = INT_RawMeterBlockDefault;
                RawMeterBlockInputB[i] = INT_RawMeterBlockDefault;
                RawMeterBlockInputC[i] = INT_RawMeterBlockDefault;
                RawMeterBlockInputD[i] = INT_RawMeterBlockDefault;
                RawMeterBlockInputComp[i] = INT_RawMeterBlockDefault;
                RawMeterBlockInputGateState[i] = INT_RawMeterBlockDefault;
            }

            for (int i = 0; i < BaseObject.MaxOutputChannels * 2; ++i)
            {
                RawMeterBlockLCR[i] = 128;
                RawMeterBlockOutputA[i] = 128;
                RawMeterBlockOutputB[i] = 128;
                RawMeterBlockOutputComp[i] = 128;
            }
        }
        #endregion
    }
}
