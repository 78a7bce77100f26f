// Stands in for the Acr library's log (Acr.Logging; not served here), written from its callers: a line
// goes, with its category, to the process's debug/trace listeners.
using System.Diagnostics;

namespace Acr.Logging
{
    public static class Log
    {
        public static void Info(string category, string message)
        {
            Trace.WriteLine($"[{category}] {message}", "Info");
        }
    }
}
