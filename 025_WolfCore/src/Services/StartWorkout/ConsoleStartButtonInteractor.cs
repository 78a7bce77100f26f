/*
 * Turns the fitness console's START request into starting a workout while a view that wants this
 * is shown. OnViewShown subscribes only if the attached presenter asks for interception. It
 * listens to the start-requested facade, and also to BLE connection changes so the start-button
 * subscription is rebuilt after each reconnect. A press runs a chain of guards, waits for the
 * console to reach Ready through the presenter's progress dialog, then starts the presenter's
 * workout, a workout the presenter picks, or a manual workout. OnViewHidden and Dispose tear the
 * subscriptions down, and AttachPresenter must come before OnViewShown.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Shire.Core.FitPro.Console;
using Shire.Core.Extensions;

namespace Wolf.Core.Services.StartWorkout
{
    public class ConsoleStartButtonInteractor : IConsoleStartButtonInteractor, IDisposable
    {
        private readonly IBleConsoleService bleConsoleService;
        private readonly IStartWorkoutService startWorkoutService;
        private readonly ILocalSettings localSettings;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly ILockScreenHandler lockScreenHandler;
        private IConsoleStartButtonPresenter consoleStartButtonPresenter;
        private IDisposable consoleStartButtonSub;
        private IDisposable bleConsoleConnectedSub;
        /// <summary>
        /// A null presenter yields false, so OnViewShown does nothing until AttachPresenter has
        /// been called.
        /// </summary>
        private bool shouldInterceptConsoleStartButton => consoleStartButtonPresenter?.ShouldInterceptConsoleStartButton ?? false;
        /// <summary>
        /// Read on every access, so each press uses whatever workout the presenter reports at that
        /// moment.
        /// </summary>
        private Workout workoutForConsoleStartButtonInterception => consoleStartButtonPresenter?.WorkoutForConsoleStartButtonInterception;

        /// <summary>
        /// The BLE service and lock-screen handler are optional; when null, the reconnect
        /// subscription and the lock check are skipped.
        /// </summary>
        public ConsoleStartButtonInteractor(IStartWorkoutService startWorkoutService, ILocalSettings localSettings, ICurrentConsoleService currentConsoleService, IBleConsoleService bleConsoleService = null, ILockScreenHandler lockScreenHandler = null)
        {
            this.bleConsoleService = bleConsoleService;
            this.startWorkoutService = startWorkoutService;
            this.localSettings = localSettings;
            this.currentConsoleService = currentConsoleService;
            this.lockScreenHandler = lockScreenHandler;
        }

        public void AttachPresenter(IConsoleStartButtonPresenter consoleStartButtonPresenter)
        {
            this.consoleStartButtonPresenter = consoleStartButtonPresenter;
        }

        public void OnViewShown()
        {
            if (!shouldInterceptConsoleStartButton)
            {
                return;
            }

            // The connection subscription comes first; the start-button subscription is then made
            // at once, for a console that is already connected.
            CreateConsoleConnectedSub();
            CreateConsoleStartButtonSub();
        }

        private void CreateConsoleConnectedSub()
        {
            // Disposes any earlier connection subscription so repeated OnViewShown calls do not
            // stack handlers.
            CleanupConsoleConnectedSub();

            if (bleConsoleService == null)
            {
                return;
            }

            // If WhenConnectionStateChanged is null, the field stays null. Each Connected event
            // re-enables the start key and re-subscribes to start requests.
            bleConsoleConnectedSub = bleConsoleService.WhenConnectionStateChanged?
                .Where(state => state == ConsoleConnectionState.Connected)
                .SubscribeWithErrorLogging(_ =>
                {
                    CreateConsoleStartButtonSub();
                });
        }

        private void CreateConsoleStartButtonSub()
        {
            // The start key is enabled before the machine-type check, so it is turned on even when
            // no subscription follows.
            var activeConsole = currentConsoleService?.ActiveConsole;

            if(activeConsole != null)
                activeConsole.StartKeyEnabled = true;

            // Drops any earlier subscription before a new one may be created below.
            consoleStartButtonSub?.Dispose();

            const bool defaultWhenNull = true;
            // Subscribes when there is no active console, or when IsAerobicMachine is not true. An
            // aerobic console gives true, so nothing is subscribed. A null ConsoleInfo gives null,
            // which is not equal to true, so it subscribes.
            if (activeConsole == null || activeConsole.ConsoleInfo?.MachineType.IsAerobicMachine() != defaultWhenNull)
            {
                var facade = Mvx.Resolve<IStartRequestedFacade>();

                // Only true values of Current pass through, and each one runs the interception
                // asynchronously, with errors logged.
                consoleStartButtonSub = facade
                    .ObserveStartRequestedChanges()
                    .Select(x => x.Current)
                    .Where(wasRequested => wasRequested)
                    ?.SubscribeAsyncWithErrorLogging(async _ =>
                    {
                        await InterceptConsoleStartButton();
                    });
            }
        }

        private async Task InterceptConsoleStartButton()
        {
            Log.Trace("Workout", $"Intercepted console START button in {this.GetType().Name}.");
            // Checked only when a screensaver handler is registered. Club units go ahead even
            // while the screensaver is visible.
            if (Mvx.TryResolve<IScreenSaverHandler>(out var screenSaverHandler))
            {
                if (screenSaverHandler.IsScreenSaverVisible && !currentConsoleService.Console.ConsoleInfo.IsClubUnit)
                {
                    Log.Trace("Workout", "Screensaver is showing and unit is not a club unit, so not going to start workout.");
                    return;
                }
            }

            if (lockScreenHandler?.IsScreenLocked == true)
            {
                Log.Trace("Workout", "Screen is Locked, so not going to start workout.");
                return;
            }

            // A console already in a recoverable workout keeps it rather than starting a new one.
            if (currentConsoleService.ActiveConsole?.LatestBasicInfo?.IsInRecoverableWorkout() == true)
            {
                Log.Trace("Workout", "Console is already in a workout, so not attempting to start a new one.");
                return;
            }

            // With no start service, nothing happens after the guards.
            if (startWorkoutService != null)
            {
                if (startWorkoutService.StartingWorkout)
                {
                    Log.Trace("Workout", "Workout is already starting according to StartWorkoutService, so not starting another one.");
                    return;
                }

                // Waits through the presenter's progress dialog for Ready. The flow moves on to
                // the start call once that task completes.
                if (currentConsoleService.ActiveConsole.LatestBasicInfo?.CurrentState != ConsoleState.Ready)
                {
                    Log.Trace("Workout", $"Console isn't in {ConsoleState.Ready} state, so waiting for that...");
                    await WaitForConsoleReady(AppStrings.communicating_with_equipment, currentConsoleService.ActiveConsole.WhenStateChanged);
                }

                // A presenter workout with a non-blank Id starts directly. WaitForConsoleReady is
                // handed to the start service so it can show its own waits through the presenter.
                if (!string.IsNullOrWhiteSpace(workoutForConsoleStartButtonInterception?.Id))
                {
                    await startWorkoutService.DoStartWorkout(workoutForConsoleStartButtonInterception, WorkoutRunnerContext.DefaultOnDemandContext,
                        WaitForConsoleReady, new AnalyticsSource(WorkoutSource.NA));
                }
                else
                {
                    // Otherwise the presenter decides. True starts the intercepted workout, read
                    // again from the presenter; false falls back to manual.
                    var showWorkoutForConsoleStartButtonAsTrainer = await consoleStartButtonPresenter?.ShowWorkoutForConsoleStartButton();
                    if (!showWorkoutForConsoleStartButtonAsTrainer)
                    {
                        Log.Trace("Workout", "Workout is defaulting to manual.");
                        // Aerobic console types get the cyclical manual workout; all other types
                        // get the plain manual workout.
                        if (currentConsoleService.CurrentConsoleType?.IsAerobicMachine() == true)
                        {
                            await startWorkoutService.StartCyclicalManualWorkout(WaitForConsoleReady, new AnalyticsSource(WorkoutSource.NA));
                        }
                        else
                        {
                            await startWorkoutService.DoStartManualWorkout(WaitForConsoleReady, new AnalyticsSource(WorkoutSource.NA));
                        }
                    }
                    else
                    {
                        await startWorkoutService.DoStartWorkout(workoutForConsoleStartButtonInterception,
                            WorkoutRunnerContext.DefaultOnDemandContext, WaitForConsoleReady, new AnalyticsSource(WorkoutSource.NA));
                    }
                }
            }
        }

        /// <summary>
        /// Adapts the presenter's progress dialog to the callback shape the start service takes.
        /// With no presenter, it returns an error result instead of throwing.
        /// </summary>
        private async Task<ProgressDialogResult> WaitForConsoleReady(string message, IObservable<StateChange> whenConsoleStateChanged)
        {
            if (consoleStartButtonPresenter == null)
            {
                return ProgressDialogResult.FromError(new Exception("consoleStartButtonPresenter is null in ConsoleStartButtonInteractor.WaitForConsoleReady"));
            }

            var waitForConsoleReady = await consoleStartButtonPresenter.ShowProgressDialog(message, whenConsoleStateChanged);
            return waitForConsoleReady;
        }

        private void CleanupConsoleConnectedSub()
        {
            bleConsoleConnectedSub?.Dispose();
            bleConsoleConnectedSub = null;
        }

        private void CleanupConsoleStartButtonSub()
        {
            // The start key is disabled only when a subscription existed, so calling this twice
            // disables it once.
            if (consoleStartButtonSub != null)
            {
                consoleStartButtonSub?.Dispose();
                consoleStartButtonSub = null;

                if(currentConsoleService?.ActiveConsole != null)
                    currentConsoleService.ActiveConsole.StartKeyEnabled = false;
            }
        }

        public void Dispose()
        {
            CleanupConsoleStartButtonSub();
            CleanupConsoleConnectedSub();
            // Dropping the presenter makes any later OnViewShown a no-op until a new presenter is
            // attached.
            consoleStartButtonPresenter = null;
        }

        public void OnViewHidden()
        {
            // Keeps the presenter, so the next OnViewShown can subscribe again.
            CleanupConsoleStartButtonSub();
            CleanupConsoleConnectedSub();
        }
    }
}
