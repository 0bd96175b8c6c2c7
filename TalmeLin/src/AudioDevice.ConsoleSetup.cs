/*
 * Reacts to changes in the audio device's state variables (SVs) for console setup. It tests
 * whether output channels are stereo or linked, keeps the Fx, group, matrix and aux bus counts
 * within MaxOutputChannels, and rebuilds channel and bank assignments for a factory-default or
 * custom bus setup. It also handles rack detection, global A/B switching, surface start and
 * restart messages over USB, brightness and user-option SVs. Most handlers read the changed SV
 * from SvMap or a field, act on it, then call NotifySubscriber so subscribers receive the
 * resulting value. Bulk setup writes go through spoofMessageToAudioObject with DontSend held true,
 * followed by one ChannelModeBlockData notification. The bus-count handlers share OldFx, OldGroup
 * and OldMatrix, which hold the last accepted counts for rollback.
 */
using System;
using System.Net.Sockets;
using System.Threading;

using System.Text.RegularExpressions;
using System.Collections.Generic;

using System.Net.NetworkInformation;
using System.Net.WebSockets;

using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;


namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {

       //----------------------------------------------------------------------------------
        //                             TestOutputChannelStereo
        //----------------------------------------------------------------------------------
        public bool TestOutputChannelStereo(UInt16 channelNo )
        {
            // Starts as mono; only the two branches below can set it to stereo.
            bool isStereo = false;

            // Channel numbers below MaxMixChannels are mix channels; every other number, or every
            // number when MaxMixChannels is 0, is treated as a bank output.
            if ((BaseObject.MaxMixChannels > 0) && (channelNo < BaseObject.MaxMixChannels))
            {
                // Among mix channels only 0 and 1 report stereo, and only when at least two mix
                // channels exist. For example, with MaxMixChannels = 4, channel 1 is stereo and
                // channel 2 is not.
                if ((BaseObject.MaxMixChannels > 1) && (channelNo <= 1))
                {
                    isStereo = true;
                }

            }
            else 
            {
                // Rebases the channel past the mix channels, then divides by two so that two
                // outputs share one bank SV. With MaxMixChannels = 4, channel 9 gives offset 5 and
                // svIndex BankOutputOne + 2.
                ushort offsetChannel = (ushort)((channelNo) - BaseObject.MaxMixChannels);
                UInt16 svIndex = (ushort)(StateVariableIDs.AudioDeviceIDs.BankOutputOne + (offsetChannel / 2));
                // If the SV is missing or is not a StateVarsSwitch, the as-cast yields null, every
                // ?. comparison below is false, and the channel reports mono.
                StateVarsSwitch BankTypeSV = getSV((UInt16)svIndex) as StateVarsSwitch;

                // Bank types 1, 2 and 3 count as stereo; 0 or any other value counts as mono.
                if ((BankTypeSV?.Data == 2) || (BankTypeSV?.Data == 3) || (BankTypeSV?.Data == 1))
                {
                    isStereo = true;

                }

            }

            return isStereo;
        }
        //----------------------------------------------------------------------------------
        //                             TestChannelLinked
        //----------------------------------------------------------------------------------
        public bool TestChannelLinked(UInt16 iChannelNo)
        {
            // Both channels of a pair map to one link SV. Channels 6 and 7 both read
            // ChannelConfLink1 + 3.
            bool isLinked = false;

            iChannelNo = (UInt16)(iChannelNo / 2);

            UInt16 linkedSV = (UInt16)StateVariableIDs.AudioDeviceIDs.ChannelConfLink1;
            linkedSV += iChannelNo;


            // The direct cast and the later Data read expect a StateVarsSwitch at this id; a
            // missing or differently typed SV raises an exception to the caller.
            StateVarsSwitch LinkedSV = (StateVarsSwitch)getSV(linkedSV);

            // Only the value 1 means linked; any other value leaves the result false.
            if (LinkedSV.Data == 1)
            {
                isLinked = true;
            }

            return isLinked;
        }
        //----------------------------------------------------------------------------------
        //                             AdjustBusSelects
        //----------------------------------------------------------------------------------
        void AdjustBusSelects()
        {
            // Aux gets every output left after Fx, groups and matrix. With 48 outputs and Fx 4,
            // group 8, matrix 8, aux is 28. The byte cast expects a result in 0..255; the count
            // handlers revert a change that would make the difference negative before calling
            // here.
            NumberOfAuxSv.Data = (byte)(BaseObject.MaxOutputChannels-(NumberOfFxSv.Data+NumberOfGroupSv.Data+NumberOfMatrixSv.Data));

            // Notifies all four counts, even unchanged ones, so subscribers see any rolled-back
            // value together with the new aux count.
            NumberOfAuxSv.NotifySubscriber();
            NumberOfFxSv.NotifySubscriber();
            NumberOfGroupSv.NotifySubscriber();
            NumberOfMatrixSv.NotifySubscriber();
            System.Console.WriteLine("Number Of Matrix {0}", NumberOfMatrixSv.Data);
            System.Console.WriteLine("Number Of Fx {0}", NumberOfFxSv.Data);
            System.Console.WriteLine("Number Of Group {0}", NumberOfGroupSv.Data);
            System.Console.WriteLine("Number Of Aux {0}", NumberOfAuxSv.Data);
        }
        //----------------------------------------------------------------------------------
        //                             NumberOfFxt_Function
        //----------------------------------------------------------------------------------
        void NumberOfFxt_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {

            // Runs after the Fx count SV has already taken its new value; the check below either
            // accepts it or puts the previous one back.
            System.Console.Write("NumberOfFxt_Function {0}", NumberOfFxSv.Data);

            // Rejects a new Fx count when Fx, group and matrix together would exceed
            // MaxOutputChannels. With 48 outputs, group 16 and matrix 16, asking for Fx 20 gives
            // 48 − 52 = −4, so Fx reverts to OldFx. An accepted value becomes the new OldFx.
            if ((BaseObject.MaxOutputChannels - (NumberOfFxSv.Data + NumberOfGroupSv.Data + NumberOfMatrixSv.Data) < 0))
            {
                NumberOfFxSv.Data = OldFx;

            }
            else
                OldFx = NumberOfFxSv.Data;

            // Runs in both outcomes, so aux is recomputed and all counts are republished after a
            // rollback too.
            AdjustBusSelects();
        }
        //----------------------------------------------------------------------------------
        //                             NumberOfAux_Function
        //----------------------------------------------------------------------------------
        void NumberOfAux_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            // Aux is derived in AdjustBusSelects, so a direct change is only echoed to subscribers
            // and is neither checked nor recomputed here.
            NumberOfAuxSv.NotifySubscriber();
        }

        //----------------------------------------------------------------------------------
        //                             NumberOfGroup_Function
        //----------------------------------------------------------------------------------
        void NumberOfGroup_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {

            System.Console.Write("NumberOfFxt_Function {0}", NumberOfFxSv.Data);
            // Applies the same over-allocation rule as the Fx handler, to the group count with
            // OldGroup as the rollback value.
            if ((BaseObject.MaxOutputChannels - (NumberOfFxSv.Data + NumberOfGroupSv.Data + NumberOfMatrixSv.Data) < 0))
            {
                NumberOfGroupSv.Data = OldGroup;

            }
            else
                OldGroup = NumberOfGroupSv.Data;
            AdjustBusSelects();
        }
        //----------------------------------------------------------------------------------
        //                             NumberOfMatrix_Function
        //----------------------------------------------------------------------------------
        void NumberOfMatrix_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            // Applies the same over-allocation rule to the matrix count, using OldMatrix as the
            // last accepted value.
            if ((BaseObject.MaxOutputChannels - (NumberOfFxSv.Data + NumberOfGroupSv.Data + NumberOfMatrixSv.Data) < 0))
            {
                 NumberOfMatrixSv.Data = OldMatrix;
            }
            else
                OldMatrix = NumberOfMatrixSv.Data;

            AdjustBusSelects();
        }
        //----------------------------------------------------------------------------------
        //                             ProcessSetupData_Function
        //----------------------------------------------------------------------------------
        void ProcessSetupData_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            // The selector value picks the action: 1 restores factory defaults, 2 builds the
            // custom bus layout from the current counts, and any other value leaves the setup as
            // it is.
            switch ((byte)ProcessSetupDataSv.Data)
            {
                case 1:
                    System.Console.WriteLine("ProcessSetupData_Function Factory Default Setup");
                    ProcessFactoryDefaultSetup();
                    break;
                case 2:
                    System.Console.WriteLine("ProcessSetupData_Function Custom Setup");
                    ProcessCustomBusSetup();
                    break;
                default:               
                    System.Console.WriteLine("ProcessSetupData_Function Cuttent Setup");
                    break;
            } 
            // Notifies only after the chosen setup has run, so subscribers see the selector once
            // the rebuild is complete.
            ProcessSetupDataSv.NotifySubscriber();
        }


        void ProcessResetAudio_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            // Only the value 1 is logged; the SV is echoed to subscribers whatever its value.
            if (ResetAudioSv.Data == 1)
            {
                System.Console.WriteLine("Process Audio Reset 1");
            }
            ResetAudioSv.NotifySubscriber();
        }
        //----------------------------------------------------------------------
        //                             ProcessRack1_function
        //----------------------------------------------------------------------
        void ProcessRack1_function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            System.Console.WriteLine("ProcessRack1_function {0}", (BaseObject.eMegCommsRackTypes)(byte)Rack1TypeSv.Data);

            // A Nonspecified rack type does nothing. Any detected type blocks this thread for two
            // seconds. Only E6418AudioRack_Input then refreshes rack 1, first its selected inputs,
            // then its output mapping.
            if (Rack1TypeSv.Data != (byte)BaseObject.eMegCommsRackTypes.Nonspecified)
            {
                // We have autodetected something
                Thread.Sleep(2000);
                if (Rack1TypeSv.Data == (int)BaseObject.eMegCommsRackTypes.E6418AudioRack_Input)
                {
                    // Slot 0 of IO_RackArray belongs to rack 1.
                    IO_RackArray[0].RefreshSelectedInputs();

                }
                if (Rack1TypeSv.Data == (int)BaseObject.eMegCommsRackTypes.E6418AudioRack_Input)
                {
                    System.Console.WriteLine("Send Output Socket Mapping for Rack 1");
                    IO_RackArray[0].RefreshOutputMapping();

                }

            }
        }
        //------------------------------------------------------------------------
        //                          ProcessRack2_function
        //------------------------------------------------------------------------
        void ProcessRack2_function(StateVariableIDs.AudioDeviceIDs SvId)
        {
             System.Console.WriteLine("ProcessRack2_function {0}", (BaseObject.eMegCommsRackTypes)(byte)Rack2TypeSv.Data);

            // Mirrors ProcessRack1_function, using Rack2TypeSv and slot 1 of IO_RackArray.
            if (Rack2TypeSv.Data != (byte)BaseObject.eMegCommsRackTypes.Nonspecified)
            {
                // We have autodetected something
                Thread.Sleep(2000);

                if (Rack2TypeSv.Data == (int)BaseObject.eMegCommsRackTypes.E6418AudioRack_Input)
                {
                    IO_RackArray[1].RefreshSelectedInputs();

                }
                if (Rack2TypeSv.Data == (int)BaseObject.eMegCommsRackTypes.E6418AudioRack_Input)
                {
                    System.Console.WriteLine("Send Output Socket Mapping for Rack 2");
                    IO_RackArray[1].RefreshOutputMapping();

                }

            }
        }

        //----------------------------------------------------------------------------
        //                               ResetObject
        //----------------------------------------------------------------------------
        public void ResetObject(String ObjectName)
        {
            // Every exception from the lookup or the restore is caught and discarded, so the
            // caller gets no sign of failure.
            try
            {
                BaseObject gObject;
                // An unknown name leaves gObject null and nothing is reset; a null name makes
                // TryGetValue throw, which the catch swallows.
                ObjectNameMap.TryGetValue(ObjectName, out gObject);

                if (gObject != null)
                {
                    Type t = gObject.GetType();
                    System.Console.WriteLine("Type {0}", t);

                    // Resets only this one named object, unlike ProcessFactoryDefaultSetup, which
                    // walks the whole ObjectMap.
                    gObject.RestoreFactoryDefaults();
                }
            }
            catch (Exception) { };
        }

        //-----------------------------------------------------
        //             ProcessGlobalABSwitching
        //-----------------------------------------------------
        public void ProcessGlobalABSwitching(StateVariableIDs.AudioDeviceIDs SvId)
        {
            System.Console.WriteLine("ProcessGlobalABSwitching {0}", AB_GlobaltoggleSv.Data);
            // Echoes the toggle to subscribers before pushing it to the channels and user-option
            // controllers.
            AB_GlobaltoggleSv.NotifySubscriber();

            for (int chanNo = 0; chanNo < BaseObject.MaxInputChannels; chanNo++)
            {
                // An entry of 0xff marks an input channel as following the global A/B toggle. For
                // example, if entry 5 is 0xff, input 5 gets ProcessSwitchAB set to the toggle
                // value; other channels keep their own setting.
                if (AB_SwitchingGroupSv.Data[chanNo] == 0xff)
                {
                    //On the inputs channel update the process switch A/B 
                    spoofMessageToInputChannel(chanNo, StateVariableIDs.InputChannelSvIds.ProcessSwitchAB, AB_GlobaltoggleSv.Data);

                }
            }

            // Copies the toggle into each user-option controller's GlobalB SV and notifies it, so
            // each one shows the global state.
            foreach (UserOptionButtonCtl UserOptionButtonCtlObj in UserOptionControllerObj)
            {
                UserOptionButtonCtlObj.GlobalB_UserOptionSv.Data = AB_GlobaltoggleSv.Data;
                UserOptionButtonCtlObj.GlobalB_UserOptionSv.NotifySubscriber();
            }
        }
        
        //--------------------------------------------------------------------
        //                     ProcessLeftSurfaceRunning
        //--------------------------------------------------------------------
        public void ProcessLeftSurfaceRunning(StateVariableIDs.AudioDeviceIDs SvId)
        {
            System.Console.WriteLine("ProcessLeftSurfaceRunning {0}", LeftSurfaceRunningSv.Data);
            // The TFTP server starts only when the surface reports Switch_ON; the USB message
            // below goes out in either state.
            if (LeftSurfaceRunningSv.Data == BaseObject.Switch_ON)
            {
                TFTP_Server.Start();         // Start TFTP Server
            }
            LeftSurfaceRunningSv.NotifySubscriber();

            // A four-byte USB message; this one ends in 1, the one in ProcessConsoleRestart ends
            // in 0. It goes to each USB client thread that exists, and a null thread is skipped.
            byte[] bytes = new byte[] { 0x43, 4, 0x54, 1 };

            if (MainWindow.UsbAudioRackClientThread != null)
                MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(bytes);

            if (MainWindow.UsbWavesClientThread != null)
                MainWindow.UsbWavesClientThread.SurfaceUsbTD.WriteUsbData(bytes);


        }
        //-----------------------------
        //      ProcessConsoleRestart
        //-----------------------------
        public void ProcessConsoleRestart(StateVariableIDs.AudioDeviceIDs SvId)
        {
            Logger.Write("++++++++++ SendRestartMessage");
            // Notifies the restart SV first, then sends the four-byte USB message ending in 0 to
            // each existing USB client thread.
            ConsoleRestartSv.NotifySubscriber();

            byte[] bytes = new byte[] { 0x43, 4, 0x54, 0 };

            if (MainWindow.UsbAudioRackClientThread != null)
                MainWindow.UsbAudioRackClientThread.SurfaceUsbTD.WriteUsbData(bytes);

            if (MainWindow.UsbWavesClientThread != null)
                MainWindow.UsbWavesClientThread.SurfaceUsbTD.WriteUsbData(bytes);

        }


        //-------------------------------------------------------------------
        //                        ProcessFactoryDefaultSetup
        //-------------------------------------------------------------------
        void ProcessFactoryDefaultSetup()
        {
            // DontSend stays true while every object in ObjectMap restores its defaults. It is
            // cleared before the single ChannelModeBlockData notification at the end.
            DontSend = true;
            BaseObject gObject = null;

            foreach (KeyValuePair<UInt16, BaseObject> obj in ObjectMap)
            {
                ObjectMap.TryGetValue(obj.Key, out gObject);
                // Calls restoreDefaultValues on each mapped object. For this class, the override
                // below resets only SVs marked DefaultsResetable.
                gObject.restoreDefaultValues();
            }

            DontSend = false;


            ChannelModeBlockData.NotifySubscriber();
        }
        //---------------------------------------------------
        //            ProcessCustomBusSetup
        //---------------------------------------------------
        void ProcessCustomBusSetup()
        {
            System.Console.WriteLine("Number Of Matrix {0}", NumberOfMatrixSv.Data);
            System.Console.WriteLine("Number Of Fx {0}", NumberOfFxSv.Data);
            System.Console.WriteLine("Number Of Groups {0}", NumberOfGroupSv.Data);
            System.Console.WriteLine("Number Of Aux {0}", NumberOfAuxSv.Data);

            // DontSend stays true through all the spoofed writes below and is cleared just before
            // the final notification.
            DontSend = true;

 
            UInt16 outputIndex;
            UInt16 svOffset = 0;

            // Zeroes the bank-input SVs for the last 32 input channels, one SV per channel pair.
            // With 96 inputs, i runs 32..47 and writes 0 to BankInputOneAndTwo + 32 through + 47.
            for (UInt16 i = (ushort)((BaseObject.MaxInputChannels - 32) / 2); i < BaseObject.MaxInputChannels / 2; i++)
            {
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.AudioDeviceIDs.BankInputOneAndTwo + i), (byte)0);
            }

            // Zeroes one bank-output SV per pair of mix channels, writing on odd indices only.
            // With 4 mix channels, i = 1 and 3 clear BankOutputOne + 0 and + 1.
            for (UInt16 i = 0; i < BaseObject.MaxMixChannels; i++)
            {
                if ((i & 1) == 1)
                {
                    spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.AudioDeviceIDs.BankOutputOne + (i/2)), (byte)0);
                }
            }


         

            //VCA Groups
            outputIndex = 1;
            // Sets VcaGroupRun on every output strip. Mix strips get 46 + i, strips below
            // NumberOfFxSv + 3 get 0, and the rest count up from 1. With 2 mix channels and Fx 4,
            // strips 0–1 get 46–47, strips 2–6 get 0, and strip 7 gets 1. The Fx-send loop later
            // overwrites strips 3 onward.
            for (UInt16 i = 0; i < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; i++)
            {
                if (i < BaseObject.MaxMixChannels)
                {
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.OutputChannelSvIds.VcaGroupRun, (UInt16)(46+i));
                }
                else if (i< NumberOfFxSv.Data+3)
                {
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.OutputChannelSvIds.VcaGroupRun, (UInt16)(0));
                }
                else
                {
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.OutputChannelSvIds.VcaGroupRun, outputIndex++);
                    // After 45 is used the counter jumps to 65, so this branch never hands out
                    // 46..64, the range the mix-strip branch assigns as 46 + i.
                    if (outputIndex == 46)
                        outputIndex = 65;
                }


                // Mix strips get the pan popout on and 0 dB on LeftVCAData; all other strips get
                // the popout off and minimum gain. Both kinds reset ToggleButtonIndex to 0.
                if (i < BaseObject.MaxMixChannels)
                {
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.PanPopoutStatus, Switch_ON);
                    StateVarsGain LeftVCAData = new StateVarsGain(DspDriver.Zero_dBs);
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.LeftVCAData, LeftVCAData);
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.ToggleButtonIndex, (byte)0);
                }
                else
                {
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.PanPopoutStatus, (byte)0);
                    StateVarsGain LeftVCAData = new StateVarsGain(DspDriver.Min_dBs);
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.LeftVCAData, LeftVCAData);
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(i), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.ToggleButtonIndex, (byte)0);
                }

            }


            // Input Panels
            for (UInt16 i = (ushort)(BaseObject.MaxInputChannels - 32); i < BaseObject.MaxInputChannels; i++)
            {
               
                // Resets the last 32 input channels. With 96 inputs, channels 64..95 are named "CH
                // 65".."CH 96", with solo safe off, minimum gain, process switch 0 and ProgramID
                // 0.
                String ChannelName = String.Format("CH {0}", i + 1);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i], (UInt16)StateVariableIDs.InputChannelSvIds.AudioAssignMonoNames, ChannelName);

                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i], (UInt16)StateVariableIDs.InputChannelSvIds.SoloSafeOnOff, (byte)0);

                StateVarsGain LeftVCAData = new StateVarsGain(DspDriver.Min_dBs);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i], (UInt16)StateVariableIDs.InputChannelSvIds.LeftVCAData, LeftVCAData);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i], (UInt16)StateVariableIDs.InputChannelSvIds.ProcessSwitch, (byte)0);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i], (UInt16)StateVariableIDs.InputChannelSvIds.ProgramID, (byte)0);

                                                 

                //set budleSV on the input channel
                if (i < 64)
                {
                    // Both branches set BundleSelect to i + 1. For example, channel 70 gets 64 + 1
                    // + 6 = 71.
                    spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i], (UInt16)StateVariableIDs.InputChannelSvIds.BundleSelect, (UInt16)(0+1 + i));
                }
                else
                {
                    spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i], (UInt16)StateVariableIDs.InputChannelSvIds.BundleSelect, (UInt16)(64 + 1 + ((ushort)(i - 64))));
                }

            }


            // svOffset is shared by the Fx, aux, group and matrix loops, so they take consecutive
            // bank slots in that order. With Fx 2 and aux 4, the aux banks use slots 2..5.
            svOffset = 0;
            //FX Mono channels
            for (Int32 i = 0; i < NumberOfFxSv.Data; i++)
            {
                // Each Fx send takes the next bank slot, named "Fx n Snd", with mode SVs 0 and 1.
                // Output strip i + 3 gets VCA group 201 + 2·svOffset (201, 203, …), its popout on
                // and 0 dB, replacing values set by the VCA loop above.
                String ChannelName = String.Format("Fx{0} Snd", i + 1);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.AudioDeviceIDs.BankOutputOneBNDLTXT + svOffset), ChannelName);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv1 + svOffset), (byte)0);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv2 + svOffset), (byte)0x01);
                spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames((UInt16)(i+3)), (UInt16)StateVariableIDs.OutputChannelSvIds.VcaGroupRun, (UInt16)(201 + (svOffset * 2)));

                spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames((UInt16)(i + 3)), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.PanPopoutStatus, (byte)1);
                StateVarsGain LeftVCAData = new StateVarsGain(DspDriver.Zero_dBs);
                spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames((UInt16)(i + 3)), (UInt16)StateVariableIDs.LocalStateVariableIDsForS6.LeftVCAData, LeftVCAData);
                svOffset++;

            }

            // Fx returns take the top 2·Fx input channels in pairs. With 96 inputs and Fx 4, they
            // are 88/89, 90/91, 92/93 and 94/95. The index is an input channel despite its name.
            outputIndex = (ushort)(BaseObject.MaxInputChannels - (NumberOfFxSv.Data * 2));
            for (Int32 i = 0; i < NumberOfFxSv.Data; i++)
            {
                String ChannelName = String.Format("Fx Return {0}", i + 1);

                //Stereo Return Channel
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex], (UInt16)StateVariableIDs.InputChannelSvIds.AudioAssignMonoNames, ChannelName);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex + 1], (UInt16)StateVariableIDs.InputChannelSvIds.AudioAssignMonoNames, ChannelName);

                // Sets the bank-input SV for the pair to 2. The left channel then gets its process
                // switch on, 0 dB, ProgramID ConsoleFeedback and solo safe on, replacing the
                // input-panel loop's values for these channels.
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.AudioDeviceIDs.BankInputOneAndTwo+(outputIndex / 2)), (byte)2);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex], (UInt16)StateVariableIDs.InputChannelSvIds.ProcessSwitch, (byte)1);
                StateVarsGain Attenuator = new StateVarsGain(DspDriver.Zero_dBs);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex], (UInt16)StateVariableIDs.InputChannelSvIds.LeftVCAData, Attenuator);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex], (UInt16)StateVariableIDs.InputChannelSvIds.ProgramID, (byte)ProgramIDs.ConsoleFeedback);

                // The left and right sides get bundles 203 + 2i and 204 + 2i, so return 1 uses
                // 203/204 and return 2 uses 205/206. Both sides have A/B processing cleared.
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex], (UInt16)StateVariableIDs.InputChannelSvIds.BundleSelect, (UInt16)(203 + (i * 2)));
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex], (UInt16)StateVariableIDs.InputChannelSvIds.ProcessSwitchAB, (byte)0x00);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex + 1], (UInt16)StateVariableIDs.InputChannelSvIds.BundleSelect, (UInt16)(204 + (i * 2)));
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex + 1], (UInt16)StateVariableIDs.InputChannelSvIds.ProcessSwitchAB, (byte)0x00);

                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[outputIndex], (UInt16)StateVariableIDs.InputChannelSvIds.SoloSafeOnOff, (byte)0x01);

                outputIndex += 2;

            }

            //Allocate Aux and Group Strips


            for (Int32 auxNo = 0; auxNo < NumberOfAuxSv.Data; auxNo++)
            {
                // Aux banks continue from the slot after the last Fx send, named "Aux n", with
                // BankSelectAndModeSv1 = 0 and Sv2 = 1.
                String ChannelName = String.Format("Aux {0}", auxNo + 1);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.AudioDeviceIDs.BankOutputOneBNDLTXT + svOffset), ChannelName);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv1 + svOffset), (byte)0);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv2 + svOffset), (byte)0x01);
                svOffset++;

            }

            //New Groups
            for (Int32 groupNo = 0; groupNo < NumberOfGroupSv.Data; groupNo++)
            {
                // Group banks follow the aux banks, with BankSelectAndModeSv1 = 1.
                // BankSelectAndModeSv1 is 0 for Fx sends and aux, 1 for groups and 2 for matrix.
                String ChannelName = String.Format("Group {0}", groupNo + 1);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.AudioDeviceIDs.BankOutputOneBNDLTXT + svOffset), ChannelName);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv1 + svOffset), (byte)1);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv2 + svOffset), (byte)0x01);
                svOffset++;

            }

            for (Int32 matrixNo = 0; matrixNo < NumberOfMatrixSv.Data; matrixNo++)
            {
                // Matrix banks take the last slots, with BankSelectAndModeSv1 = 2.
                String ChannelName = String.Format("Matrix {0}", matrixNo + 1);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.AudioDeviceIDs.BankOutputOneBNDLTXT + svOffset), ChannelName);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv1 + svOffset), (byte)2);
                spoofMessageToAudioObject(Galritra.Globals.STR_AudioRackName, (UInt16)(StateVariableIDs.LocalStateVariableIDsForS6.BankSelectAndModeSv2 + svOffset), (byte)0x01);
                svOffset++;

            }
            // Like the factory path, this clears DontSend and then sends one ChannelModeBlockData
            // notification once all writes are done.
            DontSend = false;
            ChannelModeBlockData.NotifySubscriber();

        }

        //---------------------------------------------
        // Process Solo Safe Data
        //---------------------------------------------
        void ProcessSoloSafeData_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // The SV must be a StateVarsBlock; the cast below throws if it is missing or of
            // another type.
            SvMap.TryGetValue(SvID, out StateVars gObject);

            StateVarsBlock Temp = (StateVarsBlock)gObject;
            int i = 0;

            // Byte n of the block becomes the solo-safe state of input channel n. Copying stops at
            // MaxInputChannels even if the block is longer, and a shorter block leaves the higher
            // channels unchanged.
            foreach (byte iData in Temp.Data)
            {

                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[i],
                    (UInt16)StateVariableIDs.InputChannelSvIds.SoloSafeOnOff, iData);

                i++;
                if (i >= BaseObject.MaxInputChannels)
                    break;

            }
            // The whole block is also saved as a user option under the SoloSafeData id.
            UserOptions.UpdateSingleUserOption((UInt16)StateVariableIDs.AudioDeviceIDs.SoloSafeData, Temp.Data, false);
        }


        //---------------------------------------------
        //     AutoMationPreviewMode_Function
        //---------------------------------------------
        void AutoMationPreviewMode_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Preview mode on sets ConsoleWarmStart on and ConnectDSP_Status false; off reverses
            // both. The log text reports the new ConnectDSP_Status.
            if (AutoMationPreviewMode_SV.Data == BaseObject.Switch_ON)
            {
                AudioDriver.ConsoleWarmStart = Switch_ON;

                AudioDriver.ConnectDSP_Status = false;

                System.Console.WriteLine("AutoMationPreviewMode_Function False");

            }
            else
            {
                AudioDriver.ConsoleWarmStart = Switch_OFF;
                AudioDriver.ConnectDSP_Status = true;

                System.Console.WriteLine("AutoMationPreviewMode_Function true");

            }

            AutoMationPreviewMode_SV.NotifySubscriber();

        }
        //---------------------------------------------
        //     AutoMationDefaultMode_Function
        //---------------------------------------------
        void AutoMationDefaultMode_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            AutoMationDefaultMode_SV.NotifySubscriber();
        }

        //-------------------------------------------------------
        //                  SelectCueRippleParams_Function
        //-------------------------------------------------------
        void SelectCueRippleParams_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // A missing SV does nothing, not even a notification.
            SvMap.TryGetValue(SvID, out StateVars gObject);

            if (gObject != null)
            {
                // A switch value of 0 ends a selection. Any other value, or an SV that is not a
                // switch, falls to the else branch and starts one.
                if ((gObject as StateVarsSwitch)?.Data == 0)
                {
                    if (selectedRippleParams.SelectionIsOn)
                    {
                        // Runs only if a selection was active. The selection is turned into XML
                        // and split into parts, and each part is written to the LogReplayData
                        // string SV with its own SetAndNotify, in order.
                        String str = selectedRippleParams.ConvertToXML();

                        SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.LogReplayData, out StateVars SelectedRippleParamsSv);
                        StateVarsString SelectedRippleParams = SelectedRippleParamsSv as StateVarsString;

                        XmlMsgSplitter Splitter = new XmlMsgSplitter();
                        Splitter.TxMessage(str);

                        foreach (string strPart in Splitter.MsgPartsToSend)
                        {
                            SelectedRippleParams.SetAndNotify(strPart);
                        }

                    }
                    // Clearing and switching the selection off happen whether or not anything was
                    // sent.
                    selectedRippleParams.ClearAll();
                    selectedRippleParams.SelectionIsOn = false;

                }
                else
                {
                    selectedRippleParams.SelectionIsOn = true;
                }
                // The SV is echoed in both branches, after the selection state has changed.
                gObject.NotifySubscriber();
            }

        }

        //---------------------------------------------
        //          MetersBrightness_Function
        //---------------------------------------------
        void MetersBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // The five brightness handlers share one pattern: take the SV as a
            // StateVarsPercentage, log its value, and echo it to subscribers. A missing or
            // differently typed SV throws.
            SvMap.TryGetValue(SvID, out StateVars gObject);
            StateVarsPercentage Temp = (StateVarsPercentage)gObject;
            System.Console.WriteLine("MetersBrightness_Function {0}", Temp.Data);
            gObject.NotifySubscriber();
        }
        //---------------------------------------------
        //          SurfaceBrightness_Function
        //---------------------------------------------
        void SurfaceBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SvMap.TryGetValue(SvID, out StateVars gObject);
            StateVarsPercentage Temp = (StateVarsPercentage)gObject;
            System.Console.WriteLine("SurfaceBrightness_Function {0}", Temp.Data);
            gObject.NotifySubscriber();
        }
        //---------------------------------------------
        //          ScreenBrightness_Function
        //---------------------------------------------
        void ScreenBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SvMap.TryGetValue(SvID, out StateVars gObject);
            StateVarsPercentage Temp = (StateVarsPercentage)gObject;
            System.Console.WriteLine("ScreenBrightness_Function {0}", Temp.Data);
            gObject.NotifySubscriber();
        }
        //---------------------------------------------
        //          LampBrightness_Function
        //---------------------------------------------
        void LampBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SvMap.TryGetValue(SvID, out StateVars gObject);
            StateVarsPercentage Temp = (StateVarsPercentage)gObject;
            System.Console.WriteLine("LampBrightness_Function {0}", Temp.Data);
            gObject.NotifySubscriber();
        }
        //---------------------------------------------
        //          MasterBrightness_Function
        //---------------------------------------------
        void MasterBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SvMap.TryGetValue(SvID, out StateVars gObject);
            StateVarsPercentage Temp = (StateVarsPercentage)gObject;
            System.Console.WriteLine("MasterBrightness_Function {0}", Temp.Data);
            gObject.NotifySubscriber();
        }


        //---------------------------------------------------
        //                NotifySV_Function
        //---------------------------------------------------
        void NotifySV_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Echoes any SV by id with no other processing; an id not in SvMap leaves gObject null
            // and the call throws.
            SvMap.TryGetValue(SvID, out StateVars gObject);

            gObject.NotifySubscriber();
        }

        //**********************************************************
        //              RestoreDefaultValues
        //**********************************************************
        public override  void restoreDefaultValues()
        {
            // Only SVs marked DefaultsResetable are reset. Each is copied from its default and
            // then passed, with its numeric id, to ProcessRestoreDefaultValues so its follow-up
            // steps run.
            System.Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (KeyValuePair<StateVariableIDs.AudioDeviceIDs, StateVars> SVar in SvMap)
            {
                StateVars StateVar = SVar.Value;
                if (StateVar.DefaultsResetable)
                {
                    StateVar.CopyFromDefault();
                    ProcessRestoreDefaultValues((UInt16)SVar.Key, StateVar);
                }
            }
        }
        //-------------------------------------------------------
        //              UpdateMeterUserOptions
        //--------------------------------------------------------
        void UpdateMeterUserOptions(StateVariableIDs.AudioDeviceIDs SvID)
        {

            // The SV is expected to be a StateVarsSwitch. Its value is saved as a user option
            // under the same id before being echoed to subscribers.
            SvMap.TryGetValue(SvID, out StateVars gObject);


            UserOptions.UpdateSingleUserOption((UInt16)SvID, ((StateVarsSwitch)gObject).Data, false);

           
            gObject.NotifySubscriber();
        }

        //---------------------------------------------
        //         UpdatePipeSvs
        //---------------------------------------------
        public void UpdatePipeSvs(String PipeName)
        {
            // The string switch is case-sensitive, so a pipe name must match a case label exactly.
            // Each match sets that surface SV to 1 and notifies it; unknown names are ignored, and
            // nothing here sets a surface back to 0.
            switch (PipeName)
            {

                case "leftmastersurface":
                    LeftMasterSurface.SetAndNotify((byte)0x01);
                    break;
                case "leftslavesurface":
                    LeftSlaveSurface.SetAndNotify((byte)0x01);
                    break;
                case "rightmastersurface":
                    RightMasterSurface.SetAndNotify((byte)0x01);
                    break;
                case "rightslavesurface":
                    RightSlaveSurface.SetAndNotify((byte)0x01);
                    break;
                case "centremastersurface":
                    CentreMasterSurface.SetAndNotify((byte)0x01);
                    break;
                case "centreslavesurface":
                    CentreSlaveSurface.SetAndNotify((byte)0x01);
                    break;
                case "remotesurface":
                    RemoteSurface.SetAndNotify((byte)0x01);
                    break;
                case "autosurface":
                    AutoSurface.SetAndNotify((byte)0x01);
                    break;
                case "Sammastersurface":
                    SamMasterSurface.SetAndNotify((byte)0x01);
                    break;
                case "samslavesurface":
                    SamSlaveSurface.SetAndNotify((byte)0x01);
                    break;

            }
        }
        //----------------------------------------------------------------
        //                              CheckGlobalDelays
        //----------------------------------------------------------------
        public void CheckGlobalDelays(Single Data)
        {
            // Does nothing when no Fx controller exists; otherwise the delay value is passed on
            // unchanged.
            if (FxController != null)
                FxController.CheckGlobalDelay(Data);
         }

        void FXWindow_UserOptionFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Mirrors the FX-window option into each user-option controller and notifies each one.
            foreach (UserOptionButtonCtl UserOptionButtonCtlObj in UserOptionControllerObj)
            {
                UserOptionButtonCtlObj.FXWindow_UserOptionSv.Data = FxWindowUserOptionSV.Data;
                UserOptionButtonCtlObj.FXWindow_UserOptionSv.NotifySubscriber();
            }
            
        }

        void FastVcaLeft_UserOptionFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Mirrors the fast-VCA-left option into each controller. Then, once per call and
            // whatever the option's value, LeftVcaPopoutGroupSv is set to 0x80 and notified.
            foreach (UserOptionButtonCtl UserOptionButtonCtlObj in UserOptionControllerObj)
            {
                UserOptionButtonCtlObj.FastVcaLeft_UserOptionSv.Data = FastVcaLeftUserOptionSV.Data;
                UserOptionButtonCtlObj.FastVcaLeft_UserOptionSv.NotifySubscriber();
            }
            
            LeftVcaPopoutGroupSv.Data = 0x80;
            LeftVcaPopoutGroupSv.NotifySubscriber();
            

        }
    }

}
