/*
 * Part of the audio device manager: it brings the console's audio objects to their default state
 * and routes channel-select switch events to state-machine handlers. InitAudioObjects sends
 * defaults to the DSP from two IO racks, two listen buses, every output and listen slot, and the
 * inputs. It then writes ident parameters to two racks and sets switches on the monitor
 * controller. It ends by setting the global mute status from a marker file and marking the device
 * running. Each select handler takes the next state for its event and invokes that event's
 * function with the channel and switch state; a press on one side first clears any select still
 * counted on the other. The register methods attach a four-byte GPIO command block and an AES
 * controller to the device's shared maps.
 */
using System;
using System.Net;
using System.IO;
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Tftp.Net;
using StateVarName = Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {

        private StateVarsBlock GPIOtransferCommandSV;

        // Array of StateMachines organized by current state and input event
        public static InputSelectStateMachine[,] InputSelectSM;
        /// <summary>
        /// Output-side counterpart of InputSelectSM. It is static, so like the input and solo
        /// tables it is shared by every AudioDevice instance.
        /// </summary>
        public static OutputSelectStateMachine[,] OutputSelectSM;
        public bool InputJoinToDotsSelectMode = false;
        public SwitchDrv.SwitchColours InputOffSelectColour = SwitchDrv.SwitchColours.Black;
        public bool OutputJoinToDotsSelectMode;

        //SM variables
        private uint InputFirstSelectPressedID;
        private uint InputSecondSelectPressedID;
        /// <summary>
        /// Nonzero while input selects are counted; AudioOutputProcessSelectPressed checks it to
        /// clear the input side before it handles an output press.
        /// </summary>
        private int InputSelectCount;
        private uint OutputFirstSelectPressedID;
        private readonly byte OutputOffSelectColour = (byte)SwitchDrv.SwitchColours.Black;
        private uint OutputSecondSelectPressedID;
        /// <summary>
        /// Nonzero while output selects are counted; AudioInputProcessSelectPressed checks it to
        /// clear the output side before it handles an input press.
        /// </summary>
        private int OutputSelectCount;

        /// <summary>
        /// Only the file's existence is checked, in InitAudioObjects: present sets ALL_MuteStatus
        /// to 1, absent sets it to 0. Its contents are never read here.
        /// </summary>
        const string MutedFilePath = @"C:\Galritra\GalritraProjects\Muted.txt";

        /// <summary>
        /// Solo tables for inputs, outputs and VCAs, held as two-dimensional arrays like the select
        /// tables.
        /// </summary>
        public static InputSoloStateMachine[,] InputSoloSM;
        public static OutputSoloStateMachine[,] OutputSoloSM;
        public static VcaSoloStateMachine[,] VcaSoloSM;

        public bool InputJoinToDotsMode = false;
        public SwitchDrv.SwitchColours InputOffSoloColour = SwitchDrv.SwitchColours.Black;
        public bool OutputJoinToDotsMode;
        public bool VcaJoinToDotsMode;

        private uint InputFirstPressedID;
        private uint InputSecondPressedID;
        private uint InputFirstPressedState;

        /// <summary>
        /// (MinOutputChannels + 31) / 32 * 4 rounds the channel count up to whole 32-bit words and
        /// gives their size in bytes. With 48 channels, (48 + 31) / 32 = 2 words, so 8 bytes, which
        /// is room for one bit per channel. The two buffers below use the same size.
        /// </summary>
        byte[] ChannelMuteData = new byte[(MinOutputChannels + 31) / 32 * 4];
        byte[] OutputMuteData = new byte[((MinOutputChannels) + 31) / 32 * 4];
        byte[] SavedOutputSolos = new byte[((MinOutputChannels) + 31) / 32 * 4];

        public int InputSoloCount;

        private uint OutputFirstPressedID;
        private byte OutputOffSoloColour = (byte)SwitchDrv.SwitchColours.Black;
        private uint OutputSecondPressedID;
        private int OutputSoloCount;

        private int VcaSoloCount;
        private uint VcaFirstPressedID;
        private byte VcaOffSoloColour = (byte)SwitchDrv.SwitchColours.Black;
        private uint VcaSecondPressedID;


        #region Master_Audio_Class_Variables

        public IORackControl LocalIO_Rack;
        public IORackControl Fx_IO_Rack;
        public IORackControl Waves_IO_Rack;
        public IORackControl Aux_IO_Rack;

        public InputChannel[] InputChannelArray;
        public OutputChannel[] LcrArray;
        public OutputChannel[] OutputBusArray;
        public OutputChannel[] MonitorBusArray;

        public UserOptionButtonCtl[] UserOptionControllerObj;

        FxControllerObj FxController;

        public VcaGroupCtl VcaCotrollerObj;
        public MonitorCtl MonitorCtlObj;
        public DelayGroupCtl DelayGroupControllerObj;

        public MonitorModeObj LeftSurface_MonitorModeObj;
        public MonitorModeObj RightSurface_MonitorModeObj;


        private readonly float[,] LocalBusVcaGroupGainDataArray;
        private readonly byte[,] LocalBusVcaGroupOnDataArray;



        //Miscellaneous_Class
        public AudioUserOptions UserOptions = null;
        const int INT_DefaultBrightness = 50;

        public ListNetworkComputers.NetworkBrowser NetworkObjects = null;

        #endregion

        SelectedRippleParams selectedRippleParams;


        //Snapshot unsafe to save lock
        public FrameSelectObj InputCopy;
        public FrameSelectObj OutputCopy;
        public FrameSelectObj InputModeCopy;        // Modes
        public bool SnapshotRecallUnsafeFlag = false;

        BaseObject SafeChannel = null;

        #region InputSelectControlVariables


        public bool CopyActive;
        public bool SafeActive;
        public bool RippleActive;


        DirectoryInfo di;
        string SafeRecallFileName;


        #endregion

        DeviceManager m_DeviceManager;
        MainWindow m_mainWindow;

        AudioPipes m_TxTreads;

        StateVarsString SelectedItem;
        MonitorModeCopy MonitorModeCopyObj;
        //state vars for various bits

        public bool SIP = false;

        //port receive mem 
        ushort[] SportRxMem = new ushort[3];
        //Old buss array
        int[] OldBussArray = new int[16];
        byte OldFx = 0;
        byte OldGroup = 0;
        byte OldMatrix = 0;
        IPAddress serverIP = null;
        string serverIPStr = null;
        string serverMAC = null;
        /// <summary>
        /// 69 is the standard TFTP port, which fits the Tftp.Net server held below.
        /// </summary>
        int serverPort = 69;
        string BridgeAddressString;

        public static string ServerDirectory = @"Galritra\GalritraProjects\";
        /// <summary>
        /// Static, so one TFTP server is shared by all AudioDevice instances.
        /// </summary>
        static TftpServer TFTP_Server;


        #region MegaComms_Tranfer_Functions

        /// <summary>
        /// Sends a config message to the extension rack for IO1 to IO7 and IO9 to IO15, each with
        /// its own second argument. Only IO4 to IO7 depend on the console type.
        /// </summary>
        public void UpdateIOrack(StateVarName SvID)
        {
            byte[] TempData = new byte[] { 0x00, 0x44 };

            try
            {
                // TempData[0] is zero, so adding it and casting through ushort leaves each
                // IOnConfig ID unchanged.
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO1Config + TempData[0])), 9);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO2Config + TempData[0])), 9);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO3Config + TempData[0])), 9);
                // On Odin2_32, IO4 to IO7 get 9, 10, 12 and 12. Any other console type gets 9, 9,
                // 10 and 12.
                if (CDC_Consoletype == eCDC_ConsoleType.Odin2_32)
                {
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO4Config + TempData[0])), 9);
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO5Config + TempData[0])), 10);
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO6Config + TempData[0])), 12);
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO7Config + TempData[0])), 12);
                }
                else
                {
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO4Config + TempData[0])), 9);
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO5Config + TempData[0])), 9);
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO6Config + TempData[0])), 10);
                    spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO7Config + TempData[0])), 12);
                }

                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO9Config + TempData[0])), 9);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO10Config + TempData[0])), 9);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO11Config + TempData[0])), 9);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO12Config + TempData[0])), 9);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO13Config + TempData[0])), 9);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO14Config + TempData[0])), 11);
                spoofMessagetoExtensionRack((StateVarName)((ushort)(StateVarName.IO15Config + TempData[0])), 13);


            }
            catch (Exception ex)
            {
                // Any exception is logged with its full text under the class settings process
                // name, and the method returns normally. Racks sent before the failure stay sent,
                // and the later ones are skipped.
                Logger.Write(string.Format(ex.ToString()),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
        }
        /// <summary>
        /// Incoming USB data blocks are discarded on this device.
        /// </summary>
        public override void ReceiveUSBMessage(byte[] DataBlock)
        {
        }
        #endregion


        #region InitSMControlFunctions

        /// <summary>
        /// Sends default values to the DSP and copies them for each audio object, one group at a
        /// time. RunningFlag is set only after every step succeeds: a missing name or a failed cast
        /// throws before that point, and the flag is not reached.
        /// </summary>
        public void InitAudioObjects()
        {



            BaseObject localBaseObject;

            int channelOffset;
            BaseObject obj1;
            BaseObject baseObject2;
            BaseObject localBaseObject2;




            // Only the first two entries of IO_RackArray get their defaults sent here.
            for (int i = 0; i < 2; i++)
            {
                IO_RackArray[i].OutputDefaultValuestoDSP();
            }


            // If a name is missing, TryGetValue leaves the out value null. The cast below then
            // yields null, and the next method call throws.
            ObjectNameMap.TryGetValue(SystemListenChannelNames[3], out localBaseObject);
            OutputChannel cueBusName = (OutputChannel)localBaseObject;
            // Each of the two listen buses gets its MonitorOutputLevel message, with a SwitchSvIds
            // value as data, before its defaults are sent and copied.
            spoofMessageToMonitorOutputChannel(3, OutputChannelSvIds.MonitorOutputLevel, (ushort)SwitchSvIds.BLACK);
            cueBusName.OutputDefaultValuestoDSP();
            cueBusName.CopyDefaultValues();
            ObjectNameMap.TryGetValue(SystemListenChannelNames[4], out localBaseObject);
            OutputChannel TB_OutputChannelObj = (OutputChannel)localBaseObject;
            spoofMessageToMonitorOutputChannel(4, OutputChannelSvIds.MonitorOutputLevel, (ushort)SwitchSvIds.MUSTARD);
            TB_OutputChannelObj.OutputDefaultValuestoDSP();
            TB_OutputChannelObj.CopyDefaultValues();


            channelOffset = 0;
            // Output names follow the mix channels in the name table. If MaxMixChannels were 64,
            // index 0 would look up name 64. The extra slots after the outputs are the first
            // listen buses (MonitorBusArray[0..]).
            for (int OchannelIndex = 0; OchannelIndex < (MaxOutputChannels + NumberOfExtraSlots); OchannelIndex++)
            {
                // Worked case: with MaxOutputChannels 16 and NumberOfExtraSlots 2, indices 0 to 15
                // use output names. Index 16 becomes listen name GlobalBusOffset and index 17
                // becomes GlobalBusOffset + 1.
                ObjectNameMap.TryGetValue(OchannelIndex < MaxOutputChannels ? getSystemOutputChannelNames((ushort)(MaxMixChannels + OchannelIndex)) : SystemListenChannelNames[OchannelIndex - MaxOutputChannels + GlobalBusOffset], out obj1);
                OutputChannel outputToDefault = (OutputChannel)obj1;
                outputToDefault.OutputDefaultValuestoDSP();
                outputToDefault.CopyDefaultValues();
                channelOffset++;
            }

            // Covers MinInputChannels up to but not including MaxInputChannels. Each input first
            // gets SV 0x32 set to 0 through spoofMessageToInputChannel, and then its defaults are
            // sent and copied.
            for (int inputIndex = MinInputChannels; inputIndex < MaxInputChannels; inputIndex++)
            {
                spoofMessageToInputChannel(inputIndex, (InputChannelSvIds)0x32, 0x00);
                ObjectNameMap.TryGetValue(SystemInputChannelNames[inputIndex], out baseObject2);
                InputChannel inputToDefault = (InputChannel)baseObject2;
                inputToDefault.OutputDefaultValuestoDSP();
                inputToDefault.CopyDefaultValues();
            }




            // One driver is reused for both racks. With data index 0, mega-comms channel 3 and
            // switch data 0, it writes parameters 0 to 0x3F to rack 2 and then the same range to
            // rack 3. That is one UpdateFpga call per parameter, 128 in all.
            InputIdentDriver InputIdentDrv = new InputIdentDriver();

            InputIdentDrv.DataIndex = 0;
            InputIdentDrv.MegaCommsChannel = 3;
            InputIdentDrv.RackNumber = 2;
            InputIdentDrv.SwitchData = 0;
            for (int i = 0; i < 0x40; i++)
            {
                InputIdentDrv.DspParameter = (ushort)i;
                InputIdentDrv.UpdateFpga();
            }
            InputIdentDrv.RackNumber = 3;
            for (int i = 0; i < 0x40; i++)
            {
                InputIdentDrv.DspParameter = (ushort)i;
                InputIdentDrv.UpdateFpga();
            }





            // The looked-up controller goes into a local of the same name as the field. An `as`
            // cast of a missing or wrongly typed object gives null, and SetServer then throws.
            ObjectNameMap.TryGetValue(MonitorControllerName, out localBaseObject2);
            MonitorCtl MonitorCtlObj = localBaseObject2 as MonitorCtl;

            // One SpoofSwitch is reused for every round, and each round runs SetServer, Data,
            // SpoofData and SendSpoof against one controller SV. Mute is sent ON. CueMuteSafe is
            // sent ON and then OFF, so OFF is the last value sent for it.
            SpoofSwitch switchToSpoof = new SpoofSwitch(MonitorCtlObj);
            switchToSpoof.SetServer(MonitorCtlObj.Handle, (ushort)StateVariableIDs.MonitorControllerIDs.Mute, MonitorCtlObj.Handle);
            switchToSpoof.Data = Switch_ON;
            switchToSpoof.SpoofData();
            switchToSpoof.SendSpoof();
            switchToSpoof.SetServer(MonitorCtlObj.Handle, (ushort)StateVariableIDs.MonitorControllerIDs.CueMuteSafe, MonitorCtlObj.Handle);
            switchToSpoof.Data = Switch_ON;
            switchToSpoof.SpoofData();
            switchToSpoof.SendSpoof();
            switchToSpoof.Data = Switch_OFF;
            switchToSpoof.SpoofData();
            switchToSpoof.SendSpoof();
            FxController.OutputDefaultValuestoDSP();


            // Bus modes are processed only when BusAutoMationRecall is false.
            if (!BusAutoMationRecall)
            {
                processBusModes();
            }

            SetupPertoSharkMap();




            //update mute readfile
            if (File.Exists(MutedFilePath))
            {
                ALL_MuteStatus.Data = 1;
            }
            else
            {
                ALL_MuteStatus.Data = 0;
            }
            // Subscribers are notified in both cases, so they get the value even when it has not
            // changed.
            ALL_MuteStatus.NotifySubscriber();


            // set the flag that tells console this has been done
            RunningFlag = true;
            MegaCommsConsoleMode = (byte)AudioDriver.ConsoleMode;

        }



        #endregion

        #region SateVar_Control Functions

        /// <summary>
        /// Registers a four-byte GPIO command block under GPIOtransferCommandSV and maps that ID to
        /// GPIOtransferFunction, so a command on that SV runs the handler.
        /// </summary>
        private void PlatformSpecificSVs()
        {

            StateVarsBlock GPIOtransferCommandSV = new StateVarsBlock(new byte[4], false, false);

            AttachSv(StateVarName.GPIOtransferCommandSV, GPIOtransferCommandSV);
            SvFunctionMap[StateVarName.GPIOtransferCommandSV] = new AudioDevice.CommandHandler(GPIOtransferFunction);
        }

        /// <summary>
        /// The controller takes the current value of currentHandle, and the post-increment moves
        /// the counter on for the next object. It is added to the device's maps both by handle and
        /// by the name AESController.
        /// </summary>
        private void PlatformSpecificControllers()
        {
            AESCtl AES_Controller = new AESCtl(this);

            AES_Controller.Handle = currentHandle++;
            AES_Controller.Parent = this;
            AES_Controller.Name = "AESController";
            ObjectMap.Add(AES_Controller.Handle, AES_Controller);
            ObjectNameMap.Add(AES_Controller.Name, AES_Controller);

        }


        /// <summary>
        /// If the ID is missing, tempSv stays null, and the type test fails just as it does for a
        /// non-block SV, so nothing is written. Otherwise the block's bytes go to
        /// CallUsbWriteFunction with 0 as its first argument.
        /// </summary>
        void GPIOtransferFunction(StateVarName SvID)
        {
            SvMap.TryGetValue(SvID, out StateVars tempSv);

            if (tempSv is StateVarsBlock tempBlock)
            {

                // handle gpio request/response 

                CallUsbWriteFunction(0, tempBlock.Data);

            }

        }

        #endregion


        /// <summary>
        /// SwitchState selects the event: 0 is the release, and any other value is the press. The
        /// next state is computed first and passed to the handler together with the channel and
        /// switch state.
        /// </summary>
        public void AudioInputProcessSelectPressAndHold(uint ChannelNo, int SwitchState)
        {
            if (SwitchState == 0)
            {
                InputSelectStateMachine.getFunctionForEvent(InputSelectEvents.SelectPressAndHoldReleased_Event)
                    .Invoke(InputSelectStateMachine.getNextState(InputSelectEvents.SelectPressAndHoldReleased_Event), ChannelNo, SwitchState);
            }
            else //switchState == SWITCH_ON
            {
                InputSelectStateMachine.getFunctionForEvent(InputSelectEvents.SelectPressAndHoldPressed_Event)
                    .Invoke(InputSelectStateMachine.getNextState(InputSelectEvents.SelectPressAndHoldPressed_Event), ChannelNo, SwitchState);
            }
        }

        /// <summary>
        /// The output selects are cleared first, and only when OutputSelectCount is nonzero; the
        /// clear handler receives this input's channel number and switch state.
        /// </summary>
        public void AudioInputProcessSelectPressed(uint ChannelNo, int SwitchState)
        {
            if (OutputSelectCount != 0)
            {
                OutputSelectStateMachine.getFunctionForEvent(OutputSelectEvents.SelectCleared_Event)
                   .Invoke(OutputSelectStateMachine.getNextState(OutputSelectEvents.SelectCleared_Event), ChannelNo, SwitchState);
            }
            InputSelectStateMachine.getFunctionForEvent(InputSelectEvents.SelectPressed_Event)
                .Invoke(InputSelectStateMachine.getNextState(InputSelectEvents.SelectPressed_Event), ChannelNo, SwitchState);
        }

        /// <summary>
        /// Releases do no cross-clearing; only a press clears the other side.
        /// </summary>
        public void AudioInputProcessSelectReleased(uint ChannelNo, int SwitchState)
        {
            InputSelectStateMachine.getFunctionForEvent(InputSelectEvents.SelectReleased_Event)
                .Invoke(InputSelectStateMachine.getNextState(InputSelectEvents.SelectReleased_Event), ChannelNo, SwitchState);
        }

        /// <summary>
        /// Same split as the input side: 0 goes to the release event and any other value to the
        /// press event.
        /// </summary>
        public void AudioOutputProcessSelectPressAndHold(uint ChannelNo, int SwitchState)
        {
            if (SwitchState == 0)
            {
                OutputSelectStateMachine.getFunctionForEvent(OutputSelectEvents.SelectPressAndHoldReleased_Event)
                    .Invoke(OutputSelectStateMachine.getNextState(OutputSelectEvents.SelectPressAndHoldReleased_Event), ChannelNo, SwitchState);
            }
            else //switchState == SWITCH_ON
            {
                OutputSelectStateMachine.getFunctionForEvent(OutputSelectEvents.SelectPressAndHoldPressed_Event)
                    .Invoke(OutputSelectStateMachine.getNextState(OutputSelectEvents.SelectPressAndHoldPressed_Event), ChannelNo, SwitchState);
            }
        }

        /// <summary>
        /// Mirror of AudioInputProcessSelectPressed: a nonzero InputSelectCount first sends the
        /// input side its cleared event, with this output's channel and switch state.
        /// </summary>
        public void AudioOutputProcessSelectPressed(uint ChannelNo, int SwitchState)
        {
            if (InputSelectCount != 0)
            {
                InputSelectStateMachine.getFunctionForEvent(InputSelectEvents.SelectCleared_Event)
                   .Invoke(InputSelectStateMachine.getNextState(InputSelectEvents.SelectCleared_Event), ChannelNo, SwitchState);
            }
            OutputSelectStateMachine.getFunctionForEvent(OutputSelectEvents.SelectPressed_Event)
                .Invoke(OutputSelectStateMachine.getNextState(OutputSelectEvents.SelectPressed_Event), ChannelNo, SwitchState);
        }

        public void AudioOutputProcessSelectReleased(uint ChannelNo, int SwitchState)
        {
            OutputSelectStateMachine.getFunctionForEvent(OutputSelectEvents.SelectReleased_Event)
                .Invoke(OutputSelectStateMachine.getNextState(OutputSelectEvents.SelectReleased_Event), ChannelNo, SwitchState);
        }


        /// <summary>
        /// Rows are current states in this order: No_Active_Selects, OneChannelInSelect,
        /// OnePressedAndHeld, TwoPressedAndHeld, OneHeldMoreAdded, TwoOrMoreAdded. Each entry pairs
        /// the next state with the handler to run. In the first column every row keeps its state
        /// and runs InputSelectNoFunction. In the sixth column every row returns to
        /// No_Active_Selects through InputSelectClearAllSelect.
        /// </summary>
        private void InitInputSelectStateMachine()
        {
            // Worked trace: from No_Active_Selects the second entry moves to OneChannelInSelect
            // via InputSelectAddSelectFunction, and the same column then moves on to
            // TwoOrMoreAdded. From OnePressedAndHeld the fifth entry runs
            // InputSelectreleasedPressAndHoldSelectFunction and returns to No_Active_Selects. The
            // fourth entry of OneHeldMoreAdded goes to TwoPressedAndHeld via
            // InputSelectJoinTheDotsSelect. The declared 6 by 6 size must match the initializer's
            // rows and entries.
            InputSelectSM = new InputSelectStateMachine[6, 6]
            {

                //current state - No_Active_Selects_State
                {
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectNoFunction),
                    new InputSelectStateMachine(InputSelectStates.OneChannelInSelect_State,this.InputSelectAddSelectFunction),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.OnePressedAndHeld_State,this.InputSelectAddPressAndHoldSelectFunction),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect)
                },
                //current state - OneChannelInSelect_State
                {
                    new InputSelectStateMachine(InputSelectStates.OneChannelInSelect_State,this.InputSelectNoFunction),
                    new InputSelectStateMachine(InputSelectStates.TwoOrMoreAdded_State,this.InputSelectAddSelectFunction),
                    new InputSelectStateMachine(InputSelectStates.OneChannelInSelect_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.OnePressedAndHeld_State,this.InputSelectClearLatchAllSelect),
                    new InputSelectStateMachine(InputSelectStates.OneChannelInSelect_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect)

                },
                //current state - OnePressedAndHeld_State
                {
                    new InputSelectStateMachine(InputSelectStates.OnePressedAndHeld_State,this.InputSelectNoFunction),
                    new InputSelectStateMachine(InputSelectStates.OneHeldMoreAdded_State,this.InputSelectAddSelectFunction),
                    new InputSelectStateMachine(InputSelectStates.OnePressedAndHeld_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.OnePressedAndHeld_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectreleasedPressAndHoldSelectFunction),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect)

                },
                //current state - TwoPressedAndHeld_State
                {
                    new InputSelectStateMachine(InputSelectStates.TwoPressedAndHeld_State,this.InputSelectNoFunction),
                    new InputSelectStateMachine(InputSelectStates.TwoPressedAndHeld_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.TwoPressedAndHeld_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.TwoPressedAndHeld_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.OnePressedAndHeld_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect)

                },
                //current state - OneHeldMoreAdded_State
                {
                    new InputSelectStateMachine(InputSelectStates.OneHeldMoreAdded_State,this.InputSelectNoFunction),
                    new InputSelectStateMachine(InputSelectStates.OneHeldMoreAdded_State,this.InputSelectAddSelectFunction),
                    new InputSelectStateMachine(InputSelectStates.OneHeldMoreAdded_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.TwoPressedAndHeld_State,this.InputSelectJoinTheDotsSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect)

                },
                //current state - TwoOrMoreAdded_State
                {
                    new InputSelectStateMachine(InputSelectStates.TwoOrMoreAdded_State,this.InputSelectNoFunction),
                    new InputSelectStateMachine(InputSelectStates.TwoOrMoreAdded_State,this.InputSelectAddSelectFunction),
                    new InputSelectStateMachine(InputSelectStates.TwoOrMoreAdded_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.TwoOrMoreAdded_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect),
                    new InputSelectStateMachine(InputSelectStates.No_Active_Selects_State,this.InputSelectClearAllSelect)
                }
            }
                ;
        }
    }
}
