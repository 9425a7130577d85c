/*
 * Writes to the event log under the source Application: errors always, other entry types only when
 * fullLogging is set.
 */
using System.Diagnostics;

namespace CommonHelper
{
    public static class Helper
    {
        public static void WriteToApplicationLog(string message, EventLogEntryType type, bool fullLogging)
        {
            if (type == EventLogEntryType.Error || fullLogging)
                EventLog.WriteEntry("Application", message, type);
        }
    }
}
