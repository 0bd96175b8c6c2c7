using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using System.Runtime.CompilerServices;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Windows.Controls;
using CDC_Globals;
using System.Dynamic;
using SharedResources;
using TalmeLin;
using Galritra;

namespace TalmeLin
{
    public partial class AudioDevice : Galritra.Objects.DeviceManager
    {
        public void SetBus_LeftMode(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                StateVars SV;

                SvMap.TryGetValue(SvID, out SV);
                StateVariableIDs.OutputChannelBusModes SVdata = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)SV).Data;

                SV.NotifySubscriber();
                ushort BusIndex = (ushort)(SvID - Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Bus1Mode);
                ushort PairBusIndex = 2;
                ushort ProcessIndex = BusIndex;

                PairBusIndex = (ushort)(BusIndex / PairBusIndex);

                if (OutputSoloCount != 0)
                {
                    MasterSoloClear(0); 
                }

                OutputChannel OP = findOpChannelObj(BusIndex);
                OP.SetBusColourFunction((ushort)SVdata);

                SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)((ushort)StateVariableIDs.AudioDeviceIDs.Bus1StereoLink + PairBusIndex), out SV);

                if (((StateVarsSwitch)SV).Data == 1)
                {
                    PairBusIndex = (ushort)((PairBusIndex * 2) + 1);
                    OutputChannel PairOP = findOpChannelObj(PairBusIndex);
                    PairOP.SetBusColourFunction((ushort)SVdata);

                    PairBusIndex = (ushort)((ushort)StateVariableIDs.AudioDeviceIDs.Bus1Mode + PairBusIndex);
                    if (((StateVarsSwitch)SV).Data == 1)
                    {
                        SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)PairBusIndex, out SV);
                        ((StateVarsSwitch)SV).SetAndNotify((byte)SVdata);
                    }
                }


                if (SVdata == Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelBusModes.Output)
                {
                    StateVars InputFeed;
                    OP.SvMap.TryGetValue(Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds.BusInputFeedSgModeL, out InputFeed);
                    SpoofSwitch SPF_SW = new SpoofSwitch(OP);
                    SPF_SW.SetServer(OP.Handle, (ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds.BusInputFeedSgModeL, Handle);
                    SPF_SW.Data = 0;
                    SPF_SW.SpoofData();
                    SPF_SW.SendSpoof();
                }

                Galritra.Objects.BaseObject IpObj;
                InputChannel IP;

                for (int BusLoop = BaseObject.MinInputChannels; BusLoop < BaseObject.MaxInputChannels; BusLoop++)
                {
                    this.ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[BusLoop], out IpObj);
                    IP = (InputChannel)IpObj;
                    IP.ProcessNewBusModes(ProcessIndex, SVdata);
                }

                PostProcessBuses = true;

                if (!BusAutoMationRecall)
                {
                    processBusModes();
                }
            }
            catch (Exception e)
            {
                Logger.Write("SetBus_LeftMode Error", "General");
                Logger.Write(e.ToString(), "General");
                BaseObject.dumpStack();
            }
        }

        public void SetBus_RightBusName(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                ushort BusIndex = (ushort)(SvID - Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Bus9Name);

                StateVars SV;
                SvMap.TryGetValue(SvID, out SV);
                if (((StateVarsString)SV).Data == null)
                {
                    ((StateVarsString)SV).Data = ((StateVarsString)SV).DefaultData;
                }
                SV.NotifySubscriber();
            }
            catch (Exception e)
            {
                Logger.Write("SetBus_RightBusName Error", "General");
                Logger.Write(e.ToString(), "General");
                BaseObject.dumpStack();
            }
        }

        public void SetBus_RightMode(Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs SvID)
        {
            try
            {
                StateVars SV;

                SvMap.TryGetValue(SvID, out SV);
                StateVariableIDs.OutputChannelBusModes SVdata = (StateVariableIDs.OutputChannelBusModes)((StateVarsSwitch)SV).Data;

                SV.NotifySubscriber();
                ushort BusIndex = (ushort)(SvID - Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs.Bus1Mode);
                ushort PairBusIndex = 2;
                ushort ProcessIndex = BusIndex;

                PairBusIndex = (ushort)(BusIndex / PairBusIndex);

                if (OutputSoloCount != 0)
                {
                    MasterSoloClear(0);
                }
                
                OutputChannel OP = findOpChannelObj(BusIndex);

                SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)((ushort)StateVariableIDs.AudioDeviceIDs.Bus1StereoLink + PairBusIndex), out SV);

                if (((StateVarsSwitch)SV).Data == 1)
                {
                    PairBusIndex = (ushort)(PairBusIndex * 2);
                    PairBusIndex = (ushort)((ushort)StateVariableIDs.AudioDeviceIDs.Bus1Mode + PairBusIndex);
                    SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)PairBusIndex, out SV);
                    ((StateVarsSwitch)SV).SetAndNotify((byte)SVdata);
                }

                OP.SetBusColourFunction((ushort)SVdata);

                if (SVdata == Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelBusModes.Output)
                {
                    StateVars InputFeed;
                    OP.SvMap.TryGetValue(Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds.BusInputFeedSgModeL, out InputFeed);
                    SpoofSwitch SPF_SW = new SpoofSwitch(OP);
                    SPF_SW.SetServer(OP.Handle, (ushort)Galritra.Objects.StateVariablesIds.StateVariableIDs.OutputChannelSvIds.BusInputFeedSgModeL, Handle);
                    SPF_SW.Data = 0;
                    SPF_SW.SpoofData();
                    SPF_SW.SendSpoof();
                }

                Galritra.Objects.BaseObject IpObj;
                InputChannel IP;

                for (int BusLoop = BaseObject.MinInputChannels; BusLoop < BaseObject.MaxInputChannels; BusLoop++)
                {
                    this.ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[BusLoop], out IpObj);
                    IP = (InputChannel)IpObj;
                    IP.ProcessNewBusModes(ProcessIndex, SVdata);
                }

                PostProcessBuses = true;

                if (!BusAutoMationRecall)
                {
                    processBusModes();
                }
            }
            catch (Exception e)
            {
                Logger.Write("SetBus_RightMode Error", "General");
                Logger.Write(e.ToString(), "General");
                BaseObject.dumpStack();
            }
        }

        private void LoadSnapShotConfirml_StatusFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars SV;
            SvMap.TryGetValue(SvID, out SV);
            StateVarsString SVs = (StateVarsString)SV;
            SV.NotifySubscriber();
        }

        private void LoadSnapShotReply_StatusFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars SV;
            SvMap.TryGetValue(SvID, out SV);
            StateVarsString SVs = (StateVarsString)SV;
            SV.NotifySubscriber();

            if (SVs.Data == "Y")
            {
                SnapshotRecallUnsafeFlag = true;
                AudioObject.UnSafeRecall = true;
                Console.WriteLine("......................... UnSafeRecall True ......................SnapshotRecallUnsafeFlag {0}", SnapshotRecallUnsafeFlag);
            }
        }

        private void NewNameFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars SV1;
            StateVars SV5;
            SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.ChannelRenameName, out SV5);
            SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.NewRenameName, out SV1);
            string interimChannelRenameName = ((StateVarsString)SV5).Data;
            string interimNewRenameName     = ((StateVarsString)SV1).Data;

            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                string s = BaseObject.SystemInputChannelNames[i];
                if (interimChannelRenameName == s)
                {
                    return;
                }
            }

            for (ushort n = (ushort)BaseObject.MaxMixChannels; n < BaseObject.MaxOutputChannels; n++)
            {
                string s = BaseObject.getSystemOutputChannelNames(n);
                if (interimChannelRenameName == s)
                {
                    StateVars SV;
                    short BusID;

                    BusID = (short)(OutputChannel.LeftChannelNameBaseSvId + (n - BaseObject.MaxMixChannels));
                 
                    
                    SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)BusID, out SV);
                    ((StateVarsString)SV).Data = interimNewRenameName;
                    SV.NotifySubscriber();
                    return;
                }
            }

            return;
        }

        private void ExtensionRackFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars SV;
            SvMap.TryGetValue(SvID, out SV);
            SV.NotifySubscriber();
            if (SvID >= StateVariableIDs.AudioDeviceIDs.InputExtensionRack0 && SvID <= StateVariableIDs.AudioDeviceIDs.InputExtensionRack7)
            {
                int RackNumber = (ushort)(SvID - Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs.InputExtensionRack0 + 0);
                LocalRackType[RackNumber] = (byte)((StateVarsSwitch)SV).Data;
                if (LocalIO_Rack != null) LocalIO_Rack.SetInputCardTitle((BaseObject.eLocal_I_O_CardType)LocalRackType[RackNumber], (ushort)RackNumber);
            }
            else if (SvID >= StateVariableIDs.AudioDeviceIDs.OutputExtensionRack0 && SvID <= StateVariableIDs.AudioDeviceIDs.OutputExtensionRack7)
            {
                int RackNumber = (ushort)(SvID - Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs.OutputExtensionRack0 + 0);
                LocalRackType[8 + RackNumber] = (byte)((StateVarsSwitch)SV).Data;
                if (LocalIO_Rack != null) LocalIO_Rack.SetOutputCardTitle((BaseObject.eLocal_I_O_CardType)LocalRackType[8 + RackNumber], (ushort)RackNumber);
            }
        }

        private void SelectedItemFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(string.Format("SelectedItemFunction"), "General");
        }

        private void AssignMentSet_StatusFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(string.Format("AssignMentSet_StatusFunction"), "General");
        }

        private void RenameChannelWndCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
        }

        private void NumberOfOutputBusesFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            if (NumberOfOutputBusesSv.Data == 0) NumberOfOutputBusesSv.Data = (byte)(BaseObject.MaxOutputChannels);
            NumberOfOutputBusesSv.NotifySubscriber();
        }

        private void WndTopDisplayFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            WndTopDisplay.NotifySubscriber();
        }

        private static void CleanSnapshots()
        {
            try
            {
                string SnapshotFolder = System.IO.Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal) });
                SnapshotFolder += "\\Galritra";
                if (System.IO.Directory.Exists(SnapshotFolder))
                {
                    try
                    {
                        System.IO.Directory.Delete(SnapshotFolder, true);
                    }
                    catch (IOException ioEx)
                    {
                        Console.WriteLine(ioEx);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void FactoryResetFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            if (BaseObject.TestShutDown())
            {
                Logger.Write("FactoryResetFunction Entered");

                Logger.Write("Cleaning Sanpshots");
                CleanSnapshots();

                string GalritraActualDirectory = System.IO.Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal)});
                GalritraActualDirectory        += "Galritra";
                string pathGalritraActualSettings = @"C:\Galritra";
                System.IO.DirectoryInfo dirInfoActualSettings = new DirectoryInfo(pathGalritraActualSettings);

                if (dirInfoActualSettings.Exists)
                foreach (System.IO.FileInfo file in dirInfoActualSettings.GetFiles())
                {
                    if (!file.Name.Contains("FaderCal"))
                    {
                        file.Delete();
                    }
                }

                if (dirInfoActualSettings.Exists)
                foreach (System.IO.DirectoryInfo subDirectory in dirInfoActualSettings.GetDirectories())
                {
                    subDirectory.Delete(true);
                }

                pathGalritraActualSettings = @"C:\GalritraUserSettings";
                if (System.IO.Directory.Exists(pathGalritraActualSettings))
                {
                    try
                    {
                        Logger.Write(string.Format("Deleting {0}...", pathGalritraActualSettings));
                        System.IO.Directory.Delete(pathGalritraActualSettings, true);
                    }
                    catch (IOException ioEx)
                    {
                        Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", System.Reflection.MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ioEx), ioEx.ToString()));
                    }
                }

                pathGalritraActualSettings = @"C:\Users\consoleuser\AppData\Local\Galritra_Holdings_LTD";
                if (System.IO.Directory.Exists(pathGalritraActualSettings))
                {
                    try
                    {
                        Logger.Write(string.Format("Deleting {0}...", pathGalritraActualSettings));
                        System.IO.Directory.Delete(pathGalritraActualSettings, true);
                    }
                    catch (IOException ioEx)
                    {
                        Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", System.Reflection.MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ioEx), ioEx.ToString()));
                    }
                }

                if (BaseObject.TestShutDown()) Process.Start("shutdown", "/s /t 0");
            }
        }

        private void RenameBusWndCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            RenameBusWndCall.NotifySubscriber();
        }

        private void VCAWndCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            VCAWndCall.NotifySubscriber();
        }

        private void NextCueRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            NextCueRemoteCall.NotifySubscriber();
        }

        private void LastCueRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            LastCueRemoteCall.NotifySubscriber();
        }

        private void UpCueRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            UpCueRemoteCall.NotifySubscriber();
        }

        private void DownCueRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            DownCueRemoteCall.NotifySubscriber();
        }

        private void UpCueGetRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            UpCueGetRemoteCall.NotifySubscriber();
        }

        private void DownCueGetRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            DownCueGetRemoteCall.NotifySubscriber();
        }

        private void CurrentCueIndexGetCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CurrentCueIndexGetCall.NotifySubscriber();
        }

        private void CueListStringRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CueListStringRemoteCall.NotifySubscriber();
        }

        private void LoadCueRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            LoadCueRemoteCall.NotifySubscriber();
        }

        private void CueRenameRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CueRenameRemoteCall.NotifySubscriber();
        }

        private void CueDeleteRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CueDeleteRemoteCall.NotifySubscriber();
        }

        private void CueAddRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CueAddRemoteCall.NotifySubscriber();
        }

        private void CueUpdateRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CueUpdateRemoteCall.NotifySubscriber();
        }

        private void CueInsertRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CueInsertRemoteCall.NotifySubscriber();
        }

        private void IsCurrentRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            IsCurrentRemoteCall.NotifySubscriber();
        }

        private void IsNextRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            IsNextRemoteCall.NotifySubscriber();
        }

        private void IsLastRemoteCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            IsLastRemoteCall.NotifySubscriber();
        }

        private void CueSelectionChangedCallFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            CueSelectionChangedCall.NotifySubscriber();
        }

        private void TotalNumberOfCuesFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            TotalNumberOfCues.NotifySubscriber();
        }

        private void BridgeClientDataFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            BridgeClientData.NotifySubscriber();
        }

        private void Start_Of_AutoMationRecall_StatusFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(string.Format("Start_Of_AutoMationRecall_StatusFunction"), "General");
            Start_Of_AutoMationRecall.NotifySubscriber();
        }

        private void End_Of_AutoMationRecalll_StatusFunction(StateVariableIDs.AudioDeviceIDs SvID)
        {
            Logger.Write(string.Format("End_Of_AutoMationRecall_StatusFunction"), "General");
            End_Of_AutoMationRecall.Data = 2;
            End_Of_AutoMationRecall.NotifySubscriber();

            if (SnapshotRecallUnsafeFlag)
            {
                SnapshotRecallUnsafeFlag = false;
                AudioObject.UnSafeRecall = false;
                Console.WriteLine("........................ UnSafeRecall False .......................SnapshotRecallUnsafeFlag {0}", SnapshotRecallUnsafeFlag);
            }
        }

        private void ProcessChannelBlockdata(StateVariableIDs.AudioDeviceIDs SvID)
        {
            if (ChannelModeBlockData.Data.Length != BaseObject.MaxProcessingChannels)
            {
                StateVarsBlock NewSV = new StateVarsBlock(new Byte[BaseObject.MaxProcessingChannels], false, false);
                Array.Copy(ChannelModeBlockData.Data, NewSV.Data, ChannelModeBlockData.Data.Length);
                ChannelModeBlockData.Data = NewSV.Data;
            }

            for (ushort i = 0; i < BaseObject.MaxInputChannels / 2; i++)
            {
                StateVariableIDs.InputChannelModes S = (StateVariableIDs.InputChannelModes)ChannelModeBlockData.Data[i];

                StateVars SV;
                SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)((ushort)StateVariableIDs.AudioDeviceIDs.InputChannelBlock0 + i), out SV);
                if (((StateVarsSwitch)SV).Data != (byte)S)
                {
                    ((StateVarsSwitch)SV).Data = (byte)S;
                    SV.NotifySubscriber();
                    SetChannelModeExtracted((StateVariableIDs.AudioDeviceIDs)((ushort)StateVariableIDs.AudioDeviceIDs.InputChannelBlock0 + i));
                }
            }
            ChannelModeBlockData.NotifySubscriber();
        }

        private void SetChannelModeBlock(StateVariableIDs.AudioDeviceIDs SvID, bool AutomationFlag)
        {
            try
            {
                ushort chanPair = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.InputChannelBlock0);
                StateVars SV;
                SvMap.TryGetValue(SvID, out SV);
                StateVariableIDs.InputChannelModes S = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)SV).Data;

                if (chanPair < BaseObject.MaxInputChannels)
                {
                    ChannelModeBlockData.Data[chanPair] = (byte)S;
                    if ( (!AutomationFlag) && (!DontSend) )
                        ChannelModeBlockData.NotifySubscriber();
                }
            }
            catch (Exception e)
            {
                Logger.Write(string.Format("Can't find object"), "General");
                Logger.Write(string.Format(e.ToString()), "General");
                BaseObject.dumpStack();
            }
        }

        public StateVariableIDs.InputChannelModes getCurrentChannelWidth(Int16 ChannelNo)
        {

            StateVariableIDs.InputChannelModes Mode = 0;

            ushort Block = (ushort)(ChannelNo >> 1);

            if (Block < BaseObject.MaxInputChannels)
            {
                Mode = (StateVariableIDs.InputChannelModes)ChannelModeBlockData.Data[Block];
            }

            return Mode;
        }

        public void setCurrentChannelWidth(Int16 ChannelNo, StateVariableIDs.InputChannelModes Mode)
        {

            ushort Block = (ushort)(ChannelNo >> 1);

            if (Block < BaseObject.MaxInputChannels)
            {
                ChannelModeBlockData.Data[Block] = (byte)Mode;
            }
        }

        private void ProcessAllChannelModes()
        {
            StateVariableIDs.AudioDeviceIDs SvID = StateVariableIDs.AudioDeviceIDs.InputChannelBlock0;

            for (int i = 0; i < BaseObject.MaxInputChannels / 2; i++)
            {
                StateVariableIDs.AudioDeviceIDs Id = SvID++;
                SetChannelModeExtracted(Id);
            }
        }

        private void SetChannelModeExtracted(StateVariableIDs.AudioDeviceIDs SvID)
        {
            ushort chanPair = (ushort)(SvID - StateVariableIDs.AudioDeviceIDs.InputChannelBlock0);
            StateVars SV;
            SvMap.TryGetValue(SvID, out SV);
            StateVariableIDs.InputChannelModes S = (StateVariableIDs.InputChannelModes)((StateVarsSwitch)SV).Data;
            SV.NotifySubscriber();

            Galritra.Objects.BaseObject IpObj;
            InputChannel IP;

            ObjectNameMap.TryGetValue(BaseObject.SystemInputChannelNames[chanPair * 2], out IpObj);
            IP = (InputChannel)IpObj;
            InputChannel NextIP = IP.PairedChannel;

            StateVars SV1;
            IP.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.LogicalBalancePan, out SV1);

            StateVars SV2;
            NextIP.SvMap.TryGetValue(StateVariableIDs.InputChannelSvIds.LogicalBalancePan, out SV2);

            switch (S)
            {
                case Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelModes.DualMonoChannel:
                    if (IP.ChangeChannelMode(StateVariableIDs.InputChannelModes.DualMonoChannel))
                        if (TalkBackChannelArray[0] == IP) TalkBackChannelArray[0] = null;
                    if (NextIP.ChangeChannelMode(StateVariableIDs.InputChannelModes.DualMonoChannel))
                        if (TalkBackChannelArray[1] == NextIP) TalkBackChannelArray[1] = null;
                    break;

                case Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelModes.CopyMonoChannel:
                    InputModeCopy = new FrameSelectObj(MyDeviceManager, IP, true, FrameSelectObj.FrameType.Copy);

                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.EQSection);
                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.InputDynamics);
                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.Faders);
                    if (IP.ChangeChannelMode(StateVariableIDs.InputChannelModes.CopyMonoChannelLeft))
                        if (TalkBackChannelArray[0] == IP) TalkBackChannelArray[0] = null;
                    if (NextIP.ChangeChannelMode(StateVariableIDs.InputChannelModes.CopyMonoChannelRight))
                        if (TalkBackChannelArray[1] == NextIP) TalkBackChannelArray[1] = null;
                    break;

                case Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelModes.StereoChannel:
                    InputModeCopy = new FrameSelectObj(MyDeviceManager, IP, true, FrameSelectObj.FrameType.Copy);

                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.EQSection);
                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.InputDynamics);
                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.FakeBusses);
                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.Faders);
                    InputModeCopy.PasteSpecific(NextIP, true, InputModeCopy.PanSection);
                    if (IP.ChangeChannelMode(StateVariableIDs.InputChannelModes.StereoChannelLeft))
                        if (TalkBackChannelArray[0] == IP) TalkBackChannelArray[0] = null;
                    if (NextIP.ChangeChannelMode(StateVariableIDs.InputChannelModes.StereoChannelRight))
                        if (TalkBackChannelArray[1] == NextIP) TalkBackChannelArray[1] = null;
                    break;


                case Galritra.Objects.StateVariablesIds.StateVariableIDs.InputChannelModes.TalkBack:
                    Console.WriteLine("StateVariableIDs.InputChannelModes.TalkBack");
                    IP.ChangeChannelMode(StateVariableIDs.InputChannelModes.TalkBackLeft);
                    NextIP.ChangeChannelMode(StateVariableIDs.InputChannelModes.TalkBackRight);
                    TalkBackChannelArray[0] = IP;
                    TalkBackChannelArray[1] = NextIP;
                    break;
            }
        }
    }
}
