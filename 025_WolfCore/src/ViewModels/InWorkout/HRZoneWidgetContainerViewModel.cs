/*
 * Drives an HR zone widget with two pagers. Pages is used when ActivePulse is both enabled in
 * personal training settings and on as a scaling mode; ActivePulseOffPages is used otherwise.
 * During a countdown with ActivePulse active, a warm-up screen replaces both pagers.
 * UpdateVisibility derives every visibility flag, the selected page and the page count from
 * activePulseEnabled, activePulseOn and IsCountingDown. It is rerun on each page change, countdown
 * tick, scaling-mode change and enabled-setting change. A tap on the pager advances whichever
 * pager is showing, and the info command publishes HRMyZones on HRWidgetTypeChanged.
 */
namespace Wolf.Core.ViewModels.InWorkout
{
    using System;
    using MvvmCross.FieldBinding;
    using Shire.Core.Services;
    using Shire.Core.Util.Extensions;
    using Pelrenia.Core.Util;
    using System.Reactive.Subjects;
    using MvvmCross.Core.ViewModels;
    using Wolf.Core.Analytics;
    using Wolf.Core.Controls;
    using Wolf.Core.Resources;
    using Wolf.Core.Services;
    using Wolf.Core.Util;
    using Wolf.Core.ViewModels.InWorkout.HRZones;
    using Wolf.Core.ViewModels.InWorkout.Widgets;
    using System.Reactive.Linq;
    using System.Threading.Tasks;

    public class HRZoneWidgetContainerViewModel : HRZoneUpdatingBaseViewModel, IHRWidgetModeNotifier
    {
        public readonly string Tag = "HRZoneWidget";

        /// <summary>
        /// Backs HRWidgetTypeChanged; in this class only DoOpenInfo pushes values into it.
        /// </summary>
        private Subject<WidgetType> _hrWidgetModeChanged = new Subject<WidgetType>();

        private IDisposable activePulseEnabledChangedSub;
        private IDisposable pagesCurrentPageSub;
        private IDisposable apOffPagesCurrentPageSub;
        private IDisposable scalingModeChangedSub;

        /// <summary>
        /// activePulseOn mirrors the ActivePulse scaling mode and activePulseEnabled mirrors the
        /// user setting. Pages are shown only when both are true.
        /// </summary>
        private bool activePulseOn;
        private bool activePulseEnabled;

        public readonly INC<string> WarmUpLabelText = new NCString(AppStrings.hr_widget_state_calibrating);

        public readonly INC<bool> ShowPages = new NC<bool>(false);
        public readonly INC<bool> ShowActivePulseOffPages = new NC<bool>(false);
        public readonly INC<bool> ShowWarmupScreen = new NC<bool>(false);
        public readonly INC<bool> ShowFlipper = new NC<bool>(false);
        public readonly INC<int> PageCount = new NC<int>(0);
        public readonly INC<int> SelectedPage = new NC<int>(0);
        public readonly INC<bool> StatusMessageVisible = new NC<bool>(true);

        public IObservable<WidgetType> HRWidgetTypeChanged => _hrWidgetModeChanged;

        protected virtual TimeSpan HRDisconnectDelay => TimeSpan.FromSeconds(30);

        /// <summary>
        /// Page order matters: index 0 is the first page, and UpdateVisibility hides the status
        /// message on page 0 of either pager.
        /// </summary>
        public readonly ViewPagerSource Pages = new ViewPagerSource
        {
            typeof(HRZoneSimpleFirstChartViewModel),
            typeof(HRZoneTargetBpmViewModel),
            typeof(HRZoneTargetPercentageViewModel),
            typeof(HRZoneLineChartViewModel),
        };

        public readonly ViewPagerSource ActivePulseOffPages = new ViewPagerSource
        {
            typeof(EnableActivePulseViewModel),
            typeof(HRZoneTargetMhrBpmViewModel),
        };

        public MvxCommand InfoClicked => new MvxCommand(this.DoOpenInfo);

        public MvxCommand PagerContainerClicked => new MvxCommand(this.DoAdvancePage);

        public HRZoneWidgetContainerViewModel( ILocalSettings localSettings,
                                               IHRTrainingService hrTrainingService,
                                               IWorkoutFeatureService workoutFeatureService,
                                               IDeveloperSettings developerSettings,
                                               IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService)
                                               : base(localSettings, hrTrainingService, workoutFeatureService, hrZoneUpdatingAnalyticsService)
        {
            RegisterChangeHandlers();

            // The debug page is appended to both pagers, so each page count grows by one (for
            // example, Pages goes from 4 to 5).
            if (developerSettings.ShowHRDebugInfo)
            {
                Pages.Add(typeof(HRZoneDebugViewModel));
                ActivePulseOffPages.Add(typeof(HRZoneDebugViewModel));
            }

            // Both pagers feed their current-page changes into UpdateVisibility; the page index
            // argument is ignored and read back from the pager itself.
            pagesCurrentPageSub = Pages.CurrentPage.ToObservable().Subscribe(UpdateVisibility);
            apOffPagesCurrentPageSub = ActivePulseOffPages.CurrentPage.ToObservable().Subscribe(UpdateVisibility);
            
            // The initial values are read before subscribing, so UpdateVisibility has correct
            // state even before any change notification arrives.
            activePulseEnabled = personalTrainingSettings.ActivePulseEnabled;
            activePulseEnabledChangedSub = this.personalTrainingSettings.WhenActivePulseEnabledChanged.Subscribe(ActivePulseEnabledChanged);

            activePulseOn = workoutFeatureService.IsScalingModeEnabled(ScalingMode.ActivePulse);
            scalingModeChangedSub = workoutFeatureService.WhenScalingModeChanged.Subscribe(ScalingModeChanged);

            UpdateVisibility(0); // set VisibilityStates

        }

        /// <summary>
        /// While counting down with ActivePulse on, the message reads "workout starts in" with the
        /// time, for example "1:05" for 65 seconds. Otherwise the base status text is used.
        /// Visibility is refreshed on every tick so that the warm-up screen gives way to the pager
        /// once the countdown ends.
        /// </summary>
        protected override void OnCountdownUpdated(TimeSpan remainingTime)
        {
            if (IsCountingDown.Value)
            {
                if (activePulseOn)
                {
                    PulseStatusMessage.Value = string.Format(AppStrings.hr_widget_workout_starts_in , remainingTime.ToString("m\\:ss"));
                }
                else
                {
                    UpdateStatusMessageAndIcon();
                }
            }
            this.UpdateVisibility(0);
        }


        /// <summary>
        /// The argument is ignored; the service is queried directly for whether ActivePulse is
        /// among the enabled modes. The status message is refreshed only when ActivePulse turns
        /// off.
        /// </summary>
        private void ScalingModeChanged(ScalingMode scalingMode)
        {
            this.activePulseOn = this.workoutFeatureService.IsScalingModeEnabled(ScalingMode.ActivePulse);
            if (!activePulseOn)
            {
                UpdateStatusMessageAndIcon();
            }
            this.UpdateVisibility(0);
        }

        /// <summary>
        /// Both pagers reset to page 0 only on a real change of the setting, so a repeated
        /// identical value leaves the user's page untouched.
        /// </summary>
        private void ActivePulseEnabledChanged(bool apEnabled)
        {
            if (this.activePulseEnabled != apEnabled)
            {
                this.activePulseEnabled = apEnabled;
                this.Pages.CurrentPage.Value = 0;
                this.ActivePulseOffPages.CurrentPage.Value = 0;
            }
            this.UpdateVisibility(0);
        }

        /// <summary>
        /// Cases: if the setting or the mode is off, the off pager is shown. If both are on and a
        /// countdown is running, only the warm-up screen and status message show. If both are on
        /// with no countdown, the main pager is shown. On either pager, the status message is
        /// hidden when SelectedPage is 0.
        /// </summary>
        private void UpdateVisibility(int ignored)
        {
            if (!this.activePulseEnabled || !activePulseOn)
            {
                this.ShowActivePulseOffPages.Value = true;
                this.ShowPages.Value = false;
                this.SelectedPage.Value = this.ActivePulseOffPages.CurrentPage.Value;
                this.PageCount.Value = this.ActivePulseOffPages.Count;
                this.ShowFlipper.Value = true;
                this.StatusMessageVisible.Value = this.SelectedPage.Value != 0;
                this.ShowWarmupScreen.Value = false;

            }
            else
            {
                if (!IsCountingDown.Value)
                {
                    this.ShowPages.Value = true;
                    this.ShowActivePulseOffPages.Value = false;
                    this.SelectedPage.Value = this.Pages.CurrentPage.Value;
                    this.PageCount.Value = this.Pages.Count;
                    this.ShowFlipper.Value = true;
                    this.StatusMessageVisible.Value = this.SelectedPage.Value != 0;
                    this.ShowWarmupScreen.Value = false;
                }
                else
                {
                    this.ShowPages.Value = false;
                    this.ShowActivePulseOffPages.Value = false;
                    this.ShowFlipper.Value = false;
                    this.StatusMessageVisible.Value = true;
                    this.ShowWarmupScreen.Value = true;
                }
            }
        }

        private void DoOpenInfo()
        {
            _hrWidgetModeChanged.OnNext(WidgetType.HRMyZones);
        }

        /// <summary>
        /// When the warm-up screen is showing, neither pager is visible and a tap does nothing.
        /// </summary>
        private void DoAdvancePage()
        {
            if (this.ShowPages.Value)
            {
                this.Pages.GoToNextPage();
            }
            else if (ShowActivePulseOffPages.Value)
            {
                this.ActivePulseOffPages.GoToNextPage();
            }
        }

        /// <summary>
        /// Base disposal runs first, then all four subscriptions are released and nulled.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.pagesCurrentPageSub?.Dispose();
            this.pagesCurrentPageSub = null;

            this.apOffPagesCurrentPageSub?.Dispose();
            this.apOffPagesCurrentPageSub = null;

            this.activePulseEnabledChangedSub?.Dispose();
            this.activePulseEnabledChangedSub = null;

            this.scalingModeChangedSub?.Dispose();
            this.scalingModeChangedSub = null;

            this.UnregisterChangeHandlers();
        }

        /// <summary>
        /// Returns an already-completed task, so HR zone updates cause no work at this level.
        /// </summary>
        protected override Task OnHRDataUpdated(HRZoneUpdate zoneUpdate) { return Task.FromResult(true); }
    }
}
