namespace Galritra.Objects
{
    /// <summary>
    /// Base of every audio object of the rack (channels, groups, controllers).
    /// </summary>
    public partial class AudioObject : BaseObject
    {
    }
}
