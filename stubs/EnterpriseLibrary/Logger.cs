// Stand-in for Microsoft.Practices.EnterpriseLibrary.Logging.Logger (Enterprise Library logging,
// which no registry serves): each entry is written to the console.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public static class Logger
    {
        public static void Write(object message)
        {
            Console.WriteLine(message);
        }

        public static void Write(object message, string category)
        {
            Console.WriteLine("[{0}] {1}", category, message);
        }

        public static void FlushContextItems()
        {
            Console.Out.Flush();
        }
    }
}
