/*
 * Caches per-input-channel fader and on values and per-channel bus send settings (left/right gain
 * and on, pan, stereo and odd flags), then replays them onto one output bus by sending state
 * variable messages through the AudioDevice. The constructor sizes every array from the console's
 * input channel count and seeds defaults; callers then feed values in through the add methods. The
 * process methods rebuild the index maps that the copy methods walk; a map entry of 255 means the
 * slot is skipped. The copy methods turn a bus number into state variable IDs and push the cached
 * values into each mapped channel.
 */
using System;
using System.Collections.Generic;
using Galritra.Properties;
using Galritra.Objects;
using GalritraClassLib;
using Galritra.Enums;
using Galritra.Data;
using Galritra.Objects.StateVariablesIds;
using InputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds;

namespace TalmeLin
{
    public class MonitorModeCopy
    {
        /// <summary>
        /// Copy mode values. The constructor sets CurrentBusCopyMode to NoBusCopyMode, and neither
        /// copy method reads it.
        /// </summary>
        public enum BusCopyModes
        {
            NoBusCopyMode = 0,
            SelectedBusCopyMode = 1,
            CopyFromMain_WithSource = 2,
            CopyFromMain_WithDest = 3,
            CopyFromBus = 4,
            CopyFromBus_WithSource = 5,
            CopyFromBus_WithDest = 6
        }

        /// <summary>
        /// Index map walked by CopyToBus: each non-255 entry names the channel whose cached on and
        /// fader values are sent.
        /// </summary>
        private int[] ChannelArray;
        private float[] ChannelFaderArray;
        private byte[] ChannelOnArray;

        /// <summary>
        /// Index map walked by CopyBusToBus. The bus arrays below are indexed by input channel, not
        /// by bus, so each slot holds that channel's send settings.
        /// </summary>
        private int[] BusArray;
        private float[] BusLeftFaderArray;
        private float[] BusRightFaderArray;
        private float[] BusPanArray;
        private byte[] BusLeftOnArray;
        private byte[] BusRightOnArray;
        private bool[] BusStereoArray;
        private bool[] BusOddArray;

        /// <summary>
        /// Device used both to read bus stereo switches and to send the copied values.
        /// </summary>
        private AudioDevice MyDm;

        /// <summary>
        /// Used only by CopyBusToBus, to look up whether the source bus is stereo. Bus pairs share
        /// one switch at BusoutStereoSrcSv + bus/2.
        /// </summary>
        public int Selected_Bus
        {
            get;
            set;
        }
        /// <summary>
        /// Used only for the destination stereo lookup in CopyBusToBus. The bus actually written is
        /// the BusNumber argument.
        /// </summary>
        public int Destination_Bus
        {
            get;
            set;
        }
        public BusCopyModes CurrentBusCopyMode
        {
            get;
            set;
        }

        private void InitAudioArrays()
        {
            // Called before any array is sized from BaseObject.MaxInputChannels.
            BaseObject.GetConsoleSize();

            ChannelArray = new int[BaseObject.MaxInputChannels];
            ChannelFaderArray = new float[BaseObject.MaxInputChannels];
            ChannelOnArray = new byte[BaseObject.MaxInputChannels];
            // Bus arrays are also sized by the input channel count, because AddBusData indexes
            // them by channel number.
            BusArray = new int[BaseObject.MaxInputChannels];
            BusLeftFaderArray = new float[BaseObject.MaxInputChannels];
            BusRightFaderArray = new float[BaseObject.MaxInputChannels];
            BusPanArray = new float[BaseObject.MaxInputChannels];
            BusLeftOnArray = new byte[BaseObject.MaxInputChannels];
            BusRightOnArray = new byte[BaseObject.MaxInputChannels];
            BusStereoArray = new bool[BaseObject.MaxInputChannels];
            BusOddArray = new bool[BaseObject.MaxInputChannels];
        }

        public MonitorModeCopy(AudioDevice dm)
        {
            MyDm = dm;

            InitAudioArrays();

            CurrentBusCopyMode = BusCopyModes.NoBusCopyMode;
            // Defaults: faders at DspDriver.Min_dBs, switches off, pan 0, mono, odd. Both index
            // maps start as identity, so copies work even if the process methods are never called.
            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                ChannelArray[i] = i;
                ChannelFaderArray[i] = DspDriver.Min_dBs;
                ChannelOnArray[i] = 0;
                BusArray[i] = i;
                BusLeftFaderArray[i] = DspDriver.Min_dBs;
                BusRightFaderArray[i] = DspDriver.Min_dBs;
                BusPanArray[i] = (float) 0.0;
                BusLeftOnArray[i] = BaseObject.Switch_OFF;
                BusRightOnArray[i] = BaseObject.Switch_OFF;
                BusStereoArray[i] = false;
                BusOddArray[i] = true;
            }
        }
        /// <summary>
        /// ChannelNo wraps modulo MaxInputChannels, so with 64 channels, 70 writes slot 6. A
        /// negative ChannelNo gives a negative remainder and throws IndexOutOfRangeException.
        /// </summary>
        public void AddChannelData(int ChannelNo, float FaderValue, byte Onvalue)
        {
            ChannelFaderArray[ChannelNo % BaseObject.MaxInputChannels] = FaderValue;
            ChannelOnArray[ChannelNo % BaseObject.MaxInputChannels] = Onvalue;
        }
        /// <summary>
        /// Same wrapping as AddChannelData. All seven settings for a channel are replaced together,
        /// so a call must pass the full set.
        /// </summary>
        public void AddBusData(int ChannelNo, bool StereoFlag, bool OddBusFlag, float LeftGain, byte LeftOnStatus, float RightGain, byte RightOnStatus, float BusPan)
        {
            BusLeftFaderArray[ChannelNo % BaseObject.MaxInputChannels] = LeftGain;
            BusRightFaderArray[ChannelNo % BaseObject.MaxInputChannels] = RightGain;
            BusLeftOnArray[ChannelNo % BaseObject.MaxInputChannels] = LeftOnStatus;
            BusRightOnArray[ChannelNo % BaseObject.MaxInputChannels] = RightOnStatus;
            BusPanArray[ChannelNo % BaseObject.MaxInputChannels] = BusPan;
            BusStereoArray[ChannelNo % BaseObject.MaxInputChannels] = StereoFlag;
            BusOddArray[ChannelNo % BaseObject.MaxInputChannels] = OddBusFlag;
        }

        public void processBusList()
        {
            List<int> BusListCopy = new List<int>();
            int k;

            // Each slot is first set to 255, then k is queued. All three branches add k, so the
            // flags do not change the result.
            for (k = 0; k < BaseObject.MaxInputChannels; k++)
            {
                BusArray[k] = 255;
                if (BusStereoArray[k] == true)
                {
                    BusListCopy.Add(k);
                }
                else if (BusOddArray[k] == true)
                {
                    BusListCopy.Add(k);
                }
                else
                {
                    BusListCopy.Add(k);
                }
            }
            // Writes the queued indices back in order. Since every k was queued, BusArray ends as
            // 0..MaxInputChannels-1 with no 255 entries left.
            k = 0;
            foreach (int channel in BusListCopy)
            {
                BusArray[k++] = channel;
            }
        }

        /// <summary>
        /// Rebuilds ChannelArray the same way, leaving the identity order 0..MaxInputChannels-1.
        /// </summary>
        public void processChannelList()
        {
            List<int> ChannelListCopy = new List<int>();
            int k;

            for (k = 0; k < BaseObject.MaxInputChannels; k++)
            {
                ChannelArray[k] = 255;
                ChannelListCopy.Add(k);
            }
            k = 0;
            foreach (int channel in ChannelListCopy)
            {
                ChannelArray[k++] = channel;
            }
        }

        public void CopyBusToBus(int BusNumber)
        {
            Console.WriteLine("CopyBusToBus");

            // BusNumber picks the target: even numbers use the In1 IDs, odd numbers the In2 IDs.
            // Each bus pair is 10 IDs further on.
            int BusOutput = BusNumber / 2;

            int i;
            InputChannelSvIds FirstOnControl = 0, SecondFaderControl = 0, ThirdBusPanControl = 0;

            int BusOffsetIndex = 10;
            int CopyIndex = 0;

            bool bDestIsStereo = false;

            ushort svoffset;

            //// get if source is stereo
            svoffset = (ushort)(this.Selected_Bus / 2);
            // The cast assumes the state variable at this ID is a StateVarsSwitch; any other type
            // throws InvalidCastException.
            StateVarsSwitch stateVarSwitchSource = (StateVarsSwitch)MyDm.getSV((ushort)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusoutStereoSrcSv + svoffset));

            bool bSourceIsStereo = false;
            if (stateVarSwitchSource.Data == 1)
            {
                bSourceIsStereo = true;
            }

            //// get if destination is stereo
            svoffset = (ushort)(this.Destination_Bus / 2);
            StateVarsSwitch stateVarSwitchDestination = (StateVarsSwitch)MyDm.getSV((ushort)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusoutStereoSrcSv + svoffset));

            if (stateVarSwitchDestination.Data == 1)
            {
                bDestIsStereo = true;
            }

            // Walks the bus map; j is the input channel whose cached send settings are sent.
            for (i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                if (BusArray[i] != 255)
                {
                    FirstOnControl = (InputChannelSvIds)((int)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputOnIn1);
                    int j = BusArray[i];

                    // Bus numbers at or above MaxOutputChannels send nothing, with no error.
                    if (BusNumber < BaseObject.MaxOutputChannels)
                    {
                        if (BusNumber % 2 == 0)
                        {
                            // Example: BusNumber 4 gives CopyIndex 10 * 2 = 20, so the IDs are
                            // BusOutputOnIn1 + 20, BusOutputLvIn1 + 20 and BusOutputPanIn1 + 20.
                            CopyIndex = BusOffsetIndex * (BusNumber / 2);
                            FirstOnControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputOnIn1 + (ushort)CopyIndex);
                            SecondFaderControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputLvIn1 + (ushort)CopyIndex);
                            ThirdBusPanControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputPanIn1 + (ushort)CopyIndex);
                            // Stereo channels send their left on and fader values. Pan is sent
                            // only when the destination bus is stereo.
                            if (BusStereoArray[j] == true)
                            {
                                if (bDestIsStereo == true)
                                {
                                    MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusLeftOnArray[j]);
                                    MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusLeftFaderArray[j]);
                                    MyDm.spoofMessageToInputChannel(j, ThirdBusPanControl, BusPanArray[j]);
                                }
                                else
                                {
                                    MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusLeftOnArray[j]);
                                    MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusLeftFaderArray[j]);
                                }
                            }
                            else if (BusOddArray[j] == true)
                            {
                                MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusLeftOnArray[j]);
                                MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusLeftFaderArray[j]);
                            }
                            else
                            {
                                if (bDestIsStereo == true)
                                {
                                    MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusRightOnArray[j]);
                                    MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusRightFaderArray[j]);
                                }
                                else
                                {
                                    MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusRightOnArray[j]);
                                    MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusRightFaderArray[j]);
                                }
                            }
                        }
                        else
                        {
                            // Example: BusNumber 5 gives CopyIndex 20, so the IDs are
                            // BusOutputOnIn2 + 20 and BusOutputLvIn2 + 20.
                            CopyIndex = BusOffsetIndex * (BusNumber / 2);
                            FirstOnControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputOnIn2 + (ushort)CopyIndex);
                            SecondFaderControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputLvIn2 + (ushort)CopyIndex);
                            ThirdBusPanControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputPanIn1 + (ushort)CopyIndex);
                            // On odd target buses no pan message is sent in any branch; only on
                            // and fader values are copied.
                            if (BusStereoArray[j] == true)
                            {
                                MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusLeftOnArray[j]);
                                MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusLeftFaderArray[j]);
                            }
                            else if (BusOddArray[j] == true)
                            {
                                MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusLeftOnArray[j]);
                                MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusLeftFaderArray[j]);
                            }
                            else
                            {
                                MyDm.spoofMessageToInputChannel(j, FirstOnControl, BusRightOnArray[j]);
                                MyDm.spoofMessageToInputChannel(j, SecondFaderControl, BusRightFaderArray[j]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the cached channel on and fader values onto bus BusNumber, using the same ID
        /// arithmetic as CopyBusToBus but without pan or stereo handling.
        /// </summary>
        public void CopyToBus(int BusNumber)
        {
            int BusOutput = BusNumber / 2;

            int i;
            InputChannelSvIds FirstOnControl = 0, SecondFaderControl = 0;

            int BusOffsetIndex = 10;
            int CopyIndex = 0;

            for (i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                // Entries equal to 255 are skipped; j is the channel whose cached values are sent.
                if (ChannelArray[i] != 255)
                {
                    FirstOnControl = (InputChannelSvIds)((int)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputOnIn1);
                    int j = ChannelArray[i];

                    // Out-of-range bus numbers send nothing for that channel.
                    if (BusNumber < BaseObject.MaxOutputChannels)
                    {
                        if (BusNumber % 2 == 0)
                        {
                            CopyIndex = BusOffsetIndex * (BusNumber / 2);
                            FirstOnControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputOnIn1 + (ushort)CopyIndex);
                            SecondFaderControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputLvIn1 + (ushort)CopyIndex);
                        }
                        else
                        {
                            CopyIndex = BusOffsetIndex * (BusNumber / 2);
                            FirstOnControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputOnIn2 + (ushort)CopyIndex);
                            SecondFaderControl = (InputChannelSvIds)((ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.BusOutputLvIn2 + (ushort)CopyIndex);
                        }
                        // The on message is sent before the fader message for each channel, in map
                        // order.
                        MyDm.spoofMessageToInputChannel(j, FirstOnControl, ChannelOnArray[j]);
                        MyDm.spoofMessageToInputChannel(j, SecondFaderControl, ChannelFaderArray[j]);
                    }
                }
            }
        }

        public void ClearCopyList()
        {
        }
    }
}
