/*
 * Holds delay and modulation presets as plain property sets filled by long positional
 * constructors. GetDelaySet copies one numbered tap out of a delay preset into a DelayData, so
 * callers can treat tap 0 and taps 1 to 4 the same way.
 */
using System;
using System.Xml.Serialization;
using Galritra.Objects;

namespace TalmeLin
{
    /// <summary>
    /// One delay tap as returned by GetDelaySet. Dmp carries that tap's damping value, or 0 for tap
    /// 0.
    /// </summary>
    public class DelayData
    {
        public float Delay { get; set; }
        public float Gain { get; set; }
        public float Pan { get; set; }
        public float Dmp { get; set; }
    }
    /// <summary>
    /// Values are only stored and never checked or converted, so every range is whatever the caller
    /// passes in.
    /// </summary>
    public class FxDelayPreset
    {
        public string Name { get; set; }
        public int iType { get; set; }
        public int fFeedback { get; set; }
        public float Delay0 { get; set; }
        public float Gain0 { get; set; }
        public float Pan0 { get; set; }
        public float LsFreq { get; set; }
        public float HsFreq { get; set; }
        public float LsGain { get; set; }
        public float HsGain { get; set; }
        public float Delay1 { get; set; }
        public float Gain1 { get; set; }
        public float Pan1 { get; set; }
        public float Damping1 { get; set; }
        public float Delay2 { get; set; }
        public float Gain2 { get; set; }
        public float Pan2 { get; set; }
        public float Damping2 { get; set; }
        public float Delay3 { get; set; }
        public float Gain3 { get; set; }
        public float Pan3 { get; set; }
        public float Damping3 { get; set; }
        public float Delay4 { get; set; }
        public float Gain4 { get; set; }
        public float Pan4 { get; set; }
        public float Damping4 { get; set; }

        /// <summary>
        /// Arguments are positional and most are float, so swapped arguments still compile. The
        /// order is Delay0, Gain0 and Pan0, then LsFreq, HsFreq, LsGain and HsGain, then Delay,
        /// Gain, Pan and Damping for each of taps 1 to 4.
        /// </summary>
        public FxDelayPreset(string p_Name, int p_iType, int p_fFeedback, float p_Delay0, float p_Gain0, float p_Pan0, float p_LsFreq,
            float p_HsFreq, float p_LsGain, float p_HsGain, float p_Delay1, float p_Gain1, float p_Pan1, float p_Damping1, float p_Delay2, float p_Gain2, float p_Pan2, float p_Damping2,
            float p_Delay3, float p_Gain3, float p_Pan3, float p_Damping3, float p_Delay4, float p_Gain4, float p_Pan4, float p_Damping4)
        {
            Name = p_Name;
            iType = p_iType;
            fFeedback = p_fFeedback;
            Delay0 = p_Delay0;
            Gain0 = p_Gain0;
            Pan0 = p_Pan0;
            LsFreq = p_LsFreq;
            HsFreq = p_HsFreq;
            LsGain = p_LsGain;
            HsGain = p_HsGain;
            Delay1 = p_Delay1;
            Gain1 = p_Gain1;
            Pan1 = p_Pan1;
            Damping1 = p_Damping1;
            Delay2 = p_Delay2;
            Gain2 = p_Gain2;
            Pan2 = p_Pan2;
            Damping2 = p_Damping2;
            Delay3 = p_Delay3;
            Gain3 = p_Gain3;
            Pan3 = p_Pan3;
            Damping3 = p_Damping3;
            Delay4 = p_Delay4;
            Gain4 = p_Gain4;
            Pan4 = p_Pan4;
            Damping4 = p_Damping4;
        }

        /// <summary>
        /// Builds a new DelayData on each call and copies the float values into it, so changing the
        /// result leaves the preset untouched. For example, GetDelaySet(2) returns Delay2, Gain2,
        /// Pan2 and Damping2.
        /// </summary>
        public DelayData GetDelaySet(int setNumber)
        {
             DelayData returnDelay; 
             switch (setNumber)
            {
                case 0 :
                    // Tap 0 has no damping property, so Dmp is fixed at 0.
                    returnDelay = new DelayData { Delay =  Delay0, Gain = Gain0, Pan = Pan0, Dmp = 0};
                break;
            case 1:
                returnDelay = new DelayData { Delay = Delay1, Gain = Gain1, Pan = Pan1, Dmp = Damping1 };
                break;
            case 2:
                returnDelay = new DelayData { Delay = Delay2, Gain = Gain2, Pan = Pan2, Dmp = Damping2 };
                break;
            case 3:
                returnDelay = new DelayData { Delay = Delay3, Gain = Gain3, Pan = Pan3, Dmp = Damping3 };
                break;
            case 4:
                returnDelay = new DelayData { Delay = Delay4, Gain = Gain4, Pan = Pan4, Dmp = Damping4 };
                break;
            default:
                // Any number outside 0 to 4 returns an all-zero tap instead of throwing.
                returnDelay = new DelayData { Delay = 0, Gain = 0, Pan = 0, Dmp = 0 };
                break;
            }
            return returnDelay;
        }
    }

    /// <summary>
    /// Modulation preset with two speeds and four delays. Like the delay preset, it only stores
    /// what the constructor receives.
    /// </summary>
    public class FxModulationPreset
    {
        public string Name { get; set; }
        public int Type { get; set; }
        public float Speed1 { get; set; }
        public float Speed2 { get; set; }
        public float Intensity { get; set; }
        public float Pan { get; set; }
        public float Feedback { get; set; }
        public float Fade { get; set; }
        public float Delay1 { get; set; }
        public float Delay2 { get; set; }
        public float Delay3 { get; set; }
        public float Delay4 { get; set; }

        /// <summary>
        /// After Name and Type the order is Speed1, Speed2, Intensity, Pan, Feedback and Fade, then
        /// Delay1 to Delay4.
        /// </summary>
        public FxModulationPreset(string p_Name, int p_Type, float p_Speed1, float p_Speed2, float p_Intensity, float p_Pan, float p_Feedback, float p_Fade, 
            float p_Delay1, float p_Delay2, float p_Delay3, float p_Delay4)
        {
            Name = p_Name;
            Type = p_Type;
            Speed1 = p_Speed1;
            Speed2 = p_Speed2;
            Intensity = p_Intensity;
            Pan = p_Pan;
            Feedback = p_Feedback;
            Fade = p_Fade;
            Delay1 = p_Delay1;
            Delay2 = p_Delay2;
            Delay3 = p_Delay3;
            Delay4 = p_Delay4;
        }
    }
}
