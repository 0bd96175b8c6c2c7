/*
 * Holds the state of one input channel: a large set of state-variable objects for fader, trim, on,
 * solo, select, patching, insert, direct and main outputs, VCA and mute groups and safes, plus
 * dictionaries keyed by input-channel state-variable IDs. The constructor binds the channel to its
 * device, and simple properties expose the raw byte value of some mode switches. The SafeData
 * setter keeps the recall-safe bytes in memory and also writes them as Base64 into an XML settings
 * file on the system drive, then copies that file into the current project.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Galritra.Objects;
using System.Xml.Linq;
using System.IO;
using Tftp.Net;
using CDC_Globals;
using GalritraDataLib;

namespace TalmeLin
{
    public partial class InputChannel: AudioObject
    {
        #region Public Variables/objects

        /// <summary>
        /// The length is MaxOutputChannels/2 using integer division, so an odd channel count rounds
        /// down. Only the array is created here, so every slot starts as null.
        /// </summary>
        public InputBusObject[] BusObjectArray = new InputBusObject[MaxOutputChannels/2];
        /// <summary>
        /// Maps each input-channel state-variable ID to the handler run for it. The 500 is only an
        /// initial capacity; the dictionary grows past it if needed.
        /// </summary>
        public Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, CommandHandler> SvFunctionMap = new Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, CommandHandler>(500);
        
        #endregion

        #region Private variables/objects

        /// <summary>
        /// These three maps go from a state-variable ID to a flag. Each starts empty with room for
        /// 130 entries before it has to resize.
        /// </summary>
        Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, bool> StereoLeftMap  = new Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, bool>(130);
        Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, bool> LinkedLeftMap  = new Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, bool>(130);
        Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, bool> LinkedRightMap = new Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, bool>(130);

        /// <summary>
        /// Maps state-variable IDs to their state-variable objects. The capacity of 500 matches
        /// SvFunctionMap.
        /// </summary>
        public Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, StateVars> SvMap = new Dictionary<StateVariablesIds.StateVariableIDs.InputChannelSvIds, StateVars>(500);

        /// <summary>
        /// The assigned mute and VCA group variables start at 255, while most switches below start
        /// at 0. Their second argument is false, where many channel variables pass ReSettableSV.
        /// </summary>
        StateVarsSwitch AssignedMuteGrpSv     = new StateVarsSwitch(255, false, false);
        StateVarsSwitch AssignedVcaGrpSv      = new StateVarsSwitch(255, false, false);
        /// <summary>
        /// The fader starts at DspDriver.Min_dBs, while its trim starts at DspDriver.Zero_dBs.
        /// </summary>
        StateVarsGain ChannelFaderSv          = new StateVarsGain(DspDriver.Min_dBs, ReSettableSV, false);
        StateVarsGain ChannelFaderTrimSv      = new StateVarsGain(DspDriver.Zero_dBs, ReSettableSV, false);
        StateVarsSwitch ChannelModeSv         = new StateVarsSwitch(0, ReSettableSV, false);
        StateVarsString ChannelNameSv         = new StateVarsString("Channel Name", ReSettableSV, false);
        StateVarsSwitch ChannelOnSv           = new StateVarsSwitch(0, ReSettableSV, false);
        StateVarsSwitch ChannelSoloPressAndHoldSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch ChannelSoloPressedSv  = new StateVarsSwitch(0, false, false);
        StateVarsSwitch ChannelSoloReleasedSv = new StateVarsSwitch(0, false, false);
        /// <summary>
        /// The solo mode starts at 2 and the select mode starts at 1, and the ChannelSoloMode and
        /// ChannelSelectMode properties return these bytes.
        /// </summary>
        StateVarsSwitch ChannelSoloModeSv     = new StateVarsSwitch(2, false, false);
        StateVarsSwitch ChannelSoloStatusSv   = new StateVarsSwitch(0, false, false);
        StateVarsGain SendTrimSV              = new StateVarsGain(0, ReSettableSV, false);
        StateVarsSwitch SendTrimEnableSV      = new StateVarsSwitch(Switch_ON, ReSettableSV, false);
        StateVarsSwitch ZeroTrimSv                = new StateVarsSwitch(0, false, false);
        StateVarsSwitch ChannelSelectPressAndHoldSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch ChannelSelectPressedSv  = new StateVarsSwitch(0, false, false);
        StateVarsSwitch ChannelSelectReleasedSv = new StateVarsSwitch(0, false, false);
        StateVarsSwitch ChannelSelectModeSv     = new StateVarsSwitch(1, false, false);
        StateVarsSwitch ChannelSelectStatusSv   = new StateVarsSwitch(0, false, false);
        StateVarsSwitch SelectStatusColourSv    = new StateVarsSwitch(16, false, false);

        /// <summary>
        /// Starts true, so a newly built channel reports that no input is patched.
        /// </summary>
        public bool NoInputPatched = true;

        StateVarsSwitch InsertReturnEnableSwSV                    = new StateVarsSwitch(0, false, false);
        StateVarsString InsertReturnPatchNameSv                   = new StateVarsString(UnAssignedSystemSocketName, false, false);
        StateVarsSwitch16 InsertReturnAudio_PatchSv               = new StateVarsSwitch16(0, ReSettableSV, false);
        StateVarsSwitch InsertReturnTypeSv                        = new StateVarsSwitch(0, ReSettableSV, false);
        public readonly StateVarsSwitch16 InsertSendAudio_PatchSv = new StateVarsSwitch16(0, ReSettableSV, false);
        public readonly StateVarsSwitch16 DirectOutputAudio_PatchSv = new StateVarsSwitch16(0, ReSettableSV, false);
        StateVarsString DirectOutputPatchNameSv                   = new StateVarsString(UnAssignedSystemSocketName, false, false);
        public readonly StateVarsSwitch16 InsertSendAudio_SourceSv = new StateVarsSwitch16(0, ReSettableSV, false);
        /// <summary>
        /// The main output source starts at 768, unlike the other patch and source variables here,
        /// which all start at 0.
        /// </summary>
        public readonly StateVarsSwitch16 MainOutputAudio_SourceSv = new StateVarsSwitch16(768, ReSettableSV, false);
        public readonly StateVarsSwitch16 DirectOutputAudio_SourceSv = new StateVarsSwitch16(0, ReSettableSV, false);
        public readonly StateVarsSwitch InsertReturnSourceSv      = new StateVarsSwitch(0, ReSettableSV, false);

        StateVarsString InsertSendPatchNameSv                   = new StateVarsString("UnAssigned", false, false);
        StateVarsSwitch16 MainOutputAudio_PatchSv                 = new StateVarsSwitch16(0, false, false);
        StateVarsString MainOutputPatchNameSv                     = new StateVarsString(UnAssignedSystemSocketName, false, false);
        public readonly StateVarsSwitch InsertReturnSwSv          = new StateVarsSwitch(0, false, false);
        public readonly StateVarsSwitch DanDuganSwSv              = new StateVarsSwitch(0, false, false);
        StateVarsSwitch32 InputStatusSv                           = new StateVarsSwitch32(0, false, false);

        public StateVarsGain MicGainRightChannelSV                = new StateVarsGain(DspDriver.Zero_dBs, false, false);
        public StateVarsGain TrimRightChannelSV                   = new StateVarsGain(DspDriver.Zero_dBs, false, false);
        StateVarsDegree Mix_PanRightSV                            = new StateVarsDegree(0, false, false);
        public readonly StateVarsByte PanToGroupActiveSV          = new StateVarsByte(0, false, false);
        StateVarsString MuteAssignNameSv                          = new StateVarsString("", false, false);
        /// <summary>
        /// The block starts as a single byte of value 80, since Convert.ToByte(80) is just that
        /// byte. The VCA, copy and safe blocks below are set up the same way.
        /// </summary>
        StateVarsBlock MuteGroupAssArraySv                        = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false, false);
        /// <summary>
        /// readonly fixes the array reference only. Its MaxMuteGrps entries start at zero and can
        /// still be written.
        /// </summary>
        readonly byte[] MuteGroupMuteDataArray                    = new byte[MaxMuteGrps];
        StateVarsSwitch MuteGrpSv                                 = new StateVarsSwitch(0, false, false);

        StateVarsSwitch OnOffFlashStatusSv                        = new StateVarsSwitch(112, false, false);
        StateVarsSwitch OnOffStatusColourSv                       = new StateVarsSwitch(32, false, false);
        StateVarsGain InsertReturnTrimSV                          = new StateVarsGain(0, false, false);
        StateVarsSwitch SoloStatusColourSv                        = new StateVarsSwitch(96, false, false);
        StateVarsSwitch StereoBalanceSwSV                         = new StateVarsSwitch(0 , false , false);
        StateVarsString VcaAssignNameSv                           = new StateVarsString("", false, false);
        StateVarsBlock VcaGroupAssArraySv                         = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false, false);
        readonly StateVarsBlock CopyInputActivateSv               = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false, false);
        /// <summary>
        /// The three VCA arrays each hold MaxVcas entries and start zeroed.
        /// </summary>
        readonly float[] VcaGroupGainDataArray                    = new float[MaxVcas];
        readonly byte[] VcaGroupOnDataArray                       = new byte[MaxVcas];
        readonly byte[] VcaSoloOnArray                            = new byte[MaxVcas];

        /// <summary>
        /// Safes. 
        /// SoloSafe, HardMute and ChannelOpen are in each channel
        /// </summary>
        public readonly StateVarsSwitch SoloSafeSv                = new StateVarsSwitch(0, ReSettableSV, false);
        /// <summary>
        /// Like SoloSafeSv, hard mute and channel-open start off and pass ReSettableSV.
        /// </summary>
        StateVarsSwitch HardMuteSv                                = new StateVarsSwitch(0, ReSettableSV, false);
        StateVarsSwitch ChannelOpenSv                             = new StateVarsSwitch(0, ReSettableSV, false);
        StateVarsSwitch PandHStatusSv                             = new StateVarsSwitch(0, false, false);

        /// <summary>
        /// This is separate from HardMuteSv and the HardMuteActive property, and it starts at 0.
        /// </summary>
        StateVarsSwitch HardMuteStatus                            = new StateVarsSwitch(0, false, false);

        // Input Channel to Engine
        StateVarsSwitch VcaMuteSv                                 = new StateVarsSwitch(1, false, false);
        /// <summary>
        /// Each of these fixed-value variables holds a constant starting value: minimum and zero
        /// gain, off and on, and an empty string.
        /// </summary>
        StateVarsGain Dummy_Fader                                 = new StateVarsGain(DspDriver.Min_dBs, false, false);
        StateVarsGain Dummy_Encoder                               = new StateVarsGain(DspDriver.Zero_dBs, false, false);
        StateVarsSwitch Dummy_Switch_OFF                          = new StateVarsSwitch(0, false, false);
        StateVarsSwitch Dummy_Switch_ON                           = new StateVarsSwitch(1, false, false);
        StateVarsString Dummy_String                              = new StateVarsString("", false, false);
        
        // Console Engine Viewer use bit masking to tell if a patch has been made
        public readonly StateVarsSwitch16 SavedPatchsV = new StateVarsSwitch16(0, false, false);

        /// <summary>
        /// Unlike its trailing comment, the value is a byte switch, so any value other than 0 or 1
        /// is possible at this level.
        /// </summary>
        readonly StateVarsSwitch CopyModeSv                              = new StateVarsSwitch(0, false, false); // if this is 0 no copy if 1 copy

        /// <summary>
        /// Backing store for the SafeData property.
        /// </summary>
        StateVarsBlock SafeDataVal                                       = new StateVarsBlock(new byte[] {Convert.ToByte(80)}, false, false);
        /// <summary>
        /// Starts as four zero bytes.
        /// </summary>
        readonly StateVarsBlock DisplayStatusBlockSv                     = new StateVarsBlock(new byte[4], false, false);

        /// used for logic code
        List<cAssignVcaTo> VcaAssignList         = new List<cAssignVcaTo>();
        /// <summary>
        /// Together with the VCA lists, these start empty.
        /// </summary>
        List<cAssignDGTo> DGAssignList           = new List<cAssignDGTo>();
        List<cAssignVcaTo> VcaUnAssignList       = new List<cAssignVcaTo>();
        List<cAssignVcaTo> VcaUnAssign255List    = new List<cAssignVcaTo>();

        /// <summary>
        /// Starts at unity gain, DspDriver.Zero_dBs.
        /// </summary>
        float ExternalTalkBackGain               = DspDriver.Zero_dBs;
        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor runs first. The explicit cast then throws InvalidCastException if
        /// dm is not an AudioDevice, and in that case InitAudioArrays never runs.
        /// </summary>
        public InputChannel(DeviceManager dm)
            : base(dm)
        {
            MyAudioDevice = (AudioDevice)dm;
            InitAudioArrays();
        }

        #endregion
        
        #region Properties
        
        /// <summary>
        /// Gets the channel Mode.
        /// </summary>
        /// <value>The channel mode.</value>
        public byte ChannelMode
        {
            get
            {
                // Returns the stored byte directly, with no range check.
                return ChannelModeSv.Data;
            }
        }

        /// <summary>
        /// Gets the solo mode.
        /// </summary>
        /// <value>The solo mode.</value>
        public byte ChannelSoloMode
        {
            get
            {
                return ChannelSoloModeSv.Data;
            }
        }

        /// <summary>
        /// Gets the Input Channel SoloStatus
        /// </summary>
        /// <value>The ChannelSoloStatus</value>
        public byte ChannelSoloStatus
        {
            get
            {
                return ChannelSoloStatusSv.Data;
            }
        }

        /// <summary>
        /// Gets the Input Channel Select Mode
        /// </summary>
        /// <value>The ChannelSelectMode</value>
        public byte ChannelSelectMode
        {
            get
            {
                return ChannelSelectModeSv.Data;
            }
        }

        /// <summary>
        /// These auto-properties are not tied to any state variable, so they start false until
        /// assigned.
        /// </summary>
        public bool SIPActive { get; set; }
        public bool IsChannelOn { get; set; }
        public bool HardMuteActive { get; set; }
       
        /// <summary>
        /// Wraps GSafe. Turning it off also clears PatchingSafe and HeadampSafe, but turning it on
        /// leaves them as they were. For example, setting true and then false leaves all three
        /// false.
        /// </summary>
        bool GlobalSafe
        {
            get
            {
                return GSafe;
            }
            set
            {
                GSafe = value;

                // Only the false case changes the dependent safes.
                if (!value)
                {
                    PatchingSafe = value;
                    HeadampSafe = value;
                }
            }
        }

        public byte[] SafeData
        {
            get
            {
                return SafeDataVal.Data;
            }
            set
            {
                // The in-memory value is set before any file work, so it stays set even if the
                // save below fails.
                SafeDataVal.Data = value;

                try
                {
                    // Only the root of the system directory is used, so the settings path is built
                    // from the drive root.
                    DirectoryInfo di = new DirectoryInfo(Environment.SystemDirectory);//get the root drive letter normally c:
                    string fileName = Path.Combine(di.Root.Name, EcoProp.GalritraUserSettings, EcoProp.GalritraRecallSafeSettingFile);
                    // XDocument.Load throws if the file is missing or not valid XML, and that
                    // skips the rest of the block.
                    XDocument xDoc = XDocument.Load(fileName);
                    // Element returns null when there is no Inputs element, and the
                    // SetElementValue call below would then throw.
                    XElement xBP = xDoc.Root.Element("Inputs");

                    // Converts the bytes to Base64. For example, the single byte {80} becomes
                    // "UA==". A null value throws ArgumentNullException here.
                    var xEle = Convert.ToBase64String(value);
                    // Creates or replaces the child element named after this channel's Name, so
                    // each channel keeps exactly one entry under Inputs.
                    xBP.SetElementValue(base.Name, xEle);
                    // The file must be saved before it is copied into the current project, or the
                    // project would get the old contents.
                    xDoc.Save(fileName);
                    ((AudioDevice)MyDeviceManager).SaveFileToCurrentProject(EcoProp.GalritraRecallSafeSettingFile, fileName);
                }
                catch
                {
                    // Every exception from the block above ends here, including save and copy
                    // failures, and each one prints this same message and nothing is rethrown.
                    Console.WriteLine("Recall Safe data Doesnt exist");
                }
            }
        }

        #endregion
    }
}
