/*
 * Holds a console's user options as byte, string, gain and block state variables, exposes them
 * through the owning AudioDevice's id maps, and keeps them mirrored in an XML file that has one
 * root element and one Data attribute per option. addSvToMap registers the variables and
 * addUserOptionsSvToFunctionMap registers one handler per id. Most handlers read the value already
 * held in their state variable, apply it to channels, buses, VCAs or surfaces where a setter does
 * that, save it with UpdateSingleUserOption and notify subscribers. UpdateAllUserOptions goes the
 * other way: it loads every element from the file back into the state variables and sends spoofed
 * updates for several of them. When the file is missing or unreadable, or a step throws,
 * WriteUserOptionFile rewrites the whole file from current values. Every save is also copied into
 * the current project through SaveFileToCurrentProject.
 */
using Galritra.Objects;
using static Galritra.Objects.StateVariablesIds;
using GalritraDataLib;
using CDC_Globals;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace TalmeLin
{
    /// <summary>
    /// Owned by one AudioDevice, whose SvMap, ObjectNameMap, channel arrays and controllers it
    /// reads and drives. The device is set once in the constructor, and every method assumes that
    /// the device and its maps are already populated.
    /// </summary>
    public class AudioUserOptions
    {
        private const string STR_GalritraUserSettings = "GalritraUserSettings";
        /// <summary>
        /// Name of the root element written by WriteUserOptionFile and WriteDefaultUserOptions.
        /// Readers only walk doc.Root and never check this name.
        /// </summary>
        private const string STR_UserOptions = "UserOptions";
        private const string STR_SVid = "SVid";
        /// <summary>
        /// Attribute holding each option's value; every element is read and written through it. If
        /// an element lacks it, the Attribute(...).Value access throws and the caller falls into
        /// its rewrite path.
        /// </summary>
        private const string STR_Data = "Data";

        /// <summary>
        /// Both paths are built in the constructor. The settings folder sits at the root of the
        /// drive that holds the system directory, and the XML file inside it is what
        /// ReadExistingUserOptionsFile, UpdateSingleUserOption and both writers use.
        /// </summary>
        private string                  _UserOptionsFolderPath = null;
        private string                  _UserOptionsFullFileName = null;
        private AudioDevice             MyAudioDevice;

        /// <summary>
        /// These three properties read and write the switch data directly, with no NotifySubscriber
        /// call and no file save. Use the registered handlers when subscribers and the XML file
        /// must follow the change.
        /// </summary>
        public  byte                    UserOption_BusHightLights            { get { return UserOption_BusHightLightsSv.Data; }   set { UserOption_BusHightLightsSv.Data = value;            }  }
        public  byte                    UserOption_FocusHightLights          { get { return UserOption_FocusHightLightsSv.Data; }   set { UserOption_FocusHightLightsSv.Data = value;            }  }
        public  byte                    UserOption_BusFocus_On_and_Up        { get { return UserOption_BusFocus_On_and_UpSv.Data; }  set { UserOption_BusFocus_On_and_UpSv.Data = value;             }  }

        #region User option storage objects
        /// <summary>
        /// Each switch holds one byte option value. The same instances go into the device map in
        /// addSvToMap and are read by the getters, handlers and WriteUserOptionFile, so a value set
        /// through the map is the one that gets applied and saved. The setters below treat any
        /// nonzero value as on.
        /// </summary>
        StateVarsSwitch UpdateProjectSettingsSv                 = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_AutoMuteVCASv                = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_AutoOnVCASv                  = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeFaderVCASv	        = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeMuteVCASv	        = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeIO_PatchingInSv    = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeIO_PatchingOutSv	= new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeOutputsSv          = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeChannelModesSv	    = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeBusModesSv	        = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeHeadAmpSv	        = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_RecallSafeBrightnessSv	    = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_BusHightLightsSv             = new StateVarsSwitch(1, false, false);  
        StateVarsSwitch UserOption_FocusHightLightsSv           = new StateVarsSwitch(1, false, false);  
        StateVarsSwitch UserOption_BusFocus_On_and_UpSv         = new StateVarsSwitch(1, false, false);  
        StateVarsSwitch UserOption_MonitorFollowSv              = new StateVarsSwitch(1, false, false);  
        StateVarsSwitch UserOption_SurfaceLinkSv                = new StateVarsSwitch(0, false, false);  
        StateVarsSwitch UserOption_VcaPopOut_RightOnScreenSv    = new StateVarsSwitch(0, false, false);
        StateVarsSwitch UserOption_AutoSaveSv                   = new StateVarsSwitch(0, false, false);
        StateVarsSwitch UserOption_Monitor_Solo_selectSv        = new StateVarsSwitch(0, false, false);
        StateVarsSwitch UserOption_OSC_FreqSv                   = new StateVarsSwitch(0, false, false);
        StateVarsSwitch UserOption_VCAColourSv                  = new StateVarsSwitch(0, false, false);
        StateVarsSwitch UserOption_FaderDisplaySv               = new StateVarsSwitch(0, false, false);
        #endregion

        public AudioUserOptions(AudioDevice p) 
        {
            MyAudioDevice = p;

            // The folder is taken from the root of the system directory rather than a fixed
            // letter. For a system directory of C:\Windows\System32, Root.Name is C:\ and the
            // folder becomes that root combined with EcoProp.GalritraUserSettings.
            var rootDrive = new DirectoryInfo(Environment.SystemDirectory);
            _UserOptionsFolderPath = Path.Combine(rootDrive.Root.Name, EcoProp.GalritraUserSettings); //"C:\\GalritraUserSettings";
            // Creating the folder here lets later doc.Save calls succeed on first start. The file
            // itself is not created until a read finds it missing.
            if (!Directory.Exists(_UserOptionsFolderPath)) { Directory.CreateDirectory(_UserOptionsFolderPath); }

            // The file name is fixed, so every reader and writer in this class works on the same
            // UserOptions.xml inside that folder.
            _UserOptionsFullFileName = Path.Combine(_UserOptionsFolderPath, "UserOptions.xml");
        }

        /// <summary>
        /// Assigns by indexer, so registering twice replaces the handlers instead of throwing,
        /// unlike the Add calls in addSvToMap. Each handler receives the id it was called for and
        /// reads the value from its own state variable, so the map entry must already hold the new
        /// value when the device dispatches it.
        /// </summary>
        public void addUserOptionsSvToFunctionMap(Dictionary<StateVariableIDs.AudioDeviceIDs, AudioDevice.CommandHandler> SvFunctionMap) 
        {
            // Converting the enum to UInt16 and casting it back yields the same id; the key is
            // unchanged by the round trip.
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UpdateProjectSettings)]        = UpdateProjectSettings;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeFaderVCA)]    = ProcessVcaFaderSafeOption;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeMuteVCA)]     = ProcessVcaMuteSafeOption;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_AutoMuteVCA)]           = ProcessVcaAutoMuteOption;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_AutoOnVCA)]             = ProcessVcaAutoOnOption;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingIn)]	= ProcessRecallSafeIO_PatchingIn;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingOut)]	= ProcessRecallSafeIO_PatchingOut;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeOutputs)]         = ProcessRecallSafeOutputs;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeChannelModes)]	= ProcessRecallSafeChannelModes;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBusModes)]	    = ProcessRecallSafeBusModes;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeHeadAmp)]	    = ProcessRecallSafeHeadAmp;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBrightness)]	    = ProcessRecallSafeBrightness;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_BusHightLights)]		    = ProcessUserOption_BusHightlights;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_FocusHightLights)]		    = ProcessUserOption_FocusHightlights;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_BusFocus_On_and_Up)]		= ProcessUserOption_BusFocus_On_and_Up;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_MonitorFollow)]		        = ProcessUserOption_MonitorFollow;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_SurfaceLink)]		        = ProcessUserOption_SurfaceLink;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_VcaPopOut_RightOnScreen)]   = ProcessUserOption_UserOption_VcaPopOut_RightOnScreen;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_AutoSave)]                  = ProcessUserOption_AutoSave;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_MonitorSolo)]               = ProcessUserOption_UserOption_Monitor_Solo_select;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_OSC_Frequency)]             = ProcessUserOption_OSC_Freq;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_VcaColour)]                 = ProcessUserOption_VCAColours;
            SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16     (StateVariableIDs.AudioDeviceIDs.UserOption_FaderDisplay)]              = ProcessUserOption_FaderDisplay;

            // Mute group ids are contiguous from UserOption_MuteGroup_01. With a MaxUserButtons of
            // 4, the ids 01+0 through 01+3 all route to ProcessUserOption_MuteGroups, which looks
            // the string up again by the id it is given.
            for (int i = 0; i < BaseObject.MaxUserButtons; i++)
            {
                SvFunctionMap[(StateVariableIDs.AudioDeviceIDs)(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + (ushort)i)] = ProcessUserOption_MuteGroups;
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so each id may be registered only once per map; a second call with
        /// the same map throws ArgumentException. Only the switch options and the mute group
        /// strings are added here. The timing, LED intensity and monitor-controlled block entries
        /// that other methods in this class read from MyAudioDevice.SvMap are not added by this
        /// method.
        /// </summary>
        public void addSvToMap(Dictionary<StateVariableIDs.AudioDeviceIDs, StateVars> MapforSV)
        {
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UpdateProjectSettings, UpdateProjectSettingsSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_AutoMuteVCA, UserOption_AutoMuteVCASv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_AutoOnVCA, UserOption_AutoOnVCASv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeFaderVCA, UserOption_RecallSafeFaderVCASv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeMuteVCA, UserOption_RecallSafeMuteVCASv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingIn, UserOption_RecallSafeIO_PatchingInSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingOut, UserOption_RecallSafeIO_PatchingOutSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeOutputs, UserOption_RecallSafeOutputsSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeChannelModes, UserOption_RecallSafeChannelModesSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBusModes, UserOption_RecallSafeBusModesSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeHeadAmp, UserOption_RecallSafeHeadAmpSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBrightness, UserOption_RecallSafeBrightnessSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_BusHightLights, UserOption_BusHightLightsSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_FocusHightLights, UserOption_FocusHightLightsSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_BusFocus_On_and_Up, UserOption_BusFocus_On_and_UpSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_MonitorFollow, UserOption_MonitorFollowSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_SurfaceLink, UserOption_SurfaceLinkSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_OSC_Frequency, UserOption_OSC_FreqSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_VcaColour, UserOption_VCAColourSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_FaderDisplay, UserOption_FaderDisplaySv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_VcaPopOut_RightOnScreen, UserOption_VcaPopOut_RightOnScreenSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_AutoSave, UserOption_AutoSaveSv);
            MapforSV.Add((StateVariableIDs.AudioDeviceIDs)StateVariableIDs.AudioDeviceIDs.UserOption_MonitorSolo, UserOption_Monitor_Solo_selectSv);

            // The console type chooses the default mute group strings: RSCL takes them from
            // DefaultStartupCDC5 and any other type from DefaultStartup. Both tables are indexed
            // by button number, so each needs at least MaxUserButtons entries.
            if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.RSCL)
            {
                for (int i = 0; i < BaseObject.MaxUserButtons; i++)
                {
                    // These string variables are created here and held only by the map. Later code
                    // reaches them through SvMap lookups by id, not through fields.
                    StateVarsString sv = new StateVarsString(UserOptionDataObj.DefaultStartupCDC5[i], false, false);
                    ushort myidu = (ushort)(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + (ushort)i);
                    MapforSV.Add((StateVariableIDs.AudioDeviceIDs)myidu, sv);
                }
            }
            else
            {
                for (int i = 0; i < BaseObject.MaxUserButtons; i++)
                {
                    StateVarsString sv = new StateVarsString(UserOptionDataObj.DefaultStartup[i], false, false);
                    ushort myidu = (ushort)(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + (ushort)i);
                    MapforSV.Add((StateVariableIDs.AudioDeviceIDs)myidu, sv);
                }
            }
        }

        /// <summary>
        /// The auto mute and auto on VCA handlers only notify and save; they apply nothing to the
        /// VCA controller themselves.
        /// </summary>
        private void ProcessVcaAutoMuteOption(StateVariableIDs.AudioDeviceIDs ISID)
        {
            UserOption_AutoMuteVCASv.NotifySubscriber();    // Notify Subscribers for change
            UpdateSingleUserOption((ushort)ISID, UserOption_AutoMuteVCASv.Data, false);
        }

        private void ProcessVcaAutoOnOption(StateVariableIDs.AudioDeviceIDs SvID)
        {
            UserOption_AutoOnVCASv.NotifySubscriber(); // Notify subscribers.
            UpdateSingleUserOption((ushort)SvID, UserOption_AutoOnVCASv.Data, false);
        }

        /// <summary>
        /// Same effect as SetUserOption_RecallSafeFaderVCA further down: store the byte, notify,
        /// then pass it as a bool to the VCA controller, where any nonzero byte such as 2 counts as
        /// true. The registered handler calls the VCA-cased variant.
        /// </summary>
        public void SetUserOption_RecallSafeFaderVca(byte option)
        {
            UserOption_RecallSafeFaderVCASv.Data = option;
            UserOption_RecallSafeFaderVCASv.NotifySubscriber();

            if(option != 0)
                MyAudioDevice.VcaCotrollerObj.ProcessVcaFaderSafe(true);
            else
                MyAudioDevice.VcaCotrollerObj.ProcessVcaFaderSafe(false);
        }
        /// <summary>
        /// Mute counterpart of the method above, with the same store, notify and apply order and
        /// the same nonzero-means-true rule.
        /// </summary>
        public void SetUserOption_RecallSafeMuteVca(byte option)
        {
            UserOption_RecallSafeMuteVCASv.Data = option;
            UserOption_RecallSafeMuteVCASv.NotifySubscriber();

            if(option != 0)
                MyAudioDevice.VcaCotrollerObj.ProcessVcaMuteSafe(true);
            else
                MyAudioDevice.VcaCotrollerObj.ProcessVcaMuteSafe(false);
        }

        public byte getUserOption_AutoMuteVCA()             { return UserOption_AutoMuteVCASv.Data; }
        public byte getUserOption_AutoONVCA()               { return UserOption_AutoOnVCASv.Data; }
        /// <summary>
        /// Setting through here notifies but does not write the XML file. Only the registered
        /// handler ProcessVcaAutoMuteOption saves.
        /// </summary>
        public void setUserOption_AutoMuteVCA(byte option)  { UserOption_AutoMuteVCASv.Data = option;  UserOption_AutoMuteVCASv.NotifySubscriber(); }

        /// <summary>
        /// Subscribers are notified here and again inside SetUserOption_RecallSafeFaderVCA, which
        /// rewrites Data with its own value before applying it to the VCA controller. The file is
        /// saved last, so an exception from the controller call leaves the file unchanged.
        /// </summary>
        private void ProcessVcaFaderSafeOption(StateVariableIDs.AudioDeviceIDs ISID)
        {
            UserOption_RecallSafeFaderVCASv.NotifySubscriber();    // Notify Subscribers for change
            SetUserOption_RecallSafeFaderVCA(UserOption_RecallSafeFaderVCASv.Data);
            UpdateSingleUserOption((ushort)ISID, UserOption_RecallSafeFaderVCASv.Data, false);
        }

        /// <summary>
        /// Mirrors the fader handler: notify, re-store and apply to the VCA mute safe, then save.
        /// Subscribers therefore see two notifications per change.
        /// </summary>
        private void ProcessVcaMuteSafeOption(StateVariableIDs.AudioDeviceIDs ISID)
        {
            UserOption_RecallSafeMuteVCASv.NotifySubscriber();    // Notify Subscribers for change
            SetUserOption_RecallSafeMuteVCA(UserOption_RecallSafeMuteVCASv.Data);
            UpdateSingleUserOption((ushort)ISID, UserOption_RecallSafeMuteVCASv.Data, false);
        }

        /// <summary>
        /// Applies the fader safe option to the VCA controller through ProcessVcaFaderSafe. A zero
        /// byte turns it off and any other value turns it on.
        /// </summary>
        public void SetUserOption_RecallSafeFaderVCA(byte option)
        {
            UserOption_RecallSafeFaderVCASv.Data = option;
            UserOption_RecallSafeFaderVCASv.NotifySubscriber();

            if (option != 0)
                MyAudioDevice.VcaCotrollerObj.ProcessVcaFaderSafe(true);
            else
                MyAudioDevice.VcaCotrollerObj.ProcessVcaFaderSafe(false);
        }
        public void SetUserOption_RecallSafeMuteVCA(byte option)
        {
            UserOption_RecallSafeMuteVCASv.Data = option;
            UserOption_RecallSafeMuteVCASv.NotifySubscriber();

            if (option != 0)
                MyAudioDevice.VcaCotrollerObj.ProcessVcaMuteSafe(true);
            else
                MyAudioDevice.VcaCotrollerObj.ProcessVcaMuteSafe(false);
        }

        public byte getUserOption_RecallSafeFaderVCA()  { return UserOption_RecallSafeFaderVCASv.Data; }
        public byte getUserOption_RecallSafeMuteVCA()   { return UserOption_RecallSafeMuteVCASv.Data; }

        /// <summary>
        /// Ignores the id it is registered with and asks the device to re-apply its safe recall
        /// options with false. It neither reads nor saves any user option.
        /// </summary>
        public void UpdateProjectSettings(StateVariableIDs.AudioDeviceIDs ISID)
        {
            MyAudioDevice.SafeRecallOptions(false);
        }

        /// <summary>
        /// The getters return the byte currently in each switch, which may be any value from 0 to
        /// 255. The handlers pass these straight to the setters and to UpdateSingleUserOption.
        /// </summary>
        public byte getUserOption_RecallSafeIOInput()       { return UserOption_RecallSafeIO_PatchingInSv.Data; }
        public byte getUserOption_RecallSafeIOOutput()      { return UserOption_RecallSafeIO_PatchingOutSv.Data; }
        public byte getUserOption_RecallSafeOutput()        { return UserOption_RecallSafeOutputsSv.Data; }
        public byte getUserOption_RecallSafeChannelMode()   { return UserOption_RecallSafeChannelModesSv.Data; }
        public byte getUserOption_OSC_Freq()                { return UserOption_OSC_FreqSv.Data; }
        public byte getUserOption_RecallSafeBusMode()       { return UserOption_RecallSafeBusModesSv.Data; }
        public byte getUserOption_RecallSafeChannelHeadAmp(){ return UserOption_RecallSafeHeadAmpSv.Data; }
        public byte getUserOption_RecallSafeBrightness()    { return UserOption_RecallSafeBrightnessSv.Data; }
        public byte getUserOption_BusHightlights()          { return UserOption_BusHightLightsSv.Data; }
        public byte getUserOption_FocusHightlights()        { return UserOption_FocusHightLightsSv.Data; }
        public byte getUserOption_BusFocus_On_and_Up()      { return UserOption_BusFocus_On_and_UpSv.Data; }
        public byte getUserOption_MonitorFollow()           { return UserOption_MonitorFollowSv.Data; }
        public byte getUserOption_SurfaceLink()             { return UserOption_SurfaceLinkSv.Data; }
        public byte getUserOption_UserOption_VcaPopOut_RightOnScreen() { return UserOption_VcaPopOut_RightOnScreenSv.Data; }
        public byte getUserOption_UserOption_AutoSave()     { return UserOption_AutoSaveSv.Data; }
        public byte getUserOption_UserOption_Monitor_Solo_select()     { return UserOption_Monitor_Solo_selectSv.Data; }
        public byte getUserOption_VCAColour()               { return UserOption_VCAColourSv.Data; }
        public byte getUserOption_FaderDisplay()            { return UserOption_FaderDisplaySv.Data; }

        /// <summary>
        /// Stores and notifies, then sets patching safe on every input channel. An empty
        /// InputChannelArray only leaves the stored value changed.
        /// </summary>
        public void SetUserOption_RecallSafeIOInput(byte option)
        {
            UserOption_RecallSafeIO_PatchingInSv.Data = option;
            UserOption_RecallSafeIO_PatchingInSv.NotifySubscriber();
            for (int i = 0; i < MyAudioDevice.InputChannelArray.Length; i++)
            {
                if (option != 0)
                    MyAudioDevice.InputChannelArray[i].ProcessPatchingSafe(true);
                else
                    MyAudioDevice.InputChannelArray[i].ProcessPatchingSafe(false);
            }
        }
        /// <summary>
        /// Output patching safe covers both the output buses and the LCR array, and each element
        /// gets the same bool.
        /// </summary>
        public void SetUserOption_RecallSafeIOOutput(byte option)
        {
            UserOption_RecallSafeIO_PatchingOutSv.Data = option;
            UserOption_RecallSafeIO_PatchingOutSv.NotifySubscriber();
            for (int i = 0; i < MyAudioDevice.OutputBusArray.Length; i++)
            {
                if (option != 0)
                    MyAudioDevice.OutputBusArray[i].ProcessPatchingSafe(true);
                else
                    MyAudioDevice.OutputBusArray[i].ProcessPatchingSafe(false);
            }
            for (int i = 0; i < MyAudioDevice.LcrArray.Length; i++)
            {
                if (option != 0)
                    MyAudioDevice.LcrArray[i].ProcessPatchingSafe(true);
                else
                    MyAudioDevice.LcrArray[i].ProcessPatchingSafe(false);
            }
        }
        /// <summary>
        /// Puts whole output buses into or out of safe with ProcessEntireSafe, unlike the patching
        /// option, which only marks their patching.
        /// </summary>
        public void SetUserOption_RecallSafeOutputs(byte option)
        {
            UserOption_RecallSafeOutputsSv.Data = option;
            UserOption_RecallSafeOutputsSv.NotifySubscriber();
            for (int i = 0; i < MyAudioDevice.OutputBusArray.Length; i++)
            {
                if (option != 0)
                    MyAudioDevice.OutputBusArray[i].ProcessEntireSafe(true);
                else
                    MyAudioDevice.OutputBusArray[i].ProcessEntireSafe(false);
            }
        }
        /// <summary>
        /// Unlike the setters above, this one neither stores the byte nor notifies.
        /// ProcessRecallSafeChannelModes does both around it, so calling this directly only changes
        /// the channels.
        /// </summary>
        public void SetUserOption_RecallSafeChannelModes(byte option)
        {
            for (int i = 0; i < MyAudioDevice.InputChannelArray.Length; i++)
            {
                if (option != 0)
                    MyAudioDevice.InputChannelArray[i].ProcessModeSafe(true);
                else
                    MyAudioDevice.InputChannelArray[i].ProcessModeSafe(false);
            }
        }
        /// <summary>
        /// Bus mode safe is applied per output bus. Like the channel mode setter, it leaves the
        /// switch and the file untouched.
        /// </summary>
        public void SetUserOption_RecallSafeBusModes(byte option)
        {
            for (int i = 0; i < MyAudioDevice.OutputBusArray.Length; i++)
            {
                if (option != 0)
                    MyAudioDevice.OutputBusArray[i].ProcessModeSafe(true);
                else
                    MyAudioDevice.OutputBusArray[i].ProcessModeSafe(false);
            }
        }
        public void SetUserOption_OSC_Freq(byte option)
        {
        }
        /// <summary>
        /// Head amp safe is set on every input channel. The switch value is stored and saved only
        /// by ProcessRecallSafeHeadAmp.
        /// </summary>
        public void SetUserOption_RecallSafeChannelHeadAmp(byte option)
        {
            for (int i = 0; i < MyAudioDevice.InputChannelArray.Length; i++)
            {
                if (option != 0)
                    MyAudioDevice.InputChannelArray[i].ProcessHeadAmpSafe(true);
                else
                    MyAudioDevice.InputChannelArray[i].ProcessHeadAmpSafe(false);
            }
        }
        /// <summary>
        /// Fetches the LED intensity percentage variables from the device map and flags them as
        /// automation safe when option is nonzero. TryGetValue leaves a missing entry null and the
        /// cast keeps it null, so each id used in the flag assignments must exist in SvMap, or the
        /// assignment throws NullReferenceException.
        /// </summary>
        public void SetUserOption_RecallSafeBrightness(byte option)
        {
            StateVars sv1;
            MyAudioDevice.SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.LED_Intensity_BusMaster, out sv1);
            StateVarsPercentage svBusMasterLedBrightness = (StateVarsPercentage)sv1;

            StateVars sv2;
            MyAudioDevice.SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.LED_Intensity_BusAssign, out sv2);
            StateVarsPercentage svBusAssignLedBrightness = (StateVarsPercentage)sv2;

            StateVars sv3;
            MyAudioDevice.SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.LED_Intensity_Meter, out sv3);
            StateVarsPercentage svMeterLedIntensity = (StateVarsPercentage)sv3;

            StateVars sv4;
            MyAudioDevice.SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.LED_Intensity_Encoder, out sv4);
            StateVarsPercentage svEncoderLedIntensity = (StateVarsPercentage)sv4;

            StateVars sv5;
            MyAudioDevice.SvMap.TryGetValue(StateVariableIDs.AudioDeviceIDs.LED_Intensity_DisplayStrip, out sv5);
            StateVarsPercentage svDisplayStripLedIntensity = (StateVarsPercentage)sv5;
            if (option != 0)
            {
                svBusMasterLedBrightness.AutomationSafeFlag = true;
                svBusAssignLedBrightness.AutomationSafeFlag = true;
                svMeterLedIntensity.AutomationSafeFlag = true;
                svEncoderLedIntensity.AutomationSafeFlag = true;
            }
            else
            {
                svBusMasterLedBrightness.AutomationSafeFlag = false;
                svBusAssignLedBrightness.AutomationSafeFlag = false;
                svMeterLedIntensity.AutomationSafeFlag = false;
                svEncoderLedIntensity.AutomationSafeFlag = false;
            }
        }

        public void SetUserOption_BusHightlights(byte option)
        {  
        }
        public void SetUserOption_FocusHightlights(byte option)
        {
        }
        public void SetUserOption_BusFocus_On_and_Up(byte option)
        {
        }
        public void SetUserOption_SurfaceLink(byte option)
        {
        }
        public void SetUserOption_MonitorFollow(byte option)
        {
        }
        public void SetUserOption_UserOption_VcaPopOut_RightOnScreen(byte option)
        {

        }
        private void SetUserOption_UserOption_Monitor_Solo_select(byte val)
        {
          
        }
        public void SetUserOption_VCAColour(byte option)
        {
        }


        /// <summary>
        /// Loads the saved options and pushes each one into its state variable. Elements are
        /// dispatched by name into four groups: the two monitor gains, the monitor-controlled
        /// block, names containing MuteGroup, and everything else, which is read as a byte switch.
        /// A missing file, a parse failure or any exception from an element causes the whole file
        /// to be rewritten from current values. Elements applied before the failure keep their
        /// loaded values; later ones keep their old ones.
        /// </summary>
        public void UpdateAllUserOptions()
        {
            // The monitor controller is looked up by name and cast. If it is absent, the gain
            // branch and WriteUserOptionFile throw on it, and a throw from the call in the catch
            // block leaves this method.
            BaseObject thisMonitorController;
            MyAudioDevice.ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out thisMonitorController);
            MonitorCtl thisMonCtrlObj = (MonitorCtl)thisMonitorController;

            try
            {
                XDocument doc;

                // A null result means there is no file, which leads to the else branch below.
                if ((doc = ReadExistingUserOptionsFile()) != null)
                {
                    StateVars Sv;                   

                    // Element order in the file sets the order in which variables are updated and
                    // spoofs are sent. Each element name is turned back into its id with
                    // GetSvidFromXmlElementName.
                    foreach (XElement SvidElement in doc.Root.Elements())
                    {
                        // The monitor and headphone gains live in the monitor controller's map,
                        // not the device's. They are parsed as floats with Convert.ToSingle, which
                        // uses the current culture.
                        if (SvidElement.Name == SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_MONITOR_LEVEL) || SvidElement.Name == SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_HEADPHONE_LEVEL))
                        {
                            thisMonCtrlObj.SvMap.TryGetValue((StateVariableIDs.MonitorControlIDs)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), out Sv);
                            ((StateVarsGain)Sv).Data = Convert.ToSingle(SvidElement.Attribute(STR_Data).Value);
                            ((StateVarsGain)Sv).NotifySubscriber();

                            // The loaded gain also goes out through a SpoofGain built for the
                            // monitor controller, so the restored value leaves through the spoof
                            // path as well as through NotifySubscriber.
                            SpoofGain thisSpoof = new SpoofGain(thisMonCtrlObj);
                            thisSpoof.SetServer(thisMonCtrlObj.Handle, (ushort)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), MyAudioDevice.Handle);
                            thisSpoof.Data = ((StateVarsGain)Sv).Data;
                            thisSpoof.SpoofData();
                            thisSpoof.SendSpoof();
                        }
                        else if (SvidElement.Name == SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor))
                        {
                            // The block option is stored as Base64 text and decoded back to bytes
                            // here. A value that is not valid Base64 throws FormatException, and
                            // the catch then rewrites the file.
                            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), out Sv);
                            ((StateVarsBlock)Sv).Data = Convert.FromBase64String(SvidElement.Attribute(STR_Data).Value);
                            ((StateVarsBlock)Sv).NotifySubscriber();

                            SpoofBlock thisSpoof = new SpoofBlock( MyAudioDevice);
                            thisSpoof.SetServer(MyAudioDevice.Handle, (ushort)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), MyAudioDevice.Handle);
                            thisSpoof.Data = ((StateVarsBlock)Sv).Data;
                            thisSpoof.SpoofData();
                            thisSpoof.SendSpoof();
                        }
                        else if (SvidElement.Name.ToString().Contains("MuteGroup"))
                        {
                            // Any element whose name contains MuteGroup takes this path. The
                            // lookup result is checked for null here, so a mute group id missing
                            // from SvMap is skipped quietly instead of throwing.
                            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), out Sv);

                            if (Sv != null)
                            {
                                ((StateVarsString)Sv).Data = SvidElement.Attribute(STR_Data).Value;
                                ((StateVarsString)Sv).NotifySubscriber();

                                StateVariableIDs.AudioDeviceIDs SVID = (StateVariableIDs.AudioDeviceIDs)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString());

                                // Spoofs are sent only for ids below UserOption_MuteGroup_01 +
                                // MaxUserButtons. With a MaxUserButtons of 4, ids 01+0 through
                                // 01+3 are sent, and any higher mute group id found in the file is
                                // only set locally.
                                ushort MaxSVId = (ushort)(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + BaseObject.MaxUserButtons);
                                if ((ushort)SVID < MaxSVId)
                                {
                                    SpoofString thisSpoof = new SpoofString(MyAudioDevice);
                                    thisSpoof.SetServer(MyAudioDevice.Handle, (ushort)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), MyAudioDevice.Handle);
                                    thisSpoof.Data = ((StateVarsString)Sv).Data;
                                    thisSpoof.SpoofData();
                                    thisSpoof.SendSpoof();
                                }
                            }

                        }
                        else
                        {
                            // Every other element, including the timing and LED intensity entries
                            // written by the file writers, is read as a byte switch. Text outside
                            // 0 to 255 makes Convert.ToByte throw OverflowException, and a missing
                            // or non-switch entry throws on the cast or the Data access; both end
                            // in the catch.
                            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), out Sv);
                            ((StateVarsSwitch)Sv).Data = Convert.ToByte(SvidElement.Attribute(STR_Data).Value);
                            ((StateVarsSwitch)Sv).NotifySubscriber();

                            // Only nonzero values are spoofed. A zero loaded from the file updates
                            // and notifies locally but sends nothing.
                            if (((StateVarsSwitch)Sv).Data != 0)
                            {
                                SpoofByte thisSpoof = new SpoofByte(MyAudioDevice);
                                thisSpoof.SetServer(MyAudioDevice.Handle, (ushort)SvidToElName.GetSvidFromXmlElementName(SvidElement.Name.ToString()), MyAudioDevice.Handle);
                                thisSpoof.Data = ((StateVarsSwitch)Sv).Data;
                                thisSpoof.SpoofData();
                                thisSpoof.SendSpoof();
                            }
                        }
                    }
                }
                else
                {
                    // When there is no file yet, it is created from the current in-memory values
                    // rather than from the fixed defaults of WriteDefaultUserOptions.
                    WriteUserOptionFile(thisMonCtrlObj);
                }
            }
            catch (Exception err)
            {
                // The log entry records the method name, the failing line taken from the exception
                // and the full exception text before the file is rebuilt.
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodBase.GetCurrentMethod().Name, SharedResources.ExceptionHelper.GetExceptionLine(err), err.ToString()));
                // Rewriting here replaces an unreadable or mismatched file with the current
                // values, which include any elements already applied in the loop above.
                WriteUserOptionFile(thisMonCtrlObj);
            }
        }

        /// <summary>
        /// Saves one option into the XML file and copies the file into the current project. With
        /// monitor false, the id is an AudioDeviceIDs value; with monitor true, only its low byte
        /// is used as a MonitorControlIDs value, so 0x0105 looks up id 5. Data is dynamic, so one
        /// method takes bytes, floats, strings and byte arrays. Only the monitor-controlled block
        /// is written as Base64; every other value is written as Data.ToString().
        /// </summary>
        public void UpdateSingleUserOption(ushort SVID, dynamic Data, bool monitor = false)
        {
            BaseObject thisMonitorController;
            MyAudioDevice.ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out thisMonitorController);
            MonitorCtl thisMonCtrlObj = (MonitorCtl)thisMonitorController;

            try
            {
                XDocument doc;
                XElement UserOptionsElement = null;

                // If the file is missing, the whole file is written from current state instead.
                // The new value reaches the file then only if its state variable already holds it,
                // which the registered handlers ensure by passing that variable's own Data.
                if ((doc = ReadExistingUserOptionsFile()) != null)
                {
                    if (!monitor)
                    {
                        UserOptionsElement = doc.Root.Element(SvidToElName.GetXmlElementNameFromSvid((StateVariableIDs.AudioDeviceIDs)SVID));

                        // The AFL timing value is capped: for that id, a Data above 2, such as 3,
                        // returns before any save and leaves the file unchanged. The id check
                        // comes first, so the dynamic comparison is never evaluated for strings or
                        // byte arrays sent for other ids.
                        if (SVID == (ushort)StateVariableIDs.AudioDeviceIDs.TimingAflArb && Data > 2)
                            return;
                    }
                    else
                    {
                        UserOptionsElement = doc.Root.Element(SvidToElName.GetXmlElementNameFromSvid((StateVariableIDs.MonitorControlIDs)(byte)SVID));
                    }

                    // An existing element keeps its position and only its Data attribute text
                    // changes. An element without that attribute throws, and the catch handles it.
                    if (UserOptionsElement != null)
                    {
                        if (SVID == (ushort)StateVariableIDs.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor)
                            UserOptionsElement.Attribute(STR_Data).Value = Convert.ToBase64String((byte[])Data);
                        else
                            UserOptionsElement.Attribute(STR_Data).Value = Data.ToString();
                    }
                    else
                    {
                        // A missing element is logged and then appended at the end of the root, so
                        // a file lacking an option gains it on the first save of that option.
                        Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("***UNEXPECTED ERROR: User Option {0} Not found in {1}. Attempt to add it with Value: {2}", SvidToElName.GetXmlElementNameFromSvid(SVID), _UserOptionsFullFileName, Data));

                        if (SVID == (ushort)StateVariableIDs.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor)
                        {
                            string Output = Convert.ToBase64String((byte[])Data);
                            doc.Root.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(SVID), new XAttribute(STR_Data, Output)));
                        }
                        else
                        {
                            doc.Root.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(SVID), new XAttribute(STR_Data, Data.ToString())));
                        }
                    }

                    // Every successful update rewrites the whole file and then copies it into the
                    // current project under EcoProp.GalritraUserSettingsFile.
                    doc.Save(_UserOptionsFullFileName);
                    MyAudioDevice.SaveFileToCurrentProject(EcoProp.GalritraUserSettingsFile, _UserOptionsFullFileName);
                }
                else
                {
                    WriteUserOptionFile(thisMonCtrlObj);
                }
            }
            catch (Exception err)
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodBase.GetCurrentMethod().Name, SharedResources.ExceptionHelper.GetExceptionLine(err), err.ToString()));
                // On any failure, including a malformed file, the file is rebuilt from current
                // state. The value being saved is included only if its state variable already
                // holds it.
                WriteUserOptionFile(thisMonCtrlObj);
            }
        }

        /// <summary>
        /// Creates the User Options file and populates it in with all user options. If the file 
        /// already exists, then it is overwritten. This method is used on first time startup to 
        /// populate it with default data. This method is also used in the case that the file it 
        /// which is expect in the system file structure is missing or corrupt and all User Options 
        /// are required to be saved back to this file.
        /// </summary>
        private void WriteUserOptionFile(MonitorCtl MonObj)
        {

            // Builds a fresh document and overwrites the file, so any element not listed here,
            // such as one appended earlier by UpdateSingleUserOption, is dropped.
            XDocument doc = new XDocument();
            
            XElement AllElements = new XElement(STR_UserOptions);

            // Switch options are written from their current bytes. UserOption_OSC_Freq and
            // UpdateProjectSettings are not among them.
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AutoMuteVCA), new XAttribute(STR_Data, UserOption_AutoMuteVCASv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AutoOnVCA), new XAttribute(STR_Data, UserOption_AutoOnVCASv.Data)));

            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_BusHightLights), new XAttribute(STR_Data, UserOption_BusHightLightsSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_FocusHightLights), new XAttribute(STR_Data, UserOption_FocusHightLightsSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_BusFocus_On_and_Up), new XAttribute(STR_Data, UserOption_BusFocus_On_and_UpSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_MonitorFollow), new XAttribute(STR_Data, UserOption_MonitorFollowSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_SurfaceLink), new XAttribute(STR_Data, UserOption_SurfaceLinkSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_VcaPopOut_RightOnScreen), new XAttribute(STR_Data, UserOption_VcaPopOut_RightOnScreenSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AutoSave), new XAttribute(STR_Data, UserOption_AutoSaveSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_MonitorSolo), new XAttribute(STR_Data, UserOption_Monitor_Solo_selectSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_VcaColour), new XAttribute(STR_Data, UserOption_VCAColourSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_FaderDisplay), new XAttribute(STR_Data, UserOption_FaderDisplaySv.Data)));

            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeFaderVCA), new XAttribute(STR_Data, UserOption_RecallSafeFaderVCASv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeMuteVCA), new XAttribute(STR_Data, UserOption_RecallSafeMuteVCASv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingIn), new XAttribute(STR_Data, UserOption_RecallSafeIO_PatchingInSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingOut), new XAttribute(STR_Data, UserOption_RecallSafeIO_PatchingOutSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeOutputs), new XAttribute(STR_Data, UserOption_RecallSafeOutputsSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeChannelModes), new XAttribute(STR_Data, UserOption_RecallSafeChannelModesSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBusModes), new XAttribute(STR_Data, UserOption_RecallSafeBusModesSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeHeadAmp), new XAttribute(STR_Data, UserOption_RecallSafeHeadAmpSv.Data)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBrightness), new XAttribute(STR_Data, UserOption_RecallSafeBrightnessSv.Data)));

            // Timing functions - from their current values
            StateVars Sv;
            // Timing values are read from the device map, which must already hold StateVarsSwitch
            // entries for these three ids. A missing entry gives a null Sv, and the Data access
            // throws.
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.TimingAflArb), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.TimingAflArb), new XAttribute(STR_Data, ((StateVarsSwitch)Sv).Data)));
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.TimingPflArb), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.TimingPflArb), new XAttribute(STR_Data, ((StateVarsSwitch)Sv).Data)));
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.TimingSipArb), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.TimingSipArb), new XAttribute(STR_Data, ((StateVarsSwitch)Sv).Data)));

            // The gains come from the monitor controller passed in, so MonObj must not be null.
            // They are written using XAttribute's own formatting of float values.
            MonObj.SvMap.TryGetValue((StateVariableIDs.MonitorControlIDs)Convert.ToUInt16(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_MONITOR_LEVEL), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_MONITOR_LEVEL), new XAttribute(STR_Data, ((StateVarsGain)Sv).Data)));
            MonObj.SvMap.TryGetValue((StateVariableIDs.MonitorControlIDs)Convert.ToUInt16(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_HEADPHONE_LEVEL), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_HEADPHONE_LEVEL), new XAttribute(STR_Data, ((StateVarsGain)Sv).Data)));

            // The LED intensity entries are written as fixed numbers rather than read from any
            // state variable, so every full rewrite resets them to these values in the file.
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_BusMaster), new XAttribute(STR_Data, 1)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_BusAssign), new XAttribute(STR_Data, 1)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_Meter), new XAttribute(STR_Data, 16)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_MeterParent), new XAttribute(STR_Data, 16)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_Encoder), new XAttribute(STR_Data, 18)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_EncoderParent), new XAttribute(STR_Data, 18)));
            // The block is stored as Base64 text so that arbitrary bytes survive in an attribute.
            // UpdateAllUserOptions decodes it with Convert.FromBase64String.
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor), new XAttribute(STR_Data, Convert.ToBase64String(((StateVarsBlock)Sv).Data))));

            // Mute group strings are read back from SvMap by id because this class has no fields
            // for them. Each of the MaxUserButtons ids from MuteGroup_01 must be in the map as a
            // StateVarsString.
            for (int i = 0; i < BaseObject.MaxUserButtons; i++)
            {
                StateVars MuteGroupSv;
                MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + (ushort)i), out MuteGroupSv);
                AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + (ushort)i), new XAttribute(STR_Data, ((StateVarsString)MuteGroupSv).Data)));
            }

            // Save overwrites the file and the project copy follows, so both hold the same content
            // after a successful run.
            doc.Add(AllElements);
            doc.Save(_UserOptionsFullFileName);
            MyAudioDevice.SaveFileToCurrentProject(EcoProp.GalritraUserSettingsFile, _UserOptionsFullFileName);
        }

        /// <summary>
        /// Writes default user option file into the predefined file and directory structure to aid development.
        /// </summary>
        public void WriteDefaultUserOptions()
        {
            // Get monitor controller object to access its state variables.
            BaseObject thisMonitorController;
            MyAudioDevice.ObjectNameMap.TryGetValue(BaseObject.MonitorControllerName, out thisMonitorController);
            MonitorCtl thisMonCtrlObj = (MonitorCtl)thisMonitorController;

            // Unlike WriteUserOptionFile, this writes fixed defaults and ignores current values:
            // zero for every switch and timing entry, DefaultData for the gains and the block, and
            // the console-type mute group tables. It still needs the monitor controller and the
            // device map entries to exist, since it reads DefaultData through them.
            XDocument doc = new XDocument();
            XElement AllElements = new XElement(STR_UserOptions);

            // Zero is written as the string "0", which UpdateAllUserOptions reads back through
            // Convert.ToByte as the byte 0.
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AutoMuteVCA), new XAttribute(STR_Data, Convert.ToString(0))));    
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AutoOnVCA), new XAttribute(STR_Data, Convert.ToString(0))));    
                                                                                                                                                                                           
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_BusHightLights), new XAttribute(STR_Data, Convert.ToString(0))));     
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_FocusHightLights), new XAttribute(STR_Data, Convert.ToString(0))));     
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_BusFocus_On_and_Up), new XAttribute(STR_Data, Convert.ToString(0))));     
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_MonitorFollow), new XAttribute(STR_Data, Convert.ToString(0))));    
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_SurfaceLink), new XAttribute(STR_Data, Convert.ToString(0))));
            
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_VcaPopOut_RightOnScreen), new XAttribute(STR_Data, Convert.ToString(0))));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AutoSave), new XAttribute(STR_Data, Convert.ToString(0))));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_MonitorSolo), new XAttribute(STR_Data, Convert.ToString(0))));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_VcaColour), new XAttribute(STR_Data, Convert.ToString(0))));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_FaderDisplay), new XAttribute(STR_Data, Convert.ToString(0))));

            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeFaderVCA), new XAttribute(STR_Data, Convert.ToString(0))));    
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeMuteVCA), new XAttribute(STR_Data, Convert.ToString(0))));    
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingIn), new XAttribute(STR_Data, Convert.ToString(0)))); 
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeIO_PatchingOut), new XAttribute(STR_Data, Convert.ToString(0)))); 
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeOutputs), new XAttribute(STR_Data, Convert.ToString(0))));      
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeChannelModes), new XAttribute(STR_Data, Convert.ToString(0)))); 
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBusModes), new XAttribute(STR_Data, Convert.ToString(0))));     
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeHeadAmp), new XAttribute(STR_Data, Convert.ToString(0))));     
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_RecallSafeBrightness), new XAttribute(STR_Data, Convert.ToString(0))));

            StateVars Sv;
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.TimingAflArb), out Sv);
            // Timing entries are always written as 0 here, whatever the looked-up variables hold.
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.TimingAflArb), new XAttribute(STR_Data, Convert.ToString(0))));
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.TimingPflArb), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.TimingPflArb), new XAttribute(STR_Data, Convert.ToString(0))));
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.TimingSipArb), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.TimingSipArb), new XAttribute(STR_Data, Convert.ToString(0))));          
                 
            thisMonCtrlObj.SvMap.TryGetValue((StateVariableIDs.MonitorControlIDs)Convert.ToUInt16(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_MONITOR_LEVEL), out Sv);
            // DefaultData, not Data, is written for the gains, so the file starts from each
            // variable's default rather than its current level.
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_MONITOR_LEVEL), new XAttribute(STR_Data, ((StateVarsGain)Sv).DefaultData)));
            thisMonCtrlObj.SvMap.TryGetValue((StateVariableIDs.MonitorControlIDs)Convert.ToUInt16(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_HEADPHONE_LEVEL), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.MonitorControlIDs.MonitorController_GAIN_HEADPHONE_LEVEL), new XAttribute(STR_Data, ((StateVarsGain)Sv).DefaultData)));

            // Same fixed LED numbers as WriteUserOptionFile, here cast to byte. Both produce the
            // same attribute text.
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_BusMaster), new XAttribute(STR_Data, (byte)1)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_BusAssign), new XAttribute(STR_Data, (byte)1)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_Meter), new XAttribute(STR_Data, (byte)16)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_MeterParent), new XAttribute(STR_Data, (byte)16)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_Encoder), new XAttribute(STR_Data, (byte)18)));
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_LED_Intensity_EncoderParent), new XAttribute(STR_Data, (byte)18)));
            MyAudioDevice.SvMap.TryGetValue((StateVariableIDs.AudioDeviceIDs)Convert.ToUInt16(StateVariableIDs.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor), out Sv);
            AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_AudioDeviceControlledByMonitor), new XAttribute(STR_Data, Convert.ToBase64String(((StateVarsBlock)Sv).DefaultData))));

            // Mute group defaults follow the same console-type choice as addSvToMap, so a default
            // file matches what the map starts with.
            if (BaseObject.CDC_Consoletype == BaseObject.eCDC_ConsoleType.RSCL)
            {
                for (int i = 0; i < BaseObject.MaxUserButtons; i++)
                {
                    AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + (ushort)i), new XAttribute(STR_Data, UserOptionDataObj.DefaultStartupCDC5[i])));
                }
            }
            else
            {
                for (int i = 0; i < BaseObject.MaxUserButtons; i++)
                {
                    AllElements.Add(new XElement(SvidToElName.GetXmlElementNameFromSvid(StateVariableIDs.AudioDeviceIDs.UserOption_MuteGroup_01 + (ushort)i), new XAttribute(STR_Data, UserOptionDataObj.DefaultStartup[i])));
                }
            }

            doc.Add(AllElements);
            doc.Save(_UserOptionsFullFileName);
            MyAudioDevice.SaveFileToCurrentProject(EcoProp.GalritraUserSettingsFile, _UserOptionsFullFileName);
        }

        /// <summary>
        /// Checks if an existing file is present in the path definced in _UserOptionsFullFileName and opens and 
        /// loads this as an XDocument for reading or writing. If the file doesn't exist a null reference 
        /// is returned.
        /// </summary>
        /// <returns>File referenced to Xdocument</returns>
        private XDocument ReadExistingUserOptionsFile()
        {
            // Returns null only when the file is absent. A present but malformed file makes
            // XDocument.Load throw, which callers catch and answer with a full rewrite.
            XDocument doc = null;
            if (File.Exists(_UserOptionsFullFileName))
                doc = XDocument.Load(_UserOptionsFullFileName);

            return doc;
        }

        /// <summary>
        /// The recall safe handlers share one order: apply the stored byte to the channels or
        /// buses, save it, then notify. If the apply step throws, the save and the notification do
        /// not happen.
        /// </summary>
        public void ProcessRecallSafeIO_PatchingIn(StateVariableIDs.AudioDeviceIDs ISID)
        {
            SetUserOption_RecallSafeIOInput(getUserOption_RecallSafeIOInput());
            UpdateSingleUserOption((ushort)ISID, getUserOption_RecallSafeIOInput(), false);
            UserOption_RecallSafeIO_PatchingInSv.NotifySubscriber();
        }

        public void ProcessRecallSafeIO_PatchingOut(StateVariableIDs.AudioDeviceIDs ISID)
        {
            SetUserOption_RecallSafeIOOutput(getUserOption_RecallSafeIOOutput());
            UpdateSingleUserOption((ushort)ISID, getUserOption_RecallSafeIOOutput(), false);
            UserOption_RecallSafeIO_PatchingOutSv.NotifySubscriber();
        }
        public void ProcessRecallSafeOutputs(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_RecallSafeOutputs(getUserOption_RecallSafeOutput());
            UpdateSingleUserOption((ushort)SvID, getUserOption_RecallSafeOutput(), false);
            UserOption_RecallSafeOutputsSv.NotifySubscriber();
        }
        public void ProcessRecallSafeChannelModes(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_RecallSafeChannelModes(getUserOption_RecallSafeChannelMode());
            UpdateSingleUserOption((ushort)SvID, getUserOption_RecallSafeChannelMode(), false);
            UserOption_RecallSafeChannelModesSv.NotifySubscriber();
        }
        public void ProcessRecallSafeBusModes(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_RecallSafeBusModes(getUserOption_RecallSafeBusMode());
            UpdateSingleUserOption((ushort)SvID, getUserOption_RecallSafeBusMode(), false);
            UserOption_RecallSafeBusModesSv.NotifySubscriber();
        }
        public void ProcessRecallSafeHeadAmp(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_RecallSafeChannelHeadAmp(getUserOption_RecallSafeChannelHeadAmp());
            UpdateSingleUserOption((ushort)SvID, getUserOption_RecallSafeChannelHeadAmp(), false);
            UserOption_RecallSafeHeadAmpSv.NotifySubscriber();
        }
        /// <summary>
        /// Brightness follows the same order. Its setter throws if an LED intensity variable it
        /// flags is missing from the device map, and that stops the save.
        /// </summary>
        public void ProcessRecallSafeBrightness(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_RecallSafeBrightness(getUserOption_RecallSafeBrightness());
            UpdateSingleUserOption((ushort)SvID, getUserOption_RecallSafeBrightness(), false);
            UserOption_RecallSafeBrightnessSv.NotifySubscriber();
        }
        /// <summary>
        /// The highlight, focus, monitor follow, surface link, pop-out and VCA colour handlers each
        /// call their setter with the stored byte and then save and notify in the same order as the
        /// recall safe handlers.
        /// </summary>
        public void ProcessUserOption_BusHightlights(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_BusHightlights(getUserOption_BusHightlights());
            UpdateSingleUserOption((ushort)SvID, getUserOption_BusHightlights(), false);
            UserOption_BusHightLightsSv.NotifySubscriber();
        }
        public void ProcessUserOption_FocusHightlights(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_FocusHightlights(getUserOption_FocusHightlights());
            UpdateSingleUserOption((ushort)SvID, getUserOption_FocusHightlights(), false);
            UserOption_FocusHightLightsSv.NotifySubscriber();
        }
        public void ProcessUserOption_BusFocus_On_and_Up(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_BusFocus_On_and_Up(getUserOption_BusFocus_On_and_Up());
            UpdateSingleUserOption((ushort)SvID, getUserOption_BusFocus_On_and_Up(), false);
            UserOption_BusFocus_On_and_UpSv.NotifySubscriber();
        }
        public void ProcessUserOption_MonitorFollow(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_MonitorFollow(getUserOption_MonitorFollow());
            UpdateSingleUserOption((ushort)SvID, getUserOption_MonitorFollow(), false);
            UserOption_MonitorFollowSv.NotifySubscriber();
        }
        public void ProcessUserOption_SurfaceLink(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_SurfaceLink(getUserOption_SurfaceLink());
            UpdateSingleUserOption((ushort)SvID, getUserOption_SurfaceLink(), false);
            UserOption_SurfaceLinkSv.NotifySubscriber();
        }
        public void ProcessUserOption_UserOption_VcaPopOut_RightOnScreen(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_UserOption_VcaPopOut_RightOnScreen(getUserOption_UserOption_VcaPopOut_RightOnScreen());
            UpdateSingleUserOption((ushort)SvID, getUserOption_UserOption_VcaPopOut_RightOnScreen(), false);
            UserOption_VcaPopOut_RightOnScreenSv.NotifySubscriber();
        }
        /// <summary>
        /// AutoSave and FaderDisplay have no apply step; their handlers only save the byte and
        /// notify.
        /// </summary>
        public void ProcessUserOption_AutoSave(StateVariableIDs.AudioDeviceIDs SvID)
        {
            UpdateSingleUserOption((ushort)SvID, UserOption_AutoSaveSv.Data, false);
            UserOption_AutoSaveSv.NotifySubscriber();
        }
        /// <summary>
        /// After saving and notifying, the solo select byte is forwarded to each surface monitor
        /// mode object that exists, so with only a left surface present just one spoof is sent. The
        /// surface's own id, UserOption_MonitorSolo_select, is used rather than the device's id.
        /// </summary>
        public void ProcessUserOption_UserOption_Monitor_Solo_select(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_UserOption_Monitor_Solo_select(getUserOption_UserOption_Monitor_Solo_select());
            UpdateSingleUserOption((ushort)SvID, getUserOption_UserOption_Monitor_Solo_select(), false);
            UserOption_Monitor_Solo_selectSv.NotifySubscriber();

            byte SvData = UserOption_Monitor_Solo_selectSv.Data;
            if (MyAudioDevice.LeftSurface_MonitorModeObj != null)
            {
                SpoofByte thisSpoof = new SpoofByte(MyAudioDevice.LeftSurface_MonitorModeObj);
                thisSpoof.SetServer(MyAudioDevice.LeftSurface_MonitorModeObj.Handle, (ushort)StateVariableIDs.SurfaceMonitorModeIDs.UserOption_MonitorSolo_select, MyAudioDevice.LeftSurface_MonitorModeObj.Handle);
                thisSpoof.Data = SvData;
                thisSpoof.SpoofData();
                thisSpoof.SendSpoof();
            }

            if (MyAudioDevice.RightSurface_MonitorModeObj != null)
            {
                SpoofByte thisSpoof = new SpoofByte(MyAudioDevice.RightSurface_MonitorModeObj);
                thisSpoof.SetServer(MyAudioDevice.RightSurface_MonitorModeObj.Handle, (ushort)StateVariableIDs.SurfaceMonitorModeIDs.UserOption_MonitorSolo_select, MyAudioDevice.RightSurface_MonitorModeObj.Handle);
                thisSpoof.Data = SvData;
                thisSpoof.SpoofData();
                thisSpoof.SendSpoof();
            }
        }

        /// <summary>
        /// One handler serves every mute group id and finds the string by the id it receives. That
        /// id must be present in SvMap as a StateVarsString, or the cast and Data access throw. The
        /// save happens before subscribers are notified.
        /// </summary>
        public void ProcessUserOption_MuteGroups(StateVariableIDs.AudioDeviceIDs SvID)
        {
            StateVars Sv;
            MyAudioDevice.SvMap.TryGetValue(SvID, out Sv);
            UpdateSingleUserOption((ushort)SvID, ((StateVarsString)Sv).Data, false);
            ((StateVarsString)Sv).NotifySubscriber();
        }

        /// <summary>
        /// The oscillator frequency option is notified and passed to the device's AdjustOscFreq,
        /// but this handler does not save it to the XML file, and neither file writer includes it.
        /// </summary>
        public void ProcessUserOption_OSC_Freq(StateVariableIDs.AudioDeviceIDs SvID)
        {
            UserOption_OSC_FreqSv.NotifySubscriber();
            MyAudioDevice.AdjustOscFreq(getUserOption_OSC_Freq());
        }

        public void ProcessUserOption_VCAColours(StateVariableIDs.AudioDeviceIDs SvID)
        {
            SetUserOption_VCAColour(getUserOption_VCAColour());
            UpdateSingleUserOption((ushort)SvID, getUserOption_VCAColour(), false);
            UserOption_VCAColourSv.NotifySubscriber();
        }

        public void ProcessUserOption_FaderDisplay(StateVariableIDs.AudioDeviceIDs SvID)
        {
            UpdateSingleUserOption((ushort)SvID, getUserOption_FaderDisplay(), false);
            UserOption_FaderDisplaySv.NotifySubscriber();
        }

    }
}
