using System;
using System.Diagnostics;

namespace SharedResources
{
    /// <summary>
    /// Helpers for logging exceptions.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>The source line where the exception was thrown; 0 when unknown (no debug symbols or no exception).</summary>
        public static int GetExceptionLine(Exception ex)
        {
            if (ex == null)
            {
                return 0;
            }
            StackFrame frame = new StackTrace(ex, true).GetFrame(0);
            return frame == null ? 0 : frame.GetFileLineNumber();
        }
    }
}
