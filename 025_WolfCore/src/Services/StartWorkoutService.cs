/*
 * Coordinates starting a workout on the connected console and reports each outcome through
 * subjects that other code observes. DoStartWorkoutFromId first tries to start at once. If the
 * console is not ready, it hands a state-change stream to a caller-supplied progress dialog and
 * tries again when that dialog finishes. A start sets StartingWorkout, which a 15-second timer
 * clears, and emits WhenWorkoutStarted with the workout id and analytics source. On a non-belt
 * machine that reports RPM, a manual workout first requires RPM to stay at 5 or above over five
 * one-second checks. DoStartWorkout stores the given workout in the API cache before starting by
 * id.
 */
using System;
using Shire.Core.FitPro.Console;
using System.Threading.Tasks;
using Wolf.Core.ViewModels.Dialogs.Progress;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shire.Core.Extensions;
using Shire.Core.Services;
using fenreVio.Logger;
using Wolf.Core.Analytics;
using MvvmCross.Platform;
using Wolf.Core.Resources;
using Shire.Core.ShireMvx;
using MvvmCross.Platform.Core;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Settings.Maintenance;
using Shire.Core.Util.Extensions;
using Pelrenia.Core;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Services.Playback;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
    public class StartingWorkoutParams
    {
        public string WorkoutId { get; set; }
        public WorkoutSource WorkoutSource { get; set; }
        public int DashboardIndex { get; set; }
    }

    public class StartWorkoutService : IStartWorkoutService, IDisposable
    {
        #region Member variables

        /// <summary>
        /// While StartingWorkout is true, CheckStartWorkout refuses further starts, so this is the
        /// longest a second start can be blocked unless the flag is cleared elsewhere.
        /// </summary>
        public const int StartingWorkoutTimeoutMs = 15000;

        private readonly ILocalSettings localSettings;
        private readonly IBleRadioStatusService bleRadioStatusService;

        private readonly Subject<object> whenWorkoutStartFailed = new Subject<object>();
        public IObservable<object> WhenWorkoutStartFailed
        {
            get { return this.whenWorkoutStartFailed; }
        }

        private readonly Subject<StartingWorkoutParams> whenWorkoutStarted = new Subject<StartingWorkoutParams>();
        public IObservable<StartingWorkoutParams> WhenWorkoutStarted
        {
            get { return this.whenWorkoutStarted; }
        }

        private readonly Subject<object> whenUSBError = new Subject<object>();
        public IObservable<object> WhenUSBError
        {
            get { return this.whenUSBError; }
        }

        private readonly Subject<object> whenConsoleNotConnected = new Subject<object>();
        public IObservable<object> WhenConsoleNotConnected
        {
            get { return this.whenConsoleNotConnected; }
        }

        private readonly Subject<bool> whenWorkoutIncompatible = new Subject<bool>();
        public IObservable<bool> WhenWorkoutIncompatible
        {
            get { return this.whenWorkoutIncompatible; }
        }

        private readonly Subject<object> whenPrepareWorkoutFailed = new Subject<object>();
        public IObservable<object> WhenPrepareWorkoutFailed
        {
            get { return this.whenPrepareWorkoutFailed; }
        }

        const int MinimumRpmToStartCyclicalManualWorkout = 5;
        const int CyclicalManualWorkoutStartDelay = 5; // In seconds
        IDisposable maintainRpmToStartManualWorkoutSub;
        /// <summary>
        /// Completion source for the pending cyclical start; a new request resolves the old one
        /// with false.
        /// </summary>
        TaskCompletionSource<bool> maintainRpmToStartManualWorkoutTcs;

        IDisposable startingWorkoutTimeoutSub;

        #endregion

        public bool StartingWorkout { get; set; }

        public bool IsBuiltInDevice
        {
            get { return localSettings.IsBuiltIn; }
        }

        public StartWorkoutService(ILocalSettings localSettings, IBleRadioStatusService bleRadioStatusService = null)
        {
            this.localSettings = localSettings;
            this.bleRadioStatusService = bleRadioStatusService;
        }

        /// <summary>
        /// Returns true when there is no console, after raising exactly one signal: a USB error on
        /// a built-in device, a Bluetooth enable request when the radio is off, or otherwise
        /// not-connected. With no radio service the comparison is false, so it falls through to
        /// not-connected.
        /// </summary>
        public bool ShowScanIfNeeded()
        {
            if (localSettings.Console == null)
            {
                if (IsBuiltInDevice) whenUSBError.OnNext(null);
                else if (bleRadioStatusService?.IsBluetoothRadioEnabled() == false) bleRadioStatusService.RequestEnableBluetooth(true);
                else whenConsoleNotConnected.OnNext(null);
                return true;
            }
            return false;
        }

        public bool CheckStartWorkout()
        {
            if (ShowScanIfNeeded())
                return false;

            if (!localSettings.Console.ReadyToStart())
                return false;
            
            if (StartingWorkout)
                return false;

            return true;
        }

        bool TryStartWorkout(string workoutId, AnalyticsSource analyticsSource)
        {
            // Already being in a workout counts as success, but WhenWorkoutStarted is not emitted
            // again.
            if (localSettings.IsInWorkout)
            {
                Log.Trace("Workout", "Tried to start a workout when we were already in one");
                return true;
            }

            // Fails when there is no console, the console is not ready, or a start is already
            // pending.
            if (!CheckStartWorkout())
            {
                Log.Error("Workout", "When trying to start workout, CheckStartWorkout returned false");
                return false;
            }

            StartingWorkout = true;
            startingWorkoutTimeoutSub?.Dispose();
            // One-shot timer clears the flag after 15000 ms; the previous timer is disposed first,
            // so each start gets a full window.
            startingWorkoutTimeoutSub = Observable.Timer(TimeSpan.FromMilliseconds(StartingWorkoutTimeoutMs))
                                                  .Subscribe(x => StartingWorkout = false, ex =>
                                                  {
                                                      Log.Error("Workout", ex.Message);
                                                      StartingWorkout = false;
                                                  });
            
            // With no analytics source, the source defaults to NA and the dashboard index to -1.
            var args = new StartingWorkoutParams
            {
                WorkoutId = workoutId,
                WorkoutSource = analyticsSource?.Source ?? WorkoutSource.NA,
                DashboardIndex = analyticsSource?.DashboardIndex ?? -1,
            };

            whenWorkoutStarted.OnNext(args);

            return true;
        }

        public async Task<bool> DoStartWorkoutFromId(string workoutId, Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady, AnalyticsSource analyticsSource)
        {
            if (TryStartWorkout(workoutId, analyticsSource))
                return true;

            // Timeout makes the stream error if no state change arrives for 10 seconds; Where
            // passes only changes after which the console reports ready. The whole expression is
            // null if the console or its stream is missing.
            IObservable<StateChange> observable = localSettings?.Console?.WhenStateChanged?.Timeout(TimeSpan.FromSeconds(10))
                                                         .Where(x => localSettings.Console.ReadyToStart());

            if (observable == null)
            {
                Log.Error("Workout", "Console is not fully connected to the app.");
                StartingWorkout = false;

                return false;
            }

            if (waitForConsoleReady == null)
            {
                Log.Error("Workout", "waitForConsoleReady was null, failed to start workout.");
                StartingWorkout = false;

                whenWorkoutStartFailed.OnNext(null);
                return false;
            }

            var result = await waitForConsoleReady(AppStrings.communicating_with_equipment, observable);
            // Tries again if the console is ready now or the dialog reported success; that second
            // attempt can still fail, which falls through to the failure path.
            if (localSettings.Console?.ReadyToStart() == true || result.Success)
            {
                if (TryStartWorkout(workoutId, analyticsSource))
                    return true;
            }

            if (result.Error != null)
            {
                Log.Error("Workout", $"Failed to start workout because of {result.Error}.");
            }

            // Logs diagnostics only; these lines do not change the result.
            if (localSettings?.Console?.LatestBasicInfo == null)
            {
                Log.Error("Workout", "LatestBasicInfo or Console was null");
            }
            else
            {
                Log.Error("Workout", $"Console was in state: {localSettings.Console.LatestBasicInfo.CurrentState}");
            }

            // With no dialog presenter registered, it returns false without emitting
            // WhenWorkoutStartFailed.
            if (!Mvx.CanResolve<IDialogPresenter>())
            {
                StartingWorkout = false;
                return false;
            }
         
            StartingWorkout = false;

            whenWorkoutStartFailed.OnNext(null);
            return false;
        }
       
        public async Task<bool> DoStartWorkout(Workout workout, WorkoutRunnerContext context,
            Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady,
            AnalyticsSource analyticsSource = null, string programId = null, string challengeId = null)
        {
            if (workout == null)
            {
                // A null workout signals a preparation failure; nothing is cached and no start is
                // attempted.
                whenPrepareWorkoutFailed.OnNext(null);
                return false;
            }

            // the workout given (a retail demo's own, from its files) is where the preparing screen's Workout.Get looks
            // first: the API's cache under its id
            if (Mvx.TryResolve(out fenreVio.Api.IFenrevioApiService api) && api.Cache != null)
                await Akavache.BlobCacheExtensions.InsertObject(api.Cache, workout.Id, workout, DateTimeOffset.Now.AddDays(1));
            // The cached copy expires one day after insertion; the start itself goes by id only.
            return await DoStartWorkoutFromId(workout.Id, waitForConsoleReady, analyticsSource);
        }

        public async Task<bool> StartCyclicalManualWorkout(Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady, AnalyticsSource analyticsSource)
        {
            var tcs = new TaskCompletionSource<bool>();
            // Resolves any earlier pending wait with false, so that caller gets false and does not
            // start a workout.
            maintainRpmToStartManualWorkoutTcs?.TrySetResult(false);
            maintainRpmToStartManualWorkoutTcs = tcs;
            maintainRpmToStartManualWorkoutSub?.Dispose();
            // Interval ticks at 1, 2, 3 s and so on; Skip(1) drops the first tick and Take(5)
            // checks at about 2 through 6 s before completing. With readings 8, 7, 6, 9, 10 the
            // wait ends true near 6 s, while a reading of 3 at 4 s ends it false. A null RPM
            // compares as false, so missing data does not cancel.
            maintainRpmToStartManualWorkoutSub = Observable.Interval(TimeSpan.FromSeconds(1))
                .Skip(1)
                .Take(CyclicalManualWorkoutStartDelay)
                .Subscribe(x =>
                {
                    // Cancel start if RPM dips below 5 at any point
                    if (localSettings?.Console?.LatestBasicInfo?.Rpm < MinimumRpmToStartCyclicalManualWorkout)
                    {
                        // Disposing before the sequence completes stops the completion callback,
                        // so the result stays false.
                        maintainRpmToStartManualWorkoutSub?.Dispose();
                        tcs.TrySetResult(false);
                    }
                }, ex => {
                    maintainRpmToStartManualWorkoutSub?.Dispose();
                    tcs.TrySetResult(false);
                }, () => {
                    tcs.TrySetResult(true);
                });
            
            // && short-circuits, so the workout start by null id is attempted only when the RPM
            // wait ended true.
            return await tcs.Task && await DoStartWorkoutFromId(null, waitForConsoleReady, analyticsSource);
        }
        
        public async Task<bool> DoStartManualWorkout(Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady, AnalyticsSource analyticsSource)
        {
            return await DoStartWorkoutFromId(null, waitForConsoleReady, analyticsSource);
        }

        public async Task<bool> OnManualWorkoutRequested(Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady, AnalyticsSource analyticsSource = null)
        {
            // True only for a machine known to be non-belt whose primary device lists the RPM
            // field; an unknown machine type compares as not false and takes the direct start
            // path.
            var isStationaryBike = (localSettings.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() == false) &&
                                   localSettings.Console?.EquipmentConsole?.PrimaryDevice?.SupportedBitFields?.Contains(Pelrenia.FitPro1.Bits.BitField.Rpm) == true;
            if (isStationaryBike)
            {
                Log.Trace("Workout", $"Cyclical machine detected, watching for RPM > {MinimumRpmToStartCyclicalManualWorkout} for {CyclicalManualWorkoutStartDelay} seconds in order to start workout");
                return await StartCyclicalManualWorkout(waitForConsoleReady, analyticsSource);
            }

            return await DoStartWorkoutFromId(null, waitForConsoleReady, analyticsSource);
        }

        public void Dispose()
        {
            maintainRpmToStartManualWorkoutSub?.Dispose();
            // Nulled so a later call to StartCyclicalManualWorkout does not dispose an already
            // disposed subscription.
            maintainRpmToStartManualWorkoutSub = null;

            startingWorkoutTimeoutSub?.Dispose();
            startingWorkoutTimeoutSub = null;
        }
    }
}
