/*
 * Extends DspDriver with three virtual hooks for sending a byte, mic tracking and mic offset; each
 * is empty here.
 */
using System.Net.Sockets;
using System.Windows;
using System.Timers;
using System.IO.Ports;

namespace TalmeLin.Dspdrivers
{
    public class GenericIO_Driver : DspDriver
    {

        public virtual void SendData(byte data)
        {

        }

        public virtual void MicTracking(byte data) {


        }

        public virtual void MicOffset(float data)
        {

        }
    }
}
