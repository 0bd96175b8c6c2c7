/*
 * Pastes copied channel data onto a target channel by getting lists of spoof messages from
 * CheckChannelData and sending each message to the target. Paste reads CopyChannel, which must be
 * set beforehand, to choose between sending to one target and sending to a target plus its
 * PairedChannel. In the paired modes, the target's position in SystemInputChannelNames, tested
 * with IsOdd, decides which channel of the pair gets the list built with flag false and which gets
 * the one built with flag true. CheckChannelData also reports through its out parameter whether
 * the target is stereo or multi.
 */
using System.Linq;
using Galritra;
using Galritra.Data;
using Galritra.Core;
using Etype_StoredFiles;
using Galritra.Objects;


namespace TalmeLin
{
    public partial class FrameSelectObj : AudioObject
    {
        /// <summary>
        /// Source channel of the copied data. Paste casts it to InputChannel whenever Input is
        /// true, so it must hold an InputChannel before such a call or the cast throws.
        /// </summary>
        public BaseObject CopyChannel { get; set; }


        /// <summary>
        /// Parity test on a zero-based index: 0 and 2 are even, 1 and 3 are odd. Negative values
        /// also count as odd, since -1 % 2 is -1, so a name that FindIndex cannot find (result -1)
        /// takes the odd branch.
        /// </summary>
        public bool IsOdd(int value)
        {

            // Shortcuts for 1 and 0, giving the same result as the modulo test below.
            if (value == 1) { return true; }
            if (value == 0) { return false; }
            return value % 2 != 0;

        }

        /// <summary>
        /// Sends CopyData to Channel, and in the stereo, multimono and stereo pair modes to its
        /// PairedChannel as well. Input selects the input-channel path; when it is false, one list
        /// goes to Channel alone.
        /// </summary>
        public void Paste(BaseObject Channel, bool Input, StateVarsBlock CopyData, bool Linked = false)
        {
            bool IsStereoOrMulti;
            if (Input == true)
            {
                if (((InputChannel)CopyChannel).ChannelMode == 5 || ((InputChannel)CopyChannel).ChannelMode == 7) // If stereo or multimono
                {
                    // Check in case its a mono channel selector
                    var mySpoofList = CheckChannelData(CopyData, Input, Channel, false, out IsStereoOrMulti);
                    // The list above was built for Channel with flag false. If the target is
                    // neither stereo nor multi, that list goes to Channel alone in the else
                    // branch.
                    if (IsStereoOrMulti)
                    {
                        // Zero-based position of the target among the system input names, matched
                        // by Name. Its parity decides which channel of the pair receives the
                        // flag-false list.
                        int ChannelIndex = BaseObject.SystemInputChannelNames.ToList().FindIndex(x => x == ((InputChannel)Channel).Name);
                        // Odd index, e.g. 3: the flag-false list is rebuilt for PairedChannel and
                        // sent there, replacing the list from above. Channel then receives a
                        // flag-true list.
                        if (IsOdd(ChannelIndex))
                        {
                            mySpoofList = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, false, out IsStereoOrMulti);
                            foreach (SpoofMessage aSpoof1 in mySpoofList)
                            {
                                // Each message is addressed with the target's handle and this
                                // object's Handle and parented to the target, then SpoofData and
                                // SendSpoof are called in that order.
                                aSpoof1.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                aSpoof1.Parent = ((InputChannel)Channel).PairedChannel;
                                aSpoof1.SpoofData();
                                aSpoof1.SendSpoof();
                            }
                            // Empties the finished list before the variable takes the next one.
                            mySpoofList.Clear();
                            mySpoofList = CheckChannelData(CopyData, Input, Channel, true, out IsStereoOrMulti);
                            foreach (SpoofMessage aSpoof in mySpoofList)
                            {
                                aSpoof.SetServer(Channel.Handle, Handle);
                                aSpoof.Parent = Channel;
                                aSpoof.SpoofData();
                                aSpoof.SendSpoof();
                            }
                        }
                        else
                        {
                            // Even index, e.g. 2: the flag-false list already built for Channel
                            // goes to Channel, then PairedChannel receives a list built for it
                            // with flag true.
                            foreach (SpoofMessage aSpoof1 in mySpoofList)
                            {
                                aSpoof1.SetServer(Channel.Handle, Handle);
                                aSpoof1.Parent = Channel;
                                aSpoof1.SpoofData();
                                aSpoof1.SendSpoof();
                            }
                            mySpoofList.Clear();
                            mySpoofList = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, true, out IsStereoOrMulti);
                            foreach (SpoofMessage aSpoof in mySpoofList)
                            {
                                aSpoof.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                aSpoof.Parent = ((InputChannel)Channel).PairedChannel;
                                aSpoof.SpoofData();
                                aSpoof.SendSpoof();
                            }
                        }
                    }
                    else
                    {
                        // Just a mono channel selector
                        foreach (SpoofMessage aSpoof in mySpoofList)
                        {
                            aSpoof.SetServer(Channel.Handle, Handle);
                            aSpoof.Parent = Channel;
                            aSpoof.SpoofData();
                            aSpoof.SendSpoof();
                        }
                    }
                }
                else if (((InputChannel)CopyChannel).ChannelMode == 8) // If stereo pair
                {
                    // Check in case its a mono channel selector
                    var mySpoofList = CheckChannelData(CopyData, Input, Channel, false, out IsStereoOrMulti);
                    if (IsStereoOrMulti)
                    {
                        int ChannelIndex = BaseObject.SystemInputChannelNames.ToList().FindIndex(x => x == ((InputChannel)Channel).Name);
                        if (IsOdd(ChannelIndex))
                        {
                            // Odd index: this list is built from PairedChannel with flag false but
                            // addressed to Channel. The flag-true list that follows is also built
                            // from PairedChannel and goes to PairedChannel.
                            mySpoofList = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, false, out IsStereoOrMulti);
                            foreach (SpoofMessage aSpoof1 in mySpoofList)
                            {
                                aSpoof1.SetServer(Channel.Handle, Handle);
                                aSpoof1.Parent = Channel;
                                aSpoof1.SpoofData();
                                aSpoof1.SendSpoof();
                            }
                            mySpoofList.Clear();
                            mySpoofList = CheckChannelData(CopyData, Input, ((InputChannel)Channel).PairedChannel, true, out IsStereoOrMulti);
                            foreach (SpoofMessage aSpoof in mySpoofList)
                            {
                                aSpoof.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                aSpoof.Parent = ((InputChannel)Channel).PairedChannel;
                                aSpoof.SpoofData();
                                aSpoof.SendSpoof();
                            }
                        }
                        else
                        { 
                            // Even index: the flag-false list built from Channel above is
                            // addressed to PairedChannel. A flag-true list built from Channel then
                            // goes back to Channel.
                            foreach (SpoofMessage aSpoof1 in mySpoofList)
                            {
                                aSpoof1.SetServer(((InputChannel)Channel).PairedChannel.Handle, Handle);
                                aSpoof1.Parent = ((InputChannel)Channel).PairedChannel;
                                aSpoof1.SpoofData();
                                aSpoof1.SendSpoof();
                            }
                            mySpoofList.Clear();
                            mySpoofList = CheckChannelData(CopyData, Input, Channel, true, out IsStereoOrMulti);
                            foreach (SpoofMessage aSpoof in mySpoofList)
                            {
                                aSpoof.SetServer(Channel.Handle, Handle);
                                aSpoof.Parent = Channel;
                                aSpoof.SpoofData();
                                aSpoof.SendSpoof();
                            }
                        }
                    }
                    else
                    {
                        // Just a mono channel selector
                        foreach (SpoofMessage aSpoof in mySpoofList)
                        {
                            aSpoof.SetServer(Channel.Handle, Handle);
                            aSpoof.Parent = Channel;
                            aSpoof.SpoofData();
                            aSpoof.SendSpoof();
                        }
                    }
                }
                else
                {
                    // Any other channel mode: a single flag-false list goes to Channel, with no
                    // pairing and no index lookup.
                    var mySpoofList = CheckChannelData(CopyData, Input, Channel, false, out IsStereoOrMulti);
                    foreach (SpoofMessage aSpoof in mySpoofList)
                    {
                        aSpoof.SetServer(Channel.Handle, Handle);
                        aSpoof.Parent = Channel;
                        aSpoof.SpoofData();
                        aSpoof.SendSpoof();
                    }
                }
            }
            else
            {
                // Output path: CopyChannel is not read here, so it need not be an InputChannel.
                // One flag-false list goes to Channel.
                var mySpoofList = CheckChannelData(CopyData, Input, Channel, false, out IsStereoOrMulti);
                foreach (SpoofMessage aSpoof in mySpoofList)
                {
                    aSpoof.SetServer(Channel.Handle, Handle);
                    aSpoof.Parent = Channel;
                    aSpoof.SpoofData();
                    aSpoof.SendSpoof();
                }
            }
        }
    }
}
