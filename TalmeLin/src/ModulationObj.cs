/*
 * Runs a modulation effect. Incoming set messages are decoded into a table of state variables, and
 * each variable's handler pushes the new value to a filter driver or a modulation driver. Handlers
 * and LoadPreset only store target values (speed, depth, delay lengths, rotor type) and raise
 * flags. Calculate is meant to be called repeatedly: on each call it does one step of work, moving
 * current values toward their targets. Delay-length and modulation-depth changes are spread over
 * several calls as a mute, set and unmute sequence. SetupModuleID hands the module id to both
 * drivers, which are the only DSP outputs shown.
 */
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeLin
{
    public class ModulationObj : FxObject
    {
        /// <summary>
        /// Each Sv field is created in the constructor and added to SvMap. Every one except the two
        /// string name variables also gets a handler in SvFunctionMap.
        /// </summary>
        private readonly StateVarsString ModulationNameSv;
        private readonly StateVarsFreq HS_FilterFreqSv;
        private readonly StateVarsGain HS_FilterGainSv;
        private readonly StateVarsSwitch HS_FilterInSv;
        private readonly StateVarsFreq LS_FilterFreqSv;
        private readonly StateVarsGain LS_FilterGainSv;
        private readonly StateVarsSwitch LS_FilterInSv;
        private readonly StateVarsTime ModulationPreDelaySv;
        /// <summary>
        /// Receives the switch, frequency and gain values of the two filters. Its ids are set up in
        /// SetupModuleID.
        /// </summary>
        private readonly FxFilterDriver FilterModulationDriver;
        /// <summary>
        /// Receives LFO speed, the four modulation amounts, delay lengths, delay gains, feedback
        /// gains and pre-delay.
        /// </summary>
        private readonly FxModulationDriver ModulationDriver;
        private readonly StateVarsSwitch FxModulationPresetNumberSv;
        private readonly StateVarsString FxModulationPresetNameSv;
        private readonly StateVarsRatio SpeedSv;
        private readonly StateVarsRatio IntensitySv;

        /// <summary>
        /// When true, Calculate moves speed and depth a fraction fRotorTime toward their targets on
        /// each millisecond tick instead of jumping. The unmute step of Calculate, the constructor
        /// and OutputDefaultValuestoDSP all set it back to false.
        /// </summary>
        public bool Interpolate { get; set; }
        public delegate void CommandHandler(ushort SvID);
        /// <summary>
        /// Maps an SV id to the method EntryPointMessage runs after decoding a set for that id. Ids
        /// without an entry only notify subscribers.
        /// </summary>
        public Dictionary<StateVariableIDs.FxModulationSvIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.FxModulationSvIDs, CommandHandler>();
        public Dictionary<StateVariableIDs.FxModulationSvIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.FxModulationSvIDs, StateVars>();

        /// <summary>
        /// Names the eight entries of DefaultModulationPresetArray in the same order, so a value
        /// here matches a preset number accepted by FindPreset.
        /// </summary>
        private enum eDefaultModulationPresets : short
        {
            Chorus_slow, Chorus_fast, Flanger_slow, Flanger_fast, Celester_slow, Celester_fast, Rotor_slow, Rotor_fast
        }
        /// <summary>
        /// Built-in presets, indexed by FxModulationPresetNumberSv through FindPreset. LoadPreset
        /// reads their name, type, speeds, intensity, pan, feedback, fade and four delays. The
        /// Celester slow and fast entries carry identical values.
        /// </summary>
        private FxModulationPreset[] DefaultModulationPresetArray = new FxModulationPreset[]
        {
            //Chorus_slow
            new FxModulationPreset
            (
                "Chorus slow",
                0,
                0.2f,
                0.2f,
                50,
                12,
                2,
                1,
                30,
                35,
                35,
                30
            ),
            //Chorus_fast
            new FxModulationPreset
            (
                "Chorus fast",
                0,
                2,
                0.2f,
                50,
                12,
                2,
                1,
                30,
                35,
                35,
                30
            ),
            //Flanger_slow
            new FxModulationPreset
            (
                "Flanger slow",
                2,
                0.1f,
                0.2f,
                90,
                50,
                71,
                1,
                4,
                4,
                4,
                4
            ),
            //Flanger_fast
            new FxModulationPreset
            (
                "Flanger fast",
                2,
                1.8f,
                0.2f,
                90,
                20,
                71,
                1,
                4,
                4,
                4,
                4
            ),
            //Celester_slow
            new FxModulationPreset
            (
                "Celester slow",
                3,
                0.2f,
                0.2f,
                50,
                12,
                2,
                1.6f,
                12,
                9.6f,
                10,
                12
            ),
            //Celester_fast
            new FxModulationPreset
            (
                "Celester fast",
                3,
                0.2f,
                0.2f,
                50,
                12,
                2,
                1.6f,
                12,
                9.6f,
                10,
                12
            ),
            //Rotor_slow
            new FxModulationPreset
            (
                "Rotor slow",
                1,
                0.4f,
                0.2f,
                40,
                12,
                2,
                0.3f,
                12,
                9.6f,
                10,
                12
            ),
            //Rotor_fast
            new FxModulationPreset
            (
                "Rotor fast",
                1,
                7,
                0.2f,
                160,
                12,
                2,
                1.6f,
                12,
                9.6f,
                10,
                12
            )
        };

        //Private parameters
        private float[] vParDelay = new float[] { 8, 8, 8.2f, 8.2f, 8.2f, 8 };
        /// <summary>
        /// Preset intensity as a fraction (Intensity / 100). FxModulationIntensityFunction
        /// overwrites it from IntensitySv.
        /// </summary>
        private float fParIntensity = 20;
        private float fParFade = 1.6f;
        /// <summary>
        /// Feedback magnitude as a fraction. Its sign is chosen per rotor type when it is copied
        /// into fFeedback.
        /// </summary>
        private float fParFeedback = 0;
        /// <summary>
        /// Target rotor type (row of vRotorTypes and vRotorPhase). iRotorType only takes this value
        /// once UpdateDelay has finished walking all delays.
        /// </summary>
        private int iParRotorType = 1;
        private float fParModulation = 50;
        /// <summary>
        /// Base LFO speed. The speed SV scales it by Data / 100 to form fNewSpeed1.
        /// </summary>
        private float fParSpeed1 = 0.2f;
        private float fParSpeed2 = 1.3f;
        /// <summary>
        /// Signed feedback gain written into vDelayGain[0] and vDelayGain[3] and sent to the two
        /// feedback gains in UpdateDelay.
        /// </summary>
        private float fFeedback = -0.5f;
        /// <summary>
        /// Last fParFeedback pushed by UpdateDelay; a difference triggers a new feedback send.
        /// </summary>
        private float fLastFeedback = 0;

        /// <summary>
        /// Rotor type currently applied. While it differs from iParRotorType, Calculate snaps speed
        /// and depth instead of easing them, and UpdateDelay reprocesses every delay.
        /// </summary>
        private int iRotorType = 0;
        /// <summary>
        /// Current modulation depth. fNewModulation is its target, and fSetModulation is the amount
        /// derived from depth and speed.
        /// </summary>
        private float fModulation = 1;
        private float fNewModulation = 1;
        /// <summary>
        /// Last modulation amount fully sent by Calculate's unmute step. It starts at 0.9,
        /// different from fSetModulation's initial 1.
        /// </summary>
        private float fLastModulation = 0.9f;
        private float fSetModulation = 1;
        private float fNewSpeed1 = 0.2f;

        /// <summary>
        /// Delay lengths currently applied. UpdateDelay copies each vParDelay entry here only after
        /// that delay has been muted, changed and unmuted.
        /// </summary>
        private float[] vDelay = new float[] { 8, 8, 8.2f, 8.2f, 8.2f, 8 };
        /// <summary>
        /// Ten gains by driver index: 0 and 3 hold the signed feedback, 1, 2, 4 and 5 come from the
        /// rotor-type row, and 6 to 9 come from the same row's last four columns.
        /// </summary>
        private float[] vDelayGain = new float[] { -0.5f, 1, 0.5f, -0.5f, 1, 0.5f, 0, 0, 0, 0 };
        /// <summary>
        /// Signs, copied from vRotorPhase, that multiply the four modulation outputs.
        /// </summary>
        private float[] vModulationPhase = new float[] { 1, 1, -1, -1 };
        /// <summary>
        /// Asks Calculate to run one UpdateDelay step. UpdateDelay clears it on entry and sets it
        /// again only while steps remain.
        /// </summary>
        private bool boUpdateDelay = false;
        /// <summary>
        /// Makes the next delay walk start over from the first delay; set whenever speed, intensity
        /// or a preset changes.
        /// </summary>
        private bool boUpdateRestart = false;
        /// <summary>
        /// Step within one delay's update: 0 mute, 1 set length, 2 unmute and advance.
        /// </summary>
        private int iUpdateState = 0;
        /// <summary>
        /// Index 0 to 5 of the delay UpdateDelay is working on.
        /// </summary>
        private int iSelectedDelay = 0;

        /// <summary>
        /// LFO speed last sent to the modulation driver, or the snapped value during a rotor-type
        /// change.
        /// </summary>
        private float fLfoSpeed1 = 0.2f;

        //Private Variables
        private double uiRotorTime = DateTime.Now.Ticks / 10000;
        /// <summary>
        /// Fraction of the remaining distance covered per tick when interpolating. For example, a
        /// speed of 0.2 aiming at 2 becomes 0.2 + 1.8 * 0.15 = 0.47 after one tick.
        /// </summary>
        private float fRotorTime = 0.15f;
        /// <summary>
        /// One row per rotor type 0 to 3. Columns line up with vDelayGain indices, and LoadPreset
        /// copies columns 1, 2, 4, 5 and 6 to 9 into the gains.
        /// </summary>
        private float[,] vRotorTypes = new float[,]
                {
                    { 0.7071f,  1,      0.7071f,    0.7071f,    1,      0.7071f,    0.7071f,    1,      0.7071f,    1, },
                    { 0.7071f,  1,      1,          0.7071f,    1,      1,          0.7071f,    1,      0.7071f,    1, },
                    { 0.7071f,  0.7071f,0.7071f,    0.7071f,    0.7071f,0.7071f,    0.7071f,    1,      0.7071f,    1, },
                    { 0,        0.7071f, 1,         0,          0.7071f, 1,         0.7071f,    0.7071f,0.7071f,    0.7071f, }
                };
        /// <summary>
        /// One row of four modulation signs per rotor type, copied into vModulationPhase by
        /// LoadPreset.
        /// </summary>
        private float[,] vRotorPhase = new float[,]
                {
                    { -1, 1, -1, 1, },
                    {  1, 1, -1, -1, },
                    { -1, 1, -1, 1, },
                    { -1, 1, -1, 1, }
                };

        /// <summary>
        /// Auto mute logic
        /// </summary>
        private byte AutoMute = 0;



        //Methods

        public ModulationObj(DeviceManager dm) : base(dm)
        {
            // Interpolation starts off, so the first targets are applied directly.
            Interpolate = false;

            // Name variables hold text only and have no handler, so a set on them just notifies
            // subscribers.
            ModulationNameSv = new StateVarsString("Fx Modulation", false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.ModulationName, ModulationNameSv);

            HS_FilterFreqSv = new StateVarsFreq(1500, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterFreq, HS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterFreq, HS_FilterFreqFunction);

            // Both filter gains start at DspDriver.Zero_dBs.
            HS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterGain, HS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterGain, HS_FilterGainFunction);

            HS_FilterInSv = new StateVarsSwitch(1, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterIn, HS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.HS_FilterIn, HS_FilterInFunction);

            LS_FilterFreqSv = new StateVarsFreq(100, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterFreq, LS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterFreq, LS_FilterFreqFunction);

            LS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterGain, LS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterGain, LS_FilterGainFunction);

            LS_FilterInSv = new StateVarsSwitch(1, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterIn, LS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.LS_FilterIn, LS_FilterInFunction);

            SpeedSv = new StateVarsRatio(50, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationSpeed, SpeedSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationSpeed, FxModulationSpeedFunction);

            ModulationPreDelaySv = new StateVarsTime(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.ModulationPreDelay, ModulationPreDelaySv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.ModulationPreDelay, ModulationPreDelayFunction);

            // Preset number 0 selects Chorus slow through FindPreset.
            FxModulationPresetNumberSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationPresetNumber, FxModulationPresetNumberSv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationPresetNumber, FxModulationPresetNumberFunction);

            FxModulationPresetNameSv = new StateVarsString("Modulation Preset Name", false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationPresetName, FxModulationPresetNameSv);

            IntensitySv = new StateVarsRatio(50, false, false);
            SvMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationIntensity, IntensitySv);
            SvFunctionMap.Add(StateVariableIDs.FxModulationSvIDs.FxModulationIntensity, FxModulationIntensityFunction);



            // Parent is set only on variables already in SvMap, so any new variable must be added
            // above this loop.
            foreach (var p in SvMap)
            {
                p.Value.Parent = this;
            }

            // The drivers are created last. Handlers that use them are reached only through later
            // messages.
            FilterModulationDriver = new FxFilterDriver();
            this.ModulationDriver = new FxModulationDriver();
        }

        /// <summary>
        /// Handles SVSET and TEST_SV the same way: find the SV by id, decode the message into it,
        /// then run the id's handler or, if there is none, notify the SV's subscribers. Any
        /// exception in lookup, decoding or handling is caught, logged with the SV id and followed
        /// by a stack dump. The method returns 0 in every case.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            ushort wSvId = 0;
            StateVars Sv;

            //Get it started
            try
            {
                switch (message.MessageType)
                {
                    //Take the message and find the SVID then do something with it
                    case Message.eMsgType.SVSET:
                        DataMsg SvMsg1 = (DataMsg)message;
                        wSvId = SvMsg1.SvParamID;
                        // For an id not in SvMap, TryGetValue leaves Sv null.
                        SvMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)wSvId, out Sv);
                        DecodeMessage(SvMsg1, Sv);
                        CommandHandler handler;
                        // The handler stays null for ids without an entry, such as the two name
                        // variables.
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)wSvId, out handler);
                        if (handler != null)
                        {
                            handler(wSvId);
                        }
                        else
                        {
                            Sv.NotifySubscriber();
                        }
                        break;

                    //Response from a TESTMORE message
                    case Message.eMsgType.TEST_SV:
                        DataMsg DataMsg1 = (DataMsg)message;
                        wSvId = DataMsg1.SvParamID;
                        SvMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)wSvId, out Sv);
                        DecodeMessage(DataMsg1, Sv);
                        CommandHandler command;
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)wSvId, out command);
                        if (command != null)
                        {
                            command(wSvId);
                        }
                        else
                        {
                            Sv.NotifySubscriber();
                        }
                        break;
                    //Some other type
                    default:
                        // Message types other than the two SV ones go to FxObject.
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception e)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Can't find {0} SV in this object", (StateVariableIDs.FxModulationSvIDs)wSvId), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(e.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();

            }

            return (0);
        }

        /// <summary>
        /// Stores the id on the base object, then gives it to both drivers. The filter driver
        /// builds its filter ids after receiving the module id.
        /// </summary>
        public void SetupModuleID(UInt32 ModID)
        {
            base.ModuleID = ModID;
            ModulationDriver.SetModuleID(ModID);

            FilterModulationDriver.SetModuleID(ModID);
            FilterModulationDriver.SetupModulationFilterIds();
        }




        /// <summary>
        /// Returns null and logs when the number is not in SvMap, so callers must handle a null
        /// result.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars Sv;
            SvMap.TryGetValue((StateVariableIDs.FxModulationSvIDs)SvNumber, out Sv);
            if (Sv == null)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Can't find SV "), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            return Sv;
        }




        #region SV Functions

        #region Filters
        /// <summary>
        /// Each filter handler passes the value EntryPointMessage just decoded into its SV to the
        /// filter driver, then notifies that SV's subscribers.
        /// </summary>
        void LS_FilterInFunction(ushort SvID)
        {

            FilterModulationDriver.LS_Filter_In(this.LS_FilterInSv.Data);
            LS_FilterInSv.NotifySubscriber();
        }

        void HS_FilterInFunction(ushort SvID)
        {
            FilterModulationDriver.HS_Filter_In(this.HS_FilterInSv.Data);
            HS_FilterInSv.NotifySubscriber();
        }

        void LS_FilterFreqFunction(ushort SvID)
        {

            FilterModulationDriver.LS_Freq_Changed(LS_FilterFreqSv.Data);
            LS_FilterFreqSv.NotifySubscriber();
        }

        void HS_FilterFreqFunction(ushort SvID)
        {

            FilterModulationDriver.HS_Freq_Changed(HS_FilterFreqSv.Data);
            HS_FilterFreqSv.NotifySubscriber();
        }

        void HS_FilterGainFunction(ushort SvID)
        {
            FilterModulationDriver.HS_Gain_Changed(this.HS_FilterGainSv.Data);
            this.HS_FilterGainSv.NotifySubscriber();
        }

        void LS_FilterGainFunction(ushort SvID)
        {

            FilterModulationDriver.LS_Gain_Changed(this.LS_FilterGainSv.Data);
            this.LS_FilterGainSv.NotifySubscriber();
        }
        

        #endregion



        

        /// <summary>
        /// Does one step of modulation work per call. First it runs one pending UpdateDelay step.
        /// If a rotor-type change is pending, it snaps speed and depth to their targets and
        /// recomputes fSetModulation without writing modulation, since UpdateDelay sends it per
        /// delay during the change. Otherwise, at most once per millisecond, it moves speed and
        /// depth toward their targets and sends a changed LFO speed. It then advances the mute, set
        /// and unmute sequence by one step whenever fSetModulation differs from what was last sent.
        /// </summary>
        public void Calculate()
        {
            float newgain;
            bool speedchange;
            
            if (boUpdateDelay) { UpdateDelay(); }

            if (iRotorType != iParRotorType)
            {
                // Ticks count 100 ns units, so dividing by 10000 gives milliseconds.
                uiRotorTime = DateTime.Now.Ticks / 10000;
                // A zero speed is replaced by 0.2 because fSetModulation divides by fLfoSpeed1.
                if (fNewSpeed1 == 0)
                {
                    fNewSpeed1 = 0.2f;
                }
                fLfoSpeed1 = fNewSpeed1;
                fModulation = fNewModulation;
                // With fLfoSpeed1 = 0.2 and fModulation = 1, this gives (1 + 5) * 5 * 1 = 30.
                fSetModulation = (1 + 1 / fLfoSpeed1) * 5 * fModulation;
            }
            else
            {
                // Easing advances only when at least one millisecond has passed since the last
                // tick.
                if (DateTime.Now.Ticks / 10000 - uiRotorTime >= 1)
                {
                    uiRotorTime = DateTime.Now.Ticks / 10000;
                    speedchange = false;

                    if (fNewSpeed1 == 0)
                    {
                        fNewSpeed1 = 0.2f;
                    }

                    if (fNewSpeed1 != fLfoSpeed1)
                    {
                        var diff = Math.Abs(fNewSpeed1 - fLfoSpeed1);
                        // A gap under 0.0001 snaps to avoid endless tiny steps; with Interpolate
                        // off it always snaps.
                        if (diff < 0.0001 || !Interpolate)
                        {
                            fLfoSpeed1 = fNewSpeed1;
                        }
                        else
                        {
                            fLfoSpeed1 = fLfoSpeed1 + (fNewSpeed1 - fLfoSpeed1) * fRotorTime;
                        }
                        ModulationDriver.LFO_Freq_Changed(fLfoSpeed1);
                        speedchange = true;
                    }
                    if (fNewModulation != fModulation)
                    {
                        // newgain only holds the size of the depth gap, used for the same snap
                        // test.
                        newgain = Math.Abs(fNewModulation - fModulation);
                        if (newgain < 0.0001f || !Interpolate)
                        {
                            fModulation = fNewModulation;
                        }
                        else
                        {
                            fModulation = fModulation + (fNewModulation - fModulation) * fRotorTime;
                        }
                        speedchange = true;
                    }
                    if (speedchange)
                    {
                        // Recomputed only when speed or depth moved. For example, speed 2 with
                        // depth 1.26 gives (1 + 0.5) * 5 * 1.26 = 9.45.
                        fSetModulation = (1 + 1 / fLfoSpeed1) * 5 * fModulation;
                    }
                }

                // fLastModulation changes only in the unmute step, so this stays true for three
                // consecutive calls, each doing one step.
                if (fSetModulation != fLastModulation)
                {
                    
                    switch (AutoMute)
                    {
                        //---------------------mute
                        case 0:
                            // Mutes delay gains 0 through 4 before the modulation amounts change.
                            ModulationDriver.Mod_DelayGain_Changed(0, 0, true);
                            ModulationDriver.Mod_DelayGain_Changed(0, 1, true);
                            ModulationDriver.Mod_DelayGain_Changed(0, 2, true);
                            ModulationDriver.Mod_DelayGain_Changed(0, 3, true);
                            ModulationDriver.Mod_DelayGain_Changed(0, 4, true);
                            AutoMute++;
                            break;

                        //------------------Set Modulation
                        case 1:
                            // Sends the amount with each sign. With 30 and phase row 0 ({-1, 1,
                            // -1, 1}), the four outputs get -30, 30, -30 and 30.
                            ModulationDriver.FXMOD_DSP_DEL_MOD11_Changed(fSetModulation * vModulationPhase[0]);
                            ModulationDriver.FXMOD_DSP_DEL_MOD12_Changed(fSetModulation * vModulationPhase[1]);
                            ModulationDriver.FXMOD_DSP_DEL_MOD21_Changed(fSetModulation * vModulationPhase[2]);
                            ModulationDriver.FXMOD_DSP_DEL_MOD22_Changed(fSetModulation * vModulationPhase[3]);
                            AutoMute++;
                            break;

                        //----------------unmute
                        case 2:
                            // Restores the stored gains 0 to 4, turns interpolation off, resets
                            // the counter and records the value, which ends the sequence.
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[0], 0, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[1], 1, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[2], 2, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[3], 3, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[4], 4, false);
                            Interpolate = false;
                            AutoMute = 0;
                            fLastModulation = fSetModulation;
                            break;
                        // Any counter value outside 0 to 2 behaves like the unmute step.
                        default:
                            //unmute
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[0], 0, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[1], 1, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[2], 2, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[3], 3, false);
                            ModulationDriver.Mod_DelayGain_Changed(vDelayGain[4], 4, false);
                            Interpolate = false;
                            AutoMute = 0;
                            fLastModulation = fSetModulation;
                            break;
                    }  
                } 
            }
        }
        #endregion

        /// <summary>
        /// FindPreset checks the number, LoadPreset applies the preset, and subscribers are
        /// notified afterwards.
        /// </summary>
        public void FxModulationPresetNumberFunction(ushort SvID)
        {
            Console.WriteLine("FxModulationPresetNumberFunction {0}", this.FxModulationPresetNumberSv.Data);
            this.LoadPreset(this.FindPreset(this.FxModulationPresetNumberSv.Data));
            this.FxModulationPresetNumberSv.NotifySubscriber();
        }
        /// <summary>
        /// Returns the preset at PresetNumber. A negative number or one at or past the array length
        /// dumps the stack and falls back to entry 0, so 9 loads Chorus slow.
        /// </summary>
        private FxModulationPreset FindPreset(int PresetNumber)
        {
            int SizeOfArray = Enumerable.Count<FxModulationPreset>(this.DefaultModulationPresetArray);
            if (PresetNumber >= 0 && PresetNumber < SizeOfArray)
            {
                return this.DefaultModulationPresetArray[PresetNumber];
            }
            BaseObject.dumpStack();
            return this.DefaultModulationPresetArray[0];
        }



        #region SV Functions
        /// <summary>
        /// Sets the target speed as fParSpeed1 scaled by Data / 100. A result of 0 is later
        /// replaced by 0.2 in Calculate. It also restarts the delay walk.
        /// </summary>
        private void FxModulationSpeedFunction(ushort SvID)
        {
            fNewSpeed1 = fParSpeed1 * (SpeedSv.Data / 100);
            boUpdateDelay = true;
            boUpdateRestart = true;
            SpeedSv.NotifySubscriber();
        }

        /// <summary>
        /// Fx pre delay changed, Send command to driver
        /// </summary>
        /// <param name="SvId">SV identifier</param>
        void ModulationPreDelayFunction(ushort SvId)
        {
            // Subscribers are notified before the pre-delay is sent to the driver.
            this.ModulationPreDelaySv.NotifySubscriber();
            this.ModulationDriver.AdjustModulationPreDelay(this.ModulationPreDelaySv.Data);
        }
        
        /// <summary>
        /// A nonzero intensity becomes a fraction, and the target depth is 2.52 times that. For
        /// example, 0.5 gives 1.26, and the delay walk restarts. Zero sets the depth target to 0
        /// without restarting the walk and leaves fParIntensity unchanged.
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

        #region Calculate
        /// <summary>
        /// Applies a preset. It publishes the name to both name variables, copies the preset fields
        /// into the target parameters, derives target depth and speed, picks the feedback sign and
        /// table row for the rotor type, and sends all ten delay gains to the driver at once. Delay
        /// lengths and modulation amounts are not sent here; the flags at the end leave them to
        /// later Calculate calls.
        /// </summary>
        private void LoadPreset(FxModulationPreset pFxDelayPreset)
        {
            Console.WriteLine("Load Default Modulation Preset [{0}]", pFxDelayPreset.Name);
            this.FxModulationPresetNameSv.Data = pFxDelayPreset.Name;
            this.FxModulationPresetNameSv.NotifySubscriber();
            this.ModulationNameSv.Data = this.FxModulationPresetNameSv.Data;
            this.ModulationNameSv.NotifySubscriber();
            int iDel = 0;
            float fTyp = 0;

            //extra delay (not visible) needed for modulation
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
            // Intensity and feedback arrive as percentages and are stored as fractions.
            fParIntensity = pFxDelayPreset.Intensity / 100;
            fParModulation = pFxDelayPreset.Pan;
            fParFeedback = pFxDelayPreset.Feedback / 100;
            fParFade = pFxDelayPreset.Fade;
            vParDelay[0] = pFxDelayPreset.Delay1;
            vParDelay[1] = pFxDelayPreset.Delay2;
            vParDelay[2] = pFxDelayPreset.Delay3;
            vParDelay[3] = pFxDelayPreset.Delay4;

            fNewModulation = fParIntensity * 2.52f; //fParIntensity*126/50
            // The speed target uses the current speed SV, so a preset keeps the user's speed
            // scaling.
            fNewSpeed1 = fParSpeed1 * (SpeedSv.Data / 100);
            fTyp = iParRotorType;

            // Types 0 and 1 use negative feedback and types 2 and 3 positive. Any other type uses
            // table row 1 with negative feedback, while iParRotorType keeps the value given.
            switch (iParRotorType)
            {
                case 0: //Chorus
                    fFeedback = -fParFeedback;
                    break;
                case 1: //Rotary Speaker
                    fFeedback = -fParFeedback;
                    break;
                case 2: //Flanger
                    fFeedback = fParFeedback;
                    break;
                case 3: //Celester
                    fFeedback = fParFeedback;
                    break;
                default:    //Chorus
                    fTyp = (float)1;
                    fFeedback = -fParFeedback;
                    break;
            }

            // For Flanger slow (type 2), row 2 gives signs -1, 1, -1, 1.
            vModulationPhase[0] = vRotorPhase[(int)fTyp, 0];
            vModulationPhase[1] = vRotorPhase[(int)fTyp, 1];
            vModulationPhase[2] = vRotorPhase[(int)fTyp, 2];
            vModulationPhase[3] = vRotorPhase[(int)fTyp, 3];

            //Delay gains
            for (iDel = 0; iDel < 6; iDel = iDel + 1)
            {
                // Indices 0 and 3 are the feedback gains. The other four take the row value; for
                // type 3, index 2 and index 5 get 1 and indices 1 and 4 get 0.7071.
                if (iDel == 0 || iDel == 3)
                {
                    vDelayGain[iDel] = fFeedback;
                }
                else
                {
                    vDelayGain[iDel] = vRotorTypes[(int)fTyp, iDel];
                }
                ModulationDriver.Mod_DelayGain_Changed(vDelayGain[iDel], iDel, false);
            }

            // Columns 6 to 9 of the same row fill the remaining four gains.
            for (iDel = 0; iDel < 4; iDel++)
            {
                vDelayGain[6 + iDel] = vRotorTypes[(int)fTyp, 6 + iDel];
                ModulationDriver.Mod_DelayGain_Changed(vDelayGain[6 + iDel], 6 + iDel, false);
            }
            // Starts a fresh delay walk so new lengths, and modulation for a new type, reach the
            // driver.
            boUpdateDelay = true;
            boUpdateRestart = true;
        }



        /// <summary>
        /// Advances the delay walk by one step per call. A delay whose applied length differs from
        /// its target, or any delay while a rotor-type change is pending, is muted, given its new
        /// length and unmuted over three calls. Unchanged delays are skipped one per call. Starting
        /// from index 0 with all six lengths changed, a full walk takes eighteen calls. When the
        /// walk stops for this call, the feedback gains are resent if the feedback changed.
        /// </summary>
        private void UpdateDelay()
        {
            // Cleared first so the walk stops unless a step below requests another call.
            boUpdateDelay = false;
            if ((vDelay[iSelectedDelay] != vParDelay[iSelectedDelay]) || (iRotorType != iParRotorType))
            {
                switch (iUpdateState)
                {
                    case 0://mute
                        ModulationDriver.Mod_DelayGain_Changed(0, iSelectedDelay, true);
                        iUpdateState++;
                        boUpdateDelay = true;
                        break;
                    case 1://update
                        // The length is written while the delay's gain is muted by step 0.
                        ModulationDriver.DEL_T_Len_Changed(vParDelay[iSelectedDelay], iSelectedDelay);
                        iUpdateState++;
                        boUpdateDelay = true;
                        //only update modulation if changed rotor type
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
                    case 2://unmute  and rest
                        // Recording the applied length here is what makes the delay count as done
                        // on the next pass.
                        vDelay[iSelectedDelay] = vParDelay[iSelectedDelay];
                        ModulationDriver.Mod_DelayGain_Changed(vDelayGain[iSelectedDelay], iSelectedDelay, false);
                        iUpdateState = 0;
                        if (boUpdateRestart)
                        {
                            iSelectedDelay = 0;
                            boUpdateDelay = true;
                            boUpdateRestart = false;
                            iSelectedDelay++;
                        }
                        else
                        {
                            // After delay 5 the index wraps to 0, boUpdateDelay stays false, and
                            // only then is the new rotor type marked as applied.
                            if (iSelectedDelay < 5)
                            {
                                iSelectedDelay++;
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
                // An unchanged delay costs one call and does no driver work.
                iUpdateState = 0;
                if (boUpdateRestart)
                {
                    iSelectedDelay = 0;
                    boUpdateDelay = true;
                    boUpdateRestart = false;
                }
                else
                {
                    if (iSelectedDelay < 5)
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

            //Enable or disable Siders feedback
            if (boUpdateDelay == false)
            {
                // Triggers when gain 0 no longer holds fFeedback, or when fParFeedback changed
                // since the last send.
                if ((vDelayGain[0] != fFeedback) || (fLastFeedback != fParFeedback))
                {
                    fLastFeedback = fParFeedback;
                    switch (iParRotorType)
                    {
                        case 0: //Chorus
                            fFeedback = -fParFeedback;
                            break;
                        case 1: //Rotary Speaker
                            fFeedback = -fParFeedback;
                            break;
                        case 2: //Flanger
                            fFeedback = fParFeedback;
                            break;
                        case 3: //Celester
                            fFeedback = fParFeedback;
                            break;
                        default:
                            fFeedback = fParFeedback;
                            break;
                    }
                    // Feedback goes to the two feedback gains and into vDelayGain 0 and 3, so
                    // later unmute steps restore the same value.
                    ModulationDriver.Mod_S10_Gain2_Changed(fFeedback, false);
                    ModulationDriver.Mod_S20_Gain2_Changed(fFeedback, false);
                    vDelayGain[0] = fFeedback;
                    vDelayGain[3] = fFeedback;
                }
            }
        }
        #endregion
        #region restoredefaults
        /// <summary>
        /// Sends preset 0 (Chorus slow) with interpolation off. Gains go out immediately, and
        /// lengths and modulation go out over later Calculate calls.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            Interpolate = false;
            this.LoadPreset(DefaultModulationPresetArray[0]);
        }



        /// <summary>
        /// For each SV marked resettable, copies its stored default into it, then lets the base
        /// class process the restored value with that SV's id.
        /// </summary>
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", this.Name);

            foreach (KeyValuePair<StateVariableIDs.FxModulationSvIDs, StateVars> Sv in SvMap)
            {
                StateVars SvObject = Sv.Value;

                if (SvObject.DefaultsResetable == true)
                {
                    SvObject.CopyFromDefault();
                    this.ProcessRestoreDefaultValues((ushort)Sv.Key, SvObject);
                }

            }
        }




        #endregion
    }

}
