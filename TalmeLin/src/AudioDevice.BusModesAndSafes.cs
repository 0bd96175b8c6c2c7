/*
 * Splits the device's output buses between aux and matrix modes and pushes the resulting mixer,
 * patch-table and bus-count settings to the FPGA drivers. It also keeps a per-channel safe-recall
 * XML file in step with the input and output channels, and handles the state-variable callbacks
 * for copy, safe and cue-ripple selection. processBusModes reads each bus-mode state variable and
 * rewrites the sport receive patch table and each output bus's send, pan and solo addresses. It
 * uses OldBussArray and firstTime to skip that rewrite when the aux layout is unchanged.
 * SafeRecallOptions and SafeResetFunction load the safe file and, on any failure, rebuild it with
 * zeroed data, push that data to the channels and copy the file into the current project.
 */
using Galritra.Objects;
using GalritraClassLib;
using GalritraClassLib.Properties;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using SharedResources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Tftp.Net;
using StateVariableIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        #region Functions

        /// <summary>
        /// Rebuilds the aux/matrix split from the bus-mode state variables. Each bus is recorded as
        /// its zero-based bus number with bit 7 set (busMixCount | 128), in curBusArray if aux or
        /// curMatrixMode if matrix. Each list is packed from index 0 in bus order. Mixer and
        /// monitor updates are sent for every bus on every call. The patch table and output-bus
        /// address updates run only on the first call or when the aux list differs from
        /// OldBussArray.
        /// </summary>
        public void processBusModes()
        {
            var curBusArray = new int[BaseObject.MaxFpgaBuss];
            var curMatrixMode = new int[BaseObject.MaxFpgaBuss];
            var startAddressOfMixes = 0;
            var busMixCount = 0;
            ushort auxBuses, mtxBuses;
            bool bModeChange;

            // Picks the first mixer address passed to getBusToMixerAndBlock: 8 for 24, 48 and 56
            // outputs, and 0 for 30, 54 and 62. Any other MaxOutputChannels value throws
            // ArgumentException before any hardware write.
            switch (BaseObject.MaxOutputChannels)
            {
                case 24:
                    startAddressOfMixes = 8;
                    break;
                case 30:
                    startAddressOfMixes = 0;
                    break;
                case 48:
                    startAddressOfMixes = 8;
                    break;
                case 54:
                    startAddressOfMixes = 0;
                    break;
                case 56:
                    startAddressOfMixes = 8;
                    break;
                case 62:
                    startAddressOfMixes = 0;
                    break;
                default:
                    throw new ArgumentException("Parameter cannot be null", "original");
            }

            auxBuses = 0;
            mtxBuses = 0;

            // Fills every slot with the 65535 marker, so slots past the last aux or matrix bus can
            // be told apart from real entries, which have the form bus | 128.
            for (ushort lpCount = 0; lpCount < BaseObject.MaxFpgaBuss; lpCount++)
            {
                curBusArray[lpCount] = 65535;
                curMatrixMode[lpCount] = 65535;
            }

            // Exclusive end of the bus-mode ID range: one state variable per output channel,
            // starting at BussModeAaux01.
            var numbServers = (ushort)StateVariableIDs.AudioDeviceIDs.BussModeAaux01 + BaseObject.MaxOutputChannels;

            for (ushort lpSvID = (ushort)StateVariableIDs.AudioDeviceIDs.BussModeAaux01; lpSvID < numbServers; lpSvID++)
            {
                StateVars sv;
                // Every ID in this range must be in SvMap and hold a StateVarsSwitch; otherwise
                // reading Data below throws before the method finishes.
                SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)lpSvID, out sv);


                var data = ((StateVarsSwitch)sv).Data;


                // Each bus gets the mixer block and number for the next address in sequence, e.g.
                // with 24 outputs the first bus uses address 8 and the second 9. These driver
                // fields must be set before UpdateFpga is called below.
                LocalMixerLevelDriver.FpgaMixerBlockNo =
                   (byte)DspDriver.getBusToMixerAndBlock((ushort)startAddressOfMixes).m_MixerBlock;
                LocalMixerLevelDriver.FpgaMixerNumber =
                  (byte)DspDriver.getBusToMixerAndBlock((ushort)startAddressOfMixes).m_MixerNumber;

                // A mode value of 2 puts the bus in matrix mode; any other value is treated as
                // aux.
                if (data == 2)
                {
                    // Matrix buses are packed in bus order, so curMatrixMode[k] names the k-th
                    // matrix bus. Every listed output count takes the same branch; an unlisted
                    // count has already thrown above.
                    switch (BaseObject.MaxOutputChannels)
                    {
                        case 24:
                            curMatrixMode[mtxBuses++] = (busMixCount | 128);
                            break;
                        case 30:
                            curMatrixMode[mtxBuses++] = (busMixCount | 128);
                            break;
                        case 48:
                            curMatrixMode[mtxBuses++] = (busMixCount | 128);
                            break;
                        case 54:
                            curMatrixMode[mtxBuses++] = (busMixCount | 128);
                            break;
                        case 56:
                            curMatrixMode[mtxBuses++] = (busMixCount | 128);
                            break;
                        case 62:
                            curMatrixMode[mtxBuses++] = (busMixCount | 128);
                            break;
                    }

                    LocalMixerLevelDriver.MixerLevel = (ushort)InputChannel.BackupLevelScriptNumbers.SetMatrixMixer;
                    LocalMixerLevelDriver.UpdateFpga();
                }
                else
                {
                    // On the first call OldBussArray receives the same aux entry as curBusArray,
                    // written at the index before auxBuses advances. The rewrite below is forced
                    // by firstTime either way.
                    if (firstTime == true)
                    {
                        switch (BaseObject.MaxOutputChannels)
                        {
                            case 24:
                                OldBussArray[auxBuses] = busMixCount | 128;
                                break;
                            case 30:
                                OldBussArray[auxBuses] = busMixCount | 128;
                                break;
                            case 48:
                                OldBussArray[auxBuses] = busMixCount | 128;
                                break;
                            case 54:
                                OldBussArray[auxBuses] = busMixCount | 128;
                                break;
                            case 56:
                                OldBussArray[auxBuses] = busMixCount | 128;
                                break;
                            case 62:
                                OldBussArray[auxBuses] = busMixCount | 128;
                                break;
                        }
                    }
                    // Aux buses are packed the same way. Example: if buses 0 and 2 are aux and bus
                    // 1 is matrix, curBusArray starts 128, 130 and curMatrixMode starts 129.
                    switch (BaseObject.MaxOutputChannels)
                    {
                        case 24:
                            curBusArray[auxBuses++] = (busMixCount | 128);
                            break;
                        case 30:
                            curBusArray[auxBuses++] = (busMixCount | 128);
                            break;
                        case 48:
                            curBusArray[auxBuses++] = (busMixCount | 128);
                            break;
                        case 54:
                            curBusArray[auxBuses++] = (busMixCount | 128);
                            break;
                        case 56:
                            curBusArray[auxBuses++] = (busMixCount | 128);
                            break;
                        case 62:
                            curBusArray[auxBuses++] = (busMixCount | 128);
                            break;
                    }
                    LocalMixerLevelDriver.MixerLevel = (ushort)InputChannel.BackupLevelScriptNumbers.SetMixBusMixer;
                    LocalMixerLevelDriver.UpdateFpga();
                }
                // Both counters advance once per bus, so busMixCount always equals the bus's
                // position in the ID range and startAddressOfMixes stays that many addresses past
                // its start.
                busMixCount++;
                startAddressOfMixes++;


                // After every bus-mode write, the monitor mixer of each listen channel is
                // refreshed at the address MonitorIndexlookup gives. This costs MaxListenChannels
                // extra FPGA writes per bus.
                for (var Count = 0; Count < BaseObject.MaxListenChannels; Count++)
                {
                    LocalMixerLevelDriver.FpgaMixerBlockNo =
                             (byte)DspDriver.getBusToMixerAndBlock(DspDriver.MonitorIndexlookup(Count)).m_MixerBlock;
                    LocalMixerLevelDriver.FpgaMixerNumber =
                      (byte)DspDriver.getBusToMixerAndBlock(DspDriver.MonitorIndexlookup(Count)).m_MixerNumber;

                    LocalMixerLevelDriver.MixerLevel = (ushort)InputChannel.BackupLevelScriptNumbers.UpdateMonitorMixer;
                    LocalMixerLevelDriver.UpdateFpga();
                }
            }

            // Only the aux list is compared. Each bus lands in exactly one of the two lists, so
            // any bus that switches mode also changes the aux list.
            bModeChange = false;

            for (ushort lpCompare = 0; lpCompare < OldBussArray.Length; lpCompare++)
            {
                if (curBusArray[lpCompare] != OldBussArray[lpCompare])
                {
                    bModeChange = true;
                    break;
                }
            }

            // Copies the new aux layout into OldBussArray first, so the next call compares against
            // it. The patch table is then started from a fresh copy of the sport ROM that
            // DspDriver returns.
            if ((bModeChange == true) || (firstTime == true))
            {
                List<int> fullmtxMatrix;
                int Searching, Location, stopSearch;
                ushort auxCount, mtxAuxCount = 0;
                int temp21;
                ushort ID, buss, patchedMatrixCount, patchCount1;
                for (ushort buscount1 = 0; buscount1 < OldBussArray.Length; buscount1++)
                {
                    OldBussArray[buscount1] = curBusArray[buscount1];
                }
                fullmtxMatrix = new List<int>();  



                SportRxMem = new ushort[DspDriver.getfull_sport_rom_lenght()];
                for (ushort lpCount = 0; lpCount < DspDriver.getfull_sport_rom_lenght(); lpCount++)
                {
                    SportRxMem[lpCount] = DspDriver.getfull_sport_rom(lpCount);
                }

                // Searching counts how many of the MaxFpgaBuss bus values are still to be found.
                // Location is the ROM value being looked for, and it starts at 128 for every
                // supported output count.
                Searching = BaseObject.MaxFpgaBuss;
                Location = 0;

                //HARDCODED to take into account the extra Aux buses
                switch (BaseObject.MaxOutputChannels)
                {
                    case 24:
                        Location = 128;
                        break;
                    case 30:
                        Location = 128;
                        break;
                    case 48:
                        Location = 128;
                        break;
                    case 54:
                        Location = 128;
                        break;
                    case 56:
                        Location = 128;
                        break;
                    case 62:
                        Location = 128;
                        break;
                }

                // For each value 128, 129, … up to 128 + MaxFpgaBuss - 1, finds the first ROM
                // address that holds it and appends that address to fullmtxMatrix, so
                // fullmtxMatrix[k] is the patch address of bus slot k. The loop ends only once all
                // MaxFpgaBuss values have been found.
                do
                {
                    for (ushort scanCount = 0; scanCount < DspDriver.getfull_sport_rom_lenght(); scanCount++)
                    {
                        if (DspDriver.getfull_sport_rom(scanCount) == Location)
                        {
                            Searching--;
                            fullmtxMatrix.Add(scanCount);
                            Location++;
                            break;
                        }

                    }

                } while (Searching != 0);


                // Aux-mode buses are renumbered from slot 0 upwards (stopSearch), and matrix-mode
                // buses from slot MaxFpgaBuss - mtxBuses upwards (auxCount), so matrix buses sit
                // above all aux slots. Example: with 8 slots and 2 matrix buses, aux buses get
                // 128, 129, … and the matrix buses get 134 and 135.
                mtxAuxCount = mtxBuses;
                auxCount = (ushort)(curBusArray.Length - mtxAuxCount);
                stopSearch = 0;
                patchedMatrixCount = 0;
                // IDs are taken consecutively from 205, one per fullmtxMatrix entry, and each is
                // read as a bus-mode switch.
                ID = 205;

                
                foreach (var item in fullmtxMatrix)
                {
                    StateVars sv;
                    SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)ID, out sv);
                    

                    // An ID missing from SvMap leaves that patch entry at its ROM value and
                    // advances neither counter, but ID still moves on to the next entry.
                    if (sv != null)
                    {
                        var data2 = ((StateVarsSwitch)sv).Data;

                        // Compares only the low byte of the switch value with the Mtx mode value.
                        if ((byte)data2 == (byte)StateVariableIDs.EnumBusMode.Mtx)
                        {
                            ushort local = 0;
                            switch (BaseObject.MaxOutputChannels)
                            {
                                case 24:
                                    local = (ushort)(auxCount + 128);
                                    break;
                                case 30:
                                    local = (ushort)(auxCount + 128);
                                    break;
                                case 48:
                                    local = (ushort)(auxCount + 128);
                                    break;
                                case 54:
                                    local = (ushort)(auxCount + 128);
                                    break;
                                case 56:
                                    local = (ushort)(auxCount + 128);
                                    break;
                                case 62:
                                    local = (ushort)(auxCount + 128);
                                    break;
                            }
                            SportRxMem[item] = local;
                            auxCount++;
                        }
                        else
                        {
                            ushort local = 0;
                            switch (BaseObject.MaxOutputChannels)
                            {
                                case 24:
                                    local = (ushort)(stopSearch + 128);
                                    break;
                                case 30:
                                    local = (ushort)(stopSearch + 128);
                                    break;
                                case 48:
                                    local = (ushort)(stopSearch + 128);
                                    break;
                                case 54:
                                    local = (ushort)(stopSearch + 128);
                                    break;
                                case 56:
                                    local = (ushort)(stopSearch + 128);
                                    break;
                                case 62:
                                    local = (ushort)(stopSearch + 128);
                                    break;
                            }
                            SportRxMem[item] = local;
                            stopSearch++;
                        }
                    }
                    ID++;

                }

            

                // Writes the whole patch table to the FPGA one address at a time, including
                // entries copied unchanged from the ROM.
                for (ushort lpCount = 0; lpCount < DspDriver.getfull_sport_rom_lenght(); lpCount++)
                {
                    LocalMatrixPatchDriver.PatchAddr = lpCount;
                    LocalMatrixPatchDriver.PatchData = SportRxMem[lpCount];
                    LocalMatrixPatchDriver.UpdateFpga();
                }

                // The bus counts are sent after the patch table, aux count before matrix count.
                LocalNumberOfAuxDriver.NumberOfAux = auxBuses;
                LocalNumberOfMtxDriver.NumberOfMtx = mtxBuses;
                LocalNumberOfAuxDriver.UpdateFpga();
                LocalNumberOfMtxDriver.UpdateFpga();

                temp21 = 0;
                buss = 0;
                patchCount1 = 0;
                


                // patchCount1 advances only past real entries, and aux entries are packed from
                // index 0. It therefore keeps step with lpCount until the first 65535 marker and
                // then stays there, so only the first auxBuses slots are processed. Each bus
                // number is recovered by subtracting 128, and that output bus is pointed at slot
                // lpCount with send address lpCount + 128. Example: an aux list of 128, 130 sends
                // bus 0 to slot 0 at 128 and bus 2 to slot 1 at 129.
                for (ushort lpCount = 0; lpCount < curBusArray.Length; lpCount++)
                {
                    if (curBusArray[patchCount1] != 65535)
                    {
                        switch (BaseObject.MaxOutputChannels)
                        {
                            case 24:
                                temp21 = (curBusArray[patchCount1] - 128);
                                buss = (ushort)(lpCount + 128);
                                break;
                            case 30:
                                temp21 = (curBusArray[patchCount1] - 128);
                                buss = (ushort)(lpCount + 128);
                                break;
                            case 48:
                                temp21 = (curBusArray[patchCount1] - 128);
                                buss = (ushort)(lpCount + 128);
                                break;
                            case 54:
                                temp21 = (curBusArray[patchCount1] - 128);
                                buss = (ushort)(lpCount + 128);
                                break;
                            case 56:
                                temp21 = (curBusArray[patchCount1] - 128);
                                buss = (ushort)(lpCount + 128);
                                break;
                            case 62:
                                temp21 = (curBusArray[patchCount1] - 128);
                                buss = (ushort)(lpCount + 128);
                                break;
                        }
                        // Only decoded bus numbers below MaxOutputChannels are used as indexes
                        // into OutputBusArray.
                        if (temp21 < BaseObject.MaxOutputChannels)
                        {
                            OutputBusArray[temp21].upDateBusDriverSends((ushort)lpCount, buss);
                            OutputBusArray[temp21].UpdatePanGainAddresses((ushort)lpCount);
                            OutputBusArray[temp21].UpdateSoloGainAddresses((ushort)lpCount);
                        }
                        patchCount1++;
                    }
                }


                temp21 = 0;
                patchCount1 = 0;
                // Matrix buses occupy the slots starting at the array length minus mtxBuses,
                // matching the auxCount start used in the patch table. The k-th matrix bus
                // therefore gets solo gain address patchedMatrixCount + k. For matrix buses only
                // the solo gain address is updated.
                patchedMatrixCount = (ushort)(curBusArray.Length - mtxBuses);


               
                for (ushort lpCount = 0; lpCount < curBusArray.Length; lpCount++)
                {
                    if (curMatrixMode[patchCount1] != 65535)
                    {
                        switch (BaseObject.MaxOutputChannels)
                        {
                            case 24:
                                temp21 = (curMatrixMode[patchCount1] - 128);
                                break;
                            case 30:
                                temp21 = (curMatrixMode[patchCount1] - 128);
                                break;
                            case 48:
                                temp21 = (curMatrixMode[patchCount1] - 128);
                                break;
                            case 54:
                                temp21 = (curMatrixMode[patchCount1] - 128);
                                break;
                            case 56:
                                temp21 = (curMatrixMode[patchCount1] - 128);
                                break;
                            case 62:
                                temp21 = (curMatrixMode[patchCount1] - 128);
                                break;
                        }
                        if (temp21 < BaseObject.MaxOutputChannels)
                        {
                            OutputBusArray[temp21].UpdateSoloGainAddresses((ushort)(patchedMatrixCount + lpCount));
                        }
                        patchCount1++;
                    }
                }
            }
            // Cleared on every call, whether or not the rewrite ran, so only the first call forces
            // it.
            firstTime = false;

        }

        /// <summary>
        /// Sends input channel 0 a Matrix value of Ch01 when ToAll is set, and ModeNoRoute
        /// otherwise.
        /// </summary>
        public void MapChannel(bool ToAll)
        {
            if (ToAll)
                spoofMessageToInputChannel(0, StateVariableIDs.InputChannelSvIds.Matrix, (ushort)StateVariableIDs.EnumBusMode.Ch01);
            else
                spoofMessageToInputChannel(0, StateVariableIDs.InputChannelSvIds.Matrix,
                                                                          (ushort)StateVariableIDs.EnumBusMode.ModeNoRoute);
        }

        /// <summary>
        /// With ToAll, routes every input from MinInputChannels up to, but not including,
        /// MaxInputChannels to Ch01. Otherwise each input gets Ch01 plus a running offset that
        /// wraps, giving 65 distinct routes: the input at position n from MinInputChannels gets
        /// Ch01 + (n mod 65).
        /// </summary>
        public void MapAllInputToCh01(bool ToAll)
        {
            var lp = 0;
            if (ToAll)
            {
                for (lp = BaseObject.MinInputChannels; lp < BaseObject.MaxInputChannels; lp++)
                    spoofMessageToInputChannel(lp, StateVariableIDs.InputChannelSvIds.HaRouting,
                                                                          (ushort)StateVariableIDs.EnumBusMode.Ch01);
            }
            else
            {
                var cnt = 0;
                for (lp = BaseObject.MinInputChannels; lp < BaseObject.MaxInputChannels; lp++)
                {
                    int offset = lp;
                    spoofMessageToInputChannel(offset, StateVariableIDs.InputChannelSvIds.HaRouting, (ushort)((ushort)StateVariableIDs.EnumBusMode.Ch01 + (ushort)cnt++));
                    // cnt is incremented after it is used, so the reset fires after offset 64 has
                    // been sent, not after 63.
                    if (cnt > 64)
                    {
                        cnt = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the default user options before UpdateAllUserOptions runs.
        /// </summary>
        private void UserOptionResetFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            UserOptions.WriteDefaultUserOptions();
            UserOptions.UpdateAllUserOptions();
        }
        /// <summary>
        /// Clears every safe-inhibit switch, then overwrites the safe data of the channels with
        /// Max_Safe_data zero bytes.
        /// </summary>
        private void SafeResetFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            // One SpoofSwitch is reused for every ID, and SetServer retargets it each time. The
            // loop sends 0 to each AudioDevice ID from Fader_Safe_allow_Group1 through
            // Total_Channels_Inhibit_Safe inclusive, so it depends on the enum order of those IDs.
            var temp = new SpoofSwitch(this);
            //Inhibit Safe faders
            for (var svid = StateVariableIDs.AudioDeviceIDs.Fader_Safe_allow_Group1;
                svid <=  StateVariableIDs.AudioDeviceIDs.Total_Channels_Inhibit_Safe;
                svid++)
            {
                temp.SetServer(Handle, (ushort)svid, Handle);
                temp.Data = 0;
                temp.SpoofData();
                temp.SendSpoof();
            }
            // A single zero-filled buffer of Max_Safe_data bytes is shared by every channel and
            // every element written below.
            var data = new byte[BaseObject.Max_Safe_data];
            try
            {
                var xml = XDocument.Load(SafeRecallFileName);
                BaseObject RouterChannel;
                string elem;
                int inputs = 0, outputs = 0;
                // A root element named SafeRecall is treated like a missing file and sends control
                // to the rebuild in the catch block. A rebuilt file has the root SafeData instead.
                if (xml.Root.Name == "SafeRecall")
                {
                    throw new FileNotFoundException();
                }
                foreach (var parent in xml.Root.Elements())
                {
                    foreach (var element in parent.Elements())
                    {
                        // Only children of Inputs and Outputs elements are processed; any other
                        // sections are loaded but skipped.
                        elem = parent.Name.ToString();

                        if (elem == "Inputs")
                        {
                            ObjectNameMap.TryGetValue(element.Name.ToString(), out RouterChannel);
                            // Element values changed here stay in memory. Each channel's
                            // UpdateSafeData below writes its own entry to the file on disk.
                            element.Value = Convert.ToBase64String(data);
                            // Talkback inputs keep their safe data, but their element is still
                            // zeroed in memory and counted.
                            if (((InputChannel)RouterChannel).ChannelMode != (InputChannel.ChannelModes.TalkBackA) &&
                                ((InputChannel)RouterChannel).ChannelMode != (InputChannel.ChannelModes.TalkBackB))
                            {
                                ((InputChannel)RouterChannel).UpdateSafeData(data);
                            }
                            inputs++;
                        }
                        else if (elem == "Outputs")
                        {
                            ObjectNameMap.TryGetValue(element.Name.ToString(), out RouterChannel);
                            element.Value = Convert.ToBase64String(data);
                            ((OutputChannel)RouterChannel).UpdateSafeData(data);
                            outputs++;
                        }
                    }
                }
                // Fewer input entries than MaxInputChannels, or fewer output entries than
                // MaxOutputChannels, counts as a damaged file and triggers the rebuild. Mix
                // channel entries are not needed to reach this threshold.
                if ((inputs < BaseObject.MaxInputChannels) || (outputs < BaseObject.MaxOutputChannels))
                {
                    throw new FileNotFoundException();
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing file, a parse error, a bad cast or an unknown
                // channel, rebuilds the file with zero-filled blocks for every input and every
                // output plus mix channel. As in SafeRecallOptions, this path also pushes the
                // zeroed data to the channels, except talkback inputs.
                string temp1;
                BaseObject RouterChannel;
                var inputElement = new XElement("Inputs");
                for (var lp = 0; lp < BaseObject.MaxInputChannels; lp++)
                {
                    temp1 = Convert.ToBase64String(data);
                    inputElement.Add(new XElement(BaseObject.SystemInputChannelNames[lp], temp1));

                    // Channels are looked up by the same system names used for the element names,
                    // so the rebuilt file's names match the keys searched in ObjectNameMap.
                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[lp], out RouterChannel);
                    if (RouterChannel != null &&
                        ((InputChannel)RouterChannel).ChannelMode != (InputChannel.ChannelModes.TalkBackA) &&
                        ((InputChannel)RouterChannel).ChannelMode != (InputChannel.ChannelModes.TalkBackB))
                    {
                        ((InputChannel)RouterChannel).UpdateSafeData(data);
                    }
                }
                var outputElement = new XElement("Outputs");
                // Output entries cover the output channels followed by the mix channels, named
                // through getSystemOutputChannelNames with the combined index.
                for (var lp = 0; lp < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; lp++)
                {
                    temp1 = Convert.ToBase64String(data);
                    outputElement.Add(new XElement(BaseObject.getSystemOutputChannelNames((ushort)lp), temp1));

                    ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)lp), out RouterChannel);
                    if (RouterChannel != null)
                    {
                        ((OutputChannel)RouterChannel).UpdateSafeData(data);
                    }
                }

                // new XElement(inputElement) adds a copy of the built section. The saved file
                // holds a comment node and the root SafeData, with Inputs before Outputs.
                var xml = new XDocument(new XComment("Safe Recall Settings Data"),
                                        new XElement("SafeData", new XElement(inputElement),
                                                     new XElement(outputElement)));


                // Saving must finish before SaveFileToCurrentProject, which is given the same
                // path.
                xml.Save(SafeRecallFileName);
                //Save Safefile in Project folder - can be grabed by cloning
                SaveFileToCurrentProject(EcoProp.GalritraRecallSafeSettingFile, SafeRecallFileName);
            }
        }
        /// <summary>
        /// Loads the safe file into the channels, passing IsProjectChange unchanged to each
        /// StartupSafeData call. Any failure replaces the file with zeroed data and pushes zeros to
        /// every channel, including channels already loaded before the failure.
        /// </summary>
        public void SafeRecallOptions(bool IsProjectChange = false)
        {
            try
            {
                var xml = XDocument.Load(SafeRecallFileName);
                BaseObject RouterChannel;
                string elem;
                int inputs = 0, outputs = 0;
                if (xml.Root.Name == "SafeRecall")
                {
                    throw new FileNotFoundException();
                }
                foreach (XElement parent in xml.Root.Elements())
                {
                    foreach (XElement element in parent.Elements())
                    {
                        elem = parent.Name.ToString();

                        if (elem == "Inputs")
                        {
                            inputs++;
                            // Entries past MaxInputChannels are counted but not loaded. Names not
                            // found in ObjectNameMap are skipped rather than treated as errors.
                            if (inputs <= BaseObject.MaxInputChannels)
                            {
                                ObjectNameMap.TryGetValue(element.Name.ToString(), out RouterChannel);
                                if (RouterChannel != null)
                                {
                                    // Base64 text that fails to decode throws FormatException,
                                    // which also leads to the rebuild.
                                    var data = Convert.FromBase64String(element.Value);
                                    // Input data shorter than Max_Safe_data rejects the whole
                                    // file. Output data has no length check and is passed on as
                                    // decoded.
                                    if (data.Length < BaseObject.Max_Safe_data)
                                    {
                                        throw new FileNotFoundException();
                                    }
                                    ((InputChannel)RouterChannel).StartupSafeData(data, IsProjectChange);
                                }

                            }
                        }
                        else if (elem == "Outputs")
                        {
                            outputs++;
                            // Outputs are capped at output plus mix channels, the same count the
                            // rebuild writes.
                            if (outputs <= BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels)
                            {
                                ObjectNameMap.TryGetValue(element.Name.ToString(), out RouterChannel);
                                if (RouterChannel != null)
                                {
                                    var data = Convert.FromBase64String(element.Value);
                                    ((OutputChannel)RouterChannel).StartupSafeData(data, IsProjectChange);
                                }

                            }
                        }
                    }
                }
                // Counted entries include skipped and unknown names, and they must reach the input
                // and output channel counts.
                if ((inputs < BaseObject.MaxInputChannels) || (outputs < BaseObject.MaxOutputChannels))
                {
                    throw new FileNotFoundException();
                }
            }
            catch (Exception)
            {
                // Unlike the rebuild in SafeResetFunction, zeros go to talkback inputs too, and
                // StartupSafeData is called without the IsProjectChange flag.
                string temp;
                var inputElement = new XElement("Inputs");
                var data = new byte[BaseObject.Max_Safe_data];
                BaseObject RouterChannel;

                for (var lp = 0; lp < BaseObject.MaxInputChannels; lp++)
                {
                    temp = Convert.ToBase64String(data);
                    inputElement.Add(new XElement(BaseObject.SystemInputChannelNames[lp], temp));

                    ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[lp], out RouterChannel);
                    if (RouterChannel != null)
                    {
                        ((InputChannel)RouterChannel).StartupSafeData(data);
                    }
                }
                var outputElement = new XElement("Outputs");
                for (var lp = 0; lp < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; lp++)
                {
                    temp = Convert.ToBase64String(data);
                    outputElement.Add(new XElement(BaseObject.getSystemOutputChannelNames((ushort)lp), temp));

                    ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)lp), out RouterChannel);
                    if (RouterChannel != null)
                    {
                        ((OutputChannel)RouterChannel).StartupSafeData(data);
                    }
                }

                var xml = new XDocument(new XComment("Safe Recall Settings Data"),
                                        new XElement("SafeData", new XElement(inputElement),
                                                     new XElement(outputElement)));


                xml.Save(SafeRecallFileName);
                //Save Safefile in Project folder - can be grabed by cloning
                SaveFileToCurrentProject(EcoProp.GalritraRecallSafeSettingFile, SafeRecallFileName);
            }
        }

        /// <summary>
        /// Re-sends the current value of the given state variable to its subscribers without
        /// changing it; the ID must be in SvMap.
        /// </summary>
        private void SafeIndicationFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars sv;
            SvMap.TryGetValue(SvID, out sv);
            sv.NotifySubscriber();
        }

        /// <summary>
        /// Copy, safe and ripple modes exclude each other: each activation handler sets its own
        /// flag and clears the other two.
        /// </summary>
        private void SafeActivateFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CopyActive = false;
            SafeActive = true;
            RippleActive = false;

            StateVars sv;
            SvMap.TryGetValue(SvID, out sv);


            var data = (StateVarsBlock)sv;
        }


        /// <summary>
        /// Stores the block from the given state variable as SafeDataBlock and applies it to the
        /// channel named in DialogCallData. Byte 0 is 1 for an input or 0 for an output, and byte 1
        /// is the index into the system channel names. Any other byte 0 value returns after
        /// SafeDataBlock is set, with nothing sent.
        /// </summary>
        public void UpdateSafeData(StateVariableIDs.AudioDeviceIDs Data)
        {
            StateVars sv;
            SvMap.TryGetValue(Data, out sv);

            SafeDataBlock = (StateVarsBlock)sv;

            SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.DialogCallData, out sv);
            var temp = ((StateVarsBlock)sv);

            if (temp.Data[0] == 0x01)
            {
                // SafeChannel is a field, so the channel chosen here stays set after the call.
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[((ushort)temp.Data[1])], out SafeChannel);
                ((InputChannel)SafeChannel).UpdateSafeData(SafeDataBlock.Data);
                // Inputs that are Off only receive the data. All other inputs are also told to
                // toggle recall-safe and then update their state variables, through two spoofed
                // switch writes of 1 from this device, in that order.
                if (((InputChannel)SafeChannel).ChannelMode != InputChannel.ChannelModes.Off)
                {
                    var temp2 = new SpoofSwitch(SafeChannel);
                    temp2.SetServer(SafeChannel.Handle, (ushort)StateVariableIDs.InputChannelSvIds.RecallSafeToggle, Handle);
                    temp2.Data = 0x1;
                    temp2.SpoofData();
                    temp2.SendSpoof();
                    temp2.SetServer(SafeChannel.Handle, (ushort)StateVariableIDs.InputChannelSvIds.RecallSafeUpdateSvs, Handle);
                    temp2.Data = 0x1;
                    temp2.SpoofData();
                    temp2.SendSpoof();
                }
            }
            else if (temp.Data[0] == 0x0)
            {
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)temp.Data[1]), out SafeChannel);
                ((OutputChannel)SafeChannel).UpdateSafeData(SafeDataBlock.Data);
                // For outputs the same two writes are sent only when the bus width is non-zero.
                if (((OutputChannel)SafeChannel).BusWidthSv.Data != 0)
                {
                    var temp2 = new SpoofSwitch(SafeChannel);
                    temp2.SetServer(SafeChannel.Handle, (ushort)StateVariableIDs.OutputChannelSvIds.RecallSafeToggle, Handle);
                    temp2.Data = 0x1;
                    temp2.SpoofData();
                    temp2.SendSpoof();
                    temp2.SetServer(SafeChannel.Handle, (ushort)StateVariableIDs.OutputChannelSvIds.RecallSafeUpdateSvs, Handle);
                    temp2.Data = 0x1;
                    temp2.SpoofData();
                    temp2.SendSpoof();
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Copies the safe-assign switch into the shared AudioObject.UnSafeRecall flag: 0 clears it
        /// and any other value sets it. Both cases are logged to the console with the value.
        /// </summary>
        public void SafeAssignSw_Function(StateVariableIDs.AudioDeviceIDs Data)
        {
            StateVars sv;
            SvMap.TryGetValue(Data, out sv);

            SafeAssignSw = (StateVarsSwitch)sv;
            if (SafeAssignSw.Data == 0)
            {
                AudioObject.UnSafeRecall = false;
                Console.WriteLine("........................ UnSafeRecall False .......................SafeAssignSw_Function {0}",
                    SafeAssignSw.Data);
            }
            else
            {
                AudioObject.UnSafeRecall = true;
                Console.WriteLine("......................... UnSafeRecall True ......................SafeAssignSw_Function {0}",
                    SafeAssignSw.Data);
            }
        }

        /// <summary>
        /// Reads the same selector layout as UpdateSafeData: byte 0 is 1 for an input or 0 for an
        /// output, and byte 1 is the channel index. It then replaces InputCopy with a new copy
        /// frame for that channel. Any other byte 0 value keeps the previous InputCopy, although
        /// the mode flags have already been switched.
        /// </summary>
        private void CopyActivateFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CopyActive = true;
            SafeActive = false;
            RippleActive = false;

            StateVars sv;
            SvMap.TryGetValue(SvID, out sv);


            var temp = (StateVarsBlock)sv;
            bool IsInput;
            BaseObject obj;
            if (temp.Data[0] == 0x01)
            {
                IsInput = true;
                ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[((ushort)temp.Data[1])], out obj);
            }
            else if (temp.Data[0] == 0x0)
            {
                IsInput = false;
                ObjectNameMap.TryGetValue(BaseObject.getSystemOutputChannelNames((ushort)temp.Data[1]), out obj);
            }
            else
            {
                return;
            }

            if (InputCopy != null)
            {
                InputCopy = null;
            }
            InputCopy = new FrameSelectObj(this, obj, IsInput, FrameSelectObj.FrameType.Copy);
        }

        /// <summary>
        /// Creates the ripple parameters on first use and refreshes the mix channel count on every
        /// call. Byte 0 of the block selects the channel type: 0 means a mix (output) channel and
        /// any other value an input, whereas the copy and safe handlers accept only 0 and 1. A
        /// non-block variable or a block shorter than two bytes leaves the previous selection in
        /// place.
        /// </summary>
        private void CueRippleActivateFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            if (selectedRippleParams == null)
            {
                selectedRippleParams = new SelectedRippleParams();
            }
            selectedRippleParams.NumberOfMixChannels = BaseObject.MaxMixChannels;

            CopyActive = false;
            SafeActive = false;
            RippleActive = true;


            StateVars sv;
            SvMap.TryGetValue(SvID, out sv);


            if (sv is StateVarsBlock temp && temp.Data.Length > 1)
            {
                if (temp.Data[0] == 0) // OutputChannel
                {
                    selectedRippleParams.MyChannelType = StaticCueData.ChannelType.MixChannel;
                }
                else
                {
                    selectedRippleParams.MyChannelType = StaticCueData.ChannelType.InputChannel;
                }
                var channel = temp.Data[1];

                selectedRippleParams.SelectedChannelNo = channel;

                // Inputs get both stereo and link state. For outputs only the stereo state is set,
                // and IsSelectedChannelLinked keeps its last value.
                if (selectedRippleParams.MyChannelType == StaticCueData.ChannelType.InputChannel)
                {
                    selectedRippleParams.IsSelectedChannelStereo = TestChannelStereo(channel);
                    selectedRippleParams.IsSelectedChannelLinked = TestChannelLinked(channel);
                }
                else
                {
                    selectedRippleParams.IsSelectedChannelStereo = TestOutputChannelStereo(channel);
                }
            }
        }
 
        /// <summary>
        /// Answers a string request by asking selectedRippleParams for the matching data block and
        /// publishing it through the CueRippleData4Channel state variable. It relies on
        /// CueRippleActivateFunction having created selectedRippleParams. An empty or null request
        /// sends nothing.
        /// </summary>
        private void CueRippleChannelDataReqFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars sv;
            SvMap.TryGetValue(SvID, out sv);


            var svRequestString = sv as StateVarsString;

            if (!string.IsNullOrEmpty(svRequestString.Data))
            {
                var dataBlock = selectedRippleParams.GetSelectedItems4Channel(svRequestString.Data);

                StateVars sv2;
                SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.CueRippleData4Channel, out sv2);


                // The block is replaced, not merged, and subscribers are notified only when
                // CueRippleData4Channel exists as a block variable.
                if (sv2 is StateVarsBlock svBlock)
                {
                    svBlock.Data = dataBlock;
                    svBlock.NotifySubscriber();
                }
            }
        }

        private void CueRippleData4ChannelFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
        }

        private void CueRippleSelectedChannelsFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
        }

        

        /// <summary>
        /// Pastes the copied data onto the channel named ChannelNum, using InputCopy from
        /// CopyActivateFunction and CopyDataBlock from UpdateCopyData, so both must have run first.
        /// Nothing is pasted while CopyAssignSw holds 1 or when the name is unknown. Any exception
        /// is swallowed and only the method name is logged.
        /// </summary>
        public void PasteCopyFunction(string ChannelNum, bool InputOutput)
        {
            try
            {
                if (CopyAssignSw.Data == 0x1)
                {
                    return;
                }
                BaseObject obj = null;
                ObjectNameMap.TryGetValue(ChannelNum, out obj);
                if (obj != null)
                {
                    InputCopy.Paste(obj, InputOutput, CopyDataBlock);
                }
            }
            catch (Exception)
            {
                Logger.Write(string.Format("PasteCopyFunction"), ClassSettings.Default.ProcessName);
            }
        }

        /// <summary>
        /// Keeps a reference to the given state variable's block as CopyDataBlock for the next
        /// paste; a missing ID stores null.
        /// </summary>
        public void UpdateCopyData(StateVariableIDs.AudioDeviceIDs Data)
        {
            StateVars sv;
            SvMap.TryGetValue(Data, out sv);

            CopyDataBlock = (StateVarsBlock)sv;
        }

        #endregion
    }
}
