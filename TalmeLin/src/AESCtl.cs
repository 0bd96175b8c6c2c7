/*
 * Holds the sample-rate and clock-source settings of four AES ports as byte state variables and
 * pushes changes to per-port AESDrv driver objects. The constructor creates one driver per port
 * and registers each of the eight state variables in three lookups: SvMap for the value,
 * SvFunctionMap for the update handler, and DriverObjMap for the port driver. EntryPointMessage
 * decodes an incoming update into the state variable that getSV finds, then runs its handler. The
 * handler merges in the paired setting, calls UpdateStatus on the driver and notifies subscribers.
 * Subscription requests attach a subscriber to a state variable, and other message types go to the
 * base class.
 */
using Galritra;
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using Galritra.Messages;
using GalritraDataLib;
using GalritraClassLib;
using SharedResources;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
using static Galritra.Globals;
using Color = System.Windows.Media.Color;
using static Galritra.Messages.Message;

namespace TalmeLin
{
    public class AESCtl : AudioObject
    {
        /// <summary>
        /// Sizes the driver array; the ports are passed to AESDrv as numbers 1 to 4.
        /// </summary>
        const int NO_OF_AES_PORTS = 4;
        
        StateVarsByte AES_Port1_SampleRate_Sv;
        StateVarsByte AES_Port2_SampleRate_Sv;
        StateVarsByte AES_Port3_SampleRate_Sv;
        StateVarsByte AES_Port4_SampleRate_Sv;

        StateVarsByte AES_Port1_ClockSource_Sv;
        StateVarsByte AES_Port2_ClockSource_Sv;
        StateVarsByte AES_Port3_ClockSource_Sv;
        StateVarsByte AES_Port4_ClockSource_Sv;

        /// <summary>
        /// SvMap, SvFunctionMap and DriverObjMap are filled side by side in the constructor, so an
        /// ID registered there appears in all three.
        /// </summary>
        public Dictionary<AESControlIDs, StateVars> SvMap = new Dictionary<AESControlIDs, StateVars>();
        public Dictionary<AESControlIDs, AESDrv> DriverObjMap = new Dictionary<AESControlIDs, AESDrv>();

		// define a Delegate to point to the functions to call from the command
		public delegate void CommandHandler(UInt16 SvID);
        /// <summary>
        /// Keyed by the raw UInt16 value of the control ID, so EntryPointMessage can look up the
        /// message's parameter ID without casting it.
        /// </summary>
        public Dictionary<UInt16, CommandHandler> SvFunctionMap = new Dictionary<UInt16, CommandHandler>();

        /// <summary>
        /// Builds the drivers and all map entries; any SystemException stops registration and is
        /// reported rather than thrown.
        /// </summary>
        public AESCtl(DeviceManager dm) : base(dm)
        {
            MyDeviceManager = dm;
            try
            {    
                // Device[n] serves port n+1 and is shared by that port's sample-rate and
                // clock-source entries, so both settings of one port reach the same driver object.
                AESDrv[] Device = new AESDrv[NO_OF_AES_PORTS];          
                for (int cards = 0; cards < NO_OF_AES_PORTS; cards++)
                {
                    Device[cards] = new AESDrv(MyDeviceManager, 0, cards + 1);
                }
                #region State variables
                {
                    // Each state variable starts at 0 until the first update message arrives.
                    AES_Port1_SampleRate_Sv = new StateVarsByte(0, false);
                    SvMap.Add(AESControlIDs.AES1_SampleRate, AES_Port1_SampleRate_Sv);
                    SvFunctionMap.Add((UInt16)AESControlIDs.AES1_SampleRate, UpdateAESBoardSampleRate);
                    DriverObjMap.Add(AESControlIDs.AES1_SampleRate, Device[0]);
                }
                {
                    AES_Port2_SampleRate_Sv = new StateVarsByte(0, false);
                    SvMap.Add(AESControlIDs.AES2_SampleRate, AES_Port2_SampleRate_Sv);
                    SvFunctionMap.Add((UInt16)AESControlIDs.AES2_SampleRate, UpdateAESBoardSampleRate);
                    DriverObjMap.Add(AESControlIDs.AES2_SampleRate, Device[1]);
                }
                {   
                    AES_Port3_SampleRate_Sv = new StateVarsByte(0, false);
                    SvMap.Add(AESControlIDs.AES3_SampleRate, AES_Port3_SampleRate_Sv);
                    SvFunctionMap.Add((UInt16)AESControlIDs.AES3_SampleRate, UpdateAESBoardSampleRate);
                    DriverObjMap.Add(AESControlIDs.AES3_SampleRate, Device[2]);
                }     
                {
                    AES_Port4_SampleRate_Sv = new StateVarsByte(0, false);
                    SvMap.Add(AESControlIDs.AES4_SampleRate, AES_Port4_SampleRate_Sv);
                    SvFunctionMap.Add((UInt16)AESControlIDs.AES4_SampleRate, UpdateAESBoardSampleRate);
                    DriverObjMap.Add(AESControlIDs.AES4_SampleRate, Device[3]);
                }
                {
                    // The clock-source blocks repeat the sample-rate pattern but register
                    // UpdateAESBoardClockSource as the handler.
                    AES_Port1_ClockSource_Sv = new StateVarsByte(0, false);
                    SvMap.Add(AESControlIDs.AES1_ClocSource, AES_Port1_ClockSource_Sv);
                    SvFunctionMap.Add((UInt16)AESControlIDs.AES1_ClocSource, UpdateAESBoardClockSource);
                    DriverObjMap.Add(AESControlIDs.AES1_ClocSource, Device[0]);
                }
                {
                        AES_Port2_ClockSource_Sv = new StateVarsByte(0, false);
                        SvMap.Add(AESControlIDs.AES2_ClockSource, AES_Port2_ClockSource_Sv);
                        SvFunctionMap.Add((UInt16)AESControlIDs.AES2_ClockSource, UpdateAESBoardClockSource);
                        DriverObjMap.Add(AESControlIDs.AES2_ClockSource, Device[1]);
                }
                {
                        AES_Port3_ClockSource_Sv = new StateVarsByte(0, false);
                        SvMap.Add(AESControlIDs.AES3_ClockSource, AES_Port3_ClockSource_Sv);
                        SvFunctionMap.Add((UInt16)AESControlIDs.AES3_ClockSource, UpdateAESBoardClockSource);
                        DriverObjMap.Add(AESControlIDs.AES3_ClockSource, Device[2]);
                }
                {
                        AES_Port4_ClockSource_Sv = new StateVarsByte(0, false);
                        SvMap.Add(AESControlIDs.AES4_ClockSource, AES_Port4_ClockSource_Sv);
                        SvFunctionMap.Add((UInt16)AESControlIDs.AES4_ClockSource, UpdateAESBoardClockSource);
                        DriverObjMap.Add(AESControlIDs.AES4_ClockSource, Device[3]);
                }

                foreach(var pair in SvMap)
                {
                        StateVars temp = pair.Value;
                        // Sets each state variable's Parent to this control object.
                        temp.Parent = this;

                        Type actualType = temp.GetType();
                }
                #endregion
            }
            catch (SystemException e)
            {
                // If a step fails, for example Add meeting a duplicate key, the maps keep only the
                // entries made before it and the object is still constructed.
                ReportMsgError(e);
            }
        }

        /// <summary>
        /// Returns 0 in every case, including after a logged exception.
        /// </summary>
        public override UInt16 EntryPointMessage(Message message)
        {
            UInt16 SvNumber = 0;
            try
            {
                #region ~~~~~~~~ handle messages specific to subclasses ~~~~~~~~~
                switch (message.MessageType)
                {
                    case (Message.eMsgType.SV_UpdateMsg):
                        {
							#region Received an update message
							DataMsg dataMsg = (DataMsg)message;
							SvNumber = dataMsg.SvParamID;

							StateVars pSV = getSV(SvNumber);

							// The new value is decoded into the state variable before the handler
							// runs, so the handler reads the updated Data.
							DecodeMessage(dataMsg, pSV);

							CommandHandler handler;
							// TryGetValue leaves handler null for an unregistered ID, which falls
							// through to a plain subscriber notification.
							SvFunctionMap.TryGetValue(SvNumber, out handler);
							if (handler != null)
							{   
								handler.Invoke(SvNumber);
							}
							else
							{   
								pSV.NotifySubscriber();
							}
							break;
							#endregion
						}
						#region cases FILE_XFER_OPEN_REQ & FILE_XFER_CLOSE_REQ
						// File transfer requests are accepted and ignored.
						case eMsgType.FILE_XFER_OPEN_REQ:
						case eMsgType.FILE_XFER_CLOSE_REQ:
						{
							break;
						}
                        #endregion

                        #region case SUBSCRIBE_REQ
                        case eMsgType.SUBSCRIBE_REQ:
                        {
                            AudioSubscriptionMsg subMsg = (AudioSubscriptionMsg)message;
                            // The subscriber's state-variable ID is cast through AudioDeviceIDs
                            // and back to UInt16 to become the getSV lookup key.
                            var audioDevice = (UInt16)(AudioDeviceIDs)subMsg.AudioSubscriberSvID;

                            StateVars sv = getSV(audioDevice);
                            sv.SubscribeTo(subMsg.SurfaceSubscriberSvID, subMsg.SurfaceSubscriberHandle
                                                , subMsg.SourceServerID, true);
                            break;
                        }
                        #endregion
                        #region default
                        default:
                        {
                            // The base class handles all remaining message types; its return value
                            // is discarded.
                            base.EntryPointMessage(message);
                            break;
                        }
                        #endregion
                    }
                #endregion
                }
                catch (Exception ex)
                {
                    Logger.Write($"Unexpected exception in method: '{MethodBase.GetCurrentMethod().Name}', Line: {ExceptionHelper.GetExceptionLine(ex)}, message: '{ex}'.");
                    dumpStack();
                }
                return 0;
        }

        /// <summary>
        /// Applies a new sample rate to a port. Example: for the ID of a port's sample rate, the
        /// driver registered under that ID receives the rate, while the clock source is read from
        /// the driver registered under SvID + 4. Both bytes are then set before UpdateStatus(SvID)
        /// runs.
        /// </summary>
        private void UpdateAESBoardSampleRate(UInt16 SvID)
        {
            try
            {
                StateVarsByte pSVSrc = (getSV(SvID) as StateVarsByte);

                AESDrv pSrcDrv;
                // The (byte) cast keeps only the low 8 bits of SvID before the enum lookup, so
                // 0x0102 looks up the same entry as 0x02.
                DriverObjMap.TryGetValue((AESControlIDs)(byte)SvID, out pSrcDrv);
                
                AESDrv pClkSrcDrv;
                DriverObjMap.TryGetValue((AESControlIDs)(byte)(SvID + 4), out pClkSrcDrv);
                
                // The clock source is copied first so the driver holds both current settings when
                // UpdateStatus is called.
                pSrcDrv.ClockSourceByte = pClkSrcDrv.ClockSourceByte;
                // Convert.ToByte throws an OverflowException for values outside 0 to 255; the
                // catch below logs it, and subscribers are not notified.
                pSrcDrv.SampleRateByte = Convert.ToByte(pSVSrc.Data);
                pSrcDrv.UpdateStatus(SvID);
                pSVSrc.NotifySubscriber();
            }
            catch (Exception ex)
            {
                Logger.Write($"Unexpected exception in method: '{MethodBase.GetCurrentMethod().Name}', Line: {ExceptionHelper.GetExceptionLine(ex)}, message: '{ex}'.");
                dumpStack();
            }
        }

        /// <summary>
        /// Mirror of UpdateAESBoardSampleRate: the clock source goes to the driver under SvID, and
        /// the sample rate is copied from the driver registered under SvID - 4 before
        /// UpdateStatus(SvID) is called.
        /// </summary>
        private void UpdateAESBoardClockSource(UInt16 SvID)
        {
            try
            {
                StateVarsByte pSVSrc = (getSV(SvID) as StateVarsByte);

                AESDrv pClkSrcDrv;
                DriverObjMap.TryGetValue((AESControlIDs)(byte)SvID, out pClkSrcDrv);

                AESDrv pSrcDrv;
                DriverObjMap.TryGetValue((AESControlIDs)(byte)(SvID - 4), out pSrcDrv);
                
                // The sample rate is copied before the new clock source is written, so the driver
                // call sees both settings together.
                pClkSrcDrv.SampleRateByte = pSrcDrv.SampleRateByte;
                pClkSrcDrv.ClockSourceByte = Convert.ToByte(pSVSrc.Data);
                pClkSrcDrv.UpdateStatus(SvID);
                pSVSrc.NotifySubscriber();
            }
            catch (Exception ex)
            {
                Logger.Write($"Unexpected exception in method: '{MethodBase.GetCurrentMethod().Name}', Line: {ExceptionHelper.GetExceptionLine(ex)}, message: '{ex}'.");
                dumpStack();
            }
        }

        /// <summary>
        /// Returns null when the low byte of SvNumber matches no registered control ID, since
        /// TryGetValue leaves pSV at its default.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars pSV = null;

            SvMap.TryGetValue((AESControlIDs)(byte)SvNumber, out pSV);

            return pSV;
        }
    }
}
