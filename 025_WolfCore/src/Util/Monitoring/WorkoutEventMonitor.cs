using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Shire.Core.Services;
using Wolf.Core.Services;

namespace Wolf.Core.Util.Monitoring
{
    /// <summary>
    /// Base of the in-workout monitors: follows the active console's workout state, tells the
    /// subclass which phase (warmup, workout, cooldown) its samples belong to, and finalizes the
    /// report when the workout ends.
    /// </summary>
    public abstract class WorkoutEventMonitor
    {
        private IDisposable stateSub;
        private bool inWorkout;

        /// <summary>
        /// The phase the samples recorded now belong to.
        /// </summary>
        protected MonitoringReportTypes CurrReportType { get; set; }

        protected void Init()
        {
            CurrReportType = MonitoringReportTypes.Warmup;
            inWorkout = false;
        }

        public virtual void SubscribeToWorkoutTransitions(ICurrentConsoleService currentConsoleService, IWorkoutSettings workoutSettings)
        {
            stateSub?.Dispose();
            stateSub = currentConsoleService?.ActiveConsole?.WhenValueChanged
                .Where(x => x.Type == FitnessValue.WorkoutMode && x.Current is ConsoleState)
                .Select(x => (ConsoleState)x.Current)
                .DistinctUntilChanged()
                .SubscribeWithErrorLogging(state => OnStateChanged(state, workoutSettings));
        }

        private async void OnStateChanged(ConsoleState state, IWorkoutSettings workoutSettings)
        {
            switch (state)
            {
                case ConsoleState.WarmUp:
                case ConsoleState.WarmupMode:
                case ConsoleState.WARM_UP:
                    inWorkout = true;
                    await ConsoleStateChangeDetected(MonitoringReportTypes.Warmup);
                    break;
                case ConsoleState.Running:
                    inWorkout = true;
                    await ConsoleStateChangeDetected(MonitoringReportTypes.InWorkout);
                    break;
                case ConsoleState.CoolDown:
                case ConsoleState.CooldownMode:
                case ConsoleState.COOL_DOWN:
                    inWorkout = true;
                    await ConsoleStateChangeDetected(MonitoringReportTypes.Cooldown);
                    break;
                case ConsoleState.Results:
                case ConsoleState.RESULTS:
                case ConsoleState.Idle:
                case ConsoleState.IDLE:
                    // The workout ended: the report is completed once, then a new one may start.
                    if (inWorkout)
                    {
                        inWorkout = false;
                        PopulateWorkoutInfo(workoutSettings);
                        await FinalizeReport();
                        ResetReport();
                        StartNewReport();
                    }
                    break;
            }
        }

        /// <summary>
        /// One timing sample (milliseconds), counted in the current phase.
        /// </summary>
        protected void RecordElapsedTime(long elapsedMs)
        {
            AddElapsedSample(elapsedMs, CurrReportType);
        }

        public abstract Task ConsoleStateChangeDetected(MonitoringReportTypes monitoringType);

        public abstract void AddElapsedSample(long elapsedMs, MonitoringReportTypes reportType);

        public abstract void PopulateWorkoutInfo(IWorkoutSettings workoutSettings);

        protected abstract void StartNewReport();

        protected abstract void ResetReport();

        protected abstract Task FinalizeReport();
    }
}
