using System;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    /// <summary>
    /// Root of every object of the console framework.
    /// </summary>
    public partial class BaseObject
    {
        /// <summary>
        /// Logs the calling thread's stack; the callers use it in catch blocks after logging.
        /// </summary>
        public static void dumpStack()
        {
            Logger.Write("Stack: " + new StackTrace(1, true));
        }
    }
}
