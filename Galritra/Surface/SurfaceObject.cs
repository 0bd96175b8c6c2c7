using Galritra.Objects;

namespace Galritra
{
    /// <summary>
    /// An object of a control surface (a strip controller, the layer controller, a switch). Its
    /// Parent is the surface's device manager.
    /// </summary>
    public partial class SurfaceObject : BaseObject
    {
        public SurfaceObject(DeviceManager dm)
        {
            Parent = dm;
        }

        /// <summary>
        /// What a bank of encoders is controlling.
        /// </summary>
        public enum EncoderControllerModes
        {
            ENCODER_MODE_OUTPUT_BUS_FADER
        }
    }
}
