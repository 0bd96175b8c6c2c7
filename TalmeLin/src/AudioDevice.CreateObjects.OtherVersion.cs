/*
 * Builds the audio device's object graph at startup and provides helpers that push values into
 * input channels. CreateAudioObjects creates each object in a fixed order: the device itself, the
 * numbered IO racks, the slave rack routing, the local, FX, Waves and Aux racks, stereo input
 * pairs, an optional LCR trio, stereo output buses, listen buses, the group and mode controllers,
 * and finally a dummy input channel. Each object draws the next handle from the shared
 * currentHandle counter and is registered in ObjectMap by handle and in ObjectNameMap by name. The
 * spoof overloads find an input channel by its system name in ObjectNameMap and send a byte,
 * ushort or float value to one of its state variables.
 */
using System;
using System.IO;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin

{
    public partial class AudioDevice : DeviceManager
    {
        /// <summary>
        /// Handles are handed out strictly in creation order, so moving any block changes the
        /// handle of every object created after it.
        /// </summary>
        public void CreateAudioObjects()
        {
            // An exception from any step stops construction at that point. Objects registered
            // before it stay in both maps, and PlatformSpecificControllers is not called.
            try
            {
               
                Logger.Write("CreateAudioObjects", "General");

                // The driver's console mode is stored as a byte before the rack loop, because each
                // rack's Present value depends on whether this console is a SLAVE.
                MegaCommsConsoleMode = (byte)AudioDriver.ConsoleMode;


                // create the Audio Device

                Handle = currentHandle++;

                // The device takes the first handle. Every later object takes the next value
                // through the post-increment, so handles run consecutively with no gaps.
                ObjectMap.Add(Handle, this);
                ObjectNameMap.Add(Name, this);

                // create the I/O controllers

                for (int i = 0; i < BaseObject.MaxNumberOfIoRacks; i++)
                {
                    // Remote racks use controller numbers from 2 upward, because 0, 1, 4 and 5 go
                    // to the local, FX, Waves and Aux racks below. For example, i = 0 gives rack
                    // 2, named RackControllerNames[2]. The initializer sets Handle after the
                    // constructor has run.
                    IO_RackArray[i] = new IORackControl(this, (ushort)(2 + i), BaseObject.eRackType.Megamixer_Default) { Parent = this, Name = BaseObject.RackControllerNames[(ushort)(2 + i)], Handle = currentHandle++, };
                    ObjectMap.Add(IO_RackArray[i].Handle, IO_RackArray[i]);
                    ObjectNameMap.Add(IO_RackArray[i].Name, IO_RackArray[i]);
                    // In any mode other than SLAVE the rack starts with Present 0x0. In SLAVE mode
                    // it starts with 0x80.
                    if (MegaCommsConsoleMode != (byte)AudioDriver.eConsoleMode.SLAVE)
                    {
                        IO_RackArray[i].Present = 0x0;
                        Console.WriteLine("Master Mode Normal Rack Mapping");
                    }
                    else
                    {
                        Console.WriteLine("Slave Mode looking for Custom Rack maps");
                        IO_RackArray[i].Present = 0x80;
                        // The two head-amp branches only write different console messages and
                        // leave the racks unchanged.
                        if (HeadAmpConsoleMode != (byte)AudioDriver.eConsoleMode.SLAVE)
                        {
                                Console.WriteLine("Slave Mode With HeadAmp Control");
                           
                           
                        }
                        else
                        {

                            Console.WriteLine("Slave Mode No HeadAmp Control");

                        }

                    }

                }

                // slave rack routing: create the defaults or read the custom maps

                string slaveRackFile = Path.Combine(di.Root.ToString(), EcoProp.GalritraProjectsLocation, EcoProp.GalritraSlaveRackRouting);
                // The routing file path joins the drive root, the projects folder and the routing
                // file name. If the file is absent, the path goes to CreateDefaultSlaveRacks;
                // otherwise ReadCustomSlaveRacks reads it. This runs after the numbered racks
                // exist.
                if (!File.Exists(slaveRackFile))
                {
                    CreateDefaultSlaveRacks(slaveRackFile);
                }
                else
                {
                    ReadCustomSlaveRacks(slaveRackFile);
                }

                // Local IO Controller

                if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.EngineRoom)
                {
                    // The rack type is passed to the constructor and also set again on TypeOfRack.
                    // An EngineRoom console gets an EngineRoom local rack, and every other console
                    // type falls through to the LHS rack.
                    LocalIO_Rack = new IORackControl(this, 0, BaseObject.eRackType.CDC_EngineRoom) { Parent = this, Name = BaseObject.RackControllerNames[0], Handle = currentHandle++, };
                    LocalIO_Rack.TypeOfRack = BaseObject.eRackType.CDC_EngineRoom;
                }
                else
                {
                    LocalIO_Rack = new IORackControl(this, 0, BaseObject.eRackType.CDC_LHS) { Parent = this, Name = BaseObject.RackControllerNames[0], Handle = currentHandle++, };
                    LocalIO_Rack.TypeOfRack = BaseObject.eRackType.CDC_LHS;
                }




                // Unlike the numbered racks, the local, FX, Waves and Aux racks start with Present
                // 0 whatever the console mode is.
                LocalIO_Rack.Present = 0x00;
                ObjectMap.Add(LocalIO_Rack.Handle, LocalIO_Rack);
                ObjectNameMap.Add(LocalIO_Rack.Name, LocalIO_Rack);


                // FX IO Controller

                Fx_IO_Rack = new IORackControl(this, 1, BaseObject.eRackType.Megamixer_FX) { Parent = this, Name = BaseObject.RackControllerNames[1], Handle = currentHandle++, };
                // The FX rack is controller 1 and takes RackControllerNames[1].
                Fx_IO_Rack.TypeOfRack = BaseObject.eRackType.Megamixer_FX;
                Fx_IO_Rack.Present = 0x00;
                ObjectMap.Add(Fx_IO_Rack.Handle, Fx_IO_Rack);
                ObjectNameMap.Add(Fx_IO_Rack.Name, Fx_IO_Rack);


                // WAVES IO Controller

                Waves_IO_Rack = new IORackControl(this, 4, BaseObject.eRackType.Megamixer_Waves) { Parent = this, Name = BaseObject.RackControllerNames[4], Handle = currentHandle++, };
                // The Waves rack is controller 4, set up the same way as the FX rack.
                Waves_IO_Rack.TypeOfRack = BaseObject.eRackType.Megamixer_Waves;
                Waves_IO_Rack.Present = 0x00;
                ObjectMap.Add(Waves_IO_Rack.Handle, Waves_IO_Rack);
                ObjectNameMap.Add(Waves_IO_Rack.Name, Waves_IO_Rack);
                // Outputs 62 and 63 of the Waves rack are marked unavailable right after it is
                // registered.
                Waves_IO_Rack.MarkUnavailableOutput(62);
                Waves_IO_Rack.MarkUnavailableOutput(63);


                // AUX IO Controller

                Aux_IO_Rack = new IORackControl(this, 5, BaseObject.eRackType.Megamixer_Aux) { Parent = this, Name = BaseObject.RackControllerNames[5], Handle = currentHandle++, };
                // The Aux rack is controller 5 and the last rack created.
                Aux_IO_Rack.TypeOfRack = BaseObject.eRackType.Megamixer_Aux;
                Aux_IO_Rack.Present = 0x00;
                ObjectMap.Add(Aux_IO_Rack.Handle, Aux_IO_Rack);
                ObjectNameMap.Add(Aux_IO_Rack.Name, Aux_IO_Rack);


                // channelcount indexes InputChannelArray and is also the number passed to each
                // InputChannel constructor. It starts at 0 even when MinInputChannels does not.
                ushort channelcount = 0;

                // Log markers around each creation stage show in the log how far construction got.
                Logger.Write("Creating Input Channel AudioObjects", "General");

                // Each pass creates a left/right pair, and the i++ inside the body makes i step by
                // two. For example, with MinInputChannels = 0, the first pass uses name indexes 0
                // and 1, the second 2 and 3, while channelcount goes 0, 1, then 2, 3.
                for (int i = BaseObject.MinInputChannels; i < BaseObject.MaxInputChannels; i++)
                {

                    InputChannel NewChannelLeft = new InputChannel(this, channelcount)
                    {
                        Handle = currentHandle++,  // Handle
                    };


                    InputChannelArray[channelcount++] = NewChannelLeft;

                    StateVars stateVars;

                    // The user-facing name goes into the channel's name state variable. The system
                    // name set below is the key used in ObjectNameMap and by the spoof methods.
                    NewChannelLeft.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.ChannelNameId, out stateVars);

                    StateVarsString stateVarsString = (StateVarsString)stateVars;

                    stateVarsString.Data = BaseObject.DisplayedInputChannelMainNames[i];

                    NewChannelLeft.Parent = this;    // DM pointer
                    NewChannelLeft.Name = BaseObject.SystemInputChannelNames[i];
                    ObjectMap.Add(NewChannelLeft.Handle, NewChannelLeft);
                    ObjectNameMap.Add(NewChannelLeft.Name, NewChannelLeft);


                    // Moving i forward here makes the right-hand channel read the next entry in
                    // both name tables.
                    i++; // Get ready for the right hand one.

                    InputChannel NewChannelRight = new InputChannel(this, channelcount)
                    {
                        Handle = currentHandle++,  // Handle



                    };

                    // The right-hand channel takes the array slot right after its left partner.
                    InputChannelArray[channelcount++] = NewChannelRight;

                    NewChannelRight.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.ChannelNameId, out stateVars);
                    stateVarsString = (StateVarsString)stateVars;
                    stateVarsString.Data = BaseObject.DisplayedInputChannelMainNames[i];


                    NewChannelRight.Parent = this;    // DM pointer
                    NewChannelRight.Name = BaseObject.SystemInputChannelNames[i];
                    ObjectMap.Add(NewChannelRight.Handle, NewChannelRight);
                    ObjectNameMap.Add(NewChannelRight.Name, NewChannelRight);

                    //link them together.

                    NewChannelLeft.PairedChannel = NewChannelRight;
                    // Each channel of a pair points at the other, so the link can be followed from
                    // either side.
                    NewChannelRight.PairedChannel = NewChannelLeft;

                    // give them default values

                    NewChannelLeft.CopyDefaultValues();
                    // Defaults are copied only after the pair is linked, so both channels already
                    // know their partner when their default values are applied.
                    NewChannelRight.CopyDefaultValues();

                }

                Logger.Write("Created Input Channel AudioObjects", "General");

                // channelcount now counts output modules. The number passed is 640 + channelcount,
                // and the count runs on through the LCR, output and listen buses. For example,
                // three LCR channels take 640 to 642, and the first output pair then takes 643 and
                // 644.
                channelcount = 0;

                // The LCR trio is built only when there are more than two listen channels.
                // Otherwise output numbering starts at 640.
                if (BaseObject.MaxListenChannels > 2)
                {
                    for (int i = 0; i < (LcrArray.Length); i++)
                    {
                        // Lcr  output

                        OutputChannel NewLcrChannel = new OutputChannel(this, (ushort)(640 + channelcount), true)
                        {

                        };

                        // Unlike the input channels, LCR channels get their handle after
                        // construction, in creation order.
                        LcrArray[i] = NewLcrChannel;

                        StateVars stateVars;

                        NewLcrChannel.SvMap.TryGetValue(StateVariableIDs.OutputChannelSvIds.ChannelNameId, out stateVars);
                        Galritra.Objects.StateVarsString stateVarsString = (Galritra.Objects.StateVarsString)stateVars;
                        stateVarsString.Data = BaseObject.DislayedLCROutputBusNames[i];

                        NewLcrChannel.Handle = currentHandle++;  // Handle
                        NewLcrChannel.Parent = this;            // DM pointer
                        // The system name comes from SystemMixChannelNames, while the displayed
                        // name comes from the LCR bus name table.
                        NewLcrChannel.Name = BaseObject.SystemMixChannelNames[i];
                        ObjectMap.Add(NewLcrChannel.Handle, NewLcrChannel);
                        ObjectNameMap.Add(NewLcrChannel.Name, NewLcrChannel);

                        // InitAsLCR runs before the defaults are output, so the defaults go to the
                        // DSP with the channel already set up as an LCR channel.
                        NewLcrChannel.InitAsLCR();
                        NewLcrChannel.OutputDefaultValuestoDSP();


                        channelcount++;

                    }
                    // The pairing uses indexes 0 to 2, so a non-empty LcrArray must hold at least
                    // three entries. Each channel points at the other two, in index order.
                    if (LcrArray.Length > 0)
                    {
                        // Pair each of these channels with the other two
                        LcrArray[0].LCRPairedChannelA = LcrArray[1];
                        LcrArray[0].LCRPairedChannelB = LcrArray[2];

                        LcrArray[1].LCRPairedChannelA = LcrArray[0];
                        LcrArray[1].LCRPairedChannelB = LcrArray[2];

                        LcrArray[2].LCRPairedChannelA = LcrArray[0];
                        LcrArray[2].LCRPairedChannelB = LcrArray[1];
                    }

                    // This message is written only when the LCR block ran.
                    Logger.Write("Created LCR Channel AudioObjects", "General");
                }
                // j fills OutputBusArray from 0, while channelcount keeps the module numbering
                // that continues after the LCR channels.
                int j = 0;
                Logger.Write("Creating output Channel AudioObjects", "General");

                // As with the inputs, each pass creates a pair and i steps by two. ModuleID is set
                // to the same 640 + channelcount value that was passed to the constructor.
                for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
                {

                    // Left-hand channels


                    OutputChannel NewOutputLeft = new OutputChannel(this, (ushort)(640 + channelcount), false)
                    {
                        ModuleID = (ushort)(640 + channelcount),
                    };

                    // The count moves on right away, so the right-hand channel gets the next
                    // module number.
                    channelcount++;


                    // Left and right channels fill neighbouring OutputBusArray slots.
                    OutputBusArray[j++] = NewOutputLeft;

                    StateVars stateVars;

                    NewOutputLeft.SvMap.TryGetValue(StateVariableIDs.OutputChannelSvIds.ChannelNameId, out stateVars);
                    Galritra.Objects.StateVarsString stateVarsString = (Galritra.Objects.StateVarsString)stateVars;
                    stateVarsString.Data = BaseObject.DisplayedOutputBusNames[i];


                    NewOutputLeft.Handle = currentHandle++;  // Handle
                    NewOutputLeft.Parent = this;            // DM pointer
                    // The system name is looked up at i + MaxMixChannels, but the displayed name
                    // uses i with no offset.
                    NewOutputLeft.Name = BaseObject.getSystemOutputChannelNames((ushort)(i + BaseObject.MaxMixChannels));
                    ObjectMap.Add(NewOutputLeft.Handle, NewOutputLeft);
                    ObjectNameMap.Add(NewOutputLeft.Name, NewOutputLeft);

                    // Right-hand channels

                    OutputChannel NewOutputRight = new OutputChannel(this, (ushort)(640 + channelcount), false)
                    {
                        ModuleID = (ushort)(640 + channelcount),

                    };

                    OutputBusArray[j++] = NewOutputRight;

                    // i moves forward after the array store but before the name lookups, so the
                    // right channel reads the odd-numbered name entries.
                    i++; // Get ready for the right hand one.

                    channelcount++;


                    NewOutputRight.SvMap.TryGetValue(StateVariableIDs.OutputChannelSvIds.ChannelNameId, out stateVars);
                    stateVarsString = (Galritra.Objects.StateVarsString)stateVars;
                    stateVarsString.Data = BaseObject.DisplayedOutputBusNames[i];

                    NewOutputRight.Handle = currentHandle++;  // Handle
                    NewOutputRight.Parent = this;            // DM pointer
                    NewOutputRight.Name = BaseObject.getSystemOutputChannelNames((ushort)(i + BaseObject.MaxMixChannels));
                    ObjectMap.Add(NewOutputRight.Handle, NewOutputRight);
                    ObjectNameMap.Add(NewOutputRight.Name, NewOutputRight);

                    // give them default values

                    NewOutputLeft.OutputDefaultValuestoDSP();

                    // Output defaults go to the DSP before the pair is linked, which is the
                    // opposite order to the input channels.
                    NewOutputRight.OutputDefaultValuestoDSP();

                    //link them together.

                    NewOutputLeft.PairedChannel = NewOutputRight;
                    // The output channels are paired both ways, like the input pairs.
                    NewOutputRight.PairedChannel = NewOutputLeft;


                }

                Logger.Write("Created output Channel AudioObjects", "General");

                // These two channels are placeholders with no handle and no map entry. They are
                // replaced only if a listen bus has a matching system name.
                OutputChannel monoHsChannel = new OutputChannel(this);

                // Because both placeholders are always non-null, the null check below always
                // passes. If no bus name matches, the placeholders end up paired with each other.
                OutputChannel otherMonoChannel = new OutputChannel(this);

                for (int i = 0; i < BaseObject.MaxListenChannels; i++)
                {
                    // Listen buses continue the module numbering after the last output channel and
                    // fill MonitorBusArray from index 0.
                    OutputChannel NewOutputMonitor = new OutputChannel(this, (ushort)(640 + channelcount), false);

                    MonitorBusArray[i] = NewOutputMonitor;

                    StateVars stateVars;

                    NewOutputMonitor.SvMap.TryGetValue(StateVariableIDs.OutputChannelSvIds.ChannelNameId, out stateVars);
                    Galritra.Objects.StateVarsString stateVarsString = (Galritra.Objects.StateVarsString)stateVars;
                    // Both listen name tables are read at i + GlobalBusOffset, so that offset plus
                    // MaxListenChannels must stay inside each table.
                    stateVarsString.Data = BaseObject.DisplayedListenChannelNames[i + BaseObject.GlobalBusOffset];

                    NewOutputMonitor.Handle = currentHandle++;  // Handle
                    NewOutputMonitor.Parent = this;            // DM pointer
                    NewOutputMonitor.Name = BaseObject.SystemListenChannelNames[i + BaseObject.GlobalBusOffset];
                    ObjectMap.Add(NewOutputMonitor.Handle, NewOutputMonitor);
                    ObjectNameMap.Add(NewOutputMonitor.Name, NewOutputMonitor);



                    // Each listen bus sends its defaults to the DSP before the next one is
                    // created.
                    NewOutputMonitor.OutputDefaultValuestoDSP();

                    // The phones pair is found by exact system name, so renaming those entries
                    // breaks the pairing.
                    if (NewOutputMonitor.Name == "Output_PhonesLeft") monoHsChannel = NewOutputMonitor;

                    if (NewOutputMonitor.Name == "Output_PhonesRight") otherMonoChannel = NewOutputMonitor;


                    // The count goes up after each listen bus, so the next bus takes the next
                    // module number.
                    channelcount++;


                }

            

                 // The count skips two more numbers after the listen buses. The result is passed
                 // as-is to the dummy input channel's constructor.
                 channelcount += 2;


                // When both phones buses exist, they are paired both ways like the stereo buses.
                if ((monoHsChannel != null) && (otherMonoChannel != null))
                {
                    monoHsChannel.PairedChannel = otherMonoChannel;
                    otherMonoChannel.PairedChannel = monoHsChannel;
                }

                // Mute Group class

                MuteGroupCtl newMute = new MuteGroupCtl(this);

                // The mute group controller takes the name at index 0 of MuteControllerNames.
                newMute.Handle = currentHandle++;           // Handle
                newMute.Parent = this;                      // DM pointer
                newMute.Name = BaseObject.MuteControllerNames[0];
                ObjectMap.Add(newMute.Handle, newMute);
                ObjectNameMap.Add(newMute.Name, newMute);

                // The button array is allocated here, and each button is given its own index i.
                UserOptionControllerObj = new UserOptionButtonCtl[BaseObject.MaxUserButtons];

                for (int i = 0; i < BaseObject.MaxUserButtons; i++)
                {
                    UserOptionControllerObj[i] = new UserOptionButtonCtl(this, i);        // User Options Handle
                    UserOptionControllerObj[i].Handle = currentHandle++;
                    UserOptionControllerObj[i].Parent = this;
                    UserOptionControllerObj[i].Name = BaseObject.UserControlObjNames[i];
                    ObjectMap.Add(UserOptionControllerObj[i].Handle, UserOptionControllerObj[i]);
                    ObjectNameMap.Add(UserOptionControllerObj[i].Name, UserOptionControllerObj[i]);

                }

                // GPIO class

                GPIOCtl newGPIOController = new GPIOCtl(this);

                newGPIOController.Handle = currentHandle++; // GPIOController
                newGPIOController.Parent = this;
                // The GPIO controller takes a fixed name rather than one from a name table.
                newGPIOController.Name = "GPIOController";
                ObjectMap.Add(newGPIOController.Handle, newGPIOController);
                ObjectNameMap.Add(newGPIOController.Name, newGPIOController);


                // Vca Group class

                VcaCotrollerObj = new VcaGroupCtl(this);

                // The VCA controller is kept in a field, unlike the mute and GPIO controllers,
                // which are held only in the maps.
                VcaCotrollerObj.Handle = currentHandle++;           // Handle
                VcaCotrollerObj.Parent = this;          // DM pointer
                VcaCotrollerObj.Name = BaseObject.VcaControllerNames[0];
                ObjectMap.Add(VcaCotrollerObj.Handle, VcaCotrollerObj);
                ObjectNameMap.Add(VcaCotrollerObj.Name, VcaCotrollerObj);


                // Monitor class

                MonitorCtlObj = new MonitorCtl(this);

                // The monitor controller follows the same handle, parent, name and registration
                // steps as the controllers above.
                MonitorCtlObj.Handle = currentHandle++;           // Handle
                MonitorCtlObj.Parent = this;          // DM pointer
                MonitorCtlObj.Name = BaseObject.MonitorControllerName;
                ObjectMap.Add(MonitorCtlObj.Handle, MonitorCtlObj);
                ObjectNameMap.Add(MonitorCtlObj.Name, MonitorCtlObj);


                // Delay Group class

                DelayGroupControllerObj = new DelayGroupCtl(this);

                // The delay group controller takes the name at index 0 of
                // DelaygroupControllerNames.
                DelayGroupControllerObj.Handle = currentHandle++;           // Handle
                DelayGroupControllerObj.Parent = this;          // DM pointer
                DelayGroupControllerObj.Name = BaseObject.DelaygroupControllerNames[0];
                ObjectMap.Add(DelayGroupControllerObj.Handle, DelayGroupControllerObj);
                ObjectNameMap.Add(DelayGroupControllerObj.Name, DelayGroupControllerObj);

                // Left Monitor modes class

                LeftSurface_MonitorModeObj = new MonitorModeObj(this)
                {
                    Handle = currentHandle++,           // Handle
                    Parent = this,          // DM pointer
                    Name = BaseObject.LeftMonitorModeControllerName
                };
                // The left and right surface mode objects differ only in their controller name.
                ObjectMap.Add(LeftSurface_MonitorModeObj.Handle, LeftSurface_MonitorModeObj);
                ObjectNameMap.Add(LeftSurface_MonitorModeObj.Name, LeftSurface_MonitorModeObj);


                // Right Monitor modes class

                RightSurface_MonitorModeObj = new MonitorModeObj(this)
                {
                    Handle = currentHandle++,           // Handle
                    Parent = this,          // DM pointer
                    Name = BaseObject.RightMonitorModeControllerName
                };
                // The right surface mode object is registered the same way as the left one.
                ObjectMap.Add(RightSurface_MonitorModeObj.Handle, RightSurface_MonitorModeObj);
                ObjectNameMap.Add(RightSurface_MonitorModeObj.Name, RightSurface_MonitorModeObj);

                // FX controller

                FxController = new FxControllerObj(this)
                {
                    Handle = currentHandle++,           // Handle
                    Parent = this,          // DM pointer
                    Name = BaseObject.FxControllerName
                };
                // The FX controller is the last named controller created before the dummy channel.
                ObjectMap.Add(FxController.Handle, FxController);
                ObjectNameMap.Add(FxController.Name, FxController);


                // This must be the last object handle created

                InputChannel DummyInputChannel = new InputChannel(this, channelcount)
                {
                    Handle = currentHandle++,  // Handle
                };
                // The dummy channel is registered in both maps only. It is not stored in
                // InputChannelArray and gets no displayed name and no default values.
                DummyInputChannel.Parent = this;    // DM pointer
                DummyInputChannel.Name = "Dummy_Chan";
                ObjectMap.Add(DummyInputChannel.Handle, DummyInputChannel);
                ObjectNameMap.Add(DummyInputChannel.Name, DummyInputChannel);




                // Platform-specific setup runs only after every object above has been created
                // without an exception.
                PlatformSpecificControllers();
            }

            catch (Exception e)
            {

                // The exception is logged and the stack is dumped, and the method then returns
                // normally, so callers get no error from a failed build.
                Logger.Write("Create Object error", "General");
                Logger.Write(string.Format("Exception {0}", e), "General");

                // The stack dump comes after both log writes.
                BaseObject.dumpStack();

            }

            // The map counts are printed on success and on failure alike, which shows how many
            // objects were registered.
            Console.WriteLine("ObjectMap {0}", ObjectMap.Count);
            Console.WriteLine("ObjectNameMap {0}", ObjectNameMap.Count);
        }


        /// <summary>
        /// ChannelNo indexes SystemInputChannelNames, the same table used to name the input
        /// channels. If no object has that name, TryGetValue leaves inputObject null and nothing is
        /// sent.
        /// </summary>
        public void spoofMessageToInputChannel(int ChannelNo, StateVariableIDs.InputChannelSvIds stateVariableID, byte InPutData)

        {

            BaseObject inputObject;

            ObjectNameMap.TryGetValue(SystemInputChannelNames[ChannelNo], out inputObject);

            InputChannel localChannel = (InputChannel)inputObject;

            if (localChannel != null)
            {
                SpoofByte newSpoofer = new SpoofByte(localChannel);
                // The channel handle is passed to SetServer twice, with the state variable id cast
                // to ushort. Data is then set, SpoofData is called, and SendSpoof is called, in
                // that order.
                newSpoofer.SetServer(localChannel.Handle, (ushort)stateVariableID, localChannel.Handle);
                newSpoofer.Data = InPutData;
                newSpoofer.SpoofData();
                newSpoofer.SendSpoof();
            }
        }
        /// <summary>
        /// This overload is chosen for a ushort value and sends it through SpoofSwitch16; otherwise
        /// it matches the byte version.
        /// </summary>
        public void spoofMessageToInputChannel(int ChannelNo, StateVariableIDs.InputChannelSvIds stateVariableID, ushort InPutData)

        {

            BaseObject inputObject;

            ObjectNameMap.TryGetValue(SystemInputChannelNames[ChannelNo], out inputObject);

            InputChannel localChannel = (InputChannel)inputObject;

            if (localChannel != null)
            {
                SpoofSwitch16 newSpoofer = new SpoofSwitch16(localChannel);
                newSpoofer.SetServer(localChannel.Handle, (ushort)stateVariableID, localChannel.Handle);
                newSpoofer.Data = InPutData;
                newSpoofer.SpoofData();
                newSpoofer.SendSpoof();
            }
        }
        /// <summary>
        /// This overload is chosen for a float value and sends it through SpoofGain. An int
        /// variable converts implicitly only to float, so it also ends up here.
        /// </summary>
        public void spoofMessageToInputChannel(int ChannelNo, StateVariableIDs.InputChannelSvIds stateVariableID, float InPutData)

        {

            BaseObject inputObject;

            ObjectNameMap.TryGetValue(SystemInputChannelNames[ChannelNo], out inputObject);

            InputChannel localChannel = (InputChannel)inputObject;

            if (localChannel != null)
            {
                SpoofGain newSpoofer = new SpoofGain(localChannel);
                newSpoofer.SetServer(localChannel.Handle, (ushort)stateVariableID, localChannel.Handle);
                newSpoofer.Data = InPutData;
                newSpoofer.SpoofData();
                newSpoofer.SendSpoof();
            }
        }
    }
}
