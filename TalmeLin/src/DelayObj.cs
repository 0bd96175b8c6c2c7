/*
 * Runs a five-tap stereo delay effect: it keeps a set of state variables for tempo, delay time,
 * feedback, shelf filters, presets and tap tempo, and turns their changes into calls on an
 * FxDelayDriver and an FxFilterDriver. Read and write messages decode into a state variable found
 * in SvMap, then run the matching handler from SvFunctionMap or just notify subscribers. Preset
 * loads and tempo changes compute new tap lengths in CalcTempo, and the lengths reach the driver
 * later, one tap and one stage at a time, as a polling caller invokes Calculate. A DispatcherTimer
 * ticking at half-beat intervals toggles a tap-tempo output, and tap input averages tap intervals
 * into a BPM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Galritra.Messages;

namespace TalmeLin
{
    public class DelayObj : FxObject
    {
        /// <summary>
        /// Handlers keyed by state variable id. Ids absent here are only decoded and notified by
        /// EntryPointMessage, and each handler sends its own notification.
        /// </summary>
        public Dictionary<StateVariableIDs.FxDelaySvIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.FxDelaySvIDs, CommandHandler>();
        /// <summary>
        /// Every state variable this object exposes, keyed by id. getSV and restoreDefaultValues
        /// both read it.
        /// </summary>
        public Dictionary<StateVariableIDs.FxDelaySvIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.FxDelaySvIDs, StateVars>();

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

        private readonly FxFilterDriver FilterDelayDriver;
        private readonly FxDelayDriver DelayDriver;

        /// <summary>
        /// Stored as a byte in GlobalDelaySv, where any nonzero byte reads as true. The setter
        /// notifies subscribers itself, so callers need not.
        /// </summary>
        public bool GlobalDelay
        {
            get { return Convert.ToBoolean(GlobalDelaySv.Data); }
            set { GlobalDelaySv.Data = Convert.ToByte(value); GlobalDelaySv.NotifySubscriber(); }
        }

        private readonly StateVarsByte GlobalDelaySv;
        private readonly StateVarsByte GlobalDelayTapTempoSv;

        /// <summary>
        /// Tap base values taken from a preset. CalcTempo scales them by seconds per beat times the
        /// tempo factor to get the lengths in vDelayNew.
        /// </summary>
        private float[] vDelayValue = new float[DelaySize];
        /// <summary>
        /// Length last written to the driver for each tap. UpdateDelay compares it with vDelayNew
        /// to decide whether a tap needs the mute, write and restore sequence.
        /// </summary>
        private float[] vDelay = new float[DelaySize];
        /// <summary>
        /// Target length for each tap, in the same unit as MainDelayTimeSv and capped at 2000 by
        /// CalcTempo.
        /// </summary>
        private float[] vDelayNew = new float[DelaySize];
        /// <summary>
        /// Per-tap linear gain from CalcGain. UpdateDelayGain multiplies it by the pan factors
        /// below.
        /// </summary>
        private float[] vDelayGain = new float[DelaySize];
        private float[] vDelayPanLeft = new float[DelaySize];
        private float[] vDelayPanRight = new float[DelaySize];

        private double Sqrt2 = Math.Sqrt(2);
        private const int DelaySize = 5;
        /// <summary>
        /// Sixteen beat multipliers indexed by the integer part of TempoFactorSv, so valid factors
        /// run 0 to 15. Index 8 is 1.0, the default, and index 6 is a quarter beat.
        /// </summary>
        private static float[] vDivisorTable = { 1.0F / 32.0F, 1.0F / 24.0F, 1.0F / 16.0F, 1.0F / 12.0F, 1.0F / 8.0F, 1.0F / 6.0F, 1.0F / 4.0F, 1.0F / 2.0F, 1.0F, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// Feedback as a 0 to 1 fraction, so 50 percent gives 0.5. UpdateDelayGain(0) sends it to
        /// one of the sum gains.
        /// </summary>
        private float fFeedback;

        /// <summary>
        /// Bit 0 picks which sum pair carries tap 0 and bit 1 picks the feedback routing in
        /// UpdateDelayGain. The constructor sets it to 0.
        /// </summary>
        private int iDelayType;
        /// <summary>
        /// Stage of the tap currently being updated by UpdateDelay: 0 mute, 1 write length, 2
        /// restore gain.
        /// </summary>
        private int iUpdateState;
        private int iSelectedDelay;
        private int iTabCount;
        
        /// <summary>
        /// Set when tap lengths are pending, so Calculate keeps calling UpdateDelay.
        /// boUpdateRestart makes the sweep start again from tap 0 once the current tap finishes.
        /// </summary>
        private bool boUpdateDelay;
        private bool boUpdateRestart;
        private bool boTempoEvent;

        /// <summary>
        /// 0 while idle and 1 while collecting taps. Calculate drops it back to 0 after 2000 ms
        /// with no tap.
        /// </summary>
        private int iTabStatus;
        /// <summary>
        /// Times here are milliseconds since the DateTime epoch, held as doubles. uiTabTime is
        /// reused as the running total of counted tap intervals.
        /// </summary>
        private double uiTabTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        private double uiLastTabTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        /// <summary>
        /// Time of the last UpdateDelay call, used by Calculate to space calls more than 30 ms
        /// apart.
        /// </summary>
        private double uiDelayTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        /// <summary>
        /// Ticks on the dispatcher thread. Its interval is half a beat, so each tick toggles
        /// TapTempoOutSv and a full on and off cycle spans one beat.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer TapTempoTimer = new System.Windows.Threading.DispatcherTimer();

        // Constructor
        public DelayObj(DeviceManager dm)
            : base(dm)
        {
            // Each state variable is registered in SvMap. The ones that need side effects also get
            // a handler in SvFunctionMap, while the name, preset name, tap output and the two
            // global byte switches are only stored and notified.
            DelayNameSv = new StateVarsString("Fx Delay", false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.Fx_Delay_Name, DelayNameSv);

            HS_FilterFreqSv = new StateVarsFreq(6300F, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.HS_FilterFreq, HS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.HS_FilterFreq, HS_FilterFreqFunction);

            HS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.HS_FilterGain, HS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.HS_FilterGain, HS_FilterGainFunction);

            HS_FilterInSv = new StateVarsSwitch((byte)Switch.On, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.HS_FilterIn, HS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.HS_FilterIn, HS_FilterInFunction);

            LS_FilterFreqSv = new StateVarsFreq(100, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.LS_FilterFreq, LS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.LS_FilterFreq, LS_FilterFreqFunction);

            LS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.LS_FilterGain, LS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.LS_FilterGain, LS_FilterGainFunction);

            LS_FilterInSv = new StateVarsSwitch((byte)Switch.On, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.LS_FilterIn, LS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.LS_FilterIn, LS_FilterInFunction);

            TempoBpmSv = new StateVarsTime(120F, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.Tempo_Bpm_Delays, TempoBpmSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.Tempo_Bpm_Delays, TempoBpmFunction);

            TempoFactorSv = new StateVarsRatio(8, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.Tempo_Factor_Delays, TempoFactorSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.Tempo_Factor_Delays, TempoFactorFunction);

            MainDelayTimeSv = new StateVarsTime(1F, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.MainDelayTime, MainDelayTimeSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.MainDelayTime, MainDelayTimeFunction);

            FeedBackPercentageSv = new StateVarsPercentage(0F, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FeedBackPercentage, FeedBackPercentageSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FeedBackPercentage, FeedBackPercentageFunction);

            FxDelayPresetNumberSv = new StateVarsSwitch((byte)0, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayPresetNumber, FxDelayPresetNumberSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayPresetNumber, FxDelayPresetNumberFunction);

            FxDelayPresetNameSv = new StateVarsString("Preset Name", false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.FxDelayPresetName, FxDelayPresetNameSv);

            TapTempoInSv = new StateVarsSwitch((byte)Switch.Off, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.TapTempoIn, TapTempoInSv);
            SvFunctionMap.Add(StateVariableIDs.FxDelaySvIDs.TapTempoIn, TapTempoInFunction);

            TapTempoOutSv = new StateVarsSwitch((byte)Switch.Off, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.TapTempoOut, TapTempoOutSv);

            GlobalDelaySv = new StateVarsByte((byte)Switch.On, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.Delay_Unit_Operation, GlobalDelaySv);

            GlobalDelayTapTempoSv = new StateVarsByte((byte)Switch.Off, false, false);
            SvMap.Add(StateVariableIDs.FxDelaySvIDs.UpdateTempo, GlobalDelayTapTempoSv);

            // Gives every state variable this object as its parent before any handler or
            // notification runs.
            foreach (var sv in SvMap)
                sv.Value.Parent = this;

            iDelayType = 0;

            FilterDelayDriver = new FxFilterDriver();
            DelayDriver = new FxDelayDriver();

            // Runs again in SetupModuleID once a module id has been passed to the drivers.
            FilterDelayDriver.SetupDelayFilterIds();

            // Half a beat in milliseconds: at the default 120 BPM, 60 / 120 * 1000 / 2 = 250 ms.
            TapTempoTimer.Interval = TimeSpan.FromMilliseconds((double)(60.0F / TempoBpmSv.Data * 1000.0F / 2.0F));
            TapTempoTimer.Tick += TapTempoTimerCallBack;
            // Takes the BPM branch. With 120 BPM and factor 8 the main delay time is 500 ms and
            // the timer starts. The loop below runs afterwards and overwrites vDelayNew with
            // vDelay, so the queued sweep finds no tap to change.
            CalcTempo(TempoBpmSv.Data, -1.0F, -1.0F);
            TempoBpmSv.NotifySubscriber();

            for (int i = 0; i < DelaySize; i++)
            {
                vDelayValue[i] = 8.0F + (float)i;
                vDelay[i] = 8.0F + (float)i;
                vDelayNew[i] = vDelay[i];
                vDelayGain[i] = 0.5F;
                vDelayPanLeft[i] = 0.7071F;
                vDelayPanRight[i] = 0.7071F;
            }
        }

        /// <summary>
        /// Read requests and write requests are handled the same way: decode into the state
        /// variable, then run the registered handler or else just notify. Any exception is printed
        /// and the stack dumped, and the method always returns 0.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            ushort aSvId = 0;

            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.RdReq:
                        {
                            DataMsg dm = (DataMsg)message;
                            aSvId = dm.SvParamID;
                            StateVars sv;
                            SvMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)aSvId, out sv);
                            // DecodeMessage stores the incoming value first, so the handler below
                            // reads the new data from the state variable rather than from the
                            // message.
                            DecodeMessage(dm, sv);
                            CommandHandler commandHandler;
                            SvFunctionMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)aSvId, out commandHandler);
                            if (commandHandler != null)
                            {
                                // The handler sends its own notification, so the break skips the
                                // generic one below.
                                commandHandler(aSvId);
                                break;
                            }
                            sv.NotifySubscriber();
                            break;
                        }
                    case Message.eMsgType.WrRq:
                        {
                            DataMsg wrm = (DataMsg)message;
                            aSvId = wrm.SvParamID;
                            StateVars sv;
                            SvMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)aSvId, out sv);
                            DecodeMessage(wrm, sv);
                            CommandHandler commandHandler;
                            SvFunctionMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)aSvId, out commandHandler);
                            if (commandHandler != null)
                            {
                                commandHandler(aSvId);
                                break;
                            }
                            sv.NotifySubscriber();
                            break;
                        }

                    default:
                        // All other message types go to FxObject.
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex);
                BaseObject.dumpStack();
            }
            return 0;
        }

        /// <summary>
        /// Returns null for an id that is not in SvMap, because TryGetValue leaves the out value at
        /// its default.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars aStateVar;
            SvMap.TryGetValue((StateVariableIDs.FxDelaySvIDs)SvNumber, out aStateVar);
            return aStateVar;
        }

        /// <summary>
        /// Sets the id on both drivers, then rebuilds the filter ids. The constructor built them
        /// before any module id had been set.
        /// </summary>
        public void SetupModuleID(uint ModID)
        {
            ModuleID = ModID;
            DelayDriver.SetModuleID(ModuleID);
            FilterDelayDriver.SetModuleID(ModID);
            FilterDelayDriver.SetupDelayFilterIds();
        }

        public delegate void CommandHandler(ushort SvID);
        /// <summary>
        /// Preset numbers past the end of the table load preset 0 through FindPreset. The preset
        /// number variable itself keeps the requested value.
        /// </summary>
        private void FxDelayPresetNumberFunction(ushort SvID)
        {
            LoadPreset(FindPreset(FxDelayPresetNumberSv.Data));
            FxDelayPresetNumberSv.NotifySubscriber();
        }

        /// <summary>
        /// Each filter handler below forwards the freshly decoded value to FilterDelayDriver and
        /// then notifies subscribers.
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
        /// An out-of-range number dumps the stack and falls back to One Echo 1/4. The callers pass
        /// a byte, so the number is never negative.
        /// </summary>
        private FxDelayPreset FindPreset(int PresetNumber)
        {
            int vCount = DefaultDelayPresetArray.Count();
            if (PresetNumber < vCount)
                return DefaultDelayPresetArray[PresetNumber];

            dumpStack();
            return DefaultDelayPresetArray[(int)eDefaultDelayPresets.One_Echo_1_4];
        }

        /// <summary>
        /// Six factory presets, in the same order as eDefaultDelayPresets. LoadPreset reads the
        /// name, the shelf filter settings and five delay sets through GetDelaySet(0) to
        /// GetDelaySet(4).
        /// </summary>
        private FxDelayPreset[] DefaultDelayPresetArray = new FxDelayPreset[]
        {
            new FxDelayPreset("One Echo 1/4", 0, 0,
            1000.0F, 0.0F, 0.0F,

            100.0F,	6300.0F, -3.0F, -3.0F,

            1000.0F, -72.0F, 0.0F, 0.200F,

            1000.0F, -72.0F, 0.0F, 0.200F,

            1000.0F	, -72.0F, 0.0F, 0.200F,

            1000.0F, -72.0F, 0.0F, 0.200F),

           new FxDelayPreset("Two Echo 1/8", 0, 0,
            1000.0F, -72.0F, 0.0F,

            100.0F,	6300.0F, -3.0F, -3.0F,

             500.0F,  0.0F , 100.0F, 0.200F,

            1000.0F,  0.0F, -100.0F, 0.200F,

            1000.0F, -72.0F, 0.0F, 0.200F,

            1000.0F, -72.0F, 0.0F, 0.200F),

          new FxDelayPreset("Three Echo 1/16", 0, 0,
            1000.0F, -72.0F, 0.0F,

            100.0F,	6300.0F, -3.0F, -3.0F,

             250.0F, 0.0F, 100.0F, 0.200F,

             500.0F, -3.0F, -100.0F, 0.200F,
            750.0F, -6.0F, 0.0F, 0.200F,

            1000.0F, -72.0F, -100.0F, 0.200F),

          new FxDelayPreset("Three Echo 1/16 Delayed", 0, 0,
            1000.0F, -72.0F, 0.0F,

            100.0F,	6300.0F, -3.0F, -3.0F,

            250.0F, 0.0F , 100.0F, 0.200F,
            500.0F, -3.0F, -100.0F, 0.200F,

            750.0F, -6.0F, 0.0F, 0.200F,

            1000.0F, -72.0F, -100.0F, 0.200F),

          new FxDelayPreset("Four Echo 1/16", 0, 0,
            1000.0F, -72.0F, 0.0F,

            100.0F,	6300.0F, -3.0F, -3.0F,

             250.0F,  0.0F , 50.0F , 0.200F,

             500.0F, -3.0F, -50.0F , 0.200F,

             750.0F, -6.0F	, 100.0F, 0.200F,

             1000.0F, -9.0F, -100.0F, 0.200F),

          new FxDelayPreset("Echo with 4 Reflections", 0, 0,
            1000.0F, 0.0F , 0.0F,
            100.0F,	6300.0F, -3.0F, -3.0F,
             333.33333F, -12.0F, 100.0F, 0.200F,
             200.0F, -9.0F, -100.0F, 0.200F,
             142.85714F, -6.0F, 100.0F, 0.200F,
             90.90909F	, -3.0F, -100.0F, 0.200F)
        };

        /// <summary>
        /// Pushes preset 0 to the DSP without changing FxDelayPresetNumberSv.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            LoadPreset(DefaultDelayPresetArray[0]);
        }

        /// <summary>
        /// Copies the preset's per-tap values into the vDelay arrays and sends filter and damping
        /// settings. It then calls CalcTempo with the current BPM, which converts the new base
        /// values into target lengths and queues the staged update.
        /// </summary>
        private void LoadPreset(FxDelayPreset pFxDelayPreset)
        {
            FxDelayPresetNameSv.Data = pFxDelayPreset.Name;
            FxDelayPresetNameSv.NotifySubscriber();

            DelayNameSv.Data = FxDelayPresetNameSv.Data;
            DelayNameSv.NotifySubscriber();

            for (int i = 0; i < DelaySize; i++)
            {
                DelayData aDelayData = pFxDelayPreset.GetDelaySet(i);
                // Base value only. The length actually sent is this value times the tempo divisor,
                // for example 1000 * 0.5 = 500 at 120 BPM with factor 8.
                vDelayValue[i] = aDelayData.Delay;
                vDelayGain[i] = CalcGain(aDelayData.Gain, 0);

                // The tap's own pan picks which side gets the pan law; the other side is held at
                // 1.0. Right: sin(pi/4 + pi/4 * pan / 100) * sqrt 2. Pan 0 gives 1.0 and pan -100
                // gives 0, which is raised to the 0.001 floor. The left branch mirrors this with cos.
                if (aDelayData.Pan < 0.0)
                {
                    vDelayPanRight[i] = (float)(Math.Sin(Math.PI / 4.0 + Math.PI / 4.0 * aDelayData.Pan / 100.0) * Sqrt2);
                    if (vDelayPanRight[i] < 0.001)
                        vDelayPanRight[i] = 0.001F;
                    vDelayPanLeft[i] = 1.0F;
                }
                else
                {
                    // Pan 50 gives cos(3*pi/8) * sqrt 2, which is about 0.54 on the left with the
                    // right held at 1.0. Pan 100 gives 0, which is raised to 0.001.
                    vDelayPanLeft[i] = (float)(Math.Cos(Math.PI / 4.0 + Math.PI / 4.0 * aDelayData.Pan / 100.0) * Sqrt2);
                    if (vDelayPanLeft[i] < 0.001)
                        vDelayPanLeft[i] = 0.001F;
                    vDelayPanRight[i] = 1.0F;
                }
                // The shelf filter settings belong to the whole preset, so they are sent once,
                // during tap 0.
                if (i == 0)
                {
                    DelayDriver.LSHS_LS_FREQ_Changed(pFxDelayPreset.LsFreq);
                    DelayDriver.LSHS_HS_FREQ_Changed(pFxDelayPreset.HsFreq);
                    DelayDriver.LSHS_LS_GAIN_Changed(pFxDelayPreset.LsGain);
                    DelayDriver.LSHS_HS_GAIN_Changed(pFxDelayPreset.HsGain);
                }
                else
                {
                    // Taps 1 to 4 pass their damping value as a low-pass coefficient only when it
                    // lies between 0 and 0.9999. Otherwise the driver keeps its previous
                    // coefficient, and tap 0's damping value is never used.
                    if (aDelayData.Dmp >= 0.0F && aDelayData.Dmp <= 0.9999)
                    {
                        DelayDriver.LP_Coeff_Changed(aDelayData.Dmp, i);
                    }
                }

                // Gains are sent right away, while the new lengths wait for UpdateDelay.
                UpdateDelayGain(i);
            }
            // The factor and time arguments are -1, so this takes the BPM branch and sets
            // boUpdateRestart, which makes the sweep cover all taps again.
            CalcTempo(TempoBpmSv.Data, -1.0F, -1.0F);
        }

        /// <summary>
        /// Sends one tap's gain times its pan factor to the driver. Tap 0 also rewrites the four
        /// sum gains that carry fFeedback, which is why FeedBackPercentageFunction calls this with
        /// 0.
        /// </summary>
        private void UpdateDelayGain(int iDelay)
        {
            float fLLR;
            float fLLL;
            float fRRR;
            float fRRL;

            fLLR = vDelayGain[iDelay] * vDelayPanLeft[iDelay];
            fRRR = vDelayGain[iDelay] * vDelayPanRight[iDelay];

            // With iDelayType 0, bit 0 clear leaves the tap 0 gains on sum pair 1 (L1 and R1) and
            // zeroes pair 2.
            if (iDelay == 0)
            {
                fLLL = fLLR;
                fRRL = fRRR;
                if ((iDelayType & 1) == 0)
                {
                    fLLL = 0.0F;
                    fRRL = 0.0F;
                }
                else
                {
                    fLLR = 0.0F;
                    fRRR = 0.0F;
                }
                DelayDriver.L1_Gain_Sum_Changed(fLLR, false);
                DelayDriver.R1_Gain_Sum_Changed(fRRR, false);
                DelayDriver.L2_Gain_Sum_Changed(fLLL, false);
                DelayDriver.R2_Gain_Sum_Changed(fRRL, false);

                // With bit 1 clear, SUM1 gets 1.0 and fFeedback and SUM2 gets 1.0 and 0. With it
                // set, the feedback moves to SUM2's first gain.
                if ((iDelayType & 2) == 0)
                {
                    fLLR = 1.0F;
                    fRRR = fFeedback;
                    fLLL = 1.0F;
                    fRRL = 0.0F;
                }
                else
                {
                    fLLR = 0.0F;
                    fRRR = 1.0F;
                    fLLL = fFeedback;
                    fRRL = 1.0F;
                }

                DelayDriver.SUM1_Gain1_Changed(fLLR);
                DelayDriver.SUM1_Gain2_Changed(fRRR);
                DelayDriver.SUM2_Gain1_Changed(fLLL);
                DelayDriver.SUM2_Gain2_Changed(fRRL);

                DelayDriver.L7_Gain_Sum_Changed(0.0F, false);
                DelayDriver.R7_Gain_Sum_Changed(0.0F, false);
            }
            else
            {
                // Taps 1 to 4 use the low-pass gain slots at their own index.
                DelayDriver.LP_Left_Gain_Changed(fLLR, iDelay, false);
                DelayDriver.LP_Right_Gain_Changed(fRRR, iDelay, false);
            }
        }

        /// <summary>
        /// Steps one tap's length change, one stage per call. Stage 0 mutes the tap, stage 1 writes
        /// the new length and records it in vDelay, and stage 2 restores the tap's gains through
        /// UpdateDelayGain. Calculate spaces calls more than 30 ms apart, so one changed tap spans
        /// more than 60 ms. Unchanged taps cost one call each. boUpdateDelay stays true only while
        /// another stage or tap is pending.
        /// </summary>
        private void UpdateDelay()
        {
            // Cleared first so that the sweep ends unless a branch below asks for another call.
            boUpdateDelay = false;
            // A tap between updates whose queued length already equals the active one skips the
            // mute and the length write and just moves on.
            if (iUpdateState != 0 || vDelay[iSelectedDelay] != vDelayNew[iSelectedDelay])
            {
                float fGain;
                switch (iUpdateState)
                {

                    // Tap 0 is muted on both sum pairs 1 and 2. Taps 1 to 4 mute the low-pass
                    // gains at index iSelectedDelay. Stage 2 restores the level through
                    // UpdateDelayGain.
                    case 0:
                        // Mute the delay set
                        fGain = 0.0F;

                        if (iSelectedDelay == 0)
                        {
                            DelayDriver.L1_Gain_Sum_Changed(DelayDriver.get_LP_Left_Gain(iSelectedDelay) * fGain, true);
                            DelayDriver.R1_Gain_Sum_Changed(DelayDriver.get_LP_Right_Gain(iSelectedDelay) * fGain, true);
                            DelayDriver.L2_Gain_Sum_Changed(DelayDriver.get_LP_Left_Gain(iSelectedDelay + 1) * fGain, true);
                            DelayDriver.R2_Gain_Sum_Changed(DelayDriver.get_LP_Right_Gain(iSelectedDelay + 1) * fGain, true);
                        }
                        else
                        {
                            DelayDriver.LP_Left_Gain_Changed(DelayDriver.get_LP_Left_Gain(iSelectedDelay) * fGain, iSelectedDelay, true);
                            DelayDriver.LP_Right_Gain_Changed(DelayDriver.get_LP_Right_Gain(iSelectedDelay) * fGain, iSelectedDelay, true);
                        }
                        // Stage 1 writes the new length on the next call, at least 30 ms later.
                        iUpdateState++;
                        boUpdateDelay = true;
                        break;

                    case 1:
                        // Each tap has its own length setter. An index outside 0 to 4 falls back
                        // to tap 0's setter.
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
                        // Records the written length so that later passes compare against it.
                        vDelay[iSelectedDelay] = vDelayNew[iSelectedDelay];
                        iUpdateState++;
                        boUpdateDelay = true;
                        break;

                    case 2:
                        // vDelay was set in stage 1 to the length actually written, so a later
                        // pass sees this tap as settled only while that length is still queued.

                        UpdateDelayGain(iSelectedDelay);
                        iUpdateState = 0;

                        // A restart requested by CalcTempo during the sweep takes effect here,
                        // after the current tap has finished all three stages.
                        if (boUpdateRestart == true)
                        {
                            iSelectedDelay = 0;
                            boUpdateDelay = true;
                            boUpdateRestart = false;
                        }
                        else if (iSelectedDelay < (DelaySize - 1))
                        {
                            iSelectedDelay++;
                            boUpdateDelay = true;
                        }
                        else
                        {
                            // After tap 4 the sweep ends with boUpdateDelay left false.
                            iSelectedDelay = 0;
                        }
                        break;
                    default:
                        iUpdateState = 0;
                        break;
                }
            }
            else
            {
                // Same tap advance as stage 2, but without touching the driver.
                iUpdateState = 0;
                if (boUpdateRestart == true)
                {
                    iSelectedDelay = 0;
                    boUpdateDelay = true;
                    boUpdateRestart = false;
                }
                else if (iSelectedDelay < (DelaySize - 1))
                {
                    iSelectedDelay++;
                    boUpdateDelay = true;
                }
                else
                {
                    iSelectedDelay = 0;
                }
            }
        }

        /// <summary>
        /// Exactly one argument other than -1 picks the branch: BPM first, then Time, then Factor,
        /// checked in that order. Every branch then recomputes vDelayNew and queues a full restart
        /// of the staged update.
        /// </summary>
        private void CalcTempo(float BPM, float Factor, float Time)
        {
            int iCount;
            float fTempDelay;
            float fDivisor = 1.0F;

            if (BPM != -1.0F)
            {
                // Delay time = 60000 / BPM times the beat multiplier, capped at 2000 and floored.
                // At 120 BPM with index 6 that gives 500 * 0.25 = 125.
                MainDelayTimeSv.Data = 60.0F / TempoBpmSv.Data * 1000.0F * vDivisorTable[(int)TempoFactorSv.Data];
                if (MainDelayTimeSv.Data >= 2000.0)
                    MainDelayTimeSv.Data = 2000.0F;
                MainDelayTimeSv.Data = (float)Math.Floor(MainDelayTimeSv.Data);
                MainDelayTimeSv.NotifySubscriber();

                // Seconds per beat times the multiplier, so tap lengths are base value * fDivisor:
                // 1000 * 0.125 = 125 in the example above.
                fDivisor = 60.0F / TempoBpmSv.Data * vDivisorTable[(int)TempoFactorSv.Data];

                TapTempoTimer.Interval = TimeSpan.FromMilliseconds((double)(60.0F / TempoBpmSv.Data * 1000.0F / 2.0F));
                TapTempoTimer.Start();
            }
            else if (Time != -1.0F)
            {
                // Inverts the delay time into a BPM: 60000 / 300 * 1.0 = 200 BPM with factor 8.
                // The result is read from MainDelayTimeSv, which the handler has already decoded.
                float fTempBpm = 60.0F / MainDelayTimeSv.Data * 1000.0F * vDivisorTable[(int)TempoFactorSv.Data];
                TempoBpmSv.Data = fTempBpm;
                // BPM is clamped to the range 40 to 240. Outside that range the tap timer stops,
                // while inside it the interval is reset to half a beat and the timer restarts.
                if (TempoBpmSv.Data < 40.0)
                {
                    TempoBpmSv.Data = 40.0F;
                    TapTempoTimer.Stop();
                }
                else if (TempoBpmSv.Data > 240.0)
                {
                    TempoBpmSv.Data = 240.0F;
                    fDivisor = 1;
                    TapTempoTimer.Stop();
                }
                else
                {
                    TapTempoTimer.Interval = TimeSpan.FromMilliseconds((double)(60.0F / TempoBpmSv.Data * 1000.0F / 2.0F));
                    TapTempoTimer.Start();
                }

                fDivisor = 60.0F / fTempBpm * vDivisorTable[(int)TempoFactorSv.Data];
                MainDelayTimeSv.Data = (float)Math.Floor((double)MainDelayTimeSv.Data);
                TempoBpmSv.Data = (float)Math.Floor((double)TempoBpmSv.Data);
                TempoBpmSv.NotifySubscriber();
                MainDelayTimeSv.NotifySubscriber();
            }
            else if (Factor != -1.0F)
            {
                // A new factor keeps the BPM and recomputes the delay time, with the same cap and
                // floor as the BPM branch.
                fDivisor = 60.0F / TempoBpmSv.Data * vDivisorTable[(int)TempoFactorSv.Data];
                MainDelayTimeSv.Data = 60.0F / TempoBpmSv.Data * 1000.0F * vDivisorTable[(int)TempoFactorSv.Data];
                if (MainDelayTimeSv.Data >= 2000.0)
                    MainDelayTimeSv.Data = 2000.0F;
                MainDelayTimeSv.Data = (float)Math.Floor(MainDelayTimeSv.Data);
                MainDelayTimeSv.NotifySubscriber();
            }
            for (iCount = 0; iCount < DelaySize; iCount++)
            {
                // Each tap length is capped at 2000 on its own, independently of the main delay
                // time.
                fTempDelay = vDelayValue[iCount] * fDivisor;
                if (fTempDelay >= 2000.0)
                    fTempDelay = 2000.0F;
                vDelayNew[iCount] = fTempDelay;
            }

            boUpdateDelay = true;
            boUpdateRestart = true;
            // With the global delay switch on, the tempo is passed to the device.
            // MyDeviceManager must be an AudioDevice or the cast throws.
            if (GlobalDelay == true)
            {
                AudioDevice vAD;
                vAD = (AudioDevice)MyDeviceManager;
                vAD.CheckGlobalDelays(TempoBpmSv.Data);

            }
        }

        /// <summary>
        /// Toggles the tap output on each tick and notifies. When GlobalDelay is on, it also passes
        /// the new state to every user option button controller on the device.
        /// </summary>
        public void TapTempoTimerCallBack(object sender, EventArgs e)
        {
            AudioDevice vDevice = (AudioDevice)MyDeviceManager;

            if (TapTempoOutSv.Data == (byte)Switch.Off)
                TapTempoOutSv.Data = (byte)Switch.On;
                else
                TapTempoOutSv.Data = (byte)Switch.Off;
            TapTempoOutSv.NotifySubscriber();

            if (GlobalDelay == true)
            {
                
                foreach(UserOptionButtonCtl ctl in vDevice.UserOptionControllerObj)
                {
                    ctl.UpdateGlobalDelay(TapTempoOutSv.Data);
                }
            }
        }

        /// <summary>
        /// The percentage is converted to a fraction before UpdateDelayGain(0) sends it into the
        /// sum gains.
        /// </summary>
        private void FeedBackPercentageFunction(ushort SvID)
        {
            fFeedback = FeedBackPercentageSv.Data * 0.01F;
            UpdateDelayGain(0);
            FeedBackPercentageSv.NotifySubscriber();
        }

        /// <summary>
        /// Does nothing when the tempo already matches. Otherwise it builds a SpoofFloat addressed
        /// to this object's own Tempo_Bpm_Delays variable and sends it, instead of writing
        /// TempoBpmSv directly.
        /// </summary>
        public void CheckandUpdateTempo(float Data)
        {
            if (TempoBpmSv.Data != Data)
            {
                SpoofFloat vSF = new SpoofFloat(this);
                vSF.SetServer(this.Handle, (ushort)StateVariableIDs.FxDelaySvIDs.Tempo_Bpm_Delays, this.Handle);
                vSF.Data = Data;
                vSF.SpoofData();
                vSF.SendSpoof();
            }
        }

        /// <summary>
        /// CalcTempo runs on the unrounded BPM, and only the value reported afterwards is floored.
        /// At 123.7 BPM the delays use 123.7 while subscribers see 123.
        /// </summary>
        private void TempoBpmFunction(ushort SvID)
        {

            TapTempoTimer.Interval = TimeSpan.FromMilliseconds((double)(60.0F / TempoBpmSv.Data * 1000.0F / 2.0F));
            CalcTempo(TempoBpmSv.Data, -1.0F, -1.0F);
            TempoBpmSv.Data = (float)Math.Floor((double)TempoBpmSv.Data);
            TempoBpmSv.NotifySubscriber();
        }

        private void TempoFactorFunction(ushort SvID)
        {
            CalcTempo(-1.0F, TempoFactorSv.Data, -1.0F);
            TempoFactorSv.NotifySubscriber();
        }

        /// <summary>
        /// Takes the Time branch of CalcTempo, which derives and clamps the BPM, and then floors
        /// the delay time before notifying.
        /// </summary>
        private void MainDelayTimeFunction(ushort SvID)
        {
            CalcTempo(-1.0F, -1.0F, MainDelayTimeSv.Data);
            TempoFactorSv.NotifySubscriber();
            MainDelayTimeSv.Data = (float)Math.Floor((double)MainDelayTimeSv.Data);
            MainDelayTimeSv.NotifySubscriber();
        }

        /// <summary>
        /// Taps are ignored while the main delay time is 0. The first tap starts collection. The
        /// next tap within 2000 ms only resets the reference time, so the interval between the
        /// first two taps is never counted.
        /// </summary>
        private void TapTempoInFunction(ushort SvID)
        {
            if (MainDelayTimeSv.Data != 0.0)
            {
                switch (iTabStatus)
                {
                    case 0:
                        iTabCount = 0;
                        uiTabTime = 0;
                        uiLastTabTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                        iTabStatus = 1;
                        break;
                    case 1:
                        // A gap of 2000 ms or more ends collection. That tap does not start a new
                        // series, so the next tap starts over from status 0.
                        if (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - uiLastTabTime < 2000.0)
                        {
                            if (iTabCount == 0)
                            {
                                uiLastTabTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                            }
                            else
                            {
                                uiTabTime = uiTabTime + (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - uiLastTabTime);
                                // Averages the counted intervals: taps every 500 ms give a total
                                // of 500 over a count of 1, which is 60 / 0.5 = 120 BPM. The BPM
                                // is capped at 240 and has no lower clamp here.
                                double dTemp = 60.0 / (uiTabTime / iTabCount / 1000.0);
                                uiLastTabTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                                if (dTemp > 240.0) dTemp = 240.0;
                                TempoBpmSv.Data = (float)dTemp;
                                TempoBpmSv.Data = (float)Math.Floor((double)TempoBpmSv.Data);
                                TempoBpmSv.NotifySubscriber();
                                TapTempoTimer.Interval = TimeSpan.FromMilliseconds(60.0 / dTemp * 1000.0 / 2.0);
                                // Runs the BPM branch, so the delay time and tap lengths follow
                                // the tapped tempo.
                                CalcTempo((float)TempoBpmSv.Data, -1.0F, -1.0F);
                            }
                            iTabCount++;
                        }
                        else
                        {
                            iTabStatus = 0;
                            uiLastTabTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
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
        /// Meant to be polled. It expires a stale tap series, runs a pending tempo event, and calls
        /// UpdateDelay at most once per 30 ms, so one changed tap takes three calls.
        /// </summary>
        public void Calculate()
        {
            if (iTabStatus != 0)
            {
                if (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - uiLastTabTime > 2000.0)
                    iTabStatus = 0;
            }

            if (boTempoEvent == true)
            {
                boTempoEvent = false;
                CalcTempo(-1.0F, -1.0F, -1.0F);
            }

            if (boUpdateDelay == true)
            {
                if (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - uiDelayTime > 30.0)
                {
                    uiDelayTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                    UpdateDelay();
                }
            }
        }

        /// <summary>
        /// Only state variables marked as resettable get their defaults back. Each one is then
        /// passed with its id to ProcessRestoreDefaultValues.
        /// </summary>
        public override void restoreDefaultValues()
        {
            foreach (KeyValuePair<StateVariableIDs.FxDelaySvIDs, StateVars> enumVal in SvMap)
            {
            StateVars aStateVar = enumVal.Value as StateVars;

            if (aStateVar.DefaultsResetable)
            {
                aStateVar.CopyFromDefault();
                ProcessRestoreDefaultValues((ushort)enumVal.Key, aStateVar);
            }
        }
    }



        /// <summary>
        /// Indexes into DefaultDelayPresetArray. FindPreset uses One_Echo_1_4 as its fallback.
        /// </summary>
        private enum eDefaultDelayPresets : short
        {
            One_Echo_1_4	= 0,
            Two_Echo_1_8	= 1,
            Three_Echo_1_16	= 2,
            Three_Echo_1_16_Delayed	= 3,
            Four_Echo_1_16	= 4,
            Echo_with_4_Reflections	= 5
        }
    }
}
