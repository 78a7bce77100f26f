/*
 * Times the active console's data-timer events, keeps the samples in separate warmup, in-workout
 * and cooldown buckets, and logs the report when it is finalized. A feature flag must supply
 * numeric thresholds, or reporting stays off. A console state change creates the report on first
 * use, resets it at each later warmup, and subscribes to the data-timer stream if no subscription
 * is held. Finalizing disposes that subscription and clears it, so the next state change
 * subscribes again.
 */
using Shire.Core.Extensions;
using Shire.Core.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Pelrenia.Core.Util;
using fenreVio.Logger;
using Wolf.Core.Services;
using Shire.Core.FitPro.Console.Equipmentless;
using Shire.Core.Extensions;

namespace Wolf.Core.Util.Monitoring
{
    public class StartPeriodicDataTimingMonitor : WorkoutEventMonitor, IStartPeriodicDataTimingMonitor
    {
        private const string LogTag = nameof(StartPeriodicDataTimingMonitor);
        private const string FeatureDisabled = "DISABLED";

        /// <summary>
        /// Null means no subscription is held, which makes ConsoleStateChangeDetected call
        /// SubscribeToEvents.
        /// </summary>
        private IDisposable measurementEventSub;

        public bool IsReportEnabled { get; private set; }
        public StartPeriodicDataTimingReport PeriodicDataTimingReport { get; private set; }

        public StartPeriodicDataTimingMonitor()
        {
            Init();
        }

        public virtual void SubscribeToEvents()
        {
            // Cleared first so any early return below leaves reporting off, even if an earlier
            // call had turned it on.
            this.IsReportEnabled = false;

            if (MvvmCross.Platform.Mvx.TryResolve(out IFeatureFlagManager featureFlagManager))
            {
                var featureFlagsVal = featureFlagManager.GetString(FeatureFlags.StartPeriodicDataMonitoringThresholds);

                if (featureFlagsVal == FeatureDisabled || string.IsNullOrWhiteSpace(featureFlagsVal))
                {
                    // Feature Flag says we should not record periodic data timing
                    return;
                }

                // Non-numeric entries are dropped and the rest sorted highest first, so "100,
                // 500,x" yields [500, 100]; int.TryParse accepts the surrounding whitespace.
                var thresholds = featureFlagsVal.Split(',')
                    .Where(x => int.TryParse(x, out _))
                    .Select(int.Parse)
                    .OrderByDescending(x => x)
                    .ToList();

                if (thresholds.Count > 0)
                {
                    this.IsReportEnabled = true;
                }
                else
                {
                    return;
                }

                // PeriodicDataTimingReport must already exist here; ConsoleStateChangeDetected
                // creates it before calling this method.
                PeriodicDataTimingReport.SetThresholds(thresholds);
            }
            else
            {
                return;
            }

            if (MvvmCross.Platform.Mvx.TryResolve<ICurrentConsoleService>(out var currentConsoleService))
            {
                // Drops any earlier subscription so timer events are not recorded twice.
                this.measurementEventSub?.Dispose();

                try
                {
                    this.measurementEventSub = currentConsoleService.ActiveConsole.WhenDataTimerChanged.Subscribe(this.RecordElapsedTime);
                }
                catch (NullReferenceException ex)
                {
                    //If our subscription failed due to a null reference, then we likely failed to grab properties from the active console
                    Log.Fatal(LogTag, "Attempted to subscribe to RecordElapsedTime with null console", ex);
                }
            }
        }

        public override void SubscribeToWorkoutTransitions(
            ICurrentConsoleService currentConsoleService,
            IWorkoutSettings workoutSettings)
        {
            var console = currentConsoleService.ActiveConsole;
            // A null console is neither mock nor equipmentless, so it falls through to the base
            // subscription.
            if (console?.IsMock() == true || console is EquipmentlessConsoleBase)
            {
                return;
            }

            base.SubscribeToWorkoutTransitions(currentConsoleService, workoutSettings);
        }

        public override Task ConsoleStateChangeDetected(MonitoringReportTypes monitoringType)
        {
            // The first call only creates the report; later calls reset it at Warmup, so each
            // workout's samples begin empty.
            if (this.PeriodicDataTimingReport == null)
            {
                this.PeriodicDataTimingReport = new StartPeriodicDataTimingReport();
            }
            else
            {
                switch (monitoringType)
                {
                    case MonitoringReportTypes.Warmup:
                        PeriodicDataTimingReport.Reset();
                        break;


                    default:
                        break;
                }
            }

            // While the flag is off the subscription stays null, so this retries on every state
            // change and picks up a flag that is turned on later.
            if (measurementEventSub == null)
            {
                SubscribeToEvents();
            }

            CurrReportType = monitoringType;

            return Task.CompletedTask;
        }

        public override void AddElapsedSample(long elapsedMs, MonitoringReportTypes reportType)
        {
            // Samples for any other report type are dropped.
            switch (reportType)
            {
                case MonitoringReportTypes.Warmup:
                    this.PeriodicDataTimingReport.Warmup.AddSample(elapsedMs);
                    break;

                case MonitoringReportTypes.InWorkout:
                    this.PeriodicDataTimingReport.InWorkout.AddSample(elapsedMs);
                    break;

                case MonitoringReportTypes.Cooldown:
                    this.PeriodicDataTimingReport.Cooldown.AddSample(elapsedMs);
                    break;

                default:
                    break;
            }
        }

        public override void PopulateWorkoutInfo(IWorkoutSettings workoutSettings)
        {
            this.PeriodicDataTimingReport?.PopulateWorkoutInfo(workoutSettings);
        }

        /// <summary>
        /// Report creation and reset happen in ConsoleStateChangeDetected instead.
        /// </summary>
        protected override void StartNewReport()
        {
            // Not used
        }

        protected override void ResetReport()
        {
            // not used
        }

        protected override async Task FinalizeReport()
        {
            // Clearing the field lets the next ConsoleStateChangeDetected subscribe again.
            this.measurementEventSub?.Dispose();
            this.measurementEventSub = null;

            // Nothing is logged while the flag keeps reporting disabled.
            if (this.IsReportEnabled)
            {
                var report = this.PeriodicDataTimingReport?.ToString();
                Log.Trace(LogTag, $"Finalized Report: {report}", null);
            }

            await Task.FromResult(0);
        }
    }
}
