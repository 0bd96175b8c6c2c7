namespace Galritra.Objects
{
    /// <summary>
    /// One hardware switch (key with LED) of the surface.
    /// </summary>
    public class SwitchObj : BaseObject
    {
    }
}
