/*
 * Builds the audio device's object tree at startup. Each rack, channel and controller takes the
 * next value of the running currentHandle counter and is registered in BaseObject's two shared
 * maps, once under that handle and once under its name. CreateAudioObjects works in a fixed order:
 * IO racks, input channel pairs, optional LCR outputs, output bus pairs, listen outputs, single
 * controllers and a dummy channel, then PlatformSpecificControllers. Any exception stops the
 * remaining creation; it is logged with a stack dump and not rethrown. The spoofMessage methods
 * look a channel up by its system name and push one value into one of its state variables through
 * a spoof object sized to the value's type.
 */
using System;
using System.IO;
using Galritra.Objects;
using System.Windows;

namespace TalmeLin
{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// Handles follow creation order, so inserting, removing or reordering any block here
        /// shifts the handle of every object created after it. Other code that looks objects up by
        /// handle would then see different numbers. Parent and Name are set on each object before
        /// it is added to the maps, because the name is also the key in ObjectNameMap.
        /// </summary>
        public void CreateAudioObjects()
        {
            try
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("CreateAudioObjects", "General");

                // The console mode is narrowed to a byte. The value 2 selects the slave branch in
                // the rack loop below; every other value takes the master branch.
                MegaCommsConsoleMode = (byte)AudioDriver.ConsoleMode;
                          
                uint channel_no = 0;

                // The device registers itself first, so it holds the lowest handle this method
                // hands out; every rack and channel gets a later one.
                Handle = (ushort)currentHandle;
                currentHandle++;
                BaseObject.ObjectMap.Add(Handle, this);
                BaseObject.ObjectNameMap.Add(Name, this);

                for (int I = 0; I < BaseObject.MaxNumberOfIoRacks; I++)
                {
                    BaseObject.IO_RackArray[I] = new IORackControl(this, (ushort)(I + 2), BaseObject.eRackType.mio);
                    BaseObject.IO_RackArray[I].Parent = this;
                    BaseObject.IO_RackArray[I].Name = BaseObject.RackControllerNames[(ushort)(I + 2)];
                    BaseObject.IO_RackArray[I].Handle = (ushort)currentHandle;
                    currentHandle++;
                    BaseObject.ObjectMap.Add(BaseObject.IO_RackArray[I].Handle, BaseObject.IO_RackArray[I]);
                    BaseObject.ObjectNameMap.Add(BaseObject.IO_RackArray[I].Name, BaseObject.IO_RackArray[I]);

                    // In master mode each rack starts present (0x00). In slave mode each starts
                    // absent (0x80). The HeadAmpConsoleMode test inside the slave branch only
                    // chooses which console message is printed.
                    if (MegaCommsConsoleMode != 2)                       
                    {
                        BaseObject.IO_RackArray[I].Present = 0x00; // IO is Present at startup;
                        System.Console.WriteLine("Master Mode Normal Rack Mapping");
                    }
                    else
                    {
                        System.Console.WriteLine("Slave Mode looking for Custom Rack maps");
                        BaseObject.IO_RackArray[I].Present = 0x80; // IO is absent at startup;  

                        if (HeadAmpConsoleMode != 2)
                        {
                            System.Console.WriteLine("Slave Mode With HeadAmp Control");
                        }
                        else
                        {
                            System.Console.WriteLine("Slave Mode No HeadAmp Control");
                        }
                    }

                }

                // The routing file path begins at the root of the drive that holds the system
                // directory, for example a system directory under C: gives the root C:\. The
                // projects location and the slave rack routing file name are appended to that
                // root.
                di = new System.IO.DirectoryInfo(System.Environment.SystemDirectory);

                string fn = System.IO.Path.Combine(di.Root.ToString(), GalritraDataLib.EcoProp.GalritraProjectsLocation, GalritraDataLib.EcoProp.GalritraSlaveRackRouting);

                // Runs in both modes. A missing file gets defaults written through
                // CreateDefaultSlaveRacks, and an existing one is read through
                // ReadCustomSlaveRacks. Both run after the loop racks exist and are registered.
                if (!(System.IO.File.Exists(fn)))
                {
                    CreateDefaultSlaveRacks(fn);
                }
                else
                {
                    ReadCustomSlaveRacks(fn);

                }


                // The local rack always has rack id 0 and the name at RackControllerNames[0]. Only
                // its type depends on the console: mioST for csCDCST, mioIS for every other
                // console type.
                if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.csCDCST)
                {
                    // The handle is assigned in the object initializer, so currentHandle must be
                    // incremented right after it. TypeOfRack is then set again to the same type
                    // that was passed to the constructor.
                    LocalIO_Rack = new IORackControl(this, 0, BaseObject.eRackType.mioST) { Parent = this, Name = BaseObject.RackControllerNames[0], Handle = (ushort)currentHandle };
                    currentHandle++;
                    LocalIO_Rack.TypeOfRack = BaseObject.eRackType.mioST;
                }
                else
                {
                    LocalIO_Rack = new IORackControl(this, 0, BaseObject.eRackType.mioIS) { Parent = this, Name = BaseObject.RackControllerNames[0], Handle = (ushort)currentHandle };
                    currentHandle++;
                    LocalIO_Rack.TypeOfRack = BaseObject.eRackType.mioIS;
                }


                LocalIO_Rack.Present = 0x00;

                BaseObject.ObjectMap.Add(LocalIO_Rack.Handle, LocalIO_Rack);
                BaseObject.ObjectNameMap.Add(LocalIO_Rack.Name, LocalIO_Rack);

                // The Fx rack uses rack id 1 and type csCDCIR3, and is marked present whatever the
                // console mode is.
                Fx_IO_Rack = new IORackControl(this, 1, BaseObject.eRackType.csCDCIR3) { Parent = this, Name = BaseObject.RackControllerNames[1], Handle = (ushort)currentHandle };
                currentHandle++;
                Fx_IO_Rack.TypeOfRack = BaseObject.eRackType.csCDCIR3;

                Fx_IO_Rack.Present = 0x00; // IO is Present at startup;

                BaseObject.ObjectMap.Add(Fx_IO_Rack.Handle, Fx_IO_Rack);
                BaseObject.ObjectNameMap.Add(Fx_IO_Rack.Name, Fx_IO_Rack);

                // The Waves rack uses rack id 4, and the Aux rack below uses id 5. Like the Fx
                // rack, both start present regardless of mode.
                Waves_IO_Rack = new IORackControl(this, 4, BaseObject.eRackType.mioWL) { Parent = this, Name = BaseObject.RackControllerNames[4], Handle = (ushort)currentHandle };
                currentHandle++;
                Waves_IO_Rack.TypeOfRack = BaseObject.eRackType.mioWL;

                Waves_IO_Rack.Present = 0x00; // IO is Present at startup;
                BaseObject.ObjectMap.Add(Waves_IO_Rack.Handle, Waves_IO_Rack);
                BaseObject.ObjectNameMap.Add(Waves_IO_Rack.Name, Waves_IO_Rack);

                // Outputs 62 and 63 of the Waves rack are blocked from normal output routing.
                Waves_IO_Rack.MarkUnavailableOutput(62);   // both of these channels have different use when used with the wave Rack
                Waves_IO_Rack.MarkUnavailableOutput(63);

                Aux_IO_Rack = new IORackControl(this, 5, BaseObject.eRackType.csCDCIR4) { Parent = this, Name = BaseObject.RackControllerNames[5], Handle = (ushort)currentHandle };
                currentHandle++;
                Aux_IO_Rack.TypeOfRack = BaseObject.eRackType.csCDCIR4;

                Aux_IO_Rack.Present = 0x00; // IO is Present at startup;
                BaseObject.ObjectMap.Add(Aux_IO_Rack.Handle, Aux_IO_Rack);
                BaseObject.ObjectNameMap.Add(Aux_IO_Rack.Name, Aux_IO_Rack);

                channel_no = 0;

                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Creating Input Channel AudioObjects", "General");
                for (int I = BaseObject.MinInputChannels; I < BaseObject.MaxInputChannels; I++)
                {
                  
                    InputChannel inputChannel = new InputChannel(this, channel_no); // Mono input channel
                    InputChannelArray[channel_no] = inputChannel;
                    channel_no++;
                    StateVars stateVars;
                    // The new channel's isString state variable receives the displayed name. This
                    // is separate from Name, which is the system name used as the map key.
                    inputChannel.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.isString, out stateVars);
                    ((StateVarsString)stateVars).Data = BaseObject.DisplayedInputChannelMainNames[I];
                    inputChannel.Handle = (ushort)currentHandle;
                    currentHandle++;
                    inputChannel.Parent = this;
                    inputChannel.Name = BaseObject.SystemInputChannelNames[I];
                    BaseObject.ObjectMap.Add(inputChannel.Handle, inputChannel);
                    BaseObject.ObjectNameMap.Add(inputChannel.Name, inputChannel);

                    I++;
                    InputChannel inputChannelB = new InputChannel(this, channel_no); // Mono input channel
                    InputChannelArray[channel_no] = inputChannelB;
                    channel_no++;
                    inputChannelB.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.InputChannelSvIds.isString, out stateVars);
                    ((StateVarsString)stateVars).Data = BaseObject.DisplayedInputChannelMainNames[I];
                    inputChannelB.Handle = (ushort)currentHandle;
                    currentHandle++;
                    inputChannelB.Parent = this;
                    inputChannelB.Name = BaseObject.SystemInputChannelNames[I];
                    BaseObject.ObjectMap.Add(inputChannelB.Handle, inputChannelB);
                    BaseObject.ObjectNameMap.Add(inputChannelB.Name, inputChannelB);
                    // The two channels are linked to each other before either copies its defaults.
                    // Both objects therefore exist and know their partner by the time
                    // CopyDefaultValues runs on each.
                    inputChannel.PairedChannel = inputChannelB;
                    inputChannelB.PairedChannel = inputChannel;
                    inputChannel.CopyDefaultValues();
                    inputChannelB.CopyDefaultValues();


                }

                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Created Input Channel AudioObjects", "General");

                // One channel_no counter, restarted at 0 here, numbers the LCR outputs, then the
                // output buses, then the listen outputs. Each output channel gets module number
                // 640 + channel_no.
                channel_no = 0;
                // LCR outputs are built only when there are more than two listen channels. They
                // are the only outputs created with the third constructor argument set to true,
                // and each is set up with InitAsLCR before its defaults go to the DSP.
                if (BaseObject.MaxListenChannels > 2)
                {
                    for (int I = 0; I < LcrArray.Length   ; I++)
                    {
                     
                        OutputChannel outputChannel = new OutputChannel(this, (uint)(640 + channel_no), true);
                        LcrArray[I] = outputChannel;
                        StateVars stateVars;
                        outputChannel.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.OutputChannelSvIds.os1String, out stateVars);
                        ((StateVarsString)stateVars).Data = BaseObject.DislayedLCROutputBusNames[I];
                        outputChannel.Handle = (ushort)currentHandle;
                        currentHandle++;
                        outputChannel.Parent = this;
                        outputChannel.Name = BaseObject.SystemMixChannelNames[I];
                        BaseObject.ObjectMap.Add(outputChannel.Handle, outputChannel);
                        BaseObject.ObjectNameMap.Add(outputChannel.Name, outputChannel);
                        outputChannel.InitAsLCR();
                        outputChannel.OutputDefaultValuestoDSP();
                        channel_no++;

                    }

                    // Each of the first three LCR outputs is linked to the other two. This
                    // requires LcrArray to hold at least three entries whenever it is not empty.
                    if (LcrArray.Length != 0)
                    {
                        LcrArray[0].LCRPairedChannelA = LcrArray[1];
                        LcrArray[0].LCRPairedChannelB = LcrArray[2];

                        LcrArray[1].LCRPairedChannelA = LcrArray[0];
                        LcrArray[1].LCRPairedChannelB = LcrArray[2];

                        LcrArray[2].LCRPairedChannelA = LcrArray[0];
                        LcrArray[2].LCRPairedChannelB = LcrArray[1];
                    }

                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Created LCR Channel AudioObjects", "General");

                }
            
                // Output bus numbering carries on from the LCR count. With three LCR outputs, the
                // first bus gets module 643; when the LCR block is skipped, it starts at 640.
                var outputBusIndex = 0;

                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Creating output Channel AudioObjects", "General");


                OutputChannel outputChannelA;
                OutputChannel outputChannelB;

                // Like the input loop, each pass builds an A/B pair of buses by incrementing i
                // inside the body. The system name is looked up at i + MaxMixChannels, so bus 0
                // takes the name at index MaxMixChannels.
                for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
                {
                    outputChannelA = new OutputChannel(this, (uint)(640 + channel_no), false);
                    // ModuleID is set explicitly to the same 640 + channel_no value that was
                    // passed to the constructor. This happens before channel_no is advanced.
                    outputChannelA.ModuleID = (uint)(640 + channel_no);
                    channel_no++;
                    OutputBusArray[outputBusIndex] = outputChannelA;
                    outputBusIndex++;
                    StateVars stateVars;
                    outputChannelA.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.OutputChannelSvIds.os1String, out stateVars);
                    ((StateVarsString) stateVars).Data = BaseObject.DisplayedOutputBusNames[i];
                    outputChannelA.Handle = (ushort)currentHandle;
                    currentHandle++;
                    outputChannelA.Parent = this;
                    outputChannelA.Name = BaseObject.getSystemOutputChannelNames((ushort)(i + (ushort)BaseObject.MaxMixChannels));
                    BaseObject.ObjectMap.Add(outputChannelA.Handle, outputChannelA);
                    BaseObject.ObjectNameMap.Add(outputChannelA.Name, outputChannelA);

                    outputChannelB = new OutputChannel(this, (uint)(640 + channel_no), false);
                    outputChannelB.ModuleID = (uint)(640 + channel_no);
                    OutputBusArray[outputBusIndex] = outputChannelB;   
                    outputBusIndex++;
                    i++;
                    channel_no++;
                    outputChannelB.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.OutputChannelSvIds.os1String, out stateVars);
                    ((StateVarsString) stateVars).Data = BaseObject.DisplayedOutputBusNames[i];
                    outputChannelB.Handle = (ushort)currentHandle;
                    currentHandle++;
                    outputChannelB.Parent = this;
                    outputChannelB.Name = BaseObject.getSystemOutputChannelNames((ushort)(i + (ushort)BaseObject.MaxMixChannels));
                    BaseObject.ObjectMap.Add(outputChannelB.Handle, outputChannelB);
                    BaseObject.ObjectNameMap.Add(outputChannelB.Name, outputChannelB);
                    // Defaults are sent to the DSP only after both buses of the pair are named and
                    // registered. The two buses are linked to each other afterwards.
                    outputChannelA.OutputDefaultValuestoDSP();
                    outputChannelB.OutputDefaultValuestoDSP();

                    outputChannelA.PairedChannel = outputChannelB;
                    outputChannelB.PairedChannel = outputChannelA;
                    
                }


                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Created output Channel AudioObjects", "General");

                // L and R start as placeholder channels, so the null test after the loop always
                // passes. If no listen output carries a phones name, the two placeholders end up
                // paired with each other.
                OutputChannel outputChannelL = new OutputChannel(this);
                OutputChannel outputChannelR = new OutputChannel(this);

                // Listen outputs fill MonitorBusArray from 0, but their names are read at i +
                // GlobalBusOffset. Their module numbers continue from the last output bus.
                for (int i=0; i< BaseObject.MaxListenChannels ;i++)
                {
                    OutputChannel outputChannel = new OutputChannel(this, (uint)(640 + channel_no), false);
                    MonitorBusArray[i] = outputChannel;
                    StateVars stateVars;
                    outputChannel.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.OutputChannelSvIds.os1String, out stateVars);
                    ((StateVarsString) stateVars).Data = BaseObject.DisplayedListenChannelNames[i + BaseObject.GlobalBusOffset];
                    outputChannel.Handle = (ushort)currentHandle;
                    currentHandle++;
                    outputChannel.Parent = this;
                    outputChannel.Name = BaseObject.SystemListenChannelNames[i + BaseObject.GlobalBusOffset];
                    BaseObject.ObjectMap.Add(outputChannel.Handle, outputChannel);
                    BaseObject.ObjectNameMap.Add(outputChannel.Name, outputChannel);
                    outputChannel.OutputDefaultValuestoDSP();
                    // Only exact, case-sensitive name matches mark the left and right phones
                    // outputs that get paired below.
                    if (outputChannel.Name == "Output_PhonesLeft")
                    {
                        outputChannelL = outputChannel;
                    }
                    else if (outputChannel.Name == "Output_PhonesRight")
                    {
                        outputChannelR = outputChannel;
                    }
                    channel_no++;
                  
                }

                // Two numbers are skipped after the listen outputs, so the dummy input channel is
                // created with the number two past the last listen output.
                channel_no = channel_no + 2;
                if (outputChannelL != null && outputChannelR != null)
                {
                    outputChannelL.PairedChannel = outputChannelR;
                    outputChannelR.PairedChannel = outputChannelL;
                }

                // The mute controller is kept only in a local variable, so after this method it
                // can be reached only through the two maps.
                MuteGroupCtl muteGroupControllerObj = new MuteGroupCtl(this);
                muteGroupControllerObj.Handle = (ushort)currentHandle;
                currentHandle++;
                muteGroupControllerObj.Parent = this;
                muteGroupControllerObj.Name = BaseObject.MuteControllerNames[0];
                BaseObject.ObjectMap.Add(muteGroupControllerObj.Handle, muteGroupControllerObj);
                BaseObject.ObjectNameMap.Add(muteGroupControllerObj.Name, muteGroupControllerObj);

                // A new array is allocated on each call, replacing any previous user button
                // controllers. The loop below fills it with MaxUserButtons controllers, each
                // taking its index and its name from UserControlObjNames.
                UserOptionControllerObj = new UserOptionButtonCtl[BaseObject.MaxUserButtons];

                for (int i=0;i< BaseObject.MaxUserButtons; i++ )
                {
                    UserOptionControllerObj[i] = new UserOptionButtonCtl(this, i);
                    UserOptionControllerObj[i].Handle = (ushort)currentHandle;
                    currentHandle++;
                    UserOptionControllerObj[i].Parent = this;
                    UserOptionControllerObj[i].Name = BaseObject.UserControlObjNames[i];
                    BaseObject.ObjectMap.Add(UserOptionControllerObj[i].Handle, UserOptionControllerObj[i]);
                    BaseObject.ObjectNameMap.Add(UserOptionControllerObj[i].Name, UserOptionControllerObj[i]);

                }

                // The GPIO controller has a fixed literal name and, like the mute controller, is
                // held only by the maps.
                GPIOCtl gPIOCtl1 = new GPIOCtl(this);
                gPIOCtl1.Handle = (ushort)currentHandle;
                currentHandle++;
                gPIOCtl1.Parent = this;
                gPIOCtl1.Name = "GPIOController";
                BaseObject.ObjectMap.Add(gPIOCtl1.Handle, gPIOCtl1);
                BaseObject.ObjectNameMap.Add(gPIOCtl1.Name, gPIOCtl1);


                VcaCotrollerObj = new VcaGroupCtl(this);
                VcaCotrollerObj.Handle = (ushort)currentHandle;
                currentHandle++;
                VcaCotrollerObj.Parent = this;
                VcaCotrollerObj.Name = BaseObject.VcaControllerNames[0];
                BaseObject.ObjectMap.Add(VcaCotrollerObj.Handle, VcaCotrollerObj);
                BaseObject.ObjectNameMap.Add(VcaCotrollerObj.Name, VcaCotrollerObj);

                MonitorCtlObj = new MonitorCtl(this);
                MonitorCtlObj.Handle = (ushort)currentHandle;
                currentHandle++;
                MonitorCtlObj.Parent = this;
                MonitorCtlObj.Name = BaseObject.MonitorControllerName;
                BaseObject.ObjectMap.Add(MonitorCtlObj.Handle, MonitorCtlObj);
                BaseObject.ObjectNameMap.Add(MonitorCtlObj.Name, MonitorCtlObj);

                DelayGroupControllerObj = new DelayGroupCtl(this);
                DelayGroupControllerObj.Handle = (ushort)currentHandle;
                currentHandle++;
                DelayGroupControllerObj.Parent = this;
                DelayGroupControllerObj.Name = BaseObject.DelaygroupControllerNames[0];
                BaseObject.ObjectMap.Add(DelayGroupControllerObj.Handle, DelayGroupControllerObj);
                BaseObject.ObjectNameMap.Add(DelayGroupControllerObj.Name, DelayGroupControllerObj);

                // The left and right surface monitor mode objects are built the same way and
                // differ only in their controller names.
                LeftSurface_MonitorModeObj = new MonitorModeObj(this);
                LeftSurface_MonitorModeObj.Handle = (ushort)currentHandle;
                currentHandle++;
                LeftSurface_MonitorModeObj.Parent = this;
                LeftSurface_MonitorModeObj.Name = BaseObject.LeftMonitorModeControllerName;
                BaseObject.ObjectMap.Add(LeftSurface_MonitorModeObj.Handle, LeftSurface_MonitorModeObj);
                BaseObject.ObjectNameMap.Add(LeftSurface_MonitorModeObj.Name, LeftSurface_MonitorModeObj);

                RightSurface_MonitorModeObj = new MonitorModeObj(this);
                RightSurface_MonitorModeObj.Handle = (ushort)currentHandle;
                currentHandle++;
                RightSurface_MonitorModeObj.Parent = this;
                RightSurface_MonitorModeObj.Name = BaseObject.RightMonitorModeControllerName;
                BaseObject.ObjectMap.Add(RightSurface_MonitorModeObj.Handle, RightSurface_MonitorModeObj);
                BaseObject.ObjectNameMap.Add(RightSurface_MonitorModeObj.Name, RightSurface_MonitorModeObj);


                FxController = new FxControllerObj(this);
                FxController.Handle = (ushort)currentHandle;
                currentHandle++;
                FxController.Parent = this;
                FxController.Name = BaseObject.FxControllerName;
                BaseObject.ObjectMap.Add(FxController.Handle, FxController);
                BaseObject.ObjectNameMap.Add(FxController.Name, FxController);

                // The dummy channel is registered in both maps but is not placed in
                // InputChannelArray, and no defaults are copied to it.
                InputChannel DummyChannel = new InputChannel(this, channel_no);
                DummyChannel.Handle = (ushort)currentHandle;
                currentHandle++;
                DummyChannel.Parent = this;
                DummyChannel.Name = "Dummy_Chan";
                BaseObject.ObjectMap.Add(DummyChannel.Handle, DummyChannel);
                BaseObject.ObjectNameMap.Add(DummyChannel.Name, DummyChannel);
               

                // Runs only when every step before it succeeded, so platform-specific controllers
                // take the final handles.
                PlatformSpecificControllers();

            }
            catch (Exception ex)
            {
                // The exception is swallowed. The caller gets no signal, and every object
                // registered before the failure stays in both maps.
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("Create Object error", "General");
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Exception {0}", ex), "General");
                BaseObject.dumpStack();
            }
        }
        /// <summary>
        /// ChannelNo indexes SystemInputChannelNames, not InputChannelArray. An unknown name leaves
        /// bo null, the cast passes the null through, and nothing is sent. The channel's own handle
        /// is given to SetServer twice, together with the state variable id, and then the byte is
        /// applied through SpoofData and sent through SendSpoof.
        /// </summary>
        public void spoofMessageToInputChannel(int ChannelNo, StateVariablesIds.StateVariableIDs.InputChannelSvIds stateVariableID, byte InPutData)
        {
            BaseObject bo;
            BaseObject.ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelNo], out bo);
            InputChannel inputchannelobj = (InputChannel)bo;
            if (inputchannelobj != null)
            {
                SpoofByte spoofByte = new SpoofByte(inputchannelobj);
                spoofByte.SetServer(inputchannelobj.Handle, (ushort)stateVariableID, inputchannelobj.Handle);
                spoofByte.Data = InPutData;
                spoofByte.SpoofData();
                spoofByte.SendSpoof();
            }
        }
        /// <summary>
        /// This is the 16-bit variant and uses SpoofSwitch16. The static type of the argument picks
        /// the overload, so cast the value explicitly, for example (ushort)1, to reach this one.
        /// </summary>
        public void spoofMessageToInputChannel(int ChannelNo, StateVariablesIds.StateVariableIDs.InputChannelSvIds stateVariableID, ushort InPutData)
        {
            BaseObject bo;
            BaseObject.ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelNo], out bo);
            InputChannel inputchannelobj = (InputChannel)bo;
            if (inputchannelobj != null)
            {
                SpoofSwitch16 spoofSwitch16 = new SpoofSwitch16(inputchannelobj);
                spoofSwitch16.SetServer(inputchannelobj.Handle, (ushort)stateVariableID, inputchannelobj.Handle);
                spoofSwitch16.Data = InPutData;
                spoofSwitch16.SpoofData();
                spoofSwitch16.SendSpoof();
            }
        }
        /// <summary>
        /// The float variant uses SpoofGain and follows the same lookup, SetServer, SpoofData and
        /// SendSpoof sequence as the other two overloads.
        /// </summary>
        public void spoofMessageToInputChannel(int ChannelNo, StateVariablesIds.StateVariableIDs.InputChannelSvIds stateVariableID, float InPutData)
        {
            BaseObject bo;
            BaseObject.ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[ChannelNo], out bo);
            InputChannel inputchannelobj = (InputChannel)bo;
            if (inputchannelobj != null)
            {
                SpoofGain spoofGain = new SpoofGain(inputchannelobj);
                spoofGain.SetServer(inputchannelobj.Handle, (ushort)stateVariableID, inputchannelobj.Handle);
                spoofGain.Data = InPutData;
                spoofGain.SpoofData();
                spoofGain.SendSpoof();
            }
        }
        /// <summary>
        /// ChannelNo is used directly as an index into SystemListenChannelNames, with no
        /// GlobalBusOffset added as during creation. Callers must therefore pass an index that
        /// already includes that offset.
        /// </summary>
        private void spoofMessageToMonitorOutputChannel(int ChannelNo, StateVariablesIds.StateVariableIDs.OutputChannelSvIds stateVariableID, ushort InPutData)
        {
            BaseObject bo;
            BaseObject.ObjectNameMap.TryGetValue(BaseObject.SystemListenChannelNames[ChannelNo], out bo);
            OutputChannel outputchannelobj = (OutputChannel)bo;
            if (outputchannelobj != null)
            {
                SpoofSwitch16 spoofSwitch16 = new SpoofSwitch16(outputchannelobj);
                spoofSwitch16.SetServer(outputchannelobj.Handle, (ushort)stateVariableID, outputchannelobj.Handle);
                spoofSwitch16.Data = InPutData;
                spoofSwitch16.SpoofData();
                spoofSwitch16.SendSpoof();
            }
        }
    }
}
