/*
 * Holds this part of the input channel's state: a set of state-variable objects with the startup
 * values for fader, mute, solo, select, patching, insert, group assignment and recall-safe
 * settings, plus dictionaries keyed by input-channel state-variable IDs. The constructor binds the
 * channel to its device manager as an AudioDevice and then calls InitAudioArrays. The GlobalSafe
 * property ties the patching and headamp safe flags to the global flag when it is turned off.
 * SafeData keeps the recall-safe bytes in memory and also writes them, Base64-encoded, into an XML
 * settings file, which it then copies into the current project.
 */
using System;
using Galritra;
using Galritra.Objects;
using System.Collections.Generic;
using System.Xml;
using Galritra.Properties;
using Galritra.Device_Files;
using Galritra.Devices.Audio;
using Galritra.Devices;
using GalritraClassLib;
using GalritraDataLib;
using Galritra.Devices.Dante;
using Galritra.Devices.Events;
using Galritra.View;
using Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
    public partial class InputChannel : AudioObject
    {
        /// <summary>
        /// One bus object per pair of output channels; integer division drops an odd last channel,
        /// so with 33 outputs this still gives 16 slots.
        /// </summary>
        public InputBusObject[] BusObjectArray = new InputBusObject[MaxOutputChannels / 2];
        /// <summary>
        /// The 500 is only an initial capacity for the ID-to-handler lookup, not a limit; the map
        /// starts empty.
        /// </summary>
        public Dictionary<StateVariableIDs.InputChannelSvIds, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.InputChannelSvIds, CommandHandler>(500);
        /// <summary>
        /// These three maps share the same ID key type and start empty; 130 is an initial capacity
        /// only.
        /// </summary>
        private Dictionary<StateVariableIDs.InputChannelSvIds, bool> StereoLeftMap = new Dictionary<StateVariableIDs.InputChannelSvIds, bool>(130);
        private Dictionary<StateVariableIDs.InputChannelSvIds, bool> LinkedLeftMap = new Dictionary<StateVariableIDs.InputChannelSvIds, bool>(130);
        private Dictionary<StateVariableIDs.InputChannelSvIds, bool> LinkedRightMap = new Dictionary<StateVariableIDs.InputChannelSvIds, bool>(130);
        /// <summary>
        /// Lookup from state-variable ID to the object holding its value; it starts empty and sizes
        /// itself as entries are added.
        /// </summary>
        public Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> SvMap = new Dictionary<StateVariableIDs.InputChannelSvIds, StateVars>(500);
        /// <summary>
        /// The second constructor argument is ReSettableSV on fields such as fader, name and
        /// patches, and false on status, colour and assignment fields like these two.
        /// </summary>
        private readonly StateVarsSwitch AssignedMuteGrpSv = new StateVarsSwitch(0xFF, false);
        private readonly StateVarsSwitch AssignedVcaGrpSv = new StateVarsSwitch(0xFF, false);
        /// <summary>
        /// The fader starts at DspDriver.Min_dBs, while its trim and the right-channel gains start
        /// at DspDriver.Zero_dBs.
        /// </summary>
        private readonly StateVarsGain ChannelFaderSv = new StateVarsGain(DspDriver.Min_dBs, ReSettableSV);
        private readonly StateVarsGain ChannelFaderTrimSv = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV);
        /// <summary>
        /// This plain flag is separate from ChannelOnSv below, and nothing in this part keeps the
        /// two in step.
        /// </summary>
        public bool IsChannelOn { get; set; } = false;
        public readonly StateVarsSwitch SoloSafeSv = new StateVarsSwitch(0x00, ReSettableSV);
        private readonly StateVarsSwitch ChannelModeSv = new StateVarsSwitch(0x00, ReSettableSV);
        private readonly StateVarsString ChannelNameSv = new StateVarsString("Channel Name", ReSettableSV);
        private readonly StateVarsSwitch ChannelOnSv = new StateVarsSwitch(0, ReSettableSV);
        private readonly StateVarsSwitch ChannelSoloPressAndHoldSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch ChannelSoloPressedSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch ChannelSoloReleasedSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch ChannelSoloModeSv = new StateVarsSwitch(0x02, false);
        private readonly StateVarsSwitch ChannelSoloStatusSv = new StateVarsSwitch(0x00, false);
        private readonly StateVarsSwitch HardMuteSv = new StateVarsSwitch(0x00, ReSettableSV);
        private readonly StateVarsGain SendTrimSV = new StateVarsGain(0, ReSettableSV);
        private readonly StateVarsSwitch SendTrimEnableSV = new StateVarsSwitch(Switch_ON, ReSettableSV);
        private readonly StateVarsSwitch ZeroTrimSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch ChannelSelectPressAndHoldSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch ChannelSelectPressedSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch ChannelSelectReleasedSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch ChannelSelectModeSv = new StateVarsSwitch(0x01, false);
        private readonly StateVarsSwitch ChannelSelectStatusSv = new StateVarsSwitch(0x00, false);
        private readonly StateVarsSwitch SelectStatusColourSv = new StateVarsSwitch(16, false);
        /// <summary>
        /// Starts true, so a new channel counts as having no input patched until it is set.
        /// </summary>
        public bool NoInputPatched = true;
        private readonly StateVarsSwitch InsertReturnEnableSwSV = new StateVarsSwitch(0x00, false);
        private readonly StateVarsString InsertReturnPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false);
        private readonly StateVarsSwitch16 InsertReturnAudio_PatchSv = new StateVarsSwitch16(0x0000, ReSettableSV);
        private readonly StateVarsSwitch InsertReturnTypeSv = new StateVarsSwitch(0, ReSettableSV);
        public readonly StateVarsSwitch16 InsertSendAudio_PatchSv = new StateVarsSwitch16(0x0000, ReSettableSV);
        public readonly StateVarsSwitch16 DirectOutputAudio_PatchSv = new StateVarsSwitch16(0x0000, ReSettableSV);
        private readonly StateVarsString DirectOutputPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false);
        public readonly StateVarsSwitch16 InsertSendAudio_SourceSv = new StateVarsSwitch16(0x0000, ReSettableSV);
        /// <summary>
        /// Unlike the other patch and source fields, which start at 0x0000, the main output source
        /// starts at 768.
        /// </summary>
        public readonly StateVarsSwitch16 MainOutputAudio_SourceSv = new StateVarsSwitch16(768, ReSettableSV);
        public readonly StateVarsSwitch16 DirectOutputAudio_SourceSv = new StateVarsSwitch16(0x0000, ReSettableSV);
        public readonly StateVarsSwitch InsertReturnSourceSv = new StateVarsSwitch(0x00, ReSettableSV);
        private readonly StateVarsString InsertSendPatchNameSv = new StateVarsString("UnAssigned", false);
        private readonly StateVarsSwitch16 MainOutputAudio_PatchSv = new StateVarsSwitch16(0x0000, false);
        private readonly StateVarsString MainOutputPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false);
        public readonly StateVarsSwitch InsertReturnSwSv = new StateVarsSwitch(0x00, false);
        public readonly StateVarsSwitch DanDuganSwSv = new StateVarsSwitch(0x00, false);
        public StateVarsGain MicGainRightChannelSV = new StateVarsGain(DspDriver.Zero_dBs, false);
        public StateVarsGain TrimRightChannelSV = new StateVarsGain(DspDriver.Zero_dBs, false);
        private readonly StateVarsDegree Mix_PanRightSV = new StateVarsDegree(0, false);
        public readonly StateVarsByte PanToGroupActiveSV = new StateVarsByte(0, false);
        private readonly StateVarsSwitch32 InputStatusSv = new StateVarsSwitch32(0u, false);
        private readonly StateVarsString MuteAssignNameSv = new StateVarsString("", false);
        /// <summary>
        /// Each block state variable here starts as a one-byte array holding 80; Convert.ToByte(80)
        /// yields that same byte.
        /// </summary>
        private readonly StateVarsBlock MuteGroupAssArraySv = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false);
        /// <summary>
        /// One byte per mute group, sized by MaxMuteGrps and zero-filled by the runtime.
        /// </summary>
        private readonly byte[] MuteGroupMuteDataArray = new byte[MaxMuteGrps];
        private readonly StateVarsSwitch MuteGrpSv = new StateVarsSwitch(0, false);
        private readonly StateVarsSwitch OnOffStatusColourSv = new StateVarsSwitch(32, false);
        private readonly StateVarsSwitch OnOffFlashStatusSv = new StateVarsSwitch(112, false);
        private readonly StateVarsGain InsertReturnTrimSV = new StateVarsGain(0, false);
        private readonly StateVarsSwitch SoloStatusColourSv = new StateVarsSwitch(96, false);
        private readonly StateVarsSwitch StereoBalanceSwSV = new StateVarsSwitch(0, false);
        private readonly StateVarsString VcaAssignNameSv = new StateVarsString("", false);
        private readonly StateVarsBlock VcaGroupAssArraySv = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false);
        private readonly StateVarsBlock CopyInputActivateSv = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false);
        /// <summary>
        /// The assignment lists start empty, and each is a separate instance per channel.
        /// </summary>
        private List<cAssignVcaTo> VcaAssignList = new List<cAssignVcaTo>();
        private List<cAssignDGTo> DGAssignList = new List<cAssignDGTo>();
        private List<cAssignVcaTo> VcaUnAssignList = new List<cAssignVcaTo>();
        private List<cAssignVcaTo> VcaUnAssign255List = new List<cAssignVcaTo>();
        /// <summary>
        /// One gain, on-byte and solo-byte slot per VCA; all three arrays are sized by MaxVcas and
        /// start at zero.
        /// </summary>
        private readonly float[] VcaGroupGainDataArray = new float[MaxVcas];
        private readonly byte[] VcaGroupOnDataArray = new byte[MaxVcas];
        private readonly byte[] VcaSoloOnArray = new byte[MaxVcas];
        private bool TempMuteStatus = false;
        private float ExternalTalkBackGain = DspDriver.Zero_dBs;
        private bool EnableTBtoMonStatus = false;
        private bool EnableTBtoPhoneStatus = false;
        private readonly StateVarsSwitch ChannelOpenSv = new StateVarsSwitch(0x00, ReSettableSV);
        private readonly StateVarsSwitch PandHStatusSv = new StateVarsSwitch(0x00, false);
        private readonly StateVarsSwitch HardMuteStatus = new StateVarsSwitch(0x00, false);
        private readonly StateVarsSwitch VcaMuteSv = new StateVarsSwitch(0x01, false);
        /// <summary>
        /// These Dummy_ objects hold fixed defaults for a fader, an encoder, off and on switches
        /// and an empty string.
        /// </summary>
        private readonly StateVarsGain Dummy_Fader = new StateVarsGain(DspDriver.Min_dBs, false);
        private readonly StateVarsGain Dummy_Encoder = new StateVarsGain(DspDriver.Zero_dBs, false);
        private readonly StateVarsSwitch Dummy_Switch_OFF = new StateVarsSwitch(0x00, false);
        private readonly StateVarsSwitch Dummy_Switch_ON = new StateVarsSwitch(0x01, false);
        private readonly StateVarsString Dummy_String = new StateVarsString("", false);
        public readonly StateVarsSwitch16 SavedPatchsV = new StateVarsSwitch16(0x00, false);
        private readonly StateVarsSwitch CopyModeSv = new StateVarsSwitch(0x00, false);
        private StateVarsBlock SafeDataVal = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false);
        /// <summary>
        /// Four zero bytes, unlike the other blocks, which start with a single byte.
        /// </summary>
        private readonly StateVarsBlock DisplayStatusBlockSv = new StateVarsBlock(new byte[4], false);
        /// <summary>
        /// Starts at 0 and is not read or written anywhere in this part.
        /// </summary>
        private byte SavedChannelOnStatus = 0;
        private bool GSafe = false;
        private bool HeadampSafe = false;
        private bool PatchingSafe = false;

        /// <summary>
        /// base(dm) runs first; the cast throws InvalidCastException if dm is not an AudioDevice,
        /// and MyAudioDevice is assigned before InitAudioArrays is called.
        /// </summary>
        public InputChannel(DeviceManager dm) : base(dm)
        {
            MyAudioDevice = (AudioDevice)dm;
            InitAudioArrays();
        }
        /// <summary>
        /// These read-only properties return the current Data byte of the matching state variable
        /// at each call.
        /// </summary>
        public byte ChannelMode { get { return ChannelModeSv.Data; } }
        public byte ChannelSoloMode { get { return ChannelSoloModeSv.Data; } }
        public byte ChannelSoloStatus { get { return ChannelSoloStatusSv.Data; } }
        public byte ChannelSelectMode { get { return ChannelSelectModeSv.Data; } }
        public bool SIPActive { get; set; }
        public bool HardMuteActive { get; set; }
        /// <summary>
        /// Turning this off also clears PatchingSafe and HeadampSafe; turning it on leaves them as
        /// they were. For example, with HeadampSafe true, setting GlobalSafe to false makes
        /// HeadampSafe false, and setting it back to true keeps it false.
        /// </summary>
        private bool GlobalSafe
        {
            get { return GSafe; }
            set
            {
                GSafe = value;
                if (value == false)
                {
                    PatchingSafe = value;
                    HeadampSafe = value;
                }
            }
        }
        /// <summary>
        /// The getter returns the array held in SafeDataVal.
        /// </summary>
        public byte[] SafeData
        {
            get => SafeDataVal.Data;
            set
            {
                // The in-memory value is stored before any file work, so it stays set even when
                // the write below fails.
                SafeDataVal.Data = value;
                try
                {
                    // The path starts at the root of the Windows system directory, such as "C:\",
                    // joined with the user-settings folder and the recall-safe file name from
                    // EcoProp.
                    var saveFolder = new System.IO.DirectoryInfo(Environment.SystemDirectory);
                    var tempFile = System.IO.Path.Combine(saveFolder.Root.Name, EcoProp.GalritraUserSettings, EcoProp.GalritraRecallSafeSettingFile);
                    // Load throws if the file is missing or is not well-formed XML, and the catch
                    // below handles it.
                    System.Xml.Linq.XDocument XDoc = System.Xml.Linq.XDocument.Load(tempFile);
                    // Element returns null when the root has no Inputs child, so the next call
                    // would throw and end up in the catch.
                    System.Xml.Linq.XElement eDsp = XDoc.Root.Element("Inputs");
                    // Base64 makes the raw bytes storable as element text; for example, the bytes
                    // 1, 2, 3 become "AQID".
                    string InputChRs3 = Convert.ToBase64String(value);
                    // SetElementValue creates or replaces a child element named after this
                    // channel. If Name is not a valid XML name, the conversion throws and the
                    // catch handles it.
                    eDsp.SetElementValue(this.Name, InputChRs3);
                    // The file is saved before it is copied, so the project receives the updated
                    // contents.
                    XDoc.Save(tempFile);
                    MyAudioDevice.SaveFileToCurrentProject(EcoProp.GalritraRecallSafeSettingFile ,tempFile);
                }
                catch
                {
                    // The bare catch takes any exception from the steps above, including the
                    // project copy, and prints this same message in every case.
                    Console.WriteLine("Recall Safe data Doesnt exist");
                }
            }
        }
    }
}
