/*
 * Disposable crash reporter that can send errors, with optional tags, custom data and log files,
 * or persist them locally.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace fenreVio.CrashReporter
{
    public interface ICrashReporter : IDisposable
    {
        Task ReportError(IList<string> tag, string message, Exception exception, bool includeLogFiles, bool isManualLog);

        Task PersistError(string tag, string message, Exception exception);

        Task ReportError(string message, Exception exception, IDictionary<string, object> customData, bool includeLogFiles = true);
    }
}
