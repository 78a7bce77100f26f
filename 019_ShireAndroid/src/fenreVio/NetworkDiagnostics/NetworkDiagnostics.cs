/*
 * Collects device, app, console and user details into a dictionary and serializes it with Json.NET
 * as the run's result, reporting progress 0, 50 and 100 along the way. An interlocked flag lets
 * only one run proceed at a time; a second call made meanwhile throws AlreadyStarted, and the flag
 * is cleared in finally however the run ends. IdentifierOverride sets the identifier used by later
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using fenreVio.Api.DataObjects;
using Newtonsoft.Json;
using Pelrenia.Core.Console;
using Shire.Core.Services;
using Shire.Core.Util.Hardware;

namespace fenreVio.NetworkDiagnostics
{
    /// <summary>
    /// The Android network diagnostics of the maintenance screen: one run at a time, with progress and cancellation;
    /// its result is the self-help report (JSON) naming the device, app, console and user the run was made for.
    /// The diagnostics service behind it keeps no dashboard here, so the user dashboard url is null.
    /// </summary>
    public class NetworkDiagnostics : INetworkDiagnostics
    {
        private readonly Context context;
        private readonly IAppVersionService appVersionService;
        private readonly IHardwareInfo hardwareInfo;
        private readonly IConsoleInfo consoleInfo;
        private readonly User user;
        private readonly bool isBuiltIn;
        /// <summary>
        /// Set by IdentifierOverride; while it is null the report falls back to the user id, then
        /// to the device id.
        /// </summary>
        private string identifier;
        /// <summary>
        /// 0 when idle, 1 while a run is in progress; it is changed only through Interlocked, so of
        /// two concurrent callers exactly one wins.
        /// </summary>
        private int running;

        public NetworkDiagnostics(Context context, IAppVersionService appVersionService, IHardwareInfo hardwareInfo, IConsoleInfo consoleInfo, User user, bool isBuiltIn)
        {
            this.context = context;
            this.appVersionService = appVersionService;
            this.hardwareInfo = hardwareInfo;
            this.consoleInfo = consoleInfo;
            this.user = user;
            this.isBuiltIn = isBuiltIn;
        }

        public async Task<string> RunAnalysis(IProgress<int> progress, CancellationToken cancellationToken)
        {
            // Exchange sets the flag and returns its old value in one step; an old 1 means a run
            // is already going. The throw sits before the try, so the refused call does not clear
            // the flag of the run in progress.
            if (Interlocked.Exchange(ref running, 1) == 1)
            {
                throw new NetworkDiagnosticsException(NetworkDiagnosticsError.AlreadyStarted);
            }

            try
            {
                progress?.Report(0);
                var report = new Dictionary<string, object>
                {
                    ["identifier"] = identifier ?? user?.Id ?? hardwareInfo?.DeviceId,
                    ["package"] = context?.PackageName,
                    ["appVersion"] = appVersionService?.MainAppVersionInfo?.FullAppVersion,
                    ["operatingSystem"] = hardwareInfo?.OperatingSystemVersion,
                    ["builtIn"] = isBuiltIn,
                    ["consoleModel"] = consoleInfo?.ModelNumber,
                    ["consoleFirmware"] = consoleInfo?.FirmwareVersion
                };
                progress?.Report(50);
                // The rest runs as a continuation; if the token is cancelled by then,
                // OperationCanceledException is thrown and 100 is never reported.
                await Task.Yield();
                cancellationToken.ThrowIfCancellationRequested();
                progress?.Report(100);
                return JsonConvert.SerializeObject(report);
            }
            finally
            {
                Interlocked.Exchange(ref running, 0);
            }
        }

        public void IdentifierOverride(string identifier) => this.identifier = identifier;

        public string GetUserDashboardURL() => null;
    }
}
