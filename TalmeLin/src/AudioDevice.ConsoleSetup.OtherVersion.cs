/*
 * Keeps track of which output ports are in use and applies console setup changes for the audio
 * device. Flat output patch numbers are turned into a rack plus a port index so ports can be
 * marked, released or tested; the local rack and the Waves rack share one index space and block
 * each other. Stereo and link tests read per-pair switch state variables from SvMap through getSV.
 * Each handler takes a state-variable id, checks or applies the new value, and then notifies
 * subscribers. The bulk setup routines set DontSend while they push many spoofed messages, then
 * send a single ChannelModeBlockData notification.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Microsoft.Practices.EnterpriseLibrary.Logging;

using Galritra;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;

using GalritraClassLib.Utils;
using GalritraDataLib;
using CDC_Globals;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// Patch number ranges: 1–64 go to rack 0, 65–128 to rack 1, 129–192 to the local rack,
        /// 193–200 to Aux, 201–232 to Fx and 233–296 to Waves; each range is rebased to a zero port
        /// index, so 70 becomes rack 1 port 5. Numbers outside these ranges, such as 0 or 297, are
        /// ignored on both sides. The old port is released before the new one is taken, so passing
        /// the same number for both leaves it marked used.
        /// </summary>
        public void processOutputUsedPatch( ushort oldPatchAssignment, ushort NewAssignNumber)
        {
            /*******************   Unmark old port ************************/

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
                // Local and Waves ports with the same index are one pair: 130 and 234 both map to
                // index 1. The Waves side becomes available again only when the local unmark
                // reports true.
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

            /**************** Mark New port ****************************/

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
                // Taking a local port makes the matching Waves port unavailable, and the Waves
                // branch below does the reverse, so only one side of a pair can be patched at a
                // time.
                LocalIO_Rack.MarkUsedOutput((ushort)(NewAssignNumber - 129));
                Waves_IO_Rack.MarkUnavailableOutput((ushort)(NewAssignNumber - 129));
            }
            else if (NewAssignNumber >= 201 && NewAssignNumber <= 232)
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

        /// <summary>
        /// Uses the same ranges as processOutputUsedPatch and returns false for any number outside
        /// them. It checks only the used flag of the rack addressed, not whether the paired local
        /// or Waves port has been made unavailable.
        /// </summary>
        public bool TestOutputPatchUsed( ushort NewAssignNumber)
        {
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
            else
                return false;
        }


        /// <summary>
        /// If the id is absent, TryGetValue leaves _SV null; this is logged and null is returned.
        /// Callers that read .Data straight off the result then get a NullReferenceException.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars _SV;

            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvNumber, out _SV);

            if (_SV == null)
            {
                Logger.Write(string.Format("Can't find SV "), GalritraClassLib.Properties.ClassSettings.Default.ProcessName); 
            }

            return _SV;
        }

        public bool TestChannelStereo(ushort iChannelNo)
        {
            bool stereo = false ;

            // Input channels share one switch per pair, so channel 7 gives pair 3 and reads SV 413
            // + 3 = 416. A value of 2 means stereo; TestChannelLinked reads the same switch and
            // treats 1 as linked, so a pair is one or the other and never both.
            iChannelNo = (ushort)(iChannelNo / 2);
            ushort SvOffset = 413;
            SvOffset = (ushort)(SvOffset + iChannelNo);

            StateVars _SV = getSV((ushort)SvOffset);

            if (((StateVarsSwitch)_SV).Data == 2)
            {
                stereo = true;
            }
            
            return stereo;
        }

        /// <summary>
        /// Mix channels (below MaxMixChannels) are stereo only for channels 0 and 1, and only when
        /// there are at least two mix channels. Every later output reads a per-pair switch at SV
        /// 274 onward.
        /// </summary>
        public bool TestOutputChannelStereo (ushort channelNo)
        {
            bool stereo = false;

            if (BaseObject.MaxMixChannels > 0 && (channelNo < BaseObject.MaxMixChannels))
            {
                if (BaseObject.MaxMixChannels > 1 && channelNo <= 1)
                    stereo = true;
            }
            else
            {
                // Outputs are counted from the first non-mix channel and then paired: with
                // MaxMixChannels 2, channel 7 gives 5, then 2, then SV 276. When MaxMixChannels is
                // 0, every channel takes this branch.
                uint start = (uint)(channelNo - BaseObject.MaxMixChannels);
                start = start / 2;
                ushort SvOffset = (ushort)(274 + start);

                StateVarsSwitch st = getSV((ushort)SvOffset) as StateVarsSwitch;

                // Values 1, 2 and 3 all count as stereo. If the SV is missing or is not a switch,
                // the null-conditional comparisons give false.
                if (st?.Data == 2 || st?.Data == 3 || st?.Data == 1)
                {
                    stereo = true;
                }
            }

            return stereo;
        }

        /// <summary>
        /// Same pair switch as TestChannelStereo (SV 413 + channel/2), but here only the value 1
        /// counts.
        /// </summary>
        public bool TestChannelLinked(ushort iChannelNo)
        {
            bool Link = false;

            iChannelNo = (ushort)(iChannelNo / 2);
            ushort SvOffset = 413;
            SvOffset = (ushort)(SvOffset + iChannelNo);

            StateVars _SV = getSV((ushort)SvOffset);

            if (((StateVarsSwitch)_SV).Data == 1)
            {
                Link = true;
            }

            return Link;
        }

        private void AdjustBusSelects()
        {
            // Aux gets whatever output budget is left after Fx, Group and Matrix: 24 outputs with
            // 4 Fx, 8 Group and 4 Matrix leaves 8 Aux. The count handlers roll back any change
            // that would push this below zero before calling here.
            NumberOfAuxSv.Data = (byte)(BaseObject.MaxOutputChannels - (NumberOfFxSv.Data + NumberOfGroupSv.Data + NumberOfMatrixSv.Data));

            // All four counts are notified together so subscribers see a consistent set, even
            // though only one of them changed.
            NumberOfAuxSv.NotifySubscriber();
            NumberOfFxSv.NotifySubscriber();
            NumberOfGroupSv.NotifySubscriber();
            NumberOfMatrixSv.NotifySubscriber();

            Console.WriteLine("Number Of Matrix {0}", NumberOfMatrixSv.Data);
            Console.WriteLine("Number Of Fx {0}", NumberOfFxSv.Data);
            Console.WriteLine("Number Of Group {0}", NumberOfGroupSv.Data);
            Console.WriteLine("Number Of Aux {0}", NumberOfAuxSv.Data);
        }

        /// <summary>
        /// If the new Fx count overruns the output budget, it is put back to OldFx, the last
        /// accepted value; otherwise it becomes the new accepted value. Example: 24 outputs, 8
        /// Group, 4 Matrix and Fx set to 14 gives 24 − 26 &lt; 0, so Fx reverts. The Group and
        /// Matrix handlers follow the same pattern with OldGroup and OldMatrix.
        /// </summary>
        private void NumberOfFxt_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {

            {
                Console.Write("NumberOfFxt_Function {0}", NumberOfFxSv.Data);

                if (BaseObject.MaxOutputChannels - (NumberOfFxSv.Data + NumberOfGroupSv.Data + NumberOfMatrixSv.Data) < 0)
                {
                    NumberOfFxSv.Data = OldFx;
                }
                else
                {
                    OldFx = NumberOfFxSv.Data;
                }

                AdjustBusSelects();

            }
        }
        /// <summary>
        /// The Aux count is not checked here, because AdjustBusSelects always derives it from the
        /// other three.
        /// </summary>
        private void NumberOfAux_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            // for notification only
            NumberOfAuxSv.NotifySubscriber();
        }
        /// <summary>
        /// Same roll-back-or-accept rule as the Fx handler, applied to the group count and
        /// OldGroup.
        /// </summary>
        private void NumberOfGroup_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            Console.Write("NumberOfFxt_Function {0}", NumberOfFxSv.Data);

            if (BaseObject.MaxOutputChannels - (NumberOfFxSv.Data + NumberOfGroupSv.Data + NumberOfMatrixSv.Data) < 0)
            {
                NumberOfGroupSv.Data = OldGroup;
            }
            else
            {
                OldGroup = NumberOfGroupSv.Data;
            }

            AdjustBusSelects();
        }
        /// <summary>
        /// Same roll-back-or-accept rule, applied to the matrix count and OldMatrix.
        /// </summary>
        private void NumberOfMatrix_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {

            if (BaseObject.MaxOutputChannels - (NumberOfFxSv.Data + NumberOfGroupSv.Data + NumberOfMatrixSv.Data) < 0)
            {
                NumberOfMatrixSv.Data = OldMatrix;
            }
            else
            {
                OldMatrix = NumberOfMatrixSv.Data;
            }
            AdjustBusSelects();
        }

        /// <summary>
        /// Setup mode 1 restores factory defaults for every object. Mode 2 rebuilds routing and
        /// naming from the current Fx, Group, Matrix and Aux counts. Any other value changes
        /// nothing, and subscribers are notified in every case.
        /// </summary>
        private void ProcessSetupData_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            switch(ProcessSetupDataSv.Data)
            {
                case 1:
                    Console.WriteLine("ProcessSetupData_Function Factory Default Setup");
                    ProcessFactoryDefaultSetup();
                    break;
                case 2:
                    Console.WriteLine("ProcessSetupData_Function Custom Setup");
                    ProcessCustomBusSetup();
                    break;
                default:
                    Console.WriteLine("ProcessSetupData_Function Cuttent Setup");
                    break;
            }
            ProcessSetupDataSv.NotifySubscriber();
        }

        /// <summary>
        /// Only value 1 does anything, and that is just logging; the notification is sent whatever
        /// the value.
        /// </summary>
        private void ProcessResetAudio_Function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            switch (ResetAudioSv.Data)
            {
                case 0:
                    break;
                case 1:
                    {
                        Console.WriteLine("Process Audio Reset 1");
                    }
                    break;
                default:
                    break;
            }
            ResetAudioSv.NotifySubscriber();
        }


        /// <summary>
        /// For any rack type other than NoMegRack, the calling thread is blocked for two seconds
        /// before anything else. Only a SixteenDigi rack then has its selected inputs refreshed,
        /// followed by its output mapping.
        /// </summary>
        private void ProcessRack1_function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            Console.WriteLine("ProcessRack1_function {0}", (BaseObject.eMegCommsRackTypes)Rack1TypeSv.Data);

            if (Rack1TypeSv.Data != (byte) BaseObject.eMegCommsRackTypes.NoMegRack)
            {
                Thread.Sleep(2000);

                if (Rack1TypeSv.Data == (byte)BaseObject.eMegCommsRackTypes.SixteenDigi)
                {
                    IO_RackArray[0].RefreshSelectedInputs();
                }

                if (Rack1TypeSv.Data == (byte)BaseObject.eMegCommsRackTypes.SixteenDigi)
                {
                    Console.WriteLine("Send Output Socket Mapping for Rack 1");
                    IO_RackArray[0].RefreshOutputMapping();
                }
            }
        }

        /// <summary>
        /// Mirror of ProcessRack1_function for Rack2TypeSv and IO_RackArray[1], with the same
        /// two-second block and the same input-then-output refresh order.
        /// </summary>
        private void ProcessRack2_function(StateVariableIDs.AudioDeviceIDs SvId)
        {
            Console.WriteLine("ProcessRack2_function {0}", (BaseObject.eMegCommsRackTypes)Rack2TypeSv.Data);

            if (Rack2TypeSv.Data != (byte)BaseObject.eMegCommsRackTypes.NoMegRack)
            {
                Thread.Sleep(2000);
                if (Rack2TypeSv.Data == (byte)BaseObject.eMegCommsRackTypes.SixteenDigi)
                {
                   IO_RackArray[1].RefreshSelectedInputs();
                }

                if (Rack2TypeSv.Data == (byte)BaseObject.eMegCommsRackTypes.SixteenDigi)
                {
                    Console.WriteLine("Send Output Socket Mapping for Rack 2");
                    IO_RackArray[1].RefreshOutputMapping();
                }
            }
        }

       /// <summary>
       /// An unknown name does nothing. Any exception, including one thrown from
       /// RestoreFactoryDefaults, is caught and discarded, so the caller gets no sign that it
       /// failed.
       /// </summary>
       public void ResetObject(string ObjectName)
        {
            try
            {
                BaseObject o = null ;

                ObjectNameMap.TryGetValue(ObjectName, out o);
                if (o != null)
                {
                    System.Type type = o.GetType();
                    Console.WriteLine("Type {0}", type);
                    o.RestoreFactoryDefaults();
                }
            }
            catch (System.Exception) { }

        }

        /// <summary>
        /// Subscribers are notified before the channels are updated. Every input channel whose
        /// switching-group entry is 255 is then sent the global toggle as its mix A / in B state,
        /// and every user option button gets the same value pushed and notified.
        /// </summary>
        public void ProcessGlobalABSwitching(StateVariableIDs.AudioDeviceIDs SvId)
        {
            Console.WriteLine("ProcessGlobalABSwitching {0}", AB_GlobaltoggleSv.Data);

            AB_GlobaltoggleSv.NotifySubscriber();

            for (int A = 0; A < BaseObject.MaxInputChannels; A++)
            {

                if (AB_SwitchingGroupSv.Data[A] == 255)
                {
                    spoofMessageToInputChannel(A, StateVariableIDs.InputChannelSvIds.INPUT_MIXA_IN_B_CHX, AB_GlobaltoggleSv.Data);

                }

            }

            foreach (UserOptionButtonCtl button in UserOptionControllerObj)
            {
                button.GlobalB_UserOptionSv.Data = AB_GlobaltoggleSv.Data;
                button.GlobalB_UserOptionSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// The TFTP server is started only when the surface reports ON. The four-byte message is
        /// then written to each USB client thread that exists; a null thread is skipped.
        /// </summary>
        public void ProcessLeftSurfaceRunning(StateVariableIDs.AudioDeviceIDs SvId)
        {
            Console.WriteLine("ProcessLeftSurfaceRunning {0}", LeftSurfaceRunningSv.Data);

            if (LeftSurfaceRunningSv.Data == BaseObject.Switch_ON)
            {
                TFTP_Server.Start();
            }

            LeftSurfaceRunningSv.NotifySubscriber();

            byte[] SendData = new byte[] { 67, 4, 84, 1 };
            MainWindow.UsbAudioRackClientThread?.SurfaceUsbTD.WriteUsbData(SendData);
            MainWindow.UsbWavesClientThread?.SurfaceUsbTD.WriteUsbData(SendData);
        }

        public void ProcessConsoleRestart(StateVariableIDs.AudioDeviceIDs SvId)
        {
            Logger.Write(string.Format("++++++++++ SendRestartMessage"));

            ConsoleRestartSv.NotifySubscriber();

            // The same four-byte message as ProcessLeftSurfaceRunning, differing only in its final
            // byte (0 here, 1 there), sent to the same two USB clients.
            byte[] SendData = new byte[] { 67, 4, 84, 0 };
            MainWindow.UsbAudioRackClientThread?.SurfaceUsbTD.WriteUsbData(SendData);
            MainWindow.UsbWavesClientThread?.SurfaceUsbTD.WriteUsbData(SendData);

        }

        /// <summary>
        /// DontSend stays set while every object in ObjectMap restores its defaults. Subscribers
        /// then get one ChannelModeBlockData notification instead of one per value.
        /// </summary>
        private void ProcessFactoryDefaultSetup()
        {
            DontSend = true;

            BaseObject object1 = null;
            foreach (KeyValuePair<ushort, BaseObject> item in ObjectMap)
            {
                // Looks up again the value that item already holds, so object1 is always the
                // current entry's object.
                ObjectMap.TryGetValue(item.Key, out object1);
                object1.restoreDefaultValues();

            }
            
            DontSend = false;
            ChannelModeBlockData.NotifySubscriber();
        }
 

        /// <summary>
        /// Messages are pushed in a fixed order: pair switches are reset first, then output
        /// destinations and send levels, then the last 32 inputs, then the Fx sends and Fx returns,
        /// then the Aux, Group and Matrix output names. The Fx return loop comes after the input
        /// reset, so its stereo pairing and sources are not wiped.
        /// </summary>
        private void ProcessCustomBusSetup()
        {
            // Custom restore of values
            ushort i2 = 1;
            Console.WriteLine("Number Of Matrix {0}", NumberOfMatrixSv.Data);
            Console.WriteLine("Number Of Fx {0}", NumberOfFxSv.Data);
            Console.WriteLine("Number Of Groups {0}", NumberOfGroupSv.Data);
            Console.WriteLine("Number Of Aux {0}", NumberOfAuxSv.Data);
            
            DontSend = true;

            // Clears the pair switch (0 means neither linked nor stereo) for the pairs that cover
            // the last 32 inputs. With 64 inputs this is pairs 16–31, that is SVs 429–444.
            for (ushort I = (ushort)((BaseObject.MaxInputChannels - 32) / 2); I < (BaseObject.MaxInputChannels / 2); I++)
            {
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(413 + I), (byte)0);
            }

            // Only odd mix indices act, so each mix pair clears one switch: I = 1 gives SV 274 and
            // I = 3 gives SV 275.
            for (ushort I = 0; I < BaseObject.MaxMixChannels; I++)
            {
                if ((I & 0x0001) == 0x0001)
                {
                    spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)((I / 2) + 274), (byte)0);
                }
            }

            for (ushort I = 0; I < (BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels); I++)
            {
                // Destination
                if (I < BaseObject.MaxMixChannels)
                {
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)22, (ushort)(46 + I));
                }
                else
                {
                    if (I < NumberOfFxSv.Data + 3)
                    {
                        spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)22, (ushort)0);
                    }
                    else
                    {
                        spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)22, i2++);

                        // After 45 is written i2 becomes 46 and jumps to 65, so patch numbers
                        // 46–64 are never handed out.
                        if (i2 == 46)  // there's a blank in the middle
                            i2 = 65;
                    }
                }

                // H. Pass - all
                if (I < BaseObject.MaxMixChannels)
                {
                    // Mix channels get the switch at 427 on and 0 dB send level; every other
                    // output gets the switch off and minimum level. Pan is 0 for all of them.
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)427, BaseObject.Switch_ON);
                    StateVarsGain SGain2 = new StateVarsGain(DspDriver.Zero_dBs, false, false);
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)425, SGain2);    // SND_LEVELDATA = 425
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)449, (byte)0);    // SND_PAN = 449
                }
                else
                {
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)427, (byte)0);

                    StateVarsGain SGain2 = new StateVarsGain(DspDriver.Min_dBs, false, false);
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)425, SGain2);    // SND_LEVELDATA = 425
                    spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames(I), (ushort)449, (byte)0);    // SND_PAN = 449
                }
            }

            // Only the last 32 inputs are reset. Each is named from its 1-based index, with
            // solo-safe (585) cleared, level at minimum and the switches at 593 and 611 cleared.
            for (ushort I = (ushort)(BaseObject.MaxInputChannels - 32); I < BaseObject.MaxInputChannels; I++)
            {
                string InputName = string.Format("CH {0}", I + 1);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)0, InputName);    // NAME = 0
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)585, (byte)0);
                StateVarsGain SGain = new StateVarsGain(DspDriver.Min_dBs, false, false);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)592, SGain);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)593, (byte)0);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)611, (byte)0);    // 611 = STATE_SND_AB

                // Reassign inputs
                if (I < 64)  // First 64 are Configured to Port A
                {
                    // Both branches give source I + 1: input 10 gets 11 and input 70 gets 65 + 6 =
                    // 71. This lands in the rack 0 range for the first 64 inputs and the rack 1
                    // range after that.
                    spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)18, (ushort)(1 + I)); // SOURCE = 18
                }
                else    // Configured to Port B 
                {
                    spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)18, (ushort)(65 + (I - 64))); // SOURCE = 18
                }
            }

            // inc is shared by the Fx, Aux, Group and Matrix loops, so their output slots follow
            // each other in that order. With 2 Fx and 4 Aux, the Fx names sit at 133–134 and the
            // Aux names at 135–138.
            ushort inc = 0;

            for (int I = 0; I < NumberOfFxSv.Data; I++)
            {
                string OutputName = string.Format("Fx{0} Snd", I + 1);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(133 + inc), OutputName);    // OUTPUT_B_NAME = 133
                // The value written at 205 + inc is 0 for Fx and Aux outputs, 1 for Group and 2
                // for Matrix.
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(205 + inc), (byte)0);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(306 + inc), (byte)1);   // OUTPUT_B_METERING = 306

                // Fx send n drives system output 3 + n and is routed to 201 + 2n (201, 203, …),
                // which falls in the Fx rack range of processOutputUsedPatch.
                spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames((ushort)(3 + inc)), (ushort)22, (ushort)(201 + (inc * 2)));
                spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames((ushort)(3 + inc)), (ushort)427, (byte)1);    // SND_HPSWITCH = 427
                StateVarsGain SGain = new StateVarsGain(DspDriver.Zero_dBs, false, false);
                spoofMessageToAudioObject(BaseObject.getSystemOutputChannelNames((ushort)(3 + inc)), (ushort)425, SGain);    // SND_LEVELDATA = 425

                inc++;
            }

            // Fx returns take the last 2 × Fx inputs as stereo pairs: with 64 inputs and 4 Fx, j
            // starts at 56 and covers 56/57 through 62/63.
            ushort j = (ushort)(BaseObject.MaxInputChannels - (NumberOfFxSv.Data * 2));

            for (ushort I = 0; I < NumberOfFxSv.Data; I++)
            {
                // configure the FX Inuts now
                string OutputName = string.Format("Fx Return {0}", I + 1);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j], (ushort)0, OutputName);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j + 1], (ushort)0, OutputName);
                // Sets the pair switch 413 + j/2 to 2, which TestChannelStereo reads as stereo.
                // Both inputs carry the same return name, and their sources are 203 + 2I and 204 +
                // 2I (203/204 for the first return, 205/206 for the second).
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(413 + (j / 2)), (byte)2);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j], (ushort)593, (byte)1);
                StateVarsGain SGain = new StateVarsGain(DspDriver.Zero_dBs, false, false);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j], (ushort)592, SGain);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j], (ushort)611, (byte)8);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j], (ushort)18, (ushort)(203 + (I * 2)));    // SOURCE = 18
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j], (ushort)6, (byte)0);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j + 1], (ushort)18, (ushort)(204 + (I * 2))); // SOURCE = 18
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j + 1], (ushort)6, (byte)0);
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[j], (ushort)585, (byte)1);
                j += 2;
            }

            // Aux outputs continue from the slot after the last Fx send.
            for (int I = 0; I < NumberOfAuxSv.Data; I++)
            {
                string OutputName = string.Format("Aux {0}", I + 1);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(133 + inc), OutputName);    // OUTPUT_B_NAME = 133
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(205 + inc), (byte)0);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(306 + inc), (byte)1);   // OUTPUT_B_METERING = 306
                inc++;
            }

            for (int I = 0; I < NumberOfGroupSv.Data; I++)
            {
                string OutputName = string.Format("Group {0}", I + 1);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(133 + inc), OutputName);    // OUTPUT_B_NAME = 133
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(205 + inc), (byte)1);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(306 + inc), (byte)1);   // OUTPUT_B_METERING = 306
                inc++;
            }

            for (int I = 0; I < NumberOfMatrixSv.Data; I++)
            {
                string OutputName = string.Format("Matrix {0}", I + 1);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(133 + inc), OutputName);    // OUTPUT_B_NAME = 133
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(205 + inc), (byte)2);
                spoofMessageToAudioObject(Globals.STR_AudioRackName, (ushort)(306 + inc), (byte)1);   // OUTPUT_B_METERING = 306
                inc++;
            }

            // Sending is switched back on and one ChannelModeBlockData notification covers the
            // whole rebuild.
            DontSend = false;
            ChannelModeBlockData.NotifySubscriber();
        }



        /// <summary>
        /// Expects the SV to be a block. Byte n becomes the solo-safe value (585) of input n. Extra
        /// bytes past MaxInputChannels are ignored, and a shorter block leaves the remaining inputs
        /// as they were.
        /// </summary>
        private void ProcessSoloSafeData_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars SvO;
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvID, out SvO);

            StateVarsBlock SvSoloSafeData = (StateVarsBlock)SvO;

            int I = 0;
            foreach (byte bite in SvSoloSafeData.Data)
            {
                spoofMessageToAudioObject(BaseObject.SystemInputChannelNames[I], (ushort)585, (byte)bite);
                I++;
                if (I >= BaseObject.MaxInputChannels)
                {
                    break;
                }
            }

            // The full block is also stored as user option 647, including any bytes beyond the
            // channel count.
            UserOptions.UpdateSingleUserOption(647, SvSoloSafeData.Data, false);
        }


        /// <summary>
        /// Preview mode ON sets the warm-start flag and clears the DSP connect status; any other
        /// value does the reverse. The logged word matches the new ConnectDSP_Status.
        /// </summary>
        private void AutoMationPreviewMode_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            if (AutoMationPreviewMode_SV.Data == BaseObject.Switch_ON)
            {
                AudioDriver.ConsoleWarmStart = BaseObject.Switch_ON;
                AudioDriver.ConnectDSP_Status = false;
                Console.WriteLine("AutoMationPreviewMode_Function False");
            }
            else
            {
                AudioDriver.ConsoleWarmStart = BaseObject.Switch_OFF;
                AudioDriver.ConnectDSP_Status = true;
                Console.WriteLine("AutoMationPreviewMode_Function true");

            }
            AutoMationPreviewMode_SV.NotifySubscriber();
        }


        private void AutoMationDefaultMode_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            AutoMationDefaultMode_SV.NotifySubscriber();
        }


        /// <summary>
        /// A value of 0 ends a selection. If one was active, the selected parameters are serialized
        /// to XML, split into fragments, and each fragment is set and notified on
        /// SELECTED_RIPPLE_PARAMS in order. The selection is then cleared. Any other value, or an
        /// SV that is not a switch, starts a selection. A missing SV does nothing.
        /// </summary>
        private void SelectCueRippleParams_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars _SV;
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvID, out _SV);

            if( _SV != null)
            {
                StateVarsSwitch st = _SV as StateVarsSwitch;

                if (st?.Data == 0)
                {
                    if (selectedRippleParams.SelectionIsOn)
                    {
                        string MsgData = selectedRippleParams.ConvertToXML();
                        StateVars SvO;
                        SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.SELECTED_RIPPLE_PARAMS, out SvO);

                        StateVarsString SvData = SvO as StateVarsString;

                        XmlMsgSplitter pxsTemp = new XmlMsgSplitter();
                        pxsTemp.TxMessage(MsgData);

                        foreach( string Fragment in pxsTemp.MsgPartsToSend)
                        {
                            SvData.SetAndNotify(Fragment);
                        }
                    }
                    selectedRippleParams.ClearAll();
                    selectedRippleParams.SelectionIsOn = false;
                }
                else
                {
                    selectedRippleParams.SelectionIsOn = true;
                }
                _SV.NotifySubscriber();
            }
        }


        /// <summary>
        /// The percentage cast is used only to log the value. The handler requires the id to be in
        /// SvMap; this and the next four brightness handlers differ only in their log label.
        /// </summary>
        private void MetersBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars _SV;
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvID, out _SV);
            StateVarsPercentage _Data = (StateVarsPercentage)(object)_SV;
            Console.WriteLine("MetersBrightness_Function {0}", _Data.Data);
            _SV.NotifySubscriber();
        }

        private void SurfaceBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars _SV;
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvID, out _SV);
            StateVarsPercentage _Data = (StateVarsPercentage)(object)_SV;
            Console.WriteLine("SurfaceBrightness_Function {0}", _Data.Data);
            _SV.NotifySubscriber();
        }

        private void ScreenBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars _SV;
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvID, out _SV);
            StateVarsPercentage _Data = (StateVarsPercentage)(object)_SV;
            Console.WriteLine("ScreenBrightness_Function {0}", _Data.Data);
            _SV.NotifySubscriber();
        }

        private void LampBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars _SV;
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvID, out _SV);
            StateVarsPercentage _Data = (StateVarsPercentage)(object)_SV;
            Console.WriteLine("LampBrightness_Function {0}", _Data.Data);
            _SV.NotifySubscriber();
        }

        private void MasterBrightness_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars _SV;
            SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvID, out _SV);
            StateVarsPercentage _Data = (StateVarsPercentage)(object)_SV;
            Console.WriteLine("MasterBrightness_Function {0}", _Data.Data);
            _SV.NotifySubscriber();
        }

        /// <summary>
        /// Generic handler that only forwards the change to subscribers. The id must be present in
        /// SvMap.
        /// </summary>
        private void NotifySV_Function(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars _SV;
            SvMap.TryGetValue(SvID, out _SV);
            _SV.NotifySubscriber();
        }
    }
}
