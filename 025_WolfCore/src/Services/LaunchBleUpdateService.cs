/*
 * Starts BLE firmware updates, either for the console that is currently connected or, for
 * recovery, for a machine known only by software number and pair key. Both public entry points
 * hand their work to Task.Run and return at once, so callers get neither a result nor an
 * exception. The connected path works out the software number, waits for the matching brainboard
 * update from the check service, builds firmware through the factory, and gives it to the updater.
 * The recovery path downloads the update for a given software number directly. Failures are logged
 * and end the attempt instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Polly;
using Shire.Core.Services.Update;
using Shire.Core.Services.Update.Firmware;
using Shire.Core.Services.Update.Updater;
using Shire.Core.Util.Extensions;
using Wolf.Core.Analytics;

namespace Wolf.Core.Services
{
    public class LaunchBleUpdateService : ILaunchUpdate
    {
        private readonly ILocalSettings localSettings;
        private readonly ICheckUpdateService checkService;
        private readonly IUpdater updater;
        private readonly IFirmwareFactoryService firmwareFactory;
        private readonly IWolfAnalytics reporter;
        private readonly IBleConsoleService bleConsoleService;
        private readonly IFenrevioApiService apiService;
        private readonly ISaveUpdateFilesService saveFileService;

        public LaunchBleUpdateService(ILocalSettings localSettings, ICheckUpdateService checkService, IUpdater updater,
            IFirmwareFactoryService firmwareFactory, IWolfAnalytics reporter, IBleConsoleService bleConsoleService, IFenrevioApiService apiService, ISaveUpdateFilesService saveFileService)
        {
            this.localSettings = localSettings;
            this.checkService = checkService;
            this.updater = updater;
            this.firmwareFactory = firmwareFactory;
            this.reporter = reporter;
            this.bleConsoleService = bleConsoleService;
            this.apiService = apiService;
            this.saveFileService = saveFileService;
        }

        /// <summary>
        /// The task is not kept or awaited, so anything that escapes UpdateCurrentConnected goes
        /// unobserved.
        /// </summary>
        public void UpdateConnectedMachine(bool attemptToRecover = false)
        {
            Task.Run(() => UpdateCurrentConnected(attemptToRecover));
        }

        public void RecoverMachine(int softwareNumber, string pairKey = null)
        {
            Task.Run(() => Recover(softwareNumber, pairKey));
        }

        /// <summary>
        /// The recovery args carry only a pair key and no Device, unlike the connected path. A null
        /// firmware skips the update silently.
        /// </summary>
        private async Task Recover(int softwareNumber, string pairKey = null)
        {

            var args = new BleUpdateArgs
            {
                PairKey = pairKey
            };

            try
            {
                // GetFirmwareFromSoftwareNumber handles its own download and factory errors and
                // returns null. This catch therefore sees only what escapes its analytics or
                // logging calls.
                args.Firmware =  await GetFirmwareFromSoftwareNumber(softwareNumber);
            }
            catch (Exception ex)
            {
                LogIt($"Recover Update couldn't get firmware from [softwareNumber : {softwareNumber}] [pairKey : {pairKey}] EXCEPTION => {ex}", true);
                return;
            }

            if (args.Firmware != null)
            {
                try
                {
                    await updater.AttemptUpdateAsync(args);
                }
                catch (Exception ex)
                {
                    LogIt($"Recover Update failed [softwareNumber : {softwareNumber}] [pairKey : {pairKey}] EXCEPTION => {ex}", true);
                }

            }
        }

        /// <summary>
        /// Returns null instead of throwing when a step fails, and each failure sends a
        /// FirmwareActionNeeded analytics event. A failed download leaves bbUpdate null, and the
        /// factory is still called with that null.
        /// </summary>
        private async Task<IFirmware> GetFirmwareFromSoftwareNumber(int softwareNumber)
        {
            IFirmware firmware = null;
            BrainboardUpdate bbUpdate = null;
            try 
            {
                bbUpdate = await BrainboardUpdate.Get(apiService, softwareNumber);
            } 
            catch (Exception ex)
            {
                await reporter.Track("FirmwareActionNeeded", new Dictionary<string, object>{
                                ["softwareNumber"] = softwareNumber,
                                ["problem"] = "Unable to download firmware, likely a problem with the files in the AWS bin",
                                ["exception"] = ex.ToString()
                            });
                LogIt($"Problem downloading brainboard firmware from [softwareNumber: {softwareNumber}]", true);
            }
            try
            {
                firmware = await firmwareFactory.Create(bbUpdate, softwareNumber);
            } 
            catch (Exception ex)
            {
                await reporter.Track("FirmwareActionNeeded", new Dictionary<string, object>{
                                ["updateName"] = bbUpdate?.Name,
                                ["updateId"] = bbUpdate?.Id,
                                ["awsBin"] = bbUpdate?.Url,
                                ["intendedSoftwareNumber"] = softwareNumber,
                                ["responseSoftwareNumbers"] = string.Join(",", bbUpdate?.SoftwareNumbers ?? Enumerable.Empty<int>()),
                                ["problem"] = "Unable to create firmware, likely a problem with the files in the AWS bin",
                                ["exception"] = ex.ToString()
                            });
                LogIt($"Problem downloading brainboard firmware from update: {bbUpdate}", true);
            }

            return firmware;
        }

        private async Task UpdateCurrentConnected(bool attemptToRecover = false)
        {
            BrainboardUpdate update = null;

            // No connected device?
            if (bleConsoleService.CurrentDevice == null)
            {
                if(attemptToRecover && Mvx.TryResolve(out IDfuConnectionService dfuService))
                {
                    // The scan runs with its defaults and is not awaited, so it shows neither a
                    // scanning dialog nor a "no machine found" dialog.
                    dfuService.ScanForRecoverableDevices();
                }
                LogIt("No connected device, aborting update", true);
                return;
            }

            var args = new BleUpdateArgs
            {
                Device = bleConsoleService.CurrentDevice,
                PairKey = bleConsoleService.CurrentDevice?.PairKey
            };

            // Ask Machine What's Your Number?
            var softwareNumber = localSettings.SpoofedSoftwareNumber ?? bleConsoleService.Console?.ConsoleInfo?.PartNumber ?? -1;
            // The software number comes first from the spoofed setting, then from the console's
            // part number, and is -1 if both are missing. On -1, the saved machine list is
            // searched by pair key.
            if (softwareNumber == -1)
            {
                try
                {
                    var macs = await saveFileService.GetSetOfPreviouslyConnectedMachines();
                    // Takes the software number of the first saved entry whose pair key matches,
                    // or -1 if no entry matches.
                    softwareNumber = macs
                                    .Where(tuple => tuple.Item1.Equals(args.PairKey))
                                    .Select(tuple => tuple.Item2).DefaultIfEmpty(-1).First();

                }
                catch (Exception ex)
                {
                    LogIt($"UpdateCurrentConnected Error getting [update args: {args}] ERROR => {ex}", true);
                    return;

                }
            }
            if (softwareNumber == -1)
            {
                LogIt("No Machine -> No SoftwareNumber (Console.ConsoleInfo.PartNumber)", true);
                return;
            }

            // Query for software number
            var updateAvailable = CheckUpdateState.AlreadyUpToDate;

            try
            {
                // ToTask subscribes here, before CheckForUpdate runs, so an update published
                // during the check is not missed. Timeout sits before the Where, so any fetched
                // update resets the 10-second window, even one that does not match. Only the first
                // update whose SoftwareNumbers contain this number completes the task.
                var bbUpdateTask = checkService.WhenBrainboardUpdateFetched
                    .Timeout(TimeSpan.FromSeconds(10))
                    .Where(x => x.SoftwareNumbers.Contains(softwareNumber))
                    .Take(1)
                    .ToTask();

                // Check for update!
                updateAvailable = await checkService.CheckForUpdate();
                update = await bbUpdateTask;
            }
            catch (Exception ex)
            {
                LogIt($"Error in Getting Update  [update args: {args}] ERROR => {ex}", true);
                return;
            }

            try
            {
                // Create
                args.Firmware = await firmwareFactory.Create(update, softwareNumber);

            }
            catch (Exception ex)
            {
                LogIt($"UpdateCurrentConnected Error creating firmware [update args: {args}] ERROR => {ex}", true);
                return;
            }

            // Update
            if (updateAvailable == CheckUpdateState.NotStarted && args.Firmware != null)
            {
                try
                {
                    await updater.AttemptUpdateAsync(args);
                }
                catch (Exception ex)
                {
                    // Unlike the other failures in this class, this log keeps only the exception
                    // message and not the full exception.
                    LogIt($"Error update connected console [update args: {args}] ERROR => {ex.Message}", true);
                }
            }
        }

        /// <summary>
        /// Every call in this class passes true, so each message goes to Log.Error. Log.Trace is
        /// used only if a caller passes false.
        /// </summary>
        private void LogIt(string msg, bool isError = true)
        {
            if (isError)
            {
                Log.Error("Updating", $"[ILaunchUpdate] -> {msg}");
            }
            else
            {
                Log.Trace("Updating", $"[ILaunchUpdate] -> {msg}");

            }
        }
    }
}
