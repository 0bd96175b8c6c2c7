/*
 * Runs one stereo delay effect with five taps. SET and INIT messages decode into state variables,
 * and a per-variable handler then forwards each change to a filter driver or a delay driver.
 * CalcTempo keeps tempo, tempo factor and main delay time consistent and rescales every tap length
 * into vDelayNew. Calculate then feeds those lengths to UpdateDelay one step per call, which mutes
 * each changed tap, writes its length and restores its gains. Presets load tap lengths, gains,
 * pans and damping. Tap-tempo input turns the intervals between presses into a BPM, and a timer
 * toggles a tap-tempo output twice per beat.
 */
using Galritra;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace TalmeLin
{
    /// <summary>
    /// Holds every state variable in SvMap, keyed by FxDelaySvIDs. Only the variables whose change
    /// needs driver work have an entry in SvFunctionMap.
    /// </summary>
    public class DelayObj : FxObject
    {
        /// <summary>
        /// Receives the state variable number from the message. The handlers here ignore it and
        /// read their own state variable instead.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);

        private readonly StateVarsString DelayNameSv;
        private readonly StateVarsFreq HS_FilterFreqSv;
        private readonly StateVarsGain HS_FilterGainSv;
        private readonly StateVarsSwitch HS_FilterInSv;
        private readonly StateVarsFreq LS_FilterFreqSv;
        private readonly StateVarsGain LS_FilterGainSv;
        private readonly StateVarsSwitch LS_FilterInSv;
        private readonly StateVarsSwitch FxDelayPresetNumberSv;
        private readonly StateVarsString FxDelayPresetNameSv;
        private readonly StateVarsTime TempoBpmSv;
        private readonly StateVarsRatio TempoFactorSv;
        private readonly StateVarsTime MainDelayTimeSv;
        private readonly StateVarsPercentage FeedBackPercentageSv;
        private readonly StateVarsSwitch TapTempoInSv;
        private readonly StateVarsSwitch TapTempoOutSv;
        /// <summary>
        /// Receives high-shelf and low-shelf filter frequency, gain and in/out changes from the HS_
        /// and LS_ handlers.
        /// </summary>
        private readonly FxFilterDriver FilterDelayDriver;
        /// <summary>
        /// Receives tap lengths, per-tap left and right gains, sum gains, shelf settings and
        /// low-pass damping coefficients.
        /// </summary>
        private readonly FxDelayDriver DelayDriver;
        private readonly StateVarsByte GlobalDelaySv;
        private readonly StateVarsByte GlobalDelayTapTempoSv;
        /// <summary>
        /// The interval is half a beat, so each Tick flips TapTempoOutSv and the output completes
        /// one on/off cycle per beat. At 120 BPM the interval is 60/120*1000/2 = 250 ms.
        /// </summary>
        private readonly DispatcherTimer TapTempoTimer = new DispatcherTimer();

        /// <summary>
        /// Sets the number of taps. Tap 0 feeds the output sums and the feedback routing, and taps
        /// 1 to 4 have their own low-pass gains and damping.
        /// </summary>
        private const int DelaySize = 5;
        /// <summary>
        /// Holds FeedBackPercentageSv as a fraction, for example 50 becomes 0.5. It is used only in
        /// tap 0's sum routing inside UpdateDelayGain.
        /// </summary>
        private float fFeedback;
        /// <summary>
        /// Bit 0 picks which output sum pair carries tap 0, and bit 1 picks the feedback routing in
        /// UpdateDelayGain. The constructor sets it to 0.
        /// </summary>
        private int iDelayType;

        /// <summary>
        /// Stored as a byte in GlobalDelaySv, so any nonzero byte reads as true. The setter writes
        /// 0 or 1 and notifies subscribers.
        /// </summary>
        public bool GlobalDelay
        {
            get
            {
                return Convert.ToBoolean(GlobalDelaySv.Data);
            }
            set
            {
                GlobalDelaySv.Data = Convert.ToByte(value);
                GlobalDelaySv.NotifySubscriber();
            }
        }

        /// <summary>
        /// When a variable has no entry here, EntryPointMessage falls back to a plain
        /// NotifySubscriber on it.
        /// </summary>
        public Dictionary<StateVariableIDs.FxDelaySvIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.FxDelaySvIDs, CommandHandler>();
        public Dictionary<StateVariableIDs.FxDelaySvIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.FxDelaySvIDs, StateVars>();

        /// <summary>
        /// Scales the pan law so a centred pan gives 1 on both sides.
        /// </summary>
        private double Sqrt2 = Math.Sqrt(2.0);
        /// <summary>
        /// Holds each tap's length as loaded from a preset, before tempo scaling. CalcTempo
        /// multiplies it by fs to get vDelayNew.
        /// </summary>
        private readonly float[] vDelayValue = new float[DelaySize];
        /// <summary>
        /// Holds the length last written to the driver for each tap. UpdateDelay compares it with
        /// vDelayNew to decide whether a tap needs work.
        /// </summary>
        private readonly float[] vDelay = new float[DelaySize];
        /// <summary>
        /// Holds the target length for each tap, capped at 2000.
        /// </summary>
        private readonly float[] vDelayNew = new float[DelaySize];
        private readonly float[] vDelayGain = new float[DelaySize];
        private readonly float[] vDelayPanLeft = new float[DelaySize];
        private readonly float[] vDelayPanRight = new float[DelaySize];

        /// <summary>
        /// iUpdateState is the current step (0 to 2) of the tap that UpdateDelay is moving.
        /// iSelectedDelay is that tap's index.
        /// </summary>
        private int iUpdateState = 0, iSelectedDelay = 0;

        /// <summary>
        /// Indexed by (int)TempoFactorSv.Data across 16 entries, 0 to 15. The default factor 8
        /// selects 1f, so the main delay equals one beat: at 120 BPM that is 60/120*1000*1 = 500
        /// ms. Factor 6 selects 1/4, giving 125 ms.
        /// </summary>
        private static float[] vDivisorTable = new float[]
        {
            // Divisors of Half
            1f / 32,
            1f / 24,
            1f / 16,
            1f / 12,
            1f / 8,
            1f / 6,
            1f / 4,
            1f / 2,
            // Divisors Up and Down The Table
            1f,
            2f,
            3f,
            4f,
            5f,
            6f,
            7f,
            8f
        };

        /// <summary>
        /// Counts tap-tempo presses in the current sequence. The first press after a reset leaves
        /// it at 0, so the interval up to the second press is not averaged.
        /// </summary>
        private int iTabCount = 0;
        /// <summary>
        /// Times here are whole milliseconds: Ticks count 100 ns units, and the long division by
        /// 10000 truncates before the result becomes a double. uiTabTime sums the tap intervals and
        /// uiLastTabTime stamps the latest press.
        /// </summary>
        private double uiTabTime = DateTime.Now.Ticks / 10000;
        private double uiLastTabTime = DateTime.Now.Ticks / 10000;
        /// <summary>
        /// Stamps the last UpdateDelay step, which Calculate uses for its 30 ms spacing.
        /// </summary>
        private double uiDelayTime = DateTime.Now.Ticks / 10000;

        /// <summary>
        /// Asks Calculate to run another UpdateDelay step. UpdateDelay clears it on entry and sets
        /// it again while work remains.
        /// </summary>
        private bool boUpdateDelay = false;
        /// <summary>
        /// Set by CalcTempo so the scan returns to tap 0 once the current tap finishes, and every
        /// tap is checked against the new lengths.
        /// </summary>
        private bool boUpdateRestart = false;
        /// <summary>
        /// When set, Calculate runs CalcTempo(-1, -1, -1). That call takes none of the three
        /// branches, so fs stays 1 and the tap lengths become the unscaled vDelayValue, capped at
        /// 2000.
        /// </summary>
        private bool boTempoEvent = false;
        /// <summary>
        /// Holds six presets, read through FindPreset. OutputDefaultValuestoDSP loads entry 0.
        /// </summary>
        private FxDelayPreset[] DefaultDelayPresetArray = new FxDelayPreset[]
        {
            new FxDelayPreset("One Echo 1/4",0,0,1000f,0.0f,0.0f,100f,6300f,-3.0f,-3.0f,1000.0f,-72.0f,0.0f,0.2f,1000.0f,-72.0f,0.0f,0.2f,1000.0f,-72.0f,0.0f,0.2f,1000.0f,-72.0f,0.0f,0.2f),
            new FxDelayPreset("Two Echo 1/8",0,0,1000f,-72.0f,0.0f,100f,6300f,-3.0f,-3.0f,500f,0.0f,100f,0.2f,1000.0f,0.0f,-100f,0.2f,1000.0f,-72.0f,0.0f,0.2f,1000.0f,-72.0f,0.0f,0.2f),
            new FxDelayPreset("Three Echo 1/16",0,0,1000f,-72.0f,0.0f,100f,6300f,-3.0f,-3.0f,250f,0.0f,100f,0.2f,500f,-3.0f,-100f,0.2f,750f,-6.0f,0.0f,0.2f,1000.0f,-72.0f,-100f,0.2f),
            new FxDelayPreset("Three Echo 1/16 Delayed",0,0,1000f,-72.0f,0.0f,100f,6300f,-3.0f,-3.0f,250f,0.0f,100f,0.2f,500f,-3.0f,-100f,0.2f,750f,-6.0f,0.0f,0.2f,1000.0f,-72.0f,-100f,0.2f),
            new FxDelayPreset("Four Echo 1/16",0,0,1000f,-72.0f,0.0f,100f,6300f,-3.0f,-3.0f,250.0f,0.0f,50f,0.2f,500f,-3.0f,-50f,0.2f,750.0f,-6.0f,100f,0.2f,1000f,-9.0f,-100f,0.2f),
            new FxDelayPreset("Echo with 4 Reflections",0,0,1000f,0.0f,0.0f,100f,6300f,-3.0f,-3.0f,333.33333f,-12f,100f,0.2f,200f,-9.0f,-100f,0.2f,142.85715f,-6.0f,100f,0.2f,90.909091f,-3f,-100f,0.2f)
        };

        /// <summary>
        /// These names follow the order of DefaultDelayPresetArray, indexes 0 to 5.
        /// </summary>
        private enum eDefaultDelayPresets : short
        {
            One_Echo_1_4 = 0,
            Two_Echo_1_8 = 1,
            Three_Echo_1_16 = 2,
            Three_Echo_1_16_Delayed = 3,
            Four_Echo_1_16 = 4,
            Echo_with_4_Reflections = 5
        }

        /// <summary>
        /// The state variables must all exist before CalcTempo runs, because it reads and writes
        /// TempoBpmSv, TempoFactorSv and MainDelayTimeSv.
        /// </summary>
        public DelayObj(DeviceManager dm) : base(dm)
        {
            // ------------Delay State Variables ---------
            DelayNameSv = new StateVarsString("Fx Delay", false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayNameSvId, DelayNameSv);

            HS_FilterFreqSv = new StateVarsFreq(6300f, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayHSFilterFreqSvId, HS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayHSFilterFreqSvId, HS_FilterFreqFunction);

            HS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayHSFilterGainSvId, HS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayHSFilterGainSvId, HS_FilterGainFunction);
            
            HS_FilterInSv = new StateVarsSwitch(1, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayHSFilterInSvId, HS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayHSFilterInSvId, HS_FilterInFunction);
            
            LS_FilterFreqSv = new StateVarsFreq(100f, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayLSFilterFreqSvId, LS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayLSFilterFreqSvId, LS_FilterFreqFunction);

            LS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayLSFilterGainSvId, LS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayLSFilterGainSvId, LS_FilterGainFunction);
            
            LS_FilterInSv = new StateVarsSwitch(1, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayLSFilterInSvId, LS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayLSFilterInSvId, LS_FilterInFunction);
            
            TempoBpmSv = new StateVarsTime(120f, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayTempoBpmSvId, TempoBpmSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayTempoBpmSvId, TempoBpmFunction);

            TempoFactorSv = new StateVarsRatio(8f, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayTempoFactorSvId, TempoFactorSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayTempoFactorSvId, TempoFactorFunction);

            MainDelayTimeSv = new StateVarsTime(1f, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayMainDelayTimeSvId, MainDelayTimeSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayMainDelayTimeSvId, MainDelayTimeFunction);

            FeedBackPercentageSv = new StateVarsPercentage(0f, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayFeedBackPercentageSvId, FeedBackPercentageSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayFeedBackPercentageSvId, FeedBackPercentageFunction);

            FxDelayPresetNumberSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayPresetNumberSvId, FxDelayPresetNumberSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayPresetNumberSvId, FxDelayPresetNumberFunction);

            FxDelayPresetNameSv = new StateVarsString("Preset Name", false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayPresetNameSvId, FxDelayPresetNameSv);

            TapTempoInSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayTapTempoInSvId, TapTempoInSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayTapTempoInSvId, TapTempoInFunction);

            TapTempoOutSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayTapTempoOutSvId, TapTempoOutSv);

            GlobalDelaySv = new StateVarsByte(1, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayGlobalSvId, GlobalDelaySv);

            GlobalDelayTapTempoSv = new StateVarsByte(0, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayGlobalTapTemopSvId, GlobalDelayTapTempoSv);

            // Gives every state variable this object as its Parent.
            foreach (KeyValuePair<StateVariableIDs.FxDelaySvIDs, StateVars> kvp in SvMap)
            {
                StateVars sv = kvp.Value;
                sv.Parent = this;
            }

            iDelayType = 0;
            FilterDelayDriver = new FxFilterDriver();
            DelayDriver = new FxDelayDriver();

            // Run again in SetupModuleID once the module ID has been set.
            FilterDelayDriver.SetupDelayFilterIds();

            TapTempoTimer.Interval = TimeSpan.FromMilliseconds((60 / TempoBpmSv.Data) * 1000 / 2);
            TapTempoTimer.Tick += TapTempoTimerCallBack;
            // With the defaults of 120 BPM and factor 8, this sets MainDelayTimeSv to 500 and
            // starts the timer.
            CalcTempo(TempoBpmSv.Data, -1, -1);
            TempoBpmSv.NotifySubscriber(); // update Tempo Delay time box

            // Runs after CalcTempo, so these values replace the lengths it just computed. Because
            // vDelay ends up equal to vDelayNew, UpdateDelay skips every tap until the next
            // CalcTempo call.
            for (int i = 0; i < DelaySize; i++)
            {
                vDelayValue[i] = 8.0f + i;
                vDelay[i] = 8.0f + i;
                vDelayNew[i] = vDelay[i];
                vDelayGain[i] = 0.5f;
                vDelayPanLeft[i] = 0.7071f;
                vDelayPanRight[i] = 0.7071f;
            }
        }

        /// <summary>
        /// SET and INIT messages are handled the same way, and every other type goes to the base
        /// class. Any exception is printed and the stack dumped instead of being thrown, and the
        /// method returns 0 in every case.
        /// </summary>
        public override ushort EntryPointMessage(Galritra.Messages.Message message)
        {
            ushort SvNum = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Galritra.Messages.Message.eMsgType.SETMSG:
                        Galritra.Messages.DataMsg dataMsg = (Galritra.Messages.DataMsg)message;
                        SvNum = dataMsg.SvParamID;
                        SvMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)SvNum, out StateVars sv);
                        // The decode runs before the handler, because handlers read the new value
                        // back from their state variable.
                        DecodeMessage(dataMsg, sv);
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)SvNum, out CommandHandler handler);
                        // Each handler shown notifies its own variable, so the variable is
                        // notified whether a handler exists or not.
                        if (handler != null) handler(SvNum); else sv.NotifySubscriber();
                        break;
                    case Galritra.Messages.Message.eMsgType.INIT:
                        Galritra.Messages.DataMsg dataMsg2 = (Galritra.Messages.DataMsg)message;
                        SvNum = dataMsg2.SvParamID;
                        SvMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)SvNum, out StateVars sv2);
                        DecodeMessage(dataMsg2, sv2);
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)SvNum, out CommandHandler handler2);
                        if (handler2 != null) handler2(SvNum); else sv2.NotifySubscriber();
                        break;
                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}", e);
                BaseObject.dumpStack();
            }
            return 0;
        }

        /// <summary>
        /// Returns null, after writing a log entry, when the number is not a key in SvMap.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            SvMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)SvNumber, out StateVars sv);
            if (sv == null)
                Logger.Write(string.Format($"Can't find SV "), ClassSettings.Default.ProcessName);
            return sv;
        }

        /// <summary>
        /// Stores the ID on the base object and passes it to both drivers. The filter IDs are set
        /// up again only after the filter driver has the new module ID.
        /// </summary>
        public void SetupModuleID(uint ModID)
        {
            ModuleID = ModID;
            DelayDriver.SetModuleID(ModuleID);
            FilterDelayDriver.SetModuleID(ModID);
            FilterDelayDriver.SetupDelayFilterIds();
        }

        /// <summary>
        /// An out-of-range preset number loads preset 0, through FindPreset.
        /// </summary>
        private void FxDelayPresetNumberFunction(ushort SvID)
        {
            LoadPreset(FindPreset(FxDelayPresetNumberSv.Data));
            FxDelayPresetNumberSv.NotifySubscriber();
        }

        /// <summary>
        /// Every filter handler below follows the same pattern. It passes the freshly decoded value
        /// to FilterDelayDriver, then notifies subscribers.
        /// </summary>
        private void LS_FilterInFunction(ushort SvID)
        {
            FilterDelayDriver.LS_Filter_In(LS_FilterInSv.Data);
            LS_FilterInSv.NotifySubscriber();
        }

        private void HS_FilterInFunction(ushort SvID)
        {
            FilterDelayDriver.HS_Filter_In(HS_FilterInSv.Data);
            HS_FilterInSv.NotifySubscriber();
        }

        private void HS_FilterFreqFunction(ushort SvID)
        {
            FilterDelayDriver.HS_Freq_Changed(HS_FilterFreqSv.Data);
            HS_FilterFreqSv.NotifySubscriber();
        }

        private void LS_FilterFreqFunction(ushort SvID)
        {
            FilterDelayDriver.LS_Freq_Changed(LS_FilterFreqSv.Data);
            LS_FilterFreqSv.NotifySubscriber();
        }

        private void HS_FilterGainFunction(ushort SvID)
        {
            FilterDelayDriver.HS_Gain_Changed(HS_FilterGainSv.Data);
            HS_FilterGainSv.NotifySubscriber();
        }

        private void LS_FilterGainFunction(ushort SvID)
        {
            FilterDelayDriver.LS_Gain_Changed(LS_FilterGainSv.Data);
            LS_FilterGainSv.NotifySubscriber();
        }

        /// <summary>
        /// A number of 6 or more dumps the stack and returns preset 0, so a preset always loads.
        /// </summary>
        private FxDelayPreset FindPreset(int PresetNumber)
        {
            int iPresetCnt = DefaultDelayPresetArray.Count();

            if (PresetNumber < iPresetCnt)
            {
                return DefaultDelayPresetArray[PresetNumber];
            }
            else
            {
                BaseObject.dumpStack();
                return DefaultDelayPresetArray[0];
            }
        }

        /// <summary>
        /// Sets both name variables to the preset's name. For each tap it then stores the unscaled
        /// length, gain and pan and pushes gains and filter settings at once. The new lengths are
        /// applied later: the closing CalcTempo call scales them into vDelayNew and schedules the
        /// UpdateDelay scan.
        /// </summary>
        private void LoadPreset(FxDelayPreset pFxDelayPreset)
        {
            FxDelayPresetNameSv.Data = pFxDelayPreset.Name;
            FxDelayPresetNameSv.NotifySubscriber();
            DelayNameSv.Data = FxDelayPresetNameSv.Data;
            DelayNameSv.NotifySubscriber();

            for (int i = 0; i < DelaySize; i++)
            {
                DelayData pDelayData = pFxDelayPreset.GetDelaySet(i);
                vDelayValue[i] = pDelayData.Delay;
                vDelayGain[i] = CalcGain(pDelayData.Gain, 0);

                // Pan law scaled so that centre gives 1. Only the side away from the pan is
                // attenuated. For a pan of 0, sin(pi/4)*sqrt2 = 1. At full pan the far side
                // reaches 0 and is then raised to 0.001. Which side is attenuated depends on the tap's pan.
                if (pDelayData.Pan < 0.0f)
                {
                    // For example, a pan of -50 gives sin(pi/8)*sqrt2 ≈ 0.541 on the right, while
                    // the left stays at 1.
                    vDelayPanRight[i] = (float)(Math.Sin(Math.PI / 4 + Math.PI / 4 * pDelayData.Pan / 100) * Sqrt2);
                    if (vDelayPanRight[i] < 0.001) vDelayPanRight[i] = 0.001f;
                    vDelayPanLeft[i] = 1.0f;
                }
                else
                {
                    vDelayPanLeft[i] = (float)(Math.Cos(Math.PI / 4 + Math.PI / 4 * pDelayData.Pan / 100) * Sqrt2);
                    if (vDelayPanLeft[i] < 0.001) vDelayPanLeft[i] = 0.001f;
                    vDelayPanRight[i] = 1.0f;
                }

                // Tap 0 carries the preset-wide shelf frequencies and gains. Each other tap sets
                // its low-pass damping only when the value is within 0 to 0.9999, so a value
                // outside that range leaves the coefficient the driver already holds.
                if (i == 0)
                {
                    DelayDriver.LSHS_LS_FREQ_Changed(pFxDelayPreset.LsFreq);
                    DelayDriver.LSHS_HS_FREQ_Changed(pFxDelayPreset.HsFreq);
                    DelayDriver.LSHS_LS_GAIN_Changed(pFxDelayPreset.LsGain);
                    DelayDriver.LSHS_HS_GAIN_Changed(pFxDelayPreset.HsGain);
                }
                else
                {
                    if (pDelayData.Dmp >= 0.0f && pDelayData.Dmp <= 0.9999)
                    {
                        DelayDriver.LP_Coeff_Changed(pDelayData.Dmp, i);
                    }
                }
                // Gains take effect now, while the tap's length changes later through UpdateDelay.
                UpdateDelayGain(i);
            }
            // Passing the current BPM selects CalcTempo's BPM branch. At 120 BPM with factor 8, fs
            // is 0.5, so a preset length of 1000 becomes 500 and a length of 500 becomes 250.
            CalcTempo(TempoBpmSv.Data, -1, -1);
        }

        /// <summary>
        /// The left gain is the tap gain times the left pan, and the right gain is the tap gain
        /// times the right pan. Taps 1 to 4 send these to their own low-pass gains. Tap 0 instead
        /// sets the two output sum pairs and the two feedback sums from iDelayType. With iDelayType
        /// 0, L1/R1 carry the tap, L2/R2 are 0, SUM1 gets 1 and fFeedback, and SUM2 gets 1 and 0.
        /// L7/R7 are always set to 0.
        /// </summary>
        private void UpdateDelayGain(int iDelay)
        {
            float lgain = vDelayGain[iDelay] * vDelayPanLeft[iDelay];
            float rgain = vDelayGain[iDelay] * vDelayPanRight[iDelay];
            float lfgain = lgain;
            float rfgain = rgain;

            if (iDelay == 0)
            {
                // Bit 0 clear sends tap 0 to sum pair 1 and silences pair 2. Bit 0 set does the
                // reverse.
                if ((iDelayType & 1) == 0)
                {
                    lfgain = 0.0f;
                    rfgain = 0.0f;
                }
                else
                {
                    lgain = 0.0f;
                    rgain = 0.0f;
                }

                DelayDriver.L1_Gain_Sum_Changed(lgain);
                DelayDriver.R1_Gain_Sum_Changed(rgain);
                DelayDriver.L2_Gain_Sum_Changed(lfgain);
                DelayDriver.R2_Gain_Sum_Changed(rfgain);

                // Bit 1 picks whether fFeedback goes on SUM1's second input or on SUM2's first.
                if ((iDelayType & 2) == 0)
                {
                    lgain = 1.0f;
                    rgain = fFeedback;
                    lfgain = 1.0f;
                    rfgain = 0.0f;
                }
                else
                {
                    lgain = 0.0f;
                    rgain = 1.0f;
                    lfgain = fFeedback;
                    rfgain = 1.0f;
                }

                DelayDriver.SUM1_Gain1_Changed(lgain);
                DelayDriver.SUM1_Gain2_Changed(rgain);
                DelayDriver.SUM2_Gain1_Changed(lfgain);
                DelayDriver.SUM2_Gain2_Changed(rfgain);
                DelayDriver.L7_Gain_Sum_Changed(0.0f);
                DelayDriver.R7_Gain_Sum_Changed(0.0f);
            }
            else
            {
                DelayDriver.LP_Left_Gain_Changed(lgain, iDelay);
                DelayDriver.LP_Right_Gain_Changed(rgain, iDelay);
            }
        }

        /// <summary>
        /// Moves one tap to its new length, one step per call, so the change is heard without a
        /// jump. Step 0 mutes the tap's output gains, step 1 writes and stores the new length, and
        /// step 2 restores the gains through UpdateDelayGain. Calculate runs one step at most every
        /// 30 ms, so each changed tap takes about 90 ms.
        /// </summary>
        private void UpdateDelay()
        {
            // Cleared first so the scan stops unless a branch below asks for another step.
            boUpdateDelay = false;

            // A tap between updates whose length is already current is skipped. The scan then moves
            // on to the next tap, or restarts from tap 0 if new lengths arrived meanwhile.
            if (iUpdateState == 0 && vDelay[iSelectedDelay] == vDelayNew[iSelectedDelay])   // Ignore update it's the same
            {
                iUpdateState = 0;

                if (boUpdateRestart)                                    // Check if we need to flush all and restart
                {
                    iSelectedDelay = 0;
                    boUpdateDelay = true;
                    boUpdateRestart = false;
                }
                else
                {
                    // After tap 4 the scan goes back to 0 without setting boUpdateDelay, so it
                    // rests until CalcTempo raises the flags again.
                    if (iSelectedDelay < DelaySize - 1)
                    {
                        iSelectedDelay++;                               // ok update this Delay
                        boUpdateDelay = true;
                    }
                    else
                    {
                        iSelectedDelay = 0;
                    }
                }
            }
            else
            {
                switch (iUpdateState)
                {
                    case 0:
                        // Multiplying by zero mutes the tap's output sums before its length
                        // changes. Step 2 restores them through UpdateDelayGain.
                        float fOutputGain = 0.0f;

                        if (iSelectedDelay == 0)
                        {
                            // Tap 0 has no low-pass gain of its own in the output path. It is
                            // muted on sums 1 and 2, using the current low-pass gains of taps 0
                            // and 1 scaled by zero.
                            DelayDriver.L1_Gain_Sum_Changed(DelayDriver.get_LP_Left_Gain(iSelectedDelay) * fOutputGain, true);
                            DelayDriver.R1_Gain_Sum_Changed(DelayDriver.get_LP_Right_Gain(iSelectedDelay) * fOutputGain, true);
                            DelayDriver.L2_Gain_Sum_Changed(DelayDriver.get_LP_Left_Gain(iSelectedDelay + 1) * fOutputGain, true);
                            DelayDriver.R2_Gain_Sum_Changed(DelayDriver.get_LP_Right_Gain(iSelectedDelay + 1) * fOutputGain, true);
                        }
                        else
                        {
                            DelayDriver.LP_Left_Gain_Changed(DelayDriver.get_LP_Left_Gain(iSelectedDelay) * fOutputGain, iSelectedDelay, true);
                            DelayDriver.LP_Right_Gain_Changed(DelayDriver.get_LP_Right_Gain(iSelectedDelay) * fOutputGain, iSelectedDelay, true);
                        }
                        iUpdateState++;
                        boUpdateDelay = true;
                        break;

                    case 1:
                        // Each tap has its own length setter on the driver.
                        switch (iSelectedDelay)
                        {
                            case 0:
                                DelayDriver.T0_Len_Changed(vDelayNew[iSelectedDelay]);
                                break;
                            case 1:
                                DelayDriver.T1_Len_Changed(vDelayNew[iSelectedDelay]);
                                break;
                            case 2:
                                DelayDriver.T2_Len_Changed(vDelayNew[iSelectedDelay]);
                                break;
                            case 3:
                                DelayDriver.T3_Len_Changed(vDelayNew[iSelectedDelay]);
                                break;
                            case 4:
                                DelayDriver.T4_Len_Changed(vDelayNew[iSelectedDelay]);
                                break;
                            default:
                                DelayDriver.T0_Len_Changed(vDelayNew[iSelectedDelay]);
                                break;
                        }
                        // Stored as written, so the next pass skips this tap unless vDelayNew has
                        // changed since.
                        vDelay[iSelectedDelay] = vDelayNew[iSelectedDelay];

                        iUpdateState++;
                        boUpdateDelay = true;
                        break;

                    case 2:
                        // The length was stored in step 1 as written, so a tempo change during
                        // steps 1 and 2 leaves the tap to be written again.
                        UpdateDelayGain(iSelectedDelay);

                        iUpdateState = 0;

                        // The same advance rule as the skip branch: restart at tap 0 if new
                        // lengths arrived, otherwise move to the next tap, or stop after tap 4.
                        if (boUpdateRestart)                                    // Check if we need to flush all and restart
                        {
                            iSelectedDelay = 0;
                            boUpdateDelay = true;
                            boUpdateRestart = false;
                        }
                        else
                        {
                            if (iSelectedDelay < DelaySize - 1)
                            {
                                iSelectedDelay++;                               // ok update this Delay
                                boUpdateDelay = true;
                            }
                            else
                            {
                                iSelectedDelay = 0;
                            }
                        }

                        break;
                    default:
                        // An unknown step is reset to 0 without scheduling another call.
                        iUpdateState = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Chooses a branch only by which argument is not -1, checked in the order BPM, Time,
        /// Factor; the values themselves are read from the state variables. fs is the beat length
        /// in seconds times the divisor, and it scales every vDelayValue. With all three arguments
        /// at -1, fs stays 1.
        /// </summary>
        private void CalcTempo(float BPM, float Factor, float Time)
        {
            float fs = 1.0f;

            if (BPM != -1)
            {
                // At 40 BPM with factor 15 (divisor 8) this gives 60/40*1000*8 = 12000, which is
                // then capped at 2000.
                MainDelayTimeSv.Data = (60 / TempoBpmSv.Data) * 1000 * (vDivisorTable[(int)TempoFactorSv.Data]);

                if (MainDelayTimeSv.Data >= 2000)
                {
                    MainDelayTimeSv.Data = 2000;
                }

                MainDelayTimeSv.Data = (float)Math.Floor(MainDelayTimeSv.Data);
                MainDelayTimeSv.NotifySubscriber();
                fs = (60 / TempoBpmSv.Data) * (vDivisorTable[(int)TempoFactorSv.Data]);
                // The BPM branch restarts the timer at half a beat.
                TapTempoTimer.Interval = TimeSpan.FromMilliseconds((60 / TempoBpmSv.Data) * 1000 / 2);
                TapTempoTimer.Start();
            }
            else
            {
                if (Time != -1)
                {
                    float TheTempo;
                    // Derives the tempo from the typed delay time. For example, 500 ms with factor
                    // 8 gives 60/500*1000*1 = 120 BPM.
                    TheTempo = (60.0f / MainDelayTimeSv.Data) * 1000 * vDivisorTable[(int)TempoFactorSv.Data];
                    TempoBpmSv.Data = TheTempo;

                    // The BPM is clamped to 40 to 240, and the tap-tempo timer stops when a clamp
                    // applies.
                    if (TempoBpmSv.Data < 40)
                    {
                        TempoBpmSv.Data = 40;
                        TapTempoTimer.Stop();
                    }
                    else
                    {
                        if (TempoBpmSv.Data > 240)
                        {
                            TempoBpmSv.Data = 240;
                            fs = 1.0f;
                            TapTempoTimer.Stop();
                        }
                        else
                        {
                            TapTempoTimer.Interval = TimeSpan.FromMilliseconds((60 / TempoBpmSv.Data) * 1000 / 2);
                            TapTempoTimer.Start();
                        }
                    }

                    // fs is computed from the unclamped TheTempo, so the tap lengths follow the
                    // typed time even when the BPM shown was clamped.
                    fs = (60.0f / TheTempo) * (vDivisorTable[(int)TempoFactorSv.Data]);
                    MainDelayTimeSv.Data = (float)Math.Floor(MainDelayTimeSv.Data);
                    TempoBpmSv.Data = (float)Math.Floor(TempoBpmSv.Data);
                    TempoBpmSv.NotifySubscriber();
                    MainDelayTimeSv.NotifySubscriber();
                }
                else
                {
                    if (Factor != -1)
                    {
                        // A factor change rescales the main delay and the taps but leaves the BPM
                        // and the timer as they are.
                        fs = (60 / TempoBpmSv.Data) * (vDivisorTable[(int)TempoFactorSv.Data]);
                        MainDelayTimeSv.Data = (60 / TempoBpmSv.Data) * 1000 * (vDivisorTable[(int)TempoFactorSv.Data]);

                        if (MainDelayTimeSv.Data >= 2000)
                        {
                            MainDelayTimeSv.Data = 2000;
                        }

                        MainDelayTimeSv.Data = (float)Math.Floor(MainDelayTimeSv.Data);
                        MainDelayTimeSv.NotifySubscriber();
                    }
                }
            }

            // Every tap is capped at 2000 regardless of the branch taken.
            for (int i = 0; i < DelaySize; i++)
            {
                float fdelay = (vDelayValue[i]) * fs;
                if (fdelay >= 2000) fdelay = 2000;
                vDelayNew[i] = fdelay;
            }

            boUpdateDelay = true;
            // Both flags are set so Calculate starts stepping and the scan restarts from tap 0.
            boUpdateRestart = true;
            // A global delay reports its BPM to the parent AudioDevice.
            if (GlobalDelay)
            {
                ((AudioDevice)Parent).CheckGlobalDelays(TempoBpmSv.Data);
            }
        }

        /// <summary>
        /// Flips TapTempoOutSv between 0 and 1 on each Tick and notifies. A global delay also
        /// passes the state to every user option button. The main window's tap-tempo switch index
        /// is 0 for the object named "FxDelay_01" and 1 for any other.
        /// </summary>
        public void TapTempoTimerCallBack(object sender, EventArgs e)
        {
            AudioDevice ada = (AudioDevice)MyDeviceManager;

            if (TapTempoOutSv.Data == 0)
            {
                TapTempoOutSv.Data = 1;
            }
            else
            {
                TapTempoOutSv.Data = 0;
            }
            TapTempoOutSv.NotifySubscriber();

            if (GlobalDelay)
            {
                foreach (UserOptionButtonCtl optionButton in ada.UserOptionControllerObj)
                {
                    optionButton.UpdateGlobalDelay(TapTempoOutSv.Data);
                }
            }

            if (Name == "FxDelay_01")
            {
                ada.mainWindow.ToggleTapTempoSwitch(TapTempoOutSv.Data, 0);
            }
            else
            {
                ada.mainWindow.ToggleTapTempoSwitch(TapTempoOutSv.Data, 1);
            }
        }

        /// <summary>
        /// Only tap 0's routing uses fFeedback, so only tap 0's gains are pushed again.
        /// </summary>
        private void FeedBackPercentageFunction(ushort SvID)
        {
            fFeedback = (FeedBackPercentageSv.Data) * 0.01f;
            UpdateDelayGain(0);
            FeedBackPercentageSv.NotifySubscriber();
        }

        /// <summary>
        /// Does nothing when the BPM already matches. Otherwise it sends a SpoofFloat addressed
        /// with this object's Handle and the tempo state variable ID, instead of setting TempoBpmSv
        /// directly.
        /// </summary>
        public void CheckandUpdateTempo(float Data)
        {
            if (TempoBpmSv.Data != Data)
            {
                SpoofFloat sf = new SpoofFloat(this);
                sf.SetServer(Handle,(ushort)StateVariableIDs.FxDelaySvIDs.FxDelayTempoBpmSvId, Handle);
                sf.Data = Data;
                sf.SpoofData();
                sf.SendSpoof();
            }
        }
        /// <summary>
        /// The timer interval and CalcTempo both use the unfloored BPM. The value is floored only
        /// afterwards, for display.
        /// </summary>
        private void TempoBpmFunction(ushort SvID)
        {
            TapTempoTimer.Interval = TimeSpan.FromMilliseconds((60 / TempoBpmSv.Data) * 1000 / 2);
            CalcTempo(TempoBpmSv.Data, -1, -1);
            TempoBpmSv.Data = (float)Math.Floor(TempoBpmSv.Data);
            TempoBpmSv.NotifySubscriber();
        }

        /// <summary>
        /// Takes CalcTempo's Factor branch, which rescales the main delay and the taps at the
        /// current BPM.
        /// </summary>
        private void TempoFactorFunction(ushort SvID)
        {
            CalcTempo(-1, TempoFactorSv.Data, -1);
            TempoFactorSv.NotifySubscriber();
        }

        /// <summary>
        /// Takes CalcTempo's Time branch, which derives the BPM from the new delay time.
        /// TempoFactorSv is notified even though its value does not change.
        /// </summary>
        private void MainDelayTimeFunction(ushort SvID)
        {
            CalcTempo(-1, -1, MainDelayTimeSv.Data);
            TempoFactorSv.NotifySubscriber();
            MainDelayTimeSv.Data = (float)Math.Floor(MainDelayTimeSv.Data);
            MainDelayTimeSv.NotifySubscriber();
        }
        /// <summary>
        /// Set to 0 when idle and 1 while a tap sequence is running. Calculate and
        /// TapTempoInFunction both reset it after a 2 s gap.
        /// </summary>
        private int iTabStatus = 0;

        /// <summary>
        /// The first press only stamps the time. The second press within 2 s restamps and sets the
        /// count to 1. From the third press on, each interval is added to uiTabTime and averaged
        /// over iTabCount. For example, presses 500 ms apart give 60/(500/1000) = 120 BPM. Nothing
        /// happens while the main delay is 0.
        /// </summary>
        private void TapTempoInFunction(ushort SvID)
        {
            double btime;
            float fMainDelay = MainDelayTimeSv.Data;

            if (fMainDelay != 0.0)
            {
                switch (iTabStatus)
                {
                    case 0:
                        iTabCount = 0;
                        uiTabTime = 0;
                        uiLastTabTime = DateTime.Now.Ticks / 10000;
                        iTabStatus = 1;
                        break;
                    case 1:
                        if ((DateTime.Now.Ticks / 10000 - uiLastTabTime) < 2000)
                        {
                            if (iTabCount == 0)
                                uiLastTabTime = DateTime.Now.Ticks / 10000;
                            else
                            {
                                uiTabTime += (DateTime.Now.Ticks / 10000 - uiLastTabTime);

                                // Each counted interval is under 2000 ms, so the average keeps the
                                // result above 30 BPM. Only the upper bound of 240 is clamped
                                // here.
                                btime = 60 / ((uiTabTime / iTabCount) / 1000);
                                uiLastTabTime = DateTime.Now.Ticks / 10000;

                                if (btime > 240) btime = 240;
                                TempoBpmSv.Data = (float)btime;
                                TempoBpmSv.Data = (float)Math.Floor(TempoBpmSv.Data);
                                TempoBpmSv.NotifySubscriber();
                                TapTempoTimer.Interval = TimeSpan.FromMilliseconds((60 / btime) * 1000 / 2);
                                // CalcTempo's BPM branch sets the timer interval again and
                                // restarts the timer.
                                CalcTempo(TempoBpmSv.Data, -1, -1);
                            }
                            iTabCount++;
                        }
                        else
                        {
                            // A gap of 2 s or more ends the sequence. The next press starts over
                            // in state 0.
                            iTabStatus = 0;
                            uiLastTabTime = DateTime.Now.Ticks / 10000;
                        }
                        break;
                    default:
                        iTabStatus = 0;
                        break;
                }
            }

            TapTempoInSv.NotifySubscriber();
        }

        /// <summary>
        /// Does its work only when called repeatedly. It ends a tap sequence after 2 s without
        /// presses, runs a pending tempo event, and advances UpdateDelay by one step when at least
        /// 30 ms have passed since the last step.
        /// </summary>
        public void Calculate()
        {
            if (iTabStatus != 0)
            {
                if ((DateTime.Now.Ticks / 10000 - uiLastTabTime) > 2000)
                {
                    iTabStatus = 0;
                }
            }

            if (boTempoEvent)
            {
                boTempoEvent = false;
                CalcTempo(-1, -1, -1);
            }

            if (boUpdateDelay)
            {
                if ((DateTime.Now.Ticks / 10000 - uiDelayTime) > 30)
                {
                    uiDelayTime = DateTime.Now.Ticks / 10000;
                    UpdateDelay();
                }
            }
        }
        /// <summary>
        /// Loading preset 0 pushes its names, gains, pans and filters, and schedules its tap
        /// lengths through CalcTempo.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            LoadPreset(DefaultDelayPresetArray[0]);
        }

        /// <summary>
        /// Only variables marked DefaultsResetable are copied from their defaults. Each one is then
        /// passed to ProcessRestoreDefaultValues with its key as a ushort.
        /// </summary>
        public override void restoreDefaultValues()
        {
            foreach (KeyValuePair<StateVariableIDs.FxDelaySvIDs, StateVars> kvp in SvMap)
            {
                StateVars sv = kvp.Value;
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)kvp.Key, sv);
                }
            }
        }
    }
}
