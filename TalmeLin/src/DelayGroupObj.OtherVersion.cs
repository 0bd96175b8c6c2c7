/*
 * Models one delay group as a set of state variables kept in SvMap, plus a linked list of
 * subscribed input channels. Data messages from control or automation are decoded into the
 * matching state variable. Five IDs then run a handler from SvFunctionMap, and every other ID only
 * notifies that variable's subscribers. A time change is written to the device's per-group array
 * and sent to every subscribed channel. Subscribe, reset and assignment handlers add or remove
 * subscribers and call AssignDGTo or a DeAssign method on the input channel. They then rebuild the
 * Assignments variable as a list of module IDs, where a lone 255 means no channels.
 */
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using GalritraClassLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalmeLin
{
	internal class DelayGroupObj : AudioObject
	{
		public delegate void CommandHandler(ushort SvID);

		public DelayGroupCtl CtlParent { get; set; }

		/// <summary>
		/// Holds the last assignment list handled. In the constructor it is the same array instance
		/// as AssignmentsSv.Data, and ProcessAssignments replaces it.
		/// </summary>
		private byte[] AssignedChannels;

		public readonly AudioDevice MyAudioDevice;

		/// <summary>
		/// Unlike the handlers that write AssignmentsSv.Data directly, this setter notifies
		/// subscribers as soon as the value is stored.
		/// </summary>
		public byte[] AssignmentsSvProperty
		{
			get
			{
				return AssignmentsSv.Data;
			}
			set
			{
				AssignmentsSv.Data = value;
				AssignmentsSv.NotifySubscriber();
			}
		}

		public bool IsFromAutomation { get; set; }

		public bool SIPActive { get; set; }

		/// <summary>
		/// Returns 0 when the list is null, and the list's entry count otherwise.
		/// </summary>
		public int getDelayGroupCount()
		{
			int count = 0;
			if (SubscriberList != null)
			{
				count = SubscriberList.Count;
			}
			return count;
		}

		/// <summary>
		/// Holds one entry per subscribed input channel. Each entry is created with bus number
		/// 65535, and the channel-number checks below skip entries whose ChannelNo is 65535.
		/// </summary>
		public LinkedList<DelayGroupSubscriber> SubscriberList = new LinkedList<DelayGroupSubscriber>();

		/// <summary>
		/// Only Time, AssignChannelInd, Assignments, ResetInd and SetAllInd get handlers here.
		/// </summary>
		public Dictionary<StateVariableIDs.DelayGroupIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.DelayGroupIDs, CommandHandler>();

		/// <summary>
		/// Guards most walks of SubscriberList. Time updates hold it for the whole parallel push to
		/// subscribers.
		/// </summary>
		public readonly object syncLock = new object();

		public Dictionary<StateVariableIDs.DelayGroupIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.DelayGroupIDs, StateVars>();

		private readonly StateVarsSwitch AssignChannelInd = new StateVarsSwitch((byte)0, false, false);

		/// <summary>
		/// The default single value of 255 is the same marker the rebuild code writes when no
		/// channel is subscribed.
		/// </summary>
		private readonly StateVarsBlock AssignmentsSv = new StateVarsBlock(new byte[1] { Convert.ToByte(255) }, false, false);

		private readonly StateVarsTime DelayTimeSV = new StateVarsTime(0f, false, false);

		private readonly StateVarsString NameSv = new StateVarsString("DG 01", false, false);

		private readonly StateVarsSwitch OnOffColourStatusSV = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch OnSwSV = new StateVarsSwitch((byte)1, false, false);

		private readonly StateVarsSwitch ResetInd = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch SetAllInd = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch SoloPressAndHoldSv = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch SoloPressAndHoldDummySv = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch SoloPressAndHoldDummyStatusSv = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch SoloPressedSv = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch SoloReleasedSv = new StateVarsSwitch((byte)0, false, false);

		private readonly StateVarsSwitch SoloStatusColourSv = new StateVarsSwitch((byte)96, false, false);

		private readonly StateVarsSwitch FlashOnOffSv = new StateVarsSwitch((byte)119, false, false);

		public readonly StateVarsSwitch SoloModeSv = new StateVarsSwitch((byte)2, false, false);

		private readonly StateVarsSwitch SoloStatusSv = new StateVarsSwitch((byte)0, false, false);

		public DelayGroupObj(DeviceManager dm)
			: base(dm)
		{
			base.MyDeviceManager = dm;
			// This cast sits outside the try block, so a device manager that is not an AudioDevice
			// raises InvalidCastException to the caller.
			MyAudioDevice = (AudioDevice)(object)base.MyDeviceManager;
			// Dictionary.Add throws on a repeated key. Such an error is reported and the stack
			// dumped, and variables added after it never get a Parent.
			try
			{
				SvMap.Add(StateVariableIDs.DelayGroupIDs.Name, NameSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.Assignments, AssignmentsSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.Time, DelayTimeSV);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.OnSw, OnSwSV);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.OnOffColourStatus, OnOffColourStatusSV);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SoloStatusColour, SoloStatusColourSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SoloStatus, SoloStatusSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SoloPressed, SoloPressedSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SoloReleased, SoloReleasedSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SoloPressAndHold, SoloPressAndHoldSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SoloPressAndHoldDummy, SoloPressAndHoldDummySv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SoloPressAndHoldDummyStatus, SoloPressAndHoldDummyStatusSv);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.AssignChannelInd, AssignChannelInd);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.ResetInd, ResetInd);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.SetAllInd, SetAllInd);
				SvMap.Add(StateVariableIDs.DelayGroupIDs.FlashOnOff, FlashOnOffSv);
				SvFunctionMap[StateVariableIDs.DelayGroupIDs.Time] = ProcessDelayGroup_Time;
				SvFunctionMap[StateVariableIDs.DelayGroupIDs.AssignChannelInd] = ProcessSubscribeChannelToDG;
				SvFunctionMap[StateVariableIDs.DelayGroupIDs.Assignments] = ProcessAssignments;
				SvFunctionMap[StateVariableIDs.DelayGroupIDs.ResetInd] = ProcessResetDelayGroupsFromAllChannels;
				SvFunctionMap[StateVariableIDs.DelayGroupIDs.SetAllInd] = ProcessSetAllDGChannels;
				AssignedChannels = AssignmentsSv.Data;
				// Every state variable gets this object as Parent before any message can arrive.
				using (Dictionary<StateVariableIDs.DelayGroupIDs, StateVars>.Enumerator enumerator = SvMap.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<StateVariableIDs.DelayGroupIDs, StateVars> current = enumerator.Current;
						current.Value.Parent = this;
					}
				}
			}
			catch (Exception e)
			{
				Globals.ReportMsgError(e);
				BaseObject.dumpStack();
			}
		}

		public ushort DelayGroupNumber { get; set; }

		/// <summary>
		/// Both data branches do the same work. Any other message type goes to the base class, and
		/// every path returns 0.
		/// </summary>
		public override ushort EntryPointMessage(Message message)
		{
			ushort SvID = 0;
			try
			{
				switch (message.MessageType)
				{
				default:
					base.EntryPointMessage(message);
					break;
				case Message.eMsgType.MSG_DATA_FROM_CTL:
				{
					DataMsg Dmsg2 = (DataMsg)message;
					SvID = Dmsg2.SvParamID;
					// The ID is cut to a byte before lookup, so 0x0105 looks up key 5. An unknown
					// key leaves sv2 null and DecodeMessage receives null.
					SvMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvID, out var sv2);
					IsFromAutomation = Dmsg2.AutomationFlag;
					// When decoding fails, neither the handler nor a notify runs.
					if (!this.DecodeMessage(Dmsg2, sv2))
					{
						return 0;
					}
					CommandHandler handler2;
					if (SvFunctionMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvID, out handler2))
					{
						handler2(SvID);
					}
					else
					{
						// If sv2 is null here, the NullReferenceException lands in the catch below
						// and is logged as a missing state variable.
						sv2.NotifySubscriber();
					}
					break;
				}
				case Message.eMsgType.MSG_DATA_FROM_AUTO:
				{
					DataMsg Dmsg = (DataMsg)message;
					SvID = Dmsg.SvParamID;
					SvMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvID, out var sv);
					IsFromAutomation = Dmsg.AutomationFlag;
					if (!this.DecodeMessage(Dmsg, sv))
					{
						return 0;
					}
					CommandHandler handler;
					if (SvFunctionMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvID, out handler))
					{
						handler(SvID);
					}
					else
					{
						sv.NotifySubscriber();
					}
					break;
				}
				}
			}
			catch (Exception e)
			{
				Logger.Write((object)$"Can't find {SvID} SV in this object", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
				Logger.Write((object)e.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
				BaseObject.dumpStack();
			}
			return 0;
		}

		/// <summary>
		/// Uses the same byte-truncated key as the message path. Returns null after logging when
		/// the ID is unknown.
		/// </summary>
		public override StateVars getSV(ushort SvNumber)
		{
			SvMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvNumber, out var sv);
			if (sv == null)
			{
				Logger.Write((object)$"Can't find SV {base.Name}", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
			}
			return sv;
		}

		/// <summary>
		/// DelayTimeSV.Data already holds the decoded value. It is stored at index DelayGroupNumber
		/// of the device array, then sent to each subscriber's ProcessDG_Time.
		/// </summary>
		public void ProcessDelayGroup_Time(ushort SvID)
		{
			MyAudioDevice.DelayGroup_TimeDataArray[DelayGroupNumber] = DelayTimeSV.Data;
			lock (syncLock)
			{
				// Subscribers are updated at the same time on pool threads, and the lock stays
				// held until all of them finish.
				Parallel.ForEach(SubscriberList, delegate(DelayGroupSubscriber sub)
				{
					sub.IpChannel.ProcessDG_Time(DelayGroupNumber, DelayTimeSV.Data);
				});
			}
			DelayTimeSV.NotifySubscriber();
		}

		/// <summary>
		/// Code-driven overload. It sets the state variable itself before doing the same push as
		/// the message handler.
		/// </summary>
		public void ProcessDelayGroup_Time(float timevalue)
		{
			DelayTimeSV.Data = timevalue;
			MyAudioDevice.DelayGroup_TimeDataArray[DelayGroupNumber] = timevalue;
			lock (syncLock)
			{
				Parallel.ForEach(SubscriberList, delegate(DelayGroupSubscriber sub)
				{
					sub.IpChannel.ProcessDG_Time(DelayGroupNumber, DelayTimeSV.Data);
				});
			}
			DelayTimeSV.NotifySubscriber();
		}

		public void ProcessResetDelayGroupsFromAllChannels(ushort SvID)
		{
			SvMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvID, out var sv);
			// The ResetInd switch value is passed on as the delay group index, not as a channel
			// number.
			int DGIndex = ((StateVarsSwitch)sv).Data;
			ResetDelayGroupIndexFromAllChannels(DGIndex);
		}

		/// <summary>
		/// Runs the per-channel removal for every channel from 0 to MaxInputChannels - 1, then
		/// rebuilds the Assignments variable.
		/// </summary>
		public void ResetDelayGroupIndexFromAllChannels(int DGindex)
		{
			for (int iChannelNo = 0; iChannelNo < BaseObject.MaxInputChannels; iChannelNo++)
			{
				ResetDelayGroupIndexFromChannelsSingleNotify((ushort)iChannelNo, DGindex);
			}
			// The array is sized before entries with ChannelNo 65535 are skipped, so skipped slots
			// stay 0 at the end. Module IDs are cut to a byte. For example, subscribers with
			// module IDs 4, 7 and 9 give [4, 7, 9], and an empty list gives [255].
			byte[] channels = new byte[SubscriberList.Count];
			int x = 0;
			lock (syncLock)
			{
				foreach (DelayGroupSubscriber channel in SubscriberList)
				{
					if (channel.ChannelNo != 65535)
					{
						uint moduleId = channel.IpChannel.ModuleID;
						channels[x++] = (byte)moduleId;
					}
				}
			}
			if (channels.Length == 0)
			{
				channels = new byte[1] { 255 };
			}
			AssignmentsSv.Data = channels;
			AssignmentsSv.NotifySubscriber();
		}

		/// <summary>
		/// Does the same as the index variant, but only drops list entries. It never calls DeAssign
		/// on the channel.
		/// </summary>
		public void ResetDelayGroupFromAllChannels()
		{
			for (int iChannelNo = 0; iChannelNo < BaseObject.MaxInputChannels; iChannelNo++)
			{
				ResetDelayGroupFromChannelsSingleNotify((ushort)iChannelNo);
			}
			byte[] channels = new byte[SubscriberList.Count];
			int x = 0;
			lock (syncLock)
			{
				foreach (DelayGroupSubscriber channel in SubscriberList)
				{
					if (channel.ChannelNo != 65535)
					{
						uint moduleId = channel.IpChannel.ModuleID;
						channels[x++] = (byte)moduleId;
					}
				}
			}
			if (channels.Length == 0)
			{
				channels = new byte[1] { 255 };
			}
			AssignmentsSv.Data = channels;
			AssignmentsSv.NotifySubscriber();
		}

		public void ResetDelayGroupIndexFromChannelsSingleNotify(ushort iChannelNo, int DGind)
		{
			// Walks backwards by index using ElementAt, which costs a linear scan per step. It
			// stops early once the list is empty.
			for (int Subindex = SubscriberList.Count - 1; Subindex >= 0; Subindex--)
			{
				DelayGroupSubscriber sub = SubscriberList.ElementAt(Subindex);
				if (iChannelNo == sub.ChannelNo)
				{
					SubscriberList.Remove(sub);
					InputChannel ipCh = ((AudioDevice)(object)base.MyDeviceManager).findIpChannelObj(sub.ChannelNo);
					int DG_no = ipCh.DGCountInThisChannel();

					// If the channel is in more than one group, it is de-assigned from this
					// group's number. Otherwise DeAssignDGTo255 is called with the passed index.
					if (DG_no > 1)
						ipCh.DeAssignDGTo((ushort)DelayGroupNumber);
					else
						ipCh.DeAssignDGTo255((ushort)DGind);

					if (SubscriberList.Count <= 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Removes matching entries from the list only, with no call to the channel.
		/// </summary>
		public void ResetDelayGroupFromChannelsSingleNotify(ushort iChannelNo)
		{
			for (int Subindex = SubscriberList.Count - 1; Subindex >= 0; Subindex--)
			{
				DelayGroupSubscriber sub = SubscriberList.ElementAt(Subindex);
				if (iChannelNo == sub.ChannelNo)
				{
					SubscriberList.Remove(sub);
					if (SubscriberList.Count <= 0)
					{
						break;
					}
				}
			}
		}

		public void ProcessSetAllDGChannels(ushort SvID)
		{
			SetAllDGChannels();
		}

		/// <summary>
		/// CtlParent.ClearAllDelatGroups runs first, then every input channel is forced into this
		/// group.
		/// </summary>
		public void SetAllDGChannels()
		{
			CtlParent.ClearAllDelatGroups();
			for (ushort index = 0; index < BaseObject.MaxInputChannels; index++)
			{
				SubscribeChannelToDGSingleAll(index);
			}
			byte[] channels = new byte[SubscriberList.Count];
			int x = 0;
			lock (syncLock)
			{
				foreach (DelayGroupSubscriber channel in SubscriberList)
				{
					if (channel.ChannelNo != 65535)
					{
						uint moduleId = channel.IpChannel.ModuleID;
						channels[x++] = (byte)moduleId;
					}
				}
			}
			if (channels.Length == 0)
			{
				channels = new byte[1] { 255 };
			}
			AssignmentsSv.Data = channels;
			AssignmentsSv.NotifySubscriber();
		}

		/// <summary>
		/// Unlike SubscribeChannelToDG, this never toggles a channel off. A channel already present
		/// is de-assigned and added again, and the group's current OnSw value is passed instead of
		/// 0. It skips stereo handling and the duplicate test.
		/// </summary>
		public void SubscribeChannelToDGSingleAll(ushort iChannelNo)
		{
			bool wasFound = false;
			lock (syncLock)
			{
				foreach (DelayGroupSubscriber sub in SubscriberList)
				{
					if (iChannelNo == sub.ChannelNo)
					{
						SubscriberList.Remove(sub);
						wasFound = true;
						break;
					}
				}
			}
			// 65535 in the bus slot matches DelayGroupSubscriber.ChannelBusNumbers.NotAssigned.
			DelayGroupSubscriber Sub = new DelayGroupSubscriber(65535, iChannelNo);
			InputChannel inChannel = ((AudioDevice)(object)base.MyDeviceManager).findIpChannelObj((ushort)iChannelNo);
			Sub.IpChannel = inChannel;
			if (wasFound)
			{
				inChannel.DeAssignDGTo(DelayGroupNumber);
				SubscriberList.AddLast(Sub);
				inChannel.AssignDGTo(DelayGroupNumber, NameSv.Data, DelayTimeSV.Data, OnSwSV.Data, IsFromAutomation);
			}
			else
			{
				SubscriberList.AddLast(Sub);
				inChannel.AssignDGTo(DelayGroupNumber, NameSv.Data, DelayTimeSV.Data, OnSwSV.Data, IsFromAutomation);
			}
		}

		public void ProcessSubscribeChannelToDG(ushort SvID)
		{
			SvMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvID, out var sv);
			// The AssignChannelInd switch value is taken as the channel number to toggle.
			ushort iChannelNo = ((StateVarsSwitch)sv).Data;
			bool IsStereo = MyAudioDevice.TestChannelStereo(iChannelNo);
			bool IsLinked = MyAudioDevice.TestChannelLinked(iChannelNo);
			// Stereo toggles channel n and n+1. Linked toggles n and its pair partner: an even n
			// pairs with n+1, and an odd n with n-1. For example, linked channel 5 toggles 5 and
			// 4.
			if (IsStereo)
			{
				SubscribeChannelToDG(iChannelNo);
				SubscribeChannelToDG((ushort)(iChannelNo + 1));
			}
			else if (IsLinked)
			{
				SubscribeChannelToDG(iChannelNo);
				if (iChannelNo % 2 == 0)
				{
					SubscribeChannelToDG((ushort)(iChannelNo + 1));
				}
				else
				{
					SubscribeChannelToDG((ushort)(iChannelNo - 1));
				}
			}
			else
			{
				SubscribeChannelToDG(iChannelNo);
			}
		}

		/// <summary>
		/// Acts as a toggle. A channel already in the list is removed and de-assigned. Otherwise it
		/// is added and assigned with an on value of 0. Either way, the Assignments variable is
		/// then rebuilt and notified.
		/// </summary>
		public void SubscribeChannelToDG(ushort iChannelNo)
		{
			bool wasFound = false;
			lock (syncLock)
			{
				foreach (DelayGroupSubscriber sub in SubscriberList)
				{
					if (iChannelNo == sub.ChannelNo)
					{
						SubscriberList.Remove(sub);
						wasFound = true;
						break;
					}
				}
			}
			// Runs after any removal and before the channel lookup, whichever way the toggle goes.
			CtlParent.TestAndClearDuplicatedDelayGroups(iChannelNo);
			DelayGroupSubscriber Sub = new DelayGroupSubscriber(65535, iChannelNo);
			InputChannel inChannel = ((AudioDevice)(object)base.MyDeviceManager).findIpChannelObj((ushort)iChannelNo);
			Sub.IpChannel = inChannel;
			if (wasFound)
			{
				int dgm_no = 0;
				dgm_no = inChannel.DGCountInThisChannel();
				// A channel still in other groups loses only this group's number. If this was its
				// only group, DeAssignDGTo255 is used instead.
				if (dgm_no > 1) 
					inChannel.DeAssignDGTo(DelayGroupNumber);
				else
					inChannel.DeAssignDGTo255(DelayGroupNumber);
			}
			else
			{
				lock (syncLock)
				{
					SubscriberList.AddLast(Sub);
				}
				inChannel.AssignDGTo(DelayGroupNumber, NameSv.Data, DelayTimeSV.Data, 0, IsFromAutomation);
			}
			byte[] channels = new byte[SubscriberList.Count];
			int x = 0;
			lock (syncLock)
			{
				foreach (DelayGroupSubscriber channel in SubscriberList)
				{
					if (channel.ChannelNo != 65535)
					{
						uint moduleId = channel.IpChannel.ModuleID;
						channels[x++] = (byte)moduleId;
					}
				}
			}
			if (channels.Length == 0)
			{
				channels = new byte[1] { 255 };
			}
			AssignmentsSv.Data = channels;
			AssignmentsSv.NotifySubscriber();
		}

		/// <summary>
		/// Brings the subscriber list in line with a received list of channel numbers, using
		/// SubscribeChannelToDG as a toggle for each difference.
		/// </summary>
		public virtual void ProcessAssignments(ushort SvId)
		{
			SvMap.TryGetValue((StateVariableIDs.DelayGroupIDs)(byte)SvId, out var sv);
			AssignedChannels = ((StateVarsBlock)sv).Data;
			// With no subscribers, each listed value up to MaxInputChannels (inclusive) is toggled
			// on. The method then returns and the lock is released, and each toggle has already
			// sent its own notify.
			if (SubscriberList.Count == 0)
			{
				lock (syncLock)
				{
					byte[] assignedChannels = AssignedChannels;
					foreach (byte subid in assignedChannels)
					{
						if (subid <= BaseObject.MaxInputChannels)
						{
							SubscribeChannelToDG(subid);
						}
					}
					return;
				}
			}
			// A lone 255 means clear. Each current subscriber is toggled once, and since it is
			// present that toggle removes it.
			if (AssignedChannels.Length == 1 && AssignedChannels[0] == byte.MaxValue)
			{
				ushort[] assigned = new ushort[SubscriberList.Count];
				ushort y = 0;
				lock (syncLock)
				{
					foreach (DelayGroupSubscriber sub in SubscriberList)
					{
						assigned[y++] = sub.ChannelNo;
					}
				}
				y = 0;
				while (y < assigned.Length)
				{
					SubscribeChannelToDG(assigned[y]);
					y = (ushort)(y + 1);
				}
			}
			// Snapshot taken after any clearing. IsMatched marks which current subscribers also
			// appear in the received list.
			ushort index = 0;
			ushort[] Subscribers = new ushort[SubscriberList.Count];
			bool[] IsMatched = new bool[SubscriberList.Count];
			lock (syncLock)
			{
				foreach (DelayGroupSubscriber sub2 in SubscriberList)
				{
					Subscribers[index] = sub2.ChannelNo;
					IsMatched[index++] = false;
				}
			}
			ushort x = 0;
			// Both branches do the same reconcile. For example, subscribers {2, 5} and received
			// [5, 8]: 5 matches, 8 is toggled on, and unmatched 2 is toggled off, which leaves {5,
			// 8}.
			if (AssignedChannels.Length >= Subscribers.Length)
			{
				do
				{
					bool found = false;
					for (ushort j = 0; j < Subscribers.Length; j = (ushort)(j + 1))
					{
						if (AssignedChannels[x] == Subscribers[j])
						{
							found = true;
							IsMatched[j] = true;
							break;
						}
					}
					// Received values above MaxInputChannels, such as an out-of-range marker, are
					// never subscribed.
					if (!found && AssignedChannels[x] <= BaseObject.MaxInputChannels)
					{
						SubscribeChannelToDG(AssignedChannels[x]);
					}
					x++;
				}
				while (x < AssignedChannels.Length);
				for (ushort i = 0; i < IsMatched.Length; i = (ushort)(i + 1))
				{
					if (!IsMatched[i] && Subscribers[i] <= BaseObject.MaxInputChannels)
					{
						SubscribeChannelToDG(Subscribers[i]);
					}
				}
			}
			else
			{
				do
				{
					bool found2 = false;
					for (ushort k = 0; k < Subscribers.Length; k = (ushort)(k + 1))
					{
						if (AssignedChannels[x] == Subscribers[k])
						{
							found2 = true;
							IsMatched[k] = true;
							break;
						}
					}
					if (!found2 && AssignedChannels[x] <= BaseObject.MaxInputChannels)
					{
						SubscribeChannelToDG(AssignedChannels[x]);
					}
					x++;
				}
				while (x < AssignedChannels.Length);
				for (ushort i = 0; i < IsMatched.Length; i = (ushort)(i + 1))
				{
					if (!IsMatched[i] && Subscribers[i] <= BaseObject.MaxInputChannels)
					{
						SubscribeChannelToDG(Subscribers[i]);
					}
				}
			}
			AssignmentsSv.NotifySubscriber();
		}

		/// <summary>
		/// Only state variables flagged DefaultsResetable are reset. Each is copied from its
		/// default first, then handed with its key to ProcessRestoreDefaultValues.
		/// </summary>
		public override void restoreDefaultValues()
		{
			foreach (KeyValuePair<StateVariableIDs.DelayGroupIDs, StateVars> item in SvMap)
			{
				StateVars sv = item.Value;
				if (sv.DefaultsResetable)
				{
					sv.CopyFromDefault();
					ProcessRestoreDefaultValues((ushort)item.Key, sv);
				}
			}
		}
	}
}
