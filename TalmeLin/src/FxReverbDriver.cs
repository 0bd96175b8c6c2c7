/*
 * Wraps the reverb controls of one effect module. Three drivers built in the constructor hold the
 * preset number, type and time, and a pre-delay driver is created by SetModuleID. Type and time
 * are only stored; SetReverbPreset sends them to the native SetReverbPar call, and only when
 * DspDriver.EFX_InitStatus is true.
 */
using System;
using System.Runtime.InteropServices;

namespace TalmeLin
{
    internal class FxReverbDriver
    {
        private UInt32 _PropertyName;
        private readonly FxDriver PresetNo_Parameter;
        private readonly FxDriver PresetType_Parameter;
        private readonly FxDriver DelayTime_Parameter;
        private FxDriver PreDelay_Parameter;

        public UInt32 PropertyName
        {
            set { _PropertyName = value; }
            get { return _PropertyName; }
        }

        //how to initialize start up values for the different parameters
        public FxReverbDriver()
        {
            this.PresetNo_Parameter = new FxDriver();
            this.PresetType_Parameter = new FxDriver();
            this.DelayTime_Parameter = new FxDriver();
            this.PresetNo_Parameter.ParameterID = 0;
            this.PresetType_Parameter.ParameterID = 0;
            this.DelayTime_Parameter.ParameterID = 0;
            this.PresetNo_Parameter.RealValue = 0;
            this.PresetType_Parameter.RealValue = 0;
            this.DelayTime_Parameter.RealValue = 0;
        }

        /// <summary>
        /// Only DelayTime's ID changes here, from the constructor's 0 to 400.
        /// </summary>
        public void SetupReverbIds()
        {
            this.PresetNo_Parameter.ParameterID = 0;
            this.PresetType_Parameter.ParameterID = 0;
            this.DelayTime_Parameter.ParameterID = 400;
        }

        //SetModuleID
        public void SetModuleID(UInt32 id)
        {
            this.PresetNo_Parameter.ModuleID = id;
            this.PresetType_Parameter.ModuleID = id;
            this.DelayTime_Parameter.ModuleID = id;
            // Pre-delay exists only after this call; calling AdjustReverbPreDelay before it throws
            // NullReferenceException.
            PreDelay_Parameter = new FxDriver { ParameterID = 10, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
        }

        //SetEffectType
        public void SetEffectType(Int16 Type)
        {
            // The type is stored only and takes effect at the next SetReverbPreset, so set type
            // and time before the preset.
            this.PresetType_Parameter.RealValue = (float)Type;
        }

        //SetEffectTime
        public void SetEffectTime(Int16 Type)
        {
            this.DelayTime_Parameter.RealValue = (float)Type;
        }
        // NOTE: adjust pre delay 
        public void AdjustReverbPreDelay(float value)
        {
          // Same below-100 rule as the modulation pre-delay, applied here to parameter ID 10.
          if(value < 100)
          {
            PreDelay_Parameter.RealValue = (float)value;
            PreDelay_Parameter.UpdateSmFx();
          }
        }

        //SetReverbPreset
        public void SetReverbPreset(Int16 Number)
        {
            this.PresetNo_Parameter.RealValue = (float)Number;
            // If EFX_InitStatus is false, the preset number is stored but nothing is sent.
            if (DspDriver.EFX_InitStatus)
            {
                // The floats are cast back to Int32, truncating toward zero; a ModuleID above
                // Int32.MaxValue wraps to a negative number in the default unchecked context.
                EFX_SetReverbPar((Int32)this.PresetNo_Parameter.ModuleID, (Int32)this.PresetType_Parameter.RealValue, (Int32)this.DelayTime_Parameter.RealValue);
            }
        }

        /// <summary>
        /// Cdecl and ANSI must match the native export; the DLL is loaded on the first call.
        /// </summary>
        [DllImport("EFX_DSPInterface.dll", EntryPoint = "SetReverbPar", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void EFX_SetReverbPar(Int32 efxnum, Int32 type, Int32 time);
    }
}
