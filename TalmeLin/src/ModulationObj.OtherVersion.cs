/*
 * Runs a modulation effect on a DSP through two drivers: get and set messages write state
 * variables, and their handlers either pass filter settings to FxFilterDriver or store new speed,
 * intensity and preset values. Calculate advances, by one step per call, two shared sequences:
 * UpdateDelay's scan that mutes, retimes and restores each of the six delay lines in turn, and a
 * three-stage mute, write-depth, unmute of the modulation depth. LoadPreset fills the parameter
 * fields and gains and arms the delay scan. The flags and counters below are shared between the
 * handlers, Calculate and UpdateDelay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Galritra.Messages;
using Galritra.Objects;
using Galritra.Objects.Messages;
using Galritra.Objects.StateVariablesIds;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;

namespace TalmeLin
{
    /// <summary>
    /// State variables are keyed by FxModulationSvIDs in SvMap; the handlers in SvFunctionMap run
    /// after a message has written new data.
    /// </summary>
    public class ModulationObj : FxObject
    {
        #region StateVariabels

        private readonly StateVarsString ModulationNameSv;
        private readonly StateVarsFreq HS_FilterFreqSv;
        private readonly StateVarsGain HS_FilterGainSv;
        private readonly StateVarsSwitch HS_FilterInSv;
        private readonly StateVarsFreq LS_FilterFreqSv;
        private readonly StateVarsGain LS_FilterGainSv;
        private readonly StateVarsSwitch LS_FilterInSv;
        private readonly StateVarsTime ModulationPreDelaySv;
        #endregion

        #region DSP_Drivers

        private readonly FxFilterDriver FilterModulationDriver;
        private readonly FxModulationDriver ModulationDriver;
        #endregion

        #region ProjectScratchPad

        /// <summary>
        /// The preset number selects an entry of DefaultModulationPresetArray; the preset name
        /// state variable has no handler and is only notified.
        /// </summary>
        private readonly StateVarsSwitch FxModulationPresetNumberSv;
        private readonly StateVarsString FxModulationPresetNameSv;
        private readonly StateVarsRatio SpeedSv; 
        private readonly StateVarsRatio IntensitySv;
        /// <summary>
        /// Feedback taken from the preset, divided by 100; UpdateDelay compares it with
        /// fLastFeedback to see whether the feedback gains still need writing.
        /// </summary>
        private float fParFeedback;
        private float fLastFeedback;
        /// <summary>
        /// Rotor type that the delay lines currently run with; it differs from iParRotorType until
        /// UpdateDelay has finished a full pass after a type change.
        /// </summary>
        private int iRotorType;

        /// <summary>
        /// Set when UpdateDelay should run on the next Calculate; UpdateDelay clears it and sets it
        /// again while its scan has steps left.
        /// </summary>
        private bool boUpdateDelay;
        /// <summary>
        /// Asks the delay scan to start again from the first delay once the current step is done.
        /// </summary>
        private bool boUpdateRestart;
        /// <summary>
        /// Stage of the current delay: 0 mutes its gain, 1 writes the new length, 2 stores the
        /// length and restores the gain.
        /// </summary>
        private int iUpdateState;
        /// <summary>
        /// Index, 0 to 5, of the delay line that UpdateDelay is working on.
        /// </summary>
        private int iSelectedDelay;
        /// <summary>
        /// Stage counter of the modulation-depth update in Calculate: 0 mutes, 1 writes the depths,
        /// 2 unmutes.
        /// </summary>
        private byte AutoMute;

        /// <summary>
        /// Each preset sets a rotor type (0 to 3), speeds, intensity, pan, feedback, fade and four
        /// delay lengths; index 0 is the fallback used by FindPreset and by
        /// OutputDefaultValuestoDSP.
        /// </summary>
        private FxModulationPreset[] DefaultModulationPresetArray = new[]
        {
            new FxModulationPreset("Chorus slow", 0, 0.2f, 0.2f, 50, 12, 2, 1, 30, 35, 35, 30),
            new FxModulationPreset("Chorus fast", 0, 2, 0.2f, 50, 12, 2, 1, 30, 35, 35, 30),
            new FxModulationPreset("Flanger slow", 2, 0.1f, 0.2f, 90, 50, 71, 1, 4, 4, 4, 4),
            new FxModulationPreset("Flanger fast", 2, 1.8f, 0.2f, 90, 20, 71, 1, 4, 4, 4, 4),
            new FxModulationPreset("Celester slow", 3, 0.2f, 0.2f, 50, 12, 2, 1.6f, 12.0f, 9.6f, 10.0f, 12.0f),
            new FxModulationPreset("Celester fast", 3, 0.2f, 0.2f, 50, 12, 2, 1.6f, 12.0f, 9.6f, 10.0f, 12.0f),
            new FxModulationPreset("Rotor slow", 1, 0.4f, 0.2f, 40, 12, 2, 0.3f, 12.0f, 9.6f, 10.0f, 12.0f),
            new FxModulationPreset("Rotor fast", 1, 7, 0.2f, 160, 12, 2, 1.6f, 12.0f, 9.6f, 10.0f, 12.0f),
        };

        /// <summary>
        /// Members are listed in array order, so each value equals the index of the matching
        /// preset.
        /// </summary>
        private enum eDefaultModulationPresets : short
        {
            Chorus_slow,
            Chorus_fast,
            Flanger_slow,
            Flanger_fast,
            Celester_slow,
            Celester_fast,
            Rotor_slow,
            Rotor_fast,
        }
        #endregion

        #region Calculation Variables

        // DelayGains and its delays
        private float fFeedback = -0.5f;
        /// <summary>
        /// Target delay lengths; LoadPreset writes only indices 0 to 3, so indices 4 and 5 keep
        /// these starting values.
        /// </summary>
        private float[] vParDelay = {8, 8, 8.2f, 8.2f, 8.2f, 8};
        /// <summary>
        /// Lengths already sent to the driver; UpdateDelay copies a target here once its length has
        /// been written.
        /// </summary>
        private float[] vDelay = {8, 8, 8.2f, 8.2f, 8.2f, 8};
        /// <summary>
        /// Ten driver gains: 0 and 3 hold the feedback, 1, 2, 4 and 5 come from the rotor row, and
        /// 6 to 9 come from the rotor row's last four columns.
        /// </summary>
        private float[] vDelayGain = {-0.5f, 1f, 0.5f, -0.5f, 1f, 0.5f, 0, 0, 0, 0};

        // Modulation
        private float fParIntensity = 20;
        /// <summary>
        /// Modulation amount now applied; Calculate moves it towards fNewModulation.
        /// </summary>
        private float fModulation = 1;
        /// <summary>
        /// Target modulation, set from intensity as intensity times 2.52, so an intensity of 0.5
        /// gives 1.26.
        /// </summary>
        private float fNewModulation = 1;
        /// <summary>
        /// Depth last written to the driver; a difference from fSetModulation starts the
        /// three-stage depth update.
        /// </summary>
        private float fLastModulation = 0.9f;
        /// <summary>
        /// Depth sent to the driver, (1 + 1 / speed) * 5 * modulation; for speed 0.2 and modulation
        /// 1.26 this is 6 * 5 * 1.26 = 37.8.
        /// </summary>
        private float fSetModulation = 1;
        /// <summary>
        /// Sign of each of the four modulated delay taps, copied from a row of vRotorPhase by
        /// LoadPreset.
        /// </summary>
        private float[] vModulationPhase = {1, 1, -1, -1};

        // Rotor
        private float fParFade = 1.6f;
        private int iParRotorType = 1;
        /// <summary>
        /// One row per rotor type 0 to 3, with ten gains; columns 0 and 3 are replaced by feedback
        /// when loaded, and 0.7071 is about -3 dB.
        /// </summary>
        private float[,] vRotorTypes =
        {
            {0.7071f, 1, 0.7071f,
            0.7071f, 1, 0.7071f,
            0.7071f, 1,0.7071f, 1},

            {0.7071f, 1, 1,
            0.7071f, 1, 1,
            0.7071f, 1, 0.7071f,1},

            {0.7071f, 0.7071f, 0.7071f,
            0.7071f, 0.7071f, 0.7071f,
            0.7071f, 1, 0.7071f, 1},

            {0, 0.7071f, 1,
             0, 0.7071f, 1,
             0.7071f, 0.7071f, 0.7071f, 0.7071f},
        };
        /// <summary>
        /// Per rotor type, the signs applied to the four modulation depth outputs MOD11, MOD12,
        /// MOD21 and MOD22.
        /// </summary>
        private float[,] vRotorPhase =
        {
            {-1,1,-1,1},
            {1,1,-1,-1},
            {-1,1,-1,1},
            {-1,1,-1,1},
        };
        private float fParModulation = 50;

        // Lfo
        private float fParSpeed1 = 0.2f;
        /// <summary>
        /// Second preset speed; it is stored but no calculation here reads it.
        /// </summary>
        private float fParSpeed2 = 1.3f;
        /// <summary>
        /// LFO speed now sent to the driver; Calculate moves it towards fNewSpeed1.
        /// </summary>
        private float fLfoSpeed1 = 0.2f;
        /// <summary>
        /// Target LFO speed, preset speed scaled by the speed ratio; Calculate replaces a zero with
        /// 0.2 before using it, so the 1 / speed term stays finite.
        /// </summary>
        private float fNewSpeed1 = 0.2f;
        /// <summary>
        /// Time in milliseconds (100 ns ticks divided by 10000) of the last interpolation step in
        /// Calculate.
        /// </summary>
        private double uiRotorTime = DateTime.Now.Ticks / 10000;
        /// <summary>
        /// Fraction of the remaining gap covered per interpolation step; from 0.2 towards 2 the
        /// first step gives 0.2 + 1.8 * 0.15 = 0.47.
        /// </summary>
        private float fRotorTime = 0.15f;
        #endregion

        public delegate void CommandHandler(ushort SvID);

        /// <summary>
        /// Handlers run after a message has written an ID's state variable; IDs without an entry
        /// are only notified.
        /// </summary>
        public Dictionary<StateVariableIDs.FxModulationSvIDs, CommandHandler> SvFunctionMap =
            new Dictionary<StateVariableIDs.FxModulationSvIDs, CommandHandler>();

        public Dictionary<StateVariableIDs.FxModulationSvIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.FxModulationSvIDs, StateVars>();
        /// <summary>
        /// When true, Calculate glides speed and modulation towards their targets; each finished
        /// depth update and OutputDefaultValuestoDSP set it back to false.
        /// </summary>
        public bool Interpolate { get; set; }

        /// <summary>
        /// Every state variable is added to SvMap before the loop below, so each one gets this
        /// object as its parent; the drivers are created last, and no handler runs inside the
        /// constructor.
        /// </summary>
        public ModulationObj(DeviceManager dm)
            : base(dm)
        {
            Interpolate = false;
            #region StateVar-Definition

            ModulationNameSv = new StateVarsString("Fx Modulation", false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.ModulationName, ModulationNameSv);

            HS_FilterFreqSv = new StateVarsFreq(1500, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterFreq, HS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterFreq, HS_FilterFreqFunction);

            HS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterGain, HS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterGain, HS_FilterGainFunction);

            HS_FilterInSv = new StateVarsSwitch((byte)DspDriver.eFilter_In.In, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterIn, HS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterIn, HS_FilterInFunction);

            LS_FilterFreqSv = new StateVarsFreq(100, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterFreq, LS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterFreq, LS_FilterFreqFunction);

            LS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterGain, LS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterGain, LS_FilterGainFunction);

            LS_FilterInSv = new StateVarsSwitch((byte)DspDriver.eFilter_In.In, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterIn, LS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterIn, LS_FilterInFunction);

            SpeedSv = new StateVarsRatio(50, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.LfoFrequency, SpeedSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.LfoFrequency, FxModulationSpeedFunction);

            ModulationPreDelaySv = new StateVarsTime(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.ModulationPreDelay, ModulationPreDelaySv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.ModulationPreDelay, ModulationPreDelayFunction);

            FxModulationPresetNumberSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.PresetNumber, FxModulationPresetNumberSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.PresetNumber, FxModulationPresetNumberFunction);

            FxModulationPresetNameSv = new StateVarsString("Modulation Preset Name", false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.PresetName, FxModulationPresetNameSv);

            IntensitySv = new StateVarsRatio(50, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationIntensity, IntensitySv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationIntensity, FxModulationIntensityFunction);

            #endregion

            foreach (var stateVars in SvMap)
            {
                stateVars.Value.Parent = this;
            }

            #region DriverCreation

            FilterModulationDriver = new FxFilterDriver();
            ModulationDriver = new FxModulationDriver();
            #endregion
        }

        /// <summary>
        /// Get and set messages are treated the same way: the payload is decoded into the state
        /// variable, then the handler runs or subscribers are notified. An ID found in neither map
        /// leaves the state variable null, and the exception that follows lands in the catch, which
        /// logs the ID and the exception and dumps the stack. The return value is 0 in every case.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            ushort iSvID = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.GetStateVariableMessage:
                        var getStateVariableMessage = (DataMsg)message;
                        iSvID = getStateVariableMessage.SvParamID;
                        StateVars getStateVars;
                        SvMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)iSvID, out getStateVars);
                        DecodeMessage(getStateVariableMessage, getStateVars);
                        CommandHandler getCommandHandler;
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)iSvID, out getCommandHandler);
                        if (getCommandHandler != null)
                            getCommandHandler(iSvID);
                        else
                            getStateVars.NotifySubscriber();
                        break;

                    case Message.eMsgType.SetStateVariableMessage:
                        var setStateVariableMessage = (DataMsg)message;
                        iSvID = setStateVariableMessage.SvParamID;
                        StateVars setStateVars;
                        SvMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)iSvID, out setStateVars);
                        DecodeMessage(setStateVariableMessage, setStateVars); // Daten uebertragen
                        CommandHandler setCommandHandler;
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)iSvID, out setCommandHandler);
                        if (setCommandHandler != null)
                            setCommandHandler(iSvID);
                        else
                            setStateVars.NotifySubscriber();
                        break;

                    default:
                        // Other message types go to the base class unchanged.
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Can't find {0} SV in this object",
                    (StateVariableIDs.FxModulationSvIDs)iSvID), ClassSettings.Default.ProcessName);
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName);
                dumpStack();
            }
            return 0;
        }

        /// <summary>
        /// Gives the module ID to this object and to both drivers, then lets the filter driver set
        /// up its own IDs from it.
        /// </summary>
        public void SetupModuleID(uint ModID)
        {
            ModuleID = ModID;
            ModulationDriver.SetModuleID(ModID);
            FilterModulationDriver.SetModuleID(ModID);
            FilterModulationDriver.SetupModulationFilterIds();
        }

        /// <summary>
        /// Returns null when the number is not a key of SvMap, since TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars iStateVars;
            SvMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)SvNumber, out iStateVars);
            return iStateVars;
        }

        #region FilterCommandHandler

        /// <summary>
        /// Each filter handler sends the state variable's new data to the filter driver first and
        /// notifies subscribers after that.
        /// </summary>
        private void LS_FilterInFunction(ushort SvID)
        {
            FilterModulationDriver.LS_Filter_In(LS_FilterInSv.Data);
            LS_FilterInSv.NotifySubscriber();
        }
        private void HS_FilterInFunction(ushort SvID)
        {
            FilterModulationDriver.HS_Filter_In(HS_FilterInSv.Data);
            HS_FilterInSv.NotifySubscriber();
        }
        private void LS_FilterFreqFunction(ushort SvID)
        {
            FilterModulationDriver.LS_Freq_Changed(LS_FilterFreqSv.Data);
            LS_FilterFreqSv.NotifySubscriber();
        }
        private void HS_FilterFreqFunction(ushort SvID)
        {
            FilterModulationDriver.HS_Freq_Changed(HS_FilterFreqSv.Data);
            HS_FilterFreqSv.NotifySubscriber();
        }
        private void HS_FilterGainFunction(ushort SvID)
        {
            FilterModulationDriver.HS_Gain_Changed(HS_FilterGainSv.Data);
            HS_FilterGainSv.NotifySubscriber();
        }
        private void LS_FilterGainFunction(ushort SvID)
        {
            FilterModulationDriver.LS_Gain_Changed(LS_FilterGainSv.Data);
            LS_FilterGainSv.NotifySubscriber();
        }

        #endregion

        #region CalculateCommandHandler

        /// <summary>
        /// Call repeatedly: it first runs one step of the delay scan when armed, then updates speed
        /// and modulation at most once per elapsed millisecond, then runs one stage of the depth
        /// update. While a rotor type change is under way it sets speed and modulation directly and
        /// returns, skipping the depth update, because UpdateDelay then writes the depths for each
        /// delay itself.
        /// </summary>
        public void Calculate()
        {
            if (boUpdateDelay)
                UpdateDelay();

            if (iRotorType != iParRotorType)
            {
                uiRotorTime = DateTime.Now.Ticks / 10000;
                if (fNewSpeed1 == 0)
                    fNewSpeed1 = 0.2f;
                fLfoSpeed1 = fNewSpeed1;
                fModulation = fNewModulation;
                fSetModulation = (1 + 1f / fLfoSpeed1) * 5f * fModulation;
                return;
            }

            if (((DateTime.Now.Ticks / 10000) - uiRotorTime) >= 1)
            {
                uiRotorTime = (DateTime.Now.Ticks / 10000);
                var boChanged = false;
                if (fNewSpeed1 == 0)
                    fNewSpeed1 = 0.2f;
                if (fNewSpeed1 != fLfoSpeed1)
                {
                    // Snaps to the target when it is within 0.0001 or when Interpolate is off;
                    // otherwise it covers fRotorTime of the gap, and LFO_Freq_Changed is sent on
                    // every step.
                    if ((Math.Abs(fNewSpeed1 - fLfoSpeed1) < 0.0001) | (!Interpolate))
                        fLfoSpeed1 = fNewSpeed1;
                    else
                        fLfoSpeed1 = fLfoSpeed1 + (fNewSpeed1 - fLfoSpeed1) * fRotorTime;
                    ModulationDriver.LFO_Freq_Changed(fLfoSpeed1);
                    boChanged = true;
                }
                if (fNewModulation != fModulation)
                {
                    if ((Math.Abs(fNewModulation - fModulation) < 0.0001f) | (!Interpolate))
                        fModulation = fNewModulation;
                    else
                        fModulation = fModulation + (fNewModulation - fModulation) * fRotorTime;
                    boChanged = true;
                }
                // The depth is recomputed only after a change, and the difference from
                // fLastModulation then starts the three-stage update below.
                if (boChanged)
                    fSetModulation = (1 + 1f / fLfoSpeed1) * 5f * fModulation;
            }

            if (fSetModulation != fLastModulation)
            {
                // Each stage returns, so muting, writing the depths and unmuting fall on three
                // separate Calculate calls; only gains 0 to 4 are muted and restored.
                switch (AutoMute)
                {
                    case 0:
                        ModulationDriver.Mod_DelayGain_Changed(0, 0, true); // AutoMute
                        ModulationDriver.Mod_DelayGain_Changed(0, 1, true);
                        ModulationDriver.Mod_DelayGain_Changed(0, 2, true);
                        ModulationDriver.Mod_DelayGain_Changed(0, 3, true);
                        ModulationDriver.Mod_DelayGain_Changed(0, 4, true);
                        AutoMute++;
                        return;

                    case 1:
                        ModulationDriver.FXMOD_DSP_DEL_MOD11_Changed(fSetModulation * vModulationPhase[0]);
                        ModulationDriver.FXMOD_DSP_DEL_MOD12_Changed(fSetModulation * vModulationPhase[1]);
                        ModulationDriver.FXMOD_DSP_DEL_MOD21_Changed(fSetModulation * vModulationPhase[2]);
                        ModulationDriver.FXMOD_DSP_DEL_MOD22_Changed(fSetModulation * vModulationPhase[3]);
                        AutoMute++;
                        return;

                    case 2:
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[0], 0, false); // AutoMute
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[1], 1, false);
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[2], 2, false);
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[3], 3, false);
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[4], 4, false);
                        // Restoring from vDelayGain lets gains changed by the delay scan or
                        // feedback come back at their current values; fLastModulation is set last
                        // so the sequence stops.
                        Interpolate = false;
                        AutoMute = 0;
                        fLastModulation = fSetModulation;
                        return;

                    default:
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[0], 0, false); // AutoMute
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[1], 1, false);
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[2], 2, false);
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[3], 3, false);
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[4], 4, false);
                        Interpolate = false;
                        AutoMute = 0;
                        fLastModulation = fSetModulation;
                        return;
                }
            }
        }

        /// <summary>
        /// Loads the selected preset and then notifies subscribers, so they see the number only
        /// after the parameters and gains have changed.
        /// </summary>
        public void FxModulationPresetNumberFunction(ushort SvID)
        {
            LoadPreset(FindPreset(FxModulationPresetNumberSv.Data));
            FxModulationPresetNumberSv.NotifySubscriber();
        }

        /// <summary>
        /// A number past the end of the array dumps the stack and falls back to the first preset.
        /// </summary>
        private FxModulationPreset FindPreset(int PresetNumber)
        {
            var iModulationPresetsCount = DefaultModulationPresetArray.Count();
            if (PresetNumber < iModulationPresetsCount)
            {
                return DefaultModulationPresetArray[PresetNumber];
            }
            else
            {
                dumpStack();
                return DefaultModulationPresetArray[0];
            }
        }
        /// <summary>
        /// Scales the current preset speed by the ratio over 100 and restarts the delay scan, which
        /// also pushes the LFO speed during a rotor type change.
        /// </summary>
        private void FxModulationSpeedFunction(ushort SvID)
        {
            fNewSpeed1 = fParSpeed1 * (SpeedSv.Data / 100);
            boUpdateDelay = true;
            boUpdateRestart = true;
            SpeedSv.NotifySubscriber();
        }

        /// <summary>
        /// Subscribers are notified before the new pre-delay is sent to the driver.
        /// </summary>
        private void ModulationPreDelayFunction(ushort SvId)
        {
            ModulationPreDelaySv.NotifySubscriber();
            ModulationDriver.AdjustModulationPreDelay(ModulationPreDelaySv.Data);
        }

        /// <summary>
        /// A nonzero intensity sets the target modulation and restarts the delay scan; zero only
        /// sets the target to 0, keeping fParIntensity, so the depth moves to zero through
        /// Calculate.
        /// </summary>
        private void FxModulationIntensityFunction(ushort SvID)
        {
            if (IntensitySv.Data != 0)
            {
                fParIntensity = IntensitySv.Data / 100;
                fNewModulation = fParIntensity * 2.52f;
                boUpdateDelay = true;
                boUpdateRestart = true;
            }
            else
            {
                fNewModulation = 0;
            }
            IntensitySv.NotifySubscriber();
        }

        #endregion

        /// <summary>
        /// The starting values set first are overwritten by the preset fields that follow. Types 0
        /// and 1 use negative feedback, types 2 and 3 positive. All ten gains are written to the
        /// driver at once without muting, then the delay scan is armed to apply lengths, depths and
        /// the rotor type.
        /// </summary>
        private void LoadPreset(FxModulationPreset pFxDelayPreset)
        {
            FxModulationPresetNameSv.Data = pFxDelayPreset.Name;
            FxModulationPresetNameSv.NotifySubscriber();
            ModulationNameSv.Data = FxModulationPresetNameSv.Data;
            ModulationNameSv.NotifySubscriber();
            int iCount;
            float rotorType = 0;
            vParDelay[0] = 12;
            vParDelay[1] = 9.6f;
            vParDelay[2] = 10;
            vParDelay[3] = 12;
            fParFeedback = 0;
            iParRotorType = 1;
            fParModulation = 50;

            iParRotorType = pFxDelayPreset.Type;
            fParSpeed1 = pFxDelayPreset.Speed1;
            fParSpeed2 = pFxDelayPreset.Speed2;
            fParIntensity = pFxDelayPreset.Intensity / 100;
            fParModulation = pFxDelayPreset.Pan;
            fParFeedback = pFxDelayPreset.Feedback / 100;
            fParFade = pFxDelayPreset.Fade;
            vParDelay[0] = pFxDelayPreset.Delay1;
            vParDelay[1] = pFxDelayPreset.Delay2;
            vParDelay[2] = pFxDelayPreset.Delay3;
            vParDelay[3] = pFxDelayPreset.Delay4;
            fNewModulation = fParIntensity * 2.52f;
            fNewSpeed1 = fParSpeed1 * (SpeedSv.Data / 100);
            // Types 0 to 3 read their own row of vRotorTypes and vRotorPhase; an unrecognised type
            // selects row 1.
            rotorType = iParRotorType;
            switch (iParRotorType)
            {
                case 0:
                    fFeedback = -fParFeedback;
                    break;
                case 1:
                    fFeedback = -fParFeedback;
                    break;
                case 2:
                    fFeedback = (fParFeedback);
                    break;
                case 3:
                    fFeedback = (fParFeedback);
                    break;
                default:
                    rotorType = 1;
                    fFeedback = -fParFeedback;
                    break;
            }
            vModulationPhase[0] = vRotorPhase[(int)rotorType, 0];
            vModulationPhase[1] = vRotorPhase[(int)rotorType, 1];
            vModulationPhase[2] = vRotorPhase[(int)rotorType, 2];
            vModulationPhase[3] = vRotorPhase[(int)rotorType, 3];

            // Gains 0 and 3 take the feedback, the others in 0 to 5 take the rotor row; each one
            // goes to the driver at once.
            for (iCount = 0; iCount < 6; iCount++)
            {
                if ((iCount == 0) | (iCount == 3))
                    vDelayGain[iCount] = fFeedback;
                else
                    vDelayGain[iCount] = vRotorTypes[(int)rotorType, iCount];
                ModulationDriver.Mod_DelayGain_Changed(vDelayGain[iCount], iCount, false);
            }
            // Gains 6 to 9 come straight from columns 6 to 9 of the rotor row.
            for (iCount = 0; iCount < 4; iCount++)
            {
                vDelayGain[6 + iCount] = vRotorTypes[(int)rotorType, 6 + iCount];
                ModulationDriver.Mod_DelayGain_Changed(vDelayGain[6 + iCount], 6 + iCount, false);
            }
            boUpdateDelay = true;
            boUpdateRestart = true;
        }

        /// <summary>
        /// Does one step per call and arms boUpdateDelay again when more steps remain. A delay
        /// whose length changed, or every delay while the rotor type is changing, goes through the
        /// three stages; a delay that matches is skipped. After delay 5 the scan stops and, when a
        /// type change was under way, the new rotor type is adopted.
        /// </summary>
        private void UpdateDelay()
        {
            boUpdateDelay = false;

            // The rotor type test makes each delay pass through all three stages during a type
            // change, even when its length stays the same.
            if ((vDelay[iSelectedDelay] != vParDelay[iSelectedDelay]) |
                (iRotorType != iParRotorType))
            {
                switch (iUpdateState)
                {
                    case 0:
                        ModulationDriver.Mod_DelayGain_Changed(0, iSelectedDelay, true);
                        iUpdateState += 1;
                        boUpdateDelay = true;
                        break;

                    case 1:
                        ModulationDriver.DEL_T_Len_Changed(vParDelay[iSelectedDelay], iSelectedDelay);
                        iUpdateState += 1;
                        boUpdateDelay = true;
                        // During a type change the depths are written one at a time with delays 1,
                        // 2, 4 and 5, using fLastModulation because Calculate skips its own depth
                        // update until iRotorType catches up; the LFO speed goes with delay 5.
                        if (iRotorType != iParRotorType)
                        {
                            switch (iSelectedDelay)
                            {
                                case 1:
                                    ModulationDriver.FXMOD_DSP_DEL_MOD11_Changed(fLastModulation * vModulationPhase[0]);
                                    break;
                                case 2:
                                    ModulationDriver.FXMOD_DSP_DEL_MOD12_Changed(fLastModulation * vModulationPhase[1]);
                                    break;
                                case 4:
                                    ModulationDriver.FXMOD_DSP_DEL_MOD21_Changed(fLastModulation * vModulationPhase[2]);
                                    break;
                                case 5:
                                    ModulationDriver.FXMOD_DSP_DEL_MOD22_Changed(fLastModulation * vModulationPhase[3]);
                                    ModulationDriver.LFO_Freq_Changed(fLfoSpeed1);
                                    break;
                            }
                        }
                        break;

                    case 2:
                        vDelay[iSelectedDelay] = vParDelay[iSelectedDelay];
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[iSelectedDelay], iSelectedDelay, false);
                        iUpdateState = 0;
                        // A restart resets the index to 0 and then adds one, so the scan carries
                        // on with delay 1.
                        if (boUpdateRestart)
                        {
                            iSelectedDelay = 0;
                            boUpdateDelay = true;
                            boUpdateRestart = false;
                            iSelectedDelay += 1;
                        }
                        else
                        {
                            if (iSelectedDelay < 5)
                            {
                                iSelectedDelay += 1;
                                boUpdateDelay = true;
                            }
                            else
                            {
                                iSelectedDelay = 0;
                                iRotorType = iParRotorType;
                            }
                        }
                        break;

                    default:
                        iUpdateState = 0;
                        break;
                }
            }
            else
            {
                iUpdateState = 0;
                // Here only the restart request or the next index matters; reaching delay 5 ends
                // the scan by leaving boUpdateDelay false.
                if (boUpdateRestart)
                {
                    iSelectedDelay = 0;
                    boUpdateDelay = true;
                    boUpdateRestart = false;
                }
                else
                    if (iSelectedDelay < 5)
                    {
                        iSelectedDelay += 1;
                        boUpdateDelay = true;
                    }
                    else
                    {
                        iSelectedDelay = 0;
                    }
            }

            // The | binds more tightly than &&, so this runs once the scan has ended and either
            // gain 0 differs from fFeedback or the feedback parameter has changed since it was
            // last applied.
            if (!boUpdateDelay && !(vDelayGain[0] == fFeedback) | !(fLastFeedback == fParFeedback))
            {
                fLastFeedback = fParFeedback;
                switch (iParRotorType)
                {
                    case 0:
                        fFeedback = -fParFeedback;
                        break;

                    case 1:
                        fFeedback = -fParFeedback;
                        break;

                    case 2:
                        fFeedback = (fParFeedback);
                        break;

                    case 3:
                        fFeedback = (fParFeedback);
                        break;

                    default:
                        fFeedback = (fParFeedback);
                        break;
                }
                // The new feedback goes to both S10 and S20 gain 2 and is stored in gains 0 and 3,
                // so a later unmute restores the current feedback.
                ModulationDriver.Mod_S10_Gain2_Changed(fFeedback, false);
                ModulationDriver.Mod_S20_Gain2_Changed(fFeedback, false);
                vDelayGain[0] = fFeedback;
                vDelayGain[3] = fFeedback;
            }
        }

        /// <summary>
        /// Loads the first preset with interpolation off, which writes every gain and arms the
        /// delay scan.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            Interpolate = false;
            LoadPreset(DefaultModulationPresetArray[0]);
        }

        /// <summary>
        /// Only state variables marked as resettable are copied from their defaults and passed to
        /// ProcessRestoreDefaultValues; the rest keep their values.
        /// </summary>
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (var kvp in SvMap)
            {
                var param = kvp.Value;
                if (!param.DefaultsResetable)
                {
                    continue;
                }
                param.CopyFromDefault();
                ProcessRestoreDefaultValues((ushort)kvp.Key, param);
            }
        }
    }
}
