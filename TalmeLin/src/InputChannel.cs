using System;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;

namespace TalmeLin
{
	public partial class InputChannel : AudioObject
	{
				#region Declarations
		//Constants

		const string STR_SendOutPatch = "UnAssigned";
		const string STR_ChannelName = "Channel Name";

		public AudioDevice MyAudioDevice;

		//Variables
		public ushort currentMsghandle = 0;
		public InputChannel PairedChannel = null;



		FrameSelectObj SafeAssignObj = null;

		readonly Dynamics DynamicsSection;
		readonly AudioEQ EqSection;
		readonly public AudioMicInput MicInputSection;
		readonly FaderDspDriver FaderDriver;
		readonly AudioPan MainMixSection;
		readonly public MicDspDriver Micdriver;
		readonly public AudioMonitor MonitorSection;
		

		/// <summary>
		/// One byte per input channel, allocated by InitAudioArrays. It is null until that runs.
		/// </summary>
		public byte[] SoloSafeDataArray;
		byte SavedChannelOnStatus = 0;
		bool GSafe = false;
		bool HeadampSafe = false;
		bool PatchingSafe = false;
		bool TempMuteStatus = false;
		bool EnableTBtoMonStatus = false;
		bool EnableTBtoPhoneStatus = false;

		#endregion              


		#region SubscribeToControlSurface
		/// <summary>
		/// Used for STD_LINEMON surfaces. It adds VSCA, the LCD contrast range and top levels, mix
		/// minus and solo to the values of the top-only set.
		/// </summary>
		private void ProcessSingleObjectConnectTopAndBottom(ushort ControlSurfaceHandle, Message.eServerIDs ServerId)
		{
			//Subscribe to TC state change
			getSV(2).SubscribeTo(1, ControlSurfaceHandle, ServerId, true);
			//Subscribe for VSCA
			getSV(75).SubscribeTo(6, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Name Change Updates
			getSV(52).SubscribeTo(8, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Routing Mode 
			getSV(53).SubscribeTo(29, ControlSurfaceHandle, ServerId, true);
			//Subscribe to  Assign Type 
			getSV(56).SubscribeTo(31, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Main Mix 
			getSV(76).SubscribeTo(21, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Main Mix Post Fader
			getSV(609).SubscribeTo(26, ControlSurfaceHandle, ServerId, true);
			//Subscribe to LED Brightness
			getSV(60).SubscribeTo(15, ControlSurfaceHandle, ServerId, true);
			//Subscribe to LCD Contrast level
			getSV(61).SubscribeTo(16, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Fader Level
			getSV(55).SubscribeTo(9, ControlSurfaceHandle, ServerId, true);
			//Subscribe to ON Status
			getSV(77).SubscribeTo(10, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Send Assignment 
			getSV(92).SubscribeTo(34, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Send Levels 
			getSV(100).SubscribeTo(37, ControlSurfaceHandle, ServerId, true);
			// Subscribe to LCD Contast Range
			getSV(611).SubscribeTo(231, ControlSurfaceHandle, ServerId, true);
			//Subscribe to TOP Main Min Level
			getSV(607).SubscribeTo(224, ControlSurfaceHandle, ServerId, true);
			// Subscribe to LCD Contrast Top Min level
			getSV(610).SubscribeTo(228, ControlSurfaceHandle, ServerId, true);
			// Subscribe to TOP Main Max Level
			getSV(608).SubscribeTo(226, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Mix Minus ON
			getSV(78).SubscribeTo(24, ControlSurfaceHandle, ServerId, true);
			//Subscribe SOLO ON
			getSV(79).SubscribeTo(33, ControlSurfaceHandle, ServerId, true);
			//Subscribe Nominal LCD Contrast Settings
			getSV(80).SubscribeTo(230, ControlSurfaceHandle, ServerId, true);
        }
        /// <summary>
        /// Used for SURFACE_1 surfaces. It is a subset of the top-and-bottom list and uses the same
        /// SV and id pairs.
        /// </summary>
        private void ProcessSingleObjectConnectTopOnly(ushort ControlSurfaceHandle, Message.eServerIDs ServerId)
		{
			//Subscribe to TC state change
			getSV(2).SubscribeTo(1, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Name Change Updates
			getSV(52).SubscribeTo(8, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Routing Mode 
			getSV(53).SubscribeTo(29, ControlSurfaceHandle, ServerId, true);
			//Subscribe to  Assign Type 
			getSV(56).SubscribeTo(31, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Main Mix 
			getSV(76).SubscribeTo(21, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Main Mix Post Fader
			getSV(609).SubscribeTo(26, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Fader Level
			getSV(55).SubscribeTo(9, ControlSurfaceHandle, ServerId, true);
			//Subscribe to ON Status
			getSV(77).SubscribeTo(10, ControlSurfaceHandle, ServerId, true);
			// Subscribe to Nominal LCD Contrast
			getSV(60).SubscribeTo(15, ControlSurfaceHandle, ServerId, true);
			// Subscribe to LCD Contrast
			getSV(61).SubscribeTo(16, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Send Assignment 
			getSV(92).SubscribeTo(34, ControlSurfaceHandle, ServerId, true);
			//Subscribe to Send Levels 
			getSV(100).SubscribeTo(37, ControlSurfaceHandle, ServerId, true);
		}

		/// <summary>
		/// Picks which set of channel values a surface gets by its control code. Codes with no case
		/// leave the surface with no subscriptions. The handle and server id go unchanged to every
		/// call, so each subscription is keyed by both.
		/// </summary>
		private void ProcessSingleObjectConnect(SingleObjectConnectMsg Msg)
		{
            ushort hdl = Msg.SurfaceSubscriberHandle;
			Message.eServerIDs ServerID = Msg.SourceServerID;
			Message.eConnectionControlCodes Code = Msg.SurfaceControlCode;
			switch (Code)
			{
				//Top and Bottom
				case Message.eConnectionControlCodes.CTRL_TYPE__STD:
					//Subscribe to ID
					getSV(0).SubscribeTo(0, hdl, ServerID, true);
					//Subscribe to Channel type
					getSV(4).SubscribeTo(3, hdl, ServerID, true);
					//Subscribe to PXM Paramters
					getSV(134).SubscribeTo(40, hdl, ServerID, true);
					// The ids run 40 to 63 without a gap, but the SV indexes skip 143, 148, 153
					// and 159. The pairing can't be found from a single offset, so each pair has
					// to be listed.
					getSV(135).SubscribeTo(41, hdl, ServerID, true);
					getSV(136).SubscribeTo(42, hdl, ServerID, true);
					getSV(137).SubscribeTo(43, hdl, ServerID, true);
					getSV(138).SubscribeTo(44, hdl, ServerID, true);
					getSV(139).SubscribeTo(45, hdl, ServerID, true);
					getSV(140).SubscribeTo(46, hdl, ServerID, true);
					getSV(141).SubscribeTo(47, hdl, ServerID, true);
					getSV(142).SubscribeTo(48, hdl, ServerID, true);
					getSV(144).SubscribeTo(49, hdl, ServerID, true);
					getSV(145).SubscribeTo(50, hdl, ServerID, true);
					getSV(146).SubscribeTo(51, hdl, ServerID, true);
					getSV(147).SubscribeTo(52, hdl, ServerID, true);
					getSV(149).SubscribeTo(53, hdl, ServerID, true);
					getSV(150).SubscribeTo(54, hdl, ServerID, true);
					getSV(151).SubscribeTo(55, hdl, ServerID, true);
					getSV(152).SubscribeTo(56, hdl, ServerID, true);
					getSV(154).SubscribeTo(57, hdl, ServerID, true);
					getSV(155).SubscribeTo(58, hdl, ServerID, true);
					getSV(156).SubscribeTo(59, hdl, ServerID, true);
					getSV(157).SubscribeTo(60, hdl, ServerID, true);
					getSV(158).SubscribeTo(61, hdl, ServerID, true);
					getSV(160).SubscribeTo(62, hdl, ServerID, true);
					getSV(161).SubscribeTo(63, hdl, ServerID, true);

					//Subscribe to Send Assignment 
					getSV(92).SubscribeTo(34, hdl, ServerID, true);
					//Subscribe to Send Assign Hybrid  
					getSV(94).SubscribeTo(35, hdl, ServerID, true);
					//Subscribe to Printed Matrix Clear 
					getSV(95).SubscribeTo(36, hdl, ServerID, true);
					//Subscribe to Application Matrix Clear  
					getSV(96).SubscribeTo(39, hdl, ServerID, true);
					//Subscribe to Send Levels 
					getSV(100).SubscribeTo(37, hdl, ServerID, true);
					//Subscribe to HPF 
					getSV(108).SubscribeTo(38, hdl, ServerID, true);

					//Subscribe to Enable Talk Back to Mon
					getSV(602).SubscribeTo(232, hdl, ServerID, true);

					//Subscribe to Mon Delay
					getSV(600).SubscribeTo(233, hdl, ServerID, true);
					
					//Subscribe to Phantom Power
					getSV(599).SubscribeTo(234, hdl, ServerID, true);
					break;
				//Send Levels
				case Message.eConnectionControlCodes.CTRL_TYPE__KGM:
					// The connect loop walks one block of send values per step. Each step moves 10
					// SV indexes and 5 ids.
					ushort SendLevel = 10;
					ushort SendTypeLevel = 5;
					// Runs MaxOutputChannels / 2 times with integer division, so an odd output
					// count drops its last channel. For example, 24 outputs gives 12 steps.
					for (int mm = 0; mm < (BaseObject.MaxOutputChannels / 2); mm++)
					{
						// With mm = 0 the SVs are 163, 164, 167, 169 and 172 under ids 64 to 68.
						// With mm = 1 they are 173, 174, 177, 179 and 182 under ids 69 to 73. Only
						// the first, second, fifth, seventh and tenth SV of each block of 10 are
						// subscribed.
						getSV((ushort)(163 + SendLevel * mm)).SubscribeTo((ushort)(64 + SendTypeLevel * mm), hdl, ServerID, true);
						getSV((ushort)(164 + SendLevel * mm)).SubscribeTo((ushort)(65 + SendTypeLevel * mm), hdl, ServerID, true);
						getSV((ushort)(167 + SendLevel * mm)).SubscribeTo((ushort)(66 + SendTypeLevel * mm), hdl, ServerID, true);
						getSV((ushort)(169 + SendLevel * mm)).SubscribeTo((ushort)(67 + SendTypeLevel * mm), hdl, ServerID, true);
						getSV((ushort)(172 + SendLevel * mm)).SubscribeTo((ushort)(68 + SendTypeLevel * mm), hdl, ServerID, true);
					}
					break;
				//Top and Bottom With Line Monitors
				case Message.eConnectionControlCodes.CTRL_TYPE__STD_LINEMON:
					// Surfaces with line monitors get the full top-and-bottom set. There is no
					// separate line-monitor list.
					ProcessSingleObjectConnectTopAndBottom(hdl, ServerID);
					
					break;
				//Top only
				case Message.eConnectionControlCodes.CTRL_TYPE__SURFACE_1:
					ProcessSingleObjectConnectTopOnly(hdl, ServerID);

					break;
				// Only the module-check value is subscribed for this code.
				case Message.eConnectionControlCodes.CTRL_TYPE__40_PATCH_DEVICE: //All Devices are connected like this
					//Subscribe to Module Check
					getSV(592).SubscribeTo(2, hdl, ServerID, true);
					break;
			}
		}

		/// <summary>
		/// Releases subscriptions for an STD_LINEMON surface. Each call has to repeat the SV index
		/// and id used when it was subscribed.
		/// </summary>
		private void ProcessSingleObjectDisConnectTopAndBottom(ushort ControlSurfaceHandle, Message.eServerIDs ServerId)
		{
			//Subscribe to TC state change
			getSV(2).UnSubscribe(1, ControlSurfaceHandle, ServerId);
			//Subscribe to Name Change Updates
			getSV(52).UnSubscribe(8, ControlSurfaceHandle, ServerId);
			//Subscribe to Routing Mode 
			getSV(53).UnSubscribe(29, ControlSurfaceHandle, ServerId);
			//Subscribe to  Assign Type 
			getSV(56).UnSubscribe(31, ControlSurfaceHandle, ServerId);
			//Subscribe to Main Mix 
			getSV(76).UnSubscribe(21, ControlSurfaceHandle, ServerId);
			//Subscribe to Nominal LCD Contrast
			getSV(60).UnSubscribe(15, ControlSurfaceHandle, ServerId);
			// Subscribe to LCD Contrast 
			getSV(61).UnSubscribe(16, ControlSurfaceHandle, ServerId);
			//Subscribe to Fader Level
			getSV(55).UnSubscribe(9, ControlSurfaceHandle, ServerId);
			//Subscribe to ON Status
			getSV(77).UnSubscribe(10, ControlSurfaceHandle, ServerId);
			// Subscribe to LCD Contast Range
			getSV(611).UnSubscribe(231, ControlSurfaceHandle, ServerId);
			//Subscribe to TOP Main Min Level
			getSV(607).UnSubscribe(224, ControlSurfaceHandle, ServerId);
			// Subscribe to LCD Contrast Top Min level
			getSV(610).UnSubscribe(228, ControlSurfaceHandle, ServerId);
			// Subscribe to TOP Main Max Level
			getSV(608).UnSubscribe(226, ControlSurfaceHandle, ServerId);
			//Subscribe to Mix Minus ON
			getSV(78).UnSubscribe(24, ControlSurfaceHandle, ServerId);
			//Subscribe to Main Mix Post Fader
			getSV(609).UnSubscribe(26, ControlSurfaceHandle, ServerId);
			//Subscribe SOLO ON
			getSV(79).UnSubscribe(33, ControlSurfaceHandle, ServerId);
			//Subscribe Nominal LCD Contrast Settings
			getSV(80).UnSubscribe(230, ControlSurfaceHandle, ServerId);
			//Subscribe for VSCA
			getSV(75).UnSubscribe(6, ControlSurfaceHandle, ServerId);
			//Subscribe to Send Assignment 
			getSV(92).UnSubscribe(34, ControlSurfaceHandle, ServerId);
			//Subscribe to Send Levels 
			getSV(100).UnSubscribe(37, ControlSurfaceHandle, ServerId);
		}
        
        /// <summary>
        /// Releases subscriptions for a SURFACE_1 surface, using the pairs from the top-only
        /// connect list.
        /// </summary>
        private void ProcessSingleObjectDisConnectTopOnly(ushort ControlSurfaceHandle, Message.eServerIDs ServerId) 
        { 
            //Subscribe to TC state change 
            getSV(2).UnSubscribe(1, ControlSurfaceHandle, ServerId);
            //Subscribe to Name Change Updates 
            getSV(52).UnSubscribe(8, ControlSurfaceHandle, ServerId); 
            //Subscribe to Routing Mode  
            getSV(53).UnSubscribe(29, ControlSurfaceHandle, ServerId); 
            //Subscribe to  Assign Type  
            getSV(56).UnSubscribe(31, ControlSurfaceHandle, ServerId); 
            //Subscribe to Main Mix  
            getSV(76).UnSubscribe(21, ControlSurfaceHandle, ServerId); 
            //Subscribe to Nominal LCD Contrast 
            getSV(60).UnSubscribe(15, ControlSurfaceHandle, ServerId); 
            // Subscribe to LCD Contrast  
            getSV(61).UnSubscribe(16, ControlSurfaceHandle, ServerId); 
            //Subscribe to Fader Level 
            getSV(55).UnSubscribe(9, ControlSurfaceHandle, ServerId); 
            //Subscribe to ON Status 
            getSV(77).UnSubscribe(10, ControlSurfaceHandle, ServerId); 
            //Subscribe to Main Mix Post Fader
            getSV(609).UnSubscribe(26, ControlSurfaceHandle, ServerId);
            //Subscribe to Send Assignment 
            getSV(92).UnSubscribe(34, ControlSurfaceHandle, ServerId);
            //Subscribe to Send Levels 
            getSV(100).UnSubscribe(37, ControlSurfaceHandle, ServerId);
        } 
         
        /// <summary>
        /// Mirrors the connect dispatch by control code, keyed on the same handle and server id.
        /// Codes not listed here change nothing.
        /// </summary>
        private void ProcessSingleObjectDisConnect(SingleObjectDisConnectMsg Msg)
		{
            ushort hdl = Msg.SurfaceSubscriberHandle;
			Message.eServerIDs ServerID = Msg.SourceServerID;
			Message.eConnectionControlCodes Code = Msg.SurfaceControlCode;

			switch (Code)
			{
				case Message.eConnectionControlCodes.CTRL_TYPE__STD:
					//Subscribe to ID
					getSV(0).UnSubscribe(0, hdl, ServerID);
					//Subscribe to Channel type
					getSV(4).UnSubscribe(3, hdl, ServerID);
					//Subscribe to PXM Paramters
					getSV(134).UnSubscribe(40, hdl, ServerID);
					// Uses the same SV and id pairs as the STD connect list. UnSubscribe needs the
					// exact pair that SubscribeTo was given.
					getSV(135).UnSubscribe(41, hdl, ServerID);
					getSV(136).UnSubscribe(42, hdl, ServerID);
					getSV(137).UnSubscribe(43, hdl, ServerID);
					getSV(138).UnSubscribe(44, hdl, ServerID);
					getSV(139).UnSubscribe(45, hdl, ServerID);
					getSV(140).UnSubscribe(46, hdl, ServerID);
					getSV(141).UnSubscribe(47, hdl, ServerID);
					getSV(142).UnSubscribe(48, hdl, ServerID);
					getSV(144).UnSubscribe(49, hdl, ServerID);
					getSV(145).UnSubscribe(50, hdl, ServerID);
					getSV(146).UnSubscribe(51, hdl, ServerID);
					getSV(147).UnSubscribe(52, hdl, ServerID);
					getSV(149).UnSubscribe(53, hdl, ServerID);
					getSV(150).UnSubscribe(54, hdl, ServerID);
					getSV(151).UnSubscribe(55, hdl, ServerID);
					getSV(152).UnSubscribe(56, hdl, ServerID);
					getSV(154).UnSubscribe(57, hdl, ServerID);
					getSV(155).UnSubscribe(58, hdl, ServerID);
					getSV(156).UnSubscribe(59, hdl, ServerID);
					getSV(157).UnSubscribe(60, hdl, ServerID);
					getSV(158).UnSubscribe(61, hdl, ServerID);
					getSV(160).UnSubscribe(62, hdl, ServerID);
					getSV(161).UnSubscribe(63, hdl, ServerID);
					//Subscribe to Send Assignment 
					getSV(92).UnSubscribe(34, hdl, ServerID);
					//Subscribe to Send Assign Hybrid  
					getSV(94).UnSubscribe(35, hdl, ServerID);
					//Subscribe to Send Levels 
					getSV(100).UnSubscribe(37, hdl, ServerID);
					//Subscribe to Printed Matrix Clear 
					getSV(95).UnSubscribe(36, hdl, ServerID);
					//Subscribe to Application Matrix Clear  
					getSV(96).UnSubscribe(39, hdl, ServerID);
					//Subscribe to HPF 
					getSV(108).UnSubscribe(38, hdl, ServerID);

					//Subscribe to Enable Talk Back to Mon
					getSV(602).UnSubscribe(232, hdl, ServerID);

					//Subscribe to Mon Delay
					getSV(600).UnSubscribe(233, hdl, ServerID);

					//Subscribe to Phantom Power
					getSV(599).UnSubscribe(234, hdl, ServerID);
					

					
					break;
				//Send Levels
				case Message.eConnectionControlCodes.CTRL_TYPE__KGM:
					// The same strides as the connect loop, written here as the literals 10 and 5.
					// They must stay equal to SendLevel and SendTypeLevel, or a disconnect
					// releases pairs the connect never made.
					for (int mm = 0; mm < BaseObject.MaxOutputChannels / 2; mm++) 
                    {
						getSV((ushort)(163 + 10 * mm)).UnSubscribe((ushort)(64 + 5 * mm), hdl, ServerID);
						getSV((ushort)(164 + 10 * mm)).UnSubscribe((ushort)(65 + 5 * mm), hdl, ServerID);
						getSV((ushort)(167 + 10 * mm)).UnSubscribe((ushort)(66 + 5 * mm), hdl, ServerID);
						getSV((ushort)(169 + 10 * mm)).UnSubscribe((ushort)(67 + 5 * mm), hdl, ServerID);
						getSV((ushort)(172 + 10 * mm)).UnSubscribe((ushort)(68 + 5 * mm), hdl, ServerID);
					}
					break;
				//Top and Bottom
				case Message.eConnectionControlCodes.CTRL_TYPE__STD_LINEMON:
					ProcessSingleObjectDisConnectTopAndBottom(hdl, ServerID);
					break;
				case Message.eConnectionControlCodes.CTRL_TYPE__40_PATCH_DEVICE:
					//Subscribe to Module Check
					getSV(592).UnSubscribe(2, hdl, ServerID);
					break;
				//Top only
				case Message.eConnectionControlCodes.CTRL_TYPE__SURFACE_1:
					ProcessSingleObjectDisConnectTopOnly(hdl, ServerID);
					
					break;

			}
		}
		#endregion

		#region Channel Array Maintenence
		
		/// <summary>
		/// Called to size per-channel data after the console size is known.
		/// </summary>
		private void InitAudioArrays()
		{
			// Must run before the array is sized, because MaxInputChannels is read right after it.
			BaseObject.GetConsoleSize();
			
			// One byte per input channel. Reallocating drops any saved solo-safe bytes and starts
			// every entry at zero.
			SoloSafeDataArray = new byte[BaseObject.MaxInputChannels];
		}
		#endregion
	}
}
