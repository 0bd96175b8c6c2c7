/*
 * Handles several console state variables for an audio device: cue ripple data, the copy-assign
 * switch, selecting a bus, and a copy/paste workflow for multi-bus settings. It also maps rack
 * patch numbers to physical I/O racks. The bus copy handlers form one state machine held in
 * MonitorModeCopyObj.CurrentBusCopyMode. Selected_Bus_Function, MultiBusCopyFromMain_Function,
 * MultiBusCopyFromBus_Function and MultiBusPaste_Function each read that mode, update the related
 * switch and name state variables, notify their subscribers, and then set the next mode. The patch
 * methods turn one flat patch number into a rack plus a zero-based socket index. Local and Waves
 * sockets with the same index are kept mutually exclusive.
 */
using GalritraDataLib;
using Galritra.Objects;
using SharedResources;
using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        #region cue ripple data related

        /// <summary>
        /// Looks up the block for SVid and caches it in CueRippleDataBlock. It hands the bytes to
        /// selectedRippleParams, then publishes the recomputed selected-channel array through state
        /// variable 504.
        /// </summary>
        public void UpdateCueRippleData(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SVid)
        {
            try
            {
                // If SVid is not in SvMap, varItem is null and the cast yields null. Reading Data
                // then throws, and the catch below logs it. A variable that exists but is not a
                // StateVarsBlock throws an InvalidCastException, which is logged the same way.
                SvMap.TryGetValue(SVid, out StateVars varItem);
                CueRippleDataBlock = (StateVarsBlock)varItem;

                // Blocks of two bytes or fewer are ignored, so selectedRippleParams and state
                // variable 504 stay unchanged.
                if (CueRippleDataBlock.Data.Length > 2)
                {
                    //pass data to instance of SelectedRippleParams to manage.
                    selectedRippleParams.SetChannelParams(CueRippleDataBlock.Data);

                    //get new selectedripplechannels array.....
                    SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)504, out varItem);

                    // The pattern test skips the publish step without error when id 504 is missing
                    // or is not a block.
                    if (varItem is StateVarsBlock svsBlock)
                    {
                        svsBlock.Data = selectedRippleParams.GetSelectedChannels();
                        // The new array is stored before notifying, so subscribers read the
                        // updated selection.
                        svsBlock.NotifySubscriber();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception in the method ends here. It is logged with the method name and
                // line and is not rethrown.
                Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
            }
        }
        #endregion //cue ripple data related

        /// <summary>
        /// Maps the copy-assign switch onto the global AudioObject.UnSafeRecall flag. A value of 0
        /// clears it, and any nonzero value (1, 2, …) sets it. A missing id gives a null switch,
        /// and reading Data throws, because there is no catch here.
        /// </summary>
        public void CopyAssignSw_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars varItem);
            CopyAssignSw = (StateVarsSwitch)varItem;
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
        /// Only stores the looked-up switch in CopyAssignSw. It changes no flag and notifies no
        /// subscriber.
        /// </summary>
        public void CueRippleAssignSw_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SVid)
        {
            SvMap.TryGetValue(SVid, out StateVars varItem);
            CopyAssignSw = (StateVarsSwitch)varItem;
            
        }


        /// <summary>
        /// Re-notifies the subscribers of the given id without changing its value. If the id is not
        /// in SvMap, varItem is null and the call throws.
        /// </summary>
        public void ShowCentralWindowsFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars varItem);
            varItem.NotifySubscriber();
        }

        /// <summary>
        /// Same re-notify-only pattern as ShowCentralWindowsFunction, for the console lock
        /// variable.
        /// </summary>
        public void LockConsole_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars varItem);
            varItem.NotifySubscriber();
        }

        /// <summary>
        /// Same re-notify-only pattern, for the scroll-lock variable.
        /// </summary>
        public void ScrollLockConsole_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            SvMap.TryGetValue(Data, out StateVars varItem);
            varItem.NotifySubscriber();
        }

        /// <summary>
        /// Reacts to a new Selected_Bus value. It builds the list of input channels routed to that
        /// bus into Selected_Bus_Routed, records the bus as the copy destination, and then adjusts
        /// the copy/paste variables according to the current copy mode. The Data parameter is not
        /// read; the bus comes from Selected_Bus.
        /// </summary>
        public void Selected_Bus_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            Console.WriteLine("Selected_Bus_Function {0}", Selected_Bus.Data);
            // Subscribers of Selected_Bus are notified before the routing list is rebuilt, so they
            // run before Selected_Bus_Routed changes.
            Selected_Bus.NotifySubscriber();
            byte newSelectedBus = Selected_Bus.Data;
            ushort tmp = 0;
            // There is one slot per input channel. A filled slot holds an input channel index, and
            // unfilled slots keep 255.
            byte[] busroutedArray = new byte[BaseObject.MaxInputChannels];
            // Two bus numbers share one bus object. Buses 4 and 5 both map to BusObjectArray[2].
            int BusobjectChannel = Selected_Bus.Data / 2;
            List<int> temporarylist = new List<int>();

            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                // Every slot is preset to 255 inside the loop. Slots beyond the routed count
                // therefore remain 255 after packing.
                busroutedArray[i] = 255;
                // A bus number of MaxOutputChannels or above adds no channels, so the published
                // array is all 255.
                if (newSelectedBus < BaseObject.MaxOutputChannels)
                {
                    // An even bus number reads the left on-switch and an odd one reads the right.
                    // For example, bus 5 reads Bus_RightOnSw of bus object 2.
                    if ((newSelectedBus % 2) == 0)
                    {
                        tmp = InputChannelArray[i].BusObjectArray[BusobjectChannel].Bus_LeftOnSw;
                    }
                    else
                    {
                        tmp = InputChannelArray[i].BusObjectArray[BusobjectChannel].Bus_RightOnSw;
                    }
                    // Only a switch value of exactly 1 counts as routed.
                    if (tmp == 1)
                    {
                        temporarylist.Add(i);
                        tmp++;
                    }
                }
            }

            // The loop already adds indices in ascending order, so the sort leaves the order
            // ascending.
            temporarylist.Sort();

            tmp = 0;
            // The indices are packed into the front of the array. If channels 3 and 7 are routed,
            // the array becomes [3, 7, 255, 255, …].
            foreach (int item in temporarylist)
            {
                busroutedArray[tmp++] = (byte)item;
            }


            Selected_Bus_Routed.Data = busroutedArray;
            Selected_Bus_Routed.NotifySubscriber();

            // The destination is set before the mode switch, so a later paste targets this bus
            // whatever branch runs.
            MonitorModeCopyObj.Destination_Bus = newSelectedBus;
            // Each case adjusts the copy/paste indicator variables and may move to another mode. A
            // selected bus of 255 takes the alternative branch in every case that tests it.
            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {
                case (MonitorModeCopy.BusCopyModes.NoBusCopyMode):
                    Console.WriteLine("NoBusCopyMode");
                        // With no copy active, a real bus clears the from-bus switch and sets the
                        // source name to 65535. A bus of 255 sets the from-bus switch to 255
                        // instead.
                        if (Selected_Bus.Data != 255)
                        {
                            MultiBusCopyFromBus.Data = 0;
                            MultiBusCopySourceName.Data = 65535;
                            MultiBusCopySourceName.NotifySubscriber();
                            MultiBusCopyFromBus.NotifySubscriber();
                        }
                        else
                        {
                            MultiBusCopyFromBus.Data = 255;
                            MultiBusCopyFromBus.NotifySubscriber();
                        }
                    break;
                // In this mode, only a log line is written.
                case (MonitorModeCopy.BusCopyModes.CopyFromBus_WithSource):
                    Console.WriteLine("CopyFromBus_WithSource");
                    break;
                case (MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest):
                    Console.WriteLine("CopyFromMain_WithDest");
                    // A real bus enables paste and keeps this mode. A bus of 255 sets paste and
                    // the destination name to their 255/65535 values and falls back to
                    // CopyFromMain_WithSource.
                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();

                        MultiBusCopyDestName.Data = 0;
                        MultiBusCopyDestName.NotifySubscriber();

                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    }
                    else
                    {
                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();

                        MultiBusCopyDestName.Data = 65535;
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    }
                        break;
                case (MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource):
                    Console.WriteLine("CopyFromMain_WithSource");
                    // With a main copy waiting and a real bus now chosen, paste is enabled, the
                    // source and destination names are reset to 0, and the mode advances to
                    // CopyFromMain_WithDest. A bus of 255 changes nothing.
                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();

                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopyFromBus.NotifySubscriber();

                        MultiBusCopySourceName.Data = 0;
                        MultiBusCopySourceName.NotifySubscriber();

                        MultiBusCopyDestName.Data = 0;
                        MultiBusCopyDestName.NotifySubscriber();

                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    }
                    break;
                case (MonitorModeCopy.BusCopyModes.CopyFromBus):
                    // A real bus changes no state here. A bus of 255 sets paste and from-bus to
                    // 255 and ends the copy by returning to NoBusCopyMode.
                    if (Selected_Bus.Data != 255)
                    {
                        Console.WriteLine("test");
                    }
                    else
                    {
                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();

                        MultiBusCopyFromBus.Data = 255;
                        MultiBusCopyFromBus.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;

                    }

                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Only writes a log line and changes no state.
        /// </summary>
        public void Selected_Bus_Routed_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            Console.WriteLine("Selected_Bus_Routed_Function");

        }


        /// <summary>
        /// Handles the copy-from-main button as a toggle that depends on the current copy mode.
        /// From NoBusCopyMode it snapshots every input fader and becomes a source. From either main
        /// mode it cancels back to NoBusCopyMode. From CopyFromBus it clears the bus copy first.
        /// </summary>
        public void MultiBusCopyFromMain_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            Console.WriteLine("MultiBusCopyFromMain_Function");
            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {
                
                // Starting a main copy snapshots all inputs before any indicator changes, so a
                // later paste has data to use.
                case (MonitorModeCopy.BusCopyModes.NoBusCopyMode):
                    // no source and no destination
                    // ===================================
                    //2) get and load all the faders and svs into the intermediate store
                    CopyMainChannels();
                    //3) copy done, now  wait for paste
                    MultiBusCopyFromMain.Data = 1;
                    MultiBusCopyFromMain.NotifySubscriber();

                    // A real bus selected at copy time becomes the destination at once, so paste
                    // is enabled. A bus of 255 leaves the copy waiting in CopyFromMain_WithSource
                    // until Selected_Bus_Function supplies one.
                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();

                        MultiBusCopyDestName.Data = 0;
                        MultiBusCopyDestName.NotifySubscriber();
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest;
                    }
                    else
                    {
                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource;
                    }
                    break;
                // A second press with no destination only clears the from-main switch and ends the
                // copy.
                case (MonitorModeCopy.BusCopyModes.CopyFromMain_WithSource):
                    MultiBusCopyFromMain.Data = 0;
                    MultiBusCopyFromMain.NotifySubscriber();
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    break;
                // A second press with a destination also disables paste and resets the destination
                // name to 65535 before returning to NoBusCopyMode.
                case (MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest):
                    MultiBusPaste.Data = 255;
                    MultiBusPaste.NotifySubscriber();
                    MultiBusCopyFromMain.Data = 0;
                    MultiBusCopyFromMain.NotifySubscriber();
                    MultiBusCopyDestName.Data = 65535;
                    MultiBusCopyDestName.NotifySubscriber();
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    break;
                // Switching from a bus copy to a main copy disables paste and clears the from-bus
                // switch first.
                case (MonitorModeCopy.BusCopyModes.CopyFromBus):
                    MultiBusPaste.Data = 255;
                    MultiBusPaste.NotifySubscriber();
                    MultiBusCopyFromBus.Data = 0;
                    MultiBusCopyFromBus.NotifySubscriber();
                    // A fresh main snapshot is taken only when a real bus is selected. Otherwise
                    // the copy ends with no source.
                    if(Selected_Bus.Data!= 255)
                    {
                        CopyMainChannels();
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
        /// Loads every input fader and its switch value into MonitorModeCopyObj as the main copy
        /// source. processChannelList runs only after all MaxInputChannels entries are added, so it
        /// always sees a full snapshot.
        /// </summary>
        private void CopyMainChannels()
        {
            // Reads each input's fader and switch values by channel index, from 0 to
            // MaxInputChannels - 1, before processChannelList runs.
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                MonitorModeCopyObj.AddChannelData(i, InputChannelArray[i].getFadervalue(), InputChannelArray[i].getNovalue());
            }
            MonitorModeCopyObj.processChannelList();
        }

        /// <summary>
        /// Snapshots the currently selected bus for every input channel into MonitorModeCopyObj. It
        /// records the bus number first so the copy can go back to it, then calls processBusList on
        /// the full list.
        /// </summary>
        private void MultiBusCopyFromBus_FunctionCopyBus()
        {
            bool stereo = false;
            bool left = false;
            //1) save the selected bus number to allow going back
            MonitorModeCopyObj.Selected_Bus = Selected_Bus.Data;

            // The stereo flag of a bus pair is read from state variable 274 plus the pair index.
            // For example, bus 7 gives pair 3 and reads variable 277. A missing variable gives
            // null, and reading Data throws.
            ushort tmp = (ushort)(Selected_Bus.Data / 2);
            // A switch value of 1 marks the pair as stereo. In that case left stays false, and the
            // stereo branch below takes precedence.
            if (((StateVarsSwitch)(getSV((ushort)(274 + tmp)))).Data == 1)
            {
                stereo = true;
            }
            
            else if ((Selected_Bus.Data % 2) == 0)
            {
                left = true;
            }
            else
            {
                left = false;
            }
            float busGain;
            byte busOn;
            float busGainRight;
            byte busOnRight;
            float busPan;

            // This is the same bus-pair index as in Selected_Bus_Function: bus 7 gives object 3.
            int ChannelObjectIndex = Selected_Bus.Data / 2;

            //2) get and load all the bus data of selected bus and save into destination bus
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                // All five values are reset on every pass, so the side not read below is stored as
                // Min_dBs and Switch_OFF rather than carrying values from the previous channel.
                busGain = DspDriver.Min_dBs;
                busOn = BaseObject.Switch_OFF;
                busGainRight = DspDriver.Min_dBs;
                busOnRight = BaseObject.Switch_OFF;
                busPan = 0;

                // Stereo copies the left gain, the left switch and the pan. The right-side values
                // stay at their defaults.
                if (stereo)
                {
                    busGain = InputChannelArray[i].BusObjectArray[ChannelObjectIndex].LeftBusGain;
                    busOn = InputChannelArray[i].BusObjectArray[ChannelObjectIndex].Bus_LeftOnSw;
                    busPan = InputChannelArray[i].BusObjectArray[ChannelObjectIndex].BusPan;
                }
                else if (left)
                {
                    // A mono even bus copies only the left gain and switch. Pan stays 0.
                    busGain = InputChannelArray[i].BusObjectArray[ChannelObjectIndex].LeftBusGain;
                    busOn = InputChannelArray[i].BusObjectArray[ChannelObjectIndex].Bus_LeftOnSw;
                }
                else
                {
                    // A mono odd bus fills only the right-side values, and the left side stays at
                    // its defaults.
                    busGainRight = InputChannelArray[i].BusObjectArray[ChannelObjectIndex].RightBusGain;
                    busOnRight = InputChannelArray[i].BusObjectArray[ChannelObjectIndex].Bus_RightOnSw;
                }
                MonitorModeCopyObj.AddBusData(i, stereo, left, busGain, busOn, busGainRight, busOnRight, busPan);
            }
            // Runs only after every input channel has been added, matching the pattern in
            // CopyMainChannels.
            MonitorModeCopyObj.processBusList();
        }

        /// <summary>
        /// Handles the copy-from-bus button according to the current copy mode. It starts a bus
        /// copy from NoBusCopyMode, cancels one in CopyFromBus, and switches a pending main copy to
        /// a bus copy. The other modes fall to the default case and do nothing.
        /// </summary>
        public void MultiBusCopyFromBus_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            //need to save the stereo and left right information from the bus
        
            Console.WriteLine("MultiBusCopyFromBus_Function");
            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {
                
                case (MonitorModeCopy.BusCopyModes.NoBusCopyMode):
                    // Nothing happens without a real bus: the mode and all indicators stay
                    // unchanged.
                    if (Selected_Bus.Data == 255)
                        break;
                    // no source and no destination
                    // ===================================
                    //1.1) start the bus source copy, enable paste and selected bus as destination name..
                    //1.2) check stereo or mono, and if bus is sparky
                    //2) get and load all the bus data  into the intermediate store
                    //3) copy done, now onwards as per bus copy..
                    MultiBusCopyFromBus.Data = 1;
                    MultiBusCopyFromBus.NotifySubscriber();

                    MultiBusPaste.Data = 1;
                    MultiBusPaste.NotifySubscriber();

                    // The destination name is the bus number plus one. For example, bus 3
                    // publishes 4.
                    MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data + 1);
                    MultiBusCopyDestName.NotifySubscriber();

                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;

                    // The mode is set to CopyFromBus before the snapshot, and the snapshot reads
                    // Selected_Bus as it is now.
                    MultiBusCopyFromBus_FunctionCopyBus();
                    break;
                case (MonitorModeCopy.BusCopyModes.CopyFromBus):
                    Console.WriteLine("");
                    // Cancelling clears the indicators only when a bus is selected, but the mode
                    // returns to NoBusCopyMode in both cases.
                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusCopyFromBus.Data = 0;
                        MultiBusCopyFromBus.NotifySubscriber();

                        MultiBusPaste.Data = 255;
                        MultiBusPaste.NotifySubscriber();
                    }
                    MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.NoBusCopyMode;
                    break;
                case (MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest):
                    // This drops the pending main copy in favour of a bus copy from the selected
                    // bus. With a bus of 255, nothing changes and the main copy stays pending.
                    if (Selected_Bus.Data != 255)
                    {
                        MultiBusPaste.Data = 1;
                        MultiBusPaste.NotifySubscriber();

                        MultiBusCopyFromMain.Data = 0;
                        MultiBusCopyFromMain.NotifySubscriber();

                        MultiBusCopyFromBus.Data = 1;
                        MultiBusCopyFromBus.NotifySubscriber();

                        MultiBusCopyDestName.Data = (ushort)(Selected_Bus.Data + 1);
                        MultiBusCopyDestName.NotifySubscriber();

                        MultiBusCopyFromBus_FunctionCopyBus();

                        MonitorModeCopyObj.CurrentBusCopyMode = MonitorModeCopy.BusCopyModes.CopyFromBus;
                    }

                    break;
                    default:
                    break;
            }

        }

        /// <summary>
        /// Applies the stored copy for the current mode. CopyFromMain_WithDest and CopyFromBus
        /// perform a paste, and every other mode only logs or does nothing.
        /// </summary>
        public void MultiBusPaste_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            Console.WriteLine("MultiBusPaste_Function");
            switch (MonitorModeCopyObj.CurrentBusCopyMode)
            {


                // Paste is not expected in this mode, so only a log line is written.
                case (MonitorModeCopy.BusCopyModes.NoBusCopyMode):
                    // do nothing.. this situation cannot happen
                    Console.WriteLine("MultiBusPaste_Function do no");

                    break;
                case (MonitorModeCopy.BusCopyModes.CopyFromMain_WithDest):
                    // The current MultiBusPaste value is passed as the argument to CopyToBus.
                    MonitorModeCopyObj.CopyToBus(MultiBusPaste.Data);

                    break;
                case (MonitorModeCopy.BusCopyModes.CopyFromBus):
                    Console.WriteLine("CopyFromBus");
                    if (Selected_Bus.Data != 255)
                    {
                        // The pasted bus data goes to the currently selected bus. A selected bus
                        // of 255 skips the paste.
                        MonitorModeCopyObj.CopyBusToBus(Selected_Bus.Data);
                    }
                    break;
                // CopyFromMain_WithSource and CopyFromBus_WithSource come here, so paste has no
                // effect in them.
                default:
                    break;
            }
        }


        /// <summary>
        /// Only writes a log line and changes no state.
        /// </summary>
        public void MultiBusSoloFollow_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs Data)
        {
            Console.WriteLine("MultiBusSoloFollow_Function");
        }

        #region Rack Control
        /// <summary>
        /// Reports whether an input patch number points at a socket its rack accepts. The flat
        /// number selects the rack and is rebased to a zero-based socket. For example, 70 checks
        /// IO_RackArray[1] socket 5, and 240 checks Waves socket 5.
        /// </summary>
        public bool isthisInputSocketUsable(ushort NewPatchData)
        {
            bool tmp = false;
            
            // The input ranges are 1–64, 65–128, 129–192, 203–234 and 235–298, with aux at 193–202
            // and 299–301. Any other number except 0 returns false.
            if (NewPatchData >= 1 && NewPatchData <= 64)
            {
                tmp = IO_RackArray[0].TestUsableInputSocket((ushort)(NewPatchData - 1));
            } 
            else if (NewPatchData >= 65 && NewPatchData <= 128)
            {
                tmp = IO_RackArray[1].TestUsableInputSocket((ushort)(NewPatchData - 65));
            }
            else if (NewPatchData >= 129 && NewPatchData <= 192)
            {
                tmp = LocalIO_Rack.TestUsableInputSocket((ushort)(NewPatchData - 129));
            }
            else if (NewPatchData >= 203 && NewPatchData <= 234)
            {
                tmp = Fx_IO_Rack.TestUsableInputSocket((ushort)(NewPatchData - 203));
            }
            else if (NewPatchData >= 235 && NewPatchData <= 298)
            {
                tmp = Waves_IO_Rack.TestUsableInputSocket((ushort)(NewPatchData - 235));
            } 
            else if ((NewPatchData >= 193 && NewPatchData <= 202)
                    || (NewPatchData >= 299 && NewPatchData <= 301))
            {
                // Aux inputs occupy two separate ranges, so ConvertAuxInputPatch turns the flat
                // number into the aux socket index instead of a simple subtraction.
                tmp = Aux_IO_Rack.TestUsableInputSocket(BaseObject.ConvertAuxInputPatch(NewPatchData));
            }
            else if (NewPatchData == 0)//null assignment allowed
            {
                // Patch 0 is always accepted, so an input can be left unassigned.
                tmp = true;
            }
            return tmp;
        }


        /// <summary>
        /// Works like isthisInputSocketUsable but for outputs. The output ranges are laid out
        /// differently: aux is 193–200, Fx is 201–232 and Waves is 233–296, with no second aux
        /// range. For example, output 205 checks Fx socket 4, whereas input 205 checks Fx socket 2.
        /// </summary>
        public bool isthisOutputSocketUsable(ushort NewPatchData)
        {
            bool tmp = false;
            
            if (NewPatchData >= 1 && NewPatchData <= 64)
            {
                tmp = IO_RackArray[0].TestUsableOutputSocket((ushort)(NewPatchData - 1));
            }
            else if (NewPatchData >= 65 && NewPatchData <= 128)
            {
                tmp = IO_RackArray[1].TestUsableOutputSocket((ushort)(NewPatchData - 65));
            }
            else if (NewPatchData >= 129 && NewPatchData <= 192)
            {
                tmp = LocalIO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 129));
            }
            else if (NewPatchData >= 201 && NewPatchData <= 232)
            {
                tmp = Fx_IO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 201));
            }
            else if (NewPatchData >= 233 && NewPatchData <= 296)
            {
                tmp = Waves_IO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 233));
            }
            else if (NewPatchData >= 193 && NewPatchData <= 200)
            {
                tmp = Aux_IO_Rack.TestUsableOutputSocket((ushort)(NewPatchData - 193));
            }
            else if (NewPatchData == 0)//null assignment allowed
            {
                // Patch 0 is always accepted, so an output can be left unassigned.
                tmp = true;
            }
            return tmp;
        }


        /// <summary>
        /// Moves the used mark for an input from its old patch to its new one. The old socket is
        /// released first, then the new one is claimed, so passing the same number for both leaves
        /// it marked used. Numbers outside every range, including 0, are skipped on either side.
        /// </summary>
        public void processInputUsedPatch(ushort oldPatchAssignment, ushort NewAssignNumber)
        {
            if (oldPatchAssignment >= 1 && oldPatchAssignment <= 64)
            {
                IO_RackArray[0].UnMarkUsedInput((ushort)(oldPatchAssignment - 1));
            }
            else if (oldPatchAssignment >= 65 && oldPatchAssignment <= 128)
            {
                IO_RackArray[1].UnMarkUsedInput((ushort)(oldPatchAssignment - 65));
            }
            else if (oldPatchAssignment >= 129 && oldPatchAssignment <= 192)
            {
                // Local and Waves sockets with the same index are linked. The Waves socket becomes
                // available again only when UnMarkUsedInput on the local rack returns true.
                if (LocalIO_Rack.UnMarkUsedInput((ushort)(oldPatchAssignment - 129)))
                {
                    Waves_IO_Rack.MarkAvailableInput((ushort)(oldPatchAssignment - 129));
                }
            }
            else if (oldPatchAssignment >= 203 && oldPatchAssignment <= 234)//remove the effects inputs
            {
                Fx_IO_Rack.UnMarkUsedInput((ushort)(oldPatchAssignment - 203));
            }
            else if (oldPatchAssignment >= 235 && oldPatchAssignment <= 298)
            {

                // This is the reverse link: freeing Waves socket n can make local socket n
                // available. For example, old patch 240 frees Waves 5 and may free local 5.
                if (Waves_IO_Rack.UnMarkUsedInput((ushort)(oldPatchAssignment - 235)))
                {
                    LocalIO_Rack.MarkAvailableInput((ushort)(oldPatchAssignment - 235));
                }
                
            }
            else if ((oldPatchAssignment >= 193 && oldPatchAssignment <= 202)
                    || (oldPatchAssignment >= 299 && oldPatchAssignment <= 301))
            {
                Aux_IO_Rack.UnMarkUsedInput(BaseObject.ConvertAuxInputPatch(oldPatchAssignment));
            }

            if (NewAssignNumber >= 1 && NewAssignNumber <= 64)
            {
                IO_RackArray[0].MarkUsedInput((ushort)(NewAssignNumber - 1));
            }
            else if (NewAssignNumber >= 65 && NewAssignNumber <= 128)
            {
                IO_RackArray[1].MarkUsedInput((ushort)(NewAssignNumber - 65));
            }
            else if (NewAssignNumber >= 129 && NewAssignNumber <= 192)
            {
                // Claiming local socket n also blocks Waves socket n. For example, patch 130 uses
                // local 1 and makes Waves 1 unavailable.
                LocalIO_Rack.MarkUsedInput((ushort)(NewAssignNumber - 129));
                Waves_IO_Rack.MarkUnavailableInput((ushort)(NewAssignNumber - 129));
            } 
            else if (NewAssignNumber >= 203 && NewAssignNumber <= 234)//into effects..no waves version..
            {
                // Fx sockets have no linked counterpart, so only the Fx rack is marked.
                Fx_IO_Rack.MarkUsedInput((ushort)(NewAssignNumber - 203));
            }
            else if (NewAssignNumber >= 235 && NewAssignNumber <= 298)
            {
                Waves_IO_Rack.MarkUsedInput((ushort)(NewAssignNumber - 235));
                // Claiming Waves socket n likewise blocks local socket n.
                LocalIO_Rack.MarkUnavailableInput((ushort)(NewAssignNumber - 235));
            }
            else if ((NewAssignNumber >= 193 && NewAssignNumber <= 202)
                    || (NewAssignNumber >= 299 && NewAssignNumber <= 301))
            {
                Aux_IO_Rack.MarkUsedInput(BaseObject.ConvertAuxInputPatch(NewAssignNumber));
            }
            
        }

        /// <summary>
        /// Returns the output socket type of a patch number and fills RealName and CustomName from
        /// its rack, using the output ranges of isthisOutputSocketUsable.
        /// </summary>
        public BaseObject.RackOutputSocketTypes getOutputCurrentSocketType(ushort PatchNumber, out string RealName, out string CustomName)
        {
            // Numbers outside every range, including 0, return type value 0 with both names empty.
            BaseObject.RackOutputSocketTypes tmp = (BaseObject.RackOutputSocketTypes)0;
            RealName = "";
            CustomName = "";

            if (PatchNumber >= 1 && PatchNumber <= 64)
            {
                tmp = IO_RackArray[0].OutputType((ushort)(PatchNumber - 1), out RealName, out CustomName);
            }
            else if (PatchNumber >= 65 && PatchNumber <= 128)
            {
                tmp = IO_RackArray[1].OutputType((ushort)(PatchNumber - 65), out RealName, out CustomName);
            }
            else if (PatchNumber >= 129 && PatchNumber <= 192)
            {
                tmp = LocalIO_Rack.OutputType((ushort)(PatchNumber - 129), out RealName, out CustomName);
            }
            else if (PatchNumber >= 201 && PatchNumber <= 232)
            {
                tmp = Fx_IO_Rack.OutputType((ushort)(PatchNumber - 201), out RealName, out CustomName);
            }
            else if (PatchNumber >= 233 && PatchNumber <= 296)
            {

                tmp = Waves_IO_Rack.OutputType((ushort)(PatchNumber - 233), out RealName, out CustomName);
            }
            else if (PatchNumber >= 193 && PatchNumber <= 200)
            {
                tmp = Aux_IO_Rack.OutputType((ushort)(PatchNumber - 193), out RealName, out CustomName);
            }
            return tmp;
        }


        /// <summary>
        /// Returns the input socket type of a patch number, using the input ranges, and fills the
        /// two names from the rack. Unmatched numbers return type value 0 and empty names.
        /// </summary>
        public BaseObject.RackInputSocketTypes getInputCurrentSocketType(ushort PatchNumber, out string RealName, out string CustomName)
        {
            BaseObject.RackInputSocketTypes tmp = (BaseObject.RackInputSocketTypes)0;
            RealName = "";
            CustomName = "";

            if (PatchNumber >= 1 && PatchNumber <= 64)
            {
                tmp = IO_RackArray[0].InputType((ushort)(PatchNumber - 1), out RealName, out CustomName);
            }
            else if (PatchNumber >= 65 && PatchNumber <= 128)
            {
                tmp = IO_RackArray[1].InputType((ushort)(PatchNumber - 65), out RealName, out CustomName);
            }
            else if (PatchNumber >= 129 && PatchNumber <= 192)
            {
                tmp = LocalIO_Rack.InputType((ushort)(PatchNumber - 129), out RealName, out CustomName);
            }
            else if (PatchNumber >= 203 && PatchNumber <= 234)
            {
                tmp = Fx_IO_Rack.InputType((ushort)(PatchNumber - 203), out RealName, out CustomName);
            }
            else if (PatchNumber >= 235 && PatchNumber <= 298)
            {
                tmp = Waves_IO_Rack.InputType((ushort)(PatchNumber - 235), out RealName, out CustomName);
                
            }
            else if ((PatchNumber >= 193 && PatchNumber <= 202)
                    || (PatchNumber >= 299 && PatchNumber <= 301))
            {
                // Aux inputs are located through ConvertAuxInputPatch so that both aux ranges are
                // handled.
                tmp = Aux_IO_Rack.InputType(BaseObject.ConvertAuxInputPatch(PatchNumber), out RealName, out CustomName);
            }
            return tmp;
        }


        /// <summary>
        /// Does for outputs what processInputUsedPatch does for inputs. It frees the old socket,
        /// then claims the new one, using the output ranges and the same local/Waves linking.
        /// </summary>
        public void processOutputUsedPatch(ushort oldPatchAssignment, ushort NewAssignNumber)
        {
            if (oldPatchAssignment >= 1 && oldPatchAssignment <= 64)
            {
                IO_RackArray[0].UnMarkUsedOutput((ushort)(oldPatchAssignment - 1));
            }
            else if (oldPatchAssignment >= 65 && oldPatchAssignment <= 128)
            {
                IO_RackArray[1].UnMarkUsedOutput((ushort)(oldPatchAssignment - 65));
            }
            else if (oldPatchAssignment >= 129 && oldPatchAssignment <= 192)
            {
                // Waves output n becomes available only when unmarking local output n returns
                // true.
                if (LocalIO_Rack.UnMarkUsedOutput((ushort)(oldPatchAssignment - 129)))
                {
                    Waves_IO_Rack.MarkAvailableOutput((ushort)(oldPatchAssignment - 129));
                }
            }
            else if (oldPatchAssignment >= 201 && oldPatchAssignment <= 232)
            {
                Fx_IO_Rack.UnMarkUsedOutput((ushort)(oldPatchAssignment - 201));
            }
            else if (oldPatchAssignment >= 233 && oldPatchAssignment <= 296)
            {

                if (Waves_IO_Rack.UnMarkUsedOutput((ushort)(oldPatchAssignment - 233)))
                {
                    LocalIO_Rack.MarkAvailableOutput((ushort)(oldPatchAssignment - 233));
                }

            }
            else if (oldPatchAssignment >= 193 && oldPatchAssignment <= 200)
            {
                Aux_IO_Rack.UnMarkUsedOutput((ushort)(oldPatchAssignment - 193));
            }


            if (NewAssignNumber >= 1 && NewAssignNumber <= 64)
            {
                IO_RackArray[0].MarkUsedOutput((ushort)(NewAssignNumber - 1));
            }
            else if (NewAssignNumber >= 65 && NewAssignNumber <= 128)
            {
                IO_RackArray[1].MarkUsedOutput((ushort)(NewAssignNumber - 65));
            }
            else if (NewAssignNumber >= 129 && NewAssignNumber <= 192)
            {
                // Using local output n makes Waves output n unavailable, and using Waves output n
                // (below) blocks local output n.
                LocalIO_Rack.MarkUsedOutput((ushort)(NewAssignNumber - 129));
                Waves_IO_Rack.MarkUnavailableOutput((ushort)(NewAssignNumber - 129));
            }
            else if (NewAssignNumber >= 201 && NewAssignNumber <= 232)//into effects..no waves version..
            {
                Fx_IO_Rack.MarkUsedOutput((ushort)(NewAssignNumber - 201));
            }
            else if (NewAssignNumber >= 233 && NewAssignNumber <= 296)
            {
                Waves_IO_Rack.MarkUsedOutput((ushort)(NewAssignNumber - 233));
                LocalIO_Rack.MarkUnavailableOutput((ushort)(NewAssignNumber - 233));
            }
            else if (NewAssignNumber >= 193 && NewAssignNumber <= 200)
            {
                Aux_IO_Rack.MarkUsedOutput((ushort)(NewAssignNumber - 193));
            }
        }

        //routines to test if what assignment is already used..
        public bool TestOutputPatchUsed(ushort NewAssignNumber)
        {
            // Checks whether an output patch number is already used, using the output ranges. For
            // example, 100 asks IO_RackArray[1] about socket 35.
            if (NewAssignNumber >= 1 && NewAssignNumber <= 64)
            {
                return IO_RackArray[0].TestUsedOutput((ushort)(NewAssignNumber - 1));
            }
            else if (NewAssignNumber >= 65 && NewAssignNumber <= 128)
            {
                return IO_RackArray[1].TestUsedOutput((ushort)(NewAssignNumber - 65));
            }
            else if (NewAssignNumber >= 129 && NewAssignNumber <= 192)
            {
                return LocalIO_Rack.TestUsedOutput((ushort)(NewAssignNumber - 129));
            }
            else if (NewAssignNumber >= 201 && NewAssignNumber <= 232)
            {
                return Fx_IO_Rack.TestUsedOutput((ushort)(NewAssignNumber - 201));
            }
            else if (NewAssignNumber >= 233 && NewAssignNumber <= 296)
            {
                return Waves_IO_Rack.TestUsedOutput((ushort)(NewAssignNumber - 233));
            }
            else if (NewAssignNumber >= 193 && NewAssignNumber <= 200)
            {
                return Aux_IO_Rack.TestUsedOutput((ushort)(NewAssignNumber - 193));
            }
            // 0 and any number outside the output ranges are reported as not used.
            return false;
        }

        #endregion // Rack Control

        /// <summary>
        /// Looks up a state variable by its raw number cast to an AudioDeviceIDs value. A number
        /// that is not in SvMap returns null.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars tmp_var;
            SvMap.TryGetValue((StateVariablesIds.StateVariableIDs.AudioDeviceIDs)SvNumber, out tmp_var);
            return tmp_var;
        }

        /// <summary>
        /// Reports whether an input channel's pair is stereo by reading switch variable 413 plus
        /// channel/2. For example, channel 5 reads 415. Only the value 2 counts as stereo.
        /// </summary>
        public bool TestChannelStereo(ushort iChannelNo)
        {
            bool stereo = false;
            iChannelNo /= 2;
            ushort tmp = 413;
            tmp += iChannelNo;
            // A missing variable returns null here, and reading Data then throws. A variable that
            // is not a switch throws on the cast.
            if (((StateVarsSwitch)(getSV(tmp))).Data == 2)
            {
                stereo = true;
            }
            return stereo;
        }

    }
}
