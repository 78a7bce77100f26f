/*
 * Abstract base for in-workout heart-rate zone widgets. It subscribes to the training service's
 * zone updates and turns each one into bindable values (zone number, color, label, in-zone flag,
 * scale state, icon and status message), then hands the update to the subclass through
 * OnHRDataUpdated. When active pulse is available it also watches console time while the console
 * is running and holds the widget in a countdown state until CountdownPeriod has passed. At that
 * point it drops the time subscription and applies the first value the zone stream yields. Zone
 * changes are also passed to the analytics service and to a lazily built
 * HRZoneUpdatingBaseViewModelMetrics.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway.DataObjects;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
    [DependsOnMultiple(
        nameof(HRZoneExtensions),
        nameof(Wolf.Core.Controls.Colors)
    )]
    public abstract class HRZoneUpdatingBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Subscription to non-null zone updates; it is released and nulled in Dispose.
        /// </summary>
        private IDisposable hrUpdatedSub;
        
        private readonly IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService;
        /// <summary>
        /// Built on the first zone update, not in the constructor; it keeps the previous zone state
        /// needed to start and stop zone timers.
        /// </summary>
        private HRZoneUpdatingBaseViewModelMetrics metrics;
        public IHRTrainingService HrTrainingService { get; set; }
        /// <summary>
        /// Only set when active pulse is available. Once the countdown ends it is disposed and
        /// nulled, which also keeps that branch of UpdateForCurrentTime from running a second time.
        /// </summary>
        private IDisposable countdownTimeSub;
        protected readonly IWorkoutFeatureService workoutFeatureService;

        protected abstract Task OnHRDataUpdated(HRZoneUpdate zoneUpdate);

        /// <summary>
        /// Read from HRTrainingService, not from the injected HrTrainingService property;
        /// subclasses can override it to change the countdown length.
        /// </summary>
        protected virtual TimeSpan CountdownPeriod => HRTrainingService.CountdownPeriod;
        
        /// <summary>
        /// Each read builds a new command, and executing it flips ShowDebugPulseChangeLevelView.
        /// </summary>
        public IMvxCommand MoreInfo => new MvvmCross.Core.ViewModels.MvxCommand(DoMoreInfo);

        public enum CenterImage
        {
            None,
            Up,
            TrendingUp,
            Check,
            TrendingDown,
            Down,
            Heart
        }

        public enum MessageImage
        {
            Heart,
            Clock
        }

        /// <summary>
        /// Starts true, so the status logic reports Off with the clock image until
        /// UpdateForCurrentTime sees the countdown end.
        /// </summary>
        public readonly INC<bool> IsCountingDown = new NC<bool>(true);
        public readonly INC<CenterImage> CenterIcon = new NC<CenterImage>(CenterImage.Heart);
        public readonly INC<bool> InTargetZone = new NC<bool>(true);
        public readonly INC<int> CurrentTargetZoneNum = new NC<int>();
        /// <summary>
        /// The initial color is whatever GetColorForTargetWidget returns for a placeholder zone
        /// built from zeros.
        /// </summary>
        public readonly INC<Splat.SplatColor> TargetZoneColor = new NC<Splat.SplatColor>(new UserHeartRateZone(0, 0, 0).GetColorForTargetWidget());
        /// <summary>
        /// The zone label is formatted with an empty number until a real zone arrives.
        /// </summary>
        public readonly INC<string> TargetZoneText = new NC<string>(string.Format(AppStrings.zone_num,string.Empty).ToUpper());
        public readonly INC<string> PulseStatusMessage = new NC<string>(AppStrings.hr_widget_state_calibrating);
        public readonly INC<MessageImage> StatusMessageImage = new NC<MessageImage>(MessageImage.Clock);
        public readonly INC<WorkoutScaleState> ScaleState = new NC<WorkoutScaleState>(WorkoutScaleState.Off);
        public readonly INC<string> ActualBpm = new NC<string>(AppStrings.hr_widget_actual_bpm.ToUpper());
        public readonly INC<string> ProjectedBpm = new NC<string>(AppStrings.hr_widget_projected_bpm.ToUpper());

        protected HRZoneUpdatingBaseViewModel(ILocalSettings localSettings,
            IHRTrainingService hrTrainingService,
            IWorkoutFeatureService workoutFeatureService,
            IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService)
            : base(localSettings)
        {
            // The try/finally makes RegisterChangeHandlers run even if wiring a subscription
            // throws; the exception still propagates.
            try
            {
                HrTrainingService = hrTrainingService;
                this.workoutFeatureService = workoutFeatureService;
                this.hrZoneUpdatingAnalyticsService = hrZoneUpdatingAnalyticsService;
                // Null updates are filtered out here. The null-conditionals leave hrUpdatedSub
                // null when the service exposes no stream.
                hrUpdatedSub = hrTrainingService.WhenHRZoneDataChanged?.Where(x => x != null)
                    ?.SubscribeAsyncWithErrorLogging(HRDataUpdated);
                
                if (this.workoutFeatureService.IsActivePulseAvailableInWorkout())
                {
                    // The console is captured once at construction, but the filter reads its
                    // latest state on every tick, so time changes are ignored unless it is
                    // Running.
                    var console = workoutSettings?.WorkoutContainer?.Console;
                    countdownTimeSub = facadeFactoryDependencies.CurrentTimeFacade.ObserveCurrentTimeChanges()
                        .Where(_ => console?.LatestBasicInfo?.CurrentState == ConsoleState.Running)
                        .SubscribeAsync(OnConsoleTimeChanged);
                }

                // Gives analytics the same in-workout metrics manager that the lazily built
                // metrics helper later uses.
                if (hrZoneUpdatingAnalyticsService != null)
                {
                    hrZoneUpdatingAnalyticsService.SetInWorkoutMetricsManager(
                        workoutSettings?.WorkoutContainer?.Stats.RunningStats.InWorkoutMetrics);
                }
            }
            finally
            {
                this.RegisterChangeHandlers();
            }
        }

        /// <summary>
        /// Updates without a target zone are dropped, so latestZoneUpdate is only ever set to one
        /// that had a target zone. The base values are refreshed before OnHRDataUpdated, so the
        /// subclass sees the new state.
        /// </summary>
        private Task HRDataUpdated(HRZoneUpdate zoneUpdate)
        {
            if (zoneUpdate == null || zoneUpdate.TargetZone == null)
            {
                return Task.FromResult(true);
            }
            
            latestZoneUpdate = zoneUpdate;
            UpdateTargetZone(zoneUpdate);
            UpdateStatusMessageAndIcon(zoneUpdate);

            return OnHRDataUpdated(zoneUpdate);
        }

        private void UpdateTargetZone(HRZoneUpdate zoneUpdate)
        {
            CurrentTargetZoneNum.Value = zoneUpdate.TargetZone.ZoneNumber;
            TargetZoneColor.Value = zoneUpdate.TargetZone.GetColorForTargetWidget();
            InTargetZone.Value = zoneUpdate.CurrentBpmMatchesTargetZone;
            TargetZoneText.Value = string.Format(AppStrings.zone_num, zoneUpdate.TargetZone.ZoneNumber).ToUpper();

            // Analytics and the metrics helper both receive the zone number and in-zone flag just
            // stored in the observables.
            hrZoneUpdatingAnalyticsService?.UpdateHRZoneMetrics(CurrentTargetZoneNum.Value, InTargetZone.Value);

            TargetZoneText.Value = string.Format(AppStrings.zone_num, CurrentTargetZoneNum.Value).ToUpper();

            // Built lazily, it takes whatever metrics manager the workout container holds at the
            // first update; a null manager makes its updates no-ops.
            if (metrics == null)
            {
                metrics = new HRZoneUpdatingBaseViewModelMetrics(workoutFeatureService,
                    workoutSettings?.WorkoutContainer?.Stats.RunningStats.InWorkoutMetrics);
            }

            metrics.UpdateHRZoneMetrics(CurrentTargetZoneNum.Value, InTargetZone.Value);
        }

        private HRZoneUpdate latestZoneUpdate;

        /// <summary>
        /// Again from the latest zone update (a blank one before any came).
        /// </summary>
        protected void UpdateStatusMessageAndIcon() => UpdateStatusMessageAndIcon(latestZoneUpdate ?? new HRZoneUpdate());

        /// <summary>
        /// Picks one scale state by priority. Active pulse off or raw-BPM scaling off gives Error;
        /// then countdown gives Off; then unsuppressed Down or Up; then on-target; then trending
        /// down or up; otherwise Monitoring. For example, ScaleState Up with
        /// SuppressNotificationOnUpdate set and BPM in the target zone yields OnTarget with the
        /// check icon.
        /// </summary>
        protected void UpdateStatusMessageAndIcon(HRZoneUpdate zoneUpdate)
        {
            if (!personalTrainingSettings.ActivePulseEnabled || !workoutFeatureService.IsScalingModeEnabled(ScalingMode.RawBpn))
            {
                ScaleState.Value = WorkoutScaleState.Error;
                CenterIcon.Value = CenterImage.Heart;
            }
            else if (IsCountingDown.Value)
            {
                // During the countdown the center icon keeps its previous value.
                ScaleState.Value = WorkoutScaleState.Off;
            }
            else if (zoneUpdate.ScaleState == WorkoutScaleState.Down && !zoneUpdate.SuppressNotificationOnUpdate)
            {
                ScaleState.Value = WorkoutScaleState.Down;
                CenterIcon.Value = CenterImage.Down;
            }
            else if (zoneUpdate.ScaleState == WorkoutScaleState.Up && !zoneUpdate.SuppressNotificationOnUpdate)
            {
                ScaleState.Value = WorkoutScaleState.Up;
                CenterIcon.Value = CenterImage.Up;
            }
            else if (zoneUpdate.CurrentBpmMatchesTargetZone)
            {
                ScaleState.Value = WorkoutScaleState.OnTarget;
                CenterIcon.Value = CenterImage.Check;
            }
            else if (zoneUpdate.ScaleState == WorkoutScaleState.TrendingDown)
            {
                ScaleState.Value = WorkoutScaleState.TrendingDown;
                CenterIcon.Value = CenterImage.TrendingDown;
            }
            else if (zoneUpdate.ScaleState == WorkoutScaleState.TrendingUp)
            {
                ScaleState.Value = WorkoutScaleState.TrendingUp;
                CenterIcon.Value = CenterImage.TrendingUp;
            }
            else
            {
                ScaleState.Value = WorkoutScaleState.Monitoring;
                CenterIcon.Value = CenterImage.Heart;
            }
            
            // Heart is set first and only the Off case swaps it for the clock. Off also leaves
            // PulseStatusMessage at its previous text.
            StatusMessageImage.Value = MessageImage.Heart;
            
            switch (ScaleState.Value)
            {
                case WorkoutScaleState.Error:
                    PulseStatusMessage.Value = AppStrings.activepulse_off;
                    break;
                case WorkoutScaleState.OnTarget:
                    PulseStatusMessage.Value = AppStrings.hr_widget_state_on_target;
                    break;
                case WorkoutScaleState.TrendingUp:
                    PulseStatusMessage.Value = AppStrings.hr_widget_state_trending_up;
                    break;
                case WorkoutScaleState.TrendingDown:
                    PulseStatusMessage.Value = AppStrings.hr_widget_state_trending_down;
                    break;
                case WorkoutScaleState.Up:
                    PulseStatusMessage.Value = AppStrings.hr_widget_state_scale_up;
                    break;
                case WorkoutScaleState.Down:
                    PulseStatusMessage.Value = AppStrings.hr_widget_state_scale_down;
                    break;
                case WorkoutScaleState.Monitoring:
                    PulseStatusMessage.Value = AppStrings.hr_widget_state_monitoring;
                    break;
                case WorkoutScaleState.Off:
                    StatusMessageImage.Value = MessageImage.Clock;
                    break;
            }
        }

        /// <summary>
        /// Called on each running-console tick during the countdown with the remaining time. It is
        /// called once more when the countdown ends, with zero or a negative span.
        /// </summary>
        protected virtual void OnCountdownUpdated(TimeSpan remainingTime)
        {
        }

        private async Task OnConsoleTimeChanged(FitnessValueChange<int> metricChange)
        {
            await UpdateForCurrentTime(metricChange.Current);
            
        }

        /// <summary>
        /// With a 30 s CountdownPeriod, at 12 s IsCountingDown stays true and 18 s is reported. At
        /// the first tick at or after 30 s, the time subscription is disposed, the next zone value
        /// is awaited, counting down ends and that value is applied, so the status logic now runs
        /// with IsCountingDown false. Once past the countdown with no subscription left, nothing
        /// happens.
        /// </summary>
        protected async Task UpdateForCurrentTime(double currentTimeSeconds)
        { 
            var currentTime = TimeSpan.FromSeconds(currentTimeSeconds);
            if (currentTime < CountdownPeriod)
            {
                IsCountingDown.Value = true;
                OnCountdownUpdated(CountdownPeriod - currentTime);
            }
            else if (countdownTimeSub != null)
            {
                // Disposing before the await stops later ticks from entering this branch again
                // while the zone value is awaited.
                countdownTimeSub?.Dispose();
                countdownTimeSub = null;
                
                // A null value yielded here is ignored by HRDataUpdated.
                var zoneUpdate =
                    await
                        HrTrainingService.WhenHRZoneDataChanged
                            ?.FirstOrDefaultAsync();
                IsCountingDown.Value = false;
                OnCountdownUpdated(CountdownPeriod - currentTime);
                
                await HRDataUpdated(zoneUpdate)
                    .ConfigureAwait(false);
            }
        }

        private void DoMoreInfo()
        {
            workoutFeatureService.ShowDebugPulseChangeLevelView = !workoutFeatureService.ShowDebugPulseChangeLevelView;                  
        }

        /// <summary>
        /// Runs base disposal first, then releases and nulls both subscriptions so a second call
        /// finds nothing to dispose, then removes the handlers registered in the constructor.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            hrUpdatedSub?.Dispose();
            hrUpdatedSub = null;
            countdownTimeSub?.Dispose();
            countdownTimeSub = null;
            this.UnregisterChangeHandlers();
        }
    }
}
