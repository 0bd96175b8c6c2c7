/*
 * Models a reverb effect as a set of state variables, each stored in SvMap under its reverb SV id
 * and, when it drives hardware, paired with a handler in SvFunctionMap. Incoming set and get
 * requests are decoded into the matching state variable, and then its handler runs; the handler
 * passes the value to the filter or reverb driver and notifies subscribers. Variables without a
 * handler are only notified. Preset number and reverb time both feed one shared routine. That
 * routine looks up the preset name, picks a delay-time row from the reverb type and a column from
 * the time, and sends type, time and preset to the reverb driver.
 */
using System;
using System.Collections.Generic;
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TalmeLin
{

    /// <summary>
    /// Holder for reverb data
    /// </summary>
    public class ReverbObj : FxObject
    {
        #region State Variables

        /// <summary>
        /// Each state variable below is created once in the constructor and registered in SvMap.
        /// Nine of them also get a handler in SvFunctionMap; ReverbName, FxReverbPresetName and
        /// ReverbTimeString do not, and are only written or notified.
        /// </summary>
        private readonly StateVarsString ReverbNameSv;
        private readonly StateVarsFreq HS_FilterFreqSv;
        private readonly StateVarsGain HS_FilterGainSv;
        private readonly StateVarsSwitch HS_FilterInSv;
        private readonly StateVarsFreq LS_FilterFreqSv;
        private readonly StateVarsGain LS_FilterGainSv;
        private readonly StateVarsSwitch LS_FilterInSv;
        private readonly StateVarsTime ReverbPreDelaySv;
        private readonly StateVarsSwitch FxReverbPresetNumberSv;
        private readonly StateVarsString FxReverbPresetNameSv;
        /// <summary>
        /// ReverbTimeSv holds the numeric time, and its integer part picks the table column.
        /// ReverbTimeStringSv is display text that the shared routine writes from that table.
        /// </summary>
        private readonly StateVarsTime ReverbTimeSv;
        private readonly StateVarsString ReverbTimeStringSv;

        #endregion

        #region Drivers

        /// <summary>
        /// FilterReverbDriver receives the HS and LS filter settings. ReverbDriver receives
        /// pre-delay, effect type, effect time and preset number.
        /// </summary>
        private readonly FxFilterDriver FilterReverbDriver;
        private readonly FxReverbDriver ReverbDriver;

        #endregion

        /// <summary>
        /// Handlers are given the SV id of the triggering message. The handlers in this class
        /// ignore it and read their own state variable instead.
        /// </summary>
        public delegate void CommandHandler(UInt16 SvID);
        /// <summary>
        /// For an id with no entry here, EntryPointMessage falls back to notifying the state
        /// variable directly.
        /// </summary>
        public Dictionary<StateVariableIDs.FxReverbSvIDs, CommandHandler> SvFunctionMap = new Dictionary<StateVariableIDs.FxReverbSvIDs, CommandHandler>();
        public Dictionary<StateVariableIDs.FxReverbSvIDs, StateVars> SvMap = new Dictionary<StateVariableIDs.FxReverbSvIDs, StateVars>();

        #region Private Members

        /// <summary>
        /// Only End_Of_Table is read, as the count of valid preset numbers (6). That count matches
        /// the six entries in ReverbEffectsArray.
        /// </summary>
        private enum ReverbPresets : Int16
        {
            Bright_Hall,
            Warm_Hall,
            Bright_Room,
            Warm_Room,
            Bright_Plate,
            Warm_Plate,
            End_Of_Table
        }

        /// <summary>
        /// These numeric values, 0 to 5, are passed unchanged to ReverbDriver.SetEffectType.
        /// </summary>
        public enum eReverbTypes : Int16
        {
            Hall_bright=0,
            Hall_warm,			// Basically, there are 6/7 types of reverb
            Room_bright,		// Each reverb preset falls into a specific type
            Room_warm,
            Plate_bright,
            Plate_warm
        };


        /// <summary>
        /// Column last sent to the reverb driver. It starts at 0 and is reused as the column when
        /// the stored reverb time is 16.0 or more.
        /// </summary>
        private int DelayTimeValue = 0;

        /// <summary>
        /// Rows are Hall, Plate and Room, in that order, and the switch on reverb type picks one.
        /// Every TimeValue equals its own column position, so the value sent to the driver is the
        /// column index and TimeString is its display text.
        /// </summary>
        private FxReverbDelayTimes[,] ReverbDelayTimeArray = new FxReverbDelayTimes[,] {
		    { // Hall Bright and Hall Warm Delay Times
			    new FxReverbDelayTimes("0.8", 0),
			    new FxReverbDelayTimes("1.2", 1),
			    new FxReverbDelayTimes("1.6", 2),
			    new FxReverbDelayTimes("2.0", 3),
			    new FxReverbDelayTimes("2.4", 4),
			    new FxReverbDelayTimes("2.8", 5),
			    new FxReverbDelayTimes("3.4", 6),
			    new FxReverbDelayTimes("4.0", 7),
			    new FxReverbDelayTimes("4.8", 8),
			    new FxReverbDelayTimes("5.6", 9),
			    new FxReverbDelayTimes("6.4", 10),
			    new FxReverbDelayTimes("7.2", 11),
			    new FxReverbDelayTimes("8.0", 12),
			    new FxReverbDelayTimes("9.0", 13),
			    new FxReverbDelayTimes("10.0", 14),
			    new FxReverbDelayTimes("12.0", 15) },
		    { // Plate Bright and Plate Warm Delay Times
			    new FxReverbDelayTimes("0.4", 0),
			    new FxReverbDelayTimes("0.6", 1),
			    new FxReverbDelayTimes("0.8", 2),
			    new FxReverbDelayTimes("1.0", 3),
			    new FxReverbDelayTimes("1.2", 4),
			    new FxReverbDelayTimes("1.4", 5),
			    new FxReverbDelayTimes("1.7", 6),
			    new FxReverbDelayTimes("2.0", 7),
			    new FxReverbDelayTimes("2.5", 8),
			    new FxReverbDelayTimes("3.0", 9),
			    new FxReverbDelayTimes("3.5", 10),
			    new FxReverbDelayTimes("4.0", 11),
			    new FxReverbDelayTimes("5.0", 12),
			    new FxReverbDelayTimes("6.0", 13),
			    new FxReverbDelayTimes("7.0", 14),
			    new FxReverbDelayTimes("8.0", 15) },
		    { // Room Bright and Room Warm Delay Times
			    new FxReverbDelayTimes("0.4", 0),
			    new FxReverbDelayTimes("0.5", 1),
			    new FxReverbDelayTimes("0.6", 2),
			    new FxReverbDelayTimes("0.8", 3),
			    new FxReverbDelayTimes("1.0", 4),
			    new FxReverbDelayTimes("1.3", 5),
			    new FxReverbDelayTimes("1.6", 6),
			    new FxReverbDelayTimes("2.0", 7),
			    new FxReverbDelayTimes("2.4", 8),
			    new FxReverbDelayTimes("2.8", 9),
			    new FxReverbDelayTimes("3.2", 10),
			    new FxReverbDelayTimes("3.6", 11),
			    new FxReverbDelayTimes("4.0", 12),
			    new FxReverbDelayTimes("4.5", 13),
			    new FxReverbDelayTimes("5.0", 14),
			    new FxReverbDelayTimes("6.0", 15) }
		};

        /// <summary>
        /// Indexed directly by preset number, so entry order fixes what each number means; for
        /// example, preset 3 is "Warm Room" of type Room_warm.
        /// </summary>
        private FxReverbEffectLookup[] ReverbEffectsArray = new FxReverbEffectLookup[] {
		    new FxReverbEffectLookup("Bright Hall", eReverbTypes.Hall_bright),
		    new FxReverbEffectLookup("Warm Hall", eReverbTypes.Hall_warm),
		    new FxReverbEffectLookup("Bright Room", eReverbTypes.Room_bright),
		    new FxReverbEffectLookup("Warm Room", eReverbTypes.Room_warm),
		    new FxReverbEffectLookup("Bright Plate", eReverbTypes.Plate_bright),
		    new FxReverbEffectLookup("Warm Plate", eReverbTypes.Plate_warm) };
        #endregion

        /// <summary>
        /// Pairs a display string with the integer value that is sent to the reverb driver.
        /// </summary>
        public class FxReverbDelayTimes
        {
            public String TimeString { get; set; }
            public Int32 TimeValue { get; set; }
            //
            // Constructor
            //
            public FxReverbDelayTimes(String p_Name, Int32 p_Value)
            {
                TimeString = p_Name;
                TimeValue = p_Value;
            }

        };
        /// <summary>
        /// Pairs a preset's display name with its reverb type.
        /// </summary>
        public class FxReverbEffectLookup
        {
            public String EFX_Name { get; set; }
            public eReverbTypes EFX_Type { get; set; }
            //
            // Constructor
            //
            public FxReverbEffectLookup(String p_Name, eReverbTypes p_Type)
            {
                EFX_Name = p_Name;
                EFX_Type = p_Type;
            }

        };


        /// <summary>
        /// //Constructor 
        /// </summary>
        /// <param name="dm">The device manager</param>
        public ReverbObj(DeviceManager dm) : base(dm)
        {
            /////////////////////////////////////////////////////
            // Add State Variables 
            ReverbNameSv = new StateVarsString("Fx Reverb");
            // Dictionary.Add throws on a duplicate key, so each SV id can be registered only once
            // in each map.
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.ReverbName, ReverbNameSv);

            HS_FilterFreqSv = new StateVarsFreq(1500);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.HS_FilterFreq, HS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.HS_FilterFreq, HS_FilterFreqFunction);

            HS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.HS_FilterGain, HS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.HS_FilterGain, HS_FilterGainFunction);

            HS_FilterInSv = new StateVarsSwitch(1);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.HS_FilterIn, HS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.HS_FilterIn, HS_FilterInFunction);

            LS_FilterFreqSv = new StateVarsFreq(100);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.LS_FilterFreq, LS_FilterFreqSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.LS_FilterFreq, LS_FilterFreqFunction);

            LS_FilterGainSv = new StateVarsGain(DspDriver.Zero_dBs);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.LS_FilterGain, LS_FilterGainSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.LS_FilterGain, LS_FilterGainFunction);

            LS_FilterInSv = new StateVarsSwitch(1);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.LS_FilterIn, LS_FilterInSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.LS_FilterIn, LS_FilterInFunction);

            ReverbPreDelaySv = new StateVarsTime(DspDriver.Zero_dBs);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.ReverbPreDelay, ReverbPreDelaySv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.ReverbPreDelay, ReverbPreDelayFunction);

            FxReverbPresetNumberSv = new StateVarsSwitch(0);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.FxReverbPresetNumber, FxReverbPresetNumberSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.FxReverbPresetNumber, ReverbPresetFunction);

            FxReverbPresetNameSv = new StateVarsString("Preset Name");
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.FxReverbPresetName, FxReverbPresetNameSv);

            ReverbTimeSv = new StateVarsTime(0);
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.ReverbTime, ReverbTimeSv);
            SvFunctionMap.Add(StateVariableIDs.FxReverbSvIDs.ReverbTime, ReverbTimetFunction);

            ReverbTimeStringSv = new StateVarsString("0.0");
            SvMap.Add(StateVariableIDs.FxReverbSvIDs.ReverbTimeString, ReverbTimeStringSv);

            //
            // Finish SV Map setup
            //
            foreach (var entry in SvMap)
            {
                // Parent is set on every registered variable, including those that have no
                // handler.
                var sv = entry.Value;
                sv.Parent = this;
            }

            /////////////////////////////////////////////////////
            // Setup Drivers
            FilterReverbDriver = new FxFilterDriver();
            ReverbDriver = new FxReverbDriver();
        }

		/// <summary>
		/// This is called whenever a message targeted at this object is received.  
		/// </summary>
		/// <param name="message">The recieved message</param>
		/// <returns>Returns the destination ID (ModuleID) part of a message</returns>
		public override UInt16 EntryPointMessage(Message message)
        {
            // Starts at 0 so the catch block still has an id to log if a failure comes before the
            // message is read.
            UInt16 svID=0;

            try
            {
                // Set and get requests take the same path: decode into the state variable, then
                // run its handler or notify. Every other message type goes to the base class.
                switch (message.MessageType)
                {
                    case Message.eMsgType.SetDataRequest:
                        {
                            var dMsg = (DataMsg)message;
                            svID = dMsg.SvParamID;

                            // Handle the Stater Variable decode and update the base object structures
                            StateVars sv;
                            // An id that is not in SvMap leaves sv null. That id has no handler
                            // either, so the notify call below throws unless DecodeMessage throws
                            // first; the catch block logs it.
                            SvMap.TryGetValue((StateVariableIDs.FxReverbSvIDs)svID, out sv);

                            DecodeMessage(dMsg, sv);

                            //
                            // Run the device specific function for this SV if one is specified
                            //

                            CommandHandler commandHandler;
                            // The handler runs after DecodeMessage so that it reads the freshly
                            // decoded value.
                            SvFunctionMap.TryGetValue((StateVariableIDs.FxReverbSvIDs)svID, out commandHandler);
                            if (commandHandler != null)
                            {
                                commandHandler(svID);
                            }
                            else
                            {
                                sv.NotifySubscriber();
                            }
                        }
                        break;

                    case Message.eMsgType.GetValueRequest:
                        {
                            var getMsg = (DataMsg)message;
                            svID = getMsg.SvParamID;

                            // Handle the State Variable decode and update the base object structures
                            StateVars sv;
                            SvMap.TryGetValue((StateVariableIDs.FxReverbSvIDs)svID, out sv);

                            DecodeMessage(getMsg, sv);

                            //
                            // Run the device specific function for this SV if one is specified
                            //
                            CommandHandler commandHandler;
                            // A get request also runs the handler, which re-sends the stored value
                            // to the driver as well as notifying subscribers.
                            SvFunctionMap.TryGetValue((StateVariableIDs.FxReverbSvIDs)svID, out commandHandler);
                            if (commandHandler != null)
                            {
                                commandHandler(svID);
                            }
                            else
                            {
                                sv.NotifySubscriber();
                            }
                        }
                        break;

                    default:
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (Exception e)
            {
                // An exception from either case is logged with the SV id shown as its enum name,
                // followed by the exception text. The stack is then dumped and the exception is
                // not rethrown.
                Logger.Write(string.Format("Can't find {0} SV in this object", (StateVariableIDs.FxReverbSvIDs)svID), ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), ClassSettings.Default.ProcessName);
                BaseObject.dumpStack();
            }

            // Every path returns 0.
            return 0;
        }

        /// <summary>
        /// Stores the id on this object and gives it to both drivers. SetupReverbFilterIds runs
        /// only after the filter driver has received the id.
        /// </summary>
        public void SetupModuleID(UInt32 ModID)
        {
            ModuleID = ModID;
            FilterReverbDriver.SetModuleID(ModID);
            FilterReverbDriver.SetupReverbFilterIds();
            ReverbDriver.SetModuleID(ModID);
        }


        /// <summary>
        /// Returns null for an id that is not in SvMap, after logging.
        /// </summary>
        public override StateVars getSV(UInt16 SvNumber)
        {
            StateVars sv;
            SvMap.TryGetValue((StateVariableIDs.FxReverbSvIDs)SvNumber, out sv);
            if (sv == null)
            {
                Logger.Write(string.Format("Can't find SV "), ClassSettings.Default.ProcessName);
            }
            return sv;
        }

		#region Device Specific Functions

        /////
        // LS Filter stuff
        /////
        void LS_FilterInFunction(UInt16 SvID)
        {
            // Each filter handler sends the decoded value to the filter driver first and then
            // notifies subscribers.
            FilterReverbDriver.LS_Filter_In(LS_FilterInSv.Data);
            LS_FilterInSv.NotifySubscriber();
        }

        /////
        // Reverb Pre Delay stuff
        /////
        void ReverbPreDelayFunction(UInt16 SvId)
        {
            // Unlike the filter handlers, this one notifies subscribers before the driver receives
            // the pre-delay.
            ReverbPreDelaySv.NotifySubscriber();
            ReverbDriver.AdjustReverbPreDelay(ReverbPreDelaySv.Data);
        }

        /////
        // HS Filter stuff
        /////
        void HS_FilterInFunction(UInt16 SvID)
        {
            FilterReverbDriver.HS_Filter_In(HS_FilterInSv.Data);
            HS_FilterInSv.NotifySubscriber();
        }

        void HS_FilterFreqFunction(UInt16 SvID)
        {
            FilterReverbDriver.HS_Freq_Changed(HS_FilterFreqSv.Data);
            HS_FilterFreqSv.NotifySubscriber();
        }

        void LS_FilterFreqFunction(UInt16 SvID)
        {
            FilterReverbDriver.LS_Freq_Changed(LS_FilterFreqSv.Data);
            LS_FilterFreqSv.NotifySubscriber();
        }

        void HS_FilterGainFunction(UInt16 SvID)
        {
            FilterReverbDriver.HS_Gain_Changed(HS_FilterGainSv.Data);
            HS_FilterGainSv.NotifySubscriber();
        }

        void LS_FilterGainFunction(UInt16 SvID)
        {
            FilterReverbDriver.LS_Gain_Changed(LS_FilterGainSv.Data);
            LS_FilterGainSv.NotifySubscriber();
        }

        /////
        // Set the Default Values for this object type
        /////
        public override void OutputDefaultValuestoDSP()
        {
            // Sets preset 0 and time 7.0 directly, notifies both, then runs the shared routine.
            // Preset 0 is "Bright Hall", giving row 0, column 7: the time string becomes "4.0" and
            // 7 is sent as the effect time.
            FxReverbPresetNumberSv.Data = (byte)0;
            ReverbTimeSv.Data = 7.0f;

            FxReverbPresetNumberSv.NotifySubscriber();
            ReverbTimeSv.NotifySubscriber();

            ReverbTimetFunctionExtracted();
        }

        /// <summary>
        /// Shared by the preset and time handlers and by OutputDefaultValuestoDSP. A preset number
        /// of 6 or more skips everything, leaving the names, the time string and the driver
        /// unchanged.
        /// </summary>
        void ReverbTimetFunctionExtracted()
        {
            int index;

            if (FxReverbPresetNumberSv.Data < (byte)(ReverbPresets.End_Of_Table))
            {
                // The preset name is also copied into ReverbNameSv, so both variables report the
                // current preset.
                FxReverbPresetNameSv.Data = ReverbEffectsArray[(int)FxReverbPresetNumberSv.Data].EFX_Name;
                FxReverbPresetNameSv.NotifySubscriber();

                ReverbNameSv.Data = FxReverbPresetNameSv.Data;
                ReverbNameSv.NotifySubscriber();

                eReverbTypes ReverbType = ReverbEffectsArray[(int)FxReverbPresetNumberSv.Data].EFX_Type;

                // The warm and bright forms of a type share one row. Any type not listed falls to
                // row 0.
                switch (ReverbType)
                {
                    case (eReverbTypes.Hall_bright):
                    default:
                        index = 0;
                        break;
                    case (eReverbTypes.Hall_warm):
                        index = 0;
                        break;
                    case (eReverbTypes.Plate_bright):
                        index = 1;
                        break;
                    case (eReverbTypes.Plate_warm):
                        index = 1;
                        break;
                    case (eReverbTypes.Room_bright):
                        index = 2;
                        break;
                    case (eReverbTypes.Room_warm):
                        index = 2;
                        break;
                }

                // The second index is the reverb time truncated toward zero, so 7.0 selects column
                // 7 and 7.9 also selects column 7. Each table row holds 16 entries, indices 0 to
                // 15; a stored value of 16.0 or more keeps the column last sent to the driver.
                int column = ReverbTimeSv.Data < 16.0f ? (int)ReverbTimeSv.Data : DelayTimeValue;
                ReverbTimeStringSv.Data = ReverbDelayTimeArray[index, column].TimeString;
                ReverbTimeStringSv.NotifySubscriber();

                // Kept so that a later time of 16.0 or more reuses this column.
                DelayTimeValue = ReverbDelayTimeArray[index, column].TimeValue;
                // The driver receives effect type, then effect time, then preset number, in that
                // order.
                ReverbDriver.SetEffectType((Int16)ReverbType);
                ReverbDriver.SetEffectTime((Int16)DelayTimeValue);
                ReverbDriver.SetReverbPreset(FxReverbPresetNumberSv.Data);
            }
        }

        /////
        // Next two functions decode the Reverb Time
        /////
        void ReverbTimetFunction(UInt16 SvID)
        {
            // A time of 16.0 or more stays stored in the variable but is neither notified nor
            // applied. Any smaller value is applied by its integer part; for example, 9.5 selects
            // column 9.
            if (ReverbTimeSv.Data < 16.0f)
            {
                ReverbTimeSv.NotifySubscriber();
                ReverbTimetFunctionExtracted();
            }
        }

        /// <summary>
        /// A preset change re-applies the current time, so the time string is re-read from the new
        /// type's row. For example, at time 7.0, moving from preset 0 to preset 4 changes the
        /// string from "4.0" to "2.0".
        /// </summary>
        void ReverbPresetFunction(UInt16 SvID)
        {
            FxReverbPresetNumberSv.NotifySubscriber();
            ReverbTimetFunctionExtracted();
        }
		#endregion

		#region Interface Functions

		/// <summary>
		/// This function is called to reset all of the ResetableDefaults in the SvMap.
		/// </summary>
		public override void restoreDefaultValues()
		{
		    Console.WriteLine("RestoreDefaultValues for {0}", Name);

		    foreach (var entry in SvMap)
		    {
		        var sv = entry.Value;
		        // Only variables marked DefaultsResetable are copied from their defaults. Each one
		        // is then passed, with its key as a UInt16, to ProcessRestoreDefaultValues.
		        if (sv.DefaultsResetable)
		        {
		            sv.CopyFromDefault();
		            ProcessRestoreDefaultValues((UInt16)entry.Key, sv);
		        }
		    }

		} // End of function restoreDefaultValues


		#endregion
	} // End of Class ReverbObj

}	// End of namespace TalmeLin
