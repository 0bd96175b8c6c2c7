/*
 * Buffers each input channel's fader and on switch, plus its gain, on, pan, stereo and odd
 * settings for a source bus, and replays them onto an output bus by posting input-channel control
 * messages through the AudioDevice passed to the constructor. The constructor sizes every array
 * from MaxInputChannels and fills defaults, and AddChannelData and AddBusData then overwrite
 * entries by channel number. processChannelList and processBusList rebuild the ChannelArray and
 * BusArray index lists that CopyToBus and CopyBusToBus walk. CopyBusToBus also asks the device for
 * the stereo switch of Selected_Bus and Destination_Bus, so those properties need to be set before
 * it runs.
 */
using System;
using System.Collections.Generic;

namespace TalmeLin
{
    public class MonitorModeCopy
    {
        public enum BusCopyModes { NoBusCopyMode, SelectedBusCopyMode, CopyFromMain_WithSource, CopyFromMain_WithDest, CopyFromBus, CopyFromBus_WithSource, CopyFromBus_WithDest };
        /// <summary>
        /// Input channel numbers that CopyToBus visits in order; any entry equal to INVALID_BYTE is
        /// skipped.
        /// </summary>
        private int[] ChannelArray;
        /// <summary>
        /// Fader and on values per input channel, indexed by channel number, written by
        /// AddChannelData and sent by CopyToBus.
        /// </summary>
        private float[] ChannelFaderArray;
        private byte[] ChannelOnArray;

        /// <summary>
        /// Input channel numbers that CopyBusToBus visits in order; any entry equal to INVALID_BYTE
        /// is skipped.
        /// </summary>
        private int[] BusArray;
        /// <summary>
        /// The arrays from here to BusOddArray hold one input channel's settings for the source
        /// bus, indexed by channel number and written by AddBusData.
        /// </summary>
        private float[] BusLeftFaderArray;
        private float[] BusRightFaderArray;
        private float[] BusPanArray;
        private byte[] BusLeftOnArray;
        private byte[] BusRightOnArray;
        private bool[] BusStereoArray;
        /// <summary>
        /// For a mono send, true makes CopyBusToBus send the left on and gain values and false the
        /// right ones.
        /// </summary>
        private bool[] BusOddArray;
        /// <summary>
        /// CopyBusToBus reads switch state variable 274 + Selected_Bus / 2 to find out whether the
        /// source bus is stereo, so buses 4 and 5 share variable 276.
        /// </summary>
        public int Selected_Bus { get; set; }
        /// <summary>
        /// Looked up the same way as Selected_Bus; when its switch reads 1, CopyBusToBus also sends
        /// the pan of stereo sends.
        /// </summary>
        public int Destination_Bus { get; set; }
        /// <summary>
        /// Set to NoBusCopyMode by the constructor.
        /// </summary>
        public BusCopyModes CurrentBusCopyMode { get; set; }
        /// <summary>
        /// Allocates every array with MaxInputChannels entries, so all channel-indexed accesses in
        /// this class must stay below that count.
        /// </summary>
        private void InitAudioArrays()
        {
            // Runs before the allocations below, which all take their length from
            // MaxInputChannels.
            Galritra.Objects.BaseObject.GetConsoleSize();
            this.ChannelArray = new int[Galritra.Objects.BaseObject.MaxInputChannels];
            this.ChannelFaderArray = new float[Galritra.Objects.BaseObject.MaxInputChannels];
            this.ChannelOnArray = new byte[Galritra.Objects.BaseObject.MaxInputChannels];

            this.BusArray = new int[Galritra.Objects.BaseObject.MaxInputChannels];
            this.BusLeftFaderArray = new float[Galritra.Objects.BaseObject.MaxInputChannels];
            this.BusRightFaderArray = new float[Galritra.Objects.BaseObject.MaxInputChannels];
            this.BusPanArray = new float[Galritra.Objects.BaseObject.MaxInputChannels];
            this.BusLeftOnArray = new byte[Galritra.Objects.BaseObject.MaxInputChannels];
            this.BusRightOnArray = new byte[Galritra.Objects.BaseObject.MaxInputChannels];
            this.BusStereoArray = new bool[Galritra.Objects.BaseObject.MaxInputChannels];
            this.BusOddArray = new bool[Galritra.Objects.BaseObject.MaxInputChannels];

        }
        /// <summary>
        /// Every state variable read and every control message in this class goes through this
        /// device.
        /// </summary>
        private AudioDevice MyDm = null;
        public MonitorModeCopy(AudioDevice dm)
        {
            MyDm = dm;
            InitAudioArrays();
            CurrentBusCopyMode = BusCopyModes.NoBusCopyMode;
            // ChannelArray and BusArray start as 0, 1, 2, …, so both copy methods visit every
            // channel even if the list methods are never called.
            for (int i = 0; i < Galritra.Objects.BaseObject.MaxInputChannels; i++)
            {
                this.ChannelArray[i] = i;
                // Faders start at Min_dBs and switches start off, so copying an untouched channel
                // sends the lowest level with the switch off.
                this.ChannelFaderArray[i] = DspDriver.Min_dBs;
                this.ChannelOnArray[i] = 0x00;

                this.BusArray[i] = i;
                this.BusLeftFaderArray[i] = DspDriver.Min_dBs;
                this.BusRightFaderArray[i] = DspDriver.Min_dBs;
                this.BusPanArray[i] = 0.0f;
                this.BusLeftOnArray[i] = Galritra.Objects.BaseObject.Switch_OFF;
                this.BusRightOnArray[i] = Galritra.Objects.BaseObject.Switch_OFF;
                this.BusStereoArray[i] = false;
                // Defaulting to odd makes an untouched mono send copy its left values.
                this.BusOddArray[i] = true;
            }
        }
        /// <summary>
        /// The channel number is reduced modulo MaxInputChannels, so with 32 channels, channel 32
        /// overwrites entry 0. A negative number yields a negative remainder in C# and throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void AddChannelData(int ChannelNo, float FaderValue, byte Onvalue)
        {
            this.ChannelFaderArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = FaderValue;
            this.ChannelOnArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = Onvalue;
        }
        /// <summary>
        /// Stores one channel's send settings for the source bus, wrapping ChannelNo modulo
        /// MaxInputChannels just as AddChannelData does. Later calls for the same channel replace
        /// the earlier values.
        /// </summary>
        public void AddBusData(
            int ChannelNo, bool StereoFlag, bool OddBusFlag,
            float LeftGain, byte LeftOnStatus,
            float RightGain, byte RightOnStatus, float BusPan)
        {
            this.BusLeftFaderArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = LeftGain;
            this.BusRightFaderArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = RightGain;
            this.BusLeftOnArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = LeftOnStatus;
            this.BusRightOnArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = RightOnStatus;
            this.BusPanArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = BusPan;
            this.BusStereoArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = StereoFlag;
            this.BusOddArray[(ChannelNo) % Galritra.Objects.BaseObject.MaxInputChannels] = OddBusFlag;
        }
        /// <summary>
        /// Rebuilds BusArray by first marking every slot INVALID_BYTE and then copying the
        /// collected indices back from slot 0 upward.
        /// </summary>
        public void processBusList()
        {
            List<int> busList = new List<int>();
            for (int i = 0; i < Galritra.Objects.BaseObject.MaxInputChannels; i++)
            {
                this.BusArray[i] = (int)Galritra.Objects.BaseObject.INVALID_BYTE;

                // Every branch below adds i, so after the loop busList holds every channel index
                // in ascending order.
                if (this.BusStereoArray[i])
                {
                    busList.Add(i);
                }
                else
                {
                    if (this.BusOddArray[i])
                    {
                        busList.Add(i);
                    }
                    else
                    {
                        busList.Add(i);
                    }
                }
            }


            // busList never holds more than MaxInputChannels entries, so index stays within
            // BusArray.
            int index = 0;
            foreach (int v in busList)
            {
                this.BusArray[index++] = v;
            }
        }
        /// <summary>
        /// Rebuilds ChannelArray the same way: it marks every slot invalid, then writes each index
        /// 0 to MaxInputChannels - 1 back in order.
        /// </summary>
        public void processChannelList()
        {
            List<int> busList = new List<int>();
            for (int i = 0; i < Galritra.Objects.BaseObject.MaxInputChannels; i++)
            {
                this.ChannelArray[i] = (int)Galritra.Objects.BaseObject.INVALID_BYTE;
                busList.Add(i);
            }


            int index = 0;
            foreach (int v in busList)
            {
                this.ChannelArray[index ++] = v;
            }
        }

        /// <summary>
        /// Sends each listed channel's stored bus send to output bus BusNumber. Even bus numbers
        /// use the Bus1 control IDs and odd ones the Bus2 IDs, both shifted by 10 per bus pair. A
        /// BusNumber at or above MaxOutputChannels sends nothing.
        /// </summary>
        public void CopyBusToBus(int BusNumber)
        {
            System.Console.WriteLine("CopyBusToBus");
            int i;
            int BusIndex = (int)BusNumber / 2;
            Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds ctlIdPan = 0;
            Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds ctlmOn = 0;
            Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds ctlGainId = 0;




            // Ten control IDs per bus pair: bus pair n begins 10 * n IDs after Bus1.
            int bustoBusOffset = 10;   //  offset to add on to get to the next input bus control ID value for bus control change
            int Sv3_OffsetMultiplier = 0;
            bool fromBusIsStereo = false;
            bool GroupedSourceBusStereo = true;


            bool toBusIsStereo = false;
            bool GroupedDestBusStereo = true;

            ushort SvId = (ushort)(274 + (Selected_Bus / 2));
            // The returned state variable is cast straight to StateVarsSwitch, and its Data field
            // is then read.
            Galritra.Objects.StateVarsSwitch sv = (Galritra.Objects.StateVarsSwitch)MyDm.getSV(SvId);

            // Data equal to 1 marks the bus pair as stereo, and any other value as mono.
            if (sv.Data == 1)
            {
                fromBusIsStereo = true;
            }
            else
            {
                if (Selected_Bus % 2 == 0)
                {
                    GroupedSourceBusStereo = true;
                }
                else
                {
                    GroupedSourceBusStereo = false;
                }
            }


            SvId = (ushort)(274 + (Destination_Bus / 2));


            // Reuses sv for the destination's switch, so the source switch must be read before
            // this point.
            sv = (Galritra.Objects.StateVarsSwitch)MyDm.getSV(SvId);
            if (sv.Data == 1)
            {
                toBusIsStereo = true;
            }
            else
            {
                if (Selected_Bus % 2 == 0)
                {
                    GroupedDestBusStereo = true;
                }
                else
                {
                    GroupedDestBusStereo = false;
                }
            }


            // Walks BusArray rather than the raw channel range, so processBusList decides which
            // channels are copied and in what order.
            for (int j = 0; j < Galritra.Objects.BaseObject.MaxInputChannels; j++)
            {

                if (this.BusArray[j] == (int)Galritra.Objects.BaseObject.INVALID_BYTE)
                {
                    continue;
                }


                ctlmOn = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1LOn;
                i =this.BusArray[j];
                // Bus numbers are zero-based here, so with 16 outputs, buses 0 to 15 are copied
                // and 16 is ignored.
                if (BusNumber < Galritra.Objects.BaseObject.MaxOutputChannels)
                {

                    if (BusNumber % 2 == 0)
                    {
                        // For BusNumber 4: offset = 10 * (4 / 2) = 20, so the on, gain and pan IDs
                        // are Bus1LOn + 20, Bus1LGain + 20 and Bus1Pan + 20.
                        Sv3_OffsetMultiplier = bustoBusOffset * (BusNumber / 2);


                        ctlIdPan = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1Pan + (ushort)Sv3_OffsetMultiplier));
                            ctlmOn = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1LOn + (ushort)Sv3_OffsetMultiplier));
                        ctlGainId = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1LGain + (ushort)Sv3_OffsetMultiplier));



                        // A stereo send always copies its left on and gain values. The pan is sent
                        // only when the destination pair's switch reads stereo.
                        if (this.BusStereoArray[i])
                        {
                            if (toBusIsStereo)
                            {
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlmOn,
                                    this.BusLeftOnArray[i]);


                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlGainId,
                                    this.BusLeftFaderArray[i]);
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                        ctlIdPan,
                                        this.BusPanArray[i]);
                            }
                            else
                            {
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlmOn,
                                    this.BusLeftOnArray[i]);
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlGainId,
                                    this.BusLeftFaderArray[i]);
                            }
                        }
                        else //it is a mono channel
                        {
                            // A mono send on an odd bus carries its level in the left arrays, and
                            // one on an even bus in the right arrays.
                            if (this.BusOddArray[i] == true)
                            {
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlmOn,
                                    this.BusLeftOnArray[i]);
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlGainId,
                                    this.BusLeftFaderArray[i]);
                            }
                            else //even channel
                            {
                                // Both branches send the same right-side on and gain values.
                                if (toBusIsStereo)
                                {
                                    MyDm.spoofMessageToInputChannel(
                                        i,
                                        ctlmOn,
                                        this.BusRightOnArray[i]);
                                    MyDm.spoofMessageToInputChannel(
                                        i,
                                        ctlGainId,
                                        this.BusRightFaderArray[i]);
                                }
                                else
                                {

                                    MyDm.spoofMessageToInputChannel(
                                        i,
                                        ctlmOn,
                                        this.BusRightOnArray[i]);
                                    MyDm.spoofMessageToInputChannel(
                                        i,
                                        ctlGainId,
                                        this.BusRightFaderArray[i]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // An odd bus shares the offset of its even partner: BusNumber 5 gives 10 *
                        // (5 / 2) = 20, applied here to Bus2LOn and Bus2LGain.
                        Sv3_OffsetMultiplier = bustoBusOffset * (BusNumber / 2);


                        ctlIdPan = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1Pan + (ushort)Sv3_OffsetMultiplier));

                        ctlmOn = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus2LOn + (ushort)Sv3_OffsetMultiplier));
                        ctlGainId = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus2LGain + (ushort)Sv3_OffsetMultiplier));




                        // On odd destination buses only the on and gain controls are sent, chosen
                        // left or right by the same stereo and odd flags as the even case.
                        if (this.BusStereoArray[i])
                        {
                            MyDm.spoofMessageToInputChannel(
                                i,
                                ctlmOn,
                                this.BusLeftOnArray[i]);
                            MyDm.spoofMessageToInputChannel(
                                i,
                                ctlGainId,
                                this.BusLeftFaderArray[i]);

                        }
                        else
                        {
                            if (this.BusOddArray[i])
                            {
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlmOn,
                                    this.BusLeftOnArray[i]);
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlGainId,
                                    this.BusLeftFaderArray[i]);
                            }
                            else
                            {
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlmOn,
                                    this.BusRightOnArray[i]);
                                MyDm.spoofMessageToInputChannel(
                                    i,
                                    ctlGainId,
                                    this.BusRightFaderArray[i]);
                            }
                        }
                    }
                }
            }



        }
        /// <summary>
        /// Sends each listed channel's own on switch and fader, as stored by AddChannelData, to the
        /// on and gain controls of bus BusNumber. The control IDs are derived just as in
        /// CopyBusToBus, and no pan is sent.
        /// </summary>
        public void CopyToBus(int BusNumber)
        {
            int i;
            int BusIndex = (int)BusNumber / 2;

            int bustoBusOffset = 10;   //  offset to add on to get to the next input bus control ID value for bus control change
            int Sv3_OffsetMultiplier = 0;

            Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds ctlmOn = 0;

            Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds ctlGainId = 0;

            for (int j = 0; j < Galritra.Objects.BaseObject.MaxInputChannels; j++)
            {

                // Walks ChannelArray, so processChannelList sets which channels are copied.
                if (this.ChannelArray[j] == (int)Galritra.Objects.BaseObject.INVALID_BYTE)
                {
                    continue;
                }



                ctlmOn = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1LOn;
                i = this.ChannelArray[j];
                // A BusNumber at or above MaxOutputChannels sends nothing for any channel.
                if (BusNumber < Galritra.Objects.BaseObject.MaxOutputChannels)
                {

                    if (BusNumber % 2 == 0)
                    {
                        // For BusNumber 2: offset = 10 * (2 / 2) = 10, so the targets are Bus1LOn
                        // + 10 and Bus1LGain + 10.
                        Sv3_OffsetMultiplier = bustoBusOffset * (BusNumber / 2);


                        ctlmOn = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1LOn + (ushort)Sv3_OffsetMultiplier));
                        ctlGainId = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus1LGain + (ushort)Sv3_OffsetMultiplier));


                        MyDm.spoofMessageToInputChannel(
                            i,
                            ctlmOn,
                            this.ChannelOnArray[i]);

                        MyDm.spoofMessageToInputChannel(
                            i,
                            ctlGainId,
                            this.ChannelFaderArray[i]);
                    }
                    else
                    {
                        // For BusNumber 3: offset = 10 * (3 / 2) = 10, so the targets are Bus2LOn
                        // + 10 and Bus2LGain + 10.
                        Sv3_OffsetMultiplier = bustoBusOffset * (BusNumber / 2);


                        ctlmOn = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus2LOn + (ushort)Sv3_OffsetMultiplier));
                        ctlGainId = (Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds)
                            ((ushort)(Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds.Bus2LGain + (ushort)Sv3_OffsetMultiplier));

                        MyDm.spoofMessageToInputChannel(
                            i,
                            ctlmOn,
                            this.ChannelOnArray[i]);

                        MyDm.spoofMessageToInputChannel(
                            i,
                            ctlGainId,
                            this.ChannelFaderArray[i]);
                    }
                }
            }
        }
        public void ClearCopyList()
        {
            
        }
    }
}
