/*
 * Tracks the configuration and control state of one audio I/O rack as a set of state variables:
 * socket names, socket types, active, available and used flags, output assignments, and per-input
 * mic gain, phantom power and mic/line switch values. The constructor builds these variables from
 * the rack type and rack number. It registers each one in SvMap under an IORackControlSvIds value
 * and registers handlers in SvFunctionMap. EntryPointMessage decodes an incoming data message into
 * the matching variable, then either runs that variable's handler or notifies its subscribers.
 * Handlers push values to driver objects (the rack driver's output socket drivers and the
 * per-input gain, 48 V and pad drivers) and echo changes to the audio objects patched onto each
 * input through InputList. Writing a new rack type through Present relabels socket names, counts
 * and types, and the card-title methods do the same for one eight-socket card at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;

namespace TalmeLin
{
    /// <summary>
    /// An AudioObject that keeps every piece of its state in state variables. Per-socket arrays are
    /// sized either to the per-rack maximum or to the input and output counts fixed in the
    /// constructor. Methods index them directly by socket number, so a socket number has to fall
    /// inside the array that is used.
    /// </summary>
    public class IORackControl : AudioObject
    {
        /// <summary>
        /// SetupInputSocket and SetupOutputSocket compare these type strings against the caller's
        /// string after ToUpper. For example, "mic slave" becomes "MIC SLAVE" and matches
        /// STR_MIC_SLAVE. Only the input method has a MIC SLAVE case.
        /// </summary>
        private const string STR_LINE = "LINE";
        private const string STR_MIC = "MIC";
        private const string STR_MIC_SLAVE = "MIC SLAVE";
        private const string AES = "AES";
        private const string STR_MADI = "MADI";
        private const string STR_DANTE = "DANTE";

        #region external interface

        /// <summary>
        /// Set once by the constructor. It picks the initial input and output counts used to size
        /// the per-socket arrays.
        /// </summary>
        public BaseObject.eRackType TypeOfRack { get; set; }

        /// <summary>
        /// The constructor sets this, and the SetRackFor* methods and InitCustomRack later
        /// overwrite it. Arrays that the constructor allocates from it keep their first length, so
        /// a later value changes loop bounds and active flags but not those array lengths.
        /// </summary>
        public int NumberOfInputs { get; set; }

        public int NumberOfOutputs { get; set; }

        /// <summary>
        /// Reads and writes the rack-present byte. The setter stores the byte and notifies
        /// subscribers on every write. It relabels only when the byte, cast to eMegCommsRackTypes,
        /// differs from CurrentRackType, so writing the same type twice notifies twice but runs
        /// RenameRackIO once.
        /// </summary>
        public byte Present
        {
            get { return RackpresentSv.Data; }
            set
            {
                RackpresentSv.Data = value;
                RackpresentSv.NotifySubscriber();

                if (CurrentRackType != (BaseObject.eMegCommsRackTypes)RackpresentSv.Data)
                {
                    CurrentRackType = (BaseObject.eMegCommsRackTypes)RackpresentSv.Data;
                    RenameRackIO(CurrentRackType);
                }
            }
        }
        #endregion





        /// <summary>
        /// Handlers that EntryPointMessage runs after decoding a value into the variable with the
        /// same id. When an id has a handler, the handler decides whether subscribers are notified.
        /// When it has none, EntryPointMessage notifies them directly.
        /// </summary>
        public Dictionary<StateVariableIDs.IORackControlSvIds, CommandHandler> SvFunctionMap =
        new Dictionary<StateVariableIDs.IORackControlSvIds, CommandHandler>();

        /// <summary>
        /// Every registered state variable, keyed by id. getSV, EntryPointMessage and
        /// restoreDefaultValues look variables up here. Dictionary.Add throws on a duplicate key,
        /// so each id may be registered once; inside the constructor's try block such a throw stops
        /// the rest of the setup.
        /// </summary>
        public Dictionary<StateVariableIDs.IORackControlSvIds, StateVars> SvMap =
            new Dictionary<StateVariableIDs.IORackControlSvIds, StateVars>();

        public Dictionary<string, StateVariableIDs.IORackControlSvIds> NameMap = new Dictionary<string, StateVariableIDs.IORackControlSvIds>();

        static int counter = 0;

        private static char[] LocalLetterIdents = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H' };
        private static char[] LocalNumberIdents = { '1', '2', '3', '4', '5', '6', '7', '8' };


        /// <summary>
        /// Handlers receive the raw id, so one shared handler can subtract its range's first id to
        /// find the socket index. For example, MicGain0 + 5 gives socket 5.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);

        // Local SV's
        private readonly StateVarsSwitch[] OuputMuteSv;
        /// <summary>
        /// One mapping value per output, starting at the output's own index. MapOutputsFunction
        /// writes it to the socket driver with the same index.
        /// </summary>
        private readonly StateVarsSwitch[] OuputMappingSv;
        /// <summary>
        /// Assigned in the constructor. The three CDC_64x64 rack types get a LocalRackDspDriver,
        /// and every other type gets a RackDspDriver. Output routing, output mutes and input ident
        /// all go through it.
        /// </summary>
        private readonly BaseRackDspDriver Rackdriver;
        private readonly StateVarsString RackNameSv = new StateVarsString("Rack 1", false, false);
        private readonly StateVarsSwitch AllOuputMuteSv = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// Holds the constructor's RackNum. Generated socket labels show it minus one, and
        /// AssignMapOutputsFunction offsets the routed slot by 64 when it equals 3.
        /// </summary>
        private readonly StateVarsSwitch RackNumberSv = new StateVarsSwitch(0, false, false);
        private readonly StateVarsSwitch RackpresentSv = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// One block per output listing the socket numbers that output is routed to. A first byte
        /// of 0xff marks an output with no sockets, and AssignMapOutputsFunction compares the old
        /// and new blocks to decide what to release and what to route.
        /// </summary>
        private readonly StateVarsBlock[] AssignedOutputsSv = new StateVarsBlock[BaseObject.MaxNumberOfOutputsPerRack];
        private readonly StateVarsString[] CustomNameOutputSv = new StateVarsString[BaseObject.MaxNumberOfOutputsPerRack];
        private readonly StateVarsString[] CustomNameInputSv = new StateVarsString[BaseObject.MaxNumberOfInputsPerRack];
        /// <summary>
        /// One label per card slot. Eight cards of eight sockets cover the 64 sockets: card n owns
        /// sockets n*8 to n*8+7.
        /// </summary>
        private readonly StateVarsString[] InputSlotNamesSv = new StateVarsString[8];
        private readonly StateVarsString[] OutputSlotNamesSv = new StateVarsString[8];
        private readonly StateVarsString[] SocketNameOutputSv = new StateVarsString[BaseObject.MaxNumberOfOutputsPerRack];
        private readonly StateVarsString[] SocketNameInputSv = new StateVarsString[BaseObject.MaxNumberOfInputsPerRack];
        /// <summary>
        /// For each input socket, the audio objects and patch numbers fed from it. An entry stays
        /// null until AssignInputAudioPatch first runs for that socket, and the mic-control
        /// handlers do nothing when it is null.
        /// </summary>
        public List<PatchSave>[] InputList = new List<PatchSave>[BaseObject.MaxNumberOfInputsPerRack];
        readonly StateVarsSwitch[] InputSocketTypeSv;
        readonly StateVarsSwitch[] OutputSocketTypeSv;

        /// <summary>
        /// Per-socket active flags: 255 marks a socket that exists on the current rack layout and 0
        /// one that does not. ResetRackSize and the card methods rewrite them.
        /// </summary>
        readonly StateVarsBlock ActiveInputArraySv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);
        readonly StateVarsBlock ActiveOutputArraySv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);
        /// <summary>
        /// Per-socket use counters. MarkUsed* counts up and stops at 255, and UnMarkUsed* counts
        /// down and stops at 0.
        /// </summary>
        readonly StateVarsBlock InputSocketUsedSv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);
        readonly StateVarsBlock OutputSocketUsedSv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);
        /// <summary>
        /// Per-socket availability: 255 means free and 0 means taken. MarkAvailable* only restores
        /// 255 when the matching use counter is 0.
        /// </summary>
        readonly StateVarsBlock InputSocketAvailableSv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);
        readonly StateVarsBlock OutputSocketAvailableSv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);

        /// <summary>
        /// Mic control variables. The constructor creates them only for Rack_E, Rack_F and Rack_I,
        /// so for other racks the entries are null and every mic method checks for null before use.
        /// </summary>
        readonly StateVarsSwitch[] PhantomPowerSv = new StateVarsSwitch[BaseObject.MaxNumberOfInputsPerRack];
        readonly StateVarsSwitch[] MicLineSwitchSv = new StateVarsSwitch[BaseObject.MaxNumberOfInputsPerRack];
        readonly StateVarsGain[] MicGainSv = new StateVarsGain[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// Per-input automation-safe state written by SaveMicAmp. AssignInputAudioPatch reports it
        /// to a newly patched object.
        /// </summary>
        readonly bool[] MicAmpSafe = new bool[BaseObject.MaxNumberOfInputsPerRack];
        /// <summary>
        /// Offset = MicGainRef minus the saturated gain, clamped to plus or minus 20, and sent to
        /// the gain driver with MicOffset. MicGainRef is recaptured from the current gain on
        /// auto-null and tracking, which makes the offset 0 at that moment.
        /// </summary>
        readonly float[] MicGainOffset = new float[BaseObject.MaxNumberOfInputsPerRack];
        readonly float[] MicGainRef = new float[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// Per-input hardware drivers. Depending on rack and card, an entry is a remote driver
        /// built from (rack, 4, socket), a local driver built from (card, index), a generic driver,
        /// or null. Callers check for null before sending.
        /// </summary>
        readonly TalmeLin.Dspdrivers.GenericIO_Driver[] GainDriver = new TalmeLin.Dspdrivers.GenericIO_Driver[BaseObject.MaxNumberOfInputsPerRack];
        readonly TalmeLin.Dspdrivers.GenericIO_Driver[] Phantomdriver = new TalmeLin.Dspdrivers.GenericIO_Driver[BaseObject.MaxNumberOfInputsPerRack];
        readonly TalmeLin.Dspdrivers.GenericIO_Driver[] LineDriver = new TalmeLin.Dspdrivers.GenericIO_Driver[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// Per-channel gate bytes. While the current message carries the automation flag, a nonzero
        /// byte for a channel blocks that channel's phantom or gain update. The phantom array
        /// starts one byte long, so PhantomPowerFunction checks the index against its length.
        /// </summary>
        readonly StateVarsBlock PhantomPowerChannelArraySv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);
        readonly StateVarsBlock MicGainChannelArraySv = new StateVarsBlock(new[] { Convert.ToByte(0) }, false, false);

        #region Decleration

        /// <summary>
        /// Scratch lists for AssignMapOutputsFunction, cleared at the start of each call. Being
        /// instance state, they are shared by every call on this object.
        /// </summary>
        private List<byte> KeepList = new List<byte>();
        private List<byte> KillList = new List<byte>();
        private List<byte> NewList = new List<byte>();
        /// <summary>
        /// Starts at NoRackType, so the first Present write of any other type triggers a relabel.
        /// </summary>
        BaseObject.eMegCommsRackTypes CurrentRackType = BaseObject.eMegCommsRackTypes.NoRackType;

		string[] AES_In_Names = { "AES In L1", "AES In R1", "AES In L2", "AES In R2" };
		/// <summary>
		/// Card letters appended to generated custom names. For example, card 2 adds "C". A card
		/// number above 7 throws IndexOutOfRangeException here.
		/// </summary>
		string[] SlotNames = { "A", "B", "C", "D", "E", "F", "G", "H" };

        /// <summary>
        /// Copied from the last MsgData message before its handler runs. Resend messages do not
        /// change it, so a handler run for a resend sees the flag of the previous data message.
        /// </summary>
        private bool MsgAutoFlag;
        /// <summary>
        /// The assignment block captured before decoding overwrites it. AssignMapOutputsFunction
        /// reads it as the previous routing.
        /// </summary>
        private byte[] SavedSocketData;
        private DataMsg Msg;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the rack in a fixed order. It sets counts from the rack type, sizes the status
        /// blocks, registers fixed variables, creates per-output variables, creates per-input
        /// variables and drivers, picks the rack driver and slot names, creates mute and mapping
        /// variables, and finally sets Parent on every registered variable. Any exception inside
        /// the try block is reported and construction finishes with the remaining fields unset.
        /// </summary>
        public IORackControl(DeviceManager dm, int RackNum, BaseObject.eRackType RackType) : base(dm)
        {
            // Runs before any BaseObject size value below is read.
            BaseObject.GetConsoleSize();
            this.MyDeviceManager = dm;
            RackNumberSv.Data = (byte)RackNum;
            TypeOfRack = RackType;

            // One gate byte per DSP input channel. 0 lets automation-flagged gain updates through.
            MicGainChannelArraySv.Data = new byte[BaseObject.MaxInputDSP_Channels];
            for (int s = 0; s < MicGainChannelArraySv.Data.Length; s++)
            {
                MicGainChannelArraySv.Data[s] = 0;
            }

            // Input and output counts per rack type. For example, CDC_64x64_AES gives 56 in and 56
            // out, and MADI gives 32 in and 16 out. An unlisted type is logged and gets 0 and 0,
            // which leaves every per-socket loop below empty.
            switch (TypeOfRack)
            {
                case BaseObject.eRackType.RACK:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;
                    break;
                case BaseObject.eRackType.FLANK:
                    NumberOfInputs = 32;
                    NumberOfOutputs = 32;
                    break;
                case BaseObject.eRackType.HDX:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;
                    break;
                case BaseObject.eRackType.MADI:
                    NumberOfInputs = 32;
                    NumberOfOutputs = 16;
                    break;
                case BaseObject.eRackType.CDC_40x16:
                    NumberOfInputs = 40;
                    NumberOfOutputs = 16;
                    break;
                case BaseObject.eRackType.CDC_64x64_Dante:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;
                    break;
                case BaseObject.eRackType.CDC_64x64_AES:
                    NumberOfInputs = 56;
                    NumberOfOutputs = 56;
                    break;
                case BaseObject.eRackType.CDC_64x64_MADI:
                    NumberOfInputs = 56;
                    NumberOfOutputs = 56;
                    break;
                case BaseObject.eRackType.CDC_64x48:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;
                    break;
                case BaseObject.eRackType.AuxRack:
                    NumberOfInputs = BaseObject.AuxRackMaxInput;
                    NumberOfOutputs = BaseObject.AuxRackMaxOutput;
                    break;
                default:
                    Logger.Write("IORackControl Error", ClassSettings.Default.ProcessName);
                    NumberOfInputs = 0;
                    NumberOfOutputs = 0;
                    break;
            }

            ActiveInputArraySv.Data = new byte[BaseObject.MaxNumberOfOutputsPerRack];
            ActiveOutputArraySv.Data = new byte[BaseObject.MaxNumberOfInputsPerRack];
            InputSocketUsedSv.Data = new byte[BaseObject.MaxNumberOfInputsPerRack];
            OutputSocketUsedSv.Data = new byte[BaseObject.MaxNumberOfOutputsPerRack];
            InputSocketAvailableSv.Data = new byte[BaseObject.MaxNumberOfInputsPerRack];
            OutputSocketAvailableSv.Data = new byte[BaseObject.MaxNumberOfOutputsPerRack];

            // These eight status blocks are registered before the try block, so they are in SvMap
            // even when the later allocation throws.
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_ActiveInputCSStatus,
                      ActiveInputArraySv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_ActiveOutputCSStatus,
                      ActiveOutputArraySv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_InputSocketUsedStatus,
                      InputSocketUsedSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputSocketUsedStatus,
                      OutputSocketUsedSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_InputSocketAvailableStatus,
                      InputSocketAvailableSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputSocketAvailableStatus,
                      OutputSocketAvailableSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_PhantomPowerChannelArray,
                      PhantomPowerChannelArraySv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_MicGainChannelArraySv,
                      MicGainChannelArraySv);

            // The two channel-array ids get empty handlers. A decoded write updates the array, but
            // because a handler exists, EntryPointMessage does not notify subscribers for them.
            SvFunctionMap[StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_PhantomPowerChannelArray] = PhantomPowerChannelArrayFunction;
            SvFunctionMap[StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_MicGainChannelArraySv] = MicGainChannelArrayFunction;

            // Marks the first NumberOfInputs sockets active and the rest inactive. With 40 inputs,
            // sockets 0 to 39 get 255 and the rest 0. Every socket starts available.
            for (ushort i = 0; i < BaseObject.MaxNumberOfInputsPerRack; i++)
            {
                if (i < NumberOfInputs)
                    ActiveInputArraySv.Data[i] = 255;
                else
                    ActiveInputArraySv.Data[i] = 0;

                InputSocketAvailableSv.Data[i] = 255;
            }

            for (ushort i = 0; i < BaseObject.MaxNumberOfOutputsPerRack; i++)
            {
                if (i < NumberOfOutputs)
                    ActiveOutputArraySv.Data[i] = 255;
                else
                    ActiveOutputArraySv.Data[i] = 0;

                OutputSocketAvailableSv.Data[i] = 255;
            }

            try
            {
                //==============
                // SV Allocation
                OuputMuteSv = new StateVarsSwitch[NumberOfOutputs];
                // Arrays sized to the constructor's counts. Later count changes do not resize
                // them.
                OuputMappingSv = new StateVarsSwitch[NumberOfOutputs];
                InputSocketTypeSv = new StateVarsSwitch[NumberOfInputs];
                OutputSocketTypeSv = new StateVarsSwitch[NumberOfOutputs];

                // Fixed single-value variables, registered inside the try block so a failure above
                // leaves them out.
                SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_Cardname0, RackNameSv);
                SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_RackPresent, RackpresentSv);
                SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_RackNumber, RackNumberSv);
                SvMap.Add(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_AllOutputsMute, AllOuputMuteSv);

                // Eight slot-name variables per direction, registered at InputName0 + i and
                // OutputName0 + i and filled later by rack type.
                for (ushort i = 0; i < InputSlotNamesSv.Length; i++)
                {
                    InputSlotNamesSv[i] = new StateVarsString("", false, false);
                    OutputSlotNamesSv[i] = new StateVarsString("", false, false);
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(ushort)(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_InputName0 + i), InputSlotNamesSv[i]);
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(ushort)(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputName0 + i), OutputSlotNamesSv[i]);
                }

                // Four running ids advanced once per output. Output i ends up at
                // OutputAssignments0 + i, CustomOutputName0 + i, SocketOutputName0 + i and
                // OutputType0 + i.
                StateVariableIDs.IORackControlSvIds Minc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputAssignments0,
                                                    Ninc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_CustomOutputName0,
                                                    Oinc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_SocketOutputName0,
                                                    Pinc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputType0;

                // Pairs outputs into stereo labels. Outputs 0 and 1 become "To Fx 1L" and "To Fx
                // 1R", outputs 2 and 3 become "To Fx 2L" and "To Fx 2R", because the counter only
                // advances after an odd index.
                ushort FromFx = 1;
                for (ushort i = 0; i < NumberOfOutputs; i++)
                {
                    // RackNum cast to e_I_O_Racks picks the default names, assignments and socket
                    // types for each output.
                    switch ((BaseObject.e_I_O_Racks)RackNum)
                    {
                        // Ext rack 1 assigns output i to socket i, and Ext rack 2 to socket i +
                        // 64. For example, output 3 of Rack_F starts assigned to socket 67.
                        case BaseObject.e_I_O_Racks.Rack_E:
                            CustomNameOutputSv[i] = new StateVarsString(string.Format("Ext Out 1:{0}", i + 1), false, false);
                            SocketNameOutputSv[i] = new StateVarsString(string.Format("Ext Out 1:{0}", i + 1), false, false);
                            AssignedOutputsSv[i] = new StateVarsBlock(new[] { (byte)i }, false, false);
                            OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.AvidRack, false, false);
                            break;
                        case BaseObject.e_I_O_Racks.Rack_F:
                            CustomNameOutputSv[i] = new StateVarsString(string.Format("Ext Out 2:{0}", i + 1), false, false);
                            SocketNameOutputSv[i] = new StateVarsString(string.Format("Ext Out 2:{0}", i + 1), false, false);
                            AssignedOutputsSv[i] = new StateVarsBlock(new[] { (byte)(i + 64) }, false, false);
                            OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.AvidRack, false, false);
                            break;
                        case BaseObject.e_I_O_Racks.Rack_I:
                            // Names come from the system output-name table starting at entry 129.
                            // Output 0 takes entry 129.
                            CustomNameOutputSv[i] = new StateVarsString(BaseObject.SystemOutPutSocketNames[i + 129], false, false);
                            SocketNameOutputSv[i] = new StateVarsString(BaseObject.SystemOutPutSocketNames[i + 129], false, false);
                            AssignedOutputsSv[i] = new StateVarsBlock(new[] { (byte)i }, false, false);
                            // Output type by index band. On a CDC6 surface, 32 to 39 are Dante and
                            // 40 to 55 are analogue. Otherwise 40 to 47 are Dante and 48 to 55 are
                            // analogue. Every other index gets None.
                            if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.CDC6_Surface)
                            {
                                if (i >= 32 && i < 40)
                                {
                                    OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.Dante, false, false);
                                }
                                else if (i >= 40 && i < 56)
                                {
                                    OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.Analogue, false, false);
                                }
                                else
                                {
                                    OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.None, false, false);
                                }
                            }
                            else
                            {
                                if (i >= 40 && i < 48)
                                {
                                    OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.Dante, false, false);
                                }
                                else if (i >= 48 && i < 56)
                                {
                                    OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.Analogue, false, false);
                                }
                                else
                                {
                                    OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.None, false, false);
                                }
                            }
                            break;
                        case BaseObject.e_I_O_Racks.Rack_J:
                            CustomNameOutputSv[i] = new StateVarsString(string.Format("To Waves {0}", i + 1), false, false);
                            SocketNameOutputSv[i] = new StateVarsString(string.Format("To Waves {0}", i + 1), false, false);
                            AssignedOutputsSv[i] = new StateVarsBlock(new[] { (byte)i }, false, false);
                            OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.Waves, false, false);
                            break;
                        case BaseObject.e_I_O_Racks.Rack_K:
                            // The bit test is true for even indices. Each even output gets the L
                            // label and the following odd output gets the R label with the same
                            // number.
                            if ((i & 0x01) != 0x01)
                            {
                                CustomNameOutputSv[i] = new StateVarsString(string.Format("To Fx {0}L", FromFx), false, false);
                                SocketNameOutputSv[i] = new StateVarsString(string.Format("To Fx {0}L", FromFx), false, false);
                            }
                            else
                            {
                                CustomNameOutputSv[i] = new StateVarsString(string.Format("To Fx {0}R", FromFx), false, false);
                                SocketNameOutputSv[i] = new StateVarsString(string.Format("To Fx {0}R", FromFx), false, false);
                                FromFx++;
                            }
                            AssignedOutputsSv[i] = new StateVarsBlock(new[] { (byte)i }, false, false);
                            OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.Fx, false, false);
                            break;
                        case BaseObject.e_I_O_Racks.Rack_L:
                            // MonitorName has eight entries, so this case needs NumberOfOutputs of
                            // at most 8. Only outputs 5 and 6 are marked active.
                            string[] MonitorName = { "Monitor L", "Monitor R", "Monitor W", " TalkBack", "Osc", "Phones L", "Phones R", "Monitor 8" };
                            CustomNameOutputSv[i] = new StateVarsString(MonitorName[i], false, false);
                            SocketNameOutputSv[i] = new StateVarsString(MonitorName[i], false, false);
                            AssignedOutputsSv[i] = new StateVarsBlock(new[] { (byte)i }, false, false);
                            if (i == 5 || i == 6)
                            {
                                ActiveOutputArraySv.Data[i] = 255;
                            }
                            else
                            {
                                ActiveOutputArraySv.Data[i] = 0;
                            }
                            OutputSocketTypeSv[i] = new StateVarsSwitch((byte)RackOutputSocketTypes.None, false, false);
                            break;
                        default:
                            Console.WriteLine("Error {0}", Name);
                            break;
                    }

                    // Each assignment id gets AssignMapOutputsFunction. The post-increments
                    // advance the four running ids together, one step per output.
                    SvFunctionMap[Minc] = AssignMapOutputsFunction;
                    SvMap.Add(Minc++, AssignedOutputsSv[i]);
                    SvMap.Add(Ninc++, CustomNameOutputSv[i]);
                    SvMap.Add(Oinc++, SocketNameOutputSv[i]);
                    SvMap.Add(Pinc++, OutputSocketTypeSv[i]);
                }

                // Resets the running ids to the first input id of each range for the input loop.
                Ninc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_CustomInputName0;
                Oinc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_SocketInputName0;
                Pinc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_PhantomPower0;
                Minc = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_MicGain0;
                var MicPad = StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_MicLineSwitch0;

                // Same pairing as FromFx: inputs 0 and 1 are "From Fx 1L" and "From Fx 1R".
                int FromRack = 1;
                for (ushort i = 0; i < NumberOfInputs; i++)
                {
                    switch ((BaseObject.e_I_O_Racks)RackNum)
                    {
                        // Ext racks get resettable mic variables and remote drivers addressed by
                        // (rack number, 4, socket). Mic gain, phantom and mic/line ids get their
                        // handlers here.
                        case BaseObject.e_I_O_Racks.Rack_E:
                            CustomNameInputSv[i] = new StateVarsString(string.Format("Ext In 1:{0}", i + 1), false, false);
                            SocketNameInputSv[i] = new StateVarsString(string.Format("Ext In 1:{0}", i + 1), false, false);
                            InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.AvidRack, false, false);

                            MicGainSv[i] = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV: BaseObject.ReSettableSV, automationSafeFlag: false);
                            PhantomPowerSv[i] = new StateVarsSwitch(BaseObject.Switch_OFF, ReSettableSV: BaseObject.ReSettableSV, automationSafeFlag: false);
                            MicLineSwitchSv[i] = new StateVarsSwitch(BaseObject.Switch_OFF, ReSettableSV: BaseObject.ReSettableSV, automationSafeFlag: false);
                            // Remote drivers: gain, 48 V and pad for this socket on this rack.
                            GainDriver[i] = new InputMicGainDriver((byte)RackNum, (byte)4, (ushort)i);
                            Phantomdriver[i] = new Input48vDriver((byte)RackNum, (byte)4, (ushort)i);
                            LineDriver[i] = new InputPadDriver((byte)RackNum, (byte)4, (ushort)i);
                            MicGainOffset[i] = DspDriver.Zero_dBs;
                            MicGainRef[i] = DspDriver.Zero_dBs;

                            SvMap.Add(Minc, MicGainSv[i]);
                            SvFunctionMap[Minc++] = MicGainFunction;

                            SvMap.Add(Pinc, PhantomPowerSv[i]);
                            SvFunctionMap[Pinc++] = PhantomPowerFunction;

                            SvMap.Add(MicPad, MicLineSwitchSv[i]);
                            SvFunctionMap[MicPad++] = MicLineSwitchFunction;

                            break;
                        // Same as Rack_E, except that the offset and reference arrays keep their
                        // zero-initialised values.
                        case BaseObject.e_I_O_Racks.Rack_F:
                            CustomNameInputSv[i] = new StateVarsString(string.Format("Ext In 2:{0}", i + 1), false, false);
                            SocketNameInputSv[i] = new StateVarsString(string.Format("Ext In 2:{0}", i + 1), false, false);
                            InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.AvidRack, false, false);

                            MicGainSv[i] = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV: BaseObject.ReSettableSV, automationSafeFlag: false);
                            PhantomPowerSv[i] = new StateVarsSwitch(BaseObject.Switch_OFF, ReSettableSV: BaseObject.ReSettableSV, automationSafeFlag: false);
                            MicLineSwitchSv[i] = new StateVarsSwitch(BaseObject.Switch_OFF, ReSettableSV: BaseObject.ReSettableSV, automationSafeFlag: false);
                            GainDriver[i] = new InputMicGainDriver((byte)RackNum, (byte)4, (ushort)i);
                            Phantomdriver[i] = new Input48vDriver((byte)RackNum, (byte)4, (ushort)i);
                            LineDriver[i] = new InputPadDriver((byte)RackNum, (byte)4, (ushort)i);

                            SvMap.Add(Minc, MicGainSv[i]);
                            SvFunctionMap[Minc] = MicGainFunction;
                            Minc++;
                            SvMap.Add(Pinc, PhantomPowerSv[i]);
                            SvFunctionMap[Pinc] = PhantomPowerFunction;
                            Pinc++;
                            SvMap.Add(MicPad, MicLineSwitchSv[i]);
                            SvFunctionMap[MicPad] = MicLineSwitchFunction;
                            MicPad++;

                            break;
                        // Rack_I creates non-resettable mic variables. Its drivers depend on which
                        // index band the socket falls in.
                        case BaseObject.e_I_O_Racks.Rack_I:
                            CustomNameInputSv[i] = new StateVarsString(BaseObject.SystemInputSocketNames[i + 129], false, false);
                            SocketNameInputSv[i] = new StateVarsString(BaseObject.SystemInputSocketNames[i + 129], false, false);
                            MicGainSv[i] = new StateVarsGain(DspDriver.Zero_dBs, false, false);
                            PhantomPowerSv[i] = new StateVarsSwitch(BaseObject.Switch_OFF, false, false);
                            MicLineSwitchSv[i] = new StateVarsSwitch(BaseObject.Switch_OFF, false, false);

                            SvMap.Add(Minc, MicGainSv[i]);
                            SvFunctionMap[Minc++] = MicGainFunction;
                            SvMap.Add(Pinc, PhantomPowerSv[i]);
                            SvFunctionMap[Pinc++] = PhantomPowerFunction;
                            SvMap.Add(MicPad, MicLineSwitchSv[i]);
                            SvFunctionMap[MicPad++] = MicLineSwitchFunction;

                            // On a CDC6 surface, sockets 32 to 39 are AES with generic drivers, 40
                            // to 55 are local analogue with local drivers, and the rest are
                            // unassigned.
                            if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.CDC6_Surface)
                            {
                                if (i >= 32 && i < 40)
                                {
                                    InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.Aes, false, false);
                                    GainDriver[i] = new Dspdrivers.GenericIO_Driver();
                                    Phantomdriver[i] = new Dspdrivers.GenericIO_Driver();
                                    LineDriver[i] = new Dspdrivers.GenericIO_Driver();

                                }
                                else if (i >= 40 && i < 56)
                                {
                                    InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.LocalAnalogue, false, false);
                                    // Converts the socket to a card and channel. For i = 44: 12 /
                                    // 8 gives card 1 and channel 4, and the 40 to 47 band adds 2,
                                    // giving card 3. For i = 50: 18 gives card 2 and channel 2,
                                    // and the 48 to 55 band subtracts 1, giving card 1.
                                    byte Local_i = (byte)(i - 32);
                                    byte Local_Card = (byte)(i - 32);
                                    Local_Card /= 8;
                                    Local_i -= (byte)(8 * Local_Card);
                                    if (i >= 40 && i < 48)
                                    {
                                        Local_Card += 2;
                                    }
                                    else if (i >= 48 && i < 56)
                                    {
                                        Local_Card -= 1;
                                    }
                                    GainDriver[i] = new InputMicGainLocalDriver(Local_Card, Local_i);
                                    Phantomdriver[i] = new Input48vLocalDriver(Local_Card, Local_i);
                                    LineDriver[i] = new InputPadLocalDriver(Local_Card, Local_i);
                                }
                                else
                                {
                                    InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.NotAssigned, false, false);
                                    GainDriver[i] = new Dspdrivers.GenericIO_Driver();
                                    Phantomdriver[i] = new Dspdrivers.GenericIO_Driver();
                                    LineDriver[i] = new Dspdrivers.GenericIO_Driver();
                                }
                            }
                            else
                            {
                                // Without a CDC6 surface, sockets 40 to 47 are AES and 48 to 55
                                // local analogue.
                                if (i >= 40 && i < 48)
                                {
                                    InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.Aes, false, false);
                                    GainDriver[i] = new Dspdrivers.GenericIO_Driver();
                                    Phantomdriver[i] = new Dspdrivers.GenericIO_Driver();
                                    LineDriver[i] = new Dspdrivers.GenericIO_Driver();

                                }
                                else if (i >= 48 && i < 56)
                                {
                                    InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.LocalAnalogue, false, false);
                                    // For i = 50: 10 / 8 gives card 1 and 10 - 8 gives channel 2.
                                    // For i = 48 the result is card 1, channel 0.
                                    byte Local_i = (byte)(i - 40);
                                    byte Local_Card = (byte)(i - 40);
                                    Local_Card /= 8;
                                    Local_i -= (byte)(8 * Local_Card);
                                    GainDriver[i] = new InputMicGainLocalDriver(Local_Card, Local_i);
                                    Phantomdriver[i] = new Input48vLocalDriver(Local_Card, Local_i);
                                    LineDriver[i] = new InputPadLocalDriver(Local_Card, Local_i);
                                }
                                else
                                {
                                    InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.NotAssigned, false, false);
                                    GainDriver[i] = new Dspdrivers.GenericIO_Driver();
                                    Phantomdriver[i] = new Dspdrivers.GenericIO_Driver();
                                    LineDriver[i] = new Dspdrivers.GenericIO_Driver();
                                }
                            }
                            break;
                        // Waves, Fx and monitor inputs get no mic variables and only generic
                        // drivers.
                        case BaseObject.e_I_O_Racks.Rack_J:
                            CustomNameInputSv[i] = new StateVarsString(string.Format("From Waves {0}", i + 1), false, false);
                            SocketNameInputSv[i] = new StateVarsString(string.Format("From Waves {0}", i + 1), false, false);
                            InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.Waves, false, false);
                            GainDriver[i] = new Dspdrivers.GenericIO_Driver();
                            Phantomdriver[i] = new Dspdrivers.GenericIO_Driver();
                            LineDriver[i] = new Dspdrivers.GenericIO_Driver();

                            break;

                        case BaseObject.e_I_O_Racks.Rack_K:
                            if ((i & 0x01) != 0x01)
                            {
                                CustomNameInputSv[i] = new StateVarsString(string.Format("From Fx {0}L", FromRack), false, false);
                                SocketNameInputSv[i] = new StateVarsString(string.Format("From Fx {0}L", FromRack), false, false);
                            }
                            else
                            {
                                CustomNameInputSv[i] = new StateVarsString(string.Format("From Fx {0}R", FromRack), false, false);
                                SocketNameInputSv[i] = new StateVarsString(string.Format("From Fx {0}R", FromRack), false, false);
                                FromRack++;
                            }
                            InputSocketTypeSv[i] = new StateVarsSwitch((byte)RackInputSocketTypes.Fx, false, false);
                            GainDriver[i] = new Dspdrivers.GenericIO_Driver();
                            Phantomdriver[i] = new Dspdrivers.GenericIO_Driver();
                            LineDriver[i] = new Dspdrivers.GenericIO_Driver();
                            break;
                        // Indexes both tables by socket number. MonitorTypes has eight entries, so
                        // this case needs NumberOfInputs of at most 8.
                        case BaseObject.e_I_O_Racks.Rack_L:

                            string[] MonitorNames = { "OSC 100Hz", "OSC 1kHz", "Noise Gen", "TB Mic", "TalkBack In", "Monitor L", "Monitor R", "Monitor W", "Talk back", "Osc", "Phones L", "Phones R", "Monitor 8" };
                            BaseObject.RackInputSocketTypes[] MonitorTypes = {
                                BaseObject.RackInputSocketTypes.LocalOscillator,
                                BaseObject.RackInputSocketTypes.LocalOscillator,
                                BaseObject.RackInputSocketTypes.LocalOscillator,
                                BaseObject.RackInputSocketTypes.AnalogueLineIn,
                                BaseObject.RackInputSocketTypes.AnalogueLineIn,
                                BaseObject.RackInputSocketTypes.Monitor,
                                BaseObject.RackInputSocketTypes.Monitor,
                                BaseObject.RackInputSocketTypes.Monitor
                                                                                 };

                            CustomNameInputSv[i] = new StateVarsString(MonitorNames[i], false, false);
                            SocketNameInputSv[i] = new StateVarsString(MonitorNames[i], false, false);
                            InputSocketTypeSv[i] = new StateVarsSwitch((byte)MonitorTypes[i], false, false);

                            GainDriver[i] = new Dspdrivers.GenericIO_Driver();
                            Phantomdriver[i] = new Dspdrivers.GenericIO_Driver();
                            LineDriver[i] = new Dspdrivers.GenericIO_Driver();
                            break;
                        default:
                            Console.WriteLine("Error {0}", Name);
                            break;
                    }

                    // Name ids are registered for each input whatever the rack, advancing the two
                    // running ids one step per input.
                    SvMap.Add(Ninc++, CustomNameInputSv[i]);
                    SvMap.Add(Oinc++, SocketNameInputSv[i]);
                }

                // Rack driver and default slot labels by rack type. The MADI and AES layouts label
                // only the slots that carry cards, and the rest get empty labels.
                if (TypeOfRack == BaseObject.eRackType.CDC_64x64_MADI)
                {
                    Rackdriver = new LocalRackDspDriver(RackNum);
                    InputSlotNamesSv[0].Data = "";
                    InputSlotNamesSv[1].Data = "";
                    InputSlotNamesSv[2].Data = "AES/EBU";
                    InputSlotNamesSv[3].Data = "MiC XLR";
                    InputSlotNamesSv[4].Data = "MiC XLR";
                    InputSlotNamesSv[5].Data = "";
                    InputSlotNamesSv[6].Data = "";
                    InputSlotNamesSv[7].Data = "";
                    OutputSlotNamesSv[0].Data = "";
                    OutputSlotNamesSv[1].Data = "";
                    OutputSlotNamesSv[2].Data = "";
                    OutputSlotNamesSv[3].Data = "AES/EBU";
                    OutputSlotNamesSv[4].Data = "Line XLR";
                    OutputSlotNamesSv[5].Data = "";
                    OutputSlotNamesSv[6].Data = "";
                    OutputSlotNamesSv[7].Data = "";
                }
                else if (TypeOfRack == BaseObject.eRackType.CDC_64x64_AES)
                {
                    Rackdriver = new LocalRackDspDriver(RackNum);
                    InputSlotNamesSv[0].Data = "";
                    InputSlotNamesSv[1].Data = "";
                    InputSlotNamesSv[2].Data = "";
                    InputSlotNamesSv[3].Data = "AES/EBU";
                    InputSlotNamesSv[4].Data = "MiC XLR";
                    InputSlotNamesSv[5].Data = "";
                    InputSlotNamesSv[6].Data = "";
                    InputSlotNamesSv[7].Data = "";
                    OutputSlotNamesSv[0].Data = "";
                    OutputSlotNamesSv[1].Data = "";
                    OutputSlotNamesSv[2].Data = "";
                    OutputSlotNamesSv[3].Data = "AES/EBU";
                    OutputSlotNamesSv[4].Data = "Line XLR";
                    OutputSlotNamesSv[5].Data = "";
                    OutputSlotNamesSv[6].Data = "";
                    OutputSlotNamesSv[7].Data = "";
                }
                else if (TypeOfRack == BaseObject.eRackType.CDC_64x64_Dante)
                {
                    // Dante layout: every slot carries the same local label.
                    Rackdriver = new LocalRackDspDriver(RackNum);
                    for (ushort i = 0; i < 8; i++)
                    {
                        InputSlotNamesSv[i].Data = "Loc I/P";
                        OutputSlotNamesSv[i].Data = "Loc O/P";
                    }
                }
                else
                {
                    // Every non-CDC_64x64 rack uses the remote driver. Slot labels then depend on
                    // the rack number.
                    Rackdriver = new RackDspDriver(RackNum);
                    for (ushort i = 0; i < 8; i++)
                    {
                        switch ((BaseObject.e_I_O_Racks)RackNum)
                        {
                            case BaseObject.e_I_O_Racks.Rack_E:
                                InputSlotNamesSv[i].Data = "Inputs";
                                OutputSlotNamesSv[i].Data = "Outputs";
                                break;
                            case BaseObject.e_I_O_Racks.Rack_F:
                                InputSlotNamesSv[i].Data = "Inputs";
                                OutputSlotNamesSv[i].Data = "Outputs";
                                break;
                            case BaseObject.e_I_O_Racks.Rack_I:
                                InputSlotNamesSv[i].Data = "Loc I/P";
                                OutputSlotNamesSv[i].Data = "Loc O/P";
                                break;
                            case BaseObject.e_I_O_Racks.Rack_J:
                                InputSlotNamesSv[i].Data = "Inputs";
                                OutputSlotNamesSv[i].Data = "Outputs";
                                break;
                            case BaseObject.e_I_O_Racks.Rack_K:
                                InputSlotNamesSv[i].Data = "Inputs";
                                OutputSlotNamesSv[i].Data = "Outputs";
                                break;
                            case BaseObject.e_I_O_Racks.Rack_L:
                                InputSlotNamesSv[i].Data = "Inputs";
                                OutputSlotNamesSv[i].Data = "Outputs";
                                break;
                            default:
                                Console.WriteLine("Error {0}", Name);
                                break;
                        }
                    }
                }

                // Per-output mute starts at 0, and mapping starts at the output's own index.
                // Mapping ids get MapOutputsFunction.
                for (var i = 0; i < NumberOfOutputs; i++)
                {
                    OuputMuteSv[i] = new StateVarsSwitch((byte)0, false, false);
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(ushort)(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputMute0 + i), OuputMuteSv[i]);
                    OuputMappingSv[i] = new StateVarsSwitch((byte)i, false, false);
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(ushort)(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_LocalOutputMapping0 + i), OuputMappingSv[i]);
                    SvFunctionMap[(StateVariableIDs.IORackControlSvIds)(ushort)(StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_LocalOutputMapping0 + i)] = MapOutputsFunction;
                }

                // Runs after every SvMap.Add above, so each registered variable points back to
                // this object.
                foreach (var SV in SvMap)
                {
                    SV.Value.Parent = this;
                }

                SvFunctionMap[StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_AllOutputsMute] = AllOutputFunction;
            }
            catch (Exception se)
            {
                Globals.ReportMsgError(se);
            }
        }

        /// <summary>
        /// Builds no state variables and registers nothing. SvMap stays empty, so getSV returns
        /// null for every id.
        /// </summary>
        public IORackControl(DeviceManager dm) : base(dm)
        {
        }



        /// <summary>
        /// Only the upper bound is checked, and it is checked against the per-rack maximum. The
        /// entry at socketNo must therefore already have been created by the constructor.
        /// </summary>
        public void SetCustomInputSocketName(int socketNo, string name)
        {
            if (socketNo < CustomNameInputSv.Length)
            {
                CustomNameInputSv[socketNo].Data = name;
                CustomNameInputSv[socketNo].NotifySubscriber();
            }
        }

        public void SetCustomOutputSocketName(int socketNo, string name)
        {
            if (socketNo < CustomNameOutputSv.Length)
            {
                CustomNameOutputSv[socketNo].Data = name;
                CustomNameOutputSv[socketNo].NotifySubscriber();
            }
        }

        /// <summary>
        /// Dispatches by message type. A data or resend message is decoded into the variable found
        /// in SvMap, followed by the handler or a plain notify. Bulk messages subscribe or
        /// unsubscribe surface links. Other types go to the base class. Exceptions are reported and
        /// swallowed, and the method returns 0 in every case.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            ushort svValue = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.MsgData:
                        // Storing the message and its automation flag before decoding lets the
                        // handler below read MsgAutoFlag for this message.
                        Msg = (DataMsg)message;
                        svValue = Msg.SvParamID;
                        //grab automation flag here
                        MsgAutoFlag = Msg.AutomationFlag;

                        StateVars iSv;
                        // An unknown id leaves iSv null. DecodeMessage then receives null, and the
                        // notify fallback would dereference it.
                        SvMap.TryGetValue((StateVariableIDs.IORackControlSvIds)svValue, out iSv);
                        CommandHandler commandHandler;

                        // Ids from OutputAssignments0 up to, but not including, CustomOutputName0
                        // are output assignments. The current block is kept before DecodeMessage
                        // writes the new one, so AssignMapOutputsFunction can compare them. For
                        // example, OutputAssignments0 + 3 saves output 3's block.
                        if (svValue >= (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputAssignments0 && svValue < (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_CustomOutputName0)
                        {
                            ushort reference = (ushort)(svValue - (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputAssignments0);

                            // ReSharper disable once IdentifierTypo
                            SavedSocketData = AssignedOutputsSv[reference].Data;
                        }

                        DecodeMessage(Msg, iSv);

                        // A registered handler takes over notification. Otherwise the decoded
                        // variable notifies its subscribers directly.
                        SvFunctionMap.TryGetValue((StateVariableIDs.IORackControlSvIds)svValue, out commandHandler);
                        // ReSharper disable once UseNullPropagation
                        if (commandHandler != null)
                            commandHandler(svValue);
                        else
                            iSv.NotifySubscriber();
                        break;

                    // Same decode-and-handle path as MsgData, but SavedSocketData, Msg and
                    // MsgAutoFlag keep their values from the last data message.
                    case Message.eMsgType.MsgResend:
                        DataMsg Msg1 = (DataMsg)message;
                        svValue = Msg1.SvParamID;

                        StateVars iSv1;
                        SvMap.TryGetValue((StateVariableIDs.IORackControlSvIds)svValue, out iSv1);

                        DecodeMessage(Msg1, iSv1);

                        CommandHandler commandHandler1;
                        SvFunctionMap.TryGetValue((StateVariableIDs.IORackControlSvIds)svValue, out commandHandler1);

                        // ReSharper disable once UseNullPropagation
                        if (commandHandler1 != null)
                            commandHandler1(svValue);
                        else
                            iSv1.NotifySubscriber();

                        break;

                    // Each link in the bulk list subscribes the rack variable with that id to the
                    // surface subscriber's id and handle, tagged with the message's source server.
                    case Message.eMsgType.BulkAudioSubscriptionMessage:
                        var smsg = (BulkAudioSubscriptionMsg)message;
                        ArrayList aam = smsg.BulkMessage;
                        foreach (object obj in aam)
                        {
                            var AsubM = (SingleAudioLink)obj;
                            StateVars TestSv = getSV(AsubM.AudioSubscriberSvID);
                            TestSv.SubscribeTo(AsubM.SurfaceSubscriberSvID, AsubM.SurfaceSubscriberHandle, smsg.SourceServerID, true);
                        }
                        break;
                    // Removes each listed surface link from the rack variable with that id.
                    case Message.eMsgType.BulkAudioUnSubscriptionMessage:
                        var UsmsgD = (BulkAudioUnSubscriptionMsg)message;
                        ArrayList aaUJ = UsmsgD.BulkMessage;
                        foreach (object obj in aaUJ)
                        {
                            var AUsubM = (SingleAudioLink)obj;
                            StateVars TestSv = getSV(AUsubM.AudioSubscriberSvID);
                            TestSv.UnSubscribe(AUsubM.SurfaceSubscriberSvID, AUsubM.SurfaceSubscriberHandle, ((Message)UsmsgD).SourceServerID);
                        }
                        break;

                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
            return 0;
        }

        /// <summary>
        /// Returns null for an id that is not in SvMap.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars SV;

            SvMap.TryGetValue((StateVariableIDs.IORackControlSvIds)SvNumber, out SV);
            return SV;
        }

        /// <summary>
        /// Sends each output's stored mute value to the rack driver, for outputs 0 to
        /// NumberOfOutputs - 1.
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            for (var i = 0; i < NumberOfOutputs; i++)
            {
                Rackdriver.OutputMuteStatus(i, OuputMuteSv[i].Data);
            }
        }
        #endregion

        #region ParameterFunctions

        /// <summary>
        /// One patch of an input socket: the patch number and the audio object that uses it. The
        /// handlers pick which update code to send from the patch number.
        /// </summary>
        public class PatchSave
        {
            public ushort patch;
            public AudioObject objectSource;

            public PatchSave(ushort P, AudioObject O)
            {
                patch = P;
                objectSource = O;
            }
        }

        #endregion

        /// <summary>
        /// Looks up an output's stored socket name, custom name and type. An index at or past the
        /// array length returns the unassigned name for both strings and type None.
        /// </summary>
        public BaseObject.RackOutputSocketTypes OutputType(ushort Patch, out string RealName, out string CustomName)
        {
            if (Patch < OutputSocketTypeSv.Length)
            {
                RealName = SocketNameOutputSv[Patch].Data;
                CustomName = CustomNameOutputSv[Patch].Data;

                return (BaseObject.RackOutputSocketTypes)OutputSocketTypeSv[Patch].Data;
            }

            RealName = BaseObject.UnAssignedSystemSocketName;
            CustomName = BaseObject.UnAssignedSystemSocketName;


            return BaseObject.RackOutputSocketTypes.None;
        }

        /// <summary>
        /// Input counterpart of OutputType. Out-of-range indices return the unassigned name and
        /// NotAssigned.
        /// </summary>
        public BaseObject.RackInputSocketTypes InputType(ushort Patch, out string RealName, out string CustomName)
        {
            if (Patch < InputSocketTypeSv.Length)
            {
                RealName = SocketNameInputSv[Patch].Data;
                CustomName = CustomNameInputSv[Patch].Data;
                return (BaseObject.RackInputSocketTypes)InputSocketTypeSv[Patch].Data;
            }

            RealName = BaseObject.UnAssignedSystemSocketName;
            CustomName = BaseObject.UnAssignedSystemSocketName;


            return BaseObject.RackInputSocketTypes.NotAssigned;
        }

        #region private functions

        /// <summary>
        /// Sends one local output mapping. Address, then data, then UpdateFpga are written in that
        /// order on the socket driver with the same index. For example, id LocalOutputMapping0 + 4
        /// with value 9 writes address 4 and data 9.
        /// </summary>
        private void MapOutputsFunction(ushort SvID)
        {
            var reference = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_LocalOutputMapping0);

            Rackdriver.OutputSocketDriver[reference].PacketAddrProperty = reference;
            Rackdriver.OutputSocketDriver[reference].PacketDataProperty = OuputMappingSv[reference].Data;

            Rackdriver.OutputSocketDriver[reference].UpdateFpga();
        }
        /// <summary>
        /// Writes 0xff as data at every socket driver's own address. In AssignMapOutputsFunction,
        /// 0xff is the value written when a socket is released.
        /// </summary>
        public void RefreshOutputMapping()
        {
            for (ushort s = 0; s < Rackdriver.OutputSocketDriver.Length; s++)
            {
                Rackdriver.OutputSocketDriver[s].PacketAddrProperty = s;
                Rackdriver.OutputSocketDriver[s].PacketDataProperty = 255;

                Rackdriver.OutputSocketDriver[s].UpdateFpga();
            }
        }

        /// <summary>
        /// Re-routes one output to a new set of sockets. It needs SavedSocketData, set by
        /// EntryPointMessage before decoding, to hold the previous set. All writes go through the
        /// socket driver at the output's index, which is re-addressed before each write. A socket
        /// is released by writing 0xff and routed by writing the slot number.
        /// </summary>
        private void AssignMapOutputsFunction(ushort SvID)
        {
            var reference = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_OutputAssignments0);

            var SocketType = AssignedOutputsSv[reference].Data;
            ushort slot;
            // Rack number 3 routes to slots 64 higher. For example, output 5 writes slot 69.
            if (RackNumberSv.Data == 0x03)
                slot = (ushort)(reference + 64);
            else
                slot = reference;


            // Subscribers hear about the new assignment before any hardware write.
            AssignedOutputsSv[reference].NotifySubscriber();

            KeepList.Clear();
            KillList.Clear();
            NewList.Clear();

            byte checkValue;
            bool markedUsed = false;

            // A saved first byte of 0xff means the output had no sockets before. That case skips
            // the comparison and is handled at the end.
            if (SavedSocketData[0] != 0xff)
            {
                // When the old set is at least as long as the new one, releases are issued first.
                // Each old socket missing from the new set goes into KillList and is written 0xff.
                // Sockets present in both stay untouched. Example: old {3,5,7}, new {3,7} gives
                // Keep {3,7} and Kill {5}, so socket 5 is released. Each new socket missing from
                // the old set is then routed.
                if (SavedSocketData.Length >= SocketType.Length)
                {
                    for (ushort i = 0; i < SavedSocketData.Length; i++)
                    {
                        checkValue = SavedSocketData[i];
                        markedUsed = false;
                        for (ushort s = 0; s < SocketType.Length; s++)
                        {
                            if (SocketType[s] == checkValue)
                            {
                                KeepList.Add(checkValue);
                                markedUsed = true;
                                break;
                            }
                        }
                        if (!markedUsed)
                        {
                            KillList.Add(checkValue);
                        }
                    }
                    if (KillList.Count > 0)
                    {
                        for (ushort s = 0; s < KillList.Count; s++)
                        {
                            Rackdriver.OutputSocketDriver[reference].PacketAddrProperty = KillList[s];
                            Rackdriver.OutputSocketDriver[reference].PacketDataProperty = 0xff;
                            Rackdriver.OutputSocketDriver[reference].UpdateFpga();
                        }
                    }
                    // Routes sockets that are in the new set but not the old one. A 0xff entry in
                    // the new set is skipped.
                    for (ushort s = 0; s < SocketType.Length; s++)
                    {
                        if ((SocketType[s] != 0xff) && (Array.IndexOf(SavedSocketData, SocketType[s]) < 0))
                        {
                            Rackdriver.OutputSocketDriver[reference].PacketAddrProperty = SocketType[s];
                            Rackdriver.OutputSocketDriver[reference].PacketDataProperty = slot;
                            Rackdriver.OutputSocketDriver[reference].UpdateFpga();
                        }
                    }
                }
                else
                {
                    // The new set is longer than the old. KeepList and KillList both start with
                    // the new sockets, and old sockets missing from the new set are added to
                    // KillList.
                    for (ushort i = 0; i < SocketType.Length; i++)
                    {
                        KeepList.Add(SocketType[i]);
                        KillList.Add(SocketType[i]);
                    }


                    for (ushort i = 0; i < SavedSocketData.Length; i++)
                    {
                        var found = false;
                        for (ushort s = 0; s < SocketType.Length; s++)
                        {
                            if (SavedSocketData[i] == SocketType[s])
                                found = true;
                        }
                        if (!found)
                        {
                            KillList.Add(SavedSocketData[i]);
                        }

                    }

                    // Each new socket is moved to NewList and one copy is removed from KillList.
                    // That leaves only old-only sockets to release. For example, old {3} and new
                    // {3,5} start with Kill {3,5}; the loop gives New {3,5} and Kill {}, so 3 and
                    // 5 are both written with the slot.
                    for (ushort s = 0; s < SocketType.Length; s++)
                    {
                        bool found = false;
                        checkValue = SocketType[s];
                        ushort i;
                        for (i = 0; i < SavedSocketData.Length; i++)
                        {
                            if (checkValue == SavedSocketData[i])
                            {
                                NewList.Add(checkValue);
                                KillList.Remove(checkValue);
                                found = true;
                                break;
                            }
                        }
                        if (i == SavedSocketData.Length)
                        {
                            if (!found)
                            {
                                NewList.Add(checkValue);
                                KillList.Remove(checkValue);
                            }
                        }
                    }

                    // Releases the old-only sockets by writing 0xff at each socket address.
                    if (KillList.Count > 0)
                    {
                        for (ushort s = 0; s < KillList.Count; s++)
                        {
                            Rackdriver.OutputSocketDriver[reference].PacketAddrProperty = KillList[s];
                            Rackdriver.OutputSocketDriver[reference].PacketDataProperty = 0xff;
                            Rackdriver.OutputSocketDriver[reference].UpdateFpga();
                        }
                    }

                    // Routes each socket in NewList, which includes sockets that were already in
                    // the old set.
                    if (NewList.Count > 0)
                    {
                        for (ushort s = 0; s < NewList.Count; s++)
                        {
                            Rackdriver.OutputSocketDriver[reference].PacketAddrProperty = NewList[s];
                            Rackdriver.OutputSocketDriver[reference].PacketDataProperty = slot;
                            Rackdriver.OutputSocketDriver[reference].UpdateFpga();
                        }
                    }
                }
            }
            else
            {
                // With no previous sockets, a new set whose first byte is not 0xff is routed
                // socket by socket. If the new first byte is also 0xff, 0xff is written at the
                // slot address instead.
                if (SocketType[0] != 0xff)
                {
                    for (ushort s = 0; s < SocketType.Length; s++)
                    {
                        Rackdriver.OutputSocketDriver[reference].PacketAddrProperty = SocketType[s];
                        Rackdriver.OutputSocketDriver[reference].PacketDataProperty = slot;
                        Rackdriver.OutputSocketDriver[reference].UpdateFpga();
                    }
                }
                else
                {
                    Rackdriver.OutputSocketDriver[reference].PacketAddrProperty = slot;
                    Rackdriver.OutputSocketDriver[reference].PacketDataProperty = 0xff;
                    Rackdriver.OutputSocketDriver[reference].UpdateFpga();
                }
            }
        }

        /// <summary>
        /// A stored value of 0 writes mute status 1 to every output, and any other value writes 0.
        /// Both branches first clear the ident status of inputs 0 to NumberOfInputsPerRack - 1.
        /// </summary>
        private void AllOutputFunction(ushort SvID)
        {
            if (AllOuputMuteSv.Data == 0)
            {
                for (int i = 0; i < BaseObject.NumberOfInputsPerRack; i++)
                {
                    Rackdriver.InputIdentStatus(i, 0);
                }
                for (int i = 0; i < NumberOfOutputs; i++)
                {
                    Rackdriver.OutputMuteStatus(i, 1);
                }
            }
            else
            {
                for (int i = 0; i < BaseObject.NumberOfInputsPerRack; i++)
                {
                    Rackdriver.InputIdentStatus(i, 0);
                }
                for (int i = 0; i < NumberOfOutputs; i++)
                {
                    Rackdriver.OutputMuteStatus(i, 0);
                }
            }
        }

        /// <summary>
        /// Counts one use off the socket without going below 0. Returns true when the count is 0
        /// afterwards. For example, 2 gives 1 and false, 1 gives 0 and true, and 0 stays 0 and
        /// gives true, without notifying.
        /// </summary>
        public bool UnMarkUsedInput(ushort InputNumber)
        {
            bool returnVal = false;
            if (InputSocketUsedSv.Data[InputNumber] != 0)
            {
                InputSocketUsedSv.Data[InputNumber]--;
                InputSocketUsedSv.NotifySubscriber();
            }
            if (InputSocketUsedSv.Data[InputNumber] == 0)
            {
                returnVal = true;
            }

            return returnVal;
        }

        /// <summary>
        /// This Algo will return true if you can use said socket.
        /// <example>This will return true if the input of the output socket exists and is not assigned to any other object in the system.</example>
        /// </summary>
        /// <param name="InputNumber"></param>
        /// <returns></returns>
        public bool TestUsableInputSocket(ushort InputNumber)
        {
            // An index past the availability array returns false instead of throwing. 255 is the
            // only value that counts as usable.
            bool returnVal = false;
            if (InputSocketAvailableSv.Data.Length > InputNumber)
            {
                if (InputSocketAvailableSv.Data[InputNumber] == 255)
                {
                    returnVal = true;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// This Algo will return true if you can use said socket.
        /// <example>This will return true if the input of the output socket exists and is not assigned to any other object in the system.</example>
        /// </summary>
        /// <param name="InputNumber"></param>
        /// <returns></returns>
        public bool TestUsableOutputSocket(ushort InputNumber)
        {
            bool returnVal = false;
            // Same rule as TestUsableInputSocket, applied to the output availability array.
            if (OutputSocketAvailableSv.Data.Length > InputNumber)
            {
                if (OutputSocketAvailableSv.Data[InputNumber] == 255)
                {
                    returnVal = true;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Marks the output taken whatever its use count is. Out-of-range indices are ignored.
        /// </summary>
        public void MarkUnavailableOutput(ushort InputNumber)
        {
            if (OutputSocketAvailableSv.Data.Length > InputNumber)
            {
                OutputSocketAvailableSv.Data[InputNumber] = 0;
                OutputSocketAvailableSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Restores availability only when the use counter is 0. A caller therefore has to call
        /// UnMarkUsedOutput until it returns true before this has any effect.
        /// </summary>
        public void MarkAvailableOutput(ushort InputNumber)
        {
            if (OutputSocketAvailableSv.Data.Length > InputNumber)
            {
                if (OutputSocketUsedSv.Data[InputNumber] == 0)
                {
                    OutputSocketAvailableSv.Data[InputNumber] = 255;
                    OutputSocketAvailableSv.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Marks the input taken whatever its use count is. Out-of-range indices are ignored.
        /// </summary>
        public void MarkUnavailableInput(ushort InputNumber)
        {
            if (InputSocketAvailableSv.Data.Length > InputNumber)
            {
                InputSocketAvailableSv.Data[InputNumber] = 0;
                InputSocketAvailableSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Same rule as MarkAvailableOutput: only a socket with a use count of 0 becomes available.
        /// </summary>
        public void MarkAvailableInput(ushort InputNumber)
        {
            if (InputSocketAvailableSv.Data.Length > InputNumber)
            {
                if (InputSocketUsedSv.Data[InputNumber] == 0)
                {
                    InputSocketAvailableSv.Data[InputNumber] = 255;
                    InputSocketAvailableSv.NotifySubscriber();
                }
            }
        }

        /// <summary>
        /// Adds one use and stops at 255, where further calls change nothing and do not notify.
        /// There is no bounds check, so the index must be within the array.
        /// </summary>
        public void MarkUsedInput(ushort InputNumber)
        {
            if (InputSocketUsedSv.Data[InputNumber] != 0xff)
            {
                InputSocketUsedSv.Data[InputNumber]++;
                InputSocketUsedSv.NotifySubscriber();
            }

        }

        /// <summary>
        /// Output counterpart of UnMarkUsedInput. Returns true once the count is 0.
        /// </summary>
        public bool UnMarkUsedOutput(ushort OutputNumber)
        {
            bool returnVal = false;
            if (OutputSocketUsedSv.Data[OutputNumber] != 0)
            {
                OutputSocketUsedSv.Data[OutputNumber]--;
                OutputSocketUsedSv.NotifySubscriber();
            }
            if (OutputSocketUsedSv.Data[OutputNumber] == 0)
            {
                returnVal = true;
            }


            return returnVal;
        }

        /// <summary>
        /// Adds one use to the output counter and stops at 255.
        /// </summary>
        public void MarkUsedOutput(ushort OutputNumber)
        {
            if (OutputSocketUsedSv.Data[OutputNumber] != 0xff)
            {
                OutputSocketUsedSv.Data[OutputNumber]++;
                OutputSocketUsedSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// True when at least one use is recorded on the output.
        /// </summary>
        public bool TestUsedOutput(ushort OutputNumber)
        {
            bool returnVal;
            if (OutputSocketUsedSv.Data[OutputNumber] != 0)
                returnVal = true;
            else
            { returnVal = false; }

            return returnVal;
        }

        #endregion



        #region Input Socket Naming

        /// <summary>
        /// Set the InputSocketNames using a Socket Name and a Custom Name which can be set from
        /// the surface. A Slot Name will only be applicable if you are in control of the rack config
        /// itself, i.e. This will not work if you are on a CDC. This also sets the type and activates
        /// the input.
        /// </summary>
        public void SetInputCardTitle(BaseObject.eLocal_I_O_CardType CardType, ushort CardNo)
        {
            // Runs the card-type helper, then notifies the slot label. The helpers change socket
            // types, active flags, drivers and custom names without notifying them.
            switch (CardType)
            {
                case BaseObject.eLocal_I_O_CardType.Blank:
                    SetInputCard_Blank_Slot(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_Dtype_8_Way:
                    SetInputCard_Dtype_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Not_Fitted:
                    SetInputCard_Not_Fitted(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_Output_XLR_8_Way:
                    SetInputCard_Out_XLR_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_Output_TRS_8_Way:
                    SetInputCard_TRS_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_XLR_4_Way:
                    SetInputCard_XLR_4_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_4_XLR:
                    SetInputCard_Mic_IP_4_XLR(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_XLR_8_Way:
                    SetInputCard_XLR_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.PCIe_Card_Input_8_XLR:
                    SetInputCard_Mic_8_XLR(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.PCIe_Card_Input_8_AES_XLR:
                    SetInputCard_AES_IP_8_XLR_CDC6(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.PCIe_Card_Input_8_MIC_XLR:
                    SetInputCard_MIC_IP_8_XLR_CDC6(CardNo);
                    break;
                default:
                    // Unknown card types only change the slot label.
                    InputSlotNamesSv[CardNo].Data = "F**k";
                    break;
            }
            InputSlotNamesSv[CardNo].NotifySubscriber();
        }

        /// <summary>
        /// Clears one card. For example, card 2 marks sockets 16 to 23 unassigned and inactive.
        /// </summary>
        private void SetInputCard_Blank_Slot(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.NotAssigned;
                ActiveInputArraySv.Data[i + s] = (byte)0;
            }
        }

        /// <summary>
        /// Eight AES inputs named in L/R pairs with the card letter. Card 1 gives "AES 1LB", "AES
        /// 1RB", "AES 2LB" and so on up to "AES 4RB".
        /// </summary>
        private void SetInputCard_Dtype_8_Way(ushort CardNo)
        {
            int FromRack = 1;
            InputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.AesIp;
                ActiveInputArraySv.Data[i + s] = 255;
                if ((s & 0x01) == 0)
                {
                    CustomNameInputSv[i + s].Data = string.Format("AES {0}L{1}", FromRack, SlotNames[CardNo]);
                }
                else
                {
                    CustomNameInputSv[i + s].Data = string.Format("AES {0}R{1}", FromRack++, SlotNames[CardNo]);
                }
            }
        }

        /// <summary>
        /// Same effect as a blank slot: the card's eight inputs become unassigned and inactive.
        /// </summary>
        private void SetInputCard_Not_Fitted(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.NotAssigned;
                ActiveInputArraySv.Data[i + s] = (byte)0;
            }
        }

        /// <summary>
        /// Eight active analogue line inputs named by position and card letter. Socket 3 of card 2
        /// is "Line In 3C".
        /// </summary>
        private void SetInputCard_Out_XLR_8_Way(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "LineIn XLR";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.AnalogueLineIn;
                ActiveInputArraySv.Data[i + s] = 255;
                CustomNameInputSv[i + s].Data = string.Format("Line In {0}{1}", (s + 1), SlotNames[CardNo]);
            }
        }

        /// <summary>
        /// Same result as the XLR line card, apart from the slot label.
        /// </summary>
        private void SetInputCard_TRS_8_Way(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "LineIn TRS";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.AnalogueLineIn;
                ActiveInputArraySv.Data[i + s] = 255;
                CustomNameInputSv[i + s].Data = string.Format("Line In {0}{1}", (s + 1), SlotNames[CardNo]);
            }
        }

        /// <summary>
        /// The first four sockets become active AES inputs in two L/R pairs, and the last four
        /// become unassigned and inactive.
        /// </summary>
        private void SetInputCard_XLR_4_Way(ushort CardNo)
        {
            var FromRack = 1;
            InputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                if (s < 4)
                {
                    InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.AesIp;
                    if ((s & 0x01) == 0)
                    {
                        CustomNameInputSv[i + s].Data = string.Format("AES {0}L{1}", FromRack, SlotNames[CardNo]);
                    }
                    else
                    {
                        CustomNameInputSv[i + s].Data = string.Format("AES {0}R{1}", FromRack++, SlotNames[CardNo]);
                    }
                    ActiveInputArraySv.Data[i + s] = 255;
                }
                else
                {
                    ActiveInputArraySv.Data[i + s] = 0;
                    InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.NotAssigned;
                }
            }
        }

        /// <summary>
        /// The first four sockets become mic inputs with local drivers addressed by (card,
        /// channel). The last four lose their drivers, so later sends skip them and
        /// SetGainDrivervalue logs an error for them.
        /// </summary>
        private void SetInputCard_Mic_IP_4_XLR(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "Mic In";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                if (s < 4)
                {
                    InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.Mic;
                    ActiveInputArraySv.Data[i + s] = 255;
                    GainDriver[i + s] = new InputMicGainLocalDriver((byte)CardNo, (byte)s);
                    Phantomdriver[i + s] = new Input48vLocalDriver((byte)CardNo, (byte)s);
                    LineDriver[i + s] = new InputPadLocalDriver((byte)CardNo, (byte)s);
                    CustomNameInputSv[i + s].Data = string.Format("Mic {0}{1}", s + 1, SlotNames[CardNo]);
                }
                else
                {
                    ActiveInputArraySv.Data[i + s] = 0;
                    InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.NotAssigned;
                    GainDriver[i + s] = null;
                    Phantomdriver[i + s] = null;
                    LineDriver[i + s] = null;
                }
            }
        }

        /// <summary>
        /// Slot label is the AES constant. All eight sockets become active AES inputs.
        /// </summary>
        private void SetInputCard_XLR_8_Way(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = AES;
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                InputSocketTypeSv[i + s].Data = (byte)RackInputSocketTypes.AesIp;
                ActiveInputArraySv.Data[i + s] = 255;
                CustomNameInputSv[i + s].Data = string.Format("AES In {0}{1}", s + 1, SlotNames[CardNo]);
            }
        }

        /// <summary>
        /// Marks the card's sockets active and renames them. Socket types and drivers are left as
        /// they were.
        /// </summary>
        private void SetInputCard_Mic_8_XLR(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "Mic-Line";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveInputArraySv.Data[i + s] = 255;
                CustomNameInputSv[i + s].Data = string.Format("Mic In {0}{1}", s + 1, SlotNames[CardNo]);
            }
        }

        /// <summary>
        /// On a CDC6 surface, the label number continues across cards: card 5 (sockets 40 to 47)
        /// gives "Mic In 1" to "Mic In 8", and card 6 starts at "Mic In 9". Other consoles restart
        /// at 1 on each card.
        /// </summary>
        private void SetInputCard_MIC_IP_8_XLR_CDC6(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "Mic/Line";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveInputArraySv.Data[i + s] = 255;
                if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.CDC6_Surface)
                {
                    CustomNameInputSv[i + s].Data = string.Format("Mic In {0}", (s + i - 39));
                }
                else
                {
                    CustomNameInputSv[i + s].Data = string.Format("Mic In {0}", (s + 1));
                }
            }
        }

        /// <summary>
        /// AES pair names without the card letter. Socket types are left unchanged.
        /// </summary>
        private void SetInputCard_AES_IP_8_XLR_CDC6(ushort CardNo)
        {
            var FromRack = 1;
            InputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                if ((s & 0x01) == 0)
                {
                    CustomNameInputSv[i + s].Data = string.Format("AES In {0}L", FromRack);
                }
                else
                {
                    CustomNameInputSv[i + s].Data = string.Format("AES In {0}R", FromRack++);
                }
                ActiveInputArraySv.Data[i + s] = 255;
            }
        }
        #endregion




        #region Output Socket Naming

        /// <summary>
        /// Set the OutputSocketNames using a Socket Name and a Custom Name which can be set from
        /// the surface. A Slot Name will only be applicable if you are in control of the rack config
        /// itself, i.e. This will not work if you are on a CDC. This also sets the type and activates
        /// the Output.
        /// </summary>
        public void SetOutputCardTitle(BaseObject.eLocal_I_O_CardType CardType, ushort CardNo)
        {
            // Output cards change only active flags and names, never socket types. A
            // Card_Input_4_XLR card is handled by SetOutputCard_XLR_8_Way.
            switch (CardType)
            {
                case BaseObject.eLocal_I_O_CardType.Blank:
                    SetOutputCard_Blank_Slot(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_Dtype_8_Way:
                    SetOutputCard_Dtype_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Not_Fitted:
                    SetOutputCard_Not_Fitted(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_Output_XLR_8_Way:
                    SetOutputCard_Out_XLR_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_Output_TRS_8_Way:
                    SetOutputCard_TRS_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_XLR_4_Way:
                    SetOutputCard_XLR_4_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.Card_Input_4_XLR:
                    SetOutputCard_XLR_8_Way(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.PCIe_Card_Output_AES_4_XLR:
                    SetOutputCard_AES_OP_4_XLR(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.PCIe_Card_Output_AES_8_XLR:
                    SetOutputCard_AES_OP_8_XLR_CDC6(CardNo);
                    break;
                case BaseObject.eLocal_I_O_CardType.PCIe_Card_Output_LINE_8_XLR:
                    SetOutputCard_LINE_OUT_XLR_8_Way_CDC6(CardNo);
                    break;
                default:
                    OutputSlotNamesSv[CardNo].Data = "F**k";
                    break;
            }
            OutputSlotNamesSv[CardNo].NotifySubscriber();
        }

        /// <summary>
        /// Marks the card's eight outputs inactive.
        /// </summary>
        private void SetOutputCard_Blank_Slot(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "";
            ushort i = (ushort)(CardNo * 8);
            for (var s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = 0;
            }
        }

        /// <summary>
        /// Active AES outputs named in L/R pairs with the card letter, for example "AES 1LA" and
        /// "AES 1RA" for card 0.
        /// </summary>
        private void SetOutputCard_Dtype_8_Way(ushort CardNo)
        {
            var FromRack = 1;
            OutputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = 255;
                if ((s & 0x01) == 0)
                {
                    CustomNameOutputSv[i + s].Data = string.Format("AES {0}L{1}", FromRack, SlotNames[CardNo]);
                }
                else
                {
                    CustomNameOutputSv[i + s].Data = string.Format("AES {0}R{1}", FromRack++, SlotNames[CardNo]);
                }
            }
        }

        private void SetOutputCard_Not_Fitted(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = (byte)0;
            }
        }

        /// <summary>
        /// Names the card's outputs "Line Out n" with the card letter but marks them inactive (0).
        /// </summary>
        private void SetOutputCard_Out_XLR_8_Way(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "LineOut XLR";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = 0;
                CustomNameOutputSv[i + s].Data = string.Format("Line Out {0}{1}", (s + 1), SlotNames[CardNo]);
            }
        }

        /// <summary>
        /// Active line outputs named "Line Out 1" to "Line Out 8", without a card letter.
        /// </summary>
        private void SetOutputCard_LINE_OUT_XLR_8_Way_CDC6(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "LineOut XLR";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = 255;
                CustomNameOutputSv[i + s].Data = string.Format("Line Out {0}", (s + 1));
            }
        }

        private void SetOutputCard_TRS_8_Way(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "LineOut TRS";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = 255;
                CustomNameOutputSv[i + s].Data = string.Format("Line Out {0}{1}", (s + 1), SlotNames[CardNo]);
            }
        }

        /// <summary>
        /// The first four outputs are active AES pairs and the last four inactive. Card 0 gives
        /// "AES Out 1LA", "AES Out1RA", "AES Out 2LA" and "AES Out2RA".
        /// </summary>
        private void SetOutputCard_XLR_4_Way(ushort CardNo)
        {
            var FromRack = 1;
            OutputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                if (s < 4)
                {
                    if ((s & 0x01) == 0)
                    {
                        CustomNameOutputSv[i + s].Data = string.Format("AES Out {0}L{1}", FromRack, SlotNames[CardNo]);
                    }
                    else
                    {
                        CustomNameOutputSv[i + s].Data = string.Format("AES Out{0}R{1}", FromRack++, SlotNames[CardNo]);
                    }
                    ActiveOutputArraySv.Data[i + s] = 255;
                }
                else
                {
                    ActiveOutputArraySv.Data[i + s] = 0;
                }
            }
        }

        /// <summary>
        /// Line-out names with the card letter, all eight marked inactive.
        /// </summary>
        private void SetOutputCard_XLR_8_Way(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "OP XLR 8";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = 0;
                CustomNameOutputSv[i + s].Data = string.Format("Line Out {0}{1}", (s + 1), SlotNames[CardNo]);
            }
        }

        /// <summary>
        /// Same names and flags as SetOutputCard_XLR_4_Way, with the AES constant as the slot
        /// label.
        /// </summary>
        private void SetOutputCard_AES_OP_4_XLR(ushort CardNo)
        {
            var FromRack = 1;
            OutputSlotNamesSv[CardNo].Data = AES;
            int i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                if (s < 4)
                {
                    if ((s & 0x01) == 0)
                    {
                        CustomNameOutputSv[i + s].Data = string.Format("AES Out {0}L{1}", FromRack, SlotNames[CardNo]);
                    }
                    else
                    {
                        CustomNameOutputSv[i + s].Data = string.Format("AES Out{0}R{1}", FromRack++, SlotNames[CardNo]);
                    }
                    ActiveOutputArraySv.Data[i + s] = 255;
                }
                else
                {
                    ActiveOutputArraySv.Data[i + s] = 0;
                }
            }
        }

        /// <summary>
        /// Active AES outputs in L/R pairs without a card letter, "AES Out 1L" to "AES Out 4R".
        /// </summary>
        private void SetOutputCard_AES_OP_8_XLR_CDC6(ushort CardNo)
        {
            var FromRack = 1;
            OutputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort i = (ushort)(CardNo * 8);
            for (int s = 0; s < 8; s++)
            {
                ActiveOutputArraySv.Data[i + s] = 255;
                if ((s & 0x01) == 0)
                {
                    CustomNameOutputSv[i + s].Data = string.Format("AES Out {0}L", FromRack);
                }
                else
                {
                    CustomNameOutputSv[i + s].Data = string.Format("AES Out {0}R", FromRack++);
                }
            }
        }

        #endregion
        #region Rack type renaming



        /// <summary>
        /// A method to configure the IO module Names depeding on which rack has been plugged in
        /// This Determines the Number Of IPs and OPs on the module. Also labels the all the input and output sockets on the IO rack.
        /// E.g. For the rack 32x16, Input sockets are changed to Mic 1-8,Mic 9-16,Mic 17-24,Mic 25-32,Out 1,Out 2,Out 3,Out 4,
        /// Out 5,Out 6,Out 7,Out 8,Out 9- Out 16.
        /// SocketOutput sockets are changed to Out 1,Out 2,Out 3,Out 4, Out 5, Out 6, Out 7, Out 8, Out 9 to Out 16
        /// </summary>
        /// <param name="CurrentRackType"></param>
        /// 
        private void RenameRackIO(BaseObject.eMegCommsRackTypes CurrentRackType)
        {
            // The parameter shadows the field of the same name. NoRackType and unlisted values
            // only print their name and change nothing.
            switch (CurrentRackType)
            {
                case BaseObject.eMegCommsRackTypes.NoRackType:
            		System.Console.WriteLine("NoRackType");
                    break;
                case BaseObject.eMegCommsRackTypes.CDC_32x16:
                    System.Console.WriteLine("CDC_32x16");
                    SetRackFor3216();
                    break;
                case BaseObject.eMegCommsRackTypes.CDC_40x16:
                    System.Console.WriteLine("CDC_40x16");
                    SetRackFor4016();
                    break;
                case BaseObject.eMegCommsRackTypes.CDC_64x48:
                    System.Console.WriteLine("CDC_64x48");
                    SetRackFor6448();
                    break;
                case BaseObject.eMegCommsRackTypes.CDC_64x64_AES:
                    System.Console.WriteLine("CDC_64x64_AES");
                    SetRackForAES();
                    break;
                case BaseObject.eMegCommsRackTypes.CDC_64x64_Dante:
                    System.Console.WriteLine("CDC_64x64_Dante");
                    SetRackForDante();
                    break;
                case BaseObject.eMegCommsRackTypes.CDC_64x64_MADI:
                    System.Console.WriteLine("CDC_MADI");
                    SetRackForMadi();
                    break;
                case BaseObject.eMegCommsRackTypes.Custom:
                    System.Console.WriteLine("Custom");
                    SetRackForCustom();
                    break;
                default:
                    System.Console.WriteLine("default");
                    break;
            }
        }

        /// <summary>
        /// True when the first <paramref name="length"/> characters of the name match the prefix.
        /// </summary>
        private static bool NameStartsWith(string name, string prefix, int length)
        {
            // Compares only the first length characters of both strings, so the rest of a longer
            // prefix is ignored. With length 4, "Ext In " tests "Ext ", which "Ext Out 2:5" also
            // matches. A name shorter than length, such as "Mic" against "Mic " with length 4,
            // does not match.
            return string.Compare(name, 0, prefix, 0, length) == 0;
        }

        private void SetRackForMadi()
        {
            // Switches the rack to 64 MADI inputs and outputs. Labels are relabelled first and
            // notified, and then each socket is renamed, retyped and its patched objects told.
            System.Console.WriteLine("SetRackForMadi");

            // INPUTS;

            NumberOfInputs = 64;
            // Counts are set before ResetRackSize, which reads them to rebuild the active flags.
            NumberOfOutputs = 64;

            InputSlotNamesSv[0].Data = "MADI 1-8";
            InputSlotNamesSv[1].Data = "MADI 9-16";
            InputSlotNamesSv[2].Data = "MADI 17-24";
            InputSlotNamesSv[3].Data = "MADI 25-32";
            InputSlotNamesSv[4].Data = "MADI 33-40";
            InputSlotNamesSv[5].Data = "MADI 41-48";
            InputSlotNamesSv[6].Data = "MADI 49-56";
            InputSlotNamesSv[7].Data = "MADI 57-64";

            OutputSlotNamesSv[0].Data = "MADI 1-8";
            OutputSlotNamesSv[1].Data = "MADI 9-16";
            OutputSlotNamesSv[2].Data = "MADI 17-24";
            OutputSlotNamesSv[3].Data = "MADI 25-32";
            OutputSlotNamesSv[4].Data = "MADI 33-40";
            OutputSlotNamesSv[5].Data = "MADI 41-48";
            OutputSlotNamesSv[6].Data = "MADI 49-56";
            OutputSlotNamesSv[7].Data = "MADI 57-64";

            ResetRackSize();

            for (ushort i = 0; i < OutputSlotNamesSv.Length; i++)
            {
                InputSlotNamesSv[i].NotifySubscriber();
                OutputSlotNamesSv[i].NotifySubscriber();
            }

            for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                // Socket number comes first in the arguments but second in the text. Rack 5, input
                // 0 gives "MADI In 4:1".
                SocketNameInputSv[i].Data = String.Format("MADI In {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameInputSv[i].NotifySubscriber();
                InputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Dante;
                InputSocketTypeSv[i].NotifySubscriber();
                // Tells objects patched on this socket that its rack type changed, once its type
                // has been written.
                ResendRacktypes(i);

                // Replaces the custom name only while it still carries a generated prefix from
                // another layout. A name the user typed is kept.
                if (NameStartsWith(CustomNameInputSv[i].Data, "Ext In ", 4) ||
                    NameStartsWith(CustomNameInputSv[i].Data, "Mic ", 4) ||
                    NameStartsWith(CustomNameInputSv[i].Data, "Dante ", 5) ||
                    NameStartsWith(CustomNameInputSv[i].Data, "AES ", 4))
                {
                    CustomNameInputSv[i].Data = SocketNameInputSv[i].Data;
                    CustomNameInputSv[i].NotifySubscriber();
                }

                InputSocketTypeSv[i].NotifySubscriber();
                OutputSocketTypeSv[i].NotifySubscriber();
            }

            for (ushort i = 0; i < SocketNameOutputSv.Length; i++)
            {
                // Rack 5, output 2 gives "MADI Out 4:3".
                SocketNameOutputSv[i].Data = String.Format("MADI Out {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameOutputSv[i].NotifySubscriber();
                OutputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Dante;
                OutputSocketTypeSv[i].NotifySubscriber();

                // Same rule as for inputs: generated names from other layouts are replaced and
                // user names kept.
                if (NameStartsWith(CustomNameOutputSv[i].Data, "Ext Out ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "Dante ", 5) || NameStartsWith(CustomNameOutputSv[i].Data, "Line Out", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "AES ", 4))
                {
                    CustomNameOutputSv[i].Data = SocketNameOutputSv[i].Data;
                    CustomNameOutputSv[i].NotifySubscriber();
                }
            }
        }



        /// <summary>
        /// Sets the counts, slot labels and active flags for a 64-by-64 custom rack. Socket names
        /// and types are left for SetupInputSocket and SetupOutputSocket.
        /// </summary>
        private void SetRackForCustom()
        {
            // INPUTS;
            System.Console.WriteLine("SetRackForCustom");

            NumberOfInputs = 64;
            NumberOfOutputs = 64;

            InputSlotNamesSv[0].Data = "In 1-8";
            InputSlotNamesSv[1].Data = "In 9-16";
            InputSlotNamesSv[2].Data = "In 17-24";
            InputSlotNamesSv[3].Data = "In 25-32";
            InputSlotNamesSv[4].Data = "In 33-40";
            InputSlotNamesSv[5].Data = "In 41-48";
            InputSlotNamesSv[6].Data = "In 49-56";
            InputSlotNamesSv[7].Data = "In 57-64";

            OutputSlotNamesSv[0].Data = "Out 1-8";
            OutputSlotNamesSv[1].Data = "Out 9-16";
            OutputSlotNamesSv[2].Data = "Out 17-24";
            OutputSlotNamesSv[3].Data = "Out 25-32";
            OutputSlotNamesSv[4].Data = "Out 33-40";
            OutputSlotNamesSv[5].Data = "Out 41-48";
            OutputSlotNamesSv[6].Data = "Out 49-56";
            OutputSlotNamesSv[7].Data = "Out 57-64";

            ResetRackSize();

            for (ushort i = 0; i < OutputSlotNamesSv.Length; i++)
            {
                InputSlotNamesSv[i].NotifySubscriber();
                OutputSlotNamesSv[i].NotifySubscriber();
            }

        }

        /// <summary>
        /// For each patch on the socket, patch 18 triggers UpdateFromRacktypeA and patch 19
        /// UpdateFromRacktypeB. Other patch numbers and a socket with no patch list are skipped.
        /// </summary>
        private void ResendRacktypes(ushort loop)
        {
            if (InputList[loop] != null)
            {
                foreach (var SingleSocket in InputList[loop])
                {
                    if (SingleSocket.patch == 18)
                    { SingleSocket.objectSource.UpdateFromRacktypeA(); }
                    if (SingleSocket.patch == 19)
                    { SingleSocket.objectSource.UpdateFromRacktypeB(); }
                }
            }
        }


        private void SetRackForDante()
        {
            // Dante layout: 64 sockets each way. It differs from the MADI path in its name
            // prefixes and in resending rack types in a separate pass after every socket has been
            // renamed.
            System.Console.WriteLine("SetRackForDante");
            // INPUTS;

            NumberOfInputs = 64;
            NumberOfOutputs = 64;

            InputSlotNamesSv[0].Data = "Dante 1-8";
            InputSlotNamesSv[1].Data = "Dante 9-16";
            InputSlotNamesSv[2].Data = "Dante 17-24";
            InputSlotNamesSv[3].Data = "Dante 25-32";
            InputSlotNamesSv[4].Data = "Dante 33-40";
            InputSlotNamesSv[5].Data = "Dante 41-48";
            InputSlotNamesSv[6].Data = "Dante 49-56";
            InputSlotNamesSv[7].Data = "Dante 57-64";

            OutputSlotNamesSv[0].Data = "Dante 1-8";
            OutputSlotNamesSv[1].Data = "Dante 9-16";
            OutputSlotNamesSv[2].Data = "Dante 17-24";
            OutputSlotNamesSv[3].Data = "Dante 25-32";
            OutputSlotNamesSv[4].Data = "Dante 33-40";
            OutputSlotNamesSv[5].Data = "Dante 41-48";
            OutputSlotNamesSv[6].Data = "Dante 49-56";
            OutputSlotNamesSv[7].Data = "Dante 57-64";

            ResetRackSize();

            for (ushort i = 0; i < OutputSlotNamesSv.Length; i++)
            {
                InputSlotNamesSv[i].NotifySubscriber();
                OutputSlotNamesSv[i].NotifySubscriber();
            }

            for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                SocketNameInputSv[i].Data = String.Format("Dante In {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameInputSv[i].NotifySubscriber();
                InputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Dante;
                InputSocketTypeSv[i].NotifySubscriber();

                // "Mic" is matched on 3 characters here, so a custom name that begins "Mic", with
                // or without a space after it, is replaced.
                if (NameStartsWith(CustomNameInputSv[i].Data, "Ext In", 4) || NameStartsWith(CustomNameInputSv[i].Data, "MADI In", 4) || NameStartsWith(CustomNameInputSv[i].Data, "Mic", 3) || NameStartsWith(CustomNameInputSv[i].Data, "AES In", 4))
                {
                    CustomNameInputSv[i].Data = SocketNameInputSv[i].Data;
                    CustomNameInputSv[i].NotifySubscriber();
                }
            }

            for (ushort i = 0; i < SocketNameOutputSv.Length; i++)
            {
                SocketNameOutputSv[i].Data = String.Format("Dante Out {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameOutputSv[i].NotifySubscriber();
                OutputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Dante;
                OutputSocketTypeSv[i].NotifySubscriber();

                if (NameStartsWith(CustomNameOutputSv[i].Data, "Ext Out ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "MADI Out ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "Line Out", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "AES Out", 4))
                {
                    CustomNameOutputSv[i].Data = SocketNameOutputSv[i].Data;
                    CustomNameOutputSv[i].NotifySubscriber();
                }
            }

            // Runs after every socket's type and name are final, so patched objects see the whole
            // new layout.
            for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                ResendRacktypes(i);
            }
        }

        private void SetRackForAES()
        {
            // AES layout: 36 sockets each way. Sockets 0 to 31 carry AES names, 32 to 35 carry XLR
            // names, and the rest are marked inactive.
            System.Console.WriteLine("SetRackForAES");
            // INPUTS;

            NumberOfInputs = 36;
            NumberOfOutputs = 36;
            InputSlotNamesSv[0].Data = "AES 1-8";
            InputSlotNamesSv[1].Data = "AES 9-16";
            InputSlotNamesSv[2].Data = "AES 17-24";
            InputSlotNamesSv[3].Data = "AES 25-32";
            InputSlotNamesSv[4].Data = "AES 33-36";
            InputSlotNamesSv[5].Data = "";
            InputSlotNamesSv[6].Data = "";
            InputSlotNamesSv[7].Data = "";

            OutputSlotNamesSv[0].Data = "AES 1-8";
            OutputSlotNamesSv[1].Data = "AES 9-16";
            OutputSlotNamesSv[2].Data = "AES 17-24";
            OutputSlotNamesSv[3].Data = "AES 25-32";
            OutputSlotNamesSv[4].Data = "AES 33-36";
            OutputSlotNamesSv[5].Data = "";
            OutputSlotNamesSv[6].Data = "";
            OutputSlotNamesSv[7].Data = "";

            ResetRackSize();

            for (ushort i = 0; i < OutputSlotNamesSv.Length; i++)
            {
                InputSlotNamesSv[i].NotifySubscriber();
                OutputSlotNamesSv[i].NotifySubscriber();
            }

            var XLRsInNames = new[] { "XLR 1 In L", "XLR 1 In R", "XLR 2 In L", "XLR 2 In R" };
            var XLRsOutNames = new[] { "XLR 1 Out L", "XLR 1 Out R", "XLR 2 Out L", "XLR 2 Out R" };

            for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                // For i = 33, 33 - (36 - 4) = 1 selects "XLR 1 In R". For i = 5 with rack 2 the
                // name is "AES In 1:6". Sockets at 36 and above keep their old socket name.
                if (i < NumberOfInputs - 4)
                    SocketNameInputSv[i].Data = String.Format("AES In {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                else
                {
                    if (i < NumberOfInputs)
                    {
                        SocketNameInputSv[i].Data = XLRsInNames[i - (NumberOfInputs - 4)];
                    }
                }
                SocketNameInputSv[i].NotifySubscriber();
                InputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Dante;
                InputSocketTypeSv[i].NotifySubscriber();

                if (NameStartsWith(CustomNameInputSv[i].Data, "Ext In", 4) || NameStartsWith(CustomNameInputSv[i].Data, "MADI In", 4) || NameStartsWith(CustomNameInputSv[i].Data, "Mic", 3) || NameStartsWith(CustomNameInputSv[i].Data, "Dante In", 5))
                {
                    CustomNameInputSv[i].Data = SocketNameInputSv[i].Data;
                    CustomNameInputSv[i].NotifySubscriber();
                }
				ResendRacktypes(i);
            }
            // Clears the active flag of every socket past the AES count, then both arrays are
            // notified at the end.
            for (int i = NumberOfInputs; i < BaseObject.MaxNumberOfInputsPerRack; i++)
            {
                ActiveInputArraySv.Data[i] = 0;
            }

            for (ushort i = 0; i < SocketNameOutputSv.Length; i++)
            {
                // Output names follow the same split as inputs: the last four outputs get the XLR
                // names.
                if (i < NumberOfOutputs - 4)
                    SocketNameOutputSv[i].Data = String.Format("AES Out {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                else
                {
                    if (i < NumberOfOutputs)
                    {
                        SocketNameOutputSv[i].Data = XLRsOutNames[i - (NumberOfOutputs - 4)];
                    }
                }
                SocketNameOutputSv[i].NotifySubscriber();
                OutputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Dante;
                OutputSocketTypeSv[i].NotifySubscriber();

                if (NameStartsWith(CustomNameOutputSv[i].Data, "Ext Out ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "MADI ", 5) || NameStartsWith(CustomNameOutputSv[i].Data, "Line Out", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "Dante Out", 5))
                {
                    CustomNameOutputSv[i].Data = SocketNameOutputSv[i].Data;
                    CustomNameOutputSv[i].NotifySubscriber();
                }
            }
            for (int i = NumberOfOutputs; i < BaseObject.MaxNumberOfOutputsPerRack; i++)
            {
                ActiveOutputArraySv.Data[i] = 0;
            }

            ActiveInputArraySv.NotifySubscriber();
            ActiveOutputArraySv.NotifySubscriber();
        }

        /// <summary>
        /// Analogue layout names: every input is "Mic rack:n" and every output "Line Out rack:n".
        /// For example, rack 2, output 4 gives "Line Out 1:5". Custom names still carrying another
        /// layout's generated prefix are replaced.
        /// </summary>
        private void SetUpAnalogRackNames()
        {
            for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                SocketNameInputSv[i].Data = String.Format("Mic {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameInputSv[i].NotifySubscriber();

                if (NameStartsWith(CustomNameInputSv[i].Data, "Ext In ", 4) || NameStartsWith(CustomNameInputSv[i].Data, "Dante ", 5) || NameStartsWith(CustomNameInputSv[i].Data, "AES ", 4) || NameStartsWith(CustomNameInputSv[i].Data, "MADI In", 5))
                {
                    CustomNameInputSv[i].Data = SocketNameInputSv[i].Data;
                    CustomNameInputSv[i].NotifySubscriber();
                }
            }

            for (ushort i = 0; i < SocketNameOutputSv.Length; i++)
            {
                SocketNameOutputSv[i].Data = String.Format("Line Out {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameOutputSv[i].NotifySubscriber();

                if (NameStartsWith(CustomNameOutputSv[i].Data, "Ext Out ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "Dante ", 5) || NameStartsWith(CustomNameOutputSv[i].Data, "AES ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "MADI Out", 4))
                {
                    CustomNameOutputSv[i].Data = SocketNameOutputSv[i].Data;
                    CustomNameOutputSv[i].NotifySubscriber();
                }
            }
        }
        /// <summary>
        /// Rebuilds both active arrays from the current counts and notifies them. With 40 inputs,
        /// sockets 0 to 39 get 255 and sockets 40 and above get 0.
        /// </summary>
        private void ResetRackSize()
        {
            for (int i = 0; i < BaseObject.MaxNumberOfInputsPerRack; i++)
            {
                ActiveInputArraySv.Data[i] = 255;
                if (i >= NumberOfInputs)
                {
                    ActiveInputArraySv.Data[i] = 0;
                }
            }

            for (int i = 0; i < BaseObject.MaxNumberOfOutputsPerRack; i++)
            {
                ActiveOutputArraySv.Data[i] = 255;
                if (i >= NumberOfOutputs)
                {
                    ActiveOutputArraySv.Data[i] = 0;
                }
            }

            ActiveInputArraySv.NotifySubscriber();
            ActiveOutputArraySv.NotifySubscriber();
        }

        private void SetRackFor6448()
        {
            // 64-in, 48-out analogue layout. The last two output slot labels are blank, and every
            // socket's type is set to Mic.
            System.Console.WriteLine("SetRackFor6448");
            // INPUTS;

            NumberOfInputs = 64;
            NumberOfOutputs = 48;

            InputSlotNamesSv[0].Data = "Mic 1-8";
            InputSlotNamesSv[1].Data = "Mic 9-16";
            InputSlotNamesSv[2].Data = "Mic 17-24";
            InputSlotNamesSv[3].Data = "Mic 25-32";
            InputSlotNamesSv[4].Data = "Mic 33-40";
            InputSlotNamesSv[5].Data = "Mic 41-48";
            InputSlotNamesSv[6].Data = "Mic 49-56";
            InputSlotNamesSv[7].Data = "Mic 57-64";

            OutputSlotNamesSv[0].Data = "Out 1-8";
            OutputSlotNamesSv[1].Data = "Out 9-16";
            OutputSlotNamesSv[2].Data = "Out 17-24";
            OutputSlotNamesSv[3].Data = "Out 25-32";
            OutputSlotNamesSv[4].Data = "Out 33-40";
            OutputSlotNamesSv[5].Data = "Out 41-48";
            OutputSlotNamesSv[6].Data = "";
            OutputSlotNamesSv[7].Data = "";

            ResetRackSize();
            for (ushort i = 0; i < InputSlotNamesSv.Length; i++)
            {
                InputSlotNamesSv[i].NotifySubscriber();
            }
            for (ushort i = 0; i < OutputSlotNamesSv.Length; i++)
            {
                OutputSlotNamesSv[i].NotifySubscriber();
            }


            // Renames before retyping, so the ResendRacktypes calls in the next loop run after
            // both.
            SetUpAnalogRackNames();

            for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                InputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Mic;
                InputSocketTypeSv[i].NotifySubscriber();
                ResendRacktypes(i);
            }

            for (ushort i = 0; i < SocketNameOutputSv.Length; i++)
            {
                OutputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Mic;
                OutputSocketTypeSv[i].NotifySubscriber();
            }

        }

        private void SetRackFor3216()
        {
            // 32-in, 16-out analogue layout. Here types are set only up to the input and output
            // counts.
            System.Console.WriteLine("SetRackFor3216");
            // INPUTS;

            NumberOfInputs = 32;
            NumberOfOutputs = 16;

            InputSlotNamesSv[0].Data = "Mic 1-8";
            InputSlotNamesSv[1].Data = "Mic 9-16";
            InputSlotNamesSv[2].Data = "Mic 17-24";
            InputSlotNamesSv[3].Data = "Mic 25-32";
            InputSlotNamesSv[4].Data = "";
            InputSlotNamesSv[5].Data = "";
            InputSlotNamesSv[6].Data = "";
            InputSlotNamesSv[7].Data = "";

            OutputSlotNamesSv[0].Data = "Out 1-8";
            OutputSlotNamesSv[1].Data = "Out 9-16";
            OutputSlotNamesSv[2].Data = "";
            OutputSlotNamesSv[3].Data = "";
            OutputSlotNamesSv[4].Data = "";
            OutputSlotNamesSv[5].Data = "";
            OutputSlotNamesSv[6].Data = "";
            OutputSlotNamesSv[7].Data = "";

            ResetRackSize();

            for (ushort i = 0; i < OutputSlotNamesSv.Length; i++)
            {
                InputSlotNamesSv[i].NotifySubscriber();
                OutputSlotNamesSv[i].NotifySubscriber();
            }

            for (ushort i = 0; i < NumberOfInputs; i++)
            {
                InputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Mic;
                InputSocketTypeSv[i].NotifySubscriber();
            }

            for (ushort i = 0; i < NumberOfOutputs; i++)
            {
                OutputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Mic;
                OutputSocketTypeSv[i].NotifySubscriber();
            }

            SetUpAnalogRackNames();

			for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                ResendRacktypes(i);
            }
        }

        private void SetRackFor4016()
        {
            // 40-in, 16-out layout: inputs 0 to 31 are mic, inputs 32 to 39 are AES, outputs 0 to
            // 7 are line and outputs 8 to 15 are AES. Types are written without notifying in this
            // method.
            System.Console.WriteLine("SetRackFor4016");
            // INPUTS;

            NumberOfInputs = 40;
            NumberOfOutputs = 16;

            InputSlotNamesSv[0].Data = "Mic 1-8";
            InputSlotNamesSv[1].Data = "Mic 9-16";
            InputSlotNamesSv[2].Data = "Mic 17-24";
            InputSlotNamesSv[3].Data = "Mic 25-32";
            InputSlotNamesSv[4].Data = "AES 1-8";
            InputSlotNamesSv[5].Data = "";
            InputSlotNamesSv[6].Data = "";
            InputSlotNamesSv[7].Data = "";

            OutputSlotNamesSv[0].Data = "Out 1-8";
            OutputSlotNamesSv[1].Data = "AES 1-8";
            OutputSlotNamesSv[2].Data = "";
            OutputSlotNamesSv[3].Data = "";
            OutputSlotNamesSv[4].Data = "";
            OutputSlotNamesSv[5].Data = "";
            OutputSlotNamesSv[6].Data = "";
            OutputSlotNamesSv[7].Data = "";

            ResetRackSize();

            for (ushort i = 0; i < InputSlotNamesSv.Length; i++)
            {
                InputSlotNamesSv[i].NotifySubscriber();
            }
            for (ushort i = 0; i < OutputSlotNamesSv.Length; i++)
            {
                OutputSlotNamesSv[i].NotifySubscriber();
            }

            for (ushort i = 0; i < 32; i++)
            {
                SocketNameInputSv[i].Data = String.Format("Mic {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameInputSv[i].NotifySubscriber();
                InputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.Mic;

                if (NameStartsWith(CustomNameInputSv[i].Data, "Ext In ", 4) || NameStartsWith(CustomNameInputSv[i].Data, "Dante ", 5) || NameStartsWith(CustomNameInputSv[i].Data, "AES ", 4) || NameStartsWith(CustomNameInputSv[i].Data, "MADI In", 5))
                {
                    CustomNameInputSv[i].Data = SocketNameInputSv[i].Data;
                    CustomNameInputSv[i].NotifySubscriber();
                }
            }

            for (ushort i = 0; i < 8; i++)
            {
                // AES inputs are numbered from 1 within their group. Rack 3, input 35 gives "AES
                // 2:4".
                SocketNameInputSv[i + 32].Data = String.Format("AES {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameInputSv[i + 32].NotifySubscriber();
                InputSocketTypeSv[i + 32].Data = (Byte)RackInputSocketTypes.Aes;

                if (NameStartsWith(CustomNameInputSv[i + 32].Data, "Ext In ", 4) || NameStartsWith(CustomNameInputSv[i + 32].Data, "Dante ", 5) || NameStartsWith(CustomNameInputSv[i + 32].Data, "AES ", 4) || NameStartsWith(CustomNameInputSv[i + 32].Data, "MADI In", 5))
                {
                    CustomNameInputSv[i + 32].Data = SocketNameInputSv[i + 32].Data;
                    CustomNameInputSv[i + 32].NotifySubscriber();
                }
            }

            // OUTPUTS;

            for (ushort i = 0; i < 8; i++)
            {
                SocketNameOutputSv[i].Data = String.Format("Line Out {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameOutputSv[i].NotifySubscriber();
                OutputSocketTypeSv[i].Data = (Byte)RackInputSocketTypes.AnalogueLineIn;

                if (NameStartsWith(CustomNameOutputSv[i].Data, "Ext Out ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "Dante ", 5) || NameStartsWith(CustomNameOutputSv[i].Data, "AES ", 4) || NameStartsWith(CustomNameOutputSv[i].Data, "MADI Out", 4))
                {
                    CustomNameOutputSv[i].Data = SocketNameOutputSv[i].Data;
                    CustomNameOutputSv[i].NotifySubscriber();
                }
            }

            for (ushort i = 0; i < 8; i++)
            {
                // AES outputs are numbered from 1 after the eight line outputs. Output 10 on rack
                // 3 gives "AES Out 2:3".
                SocketNameOutputSv[i + 8].Data = String.Format("AES Out {1}:{0}", (i + 1), RackNumberSv.Data - 1);
                SocketNameOutputSv[i + 8].NotifySubscriber();
                OutputSocketTypeSv[i + 8].Data = (Byte)RackInputSocketTypes.Mic;

                if (NameStartsWith(CustomNameOutputSv[i + 8].Data, "Ext Out ", 4) || NameStartsWith(CustomNameOutputSv[i + 8].Data, "Dante ", 5) || NameStartsWith(CustomNameOutputSv[i + 8].Data, "AES ", 4) || NameStartsWith(CustomNameOutputSv[i + 8].Data, "MADI Out", 4))
                {
                    CustomNameOutputSv[i + 8].Data = SocketNameOutputSv[i + 8].Data;
                    CustomNameOutputSv[i + 8].NotifySubscriber();
                }
            }

            for (ushort i = 0; i < SocketNameInputSv.Length; i++)
            {
                ResendRacktypes(i);
            }
        }

        /// <summary>
        /// Resets the rack to an empty 64-by-64 custom layout before SetupInputSocket and
        /// SetupOutputSocket fill it. Nothing is notified, and the clearing loop stops at
        /// InputSocketTypeSv's length.
        /// </summary>
        public void InitCustomRack()
        {
            NumberOfInputs = 64;
            NumberOfOutputs = 64;

            InputSlotNamesSv[0].Data = "In 1-8";
            InputSlotNamesSv[1].Data = "In 9-16";
            InputSlotNamesSv[2].Data = "In 17-24";
            InputSlotNamesSv[3].Data = "In 25-32";
            InputSlotNamesSv[4].Data = "In 33-40";
            InputSlotNamesSv[5].Data = "In 41-48";
            InputSlotNamesSv[6].Data = "In 49-56";
            InputSlotNamesSv[7].Data = "In 57-64";

            OutputSlotNamesSv[0].Data = "Out 1-8";
            OutputSlotNamesSv[1].Data = "Out 9-16";
            OutputSlotNamesSv[2].Data = "Out 17-24";
            OutputSlotNamesSv[3].Data = "Out 25-32";
            OutputSlotNamesSv[4].Data = "Out 33-40";
            OutputSlotNamesSv[5].Data = "Out 41-48";
            OutputSlotNamesSv[6].Data = "Out 49-56";
            OutputSlotNamesSv[7].Data = "Out 57-64";

            for (ushort i = 0; i < InputSocketTypeSv.Length; i++)
            {
                InputSocketTypeSv[i].Data = (byte)RackInputSocketTypes.NotAssigned;
                OutputSocketTypeSv[i].Data = (byte)RackOutputSocketTypes.None;
                CustomNameInputSv[i].Data = "";
                SocketNameInputSv[i].Data = "";
                CustomNameOutputSv[i].Data = "";
                SocketNameOutputSv[i].Data = "";
                ActiveInputArraySv.Data[i] = (byte)0;
                ActiveOutputArraySv.Data[i] = (byte)0;
            }
        }
        /// <summary>
        /// Writes one socket from a name and a type string. The type string is upper-cased before
        /// matching, so "line" selects AnalogueLineIn. An unrecognised string sets NotAssigned and
        /// inactive. Names and type are notified afterwards, and the socket's patched objects are
        /// told its rack type.
        /// </summary>
        public void SetupInputSocket(int SocketIndex, string RealName, string CustomName, string SocketType)
        {
            CustomNameInputSv[SocketIndex % 64].Data = CustomName;
            SocketNameInputSv[SocketIndex % 64].Data = RealName;
            ActiveInputArraySv.Data[SocketIndex] = 255;

            switch (SocketType.ToUpper())
            {
                case STR_LINE:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.AnalogueLineIn;
                    break;
                case STR_MIC:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Mic;
                    break;

                case STR_MIC_SLAVE:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.MicSlave;
                    break;

                case AES:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Aes;
                    break;

                case STR_MADI:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Madi;
                    break;

                case STR_DANTE:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Dante;
                    break;

                default:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.NotAssigned;
                    ActiveInputArraySv.Data[SocketIndex] = 0;
                    break;
            }


            CustomNameInputSv[SocketIndex % 64].NotifySubscriber();
            InputSocketTypeSv[SocketIndex % 64].NotifySubscriber();
            ActiveInputArraySv.NotifySubscriber();
            SocketNameInputSv[SocketIndex % 64].NotifySubscriber();
            ResendRacktypes((ushort)(SocketIndex % 64));

        }

        /// <summary>
        /// Output counterpart of SetupInputSocket. It has no MIC SLAVE case, so that string falls
        /// to NotAssigned and inactive. The type variable is written here but not notified.
        /// </summary>
        public void SetupOutputSocket(int SocketIndex, string RealName, string CustomName, string SocketType)
        {
            CustomNameOutputSv[SocketIndex % 64].Data = CustomName;
            SocketNameOutputSv[SocketIndex % 64].Data = RealName;
            ActiveOutputArraySv.Data[SocketIndex] = 255;

            switch (SocketType.ToUpper())
            {
                case STR_LINE:
                    OutputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.AnalogueLineIn;
                    break;
                case STR_MIC:
                    OutputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Mic;
                    break;

                case AES:
                    OutputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Aes;
                    break;

                case STR_MADI:
                    OutputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Madi;
                    break;

                case STR_DANTE:
                    OutputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.Dante;
                    break;

                default:
                    OutputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.NotAssigned;
                    ActiveOutputArraySv.Data[SocketIndex] = 0;
                    break;
            }

            CustomNameOutputSv[SocketIndex % 64].NotifySubscriber();
            SocketNameOutputSv[SocketIndex % 64].NotifySubscriber();
            ActiveOutputArraySv.NotifySubscriber();
        }


        #endregion

        #region GainDriver

        /// <summary>
        /// Sends a gain index to one socket's gain driver. A null driver logs an error and sends
        /// nothing.
        /// </summary>
        private void SetGainDrivervalue(int SocketNo, uint FaderOpIndex)
        {
            if (GainDriver[SocketNo] != null)
            {
                GainDriver[SocketNo].DataIndex = FaderOpIndex;
                GainDriver[SocketNo].UpdateFpga();
            }
            else
            {
                Logger.Write("SetGainDrivervalue Error", ClassSettings.Default.ProcessName);
            }
        }

        /// <summary>
        /// Resends each socket's phantom and pad state to its drivers, then sends a gain index for
        /// each socket.
        /// </summary>
        public void RefreshSelectedInputs()
        {

            byte pData;
            byte lData;
            float sndData1 = DspDriver.Zero_dBs;
			float val;
            for (var i = 0; i < BaseObject.MaxNumberOfInputsPerRack; i++)
            {
                if (PhantomPowerSv[i] != null)
                {
                    pData = PhantomPowerSv[i].Data;
                    lData = MicLineSwitchSv[i].Data;
                    sndData1 = MicGainSv[i].Data;

                    if (Phantomdriver[i] != null)
                        Phantomdriver[i].SendData(pData);
                    if (LineDriver[i] != null)
                        LineDriver[i].SendData(lData);
                }

                // saturate to discrete values.
                val = sndData1;
				// Gains from 0 to 7 inclusive become 0 before truncation to an index. For example,
				// 5.5 sends 0, 7.5 sends 7 and 12.5 sends 12.
				if ((val >= 0.0f) && (val <= 7.0f))
				{
					val = 0.0f;
				}
                uint data1 = (uint)val;
                SetGainDrivervalue(i, data1);

            }

        }

        #endregion


        #region Default Handling Functions

        /// <summary>
        /// Handles a decoded mic gain. The id is reduced to a socket, the gain is rounded, and the
        /// result is applied and echoed only when the socket has patches. An automation-flagged
        /// message is blocked when the channel's gate byte is nonzero. Objects on patch 18 get
        /// update code 32 and objects on other patches code 33.
        /// </summary>
        private void MicGainFunction(ushort SvID)
        {
            var reference = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_MicGain0);
            // The modulo folds an id past the last socket back into range. With a 64-socket
            // maximum, MicGain0 + 66 maps to socket 2.
            reference %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            // set data to the nearest 0.5
            float atpf = BaseObject.AdjustToPointFive(MicGainSv[reference].Data);

            if (InputList[reference] != null && MicGainSv[reference] != null)
            {
                if (!MsgAutoFlag || MicGainChannelArraySv.Data[reference] == 0)
                {
                    processMixGainWithFilters(reference, atpf);
                }

                foreach (var SingleSocket in this.InputList[reference])
                {
                    if (!MsgAutoFlag || MicGainChannelArraySv.Data[reference] == 0)
                    {
                        if (SingleSocket.patch == 18)
                        { SingleSocket.objectSource.UpdateFromRackFloat(32, atpf); }
                        else
                        { SingleSocket.objectSource.UpdateFromRackFloat(33, atpf); }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a gain to the hardware. It notifies the variable, sets the clamped offset on the
        /// driver, then sends the saturated gain as an index. With a reference of 30 and a gain of
        /// 45, the offset is -15. With a reference of 10 and a gain of 40, it is -30, clamped to
        /// -20.
        /// </summary>
        private void processMixGainWithFilters(ushort SocketNumber, float data) {
			// saturate to discrete values.
			float sat = data;
			// Same 0 to 7 saturation as RefreshSelectedInputs, so both paths send the same index
			// for the same gain.
			if ((data >= 0.0f) && (data <= 7.0f))
			{
				sat = 0.0f;
			}

            MicGainSv[SocketNumber].NotifySubscriber();

            MicGainOffset[SocketNumber] = MicGainRef[SocketNumber] - sat;

            if (MicGainOffset[SocketNumber] > 20)
            {
                MicGainOffset[SocketNumber] = 20;
            }
            else if (MicGainOffset[SocketNumber] < -20)
            {
                MicGainOffset[SocketNumber] = -20;
            }
            if (GainDriver[SocketNumber] != null)
            {
				GainDriver[SocketNumber].MicOffset(MicGainOffset[SocketNumber]);
            }
            uint finalData = (uint)sat;

            SetGainDrivervalue(SocketNumber, finalData);

        }


        /// <summary>
        /// Registered so that channel-array writes find a handler. It does nothing, so no notify
        /// follows the decode.
        /// </summary>
        private void PhantomPowerChannelArrayFunction(ushort SvID)
        {

        }

        private void MicGainChannelArrayFunction(ushort SvID)
        {

        }

        /// <summary>
        /// Handles a decoded phantom power value. The driver send and the echo to patched objects
        /// are gated like mic gain, with an index check because the gate array can be shorter than
        /// the socket count. Subscribers are notified either way. Patch 18 gets code 30 and other
        /// patches code 31.
        /// </summary>
        private void PhantomPowerFunction(ushort SvID)
        {
            var reference = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_PhantomPower0);
            reference %= (ushort)BaseObject.MaxNumberOfInputsPerRack;

            if (!MsgAutoFlag || reference >= PhantomPowerChannelArraySv.Data.Length || PhantomPowerChannelArraySv.Data[reference] == 0)
            {
                if (Phantomdriver[reference] != null)
                {
                    Phantomdriver[reference].SendData(PhantomPowerSv[reference].Data);
                }
            }
            if (PhantomPowerSv[reference] != null)
            {
                PhantomPowerSv[reference].NotifySubscriber();
            }

            if (InputList[reference] != null)
            {
                foreach (var SingleSocket in this.InputList[reference])
                {
                    if (!MsgAutoFlag || reference >= PhantomPowerChannelArraySv.Data.Length || PhantomPowerChannelArraySv.Data[reference] == 0)
                    {
                        if (SingleSocket.patch == 18)
                        { SingleSocket.objectSource.UpdateFromRackByte(30, PhantomPowerSv[reference].Data); }
                        else
                        { SingleSocket.objectSource.UpdateFromRackByte(31, PhantomPowerSv[reference].Data); }
                    }
                }
            }

        }

        /// <summary>
        /// Handles a decoded mic/line switch value. It has no automation gate: the driver send, the
        /// notify and the echo all happen. Patch 18 gets code 24 and other patches code 25.
        /// </summary>
        private void MicLineSwitchFunction(ushort SvID)
        {
            var reference = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.IORACK_SV_ID_MicLineSwitch0);
            reference %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            if (LineDriver[reference] != null)
            {
                LineDriver[reference].SendData(MicLineSwitchSv[reference].Data);
            }
            if (MicLineSwitchSv[reference] != null)
            {
                MicLineSwitchSv[reference].NotifySubscriber();
            }

            if (InputList[reference] != null)
            {
                foreach (var SingleSocket in this.InputList[reference])
                {
                    if (SingleSocket.patch == 18)
                    { SingleSocket.objectSource.UpdateFromRackByte(24, MicLineSwitchSv[reference].Data); }
                    else
                    { SingleSocket.objectSource.UpdateFromRackByte(25, MicLineSwitchSv[reference].Data); }
                }
            }

        }

        /// <summary>
        /// Get a particular input's phantom power status.
        /// </summary>
        /// <param name="SocketNumber"></param>
        /// <returns></returns>
        public byte getPhamtonPowerData(ushort SocketNumber)
        {
            // Socket numbers wrap at the per-rack maximum. A socket without a phantom variable
            // reports 0.
            if (PhantomPowerSv[SocketNumber % BaseObject.MaxNumberOfInputsPerRack] != null)
            {
                return (PhantomPowerSv[SocketNumber % BaseObject.MaxNumberOfInputsPerRack].Data);
            }
            return 0;
        }

        /// <summary>
        /// Get a particular input's Line-Mic status
        /// </summary>
        /// <param name="SocketNumber"></param>
        /// <returns></returns>
        public byte getMicLineData(ushort SocketNumber)
        {
            // Socket numbers wrap at the per-rack maximum. A socket without a mic/line variable
            // reports 0.
            if (MicLineSwitchSv[SocketNumber % BaseObject.MaxNumberOfInputsPerRack] != null)
            {
                return (MicLineSwitchSv[SocketNumber % BaseObject.MaxNumberOfInputsPerRack].Data);
            }
            return 0;
        }

        public float getMicGainData(ushort SocketNumber)
        {
            // Returns the stored gain rounded by AdjustToPointFive, or 0 when the socket has no
            // gain variable.
            if (MicGainSv[SocketNumber % BaseObject.MaxNumberOfInputsPerRack] != null)
            {
                return (BaseObject.AdjustToPointFive(MicGainSv[SocketNumber % BaseObject.MaxNumberOfInputsPerRack].Data));
            }
            return 0;
        }

        #endregion

        #region diswashing


        /// <summary>
        /// Sets phantom power from an audio object. The value is stored, notified and sent, then
        /// echoed to every patch on the socket except the caller's own (object, patch) pair. For
        /// example, one object patched on 18 and 19 that changes patch 18 gets the echo with code
        /// 31 for its patch 19. Nothing happens for a socket with no patch list.
        /// </summary>
        public void SetPhamtomValue(ushort SocketNo, byte data, ushort Patch, AudioObject ObjectSource)
        {
            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            if (InputList[SocketNo] != null)
            {
                if (PhantomPowerSv[SocketNo] != null)
                {
                    PhantomPowerSv[SocketNo].Data = data;
                    PhantomPowerSv[SocketNo].NotifySubscriber();
                    if (Phantomdriver[SocketNo] != null)
                        Phantomdriver[SocketNo].SendData(data);

                    foreach (var SingleSocket in this.InputList[SocketNo])
                    {
                        if (SingleSocket.objectSource != ObjectSource)
                        {
                            if (SingleSocket.patch == 18)
                            { SingleSocket.objectSource.UpdateFromRackByte(30, data); }
                            else
                            { SingleSocket.objectSource.UpdateFromRackByte(31, data); }
                        }
                        else
                        {
                            if (SingleSocket.patch != Patch)
                            {
                                if (SingleSocket.patch == 18)
                                { SingleSocket.objectSource.UpdateFromRackByte(30, data); }
                                else
                                { SingleSocket.objectSource.UpdateFromRackByte(31, data); }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as SetPhamtomValue for the mic/line switch, using codes 24 and 25 for the
        /// echo.
        /// </summary>
        public void SetMicLineValue(ushort SocketNo, byte data, ushort Patch, AudioObject ObjectSource)
        {
            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            if (InputList[SocketNo] != null)
            {
                if (MicLineSwitchSv[SocketNo] != null)
                {
                    MicLineSwitchSv[SocketNo].Data = data;
                    MicLineSwitchSv[SocketNo].NotifySubscriber();

                    if (LineDriver[SocketNo] != null)
                        LineDriver[SocketNo].SendData(data);

                    foreach (var SingleSocket in this.InputList[SocketNo])
                    {
                        if (SingleSocket.objectSource != ObjectSource)
                        {
                            if (SingleSocket.patch == 18)
                            { SingleSocket.objectSource.UpdateFromRackByte(24, data); }
                            else
                            { SingleSocket.objectSource.UpdateFromRackByte(25, data); }
                        }
                        else
                        {
                            if (SingleSocket.patch != Patch)
                            {
                                if (SingleSocket.patch == 18)
                                { SingleSocket.objectSource.UpdateFromRackByte(24, data); }
                                else
                                { SingleSocket.objectSource.UpdateFromRackByte(25, data); }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets mic gain from an audio object. The stored value is rounded, but the driver gets the
        /// saturated, truncated value and the echo carries the raw value. The caller's own (object,
        /// patch) pair is skipped when echoing.
        /// </summary>
        public void SetMicGainValue(ushort SocketNo, float data, ushort Patch, AudioObject ObjectSource)
        {
            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            if (InputList[SocketNo] != null)
            {
                if (MicGainSv[SocketNo] != null)
                {
					// process for filter.
					float saturatedData = data;
					if ((data >= 0.0f) && (data <= 7.0f))
					{
						saturatedData = 0.0f;
					}
					
                    // Only the stored value is rounded. The offset below and the driver index use
                    // the saturated, unrounded value.
                    MicGainSv[SocketNo].Data = BaseObject.AdjustToPointFive(data);
                    MicGainSv[SocketNo].NotifySubscriber();

                    MicGainOffset[SocketNo] = MicGainRef[SocketNo] - saturatedData;

                    if (MicGainOffset[SocketNo] > 20)
                    {
                        MicGainOffset[SocketNo] = 20;
                    }
                    else if (MicGainOffset[SocketNo] < -20)
                    {
                        MicGainOffset[SocketNo] = -20;
                    }
                    if (GainDriver[SocketNo] != null)
                        GainDriver[SocketNo].MicOffset(MicGainOffset[SocketNo]);

                    // Truncation to uint drops the fraction. For example, 12.5 becomes 12.
                    uint recallData = (uint)saturatedData;

                    if (GainDriver[SocketNo] != null)
                    {
                        GainDriver[SocketNo].DataIndex = recallData;
                        GainDriver[SocketNo].UpdateFpga();
                    }
                    else
                    {
                        Logger.Write("GainDriver Error", ClassSettings.Default.ProcessName);
                    }
                    foreach (var SingleSocket in this.InputList[SocketNo])
                    {
                        if (SingleSocket.objectSource != ObjectSource)
                        {
                            if (SingleSocket.patch == 18)
                            { SingleSocket.objectSource.UpdateFromRackFloat(32, data); }
                            else
                            { SingleSocket.objectSource.UpdateFromRackFloat(33, data); }
                        }
                        else
                        {
                            if (SingleSocket.patch != Patch)
                            {
                                if (SingleSocket.patch == 18)
                                { SingleSocket.objectSource.UpdateFromRackFloat(32, data); }
                                else
                                { SingleSocket.objectSource.UpdateFromRackFloat(33, data); }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Records a patch on the socket and creates the socket's list on first use. The same pair
        /// can be added twice. Unless the device's snapshot-recall-unsafe flag is set, the object
        /// is told the socket's current safe state. MyDeviceManager must be an AudioDevice for the
        /// cast to succeed.
        /// </summary>
        public void AssignInputAudioPatch(ushort SocketNo, ushort Patch, AudioObject ObjectSource)
        {
            if (InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack] == null)
            {
                InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack] = new List<PatchSave>();
            }
            InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack].Add(new PatchSave(Patch, ObjectSource));

            if (((AudioDevice)MyDeviceManager).SnapshotRecallUnsafeFlag == false)
            {
                ObjectSource.UpdateFromRackSafe(Patch, MicAmpSafe[SocketNo % BaseObject.MaxNumberOfInputsPerRack]);
            }

        }

        /// <summary>
        /// Removes the first matching (object, patch) entry and reports safe false to that object
        /// for the patch.
        /// </summary>
        public void RemoveInputAudioPatch(ushort SocketNo, ushort Patch, AudioObject ObjectSource)
        {
            if (InputList[SocketNo % 64] != null)
            {
                int counter = 0;
                foreach (var SingleSocket in this.InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack])
                {
                    if ((SingleSocket.objectSource == ObjectSource) && (SingleSocket.patch == Patch))
                    {
                        InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack].RemoveAt(counter);
                        SingleSocket.objectSource.UpdateFromRackSafe(Patch, false);
                        // The loop stops right after RemoveAt, because continuing a foreach over a
                        // list that has just changed would throw on the next step.
                        break;
                    }
                    counter++;
                }
            }
        }

        /// <summary>
        /// This processes the value from the mic gain and laves its value in, once the gain has been
        /// auto nulled, it sets a offset value from the gain driver which is then added onto the value
        /// from the mic gain. So each time the gain is changed, the sum of the gain value and the offset
        /// value is sent to the gain driver as an absolute value. Yessss I hate it to.
        /// </summary>
        /// <param name="data"></param>
        public void ProcessMicAutoNull(byte data)
        {
            // Only a data value of 1 does anything. Each mic-type socket with a gain variable
            // takes its current gain as the new reference, which makes its offset 0. That offset
            // is then sent to the driver and written with UpdateFpga.
            for (ushort i = 0; i < BaseObject.MaxNumberOfInputsPerRack; i++)
            {
                if (InputSocketTypeSv[i].Data == (byte)RackInputSocketTypes.Mic)
                {
                    if (data == 1)
                    {
                        //This means that while I am autonulling, I must both set and keep track the offset inside this object,Then send that offset upto the gaindriver
                        if (MicGainSv[i] != null)
                        {
                            MicGainRef[i] = MicGainSv[i].Data;
                            MicGainOffset[i] = MicGainSv[i].Data - MicGainRef[i];
                            if (MicGainOffset[i] > 20)
                            {
                                MicGainOffset[i] = 20;
                            }
                            else if (MicGainOffset[i] < -20)
                            {
                                MicGainOffset[i] = -20;
                            }
                            if (GainDriver[i] != null)
                            {
                                GainDriver[i].MicOffset(MicGainOffset[i]);
                                GainDriver[i].UpdateFpga();
                            }
                            else
                            {
                                Logger.Write("GainDriver Error", ClassSettings.Default.ProcessName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This processes the value from the mic gain and leaves its value in, once the gain has been
        /// auto nulled, it sets a offset value from the gain driver which is then added onto the value
        /// from the mic gain. So each time the gain is changed, the sum of the gain value and the offset
        /// value is sent to the gain driver as an absolute value. Yessss I hate it to.
        /// </summary>
        /// <param name="SocketNo"></param>
        public void ProcessRenullSingleMicAutoNull(byte SocketNo)
        {
            // Single-socket form of ProcessMicAutoNull. It runs without a data check, but only for
            // a mic-type socket that has a gain variable.
            if (InputSocketTypeSv[SocketNo].Data == (byte)RackInputSocketTypes.Mic)
            {
                //This means that while I am autonulling, I must both set and keep track the offset inside this object,Then send that offset upto the gaindriver
                if (MicGainSv[SocketNo] != null)
                {
                    MicGainRef[SocketNo] = MicGainSv[SocketNo].Data;
                    MicGainOffset[SocketNo] = MicGainSv[SocketNo].Data - MicGainRef[SocketNo];
                    if (MicGainOffset[SocketNo] > 20)
                    {
                        MicGainOffset[SocketNo] = 20;
                    }
                    else if (MicGainOffset[SocketNo] < -20)
                    {
                        MicGainOffset[SocketNo] = -20;
                    }

                    if (GainDriver[SocketNo] != null)
                    {
                        GainDriver[SocketNo].MicOffset(MicGainOffset[SocketNo]);
                        GainDriver[SocketNo].UpdateFpga();
                    }
                    else
                    {
                        Logger.Write("GainDriver Error", ClassSettings.Default.ProcessName);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the mic tracking state to all mic input gain drivers.
        /// </summary>
        /// <param name="data"></param>
        public void ProcessMicTracking(byte data)
        {
            // Each mic-type socket's driver gets the tracking state. When the state is 1, the
            // reference is recaptured so the offset becomes 0. UpdateFpga runs for every mic-type
            // socket with a driver, whatever the state.
            for (ushort i = 0; i < BaseObject.MaxNumberOfInputsPerRack; i++)
            {
                if (InputSocketTypeSv[i].Data == (byte)RackInputSocketTypes.Mic)
                {
                    if (GainDriver[i] != null)
                        GainDriver[i].MicTracking(data);


                    if (data == 1)
                    {
                        MicGainRef[i] = MicGainSv[i].Data;
                        MicGainOffset[i] = MicGainSv[i].Data - MicGainRef[i];
                        if (MicGainOffset[i] > 20)
                        {
                            MicGainOffset[i] = 20;
                        }
                        else if (MicGainOffset[i] < -20)
                        {
                            MicGainOffset[i] = -20;
                        }

                        if (GainDriver[i] != null)
                            GainDriver[i].MicOffset(MicGainOffset[i]);
                    }
                    if (GainDriver[i] != null)
                        GainDriver[i].UpdateFpga();
                }
            }
        }

        public override void restoreDefaultValues()
        {
            // Restores only variables created with the resettable flag set. Each one is copied
            // from its default and then passed, with its id, to ProcessRestoreDefaultValues.
            foreach (KeyValuePair<StateVariableIDs.IORackControlSvIds, StateVars> SV in SvMap)
            {
                StateVars iSv = SV.Value;

                if (iSv.DefaultsResetable == true)
                {
                    iSv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)SV.Key, iSv);
                }
            }
        }

        /// <summary>
        /// Stores the automation-safe state of one input and tells its patched objects. A second
        /// socket number of 65535 means there is no second socket. Otherwise it wraps at the
        /// per-rack maximum like the first.
        /// </summary>
        public void SaveMicAmp(ushort SocketNo, bool data, bool IsAB, AudioObject ObjectSource, ushort SocketNotwo)
        {
            bool Justabool = false;
            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;

            if (SocketNotwo == 65535)
            {
                Justabool = true;
            }
            else
            {
                SocketNotwo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            }

            if (InputList[SocketNo] != null)
            {
                // The three mic variables are created together in the constructor, so a present
                // phantom variable is taken to mean the other two exist as well.
                if (PhantomPowerSv[SocketNo] != null)
                {
                    PhantomPowerSv[SocketNo].AutomationSafeFlag = data;
                    MicLineSwitchSv[SocketNo].AutomationSafeFlag = data;
                    MicGainSv[SocketNo].AutomationSafeFlag = data;
                }
                MicAmpSafe[SocketNo] = data;

                foreach (var SingleSocket in this.InputList[SocketNo])
                {
                    // Without the AB pairing, each object is told on its own patch number, 18 or
                    // 19. With it, every object is told on 18, and also on 19 when a second socket
                    // with a patch list is given.
                    if (IsAB == false)
                    {
                        if (SingleSocket.patch == 18)
                        { SingleSocket.objectSource.UpdateFromRackSafe(18, data); }
                        else
                        { SingleSocket.objectSource.UpdateFromRackSafe(19, data); }
                    }
                    else
                    {
                        SingleSocket.objectSource.UpdateFromRackSafe(18, data);
                        if (Justabool == false)
                        {
                            if (InputList[SocketNotwo] != null)
                            {
                                SingleSocket.objectSource.UpdateFromRackSafe(19, data);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
