/*
 * Drives the in-workout screen's follow-workout button animation, mock heart-rate panel, music
 * notification bindings, pause-overlay volume slider, widget badge and leaderboard web view. A
 * separate helper turns touches on the header ViewPager and the sliding container into vertical
 * swipes that open or close the sliding HUD panel. Both touch sources feed one SwipeDetector. Its
 * swiping stream moves the container with the finger, and its swipe-ended stream snaps the
 * container open or closed, or treats a short movement as a click. Open and closed state is
 * published on one stream for every change and on a second stream for gesture-driven changes only.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Transitions;
using fenreVio.Extensions.Android;
using fenreVio.Extensions;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Java.Lang;
using MvvmCross;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Console;
using Wolf.Android.Controls;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Music.Views.Notifications;
using Wolf.Android.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.Leaderboard;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Utils;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.HUD;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Wolf.Core.WebView;
using Log = fenreVio.Logger.Log;

namespace Wolf.Android.Views.InWorkout
{
    public partial class InWorkoutView: BaseActivity<InWorkoutViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Showing pops the button up from a translated offset for 300 ms, waits 100 ms, starts the
        /// text expansion, then 150 ms later fades the text in while the expansion finishes. Hiding
        /// collapses the text first, waits, then shrinks and fades the button. Cancelling the token
        /// makes the awaited Task.Delay calls throw, and that exception reaches the caller.
        /// </summary>
        private async Task AnimateFollowWorkoutButton(bool visible, CancellationToken token)
        {
            if(isDisposed) return;
            CheckAndInflateFollowWorkoutButton();
            // Inflation may still leave no button, so nothing below runs without one.
            if(followWorkoutButton is null) return;
            if(visible)
            {
                // State is reset first so a half-finished earlier run cannot leave the text
                // visible before its fade.
                followWorkoutButton.Alpha = 1;
                followWorkoutButtonContainer.Visibility = ViewStates.Visible;
                followWorkoutButtonText.Alpha = 0;
                var startTranslation = Resources.GetDimension(Resource.Dimension.follow_workout_button_translation_y);

                await followWorkoutButton.Animate()
                                         .ScaleX(1)
                                         .ScaleY(1)
                                         .WithStartAction(new Runnable(()=>
                                         {
                                             // The offset is applied when the animation starts, so
                                             // the button jumps to the offset and then slides back
                                             // to 0.
                                             followWorkoutButton.TranslationY = startTranslation;
                                         }))
                                         .TranslationY(0)
                                         .SetDuration(300)
                                         .SetInterpolator(new OvershootInterpolator(1f))
                                         .WithLayer()
                                         .StartWithDisposal(token);

                await Task.Delay(100, token);

                // This call is not awaited, so the expansion runs alongside the following delay
                // and fade. Relative to its start, the expansion covers 0–300 ms and the fade
                // covers 150–450 ms.
                var expandTask = AnimateFollowTextExpansion(true, token);
                await Task.Delay(150, token);

                var fadeIn = ObjectAnimator.OfFloat(followWorkoutButtonText, "alpha", 0, 1);
                fadeIn.SetDuration(300);
                await Task.WhenAll(fadeIn.StartWithDisposal(token), expandTask);
            }
            else
            {
                var textHideTask = AnimateFollowTextExpansion(false, token);
                // NotificationDismissHeight is used here as a delay in milliseconds.
                await Task.Delay(NotificationDismissHeight, token);

                var alphaTask = followWorkoutButton.Animate()
                                      .Alpha(0)
                                      .ScaleX(0)
                                      .ScaleY(0)
                                      .SetDuration(300)
                                      .SetInterpolator(new OvershootInterpolator(1f))
                                      .WithLayer()
                                      .StartWithDisposal(token);
                await Task.WhenAll(textHideTask, alphaTask);

                // Scale is set explicitly after the animations end so the collapsed state holds.
                // Invisible, unlike Gone, keeps the container's layout space.
                followWorkoutButton.ScaleX = 0;
                followWorkoutButton.ScaleY = 0;
                followWorkoutButtonContainer.Visibility = ViewStates.Invisible;
            }
        }
        /// <summary>
        /// The AutoTransition on the button animates the button's size change caused by changing
        /// the text's visibility. Showing the text also slides it in from the left. Hiding sets the
        /// text to Gone at once and then waits the 350 ms transition length, so callers await a
        /// task that lasts as long as the collapse.
        /// </summary>
        private async Task AnimateFollowTextExpansion(bool visible, CancellationToken token)
        {
            var animationDuration = visible ? 300 : 350;
            var autoTransition = new AutoTransition();
            autoTransition.SetDuration(animationDuration);

            Task innerAnimation;
            if(visible)
            {
                followWorkoutButtonText.Visibility = ViewStates.Visible;
            
                // Before the text has been measured its width reads 0, so a fallback length from
                // resources is used. For example, a 240 px wide text starts at TranslationX -240
                // and slides to 0.
                var offset = followWorkoutButtonText.Width == 0 ? -1 * Resources.GetDimension(Resource.Dimension.follow_workout_button_text_anim_fallback_length) : -1 * followWorkoutButtonText.Width;
                followWorkoutButtonText.TranslationX = offset;
                innerAnimation = followWorkoutButtonText.Animate()
                                   .TranslationX(0)
                                   .SetDuration(animationDuration)
                                   .SetInterpolator(new AndroidX.Interpolator.View.Animation.FastOutSlowInInterpolator())
                                   .WithLayer()
                                   .StartWithDisposal(token);
            }
            else
            {
                followWorkoutButtonText.Visibility = ViewStates.Gone;
                innerAnimation = Task.Delay(animationDuration, token); //make it look like it's animating
            }
            
            // The delayed transition animates the button's layout change that follows the
            // visibility set above, using animationDuration.
            TransitionManager.BeginDelayedTransition(followWorkoutButton, autoTransition);

            await innerAnimation;
        }
        /// <summary>
        /// The stub is inflated only if the mock flag is already true when this runs. If the flag
        /// turns true later, there is no panel to show.
        /// </summary>
        private void SetupMockHRUI()
        {
            if(!this.ViewModel.IsMockHRUIVisible)
            {
                return;
            }

            var viewStub = FindViewById<ViewStub>(Resource.Id.mockHeartRateContainerStub);
            // The container and its controls below exist only after the stub has been inflated.
            viewStub.Inflate();

            var mockHrContainer = this.FindViewById<LinearLayout>(Resource.Id.mockHeartRateContainer);
            var heartRateInput = this.FindViewById<EditText>(Resource.Id.heartRateInput);
            var heartRateSetButton = this.FindViewById<Button>(Resource.Id.heartRateSetBtn);
            var heartRateCancelButton = this.FindViewById<Button>(Resource.Id.heartRateCancelBtn);

            // This one-way binding lets the panel hide again if the flag later turns false.
            this.bindingSet.Bind(mockHrContainer)
                           .For(x => x.Visibility)
                           .To(vm => vm.IsMockHRUIVisible)
                           .WithConversion("Visibility")
                           .OneWay();

            bindingSet.Bind(heartRateInput)
                      .For(x => x.Text)
                      .To(vm => vm.MockHrText);

            bindingSet.Bind(heartRateSetButton)
                      .For(MvxBindingHelpers.ClickEvent(heartRateSetButton))
                      .To(vm => vm.SetMockHeartRate);

            bindingSet.Bind(heartRateCancelButton)
                      .For(MvxBindingHelpers.ClickEvent(heartRateCancelButton))
                      .To(vm => vm.DisconnectMockHeartRate);
        }

        /// <summary>
        /// The notification presenter gets a height of 308 dp converted to pixels. The two one-way
        /// bindings push the view model's music state and track into this view's properties. Like
        /// all bindings added to bindingSet, they take effect when ApplyBindings calls Apply.
        /// </summary>
        private void SetupFeedFM()
        {
            var notificationHeight = DpToPx(308); 
            feedFmNotificationPresenter = new FeedFmNotificationPresenter(this, notificationHeight);

            feedFmNotification = FindViewById<FrameLayout>(Resource.Id.inWorkoutFeedFmNotificationLayout);
            bindingSet.Bind(this)
                      .For(x => x.FeedMusicState)
                      .To(vm => vm.FeedFmMusicState)
                      .OneWay();
            bindingSet.Bind(this)
                      .For(v => v.CurrentAudioTrack)
                      .To(vm => vm.AudioTrack)
                      .OneWay();
        }

        /// <summary>
        /// DisplayMetrics is read from the default display on first use and cached. For example, at
        /// density 2.0, 308 dp becomes 616 px. The cast truncates any fraction.
        /// </summary>
        private int DpToPx(float dp)
        {
            if(displayMetrics == null)
            {
                displayMetrics = new DisplayMetrics();
                WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            }
            return (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, displayMetrics);
        }

        /// <summary>
        /// Progress runs from 0 to 100, matching how UpdatePauseOverlayVolumeSlider sets it. For
        /// the built-in Android case with system volume, the value goes through
        /// SystemVolumeHelper.MapVolume, and the result is written back to the bar without
        /// animation. The final progress is sent as a fraction, so 45 becomes 0.45.
        /// </summary>
        private void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            var progress = e.Progress;

            if(ViewModel.IsAndroidBuiltIn() && ViewModel.WorkoutPauseVolumeType == VolumeType.System)
            {
                progress = SystemVolumeHelper.MapVolume(progress / 100f);
                volumeSeekBar.SeekBar.SetProgress(progress, false);
            }

            this.HandlePauseOverlayVolumeChanged(progress/100f);
        }

        private void SystemVolumeSeekBarOnStopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs stopTrackingTouchEventArgs)
        {
            // The null-conditional calls allow the event to arrive when no view model is set.
            ViewModel?.SystemVolumeReleased();
        }

        private void SystemVolumeSeekBarOnStartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs stopTrackingTouchEventArgs)
        {
            ViewModel?.SystemVolumeSlidingStarted();
        }

        /// <summary>
        /// Each slider change executes the volume command and restarts the pause overlay timer, so
        /// moving the slider restarts the countdown.
        /// </summary>
        private void HandlePauseOverlayVolumeChanged(float newVolume)
        {
            if(isDisposed) return;
            this.ViewModel?.UpdateVolume?.Execute(newVolume);
            this.ResetPauseOverlayTimer();
        }

        private void ResetPauseOverlayTimer()
        {
            // Stopping and then starting the timer makes its countdown begin again.
            pauseScreenTimer?.Stop();
            pauseScreenTimer?.Start();
        }

        /// <summary>
        /// The handlers are removed before Progress is set from the view model's last volume, so
        /// that assignment does not run SeekBar_ProgressChanged and send the volume back or restart
        /// the timer. Removing the handlers before adding them also keeps repeated calls from
        /// subscribing twice.
        /// </summary>
        private void UpdatePauseOverlayVolumeSlider()
        {
            if(isDisposed) return;
            if(volumeSeekBar == null)
            {
                return;
            }

            if(volumeSeekBar.SeekBar == null)
            {
                return;
            }

            volumeSeekBar.Text = string.Empty;
            volumeSeekBar.SetVolumeSeekBarType(PauseOverlayVolumeSliderType, this.ViewModel.IsStrengthMirror, this.UseHeadlessBikeTheme);

            volumeSeekBar.SeekBar.StopTrackingTouch -= SystemVolumeSeekBarOnStopTrackingTouch;
            volumeSeekBar.SeekBar.StartTrackingTouch -= SystemVolumeSeekBarOnStartTrackingTouch;
            volumeSeekBar.SeekBar.ProgressChanged -= this.SeekBar_ProgressChanged;

            // Slider types other than Master and System start at full volume.
            var startVolume = 1f;
            switch(this.PauseOverlayVolumeSliderType)
            {
                case VolumeType.Master:
                {
                    startVolume = this.ViewModel.LastMasterVolume;
                    break;
                }
                case VolumeType.System:
                {
                    startVolume = ViewModel.LastSystemVolume;
                    break;
                }
            }

            // For example, a stored volume of 0.456 gives progress 46. A value of 1.3 is clamped
            // to 1 and gives 100.
            volumeSeekBar.SeekBar.Progress = (int)System.Math.Round(startVolume.Clamp(0, 1) * 100);
            
            volumeSeekBar.SeekBar.StopTrackingTouch += SystemVolumeSeekBarOnStopTrackingTouch;
            volumeSeekBar.SeekBar.StartTrackingTouch += SystemVolumeSeekBarOnStartTrackingTouch;
            volumeSeekBar.SeekBar.ProgressChanged += this.SeekBar_ProgressChanged;
        }

        private void HandleFullScreenChange(bool isFullScreen)
        {
            this.HideUnhideWidgetBadge(isFullScreen);
        }

        /// <summary>
        /// The badge is visible only when ActivePulseEnabled is true and hide is false. A null view
        /// model counts as disabled, which keeps the badge Gone.
        /// </summary>
        private void HideUnhideWidgetBadge(bool hide)
        {
            if(this.widgetBadge == null)
            {
                return;
            }
            var activePulseEnabled = this.ViewModel?.ActivePulseEnabled ?? false;

            if(activePulseEnabled)
            {
                this.widgetBadge.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                this.widgetBadge.Visibility = ViewStates.Gone;
            }
        }
        
        protected enum OverlayType
        {
            Pause,
            ChartStats,
            Music
        }

        private void ApplyBindings()
        {
            bindingSet.Apply();
        }
        
        /// <summary>
        /// The analytics tracker is created once and reused. A new delegate replaces and disposes
        /// the previous one on each call. The fullscreen and workout-mode getters are passed as
        /// callbacks, so the delegate reads current values when it needs them. The holder is
        /// fetched or created by URL with caching on. The three event handlers added here are the
        /// same ones RetryLoadLeaderboard removes.
        /// </summary>
        private void AttachLeaderboardWebview()
        {
            if(leaderboardAnalytics is null)
            {
                leaderboardAnalytics = Mvx.Create<ILeaderboardAnalyticTracker>();
            }
            leaderboardWebViewDelegate?.Dispose();
            leaderboardWebViewDelegate = Mvx.IocConstruct<LeaderboardWebViewDelegate>();
            leaderboardWebViewDelegate.Init(widgetManager,
                                            ViewModel.WorkoutID,
                                            ViewModel.IsLiveWorkout,
                                            ViewModel.OnWebViewRenderProcessGone,
                                            GetIsInFullscreenMode,
                                            GetWorkoutMode,
                                            leaderboardAnalytics);
            var interfacer = Mvx.Resolve<IWebviewHolderFactory>() as WebviewHolderFactory;
            // Chrome debugging is enabled when either the debug-mode setting or the verbose web
            // view setting is on.
            webviewHolder = interfacer.FetchOrCreateWebviewHolderByUrl(leaderboardWebViewDelegate.WebviewUrl, new() {
                ShouldCacheWebPages = true,
                EnableChromeDebugging = Mvx.Resolve<ILocalSettings>().InDebugMode || Mvx.Resolve<IWebviewSettings>().IsWebviewVerboseMode,
                LogTag = "leaderboardWebView"
            });
            webviewHolder.WebviewFinishedNavigating += leaderboardWebViewDelegate.OnWebviewFinishedNavigating;
            webviewHolder.WebviewFinishedNavigating += ClearLeaderboardBackground;
            webviewHolder.WebviewErrorLoading += leaderboardWebViewDelegate.OnWebViewErrorLoading;
            leaderboardWebView = webviewHolder.WebView as ShireWebView;
            leaderboardWebViewDelegate.GetViewUrl = GetLeaderboardWebViewUrl;
            leaderboardWebViewDelegate.RetryLoadWebView = RetryLoadLeaderboardOnUiThread;
            leaderboardWebView.HideLoadingViewWhenWebViewIsReady = false;
            leaderboardWebView.EnableChromeDebugging(leaderboardWebViewDelegate.EnableChromeDebugging);
            leaderboardWebViewDelegate.BuildBridge(webviewHolder.WebView.Bridge);
            // The web view starts with the default leaderboard colour and the container is made
            // transparent. ClearLeaderboardBackground is subscribed above for navigation
            // finishing.
            leaderboardWebView.SetBackgroundColor(new Color(ContextCompat.GetColor(ApplicationContext, Resource.Color.lb_background_default)));
            leaderBoardContainer?.SetBackgroundColor(Color.Transparent);
            leaderboardWebView.VerticalScrollBarEnabled = false;
            leaderboardWebView.HorizontalScrollBarEnabled = false;

            leaderboardLayoutParams = new FrameLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);
            // The web view is added to fill the container with match-parent width and height.
            leaderBoardContainer?.AddView(leaderboardWebView, leaderboardLayoutParams);
        }
        private bool GetIsInFullscreenMode()
                                            => IsInFullscreenMode;
        private ConsoleState GetWorkoutMode()
                                            => ViewModel.WorkoutMode.Value;
        /// <summary>
        /// This returns null once the web view has been released.
        /// </summary>
        private string GetLeaderboardWebViewUrl()
                                                => leaderboardWebView?.Url;
        private void RetryLoadLeaderboardOnUiThread()
        {
            // Retry requests are run through RunOnUiThread because the retry removes and disposes
            // views.
            RunOnUiThread(RetryLoadLeaderboard);
        }
        /// <summary>
        /// Requires webviewHolder to be set by AttachLeaderboardWebview. The three handlers are
        /// removed first so the old holder stops calling into this view. The holder is flushed from
        /// the store by its key, so a later fetch by URL does not return the cached one. The web
        /// view is disposed before CreateLeaderboard(true) rebuilds the leaderboard.
        /// </summary>
        private void RetryLoadLeaderboard()
        {
            webviewHolder.WebviewFinishedNavigating -= leaderboardWebViewDelegate.OnWebviewFinishedNavigating;
            webviewHolder.WebviewFinishedNavigating -= ClearLeaderboardBackground;
            webviewHolder.WebviewErrorLoading -= leaderboardWebViewDelegate.OnWebViewErrorLoading;
            leaderBoardContainer?.RemoveView(leaderboardWebView);
            var interfacer = Mvx.Resolve<IWebviewHolderFactory>() as WebviewHolderFactory;
            interfacer.WebviewHolderStore.FlushByKey(
                webviewHolder.Key);
            webviewHolder = null;
            leaderboardWebView?.Dispose();
            leaderboardWebView = null;
            CreateLeaderboard(true);
        }
    }
    
    /// <summary>
    /// Turns touches on the header ViewPager and the sliding container into vertical drags of the
    /// HUD container. A drag moves the container with the finger, and releasing it snaps the
    /// container open or closed.
    /// </summary>
    public class InWorkoutViewSwipeHelper: Java.Lang.Object
    {
        private const int ScrollAnimationMillis = 200;
        private const int NoAnimationMillis = 0;
        /// <summary>
        /// This is a fraction of the container height. A vertical move beyond it counts as a fling.
        /// </summary>
        private const double FlingThreshold = 0.1;
        /// <summary>
        /// The click tolerance is 10 dp in pixels, for example 30 px at density 3.
        /// </summary>
        private readonly float clickRadius;

        private InWorkoutView inWorkoutView;
        private InWorkoutHeaderView inWorkoutHeaderView;
        private SwipeDetector swipeDetector;
        private FenrevioImageButton closeHudBtn;

        private global::Android.Views.View headerContainerWithShadow;
        private AndroidX.ConstraintLayout.Widget.ConstraintLayout slidingContainer;

        /// <summary>
        /// These dimensions are set in SetupDimensions and stay 0 until that posted callback runs.
        /// </summary>
        private int slidingContainerMarginTop;
        private int slidingContainerHeight;
        private int headerContainerHeight;
        private int headerContainerWithShadowHeight;
        private int shadowHeight;
        private double maxSlidingContainerTranslationY;

        //When user first touches the screen
        //and try to swipe we check if the user swipe
        //or click in the header and if we don't detect
        //a vertical swipe, we will allow user swiping laterally
        //(needed to don't block ViewPager scrolling)
        private bool isVerticalHudSwipe;
        /// <summary>
        /// This holds the state from the last Open or Close call, not the live drag position. It is
        /// set as soon as the animation starts.
        /// </summary>
        private bool isClosed;

        /// <summary>
        /// Emits on every Open and Close, including programmatic calls and the initial
        /// Close(false).
        /// </summary>
        public IObservable<bool> WhenSwipedOpen => whenSwipedOpen;
        /// <summary>
        /// Emits only from gesture handling. An open event is skipped when the panel was already
        /// open.
        /// </summary>
        public IObservable<bool> WhenSwipedOpenAnalytics => whenSwipedOpenAnalytics;

        private Subject<bool> whenSwipedOpen = new Subject<bool>();
        private Subject<bool> whenSwipedOpenAnalytics = new Subject<bool>();
        public bool SwipingEnabled
        {
            get;
            set;
        } = true;
        /// <summary>
        /// When this is false, the ViewPager receives a cancel event instead of each touch, which
        /// stops horizontal paging.
        /// </summary>
        public bool PageSwipingEnabled
        {
            get;
            set;
        } = true;

        private IDisposable swipingSub;
        private IDisposable swipedSub;

        public InWorkoutViewSwipeHelper(InWorkoutView inWorkoutView, InWorkoutHeaderView inWorkoutHeaderView)
        {
            this.inWorkoutView = inWorkoutView;
            this.inWorkoutHeaderView = inWorkoutHeaderView;
            headerContainerWithShadow = inWorkoutView.FindViewById(Resource.Id.headerContainerWithShadow);
            slidingContainer = inWorkoutView.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.slidingContainer);
            closeHudBtn = inWorkoutView.FindViewById<FenrevioImageButton>(Resource.Id.closeHudBtn);
            // Dimensions are read in a callback posted to the ViewPager, not here. Swiping is set
            // up in that callback too, so swipeDetector is null until it runs.
            inWorkoutHeaderView.ViewPager.Post(SetupDimensions);
            inWorkoutHeaderView.ViewPager.Touch += OnViewPagerTouch;
            slidingContainer.Touch += OnContainerTouch;
            clickRadius = TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, inWorkoutHeaderView.Activity.Resources.DisplayMetrics);
        }

        /// <summary>
        /// The shadow height is the header-with-shadow height minus the header height. For example,
        /// 180 minus 160 gives 20. After the swipe detector is set up, the container is closed
        /// without animation, and HUD active states are updated on a further post.
        /// </summary>
        private void SetupDimensions()
        {
            var headerContainer = inWorkoutView.FindViewById(Resource.Id.headerContainer);
            headerContainerWithShadowHeight = headerContainerWithShadow.Height;
            headerContainerHeight = headerContainer.Height;
            shadowHeight = headerContainerWithShadowHeight - headerContainerHeight;
            slidingContainerHeight = slidingContainer.Height;
            maxSlidingContainerTranslationY = slidingContainerHeight;
            slidingContainerMarginTop = (slidingContainer.LayoutParameters as AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams).TopMargin;
            SetupSwiping();
            Close(false);
            inWorkoutHeaderView?.ViewPager.Post(() =>
            {
                inWorkoutView?.UpdateHudActiveStates(false);
            });
        }

        /// <summary>
        /// The container moves up by its full height so it sits above its laid-out position. A
        /// duration of 0 makes it jump there.
        /// </summary>
        public void Close(bool animate)
        {
            closeHudBtn.Visibility = ViewStates.Invisible;
            var animationDuration = animate ? ScrollAnimationMillis : NoAnimationMillis;
            slidingContainer.Animate()
                            .TranslationY(-slidingContainerHeight)
                            .WithLayer()
                            .SetDuration(animationDuration)
                            .Start();
            isClosed = true;
            whenSwipedOpen.OnNext(false);
        }
        
        public void Open(bool animate)
        {
            closeHudBtn.Visibility = ViewStates.Visible;
            var animationDuration = animate ? ScrollAnimationMillis : NoAnimationMillis;
            slidingContainer.Animate()
                            .TranslationY(0)
                            .WithLayer()
                            .SetDuration(animationDuration)
                            .Start();
            isClosed = false;
            whenSwipedOpen.OnNext(true);
        }

        // Helps us report when user swiped up on analytics, as he swipes up maintaining his finger
        // we dont know if will swipe up or down
        private void SendSwipeOpenAnalytics()
        {
            if(!isClosed)
            {
                return;
            }

            whenSwipedOpenAnalytics.OnNext(true);
        }

        private void SendSwipeCloseAnalytics()
        {
            whenSwipedOpenAnalytics.OnNext(false);
        }

        private void SetupSwiping()
        {
            swipeDetector = new SwipeDetector(inWorkoutView);
            swipingSub = swipeDetector.WhenSwiping.Subscribe(OnSwiping);
            swipedSub = swipeDetector.WhenSwipeEnded.Subscribe(OnSwipeEnded);
        }

        /// <summary>
        /// Until a vertical swipe is confirmed, a gesture that starts and ends in the header and
        /// moves at most half the header height vertically is ignored, so paging and header
        /// interaction continue. Once confirmed, the latch stays set until the next Down on the
        /// ViewPager. The container's bottom then follows the finger.
        /// </summary>
        private void OnSwiping(SwipeEvent e)
        {
            if(!SwipingEnabled)
            {
                return;
            }

            if(!isVerticalHudSwipe)
            {
                var justTouchedInHeader = SwipeIsOnlyInHeader(e);
                // This is integer division, so a header height of 181 gives a threshold of 90.
                var isSearching = System.Math.Abs(e.DistanceY) <= headerContainerWithShadowHeight / 2;

                if(justTouchedInHeader && isSearching)
                {
                    return;
                }
            }

            isVerticalHudSwipe = true;
            var touchPositionY = (int)e.End.RawY;
            // For example, with height 800, top margin 100 and shadow 20, a finger at rawY 600
            // gives -(800 - 600 + 100 + 20) = -320.
            var translationY = -(slidingContainerHeight - touchPositionY + slidingContainerMarginTop + shadowHeight);
            var reachEndOfPullDown = translationY > 0;
            var reachEndOfPullUp = translationY < -maxSlidingContainerTranslationY;

            // Positions outside the range 0 to -height leave the container at its last position
            // rather than clamping it. With the numbers above, that means rawY above 920 or below
            // 120.
            if(reachEndOfPullDown || reachEndOfPullUp)
            {
                return;
            }
            slidingContainer.TranslationY = translationY;
            inWorkoutView?.WhenHudSwiped(true);
        }

        /// <summary>
        /// A vertical swipe is treated as a fling when it covers more than 10% of the container
        /// height: 120 px down on an 800 px container is 0.15 and opens the panel. Otherwise the
        /// final position decides. For example, at TranslationY -300 the panel opens, and at -500
        /// it closes. Click detection runs afterwards whether or not swiping is enabled.
        /// </summary>
        private void OnSwipeEnded(SwipeEvent e)
        {
            if(SwipingEnabled)
            {
                if(isVerticalHudSwipe)
                {
                    var swipeAmount = e.DistanceY / slidingContainerHeight;
                    bool swipeIsFlingDown = swipeAmount > FlingThreshold;
                    bool swipeIsFlingUp = swipeAmount < -FlingThreshold;

                    //if is a fling, open/close the drawer accordingly
                    if(swipeIsFlingDown)
                    {
                        SendSwipeOpenAnalytics();
                        Open(true);
                    }
                    else if(swipeIsFlingUp)
                    {
                        Close(true);
                        SendSwipeCloseAnalytics();
                    }
                    else if(-slidingContainer.TranslationY > 0 && -slidingContainer.TranslationY < slidingContainerHeight / 2)
                    {
                        SendSwipeOpenAnalytics();
                        Open(true);
                    }
                    else if(-slidingContainer.TranslationY < 0 && -slidingContainer.TranslationY > slidingContainerHeight / 2)
                    {
                        Close(true);
                        SendSwipeCloseAnalytics();
                    }
                    else if(slidingContainer.TranslationY > -slidingContainerHeight / 2)
                    {
                        if(isClosed)
                        {
                            SendSwipeOpenAnalytics();
                            Open(true);
                        }
                        //if is already open, this just prevent 
                        //to keep it open to close
                    }
                    else
                    {
                        Close(true);
                        SendSwipeCloseAnalytics();
                    }
                }
            }

            //handling a click
            if(System.Math.Abs(e.DistanceX) < clickRadius && System.Math.Abs(e.DistanceY) < clickRadius)
            {
                if(inWorkoutView.HudView?.HandleTouchedInHeader(e.Start, e.End) ?? false)
                {
                    return;
                }

                if(!isClosed)
                {
                    slidingContainer.PerformClick();
                }
                else
                {
                    inWorkoutHeaderView.HandleTouchedInHeader(e.Start, e.End);
                }
            }
        }
        
        //will check if user is swiping only in header
        //so we can allow header search balloon updating
        private bool SwipeIsOnlyInHeader(SwipeEvent e)
        {
            return headerContainerWithShadow.ContainsStartAndEndTouch(e.Start, e.End);
        }

        private void OnContainerTouch(object sender, View.TouchEventArgs e)
        {
            // The null-conditional lets touches arrive before SetupSwiping has run and after
            // disposal.
            swipeDetector?.HandleTouchEvent(e.Event);
        }

        /// <summary>
        /// A Down event resets the vertical latch. The event reaches the detector before the
        /// ViewPager, so OnSwiping can set the latch during this same event. The ViewPager receives
        /// the event only through the explicit OnTouchEvent calls below.
        /// </summary>
        private void OnViewPagerTouch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if(e.Event.Action == global::Android.Views.MotionEventActions.Down)
                {
                    isVerticalHudSwipe = false;
                }
                swipeDetector.HandleTouchEvent(e.Event);
                if(PageSwipingEnabled == false || isVerticalHudSwipe)
                {
                    //we force cancel the touch event for the ViewPager
                    //this is good enough to avoid lateral scroll in ViewPager from Android
                    var cancel = MotionEvent.Obtain(e.Event);
                    cancel.Action = MotionEventActions.Cancel;
                    try
                    {
                        inWorkoutHeaderView.ViewPager.OnTouchEvent(cancel);
                    }
                    finally
                    {
                        cancel.Recycle();
                    }
                    return;
                }

                inWorkoutHeaderView.ViewPager.OnTouchEvent(e.Event);
            }
            catch(Java.Lang.IllegalArgumentException exception)
            {
                //We have observed a crash when calling ViewPager.OnTouchEvent
                //Android API is too buggy here and had no chance to reproduce it.
                //for now, just handle it here as this super fast swipe scenario
                //is almost impossible, but it's not an error at all.

                if(Mvx.TryResolve<IWolfAnalytics>(out var analytics))
                {
                    WolfErrorAnalytics.HandledViewPagerBug(analytics, exception);
                }

                Log.Error(nameof(InWorkoutViewSwipeHelper), "Caught the Android ViewPager.OnTouchEvent bug", exception);
            }
        }

        /// <summary>
        /// Subscriptions to the detector are disposed before the subjects, and both subjects are
        /// nulled. The touch handlers are removed from both views, and the header's ViewPager is
        /// disposed as well before the base Java object is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(swipedSub != null)
                {
                    swipedSub.Dispose();
                    swipedSub = null;
                }
                if(swipingSub != null)
                {
                    swipingSub.Dispose();
                    swipingSub = null;
                }
                if(whenSwipedOpen != null)
                {
                    whenSwipedOpen.Dispose();
                    whenSwipedOpen = null;
                }
                if(whenSwipedOpenAnalytics != null)
                {
                    whenSwipedOpenAnalytics.Dispose();
                    whenSwipedOpenAnalytics = null;
                }

                swipeDetector = swipeDetector.DisposeSafe();
                if(slidingContainer != null)
                {
                    slidingContainer.Touch -= OnContainerTouch;
                    slidingContainer = slidingContainer.DisposeSafe();
                }
                if(inWorkoutHeaderView?.ViewPager != null)
                {
                    inWorkoutHeaderView.ViewPager.Touch -= OnViewPagerTouch;
                    inWorkoutHeaderView.ViewPager.Dispose();
                    inWorkoutHeaderView = null;
                }
                inWorkoutView = null;
                inWorkoutHeaderView = null;
            }
            base.Dispose(disposing);
        }
    }
}
