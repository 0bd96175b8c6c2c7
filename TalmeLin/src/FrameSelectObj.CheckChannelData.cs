/*
 * Builds the list of spoof messages that would make the paste channel's state variables match the
 * copy channel's, limited to the parameter groups whose flags are set in a StateVarsBlock. For an
 * input, the first three flags choose one gain group. These are followed by one flag per parameter
 * list in that group and in InputList, with the FakeBusses group taking three flags that a surface
 * switch value gates per output. For an output, flags run from index 0 across OutputList, where
 * FakeMatrix takes one flag covering four bus parameters per output, and GEQ bands are added once
 * GEQ_OnSp has been walked. Each parameter is looked up by SvParamID in both channels' SvMap, and
 * when the values differ the copy-side value is written into the message, which is appended in
 * scan order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {
               /// <summary>
        /// Checks the channel data.  Returns a List of all of the R60 Spoof Messages that differ in their data.
        /// </summary>
        /// <param name="CopyData">The copy data.</param>
        /// <param name="Input">if set to <c>true</c> [input].</param>
        /// <param name="PasteChannel">The paste channel.</param>
        /// <param name="IsPairedhalf">if set to <c>true</c> [is pairedhalf].</param>
        /// <param name="IsModeChecked">if set to <c>true</c> [is mode checked].</param>
        /// <returns></returns>
        public List<SpoofMessage> CheckChannelData( StateVarsBlock CopyData, bool Input, BaseObject PasteChannel, bool IsPairedhalf, out bool IsModeChecked )
        {
            // Messages are appended in the order their lists are walked below; if no flagged
            // parameter differs, the list comes back empty.
            List<SpoofMessage> DataList = new List<SpoofMessage>();
            // Running position in CopyData.Data. Each parameter list uses one flag slot whether or
            // not its flag is set, so slot positions stay aligned with list positions.
            int SelectIndex = 0;

            // An out parameter must be assigned on every path. It only becomes true in the input
            // branch, when Modesp is walked inside a flagged list.
            IsModeChecked = false;

            // Input and output channels use different state-variable ID enums and different flag
            // layouts, so the two branches share no slot positions.
            if( Input == true )
            {
                BaseObject CheckChannel = CopyChannel;
                // CopyChannel and PasteChannel must both be InputChannel on this path, otherwise
                // the casts here and below throw InvalidCastException.
                InputChannel Chan = (InputChannel)CheckChannel;

                // For the paired half, values are read from the copy channel's PairedChannel while
                // PasteChannel stays the destination.
                if( IsPairedhalf == true ) { Chan = ((InputChannel)CopyChannel).PairedChannel; }

                //First Loop is Input Processing
                SelectIndex = 3;

                // Slots 0 to 2 select which gain group is compared, and only the first set one is
                // used, tested in the order 0, 1, 2. The per-list flags start at slot 3. Example:
                // Data[0]=0 and Data[1]=1 compares InputGainB, with its lists gated by slots 3, 4
                // and so on.
                if (CopyData.Data[0] == 1) //Processing
                {
                    // Each inner list of InputGainA is one selectable unit, gated by the slot at
                    // SelectIndex.
                    foreach (List<SpoofMessage> CheckList in InputGainA)
                    { 
                        // A slot of 0 skips every message in this list.
                        if (CopyData.Data[SelectIndex] == 1)
                        {
                            foreach (SpoofMessage CheckItem in CheckList)
                            {
                                // Both lookups use the same SvParamID cast to the input ID enum.
                                // The bool results are ignored, so the code relies on each ID
                                // being present in both maps.
                                Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars CopyBaseSV);
                                ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars PasteBaseSV);

                                // Static object.Equals on the dynamically read Data values: two
                                // nulls count as equal, otherwise the runtime type's Equals
                                // decides. Only differing values produce a message, and it carries
                                // the copy-side value.
                                if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                {
                                    ((dynamic)CheckItem).Data = ((dynamic)CopyBaseSV).Data;
                                    DataList.Add(CheckItem);
                                }
                            }
                        }

                        // Advances even when the flag is 0, keeping later slots aligned with list
                        // positions.
                        SelectIndex++;
                    }
                }
                else if( CopyData.Data[1] == 1 ) //Adhoc
                {
                    // Same comparison as the processing group, over the InputGainB lists.
                    foreach (List<SpoofMessage> CheckList in InputGainB)
                    { 
                        if (CopyData.Data[SelectIndex] == 1)
                        {
                            foreach (SpoofMessage CheckItem in CheckList)
                            {
                                Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars CopyBaseSV);
                                ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars PasteBaseSV);

                                if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                {
                                    ((dynamic)CheckItem).Data = ((dynamic)CopyBaseSV).Data;
                                    DataList.Add(CheckItem);
                                }
                            }
                        }

                        SelectIndex++;
                    }
                }
                else if( CopyData.Data[2] == 1 )
                {
                    // Slot 2 selects InputGainAB and applies the same per-list comparison.
                    foreach (List<SpoofMessage> CheckList in InputGainAB)
                    { 
                        if (CopyData.Data[SelectIndex] == 1)
                        {
                            foreach (SpoofMessage CheckItem in CheckList)
                            {
                                Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars CopyBaseSV);
                                ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars PasteBaseSV);

                                if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                {
                                    ((dynamic)CheckItem).Data = ((dynamic)CopyBaseSV).Data;
                                    DataList.Add(CheckItem);
                                }
                            }
                        }

                        SelectIndex++;
                    }
                }
                else
                {
                    // With no gain group selected nothing is compared, but SelectIndex still moves
                    // past as many slots as InputGainAB has lists, so the InputList flags start
                    // after them.
                    foreach (List<SpoofMessage> CheckList in InputGainAB) { SelectIndex++; }
                }

                // Each InputList entry is a group of parameter lists. Regular groups use one slot
                // per list, while FakeBusses uses three slots, handled in the else branch.
                foreach (List<List<SpoofMessage>> CheckList in InputList)
                {
                    //Only Checking Real Inputs
                    if( CheckList != FakeBusses )
                    {
                        foreach( List<SpoofMessage> CheckItemList in CheckList )
                        {
                            // When this list's slot is 0 its messages are skipped entirely,
                            // including the Modesp check.
                            if (CopyData.Data[SelectIndex] == 1)
                            {
                                foreach( SpoofMessage CheckItem in CheckItemList )
                                {
                                    Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars CopyBaseSV);
                                    ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID, out StateVars PasteBaseSV);

                                    // Equal values leave the message untouched and out of the
                                    // result.
                                    if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                    {
                                        StateVariableIDs.InputChannelSvIds ParamId = (StateVariableIDs.InputChannelSvIds)CheckItem.SvParamID;
                                        // Chosen by the enum member's name: any input parameter
                                        // whose name contains "Bypass" is converted to byte before
                                        // being stored in the message.
                                        if (ParamId.ToString().Contains("Bypass"))
                                        {
                                            // The dynamic value is explicitly converted to byte,
                                            // so the message carries a byte whatever numeric type
                                            // the state variable stores.
                                            byte BypassState = (byte)((dynamic)CopyBaseSV).Data;
                                            ((dynamic)CheckItem).Data = BypassState;
                                            DataList.Add(CheckItem);
                                        }
                                        else
                                        {
                                            ((dynamic)CheckItem).Data = ((dynamic)CopyBaseSV).Data;
                                            DataList.Add(CheckItem);
                                        }
                                    }
                                    // Checked whether or not the value differed, so IsModeChecked
                                    // reports that the Modesp message was in a flagged list, not
                                    // that it changed.
                                    if( CheckItem == Modesp ) { IsModeChecked = true; }
                                }
                            }

                            SelectIndex++;
                        } //foreach( List<SpoofMessage> CheckItem in CheckList )
                    } //if( CheckList != FakeBusses )
                    else
                    {
                        // FakeBusses takes three consecutive slots: BusCount, BusModuler and
                        // BusSelectIndex at SelectIndex, +1 and +2. Example: a SelectIndex of 20
                        // reads slots 20, 21 and 22.
                        ushort BusCount = (ushort)SelectIndex;
                        ushort BusModuler = (ushort)(BusCount + 1);
                        ushort BusSelectIndex = (ushort)(BusCount + 2);

                        ushort StartIndex = 0;

                        // The per-output loop runs only if at least one of the three slots is set.
                        // Each output then applies just the slot that matches its surface switch
                        // value.
                        if( CopyData.Data[BusCount] == 1 || CopyData.Data[BusModuler] == 1 || CopyData.Data[BusSelectIndex] == 1 )
                        {
                            // One pass per output channel, up to BaseObject.MaxOutputChannels.
                            for( int i = 0; i < BaseObject.MaxOutputChannels; i++ )
                            {
                                // Surface state variables are read by consecutive AudioDevice IDs
                                // starting at 205, one per output; for example, i = 3 reads ID
                                // 208. MySurfaceManager must be an AudioDevice for the cast below.
                                Int32 FakeId = 205 + i;

                                ((AudioDevice)MySurfaceManager).SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(UInt16)FakeId, out StateVars SurfaceSV);
                                // Two outputs share one element index: an even i reads the arrays
                                // in Busses[0] and an odd i reads those in Busses[1], both at i /
                                // 2. Example: i = 4 gives StartIndex 2 in Busses[0], and i = 5
                                // gives StartIndex 2 in Busses[1].
                                StartIndex = (ushort)(i / 2);

                                // The surface value, cast through StateVarsSwitch to UInt16, picks
                                // which of the three slots gates this output; values other than 0,
                                // 1 and 2 add nothing. The three cases run identical comparisons
                                // and differ only in the slot they test.
                                switch( (UInt16)((StateVarsSwitch)SurfaceSV).Data )
                                {
                                    // Switch value 0 is gated by the BusCount slot.
                                    case 0: if (CopyData.Data[BusCount] == 1)
                                            {
                                                if( (i % 2) == 0 )
                                                {
                                                    // StartIndex indexes every array in the group, so
                                                    // each array needs more than StartIndex elements.
                                                    foreach ( SpoofMessage[] BusChecklist in Busses[0] )
                                                    {
                                                        Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusChecklist[StartIndex].SvParamID, out StateVars CopyBaseSV);
                                                        ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusChecklist[StartIndex].SvParamID, out StateVars PasteBaseSV );

                                                        if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                                        {
                                                            ((dynamic)BusChecklist[StartIndex]).Data = ((dynamic)CopyBaseSV).Data;
                                                            DataList.Add(BusChecklist[StartIndex]);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    foreach ( SpoofMessage[] BusCheckList in Busses[1] )
                                                    {
                                                        Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusCheckList[StartIndex].SvParamID, out StateVars CopyBaseSV);
                                                        ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusCheckList[StartIndex].SvParamID, out StateVars PasteBaseSV );

                                                        if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                                        {
                                                            ((dynamic)BusCheckList[StartIndex]).Data = ((dynamic)CopyBaseSV).Data;
                                                            DataList.Add(BusCheckList[StartIndex]);
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                    // Switch value 1 is gated by the BusModuler slot.
                                    case 1: if( CopyData.Data[BusModuler] == 1 )
                                            {
                                                if( ( i % 2 ) == 0 )
                                                {
                                                    foreach ( SpoofMessage[] BusChecklist in Busses[0] )
                                                    {
                                                        Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusChecklist[StartIndex].SvParamID, out StateVars CopyBaseSV);
                                                        ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusChecklist[StartIndex].SvParamID, out StateVars PasteBaseSV );

                                                        if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                                        {
                                                            ((dynamic)BusChecklist[StartIndex]).Data = ((dynamic)CopyBaseSV).Data;
                                                            DataList.Add(BusChecklist[StartIndex]);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    foreach ( SpoofMessage[] BusCheckList in Busses[1] )
                                                    {
                                                        Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusCheckList[StartIndex].SvParamID, out StateVars CopyBaseSV);
                                                        ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusCheckList[StartIndex].SvParamID, out StateVars PasteBaseSV );

                                                        if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                                        {
                                                            ((dynamic)BusCheckList[StartIndex]).Data = ((dynamic)CopyBaseSV).Data;
                                                            DataList.Add(BusCheckList[StartIndex]);
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                    // Switch value 2 is gated by the BusSelectIndex slot.
                                    case 2: if( CopyData.Data[BusSelectIndex] == 1 )
                                            {
                                                if( ( i % 2 ) == 0 )
                                                {
                                                    foreach ( SpoofMessage[] BusChecklist in Busses[0] )
                                                    {
                                                        Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusChecklist[StartIndex].SvParamID, out StateVars CopyBaseSV);
                                                        ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusChecklist[StartIndex].SvParamID, out StateVars PasteBaseSV );

                                                        if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                                        {
                                                            ((dynamic)BusChecklist[StartIndex]).Data = ((dynamic)CopyBaseSV).Data;
                                                            DataList.Add(BusChecklist[StartIndex]);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    foreach ( SpoofMessage[] BusCheckList in Busses[1] )
                                                    {
                                                        Chan.SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusCheckList[StartIndex].SvParamID, out StateVars CopyBaseSV);
                                                        ((InputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.InputChannelSvIds)BusCheckList[StartIndex].SvParamID, out StateVars PasteBaseSV );

                                                        if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                                        {
                                                            ((dynamic)BusCheckList[StartIndex]).Data = ((dynamic)CopyBaseSV).Data;
                                                            DataList.Add(BusCheckList[StartIndex]);
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                }
                            }
                        }

                        // Skips all three FakeBusses slots whether or not any was set.
                        SelectIndex += 3;
                    }
                } //Last of the InputLists
            }
            else
            {
                // Set once GEQ_OnSp is walked in a flagged list, and never cleared within the
                // call.
                bool IsGEQ = false;
                BaseObject CheckChannel = CopyChannel;
                // The output path reads from CopyChannel and writes into PasteChannel, both cast
                // to OutputChannel. IsPairedhalf plays no part here, and the flag slots start at
                // 0.
                OutputChannel OutChan = (OutputChannel)CheckChannel;
                
                foreach (List<List<SpoofMessage>> CheckList in OutputList)
                {
                    // Regular groups use one slot per parameter list, while FakeMatrix is a single
                    // slot covering four bus parameters per output.
                    if (CheckList != FakeMatrix)
                    {
                        foreach (List<SpoofMessage> CheckItemList in CheckList)
                        {
                            // A slot of 0 skips the list, including the GEQ_OnSp check.
                            if (CopyData.Data[SelectIndex] == 1)
                            {
                                foreach (SpoofMessage CheckItem in CheckItemList)
                                {
                                    OutChan.SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)CheckItem.SvParamID, out StateVars CopyBaseSV);
                                    ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)CheckItem.SvParamID, out StateVars PasteBaseSV);

                                    if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                    {
                                        // Same name-based rule as for inputs: output parameters
                                        // whose enum name contains "Bypass" are stored as byte.
                                        if( ((StateVariableIDs.OutputChannelSvIds)CheckItem.SvParamID).ToString().Contains("Bypass" ))
                                        {
                                            byte BypassState = (byte)((dynamic)CopyBaseSV).Data;
                                            ((dynamic)CheckItem).Data = BypassState;
                                            DataList.Add(CheckItem);
                                        }
                                        else
                                        {
                                            ((dynamic)CheckItem).Data = ((dynamic)CopyBaseSV).Data;
                                            DataList.Add(CheckItem);
                                         }
                                    }

                                    // Like Modesp, this is set whenever GEQ_OnSp lies in a flagged
                                    // list, even if its value matched.
                                    if( CheckItem == GEQ_OnSp ) { IsGEQ = true; }
                                } 
                            }

                            SelectIndex++;
                        }
                    }
                    else
                    {
                        // One slot enables the FakeMatrix comparison for every output at once.
                        if (CopyData.Data[SelectIndex] == 1)
                        {
                            /* Master Out */
                            ushort SpoofIndex = 4;
                            ushort StartIndex = 0;
                            // Each output owns a block of four consecutive output IDs, compared in
                            // a fixed order.
                            for (int ChanCount = 0; ChanCount < BaseObject.MaxOutputChannels; ChanCount++)
                            {
                                // Each block starts at ID 95 plus four per output: ChanCount 0
                                // uses 95 to 98, and ChanCount 2 uses 103 to 106. In order, the
                                // four IDs feed Bus_EnableSp, Bus_NameSp, Bus_OnSwSp and
                                // Bus_GainSp.
                                StartIndex = (ushort)(ChanCount * SpoofIndex);
                                OutChan.SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(95 + StartIndex), out StateVars CopyBaseSV);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(95 + StartIndex), out StateVars PasteBaseSV);

                                // These comparisons cast to concrete StateVars types rather than
                                // using dynamic. Each ID must therefore resolve to the expected
                                // type (switch, string, switch, gain) or the cast fails.
                                if (!object.Equals(((StateVarsSwitch)CopyBaseSV).Data, ((StateVarsSwitch)PasteBaseSV).Data))
                                {
                                    // The message is picked from Bus_EnableSp by ChanCount rather
                                    // than by ID, so each of the four Bus_*Sp arrays needs at
                                    // least MaxOutputChannels entries.
                                    Bus_EnableSp[ChanCount].Data = ((StateVarsSwitch)CopyBaseSV).Data;
                                    DataList.Add(Bus_EnableSp[ChanCount]);
                                }

                                // The out arguments reuse the same two variables for the next ID
                                // in the block.
                                OutChan.SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(96 + StartIndex), out CopyBaseSV);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(96 + StartIndex), out PasteBaseSV);
                                if (!object.Equals(((StateVarsString)CopyBaseSV).Data, ((StateVarsString)PasteBaseSV).Data))
                                {
                                    Bus_NameSp[ChanCount].Data = ((StateVarsString)CopyBaseSV).Data;
                                    DataList.Add(Bus_NameSp[ChanCount]);
                                }

                                OutChan.SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(97 + StartIndex), out CopyBaseSV);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(97 + StartIndex), out PasteBaseSV);
                                if (!object.Equals(((StateVarsSwitch)CopyBaseSV).Data, ((StateVarsSwitch)PasteBaseSV).Data))
                                {
                                    Bus_OnSwSp[ChanCount].Data = ((StateVarsSwitch)CopyBaseSV).Data;
                                    DataList.Add(Bus_OnSwSp[ChanCount]);
                                }

                                OutChan.SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(98 + StartIndex), out CopyBaseSV);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(UInt16)(98 + StartIndex), out PasteBaseSV);
                                if (!object.Equals(((StateVarsGain)CopyBaseSV).Data, ((StateVarsGain)PasteBaseSV).Data))
                                {
                                    Bus_GainSp[ChanCount].Data = ((StateVarsGain)CopyBaseSV).Data;
                                    DataList.Add(Bus_GainSp[ChanCount]);
                                }
                            }
                        }

                        // FakeMatrix consumes exactly one slot.
                        SelectIndex++;
                    }

                    // Evaluated at the end of every OutputList pass, so the GEQ bands are compared
                    // on the pass that set IsGEQ and on each pass after it.
                    if( IsGEQ == true )
                    {
                        // Bands 0 to 30 are used, so every array in GEQList[0] must hold at least
                        // 31 messages.
                        for (int i = 0; i < 31; i++)
                        {
                            // The band index is the outer loop, so results are ordered band by
                            // band across the arrays of GEQList[0]. The GEQ bands have no flag
                            // slot of their own.
                            foreach (SpoofMessage[] GEQBands in GEQList[0])
                            {
                                OutChan.SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)GEQBands[i].SvParamID, out StateVars CopyBaseSV);
                                ((OutputChannel)PasteChannel).SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)GEQBands[i].SvParamID, out StateVars PasteBaseSV);

                                if (!Equals(((dynamic)CopyBaseSV).Data, ((dynamic)PasteBaseSV).Data))
                                {
                                    ((dynamic)GEQBands[i]).Data = ((dynamic)CopyBaseSV).Data;
                                    DataList.Add(GEQBands[i]);
                                }
                            } /* foreach GEQBands - List of GEQ Bands */
                        } /* For i < 31- GEQ is 31 Bands */
                    } /* if( IsGEQ == true ) */
                } /* foreach list in OutputList */
            }

            // Each returned message already has its Data set to the copy-side value found during
            // the scan.
            return DataList;
        }
    }
}
