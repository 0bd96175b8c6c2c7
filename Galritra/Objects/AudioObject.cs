using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// Base of every audio object of the rack (channels, groups, controllers).
    /// </summary>
    public partial class AudioObject : BaseObject
    {
        public AudioObject(DeviceManager dm)
        {
            MyDeviceManager = dm;
        }

        /// <summary>The device manager that owns the object and routes its messages.</summary>
        public DeviceManager MyDeviceManager { get; set; }

        internal override DeviceManager Manager
        {
            get { return MyDeviceManager; }
        }

        /// <summary>The DSP module the object's drivers address.</summary>
        public uint ModuleID { get; set; }

        /// <summary>While set, recalls also change values marked safe.</summary>
        public static bool UnSafeRecall { get; set; }

        /// <summary>Makes the current values the defaults.</summary>
        public virtual void CopyDefaultValues()
        {
        }

        /// <summary>Sends the object's values to the DSP once at start-up.</summary>
        public virtual void OutputDefaultValuestoDSP()
        {
        }

        /// <summary>Routes a pan position to the groups the object feeds.</summary>
        public virtual void ProcessPanToGroups(float PanValue, Pan_States panState, bool SubPan)
        {
        }

        /// <summary>Routes a balance position to the groups the object feeds.</summary>
        public virtual void ProcessBalanceToGroups(float PanValue, Pan_States panState)
        {
        }

        /// <summary>A byte value read back from an IO rack.</summary>
        public virtual void UpdateFromRackByte(ushort patch, byte data)
        {
        }

        /// <summary>A float value read back from an IO rack.</summary>
        public virtual void UpdateFromRackFloat(ushort patch, float data)
        {
        }

        /// <summary>A safe flag read back from an IO rack.</summary>
        public virtual void UpdateFromRackSafe(ushort patch, bool data)
        {
        }

        /// <summary>An IO rack of type A has reported.</summary>
        public virtual void UpdateFromRacktypeA()
        {
        }

        /// <summary>An IO rack of type B has reported.</summary>
        public virtual void UpdateFromRacktypeB()
        {
        }
    }
}
