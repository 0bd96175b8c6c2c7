/*
 * Pastes state from the stored CopyChannel onto a target channel. Every scanned state variable
 * whose value differs between the two is written into a reusable spoof message. The collected
 * messages are then bound to the target and sent. For input channels the messages come from the
 * given nested lists or, for the FakeBusses sentinel, from the two Busses tables; for output
 * channels they come from the given lists or, for the FakeMatrix sentinel, from fixed per-bus id
 * blocks. An output paste whose lists include GEQ_OnSp also compares the 31 GEQList entries.
 */
using System;
using System.Collections.Generic;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {

        /// <summary>
        /// Input picks whether both channels are cast to InputChannel or to OutputChannel. DataList
        /// either names the messages to check or is one of the sentinel lists that switch to a
        /// fixed layout.
        /// </summary>
        public void PasteSpecific(BaseObject Channel, bool Input, List<List<SpoofMessage>> DataList)
        {
            // Collects only the messages whose value changed. If DataList repeats a message in
            // several inner lists, that message is added and sent more than once.
            var SpoofList = new List<SpoofMessage>();
            if (Input)
            {
                
                // List has no equality operator, so this is a reference comparison. Only the exact
                // FakeBusses instance selects the bus layout; a list with equal contents goes down
                // the generic path.
                if (DataList != FakeBusses)
                {
                    foreach (var busCopy in DataList)
                    {
                        foreach (var spoofmsg in busCopy)
                        {
                            StateVars StateVar1;
                            StateVars StateVar2;
                            ((InputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds) spoofmsg.SvParamID, out StateVar1);
                            ((InputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds) spoofmsg.SvParamID, out StateVar2);
                            // The static object.Equals compares boxed values by value, so equal
                            // numbers or strings produce no message.
                            if (!Equals(((dynamic)StateVar1).Data, ((dynamic)StateVar2).Data))
                            {
                                StateVariableIDs.InputChannelSvIds svID = (StateVariableIDs.InputChannelSvIds) spoofmsg.SvParamID;
                                // An enum's ToString gives its member name, so any id whose name
                                // contains "Bypass" takes this branch.
                                if (svID.ToString().Contains("Bypass"))
                                {
                                    // The dynamically read Data is explicitly converted to Byte,
                                    // so the message receives a byte rather than the state
                                    // variable's runtime type.
                                    Byte tempByte = (Byte)((dynamic)StateVar1).Data;
                                    ((dynamic)spoofmsg).Data = tempByte;
                                    SpoofList.Add(spoofmsg);
                                }
                                else 
                                {
                                    ((dynamic)spoofmsg).Data = ((dynamic)StateVar1).Data;
                                    SpoofList.Add(spoofmsg);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //works for mono or stereo only
                    int j = 0;
                    // Channels alternate between two tables and j is the index within each. For
                    // example, i=4 uses Busses[0] at [2] and i=5 uses Busses[1] at [2].
                    for (int i = 0; i < MaxOutputChannels; i++)
                    {
                        j = i / 2;
                        if (i % 2 == 0) //even 
                        {
                            // Each item of Busses[0] is itself indexed by j, so the table holds
                            // one indexed message set per parameter.
                            foreach (var spoofmsg in Busses[0])
                            {
                                StateVars StateVar1;
                                StateVars StateVar2;
                                ((InputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds) spoofmsg[j].SvParamID, out StateVar1);
                                ((InputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds) spoofmsg[j].SvParamID, out StateVar2);
                                if (!Equals(((dynamic)StateVar1).Data, ((dynamic)StateVar2).Data))
                                {
                                    ((dynamic)spoofmsg[j]).Data = ((dynamic)StateVar1).Data;
                                    SpoofList.Add(spoofmsg[j]);
                                }
                            }
                        }
                        else 
                        {
                            // The odd-channel counterpart of the loop above, reading Busses[1]
                            // with the same j.
                            foreach (var spoofmsg in Busses[1])
                            {
                                StateVars StateVar1;
                                StateVars StateVar2;
                                ((InputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds) spoofmsg[j].SvParamID, out StateVar1);
                                ((InputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds) spoofmsg[j].SvParamID, out StateVar2);
                                if (!Equals(((dynamic)StateVar1).Data, ((dynamic)StateVar2).Data))
                                {
                                    ((dynamic)spoofmsg[j]).Data = ((dynamic)StateVar1).Data;
                                    SpoofList.Add(spoofmsg[j]);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Set while scanning the generic lists and used after them. The FakeMatrix path
                // never sets it.
                bool doRx = false;
                if (DataList != FakeMatrix)
                {
                    foreach (var busCopy in DataList)
                    {
                        foreach (var spoofmsg in busCopy)
                        {
                            StateVariableIDs.OutputChannelSvIds svID;

                            StateVars StateVar1;
                            StateVars StateVar2;
                            ((OutputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds) spoofmsg.SvParamID, out StateVar1);
                            ((OutputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds) spoofmsg.SvParamID, out StateVar2);
                            if (!Equals(((dynamic)StateVar1).Data, ((dynamic)StateVar2).Data))
                            {
                                svID = (StateVariableIDs.OutputChannelSvIds) spoofmsg.SvParamID;
                                if ((svID).ToString().Contains("Bypass"))
                                {
                                    Byte tempByte = (Byte)((dynamic)StateVar1).Data;
                                    ((dynamic)spoofmsg).Data = tempByte;
                                    SpoofList.Add(spoofmsg);
                                }
                                else 
                                {
                                    ((dynamic)spoofmsg).Data = ((dynamic)StateVar1).Data;
                                    SpoofList.Add(spoofmsg);
                                }
                            }
                            // This is a reference test made whether or not the value differed, so
                            // any list containing GEQ_OnSp triggers the GEQ comparison below.
                            if (spoofmsg == GEQ_OnSp)
                                doRx = true;
                        }
                    }
                }
                else
                {
                    //order is Enable,Name,ON/SW,Gain
                    ushort step = 4;
                    // Each bus owns four consecutive ids starting at 95 in the order given above.
                    // For example, i=2 gives j=8, so ids 103, 104, 105 and 106 feed
                    // Bus_EnableSp[2], Bus_NameSp[2], Bus_OnSwSp[2] and Bus_GainSp[2].
                    ushort j=0;
                    
                    for (ushort i = 0; i < MaxOutputChannels; i++) 
                    {
                        j = (ushort)(i * step);
                        StateVars StateVar1;
                        StateVars StateVar2;
                        
                        ((OutputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(95 + j), out StateVar1);
                        ((OutputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(95 + j), out StateVar2);
                        // Here the casts are to concrete StateVars subtypes instead of dynamic. A
                        // variable of another type at that id throws InvalidCastException.
                        if (!Equals(((StateVarsSwitch)StateVar1).Data, ((StateVarsSwitch)StateVar2).Data))
                        {
                            Bus_EnableSp[i].Data = ((StateVarsSwitch)StateVar1).Data;
                            SpoofList.Add(Bus_EnableSp[i]);
                        }

                        ((OutputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(96 + j), out StateVar1);
                        ((OutputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(96 + j), out StateVar2);
                        // Names are compared as strings by value, so an identical name on the
                        // target sends nothing.
                        if (!Equals(((StateVarsString)StateVar1).Data, ((StateVarsString)StateVar2).Data))
                        {
                            Bus_NameSp[i].Data = ((StateVarsString)StateVar1).Data;
                            SpoofList.Add(Bus_NameSp[i]);
                        }

                        ((OutputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(97 + j), out StateVar1);
                        ((OutputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(97 + j), out StateVar2);
                        if (!Equals(((StateVarsSwitch)StateVar1).Data, ((StateVarsSwitch)StateVar2).Data))
                        {
                            Bus_OnSwSp[i].Data = ((StateVarsSwitch)StateVar1).Data;
                            SpoofList.Add(Bus_OnSwSp[i]);
                        }

                        ((OutputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(98 + j), out StateVar1);
                        ((OutputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(ushort)(98 + j), out StateVar2);
                        // Gain follows the same pattern; only the Data is copied into the shared
                        // Bus_GainSp message before it is queued.
                        if (!Equals(((StateVarsGain)StateVar1).Data, ((StateVarsGain)StateVar2).Data))
                        {
                            Bus_GainSp[i].Data = ((StateVarsGain)StateVar1).Data;
                            SpoofList.Add(Bus_GainSp[i]);
                        }
                    }
                }
                // Reached only from the generic output path, after every listed message has been
                // checked.
                if (doRx)
                { 
                    // Covers indices 0 to 30. Each item of GEQList[0] is indexed by i, so every
                    // GEQ parameter is compared for all 31 positions.
                    for (int i = 0; i < 31; i++)
                    {
                        foreach (var spoofmsg in GEQList[0])
                        {
                            StateVars StateVar1;
                            StateVars StateVar2;
                            ((OutputChannel)(object)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds) spoofmsg[i].SvParamID, out StateVar1);
                            ((OutputChannel)(object)Channel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds) spoofmsg[i].SvParamID, out StateVar2);
                            if (!Equals(((dynamic)StateVar1).Data, ((dynamic)StateVar2).Data))
                            {
                                ((dynamic)spoofmsg[i]).Data = ((dynamic)StateVar1).Data;
                                SpoofList.Add(spoofmsg[i]);
                            }
                        }
                    }
                }

            }
            // Sending starts only after every comparison has finished. An exception during
            // collection therefore sends nothing.
            foreach (var spoofmsg in SpoofList)
            {
                // The messages are shared and reused, so the target handle, this object's Handle
                // and Parent are overwritten on each paste before SpoofData and SendSpoof run.
                spoofmsg.SetServer(Channel.Handle, Handle);
                spoofmsg.Parent = Channel;
                spoofmsg.SpoofData();
                spoofmsg.SendSpoof();
            }

        }

    }
}
