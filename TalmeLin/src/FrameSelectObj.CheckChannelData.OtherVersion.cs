/*
 * Compares a source channel's state variables with a destination channel's and builds the list of
 * messages that would bring the destination in line, limited to the groups the caller has ticked.
 * CopyData.Data is a flag array read in order by a running index. Each flag gates one group of
 * prebuilt SpoofMessage lists held by the class, so the index must advance exactly as the groups
 * are enumerated for later flags to line up. For each differing value, the class's own message
 * object gets the source value written into it and is added to the result. Input and output
 * channels follow separate paths, each with its own group lists, bus handling and follow-up flag.
 */
namespace TalmeLin
{
    using Galritra.Data.DataCollection;
    using Galritra.MemoryMapHelper;
    using Galritra.Objects;
    using Galritra.Objects.StateVariablesIds;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class FrameSelectObj : AudioObject
    {
        /// <summary>
        /// Returns only messages whose source value differs from the destination, so identical
        /// channels or an all-zero flag array give an empty list. Input selects the input path,
        /// where CopyChannel and PasteChannel are cast to InputChannel, or the output path, where
        /// they are cast to OutputChannel; a channel of the other type throws InvalidCastException.
        /// IsModeChecked reports whether Modesp sat in a ticked input entry, whether or not its
        /// value changed.
        /// </summary>
        public List<SpoofMessage> CheckChannelData(StateVarsBlock CopyData, bool Input, BaseObject PasteChannel,
            bool IsPairedhalf, out bool IsModeChecked)
        {
            // These are reused for every lookup, and each TryGetValue overwrites them. A key
            // absent from either map leaves null here, and the dynamic .Data access that follows
            // then throws, so every id a message names must exist in both maps.
            StateVars Copy;
            StateVars Paste;

            // Holds references to the class's own message objects, not copies, so a later call
            // rewrites the Data of messages already returned.
            List<SpoofMessage> SpoofMessages = new List<SpoofMessage>();
            // Position in CopyData.Data. Every group consumes slots in a fixed order, so adding,
            // removing or reordering entries in the group lists shifts every later flag.
            int CheckCounter = 0;

            // Assigned up front because an out parameter must be set on every path; the output
            // path never changes it.
            IsModeChecked = false;

            if (Input)
            {
                // Source side of the input path. With IsPairedhalf the values come from
                // CopyChannel's paired channel instead, while the destination stays PasteChannel.
                var CopyPairedChannel = (InputChannel)CopyChannel;

                if (IsPairedhalf)
                {
                    CopyPairedChannel = ((InputChannel)CopyChannel).PairedChannel;
                }

                // Slots 0 to 2 choose which gain set to copy, so per-entry flags start at slot 3.
                CheckCounter = 3;

                // Only one gain set is processed, in priority A, then B, then AB; if Data[0] and
                // Data[2] are both 1, only InputGainA is used. Each entry of the chosen list takes
                // one flag slot whether its flag is set or not.
                if (CopyData.Data[0] == 1)
                {
                    foreach (var Var in InputGainA)
                    {
                        if (CopyData.Data[CheckCounter] == 1)
                        {
                            foreach (SpoofMessage SpoofMessage in Var)
                            {
                                // The message's SvParamID, cast to the input-channel id enum, is
                                // the key into both channels' maps.
                                CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                    SpoofMessage.SvParamID, out Copy);
                                ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                    SpoofMessage.SvParamID, out Paste);

                                // object.Equals compares the boxed values, so equal numbers or
                                // equal strings add nothing. On a difference, the message's Data
                                // is overwritten with the source value and the same instance is
                                // added.
                                if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                {
                                    ((dynamic)SpoofMessage).Data = ((dynamic)Copy).Data;
                                    SpoofMessages.Add(SpoofMessage);
                                }
                            }
                        }

                        // Advances for skipped entries too, keeping later flags aligned.
                        CheckCounter++;
                    }
                }
                else if (CopyData.Data[1] == 1)
                {
                    // Same per-entry copy as the A set, using the B list.
                    foreach (var Var in InputGainB)
                    {
                        if (CopyData.Data[CheckCounter] == 1)
                        {
                            foreach (SpoofMessage SpoofMessage in Var)
                            {
                                CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                    SpoofMessage.SvParamID, out Copy);
                                ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                    SpoofMessage.SvParamID, out Paste);

                                if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                {
                                    ((dynamic)SpoofMessage).Data = ((dynamic)Copy).Data;
                                    SpoofMessages.Add(SpoofMessage);
                                }
                            }
                        }

                        CheckCounter++;
                    }
                }
                else if (CopyData.Data[2] == 1)
                {
                    // Same per-entry copy, using the combined AB list.
                    foreach (var Var in InputGainAB)
                    {
                        if (CopyData.Data[CheckCounter] == 1)
                        {
                            foreach (SpoofMessage SpoofMessage in Var)
                            {
                                CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                    SpoofMessage.SvParamID, out Copy);
                                ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                    SpoofMessage.SvParamID, out Paste);

                                if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                {
                                    ((dynamic)SpoofMessage).Data = ((dynamic)Copy).Data;
                                    SpoofMessages.Add(SpoofMessage);
                                }
                            }
                        }

                        CheckCounter++;
                    }
                }
                else
                {
                    // With no gain set selected, the slots are still skipped, counted by the
                    // length of InputGainAB; if it had 4 entries, the next group would start at
                    // slot 7.
                    foreach (var Var in InputGainAB)
                    {
                        CheckCounter++;
                    }
                }

                // Each group in InputList is either a list of message lists, taking one flag per
                // entry, or the FakeBusses marker, which takes three flags and is handled in the
                // else branch.
                foreach (var InputObj in InputList)
                {
                    // Reference comparison against the marker object, not a content check.
                    if (InputObj != FakeBusses)
                    {
                        foreach (var Var in InputObj)
                        {
                            if (CopyData.Data[CheckCounter] == 1)
                            {
                                foreach (SpoofMessage SpoofMessage in Var)
                                {
                                    CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                        SpoofMessage.SvParamID, out Copy);
                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                        SpoofMessage.SvParamID, out Paste);

                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                    {
                                        // Ids whose enum name contains Bypass get the source value
                                        // converted to byte before it is stored in the message;
                                        // all other ids get it unchanged.
                                        if (((StateVariableIDs.InputChannelSvIds)SpoofMessage.SvParamID).ToString().
                                            Contains("Bypass"))
                                        {
                                            ((dynamic)SpoofMessage).Data = (byte)((dynamic)Copy).Data;
                                            SpoofMessages.Add(SpoofMessage);
                                        }
                                        else
                                        {
                                            ((dynamic)SpoofMessage).Data = ((dynamic)Copy).Data;
                                            SpoofMessages.Add(SpoofMessage);
                                        }
                                    }

                                    // Set whenever Modesp belongs to a ticked entry, even when its
                                    // value matched and no message was added.
                                    if (SpoofMessage == Modesp)
                                    {
                                        IsModeChecked = true;
                                    }
                                }
                            }

                            CheckCounter++;
                        }
                    }
                    else
                    {
                        // Three consecutive slots gate the input-bus, post-bus and post-mute
                        // sends; if FakeBusses is reached at slot 20, they are slots 20, 21 and
                        // 22.
                        int InputBusCounter = CheckCounter;
                        int PostbusCounter = CheckCounter + 1;
                        int PostMuteCounter = CheckCounter + 2;
                        int Counter = 0;

                        // Skipped entirely when none of the three is ticked; CheckCounter still
                        // moves past all three afterwards.
                        if (CopyData.Data[InputBusCounter] == 1 || CopyData.Data[PostbusCounter] == 1 ||
                            CopyData.Data[PostMuteCounter] == 1)
                        {
                            // Walks each output index. The surface manager holds one switch per
                            // index, and its value picks which of the three flags governs that
                            // index.
                            for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
                            {
                                // These switch ids start at 205, so index i reads id 205 + i from
                                // the surface manager's map.
                                int SurfaceMgrIdentifier = 205 + i;
                                ((AudioDevice)MySurfaceManager).SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)
                                    (ushort)SurfaceMgrIdentifier, out Copy);

                                // Two output indexes share one position in the bus lists: even
                                // indexes use Busses[0] and odd ones Busses[1], both at position i
                                // / 2. For i = 5, Counter is 2 and the odd lists are used.
                                Counter = i / 2;

                                // The switch value is read once here, before the inner lookups
                                // reuse Copy. Values other than 0, 1 and 2 match no case, so
                                // nothing is copied for that index.
                                switch (((StateVarsSwitch)Copy).Data)
                                {
                                    case 0:
                                        // Case 0 copies only when the input-bus slot is ticked.
                                        if (CopyData.Data[InputBusCounter] == 1)
                                        {
                                            if (i % 2 == 0)
                                            {
                                                // Every list in Busses[0] supplies its entry at
                                                // Counter, so each must hold an entry at that
                                                // position or indexing throws.
                                                foreach (var Var in Busses[0])
                                                {
                                                    CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Copy);
                                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Paste);

                                                    // Same value comparison and in-place write as the
                                                    // per-entry groups, without the Bypass conversion.
                                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                                    {
                                                        ((dynamic)Var[Counter]).Data = ((dynamic)Copy).Data;
                                                        SpoofMessages.Add(Var[Counter]);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Odd output indexes draw from Busses[1] at the same
                                                // position.
                                                foreach (var Var in Busses[1])
                                                {
                                                    CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Copy);
                                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Paste);

                                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                                    {
                                                        ((dynamic)Var[Counter]).Data = ((dynamic)Copy).Data;
                                                        SpoofMessages.Add(Var[Counter]);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case 1:
                                        // Case 1 copies only when the post-bus slot is ticked,
                                        // using the same even/odd split.
                                        if (CopyData.Data[PostbusCounter] == 1)
                                        {
                                            if (i % 2 == 0)
                                            {
                                                foreach (var Var in Busses[0])
                                                {
                                                    CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Copy);
                                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Paste);

                                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                                    {
                                                        ((dynamic)Var[Counter]).Data = ((dynamic)Copy).Data;
                                                        SpoofMessages.Add(Var[Counter]);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                foreach (var Var in Busses[1])
                                                {
                                                    CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Copy);
                                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Paste);

                                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                                    {
                                                        ((dynamic)Var[Counter]).Data = ((dynamic)Copy).Data;
                                                        SpoofMessages.Add(Var[Counter]);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case 2:
                                        // Case 2 copies only when the post-mute slot is ticked,
                                        // using the same even/odd split.
                                        if (CopyData.Data[PostMuteCounter] == 1)
                                        {
                                            if (i % 2 == 0)
                                            {
                                                foreach (var Var in Busses[0])
                                                {
                                                    CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Copy);
                                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Paste);

                                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                                    {
                                                        ((dynamic)Var[Counter]).Data = ((dynamic)Copy).Data;
                                                        SpoofMessages.Add(Var[Counter]);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                foreach (var Var in Busses[1])
                                                {
                                                    CopyPairedChannel.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Copy);
                                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)
                                                        Var[Counter].SvParamID, out Paste);

                                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                                    {
                                                        ((dynamic)Var[Counter]).Data = ((dynamic)Copy).Data;
                                                        SpoofMessages.Add(Var[Counter]);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                        }

                        // The three bus slots are consumed whether or not any was ticked.
                        CheckCounter += 3;
                    }
                }
            }
            else
            {
                // Set when GEQ_OnSp lies in a ticked output entry; it triggers the band copy
                // further down.
                bool isGEQUpdate = false;

                // Output groups mirror the input ones, with FakeMatrix as the marker for a group
                // that takes a single flag. No gain selector slots precede them, so CheckCounter
                // starts at 0 here.
                foreach (var OutputObj in OutputList)
                {
                    if (OutputObj != FakeMatrix)
                    {
                        foreach (var Var in OutputObj)
                        {
                            if (CopyData.Data[CheckCounter] == 1)
                            {
                                foreach (SpoofMessage SpoofMessage in Var)
                                {
                                    ((OutputChannel)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                        SpoofMessage.SvParamID, out Copy);
                                    ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                        SpoofMessage.SvParamID, out Paste);

                                    // Same comparison and Bypass byte conversion as on the input
                                    // path, keyed by output-channel ids against CopyChannel
                                    // directly.
                                    if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                    {
                                        if (((StateVariableIDs.OutputChannelSvIds)SpoofMessage.SvParamID).ToString().
                                            Contains("Bypass"))
                                        {
                                            ((dynamic)SpoofMessage).Data = (byte)((dynamic)Copy).Data;
                                            SpoofMessages.Add(SpoofMessage);
                                        }
                                        else
                                        {
                                            ((dynamic)SpoofMessage).Data = ((dynamic)Copy).Data;
                                            SpoofMessages.Add(SpoofMessage);
                                        }
                                    }

                                    // Like Modesp on the input path, this is set even if the value
                                    // matched.
                                    if (SpoofMessage == GEQ_OnSp)
                                    {
                                        isGEQUpdate = true;
                                    }
                                }
                            }

                            // Advances for skipped entries too, keeping later flags aligned.
                            CheckCounter++;
                        }
                    }
                    else
                    {
                        // One flag covers the whole matrix for every output index.
                        if (CopyData.Data[CheckCounter] == 1)
                        {
                            // Each output index owns four consecutive ids starting at 95, which
                            // fill Bus_EnableSp, Bus_NameSp, Bus_OnSwSp and Bus_GainSp. For i = 2
                            // the offset is 8, giving ids 103 to 106.
                            ushort SvoffsetValue = 4;
                            ushort StateVariableOffset = 0;

                            for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
                            {
                                // The stride of four means index i starts at 95 + 4 * i.
                                StateVariableOffset = (ushort)((i * SvoffsetValue));

                                ((OutputChannel)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    ((ushort)95 + StateVariableOffset), out Copy);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    ((ushort)95 + StateVariableOffset), out Paste);

                                // Typed casts are used here instead of dynamic, so a map value of
                                // another type throws InvalidCastException. The four message
                                // arrays are indexed by output index and must hold
                                // MaxOutputChannels entries each.
                                if (!Equals(((StateVarsSwitch)Copy).Data, ((StateVarsSwitch)Paste).Data))
                                {
                                    Bus_EnableSp[i].Data = ((StateVarsSwitch)Copy).Data;
                                    SpoofMessages.Add(Bus_EnableSp[i]);
                                }

                                ((OutputChannel)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                   ((ushort)96 + StateVariableOffset), out Copy);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    ((ushort)96 + StateVariableOffset), out Paste);

                                // object.Equals on strings compares their contents, so only a
                                // changed name adds Bus_NameSp[i].
                                if (!Equals(((StateVarsString)Copy).Data, ((StateVarsString)Paste).Data))
                                {
                                    Bus_NameSp[i].Data = ((StateVarsString)Copy).Data;
                                    SpoofMessages.Add(Bus_NameSp[i]);
                                }

                                ((OutputChannel)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    ((ushort)97 + StateVariableOffset), out Copy);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    ((ushort)97 + StateVariableOffset), out Paste);

                                // Third id of the block, read as a switch like the first.
                                if (!Equals(((StateVarsSwitch)Copy).Data, ((StateVarsSwitch)Paste).Data))
                                {
                                    Bus_OnSwSp[i].Data = ((StateVarsSwitch)Copy).Data;
                                    SpoofMessages.Add(Bus_OnSwSp[i]);
                                }

                                ((OutputChannel)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    ((ushort)98 + StateVariableOffset), out Copy);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    ((ushort)98 + StateVariableOffset), out Paste);

                                // Fourth id of the block, compared as a gain value.
                                if (!Equals(((StateVarsGain)Copy).Data, ((StateVarsGain)Paste).Data))
                                {
                                    Bus_GainSp[i].Data = ((StateVarsGain)Copy).Data;
                                    SpoofMessages.Add(Bus_GainSp[i]);
                                }
                            }
                        }

                        // Consumed whether or not the matrix flag was set.
                        CheckCounter++;
                    }

                    // Checked after each output group's pass. Once the flag is set, the band copy
                    // runs at the end of that group's pass and of every group after it.
                    if (isGEQUpdate)
                    {
                        // Runs for indexes 0 to 30. At each index, every list in GEQList[0]
                        // supplies its entry, so each list needs at least 31 entries. No other
                        // flag gates this copy.
                        for (int i = 0; i < 31; i++)
                        {
                            foreach (var Var in GEQList[0])
                            {
                                ((OutputChannel)CopyChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                Var[i].SvParamID, out Copy);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)
                                    Var[i].SvParamID, out Paste);

                                // Same compare-and-write as elsewhere, without the Bypass
                                // conversion.
                                if (!Equals(((dynamic)Copy).Data, ((dynamic)Paste).Data))
                                {
                                    ((dynamic)Var[i]).Data = ((dynamic)Copy).Data;
                                    SpoofMessages.Add(Var[i]);
                                }
                            }
                        }
                    }
                }
            }
            // The list's order follows the walk: gain set, then each group in list order, with
            // band messages appended after the output group that triggered them.
            return SpoofMessages;
        }
    }
}
