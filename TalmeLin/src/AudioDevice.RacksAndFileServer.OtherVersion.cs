namespace TalmeLin {
    using System;
    using System.Linq;

    /// <summary>
    /// Class implementing a Audio Model.
    /// </summary>
    public partial class AudioDevice
    {
        /// <summary>
        /// Generate Default Values for Save and Recall
        /// </summary>
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (var item in SvMap)
                {
                Galritra.Objects.StateVars sv = item.Value;
                if (sv.DefaultsResetable == true)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)item.Key, sv);
                }
            }
        }

        /// <summary>
        /// SvID must be in SvMap and hold a StateVarsSwitch, or the cast or the Data access throws.
        /// The user option is stored before subscribers are told.
        /// </summary>
        private void UpdateMeterUserOptions(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Galritra.Objects.StateVars sv;
            SvMap.TryGetValue(SvID, out sv);                        
            UserOptions.UpdateSingleUserOption((ushort)SvID, ((Galritra.Objects.StateVarsSwitch)sv).Data, false);
            sv.NotifySubscriber();
        }

        /// <summary>
        /// Names match exactly and case-sensitively. Unknown names are ignored. This only ever sets
        /// a surface to 1 and never clears one.
        /// </summary>
        public void UpdatePipeSvs(string PipeName)
        {
            switch (PipeName)
            {
                case "leftmastersurface":
                    LeftMasterSurface.SetAndNotify((byte)1);
                    break;
                case "leftslavesurface":
                    LeftSlaveSurface.SetAndNotify((byte)1);
                    break;
                case "rightmastersurface":
                    RightMasterSurface.SetAndNotify((byte)1);
                    break;
                case "rightslavesurface":
                    RightSlaveSurface.SetAndNotify((byte)1);
                    break;
                case "centremastersurface":
                    CentreMasterSurface.SetAndNotify((byte)1);
                    break;
                case "centreslavesurface":
                    CentreSlaveSurface.SetAndNotify((byte)1);
                    break;
                case "remotesurface":
                    RemoteSurface.SetAndNotify((byte)1);
                    break;
                case "autosurface":
                    AutoSurface.SetAndNotify((byte)1);
                    break;
                case "Sammastersurface":
                    SamMasterSurface.SetAndNotify((byte)1);
                    break;
                case "samslavesurface":
                    SamSlaveSurface.SetAndNotify((byte)1);
                    break;
            }
        }

        public void CheckGlobalDelays(float Data)
        {
            // Without an FX controller the delay check is skipped.
            if (FxController != null)
            {
                FxController.CheckGlobalDelay(Data);
            }
        }

        private void FXWindow_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            // Each controller keeps its own copy of the option, so the value is copied and
            // notified per controller. An empty list does nothing.
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.FXWindow_UserOptionSv.Data = FxWindowUserOptionSV.Data;
                UserOptionButtonCtl.FXWindow_UserOptionSv.NotifySubscriber();                
            }            
        }

        private void FastVcaLeft_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.FastVcaLeft_UserOptionSv.Data = FastVcaLeftUserOptionSV.Data;
                UserOptionButtonCtl.FastVcaLeft_UserOptionSv.NotifySubscriber();                
            }
            // The popout group is rewritten and announced on every call, whatever the option
            // value.
            LeftVcaPopoutGroupSv.Data = 128;
            LeftVcaPopoutGroupSv.NotifySubscriber();
        }

        private void FastVcaRight_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.FastVcaRight_UserOptionSv.Data = FastVcaRightUserOptionSV.Data;
                UserOptionButtonCtl.FastVcaRight_UserOptionSv.NotifySubscriber();                
            }
            RightVcaPopoutGroupSv.Data = 128;
            RightVcaPopoutGroupSv.NotifySubscriber();
        }

        private void WavesL_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.WavesLarge_UserOptionSv.Data = WavesLargeUserOptionSV.Data;
                UserOptionButtonCtl.WavesLarge_UserOptionSv.NotifySubscriber();                
            }
        }

        private void WavesS_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {            
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.WavesSmall_UserOptionSv.Data = WavesSmallUserOptionSV.Data;
                UserOptionButtonCtl.WavesSmall_UserOptionSv.NotifySubscriber();                
            }
        }

        private void TalktoBus_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.TalktoBus_UserOptionSv.Data = TalktoBusUserOptionSv.Data;
                UserOptionButtonCtl.TalktoBus_UserOptionSv.NotifySubscriber();                
            }            
        }

        private void TalktoBuses_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.TalktoBuses_UserOptionSV.Data = TalktoBusesUserOptionSv.Data;
                UserOptionButtonCtl.TalktoBuses_UserOptionSV.NotifySubscriber();                
            }            
        }

        private void LayerWnd_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.LayerWnd_UserOptionSV.Data = LayerWnd_UserOptionSV.Data;
                UserOptionButtonCtl.LayerWnd_UserOptionSV.NotifySubscriber();                
            }            
        }



                
        private void FlipButton_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {            
            // update the list
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.FlipButton_UserOptionSV.Data = FlipButton_UserOptionSV.Data;
                UserOptionButtonCtl.FlipButton_UserOptionSV.NotifySubscriber();                
            }

            // Update the Local Window
            Galritra.Objects.StateVars sv;
            // SvID must be in SvMap. A missing ID leaves sv null and the notify throws.
            SvMap.TryGetValue(SvID, out sv);
            sv.NotifySubscriber();            
        }

        private void Next_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.Next_UserOptionSV.Data = Next_UserOptionSV.Data;
                UserOptionButtonCtl.Next_UserOptionSV.NotifySubscriber();                
            }
        }

        private void Last_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {                        
            foreach (var UserOptionButtonCtl in UserOptionControllerObj)
            {
                UserOptionButtonCtl.Last_UserOptionSV.Data = Last_UserOptionSV.Data;
                UserOptionButtonCtl.Last_UserOptionSV.NotifySubscriber();                
            }
        }

        private void GoTo_UserOptionFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            
        }

        private void MenuButtonFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SVID)
        {
            Galritra.Objects.StateVars sv;
            // SvID must be in SvMap, or the notify throws.
            SvMap.TryGetValue(SVID, out sv);
            sv.NotifySubscriber();
            
        }

        
        private void UserOptionEditWindowFunction(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SVID)
        {
            Galritra.Objects.StateVars sv;
            SvMap.TryGetValue(SVID, out sv);
            sv.NotifySubscriber();

        }

        public void AdjustOscFreq(ushort Freq)
        {
            // Data is set before UpdateFpga, so the value pushed is the new frequency.
            LocalOscControl.Data = Freq;
            LocalOscControl.UpdateFpga();
        }

        /// <summary>
        /// Any existing file is deleted first, so the default layout is always rewritten. Each of
        /// the two racks gets 64 inputs and 64 outputs with one-based names such as "Ext In 1:1".
        /// Element names and child order must match what ProcessCustomRack reads.
        /// </summary>
        private void CreateDefaultSlaveRacks(string FileName)
        {
            if (System.IO.File.Exists(FileName))
            {
                System.Console.WriteLine("Deleting Old {0}", FileName);
                System.IO.File.Delete(FileName);
            }
            if (System.IO.File.Exists(FileName) == false)
            {
                // Only Rack_1 inputs follow HeadAmpConsoleMode. Rack_2 inputs are always "Mic" and
                // all outputs "Line".
                string Sockettype = "Mic";
                if (HeadAmpConsoleMode == 2)
                {
                    Sockettype = "Mic Slave";
                }

                System.Xml.XmlWriter xw;
                System.Xml.XmlWriterSettings xs = new System.Xml.XmlWriterSettings();
                xs.Encoding = System.Text.Encoding.UTF8;
                xs.Indent = true;

                if (System.IO.Directory.Exists(FileName) == false)
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(new System.IO.DirectoryInfo(System.Environment.SystemDirectory).Root.ToString(), GalritraDataLib.EcoProp.GalritraProjectsLocation));
                }
                xw = System.Xml.XmlWriter.Create(FileName, xs);
                xw.WriteStartElement("IO_Racks");
                xw.WriteStartElement("Rack_1");
                xw.WriteStartElement("Inputs");
                for (int loop = 0; loop < 64; loop++)
                {
                    xw.WriteStartElement(string.Format("Input_{0}", loop + 1));
                    xw.WriteElementString("RealName", string.Format("Ext In 1:{0}", loop + 1));
                    xw.WriteElementString("CustomName", string.Format("Ext In 1:{0}", loop + 1));
                    xw.WriteElementString("SocketType", Sockettype);
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();

                xw.WriteStartElement("Outputs");
                for (int loop = 0; loop < 64; loop++)
                {
                    xw.WriteStartElement(string.Format("Output_{0}", loop + 1));
                    xw.WriteElementString("RealName", string.Format("Ext Out 1:{0}", loop + 1));
                    xw.WriteElementString("CustomName", string.Format("Ext Out 1:{0}", loop + 1));
                    xw.WriteElementString("SocketType", "Line");
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
                xw.WriteEndElement();

                xw.WriteStartElement("Rack_2");
                xw.WriteStartElement("Inputs");
                for (int loop = 0; loop < 64; loop++)
                {
                    xw.WriteStartElement(string.Format("Input_{0}", loop + 1));
                    xw.WriteElementString("RealName", string.Format("Ext In 2:{0}", loop + 1));
                    xw.WriteElementString("CustomName", string.Format("Ext In 2:{0}", loop + 1));
                    xw.WriteElementString("SocketType", "Mic");
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();

                xw.WriteStartElement("Outputs");
                for (int loop = 0; loop < 64; loop++)
                {
                    xw.WriteStartElement(string.Format("Output_{0}", loop + 1));
                    xw.WriteElementString("RealName", string.Format("Ext Out 2:{0}", loop + 1));
                    xw.WriteElementString("CustomName", string.Format("Ext Out 2:{0}", loop + 1));
                    xw.WriteElementString("SocketType", "Line");
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
                xw.WriteEndElement();
                xw.WriteEndElement();
                xw.WriteEndDocument();
                xw.Flush();
                xw.Close();
            }
        }

        public void ReadNewCustomSlaveRacks()
        {
            string FullPath = "";
            string FullRenamePath = "";
            try
            {
                FullPath = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                FullPath = System.IO.Path.Combine(FullPath, "IO_Racks.xml");

                FullRenamePath = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                FullRenamePath = System.IO.Path.Combine(FullRenamePath, "IO_Racks.txt");
                // The uploaded IO_Racks.txt replaces IO_Racks.xml and is read only when both files
                // exist. Otherwise nothing changes. Errors are only logged.
                if (System.IO.File.Exists(FullRenamePath))
                {
                    if (System.IO.File.Exists(FullPath))
                    {
                        System.IO.File.Delete(FullPath);
                        System.IO.File.Move(FullRenamePath, FullPath);
                        ReadCustomSlaveRacks(FullPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void ReadCustomSlaveRacks(string FileName)
        {
            if (System.IO.File.Exists(FileName))
            {
                // Any read error is only logged. Sockets read before the failure stay applied.
                try
                {
                    System.Xml.XmlReader xmlreader;
                    System.Xml.XmlReaderSettings xs = new System.Xml.XmlReaderSettings();
                    xs.IgnoreComments = true;
                    xs.IgnoreWhitespace = true;

                    xmlreader = System.Xml.XmlReader.Create(FileName, xs);
                    while (xmlreader.Read())
                    {
                        switch (xmlreader.NodeType)
                        {
                            case (System.Xml.XmlNodeType.Element):
                                // Only Rack_1 and Rack_2 are mapped, to IO_RackArray slots 0 and
                                // 1. Other elements are passed over.
                                if (xmlreader.Name == "Rack_1")
                                {
                                    ProcessCustomRack(xmlreader, IO_RackArray[0]);
                                }
                                else if (xmlreader.Name == "Rack_2")
                                {
                                    ProcessCustomRack(xmlreader, IO_RackArray[1]);
                                }
                                break;
                            case (System.Xml.XmlNodeType.XmlDeclaration):
                                break;
                            case (System.Xml.XmlNodeType.EndElement):
                                break;
                        }
                    }
                    xmlreader.Close();
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("{0}", e);
                }
            }
        }

        private void ProcessCustomRack(System.Xml.XmlReader Xmlreader, IORackControl RackController)
        {
            // The rack is re-initialised before any socket is read, so sockets absent from the
            // file keep the init values, not the previous ones.
            RackController.InitCustomRack();
            while (Xmlreader.Read())
            {
                switch (Xmlreader.NodeType)
                {
                    case (System.Xml.XmlNodeType.Element):
                        if (Xmlreader.Name == "Inputs")
                        {
                            ProcessCustomRackInputs(Xmlreader, RackController);
                        }
                        else if (Xmlreader.Name == "Outputs")
                        {
                            ProcessCustomRackOutputs(Xmlreader, RackController);
                        }
                        break;
                    case (System.Xml.XmlNodeType.XmlDeclaration):
                        break;
                    case (System.Xml.XmlNodeType.EndElement):
                        // The Inputs and Outputs helpers consume their own end tags, so this end
                        // element closes the rack itself. The caller's loop then continues with
                        // the next rack.
                        return;
                }
            }
        }

        private void ProcessCustomRackInputs(System.Xml.XmlReader Xmlreader, IORackControl RackController)
        {
            int i = 0;
            while (Xmlreader.Read())
            {
                switch (Xmlreader.NodeType)
                {
                    case (System.Xml.XmlNodeType.Element):
                        // Each socket takes three child values in the fixed order RealName,
                        // CustomName, SocketType, read without checking their names. The writer in
                        // CreateDefaultSlaveRacks must keep that order. The socket index i follows
                        // document order, not the number in the element name.
                        if (string.Compare(Xmlreader.Name, 0, "Input_", 0, 6) == 0)
                        {
                            // Moves from the Input_N start tag onto its first child. Each
                            // ReadElementContentAsString consumes one child and advances, leaving
                            // the reader on the closing Input_N tag after the third.
                            Xmlreader.Read();
                            string ReadRealName = Xmlreader.ReadElementContentAsString();
                            string ReadCustomName = Xmlreader.ReadElementContentAsString();
                            string ReadSocketTypeName = Xmlreader.ReadElementContentAsString();
                            RackController.SetupInputSocket(i, ReadRealName, ReadCustomName, ReadSocketTypeName);
                            i++;
                        }
                        break;
                    case (System.Xml.XmlNodeType.XmlDeclaration):
                        break;
                    // Closing Input_N tags are already consumed by the reads above, so the first
                    // end element seen here closes Inputs.
                    case (System.Xml.XmlNodeType.EndElement):
                        return;
                }
            }
        }

        private void ProcessCustomRackOutputs(System.Xml.XmlReader Xmlreader, IORackControl RackController)
        {
            int i = 0;
            while (Xmlreader.Read())
            {
                switch (Xmlreader.NodeType)
                {
                    case (System.Xml.XmlNodeType.Element):
                        if (string.Compare(Xmlreader.Name, 0, "Output_", 0, 6) == 0)
                        {
                            // Same three-value layout and reader positioning as for inputs.
                            Xmlreader.Read();
                            string ReadRealName = Xmlreader.ReadElementContentAsString();
                            string ReadCustomName = Xmlreader.ReadElementContentAsString();
                            string ReadSocketTypeName = Xmlreader.ReadElementContentAsString();
                            RackController.SetupOutputSocket(i, ReadRealName, ReadCustomName, ReadSocketTypeName);
                            i++;
                        }
                        break;
                    case (System.Xml.XmlNodeType.XmlDeclaration):
                        break;
                    case (System.Xml.XmlNodeType.EndElement):
                        return;
                }
            }
        }

        /// <summary>
        /// Bit 8 (0x0100) selects input channels, bit 9 (0x0200) output busses, and the low byte is
        /// the tab mode. For example, 0x0305 clears both groups with tab mode 5, and 0x0005 clears
        /// nothing.
        /// </summary>
        private void ProcessClearInputRack_Function(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            ushort TabMask = (ushort)(ClearRackInputAssignSv.Data & 0x0100);
            ushort Port4Mask = (ushort)(ClearRackInputAssignSv.Data & 0x0200);
            Galritra.Objects.BaseObject.TabMode RedButton = (Galritra.Objects.BaseObject.TabMode)(ClearRackInputAssignSv.Data & 0x00FF);
            if (TabMask != 0)
            {
                //Input Channels
                InputChannel CurrentInput;
                // Input channels start at MinInputChannels, not at 0.
                for (int i = Galritra.Objects.BaseObject.MinInputChannels; i < Galritra.Objects.BaseObject.MaxInputChannels; i++)
                {
                    CurrentInput = InputChannelArray[i];
                    CurrentInput.ResetRackInputAssignments(RedButton, Galritra.Objects.BaseObject.InputAudioPatch.NONE);
                }
            }

            if (Port4Mask != 0)
            {
                //Output Busses                                               
                OutputChannel CurrentOutput;
                for (int i = 0; i < Galritra.Objects.BaseObject.MaxOutputChannels; i++)
                {
                    CurrentOutput = OutputBusArray[i];
                    CurrentOutput.ResetRackInputAssignments(RedButton, Galritra.Objects.BaseObject.InputAudioPatch.NONE);
                }
            }
        }


        /// <summary>
        /// Same bit layout as the input clear. Here bit 9 also covers the LCR and monitor busses.
        /// </summary>
        private void ProcessClearOutputRack_Function(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            ushort TabMask = (ushort)(ClearRackOutputAssignSv.Data & 0x0100);
            ushort Port4Mask = (ushort)(ClearRackOutputAssignSv.Data & 0x0200);
            Galritra.Objects.BaseObject.TabMode RedButton = (Galritra.Objects.BaseObject.TabMode)(ClearRackOutputAssignSv.Data & 0x00FF);
            if (TabMask != 0)
            {
                //Input Channels
                InputChannel CurrentInput;
                for (int i = Galritra.Objects.BaseObject.MinInputChannels; i < Galritra.Objects.BaseObject.MaxInputChannels; i++)
                {
                    CurrentInput = InputChannelArray[i];
                    CurrentInput.ResetRackOutputAssignments(RedButton, Galritra.Objects.BaseObject.OutputAudioPatch.NONE);
                }
            }

            if (Port4Mask != 0)
            {
                OutputChannel CurrentOutput;
                //Output Busses                
                for (int i = 0; i < Galritra.Objects.BaseObject.MaxOutputChannels; i++)
                {
                    CurrentOutput = OutputBusArray[i];
                    CurrentOutput.ResetRackOutputAssignments(RedButton, Galritra.Objects.BaseObject.OutputAudioPatch.NONE);
                }
                //LCR
                for (int i = 0; i < LcrArray.Length; i++)
                {
                    CurrentOutput = LcrArray[i];
                    CurrentOutput.ResetRackOutputAssignments(RedButton, Galritra.Objects.BaseObject.OutputAudioPatch.NONE);
                }
                //Output Busses                
                for (int i = 0; i < MonitorBusArray.Length; i++)
                {
                    CurrentOutput = MonitorBusArray[i];
                    CurrentOutput.ResetRackOutputAssignments(RedButton, Galritra.Objects.BaseObject.OutputAudioPatch.NONE);
                }
            }
        }

        /// <summary>
        /// Decodes AssignSocketRangeSv.Data as follows. Byte 0 selects inputs when nonzero and
        /// output busses when zero. Byte 1 is the tab mode, byte 2 the source type, and bit 0 of
        /// byte 3 the direction. Bytes 4 and 5 hold the count, byte 6 the start socket, byte 7 the
        /// max socket and byte 8 the null value. From byte 9 on there is one channel index per
        /// socket.
        /// </summary>
        private void ProcessAssignSocketRange_Function(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            bool leftToRight = false; // top left registers go in the 
            //  * right order but values from galritra are in the wrong order
            // default is to reverse the values we get.
            InputChannel CurrentInput;
            OutputChannel CurrentOutput;


            byte SocketType = AssignSocketRangeSv.Data[0];
            Galritra.Objects.BaseObject.TabMode TabMode = (Galritra.Objects.BaseObject.TabMode)AssignSocketRangeSv.Data[1];
            Galritra.Objects.BaseObject.SocketSourceType SourceType = (Galritra.Objects.BaseObject.SocketSourceType)AssignSocketRangeSv.Data[2];
            byte TargetOrientation = AssignSocketRangeSv.Data[3];
            byte Max_Sockets = AssignSocketRangeSv.Data[7];
            if ((TargetOrientation & 0x1) == 1)
            {
                leftToRight = true;
            }
            // The count is big-endian across bytes 4 and 5. For example, 0x01, 0x02 gives 258 and
            // 0x00, 0x30 gives 48.
            ushort SocketCount = (ushort)(AssignSocketRangeSv.Data[4] << 8);
            SocketCount |= AssignSocketRangeSv.Data[5];
            byte Start_socket = AssignSocketRangeSv.Data[6];
            byte Null_Value = AssignSocketRangeSv.Data[8];
            byte[] br = new byte[SocketCount]; //used ONLY to copy the io_buffer
            ushort Stored_Start_Socket;

            // Only the reverse direction can change the count. The start socket is the same in
            // every branch, and the direction itself is passed on to each input channel.
            if (leftToRight == false)
            {
                if (Galritra.Objects.BaseObject.DALRIVIK_Consoletype == Galritra.Objects.BaseObject.eDALRIVIK_ConsoleType.DALRIVIK_HYBRID)
                {
                    if (TabMode == Galritra.Objects.BaseObject.TabMode.USE_CONSOLE_SELECTOR && SocketCount == 48)
                    {
                        // A full console-selector range of 48 on a hybrid console is cut down to
                        // the sockets left after the start. For example, max 64 and start 16 gives
                        // 48 - 16 = 32. The byte cast keeps the result within 0..255.
                        SocketCount = (byte)(Max_Sockets - Start_socket);
                    }
                    Stored_Start_Socket = Start_socket;
                }
                else
                {
                    //count backwards through the range given.....                        
                    if (TabMode == Galritra.Objects.BaseObject.TabMode.USE_CONSOLE_SELECTOR && SocketCount == 56)
                    {
                        SocketCount = (byte)(Max_Sockets - Start_socket);
                    }
                    Stored_Start_Socket = Start_socket;
                }
            }
            else
                Stored_Start_Socket = Start_socket;
            // Channel indices begin at byte 9. Data must hold at least 9 + SocketCount bytes or
            // Array.Copy throws.
            System.Array.Copy(AssignSocketRangeSv.Data, 9, br, 0, SocketCount);
            if (SocketType != 0)
            {
                for (int i = 0; i < SocketCount; i++)
                {
                    // Indices outside the channel array are skipped and do not advance the socket
                    // number. An entry of 255 that lies inside the array still uses up a socket
                    // number without assigning it.
                    if (br[i] < InputChannelArray.Length)
                    {
                        if (br[i] != 255) // 255 indicates unchanged
                        {
                            CurrentInput = InputChannelArray[br[i]];
                            // Assignment is made only for the first 72 entries, unless the start
                            // socket is 0, in which case every entry is assigned.
                            if (((i + 56) < 128) || (Start_socket == 0))
                                CurrentInput.RemoteSocketAssignment(SourceType, TabMode, (byte)Stored_Start_Socket, leftToRight);
                        }
                        Stored_Start_Socket++;
                    }
                }
            }
            else
            { 
                for (int i = 0; i < SocketCount; i++)
                {
                    if (br[i] < OutputBusArray.Length)
                    {
                        if (br[i] != 255) // Unchanged socket
                        {
                            CurrentOutput = OutputBusArray[br[i]];
                            // For outputs, the limit is on the channel index, not the position:
                            // indices of 128 and above are assigned only when the null value is 0.
                            if (((br[i]) < 128) || (Null_Value == 0))
                                CurrentOutput.RemoteSocketAssignment(SourceType, TabMode, (byte)Stored_Start_Socket);
                        }
                        Stored_Start_Socket++;
                    }
                }
            }        
        }

        /// <summary>
        /// 0xFFFF renulls every mic on both racks. Otherwise the low byte is a one-based socket on
        /// rack 0 and the high byte one on rack 1, where 0 means none. For example, 0x0300 renulls
        /// socket index 2 on rack 1 only.
        /// </summary>
        private void MicAutoNull_Function(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            if (MicAutoNullSv.Data == 0xFFFF)
            {
                IO_RackArray[0].ProcessMicAutoNull(1);
                IO_RackArray[1].ProcessMicAutoNull(1);
            }
            else
            {
                byte Rack0 = (byte)(MicAutoNullSv.Data & 0x00FF);
                byte Rack1 = (byte)((MicAutoNullSv.Data & 0xFF00) >> 8);
                if (Rack0 != 0)
                {
                    IO_RackArray[0].ProcessRenullSingleMicAutoNull((byte)(Rack0-1));
                }
                if (Rack1 != 0)
                {
                    IO_RackArray[1].ProcessRenullSingleMicAutoNull((byte)(Rack1-1));
                }
            }
        }

        private void MicTracking_Function(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            // Subscribers are told first. Both racks then receive the same tracking value.
            MicTrackingSv.NotifySubscriber();
            IO_RackArray[0].ProcessMicTracking(MicTrackingSv.Data);
            IO_RackArray[1].ProcessMicTracking(MicTrackingSv.Data);           
        }

        /// <summary>
        /// Only the value 80 acts. The mute always comes first. The process kill, the 5 second wait
        /// and the immediate OS shutdown follow only when TestShutDown returns true. Subscribers
        /// are notified in every case.
        /// </summary>
        private void CmdShutdownConfirm_Function(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Galritra.Objects.StateVars sv = getSV(SvID);
            if (((Galritra.Objects.StateVarsSwitch)sv).Data == 80)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Audio sent Power Off Mute", "General");
                AllMute();
                if (Galritra.Objects.BaseObject.TestShutDown())
                {
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Audio is shutting down now...");
                    System.Diagnostics.Process[] myspotify = System.Diagnostics.Process.GetProcessesByName("spotify");
                    foreach (var spotify in myspotify)
                    {
                        spotify.Kill();
                    }
                    System.Threading.Thread.Sleep(5000);                    
                    System.Diagnostics.Process.Start("shutdown", "/s /t 0");

                }
            }
            sv.NotifySubscriber();
        }

        private void ProcessWaves_Function(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            Console.WriteLine(string.Format("ProcessWaves_Function {0}",MicTrackingSv.Data));
            ProcessWavesSv.NotifySubscriber();
        }

        /// <summary>
        /// The registry value is compared with adapter names, case-insensitively. A missing value
        /// or key leaves BridgeAddressString empty or null, and then no adapter matches.
        /// </summary>
        public void getServerInfo()
        {
            BridgeAddressString = "";
            try
            {
                Microsoft.Win32.RegistryKey RegKeyList;

                if ((RegKeyList = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(DALRIVIK_Globals.DALRIVIK_Strings.STR_DALRIVIK_InfoKey, true)) != null)
                    BridgeAddressString = (String)RegKeyList.GetValue(Galritra.Objects.BaseObject.STR_DALRIVIK_BridgeAddress);
                RegKeyList.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("ex", e);
            }
            System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (System.Net.NetworkInformation.NetworkInterface adapter in nics)
            {
                if (adapter.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4) == false)
                {
                    continue;
                }
                System.Net.NetworkInformation.IPInterfaceProperties adapterProperites = adapter.GetIPProperties();

                System.Net.NetworkInformation.IPv4InterfaceProperties properties = adapterProperites.GetIPv4Properties();

                if (properties == null)
                {
                    Console.WriteLine("No IPv4 information is available for this interface.\n");
                    continue;
                }

                // Only IPv4 addresses on DHCP-enabled Ethernet or Wi-Fi adapters without an
                // automatic private address qualify. If several addresses match, the last one read
                // wins.
                if ((properties.IsDhcpEnabled && (properties.IsAutomaticPrivateAddressingActive == false))
                    && ((adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet) || (adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211))
                 )
                {
                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if ((ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                             && (adapter.Name.ToLower() == BridgeAddressString?.ToLower()))
                        {
                            Console.WriteLine(ip.Address.ToString());
                            serverIP = ip.Address;
                            serverIPStr = ip.Address.ToString();
                            // The MAC is written as two-digit upper-case hex bytes joined by
                            // colons, for example 00:1A:2B:3C:4D:5E.
                            serverMAC = string.Join(":", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")).ToArray());
                        }
                    }
                }
            }
        }

        public void InitFtpServer()
        {

            try
            {
                // Failures here and in creating the server are only logged.
                getServerInfo();

                // startup server
                ServerDirectory = "C:\\Galritra\\GalritraProjects";
                TFTP_Server = new Tftp.Net.TftpServer();
                TFTP_Server.OnReadRequest += new Tftp.Net.TftpServerEventHandler(server_OnReadRequest);
                TFTP_Server.OnWriteRequest += new Tftp.Net.TftpServerEventHandler(server_OnWriteRequest);
            }
            catch (Exception e)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write($"Exception: {e.Message}");
            }
        }

        /// <summary>
        /// Subscribers are notified before any check, so an empty or unchanged location is still
        /// announced. It causes no file work, though.
        /// </summary>
        private void ProcessActiveProjectLocation(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            string AddressStr;
            string NewAddressStr;

            Galritra.Objects.StateVars sv;
            SvMap.TryGetValue(SvID, out sv);
            sv.NotifySubscriber();
            Galritra.Objects.StateVarsString svString = (Galritra.Objects.StateVarsString)sv;
            if (svString.Data == "")
            {
                return; // Ignore the root of the share
            }
            // Repeating the current location is ignored, so files are copied and racks reloaded
            // only on a real change.
            if (CurrentProjectLoc != svString.Data)  // Otherwise ignore the change
            {
                // By default assume this is an existing project string
                AddressStr = "";
                NewAddressStr = "";

                Console.WriteLine("New Process ActiveProjectLocation " + svString.Data);

                CurrentProjectLoc = svString.Data;
                CurrentProjectLocnameKey = CurrentProjectLoc;
                try
                {

                    // In mega mode 2, a project that has its own rack file loads it and replaces
                    // the root copy, but only when a root copy already exists. A project without
                    // one is seeded from the root copy, if there is one.
                    if (MegaCommsConsoleMode == 2)
                    {
                        // in mega mode the slave io rack view is read in from the active project location - 
                        // if there is no flle there then there is no need to load the default values as they
                        // are already in place.
                        AddressStr = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                        AddressStr = System.IO.Path.Combine(AddressStr, "IO_Racks.xml");
                        if (System.IO.File.Exists(AddressStr))
                        {
                            Console.WriteLine("Trying to load IO Rack Console {0}", AddressStr);
                            ReadCustomSlaveRacks(AddressStr);
                            // Store the edited, changed version so it can be loaded when the audio is launched
                            NewAddressStr = System.IO.Path.Combine(ServerDirectory, "IO_Racks.xml");
                            if (System.IO.File.Exists(NewAddressStr))
                            {
                                System.IO.File.Delete(NewAddressStr);
                                System.IO.File.Copy(AddressStr, NewAddressStr);
                            }
                        }
                        else
                        {
                            // If this project has no file, that would mean that the Audio has never centred on the project
                            // and manipulated the slave page from its default. (it would create a version of this file on a centre)
                            // however some manipulation could of taken place on the slave console that would then be
                            // hazardous to the new project.. Copying the file from the console into the new project 
                            // ensures that the new project will look like what the console looked like when the switch
                            // over took place.
                            AddressStr = System.IO.Path.Combine(ServerDirectory, "IO_Racks.xml");
                            if (System.IO.File.Exists(AddressStr))
                            {
                                NewAddressStr = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                                NewAddressStr = System.IO.Path.Combine(NewAddressStr, "IO_Racks.xml");
                                System.IO.File.Copy(AddressStr, NewAddressStr);
                            }
                        }
                    }
                    // Runs for every changed location, in any console mode, after the rack files
                    // are settled.
                    MoveUserFiles();
                    MainWindow.AudioClientThread.GoRacks();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// For each listed user file, a project copy replaces the root copy only when a root copy
        /// already exists. Without a project copy, an existing root copy is copied into the
        /// project. Options are refreshed only after all copies.
        /// </summary>
        public void MoveUserFiles()
        {
            string AddressStr;
            string NewAddressStr;

            var names = GalritraDataLib.UserSettingsFolder.ListOfFileNames;
            //user file copy
            AddressStr = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);

            foreach (string name in names)
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(AddressStr, name)))
                {
                    NewAddressStr = System.IO.Path.Combine(ServerDirectory, name);
                    if (System.IO.File.Exists(NewAddressStr))
                    {
                        System.IO.File.Delete(NewAddressStr);
                        System.IO.File.Copy(System.IO.Path.Combine(AddressStr, name), NewAddressStr);
                    }
                }
                else
                {
                    if (System.IO.File.Exists(System.IO.Path.Combine(ServerDirectory, name)))
                    {
                        NewAddressStr = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                        NewAddressStr = System.IO.Path.Combine(NewAddressStr, name);
                        System.IO.File.Copy(System.IO.Path.Combine(ServerDirectory, name), NewAddressStr);
                    }
                }
            }

            UserOptions.UpdateAllUserOptions();
            SafeRecallOptions(true);
        }

        /// <summary>
        /// entiredestinationfilename is the copy source. The target in the current project folder
        /// is overwritten if it exists.
        /// </summary>
        public void SaveFileToCurrentProject(string filename, string entiredestinationfilename)
        {
            string DestinationAudioPath;
            string SourceAudioPath;

            DestinationAudioPath = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
            DestinationAudioPath = System.IO.Path.Combine(DestinationAudioPath, filename);

            SourceAudioPath = entiredestinationfilename;

            System.IO.File.Copy(SourceAudioPath, DestinationAudioPath, true);
        }

        /// <summary>
        /// Callback that fires every time there is a new Write Request (e.g. a file upload)
        /// </summary>
        /// <param name="transfer">Courier interface to interact with the transfer</param>
        /// <param name="client">Client information</param>
        private static void server_OnWriteRequest(Tftp.Net.ITftpTransfer transfer, System.Net.EndPoint client)
        {
            string AddressStr = "";
            
            try
            {
                // File names are compared case-insensitively. IO_Racks.txt goes into the current
                // project folder. TX_IO_Racks is set only when that file does not exist there yet,
                // and this branch never clears it.
                if (transfer.Filename.ToLower() == "IO_Racks.txt".ToLower())
                {
                    AddressStr = System.IO.Path.Combine(ServerDirectory, CurrentProjectLocnameKey);
                    AddressStr = System.IO.Path.Combine(AddressStr, transfer.Filename);

                    // the rack file is only flagged if it does not already exist
                    if (System.IO.File.Exists(AddressStr) == false)
                    {                        
                        TX_IO_Racks = true;
                    }
                }
                else if (transfer.Filename.ToLower() == "RouterMap.txt".ToLower() || transfer.Filename.ToLower() == "RouterMap.xml".ToLower())
                {
                    // An existing RouterMap file is deleted first, so the exists check below lets
                    // the new upload through. RouterMap uploads leave TX_IO_Racks as it was.
                    AddressStr = ServerDirectory;
                    AddressStr = System.IO.Path.Combine(AddressStr, transfer.Filename);
                    if (System.IO.File.Exists(AddressStr))
                    {
                        System.IO.File.Delete(AddressStr);
                    }
                }
                else
                {
                    TX_IO_Racks = false;
                    AddressStr = System.IO.Path.Combine(ServerDirectory, transfer.Filename);
                    // Any other name is resolved under ServerDirectory and refused with
                    // AccessViolation when the full path leaves that directory.
                    if (IsInsideDirectory(ServerDirectory, AddressStr) == false)
                    {
                        CancelTransfer(transfer, Tftp.Net.TftpErrorPacket.AccessViolation);
                        return;
                    }
                }
                // Every upload whose target already exists is refused. FileMode.CreateNew also
                // throws if the file appears after this check, and that exception is only logged.
                if (System.IO.File.Exists(AddressStr))
                {
                    CancelTransfer(transfer, Tftp.Net.TftpErrorPacket.FileAlreadyExists); // Always reject files that would overwrite
                }
                else
                {
                    OutputTransferStatus(transfer, "Accepting write request from " + client); // Accept request
                    StartTransfer(transfer, new System.IO.FileStream(AddressStr, System.IO.FileMode.CreateNew)); // Start file upload								
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // An empty base means the current directory. GetFullPath collapses ".." segments, so
            // D:\Base\..\Other\f becomes D:\Other\f and fails the test.
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // The trailing separator stops a sibling such as D:\Base2\f from matching the base
            // D:\Base. The comparison ignores case.
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                basePath += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
