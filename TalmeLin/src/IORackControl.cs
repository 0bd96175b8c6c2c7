using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using Galritra;
using Galritra.Messages;
using static Galritra.Objects.StateVariablesIds;
using Galritra.Objects;

using GalritraClassLib.Properties;

using TalmeLin.Dspdrivers;

namespace TalmeLin
{
    /// <summary>
    /// Used for input, output racks IA - AD (1-4) aux racks
    /// </summary>
    public class IORackControl : AudioObject
    {
        #region Private string templates
        //Input Driver Card Type constants  
        private const String STR_LINE= "LINE";
        /// <summary>
        /// These are compared with SocketType.ToUpper(), so each one must stay in upper case or it
        /// can never match.
        /// </summary>
        private const String STR_MIC = "MIC";
        private const String STR_MIC_SLAVE = "MIC SLAVE";
        private const String AES = "AES";
        private const String STR_MADI = "MADI";
        private const String STR_DANTE = "DANTE";
        #endregion Private templates

        /// <summary>
        /// Used to hold mic input patch lists as each patch to a mic socket url search is added so when the
        /// user changes the gain time we can the share the gain value with all objects using this socket
        /// </summary>
        public List<PatchSave>[] InputList = new List<PatchSave>[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// Used to turn output sockets on a mute all the other sockets.
        /// </summary>
        private StateVarsSwitch[] OuputMuteSv;

        /// <summary>
        /// Used to swap about outputs.
        /// </summary>
        private StateVarsSwitch[] OuputMappingSv;

        /// <summary>
        /// The driver used to talk to the rack hardware
        /// </summary>
        private readonly BaseRackDspDriver Rackdriver;

        /// <summary>
        /// The type of each input socket
        /// </summary>
        private readonly StateVarsSwitch[] InputSocketTypeSv;

        /// <summary>
        /// The type of each output socket
        /// </summary>
        private readonly StateVarsSwitch[] OutputSocketTypeSv;

        /// <summary>
        /// State variable to hold the RackName
        /// </summary>
        private readonly StateVarsString RackNameSv = new StateVarsString("Rack 1");

        /// <summary>
        /// State variable to store all output mute
        /// </summary>
        private readonly StateVarsSwitch AllOuputMuteSv = new StateVarsSwitch(ResettableSV: false, SaveableSV: false);

        /// <summary>
        /// State variable to tell us which rack we are ie input A-D A-H output A-H
        /// </summary>
        private readonly StateVarsSwitch RackNumberSv = new StateVarsSwitch(ResettableSV: false, SaveableSV: false); //

        /// <summary>
        /// State variable to tell us the discovered rack type
        /// </summary>
        private readonly StateVarsSwitch RackpresentSv = new StateVarsSwitch(ResettableSV: false, SaveableSV: false); 

        /// <summary>
        /// Used to map input chanels to Independent Output bus ie a patch
        /// </summary>
        private readonly StateVarsBlock[] AssignedOutputsSv = new StateVarsBlock[BaseObject.MaxNumberOfOutputsPerRack];

        /// <summary>
        /// This is the custom name of the individual output socket used for sockets and Patch dialogs
        /// </summary>
        private readonly StateVarsString[] CustomNameOutputSv = new StateVarsString[BaseObject.MaxNumberOfOutputsPerRack];

        /// <summary>
        /// This is the custom name of the individual input socket used for sockets and Patch dialogs
        /// </summary>
        private readonly StateVarsString[] CustomNameInputSv = new StateVarsString[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// This is the name of the each slot input card displayed at the top of the ui window
        /// the type is the card type
        /// </summary>
        private readonly StateVarsString[] InputSlotNamesSv = new StateVarsString[8];
        

        /// <summary>
        /// This is the name of the each slot output card displayed at the top of the ui window
        /// The type is the card type
        /// </summary>
        private readonly StateVarsString[] OutputSlotNamesSv = new StateVarsString[8];


        /// <summary>
        /// This is the real name of the individual output socket. It is used in patching
        /// </summary>
        private readonly StateVarsString[] SocketNameOutputSv = new StateVarsString[BaseObject.MaxNumberOfOutputsPerRack]; 

        /// <summary>
        /// This is the real name of the individual input socket. It is used in patching
        /// </summary>
        private readonly StateVarsString[] SocketNameInputSv = new StateVarsString[BaseObject.MaxNumberOfInputsPerRack]; 

        /// <summary>
        /// This is the socket status of each input socket, 255 = usable, 0 = unused
        /// </summary>
        private readonly StateVarsBlock ActiveInputArraySv = new StateVarsBlock(new byte[]{Convert.ToByte(0)});

        /// <summary>
        /// 255 = usable and 0 = unused, the same convention as ActiveInputArraySv.
        /// </summary>
        private readonly StateVarsBlock ActiveOutputArraySv = new StateVarsBlock(new byte[] { Convert.ToByte(0) });

        /// <summary>
        /// Per-socket count of objects using the input, from 0 to 255, kept by MarkUsedInput and
        /// UnMarkUsedInput.
        /// </summary>
        private readonly StateVarsBlock InputSocketUsedSv = new StateVarsBlock(new byte[] { Convert.ToByte(0) });

        /// <summary>
        /// Per-socket count of objects using the output, kept by MarkUsedOutput and
        /// UnMarkUsedOutput.
        /// </summary>
        private readonly StateVarsBlock OutputSocketUsedSv = new StateVarsBlock(new byte[] { Convert.ToByte(0) });

        /// <summary>
        /// 255 = available and 0 = unavailable. MarkAvailableInput restores 255 only when the used
        /// count is 0.
        /// </summary>
        private readonly StateVarsBlock InputSocketAvailableSv = new StateVarsBlock(new byte[] { Convert.ToByte(0) });

        /// <summary>
        /// Same convention for outputs, restored only when OutputSocketUsedSv is 0.
        /// </summary>
        private readonly StateVarsBlock OutputSocketAvailableSv = new StateVarsBlock(new byte[] { Convert.ToByte(0) });

        /// <summary>
        /// This is used to switch phantom power (48v) on and off
        /// </summary>
        private readonly StateVarsSwitch[] PhantomPowerSv = new StateVarsSwitch[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// This will switch between the attenuator and Lineinput
        /// </summary>
        private readonly StateVarsSwitch[] MicLineSwitchSv = new StateVarsSwitch[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// This is used to control the amount of gain in the input mic pre-amp
        /// </summary>
        private readonly StateVarsGain[] MicGainSv = new StateVarsGain[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// The automation safe state of each mic input socket
        /// </summary>
        private readonly bool[] MicAmpSafe = new bool[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// The mic gain offset from the reference gain of each input
        /// </summary>
        private float[] MicGainOffset = new float[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// The reference mic gain of each input
        /// </summary>
        private float[] MicGainRef = new float[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// This is used to control the amount of gain in the input mic pre-amp
        /// </summary>
        private readonly GenericIO_Driver[] GainDriver = new GenericIO_Driver[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// This is used to switch phantom power (48v) on and off
        /// </summary>
        private readonly GenericIO_Driver[] Phantomdriver = new GenericIO_Driver[BaseObject.MaxNumberOfInputsPerRack];

        /// <summary>
        /// This will switch between the attenuator and Lineinput
        /// </summary>
        private readonly GenericIO_Driver[] LineDriver = new GenericIO_Driver[BaseObject.MaxNumberOfInputsPerRack];        

        /// <summary>
        /// Gate for automated phantom changes: a 0 entry for a socket lets them reach the hardware
        /// and the patches.
        /// </summary>
        private readonly StateVarsBlock PhantomPowerChannelArraySv = new StateVarsBlock(new byte[] { Convert.ToByte(0) });
        /// <summary>
        /// Gate for automated gain changes. The constructor resizes it to MaxInputDSP_Channels
        /// entries, all 0.
        /// </summary>
        private readonly StateVarsBlock MicGainChannelArraySv = new StateVarsBlock(new byte[] { Convert.ToByte(0) });
        

        /// <summary>
        /// Scratch lists for AssignMapOutputsFunction, cleared at the start of each call, so they
        /// hold only the latest call's result.
        /// </summary>
        private List<byte> KeepList = new List<byte>();
        private List<byte> KillList = new List<byte>();
        private List<byte> NewList = new List<byte>();

        private bool MsgAutoFlag;
        /// <summary>
        /// The AssignedOutputsSv block as it was before the last assignment Data message was
        /// decoded.
        /// </summary>
        private byte[] SavedSocketData;
        /// <summary>
        /// The last rack type applied through Present, compared so that repeated values do not
        /// rename.
        /// </summary>
        private eMegCommsRackTypes CurrentRackType;
        private DataMsg Msg;

        /// <summary>
        /// Value of the rack type found by auto detect.
        /// </summary>
        public eRackType TypeOfRack { get; set; }

        /// <summary>
        /// Number of input sockets found in rack.
        /// </summary>
        public int NumberOfInputs { get; set; }

        /// <summary>
        /// Number of output sockets found in rack.
        /// </summary>
        public int NumberOfOutputs { get; set; }

        /// <summary>
        /// Used for converting slot card types to strings for the dialogs
        /// </summary>
        private readonly String[] SlotNames = new[] { "A", "B", "C", "D", "E", "F", "G", "H" };


        private readonly String[] AES_In_Names = new[] { "AES In L1", "AES In R1", "AES In L2", "AES In R2" };

        /// <summary>
        /// Method for returning Present state variable.
        /// </summary>
        public byte Present
        {
            get
            {
                return this.RackpresentSv.Data;
            }
            set
            {
                this.RackpresentSv.Data = value;
                RackpresentSv.NotifySubscriber();
                // The rename runs only when the type actually changes, so setting the same value
                // again only notifies. CurrentRackType starts at the enum's zero value, so a first
                // value of 0 never renames.
                if (CurrentRackType != (eMegCommsRackTypes)RackpresentSv.Data)
                {
                    CurrentRackType = (eMegCommsRackTypes)RackpresentSv.Data;
                    RenameRackIO(CurrentRackType);
                }
            }
        }

        /// <summary>
        /// Used for routing to a function based on SV Id.
        /// </summary>
        public Dictionary<StateVariableIDs.IORackControlSvIds, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.IORackControlSvIds, CommandHandler>();

        /// <summary>
        /// Method for storing variables based on SV Id.
        /// </summary>
        public Dictionary<StateVariableIDs.IORackControlSvIds, StateVars> SvMap = new Dictionary<StateVariableIDs.IORackControlSvIds, StateVars>();

        /// <summary>
        /// Dictionary to be used XML searches
        /// </summary>
        public Dictionary<string, StateVariableIDs.IORackControlSvIds> NameMap = new Dictionary<string, StateVariableIDs.IORackControlSvIds>();

        /// <summary>
        /// Constructor to create object
        /// </summary>
        /// <param name="dm">The current device manager</param>
        /// <param name="RackNum">The number of this rack used for internal purposes 1=RackA 2=RackB etc
        ///  This rack ident number then replaces all the A..D idents in patches</param>
        /// <param name="RackType">The Rack Type</param>
        public IORackControl(DeviceManager dm, int RackNum, eRackType RackType)
            : base(dm)
        {
            BaseObject.GetConsoleSize();
            MyDeviceManager = dm; // tell the base device manager the correct value

            // RackNum selects the names, drivers and DSP numbering below, while RackType only sets
            // the socket counts. The two are chosen independently.
            RackNumberSv.Data = (byte)RackNum;
            TypeOfRack = RackType;
            MicGainChannelArraySv.Data = new byte[BaseObject.MaxInputDSP_Channels];
            PhantomPowerChannelArraySv.Data = new byte[BaseObject.MaxInputDSP_Channels];
            // clear the mic gain channel array
            for (int loop = 0; loop < MicGainChannelArraySv.Data.Length; loop++)
            {
                MicGainChannelArraySv.Data[loop] = 0;
            }
            switch (TypeOfRack)
            {
                case eRackType.DALRIVIK_DanteRack:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;

                    break;
                case eRackType.DALRIVIK_MetaRack:

                    NumberOfInputs = 32;
                    NumberOfOutputs = 32;
                    break;

                case eRackType.OuputRackAtoD:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;

                    break;

                case eRackType.OuputRackAtoH:
                    NumberOfInputs = 32;
                    NumberOfOutputs = 16;
                    break;

                case eRackType.DALRIVIK_Rack6:
                    NumberOfInputs = 40;
                    NumberOfOutputs = 16;

                    break;

                case eRackType.DALRIVIK_AesRack:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;

                    break;

                case eRackType.AR_DALRIVIK7_SpecialtyRack:
                    NumberOfInputs = 56;
                    NumberOfOutputs = 56;

                    break;
                case eRackType.AR_DALRIVIK7_SpecialtyRack_Spain:
                    NumberOfInputs = 56;
                    NumberOfOutputs = 56;

                    break;

                case eRackType.DALRIVIK_BiuRack_DALRIVIK6:
                    NumberOfInputs = 64;
                    NumberOfOutputs = 64;

                    break;

                case eRackType.DALRIVIK_Auxrack:
                    NumberOfInputs = BaseObject.AuxRackMaxInput;
                    NumberOfOutputs = BaseObject.AuxRackMaxOutput;

                    break;

                // An unknown rack type builds no sockets. Both counts are 0, so every per-socket
                // loop below is skipped and every socket is marked inactive.
                default:
                    Logger.Write("IORackControl Error", ClassSettings.Default.ProcessName);

                    // output a zero state as we don't know what the error is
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

            SvMap.Add(StateVariableIDs.IORackControlSvIds.ActiveInputArray, ActiveInputArraySv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.ActiveOutputArray, ActiveOutputArraySv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.InputSocketUsed, InputSocketUsedSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.OutputSocketUsed, OutputSocketUsedSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.InputSocketAvailable, InputSocketAvailableSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.OutputSocketAvailable, OutputSocketAvailableSv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.PhantomPowerChannelArray, PhantomPowerChannelArraySv);
            SvMap.Add(StateVariableIDs.IORackControlSvIds.MicGainChannelArray, MicGainChannelArraySv);

            // Both of these handlers are empty. Messages for the two channel arrays therefore only
            // store their data, and because a handler exists, EntryPointMessage sends no
            // notification for them.
            SvFunctionMap[StateVariableIDs.IORackControlSvIds.PhantomPowerChannelArray] = PhantomPowerChannelArrayFunction;
            SvFunctionMap[StateVariableIDs.IORackControlSvIds.MicGainChannelArray] = MicGainChannelArrayFunction;
                        
            // Create on socket input and output state arrays based on the rack size
            for (ushort loop = 0; loop < BaseObject.MaxNumberOfInputsPerRack; loop++)
            {
                // Sockets past the rack's count stay in the arrays but are marked inactive. Every
                // socket starts out available, whatever its active state.
                if (loop < NumberOfInputs)
                {
                    ActiveInputArraySv.Data[loop] = 255; // Make it a usable socket
                }
                else
                {
                    ActiveInputArraySv.Data[loop] = 0; // Make it an unused non patchable socket
                }
                InputSocketAvailableSv.Data[loop] = 255; // All are availavle anyway at this stage even to try to patch twice
            }

            // Create off socket input and output state arrays based on the rack size
            for (ushort loop = 0; loop < BaseObject.MaxNumberOfOutputsPerRack; loop++)
            {
                if (loop < NumberOfOutputs)
                {
                    ActiveOutputArraySv.Data[loop] = 255; // Make it a usable socket
                }
                else
                {
                    ActiveOutputArraySv.Data[loop] = 0; // Make it an unused non patchable socket
                }
                OutputSocketAvailableSv.Data[loop] = 255; // All are availavle anyway at this stage even to try to patch twice
            }

            // Anything that throws in here, such as a second SvMap.Add with the same ID, ends
            // construction at that point. The catch only reports it, so later SVs, handlers and
            // Rackdriver stay unset.
            try
            {
                // These four arrays hold only the rack's real sockets, unlike the name arrays,
                // which are sized to the per-rack maximum.
                OuputMuteSv = new StateVarsSwitch[NumberOfOutputs];
                OuputMappingSv = new StateVarsSwitch[NumberOfOutputs];
                InputSocketTypeSv = new StateVarsSwitch[NumberOfInputs];
                OutputSocketTypeSv = new StateVarsSwitch[NumberOfOutputs];

                SvMap.Add(StateVariableIDs.IORackControlSvIds.RackName, RackNameSv);
                SvMap.Add(StateVariableIDs.IORackControlSvIds.RackPresent, RackpresentSv);
                SvMap.Add(StateVariableIDs.IORackControlSvIds.RackNumber, RackNumberSv);
                SvMap.Add(StateVariableIDs.IORackControlSvIds.AllOutputMute, AllOuputMuteSv);

                for(ushort loop = 0; loop < InputSlotNamesSv.Length; loop++)
                {
                    InputSlotNamesSv[loop] = new StateVarsString(""); // the idents A - H for each input slot
                    OutputSlotNamesSv[loop] = new StateVarsString("");// the idents A - H for each output slot

                    // Slot SV IDs are consecutive from InputSlotACard and OutputSlotACard, so slot
                    // 3 uses InputSlotACard + 3.
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(StateVariableIDs.IORackControlSvIds.InputSlotACard + loop), InputSlotNamesSv[loop]);
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(StateVariableIDs.IORackControlSvIds.OutputSlotACard + loop), OutputSlotNamesSv[loop]);
                }

                // Each of these IDs is advanced once per socket, so socket n uses its block's
                // start ID plus n.
                StateVariableIDs.IORackControlSvIds AssignedOutputsSvId = StateVariableIDs.IORackControlSvIds.AssignedOutputsBlockStart;
                StateVariableIDs.IORackControlSvIds CustomNameOutputSvId = StateVariableIDs.IORackControlSvIds.CustomNameOutputSocketStart;
                StateVariableIDs.IORackControlSvIds SocketNameOutputSvId = StateVariableIDs.IORackControlSvIds.SocketNameOutputSocketStart;
                StateVariableIDs.IORackControlSvIds OutputSocketTypeSvId = StateVariableIDs.IORackControlSvIds.OutputSocketTypeStart;
                ushort InputCount = 1;/* used for extra idents on aux racks */

                for (ushort loop = 0; loop < NumberOfOutputs; loop++)
                {
                    switch((e_I_O_Racks)RackNum)// must be a cast as each rack type has the same base address
                    {
                        case e_I_O_Racks.ExternalRack1:
                            CustomNameOutputSv[loop] = new StateVarsString("Ext Out 1:" + (loop + 1));
                            SocketNameOutputSv[loop] = new StateVarsString("Ext Out 1:" + (loop + 1)); // initialise with a valid string
                            AssignedOutputsSv[loop] = new StateVarsBlock(new byte[] { (byte)loop });
                            OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.LineOut); // Default to line
                            break;
                        case e_I_O_Racks.ExternalRack2:
                            CustomNameOutputSv[loop] = new StateVarsString("Ext Out 2:" + (loop + 1));
                            SocketNameOutputSv[loop] = new StateVarsString("Ext Out 2:" + (loop + 1)); // initialise with a valid string
                            AssignedOutputsSv[loop] = new StateVarsBlock(new byte[] { (byte)(loop + 64) }); // For DSP numbering needs to be different and we always calculate down from here
                            OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.LineOut); // Default to line
                            break;
                        case e_I_O_Racks.LocalRack:
                            // Names start at entry 129 of the shared system table, so that table
                            // must hold at least 129 + NumberOfOutputs names.
                            CustomNameOutputSv[loop] = new StateVarsString(BaseObject.SystemOutPutSocketNames[loop+129]); // DALRIVIK System socket names
                            SocketNameOutputSv[loop] = new StateVarsString(BaseObject.SystemOutPutSocketNames[loop+129]); // initialise with a valid string
                            AssignedOutputsSv[loop] = new StateVarsBlock(new byte[] { (byte)loop });
                            //Sets the Audio Out AES from Meta to the correct nuber (With the Slots)
                            if (BaseObject.DALRIVIK_Consoletype == BaseObject.eDALRIVIK_ConsoleType.Galritra_7_MAC)
                            {
                                // On Galritra_7_MAC, sockets 32 to 39 are AES and 40 to 55 are line.
                                // On other consoles, 40 to 47 are AES and 48 to 55 are line. All
                                // other sockets are Invalid.
                                if(loop >= 32 && loop < 32 + 8)
                                    OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.RoAES);
                                else if(loop >= 32+8 && loop < 32+24)
                                    OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.LineOut);
                                else
                                    OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.Invalid);
                            }
                            else //DALRIVIK_6
                            {
                                if (loop >= 32 + 8 && loop < 32 + 8 * 2)
                                    OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.RoAES);
                                else if (loop >= 32+16 && loop < 32+24)
                                    OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.LineOut);
                                else
                                    OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.Invalid);
                            }
                            break;
                        case e_I_O_Racks.AesRack:
                            CustomNameOutputSv[loop] = new StateVarsString("To Waves " + (loop + 1));
                            SocketNameOutputSv[loop] = new StateVarsString("To Waves " + (loop + 1)); // initialise with a valid string
                            AssignedOutputsSv[loop] = new StateVarsBlock(new byte[] { (byte)loop });
                            OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.RoMadi);
                            break;
                        case e_I_O_Racks.FxRack:
                            // Sockets come in pairs: an even index is L, an odd index is R, and
                            // the pair number advances after R. Example: 0 gives To Fx 1L, 1 gives
                            // To Fx 1R, and 2 gives To Fx 2L.
                            if ((ushort)(loop & 0x0001) != 1)
                            {
                                CustomNameOutputSv[loop] = new StateVarsString(String.Format("To Fx {0}L", InputCount));
                                SocketNameOutputSv[loop] = new StateVarsString(String.Format("To Fx {0}L", InputCount)); // initialise with a valid string
                            }
                            else
                            {
                                CustomNameOutputSv[loop] = new StateVarsString(String.Format("To Fx {0}R", InputCount));
                                SocketNameOutputSv[loop] = new StateVarsString(String.Format("To Fx {0}R", InputCount)); // initialise with a valid string
                                InputCount++;
                            }

                            AssignedOutputsSv[loop] = new StateVarsBlock(new byte[] { (byte)loop });
                            OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.RoAuxOutput);
                            break;
                        case e_I_O_Racks.AuxRack:
                            String[] OutputNames = new[]{"Monitor L", "Monitor R", "Monitor W", " TalkBack", "Osc", "Phones L", "Phones R","Monitor 8"};

                            // OutputNames has 8 entries, so this case needs NumberOfOutputs to be
                            // at most 8.
                            CustomNameOutputSv[loop] = new StateVarsString(OutputNames[loop]);
                            SocketNameOutputSv[loop] = new StateVarsString(OutputNames[loop]); // initialise with a valid string
                            AssignedOutputsSv[loop] = new StateVarsBlock(new byte[] { (byte)loop });
                            // Of the aux outputs only 5 and 6, Phones L and R, are patchable. This
                            // overrides the active flags that were set from the rack size.
                            if (loop == 5 || loop == 6)
                            {
                                ActiveOutputArraySv.Data[loop] = 255; // Make it a usable socket
                            }
                            else
                            {
                                ActiveOutputArraySv.Data[loop] = 0; // Make it an unused non patchable socket
                            }
                            OutputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackOutputSocketTypes.Invalid);
                            break;
                        default:
                            System.Console.WriteLine("Error {0}", Name);
                            break;
                    }

                    // Every AssignedOutputs ID gets the same handler, which works out the socket
                    // from the ID.
                    SvFunctionMap[AssignedOutputsSvId] = AssignMapOutputsFunction;
                    SvMap.Add(AssignedOutputsSvId++, AssignedOutputsSv[loop]);
                    SvMap.Add(CustomNameOutputSvId++, CustomNameOutputSv[loop]);
                    SvMap.Add(SocketNameOutputSvId++, SocketNameOutputSv[loop]);
                    SvMap.Add(OutputSocketTypeSvId++, OutputSocketTypeSv[loop]);
                }
                
                StateVariableIDs.IORackControlSvIds CustomNameInputSvId = StateVariableIDs.IORackControlSvIds.CustomNameInputSocketStart;
                StateVariableIDs.IORackControlSvIds SocketNameInputSvId = StateVariableIDs.IORackControlSvIds.SocketNameInputSocketStart;
                StateVariableIDs.IORackControlSvIds MicGainSvId = StateVariableIDs.IORackControlSvIds.InputMicGain1;
                StateVariableIDs.IORackControlSvIds PhantomPowerSvId = StateVariableIDs.IORackControlSvIds.InputPhantomPower1;
                StateVariableIDs.IORackControlSvIds MicLineSwitchSvId = StateVariableIDs.IORackControlSvIds.InputMicLineSwitch1;

                InputCount = 1; /*used for extra lable idents on aux racks*/

                // Create the input sockets for the Micx4 rack
                for (ushort loop = 0; loop < NumberOfInputs; loop++)
                {
                    switch ((e_I_O_Racks)RackNum)// must be a cast as each rack type has the same base address
                    {
                        case e_I_O_Racks.ExternalRack1:
                            CustomNameInputSv[loop] = new StateVarsString("Ext In 1:" + (loop + 1));
                            SocketNameInputSv[loop] = new StateVarsString("Ext In 1:" + (loop + 1));
                            InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.MicIn); // set the value to a valid value or it will fail
                            MicGainSv[loop] = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV);
                            PhantomPowerSv[loop] = new StateVarsSwitch(Switch_OFF, ReSettableSV);
                            MicLineSwitchSv[loop] = new StateVarsSwitch(Switch_OFF, ReSettableSV);
                            GainDriver[loop] = new InputMicGainDriver(2, 4, loop); // convert to a 4 byte array value
                            Phantomdriver[loop] = new Input48vDriver(2, 4, loop); // convert to a 4 byte array value
                            LineDriver[loop] = new InputPadDriver(2, 4, loop); // convert to a 4 byte array value
                            // Only ExternalRack1 initialises the offset and reference here. Other
                            // racks start at the float default of 0.
                            MicGainOffset[loop] = DspDriver.Zero_dBs;
                            MicGainRef[loop] = DspDriver.Zero_dBs;

                            // Mic SVs exist only for the external and local racks. Other rack
                            // kinds leave MicGainSv, PhantomPowerSv and MicLineSwitchSv null,
                            // which is why the getters and handlers check for null.
                            SvMap.Add(MicGainSvId, MicGainSv[loop]);
                            SvFunctionMap[MicGainSvId++] = MicGainFunction;

                            SvMap.Add(PhantomPowerSvId, PhantomPowerSv[loop]);
                            SvFunctionMap[PhantomPowerSvId++] = PhantomPowerFunction;

                            SvMap.Add(MicLineSwitchSvId, MicLineSwitchSv[loop]);
                            SvFunctionMap[MicLineSwitchSvId++] = MicLineSwitchFunction;
                            break;
                        case e_I_O_Racks.ExternalRack2:
                            CustomNameInputSv[loop] = new StateVarsString("Ext In 2:" + (loop + 1));
                            SocketNameInputSv[loop] = new StateVarsString("Ext In 2:" + (loop + 1));
                            InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.MicIn); // set the value to a valid value or it will fail
                            MicGainSv[loop] = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV);
                            PhantomPowerSv[loop] = new StateVarsSwitch(Switch_OFF, ReSettableSV);
                            MicLineSwitchSv[loop] = new StateVarsSwitch(Switch_OFF, ReSettableSV);
                            GainDriver[loop] = new InputMicGainDriver(3, 4, loop); // convert to a 4 byte array value
                            Phantomdriver[loop] = new Input48vDriver(3, 4, loop); // convert to a 4 byte array value
                            LineDriver[loop] = new InputPadDriver(3, 4, loop); // convert to a 4 byte array value

                            SvMap.Add(MicGainSvId, MicGainSv[loop]);
                            SvFunctionMap[MicGainSvId++] = MicGainFunction;

                            SvMap.Add(PhantomPowerSvId, PhantomPowerSv[loop]);
                            SvFunctionMap[PhantomPowerSvId++] = PhantomPowerFunction;

                            SvMap.Add(MicLineSwitchSvId, MicLineSwitchSv[loop]);
                            SvFunctionMap[MicLineSwitchSvId++] = MicLineSwitchFunction;
                            break;

                        case e_I_O_Racks.LocalRack:
                            CustomNameInputSv[loop] = new StateVarsString(BaseObject.SystemInputSocketNames[loop + 129]); // DALRIVIK System socket names;
                            SocketNameInputSv[loop] = new StateVarsString(BaseObject.SystemInputSocketNames[loop + 129]); 
                            // The local rack's mic SVs are created without ReSettableSV, unlike
                            // the external racks.
                            MicGainSv[loop] = new StateVarsGain(DspDriver.Zero_dBs); 
                            PhantomPowerSv[loop] = new StateVarsSwitch(Switch_OFF); 
                            MicLineSwitchSv[loop] = new StateVarsSwitch(Switch_OFF);
                            SvMap.Add(MicGainSvId, MicGainSv[loop]);
                            SvFunctionMap[MicGainSvId++] = MicGainFunction;

                            SvMap.Add(PhantomPowerSvId, PhantomPowerSv[loop]);
                            SvFunctionMap[PhantomPowerSvId++] = PhantomPowerFunction;

                            SvMap.Add(MicLineSwitchSvId, MicLineSwitchSv[loop]);
                            SvFunctionMap[MicLineSwitchSvId++] = MicLineSwitchFunction;

                            //Sets up the 56 system socket Inputs
                            if (BaseObject.DALRIVIK_Consoletype == BaseObject.eDALRIVIK_ConsoleType.Galritra_7_MAC)
                            {
                                if (loop >= 32 && loop < 32 + 8)
                                {
                                    //Aes In
                                    InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.RiAES); // set the value to a valid value or it will fail
                                    GainDriver[loop] = new GenericIO_Driver();
                                    Phantomdriver[loop] = new GenericIO_Driver();
                                    LineDriver[loop] = new GenericIO_Driver();
                                }
                                else if (loop >= 32 + 8 && loop < 32+24)
                                {
                                    //Local Mic To
                                    InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.MicIn); // set the value to a valid value or it will fail
                                    // Example for sockets 40 to 47: loop 40 gives SocketNo 0 and
                                    // PortNumber 1 + 2 = 3, and loop 47 gives SocketNo 7 on port
                                    // 3. For sockets 48 to 55: loop 48 gives SocketNo 0 and
                                    // PortNumber 2 - 1 = 1, and loop 55 gives SocketNo 7 on port
                                    // 1.
                                    byte SocketNo = (byte)((loop - 32));
                                    byte PortNumber = (byte)(loop - 32);
                                    PortNumber /= 8;
                                    SocketNo -= (byte)(8 * PortNumber);
                                    if (loop >= 32 + 8 && loop < 32 + 16)
                                        PortNumber += 2;
                                    else if (loop >= 32 + 16 && loop < 32 + 24)
                                        PortNumber--;

                                    GainDriver[loop] = new InputMicGainLocalDriver(PortNumber, SocketNo); // convert to a 4 byte array value
                                    Phantomdriver[loop] = new Input48vLocalDriver(PortNumber, SocketNo); // convert to a 4 byte array value
                                    LineDriver[loop] = new InputPadLocalDriver(PortNumber, SocketNo); // convert to a 4 byte array value
                                }
                                else
                                {
                                    //Dante To
                                    InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.RiNull); // set the value to a valid value or it will fail
                                    GainDriver[loop] = new GenericIO_Driver();
                                    Phantomdriver[loop] = new GenericIO_Driver();
                                    LineDriver[loop] = new GenericIO_Driver();
                                }

                            }
                            else
                            {
                                // add Dante (40 - 47)
                                if (loop >= 40 && loop < 40 + 8)
                                {
                                    InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.RiAES); // set the value to a valid value or it will fail
                                    GainDriver[loop] = new GenericIO_Driver();
                                    Phantomdriver[loop] = new GenericIO_Driver();
                                    LineDriver[loop] = new GenericIO_Driver();

                                }
                                else if (loop >= 40 + 8 && loop < 40 + 8*2) // add Local Mic (48 - 55)
                                {
                                    InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.MicIn); // set the value to a valid value or it will fail
                                    // Example: loop 48 gives SocketNo 0 and PortNumber 1, and loop
                                    // 55 gives SocketNo 7 and PortNumber 1. All eight local mics
                                    // use port 1.
                                    byte SocketNo = (byte)((loop - 40));
                                    byte PortNumber = (byte)(loop - 40);
                                    PortNumber /= 8;
                                    SocketNo -= (byte)(8 * PortNumber);

                                    GainDriver[loop] = new InputMicGainLocalDriver(PortNumber, SocketNo); // convert to a 4 byte array value
                                    Phantomdriver[loop] = new Input48vLocalDriver(PortNumber, SocketNo); // convert to a 4 byte array value
                                    LineDriver[loop] = new InputPadLocalDriver(PortNumber, SocketNo); // convert to a 4 byte array value
                                }
                                else // add the other 32
                                {
                                    InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.RiNull); // set the value to a valid value or it will fail
                                    GainDriver[loop] = new GenericIO_Driver();
                                    Phantomdriver[loop] = new GenericIO_Driver();
                                    LineDriver[loop] = new GenericIO_Driver();
                                }
                            }
                            break;
                        case e_I_O_Racks.AesRack:
                            CustomNameInputSv[loop] = new StateVarsString("From Waves " + (loop + 1));
                            SocketNameInputSv[loop] = new StateVarsString("From Waves " + (loop + 1));
                            InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.RiWaves); // set the value to a valid value or it will fail
                            GainDriver[loop] = new GenericIO_Driver();
                            Phantomdriver[loop] = new GenericIO_Driver();
                            LineDriver[loop] = new GenericIO_Driver();

                            break;
                        case e_I_O_Racks.FxRack:
                            if ((ushort)(loop & 0x0001) != 1)
                            {
                                CustomNameInputSv[loop] = new StateVarsString(String.Format("From Fx {0}L", InputCount));
                                SocketNameInputSv[loop] = new StateVarsString(String.Format("From Fx {0}L", InputCount)); 
                            }
                            else
                            {
                                CustomNameInputSv[loop] = new StateVarsString(String.Format("From Fx {0}R", InputCount));
                                SocketNameInputSv[loop] = new StateVarsString(String.Format("From Fx {0}R", InputCount));
                                InputCount++;
                            }
                            InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypes.RoAuxOutput); // set the value to a valid value or it will fail

                            GainDriver[loop] = new GenericIO_Driver();
                            Phantomdriver[loop] = new GenericIO_Driver();
                            LineDriver[loop] = new GenericIO_Driver();
                            break;

                        case e_I_O_Racks.AuxRack:
                            String[] InputNames = new[] { "OSC 100Hz", "OSC 1kHz", "Noise Gen", "TB Mic", "TalkBack In", "Monitor L", "Monitor R", "Monitor W", "Talk back", "Osc", "Phones L", "Phones R", "Monitor 8" };
                            // The type table has 8 entries, so this case is limited to 8 inputs.
                            RackInputSocketTypes[] RackInputSocketTypesArray = new[] { RackInputSocketTypes.Invalid, RackInputSocketTypes.Invalid, RackInputSocketTypes.Invalid, RackInputSocketTypes.LineIn, RackInputSocketTypes.LineIn, RackInputSocketTypes.RoAuxOutput, RackInputSocketTypes.RoAuxOutput, RackInputSocketTypes.RoAuxOutput};
                            CustomNameInputSv[loop] = new StateVarsString(InputNames[loop]);
                            SocketNameInputSv[loop] = new StateVarsString(InputNames[loop]);
                            InputSocketTypeSv[loop] = new StateVarsSwitch((byte)RackInputSocketTypesArray[loop]); // set the value to a valid value or it will fail
                            GainDriver[loop] = new GenericIO_Driver();
                            Phantomdriver[loop] = new GenericIO_Driver();
                            LineDriver[loop] = new GenericIO_Driver();
                            break;

                        default:
                            System.Console.WriteLine("Error {0}", Name);
                            break;
                    }

                    // Name SVs are registered for every socket of every rack kind, unlike the mic
                    // SVs.
                    SvMap.Add(CustomNameInputSvId++, CustomNameInputSv[loop]);
                    SvMap.Add(SocketNameInputSvId++, SocketNameInputSv[loop]);
                }


                // Set up the rack driver and the slot names
                if (TypeOfRack == eRackType.AR_DALRIVIK7_SpecialtyRack_Spain)
                {
                    // The two specialty rack types and the AES rack use LocalRackDspDriver; every
                    // other type uses RackDspDriver.
                    Rackdriver = new LocalRackDspDriver(RackNum);
                    InputSlotNamesSv[0].Data = ""; // used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[1].Data = ""; //used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[2].Data = "AES/EBU";
                    InputSlotNamesSv[3].Data = "MiC XLR"; // on Meta printed for now
                    InputSlotNamesSv[4].Data = "MiC XLR"; // on Meta printed for now
                    InputSlotNamesSv[5].Data = ""; // used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[6].Data = ""; // used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[7].Data = ""; // used to create blank slots between 2 live slot usually

                    OutputSlotNamesSv[0].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[1].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[2].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[3].Data = "AES/EBU";
                    OutputSlotNamesSv[4].Data = "Line XLR"; // on Meta printed for now
                    OutputSlotNamesSv[5].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[6].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[7].Data = ""; // used to create blank slots between 2 live slot usually
                }
                else if (TypeOfRack == eRackType.AR_DALRIVIK7_SpecialtyRack)
                {
                    Rackdriver = new LocalRackDspDriver(RackNum);
                    InputSlotNamesSv[0].Data = ""; // used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[1].Data = ""; //used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[2].Data = ""; // used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[3].Data = "AES/EBU"; // on Meta printed for now
                    InputSlotNamesSv[4].Data = "MiC XLR"; // on Meta printed for now
                    InputSlotNamesSv[5].Data = ""; // used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[6].Data = ""; // used to create blank slots between 2 live slot usually
                    InputSlotNamesSv[7].Data = ""; // used to create blank slots between 2 live slot usually

                    OutputSlotNamesSv[0].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[1].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[2].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[3].Data = "AES/EBU";
                    OutputSlotNamesSv[4].Data = "Line XLR"; // on Meta printed for now
                    OutputSlotNamesSv[5].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[6].Data = ""; // used to create blank slots between 2 live slot usually
                    OutputSlotNamesSv[7].Data = ""; // used to create blank slots between 2 live slot usually
                }
                else if (TypeOfRack == eRackType.DALRIVIK_AesRack)
                {
                    Rackdriver = new LocalRackDspDriver(RackNum);
                    for (ushort loop = 0; loop < 8; loop++)
                            {
                                InputSlotNamesSv[loop].Data = "Loc I/P";
                                OutputSlotNamesSv[loop].Data = "Loc O/P";
                            }

                }
                else // the 64 racks
                {
                    Rackdriver = new RackDspDriver(RackNum);
                        
                        for (ushort loop = 0; loop < 8; loop++)
                        {
                            switch((e_I_O_Racks)RackNum)// must be a cast as each rack type has the same base address
                            {
                                case e_I_O_Racks.ExternalRack1:
                                    InputSlotNamesSv[loop].Data = "Inputs"; // Default text for 64x64
                                    OutputSlotNamesSv[loop].Data = "Outputs";// Default text for 64x64

                                    break;
                                case e_I_O_Racks.ExternalRack2:
                                    InputSlotNamesSv[loop].Data = "Inputs"; // Default text for 64x64
                                    OutputSlotNamesSv[loop].Data = "Outputs";// Default text for 64x64

                                    break;

                                case e_I_O_Racks.LocalRack:
                                    InputSlotNamesSv[loop].Data = "Loc I/P";
                                    OutputSlotNamesSv[loop].Data = "Loc O/P";
                                    break;

                                case e_I_O_Racks.AesRack:
                                    InputSlotNamesSv[loop].Data = "Inputs"; // Default text for 64x64
                                    OutputSlotNamesSv[loop].Data = "Outputs";// Default text for 64x64

                                    break;

                                case e_I_O_Racks.FxRack:
                                    InputSlotNamesSv[loop].Data = "Inputs"; // Default text for 64x64
                                    OutputSlotNamesSv[loop].Data = "Outputs";// Default text for 64x64

                                    break;
                                case e_I_O_Racks.AuxRack:
                                    InputSlotNamesSv[loop].Data = "Inputs"; // Default text for 64x64
                                    OutputSlotNamesSv[loop].Data = "Outputs";// Default text for 64x64
                                    
                                    break;
                                default:
                                    System.Console.WriteLine("Error {0}", Name);
                                    break;
                            }
                        }
                }

                for (int loop = 0; loop < NumberOfOutputs; loop++)
                {
                    OuputMuteSv[loop] = new StateVarsSwitch(); // Outputs to be muted in the event of a loss of signal
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(StateVariableIDs.IORackControlSvIds.OutputMute1 + loop), OuputMuteSv[loop]);

                    // Mapping starts as the identity, so output n is routed from n.
                    OuputMappingSv[loop] = new StateVarsSwitch((byte)loop); // Output mapping, defaults to the same output
                    SvMap.Add((StateVariableIDs.IORackControlSvIds)(StateVariableIDs.IORackControlSvIds.OutputMapping1 + loop), OuputMappingSv[loop]);
                    SvFunctionMap[(StateVariableIDs.IORackControlSvIds)(StateVariableIDs.IORackControlSvIds.OutputMapping1 + (ushort)loop)] = MapOutputsFunction;
                }

                // Runs after every SvMap.Add so that each SV gets this rack as Parent. An SV added
                // after this loop would not get one.
                foreach (KeyValuePair<StateVariableIDs.IORackControlSvIds, StateVars> KeySv in SvMap)
                {
                    KeySv.Value.Parent = this;
                }

                SvFunctionMap[StateVariableIDs.IORackControlSvIds.AllOutputMute] = AllOutputFunction;

            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dm">The current device manager</param>
        public IORackControl(DeviceManager dm) : base(dm)
        {
        }

        /// <summary>
        /// This method is used at rack build time only
        /// </summary>
        /// <param name="socketNo"></param>
        /// <param name="name"></param>
        public void SetCustomInputSocketName(int socketNo, String name)
        {
            // Only the upper bound is checked. Entries at or past the constructor's NumberOfInputs
            // were never created, so socketNo must be below that count.
            if(socketNo < CustomNameInputSv.Length)
            {
                CustomNameInputSv[socketNo].Data = name;
                CustomNameInputSv[socketNo].NotifySubscriber();
            }
        }

        /// <summary>
        /// This method is used at rack build time only
        /// </summary>
        /// <param name="socketNo"></param>
        /// <param name="name"></param>
        public void SetCustomOutputSocketName(int socketNo, String name)
        {
            // Same rule as the input version: socketNo must be below the NumberOfOutputs used at
            // construction.
            if (socketNo < CustomNameOutputSv.Length)
            {
                CustomNameOutputSv[socketNo].Data = name;
                CustomNameOutputSv[socketNo].NotifySubscriber();
            }
        }

        /// <summary>
        /// This is the message handler for messages that are sent from the
        /// surface via TCpip that need to contol the device.
        /// The message is of a inherrited type that can be either 
        /// data, Audio patch, Event or Parameter type messages
        /// Data means that this Sv ID this SV can be settable or has a large data block
        /// Parameters sv messages are for SV values that cant be changed. Two senarios can occur,
        /// the first is when the surface closes down it retains its own copy of these SVs,
        /// the second is when we need a temporary SV to use in the snapshot dialog and wish to
        /// set this value rather than loading the one of disk.
        /// </summary>
        /// <param name="message">Inherrited message type. Data,Parameter,Event or Patch</param>
        /// <returns>Returns the status of the message. This isn't used at present and is always zero</returns>
        public override ushort EntryPointMessage(Message message)
        {
            ushort RetVal = 0;

            try
            {
                    switch (message.MessageType)
                    {
                        case Message.eMsgType.Data: // used to use the rack
                            Msg = (DataMsg)message;
                            RetVal = Msg.SvParamID;
                            // MsgAutoFlag is set only here, so every handler reads the automation
                            // flag of the most recent Data message.
                            MsgAutoFlag = Msg.AutomationFlag;

                            StateVars Sv;
                            // TryGetValue leaves Sv null for an ID this rack never registered. If
                            // no handler exists either, the NotifySubscriber call below throws and
                            // the catch reports it.
                            SvMap.TryGetValue((StateVariableIDs.IORackControlSvIds)RetVal, out Sv);

                            // Used for routing messages
                            CommandHandler theAction;

                            // check for output assignment change here as we need to store the socket datas before we decode the message
                            if(RetVal >= 218 &&  RetVal <= 218 + 63) // 218 start
                            {
                                // IDs 218 to 281 select entries 0 to 63 of AssignedOutputsSv, and
                                // AssignMapOutputsFunction subtracts the same 218. Only Data
                                // messages take this copy; the Parameter path does not.
                                ushort TempVal = (ushort)(RetVal - 218); // base line ID
                                SavedSocketData = AssignedOutputsSv[TempVal].Data;
                            }

                            this.DecodeMessage(Msg, Sv);
                            // When a handler is registered it replaces the plain notification, so
                            // the handler has to notify its own SVs. Handlers receive the raw ID
                            // and work out the socket index from it.
                            SvFunctionMap.TryGetValue((StateVariableIDs.IORackControlSvIds)RetVal, out theAction);
                            if (theAction != null)
                            {
                                theAction(RetVal);
                            }
                            else
                            {
                                Sv.NotifySubscriber();
                            }
                            break;

                        case Message.eMsgType.Parameter: // used to save the rack
                            DataMsg dm = (DataMsg)message;
                            RetVal = dm.SvParamID;
                            StateVars dataSv;
                            SvMap.TryGetValue((StateVariableIDs.IORackControlSvIds)RetVal, out dataSv);

                            this.DecodeMessage(dm, dataSv);
                            // Used for rounting messages
                            CommandHandler theAction2;
                            SvFunctionMap.TryGetValue((StateVariableIDs.IORackControlSvIds)RetVal, out theAction2);
                            if (theAction2 != null)
                            {
                                theAction2(RetVal);
                            }
                            else
                            {
                                dataSv.NotifySubscriber();
                            }
                            break;

                        case Message.eMsgType.LinkAudioPatch: // used to Link object states together
                            BulkAudioSubscriptionMsg bm = (BulkAudioSubscriptionMsg)message;

                            foreach (SingleAudioLink singleLink in bm.BulkMessage)
                            {
                                StateVars bulsv;
                                bulsv = this.getSV(singleLink.AudioSubscriberSvID);
                                bulsv?.SubscribeTo(singleLink.SurfaceSubscriberSvID, // '?' used as incase it is null don't update dependent
                                                singleLink.SurfaceSubscriberHandle,
                                                bm.SourceServerID,
                                                true);
                            }
                        break;

                        case Message.eMsgType.UnLinkAudioPatch: // used to Link object states together
                            BulkAudioUnSubscriptionMsg udm = (BulkAudioUnSubscriptionMsg)message;

                            foreach (SingleAudioLink singleLink in udm.BulkMessage)
                            {
                                StateVars bulsv;
                                bulsv = this.getSV(singleLink.AudioSubscriberSvID);
                                bulsv?.UnSubscribe(singleLink.SurfaceSubscriberSvID,
                                                singleLink.SurfaceSubscriberHandle,
                                                udm.SourceServerID);
                            }
                            break;

                        default:
                            // Incase we have a message we don't know what to with
                            // Just pass it upto the base object eg events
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
        /// Gets a state variable object based on the SV id of the state variable
        /// </summary>
        /// <param name="SvNumber">State variable SVID</param>
        /// <returns>A valid state variable or a null value if no valid SVid is found</returns>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars RetSv;
            SvMap.TryGetValue((StateVariableIDs.IORackControlSvIds)SvNumber, out RetSv);

            return RetSv;
        }

        /// <summary>
        /// This method is called after the EDS has recieved the complete state variable list from the dsp core
        /// at start-up. This means that all defaults have been restored. We can command these values to the Audio Dsp card etc
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {

                // Output all buttons
                for (int loop = 0; loop < NumberOfOutputs; loop++)
                {

                    // Output all buttons
                    Rackdriver.OutputMuteStatus(loop, OuputMuteSv[loop].Data);
                }
        }

        /// <summary>
        /// This method is to be used by the Audio Clasess to find out the typed an object was patched into this rack
        /// </summary>
        /// <param name="Patch">The output socket number</param>
        /// <returns>The object socket type eg input, Output, Line Mic etc</returns>
        public RackOutputSocketTypes OutputType(ushort Patch, out String RealName, out String CustomName)
        {
            // The bound is the type array, whose length is NumberOfOutputs as it was at
            // construction. Any index past it gets the unassigned name and Invalid.
            if (Patch < OutputSocketTypeSv.Length)
            {
                RealName = SocketNameOutputSv[Patch].Data;
                CustomName = CustomNameOutputSv[Patch].Data;
                return (RackOutputSocketTypes)OutputSocketTypeSv[Patch].Data;
            }
            else // just to make sure that we return to a valid value
            {
                RealName = BaseObject.UnAssignedSystemSocketName;
                CustomName = BaseObject.UnAssignedSystemSocketName;
                return RackOutputSocketTypes.Invalid;
            }
        }

        /// <summary>
        /// This method is to be used by the Audio Clasess to find out the typed an object was patched into this rack
        /// </summary>
        /// <param name="Patch">The input socket number</param>
        /// <returns>The object socket type eg input, Output, Line Mic etc</returns>
        public RackInputSocketTypes InputType(ushort Patch, out String RealName, out String CustomName)
        {
            // The bound is the input type array. Any index past it gets the unassigned name and
            // RiNull.
            if (Patch < InputSocketTypeSv.Length)
            {
                RealName = SocketNameInputSv[Patch].Data;
                CustomName = CustomNameInputSv[Patch].Data;
                return (RackInputSocketTypes)InputSocketTypeSv[Patch].Data;
            }
            else // just to make sure that we return to a valid value
            {
                RealName = BaseObject.UnAssignedSystemSocketName;
                CustomName = BaseObject.UnAssignedSystemSocketName;
                return RackInputSocketTypes.RiNull;
            }
            
        }

        /// <summary>
        /// This function is to map out the state variable array into local switch variables
        /// </summary>
        /// <param name="SvID">ID = Parameter/Data Id, the sum Id of all the parameters/Data is used to route
        /// messages in the client server environment</param>
        private void MapOutputsFunction(ushort SvID)
        {
            // 154 must equal the ID registered as OutputMapping1 in the constructor, so that SvNo
            // is the same loop index that was used to create OuputMappingSv. SvNo also indexes the
            // driver's OutputSocketDriver array.
            ushort SvNo = (ushort)(SvID - 154);
            Rackdriver.OutputSocketDriver[SvNo].PacketAddrProperty = SvNo;
            Rackdriver.OutputSocketDriver[SvNo].PacketDataProperty = OuputMappingSv[SvNo].Data;
            Rackdriver.OutputSocketDriver[SvNo].UpdateFpga();

        }

        /// <summary>
        /// This is used to switch all the crosspoints off when a recall is occuring
        /// </summary>
        public void RefreshOutputMapping()
        {
            // we will switch them all off the will all be switched back on after the recall
            for (ushort loop = 0; loop < Rackdriver.OutputSocketDriver.Length; loop++)
            {
                // Each output is addressed by its own index and given 0xff, which switches it off.
                Rackdriver.OutputSocketDriver[loop].PacketAddrProperty = loop;
                Rackdriver.OutputSocketDriver[loop].PacketDataProperty = 0xff;
                Rackdriver.OutputSocketDriver[loop].UpdateFpga();

            }
        }

        /// <summary>
        /// This function is to map out the state variable array into local switch variables
        /// </summary>
        /// <param name="SvID">ID = Parameter/Data Id, the sum Id of all the parameters/Data is used to route
        /// messages in the client server environment</param>
        private void AssignMapOutputsFunction(ushort SvID)
        {
            // Subtracting 218 turns the message ID into the output index. EntryPointMessage uses
            // the same base when it saves the old block, so the two offsets must always change
            // together. IDs 218 to 281 give indexes 0 to 63.
            ushort SvNo = (ushort)(SvID - 218);

            // sets up the pointers such as Dante to switch off and then on
            byte[] OutPutArary = AssignedOutputsSv[SvNo].Data;
            ushort SocketData;
            // On rack number 3 the crosspoint source is offset by 64, so output 5 is written as
            // 69. Every other rack uses the output index unchanged.
            if (RackNumberSv.Data == 3)
            {
                SocketData = (ushort)(SvNo + 64);
            }
            else
            {
                SocketData = SvNo;
            }
            // Subscribers are told about the new block before any crosspoint is programmed.
            AssignedOutputsSv[SvNo].NotifySubscriber();
            /*
            * Only switch off socket crosspoints that have changed
            * This is due to the amount of time it takes to program a single crosspoint
            * and having to program every crosspoint when only one or two changed yielded a patching
            * time of 5 secs
            *This wasn't acceptable after the remap revisions were made
            *From around 2mins for an major remap to 5 seconds using this update
            * The new code works as follows
            * Save the socket number or numbers on last patch into a temp buffer
            * Compare this against the new socket or socket array
            * if the sizeof the arrays are the same compare the values for new
            * [12],[13]=[12],[8] then clear the crosspoint for socket [13]
            *
            */

            KeepList.Clear();
            KillList.Clear();
            NewList.Clear();
            byte SocketNumber;
            bool FoundFlag = false;
            bool IsInNewList;

            // SavedSocketData is the block EntryPointMessage captured before decoding, so this
            // compares the previous assignment with the new one now in AssignedOutputsSv. A first
            // byte of 0xff marks an output that had no sockets, and that case goes straight to the
            // add-only path further down. Both arrays must hold at least one byte, because element
            // 0 is read without a length check.
            if (SavedSocketData[0] != 0xff) // if the socket was used before otherwise not as we would crash in some circumstances
            {

                // When the old assignment is at least as long as the new one, this branch writes
                // removals first. Each saved address that is missing from the new block goes on
                // KillList and is given 0xff, which switches that crosspoint off. Each new address
                // missing from the saved block is then set. Example: saved
                // {12, 13} against new {12, 8} keeps 12, clears 13, sets 8 and then returns.
                if (SavedSocketData.Length >= OutPutArary.Length)
                {
                    // find what is to be kept  as we keep looping around  we are added all the same values until we EOF
                    for (ushort SavedLoop = 0; SavedLoop < SavedSocketData.Length; SavedLoop++)
                    {
                        SocketNumber = SavedSocketData[SavedLoop];
                        FoundFlag = false;
                        for (ushort NewLoop = 0; NewLoop < OutPutArary.Length; NewLoop++)
                        {
                            if (OutPutArary[NewLoop] == SocketNumber)
                            {
                                KeepList.Add(SocketNumber);
                                FoundFlag = true;
                                break;
                            }
                        }

                        //If we are here we haven't found a match put the item on the KillList
                        if (FoundFlag == false)
                        {
                            // Add item to kill list
                            KillList.Add(SocketNumber);
                        }
                    }

                    // kill items 
                    if (KillList.Count > 0)
                    {
                        for (ushort loop = 0; loop < KillList.Count; loop++)
                        {
                            Rackdriver.OutputSocketDriver[SvNo].PacketAddrProperty = KillList[loop];
                            Rackdriver.OutputSocketDriver[SvNo].PacketDataProperty = 0xff;
                            Rackdriver.OutputSocketDriver[SvNo].UpdateFpga();
                        }
                    }
                    // add new items
                    for (ushort NewLoop = 0; NewLoop < OutPutArary.Length; NewLoop++)
                    {
                        if ((OutPutArary[NewLoop] != 0xff) && !SavedSocketData.Contains(OutPutArary[NewLoop]))
                        {
                            Rackdriver.OutputSocketDriver[SvNo].PacketAddrProperty = OutPutArary[NewLoop];
                            Rackdriver.OutputSocketDriver[SvNo].PacketDataProperty = SocketData;
                            Rackdriver.OutputSocketDriver[SvNo].UpdateFpga();
                        }
                    }
                    return;
                }
                else // If the new text is longer than the old text then the checking methiod will always claim there is more killl than known items so follow this path
                {
                    // Copy all the new items to the keep items

                    // and all the old ones to the kill list
                    for (ushort NewLoop = 0; NewLoop < OutPutArary.Length; NewLoop++)
                    {
                        // Every new address starts out on both lists. The loop further down takes
                        // each of them off KillList again, so afterwards KillList holds only saved
                        // addresses that are absent from the new block.
                        KeepList.Add(OutPutArary[NewLoop]);
                        KillList.Add(OutPutArary[NewLoop]);
                    }

                    // find the items not used in the new socket assignment
                    for (ushort SavedLoop = 0; SavedLoop < SavedSocketData.Length; SavedLoop++)
                    {
                        IsInNewList = false;
                        for (ushort NewLoop = 0; NewLoop < OutPutArary.Length; NewLoop++)
                        {
                            if (SavedSocketData[SavedLoop] == OutPutArary[NewLoop])
                            {
                                IsInNewList = true;
                            }
                        }
                        // all the old ones to the kill list
                        if (!IsInNewList)
                        {
                            KillList.Add(SavedSocketData[SavedLoop]);
                        }
                    }


                    // finally find what were the new ones that need kills
                    for (ushort NewLoop = 0; NewLoop < OutPutArary.Length; NewLoop++)
                    {
                        // Both branches below add the address to NewList and drop one copy of it
                        // from KillList, so every new address is reprogrammed, including ones that
                        // were already set. List.Remove drops only the first match, but a
                        // duplicate in the new block was also added twice above, so the counts
                        // still balance. Example: saved {12} against new {12, 8} leaves KillList
                        // empty and writes both 12 and 8 with SocketData.
                        FoundFlag = false;
                        SocketNumber = OutPutArary[NewLoop];
                        ushort SavedLoop;
                        for (SavedLoop = 0; SavedLoop < SavedSocketData.Length; SavedLoop++)
                        {
                            if (SocketNumber == SavedSocketData[SavedLoop])
                            {
                                NewList.Add(SocketNumber);
                                KillList.Remove(SocketNumber);
                                FoundFlag = true;
                                break;
                            }
                        }

                        if (SavedLoop == SavedSocketData.Length)//if we checked all the items and haven't found it 
                        {
                            if (!FoundFlag)
                            {
                                NewList.Add(SocketNumber);
                                KillList.Remove(SocketNumber);
                            }
                        }
                    }
                    //Process all killed ones that are not in the new list
                    if (KillList.Count > 0)
                    {
                        // Clears are written before additions. After the loops above the two lists
                        // share no address, so nothing is switched on and then off again within
                        // one call.
                        for (ushort loop = 0; loop < KillList.Count; loop++)
                        {
                            Rackdriver.OutputSocketDriver[SvNo].PacketAddrProperty = KillList[loop];
                            Rackdriver.OutputSocketDriver[SvNo].PacketDataProperty = 0xff;
                            Rackdriver.OutputSocketDriver[SvNo].UpdateFpga();
                        }
                    }
                    // add new ones
                    if (NewList.Count > 0)
                    {
                        for (ushort loop = 0; loop < NewList.Count; loop++)
                        {
                            Rackdriver.OutputSocketDriver[SvNo].PacketAddrProperty = NewList[loop];
                            Rackdriver.OutputSocketDriver[SvNo].PacketDataProperty = SocketData;
                            Rackdriver.OutputSocketDriver[SvNo].UpdateFpga();
                        }
                    }
                    return;
                }
            }
            // No socket in use so just add the new ones
            if (OutPutArary[0] != 0xff) // check if its a valid socket otherwise we'll crash
            {
                for (ushort loop = 0; loop < OutPutArary.Length; loop++)
                {
                    Rackdriver.OutputSocketDriver[SvNo].PacketAddrProperty = OutPutArary[loop];
                    Rackdriver.OutputSocketDriver[SvNo].PacketDataProperty = SocketData;
                    Rackdriver.OutputSocketDriver[SvNo].UpdateFpga();

                }
            }
            else // not a valid output just switch off this output, used for preventing errors of IA not conected and source hid remapped 
            {
                Rackdriver.OutputSocketDriver[SvNo].PacketAddrProperty = SocketData;
                Rackdriver.OutputSocketDriver[SvNo].PacketDataProperty = 0xff;
                Rackdriver.OutputSocketDriver[SvNo].UpdateFpga();
            }

        }

        /// <summary>
        /// This function is to map out the state variable array into local switch variables
        /// </summary>
        /// <param name="SvID">ID = Parameter/Data Id, the sum Id of all the parameters/Data is used to route
        /// messages in the client server environment</param>
        private void AllOutputFunction(ushort SvID)
        {
            // The mute value written is the inverse of the switch: Data 0 sends 1 to every output,
            // and any other value sends 0. Input idents are cleared to 0 in both cases.
            if (AllOuputMuteSv.Data == 0)
            {
                for (int OutputLoop = 0; OutputLoop < BaseObject.NumberOfInputsPerRack; OutputLoop++)
                {
                    // Output all xpoints
                    Rackdriver.InputIdentStatus(OutputLoop, 0);
                }
                // Output all buttons
                for (int OutputLoop = 0; OutputLoop < NumberOfOutputs; OutputLoop++)
                {
                    Rackdriver.OutputMuteStatus(OutputLoop, 1);
                }
                return;
            }

            for (int OutputLoop = 0; OutputLoop < BaseObject.NumberOfInputsPerRack; OutputLoop++)
            {
                Rackdriver.InputIdentStatus(OutputLoop, 0);
            }

            for (int OutputLoop = 0; OutputLoop < NumberOfOutputs; OutputLoop++)
            {
                Rackdriver.OutputMuteStatus(OutputLoop, 0);
            }
        }

        /// <summary>
        /// use to decress the number of input objects (eg Source patches) that are sent into this rack
        /// </summary>
        /// <param name="InputNumber">The input socket number</param>
        /// <returns>0 = no more objects using this rack desk input socket</returns>
        public bool UnMarkUsedInput(ushort InputNumber)
        {
            // The count stops at 0. The method returns true whenever the count ends at 0,
            // including when it was already 0. InputNumber is not range-checked, so an index past
            // the array throws.
            bool RetVal = false;
            if (InputSocketUsedSv.Data[InputNumber] != 0)
            {
                InputSocketUsedSv.Data[InputNumber]--;
                InputSocketUsedSv.NotifySubscriber();
            }
            if (InputSocketUsedSv.Data[InputNumber] == 0)
            {
                RetVal = true;
            }
            return RetVal;
        }

        public bool TestUsableInputSocket(ushort InputNumber)
        {
            bool RetVal = false;
            // An out-of-range number reports false instead of throwing. Only 255 means available.
            if ((InputSocketAvailableSv.Data.Length > InputNumber) && (InputSocketAvailableSv.Data[InputNumber] == 255))
            {
            RetVal =  true;
            }
            return RetVal;
        }

        public bool TestUsableOutputSocket(ushort InputNumber)
        {
            bool RetVal = false;
            if ((OutputSocketAvailableSv.Data.Length > InputNumber) && (OutputSocketAvailableSv.Data[InputNumber] == 255))
            {
                RetVal = true;
            }
            return RetVal;
        }

        public void MarkUnavailableOutput(ushort InputNumber)
        {
            if (OutputSocketAvailableSv.Data.Length > InputNumber)
            {
                OutputSocketAvailableSv.Data[InputNumber] = 0; // make it unavailable
                OutputSocketAvailableSv.NotifySubscriber();
            }
        }

        public void MarkAvailableOutput(ushort InputNumber)
        {
            // The socket is made available again only when no object uses it; otherwise the call
            // does nothing.
            if ((OutputSocketAvailableSv.Data.Length > InputNumber) && (OutputSocketUsedSv.Data[InputNumber] == 0)) // Only if its not being used
            {
                OutputSocketAvailableSv.Data[InputNumber] = 255; // make it available
                OutputSocketAvailableSv.NotifySubscriber();
            }
        }

        public void MarkUnavailableInput(ushort InputNumber)
        {
             if (InputSocketAvailableSv.Data.Length > InputNumber)
             {
                InputSocketAvailableSv.Data[InputNumber] = 0; // make it unavailable
                InputSocketAvailableSv.NotifySubscriber();
             }
        }

        public void MarkAvailableInput(ushort InputNumber)
        {
            // Same rule as MarkAvailableOutput: the socket is restored to 255 only when its used
            // count is 0.
            if ((InputSocketAvailableSv.Data.Length > InputNumber) && (InputSocketUsedSv.Data[InputNumber] == 0)) // Only if its not being used
            {
                InputSocketAvailableSv.Data[InputNumber] = 255; // make it available
                InputSocketAvailableSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Used to inrement the number of input objects (eg Source patches) that are sent into this rack
        /// </summary>
        /// <param name="InputNumber">The input socket number</param>
        public void MarkUsedInput(ushort InputNumber) // add 1 to the number of object that use this input socket
        {
            // The count saturates at 255; further marks leave it at 255. InputNumber is not
            // range-checked.
            if (InputSocketUsedSv.Data[InputNumber] != 255)
            {
                InputSocketUsedSv.Data[InputNumber]++;
                InputSocketUsedSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Used to decrement the number of objects that use this output socket
        /// </summary>
        /// <param name="OutputNumber">The output socket number</param>
        public bool UnMarkUsedOutput(ushort OutputNumber) // remove 1 from the number of object that use this output socket
        {
            bool RetVal = false;
            if (OutputSocketUsedSv.Data[OutputNumber] != 0)
            {
                OutputSocketUsedSv.Data[OutputNumber]--;
                OutputSocketUsedSv.NotifySubscriber();
            }
            if (OutputSocketUsedSv.Data[OutputNumber] == 0)
            {
                RetVal = true;
            }
            return RetVal;

        }

        /// <summary>
        /// Used to inrement the number of objects that use this output socket
        /// </summary>
        /// <param name="OutputNumber">The output socket number</param>
        public void MarkUsedOutput(ushort OutputNumber) // add 1 to the number of object that use this output socket
        {
            // Saturates at 255 in the same way as MarkUsedInput.
            if (OutputSocketUsedSv.Data[OutputNumber] != 255)
            {
                OutputSocketUsedSv.Data[OutputNumber]++;
                OutputSocketUsedSv.NotifySubscriber();
            }
        }

        public bool TestUsedOutput(ushort OutputNumber)
        {
            bool RetVal;
            // Any non-zero count means the output is in use.
            if (OutputSocketUsedSv.Data[OutputNumber] != 0)
            {
                RetVal = true;
            }
            else
            {
                RetVal = false;
            }
            return RetVal;
        }

        /// <summary>
        /// CardNo selects one of the 8 slots. Slot n covers sockets n*8 to n*8+7 and takes the
        /// letter SlotNames[n]; for example, slot 2 covers sockets 16 to 23 and is suffixed C. Only
        /// the slot name is notified here; socket names, types and active flags changed by the
        /// helpers are not.
        /// </summary>
        public void SetInputCardTitle(eLocal_I_O_CardType CardType, ushort CardNo)
        {
            switch (CardType)
            {
                case eLocal_I_O_CardType.Blank_Slot:
                    SetInputCard_Blank_Slot(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_Dtype_8_Way:
                    SetInputCard_Dtype_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_Not_Fitted:
                    SetInputCard_Not_Fitted(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_Out_XLR_8_Way:
                    SetInputCard_Out_XLR_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_TRS_8_Way:
                    SetInputCard_TRS_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_XLR_4_Way:
                    SetInputCard_XLR_4_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Input_Card_Micx4_XLR4:
                    SetInputCard_Mic_IP_4_XLR(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_XLR_8_Way:
                    SetInputCard_XLR_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Input_Card_Mic_8_XLR:
                    SetInputCard_Mic_8_XLR(CardNo);
                    break;
                case eLocal_I_O_CardType.Input_Card_AES_8_XLR_DALRIVIK6:
                    SetInputCard_AES_IP_8_XLR_DALRIVIK6(CardNo);
                    break;
                case eLocal_I_O_CardType.Input_Card_MIC_8_XLR_DALRIVIK6:
                    SetInputCard_MIC_IP_8_XLR_DALRIVIK6(CardNo);
                    break;

                default:
                    InputSlotNamesSv[CardNo].Data = "F**k";
                    break;
            }

            InputSlotNamesSv[CardNo].NotifySubscriber();
        }

        private void SetInputCard_Blank_Slot(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "";
            ushort loop = (ushort)(CardNo * 8);
            // blank all the socket names
            for (int i = 0; i < 8; i++)
            {
                // Blank and not-fitted slots have the same effect: all eight sockets become RiNull
                // and inactive.
                InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.RiNull;
                ActiveInputArraySv.Data[loop + i] = 0;
            }
        }

        private void SetInputCard_Dtype_8_Way(ushort CardNo)
        {
            int CounterSecondAES = 1;
            InputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.RiAES;
                ActiveInputArraySv.Data[loop + i] = 255;

                // Sockets alternate L and R, and the pair counter advances after R. Slot A gives
                // AES 1LA, AES 1RA, AES 2LA and so on.
                if ((i & 0x01) == 0)
                {
                    CustomNameInputSv[loop + i].Data = String.Format("AES {0}L{1}", CounterSecondAES, SlotNames[CardNo]);
                }
                else
                {
                    CustomNameInputSv[loop + i].Data = String.Format("AES {0}R{1}", CounterSecondAES++, SlotNames[CardNo]);
                }
            }
        }

        private void SetInputCard_Not_Fitted(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "";
            ushort loop = (ushort)(CardNo * 8);

            // blank all the socket names
            for (int i = 0; i < 8; i++)
            {
                InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.RiNull;
                ActiveInputArraySv.Data[loop + i] = 0;
            }

        }

        private void SetInputCard_Out_XLR_8_Way(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "LineIn XLR";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.LineIn;
                ActiveInputArraySv.Data[loop + i] = 255;
                CustomNameInputSv[loop + i].Data = String.Format("Line In {0}{1}", i + 1, SlotNames[CardNo]);
            }

        }

        private void SetInputCard_TRS_8_Way(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "LineIn TRS";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.LineIn;
                ActiveInputArraySv.Data[loop + i] = 255;
                CustomNameInputSv[loop + i].Data = String.Format("Line In {0}{1}", i + 1, SlotNames[CardNo]);
            }

        }

        private void SetInputCard_XLR_4_Way(ushort CardNo)
        {
            int CounterSecondAES = 1;
            InputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                // Only the first four sockets of the slot are used; the other four become RiNull
                // and inactive.
                if (i < 4)
                {
                    InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.RiAES;
                    if ((i & 0x01) == 0)
                    {
                        CustomNameInputSv[loop + i].Data = String.Format("AES {0}L{1}", CounterSecondAES, SlotNames[CardNo]);
                    }
                    else
                    {
                        CustomNameInputSv[loop + i].Data = String.Format("AES {0}R{1}", CounterSecondAES++, SlotNames[CardNo]);
                    }

                    ActiveInputArraySv.Data[loop + i] = 255;
                }
                else
                {
                    ActiveInputArraySv.Data[loop + i] = 0;
                    InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.RiNull;
                }
            }
        }

        private void SetInputCard_Mic_IP_4_XLR(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "Mic In";
            ushort loop = (ushort)(CardNo * 8);

            for (int i = 0; i < 8; i++)
            {
                if (i < 4)
                {
                    InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.MicIn;
                    ActiveInputArraySv.Data[loop + i] = 255;

                    // Drivers are addressed by slot number and by position within the slot.
                    // Sockets 4 to 7 get no driver, so gain writes for them are logged and the
                    // calls made through the null-conditional operator skip them.
                    GainDriver[loop + i] = new InputMicGainLocalDriver((byte)CardNo, (byte)i); // convert to a 4 byte array value
                    Phantomdriver[loop + i] = new Input48vLocalDriver((byte)CardNo, (byte)i); // convert to a 4 byte array value
                    LineDriver[loop + i] = new InputPadLocalDriver((byte)CardNo, (byte)i); // convert to a 4 byte array value
                    CustomNameInputSv[loop + i].Data = String.Format("Mic {0}{1}", i + 1, SlotNames[CardNo]);
                }
                else
                {
                    ActiveInputArraySv.Data[loop + i] = 0;
                    InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.RiNull;
                    GainDriver[loop + i] = null;
                    Phantomdriver[loop + i] = null;
                    LineDriver[loop + i] = null;
                }
            }
        }

        private void SetInputCard_XLR_8_Way(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = AES;
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                InputSocketTypeSv[loop + i].Data = (byte)RackInputSocketTypes.RiAES;
                ActiveInputArraySv.Data[loop + i] = 255;
                CustomNameInputSv[loop + i].Data = String.Format("AES In {0}{1}", i + 1, SlotNames[CardNo]);

            }
        }

        private void SetInputCard_Mic_8_XLR(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "Mic-Line";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                // Socket types are left as they were; only the active flags and custom names
                // change.
                ActiveInputArraySv.Data[loop + i] = 255; // 255 = usable
                CustomNameInputSv[loop + i].Data = String.Format("Mic In {0}{1}", i + 1, SlotNames[CardNo]);
            }

        }

        private void SetInputCard_MIC_IP_8_XLR_DALRIVIK6(ushort CardNo)
        {
            InputSlotNamesSv[CardNo].Data = "Mic/Line";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                ActiveInputArraySv.Data[loop + i] = 255; // 255 = usable
                // On Galritra_7_MAC, numbering continues from socket 39: slot 5 gives Mic In 1 to 8
                // and slot 6 gives Mic In 9 to 16. Other consoles number every such card 1 to 8.
                if(BaseObject.DALRIVIK_Consoletype == BaseObject.eDALRIVIK_ConsoleType.Galritra_7_MAC)
                    CustomNameInputSv[loop+i].Data = String.Format("Mic In {0}", i+loop-39);
                else
                    CustomNameInputSv[loop + i].Data = String.Format("Mic In {0}", i + 1);
            }

        }

        private void SetInputCard_AES_IP_8_XLR_DALRIVIK6(ushort CardNo)
        {
            int CounterSecondAES = 1;
             InputSlotNamesSv[CardNo].Data = "AES/EBU";
             ushort loop = (ushort)(CardNo * 8);
             for (int i = 0; i < 8; i++)
             {
                 if ((i & 0x01) == 0)
                 {
                     // These names carry no slot letter, so two such cards produce identical
                     // names.
                     CustomNameInputSv[loop + i].Data = String.Format("AES In {0}L", CounterSecondAES);
                 }
                 else
                 {
                     CustomNameInputSv[loop + i].Data = String.Format("AES In {0}R", CounterSecondAES++);
                 }
                 ActiveInputArraySv.Data[loop + i] = 255;
             }

        }


        /// <summary>
        /// Mirrors SetInputCardTitle for output slots. Only the slot name is notified.
        /// </summary>
        public void SetOutputCardTitle(eLocal_I_O_CardType CardType, ushort CardNo)
        {
            switch (CardType)
            {
                case eLocal_I_O_CardType.Blank_Slot:
                    SetOutputCard_Blank_Slot(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_Dtype_8_Way:
                    SetOutputCard_Dtype_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_Not_Fitted:
                    SetOutputCard_Not_Fitted(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_Out_XLR_8_Way:
                    SetOutputCard_Out_XLR_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_TRS_8_Way:
                    SetOutputCard_TRS_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Card_XLR_4_Way:
                    SetOutputCard_XLR_4_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Input_Card_Micx4_XLR4:
                    SetOutputCard_XLR_8_Way(CardNo);
                    break;

                case eLocal_I_O_CardType.Output_Card_AES_4_XLR:
                    SetOutputCard_AES_OP_4_XLR(CardNo);
                    break;
                case eLocal_I_O_CardType.Output_Card_AES_8_XLR_DALRIVIK6:
                    SetOutputCard_AES_OP_8_XLR_DALRIVIK6(CardNo);
                    break;
                case eLocal_I_O_CardType.Output_Card_LINE_8_XLR_DALRIVIK6:
                    SetOutputCard_LINE_OUT_XLR_8_Way_DALRIVIK6(CardNo);
                    break;
                default:
                    OutputSlotNamesSv[CardNo].Data = "F**k";
                    break;
            }

            OutputSlotNamesSv[CardNo].NotifySubscriber();
        }

        private void SetOutputCard_Blank_Slot(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "" ;
            ushort loop = (ushort)(CardNo * 8);
            // blank all the socket names
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 0;
            }
        }

        private void SetOutputCard_Dtype_8_Way(ushort CardNo)
        {
            int CounterSecondAES = 1;
            OutputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 255;

                // Same pairing as the input side: AES 1LA, AES 1RA, AES 2LA and so on.
                if ((i & 0x01) == 0)
                {
                    CustomNameOutputSv[loop + i].Data = String.Format("AES {0}L{1}", CounterSecondAES, SlotNames[CardNo]);
                }
                else
                {
                    CustomNameOutputSv[loop + i].Data = String.Format("AES {0}R{1}", CounterSecondAES++, SlotNames[CardNo]);
                }
            }
        }

        private void SetOutputCard_Not_Fitted(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "";
            ushort loop = (ushort)(CardNo * 8);

            // blank all the socket names
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 0;
            }

        }

        private void SetOutputCard_Out_XLR_8_Way(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "LineOut XLR";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 0;
                CustomNameOutputSv[loop + i].Data = String.Format("Line Out {0}{1}", i + 1, SlotNames[CardNo]);
            }

        }

        private void SetOutputCard_LINE_OUT_XLR_8_Way_DALRIVIK6(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "LineOut XLR";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 255;
                CustomNameOutputSv[loop + i].Data = String.Format("Line Out {0}", i + 1);
            }

        }

        private void SetOutputCard_TRS_8_Way(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "LineOut TRS";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 255;
                CustomNameOutputSv[loop + i].Data = String.Format("Line Out {0}{1}", i + 1, SlotNames[CardNo]);
            }

        }

        private void SetOutputCard_XLR_4_Way(ushort CardNo)
        {
            int CounterSecondAES = 1;
            OutputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                if (i < 4)
                {
                    if ((i & 0x01) == 0)
                    {
                        CustomNameOutputSv[loop + i].Data = String.Format("AES Out {0}L{1}", CounterSecondAES, SlotNames[CardNo]);
                    }
                    else
                    {
                        CustomNameOutputSv[loop + i].Data = String.Format("AES Out{0}R{1}", CounterSecondAES++, SlotNames[CardNo]);
                    }

                    ActiveOutputArraySv.Data[loop + i] = 255;
                }
                else
                {
                    ActiveOutputArraySv.Data[loop + i] = 0;
                }
            }
        }

        private void SetOutputCard_XLR_8_Way(ushort CardNo)
        {
            OutputSlotNamesSv[CardNo].Data = "OP XLR 8";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 0;
                CustomNameOutputSv[loop + i].Data = String.Format("Line Out {0}{1}", i + 1, SlotNames[CardNo]);
            }
        }

        private void SetOutputCard_AES_OP_4_XLR(ushort CardNo)
        {
            int CounterSecondAES = 1;
            OutputSlotNamesSv[CardNo].Data = AES;
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                if (i < 4)
                {
                    if ((i & 0x01) == 0)
                    {
                        CustomNameOutputSv[loop + i].Data = String.Format("AES Out {0}L{1}", CounterSecondAES, SlotNames[CardNo]);
                    }
                    else
                    {
                        CustomNameOutputSv[loop + i].Data = String.Format("AES Out{0}R{1}", CounterSecondAES++, SlotNames[CardNo]);
                    }

                    ActiveOutputArraySv.Data[loop + i] = 255;
                }
                else
                {
                    ActiveOutputArraySv.Data[loop + i] = 0;
                }
            }

        }

        private void SetOutputCard_AES_OP_8_XLR_DALRIVIK6(ushort CardNo)
        {
            int CounterSecondAES = 1;
            OutputSlotNamesSv[CardNo].Data = "AES/EBU";
            ushort loop = (ushort)(CardNo * 8);
            for (int i = 0; i < 8; i++)
            {
                ActiveOutputArraySv.Data[loop + i] = 255;

                if ((i & 0x01) == 0)
                {
                    CustomNameOutputSv[loop + i].Data = String.Format("AES Out {0}L", CounterSecondAES);
                }
                else
                {
                    CustomNameOutputSv[loop + i].Data = String.Format("AES Out {0}R", CounterSecondAES++);
                }
            }
        }
        
        /// <summary>
        /// The relevent MCA block has been changed so we need to rename the rack and board
        /// parameters
        /// </summary>
        /// <param name="CurrentRackType"></param>
        private void RenameRackIO(BaseObject.eMegCommsRackTypes CurrentRackType)
        {
            // NoRackType and unknown values only log, and the sockets keep their current setup.
            switch (CurrentRackType)
            {
                case eMegCommsRackTypes.NoRackType:
                    Console.WriteLine("NoRackType");
                    break;
                case eMegCommsRackTypes.DALRIVIK_32x16:
                    Console.WriteLine("DALRIVIK_32x16");
                    SetRackFor3216();
                    break;
                case eMegCommsRackTypes.DALRIVIK_40x16:
                    Console.WriteLine("DALRIVIK_40x16");
                    SetRackFor4016();
                    break;
                case eMegCommsRackTypes.DALRIVIK_64x48:
                    Console.WriteLine("DALRIVIK_64x48");
                    SetRackFor6448();
                    break;
                case eMegCommsRackTypes.DALRIVIK_64x64_AES:
                    Console.WriteLine("DALRIVIK_64x64_AES");
                    SetRackForAES();
                    break;
                case eMegCommsRackTypes.DALRIVIK_64x64_Dante:
                    Console.WriteLine("DALRIVIK_64x64_Dante");
                    SetRackForDante();
                    break;
                case eMegCommsRackTypes.DALRIVIK_MADI:
                    Console.WriteLine("DALRIVIK_MADI");
                    SetRackForMadi();
                    break;
                case eMegCommsRackTypes.Custom:
                    Console.WriteLine("Custom");
                    SetRackForCustom();
                    break;
                default:
                    Console.WriteLine("default");
                    break;
            }

        }

        private void SetRackForMadi()
        {
            Console.WriteLine("SetRackForMadi");
            NumberOfInputs = 64;
            NumberOfOutputs = 64;

            //Sets the in and out slot names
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

            // ResetRackSize derives the active flags from the counts, so it must come after they
            // are set.
            ResetRackSize();

            //Tells the slotnames to change
            for (ushort loop = 0; loop < OutputSlotNamesSv.Length; loop++)
            {
                InputSlotNamesSv[loop].NotifySubscriber();
                OutputSlotNamesSv[loop].NotifySubscriber();
            }

            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                //Sets the name with MADI and the rack number less one
                SocketNameInputSv[loop].Data = String.Format("MADI In {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameInputSv[loop].NotifySubscriber();
                InputSocketTypeSv[loop].Data = (byte)RackInputSocketTypes.RiDante;
                InputSocketTypeSv[loop].NotifySubscriber();

                //Resends
                ResendRacktypes(loop);


                //If the CustomName is not manualy changed, then the name will be set to sstart with 'MADI '
                if ((String.Compare(CustomNameInputSv[loop].Data, 0, "Ext In ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "Mic ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "AES ", 0, 4) == 0))
                {
                    // Only the given length is compared. Ext In with length 4 compares Ext
                    // followed by a space, so a name that starts with Ext Out matches too. A name
                    // the user typed that starts with none of these prefixes keeps its text.
                    CustomNameInputSv[loop].Data = SocketNameInputSv[loop].Data;
                    CustomNameInputSv[loop].NotifySubscriber();
                }

                InputSocketTypeSv[loop].NotifySubscriber();
                OutputSocketTypeSv[loop].NotifySubscriber();
            }

            for (ushort loop = 0; loop < SocketNameOutputSv.Length; loop++)
            {
                //Sets the name with MADI and the rack number less one
                SocketNameOutputSv[loop].Data = String.Format("MADI Out {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameOutputSv[loop].NotifySubscriber();
                OutputSocketTypeSv[loop].Data = (byte)RackOutputSocketTypes.RoDante;
                OutputSocketTypeSv[loop].NotifySubscriber();

                //If the CustomName is not manualy changed, then the name will be set to sstart with 'MADI '
                if ((String.Compare(CustomNameOutputSv[loop].Data, 0, "Ext Out ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "Line Out", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "AES ", 0, 4) == 0))
                {
                    CustomNameOutputSv[loop].Data = SocketNameOutputSv[loop].Data;
                    CustomNameOutputSv[loop].NotifySubscriber();
                }
            }
        }

        private void SetRackForCustom()
        {
            Console.WriteLine("SetRackForCustom");
            // Only the sizes and slot names change here. Socket names and types come from
            // SetupInputSocket and SetupOutputSocket.
            NumberOfInputs = 64;
            NumberOfOutputs = 64;

            //Sets the in and out slot names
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

            //Tells the slotnames to change
            for (ushort loop = 0; loop < OutputSlotNamesSv.Length; loop++)
            {
                InputSlotNamesSv[loop].NotifySubscriber();
                OutputSlotNamesSv[loop].NotifySubscriber();
            }
        }

        /// <summary>
        /// Only patches 18 and 19 are refreshed, through the A and B updates. Other patch numbers,
        /// and sockets without a list, are skipped.
        /// </summary>
        private void ResendRacktypes(ushort loop)
        {
            if (InputList[loop] != null)
            {
                foreach (PatchSave ps in InputList[loop])
                {
                    if (ps.patch == 18)
                        ps.objectSource.UpdateFromRacktypeA();
                    if (ps.patch == 19)
                        ps.objectSource.UpdateFromRacktypeB();
                }
            }
        }

        private void SetRackForDante()
        {
            Console.WriteLine("SetRackForDante");
            NumberOfInputs = 64;
            NumberOfOutputs = 64;

            //Sets the in and out slot names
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
            //Tells the slotnames to change
            for (ushort loop = 0; loop < OutputSlotNamesSv.Length; loop++)
            {
                InputSlotNamesSv[loop].NotifySubscriber();
                OutputSlotNamesSv[loop].NotifySubscriber();
            }

            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                SocketNameInputSv[loop].Data = String.Format("Dante In {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameInputSv[loop].NotifySubscriber();
                InputSocketTypeSv[loop].Data = (byte)RackInputSocketTypes.RiDante;
                InputSocketTypeSv[loop].NotifySubscriber();

                if ((String.Compare(CustomNameInputSv[loop].Data, 0, "Ext In", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "MADI In", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "Mic", 0, 3) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "AES In", 0, 4) == 0))
                {
                    CustomNameInputSv[loop].Data = SocketNameInputSv[loop].Data;
                    CustomNameInputSv[loop].NotifySubscriber();
                }
            }

            for (ushort loop = 0; loop < SocketNameOutputSv.Length; loop++)
            {
                SocketNameOutputSv[loop].Data = String.Format("Dante Out {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameOutputSv[loop].NotifySubscriber();
                OutputSocketTypeSv[loop].Data = (byte)RackOutputSocketTypes.RoDante;
                OutputSocketTypeSv[loop].NotifySubscriber();

                if ((String.Compare(CustomNameOutputSv[loop].Data, 0, "Ext Out ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "MADI Out ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "Line Out", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "AES Out", 0, 4) == 0))
                {
                    CustomNameOutputSv[loop].Data = SocketNameOutputSv[loop].Data;
                    CustomNameOutputSv[loop].NotifySubscriber();
                }
            }
            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                ResendRacktypes(loop);
            }
        }

        private void SetRackForAES()
        {
            Console.WriteLine("SetRackForAES");
            // There are 36 sockets: the first 32 are AES and the last 4 are the XLR pairs.
            // Example: socket index 33 takes XlrInNames[33 - 32], which is XLR 1 In R.
            NumberOfInputs = 36;
            NumberOfOutputs = 36;

            //Sets the in and out slot names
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
            //Tells the slotnames to change
            for (ushort loop = 0; loop < OutputSlotNamesSv.Length; loop++)
            {
                InputSlotNamesSv[loop].NotifySubscriber();
                OutputSlotNamesSv[loop].NotifySubscriber();
            }

            String[] XlrInNames = new[] { "XLR 1 In L", "XLR 1 In R", "XLR 2 In L", "XLR 2 In R" };
            String[] XlrOutNames = new[] { "XLR 1 Out L", "XLR 1 Out R", "XLR 2 Out L", "XLR 2 Out R" };

            //Sets up the sockets with their names, the last 4 are the XLR sockets
            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                // Sockets at or past NumberOfInputs keep their previous socket name.
                if (loop < NumberOfInputs - 4)
                {
                    SocketNameInputSv[loop].Data = String.Format("AES In {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                }
                else if (loop < NumberOfInputs)
                {
                    SocketNameInputSv[loop].Data = XlrInNames[loop - (NumberOfInputs - 4)];
                }

                SocketNameInputSv[loop].NotifySubscriber();
                InputSocketTypeSv[loop].Data = (byte)RackInputSocketTypes.RiDante;
                InputSocketTypeSv[loop].NotifySubscriber();
                if ((String.Compare(CustomNameInputSv[loop].Data, 0, "Ext In", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "MADI In", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "Mic", 0, 3) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "Dante In", 0, 5) == 0))
                {
                    CustomNameInputSv[loop].Data = SocketNameInputSv[loop].Data;
                    CustomNameInputSv[loop].NotifySubscriber();
                }
                
                ResendRacktypes(loop);
            }

            //Sets the rest of the sockets to null
            for (int loop = NumberOfInputs; loop < BaseObject.MaxNumberOfInputsPerRack; loop++)
            {
                ActiveInputArraySv.Data[loop] = 0;
            }


            //Sets up the sockets with their names, the last 4 are the XLR sockets
            for (ushort loop = 0; loop < SocketNameOutputSv.Length; loop++)
            {
                // Same split on the output side: 32 AES outputs followed by the 4 XLR outputs.
                if (loop < NumberOfOutputs - 4)
                {
                    SocketNameOutputSv[loop].Data = String.Format("AES Out {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                }
                else if(loop < NumberOfOutputs)
                {
                    SocketNameOutputSv[loop].Data = XlrOutNames[loop - (NumberOfOutputs - 4)];
                }
                SocketNameOutputSv[loop].NotifySubscriber();
                OutputSocketTypeSv[loop].Data = (byte)RackOutputSocketTypes.RoDante;
                OutputSocketTypeSv[loop].NotifySubscriber();

                if ((String.Compare(CustomNameOutputSv[loop].Data, 0, "Ext Out ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "MADI ", 0, 5) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "Line Out", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "Dante Out", 0, 5) == 0))
                {
                    CustomNameOutputSv[loop].Data = SocketNameOutputSv[loop].Data;
                    CustomNameOutputSv[loop].NotifySubscriber();
                }
            }

            //Sets the rest of the sockets to null
            for (int loop = NumberOfOutputs; loop < BaseObject.MaxNumberOfOutputsPerRack; loop++)
            {
                ActiveOutputArraySv.Data[loop] = 0;
            }

            ActiveInputArraySv.NotifySubscriber();
            ActiveOutputArraySv.NotifySubscriber();
        }

        /// <summary>
        /// Names every socket slot, not only the active ones. Example: rack number 2 with index 0
        /// gives Mic 1:1.
        /// </summary>
        private void SetUpAnalogRackNames()
        {
            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                SocketNameInputSv[loop].Data = String.Format("Mic {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameInputSv[loop].NotifySubscriber();
                if ((String.Compare(CustomNameInputSv[loop].Data, 0, "Ext In ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "AES ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "MADI In", 0, 5) == 0))
                {
                    CustomNameInputSv[loop].Data = SocketNameInputSv[loop].Data;
                    CustomNameInputSv[loop].NotifySubscriber();
                }
            }

            for (ushort loop = 0; loop < SocketNameOutputSv.Length; loop++)
            {
                SocketNameOutputSv[loop].Data = String.Format("Line Out {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameOutputSv[loop].NotifySubscriber();
                if ((String.Compare(CustomNameOutputSv[loop].Data, 0, "Ext Out ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "AES ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "MADI Out", 0, 4) == 0))
                {
                    CustomNameOutputSv[loop].Data = SocketNameOutputSv[loop].Data;
                    CustomNameOutputSv[loop].NotifySubscriber();
                }
            }
        }
        /// <summary>
        /// Rebuilds both active arrays from the current counts: 255 below the count and 0 from the
        /// count onwards. Example: NumberOfOutputs 48 leaves outputs 48 and up inactive.
        /// </summary>
        private void ResetRackSize()
        {
            for (int loop = 0; loop < BaseObject.MaxNumberOfInputsPerRack; loop++)
            {
                ActiveInputArraySv.Data[loop] = 255;
                if(loop >= NumberOfInputs)
                {
                    ActiveInputArraySv.Data[loop] = 0;
                }
            }
            for (int loop = 0; loop < BaseObject.MaxNumberOfOutputsPerRack; loop++)
            {
                ActiveOutputArraySv.Data[loop] = 255;
                if (loop >= NumberOfOutputs)
                {
                    ActiveOutputArraySv.Data[loop] = 0;
                }
            }
            ActiveInputArraySv.NotifySubscriber();
            ActiveOutputArraySv.NotifySubscriber();
        }

        private void SetRackFor6448()
        {
            Console.WriteLine("SetRackFor6448");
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
            for (ushort loop = 0; loop < InputSlotNamesSv.Length; loop++)
            {
                InputSlotNamesSv[loop].NotifySubscriber();

            }

            for (ushort loop = 0; loop < OutputSlotNamesSv.Length; loop++)
            {
                OutputSlotNamesSv[loop].NotifySubscriber();
            }

            SetUpAnalogRackNames(); // Names will be changed by DSP anyway


            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                InputSocketTypeSv[loop].Data = (byte)RackInputSocketTypes.MicIn;
                InputSocketTypeSv[loop].NotifySubscriber();

                ResendRacktypes(loop);
            }

            for (ushort loop = 0; loop < SocketNameOutputSv.Length; loop++)
            {

                OutputSocketTypeSv[loop].Data = (byte)RackOutputSocketTypes.RoLineOut;
                OutputSocketTypeSv[loop].NotifySubscriber();
            }
        }

        private void SetRackFor3216()
        {
            Console.WriteLine("SetRackFor3216");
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
            for (ushort loop = 0; loop < OutputSlotNamesSv.Length; loop++)
            {
                InputSlotNamesSv[loop].NotifySubscriber();
                OutputSlotNamesSv[loop].NotifySubscriber();
            }

            for (ushort loop = 0; loop < NumberOfInputs; loop++)
            {
                InputSocketTypeSv[loop].Data = (byte)RackInputSocketTypes.MicIn;
                InputSocketTypeSv[loop].NotifySubscriber();
            }

            for (ushort loop = 0; loop < NumberOfOutputs; loop++)
            {
                OutputSocketTypeSv[loop].Data = (byte)RackOutputSocketTypes.RoLineOut;
                OutputSocketTypeSv[loop].NotifySubscriber();
            }

            SetUpAnalogRackNames();

            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                ResendRacktypes(loop);
            }
        }

        private void SetRackFor4016()
        {
            Console.WriteLine("SetRackFor4016");
            // Inputs 0 to 31 are mic and 32 to 39 are AES. Outputs 0 to 7 are line and 8 to 15
            // carry AES names.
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
            for (ushort loop = 0; loop < InputSlotNamesSv.Length; loop++)
            {
                InputSlotNamesSv[loop].NotifySubscriber();
            }

            for (ushort loop = 0; loop < OutputSlotNamesSv.Length; loop++)
            {
                OutputSlotNamesSv[loop].NotifySubscriber();
            }

            //Sets up the first 32 sockets with their names
            for (ushort loop = 0; loop < 32; loop++)
            {
                SocketNameInputSv[loop].Data = String.Format("Mic {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameInputSv[loop].NotifySubscriber();
                InputSocketTypeSv[loop].Data = (byte)RackInputSocketTypes.MicIn;

                if ((String.Compare(CustomNameInputSv[loop].Data, 0, "Ext In ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "AES ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop].Data, 0, "MADI In", 0, 5) == 0))
                {
                    CustomNameInputSv[loop].Data = SocketNameInputSv[loop].Data;
                    CustomNameInputSv[loop].NotifySubscriber();
                }
            }

            for (ushort loop = 0; loop < 8; loop++)
            {
                // Example: rack number 2 with loop 0 names socket 32 AES 1:1.
                SocketNameInputSv[loop + 32].Data = String.Format("AES {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameInputSv[loop + 32].NotifySubscriber();
                InputSocketTypeSv[loop + 32].Data = (byte)RackInputSocketTypes.RiAES;

                if ((String.Compare(CustomNameInputSv[loop + 32].Data, 0, "Ext In ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop + 32].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameInputSv[loop + 32].Data, 0, "AES ", 0, 4) == 0)
                    || (String.Compare(CustomNameInputSv[loop + 32].Data, 0, "MADI In", 0, 5) == 0))
                {
                    CustomNameInputSv[loop + 32].Data = SocketNameInputSv[loop + 32].Data;
                    CustomNameInputSv[loop + 32].NotifySubscriber();
                }
            }

            //Sets up the first 8 output sockets with their names
            for (ushort loop = 0; loop < 8; loop++)
            {
                SocketNameOutputSv[loop].Data = String.Format("Line Out {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameOutputSv[loop].NotifySubscriber();
                OutputSocketTypeSv[loop].Data = (byte)RackOutputSocketTypes.LineOut;
                if ((String.Compare(CustomNameOutputSv[loop].Data, 0, "Ext Out ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "AES ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop].Data, 0, "MADI Out", 0, 4) == 0))
                {
                    CustomNameOutputSv[loop].Data = SocketNameOutputSv[loop].Data;
                    CustomNameOutputSv[loop].NotifySubscriber();
                }
            }

            for (ushort loop = 0; loop < 8; loop++)
            {
                SocketNameOutputSv[loop + 8].Data = String.Format("AES Out {1}:{0}", loop + 1, RackNumberSv.Data - 1);
                SocketNameOutputSv[loop + 8].NotifySubscriber();
                OutputSocketTypeSv[loop + 8].Data = (byte)RackOutputSocketTypes.RoLineOut;
                if ((String.Compare(CustomNameOutputSv[loop + 8].Data, 0, "Ext Out ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop + 8].Data, 0, "Dante ", 0, 5) == 0)
                    || (String.Compare(CustomNameOutputSv[loop + 8].Data, 0, "AES ", 0, 4) == 0)
                    || (String.Compare(CustomNameOutputSv[loop + 8].Data, 0, "MADI Out", 0, 4) == 0))
                {
                    CustomNameOutputSv[loop + 8].Data = SocketNameOutputSv[loop + 8].Data;
                    CustomNameOutputSv[loop + 8].NotifySubscriber();
                }
            }

            for (ushort loop = 0; loop < SocketNameInputSv.Length; loop++)
            {
                ResendRacktypes(loop);
            }
        }

        /// <summary>
        /// Used for custom rack, sets default values
        /// </summary>
        public void InitCustomRack()
        {
            // The counts are set here, but ResetRackSize is not called and nothing is notified.
            // Every socket is cleared and marked inactive until SetupInputSocket and
            // SetupOutputSocket fill it in.
            NumberOfInputs = 64;
            NumberOfOutputs = 64;

            //Inits the slot names
            InputSlotNamesSv[0].Data = "In 1-8";
            InputSlotNamesSv[1].Data = "In 9-16";
            InputSlotNamesSv[2].Data = "In 17-24";
            InputSlotNamesSv[3].Data = "In 25-32";
            InputSlotNamesSv[4].Data = "In 33-40";
            InputSlotNamesSv[5].Data = "In 41-48";
            InputSlotNamesSv[6].Data = "In 49-56";
            InputSlotNamesSv[7].Data = "In 57-64";

            //Inits the slot names
            OutputSlotNamesSv[0].Data = "Out 1-8";
            OutputSlotNamesSv[1].Data = "Out 9-16";
            OutputSlotNamesSv[2].Data = "Out 17-24";
            OutputSlotNamesSv[3].Data = "Out 25-32";
            OutputSlotNamesSv[4].Data = "Out 33-40";
            OutputSlotNamesSv[5].Data = "Out 41-48";
            OutputSlotNamesSv[6].Data = "Out 49-56";
            OutputSlotNamesSv[7].Data = "Out 57-64";

            //Sets all the inputs and outputs to invalid
            for (ushort loop = 0; loop < InputSocketTypeSv.Length; loop++)
            {
                // The loop length comes from the input type array and is also used for the output
                // arrays, so the rack needs at least as many outputs as inputs.
                InputSocketTypeSv[loop].Data = (byte)RackInputSocketTypes.RiNull;
                OutputSocketTypeSv[loop].Data = (byte)RackOutputSocketTypes.Invalid;
                CustomNameInputSv[loop].Data = "";
                SocketNameInputSv[loop].Data = "";
                CustomNameOutputSv[loop].Data = "";
                SocketNameOutputSv[loop].Data = "";
                ActiveInputArraySv.Data[loop] = 0;
                ActiveOutputArraySv.Data[loop] = 0;

            }
        }

        /// <summary>
        /// Sets up a specific input socket with all the right data
        /// </summary>
        /// <param name="SocketIndex">The socket number</param>
        /// <param name="RealName">The real name "L In 1"</param>
        /// <param name="CustomName">The custom name "Radio In L"</param>
        /// <param name="SocketType">The Type of socket</param>
        public void SetupInputSocket(int SocketIndex, String RealName, String CustomName, String SocketType)
        {
            // Names and type wrap at 64, while the active flag uses SocketIndex as given. Index 70
            // writes entry 6 for the names and type but entry 70 for the active flag.
            CustomNameInputSv[SocketIndex % 64].Data = CustomName;
            SocketNameInputSv[SocketIndex % 64].Data = RealName;
            ActiveInputArraySv.Data[SocketIndex] = 255;
            // ToUpper makes the match case-insensitive, so mic slave matches MIC SLAVE. A null
            // SocketType throws. Any unmatched text gives RiNull and clears the active flag.
            switch (SocketType.ToUpper())
            {

                case STR_LINE:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte) RackInputSocketTypes.LineIn;
                    break;
                case STR_MIC:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte) RackInputSocketTypes.MicIn;
                    break;
                
                case STR_MIC_SLAVE:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte)RackInputSocketTypes.MicInSlave;
                    break;

                case AES:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte) RackInputSocketTypes.RiAES;
                    break;

                case STR_MADI:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte) RackInputSocketTypes.RiMadi;
                    break;
                case STR_DANTE:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte) RackInputSocketTypes.RiDante;
                    break;
                
                default:
                    InputSocketTypeSv[SocketIndex % 64].Data = (byte) RackInputSocketTypes.RiNull;
                    ActiveInputArraySv.Data[SocketIndex] = 0;
                    break;
            }

            CustomNameInputSv[SocketIndex % 64].NotifySubscriber();
            InputSocketTypeSv[SocketIndex % 64].NotifySubscriber();
            ActiveInputArraySv.NotifySubscriber();
            SocketNameInputSv[SocketIndex % 64].NotifySubscriber();
            // Patched objects are refreshed last, after every SV for the socket has been updated
            // and notified.
            ResendRacktypes((ushort)(SocketIndex % 64));
        }

        /// <summary>
        /// Sets up a specific output socket with all the right data
        /// </summary>
        /// <param name="SocketIndex">The socket number</param>
        /// <param name="RealName">The real name "L In 1</param>
        /// <param name="CustomName">The custom name "Radio Out L"</param>
        /// <param name="SocketType">The Type of socket</param>
        public void SetupOutputSocket(int SocketIndex, String RealName, String CustomName, String SocketType)
        {
            CustomNameOutputSv[SocketIndex % 64].Data = CustomName;
            SocketNameOutputSv[SocketIndex % 64].Data = RealName;
            ActiveOutputArraySv.Data[SocketIndex] = 255;
            // MIC maps to MicOut480V. Unmatched text gives Invalid and clears the active flag.
            switch (SocketType.ToUpper())
            {
                case STR_LINE:
                    OutputSocketTypeSv[SocketIndex % 64].Data =
                        (byte) RackOutputSocketTypes.LineOut;
                    break;

                case STR_MIC:
                    OutputSocketTypeSv[SocketIndex % 64].Data =
                        (byte) RackOutputSocketTypes.MicOut480V;
                    break;

                case AES:
                    OutputSocketTypeSv[SocketIndex % 64].Data =
                        (byte) RackOutputSocketTypes.RoAES;
                    break;

                case STR_MADI:
                    OutputSocketTypeSv[SocketIndex % 64].Data =
                        (byte) RackOutputSocketTypes.RoMadi;
                    break;

                case STR_DANTE:
                    OutputSocketTypeSv[SocketIndex % 64].Data =
                        (byte) RackOutputSocketTypes.RoDante;
                    break;

                default:
                    OutputSocketTypeSv[SocketIndex % 64].Data =
                        (byte) RackOutputSocketTypes.Invalid;
                    ActiveOutputArraySv.Data[SocketIndex] = 0;
                    break;
            }

            CustomNameOutputSv[SocketIndex % 64].NotifySubscriber();
            SocketNameOutputSv[SocketIndex % 64].NotifySubscriber();
            ActiveOutputArraySv.NotifySubscriber();
        }

        private void SetGainDrivervalue(int SocketNo, uint FaderOpIndex)
        {

            // A socket without a gain driver is logged and skipped. This applies to sockets 4 to 7
            // of a four-way mic card.
            if (GainDriver[SocketNo] != null)
            {
                GainDriver[SocketNo].DataIndex = FaderOpIndex;
                GainDriver[SocketNo].UpdateFpga();
            }
            else
            { Logger.Write("SetGainDrivervalue Error", ClassSettings.Default.ProcessName); }
        }

        /// <summary>
        /// Use for the edi/edv to mark all the inputs as still in use
        /// </summary>
        public void RefreshSelectedInputs()
        {
            byte PhantomPowerData;
            byte SwitchData;
            float MicGainData = DspDriver.Zero_dBs;

            // Walks every socket slot. Phantom power and pad are sent only where the SVs exist,
            // while a gain index is sent for every socket, and SetGainDrivervalue logs the sockets
            // that have no driver.
            for (int loop = 0; loop < BaseObject.MaxNumberOfInputsPerRack; loop++)
            {
                if (PhantomPowerSv[loop] != null)
                {
                    PhantomPowerData = PhantomPowerSv[loop].Data;
                    SwitchData = MicLineSwitchSv[loop].Data;
                    MicGainData = MicGainSv[loop].Data;
                    Phantomdriver[loop]?.SendData(PhantomPowerData);
                    LineDriver[loop]?.SendData(SwitchData);
                }

                // start of gain driver work              
                float ConMicGainData = MicGainData;

                // Gains from 0 to 7 are sent as index 0 and others are truncated, so 6.5 gives 0
                // and 12.5 gives 12.
                if ((MicGainData >= 0) && (MicGainData <= 7))
                    ConMicGainData = 0;

                uint FaderOpIndex = (uint)ConMicGainData;
                SetGainDrivervalue(loop, FaderOpIndex);
            }
        }

        private void MicGainFunction(ushort SvID)
        {
            // set the source object to the same value as this one, one object like SPM really just wants to mirror its slave object
            ushort No = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.InputMicGain1);
            No %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            // round to the nearest pt5
            float MicGainData = BaseObject.AdjustToPointFive(MicGainSv[No].Data);

            //InputList Checks the surface for objects using the socket so taht it can update those via a message
            if ((InputList[No] != null) && (MicGainSv[No] != null))
            {
                // Outside automation the gain always reaches the hardware. During automation it is
                // applied only while this socket's entry in MicGainChannelArraySv is 0.
                if (!MsgAutoFlag)
                {
                    processMixGainWithFilters(No, MicGainData);
                }
                /* This is because we need time for the Mic Auto to refresh the channel.
                 * When switching on and off the channel it doesn't have time to refresh and so sets slaves to 0
                 * MicAutoOnOff flag is true until we can refresh the array.
                */
                else
                {
                    if ((MicGainChannelArraySv.Data[No] == 0) && (MsgAutoFlag))
                    {
                        processMixGainWithFilters(No, MicGainData);
                    }
                }
                // Patch 18 receives the value under ID 32 and any other patch under ID 33. The
                // same automation gate decides whether linked objects are told at all.
                foreach (PatchSave patch in InputList[No])
                {
                    if (!MsgAutoFlag)
                    {
                        if (patch.patch == 18)
                            patch.objectSource.UpdateFromRackFloat(32, MicGainData);
                        else
                            patch.objectSource.UpdateFromRackFloat(33, MicGainData);
                    }
                    else
                    {
                        if ((MicGainChannelArraySv.Data[No] == 0) && (MsgAutoFlag))
                        {
                            if (patch.patch == 18)
                                patch.objectSource.UpdateFromRackFloat(32, MicGainData);
                            else
                                patch.objectSource.UpdateFromRackFloat(33, MicGainData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drives one socket's preamp. Gains from 0 to 7 are sent as 0, the offset from MicGainRef
        /// is clamped to plus or minus 20, and then the gain index is written. Example: ref 30 with
        /// gain 12.5 gives offset 17.5 and index 12; ref 45 with gain 20 gives 25, which is clamped
        /// to 20; ref 10 with gain 5 gives 10, because 5 is treated as 0.
        /// </summary>
        private void processMixGainWithFilters(ushort SocketNumber, float data)
        {
            // gains from 0 to 7dB are treated as 0dB
            float MicGainData = data;

            if ((data >= 0) && (data <= 7))
            {
                MicGainData = 0;
            }
            MicGainSv[SocketNumber].NotifySubscriber();
            // The offset here is reference minus gain. ProcessMicAutoNull uses gain minus
            // reference instead, which is always 0 straight after it resets the reference.
            MicGainOffset[SocketNumber] = MicGainRef[SocketNumber] - MicGainData;

            // Test for offset possibly being out of the -20 to 20dB range
            if (MicGainOffset[SocketNumber] > 20)
            {
                MicGainOffset[SocketNumber] = 20;
            }
            else if (MicGainOffset[SocketNumber] < -20)
            {
                MicGainOffset[SocketNumber] = -20;
            }

            GainDriver[SocketNumber]?.MicOffset(MicGainOffset[SocketNumber]);
            // The cast truncates, so 12.5 becomes 12.
            uint FaderOpIndex = (uint)MicGainData;
            SetGainDrivervalue(SocketNumber, FaderOpIndex);
        }

        private void PhantomPowerChannelArrayFunction(ushort SvID)
        { }

        private void MicGainChannelArrayFunction(ushort SvID)
        { }


        private void PhantomPowerFunction(ushort SvID)
        {

            ushort No = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.InputPhantomPower1);
            No %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            // Outside automation the switch always reaches the hardware. During automation it gets
            // through only while the socket's PhantomPowerChannelArraySv entry is 0.
            if (!MsgAutoFlag)
            {
                Phantomdriver[No]?.SendData(PhantomPowerSv[No].Data);
            }
            /*
            * This is because we need time for the Mic Auto to refresh the channel.
            * When switching on and off the channel it doesn't have time to refresh and so sets slaves to 0
            * MicAutoOnOff flag is true until we can refresh the array.
            */
            else
            {
                if ((PhantomPowerChannelArraySv.Data[No] == 0) && (MsgAutoFlag))
                {
                    Phantomdriver[No]?.SendData(PhantomPowerSv[No].Data);
                }
            }

            PhantomPowerSv[No]?.NotifySubscriber();
            if (InputList[No] != null)
            {
                // Patch 18 gets ID 30 and any other patch gets ID 31. Linked objects are behind
                // the same automation gate as the hardware.
                foreach (PatchSave patch in InputList[No])
                {
                    if (!MsgAutoFlag)
                    {
                        if (patch.patch == 18)
                            patch.objectSource.UpdateFromRackByte(30, PhantomPowerSv[No].Data);
                        else
                            patch.objectSource.UpdateFromRackByte(31, PhantomPowerSv[No].Data);
                    }

                    else
                    {
                        if ((PhantomPowerChannelArraySv.Data[No] == 0) && (MsgAutoFlag))
                        {
                            if (patch.patch == 18)
                            patch.objectSource.UpdateFromRackByte(30, PhantomPowerSv[No].Data);
                        else
                            patch.objectSource.UpdateFromRackByte(31, PhantomPowerSv[No].Data);

                        }
                    }
                }
            }
        }

        private void MicLineSwitchFunction(ushort SvID)
        {
            ushort No = (ushort)(SvID - (ushort)StateVariableIDs.IORackControlSvIds.InputMicLineSwitch1);
            No %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            // Unlike gain and phantom power, this switch is not gated by the automation flag. It
            // always goes to the driver and to every patch, with ID 24 for patch 18 and ID 25 for
            // the others.
            LineDriver[No]?.SendData(MicLineSwitchSv[No].Data);
            MicLineSwitchSv[No]?.NotifySubscriber();
            if (InputList[No] != null)
            {
                foreach (PatchSave patch in InputList[No])
                {
                    if (patch.patch == 18)
                        patch.objectSource.UpdateFromRackByte(24, MicLineSwitchSv[No].Data);
                    else
                        patch.objectSource.UpdateFromRackByte(25, MicLineSwitchSv[No].Data);
                }
            }
        }

        /// <summary>
        /// Returns the value of the Phantom Power at the passed socket
        /// </summary>
        /// <param name="SocketNumber">Socket number to retrieve</param>
        /// <returns>The value of the phantom power at the passed socket. 0 if nothing is found</returns>
        public byte getPhamtonPowerData(ushort SocketNumber)
        {
            // Sockets on racks without mic controls have no SVs, so this returns 0 for them.
            if (PhantomPowerSv[SocketNumber%BaseObject.MaxNumberOfInputsPerRack] != null)
                return (PhantomPowerSv[SocketNumber%BaseObject.MaxNumberOfInputsPerRack].Data);
            else return 0;
        }


        /// <summary>
        /// Returns the value of the Mic Line Data at the passed socket
        /// </summary>
        /// <param name="SocketNumber">Socket number to retrieve</param>
        /// <returns>The value of the mic line data at the passed socket. 0 if nothing is found</returns>
        public byte getMicLineData(ushort SocketNumber)
        {
            if (MicLineSwitchSv[SocketNumber%BaseObject.MaxNumberOfInputsPerRack] != null)
                return (MicLineSwitchSv[SocketNumber%BaseObject.MaxNumberOfInputsPerRack].Data);
            else return 0;
        }

        /// <summary>
        /// Returns the value of the Mic Gain Data at the passed socket
        /// </summary>
        /// <param name="SocketNumber">Socket number to retrieve</param>
        /// <returns>The value of the mic Gain data at the passed socket. 0 if nothing is found</returns>
        public float getMicGainData(ushort SocketNumber)
        {
            // The value is returned rounded by AdjustToPointFive, and is 0 for sockets without a
            // gain SV.
            if (MicGainSv[SocketNumber%BaseObject.MaxNumberOfInputsPerRack] != null)
                return (BaseObject.AdjustToPointFive(MicGainSv[SocketNumber%BaseObject.MaxNumberOfInputsPerRack].Data));
            else return 0;
        }

        /// <summary>
        /// Same pattern as SetMicGainValue, for phantom power. The driver call is skipped when the
        /// socket has no driver.
        /// </summary>
        public void SetPhamtomValue(ushort SocketNo, byte data, ushort Patch, AudioObject ObjectSource)
        {
            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            if ((InputList[SocketNo] != null) && (PhantomPowerSv[SocketNo] != null))
            {
                PhantomPowerSv[SocketNo].Data = data;
                PhantomPowerSv[SocketNo].NotifySubscriber();
                Phantomdriver[SocketNo]?.SendData(data);
                foreach (PatchSave patch in InputList[SocketNo])
                {
                    // Patch 18 gets ID 30 and any other patch gets ID 31. The caller's own entry
                    // is skipped only when its patch also matches.
                    if (patch.objectSource != ObjectSource)
                    {
                        if (patch.patch == 18)
                            patch.objectSource.UpdateFromRackByte(30, data);
                        else
                            patch.objectSource.UpdateFromRackByte(31, data);
                    }
                    else
                    {
                        if (patch.patch != Patch)
                        {
                            if (patch.patch == 18)
                                patch.objectSource.UpdateFromRackByte(30, data);
                            else
                                patch.objectSource.UpdateFromRackByte(31, data);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Same pattern for the mic/line pad switch. Patch 18 gets ID 24 and any other patch gets
        /// ID 25. The driver call is skipped when the socket has no driver.
        /// </summary>
        public void SetMicLineValue(ushort SocketNo, byte data, ushort Patch, AudioObject ObjectSource)
        {
            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            if ((InputList[SocketNo] != null) && (MicLineSwitchSv[SocketNo] != null))
            {
                MicLineSwitchSv[SocketNo].Data = data;
                MicLineSwitchSv[SocketNo].NotifySubscriber();
                LineDriver[SocketNo]?.SendData(data);
                foreach (PatchSave patch in InputList[SocketNo])
                {
                    if (patch.objectSource != ObjectSource)
                    {
                        if (patch.patch == 18)
                            patch.objectSource.UpdateFromRackByte(24, data);
                        else
                            patch.objectSource.UpdateFromRackByte(25, data);

                    }
                    else
                    {
                        if (patch.patch != Patch)
                        {
                            if (patch.patch == 18)
                                patch.objectSource.UpdateFromRackByte(24, data);
                            else
                                patch.objectSource.UpdateFromRackByte(25, data);

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Called by one patched object to change a shared mic socket. Nothing happens unless the
        /// socket has a patch list and a gain SV. The SV keeps the value rounded by
        /// AdjustToPointFive, while the 0 to 7 window and the value passed to the other patches use
        /// data as given.
        /// </summary>
        public void SetMicGainValue(ushort SocketNo, float data, ushort Patch, AudioObject ObjectSource)
        {
            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            if ((InputList[SocketNo] != null) && (MicGainSv[SocketNo] != null))
            {
                //write out the value
                float MicGainData = data;

                if ((data >= 0) && (data <= 7))
                {
                    MicGainData = 0;
                }
                MicGainSv[SocketNo].Data = BaseObject.AdjustToPointFive(data);
                MicGainSv[SocketNo].NotifySubscriber();
                // Same rule as processMixGainWithFilters: reference minus the windowed gain, then
                // clamped to plus or minus 20. Example: ref 0 with gain 24 gives -24, which is
                // clamped to -20.
                MicGainOffset[SocketNo] = MicGainRef[SocketNo] - MicGainData;

                // Test for offset possibly being out of the -20 to 20dB range
                if (MicGainOffset[SocketNo] > 20)
                {
                    MicGainOffset[SocketNo] = 20;
                }
                else if (MicGainOffset[SocketNo] < -20)
                {
                    MicGainOffset[SocketNo] = -20;
                }


                GainDriver[SocketNo]?.MicOffset(MicGainOffset[SocketNo]);

                uint FaderOpIndex = (uint)MicGainData;
                if (GainDriver[SocketNo] != null)
                {
                    GainDriver[SocketNo].DataIndex = FaderOpIndex;
                    GainDriver[SocketNo].UpdateFpga();
                }
                else
                { Logger.Write("GainDriver Error", ClassSettings.Default.ProcessName); }

                // push the data to the rest of the users of the mic socket
                int tempcounter = 0;
                // Every entry is told except the one that matches both ObjectSource and Patch. An
                // object patched to this socket on both of its patches therefore still hears about
                // the other one.
                foreach (PatchSave patch in InputList[SocketNo])
                {
                    if (patch.objectSource != ObjectSource)
                    {
                        if (patch.patch == 18)
                            patch.objectSource.UpdateFromRackFloat(32, data);
                        else
                            patch.objectSource.UpdateFromRackFloat(33, data);
                    }
                    else
                    {
                        if (patch.patch != Patch)
                        {
                            if (patch.patch == 18)
                                patch.objectSource.UpdateFromRackFloat(32, data);
                            else
                                patch.objectSource.UpdateFromRackFloat(33, data);
                        }
                    }
                    tempcounter++;
                }
            }
        }

        /// <summary>
        /// Assigns a subscriber message to link two states within the source and target object
        /// using a common name. Very handy for Dialogs that disappear and reappear and sockets on the surface
        /// that are shared.
        /// Assigns sockets in sdynamic racks etc that are enables on SourceObjectEnable state variables
        /// The syntax used in the Message = (singleLink.AudioSubscriberSvID, eg ObjSourceSv id)
        /// (singleLink.SurfaceSubscriberSvID eg Socket Name)
        /// This states if the SourceObjectEnable = 1 then sets the Point attribute SocketValue = SocketName or SocketName + 1..n
        /// </summary>
        /// <param name="SocketNo">Rack Socket Number</param>
        /// <param name="Patch">The patch of the source object</param>
        /// <param name="ObjectSource">Source Object</param>
        public void AssignInputAudioPatch(ushort SocketNo, ushort Patch, AudioObject ObjectSource)
        {

            // The list is created on first use. The same object and patch can be added more than
            // once, and each copy is then notified separately.
            if (InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack] == null)
                InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack] = new List<PatchSave>();

            InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack].Add(new PatchSave(Patch, ObjectSource));
            // MyDeviceManager must be an AudioDevice or the cast throws. The new patch is given
            // the socket's stored MicAmpSafe value, so it agrees with the patches already on the
            // socket.
            if (!((AudioDevice)MyDeviceManager).SnapshotRecallUnsafeFlag) // Check first incase we are doing a snapshot which eats memory
            {
                ObjectSource.UpdateFromRackSafe(Patch, MicAmpSafe[SocketNo % BaseObject.MaxNumberOfInputsPerRack]);
            }
        }

        /// <summary>
        /// Removes the link
        /// </summary>
        /// <param name="SocketNo">Rack Socket Number</param>
        /// <param name="Patch">The patch of the source object</param>
        /// <param name="ObjectSource">Source Object</param>
        public void RemoveInputAudioPatch(ushort SocketNo, ushort Patch, AudioObject ObjectSource)
        {
            if (InputList[SocketNo % 64] != null)
            {
                int counter = 0;
                // Removes the source and patch from this userlist item based on the source object pointer
                // No two B objects can share the same patch in
                foreach (PatchSave patch in InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack])
                {
                    if ((patch.objectSource == ObjectSource) && (patch.patch == Patch))
                    {
                        // Returning straight after RemoveAt is required: continuing a foreach over
                        // a list that has just been modified throws InvalidOperationException. As
                        // a result only the first matching entry is removed per call.
                        InputList[SocketNo % BaseObject.MaxNumberOfInputsPerRack].RemoveAt(counter);
                        // Only the removed object has its flag cleared; other patches on the
                        // socket keep theirs.
                        patch.objectSource.UpdateFromRackSafe(Patch, false);
                        return;
                    }
                    counter++;
                }
            }
        }

        public void ProcessMicAutoNull(byte data)
        {
            // process each mic assigned to this x-point that are close together
            // if we start messing about with the Mic Auto portion of the system then
            // we have to try to group our tasks together

            // Cant use the above method as the dsp class does not have mic auto functions running
            // for speed so we have to manually reset same here reset mic auto

            for (ushort loop = 0; loop < InputSocketTypeSv.Length; loop++)
            {
                // Acts only when data is 1, and only on MicIn sockets that have a gain SV. The
                // reference becomes the current gain, so the offset is always 0 here and the clamp
                // never changes it. Example: gain 35 gives ref 35 and offset 0.
                if ((InputSocketTypeSv[loop].Data == ((byte)RackInputSocketTypes.MicIn)) && (data == 1) && (MicGainSv[loop] != null))
                {
                    MicGainRef[loop] = MicGainSv[loop].Data;
                    MicGainOffset[loop] = MicGainSv[loop].Data - MicGainRef[loop];

                    // Test for offset possibly being out of the -20 to 20dB range
                    if (MicGainOffset[loop] > 20)
                    {
                        MicGainOffset[loop] = 20;
                    }
                    else if (MicGainOffset[loop] < -20)
                    {
                        MicGainOffset[loop] = -20;
                    }

                    if (GainDriver[loop] != null)
                    {
                        GainDriver[loop].MicOffset(MicGainOffset[loop]);
                        GainDriver[loop].UpdateFpga();
                    }
                    else
                    {Logger.Write("GainDriver Error",ClassSettings.Default.ProcessName); }
                }
            }
        }

        public void ProcessRenullSingleMicAutoNull(byte SocketNo)
        {
            // Same re-reference as ProcessMicAutoNull, for one socket and without the data
            // condition. SocketNo must be below the length of InputSocketTypeSv.
            if ((InputSocketTypeSv[SocketNo].Data == ((byte)RackInputSocketTypes.MicIn)) && (MicGainSv[SocketNo] != null))
            {
                MicGainRef[SocketNo] = MicGainSv[SocketNo].Data;

                MicGainOffset[SocketNo] = MicGainSv[SocketNo].Data - MicGainRef[SocketNo];

                // Test for offset possibly being out of the -20 to 20dB range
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
                { Logger.Write("GainDriver Error",ClassSettings.Default.ProcessName); }
            }


        }

        public void ProcessMicTracking(byte data) // if zero we are ON
        {
            // process each mic assigned to this x-point that are close together
            // if we start messing about with the Mic Auto portion of the system then
            // we have to try to group our tasks together

            // Cant use the above method as the dsp class does not have mic auto functions running
            // for speed so we have to manually reset same here reset mic auto
            for (ushort loop = 0; loop < InputSocketTypeSv.Length; loop++)
            {
                if (InputSocketTypeSv[loop].Data == ((byte)RackInputSocketTypes.MicIn))
                {
                    // Every MicIn socket receives the tracking state. Only data 1 also
                    // re-references the gain, and UpdateFpga then runs in both cases.
                    GainDriver[loop]?.MicTracking(data);
                    //Code to Add or Remove the When Off after switching Mic to Tracking
                    if (data == 1)
                    {
                        MicGainRef[loop] = MicGainSv[loop].Data;
                        MicGainOffset[loop] = MicGainSv[loop].Data - MicGainRef[loop];

                        // Test for offset possibly being out of the -20 to 20dB range
                        if (MicGainOffset[loop] > 20)
                        {
                            MicGainOffset[loop] = 20;
                        }
                        else if (MicGainOffset[loop] < -20)
                        {
                            MicGainOffset[loop] = -20;
                        }
                        GainDriver[loop]?.MicOffset(MicGainOffset[loop]);
                    }
                    GainDriver[loop]?.UpdateFpga();
                }
            }
        }

        /// <summary>
        /// Used to restore defaults after an initialisation has occured
        /// </summary>
        public override void restoreDefaultValues()
        {

            foreach (KeyValuePair<StateVariableIDs.IORackControlSvIds, StateVars> KeySv in SvMap)
            {
                StateVars Sv = KeySv.Value;
                // Only SVs flagged as resettable are restored. In the constructor, the external
                // rack mic controls are the ones created with ReSettableSV.
                if (Sv.DefaultsResetable == true)
                {
                    Sv.CopyFromDefault();
                    ProcessRestoreDefaultValues((ushort)KeySv.Key, Sv);
                }
            }

        }

        public void SaveMicAmp(ushort SocketNo, bool data, bool IsAB, AudioObject ObjectSource, ushort SocketNotwo)
        {
            // for balance updates
            bool fSingle = false;

            SocketNo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            // 0xffff means there is no second socket. Any other value is reduced in the same way
            // as SocketNo.
            if (SocketNotwo == 0xffff)
            {
                fSingle = true;
            }
            else
            {
                SocketNotwo %= (ushort)BaseObject.MaxNumberOfInputsPerRack;
            }

            if (InputList[SocketNo] != null)
            {
                // The constructor creates the three mic SVs together, so a non-null PhantomPowerSv
                // means the other two exist as well.
                if (PhantomPowerSv[SocketNo] != null)
                {
                    PhantomPowerSv[SocketNo].AutomationSafeFlag = data;
                    MicLineSwitchSv[SocketNo].AutomationSafeFlag = data;
                    MicGainSv[SocketNo].AutomationSafeFlag = data;
                }

                // Stored so that AssignInputAudioPatch can pass the same value to patches added
                // later.
                MicAmpSafe[SocketNo] = data;

                foreach (PatchSave patch in InputList[SocketNo])
                {
                    // When IsAB is false, each patch gets the flag under its own patch number (18
                    // stays 18, anything else becomes 19). When IsAB is true, every patch gets 18,
                    // and also 19 when a second socket was given and that socket has a patch list.
                    if (IsAB == false)
                    {
                        if (patch.patch == 18)
                            patch.objectSource.UpdateFromRackSafe(18, data);
                        else
                            patch.objectSource.UpdateFromRackSafe(19, data);
                    }

                    else
                    {
                        patch.objectSource.UpdateFromRackSafe(18, data);

                        if (fSingle == false)
                        {
                            if (InputList[SocketNotwo] != null)
                            {
                                patch.objectSource.UpdateFromRackSafe(19, data);
                            }

                        }
                    }
                }
            }
        }



        /// <summary>
        /// One patch of an object onto a socket. Removal needs both fields to match.
        /// </summary>
        public class PatchSave
        {
            public PatchSave(ushort P, AudioObject O)
            {
                patch = P;
                objectSource = O;
            }

            public ushort patch;
            public AudioObject objectSource;
        }

        /// <summary>
        /// Handlers receive the raw SV ID and work out the socket index from it.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);


        private static int counter = 0;

        private static char[] LocalLetterIdents = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H' };

        private static char[] LocalNumberIdents = {'1','2','3','4','5','6','7','8'};

    }
}
