// Stand-in for Microsoft.Practices.EnterpriseLibrary.Logging.EventLogEntry (Enterprise Library
// logging, which no registry serves). MainSurfaceDm.cs names it in a using alias and uses no member.
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>A log entry meant for the event log.</summary>
    public class EventLogEntry
    {
    }
}
