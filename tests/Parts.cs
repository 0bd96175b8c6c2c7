using System.Reflection;

namespace Tests
{
    /// <summary>Reads a private part of an object, as a driver's FPGA gain driver.</summary>
    internal static class Parts
    {
        internal static T Part<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }
}
