/*
 * Support for crash reporting: persists errors into a crash directory under a shared semaphore,
 * and names the current view model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Analytics;
using fenreVio.Api.Util;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;

namespace fenreVio.CrashReporter.Util
{
    public interface ICrashReporterUtil
    {
        /// <summary>
        /// A shared lock that callers of PersistError can coordinate on.
        /// </summary>
        SemaphoreSlim PersistenceLock { get; }

        Task PersistError(string crashDirectoryPath, string tag, string version, string message, Exception exception);

        Task PersistenceLockReleased();

        string CurrentViewModelName();
    }
}
