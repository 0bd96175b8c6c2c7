/*
 * Receives every state-variable message for one output bus of the console. It decodes the value
 * into the state var registered in SvMap under its OutputChannelSvIds id, then runs the handler
 * registered for that id in SvFunctionMap, or, if there is none, only notifies that state var's
 * subscribers. The constructor fills both maps with its own state vars, those of the EQ, GEQ,
 * dynamics, pan and monitor sections, and one OutBusObject per output channel, so it must finish
 * before any message arrives. Handlers push gains, mutes, delays and patches to FaderDriver and
 * Micdriver, and keep the OutputStatusSV bit flags and colour codes current. When the bus width or
 * channel name marks this channel as one half of a pair, EntryPointMessage mirrors most messages
 * to the partner. Patch changes pass through SavedPatchsV and the validity tests, and other
 * channels release a socket before this one takes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Galritra.Messages;
using Galritra.Objects;
using GalritraDataLib;
using SharedResources;
using TalmeLin.Devices;
using static Galritra.Objects.BaseObject;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

// ReSharper disable once CheckNamespace
namespace TalmeLin
{
    /// <summary>
    /// One output bus. It owns its state vars and DSP drivers and is addressed by a ModuleID, whose
    /// offset from moduleaudiooutputchannel.Audiooutputchannel1 gives the zero-based channel index
    /// used for every driver, device-table and spoof address below.
    /// </summary>
    public class OutputChannel : AudioObject
    {

#region Private Data 
        #region Audio Buses
            /// <summary>
            /// Holds one OutBusObject per output channel, sized to MaxOutputChannels in
            /// InitAudioArrays. Each element registers its own state vars and handlers under its
            /// index in the constructor. SetBusColourFunction and upDateBusDriverSends walk the
            /// whole array.
            /// </summary>
            private OutBusObject[] BusObjectArray; //Array of all Matrix objects
        #endregion Audio Buses
        #region Audio Sections
            /// <summary>
            /// The processing sections are built in the constructor with this channel as owner and
            /// a fixed numeric argument. Each section then adds its state vars and handlers to
            /// SvMap and SvFunctionMap, so their ids share one id space with this class's own ids.
            /// </summary>
            private readonly Dynamics DynamicsSection;
            private readonly AudioEQ EqSection;
            private readonly AudioGEQ GeqSection;
            /// <summary>
            /// Receives the summed fader gain and the on/off value. ProcessFaderGain,
            /// ProcessMasterFaderGain, ProcessOn, ProcessMasterOn, ProcessHardMute, ProcessSIP and
            /// UpdateSIPMutes all write to it, so the value last sent by any of them is what the
            /// DSP holds.
            /// </summary>
            public readonly FaderDspDriver FaderDriver;
            private readonly AudioPan MainMixSection;
            /// <summary>
            /// Receives trim, delay, insert send/return, source gains and every output patch for
            /// this channel. The patch handlers set its patch and source properties first and then
            /// call ProcessOutputpatch or a Select method, so those properties must be written
            /// before the call.
            /// </summary>
            public readonly MicDspDriver Micdriver;
            public readonly AudioMonitor MonitorSection;
        #endregion Audio Sections
        #region Safes Data
            /// <summary>
            /// Stores one byte per output channel, indexed by the solo-safe button number passed to
            /// Process_SS. A button number at or above MaxOutputChannels throws
            /// IndexOutOfRangeException.
            /// </summary>
            private byte[] SoloSafeDataArray;       //Solo safe bits for each button
            /// <summary>
            /// Backs LSafe. Clearing it also clears EntireSafe and PatchingSafe, while setting it
            /// true leaves them unchanged. ProcessEntireSafe depends on this side effect and
            /// restores PatchingSafe afterwards.
            /// </summary>
            private bool LocalSafe
            {
                get
                {
                    return LSafe;
                }
                set
                {
                    LSafe = value;
                    if (!value)
                    {
                        EntireSafe = false;
                        PatchingSafe = false;
                    }
                }
            }

            /// <summary>
            /// Created at the end of the constructor. It is used by the safe methods to apply safe
            /// bytes to this channel's controls, so those methods need the full constructor to have
            /// run.
            /// </summary>
            private FrameSelectObj SafeAssignObj;
            private bool EntireSafe;
            private bool PatchingSafe;
            private bool LSafe;
        #endregion Safe Data
#endregion Private Data

#region Public Properties
            /// <summary>
            /// Passed unchanged to Micdriver.SelectReturnSource on every insert, enable, hard-mute
            /// and return-patch change.
            /// </summary>
            public bool NoInputPatched;
            /// <summary>
            /// Channel that EntryPointMessage forwards to when this channel's Name matches
            /// SystemMixChannelNames[0] or [1]. It must be set before such a message arrives.
            /// </summary>
            public OutputChannel LCRPairedChannelA;
            public OutputChannel LCRPairedChannelB;
            public bool SIPActive { get; set; }
            /// <summary>
            /// Partner used by EntryPointMessage when BusWidthSv is 2 or 3, and for the two listen
            /// channel names. It must be non-null in those cases or forwarding throws, and the
            /// outer catch then reports the exception.
            /// </summary>
            public OutputChannel PairedChannel;            // pointer to other of a pair (stereo/LCR)

            /// <summary>
            /// The getter returns SafeDataVal.Data. The setter stores the new bytes and then
            /// records them, base64-encoded, in the settings file. Element writes made through the
            /// getter, such as SafeData[0] = x, reach SafeDataVal.Data without running the setter,
            /// so they are not written to the file.
            /// </summary>
            public byte[] SafeData
            {
                get
                {
                    return SafeDataVal.Data;
                }
                set
                {
                    SafeDataVal.Data = value;

                    try
                    {
                        // Uses the root of the system directory's drive as the base folder. For
                        // example, a system directory under drive C gives the root name "C:\", to
                        // which the settings folder and recall-safe file name are appended.
                        DirectoryInfo di = new DirectoryInfo(Environment.SystemDirectory);
                        string systemRoot = Path.Combine(di.Root.Name, EcoProp.GalritraUserSettings, EcoProp.GalritraRecallSafeSettingFile);
                        XDocument xd = XDocument.Load(systemRoot);

                        // Each channel keeps its bytes in a child of the root's Outputs element. A
                        // missing file or a missing Outputs element raises an exception inside
                        // this try.
                        XElement safeElement = xd.Root.Element("Outputs");
                        string base64String = Convert.ToBase64String(value);
                      
                        // SetElementValue creates or replaces the child named after this channel's
                        // Name. A Name that is not a valid XML name throws, and that exception
                        // lands in the catch below.
                        safeElement.SetElementValue(Name, base64String);
                        xd.Save(systemRoot);
                        ((AudioDevice)MyDeviceManager).SaveFileToCurrentProject(EcoProp.GalritraRecallSafeSettingFile, systemRoot);
                    }
                    catch
                    {
                        // Any failure while loading, writing or saving only prints this line. The
                        // in-memory value set above stays changed even when the file was not
                        // updated.
                        Console.WriteLine("Recall Safe data Doesnt exist");
                    }
                }
            }

            /// <summary>
            /// Holds Switch_ON or Switch_OFF as last written by UpdateSoloStatus.
            /// </summary>
            public byte OutputSoloStatus
            {
                get
                {
                    return OutputSoloStatusSv.Data;
                }
            }
            /// <summary>
            /// Set and cleared only by ProcessHardMute. While it is true, ProcessOn, ProcessSIP and
            /// UpdateSIPMutes leave the DSP mute untouched, and Micdriver.SelectReturnSource
            /// receives it on every call.
            /// </summary>
            public bool HardMuteActive { get; set; }
            /// <summary>
            /// Set from the constructor's LCR argument. When true, the solo press, release, hold
            /// and status handlers return at once, and releasing a hard mute uses a fixed colour
            /// instead of one chosen by bus mode.
            /// </summary>
            private bool LCRChannel { get; set; }

        #region Statevariable Objects

            /// <summary>
            /// Bit flags rewritten by UpdatesInputStaustFlags. The bits used are 0x08 insert, 0x10
            /// return, 0x40 and 0x80 for the FxFlag send and return, 0x100 and 0x200 for the
            /// WavesFxFlag send and return, and 0x400 direct out.
            /// </summary>
            private StateVarsSwitch16 OutputStatusSV = new StateVarsSwitch16(0, false, false);                // bit significant Output Activity flags
            private StateVarsSwitch16 RightOutputStatusSV = new StateVarsSwitch16(0, false, false);
            /// <summary>
            /// The constructor arguments are only the initial capacities. Both dictionaries still
            /// grow if more ids are registered.
            /// </summary>
            public Dictionary<OutputChannelSvIds, CommandHandler> SvFunctionMap = new Dictionary<OutputChannelSvIds, CommandHandler>(340);
            public Dictionary<OutputChannelSvIds, StateVars> SvMap = new Dictionary<OutputChannelSvIds, StateVars>(550);
            /// <summary>
            /// Starts at 0xff. AssignVcaTo writes the group number, and DeAssignVcaTo writes 0.
            /// </summary>
            private readonly StateVarsSwitch AssignedMuteGrpSv = new StateVarsSwitch(0xff, false, false);
            private readonly StateVarsSwitch AssignedVcaGrpSv = new StateVarsSwitch(0xff, false, false);
            private readonly StateVarsSwitch BusModeSwSV = new StateVarsSwitch((byte)0, false, false);
            /// <summary>
            /// EntryPointMessage reads this value. At 2 it forwards to PairedChannel's right entry,
            /// and at 3 to its left entry. Because it is marked resettable, RestoreFactoryDefaults
            /// and restoreDefaultValues return it to its default.
            /// </summary>
            public readonly StateVarsSwitch BusWidthSv = new StateVarsSwitch((byte)0, ReSettableSV, false);
            /// <summary>
            /// Bus fader level. Both gain handlers add it to MasterFaderSv and VcaGainSV before
            /// clamping.
            /// </summary>
            private readonly StateVarsGain BusFaderSv = new StateVarsGain(DspDriver.Min_dBs, ReSettableSV, false);
            private readonly StateVarsString BusNameSv = new StateVarsString("Bus Name", false, false);     //assigned name for this Output channel
            /// <summary>
            /// On/off value that ProcessMasterOn sends to the DSP while MasterNoSv is non-zero.
            /// ProcessHardMute forces it to 0.
            /// </summary>
            private readonly StateVarsSwitch BusNoSv = new StateVarsSwitch(0, ReSettableSV, false);
            // savedpatch var for use when all we're doing is changing the patch config of the channel
            // but we need all the other validity checks to happen as well - savepatch is checked there also.
             StateVarsSwitch16 SavedPatchsV = new StateVarsSwitch16((ushort)0, false, false);
            /// <summary>
            /// Delay amount sent by ProcesDelayValue. DelayUnitsSV only changes what subscribers
            /// display and is not sent to Micdriver here.
            /// </summary>
            private readonly StateVarsTime DelaySV = new StateVarsTime(0, false, false);
            private readonly StateVarsSwitch DelayUnitsSV = new StateVarsSwitch((byte)1, false, false);
            private readonly StateVarsSwitch DelaySwSV = new StateVarsSwitch((byte)0, false, false);

            private readonly StateVarsGain SendTrimSV = new StateVarsGain(0, false, false);
            /// <summary>
            /// Both blocks start as a single byte of 80. Until longer safe data is loaded,
            /// ProcessPatchingSafe and ProcessEntireSafe return at their length checks.
            /// </summary>
            private readonly StateVarsBlock SafeBlock = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false, false);         //Safes for each section
            private StateVarsBlock SafeDataVal = new StateVarsBlock(new byte[] { Convert.ToByte(80) }, false, false);                //data stored in our project file

            private readonly StateVarsSwitch InsertReturnEnableSwSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch16 InsertReturn_AudioPatchSv = new StateVarsSwitch16((ushort)0, false, false);
            private readonly StateVarsSwitch16 InsertSendAudio_PatchSv = new StateVarsSwitch16((ushort)0, false, false);
            /// <summary>
            /// Starts at 193, the same index ProcessMicPatch reads from SystemInputSocketNames for
            /// the name.
            /// </summary>
            private readonly StateVarsSwitch16 MicInput_PatchSv = new StateVarsSwitch16((ushort)193, false, false);
            private readonly StateVarsSwitch16 DirectOutputAudio_PatchSv = new StateVarsSwitch16((ushort)0, false, false);
            /// <summary>
            /// The three source selectors are resettable. The patch tests set the insert-send and
            /// direct selectors to 0 when the return shares their socket.
            /// </summary>
            public readonly StateVarsSwitch16 InsertSendAudio_SourceSv = new StateVarsSwitch16((ushort)0, ReSettableSV, false);
            public readonly StateVarsSwitch16 MainOutputAudio_SourceSv = new StateVarsSwitch16((ushort)768, ReSettableSV, false);
            public readonly StateVarsSwitch16 DirectOutputAudio_SourceSv = new StateVarsSwitch16((ushort)0, ReSettableSV, false);
            public readonly StateVarsSwitch InsertReturnSwSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsString MicPatchNameSv = new StateVarsString("Mic", false, false);
            /// <summary>
            /// Each patch-name var starts as UnAssignedSystemSocketName and is replaced by the
            /// socket type text when a patch is taken or released.
            /// </summary>
            private readonly StateVarsString InsertReturnPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false, false);
            private readonly StateVarsString InsertSendPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false, false);
            private readonly StateVarsString DirectOutputPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false, false);
            private readonly StateVarsString MainOutputPatchNameSv = new StateVarsString(UnAssignedSystemSocketName, false, false);
            private readonly StateVarsSwitch16 MainOutputAudio_PatchSv = new StateVarsSwitch16(0x00, false, false);
            /// <summary>
            /// Master level, added to the bus fader and VCA gain. It starts at Zero_dBs, while
            /// InitAsLCR sets it to Min_dBs.
            /// </summary>
            private StateVarsGain MasterFaderSv = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            /// <summary>
            /// Result of the last ProcessMasterFaderGain call, clamped between Min_DSP_dBs and
            /// Max_dBs.
            /// </summary>
            private float MasterGain = DspDriver.Min_dBs;
            /// <summary>
            /// When this is 0, ProcessOn and ProcessMasterOn send 0 to the DSP whatever BusNoSv
            /// holds.
            /// </summary>
            private StateVarsSwitch MasterNoSv = new StateVarsSwitch(Switch_ON, false, false);
            private StateVarsGain TrimGainSV = new StateVarsGain(0, false, false);//input trim for all inputs
            private readonly StateVarsGain InsertReturnTrimSV = new StateVarsGain(0, false, false); // insert return trim
            private readonly StateVarsSwitch MuteGrpSv = new StateVarsSwitch((byte)0, false, false); // bit significant flags of mute groups assigned
            /// <summary>
            /// Colour code for the on button. It is rewritten by bus mode, hard mute, SIP and
            /// solo-safe handling, and InitAsLCR sets it to 0x70.
            /// </summary>
            private StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch((byte)96, false, false);
            private readonly StateVarsSwitch OnOffFlashStatusSv = new StateVarsSwitch((byte)112, false, false);
            private readonly StateVarsSwitch OutputSoloPressAndHoldSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch OutputSoloPressedSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch OutputSoloReleasedSv = new StateVarsSwitch((byte)0, false, false);
            /// <summary>
            /// Starts as AFL. UpdateSoloStatus overwrites it on every call, and ProcessSIP only
            /// drives the DSP mute when it equals SIP.
            /// </summary>
            public readonly StateVarsSwitch ChannelSoloModeSv = new StateVarsSwitch((byte)SoloModes.AFL, false, false);
            private readonly StateVarsSwitch OutputSoloStatusSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch SoloStatusColourSv = new StateVarsSwitch((byte)96, false, false);
            private readonly StateVarsSwitch OutputSelectStatusSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch SelectStatusColourSv = new StateVarsSwitch((byte)16, false, false);

            private readonly StateVarsSwitch OutputSelectPressAndHoldSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch OutputSelectPressedSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch OutputSelectReleasedSv = new StateVarsSwitch((byte)0, false, false);
            public readonly StateVarsSwitch ChannelSelectModeSv = new StateVarsSwitch((byte)SelectModes.Single, false, false);
            private readonly StateVarsString VcaAssignNameSv = new StateVarsString("", false, false); // Name of assigned VCA group
            private readonly StateVarsGain VcaGainSV = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            private readonly StateVarsSwitch ZeroTrimSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch PrevMonitorDimSv = new StateVarsSwitch((byte)0, false, false);
            /// <summary>
            /// Written by Process_SS. When it is 1, ProcessOn can act during SIP, and ProcessSIP
            /// only recolours the button instead of muting.
            /// </summary>
            private readonly StateVarsSwitch SoloSafeSv = new StateVarsSwitch((byte)0, false, false);
            readonly StateVarsGain MainSourceGainSv = new StateVarsGain(0, false, false);
            readonly StateVarsGain SecondSourceGainSv = new StateVarsGain(0, false, false);
            readonly StateVarsSwitch HardMuteSv = new StateVarsSwitch((byte)0, false, false);
            readonly StateVarsSwitch PandHStatusSv = new StateVarsSwitch((byte)0, false, false);
            /// <summary>
            /// Toggle state for ProcessHardMute, which reads it through getSV and flips it between
            /// 0 and 1. It is resettable, so default restores clear it.
            /// </summary>
            readonly StateVarsSwitch HardMuteStatus = new StateVarsSwitch((byte)0, ReSettableSV, false);
            /// <summary>
            /// CopyStereo, CopyMode and CopySourceSv mirror width, mode and source so that copy and
            /// paste can write them back through SetBusWidthFunction, SetBusModefromCopyFunction
            /// and SetBusSourceFunction.
            /// </summary>
            private readonly StateVarsSwitch CopyStereo = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsSwitch CopyMode = new StateVarsSwitch((byte)BusConfig.MIX, false, false);
            private readonly StateVarsSwitch CopySourceSv = new StateVarsSwitch((byte)0, false, false);
            readonly StateVarsSwitch SourceSv = new StateVarsSwitch((byte)0, false, false);
            private readonly StateVarsBlock DisplayStatusBlockSv = new StateVarsBlock(new byte[4], false, false);
            /// <summary>
            /// Dummy targets for controls and buttons with no function. Their handlers snap them
            /// back to fixed values: Min_dBs, Zero_dBs, 0 and 1.
            /// </summary>
            readonly StateVarsGain Dummy_Fader = new StateVarsGain(DspDriver.Min_dBs, false, false);
            readonly StateVarsGain Dummy_Encoder = new StateVarsGain(DspDriver.Zero_dBs, false, false);
            readonly StateVarsSwitch Dummy_Switch_OFF = new StateVarsSwitch((byte)0, false, false);
            readonly StateVarsSwitch Dummy_Switch_ON = new StateVarsSwitch((byte)0, false, false);
        #endregion WaveServeStatevariable Objects
        #endregion Public Properties
        

        #region Private Methods
        /// <summary>
        /// set all to minimum 
        /// </summary>
            private void InitAudioArrays()
            {
                // Called before the arrays below are sized from MaxOutputChannels.
                GetConsoleSize();
                SoloSafeDataArray = new byte[MaxOutputChannels];

                BusObjectArray = new OutBusObject[MaxOutputChannels];//set up the busses
            }
        #endregion Private Methods
        /// <summary>
        /// constructor of the output channel class
        /// </summary>
        /// <param name="dm">Device manager reference.</param>
        /// <param name="ImoduleID">I module identifier.</param>
        /// <param name="LCR">true if this channel is an LCR channel.</param>
            public OutputChannel(DeviceManager dm, uint ImoduleID, bool LCR = false) : base(dm)
            {
                // Must come first because the bus loop further down indexes BusObjectArray.
                InitAudioArrays();
                MyDeviceManager = dm;
                ModuleID = ImoduleID;
                LCRChannel = LCR;
    
                // These three sections are built outside the try, so an exception here propagates
                // to the caller instead of being reported.
                EqSection = new AudioEQ(this, 34);
                GeqSection = new AudioGEQ(this, 465);
                DynamicsSection = new Dynamics(this, 64);

                // Every SvMap.Add below throws on a duplicate id. One clash therefore stops
                // registration at that point, the rest of the maps stay empty and the catch only
                // reports it.
                try
                {
                    SvMap.Add(OutputChannelSvIds.Name, BusNameSv); //Always has A name
                    SvMap.Add(OutputChannelSvIds.Mode, BusModeSwSV);
                    SvMap.Add(OutputChannelSvIds.Width, BusWidthSv);
                    SvMap.Add(OutputChannelSvIds.CopyStereoMode, CopyStereo);
                    SvMap.Add(OutputChannelSvIds.CopyMode, CopyMode);
                    SvMap.Add(OutputChannelSvIds.Safes, SafeDataVal);
                    SvMap.Add(OutputChannelSvIds.OutputStatus, OutputStatusSV);
                    SvMap.Add(OutputChannelSvIds.RightOutputStatusFlags, RightOutputStatusSV);
                    SvMap.Add(OutputChannelSvIds.TrimGain, TrimGainSV);
                    SvMap.Add(OutputChannelSvIds.ReturnTrimGain, InsertReturnTrimSV);
                    SvMap.Add(OutputChannelSvIds.Return1_OnOffSw, InsertReturnSwSv);
                    SvMap.Add(OutputChannelSvIds.Return_Enable, InsertReturnEnableSwSv);
                    SvMap.Add(OutputChannelSvIds.Return_PatchName, InsertReturnPatchNameSv);
                    SvMap.Add(OutputChannelSvIds.Return_Patch, InsertReturn_AudioPatchSv);
                    SvMap.Add(OutputChannelSvIds.MainMix_SourceGain, MainSourceGainSv);
                    SvMap.Add(OutputChannelSvIds.SecondaryMix_SourceGain, SecondSourceGainSv);
                    SvMap.Add(OutputChannelSvIds.Send_TrimGain, SendTrimSV);
                    // The three zero-trim ids share one ZeroTrimsSv object, so a value decoded
                    // under any of them is visible under all three.
                    SvMap.Add(OutputChannelSvIds.ZeroTrimsPanGains, ZeroTrimSv);
                    SvMap.Add(OutputChannelSvIds.ZeroTrimsEqGains, ZeroTrimSv);
                    SvMap.Add(OutputChannelSvIds.ZeroTrimsFilterGains, ZeroTrimSv);
                    SvMap.Add(OutputChannelSvIds.InsertSend_Patch, InsertSendAudio_PatchSv);
                    SvMap.Add(OutputChannelSvIds.InsertSend_PatchName, InsertSendPatchNameSv);
                    SvMap.Add(OutputChannelSvIds.DirectOut_Patch, DirectOutputAudio_PatchSv);
                    SvMap.Add(OutputChannelSvIds.DirectOut_PatchName, DirectOutputPatchNameSv);
                    SvMap.Add(OutputChannelSvIds.MainOutputPatch, MainOutputAudio_PatchSv);
                    SvMap.Add(OutputChannelSvIds.MainOutputPatchName, MainOutputPatchNameSv);
                    SvMap.Add(OutputChannelSvIds.InsertSend_IO_SourceSelect, InsertSendAudio_SourceSv);
                    SvMap.Add(OutputChannelSvIds.MainOutput_IO_SourceSelect, MainOutputAudio_SourceSv);
                    SvMap.Add(OutputChannelSvIds.DirectOut_IO_SourceSelect, DirectOutputAudio_SourceSv);
                    SvMap.Add(OutputChannelSvIds.Mic_Patch, MicInput_PatchSv);
                    SvMap.Add(OutputChannelSvIds.Mic_PatchName, MicPatchNameSv);
                    SvMap.Add(OutputChannelSvIds.DisplayStatusBlock, DisplayStatusBlockSv);
                    // The LCR flag is passed straight to the monitor section. Both branches use
                    // the same numeric argument.
                    if (LCR == true)
                    {
                        MonitorSection = new AudioMonitor(this, 452, true);
                    }
                    else
                    {
                        MonitorSection = new AudioMonitor(this, 452, false);
                    }
                    MainMixSection = new AudioPan(this, 440);
                    DspDriver.FgpaGainData[] PanGains;
                    DspDriver.getDspOpPanGaindataArray(out PanGains);
                    ushort[] FpgaOutputChannelMappings;
                    DspDriver.getFpgaOutputChannelMappings(out FpgaOutputChannelMappings);
                    // The zero-based channel index picks this channel's FPGA output mapping. For
                    // example, ModuleID = Audiooutputchannel1 + 3 selects
                    // FpgaOutputChannelMappings[3].
                    MainMixSection.SetParameters(FpgaOutputChannelMappings[(ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1)], PanGains, (DspParameterIDs)128, DspParameterIDs.Status, DspParameterIDs.Status_2);
                    FaderDriver = new FaderDspDriver();
                    // The fader driver and the mic driver's DSP id use the DSP output mapping for
                    // the same index, while the mic driver's FPGA ids take the raw index.
                    FaderDriver.SetModuleID(DspDriver.getDspOutputChannelMappings((ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1)));
                    FaderDriver.SetParameterIDs(DspParameterIDs.Level);
                    Micdriver = new MicDspDriver();
                    Micdriver.SetOpFPGAModuleID((ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1));
                    Micdriver.SetFPGAModuleID((ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1));
                    Micdriver.SetDSPModuleID(DspDriver.getDspOutputChannelMappings((ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1)));
                    Micdriver.SetParameterIDs(DspParameterIDs.Fader, DspParameterIDs.HardMute, DspParameterIDs.MicGain, DspParameterIDs.Level, DspParameterIDs.Phase, DspParameterIDs.Delay, DspParameterIDs.PhantomPower, DspParameterIDs.LineInput, DspParameterIDs.DelaySw);
                    // Each section adds its own ids. An id that is already present makes SvMap.Add
                    // throw, so sections and this class must not register the same id in SvMap.
                    EqSection.addSvToMap(SvMap);
                    EqSection.addEqSvToFunctionMap(SvFunctionMap);
                    EqSection.SetModuleID(DspDriver.getDspOutputChannelMappings((ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1)));
                    GeqSection.addSvToMap(SvMap);
                    GeqSection.addGeqSvOutputToFunctionMap(SvFunctionMap);
                    GeqSection.SetModuleID(DspDriver.getDspOutputChannelMappings((ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1)));
                    DynamicsSection.addSvToMap(SvMap); 
                    DynamicsSection.addEqSvToFunctionMap(SvFunctionMap);
                    DynamicsSection.SetModuleID(DspDriver.getDspOutputChannelMappings((ushort)(ModuleID - moduleaudiooutputchannel.Audiooutputchannel1)));
                    SvMap.Add(OutputChannelSvIds.VCA_AssignedGrpNo, AssignedVcaGrpSv);
                    SvMap.Add(OutputChannelSvIds.MuteGrp_AssignedGrpNo, AssignedMuteGrpSv);
                    StateVarsGain Dummy_SourceGainSv = new StateVarsGain(0, false, false);
                    StateVarsSwitch Dummy_SourceStereoSv = new StateVarsSwitch((byte)0, false, false);
                    SvMap.Add(OutputChannelSvIds.SourceGain, Dummy_SourceGainSv);
                    SvMap.Add(OutputChannelSvIds.SourceStereoMode, Dummy_SourceStereoSv);
                    SvMap.Add(OutputChannelSvIds.FaderGain, BusFaderSv);
                    SvMap.Add(OutputChannelSvIds.BusVCAGain, MasterFaderSv);
                    SvMap.Add(OutputChannelSvIds.DelaySw, DelaySwSV);
                    SvMap.Add(OutputChannelSvIds.DelayValue, DelaySV);
                    SvMap.Add(OutputChannelSvIds.DelayValueUnit, DelayUnitsSV);
                    SvMap.Add(OutputChannelSvIds.OutputSoloStatus, OutputSoloStatusSv);
                    SvMap.Add(OutputChannelSvIds.OutputSoloPressed, OutputSoloPressedSv);
                    SvMap.Add(OutputChannelSvIds.OutputSoloReleased, OutputSoloReleasedSv);
                    SvMap.Add(OutputChannelSvIds.OutputSoloColour, SoloStatusColourSv);
                    SvMap.Add(OutputChannelSvIds.OutputSoloPressAndHold, OutputSoloPressAndHoldSv);
                    SvMap.Add(OutputChannelSvIds.OutputSelectStatus, OutputSelectStatusSv);
                    SvMap.Add(OutputChannelSvIds.OutputSelectPressed, OutputSelectPressedSv);
                    SvMap.Add(OutputChannelSvIds.OutputSelectReleased, OutputSelectReleasedSv);
                    SvMap.Add(OutputChannelSvIds.OutputSelectColour, SelectStatusColourSv);
                    SvMap.Add(OutputChannelSvIds.OutputSelectPressAndHold, OutputSelectPressAndHoldSv);
                    SvMap.Add(OutputChannelSvIds.fader1BusNo, BusNoSv);
                    SvMap.Add(OutputChannelSvIds.MasterFaderBusNo, MasterNoSv);
                    SvMap.Add(OutputChannelSvIds.OnOff1ColourStatus, OnOffColourStatusSV);
                    SvMap.Add(OutputChannelSvIds.OnOff1ColourFlashStatus, OnOffFlashStatusSv);
                    SvMap.Add(OutputChannelSvIds.HardMute, HardMuteSv);
                    SvMap.Add(OutputChannelSvIds.HardMutePandHStatus, PandHStatusSv);
                    SvMap.Add(OutputChannelSvIds.HardMuteStatus, HardMuteStatus);
                    SvMap.Add(OutputChannelSvIds.Source, SourceSv);
                    SvMap.Add(OutputChannelSvIds.CopySource, CopySourceSv);
                    //Special Cases for SourcePatched to see if needs to vaidate patch
                    SvFunctionMap[OutputChannelSvIds.InsertSend_IO_SourceSelect] = InsertSendAudio_Function;
                    // Indexer assignment replaces an earlier entry instead of throwing. For
                    // example, TrimGain is assigned here and again below, and the last write
                    // decides the handler.
                    SvFunctionMap[OutputChannelSvIds.MainOutput_IO_SourceSelect] = MainOutputAudio_Function;
                    SvFunctionMap[OutputChannelSvIds.DirectOut_IO_SourceSelect] = DirectOutputAudio_Function;                    

                    // Each handler runs after EntryPointMessage has decoded the new value into the
                    // mapped state var. Handlers therefore read the new value from their field,
                    // not from the message.
                    SvFunctionMap[OutputChannelSvIds.FaderGain] = ProcessFaderGain;
                    SvFunctionMap[OutputChannelSvIds.BusVCAGain] = ProcessMasterFaderGain;
                    SvFunctionMap[OutputChannelSvIds.fader1BusNo] = ProcessOn;
                    SvFunctionMap[OutputChannelSvIds.MasterFaderBusNo] = ProcessMasterOn;
                    SvFunctionMap[OutputChannelSvIds.Return1_OnOffSw] = ProcessInsert;
                    SvFunctionMap[OutputChannelSvIds.Return_Enable] = ProcessInsertEnable;
                    SvFunctionMap[OutputChannelSvIds.MainOutputPatch] = ProcessMainOutput_PatchChange;
                    SvFunctionMap[OutputChannelSvIds.InsertSend_Patch] = ProcessInsertSend_PatchChange;
                    SvFunctionMap[OutputChannelSvIds.Return_Patch] = ProcessInsertReturn_PatchChange;
                    SvFunctionMap[OutputChannelSvIds.DirectOut_Patch] = ProcessDirectOut_PatchChange;
                    SvFunctionMap[OutputChannelSvIds.Mic_Patch] = ProcessMicPatch;
                    SvFunctionMap[OutputChannelSvIds.MainMix_SourceGain] = ProcessMainSourceGain;
                    SvFunctionMap[OutputChannelSvIds.SecondaryMix_SourceGain] = ProcessSecondSourceGain;
                    SvFunctionMap[OutputChannelSvIds.TrimGain] = ProcessInputTrim;
                    SvFunctionMap[OutputChannelSvIds.Send_TrimGain] = ProcessInsertSend;
                    SvFunctionMap[OutputChannelSvIds.ReturnTrimGain] = ReturnTrimFunction;
                    SvFunctionMap[OutputChannelSvIds.ZeroTrimsPanGains] = ProcessZeroTrim;
                    SvFunctionMap[OutputChannelSvIds.ZeroTrimsEqGains] = ProcessZeroTrim;
                    SvFunctionMap[OutputChannelSvIds.ZeroTrimsFilterGains] = ProcessZeroTrim;
                    SvFunctionMap[OutputChannelSvIds.OutputSoloStatus] = OutputSoloStatusFunction;
                    SvFunctionMap[OutputChannelSvIds.OutputSoloPressed] = OutputSoloPressedFunction;
                    SvFunctionMap[OutputChannelSvIds.OutputSoloReleased] = OutputSoloReleasedFunction;
                    SvFunctionMap[OutputChannelSvIds.OutputSoloPressAndHold] = OutputSoloPressAndHoldFunction;
                    SvFunctionMap[OutputChannelSvIds.OutputSelectStatus] = OutputSelectStatusFunction;
                    SvFunctionMap[OutputChannelSvIds.OutputSelectPressed] = OutputSelectPressedFunction;
                    SvFunctionMap[OutputChannelSvIds.OutputSelectReleased] = OutputSelectReleasedFunction;
                    SvFunctionMap[OutputChannelSvIds.OutputSelectPressAndHold] = OutputSelectPressAndHoldFunction;
                    SvFunctionMap[OutputChannelSvIds.HardMute] = ProcessHardMute;
                    SvFunctionMap[OutputChannelSvIds.HardMutePandHStatus] = ProcessHardMuteStatus;
                    SvFunctionMap[OutputChannelSvIds.DelaySw] = ProcessDelaySw;
                    SvFunctionMap[OutputChannelSvIds.DelayValue] = ProcesDelayValue;
                    SvFunctionMap[OutputChannelSvIds.DelayValueUnit] = ProcesDelayUnitsValue;
                    // CopySource goes to SetBusSourceFunction, which forwards the decoded source
                    // to the device-level source entry for this bus.
                    SvFunctionMap[OutputChannelSvIds.CopySource] = SetBusSourceFunction;


                    // Add Bus Audio first

                    for (int i = 0; i < MaxOutputChannels; i++)
                    {
                            // Each bus object registers its state vars and handlers under index i.
                            // Ids for all MaxOutputChannels sends therefore live in this channel's
                            // maps.
                            BusObjectArray[i] = new OutBusObject(this);
                            BusObjectArray[i].addSvToMap((ushort)i, SvMap);
                            BusObjectArray[i].addBusSvToFunctionMap(BusObjectArray[i], (ushort)i, SvFunctionMap);
                    }

                    // The dummy ids are registered after the bus objects. Registering the same id
                    // twice here would make SvMap.Add throw.
                    SvMap.Add(OutputChannelSvIds.FaderDummy, Dummy_Fader);
                    SvMap.Add(OutputChannelSvIds.SwitchDummyOff, Dummy_Switch_OFF);
                    SvMap.Add(OutputChannelSvIds.SwitchDummyOn, Dummy_Switch_ON);
                    SvMap.Add(OutputChannelSvIds.EncoderDummy, Dummy_Encoder);
                    SvFunctionMap[OutputChannelSvIds.FaderDummy] = ProcessDummy_Fader;
                    SvFunctionMap[OutputChannelSvIds.SwitchDummyOn] = ProcessDummy_Switch_ON;
                    SvFunctionMap[OutputChannelSvIds.SwitchDummyOff] = ProcessDummy_Switch_OFF;
                    SvFunctionMap[OutputChannelSvIds.EncoderDummy] = ProcessDummy_Encoder;
                    // The copy ids route to functions that write the device-level width and mode,
                    // not this channel's own width and mode vars.
                    SvFunctionMap[OutputChannelSvIds.CopyStereoMode] = SetBusWidthFunction;
                    SvFunctionMap[OutputChannelSvIds.CopyMode] = SetBusModefromCopyFunction;

                // These two handlers are empty private methods. ProcessVcaGain here resolves to
                // the instance overload with the CommandHandler signature, not the static one.
                SvFunctionMap[OutputChannelSvIds.SourceGain] = ProcessVcaGain;
                // The handler for SourceStereoMode has an empty body, so messages to this id only
                // store the value.
                SvFunctionMap[OutputChannelSvIds.SourceStereoMode] = procesMuteGrpStatus;

                // ProcessInputTrim(Trim gain the actual remote) needs this to be done after the class has been sent the gain // from main loader
                SvFunctionMap[OutputChannelSvIds.TrimGain] = ProcessInputTrim;

                    //We need to add the additional mixing section if needed
                    MainMixSection.addSvToMap(SvMap);
                    // A console with mix channels (LCR or centre) gets the pan handlers that
                    // include those sends, and a stereo-only console gets the reduced set.
                    if (MaxMixChannels != 0)  //If there is LCR's or Centre
                    {
                        MainMixSection.addPanSvToFunctionMapWithLCR(SvFunctionMap); 
                    }
                    else //only Stereo Console
                    {
                        MainMixSection.addPanSvToFunctionMapWithoutLCR(SvFunctionMap);
                    }

                    // The monitor section's ids must be in SvMap for UpdateSoloStatus to route
                    // solos through it.
                    MonitorSection.addSvToMap(SvMap);
                    MonitorSection.addPanSvToFunctionMap(SvFunctionMap);
                    // Created only after both maps are filled, because the safe methods that use
                    // it act on the registered controls.
                    SafeAssignObj = new FrameSelectObj(MyDeviceManager, this, false, FrameSelectObj.FrameType.Safe);
                    // Hook up all the SV's to this object as their parent
                    foreach (KeyValuePair<OutputChannelSvIds, StateVars> kvp in SvMap)
                    {
                        // Runs last so that every state var is covered, including those the
                        // sections and bus objects added above, and each one gets this channel as
                        // its parent.
                        kvp.Value.Parent = this;
                    }
                    
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the try leaves the channel partly registered. The
                    // exception is only reported, and construction still returns an object.
                    Galritra.Globals.ReportMsgError(ex);
                }
                
            }

            /// <summary>
            /// constructor for generic output control maybe Not Required
            /// </summary>
            /// <param name="dm">Device manager for the desk</param>
            public OutputChannel(DeviceManager dm)
                : base(dm)
            {
            }

        /// <summary>
        /// Signature shared by every handler in SvFunctionMap. SvID is the received id.
        /// FromAutoMationFlag is true only when EntryPointMessage passes an automation data
        /// message; text messages and the left/right entries leave it false.
        /// </summary>
        public delegate void CommandHandler(ushort SvID, bool FromAutoMationFlag = false);
        
        /// <summary>
        /// function that controls the VCA assignment colours
        /// </summary>
        /// <param name="vcaNunber">The vca nunber.</param>
        /// <param name="vcaName">Name of the vca.</param>
        public void AssignVcaTo(ushort vcaNunber, string vcaName)
        {
            // The group number is cast to byte, so values above 255 wrap; for example, 256 is
            // stored as 0.
            this.AssignedVcaGrpSv.Data = (byte)vcaNunber;
            this.VcaAssignNameSv.Data = vcaName;
            this.AssignedVcaGrpSv.NotifySubscriber();
            this.VcaAssignNameSv.NotifySubscriber();
        }
        /// <summary>
        /// update pan gain address when all output channels are deleted
        /// </summary>
        /// <value>This is passed with the high 'physical' address to send messages to</value>
        public void UpdatePanGainAddresses(ushort movedto)
        {
            // Used after output channels are removed, so the pan section sends to the moved
            // address.
            this.MainMixSection.updatePanGainAddresses(movedto);
        }
        public void UpdateSoloGainAddresses(ushort movedto)
        {
            // Same update for the monitor section's solo gains.
            this.MonitorSection.updatePanGainAddresses(movedto);
        }
        /// <summary>
        /// revert teh VCA group
        /// </summary>
        /// <value>The vca nunber.</value>
        public void DeAssignVcaTo(ushort vcaNunber)
        {
            // The argument is not read. The group always resets to 0 and the name to empty.
            this.AssignedVcaGrpSv.Data = 0;
            this.VcaAssignNameSv.Data = "";
            this.AssignedVcaGrpSv.NotifySubscriber();
            this.VcaAssignNameSv.NotifySubscriber();
        }

        /// <summary>
        /// This is the entry point for messages from the DSP interface
        /// All messages for this channel and all sub sections arrive here.
        /// </summary>
        /// <param name="message">Message from the system</param>
        /// <returns>returns zero</returns>
        public override ushort EntryPointMessage(Message message)
        {
            // Flow: decode the value into its state var, run the handler or notify, and then,
            // depending on bus width or channel name, forward the same message to a partner. The
            // return value is always 0.
            ushort recievedSV = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.DataMsg:
                        #region DataMsg
                        // Text messages are also cast to DataMsg, so both kinds must carry
                        // SvParamID and decode through DecodeMessage.
                        DataMsg recievedMsg = (DataMsg)message;
                        recievedSV = recievedMsg.SvParamID;
                        StateVars PassedStatevar;

                        // TryGetValue leaves PassedStatevar null for an unknown id. Later use of
                        // it then throws, and the outer catch reports the exception.
                        SvMap.TryGetValue((OutputChannelSvIds)recievedSV, out PassedStatevar);
                        // A console with no mix channels ignores Crossovers entirely, before any
                        // decode.
                        if ((MaxMixChannels == 0) && (recievedSV == (ushort)OutputChannelSvIds.Crossovers))
                        {
                            return 0;
                        }
                        // The four patch ids decode into SavedPatchsV, not their own state vars.
                        // Their handlers can then compare the proposed patch with the current one
                        // and claim or release sockets before storing it.
                        if (recievedSV == (ushort)OutputChannelSvIds.MainOutputPatch || recievedSV == (ushort)OutputChannelSvIds.InsertSend_Patch || recievedSV == (ushort)OutputChannelSvIds.DirectOut_Patch || recievedSV == (ushort)OutputChannelSvIds.Return_Patch)
                        {
                            // Unless UnSafeRecall is set, an automation message for any of the
                            // four patch ids is dropped when any one of the four patch vars
                            // carries AutomationSafeFlag.
                            if (!UnSafeRecall)
                            {
                                if (recievedMsg.AutomationFlag && MainOutputAudio_PatchSv.AutomationSafeFlag)
                                {
                                    return 0;
                                }
                                if (recievedMsg.AutomationFlag && InsertSendAudio_PatchSv.AutomationSafeFlag)
                                {
                                    return 0;
                                }
                                if (recievedMsg.AutomationFlag && DirectOutputAudio_PatchSv.AutomationSafeFlag)
                                {
                                    return 0;
                                }
                                if (recievedMsg.AutomationFlag && InsertReturn_AudioPatchSv.AutomationSafeFlag)
                                {
                                    return 0;
                                }
                            }
                            // DecodeMessage returning false stops processing, so no handler runs
                            // and nothing is forwarded to a partner.
                            if (DecodeMessage(recievedMsg, SavedPatchsV) == false)
                            {
                                return 0;
                            }
                        }
                        else if (DecodeMessage(recievedMsg, PassedStatevar) == false)
                        {
                            return 0;
                        }

                        CommandHandler CmdHandler;
                        try
                        {
                            // A missing handler leaves CmdHandler null, and the state var is then
                            // only notified.
                            SvFunctionMap.TryGetValue((OutputChannelSvIds)recievedSV, out CmdHandler);
                            if (CmdHandler != null)
                            {
                                // Only this data path passes the message's automation flag on to
                                // the handler.
                                CmdHandler(recievedSV, recievedMsg.AutomationFlag);
                            }
                            else
                            {
                                PassedStatevar.NotifySubscriber();
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                        #endregion

                        break;
                    // Text messages follow the same decode-then-handle path but give handlers the
                    // default automation flag of false.
                    case Message.eMsgType.TextMsg:
                        DataMsg recievedTextMsg = (DataMsg)message;
                        recievedSV = recievedTextMsg.SvParamID;
                        StateVars PassedStatevarText;

                        SvMap.TryGetValue((OutputChannelSvIds)recievedSV, out PassedStatevarText);
                        if (DecodeMessage(recievedTextMsg, PassedStatevarText) == false)
                        {
                            return 0;
                        }

                        CommandHandler CmdHandlerText;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)recievedSV, out CmdHandlerText);
                        if (CmdHandlerText != null)
                        {
                            CmdHandlerText(recievedSV);
                        }
                        else
                        {
                            PassedStatevarText.NotifySubscriber();
                        }
                        break;
                    default:
                        
                        // Any other message type is left to the base class. It still reaches the
                        // forwarding rules below.
                        base.EntryPointMessage(message);
                        break;
                }

                //only allow right channel messages through
                if (BusWidthSv.Data == 2)
                {
                    // Width 2 forwards to PairedChannel's right entry. Each id tested here is kept
                    // on this channel only: raw ids 0, 441, 442, 444 to 448, 451 and 455 to 457,
                    // plus the named trims, returns, patches, zero-trims, crossovers and
                    // solo-to-phones ids. For example, a TrimGain message is handled here and
                    // never reaches the partner.
                    if (message.SvParamID == 455)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 456)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 457)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesLeftStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesRightStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 0)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Crossovers)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 441)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 442)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 447)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 445)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 448)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 444)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 446)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.TrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ReturnTrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return1_OnOffSw)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Enable)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSend_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputPatch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOut_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 451)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroTrimsFilterGains)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroTrimsPanGains)
                    {
                        return 0;
                    }
                    // In AFL bus mode, delay value and delay switch also stay on this channel.
                    if (BusModeSwSV.Data == (ushort)OutputChannelBusModes.AFL)
                    {
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelayValue)
                        {
                            return 0;
                        }
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelaySw)
                        {
                            return 0;
                        }
                    }
                    // An inclusive range test on the enum values. Every id numbered between
                    // MicGain and Bus7EqBypass stays local, so this relies on the enum's ordering.
                    if ((message.SvParamID >= (ushort)OutputChannelSvIds.MicGain) && (message.SvParamID <= (ushort)OutputChannelSvIds.Bus7EqBypass))
                    {
                        return 0;
                    }
                    // The partner decodes and handles the same message after this channel already
                    // has. It receives the message even when this channel's handler threw.
                    PairedChannel.EntryPointMessageRight(message);
                }
                //Only allow Left channel messages through
                else if (BusWidthSv.Data == 3)
                {
                    // Width 3 mirrors to PairedChannel's left entry with the same blocked ids, and
                    // additionally keeps the direct-out and insert-send source selectors local.
                    if (message.SvParamID == 455)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 456)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 457)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesLeftStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesRightStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 0)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Crossovers)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 441)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 442)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 447)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 445)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 448)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 444)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 446)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.TrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ReturnTrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return1_OnOffSw)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Enable)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSend_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputPatch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOut_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 451)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroTrimsFilterGains)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ZeroTrimsPanGains)
                    {
                        return 0;
                    }
                    if (BusModeSwSV.Data == (ushort)OutputChannelBusModes.AFL)
                    {
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelayValue)
                        {
                            return 0;
                        }
                        if (message.SvParamID == (ushort)OutputChannelSvIds.DelaySw)
                        {
                            return 0;
                        }
                    }
                    if ((message.SvParamID >= (ushort)OutputChannelSvIds.MicGain) && (message.SvParamID <= (ushort)OutputChannelSvIds.Bus7EqBypass))
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOut_IO_SourceSelect)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSend_IO_SourceSelect)
                    {
                        return 0;
                    }
                    PairedChannel.EntryPointMessageLeft(message);
                }
                else  //rules for standard one bus console

                if (Name == SystemMixChannelNames[0]) //rules for Left AFL console
                {
                    // The channel named SystemMixChannelNames[0] forwards to LCRPairedChannelA's
                    // right entry. Its block list adds FaderGain, fader1BusNo and HardMute but
                    // omits 451, the zero-trim ids and the AFL delay rule, so those do reach the
                    // partner.
                    if (message.SvParamID == 455)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 456)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 457)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesLeftStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesRightStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.FaderGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.fader1BusNo)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 0)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Crossovers)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 441)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 442)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 447)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 445)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 448)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 444)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 446)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.TrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ReturnTrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return1_OnOffSw)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Enable)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSend_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputPatch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOut_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.HardMute)
                    {
                        return 0;
                    }
                    if ((message.SvParamID >= (ushort)OutputChannelSvIds.MicGain) && (message.SvParamID <= (ushort)OutputChannelSvIds.Bus7EqBypass))
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOut_IO_SourceSelect)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSend_IO_SourceSelect)
                    {
                        return 0;
                    }

                    LCRPairedChannelA.EntryPointMessageRight(message);
                }
                else if (Name == SystemMixChannelNames[1]) //rules for RightAFL console
                {
                    // The channel named SystemMixChannelNames[1] uses the same list and forwards
                    // to LCRPairedChannelA's left entry.
                    if (message.SvParamID == 455)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 456)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 457)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesLeftStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.SoloToPhonesRightStereoSwitched)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.FaderGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.fader1BusNo)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 0)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Crossovers)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 441)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 442)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 447)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 445)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 448)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 444)
                    {
                        return 0;
                    }
                    if (message.SvParamID == 446)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.TrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.ReturnTrimGain)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return1_OnOffSw)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Enable)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.Return_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSend_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOut_Patch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.MainOutputPatch)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.HardMute)
                    {
                        return 0;
                    }
                    if ((message.SvParamID >= (ushort)OutputChannelSvIds.MicGain) && (message.SvParamID <= (ushort)OutputChannelSvIds.Bus7EqBypass))
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DirectOut_IO_SourceSelect)
                    {
                        return 0;
                    }
                    if (message.SvParamID == (ushort)OutputChannelSvIds.InsertSend_IO_SourceSelect)
                    {
                        return 0;
                    }

                    LCRPairedChannelA.EntryPointMessageLeft(message);
                }
                else if (Name == SystemListenChannelNames[3]) //rules for Left TB1 exp console
                {
                    // For this listen channel name, only DelayValue and DelaySw reach
                    // PairedChannel's right entry. Every other id stops here after local
                    // processing.
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DelayValue || message.SvParamID == (ushort)OutputChannelSvIds.DelaySw)
                    {
                        PairedChannel.EntryPointMessageRight(message);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (Name == SystemListenChannelNames[4])
                {
                    // The second listen channel mirrors the same two delay ids to PairedChannel's
                    // left entry.
                    if (message.SvParamID == (ushort)OutputChannelSvIds.DelayValue || message.SvParamID == (ushort)OutputChannelSvIds.DelaySw)
                    {
                        PairedChannel.EntryPointMessageLeft(message);
                    }
                    else
                    {
                        return 0;
                    }
                }


            }
            catch (Exception ex)
            {
                // Exceptions from the cast, the decode or the forwarding are reported here, and
                // the method still returns 0.
                Galritra.Globals.ReportMsgError(ex);
            }

            return 0;
        }

        /// <summary>
        /// This is the entry point for messages from the DSP interface for the Left Bus
        /// All messages for this channel and all sub sections arrive here.
        /// </summary>
        /// <param name="message">Message from the system</param>
        /// <returns>returns zero</returns>
        public ushort EntryPointMessageLeft(Message message)
        {
            // Partner-side entry. It decodes and handles like EntryPointMessage but has no safe or
            // decode-result checks and does no forwarding of its own, so a message cannot bounce
            // back to the channel that sent it.
            ushort recievedSV = 0;
            try
            {
                switch (message.MessageType)
                {   
                    case Message.eMsgType.DataMsg:
                        DataMsg recievedMsg = (DataMsg)message;
                        recievedSV = recievedMsg.SvParamID;
                        StateVars PassedStatevar;

                        SvMap.TryGetValue((OutputChannelSvIds)recievedSV, out PassedStatevar);

                        // Only these two patch ids go through SavedPatchsV here. Return_Patch and
                        // DirectOut_Patch would decode into their own state vars, but the width
                        // and LCR rules already keep them from being forwarded.
                        if ((recievedSV == (ushort)OutputChannelSvIds.MainOutputPatch) || (recievedSV == (ushort)OutputChannelSvIds.InsertSend_Patch))
                        {
                            DecodeMessage(recievedMsg, SavedPatchsV);
                        }
                        else
                        {
                            DecodeMessage(recievedMsg, PassedStatevar);
                        }

                        CommandHandler CmdHandler;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)recievedSV, out CmdHandler);
                        if (CmdHandler != null)
                        {
                            // Handlers run with the automation flag false, whatever the original
                            // message carried.
                            CmdHandler(recievedSV);
                        }
                        else
                        {
                            // A null state var for an unknown id throws here, and the exception is
                            // reported by the catch below.
                            PassedStatevar.NotifySubscriber();
                        }
                        break;
                    case Message.eMsgType.TextMsg:
                        DataMsg recievedTextMsg = (DataMsg)message;
                        recievedSV = recievedTextMsg.SvParamID;
                        StateVars PassedStatevarText;

                        SvMap.TryGetValue((OutputChannelSvIds)recievedSV, out PassedStatevarText);
                        DecodeMessage(recievedTextMsg, PassedStatevarText);

                        CommandHandler CmdHandlerText;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)recievedSV, out CmdHandlerText);
                        if (CmdHandlerText != null)
                        {
                            CmdHandlerText(recievedSV);
                        }
                        else
                        {
                            PassedStatevarText.NotifySubscriber();
                        }
                        break;
                    default:
                        
                        base.EntryPointMessage(message);
                        break;
                }

            }
            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }

            return 0;
        }          

        /// <summary>
        /// This is the entry point for messages from the DSP interface for the Right Bus
        /// All messages for this channel and all sub sections arrive here.
        /// </summary>
        /// <param name="message">Message from the system</param>
        /// <returns>returns zero</returns>
        public ushort EntryPointMessageRight(Message message)
        {
            // Mirror of EntryPointMessageLeft for the right half of a pair. It uses the same
            // decode and handler path and does no further forwarding.
            ushort recievedSV = 0;
            try
            {
                switch (message.MessageType)
                {
                   
                    case Message.eMsgType.DataMsg:
                        DataMsg recievedMsg = (DataMsg)message;
                        recievedSV = recievedMsg.SvParamID;
                        StateVars PassedStatevar;

                        SvMap.TryGetValue((OutputChannelSvIds)recievedSV, out PassedStatevar);

                        if ((recievedSV == (ushort)OutputChannelSvIds.MainOutputPatch) || (recievedSV == (ushort)OutputChannelSvIds.InsertSend_Patch))
                        {
                            DecodeMessage(recievedMsg, SavedPatchsV);
                        }
                        else
                        {
                            DecodeMessage(recievedMsg, PassedStatevar);
                        }

                        CommandHandler CmdHandler;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)recievedSV, out CmdHandler);
                        if (CmdHandler != null)
                        {
                            CmdHandler(recievedSV);
                        }
                        else
                        {
                            PassedStatevar.NotifySubscriber();
                        }
                        break;
                    case Message.eMsgType.TextMsg:
                        DataMsg recievedTextMsg = (DataMsg)message;
                        recievedSV = recievedTextMsg.SvParamID;
                        StateVars PassedStatevarText;

                        SvMap.TryGetValue((OutputChannelSvIds)recievedSV, out PassedStatevarText);
                        DecodeMessage(recievedTextMsg, PassedStatevarText);

                        CommandHandler CmdHandlerText;
                        SvFunctionMap.TryGetValue((OutputChannelSvIds)recievedSV, out CmdHandlerText);
                        if (CmdHandlerText != null)
                        {
                            CmdHandlerText(recievedSV);
                        }
                        else
                        {
                            PassedStatevarText.NotifySubscriber();
                        }
                        break;
                    default:
                        
                        base.EntryPointMessage(message);
                        break;
                }

            }
            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }

            return 0;
        }
        /// <summary>
        /// get the address for the specified state variable - if it fails it sends back NULL
        /// </summary>
        /// <param name="SvNumber">The sv number.</param>
        /// <returns>returns null or the statevar</returns>
        public override StateVars getSV(ushort SvNumber)
        {
            // Returns null for an id that neither this class nor its sections registered. Callers
            // that cast the result must handle that case.
            StateVars returnSv;
            SvMap.TryGetValue((OutputChannelSvIds)SvNumber, out returnSv);
            return returnSv;
        }

        /// <summary>
        /// output default value to dsp (sets all mutes on)
        /// </summary>
        public void InitAsLCR()
        {
            // Sets the fields directly, then runs the master handlers so the DSP gets the summed
            // gain, clamped at Min_DSP_dBs at the bottom, and the on value from ProcessMasterOn.
            // The master switch is set off before that call.
            BusFaderSv.Data = DspDriver.Zero_dBs;
            BusNoSv.Data = DspDriver.Channel_ON;
            OnOffColourStatusSV.Data = 0x70;
            MasterFaderSv.Data = DspDriver.Min_dBs;
            ProcessMasterFaderGain((ushort)OutputChannelSvIds.BusVCAGain);
            MasterNoSv.Data = Switch_OFF;
            ProcessMasterOn((ushort)OutputChannelSvIds.MasterFaderBusNo);
        }
        /// <summary>
        /// output default value to dsp (sets all mutes on) and set to single tb's
        /// </summary>
        public void InitAsTB()
        {
            // Drives the DSP directly instead of going through handlers, so the state vars for
            // fader and trim do not change here.
            BusNoSv.Data = DspDriver.Channel_ON;
            ChannelSoloModeSv.Data = (byte)ChannelState.PFL;
            FaderDriver.MuteValueChanged(1);  //turn on
            FaderDriver.FaderValueChanged(DspDriver.Min_DSP_dBs, true);  //turn on
            Micdriver.TrimValueChanged(DspDriver.Zero_dBs);
        }


        //-------- fader control functions --------------------//
        /// <summary>
        /// Function to control all relevant faders on main fader bus oand pass on to DSP 
        /// </summary>
        public void ProcessFaderGain(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Notifies first, then sums bus fader, master fader and VCA gain and clamps the sum to
            // Min_dBs..Max_dBs. For example, a bus fader of -10, a master of -5 and a VCA of 0
            // send -15 when that lies inside the limits.
            BusFaderSv.NotifySubscriber();
            float gain = BusFaderSv.Data + MasterFaderSv.Data + VcaGainSV.Data;
            if (gain >= DspDriver.Max_dBs)
            {
                gain = DspDriver.Max_dBs;
            }
            else if (gain <= DspDriver.Min_dBs)
            {
                gain = DspDriver.Min_dBs;
            }
            // The true argument differs from ProcessMasterFaderGain, which sends the same sum with
            // false and clamps at Min_DSP_dBs instead.
            FaderDriver.FaderValueChanged(gain, true);// otherwise the fader might go away and not come back
        }


        /// <summary>
        /// Function to control all relevant low gain stage for a mic input and pass result to DSP
        /// </summary>
        public void ProcessInputTrim(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers see the new trim before the DSP does.
            TrimGainSV.NotifySubscriber();
            Micdriver.TrimValueChanged(TrimGainSV.Data);
        }
        /// <summary>
        /// This recovery function is for inserts which if deleted get snapped to Zero - it will
        ///  not recover properly if the data file is altered to above zero.
        /// </summary>
        public void ProcessZeroTrim(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The target gain id is TrimGain plus (SvID - 14). For example, SvID 20 resets
            // TrimGain + 6. The resulting id must be registered as a StateVarsGain, or the cast or
            // the Data access throws.
            ushort datatype = (ushort)(SvID - 14);
            StateVars Dsp_GsV;
            SvMap.TryGetValue((OutputChannelSvIds)((ushort)OutputChannelSvIds.TrimGain + datatype), out Dsp_GsV);
            ((StateVarsGain)Dsp_GsV).Data = DspDriver.Zero_dBs;
        
            ((StateVarsGain)Dsp_GsV).NotifySubscriber();
            // After the local reset, a spoofed gain message with this channel as server sends
            // Zero_dBs for the same id, as if a remote had sent it.
            SpoofGain TrimGain_Spoof = new SpoofGain(this);
            TrimGain_Spoof.SetServer(base.Handle, (ushort)((ushort)OutputChannelSvIds.TrimGain + datatype), Handle);
            TrimGain_Spoof.Data = DspDriver.Zero_dBs;
            TrimGain_Spoof.SpoofData();
            TrimGain_Spoof.SendSpoof();
        
        }
        /// <summary>
        /// update the output status register depending on the SvID - we don't care about what it is, as only about if it was changed 
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="SvID"></param>
        public void UpdatesInputStaustFlags(Byte Data, OutputChannelSvIds SvID, bool FxFlag = false, bool WavesFxFlag = false)
        {
            // Works on a uint copy of the flags, changes only the bits for the given path and
            // writes the low 16 bits back. Ids other than the three handled cases leave the mask
            // unchanged but still notify.
            uint Mask;
            Mask = OutputStatusSV.Data;
            switch (SvID)
            {
                // An insert send with Data 0 clears the insert, FxFlag and WavesFxFlag send bits.
                // For example, 0x0048 becomes 0x0000. With Data 1 and neither flag set, 0x0048
                // becomes 0x0008.
                case OutputChannelSvIds.InsertSend_Patch:
                    if (Data == 0)
                    {
                        Mask &= 0xfffffff7;  // Turn off Insert
                        Mask &= 0xffffffbf;// Turn off Fx
                        Mask &= 0xfffffeff;//turn of TWavesFX
                    }
                    else
                    {
                        // If both flags are true, the FxFlag branch sets 0x40 and the WavesFxFlag
                        // branch then clears it and sets 0x100. The WavesFxFlag bit therefore wins
                        // on the send.
                        if (FxFlag == true || WavesFxFlag == true)
                        {
                            if (FxFlag == true)
                            {
                                Mask &= 0xfffffff7; // TurnOff Insert
                                Mask &= 0xfffffeff;//turn of TWavesFX
                                Mask |= 0x40; // Turn on Fx
                            }

                            if (WavesFxFlag == true)
                            {
                                Mask &= 0xfffffff7;  // Turn off Insert
                                Mask &= 0xffffffbf;// Turn off Fx
                                Mask |= 0x100;// Turn on Waves
                            }
                        }
                        else
                        {
                            Mask |= 0x0008;  //turn on insert
                            Mask &= 0xffffffbf;// Turn off Fx
                            Mask &= 0xfffffeff;//turn of TWavesFX
                        }

                    }
                    break;
                case OutputChannelSvIds.Return1_OnOffSw:
                    if (Data == 0)
                    {
                        Mask &= 0xffffffef;  // Turn off Return
                        Mask &= 0xffffff7f; // turn off Fx return
                        Mask &= 0xfffffdff; //turn off WavesFXReturn
                    }
                    else
                    {
                        // On the return the order is reversed. The WavesFxFlag branch runs first
                        // and the FxFlag branch then clears 0x200 and sets 0x80, so the FxFlag bit
                        // wins when both are true.
                        if (FxFlag == true || WavesFxFlag == true)
                        {
                            if (WavesFxFlag == true)
                            {
                                Mask &= 0xffffffef;  // turnOff Return
                                Mask &= 0xffffff7f; // turn off Fx return
                                Mask |= 0x200; //turn on WavesFXReturn
                            }

                            if (FxFlag == true)
                            {
                                Mask &= 0xffffffef; // turnOff Return
                                Mask |= 0x80; // turn on Fx return
                                Mask &= 0xfffffdff; //turn off WavesFXReturn
                            }
                        }
                        else
                        {
                            Mask |= 0x10; // turn on Return
                            Mask &= 0xffffff7f; // turn off Fx return
                            Mask &= 0xfffffdff; //turn off WavesFXReturn
                        }
                    }
                    break;
                case OutputChannelSvIds.DirectOut_Patch:
                    if (Data == 0)
                    {
                        Mask &= 0xfffffbff; // turn off direct out
                    }
                    else
                    {
                        // Direct out uses a single bit, 0x400. Any non-zero Data sets it and 0
                        // clears it.
                        Mask |= 0x400; // turn on direct out
                    }
                    break;

            }

            // Notified on every call, including calls that change no bits.
            OutputStatusSV.Data = (ushort)Mask;
            OutputStatusSV.NotifySubscriber();
        }


        /// <summary>
        /// local function called from all local patch changes - it should be checked first before acting on the change
        /// </summary>
        /// <param name="CommandSrc">The command source (DSP or front panel).</param>
        /// <param name="PatchNumber">The output patch number.</param>
        /// <returns>returns true if action is allowable</returns>
        private bool TestForValidPatch(PatchType CommandSrc, ushort PatchNumber)
        {
            //check if Insert is global off
            if (InsertReturnSwSv.Data == Switch_OFF)
            {
                // Every path of this method and of the tests it calls returns true. The effect
                // that matters is that a test may set a conflicting source selector to 0 and
                // notify it.
                return true;
            }
            //if user assigns an output to an input socket , then we want to copy over the Patch Number
            // but if the user assigns an input socket to an output - we want to get the PatchNumber from the output socket.
            if (CommandSrc == PatchType.InsertRtnPatch)
            {
                //if its a switched output 
                if ((PatchNumber >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1) && (PatchNumber <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32) || ((PatchNumber >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1) && (PatchNumber <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)))
                {
                    // A new return patch in a switched range is checked against the send and
                    // direct patches, whatever the current return patch is.
                    return TestReturnPatch(PatchNumber);
                }
            }

            // if its a sent to a switched output
            if (((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)) || ((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)))
            {
                    // The other tests only run while the current return patch sits in one of the
                    // switched input ranges.
                    switch (CommandSrc)
                    {
                        case PatchType.DirectSrc:
                            {
                                if (!TestDirectScr())
                                {
                                    return false;
                                }
                            }
                            break;
                        case PatchType.InsertSrc:
                            {
                                if (!TestInsertScr())
                                {
                                    return false;
                                }
                            }
                            break;
                        case PatchType.InsertBtn:
                            {
                                if (!TestInsertBtn())
                                {
                                    return false;
                                }
                            }
                            break;
                        case PatchType.InsertRtnPatch:
                            {
                                if (!TestReturnPatch(PatchNumber))
                                {
                                    return false;
                                }
                            }
                            break;
                        case PatchType.DirectPatch:
                            {
                                if (!TestDirectPatch(PatchNumber))
                                {
                                    return false;
                                }
                            }
                            break;
                        case PatchType.SendPatch:
                            {
                                if (!TestInsertSendPatch(PatchNumber))
                                {
                                    return false;
                                }
                            }
                            break;
                    }
                }
            
            return true;
        }
        
        /// <summary>
        /// test from paychange and rack assignment functions done on the return
        /// </summary>
        /// <param name="patchnumber"></param>
        /// <returns></returns>
        private bool TestReturnPatch(ushort patchnumber)
        {
            // Converts the return patch to a socket offset and compares it with the send and
            // direct patches in the matching output range. For example, a return at
            // Switched1001_RTE1 + 5 and a send at Switched201_RTE1 + 5 with a non-zero source set
            // that source to 0.
            ushort socketnumber = 0;
            if (patchnumber >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && patchnumber <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)//switched
            {
                if (InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    socketnumber = (ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched1001_RTE1);
                    // Returns after the first match, so at most one source selector changes per
                    // call.
                    if ((ushort)(InsertSendAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }

                }
                if (DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    socketnumber = (ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched1001_RTE1);
                    if ((ushort)(DirectOutputAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            else if (patchnumber >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && patchnumber <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)//switched
            {
                // In the second switched range, direct out is checked before the send, which is
                // the reverse of the first range.
                if (DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    socketnumber = (ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched1033_DDI1);
                    if ((ushort)(DirectOutputAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
                if (InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    socketnumber = (ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched1033_DDI1);
                    if ((ushort)(InsertSendAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// test from Paychange and rack assignment functions done on the Direct Out Patch
        /// </summary>
        /// <param name="patchnumber"></param>
        /// <returns></returns>
        private bool TestDirectPatch(ushort patchnumber)
        {
            // Same socket match as TestReturnPatch, but compares the current return patch with the
            // proposed direct patch and only ever clears the direct source.
            ushort socketnumber = 0;
            if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)//switched
            {
                if (patchnumber >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && patchnumber <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1001_RTE1);
                    if ((ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            else if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)
            {
                if (patchnumber >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && patchnumber <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1033_DDI1);
                    if ((ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// test from Paychange and rack assignment functions done on the inset Send
        /// also with some other tests.
        /// </summary>
        /// <param name="patchnumber"></param>
        /// <returns></returns>
        private bool TestInsertSendPatch(ushort patchnumber)
        {
            // Compares the current return patch with the proposed send patch and only ever clears
            // the insert-send source.
            ushort socketnumber = 0;
            if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)//switched
            {
                if (patchnumber >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && patchnumber <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1001_RTE1);
                    if ((ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            else if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)
            {
                socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1033_DDI1);
                if (patchnumber >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && patchnumber <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    if ((ushort)(patchnumber - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// test from Paychange and rack assignment functions done on the return
        /// </summary>
        /// <returns></returns>
        private bool TestInsertBtn()
        {
            // Used when the insert button changes. It matches the current return socket against
            // the current direct patch first and then the send, and clears whichever source
            // matches first.
            ushort socketnumber = 0;
            //if its a switched input
            if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)//switched
            {
                socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1001_RTE1);
                if (DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    if ((ushort)(DirectOutputAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
                if (InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    if ((ushort)(InsertSendAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            else if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)
            {
                socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1033_DDI1);
                if (DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    if ((ushort)(DirectOutputAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
                if (InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    if ((ushort)(InsertSendAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// test from Paychange and rack assignment functions done on the Direct Out source
        /// </summary>
        /// <returns></returns>
        private bool TestDirectScr()
        {
            // Used when the direct source changes. It clears the direct source if the direct patch
            // shares the current return's socket in either switched range.
            ushort socketnumber = 0;
            //if its a switched input
            if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)//switched
            {
                if (DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1001_RTE1);
                    if ((ushort)(DirectOutputAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)
            {
                if (DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1033_DDI1);
                    if ((ushort)(DirectOutputAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && DirectOutputAudio_SourceSv.Data != 0)
                    {
                        DirectOutputAudio_SourceSv.Data = 0;
                        DirectOutputAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// test from Paychange and rack assignment functions done on the insert send source
        /// </summary>
        /// <returns></returns>
        private bool TestInsertScr()
        {
            // Used when the insert-send source changes. It clears that source if the send patch
            // shares the return's socket.
            ushort socketnumber = 0;
            if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)//switched
            {
                if (InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32)
                {
                    socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1001_RTE1);
                    if ((ushort)(InsertSendAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched201_RTE1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)
            {
                socketnumber = (ushort)(InsertReturn_AudioPatchSv.Data - (ushort)IO_Matrix_Ranges.Switched1033_DDI1);
                if (InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                {
                    if ((ushort)(InsertSendAudio_PatchSv.Data - (ushort)IO_Matrix_Ranges.Switched233_DDI1) == socketnumber && InsertSendAudio_SourceSv.Data != 0)
                    {
                        InsertSendAudio_SourceSv.Data = 0;
                        InsertSendAudio_SourceSv.NotifySubscriber();
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// process an insert switch 
        /// </summary>
        /// <param name="SvID">Id for the SV message sent from DSP to control this function</param>
        /// <param name="FromAutoMationFlag">flag used to signal function call from Automation.</param>
        public void ProcessInsert(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Chooses the status flags from the return patch range, with the first switched range
            // giving FxFlag and the second WavesFxFlag. A patch of 0 clears the return bits
            // whatever the switch says.
            if (TestForValidPatch(PatchType.InsertBtn, 0))
            {
                if (InsertReturn_AudioPatchSv.Data == 0)
                {
                    UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw);
                }
                else if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)//switched
                {
                    if (InsertReturnSwSv.Data == (byte)Switch_ON)
                    {
                        UpdatesInputStaustFlags(1, OutputChannelSvIds.Return1_OnOffSw, true, false);
                    }
                    else
                    {
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw, true, false);
                    }
                }
                else if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)
                {
                    if (InsertReturnSwSv.Data == (byte)Switch_ON)
                    {
                        UpdatesInputStaustFlags(1, OutputChannelSvIds.Return1_OnOffSw, false, true);
                    }
                    else
                    {
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw, false, true);
                    }
                }
                else
                {
                    if (InsertReturnSwSv.Data == (byte)Switch_ON)
                    {
                        UpdatesInputStaustFlags(1, OutputChannelSvIds.Return1_OnOffSw, false, false);
                    }
                    else
                    {
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw, false, false);
                    }
                }
                InsertReturnSwSv.NotifySubscriber();
                // Both the switch and hard-mute state go to the DSP, so a hard mute still holds
                // when the return switch changes.
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data,  HardMuteActive,NoInputPatched,0);
            }
            return;
        }
        /// <summary>
        /// Process the enable flag for the return path
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessInsertEnable(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Only re-sends the return selection. The enable value itself is decoded by
            // EntryPointMessage and is not otherwise used here.
            InsertReturnEnableSwSv.NotifySubscriber();
            Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
    
        }
        /// <summary>
        /// Change the output mic patch: this is  link to preamp and could be physical MIC or WaveServeXLR
        /// tho no external patching is allowed for the waveserveXLR in the entra console
        /// </summary>
        /// <param name="SvId"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessMicPatch(ushort SvId, bool FromAutoMationFlag = false)
        {
            //mic name can be either Mic or XLR
            String MicPatchName = SystemInputSocketNames[193];

            // The name always comes from SystemInputSocketNames[193], whatever patch value
            // arrived.
            MicPatchNameSv.Data = MicPatchName;
            MicPatchNameSv.NotifySubscriber();
            MicInput_PatchSv.NotifySubscriber();
            // The patch must be stored in the driver before Select_Mic_Input_Source, which acts on
            // it.
            Micdriver.InputMicPatchData = MicInput_PatchSv.Data;
            Micdriver.Select_Mic_Input_Source();
        }
        /// <summary>
        /// Change the output Insert Return Patch
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessInsertReturn_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The proposed patch comes from SavedPatchsV, which EntryPointMessage or a rack or
            // remote caller fills before calling. If the device reports the socket unusable,
            // nothing changes.
            if (TestForValidPatch(PatchType.InsertRtnPatch, SavedPatchsV.Data))
            {
                ushort NewPatchNumber = SavedPatchsV.Data;
                ushort OldPatchNumber = InsertReturn_AudioPatchSv.Data;
                // if its being unassigned then dontcheck 
                if (((AudioDevice)MyDeviceManager).isthisInputSocketUsable(NewPatchNumber))
                {
                    string SocketName, SocketType;
                    ((AudioDevice)MyDeviceManager).getInputCurrentSocketType(NewPatchNumber, out SocketName, out SocketType);
                    // The patch-name var holds the socket type text, not the socket name.
                    InsertReturnPatchNameSv.Data = SocketType;
                    InsertReturnPatchNameSv.NotifySubscriber();
                    InsertReturn_AudioPatchSv.Data = NewPatchNumber;
                    InsertReturn_AudioPatchSv.NotifySubscriber();
                    ((AudioDevice)MyDeviceManager).processInputUsedPatch(OldPatchNumber, NewPatchNumber);
                    Micdriver.InsertReturnPatchDataRef = InsertReturn_AudioPatchSv.Data;
                    Micdriver.Select_Insert_Return_Source(false);
                    // A non-zero return patch enables the return path and sets flags by range. A
                    // patch of 0 disables it, turns the return switch off and clears the return
                    // flags.
                    if (InsertReturn_AudioPatchSv.Data != 0)
                    {
                        InsertReturnEnableSwSv.Data = 0x01;
                        if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32)
                        {
                            if (InsertReturnSwSv.Data == (byte)Switch_ON)
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.Return1_OnOffSw, true, false);
                            }
                            else
                            {
                                UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw, true, false);
                            }
                        }
                        else if (InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1 && InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64)
                        {
                            if (InsertReturnSwSv.Data == (byte)Switch_ON)
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.Return1_OnOffSw, false, true);
                            }
                            else
                            {
                                UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw, false, true);
                            }
                        }
                        else
                        {
                            if (InsertReturnSwSv.Data == (byte)Switch_ON)
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.Return1_OnOffSw, false, false);
                            }
                            else
                            {
                                UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw, false, false);
                            }
                        }
                    }
                    else
                    {
                        InsertReturnEnableSwSv.Data = 0x00;
                        InsertReturnSwSv.Data = 0;
                        InsertReturnSwSv.NotifySubscriber();
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.Return1_OnOffSw, false, false);
                    }
                    InsertReturnEnableSwSv.NotifySubscriber(); // update return path switch
                    Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
                }
            }
        }

        /// <summary>
        /// Change the insert Send Output Patch
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessInsertSend_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {

            // Claims a new send socket. If the device reports it already in use, every other
            // output bus, LCR and monitor channel, and every input channel from MinInputChannels
            // up, is asked to release it before the device records the move from the old socket to
            // the new one.
            if (TestForValidPatch(PatchType.SendPatch, SavedPatchsV.Data))
            {
                ushort NewPatchNumber = SavedPatchsV.Data;
                ushort OldPatchNumber = InsertSendAudio_PatchSv.Data;
                // if its being unassigned then dontcheck 
                if (((AudioDevice)MyDeviceManager).isthisOutputSocketUsable(NewPatchNumber))
                {
                    //we need to check all patches used
                    string SocketName, SocketType;
                    // The input-channel loop has no self check, since it walks InputChannelArray
                    // rather than this class's arrays.
                    if (((AudioDevice)MyDeviceManager).TestOutputPatchUsed(NewPatchNumber))
                    {
                        OutputChannel TestDevice;  //somewher to store the pointer while checking
                        for (int c = 0; c < MaxOutputChannels; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).OutputBusArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = 0; c < MaxMixChannels; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).LcrArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = 0; c < NumberOfExtraSlots; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).MonitorBusArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = MinInputChannels; c < MaxInputChannels; c++)
                        {
                            ((AudioDevice)MyDeviceManager).InputChannelArray[c].TestAndClearOutputPatch(NewPatchNumber);
                        }
                    }
                    ((AudioDevice)MyDeviceManager).processOutputUsedPatch(OldPatchNumber, NewPatchNumber);
                    // The patch var is only updated after the other channels have released the
                    // socket and the device has recorded the change.
                    InsertSendAudio_PatchSv.Data = SavedPatchsV.Data; // savedPatch is used for recalls and assigns etc
                    InsertSendAudio_PatchSv.NotifySubscriber();
                    ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data, out SocketName, out SocketType);

                    InsertSendPatchNameSv.Data = SocketType;
                    InsertSendPatchNameSv.NotifySubscriber();
                    // Patch and source go to the driver before ProcessOutputpatch, which acts on
                    // both.
                    Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();

                    // Flags follow the new patch. 0 clears the send bits, the first switched
                    // output range sets the FxFlag bit, the second sets the WavesFxFlag bit, and
                    // any other socket sets the plain insert bit.
                    if (NewPatchNumber == 0)
                    {
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertSend_Patch);
                    }
                    else
                    {
                        if (NewPatchNumber >= (ushort)IO_Matrix_Ranges.Switched201_RTE1 && NewPatchNumber <= (ushort)IO_Matrix_Ranges.Switched232_RTE32 )
                        {
                            UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertSend_Patch, true, false);
                        }
                        else
                        {
                            if (NewPatchNumber >= (ushort)IO_Matrix_Ranges.Switched233_DDI1 && NewPatchNumber <= (ushort)IO_Matrix_Ranges.Switched296_DDI64)
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertSend_Patch, false, true);
                            }
                            else
                            {
                                UpdatesInputStaustFlags(1, OutputChannelSvIds.InsertSend_Patch, false, false);
                            }
                        }

                    }
                }
            }
            return;
        }

        /// <summary>
        /// Change the Direct Out put Patch
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessDirectOut_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
            // This follows the same claim-and-release order as the insert send. The validity test
            // clears the direct source when the return uses the same socket.
            if (TestForValidPatch(PatchType.DirectPatch, SavedPatchsV.Data))
            {
                ushort NewPatchNumber = SavedPatchsV.Data;
                ushort OldPatchNumber = DirectOutputAudio_PatchSv.Data;
                // if its being unassigned then dontcheck 
                if (((AudioDevice)MyDeviceManager).isthisOutputSocketUsable(NewPatchNumber))
                {
                    //we need to check all patches used
                    string SocketName, SocketType;
                    // Other channels release the socket before this one records it, in the same
                    // array order as the insert send.
                    if (((AudioDevice)MyDeviceManager).TestOutputPatchUsed(NewPatchNumber))
                    {
                        OutputChannel TestDevice;  //somewher to store the pointer while checking
                        for (int c = 0; c < MaxOutputChannels; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).OutputBusArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = 0; c < MaxMixChannels; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).LcrArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = 0; c < NumberOfExtraSlots; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).MonitorBusArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = MinInputChannels; c < MaxInputChannels; c++)
                        {
                            ((AudioDevice)MyDeviceManager).InputChannelArray[c].TestAndClearOutputPatch(NewPatchNumber);
                        }
                    }
                    ((AudioDevice)MyDeviceManager).processOutputUsedPatch(OldPatchNumber, NewPatchNumber);
                    DirectOutputAudio_PatchSv.Data = SavedPatchsV.Data; // savedPatch is used for recalls and assigns etc
                    DirectOutputAudio_PatchSv.NotifySubscriber();
                    ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(DirectOutputAudio_PatchSv.Data, out SocketName, out SocketType);

                    DirectOutputPatchNameSv.Data = SocketType;
                    DirectOutputPatchNameSv.NotifySubscriber();
                    Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                    Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                    // Direct out has a single status bit, set for any non-zero patch.
                    if (NewPatchNumber == 0)
                    {
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.DirectOut_Patch);
                    }
                    else
                    {
                        UpdatesInputStaustFlags(1, OutputChannelSvIds.DirectOut_Patch);
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Adjust the main source gain
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessMainSourceGain(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Notifies InsertReturnSwSv, then sends MainSourceGainSv's value to the driver.
            InsertReturnSwSv.NotifySubscriber();
            Micdriver.AdjustMainSource(MainSourceGainSv.Data);
        }
        /// <summary>
        /// on off switch from interface processing
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        public void ProcessOn(ushort SvID, bool FromAutoMationFlag = false)
        {
            // The decoded on value is notified even when the DSP is left unchanged below.
            StateVars BusNoSvState;
            SvMap.TryGetValue((OutputChannelSvIds)SvID, out BusNoSvState);
            BusNoSvState.NotifySubscriber();
            //check solo before acting only process if SIP is on 

            if (!SIPActive && !HardMuteActive || (!HardMuteActive && SoloSafeSv.Data == 1))
            {
                // The DSP is driven only when there is no hard mute and either SIP is off or this
                // channel is solo-safe. For example, with SIP on and SoloSafeSv at 0, the button
                // changes on screen but not in the DSP.
                int gain;
                // A master switch of 0 forces 0, otherwise the decoded on value is sent.
                if (MasterNoSv.Data == 0)
                {
                    gain = 0;
                }
                else
                {
                    gain = ((StateVarsSwitch)BusNoSvState).Data;
                }
                FaderDriver.MuteValueChanged(gain);  //turn on
                ((AudioDevice)MyDeviceManager).SaveMutes((byte)1);
            }
        }
        /// <summary>
        /// update the screen colours
        /// </summary>
        /// <param name="SVID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void ProcessHardMuteStatus(ushort SVID, bool FromAutoMationFlag = false)
        {

        }

        /// <summary>
        /// forced on function for a different coloured on
        /// </summary>
        /// <remark>  changes to this function also affects the function on UpdateSIPMutes</remark>
        private void ProcessHardMute(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Each call toggles the hard mute using HardMuteStatus, and both directions force
            // BusNoSv to 0. Engaging mutes the DSP and sets the hard-mute colours.
            StateVars BusNoSvState;
            SvMap.TryGetValue((OutputChannelSvIds)SvID, out BusNoSvState);
            BusNoSvState.NotifySubscriber();
            BusNoSv.Data = 0;
            StateVarsSwitch EnableSW = (StateVarsSwitch)getSV((ushort)OutputChannelSvIds.HardMuteStatus);
            //check to see if mute switch is on or off  
            if (EnableSW.Data == 0)// turns it on
            {
                EnableSW.Data = 1;
                PandHStatusSv.Data = 1;
                FaderDriver.MuteValueChanged(0);  //turn off dsp
                OnOffColourStatusSV.Data = 0x11;  // SIP on colour
                OnOffFlashStatusSv.Data = 0x60;
                HardMuteActive = true;
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
            }
            else
            {
                EnableSW.Data = 0;
                PandHStatusSv.Data = 0;
                FaderDriver.MuteValueChanged(1);  //turn dsp back on
                StateVars Temp;
                SvMap.TryGetValue((OutputChannelSvIds)OutputChannelSvIds.Mode, out Temp);
                OutputChannelBusModes Mode = (OutputChannelBusModes)((StateVarsSwitch)Temp).Data;
                // Releasing picks the colour from LCRChannel or, otherwise, the bus mode. Modes
                // other than AFL, PFL and TB keep the colour set while muted.
                if (LCRChannel)
                {
                    OnOffColourStatusSV.Data = 0x70;
                }
                else
                {
                    switch (Convert.ToUInt16(Mode))
                    {
                        case (int)OutputChannelBusModes.AFL:
                            OnOffColourStatusSV.Data = 0x60;
                            break;
                        case (int)OutputChannelBusModes.PFL:
                            OnOffColourStatusSV.Data = 0x50;
                            break;

                        case (int)OutputChannelBusModes.TB:
                            OnOffColourStatusSV.Data = 0x30;
                            break;
                    }
                }
                OnOffFlashStatusSv.Data = 0x70;  // fader Control colour
                HardMuteActive = false;
                Micdriver.SelectReturnSource(InsertReturnSwSv.Data, HardMuteActive, NoInputPatched, 0);
            }
            // All five affected state vars are notified after either branch.
            OnOffColourStatusSV.NotifySubscriber();
            BusNoSv.NotifySubscriber();
            OnOffFlashStatusSv.NotifySubscriber();
            PandHStatusSv.NotifySubscriber();
            EnableSW.NotifySubscriber();
        }
        /// <summary>
        /// Change the main result Output Patch
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessMainOutput_PatchChange(ushort SvID, bool FromAutoMationFlag = false)
        {
                // Unlike the send and direct handlers, there is no TestForValidPatch call, so the
                // return socket is not checked here.
                ushort NewPatchNumber = SavedPatchsV.Data;
                ushort OldPatchNumber = MainOutputAudio_PatchSv.Data;
            // if its being unassigned then dontcheck 
            if (((AudioDevice)MyDeviceManager).isthisOutputSocketUsable(NewPatchNumber))
                {
                    //we need to check all patches used
                    string SocketName, SocketType;
                    if (((AudioDevice)MyDeviceManager).TestOutputPatchUsed(NewPatchNumber))
                    {
                        OutputChannel TestDevice;  //somewher to store the pointer while checking
                        for (int c = 0; c < MaxOutputChannels; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).OutputBusArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = 0; c < MaxMixChannels; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).LcrArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = 0; c < NumberOfExtraSlots; c++)
                        {
                            TestDevice = ((AudioDevice)MyDeviceManager).MonitorBusArray[c];
                            if (TestDevice != this)
                            {
                                TestDevice.TestAndClearOutputPatch(NewPatchNumber);
                            }
                        }
                        for (int c = MinInputChannels; c < MaxInputChannels; c++)
                        {
                            ((AudioDevice)MyDeviceManager).InputChannelArray[c].TestAndClearOutputPatch(NewPatchNumber);
                        }
                    }
                    ((AudioDevice)MyDeviceManager).processOutputUsedPatch(OldPatchNumber,NewPatchNumber);
                    MainOutputAudio_PatchSv.Data = SavedPatchsV.Data;
                    MainOutputAudio_PatchSv.NotifySubscriber();
                    ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out SocketName, out SocketType);
                    // An empty socket type, for example after releasing to 0, is shown as
                    // "UnAssigned".
                    if (SocketType == "")
                    {
                        SocketType = "UnAssigned";
                    }
                    MainOutputPatchNameSv.Data = SocketType;
                    MainOutputPatchNameSv.NotifySubscriber();
                    Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
                    Micdriver.MainOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)MainOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                }
           
            return;
        }
        /// <summary>
        /// process the insert send trim
        /// </summary>
        /// <param name="SvID">Id for the SV message sent from DSP to control this function</param>
        /// <param name="FromAutoMationFlag">flag used to signal function call from Automation.</param>
        public void ProcessInsertSend(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers see the new send trim before the DSP does.
            SendTrimSV.NotifySubscriber();
            Micdriver.SendTrimValueChanged(SendTrimSV.Data);
    }

        /// <summary>
        /// Adjust the secondary source gain
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void ProcessSecondSourceGain(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Notifies InsertReturnSwSv, then sends SecondSourceGainSv's value to the driver.
            InsertReturnSwSv.NotifySubscriber();
            Micdriver.AdjustSecondSource(SecondSourceGainSv.Data);
        }

        /// <summary>
        /// Function to control all relevant faders on main fader bus and pass on to DSP 
        /// </summary>
        public static void ProcessVcaGain()
        {

        }


        /// <summary>
        /// Sets the Bus mode text and colour
        /// </summary>
        /// <param name="newMode">new bus mode</param>
        public void SetBusColourFunction(ushort newMode)
        {
            //Need to reset the bus if changed
            if (newMode != BusModeSwSV.Data)
            {
                // When leaving TB mode for a different mode, every bus matrix send is set to
                // Min_dBs and switched off first.
                if (BusModeSwSV.Data == (byte)OutputChannelBusModes.TB)
                {
                    //turn off everything before changing
                    for (ushort c = 0; c < BusObjectArray.Length; c++)
                    {
                        BusObjectArray[c].BusMatrixValue(DspDriver.Min_dBs);
                        BusObjectArray[c].BusToggleMatrixOn(0);
                    }
                }
            }
            BusModeSwSV.Data = (byte)newMode;
            // CopyMode follows the mode so that a later copy carries it.
            CopyMode.Data = BusModeSwSV.Data;
            // Maps each mode to its on-button colour. A mode not listed keeps the previous colour.
            switch (newMode)
            {
                case (int)OutputChannelBusModes.AFL:
                    OnOffColourStatusSV.Data = 0x60;
                    break;
                case (int)OutputChannelBusModes.PFL:
                    OnOffColourStatusSV.Data = 0x50;
                    break;
                case (int)OutputChannelBusModes.TB:
                    OnOffColourStatusSV.Data = 0x30;
                    break;
                case (int)OutputChannelBusModes.AUX:
                    OnOffColourStatusSV.Data = 0x60;
                    break;
                case (int)OutputChannelBusModes.GRP:
                    OnOffColourStatusSV.Data = 0x60;
                    break;
                case (int)OutputChannelBusModes.SHM:
                    OnOffColourStatusSV.Data = 0x50;
                    break;
                case (int)OutputChannelBusModes.AUR:
                    OnOffColourStatusSV.Data = 0x50;
                    break;
            }
            BusModeSwSV.NotifySubscriber();
            OnOffColourStatusSV.NotifySubscriber();
        }
   /// <summary>
        ///  Function to Set the bus Source type (Mixer or 3rd stereo Output)
        /// </summary>
        public void SetBusSourceFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Forwards the copied source to the device-level configuration entry for this bus. Any
            // lookup or cast failure is reported by the catch.
            try  //if anything fails, caode fails so make sure its in a try
            {
                
                StateVars SrcBus;
                SvMap.TryGetValue((OutputChannelSvIds)SvID, out SrcBus);
                SrcBus.NotifySubscriber();

                // Look up address in audioDevice ()
                uint CurrentModuleID = ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1;
                // The device address is AudioOutputConfigurationSource1 plus the channel index
                // minus MaxMixChannels. For example, channel index 5 with 3 mix channels addresses
                // Source1 + 2.
                ushort BusSourceModuleAdd = (ushort)((ushort)AudioDeviceIDs.AudioOutputConfigurationSource1 + (ushort)CurrentModuleID - (ushort)MaxMixChannels);
                StateVars BusSource;
                ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((AudioDeviceIDs)BusSourceModuleAdd, out BusSource);
                ((StateVarsSwitch)BusSource).SetAndNotify(((StateVarsSwitch)SrcBus).Data);
                // A spoof with the device as server makes the change travel as if the front panel
                // had made it.
                SpoofSwitch spoofitSwitch = new SpoofSwitch(Parent);
                spoofitSwitch.SetServer(Parent.Handle, BusSourceModuleAdd, Handle);
                spoofitSwitch.Data = ((StateVarsSwitch)BusSource).Data;
                spoofitSwitch.SpoofData();
                spoofitSwitch.SendSpoof();

            }
            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }
        }
        /// <summary>
        /// Function for copy function to change bus mode - this will look up the address and spoof the 
        /// Set a mode as if the front panel had done the change including spoofing the notify
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void SetBusModefromCopyFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            try  //if anything fails, caode fails so make sure its in a try
            {
                StateVars SrcBus;
                SvMap.TryGetValue((OutputChannelSvIds)SvID, out SrcBus);
                SrcBus.NotifySubscriber();
                // Look up address in audioDevice
                uint CurrentModuleID = ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1;
                // Same addressing as the source: for example, index 5 with 3 mix channels
                // addresses AudioOutputConfigurationMode1 + 2.
                ushort BusModeModuleAdd = (ushort)((ushort)AudioDeviceIDs.AudioOutputConfigurationMode1 + (ushort)CurrentModuleID - (ushort)MaxMixChannels);
                StateVars BusMode;
                ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((AudioDeviceIDs)BusModeModuleAdd, out BusMode);
                ((StateVarsSwitch)BusMode).SetAndNotify(((StateVarsSwitch)SrcBus).Data);
                SpoofSwitch spoofitSwitch = new SpoofSwitch(Parent);
                spoofitSwitch.SetServer(Parent.Handle, BusModeModuleAdd, Handle);
                spoofitSwitch.Data = ((StateVarsSwitch)BusMode).Data;
                spoofitSwitch.SpoofData();
                spoofitSwitch.SendSpoof();

            }
            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }

        }
        /// <summary>
        /// Function for copy function to change bus mode - this will look up the address and spoof the 
        /// Set a width as if the front panel had done the change including spoofing the notify
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        public void SetBusWidthFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            try  //if anything fails, caode fails so make sure its in a try
            {
                StateVars SrcBus;
                SvMap.TryGetValue((OutputChannelSvIds)SvID, out SrcBus);
                // Width entries cover two channels, so the bus index is halved. Odd indexes step
                // back one first: 5 becomes 4 and then 2, and 4 becomes 2.
                uint UpdateChannel = ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1 - (ushort)MaxMixChannels;

                //if the value is odd, its right bus so move back a sample
                if ((UpdateChannel & 0x1) == 0)
                {
                    UpdateChannel /= 2;
                }
                else
                {
                    UpdateChannel -= 1;
                    UpdateChannel /= 2;
                }

                var Copy_BusWidth = (OutputChannelBusWidths)((StateVarsSwitch)SrcBus).Data;
                // A copied Left or Right width becomes Mono, since a single half cannot be pasted
                // as a stereo half.
                if (Copy_BusWidth == OutputChannelBusWidths.Left || Copy_BusWidth == OutputChannelBusWidths.Right)
                {
                    // copy from Stereo - only mono either L or R
                    Copy_BusWidth = OutputChannelBusWidths.Mono;

                }
                // The device entry is written directly and SetBusWidthMode then applies it. No
                // spoof is sent here.
                ushort BusWidthModuleADD = (ushort)((ushort)AudioDeviceIDs.AudioOutputConfigurationWidth1 + (ushort)UpdateChannel);
                
                ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((AudioDeviceIDs)BusWidthModuleADD, out SrcBus);
                ((StateVarsSwitch)SrcBus).Data = (byte)Copy_BusWidth;
                ((AudioDevice)MyDeviceManager).SetBusWidthMode((AudioDeviceIDs)BusWidthModuleADD);
            }
            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }

        }
        /// <summary>
        /// Output solo press and hold function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSoloPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // LCR channels ignore solo buttons. Other channels pass their zero-based index and the
            // pressed value to the device, which decides the solo state.
            if (LCRChannel)
            {
                return;
            }
            ((AudioDevice)MyDeviceManager).AudioOutputProcessSoloPressAndHold(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1, OutputSoloPressAndHoldSv.Data);
        }

        /// <summary>
        /// Output solo press function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSoloPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Same rule for a plain solo press.
            if (LCRChannel)
            {
                return;
            }
            ((AudioDevice)MyDeviceManager).AudioOutputProcessSoloPressed(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1, OutputSoloPressedSv.Data);
        }


        /// <summary>
        /// Output solo released function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSoloReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Same rule for the solo release.
            if (LCRChannel)
            {
                return;
            }
            ((AudioDevice)MyDeviceManager).AudioOutputProcessSoloReleased(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1, OutputSoloReleasedSv.Data);
        }

        /// <summary>
        /// Output solo status function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSoloStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            if (LCRChannel)
            {
                return;
            }
        }

        /// <summary>
        /// Calculates if the unmute group status on this channel is on or off
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void procesMuteGrpStatus(ushort SvID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// Function to control all relevant faders on main fader bus oand pass on to DSP 
        /// </summary>
        private void ProcessMasterFaderGain(ushort SvID, bool FromAutoMationFlag = false)
        {
            MasterFaderSv.NotifySubscriber();
            // Stores the sum in MasterGain as well as sending it. The lower clamp is Min_DSP_dBs
            // here, not the Min_dBs used by ProcessFaderGain.
            MasterGain = BusFaderSv.Data + MasterFaderSv.Data + VcaGainSV.Data;

            if (MasterGain >= DspDriver.Max_dBs)
            {
                MasterGain = DspDriver.Max_dBs;
            }
            else if (MasterGain <= DspDriver.Min_DSP_dBs)
            {
                MasterGain = DspDriver.Min_DSP_dBs;
            }
            // The false argument distinguishes this send from ProcessFaderGain's true.
            FaderDriver.FaderValueChanged(MasterGain, false);

        }
        /// <summary>
        /// on off switch from interface processing
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void ProcessMasterOn(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Unlike ProcessOn, this ignores SIP and hard mute and always drives the DSP.
            StateVars BusNoSvState;
            SvMap.TryGetValue((OutputChannelSvIds)SvID, out BusNoSvState);
            BusNoSvState.NotifySubscriber();
            int gain;
            if(MasterNoSv.Data == 0)
            {
                gain = 0;
            }
            else
            {
                gain = BusNoSv.Data;
            }
            FaderDriver.MuteValueChanged(gain);  //turn on
        }

        /// <summary>
        /// output default value to dsp (sets all mutes on) and copies the
        /// dsp values to the statevar for future sends/recalls
        /// </summary>
        public override void OutputDefaultValuestoDSP()
        {
            // Drives the DSP directly, so state vars keep their values.
            FaderDriver.MuteValueChanged(0);  //turn off
            FaderDriver.FaderValueChanged(DspDriver.Min_DSP_dBs, true);  //turn off
            Micdriver.TrimValueChanged(DspDriver.Zero_dBs);
            EqSection.OutputDefaultValuestoDSP();
        }

        /// <summary>
        /// copy the current Value to Default Value
        /// </summary>
        public override void CopyDefaultValues()
        {
            // Only these four state vars get their current value copied as default.
            BusNameSv.CopyToDefault();
            InsertReturn_AudioPatchSv.CopyToDefault();
            InsertSendAudio_PatchSv.CopyToDefault();
            MicInput_PatchSv.CopyToDefault();
        }
        /// <summary>
        /// update the solo status sections - also work the metering.
        /// </summary>
        public void UpdateSoloStatus(short SoloState,BaseObject.SoloModes Solo_Mode, bool ExtTbMon = true)
        {
            // SoloOff is treated as AFL, so the stored mode is never SoloOff.
            if (Solo_Mode == BaseObject.SoloModes.SoloOff)
            {
                Solo_Mode = BaseObject.SoloModes.AFL;
            }
            ChannelSoloModeSv.Data = (byte)Solo_Mode;  //update channel mode

            if (Solo_Mode == BaseObject.SoloModes.AFL)
            {
               
                // The device colour goes into the high nibble and the low nibble is 0. For
                // example, a colour of 6 gives 0x60.
                SoloStatusColourSv.Data = (byte)(((byte)((AudioDevice)MyDeviceManager).InputOnAFLSoloColour << 4) | (byte)0x0);
                SoloStatusColourSv.NotifySubscriber();

                // Solo on sets all five monitor and phones routes and, when talk-to-bus is on and
                // the first talkback channel exists, routes talkback to this bus index, which
                // excludes the mix channels.
                if (SoloState == 1)
                {
                    MonitorSection.SetAFL();
                    MonitorSection.MonitorRoute_LSV.Data = 0x01;
                    MonitorSection.MonitorRoute_RSV.Data = 0x01;
                    MonitorSection.MonitorRoute_WSV.Data = 0x01;
                    MonitorSection.PhonesRoute_LSV.Data = 0x01;
                    MonitorSection.PhonesRoute_RSV.Data = 0x01;
                    OutputSoloStatusSv.Data = Switch_ON;
                    if (((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Bus == Galritra.Objects.BaseObject.Switch_ON)
                    {
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
                            ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0].RouteTalkBack((ushort)(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1 - MaxMixChannels),Galritra.Objects.BaseObject.Switch_ON);
                
                    }
                }
                else
                {
                    MonitorSection.MonitorRoute_LSV.Data = 0x00;
                    MonitorSection.MonitorRoute_RSV.Data = 0x00;
                    MonitorSection.MonitorRoute_WSV.Data = 0x00;
                    MonitorSection.PhonesRoute_LSV.Data = 0x00;
                    MonitorSection.PhonesRoute_RSV.Data = 0x00;
                    OutputSoloStatusSv.Data = Switch_OFF;
                    if (((AudioDevice)MyDeviceManager).MonitorCtlObj.Talk_To_Bus == Galritra.Objects.BaseObject.Switch_ON)
                    {
                        if (((AudioDevice)MyDeviceManager).TalkBackChannelArray[0] != null)
                        {
                            Console.WriteLine("Clear talk to Bus {0}",this.Name);
                            ((AudioDevice)MyDeviceManager).TalkBackChannelArray[0].RouteTalkBack((ushort)(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1 - MaxMixChannels), Galritra.Objects.BaseObject.Switch_OFF);
                        }
                    }
                }
            }
            else if (Solo_Mode == BaseObject.SoloModes.PFL)
            {
                MonitorSection.SetPFL();
                SoloStatusColourSv.Data = (byte)(((byte)((AudioDevice)MyDeviceManager).InputOnPFLSoloColour << 4) | (byte)0x0);
                SoloStatusColourSv.NotifySubscriber();

                // In PFL, ExtTbMon chooses the monitor routes and otherwise the phones routes. The
                // routes of the other kind keep their previous values.
                if (ExtTbMon)
                {
                    if (SoloState == 1)
                    {
                        MonitorSection.MonitorRoute_LSV.Data = 0x01;
                        MonitorSection.MonitorRoute_RSV.Data = 0x01;
                        MonitorSection.MonitorRoute_WSV.Data = 0x01;
                        OutputSoloStatusSv.Data = Switch_ON;
                    }
                    else
                    {
                        MonitorSection.MonitorRoute_LSV.Data = 0x00;
                        MonitorSection.MonitorRoute_RSV.Data = 0x00;
                        MonitorSection.MonitorRoute_WSV.Data = 0x00;
                        OutputSoloStatusSv.Data = Switch_OFF;
                    }
                }
                else
                {
                    if (SoloState == 1)
                    {
                        MonitorSection.PhonesRoute_LSV.Data = 0x01;
                        MonitorSection.PhonesRoute_RSV.Data = 0x01;
                        OutputSoloStatusSv.Data = Switch_ON;
                    }
                    else
                    {
                        MonitorSection.PhonesRoute_LSV.Data = 0x00;
                        MonitorSection.PhonesRoute_RSV.Data = 0x00;
                        OutputSoloStatusSv.Data = Switch_OFF;
                    }
                }
            }
            else if (Solo_Mode == BaseObject.SoloModes.SIP)
            {
                SoloStatusColourSv.Data = (byte)(((byte)((AudioDevice)MyDeviceManager).InputOnAFLSoloColour << 4) | (byte)0x0);
                SoloStatusColourSv.NotifySubscriber();
                // In SIP mode, solo on mutes through ProcessSIP and routes everything. Solo off
                // stores AFL as the mode before unmuting and clearing the routes.
                if (SoloState == 1)
                {
                    MonitorSection.SetAFL();
                    ProcessSIP(1);
                    MonitorSection.MonitorRoute_LSV.Data = 0x01;
                    MonitorSection.MonitorRoute_RSV.Data = 0x01;
                    MonitorSection.MonitorRoute_WSV.Data = 0x01;
                    MonitorSection.PhonesRoute_LSV.Data = 0x01;
                    MonitorSection.PhonesRoute_RSV.Data = 0x01;
                }
                else
                {
                    ChannelSoloModeSv.Data = (byte)BaseObject.SoloModes.AFL;
                    ProcessSIP(0);
                    MonitorSection.MonitorRoute_LSV.Data = 0x00;
                    MonitorSection.MonitorRoute_RSV.Data = 0x00;
                    MonitorSection.MonitorRoute_WSV.Data = 0x00;
                    MonitorSection.PhonesRoute_LSV.Data = 0x00;
                    MonitorSection.PhonesRoute_RSV.Data = 0x00;
                }
            }
            // The route state set above only reaches the DSP through these calls, which run after
            // every mode.
            MonitorSection.RouteToMonitors(0);
            MonitorSection.RouteToLeft(0, false);
            MonitorSection.RouteToRight(0, false);
            MonitorSection.RouteToWedge(0, false);
            MonitorSection.RouteToLeftPhones((ushort)OutputChannelSvIds.SoloToPhonesLeftStereoSwitched, false);
            MonitorSection.RouteToRightPhones((ushort)OutputChannelSvIds.SoloToPhonesRightStereoSwitched, false);

        }
        public void UpdatePFLTrim()
        {
            // Acts only in PFL. The phones gain comes from the monitor controller's talkback relay
            // gain while the insert return switch is 0, and is Zero_dBs otherwise.
            if (ChannelSoloModeSv.Data == (byte)BaseObject.ChannelState.PFL)
            {
                StateVars PL;
                BaseObject Mc;

                ((AudioDevice)MyDeviceManager).ObjectNameMap.TryGetValue(MonitorControllerName, out Mc);
                ((MonitorCtl)Mc).SvMap.TryGetValue(MonitorControlIDs.Talkback_Key1RelayGainSwitched, out PL);
                StateVarsGain sv = (StateVarsGain)PL;
                float PgainAdd;
                if (InsertReturnSwSv.Data == 0)
                {
                    PgainAdd = sv.Data;
                }
                else
                {
                    PgainAdd = DspDriver.Zero_dBs;
                }
                MonitorSection.PhonesRoute_L_GainSV.Data = PgainAdd;
                MonitorSection.PhonesRoute_R_GainSV.Data = PgainAdd;
                MonitorSection.RouteToLeftPhones(0,false); //special case where we don't want direct call
                MonitorSection.RouteToRightPhones(0,false);
            }
        }

        /// <summary>
        /// Output select press and solo function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSelectPressAndHoldFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            ((AudioDevice)MyDeviceManager).AudioOutputProcessSelectPressAndHold(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1, OutputSelectPressAndHoldSv.Data);
        }

        /// <summary>
        /// Output select press function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSelectPressedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            ((AudioDevice)MyDeviceManager).AudioOutputProcessSelectPressed(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1, OutputSelectPressedSv.Data);
        }


        /// <summary>
        /// Output select released function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSelectReleasedFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            ((AudioDevice)MyDeviceManager).AudioOutputProcessSelectReleased(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1, OutputSelectReleasedSv.Data);
        }

        /// <summary>
        /// Output select status function
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void OutputSelectStatusFunction(ushort SvID, bool FromAutoMationFlag = false)
        {

        }

        /// <summary>
        /// update the select status sections
        /// </summary>
        public void UpdateSelectStatus(short SelectState, BaseObject.SelectModes Select_Mode)
        {
            // Colour comes from the device's multiple-select or single-select colour shifted into
            // the high nibble.
            ChannelSelectModeSv.Data = (byte)Select_Mode;  //update channel mode

            if (Select_Mode == BaseObject.SelectModes.Multiple)
            {
                SelectStatusColourSv.Data = (byte)(((byte)((AudioDevice)MyDeviceManager).InputMultSelectColour << 4) | (byte)0x0);
                SelectStatusColourSv.NotifySubscriber();
            }
            else
            {
                SelectStatusColourSv.Data = (byte)(((byte)((AudioDevice)MyDeviceManager).InputSelectColour << 4) | (byte)0x0);
                SelectStatusColourSv.NotifySubscriber();
            }

            //backup the copied data
            if (SelectState == 1)
            {
                // Selecting the channel pastes the copy buffer when copy is active. Only when copy
                // is not active does the device safe block get applied instead.
                if (((AudioDevice)MyDeviceManager).CopyActive == true)
                {
                    ((AudioDevice)MyDeviceManager).PasteCopyFunction(Name, false);
                }
                else
                {
                    if (((AudioDevice)MyDeviceManager).SafeActive == true)
                    {
                        UpdateSafeData(((AudioDevice)MyDeviceManager).SafeDataBlock.Data);
                    }
                }
            }
        }
        

        #region
        /// <summary>
        /// Process Solo Safe event
        /// </summary>
        /// <param name="SSbutton">The ss button.</param>
        /// <param name="Data">The data.</param>
        public void Process_SS(ushort SSbutton, ushort Data)
        {

            // Both stores happen before the SIP check, so the solo-safe state is kept even when
            // SIP is off.
            SoloSafeSv.Data = (byte)Data;
            SoloSafeDataArray[SSbutton] = (byte)Data;
            if (SIPActive == false) return;

            // With SIP on, a safe value of 1 shows AFL solo status and the bus-mode colour. Any
            // other value reapplies SIP solo status.
            if (Data == 1)
            {
                UpdateSoloStatus((byte)Data, BaseObject.SoloModes.AFL, true);
                StateVars State;
                SvMap.TryGetValue((OutputChannelSvIds)OutputChannelSvIds.Mode, out State);
                ushort Colour = ((StateVarsSwitch)State).Data;
                switch (Colour)
                {
                    case (int)OutputChannelBusModes.AFL:
                        OnOffColourStatusSV.Data = 0x60;  // AFL Colour
                        break;

                    case (int)OutputChannelBusModes.PFL:
                        OnOffColourStatusSV.Data = 0x50;  // PFL colour
                        break;

                    case (int)OutputChannelBusModes.TB:
                        OnOffColourStatusSV.Data = 0x30;  // TB Colour
                        break;
                }
                OnOffColourStatusSV.NotifySubscriber();
            }
            else
            {
                UpdateSoloStatus((byte)Data, BaseObject.SoloModes.SIP, true);
            }
        }
        /// <summary>
        /// Process solo in place function (from process SS)
        /// </summary>
        /// <param name="data"></param>
        public void ProcessSIP(ushort data)
        {
            // With no hard mute and no solo safe, a SIP channel is unmuted and coloured on solo
            // and muted otherwise. A non-SIP channel is muted. A solo-safe channel only takes its
            // bus-mode colour.
            if (HardMuteActive == false)
            {
                // remove safe control
                if (SoloSafeSv.Data == 0)
                {
                    if (ChannelSoloModeSv.Data == (byte)BaseObject.SoloModes.SIP)
                    {
                        if (data == Switch_ON)
                        {
                            FaderDriver.MuteValueChanged(1);
                            OnOffColourStatusSV.Data = 0x22;  // Solo in Place colour
                            OnOffColourStatusSV.NotifySubscriber();
                        }
                        else
                        {
                            //turn back on
                           
                                FaderDriver.MuteValueChanged(0);  //turn off dsp
                                OnOffColourStatusSV.Data = 0x11;  // SIP Colour
                                OnOffColourStatusSV.NotifySubscriber();
                        }
                    }
                    else
                    {
                        FaderDriver.MuteValueChanged(0);  //turn off dsp
                        OnOffColourStatusSV.Data = 0x11;  // SIP Colour
                        OnOffColourStatusSV.NotifySubscriber();
                    }
                }
                // but process safe colour change
                else
                {
                    StateVars State;
                    SvMap.TryGetValue((OutputChannelSvIds)OutputChannelSvIds.Mode, out State);
                    ushort Colour = ((StateVarsSwitch)State).Data;
                    switch (Colour)
                    {
                        case (int)OutputChannelBusModes.AFL:
                            OnOffColourStatusSV.Data = 0x60;  // AFL bus colour
                            break;

                        case (int)OutputChannelBusModes.PFL:
                            OnOffColourStatusSV.Data = 0x50;  // PFL bus colour
                            break;

                        case (int)OutputChannelBusModes.TB:
                            OnOffColourStatusSV.Data = 0x30;  // TB bus Colour
                            break;
                    }
                    OnOffColourStatusSV.NotifySubscriber();
                }
            }
        }
        #endregion

        /// <summary>
        /// function that controls the VCA gain
        /// </summary>
        /// <param name="SvID">The sv identifier.</param>
        /// <param name="FromAutoMationFlag">if set to <c>true</c> [from automation flag].</param>
        private void ProcessVcaGain(ushort SvID, bool FromAutoMationFlag = false)
        {
        }

        /// <summary>
        /// special function for setting mutes from outside loops
        /// </summary>
        /// <param name="Data"> The status of the mix mute</param>
        public void UpdateSIPMutes(byte Data)
        {
            // Nothing changes while a hard mute is active. Otherwise the given value goes straight
            // to the DSP and the bus-mode colour is reapplied.
            if (HardMuteActive == false)
            {
                FaderDriver.MuteValueChanged(Data); //turn off
                StateVars State;
                SvMap.TryGetValue((OutputChannelSvIds)OutputChannelSvIds.Mode, out State);
                ushort Colour = ((StateVarsSwitch)State).Data;
                switch (Colour)
                {
                    case (int)OutputChannelBusModes.AFL:
                        OnOffColourStatusSV.Data = 0x60;  // AFL bus colour
                        break;

                    case (int)OutputChannelBusModes.PFL:
                        OnOffColourStatusSV.Data = 0x50;  // PFL bus colour
                        break;
                    case (int)OutputChannelBusModes.TB:
                        OnOffColourStatusSV.Data = 0x30;  // TB bus Colour
                        break;
                }
                OnOffColourStatusSV.NotifySubscriber();
                BusNoSv.NotifySubscriber();
            }
        }

        /// <summary>
        /// Function that makes the DSP change values
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void ProcesDelayValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers are notified before the value is sent to the DSP.
            DelaySV.NotifySubscriber();

            // sends delay data to DSP
            Micdriver.DelayValueChanged(DelaySV.Data);

        }
        /// <summary>
        /// This function controls the delay on/off in the DSP
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void ProcessDelaySw(ushort SvID, bool FromAutoMationFlag = false)
        {
            DelaySwSV.NotifySubscriber();
            
            Micdriver.DelaySwValueChanged(DelaySwSV.Data);

        }
        /// <summary>
        /// This function controls the delay units used (samples, ms, feet or metres).
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void ProcesDelayUnitsValue(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Only notifies. The units affect display, and no DSP value is sent.
            DelayUnitsSV.NotifySubscriber();
        }

        /// <summary>
        /// Called from laoding/saving a project to update the screen controls with the current mode settings
        /// </summary>
        /// <param name="NewWidth"></param>
        public void ChangeBusWidth(OutputChannelBusWidths NewWidth)
        {
            // A missing Width entry would make the cast throw. CopyStereo is updated silently so a
            // later copy picks up the width.
            StateVars Temp;
            SvMap.TryGetValue((OutputChannelSvIds)OutputChannelSvIds.Width, out Temp);
            ((StateVarsSwitch)Temp).Data = (byte)NewWidth;

            Temp.NotifySubscriber();
            CopyStereo.Data = (byte)NewWidth;
        }
        /// <summary>
        /// Called from laoding/saving a project to update the screen controls with the current source settings
        /// </summary>
        /// <param name="NewSource"></param>
        public void ChangeBusSource(byte NewSource)
        {
            // Same pattern for the source, with CopySourceSv kept in step.
            StateVars Temp;
            SvMap.TryGetValue((OutputChannelSvIds)OutputChannelSvIds.Source, out Temp);
            ((StateVarsSwitch)Temp).Data = NewSource;

            Temp.NotifySubscriber();
            CopySourceSv.Data = NewSource;
        }
        /// <summary>
        /// post gain adjust to the reutn trim value - pass to the dsp.
        /// </summary>
        /// <param name="SvID"></param>
        /// <param name="FromAutoMationFlag"></param>
        private void ReturnTrimFunction(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Subscribers see the new return trim before the DSP does.
            InsertReturnTrimSV.NotifySubscriber();
            Micdriver.ReturnTrimValueChanged(InsertReturnTrimSV.Data);
        }

        /// <summary>
        /// set all parameters to their factory default values
        /// </summary>
        public override void RestoreFactoryDefaults()
        {
            // Restores only state vars marked resettable and only notifies them, with no handler
            // from SvFunctionMap run. The restoreDefaultValues method below passes each one to
            // ProcessRestoreDefaultValues instead.
            foreach (KeyValuePair <OutputChannelSvIds, StateVars> kvp in SvMap)
            {
                StateVars sv = (StateVars) kvp.Value;
                // state vars that are not marked as resettable are not recalled
                if (sv.DefaultsResetable)
                {
                    sv.CopyFromDefault();
                    sv.NotifySubscriber();
                }
            }
        }
        /// <summary>
        /// Provides a dummy process function for use in control setups and button setups
        /// </summary>
        private void ProcessDummy_Fader(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Each dummy snaps back to its fixed value and notifies, so a control bound to it
            // returns to rest.
            Dummy_Fader.Data = DspDriver.Min_dBs;
            Dummy_Fader.NotifySubscriber();
        }
        
        /// <summary>
        /// Provides a dummy process function for use in control setups and button setups
        /// </summary>
        private void ProcessDummy_Switch_ON(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Switch_ON.Data = (byte)1;
            Dummy_Switch_ON.NotifySubscriber();
        }
        /// <summary>
        /// Provides a dummy process function for use in control setups and button setups
        /// </summary>
        private void ProcessDummy_Switch_OFF(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Switch_OFF.Data = (byte) 0;
            Dummy_Switch_OFF.NotifySubscriber();
        }

        /// <summary>
        /// Provides a dummy process function for use in control setups and button setups
        /// </summary>
        private void ProcessDummy_Encoder(ushort SvID, bool FromAutoMationFlag = false)
        {
            Dummy_Encoder.Data = DspDriver.Zero_dBs;
            Dummy_Encoder.NotifySubscriber();
        }

        /// <summary>
        /// change the patching safe status and send spoof the SafeSv to the driver DSP
        /// </summary>
        /// <param name="recallSafe">The recall safe setting.</param>
        public void ProcessPatchingSafe(bool recallSafe)
        {
            // Returns early while the safe data has fewer than two bytes, for example the initial
            // one-byte block.
            byte[] safe = SafeData;
            if (safe.Length < 2) return;

            PatchingSafe = recallSafe;
            // Part safes are applied only when the channel is not locally safed or is entirely
            // safed. The byte paired with the insert switch spoof is then set.
            if (!LocalSafe || EntireSafe)
            {
                SafeAssignObj.AssignPartSafeData(this, false, SafeAssignObj.OutputPatching, recallSafe);
                int i = 0;
                foreach (List<SpoofMessage> lsm in SafeAssignObj.OutputTrim)
                {
                    // Each list must have at least one element, and the index i counts lists in
                    // order, so byte positions follow OutputTrim's order.
                    if (ReferenceEquals(lsm[0], SafeAssignObj.InsertSwSp))
                    {
                        safe[i] = Convert.ToByte(recallSafe);
                    }
                    i++;
                }
                SafeData = safe;
            }

            // Byte 0 is the OR of the three safe flags. It is written through the getter's array,
            // so the setter and the settings file are not run for it.
            SafeData[0] = (byte)(Convert.ToByte(recallSafe) 
                                    | Convert.ToByte(EntireSafe) 
                                    | Convert.ToByte(LocalSafe));
            // Safe block layout: byte 0 is 0, byte 1 is the channel index, then the safe data from
            // byte 2. For example, index 4 and safe data [1,0,1] give [0,4,1,0,1].
            var safeSpoof = new SpoofBlock(Parent);
            safeSpoof.SetServer(Parent.Handle, (ushort)509, Handle);
            safeSpoof.Data[0] = 0x00;
            safeSpoof.Data[1] = (byte)(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1);
            Array.Copy(SafeData, 0, safeSpoof.Data, 2, SafeData.Length);
            safeSpoof.SpoofData();
            safeSpoof.SendSpoof();
        }

        /// <summary>
        /// change the entire safe status and send spoof the SafeSv to the driver DSP
        /// </summary>
        /// <param name="recallSafe">The recall safe setting.</param>
        public void ProcessEntireSafe(bool recallSafe)
        {
            // Returns early while the safe data has fewer than two bytes.
            if (SafeData.Length < 2) return;

            EntireSafe = recallSafe;

            byte[] safe = SafeData;

            byte[] safev = SafeData;

            // Every safe byte is set to the new entire-safe value, then written back through the
            // setter and applied to the controls.
            for (int i = 0; i < SafeData.Length; i++)
            {
                safev[i] = Convert.ToByte(recallSafe);
            }
            SafeData = safev;
            SafeAssignObj.SetAssignSafe(this, false, SafeDataVal, false, false);
            SafeData[0] = (byte)(Convert.ToByte(recallSafe) 
                                    | Convert.ToByte(PatchingSafe));
            safe[0] = (byte)(Convert.ToByte(recallSafe) 
                                    | Convert.ToByte(PatchingSafe));
            // Clearing LocalSafe also clears PatchingSafe through its setter, so the saved value
            // is put back right after.
            var placeholder = PatchingSafe;
            if (!recallSafe)
            {
                LocalSafe = false;
                PatchingSafe = placeholder;
            }
            // The patch-safe state is written to the insert return, insert send and main output
            // patch vars, whose AutomationSafeFlag EntryPointMessage checks.
            InsertReturn_AudioPatchSv.AutomationSafeFlag = PatchingSafe;
            InsertSendAudio_PatchSv.AutomationSafeFlag = PatchingSafe;
            MainOutputAudio_PatchSv.AutomationSafeFlag = PatchingSafe;
            var safespoof = new SpoofBlock(Parent);
            safespoof.SetServer(Parent.Handle, (ushort)509, Handle);
            safespoof.Data[0] = 0x00;
            safespoof.Data[1] = (byte)(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1);
            // The spoof carries the combined flag at byte 2. The loop fills one byte fewer than
            // the safe data length after it: with a length of 4, bytes 3 to 5 and safe[1] to
            // safe[3] are written.
            safespoof.Data[2] = (byte)(Convert.ToByte(recallSafe) | Convert.ToByte(PatchingSafe));
            var j = 1;
            for (int i = 3; i < SafeDataVal.Data.Length + 2; i++)
            {
                safespoof.Data[i] = Convert.ToByte(recallSafe);
                safe[j] = Convert.ToByte(recallSafe);
                j++;
            }
            if (!recallSafe)
            {
                SafeData = safe;
            }
            safespoof.SpoofData();
            safespoof.SendSpoof();
        }

        

        /// <summary>
        /// change the safe attribute for names - Observed sends through recalls not SPOOF data
        /// </summary>
        /// <param name="recallSafe">The recall safe setting.</param>
        public void ProcessNameSafe(bool recallSafe)
        {
            StateVars nm;
            // Indexes past the mix channels select this bus's label entry in the device table.
            // Only indexes below MaxOutputChannels are changed.
            uint bindex = ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1 - (ushort)MaxMixChannels;
            ushort nindex = (ushort)(bindex + (ushort)AudioDeviceIDs.AudioOutputConfigurationLabel1);
            if (bindex < MaxOutputChannels)
            {
                ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((AudioDeviceIDs)nindex, out nm);
                ((StateVarsString)nm).AutomationSafeFlag = recallSafe;
            }
        }

        /// <summary>
        /// change the safe attribute for modes
        /// </summary>
        /// <param name="recallSafe">The recall safe setting.</param>
        public void ProcessModeSafe(bool recallSafe)
        {
            StateVars State;

            // The width entry covers two channels, so the index is halved, stepping back first
            // when odd. For example, 5 and 4 both give 2.
            uint bindex = ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1 - (ushort)MaxMixChannels;
            if ((bindex & 1) == 0)  // is its a left stereo channel? if so
                bindex = bindex / 2;   // divde by 2     -    2 sockets per bus
            else  // its a right stereo channel
            {
                bindex = bindex - 1; // move back a bit
                bindex = bindex / 2;  // divide by 2
            }

            ushort mindex = (ushort)(bindex + (ushort)AudioDeviceIDs.AudioOutputConfigurationWidth1);
            StateVars Msv;
            ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((AudioDeviceIDs)mindex, out Msv);
            ((StateVarsSwitch)Msv).AutomationSafeFlag = recallSafe;


            //Now Set the mode last
            bindex = ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1;
            // The mode entry is per channel, so this index is not halved.
            mindex = (ushort)((ushort)(bindex + (ushort)AudioDeviceIDs.AudioOutputConfigurationMode1) - (ushort)MaxMixChannels);
            ((AudioDevice)MyDeviceManager).SvMap.TryGetValue((AudioDeviceIDs)mindex, out State);
            ((StateVarsSwitch)State).AutomationSafeFlag = recallSafe;
        }

        /// <summary>
        /// update the SafeData when selecting channel on only one console
        /// </summary>
        /// <param name="Data">The data.</param>
        public void UpdateSafeData(byte[] Data, bool IgnoreSafeFalse = false)
        {
            // Goes through the setter, so the bytes also reach the settings file, then applies
            // them to the controls and sends the safe block.
            SafeData = Data;
            SafeAssignObj.SetAssignSafe(this, false, SafeDataVal, true, IgnoreSafeFalse);

            var safeSpoof = new SpoofBlock(Parent);
            safeSpoof.SetServer(Parent.Handle, (ushort)509, Handle);
            safeSpoof.Data[0] = 0x00;
            safeSpoof.Data[1] = (byte)(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1);
            Array.Copy(SafeData, 0, safeSpoof.Data, 2, SafeData.Length);
            safeSpoof.SpoofData();
            safeSpoof.SendSpoof();
            // Any non-zero first byte turns LocalSafe on. A zero first byte clears it, along with
            // EntireSafe and PatchingSafe.
            LocalSafe = Convert.ToBoolean(SafeDataVal.Data[0]);
        }

        /// <summary>
        /// Update the SafeData at startup for this channel.
        /// </summary>
        /// <param name="Data">An array of all the safe data.</param>
        /// <param name="IsProjectChange">if set to <c>true</c>
        /// check to see if there are any unsafed parameters on startup</param>
        public void StartupSafeData(byte[] Data, bool IsProjectChange = false)
        {
            var sdv = new StateVarsBlock(Data, false, false);
            // Longer incoming data, or a project change, replaces the stored bytes. Otherwise they
            // are ORed byte by byte: stored [1,0,1] with incoming [0,1] gives [1,1,1].
            if (Data.Length > SafeData.Length)
            {
                SafeData = Data;
            }
            else if (IsProjectChange)
            {
                SafeData = Data;
            }
            else
            {
                for (int index = 0; index < Data.Length; index++)
                {
                    SafeData[index] = (byte)(Data[index] | SafeDataVal.Data[index]);
                }
            }
            // The controls get the incoming bytes, not the merged ones, while the spoof below
            // sends the merged SafeData.
            SafeAssignObj.SetAssignSafe(this, false, sdv, true, true);
            var safeSpoof = new SpoofBlock(Parent);
            safeSpoof.SetServer(Parent.Handle, (ushort)509, Handle);
            safeSpoof.Data[0] = 0x00;
            safeSpoof.Data[1] = (byte)(ModuleID - (ushort)moduleaudiooutputchannel.Audiooutputchannel1);
            Array.Copy(SafeData, 0, safeSpoof.Data, 2, SafeData.Length);
            safeSpoof.SpoofData();
            safeSpoof.SendSpoof();
            // LocalSafe follows the incoming first byte, not the merged value.
            LocalSafe = Convert.ToBoolean(sdv.Data[0]);
        }

        /// <summary>
        /// update the channel to pass on to the bus matrix functions.
        /// This means if you delete a bus,  all the matrix send functions that are above it will become incorrect
        /// this passes the new output bus number for which to do the calculation
        /// </summary>
        /// <param name="BusNumber">bus number to update</param>
        /// <param name="movedto">The destination channel</param>
        public void upDateBusDriverSends(ushort BusNumber, int movedto)
        {
            // Every bus object recomputes its matrix send for the moved bus.
            for (ushort c = 0; c < BusObjectArray.Length; c++) //for every bus
            {
                BusObjectArray[c].upMatrixDriverSend(movedto, BusNumber); //tell it which bus to change
            }
        }

        /// <summary>
        /// Function to update all inputs that have been assigned to a rack containing the rack-mounted type of the object
        /// called from input channel delete / add to update input patch internal properties
        /// </summary>
        /// <param name="RackType">The rack type.</param>
        /// <param name="NewPatch">The destination patch ID.</param>
        public void ResetRackInputAssignments(BaseObject.TabMode RackType, BaseObject.InputAudioPatch NewPatch)
        {
            // The new patch is staged in SavedPatchsV before the handler runs, because
            // ProcessInsertReturn_PatchChange reads it from there. The id argument passed to it is
            // not read.
            SavedPatchsV.Data = (ushort)NewPatch;
            switch (RackType)
            {
                case TabMode.Multicore:
                    {
                        if ((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1001_RTE1) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1032_RTE32))
                        {
                            ProcessInsertReturn_PatchChange(24);
                        }
                        break;
                    }
                case TabMode.Tab1:
                    {
                        if ((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch129) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch192))
                        {
                            { ProcessInsertReturn_PatchChange(24); }
                        }

                        break;
                    }
                case TabMode.Tab2:
                    {
                        if ((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch1) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch64))
                        {
                            { ProcessInsertReturn_PatchChange(24); }
                        }

                        break;
                    }
                case TabMode.Tab3:
                    {
                        if ((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch65) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch128))
                        {
                            { ProcessInsertReturn_PatchChange(24); }
                        }

                        break;
                    }
                case TabMode.Tab4:
                    {
                        if ((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched1033_DDI1) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched1096_DDI64))
                        {
                            { ProcessInsertReturn_PatchChange(24); }
                        }

                        break;
                    }
                case TabMode.Analogue:
                    {
                        // The analogue case covers ten sockets starting at AnaloguePatch193_RCLROL
                        // plus Digital299_DANTE1 to Digital301_DANTE3.
                        if (((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch193_RCLROL) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch193_RCLROL + 9)) // sockets 0-9 at 193-202
                           || ((InsertReturn_AudioPatchSv.Data >= (ushort)IO_Matrix_Ranges.Digital299_DANTE1) && (InsertReturn_AudioPatchSv.Data <= (ushort)IO_Matrix_Ranges.Digital301_DANTE3)))
                        {
                            ProcessInsertReturn_PatchChange(24);
                        }

                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Function to update all outputs that have been assigned to a rack containing the rack-mounted type of the object
        /// called from Output channel delete / add to update ouput patch internal properties
        /// </summary>
        /// <param name="RackType">The rack type.</param>
        /// <param name="NewPatch">The destination patch ID.</param>
        public void ResetRackOutputAssignments(BaseObject.TabMode RackType, BaseObject.OutputAudioPatch NewPatch)
        {
            // One staged patch serves every path on the affected rack. Send, direct and main are
            // each reassigned, in that order, when their current patch lies in the rack's range.
            SavedPatchsV.Data = (ushort)NewPatch;
            switch (RackType)
            {
                case TabMode.Multicore:
                    {
                        if ((InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1) && (InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32))
                        { ProcessInsertSend_PatchChange(23); }
                        if ((DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1) && (DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32))
                        { ProcessDirectOut_PatchChange(25); }
                        if ((MainOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched201_RTE1) && (MainOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched232_RTE32))
                        { ProcessMainOutput_PatchChange(22); }

                        break;
                    }
                case TabMode.Tab1:
                    {
                        if ((InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch129) && (InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch192))
                        { ProcessInsertSend_PatchChange(23); }
                        if ((DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch129) && (DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch192))
                        { ProcessDirectOut_PatchChange(25); }
                        if ((MainOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch129) && (MainOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch192))
                        { ProcessMainOutput_PatchChange(22); }

                        break;
                    }
                case TabMode.Tab2:
                    {
                        if ((InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch1) && (InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch64))
                        { ProcessInsertSend_PatchChange(23); }
                        if ((DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch1) && (DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch64))
                        { ProcessDirectOut_PatchChange(25); }
                        if ((MainOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch1) && (MainOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch64))
                        { ProcessMainOutput_PatchChange(22); }

                        break;
                    }
                case TabMode.Tab3:
                    {
                        if ((InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch65) && (InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch128))
                        { ProcessInsertSend_PatchChange(23); }
                        if ((DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch65) && (DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch128))
                        { ProcessDirectOut_PatchChange(25); }
                        if ((MainOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch65) && (MainOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch128))
                        { ProcessMainOutput_PatchChange(22); }

                        break;
                    }
                case TabMode.Analogue:
                    {
                        // For this rack, the ranges run from AnaloguePatch193_RCLROL to
                        // AnaloguePatch200_UNAV.
                        if ((InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch193_RCLROL) && (InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch200_UNAV))
                        { ProcessInsertSend_PatchChange(8); }
                        if ((DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch193_RCLROL) && (DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch200_UNAV))
                        { ProcessDirectOut_PatchChange(25); }
                        if ((MainOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.AnaloguePatch193_RCLROL) && (MainOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.AnaloguePatch200_UNAV))
                        { ProcessMainOutput_PatchChange(22); }

                        break;
                    }
                case TabMode.Tab4:
                    {
                        if ((InsertSendAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1) && (InsertSendAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64))
                        { ProcessInsertSend_PatchChange(23); }
                        if ((DirectOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1) && (DirectOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64))
                        { ProcessDirectOut_PatchChange(25); }
                        if ((MainOutputAudio_PatchSv.Data >= (ushort)IO_Matrix_Ranges.Switched233_DDI1) && (MainOutputAudio_PatchSv.Data <= (ushort)IO_Matrix_Ranges.Switched296_DDI64))
                        { ProcessMainOutput_PatchChange(22); }
                        break;
                    }
            }
        }
        public void RemoteSocketAssignment(BaseObject.SocketSourceType SocketType, BaseObject.TabMode  RackType, ushort Socket)
        {
            BaseObject.InputAudioPatch localInputPatch = 0;
            BaseObject.OutputAudioPatch localOutputPatch = 0;
            // The remote assignment helpers fill the local patch through ref. The value is staged
            // in SavedPatchsV and the path's own patch handler then applies it.
            switch (SocketType)
            {
                case SocketSourceType.Insert_Input:
                    RemoteInputSocketAssignment(RackType, Socket, ref localInputPatch);
                    SavedPatchsV.Data = (ushort)localInputPatch;
                    ProcessInsertReturn_PatchChange(24);
                    break;
                case SocketSourceType.Main_Output_Output:
                    RemoteOutputSocketAssignment(RackType, Socket, ref localOutputPatch);
                    SavedPatchsV.Data = (ushort)localOutputPatch;
                    ProcessMainOutput_PatchChange(22);
                    break;
                case SocketSourceType.Direct_Output:
                    RemoteOutputSocketAssignment(RackType, Socket, ref localOutputPatch);
                    SavedPatchsV.Data = (ushort)localOutputPatch;
                    ProcessDirectOut_PatchChange(25);
                    break;
                case SocketSourceType.Insert_Output:
                    RemoteOutputSocketAssignment(RackType, Socket, ref localOutputPatch);
                    SavedPatchsV.Data = (ushort)localOutputPatch;
                    ProcessInsertSend_PatchChange(23);
                    break;
                default:
                    break;
            }
        }
       
        /// <summary>
        ///  Function to Set the insert send source type
        /// </summary>
        private void InsertSendAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            //if the source is being changed because of a patch change of fpaction, dont' do process just notify
            if (TestForValidPatch(PatchType.InsertSrc, 0))
            {
                // The DSP is re-patched only while a send patch exists. The source is notified
                // either way.
                if (InsertSendAudio_PatchSv.Data != 0)
                {
                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                }
                InsertSendAudio_SourceSv.NotifySubscriber();
            }
        }
        /// <summary>
        ///  Function to Set the main output source type
        /// </summary>
        private void MainOutputAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            // Only notifies. The main output source reaches the DSP when the main patch is next
            // processed.
            MainOutputAudio_SourceSv.NotifySubscriber();
        }

        /// <summary>
        ///  Function to Set the direct output source type
        /// </summary>
        private void DirectOutputAudio_Function(ushort SvID, bool FromAutoMationFlag = false)
        {
            //if the source is being changed because of a patch change of fpaction, dont' do process just notify
            if (TestForValidPatch(PatchType.DirectSrc, 0))
            {
                // Same as the insert send: the DSP is updated only while a direct patch exists.
                if (DirectOutputAudio_PatchSv.Data != 0)
                {
                    Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                }
                DirectOutputAudio_SourceSv.NotifySubscriber();
            }
        }
        /// <summary>
        /// set all parameters to their default values - and take all effect in realtime
        /// </summary>
        public override void restoreDefaultValues()
        {
            Console.WriteLine("RestoreDefaultValues for {0}", Name);
            foreach (KeyValuePair <OutputChannelSvIds, StateVars> kvp in SvMap)
            {
                StateVars sv = (StateVars) kvp.Value;
                // state vars that are not marked as resettable are not recalled
                if (sv.DefaultsResetable)
                {
                    // first copy the default to the value
                    sv.CopyFromDefault();
                    // Unlike RestoreFactoryDefaults, each restored value is passed with its id to
                    // ProcessRestoreDefaultValues.
                    ProcessRestoreDefaultValues((ushort)kvp.Key, sv);
                }
            }
        }

        /// <summary>
        /// the part of the code that requested a patch validity test
        /// </summary>
        private enum PatchType
        {
            /// <summary>
            /// Tells TestForValidPatch which change asked for the test, and so which source
            /// selector may be cleared.
            /// </summary>
            DirectSrc,
            InsertSrc,
            InsertBtn,
            InsertRtnPatch,
            DirectPatch,
            SendPatch
        }
        /// <summary>
        /// Test a patch to see if its set anywher else before assigning it.
        /// </summary>
        /// <param name="PatchNumber">The output patch.</param>
        public void TestAndClearOutputPatch(int PatchNumber)
        {
            
            // Checks main, then insert send, then direct. Only the first path holding the socket
            // is released to 0, with the device told, the name reset and the driver updated.
            if (MainOutputAudio_PatchSv.Data == PatchNumber)
            {
                ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                MainOutputAudio_PatchSv.Data = 0;
                MainOutputAudio_PatchSv.NotifySubscriber();
                string SocketName, SocketType;
                ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(MainOutputAudio_PatchSv.Data, out SocketName, out SocketType);
                if (SocketType == "")
                {
                    SocketType = "UnAssigned";
                }
                MainOutputPatchNameSv.Data = SocketType;
                MainOutputPatchNameSv.NotifySubscriber();
                Micdriver.MainOutputAssignPatchDataRef = MainOutputAudio_PatchSv.Data;
                Micdriver.MainOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)MainOutputAudio_SourceSv.Data;
                Micdriver.ProcessOutputpatch();
            }
            else
            {
                // Releasing the send also clears its status bits. The main output branch above has
                // no status bits to clear.
                if (InsertSendAudio_PatchSv.Data == PatchNumber)
                {
                    InsertSendAudio_PatchSv.Data = 0;
                    InsertSendAudio_PatchSv.NotifySubscriber();
                    ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                    string SocketName, SocketType;
                    ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(InsertSendAudio_PatchSv.Data, out SocketName, out SocketType);
                    if (SocketType == "")
                    {
                        SocketType = "UnAssigned";
                    }
                    InsertSendPatchNameSv.Data = SocketType;
                    InsertSendPatchNameSv.NotifySubscriber();
                    Micdriver.InsertSendPatchDataRef = InsertSendAudio_PatchSv.Data;
                    Micdriver.InsertSendPatchDataSrcRef = (DspDriver.MixerSourceSelect)InsertSendAudio_SourceSv.Data;
                    Micdriver.ProcessOutputpatch();
                    UpdatesInputStaustFlags(0, OutputChannelSvIds.InsertSend_Patch);
                }
                else
                {
                    if (DirectOutputAudio_PatchSv.Data == PatchNumber)
                    {
                        DirectOutputAudio_PatchSv.Data = 0;
                        DirectOutputAudio_PatchSv.NotifySubscriber();
                        ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);
                        ((AudioDevice)MyDeviceManager).processOutputUsedPatch((ushort)PatchNumber, 0);

                        string SocketName, SocketType;
                        ((AudioDevice)MyDeviceManager).getOutputCurrentSocketType(DirectOutputAudio_PatchSv.Data, out SocketName, out SocketType);
                        if (SocketType == "")
                        {
                            SocketType = "UnAssigned";
                        }
                        DirectOutputPatchNameSv.Data = SocketType;
                        DirectOutputPatchNameSv.NotifySubscriber();
                        Micdriver.DirectOutputAssignPatchDataRef = DirectOutputAudio_PatchSv.Data;
                        Micdriver.DirectOutputAssignPatchSrcRef = (DspDriver.MixerSourceSelect)DirectOutputAudio_SourceSv.Data;
                        Micdriver.ProcessOutputpatch();
                        UpdatesInputStaustFlags(0, OutputChannelSvIds.DirectOut_Patch);
                    }
                }
            }
        }
    }
}
