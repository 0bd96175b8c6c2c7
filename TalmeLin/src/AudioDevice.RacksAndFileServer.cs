/*
 * Routes user option, rack, shutdown and project-location state variable callbacks for the audio
 * device, and runs a TFTP file server over a shared server directory. The user option callbacks
 * copy a device-level value into every UserOptionButtonCtl and notify each one. The rack callbacks
 * decode packed flags or byte arrays to reset or assign sockets on channels and buses. An IO_Racks
 * XML file holding Rack_1 and Rack_2, each with Inputs and Outputs, is written in a fixed layout
 * and read back by a chain of forward-only XmlReader methods; each of them returns at the first
 * end element it meets. The static ServerDirectory, CurrentProjectLocnameKey, TX_IO_Racks and
 * IO_Rack_Upgrade values tie TFTP uploads to later rack reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;
using System.Xml;
using System.Windows.Controls.Primitives;
using DALRIVIK_Globals;
using Galritra.Objects;

using GalritraClassLib;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Tftp.Net;
using Microsoft.Win32;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// Copies the device's right fast VCA option into each button controller and notifies each
        /// one, then sets RightVcaPopoutGroupSv to 0x80 and notifies it, so subscribers see that
        /// group value after every change.
        /// </summary>
        private void FastVcaRight_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                // The byte cast keeps only the low byte of the device-level value.
                btnCtl.FastVcaRight_UserOptionSv.Data = (byte)this.FastVcaRightUserOptionSV.Data;
                btnCtl.FastVcaRight_UserOptionSv.NotifySubscriber();
            }
            this.RightVcaPopoutGroupSv.Data = 0x80;
            RightVcaPopoutGroupSv.NotifySubscriber();
        }
        /// <summary>
        /// Mirrors the large Waves option into every button controller's matching state variable
        /// and notifies each one, using the same copy-then-notify pattern as the other user option
        /// callbacks.
        /// </summary>
        private void WavesL_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.WavesLarge_UserOptionSv.Data = (byte)this.WavesLargeUserOptionSV.Data;
                btnCtl.WavesLarge_UserOptionSv.NotifySubscriber();
            }
        }
        /// <summary>
        /// Mirrors the small Waves option into every button controller and notifies each one.
        /// </summary>
        private void WavesS_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.WavesSmall_UserOptionSv.Data = (byte)this.WavesSmallUserOptionSV.Data;
                btnCtl.WavesSmall_UserOptionSv.NotifySubscriber();
            }
        }



        /// <summary>
        /// Mirrors the device's talk-to-bus option into every button controller and notifies each
        /// one.
        /// </summary>
        private void TalktoBus_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.TalktoBus_UserOptionSv.Data = (byte)this.TalktoBusUserOptionSv.Data;
                btnCtl.TalktoBus_UserOptionSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Mirrors the device's talk-to-buses option into every button controller and notifies each
        /// one.
        /// </summary>
        private void TalktoBuses_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.TalktoBuses_UserOptionSV.Data = (byte)this.TalktoBusesUserOptionSv.Data;
                btnCtl.TalktoBuses_UserOptionSV.NotifySubscriber();
            }
        }

        /// <summary>
        /// Mirrors the layer window option into each button controller; the device field and the
        /// controller field share the name LayerWnd_UserOptionSV, and this.LayerWnd_UserOptionSV is
        /// the source.
        /// </summary>
        private void LayerWnd_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.LayerWnd_UserOptionSV.Data = (byte)this.LayerWnd_UserOptionSV.Data;
                btnCtl.LayerWnd_UserOptionSV.NotifySubscriber();
            }
        }

        /// <summary>
        /// Copies the flip button option into each button controller, then also re-notifies the
        /// state variable that triggered this callback, looked up by SvID.
        /// </summary>
        private void FlipButton_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.FlipButton_UserOptionSV.Data = (byte)this.FlipButton_UserOptionSV.Data;
                btnCtl.FlipButton_UserOptionSV.NotifySubscriber();
            }
            StateVars stv;
            // SvID is expected to be registered in SvMap, because stv is notified right after the
            // lookup with no check.
            SvMap.TryGetValue(SvID, out stv);
            stv.NotifySubscriber();
        }
        /// <summary>
        /// Mirrors the Next option into every button controller and notifies each one.
        /// </summary>
        private void Next_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.Next_UserOptionSV.Data = (byte)this.Next_UserOptionSV.Data;
                btnCtl.Next_UserOptionSV.NotifySubscriber();
            }
        }

        /// <summary>
        /// Mirrors the Last option into every button controller and notifies each one.
        /// </summary>
        private void Last_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.Last_UserOptionSV.Data = (byte)this.Last_UserOptionSV.Data;
                btnCtl.Last_UserOptionSV.NotifySubscriber();
            }
        }


        private void GoTo_UserOptionFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
        }

        /// <summary>
        /// Re-notifies the subscribers of the state variable mapped to SVID and changes no data.
        /// </summary>
        private void MenuButtonFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SVID)
        {
            StateVars stv;
            SvMap.TryGetValue(SVID, out stv);
            stv.NotifySubscriber();
        }

        /// <summary>
        /// Re-notifies the subscribers of the state variable mapped to SVID and changes no data,
        /// the same as MenuButtonFunction.
        /// </summary>
        private void UserOptionEditWindowFunction(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SVID)
        {
            StateVars stv;
            SvMap.TryGetValue(SVID, out stv);
            stv.NotifySubscriber();
        }

        /// <summary>
        /// The frequency is stored before UpdateFpga is called, so the push sends the new value and
        /// not the previous one.
        /// </summary>
        public void AdjustOscFreq(ushort Freq)
        {
            LocalOscControl.Data = Freq;
            LocalOscControl.UpdateFpga();
        }

        /// <summary>
        /// Writes a default rack file from scratch: two racks, each with 64 inputs and 64 outputs.
        /// Rack_1 inputs use "Mic Slave" when HeadAmpConsoleMode is 2 and "Mic" otherwise, Rack_2
        /// inputs are always "Mic", and all outputs are "Line". Each socket element holds RealName,
        /// CustomName and SocketType in that order, which is the order ProcessCustomRackInputs and
        /// ProcessCustomRackOutputs read them in.
        /// </summary>
        private void CreateDefaultSlaveRacks(String FileName)
        {
            // Once an existing file is deleted, the following existence check passes, so each call
            // produces a fresh default file.
            if (File.Exists(FileName))
            {
                Console.WriteLine("Deleting Old {0}", FileName);
                File.Delete(FileName);
            }
            if (!File.Exists(FileName))
            {
                string socketmode = "Mic";

                if (HeadAmpConsoleMode == 2)
                {
                    socketmode = "Mic Slave";
                }
                XmlWriterSettings settings = new XmlWriterSettings();

                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;
                // Creates the projects folder at the root of the system drive; for example, a
                // system directory under C:\ gives C:\ combined with
                // EcoProp.GalritraProjectsLocation.
                if (!Directory.Exists(FileName))
                {
                    Directory.CreateDirectory(Path.Combine((new DirectoryInfo(Environment.SystemDirectory)).Root.ToString(), EcoProp.GalritraProjectsLocation));
                }
                // The writer emits UTF-8 with indentation, which the reader tolerates because it
                // ignores whitespace.
                XmlWriter writer = XmlWriter.Create(FileName, settings);
                writer.WriteStartElement("IO_Racks");
                writer.WriteStartElement("Rack_1");
                writer.WriteStartElement("Inputs");

                // For example, i = 0 gives Input_1 named "Ext In 1:1" and i = 63 gives Input_64
                // named "Ext In 1:64"; real and custom names start out identical.
                for (int i = 0; i < 64; i++)
                {
                    writer.WriteStartElement(string.Format("Input_{0}", i + 1));
                    writer.WriteElementString("RealName", string.Format("Ext In 1:{0}", i + 1));
                    writer.WriteElementString("CustomName", string.Format("Ext In 1:{0}", i + 1));
                    writer.WriteElementString("SocketType", socketmode);
                    writer.WriteEndElement();

                }
                writer.WriteEndElement();
                writer.WriteStartElement("Outputs");
                for (int i = 0; i < 64; i++)
                {
                    writer.WriteStartElement(string.Format("Output_{0}", i + 1));

                    writer.WriteElementString("RealName", string.Format("Ext Out 1:{0}", i + 1));
                    writer.WriteElementString("CustomName", string.Format("Ext Out 1:{0}", i + 1));
                    writer.WriteElementString("SocketType", "Line");

                    writer.WriteEndElement();

                }

                // The first call closes Outputs and the second closes Rack_1, so Rack_2 becomes a
                // sibling of Rack_1 under IO_Racks.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("Rack_2");
                writer.WriteStartElement("Inputs");
                for (int i = 0; i < 64; i++)
                {
                    writer.WriteStartElement(string.Format("Input_{0}", i + 1));

                    writer.WriteElementString("RealName", string.Format("Ext In 2:{0}", i + 1));
                    writer.WriteElementString("CustomName", string.Format("Ext In 2:{0}", i + 1));
                    writer.WriteElementString("SocketType", "Mic");

                    writer.WriteEndElement();

                }
                writer.WriteEndElement();
                writer.WriteStartElement("Outputs");
                for (int i = 0; i < 64; i++)
                {
                    writer.WriteStartElement(string.Format("Output_{0}", i + 1));

                    writer.WriteElementString("RealName", string.Format("Ext Out 2:{0}", i + 1));
                    writer.WriteElementString("CustomName", string.Format("Ext Out 2:{0}", i + 1));
                    writer.WriteElementString("SocketType", "Line");

                    writer.WriteEndElement();

                }
                // Closes, in order, the Rack_2 Outputs, Rack_2 itself and the IO_Racks root.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
        }


        /// <summary>
        /// Loads a rack file uploaded over TFTP as IO_Racks.txt into the current project folder. It
        /// runs only when both the .txt file and the project's IO_Racks.xml exist: the .txt
        /// replaces the .xml and is then parsed. With only the .txt present nothing changes. Any
        /// exception is written to the console.
        /// </summary>
        public void ReadNewCustomSlaveRacks()
        {
            string FileName = "";
            string FileNameNew = "";
            try
            {
                FileName = Path.Combine(AudioDevice.ServerDirectory, CurrentProjectLocnameKey);
                FileName = Path.Combine(FileName, "IO_Racks.xml");

                FileNameNew = Path.Combine(AudioDevice.ServerDirectory, CurrentProjectLocnameKey);
                FileNameNew = Path.Combine(FileNameNew, "IO_Racks.txt");
                // The old .xml is deleted before the move because File.Move fails when the
                // destination already exists. Moving the .txt away also lets a later IO_Racks.txt
                // upload pass the FileAlreadyExists check in server_OnWriteRequest.
                if (File.Exists(FileNameNew) && File.Exists(FileName))
                {
                    File.Delete(FileName);
                    File.Move(FileNameNew,FileName);
                    ReadCustomSlaveRacks(FileName);

                }

            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }       
        }
        /// <summary>
        /// Streams the file and passes the reader to ProcessCustomRack when it reaches a Rack_1
        /// element (IO_RackArray[0]) or a Rack_2 element (IO_RackArray[1]); other elements are
        /// passed over. A missing file does nothing. A parse exception is written to the console,
        /// and any rack after the failure point is not loaded.
        /// </summary>
        public void ReadCustomSlaveRacks(String FileName)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Ignoring whitespace matters here: the sub-parsers call Read() right after a start
            // tag and expect the next node to be the child element, not the indentation text that
            // CreateDefaultSlaveRacks writes.
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;

            if (File.Exists(FileName))
            {
                try
                {
                    XmlReader reader;
                    reader = XmlReader.Create(FileName, settings);
                    // Trace for Rack_1: ProcessCustomRack returns on </Rack_1> after the inputs
                    // parser stops on </Inputs> and the outputs parser stops on </Outputs>. The
                    // next Read() here then reaches <Rack_2>.
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (reader.Name == "Rack_1")
                                {
                                    ProcessCustomRack(reader, IO_RackArray[0]);

                                }
                                else if (reader.Name == "Rack_2")
                                {
                                    ProcessCustomRack(reader, IO_RackArray[1]);

                                }
                                break;

                            case XmlNodeType.EndElement:
                                break;
                            case XmlNodeType.XmlDeclaration:
                                break;
                        }
                    }
                    reader.Close();
                }
                catch (Exception exc)
                {
                    Console.WriteLine("{0}", exc);
                }
            }
        }
        /// <summary>
        /// InitCustomRack runs before any socket is set up on this rack. The loop then sends Inputs
        /// and Outputs to their parsers, and it returns at the first end element it sees itself,
        /// which for a well-formed file is the rack's closing tag.
        /// </summary>
        private void ProcessCustomRack(XmlReader Xmlreader, IORackControl RackController)
        {
            RackController.InitCustomRack();

            while (Xmlreader.Read())
            {

                switch (Xmlreader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Each parser leaves the reader on its own closing tag (</Inputs> or
                        // </Outputs>), so the next Read() in this loop moves on to the sibling
                        // section or to the rack end.
                        if (Xmlreader.Name == "Inputs")
                        {
                            ProcessCustomRackInputs(Xmlreader, RackController);
                        }
                        else if (Xmlreader.Name == "Outputs")
                        {
                            ProcessCustomRackOutputs(Xmlreader, RackController);
                        }
                        break;
                    case XmlNodeType.EndElement: 
                        return;
                    case XmlNodeType.XmlDeclaration:
                        break;
                }

            }

        }
        /// <summary>
        /// Reads each Input_n in document order and gives it the next index, starting at 0. The
        /// index comes from position, not from the number in the element name, so an Input_5 placed
        /// first becomes socket 0.
        /// </summary>
        private void ProcessCustomRackInputs(XmlReader Xmlreader, IORackControl RackController)
        {
            int count = 0;
            while (Xmlreader.Read())
            {

                switch (Xmlreader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Compares the first six characters of the element name with "Input_", so
                        // any name with that prefix is accepted.
                        if (String.Compare(Xmlreader.Name, 0, "Input_", 0, 6) == 0)
                        {
                            // Moves from the Input_n start tag to its first child. Each
                            // ReadElementContentAsString then reads one child element and moves
                            // past it, without checking its name, so the children must appear in
                            // the order RealName, CustomName, SocketType.
                            Xmlreader.Read();
                            string RealName = Xmlreader.ReadElementContentAsString();
                            string CustomName = Xmlreader.ReadElementContentAsString();
                            string SocketType = Xmlreader.ReadElementContentAsString();
                            RackController.SetupInputSocket(count, RealName, CustomName, SocketType);
                            // After the third read the reader sits on </Input_n>, and the loop's
                            // next Read() moves past it. The first end element the switch sees is
                            // therefore </Inputs>.
                            count++;

                        }

                        break;
                    case XmlNodeType.EndElement:
                        return;
                    case XmlNodeType.XmlDeclaration:
                        break;
                }

            }



        }
        /// <summary>
        /// Reads Output_n elements in document order into output sockets indexed from 0, using the
        /// same traversal as ProcessCustomRackInputs.
        /// </summary>
        private void ProcessCustomRackOutputs(XmlReader Xmlreader, IORackControl RackController)
        {
            int count = 0;
            while (Xmlreader.Read())
            {

                switch (Xmlreader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Only six characters are compared, so the test matches the prefix
                        // "Output" and does not check for the underscore.
                        if (String.Compare(Xmlreader.Name, 0, "Output_", 0, 6) == 0)
                        {
                            Xmlreader.Read();
                            string RealName = Xmlreader.ReadElementContentAsString();
                            string CustomName = Xmlreader.ReadElementContentAsString();
                            string SocketType = Xmlreader.ReadElementContentAsString();
                            RackController.SetupOutputSocket(count, RealName, CustomName, SocketType);
                            count++;

                        }

                        break;
                    case XmlNodeType.EndElement: 
                        return;
                    case XmlNodeType.XmlDeclaration:
                        break;
                }

            }

        }
        /// <summary>
        /// Decodes ClearRackInputAssignSv.Data. The low 8 bits are the TabMode, bit 0x100 resets
        /// input channels MinInputChannels to MaxInputChannels-1, and bit 0x200 resets output buses
        /// 0 to MaxOutputChannels-1. For example, 0x305 resets both groups with TabMode 5, and
        /// 0x005 resets nothing. Every reset passes patch value 0.
        /// </summary>
        private void ProcessClearInputRack_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            ushort SendMixerFlag = (ushort)(ClearRackInputAssignSv.Data & 0x100);
            ushort IgnoreBussesFlag = (ushort)(ClearRackInputAssignSv.Data & 0x200);
            TabMode SourceModeFlag = (TabMode)(ClearRackInputAssignSv.Data & 0xff);

            if (SendMixerFlag != 0)
            {
                for (int i = MinInputChannels; i < MaxInputChannels; i++)
                {
                    InputChannelArray[i].ResetRackInputAssignments(SourceModeFlag, (InputAudioPatch)0);
                }  
            }
            if (IgnoreBussesFlag != 0)
            {
                for (int i = 0; i < MaxOutputChannels; i++)
                {
                    OutputBusArray[i].ResetRackInputAssignments(SourceModeFlag, (InputAudioPatch)0);
                }

            }     

        }       
        /// <summary>
        /// Decodes ClearRackOutputAssignSv.Data with the same layout as the input version. Bit
        /// 0x100 resets the input channels' output assignments. Bit 0x200 resets, in order, the
        /// output buses, every LCR entry and every monitor bus.
        /// </summary>
        private void ProcessClearOutputRack_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            ushort SendMixerFlag = (ushort)(ClearRackOutputAssignSv.Data & 0x100);
            ushort IgnoreBussesFlag = (ushort)(ClearRackOutputAssignSv.Data & 0x200);
            TabMode SourceModeFlag = (TabMode)(ClearRackOutputAssignSv.Data & 0xff);

            if (SendMixerFlag != 0)
            {
                for (int i = MinInputChannels; i < MaxInputChannels; i++)
                {
                    InputChannelArray[i].ResetRackOutputAssignments(SourceModeFlag, (OutputAudioPatch)0);
                }

            }
            if (IgnoreBussesFlag != 0)
            {
                for (int i = 0; i < MaxOutputChannels; i++)
                {
                    OutputBusArray[i].ResetRackOutputAssignments(SourceModeFlag, (OutputAudioPatch)0);
                }

            }
            if (IgnoreBussesFlag != 0)
            {
                for (int i = 0; i < LcrArray.Length; i++)
                {
                    LcrArray[i].ResetRackOutputAssignments(SourceModeFlag, (OutputAudioPatch)0);
                }
                for (int i = 0; i < MonitorBusArray.Length; i++)
                {
                    MonitorBusArray[i].ResetRackOutputAssignments(SourceModeFlag, (OutputAudioPatch)0);
                }

            }          
        }
        /// <summary>
        /// Unpacks AssignSocketRangeSv.Data. Byte 0 is the mode (0 targets input channels, anything
        /// else targets output buses), byte 1 is the TabMode, byte 2 is the socket source, bit 0 of
        /// byte 3 is the increment flag, bytes 4-5 are a big-endian count, byte 6 is the first DND
        /// number and byte 7 is the levels offset. From byte 9 on there is one target channel or
        /// bus index per socket.
        /// </summary>
        private void ProcessAssignSocketRange_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            bool incrementdnd = false;
            byte mode = this.AssignSocketRangeSv.Data[0];
            TabMode SourceMode = (TabMode)this.AssignSocketRangeSv.Data[1];
            SocketSourceType socketsource = (SocketSourceType)this.AssignSocketRangeSv.Data[2];
            byte dndflags = this.AssignSocketRangeSv.Data[3];
            byte levelsOffset = AssignSocketRangeSv.Data[7];
            if ((dndflags & 0x01) == 1)
            {
                incrementdnd = true;
            }

            // Big-endian count; for example, Data[4] = 0x01 and Data[5] = 0x02 give 258.
            ushort SocketCount = (ushort)(this.AssignSocketRangeSv.Data[4] << 8);
            SocketCount |= this.AssignSocketRangeSv.Data[5];
            byte FirstDND = this.AssignSocketRangeSv.Data[6];
            byte PatchchsOffset = AssignSocketRangeSv.Data[8];
            // A range starting at DND 1 while no IO_Racks.txt upload is pending raises
            // IO_Rack_Upgrade, the same flag that transfer_OnFinished sets.
            if (FirstDND == 1 && AudioDevice.TX_IO_Racks == false)
            {
                IO_Rack_Upgrade = true;
            }
            // Without the increment flag, an ASSIGN_DND request carrying a count of 56 is resized
            // to levelsOffset - FirstDND; for example, 40 - 8 gives 32. The byte cast wraps when
            // the offset is smaller (8 - 40 gives 224). Both console-type branches apply the same
            // rule.
            if (incrementdnd == false)
            {
                if (DALRIVIK_Consoletype == eDALRIVIK_ConsoleType.MegaComms)
                {
                    if (SourceMode == TabMode.ASSIGN_DND)
                    {
                        if (SocketCount == 56)
                        {
                            SocketCount = (byte)(levelsOffset - FirstDND);
                        }


                    }
                }
                else
                {
                    if (SourceMode == TabMode.ASSIGN_DND)
                    {
                        if (SocketCount == 56)
                        {
                            SocketCount = (byte)(levelsOffset - FirstDND);
                        }
                    }
                }
            }
            // Data must hold at least 9 + SocketCount bytes, or Array.Copy throws an
            // ArgumentException.
            byte[] source = new byte[SocketCount];
            Array.Copy(this.AssignSocketRangeSv.Data, 9, source, 0, SocketCount);


            if (mode == 0)
            {
                // Entries at or above the array length are skipped without advancing FirstDND. A
                // value of 255 is inside the range only when the array has more than 255 entries;
                // in that case it advances FirstDND without assigning anything. For example,
                // source {3, 200, 5} with FirstDND 10 and 64 channels gives channel 3 DND 10 and
                // channel 5 DND 11.
                for (int i = 0; i < SocketCount; i++)
                {
                    if (source[i] < InputChannelArray.Length)
                    {
                        if (source[i] != 255)
                        {
                            InputChannelArray[source[i]].RemoteSocketAssignment(socketsource, SourceMode, FirstDND, incrementdnd);
                        }
                        // FirstDND is a byte, so it wraps from 255 back to 0.
                        FirstDND++;
                    }


                }
            }
            else
            {
                // The bus path uses the same index rules as the channel path but does not pass the
                // increment flag on.
                for (int i = 0; i < SocketCount; i++)
                {
                    if (source[i] < OutputBusArray.Length)
                    {
                        if (source[i] != 255)
                        {

                            OutputBusArray[source[i]].RemoteSocketAssignment(socketsource, SourceMode, FirstDND);
                        }
                        FirstDND++;
                    }

                }
            }


        }

        /// <summary>
        /// 0xFFFF auto-nulls both racks by calling ProcessMicAutoNull(1). Otherwise the low byte is
        /// a 1-based socket on rack 0 and the high byte a 1-based socket on rack 1, with 0 meaning
        /// none. For example, 0x0305 re-nulls socket index 4 on rack 0 and socket index 2 on rack
        /// 1.
        /// </summary>
        private void MicAutoNull_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            if (MicAutoNullSv.Data == 0xffff)
            {
                IO_RackArray[0].ProcessMicAutoNull(1);
                IO_RackArray[1].ProcessMicAutoNull(1);
            }
            else
            {
                byte rack0 = (byte)(MicAutoNullSv.Data & 0xff);
                byte rack1 = (byte)((MicAutoNullSv.Data & 0xff00) >> 8);

                if (rack0 != 0)
                {
                    IO_RackArray[0].ProcessRenullSingleMicAutoNull((byte)(rack0 - 1));
                }
                if (rack1 != 0)
                {
                    IO_RackArray[1].ProcessRenullSingleMicAutoNull((byte)(rack1 - 1));
                }

            }
        }

        /// <summary>
        /// Subscribers are notified first, then the low byte of the value is applied to both racks.
        /// </summary>
        private void MicTracking_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            MicTrackingSv.NotifySubscriber();
            IO_RackArray[0].ProcessMicTracking((byte)MicTrackingSv.Data);
            IO_RackArray[1].ProcessMicTracking((byte)MicTrackingSv.Data);
        }
        /// <summary>
        /// Perform a shutdown if the confirmation value is sent to the power off StateVariable
        /// </summary>
        /// <param name="SvID"></param>
		private void CmdShutdownConfirm_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            // The state variable must be a StateVarsSwitch for the cast below to succeed.
            StateVars stv = getSV(SvID);

            // Only the value 80 starts the shutdown path. Every other value still reaches the
            // notification at the end.
            if (((StateVarsSwitch)stv).Data == (byte)80)
            {
                Logger.Write("Audio sent Power Off Mute", "General");
                this.AllMute();
                // When TestShutDown returns false, the console is still muted but the machine
                // stays on.
                if (BaseObject.TestShutDown())
                {
                    Logger.Write("Audio is shutting down now...");
                    
                    // shutdown spotify if running

                    Process[] spotifyProc = Process.GetProcessesByName("spotify");
                    // Kills every process found with that name before the delay and the shutdown.
                    foreach (var item in spotifyProc)
                    {
                        item.Kill();
                    }

                    // Give audio a 5 second delay to mute everything down before shutting down
                    System.Threading.Thread.Sleep(5000);
                    // The 5 second Sleep blocks the thread running this callback. The Windows
                    // shutdown arguments "/s /t 0" then power off with a zero-second timeout.
                    Process.Start("shutdown", "/s /t 0");
                }
            }
            // Subscribers are notified whether or not a shutdown was requested.
            stv.NotifySubscriber();
        }
        private void ProcessWaves_Function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Console.WriteLine(string.Format("ProcessWaves_Function {0}", MicTrackingSv.Data));
            // Re-notifies the ProcessWavesSv subscribers and changes no data.
            ProcessWavesSv.NotifySubscriber();

        }
        /// <summary>
        /// Finds the local network interface named by a registry value and records its IPv4 address
        /// and MAC. An interface qualifies when it supports IPv4, uses DHCP without an automatic
        /// private address, and is Ethernet or Wi-Fi. The registry value is compared with the
        /// interface name, case-insensitively, not with an address. If several addresses match, the
        /// last one wins. A missing value leaves BridgeAddressString null, so nothing matches and
        /// the server fields keep their earlier values.
        /// </summary>
        public void getServerInfo()
        {
            BridgeAddressString = "";
            try
            {
                RegistryKey regKey;

                // The key under the current user hive is opened writable.
                if ((regKey = Registry.CurrentUser.OpenSubKey(DALRIVIK_Strings.STR_DALRIVIK_InfoKey, true)) != null)
                {
                    BridgeAddressString = (string)regKey.GetValue(STR_DALRIVIK_BridgeAddress);
                }
                regKey.Close();
            }
            catch (Exception exc)
            {
                Console.WriteLine("ex", exc);
            }
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {

                if (netInterface.Supports(NetworkInterfaceComponent.IPv4))
                {
                    IPv4InterfaceProperties props = netInterface.GetIPProperties().GetIPv4Properties();
                    if (props == null)
                    {
                        Console.WriteLine("No IPv4 information is available for this interface.\n");
                    }
                    else if (props.IsDhcpEnabled && !props.IsAutomaticPrivateAddressingActive)
                    {
                        if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet || netInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                        {
                            foreach (UnicastIPAddressInformation ip in netInterface.GetIPProperties().UnicastAddresses)
                            {
                                if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                {
                                    if (netInterface.Name.ToLower() == BridgeAddressString?.ToLower())
                                    {
                                        Console.WriteLine(ip.Address.ToString());
                                        serverIP = ip.Address;
                                        serverIPStr = ip.Address.ToString();
                                        // Formats the MAC as colon-separated uppercase hex pairs;
                                        // for example, bytes 00 1A 2B give "00:1A:2B".
                                        serverMAC = string.Join(":", netInterface.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")).ToArray());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the server interface details, sets the shared ServerDirectory and creates the TFTP
        /// server with its read and write handlers. Failures are logged and not rethrown.
        /// </summary>
        public void InitFtpServer()
        {
            try
            {
                getServerInfo();
                // Both request handlers combine client filenames with ServerDirectory, and
                // IsInsideServerDirectory takes it as its root, so it must be set before requests
                // arrive.
                ServerDirectory = "C:\\Galritra\\GalritraProjects";

                TFTP_Server = new TftpServer();
                TFTP_Server.OnReadRequest += new TftpServerEventHandler(server_OnReadRequest);
                TFTP_Server.OnWriteRequest += new TftpServerEventHandler(server_OnWriteRequest);
            }
            catch (System.Exception ex)
            {
                Logger.Write(string.Format("Exception: {0}", ex.Message));
            }
        }
        /// <summary>
        /// Handles a new active project location string. Subscribers are notified first. An empty
        /// string or a value equal to the current location returns with no file work. On a change
        /// the location is recorded, the rack file is synchronised when MegaCommsConsoleMode is 2,
        /// user files are moved and the rack client is told to refresh. The location is stored
        /// before any file work, so after an exception a repeat of the same value is ignored.
        /// </summary>
        private void ProcessActiveProjectLocation(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars targetSV;
            StateVarsString newSV;
            string path = "";
            string path1 = "";
            SvMap.TryGetValue(SvID, out targetSV);
            targetSV.NotifySubscriber();
            newSV = (StateVarsString)targetSV;

            if (newSV.Data == "")
            {
                return;
            }

            if (CurrentProjectLoc != newSV.Data)
            {

                Console.WriteLine("New Process ActiveProjectLocation " + newSV.Data);
                //GET the new GalritraProjects Folder
                CurrentProjectLoc = newSV.Data;
                CurrentProjectLocnameKey = CurrentProjectLoc;

                try
                {
                    if (MegaCommsConsoleMode == 2)
                    {


                        path = Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                        path = Path.Combine(path, "IO_Racks.xml");

                        // The project copy wins: it is loaded, and it replaces the server-level
                        // IO_Racks.xml only when a server-level copy already exists.
                        if (File.Exists(path))
                        {
                            Console.WriteLine("Trying to load IO Rack Console {0}", path);
                            ReadCustomSlaveRacks(path);

                            path1 = Path.Combine(ServerDirectory, "IO_Racks.xml");
                            if (File.Exists(path1))
                            {
                                File.Delete(path1);
                                File.Copy(path, path1);
                            }
                        }
                        else
                        {

                            // Without a project copy, the server-level file seeds the project
                            // folder. File.Copy does not overwrite here, and it needs the project
                            // folder to exist.
                            path = Path.Combine(ServerDirectory, "IO_Racks.xml");
                            if (File.Exists(path))
                            {
                                path1 = Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                                path1 = Path.Combine(path1, "IO_Racks.xml");
                                File.Copy(path, path1);
                            }


                        }

                    }


                    MoveUserFiles();
                    MainWindow.AudioClientThread.GoRacks();

                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e);
                }
            }
        }
        /// <summary>
        /// Syncs each user settings file between the current project folder and the server
        /// directory. A project copy replaces the server-level copy, but only where a server-level
        /// copy already exists; a file found only at server level is copied into the project. For
        /// example, a file present only in the project is left alone. After the sync, user options
        /// are updated and recalled.
        /// </summary>
        public void MoveUserFiles()
        {
            string path = "";
            string path1 = "";

            List<string> MyList = UserSettingsFolder.ListOfFileNames;

            path = Path.Combine(ServerDirectory, CurrentProjectLocnameKey);

            foreach (string filename in MyList)
            {

                if (File.Exists(Path.Combine(path, filename)))
                {
                    path1 = Path.Combine(ServerDirectory, filename);
                    if (File.Exists(path1))
                    {
                        File.Delete(path1);
                        File.Copy(Path.Combine(path, filename), path1);
                    }
                }
                else if (File.Exists(Path.Combine(ServerDirectory, filename)))
                {
                    path1 = Path.Combine(ServerDirectory, CurrentProjectLocnameKey);  //Project Folder
                    path1 = Path.Combine(path1, filename); // Copy to Project Folder


                    File.Copy(Path.Combine(ServerDirectory, filename), path1);
                }

            }
            UserOptions.UpdateAllUserOptions();
            SafeRecallOptions(true);
            
        }
        /// <summary>
        /// Copies the file named by the second parameter into the current project folder under
        /// filename, overwriting any existing copy.
        /// </summary>
        public void SaveFileToCurrentProject(string filename, string entiredestinationfilename)
        {
            string path = Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
            path = Path.Combine(path, filename);
            File.Copy(entiredestinationfilename, path, true);
        }
        /// <summary>
        /// Picks a target path by filename, compared case-insensitively. IO_Racks.txt goes to the
        /// current project folder and sets TX_IO_Racks when no such file exists there yet.
        /// RouterMap.txt or .xml goes to the server directory, with any old copy deleted so the
        /// upload can replace it. Any other name clears TX_IO_Racks and must resolve inside the
        /// server directory. An existing target file is rejected.
        /// </summary>
        private static void server_OnWriteRequest(ITftpTransfer transfer, System.Net.EndPoint client)
        {
            string path = "";
            try
            {
                if (transfer.Filename.ToLower() == "IO_Racks.txt".ToLower())
                {
                    path = Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                    path = Path.Combine(path, transfer.Filename);
                    if (!File.Exists(path))
                    {
                        TX_IO_Racks = true;
                    }
                }
                else if ((transfer.Filename.ToLower() == "RouterMap.txt".ToLower()) ||
                         (transfer.Filename.ToLower() == "RouterMap.xml".ToLower()))
                {
                    path = AudioDevice.ServerDirectory;
                    path = Path.Combine(path, transfer.Filename);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                else
                {

                    AudioDevice.TX_IO_Racks = false;
                    path = Path.Combine(AudioDevice.ServerDirectory, transfer.Filename);
                    if (!IsInsideServerDirectory(Path.GetFullPath(path)))
                    {
                        CancelTransfer(transfer, TftpErrorPacket.AccessViolation);
                        return;
                    }
                }
               
                // An IO_Racks.txt still in the project folder is refused here. FileMode.CreateNew
                // also throws if the file appears between this check and the open; that exception
                // is caught and logged below.
                if (File.Exists(path))
                {
                    CancelTransfer(transfer, TftpErrorPacket.FileAlreadyExists);
                }
                else
                {

                    OutputTransferStatus(transfer, "Accepting write request from " + client);

                    StartTransfer(transfer, new FileStream(path, FileMode.CreateNew));
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Serves a file from the server directory. Paths that resolve outside it get
        /// AccessViolation and missing files get FileNotFound. The file is opened read-only with
        /// FileShare.Read, so several clients can read it at once.
        /// </summary>
        private static void server_OnReadRequest(ITftpTransfer transfer, System.Net.EndPoint client)
        {
            try
            {
                FileInfo file = new FileInfo(Path.Combine(AudioDevice.ServerDirectory, transfer.Filename));

                // Ensure we don't reveal files outside the directory by going
                // up the directory
                if (!IsInsideServerDirectory(file.FullName))
                {
                    CancelTransfer(transfer, TftpErrorPacket.AccessViolation);
                }
                else if (!file.Exists)
                {
                    CancelTransfer(transfer, TftpErrorPacket.FileNotFound);
                }
                else
                {
                    OutputTransferStatus(transfer, "Accepting request from " + client);

                    StartTransfer(transfer, new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read));
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Normalises the root to end with exactly one separator and tests the prefix
        /// case-insensitively. With root C:\Galritra\GalritraProjects\, the name "..\x" resolves to
        /// C:\Galritra\x and fails. The trailing separator also stops a sibling folder such as
        /// GalritraProjectsOld from matching. An empty ServerDirectory falls back to the current
        /// directory.
        /// </summary>
        private static bool IsInsideServerDirectory(string fullPath)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(AudioDevice.ServerDirectory) ? "." : AudioDevice.ServerDirectory)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// The progress, error and finish handlers are attached before Start, so events raised as
        /// soon as the transfer begins are not missed.
        /// </summary>
        private static void StartTransfer(ITftpTransfer transfer, Stream stream)
        {
            transfer.OnProgress += new TftpProgressHandler(transfer_OnProgress);
            transfer.OnError += new TftpErrorHandler(transfer_OnError);
            transfer.OnFinished += new TftpEventHandler(transfer_OnFinished);

            transfer.Start(stream);
        }
       /// <summary>
       /// The reason is logged before the transfer is cancelled with that error packet.
       /// </summary>
       private static void CancelTransfer(ITftpTransfer transfer, TftpErrorPacket reason)
        {
            OutputTransferStatus(transfer, "Cancelling transfer: " + reason.ErrorMessage);
            transfer.Cancel(reason);
        }
        static void transfer_OnError(ITftpTransfer transfer, TftpTransferError error)
        {
            OutputTransferStatus(transfer, "Error: " + error);
        }
        /// <summary>
        /// TX_IO_Racks is one static flag shared by all transfers. It is set by an IO_Racks.txt
        /// write request and cleared by a write of any other name except RouterMap, so whichever
        /// transfer finishes while it is set raises IO_Rack_Upgrade.
        /// </summary>
        static void transfer_OnFinished(ITftpTransfer transfer)
        {
            OutputTransferStatus(transfer, "Finished");
            if (TX_IO_Racks)
            {
                Console.WriteLine("Trigger New Rack Data");
                IO_Rack_Upgrade = true;
            }

        }

        static void transfer_OnProgress(ITftpTransfer transfer, TftpTransferProgress progress)
        {
            OutputTransferStatus(transfer, "Progress " + progress);
        }
       /// <summary>
       /// Console lines are prefixed with the transfer's filename, such as "[IO_Racks.txt]
       /// Finished".
       /// </summary>
       private static void OutputTransferStatus(ITftpTransfer transfer, string message)
        {
            Console.WriteLine("[" + transfer.Filename + "] " + message);
        }
        /// <summary>
        /// A popout group of 255 sets the left fast VCA option to 0 on every button controller and
        /// on the device-level value. Any other group sets each controller's option to 1 and leaves
        /// the device-level value as it was. Each controller is then notified, followed by the
        /// popout group state variable itself.
        /// </summary>
        private void ProcessLeftVcaPopoutGroupSv_function(StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
                Console.WriteLine("ProcessLeftVcaPopoutGroupSv_function {0}", LeftVcaPopoutGroupSv.Data);
                if (LeftVcaPopoutGroupSv.Data == 255)
                {
                    foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
                    {
                        btnCtl.FastVcaLeft_UserOptionSv.Data = (byte)0;
                    }
                    this.FastVcaLeftUserOptionSV.Data = (byte)0;
                }
                else
                {
                // Enable Pop-out option on all User Option Scribbles
                foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
                    {
                        btnCtl.FastVcaLeft_UserOptionSv.Data = (byte)1;
                    }
                }

            foreach (UserOptionButtonCtl btnCtl in this.UserOptionControllerObj)
            {
                btnCtl.FastVcaLeft_UserOptionSv.NotifySubscriber();
            }

            LeftVcaPopoutGroupSv.NotifySubscriber();
        }

    }

}
