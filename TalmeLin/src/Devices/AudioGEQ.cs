/*
 * Keeps the state of a 31-band graphic equalizer for an output channel and passes its changes to a
 * GEQ DSP driver. addSvToMap puts the bypass, gain, flat and per-band gain, on, colour and label
 * state variables into a shared map and keeps that map. addGeqSvOutputToFunctionMap binds handlers
 * to the same IDs. The handlers read band values back through that map and use the on and colour
 * arrays that addSvToMap fills, so addSvToMap must run before any handler. Each band handler turns
 * an ID into an array index by subtracting the first ID of its range, so each range must run
 * without gaps.
 */
using System.Collections.Generic;
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;

namespace TalmeLin.Devices
{
    class AudioGEQ
    {
        /// <summary>
        /// Values count up from GEQ_BASE = 0, so GEQ_Bypass is 1, Band_1 is 4 and Band_31 is 34.
        /// </summary>
        private enum eqSvOffsets : short
        {
            GEQ_BASE = 0,

            GEQ_Bypass,
            GEQ_Gain,
            GEQ_Flat,
            Band_1,
            Band_2,
            Band_3,
            Band_4,
            Band_5,
            Band_6,
            Band_7,
            Band_8,
            Band_9,
            Band_10,
            Band_11,
            Band_12,
            Band_13,
            Band_14,
            Band_15,
            Band_16,
            Band_17,
            Band_18,
            Band_19,
            Band_20,
            Band_21,
            Band_22,
            Band_23,
            Band_24,
            Band_25,
            Band_26,
            Band_27,
            Band_28,
            Band_29,
            Band_30,
            Band_31
        }

        /// <summary>
        /// Set by addSvToMap; GeqBypass, GeqGainChanged and GEQBandFlat look up state variables in
        /// it by output-channel ID.
        /// </summary>
        private Dictionary<StateVariableIDs.OutputChannelSvIds, StateVars> SvMap;

        private AudioObject parent;
        private StateVarsSwitch GEQ_ByPassSV;
        /// <summary>
        /// Current gain of each band, where index 0 is Band_1. These same objects are put into the
        /// map, so a value written through the map is the value read here.
        /// </summary>
        StateVarsGain[] GraphicsEqArray = { new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false) }; 
        /// <summary>
        /// Filled only in addSvToMap; until then every entry is null.
        /// </summary>
        StateVarsSwitch[] GEQONSwitch_Sv = new StateVarsSwitch[31];
        StateVarsSwitch[] GEQColourSwitch_Sv = new StateVarsSwitch[31];
        StateVarsString[] GEQLableString_Sv = new StateVarsString[31];

        /// <summary>
        /// Per-band gain saved by GEQBandFlat when a band is flattened, and written back when the
        /// band is toggled again. This array is not put into the map.
        /// </summary>
        StateVarsGain[] GEQBandGain_Sv = { new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false), new StateVarsGain(0, false) };
        
        private StateVarsSwitch GEQ_FlatSV;
        private StateVarsGain GEQ_GainSV;
        private GeqDspDriver GeqDriver;
        /// <summary>
        /// A band counts as changed only when its gain is more than 0.5 dB above or below Zero_dBs.
        /// </summary>
        const float FLOAT_Constant_Tolerance = 0.5f;//dB.

        private ushort SvBase;
        /// <summary>
        /// SvOffset is stored only. The bypass switch starts at 1, which GeqBypass treats as
        /// bypassed. The empty constructor below leaves the driver and these switches null.
        /// </summary>
        public AudioGEQ(AudioObject p, ushort SvOffset)
        {
            parent = p;
            SvBase = SvOffset;

            GEQ_ByPassSV = new StateVarsSwitch(1);

            GEQ_GainSV = new StateVarsGain(0);

            GEQ_FlatSV = new StateVarsSwitch(0);

            GeqDriver = new GeqDspDriver();
            // Points the driver at the parent's module; SetModuleID can change this later.
            GeqDriver.SetModuleID(parent.ModuleID);
        }
        //Empty constructor
        public AudioGEQ()
        {
        }

        /// <summary>
        /// GEQ_Gain and the colour and label IDs get no handler here; they only hold state.
        /// </summary>
        public void addGeqSvOutputToFunctionMap(Dictionary<StateVariableIDs.OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.GEQ_Bypass] = GeqBypass;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.GEQ_Flat] = GeqFlat;

            // Every ID from Band_1 through Band_31 is bound to GeqGainChanged, which relies on
            // these IDs being one apart.
            for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.Band_31; i++)
            {
                SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(i)] = GeqGainChanged;
            }

            for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_ON_Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_ON_Band_31; i++)
            {
                SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(i)] = GEQBandFlat;
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so a second call with the same map throws on the duplicate keys.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.OutputChannelSvIds, StateVars> MapforSV)
        {
            SvMap = MapforSV;

            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.GEQ_Bypass, GEQ_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.GEQ_Gain, GEQ_GainSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.GEQ_Flat, GEQ_FlatSV);

            ushort GainArrayIndex = 0;
            for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.Band_31; i++)
            {
                // Band ID i maps to GraphicsEqArray[i - Band_1], the same index that
                // GeqGainChanged computes.
                MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(i), GraphicsEqArray[GainArrayIndex++]);
            }

            ushort GEQOnIndex1 = 0;
            for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_ON_Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_ON_Band_31; i++)
            {
                GEQONSwitch_Sv[GEQOnIndex1] = new StateVarsSwitch(0);
                MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(i), GEQONSwitch_Sv[GEQOnIndex1++]);
            }

            ushort GEQColourIndex2 = 0;
            for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_Colour_Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_Colour_Band_31; i++)
            {
                // Each colour switch starts at 0x40. GeqGainChanged, GeqFlat and GEQBandFlat later
                // write 0x44 or 0.
                byte DefColour = (byte)0x40;
                GEQColourSwitch_Sv[GEQColourIndex2] = new StateVarsSwitch(DefColour);
                MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(i), GEQColourSwitch_Sv[GEQColourIndex2++]);
            }

            ushort GEQOnIndex3 = 0;
            for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_Lable_Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_Lable_Band_31; i++)
            {
                // Label n comes from BaseObject.GEQBandLables[n], so that array needs at least 31
                // entries.
                GEQLableString_Sv[GEQOnIndex3] = new StateVarsString(BaseObject.GEQBandLables[GEQOnIndex3]);
                MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(i), GEQLableString_Sv[GEQOnIndex3++]);
            }

        }

        /// <summary>
        /// With bypass at 1, the driver gets 0 for every band while the stored gains stay as they
        /// are. With bypass at 0, every stored gain is read from SvMap and sent again, so leaving
        /// bypass puts the curve back.
        /// </summary>
        public void GeqBypass(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (GEQ_ByPassSV.Data == 1)
            {
                ushort BandIndex = 0;
                for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.Band_31; i++)
                {
                    GeqDriver.GeqBandGainChanged(BandIndex, 0f);
                    BandIndex++;
                }
            }
            else
            {
                ushort BandIndex = 0;
                for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.Band_31; i++)
                {
                    StateVars v3; SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(i), out v3);
                    GeqDriver.GeqBandGainChanged(BandIndex, ((StateVarsGain)v3).Data);
                    BandIndex++;
                }
            }
            GEQ_ByPassSV.NotifySubscriber();
        }

        /// <summary>
        /// Sets all 31 bands to Zero_dBs and clears their on and colour switches, notifying each
        /// one, then sends a single flat command to the driver. Gains saved in GEQBandGain_Sv are
        /// left as they are.
        /// </summary>
        public void GeqFlat(ushort SvID, bool FromAutoMationFlag = false)
        {
            ushort BandIndex = 0;
            for (ushort i = (ushort)StateVariableIDs.OutputChannelSvIds.Band_1; i <= (ushort)StateVariableIDs.OutputChannelSvIds.Band_31; i++)
            {
                GEQColourSwitch_Sv[BandIndex].Data = 0;
                GEQColourSwitch_Sv[BandIndex].NotifySubscriber();
                GEQONSwitch_Sv[BandIndex].Data = 0;
                GEQONSwitch_Sv[BandIndex].NotifySubscriber();
                GraphicsEqArray[BandIndex].Data = DspDriver.Zero_dBs;
                GraphicsEqArray[BandIndex++].NotifySubscriber();
            }
            GeqDriver.GeqFlat(0f);
        }

        /// <summary>
        /// SvID is a Band_n ID; for example, Band_5 gives index 4. The driver gets the new gain
        /// only while bypass is 0. The colour then shows whether the band has moved away from flat:
        /// a gain 0.6 dB from Zero_dBs sets 0x44, and one 0.4 dB away sets 0.
        /// </summary>
        public void GeqGainChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars v; SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(SvID), out v);
            ushort GEQBandArrayIndex = (ushort)(SvID - (ushort)StateVariableIDs.OutputChannelSvIds.Band_1);//For now assign the EQ's for sequentally items.
            GraphicsEqArray[GEQBandArrayIndex].NotifySubscriber();

            if (GEQ_ByPassSV.Data == 0)
            {
                GeqDriver.GeqBandGainChanged(GEQBandArrayIndex, ((StateVarsGain)v).Data);              
            }

            if ((GraphicsEqArray[GEQBandArrayIndex].Data > (DspDriver.Zero_dBs + FLOAT_Constant_Tolerance)) || (GraphicsEqArray[GEQBandArrayIndex].Data < (DspDriver.Zero_dBs - FLOAT_Constant_Tolerance)) )
            {
                GEQColourSwitch_Sv[GEQBandArrayIndex].Data = (byte)0x44;
                GEQColourSwitch_Sv[GEQBandArrayIndex].NotifySubscriber();
            }
            else
            {
                GEQColourSwitch_Sv[GEQBandArrayIndex].Data = 0;
                GEQColourSwitch_Sv[GEQBandArrayIndex].NotifySubscriber();
            }
        }

        /// <summary>
        /// Points the driver at another module after construction.
        /// </summary>
        public void SetModuleID(uint id)
        {
            GeqDriver.SetModuleID(id);
        }

        /// <summary>
        /// SvID is a GEQ_ON_Band_n ID, and the index is SvID minus GEQ_ON_Band_1. If the band is
        /// more than the tolerance away from flat, its gain is saved and then set to Zero_dBs.
        /// Otherwise the saved gain is written back.
        /// </summary>
        public void GEQBandFlat(ushort SvID, bool FromAutoMationFlag = false)
        {
            StateVars v; SvMap.TryGetValue((StateVariableIDs.OutputChannelSvIds)(SvID), out v);
            ushort GEQBandArrayIndex = (ushort)(SvID - (ushort)StateVariableIDs.OutputChannelSvIds.GEQ_ON_Band_1);

            if ((GraphicsEqArray[GEQBandArrayIndex].Data > (DspDriver.Zero_dBs + FLOAT_Constant_Tolerance)) || (GraphicsEqArray[GEQBandArrayIndex].Data < (DspDriver.Zero_dBs - FLOAT_Constant_Tolerance)))
            {
                GEQBandGain_Sv[GEQBandArrayIndex].Data = GraphicsEqArray[GEQBandArrayIndex].Data;
                GEQONSwitch_Sv[GEQBandArrayIndex].NotifySubscriber();

                GraphicsEqArray[GEQBandArrayIndex].Data = DspDriver.Zero_dBs;
                GraphicsEqArray[GEQBandArrayIndex].NotifySubscriber();

                GEQColourSwitch_Sv[GEQBandArrayIndex].Data = 0;
                GEQColourSwitch_Sv[GEQBandArrayIndex].NotifySubscriber();

                GEQONSwitch_Sv[GEQBandArrayIndex].Data = 0;
                GEQONSwitch_Sv[GEQBandArrayIndex].NotifySubscriber();

                // Only this one band is flattened in the driver; the other bands are not touched.
                GeqDriver.GeqBandFlat(0, GEQBandArrayIndex);
            }
            else
            {
                // If this band was never flattened, the saved value is still the 0 it was created
                // with.
                GraphicsEqArray[GEQBandArrayIndex].Data = GEQBandGain_Sv[GEQBandArrayIndex].Data;
                GraphicsEqArray[GEQBandArrayIndex].NotifySubscriber();

                // Instead of calling the driver, the restored gain is sent as a spoofed Band_1 +
                // index state variable addressed to the parent's handle.
                SpoofGain geqGainSpoof = new SpoofGain(parent);
                geqGainSpoof.SetServer(parent.Handle, (ushort)((ushort)StateVariableIDs.OutputChannelSvIds.Band_1 + GEQBandArrayIndex), parent.Handle);
                geqGainSpoof.Data = GEQBandGain_Sv[GEQBandArrayIndex].Data;
                geqGainSpoof.SpoofData();
                geqGainSpoof.SendSpoof();              
            }
        }
    }
}
