/*
 * Builds the surface device, then routes its messages and updates its screens. The constructor
 * creates the meter buffers, every state variable with the handler AttachSv binds to its id, and
 * then the strip objects and windows. EntryPointMessage sorts what arrives: rack acks record
 * object handles, the first sync posts LinkRackValues, AssignRackNames and the window show to the
 * UI thread, and data messages go through ProcessDataMsg into their variable and its handler.
 * Handlers then call the update methods lower down, which write to strip controls, meters, OLED
 * windows and the multi-bus bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace Etype_MainSurface
{
    /// <summary>
    /// The surface device's construction, its message entry and the screen updates its handlers
    /// post to the strip controls.
    /// </summary>
    public partial class MainSurfaceDm : SurfaceDevice, INotifyPropertyChanged
    {
        /// <summary>Number of per-screen entries of CurrentStripIndexSv (main screens and sidecars).</summary>
        private const int INT_NumberOfScreens = 8;

        /// <summary>
        /// Builds the surface for the process named in mainWindow's parameters: its state variables
        /// and their handlers, its strip objects and its windows. Must run on the UI thread.
        /// </summary>
        public MainSurfaceDm(MainWindow mainWindow, Message.eServerIDs serverID)
        {
            // The back reference lets EntryPointMessage call AudioRackSynced on the window once
            // the rack has synced.
            MyMainWindows = mainWindow;
            MyDeviceManager = this;
            Parent = this;
            // The process name passed in with /surface: becomes the device name, and it is the key
            // this surface registers under in ObjectNameMap.
            Name = mainWindow.ProcessParameters.IpProcessName;
            // The server id of this surface's pipe is kept here; RequestAudioSync and
            // LinkRackValues stamp it as the source of what they send.
            DeviceServerID = serverID;
            // The pipe link exists before any value can notify; it sends once connected.
            TxTreads = new AudioPipes(this);
            // Post-increment: this device takes the counter's current value as its handle and the
            // counter moves on for the next object, so handles stay distinct.
            Handle = currentHandle++;
            ObjectHandleMap.Add(Handle, this);
            ObjectNameMap.Add(Name, this);

            // Runs before the bus-name loop further down, which writes into BusNamesArr by index.
            InitSurfaceArrays();

            // These maps have to exist before the first AttachSv. SvFunctionMap is what
            // ProcessDataMsg looks handlers up in, and SvMap is what the parent loop after the
            // attachments walks.
            SvFunctionMap = new Dictionary<SurfaceDeviceIDs, CommandHandler>();
            SvMap = new Dictionary<SurfaceDeviceIDs, StateVars>();
            SvMapBusControlIndex = new Dictionary<SurfaceDeviceIDs, int>();
            SvMapBusControlLeftBool = new Dictionary<SurfaceDeviceIDs, bool>();
            WindObjMap = new Dictionary<SurfaceDeviceIDs, object>();
            // The left and right mode maps are keyed by bus pair b from 0.
            // MapBusOffsetToStereoValue is filled at b + 1, so its keys start at 1.
            MapBusOffsetToBusLeftMode = new Dictionary<int, StateVarsSwitch>();
            MapBusOffsetToBusRightMode = new Dictionary<int, StateVarsSwitch>();
            MapBusOffsetToStereoValue = new Dictionary<int, StateVarsSwitch>();
            MapIndexName = new Dictionary<int, StateVarsString>();

            // Meters
            RawMeterBlockInputA = new byte[BaseObject.MaxInputChannels];
            // All input blocks hold one byte per input channel. The output-side blocks below share
            // RawMeterBlockOutputA's length.
            RawMeterBlockInputB = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockInputC = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockInputD = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockInputComp = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockInputGateState = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockLCR = new byte[BaseObject.MaxOutputChannels * 2];
            // The length is whichever is larger, two bytes per output channel or 192 plus the
            // meter port block size, so it is big enough for both uses.
            RawMeterBlockOutputA = new byte[Math.Max(BaseObject.MaxOutputChannels * 2, 192 + SurfaceDevice.MeterPort.BlockSize)];
            RawMeterBlockOutputB = new byte[RawMeterBlockOutputA.Length];
            RawMeterBlockOutputComp = new byte[RawMeterBlockOutputA.Length];
            RawMeterBlockMonitors = new byte[RawMeterBlockOutputA.Length];
            // Sized as inputs plus outputs so that UpdatateScreenLevelMeters can copy input block
            // A and output block A into it end to end.
            RawMeterBlock_All = new byte[RawMeterBlockInputA.Length + RawMeterBlockOutputA.Length];
            // Two bytes plus two per multichannel slot. UpdatateScreenLevelMeters replaces this
            // buffer with whatever UpdateScreenFollowMeters returns.
            MeterUsbOutputBuffer = new byte[2 + 2 * BaseObject.NumberOfMultiChannelSlots];
            // Runs only after every raw block above has been allocated.
            InitMeters();
            for (int i = 0; i < RawMeterBlockMonitors.Length; i++)
            {
                // The monitor block is filled with 128 after InitMeters, so that is the value it
                // holds until meter data arrives.
                RawMeterBlockMonitors[i] = 128;
            }
            // This is the single packet the rack sends. MeterDataReceived splits it into the port
            // blocks above before any meter is redrawn.
            Meterdata = new StateVarsBlock(new byte[976], false, false);
            MeterModesSv = new StateVarsSwitch(0, false, false);
            MeterModesRSv = new StateVarsSwitch(0, false, false);
            MeterModesBSv = new StateVarsSwitch(0, false, false);
            MeterModesBRSv = new StateVarsSwitch(0, false, false);
            MeterModesBusFollowLeftSv = new StateVarsSwitch(0, false, false);
            MeterModesBusFollowRightSv = new StateVarsSwitch(0, false, false);
            MetersBrightness = new StateVarsPercentage(INT_DefaultBrightness, false, false);
            SurfaceBrightness = new StateVarsPercentage(INT_DefaultBrightness, false, false);
            OverloadsSv = new StateVarsBlock(new byte[BaseObject.MaxInputChannels + BaseObject.MaxOutputChannels], false, false);
            // A scratch copy that always has the same length as the overload block.
            OverloadDataCopy = new byte[OverloadsSv.Data.Length];
            // One handler, MeterModes_Function, serves all six meter-mode ids below. It receives
            // the id that changed and can tell them apart by it.
            AttachSv(SurfaceDeviceIDs.METERDATA, Meterdata, MeterDataReceived);
            AttachSv(SurfaceDeviceIDs.METERMODES, MeterModesSv, MeterModes_Function);
            AttachSv(SurfaceDeviceIDs.METERMODES_R, MeterModesRSv, MeterModes_Function);
            AttachSv(SurfaceDeviceIDs.METERMODES_B, MeterModesBSv, MeterModes_Function);
            AttachSv(SurfaceDeviceIDs.METERMODES_BR, MeterModesBRSv, MeterModes_Function);
            AttachSv(SurfaceDeviceIDs.METERMODES_BUSFOLLOWLEFT, MeterModesBusFollowLeftSv, MeterModes_Function);
            AttachSv(SurfaceDeviceIDs.METERMODES_BUSFOLLOWRIGHT, MeterModesBusFollowRightSv, MeterModes_Function);
            AttachSv(SurfaceDeviceIDs.METERSBRIGHTNESS, MetersBrightness, MetersBrightness_Function);
            // The lambda ignores the id and passes the brightness value straight on, so a surface
            // brightness change only calls SetSurfaceBrightness.
            AttachSv(SurfaceDeviceIDs.SURFACEBRIGHTNESS, SurfaceBrightness, svID => SetSurfaceBrightness(SurfaceBrightness.Data));
            AttachSv(SurfaceDeviceIDs.OVERLOADS, OverloadsSv, Overloads_Function);

            // Racks and console modes
            Rack1PresentSv = new StateVarsSwitch(0, false, false);
            Rack2PresentSv = new StateVarsSwitch(0, false, false);
            HeadAmpConsoleModeSv = new StateVarsSwitch(0, false, false);
            ConsoleModeSv = new StateVarsSwitch(0, false, false);
            MicTrackingSv = new StateVarsSwitch(0, false, false);
            MicAutoNullSv = new StateVarsSwitch16(0, false, false);
            ProcessWavesSv = new StateVarsSwitch(0, false, false);
            MutegrpSetupMode = new StateVarsSwitch(0, false, false);
            AttachSv(SurfaceDeviceIDs.RACK1PRESENT, Rack1PresentSv, Rack1Present_Function);
            AttachSv(SurfaceDeviceIDs.RACK2PRESENT, Rack2PresentSv, Rack2Present_Function);
            AttachSv(SurfaceDeviceIDs.HEADAMPCONSOLEMODE, HeadAmpConsoleModeSv, HeadAmpConsoleMode_Function);
            // Attached with no handler, so incoming data for this id is stored in its variable and
            // nothing else runs. MicAutoNull, ProcessWaves and the other handler-less ids below
            // behave the same way.
            AttachSv(SurfaceDeviceIDs.CONSOLEMODE, ConsoleModeSv);
            AttachSv(SurfaceDeviceIDs.MICTRACKING, MicTrackingSv, MicTracking_Function);
            AttachSv(SurfaceDeviceIDs.MICAUTONULL, MicAutoNullSv);
            AttachSv(SurfaceDeviceIDs.PROCESSWAVES, ProcessWavesSv);
            AttachSv(SurfaceDeviceIDs.MUTEGRPSETUP, MutegrpSetupMode, MuteGrpSetup_Function);

            // Windows, pop-outs and selection
            WndTopDisplay = new StateVarsSwitch(0, false, false);
            SelectCueRippleChannels_Sv = new StateVarsSwitch(0, false, false);
            // Both copy-name values start at INT_NotSubscribed rather than 0.
            MultiBusCopySourceName = new StateVarsSwitch16(INT_NotSubscribed, false, false);
            MultiBusCopyDestName = new StateVarsSwitch16(INT_NotSubscribed, false, false);
            // Selected_Bus starts at 255, not 0.
            Selected_Bus = new StateVarsSwitch(255, false, false);
            Selected_Bus_Routed = new StateVarsBlock(new byte[BaseObject.MaxInputChannels], false, false);
            Selected_Bus_Name = new StateVarsString(string.Empty, false, false);
            LeftVcaPopoutGroupSv = new StateVarsSwitch(0, false, false);
            RightVcaPopoutGroupSv = new StateVarsSwitch(0, false, false);
            ScrollLockforLeftSv = new StateVarsSwitch(0, false, false);
            ScrollLockforRightSv = new StateVarsSwitch(0, false, false);
            AttachSv(SurfaceDeviceIDs.WNDTOPDISPLAY, WndTopDisplay, WndTopDisplay_Function);
            AttachSv(SurfaceDeviceIDs.CUERIPPLEPARAMETERSELECT, SelectCueRippleChannels_Sv, CueRippleParameterSelect_Function);
            AttachSv(SurfaceDeviceIDs.MULTIBUSCOPYSOURCENAME, MultiBusCopySourceName, MultiBusCopySourceName_Function);
            AttachSv(SurfaceDeviceIDs.MULTIBUSCOPYDESTNAME, MultiBusCopyDestName, MultiBusCopyDestName_Function);
            AttachSv(SurfaceDeviceIDs.SELECTED_BUS, Selected_Bus, Selected_Bus_Function);
            AttachSv(SurfaceDeviceIDs.SELECTED_BUS_ROUTED, Selected_Bus_Routed, Selected_Bus_Routed_Function);
            AttachSv(SurfaceDeviceIDs.SELECTED_BUS_NAME, Selected_Bus_Name);
            AttachSv(SurfaceDeviceIDs.LEFTVCAPOPOUTGROUP, LeftVcaPopoutGroupSv, Process_LeftVcaPopoutGroup);
            AttachSv(SurfaceDeviceIDs.RIGHTVCAPOPOUTGROUP, RightVcaPopoutGroupSv, Process_RightVcaPopoutGroup);
            // The left scroll lock is attached under the CENTERSCROLLLOCK id. Both scroll locks
            // share ProcessScrollLockFunction, which tells them apart by the id it is passed.
            AttachSv(SurfaceDeviceIDs.CENTERSCROLLLOCK, ScrollLockforLeftSv, ProcessScrollLockFunction);
            AttachSv(SurfaceDeviceIDs.RIGHTSCROLLLOCK, ScrollLockforRightSv, ProcessScrollLockFunction);
            // This variable is attached and kept only in the surface's maps; no field holds it.
            AttachSv(SurfaceDeviceIDs.CHANSETUPBUTTON, new StateVarsSwitch(0, false, false));

            // Delay groups A..P
            StateVarsTime[] delayGroups = new StateVarsTime[16];
            // Sixteen delay groups take the contiguous ids DELAYGROUP1 to DELAYGROUP1 + 15. For
            // example, i = 2 attaches group C at DELAYGROUP1 + 2, and Process_DelayGroup learns
            // which group changed from that id.
            for (int i = 0; i < delayGroups.Length; i++)
            {
                delayGroups[i] = new StateVarsTime(0, false, false);
                AttachSv(SvId(SurfaceDeviceIDs.DELAYGROUP1, i), delayGroups[i], Process_DelayGroup);
            }
            // These named fields alias the array entries, so a value arriving through the map is
            // the same object the named field reads.
            DelayGroup_A_Time = delayGroups[0]; DelayGroup_B_Time = delayGroups[1]; DelayGroup_C_Time = delayGroups[2]; DelayGroup_D_Time = delayGroups[3];
            DelayGroup_E_Time = delayGroups[4]; DelayGroup_F_Time = delayGroups[5]; DelayGroup_G_Time = delayGroups[6]; DelayGroup_H_Time = delayGroups[7];
            DelayGroup_I_Time = delayGroups[8]; DelayGroup_J_Time = delayGroups[9]; DelayGroup_K_Time = delayGroups[10]; DelayGroup_L_Time = delayGroups[11];
            DelayGroup_M_Time = delayGroups[12]; DelayGroup_N_Time = delayGroups[13]; DelayGroup_O_Time = delayGroups[14]; DelayGroup_P_Time = delayGroups[15];

            // Channel modes, rack assignment, layers and screen offsets
            ChannelModeBlockDataEvent = new StateVarsBlock(new byte[BaseObject.MaxInputChannels / 2], false, false);
            ChannelModeBlockDataStatus = new StateVarsBlock(new byte[BaseObject.MaxInputChannels / 2], false, false);
            ClearRackInputAssignSv = new StateVarsSwitch16(0, false, false);
            ClearRackOutputAssignSv = new StateVarsSwitch16(0, false, false);
            AssignSocketRangeSv = new StateVarsBlock(new byte[9], false, false);
            // One entry per screen. It is linked to the rack's CurrentInputStripIndex in the
            // direction from surface to rack.
            CurrentStripIndexSv = new StateVarsBlock(new byte[INT_NumberOfScreens], false, false);
            LeftScreenOffsettSv = new StateVarsSwitch(0, false, false);
            RightScreenOffsettSv = new StateVarsSwitch(0, false, false);
            CustomLayerSwitchtSv = new StateVarsSwitch(0, false, false);
            CustomInputChannelLayoutSv = new StateVarsBlock(new byte[BaseObject.MaxInputChannels], false, false);
            // The default layout is the identity map, byte i = i for every input channel. The
            // custom layout starts as all zeros.
            DefaultInputChannelLayoutSv = new StateVarsBlock(Enumerable.Range(0, BaseObject.MaxInputChannels).Select(i => (byte)i).ToArray(), false, false);
            UserOption_FaderDisplaySv = new StateVarsSwitch(0, false, false);
            UserOption_VCAColourSv = new StateVarsSwitch(0, false, false);
            AttachSv(SurfaceDeviceIDs.CHANNELMODEBLOCKEVENT, ChannelModeBlockDataEvent);
            // The handler ignores the id and reruns the full channel-mode refresh through
            // Call_processAllChannelModes whenever a new status block arrives.
            AttachSv(SurfaceDeviceIDs.CHANNELMODEBLOCKSTATUS, ChannelModeBlockDataStatus, svID => Call_processAllChannelModes());
            AttachSv(SurfaceDeviceIDs.CLEARRACKINPUTASSIGN, ClearRackInputAssignSv);
            AttachSv(SurfaceDeviceIDs.CLEARRACKOUTPUTASSIGN, ClearRackOutputAssignSv);
            AttachSv(SurfaceDeviceIDs.ASSIGNSOCKETRANGE, AssignSocketRangeSv);
            AttachSv(SurfaceDeviceIDs.CURRENTSTRIPINDEX, CurrentStripIndexSv);
            AttachSv(SurfaceDeviceIDs.LEFTSCREENOFFSET, LeftScreenOffsettSv);
            AttachSv(SurfaceDeviceIDs.RIGHTSCREENOFFSET, RightScreenOffsettSv);
            AttachSv(SurfaceDeviceIDs.CUSTOMLAYERSWITCH, CustomLayerSwitchtSv);
            AttachSv(SurfaceDeviceIDs.CUSTOMINPUTCHANNELLAYOUT, CustomInputChannelLayoutSv);
            AttachSv(SurfaceDeviceIDs.DEFAULTINPUTCHANNELLAYOUT, DefaultInputChannelLayoutSv);
            AttachSv(SurfaceDeviceIDs.USEROPTION_FADERDISPLAY, UserOption_FaderDisplaySv);
            AttachSv(SurfaceDeviceIDs.USEROPTION_VCACOLOUR, UserOption_VCAColourSv);

            // Bus names, modes and widths: name n at BUSNAME1 + n, the modes of bus pair b at
            // BUSMODE1 + 2b (left) and + 2b + 1 (right), its width at BUSWIDTH1 + b.
            BusLMixLeftBusName = new StateVarsString("Mix L", false, false);
            BusRMixRightBusName = new StateVarsString("Mix R", false, false);
            BusCMixLeftBusName = new StateVarsString("Mix C", false, false);
            // The centre name is stored in the field as named, BusCMixLeftBusName.
            AttachSv(SurfaceDeviceIDs.MIXLEFTBUSNAME, BusLMixLeftBusName);
            AttachSv(SurfaceDeviceIDs.MIXRIGHTBUSNAME, BusRMixRightBusName);
            AttachSv(SurfaceDeviceIDs.MIXCENTREBUSNAME, BusCMixLeftBusName);
            for (int n = 0; n < BaseObject.MaxOutputChannels; n++)
            {
                // Default names count from 1: n = 0 gives "Bus 1" and n = 5 gives "Bus 6".
                StateVarsString busName = new StateVarsString("Bus " + (n + 1), false, false);
                MapIndexName[n] = busName;
                BusNamesArr[n] = busName.Data;
                // Names n and n+1 share the bus control of pair n / 2, and an even n is that
                // control's left name. For example, n = 5 maps to control 2, right side.
                // UpdateSingleBusControlName uses these two maps.
                SvMapBusControlIndex[SvId(SurfaceDeviceIDs.BUSNAME1, n)] = n / 2;
                SvMapBusControlLeftBool[SvId(SurfaceDeviceIDs.BUSNAME1, n)] = (n % 2) == 0;
                AttachSv(SvId(SurfaceDeviceIDs.BUSNAME1, n), busName, ProcessBusName_Function);
            }
            // Pair b takes mode ids BUSMODE1 + 2b for left and + 2b + 1 for right. For example, b
            // = 2 uses BUSMODE1 + 4 and + 5, and its width sits at BUSWIDTH1 + 2 in the width map
            // under key 3.
            for (int b = 0; b < BaseObject.MaxOutputChannels / 2; b++)
            {
                StateVarsSwitch leftMode = new StateVarsSwitch(0, false, false);
                StateVarsSwitch rightMode = new StateVarsSwitch(0, false, false);
                StateVarsSwitch width = new StateVarsSwitch(0, false, false);
                MapBusOffsetToBusLeftMode[b] = leftMode;
                MapBusOffsetToBusRightMode[b] = rightMode;
                MapBusOffsetToStereoValue[b + 1] = width;
                AttachSv(SvId(SurfaceDeviceIDs.BUSMODE1, 2 * b), leftMode);
                AttachSv(SvId(SurfaceDeviceIDs.BUSMODE1, 2 * b + 1), rightMode);
                AttachSv(SvId(SurfaceDeviceIDs.BUSWIDTH1, b), width);
            }

            // Rack output names: local I/O at LOCALIO_OUTPUTNAME1 + n, racks 1 and 2 at
            // RACK1_OUTPUTNAME1 + n and RACK2_OUTPUTNAME1 + n (the ids AssignRackNames subscribes).
            LocalIO_OutputNames = new StateVarsString[BaseObject.MaxNumberOfOutputsPerRack];
            // Rack 1's names fill indices 0 to MaxNumberOfOutputsPerRack - 1 and rack 2's follow
            // straight after. So rack 2 output 3 is at MaxNumberOfOutputsPerRack + 3.
            IO_RackOutputNames = new StateVarsString[2 * BaseObject.MaxNumberOfOutputsPerRack];
            for (int n = 0; n < BaseObject.MaxNumberOfOutputsPerRack; n++)
            {
                LocalIO_OutputNames[n] = new StateVarsString(string.Empty, false, false);
                IO_RackOutputNames[n] = new StateVarsString(string.Empty, false, false);
                IO_RackOutputNames[BaseObject.MaxNumberOfOutputsPerRack + n] = new StateVarsString(string.Empty, false, false);
                AttachSv(SvId(SurfaceDeviceIDs.LOCALIO_OUTPUTNAME1, n), LocalIO_OutputNames[n], ProcessLocalOutputRackName);
                AttachSv(SvId(SurfaceDeviceIDs.RACK1_OUTPUTNAME1, n), IO_RackOutputNames[n], ProcessOutputRackName);
                AttachSv(SvId(SurfaceDeviceIDs.RACK2_OUTPUTNAME1, n), IO_RackOutputNames[BaseObject.MaxNumberOfOutputsPerRack + n], ProcessOutputRackName);
            }

            // Walks the variables AttachSv has put into SvMap up to this point and makes this
            // device their parent.
            foreach (StateVars sv in SvMap.Values)
            {
                sv.Parent = this;
            }

            // Strip objects and windows
            I_O_MappingObj = new InputOutputMappingObj(this, BaseObject.MaxInputChannels, ChannelModeBlockDataStatus);
            LowerEncoderCtrl = new LowerEncoderCtrlObj(this);
            MasterFaderObject = new MasterFaderObj(this);
            LeftUserDefsObject = new UserDefsButtonsObj(this);
            RightUserDefsObject = new UserDefsButtonsObj(this);
            MyMultiChannelWindow = new MultiChannelView(this);
            channelsSetupWndMain = new ChannelsSetupWndIW();
            busesSetupWndMain = new BusesSetupWndIW();
            vcaSetupWndMain = new VcaSetupWindowIW();
            CueRippleParamsWnd = new CueRippleSelectionFrameWnd();
            BusBarMultiInfo = new MultiBusInfoBar();
            FaderDataPopupInfo = new DataPopupInfoBar();
            InputLayerOledDisplay = new HozOledDisplay16();
            MasterfaderOledDisplay = new HozOledDisplay16();
            UserOledDisplay = new HozOledDisplay16();
            // The four setup and cue windows are handed to the multichannel window's pop-out list.
            MyMultiChannelWindow.PopOutWindows.AddRange(new Window[] { channelsSetupWndMain, busesSetupWndMain, vcaSetupWndMain, CueRippleParamsWnd });
            for (int n = 0; n < BaseObject.MaxOutputChannels; n++)
            {
                // Each bus-name id is mapped to the bus control of strip 0's middle section for
                // pair n / 2. The two names of one pair map to the same control.
                WindObjMap[SvId(SurfaceDeviceIDs.BUSNAME1, n)] = MyMultiChannelWindow.myStripController.SingleMiddleControl(0).getBusControl(n / 2);
            }
            // Runs after the multichannel window and its strip controller exist.
            CreateCustomObjects();
            LayerController = new LayerControllerObj(this);

            // Once the main window is up, the window timer wires the hardware panels.
            WindowCreateTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            // The timer is stopped on its first tick, so AddExtraObjectsHardware runs once, on the
            // UI thread. MainWindow starts the timer at the end of its Loaded handler, which is
            // after the windows have been placed.
            WindowCreateTimer.Tick += (s, e) =>
            {
                WindowCreateTimer.Stop();
                AddExtraObjectsHardware();
            };
        }

        /// <summary>The id n places after first (ids of one block are contiguous).</summary>
        private static SurfaceDeviceIDs SvId(SurfaceDeviceIDs first, int n)
        {
            // For example, SvId(BUSNAME1, 3) is the id three past BUSNAME1. This only holds while
            // each block's ids stay contiguous in the enum.
            return (SurfaceDeviceIDs)((int)first + n);
        }

        /// <summary>
        /// Messages to the surface: data for one of its state variables (decoded, then its handler
        /// runs), the audio rack's object acks (the rack handles) and its sync (audio running: the
        /// rack output names are subscribed and the surface is shown).
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            // Every path returns 0. An exception from any handler is logged here with a stack dump
            // rather than passed on to the caller.
            try
            {
                AudioObjectAckMsg ack = message as AudioObjectAckMsg;
                if (ack != null)
                {
                    // Records the handle the rack gave the named object. LinkRackValues later
                    // looks up the rack's own handle through GetAudioHandle.
                    SetAudioHandle(ack.ObjectName, ack.ObjectHandle);
                    return 0;
                }
                if (message is AudioObjectSyncMsg)
                {
                    // Only the first sync starts the surface; a later one only refreshes handles.
                    if (!AudioRunningFlag)
                    {
                        // The flag is set here, on the message thread, and this ends MainWindow's
                        // once-a-second sync loop. The UI work is only posted, so this returns at
                        // once.
                        AudioRunningFlag = true;
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Order matters: the rack links are made first, then the rack output
                            // names are subscribed, and only after that is the splash closed and
                            // the surface shown.
                            LinkRackValues();
                            AssignRackNames();
                            MyMainWindows.AudioRackSynced();
                        }));
                    }
                    return 0;
                }
                DataMsg data = message as DataMsg;
                if (data != null)
                {
                    ProcessDataMsg(data);
                }
                else
                {
                    // Anything that is not an ack, a sync or data goes to the base device's
                    // handling.
                    base.EntryPointMessage(message);
                }
            }
            catch (Exception ex)
            {
                // The log entry carries the message type and the whole exception text, under the
                // General category.
                Logger.Write(string.Format("Surface message {0} failed: {1}", message.MessageType, ex), "General");
                dumpStack();
            }
            return 0;
        }

        /// <summary>
        /// Rack values the surface shows (ToRack false: the rack's value is sent to the surface's)
        /// and surface values the rack's handlers take (ToRack true: the surface's value is sent to
        /// the rack's). Bus names, modes and widths follow as ranges: name and mode n of bus n and
        /// width b of pair b.
        /// </summary>
        private static readonly (AudioDeviceIDs Rack, SurfaceDeviceIDs Surface, bool ToRack)[] RackLinkTable =
        {
            (AudioDeviceIDs.Meterdata, SurfaceDeviceIDs.METERDATA, false),
            (AudioDeviceIDs.MeterOption_Mode, SurfaceDeviceIDs.METERMODES, false),
            (AudioDeviceIDs.MeterOption_ModeRight, SurfaceDeviceIDs.METERMODES_R, false),
            (AudioDeviceIDs.MeterOption_Bottom, SurfaceDeviceIDs.METERMODES_B, false),
            (AudioDeviceIDs.MeterOption_BottomRight, SurfaceDeviceIDs.METERMODES_BR, false),
            (AudioDeviceIDs.MeterOption_BusFollowLeft, SurfaceDeviceIDs.METERMODES_BUSFOLLOWLEFT, false),
            (AudioDeviceIDs.MeterOption_BusFollowRight, SurfaceDeviceIDs.METERMODES_BUSFOLLOWRIGHT, false),
            (AudioDeviceIDs.MetersBrightness_Function, SurfaceDeviceIDs.METERSBRIGHTNESS, false),
            (AudioDeviceIDs.SurfaceBrightness_Function, SurfaceDeviceIDs.SURFACEBRIGHTNESS, false),
            (AudioDeviceIDs.Overloads, SurfaceDeviceIDs.OVERLOADS, false),
            (AudioDeviceIDs.Rack1Present, SurfaceDeviceIDs.RACK1PRESENT, false),
            (AudioDeviceIDs.Rack2Present, SurfaceDeviceIDs.RACK2PRESENT, false),
            (AudioDeviceIDs.HeadAmpConsoleMode, SurfaceDeviceIDs.HEADAMPCONSOLEMODE, false),
            (AudioDeviceIDs.ConsoleMode, SurfaceDeviceIDs.CONSOLEMODE, false),
            (AudioDeviceIDs.MicTracking_Function, SurfaceDeviceIDs.MICTRACKING, false),
            (AudioDeviceIDs.WndTopDisplayFunction, SurfaceDeviceIDs.WNDTOPDISPLAY, false),
            (AudioDeviceIDs.SelectCueRippleParams_Function, SurfaceDeviceIDs.CUERIPPLEPARAMETERSELECT, false),
            (AudioDeviceIDs.MultiBusCopySourceName, SurfaceDeviceIDs.MULTIBUSCOPYSOURCENAME, false),
            (AudioDeviceIDs.MultiBusCopyDestName, SurfaceDeviceIDs.MULTIBUSCOPYDESTNAME, false),
            (AudioDeviceIDs.Selected_Bus_Function, SurfaceDeviceIDs.SELECTED_BUS, false),
            (AudioDeviceIDs.Selected_Bus_Routed_Function, SurfaceDeviceIDs.SELECTED_BUS_ROUTED, false),
            (AudioDeviceIDs.ProcessChannelBlockdata, SurfaceDeviceIDs.CHANNELMODEBLOCKSTATUS, false),
            (AudioDeviceIDs.ProcessChannelBlockdata, SurfaceDeviceIDs.CHANNELMODEBLOCKEVENT, false),
            (AudioDeviceIDs.ProcessChannelBlockdata, SurfaceDeviceIDs.CHANNELMODEBLOCKEVENT, true),
            (AudioDeviceIDs.CustomLayerSwitch, SurfaceDeviceIDs.CUSTOMLAYERSWITCH, false),
            (AudioDeviceIDs.CustomInputChannelLayout, SurfaceDeviceIDs.CUSTOMINPUTCHANNELLAYOUT, false),
            (AudioDeviceIDs.UserOption_FaderDisplay, SurfaceDeviceIDs.USEROPTION_FADERDISPLAY, false),
            (AudioDeviceIDs.ProcessLeftVcaPopoutGroupSv_function, SurfaceDeviceIDs.LEFTVCAPOPOUTGROUP, false),
            (AudioDeviceIDs.ProcessRightVcaPopoutGroupSv_function, SurfaceDeviceIDs.RIGHTVCAPOPOUTGROUP, false),
            (AudioDeviceIDs.ProcessClearInputRack_Function, SurfaceDeviceIDs.CLEARRACKINPUTASSIGN, true),
            (AudioDeviceIDs.ProcessClearOutputRack_Function, SurfaceDeviceIDs.CLEARRACKOUTPUTASSIGN, true),
            (AudioDeviceIDs.ProcessAssignSocketRange_Function, SurfaceDeviceIDs.ASSIGNSOCKETRANGE, true),
            (AudioDeviceIDs.CurrentInputStripIndex, SurfaceDeviceIDs.CURRENTSTRIPINDEX, true),
            (AudioDeviceIDs.ProcessLeftVcaPopoutGroupSv_function, SurfaceDeviceIDs.LEFTVCAPOPOUTGROUP, true),
            (AudioDeviceIDs.ProcessRightVcaPopoutGroupSv_function, SurfaceDeviceIDs.RIGHTVCAPOPOUTGROUP, true),
            (AudioDeviceIDs.MicTracking_Function, SurfaceDeviceIDs.MICTRACKING, true),
            (AudioDeviceIDs.MicAutoNull_Function, SurfaceDeviceIDs.MICAUTONULL, true),
            (AudioDeviceIDs.ProcessWaves_Function, SurfaceDeviceIDs.PROCESSWAVES, true),
            (AudioDeviceIDs.LeftScreenCustomOffsett, SurfaceDeviceIDs.LEFTSCREENOFFSET, true),
            (AudioDeviceIDs.RightScreenCustomOffsett, SurfaceDeviceIDs.RIGHTSCREENOFFSET, true),
        };

        /// <summary>
        /// Links the rack's values to this surface's once the rack has synced: one bulk
        /// subscription to the audio device for the values shown, and a subscription of the
        /// rack's handler to each value sent.
        /// </summary>
        private void LinkRackValues()
        {
            // Reads the handle recorded from the rack's ack, so this runs only after the sync, as
            // EntryPointMessage arranges.
            ushort rackHandle = GetAudioHandle(Galritra.Globals.STR_AudioRackName);
            BulkAudioSubscriptionMsg shown = new BulkAudioSubscriptionMsg { SrcHandle = Handle, DestHandle = rackHandle, SourceServerID = DeviceServerID };
            // The table is extended with three computed ranges. Bus name n links
            // OutputChannel_1_2_Name_Panel1 + n to BUSNAME1 + n as shown. Mode n links
            // SetBus_LeftMode + n to BUSMODE1 + n as sent. Width b links ForceBusToSource_Panel1 +
            // b to BUSWIDTH1 + b as sent. For example, n = 3 pairs name id +3 with BUSNAME1 + 3.
            IEnumerable<(AudioDeviceIDs Rack, SurfaceDeviceIDs Surface, bool ToRack)> links = RackLinkTable
                .Concat(Enumerable.Range(0, BaseObject.MaxOutputChannels).Select(n => (AudioDeviceIDs.OutputChannel_1_2_Name_Panel1 + n, SvId(SurfaceDeviceIDs.BUSNAME1, n), false)))
                .Concat(Enumerable.Range(0, BaseObject.MaxOutputChannels).Select(n => (AudioDeviceIDs.SetBus_LeftMode + n, SvId(SurfaceDeviceIDs.BUSMODE1, n), true)))
                .Concat(Enumerable.Range(0, BaseObject.MaxOutputChannels / 2).Select(b => (AudioDeviceIDs.ForceBusToSource_Panel1 + b, SvId(SurfaceDeviceIDs.BUSWIDTH1, b), true)));
            foreach (var link in links)
            {
                // A pair listed in both directions, such as the VCA pop-out groups or mic
                // tracking, gets both a subscription and a bulk link.
                if (link.ToRack)
                {
                    // The surface variable subscribes the rack's id on the rack handle, so changes
                    // to the surface value reach the rack's handler.
                    GetSV(link.Surface).SubscribeTo((ushort)link.Rack, rackHandle, SurfacePipes.AudioServer);
                }
                else
                {
                    // Shown values are collected into the one bulk message, each as rack id to
                    // this handle and surface id, and it is sent once after the loop.
                    shown.addedAudioChannelIn(new SingleAudioLink((ushort)link.Rack, Handle, (ushort)link.Surface));
                }
            }
            DmSendMessage(shown);
        }

        /// <summary>
        /// Stores a data message in its state variable and runs the variable's handler.
        /// </summary>
        private void ProcessDataMsg(DataMsg dm)
        {
            // The message's parameter id is read as a surface id. An id with no variable, or a
            // decode that fails, stops here and no handler runs.
            SurfaceDeviceIDs svID = (SurfaceDeviceIDs)dm.SvParamID;
            StateVars sv = GetSV(svID);
            if (sv == null || DecodeMessage(dm, sv) == false)
            {
                return;
            }
            CommandHandler handler;
            // Ids attached without a handler have no entry here, so their value is stored and
            // nothing further happens.
            if (SvFunctionMap.TryGetValue(svID, out handler))
            {
                handler(svID);
            }
        }

        /// <summary>
        /// Splits the rack's meter packet into the port blocks, then updates the meters.
        /// </summary>
        private void MeterDataReceived(SurfaceDeviceIDs svID)
        {
            // The split has to finish before MeterData_Function redraws, because that function
            // reads the port blocks the split fills.
            SplitMeterData(Meterdata.Data, BaseObject.MaxInputChannels, BaseObject.MaxOutputChannels);
            MeterData_Function(svID);
        }

        /// <summary>
        /// Asks the audio rack for its objects; the acks and the sync answer it. The request goes
        /// to handle 0, the audio device itself.
        /// </summary>
        public void RequestAudioSync(Message.eServerIDs audioServer)
        {
            // MainWindow calls this once a second until AudioRunningFlag is set. Repeated requests
            // are harmless because only the first sync starts the surface.
            Message request = new Message
            {
                MessageType = Message.eMsgType.SyncRequestMsg,
                SrcHandle = Handle,
                DestHandle = 0,
                SourceServerID = DeviceServerID,
                DestServerID = audioServer
            };
            DmSendMessage(request);
        }

        /// <summary>
        /// A surface has one other server, the audio rack: a message that names no destination
        /// server (the subscriptions built by AssignRackNames) goes there.
        /// </summary>
        public override int DmSendMessage(Message mess)
        {
            // A destination server that is already set is left as it is.
            if (mess.DestServerID == Message.eServerIDs.NULL_SERVER_ID)
            {
                mess.DestServerID = SurfacePipes.AudioServer;
            }
            return base.DmSendMessage(mess);
        }

        /// <summary>
        /// Writes a report to surface USB panel 0..7: layer, left fader, right fader, control,
        /// master fader, user layer left, user layer right, PDB slave. A panel not connected is
        /// skipped.
        /// </summary>
        public override void CallUsbWriteFunction(int device, byte[] data)
        {
            // The array is rebuilt from the current static fields on every call, so a panel opened
            // or left null in MainWindow is seen as it now stands. For example, device 4 writes to
            // the master fader panel.
            SurfaceUsbClient[] panels =
            {
                UsbCDC6424LayerClientThread, UsbCDC6424LeftFaderClientThread, UsbCDC6424RightFaderClientThread,
                UsbCDC6424ControlClientThread, UsbMasterFaderClientThread, UsbUserLayerLeftClientThread,
                UsbUserLayerRightClientThread, Usb_PDB_SlaveClientThread
            };
            // An out-of-range index or a null panel is skipped without any error.
            if (device >= 0 && device < panels.Length && panels[device] != null)
            {
                panels[device].SurfaceUsbTD.WriteUsbData(data);
            }
        }

        /// <summary>Raises PropertyChanged for a bound property.</summary>
        public void NotifyUpdate(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Refreshes the mode of every main-layer input strip from the channel-mode status block
        /// (a DSP-linked strip shows as stereo with its sections hidden), then, when includeCustom,
        /// the custom strips. redrawNames is not used by this surface.
        /// </summary>
        public void processAllChannelModes(bool redrawNames, bool closeWindows, bool includeCustom)
        {
            for (ushort strip = 0; strip < BaseObject.MaxInputChannels; strip++)
            {
                // Strip numbers are screen positions. The channel is looked up through the
                // mapping, so a remapped strip shows its mapped channel's mode.
                ushort channel = I_O_MappingObj.getMappedInputChannel(strip);
                bool linked = I_O_MappingObj.getMappedInputChannelFlag(channel) == ChannelModeTypeFlags.DSPLinked;
                // A DSP-linked channel is forced to mode 2. Otherwise its pair's byte in the
                // status block is used as is.
                int mode = linked ? 2 : ChannelModeBlockDataStatus.Data[channel / 2];
                BottomControls bottom = MyMultiChannelWindow.myStripController.SingleBottomControl(strip);
                TopControls top = MyMultiChannelWindow.myStripController.SingleTopControl(strip);
                // The bottom control is written directly, while the top control's gain mode is
                // posted to that control's dispatcher through UpdateTopCtrlsInputGainStereoMode.
                bottom.ChannelMode = mode;
                top.Dispatcher.BeginInvoke(new UpdateSingleInputGainStereo(UpdateTopCtrlsInputGainStereoMode), top, mode);
                // The second argument is true only for strips whose mapped channel is not
                // DSP-linked.
                SetChannelModeExtracted(strip, !linked);
                // A stereo strip closes the bus send windows when asked to.
                if (closeWindows && mode == 2)
                {
                    busextendwnd_left?.CloseBusExtendedWnd();
                    busextendwnd_right?.CloseBusExtendedWnd();
                }
            }
            if (includeCustom)
            {
                processAllCustomChannelModes();
            }
        }

        /// <summary>Shows the input gain of a strip in stereo for mode 2, in mono otherwise.</summary>
        public void UpdateTopCtrlsInputGainStereoMode(TopControls control, int channelMode)
        {
            // Any mode other than 2 shows as mono.
            control.TopControls_InputGainControl.StereoChannelModeValue = channelMode == 2;
        }

        public void UpdateInputVisible(TopControls control, bool visible)
        {
            // Hidden keeps the control's layout space, so the strip does not reflow when it
            // changes.
            control.TopControls_InputGainControl.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        public void UpdateDynamicsVisible(TopControls control, bool visible)
        {
            // Dynamics are shown or hidden by enabling or disabling the whole top control, not
            // through visibility.
            control.IsEnabled = visible;
        }

        public void UpdateEqVisible(TopControls control, bool visible)
        {
            // A hidden EQ stays visible at half opacity.
            control.Opacity = visible ? 1.0 : 0.5;
        }

        public void UpdatePanVisible(BottomControls control, bool visible)
        {
            control.LeftRightCtrl.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        public void UpdateBusesVisible(MiddleControls control, bool visible)
        {
            // There is one bus control per output pair, so this loop covers MaxOutputChannels / 2
            // controls.
            for (int i = 0; i < BaseObject.MaxOutputChannels / 2; ++i)
            {
                control.getBusControl(i).Visibility = visible ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Puts a new bus name on that bus's send of every main-layer input strip.
        /// </summary>
        public void UpdateSingleBusControlName(SurfaceDeviceIDs svID)
        {
            StateVarsString name = (StateVarsString)GetSV(svID);
            // The index counts from BUSNAME1. For example, BUSNAME1 + 5 updates BusNamesArr[5]
            // and, being odd, the right name of bus control 2 on every strip.
            int index = svID - SurfaceDeviceIDs.BUSNAME1;
            BusNamesArr[index] = name.Data;
            for (int strip = 0; strip < BaseObject.MaxInputChannels; strip++)
            {
                BusControlSmall bus = MyMultiChannelWindow.myStripController.SingleMiddleControl(strip).getBusControl(SvMapBusControlIndex[svID]);
                if (SvMapBusControlLeftBool[svID])
                {
                    bus.BusA_LeftName_Value = name.Data;
                }
                else
                {
                    bus.BusA_RightName_Value = name.Data;
                }
            }
        }

        /// <summary>
        /// Builds the meter of every strip on the screen from the raw blocks (inputs, then
        /// outputs, in RawMeterBlock_All), hands it with the LCR and monitor meters to the master
        /// fader panel, and tells the bound screen meters.
        /// </summary>
        public void UpdatateScreenLevelMeters()
        {
            // Inputs fill the front of the combined block and output block A follows straight
            // after. The combined length was sized for exactly this.
            Array.Copy(RawMeterBlockInputA, 0, RawMeterBlock_All, 0, RawMeterBlockInputA.Length);
            Array.Copy(RawMeterBlockOutputA, 0, RawMeterBlock_All, RawMeterBlockInputA.Length, RawMeterBlockOutputA.Length);
            // The buffer is replaced by the returned one, then passed on to the master faders. The
            // property-changed notice after it tells bindings that the buffer changed.
            MeterUsbOutputBuffer = UpdateScreenFollowMeters(RawMeterBlock_All, LayerController.CurrentStripIndex, MeterUsbOutputBuffer, LayerController.InputLayerActive, RawMeterBlockLCR, RawMeterBlockMonitors);
            UpdateMasterFaders(MeterUsbOutputBuffer, RawMeterBlockLCR, RawMeterBlockMonitors);
            NotifyUpdate("MeterUsbOutputBuffer");
        }

        /// <summary>Brings the three OLED windows onto the screen (OLED test).</summary>
        public void DisplayTestOleds(bool show)
        {
            foreach (HozOledDisplay16 oled in new[] { InputLayerOledDisplay, MasterfaderOledDisplay, UserOledDisplay })
            {
                // Invoke is synchronous, so each OLED window is moved before the next one is
                // handled. Hiding parks the window at OffScreenPositionTop instead of closing it.
                oled.Dispatcher.Invoke(new Action(() =>
                {
                    oled.Top = show ? 0 : MainScreen.OffScreenPositionTop;
                    oled.IsShown = show;
                }));
            }
        }

        /// <summary>Shows or hides the multi-bus bar.</summary>
        public void DisplayMultiBusPopOutgroup(bool show)
        {
            BusBarMultiInfo.Dispatcher.Invoke(new Action(() =>
            {
                // The bar is lined up with the multichannel window's left edge each time it is
                // shown or hidden.
                BusBarMultiInfo.Left = MyMultiChannelWindow.Left;
                BusBarMultiInfo.Top = show ? MainScreen.dataInfoBarPositionTop : MainScreen.OffScreenPositionTop;
                BusBarMultiInfo.IsShown = show;
                // The flag is set inside the invoked action, so it changes only after the bar has
                // moved.
                MultiBusPopout = show;
            }));
        }

        public void EnableMultiBusPopOutgroup()
        {
            BusBarMultiInfo.Dispatcher.Invoke(new Action(() => { BusBarMultiInfo.IsEnabled = true; }));
        }

        public void HideMultiBusPopoutgroup()
        {
            // Hiding is the shared routine with show false, which also clears MultiBusPopout.
            DisplayMultiBusPopOutgroup(false);
        }
    }
}
