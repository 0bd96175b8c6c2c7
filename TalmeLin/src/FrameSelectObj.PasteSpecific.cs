/*
 * Copies state-variable values from CopyChannel onto a target input or output channel and sends
 * only the values that differ. PasteSpecific picks where the candidate spoof messages come from:
 * the caller's DataList, or, when DataList is the FakeBusses or FakeMatrix list itself, a
 * per-channel walk over Busses or over the Bus_*Sp arrays. For each candidate it reads the same
 * state-variable id from both channels' SvMap. When the Data values are unequal, it writes the
 * copy's value into the spoof message and queues it. The queued messages are then bound to the
 * target channel and this object, and sent in the order they were queued.
 */
using System;
using Galritra;
using Galritra.Objects;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using InputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds;
using OutputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds;

namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {
        /// <summary>
        /// Aligns:
        /// First Channel, then Room Copy Channel Data (since copy channel is just a utility within the object)
        /// </summary>
        public void PasteSpecific(BaseObject Channel, bool Input, List<List<SpoofMessage>> DataList)
        {
            // Collects each spoof whose value changed; nothing in this method is sent until all
            // comparisons finish.
            List<SpoofMessage> pasteSpoofs = new List<SpoofMessage>();
            // input
            if (Input)
            {
                // The != is a reference comparison on the list, so only the FakeBusses instance
                // itself selects the bus walk; a list with the same contents goes through the
                // generic loop.
                if(DataList != FakeBusses)
                {
                    foreach (List<SpoofMessage> dataType in DataList)
                    {
                        foreach (SpoofMessage data in dataType)
                        {
                            ((InputChannel)CopyChannel).SvMap.TryGetValue((InputChannelSvIds)data.SvParamID, out StateVars copySv);
                            ((InputChannel)Channel).SvMap.TryGetValue((InputChannelSvIds)data.SvParamID, out StateVars currSv);
                            // Static object.Equals compares the boxed Data values, so equal values
                            // of the same type are skipped and never queued. Both channels need an
                            // entry for the id: a missing one leaves the StateVars null, and the
                            // dynamic Data read then throws.
                            if (!Equals(((dynamic)copySv).Data, ((dynamic)currSv).Data))
                            {
                                // bypass errors
                                if (((InputChannelSvIds)data.SvParamID).ToString().Contains("Bypass"))
                                {
                                    // For parameters whose enum name contains "Bypass", the copy's
                                    // value is explicitly converted to byte before it is stored,
                                    // so the spoof carries a byte rather than the state variable's
                                    // own Data type.
                                    byte dataByte = (byte)((dynamic)copySv).Data;
                                    ((dynamic)data).Data = dataByte;
                                    pasteSpoofs.Add(data);
                                    // Skips the general assignment below so the byte value is not
                                    // overwritten.
                                    continue;
                                }

                                ((dynamic)data).Data = ((dynamic)copySv).Data;
                                // Other values are copied through dynamic and keep the state
                                // variable's own Data type.
                                pasteSpoofs.Add(data);
                            }
                        }
                    }
                }
               
                else
                {
                    int busId = 0;
                    for(int i = 0; i < MaxOutputChannels; i++)
                    {
                        // Adjacent indices share one bus slot: i = 4 and i = 5 both give busId 2.
                        busId = i / 2; // mono - stereo
                        // Even indices read from Busses[0] and odd ones from Busses[1]; each
                        // SpoofMessage[] there needs at least MaxOutputChannels / 2, rounded up,
                        // entries.
                        if(i % 2 == 0)
                        {
                            foreach (SpoofMessage[] data in Busses[0])
                            {
                                ((InputChannel)CopyChannel).SvMap.TryGetValue((InputChannelSvIds)data[busId].SvParamID, out StateVars copySv);
                                ((InputChannel)Channel).SvMap.TryGetValue((InputChannelSvIds)data[busId].SvParamID, out StateVars currSv);
                                if (!Equals(((dynamic)copySv).Data, ((dynamic)currSv).Data))
                                {
                                    ((dynamic)data[busId]).Data = ((dynamic)copySv).Data;
                                    pasteSpoofs.Add(data[busId]);
                                }
                            }
                        }
                        else
                        {
                            // Same comparison as the even branch, against the second bus group.
                            foreach (SpoofMessage[] data in Busses[1])
                            {
                                ((InputChannel)CopyChannel).SvMap.TryGetValue((InputChannelSvIds)data[busId].SvParamID, out StateVars copySv);
                                ((InputChannel)Channel).SvMap.TryGetValue((InputChannelSvIds)data[busId].SvParamID, out StateVars currSv);
                                if (!Equals(((dynamic)copySv).Data, ((dynamic)currSv).Data))
                                {
                                    ((dynamic)data[busId]).Data = ((dynamic)copySv).Data;
                                    pasteSpoofs.Add(data[busId]);
                                }
                            }
                        }
                    }
                }
            }

            // output
            else
            {
                // Set only when GEQ_OnSp is one of the messages in DataList, whether or not its
                // value differed; it then gates the GEQ pass below.
                bool geqOn = false;
                // check if copy geq is on
                if(DataList != FakeMatrix)
                {
                    foreach (List<SpoofMessage> dataType in DataList)
                    {
                        foreach (SpoofMessage data in dataType)
                        {
                            ((OutputChannel)CopyChannel).SvMap.TryGetValue((OutputChannelSvIds)data.SvParamID, out StateVars copySv);
                            ((OutputChannel)Channel).SvMap.TryGetValue((OutputChannelSvIds)data.SvParamID, out StateVars currSv);
                            // Same comparison and byte handling as the input path, but with else
                            // instead of continue, so the GEQ_OnSp check below also runs for
                            // bypass entries.
                            if (!Equals(((dynamic)copySv).Data, ((dynamic)currSv).Data))
                            {
                                // bypass errors
                                if (((OutputChannelSvIds)data.SvParamID).ToString().Contains("Bypass"))
                                {
                                    byte dataByte = (byte)((dynamic)copySv).Data;
                                    ((dynamic)data).Data = dataByte;
                                    pasteSpoofs.Add(data);
                                }
                                else
                                {
                                    ((dynamic)data).Data = ((dynamic)copySv).Data;
                                    pasteSpoofs.Add(data);
                                }
                            }

                            // Reference check on the message object, made for every message even
                            // when nothing was queued for it.
                            if (data == GEQ_OnSp)
                                geqOn = true;
                        }
                    }
                }
                
                else // paste specific
                {
                    // Each output channel uses four consecutive ids from base 95, named in the
                    // trailing comments as enable, name, on switch and gain: channel 2 gives
                    // resultIndx 8 and ids 103 to 106.
                    ushort numSpoofs = 4;
                    ushort resultIndx = 0;
                    for (int i = 0; i < MaxOutputChannels; i++)
                    {
                        resultIndx = (ushort)(i * numSpoofs);
                        ((OutputChannel)CopyChannel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(95 + resultIndx)), out StateVars copySv);//Bus_EnableSp[i]
                        ((OutputChannel)Channel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(95 + resultIndx)), out StateVars currSv);
                        // Hard casts replace dynamic here, so each id must map to the StateVars
                        // subtype named in the cast, or the cast throws.
                        if (!Equals(((StateVarsSwitch)copySv).Data, ((StateVarsSwitch)currSv).Data))
                        {
                            // The value goes into the object's own per-channel spoof arrays, which
                            // need at least MaxOutputChannels entries each.
                            Bus_EnableSp[i].Data = ((StateVarsSwitch)copySv).Data;
                            pasteSpoofs.Add(Bus_EnableSp[i]);
                        }

                        ((OutputChannel)CopyChannel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(96 + resultIndx)), out copySv);//Bus_NameSp[i]
                        ((OutputChannel)Channel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(96 + resultIndx)), out currSv);
                        // Equals on two strings compares their text, so an unchanged name is not
                        // resent.
                        if (!Equals(((StateVarsString)copySv).Data, ((StateVarsString)currSv).Data))
                        {
                            Bus_NameSp[i].Data = ((StateVarsString)copySv).Data;
                            pasteSpoofs.Add(Bus_NameSp[i]);
                        }

                        ((OutputChannel)CopyChannel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(97 + resultIndx)), out copySv);//Bus_OnSwSp[i]
                        ((OutputChannel)Channel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(97 + resultIndx)), out currSv);
                        if (!Equals(((StateVarsSwitch)copySv).Data, ((StateVarsSwitch)currSv).Data))
                        {
                            Bus_OnSwSp[i].Data = ((StateVarsSwitch)copySv).Data;
                            pasteSpoofs.Add(Bus_OnSwSp[i]);
                        }

                        ((OutputChannel)CopyChannel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(98 + resultIndx)), out copySv);//Bus_GainSp[i]
                        ((OutputChannel)Channel).SvMap.TryGetValue((OutputChannelSvIds)((ushort)(98 + resultIndx)), out currSv);
                        if (!Equals(((StateVarsGain)copySv).Data, ((StateVarsGain)currSv).Data))
                        {
                            Bus_GainSp[i].Data = ((StateVarsGain)copySv).Data;
                            pasteSpoofs.Add(Bus_GainSp[i]);
                        }
                    }
                }
                
                // geqs with copy
                if (geqOn)
                { 
                    // Index i selects the i-th entry of every SpoofMessage[] in GEQList[0], so
                    // each array needs at least 31 entries; messages are queued index by index
                    // across the arrays.
                    for(int i = 0; i < 31; i ++)
                    {
                        foreach (SpoofMessage[] data in GEQList[0])
                        {
                            ((OutputChannel)CopyChannel).SvMap.TryGetValue((OutputChannelSvIds)data[i].SvParamID, out StateVars copySv);
                            ((OutputChannel)Channel).SvMap.TryGetValue((OutputChannelSvIds)data[i].SvParamID, out StateVars currSv);
                            if (!Equals(((dynamic)copySv).Data, ((dynamic)currSv).Data))
                            {
                                ((dynamic)data[i]).Data = ((dynamic)copySv).Data;
                                pasteSpoofs.Add(data[i]);
                            }
                        }
                    }
                }

                
            }
            

            // Each queued message is tied to the target channel's handle and this object's handle
            // and parented to Channel; SpoofData then runs before SendSpoof for that message.
            foreach (SpoofMessage dat in pasteSpoofs) 
            {
                dat.SetServer(Channel.Handle, Handle);
                dat.Parent = Channel;
                dat.SpoofData();
                dat.SendSpoof();
            }
        }
    }
}
