/*
 * Keeps one VCA group: state variables in SvMap keyed by VCA group ID, and SubscriberList, the
 * input channels and buses that follow it. EntryPointMessage decodes set and increment commands
 * into the addressed state variable, then runs that ID's handler from SvFunctionMap or just
 * notifies. Gain and on handlers update AudioDevice's VCA arrays, then push the value to member
 * input channels in parallel. Assignment methods toggle members, rebuild the Assignments block and
 * refresh the LED, and the solo methods walk the same list, switching channel solos and counting
 * them on the device.
 */
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeLin
{
	internal class VcaObj : AudioObject
	{
		/// <summary>
		/// Signature of the SvFunctionMap handlers. Passing the ID lets ProcessBusVcaGain and
		/// ProcessBusVcaOn serve a whole ID range and derive the bus from it.
		/// </summary>
		public delegate void CommandHandler(UInt16 SvID);

		/// <summary>
		/// Pressed is the event sent to the device when a soloed VCA is cancelled.
		/// </summary>
		public enum VcaSoloEvents : ushort
		{
			Pressed = 0,
			PandH_Down = 1,
			PandH_Up = 2,
			Released = 3
		}

		/// <summary>
		/// Implicit values 0 to 3. SoloOff and SoloOn are compared against the VCA solo status, the
		/// solo-safe switch and the channel solo switches.
		/// </summary>
		public enum VcaSoloStates : ushort
		{
			SoloOff,
			SoloOn,
			SoloOnStage1,
			WaitForPH_Up
		}

		/// <summary>
		///     List containing channels that are subscribed to this vca
		/// </summary>
		public LinkedList<VcaSubscriber> SubscriberList = new LinkedList<VcaSubscriber>();

		/// <summary>
		///     Dictionary containing the function that handles each state variable associated with this vca
		/// </summary>
		public Dictionary<StateVariableIDs.VcaGroupIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.VcaGroupIDs, CommandHandler>();

		/// <summary>
		/// Guards enumeration of SubscriberList. The lock is re-entrant on one thread, so
		/// ProcessAssignments can hold it while SubscribeChannelToVca takes it again.
		/// </summary>
		public readonly object syncLock = new object();

		/// <summary>
		///     Dictionary containing the state variables of this vca
		/// </summary>
		public Dictionary<StateVariableIDs.VcaGroupIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.VcaGroupIDs, StateVars>();

		/// <summary>
		/// Per-bus gain, indexed by bus number. The same objects are registered in SvMap under ID
		/// 20 + bus.
		/// </summary>
		private readonly StateVarsGain[] BusVcaGain;
		/// <summary>
		/// Per-bus on switch, indexed by bus number and registered under ID 90 + bus.
		/// </summary>
		private readonly StateVarsSwitch[] BusVcaOn;
		private readonly StateVarsSwitch AssignChannelInd = new StateVarsSwitch(0);
		/// <summary>
		/// Starts as the lone 255, the same block the list rebuilds fall back to when no channel is
		/// a member and that ProcessAssignments reads as "clear all".
		/// </summary>
		private readonly StateVarsBlock AssignmentsSv = new StateVarsBlock(new byte[] {Convert.ToByte(255)});
		private readonly StateVarsSwitch DummyOffSwitchSv = new StateVarsSwitch(0);
		private readonly StateVarsSwitch DummyOnSwitchSv = new StateVarsSwitch(1);
		private readonly StateVarsSwitch ResetInd = new StateVarsSwitch(0);
		private readonly StateVarsSwitch SetAllInd = new StateVarsSwitch(0);
		/// <summary>
		/// Starts as Latching. UpdateSoloStatus overwrites it and ProcessSIP reads it to choose a
		/// colour. It is not in SvMap.
		/// </summary>
		public readonly StateVarsSwitch VcaSoloModeSv = new StateVarsSwitch((byte) SoloModes.Latching);
		private readonly StateVarsSwitch VcaSoloPressAndHoldDummySv = new StateVarsSwitch(0);
		private readonly StateVarsSwitch VcaSoloPressAndHoldDummyStatusSv = new StateVarsSwitch(0);
		private readonly StateVarsSwitch VcaSoloPressAndHoldSv = new StateVarsSwitch(0);
		private readonly StateVarsSwitch VcaSoloPressedSv = new StateVarsSwitch(0);
		private readonly StateVarsSwitch VcaSoloReleasedSv = new StateVarsSwitch(0);
		private readonly StateVarsSwitch VcaSoloStatusColourSv = new StateVarsSwitch(96);
		private readonly StateVarsSwitch VcaSoloStatusSv = new StateVarsSwitch(0);
		private readonly StateVarsSwitch VcaFlashOnOffSv = new StateVarsSwitch(119);

		private readonly StateVarsGain GainSV = new StateVarsGain(DspDriver.Min_DSP_dBs);
		private readonly StateVarsString NameSv = new StateVarsString("VCA 01");
		/// <summary>
		/// LED colour of this VCA. SetupVcaLedColours, ProcessSIP, Process_SS and UpdateSIPMutes
		/// set it with a notify, and the reset methods set it to 0 without one.
		/// </summary>
		private readonly StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch(0);
		private readonly StateVarsSwitch OnSwSV = new StateVarsSwitch(1);
		/// <summary>
		/// Not in SvMap, so no decoded message reaches it. Only Process_SS writes it here.
		/// </summary>
		private readonly StateVarsSwitch SoloSafeSv = new StateVarsSwitch(0);
		private readonly StateVarsBlock DisplayStatusBlockSv = new StateVarsBlock(new byte[4]);
		/// <summary>
		/// Block last handled by ProcessAssignments. The constructor points it at the initial
		/// lone-255 block.
		/// </summary>
		private        byte[]          AssignedChannels;
		/// <summary>
		/// Read here only by Process_SS: when true, a solo-safe change also switches member channel
		/// solos.
		/// </summary>
		public bool SIPActive { get; set; }
		/// <summary>
		/// Taken from each incoming message before its handler runs, and passed on to every channel
		/// assign and deassign. When set, SubscribeChannelToVca skips solo cancelling and the
		/// assignment notify.
		/// </summary>
		public bool IsFromAutomation { get; set; }
		/// <summary>
		/// The device manager cast once, used for VCA arrays, channel lookups and solo events.
		/// Several methods cast MyDeviceManager again instead.
		/// </summary>
		public readonly AudioDevice MyAudioDevice;
		/// <summary>
		/// Indexed by the SSbutton argument of Process_SS, which must therefore be below MaxVcas.
		/// </summary>
		public byte[] SoloSafeDataArray = new byte[MaxVcas];

		/// <summary>
		/// The cast to AudioDevice sits before the try, so a manager of another type throws out of
		/// the constructor. Failures inside the try are only reported, leaving the maps as far as
		/// they got.
		/// </summary>
		public VcaObj(DeviceManager dm) : base(dm)
		{
			MyDeviceManager = dm;
			MyAudioDevice = (AudioDevice) MyDeviceManager;

			try
			{
				SvMap.Add(StateVariableIDs.VcaGroupIDs.Name1, NameSv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.Assignments, AssignmentsSv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaGain, GainSV);

				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaOn, OnSwSV);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.OnOffColourStatus, OnOffColourStatusSV);

				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaSoloStatusColour, VcaSoloStatusColourSv);

				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaSoloStatus, VcaSoloStatusSv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaSoloPressed, VcaSoloPressedSv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaSoloReleased, VcaSoloReleasedSv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaSoloPressAndHold, VcaSoloPressAndHoldSv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaSoloPressAndHoldDummy, VcaSoloPressAndHoldDummySv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.VcaSoloPressAndHoldDummyStatus, VcaSoloPressAndHoldDummyStatusSv);

				SvMap.Add(StateVariableIDs.VcaGroupIDs.AssignChannelInd, AssignChannelInd);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.ResetInd, ResetInd);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.SetAllInd, SetAllInd);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.FlashOn, VcaFlashOnOffSv);

				SvMap.Add(StateVariableIDs.VcaGroupIDs.DisplayStatus, DisplayStatusBlockSv);

				SvMap.Add(StateVariableIDs.VcaGroupIDs.DummyOff, DummyOnSwitchSv);
				SvMap.Add(StateVariableIDs.VcaGroupIDs.DummyOn, DummyOffSwitchSv);

				// SvMap.Add throws on a duplicate key, so 20 + bus and 90 + bus must stay clear of
				// the named IDs. Such a throw skips the remaining handler mapping and parent
				// setup.
				BusVcaGain = new StateVarsGain[MaxNumberOfVCAOutputs];
				BusVcaOn = new StateVarsSwitch[MaxNumberOfVCAOutputs];

				// Bus 2 is registered as gain ID 22 and on ID 92. The bus handlers subtract the
				// same offsets.
				for (UInt16 i = 0; i < MaxNumberOfVCAOutputs; i++)
				{
					BusVcaGain[i] = new StateVarsGain(DspDriver.Zero_dBs);
					SvMap.Add((StateVariableIDs.VcaGroupIDs) (20 + i), BusVcaGain[i]);
					SvFunctionMap[(StateVariableIDs.VcaGroupIDs) (20 + i)] = ProcessBusVcaGain;

					BusVcaOn[i] = new StateVarsSwitch(Switch_ON);
					SvMap.Add((StateVariableIDs.VcaGroupIDs) (90 + i), BusVcaOn[i]);
					SvFunctionMap[(StateVariableIDs.VcaGroupIDs) (90 + i)] = ProcessBusVcaOn;
				}
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.VcaGain] = ProcessVcaGain;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.VcaOn] = processOnStatus;

				SvFunctionMap[StateVariableIDs.VcaGroupIDs.VcaSoloStatus] = VcaSoloStatusFunction;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.VcaSoloPressed] = VcaSoloPressedFunction;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.VcaSoloReleased] = VcaSoloReleasedFunction;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.VcaSoloPressAndHold] = VcaSoloPressAndHoldFunction;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.VcaSoloPressAndHoldDummyStatus] = VcaSoloPressAndHoldDummyStatusFunction;

				SvFunctionMap[StateVariableIDs.VcaGroupIDs.AssignChannelInd] = ProcessSubscribeChannelToVca;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.ResetInd] = ProcessResetVcaFromAllChannels;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.SetAllInd] = ProcessSetAllVcaChannels;
				SvFunctionMap[StateVariableIDs.VcaGroupIDs.Assignments] = ProcessAssignments;

				// Holds the initial block until ProcessAssignments replaces it.
				AssignedChannels = AssignmentsSv.Data;

				foreach (var kvp in SvMap)
				{
					var sv = kvp.Value;
					// Runs only when every earlier registration succeeded.
					sv.Parent = this;
				}
			}
			catch (Exception ex)
			{
				Galritra.Globals.ReportMsgError(ex);
				dumpStack();
			}
		}

		/// <summary>
		///     Id of this VCA - 0 to 15
		/// </summary>
		public UInt16 VcaNumber { get; set; }

		/// <summary>
		/// Counts subscriber entries, channels and buses alike, or returns 0 if the list is null.
		/// </summary>
		public int getVcaCount()
		{
			int count = 0;
			if(SubscriberList != null)
			{
				count = SubscriberList.Count;
			}
			return (count);
		}

		/// <summary>
		///     EntryPointMessage for VcaObj objects
		/// </summary>
		/// <param name="message">The received message</param>
		/// <returns>Always 0</returns>
		public override UInt16 EntryPointMessage(Galritra.Messages.Message message)
		{
			// Declared outside the try so that the catch can log the ID being handled.
			UInt16 SvID = 0;

			try
			{
				// Set and increment commands follow the same steps here: decode into the addressed
				// state variable, then dispatch.
				switch (message.MessageType)
				{
					case Galritra.Messages.Message.eMsgType.SetCmd:
						{
							var dataMsg = (Galritra.Messages.DataMsg) message;
							SvID = dataMsg.SvParamID;

							StateVars obj;
							// An unknown ID leaves obj null. An exception from DecodeMessage or
							// the notify then lands in the catch, which logs the ID.
							SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out obj);

							// Recorded before dispatch because the handlers pass it to the
							// channels they change.
							IsFromAutomation = dataMsg.AutomationFlag;

							// A false decode result stops handling, with no handler call and no
							// notify.
							if (!DecodeMessage(dataMsg, obj)) return (0);

							CommandHandler ch;
							SvFunctionMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out ch);

							// Mapped handlers notify for themselves. The plain notify serves only
							// unmapped IDs.
							if (ch != null)
							{
								ch(SvID);
							}
							else
							{
								obj.NotifySubscriber();
							}
						}
						break;

					case Galritra.Messages.Message.eMsgType.IncCmd:
						{
							var dataMsg = (Galritra.Messages.DataMsg) message;

							SvID = ((Galritra.Messages.Message) dataMsg).SvParamID;

							StateVars obj;
							SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out obj);

							IsFromAutomation = ((Galritra.Messages.Message) dataMsg).AutomationFlag;

							if (!DecodeMessage(dataMsg, obj)) return (0);

							CommandHandler ch;
							SvFunctionMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out ch);

							if (ch != null)
							{
								ch(SvID);
							}
							else
							{
								obj.NotifySubscriber();
							}
						}
						break;

					default:
						// Other message types go to the base object.
						base.EntryPointMessage(message);
						break;
				}
			}
			catch (Exception ex)
			{
				Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Can't find {0} SV in this object", SvID),  GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
				Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(ex.ToString(),  GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
				dumpStack();
			}
			return (0);
		}


		/// <summary>
		/// Returns null for an unregistered ID and logs the miss with this object's Name, not the
		/// ID.
		/// </summary>
		public override StateVars getSV(UInt16 SvNumber)
		{
			StateVars sv;
			SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvNumber, out sv);

			if (sv == null)
			{
				Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Can't find SV {0}", Name),  GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}

			return (sv);
		}

		public void processOnStatus(UInt16 SvID)
		{
			// The device array takes the new on state before any channel is updated.
			MyAudioDevice.VcaGroupOnDataArray[VcaNumber] = OnSwSV.Data;
			lock (syncLock)
			{
				// parallel foreach for speedy multicore sending of vca messages!
				System.Threading.Tasks.Parallel.ForEach(SubscriberList, (sub) =>
				{
					if (sub.IpChannel != null) sub.IpChannel.ProcessVcaOn(VcaNumber, OnSwSV.Data);
				});
			}
			// Parallel.ForEach returns when every body has finished, so this notify follows all
			// channel updates. The bodies run on pool threads while syncLock is held, so a channel
			// call must not wait on syncLock.
			OnSwSV.NotifySubscriber();
		}

		public void ProcessBusVcaOn(UInt16 SvID)
		{
			StateVars sV;
			UInt16 BusNumber = (UInt16) (SvID - 90); //NOTE ,this list starts at 90 
			SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sV);

			// ID 93 writes BusVcaOn[3] to the device. The notify here precedes the channel
			// updates, unlike the gain handlers.
			MyAudioDevice.SetBusVcaGroupOnDataArray(VcaNumber, BusNumber, BusVcaOn[BusNumber].Data);
			BusVcaOn[BusNumber].NotifySubscriber();


			lock (syncLock)
			{
				// parallel foreach for speedy multicore sending of vca messages!
				System.Threading.Tasks.Parallel.ForEach(SubscriberList, (sub) =>
				{
					// Bus subscribers have no IpChannel and are passed over here.
					if (sub.IpChannel != null) sub.IpChannel.ProcessBusVcaOn(VcaNumber, BusNumber, ((StateVarsSwitch) sV).Data);
				});
			}
		}

		public void ProcessVcaGain(UInt16 SvID)
		{
			StateVars sV;
			SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sV);

			// GainSV is the object registered under VcaGain, so it is the same as sV.
			MyAudioDevice.SetVcaGroupGainDataArray(VcaNumber, GainSV.Data);
			lock (syncLock)
			{
				// parallel foreach for speedy multicore sending of vca messages!
				System.Threading.Tasks.Parallel.ForEach(SubscriberList, (sub) =>
				{
					if (sub.IpChannel != null) sub.IpChannel.ProcessVcaGain(VcaNumber, ((StateVarsGain) sV).Data);
				});
			}
			sV.NotifySubscriber();
		}

		public void ProcessBusVcaGain(UInt16 SvID)
		{
			StateVars sV;
			UInt16 BusNumber = (UInt16) (SvID - 20); // list starts at 20, this is important.
			SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sV);

			// ID 27 gives bus 7. sV and BusVcaGain[BusNumber] are the same registered object.
			MyAudioDevice.SetBusVcaGroupGainDataArray(VcaNumber, BusNumber, BusVcaGain[BusNumber].Data);

			lock (syncLock)
			{
				// parallel foreach for speedy multicore sending of vca messages!
				System.Threading.Tasks.Parallel.ForEach(SubscriberList, (sub) =>
				{
					if (sub.IpChannel != null) sub.IpChannel.ProcessBusVcaGain(VcaNumber, BusNumber, ((StateVarsGain)sV).Data);
				});
			}
			sV.NotifySubscriber();
		}

		/// <summary>
		/// All modules - Make a call to the AudioClass Vca group obj and Process the ResetVca from ALL InputChannels
		/// </summary>
		/// <param name="SvID">the SV ID of the SV being processsed</param>
		public void ProcessResetVcaFromAllChannels(UInt16 SvID)
		{
			StateVars sV;
			SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sV);

			// The reset indicator's value is used as a VCA slot number, cleared on channels that
			// are left with no other VCA.
			int vcaindex = ((StateVarsSwitch) sV).Data;
			ResetVcaIndexFromAllChannels(vcaindex);
		}

		/// <summary>
		/// All modules - This command resets VCA count. PP30 is using this, and PP25 is using the original command
		/// </summary>
		/// <param name="vcaindex">Vca Count reference</param>
		public void ResetVcaIndexFromAllChannels(int vcaindex)
		{
			VcaObj vcaObj;
			UInt16 vcaNumber;

			Galritra.Objects.BaseObject baseObject;
			for (int i = 0; i < MaxVcas; i++)
			{
				// Names are read from index 1, so VcaControllerNames needs entries 1 to MaxVcas,
				// each resolving to a VcaObj.
				baseObject = ((AudioDevice) MyDeviceManager).findObject(VcaControllerNames[i + 1]) as Galritra.Objects.BaseObject;
				vcaObj = (VcaObj) baseObject;
				vcaNumber = vcaObj.VcaNumber;
				// Every soloed VCA, this one included, gets a Pressed event before membership
				// changes.
				if (vcaObj.VcaSoloStatusSv.Data == (int) VcaSoloStates.SoloOn)
				{
					((AudioDevice) MyDeviceManager).AudioVcaProcessSoloPressed(vcaNumber, (UInt16) VcaSoloEvents.Pressed);
				}
			}

			int channelcount = MaxInputChannels;
			for (int i = 0; i < channelcount; i++)
			{
				// Every channel number is tried, member or not, and each call refreshes the LED
				// colour.
				ResetVcaIndexFromChannelsSingleNotify((UInt16) i, vcaindex);
			}

			byte[] subscriberIDList = new byte[SubscriberList.Count];

			int idofList = 0;
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					// Bus entries are skipped here. Each channel is stored as the low 8 bits of
					// its ModuleID, so a module ID of 300 becomes 44.
					if (sub.ChannelNo != (UInt16) SubscriberStates.Unassigned)
					{
						UInt32 subScriberID = sub.IpChannel.ModuleID;
						subscriberIDList[idofList++] = (byte) subScriberID;
					}
				}
			}
			// An empty list becomes the one-byte Unassigned block instead of an empty array.
			if (subscriberIDList.Length == 0)
			{
				subscriberIDList = new byte[] {(byte) SubscriberStates.Unassigned};
			}

			AssignmentsSv.Data = subscriberIDList;

			AssignmentsSv.NotifySubscriber();
		}

		/// <summary>
		/// All locally controlled systems - Make a call to the AudioClass Vca group obj and Process the ResetVca from ALL InputChannels
		/// </summary>
		public void ResetVcaFromAllChannels()
		{
			// Follows ResetVcaIndexFromAllChannels, except that each removed channel has every VCA
			// slot cleared.
			VcaObj vcaObj;
			UInt16 vcaNumber;

			Galritra.Objects.BaseObject baseObject;
			for (int i = 0; i < MaxVcas; i++)
			{
				baseObject = ((AudioDevice) MyDeviceManager).findObject(VcaControllerNames[i + 1]) as Galritra.Objects.BaseObject;
				vcaObj = (VcaObj) baseObject;
				vcaNumber = vcaObj.VcaNumber;
				if (vcaObj.VcaSoloStatusSv.Data == (int) VcaSoloStates.SoloOn)
				{
					((AudioDevice) MyDeviceManager).AudioVcaProcessSoloPressed(vcaNumber, (UInt16) VcaSoloEvents.Pressed);
				}
			}

			int channelcount = MaxInputChannels;
			for (int i = 0; i < channelcount; i++)
			{
				ResetVcaFromChannelsSingleNotify((UInt16) i);
			}

			byte[] subscriberIDList = new byte[SubscriberList.Count];

			int idofList = 0;
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (sub.ChannelNo != (UInt16) SubscriberStates.Unassigned)
					{
						UInt32 subScriberID = sub.IpChannel.ModuleID;
						subscriberIDList[idofList++] = (byte) subScriberID;
					}
				}
			}
			if (subscriberIDList.Length == 0)
			{
				subscriberIDList = new byte[] {(byte) SubscriberStates.Unassigned};
			}

			AssignmentsSv.Data = subscriberIDList;

			AssignmentsSv.NotifySubscriber();
		}

		public void ResetVcaIndexFromChannelsSingleNotify(UInt16 iChannelNo, int vcaind)
		{
			// Runs from the end so that a Remove does not shift positions still to be visited.
			// ElementAt walks the list from its head each time.
			for (int i = SubscriberList.Count - 1; i >= 0; i--)
			{
				var currVca = SubscriberList.ElementAt(i);
				if (iChannelNo == currVca.ChannelNo)
				{
					SubscriberList.Remove(currVca);
					// Get the Input Channel
					InputChannel inputChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(currVca.ChannelNo);
					// how many on channel
					int onChannel = 0;
					onChannel = inputChannel.VCACountInThisChannel();
					// For example, a channel on VCAs 2 and 5 that is removed from 2 has a count of
					// 2, so only VCA 2 is deassigned. A channel with just this VCA gets slot
					// vcaind cleared.
					if (onChannel > 1)  inputChannel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
					else inputChannel.DeAssignVcaTo255((UInt16)vcaind, IsFromAutomation);
					if (SubscriberList.Count <= 0)
					{
						break;
					}
				}
			}
			// SetupVcaLedColours notifies first. The 0 written after it is not notified, so
			// subscribers keep the notified colour.
			SetupVcaLedColours();
			OnOffColourStatusSV.Data = 0;
		}

		public void ResetVcaFromChannelsSingleNotify(UInt16 iChannelNo)
		{
			for (int i = SubscriberList.Count - 1; i >= 0; i--)
			{
				var currVca = SubscriberList.ElementAt(i);
				if (iChannelNo == currVca.ChannelNo)
				{
					SubscriberList.Remove(currVca);
					// Get the Input Channel
					InputChannel inputChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(currVca.ChannelNo);
					// Clears all VCA slots from 0 to MaxVcas - 1 on the channel, including slots
					// of other VCAs.
					for (int j = 0; j < MaxVcas; j++)
					{
						inputChannel.DeAssignVcaTo255((UInt16)j, IsFromAutomation);
					}
					if (SubscriberList.Count <= 0)
					{
						break;
					}
				}
			}
			SetupVcaLedColours();
			OnOffColourStatusSV.Data = 0;
		}

		/// <summary>
		/// Shortcut scene recall function
		/// </summary>
		/// <param name="iChannelNo"></param>
		public void ResetVcaFromChannels(UInt16 iChannelNo)
		{
			for (int i = SubscriberList.Count - 1; i >= 0; i--)
			{
				var currVca = SubscriberList.ElementAt(i);
				if (iChannelNo == currVca.ChannelNo)
				{
					SubscriberList.Remove(currVca);
					// Get the Input Channel
					InputChannel inputChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(currVca.ChannelNo);
					// This makes sure that if two vcas are assigned to a channel, the right one gets deassigned
					inputChannel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
					if (SubscriberList.Count <= 0)
					{
						break;
					}
				}
			}

			// The assignment block is rebuilt after the removal loop, then announced, and the LED
			// is refreshed.
			byte[] subscriberIDList = new byte[SubscriberList.Count];

			int idofList = 0;
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (sub.ChannelNo != (UInt16) SubscriberStates.Unassigned)
					{
						UInt32 subScriberID = sub.IpChannel.ModuleID;
						subscriberIDList[idofList++] = (byte) subScriberID;
					}
				}
			}
			if (subscriberIDList.Length == 0)
			{
				subscriberIDList = new byte[] {(byte) SubscriberStates.Unassigned};
			}

			AssignmentsSv.Data = subscriberIDList;

			AssignmentsSv.NotifySubscriber();
			SetupVcaLedColours();
			OnOffColourStatusSV.Data = 0;
		}

		/// <summary>
		///     All locally controlled systems - Subscribe all channels to this vca
		/// </summary>
		/// <param name="SvID">the SV ID of the SV being processsed</param>
		public void ProcessSetAllVcaChannels(UInt16 SvID)
		{
			SetAllVcaChannels();
		}

		/// <summary>
		///     Method that does the actual processing of the SetAllVcaChannels command
		/// </summary>
		public void SetAllVcaChannels()
		{
			// Every channel below MaxInputChannels ends up subscribed, and the block is announced
			// once at the end.
			int channelcount = MaxInputChannels;
			for (int i = 0; i < channelcount; i++)
			{
				SubscribeChannelToVcaSingleAll((UInt16) i);
			}

			byte[] subscriberIDList = new byte[SubscriberList.Count];

			int idofList = 0;
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (sub.ChannelNo != (UInt16) SubscriberStates.Unassigned)
					{
						UInt32 subScriberID = sub.IpChannel.ModuleID;
						subscriberIDList[idofList++] = (byte) subScriberID;
					}
				}
			}
			if (subscriberIDList.Length == 0)
			{
				subscriberIDList = new byte[] {(byte) SubscriberStates.Unassigned};
			}

			AssignmentsSv.Data = subscriberIDList;

			AssignmentsSv.NotifySubscriber();
		}
		public void SubscribeChannelToVcaSingleAll(UInt16 iChannelNo)
		{
			bool alreadyFound = false;
			// Remove any existing assignments to this channel
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (iChannelNo == sub.ChannelNo)
					{
						// The break right after Remove is needed: further enumeration of a changed
						// LinkedList throws InvalidOperationException.
						SubscriberList.Remove(sub);
						alreadyFound = true;
						break;
					}
				}
			}

			VcaSubscriber subscriber = new VcaSubscriber((UInt16) SubscriberStates.Unassigned, iChannelNo);
			InputChannel ipChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(iChannelNo);
			subscriber.IpChannel = ipChannel;

			// Either branch leaves the channel subscribed with the current name, gain and on
			// state. An existing member is deassigned first, and its entry moves to the end of the
			// list.
			if (alreadyFound)
			{
				// Get the Input Channel
				ipChannel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
				// Add the subscriber to the list and notify the input channel of the assignment
				SubscriberList.AddLast(subscriber);
				ipChannel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
			}
			else
			{
				// Add the subscriber to the list and notify the input channel of the assignment
				SubscriberList.AddLast(subscriber);
				ipChannel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
			}
			SetupVcaLedColours();
		}

		public void SubscribeChannelToVcaSingleNotify(UInt16 iChannelNo)
		{
			bool alreadyFound = false;
			// Remove any existing assignments to this channel
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (iChannelNo == sub.ChannelNo)
					{
						SubscriberList.Remove(sub);
						alreadyFound = true;
						break;
					}
				}
			}

			VcaSubscriber subscriber = new VcaSubscriber((UInt16) SubscriberStates.Unassigned, iChannelNo);
			InputChannel ipChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(iChannelNo);
			subscriber.IpChannel = ipChannel;

			// A member is removed and deassigned, and the new subscriber is dropped. No solo
			// cancel and no block rebuild happen here.
			if (alreadyFound)
			{
				// Get the Input Channel
				ipChannel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
			}
			else
			{
				// Add the subscriber to the list and notify the input channel of the assignment
				SubscriberList.AddLast(subscriber);
				ipChannel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
			}
			SetupVcaLedColours();
		}

		/// <summary>
		/// Method that does the actual processing of the AssignChannel to Vca command
		/// </summary>
		/// <param name="iBusNo">Output channel number to assign to the vca</param>
		public void SubscribeBusToVca(UInt16 iBusNo)
		{
			// No duplicate check: two calls for one bus give two entries. The output channel
			// receives only the number and name.
			VcaSubscriber subscriber = new VcaSubscriber(iBusNo, (UInt16) SubscriberStates.Unassigned);
			OutputChannel outputChannel = ((AudioDevice) MyDeviceManager).findOpChannelObj(iBusNo);
			subscriber.OpChannel = outputChannel;
			SubscriberList.AddLast(subscriber);
			outputChannel.AssignVcaTo(VcaNumber, NameSv.Data);
			return;
		}

		/// <summary>
		///     All locally controlled systems - Assign a channel to this vca - Update channel Vca names and settings (Gain &
		///     OnOff status)
		/// </summary>
		/// <param name="SvID">the SV ID of the SV being processsed</param>
		public void ProcessSubscribeChannelToVca(UInt16 SvID)
		{
			StateVars sV;
			SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvID, out sV);
			// The indicator's value is the channel number to toggle.
			UInt16 chanNumber = ((StateVarsSwitch) sV).Data;

			bool isStereo = MyAudioDevice.TestChannelStereo(chanNumber);
			bool isLinked = MyAudioDevice.TestChannelLinked(chanNumber);

			// If the channel is linked, then make sure that we process first the original chanel
			// and then the linked channel
			if (isStereo)
			{
				// Stereo adds the next channel with no parity check, so 6 gives 6 and 7.
				SubscribeChannelToVca(chanNumber);
				SubscribeChannelToVca((UInt16) (chanNumber + 1));
			}
			else if (isLinked)
			{
				// The partner is chosen by parity: 6 pairs with 7 and 7 with 6. Both calls toggle,
				// so a pair where only one was a member ends with their states swapped.
				SubscribeChannelToVca(chanNumber);

				// Get the neighbour channel number
				if ((chanNumber % 2) == 0)
					SubscribeChannelToVca((UInt16) (chanNumber + 1));
				else
					SubscribeChannelToVca((UInt16) (chanNumber - 1));
			}
			else
			{
				SubscribeChannelToVca(chanNumber);
			}
		}

		/// <summary>
		///     Method that does the actual processing of the AssignChannel to Vca command
		/// </summary>
		/// <param name="iChannelNo">Channel number to assign to the vca</param>
		public void SubscribeChannelToVca(UInt16 iChannelNo)
		{
			// Remove any existing subscriptions to this channel
			bool alreadyFound = false;

			// Membership is toggled: a found entry is removed for good, and a missing one is added
			// below. The break after Remove keeps the enumeration from continuing over the changed
			// list.
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (iChannelNo == sub.ChannelNo)
					{
						SubscriberList.Remove(sub);
						alreadyFound = true;
						break;
					}
				}
			}

			// Turn off any Soloed Vcas when a vca is assigned to a channel. 
			if(!IsFromAutomation)
			{
				// Runs before the membership change, for every VCA including this one.
				for (int i = 0; i < MaxVcas; i++)
				{
					Galritra.Objects.BaseObject baseObject;
					VcaObj vcaObj;
					UInt16 vcaNumber;

					baseObject = ((AudioDevice)MyDeviceManager).findObject(VcaControllerNames[i + 1]) as Galritra.Objects.BaseObject;
					vcaObj = (VcaObj)baseObject;
					vcaNumber = vcaObj.VcaNumber;
					if (vcaObj.VcaSoloStatusSv.Data == (int)VcaSoloStates.SoloOn)
					{
						((AudioDevice)MyDeviceManager).AudioVcaProcessSoloPressed(vcaNumber, (UInt16)VcaSoloEvents.Pressed);
					}
				}
			}

			VcaSubscriber subscriber = new VcaSubscriber((UInt16) SubscriberStates.Unassigned, iChannelNo);
			InputChannel ipChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(iChannelNo);
			subscriber.IpChannel = ipChannel;
			if (alreadyFound)
			{
				// Get the Input Channel
				int onChannel = 0;
				onChannel = ipChannel.VCACountInThisChannel();
				// Another VCA still holding the channel means only this VCA number is removed.
				// Otherwise the slot numbered VcaNumber is cleared.
				if (onChannel > 1) ipChannel.DeAssignVcaTo(VcaNumber, IsFromAutomation);
				else ipChannel.DeAssignVcaTo255(VcaNumber, IsFromAutomation);
			}
			else
			{
				// Add the subscriber to the list and notify the input channel of the assignment
				SubscriberList.AddLast(subscriber);
				ipChannel.AssignVcaTo(VcaNumber, NameSv.Data, GainSV.Data, OnSwSV.Data, IsFromAutomation);
			}

			// Rebuilt on every toggle from the current channel members.
			byte[] subscriberIDList = new byte[SubscriberList.Count];

			int idofList = 0;
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (sub.ChannelNo != (UInt16) SubscriberStates.Unassigned)
					{
						UInt32 subScriberID = sub.IpChannel.ModuleID;
						subscriberIDList[idofList++] = (byte) subScriberID;
					}
				}
			}
			if (subscriberIDList.Length == 0)
			{
				subscriberIDList = new byte[] {(byte) SubscriberStates.Unassigned};
			}

			// The block always takes the new list, but an automation change sends no notify and
			// leaves the LED untouched.
			AssignmentsSv.Data = subscriberIDList;
			if(!IsFromAutomation)
			{
				AssignmentsSv.NotifySubscriber();
				SetupVcaLedColours();
			}
		}

		/// <summary>
		///     Method that does the actual processing of the AssignChannel to Vca command
		/// </summary>
		/// <param name="iBusNo">Channel number to assign to the vca</param>
		public bool UnSubscribeBusFromVca(UInt16 iBusNo)
		{
			// Removes only the first entry for the bus and returns true, or returns false if there
			// is none. The output channel is not told.
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (iBusNo == sub.BusNo)
					{
						SubscriberList.Remove(sub);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// No members: the LED goes to VcaOff, an active solo gets a Pressed event, and the on
		/// switch returns to Switch_ON with a notify. Any member, channel or bus, gives the
		/// assigned colour.
		/// </summary>
		private void SetupVcaLedColours()
		{
			if (SubscriberList != null)
			{
				if (SubscriberList.Count == 0)
				{
					OnOffColourStatusSV.Data = (int) OutputStatuses.VcaOff; // off
					OnOffColourStatusSV.NotifySubscriber();

					if (VcaSoloStatusSv.Data == (int) VcaSoloStates.SoloOn)
					{
						((AudioDevice) MyDeviceManager).AudioVcaProcessSoloPressed(VcaNumber, (UInt16) VcaSoloEvents.Pressed);
					}
					OnSwSV.Data = Switch_ON;
					OnSwSV.NotifySubscriber();
				}
				else
				{
					OnOffColourStatusSV.Data = (int) OutputStatuses.VcaAssignedFlashUnselected; //Green flash
					OnOffColourStatusSV.NotifySubscriber();
				}
			}
		}

		public void UpdateSoloStatus(Int16 SoloState, SoloModes Solo_Mode)
		{
			// Stored before the loop, so it keeps the requested mode even when solo safe
			// downgrades it for the channels, unless the SIP switch-off below rewrites it.
			VcaSoloModeSv.Data = (byte) Solo_Mode;

			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (sub.BusNo != (UInt16) SubscriberStates.Unassigned)
					{
					}
					if (sub.ChannelNo != (UInt16) SubscriberStates.Unassigned)
					{
						InputChannel inputChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(sub.ChannelNo);
						// Solo_Mode is the parameter itself, so a downgrade to Latching holds for
						// every later member in this call.
						if (Solo_Mode == SoloModes.SIP)
						{
							// Apply SIP should not be able to be applied while the Solo Safe is active
							if (SoloSafeSv.Data == (UInt16) VcaSoloStates.SoloOn)
							{
								Solo_Mode = SoloModes.Latching;
							}
						}
						if (Solo_Mode == SoloModes.Latching)
						{
							if (SoloState == (Int16) VcaSoloStates.SoloOn)
							{
								StateVarsSwitch solo;
								// A channel is switched only when its solo differs from the
								// target, and InputSoloCount changes by one per switch, so
								// repeated calls leave the count unchanged.
								solo = (StateVarsSwitch) inputChannel.getSV((UInt16) StateVariableIDs.InputChannelIDs.SoloChannelStatus);
								if (solo.Data == (UInt16) VcaSoloStates.SoloOff)
								{
									solo.Data = (byte) VcaSoloStates.SoloOn;
									inputChannel.UpdateSoloStatus(1, SoloModes.Latching);
									solo.NotifySubscriber();
									((AudioDevice) MyDeviceManager).InputSoloCount++;
								}
							}
							else
							{
								StateVarsSwitch solo;
								solo = (StateVarsSwitch) inputChannel.getSV((UInt16) StateVariableIDs.InputChannelIDs.SoloChannelStatus);
								if (solo.Data == (UInt16) VcaSoloStates.SoloOn)
								{
									solo.Data = (byte) VcaSoloStates.SoloOff;
									inputChannel.UpdateSoloStatus(0, SoloModes.Latching);
									solo.NotifySubscriber();
									((AudioDevice) MyDeviceManager).InputSoloCount--;
								}
							}
						}
						else if (Solo_Mode == SoloModes.KillAFL)
						{
							if (SoloState == (Int16) VcaSoloStates.SoloOn)
							{
								StateVarsSwitch solo;
								solo = (StateVarsSwitch) inputChannel.getSV((UInt16) StateVariableIDs.InputChannelIDs.SoloChannelStatus);
								if (solo.Data == (UInt16) VcaSoloStates.SoloOff)
								{
									solo.Data = (byte) VcaSoloStates.SoloOn;
									inputChannel.UpdateSoloStatus(1, SoloModes.KillAFL);
									solo.NotifySubscriber();
									((AudioDevice) MyDeviceManager).InputSoloCount++;
								}
							}
							else
							{
								StateVarsSwitch solo;
								solo = (StateVarsSwitch) inputChannel.getSV((UInt16) StateVariableIDs.InputChannelIDs.SoloChannelStatus);
								if (solo.Data == (UInt16) VcaSoloStates.SoloOn)
								{
									solo.Data = (byte) VcaSoloStates.SoloOff;
									inputChannel.UpdateSoloStatus(0, SoloModes.KillAFL);
									solo.NotifySubscriber();
									((AudioDevice) MyDeviceManager).InputSoloCount--;
								}
							}
						}
						else if (Solo_Mode == SoloModes.SIP)
						{
							if (SoloState == (Int16) VcaSoloStates.SoloOn)
							{
								StateVarsSwitch solo;
								solo = (StateVarsSwitch) inputChannel.getSV((UInt16) StateVariableIDs.InputChannelIDs.SoloChannelStatus);
								if (solo.Data == (UInt16) VcaSoloStates.SoloOff)
								{
									solo.Data = (byte) VcaSoloStates.SoloOn;
									inputChannel.UpdateSoloStatus(1, SoloModes.SIP);
									solo.NotifySubscriber();
									// Each channel switched on under SIP also recomputes this
									// VCA's LED colour through ProcessSIP.
									ProcessSIP(1);
									((AudioDevice) MyDeviceManager).InputSoloCount++;
								}
							}
							else
							{
								StateVarsSwitch solo;
								solo = (StateVarsSwitch) inputChannel.getSV((UInt16) StateVariableIDs.InputChannelIDs.SoloChannelStatus);
								if (solo.Data == (UInt16) VcaSoloStates.SoloOn)
								{
									solo.Data = (byte) VcaSoloStates.SoloOff;
									// The mode becomes KillAFL before ProcessSIP(0), so ProcessSIP
									// takes its non-SIP path and sends VcaRed.
									VcaSoloModeSv.Data = (byte) SoloModes.KillAFL;
									inputChannel.UpdateSoloStatus(0, SoloModes.SIP);
									solo.NotifySubscriber();
									ProcessSIP(0);
									((AudioDevice) MyDeviceManager).InputSoloCount--;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets the dummy status to 0 without a notify.
		/// </summary>
		private void VcaSoloPressAndHoldDummyStatusFunction(UInt16 SvID)
		{
			VcaSoloPressAndHoldDummyStatusSv.Data = 0;
		}

		/// <summary>
		/// Solo button events reach the device only for a VCA with members.
		/// </summary>
		private void VcaSoloPressAndHoldFunction(UInt16 SvID)
		{
			if (SubscriberList.Count != 0)
			{
				((AudioDevice) MyDeviceManager).AudioVcaProcessSoloPressAndHold(VcaNumber, VcaSoloPressAndHoldSv.Data);
			}
		}

		private void VcaSoloPressedFunction(UInt16 SvID)
		{
			if (SubscriberList.Count != 0)
			{
				((AudioDevice) MyDeviceManager).AudioVcaProcessSoloPressed(VcaNumber, VcaSoloPressedSv.Data);
			}
		}

		private void VcaSoloReleasedFunction(UInt16 SvID)
		{
			if (SubscriberList.Count != 0)
			{
				((AudioDevice) MyDeviceManager).AudioVcaProcessSoloReleased(VcaNumber, VcaSoloReleasedSv.Data);
			}
		}

		private void VcaSoloStatusFunction(UInt16 SvID)
		{
			// we don't do anything here as solo status is controlled on the server/audio end not on the ui
		}

		public void Process_SS(UInt16 SSbutton, UInt16 Data)
		{
			//SSbutton is the fader mounting box this relates to

			SoloSafeSv.Data = (byte) Data;
			// Each member input channel gets the value in its own array slot, indexed by its
			// channel number, and in its SoloSafeSv.
			SoloSafeDataArray[SSbutton] = (byte) Data;
			
			lock (syncLock)
			{
				foreach (VcaSubscriber sub in SubscriberList)
				{
					if (sub.ChannelNo != (UInt16) SubscriberStates.Unassigned)
					{
						InputChannel ipChannel = ((AudioDevice) MyDeviceManager).findIpChannelObj(sub.ChannelNo);
						ipChannel.SoloSafeDataArray[sub.ChannelNo] = (byte) Data;

						//Set the SS status in the channel
						ipChannel.SoloSafeSv.Data = (byte)Data;
					}
				}
			}
			// Solo safe switches channel solos only while SIP is active. SoloOn solos the members
			// in Latching mode and shows VcaSolo. Any other value releases them via the SIP path,
			// whose ProcessSIP calls set the LED.
			if(SIPActive)
			{
			if (Data == (int)VcaSoloStates.SoloOn)
			{
					UpdateSoloStatus((byte)Data, SoloModes.Latching);
					OnOffColourStatusSV.Data = (int) OutputStatuses.VcaSolo; //flash yellow, solo enabled
					OnOffColourStatusSV.NotifySubscriber();
				}
				else
					UpdateSoloStatus((byte)Data, SoloModes.SIP);
			}
		}

		/// <summary>
		/// Acts only for a VCA with members. Solo safe on gives VcaAssignedFlashUnselected.
		/// Otherwise SIP mode gives VcaFlashRedUnselected for SoloOn data and VcaRed for anything
		/// else, and other modes give VcaRed.
		/// </summary>
		public void ProcessSIP(UInt16 data)
		{
			// Only process this vca solo status if this vca has some assignments
			if (SubscriberList.Count == 0) { }
			else
			{
				if (SoloSafeSv.Data == (int) VcaSoloStates.SoloOff)
				{
					if (VcaSoloModeSv.Data == (int) SoloModes.SIP)
					{
						if( data != (int)VcaSoloStates.SoloOn )
						{
							OnOffColourStatusSV.Data = (int) OutputStatuses.VcaRed;
							OnOffColourStatusSV.NotifySubscriber();
						}
						else
						{
							OnOffColourStatusSV.Data = (int) OutputStatuses.VcaFlashRedUnselected;
							OnOffColourStatusSV.NotifySubscriber();

						}
					}
					else
					{
						OnOffColourStatusSV.Data = (int) OutputStatuses.VcaRed;
						OnOffColourStatusSV.NotifySubscriber();
					}
				}
				else
				{
					OnOffColourStatusSV.Data = (int) OutputStatuses.VcaAssignedFlashUnselected;
					OnOffColourStatusSV.NotifySubscriber();
				}
			}
		}

		/// <summary>
		/// Sends the assigned colour and, if solo safe is on, releases member channel solos in
		/// Latching mode.
		/// </summary>
		public void UpdateSIPMutes()
		{
			// Only process this vca solo status if this vca has some assignments
			if (SubscriberList.Count == 0) { }
			else
			{
				OnOffColourStatusSV.Data = (int) OutputStatuses.VcaAssignedFlashUnselected;
				OnOffColourStatusSV.NotifySubscriber();

				if (SoloSafeSv.Data == (int) VcaSoloStates.SoloOn)
				{
					UpdateSoloStatus(0, SoloModes.Latching);
				}
			}
		}

		/// <summary>
		/// Sends Pressed to each soloed VCA, then announces the current assignment block and
		/// refreshes the LED. ProcessAssignments calls it once its toggles are done.
		/// </summary>
		private void ProcessVcaSoloAndAssignments()
		{
			VcaObj vcaObj;
			UInt16 vcaNumber;

			Galritra.Objects.BaseObject baseObject;
			for (int i = 0; i < MaxVcas; i++)
			{
				baseObject = ((AudioDevice) MyDeviceManager).findObject(VcaControllerNames[i + 1]) as Galritra.Objects.BaseObject;
				vcaObj = (VcaObj) baseObject;
				vcaNumber = vcaObj.VcaNumber;
				if (vcaObj.VcaSoloStatusSv.Data == (int) VcaSoloStates.SoloOn)
				{
					((AudioDevice) MyDeviceManager).AudioVcaProcessSoloPressed(vcaNumber, (UInt16) VcaSoloEvents.Pressed);
				}
			}
			AssignmentsSv.NotifySubscriber();
			SetupVcaLedColours();
		}

		public virtual void ProcessAssignments(UInt16 SvId)
		{
			StateVars sV;
			SvMap.TryGetValue((StateVariableIDs.VcaGroupIDs) SvId, out sV);
			// Brings membership in line with this block by toggling through SubscribeChannelToVca.
			// Entries not below MaxInputChannels are never subscribed.
			AssignedChannels = ((StateVarsBlock) sV).Data;
			if (SubscriberList.Count == 0)
			{
				// With no members, each listed channel is toggled on, so [3, 9] adds 3 then 9. A
				// repeated entry toggles twice, so [3, 3] leaves channel 3 out.
				lock (syncLock)
				{
					foreach (byte channelNumber in AssignedChannels)
					{
						if (channelNumber < MaxInputChannels)
						{
							SubscribeChannelToVca(channelNumber);
						}
					}
					ProcessVcaSoloAndAssignments();
				}
			}
			else
			{
				// The lone-255 marker clears every input channel. Each one is subscribed again,
				// which toggles it off; bus members are left. The channels are copied first
				// because each call changes SubscriberList.
				if ((AssignedChannels.Length == 1) && (AssignedChannels[0] == 255))
				{
					ushort[] currentAssignedChannels = new UInt16[SubscriberList.Count];
					ushort storedindex = 0;
					// Store the channels first, because the unssigning modifies this list
					lock (syncLock)
					{
						foreach (VcaSubscriber sub in SubscriberList)
						{
							currentAssignedChannels[storedindex++] = sub.ChannelNo;
						}
					}
					storedindex = 0;
					for (; storedindex < currentAssignedChannels.Length; storedindex++)
					{
						if (currentAssignedChannels[storedindex] < MaxInputChannels)
							SubscribeChannelToVca(currentAssignedChannels[storedindex]);
					}
				}

				UInt16 index = 0;
				// Snapshot taken after any clear-all. isAssigned marks members the incoming block
				// still lists.
				UInt16[] currentChannels = new UInt16[SubscriberList.Count];
				bool[] isAssigned = new bool[SubscriberList.Count];

				lock (syncLock)
				{
					foreach (VcaSubscriber sub in SubscriberList)
					{
						currentChannels[index] = sub.ChannelNo;
						isAssigned[index++] = false;
					}
				}

				int i = 0;
				// Example: members 2 and 5, block [5, 7]. 5 matches, 7 is toggled on, and
				// unmatched 2 is toggled off, giving 5 and 7. The else branch takes a block
				// shorter than the member list through the same steps.
				if (AssignedChannels.Length >= currentChannels.Length)
				{
					do
					{
						bool _removeChannel = false;


						for (UInt16 j = 0; j < currentChannels.Length; j++)
						{
							// A repeated block entry matches the same member again, so here,
							// unlike the empty-list path, it is not toggled twice.
							if (AssignedChannels[i] == currentChannels[j])
							{
								_removeChannel = true;
								isAssigned[j] = true;
								break;
							}
						}

						if (!_removeChannel)
						{
							if (AssignedChannels[i] < MaxInputChannels)
							{
								SubscribeChannelToVca(AssignedChannels[i]);
							}
						}
						i++;
					} while (i < AssignedChannels.Length);

					// Members missing from the block are toggled off, which removes and deassigns
					// them.
					for (UInt16 j = 0; j < isAssigned.Length; j++)
					{
						if (isAssigned[j] == false)
						{
							if (currentChannels[j] < MaxInputChannels)
							{
								SubscribeChannelToVca(currentChannels[j]);
							}
						}
					}
				}
				else
				{
					do
					{
						bool _removeChannel = false;


						for (UInt16 j = 0; j < currentChannels.Length; j++)
						{
							if (AssignedChannels[i] == currentChannels[j])
							{
								_removeChannel = true;
								isAssigned[j] = true;
								break;
							}
						}

						if (!_removeChannel)
						{
							if (AssignedChannels[i] < MaxInputChannels)
							{
								SubscribeChannelToVca(AssignedChannels[i]);
							}
						}
						i++;
					} while (i < AssignedChannels.Length);

					for (UInt16 j = 0; j < isAssigned.Length; j++)
					{
						if (isAssigned[j] == false)
						{
							if (currentChannels[j] < MaxInputChannels)
							{
								SubscribeChannelToVca(currentChannels[j]);
							}
						}
					}
				}
				ProcessVcaSoloAndAssignments();
			}
		}

		/// <summary>
		/// Only DefaultsResetable state variables are reset. Each has its default copied in and is
		/// then handed with its ID to ProcessRestoreDefaultValues.
		/// </summary>
		public override void restoreDefaultValues()
		{
			foreach (var kvp in SvMap)
			{
				var sv = kvp.Value;
				if (sv.DefaultsResetable)
				{
					sv.CopyFromDefault();
					ProcessRestoreDefaultValues((UInt16) kvp.Key, sv);
				}
			}
		}

	}
}
