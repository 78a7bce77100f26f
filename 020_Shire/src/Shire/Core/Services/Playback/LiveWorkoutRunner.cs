/*
 * Plays a live workout by taking speed, incline, resistance or gear from the translator service's
 * last values sent to the console. It starts the warm-up, workout and cool-down console states
 * only when the console is not already in them. After the workout starts, it links user-override
 * decorators and console events to handlers. It also records a competition moment on each forward
 * caption time update, and it ends the competition when the console enters cool-down. CleanUp
 * disposes each subscription it created.
 */
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MoreLinq;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Shire.Core.Services.Playback
{
    public class LiveWorkoutRunner : JustInTimeWorkoutRunner
    {
        Subject<double> _whenLiveWorkoutModeChanged;
        public IObservable<double> WhenLiveWorkoutModeChanged => _whenLiveWorkoutModeChanged;

        private double _timeSeconds;
        /// <summary>
        /// Elapsed time is kept in a plain field that callers set; it is not computed here.
        /// </summary>
        public override double WorkoutElapsedSeconds { get { return _timeSeconds; } set { _timeSeconds = value; } }

        private double _runningTime;
        public override double WorkoutRunningSeconds { get { return _runningTime; } set { _runningTime = value; } }

        /// <summary>
        /// These subscriptions are disposed before each resubscribe and in CleanUp, so a repeated
        /// setup leaves only one live subscription of each kind.
        /// </summary>
        protected IDisposable commandCommItemResultSub;
        protected IDisposable controlValueChangedOnConsoleSub;
        protected IDisposable captionTimeSub;

        private readonly ILiveWorkoutTranslatorService liveWorkoutTranslatorService;

        public LiveWorkoutRunner(
            FenreVioProConsole console,
            bool isMetric,
            double userWeightKgs,
            Workout workout,
            WorkoutRunnerContext workoutContext,
            ICompetitionService competitionService,
            Workout warmUp,
            Workout coolDown,
            ILiveWorkoutTranslatorService liveWorkoutTranslatorService,
            IObservable<bool> whenIsLoading = null,
            string wolfGeneratedId = null)
        : base(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, warmUp, coolDown, whenIsLoading, wolfGeneratedId)
        {
            this.liveWorkoutTranslatorService = liveWorkoutTranslatorService;

            if (WarmUp != null)
            {
                // Max warm-up time now configured to 10 mins to support challenging legacy workouts
                WarmUp.TargetValue = 600;
            }

            _whenLiveWorkoutModeChanged = new Subject<double>();

            LiveWorkoutsUtil.InitializeLiveControls(Workout, Console, IsMetric);

            // Initialize the liveWorkoutTranslatorService here instead of in the ConnectionFlow.
            // Was having issues with this instance not being created early enough to initialize the bluetooth queues before
            // the live workout starts since the sending of controls could possibly start before we send everything to console.
            if (liveWorkoutTranslatorService != null)
            {
                liveWorkoutTranslatorService.Reset();
            }
        }

        /// <summary>
        /// Adding WarmUp lets a live workout go straight from warm-up to cool-down or to finish,
        /// without passing through Running.
        /// </summary>
        protected override void ConfigureAcceptableStates()
        {
            base.ConfigureAcceptableStates();
            startCoolDownAcceptableStates.Add(ConsoleState.WarmUp);
            finishWorkoutAcceptableStates.Add(ConsoleState.WarmUp);
        }

        public async override Task<bool> Start()
        {
            Log.Trace("Workout", "Starting Live Workout");
            var started = await base.Start();
            // The competition starts even if base.Start returned false; the base result is still
            // what gets returned.
            await StartCompetition(recovered);
            return started;
        }

        protected override void StartWarmUp()
        {
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.WarmUp)
            {
                // Resumes from the last values the translator sent, so the console does not jump
                // back to defaults.
                GetInitialValues(out double kph, out double incline, out double resistance, out int gear);
                Console?.StartWarmUp(kph, incline, resistance, gear);
            }
        }

        protected override void StartWorkout()
        {
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.Running)
            {
                GetInitialValues(out double kph, out double incline, out double resistance, out int gear);
                Console?.StartWorkout(kph, incline, resistance, gear);
            }
            // These two calls run even when the console was already Running, so a second call
            // re-enables the same state.
            DisableUserOverrides(false);
            SetupCompetitionMomentMetricSub();
        }

        protected override void SetupAdapterForWorkout()
        {
            // Sets ControlAdapter to null, so live control values do not come from an adapter
            // here.
            HasStartedWorkout = true;
            ControlAdapter = null;

            SetupStateSubscriber();

            // Decorators  
            Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x =>
            {
                // Removing before adding keeps exactly one handler attached when this method runs
                // more than once.
                x.PropertyChanged -= HandleOverrideDecoratorChanged;
                x.PropertyChanged += HandleOverrideDecoratorChanged;
            });

            commandCommItemResultSub?.Dispose();
            commandCommItemResultSub = Console?.EquipmentConsole?.WhenCommItemFinishes?.SubscribeWithErrorLogging(HandleMetricChangeCommFinished);

            controlValueChangedOnConsoleSub?.Dispose();
            controlValueChangedOnConsoleSub = Console?.EquipmentConsole?.WhenControlValueChangedOnConsole?.SubscribeWithErrorLogging(HandleControlValueChangedOnConsole);
        }

        private void SetupStateSubscriber()
        {
            // Take(1) reacts only to the first switch into CoolDown. It ends the competition and
            // then starts the cool-down.
            stateSubscriber = Console?.WhenStateChanged?
                .Where(x => x.Current == ConsoleState.CoolDown).Select(_ => double.NaN).Take(1)
                .SubscribeAsyncWithErrorLogging(async _ =>
                {
                    EndCompetition(true);
                    await StartCoolDownSafely().ConfigureAwait(false);
                });
        }

        protected override void SetupCompetitionMomentMetricSub()
        {
            captionTimeSub?.Dispose();
            captionTimeSub = liveWorkoutTranslatorService?
                .WhenCaptionWorkoutTimeUpdated
                .Subscribe(
                    (update) =>
                    {
                        // A moment is recorded only while running, with a valid elapsed time, and
                        // only when caption time moves forward. Any other update, including a
                        // paused runner, goes to the warning branch.
                        if (IsRunning && !double.IsNaN(WorkoutElapsedSeconds) && update.CurrentTime > update.PreviousTime)
                        {
                            CompetitionService?.AddMomentWithInfo(Decorators);
                        }
                        else
                        {
                            Log.Warn("Workout", $"Moment Current {update.CurrentTime} is less or equal to Previous {update.PreviousTime}");
                        }
                    });
        }

        protected override void StartCoolDown()
        {
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.CoolDown)
            {
                GetInitialValues(out double kph, out double incline, out double resistance, out int gear);
                Console?.StartCoolDown(kph, incline, resistance, gear);
            }
        }

        /// <summary>
        /// Overrides are turned off and the override handler is removed, so user changes during
        /// cool-down no longer reach HandleOverrideDecoratorChanged.
        /// </summary>
        protected override void SetUpAdapterForCoolDown()
        {
            base.SetUpAdapterForCoolDown();
            DisableUserOverrides(false);
            Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x =>
            {
                x.PropertyChanged -= HandleOverrideDecoratorChanged;
            });
        }

        public override void DisableUserOverrides(bool resetValues)
        {
            // The base always gets false, so its own reset path is not taken. The only reset here
            // is clearing the translator's last captions.
            base.DisableUserOverrides(false);
            if (resetValues)
            {
                liveWorkoutTranslatorService?.ClearLastCaptionsSent();
            }
        }

        /// <summary>
        /// If there is no translator or it has sent nothing, the result is defaultKph, incline 0,
        /// resistance 1 and gear 1.
        /// </summary>
        private void GetInitialValues(out double initialKph, out double initialIncline, out double initialResistance, out int initialGear)
        {
            // Get latest control values sent from app and sync control values
            var lastValuesSentToConsole = liveWorkoutTranslatorService?.LastValuesSentToConsole;
            initialKph = lastValuesSentToConsole?.Kph ?? defaultKph;
            initialIncline = lastValuesSentToConsole?.Incline ?? 0;
            initialResistance = lastValuesSentToConsole?.Resistance ?? 1;
            initialGear = lastValuesSentToConsole?.Gear ?? 1;
        }

        protected override void AddApplicableDecorators(Workout workout, FenreVioProConsole console)
        {
            // Comparing to true treats a null console or ConsoleInfo as unsupported.
            if (console?.ConsoleInfo?.CanSetKph == true)
            {
                Decorators.Add(new UserOverrideSpeedDecorator());
            }
            if (console?.ConsoleInfo?.CanSetIncline == true)
            {
                Decorators.Add(new UserOverrideInclineDecorator());
            }
            // Gear and resistance exclude each other. A console that can set both gets only the
            // gear decorator.
            if (console?.ConsoleInfo?.CanSetGear == true)
            {
                Decorators.Add(new UserOverrideGearDecorator());
            }
            else if (console?.ConsoleInfo?.CanSetResistance == true)
            {
                Decorators.Add(new UserOverrideResistanceDecorator());
            }

        }

        protected override void CleanUp()
        {
            // Base cleanup runs first. Then each subscription is disposed and nulled, so calling
            // CleanUp again disposes nothing twice.
            base.CleanUp();
            commandCommItemResultSub?.Dispose();
            commandCommItemResultSub = null;
            controlValueChangedOnConsoleSub?.Dispose();
            controlValueChangedOnConsoleSub = null;
            captionTimeSub?.Dispose();
            captionTimeSub = null;
        }
    }
}
