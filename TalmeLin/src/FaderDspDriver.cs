/*
 * Turns fader and mute events into one DSP gain parameter. It sends Min_DSP_dBs whenever the
 * channel is muted or the fader is at or below FaderCutoff_dBs, and the fader level otherwise.
 * Both handlers keep the last fader and mute values, so a mute change re-derives the level from
 * the stored fader position, and a fader change does the same with the stored mute state.
 * ChannelOpen records which case the last change took and is read back through GetChannelStatus.
 */
using SharedResources;
using TalmeLin;
using Galritra.Objects;

namespace TalmeLin
{
    public class FaderDspDriver
    {
        DspDriver FaderParameter;
        byte ChannelOpen;
        float FaderValueCurrent = DspDriver.Zero_dBs;
        /// <summary>
        /// 1 means not muted, and only then can the fader level pass through; it starts at 1.
        /// </summary>
        int MuteValueCurrent = 1;
        float savedValue = 1000; // Gain value saved so that don't send DSP update is changed 



        public FaderDspDriver()
        {
            FaderParameter = new DspDriver();
            // This is the default parameter ID, which SetParameterIDs replaces.
            FaderParameter.ParameterID = (uint)4;
        }

        /// <summary>
        /// When ChangeDection is false, the level is sent even if it equals the last one sent;
        /// otherwise an unchanged level is skipped. Because savedValue starts at 1000, the first
        /// call sends unless the computed level is exactly 1000.
        /// </summary>
        public void FaderValueChanged(float value,bool ChangeDection = true)
        {
            FaderValueCurrent = value;
            if (MuteValueCurrent == 1)
            {
                // ChannelOpen becomes 1 when the level is forced to the minimum, and 0 when the
                // fader value passes through.
                if (value <= DspDriver.FaderCutoff_dBs)
                {
                    FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
                    ChannelOpen = 1;
                }
                else
                {
                    FaderParameter.RealValue = value;
                    ChannelOpen = 0;
                }
            }
            else
            {
                FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
                ChannelOpen = 1;
            }
            if (savedValue != FaderParameter.RealValue || (ChangeDection == false))
            {
                FaderParameter.UpdateSmDsp();
            }

            savedValue = FaderParameter.RealValue;

        }

        /// <summary>
        /// Always sends, and records the sent level in savedValue, so savedValue tracks what was
        /// last sent. The branch logic copies FaderValueChanged, and the two must stay
        /// the same.
        /// </summary>
        public void MuteValueChanged(int value)
        {
            MuteValueCurrent = value;
            if (MuteValueCurrent == 1)
            {
                if (FaderValueCurrent <= DspDriver.FaderCutoff_dBs)
                {
                    FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
                    ChannelOpen = 1;
                }
                else
                {
                    FaderParameter.RealValue = FaderValueCurrent;
                    ChannelOpen = 0;
                }
            }
            else
            {
                FaderParameter.RealValue = DspDriver.Min_DSP_dBs;
                ChannelOpen = 1;
            }
            FaderParameter.UpdateSmDsp();
            savedValue = FaderParameter.RealValue;

        }

        public void SetModuleID(uint id)
        {
            FaderParameter.ModuleID = id;
        }

        public void SetParameterIDs(BaseObject.DspParameterIDs Fader)
        {
            FaderParameter.ParameterID = (uint)Fader;
        }

        public byte GetChannelStatus()
        {
            return ChannelOpen;
        }

    }
}
