/*
 * Subscribes and unsubscribes a control-surface client to this input channel's values, and
 * allocates the channel's solo-safe byte array. ProcessSingleObjectConnect and
 * ProcessSingleObjectDisConnect each read the subscriber handle and source server from the message
 * and switch on its control code. Each case then calls getSV with a value index and passes an
 * object id, that handle and that server to SubscribeTo or UnSubscribe. The top-only and
 * top-and-bottom groups live in helper methods, while the meter group is computed in a loop over
 * half of MaxOutputChannels. Every connect case has a disconnect case naming the same index-to-id
 * pairs, so the two sides must be edited together.
 */
using Galritra.Libraries;
using Galritra.Messages;
using Galritra.Objects;
using Galritra.Base;
using Galritra.Data;
using Galritra;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{
	public partial class InputChannel : AudioObject
	{
		
		const string STR_SendOutPatch = "UnAssigned";
		const string STR_ChannelName = "Channel Name";
		
		public AudioDevice MyAudioDevice;
		
		public ushort currentMsghandle;
		
		public InputChannel PairedChannel;
		
		FrameSelectObj SafeAssignObj;
		
		/// <summary>
		/// The section and driver fields are readonly, so the language allows them to be assigned
		/// only in a field initializer or a constructor of this class.
		/// </summary>
		private readonly Dynamics DynamicsSection;

		private readonly AudioEQ EqSection;

		public readonly AudioMicInput MicInputSection;

		private readonly FaderDspDriver FaderDriver;

		private readonly AudioPan MainMixSection;

		public readonly MicDspDriver Micdriver;

		public readonly AudioMonitor MonitorSection;

		/// <summary>
		/// InitAudioArrays sets this to a new array of MaxInputChannels zeroed bytes, replacing any
		/// array held before.
		/// </summary>
		public byte[] SoloSafeDataArray;

		/// <summary>
		/// Each call pairs a value index given to getSV with an object id given to SubscribeTo, and
		/// always passes true as the last argument. The 20 pairs include all 12 of the top-only
		/// list, plus 75→6, 611→231, 607→224, 610→228, 608→226, 78→24, 79→33 and 80→230. A pair
		/// added here must also be added to ProcessSingleObjectDisConnectTopAndBottom, or a
		/// top-and-bottom disconnect will not release it.
		/// </summary>
		void ProcessSingleObjectConnectTopAndBottom(ushort ControlSurfaceHandle, Message.eServerIDs ServerId)
		{
			getSV(2).SubscribeTo(1, ControlSurfaceHandle, ServerId, true);
			
			getSV(75).SubscribeTo(6, ControlSurfaceHandle, ServerId, true);
			
			getSV(52).SubscribeTo(8, ControlSurfaceHandle, ServerId, true);
			
			getSV(53).SubscribeTo(29, ControlSurfaceHandle, ServerId, true);
			
			getSV(56).SubscribeTo(31, ControlSurfaceHandle, ServerId, true);
			
			getSV(76).SubscribeTo(21, ControlSurfaceHandle, ServerId, true);
			
			getSV(609).SubscribeTo(26, ControlSurfaceHandle, ServerId, true);
			
			getSV(60).SubscribeTo(15, ControlSurfaceHandle, ServerId, true);
			
			getSV(61).SubscribeTo(16, ControlSurfaceHandle, ServerId, true);
			
			getSV(55).SubscribeTo(9, ControlSurfaceHandle, ServerId, true);
			
			getSV(77).SubscribeTo(10, ControlSurfaceHandle, ServerId, true);
			
			getSV(92).SubscribeTo(34, ControlSurfaceHandle, ServerId, true);
			
			getSV(100).SubscribeTo(37, ControlSurfaceHandle, ServerId, true);
			
			getSV(611).SubscribeTo(231, ControlSurfaceHandle, ServerId, true);
			
			getSV(607).SubscribeTo(224, ControlSurfaceHandle, ServerId, true);
			
			getSV(610).SubscribeTo(228, ControlSurfaceHandle, ServerId, true);
			
			getSV(608).SubscribeTo(226, ControlSurfaceHandle, ServerId, true);
			
			getSV(78).SubscribeTo(24, ControlSurfaceHandle, ServerId, true);
			
			getSV(79).SubscribeTo(33, ControlSurfaceHandle, ServerId, true);

			getSV(80).SubscribeTo(230, ControlSurfaceHandle, ServerId, true);
		}

		/// <summary>
		/// Subscribes 12 pairs, each of which the top-and-bottom list also subscribes.
		/// ProcessSingleObjectDisConnectTopOnly releases exactly these 12.
		/// </summary>
		void ProcessSingleObjectConnectTopOnly(ushort ControlSurfaceHandle, Message.eServerIDs ServerId)
		{
			getSV(2).SubscribeTo(1, ControlSurfaceHandle, ServerId, true);
			
			getSV(52).SubscribeTo(8, ControlSurfaceHandle, ServerId, true);
			
			getSV(53).SubscribeTo(29, ControlSurfaceHandle, ServerId, true);
			
			getSV(56).SubscribeTo(31, ControlSurfaceHandle, ServerId, true);
			
			getSV(76).SubscribeTo(21, ControlSurfaceHandle, ServerId, true);
			
			getSV(609).SubscribeTo(26, ControlSurfaceHandle, ServerId, true);
			
			getSV(55).SubscribeTo(9, ControlSurfaceHandle, ServerId, true);
			
			getSV(77).SubscribeTo(10, ControlSurfaceHandle, ServerId, true);
			
			getSV(60).SubscribeTo(15, ControlSurfaceHandle, ServerId, true);
			
			getSV(61).SubscribeTo(16, ControlSurfaceHandle, ServerId, true);
			
			getSV(92).SubscribeTo(34, ControlSurfaceHandle, ServerId, true);
			
			getSV(100).SubscribeTo(37, ControlSurfaceHandle, ServerId, true);
		}

		/// <summary>
		/// The handle and server are read once and reused for every subscription in the chosen
		/// case. The switch has no default, so any other control code subscribes nothing.
		/// </summary>
		void ProcessSingleObjectConnect(SingleObjectConnectMsg Msg)
		{
			ushort TheSubHandle = Msg.SurfaceSubscriberHandle;
			Message.eServerIDs TheServerID = Msg.SourceServerID; 
			switch(Msg.SurfaceControlCode)
			{
				// This case subscribes 35 pairs, and the CONNECTION_SPECIFIC_RESET case of
				// ProcessSingleObjectDisConnect releases the same 35.
				case Message.eConnectionControlCodes.CONNECTION_SPECIFIC_RESET:
				{
					getSV(0).SubscribeTo(0, TheSubHandle, TheServerID, true);
					
					getSV(4).SubscribeTo(3, TheSubHandle, TheServerID, true);
					
					// The object ids run from 40 to 63 with no gaps, but the value indices skip
					// 143, 148, 153 and 159. No single offset maps one onto the other, so each
					// pair has to be listed.
					getSV(134).SubscribeTo(40, TheSubHandle, TheServerID, true);

					getSV(135).SubscribeTo(41, TheSubHandle, TheServerID, true);

					getSV(136).SubscribeTo(42, TheSubHandle, TheServerID, true);

					getSV(137).SubscribeTo(43, TheSubHandle, TheServerID, true);

					getSV(138).SubscribeTo(44, TheSubHandle, TheServerID, true);

					getSV(139).SubscribeTo(45, TheSubHandle, TheServerID, true);

					getSV(140).SubscribeTo(46, TheSubHandle, TheServerID, true);

					getSV(141).SubscribeTo(47, TheSubHandle, TheServerID, true);

					getSV(142).SubscribeTo(48, TheSubHandle, TheServerID, true);

					getSV(144).SubscribeTo(49, TheSubHandle, TheServerID, true);

					getSV(145).SubscribeTo(50, TheSubHandle, TheServerID, true);

					getSV(146).SubscribeTo(51, TheSubHandle, TheServerID, true);

					getSV(147).SubscribeTo(52, TheSubHandle, TheServerID, true);

					getSV(149).SubscribeTo(53, TheSubHandle, TheServerID, true);

					getSV(150).SubscribeTo(54, TheSubHandle, TheServerID, true);

					getSV(151).SubscribeTo(55, TheSubHandle, TheServerID, true);

					getSV(152).SubscribeTo(56, TheSubHandle, TheServerID, true);

					getSV(154).SubscribeTo(57, TheSubHandle, TheServerID, true);

					getSV(155).SubscribeTo(58, TheSubHandle, TheServerID, true);

					getSV(156).SubscribeTo(59, TheSubHandle, TheServerID, true);

					getSV(157).SubscribeTo(60, TheSubHandle, TheServerID, true);

					getSV(158).SubscribeTo(61, TheSubHandle, TheServerID, true);

					getSV(160).SubscribeTo(62, TheSubHandle, TheServerID, true);

					getSV(161).SubscribeTo(63, TheSubHandle, TheServerID, true);

					// The pairs 92→34 and 100→37 are also subscribed by both top lists. The same
					// pair can therefore be set up for one handle and server under two different
					// control codes.
					getSV(92).SubscribeTo(34, TheSubHandle, TheServerID, true);

					getSV(94).SubscribeTo(35, TheSubHandle, TheServerID, true);

					getSV(95).SubscribeTo(36, TheSubHandle, TheServerID, true);

					getSV(96).SubscribeTo(39, TheSubHandle, TheServerID, true);

					getSV(100).SubscribeTo(37, TheSubHandle, TheServerID, true);

					getSV(108).SubscribeTo(38, TheSubHandle, TheServerID, true);

					getSV(602).SubscribeTo(232, TheSubHandle, TheServerID, true);

					getSV(600).SubscribeTo(233, TheSubHandle, TheServerID, true);

					getSV(599).SubscribeTo(234, TheSubHandle, TheServerID, true);
					
					break;
				}
				case Message.eConnectionControlCodes.METERS_ONLY:
				{
					// Each loop pass covers one block of value indices 10 wide and one block of
					// object ids 5 wide. Pass 0 maps 163, 164, 167, 169 and 172 to ids 64 to 68.
					// Pass 1 maps 173, 174, 177, 179 and 182 to ids 69 to 73.
					ushort meterIdStride = 10;
					ushort objectIdStride = 5;

					// The bound uses integer division. For example, 8 output channels give 4
					// passes and 20 subscriptions, 7 channels give 3 passes, and 0 or 1 channel
					// subscribes nothing.
					for (int count = 0; count < MaxOutputChannels / 2; count++)
					{
						getSV((ushort)(163 + (ushort)(meterIdStride * count))).SubscribeTo((ushort)(64 + (ushort)(objectIdStride * count)), TheSubHandle, TheServerID, true);
						
						getSV((ushort)(164 + (ushort)(meterIdStride * count))).SubscribeTo((ushort)(65 + (ushort)(objectIdStride * count)), TheSubHandle, TheServerID, true);
						
						getSV((ushort)(167 + (ushort)(meterIdStride * count))).SubscribeTo((ushort)(66 + (ushort)(objectIdStride * count)), TheSubHandle, TheServerID, true);
						
						getSV((ushort)(169 + (ushort)(meterIdStride * count))).SubscribeTo((ushort)(67 + (ushort)(objectIdStride * count)), TheSubHandle, TheServerID, true);
						
						getSV((ushort)(172 + (ushort)(meterIdStride * count))).SubscribeTo((ushort)(68 + (ushort)(objectIdStride * count)), TheSubHandle, TheServerID, true);
					}

					break;
				}
				// Unlike the other cases, this one and TOP_OBJECT_RESET hand the handle and server
				// to helpers, and the disconnect side calls matching helpers.
				case Message.eConnectionControlCodes.TOP_AND_BOTTOM_OBJECT_RESET:
				{
					ProcessSingleObjectConnectTopAndBottom(TheSubHandle, TheServerID);
					break;
				}
				case Message.eConnectionControlCodes.TOP_OBJECT_RESET:
				{
					ProcessSingleObjectConnectTopOnly(TheSubHandle, TheServerID);
					break;
				}
				// A single pair, 592→2, is subscribed for this code.
				case Message.eConnectionControlCodes.EEPROM_SUBSCRIBE:
				{
					getSV(592).SubscribeTo(2, TheSubHandle, TheServerID, true);
					break;
				}
				
			}
		}
		
		/// <summary>
		/// Values 75, 92 and 100, which the top-and-bottom connect subscribes, are released in
		/// this list as well.
		/// </summary>
		void ProcessSingleObjectDisConnectTopAndBottom(ushort ControlSurfaceHandle, Message.eServerIDs ServerId)
		{
			// Releases the same 20 index-to-id pairs that ProcessSingleObjectConnectTopAndBottom
			// subscribes, in a different order. UnSubscribe takes no flag argument.
			getSV(75).UnSubscribe(6, ControlSurfaceHandle, ServerId);

			getSV(92).UnSubscribe(34, ControlSurfaceHandle, ServerId);

			getSV(100).UnSubscribe(37, ControlSurfaceHandle, ServerId);

			getSV(2).UnSubscribe(1, ControlSurfaceHandle, ServerId);

			getSV(52).UnSubscribe(8, ControlSurfaceHandle, ServerId);

			getSV(53).UnSubscribe(29, ControlSurfaceHandle, ServerId);

			getSV(56).UnSubscribe(31, ControlSurfaceHandle, ServerId);

			getSV(76).UnSubscribe(21, ControlSurfaceHandle, ServerId);

			getSV(60).UnSubscribe(15, ControlSurfaceHandle, ServerId);

			getSV(61).UnSubscribe(16, ControlSurfaceHandle, ServerId);

			getSV(55).UnSubscribe(9, ControlSurfaceHandle, ServerId);

			getSV(77).UnSubscribe(10, ControlSurfaceHandle, ServerId);

			getSV(611).UnSubscribe(231, ControlSurfaceHandle, ServerId);

			getSV(607).UnSubscribe(224, ControlSurfaceHandle, ServerId);

			getSV(610).UnSubscribe(228, ControlSurfaceHandle, ServerId);

			getSV(608).UnSubscribe(226, ControlSurfaceHandle, ServerId);

			getSV(78).UnSubscribe(24, ControlSurfaceHandle, ServerId);

			getSV(609).UnSubscribe(26, ControlSurfaceHandle, ServerId);

			getSV(79).UnSubscribe(33, ControlSurfaceHandle, ServerId);

			getSV(80).UnSubscribe(230, ControlSurfaceHandle, ServerId);
		}

		/// <summary>
		/// Values 92, 100 and 609, which the top-only connect subscribes, are released in this
		/// list as well.
		/// </summary>
		void ProcessSingleObjectDisConnectTopOnly(ushort ControlSurfaceHandle, Message.eServerIDs ServerId)
		{
			// Releases the same 12 pairs that ProcessSingleObjectConnectTopOnly subscribes.
			getSV(92).UnSubscribe(34, ControlSurfaceHandle, ServerId);

			getSV(100).UnSubscribe(37, ControlSurfaceHandle, ServerId);

			getSV(609).UnSubscribe(26, ControlSurfaceHandle, ServerId);

			getSV(2).UnSubscribe(1, ControlSurfaceHandle, ServerId);

			getSV(52).UnSubscribe(8, ControlSurfaceHandle, ServerId);

			getSV(53).UnSubscribe(29, ControlSurfaceHandle, ServerId);

			getSV(56).UnSubscribe(31, ControlSurfaceHandle, ServerId);

			getSV(76).UnSubscribe(21, ControlSurfaceHandle, ServerId);

			getSV(60).UnSubscribe(15, ControlSurfaceHandle, ServerId);

			getSV(61).UnSubscribe(16, ControlSurfaceHandle, ServerId);

			getSV(55).UnSubscribe(9, ControlSurfaceHandle, ServerId);

			getSV(77).UnSubscribe(10, ControlSurfaceHandle, ServerId);
		}

		/// <summary>
		/// The cases mirror ProcessSingleObjectConnect one for one. As there, no default case
		/// exists, so an unlisted control code releases nothing.
		/// </summary>
		void ProcessSingleObjectDisConnect(SingleObjectDisConnectMsg Msg)
		{
			ushort TheSubHandle = Msg.SurfaceSubscriberHandle;
			Message.eServerIDs TheServerID = Msg.SourceServerID; 
			switch(Msg.SurfaceControlCode)
			{
				case Message.eConnectionControlCodes.CONNECTION_SPECIFIC_RESET:	
				{
					// Releases the same 35 pairs as the connect side's connection-specific reset,
					// with 92, 94, 95 and 100 in a different order.
					getSV(0).UnSubscribe(0, TheSubHandle, TheServerID);
					
					getSV(4).UnSubscribe(3, TheSubHandle, TheServerID);
					
					getSV(134).UnSubscribe(40, TheSubHandle, TheServerID);

					getSV(135).UnSubscribe(41, TheSubHandle, TheServerID);

					getSV(136).UnSubscribe(42, TheSubHandle, TheServerID);

					getSV(137).UnSubscribe(43, TheSubHandle, TheServerID);

					getSV(138).UnSubscribe(44, TheSubHandle, TheServerID);

					getSV(139).UnSubscribe(45, TheSubHandle, TheServerID);

					getSV(140).UnSubscribe(46, TheSubHandle, TheServerID);

					getSV(141).UnSubscribe(47, TheSubHandle, TheServerID);

					getSV(142).UnSubscribe(48, TheSubHandle, TheServerID);

					getSV(144).UnSubscribe(49, TheSubHandle, TheServerID);

					getSV(145).UnSubscribe(50, TheSubHandle, TheServerID);

					getSV(146).UnSubscribe(51, TheSubHandle, TheServerID);

					getSV(147).UnSubscribe(52, TheSubHandle, TheServerID);

					getSV(149).UnSubscribe(53, TheSubHandle, TheServerID);

					getSV(150).UnSubscribe(54, TheSubHandle, TheServerID);

					getSV(151).UnSubscribe(55, TheSubHandle, TheServerID);

					getSV(152).UnSubscribe(56, TheSubHandle, TheServerID);

					getSV(154).UnSubscribe(57, TheSubHandle, TheServerID);

					getSV(155).UnSubscribe(58, TheSubHandle, TheServerID);

					getSV(156).UnSubscribe(59, TheSubHandle, TheServerID);

					getSV(157).UnSubscribe(60, TheSubHandle, TheServerID);

					getSV(158).UnSubscribe(61, TheSubHandle, TheServerID);

					getSV(160).UnSubscribe(62, TheSubHandle, TheServerID);

					getSV(161).UnSubscribe(63, TheSubHandle, TheServerID);

					// Values 96 and 108, which a connection-specific reset subscribes, are also
					// released in this list.
					getSV(96).UnSubscribe(39, TheSubHandle, TheServerID);

					getSV(108).UnSubscribe(38, TheSubHandle, TheServerID);

					getSV(92).UnSubscribe(34, TheSubHandle, TheServerID);

					getSV(94).UnSubscribe(35, TheSubHandle, TheServerID);

					getSV(100).UnSubscribe(37, TheSubHandle, TheServerID);

					getSV(95).UnSubscribe(36, TheSubHandle, TheServerID);

					getSV(602).UnSubscribe(232, TheSubHandle, TheServerID);

					getSV(600).UnSubscribe(233, TheSubHandle, TheServerID);

					getSV(599).UnSubscribe(234, TheSubHandle, TheServerID);
					break;
				}

				case Message.eConnectionControlCodes.METERS_ONLY:
				{
					// The loop uses the literals 10 and 5 where the connect side uses its stride
					// locals. These literals and the five base offsets must stay equal to the
					// connect side's values, or some meter subscriptions will not be released.
					for (int count = 0; count < (MaxOutputChannels / 2); count++)
					{
						// For count 2, this releases value index 183 from object id 74, which is
						// the same pair the connect loop's first call subscribes on its third
						// pass.
						getSV((ushort)(163 + (ushort)(10 * count))).UnSubscribe((ushort)(64 + (ushort)(5 * count)), TheSubHandle, TheServerID);
					
						getSV((ushort)(164 + (ushort)(10 * count))).UnSubscribe((ushort)(65 + (ushort)(5 * count)), TheSubHandle, TheServerID);
						
						getSV((ushort)(167 + (ushort)(10 * count))).UnSubscribe((ushort)(66 + (ushort)(5 * count)), TheSubHandle, TheServerID);
						
						getSV((ushort)(169 + (ushort)(10 * count))).UnSubscribe((ushort)(67 + (ushort)(5 * count)), TheSubHandle, TheServerID);
						
						getSV((ushort)(172 + (ushort)(10 * count))).UnSubscribe((ushort)(68 + (ushort)(5 * count)), TheSubHandle, TheServerID);
					}

					break;
				}
				
				case Message.eConnectionControlCodes.TOP_AND_BOTTOM_OBJECT_RESET:
				{
					ProcessSingleObjectDisConnectTopAndBottom(TheSubHandle, TheServerID);
					break;
				}

				case Message.eConnectionControlCodes.TOP_OBJECT_RESET:
				{
					ProcessSingleObjectDisConnectTopOnly(TheSubHandle, TheServerID);
					break;
				}
				
				// Releases value 592, the only value this code subscribes.
				case Message.eConnectionControlCodes.EEPROM_SUBSCRIBE:
				{
					getSV(592).UnSubscribe(2, TheSubHandle, TheServerID);
					break;
				}
				
			}
		}
		
		/// <summary>
		/// The only work here is sizing SoloSafeDataArray. Calling this again discards the earlier
		/// array and its contents.
		/// </summary>
		void InitAudioArrays()
		{
			// GetConsoleSize is called statically through the fully qualified BaseObject type, its
			// return value is discarded, and it runs before MaxInputChannels is read for the array
			// size.
			Galritra.Objects.BaseObject.GetConsoleSize();
			
			SoloSafeDataArray = new byte[MaxInputChannels];
		}
	}
}
