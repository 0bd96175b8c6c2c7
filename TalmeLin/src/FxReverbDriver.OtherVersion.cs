using System;
using System.Runtime.InteropServices;

namespace TalmeLin
{
    /// <summary>
    /// This class takes care of the reverb settings
    /// </summary>
    internal class FxReverbDriver
    {
        #region Private Variables
        private UInt32 _PropertyName;

        private readonly FxDriver PresetNo_Parameter;
        private readonly FxDriver PresetType_Parameter;
        private readonly FxDriver DelayTime_Parameter;
        private FxDriver PreDelay_Parameter;
        #endregion Private Variables

        #region DLLImport
        /// <summary>
        /// Set Reverb Preset
        /// </summary>
        /// <param name="efxnum">ModuleID</param>
        /// <param name="type">TYPE (0 to 9)</param>
        /// <param name="time">TIME (0 to 4)</param>
        [DllImport("EFX_DSPInterface.dll", EntryPoint = "SetReverbPar", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        // ReSharper disable once UnusedMember.Global
        public static extern void EFX_SetReverbPar(int efxnum, int type, int time);
        #endregion

        #region Constructor(s)
        public FxReverbDriver()
        {
            PresetNo_Parameter          = new FxDriver();
            PresetType_Parameter        = new FxDriver();
            DelayTime_Parameter         = new FxDriver();

            // These ids are reset by SetupReverbIds. Only DelayTime gets a nonzero id there.
            PresetNo_Parameter.ParameterID = 0x0000;
            PresetType_Parameter.ParameterID = 0x0000;
            DelayTime_Parameter.ParameterID = 0x0000;

            PresetNo_Parameter.RealValue = 0;
            PresetType_Parameter.RealValue = 0;
            DelayTime_Parameter.RealValue = 0;
        }
        #endregion

        /// <summary>
        /// Sets the parameter ids of the reverb
        /// </summary>
        public void SetupReverbIds()
        {
            PresetNo_Parameter.ParameterID = 0x0000;
            PresetType_Parameter.ParameterID = 0x0000;
            // 400 is decimal, unlike the hex ids used elsewhere.
            DelayTime_Parameter.ParameterID = 400;
        }

        /// <summary>
        /// With this Method you can change the module id
        /// </summary>
        /// <param name="id">ModuleID</param>
        public void SetModuleID(UInt32 id)
        {
            PresetNo_Parameter.ModuleID = id;
            PresetType_Parameter.ModuleID = id;
            DelayTime_Parameter.ModuleID = id;
            // Created here, not in the constructor, so it picks up the module id. GAIN_Not_Used
            // sends the value without gain conversion.
            PreDelay_Parameter = new FxDriver { ParameterID = 0xA, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
        }

        /// <summary>
        /// PropertyName
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public UInt32 PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }
        

        /// <summary>
        /// TYPE (0 to 9)
        /// </summary>
        public void SetEffectType(Int16 Type)
        {
            // Only stores the type. Nothing reaches the unit until SetReverbPreset runs.
            PresetType_Parameter.RealValue = Type;
        }

        /// <summary>
        /// TIME (0 to 4)
        /// </summary>
        public void SetEffectTime(Int16 Type)
        {
            // Only stores the time, despite the parameter name Type. It is sent by
            // SetReverbPreset.
            DelayTime_Parameter.RealValue = Type;
        }

        /// <summary>
        /// This Method sets the Predelay of the Effect
        /// </summary>
        public void AdjustReverbPreDelay(float value)
        {
            // Values of 100 or more are ignored silently. Negative values pass through.
            if (value < 100)
            {
                PreDelay_Parameter.RealValue = value;
                PreDelay_Parameter.UpdateSmFx();
            }
        }

        /// <summary>
        /// This Method sets the Reverb-Preset
        /// </summary>
        public void SetReverbPreset(Int16 Number)
        {
            PresetNo_Parameter.RealValue = Number;

            // The native call is skipped while the DSP interface is not initialised. The preset
            // number is still stored, but the unit is not updated.
            if (DspDriver.EFX_InitStatus)
            {
                // The unit receives the module id, the stored type and the stored time, each
                // truncated from float to int. For example, a type of 3 and a time of 2 are sent
                // as 3 and 2.
                EFX_SetReverbPar((int)PresetNo_Parameter.ModuleID, (int)PresetType_Parameter.RealValue, (int)DelayTime_Parameter.RealValue);
            }
        }
    }
}
