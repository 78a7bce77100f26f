/*
 * Checks for an app update when asked and keeps a record of the machines that were connected.
 * ShowUpdateDialogIfNeeded limits how often checks run through LastUpdateCheck in local settings
 * and, when allowed, runs UpdateIfAvailable on a pool thread. If an update is found, that method
 * posts a confirmation dialog to the main thread and closes it after five minutes if it is still
 * open; confirming leads to OnStartUpdateConfirmedAsync. A subscription made in the constructor
 * saves each new console's pair key and software number until Dispose.
 */
using System;
using System.Reactive.Linq;
using MvvmCross.Platform;
using System.Threading.Tasks;
using fenreVio.Extensions;
using fenreVio.Logger;
using Shire.Core.ShireMvx;
using System.Reactive.Disposables;
using System.Collections.Generic;
using MvvmCross.Platform.Core;
using Shire.Core.FitPro.Console;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.Resources;
using Shire.Core.Services.Update;
using Shire.Core.Services.Update.Updater;

namespace Wolf.Core.Services
{
    public class DormantUpdateChecker : IDormantUpdateChecker, IDisposable
    {
        /// <summary>
        /// Minimum gap between update checks unless TimeBetweenUpdateChecks is changed; with it, a
        /// check stamped at 10:00 UTC blocks further checks until 14:00 UTC.
        /// </summary>
        public static readonly TimeSpan DefaultTimeBetweenChecks = TimeSpan.FromHours(4);

        /// <summary>
        /// Main screens during which the update dialog is never shown; they are matched by exact
        /// runtime type, so subclasses of these are not blocked.
        /// </summary>
        private static readonly List<Type> ForbiddenViewModelTypes = new List<Type>
        {
            typeof(PreparingWorkoutViewModel),
            typeof(InWorkoutViewModel),
        };

        /// <summary>
        /// Marks the update dialog so the duplicate check and the five-minute auto-close can tell
        /// it apart from other confirmation dialogs.
        /// </summary>
        private const string AppUpdateDialogTag = "app-update-dialog";

        public TimeSpan TimeBetweenUpdateChecks { get; set; } = DefaultTimeBetweenChecks;

        public bool UpdateCheckCompletedWorkout { get; set; }

        private readonly ISaveUpdateFilesService saveFileService;
        private readonly ILocalSettings localSettings;
        private readonly ICheckUpdateService checkUpdateService;
        private readonly ILaunchUpdate updateLauncher;

        public DormantUpdateChecker(ILocalSettings localSettings, ICheckUpdateService checkUpdateService,
                                    ILaunchUpdate updateLauncher, ISaveUpdateFilesService saveFileService = null)
        {
            this.localSettings = localSettings;
            this.checkUpdateService = checkUpdateService;
            this.updateLauncher = updateLauncher;
            this.saveFileService = saveFileService;

            // The subscription lives until Dispose; OnConsoleChange runs for every console value
            // the settings publish.
            consoleChangeSub = localSettings.WhenConsoleChanged.Subscribe(OnConsoleChange);
        }

        public void ShowUpdateDialogIfNeeded()
        {
            // With no console, the last-check stamp is reset to DateTime.MinValue, so the first
            // call after a console appears passes the interval test at once.
            if (localSettings.Console == null)
            {
                localSettings.LastUpdateCheck = DateTime.MinValue;
                return;
            }
            if (DateTime.UtcNow - localSettings.LastUpdateCheck < TimeBetweenUpdateChecks) return;
            if (!localSettings.ShowAutomaticUpdate) return;

            // Stamped before the check runs, so a failing or slow check still waits the full
            // interval; the task is not awaited and this method returns at once.
            localSettings.LastUpdateCheck = DateTime.UtcNow;

            // fire and forget
            var _ = Task.Run(UpdateIfAvailable);

        }

        /// <summary>
        /// Returns the previously connected machines from the save service, or null when no save
        /// service was given or reading it throws (the error is logged).
        /// </summary>
        public async Task<List<Tuple<string, int>>> GetSavedPairKeysAndSoftwareNumbers()
        {
            try
            {
                if (saveFileService != null)
                {
                    return await saveFileService.GetSetOfPreviouslyConnectedMachines();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Updating", "DormantUpdateChecker.GetSavedPairKeysAndSoftwareNumbers Error", ex);
            }
            return null;
        }


        private async Task UpdateIfAvailable()
        {
            var result = await checkUpdateService.CheckForUpdate();
            if (result == CheckUpdateState.HasUpdate)
            {
                if (Mvx.TryResolve(out IDialogPresenter presenter) && Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                {
                    dispatcher.RequestMainThreadAction(() =>
                                                       {
                                                           // The dialog is skipped unless the main screen is a
                                                           // BaseViewModel, no dialog with this tag is already
                                                           // current, and the screen is not one of the
                                                           // forbidden types.
                                                           if (!(presenter.CurrentMainViewModel is BaseViewModel vm)) return;
                                                           if (presenter.CurrentDialogViewModel<SimpleConfirmationDialogViewModel>()?.InitializationData?.DialogTag?.Equals(AppUpdateDialogTag) == true) return;
                                                           foreach (var forbiddenViewModelType in ForbiddenViewModelTypes)
                                                           {
                                                               if (presenter.CurrentMainViewModel.GetType() == forbiddenViewModelType) return;
                                                           }
                                                           // The third argument runs when the user confirms and
                                                           // starts the update; the tag lets later checks find
                                                           // this dialog.
                                                           vm.ShowSimpleConfirmationDialog(AppStrings.update_available,
                                                                                           AppStrings.update_do_you_want_to_start,
                                                                                           () => { OnStartUpdateConfirmedAsync(vm);},
                                                                                           AppStrings.later.ToUpper(),
                                                                                           AppStrings.start.ToUpper(),
                                                                                           null,
                                                                                           null,
                                                                                           showCloseButton: false,
                                                                                           dimBackground: true,
                                                                                           dialogTag: AppUpdateDialogTag);
                                                       });
                    // Started as soon as the dialog is requested, whether or not it was shown;
                    // after five minutes it closes the current dialog only if that dialog carries
                    // the update tag.
                    Observable.Timer(TimeSpan.FromMinutes(5))
                              .Subscribe(_ =>
                                         {
                                             dispatcher.RequestMainThreadAction(() =>
                                                                                {
                                                                                    var dialog = presenter.CurrentDialogViewModel<SimpleConfirmationDialogViewModel>();
                                                                                    if (dialog == null) return;
                                                                                    if (dialog.InitializationData?.DialogTag?.Equals(AppUpdateDialogTag) == true)
                                                                                    {
                                                                                        dialog.CloseViewModel.SafeExecute();
                                                                                    }
                                                                                });
                                         });
                }
            }
        }



        /// <summary>
        /// On a built-in install the machine update starts directly with no progress dialog;
        /// otherwise it starts only if an IUpdater resolves, and nothing happens when none does.
        /// </summary>
        private void OnStartUpdateConfirmedAsync(BaseViewModel vm)
        {
            if (localSettings.IsBuiltIn)
            {
                updateLauncher.UpdateConnectedMachine(false);
                return;
            }
            
            
            if (Mvx.TryResolve(out IUpdater updater))
            {
                Task.Run(async () => // launch in separate task to not freeze progress.
                         {
                             updateLauncher.UpdateConnectedMachine(false);
                             // The progress source emits one null value on the updater's first
                             // change of updating state and errors if none arrives within 30
                             // seconds.
                             await vm.ShowProgressDialog(AppStrings.getting_update, updater.WhenIsUpdatingChanged.Timeout(TimeSpan.FromSeconds(30)).Take(1).Select(_ => default(object)));
                         });
            }
        }


        private readonly IDisposable consoleChangeSub;
        
        private void OnConsoleChange(FenreVioProConsole console)
        {
            if (console == null || saveFileService == null) return;

            if (Mvx.TryResolve(out IBleConsoleService bleConsoleService))
            {
                var pairKey = bleConsoleService.CurrentDevice?.PairKey;
                // Precedence: the spoofed number, then the console's part number, then -1 as the
                // 'none' marker; for example, no spoof and part number 123 gives 123.
                var softwareNumber = localSettings.SpoofedSoftwareNumber ?? console.ConsoleInfo?.PartNumber ?? -1;

                // Saved only when the current device has a non-blank pair key and a software
                // number was found; the save runs on a pool thread and is not awaited.
                if (!string.IsNullOrWhiteSpace(pairKey) && softwareNumber != -1)
                {
                    // fire and forget save
                    var _ = Task.Run(() => saveFileService?.SavePairKeySoftwareNumber(pairKey, softwareNumber));
                } 
            }
        }

        public void Dispose()
        {
            consoleChangeSub?.Dispose();
        }
    }
}
