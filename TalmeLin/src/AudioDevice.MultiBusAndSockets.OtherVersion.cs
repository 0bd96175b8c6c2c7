/*
 * Handles the console's state-variable callbacks for cue ripple selection, channel copy and paste,
 * the multi-bus copy workflow and the mapping of patch numbers to I/O rack sockets. Most handlers
 * look up a state variable in SvMap by its ID and then cache it, read it into shared fields or
 * re-publish data with NotifySubscriber. The multi-bus handlers share
 * MonitorModeCopyObj.CurrentBusCopyMode as a state machine: each handler switches on it, updates
 * the indicator state variables and moves it to the next mode, and a Selected_Bus value of 255
 * means no bus is selected. Patch numbers select a rack by range, and the input and output ranges
 * differ above 192. LocalIO_Rack and Waves_IO_Rack share socket indices, so using a socket in one
 * makes the same index unavailable in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedResources;
using Galritra.Objects;
using Galritra.Properties;
using GalritraData;
using Galritra.Config;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
{
    #region Galritra Console Compatible Audio DeviceManager

    
    public partial class AudioDevice: DeviceManager
    {

        #region Cue Ripple

        /// <summary>
        /// Puts the console into ripple mode and records which channel is selected. The block's
        /// first value picks the channel type: 0 means output and any other value means input. The
        /// second value is the channel number, so {1, 5} selects input channel 5. If the ID is
        /// missing or the block holds fewer than two values, only the mode flags change.
        /// </summary>
        void CueRippleActivateFunction(AudioDeviceIDs SvID)
        {
            // Created on first activation. CueRippleChannelDataReqFunction and UpdateCueRippleData
            // dereference selectedRippleParams without a null check, so they depend on this having
            // run first.
            if (selectedRippleParams == null)
                selectedRippleParams = new SelectedRippleParams();
            // Refreshed on every activation, even when an existing object is reused.
            selectedRippleParams.NumberOfMixChannels = MaxMixChannels;

            // When Paste Ripple Is chosen ...
            CopyActive = false;
            // These flags are set together with CopyActive so that only ripple mode is active.
            SafeActive = false;
            RippleActive = true;

            // Connecting The selected channel data.
            SvMap.TryGetValue(SvID, out StateVars sv);
            // TryGetValue leaves sv null for an unknown ID, so the pattern test fails and the
            // selection is left unchanged. The length check guarantees that Data[1] exists.
            if (sv is StateVarsBlock Q && Q.Data.Length > 1)
            {
                if (Q.Data[0] == 0)
                    selectedRippleParams.MyChannelType = StaticCueData.ChannelType.ChannelTypeOutput;
                else
                    selectedRippleParams.MyChannelType = StaticCueData.ChannelType.ChannelTypeInput;

                ushort SelectedChannelNo = Q.Data[1];
                selectedRippleParams.SelectedChannelNo = SelectedChannelNo;
                if (selectedRippleParams.MyChannelType == StaticCueData.ChannelType.ChannelTypeInput)
                {
                    // Input channels are tested for both stereo and link state.
                    selectedRippleParams.IsSelectedChannelStereo = TestChannelStereo(SelectedChannelNo);
                    selectedRippleParams.IsSelectedChannelLinked = TestChannelLinked(SelectedChannelNo);
                }
                else
                {
                    // Output channels only get a stereo test, so IsSelectedChannelLinked keeps
                    // whatever value an earlier input selection left in it.
                    selectedRippleParams.IsSelectedChannelStereo = TestOutputChannelStereo(SelectedChannelNo);
                }
            }
        }

        /// <summary>
        /// Turns a string request into the cue bytes for the selected channel via
        /// GetSelectedItems4Channel. It publishes them through the AllChannelEventCueData block and
        /// notifies that block's subscribers. A missing ID, or a null or empty string, does
        /// nothing. The bytes are discarded if the target variable is not a block.
        /// </summary>
        void CueRippleChannelDataReqFunction(AudioDeviceIDs SvID)
        {
            SvMap.TryGetValue(SvID, out StateVars sv);

            if (sv is StateVarsString Q && !string.IsNullOrEmpty(Q.Data))
            {
                // Connecting The data to Limit.
                byte[] myByteData = selectedRippleParams.GetSelectedItems4Channel(Q.Data);
                SvMap.TryGetValue(AudioDeviceIDs.AllChannelEventCueData_ID, out StateVars sv2);
                if (sv2 is StateVarsBlock myEventCueData)
                {
                    myEventCueData.Data = myByteData;
                    myEventCueData.NotifySubscriber();
                }
            }
        }

        void CueRippleData4ChannelFunction(AudioDeviceIDs SvID)
        {

        }

        void CueRippleSelectedChannelsFunction(AudioDeviceIDs SvID)
        {

        }
        #endregion

        /// <summary>
        /// Pastes the cached copy block onto the object named by ChannelNum. Nothing happens while
        /// CopyAssignSw holds 1, or when the name is not in ObjectNameMap. Any exception, including
        /// one raised because CopyAssignSw has not yet been cached, is caught here.
        /// </summary>
        public void PasteCopyFunction(string ChannelNum, bool InputOutput)
        {
            try
            {
                // CopyAssignSw is cached by CopyAssignSw_Function or by
                // CueRippleAssignSw_Function, so either switch can block pasting.
                if (CopyAssignSw.Data == 1)         // This is a Safe Destination
                    return;

                BaseObject b = null;
                // TryGetValue leaves b null for an unknown name, so the test below skips the
                // paste.
                ObjectNameMap.TryGetValue(ChannelNum, out b);

                if (b != null)                      // BusOut too ???
                {
                    // CopyDataBlock is whatever UpdateCopyData last cached, so UpdateCopyData has
                    // to run before a paste has data.
                    InputCopy.Paste(b,InputOutput, CopyDataBlock, false);
                }
            }
            catch(Exception)
            {
                // Only the method name is logged; the exception's details are not recorded.
                Logger.Write(String.Format("PasteCopyFunction"), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
        }
        /// <summary>
        /// Caches the copy block for PasteCopyFunction. A missing ID caches null, because casting
        /// null succeeds. A variable that is not a block throws InvalidCastException, which is not
        /// caught here.
        /// </summary>
        public void UpdateCopyData(AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars sv);
            CopyDataBlock = (StateVarsBlock)sv;
        }

        /// <summary>
        /// Caches the ripple block and, when it holds more than two values, loads it into
        /// selectedRippleParams with SetChannelParams. It then publishes the resulting channel
        /// selection through SelectedChannels_ID. Blocks of two values or fewer are cached only.
        /// Failures, such as a null block, are logged with the method name, line and message
        /// instead of propagating.
        /// </summary>
        public void UpdateCueRippleData(AudioDeviceIDs SVid)
        {
            try
            {
                SvMap.TryGetValue(SVid, out StateVars sv);
                CueRippleDataBlock = (StateVarsBlock)sv;
                if (CueRippleDataBlock.Data.Length > 2)
                {
                    selectedRippleParams.SetChannelParams(CueRippleDataBlock.Data);
                    SvMap.TryGetValue(AudioDeviceIDs.SelectedChannels_ID, out sv);
                    if (sv is StateVarsBlock q)
                    {
                        q.Data = selectedRippleParams.GetSelectedChannels();
                        q.NotifySubscriber();
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.",
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ExceptionHelper.GetExceptionLine(exp),
                    exp.ToString()));
            }
        }

        /// <summary>
        /// Caches the copy-assign switch and mirrors it into AudioObject.UnSafeRecall: 0 gives
        /// false and any other value gives true. A missing ID leaves CopyAssignSw null, and reading
        /// Data then throws.
        /// </summary>
        public void CopyAssignSw_Function(AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars sv);
            CopyAssignSw = (StateVarsSwitch)sv;
            if (CopyAssignSw.Data == 0)
            {
                AudioObject.UnSafeRecall = false;
                Console.WriteLine("........................ UnSafeRecall False .......................CopyAssignSw_Function {0}", CopyAssignSw.Data);
            }
            else
            {
                AudioObject.UnSafeRecall = true;
                Console.WriteLine("......................... UnSafeRecall True ......................CopyAssignSw_Function {0}", CopyAssignSw.Data);
            }
        }

        /// <summary>
        /// Stores into the same CopyAssignSw field as CopyAssignSw_Function but leaves UnSafeRecall
        /// unchanged.
        /// </summary>
        public void CueRippleAssignSw_Function(AudioDeviceIDs SVid)
        {
            SvMap.TryGetValue(SVid, out StateVars sv);
            CopyAssignSw = (StateVarsSwitch)sv;
        }

        /// <summary>
        /// Only re-notifies the variable's subscribers. An unknown ID leaves sv null and throws
        /// here; the same holds for the two lock handlers below.
        /// </summary>
        public void ShowCentralWindowsFunction(AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars sv);
            sv. NotifySubscriber();
        }

        public void LockConsole_Function(AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars sv);
            sv.NotifySubscriber();
        }
        public void ScrollLockConsole_Function(AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars sv);
            sv.NotifySubscriber();
        }

        /// <summary>
        /// Publishes the input channels routed to the selected bus, then advances the multi-bus
        /// copy mode. Each bus object serves a pair of selected-bus numbers: Selected_Bus / 2 picks
        /// the object, an even number reads the left switch and an odd number reads the right one.
        /// For example, Selected_Bus 5 gives object 2 and its right switch.
        /// </summary>
        public void Selected_Bus_Function(AudioDeviceIDs Data)
        {
            Console.WriteLine("Selected_Bus_Function {0}", Selected_Bus.Data);
            int SelectedBus = Selected_Bus.Data;
            int busNum;
            ushort ChannelNumber = 0;

            // One slot per input channel, filled with 0xFF. Routed channel indices are packed at
            // the front, so the remaining 0xFF slots mark the end of the list.
            byte[] busChannel = new byte[MaxInputChannels];
            int outBus = Selected_Bus.Data / 2;
            System.Collections.Generic.List<int> myList = new System.Collections.Generic.List<int>();

          
           
            for (int busIndex = 0; busIndex < MaxInputChannels; busIndex++)
            {
                busChannel[busIndex]  = 0xFF;
                // Values of MaxOutputChannels or more, including 0xFF for no selection, read no
                // routing, so the published array stays all 0xFF.
                if (SelectedBus < MaxOutputChannels)
                {
                    
                    if (SelectedBus % 2 == 0)
                    {
                        busNum = InputChannelArray[busIndex].BusObjectArray[outBus].Bus_LeftOnSw;
                    }
                    else
                    {
                        busNum = InputChannelArray[busIndex].BusObjectArray[outBus].Bus_RightOnSw;
                    }
                    // A switch value of 1 counts as routed.
                    if(busNum == 1)
                    {
                        myList.Add(busIndex);
                        ChannelNumber++;
                    }
                }
            }

            myList.Sort();

            // ChannelNumber is reused as the write position. If channels 3 and 7 are routed, the
            // result is {3, 7, 0xFF, ...}.
            ChannelNumber = 0;
            foreach(int eq in myList)
            {
                busChannel[ChannelNumber++] = (Byte)eq;
            }


            Selected_Bus_Routed.Data = busChannel;
            Selected_Bus_Routed.NotifySubscriber();

            // Set before the mode switch, even when no bus is selected (0xFF).
            MonitorModeCopyObj.Destination_Bus = SelectedBus;

            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {
                // The mode stays NoBusCopyMode. Selecting a bus clears the from-bus indicator and
                // sets the source name to 0xFFFF; deselecting sets the from-bus indicator to 255.
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:                        // default
                    Console.WriteLine("NoBusCopyMode");
                    if (Selected_Bus.Data != 0xFF)
                    {
                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopySourceName.Data = 0xFFFF;
                        MultiBusCopySourceName.NotifySubscriber();
                        MultiBusCopyFromBus.NotifySubscriber();
                    }
                    else
                    {
                        MultiBusCopyFromBus.Data = 255;
                        MultiBusCopyFromBus.NotifySubscriber();
                    }

                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus_WithSource:               // When user has pressed copy from a specific Bus with dest Bus.
                    Console.WriteLine("CopyFromBus_WithSource");
                    break;
                // Selecting a bus keeps this mode and lights paste with destination name 0.
                // Deselecting (255) turns paste off, sets the destination name to 0xFFFF and falls
                // back to CopyFromMain_WithSource.
                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:                // With Destination Bus Choosen.
                    Console.WriteLine("CopyFromMain_WithDest");

                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyDestName.Data = (ushort)(0);
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    }
                    else
                    {
                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyDestName.Data = 0xFFFF;
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    }
                    break;
                // Selecting a bus lights paste, resets the from-bus indicator and both names to 0,
                // and moves to CopyFromMain_WithDest. Deselecting changes nothing.
                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:            // With Source bus Choosen.
                    Console.WriteLine("CopyFromMain_WithSource");

                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopyFromBus.NotifySubscriber();
                        MultiBusCopySourceName.Data = 0;
                        MultiBusCopySourceName.NotifySubscriber();

                        MultiBusCopyDestName.Data = 0;              // We just chose a dest bus
                        MultiBusCopyDestName.NotifySubscriber();

                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    }
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus:
                    // Deselecting cancels a bus copy and returns to NoBusCopyMode. Selecting
                    // another bus keeps CopyFromBus, so MultiBusPaste_Function can copy onto it.
                    if (Selected_Bus.Data == 0xFF)
                    {
                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyFromBus.Data = 255;
                        MultiBusCopyFromBus.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    }
                    else
                    {
                        Console.WriteLine("test");
                    }
                    break;
                default:
                    break;
            }
            
        }

        public void Selected_Bus_Routed_Function(AudioDeviceIDs Data)
        {
            Console.WriteLine("Selected_Bus_Routed_Function");
        }

        /// <summary>
        /// Toggles copying from the main mix. In NoBusCopyMode it snapshots every input fader and
        /// its No value, lights the copy-from-main indicator and waits for a destination. In either
        /// CopyFromMain mode, a second press cancels to NoBusCopyMode. In CopyFromBus it turns off
        /// paste and from-bus, then either takes the main snapshot or cancels, depending on whether
        /// a bus is selected.
        /// </summary>
        public void MultiBusCopyFromMain_Function(AudioDeviceIDs Data)
        {
            Console.WriteLine("MultiBusCopyFromMain_Function");
            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
                    // Copy the must fader No channel to the snippet file.
                    for (int index = 0; index < MaxInputChannels; index++)
                    {
                        // The values are read at press time, so later fader moves are not in the
                        // snapshot unless the button is pressed again.
                        float FaderTemp = InputChannelArray[index].getFadervalue();
                        byte NoTemp = InputChannelArray[index].getNovalue();
                        MonitorModeCopyObj.AddChannelData(index, FaderTemp, NoTemp);
                    }

                    // Runs once, after every channel has been added.
                    MonitorModeCopyObj.processChannelList();
                    MultiBusCopyFromMain.Data = 1;
                    MultiBusCopyFromMain.NotifySubscriber();

                    // With a bus already selected, it becomes the destination straight away;
                    // otherwise the next bus selection supplies it through Selected_Bus_Function.
                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();
                        MultiBusCopyDestName.Data = (ushort)(0);
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    }
                    else
                    {
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    }
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource:
                    MultiBusCopyFromMain.Data = 0;
                    MultiBusCopyFromMain.NotifySubscriber();


                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
                    MultiBusPaste.Data = 255;
                    MultiBusPaste.NotifySubscriber();

                    MultiBusCopyFromMain.Data = 0;
                    MultiBusCopyFromMain.NotifySubscriber();

                    MultiBusCopyDestName.Data = 0xFFFF;
                    MultiBusCopyDestName.NotifySubscriber();

                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;

                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus:                      // This should not be an option for this condition

                    MultiBusPaste.Data = 255;
                    MultiBusPaste.NotifySubscriber();
                    MultiBusCopyFromBus.Data = 0;
                    MultiBusCopyFromBus.NotifySubscriber();

                    if (Selected_Bus.Data != 255)
                    {
                        for (int index = 0; index < MaxInputChannels; index++)
                        {
                            MonitorModeCopyObj.AddChannelData(index, InputChannelArray[index].getFadervalue(), InputChannelArray[index].getNovalue());
                        }
                        MonitorModeCopyObj.processChannelList();
                        // Unlike the NoBusCopyMode branch, the copy-from-main indicator is not set
                        // here.
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    }
                    else
                    {
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    }
                    break;
                default:
                    break;
            }    
        }

        /// <summary>
        /// Snapshots how every input feeds the selected bus into MonitorModeCopyObj, then processes
        /// the bus list. The stereo switch for the pair is read at OI_Out_BusStereo plus
        /// Selected_Bus / 2. A stereo bus takes the left gain, left switch and pan. A mono bus
        /// takes only the left side for an even Selected_Bus and only the right side for an odd
        /// one. For example, mono Selected_Bus 7 reads the right gain of bus object 3.
        /// </summary>
        void MultiBusCopyFromBus_FunctionCopyBus()
        {
            // We need to copy out all channel that are routed to the specific bus.
            bool StereoBus = false;
            bool MonoLeft = false;


            MonitorModeCopyObj.Selected_Bus = Selected_Bus.Data;

            // Decide what bus type Source. Stero or Mono.
            ushort BusSelectIndex = (ushort)(Selected_Bus.Data / 2);
            // The variable must be a StateVarsSwitch; otherwise `as` yields null and reading Data
            // throws.
            StateVars sv = getSV((ushort)(Object_IDs.OI_Out_BusStereo + BusSelectIndex));
            if ((sv as StateVarsSwitch).Data == 1)
            {
                StereoBus = true;
            }
            else
            {
                if ((Selected_Bus.Data % 2) == 0)
                {
                    MonoLeft = true;
                }
                else
                {
                    MonoLeft= false;
                }
            }
            for (int Index = 0; Index < MaxInputChannels; Index++)
            {
                // The side that is not read stays at minimum level and off, so the snapshot treats
                // it as unrouted. MonBalance stays 0 for mono buses.
                float FaderL = DspDriver.Min_dBs;
                byte NoL = BaseObject.Switch_OFF;
                float FaderR = DspDriver.Min_dBs;
                byte NoR = BaseObject.Switch_OFF;
                int busNumber = Selected_Bus.Data / 2;
                float MonBalance = 0;

                if (StereoBus == true)
                {
                    FaderL = InputChannelArray[Index].BusObjectArray[busNumber].LeftBusGain;
                    NoL = InputChannelArray[Index].BusObjectArray[busNumber].Bus_LeftOnSw;
                    MonBalance = InputChannelArray[Index].BusObjectArray[busNumber].BusPan;
                }
                else
                {
                    if (MonoLeft == true)
                    {
                        FaderL = InputChannelArray[Index].BusObjectArray[busNumber].LeftBusGain;
                        NoL = InputChannelArray[Index].BusObjectArray[busNumber].Bus_LeftOnSw;

                    }
                    else
                    {
                        FaderR = InputChannelArray[Index].BusObjectArray[busNumber].RightBusGain;
                        NoR = InputChannelArray[Index].BusObjectArray[busNumber].Bus_RightOnSw;
                    }
                }

                // Process.
                MonitorModeCopyObj.AddBusData(Index,StereoBus, MonoLeft, FaderL, NoL, FaderR, NoR, MonBalance);
            }

            // Runs once, after every channel has been added.
            MonitorModeCopyObj.processBusList();
        }

        /// <summary>
        /// Toggles copying from the selected bus. From NoBusCopyMode with a bus selected, it lights
        /// from-bus and paste, shows that bus as the destination name and takes the bus snapshot.
        /// Pressing again in CopyFromBus cancels. From CopyFromMain_WithDest it switches the source
        /// from main to the selected bus. Other modes are ignored.
        /// </summary>
        public void MultiBusCopyFromBus_Function(AudioDeviceIDs Data)
        {
            Console.WriteLine("MultiBusCopyFromBus_Function");
            //setting up the copy.
            // Do we have a destination bus ?

            
            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:
                    // With no bus selected there is nothing to copy from, so the mode is left
                    // unchanged.
                    if (Selected_Bus.Data == 255)               // No source bus selected.
                        break;
                    // Let's set cbe copy from Bus mode and go to bus & destination bus paste mode.
                    MultiBusCopyFromBus.Data = 1;
                    MultiBusCopyFromBus.NotifySubscriber();

                    MultiBusPaste.Data = 1;
                    MultiBusPaste.NotifySubscriber();

                    // The name is the bus number plus one, so Selected_Bus 4 shows 5.
                    MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data + 1);
                    MultiBusCopyDestName.NotifySubscriber();

                    // The mode is set before the snapshot is taken; the snapshot reads only
                    // Selected_Bus and the channel routing.
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;
                    MultiBusCopyFromBus_FunctionCopyBus();

                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus:
                    Console.WriteLine("");
                    // The indicators are reset only when a bus is selected, but the mode always
                    // returns to NoBusCopyMode.
                    if (Selected_Bus.Data  != 255)              // We want to cancel mode without a destination bus.
                    {
                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopyFromBus.NotifySubscriber();

                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();
                    }
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    // Cancel here.
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
                    // Without a selected bus this branch leaves everything unchanged.
                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();                       // For the user to chose a Destination by going back to the Bus.
                        MultiBusCopyFromMain.Data = 0;
                        MultiBusCopyFromMain.NotifySubscriber();

                        MultiBusCopyFromBus.Data = 1;
                        MultiBusCopyFromBus.NotifySubscriber();
                        
                       MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data+1);
                       MultiBusCopyDestName.NotifySubscriber();

                        MultiBusCopyFromBus_FunctionCopyBus();

                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;
                    }
                    else
                    {

                    }

                    break;
                default:
                    break;
            }

        }

        // We need a source bus to copy too so we need to collect the new information first.
        public void MultiBusPaste_Function(AudioDeviceIDs Data)
        {
            // Applies the current snapshot according to the mode. CopyFromMain_WithDest passes
            // MultiBusPaste.Data to CopyToBus, while CopyFromBus passes Selected_Bus.Data to
            // CopyBusToBus when a bus is selected. The mode is not changed here, so repeated
            // pastes reuse the same snapshot until a copy button or a deselection changes the
            // mode.
            Console.WriteLine("MultiBusPaste_Function");

            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {
                case MonitorModeCopy.BusCopyModes.NoBusCopyMode:                // No need to do anything
                    Console.WriteLine("MultiBusPaste_Function do no");
                   
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest:
                    MonitorModeCopyObj.CopyToBus(MultiBusPaste.Data);
                    break;
                case MonitorModeCopy.BusCopyModes.CopyFromBus:
                    Console.WriteLine("CopyFromBus");
                    if (Selected_Bus.Data != 255)           // No destination bus / No need to do anything!
                    {
                     
                        MonitorModeCopyObj.CopyBusToBus(Selected_Bus.Data);
                    }

                    break;
                default:
                    break;
                }

        }


        public void MultiBusSoloFollow_Function(AudioDeviceIDs Data)
        {
            Console.WriteLine("MultiBusSoloFollow_Function");


        }

        /// <summary>
        /// Maps a patch number to a rack and a zero-based socket and asks whether that socket can
        /// take an input. 1–64 is rack 0, 65–128 rack 1, 129–192 local, 203–234 Fx, 235–298 Waves,
        /// and 193–202 plus 299–301 aux through ConvertAuxInputPatch. For example, 70 is socket 5
        /// of rack 1. 0 counts as usable; other unmatched numbers are not usable.
        /// </summary>
        public bool isthisInputSocketUsable(ushort NewPatchData)
        {
            bool bTemp = false;
            if (NewPatchData >= 1 && NewPatchData <= 64)                    // Cards 1 & 2
            {
                bTemp = IO_RackArray[0].TestUsableInputSocket((ushort)(NewPatchData-1));
            }
            else if (NewPatchData >= 65 && NewPatchData <= 128)          
            {
                bTemp = IO_RackArray[1].TestUsableInputSocket((ushort)(NewPatchData-65));
            }
            else if (NewPatchData >= 129 && NewPatchData <= 192)  
            {
                bTemp = LocalIO_Rack.TestUsableInputSocket((ushort)(NewPatchData-129));
            }
            else if (NewPatchData >= 203 && NewPatchData <= 234)
            {
                bTemp = Fx_IO_Rack.TestUsableInputSocket((ushort)(NewPatchData - 203));
            }
            else if (NewPatchData >= 235 && NewPatchData <= 298)
            {
                bTemp = Waves_IO_Rack.TestUsableInputSocket((ushort)(NewPatchData - 235));
            }
            else if ((NewPatchData >= 193 && NewPatchData <= 202 ) || (NewPatchData >= 299 && NewPatchData <= 301))
            {
                bTemp = Aux_IO_Rack.TestUsableInputSocket(BaseObject.ConvertAuxInputPatch(NewPatchData));
            }
            else if(NewPatchData == 0)
            {
                bTemp = true;
            }

            return bTemp;
        }

        /// <summary>
        /// Uses output ranges that differ from the input ones above 192: Fx is 201–232, Waves
        /// 233–296 and aux 193–200 with a plain offset. So output patch 233 is Waves socket 0,
        /// while input patch 233 is Fx socket 30. 0 counts as usable; unmatched numbers are not.
        /// </summary>
        public bool isthisOutputSocketUsable(ushort NewPatchData)
        {
            bool bTemp = false;
            if (NewPatchData >= 1 && NewPatchData <= 64)                    // Cards 1 & 2
            {
                bTemp = IO_RackArray[0].TestUsableOutputSocket((ushort)(NewPatchData - 1));
            }
            else if (NewPatchData >= 65 && NewPatchData <= 128)
            {
                bTemp = IO_RackArray[1].TestUsableOutputSocket((ushort)(NewPatchData - 65));
            }
            else if (NewPatchData >= 129 && NewPatchData <= 192)    
            {
                bTemp = LocalIO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 129));
            }
            else if (NewPatchData >= 201 && NewPatchData <= 232)
            {
                bTemp = Fx_IO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 201));

            }
            else if (NewPatchData >= 233 && NewPatchData <= 296)
            {
                bTemp = Waves_IO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 233));

            }
            else if (NewPatchData >= 193 && NewPatchData <= 200)
            {
                bTemp = Aux_IO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 193));

            }
            else if (NewPatchData == 0)
            {
                bTemp = true;
            }

            return bTemp;
        }

        /// <summary>
        /// Frees the old input socket and then marks the new one as used. Because of that order,
        /// passing the same number twice leaves the socket used. Local and Waves socket indices
        /// 0–63 are shared. Using local socket n makes Waves socket n unavailable, and the reverse.
        /// For example, old 130 and new 236 free local 1, then use Waves 1 and make local 1
        /// unavailable. A number of 0, or any unmatched number, skips that half.
        /// </summary>
        public void processInputUsedPatch(ushort oldPatchAssignment, ushort NewAssignNumber)
        {

            //Free up the old socket
            if (oldPatchAssignment >= 1 && oldPatchAssignment <= 64)                    // Cards 1 & 2
            {
                IO_RackArray[0].UnMarkUsedInput((ushort)(oldPatchAssignment - 1));
            }
            else if (oldPatchAssignment >= 65 && oldPatchAssignment <= 128)
            {
                IO_RackArray[1].UnMarkUsedInput((ushort)(oldPatchAssignment - 65));
            }
            else if (oldPatchAssignment >= 129 && oldPatchAssignment <= 192)     // Local IO or Waves
            {
                // The Waves socket becomes available again only when UnMarkUsedInput returns true.
                if(LocalIO_Rack.UnMarkUsedInput((ushort)(oldPatchAssignment - 129)))
                {
                    // Socket is now free... let Waves know.
                    Waves_IO_Rack.MarkAvailableInput((ushort)(oldPatchAssignment - 129));
                }

            }
            else if (oldPatchAssignment >= 203 && oldPatchAssignment <= 234)
            {
                Fx_IO_Rack.UnMarkUsedInput((ushort)(oldPatchAssignment - 203));
            }
            else if (oldPatchAssignment >= 235 && oldPatchAssignment <= 298)
            {
                // Local socket availability is restored on the same condition, mirroring the
                // local-rack case above.
                if(Waves_IO_Rack.UnMarkUsedInput((ushort)(oldPatchAssignment - 235)))
                {
                    LocalIO_Rack.MarkAvailableInput((ushort)(oldPatchAssignment - 235));

                }
            }
            else if ((oldPatchAssignment >= 193 && oldPatchAssignment <= 202 ) || (oldPatchAssignment >= 299 && oldPatchAssignment <= 301))
            {
                Aux_IO_Rack.UnMarkUsedInput(BaseObject.ConvertAuxInputPatch(oldPatchAssignment));
            }

            //Mark as Used the new number.
            if (NewAssignNumber >= 1 && NewAssignNumber <= 64)                    // Cards 1 & 2
            {
                IO_RackArray[0].MarkUsedInput((ushort)(NewAssignNumber - 1));
            }
            else if (NewAssignNumber >= 65 && NewAssignNumber <= 128)
            {
                IO_RackArray[1].MarkUsedInput((ushort)(NewAssignNumber - 65));
            }
            else if (NewAssignNumber >= 129 && NewAssignNumber <= 192)
            {
                LocalIO_Rack.MarkUsedInput((ushort)(NewAssignNumber - 129));
                Waves_IO_Rack.MarkUnavailableInput((ushort)(NewAssignNumber - 129));
            }
            else if (NewAssignNumber >= 203 && NewAssignNumber <= 234)
            {
                Fx_IO_Rack.MarkUsedInput((ushort)(NewAssignNumber - 203));
            }
            else if (NewAssignNumber >= 235 && NewAssignNumber <= 298)
            {
                Waves_IO_Rack.MarkUsedInput((ushort)(NewAssignNumber - 235));
                LocalIO_Rack.MarkUnavailableInput((ushort)(NewAssignNumber - 235));
            }
            else if ((NewAssignNumber >= 193 && NewAssignNumber <= 202) || (NewAssignNumber >= 299 && NewAssignNumber <= 301))
            {
                Aux_IO_Rack.MarkUsedInput(BaseObject.ConvertAuxInputPatch(NewAssignNumber));
            }
        }

        // Get the outputsocket type
        public BaseObject.RackOutputSocketTypes getOutputCurrentSocketType(ushort PatchNumber, out string RealName, out string CustomName)
        {
            // Uses the same output ranges as isthisOutputSocketUsable. For 0 or an unmatched
            // number, the type stays 0 and both names stay empty.
            BaseObject.RackOutputSocketTypes OutputSocket = 0;
            RealName = "" ;
            CustomName = "" ;

            if (PatchNumber >= 1 && PatchNumber <= 64)                    // Cards 1 & 2
            {
                OutputSocket = IO_RackArray[0].OutputType((ushort)(PatchNumber - 1), out RealName, out CustomName);
            }
            else if (PatchNumber >= 65 && PatchNumber <= 128)
            {
                OutputSocket = IO_RackArray[1].OutputType((ushort)(PatchNumber - 65), out RealName, out CustomName);

            }
            else if (PatchNumber >= 129 && PatchNumber <= 192)
            {
                OutputSocket = LocalIO_Rack.OutputType((ushort)(PatchNumber - 129), out RealName, out CustomName);
            }
            else if (PatchNumber >= 201 && PatchNumber <= 232)
            {
                OutputSocket = Fx_IO_Rack.OutputType((ushort)(PatchNumber - 201), out RealName, out CustomName);
            }
            else if (PatchNumber >= 233 && PatchNumber <= 296)
            {
                OutputSocket = Waves_IO_Rack.OutputType((ushort)(PatchNumber - 233),out RealName, out CustomName);
            }
            else if (PatchNumber >= 193 && PatchNumber <= 200)
            {
                OutputSocket = Aux_IO_Rack.OutputType((ushort)(PatchNumber - 193),out RealName, out CustomName);
            }

            return OutputSocket;
        }

        // Get the inputsocket type
        public BaseObject.RackInputSocketTypes getInputCurrentSocketType(ushort PatchNumber, out string RealName, out string CustomName)
        {
            // Uses the same input ranges, including the aux conversion, as
            // isthisInputSocketUsable. For 0 or an unmatched number, the type stays 0 and both
            // names stay empty.
            BaseObject.RackInputSocketTypes InputSocket = 0;
            RealName = "";
            CustomName = "";

            if (PatchNumber >= 1 && PatchNumber <= 64)                    // Cards 1 & 2
            {
                InputSocket = IO_RackArray[0].InputType((ushort)(PatchNumber - 1), out RealName, out CustomName);
            }
            else if (PatchNumber >= 65 && PatchNumber <= 128)
            {
                InputSocket = IO_RackArray[1].InputType((ushort)(PatchNumber - 65), out RealName, out CustomName);

            }
            else if (PatchNumber >= 129 && PatchNumber <= 192)
            {
                InputSocket = LocalIO_Rack.InputType((ushort)(PatchNumber - 129), out RealName, out CustomName);
            }
            else if (PatchNumber >= 203 && PatchNumber <= 234)
            {
                InputSocket = Fx_IO_Rack.InputType((ushort)(PatchNumber - 203), out RealName, out CustomName);
            }
            else if (PatchNumber >= 235 && PatchNumber <= 298)
            {
                InputSocket = Waves_IO_Rack.InputType((ushort)(PatchNumber - 235), out RealName, out CustomName);
            }
            else if ((PatchNumber >= 193 && PatchNumber <= 202) || (PatchNumber >= 299 && PatchNumber <= 301))
            {
                InputSocket = Aux_IO_Rack.InputType(BaseObject.ConvertAuxInputPatch(PatchNumber), out RealName, out CustomName);
            }

            return InputSocket;
        }

    }

    #endregion

}
