/*
 * Keeps the A and B head-amp inputs of a channel as two sets of state variables and mirrors
 * whichever side is selected into a set of active state variables, which feed the mic DSP driver,
 * the I/O rack sockets and a packed status word. The owning channel fills its maps through
 * addMicSvToFunctionMap and addSvToMap, writes a value into a variable and then runs the matching
 * handler, which takes no value and acts on the data already stored. Each per-side handler
 * notifies subscribers, copies into the active set only when its side is selected, and pushes the
 * result to the rack and the driver. Patch handlers move a side from one rack socket to another
 * and read phantom, pad and gain back from the new socket. Delays come from a side's own value, or
 * from a shared group time when its group is not 255, and stereo pairs copy gain, trim and type
 * into the paired channel.
 */
using System;
using System.Collections.Generic;

using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{

    /// <summary>Input commands</summary>
    public class AudioMicInput
    {
        
        //******************* Private Members Discription *************************** 
        /*Declaration of private variables corresponding to SVs in AudioMicInput_Sv.cs file named as follow
         * one word for each Sv with needed distinional changes and proper naming to evoke understanding 
         * added at the end is “sv” */
        private float Input_DelayGroupTimeValue = 0;

        /// <summary>
        /// Starts at 1 and is built with false as its second argument, where most per-side
        /// variables pass BaseObject.ReSettableSV. Its handler, ProcessDelayUnits, only notifies
        /// subscribers and sends nothing to the driver.
        /// </summary>
        private readonly StateVarsSwitch Input_DelayUnitsSv = new StateVarsSwitch((byte)1, false, false);     // a state variable for Input_DelayUnitsSv
        /// <summary>
        /// ProcessChannelIdent only tests this value for zero or non-zero, so every non-zero value
        /// sends the same ident word to the driver.
        /// </summary>
        private readonly StateVarsSwitch ChannelIdentSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);       // a state variable for ChannelIdentSv
        /// <summary>The State Variable Switch for Select A/B</summary>
        public readonly StateVarsSwitch Select_A_B_sv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);        // a state variable for Select_A_B_sv
        private readonly StateVarsSwitch InputAB_ModeSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);      // a state variable for InputAB_ModeSv
        /// <summary>
        /// Starts at DspDriver.Zero_dBs and is exposed to the map under InputMixGainA; its
        /// registered handler has an empty body, so a write here reaches no driver or rack.
        /// </summary>
        private readonly StateVarsGain InputA_MixGainSv = new StateVarsGain(DspDriver.Zero_dBs, BaseObject.ReSettableSV, false);     // a state variable for InputA_MixGainSv
        private readonly StateVarsGain InputB_MixGainSv = new StateVarsGain(DspDriver.Zero_dBs, BaseObject.ReSettableSV, false);     // a state variable for InputB_MixGainSv
        /// <summary>The State Variable Switch for Input A PAD mode</summary>
        public readonly StateVarsSwitch InputA_PadSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);       // a state variable for InputA_PAD
        /// <summary>The State Variable Switch for Input B PAD mode</summary>
        public readonly StateVarsSwitch InputB_PadSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);        // a state variable for InputB_PAD

        
        /// <summary>State Variable Switch for "MainA Input patch Select" value</summary>
        public readonly StateVarsSwitch16 InputMainA_AudioPatchSv = new StateVarsSwitch16((ushort)0, BaseObject.ReSettableSV, false);      // a state variable for InputMainA_AudioPatchSv
        /// <summary>State Variable Switch for "MainB Input patch Select" value</summary>
        public readonly StateVarsSwitch16 InputMainB_AudioPatchSv = new StateVarsSwitch16((ushort)0, BaseObject.ReSettableSV, false);      // a state variable for InputMainB_AudioPatchSv

        /// <summary>State Variables String for "Input A Patch Name" value</summary>
        public readonly StateVarsString InputA_PatchNameSv = new StateVarsString(BaseObject.UnAssignedSystemSocketName, BaseObject.ReSettableSV, false);    // a state variable for InputA_PatchName 
        /// <summary>State Variables String for "Input B Patch Name" value</summary>
        public readonly StateVarsString InputB_PatchNameSv = new StateVarsString(BaseObject.UnAssignedSystemSocketName, BaseObject.ReSettableSV, false);     // a state variable for InputB_PatchName 
        /// <summary>The State Variable Switch for Input A Phantom Power</summary>
        public readonly StateVarsSwitch InputA_PhantomSwSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);    // a state variable for InputA_PhantomPower
        /// <summary>The State Variable Switch for Input B Phantom Power</summary>
        public readonly StateVarsSwitch InputB_PhantomSwSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);     // a state variable for InputB_PhantomPower 

        /// <summary>The State Variable Switch for Input A Mic gain</summary>
        public readonly StateVarsGain InputA_MicGainSv = new StateVarsGain(DspDriver.Min_Mic_dBs, BaseObject.ReSettableSV, false);      // a state variable for InputA_MicGain
        /// <summary>The State Variable Switch for Input B Mic gain</summary>
        public readonly StateVarsGain InputB_MicGainSv = new StateVarsGain(DspDriver.Min_Mic_dBs, BaseObject.ReSettableSV, false);       // a state variable for InputB_MicGain 
        /// <summary>The State Variable Switch for Input A Mic gain stereo offset</summary>
        public readonly StateVarsGain InputA_MicGainStereoOffsetSv = new StateVarsGain(DspDriver.Min_Mic_dBs, BaseObject.ReSettableSV, false);     //a state variable for InputA_MicGainStereoOffset in MicCtrls
        /// <summary>The State Variable Switch for Input B Mic gain stereo offset</summary>
        public readonly StateVarsGain InputB_MicGainStereoOffsetSv = new StateVarsGain(DspDriver.Min_Mic_dBs, BaseObject.ReSettableSV, false);    //a state variable for InputB_MicGainStereoOffset in MicCtrls

        /// <summary>The State Variable Switch for Input A Trim gain</summary>
        public readonly StateVarsGain InputA_TrimGainSV = new StateVarsGain(DspDriver.Zero_dBs, BaseObject.ReSettableSV, false);       // a state variable for InputA_TrimGain 
        /// <summary>The State Variable Switch for Input B Trim gain</summary>
        public readonly StateVarsGain InputB_TrimGainSV = new StateVarsGain(DspDriver.Zero_dBs, BaseObject.ReSettableSV, false);        // a state variable for InputB_TrimGain 
        /// <summary>The State Variable Switch for Input A Trim gain stereo offset</summary>        
        public readonly StateVarsGain InputA_TrimStereoOffsetSv = new StateVarsGain(DspDriver.Zero_dBs, BaseObject.ReSettableSV, false);     //a state variable for InputA_TrimStereoOffset in MicCtrls
        /// <summary>State Variable Switch for Input B Trim gain stereo offset</summary>
        public readonly StateVarsGain InputB_TrimStereoOffsetSv = new StateVarsGain(DspDriver.Zero_dBs, BaseObject.ReSettableSV, false);    //a state variable for InputB_TrimStereoOffset in MicCtrls

        /// <summary>State Variable Switch for input A phase relative mode</summary>
        public readonly StateVarsSwitch InputA_PhaseSwSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);    // a state variable for InputA_Phase
        /// <summary>State Variable Switch for input B phase relative mode</summary>
        public readonly StateVarsSwitch InputB_PhaseSwSv = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV, false);     // a state variable for InputB_Phase 

        /// <summary>State Variable Switch for Input A Delay Time Reference</summary>
        private readonly StateVarsTime InputA_DelayValueSV = new StateVarsTime(0.0f, BaseObject.ReSettableSV);  // a state variable for InputA_DelayValueSV
        /// <summary>State Variable Switch for Input B Delay Time Reference</summary>
        private readonly StateVarsTime InputB_DelayValueSV = new StateVarsTime(0.0f, BaseObject.ReSettableSV);   // a state variable for InputB_DelayValueSV

        /// <summary>State Variable Switch for Input A Delay Reference</summary>
        private readonly StateVarsSwitch InputA_DelaySwSV = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV);   // a state variable for InputA_DelaySwSV
        /// <summary>State Variable Switch for Input B Delay Reference</summary>
        private readonly StateVarsSwitch InputB_DelaySwSV = new StateVarsSwitch((byte)0, BaseObject.ReSettableSV);   // a state variable for InputB_DelaySwSV

        /// <summary>
        /// A value of 255 means side A is in no delay group: ProcessSelect_A_B,
        /// ProcessInputA_DelayValue and both delay group properties then use A's own delay value.
        /// Any other value makes them use Input_DelayGroupTimeValue, and A's delay edits go to the
        /// device's delay group controller. UpdatesInputStaustFlags encodes groups 0 to 15 in the
        /// top five bits of the status word.
        /// </summary>
        private readonly StateVarsSwitch InputA_DelayGroupSV = new StateVarsSwitch(255, BaseObject.ReSettableSV);   // a state variable for InputA_DelayGroupSV
        /// <summary>
        /// Side B's group follows the same rule as A's: 255 for no group, anything else links B to
        /// the shared group time and to the delay group controller.
        /// </summary>
        private readonly StateVarsSwitch InputB_DelayGroupSV = new StateVarsSwitch(255, BaseObject.ReSettableSV);   // a state variable for InputB_DelayGroupSV
        /// <summary>
        /// Last group written through Current_DelayGroup_Property; the setter copies it only into
        /// the group variable of the side selected at that moment, so the other side keeps its own
        /// group.
        /// </summary>
        private byte Current_DelayGroup = 255;  
        /// <summary>The State Variable Switch for Input A Type</summary>
        public readonly StateVarsSwitch InputA_TypeSV = new StateVarsSwitch((byte)0, false);       // a state variable for InputA_TYPE

    
        /// <summary>The State Variable Switch for Input B Type</summary>
        public readonly StateVarsSwitch InputB_TypeSV = new StateVarsSwitch((byte)0, false);        // a state variable for InputB_TYPE 
        /// <summary>The State Variable Switch for Input A Right Type</summary>
        public readonly StateVarsSwitch InputARight_TypeSV = new StateVarsSwitch((byte)0, false);       // a state variable for InputA_RightType

    
        /// <summary>The State Variable Switch for Input B Right Type</summary>
        public readonly StateVarsSwitch InputBRight_TypeSV = new StateVarsSwitch((byte)0, false);         // a state variable for InputB_RightType  

        /// <summary>State Variables String for active Input Patch Name</summary>
        public readonly StateVarsString ActiveInputPatchNameSv = new StateVarsString(BaseObject.UnAssignedSystemSocketName, false);                 // a state variable for Active Input_PatchName

        /// <summary>State Variables Switch for "Input Active patch Select" value</summary>
        private readonly StateVarsSwitch16 ActiveInput_AudioPatchSv = new StateVarsSwitch16((ushort)0, false);                         // a state variable for InputActive_AudioPatch
        
        /// <summary>State Variable Switch for active Input Phantom Power</summary>
        public readonly StateVarsSwitch ActiveInput_PhantomSwSv = new StateVarsSwitch((byte)0, false);        // a state variable for Active Input_PhantomPower

        /// <summary>State Variable Switch for active Input Mic Gain</summary>
        public readonly StateVarsGain ActiveInput_MicGainSv = new StateVarsGain(DspDriver.Min_Mic_dBs, false);           // a state variable for Active Input_MicGain
        /// <summary>State Variable Switch for active Input Mic Gain Stereo Offset</summary>
        private readonly StateVarsGain ActiveInputMicGainStereoOffsetSv = new StateVarsGain(DspDriver.Min_Mic_dBs, false);   // a state variable for Active Input_MicGainStereoOffset
        /// <summary>State Variable Switch for active Input Trim Stereo Offset</summary>
        private readonly StateVarsGain ActiveInputTrimStereoOffsetSv = new StateVarsGain(DspDriver.Zero_dBs, false);       // a state variable for Active Input_TrimStereoOffset
        /// <summary>State Variable Switch for active Input Pad</summary>
        public readonly StateVarsSwitch ActiveInputPadSv = new StateVarsSwitch((byte)0x00, false);                 // a state variable for Active Input_PAD
        /// <summary>State Variable Switch for active Input Trim Gain</summary>
        private readonly StateVarsGain ActiveInput_TrimGainSV = new StateVarsGain(DspDriver.Zero_dBs, false);      // a state variable for Active Input_TrimGain  


        /// <summary>State Variable Switch for active Input Phase</summary>
        private readonly StateVarsSwitch ActiveInput_PhaseSwSv = new StateVarsSwitch((byte)0x00, false);           // a state variable for ActiveInput_Phase
        
        /// <summary>State Variable Switch for active Input Delay Value</summary>
        private readonly StateVarsTime ActiveInput_DelayValueSV = new StateVarsTime(0.0f, false);     // a state variable for ActiveInput_DelayValueSV

        /// <summary>State Variable Switch for active Input Delay Reference</summary>
        private readonly StateVarsSwitch ActiveInput_DelaySwSV = new StateVarsSwitch((byte)0x00, false);   // a state variable for ActiveInput_DelaySwSV
 
        /// <summary>State Variable Switch for active Input Type</summary>
        public readonly StateVarsSwitch ActiveInput_TypeSV = new StateVarsSwitch((byte) 0x00, false);    // a state variable for ActiveInput_TYPE

   
        /// <summary>State Variable Switch for active right Input Type</summary>
        private readonly StateVarsSwitch ActiveInputRight_TypeSV = new StateVarsSwitch((byte)0x00, false);           // a state variable for ActiveInput_RightType 
        
        /// <summary>
        /// Mirrors the selected side's group for subscribers; ProcessSelect_A_B and
        /// Current_DelayGroup_Property set it, and its value is what the group field of the status
        /// word is built from.
        /// </summary>
        private readonly StateVarsSwitch ActiveInput_DelayGroup = new StateVarsSwitch(255, false);    // a state variable for ActiveInput_DelayGroup 
        /// <summary>
        /// Written only by the two delay group properties, and only with the shared group time;
        /// ProcessSelect_A_B leaves it alone and puts the group time into ActiveInput_DelayValueSV
        /// instead.
        /// </summary>
        private readonly StateVarsTime ActiveInput_DelayGroupValue = new StateVarsTime(0.0f, false);  // a state variable for ActiveInput_DelayGroup 
        

        /// <summary>
        /// Receives patch, delay, phase, trim, mic gain and ident values for the selected side.
        /// Only the two-argument constructor sets it, so on an instance made with the parameterless
        /// constructor any handler that reaches the driver throws NullReferenceException.
        /// </summary>
        public readonly TalmeLin.MicDspDriver InputMicDriver;

        /// <summary>
        /// The owning channel. Methods cast it to InputChannel for stereo pairing, saved patches
        /// and the insert-return switch, reach the racks through its MyDeviceManager cast to
        /// AudioDevice, and read other variables from it by number through getSV.
        /// </summary>
        private readonly AudioObject parent;
        /// <summary>
        /// ProcessInputMainA_AudioPatch sets it together with the socket number and sets it back to
        /// null after the old patch is removed; null means A holds no rack socket, and
        /// ProcessSelect_A_B copies it, null or not, into the active rack reference.
        /// </summary>
        private IORackControl MainInputA_RackPatch;     // the main Patch RackReference in OneMore Patching if the socket number is from 1-64
        /// <summary>
        /// Holds 0xFFFF at start and again after each removal, so that value marks "no socket".
        /// Otherwise it is a zero-based index inside the rack, for example patch 70 becomes 70 - 65
        /// = 5 in IO_RackArray[1].
        /// </summary>
        private ushort MainInputA_RackSocketNo = 0xFFFF;  // the socket number of the Patch Value
        /// <summary>
        /// Set and cleared by ProcessInputMainB_AudioPatch in the same way as A's rack reference;
        /// ProcessSelect_A_B copies it into the active reference when B is selected.
        /// </summary>
        private IORackControl MainInputB_RackPatch;     // the Other Patch RackReference in OneMore Patching if the socket number is from 64-192
        /// <summary>
        /// Uses 0xFFFF for no socket, as A's socket number does; otherwise a zero-based index
        /// inside MainInputB_RackPatch.
        /// </summary>
        private ushort MainInputB_RackSocketNo = 0xFFFF;  // the socket number of the Patch Value

        /// <summary>
        /// The rack and socket that the head-amp handlers write to. The socket is repointed by the
        /// selection and the pad and phantom handlers; the rack is set by the selection and by the
        /// patch handlers when their side is selected.
        /// </summary>
        private IORackControl MainInputActive_RackPatch;     // the main Patch RackReference
        /// <summary>
        /// Besides the selection, pad and phantom handlers, Process_MicAmpSafe also rewrites this
        /// number. The mic gain handlers never repoint it and write to whatever socket it holds at
        /// the time.
        /// </summary>
        private ushort MainInputActive_RackSocketNo = 0xFFFF;     // the socket number of the Patch Value

        private IORackControl InsertreturnRackPatch;


        /// <summary>
        /// Property for Input_DelayGroupTimeValue 
        /// </summary>
        /// <value></value>
        public float Input_DelayGroupTimeValue_Property
        {
            // Returns the last time stored through the setter, with no clamping or conversion.
            get { return Input_DelayGroupTimeValue; } 
            // The time is stored before any check, so ProcessSelect_A_B and
            // Current_DelayGroup_Property can pick it up later even when the selected side is not
            // grouped and the setter does nothing else.
            set { Input_DelayGroupTimeValue = value;
                // The selected side is found by comparing with the literal 0 here; any other
                // selection value takes the B branch.
                if (Select_A_B_sv.Data == 0)
                {
                    // When A is in no group (255) the setter only stores the time; the active
                    // variables and the driver keep A's own delay.
                    if (InputA_DelayGroupSV.Data!=255)
                    {
                        // The shared time lands in ActiveInput_DelayGroupValue; A's own delay
                        // value is left unchanged, so it returns when A leaves the group.
                        ActiveInput_DelayGroupValue.Data = Input_DelayGroupTimeValue;
                        // The delay-switch status bit is rebuilt from the current active switch,
                        // which this setter does not change, so the status word is refreshed
                        // alongside the new time.
                        UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelaySw);

                        // Subscribers are notified of switch and time first, then the driver
                        // receives the switch before the time value.
                        ActiveInput_DelaySwSV.NotifySubscriber();
                        ActiveInput_DelayGroupValue.NotifySubscriber();
                        // Example: with A in group 3 and a new group time of 12.5,
                        // DelayValueChanged receives 12.5 while InputA_DelayValueSV keeps whatever
                        // A had on its own.
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayGroupValue.Data);

                    }
                }
                else
                {
                    // Side B is refreshed in the same way as A, and only when B's group is not
                    // 255.
                    if (InputB_DelayGroupSV.Data!=255)
                    {
                        // B's own delay value is not overwritten; only the active group time
                        // follows the shared value.
                        ActiveInput_DelayGroupValue.Data = Input_DelayGroupTimeValue;
                        UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelaySw);


                        ActiveInput_DelaySwSV.NotifySubscriber();
                        ActiveInput_DelayGroupValue.NotifySubscriber();

                        // Same order as on side A: delay switch to the driver first, then the
                        // group time.
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayGroupValue.Data);

                    }
                }            
            }
        } 

        /// <summary>
        /// Property for Current_DelayGroup 
        /// </summary>
        /// <value></value>
        public byte Current_DelayGroup_Property
        {
            // Returns the group last written through the setter, which may differ from the
            // non-selected side's group.
            get { return Current_DelayGroup; } 
            // The group is stored first so that a later switch between A and B cannot undo it on
            // this side.
            set { Current_DelayGroup = value;
                // As in the time property, 0 selects A and any other value B.
                if (Select_A_B_sv.Data == 0)
                {
                    // Writing 255 here takes A out of its group; any other value joins A to that
                    // group.
                    InputA_DelayGroupSV.Data = Current_DelayGroup;
                    
                    // A in no group: the active delay falls back to A's own delay value and is
                    // sent to the driver.
                    if (InputA_DelayGroupSV.Data == 255)
                    {
                        // A's stored delay value is copied, so leaving a group restores the delay
                        // A had before joining.
                        ActiveInput_DelayValueSV.Data = InputA_DelayValueSV.Data;
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
                        ActiveInput_DelayValueSV.NotifySubscriber(); 
                    }
                    else
                    {
                        // A in a group: the shared group time goes into
                        // ActiveInput_DelayGroupValue and to the driver, while
                        // ActiveInput_DelayValueSV keeps its old value.
                        ActiveInput_DelayGroupValue.Data = Input_DelayGroupTimeValue;
                        InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                        InputMicDriver.DelayValueChanged(ActiveInput_DelayGroupValue.Data);
                        ActiveInput_DelayGroupValue.NotifySubscriber(); 
                    }
                    // The active group is set after the delay source is chosen, and the group
                    // field of the status word is rebuilt from it.
                    ActiveInput_DelayGroup.Data = InputA_DelayGroupSV.Data;
                    // Example: group 4 sets the top five bits to (4 + 1) << 27 = 0x28000000; 255
                    // clears those bits and sets nothing.
                    UpdatesInputStaustFlags(InputA_DelayGroupSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelayGroup);

                    ActiveInput_DelayGroup.NotifySubscriber();
                }
                else
                {
                    // Side B stores the group in the same way as A, but in both cases the chosen
                    // delay goes into ActiveInput_DelayValueSV.
                    InputB_DelayGroupSV.Data = Current_DelayGroup;
                    if (InputB_DelayGroupSV.Data == 255)
                    {
                        // B in no group: its own delay value becomes the active delay.
                        ActiveInput_DelayValueSV.Data = InputB_DelayValueSV.Data; 
                    }
                    else
                    {
                        // B in a group: the shared group time becomes the active delay.
                        ActiveInput_DelayValueSV.Data = Input_DelayGroupTimeValue;
                    }
                    
                    // The active group mirrors B's group for subscribers.
                    ActiveInput_DelayGroup.Data = InputB_DelayGroupSV.Data;
                    // Group field first, then the delay-switch bit, so both parts of the status
                    // word reflect the current state of B.
                    UpdatesInputStaustFlags(InputB_DelayGroupSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelayGroup);
                    UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelaySw);


                    // Subscribers are told about the group before the delay value it selected.
                    ActiveInput_DelayGroup.NotifySubscriber();
                    ActiveInput_DelayValueSV.NotifySubscriber();

                    // The driver receives the current delay switch and then the chosen time.
                    InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
                    InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);

                }    

            }
        } 


        /// <summary>
        /// ushort, No valid Range
        /// this returns the main board direct patching
        /// no extra info needed 
        /// </summary>
        public ushort get_ActiveInput_AudioPatch()
        {
            // Returns the patch last copied into the active set by ProcessSelect_A_B or by the
            // selected side's patch handler; before either has run it is the initial 0.
            return ActiveInput_AudioPatchSv.Data; 
        }




        //******************* Constructors &Destractor Discription ********************
        /* this discription contain used Constructors and there use withen this Mic/Input channel 
         * 
         * Class Constructor for this Console cotains MicCrls' Constructor only and it is needed
         * all MicCtrl class Object here are Initialized by the default irrespective of the any 
         * elaboration it will be handled lately in the constructores function */
        public AudioMicInput(AudioObject p, MicDspDriver Mdriver)
        {
            // The parent has to be stored before the mode check, which reaches the device manager
            // through it.
            this.parent = p;
            InputMicDriver = Mdriver;
            // MyDeviceManager is cast to AudioDevice, so a manager of another type throws
            // InvalidCastException. Only the DRONE head-amp mode changes the driver; in any other
            // mode SlaveHeadAmpMode keeps the value the driver already had.
            if (((AudioDevice)this.parent.MyDeviceManager).HeadAmpConsoleMode == (byte)HeadAmpMode.HEADAMP_MODE_DRONE)
            {
                InputMicDriver.SlaveHeadAmpMode = true;
            }
        }

        /// <summary>
        /// Leaves parent and InputMicDriver null; on such an instance only the two map-building
        /// methods run without throwing, since every handler reaches the parent or the driver.
        /// </summary>
        public AudioMicInput() { }

        //******************* Public Methods Discription *************************** 
        /*this dispcription provide an Database information of functions that accessable 
         * to the other classes in the assembly sorted alphapitaclly*/
        



        /// <summary>
        /// Add mic specific property handlers to specified dictionary.
        /// </summary>
        /// <param name="SvFunctionMap">The Dictionary to be added handler for.</param>
        public void addMicSvToFunctionMap(Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, InputChannel.CommandHandler>
            SvFunctionMap)
        {
            // Entries are written through the indexer, so calling this again on the same
            // dictionary replaces the earlier handlers instead of throwing.
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.ChannleIdent] = ProcessChannelIdent;
            // ProcessSelect_A_B is the handler that copies the whole chosen side into the active
            // set; the other handlers rely on it having run for the active rack reference.
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Select_A_B] = ProcessSelect_A_B;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_DelayUnits] = ProcessDelayUnits;

            // Adding main input changes handlers
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch] = ProcessInputMainA_AudioPatch;    
            // Both patch handlers read the new patch from the parent's SavedPatchsV, not from
            // their own variable, which instead supplies the patch to release.
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch] = ProcessInputMainB_AudioPatch;    
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_AudioPatchName] = ProcessInputA_AudioPatchName;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_AudioPatchName] = ProcessInputB_AudioPatchName;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputAB_Mode] = ProcessInputAB_Mode;

            // Adding both state changes processing handlers
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputMixGainA] = ProcessMixGainA;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputMixGainB] = ProcessMixGainB;
            // Both mic gain handlers act only on mic input types; the stereo offset handlers also
            // call them by looking them up in this map.
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_MicGain] = ProcessMicGainA;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_MicGain] = ProcessMicGainB;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_Pad] = ProcessInputPadA;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_Pad] = ProcessInputPadB;

            //stereo commands
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_MicGainStereoOffset] = ProcessMicGainA_StereoOffset;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_MicGainStereoOffset] = ProcessMicGainB_StereoOffset;

            //stero commands for trim
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_TrimStereoOffset] = ProcessTrimA_StereoOffset;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_TrimStereoOffset] = ProcessTrimB_StereoOffset;

            // Adding Processing for StateVariableIDs.InputChannelSvIds.Input_A_PhantomSwSv
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_PhantomSw] = ProcessInputA_PhantomSw;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_PhantomSw] = ProcessInputB_PhantomSw;
            
            // Phase, delay and trim handlers are registered per side; each one updates the active
            // set and driver only when its side is selected.
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_PhaseSw] = ProcessInputA_PhaseSw;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_PhaseSw] = ProcessInputB_PhaseSw;   
             
            // Delay value handlers hand the new time to the delay group controller instead when
            // their side is in a group.
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_DelayValue] = ProcessInputA_DelayValue;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_DelayValue] = ProcessInputB_DelayValue;

            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_DelaySw] = ProcessInputA_DelaySw;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_DelaySw] = ProcessInputB_DelaySw;   
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_Trim] = ProcessInputA_Trim;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_Trim] = ProcessInputB_Trim;  
            // The group handlers only notify; grouping itself is applied through
            // Current_DelayGroup_Property.
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_DelayGroup] = ProcessInputA_DelayGroup;
            SvFunctionMap[StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_DelayGroup] =ProcessInputB_DelayGroup; 



        }
        /// <summary>
        /// Add mic specific property values into specified dictionary.
        /// </summary>
        /// <param name="MapforSV">The dictionary to put mapped property values into.</param>
        public void addSvToMap(Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, StateVars> MapforSV)
        {
        // Uses Add, so if the dictionary already holds any of these IDs, for example from a second
        // call, Dictionary throws ArgumentException at that entry and the later entries are not
        // added. The map stores references to these same objects, so a write through it changes
        // the fields here.
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.ChannleIdent, ChannelIdentSv);

        // The per-side and control variables are added first; the active variables follow from the
        // InputActive entries onward.
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_DelayUnits, Input_DelayUnitsSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Select_A_B, Select_A_B_sv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputAB_Mode, InputAB_ModeSv);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputMixGainA, InputA_MixGainSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputMixGainB, InputB_MixGainSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_Pad, InputA_PadSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_Pad, InputB_PadSv);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, InputMainA_AudioPatchSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, InputMainB_AudioPatchSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_AudioPatchName, InputA_PatchNameSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_AudioPatchName, InputB_PatchNameSv);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_MicGainStereoOffset, InputA_MicGainStereoOffsetSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_MicGainStereoOffset, InputB_MicGainStereoOffsetSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_TrimStereoOffset, InputA_TrimStereoOffsetSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_TrimStereoOffset, InputB_TrimStereoOffsetSv);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_PhantomSw, InputA_PhantomSwSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_PhantomSw, InputB_PhantomSwSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_MicGain, InputA_MicGainSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_MicGain, InputB_MicGainSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_PhaseSw, InputA_PhaseSwSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_PhaseSw, InputB_PhaseSwSv);

        
        // The per-side delay values are exposed here; when a side is in a group, its value is
        // handed to the controller rather than straight to the driver.
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_DelayValue, InputA_DelayValueSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_DelayValue, InputB_DelayValueSV);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_DelaySw, InputA_DelaySwSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_DelaySw, InputB_DelaySwSV);

        // The group variables start at 255, so a fresh channel is in no delay group on either
        // side.
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_DelayGroup, InputA_DelayGroupSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_DelayGroup, InputB_DelayGroupSV);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_Trim, InputA_TrimGainSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_Trim, InputB_TrimGainSV);
            

        // Type variables are filled by the patch handlers from the device's socket type; the mic
        // gain handlers compare them with MIC_RP_MODE and MIC_RA_MODE.
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_A_Type, InputA_TypeSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_B_Type, InputB_TypeSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_ARight_Type, InputARight_TypeSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.Input_BRight_Type, InputBRight_TypeSV);


        // Active variables are registered under InputActive IDs; PreprocessSvIds maps each of them
        // except the delay group value back to the per-side ID of the selected side.
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_PatchName, ActiveInputPatchNameSv); 
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_AudioPatch, ActiveInput_AudioPatchSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw, ActiveInput_PhantomSwSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_MicGain, ActiveInput_MicGainSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_BalanceStereoOffset, ActiveInputMicGainStereoOffsetSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_TrimStereoOffset, ActiveInputTrimStereoOffsetSv);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_Pad, ActiveInputPadSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_Trim, ActiveInput_TrimGainSV);
            
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_PhaseSw, ActiveInput_PhaseSwSv);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_DelayValue, ActiveInput_DelayValueSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_DelaySw, ActiveInput_DelaySwSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_Type, ActiveInput_TypeSV);
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_RightType, ActiveInputRight_TypeSV);

        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_DelayGroup, ActiveInput_DelayGroup);
        // InputActive_DelayGroupValue has no case in PreprocessSvIds, so its ID is passed on
        // unchanged.
        MapforSV.Add(StateVariablesIds.StateVariableIDs.InputChannelSvIds.InputActive_DelayGroupValue, ActiveInput_DelayGroupValue);


         
        }



        /// <summary>
        /// Pre-processing that takes place when input values are changing. This mapps the Input SVs from A/B to active syncing the two.
        /// </summary>
        /// <param name="SvID">make sure this is Unsigned </param>
        /// <returns></returns>
        public StateVariablesIds.StateVariableIDs.InputChannelSvIds PreprocessSvIds(StateVariablesIds.StateVariableIDs.InputChannelSvIds SvID)
        {
            // The selection is read from the parent's switch at index 6 rather than from
            // Select_A_B_sv; equality with Select_InputA picks the A mapping and every other value
            // the B mapping.
            if (((StateVarsSwitch)parent.getSV(6)).Data == (byte)InputSocket.Select_InputA)
            {
                // Example: with A selected, InputActive_MicGain becomes Input_A_MicGain; with B
                // selected the same ID becomes Input_B_MicGain.
                if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_PatchName)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_AudioPatchName;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_AudioPatch)
                {
                    // The active patch maps to the main patch ID of the side, so a write aimed at
                    // the active patch goes through ProcessInputMainA_AudioPatch.
                    return StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_PhantomSw;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_Pad)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_Pad;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_MicGain)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_MicGain;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_BalanceStereoOffset)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_MicGainStereoOffset;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_Trim)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_Trim;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_TrimStereoOffset)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_TrimStereoOffset;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_PhaseSw)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_PhaseSw;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_DelayValue)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_DelayValue;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_DelaySw)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_DelaySw;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_Type)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_A_Type;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_RightType)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_ARight_Type;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_DelayGroup)
                {
                    // The active group maps to the per-side group, whose handler only notifies;
                    // the group itself is applied through Current_DelayGroup_Property.
                    return StateVariableIDs.InputChannelSvIds.Input_A_DelayGroup;
                }
            }
            else
            {
                // Side B uses the same table with B's IDs.
                if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_PatchName)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_AudioPatchName;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_AudioPatch)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_PhantomSw;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_Pad)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_Pad;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_MicGain)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_MicGain;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_BalanceStereoOffset)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_MicGainStereoOffset;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_Trim)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_Trim;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_TrimStereoOffset)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_TrimStereoOffset;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_PhaseSw)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_PhaseSw;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_DelayValue)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_DelayValue;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_DelaySw)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_DelaySw;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_Type)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_Type;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_RightType)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_BRight_Type;
                }
                else if (SvID == StateVariableIDs.InputChannelSvIds.InputActive_DelayGroup)
                {
                    return StateVariableIDs.InputChannelSvIds.Input_B_DelayGroup;
                }
            }
            // Any ID not listed, including all per-side IDs and InputActive_DelayGroupValue, is
            // returned unchanged.
            return SvID;
        }
        /// <summary>
        /// Set Gain
        /// </summary>
        /// <param name="InputPatchDataRef">Input patch reference.</param>
        public void ProcessInputGainControlMode(
            ushort InputPatchDataRef    // make sure this is unsigned
            )
        {
            parent.getSV(1);
        }



        private void ProcessDelayUnits(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Only notifies subscribers; the driver receives no delay-unit value from this class.
            Input_DelayUnitsSv.NotifySubscriber();
        }


        private void ProcessChannelIdent(ushort SvID, bool FromAutoMationFlag = false)
        {
            /*eL uChannel Ident
             * STASL description
             *  Name = 'I_Ident'    element 1 of this legacy string
             *  Value = SPUPDATE (Special/Update)
             *  ParamID = A board parameter ID of 1 indicates that the card ident should toggle.  E&uChannel use value 288
             *  Data0 = 1       Don't touch
             *  Enabled = True, If want to be able to toggle on and off
             */

            if (ChannelIdentSv.Data == 0)
            {
                // Zero sends 0x0 to IdentValueChanged; any non-zero value, for example 1 or 5,
                // sends 0x0200.
                InputMicDriver.IdentValueChanged(0x0);
            }
            else
            {
                InputMicDriver.IdentValueChanged(0x0200);
            }
            // Subscribers are notified after the driver has received the ident word.
            ChannelIdentSv.NotifySubscriber();
        }

        public void ProcessSelect_A_B(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Becomes true only when the selected side has patch 0 and the parent's insert-return
            // switch is OFF; it is handed to ProcessUnsignedInputMode at the end.
            bool ShouldProcessSignedFlag = false;
            //this is for for accessing the Dsp Commicator  
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
            {
                // The socket number and the active rack reference both follow the selection here.
                MainInputActive_RackSocketNo = MainInputA_RackSocketNo;
                // The active rack reference is null when side A holds no socket, and later rack
                // writes are then skipped by their null checks.
                MainInputActive_RackPatch = MainInputA_RackPatch;

                // Every per-side value of A is copied into the active set before any notification,
                // so subscribers never see a mix of A and B.
                ActiveInputPatchNameSv.Data = InputA_PatchNameSv.Data;
                ActiveInput_AudioPatchSv.Data = InputMainA_AudioPatchSv.Data;
                ActiveInput_PhantomSwSv.Data = InputA_PhantomSwSv.Data;
                ActiveInput_PhaseSwSv.Data = InputA_PhaseSwSv.Data;
                ActiveInput_DelaySwSV.Data = InputA_DelaySwSV.Data;
                // With A in no group its own delay becomes active; otherwise the shared group time
                // does.
                if (InputA_DelayGroupSV.Data == 255)
                {
                    ActiveInput_DelayValueSV.Data = InputA_DelayValueSV.Data;
                }
                else
                {
                    ActiveInput_DelayValueSV.Data = Input_DelayGroupTimeValue;

                }

                // Mic gain, pad, both stereo offsets, trim and type follow the same copy.
                ActiveInput_MicGainSv.Data = InputA_MicGainSv.Data;
                ActiveInputPadSv.Data = InputA_PadSv.Data;
                ActiveInputMicGainStereoOffsetSv.Data = InputA_MicGainStereoOffsetSv.Data;
                ActiveInputTrimStereoOffsetSv.Data = InputA_TrimStereoOffsetSv.Data;
                ActiveInput_TrimGainSV.Data = InputA_TrimGainSV.Data;
                ActiveInput_TypeSV.Data = InputA_TypeSV.Data;
                // The active group follows A, but ActiveInput_DelayGroupValue is left unchanged.
                ActiveInput_DelayGroup.Data = InputA_DelayGroupSV.Data;

                // Example: A unpatched (0) with the insert return OFF sets the flag true; a patch
                // of 70 or an insert return ON keeps it false.
                if ((InputMainA_AudioPatchSv.Data == 0) &&
                    (((InputChannel)parent).InsertReturnSwSv.Data == BaseObject.Switch_OFF))
                {
                    ShouldProcessSignedFlag = true;
                }
            }

            else
            {
                // Side B takes the same steps with B's socket, rack reference and values.
                MainInputActive_RackSocketNo = MainInputB_RackSocketNo;
                MainInputActive_RackPatch = MainInputB_RackPatch;

                ActiveInputPatchNameSv.Data = InputB_PatchNameSv.Data;

                ActiveInput_AudioPatchSv.Data = InputMainB_AudioPatchSv.Data;
                ActiveInput_PhantomSwSv.Data = InputB_PhantomSwSv.Data;
                ActiveInput_PhaseSwSv.Data = InputB_PhaseSwSv.Data;
                ActiveInput_DelaySwSV.Data = InputB_DelaySwSV.Data;
                // B's delay source is chosen from B's group in the same way.
                if (InputB_DelayGroupSV.Data == 255)
                {
                    ActiveInput_DelayValueSV.Data = InputB_DelayValueSV.Data;
                }
                else
                {
                    ActiveInput_DelayValueSV.Data = Input_DelayGroupTimeValue;

                }
                // The rest of B's head-amp values are copied into the active set.
                ActiveInput_MicGainSv.Data = InputB_MicGainSv.Data;
                ActiveInputPadSv.Data = InputB_PadSv.Data;

                ActiveInputMicGainStereoOffsetSv.Data = InputB_MicGainStereoOffsetSv.Data;
                ActiveInputTrimStereoOffsetSv.Data = InputB_TrimStereoOffsetSv.Data;
                ActiveInput_TrimGainSV.Data = InputB_TrimGainSV.Data;
                ActiveInput_TypeSV.Data = InputB_TypeSV.Data;
                // The active group follows B.
                ActiveInput_DelayGroup.Data = InputB_DelayGroupSV.Data;
                // The flag rule is the same as for A, checked against B's patch.
                if ((InputMainB_AudioPatchSv.Data == 0) &&
                    (((InputChannel)parent).InsertReturnSwSv.Data == BaseObject.Switch_OFF))
                {
                    ShouldProcessSignedFlag = true;
                }
            }
            // Four status bits are refreshed here: selection, phantom, phase and delay switch; the
            // type bits are left untouched.
            UpdatesInputStaustFlags(Select_A_B_sv.Data, StateVariableIDs.InputChannelSvIds.Select_A_B);
            UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw);
            UpdatesInputStaustFlags(ActiveInput_PhaseSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhaseSw); 
            UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelaySw);


            // Notifications come only after all copies, so each subscriber sees the complete new
            // side.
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
            // For stereo mic channels, the parent's switch at index 1, the paired channel's
            // ActiveRightInputGainSv receives the new active mic gain.
            if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
            {
                var PairedChannelObj = ((InputChannel)parent).PairedChannel;
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.ActiveRightInputGainSv, out var RightSv);

                ((StateVarsGain)RightSv).Data = ActiveInput_MicGainSv.Data;
 
                RightSv.NotifySubscriber();
            }

            // Update old Input object to reload.
            InputMicDriver.InputPatchChanged(ActiveInput_AudioPatchSv.Data);
            // The driver receives patch, delay switch, delay time, phase and trim in that order;
            // mic gain is not sent to the driver here.
            InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
            InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
            InputMicDriver.PhaseValueChanged(ActiveInput_PhaseSwSv.Data);
            InputMicDriver.TrimValueChanged(ActiveInput_TrimGainSV.Data);


            ProcessInputGainControlMode(ActiveInput_AudioPatchSv.Data);
            //this is very important since it provide a delay to update the DSP of the new channel data mic settings

            ProcessUnsignedInputMode(ShouldProcessSignedFlag);   // uses active input, sets as zero if path is zero

            // The selection variable itself is notified last, after every dependent value has been
            // updated.
            Select_A_B_sv.NotifySubscriber();



        }

        // this has no body and not in use where is where is the no xml reference !!
        private void ProcessInputAB_Mode(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
        }

        // this has no body and not in use where is where is the no xml reference !!
        private void ProcessMixGainA(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
        }

        // this has no body and not in use where is where is the no xml reference !!
        private void ProcessMixGainB(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
        }

        private void ProcessInputA_AudioPatchName(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
            ActiveInputPatchNameSv.Data = InputA_PatchNameSv.Data;
            ActiveInputPatchNameSv.NotifySubscriber();
        }

        private void ProcessInputB_AudioPatchName(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
            ActiveInputPatchNameSv.Data = InputB_PatchNameSv.Data;
            ActiveInputPatchNameSv.NotifySubscriber();
        }

        /// <summary>
        /// Processes what happends after the MainAinput audio pathing is Extracted
        /// </summary>
        private void ProcessInputMainA_AudioPatchExtracted()
        {
            // Registers the parent's MainA ID on the socket and then reads phantom, pad and mic
            // gain back, so side A adopts the head-amp state stored in that socket. The caller
            // sets the rack and socket first; a null rack throws NullReferenceException.
            MainInputA_RackPatch.AssignInputAudioPatch(MainInputA_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
            InputA_PhantomSwSv.Data = MainInputA_RackPatch.getPhamtonPowerData(MainInputA_RackSocketNo);
            InputA_PadSv.Data = MainInputA_RackPatch.getMicLineData(MainInputA_RackSocketNo);
            InputA_MicGainSv.Data = MainInputA_RackPatch.getMicGainData(MainInputA_RackSocketNo);
        }

        /// <summary>
        /// Processes what happends after the MainBinput audio pathing is Extracted
        /// </summary>
        private void ProcessInputMainB_AudioPatchExtracted()
        {
            // Side B is registered under the MainB ID and reads back the same three values.
            MainInputB_RackPatch.AssignInputAudioPatch(MainInputB_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
            InputB_PhantomSwSv.Data = MainInputB_RackPatch.getPhamtonPowerData(MainInputB_RackSocketNo);
            InputB_PadSv.Data = MainInputB_RackPatch.getMicLineData(MainInputB_RackSocketNo);
            InputB_MicGainSv.Data = MainInputB_RackPatch.getMicGainData(MainInputB_RackSocketNo);
        }

        public void ProcessInputMainA_AudioPatch(
                ushort SvID,
                bool FromAutoMationFlag = false ) 
        {
       
            // The patch to apply comes from the parent's SavedPatchsV; nextPatch holds the value
            // InputMainA_AudioPatchSv has before it is overwritten, and that is the patch released
            // below.
            var HistoryPatchs = ((InputChannel)parent).SavedPatchsV.Data;
            var nextPatch = InputMainA_AudioPatchSv.Data;


            // If the device reports the new socket unusable, the method does nothing: no release,
            // no new socket and no notification.
            if (((AudioDevice)parent.MyDeviceManager).isthisInputSocketUsable(HistoryPatchs))
            {
                // A's patch variable takes the new patch and is notified before the old socket is
                // released.
                InputMainA_AudioPatchSv.Data = HistoryPatchs;
                InputMainA_AudioPatchSv.NotifySubscriber();

                // Find and remove the main input patch from the Socket - if it is valid.
                if ((nextPatch >= 0x0001) && (nextPatch <= 0x0040)) // audio rack
                {
                    // Patches 1 to 64 map to sockets 0 to 63 of IO_RackArray[0], for example patch
                    // 1 to socket 0.
                    MainInputA_RackSocketNo = (ushort)(nextPatch - 1);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    // remove this input patch from the socket.
                    myAudioDevice.IO_RackArray[0].RemoveInputAudioPatch(MainInputA_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    // After each removal the rack reference and socket are cleared, so if the new
                    // patch matches no range A stays unpatched.
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x0041) && (nextPatch <= 0x0080))    //audio rack
                {
                    // Patches 65 to 128 map to sockets 0 to 63 of IO_RackArray[1].
                    MainInputA_RackSocketNo = (ushort)(nextPatch - 65);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.IO_RackArray[1].RemoveInputAudioPatch(MainInputA_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x0081) && (nextPatch <= 0x00C0))    //rack 3D - Local I/O 
                {
                    // Patches 129 to 192 map to the local I/O rack, so patch 129 gives socket 0
                    // and 192 gives socket 63.
                    MainInputA_RackSocketNo = (ushort)(nextPatch - 129);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.LocalIO_Rack.RemoveInputAudioPatch(MainInputA_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x00EB) && (nextPatch <= 0x012A))    //rack 3D - Waves
                {
                    // Patches 235 to 298 map to the Waves rack, for example 240 gives socket 5.
                    MainInputA_RackSocketNo = (ushort)(nextPatch - 235);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.Waves_IO_Rack.RemoveInputAudioPatch(MainInputA_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x00CB) && (nextPatch <= 0x00EA))// rack 3D - FX 
                {
                    // Patches 203 to 234 map to the FX rack, sockets 0 to 31.
                    MainInputA_RackSocketNo = (ushort)(nextPatch - 203);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.Fx_IO_Rack.RemoveInputAudioPatch(MainInputA_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 0xFFFF;
                }
                else if (((nextPatch >= 0x00C1) && (nextPatch <= 0x00C2)) || (nextPatch >= 0x012B && nextPatch <= 0x012D)) //aux
                {
                    // Patches 193 and 194 and 299 to 301 go to the aux rack, and their socket is
                    // worked out by BaseObject.ConvertAuxInputPatch instead of by subtraction.
                    MainInputA_RackSocketNo = BaseObject.ConvertAuxInputPatch(nextPatch);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.Aux_IO_Rack.RemoveInputAudioPatch(MainInputA_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    MainInputA_RackPatch = null;
                    MainInputA_RackSocketNo = 0xFFFF;
                }


                // The new patch is matched against the same ranges; 0 and 195 to 202 match none,
                // leaving the rack null and the socket 0xFFFF.
                if (InputMainA_AudioPatchSv.Data >= 0x0001 && InputMainA_AudioPatchSv.Data <= 0x0040)
                {
                    // Example: a new patch of 10 gives socket 9 in IO_RackArray[0], and the
                    // socket's phantom, pad and gain are read into A.
                    MainInputA_RackSocketNo = (ushort)(HistoryPatchs - 1);
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[0];
                    ProcessInputMainA_AudioPatchExtracted();
                }
                else if (InputMainA_AudioPatchSv.Data >= 0x0041 && InputMainA_AudioPatchSv.Data <= 0x0080)
                {
                    MainInputA_RackSocketNo = (ushort)(HistoryPatchs - 65);
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[1];
                    ProcessInputMainA_AudioPatchExtracted();
                }
                else if (InputMainA_AudioPatchSv.Data >= 0x0081 && InputMainA_AudioPatchSv.Data <= 0x00C0) // rack 3D - Local I/O
                {
                    MainInputA_RackSocketNo = (ushort)(HistoryPatchs - 129);
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).LocalIO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }
                else if (InputMainA_AudioPatchSv.Data >= 0x00CB && InputMainA_AudioPatchSv.Data <= 0x00EA) // rack 3D - FX
                {
                    MainInputA_RackSocketNo = (ushort)(HistoryPatchs - 203);
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).Fx_IO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }
                else if (InputMainA_AudioPatchSv.Data >= 0x00EB && InputMainA_AudioPatchSv.Data <= 0x012A) // rack 3D - Waves
                {
                    MainInputA_RackSocketNo = (ushort)(HistoryPatchs - 235);
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).Waves_IO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }
                else if ((InputMainA_AudioPatchSv.Data >= 0x00C1 && InputMainA_AudioPatchSv.Data <= 0x00C2) || (HistoryPatchs >= 0x012B && HistoryPatchs <= 0x012D))  // Aux
                {
                    // The aux socket is worked out from the saved patch by the same conversion
                    // used for the release.
                    MainInputA_RackSocketNo = BaseObject.ConvertAuxInputPatch(HistoryPatchs);
                    MainInputA_RackPatch = ((AudioDevice)parent.MyDeviceManager).Aux_IO_Rack;
                    ProcessInputMainA_AudioPatchExtracted();
                }



 
                ((AudioDevice)parent.MyDeviceManager).processInputUsedPatch(nextPatch, HistoryPatchs); // this is to update the holes tables after changing the SvValue

                // The device fills the part number and the package name; only the package name is
                // kept, as A's patch name.
                string CadPartNumber;
                string InputPackageName;
                // The type returned for the new patch is stored as A's type, which decides whether
                // the mic gain handler acts at all.
                InputA_TypeSV.Data = (byte)((AudioDevice)parent.MyDeviceManager).getInputCurrentSocketType(InputMainA_AudioPatchSv.Data, out CadPartNumber, out InputPackageName);

                InputA_PatchNameSv.Data = InputPackageName;


                // to set the corresponding in/out info when change A/B selection
                // to make sure the input patch is referring to the Active socket ...
                if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
                {
                    // Only when A is selected does the active set follow; with B selected, A's
                    // values change but the driver and active variables are left alone.
                    MainInputActive_RackPatch = MainInputA_RackPatch;
                    ActiveInput_TypeSV.Data = InputA_TypeSV.Data;

                    // For a stereo mic channel, the paired channel's Input_A_Type and
                    // InputActive_RightType take this channel's active type.
                    if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
                    {
                        var PairedChannelObj = ((InputChannel)parent).PairedChannel;
                        PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_A_Type, out var Left1);
                        PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_RightType, out var Right1);
                        ((StateVarsSwitch)Left1).Data = ActiveInput_TypeSV.Data;
                        ((StateVarsSwitch)Right1).Data = ActiveInput_TypeSV.Data;
                        Left1.NotifySubscriber();
                        Right1.NotifySubscriber();
                    }




                    // The values just read from the new socket are copied into the active set and
                    // notified together.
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



                    // The driver is told of the new patch before the head-amp handlers run.
                    InputMicDriver.InputPatchChanged(ActiveInput_AudioPatchSv.Data);

                    // Re-running A's phantom, mic gain and pad handlers with no automation flag
                    // pushes the values read from the new socket to the rack and driver through
                    // their usual checks.
                    ProcessInputA_PhantomSw((ushort)StateVariableIDs.InputChannelSvIds.Input_A_PhantomSw);
                    ProcessMicGainA((ushort)StateVariableIDs.InputChannelSvIds.Input_A_MicGain);
                    ProcessInputPadA((ushort)StateVariableIDs.InputChannelSvIds.Input_A_Pad);

                    ProcessInputGainControlMode(ActiveInput_AudioPatchSv.Data);


                    // Same rule as in ProcessSelect_A_B: true only for patch 0 with the insert
                    // return OFF.
                    bool ShouldProcessSignedFlag = false;
                    if ((InputMainA_AudioPatchSv.Data == 0) &&
                    (((InputChannel)parent).InsertReturnSwSv.Data == BaseObject.Switch_OFF))
                    {
                        ShouldProcessSignedFlag = true;
                    }
                    ProcessUnsignedInputMode(ShouldProcessSignedFlag);   // uses active input, sets as zero if path is zero

                   
                    
                }
            }
        }

         /// <summary>
         /// GetType is compared exactly with typeof(InputChannel), so only a parent whose runtime
         /// type is InputChannel itself takes the first branch; every other parent is cast to
         /// OutputChannel, and a parent of any other type throws InvalidCastException.
         /// </summary>
         private void ProcessUnsignedInputMode(bool AssignValue)
        {
            if ((parent).GetType() == typeof(InputChannel))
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



        public void ProcessInputMainB_AudioPatch(
                ushort SvID,
                bool FromAutoMationFlag = false ) 
        {
            // Side B is handled in the same way as ProcessInputMainA_AudioPatch: SavedPatchsV
            // supplies the patch to apply, and the value B held before is the one released.
            var HistoryPatchs = ((InputChannel)parent).SavedPatchsV.Data;
            var nextPatch = InputMainB_AudioPatchSv.Data;


            // An unusable socket leaves B's patch, rack and socket unchanged.
            if (((AudioDevice)parent.MyDeviceManager).isthisInputSocketUsable(HistoryPatchs))
            {
                InputMainB_AudioPatchSv.Data = HistoryPatchs;
                InputMainB_AudioPatchSv.NotifySubscriber();


                // Find and remove the other input patch from the Socket - if it is valid.
                if ((nextPatch >= 0x0001) && (nextPatch <= 0x0040)) // audio rack
                {
                    // Release of B's old patch uses the same ranges and offsets as for A.
                    MainInputB_RackSocketNo = (ushort)(nextPatch - 1);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    // remove this input patch from the socket.
                    myAudioDevice.IO_RackArray[0].RemoveInputAudioPatch(MainInputB_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x0041) && (nextPatch <= 0x0080))    //audio rack
                {
                    MainInputB_RackSocketNo = (ushort)(nextPatch - 65);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.IO_RackArray[1].RemoveInputAudioPatch(MainInputB_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x0081) && (nextPatch <= 0x00C0))    //rack 3D - Local I/O 
                {
                    MainInputB_RackSocketNo = (ushort)(nextPatch - 129);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.LocalIO_Rack.RemoveInputAudioPatch(MainInputB_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x00CB) && (nextPatch <= 0x00EA))    //rack 3D - FX
                {
                    MainInputB_RackSocketNo = (ushort)(nextPatch - 203);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.Fx_IO_Rack.RemoveInputAudioPatch(MainInputB_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 0xFFFF;
                }
                else if ((nextPatch >= 0x00EB) && (nextPatch <= 0x012A))  // rack 3D - Waves
                {
                    MainInputB_RackSocketNo = (ushort)(nextPatch - 235);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.Waves_IO_Rack.RemoveInputAudioPatch(MainInputB_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 0xFFFF;
                }
                else if (((nextPatch >= 0x00C1) && (nextPatch <= 0x00C2)) || (nextPatch >= 0x012B && nextPatch <= 0x012D)) //aux
                {
                    MainInputB_RackSocketNo = BaseObject.ConvertAuxInputPatch(nextPatch);
                    var myAudioDevice = (AudioDevice)parent.MyDeviceManager;
                    myAudioDevice.Aux_IO_Rack.RemoveInputAudioPatch(MainInputB_RackSocketNo, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    MainInputB_RackPatch = null;
                    MainInputB_RackSocketNo = 0xFFFF;
                }
                // New-patch matching for B also uses the same ranges; patch 0 or a gap leaves B
                // with a null rack and socket 0xFFFF.
                if (InputMainB_AudioPatchSv.Data >= 0x0001 && InputMainB_AudioPatchSv.Data <= 0x0040)
                {
                    MainInputB_RackSocketNo = (ushort)(HistoryPatchs - 1);
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[0];
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if (InputMainB_AudioPatchSv.Data >= 0x0041 && InputMainB_AudioPatchSv.Data <= 0x0080)
                {
                    MainInputB_RackSocketNo = (ushort)(HistoryPatchs - 65);
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).IO_RackArray[1];
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if (InputMainB_AudioPatchSv.Data >= 0x0081 && InputMainB_AudioPatchSv.Data <= 0x00C0) // rack 3D - Local I/O
                {
                    MainInputB_RackSocketNo = (ushort)(HistoryPatchs - 129);
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).LocalIO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if (InputMainB_AudioPatchSv.Data >= 0x00CB && InputMainB_AudioPatchSv.Data <= 0x00EA) // rack 3D - FX
                {
                    MainInputB_RackSocketNo = (ushort)(HistoryPatchs - 203);
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).Fx_IO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if (InputMainB_AudioPatchSv.Data >= 0x00EB && InputMainB_AudioPatchSv.Data <= 0x012A) // rack 3D - Waves
                {
                    MainInputB_RackSocketNo = (ushort)(HistoryPatchs - 235);
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).Waves_IO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();
                }
                else if ((InputMainB_AudioPatchSv.Data >= 0x00C1 && InputMainB_AudioPatchSv.Data <= 0x00C2) || (InputMainB_AudioPatchSv.Data >= 0x12B && InputMainB_AudioPatchSv.Data <= 0x012D)) // Aux
                {
                    // Aux patches for B are converted by BaseObject.ConvertAuxInputPatch.
                    MainInputB_RackSocketNo = BaseObject.ConvertAuxInputPatch(HistoryPatchs);
                    MainInputB_RackPatch = ((AudioDevice)parent.MyDeviceManager).Aux_IO_Rack;
                    ProcessInputMainB_AudioPatchExtracted();
                }




 

                ((AudioDevice)parent.MyDeviceManager).processInputUsedPatch(nextPatch, HistoryPatchs); // this is to update the holes tables after changing the SvValue



                string CadPartNumber;
                string InputPackageName;
                // B's type comes from the device's socket type for the new patch and gates
                // ProcessMicGainB.
                InputB_TypeSV.Data = (byte)((AudioDevice)parent.MyDeviceManager).getInputCurrentSocketType(InputMainB_AudioPatchSv.Data, out CadPartNumber, out InputPackageName);

                InputB_PatchNameSv.Data = InputPackageName;


                // to set the corresponding in/out info when change A/B selection
                // to make sure the input patch is referring to the Active socket ...
                if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
                {
                    // Only when B is selected do the active rack, active values and driver follow
                    // B's new socket.
                    MainInputActive_RackPatch = MainInputB_RackPatch;
                    ActiveInput_TypeSV.Data = InputB_TypeSV.Data;

                    // I have put this in as a prequition always move the left input to right input but can be overridden.
                    if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
                    {
                        var PairedChannelObj = ((InputChannel)parent).PairedChannel;
                        PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_B_Type, out var Left1);
                        PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_RightType, out var Right1);
                        ((StateVarsSwitch)Left1).Data = ActiveInput_TypeSV.Data;
                        ((StateVarsSwitch)Right1).Data = ActiveInput_TypeSV.Data;
                        Left1.NotifySubscriber();
                        Right1.NotifySubscriber();
                    }


                    // B's new values are copied into the active set and notified together.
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



                    InputMicDriver.InputPatchChanged(ActiveInput_AudioPatchSv.Data);

                    // B's phantom, mic gain and pad handlers are re-run so the socket's values
                    // reach the rack and driver.
                    ProcessInputB_PhantomSw((ushort)StateVariableIDs.InputChannelSvIds.Input_B_PhantomSw);
                    ProcessMicGainB((ushort)StateVariableIDs.InputChannelSvIds.Input_B_MicGain);
                    ProcessInputPadB((ushort)StateVariableIDs.InputChannelSvIds.Input_B_Pad);

                    ProcessInputGainControlMode(ActiveInput_AudioPatchSv.Data);


                    // True only when B has patch 0 and the insert return is OFF.
                    bool ShouldProcessSignedFlag = false;
                    if ((InputMainB_AudioPatchSv.Data == 0) &&
                    (((InputChannel)parent).InsertReturnSwSv.Data == BaseObject.Switch_OFF))
                    {
                        ShouldProcessSignedFlag = true;
                    }
                    ProcessUnsignedInputMode(ShouldProcessSignedFlag);   // uses active input, sets as zero if path is zero
                }
            }
        }


        /// <summary>Process Input A Phanton Power Switch action</summary>
        /// <param name="SvID">The passed Ref ID for this State Variable</param>
        /// <param name="FromAutoMationFlag"> A bool if True it means arequest from Automation system,
        ///     and has to stop!  otherwise this procedure send automation command to other board </param>
        public void ProcessInputA_PhantomSw(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
            
            // While A's pad is on (exactly 1), phantom is forced to 0 and neither the rack nor the
            // active set is written; any other pad value lets the request through.
            if (InputA_PadSv.Data != 1)
            {
                // With B selected, A's phantom request is only stored and notified, without
                // reaching the rack or the status word.
                if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
                {
                    // The active socket is repointed to A's socket before the rack write.
                    MainInputActive_RackSocketNo = MainInputA_RackSocketNo;
                    if ((InputA_PhantomSwSv.Data == 1)
                    && (InputA_PadSv.Data == 1)
                    && (!FromAutoMationFlag))
                    {
                        InputA_PadSv.Data = (byte)0;
                        InputA_PadSv.NotifySubscriber();
                        ActiveInputPadSv.Data = InputA_PadSv.Data;
                        ActiveInputPadSv.NotifySubscriber();
                        if (MainInputActive_RackPatch != null)
                        {
                            MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputA_PadSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                        }
                    }
                    // The active phantom variable and status bit 0 follow A's value.
                    ActiveInput_PhantomSwSv.Data = InputA_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw);
                    
                    // With no rack socket, the phantom state stays in the variables only.
                    if (MainInputActive_RackPatch != null)
                    {
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputA_PhantomSwSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    }
                }
            }
            else
            {
                // A refused request is stored as off.
                InputA_PhantomSwSv.Data = (byte)0;
            }
            // Notified on every path, so a refused phantom request shows up as 0 to subscribers.
            InputA_PhantomSwSv.NotifySubscriber(); 
                    
        } 

        /// <summary>Process Input B Phanton Power Switch action</summary>
        /// <param name="SvID">The passed Ref ID for this State Variable</param>
        /// <param name="FromAutoMationFlag"> A bool if True it means arequest from Automation system,
        ///     and has to stop!  otherwise this procedure send automation command to other board </param>
        public void ProcessInputB_PhantomSw(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
 

            // B's phantom follows the same pad rule: pad at 1 forces phantom to 0.
            if (InputB_PadSv.Data != 1)
            {
                // With A selected, B's phantom is only stored and notified.
                if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
                {
                    // The active socket is repointed to B's socket before the rack write.
                    MainInputActive_RackSocketNo = MainInputB_RackSocketNo;

                    if ((InputB_PhantomSwSv.Data == 1)
                    && (InputB_PadSv.Data == 1)
                    && (!FromAutoMationFlag)) 
                    {
                        InputB_PadSv.Data = (byte)0;
                        InputB_PadSv.NotifySubscriber();
                        ActiveInputPadSv.Data = InputB_PadSv.Data;
                        ActiveInputPadSv.NotifySubscriber();
                        if (MainInputActive_RackPatch != null)
                        {
                            MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputB_PadSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                        }
                    }
                    // The active phantom variable and status bit 0 follow B's value.
                    ActiveInput_PhantomSwSv.Data = InputB_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw);
                    
                    // The rack write uses the MainB ID and is skipped when the active rack is
                    // null.
                    if (MainInputActive_RackPatch != null)
                    {
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputB_PhantomSwSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    }
                }             
            }
            else
            {
                // A refused request for B is stored as off.
                InputB_PhantomSwSv.Data = (byte)0;
            }
            // B's phantom is notified on every path.
            InputB_PhantomSwSv.NotifySubscriber();   
            
        }

        /// <summary>Set mic gain for input system A</summary>
        public void ProcessMicGainA(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
            // Gain is handled only for MIC_RP_MODE and MIC_RA_MODE types; for any other type
            // nothing is stored, notified or sent.
            if ((InputA_TypeSV.Data == (byte)TypeSconstants.MIC_RP_MODE) ||
                (InputA_TypeSV.Data == (byte)TypeSconstants.MIC_RA_MODE))
            {
                // The gain is passed through BaseObject.AdjustToPointFive and stored back before
                // anything else reads it.
                InputA_MicGainSv.Data = BaseObject.AdjustToPointFive(InputA_MicGainSv.Data);
                InputA_MicGainSv.NotifySubscriber();
                 
              
                
                
                // Only with A selected does the gain reach the active variable, the driver and the
                // rack.
                if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
                {
                    ActiveInput_MicGainSv.Data = InputA_MicGainSv.Data;
                    ActiveInput_MicGainSv.NotifySubscriber();

                    InputMicDriver.MicValueChanged(InputA_MicGainSv.Data);
       
                    // The rack write goes to MainInputActive_RackSocketNo as it stands, since this
                    // handler does not repoint it.
                    if (MainInputActive_RackPatch != null)
                    {
                        MainInputActive_RackPatch.SetMicGainValue(MainInputActive_RackSocketNo, InputA_MicGainSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    }
                }
                // For stereo mic channels, the paired channel's ActiveRightInputGainSv takes the
                // active gain, which is B's gain when B is selected.
                if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
                {
                    var PairedChannelObj = ((InputChannel)parent).PairedChannel;
                    PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.ActiveRightInputGainSv, out var RightSv);
       
                    ((StateVarsGain)RightSv).Data = ActiveInput_MicGainSv.Data;
 
                    RightSv.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// For stereo mic channels, copies this channel's active type into the paired channel's
        /// Input_A_Type and InputActive_RightType and notifies both; other channel types are left
        /// alone.
        /// </summary>
        public void ProcessInputGainControlModeRight_RightStereo()
        {
            if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
            {
                var PairedChannelObj = ((InputChannel)parent).PairedChannel;
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_A_Type, out var TypeLeft);
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_RightType, out var TypeRight);
 
                ((StateVarsSwitch)TypeLeft).Data = ActiveInput_TypeSV.Data;
                ((StateVarsSwitch)TypeRight).Data = ActiveInput_TypeSV.Data;
                TypeLeft.NotifySubscriber();
                TypeRight.NotifySubscriber();
 
            }
        }


        /// <summary>Set mic gain for input system B</summary>
        public void ProcessMicGainB(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
                // B's gain is handled only for MIC_RP_MODE and MIC_RA_MODE types.
                if ((InputB_TypeSV.Data == (byte)TypeSconstants.MIC_RP_MODE) ||
                    (InputB_TypeSV.Data == (byte)TypeSconstants.MIC_RA_MODE))
                {
                    // The adjusted value replaces B's stored gain.
                    InputB_MicGainSv.Data = BaseObject.AdjustToPointFive(InputB_MicGainSv.Data);
                    InputB_MicGainSv.NotifySubscriber();
                   

                    // Only with B selected does the gain reach the active variable, driver and
                    // rack.
                    if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
                    {
                        ActiveInput_MicGainSv.Data = InputB_MicGainSv.Data;
                        ActiveInput_MicGainSv.NotifySubscriber();

                        InputMicDriver.MicValueChanged(InputB_MicGainSv.Data);
                        if (MainInputActive_RackPatch != null)
                        {
                            MainInputActive_RackPatch.SetMicGainValue(MainInputActive_RackSocketNo, InputB_MicGainSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                        }
                    }


                    // The paired channel's right gain takes the active gain, whichever side is
                    // selected.
                    if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
                    {
                        var PairedChannelObj = ((InputChannel)parent).PairedChannel;
 
                        PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.ActiveRightInputGainSv, out var RightSv);
               
                        ((StateVarsGain)RightSv).Data = ActiveInput_MicGainSv.Data;
                        RightSv.NotifySubscriber();
                    }
                }

        }
     


        /// <summary>Set PAD ON/OFF for input system A</summary>
        public void ProcessInputPadA(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {

            // A's pad is notified first, whatever the selection; the rest runs only with A
            // selected.
            InputA_PadSv.NotifySubscriber();
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
            {
          
                // The active socket is repointed to A's socket before any rack write.
                MainInputActive_RackSocketNo = MainInputA_RackSocketNo;

                // Example: turning the pad on (1) while phantom is on (1) and not from automation
                // turns phantom off and writes it to the rack; an automation write keeps phantom
                // on.
                if ((InputA_PhantomSwSv.Data == 1)
                && (InputA_PadSv.Data == 1)
                && (!FromAutoMationFlag))
                {
                    InputA_PhantomSwSv.Data = (byte)0;
                    InputA_PhantomSwSv.NotifySubscriber();
                    ActiveInput_PhantomSwSv.Data = InputA_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    if (MainInputActive_RackPatch != null)
                    {
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputA_PhantomSwSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                    }

                    // Status bit 0 is cleared to match the phantom turned off.
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw);
                    
                }

                // The active pad follows A and is sent to the rack as the mic/line value.
                ActiveInputPadSv.Data = InputA_PadSv.Data;
                ActiveInputPadSv.NotifySubscriber();
       
                if (MainInputActive_RackPatch != null)
                {
                    MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputA_PadSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainA_AudioPatch, parent);
                }
     

            }
        }


        /// <summary>Set PAD ON/OFF for input system B</summary>
        public void ProcessInputPadB(
                ushort SvID,
                bool FromAutoMationFlag = false )
            {
 
            // B's pad is notified first, whatever the selection.
            InputB_PadSv.NotifySubscriber();
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
            {
                // The active socket is repointed to B's socket.
                MainInputActive_RackSocketNo = MainInputB_RackSocketNo;
                // The same pad-over-phantom rule applies to B.
                if ((InputB_PhantomSwSv.Data == 1)
                && (InputB_PadSv.Data == 1)
                && (!FromAutoMationFlag))
                {
                    InputB_PhantomSwSv.Data = (byte)0;
                    InputB_PhantomSwSv.NotifySubscriber();
                    ActiveInput_PhantomSwSv.Data = InputB_PhantomSwSv.Data;
                    ActiveInput_PhantomSwSv.NotifySubscriber();
                    if (MainInputActive_RackPatch != null)
                    {
                        MainInputActive_RackPatch.SetPhamtomValue(MainInputActive_RackSocketNo, InputB_PhantomSwSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                    }
                    UpdatesInputStaustFlags(ActiveInput_PhantomSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw);
                     
                }
                // The active pad follows B and goes to the rack as the mic/line value.
                ActiveInputPadSv.Data = InputB_PadSv.Data;
                ActiveInputPadSv.NotifySubscriber();
                if (MainInputActive_RackPatch != null)
                {
                    MainInputActive_RackPatch.SetMicLineValue(MainInputActive_RackSocketNo, InputB_PadSv.Data, (ushort)StateVariableIDs.InputChannelSvIds.Input_MainB_AudioPatch, parent);
                }
       
            }
        }


        /// <summary>
        /// Asks the active rack to save the mic amp for a socket; with no active rack it does
        /// nothing. It also leaves MainInputActive_RackSocketNo pointing at the socket it chose,
        /// which later mic gain writes use.
        /// </summary>
        public void Process_MicAmpSafe(
                bool SafeVal,
                bool IsA,
                bool IsAB)
        {
            // get the dual channel patch
            if (MainInputActive_RackPatch != null) // is there an input patched to the rack
            {
                // The second socket passed to SaveMicAmp is B's socket in every case.
                var MainInputA_RackSocketNotmp = MainInputB_RackSocketNo;
                // Without IsAB, IsA picks A's socket and otherwise B's.
                if (IsAB == false)
                {
                    if (IsA)
                    {
                        MainInputActive_RackSocketNo = MainInputA_RackSocketNo;

                    }
                    else
                        MainInputActive_RackSocketNo = MainInputB_RackSocketNo;
                }
                else
                {
                    // With IsAB, A's socket is the primary one and B's socket goes along as the
                    // second.
                    MainInputActive_RackSocketNo = MainInputA_RackSocketNo;
                    MainInputA_RackSocketNotmp = MainInputB_RackSocketNo; // we detected both channels so no need to detect the other one

                }
                // The call uses the active rack for both sockets.
                MainInputActive_RackPatch.SaveMicAmp(MainInputActive_RackSocketNo, SafeVal, IsAB, parent, MainInputA_RackSocketNotmp);
 
            }
        }



        /// <summary>Set Phase for input system A</summary>
        private void ProcessInputA_PhaseSw(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
            // A's phase is notified whatever the selection.
            InputA_PhaseSwSv.NotifySubscriber();

            // The active SV, its status bit and the DSP follow only when A is selected.
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
            {
                ActiveInput_PhaseSwSv.Data = InputA_PhaseSwSv.Data;
                ActiveInput_PhaseSwSv.NotifySubscriber();
                UpdatesInputStaustFlags(ActiveInput_PhaseSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhaseSw);
                InputMicDriver.PhaseValueChanged(ActiveInput_PhaseSwSv.Data);

            }



        }

        /// <summary>Set Phase for input system B</summary>
        private void ProcessInputB_PhaseSw(
                ushort SvID,
                bool FromAutoMationFlag = false )
        {
            ActiveInput_PhaseSwSv.Data = InputB_PhaseSwSv.Data;
            InputB_PhaseSwSv.NotifySubscriber();
            ActiveInput_PhaseSwSv.NotifySubscriber();
            UpdatesInputStaustFlags(ActiveInput_PhaseSwSv.Data, StateVariableIDs.InputChannelSvIds.InputActive_PhaseSw); 

            // The driver receives the phase only when B is the selected side.
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
            {
                InputMicDriver.PhaseValueChanged(ActiveInput_PhaseSwSv.Data);
            }



        }

        /// <summary>
        /// A's delay edit takes one of two paths, depending on whether A is in a delay group.
        /// </summary>
        private void ProcessInputA_DelayValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // No group: the new time goes to the active variable and, only with A selected, to the
            // driver.
            if (InputA_DelayGroupSV.Data == 255)
            {
                ActiveInput_DelayValueSV.Data = InputA_DelayValueSV.Data;
                InputA_DelayValueSV.NotifySubscriber();
                ActiveInput_DelayValueSV.NotifySubscriber();
                if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
                {
                    InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
                }
            }
            else
            {
                // In a group: the active variable also takes A's own time, but the driver is not
                // called here; the group controller receives the time for A's group.
                ActiveInput_DelayValueSV.Data = InputA_DelayValueSV.Data;
                InputA_DelayValueSV.NotifySubscriber();
                ActiveInput_DelayValueSV.NotifySubscriber();
                // Example: A in group 2 with a new delay of 8.0 calls updateDelaygroupTime(2,
                // 8.0).
                var DelayGroupTmp = InputA_DelayGroupSV.Data;
                ((AudioDevice)parent.MyDeviceManager).DelayGroupControllerObj.updateDelaygroupTime(DelayGroupTmp, InputA_DelayValueSV.Data);
            }
        }

        private void ProcessInputB_DelayValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            ActiveInput_DelayValueSV.Data = InputB_DelayValueSV.Data;
            InputB_DelayValueSV.NotifySubscriber();
            ActiveInput_DelayValueSV.NotifySubscriber();
            // In a group, the new delay is handed to the delay group controller as that group's
            // time. Otherwise the DSP receives the new time only when B is selected.
            if (InputB_DelayGroupSV.Data != 255)
            {
                ((AudioDevice)parent.MyDeviceManager).DelayGroupControllerObj.updateDelaygroupTime(InputB_DelayGroupSV.Data, InputB_DelayValueSV.Data);
            }
            else if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
            {
                InputMicDriver.DelayValueChanged(ActiveInput_DelayValueSV.Data);
            }
        }

        /// <summary>
        /// Only notifies; setting a side's group through the map does not change its delay source
        /// until Current_DelayGroup_Property is used.
        /// </summary>
        private void ProcessInputA_DelayGroup(ushort SvID, bool FromAutoMationFlag = false)
        {
            InputA_DelayGroupSV.NotifySubscriber();
        }
        /// <summary>
        /// Only notifies, as for A.
        /// </summary>
        private void ProcessInputB_DelayGroup(ushort SvID, bool FromAutoMationFlag = false)
        {
            InputB_DelayGroupSV.NotifySubscriber();
        }
   

        private void ProcessInputA_DelaySw(ushort SvID, bool FromAutoMationFlag = false)
        {
            // A's delay switch is notified whatever the selection.
            InputA_DelaySwSV.NotifySubscriber();


            // The active SV, its status bit and the DSP delay switch follow only when A is selected.
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
            {
                ActiveInput_DelaySwSV.Data = InputA_DelaySwSV.Data;
                ActiveInput_DelaySwSV.NotifySubscriber();
                UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelaySw);
                InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
            }
        }

        private void ProcessInputB_DelaySw(ushort SvID, bool FromAutoMationFlag = false)
        {
            ActiveInput_DelaySwSV.Data = InputB_DelaySwSV.Data;
            InputB_DelaySwSV.NotifySubscriber();
            ActiveInput_DelaySwSV.NotifySubscriber();
            UpdatesInputStaustFlags(ActiveInput_DelaySwSV.Data, StateVariableIDs.InputChannelSvIds.InputActive_DelaySw);
            
            // The driver receives B's delay switch only when B is selected.
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
            {
                InputMicDriver.DelaySwValueChanged(ActiveInput_DelaySwSV.Data);
            }
        }
        /// <summary>
        /// A's trim is notified whatever the selection.
        /// </summary>
        private void ProcessInputA_Trim(ushort SvID, bool FromAutoMationFlag = false)
        {
            InputA_TrimGainSV.NotifySubscriber();
            // Only with A selected does the trim reach the active variable and the driver.
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputA)
            {
                ActiveInput_TrimGainSV.Data = InputA_TrimGainSV.Data;
                ActiveInput_TrimGainSV.NotifySubscriber();

                InputMicDriver.TrimValueChanged(ActiveInput_TrimGainSV.Data);
            }
          
            // For stereo mic channels, the paired channel's RightInput_TrimGain takes the active
            // trim, which is B's trim when B is selected.
            if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
            {
                var PairedChannelObj = ((InputChannel)parent).PairedChannel;
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.RightInput_TrimGain, out var RightSv);

                ((StateVarsGain)RightSv).Data = ActiveInput_TrimGainSV.Data;

                RightSv.NotifySubscriber();
            }

        }

        /// <summary>
        /// B's trim is notified whatever the selection.
        /// </summary>
        private void ProcessInputB_Trim(ushort SvID, bool FromAutoMationFlag = false)
        {
            InputB_TrimGainSV.NotifySubscriber();
            // Only with B selected does the trim reach the active variable and the driver.
            if (Select_A_B_sv.Data == (byte)InputSocket.Select_InputB)
            {
                ActiveInput_TrimGainSV.Data = InputB_TrimGainSV.Data;
                ActiveInput_TrimGainSV.NotifySubscriber();
                InputMicDriver.TrimValueChanged(ActiveInput_TrimGainSV.Data);
            }
            // The paired channel's right trim follows the active trim.
            if (((StateVarsSwitch)parent.getSV(1)).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Stereo)
            {
                var PairedChannelObj = ((InputChannel)parent).PairedChannel;
                 
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.RightInput_TrimGain, out var RightSv);

                ((StateVarsGain)RightSv).Data = ActiveInput_TrimGainSV.Data;

                RightSv.NotifySubscriber();
            }

        }


        /// <summary>
        /// Moves both mic gains one step in the direction of the stereo offset. Offsets above 30
        /// step up by 0.5, every other value steps down by 0.5. If either result would leave 0 to
        /// 63, the offset is set back to 30, notified, shouldReturn is set and both gains are
        /// unchanged.
        /// </summary>
        private void GetCurrentPosition(StateVars SvLeftMic, StateVars SvRightMic, out float newRightMic, out float newLeftMic, out bool shouldReturn)
        {
            shouldReturn = false;
            float CurrentValueLeftMic = ((StateVarsGain)SvLeftMic).Data;
            float CurrentValueRightMic = ((StateVarsGain)SvRightMic).Data;
            // Example: an offset of 33 gives 3, so the step is +0.5; left 40 and right 42 become
            // 40.5 and 42.5.
            float CheckValueGainStereoOffset = ActiveInputMicGainStereoOffsetSv.Data - 30;
            if (CheckValueGainStereoOffset > 0)
            {
                CheckValueGainStereoOffset = (float)0.5;
            }
            else
            {
                CheckValueGainStereoOffset = -(float)0.5;
            }
            newLeftMic = CurrentValueLeftMic + CheckValueGainStereoOffset;
            newRightMic = CurrentValueRightMic + CheckValueGainStereoOffset;

            if (CheckValueGainStereoOffset >= 0)
            {
                // Upward limit: a right gain of 62.8 would become 63.3, which is above 63, so
                // nothing is written.
                if ((newLeftMic > 63) || (newRightMic > 63))
                {
                    ActiveInputMicGainStereoOffsetSv.Data = 30;
                    ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }
            else
            {
                // Downward limit: a right gain of 0.3 would become -0.2, below 0, so nothing is
                // written.
                if ((newLeftMic < 0) || (newRightMic < 0))
                {
                    ActiveInputMicGainStereoOffsetSv.Data = 30;
                    ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;

                }

            }
            ((StateVarsGain)SvLeftMic).Data = newLeftMic;
            ((StateVarsGain)SvRightMic).Data = newRightMic;
            ((InputChannel)parent).MicGainRightChannelSV.Data = newRightMic;
        }

        /// <summary>
        /// Applies A's mic-gain stereo offset to this channel and the paired channel, then sets the
        /// offset back to 30.
        /// </summary>
        private void ProcessMicGainA_StereoOffset(ushort SvID, bool FromAutoMationFlag = false)
        {

            // The active offset takes A's value, since GetCurrentPosition reads the active
            // variable.
            ActiveInputMicGainStereoOffsetSv.Data = InputA_MicGainStereoOffsetSv.Data;
            InputA_MicGainStereoOffsetSv.NotifySubscriber();
            ActiveInputMicGainStereoOffsetSv.NotifySubscriber();

            var ChanType = parent.getSV(1);
            var PairedChannelObj = ((InputChannel)parent).PairedChannel;

            // The gain step runs only when this channel's type, the parent's switch at index 1,
            // equals ChannelMic_Mono; for any other type the offset is only stored and notified.
            if (((StateVarsSwitch)ChanType).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Mono)
            {
                ((InputChannel)parent).SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_MicGain, out var SvLeftMic);
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_MicGain, out var SvRightMic);
                bool shouldReturn;
                float newRightMic,newLeftMic;
                // On success the two active gains and the parent's MicGainRightChannelSV already
                // hold the new values.
                GetCurrentPosition(SvLeftMic, SvRightMic, out newRightMic, out newLeftMic, out shouldReturn);

                // Out of range: the offset was already set back to 30, and the gains stay as they
                // were.
                if (shouldReturn)
					return;

				// The new gains are notified on both channels and on the right-channel variable.
				SvLeftMic.NotifySubscriber();
				SvRightMic.NotifySubscriber();
				((InputChannel)parent).MicGainRightChannelSV.NotifySubscriber();

				// The offset returns to 30 after each step, so one write moves the gains by a
				// single step.
				ActiveInputMicGainStereoOffsetSv.Data = 30;
				ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
				((StateVarsGain)PairedChannelObj.getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_A_MicGain)).Data = newRightMic;
				((StateVarsGain)((InputChannel)parent).getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_A_MicGain)).Data = newLeftMic;

				((InputChannel)parent).SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_A_MicGain,
															out var MicSvProcess);
				// This channel's Input_A_MicGain handler is run so the new gain goes through the
				// type check, adjustment, driver and rack.
				if (MicSvProcess != null)
				{
				    MicSvProcess(SvID);
				}


				// The paired channel's own handler applies its gain; without one, its active gain
				// is only notified again.
				PairedChannelObj.SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_A_MicGain,
															out var MicGainSvProcess);
				if (MicGainSvProcess != null)
				{
					MicGainSvProcess(SvID);
				}
				else
				{
					SvRightMic.NotifySubscriber();
				}
			}
        }
        /// <summary>
        /// Applies B's mic-gain stereo offset in the same way, writing the results into
        /// Input_B_MicGain on both channels.
        /// </summary>
        private void ProcessMicGainB_StereoOffset(ushort SvID, bool FromAutoMationFlag = false)
        {
            ActiveInputMicGainStereoOffsetSv.Data = InputB_MicGainStereoOffsetSv.Data;
            InputB_MicGainStereoOffsetSv.NotifySubscriber();
            ActiveInputMicGainStereoOffsetSv.NotifySubscriber();

            var ChanType = parent.getSV(1);
            var PairedChannelObj = ((InputChannel)parent).PairedChannel;
            // As for A, the step runs only when the channel type equals ChannelMic_Mono.
            if (((StateVarsSwitch)ChanType).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Mono)
            {
                ((InputChannel)parent).SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_MicGain, out var SvLeftMic);
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_MicGain, out var SvRightMic);
                bool shouldReturn;
                float newRightMic, newLeftMic;
                // The step direction comes from B's offset, now in the active offset variable.
                GetCurrentPosition(SvLeftMic, SvRightMic, out newRightMic, out newLeftMic, out shouldReturn);

                if (shouldReturn)
                    return;


                SvLeftMic.NotifySubscriber();
                SvRightMic.NotifySubscriber();
                ((InputChannel)parent).MicGainRightChannelSV.NotifySubscriber();

                // The offset goes back to 30 after a successful step.
                ActiveInputMicGainStereoOffsetSv.Data = 30;
                ActiveInputMicGainStereoOffsetSv.NotifySubscriber();
                ((StateVarsGain)PairedChannelObj.getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_B_MicGain)).Data = newRightMic;
                ((StateVarsGain)((InputChannel)parent).getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_B_MicGain)).Data = newLeftMic;
                ((InputChannel)parent).SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_B_MicGain, out var MicSvProcess);
                // This channel's Input_B_MicGain handler applies the new left gain.
                if (MicSvProcess != null)
                {
                    MicSvProcess(SvID);
                }


                // The paired channel's handler applies the right gain; without one, its gain is
                // only notified.
                PairedChannelObj.SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_B_MicGain, out var MicGainSvProcess);
                if (MicGainSvProcess != null)
                {
                    MicGainSvProcess(SvID);
                }
                else
                {
                    SvRightMic.NotifySubscriber();
                }
            }







        }



        /// <summary>
        /// Same scheme as GetCurrentPosition for trim: offsets above 30 step up by 0.1, others down
        /// by 0.1, and a result outside -20 to 20 on either side sets the offset back to 30 and
        /// writes nothing.
        /// </summary>
        private void GetCurrentPositionTrim(StateVars SvLeftTrim, StateVars SvRightTrim, out float newRightTrim, out float newLeftTrim, out bool shouldReturn)
        {
            shouldReturn = false;
            float CurrentValueLeftTrim = ((StateVarsGain)SvLeftTrim).Data;
            float CurrentValueRightTrim = ((StateVarsGain)SvRightTrim).Data;
            // Example: offset 31 gives +0.1, so trims of 3 and 2 become 3.1 and 2.1.
            float CheckValueGainStereoOffset = ActiveInputTrimStereoOffsetSv.Data - 30;
            if (CheckValueGainStereoOffset > 0)
            {
                CheckValueGainStereoOffset= (float)0.1;
            }
            else
            {
                CheckValueGainStereoOffset = -(float)0.1;
            }
            newLeftTrim = CurrentValueLeftTrim + CheckValueGainStereoOffset;
            newRightTrim = CurrentValueRightTrim + CheckValueGainStereoOffset;

            if (CheckValueGainStereoOffset >= 0)
            {
                // Upper limit: a trim of 19.95 would become 20.05 and stops the step.
                if ((newLeftTrim > 20) || (newRightTrim > 20))
                {
                    ActiveInputTrimStereoOffsetSv.Data = 30;
                    ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;
                }
            }
            else
            {
                if ((newLeftTrim < -20) || (newRightTrim < -20))
                {
                    ActiveInputTrimStereoOffsetSv.Data = 30;
                    ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                    shouldReturn = true;
                    return;

                }

            }
            ((StateVarsGain)SvLeftTrim).Data = newLeftTrim;
            ((StateVarsGain)SvRightTrim).Data = newRightTrim;
            ((InputChannel)parent).TrimRightChannelSV.Data = newRightTrim;
        }
        /// <summary>
        /// Applies A's trim stereo offset to this channel and the paired one, then sets the offset
        /// back to 30.
        /// </summary>
        private void ProcessTrimA_StereoOffset(ushort SvID, bool FromAutoMationFlag = false)
        {
            ActiveInputTrimStereoOffsetSv.Data = InputA_TrimStereoOffsetSv.Data;
            InputA_TrimStereoOffsetSv.NotifySubscriber();
            ActiveInputTrimStereoOffsetSv.NotifySubscriber();

            var ChanType = parent.getSV(1);
            var PairedChannelObj = ((InputChannel)parent).PairedChannel;

            // Only a ChannelMic_Mono channel steps its trim; others just store and notify the
            // offset.
            if (((StateVarsSwitch)ChanType).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Mono)
            {
                ((InputChannel)parent).SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_Trim, out var SvLeftTrim);
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_Trim, out var SvRightTrim);
                bool shouldReturn;
                float newRightTrim, newLeftTrim;
                GetCurrentPositionTrim(SvLeftTrim, SvRightTrim, out newRightTrim, out newLeftTrim, out shouldReturn);
                // Out of range: the offset is already back at 30 and the trims are unchanged.
                if (shouldReturn)
                    return;

                SvLeftTrim.NotifySubscriber();
                SvRightTrim.NotifySubscriber();
                ((InputChannel)parent).TrimRightChannelSV.NotifySubscriber();

                // The offset returns to 30 so each write gives one 0.1 step.
                ActiveInputTrimStereoOffsetSv.Data = 30;
                ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                ((StateVarsGain)PairedChannelObj.getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_A_Trim)).Data = newRightTrim;
                ((StateVarsGain)((InputChannel)parent).getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_A_Trim)).Data = newLeftTrim;
                ((InputChannel)parent).SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_A_Trim, out var TrimSvProcess);
                // This channel's Input_A_Trim handler sends the new trim to the active set and
                // driver when A is selected.
                if (TrimSvProcess != null)
                {
                    TrimSvProcess(SvID);
                }
                if (((StateVarsGain)SvLeftTrim).Data == 20)
                {
                    System.Console.WriteLine("Trim");
                }

                // The paired channel's trim handler applies its new value; without one it is only
                // notified.
                PairedChannelObj.SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_A_Trim, out var TrimGainSvProcess);
                if (TrimGainSvProcess != null)
                {
                    TrimGainSvProcess(SvID);
                }
                else
                {
                    SvRightTrim.NotifySubscriber();
                }
            }
        }
        /// <summary>
        /// Applies B's trim stereo offset in the same way, through the Input_B_Trim handlers.
        /// </summary>
        private void ProcessTrimB_StereoOffset(ushort SvID, bool FromAutoMationFlag = false)
        {
            ActiveInputTrimStereoOffsetSv.Data = InputB_TrimStereoOffsetSv.Data;
            InputB_TrimStereoOffsetSv.NotifySubscriber();
            ActiveInputTrimStereoOffsetSv.NotifySubscriber();

            var ChanType = parent.getSV(1);
            var PairedChannelObj = ((InputChannel)parent).PairedChannel;

            if (((StateVarsSwitch)ChanType).Data == (byte)BaseObject.ChannelTypesEnum.ChannelMic_Mono)
            {
                ((InputChannel)parent).SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_Trim, out var SvLeftTrim);
                PairedChannelObj.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.InputActive_Trim, out var SvRightTrim);
                bool shouldReturn;
                float newRightTrim, newLeftTrim;
                // The step direction comes from B's offset.
                GetCurrentPositionTrim(SvLeftTrim, SvRightTrim, out newRightTrim, out newLeftTrim, out shouldReturn);
                if (shouldReturn)
                    return;

                SvLeftTrim.NotifySubscriber();
                SvRightTrim.NotifySubscriber();
                ((InputChannel)parent).TrimRightChannelSV.NotifySubscriber();

                ActiveInputTrimStereoOffsetSv.Data = 30;
                ActiveInputTrimStereoOffsetSv.NotifySubscriber();
                ((StateVarsGain)PairedChannelObj.getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_B_Trim)).Data = newRightTrim;
                ((StateVarsGain)((InputChannel)parent).getSV((ushort)StateVariableIDs.InputChannelSvIds.Input_B_Trim)).Data = newLeftTrim;
                ((InputChannel)parent).SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_B_Trim, out var TrimSvProcess);
                // This channel's Input_B_Trim handler applies the new left trim.
                if (TrimSvProcess != null)
                {
                    TrimSvProcess(SvID);
                }

                // The paired channel's handler applies the new right trim, or its trim is only
                // notified.
                PairedChannelObj.SvFunctionMap.TryGetValue(StateVariableIDs.InputChannelSvIds.Input_B_Trim, out var TrimGainSvProcess);
                if (TrimGainSvProcess != null)
                {
                    TrimGainSvProcess(SvID);
                }
                else
                {
                    SvRightTrim.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Reads the parent's 32-bit status word, changes only the field for the given ID and
        /// writes it back. IDs with no case are written back unchanged but still cause a
        /// notification.
        /// </summary>
        public void UpdatesInputStaustFlags(byte Data, StateVariableIDs.InputChannelSvIds SvID, bool FxFlag = false)
        {

            // The word is read fresh on each call, so bits set by other callers are kept.
            var InputStaustWord1 = parent.getSV((ushort)StateVariableIDs.InputChannelSvIds.InputStatusFlags);
            uint currinputStaustWord1 = ((StateVarsSwitch32)InputStaustWord1).Data;

            switch (SvID)
            {
                // The delay group takes bits 27 to 31.
                case StateVariableIDs.InputChannelSvIds.InputActive_DelayGroup:
                    if (Data == 255)
                    {
                        // The mask 0x07FFFFFF keeps bits 0 to 26 and clears the group field, so
                        // 255 leaves it empty.
                        currinputStaustWord1 &= 0x07FFFFFF;
                    }
                    else
                    {
                        // Values other than 0 to 15 and 255 also end with the field cleared, since
                        // no case below matches them.
                        currinputStaustWord1 &= 0x07FFFFFF;
                        // Groups 0 to 14 are written as the group plus one, shifted left by 27.
                        // For example, group 2 gives 3 << 27 = 0x18000000. Group 15 takes the
                        // pattern written in its own case below.
                        switch (Data)
                        {
                            // Example: group 9 gives (9 + 1) << 27 = 0x50000000.
                            case 0:
                                currinputStaustWord1 |= 0x08000000;
                                break;
                            case 1:
                                currinputStaustWord1 |= 0x10000000;
                                break;
                            case 2:
                                currinputStaustWord1 |= 0x18000000;
                                break;
                            case 3:
                                currinputStaustWord1 |= 0x20000000;
                                break;
                            case 4:
                                currinputStaustWord1 |= 0x28000000;
                                break;
                            case 5:
                                currinputStaustWord1 |= 0x30000000;
                                break;
                            case 6:
                                currinputStaustWord1 |= 0x38000000;
                                break;
                            case 7:
                                currinputStaustWord1 |= 0x40000000;
                                break;
                            case 8:
                                currinputStaustWord1 |= 0x48000000;
                                break;
                            case 9:
                                currinputStaustWord1 |= 0x50000000;
                                break;
                            case 10:
                                currinputStaustWord1 |= 0x58000000;
                                break;
                            case 11:
                                currinputStaustWord1 |= 0x60000000;
                                break;
                            case 12:
                                currinputStaustWord1 |= 0x68000000;
                                break;
                            case 13:
                                currinputStaustWord1 |= 0x70000000;
                                break;
                            case 14:
                                currinputStaustWord1 |= 0x78000000;
                                break;
                            case 15:
                                // Group 15 sets all five field bits, 0xF8000000.
                                currinputStaustWord1 |= 0xF8000000;
                                break;
                        }
                    }
                    break;

                // The selection uses bit 5: zero clears it and any non-zero value sets it.
                case StateVariableIDs.InputChannelSvIds.Select_A_B:
                    if (Data == 00)
                    {
                        currinputStaustWord1 &= unchecked((uint)~0x0020);
                    }
                    else
                    {
                        currinputStaustWord1 |= 0x0020; //bit(5):1: On A, else B.
                    }
                    break;
                // Phantom uses bit 0: zero clears it, any other value sets it.
                case StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw:
                    if (Data == 00)
                    {
                        currinputStaustWord1 &= unchecked((uint)~0x0001);
                    }
                    else
                    {
                        currinputStaustWord1 |= 0x0001; //bit(0): In +48V  0:off, 1:on.
                    }
                    break;
                // Phase uses bit 1 under the same zero/non-zero rule.
                case StateVariableIDs.InputChannelSvIds.InputActive_PhaseSw:
                    if (Data == 00)
                    {
                        currinputStaustWord1 &= unchecked((uint)~0x0002);
                    }
                    else
                    {
                        currinputStaustWord1 |= 0x0002; //bit(1): In phase rev 0:pos, 1:neg.
                    }
                    break;
                // Delay switch uses bit 2 under the same rule.
                case StateVariableIDs.InputChannelSvIds.InputActive_DelaySw:
                    if (Data == 00)
                    {
                        currinputStaustWord1 &= unchecked((uint)~0x0004);
                    }
                    else
                    {
                        currinputStaustWord1 |= 0x0004; //bit(2): in Dly 0:off, 1:on.
                    }
                    break;


                //2016JUL07 Changed this section to add extra bit (bit6) if FX to readOnly StatusWord1
                //2016JUL07 So we can tell in the remote GUI whether it is Normal Input or FX source.
                //2016JUL07 Setting bit6 only affects GUI/STASL reads, input routing won't be affected.
                case StateVariableIDs.InputChannelSvIds.Input_Type:
                    // Zero clears bit 3; a non-zero type with FxFlag sets bit 6 and leaves bit 3
                    // as it was, and without FxFlag sets bit 3.
                    if (Data == 00)
                    {
                        currinputStaustWord1 &= unchecked((uint)~0x0008);
                    }
                    else    //type 1 = line
                    {
                        if (FxFlag)
                        {
                            currinputStaustWord1 |= 0x0040; //bit(6): In Input FX Flag 0:off, 1:on.
                        }
                        else
                        {
                            currinputStaustWord1 |= 0x0008; //bit(3): In MIC 0:line, 1:Mpn.
                        }
                    }
                    break;

                case StateVariableIDs.InputChannelSvIds.Input_RightType:
                    // Right type: zero clears bit 4; non-zero sets bit 7 with FxFlag and otherwise
                    // bit 4.
                    if (Data == 00)
                    {
                        currinputStaustWord1 &= unchecked((uint)~0x0010);
                    }
                    else    //type 1 = line
                    {
                        if (FxFlag)
                        {
                            currinputStaustWord1 |= 0x0080; //bit(7): In Input FX Flag 0:off, 1:on.
                        }
                        else
                        {
                            currinputStaustWord1 |= 0x0010; //bit(4): In MIC 0:line, 1:Mpn.
                        }
                    }
                    break;
            }

            ((StateVarsSwitch32)InputStaustWord1).Data = currinputStaustWord1;
            // The whole word is written back and notified once per call, whatever field changed.
            InputStaustWord1.NotifySubscriber();
        }
 

    }
}
