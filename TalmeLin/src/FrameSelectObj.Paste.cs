/*
 * Pastes copied channel settings by having CheckChannelData turn a StateVarsBlock into
 * SpoofMessage objects and sending each message to a target channel. Paste chooses the targets
 * from the Input flag and the ChannelMode of CopyChannel. For input modes 5, 7 and 8, when
 * CheckChannelData reports NotVisible, Paste also covers the channel's PairedChannel. IsOdd,
 * applied to the channel's position in SystemInputChannelNames, decides which channel of the pair
 * gets the false flag and which gets true. Every message goes out the same way: SetServer, Parent,
 * SpoofData, then SendSpoof.
 */
using Galritra.Objects;
using System.Collections.Generic;
using System.Linq;

namespace TalmeLin
{
    public partial class FrameSelectObj : Galritra.Objects.AudioObject
    {
        /// <summary>
        /// Returns true for odd numbers, including negatives, because -3 % 2 is -1 in C#; the 0 and
        /// 1 checks give the same answers as the modulo line. A FindIndex miss of -1 therefore
        /// counts as odd.
        /// </summary>
        public bool IsOdd(int value)
        {
            if (value == 1)
            {
                return true;
            }
            else if (value == 0)
            {
                return false;
            }
            return value % 2 != 0;
        }
        /// <summary>
        /// CheckChannelData builds the messages for one target from CopyData; its bool argument is
        /// false for the first or only target and true for the second of a pair. When Input is
        /// true, CopyChannel must be an InputChannel or the cast throws.
        /// </summary>
        public void Paste(BaseObject Channel, bool Input, StateVarsBlock CopyData, bool Linked = false)
        {
            // Every CheckChannelData call overwrites NotVisible, but it is only read after the
            // first call in the mode 5, 7 and 8 branches.
            bool NotVisible = false;
            if (Input)
            {
                // In modes 5 and 7, each message is sent to the channel it was built from.
                if (((InputChannel)CopyChannel).ChannelMode == 5 || ((InputChannel)CopyChannel).ChannelMode == 7)
                {
                    // The first pass always uses Channel with false; if NotVisible comes back
                    // false, the pair is not touched and this list goes straight to Channel.
                    List<SpoofMessage> Spoofs = CheckChannelData(CopyData, Input, Channel, false, out NotVisible);
                    if (NotVisible)
                    {
                        // Channel must be an InputChannel here. Its position sets the order: index
                        // 3 is odd, so the paired channel is built and sent first with false and
                        // Channel second with true; index 2 keeps Channel's first list and sends
                        // the paired channel's list with true.
                        int DataIndex = BaseObject.SystemInputChannelNames.ToList().FindIndex(x => x == ((InputChannel)Channel).Name);
                        if (IsOdd(DataIndex))
                        {
                            // This replaces the first-pass list, which is never sent in this
                            // branch.
                            Spoofs = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, false, out NotVisible);
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                // SetServer gets the target's handle and this object's Handle, and
                                // Parent is set to the same target before SpoofData and SendSpoof
                                // run.
                                sm.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                sm.Parent = ((InputChannel)Channel).PairedChannel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                            Spoofs.Clear();
                            Spoofs = CheckChannelData(CopyData, Input, Channel, true, out NotVisible);
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                sm.SetServer(Channel.Handle, Handle);
                                sm.Parent = Channel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                        }
                        else
                        {
                            // Even index: Channel's false-flag list from the first pass is sent
                            // unchanged.
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                sm.SetServer(Channel.Handle, Handle);
                                sm.Parent = Channel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                            Spoofs.Clear();
                            // The paired channel is built with true because it comes second here.
                            Spoofs = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, true, out NotVisible);
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                sm.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                sm.Parent = ((InputChannel)Channel).PairedChannel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                        }
                    }
                    else
                    {
                        foreach (SpoofMessage sm in Spoofs)
                        {
                            sm.SetServer(Channel.Handle, Handle);
                            sm.Parent = Channel;
                            sm.SpoofData();
                            sm.SendSpoof();
                        }
                    }
                }
                else if (((InputChannel)CopyChannel).ChannelMode == 8)
                {
                    List<SpoofMessage> Spoofs = CheckChannelData(CopyData, Input, Channel, false, out NotVisible);
                    if (NotVisible)
                    {
                        int DataIndex = BaseObject.SystemInputChannelNames.ToList().FindIndex(x => x == ((InputChannel)Channel).Name);
                        if (IsOdd(DataIndex))
                        {
                            // Odd index: both lists are built from the paired channel; the
                            // false-flag list goes to Channel and the true-flag list to the paired
                            // channel.
                            Spoofs = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, false, out NotVisible);
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                sm.SetServer(Channel.Handle, Handle);
                                sm.Parent = Channel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                            Spoofs.Clear();
                            Spoofs = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, true, out NotVisible);
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                sm.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                sm.Parent = ((InputChannel)Channel).PairedChannel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                        }
                        else
                        {
                            // Even index: Channel's first-pass list goes to the paired channel,
                            // then a true-flag list built from Channel goes to Channel.
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                sm.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                sm.Parent = ((InputChannel)Channel).PairedChannel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                            Spoofs.Clear();
                            Spoofs = CheckChannelData(CopyData, Input, Channel, true, out NotVisible);
                            foreach (SpoofMessage sm in Spoofs)
                            {
                                sm.SetServer(Channel.Handle, Handle);
                                sm.Parent = Channel;
                                sm.SpoofData();
                                sm.SendSpoof();
                            }
                        }
                    }
                    else
                    {
                        // NotVisible false: as in modes 5 and 7, the first list goes to Channel.
                        foreach (SpoofMessage sm in Spoofs)
                        {
                            sm.SetServer(Channel.Handle, Handle);
                            sm.Parent = Channel;
                            sm.SpoofData();
                            sm.SendSpoof();
                        }
                    }
                }
                else
                {
                    // Other input modes: no pairing, just one false-flag list for Channel, and
                    // Channel need not be an InputChannel.
                    List<SpoofMessage> Spoofs = CheckChannelData(CopyData, Input, Channel, false, out NotVisible);
                    foreach (SpoofMessage sm in Spoofs)
                    {
                        sm.SetServer(Channel.Handle, Handle);
                        sm.Parent = Channel;
                        sm.SpoofData();
                        sm.SendSpoof();
                    }
                }

            }
            else
            {
                // Non-input path: the same single pass, with neither CopyChannel nor Channel cast
                // to InputChannel.
                List<SpoofMessage> Spoofs = CheckChannelData(CopyData, Input, Channel, false, out NotVisible);
                foreach (SpoofMessage sm in Spoofs)
                {
                    sm.SetServer(Channel.Handle, Handle);
                    sm.Parent = Channel;
                    sm.SpoofData();
                    sm.SendSpoof();
                }
            }
        }
    }
}
