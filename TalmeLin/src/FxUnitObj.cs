/*
 * Drives one effects unit made of a modulation, a reverb and a delay processor. Every control
 * value is kept as a state variable, and changes reach the signal processor through an
 * FxUnitDriver. Get and real-time messages are decoded into the variable found in SvMap, then
 * passed through SvFunctionMap to a handler that notifies subscribers and calls the driver.
 * Choosing a routing runs FxUnitConfigurationFunction, which resets the feed and input mixer
 * gains, has one configuration routine write all eighteen routing gains, sets the three mix
 * levels, and sends the sums built by UpdateInputMixerFeeds before the configuration itself. The
 * two feed gains then adjust single links between effects inside that routing.
 */
using System;
using System.Collections.Generic;
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
    /// <summary>
    /// Controls one effects unit. It owns a modulation, a reverb and a delay processor and the
    /// state variables for levels, mutes, pan, wet mix and routing. It turns a routing choice into
    /// the gains of the internal mix points and sends them through its driver.
    /// </summary>
    public class FxUnitObj : AudioObject
    {
        /// <summary>
        /// Created third in the constructor, so its handle is two above the modulation's.
        /// UpdateGlobalDelay reads its GlobalDelay flag, and Calculate and OutputDefaultValuestoDSP
        /// call into it.
        /// </summary>
        readonly DelayObj DelayFx;

        /// <summary>
        /// Created first, so it takes the lowest of the three consecutive handles. Calculate
        /// recalculates it before the delay.
        /// </summary>
        readonly ModulationObj ModulationFX;
        /// <summary>
        /// Created second. Calculate leaves it out, but it still receives the module ID and is
        /// asked for its defaults.
        /// </summary>
        readonly ReverbObj ReverbFX;
        /// <summary>
        /// Holds the device manager passed to the constructor. The handle counter and both object
        /// maps used during construction are reached through it.
        /// </summary>
        DeviceManager Mydm;
        /// <summary>
        /// Every value the unit sends goes through this driver. It is assigned at the very end of
        /// the main constructor and stays null in the one-argument constructor.
        /// </summary>
        readonly FxUnitDriver UnitFxDriver;

        /// <summary>
        /// Stored and announced by its handler. No method here reads it when building gains.
        /// </summary>
        readonly StateVarsSwitch MonoInputModeSv;
        /// <summary>
        /// Display name of the unit. It is in SvMap with no handler, so a message that changes it
        /// only triggers a subscriber notification.
        /// </summary>
        readonly StateVarsString UnitNameSv;

        /// <summary>
        /// Its Data is cast to FxConfigurations both when a routing is applied and when a feed gain
        /// changes. The feed handlers therefore follow whatever routing value is stored at that
        /// moment.
        /// </summary>
        readonly StateVarsSwitch FxUnitConfigurationSv;

        /// <summary>
        /// Input gains for the two sides. A change to either side sends both to the driver as a
        /// pair.
        /// </summary>
        readonly StateVarsGain InputLeftlevelSv;
        readonly StateVarsGain InputRightlevelSv;
        /// <summary>
        /// The dry, per-effect and cross output mix points have IDs but no handlers. A message
        /// updates and announces them, but no method here sends them to the driver.
        /// </summary>
        readonly StateVarsGain DryLeftOutputMixSv;
        readonly StateVarsGain DryRightOutputMixSv;
        readonly StateVarsGain DelayLeftOutputMixSv;
        readonly StateVarsGain DelayRightOutputMixSv;
        readonly StateVarsGain ReverbLeftOutputMixSv;
        readonly StateVarsGain ReverbRightOutputMixSv;
        readonly StateVarsGain ModulationLeftOutputMixSv;
        readonly StateVarsGain ModulationRightOutputMixSv;
        readonly StateVarsGain RightInToLeftOutputMixSv;
        readonly StateVarsGain LeftInToRightOutputMixSv;

        #region Inter Mix Gains
        /// <summary>
        /// Routing gains from the main input into each effect. The configuration routines write
        /// them, and UpdateInputMixerFeeds adds the matching input mixer gain before sending. A
        /// message may change one, but the new value reaches the driver only at the next
        /// UpdateInputMixerFeeds call, and any routing case overwrites it.
        /// </summary>
        readonly StateVarsGain MainInputLeftDelaySv;
        readonly StateVarsGain MainInputRightDelaySv;

        readonly StateVarsGain MainInputLeftReverbSv;
        readonly StateVarsGain MainInputRightReverbSv;

        readonly StateVarsGain MainInputLeftModulationSv;
        readonly StateVarsGain MainInputRightModulationSv;

        /// <summary>
        /// Links between effects, named source then destination. Each one is sent as its own value
        /// plus a FeedFrom gain that the left and right sides share.
        /// </summary>
        readonly StateVarsGain LeftModulationToReverbSv;
        readonly StateVarsGain RightModulationToReverbSv;
        readonly StateVarsGain LeftDelayToReverbSv;
        readonly StateVarsGain RightDelayToReverbSv;

        readonly StateVarsGain LeftReverbToModulationSv;
        readonly StateVarsGain RightReverbToModulationSv;
        readonly StateVarsGain LeftDelayToModulationSv;
        readonly StateVarsGain RightDelayToModulationSv;

        readonly StateVarsGain LeftReverbToDelaySv;
        readonly StateVarsGain RightReverbToDelaySv;
        readonly StateVarsGain LeftModulationToDelaySv;
        readonly StateVarsGain RightModulationToDelaySv;
        #endregion

        #region Main Output
        /// <summary>
        /// Pan and wet mix are degree variables holding floats, and their handlers send them
        /// unchanged.
        /// </summary>
        readonly StateVarsDegree FxOutputPanSv;
        readonly StateVarsDegree FxPercentageWetSv;
        readonly StateVarsGain FxOutputLevelSv;
        readonly StateVarsSwitch FxOutputMuteSv;
        /// <summary>
        /// Solo has an ID but no handler, so it is only stored and announced. Nothing here sends
        /// it.
        /// </summary>
        readonly StateVarsSwitch FxOutputSoloSv;
        #endregion

        /// <summary>
        /// Output level of each effect. Every routing case rewrites all three, so a value set by a
        /// message lasts only until the next routing change.
        /// </summary>
        readonly StateVarsGain FxReverbMixLevelSv;
        readonly StateVarsGain FxDelayMixLevelSv;
        readonly StateVarsGain FxModulationMixLevelSv;

        /// <summary>
        /// Mutes for each effect. Each handler sends the raw Data to the driver. Applying a routing
        /// leaves them as they are.
        /// </summary>
        readonly StateVarsSwitch FxReverbMuteSv;
        readonly StateVarsSwitch FxDelayMuteSv;
        readonly StateVarsSwitch FxModulationMuteSv;

        #region Feed Config Othert
        /// <summary>
        /// Enable switch, label and gain of the first feed. Only an enable value of exactly 1 lets
        /// the gain reach a FeedFrom gain.
        /// </summary>
        readonly StateVarsSwitch Feed1_EnabledSv;
        readonly StateVarsString Feed1_StringSv;
        readonly StateVarsGain Feed1_GainSv;

        /// <summary>
        /// The same three values for the second feed, which drives the other link in each two-feed
        /// routing.
        /// </summary>
        readonly StateVarsSwitch Feed2_EnabledSv;
        readonly StateVarsString Feed2_StringSv;
        readonly StateVarsGain Feed2_GainSv;

        /// <summary>
        /// FeedFrom gains, one for each direction between two effects. UpdateInputMixerFeeds adds
        /// each one to both the left and the right routing gain of its link.
        /// </summary>
        readonly StateVarsGain ReverbFeedFromDelayGainSv;
        readonly StateVarsGain ReverbFeedFromModulationGainSv;
        readonly StateVarsGain DelayFeedFromReverbGainSv;
        readonly StateVarsGain DelayFeedFromModulationGainSv;
        readonly StateVarsGain ModulationFeedFromDelayGainSv;
        readonly StateVarsGain ModulationFeedFromReverbGainSv;

        /// <summary>
        /// Input mixer gains, added onto the main-input routing gains. Min_dBs here shuts one side
        /// or one effect off from the main input while the routing gain keeps its value.
        /// </summary>
        readonly StateVarsGain LeftModulationInputMixerSv;
        readonly StateVarsGain RightModulationInputMixerSv;

        readonly StateVarsGain LeftDelayInputMixerSv;
        readonly StateVarsGain RightDelayInputMixerSv;

        readonly StateVarsGain LeftReverbInputMixerSv;
        readonly StateVarsGain RighReverbInputMixerSv;
        #endregion

        /// <summary>
        /// Signature shared by every entry of SvFunctionMap. The ID is passed in, but each handler
        /// shown reads its own fields and doesn't use it.
        /// </summary>
        public delegate void CommandHandler(StateVariableIDs.FxUnitSvIDs SvID);

        /// <summary>
        /// Maps each state variable ID to the handler that runs after a message updates it. IDs
        /// with no entry here only notify subscribers when they change.
        /// </summary>
        public Dictionary<StateVariableIDs.FxUnitSvIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.FxUnitSvIDs, CommandHandler>();
        /// <summary>
        /// Maps each state variable ID to the variable that messages and getSV can reach. The six
        /// FeedFrom gains are never added here, so messages can't reach them, the parenting loop
        /// skips them and restoreDefaultValues never resets them.
        /// </summary>
        public Dictionary<StateVariableIDs.FxUnitSvIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.FxUnitSvIDs, StateVars>();

        /// <summary>
        /// Builds the three processors, registers them with the device manager and creates every
        /// state variable with its default. The processors take consecutive handles in a fixed
        /// order: modulation, then reverb, then delay. If that order changes, the handles each
        /// processor ends up with change too.
        /// </summary>
        public FxUnitObj(DeviceManager dm, int unitNo) : base(dm)
        {
            // Stored before the processors are built, since the handle counter and both maps are
            // reached through it. Worked example: if currentHandle is 20 on entry, the modulation
            // gets 20, the reverb 21 and the delay 22, and currentHandle is left at 23 for the
            // next object.
            Mydm = dm;
            // Make new Modulation object with next available handle
            ModulationFX = new ModulationObj(Mydm) { Handle = Mydm.currentHandle++, Parent = Mydm, FxParent = this };
            // Add to dictionary
            string FxModulationName = $"{BaseObject.FxModulationName}{unitNo:D2}";
            ModulationFX.FxParent = this;
            // The D2 format pads the unit number to two digits. Unit 3 appends 03, unit 12 appends
            // 12, and a number with three or more digits is written in full. ObjectNameMap below
            // is keyed by this name.
            ModulationFX.Name = FxModulationName;
            // Dictionary.Add throws on a duplicate key. A second unit built with the same number,
            // or a handle already in the map, stops the constructor here.
            Mydm.ObjectMap.Add(ModulationFX.Handle, ModulationFX);
            Mydm.ObjectNameMap.Add(ModulationFX.Name, ModulationFX);

            // Make new Reverb object with next available handle
            ReverbFX = new ReverbObj(Mydm) { Handle = Mydm.currentHandle++, Parent = Mydm, FxParent = this };

            // Add to dictionary

            string FxReverbName = $"{BaseObject.FxReverbName}{unitNo:D2}";
            ReverbFX.Name = FxReverbName;
            // Registered the same way as the modulation. Its handle is one above the modulation's
            // because currentHandle was incremented after the modulation took its value.
            Mydm.ObjectMap.Add(ReverbFX.Handle, ReverbFX);
            Mydm.ObjectNameMap.Add(ReverbFX.Name, ReverbFX);

            // Takes the third consecutive handle. If any Add above threw, the delay is never built
            // and no further handle is used.
            DelayFx = new DelayObj(Mydm) { Handle = Mydm.currentHandle++, Parent = Mydm, FxParent = this };

            string FxDelayName = $"{BaseObject.FxDelayName}{unitNo:D2}";
            DelayFx.Name = FxDelayName;
            Mydm.ObjectMap.Add(DelayFx.Handle, DelayFx);
            Mydm.ObjectNameMap.Add(DelayFx.Name, DelayFx);

            // This is the display name, so unit 7 shows as "FX Unit 07".
            string s = $"FX Unit {unitNo:D2}";

            // Kept only as state. No method here sends the name to the driver.
            UnitNameSv = new StateVarsString(s, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.UnitNameSv, UnitNameSv);

            // Starts at 0. Its handler only logs and notifies, so changing it affects no gain.
            MonoInputModeSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.MonoInputModeSv, MonoInputModeSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.MonoInputModeSv, MonoInputModeFunction);

            // Starting configuration value. OutputDefaultValuestoDSP replaces it with 3 before it
            // is first sent, so this value only holds until then.
            FxUnitConfigurationSv = new StateVarsSwitch(13, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxUnitConfigurationSv, FxUnitConfigurationSv);
            // This handler is the routing engine. Any message that writes this ID rebuilds all
            // eighteen mix points, resets both feeds and resends the configuration.
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxUnitConfigurationSv, FxUnitConfigurationFunction);

            // Both input sides start at Zero_dBs.
            InputLeftlevelSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.InputLeftlevelSv, InputLeftlevelSv);
            // Left and right share one handler, which resends both sides whichever one changed.
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.InputLeftlevelSv, InputLevelFunction);

            InputRightlevelSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.InputRightlevelSv, InputRightlevelSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.InputRightlevelSv, InputLevelFunction);

            // All dry and per-effect output mix points start at Min_dBs. Nothing in this class
            // writes them after construction.
            DryLeftOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.DryLeftOutputMixSv, DryLeftOutputMixSv);

            DryRightOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.DryRightOutputMixSv, DryRightOutputMixSv);

            DelayLeftOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.DelayLeftOutputMixSv, DelayLeftOutputMixSv);

            DelayRightOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.DelayRightOutputMixSv, DelayRightOutputMixSv);

            ReverbLeftOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.ReverbLeftOutputMixSv, ReverbLeftOutputMixSv);

            ReverbRightOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.ReverbRightOutputMixSv, ReverbRightOutputMixSv);

            ModulationLeftOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.ModulationLeftOutputMixSv, ModulationLeftOutputMixSv);

            ModulationRightOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.ModulationRightOutputMixSv, ModulationRightOutputMixSv);

            RightInToLeftOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightInToLeftOutputMixSv, RightInToLeftOutputMixSv);

            LeftInToRightOutputMixSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftInToRightOutputMixSv, LeftInToRightOutputMixSv);

            #region InPut MIx
            // The main-input routing gains start at Min_dBs, but any routing case overwrites them
            // with Min_DSP_dBs, Zero_dBs or TripleMix_dBs.
            MainInputLeftDelaySv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.MainInputLeftDelaySv, MainInputLeftDelaySv);

            MainInputRightDelaySv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.MainInputRightDelaySv, MainInputRightDelaySv);



            MainInputLeftReverbSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.MainInputLeftReverbSv, MainInputLeftReverbSv);

            MainInputRightReverbSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.MainInputRightReverbSv, MainInputRightReverbSv);




            MainInputLeftModulationSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.MainInputLeftModulationSv, MainInputLeftModulationSv);

            MainInputRightModulationSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.MainInputRightModulationSv, MainInputRightModulationSv);
            #endregion

            // Pan starts at 0 and wet mix at 45; both are sent to the driver as they are.
            FxOutputPanSv = new StateVarsDegree(0.0f, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxOutputPanSv, FxOutputPanSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxOutputPanSv, FxOutPanFunction);

            FxPercentageWetSv = new StateVarsDegree(45.0f, false, false);
            // The ID name here differs from the field name. Messages must use this ID to reach the
            // wet mix.
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxPercentageigWetSv, FxPercentageWetSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxPercentageigWetSv, FxPercentageWetFunction);

            // The output level starts at Zero_dBs and is sent again by OutputDefaultValuestoDSP.
            FxOutputLevelSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxOutputLevelSv, FxOutputLevelSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxOutputLevelSv, FxOutputLevelFunction);

            // Mute and solo both start at 0, but only mute has a handler.
            FxOutputMuteSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxOutputMuteSv, FxOutputMuteSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxOutputMuteSv, FxOutputMuteFunction);

            FxOutputSoloSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxOutputSoloSv, FxOutputSoloSv);

            #region FeedInfoStates
            // The feed switches, labels and gains are rewritten by IntermixRatiosSetup each time a
            // configuration is applied. These starting values only hold until then.
            Feed1_EnabledSv = new StateVarsSwitch(0, false, false);
            // Registered without a handler, so a message can set this switch to 1 in any routing.
            // In a routing with no feed case, the next feed gain change then resets all six
            // FeedFrom gains.
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.Feed1_EnabledSv, Feed1_EnabledSv);

            // Labels start blank and are written only by IntermixRatiosSetup.
            Feed1_StringSv = new StateVarsString("", false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.Feed1_StringSv, Feed1_StringSv);

            // The feed gains start at Min_dBs, but every configuration routine sets them to
            // Zero_dBs.
            Feed1_GainSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.Feed1_GainSv, Feed1_GainSv);
            // The feed gains are the only feed values with handlers. A message that writes one
            // runs Feed1_GainFunction or Feed2_GainFunction.
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.Feed1_GainSv, Feed1_GainFunction);

            Feed2_EnabledSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.Feed2_EnabledSv, Feed2_EnabledSv);

            Feed2_StringSv = new StateVarsString("", false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.Feed2_StringSv, Feed2_StringSv);

            Feed2_GainSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.Feed2_GainSv, Feed2_GainSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.Feed2_GainSv, Feed2_GainFunction);

            // The per-effect feed gains start at Zero_dBs and are added onto the routing gains in
            // UpdateInputMixerFeeds. Starting at Zero_dBs means they leave the routing as it is
            // until a feed is used. They have no ID, so only the feed handlers and the
            // configuration reset change them.
            ReverbFeedFromDelayGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            ReverbFeedFromModulationGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            DelayFeedFromReverbGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            DelayFeedFromModulationGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            ModulationFeedFromDelayGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            ModulationFeedFromReverbGainSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);

            #endregion


            FxReverbMixLevelSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxReverbMixLevelSv, FxReverbMixLevelSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxReverbMixLevelSv, FxReverbMixLevelFunction);

            // Only reverb starts audible; delay and modulation mix levels start at Min_dBs.
            FxDelayMixLevelSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxDelayMixLevelSv, FxDelayMixLevelSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxDelayMixLevelSv, FxDelayMixLevelFunction);

            FxModulationMixLevelSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxModulationMixLevelSv, FxModulationMixLevelSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxModulationMixLevelSv, FxModulationMixLevelFunction);

            // The effect mutes are separate from the mix levels, so applying a routing does not
            // change them.
            FxReverbMuteSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxReverbMuteSv, FxReverbMuteSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxReverbMuteSv, FxReverbMuteFunction);

            FxDelayMuteSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxDelayMuteSv, FxDelayMuteSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxDelayMuteSv, FxDelayMuteFunction);

            FxModulationMuteSv = new StateVarsSwitch(0, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.FxModulationMuteSv, FxModulationMuteSv);
            SvFunctionMap.Add(StateVariableIDs.FxUnitSvIDs.FxModulationMuteSv, FxModulationMuteFunction);

            #region Internal mix points other than Dry/Effect
            // The twelve links between effects start at Min_dBs and, like the main-input gains,
            // every routing routine rewrites them.
            LeftModulationToReverbSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftModulationToReverbSv, LeftModulationToReverbSv);

            RightModulationToReverbSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightModulationToReverbSv, RightModulationToReverbSv);

            LeftDelayToReverbSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftDelayToReverbSv, LeftDelayToReverbSv);

            RightDelayToReverbSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightDelayToReverbSv, RightDelayToReverbSv);

            LeftReverbToModulationSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftReverbToModulationSv, LeftReverbToModulationSv);

            RightReverbToModulationSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightReverbToModulationSv, RightReverbToModulationSv);

            LeftDelayToModulationSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftDelayToModulationSv, LeftDelayToModulationSv);

            RightDelayToModulationSv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightDelayToModulationSv, RightDelayToModulationSv);

            LeftReverbToDelaySv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftReverbToDelaySv, LeftReverbToDelaySv);

            RightReverbToDelaySv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightReverbToDelaySv, RightReverbToDelaySv);

            LeftModulationToDelaySv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftModulationToDelaySv, LeftModulationToDelaySv);

            RightModulationToDelaySv = new StateVarsGain(DspDriver.Min_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightModulationToDelaySv, RightModulationToDelaySv);

            // The input mixer gains start at Zero_dBs and are added onto the main-input gains in
            // UpdateInputMixerFeeds. The mono and two-way parallel configurations lower single
            // entries to Min_dBs to close one side or one effect.
            LeftModulationInputMixerSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftModulationInputMixerSv, LeftModulationInputMixerSv);

            RightModulationInputMixerSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightModulationInputMixerSv, RightModulationInputMixerSv);

            LeftDelayInputMixerSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftDelayInputMixerSv, LeftDelayInputMixerSv);

            RightDelayInputMixerSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RightDelayInputMixerSv, RightDelayInputMixerSv);

            LeftReverbInputMixerSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.LeftReverbInputMixerSv, LeftReverbInputMixerSv);

            RighReverbInputMixerSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            SvMap.Add(StateVariableIDs.FxUnitSvIDs.RighReverbInputMixerSv, RighReverbInputMixerSv);

            #endregion

            //Set the parent of Sv's

            foreach (KeyValuePair<StateVariableIDs.FxUnitSvIDs, StateVars> pair in SvMap)
            {
                // Runs after every Add, so a variable added to SvMap after this loop would get no
                // parent from it.
                StateVars sTmp = pair.Value;
                sTmp.Parent = this;
            }

            // The driver is created last, so nothing above may call through UnitFxDriver.
            UnitFxDriver = new FxUnitDriver();
        }

        /// <summary>
        /// Passes a new global tempo to the delay only when the delay is set to follow it.
        /// Otherwise the value is ignored.
        /// </summary>
        public void UpdateGlobalDelay(float Data)
        {
            // GlobalDelay is read on each call. Switching the delay to follow the global tempo
            // takes effect from the next call, and earlier values are not replayed.
            if (DelayFx.GlobalDelay)
            {
                // The value goes to the delay unchanged. Any range check is left to
                // CheckandUpdateTempo.
                DelayFx.CheckandUpdateTempo(Data);
            }
        }

        /// <summary>
        /// The unit, its driver and all three processors get the same module ID. Call this before
        /// sending anything to the signal processor, so that messages go to the right module.
        /// </summary>
        public void SetupModuleID(uint ModID)
        {
            // The base ModuleID is set first because the driver call on the next line is given
            // that member rather than ModID.
            ModuleID = ModID;
            UnitFxDriver.SetModuleID(ModuleID);
            // The processors get the same ID as the unit, in the order they were built.
            ModulationFX.SetupModuleID(ModID);
            ReverbFX.SetupModuleID(ModID);
            DelayFx.SetupModuleID(ModID);
        }

        /// <summary>
        /// Leaves the processors, the state variables and the driver null. Only base-class members
        /// that don't touch them can be used on an object built this way.
        /// </summary>
        public FxUnitObj(DeviceManager dm) : base(dm) { }

        /// <summary>
        /// Applies a value message to one state variable, then runs its handler or just notifies
        /// subscribers. Get and real-time messages go down the same path. Every other message type
        /// goes to the base class. The method always returns 0, even when handling fails.
        /// </summary>
        public override UInt16 EntryPointMessage(Message message)
        {
            // Stays 0 until a data message is cast, so an exception thrown by the cast itself is
            // logged with the ID whose value is 0.
            UInt16 SvId = 0;

            try
            {
                // MessageType is cast to eMsgType before the switch, so a numeric type with no
                // case here goes to the default branch.
                switch ((Message.eMsgType)message.MessageType)
                {
                    case Message.eMsgType.GetCommand:
                        // This cast throws if a GetCommand message is not a DataMsg. The catch
                        // below logs that as a missing state variable.
                        DataMsg Dmsg = (DataMsg)message;
                        // The ID in the message is a plain number cast to FxUnitSvIDs. A number
                        // with no enum member is not rejected here; it just finds nothing in
                        // either map.
                        SvId = Dmsg.SvParamID;
                        // An ID with no entry leaves tmpSv null. With no handler either, the
                        // NotifySubscriber call below throws, and the catch logs it.
                        SvMap.TryGetValue((StateVariableIDs.FxUnitSvIDs)SvId, out StateVars tmpSv);
                        // The value is decoded into the variable before any handler runs, so
                        // handlers read the new Data straight from their fields.
                        DecodeMessage(Dmsg, tmpSv);
                        // Looked up apart from SvMap. An ID that is in SvMap but not here, such as
                        // a routing gain or a feed label, takes the plain notify branch.
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxUnitSvIDs)SvId, out CommandHandler cmdHandler);
                        // A handler replaces the plain notify, so every handler must notify
                        // subscribers itself.
                        if (cmdHandler != null)
                            cmdHandler((StateVariableIDs.FxUnitSvIDs)SvId);
                        else
                            tmpSv.NotifySubscriber();
                        break;

                    // Pushed from the realtime Device
                    case Message.eMsgType.RealTimeData:
                        // Handled exactly like GetCommand: decode, then run the handler or notify.
                        // Only the local names differ.
                        DataMsg RTMsg = (DataMsg)message;
                        SvId = RTMsg.SvParamID;
                        SvMap.TryGetValue((StateVariableIDs.FxUnitSvIDs)SvId, out StateVars tSv);
                        DecodeMessage(RTMsg, tSv);
                        SvFunctionMap.TryGetValue((StateVariableIDs.FxUnitSvIDs)SvId, out CommandHandler rtHandler);

                        // A real-time update of the configuration ID therefore reapplies the whole
                        // routing, just as a get message would.
                        if (rtHandler != null)
                            rtHandler((StateVariableIDs.FxUnitSvIDs)SvId);
                        else
                            tSv.NotifySubscriber();

                        break;

                    default:
                        // Any value the base method returns is discarded here.
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception e)
            {

                // The first log line names the stored ID whatever threw: the lookup, the decode, a
                // handler or the driver. The second line carries the exception text that tells
                // these cases apart.
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                    string.Format("Can't find {0} SV in this object", (StateVariableIDs.FxUnitSvIDs)(SvId)),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(e.ToString(),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                // The stack is dumped after logging, and the exception is not rethrown, so the
                // caller sees a normal return.
                BaseObject.dumpStack();
            }

            return 0;
        }
        /// <summary>
        /// Returns null when the ID is not in SvMap, so callers must check the result. A failed
        /// lookup is logged.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            // An ID with no matching entry misses the map and leaves rVal null, with no exception.
            SvMap.TryGetValue((StateVariableIDs.FxUnitSvIDs)SvNumber, out StateVars rVal);
            // Only a null result is acted on here, and the value is returned whether it was found
            // or not.
            if (rVal == null)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                    string.Format("Can't find SV ", (StateVariableIDs.FxUnitSvIDs) SvNumber),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            return rVal;
        }

        /// <summary>
        /// Sends the first feed gain into the effect that this configuration feeds from the serial
        /// stage. Subscribers are told about the new gain even while the feed is disabled. In that
        /// case nothing is sent to the driver.
        /// </summary>
        public void Feed1_GainFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            // Notifies before the enable check, so subscribers see the gain even while it has no
            // effect on the sound.
            Feed1_GainSv.NotifySubscriber();
            // Compared with exactly 1, so any other value, including one written by a message,
            // counts as disabled.
            if (Feed1_EnabledSv.Data == 1)
            {
                // The stored routing picks the link. The cases match the labels that
                // IntermixRatiosSetup wrote when that routing was applied.
                switch ((FxConfigurations)FxUnitConfigurationSv.Data)
                {
                    // Which FeedFrom gain the first feed drives depends on the routing. In this
                    // case it is the reverb-to-delay feed.
                    case FxConfigurations.Serial_R_Parallel_D_M:
                        // Worked example: with the reverb-to-delay routing gains at Zero_dBs and
                        // feed 1 set to -6, both delay inputs from the reverb are sent as Zero_dBs
                        // plus -6. Feed 2's link keeps its own value.
                        DelayFeedFromReverbGainSv.Data = Feed1_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Serial_D_Parallel_R_M:
                        // Delay first: feed 1 drives the delay-to-reverb link.
                        ReverbFeedFromDelayGainSv.Data = Feed1_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Serial_M_Parallel_R_D:
                        // Modulation first: feed 1 drives the modulation-to-reverb link.
                        ReverbFeedFromModulationGainSv.Data = Feed1_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Parallel_R_D_Serial_M:
                        // Reverb and delay side by side: feed 1 drives reverb-to-modulation, and
                        // feed 2 drives delay-to-modulation.
                        ModulationFeedFromReverbGainSv.Data = Feed1_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Parallel_M_D_Serial_R:
                        // Reverb last: feed 1 drives the modulation-to-reverb link, which matches
                        // the Modulation Send label.
                        ReverbFeedFromModulationGainSv.Data = Feed1_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Parallel_R_M_Serial_D:
                        // Delay last: feed 1 drives the reverb-to-delay link.
                        DelayFeedFromReverbGainSv.Data = Feed1_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    // In any configuration without a mapped feed, all six feed gains go back to
                    // Zero_dBs. The input mixer gains are not sent again here, so the driver keeps
                    // whatever values it had from the last update.
                    default:

                        // Reached when the feed is enabled but the stored routing has no feed
                        // case, for example after a message sets the enable switch in a
                        // serial-only routing.
                        ReverbFeedFromDelayGainSv.Data = DspDriver.Zero_dBs;
                        ReverbFeedFromModulationGainSv.Data = DspDriver.Zero_dBs;
                        DelayFeedFromReverbGainSv.Data = DspDriver.Zero_dBs;
                        DelayFeedFromModulationGainSv.Data = DspDriver.Zero_dBs;
                        ModulationFeedFromDelayGainSv.Data = DspDriver.Zero_dBs;
                        ModulationFeedFromReverbGainSv.Data = DspDriver.Zero_dBs;
                        break;
                }
                // Runs after the switch so the driver sends the configuration with the gains just
                // written.
                UnitFxDriver.OutputUnitConfiguration();
            }
        }
        /// <summary>
        /// Same as Feed1_GainFunction, but for the second feed. For each configuration it drives
        /// the other FeedFrom gain.
        /// </summary>
        public void Feed2_GainFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            // Same order as feed 1: notify first, then act only when the switch equals 1.
            Feed2_GainSv.NotifySubscriber();
            if (Feed2_EnabledSv.Data == 1)
            {
                switch ((FxConfigurations)FxUnitConfigurationSv.Data)
                {
                    case FxConfigurations.Serial_R_Parallel_D_M:
                        // Reverb first: feed 2 drives reverb-to-modulation, the link named by the
                        // Modulation Send label.
                        ModulationFeedFromReverbGainSv.Data = Feed2_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Serial_D_Parallel_R_M:
                        // Delay first: feed 2 drives delay-to-modulation.
                        ModulationFeedFromDelayGainSv.Data = Feed2_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Serial_M_Parallel_R_D:
                        // Modulation first: feed 2 drives modulation-to-delay.
                        DelayFeedFromModulationGainSv.Data = Feed2_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Parallel_R_D_Serial_M:
                        // Modulation last: feed 2 drives delay-to-modulation.
                        ModulationFeedFromDelayGainSv.Data = Feed2_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Parallel_M_D_Serial_R:
                        // Reverb last: feed 2 drives delay-to-reverb.
                        ReverbFeedFromDelayGainSv.Data = Feed2_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    case FxConfigurations.Parallel_R_M_Serial_D:
                        // Delay last: feed 2 drives modulation-to-delay, which matches the
                        // Modulation Send label.
                        DelayFeedFromModulationGainSv.Data = Feed2_GainSv.Data;
                        UpdateInputMixerFeeds();
                        break;
                    default:
                        // The same full reset as in Feed1_GainFunction. The mix points are not
                        // resent, but the configuration below still is.
                        ReverbFeedFromDelayGainSv.Data = DspDriver.Zero_dBs;
                        ReverbFeedFromModulationGainSv.Data = DspDriver.Zero_dBs;
                        DelayFeedFromReverbGainSv.Data = DspDriver.Zero_dBs;
                        DelayFeedFromModulationGainSv.Data = DspDriver.Zero_dBs;
                        ModulationFeedFromDelayGainSv.Data = DspDriver.Zero_dBs;
                        ModulationFeedFromReverbGainSv.Data = DspDriver.Zero_dBs;
                        break;
                }
                // Sent after every branch, the reset one included, so the driver outputs the
                // configuration even when no mix point changed.
                UnitFxDriver.OutputUnitConfiguration();
            }
        }

        /// <summary>
        /// Sends the pan value to the driver exactly as stored, with no range check here.
        /// </summary>
        void FxOutPanFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            FxOutputPanSv.NotifySubscriber();
            // The driver receives the float Data directly, so whatever degree value a message
            // wrote is passed on.
            UnitFxDriver.AdjustMainOutputPan(FxOutputPanSv.Data);

        }

        /// <summary>
        /// Runs for messages on the output level ID and sends the gain to the driver unchanged.
        /// </summary>
        void FxOutputLevelFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            FxOutputLevelSv.NotifySubscriber();
            UnitFxDriver.AdjustMainOutputlevel(FxOutputLevelSv.Data);

        }

        /// <summary>
        /// Sends the stored switch value itself, so whatever number a message wrote reaches the
        /// driver.
        /// </summary>
        void FxOutputMuteFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            FxOutputMuteSv.NotifySubscriber();
            UnitFxDriver.MainOutputMute(FxOutputMuteSv.Data);
        }

        /// <summary>
        /// Sends the wet value to the driver exactly as stored. The default is 45.
        /// </summary>
        void FxPercentageWetFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            // Reached through SvFunctionMap under the FxPercentageigWetSv ID.
            FxPercentageWetSv.NotifySubscriber();
            UnitFxDriver.AdjustMainWetLevel(FxPercentageWetSv.Data);
        }

        /// <summary>
        /// Resends both input sides together, whichever one changed.
        /// </summary>
        void InputLevelFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            // Both sides are announced, even the one that didn't change, so subscribers receive
            // both sides on every change.
            InputLeftlevelSv.NotifySubscriber();
            InputRightlevelSv.NotifySubscriber();
            // Worked example: a message sets left to -6 while right holds Zero_dBs, so the pair
            // sent is -6 and Zero_dBs. One side is not copied onto the other.
            UnitFxDriver.AdjustInputGains(InputLeftlevelSv.Data, InputRightlevelSv.Data);
        }
        /// <summary>
        /// Sets both input sides to the same gain and sends them as a pair, which overrides any
        /// left-right difference.
        /// </summary>
        void AdjustInputLevels(float Gain)
        {
            // Both sides are overwritten before anything is sent. Worked example: with left at -3
            // and right at -9, a Gain of -12 leaves -12 on both, and the old difference is gone.
            InputLeftlevelSv.Data = Gain;
            InputRightlevelSv.Data = Gain;

            // Console trace of the values just stored, written before subscribers are notified.
            Console.WriteLine("AdjustInputLevels Level = L{0}-R{1}", InputLeftlevelSv.Data, InputRightlevelSv.Data);
            InputLeftlevelSv.NotifySubscriber();
            InputRightlevelSv.NotifySubscriber();
            // The same driver call as in InputLevelFunction, so the driver can't tell this pair
            // from one sent after a message.
            UnitFxDriver.AdjustInputGains(InputLeftlevelSv.Data, InputRightlevelSv.Data);
        }


        /// <summary>
        /// Called from message dispatch and also directly by FxUnitConfigurationFunction after each
        /// routing.
        /// </summary>
        void FxReverbMixLevelFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            FxReverbMixLevelSv.NotifySubscriber();
            UnitFxDriver.AdjustReverbMixLevel(FxReverbMixLevelSv.Data);

        }

        void FxDelayMixLevelFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            FxDelayMixLevelSv.NotifySubscriber();
            // Sends the delay mix level that a message or the last routing wrote.
            UnitFxDriver.AdjustdelayMixLevel(FxDelayMixLevelSv.Data);

        }

        /// <summary>
        /// Same pattern for the modulation mix level.
        /// </summary>
        void FxModulationMixLevelFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            FxModulationMixLevelSv.NotifySubscriber();
            UnitFxDriver.AdjustModulaionMixLevel(FxModulationMixLevelSv.Data);

        }


        /// <summary>
        /// The mute handlers send to the driver before notifying subscribers; the level handlers
        /// notify first.
        /// </summary>
        void FxReverbMuteFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            // Logs to the console before the driver call, so the trace appears even if the driver
            // throws.
            Console.WriteLine("FxReverbMuteFunction {0}", FxReverbMuteSv.Data);
            // Driver first, then subscribers. Subscribers are told only after the driver call
            // returns without throwing.
            UnitFxDriver.AdjustReverbMixMute(FxReverbMuteSv.Data);
            FxReverbMuteSv.NotifySubscriber();
        }

        /// <summary>
        /// Same order as the reverb mute: log, send, notify.
        /// </summary>
        void FxDelayMuteFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            Console.WriteLine("FxDelayMuteFunction {0}", FxDelayMuteSv.Data);
            UnitFxDriver.AdjustDelayMixMute(FxDelayMuteSv.Data);
            FxDelayMuteSv.NotifySubscriber();
        }

        /// <summary>
        /// Same order again for the modulation mute.
        /// </summary>
        void FxModulationMuteFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            Console.WriteLine("FxModulationMuteFunction {0}", FxModulationMuteSv.Data);
            UnitFxDriver.AdjustModulationMixMute(FxModulationMuteSv.Data);
            FxModulationMuteSv.NotifySubscriber();
        }

        /// <summary>
        /// Only notifies subscribers. Nothing in this class sends the mono input mode to the
        /// driver.
        /// </summary>
        void MonoInputModeFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            // Logged so a change shows on the console, since nothing else here reacts to it.
            Console.WriteLine("MonoInputModeFunction = {0}", MonoInputModeSv.Data);

            MonoInputModeSv.NotifySubscriber();
        }


        /// <summary>
        /// Sends all eighteen internal mix points. Each one is a routing gain plus an extra gain:
        /// the input mixer gain for main inputs, the FeedFrom gain for links between effects. For
        /// example, -6 plus -3 sends -9. Left and right links between effects share one FeedFrom
        /// gain.
        /// </summary>
        void UpdateInputMixerFeeds()
        {
            // Main input into the reverb. Worked example: Parallel_M_D leaves the routing at
            // TripleMix_dBs and sets the mixer to Min_dBs, so the value sent is TripleMix_dBs plus
            // Min_dBs, not the routing value alone.
            UnitFxDriver.setLeftMainInReverb(MainInputLeftReverbSv.Data + LeftReverbInputMixerSv.Data);
            // The right side adds RighReverbInputMixerSv, the right reverb mixer gain.
            UnitFxDriver.setRightMainInReverb(MainInputRightReverbSv.Data + RighReverbInputMixerSv.Data);
            // Both modulation-to-reverb sides add the same ReverbFeedFromModulationGainSv, so one
            // feed moves left and right together.
            UnitFxDriver.setLeftModulationToReverb(LeftModulationToReverbSv.Data + ReverbFeedFromModulationGainSv.Data);
            UnitFxDriver.setRightModulationToReverb(RightModulationToReverbSv.Data + ReverbFeedFromModulationGainSv.Data);
            // Delay-to-reverb links share ReverbFeedFromDelayGainSv.
            UnitFxDriver.setLeftDelayToReverb(LeftDelayToReverbSv.Data + ReverbFeedFromDelayGainSv.Data);
            UnitFxDriver.setRightDelayToReverb(RightDelayToReverbSv.Data + ReverbFeedFromDelayGainSv.Data);

            // Main input into the modulation. Each side adds its own mixer gain, which the mono
            // cases use to open one side only.
            UnitFxDriver.setLeftMainInModulation(MainInputLeftModulationSv.Data + LeftModulationInputMixerSv.Data);
            UnitFxDriver.setRightMainInModulation(MainInputRightModulationSv.Data + RightModulationInputMixerSv.Data);
            // Reverb-to-modulation links share ModulationFeedFromReverbGainSv.
            UnitFxDriver.setLeftReverbToModulation(LeftReverbToModulationSv.Data + ModulationFeedFromReverbGainSv.Data);
            UnitFxDriver.setRightReverbToModulation(RightReverbToModulationSv.Data + ModulationFeedFromReverbGainSv.Data);
            // Delay-to-modulation links share ModulationFeedFromDelayGainSv.
            UnitFxDriver.setLeftDelayToModulation(LeftDelayToModulationSv.Data + ModulationFeedFromDelayGainSv.Data);
            UnitFxDriver.setRightDelayToModulation(RightDelayToModulationSv.Data + ModulationFeedFromDelayGainSv.Data);

            // Main input into the delay. Mono_Delay_Right, for example, leaves the left sum at the
            // routing gain plus Min_dBs and the right sum at the routing gain plus Zero_dBs.
            UnitFxDriver.setLeftMainInDelay(MainInputLeftDelaySv.Data + LeftDelayInputMixerSv.Data);
            UnitFxDriver.setRightMainInDelay(MainInputRightDelaySv.Data + RightDelayInputMixerSv.Data);
            // Reverb-to-delay links share DelayFeedFromReverbGainSv.
            UnitFxDriver.setLeftReverbToDelay(LeftReverbToDelaySv.Data + DelayFeedFromReverbGainSv.Data);
            UnitFxDriver.setRightReverbToDelay(RightReverbToDelaySv.Data + DelayFeedFromReverbGainSv.Data);
            // Modulation-to-delay links share DelayFeedFromModulationGainSv. No sum here is
            // clamped, so the driver gets the raw total.
            UnitFxDriver.setLeftModulationToDelay(LeftModulationToDelaySv.Data + DelayFeedFromModulationGainSv.Data);
            UnitFxDriver.setRightModulationToDelay(RightModulationToDelaySv.Data + DelayFeedFromModulationGainSv.Data);

        }

        /// <summary>
        /// Applies a routing choice. First it resets the FeedFrom and input mixer gains, then the
        /// configuration routine writes the routing gains and the case sets the mix levels. After
        /// that it sends the mix points, notifies subscribers, sends the mix levels, and finally
        /// sends the configuration.
        /// </summary>
        void FxUnitConfigurationFunction(StateVariableIDs.FxUnitSvIDs SvId)
        {
            // Console trace of the routing value being applied.
            Console.WriteLine("FxUnitConfigurationFunction {0}", FxUnitConfigurationSv.Data);
            // Subscribers learn of the new routing before any gain is recomputed.
            FxUnitConfigurationSv.NotifySubscriber();

            // Reset feeds on Mode change
            ReverbFeedFromDelayGainSv.Data = DspDriver.Zero_dBs;
            ReverbFeedFromModulationGainSv.Data = DspDriver.Zero_dBs;
            DelayFeedFromReverbGainSv.Data = DspDriver.Zero_dBs;
            DelayFeedFromModulationGainSv.Data = DspDriver.Zero_dBs;
            ModulationFeedFromDelayGainSv.Data = DspDriver.Zero_dBs;
            ModulationFeedFromReverbGainSv.Data = DspDriver.Zero_dBs;

            // A value with no case below keeps the old routing gains and mix levels, but these
            // mixer and feed resets still apply.
            LeftModulationInputMixerSv.Data = DspDriver.Zero_dBs;
            RightModulationInputMixerSv.Data = DspDriver.Zero_dBs;
            LeftDelayInputMixerSv.Data = DspDriver.Zero_dBs;
            RightDelayInputMixerSv.Data = DspDriver.Zero_dBs;
            LeftReverbInputMixerSv.Data = DspDriver.Zero_dBs;
            RighReverbInputMixerSv.Data = DspDriver.Zero_dBs;




            // The three mix levels decide which effect outputs are heard. Serial routings open
            // only the last effect at Zero_dBs. Three-way parallel uses TripleMix_dBs on all three
            // and two-way parallel uses MonoMix_dBs on the two that are heard.
            switch ((FxConfigurations)FxUnitConfigurationSv.Data)
            {
                // Dummy closes all eighteen routing gains and all three mix levels, so no effect
                // reaches the output.
                case FxConfigurations.Dummy:
                    SetupUnitConfigurationDummy();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Single-effect cases open only that effect's main input and its mix level.
                case FxConfigurations.Delay_Only:
                    SetupUnitConfiguration_Delay();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Reverb_Only:
                    SetupUnitConfiguration_Reverb();
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Two-effect serial cases: the first effect takes the main input, its output feeds
                // the second, and only the second is heard.
                case FxConfigurations.Serial_D_M:
                    SetupUnitConfiguration_D_M();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                case FxConfigurations.Serial_M_D:
                    SetupUnitConfiguration_M_D();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Serial_R_M:
                    SetupUnitConfiguration_R_M();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                case FxConfigurations.Serial_M_R:
                    SetupUnitConfiguration_M_R();
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Serial_R_D:
                    SetupUnitConfiguration_R_D();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Serial_D_R:
                    SetupUnitConfiguration_D_R();
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Modulation_Only:
                    SetupUnitConfiguration_Modulation();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                // Three-effect serial cases chain all three effects, and only the last one's mix
                // level is open.
                case FxConfigurations.Serial_R_D_M:
                    SetupUnitConfigurationSerial_R_D_M();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                case FxConfigurations.Serial_R_M_D:
                    SetupUnitConfigurationSerial_R_M_D();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Serial_D_R_M:
                    SetupUnitConfigurationSerial_D_R_M();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                case FxConfigurations.Serial_D_M_R:
                    SetupUnitConfigurationSerial_D_M_R();
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Serial_M_R_D:
                    SetupUnitConfigurationSerial_M_R_D();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Serial_M_D_R:
                    SetupUnitConfigurationSerial_M_D_R();
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Three-way parallel: every effect takes the main input.
                case FxConfigurations.Parallel_R_D_M:
                    SetupUnitConfigurationParallel_R_D_M();
                    FxReverbMixLevelSv.Data = DspDriver.TripleMix_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.TripleMix_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.TripleMix_dBs;
                    break;
                // The two-way parallel cases reuse the three-way routing and close one effect with
                // its input mixer pair at Min_dBs. These writes must come after the setup call so
                // they are not overwritten.
                case FxConfigurations.Parallel_M_D:
                    // The reverb is closed at its input mixer and at its mix level. The routing
                    // gains written by SetupUnitConfigurationParallel_R_D_M stay as they are.
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    break;
                // Same pattern with the delay closed.
                case FxConfigurations.Parallel_M_R:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    break;
                // Same pattern with the modulation closed.
                case FxConfigurations.Parallel_R_D:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Cases with one serial stage followed by two parallel effects enable both feeds
                // in their routines, and the two effects that are heard share MonoMix_dBs.
                case FxConfigurations.Serial_R_Parallel_D_M:
                    SetupUnitConfigurationSerial_R_Parallel_D_M();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    break;
                case FxConfigurations.Serial_D_Parallel_R_M:
                    SetupUnitConfigurationSerial_D_Parallel_R_M();
                    FxReverbMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    break;
                case FxConfigurations.Serial_M_Parallel_R_D:
                    SetupUnitConfigurationSerial_M_Parallel_R_D();
                    FxReverbMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.MonoMix_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Cases with two parallel effects feeding a third open only the last effect's mix
                // level, at Zero_dBs.
                case FxConfigurations.Parallel_R_D_Serial_M:
                    SetupUnitConfigurationParallel_R_D_Serial_M();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                case FxConfigurations.Parallel_M_D_Serial_R:
                    SetupUnitConfigurationParallel_M_D_Serial_R();
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                case FxConfigurations.Parallel_R_M_Serial_D:
                    SetupUnitConfigurationParallel_R_M_Serial_D();
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // The mono cases also reuse the three-way routing. They open only the chosen input
                // side of each used effect, so a "Left" case feeds that effect from the left input
                // alone.
                case FxConfigurations.Mono_Modulation_Left:
                    // Only the left modulation mixer stays at Zero_dBs and the other five are at
                    // Min_dBs, so only the left input reaches the modulation. The mono cases don't
                    // read MonoInputModeSv.
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Zero_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                // Mirror of the left case: only the right modulation mixer is open.
                case FxConfigurations.Mono_Modulation_Right:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Zero_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                // Only the left delay mixer is open, and only the delay mix level is heard.
                case FxConfigurations.Mono_Delay_Left:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Zero_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Right-side version of the delay case.
                case FxConfigurations.Mono_Delay_Right:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Zero_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Only the left reverb mixer is open. Under it, the reverb routing gain is the
                // TripleMix_dBs written by the parallel routine.
                case FxConfigurations.Mono_Reverb_Left:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Zero_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Right-side version of the reverb case.
                case FxConfigurations.Mono_Reverb_Right:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Zero_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Two effects on separate sides: the modulation takes the left input and the delay
                // takes the right, and both mix levels are at Zero_dBs.
                case FxConfigurations.Mono_Modulation_Delay:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Zero_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Zero_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                // Modulation from the left input, reverb from the right.
                case FxConfigurations.Mono_Modulation_Reverb:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Zero_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Zero_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                // Delay from the left input, reverb from the right.
                case FxConfigurations.Mono_Delay_Reverb:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Zero_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Zero_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
                // Delay from the left input, modulation from the right.
                case FxConfigurations.Mono_Delay_Modulation:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Zero_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Zero_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Min_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                // Reverb from the left input, modulation from the right.
                case FxConfigurations.Mono_Reverb_Modulation:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Zero_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Zero_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Min_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Zero_dBs;
                    break;
                // Reverb from the left input, delay from the right.
                case FxConfigurations.Mono_Reverb_Delay:
                    SetupUnitConfigurationParallel_R_D_M();
                    LeftDelayInputMixerSv.Data = DspDriver.Min_dBs;
                    RightDelayInputMixerSv.Data = DspDriver.Zero_dBs;
                    LeftModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    RightModulationInputMixerSv.Data = DspDriver.Min_dBs;
                    LeftReverbInputMixerSv.Data = DspDriver.Zero_dBs;
                    RighReverbInputMixerSv.Data = DspDriver.Min_dBs;
                    FxReverbMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxDelayMixLevelSv.Data = DspDriver.Zero_dBs;
                    FxModulationMixLevelSv.Data = DspDriver.Min_dBs;
                    break;
            }

            // Sends the gains only after the switch has written both the routing gains and the
            // mixer overrides.
            UpdateInputMixerFeeds();

            // The eighteen routing variables are announced after the driver has their sums.
            // Subscribers get the routing values, not the sums, and the six input mixer gains set
            // above are not announced here.
            MainInputLeftReverbSv.NotifySubscriber();
            MainInputRightReverbSv.NotifySubscriber();
            LeftModulationToReverbSv.NotifySubscriber();
            RightModulationToReverbSv.NotifySubscriber();
            LeftDelayToReverbSv.NotifySubscriber();
            RightDelayToReverbSv.NotifySubscriber();

            MainInputLeftModulationSv.NotifySubscriber();
            MainInputRightModulationSv.NotifySubscriber();
            LeftReverbToModulationSv.NotifySubscriber();
            RightReverbToModulationSv.NotifySubscriber();
            LeftDelayToModulationSv.NotifySubscriber();
            RightDelayToModulationSv.NotifySubscriber();

            MainInputLeftDelaySv.NotifySubscriber();
            MainInputRightDelaySv.NotifySubscriber();
            LeftReverbToDelaySv.NotifySubscriber();
            RightReverbToDelaySv.NotifySubscriber();
            LeftModulationToDelaySv.NotifySubscriber();
            RightModulationToDelaySv.NotifySubscriber();


            // Calling the handlers rather than the driver directly also notifies subscribers of
            // the mix levels that the switch just set.
            FxReverbMixLevelFunction(StateVariableIDs.FxUnitSvIDs.FxReverbMixLevelSv);
            FxDelayMixLevelFunction(StateVariableIDs.FxUnitSvIDs.FxDelayMixLevelSv);
            FxModulationMixLevelFunction(StateVariableIDs.FxUnitSvIDs.FxModulationMixLevelSv);


            // Runs last, after every gain has been sent.
            UnitFxDriver.OutputUnitConfiguration();
        }

        /// <summary>
        /// Only the modulation and delay processors are recalculated here; the reverb is not.
        /// </summary>
        public void Calculate()
        {
            ModulationFX.Calculate();
            DelayFx.Calculate();
        }

        #region Configuration Routines

        /// <summary>
        /// Each routine writes every routing gain from its own fixed values. Zero_dBs opens a path
        /// and Min_DSP_dBs closes it, so nothing carries over from the previous routing. Each
        /// routine first calls IntermixRatiosSetup, which also resets the feeds. This one runs
        /// delay into modulation: the main input reaches only the delay, and the delay feeds the
        /// modulation.
        /// </summary>
        void SetupUnitConfiguration_D_M()
        {
            // Both feeds are disabled and their labels blank, since a serial routing with no split
            // has no feed to adjust.
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            // The modulation takes no main input here; its only source is the delay links opened
            // below.
            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            // Delay-to-modulation opens at Zero_dBs. With no feed enabled, its FeedFrom gain stays
            // at Zero_dBs and is added unchanged.
            LeftDelayToModulationSv.Data = DspDriver.Zero_dBs;
            RightDelayToModulationSv.Data = DspDriver.Zero_dBs;


            // The delay is the only effect fed from the main input.
            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;


        }

        void SetupUnitConfiguration_M_D()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            // The modulation takes the main input on both sides.
            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;


            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            // The modulation's output feeds the delay on both sides.
            LeftModulationToDelaySv.Data = DspDriver.Zero_dBs;
            RightModulationToDelaySv.Data = DspDriver.Zero_dBs;
        }

        /// <summary>
        /// Reverb into modulation.
        /// </summary>
        void SetupUnitConfiguration_R_M()
        {
            IntermixRatiosSetup(0, 0, "", "");
            // Routings that take the main input into the reverb use TripleMix_dBs rather than
            // Zero_dBs on that path.
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            // The reverb's output drives the modulation at Zero_dBs.
            LeftReverbToModulationSv.Data = DspDriver.Zero_dBs;
            RightReverbToModulationSv.Data = DspDriver.Zero_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;


            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Modulation into reverb: the main input goes to the modulation, and the modulation feeds
        /// the reverb, which takes no main input.
        /// </summary>
        void SetupUnitConfiguration_M_R()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            // The modulation feeds the reverb on both sides.
            LeftModulationToReverbSv.Data = DspDriver.Zero_dBs;
            RightModulationToReverbSv.Data = DspDriver.Zero_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;


            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
        }

        /// <summary>
        /// Reverb into delay, with the reverb's main input at TripleMix_dBs.
        /// </summary>
        void SetupUnitConfiguration_R_D()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;


            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            // The reverb's output feeds the delay.
            LeftReverbToDelaySv.Data = DspDriver.Zero_dBs;
            RightReverbToDelaySv.Data = DspDriver.Zero_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
        }

        /// <summary>
        /// Delay into reverb. The reverb takes no main input in this routing, so its TripleMix_dBs
        /// path stays closed.
        /// </summary>
        void SetupUnitConfiguration_D_R()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            // The delay's output feeds the reverb.
            LeftDelayToReverbSv.Data = DspDriver.Zero_dBs;
            RightDelayToReverbSv.Data = DspDriver.Zero_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;


            // The delay takes the main input.
            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
        }

        /// <summary>
        /// Sends the unit's stored values and then a fixed routing, and only then the defaults of
        /// the three processors.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            // Input, output level, pan and wet values go out first, as stored. Mute, solo and the
            // mono mode are not sent in this sequence.
            UnitFxDriver.AdjustInputGains(InputLeftlevelSv.Data, InputRightlevelSv.Data);
            UnitFxDriver.AdjustMainOutputlevel(FxOutputLevelSv.Data);
            UnitFxDriver.AdjustMainOutputPan(FxOutputPanSv.Data);
            UnitFxDriver.AdjustMainWetLevel(FxPercentageWetSv.Data);

            // Sets the configuration to 3 and applies it, replacing the constructor's 13. The mix
            // levels that this step sets are then sent again just below.
            FxUnitConfigurationSv.Data = 3;
            FxUnitConfigurationFunction(StateVariableIDs.FxUnitSvIDs.FxUnitConfigurationSv);
            // These three repeat values that the mix level handlers sent during the configuration
            // step just above.
            UnitFxDriver.AdjustReverbMixLevel(FxReverbMixLevelSv.Data);
            UnitFxDriver.AdjustdelayMixLevel(FxDelayMixLevelSv.Data);
            UnitFxDriver.AdjustModulaionMixLevel(FxModulationMixLevelSv.Data);

            // Processor defaults follow the unit's own values, in the order delay, modulation,
            // reverb, which differs from the order the processors were built in.
            DelayFx.OutputDefaultValuestoDSP();
            ModulationFX.OutputDefaultValuestoDSP();
            ReverbFX.OutputDefaultValuestoDSP();


        }

        /// <summary>
        /// Zero_dBs on both feed gains means a feed adds nothing until it is changed. Enable 1 lets
        /// the feed handlers write FeedFrom gains; 0 makes them notify subscribers only. The labels
        /// tell subscribers what each feed drives.
        /// </summary>
        void IntermixRatiosSetup(byte Feed1Enable, byte Feed2Enable, string Feed1String, string Feed2String)
        {
            // The feed gains are written straight to Data, not through their handlers, so no
            // FeedFrom gain is touched and nothing is sent to the driver here.
            Feed1_GainSv.Data = DspDriver.Zero_dBs;
            Feed2_GainSv.Data = DspDriver.Zero_dBs;

            // Every caller passes 0 or 1.
            Feed1_EnabledSv.Data = Feed1Enable;
            Feed2_EnabledSv.Data = Feed2Enable;
            // Labels are stored as given. The feed handlers don't read them; they go by the
            // routing value instead.
            Feed1_StringSv.Data = Feed1String;
            Feed2_StringSv.Data = Feed2String;

            // Every feed value is written before any is announced, so each notification already
            // finds the full new set.
            Feed1_EnabledSv.NotifySubscriber();
            Feed2_EnabledSv.NotifySubscriber();
            Feed1_StringSv.NotifySubscriber();
            Feed2_StringSv.NotifySubscriber();
            Feed1_GainSv.NotifySubscriber();
            Feed2_GainSv.NotifySubscriber();

        }
        /// <summary>
        /// Writes Min_DSP_dBs into every routing gain.
        /// </summary>
        void SetupUnitConfigurationDummy()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;


        }

        /// <summary>
        /// Only the delay's main input is open.
        /// </summary>
        void SetupUnitConfiguration_Delay()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }
        /// <summary>
        /// Only the reverb's main input is open, at TripleMix_dBs.
        /// </summary>
        void SetupUnitConfiguration_Reverb()
        {
            IntermixRatiosSetup(0, 0, "", "");
            // The same TripleMix_dBs reverb input is used by every routing in which the reverb
            // takes the main input.
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Only the modulation's main input is open.
        /// </summary>
        void SetupUnitConfiguration_Modulation()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// All three main inputs open and all links closed. The two-way parallel and mono cases
        /// also start from this routine and then change the input mixer gains.
        /// </summary>
        void SetupUnitConfigurationParallel_R_D_M()
        {
            IntermixRatiosSetup(0, 0, "", "");
            // The reverb's main input uses TripleMix_dBs, while delay and modulation use Zero_dBs.
            // The mix levels that the caller sets are separate from these.
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            // Modulation main input at Zero_dBs. In the mono cases each side is then opened or
            // closed by its input mixer gain.
            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            // Delay main input at Zero_dBs.
            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Reverb, then delay, then modulation: the reverb takes the main input, the reverb feeds
        /// the delay, and the delay feeds the modulation.
        /// </summary>
        void SetupUnitConfigurationSerial_R_D_M()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Zero_dBs;
            RightDelayToModulationSv.Data = DspDriver.Zero_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Zero_dBs;
            RightReverbToDelaySv.Data = DspDriver.Zero_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Reverb, then modulation, then delay.
        /// </summary>
        void SetupUnitConfigurationSerial_R_M_D()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Zero_dBs;
            RightReverbToModulationSv.Data = DspDriver.Zero_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Zero_dBs;
            RightModulationToDelaySv.Data = DspDriver.Zero_dBs;

        }

        /// <summary>
        /// Delay, then reverb, then modulation.
        /// </summary>
        void SetupUnitConfigurationSerial_D_R_M()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Zero_dBs;
            RightDelayToReverbSv.Data = DspDriver.Zero_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Zero_dBs;
            RightReverbToModulationSv.Data = DspDriver.Zero_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Delay, then modulation, then reverb.
        /// </summary>
        void SetupUnitConfigurationSerial_D_M_R()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Zero_dBs;
            RightModulationToReverbSv.Data = DspDriver.Zero_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Zero_dBs;
            RightDelayToModulationSv.Data = DspDriver.Zero_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Modulation, then reverb, then delay.
        /// </summary>
        void SetupUnitConfigurationSerial_M_R_D()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Zero_dBs;
            RightModulationToReverbSv.Data = DspDriver.Zero_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Zero_dBs;
            RightReverbToDelaySv.Data = DspDriver.Zero_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Modulation, then delay, then reverb.
        /// </summary>
        void SetupUnitConfigurationSerial_M_D_R()
        {
            IntermixRatiosSetup(0, 0, "", "");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Zero_dBs;
            RightDelayToReverbSv.Data = DspDriver.Zero_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Zero_dBs;
            RightModulationToDelaySv.Data = DspDriver.Zero_dBs;

        }

        /// <summary>
        /// Reverb first, then delay and modulation side by side. Feed 1 drives reverb-to-delay and
        /// feed 2 drives reverb-to-modulation, to match the "Delay Send" and "Modulation Send"
        /// labels.
        /// </summary>
        void SetupUnitConfigurationSerial_R_Parallel_D_M()
        {
            // Enables both feeds. FxUnitConfigurationFunction has already reset the FeedFrom gains
            // to Zero_dBs, so both links start at their routing value.
            IntermixRatiosSetup(1, 1, "Delay Send", "Modulation Send");
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Zero_dBs;
            RightReverbToModulationSv.Data = DspDriver.Zero_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Zero_dBs;
            RightReverbToDelaySv.Data = DspDriver.Zero_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Delay first, then reverb and modulation side by side, each fed from the delay.
        /// </summary>
        void SetupUnitConfigurationSerial_D_Parallel_R_M()
        {
            // Feed 1 drives delay-to-reverb and feed 2 drives delay-to-modulation, to match these
            // labels.
            IntermixRatiosSetup(1, 1, "Reverb Send", "Modulation Send");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Zero_dBs;
            RightDelayToReverbSv.Data = DspDriver.Zero_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Zero_dBs;
            RightDelayToModulationSv.Data = DspDriver.Zero_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;

        }

        /// <summary>
        /// Modulation first, then reverb and delay side by side, each fed from the modulation.
        /// </summary>
        void SetupUnitConfigurationSerial_M_Parallel_R_D()
        {
            // Feed 1 drives modulation-to-reverb and feed 2 drives modulation-to-delay.
            IntermixRatiosSetup(1, 1, "Reverb Send", "Delay Send");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Zero_dBs;
            RightModulationToReverbSv.Data = DspDriver.Zero_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Zero_dBs;
            RightModulationToDelaySv.Data = DspDriver.Zero_dBs;

        }

        /// <summary>
        /// Reverb and delay side by side, both feeding the modulation. The feeds drive the
        /// modulation's reverb and delay links.
        /// </summary>
        void SetupUnitConfigurationParallel_R_D_Serial_M()
        {
            // Feed 1 drives reverb-to-modulation and feed 2 drives delay-to-modulation.
            IntermixRatiosSetup(1, 1, "Reverb Send", "Delay Send");
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightModulationSv.Data = DspDriver.Min_DSP_dBs;
            // The reverb and the delay both feed the modulation, which takes no main input.
            LeftReverbToModulationSv.Data = DspDriver.Zero_dBs;
            RightReverbToModulationSv.Data = DspDriver.Zero_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Zero_dBs;
            RightDelayToModulationSv.Data = DspDriver.Zero_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
        }

        /// <summary>
        /// The labels name the sources: Feed1_GainFunction maps feed 1 to the
        /// modulation-to-reverb gain and feed 2 to the delay-to-reverb gain.
        /// </summary>
        void SetupUnitConfigurationParallel_M_D_Serial_R()
        {
            IntermixRatiosSetup(1, 1, "Modulation Send", "Delay Send");
            MainInputLeftReverbSv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightReverbSv.Data = DspDriver.Min_DSP_dBs;
            // The reverb is fed by both the modulation and the delay and takes no main input.
            LeftModulationToReverbSv.Data = DspDriver.Zero_dBs;
            RightModulationToReverbSv.Data = DspDriver.Zero_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Zero_dBs;
            RightDelayToReverbSv.Data = DspDriver.Zero_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Zero_dBs;
            MainInputRightDelaySv.Data = DspDriver.Zero_dBs;
            LeftReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToDelaySv.Data = DspDriver.Min_DSP_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToDelaySv.Data = DspDriver.Min_DSP_dBs;
        }

        /// <summary>
        /// Reverb and modulation side by side, both feeding the delay.
        /// </summary>
        void SetupUnitConfigurationParallel_R_M_Serial_D()
        {
            // Feed 1 drives reverb-to-delay and feed 2 drives modulation-to-delay.
            IntermixRatiosSetup(1, 1, "Reverb Send", "Modulation Send");
            MainInputLeftReverbSv.Data = DspDriver.TripleMix_dBs;
            MainInputRightReverbSv.Data = DspDriver.TripleMix_dBs;
            LeftModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightModulationToReverbSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToReverbSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftModulationSv.Data = DspDriver.Zero_dBs;
            MainInputRightModulationSv.Data = DspDriver.Zero_dBs;
            LeftReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightReverbToModulationSv.Data = DspDriver.Min_DSP_dBs;
            LeftDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;
            RightDelayToModulationSv.Data = DspDriver.Min_DSP_dBs;

            MainInputLeftDelaySv.Data = DspDriver.Min_DSP_dBs;
            MainInputRightDelaySv.Data = DspDriver.Min_DSP_dBs;
            // Reverb-to-delay and modulation-to-delay are both open, so the delay receives the sum
            // of two sources.
            LeftReverbToDelaySv.Data = DspDriver.Zero_dBs;
            RightReverbToDelaySv.Data = DspDriver.Zero_dBs;
            LeftModulationToDelaySv.Data = DspDriver.Zero_dBs;
            RightModulationToDelaySv.Data = DspDriver.Zero_dBs;

        }
        #endregion

        /// <summary>
        /// Resets only variables in SvMap that are marked DefaultsResetable, and passes each one on
        /// by its ID. The FeedFrom gains and the routing stay as they are.
        /// </summary>
        public override void restoreDefaultValues()
        {
            // Console trace with the base Name.
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (KeyValuePair<StateVariableIDs.FxUnitSvIDs, StateVars> pair in SvMap)
            {
                StateVars sTmp = pair.Value;
                // Variables not marked resettable keep their current value and are not passed on.
                if (sTmp.DefaultsResetable)
                {
                    // Data is restored from the variable's stored default before the base method
                    // gets the ID, so it receives the restored value.
                    sTmp.CopyFromDefault();
                    // The enum key is cast back to UInt16, the same numeric form of the ID that
                    // messages carry.
                    ProcessRestoreDefaultValues((UInt16)pair.Key, sTmp);
                }
            }
        }
    }
}
