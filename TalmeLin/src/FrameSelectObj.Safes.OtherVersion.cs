/*
 * Sets the automation-safe flags on an input or output channel's state variables, either from a
 * packed byte block or from one boolean applied to chosen parameter groups. SetAssignSafe passes a
 * full block to AssignFullSafeData. For an input channel in mode 5 it does the same for the paired
 * channel. AssignFullSafeData walks the shared group lists in a fixed order and reads one byte per
 * group, so the block layout depends on the order and sizes of InputGainA/B/AB, InputList and
 * OutputList. AssignPartSafeData sets a single boolean on every parameter in the groups it is
 * given.
 */
using Galritra.Objects;
using Galritra.Objects.StateVarsIO;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;

namespace TalmeLin
{
  public partial class FrameSelectObj : AudioObject
  {
    public void SetAssignSafe(BaseObject Channel, bool Input, StateVarsBlock SafeData, bool IncludePatching = true, bool IgnoreSafefalse = false)
    {
      this.AssignFullSafeData(Channel, Input, SafeData);
      // Short-circuit matters here: the cast to InputChannel only runs when Input is true, so
      // output channels never reach it.
      if (!Input || ((InputChannel) Channel).ChannelMode != 5)
        return;
      this.AssignFullSafeData(((InputChannel) Channel).PairedChannel, Input, SafeData);
    }

    /// <summary>
    /// Doet de partciele control safeflags
    /// </summary>
    public void AssignPartSafeData(
      BaseObject Channel,
      bool Input,
      List<List<SpoofMessage>> DataList,
      bool PartChange)
    {
      if (Input)
      {
        foreach (List<SpoofMessage> spoofMessageList in DataList)
        {
          foreach (SpoofMessage spoofMessage in spoofMessageList)
          {
            // The mic amp flag is not set directly; it goes through MicInputSection with both
            // trailing arguments true, as in the A+B case of the full path.
            if (spoofMessage == this.MicAmpSp)
            {
              ((InputChannel) Channel).MicInputSection.Process_MicAmpSafe(PartChange, true, true);
            }
            else
            {
              // Only for the InputGainAB list: reaching InputMainA_AudioPatchSp ends the inner
              // loop. That message and any after it in the same group keep their old flag, and the
              // outer loop moves on to the next group.
              if (DataList == this.InputGainAB && spoofMessage == this.InputMainA_AudioPatchSp)
                break;
              ((InputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = PartChange;
            }
          }
        }
      }
      else
      {
        // Output groups have no special cases here, unlike the full path, where NameSp goes
        // through ProcessNameSafe.
        foreach (List<SpoofMessage> spoofMessageList in DataList)
        {
          foreach (SpoofMessage spoofMessage in spoofMessageList)
            ((OutputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = PartChange;
        }
      }
    }

    private void AssignFullSafeData(BaseObject Channel, bool Input, StateVarsBlock SafeData)
    {
      try
      {
        // With fewer than two bytes nothing changes. Longer blocks are not checked against the
        // list sizes, so a short block throws partway through. The catch below logs that, and the
        // flags already set stay in place.
        if (SafeData.Data.Length < 2)
          return;
        StateVars stateVars;
        // Output data is read from byte 0. Input data starts at byte 3, after the selector bytes.
        int index1 = 0;
        if (Input)
        {
          index1 = 3;
          // Data[0] is tested before Data[1], so a block with both bytes set to 1 is treated as
          // Main A.
          if (SafeData.Data[0] == (byte) 1)
          {
            // Main A
            foreach (List<SpoofMessage> spoofMessageList in this.InputGainA)
            {
              foreach (SpoofMessage spoofMessage in spoofMessageList)
              {
                if (spoofMessage == this.MicAmpSp)
                  ((InputChannel) Channel).MicInputSection.Process_MicAmpSafe(Convert.ToBoolean(SafeData.Data[index1]), true, false);
                else
                  ((InputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
              }
              ++index1;
            }
            // The index is reset so the InputGainB loop counts up from 3 again. InputList data
            // therefore starts at 3 plus the number of InputGainB groups; with 4 groups it starts
            // at byte 7.
            index1 = 3;
            foreach (List<SpoofMessage> spoofMessageList in this.InputGainB)
            {
              foreach (SpoofMessage spoofMessage in spoofMessageList)
              {
                // In Main A every B-side parameter is cleared to false, the mic amp included,
                // whatever the block holds.
                if (spoofMessage == this.MicAmpSp)
                  ((InputChannel) Channel).MicInputSection.Process_MicAmpSafe(false, false, false);
                else
                  ((InputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = false;
              }
              ++index1;
            }
          }
          else if (SafeData.Data[1] == (byte) 1)
          {
            // Main B
            foreach (List<SpoofMessage> spoofMessageList in this.InputGainA)
            {
              foreach (SpoofMessage spoofMessage in spoofMessageList)
              {
                if (spoofMessage == this.MicAmpSp)
                  ((InputChannel) Channel).MicInputSection.Process_MicAmpSafe(false, true, false);
                else
                  ((InputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = false;
              }
              ++index1;
            }
            // As in Main A, the index ends at 3 plus the InputGainB group count, so later fields
            // sit at the same offsets in both modes.
            index1 = 3;
            foreach (List<SpoofMessage> spoofMessageList in this.InputGainB)
            {
              foreach (SpoofMessage spoofMessage in spoofMessageList)
              {
                if (spoofMessage == this.MicAmpSp)
                  ((InputChannel) Channel).MicInputSection.Process_MicAmpSafe(Convert.ToBoolean(SafeData.Data[index1]), false, false);
                else
                  ((InputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
              }
              ++index1;
            }
          }
          else
          {
            // Main A+B
            foreach (List<SpoofMessage> spoofMessageList in this.InputGainAB)
            {
              foreach (SpoofMessage spoofMessage in spoofMessageList)
              {
                if (spoofMessage == this.MicAmpSp)
                  ((InputChannel) Channel).MicInputSection.Process_MicAmpSafe(Convert.ToBoolean(SafeData.Data[index1]), true, true);
                else
                  ((InputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
              }
              // In A+B mode, InputList data starts at 3 plus the number of InputGainAB groups.
              ++index1;
            }
          }
          foreach (List<List<SpoofMessage>> lists in this.InputList)
          {
            // Every group other than FakeBusses takes one byte. FakeBusses always takes three
            // bytes, however many outputs there are.
            if (lists != this.FakeBusses)
            {
              foreach (List<SpoofMessage> spoofMessageList in lists)
              {
                foreach (SpoofMessage spoofMessage in spoofMessageList)
                  ((InputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
                ++index1;
              }
            }
            else
            {
              int num1 = index1;
              int num2 = index1 + 1;
              int num3 = index1 + 2;
              for (int index5 = 0; index5 < BaseObject.MaxOutputChannels; ++index5)
              {
                // Each output has a switch state variable on the surface manager's audio device.
                // Its value picks which of the three bytes applies. If the ID is missing,
                // stateVars is null, reading Data throws, and the catch logs it.
                int index6 = 205 + index5;
                ((AudioDevice) this.MySurfaceManager).SvMap.TryGetValue((Galritra.Objects.StateVariablesIds.StateVariableIDs.AudioDeviceIDs) index6, out stateVars);
                // Two outputs share one array element. For example, index5 = 5 gives index7 = 2
                // and, being odd, uses Busses[1].
                int index7 = index5 / 2;
                // Switch values other than 0, 1 and 2 leave that output's bus flags unchanged.
                switch (((StateVarsSwitch) stateVars).Data)
                {
                  case 0:
                    // Even outputs map to Busses[0] and odd outputs to Busses[1]. For example,
                    // index5 = 4 with switch 1 sets element 2 of each Busses[0] array from
                    // Data[num2].
                    if (index5 % 2 == 0)
                    {
                      foreach (SpoofMessage[] spoofMessageArray in this.Busses[0])
                        ((InputChannel) Channel).getSV(spoofMessageArray[index7].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[num1]);
                      break;
                    }
                    foreach (SpoofMessage[] spoofMessageArray in this.Busses[1])
                      ((InputChannel) Channel).getSV(spoofMessageArray[index7].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[num1]);
                    break;
                  case 1:
                    if (index5 % 2 == 0)
                    {
                      foreach (SpoofMessage[] spoofMessageArray in this.Busses[0])
                        ((InputChannel) Channel).getSV(spoofMessageArray[index7].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[num2]);
                      break;
                    }
                    foreach (SpoofMessage[] spoofMessageArray in this.Busses[1])
                      ((InputChannel) Channel).getSV(spoofMessageArray[index7].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[num2]);
                    break;
                  case 2:
                    // The test is inverted here, but the mapping matches cases 0 and 1: odd to
                    // Busses[1], even to Busses[0].
                    if (index5 % 2 != 0)
                    {
                      foreach (SpoofMessage[] spoofMessageArray in this.Busses[1])
                        ((InputChannel) Channel).getSV(spoofMessageArray[index7].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[num3]);
                      break;
                    }
                    foreach (SpoofMessage[] spoofMessageArray in this.Busses[0])
                      ((InputChannel) Channel).getSV(spoofMessageArray[index7].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[num3]);
                    break;
                }
              }
              // Skips past the three FakeBusses bytes so the next list reads its own data.
              index1 += 3;
            }
          }
        }
        else
        {
          // Holds the byte read for GEQ_OnSp. It stays 0 until that message is reached.
          byte num1 = 0;
          foreach (List<List<SpoofMessage>> lists in this.OutputList)
          {
            if (lists != this.FakeMatrix)
            {
              foreach (List<SpoofMessage> spoofMessageList in lists)
              {
                foreach (SpoofMessage spoofMessage in spoofMessageList)
                {
                  // NameSp goes through ProcessNameSafe instead of the flag setter, and it does
                  // not update num1.
                  if (spoofMessage != this.NameSp)
                  {
                    ((OutputChannel) Channel).getSV(spoofMessage.SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
                    if (spoofMessage == this.GEQ_OnSp)
                      num1 = SafeData.Data[index1];
                  }
                  else
                    ((OutputChannel) Channel).ProcessNameSafe(Convert.ToBoolean(SafeData.Data[index1]));
                }
                // One byte per group, shared by every message in the group.
                ++index1;
              }
            }
            else
            {
              // A single byte sets the enable, name, on and gain flags of every output's bus.
              for (int index5 = 0; index5 < BaseObject.MaxOutputChannels; ++index5)
              {
                ((OutputChannel) Channel).getSV(this.Bus_EnableSp[index5].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
                ((OutputChannel) Channel).getSV(this.Bus_NameSp[index5].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
                ((OutputChannel) Channel).getSV(this.Bus_OnSwSp[index5].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
                ((OutputChannel) Channel).getSV(this.Bus_GainSp[index5].SvParamID).AutomationSafeFlag = Convert.ToBoolean(SafeData.Data[index1]);
              }
              ++index1;
            }
            // This loop sits inside the OutputList loop, so it runs after each list. Each time, it
            // sets the 31 entries of every GEQList[0] array from the current num1, so the final
            // pass uses the GEQ_OnSp byte.
            for (int index8 = 0; index8 < 31; ++index8)
            {
              foreach (SpoofMessage[] spoofMessageArray in this.GEQList[0])
                ((OutputChannel) Channel).getSV(spoofMessageArray[index8].SvParamID).AutomationSafeFlag = Convert.ToBoolean(num1);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The exception is logged under the process name and not rethrown, so the caller gets no
        // sign of it.
        Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write((object) string.Format("Exception {0}", (object) ex), ClassSettings.Default.ProcessName);
      }
    }

    /// <summary>The type of frame.</summary>
    public enum FrameType : ushort
    {
      Copy,
      Safe,
      Linked,
      CopyWithOutMode,
    }
  }
}
