/*
 * Keeps the state of a six-band channel equaliser and copies it to an EqDspDriver. The bands are
 * high-pass, low, low-mid, high-mid, high and low-pass, and there are also whole-EQ bypass, flat
 * and frequency-range switches. A channel registers the state variables with addSvToMap and the
 * handlers with addEqSvToFunctionMap. Each handler takes a raw ID, subtracts SvBase to get an
 * eqSvOffsets value, reads the value already stored in that state variable's Data, sends stored
 * values to the driver and calls NotifySubscriber. The whole-EQ bypass and each band's own bypass
 * gate most parameter writes, so a value changed while gated is only stored and is sent later when
 * the gate opens. Driver bands are B1 high-pass, B2 low, B3 low-mid, B4 high-mid, B5 high and B6
 * low-pass.
 */
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using System;
using System.Collections.Generic;

namespace TalmeLin
{
    /// <summary>
    /// Each instance owns one set of 29 state variables and one driver. The overloads below
    /// register the same handlers and variables into either an input-channel map or an
    /// output-channel map.
    /// </summary>
    class AudioEQ
    {
        /// <summary>
        /// Every DSP write goes through this driver. Its module ID comes from the parent in the
        /// constructor and can be replaced later through SetModuleID.
        /// </summary>
        private EqDspDriver EqDriver;
        /// <summary>
        /// Subtracted from each ID a handler receives. For example, with SvBase 100 the ID 104
        /// becomes offset 4, which is HPF_Freq. An ID below SvBase wraps around UInt16 in the
        /// default unchecked context, matches no case, and the handler does nothing.
        /// </summary>
        private UInt16 SvBase = 0;

        /// <summary>
        /// A value of 1 bypasses the whole EQ: EqBypass zeroes the driver's gains and band flags,
        /// and the band handlers skip their driver writes while it stays 1.
        /// </summary>
        private StateVarsSwitch EQ_ByPassSV;
        private StateVarsSwitch EQ_FlatSV;
        /// <summary>
        /// Starts at 1. Only a value of 0 makes EqFrequencyRange clamp the band values.
        /// </summary>
        private StateVarsSwitch EQ_FrequencyRangeSV;
        /// <summary>
        /// In every band, a nonzero ByPass value lets that band's frequency, gain and Q reach the
        /// driver, and 0 holds them back. A nonzero Shelf value forces Q to 1. Flat values are
        /// never read; a write to a Flat switch only triggers a gain reset.
        /// </summary>
        private StateVarsSwitch HF_ByPassSV;
        StateVarsFreq HF_FreqSV;
        private StateVarsGain HF_GainSV;
        private StateVarsQ HF_QSV;
        private StateVarsSwitch HF_ShelfSV;
        private StateVarsSwitch HF_FlatSV;
        private StateVarsSwitch HMF_ByPassSV;
        private StateVarsFreq HMF_FreqSV;
        private StateVarsGain HMF_GainSV;
        private StateVarsQ HMF_QSV;
        private StateVarsSwitch HMF_FlatSV;
        /// <summary>
        /// The high-pass and low-pass bands carry only a bypass switch and a frequency, with no
        /// gain, Q, shelf or flat.
        /// </summary>
        private StateVarsSwitch HPF_ByPassSV;
        StateVarsFreq HPF_FreqSV;
        private StateVarsSwitch LF_ByPassSV;
        private StateVarsFreq LF_FreqSV;
        private StateVarsGain LF_GainSV;
        private StateVarsQ LF_QSV;
        private StateVarsSwitch LF_ShelfSV;
        private StateVarsSwitch LF_FlatSV;
        private StateVarsSwitch LMF_ByPassSV;
        private StateVarsFreq LMF_FreqSV;
        private StateVarsGain LMF_GainSV;
        private StateVarsQ LMF_QSV;
        private StateVarsSwitch LMF_FlatSV;
        private StateVarsSwitch LPF_ByPassSV;
        StateVarsFreq LPF_FreqSV;

        /// <summary>
        /// These are offsets relative to SvBase, and the handler switches compare against them.
        /// EqBypass, EqFlat and EqFrequencyRange ignore their SvID, so EQ_BASE, EQ_Bypass, EQ_Flat
        /// and EQ_FreqRange never appear in a case.
        /// </summary>
        enum eqSvOffsets: Int16 
        {
            EQ_BASE = 0,
            EQ_Bypass = 1,
            EQ_Flat = 2,
            HPF_Bypass = 3,
            HPF_Freq = 4,
            LF_Bypass = 5,
            LF_Freq = 6,
            LF_Gain = 7,
            LF_Q = 8,
            LF_Shelf = 9,
            LF_Flat = 10,
            LMF_Bypass = 11,
            LMF_Freq = 12,
            LMF_Gain = 13,
            LMF_Q = 14,
            LMF_Flat = 15,
            HMF_Bypass = 16,
            HMF_Freq = 17,
            HMF_Gain = 18,
            HMF_Q = 19,
            HMF_Flat= 20,
            HF_Bypass = 21,
            HF_Freq = 22,
            HF_Gain = 23,
            HF_Q = 24,
            HF_Shelf = 25,
            HF_Flat = 26,
            LPF_Bypass = 27,
            LPF_Freq = 28,
            EQ_FreqRange = 29,
           
        };

        /// <summary>
        /// In this class it is read only once, for its ModuleID in the constructor.
        /// </summary>
        private AudioObject parent;

        /// <summary>
        /// Sets the defaults. The four middle bands start enabled (bypass 1) with gain 0 and Q 1 at
        /// 20, 60, 400 and 1500. The high-pass and low-pass bands start with bypass 0 at 20 and
        /// 20000. Nothing is sent to the DSP here; OutputDefaultValuestoDSP sends the bypass flags.
        /// </summary>
        public AudioEQ(AudioObject p, UInt16 SvOffset) 
        {
            parent = p;
            SvBase = SvOffset;

            EQ_ByPassSV = new StateVarsSwitch(0, false, false);
            EQ_FlatSV = new StateVarsSwitch(0, false, false);
            EQ_FrequencyRangeSV = new StateVarsSwitch(1, false, false);

            HPF_ByPassSV = new StateVarsSwitch(0,false,false);
            HPF_FreqSV = new StateVarsFreq(20f, false, false);

            LF_ByPassSV = new StateVarsSwitch(1, false, false);
            LF_FreqSV = new StateVarsFreq(20f, false, false);
            LF_GainSV = new StateVarsGain(0f, false, false);
            LF_QSV = new StateVarsQ(1f, false, false);
            LF_ShelfSV = new StateVarsSwitch(0,false,false);
            LF_FlatSV = new StateVarsSwitch(0, false, false);

            LMF_ByPassSV = new StateVarsSwitch(1, false, false);
            LMF_FreqSV = new StateVarsFreq(60f, false, false);
            LMF_GainSV = new StateVarsGain(0f, false, false);
            LMF_QSV = new StateVarsQ(1f, false, false);
            LMF_FlatSV = new StateVarsSwitch(0, false, false);

            HMF_ByPassSV = new StateVarsSwitch(1, false, false);
            HMF_FreqSV = new StateVarsFreq(400f, false, false);
            HMF_GainSV = new StateVarsGain(0f, false, false);
            HMF_QSV = new StateVarsQ(1f, false, false);
            HMF_FlatSV = new StateVarsSwitch(0, false, false);

            HF_ByPassSV = new StateVarsSwitch(1, false, false);
            HF_FreqSV = new StateVarsFreq(1500f, false, false);
            HF_GainSV = new StateVarsGain(0f, false, false);
            HF_QSV = new StateVarsQ(1f, false, false);
            HF_ShelfSV = new StateVarsSwitch(0, false, false);
            HF_FlatSV = new StateVarsSwitch(0, false, false);

            LPF_ByPassSV = new StateVarsSwitch(0, false, false);
            LPF_FreqSV = new StateVarsFreq(20000f, false, false);

            // The module ID is copied at construction, so parent.ModuleID must already hold the
            // wanted value when the object is built.
            EqDriver = new EqDspDriver();
            EqDriver.SetModuleID(parent.ModuleID);
        }

        /// <summary>
        /// Assigning through the indexer replaces any existing entry, so repeated calls are
        /// harmless. Several IDs share one handler, which tells them apart by SvID minus SvBase, so
        /// each ID here only has an effect if it equals SvBase plus the matching eqSvOffsets value.
        /// </summary>
        public void addEqSvToFunctionMap(Dictionary<StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.EQ_Bypass] = EqBypass;

            // EQ_Flat goes to EqFlat, which resets every band. The per-band Flat IDs go to
            // EqFlatChanged, which resets only that band's gain.
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.EQ_Flat] = EqFlat;

            SvFunctionMap[StateVariableIDs.InputChannelSvIds.EQ_FrequencyRange] = EqFrequencyRange;

            // Hi Pass Filter
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HPF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HPF_Freq] = EqFreqChanged;

            //Low Filter
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LF_Flat] = EqFlatChanged;
            // Only the low and high bands have a shelf switch, so only LF_Shelf and HF_Shelf route
            // to EqFilterTypeChanged.
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LF_Shelf] = EqFilterTypeChanged;

            //Low-Mid Frequency
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LMF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LMF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LMF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LMF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LMF_Flat] = EqFlatChanged;

            // High-Mid Frequency
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HMF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HMF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HMF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HMF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HMF_Flat] = EqFlatChanged;

            // High Frequency
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HF_Shelf] = EqFilterTypeChanged;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.HF_Flat] = EqFlatChanged;

            // Low Pass Filter
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LPF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.LPF_Freq] = EqFreqChanged;
        }

        /// <summary>
        /// Gives the same routing as the input overload, keyed by output-channel IDs, so both
        /// channel kinds share one set of handlers.
        /// </summary>
        public void addEqSvToFunctionMap(Dictionary<StateVariableIDs.OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.EQ_Bypass] = EqBypass;

            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.EQ_Flat] = EqFlat;

            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.EQ_FrequencyRange] = EqFrequencyRange;

            // Hi Pass Filter
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HPF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HPF_Freq] = EqFreqChanged;

            //Low Filter
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LF_Flat] = EqFlatChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LF_Shelf] = EqFilterTypeChanged;

            //Low Mid Frequency
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LMF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LMF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LMF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LMF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LMF_Flat] = EqFlatChanged;

            // High-Mid Frequency
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HMF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HMF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HMF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HMF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HMF_Flat] = EqFlatChanged;

            // High Frequency
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HF_Gain] = EqGainChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HF_Freq] = EqFreqChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HF_Q] = EqQChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HF_Shelf] = EqFilterTypeChanged;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.HF_Flat] = EqFlatChanged;

            // Low Pass Filter
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LPF_Bypass] = EqBandBypass;
            SvFunctionMap[StateVariableIDs.OutputChannelSvIds.LPF_Freq] = EqFreqChanged;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key already exists. Each map can
        /// therefore receive these 29 entries only once, and none of the IDs may have been added
        /// before.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> MapforSV)
        {
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.EQ_Bypass, EQ_ByPassSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.EQ_Flat, EQ_FlatSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.EQ_FrequencyRange, EQ_FrequencyRangeSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HPF_Bypass, HPF_ByPassSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HPF_Freq, HPF_FreqSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LF_Bypass, LF_ByPassSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LF_Freq, LF_FreqSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LF_Gain, LF_GainSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LF_Q, LF_QSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LF_Shelf, LF_ShelfSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LMF_Bypass, LMF_ByPassSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LMF_Freq, LMF_FreqSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LMF_Gain, LMF_GainSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LMF_Q, LMF_QSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HMF_Bypass, HMF_ByPassSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HMF_Freq, HMF_FreqSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HMF_Gain, HMF_GainSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HMF_Q, HMF_QSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HF_Bypass, HF_ByPassSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HF_Freq, HF_FreqSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HF_Gain, HF_GainSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HF_Q, HF_QSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HF_Shelf, HF_ShelfSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LPF_Bypass, LPF_ByPassSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LPF_Freq, LPF_FreqSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LF_Flat, LF_FlatSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HF_Flat, HF_FlatSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.LMF_Flat, LMF_FlatSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.HMF_Flat, HMF_FlatSV);
        }

        /// <summary>
        /// Has the same Add rule as the input overload: calling it twice on one map, or after
        /// another component has added any of these IDs, throws.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.OutputChannelSvIds, StateVars> MapforSV)
        {
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.EQ_Bypass, EQ_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.EQ_Flat, EQ_FlatSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.EQ_FrequencyRange, EQ_FrequencyRangeSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HPF_Bypass, HPF_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HPF_Freq, HPF_FreqSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LF_Bypass, LF_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LF_Freq, LF_FreqSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LF_Gain, LF_GainSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LF_Q, LF_QSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LF_Shelf, LF_ShelfSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LMF_Bypass, LMF_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LMF_Freq, LMF_FreqSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LMF_Gain, LMF_GainSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LMF_Q, LMF_QSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HMF_Bypass, HMF_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HMF_Freq, HMF_FreqSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HMF_Gain, HMF_GainSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HMF_Q, HMF_QSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HF_Bypass, HF_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HF_Freq, HF_FreqSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HF_Gain, HF_GainSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HF_Q, HF_QSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HF_Shelf, HF_ShelfSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LPF_Bypass, LPF_ByPassSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LPF_Freq, LPF_FreqSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LF_Flat, LF_FlatSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HF_Flat, HF_FlatSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.LMF_Flat, LMF_FlatSV);
            MapforSV.Add(StateVariableIDs.OutputChannelSvIds.HMF_Flat, HMF_FlatSV);
        }
  
        /// <summary>
        /// Sends only the six band bypass values and ignores EQ_ByPassSV. With the defaults, B1 and
        /// B6 get 0 and B2 to B5 get 1. Frequency, gain and Q are not sent here and reach the
        /// driver only through the handlers.
        /// </summary>
        public void OutputDefaultValuestoDSP()
        {
            EqDriver.EqByPassB1Change(this.HPF_ByPassSV.Data);
            EqDriver.EqByPassB2Change(this.LF_ByPassSV.Data);
            EqDriver.EqByPassB3Change(this.LMF_ByPassSV.Data);
            EqDriver.EqByPassB4Change(this.HMF_ByPassSV.Data);
            EqDriver.EqByPassB5Change(this.HF_ByPassSV.Data);
            EqDriver.EqByPassB6Change(this.LPF_ByPassSV.Data);
        }

        /// <summary>
        /// Handles the six band bypass IDs. It sends the new flag and, when the band is being
        /// enabled, resends the band's stored parameters.
        /// </summary>
        public void EqBandBypass(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            SvID -= SvBase;
            // While the whole EQ is bypassed, a band bypass change is stored only, with no driver
            // write and no notification. EqBypass sends all the stored flags once the EQ bypass
            // returns to 0.
            if (EQ_ByPassSV.Data == 0)
            {
                switch (SvID)
                {
                    
                    case ((int)eqSvOffsets.HPF_Bypass):
                    {                        
                        // The flag goes out first. When the band is enabled, its stored values
                        // follow, because EqFreqChanged, EqGainChanged and EqQChanged skip the
                        // driver while the band's bypass is 0, so the DSP may hold stale values.
                        EqDriver.EqByPassB1Change(this.HPF_ByPassSV.Data);
                        HPF_ByPassSV.NotifySubscriber();
                        
                        if (this.HPF_ByPassSV.Data == 1)
                        {
                            EqDriver.EqFreqB1Change(this.HPF_FreqSV.Data);                            
                        }
                        
                        break;
                    }
                    // The low band resends Q, gain and frequency in that order. The high-pass and
                    // low-pass cases resend only the frequency, since those bands have nothing
                    // else.
                    case ((int)eqSvOffsets.LF_Bypass):
                    {                        
                        EqDriver.EqByPassB2Change(this.LF_ByPassSV.Data);
                        LF_ByPassSV.NotifySubscriber();
                        
                        if (this.LF_ByPassSV.Data == 1)
                        {

                            EqDriver.EqQB2Change(this.LF_QSV.Data);
                            EqDriver.EqGainB2Change(this.LF_GainSV.Data);
                            EqDriver.EqFreqB2Change(this.LF_FreqSV.Data);                            
                        }
                        
                        break;
                    }
                     case ((int)eqSvOffsets.LMF_Bypass):
                    {                        
                        EqDriver.EqByPassB3Change(this.LMF_ByPassSV.Data);
                        LMF_ByPassSV.NotifySubscriber();
                        
                        if (this.LMF_ByPassSV.Data == 1)
                        {
                            EqDriver.EqQB3Change(this.LMF_QSV.Data);
                            EqDriver.EqGainB3Change(this.LMF_GainSV.Data);
                            EqDriver.EqFreqB3Change(this.LMF_FreqSV.Data);                                                        
                        }
                        
                        break;
                   }
                    case ((int)eqSvOffsets.HMF_Bypass):
                    {                        
                        EqDriver.EqByPassB4Change(this.HMF_ByPassSV.Data);
                        HMF_ByPassSV.NotifySubscriber();
                        
                        if (this.HMF_ByPassSV.Data == 1)
                        {
                            EqDriver.EqQB4Change(this.HMF_QSV.Data);
                            EqDriver.EqGainB4Change(this.HMF_GainSV.Data);
                            EqDriver.EqFreqB4Change(this.HMF_FreqSV.Data);
                        }
                        
                        break;
                    }
                    case ((int)eqSvOffsets.HF_Bypass):
                    {                        
                        EqDriver.EqByPassB5Change(this.HF_ByPassSV.Data);
                        HF_ByPassSV.NotifySubscriber();
                        
                        if (this.HF_ByPassSV.Data == 1)
                        {
                            EqDriver.EqQB5Change(this.HF_QSV.Data);
                            EqDriver.EqGainB5Change(this.HF_GainSV.Data);
                            EqDriver.EqFreqB5Change(this.HF_FreqSV.Data);                            
                        }
                        
                        break;
                    }
                    case ((int)eqSvOffsets.LPF_Bypass):
                    {                        
                        EqDriver.EqByPassB6Change(this.LPF_ByPassSV.Data);
                        LPF_ByPassSV.NotifySubscriber();
                        
                        if (this.LPF_ByPassSV.Data == 1)
                        {
                            EqDriver.EqFreqB6Change(this.LPF_FreqSV.Data);
                        }
                        
                        break;
                    }
                }
            }
        
        }
        /// <summary>
        /// Ignores SvID and acts on the value already stored in EQ_ByPassSV.
        /// </summary>
        public void EqBypass(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            if (EQ_ByPassSV.Data == 1)
            {
                // Only the driver is zeroed: the four peaking gains go to 0 and all six band flags
                // go to 0. The stored state variables stay untouched, so the else branch can
                // restore them exactly.
                EqDriver.EqGainB2Change(0f);
                EqDriver.EqGainB3Change(0f);
                EqDriver.EqGainB4Change(0f);
                EqDriver.EqGainB5Change(0f);
                EqDriver.EqByPassB1Change(0); 
                EqDriver.EqByPassB2Change(0);
                EqDriver.EqByPassB3Change(0);
                EqDriver.EqByPassB4Change(0);
                EqDriver.EqByPassB5Change(0);
                EqDriver.EqByPassB6Change(0);
            }
            else
            {
                // Restores every band's Q, gain and frequency, whatever its own bypass value, and
                // sends the six bypass flags last. As a result, each band's flag reaches the
                // driver after its parameters.
                EqDriver.EqQB2Change(LF_QSV.Data);
                EqDriver.EqQB3Change(LMF_QSV.Data);
                EqDriver.EqQB4Change(HMF_QSV.Data);
                EqDriver.EqQB5Change(HF_QSV.Data);

                EqDriver.EqGainB2Change(LF_GainSV.Data);
                EqDriver.EqGainB3Change(LMF_GainSV.Data);
                EqDriver.EqGainB4Change(HMF_GainSV.Data);
                EqDriver.EqGainB5Change(HF_GainSV.Data);

                EqDriver.EqFreqB1Change(HPF_FreqSV.Data);
                EqDriver.EqFreqB2Change(LF_FreqSV.Data);
                EqDriver.EqFreqB3Change(LMF_FreqSV.Data);
                EqDriver.EqFreqB4Change(HMF_FreqSV.Data);
                EqDriver.EqFreqB5Change(HF_FreqSV.Data);
                EqDriver.EqFreqB6Change(LPF_FreqSV.Data);

                EqDriver.EqByPassB1Change(this.HPF_ByPassSV.Data);
                EqDriver.EqByPassB2Change(this.LF_ByPassSV.Data);
                EqDriver.EqByPassB3Change(this.LMF_ByPassSV.Data);
                EqDriver.EqByPassB4Change(this.HMF_ByPassSV.Data);
                EqDriver.EqByPassB5Change(this.HF_ByPassSV.Data);
                EqDriver.EqByPassB6Change(this.LPF_ByPassSV.Data);                
            }

            // Subscribers are notified after the driver writes, in both branches.
            EQ_ByPassSV.NotifySubscriber();
        }     
   
        /// <summary>
        /// Handles the LF_Shelf and HF_Shelf switches. Any other offset matches no case and does
        /// nothing.
        /// </summary>
        public void EqFilterTypeChanged(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            SvID -= SvBase;
            switch (SvID)
            {
                case ((int)eqSvOffsets.LF_Shelf):
                {
                    // Example: the LF Q is 2.5 and the shelf is set to 1. Q becomes 1 and goes to
                    // B2 without checking any bypass, then ChangeLoShelf(1) is called. Turning the
                    // shelf off leaves Q as it is, but Q is still notified.
                    if(LF_ShelfSV.Data != 0)
                    {
                        LF_QSV.Data = 1f;
                        EqDriver.EqQB2Change(LF_QSV.Data);  
                    }
                    EqDriver.ChangeLoShelf(LF_ShelfSV.Data);
                    LF_QSV.NotifySubscriber();
                    LF_ShelfSV.NotifySubscriber();
                    break;
                }
                case ((int)eqSvOffsets.HF_Shelf):
                {
                    // This is the same rule for the high band, using B5 and ChangeHiShelf.
                    if(HF_ShelfSV.Data != 0)
                    {   
                        HF_QSV.Data = 1f;
                        EqDriver.EqQB5Change(HF_QSV.Data);
                    }
                    EqDriver.ChangeHiShelf(HF_ShelfSV.Data);
                    HF_QSV.NotifySubscriber();
                    HF_ShelfSV.NotifySubscriber();
                    break;
                }
            }

        }
  
        /// <summary>
        /// Row n of BaseObject.FreqBandMapRefMinMax belongs to driver band n+1, with column 0 as
        /// the minimum and column 1 as the maximum. A range value of 0 clamps each band's frequency
        /// into its row and caps the middle bands' Q at 3. Clamped values go straight to the driver
        /// without the bypass gates. Any other range value only notifies.
        /// </summary>
        public void EqFrequencyRange(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // The notification comes before any clamping, so subscribers see the range switch
            // before they see the clamped band values.
            EQ_FrequencyRangeSV.NotifySubscriber();
            if(EQ_FrequencyRangeSV.Data == 0)
            {
                //WideBand - Check all Frequency and load then resend the DSP
                if (LF_FreqSV.Data > BaseObject.FreqBandMapRefMinMax[1, 1])
                {
                    LF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[1, 1];
                    EqDriver.EqFreqB2Change(LF_FreqSV.Data);
                    LF_FreqSV.NotifySubscriber();
                }
                else if (LF_FreqSV.Data < BaseObject.FreqBandMapRefMinMax[1, 0])
                {
                    LF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[1, 0];
                    EqDriver.EqFreqB2Change(LF_FreqSV.Data);
                    LF_FreqSV.NotifySubscriber();
                }
                // Example: an LF Q of 4.5 becomes 3, is sent to B2 and is notified. A Q of 3 or
                // less stays unchanged, and there is no lower bound.
                if (LF_QSV.Data > 3f)
                {
                    LF_QSV.Data = 3f;                    
                    EqDriver.EqQB2Change(LF_QSV.Data);
                    LF_QSV.NotifySubscriber();
                }

                if (LMF_FreqSV.Data > BaseObject.FreqBandMapRefMinMax[2, 1])
                {
                    LMF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[2, 1];
                    EqDriver.EqFreqB3Change(LMF_FreqSV.Data);
                    LMF_FreqSV.NotifySubscriber();
                }
                else if (LMF_FreqSV.Data < BaseObject.FreqBandMapRefMinMax[2, 0])
                {
                    LMF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[2, 0];
                    EqDriver.EqFreqB3Change(LMF_FreqSV.Data);
                    LMF_FreqSV.NotifySubscriber();
                }
                if (LMF_QSV.Data > 3f)
                {
                    LMF_QSV.Data = 3f;
                    EqDriver.EqQB3Change(LMF_QSV.Data);
                    LMF_QSV.NotifySubscriber();
                }

                if (HMF_FreqSV.Data > BaseObject.FreqBandMapRefMinMax[3, 1])
                {
                    HMF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[3, 1];
                    EqDriver.EqFreqB4Change(HMF_FreqSV.Data);
                    HMF_FreqSV.NotifySubscriber();
                }
                else if (HMF_FreqSV.Data < BaseObject.FreqBandMapRefMinMax[3, 0])
                {
                    HMF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[3, 0];
                    EqDriver.EqFreqB4Change(HMF_FreqSV.Data);
                    HMF_FreqSV.NotifySubscriber();
                }
                if (HMF_QSV.Data > 3f)
                {
                    HMF_QSV.Data = 3f;
                    EqDriver.EqQB4Change(HMF_QSV.Data);
                    HMF_QSV.NotifySubscriber();
                }


                if (HF_FreqSV.Data > BaseObject.FreqBandMapRefMinMax[4, 1])
                {
                    HF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[4, 1];
                    EqDriver.EqFreqB5Change(HF_FreqSV.Data);
                    HF_FreqSV.NotifySubscriber();
                }
                else if (HF_FreqSV.Data < BaseObject.FreqBandMapRefMinMax[4, 0])
                {
                    HF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[4, 0];
                    EqDriver.EqFreqB5Change(HF_FreqSV.Data);
                    HF_FreqSV.NotifySubscriber();
                }
                if (HF_QSV.Data > 3f)
                {
                    HF_QSV.Data = 3f;
                    EqDriver.EqQB5Change(HF_QSV.Data);
                    HF_QSV.NotifySubscriber();
                }

                // The high-pass frequency is checked only against its row maximum, and the
                // low-pass frequency only against its row minimum. A value on the other side of
                // the range is left as it is.
                if (HPF_FreqSV.Data > BaseObject.FreqBandMapRefMinMax[0, 1])
                {
                    HPF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[0, 1];
                    EqDriver.EqFreqB1Change(HPF_FreqSV.Data);
                    HPF_FreqSV.NotifySubscriber();
                }

                if (LPF_FreqSV.Data < BaseObject.FreqBandMapRefMinMax[5, 0])
                {
                    LPF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[5, 0];
                    EqDriver.EqFreqB6Change(LPF_FreqSV.Data);
                    LPF_FreqSV.NotifySubscriber();
                }
            }
        }
        /// <summary>
        /// Ignores SvID. Each band frequency goes to its row minimum, except the low-pass, which
        /// goes to its row maximum. Gains go to 0, Q goes to 1, and the high-pass and low-pass
        /// bypass values go to 0. Every value goes to the driver without checking EQ_ByPassSV or
        /// any band bypass. Shelf switches and EQ_FlatSV are neither changed nor notified.
        /// </summary>
        public void EqFlat(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            
            LF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[1, 0];
            EqDriver.EqFreqB2Change(LF_FreqSV.Data);
            LF_FreqSV.NotifySubscriber();

            LMF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[2, 0];
            EqDriver.EqFreqB3Change(LMF_FreqSV.Data);
            LMF_FreqSV.NotifySubscriber();

            HMF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[3, 0];
            EqDriver.EqFreqB4Change(HMF_FreqSV.Data);
            HMF_FreqSV.NotifySubscriber();

            HF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[4, 0];
            EqDriver.EqFreqB5Change(HF_FreqSV.Data);
            HF_FreqSV.NotifySubscriber();

            HPF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[0, 0];
            EqDriver.EqFreqB1Change(HPF_FreqSV.Data);
            HPF_FreqSV.NotifySubscriber();

            // Column 1 is used here, unlike the other bands, so the low-pass frequency ends at the
            // top of its range while the high-pass frequency ends at the bottom of its own.
            LPF_FreqSV.Data = (float)BaseObject.FreqBandMapRefMinMax[5, 1];
            EqDriver.EqFreqB6Change(LPF_FreqSV.Data);
            LPF_FreqSV.NotifySubscriber();

            float newVal = 0f;
            LF_GainSV.Data = newVal;
            EqDriver.EqGainB2Change(LF_GainSV.Data);
            LF_GainSV.NotifySubscriber();

            LMF_GainSV.Data = newVal;
            EqDriver.EqGainB3Change(LMF_GainSV.Data);
            LMF_GainSV.NotifySubscriber();

            HMF_GainSV.Data = newVal;
            EqDriver.EqGainB4Change(HMF_GainSV.Data);
            HMF_GainSV.NotifySubscriber();

            HF_GainSV.Data = newVal;
            EqDriver.EqGainB5Change(HF_GainSV.Data);
            HF_GainSV.NotifySubscriber();

            newVal = 1f;
            LF_QSV.Data = newVal;
            EqDriver.EqQB2Change(LF_QSV.Data);
            LF_QSV.NotifySubscriber();

            LMF_QSV.Data = newVal;
            EqDriver.EqQB3Change(LMF_QSV.Data);
            LMF_QSV.NotifySubscriber();

            HMF_QSV.Data = newVal;
            EqDriver.EqQB4Change(HMF_QSV.Data);
            HMF_QSV.NotifySubscriber();

            HF_QSV.Data = newVal;
            EqDriver.EqQB5Change(HF_QSV.Data);
            HF_QSV.NotifySubscriber();

            // Both filter bands end with bypass value 0. Later frequency changes for them are
            // therefore stored but not sent until EqBandBypass enables them again.
            byte bypassVal = 0;
            HPF_ByPassSV.Data = bypassVal;
            LPF_ByPassSV.Data = bypassVal;
            EqDriver.EqByPassB1Change(LPF_ByPassSV.Data);
            EqDriver.EqByPassB6Change(HPF_ByPassSV.Data);

            HPF_ByPassSV.NotifySubscriber();
            LPF_ByPassSV.NotifySubscriber();

        }
       
        /// <summary>
        /// Sends the stored frequency only when the band's bypass is nonzero and the EQ bypass is
        /// 0, and notifies in every case. Example: with the LMF bypass at 0, a frequency of 800 is
        /// stored and notified but not sent. When EqBandBypass later enables LMF, 800 goes to B3.
        /// </summary>
        public void EqFreqChanged(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            SvID -= SvBase;
            switch (SvID)
            {

                case ((int)eqSvOffsets.HPF_Freq):
                {
                    
                    if (HPF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqFreqB1Change(this.HPF_FreqSV.Data);
                    }
                    HPF_FreqSV.NotifySubscriber();
                    break;
                }
                case ((int)eqSvOffsets.LF_Freq):
                   {
                    
                    if(LF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqFreqB2Change(this.LF_FreqSV.Data);
                    }
                    LF_FreqSV.NotifySubscriber();
                    break;
                }
                case ((int)eqSvOffsets.LMF_Freq):
                {
                    if(LMF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqFreqB3Change(this.LMF_FreqSV.Data);
                    }
                    LMF_FreqSV.NotifySubscriber();
                    break;
                }
                 case ((int)eqSvOffsets.HMF_Freq):
                   {
                    if(this.HMF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqFreqB4Change(this.HMF_FreqSV.Data);
                    }
                    HMF_FreqSV.NotifySubscriber();
                    break;
                }
                case ((int)eqSvOffsets.HF_Freq):
                   {
                    if(this.HF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqFreqB5Change(this.HF_FreqSV.Data);
                    }
                    HF_FreqSV.NotifySubscriber();
                    break;
                }
                case ((int)eqSvOffsets.LPF_Freq):
                {                                        
                    if(this.LPF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqFreqB6Change(this.LPF_FreqSV.Data);
                    }
                    LPF_FreqSV.NotifySubscriber();
                    break;
                }
            }
        }
        /// <summary>
        /// Uses the same gate as EqFreqChanged. The high-pass and low-pass bands have no gain
        /// offset, so any offset other than the four listed matches no case and does nothing.
        /// </summary>
        public void EqGainChanged(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            SvID -= SvBase;
            switch (SvID)
            {
                case ((int)eqSvOffsets.LF_Gain):
                {
                    
                    if(this.LF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqGainB2Change(this.LF_GainSV.Data);
                    }
                    LF_GainSV.NotifySubscriber();
                    break;
                }
                case ((int)eqSvOffsets.LMF_Gain):
                {
                    if(this.LMF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqGainB3Change(this.LMF_GainSV.Data);
                    }
                    LMF_GainSV.NotifySubscriber();
                    break;
                }
                 case ((int)eqSvOffsets.HMF_Gain):
                   {
                    if(this.HMF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqGainB4Change(this.HMF_GainSV.Data);
                    }
                    HMF_GainSV.NotifySubscriber();
                    break;
                }
                case ((int)eqSvOffsets.HF_Gain):
                   {
                    if(this.HF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                    {
                        EqDriver.EqGainB5Change(this.HF_GainSV.Data);
                    }
                    HF_GainSV.NotifySubscriber();
                    break;
                }
            }
        }
        /// <summary>
        /// Sends Q under the same bypass gate. For the low and high bands, an active shelf
        /// overrides the incoming value first.
        /// </summary>
        public void EqQChanged(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            SvID -= SvBase;
                switch (SvID)
                {
                    
                    case ((int)eqSvOffsets.LF_Q):
                    {
                        // When the shelf is on, the new Q is discarded and 1 is stored before the
                        // gate check, so subscribers see 1. Example: with the LF shelf at 1,
                        // setting Q to 2 leaves Data at 1, sends 1 to B2 if the gate is open, and
                        // notifies 1.
                        if(LF_ShelfSV.Data != 0)
                        {
                            LF_QSV.Data = 1f;
                        }
                        if(this.LF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                        {
                            EqDriver.EqQB2Change(this.LF_QSV.Data);
                        }
                        LF_QSV.NotifySubscriber();
                        break;
                       
                    }
                    case ((int)eqSvOffsets.LMF_Q):
                    {
                        if(this.LMF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                        {
                            EqDriver.EqQB3Change(this.LMF_QSV.Data);
                        }
                        LMF_QSV.NotifySubscriber();
                        break;
                    }
                     case ((int)eqSvOffsets.HMF_Q):
                    {
                        if(this.HMF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                        {
                            EqDriver.EqQB4Change(this.HMF_QSV.Data);
                        }
                        HMF_QSV.NotifySubscriber();
                        break;
                    }
                    // This is the same shelf override for the high band, and the result goes to
                    // B5.
                    case ((int)eqSvOffsets.HF_Q):
                    {
                        if(HF_ShelfSV.Data != 0)
                        {     
                            HF_QSV.Data = 1f;
                        }
                        if(this.HF_ByPassSV.Data != 0 && EQ_ByPassSV.Data == 0)
                        {
                            EqDriver.EqQB5Change(this.HF_QSV.Data);
                        }
                        HF_QSV.NotifySubscriber();
                        break;
                    }
                    
                }
        }
        /// <summary>
        /// Does not read the band's Flat value, so any call with a matching offset resets that
        /// band's gain to 0. Unlike EqGainChanged, it sends the gain to the driver without checking
        /// either bypass. Frequency and Q stay unchanged.
        /// </summary>
        public void EqFlatChanged(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            SvID -= SvBase;

            switch (SvID)
            {
                case ((int)eqSvOffsets.LF_Flat):
                    {
                        LF_GainSV.Data = 0;
                        EqDriver.EqGainB2Change(LF_GainSV.Data);
                        LF_GainSV.NotifySubscriber();
                        break;
                    }
                case ((int)eqSvOffsets.LMF_Flat):
                    {
                        LMF_GainSV.Data = 0;
                        EqDriver.EqGainB3Change(LMF_GainSV.Data);
                        LMF_GainSV.NotifySubscriber();
                        break;
                    }
                case ((int)eqSvOffsets.HMF_Flat):
                    {
                        HMF_GainSV.Data = 0;
                        EqDriver.EqGainB4Change(HMF_GainSV.Data);
                        HMF_GainSV.NotifySubscriber();
                        break;
                    }
                case ((int)eqSvOffsets.HF_Flat):
                    {
                        HF_GainSV.Data = 0;
                        EqDriver.EqGainB5Change(HF_GainSV.Data);
                        HF_GainSV.NotifySubscriber();
                        break;
                    }
            }

        }

        /// <summary>
        /// Only forwards to the driver, replacing the module ID taken from the parent in the
        /// constructor. The stored parent is not changed here.
        /// </summary>
        public void SetModuleID(UInt32 id)
        {
            EqDriver.SetModuleID(id);
        }
    }
}
