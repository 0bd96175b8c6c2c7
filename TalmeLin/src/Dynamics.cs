/*
 * Holds the state variables of one channel's dynamics section (one EQ band, a gate and a
 * compressor) and forwards their values to a DynamicsDspDriver. The owning channel calls
 * addSvToMap and addEqSvToFunctionMap with its own id-keyed dictionaries, so that each id maps
 * both to a state variable held here and to the handler that reacts to it. Each handler reads the
 * variable's current Data, sends it or a bypass value to the driver, and then calls
 * NotifySubscriber. Input channels use ids 85–108 plus reset ids 109–132, while output channels
 * use 65–79 plus reset ids 80–94, with no gate and no gain-reduction entry.
 * OutputDefaultValuestoDSP pushes the whole current state at once and applies the same gate and
 * compressor in/out rules as the handlers.
 */
namespace TalmeLin
{
    using System.Collections.Generic;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariablesIds;
    class Dynamics
    {
        #region Declarations  
        /// <summary>
        /// Stored gain of the EQ band, sent with EqGain.
        /// </summary>
        StateVarsGain Chain_CutBoostSV;
        StateVarsFreq Chain_FreqSV;
        StateVarsSwitch Chain_HIGH_ShelfSV;
        StateVarsSwitch Chain_InOutSV;
        StateVarsQ Chain_QSV;
        StateVarsSwitch Chain_ShelfSV;
        StateVarsTime Compressor_AttackTimeSV;
        StateVarsTime Compressor_CompHoldTimeSV;
        /// <summary>
        /// Only notified and never sent to the driver; it is registered for input channels only (id
        /// 108).
        /// </summary>
        StateVarsGain Compressor_GainReduction;
        StateVarsSwitch Compressor_InOutSV;
        /// <summary>
        /// Sent to the driver inverted: a switch value of 0 sends 1 and any other value sends 0.
        /// </summary>
        StateVarsSwitch Compressor_VintageSV;
        StateVarsGain Compressor_MakeUpGainSV;
        StateVarsRatio Compressor_RatioSV;
        StateVarsTime Compressor_ReleaseTimeSV;
        StateVarsSwitch Compressor_RMSSV;
        StateVarsGain Compressor_ThresholdLevelSV;
        /// <summary>
        /// Receives every DSP update made here. Its module id is taken from parent in the
        /// constructor and can be replaced later through SetModuleID.
        /// </summary>
        DynamicsDspDriver DynamicsDriver;
        StateVarsTime Gate_AttackTimeSV;
        StateVarsGain Gate_Depth;
        /// <summary>
        /// Only notified by its handler and never sent to the driver.
        /// </summary>
        StateVarsSwitch Gate_GateState;
        StateVarsTime Gate_HoldTimeSV;
        StateVarsSwitch Gate_InOutSV;
        StateVarsTime Gate_ReleaseTimeSV;
        StateVarsSwitch Gate_RMSSV;
        StateVarsGain Gate_Threshold;
        /// <summary>
        /// Owning channel. Reset_DynamicsVariable uses its runtime type to choose the id offset,
        /// and its getSV and Handle to find and report the variable being reset.
        /// </summary>
        AudioObject parent;
        ushort SvBase;
        /// <summary>
        /// A single shared instance is registered under every reset id in the state-variable map,
        /// so all of those ids resolve to the same object.
        /// </summary>
        StateVarsSwitch ResetSv; 

        #endregion

        #region Constructor
        /// <summary>
        /// Builds every state variable with its own starting argument and creates the driver. The
        /// handlers read these fields directly, so they must exist before either map method or
        /// OutputDefaultValuestoDSP is called.
        /// </summary>
        public Dynamics(AudioObject p, ushort SvOffset)
        {
            parent = p;
            SvBase = SvOffset;

            // Initial arguments include frequency 80, Q 1, gate threshold -20 and depth -30, and
            // compressor attack 50 and ratio 2. Chain_FreqSV is the only variable built with true
            // as its second argument.
            Chain_FreqSV = new StateVarsFreq(80, true, false);
            Chain_CutBoostSV = new StateVarsGain(0, false, false);
            Chain_QSV = new StateVarsQ(1, false, false);
            Chain_InOutSV = new StateVarsSwitch(0, false, false);
            Chain_ShelfSV = new StateVarsSwitch(0, false, false);
            Chain_HIGH_ShelfSV = new StateVarsSwitch(0, false, false);
            Gate_RMSSV = new StateVarsSwitch(0, false, false);
            Gate_InOutSV = new StateVarsSwitch(0, false, false);
            Gate_AttackTimeSV = new StateVarsTime(9, false, false);
            Gate_ReleaseTimeSV = new StateVarsTime(100, false, false);
            Gate_HoldTimeSV = new StateVarsTime(100, false, false);
            Gate_GateState = new StateVarsSwitch(0, false, false);
            Gate_Threshold = new StateVarsGain(-20, false, false);
            Gate_Depth = new StateVarsGain(-30, false, false);
            Compressor_RMSSV = new StateVarsSwitch(0, false, false);
            Compressor_InOutSV = new StateVarsSwitch(0, false, false);
            Compressor_ThresholdLevelSV = new StateVarsGain(0, false, false);
            Compressor_AttackTimeSV = new StateVarsTime(50, false, false);
            Compressor_RatioSV = new StateVarsRatio(2, false, false);
            Compressor_VintageSV = new StateVarsSwitch(0, false, false);
            Compressor_CompHoldTimeSV = new StateVarsTime(2, false, false);
            Compressor_ReleaseTimeSV = new StateVarsTime(100, false, false);
            Compressor_MakeUpGainSV = new StateVarsGain(0, false, false);
            Compressor_GainReduction = new StateVarsGain(0, false, false);

            // Placeholder that the reset ids point to in the state-variable map. The reset handler
            // itself works on the target variable found through parent.
            ResetSv = new StateVarsSwitch(0, false, false);

            DynamicsDriver = new DynamicsDspDriver();
            // p is dereferenced here, so a null parent fails during construction.
            DynamicsDriver.SetModuleID(parent.ModuleID);
        }
        #endregion

        #region Functions

        /// <summary>
        /// Registers the input-channel handlers through the indexer, so an existing entry for any
        /// of these ids is overwritten rather than rejected, and a second call is harmless. The ids
        /// must stay in step with addSvToMap, because each handler reads its variable from a field
        /// and not from the map.
        /// </summary>
        public void addEqSvToFunctionMap(Dictionary<StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {

            // Order of ids: EQ band 85–90, gate 91–98, compressor 99–108.
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)85] = new InputChannel.CommandHandler(ChainFreqChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)86] = new InputChannel.CommandHandler(ChainGainChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)87] = new InputChannel.CommandHandler(ChainQChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)88] = new InputChannel.CommandHandler(ChainInOutChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)89] = new InputChannel.CommandHandler(ChainShelfChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)90] = new InputChannel.CommandHandler(ChainHighShelfChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)91] = new InputChannel.CommandHandler(Gate_RMSChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)92] = new InputChannel.CommandHandler(Gate_InOutChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)93] = new InputChannel.CommandHandler(Gate_AttackTimeChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)94] = new InputChannel.CommandHandler(Gate_ReleaseTimeChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)95] = new InputChannel.CommandHandler(Gate_HoldTimeChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)96] = new InputChannel.CommandHandler(Gate_GateStateChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)97] = new InputChannel.CommandHandler(Gate_ThresholdChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)98] = new InputChannel.CommandHandler(Gate_DepthChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)99] = new InputChannel.CommandHandler(Compressor_RMSChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)100] = new InputChannel.CommandHandler(Compressor_InOutChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)101] = new InputChannel.CommandHandler(Compressor_ThresholdLevelChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)102] = new InputChannel.CommandHandler(Compressor_AttackTimeChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)103] = new InputChannel.CommandHandler(Compressor_RatioChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)104] = new InputChannel.CommandHandler(Compressor_VintageChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)105] = new InputChannel.CommandHandler(Compressor_CompHoldTimeChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)106] = new InputChannel.CommandHandler(Compressor_ReleaseTimeChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)107] = new InputChannel.CommandHandler(Compressor_MakeUpGainChanged);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)108] = new InputChannel.CommandHandler(Compressor_GainReductionChanged);
            #region Resest Variable Handler
            // Each reset id is the target variable's id plus 24. For example, 112 resets 88
            // (Chain_InOutSV). Reset_DynamicsVariable undoes this offset, so both ranges must keep
            // the same length and order.
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(109)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(110)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(111)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(112)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(113)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(114)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(115)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(116)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(117)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(118)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(119)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(120)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(121)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(122)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(123)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(124)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(125)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(126)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(127)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(128)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(129)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(130)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(131)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.InputChannelSvIds)(132)] = new InputChannel.CommandHandler(Reset_DynamicsVariable);
            #endregion
        }

        /// <summary>
        /// Output-channel counterpart. Ids 65–79 cover the EQ band and the compressor only, with no
        /// gate handlers and no gain-reduction handler. Entries are overwritten in the same way.
        /// </summary>
        public void addEqSvToFunctionMap(Dictionary<StateVariableIDs.OutputChannelSvIds, OutputChannel.CommandHandler> SvFunctionMap)
        {


            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)65] = new OutputChannel.CommandHandler(ChainFreqChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)66] = new OutputChannel.CommandHandler(ChainGainChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)67] = new OutputChannel.CommandHandler(ChainQChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)68] = new OutputChannel.CommandHandler(ChainInOutChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)69] = new OutputChannel.CommandHandler(ChainShelfChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)70] = new OutputChannel.CommandHandler(ChainHighShelfChanged);
            // Compressor ids here start at 71, directly after the EQ band, because the output
            // channel has no gate block.
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)71] = new OutputChannel.CommandHandler(Compressor_RMSChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)72] = new OutputChannel.CommandHandler(Compressor_InOutChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)73] = new OutputChannel.CommandHandler(Compressor_ThresholdLevelChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)74] = new OutputChannel.CommandHandler(Compressor_AttackTimeChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)75] = new OutputChannel.CommandHandler(Compressor_RatioChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)76] = new OutputChannel.CommandHandler(Compressor_VintageChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)77] = new OutputChannel.CommandHandler(Compressor_CompHoldTimeChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)78] = new OutputChannel.CommandHandler(Compressor_ReleaseTimeChanged);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)79] = new OutputChannel.CommandHandler(Compressor_MakeUpGainChanged);
            #region Resest Variable Handler
            // Each reset id is the target id plus 15. For example, 83 resets 68 (Chain_InOutSV).
            // There are 15 reset ids for the 15 variables 65–79.
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(80)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(81)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(82)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(83)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(84)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(85)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(86)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(87)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(88)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(89)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(90)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(91)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(92)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(93)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            SvFunctionMap[(StateVariableIDs.OutputChannelSvIds)(94)] = new OutputChannel.CommandHandler(Reset_DynamicsVariable);
            #endregion
        }

        /// <summary>
        /// Uses Dictionary.Add, so an ArgumentException is thrown if any of these ids is already
        /// present. Call it only once per dictionary. The ids must match the ones that
        /// addEqSvToFunctionMap uses for the same variables.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> MapforSV)
        {
            // Same id order as the handler map: EQ band 85–90, gate 91–98, compressor 99–108.
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)85, Chain_FreqSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)86, Chain_CutBoostSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)87, Chain_QSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)88, Chain_InOutSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)89, Chain_ShelfSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)90, Chain_HIGH_ShelfSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)91, Gate_RMSSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)92, Gate_InOutSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)93, Gate_AttackTimeSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)94, Gate_ReleaseTimeSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)95, Gate_HoldTimeSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)96, Gate_GateState);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)97, Gate_Threshold);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)98, Gate_Depth);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)99, Compressor_RMSSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)100, Compressor_InOutSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)101, Compressor_ThresholdLevelSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)102, Compressor_AttackTimeSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)103, Compressor_RatioSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)104, Compressor_VintageSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)105, Compressor_CompHoldTimeSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)106, Compressor_ReleaseTimeSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)107, Compressor_MakeUpGainSV);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)108, Compressor_GainReduction);
            #region Reset SV
            // All 24 reset ids point at the one ResetSv object.
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)109, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)110, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)111, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)112, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)113, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)114, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)115, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)116, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)117, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)118, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)119, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)120, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)121, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)122, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)123, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)124, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)125, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)126, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)127, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)128, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)129, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)130, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)131, ResetSv);
            MapforSV.Add((StateVariableIDs.InputChannelSvIds)132, ResetSv);
            #endregion
        }

        /// <summary>
        /// Output-channel counterpart with ids 65–79 plus reset ids 80–94. Add throws here too if
        /// an id is already present.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.OutputChannelSvIds, StateVars> MapforSV)
        {
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)65, Chain_FreqSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)66, Chain_CutBoostSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)67, Chain_QSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)68, Chain_InOutSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)69, Chain_ShelfSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)70, Chain_HIGH_ShelfSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)71, Compressor_RMSSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)72, Compressor_InOutSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)73, Compressor_ThresholdLevelSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)74, Compressor_AttackTimeSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)75, Compressor_RatioSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)76, Compressor_VintageSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)77, Compressor_CompHoldTimeSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)78, Compressor_ReleaseTimeSV);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)79, Compressor_MakeUpGainSV);
            #region Reset SV
            // All 15 reset ids point at the one ResetSv object.
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(80), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(81), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(82), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(83), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(84), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(85), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(86), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(87), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(88), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(89), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(90), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(91), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(92), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(93), ResetSv);
            MapforSV.Add((StateVariableIDs.OutputChannelSvIds)(94), ResetSv);
            #endregion
        }

        /// <summary>
        /// Sends the current Data of every variable that has a driver setter, in a fixed order. The
        /// RMS switches, compressor hold time, vintage, gate state and gain reduction are not sent
        /// here. Gate and compressor values follow their in/out switches in the same way as
        /// Gate_InOutChanged and Compressor_InOutChanged.
        /// </summary>
        public void OutputDefaultValuestoDSP()
        {
            DynamicsDriver.EqFreqChange(Chain_FreqSV.Data);
            DynamicsDriver.EqGain(Chain_CutBoostSV.Data);
            DynamicsDriver.EqHighShelfChange(Chain_HIGH_ShelfSV.Data);
            DynamicsDriver.EqIn(Chain_InOutSV.Data);
            // Q is sent here whatever the shelf switch holds, whereas ChainQChanged sends it only
            // while shelf is 0.
            DynamicsDriver.EqQChange(Chain_QSV.Data);
            DynamicsDriver.EqShelfChange(Chain_ShelfSV.Data);
            DynamicsDriver.GateAttackChange(Gate_AttackTimeSV.Data);
            DynamicsDriver.GateHoldChange(Gate_HoldTimeSV.Data);
            DynamicsDriver.GateReleaseChange(Gate_ReleaseTimeSV.Data);
            // The in/out branch below repeats the depth call and comes last, so the driver ends up
            // with the in/out-dependent depth.
            DynamicsDriver.GateDepthChange(Gate_Depth.Data);
            // Any value other than 0 counts as in.
            if (Gate_InOutSV.Data == 0)   // Gate In/Out             
            {
                // Bypass: a fixed threshold of -460 and depth 0 are sent, while the stored
                // threshold and depth stay unchanged in their variables.
                DynamicsDriver.GateThresholdChange((float)-460.00);
                DynamicsDriver.GateDepthChange((float)0.0);
            }
            else
            {
                DynamicsDriver.GateThresholdChange(Gate_Threshold.Data);
                DynamicsDriver.GateDepthChange(Gate_Depth.Data);
            }
            if (Compressor_InOutSV.Data == 0)    // Compressor In/Out
            {
                // Bypass sends threshold 0 and ratio 1; at a 1:1 ratio the compressor applies no
                // gain change.
                DynamicsDriver.CompThresholdChange((float)0.0);
                DynamicsDriver.CompRatioChange((float)1.0);
            }
            else
            {
                DynamicsDriver.CompThresholdChange(Compressor_ThresholdLevelSV.Data);
                DynamicsDriver.CompRatioChange(Compressor_RatioSV.Data);
            }

            // Make-up gain follows the in/out state, as in
            // Compressor_InOutChanged.
            DynamicsDriver.CompAttackChange(Compressor_AttackTimeSV.Data);
            // While the compressor is out, 0 is sent. For example, a stored make-up gain of 6
            // stays in the variable but 0 reaches the driver.
            DynamicsDriver.CompMakeUpGainChange(Compressor_InOutSV.Data == 0 ? (float)0.0 : Compressor_MakeUpGainSV.Data);
            DynamicsDriver.CompReleaseChange(Compressor_ReleaseTimeSV.Data);
        }

        /// <summary>
        /// Each handler follows one pattern: send the variable's current Data to the driver, then
        /// call NotifySubscriber. Because the handler reads Data, the variable must already hold
        /// the new value when the handler runs. SvID and FromAutoMationFlag are not read here; the
        /// parameters exist so the method fits both CommandHandler delegate types.
        /// </summary>
        public void ChainFreqChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.EqFreqChange(Chain_FreqSV.Data);
            Chain_FreqSV.NotifySubscriber();
        }

        public void ChainGainChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.EqGain(Chain_CutBoostSV.Data);
            Chain_CutBoostSV.NotifySubscriber();
        }

        /// <summary>
        /// Sends the high-shelf switch as it stands; no other EQ value is resent with it.
        /// </summary>
        public void ChainHighShelfChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.EqHighShelfChange(Chain_HIGH_ShelfSV.Data);
            Chain_HIGH_ShelfSV.NotifySubscriber();
        }

        /// <summary>
        /// Sends the EQ in/out switch. Unlike the gate and compressor switches, it does not replace
        /// any other value with a bypass value.
        /// </summary>
        public void ChainInOutChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.EqIn(Chain_InOutSV.Data);
            Chain_InOutSV.NotifySubscriber();
        }

        /// <summary>
        /// While the shelf switch is nonzero, a Q change is neither sent nor notified. The new Q
        /// stays in Chain_QSV and reaches the driver only through OutputDefaultValuestoDSP.
        /// </summary>
        public void ChainQChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Chain_ShelfSV.Data == 0)
            {
                DynamicsDriver.EqQChange(Chain_QSV.Data);
                Chain_QSV.NotifySubscriber();
            }
        }

        /// <summary>
        /// Sends only the shelf switch. Switching shelf back to 0 does not resend the Q stored in
        /// Chain_QSV.
        /// </summary>
        public void ChainShelfChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.EqShelfChange(Chain_ShelfSV.Data);
            Chain_ShelfSV.NotifySubscriber();
        }

        /// <summary>
        /// Attack is sent whatever the compressor in/out state, so it is not replaced by a bypass
        /// value.
        /// </summary>
        public void Compressor_AttackTimeChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.CompAttackChange(Compressor_AttackTimeSV.Data);
            Compressor_AttackTimeSV.NotifySubscriber();
        }

        /// <summary>
        /// No driver call is made; the hold time is only notified.
        /// </summary>
        public void Compressor_CompHoldTimeChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            Compressor_CompHoldTimeSV.NotifySubscriber();
        }

        /// <summary>
        /// Only notifies, and is reachable from input channels alone.
        /// </summary>
        public void Compressor_GainReductionChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            Compressor_GainReduction.NotifySubscriber();
        }

        /// <summary>
        /// Switching out sends threshold 0, ratio 1 and make-up 0. Switching in resends all three
        /// stored values. This is needed because the threshold, ratio and make-up handlers send a
        /// bypass value or nothing while the compressor is out, so the driver would otherwise keep
        /// those bypass values.
        /// </summary>
        public void Compressor_InOutChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Compressor_InOutSV.Data == 0)    // Compressor In/Out
            {
                DynamicsDriver.CompThresholdChange((float)0.0);
                DynamicsDriver.CompRatioChange((float)1.0);
                DynamicsDriver.CompMakeUpGainChange((float)0.0);
            }
            else
            {
                DynamicsDriver.CompThresholdChange(Compressor_ThresholdLevelSV.Data);
                DynamicsDriver.CompRatioChange(Compressor_RatioSV.Data);
                DynamicsDriver.CompMakeUpGainChange(Compressor_MakeUpGainSV.Data);
            }
            Compressor_InOutSV.NotifySubscriber();
        }

        /// <summary>
        /// The driver receives the inverse of the switch. For example, a stored 0 sends 1f and a
        /// stored 1 sends 0f. Vintage is not part of OutputDefaultValuestoDSP, so this handler is
        /// the only place it is sent.
        /// </summary>
        public void Compressor_VintageChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Compressor_VintageSV.Data == 0)
            {
                DynamicsDriver.CompVintageChange(1f);
            }
            else
            {
                DynamicsDriver.CompVintageChange(0f);
            }
            
            Compressor_VintageSV.NotifySubscriber();
        }

        /// <summary>
        /// Sends only when the switch equals exactly 1, while the other compressor handlers treat
        /// any nonzero value as in. When the compressor is out, nothing is sent and the driver
        /// keeps the 0 from Compressor_InOutChanged. The stored value is still notified either way.
        /// </summary>
        public void Compressor_MakeUpGainChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Compressor_InOutSV.Data == 1)    // Compressor In/Out
            {
                DynamicsDriver.CompMakeUpGainChange(Compressor_MakeUpGainSV.Data);
            }
            Compressor_MakeUpGainSV.NotifySubscriber();
        }

        /// <summary>
        /// While the compressor is out, ratio 1 is sent instead of the stored ratio. For example,
        /// setting ratio 4 while out stores 4, notifies it, and leaves the driver at 1 until the
        /// compressor is switched in.
        /// </summary>
        public void Compressor_RatioChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Compressor_InOutSV.Data == 0)    // Compressor In/Out
            {
                DynamicsDriver.CompRatioChange((float)1.0);
            }
            else
            {
                DynamicsDriver.CompRatioChange(Compressor_RatioSV.Data);
            }
            Compressor_RatioSV.NotifySubscriber();
        }

        /// <summary>
        /// Release is sent whatever the compressor in/out state.
        /// </summary>
        public void Compressor_ReleaseTimeChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.CompReleaseChange(Compressor_ReleaseTimeSV.Data);
            Compressor_ReleaseTimeSV.NotifySubscriber();
        }

        /// <summary>
        /// No driver call; the RMS switch is only notified.
        /// </summary>
        public void Compressor_RMSChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            Compressor_RMSSV.NotifySubscriber();
        }

        /// <summary>
        /// While the compressor is out, threshold 0 is sent instead of the stored level, which is
        /// kept for Compressor_InOutChanged to resend when switched in.
        /// </summary>
        public void Compressor_ThresholdLevelChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Compressor_InOutSV.Data == 0)    // Compressor In/Out
            {
                DynamicsDriver.CompThresholdChange((float)0.0);
            }
            else
            {
                DynamicsDriver.CompThresholdChange(Compressor_ThresholdLevelSV.Data);
            }
            Compressor_ThresholdLevelSV.NotifySubscriber();
        }

        /// <summary>
        /// Gate attack is sent whatever the gate in/out state.
        /// </summary>
        public void Gate_AttackTimeChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.GateAttackChange(Gate_AttackTimeSV.Data);
            Gate_AttackTimeSV.NotifySubscriber();
        }

        /// <summary>
        /// Depth is sent even while the gate is out, unlike Gate_ThresholdChanged. A change while
        /// out therefore replaces the depth 0 that Gate_InOutChanged sent for bypass.
        /// </summary>
        public void Gate_DepthChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.GateDepthChange(Gate_Depth.Data);
            Gate_Depth.NotifySubscriber();
        }

        /// <summary>
        /// No driver call; the gate state is only notified.
        /// </summary>
        public void Gate_GateStateChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            Gate_GateState.NotifySubscriber();
        }

        /// <summary>
        /// Hold time is sent whatever the gate in/out state.
        /// </summary>
        public void Gate_HoldTimeChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.GateHoldChange(Gate_HoldTimeSV.Data);
            Gate_HoldTimeSV.NotifySubscriber();
        }

        /// <summary>
        /// Switching out sends the fixed threshold -460 and depth 0. Switching in resends the
        /// stored threshold and depth, because Gate_ThresholdChanged does not send the stored
        /// threshold while the gate is out.
        /// </summary>
        public void Gate_InOutChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Gate_InOutSV.Data == 0)   // Gate In/Out             
            {
                DynamicsDriver.GateThresholdChange((float)-460.00);
                DynamicsDriver.GateDepthChange((float)0.0);
            }
            else
            {
                DynamicsDriver.GateThresholdChange(Gate_Threshold.Data);
                DynamicsDriver.GateDepthChange(Gate_Depth.Data);
            }
            Gate_InOutSV.NotifySubscriber();
        }

        /// <summary>
        /// Release is sent whatever the gate in/out state.
        /// </summary>
        public void Gate_ReleaseTimeChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            DynamicsDriver.GateReleaseChange(Gate_ReleaseTimeSV.Data);
            Gate_ReleaseTimeSV.NotifySubscriber();
        }

        /// <summary>
        /// No driver call; the gate RMS switch is only notified.
        /// </summary>
        public void Gate_RMSChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            Gate_RMSSV.NotifySubscriber();
        }

        /// <summary>
        /// While the gate is out, the fixed -460 is sent instead of the stored threshold. The
        /// stored value is still notified and is kept for Gate_InOutChanged.
        /// </summary>
        public void Gate_ThresholdChanged(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (Gate_InOutSV.Data == 0)   // Gate In/Out             
            {
                DynamicsDriver.GateThresholdChange((float)-460.00);
            }
            else
            {
                DynamicsDriver.GateThresholdChange(Gate_Threshold.Data);
            }
            Gate_Threshold.NotifySubscriber();
        }

        /// <summary>
        /// Handles every reset id. It turns the reset id back into its target variable's id,
        /// restores that variable's default, notifies it, and sends a spoof message of the matching
        /// type. No DynamicsDriver call is made here; the value leaves this method only through
        /// NotifySubscriber and the spoof message.
        /// </summary>
        void Reset_DynamicsVariable(ushort SvID, bool FromAutoMationFlag = false)
        {
            // This is an exact type comparison. A subclass of InputChannel or OutputChannel
            // matches neither branch, and SvID is then used unchanged.
            if (parent.GetType() == typeof(InputChannel))
            {
                // Subtracting first cannot wrap the ushort, because the mapped input reset ids are
                // at least 109. For example, 115 - 109 + 85 = 91, which is Gate_RMSSV.
                SvID -= 109;
                SvID += 85;
            }
            else if (parent.GetType() == typeof(OutputChannel))
            {
                // For example, 90 - 80 + 65 = 75, which is Compressor_RatioSV.
                SvID -= 80;
                SvID += 65;
            }
            // From here on, SvID is the target variable's id, not the reset id.
            StateVars sv = parent.getSV(SvID);
            // The default is restored before subscribers are notified, so subscribers see the
            // reset value.
            sv.CopyFromDefault();
            sv.NotifySubscriber();
            // The spoof type is chosen by the exact runtime type of sv, and a variable of any
            // other type gets no message. Each branch calls SetServer, sets Data, then calls
            // SpoofData and SendSpoof, in that order. SetServer receives the target id, so the
            // message names the variable that was reset.
            if (sv.GetType() == typeof(StateVarsSwitch))
            {
                SpoofSwitch message = new SpoofSwitch(parent);
                message.SetServer(parent.Handle, SvID, parent.Handle);
                message.Data = ((StateVarsSwitch)sv).Data;
                message.SpoofData();
                message.SendSpoof();
            }
            else if (sv.GetType() == typeof(StateVarsGain))
            {

                // Gain variables reach this branch, for example EQ cut/boost, gate threshold and
                // depth, compressor threshold, make-up gain and gain reduction.
                SpoofGain message = new SpoofGain(parent);
                message.SetServer(parent.Handle, SvID, parent.Handle);
                message.Data = ((StateVarsGain)sv).Data;
                message.SpoofData();
                message.SendSpoof();
            }
            else if (sv.GetType() == typeof(StateVarsFreq))
            {

                SpoofFreq message = new SpoofFreq(parent);
                message.SetServer(parent.Handle, SvID, parent.Handle);
                message.Data = ((StateVarsFreq)sv).Data;
                message.SpoofData();
                message.SendSpoof();
            }
            else if (sv.GetType() == typeof(StateVarsQ))
            {

                SpoofQ message = new SpoofQ(parent);
                message.SetServer(parent.Handle, SvID, parent.Handle);
                message.Data = ((StateVarsQ)sv).Data;
                message.SpoofData();
                message.SendSpoof();
            }
            else if (sv.GetType() == typeof(StateVarsTime))
            {

                // Time variables reach this branch: the gate attack, release and hold times and
                // the compressor attack, hold and release times.
                SpoofTime message = new SpoofTime(parent);
                message.SetServer(parent.Handle, SvID, parent.Handle);
                message.Data = ((StateVarsTime)sv).Data;
                message.SpoofData();
                message.SendSpoof();
            }
            else if (sv.GetType() == typeof(StateVarsRatio))
            {

                SpoofRatio message = new SpoofRatio(parent);
                message.SetServer(parent.Handle, SvID, parent.Handle);
                message.Data = ((StateVarsRatio)sv).Data;
                message.SpoofData();
                message.SendSpoof();
            }
            
        }

        /// <summary>
        /// Re-targets the driver, replacing the module id that the constructor took from
        /// parent.ModuleID.
        /// </summary>
        public void SetModuleID(uint id)
        {
            DynamicsDriver.SetModuleID(id);
        } 
        #endregion   
    }
}
