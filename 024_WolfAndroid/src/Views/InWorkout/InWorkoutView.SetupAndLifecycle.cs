using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using Pelrenia.Core.Console;
using Wolf.Android.Util;
using Wolf.Android.Views.InWorkout.Pages;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Object = Java.Lang.Object;
using Timer = System.Timers.Timer;
using ViewStates = Android.Views.ViewStates;
using Wolf.Android.Hollywood;
using Wolf.Core.Hollywood;
using System.Threading.Tasks;
using System.Threading;
using Wolf.Core;
using fenreVio.Collections;
using fenreVio.Extensions;
using Debug = System.Diagnostics.Debug;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.Onboarding;
using fenreVio.Logger;
using Shire.Core.ShireMvx;
using MvvmCross.Platform;
using Wolf.Core.Util;
using NLog;
using Color = Android.Graphics.Color;
using Path = System.IO.Path;

namespace Wolf.Android.Views.InWorkout {
    public partial class InWorkoutView : BaseActivity<InWorkoutViewModel>, ViewTreeObserver.IOnGlobalLayoutListener {
        private void HideElementsForOverlay(OverlayType overlayType) {
            var elementsToHide = GetElementsToHideWithOverlay(overlayType);
            if (elementsToHide == null) {
                return;
            }

            elementsToHide.DoForEach(elementToHide => {
                if (elementToHide == null) {
                    return;
                }

                // Alpha is only written when the element is currently visible, so hidden elements
                // are not touched again.
                if (elementToHide.Alpha > 0) elementToHide.Alpha = 0f;
            });
        }

        private void ShowElementsForOverlay(OverlayType overlayType) {
            // While the pause or resume/quit screen is up, nothing is restored. The elements stay
            // hidden until those screens close.
            if (_resumeQuitScreenShown || _pauseScreenShown) {
                return;
            }

            // Show back the hud and things other than most-things important to UI (otherwise, when coming from 
            // pause screen, they can show up before logo flies away)
            if (overlayType == OverlayType.Pause && hudIsDown) {
                var elementsToShow = GetElementsToShowOnHud();
                if (elementsToShow == null) {
                    return;
                }

                elementsToShow.DoForEach(elementToShow => {
                    if (elementToShow == null) {
                        return;
                    }

                    elementToShow.Alpha = 1f;
                });
                return;
            }

            var elementsToHide = GetElementsToHideWithOverlay(overlayType);
            if (elementsToHide == null) {
                return;
            }

            elementsToHide.DoForEach(elementToHide => {
                if (elementToHide == null) {
                    return;
                }

                // Sliders come back to SliderShowAlpha instead of fully opaque. Every other
                // element goes back to 1.
                var alphaToAppearTo = (elementToHide == leftSlider || elementToHide == rightSlider) ? SliderShowAlpha : 1f;
                elementToHide.Alpha = alphaToAppearTo;
            });
        }

        private IReadOnlyList<View> GetElementsToHideWithOverlay(OverlayType overlayType) {
            var elementsToHide = new List<View> {
                leaderBoardContainer,
                leftSlider,
                rightSlider,
                constantWattsContainer,
                followWorkoutButtonContainer,
                entireHeaderView,
                fabContainer,
                hrTargetContainer,
                closedCaptionsContainer,
                coachingNotificationPresenter?.NotificationView?.View,
            };

            // The feed notification is hidden only for the Pause and Music overlays.
            if (overlayType == OverlayType.Pause || overlayType == OverlayType.Music) {
                elementsToHide.Add(feedFmNotification);
            }

            // The badge is included in the list only while a heart-rate source is known. In the
            // NotConnected state it is left alone.
            if (HRBadgeState != HRBadgeState.NotConnected) {
                elementsToHide.Add(widgetBadge);
            }

            // Give fragment option to hide more items, too
            if ((fragmentInfos?.Count ?? 0) > 0) {
                // Only the first entry in fragmentInfos is treated as the active page.
                var activeFragment = fragmentInfos?[0]?.CachedFragment as BaseClickableFragment;

                if (activeFragment is IInWorkoutPage inWorkoutPageView) {
                    var elementsToHideFromThisFragment = inWorkoutPageView.ElementsHiddenFromPauseOverlay;
                    if (elementsToHideFromThisFragment == null) {
                        // A page that exposes no extra elements still gets the base list back.
                        return elementsToHide.AsReadOnly();
                    }

                    elementsToHideFromThisFragment.DoForEach(elementToHideFromThisFragment => {
                        if (elementToHideFromThisFragment == null) {
                            return;
                        }

                        elementsToHide.Add(elementToHideFromThisFragment);
                    });
                }
            }

            return elementsToHide.AsReadOnly();
        }

        private IReadOnlyList<View> GetElementsToShowOnHud() {
            var elementsToShow = new List<View> {
                feedFmNotification,
            };
            return elementsToShow.AsReadOnly();
        }

        public bool ReconnectPopupVisibility {
            get => _reconnectPopupVisibility;

            set {
                // Returns before any inflation when the value is unchanged. The popup is inflated
                // on first use only.
                if (value == _reconnectPopupVisibility) return;

                Log.Trace("Workout", $"Setting {nameof(ReconnectPopupVisibility)} to {value}. {nameof(_reconnectPopupVisibility)} is {_reconnectPopupVisibility}");
                if (reconnectPopup == null) InflateReconnectPopup();
                try {
                    SafeRunOnUiThread(() => {
                        // The backing field is assigned on the UI thread together with the
                        // visibility change. Reads made right after the setter may still see the
                        // old value.
                        _reconnectPopupVisibility = value;
                        reconnectPopup.Visibility = _reconnectPopupVisibility ? ViewStates.Visible : ViewStates.Gone;
                    });
                } catch (ObjectDisposedException) {

                    // we can be disposed between when the conditional for `reconnectPopup == null` evaluates and when we actually try to eval `SafeRunOnUiThread()`
                }
            }
        }

        public bool IsInFullscreenMode {
            get => _isInFullScreenMode;

            set {
                Log.Trace("Workout", $"Setting {nameof(IsInFullscreenMode)} to {value}. Currently: {_isInFullScreenMode}");
                if (value == _isInFullScreenMode) return;

                _isInFullScreenMode = value;
                // Any change to full-screen mode also clears the pause screen.
                PauseScreenShown = false;

                RunOnUiThread(async () => {
                    ToggleFragmentsFullScreen(value);
                    if (pauseOverlayRightNavItem != null) {
                        pauseOverlayRightNavItem.NavigationButton.Selected = _isInFullScreenMode;
                    }
                    // The left nav item is disabled in full screen and for strength workouts.
                    // Strength mirrors are excluded from this rule.
                    if (pauseOverlayLeftNavItem != null && !IsStrengthMirror) {
                        pauseOverlayLeftNavItem.Enabled = !value && !ViewModel.IsStrengthWorkout;
                    }
                    // This runs after the rule above, so the headless bike theme always ends with
                    // the left item disabled.
                    if (pauseOverlayLeftNavItem != null && UseHeadlessBikeTheme) {
                        pauseOverlayLeftNavItem.Enabled = false;
                    }
                });
            }
        }

        void ToggleFragmentsFullScreen(bool on) {
            if ((fragmentInfos?.Count ?? 0) > 0) {
                // activeFragment is refreshed from the first fragment entry only when one exists.
                // Otherwise the last stored value is used.
                activeFragment = fragmentInfos?[0]?.CachedFragment as BaseClickableFragment;
            }

            if (activeFragment != null) {
                if (activeFragment is IInWorkoutPage inWorkoutPageView) {
                    inWorkoutPageView.ToggleFullscreenMode(on);
                }
            } else {
                Log.Error("Workout", "Unknown InWorkoutPageView");
            }
            if (videoFragment is IInWorkoutPage videoPage) {
                videoPage.ToggleFullscreenMode(on);
            }
            closedCaptionsView?.ConfigureFullScreenState(on);
        }

        public bool ShouldCleanupLeaderboard {
            get => _shouldCleanupLeaderboard;

            set {
                if (value == _shouldCleanupLeaderboard) return;

                // The leaderboard is destroyed only when the value changes to true. Setting false
                // just records the flag.
                if (value) {
                    DestroyLeaderboard();
                }

                _shouldCleanupLeaderboard = value;
            }
        }

        public WidgetType ActiveHRwidget {
            get => _activeHRwidget;

            set {
                // The widget manager is told only about real changes. The field is assigned on
                // every call.
                if (_activeHRwidget != value) {
                    widgetManager.SetActiveHRwidget(value);
                }

                _activeHRwidget = value;
            }
        }

        public bool UploadingLogsAndCleaningWorkout {
            get => _uploadingLogsAndCleaningWorkout;
            set {
                // There is no early return here. Repeated true values are harmless because
                // InflateAndBindUploadingLogs returns once its views exist.
                _uploadingLogsAndCleaningWorkout = value;
                if (value) {
                    InflateAndBindUploadingLogs();
                }
            }
        }

        /// <summary>
        /// this flag is tracking where the follow workout button is currently visible or not
        /// </summary>
        public bool FollowWorkoutButtonVisible {
            get => _followWorkoutButtonVisible;
            set {
                // don't escape early due to false on !_followWorkoutButtonVisible. 
                // in some instances we want cancel the animation (see less) while keeping this flag where it is
                if (value == _followWorkoutButtonVisible && followWorkoutAnimCts == null) return;

                RunOnUiThread(async () => {
                    // The previous animation is cancelled before a new token is created. At any
                    // time only the most recent request can finish and write the flag.
                    followWorkoutAnimCts?.Cancel();
                    followWorkoutAnimCts = new CancellationTokenSource();
                    try {
                        await AnimateFollowWorkoutButton(value, followWorkoutAnimCts.Token);
                        // The flag changes only after the animation completes. On cancellation it
                        // keeps its old value, and the token is left for the next setter call.
                        _followWorkoutButtonVisible = value;
                        followWorkoutAnimCts = null;
                    } catch (System.OperationCanceledException) {
                        //do nothing, if the animation had to be cancelled,
                        //the object that cancelled it should have taken care of the toggle animation as well
                    } catch (NullReferenceException e) {
                        if (!isDisposed) {
                            Log.Fatal("Workout", "Caught NRE in AnimateFollowWorkoutButton, and InWorkoutView has not been disposed yet", e);
                        }
                    }
                });
            }
        }

        public bool IsHRWidgetVisible {
            get => _isHRWidgetVisible; set {
                _isHRWidgetVisible = value;
                UpdateHRBadge();
            }
        }

        public HRBadgeState HRBadgeState {
            get => _HRBadgeState;

            set {
                if (value != _HRBadgeState) {
                    _HRBadgeState = value;
                    UpdateHRBadge();
                }
            }
        }

        void UpdateHRBadge() {
            float newAlphaValue = 0;
            var shouldAnimate = false;

            // `&&` binds tighter than `||`, so this reads (widget visible and Error) or
            // AlwaysHidden. AlwaysHidden wins over every other combination.
            if (IsHRWidgetVisible && _HRBadgeState == HRBadgeState.Error || _HRBadgeState.AlwaysHidden()) {
                // we want to make the badge disappear, because one of the following criteria is met:
                // 1. the HR widget is visible, and we're showing an error badge
                // 2. the HR Badge state is meant to always be hidden
                shouldAnimate = true;
            } else if (!IsHRWidgetVisible && !_HRBadgeState.AlwaysHidden() ||
                       IsHRWidgetVisible && _HRBadgeState.AlwaysShown()) {
                // HR widget is not visible, so the badge SHOULD be visible
                newAlphaValue = 1.0f;
                shouldAnimate = true;
            }

            // Animation Fix - the badge bounding rect can be incorrect, so we need to manually invalidate
            widgetBadge.Invalidate();

            if (shouldAnimate) {
                RunOnUiThread(() => {
                    try {
                        // Cancelling the previous token stops an unfinished fade so two fades
                        // never fight over the badge alpha.
                        animationActivePulseBadCts?.Cancel();
                    } catch (System.OperationCanceledException) {
                        // Do nothing, ok with it. There is an issue how .cancel() is called and breaks cancellation lol, silent dump
                    }
                    animationActivePulseBadCts = new CancellationTokenSource();
                    // The badge fades over 200 ms to 0 or 1, depending on the branch chosen above.
                    widgetBadge.Animate().SetDuration(200).Alpha(newAlphaValue).SetInterpolator(new AccelerateDecelerateInterpolator()).StartWithDisposal(animationActivePulseBadCts.Token);
                });
            }
        }

        public VolumeType PauseOverlayVolumeSliderType {
            get => _pauseOverlayVolumeSliderType;
            set {
                _pauseOverlayVolumeSliderType = value;
                RunOnUiThread(UpdatePauseOverlayVolumeSlider);
            }
        }

        protected override void SetupView() {
            base.SetupView();
            oldConfig = this.Resources?.Configuration?.ToString() ?? "null";
            widgetManager = ViewModel?.widgetManager;

            bindingSet = this.CreateBindingSet<InWorkoutView, InWorkoutViewModel>();

            SetupHeader();
            SetupAndBindPauseResumeExit();
            SetupFeedFM();
            SetupDebugActivePulseViewVisible();
            BindErrorMessages();
            SetupAndBindWorkoutButtons();
            SetupAndBindPagingAndPopups();
            SetupAndBindWidgetSwiping();
            SetupUploadingLogsStub();
            // These bindings are only declared here. All of them take effect when Apply runs
            // below.
            bindingSet.Bind(this).For(v => v.ShouldCleanupLeaderboard).To(vm => vm.CooldownEntered).OneWay();
            bindingSet.Bind(this).For(v => v.IsInFullscreenMode).To(vm => vm.widgetManager.IsFullScreen).OneWay();

            bindingSet.Bind(this).For(v => v.ActiveHRwidget).To(vm => vm.ActiveHRwidget).OneWay();
            bindingSet.Bind(this).For(x => x.IsFabVisible).To(vm => vm.FabButtonVisible).OneWay();
            bindingSet.Bind(this).For(v => v.PauseScreenShown).To(vm => vm.PauseScreenShown).TwoWay();
            bindingSet.Bind(this).For(v => v.MusicOverlayShowing).To(vm => vm.MusicOverlayShowing).OneWay(); // binding set doesn't support `OneTime` binding, even though the vm uses a `NotifyOneTimeChange` it should really only be bound in 1 direction
            bindingSet.Bind(this).For(x => x.HeaderViewContainerVisible).To(vm => vm.HeaderViewContainerVisible).OneWay();
            // Apply runs on a background thread. Bound setters can therefore fire off the UI
            // thread, which is why several of them post to RunOnUiThread.
            Task.Run(() => bindingSet.Apply());

            // moving video creation here so we have time to let the player prepare itself (buffer data) while we go through the rest of the initialization of the workout
            // !!Careful: Since we place it here in the code, we might be inflating fragments before critical workout fragments/pages are constructed,
            //            - possible timing bugs could arise from this change, so please revert to the other spot for video creation just before this if there are issues!

            // If the ViewModel is an InWorkoutStreamingVideoViewModel, then we're coming straight from Hollywood.
            if ((ViewModel?.IsVideoWorkout ?? false) && ViewModel?.WorkoutMode.Value != ConsoleState.Prohibited) //second conditional statement is here to safeguard against the instanc when Watch&Move is launched and it isn't a video workout
            {
                CreateTargetFragment(typeof(Wolf.Android.Hollywood.InWorkoutStreamingVideoView).FullName,
                    typeof(Wolf.Core.Hollywood.InWorkoutStreamingVideoViewModel).FullName,
                    this.GetType().FullName, this.CreateParametersBundleFromIntent());
            }

            // hardware-bluetooth will set VideoBackgroundService in its VM as a means of having different behavior
            if (ViewModel?.UseVideoBackgroundService ?? false) {
                Log.Trace("Video", "Setting up WolfBackgroundVideoService");
                // The service is started before the cleanup subscription exists.
                // StopVideoBackgroundService does nothing until videoCleanupSub is set.
                StartVideoBackgroundService();

                // our workout is responsible for the clean up of the BG service by subscribing to the workout vm success/exit
                videoCleanupSub?.Dispose();
                videoCleanupSub = ViewModel?.WhenVideoServiceCleaned?.Subscribe(StopVideoBackgroundService);

            } else {
                Log.Trace("Video", "Not setting up WolfBackgroundVideoService");
            }

            SetupNotificationPresenter();

            // The retail demo needs the pause screen inflated up front.
            if ((ViewModel?.InRetailDemo ?? false) && pauseResumeScreen == null) {
                InflatePauseResumeScreen();
            }

            inWorkoutRoot = FindViewById<ConstraintLayout>(Resource.Id.inWorkoutRoot);

            // doing this off of main thread to avoid sometimes frame-skipping or ANR events, mainly
            // seen in low-CPU tablets.
            Task.Run(ScheduleLazyViewInflation);
        }

        /// <summary>
        /// Each enqueued setup runs on its own global layout pass, in this order, so the heavy
        /// inflation is spread over several frames instead of one.
        /// </summary>
        void ScheduleLazyViewInflation() {
            lazyViewInflationQueue.Enqueue(SetupLeftWidgets);
            lazyViewInflationQueue.Enqueue(SetupRightWidgets);
            lazyViewInflationQueue.Enqueue(SetupSliders);
            lazyViewInflationQueue.Enqueue(SetupAndBindConstantWatts);
            lazyViewInflationQueue.Enqueue(SetupMockHRUI);
            lazyViewInflationQueue.Enqueue(SetupClosedCaptions);
            lazyViewInflationQueue.Enqueue(ApplyBindings);

            // this will call on GlobalLayout() which will sequentially dequeue each lazy initialization
            inWorkoutRoot?.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
        }

        /// <summary>
        /// Runs at most one queued setup per layout pass. The listener is removed first so that a
        /// layout caused by the setup action cannot re-enter this method before it finishes. It is
        /// re-added only after the action has run.
        /// </summary>
        public void OnGlobalLayout() {
            //since we call this multiple times, we need to immediately stop listening then subscribe again if necessary
            inWorkoutRoot?.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);

            // With an empty queue the listener stays removed, so the chain ends here for good.
            if (lazyViewInflationQueue.Count == 0) {
                return;
            }

            var nextAction = lazyViewInflationQueue.Dequeue();
            // A null entry also ends the chain without re-adding the listener, and any setups
            // still queued behind it never run.
            if (nextAction == null) {
                return;
            }
            nextAction.Invoke();

            inWorkoutRoot?.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
        }

        void InitializeLeaderboard(object sender, ConsoleStateEventArgs e) {
            if (e.ConsoleState != ConsoleState.Locked) return;
            SetupLeaderboard();
            // This handler unsubscribes after the first Locked state, so the leaderboard is set up
            // only once.
            ViewModel.ConsoleStateChanged -= InitializeLeaderboard;
        }

        void SetupUploadingLogsStub() {
            uploadingLogContainerStub = FindViewById<ViewStub>(Resource.Id.uploadingLogContainerStub);
            bindingSet
                .Bind(this)
                .For(x => x.UploadingLogsAndCleaningWorkout)
                .To(vm => vm.UploadingLogsAndCleaningWorkout)
                .OneWay();
        }

        void SetupSliders() {
            // Without the view model flag the sliders are neither inflated nor toggled.
            if (ViewModel?.ShowSlidersOnStartUp != true) {
                return;
            }

            // in future, this might need to be pushed to sliders subconst optionally
            SetupAndBindSlidersIfNeeded();
            // HACK HACK HACK HACK soft to hard issue
            widgetManager.ToggleWorkoutControls.SafeExecute();
        }

        void InflateAndBindUploadingLogs() {
            // Any later call returns here once the loading view exists, so the stub is inflated
            // only once.
            if (uploadingLoadingAnimation != null) return;
            uploadingLogContainer = (FrameLayout)uploadingLogContainerStub.Inflate();
            uploadingText = uploadingLogContainer.FindViewById<FenrevioTextView>(Resource.Id.uploadingText);
            uploadingText.Text = ViewModel.UploadingLogsText;
            backgroundImageView = uploadingLogContainer.FindViewById<ImageView>(Resource.Id.backgroundImageView);

            if (Mvx.TryResolve<IBackgroundImageUtil>(out var utility)) {
                var backgroundImages = utility.GetPreparingWorkoutImages();
                // Random.Next(n) returns an index from 0 to n - 1, so any image in the array can
                // be picked.
                var whichBGindex = new Random().Next(backgroundImages.Length);
                var whichBG = backgroundImages[whichBGindex];
                backgroundImageView.SetImageResource(whichBG);
            }

            // The bindingSet field is replaced by a new set that only holds the two visibility
            // bindings below.
            bindingSet = this.CreateBindingSet<InWorkoutView, InWorkoutViewModel>();
            bindingSet.Bind(uploadingLogContainer).For(x => x.Visibility).To(vm => vm.UploadingLogsAndCleaningWorkout).WithConversion("Visibility").OneWay();

            uploadingLoadingAnimation = uploadingLogContainer.FindViewById<CircularLoadingView>(Resource.Id.uploadingLoadingAnimation);
            bindingSet.Bind(uploadingLoadingAnimation).For(x => x.Visibility).To(vm => vm.UploadingLogsAndCleaningWorkout).WithConversion("Visibility").OneWay();

            bindingSet.Apply();

            // Important to hide this here, since the supplemental info workout loads after the saving your workout animation
            if (feedFmNotification != null) {
                feedFmNotification.Visibility = ViewStates.Gone;
            }
        }

        void StartVideoBackgroundService() {
            // Start the WolfBackgroundVideoService to manage playback
            var serviceIntent = new Intent(ApplicationContext, typeof(WolfBackgroundVideoService));
            serviceIntent.SetAction("Wolf.VideoPlayback.Start");
            platformServiceComponentName = StartService(serviceIntent);
        }

        void StopVideoBackgroundService(bool a) {
            // Stop the WolfBackgroundVideoService to manage playback
            try {
                // A null subscription means cleanup already ran. Repeated or late signals
                // therefore return without stopping the service again.
                if (videoCleanupSub == null
                    || platformServiceComponentName.Handle == IntPtr.Zero
                    || ApplicationContext == null) return;

                // The subscription is disposed and cleared before the stop intent is sent, which
                // makes the next call hit the guard above.
                videoCleanupSub?.Dispose();
                videoCleanupSub = null;

                var cleanupIntent = new Intent(ApplicationContext, typeof(WolfBackgroundVideoService));
                cleanupIntent.SetAction("Wolf.VideoPlayback.Stop");
                StopService(cleanupIntent);

            } catch (Exception e) {
                Log.Error("Workout", "InWorkoutView couldn't stop Android Service", e);
            }
        }

        protected override void OnResume() {
            if (forceRecreate) {
                // The flag resets before the pages are rebuilt, so only one resume triggers
                // recreation.
                forceRecreate = false;

                RecreatePages();
            }

            Pages = ViewModel.Pages.Value;
            SetupHudPages();

            if (IsFabVisible) {
                // The floating button is inflated on the first visible resume only.
                if (fabHasBeenInflated == false) {
                    SetupFab();
                }
            }
            base.OnResume();

            // Removing the handler before adding it keeps one handler per event across repeated
            // resumes. The direct call that follows brings the view in line with the current
            // value.
            ViewModel.UploadingLogsAndCleaningWorkout.Changed -= OnUploadingLogsAndCleaningWorkoutChanged;
            ViewModel.UploadingLogsAndCleaningWorkout.Changed += OnUploadingLogsAndCleaningWorkoutChanged;
            OnUploadingLogsAndCleaningWorkoutChanged(ViewModel.UploadingLogsAndCleaningWorkout, EventArgs.Empty);

            // Subscribe to the reconnecting notification
            ViewModel.Reconnecting.Changed -= OnReconnectingChanged;
            ViewModel.Reconnecting.Changed += OnReconnectingChanged;
            RepositionRightWidgetsOnResume();
        }

        protected override void OnPause() {
            base.OnPause();

            ViewModel.UploadingLogsAndCleaningWorkout.Changed -= OnUploadingLogsAndCleaningWorkoutChanged;
            ViewModel.Reconnecting.Changed -= OnReconnectingChanged;
        }

        void OnUploadingLogsAndCleaningWorkoutChanged(object sender, EventArgs e) {
            if (uploadingLoadingAnimation == null) return;
            var isVisible = (sender as INotifyChange<bool>).Value;
            if (isVisible) {
                uploadingLoadingAnimation.Visibility = ViewStates.Visible;
            } else {
                // Invisible keeps the view's layout space, unlike Gone, so the surrounding views
                // do not shift.
                uploadingLoadingAnimation.Visibility = ViewStates.Invisible;
            }
        }

        void OnReconnectingChanged(object sender, EventArgs e) {
            if (tryingToReconnectAnimation == null) return;
            var isVisible = (sender as INotifyChange<bool>).Value;
            if (isVisible) {
                tryingToReconnectAnimation.Visibility = ViewStates.Visible;
            } else {
                tryingToReconnectAnimation.Visibility = ViewStates.Invisible;
            }
        }

        void RepositionRightWidgetsOnResume() {
            // Let's try to keep the right slider and leaderboard where we left off
            if (leaderboardWidgetAnimator == null || rightSliderAnimator == null) {
                return;
            }

            // Controls are hidden, which is the full-screen case. The widget last shown on the
            // right decides which of the two animators stays in the main slot.
            if (pauseOverlayLeftNavItem != null && !widgetManager.WorkoutControlsVisible.Value) {
                var leftWidgetIsHidden = widgetManager.LastVisibleRightWidgetBeforeEnteringFullscreen.Value == WidgetType.DashboardInfo;
                leaderboardWidgetAnimator?.MoveTo(leftWidgetIsHidden ?
                    WidgetState.PreorderVisible :
                    WidgetState.MainVisible);
                rightSliderAnimator?.MoveTo(leftWidgetIsHidden ?
                    WidgetState.MainVisible :
                    WidgetState.PreorderVisible);
                return;
            }

            // Otherwise the user's preferred right widget decides, and the other animator moves to
            // Hidden.
            if (Mvx.TryResolve<IWorkoutSettings>(out var workoutSettings)) {
                var leftWidgetIsHidden = workoutSettings.PreferredRightWorkoutWidget == WidgetType.DashboardInfo;
                leaderboardWidgetAnimator?.MoveTo(leftWidgetIsHidden ?
                    WidgetState.Hidden :
                    WidgetState.MainVisible);
                rightSliderAnimator?.MoveTo(leftWidgetIsHidden ?
                    WidgetState.MainVisible :
                    WidgetState.Hidden);
            }
        }

        public override void OnWindowFocusChanged(bool hasFocus) {
            base.OnWindowFocusChanged(hasFocus);
            // System UI is hidden again each time the window regains focus.
            if (hasFocus) {
                RemoveAllSystemUi();
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig) {
            Log.Trace("Workout",
                $"OnConfigurationChanged() called with\noldConfig: {oldConfig}" +
                $"\n{nameof(newConfig)}: {newConfig}");
            // oldConfig is updated before the base call, so the next change logs this
            // configuration as the previous one.
            oldConfig = newConfig.ToString();

            base.OnConfigurationChanged(newConfig);
        }
    }
}
