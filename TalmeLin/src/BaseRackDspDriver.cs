/*
 * Builds the per-rack table of DSP driver objects for the rack number it is given. There is one
 * mute driver per output, one socket driver per slot of the public OutputSocketDriver array, and
 * one ident driver per input. Each driver gets its array index as socket address and the rack
 * number as a byte. The two status methods do nothing here, but they are virtual, so a derived
 * driver can give them behaviour.
 */
using Galritra.Objects;
using Galritra.Messages;
using System.Net.Sockets;
using System.Collections.Concurrent;

namespace TalmeLin
{
    #region BaseRackDspDriver class

    public class BaseRackDspDriver
    {

        /// <summary>
        /// Sized by NumberOfOutputPerRack. OutputSocketDriver below is sized by
        /// MaxNumberOfOutputsPerRack, so the two output arrays can differ in length.
        /// </summary>
        protected OutputMuteDriver[] OutputParameter = new OutputMuteDriver[BaseObject.NumberOfOutputPerRack];
        protected InputIdentDriver[] inputParameter = new InputIdentDriver[BaseObject.NumberOfInputsPerRack];
        
        /// <summary>
        /// Every driver stores this as a byte, so a rack number above 255 wraps, for example 257
        /// becomes 1.
        /// </summary>
        protected int RackNumber;


        public BaseRackDspDriver(int RNumber)
        {
          
            RackNumber = RNumber;

            for (int ioutuput = 0; ioutuput < BaseObject.NumberOfOutputPerRack; ioutuput++)
            {
                
                OutputParameter[ioutuput] = new OutputMuteDriver();
                OutputParameter[ioutuput].SocketAddr = (ushort)ioutuput;
                OutputParameter[ioutuput].RackNumber = (byte)RackNumber;
                OutputParameter[ioutuput].MegaCommsChannel = 4;
                OutputParameter[ioutuput].SwitchData = 1;
              
            }

             // Field initializers run before the constructor body, so the array declared further
             // down already exists here. The loop bound is its own Length rather than the output
             // count used above.
             for (int i = 0; i < this.OutputSocketDriver.Length; i++)
            {
                this.OutputSocketDriver[i] = new OutputSocketDriver();
                this.OutputSocketDriver[i].SocketAddr = (ushort)i;
                this.OutputSocketDriver[i].RackNumber = (byte)RackNumber;
                this.OutputSocketDriver[i].MegaCommsChannel = 4;
                this.OutputSocketDriver[i].PacketAddrProperty = (ushort)i;
                this.OutputSocketDriver[i].PacketDataProperty = 255;
            }


            for (int iinput = 0; iinput < BaseObject.NumberOfInputsPerRack; iinput++)
            {

                inputParameter[iinput] = new InputIdentDriver();
                inputParameter[iinput].SocketAddr = (ushort)iinput;
                inputParameter[iinput].DspParameter = (ushort)iinput;
                inputParameter[iinput].RackNumber = (byte)RackNumber;
                inputParameter[iinput].MegaCommsChannel = 4;
                inputParameter[iinput].SwitchData = 0;

            }
           
            
           
        }
        
        public OutputSocketDriver[] OutputSocketDriver = new OutputSocketDriver[Galritra.Objects.BaseObject.MaxNumberOfOutputsPerRack];

        /// <summary>
        /// The base version ignores both arguments.
        /// </summary>
        public virtual void OutputMuteStatus(int Ch, int value)
        {



        }
        public virtual void InputIdentStatus(int Ch, int value)
        {
           
        }



    }
    #endregion

}
