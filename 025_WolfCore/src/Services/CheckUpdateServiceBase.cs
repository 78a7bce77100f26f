/*
 * Decides whether a connected console needs an update by fetching update records from the API and
 * comparing the server version with the local one. Callers use CheckForUpdate, which returns
 * NoConsole or NoInternet early and otherwise runs the subclass's CheckUpdateStatesNeeded on the
 * thread pool. Subclasses build that result from the console-app and brainboard checks provided
 * here. A successfully fetched record is pushed to its observable before the comparison, and the
 * missing-update and failure cases are logged and tracked through the analytics reporter with the
 * current software number.
 */
using Shire.Core.Services.Update;
using Shire.Core.Util.Extensions;

namespace Wolf.Core.Services
{
    using fenreVio.Api;
    using fenreVio.Api.DataObjects;
    using static fenreVio.Api.DataObjects.ConsoleAppsUpdates;
    using fenreVio.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using fenreVio.Logger;
    using Analytics;
    using Plugin.Connectivity.Abstractions;

    public abstract class CheckUpdateServiceBase : ICheckUpdateService
    {
        /// <summary>
        /// Fully qualified name matched case-insensitively against the console app entries returned
        /// by the server.
        /// </summary>
        protected const string AppUpdateName = "com.fenrevio.standalone";
        /// <summary>
        /// Analytics event name used for every report from ReportError, including exception
        /// reports, not only missing updates.
        /// </summary>
        protected const string NoUpdateOnServerTag = "noUpdateOnServer";

        protected readonly IFenrevioApiService fenrevioApi;
        protected readonly ILocalSettings settings;
        protected readonly IWolfAnalytics reporter;
        protected readonly IConnectivity connectivity;

        /// <summary>
        /// Emits the matched app entry only after a non-blank version was found; failures emit
        /// nothing.
        /// </summary>
        private readonly Subject<AppUpdate> _whenConsoleAppUpdateFetched = new Subject<AppUpdate>();
        public IObservable<AppUpdate> WhenConsoleAppUpdateFetched => _whenConsoleAppUpdateFetched;

        private readonly Subject<BrainboardUpdate> _whenBrainboardUpdateFetched = new Subject<BrainboardUpdate>();
        public IObservable<BrainboardUpdate> WhenBrainboardUpdateFetched => _whenBrainboardUpdateFetched;

        /// <summary>
        /// Resolution order is the spoofed setting, then the console's part number, then -1. With
        /// no spoof and a PartNumber of 42 the value is 42. It is re-read on each access.
        /// </summary>
        protected int SoftwareNumber => settings.SpoofedSoftwareNumber ?? settings.Console?.ConsoleInfo?.PartNumber ?? -1;

        protected CheckUpdateServiceBase(IFenrevioApiService fenrevioApi, ILocalSettings settings, IWolfAnalytics reporter, IConnectivity connectivity)
        {
            this.fenrevioApi = fenrevioApi;
            this.settings = settings;
            this.reporter = reporter;
            this.connectivity = connectivity;
        }

        public async Task<CheckUpdateState> CheckForUpdate()
        {
            CheckUpdateState state;

            if (!HasConsole())
                state = CheckUpdateState.NoConsole;
            else if (!HasInternet())
                state = CheckUpdateState.NoInternet;
            else
                state = await Task.Run(CheckUpdateStatesNeeded);
            return state;
        }

        /// <summary>
        /// Subclasses choose which checks to run; it is only reached when a console is set and the
        /// device reports a connection.
        /// </summary>
        protected abstract Task<CheckUpdateState> CheckUpdateStatesNeeded();

        protected async Task<CheckUpdateState> GetConsoleAppUpdateState()
        {
            AppUpdate update;
            try
            {
                var consoleAppsUpdates = await ConsoleAppsUpdates.Get(fenrevioApi, SoftwareNumber);

                // This is likely due to a board change, and the 
                // console_apps_updates service needing to refresh
                // the our Application url a little slowly.
                update = consoleAppsUpdates?.Info?.Apps?.Updates?.Where(x => AppUpdateName.Equals(x?.Fqn, StringComparison.OrdinalIgnoreCase))?.FirstOrDefault();
                // A missing matching entry also lands here, because update?.Version is then null;
                // both cases are reported and treated as no update.
                if (string.IsNullOrWhiteSpace(update?.Version))
                {
                    await LogNoUpdateOnServer($"ICheckUpdateService -> ConsoleAppUpdates.Get returned [{consoleAppsUpdates}] and Version doesn't exist [SoftwareNumber: {SoftwareNumber}]");
                    return CheckUpdateState.Off;
                }
            }
            catch (WebException e)
            {
                // Network failures are logged at trace level and yield Off, so a failed request
                // reads as no update rather than as an error.
                Log.Trace("Updating", $"There was a problem getting the update for [Software Number : {SoftwareNumber}] Stack Trace => {e}");

                await ReportError($"There was a problem getting the update for [Software Number : {SoftwareNumber}]", e.ToString());
                return CheckUpdateState.Off;
            }
            catch (Exception e)
            {
                // Any other exception is logged as an error and yields Error.
                Log.Error("Updating", $"GetConsoleAppUpdateState -> Problem Getting Latest Update Check {e}");

                await ReportError($"GetConsoleAppUpdateState -> Problem getting the update for [Software Number : {SoftwareNumber}]", e.ToString());
                return CheckUpdateState.Error;
            }

            _whenConsoleAppUpdateFetched.OnNext(update);

            // A true result is treated as an available update and mapped to Outdated below.
            var result = UpdateVersion.CheckVersionStrings(settings.CurrentVersion, update.Version);

            Log.Trace("Updating", $"ICheckUpdateService -> Console App version [Has Update: {result}], [server version: {update.Version}], [local version: {settings.CurrentVersion}]");

            return result ? CheckUpdateState.Outdated : CheckUpdateState.Off;
        }

        protected async Task<CheckUpdateState> GetBrainboardUpdateState()
        {
            BrainboardUpdate update;
            try
            {
                update = await BrainboardUpdate.Get(fenrevioApi, SoftwareNumber);

                // The record must list this device's software number, carry a valid URL and have a
                // non-blank version; otherwise it counts as no update on the server and returns
                // Off.
                if (update == null || !update.SoftwareNumbers.Contains(SoftwareNumber) || !update.Url.IsValidUrl() || string.IsNullOrWhiteSpace(update.Version))
                {
                    await LogNoUpdateOnServer($"ICheckUpdateService -> BrainboardUpdate.Get returned threw the following [{update}]");
                    return CheckUpdateState.Off;
                }
            }
            catch (WebException e)
            {
                // As in the console app check, a WebException means Off and anything else means
                // Error.
                Log.Trace("Updating", $"BrainboardHasUpdate -> Problem getting the update for [Software Number : {SoftwareNumber}] Stack Trace => {e}");

                await ReportError($"BrainboardHasUpdate -> Problem getting the update for [Software Number : {SoftwareNumber}]", e.ToString());

                return CheckUpdateState.Off;
            }
            catch (Exception e)
            {
                Log.Error("Updating", $"GetBrainboardUpdateState -> Problem Getting Latest Update Check {e}");

                await ReportError($"BrainboardHasUpdate -> Problem getting the update for [Software Number : {SoftwareNumber}]", e.ToString());

                return CheckUpdateState.Error;
            }

            _whenBrainboardUpdateFetched.OnNext(update);

            var serverVersion = UpdateVersion.Factory(update, SoftwareNumber);
            // The local master library version and build each fall back to -1 when console info is
            // missing, so the comparison still runs.
            var localVersion = UpdateVersion.Factory(settings.Console?.ConsoleInfo?.MasterLibraryVersion?? -1, settings.Console?.ConsoleInfo?.MasterLibraryBuild ?? -1, SoftwareNumber);
            // Outdated only when the server version is an upgrade over the local one; any other
            // result yields Off.
            var hasUpdate = serverVersion.IsAnUpgradeFrom(localVersion);

            Log.Trace("Updating", $"ICheckUpdateService ({fenrevioApi.Environment.Name}) -> Brainboard version [Has Update: {hasUpdate}], [server version: {serverVersion}], [local version: {localVersion}]");

            return hasUpdate ? CheckUpdateState.Outdated : CheckUpdateState.Off;
        }

        protected bool HasConsole()
        {
            return settings.Console != null;
        }

        protected bool HasInternet()
        {
            return connectivity.IsConnected;
        }

        /// <summary>
        /// Logs at trace level, then tracks the message with no stack trace.
        /// </summary>
        protected async Task LogNoUpdateOnServer(string message)
        {
            Log.Trace("Updating", $"There was a problem getting the update for [Software Number : {SoftwareNumber}] Message => {message}");

            await ReportError(message);
        }

        protected async Task ReportError(string message, string stackTrace = null)
        {
            // A null stackTrace is sent as an empty string, since interpolating null produces an
            // empty string.
            await reporter.Track(NoUpdateOnServerTag, new Dictionary<string, object>
            {
                ["machinePartNumber"] = SoftwareNumber,
                ["isBuiltIn"] = settings.IsBuiltIn,
                ["notes"] = $"{message}",
                ["stackTrace"] = $"{stackTrace}",
            });
        }
    }
}
