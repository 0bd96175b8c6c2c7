/*
 * Owns the fixed set of effect units for an audio device. The constructor creates, numbers and
 * registers each unit in the device's handle and name maps, and later calls are passed to every
 * unit in array order. OutputDefaultValuestoDSP sends each unit's defaults first and only then
 * starts a timer that keeps asking all units to Calculate. Messages other than SV_UPDATE and
 * SET_SV go to the base AudioObject.
 */
using System;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib;  //for various Galritra binary messages
using Galritra.Messages;
using Galritra.Objects;
using System.Windows.Threading;

namespace TalmeLin
{
    public class FxControllerObj : AudioObject
    {
        private readonly FxUnitObj[] FxArray;
        private readonly System.Windows.Threading.DispatcherTimer CalculateTimer = new System.Windows.Threading.DispatcherTimer();
        private DeviceManager Mydm;

        public FxControllerObj(DeviceManager dm) : base(dm)
        {
            Mydm = dm;
            //Objects must be named with a number at the end to facilitate midi addresses.
            FxArray = new FxUnitObj[Galritra.Objects.BaseObject.MaxNumberOfFx];
            // currentHandle++ hands out the counter's current value and then advances it, so the
            // units get consecutive handles. The cast throws if dm is not an AudioDevice.
            for (int count = 0; count < FxArray.Count(); count++)
            {
                //Build the Modulation and Delay objects
                FxArray[count] = new FxUnitObj(Mydm, count + 1);
                //Assign a handle
                FxArray[count].Handle = ((AudioDevice)Mydm).currentHandle++;
                //Assign a parent
                FxArray[count].Parent = Mydm;
                // Module IDs start at zero, while the unit number and the name suffix start at
                // one. For example, count 0 gets module 0, unit 1 and a name ending in "01"; the
                // D2 format pads 1 to "01" and leaves 12 as "12".
                FxArray[count].SetupModuleID((UInt32)count);
                //Assign a name
                string name = string.Format("{0}{1:D2}", Galritra.Objects.BaseObject.FxUnitName, count + 1);
                FxArray[count].Name = name;
                //Remember it
                ((AudioDevice)Mydm).ObjectMap.Add(FxArray[count].Handle, FxArray[count]);
                ((AudioDevice)Mydm).ObjectNameMap.Add(FxArray[count].Name, FxArray[count]);
            }
        }
        /// <summary>
        /// Returns 0 whatever the base call returns. For the two SV message types it only reads
        /// SvParamID so that the catch block can name it in the log. If the cast to DataMsg fails,
        /// the logged ID is still 0.
        /// </summary>
        public override UInt16 EntryPointMessage(Message message)
        {
            UInt16 svParamID = 0;
            try
            {
                switch (message.MessageType)
                {
                    case Galritra.Messages.Message.eMsgType.SV_UPDATE:
                        {
                            DataMsg dataMsg = (DataMsg)message;
                            svParamID = dataMsg.SvParamID;
                        }
                        break;
                    case Galritra.Messages.Message.eMsgType.SET_SV:
                        {
                            DataMsg dataMsg = (DataMsg)message;
                            svParamID = dataMsg.SvParamID;
                        }
                        break;
                    default:
                        base.EntryPointMessage(message);
                        break;


                }
            }
            catch (Exception e)
            {
                Logger.Write(String.Format("Can't find {0} SV in this object", svParamID), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(e.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Galritra.Objects.BaseObject.dumpStack(); //called to dump stack after exception
            }
            return 0;
        }

        public void CheckGlobalDelay(float SvID)
        {
            // Passes the same SvID to every unit in turn.
            for (int count = 0; count < FxArray.Count(); count++)
            {
                FxArray[count].UpdateGlobalDelay(SvID);
            }

        }

        public override void OutputDefaultValuestoDSP()
        {
            // The timer is created in a field initializer, so its Tick handler runs on the
            // dispatcher of the thread that constructed this object.
            CalculateTimer.Interval = TimeSpan.FromMilliseconds(1);
            CalculateTimer.Tick += CalculateTimerCallBack;

            for (int count = 0; count < FxArray.Count(); count++)
            {
                FxArray[count].OutputDefaultValuestoDSP();
            }
            // The timer starts only after every unit has sent its defaults, so Calculate never
            // runs before those values are out.
            CalculateTimer.Start();
        }

        public void CalculateTimerCallBack(object sender, EventArgs e)
        {
            for (int count = 0; count < FxArray.Count(); count++)
            {
                FxArray[count].Calculate();
            }
        }

        /// <summary>
        /// Only writes the object's name to the console. No unit values are changed here.
        /// </summary>
        public override void restoreDefaultValues()
        {
            System.Console.WriteLine("RestoreDefaultValues for {0}", this.Name);
        }

    }
}
