namespace Galritra.Messages
{
    /// <summary>
    /// A message between objects and servers.
    /// </summary>
    public partial class Message
    {
    }
}
