/*
 * Keeps the two input sources, A and B, of one mixer channel, plus a set of ActiveInput mirror
 * state variables that copy whichever source Select_A_B picks. The owner first registers the state
 * variables with addSvToMap and the change handlers with addMicSvToFunctionMap. Each handler then
 * updates its source's value and copies it into the mirror when that source is selected. It
 * notifies subscribers, rebuilds bits in the shared status word through UpdatesInputStaustFlags,
 * and passes the result to the MicDspDriver and to the IO rack that owns the patched socket. Patch
 * handlers release the old rack socket before claiming the new one, and the offset handlers step a
 * linked pair of channels together.
 */
using System;
using System.Collections.Generic;
using Galritra.Objects;
using TalmeLin.CommonRackFunctions;
using TalmeLin.G3I;
using static Galritra.Objects.BaseObject;
using StateVariableIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs;
using InputChannelSvIds = Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelSvIds;

namespace TalmeLin
{
    /// <summary>
    /// Holds the state of source A and source B side by side, with one ActiveInput copy. Most
    /// per-source fields come in A/B pairs handled by twin methods: the A method acts when
    /// Select_A_B is 0, and the B method mostly acts when it is exactly 1.
    /// </summary>
    public class AudioMicInput
    {
        /// <summary>
        /// The owning channel. Handlers cast it to InputChannel to reach SavedPatchsV,
        /// PairedChannel, SvMap, SvFunctionMap and the insert return switch. They cast its
        /// MyDeviceManager to AudioDevice for the racks. Only the two-argument constructor sets it,
        /// so an instance built with the empty constructor has no parent for these handlers to use.
        /// </summary>
        private readonly AudioObject parent;
        #region stateVariables


        // 5
        private readonly StateVarsSwitch ChannelIdentSv = new StateVarsSwitch(0, ReSettableSV, false);

        /// <summary>
        /// Driver that receives every value this class sends to the DSP: patch, ident, phase, delay
        /// switch and value, trim and mic gain. Being readonly, it can be assigned only in a
        /// constructor, so the empty constructor leaves it null for the life of the object.
        /// </summary>
        public readonly MicDspDriver InputMicDriver;

        // 64
        private readonly StateVarsSwitch Input_DelayUnitsSv = new StateVarsSwitch(1,
            false, false);

        // 6
        public readonly StateVarsSwitch Select_A_B_sv = new StateVarsSwitch(0, ReSettableSV, false);

        // 17
        private readonly StateVarsSwitch InputAB_ModeSv = new StateVarsSwitch(0, ReSettableSV, false);

        // 22                
        private readonly StateVarsGain InputA_MixGainSv = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV, false);

        // 23                
        private readonly StateVarsGain InputB_MixGainSv = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV, false);

        #region inputA_B

        // 24
        public readonly StateVarsSwitch InputA_PadSv = new StateVarsSwitch(0, ReSettableSV, false);

        // 25                
        public readonly StateVarsSwitch InputB_PadSv = new StateVarsSwitch(0, ReSettableSV, false);

        // 18
        public readonly StateVarsSwitch16 InputMainA_AudioPatchSv =
            new StateVarsSwitch16(0, ReSettableSV, false);

        // 19
        public readonly StateVarsSwitch16 InputMainB_AudioPatchSv =
            new StateVarsSwitch16(0, ReSettableSV, false);

        // 20  
        public readonly StateVarsString InputA_PatchNameSv =
            new StateVarsString(UnAssignedSystemSocketName, ReSettableSV, false);

        // 21
        public readonly StateVarsString InputB_PatchNameSv =
            new StateVarsString(UnAssignedSystemSocketName, ReSettableSV, false);

        // 30
        public readonly StateVarsSwitch InputA_PhantomSwSv = new StateVarsSwitch(0, ReSettableSV, false);

        // 31
        public readonly StateVarsSwitch InputB_PhantomSwSv = new StateVarsSwitch(0, ReSettableSV, false);

        // 32                
        public readonly StateVarsGain InputA_MicGainSv = new StateVarsGain(DspDriver.Min_Mic_dBs, ReSettableSV, false);

        // 33                
        public readonly StateVarsGain InputB_MicGainSv = new StateVarsGain(DspDriver.Min_Mic_dBs, ReSettableSV, false);

        // 34                  
        public readonly StateVarsGain InputA_MicGainStereoOffsetSv = new StateVarsGain(DspDriver.Min_Mic_dBs, ReSettableSV, false);

        // 35                  
        public readonly StateVarsGain InputB_MicGainStereoOffsetSv = new StateVarsGain(DspDriver.Min_Mic_dBs, ReSettableSV, false);

        // 26 
        public readonly StateVarsGain InputA_TrimGainSV = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV, false);

        // 27
        public readonly StateVarsGain InputB_TrimGainSV = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV, false);

        // 28                
        public readonly StateVarsGain InputA_TrimStereoOffsetSv = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV, false);

        // 29                
        public readonly StateVarsGain InputB_TrimStereoOffsetSv = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV, false);

        // 36                
        public readonly StateVarsSwitch InputA_PhaseSwSv = new StateVarsSwitch(0, ReSettableSV, false);

        // 37                
        public readonly StateVarsSwitch InputB_PhaseSwSv = new StateVarsSwitch(0, ReSettableSV, false);

        // 38                
        private readonly StateVarsTime InputA_DelayValueSV = new StateVarsTime(0.0f, ReSettableSV, false);

        // 39                
        private readonly StateVarsTime InputB_DelayValueSV = new StateVarsTime(0.0f, ReSettableSV, false);


        // 40                
        private readonly StateVarsSwitch InputA_DelaySwSV = new StateVarsSwitch(0, ReSettableSV, false);

        // 41                
        private readonly StateVarsSwitch InputB_DelaySwSV = new StateVarsSwitch(0, ReSettableSV, false);

        // 42     
        private readonly StateVarsSwitch InputA_DelayGroupSV = new StateVarsSwitch(255, ReSettableSV, false);

        // 43
        private readonly StateVarsSwitch InputB_DelayGroupSV = new StateVarsSwitch(255, ReSettableSV, false);

        /// <summary>
        /// Backing value of Current_DelayGroup_Property. It starts at 255, the same value the delay
        /// group state variables start with, and the value that UpdatesInputStaustFlags treats as
        /// no group.
        /// </summary>
        private byte Current_DelayGroup = 255;

        /// <summary>
        /// Backing value of Input_DelayGroupTimeValue_Property: the time shared by the delay group.
        /// ProcessSelect_A_B and Current_DelayGroup_Property copy it into the active delay whenever
        /// the selected source's group is not 255.
        /// </summary>
        private float Input_DelayGroupTimeValue = 0.0f;

        // 45                
        public readonly StateVarsSwitch InputA_TypeSV = new StateVarsSwitch(0, false, false);

        // 46
        public readonly StateVarsSwitch InputB_TypeSV = new StateVarsSwitch(0, false, false);

        //47
        public readonly StateVarsSwitch InputARight_TypeSV = new StateVarsSwitch(0, false, false);

        // 48
        public readonly StateVarsSwitch InputBRight_TypeSV = new StateVarsSwitch(0, false, false);
        #endregion

        #region inputActive

        //51
        public readonly StateVarsString ActiveInputPatchNameSv =
            new StateVarsString(UnAssignedSystemSocketName, false, false);

        //50
        private readonly StateVarsSwitch16 ActiveInput_AudioPatchSv = new StateVarsSwitch16(0, false, false);

        //49
        public readonly StateVarsSwitch ActiveInput_PhantomSwSv = new StateVarsSwitch(0, false, false);

        //52
        public readonly StateVarsGain ActiveInput_MicGainSv = new StateVarsGain(DspDriver.Min_Mic_dBs, false, false);

        // 53
        private readonly StateVarsGain ActiveInputMicGainStereoOffsetSv = new StateVarsGain(DspDriver.Min_Mic_dBs, false, false);

        //56
        private readonly StateVarsGain ActiveInputTrimStereoOffsetSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);

        //54
        public readonly StateVarsSwitch ActiveInputPadSv = new StateVarsSwitch(0, false, false);

        //55
        private readonly StateVarsGain ActiveInput_TrimGainSV = new StateVarsGain(DspDriver.Zero_dBs, false, false);

        // 57                
        private readonly StateVarsSwitch ActiveInput_PhaseSwSv = new StateVarsSwitch(0, false, false);

        // 58                
        private readonly StateVarsTime ActiveInput_DelayValueSV = new StateVarsTime(0.0f, false, false);

        // 59                
        private readonly StateVarsSwitch ActiveInput_DelaySwSV = new StateVarsSwitch(0, false, false);

        // 60                
        public readonly StateVarsSwitch ActiveInput_TypeSV = new StateVarsSwitch(0, false, false);

        // 61                
        private readonly StateVarsSwitch ActiveInputRight_TypeSV = new StateVarsSwitch(0, false, false);

        // 62
        private readonly StateVarsSwitch ActiveInput_DelayGroup = new StateVarsSwitch(255, false, false);

        // 63
        private readonly StateVarsTime ActiveInput_DelayGroupValue = new StateVarsTime(0.0f, false, false);

        #endregion

        #endregion
        /// <summary>
        /// Rack that owns source A's current socket, or null while A is not patched to a band that
        /// has a rack. ProcessInputMainA_AudioPatch clears it when it releases a socket and sets it
        /// again when it claims one.
        /// </summary>
        private IORackControl MainInputA_RackPatch = null;
        /// <summary>
        /// Same as the A rack, for source B, kept by ProcessInputMainB_AudioPatch.
        /// </summary>
        private IORackControl MainInputB_RackPatch = null;
        /// <summary>
        /// Rack of the selected source, copied from the A or B rack by ProcessSelect_A_B and by the
        /// patch handler of the selected source. Every rack call in the phantom, gain, pad and mic
        /// amp handlers goes through this field, and each call is skipped while it is null.
        /// </summary>
        private IORackControl MainInputActive_RackPatch = null;
        private IORackControl InsertreturnRackPatch = null;
        /// <summary>
        /// Zero-based socket of source A inside its rack, found by subtracting the start of the
        /// patch's band from the patch number. For example, patch 130 gives local socket 1.
        /// </summary>
        private UInt16 MainInputA_RackSocketNo = 65535;
        /// <summary>
        /// Zero-based socket of source B inside its rack, found the same way. For example, patch
        /// 240 gives Waves socket 5.
        /// </summary>
        private UInt16 MainInputB_RackSocketNo = 65535;
        /// <summary>
        /// Socket used by the next rack call. It is not a stable copy: the phantom and pad
        /// handlers, ProcessSelect_A_B and Process_MicAmpSafe overwrite it with the A or B socket
        /// right before talking to the rack. That is why each of those handlers sets it first.
        /// </summary>
        private UInt16 MainInputActive_RackSocketNo = 65535;
        #region Public Functions
        /// <summary>
        /// Shared delay group time. It only reaches the active mirror and the driver when the
        /// selected source is in a group (group not 255). Otherwise it is just stored.
        /// </summary>
        public float Input_DelayGroupTimeValue_Property

        {
            get
            {
                return Input_DelayGroupTimeValue;
            }
            set
            {
                // The value is stored whether or not it is used now, so a later ProcessSelect_A_B
                // or group assignment through Current_DelayGroup_Property picks up the latest
                // group time.
                Input_DelayGroupTimeValue = (float)value;
                // Only the selected source decides. With A selected, B's group membership has no
                // effect here, and the reverse.
                if (Select_A_B_sv.Data == 0)
                {
                    // With A outside any group (255), the group time must not replace A's own
                    // delay, so nothing else happens.
                    if (InputA_DelayGroupSV.Data != 255)
                    {
                        // The time goes into ActiveInput_DelayGroupValue, not
                        // ActiveInput_DelayValueSV. Example: A selected, A in group 2, time set to
                        // 8.5: the group value mirror becomes 8.5, is notified, and the driver is
                        // sent 8.5.
                        ActiveInput_DelayGroupValue.Data = (float)Input_DelayGroupTimeValue;
                        // The delay switch bit (bit 2) of the status word is rewritten from the
                        // current switch value; the switch itself does not change here.
                        UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data,
                                            (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelaySw);
                        ActiveInput_DelaySwSV.NotifySubscriber();
                        ActiveInput_DelayGroupValue.NotifySubscriber();
                        // Switch first, then the value, the same order ProcessSelect_A_B uses for
                        // the driver.
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayGroupValue.Data);
                    }
                }
                else
                {
                    // Same path as above for B, gated on B's group instead of A's.
                    if (InputB_DelayGroupSV.Data != 255)
                    {
                        ActiveInput_DelayGroupValue.Data = (float)Input_DelayGroupTimeValue;
                        UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data,
                                            (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelaySw);
                        ActiveInput_DelaySwSV.NotifySubscriber();
                        ActiveInput_DelayGroupValue.NotifySubscriber();
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayGroupValue.Data);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the delay group of the selected source. With group 255 the source's own delay value
        /// becomes active; with any other group the shared group time does. The flags are then
        /// updated and the driver told.
        /// </summary>
        public byte Current_DelayGroup_Property
        {
            get
            {
                return Current_DelayGroup;
            }
            set
            {
                // The number is stored as given, and any byte is accepted. A value from 16 to 254
                // is still written to the source, but UpdatesInputStaustFlags then leaves the
                // group bits cleared.
                Current_DelayGroup = (byte)value;
                if (Select_A_B_sv.Data == 0)
                {
                    // The group is written into the selected source's own state variable. This
                    // setter, not ProcessInputA_DelayGroup, is what changes the mirrors, the
                    // status bits and the driver when a group is assigned.
                    InputA_DelayGroupSV.Data = (byte)Current_DelayGroup;
                    if (InputA_DelayGroupSV.Data == 255)
                    {
                        // Leaving a group (255) brings back A's own stored delay, so the driver
                        // returns to the per-source time.
                        ActiveInput_DelayValueSV.Data = (float)InputA_DelayValueSV.Data;
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
                        ActiveInput_DelayValueSV.NotifySubscriber();
                    }
                    else
                    {
                        // Joining a group makes the shared group time active. Example: group time
                        // 4.0 and A's own delay 10.0; setting group 1 sends 4.0 to the driver, and
                        // setting 255 sends 10.0.
                        ActiveInput_DelayGroupValue.Data = (float)Input_DelayGroupTimeValue;
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayGroupValue.Data);
                        ActiveInput_DelayGroupValue.NotifySubscriber();
                    }
                    // The active group mirror follows A's group in both cases before the status
                    // bits are rebuilt from it.
                    ActiveInput_DelayGroup.Data = (byte)InputA_DelayGroupSV.Data;
                    // The status bits are rebuilt from the group number.
                    UpdatesInputStaustFlags(InputA_DelayGroupSV.Data,
                                            (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelayGroup);
                    ActiveInput_DelayGroup.NotifySubscriber();
                }
                else
                {
                    // For B, the delay value is chosen first; then the mirrors, both status
                    // entries and the driver are updated in one block. Both cases write
                    // ActiveInput_DelayValueSV.
                    InputB_DelayGroupSV.Data = (byte)Current_DelayGroup;
                    if (InputB_DelayGroupSV.Data == 255)
                    {
                        ActiveInput_DelayValueSV.Data = (float)InputB_DelayValueSV.Data;
                    }
                    else
                    {
                        ActiveInput_DelayValueSV.Data = (float)Input_DelayGroupTimeValue;
                    }
                    ActiveInput_DelayGroup.Data = (byte)InputB_DelayGroupSV.Data;
                    // Group bits 27 to 31 first, then delay switch bit 2. Each call reads and
                    // rewrites the whole status word, so neither change is lost.
                    UpdatesInputStaustFlags(InputB_DelayGroupSV.Data,
                                            (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelayGroup);
                    UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data,
                                           (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelaySw);
                    ActiveInput_DelayGroup.NotifySubscriber();
                    ActiveInput_DelayValueSV.NotifySubscriber();
                    InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                    InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
                }
            }
        }

        /// <summary>
        /// Patch number of the selected source, as last copied into the mirror by ProcessSelect_A_B
        /// or by the selected source's patch handler.
        /// </summary>
        public UInt16 get_ActiveInput_AudioPatch()
        {
            return (UInt16)ActiveInput_AudioPatchSv.Data;
        }
        #endregion
        /// <summary>
        /// In head-amp slave console mode the driver is put into slave mode at creation.
        /// </summary>
        public AudioMicInput(AudioObject p, MicDspDriver Mdriver)
        {
            parent = p;
            InputMicDriver = Mdriver;
            // Reads the head-amp mode through the parent's device manager cast to AudioDevice, so
            // p must not be null. Any other mode leaves SlaveHeadAmpMode untouched.
            if (((AudioDevice)parent.MyDeviceManager).HeadAmpConsoleMode == (UInt32)BaseObject.HeadAmpConsoleModes.HeadAmpConsoleModeSlave)
            {
                InputMicDriver.SlaveHeadAmpMode = true;
            }
        }

        /// <summary>
        /// Leaves parent and InputMicDriver null, and nothing in this class sets them later. The
        /// handlers and properties here therefore need an instance from the other constructor.
        /// </summary>
        public AudioMicInput()
        {

        }
        /// <summary>
        /// Routes each incoming state variable id to its handler. Uses the indexer, so calling this
        /// again replaces handlers rather than throwing.
        /// </summary>
        public void addMicSvToFunctionMap(Dictionary<InputChannelSvIds, InputChannel.CommandHandler> SvFunctionMap)
        {
            // The type ids and the ActiveInput ids get no handler here. PreprocessSvIds maps most
            // ActiveInput ids onto a per-source id, and for most of those a handler is registered
            // below.
            SvFunctionMap[InputChannelSvIds.ChannelIdent] = ProcessChannelIdent;
            SvFunctionMap[InputChannelSvIds.Select_A_B] = ProcessSelect_A_B;
            SvFunctionMap[InputChannelSvIds.DelayUnitsSV] = ProcessDelayUnits;
            SvFunctionMap[InputChannelSvIds.InputMainA_AudioPatch] = ProcessInputMainA_AudioPatch;
            SvFunctionMap[InputChannelSvIds.InputMainB_AudioPatch] = ProcessInputMainB_AudioPatch;
            SvFunctionMap[InputChannelSvIds.InputA_AudioPatchName] = ProcessInputA_AudioPatchName;
            SvFunctionMap[InputChannelSvIds.InputB_AudioPatchName] = ProcessInputB_AudioPatchName;
            SvFunctionMap[InputChannelSvIds.InputAB_Mode] = ProcessInputAB_Mode;
            SvFunctionMap[InputChannelSvIds.MixGainA] = ProcessMixGainA;
            SvFunctionMap[InputChannelSvIds.MixGainB] = ProcessMixGainB;
            SvFunctionMap[InputChannelSvIds.MicGainA] = ProcessMicGainA;
            SvFunctionMap[InputChannelSvIds.MicGainB] = ProcessMicGainB;
            SvFunctionMap[InputChannelSvIds.InputPadA] = ProcessInputPadA;
            SvFunctionMap[InputChannelSvIds.InputPadB] = ProcessInputPadB;
            SvFunctionMap[InputChannelSvIds.MicGainA_StereoOffset] = ProcessMicGainA_StereoOffset;
            SvFunctionMap[InputChannelSvIds.MicGainB_StereoOffset] = ProcessMicGainB_StereoOffset;
            SvFunctionMap[InputChannelSvIds.TrimA_StereoOffset] = ProcessTrimA_StereoOffset;
            SvFunctionMap[InputChannelSvIds.TrimB_StereoOffset] = ProcessTrimB_StereoOffset;
            SvFunctionMap[InputChannelSvIds.InputPhantomSwA] = ProcessInputA_PhantomSw;
            SvFunctionMap[InputChannelSvIds.InputPhantomSwB] = ProcessInputB_PhantomSw;
            SvFunctionMap[InputChannelSvIds.InputA_PhaseSw] = ProcessInputA_PhaseSw;
            SvFunctionMap[InputChannelSvIds.InputB_PhaseSw] = ProcessInputB_PhaseSw;
            SvFunctionMap[InputChannelSvIds.InputA_DelayValue] = ProcessInputA_DelayValue;
            SvFunctionMap[InputChannelSvIds.InputB_DelayValue] = ProcessInputB_DelayValue;
            SvFunctionMap[InputChannelSvIds.InputA_DelaySw] = ProcessInputA_DelaySw;
            SvFunctionMap[InputChannelSvIds.InputB_DelaySw] = ProcessInputB_DelaySw;
            SvFunctionMap[InputChannelSvIds.InputA_Trim] = ProcessInputA_Trim;
            SvFunctionMap[InputChannelSvIds.InputB_Trim] = ProcessInputB_Trim;
            SvFunctionMap[InputChannelSvIds.InputA_DelayGroup] = ProcessInputA_DelayGroup;
            SvFunctionMap[InputChannelSvIds.InputB_DelayGroup] = ProcessInputB_DelayGroup;

        }

        /// <summary>
        /// Registers this object's state variables. Dictionary.Add throws on a duplicate id, so
        /// this must run only once per map.
        /// </summary>
        public void addSvToMap(Dictionary<InputChannelSvIds, StateVars> MapforSV)
        {
            // The three shared settings go in first: ident, delay units and the A/B selection.
            MapforSV.Add(InputChannelSvIds.ChannelIdent, ChannelIdentSv);
            MapforSV.Add(InputChannelSvIds.DelayUnitsSV, Input_DelayUnitsSv);
            MapforSV.Add(InputChannelSvIds.Select_A_B, Select_A_B_sv);

            MapforSV.Add(InputChannelSvIds.InputAB_Mode, InputAB_ModeSv);
            MapforSV.Add(InputChannelSvIds.MixGainA, InputA_MixGainSv);
            MapforSV.Add(InputChannelSvIds.MixGainB, InputB_MixGainSv);

            MapforSV.Add(InputChannelSvIds.InputPadA, InputA_PadSv);
            MapforSV.Add(InputChannelSvIds.InputPadB, InputB_PadSv);
            MapforSV.Add(InputChannelSvIds.InputMainA_AudioPatch, InputMainA_AudioPatchSv);
            MapforSV.Add(InputChannelSvIds.InputMainB_AudioPatch, InputMainB_AudioPatchSv);
            MapforSV.Add(InputChannelSvIds.InputA_AudioPatchName, InputA_PatchNameSv);
            MapforSV.Add(InputChannelSvIds.InputB_AudioPatchName, InputB_PatchNameSv);

            MapforSV.Add(InputChannelSvIds.MicGainA_StereoOffset, InputA_MicGainStereoOffsetSv);
            MapforSV.Add(InputChannelSvIds.MicGainB_StereoOffset, InputB_MicGainStereoOffsetSv);
            MapforSV.Add(InputChannelSvIds.TrimA_StereoOffset, InputA_TrimStereoOffsetSv);
            MapforSV.Add(InputChannelSvIds.TrimB_StereoOffset, InputB_TrimStereoOffsetSv);
            MapforSV.Add(InputChannelSvIds.InputPhantomSwA, InputA_PhantomSwSv);
            MapforSV.Add(InputChannelSvIds.InputPhantomSwB, InputB_PhantomSwSv);
            MapforSV.Add(InputChannelSvIds.MicGainA, InputA_MicGainSv);
            MapforSV.Add(InputChannelSvIds.MicGainB, InputB_MicGainSv);
            MapforSV.Add(InputChannelSvIds.InputA_PhaseSw, InputA_PhaseSwSv);
            MapforSV.Add(InputChannelSvIds.InputB_PhaseSw, InputB_PhaseSwSv);
            MapforSV.Add(InputChannelSvIds.InputA_DelayValue, InputA_DelayValueSV);
            MapforSV.Add(InputChannelSvIds.InputB_DelayValue, InputB_DelayValueSV);
            MapforSV.Add(InputChannelSvIds.InputA_DelaySw, InputA_DelaySwSV);
            MapforSV.Add(InputChannelSvIds.InputB_DelaySw, InputB_DelaySwSV);
            MapforSV.Add(InputChannelSvIds.InputA_DelayGroup, InputA_DelayGroupSV);
            MapforSV.Add(InputChannelSvIds.InputB_DelayGroup, InputB_DelayGroupSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.InputA_Trim, InputA_TrimGainSV);
            MapforSV.Add(StateVariableIDs.InputChannelSvIds.InputB_Trim, InputB_TrimGainSV);



            // The type and ActiveInput variables are registered even though no handler here reacts
            // to them, so they can be looked up by id like the others.
            MapforSV.Add(InputChannelSvIds.InputA_Type, InputA_TypeSV);
            MapforSV.Add(InputChannelSvIds.InputB_Type, InputB_TypeSV);
            MapforSV.Add(InputChannelSvIds.InputARight_type, InputARight_TypeSV);
            MapforSV.Add(InputChannelSvIds.InputBRight_type, InputBRight_TypeSV);
            MapforSV.Add(InputChannelSvIds.ActiveInputPatchName, ActiveInputPatchNameSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_AudioPatch, ActiveInput_AudioPatchSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_PhantomSw, ActiveInput_PhantomSwSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_MicGain, ActiveInput_MicGainSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_MicGainStereoOffset, ActiveInputMicGainStereoOffsetSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_TrimStereoOffset, ActiveInputTrimStereoOffsetSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_Pad, ActiveInputPadSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_Trim, ActiveInput_TrimGainSV);
            MapforSV.Add(InputChannelSvIds.ActiveInput_PhaseSw, ActiveInput_PhaseSwSv);
            MapforSV.Add(InputChannelSvIds.ActiveInput_DelayValue, ActiveInput_DelayValueSV);
            MapforSV.Add(InputChannelSvIds.ActiveInput_DelaySw, ActiveInput_DelaySwSV);
            MapforSV.Add(InputChannelSvIds.ActiveInput_Type, ActiveInput_TypeSV);
            MapforSV.Add(InputChannelSvIds.ActiveInput_Right_Type, ActiveInputRight_TypeSV);
            MapforSV.Add(InputChannelSvIds.ActiveInput_DelayGroup, ActiveInput_DelayGroup);
            MapforSV.Add(InputChannelSvIds.ActiveInput_DelayGroupValue, ActiveInput_DelayGroupValue);
        }
        /// <summary>
        /// Turns an ActiveInput id into the matching per-source id for the current A/B choice, so
        /// that writes land on the source that is selected. Ids with no mirror are returned
        /// unchanged.
        /// </summary>
        public InputChannelSvIds PreprocessSvIds(InputChannelSvIds SvID)
        {
            // The selection is fetched through the parent by id rather than from Select_A_B_sv,
            // and only the value 0 picks A; any other value picks B. Example: with Select_A_B at
            // 1, ActiveInput_Trim becomes InputB_Trim.
            StateVars SvSelectAB = parent.getSV((ushort)InputChannelSvIds.Select_A_B);
            if (((StateVarsSwitch)SvSelectAB).Data == 0)
            {
                switch (SvID)
                {
                    case InputChannelSvIds.ActiveInputPatchName:
                        return InputChannelSvIds.InputA_AudioPatchName;
                    case InputChannelSvIds.ActiveInput_AudioPatch:
                        return InputChannelSvIds.InputMainA_AudioPatch;
                    case InputChannelSvIds.ActiveInput_PhantomSw:
                        return InputChannelSvIds.InputPhantomSwA;
                    case InputChannelSvIds.ActiveInput_Pad:
                        return InputChannelSvIds.InputPadA;
                    case InputChannelSvIds.ActiveInput_MicGain:
                        return InputChannelSvIds.MicGainA;
                    case InputChannelSvIds.ActiveInput_MicGainStereoOffset:
                        return InputChannelSvIds.MicGainA_StereoOffset;
                    case InputChannelSvIds.ActiveInput_Trim:
                        return InputChannelSvIds.InputA_Trim;
                    case InputChannelSvIds.ActiveInput_TrimStereoOffset:
                        return InputChannelSvIds.TrimA_StereoOffset;
                    case InputChannelSvIds.ActiveInput_PhaseSw:
                        return InputChannelSvIds.InputA_PhaseSw;
                    case InputChannelSvIds.ActiveInput_DelayValue:
                        return InputChannelSvIds.InputA_DelayValue;
                    case InputChannelSvIds.ActiveInput_DelaySw:
                        return InputChannelSvIds.InputA_DelaySw;
                    case InputChannelSvIds.ActiveInput_Type:
                        return InputChannelSvIds.InputA_Type;
                    case InputChannelSvIds.ActiveInput_Right_Type:
                        return InputChannelSvIds.InputARight_type;
                    case InputChannelSvIds.ActiveInput_DelayGroup:
                        return InputChannelSvIds.InputA_DelayGroup;
                    // ActiveInput_DelayGroupValue has no case in either switch, so it comes back
                    // unchanged even though it is an ActiveInput id.
                    default:
                        break;
                }
            }
            else
            {
                switch (SvID)
                {
                    case InputChannelSvIds.ActiveInputPatchName:
                        return InputChannelSvIds.InputB_AudioPatchName;
                    case InputChannelSvIds.ActiveInput_AudioPatch:
                        return InputChannelSvIds.InputMainB_AudioPatch;
                    case InputChannelSvIds.ActiveInput_PhantomSw:
                        return InputChannelSvIds.InputPhantomSwB;
                    case InputChannelSvIds.ActiveInput_Pad:
                        return InputChannelSvIds.InputPadB;
                    case InputChannelSvIds.ActiveInput_MicGain:
                        return InputChannelSvIds.MicGainB;
                    case InputChannelSvIds.ActiveInput_MicGainStereoOffset:
                        return InputChannelSvIds.MicGainB_StereoOffset;
                    case InputChannelSvIds.ActiveInput_Trim:
                        return InputChannelSvIds.InputB_Trim;
                    case InputChannelSvIds.ActiveInput_TrimStereoOffset:
                        return InputChannelSvIds.TrimB_StereoOffset;
                    case InputChannelSvIds.ActiveInput_PhaseSw:
                        return InputChannelSvIds.InputB_PhaseSw;
                    case InputChannelSvIds.ActiveInput_DelayValue:
                        return InputChannelSvIds.InputB_DelayValue;
                    case InputChannelSvIds.ActiveInput_DelaySw:
                        return InputChannelSvIds.InputB_DelaySw;
                    case InputChannelSvIds.ActiveInput_Type:
                        return InputChannelSvIds.InputB_Type;
                    case InputChannelSvIds.ActiveInput_Right_Type:
                        return InputChannelSvIds.InputBRight_type;
                    case InputChannelSvIds.ActiveInput_DelayGroup:
                        return InputChannelSvIds.InputB_DelayGroup;
                    default:
                        break;
                }
            }
            return SvID;
        }
        public void ProcessInputGainControlMode(UInt16 InputPatchDataRef)
        {
            var ModeValues = (BaseObject.HeadAmpConsoleModes)((InputChannel)parent).MyAudioDevice.HeadAmpConsoleMode;
            if (ModeValues == BaseObject.HeadAmpConsoleModes.HeadAmpConsoleModeSlave)
            {
            }
            else
            {
                if (InputPatchDataRef >= (UInt16)EQInputPatchTypeRange.Front_Mic_Mic_In_Main_start && InputPatchDataRef <= (UInt16)EQInputPatchTypeRange.Front_Mic_Mic_In_Main_End)
                {
                }
                else if ((InputPatchDataRef >= (UInt16)EQInputPatchTypeRange.Front_Mic_Line_In_Main_Start)
                         && (InputPatchDataRef <= (UInt16)EQInputPatchTypeRange.Front_Mic_Line_In_Main_end))
                {
                }

                else if ((InputPatchDataRef >= (UInt16)EQInputPatchTypeRange.Rear_Mic_line_In_Main_Start)
                         && (InputPatchDataRef <= (UInt16)EQInputPatchTypeRange.Rear_Mic_line_In_Main_End))
                {
                }

                else if ((InputPatchDataRef >= (UInt16)EQInputPatchTypeRange.StageBoxMic4_On_In_Start) && (InputPatchDataRef <= (UInt16)EQInputPatchTypeRange.StageBoxMic4_On_In_End))
                {
                }
                else if ((InputPatchDataRef >= (UInt16)EQInputPatchTypeRange.ADATA_In_Start) && (InputPatchDataRef <= (UInt16)EQInputPatchTypeRange.ADATA_In_End))
                {
                }
                else if (InputPatchDataRef == Switch_ON)
                {
                }
                else if (InputPatchDataRef == Switch_OFF)
                {
                }
                else if ((InputPatchDataRef >= (UInt16)EQInputPatchTypeRange.Dante_In_Start) && (InputPatchDataRef <= (UInt16)EQInputPatchTypeRange.Dante_In_End))
                {
                }
            }
        }
        private void ProcessDelayUnits(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Delay units have no driver call; only the subscribers are told of the change.
            Input_DelayUnitsSv.NotifySubscriber();
        }
        /// <summary>
        /// Ident off sends 0 to the driver; any other value sends 512.
        /// </summary>
        private void ProcessChannelIdent(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            if (ChannelIdentSv.Data == 0)
            {
                InputMicDriver.IdentValueChanged(0);
            }
            else
            {
                InputMicDriver.IdentValueChanged(512);
            }
            // Subscribers are notified after the driver already has the new ident state.
            ChannelIdentSv.NotifySubscriber();
        }
        /// <summary>
        /// Makes the selected source (A when Select_A_B is 0, else B) the active one. It copies
        /// every per-source setting into the ActiveInput mirrors, updates the status flags,
        /// notifies, and then drives the DSP. The driver calls come after the mirrors are filled
        /// because they read the mirrors.
        /// </summary>
        public void ProcessSelect_A_B(UInt16 SvID, bool FromAutoMationFlag = false)
        {

            // Stays false unless the newly selected source has patch 0 while the insert return is
            // off. ProcessUnsignedInputMode receives it at the end.
            bool assignNoInputPatchedValue = false;

            //current version of driver requires delay and phase to be in sync with selected source
            if (Select_A_B_sv.Data == 0)
            {
                // The new source's rack and socket are copied first, so later phantom, gain and
                // pad rack writes land on the selected source's socket.
                MainInputActive_RackSocketNo = MainInputA_RackSocketNo;
                MainInputActive_RackPatch = MainInputA_RackPatch;
                // Each mirror is assigned here without notifying; the notifications come together
                // further down.
                ActiveInputPatchNameSv.Data = InputA_PatchNameSv.Data;
                ActiveInput_AudioPatchSv.Data = InputMainA_AudioPatchSv.Data;

                ActiveInput_PhantomSwSv.Data = InputA_PhantomSwSv.Data;
                ActiveInput_PhaseSwSv.Data = InputA_PhaseSwSv.Data;

                ActiveInput_DelaySwSV.Data = InputA_DelaySwSV.Data;

                // A delay group of 255 means the source uses its own delay. Otherwise the shared
                // group time is used.
                if (InputA_DelayGroupSV.Data == 255)
                {

                    ActiveInput_DelayValueSV.Data = InputA_DelayValueSV.Data;
                }
                else
                {
                    ActiveInput_DelayValueSV.Data = (float)Input_DelayGroupTimeValue;
                }

                // Gain, pad, both stereo offsets, trim, type and group follow the same copy. The
                // right type mirror is not touched in either branch.
                ActiveInput_MicGainSv.Data = InputA_MicGainSv.Data;
                ActiveInputPadSv.Data = InputA_PadSv.Data;
                ActiveInputMicGainStereoOffsetSv.Data = InputA_MicGainStereoOffsetSv.Data;
                ActiveInputTrimStereoOffsetSv.Data = InputA_TrimStereoOffsetSv.Data;
                ActiveInput_TrimGainSV.Data = InputA_TrimGainSV.Data;
                ActiveInput_TypeSV.Data = InputA_TypeSV.Data;
                ActiveInput_DelayGroup.Data = InputA_DelayGroupSV.Data;
                // Patch 0 with insert return off means nothing feeds the channel. That flag is
                // passed to ProcessUnsignedInputMode below.
                if (InputMainA_AudioPatchSv.Data == 0 && ((InputChannel)parent).InsertReturnSwSv.Data == Switch_OFF)
                { assignNoInputPatchedValue = true; }
            }
            else
            {
                // B branch: the same copies, taken from the B state variables, used for any
                // Select_A_B value other than 0.
                MainInputActive_RackSocketNo = MainInputB_RackSocketNo;
                MainInputActive_RackPatch = MainInputB_RackPatch;
                ActiveInputPatchNameSv.Data = InputB_PatchNameSv.Data;
                ActiveInput_AudioPatchSv.Data = InputMainB_AudioPatchSv.Data;
                ActiveInput_PhantomSwSv.Data = InputB_PhantomSwSv.Data;
                ActiveInput_PhaseSwSv.Data = InputB_PhaseSwSv.Data;
                ActiveInput_DelaySwSV.Data = InputB_DelaySwSV.Data;

                if (InputB_DelayGroupSV.Data == 255)
                {

                    ActiveInput_DelayValueSV.Data = InputB_DelayValueSV.Data;
                }
                else
                {
                    ActiveInput_DelayValueSV.Data = (float)Input_DelayGroupTimeValue;
                }

                ActiveInput_MicGainSv.Data = InputB_MicGainSv.Data;
                ActiveInputPadSv.Data = InputB_PadSv.Data;
                ActiveInputMicGainStereoOffsetSv.Data = InputB_MicGainStereoOffsetSv.Data;
                ActiveInputTrimStereoOffsetSv.Data = InputB_TrimStereoOffsetSv.Data;
                ActiveInput_TrimGainSV.Data = InputB_TrimGainSV.Data;
                ActiveInput_TypeSV.Data = InputB_TypeSV.Data;
                ActiveInput_DelayGroup.Data = InputB_DelayGroupSV.Data;
                // Same no-input test as for A, using B's patch.
                if (InputMainB_AudioPatchSv.Data == 0 && ((InputChannel)parent).InsertReturnSwSv.Data == Switch_OFF)
                { assignNoInputPatchedValue = true; }
            }
            // The selection, phantom, phase and delay switch bits of the status word are rebuilt
            // for the new source. The pad and delay group bits are left as they were.
            UpdatesInputStaustFlags(Select_A_B_sv.Data,
                                   (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.Select_A_B);

            UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data,
                                    (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhantomSw);

            UpdatesInputStaustFlags(ActiveInput_PhaseSwSv.Data,
                                   (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhaseSw);
            UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data,
                                   (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelaySw);

            // Mirrors are notified in one run after all of them hold the new source's values.
            ActiveInputPatchNameSv.NotifySubscriber();
            ActiveInput_AudioPatchSv.NotifySubscriber();
            ActiveInput_PhantomSwSv.NotifySubscriber();
            ActiveInput_PhaseSwSv.NotifySubscriber();
            ActiveInput_DelaySwSV.NotifySubscriber();
            ActiveInput_DelayValueSV.NotifySubscriber();
            ActiveInput_MicGainSv.NotifySubscriber();
            ActiveInputPadSv.NotifySubscriber();
            ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
            ActiveInputTrimStereoOffsetSv.NotifySubscriber();
            ActiveInput_TrimGainSV.NotifySubscriber();
            ActiveInput_TypeSV.NotifySubscriber();
            ActiveInput_DelayGroup.NotifySubscriber();

            //Keep the paired channel's right mic gain in step
            StateVars tempSV = parent.getSV((UInt16)1);
            if (((StateVarsSwitch)tempSV).Data == 6)
            {
                StateVars PairedSV;
                InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.MicGainRightChannel, out PairedSV);
                ((StateVarsGain)PairedSV).Data = ActiveInput_MicGainSv.Data;
                PairedSV.NotifySubscriber();
            }
            // The driver gets the new patch first, then delay switch, delay value, phase and trim,
            // all read from the mirrors filled above. Mic gain is not sent to the driver here.
            InputMicDriver.InputPatchChanged((UInt16)ActiveInput_AudioPatchSv.Data);
            InputMicDriver.DelaySwValueChanged((byte)ActiveInput_DelaySwSV.Data);
            InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
            InputMicDriver.PhaseValueChanged((byte)ActiveInput_PhaseSwSv.Data);
            InputMicDriver.TrimValueChanged(ActiveInput_TrimGainSV.Data);

            ProcessInputGainControlMode((UInt16)ActiveInput_AudioPatchSv.Data);
            // Runs after the driver has the new patch, so the return source is chosen for the
            // current patch state.
            ProcessUnsignedInputMode(assignNoInputPatchedValue);
            // Notified last, so any subscriber reacting to the selection finds the mirrors, status
            // word and driver already switched.
            Select_A_B_sv.NotifySubscriber();
        }
        private void ProcessInputAB_Mode(UInt16 SvID, bool FromAutoMationFlag = false)
        {
        }
        private void ProcessMixGainA(UInt16 SvID, bool FromAutoMationFlag = false)
        {
        }
        private void ProcessMixGainB(UInt16 SvID, bool FromAutoMationFlag = false)
        {
        }

        private void ProcessInputA_AudioPatchName(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            ActiveInputPatchNameSv.Data = InputA_PatchNameSv.Data;
            ActiveInputPatchNameSv.NotifySubscriber();
        }
        private void ProcessInputB_AudioPatchName(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            ActiveInputPatchNameSv.Data = InputB_PatchNameSv.Data;
            ActiveInputPatchNameSv.NotifySubscriber();
        }




        /// <summary>
        /// Claims MainInputA_RackSocketNo on MainInputA_RackPatch for this parent under the
        /// InputMainA_AudioPatch id. It then reads the rack's stored phantom, pad and mic gain for
        /// that socket into source A. The caller must set both fields first. The values are stored
        /// without notifying; when A is selected, the caller's phantom, gain and pad handlers
        /// notify them.
        /// </summary>
        void ProcessInputMainA_AudioPatchExtracted()
        {

            MainInputA_RackPatch.AssignInputAudioPatch(MainInputA_RackSocketNo, (UInt16)InputChannelSvIds.InputMainA_AudioPatch, parent);
            InputA_PhantomSwSv.Data = MainInputA_RackPatch.getPhamtonPowerData(MainInputA_RackSocketNo);
            InputA_PadSv.Data = MainInputA_RackPatch.getMicLineData(MainInputA_RackSocketNo);
            InputA_MicGainSv.Data = MainInputA_RackPatch.getMicGainData(MainInputA_RackSocketNo);
        }





        /// <summary>
        /// Same as the A version: claims MainInputB_RackSocketNo on MainInputB_RackPatch and reads
        /// that socket's phantom, pad and mic gain into source B.
        /// </summary>
        void ProcessInputMainB_AudioPatchExtracted()
        {

            MainInputB_RackPatch.AssignInputAudioPatch(MainInputB_RackSocketNo, (UInt16)InputChannelSvIds.InputMainB_AudioPatch, parent);
            InputB_PhantomSwSv.Data = MainInputB_RackPatch.getPhamtonPowerData(MainInputB_RackSocketNo);
            InputB_PadSv.Data = MainInputB_RackPatch.getMicLineData(MainInputB_RackSocketNo);
            InputB_MicGainSv.Data = MainInputB_RackPatch.getMicGainData(MainInputB_RackSocketNo);
        }

        /// <summary>
        /// Re-patches source A to the channel's saved patch number, if the device says that socket
        /// can be used. Otherwise nothing changes. The patch number bands pick the rack and the
        /// zero-based socket: 1 to 64 is IO rack 0, 65 to 128 is IO rack 1, 129 to 192 is local,
        /// 203 to 234 is Fx, 235 to 298 is the Waves rack, and 193 or 299 to 301 is aux. For
        /// example, patch 70 is IO rack 1, socket 5.
        /// </summary>
        public void ProcessInputMainA_AudioPatch(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // The new patch number comes from the parent channel's SavedPatchsV, not from SvID.
            // The old one is captured before the state variable is overwritten, so the previous
            // socket can still be released.
            UInt16 SavedPatchNo = ((InputChannel)parent).SavedPatchsV.Data;
            UInt16 PrevPatchVal = (UInt16)InputMainA_AudioPatchSv.Data;
            //Check whether the assigned patch value Usable?
            if (((AudioDevice)parent.MyDeviceManager).isthisInputSocketUsable(SavedPatchNo))
            {
                // Stored and notified before any rack work. If the device reports the socket
                // unusable, the method does nothing at all, and the old patch and its rack claim
                // stay as they were.
                InputMainA_AudioPatchSv.Data = SavedPatchNo;
                ((StateVars)InputMainA_AudioPatchSv).NotifySubscriber();

                // The old socket is released first, so the rack no longer lists this channel
                // before the new one is claimed. The socket number is then set to 65535, which
                // stands for "none".
                if ((PrevPatchVal >= 1) && (PrevPatchVal <= 64))
                {
                    // Example: previous patch 10 releases socket 9 of IO rack 0.
                    MainInputA_RackSocketNo = ((UInt16)(PrevPatchVal - 1));
                    ((AudioDevice)parent.MyDeviceManager).IO_RackArray[0].RemoveInputAudioPatch((UInt16)MainInputA_RackSocketNo, (UInt16)InputChannelSvIds.InputMainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 65535;
                }

                else if ((PrevPatchVal >= 65) && (PrevPatchVal <= 128))
                {

                    // Example: previous patch 100 releases socket 35 of IO rack 1.
                    MainInputA_RackSocketNo = ((UInt16)(PrevPatchVal - 65));
                    ((AudioDevice)parent.MyDeviceManager).IO_RackArray[1].RemoveInputAudioPatch((UInt16)MainInputA_RackSocketNo, (UInt16)InputChannelSvIds.InputMainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal >= 129) && (PrevPatchVal <= 192))
                {
                    MainInputA_RackSocketNo = ((UInt16)(PrevPatchVal - 129));
                    ((AudioDevice)parent.MyDeviceManager).LocalIO_Rack.RemoveInputAudioPatch((UInt16)MainInputA_RackSocketNo, (UInt16)InputChannelSvIds.InputMainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal >= 235) && (PrevPatchVal <= 298))
                {
                    // Example: previous patch 240 releases Waves socket 5.
                    MainInputA_RackSocketNo = ((UInt16)(PrevPatchVal - 235));
                    ((AudioDevice)parent.MyDeviceManager).Waves_IO_Rack.RemoveInputAudioPatch((UInt16)MainInputA_RackSocketNo, (UInt16)InputChannelSvIds.InputMainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal >= 203) && (PrevPatchVal <= 234))
                {
                    MainInputA_RackSocketNo = ((UInt16)(PrevPatchVal - 203));
                    ((AudioDevice)parent.MyDeviceManager).Fx_IO_Rack.RemoveInputAudioPatch((UInt16)MainInputA_RackSocketNo, (UInt16)InputChannelSvIds.InputMainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal == 193) || ((PrevPatchVal >= 299) && (PrevPatchVal <= 301)))
                {
                    // Aux patch numbers are not one continuous range, so the socket comes from
                    // ConvertAuxInputPatch rather than a fixed offset. A previous patch of 0, of
                    // 194 to 202, or above 301 matches no band, and nothing is released.
                    MainInputA_RackSocketNo = Galritra.Objects.BaseObject.ConvertAuxInputPatch(PrevPatchVal);
                    ((AudioDevice)parent.MyDeviceManager).Aux_IO_Rack.RemoveInputAudioPatch((UInt16)MainInputA_RackSocketNo, (UInt16)InputChannelSvIds.InputMainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 65535;
                }

                // The new band is taken from the stored patch; the socket is offset from
                // SavedPatchNo, which has just been stored. ProcessInputMainA_AudioPatchExtracted
                // claims the socket and reads back the rack's phantom, pad and gain.
                if ((InputMainA_AudioPatchSv.Data >= 1) && (InputMainA_AudioPatchSv.Data <= 64))
                {
                    // Example: saved patch 64 gives socket 63 of IO rack 0, the last socket in the
                    // band.
                    MainInputA_RackSocketNo = ((UInt16)(SavedPatchNo - 1));
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[0];
                    ProcessInputMainA_AudioPatchExtracted();
                }

                else if ((InputMainA_AudioPatchSv.Data >= 65) && (InputMainA_AudioPatchSv.Data <= 128))
                {
                    MainInputA_RackSocketNo = ((UInt16)(SavedPatchNo - 65));
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[1];
                    ProcessInputMainA_AudioPatchExtracted();
                }

                else if ((InputMainA_AudioPatchSv.Data >= 129) && (InputMainA_AudioPatchSv.Data <= 192))
                {
                    // Example: saved patch 150 gives socket 21 of the local rack.
                    MainInputA_RackSocketNo = ((UInt16)(SavedPatchNo - 129));
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).LocalIO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }

                else if ((InputMainA_AudioPatchSv.Data >= 203) && (InputMainA_AudioPatchSv.Data <= 234))
                {
                    // Example: saved patch 210 gives socket 7 of the Fx rack.
                    MainInputA_RackSocketNo = ((UInt16)(SavedPatchNo - 203));
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).Fx_IO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }
                else if ((InputMainA_AudioPatchSv.Data >= 235) && (InputMainA_AudioPatchSv.Data <= 298))
                {
                    MainInputA_RackSocketNo = ((UInt16)(SavedPatchNo - 235));
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).Waves_IO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }
                else if ((InputMainA_AudioPatchSv.Data == 193) || ((SavedPatchNo >= 299) && (SavedPatchNo <= 301)))
                {
                    MainInputA_RackSocketNo = Galritra.Objects.BaseObject.ConvertAuxInputPatch(SavedPatchNo);
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).Aux_IO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }

                ((AudioDevice)parent.MyDeviceManager).processInputUsedPatch(PrevPatchVal, SavedPatchNo);
                String SocketName;
                String SocketTypeName;
                // The socket type and its display name are refreshed for every patch change,
                // whether or not A is active.
                InputA_TypeSV.Data = (byte)((AudioDevice)parent.MyDeviceManager).getInputCurrentSocketType(InputMainA_AudioPatchSv.Data, out SocketName, out SocketTypeName);
                InputA_PatchNameSv.Data = SocketTypeName;
                // The active mirrors, the driver and the paired channel are touched only when A is
                // the selected source.
                if (Select_A_B_sv.Data == 0)
                {
                    // Only the rack is copied here. The phantom and pad handlers called below copy
                    // MainInputA_RackSocketNo into the active socket before their rack writes.
                    MainInputActive_RackPatch = MainInputA_RackPatch;
                    ActiveInput_TypeSV.Data = InputA_TypeSV.Data;
                    // When the parent's switch with id 1 is 6, the paired channel's InputA_Type
                    // and ActiveInput_Right_Type take this channel's new active type and are
                    // notified.
                    StateVars AinputChannelAndPairChannelSelectionForLinkMode = parent.getSV((UInt16)1);
                    if (((StateVarsSwitch)AinputChannelAndPairChannelSelectionForLinkMode).Data == 6)
                    {
                        StateVars InputTypeASourceConpairedMono;
                        StateVars InputTypeARightSourecofPired;
                        InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                        //For LInk Parameter
                        pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.InputA_Type, out InputTypeASourceConpairedMono);
                        pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.ActiveInput_Right_Type, out InputTypeARightSourecofPired);
                        ((StateVarsSwitch)(InputTypeASourceConpairedMono)).Data = ActiveInput_TypeSV.Data;
                        ((StateVarsSwitch)(InputTypeARightSourecofPired)).Data = ActiveInput_TypeSV.Data;
                        InputTypeASourceConpairedMono.NotifySubscriber();
                        InputTypeARightSourecofPired.NotifySubscriber();
                    }
                    // The patch, name, phantom, pad and gain mirrors are all filled before any of
                    // them is notified.
                    ActiveInput_AudioPatchSv.Data = InputMainA_AudioPatchSv.Data;
                    ActiveInputPatchNameSv.Data = InputA_PatchNameSv.Data;
                    ActiveInput_PhantomSwSv.Data = InputA_PhantomSwSv.Data;
                    ActiveInputPadSv.Data = InputA_PadSv.Data;
                    ActiveInput_MicGainSv.Data = InputA_MicGainSv.Data;
                    ActiveInputPatchNameSv.NotifySubscriber();
                    ActiveInput_AudioPatchSv.NotifySubscriber();
                    ActiveInput_TypeSV.NotifySubscriber();
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    ActiveInputPadSv.NotifySubscriber();
                    ActiveInput_MicGainSv.NotifySubscriber();

                    // The driver gets the new patch before the per-setting handlers run, so the
                    // gain they send applies to the new input.
                    InputMicDriver.InputPatchChanged(ActiveInput_AudioPatchSv.Data);
                    // These run after the mirrors are filled, so that the phantom, gain and pad
                    // read back from the rack are checked against each other and sent to the
                    // driver.
                    ProcessInputA_PhantomSw((UInt16)InputChannelSvIds.InputPhantomSwA);
                    ProcessMicGainA((UInt16)InputChannelSvIds.MicGainA);
                    ProcessInputPadA((UInt16)InputChannelSvIds.InputPadA);
                    ProcessInputGainControlMode(ActiveInput_AudioPatchSv.Data);
                    // Patch 0 with the insert return off counts as no input. Any other patch, or
                    // the return switched on, clears the no-input state in
                    // ProcessUnsignedInputMode.
                    bool assignNoInputPatchedValue = false;
                    if (InputMainA_AudioPatchSv.Data == 0 && ((InputChannel)parent).InsertReturnSwSv.Data == Switch_OFF)
                    { assignNoInputPatchedValue = true; }
                    ProcessUnsignedInputMode(assignNoInputPatchedValue);
                }

            }
        }

        /// <summary>
        /// Sends the "no input patched" state to the owning channel's driver. For an output channel
        /// the insert return source is passed as 0.
        /// </summary>
        private void ProcessUnsignedInputMode(bool AssignValue)
        {
            //This checks whether normalisation is happening for input or output
            if (parent.GetType() == typeof(InputChannel))
            {
                ((InputChannel)parent).NoInputPatched = AssignValue;
                ((InputChannel)parent).Micdriver.SelectReturnSource(((InputChannel)parent).InsertReturnSwSv.Data, ((InputChannel)parent).HardMuteActive, AssignValue, ((InputChannel)parent).InsertReturnSourceSv.Data);
            }
            else
            {
                ((OutputChannel)parent).NoInputPatched = AssignValue;
                ((OutputChannel)parent).Micdriver.SelectReturnSource(((OutputChannel)parent).InsertReturnSwSv.Data, ((OutputChannel)parent).HardMuteActive, AssignValue, 0);
            }
        }

        /// <summary>
        /// Mirror of the source A patch handler for source B. It takes effect on the active state
        /// only when Select_A_B is 1.
        /// </summary>
        public void ProcessInputMainB_AudioPatch(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Same steps as for source A, using the B rack fields. Here the aux test for the new
            // patch reads the state variable for both 193 and 299 to 301.
            UInt16 SavedPatchNo = ((InputChannel)parent).SavedPatchsV.Data;
            UInt16 PrevPatchVal = (UInt16)InputMainB_AudioPatchSv.Data;
            //Check whether the assigned patch value Usable?
            if (((AudioDevice)parent.MyDeviceManager).isthisInputSocketUsable(SavedPatchNo))
            {
                // Stored and notified before any rack work. An unusable socket leaves everything
                // unchanged, including the old claim.
                InputMainB_AudioPatchSv.Data = SavedPatchNo;
                ((StateVars)InputMainB_AudioPatchSv).NotifySubscriber();

                #region Reset handled Area

                if ((PrevPatchVal >= 1) && (PrevPatchVal <= 64))
                {
                    // Example: previous patch 1 releases socket 0 of IO rack 0.
                    MainInputB_RackSocketNo = ((UInt16)(PrevPatchVal - 1));
                    ((AudioDevice)parent.MyDeviceManager).IO_RackArray[0].RemoveInputAudioPatch((UInt16)MainInputB_RackSocketNo, (UInt16)InputChannelSvIds.InputMainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal >= 65) && (PrevPatchVal <= 128))
                {
                    MainInputB_RackSocketNo = ((UInt16)(PrevPatchVal - 65));
                    ((AudioDevice)parent.MyDeviceManager).IO_RackArray[1].RemoveInputAudioPatch((UInt16)MainInputB_RackSocketNo, (UInt16)InputChannelSvIds.InputMainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal >= 129) && (PrevPatchVal <= 192))
                {
                    MainInputB_RackSocketNo = ((UInt16)(PrevPatchVal - 129));
                    ((AudioDevice)parent.MyDeviceManager).LocalIO_Rack.RemoveInputAudioPatch((UInt16)MainInputB_RackSocketNo, (UInt16)InputChannelSvIds.InputMainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal >= 203) && (PrevPatchVal <= 234))
                {
                    MainInputB_RackSocketNo = ((UInt16)(PrevPatchVal - 203));
                    ((AudioDevice)parent.MyDeviceManager).Fx_IO_Rack.RemoveInputAudioPatch((UInt16)MainInputB_RackSocketNo, (UInt16)InputChannelSvIds.InputMainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 65535;
                }
                else if ((PrevPatchVal >= 235) && (PrevPatchVal <= 298))
                {

                    MainInputB_RackSocketNo = ((UInt16)(PrevPatchVal - 235));
                    ((AudioDevice)parent.MyDeviceManager).Waves_IO_Rack.RemoveInputAudioPatch((UInt16)MainInputB_RackSocketNo, (UInt16)InputChannelSvIds.InputMainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 65535;

                }
                else if ((PrevPatchVal == 193) || ((PrevPatchVal >= 299) && (PrevPatchVal <= 301)))
                {

                    // Aux numbers go through ConvertAuxInputPatch instead of a fixed offset.
                    MainInputB_RackSocketNo = Galritra.Objects.BaseObject.ConvertAuxInputPatch(PrevPatchVal);
                    ((AudioDevice)parent.MyDeviceManager).Aux_IO_Rack.RemoveInputAudioPatch((UInt16)MainInputB_RackSocketNo, (UInt16)InputChannelSvIds.InputMainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 65535;

                }
                #endregion
                if ((InputMainB_AudioPatchSv.Data >= 1) && (InputMainB_AudioPatchSv.Data <= 64))
                {
                    // Example: saved patch 65 gives socket 0 of IO rack 1.
                    MainInputB_RackSocketNo = ((UInt16)(SavedPatchNo - 1));
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[0];
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if ((InputMainB_AudioPatchSv.Data >= 65) && (InputMainB_AudioPatchSv.Data <= 128))
                {
                    MainInputB_RackSocketNo = ((UInt16)(SavedPatchNo - 65));
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[1];
                    ProcessInputMainB_AudioPatchExtracted();
                }

                else if ((InputMainB_AudioPatchSv.Data >= 129) && (InputMainB_AudioPatchSv.Data <= 192))
                {
                    MainInputB_RackSocketNo = ((UInt16)(SavedPatchNo - 129));
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).LocalIO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if ((InputMainB_AudioPatchSv.Data >= 203) && (InputMainB_AudioPatchSv.Data <= 234))
                {
                    MainInputB_RackSocketNo = ((UInt16)(SavedPatchNo - 203));
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).Fx_IO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if ((InputMainB_AudioPatchSv.Data >= 235) && (InputMainB_AudioPatchSv.Data <= 298))
                {

                    // Example: saved patch 298 gives Waves socket 63.
                    MainInputB_RackSocketNo = ((UInt16)(SavedPatchNo - 235));
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).Waves_IO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if ((InputMainB_AudioPatchSv.Data == 193) || ((InputMainB_AudioPatchSv.Data >= 299) && (InputMainB_AudioPatchSv.Data <= 301)))
                {

                    MainInputB_RackSocketNo = Galritra.Objects.BaseObject.ConvertAuxInputPatch(SavedPatchNo);
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).Aux_IO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();

                }
                ((AudioDevice)parent.MyDeviceManager).processInputUsedPatch(PrevPatchVal, SavedPatchNo);
                String SocketName;
                String SocketTypeName;
                // The socket type and name for B are refreshed for every accepted patch, whether
                // or not B is selected.
                InputB_TypeSV.Data = (byte)((AudioDevice)parent.MyDeviceManager).getInputCurrentSocketType(InputMainB_AudioPatchSv.Data, out SocketName, out SocketTypeName);
                InputB_PatchNameSv.Data = SocketTypeName;
                // The active mirrors, paired channel, driver and rack follow B only when
                // Select_A_B is exactly 1.
                if (Select_A_B_sv.Data == 1)
                {
                    // Only the rack is copied; the B phantom and pad handlers below set the active
                    // socket.
                    MainInputActive_RackPatch = MainInputB_RackPatch;
                    ActiveInput_TypeSV.Data = InputB_TypeSV.Data;
                    StateVars BinputChannelAndPairChannelSelectionForLinkMode = parent.getSV((UInt16)1);
                    if (((StateVarsSwitch)BinputChannelAndPairChannelSelectionForLinkMode).Data == 6)
                    {
                        StateVars InputTypeASourceConpairedMono;
                        StateVars InputTypeARightSourecofPired;
                        InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                        //For LInk Parameter
                        pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.InputB_Type, out InputTypeASourceConpairedMono);
                        pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.ActiveInput_Right_Type, out InputTypeARightSourecofPired);
                        ((StateVarsSwitch)(InputTypeASourceConpairedMono)).Data = ActiveInput_TypeSV.Data;
                        ((StateVarsSwitch)(InputTypeARightSourecofPired)).Data = ActiveInput_TypeSV.Data;
                        InputTypeASourceConpairedMono.NotifySubscriber();
                        InputTypeARightSourecofPired.NotifySubscriber();
                    }
                    ActiveInput_AudioPatchSv.Data = InputMainB_AudioPatchSv.Data;
                    ActiveInputPatchNameSv.Data = InputB_PatchNameSv.Data;
                    ActiveInput_PhantomSwSv.Data = InputB_PhantomSwSv.Data;
                    ActiveInputPadSv.Data = InputB_PadSv.Data;
                    ActiveInput_MicGainSv.Data = InputB_MicGainSv.Data;
                    ActiveInputPatchNameSv.NotifySubscriber();
                    ActiveInput_AudioPatchSv.NotifySubscriber();
                    ActiveInput_TypeSV.NotifySubscriber();
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    ActiveInputPadSv.NotifySubscriber();
                    ActiveInput_MicGainSv.NotifySubscriber();
                    // Patch first, then the phantom, gain and pad handlers for B, which carry the
                    // rack's values on to the driver and the rack.
                    InputMicDriver.InputPatchChanged(ActiveInput_AudioPatchSv.Data);
                    ProcessInputB_PhantomSw((UInt16)InputChannelSvIds.InputPhantomSwB);
                    ProcessMicGainB((UInt16)InputChannelSvIds.MicGainB);
                    ProcessInputPadB((UInt16)InputChannelSvIds.InputPadB);
                    ProcessInputGainControlMode(ActiveInput_AudioPatchSv.Data);
                    // Same no-input rule as for A, applied to B's patch.
                    bool assignNoInputPatchedValue = false;
                    if (InputMainB_AudioPatchSv.Data == 0 && ((InputChannel)parent).InsertReturnSwSv.Data == Switch_OFF)
                    { assignNoInputPatchedValue = true; }
                    ProcessUnsignedInputMode(assignNoInputPatchedValue);
                }

            }
        }

        /// <summary>
        /// Phantom for source A. With the pad on (line level), phantom is forced off. Otherwise,
        /// when A is selected, the value is mirrored, flagged and sent to the rack. The value 18
        /// passed to the rack is the id of this source's setting.
        /// </summary>
        public void ProcessInputA_PhantomSw(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // With the pad on, phantom is cleared on source A only. The mirror, status bit and
            // rack are not touched in that case, and the final notify reports the cleared value.
            if (InputA_PadSv.Data == 1)
            {
                //No Phatom for Line
                InputA_PhantomSwSv.Data = 0;
            }
            else
            {
                if (Select_A_B_sv.Data == 0)
                {
                    // The active socket is pointed at A's socket before any rack call below.
                    MainInputActive_RackSocketNo = MainInputA_RackSocketNo;
                    if ((InputA_PhantomSwSv.Data == 1) && (InputA_PadSv.Data == 1) && (!FromAutoMationFlag))
                    {
                        //No Phatom for Line
                        InputA_PadSv.Data = 0;
                        InputA_PadSv.NotifySubscriber();
                        //Active Input
                        ActiveInputPadSv.Data = InputA_PadSv.Data;
                        ActiveInputPadSv.NotifySubscriber();

                        if (MainInputActive_RackPatch != null)
                        {
                            //To Update LeftChannel value in Rack
                            MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputA_PadSv.Data, 18, parent);
                        }
                    }
                    // The mirror takes A's phantom, and status bit 0 is rebuilt from it.
                    ActiveInput_PhantomSwSv.Data = InputA_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data,
                                            (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhantomSw);

                    // Without a claimed rack socket, only the state and the status bit change.
                    if (MainInputActive_RackPatch != null)
                    {
                        //To Update LeftChannel value in Rack
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputA_PhantomSwSv.Data, 18, parent);
                    }
                }
            }

            // Source A's phantom is notified in every case, including when B is selected and
            // nothing else happened.
            InputA_PhantomSwSv.NotifySubscriber();
        }
        /// <summary>
        /// Phantom for source B. Same rules as A; the rack is given 19.
        /// </summary>
        public void ProcessInputB_PhantomSw(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Pad on forces B's phantom to 0, with no mirror, flag or rack change.
            if (InputB_PadSv.Data == 1)
            {
                //No Phatom for Line
                InputB_PhantomSwSv.Data = 0;
            }
            else
            {
                // B's phantom reaches the mirror, status bit 0 and the rack only when Select_A_B
                // is exactly 1.
                if (Select_A_B_sv.Data == 1)
                {
                    MainInputActive_RackSocketNo = MainInputB_RackSocketNo;
                    if ((InputB_PhantomSwSv.Data == 1) && (InputB_PadSv.Data == 1) && (!FromAutoMationFlag))
                    {
                        //No Phatom for Line
                        InputB_PadSv.Data = 0;
                        InputB_PadSv.NotifySubscriber();
                        //Active Input
                        ActiveInputPadSv.Data = InputB_PadSv.Data;
                        ActiveInputPadSv.NotifySubscriber();
                        if (MainInputActive_RackPatch != null)
                        {
                            //To UpdateRightChannel value in Rack
                            MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputB_PadSv.Data, 19, parent);
                        }
                    }
                    // Mirror and status bit 0 follow B's phantom.
                    ActiveInput_PhantomSwSv.Data = InputB_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data,
                                            (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhantomSw);

                    if (MainInputActive_RackPatch != null)
                    {
                        //To UpdateRightChannel value in Rack
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputB_PhantomSwSv.Data, 19, parent);
                    }

                }
            }
            // Notified in every case, as for A.
            InputB_PhantomSwSv.NotifySubscriber();
        }

        /// <summary>
        /// Mic gain only applies to input types 2 and 3. The gain is rounded with AdjustToPointFive
        /// before use. Other types leave the value as it is and do nothing else.
        /// </summary>
        public void ProcessMicGainA(UInt16 SvID, bool FromAutoMationFlag = false)
        {

            // Example: type 2 with A selected: the adjusted gain is stored and notified, mirrored,
            // sent to the driver and, if a rack is active, written to the active socket with 18.
            if (InputA_TypeSV.Data == 2 || InputA_TypeSV.Data == 3)
            {
                // The adjusted value replaces the stored gain before it is notified or sent
                // anywhere.
                InputA_MicGainSv.Data = BaseObject.AdjustToPointFive(InputA_MicGainSv.Data);
                InputA_MicGainSv.NotifySubscriber();
                if (Select_A_B_sv.Data == 0)
                {
                    ActiveInput_MicGainSv.Data = InputA_MicGainSv.Data;
                    ActiveInput_MicGainSv.NotifySubscriber();

                    // Driver first, then the rack, at whichever socket the last handler set as
                    // active.
                    InputMicDriver.MicValueChanged(InputA_MicGainSv.Data);

                    if (MainInputActive_RackPatch != null)
                    {
                        MainInputActive_RackPatch.SetMicGainValue(MainInputActive_RackSocketNo, InputA_MicGainSv.Data, 18, parent);
                    }

                }
                //Workfor Link mode
                StateVars currentType = parent.getSV((UInt16)1);
                if (((StateVarsSwitch)currentType).Data == 6)
                {
                    StateVars PairedMicGainRightSV;
                    InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                    pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.MicGainRightChannel, out PairedMicGainRightSV);
                    ((StateVarsGain)(PairedMicGainRightSV)).Data = ActiveInput_MicGainSv.Data;
                    PairedMicGainRightSV.NotifySubscriber();
                }
            }
        }
        /// <summary>
        /// In link mode 6, copies this channel's active input type to the paired channel's
        /// InputA_Type and right type.
        /// </summary>
        public void ProcessInputGainControlModeRight_RightStereo()
        {
            //Workfor Link mode
            StateVars LinkAssignedStateVar = parent.getSV((UInt16)1);
            // Only switch value 6 does anything; in that case the paired channel must exist and
            // hold both ids.
            if (((StateVarsSwitch)LinkAssignedStateVar).Data == 6)
            {

                StateVars ThisChannelType;
                StateVars PairedRightTypeComapared;
                InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.InputA_Type, out ThisChannelType);
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.ActiveInput_Right_Type, out PairedRightTypeComapared);
                ((StateVarsSwitch)(ThisChannelType)).Data = ActiveInput_TypeSV.Data;
                ((StateVarsSwitch)(PairedRightTypeComapared)).Data = ActiveInput_TypeSV.Data;
                ThisChannelType.NotifySubscriber();
                PairedRightTypeComapared.NotifySubscriber();
            }
        }

        public void ProcessMicGainB(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Same rules as ProcessMicGainA for source B. It reaches the driver and rack only when
            // Select_A_B is exactly 1 and passes 19 to the rack.
            if (InputB_TypeSV.Data == 2 || InputB_TypeSV.Data == 3)
            {
                InputB_MicGainSv.Data = BaseObject.AdjustToPointFive(InputB_MicGainSv.Data);
                InputB_MicGainSv.NotifySubscriber();
                if (Select_A_B_sv.Data == 1)
                {
                    ActiveInput_MicGainSv.Data = InputB_MicGainSv.Data;
                    ActiveInput_MicGainSv.NotifySubscriber();
                    InputMicDriver.MicValueChanged(InputB_MicGainSv.Data);
                    if (MainInputActive_RackPatch != null)
                    {
                        MainInputActive_RackPatch.SetMicGainValue(MainInputActive_RackSocketNo, InputB_MicGainSv.Data, 19, parent);
                    }
                }
                //Workfor Link mode
                StateVars currentType = parent.getSV((UInt16)1);
                // The link copy again uses the selected source's gain, whichever source this
                // handler belongs to.
                if (((StateVarsSwitch)currentType).Data == 6)
                {
                    StateVars PairedMicGainRightSV;
                    InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                    pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.MicGainRightChannel, out PairedMicGainRightSV);
                    ((StateVarsGain)(PairedMicGainRightSV)).Data = ActiveInput_MicGainSv.Data;
                    PairedMicGainRightSV.NotifySubscriber();
                }
            }
        }



        /// <summary>
        /// Pad for source A. When A is selected and the pad goes on, phantom is turned off first,
        /// unless the change comes from automation. The new pad is then sent to the rack.
        /// </summary>
        public void ProcessInputPadA(UInt16 SvID, bool FromAutoMationFlag = false)
        {

            // Source A's pad is notified first, in every case; the rest runs only with A selected.
            InputA_PadSv.NotifySubscriber();
            if (Select_A_B_sv.Data == 0)
            {
                // The active socket is pointed at A before the phantom and pad rack writes.
                MainInputActive_RackSocketNo = MainInputA_RackSocketNo;

                // Turning the pad on drops A's phantom unless the change comes from automation; an
                // automation change leaves both as sent. Example: phantom 1 and pad set to 1 by a
                // user: phantom becomes 0, the rack is told, and status bit 0 clears.
                if ((InputA_PhantomSwSv.Data == 1) && (InputA_PadSv.Data == 1) && (!FromAutoMationFlag))
                {
                    //No Phatom for Line
                    InputA_PhantomSwSv.Data = 0;
                    InputA_PhantomSwSv.NotifySubscriber();
                    ActiveInput_PhantomSwSv.Data = InputA_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    if (MainInputActive_RackPatch != null)
                    {
                        //To Update LeftChannel value in Rack
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputA_PhantomSwSv.Data, 18, parent);
                    }
                    // Only bit 0 changes here; this handler does not touch the pad bits of the
                    // status word.
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data,
                                           (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhantomSw);
                }

                // The pad mirror and the rack follow any phantom change, so the rack sees phantom
                // off before the pad change.
                ActiveInputPadSv.Data = InputA_PadSv.Data;
                ActiveInputPadSv.NotifySubscriber();

                if (MainInputActive_RackPatch != null)
                {
                    //To Update LeftChannel value in Rack
                    MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputA_PadSv.Data, 18, parent);
                }
            }
        }

        /// <summary>
        /// Pad for source B. Same rules as A; the rack is given 19.
        /// </summary>
        public void ProcessInputPadB(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Same steps as ProcessInputPadA for source B when Select_A_B is exactly 1, passing 19
            // to the rack.
            InputB_PadSv.NotifySubscriber();
            if (Select_A_B_sv.Data == 1)
            {
                MainInputActive_RackSocketNo = MainInputB_RackSocketNo;

                // Automation may set pad and phantom together; only a non-automation pad change
                // drops phantom.
                if ((InputB_PhantomSwSv.Data == 1) && (InputB_PadSv.Data == 1) && (!FromAutoMationFlag))
                {
                    //No Phatom for Line
                    InputB_PhantomSwSv.Data = 0;
                    InputB_PhantomSwSv.NotifySubscriber();
                    ActiveInput_PhantomSwSv.Data = InputB_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    if (MainInputActive_RackPatch != null)
                    {
                        //To Update RightChannel value in Rack
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputB_PhantomSwSv.Data, 19, parent);
                    }
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data,
                                           (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhantomSw);
                }
                // Mirror and rack take B's pad after any phantom change.
                ActiveInputPadSv.Data = InputB_PadSv.Data;
                ActiveInputPadSv.NotifySubscriber();

                if (MainInputActive_RackPatch != null)
                {
                    //To Update RightChannel value in Rack
                    MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputB_PadSv.Data, 19, parent);
                }
            }

        }

        /// <summary>
        /// Mic amp safe is set through the active rack. When IsAB is true, socket A is the target
        /// and B is passed as the reference socket. Nothing happens while no rack is active.
        /// </summary>
        public void Process_MicAmpSafe(Boolean SafeVal, Boolean IsA, Boolean IsAB)
        {
            // Without an active rack nothing is sent, whichever socket was asked for.
            if (MainInputActive_RackPatch != null)
            {
                // The reference socket is B's in every branch. Example: IsAB false and IsA true
                // targets A's socket and still passes B's socket as the reference.
                UInt16 ReferenceRackUInt16 = MainInputB_RackSocketNo;
                if (IsAB == false)
                {

                    if (IsA == true)
                    {
                        MainInputActive_RackSocketNo = MainInputA_RackSocketNo;
                    }
                    else
                    {
                        MainInputActive_RackSocketNo = MainInputB_RackSocketNo;
                    }
                }
                else
                {
                    MainInputActive_RackSocketNo = MainInputA_RackSocketNo;
                    ReferenceRackUInt16 = MainInputB_RackSocketNo;
                }
                // The call goes to the active rack even when the chosen socket belongs to the
                // other source. The active socket is left pointing at the chosen one.
                MainInputActive_RackPatch.SaveMicAmp(MainInputActive_RackSocketNo, SafeVal, IsAB, parent, ReferenceRackUInt16);
            }
        }
        /// <summary>
        /// The mirror, the flags and the driver follow A's phase only when A is selected.
        /// </summary>
        private void ProcessInputA_PhaseSw(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // A's phase is notified first; the mirror, status bit 1 and the driver follow only
            // when A is selected.
            InputA_PhaseSwSv.NotifySubscriber();
            if (Select_A_B_sv.Data == 0)
            {
                ActiveInput_PhaseSwSv.Data = InputA_PhaseSwSv.Data;
                ActiveInput_PhaseSwSv.NotifySubscriber();
                UpdatesInputStaustFlags(ActiveInput_PhaseSwSv.Data,
                                        (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhaseSw);
                InputMicDriver.PhaseValueChanged(ActiveInput_PhaseSwSv.Data);
            }

        }
        private void ProcessInputB_PhaseSw(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            ActiveInput_PhaseSwSv.Data = InputB_PhaseSwSv.Data;
            InputB_PhaseSwSv.NotifySubscriber();
            ActiveInput_PhaseSwSv.NotifySubscriber();
            UpdatesInputStaustFlags(ActiveInput_PhaseSwSv.Data,
                                   (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhaseSw);
            if (Select_A_B_sv.Data == 1)
            {
                InputMicDriver.PhaseValueChanged(ActiveInput_PhaseSwSv.Data);
            }
        }

        /// <summary>
        /// A source in a delay group sends its value to the group controller, which then sets the
        /// time for the whole group. It is not sent straight to the driver.
        /// </summary>
        private void ProcessInputA_DelayValue(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // With A outside any group, A's value and the mirror are notified, and the driver is
            // told only when A is selected.
            if (InputA_DelayGroupSV.Data == 255)
            {
                ActiveInput_DelayValueSV.Data = InputA_DelayValueSV.Data;
                InputA_DelayValueSV.NotifySubscriber();
                ActiveInput_DelayValueSV.NotifySubscriber();
                if (Select_A_B_sv.Data == 0)
                {

                    InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
                }
            }
            else
            {
                // In a group, the new value goes to the device's delay group controller under A's
                // group number; nothing is sent to the driver here.
                ActiveInput_DelayValueSV.Data = InputA_DelayValueSV.Data;
                InputA_DelayValueSV.NotifySubscriber();
                ActiveInput_DelayValueSV.NotifySubscriber();
                byte delaygroup = InputA_DelayGroupSV.Data;
                ((AudioDevice)parent.MyDeviceManager).DelayGroupControllerObj.updateDelaygroupTime(delaygroup, InputA_DelayValueSV.Data);
            }

        }
        private void ProcessInputB_DelayValue(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            ActiveInput_DelayValueSV.Data = InputB_DelayValueSV.Data;
            InputB_DelayValueSV.NotifySubscriber();
            ActiveInput_DelayValueSV.NotifySubscriber();
            // B in a group hands its value to the group controller. Outside a group, the driver
            // gets it only when Select_A_B is exactly 1.
            if (InputB_DelayGroupSV.Data != 255)
            {
                ((AudioDevice)parent.MyDeviceManager).DelayGroupControllerObj.updateDelaygroupTime(InputB_DelayGroupSV.Data, InputB_DelayValueSV.Data);
            }
            else if (Select_A_B_sv.Data == 1)
            {

                InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
            }
        }

        private void ProcessInputA_DelayGroup(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Only notifies. Assigning a group, and updating the mirrors, status bits and driver,
            // is done by Current_DelayGroup_Property.
            InputA_DelayGroupSV.NotifySubscriber();
        }

        private void ProcessInputB_DelayGroup(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Only notifies, as for A.
            InputB_DelayGroupSV.NotifySubscriber();
        }

        private void ProcessInputA_DelaySw(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // A's switch is notified first; the mirror, status bit 2 and the driver follow only
            // with A selected.
            InputA_DelaySwSV.NotifySubscriber();
            if (Select_A_B_sv.Data == 0)
            {
                ActiveInput_DelaySwSV.Data = InputA_DelaySwSV.Data;
                ActiveInput_DelaySwSV.NotifySubscriber();
                UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data,
                                        (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelaySw);
                InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
            }
        }
        private void ProcessInputB_DelaySw(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            ActiveInput_DelaySwSV.Data = InputB_DelaySwSV.Data;
            InputB_DelaySwSV.NotifySubscriber();
            ActiveInput_DelaySwSV.NotifySubscriber();
            UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data,
                                   (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelaySw);
            if (Select_A_B_sv.Data == 1)
            {
                InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
            }
        }


        /// <summary>
        /// Trim for source A. The driver is told only when A is selected. In link mode 6 the paired
        /// channel's right trim follows the active trim.
        /// </summary>
        private void ProcessInputA_Trim(UInt16 SvID, bool FromAutoMationFlag = false)
        {

            // Trim A is notified first; the mirror and the driver follow only with A selected.
            InputA_TrimGainSV.NotifySubscriber();
            if (Select_A_B_sv.Data == 0)
            {

                ActiveInput_TrimGainSV.Data = InputA_TrimGainSV.Data;
                ActiveInput_TrimGainSV.NotifySubscriber();
                InputMicDriver.TrimValueChanged(ActiveInput_TrimGainSV.Data);
            }
            // With the parent's id 1 switch at 6, the paired channel's TrimRightChannel takes the
            // active trim. That is the selected source's trim, even when B is selected.
            StateVars currentType = parent.getSV((UInt16)1);
            if (((StateVarsSwitch)currentType).Data == 6)
            {
                StateVars PairedTrimRightSV;
                InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.TrimRightChannel, out PairedTrimRightSV);
                ((StateVarsGain)(PairedTrimRightSV)).Data = ActiveInput_TrimGainSV.Data;
                PairedTrimRightSV.NotifySubscriber();
            }
        }

        private void ProcessInputB_Trim(UInt16 SvID, bool FromAutoMationFlag = false)
        {

            // Same as the A trim for source B; the driver is told only when Select_A_B is exactly
            // 1.
            InputB_TrimGainSV.NotifySubscriber();
            if (Select_A_B_sv.Data == 1)
            {

                ActiveInput_TrimGainSV.Data = InputB_TrimGainSV.Data;
                ActiveInput_TrimGainSV.NotifySubscriber();
                InputMicDriver.TrimValueChanged(ActiveInput_TrimGainSV.Data);
            }

            // The link copy uses the active trim, as in the A handler.
            StateVars currentType = parent.getSV((UInt16)1);
            if (((StateVarsSwitch)currentType).Data == 6)
            {
                StateVars PairedTrimRightSV;
                InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.TrimRightChannel, out PairedTrimRightSV);
                ((StateVarsGain)(PairedTrimRightSV)).Data = ActiveInput_TrimGainSV.Data;
                PairedTrimRightSV.NotifySubscriber();
            }
        }

        /// <summary>
        /// Steps both gains of a stereo gang by half a dB in the direction the offset control moved
        /// from its centre of 30. Above 30 is up; 30 or below is down. Example: offset 31 with left
        /// 10 and right 12 gives 10.5 and 12.5.
        /// </summary>
        private void GetCurrentPosition(StateVars SvLeftMic, StateVars SvRightMic, out float newRightMic, out float newLeftMic, out bool shouldReturn)
        {
            // Assigned first because an out parameter must be set on every return path, including
            // the early ones below.
            shouldReturn = false;
            //Below logic is common for both Stereo adn SourceLink mode.But for LinkMode the logic need to ahd to both port (A and B);
            float CurrentLeftMicGain = ((StateVarsGain)SvLeftMic).Data;
            float CurrentRightMicGain = ((StateVarsGain)SvRightMic).Data;
            // The offset is read from the active mirror, which the caller has just set from the A
            // or B offset.
            float CurrentOffSetInGang = ActiveInputMicGainStereoOffsetSv.Data;
            // Only the sign matters: any offset above 30 steps up by 0.5, and 30 or below steps
            // down by 0.5, however far it moved. Example: offset 45 still gives +0.5.
            float CurrentDirectionInGang = CurrentOffSetInGang - 30;
            if (CurrentDirectionInGang > 0)
            {
                CurrentDirectionInGang = 0.5f;
            }
            else
            {
                CurrentDirectionInGang = -0.5f;
            }

            //To Keep Channel linking Mic gain value we are storing Channel SideGain value in this field 
            newLeftMic = CurrentLeftMicGain + CurrentDirectionInGang;
            // Both new values are computed before either is stored, so the range check can reject
            // the pair as a whole.
            newRightMic = CurrentRightMicGain + CurrentDirectionInGang;
            // If either side would pass the range limit (0 to 63), no gain is changed. The offset
            // is snapped back to centre and the caller is told to stop, so the two sides keep
            // their spacing.
            if (CurrentDirectionInGang >= 0)
            {
                // Example: left 62.8, right 63 and offset 35 give 63.3 and 63.5. Both exceed 63,
                // so nothing is stored and the offset is reset to 30.
                if (newLeftMic > 63f || newRightMic > 63f)
                {
                    ActiveInputMicGainStereoOffsetSv.Data = 30;
                    ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }
            else
            {
                // Example: left 0.3 with offset 20 gives -0.2, which is below 0, so neither side
                // moves.
                if (newLeftMic < 0f || newRightMic < 0f)
                {
                    ActiveInputMicGainStereoOffsetSv.Data = 30;
                    ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }

            //To Keep Channel matching Mic gainvalue ffor Right Channel
            ((StateVarsGain)SvLeftMic).Data = newLeftMic;
            ((StateVarsGain)SvRightMic).Data = newRightMic;
            ((InputChannel)parent).MicGainRightChannelSV.Data = newRightMic;
        }
        /// <summary>
        /// Handles the mic gain offset encoder for source A. It only acts when the link mode in SV
        /// 1 is 5. The offset works as a relative control: after each step it is put back to 30, so
        /// the next turn again reads as one step up or down.
        /// </summary>
        private void ProcessMicGainA_StereoOffset(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // The A offset is copied into the mirror first because GetCurrentPosition reads the
            // mirror, not InputA_MicGainStereoOffsetSv.
            ActiveInputMicGainStereoOffsetSv.Data = InputA_MicGainStereoOffsetSv.Data;
            InputA_MicGainStereoOffsetSv.NotifySubscriber();
            ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
            // In any mode other than 5, the offset is still mirrored and notified, but no gain
            // moves.
            StateVars sv = parent.getSV((UInt16)1);
            InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
            if (((StateVarsSwitch)sv).Data == 5)
            {
                StateVars sv_InputMicGainA;
                ((InputChannel)parent).SvMap.TryGetValue(InputChannelSvIds.ActiveInput_MicGain, out sv_InputMicGainA);
                StateVars sv_InputMicGainB;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.ActiveInput_MicGain, out sv_InputMicGainB);
                bool shouldReturn;
                float RightMic, LeftMic;
                // The out parameters are given in the order right, left to match the helper's
                // signature (newRightMic first).
                GetCurrentPosition(sv_InputMicGainA, sv_InputMicGainB, out RightMic, out LeftMic, out shouldReturn);
                // A rejected step ends here, with the offset already reset by the helper; no gain
                // is notified or passed on.
                if (shouldReturn) return;
                // The helper wrote the new gains without notifying, so both sides and the parent's
                // right channel gain are notified here.
                sv_InputMicGainA.NotifySubscriber();
                sv_InputMicGainB.NotifySubscriber();
                ((InputChannel)parent).MicGainRightChannelSV.NotifySubscriber();

                // The offset is put back to centre after a step, so each change from 30 counts as
                // exactly one step.
                ActiveInputMicGainStereoOffsetSv.Data = 30;
                ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
                // The paired channel's stored gain for the same source takes the right value, and
                // this channel's takes the left value. The MicGain handlers then push them to the
                // driver and the rack.
                StateVars RightMicGainSv = pairedChannelObj.getSV((UInt16)InputChannelSvIds.MicGainA);
                ((StateVarsGain)RightMicGainSv).Data = RightMic;
                // Example: offset 31, this channel at 20 and the paired channel at 24. RightMic is
                // 24.5 and goes to the paired MicGainA; LeftMic is 20.5 and goes to this channel's
                // MicGainA.
                StateVars LeftMicGainSv = ((InputChannel)parent).getSV((UInt16)InputChannelSvIds.MicGainA);
                ((StateVarsGain)LeftMicGainSv).Data = LeftMic;

                //To Work For Slider Only
                InputChannel.CommandHandler f;
                ((InputChannel)parent).SvFunctionMap.TryGetValue(InputChannelSvIds.MicGainA, out f);
                // Whatever handler this channel's map holds for MicGainA is run, so the new left
                // gain reaches its usual targets. With no handler, the stored value is simply left
                // in place.
                if (f != null)
                {
                    // The handlers are called with the offset's SvID, not the MicGain id. The
                    // MicGain handlers shown here do not read that argument.
                    f(SvID, false);
                }
                //To Work For InputPAnela and GAin Slider
                
                pairedChannelObj.SvFunctionMap.TryGetValue(InputChannelSvIds.MicGainA, out f);
                // The paired channel's handler is run the same way; if it has none, only its
                // active gain is notified.
                if (f != null)
                {
                    f(SvID, false);
                }
                else
                {
                    //WORK FOR OPanel Update handler 
                    sv_InputMicGainB.NotifySubscriber();
                }
            }

        }
        /// <summary>
        /// Mirror of the source A offset handler, acting on the B gains.
        /// </summary>
        private void ProcessMicGainB_StereoOffset(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Same path as the A offset: InputB_MicGainStereoOffsetSv is read into the mirror, and
            // the results are written into MicGainB on both channels.
            ActiveInputMicGainStereoOffsetSv.Data = InputB_MicGainStereoOffsetSv.Data;
            InputB_MicGainStereoOffsetSv.NotifySubscriber();
            ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
            StateVars sv = parent.getSV((UInt16)1);
            InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
            if (((StateVarsSwitch)sv).Data == 5)
            {
                StateVars sv_InputMicGainA;
                ((InputChannel)parent).SvMap.TryGetValue(InputChannelSvIds.ActiveInput_MicGain, out sv_InputMicGainA);
                StateVars sv_InputMicGainB;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.ActiveInput_MicGain, out sv_InputMicGainB);
              
                bool shouldReturn;
                float RightMic, LeftMic;
                GetCurrentPosition(sv_InputMicGainA, sv_InputMicGainB, out RightMic, out LeftMic, out shouldReturn);
                // A rejected step stops here, as for A.
                if (shouldReturn) return;
                sv_InputMicGainA.NotifySubscriber();
                sv_InputMicGainB.NotifySubscriber();
                ((InputChannel)parent).MicGainRightChannelSV.NotifySubscriber();
                ActiveInputMicGainStereoOffsetSv.Data = 30;
                ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
                // Right result to the paired MicGainB, left result to this channel's MicGainB.
                StateVars RightMicGainSv = pairedChannelObj.getSV((UInt16)InputChannelSvIds.MicGainB);
                ((StateVarsGain)RightMicGainSv).Data = RightMic;
                StateVars LeftMicGainSv = ((InputChannel)parent).getSV((UInt16)InputChannelSvIds.MicGainB);
                ((StateVarsGain)LeftMicGainSv).Data = LeftMic;

                //To Work For Slider Only
                InputChannel.CommandHandler f;
                ((InputChannel)parent).SvFunctionMap.TryGetValue(InputChannelSvIds.MicGainB, out f);
                if (f != null)
                {
                    f(SvID, false);
                }
                //To Work For InputPanel and Gain Slider
                pairedChannelObj.SvFunctionMap.TryGetValue(InputChannelSvIds.MicGainB, out f);
                if (f != null)
                {
                    f(SvID, false);
                }
                else
                {
                    sv_InputMicGainB.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Same gang step as the mic gain, but for trim: 0.1 dB per call within -20 to +20.
        /// Example: offset 29 with trims 0 and 19.95 gives -0.1 and 19.85.
        /// </summary>
        private void GetCurrentPositionTrim(StateVars SvLeftTrim, StateVars SvRightTrim, out float newRightTrim, out float newLeftTrim, out bool shouldReturn)
        {
            // Assigned at once because out parameters must be set on every return path.
            shouldReturn = false;
            //Below logic is common for both Stereo adn SourceLink mode.But for LinkMode the logic need to ahd to both port (A and B);
            float CurrentLeftTrimGain = ((StateVarsGain)SvLeftTrim).Data;
            float CurrentRightTrimGain = ((StateVarsGain)SvRightTrim).Data;
            float CurrentOffSetInGang = ActiveInputTrimStereoOffsetSv.Data;

            // Same sign rule as for mic gain: above 30 steps +0.1, and 30 or below steps -0.1.
            float CurrentDirectionInGang = CurrentOffSetInGang - 30;
            if (CurrentDirectionInGang > 0)
            {
                CurrentDirectionInGang = 0.1f;
            }
            else
            {
                CurrentDirectionInGang = -0.1f;
            }

            //To Keep Channel linking trim value we are storing Channel SideGain value in this field 
            newLeftTrim = CurrentLeftTrimGain + CurrentDirectionInGang;
            // Both sides are computed before the range check, so a step is applied to both sides
            // or to neither.
            newRightTrim = CurrentRightTrimGain + CurrentDirectionInGang;
            if (CurrentDirectionInGang >= 0)
            {
                // Example: trims 19.95 and 10 with offset 31 give 20.05 and 10.1. The first passes
                // 20, so nothing is stored and the offset returns to 30.
                if (newLeftTrim > 20f || newRightTrim > 20f)
                {
                    ActiveInputTrimStereoOffsetSv.Data = 30;
                    ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }
            else
            {
                // Example: trim -19.95 with offset 29 gives -20.05, which is below -20, so the
                // step is dropped.
                if (newLeftTrim < -20f || newRightTrim < -20f)
                {
                    ActiveInputTrimStereoOffsetSv.Data = 30;
                    ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }

            //To Keep Channel matching trim value for Right Channel
            ((StateVarsGain)SvLeftTrim).Data = newLeftTrim;
            ((StateVarsGain)SvRightTrim).Data = newRightTrim;
            ((InputChannel)parent).TrimRightChannelSV.Data = newRightTrim;

        }

        /// <summary>
        /// Trim version of the gang offset for source A, run only in link mode 5. The trim values
        /// come from ActiveInput_Trim on both channels.
        /// </summary>
        private void ProcessTrimA_StereoOffset(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // The A trim offset is copied into the mirror first because GetCurrentPositionTrim
            // reads the mirror.
            ActiveInputTrimStereoOffsetSv.Data = InputA_TrimStereoOffsetSv.Data;
            InputA_TrimStereoOffsetSv.NotifySubscriber();
            ActiveInputTrimStereoOffsetSv.NotifySubscriber();
            StateVars sv = parent.getSV((UInt16)1);
            InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
            // Any value other than 5 leaves only the stored and notified offset; no trim moves.
            if (((StateVarsSwitch)sv).Data == 5)
            {
                StateVars sv_InputMicGainA;
                ((InputChannel)parent).SvMap.TryGetValue(InputChannelSvIds.ActiveInput_Trim, out sv_InputMicGainA);
                StateVars sv_InputMicGainB;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.ActiveInput_Trim, out sv_InputMicGainB);
                bool shouldReturn;
                float RightMic, LeftMic;
                GetCurrentPositionTrim(sv_InputMicGainA, sv_InputMicGainB, out RightMic, out LeftMic, out shouldReturn);
                // A rejected step ends here, with the offset already reset.
                if (shouldReturn) return;
                sv_InputMicGainA.NotifySubscriber();
                sv_InputMicGainB.NotifySubscriber();
                ((InputChannel)parent).TrimRightChannelSV.NotifySubscriber();

                // Reset to centre so the next change reads as exactly one more 0.1 step.
                ActiveInputTrimStereoOffsetSv.Data = 30;
                ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                StateVars RightMicGainSv = pairedChannelObj.getSV((UInt16)InputChannelSvIds.InputA_Trim);
                ((StateVarsGain)RightMicGainSv).Data = RightMic;
                // Example: offset 31, this trim 2.0 and paired trim 3.0. The paired InputA_Trim
                // becomes 3.1 and this channel's InputA_Trim becomes 2.1; then each channel's
                // InputA_Trim handler runs.
                StateVars LeftMicGainSv = ((InputChannel)parent).getSV((UInt16)InputChannelSvIds.InputA_Trim);
                ((StateVarsGain)LeftMicGainSv).Data = LeftMic;

                //To Work For Slider Only
                InputChannel.CommandHandler f;
                ((InputChannel)parent).SvFunctionMap.TryGetValue(InputChannelSvIds.InputA_Trim, out f);
                // Running this channel's registered InputA_Trim handler pushes the new left trim
                // on to its usual targets.
                if (f != null)
                {
                    f(SvID, false);
                }

                // A trim of exactly 20 is the upper limit of the gang step.
                if (((StateVarsGain)sv_InputMicGainA).Data == 20)
                {
                    Console.WriteLine("Trim");
                }


                //To Work For InputPanel and Gain Slider
                pairedChannelObj.SvFunctionMap.TryGetValue(InputChannelSvIds.InputA_Trim, out f);
                // The paired handler runs the same way; without one, only the paired active trim
                // is notified.
                if (f != null)
                {
                    f(SvID, false);
                }
                else
                {
                   sv_InputMicGainB.NotifySubscriber();
                }
            }

        }
        /// <summary>
        /// Mirror of the source A trim offset handler, acting on the B trims.
        /// </summary>
        private void ProcessTrimB_StereoOffset(UInt16 SvID, bool FromAutoMationFlag = false)
        {
            // Mirror of the A trim offset: B's offset is copied into the mirror, and the results
            // go to InputB_Trim on both channels.
            ActiveInputTrimStereoOffsetSv.Data = InputB_TrimStereoOffsetSv.Data;
            InputB_TrimStereoOffsetSv.NotifySubscriber();
            ActiveInputTrimStereoOffsetSv.NotifySubscriber();
            StateVars sv = parent.getSV((UInt16)1);
            InputChannel pairedChannelObj = ((InputChannel)parent).PairedChannel;
            if (((StateVarsSwitch)sv).Data == 5)
            {
                StateVars sv_InputMicGainA;
                ((InputChannel)parent).SvMap.TryGetValue(InputChannelSvIds.ActiveInput_Trim, out sv_InputMicGainA);
                StateVars sv_InputMicGainB;
                pairedChannelObj.SvMap.TryGetValue(InputChannelSvIds.ActiveInput_Trim, out sv_InputMicGainB);
                bool shouldReturn;
                float RightMic, LeftMic;
                GetCurrentPositionTrim(sv_InputMicGainA, sv_InputMicGainB, out RightMic, out LeftMic, out shouldReturn);
                // A rejected step ends here.
                if (shouldReturn) return;
                sv_InputMicGainA.NotifySubscriber();
                sv_InputMicGainB.NotifySubscriber();
                ((InputChannel)parent).TrimRightChannelSV.NotifySubscriber();

                ActiveInputTrimStereoOffsetSv.Data = 30;
                ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                // Right result to the paired InputB_Trim, left result to this channel's
                // InputB_Trim.
                StateVars RightMicGainSv = pairedChannelObj.getSV((UInt16)InputChannelSvIds.InputB_Trim);
                ((StateVarsGain)RightMicGainSv).Data = RightMic;
                StateVars LeftMicGainSv = ((InputChannel)parent).getSV((UInt16)InputChannelSvIds.InputB_Trim);
                ((StateVarsGain)LeftMicGainSv).Data = LeftMic;

                //To Work For Slider Only
                InputChannel.CommandHandler f;
                ((InputChannel)parent).SvFunctionMap.TryGetValue(InputChannelSvIds.InputB_Trim, out f);
                if (f != null)
                {
                    f(SvID, false);
                }
                //To Work For Slider and InputPanel
                pairedChannelObj.SvFunctionMap.TryGetValue(InputChannelSvIds.InputB_Trim, out f);
                if (f != null)
                {
                    f(SvID, false);
                }
                else
                {
                    //WORK FOR OPanel Update handler 
                    sv_InputMicGainB.NotifySubscriber();
                }
            }

        }





        /// <summary>
        /// Packs the channel's active-source state into the shared 32-bit status word and notifies
        /// once. Bit 0 is phantom, bit 1 phase, bit 2 delay switch, bit 3 and bit 4 the A and B pad
        /// (bits 6 and 7 when FxFlag is set), bit 5 the A/B selection, and bits 27 to 31 the delay
        /// group code. Only the bits for the given id are touched; an id not listed leaves the word
        /// unchanged but still notifies.
        /// </summary>
        public void UpdatesInputStaustFlags(byte Data, StateVariableIDs.InputChannelSvIds SvID, Boolean FxFlag = false)
        {
            // The whole word is read, edited in a local copy and written back. Each call changes
            // only its own bits, so calls for different ids do not undo each other.
            StateVars sv = parent.getSV((UInt16)AudioDevice.SvStatusIds.DeviceStatusFlags);
            UInt32 Data32;
            Data32 = ((StateVarsSwitch32)(sv)).Data;

            switch (SvID)
            {
                case (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelayGroup:
                    // 255 means "no delay group": only the group bits are cleared.
                    if (Data == 0xFF)
                    {
                        // Example: word 0x28000005 (group code 5 plus phantom and delay switch)
                        // becomes 0x00000005.
                        Data32 = Data32 & 0x07FFFFFF;


                    }
                    else
                    {
                        // The mask 0x07FFFFFF keeps bits 0 to 26, so any earlier group code is
                        // wiped before the new one is set. Without this the OR below would merge
                        // the old and new codes.
                        Data32 = Data32 & 0x07FFFFFF;//Clearing the Bits before Set operation
                        // Any value from 16 to 254 matches no case, so it also ends with the group
                        // bits cleared, the same as 255.
                        switch (Data)
                        {
                            // Groups 0 to 12 store group+1 in the top five bits, so 0 is left for
                            // "no group". For example, group 4 gives 5 << 27 = 0x28000000.
                            case 0:
                                Data32 |= (1 << 27);
                                break;
                            case 1:
                                Data32 |= (2 << 27);
                                break;
                            case 2:
                                Data32 |= (3 << 27);
                                break;
                            case 3:
                                Data32 |= (4 << 27);
                                break;
                            case 4:
                                Data32 |= (5 << 27);
                                break;
                            case 5:
                                Data32 |= (6 << 27);
                                break;
                            case 6:
                                Data32 |= (7 << 27);
                                break;
                            case 7:
                                Data32 |= (8 << 27);
                                break;
                            case 8:
                                Data32 |= (9 << 27);
                                break;
                            case 9:
                                Data32 |= (10 << 27);
                                break;
                            case 10:
                                Data32 |= (11 << 27);
                                break;
                            case 11:
                                // From 11 up the operand is cast to UInt32 because 12 << 27 no
                                // longer fits a positive Int32 (12 << 27 = 0x60000000 is fine, but
                                // 16 << 27 would not be). The cast keeps the OR in unsigned
                                // arithmetic.
                                Data32 |= ((UInt32)12 << 27);
                                break;
                            case 12:
                                Data32 |= ((UInt32)13 << 27);
                                break;
                            // Groups 13 and 14 also store group+1, but group 15 maps to 31 (all
                            // five bits set), so keep this table as it is rather than computing
                            // group+1.
                            case 13:
                                Data32 |= ((UInt32)14 << 27);
                                break;
                            case 14:
                                Data32 |= ((UInt32)15 << 27);
                                break;
                            case 15:
                                Data32 |= ((UInt32)31 << 27);
                                break;
                        }
                    }
                    break;
                // Any nonzero selection sets bit 5 (0x20); only 0 clears it.
                case (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.Select_A_B:
                    if (Data == 0x0)
                    {
                        Data32 &= ~((UInt32)1 << 5);
                    }
                    else
                    {
                        Data32 |= 0x20;
                    }
                    break;
                // Phantom is bit 0 (0x01).
                case (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhantomSw:
                    if (Data == 0x0)
                    {
                        Data32 &= ~((UInt32)1);
                    }
                    else
                    {
                        Data32 |= 0x01;
                    }
                    break;
                // Phase is bit 1 (0x02).
                case (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_PhaseSw:
                    if (Data == 0x0)
                    {
                        Data32 &= ~((UInt32)1 << 1);
                    }
                    else
                    {
                        Data32 |= 0x02;
                    }
                    break;
                // Delay switch is bit 2 (0x04). Example: a word of 0x00000005 with delay switch 0
                // becomes 0x00000001.
                case (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.ActiveInput_DelaySw:
                    if (Data == 0x0)
                    {
                        Data32 &= ~((UInt32)1 << 2);
                    }
                    else
                    {
                        Data32 |= 0x04;
                    }
                    break;
                // Pad clear always clears bit 3 (or bit 4 for B), even when FxFlag is set. The Fx
                // bits 6 and 7 are only ever set here, never cleared.
                case (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.InputA_Pad:
                    if (Data == 0x0)
                    {
                        Data32 &= ~((UInt32)1 << 3);
                    }
                    else
                    {
                        // With FxFlag, the A pad sets bit 6 instead of bit 3.
                        if (FxFlag == true)
                        {
                            Data32 |= (1 << 6);
                        }
                        else
                        {
                            Data32 |= (1 << 3);
                        }
                    }
                    break;
                case (StateVariableIDs.InputChannelSvIds)InputChannelSvIds.InputB_Pad:
                    if (Data == 0x0)
                    {
                        Data32 &= ~((UInt32)1 << 4);
                    }
                    else
                    {
                        // With FxFlag, the B pad sets bit 7 instead of bit 4.
                        if (FxFlag == true)
                        {
                            Data32 |= (1 << 7);
                        }
                        else
                        {
                            Data32 |= (1 << 4);
                        }
                    }
                    break;

            }
            ((StateVarsSwitch32)(sv)).Data = Data32;
            // The write-back happens before the notification, so subscribers read the updated
            // word.
            sv.NotifySubscriber();
        }
    }
}
