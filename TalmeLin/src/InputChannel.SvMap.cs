/*
 * Builds one input channel of an audio device and handles its VCA and mute group assignments. The
 * constructor creates the pan, monitor, EQ, dynamics, fader and mic sections. It then registers
 * every state variable in SvMap and its handler in SvFunctionMap, both local ones and those the
 * sections add themselves. A final pass makes this channel the Parent of every mapped variable.
 * The VCA and mute methods keep assignment arrays in which 0xFF marks an empty slot, derive a
 * one-byte summary for display from them, and hold automation-driven VCA assignments in lists
 * until ProcessSavedVcaAssignments replays them in a fixed order.
 */
using System;
using System.Collections.Generic;
using Galritra.Objects;
using System.Windows;
using static Galritra.Objects.StateVariablesIds;

namespace TalmeLin
{
   public partial class InputChannel : AudioObject
	{
        #region UnitTesting
        /// <summary>
        /// Lets tests read or replace the whole SvMap dictionary. Replacing it after construction
        /// drops every mapping and Parent link the constructor set up.
        /// </summary>
        public Dictionary<StateVariableIDs.InputChannelSvIds, StateVars> MySvMap { get { return SvMap; } set { SvMap = value; } }
        #endregion
        /// <summary>
        /// ImoduleID is used both as a raw FPGA module number and as an index into
        /// DspDriver.DspInputChannelMappings, so it must be a valid index into that table.
        /// </summary>
        public InputChannel(DeviceManager dm, uint ImoduleID)
            : base(dm)
		{
            MyDeviceManager = dm;
            // The cast succeeds only if the DeviceManager passed in is actually an AudioDevice;
            // otherwise it throws before any mapping is built.
            MyAudioDevice = (AudioDevice)dm;
            Parent = dm;
            ModuleID = ImoduleID;

            //init the stereo and link arrays
            StereoLeftMap.Add(StateVariableIDs.InputChannelSvIds.StereoLinkMode, true);
            // The left map, the linked-left map and the linked-right map each start with
            // StereoLinkMode set to true.
            LinkedLeftMap.Add(StateVariableIDs.InputChannelSvIds.StereoLinkMode, true);
            LinkedRightMap.Add(StateVariableIDs.InputChannelSvIds.StereoLinkMode, true);

            //set object mappings
            MainMixSection = new AudioPan(this, 606);
            // The pan section is addressed with the raw ModuleID, while EQ, dynamics and fader use
            // the mapped DSP module ID below.
            MainMixSection.SetParameters((ushort)ModuleID, DspDriver.DspPanGaindata, DspParameterIDs.PanLeftGain, DspParameterIDs.PanRightGain, DspParameterIDs.PanCentreGain);

            MonitorSection = new AudioMonitor(this, 631, false);

            EqSection = new AudioEQ(this, 133);
            EqSection.SetModuleID( DspDriver.DspInputChannelMappings[ModuleID] );
            DynamicsSection = new Dynamics(this, 84);
            DynamicsSection.SetModuleID(DspDriver.DspInputChannelMappings[ModuleID]);

            FaderDriver = new FaderDspDriver();
            FaderDriver.SetModuleID( DspDriver.DspInputChannelMappings[ModuleID] );
            FaderDriver.SetParameterIDs( DspParameterIDs.FaderValue );

			
            // The mic driver gets the raw ModuleID for both FPGA paths and the mapped ID for the
            // DSP path.
            Micdriver = new MicDspDriver {InputChannelType = true};
            Micdriver.SetOpFPGAModuleID(ModuleID);
            Micdriver.SetFPGAModuleID(ModuleID);
            Micdriver.SetDSPModuleID(DspDriver.DspInputChannelMappings[ModuleID]);
            Micdriver.SetParameterIDs(DspParameterIDs.ImpedanceMode, DspParameterIDs.MicModelType,
             DspParameterIDs.MicGain, DspParameterIDs.MicPhantomPower, DspParameterIDs.MicTrim,
             DspParameterIDs.MicInputDAD, DspParameterIDs.InputVoltage, DspParameterIDs.RoomSimOption,
             DspParameterIDs.Calibration);

            MicInputSection = new AudioMicInput(this, Micdriver);

            // Dictionary.Add throws on a duplicate key. The catch reports the error and dumps the
            // stack, so an exception here leaves every later mapping and the Parent pass below
            // undone.
            try
            {
#region Sv Mapping

            // These Add calls register state variable objects under their IDs. Any key that is
            // added twice, here or by a section's addSvToMap, raises the exception described
            // above.
            SvMap.Add( StateVariableIDs.InputChannelSvIds.CopyInputActivate, CopyInputActivateSv);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.ChannelMode, ChannelModeSv);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.CopyMode, CopyModeSv);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.ChannelName, ChannelNameSv);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.SendTrim, SendTrimSV);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.InsertReturnTrim, InsertReturnTrimSV);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.SendTrimEnable, SendTrimEnableSV);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.ZeroTrim, ZeroTrimSv);
            // ZeroTrim, ZeroTrimFader and ZeroTrimSends share one ZeroTrimSv object, and all three
            // IDs route to ProcessZeroTrim further down.
            SvMap.Add( StateVariableIDs.InputChannelSvIds.ZeroTrimFader,ZeroTrimSv);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.ZeroTrimSends, ZeroTrimSv );
            SvMap.Add( StateVariableIDs.InputChannelSvIds.SafeData, SafeDataVal );
            SvMap.Add( StateVariableIDs.InputChannelSvIds.InsertReturnSwitch, InsertReturnSwSv );
            SvMap.Add(StateVariableIDs.InputChannelSvIds.InsertReturnEnableSwitch, InsertReturnEnableSwSV);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.InsertReturnPatch, InsertReturnAudio_PatchSv );
            SvMap.Add( StateVariableIDs.InputChannelSvIds.InsertReturnType, InsertReturnTypeSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.InsertReturnSource, InsertReturnSourceSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.IVDanDuganSwitch, DanDuganSwSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.IVPatchMainOutput, MainOutputAudio_PatchSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.MainOutputPatchName, MainOutputPatchNameSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.IVPatchInsertSend, InsertSendAudio_PatchSv );
            SvMap.Add(StateVariableIDs.InputChannelSvIds.IVPatchDirectOutput, DirectOutputAudio_PatchSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.IVBusSourceInsertSend, InsertSendAudio_SourceSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.IVBusSourceMainOutput, MainOutputAudio_SourceSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.IVBusSourceDirectOutput, DirectOutputAudio_SourceSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.DirectOutputPatchName, DirectOutputPatchNameSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.InsertReturnPatchName, InsertReturnPatchNameSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.InsertSendPatchName, InsertSendPatchNameSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.InputStatus, InputStatusSv);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.MicGainRightChannel, MicGainRightChannelSV);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.TrimRightChannel, TrimRightChannelSV);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.Mix_PanRight, Mix_PanRightSV);
            SvMap.Add( StateVariableIDs.InputChannelSvIds.StereoSwitch,  StereoBalanceSwSV );
            SvMap.Add(StateVariableIDs.InputChannelSvIds.PanGroupActive, PanToGroupActiveSV);


            // SvFunctionMap is filled through the indexer, so setting a handler for an ID that
            // already has one replaces it instead of throwing.
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.IVBusSourceInsertSend] = InsertSendAudio_Function;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.IVBusSourceMainOutput] = MainOutputAudio_Function;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.IVBusSourceDirectOutput] = DirectOutputAudio_Function;


            ///////////////////////// Dummy Parameter replacements/////////////////////

            SvMap.Add(StateVariableIDs.InputChannelSvIds.Dummy_Fader, Dummy_Fader);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.Dummy_Switch_OFF, Dummy_Switch_OFF);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.Dummy_Switch_ON, Dummy_Switch_ON);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.Dummy_String, Dummy_String);
            SvMap.Add(StateVariableIDs.InputChannelSvIds.Dummy_Encoder, Dummy_Encoder);

            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Dummy_Fader] = ProcessDummy_Fader;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Dummy_Switch_ON] = ProcessDummy_Switch_ON;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Dummy_Switch_OFF] = ProcessDummy_Switch_OFF;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Dummy_String] = ProcessDummy_String;
            SvFunctionMap[StateVariableIDs.InputChannelSvIds.Dummy_Encoder] = ProcessDummy_Encoder;

            //////////////////Modules/////////////////////////////////

            EqSection.addSvToMap(SvMap);      //Eq
            // Each section first adds its variables to SvMap and then its handlers to
            // SvFunctionMap.
            EqSection.addEqSvToFunctionMap(SvFunctionMap);

            MicInputSection.addSvToMap(SvMap);      //Mic
            MicInputSection.addMicSvToFunctionMap(SvFunctionMap);

            DynamicsSection.addSvToMap(SvMap);      //Dynamics
            DynamicsSection.addEqSvToFunctionMap(SvFunctionMap);
            // One InputBusObject is created per pair of output channels. For example,
            // MaxOutputChannels = 16 gives buses 0 to 7, and each bus registers its variables and
            // handlers under its own index i.
            for (int i = 0; i < MaxOutputChannels/2; i++)      //Busses
			{
				BusObjectArray[i] = new InputBusObject( this );
                BusObjectArray[i].addSvToMap((ushort)i, SvMap);
                BusObjectArray[i].addBusSvToFunctionMap(BusObjectArray[i], (ushort)i, SvFunctionMap);
			}

            SvMap.Add(StateVariableIDs.InputChannelSvIds.SoloStatusColour, SoloStatusColourSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSoloStatus, ChannelSoloStatusSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSoloPressed, ChannelSoloPressedSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSoloReleased, ChannelSoloReleasedSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSoloPressAndHold, ChannelSoloPressAndHoldSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.SoloSafe, SoloSafeSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelFader, ChannelFaderSv);	
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelFaderTrim, ChannelFaderTrimSv); 
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelOn, ChannelOnSv);	
			SvMap.Add(StateVariableIDs.InputChannelSvIds.OnOffStatusColour, OnOffStatusColourSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.OnOffFlashStatus, OnOffFlashStatusSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.AssignVcaGrp, AssignedVcaGrpSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.AssignMuteGrp, AssignedMuteGrpSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.SelectStatusColour, SelectStatusColourSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSelectStatus, ChannelSelectStatusSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSelectPressed, ChannelSelectPressedSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSelectReleased, ChannelSelectReleasedSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelSelectPressAndHold, ChannelSelectPressAndHoldSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.HardMute, HardMuteSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.PandHStatus, PandHStatusSv);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.StatusHardMute, HardMuteStatus);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.ChannelOpenStatus, ChannelOpenSv);

			//Assigns of mute and VCA
			MuteGroupAssArraySv.Data = new byte[MaxMuteGrps];
			// 0xFF marks an unassigned group slot. ResetMuteDisplay and ResetVcaDisplay treat any
			// value other than 255 as an assignment.
			for (ushort i = 0; i < MaxMuteGrps; i++)    // all to FF
			{
				MuteGroupAssArraySv.Data[i] = 0xFF;
			}
			SvMap.Add(StateVariableIDs.InputChannelSvIds.MuteGroupAss, MuteGroupAssArraySv);

			// The mute state for every group starts at 0.
			MuteGroupMuteDataArray = new byte[MaxMuteGrps];

			for (ushort i = 0; i < MaxMuteGrps; i++)    // all to 0
			{
				MuteGroupMuteDataArray[i] = 0;
			}

			VcaGroupAssArraySv.Data = new byte[MaxVcas];
			for (ushort i = 0; i < MaxVcas; i++)    // all to FF
			{
				VcaGroupAssArraySv.Data[i] = 0xFF;
			}
			SvMap.Add(StateVariableIDs.InputChannelSvIds.VcaGroupAss, VcaGroupAssArraySv);

			VcaGroupOnDataArray = new byte[MaxVcas];
			// VcaGroupGainDataArray and VcaSoloOnArray are not allocated here, so they must
			// already hold at least MaxVcas entries.
			for (ushort i = 0; i < MaxVcas; i++)    // All on to keep things consistent
			{
				VcaGroupOnDataArray[i] = 1;
				VcaGroupGainDataArray[i] = 0.0f;
				VcaSoloOnArray[i] = 1;
			}

			// Placeholder gain (0 dB) and switch (0) variables registered under the DummyGain and
			// DummySwitch IDs.
			StateVarsGain gainData = new StateVarsGain(DspDriver.Zero_dBs, false, false);
			StateVarsSwitch switchData = new StateVarsSwitch(0, false, false);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.DummyGain, gainData);
			SvMap.Add(StateVariableIDs.InputChannelSvIds.DummySwitch, switchData);

			SvMap.Add(StateVariableIDs.InputChannelSvIds.DisplayStatusPatchBlock, DisplayStatusBlockSv);

			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelFader] = ProcessFaderGain;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelFaderTrim] = ProcessFaderTrimGain;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelOn] = ProcessOn;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.CopyMode] = ProcessMode;

			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSoloStatus] = ChannelSoloStatusFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSoloPressed] = ChannelSoloPressedFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSoloReleased] = ChannelSoloReleasedFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSoloPressAndHold] = ChannelSoloPressAndHoldFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.SoloSafe] = SoloSafeFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSelectStatus] = ChannelSelectStatusFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSelectPressed] = ChannelSelectPressedFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSelectReleased] = ChannelSelectReleasedFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ChannelSelectPressAndHold] = ChannelSelectPressAndHoldFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.MicGainRightChannel] = ProcessRightMicGain;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.TrimRightChannel] = ProcessRightTrimGain;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.InsertReturnPatch] = ProcessInputReturn_PatchChange;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.IVPatchInsertSend] = ProcessInsertSend_PatchChange;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.IVPatchDirectOutput] = ProcessDirectOut_PatchChange;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.SendTrim] = ProcessInsertSend;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.SendTrimEnable] = ProcessSendTrimEnable;		
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.InsertReturnTrim] = ProcessReturnTrim;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.InsertReturnSwitch] = ProcessInsert;		
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.InsertReturnEnableSwitch] = ProcessInsertEnable;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.Mix_PanRight] = PanRightFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.StereoSwitch] = StereoBalanceFunction;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.IVDanDuganSwitch] = DanDugan_Function;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.AssignVcaGrp] = VcaObjAssign;  
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ZeroTrim] = ProcessZeroTrim;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ZeroTrimFader] = ProcessZeroTrim;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.ZeroTrimSends] = ProcessZeroTrim;
			SvFunctionMap[StateVariableIDs.InputChannelSvIds.HardMute] = ProcessHardMute;

			//main Mix section 
			MainMixSection.addSvToMap(SvMap);	

			// A nonzero MaxMixChannels selects pan handlers that include the LCR parameters;
			// otherwise the handlers without LCR are used.
			if (MaxMixChannels != 0)
			{
				MainMixSection.addPanSvToFunctionMapWithLCR(SvFunctionMap);
			}
			else
			{
				MainMixSection.addPanSvToFunctionMapWithoutLCR(SvFunctionMap);
			}
			MonitorSection.addSvToMap(SvMap);
			MonitorSection.addPanSvToFunctionMap(SvFunctionMap);
            SafeAssignObj = new FrameSelectObj( MyDeviceManager, this, true, FrameSelectObj.FrameType.Safe );

			// This loop runs after all local and section registrations so that every variable in
			// SvMap, including those added by the sections, gets this channel as its Parent.
			foreach (KeyValuePair<StateVariableIDs.InputChannelSvIds, StateVars> mySvmap in SvMap)
			{
				mySvmap.Value.Parent = this;
			}
		}
		catch (Exception ex)
		{
			Galritra.Globals.ReportMsgError(ex);
			dumpStack();
		}
        #endregion
    }

	/// <summary>
	/// Returns the current channel fader value stored in ChannelFaderSv.
	/// </summary>
	public float getFadervalue()
	{
		return ChannelFaderSv.Data;
	}

	/// <summary>
	/// Returns the current channel on/off byte stored in ChannelOnSv.
	/// </summary>
	public byte getNovalue()
	{
		return ChannelOnSv.Data;
	}

		/// <summary>
		/// Stores the group name and writes the group number into that group's own slot. It then
		/// refreshes the summary display before passing the data value to procesMuteGrpStatus for
		/// that group.
		/// </summary>
		public void AssignMuteTo( ushort data, ushort MuteNunber, string MuteName )
		{
			MuteAssignNameSv.Data = MuteName;
			// MuteNunber indexes an array sized MaxMuteGrps, so it must be below that count.
			MuteGroupAssArraySv.Data[MuteNunber] = (byte)MuteNunber;
			MuteGroupAssArraySv.NotifySubscriber();
			ResetMuteDisplay();
            procesMuteGrpStatus( MuteNunber, data );
		}

		/// <summary>
		/// Builds a one-byte summary of VCA assignments. The value is 0xFF if none are assigned and
		/// the first assigned number if exactly one is. If a second is found, bit 0x80 is set on
		/// the first number and the scan stops. For example, slots [FF, 2, FF, 5] give 2, then 2 |
		/// 0x80 = 0x82.
		/// </summary>
		private void ResetVcaDisplay()
		{
			AssignedVcaGrpSv.Data = 0xFF;
			bool FirstTime = false;
			for ( int i = 0; i < MaxVcas; i++ )
			{
				if ( VcaGroupAssArraySv.Data[i] != 255 )
				{
					if ( FirstTime == false )
					{
						AssignedVcaGrpSv.Data = VcaGroupAssArraySv.Data[i];
						FirstTime = true;
					}
					else
					{
						AssignedVcaGrpSv.Data |= 0x80;
						break;
					}
				}
			}
			AssignedVcaGrpSv.NotifySubscriber();
		}

		/// <summary>
		/// Applies the same summary rule as ResetVcaDisplay to the mute group assignments. Slots
		/// [FF, FF, 3] give 3, and no assigned slots give 0xFF.
		/// </summary>
		private void ResetMuteDisplay()
		{
			AssignedMuteGrpSv.Data = 0xFF;
			bool FirstTime = false;
			for ( int i = 0; i < MaxMuteGrps; i++ )
			{
				if ( MuteGroupAssArraySv.Data[i] != 255 )
				{
					if ( FirstTime == false )
					{
						AssignedMuteGrpSv.Data = MuteGroupAssArraySv.Data[i];
						FirstTime = true;
					}
					else
					{
						AssignedMuteGrpSv.Data |= 0x80;
						break;
					}
				}
			}
			AssignedMuteGrpSv.NotifySubscriber();
		}

		/// <summary>
		/// Reads the channel status from the fader driver and notifies subscribers only when it
		/// differs from the stored value, so repeated calls with no change send nothing.
		/// </summary>
		private void TestForChannelOpenStatus()
		{
			byte newSwitchChannelStatus = FaderDriver.GetChannelStatus();
			if (ChannelOpenSv.Data != newSwitchChannelStatus)
			{
				ChannelOpenSv.Data = newSwitchChannelStatus;
				ChannelOpenSv.NotifySubscriber();
			}
		}

	    /// <summary>
	    /// A manual assignment takes effect at once. An automation assignment is only queued in
	    /// VcaAssignList, to be replayed later by ProcessSavedVcaAssignments. In both cases the
	    /// channel open status is checked afterwards.
	    /// </summary>
	    public void AssignVcaTo( ushort vcaNumber, string vcaName, float VcaPos, byte VcaOn, bool fromAutomation )
		{
			if (!fromAutomation)
			{
				VcaAssignNameSv.Data = vcaName;
				VcaAssignNameSv.NotifySubscriber();
				VcaGroupAssArraySv.Data[vcaNumber] = (byte)vcaNumber;
				VcaGroupAssArraySv.NotifySubscriber();
                ResetVcaDisplay();
				// When the auto-ON-VCA user option is nonzero, assigning a VCA also turns the
				// channel on and sets its fader to 0 dB. Both variables are written before either
				// one notifies.
				if (MyAudioDevice.UserOptions.getUserOption_AutoONVCA() != 0)
				{
					ChannelOnSv.Data = 1;
					ChannelFaderSv.Data = DspDriver.Zero_dBs;
					ChannelOnSv.NotifySubscriber();
					ChannelFaderSv.NotifySubscriber();
				}

				// Gain and on state for this VCA are applied before ReProcessVcasToBusses pushes
				// the combined VCA state to the buses.
				ProcessVcaGain(vcaNumber, VcaPos);
				ProcessVcaOn(vcaNumber, VcaOn);   
				ReProcessVcasToBusses();
			}
			else
			{
				// The queued item keeps the VCA position passed in here, but the replay ignores it
				// and reads the current gain from the device instead.
				cAssignVcaTo item = new cAssignVcaTo(vcaNumber, vcaName, VcaPos, VcaOn);

				VcaAssignList.Add(item);
				FaderDriver.MuteValueChanged(0);
			}

			TestForChannelOpenStatus();
		}


		/// <summary>
		/// Passes the number and time to ProcessDG_Time.
		/// </summary>
		public void AssignDGTo( ushort DGNumber, string DGName, float DGTime, byte DGOn, bool fromAutomation )
		{
			ProcessDG_Time( DGNumber, DGTime );
		}

		/// <summary>
		/// Replays queued VCA changes in a fixed order and returns true if any list had entries.
		/// When both the unassign-255 list and the assign list hold items, each queued assignment
		/// is replayed before the first de-assignment, and the assign list is cleared right after.
		/// Later unassign-255 items therefore replay no assignments. Both lists are empty once that
		/// block ends, so the next unassign-255 block and the final assign block find nothing to
		/// do.
		/// </summary>
		private Boolean ProcessSavedVcaAssignments( Boolean muteOnItsWay )
		{
			byte SomethingToDo = 0;


			if ( ( VcaUnAssign255List.Count != 0 ) && ( VcaAssignList.Count != 0 ) )
			{
				foreach ( cAssignVcaTo item in VcaUnAssign255List )
				{
					foreach ( cAssignVcaTo item2 in VcaAssignList )
					{
						// The current gain is read from the device at replay time, not taken from
						// the queued item.
						float VcaPosition = MyAudioDevice.GetVcaGroupGainDataArray( item2.LvcaNumber );

						SavedAssignVcaTo( item2.LvcaNumber, item2.LvcaName, VcaPosition, item2.LVcaOn );
					}
					ReplayDeAssignVcaTo255( item.LvcaNumber, muteOnItsWay );
					VcaAssignList.Clear();
					SomethingToDo++;
				}
				VcaUnAssign255List.Clear();
				SomethingToDo++;
			}


			// Reached with entries only when the assign list was empty above. In that case each
			// queued unassign-255 item is replayed.
			if ( VcaUnAssign255List.Count != 0 )
			{
				foreach ( cAssignVcaTo item in VcaUnAssign255List )
				{
					ReplayDeAssignVcaTo255( item.LvcaNumber, muteOnItsWay );
				}
				VcaUnAssign255List.Clear();
				SomethingToDo++;
			}

			// Plain de-assignments are replayed after the 255 de-assignments and before any
			// remaining assignments.
			if ( VcaUnAssignList.Count != 0 )
			{
				foreach ( cAssignVcaTo item in VcaUnAssignList )
				{
					replayDeAssignVcaTo( item.LvcaNumber, muteOnItsWay );
				}
				VcaUnAssignList.Clear();
				SomethingToDo++;
			}

			if ( VcaAssignList.Count != 0 )
			{
				foreach ( cAssignVcaTo item in VcaAssignList )
				{
					float VcaPosition = MyAudioDevice.GetVcaGroupGainDataArray( item.LvcaNumber );
					SavedAssignVcaTo( item.LvcaNumber, item.LvcaName, VcaPosition, item.LVcaOn );
				}
				VcaAssignList.Clear();
				SomethingToDo++;
			}

			if ( SomethingToDo != 0 )
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Does the same as the manual path of AssignVcaTo, including the display refresh, gain, on
		/// state and bus reprocessing, but skips the auto-ON option and the open status check.
		/// </summary>
		public void SavedAssignVcaTo( ushort vcaNumber, string vcaName, float VcaPos, byte VcaOn )
		{
			VcaAssignNameSv.Data = vcaName;
			VcaAssignNameSv.NotifySubscriber();
			// The slot at vcaNumber holds vcaNumber itself, so the summary display reports the VCA
			// number.
			VcaGroupAssArraySv.Data[vcaNumber] = (byte)vcaNumber;
			VcaGroupAssArraySv.NotifySubscriber();
			ResetVcaDisplay();
			ProcessVcaGain( vcaNumber, VcaPos );
			ProcessVcaOn( vcaNumber, VcaOn );

			ReProcessVcasToBusses();
		}
	}//End of class input channel
}
