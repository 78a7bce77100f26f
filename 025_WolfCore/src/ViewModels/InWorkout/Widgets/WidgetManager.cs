/*
 * Coordinates the in-workout widget animators. It keeps one animator per widget kind in a
 * dictionary and keeps notification animators in a separate list. It subscribes to each keyed
 * animator's visibility stream and mirrors what it sees into observable flags and saved workout
 * preferences. Console state changes arrive through a subscription made in the constructor;
 * cooldown and finish destroy the leaderboard, constant-watts and heart-rate widgets and set a
 * flag that turns off left-side hide and restore. The slider, heart-rate, leaderboard and
 * constant-watts toggles switch off the competing widget on the same side, the full-screen toggle
 * parks and restores visible widgets, and each touch start is turned into a gesture whose animator
 * list depends on where it lands. Animators must be registered through Add before toggles or
 * gestures can act on them, and Dispose releases the subscriptions and disposes every keyed
 * animator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MoreLinq;
using Shire.Core.Services;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Services.Playback.ChangeLevel;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.Leaderboard;
using Wolf.Core.Services.WorkoutContainer;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.ViewModels.InWorkout.Widgets
{
    public class WidgetManager : IDisposable
    {
        /// <summary>
        /// These are expression-bodied properties, so every read builds a new MvxCommand around the
        /// private handler.
        /// </summary>
        public ICommand ToggleFullScreen => new MvxCommand(DoToggleFullScreen);
        public ICommand ToggleWorkoutControls => new MvxCommand(DoToggleWorkoutControls);
        public ICommand ShowHeartRateWidget => new MvxCommand(DoShowHeartRateWidget);

        /// <summary>
        /// Holds whichever of the HR target or HR zones animators is currently selected. Hide,
        /// restore, the HR toggle and the left-side gesture all act on it. It is null until
        /// HRTarget is added or SetActiveHRwidget runs, and it is reset to null on cooldown and on
        /// dispose.
        /// </summary>
        private IWidgetAnimator ActiveHRWidget { get; set; }

        /// <summary>
        /// Exposed only as an observable. Both the left slider and the HR visibility handlers push
        /// the new visibility into it.
        /// </summary>
        public IObservable<bool> LeftSideWidgetVisible => _leftSideWidgetVisible;

        /// <summary>
        /// Holds one animator per widget type, and Add replaces an existing entry. Notifications
        /// are kept in their own list because several can exist at once.
        /// </summary>
        private readonly Dictionary<WidgetType, IWidgetAnimator> widgetAnimators = new Dictionary<WidgetType, IWidgetAnimator>();
        private readonly List<IWidgetAnimator> notificationAnimators = new List<IWidgetAnimator>();
        
        /// <summary>
        /// Each of the first six subscriptions belongs to one widget type in Add, and re-adding
        /// that type disposes the old one first. subOnStateChange is created in the constructor.
        /// </summary>
        private IDisposable subLeaderboardOnVisible;
        private IDisposable subHRTargetOnVisible;
        private IDisposable subHRMyZonesOnVisible;
        private IDisposable subLeftSliderVisible;
        private IDisposable subRightSliderVisible;
        private IDisposable subConstantWattsOnVisible;
        private IDisposable subOnStateChange;

        /// <summary>
        /// The left-side animator that was switched off by HideLeftSideWidget, or parked by
        /// ToggleHRWidget in full screen, so that RestoreLeftSideWidget can bring it back. It is
        /// cleared once restored, on cooldown and on dispose.
        /// </summary>
        private IWidgetAnimator savedWidgetFromHide;
        
        public readonly INC<bool> IsFullScreen = new NC<bool>(false);
        public readonly INC<bool> CanToggleWorkoutControls = new NC<bool>(true);
        public readonly INC<bool> WorkoutControlsVisible = new NC<bool>(false);
        public readonly INC<bool> IsHRWidgetVisible = new NC<bool>(false);
        public readonly INC<bool> IsLeaderboardVisible = new NC<bool>(false);
        public readonly INC<bool> IsConstantWattsVisible = new NC<bool>(false);
        /// <summary>
        /// Written only when full screen is entered, from IsLeaderboardVisible.
        /// </summary>
        public readonly INC<WidgetType> LastVisibleRightWidgetBeforeEnteringFullscreen = new NC<WidgetType>(WidgetType.RightSlider);

        private readonly Subject<bool> _leftSideWidgetVisible = new Subject<bool>();

        /// <summary>
        /// When set, showing an HR widget pauses coaching-message notifications for 10 seconds and
        /// dismisses those on screen.
        /// </summary>
        public bool PauseNotificationsOnHRToggle { get; set; }

        /// <summary>
        /// Total width of the dead band centred on the screen's middle, 104 units wide, which is 52
        /// on each side. A touch inside it starts no side gesture.
        /// </summary>
        private const float SwipeExtraArea = 52f * 2f;

        /// <summary>
        /// Set only by DestroyWidgetsForCooldown and never cleared in this class. While it is set,
        /// HideLeftSideWidget and RestoreLeftSideWidget return at once.
        /// </summary>
        private bool inCooldown;
        /// <summary>
        /// The last console state received. Side gestures include the leaderboard, constant-watts
        /// and HR widgets only while it is Running.
        /// </summary>
        private ConsoleState consoleState;

        private readonly ILeaderboardAnalyticTracker leaderboardAnalytics;
        private readonly ILocalSettings localSettings;
        private readonly IInAppNotificationService inAppNotificationService;
        private readonly IWorkoutSettings workoutSettings;
        private readonly IWolfAnalytics analytics;
        private readonly IWorkoutChangeLevel workoutChangeLevel;
        
        public WidgetManager(ILeaderboardAnalyticTracker leaderboardAnalytics, 
            ILocalSettings localSettings, IInAppNotificationService inAppNotificationService, 
            ICurrentConsoleService currentConsoleService, IWorkoutSettings workoutSettings, IWolfAnalytics analytics, 
            IWorkoutChangeLevel workoutChangeLevel)
        {
            this.leaderboardAnalytics = leaderboardAnalytics;
            this.localSettings = localSettings;
            this.inAppNotificationService = inAppNotificationService;
            this.workoutSettings = workoutSettings;
            this.analytics = analytics;
            this.workoutChangeLevel = workoutChangeLevel;

            // When there is no active console the subscription is skipped: subOnStateChange stays
            // null and consoleState keeps its default value.
            subOnStateChange = currentConsoleService.ActiveConsole?.WhenStateChanged.Subscribe(OnStateChange);

            // Controls can be toggled only outside full screen and when not in an equipmentless
            // workout. A null container counts as not equipmentless because of the != true
            // comparison. IsFullScreen is still false here, so only the equipmentless test can
            // block toggling at construction.
            CanToggleWorkoutControls.Value = (!IsFullScreen.Value) && (workoutSettings.WorkoutContainer?.IsInEquipmentlessWorkout != true);
        }

        public bool HRWidgetVisible => (ActiveHRWidget == null) ? false : ActiveHRWidget.Visible;

        /// <summary>
        /// Brings back the widget saved by HideLeftSideWidget. In full screen it is parked as
        /// OffDuringFullScreen instead, and the reference is kept so that a later call can finish
        /// the restore. Outside full screen it waits, keeping the reference, while the left slider
        /// or the active HR widget is already on.
        /// </summary>
        public void RestoreLeftSideWidget()
        {
            if (inCooldown || savedWidgetFromHide == null)
                return;

            if (IsFullScreen.Value)
            {
                savedWidgetFromHide.MoveTo(WidgetState.OffDuringFullScreen);
                return;
            }

            widgetAnimators.TryGetValue(WidgetType.LeftSlider, out IWidgetAnimator leftSliderAnimator);
            if ((leftSliderAnimator != null && leftSliderAnimator.State == WidgetState.On) || 
                (ActiveHRWidget != null && ActiveHRWidget.State == WidgetState.On))
                return;
            // Besides the On state, a visible active HR widget also blocks the restore.
            if (ActiveHRWidget != null && ActiveHRWidget.Visible)
                return;
            savedWidgetFromHide.MoveTo(WidgetState.On);
            // Clearing the reference after the move makes a repeated restore call do nothing.
            savedWidgetFromHide = null;
        }

        /// <summary>
        /// Switches off whichever left-side widget is On, checking the left slider before the
        /// active HR widget, and remembers it for RestoreLeftSideWidget. When neither is On, any
        /// reference saved earlier is left in place.
        /// </summary>
        public void HideLeftSideWidget()
        {
            if (inCooldown)
                return;
            if (widgetAnimators.TryGetValue(WidgetType.LeftSlider, out IWidgetAnimator leftSliderAnimator) && leftSliderAnimator.State == WidgetState.On)
            {
                savedWidgetFromHide = leftSliderAnimator;
                savedWidgetFromHide.MoveTo(WidgetState.Off);
            }
            else if (ActiveHRWidget != null && ActiveHRWidget.State == WidgetState.On)
            {
                savedWidgetFromHide = ActiveHRWidget;
                savedWidgetFromHide.MoveTo(WidgetState.Off);
            }
        }

        /// <summary>
        /// False when no leaderboard animator was added, or after cooldown removed it.
        /// </summary>
        public bool LeaderboardVisible
        {
            get
            {
                widgetAnimators.TryGetValue(WidgetType.Leaderboard, out IWidgetAnimator animator);
                if (animator == null)
                    return false;
                return animator.Visible;
            }
        }

        /// <summary>
        /// True when either slider is registered and visible. For example, with no left slider and
        /// a visible right slider it is true, and with both missing it is false.
        /// </summary>
        private bool AreWorkoutControlsVisible
        {
            get
            {
                widgetAnimators.TryGetValue(WidgetType.LeftSlider, out IWidgetAnimator leftSlider);
                widgetAnimators.TryGetValue(WidgetType.RightSlider, out IWidgetAnimator rightSlider);

                if (leftSlider != null && leftSlider.Visible)
                    return true;
                if (rightSlider != null && rightSlider.Visible)
                    return true;
                return false;
            }
        }

        public bool Contains(WidgetType type)
        {
            return widgetAnimators?.ContainsKey(type) ?? false;
        }

        /// <summary>
        /// Notification animators go into the list with no subscription, and the same one can be
        /// added twice. Other types replace the map entry. For types that have a visibility
        /// handler, the subscription is swapped so that only the newest animator of that type feeds
        /// the handler. Any other type, such as FAB, is stored without a subscription.
        /// </summary>
        public void Add(WidgetType type, IWidgetAnimator animator)
        {
            if (type == WidgetType.Notification)
            {
                notificationAnimators.Add(animator);
                return;
            }

            if (widgetAnimators.ContainsKey(type))
                widgetAnimators[type] = animator;
            else
                widgetAnimators.Add(type, animator);

            if (type == WidgetType.Leaderboard)
            {
                subLeaderboardOnVisible?.Dispose();
                subLeaderboardOnVisible = animator.OnVisible.Subscribe(OnLeaderboardVisibilityChange);
            }
            else if (type == WidgetType.HRTarget)
            {
                // Registering the HR target makes it the active HR widget. Registering HR zones
                // does not; SetActiveHRwidget switches to it.
                ActiveHRWidget = GetAnimatorForType(WidgetType.HRTarget);
                subHRTargetOnVisible?.Dispose();
                subHRTargetOnVisible = animator.OnVisible.Subscribe(OnHRVisibilityChange);
            }
            else if (type == WidgetType.HRMyZones)
            {
                subHRMyZonesOnVisible?.Dispose();
                subHRMyZonesOnVisible = animator.OnVisible.Subscribe(OnHRVisibilityChange);
            }
            else if (type == WidgetType.LeftSlider)
            {
                subLeftSliderVisible?.Dispose();
                subLeftSliderVisible = animator.OnVisible.Subscribe(OnLeftSliderVisibilityChange);
            }
            else if (type == WidgetType.RightSlider)
            {
                // Recomputed from both sliders at the moment the right slider is registered,
                // before its own subscription starts reporting. Registering the left slider does
                // not recompute it.
                WorkoutControlsVisible.Value = AreWorkoutControlsVisible;
                subRightSliderVisible?.Dispose();
                subRightSliderVisible = animator.OnVisible.Subscribe(OnRightSliderVisibilityChange);
            }
            else if (type == WidgetType.ConstantWatts)
            {
                subConstantWattsOnVisible?.Dispose();
                subConstantWattsOnVisible = animator.OnVisible.Subscribe(OnConstantWattsVisibilityChange);
            }
        }

        public void OnStateChange(StateChange stateChange)
        {
            consoleState = stateChange.Current;

            // Cooldown widgets are torn down on CoolDown or Finished. CoolDown also falls
            // through to the re-report below.
            if (consoleState == ConsoleState.CoolDown || consoleState == ConsoleState.Finished)
                DestroyWidgetsForCooldown();

            // In manual pause, started or cooldown, visible sliders are reported to the
            // change-level service as on again; hidden sliders cause no report. For CoolDown, the
            // teardown above runs first and may switch sliders on, but a slider is only counted
            // here if its Visible flag already reads true.
            if (consoleState == ConsoleState.ManualPause ||
                consoleState == ConsoleState.Started ||
                consoleState == ConsoleState.CoolDown)
            {
                if (AreWorkoutControlsVisible)
                    workoutChangeLevel?.UserToggledSoftwareControls(true);
            }
        }

        // we don't want to call MoveTo(off) because it will finish the animation before GetModel returns
        // and the view gets unloaded.
        public void DestroyWidgetsForCooldown()
        {
            // From here on, HideLeftSideWidget and RestoreLeftSideWidget ignore calls.
            inCooldown = true;

            // Dropping these references stops toggles, restore and the left-side gesture from
            // reaching the HR widgets destroyed below.
            ActiveHRWidget = null;

            savedWidgetFromHide = null;

            // Notifications are dismissed only when the workout finishes, not at cooldown.
            if (consoleState == ConsoleState.Finished)
                inAppNotificationService.DismissAll();

            widgetAnimators.TryGetValue(WidgetType.Leaderboard, out IWidgetAnimator leaderboardAnimator);
            if (leaderboardAnimator != null)
            {
                // The subscription is disposed before the OffAndDestroy move, so the visibility
                // handler does not run for this hide. That keeps the saved preferred right widget
                // from being overwritten. The same order is used for each destroyed widget below.
                subLeaderboardOnVisible?.Dispose();
                subLeaderboardOnVisible = null;
                leaderboardAnimator.MoveTo(WidgetState.OffAndDestroy);
                // Once removed, toggles and gestures no longer find the widget;
                // ToggleLeaderboardWidget would log an error and return.
                widgetAnimators.Remove(WidgetType.Leaderboard);
            }

            widgetAnimators.TryGetValue(WidgetType.ConstantWatts, out IWidgetAnimator constantWattsAnimator);
            if (constantWattsAnimator != null)
            {
                subConstantWattsOnVisible?.Dispose();
                subConstantWattsOnVisible = null;
                constantWattsAnimator.MoveTo(WidgetState.OffAndDestroy);
                widgetAnimators.Remove(WidgetType.ConstantWatts);
            }

            widgetAnimators.TryGetValue(WidgetType.HRTarget, out IWidgetAnimator hrTargetAnimator);
            if (hrTargetAnimator != null)
            {
                subHRTargetOnVisible?.Dispose();
                subHRTargetOnVisible = null;
                hrTargetAnimator.MoveTo(WidgetState.OffAndDestroy);
                widgetAnimators.Remove(WidgetType.HRTarget);
            }

            widgetAnimators.TryGetValue(WidgetType.HRMyZones, out IWidgetAnimator hrZonesAnimator);
            if (hrZonesAnimator != null)
            {
                subHRMyZonesOnVisible?.Dispose();
                subHRMyZonesOnVisible = null;
                hrZonesAnimator.MoveTo(WidgetState.OffAndDestroy);
                widgetAnimators.Remove(WidgetType.HRMyZones);
            }

            // Sliders come back only when the saved ShowSliders preference is on, outside full
            // screen, and never at Finished. For example, at CoolDown with ShowSliders on, a
            // hidden left slider and a visible right one, only the left slider is moved On.
            if (workoutSettings.ShowSliders && (!IsFullScreen.Value))
            {
                widgetAnimators.TryGetValue(WidgetType.LeftSlider, out IWidgetAnimator leftAnimator);
                widgetAnimators.TryGetValue(WidgetType.RightSlider, out IWidgetAnimator rightAnimator);
                if (leftAnimator != null && !leftAnimator.Visible && consoleState != ConsoleState.Finished)
                {
                    leftAnimator.MoveTo(WidgetState.On);
                }

                if (rightAnimator != null && !rightAnimator.Visible && consoleState != ConsoleState.Finished)
                {
                    rightAnimator.MoveTo(WidgetState.On);
                }
            }
        }

        private void OnLeftSliderVisibilityChange(bool visible)
        {
            // IMPORTANT: setting up metrics binders in a VM triggers Get() events for sliders that haven't been
            // loaded yet. Some changing of visibility of a slider could may end up in here before the slider gets
            // added to widgetCarousel.Managers, so a GetAnimatorForType(WidgetType.LeftSlider);
            // can return null in a callback from one of these events. right now the only way to determine if the
            // workoutControlVisible is declared true at the start of the workout
            // because of metrics getting set up and triggering these Gets

            WorkoutControlsVisible.Value = AreWorkoutControlsVisible;

            // Reports the combined visibility of both sliders, not this slider's own value. Hiding
            // the left slider while the right one is visible still reports true.
            workoutChangeLevel?.UserToggledSoftwareControls(AreWorkoutControlsVisible);

            // The left-side stream receives this slider's own value.
            _leftSideWidgetVisible.OnNext(visible);
        }

        /// <summary>
        /// Handled like the left slider, except that nothing is pushed to the left-side stream.
        /// </summary>
        private void OnRightSliderVisibilityChange(bool visible)
        {
            WorkoutControlsVisible.Value = AreWorkoutControlsVisible;

            workoutChangeLevel?.UserToggledSoftwareControls(AreWorkoutControlsVisible);
        }

        /// <summary>
        /// Leaderboard visibility is saved as the preferred right widget, and hiding the
        /// leaderboard saves RightSlider.
        /// </summary>
        private void OnLeaderboardVisibilityChange(bool visible)
        {
            IsLeaderboardVisible.Value = visible;
            workoutSettings.PreferredRightWorkoutWidget = visible ? WidgetType.Leaderboard : WidgetType.RightSlider;
        }
        
        private void OnConstantWattsVisibilityChange(bool visible)
        {
            IsConstantWattsVisible.Value = visible;
        }

        private void OnHRVisibilityChange(bool visible)
        {
            // Reads the active HR widget rather than the notified value, because the HR target and
            // HR zones subscriptions both feed this handler. Whenever the active one is visible,
            // the left preference is saved as HRTarget.
            IsHRWidgetVisible.Value = ActiveHRWidget.Visible;
            workoutSettings.PreferredLeftWorkoutWidget = IsHRWidgetVisible.Value ? WidgetType.HRTarget : WidgetType.LeftSlider;
            // The left-side stream receives the notified value itself.
            _leftSideWidgetVisible.OnNext(visible);

            if (PauseNotificationsOnHRToggle && visible)
            {
                inAppNotificationService.Pause(typeof(CoachingMessageNotificationData), TimeSpan.FromSeconds(10));
                inAppNotificationService.Dismiss(typeof(CoachingMessageNotificationData));
            }

            // Once any HR widget is shown, HideHrWidgetUntilHrm is cleared; hiding never sets it
            // again here.
            if (visible)
                workoutSettings.HideHrWidgetUntilHrm = false;
        }

        /// <summary>
        /// Looks in both collections, so the animator is dropped from whichever holds it. Only the
        /// collections change: subscriptions stay until Add replaces them or Dispose runs, and the
        /// animator is not disposed.
        /// </summary>
        public void Remove(IWidgetAnimator animator)
        {
            if (notificationAnimators?.Contains(animator) == true)
            {
                notificationAnimators.Remove(animator);
            }

            if (widgetAnimators?.Any(kvp => kvp.Value == animator) == true)
            {
                // If one animator were stored under two types, only the first key found would be
                // removed.
                var key = widgetAnimators.First(kvp => kvp.Value == animator).Key;
                widgetAnimators.Remove(key);
            }
        }
        
        /// <summary>
        /// Selects which HR widget is active. If the outgoing one is visible, the two swap so that
        /// an HR widget stays on screen; if it is hidden, only the reference changes. Choosing
        /// HRMyZones reads the HR target's Visible, and choosing HRTarget reads the HR zones'
        /// Visible, so that animator has to be registered. Any other type leaves ActiveHRWidget
        /// unchanged.
        /// </summary>
        public void SetActiveHRwidget(WidgetType widgetType)
        {
            IWidgetAnimator hrzAnim = GetAnimatorForType(WidgetType.HRMyZones);
            IWidgetAnimator hrtAnim = GetAnimatorForType(WidgetType.HRTarget);
            if (widgetType == WidgetType.HRMyZones)
            {
                ActiveHRWidget = hrzAnim;
                if (hrtAnim.Visible)
                {
                    hrtAnim.MoveTo(WidgetState.Off);
                    hrzAnim.MoveTo(WidgetState.On);
                }
            }
            else if (widgetType == WidgetType.HRTarget)
            {
                ActiveHRWidget = hrtAnim;
                if (hrzAnim.Visible)
                {
                    hrtAnim.MoveTo(WidgetState.On);
                    hrzAnim.MoveTo(WidgetState.Off);
                }
            }
        }

        /// <summary>
        /// Both sliders move together. If either is visible, both go Off; only when each is missing
        /// or hidden do both go On. For example, a visible left slider and a hidden right slider
        /// give Off for both.
        /// </summary>
        private void DoToggleWorkoutControls()
        {
            IWidgetAnimator leftSliderAnimator = GetAnimatorForType(WidgetType.LeftSlider);
            IWidgetAnimator rightSliderAnimator = GetAnimatorForType(WidgetType.RightSlider);

            if (leftSliderAnimator == null && rightSliderAnimator == null)
                return;

            WidgetState desiredState = WidgetState.Off;
            if ((leftSliderAnimator== null || !leftSliderAnimator.Visible) && 
                (rightSliderAnimator== null || !rightSliderAnimator.Visible))
            {
                desiredState = WidgetState.On;
            }

            if (desiredState == WidgetState.On)
            {
                // Turning the controls on in full screen is refused before any widget, flag,
                // preference or analytics changes. Turning them off still goes ahead.
                if (IsFullScreen.Value)
                {
                    Log.Trace("Workout", "Not animating workout controls on in fullscreen");
                    return;
                }

                // hide other controls if turning sliders on, allow notifications to stay
                var widgetsNeedingHiding = widgetAnimators.Where(
                    x => x.Key != WidgetType.LeftSlider && 
                         x.Key != WidgetType.RightSlider && 
                         x.Value.State == WidgetState.On && 
                         (x.Value.Location == WidgetLocation.Left || x.Value.Location == WidgetLocation.Right));
                // Before the sliders come on, every other keyed widget that is On and sits left or
                // right is switched Off. Notifications are not in the map, so they stay.
                foreach (var widgetToHide in widgetsNeedingHiding)
                {
                    widgetToHide.Value.MoveTo(WidgetState.Off);
                }
            }

            if (leftSliderAnimator != null)
                leftSliderAnimator.MoveTo(desiredState);

            if (rightSliderAnimator != null)
                rightSliderAnimator.MoveTo(desiredState);

            // The flag and the saved ShowSliders preference follow the chosen state directly.
            // DestroyWidgetsForCooldown later reads ShowSliders to decide whether to bring the
            // sliders back.
            WorkoutControlsVisible.Value = desiredState == WidgetState.On;
            workoutSettings.ShowSliders = WorkoutControlsVisible.Value;

            analytics.InWorkoutWidgetInteraction(workoutSettings.WorkoutContainer.Workout, "Tap", desiredState == WidgetState.On, "Workout Controls");
        }

        /// <summary>
        /// Only ever shows the widget, and goes through ToggleHRWidget, so full-screen parking and
        /// analytics apply.
        /// </summary>
        public void DoShowHeartRateWidget()
        {
            if (ActiveHRWidget == null)
                return;

            if (!ActiveHRWidget.Visible)
                ToggleHRWidget();
        }

        public void ToggleHRWidget()
        {
            if (ActiveHRWidget == null)
                return;

            // In full screen the HR widget is never shown. It is parked as OffDuringFullScreen and
            // saved for RestoreLeftSideWidget whether or not it was visible, and no analytics
            // event is sent.
            if (IsFullScreen.Value)
            {
                savedWidgetFromHide = ActiveHRWidget;
                savedWidgetFromHide.MoveTo(WidgetState.OffDuringFullScreen);
                return;
            }

            WidgetState desiredState = WidgetState.Off;
            if (!ActiveHRWidget.Visible)
            {
                // Showing the HR widget first switches a visible left slider off; hiding the HR
                // widget leaves the slider as it is.
                widgetAnimators.TryGetValue(WidgetType.LeftSlider, out IWidgetAnimator sliderAnimator);
                if (sliderAnimator?.Visible == true)
                {
                    sliderAnimator?.MoveTo(WidgetState.Off);
                }

                desiredState = WidgetState.On;
            }
            ActiveHRWidget.MoveTo(desiredState);

            analytics.InWorkoutWidgetInteraction(workoutSettings.WorkoutContainer.Workout, "Tap", desiredState == WidgetState.On, "HR Widget");
        }
        
        /// <summary>
        /// Returns null, with an error log, for any type that is not registered. Callers that check
        /// for null treat a missing widget as nothing to do.
        /// </summary>
        private IWidgetAnimator GetAnimatorForType(WidgetType type)
        {
            if (widgetAnimators == null)
            {
                Log.Error("Workout", "widgetAnimators is null.");
                return null;
            }
            if (!widgetAnimators.ContainsKey(type))
            {
                Log.Error("Workout", $"{nameof(widgetAnimators)} does not contain key: {type}");
                return null;
            }
            return widgetAnimators[type];
        }

        public void ToggleLeaderboardWidget()
        {
            // The type pattern fails on null, so a missing animator logs an error and returns.
            if (!(GetAnimatorForType(WidgetType.Leaderboard) is IWidgetAnimator animator))
            {
                Log.Error("Workout", "WidgetManager.ToggleLeaderboardWidget called, but could not get animator.");
                return;
            }

            var oldWidget = WidgetType.None;
            var newWidget = WidgetType.None;
            // Showing switches a visible right slider off and then shows the leaderboard. Hiding
            // uses OffAndUnload.
            if (!animator.Visible)
            {
                widgetAnimators.TryGetValue(WidgetType.RightSlider, out var rightController);
                if (rightController?.Visible == true)
                {
                    rightController?.MoveTo(WidgetState.Off);
                    oldWidget = WidgetType.RightSlider;
                }
                animator.MoveTo(WidgetState.On);
                newWidget = WidgetType.Leaderboard;
            }
            else
            {
                animator.MoveTo(WidgetState.OffAndUnload);
                oldWidget = WidgetType.Leaderboard;
            }

            // Showing while the right slider is visible reports (RightSlider, Leaderboard).
            // Showing with no visible slider reports (None, Leaderboard). Hiding reports
            // (Leaderboard, None).
            leaderboardAnalytics?.TrackLeaderboardAnalytics(oldWidget, newWidget);
        }

        /// <summary>
        /// Same shape as ToggleLeaderboardWidget, but hides with a plain Off and reports through
        /// the same leaderboard tracker.
        /// </summary>
        public void ToggleConstantWattsWidget()
        {
            if (!(GetAnimatorForType(WidgetType.ConstantWatts) is IWidgetAnimator animator))
            {
                Log.Error("Workout", "WidgetManager.ToggleConstantWattsWidget called, but could not get animator.");
                return;
            }

            var oldWidget = WidgetType.None;
            var newWidget = WidgetType.None;
            if (!animator.Visible)
            {
                widgetAnimators.TryGetValue(WidgetType.RightSlider, out var rightController);
                if (rightController?.Visible == true)
                {
                    rightController?.MoveTo(WidgetState.Off);
                    oldWidget = WidgetType.RightSlider;
                }
                animator.MoveTo(WidgetState.On);
                newWidget = WidgetType.ConstantWatts;
            }
            else
            {
                animator.MoveTo(WidgetState.Off);
                oldWidget = WidgetType.ConstantWatts;
            }

            leaderboardAnalytics?.TrackLeaderboardAnalytics(oldWidget, newWidget);
        }

        public void FabWidgetOff()
        {
            // Does nothing when no FAB animator is registered.
            if (widgetAnimators.TryGetValue(WidgetType.FAB, out var animator))
                animator.MoveTo(WidgetState.Off);
        }

        private void DoToggleFullScreen()
        {
            IsFullScreen.Value = !IsFullScreen.Value;

            // Recomputed on each flip, so workout controls cannot be toggled while in full screen.
            CanToggleWorkoutControls.Value = (!IsFullScreen.Value) && (workoutSettings.WorkoutContainer?.IsInEquipmentlessWorkout != true);

            if (IsFullScreen.Value)
            {
                // Recorded before the widgets are hidden, while the leaderboard flag still
                // reflects what was on screen.
                LastVisibleRightWidgetBeforeEnteringFullscreen.Value = IsLeaderboardVisible.Value ? WidgetType.Leaderboard : WidgetType.RightSlider;

                List<IWidgetAnimator> visibleWidgets = new List<IWidgetAnimator>();
                // A widget counts as visible when it is On and not animating toward an off state,
                // or when it is animating toward On. A widget that is mid-hide is not parked and
                // so is not restored on exit. The matches are copied into a list before any MoveTo
                // call.
                visibleWidgets.AddRange(widgetAnimators.Values.Where(x =>
                        (x.State == WidgetState.On && !x.AnimationInProgressToState.IsOff()) || (x.AnimationInProgressToState == WidgetState.On)
                    ));
                foreach (var visibleWidget in visibleWidgets)
                {
                    visibleWidget.MoveTo(WidgetState.OffDuringFullScreen);
                }
            }
            else
            {
                // Only widgets parked as OffDuringFullScreen come back On. This includes an HR
                // widget parked by ToggleHRWidget or RestoreLeftSideWidget while in full screen.
                List<IWidgetAnimator> nonvisibleWidgets = new List<IWidgetAnimator>();
                
                nonvisibleWidgets.AddRange(widgetAnimators.Values.Where(
                        x => (x.State == WidgetState.OffDuringFullScreen)
                    ));

                foreach (var nonvisibleWidget in nonvisibleWidgets)
                {
                    nonvisibleWidget.MoveTo(WidgetState.On);
                }
            }
        }

        /// <summary>
        /// Checks run in priority order. A hit on a notification with gestures disabled blocks
        /// everything, and any other notification hit gets a notification-only gesture. After that
        /// come exiting full screen, the header, a vertical swipe that misses the widgets, and
        /// finally the left or right side. For example, with a screen width of 1000 the side limits
        /// are 448 and 552, so a start at X 450 returns null.
        /// </summary>
        public WidgetGesture StartPossibleWidgetGesture(SwipeDirection direction,
                                                        PointF start, float screenWidth, 
                                                        float screenHeight, float headerHeight)
        {
            var hit = CheckNotificationsForHit(start);
            if (hit != null && !hit.GesturesEnabled)
                return null;

            // Runs the same notification hit test again, which returns the same animator.
            WidgetGesture tryGesture = SetupGestureForNotificationOnly(start);
            if (tryGesture != null) return tryGesture;

            if (IsFullScreen.Value)
                return SetupExitFullScreenGesture(start);
            
            if (start.Y <= headerHeight)
                return SetupGestureForHeader(start);
            
            // A vertical swipe that misses every keyed widget enters full screen. Horizontal
            // swipes and widget hits fall through to side handling.
            if (!IsWidgetHit(start))
            {
                if (direction == SwipeDirection.Up || direction == SwipeDirection.Down)
                    return SetupEnterFullScreenGesture(start);
            }

            float halfWidth = screenWidth / 2;
            float leftHandSafeArea = halfWidth - SwipeExtraArea / 2;
            float rightHandSafeArea = halfWidth + SwipeExtraArea / 2;

            if (start.X <= leftHandSafeArea)
                return SetupGestureForLeftSide(start);
            if (start.X >= rightHandSafeArea)
                return SetupGestureForRightSide(start);
            
            return null;
        }

        /// <summary>
        /// While Running, the leaderboard and constant watts join the gesture, and a touch that
        /// either of them suppresses cancels it with null. The right slider joins only when either
        /// slider is On and no collected animator shares its state. With the leaderboard Off and
        /// the slider On it is added; with both On it is not. The list may be empty.
        /// </summary>
        private WidgetGesture SetupGestureForRightSide(PointF start)
        {
            List<IWidgetAnimator> animators = new List<IWidgetAnimator>();
            if (consoleState == ConsoleState.Running)
            {
                widgetAnimators.TryGetValue(WidgetType.Leaderboard, out IWidgetAnimator ldAnim);
                if (ldAnim != null)
                {
                    if (ldAnim.IsTouchSuppressed(start))
                        return null;
                    animators.Add(ldAnim);
                }

                widgetAnimators.TryGetValue(WidgetType.ConstantWatts, out IWidgetAnimator cwAnim);
                if (cwAnim != null)
                {
                    if (cwAnim.IsTouchSuppressed(start))
                        return null;
                    animators.Add(cwAnim);
                }
            }
            widgetAnimators.TryGetValue(WidgetType.RightSlider, out IWidgetAnimator rightSliderAnimator);
            widgetAnimators.TryGetValue(WidgetType.LeftSlider, out IWidgetAnimator leftSlider);
            if (rightSliderAnimator != null && 
                (rightSliderAnimator.State == WidgetState.On || (leftSlider != null && leftSlider.State == WidgetState.On)))
            {
                if (animators.All(widget => widget.State != rightSliderAnimator.State))
                    animators.Add(rightSliderAnimator);
            }
            return new WidgetGesture(animators, ScreenArea.RightSide, start, this);
        }

        /// <summary>
        /// Follows the same rule as the right side, with the active HR widget taking the
        /// leaderboard's place while Running and no touch-suppression check.
        /// </summary>
        private WidgetGesture SetupGestureForLeftSide(PointF start)
        {
            List<IWidgetAnimator> animators = new List<IWidgetAnimator>();

            if (ActiveHRWidget != null && consoleState == ConsoleState.Running)
            {
                animators.Add(ActiveHRWidget);
            }
            widgetAnimators.TryGetValue(WidgetType.RightSlider, out IWidgetAnimator rightSlider);
            widgetAnimators.TryGetValue(WidgetType.LeftSlider, out IWidgetAnimator leftSlider);
            if (leftSlider != null && (leftSlider.State == WidgetState.On || (rightSlider != null && rightSlider.State == WidgetState.On)))
            {
                if (animators.All(widget => widget.State != leftSlider.State))
                    animators.Add(leftSlider);
            }
            return new WidgetGesture(animators, ScreenArea.LeftSide, start, this);
        }

        /// <summary>
        /// Uses the same visibility rule as DoToggleFullScreen, and passes true where the exit
        /// gesture passes false.
        /// </summary>
        private WidgetGesture SetupEnterFullScreenGesture(PointF start)
        {
            List<IWidgetAnimator> visibleWidgets = new List<IWidgetAnimator>();
            visibleWidgets.AddRange(widgetAnimators.Values.Where(x =>
                (x.State == WidgetState.On && !x.AnimationInProgressToState.IsOff()) || (x.AnimationInProgressToState == WidgetState.On)
            ));
            return new FullScreenGesture(visibleWidgets, start, this, true);
        }

        private WidgetGesture SetupExitFullScreenGesture(PointF start)
        {
            List<IWidgetAnimator> restorableWidgets = new List<IWidgetAnimator>();

            restorableWidgets.AddRange(widgetAnimators.Values.Where(
                x => (x.State == WidgetState.OffDuringFullScreen)
            ));

            return new FullScreenGesture(restorableWidgets, start, this, false);
        }

        /// <summary>
        /// The header gesture carries no animators, only the Header area.
        /// </summary>
        private WidgetGesture SetupGestureForHeader(PointF start)
        {
            return new WidgetGesture(new List<IWidgetAnimator>(), ScreenArea.Header, start, this);
        }
        
        /// <summary>
        /// A notification gesture is tagged with the LeftSide area wherever the notification sits.
        /// </summary>
        private WidgetGesture SetupGestureForNotificationOnly(PointF start)
        {
            var animators = new List<IWidgetAnimator>();
            
            var notificationAnimator = CheckNotificationsForHit(start);
            if (notificationAnimator != null)
            {
                animators.Add(notificationAnimator);
                return new WidgetGesture(animators, ScreenArea.LeftSide, start, this);
            }

            return null;
        }

        /// <summary>
        /// Returns the first notification, in the order they were added, whose view contains the
        /// point.
        /// </summary>
        private IWidgetAnimator CheckNotificationsForHit(PointF start)
        {
            foreach (var notifAnim in notificationAnimators)
            {
                if (notifAnim.ViewContains(start))
                    return notifAnim;
            }
            return null;
        }

        /// <summary>
        /// Tests only keyed widgets, because notifications are checked earlier in
        /// StartPossibleWidgetGesture.
        /// </summary>
        private bool IsWidgetHit(PointF pt)
        {
            return widgetAnimators.Values.Any(x => x.ViewContains(pt));
        }

        /// <summary>
        /// With the HUD down, coaching messages are dismissed and suppressed; raising it only
        /// unsuppresses them. The timed pause from OnHRVisibilityChange is a separate call.
        /// </summary>
        public void HudStateChange(bool hudIsDown)
        {
            if (hudIsDown)
            {
                inAppNotificationService.DismissAll(typeof(CoachingMessageNotificationData));
                inAppNotificationService.Suppress(typeof(CoachingMessageNotificationData));
            }
            else
            {
                inAppNotificationService.Unsuppress(typeof(CoachingMessageNotificationData));
            }
        }

        public void Dispose()
        {
            // Subscriptions are disposed before the animators, so disposing an animator no longer
            // reaches these handlers.
            subHRTargetOnVisible?.Dispose();
            subHRTargetOnVisible = null;

            subLeaderboardOnVisible?.Dispose();
            subLeaderboardOnVisible = null;

            subHRMyZonesOnVisible?.Dispose();
            subHRMyZonesOnVisible = null;
            
            subLeftSliderVisible?.Dispose();
            subLeftSliderVisible = null;

            subRightSliderVisible?.Dispose();
            subRightSliderVisible = null;

            subConstantWattsOnVisible?.Dispose();
            subConstantWattsOnVisible = null;

            subOnStateChange?.Dispose();
            subOnStateChange = null;

            savedWidgetFromHide = null;

            ActiveHRWidget = null;

            // Each keyed animator is disposed through MoreLinq's ForEach over the map's pairs, and
            // the map is then emptied.
            widgetAnimators.ForEach(x => x.Value.Dispose());
            widgetAnimators.Clear();
        }
    }
}
