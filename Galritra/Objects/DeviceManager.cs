namespace Galritra.Objects
{
    /// <summary>
    /// A device (the audio rack, a surface): owns its objects and routes messages between them
    /// and the other servers.
    /// </summary>
    public partial class DeviceManager : BaseObject
    {
    }
}
