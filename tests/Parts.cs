using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    /// <summary>Reads a private part of an object, as a driver's FPGA gain driver.</summary>
    internal static class Parts
    {
        internal static T Part<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Runs a driver call whose FPGA send stops at MainWindow's link (UpdateFpga reads
        /// MainWindow.AudioClientThread, a WPF type that does not load under Mono).
        /// </summary>
        internal static void Fpga(Action send)
        {
            Exception e = Record.Exception(send);
            Assert.True(e is BadImageFormatException || e is FileNotFoundException, e?.ToString());
        }
    }
}
