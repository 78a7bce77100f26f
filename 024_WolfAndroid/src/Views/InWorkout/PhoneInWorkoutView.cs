/*
 * Runs the phone in-workout screen in landscape. It binds an InWorkoutViewModel to a vertical view
 * pager of workout pages, plus a header, a floating action fragment, streaming video with closed
 * captions, a pause/resume/quit overlay, strength sliders and a Feed.fm music widget and
 * notification. SetupView finds the views, declares every binding on one binding set and applies
 * it. It then requests the video fragment unless the workout was aborted. Fragments handed to
 * AddFragment are routed by type. Setting Pages rebuilds the pager through RecreatePages, or
 * defers the rebuild to OnResume while the activity is stopped. A one-shot 6-second timer
 * auto-hides the overlay after a tap shows it, and CleanUp unhooks handlers and subscriptions
 * before disposing views.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Wolf.Android.Adapters;
using Wolf.Android.Views.InWorkout.Hud;
using Wolf.Android.Views.InWorkout.Pages;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.Runtime;
using Wolf.Android.Hollywood;
using Wolf.Core.Hollywood;
using Shire.Android.Converters;
using Shire.Android.ShireMvx;
using Shire.Core.Converters;
using Wolf.Core.Resources;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using fenreVio.Collections;
using fenreVio.Logger;
using System.Timers;
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Shire.Core.Music.FeedFm;
using Wolf.Core.Services;
using Wolf.Core.Music;
using Shire.Android.Controls;
using fenreVio.Extensions.Android;
using Shire.Android.Util;
using Android.Util;
using Splat;
using Wolf.Android.Controls;
using Wolf.Android.Music.FeedFm;
using Wolf.Android.Music.Views.Notifications;
using Wolf.Android.Util;
using Log = fenreVio.Logger.Log;

namespace Wolf.Android.Views.InWorkout
{
    /// <summary>
    /// Because these configuration changes are listed, Android does not recreate the activity when
    /// they happen and calls OnConfigurationChanged instead. SingleTop reuses an instance that is
    /// already on top of the task rather than stacking a second one.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = ConfigChanges.Touchscreen | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Navigation | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.UiMode | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize | ConfigChanges.Density | ConfigChanges.FontScale, Theme = "@style/InWorkout.Light")]
    [Shire.Core.ShireMvx.Platform(Shire.Core.ShireMvx.PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutViewModel))]
    public class PhoneInWorkoutView : BaseActivity<InWorkoutViewModel>
    {
        /// <summary>
        /// Base-class hooks: the layout to inflate, keeping the screen awake, sensor landscape
        /// orientation and hiding the status bar.
        /// </summary>
        protected override int LayoutResId { get { return Wolf.Android.Resource.Layout.PhoneInWorkoutView; } }
        protected override bool KeepScreenOn {get { return true; } }
        protected override ScreenOrientation PhoneOrientation { get { return ScreenOrientation.SensorLandscape; } }
        protected override bool HideStatusBar { get { return true; } }

        public RelativeLayout ContentContainer;
        public RelativeLayout ControlsContainer;
        /// <summary>
        /// Touches on this overlay are handled only while the swipe drawer is open, because
        /// DrawerOpenChanged attaches and detaches the handler.
        /// </summary>
        private FrameLayout tapOverlay;

        public PhoneMapTypeSelector MapTypeSelector;
        public LinearLayout SettingsContainer;
        /// <summary>
        /// Taken from the view model in SetupView and disposed in CleanUp.
        /// </summary>
        public WidgetManager widgetManager;

        /// <summary>
        /// One-shot 6000 ms timer that starts disabled. OnViewPagerClicked starts it when a tap
        /// shows the overlay, and its Elapsed handler fades the overlay out. System.Timers.Timer
        /// raises Elapsed on a thread-pool thread, so the handler marshals to the UI thread.
        /// </summary>
        private readonly Timer pauseScreenTimer = new Timer(6000) { AutoReset = false, Enabled = false };

        /// <summary>
        /// Subscriptions for map mode changes, page indicator visibility, video service cleanup,
        /// drawer state and fullscreen toggles. Each one is disposed in CleanUp.
        /// </summary>
        private IDisposable mapTypeChangedSub;
        private IDisposable pageIndicatorVisibilitySub;
        private IDisposable videoCleanupSub;
        private IDisposable drawerOpenChangedSub;
        private IDisposable fullScreenToggleSub;

        private PhoneInWorkoutVerticalViewPager viewPager;
        private MvxViewPagerFragmentAdapter fragmentAdapter;
        private InWorkoutStreamingVideoView videoView;
        /// <summary>
        /// Pager entries in display order. Index 0 is the main page. RecreatePages may append the
        /// stats HUD page after it.
        /// </summary>
        private List<MvxViewPagerFragmentAdapter.FragmentInfo> fragmentInfos;

        // Promote Pages to a full list
        private IList<Type> _pages = new List<Type>();
        /// <summary>
        /// Bound to the view model's Pages. Page types are view model types, which CreatePage maps
        /// to fragment types.
        /// </summary>
        public IList<Type> Pages
        {
            get { return _pages; }
            set
            {
                // Null empties the existing list in place instead of storing null, and the pager
                // is still rebuilt, just with no pages.
                if (value == null)
                {
                    _pages.Clear();
                }
                else
                {
                    // An identical sequence of page types returns early, so a repeated binding
                    // update does not tear down and rebuild the pager.
                    if (_pages != null && value.SequenceEqual(_pages))
                        return;

                    // Copies into a private list so that later changes to the caller's list cannot
                    // alter the pager's source.
                    _pages = value.ToList();
                }

                // isInBackground is true between OnStop and OnStart. In that state the rebuild is
                // only flagged, and OnResume performs it.
                if (isInBackground)
                {
                    // NOTE: we will need to recreate the pages when the video view gets resumed.
                    // Because if this happens in the background, while paused, the view pager gets changed out from under the video view very quickly and when we switch back, the first page is blank.
                    pagesChangedWhileInBackground = true;
                    Log.Info("Workout", "Workout pages changed while app in background. Will recreate pages when user returns to app");
                }
                else
                    RecreatePages();
            }
        }

        // Video overlay controls
        private PhoneInWorkoutHeaderView headerView;
        private  FlipperIndicator pageIndicator;
        private PhoneInWorkoutViewSwipeHelper swipeHelper;
        
        private View pauseContainer;
        private FrameLayout pauseResumeScreen;
        private LinearLayout resumeQuitButtonsContainer;
        private ClosedCaptionsView closedCaptionsView;
        private RelativeLayout clubQuitContainer;

        private InWorkoutCircleActionButton pauseButton;
        private InWorkoutCircleActionButton resumeButton;
        private InWorkoutCircleActionButton finishButton;
        private InWorkoutCircleActionButton clubQuitButton;
        private InWorkoutNavigationItem ccButton;
        
        
        /// <summary>
        /// Bound one-way from the view model. Setting it to true shows a long toast, posted to the
        /// UI thread because the binding may set it from another thread. Setting it to false only
        /// stores the value.
        /// </summary>
        private bool _manualControlOverrideEnabled;

        public bool ManualControlOverrideEnabled
        {
            get
            {
                return _manualControlOverrideEnabled;
            }

            set
            {
                _manualControlOverrideEnabled = value;

                if (value)
                {
                    Activity activity = this;
                    activity.RunOnUiThread(delegate {
                        Toast.MakeText(activity, AppStrings.buffering_video_mid_workout_manual_override, ToastLength.Long).Show();
                    });
                }
            }
        }

        private TextView pauseTimeoutRemainingLabel;

        private ImageButton sliderControlsButton;
        private View phoneSliderControls;
        private View phoneSliderControls_close;
        private ImageView backgroundImageView;

        /// <summary>
        /// Stats HUD view; CleanUp disposes it and clears the property.
        /// </summary>
        public Wolf.Android.Views.InWorkout.Hud.IHudView HudView { get; set; }

        private IncrementDecrement phoneSliderTop;
        private IncrementDecrement phoneSliderBottom;

        private bool _resumeQuitScreenShown;
        /// <summary>
        /// Bound one-way from the view model. True switches the overlay to its resume/quit state
        /// and keeps it up. False fades the overlay away.
        /// </summary>
        public bool ResumeQuitScreenShown
        {
            get
            {
                return _resumeQuitScreenShown;
            }

            set
            {
                Log.Trace("Workout", string.Format("Setting PauseScreenShown to {0}. _pauseScreenShown is {1}", value, _resumeQuitScreenShown));
                _resumeQuitScreenShown = value;

                // Visibility changes are posted to the UI thread. In club mode the club quit
                // container is hidden while the resume/quit state is shown. Otherwise the pause
                // button container and the resume/quit buttons swap visibility, so only one of
                // them shows at a time.
                SafeRunOnUiThread(() =>
                {
                    if (ViewModel?.IsClubBle ?? false)
                    {
					    clubQuitContainer.Visibility = _resumeQuitScreenShown ? ViewStates.Gone : ViewStates.Visible;
                    }
                    else
                    {
				        pauseContainer.Visibility = _resumeQuitScreenShown ? ViewStates.Gone : ViewStates.Visible;
				        resumeQuitButtonsContainer.Visibility = _resumeQuitScreenShown ? ViewStates.Visible : ViewStates.Gone;
                    }
				});

                // The auto-hide timer is stopped before fading in, so a pending timeout cannot
                // dismiss the resume/quit choice while it is showing.
                if (_resumeQuitScreenShown)
				{
					pauseScreenTimer.Stop();
					FadeShowPauseResumeScreen();
				}
				else
				{
					FadeHidePauseResumeScreen();
				}
			}
        }

        private bool _expandView;
        /// <summary>
        /// Bound one-way to NavContainerOpen, and also set by OnFullscreenToggled from the floating
        /// action fragment. True gives the content the full width. False restores the controls
        /// column and the header.
        /// </summary>
        public bool ExpandView
        {
            get { return _expandView; }
            set
            {
                Log.Trace("Workout", string.Format("Setting ExpandView to {0}. _expandView is {1}", value, _expandView));
                _expandView = value;

                SafeRunOnUiThread(() =>
                {
                    // fragmentInfos is null until RecreatePages first runs, so the first page is
                    // toggled only if the pager exists and that page's fragment is cached and
                    // implements IInWorkoutPage.
                    if (fragmentInfos.CountSafe() > 0)
                    {
                        var map = fragmentInfos[0];

                        var fullscreenableFragment = map.CachedFragment as IInWorkoutPage;

                        if (fullscreenableFragment != null)
                        {
                            fullscreenableFragment.ToggleFullscreenMode(value);
                        }
                    }

                    // Invisible keeps the controls container's space in the layout. The content
                    // reaches full width through the margin change below, not by collapsing this
                    // container.
                    ControlsContainer.Visibility = _expandView ? ViewStates.Invisible : ViewStates.Visible;

                    var contentLayoutParam = (ViewGroup.MarginLayoutParams)ContentContainer.LayoutParameters;
                    // The right margin is the control margin dimension normally and 0 when
                    // expanded. This lets the content extend under the controls column.
                    contentLayoutParam.RightMargin = _expandView ? 0 : Resources.GetDimensionPixelSize(Wolf.Android.Resource.Dimension.in_workout_control_margin);

                    // Changing a field of the existing LayoutParams does not trigger a layout pass
                    // by itself, so one is requested explicitly.
                    ContentContainer.RequestLayout();

                    headerView.IsHeaderVisible = !_expandView;

                    // Any open swipe drawer is closed on every change, whether expanding or
                    // collapsing.
                    swipeHelper.CloseDrawer();
                });
            }
        }
         
        /// <summary>
        /// Width in dp. SetupFeedFm converts it with DpToPx before passing it to the notification
        /// presenter.
        /// </summary>
        private const int NotificationDismissWidth = 308;
        private StaticFeedFmWidget staticFeedFmWidget;
        private FrameLayout feedFmNotification;
        private FeedFmNotificationPresenter feedFmNotificationPresenter;
        private DisplayMetrics displayMetrics;
        private ImageButton musicControlsButton;

        /// <summary>
        /// Stats HUD page entry appended by RecreatePages; cleared in CleanUp.
        /// </summary>
        MvxViewPagerFragmentAdapter.FragmentInfo hubPage;
        private IMusicService musicService;

        /// <summary>
        /// Constructor used by Xamarin.Android when it wraps an existing Java instance from a JNI
        /// handle.
        /// </summary>
        public PhoneInWorkoutView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        
        public PhoneInWorkoutView()
        {
        }

        /// <summary>
        /// The music service is resolved only when a view model is present. If it is not
        /// registered, TryResolve leaves the field null, and every use of musicService is
        /// null-conditional.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            if (ViewModel != null)
            {
                if(MvvmCross.Platform.Mvx.TryResolve(out IMusicService musicService))
                {
                    this.musicService = musicService;
                }
            }
        }

        /// <summary>
        /// String form of the last configuration, kept only for the trace in
        /// OnConfigurationChanged.
        /// </summary>
        private string oldConfig;

        /// <summary>
        /// All Setup and Bind helpers add their bindings to a single set, and nothing in that set
        /// pushes values until Apply. For this reason the Pages binding can be declared before
        /// viewPager is looked up. SetupPageIndicator runs before the swipe handling that reads
        /// pageIndicator, and swipeHelper exists before the ExpandView binding can fire.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            widgetManager = ViewModel?.widgetManager;
            oldConfig = Resources?.Configuration?.ToString() ?? "null";

            // Hides the system UI on setup; OnWindowFocusChanged repeats this whenever focus
            // returns.
            RemoveAllSystemUi();

            ContentContainer = FindViewById<RelativeLayout>( Wolf.Android.Resource.Id.content_container );
            ControlsContainer = FindViewById<RelativeLayout>(Wolf.Android.Resource.Id.controls_container);
            MapTypeSelector = FindViewById<PhoneMapTypeSelector>(Wolf.Android.Resource.Id.map_type_selector);
            SettingsContainer = FindViewById<LinearLayout>(Wolf.Android.Resource.Id.settings_container);

            tapOverlay = FindViewById<FrameLayout>(Wolf.Android.Resource.Id.tap_overlay);

            var bindingSet = this.CreateBindingSet<PhoneInWorkoutView, InWorkoutViewModel>();

            SetupPageIndicator( bindingSet );
            SetupSliderControls( bindingSet );

            SetupFab();

            SetupFeedFm(bindingSet);
            SetupAndBindPauseResumeExit(bindingSet);

            BindErrorMessages( bindingSet );

            SetupAndBindWorkoutButtons( bindingSet );

            SetupAndBindPagingAndPopups( bindingSet );

            SetupSwipeEnableHandling();

            SetupAndBindUploadingLogs(bindingSet);

            bindingSet.Bind(this).For(v => v.ExpandView).To(vm => vm.NavContainerOpen).OneWay();

            bindingSet.Apply();

            

           // An aborted workout gets no video fragment and no background video service. Otherwise
           // the video fragment is requested, the background service is started, and the service
           // is stopped once the view model signals the video service was cleaned.
           if (ViewModel?.WorkoutMode.Value != ConsoleState.Abort)
           {
               /* Video view */
               CreateTargetFragment(typeof(InWorkoutStreamingVideoView).FullName, typeof(Wolf.Core.Hollywood.InWorkoutStreamingVideoViewModel).FullName, GetType().FullName, CreateParametersBundleFromIntent());
                StartVideoBackgroundService();
               // Any earlier cleanup subscription is disposed first, so repeating setup leaves
               // only one subscription.
               videoCleanupSub?.Dispose();
               this.videoCleanupSub = ViewModel?.WhenVideoServiceCleaned?.Subscribe(StopVideoBackgroundService);
           }

            // This runs after Apply, so it overrides the state that the FeedFmMusicState binding
            // pushed initially, until that property next changes.
            if(ViewModel != null && !ViewModel.IsUsingFeedFmService)
            {
                staticFeedFmWidget.CurrentState = MusicState.NoAdsAvailable;
            }
        }

        /// <summary>
        /// Acts only when Feed.fm is enabled in settings, a track is set, and both views exist. The
        /// notification is Invisible only while the overlay is fully opaque. At an alpha of 0.5
        /// during a fade it stays Visible.
        /// </summary>
        private void HandleAudioTrackChange()
        {
            if((ViewModel?.IsFeedFmEnabledInSettings ?? false) && CurrentAudioTrack != null && feedFmNotification != null && pauseResumeScreen != null)
            {
                feedFmNotification.Visibility = pauseResumeScreen.Alpha == 1 ? ViewStates.Invisible : ViewStates.Visible;
                musicService?.ShowFeedFmNotification();
            }
        }

        /// <summary>
        /// Creates the notification presenter with the dismiss width in pixels, then binds the
        /// track, the widget state and the music overlay flag one-way.
        /// </summary>
        private void SetupFeedFm(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView, InWorkoutViewModel> bindingSet)
        {
            staticFeedFmWidget = FindViewById<StaticFeedFmWidget>(Wolf.Android.Resource.Id.static_feed_fm_widget);

            if(staticFeedFmWidget != null)
            {
                staticFeedFmWidget?.SetBackgroundColor(Color.Transparent); // This has to be set to Transparent for the blur view to work correctly
                // Read once at setup and not bound, so later changes to
                // TrainerSelectStationEnabled do not reach the widget.
                staticFeedFmWidget.IsTrainerSelectStation = ViewModel.TrainerSelectStationEnabled.Value;
            }

            int notificationDismissWidthInPx = DpToPx(NotificationDismissWidth);

            feedFmNotificationPresenter = new FeedFmNotificationPresenter(this, notificationDismissWidthInPx);

            feedFmNotification = FindViewById<FrameLayout>(Wolf.Android.Resource.Id.feed_fm_notification);

            // Binding
            bindingSet.Bind(this)
                     .For(v => v.CurrentAudioTrack)
                     .To(vm => vm.AudioTrack)
                     .OneWay();
            bindingSet.Bind(staticFeedFmWidget)
                      .For(x => x.CurrentState)
                      .To(vm => vm.FeedFmMusicState)
                      .OneWay();

            bindingSet.Bind(this)
                      .For(v => v.MusicOverlayShowing)
                      .To(vm => vm.MusicOverlayShowing)
                      .OneWay();

            SetupFeedFmStaticWidgetTouchEvents();
        }

        /// <summary>
        /// DisplayMetrics are read from the default display on the first call and cached. Later
        /// calls reuse them until CleanUp disposes them. The cast truncates: at density 2.625, 308
        /// dp gives 808.5, which becomes 808 px.
        /// </summary>
        private int DpToPx(float dp)
        {
            if (displayMetrics != null)
            {
                return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, displayMetrics);
            }
            displayMetrics = new DisplayMetrics();

            WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, displayMetrics);
        }

        HorizontalScrollView feedFmStaticWidgetTitleText;
        HorizontalScrollView feedFmStaticWidgetArtistText;
        /// <summary>
        /// The widget and its title and artist scroll views share one tap handler. Each handler is
        /// removed before it is added, so running this again never attaches it twice.
        /// </summary>
        private void SetupFeedFmStaticWidgetTouchEvents()
        {
            feedFmStaticWidgetTitleText = staticFeedFmWidget.FindViewById<HorizontalScrollView>(Wolf.Android.Resource.Id.feed_fm_widget_title_text);
            feedFmStaticWidgetArtistText = staticFeedFmWidget.FindViewById<HorizontalScrollView>(Wolf.Android.Resource.Id.feed_fm_widget_artist_text);

            if (staticFeedFmWidget != null)
            {
                staticFeedFmWidget.Touch -= HandleStaticFeedFmWidgetTapped;
                staticFeedFmWidget.Touch += HandleStaticFeedFmWidgetTapped;
            }

            if (feedFmStaticWidgetTitleText != null)
            {
                feedFmStaticWidgetTitleText.Touch -= HandleStaticFeedFmWidgetTapped;
                feedFmStaticWidgetTitleText.Touch += HandleStaticFeedFmWidgetTapped;
            }
            
            if (feedFmStaticWidgetArtistText != null)
            {
                feedFmStaticWidgetArtistText.Touch -= HandleStaticFeedFmWidgetTapped;
                feedFmStaticWidgetArtistText.Touch += HandleStaticFeedFmWidgetTapped;
            }
        }

        /// <summary>
        /// Handled is true only for the widget itself, so touches on the title and artist scroll
        /// views are left unhandled and those views can still respond, for example by scrolling.
        /// Only the final ACTION_UP acts: it stops the auto-hide timer, hides the overlay with the
        /// notification made visible at once, and asks the view model to show the music controls.
        /// </summary>
        private void HandleStaticFeedFmWidgetTapped(object sender, View.TouchEventArgs e)
        {
            e.Handled = sender == staticFeedFmWidget;
            if (e.Event?.ActionMasked != MotionEventActions.Up)
            {
                return;
            }

            pauseScreenTimer?.Stop();
            FadeHidePauseResumeScreen(hideNotification: false);

            ViewModel?.DoShowMusicControls(15, true);
        }

        /// <summary>
        /// The uploading text is set once and not bound. The overlay's visibility follows
        /// UploadingLogsAndCleaningWorkout.
        /// </summary>
        private void SetupAndBindUploadingLogs(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView,InWorkoutViewModel> bindingSet)
        {
            var uploadingLogsTextView = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.uploading_logs_text_view);
            uploadingLogsTextView.Text = ViewModel.UploadingLogsText;
            backgroundImageView = FindViewById<ImageView>(Resource.Id.background_image_view);

            if (MvvmCross.Platform.Mvx.TryResolve(out IBackgroundImageUtil backgroundImageUtil))
            {
                var backgroundImages = backgroundImageUtil.GetPreparingWorkoutImages();

                // Random.Next(n) returns 0 to n-1, so any of the preparing-workout images can be
                // picked. With three images the index is 0, 1 or 2.
                var random = new Random();
                int randomIndex = random.Next(backgroundImages.Length);
                var imageId = backgroundImages[randomIndex];

                backgroundImageView.SetImageResource(imageId);
            }

            var uploadingLogsFrameLayout = FindViewById<FrameLayout>(Resource.Id.uploading_logs_and_cleaning_workout_overlay);
            bindingSet.Bind(uploadingLogsFrameLayout)
                .For(x => x.Visibility)
                .To(vm => vm.UploadingLogsAndCleaningWorkout)
                .WithConversion("Visibility")
                .OneWay();
        }

        /// <summary>
        /// The sliders button's visibility follows IsStrengthWorkout. The top control drives
        /// RightSliderModel and the bottom control drives LeftSliderModel. Both report changes
        /// through ControlValueChanged, and the open and close clicks are re-hooked without
        /// duplicates.
        /// </summary>
        private void SetupSliderControls( MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView, InWorkoutViewModel> bindingSet )
        {
            sliderControlsButton = FindViewById<ImageButton>(Wolf.Android.Resource.Id.phoneInWorkoutSlidersButton);

            var visibilityConverter = new VisibilityGoneValueConverter(true);

            bindingSet.Bind(sliderControlsButton).For(x => x.Visibility).To(vm => vm.IsStrengthWorkout).WithConversion(visibilityConverter).OneWay();

            phoneSliderControls = FindViewById<View>(Resource.Id.phoneSliderControls);
            phoneSliderControls_close = FindViewById<View>(Resource.Id.phoneSliderControls_close);
            phoneSliderTop = FindViewById<IncrementDecrement>(Resource.Id.phoneSliderTop);
            phoneSliderBottom = FindViewById<IncrementDecrement>(Resource.Id.phoneSliderBottom);

            sliderControlsButton.Click -= ShowSliderControls;
            sliderControlsButton.Click += ShowSliderControls;

            phoneSliderControls_close.Click -= HideSliderControls;
            phoneSliderControls_close.Click += HideSliderControls;

            phoneSliderTop.SliderModel = ViewModel?.RightSliderModel;
            phoneSliderBottom.SliderModel = ViewModel?.LeftSliderModel;

            phoneSliderTop.CurrentValueChanged -= ControlValueChanged;
            phoneSliderTop.CurrentValueChanged += ControlValueChanged;

            phoneSliderBottom.CurrentValueChanged -= ControlValueChanged;
            phoneSliderBottom.CurrentValueChanged += ControlValueChanged;
        }

        /// <summary>
        /// Called from AddVideoFragment, so the captions fragment is requested only after the video
        /// fragment exists.
        /// </summary>
        private void SetupClosedCaptions()
        {
			CreateTargetFragment(typeof(ClosedCaptionsView).FullName, ViewModel);
        }
            
        /// <summary>
        /// Kept so RecreatePages can attach it to the video page and OnFullscreenToggled can update
        /// its fullscreen state.
        /// </summary>
        private void AddClosedCaptionsFragment(ClosedCaptionsView fragment)
        {
            closedCaptionsView = fragment;
        }
        
        /// <summary>
        /// Starts the background video service with an explicit action on the intent.
        /// </summary>
        private void StartVideoBackgroundService()
        {
            Intent i = new Intent(this, typeof(WolfBackgroundVideoService));
            i.SetAction("Wolf.VideoPlayback.Start");
			StartService(i);
        }

        /// <summary>
        /// Called from the WhenVideoServiceCleaned subscription; the bool it receives is ignored.
        /// The subscription is disposed first, then the service is stopped.
        /// </summary>
        private void StopVideoBackgroundService(bool obj)
        {
            videoCleanupSub?.Dispose();
            videoCleanupSub = null;
            Intent i = new Intent(this, typeof(WolfBackgroundVideoService));
            i.SetAction("Wolf.VideoPlayback.Stop");
			StopService(i);            
        }

        private bool pagesChangedWhileInBackground = false;
        private bool isInBackground = false;
        /// <summary>
        /// Android always calls OnStart before OnResume, so isInBackground is already false when
        /// OnResume checks for a deferred page rebuild.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            isInBackground = false;
        }

        /// <summary>
        /// Runs a rebuild that was deferred while the activity was stopped. This happens before
        /// base.OnResume, and the flag is cleared only after the rebuild.
        /// </summary>
        protected override void OnResume()
        {
            if (pagesChangedWhileInBackground)
            {
                RecreatePages();
                pagesChangedWhileInBackground = false;
            }

            base.OnResume();
        }

        protected override void OnStop()
        {
            base.OnStop();
            isInBackground = true;
        }

        /// <summary>
        /// Forwards the slider control's current value to its SliderModel as a user-initiated
        /// change. Senders of any other type are ignored.
        /// </summary>
        private void ControlValueChanged(object sender, EventArgs e)
        {
            IncrementDecrement control = sender as IncrementDecrement;

            if (control != null)
            {
                control.SliderModel?.RequestUserInitiatedChange(control.CurrentValue);
            }
        }

        /// <summary>
        /// Called instead of recreating the activity for the changes listed in the Activity
        /// attribute. It logs the old and new configuration and keeps the new one for the next
        /// trace.
        /// </summary>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            Log.Trace("Workout", "OnConfigurationChanged() called with\noldConfig: " + this.oldConfig + "\n" + $"{nameof(newConfig)}: {newConfig}");
            this.oldConfig = newConfig.ToString();
            // NOTE: Don't call OnRotate because that is only for our custom rotation overrriding

            base.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Handlers are removed from each view, timer or adapter before it is disposed, and every
        /// field is nulled afterwards so later callbacks find nothing to act on. The view model's
        /// Changed handlers are removed first.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            ViewModel.WorkoutMode.Changed -= HandleSwipeEnablingChanges;
            ViewModel.NavContainerOpen.Changed -= HandleSwipeEnablingChanges;
            hubPage = null;

            widgetManager?.Dispose();
            widgetManager = null;

            if (tapOverlay != null)
            {
                tapOverlay.Touch -= HandleTapOverlayTouchEvent;
                tapOverlay?.DisposeSafe();
                tapOverlay = null;
            }

            headerView?.DisposeSafe();
            headerView = null;

            pageIndicator?.DisposeSafe();
            pageIndicator = null;

            pauseContainer?.DisposeSafe();
            pauseContainer = null;

            if (pauseResumeScreen != null)
            {
                pauseResumeScreen.Click -= PauseResumeScreenDismiss;
                pauseResumeScreen?.DisposeSafe();
                pauseResumeScreen = null;
            }

            resumeQuitButtonsContainer?.DisposeSafe();
            resumeQuitButtonsContainer = null;

            closedCaptionsView?.DisposeSafe();
            closedCaptionsView = null;

            pauseTimeoutRemainingLabel?.DisposeSafe();
            pauseTimeoutRemainingLabel = null;

            phoneSliderControls?.DisposeSafe();
            phoneSliderControls = null;

            if (phoneSliderControls_close != null)
            {
                phoneSliderControls_close.Click -= HideSliderControls;
                phoneSliderControls_close?.DisposeSafe();
                phoneSliderControls_close = null;
            }

            if (clubQuitContainer != null)
            {
				clubQuitContainer.Click -= PauseResumeScreenDismiss;
				clubQuitContainer?.DisposeSafe();
				clubQuitContainer = null;
			}

            displayMetrics?.DisposeSafe();
            displayMetrics = null;
            ContentContainer?.DisposeSafe();
            ContentContainer = null;
            ControlsContainer?.DisposeSafe();
            ControlsContainer = null;
            SettingsContainer?.DisposeSafe();
            SettingsContainer = null;

            if (fragmentAdapter != null)
            {
                fragmentAdapter.ItemClicked -= OnViewPagerClicked;
                fragmentAdapter?.DisposeSafe();
                fragmentAdapter = null;
            }

            videoView?.DisposeSafe();
            videoView = null;

            HudView?.Dispose();
            HudView = null;

            CurrentAudioTrack = null;

            musicService = null;

            // The dismiss handler is unhooked before the timer is disposed. The readonly field
            // still refers to the disposed instance afterwards.
            if (pauseScreenTimer != null)
            {
                pauseScreenTimer.Elapsed -= PauseResumeScreenDismissFromTimer;
                pauseScreenTimer?.Dispose();
            }

            if (viewPager != null)
            {
                viewPager.PageSelected -= PageSelected;
                viewPager.PageScrolled -= PageScrolled;
                viewPager?.DisposeSafe();
                viewPager = null;
            }

            if (sliderControlsButton != null)
            {
                sliderControlsButton.Click -= ShowSliderControls;
                sliderControlsButton = sliderControlsButton.DisposeSafe();
            }

            if (feedFmNotificationPresenter != null)
            {
                feedFmNotificationPresenter.Dispose();
                feedFmNotificationPresenter = null;
            }

            if (musicControlsButton != null)
            {
                musicControlsButton.Click -= PauseResumeScreenDismissHideNotification;
                musicControlsButton?.DisposeSafe();
            }

            pauseButton?.DisposeSafe();
            pauseButton = null;

            resumeButton?.DisposeSafe();
            resumeButton = null;

            finishButton?.DisposeSafe();
            finishButton = null;

            clubQuitButton?.DisposeSafe();
            clubQuitButton = null;

            ccButton?.DisposeSafe();
            ccButton = null;

            swipeHelper?.DisposeSafe();
            swipeHelper = null;

            fragmentInfos?.Clear();
            fragmentInfos = null;

            Pages?.Clear();
            Pages = null;

            fullScreenToggleSub?.Dispose();
            fullScreenToggleSub = null;

            mapTypeChangedSub?.Dispose();
            mapTypeChangedSub = null;

            pageIndicatorVisibilitySub?.Dispose();
            pageIndicatorVisibilitySub = null;

            videoCleanupSub?.Dispose();
            videoCleanupSub = null;

            // The selector's own CleanUp runs before it is disposed.
            MapTypeSelector?.CleanUp();
            MapTypeSelector?.DisposeSafe();
            MapTypeSelector = null;

            phoneSliderTop?.DisposeSafe();
            phoneSliderTop = null;

            phoneSliderBottom?.DisposeSafe();
            phoneSliderBottom = null;

            drawerOpenChangedSub?.Dispose();
            drawerOpenChangedSub = null;

            // The title and artist scroll views are unhooked only inside this block, so they are
            // handled only when the widget itself was found.
            if(staticFeedFmWidget != null)
            {
                staticFeedFmWidget.Touch -= HandleStaticFeedFmWidgetTapped;

                staticFeedFmWidget?.DisposeSafe();

                if (feedFmStaticWidgetTitleText != null)
                {
                    feedFmStaticWidgetTitleText.Touch -= HandleStaticFeedFmWidgetTapped;
                    feedFmStaticWidgetTitleText?.DisposeSafe();
                }

                if (feedFmStaticWidgetArtistText != null)
                {
                    feedFmStaticWidgetArtistText.Touch -= HandleStaticFeedFmWidgetTapped;
                    feedFmStaticWidgetArtistText?.DisposeSafe();
                }
            }

            feedFmNotification = feedFmNotification?.DisposeSafe();

            // The image drawable is cleared before the view is disposed.
            if (backgroundImageView != null)
            {
                backgroundImageView.SetImageDrawable(null);
                backgroundImageView = backgroundImageView.DisposeSafe();
            }
        }

        /// <summary>
        /// Requests the header fragment. RecreatePages calls this on every rebuild that has an
        /// IInWorkoutPage first page.
        /// </summary>
        private void SetupHeader()
        {
            CreateTargetFragment(typeof(PhoneInWorkoutHeaderView).FullName, typeof(InWorkoutHeaderViewModel).FullName, GetType().FullName, CreateParametersBundleFromIntent());
        }
        

        /// <summary>
        /// Three view model flags feed the same Message target, each through
        /// ErrorBoolToMessageValueConverter with its own string as the parameter. Only the
        /// heart-rate binding is declared one-way.
        /// </summary>
        private void BindErrorMessages( MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView, InWorkoutViewModel> bindingSet )
        {
            bindingSet.Bind(this).For("Message").To(vm => vm.ConnectedToHeartRateMonitor).OneWay().WithConversion(new ErrorBoolToMessageValueConverter(), AppStrings.heart_rate_connected);
            bindingSet.Bind(this).For("Message").To(vm => vm.ErrorRunningWorkout).WithConversion(new ErrorBoolToMessageValueConverter(), AppStrings.running_workout_error);
            bindingSet.Bind(this).For("Message").To(vm => vm.ErrorStartingWorkout).WithConversion(new ErrorBoolToMessageValueConverter(), AppStrings.start_workout_error);
        }

        /// <summary>
        /// Binds the cooldown button's visibility, text and click command, plus the follow-workout
        /// container's visibility, its click command on the top layout, and the text of its button.
        /// </summary>
        private void SetupAndBindWorkoutButtons( MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView, InWorkoutViewModel> bindingSet )
        {
            var goToCooldownButton = FindViewById<Shire.Android.Controls.FenrevioTextView>(Wolf.Android.Resource.Id.gotocooldownbutton);
            var followWorkoutContainer = FindViewById<RelativeLayout>(Wolf.Android.Resource.Id.follow_workout_container);
            var followWorkoutButton = FindViewById<Shire.Android.Controls.FenrevioTextView>(Wolf.Android.Resource.Id.follow_workout_button);
            var followWorkoutButtonTop = FindViewById<LinearLayout>(Wolf.Android.Resource.Id.follow_workout_button_top);

            bindingSet.Bind(goToCooldownButton).For(x => x.Visibility).To(vm => vm.GoToCooldownButtonVisible).WithConversion("Visibility").OneWay();
            bindingSet.Bind(goToCooldownButton).For(x => x.Text).To(vm => vm.GoToCooldownText).OneWay();
			bindingSet.Bind(goToCooldownButton).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(goToCooldownButton)).To(vm => vm.GoToCooldown).OneWay();

			bindingSet.Bind( followWorkoutContainer ).For( v => v.Visibility ).To( vm => vm.FollowWorkoutButtonVisible ).OneWay().WithConversion("Visibility");
			bindingSet.Bind( followWorkoutButtonTop ).For( Shire.Android.Controls.MvxBindingHelpers.ClickEvent( followWorkoutButtonTop ) ).To( vm => vm.FollowWorkout );
			bindingSet.Bind( followWorkoutButton ).For( x => x.Text ).To( vm => vm.FollowWorkoutText );
        }

        /// <summary>
        /// Binds the resume/quit state and the page list. It creates the swipe helper that the
        /// pager uses for horizontal swipes and hooks page selection and scroll events. It also
        /// binds the reconnect layout and the music controls button.
        /// </summary>
        private void SetupAndBindPagingAndPopups( MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView, InWorkoutViewModel> bindingSet )
        {
			bindingSet.Bind( this ).For( x => x.ResumeQuitScreenShown ).To( vm => vm.ResumeQuitScreenShown ).OneWay();
			bindingSet.Bind( this ).For( x => x.Pages ).To( vm => vm.Pages );

            viewPager = FindViewById<PhoneInWorkoutVerticalViewPager>(Wolf.Android.Resource.Id.phoneinworkout_viewpager);
            swipeHelper = new PhoneInWorkoutViewSwipeHelper(this);
            viewPager.HorizontalSwipeHelper = swipeHelper;
            // While the drawer is open the tap overlay handles touches; see DrawerOpenChanged.
            drawerOpenChangedSub = swipeHelper.DrawerOpenChanged.Subscribe(DrawerOpenChanged);

            bindingSet.Bind(this).For(vm => vm.ManualControlOverrideEnabled).To(vm => vm.ManualControlOverrideEnabled).OneWay();            

            viewPager.PageSelected += PageSelected;
            viewPager.PageScrolled += PageScrolled;

            var tryingToReconnectLayout = FindViewById<TryingToReconnect>(Wolf.Android.Resource.Id.try_to_reconnect_layout);

            var goneIfFalseConverter = new VisibilityGoneValueConverter();

            // The reconnect layout's visibility, its text, its end-workout button and its
            // countdown all follow the view model. The end button runs
            // QuitWorkoutWithFailedReconnect.
            bindingSet.Bind( tryingToReconnectLayout ).For( x => x.Visibility ).To( vm => vm.Reconnecting ).WithConversion( goneIfFalseConverter );
            bindingSet.Bind(tryingToReconnectLayout).For(x => x.ConnectingText).To(vm => vm.ReconnectingText).OneWay();
            bindingSet.Bind(tryingToReconnectLayout).For(x => x.ShowEndWorkoutButton).To(vm => vm.EndWorkoutVisible).OneWay();
            bindingSet.Bind( tryingToReconnectLayout ).For( x => x.WorkoutEndsTimer ).To( vm => vm.BLEDisconnectTimeRemainingText );

			bindingSet.Bind( tryingToReconnectLayout.EndWorkoutButton ).For( Shire.Android.Controls.MvxBindingHelpers.ClickEvent( tryingToReconnectLayout.EndWorkoutButton ) ).To( vm => vm.QuitWorkoutWithFailedReconnect );

			 var invertedGoneIfTrueConverter = new VisibilityInvisibleValueConverter();

            // WORKOUT VOLUME BUTTON
            musicControlsButton = FindViewById<ImageButton>(Wolf.Android.Resource.Id.musicControlsButton);
            // The music button has two click paths: the direct handler dismisses the overlay and
            // the Feed.fm notification, and the binding runs ShowMusicControls. Its visibility
            // follows VolumeScreenAvailable.
            if (musicControlsButton != null)
            {
                musicControlsButton.Click -= PauseResumeScreenDismissHideNotification;
                musicControlsButton.Click += PauseResumeScreenDismissHideNotification;
                bindingSet.Bind(musicControlsButton)
                    .For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(musicControlsButton))
                    .To(vm => vm.ShowMusicControls);

                bindingSet.Bind(musicControlsButton)
                .For(x => x.Visibility)
                .To(vm => vm.VolumeScreenAvailable)
                .WithConversion(invertedGoneIfTrueConverter);
            }


        }

        /// <summary>
        /// Strength workouts get one indicator item, and other workouts get two: the main page and
        /// the HUD. With a single item the indicator stays Gone in every state. Otherwise it is
        /// Visible while running and Invisible in any other state, so it keeps its space. For
        /// example, a paused non-strength workout has an Invisible indicator.
        /// </summary>
        private void SetupPageIndicator( MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView, InWorkoutViewModel> bindingSet )
        {
            pageIndicator = FindViewById<FlipperIndicator>(Resource.Id.phoneinworkout_page_indicator);
            pageIndicator.ItemCount = ViewModel.IsStrengthWorkout ? 1 : 2;

            pageIndicatorVisibilitySub = ViewModel.WorkoutMode.ToObservable().SubscribeWithErrorLogging(state =>
            {
                if( pageIndicator.ItemCount <= 1 )
                {
                    pageIndicator.Visibility = ViewStates.Gone;
                    return;
                }

                if (state == ConsoleState.Run)
                {
                    pageIndicator.Visibility = ViewStates.Visible;
                }
                else
                {                    
                    pageIndicator.Visibility = ViewStates.Invisible;
                }
            });
        }

        /// <summary>
        /// Changes to either the workout mode or the nav container state recompute whether
        /// horizontal swiping is enabled. Each handler is removed before it is added, so it is
        /// never attached twice.
        /// </summary>
        private void SetupSwipeEnableHandling()
        {
            ViewModel.WorkoutMode.Changed -= HandleSwipeEnablingChanges;
            ViewModel.WorkoutMode.Changed += HandleSwipeEnablingChanges;

			ViewModel.NavContainerOpen.Changed -= HandleSwipeEnablingChanges;
			ViewModel.NavContainerOpen.Changed += HandleSwipeEnablingChanges;
        }

        /// <summary>
        /// Builds one of two overlays. The club layout is used only when both services resolve, the
        /// current console reports a club unit, and the device is not built in. In that case the
        /// quit button is labelled END and the overlay is dismissed by tapping its container.
        /// Otherwise the pause button, resume, quit and captions controls are wired, and a tap on
        /// the overlay dismisses it.
        /// </summary>
        private void SetupAndBindPauseResumeExit(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PhoneInWorkoutView, InWorkoutViewModel> bindingSet)
        {
            var inverseGoneVisibilityConverter = new VisibilityGoneValueConverter();
            var goneIfTrueVisibilityConverter = new Wolf.Android.Converters.InvertedVisibilityGoneValueConverter();

            var isClubFlag = false;
            if (MvvmCross.Platform.Mvx.TryResolve(out IDeviceInformation deviceInformation) &&
                    MvvmCross.Platform.Mvx.TryResolve(out ICurrentConsoleService currentConsoleService))
            {
                isClubFlag = currentConsoleService.Console?.ConsoleInfo?.IsClubUnit == true && deviceInformation.IsBuiltIn == false;
            }

            if (isClubFlag)
            {
                clubQuitContainer = FindViewById<RelativeLayout>(Wolf.Android.Resource.Id.clubQuitContainer);
                clubQuitButton = FindViewById<InWorkoutCircleActionButton>(Wolf.Android.Resource.Id.clubQuitButton);
                var clubCcButton = FindViewById<FenrevioTextView>(Wolf.Android.Resource.Id.clubClosedCaptionsButton);

                // In club mode the quit button runs StopButtonTapped.
                clubQuitButton.ButtonText = AppStrings.end.ToUpper();

                bindingSet.Bind(clubQuitButton)
                      .For(MvxBindingHelpers.ClickEvent(clubQuitButton))
                      .To(vm => vm.StopButtonTapped);

                // The club captions button is bound to the cooldown visibility, text and command.
                bindingSet.Bind(clubCcButton).For(x => x.Visibility).To(vm => vm.GoToCooldownButtonVisible).WithConversion("Visibility").OneWay();
                bindingSet.Bind(clubCcButton).For(x => x.Text).To(vm => vm.GoToCooldownText).OneWay();
                bindingSet.Bind(clubCcButton).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(clubCcButton)).To(vm => vm.GoToCooldown).OneWay();

                clubQuitContainer.Click -= PauseResumeScreenDismiss;
                clubQuitContainer.Click += PauseResumeScreenDismiss;

                var resumeTextView = FindViewById<TextView>(Wolf.Android.Resource.Id.clubResumeTextView);
                resumeTextView.Text = AppStrings.resume_movement_to_continue.ToUpper();

                bindingSet.Bind(resumeTextView)
                      .For(v => v.Visibility)
                      .To(vm => vm.UseResumablePauseScreen)
                      .WithConversion(goneIfTrueVisibilityConverter);
            }
            else
            {
                // The button that appears in the top right
                pauseContainer = FindViewById(Resource.Id.pauseContainer);

                // AKA the X View
                pauseResumeScreen = FindViewById<FrameLayout>(Wolf.Android.Resource.Id.pause_resume_quit_screen);

                resumeQuitButtonsContainer = FindViewById<LinearLayout>(Resource.Id.resume_quit_buttons_container);

                pauseButton = FindViewById<InWorkoutCircleActionButton>(Wolf.Android.Resource.Id.pauseButton);
                resumeButton = FindViewById<InWorkoutCircleActionButton>(Wolf.Android.Resource.Id.resumeButton);
                finishButton = FindViewById<InWorkoutCircleActionButton>(Wolf.Android.Resource.Id.quitButton);

                pauseTimeoutRemainingLabel = FindViewById<TextView>(Wolf.Android.Resource.Id.pauseTimoutRemainingTextView);
                ccButton = FindViewById<InWorkoutNavigationItem>(Wolf.Android.Resource.Id.phoneClosedCaptionsButton);

                pauseResumeScreen.Click -= PauseResumeScreenDismiss;
                pauseResumeScreen.Click += PauseResumeScreenDismiss;

                // CC BUTTON STUFF
                bindingSet.Bind(ccButton.NavigationButton)
                      .For(MvxBindingHelpers.ClickEvent(ccButton.NavigationButton))
                      .To(x => x.ToggleClosedCaptions);
                bindingSet.Bind(ccButton)
                     .For(x => x.Visibility)
                     .To(vm => vm.ClosedCaptionsButtonVisible)
                     .WithConversion("Visibility")
                     .OneWay();

                bindingSet.Bind(ccButton).For(x => x.Enabled).To(vm => vm.ClosedCaptionsButtonEnabled);
                bindingSet.Bind(ccButton).For(x => x.Selected).To(vm => vm.IsClosedCaptionsVisible);

                bindingSet.Bind(pauseButton)
                      .For(MvxBindingHelpers.ClickEvent(pauseButton))
                      .To(vm => vm.PauseButtonTapped);

                bindingSet.Bind(resumeButton)
                      .For(MvxBindingHelpers.ClickEvent(resumeButton))
                      .To(vm => vm.ResumeButtonTapped);
                bindingSet.Bind(finishButton)
                      .For(MvxBindingHelpers.ClickEvent(finishButton))
                      .To(vm => vm.StopButtonTapped);

                // The resume button and the remaining-time layout follow UseResumablePauseScreen
                // through one converter. The resume-movement hint follows it through the opposite
                // converter, so at any moment either the button or the hint shows.
                bindingSet.Bind(resumeButton)
                      .For(v => v.Visibility)
                      .To(vm => vm.UseResumablePauseScreen)
                      .WithConversion(inverseGoneVisibilityConverter);

                var resumeTextView = FindViewById<TextView>(Wolf.Android.Resource.Id.resumeTextView);
                resumeTextView.Text = AppStrings.resume_movement_to_continue.ToUpper();

                bindingSet.Bind(resumeTextView)
                      .For(v => v.Visibility)
                      .To(vm => vm.UseResumablePauseScreen)
                      .WithConversion(goneIfTrueVisibilityConverter);

                // The finish button is recoloured only when the view model explicitly reports the
                // non-resumable pause screen. A null value keeps the default colours.
                if (ViewModel?.UseResumablePauseScreen?.Value == false)
                {
                    finishButton.ButtonColor = Wolf.Core.Controls.Colors.Named0069D2.ToNative();
                    finishButton.IconTint = Wolf.Core.Controls.Colors.NamedFFFFFF.ToNative();
                }
            }

            // Remaining time
            var pauseTimoutLayout = FindViewById(Resource.Id.remaining_time_layout);
            var tryingToReconnectTimoutLabel = FindViewById<TextView>(Resource.Id.quitTimeoutLabel);
            tryingToReconnectTimoutLabel.Text = AppStrings.workout_ends_in.Trim().ToUpper();

            // The auto-hide handler is removed before it is added, so running setup again never
            // attaches it twice.
            pauseScreenTimer.Elapsed -= PauseResumeScreenDismissFromTimer;
            pauseScreenTimer.Elapsed += PauseResumeScreenDismissFromTimer;

            bindingSet.Bind(pauseTimeoutRemainingLabel).For(v => v.Text).To(vm => vm.PauseTimeoutRemainingText).OneWay();
            bindingSet.Bind(pauseTimoutLayout).For(v => v.Visibility).To(vm => vm.UseResumablePauseScreen).WithConversion(inverseGoneVisibilityConverter);
        }

        

        /// <summary>
        /// Any previous map-mode subscription is dropped first, so only the current map page
        /// receives selector changes, and a null map leaves no subscription at all. The selector
        /// starts from the saved map option. Each choice then runs the matching command on the map
        /// view model, and unknown options do nothing.
        /// </summary>
        private void SetupMapControls(Wolf.Android.Views.InWorkout.Pages.InWorkoutMapView mapView)
        {
            mapTypeChangedSub?.Dispose();
            mapTypeChangedSub = null;

            if (mapView != null)
            {
                if (MvvmCross.Platform.Mvx.TryResolve(out ILocalSettings settings))
                {
                    MapTypeSelector.SetMapMode(settings.MapViewOption);
                }

                mapTypeChangedSub = MapTypeSelector.WhenMapModeChanged.Subscribe(mapType =>
                {                    
                    switch (mapType)
                    {
                        case Wolf.Core.ViewModels.InWorkout.Pages.MapViewOption.Street:
                            mapView.ViewModel.DisplayStreetView.Execute(null);
                            break;
                        case Wolf.Core.ViewModels.InWorkout.Pages.MapViewOption.Map:
                            mapView.ViewModel.DisplayMapView.Execute(null);
                            break;
                        case Wolf.Core.ViewModels.InWorkout.Pages.MapViewOption.Satellite:
                            mapView.ViewModel.DisplaySatelliteView.Execute(null);
                            break;
                        case Wolf.Core.ViewModels.InWorkout.Pages.MapViewOption.Cycle:
                            mapView.ViewModel.CycleMapViews.Execute(null);
                            break;
                        default:
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Touches on the tap overlay are forwarded only while the drawer is open, so a tap outside
        /// the drawer reaches OnViewPagerClicked and closes it.
        /// </summary>
        private void DrawerOpenChanged(bool open)
        {
            if (open)
            {
                tapOverlay.Touch += HandleTapOverlayTouchEvent;
            }
            else
            {
                tapOverlay.Touch -= HandleTapOverlayTouchEvent;
            }
        }

        private void HandleTapOverlayTouchEvent(object sender, View.TouchEventArgs e)
        {
            OnViewPagerClicked(sender, e);
        }

        /// <summary>
        /// Checks run in this order. With the drawer open and no swipe in progress, the tap only
        /// closes the drawer. During a swipe it does nothing. Otherwise, if the overlay is Gone and
        /// the resume/quit state is not shown, it starts the 6-second timer and fades the overlay
        /// in. A second tap while the overlay is showing is ignored here.
        /// </summary>
        private void OnViewPagerClicked(object sender, EventArgs e)
        {
            if (swipeHelper.IsDrawerOpen && !swipeHelper.IsSwiping)
            {
                swipeHelper.CloseDrawer();
                return;
            }

            if (swipeHelper.IsSwiping)
            {
                return;
            }

            // Club mode uses the club quit container as the overlay; otherwise the
            // pause/resume/quit screen.
            View popupScreenView = ViewModel.IsClubBle ? (View)clubQuitContainer : pauseResumeScreen;

            // Pause/Resume/Quit is returning to ViewStates.Gone on landscape.
            if (ResumeQuitScreenShown == false && popupScreenView != null && ViewStates.Gone == popupScreenView.Visibility)
            {
                Log.Trace("Workout", "Showing PauseResumeScreen from OnPageViewClicked");
                pauseScreenTimer.Start();
                FadeShowPauseResumeScreen();
            }
        }

        /// <summary>
        /// Recomputes swiping on any change to the workout mode or the nav container state.
        /// </summary>
        private void HandleSwipeEnablingChanges(object sender, EventArgs e)
        {
            swipeHelper.SwipingEnabled = IsSwipeEnabled();
        }

        /// <summary>
        /// All four must hold: nav container closed, indicator on the first page, a map workout,
        /// and the Run state. For example, a running map workout on page 0 allows swiping, but
        /// selecting page 1 disables it on the next recompute.
        /// </summary>
        private bool IsSwipeEnabled()
        {
            return !ViewModel.NavContainerOpen.Value && pageIndicator.SelectedItem == 0 && ViewModel.IsMapWorkout && ViewModel.WorkoutMode.Value == ConsoleState.Run;
        }

        /// <summary>
        /// Runs on the UI thread. With hideNotification false, the notification becomes visible at
        /// once. With true, it becomes visible only after the fade ends. An overlay that is already
        /// Gone returns early. Otherwise alpha animates to 0 and the end action sets Gone.
        /// SetListener(null) clears any listener left on the view's shared animator.
        /// </summary>
        private void FadeHidePauseResumeScreen(long fadeTimeMilliseconds = 200, bool hideNotification = false)
        {
            Log.Trace("Workout", "FadeHidePauseResumeScreen");

            SafeRunOnUiThread(() =>
            {
                if (!hideNotification)
                {
                    feedFmNotification.Visibility = ViewStates.Visible;
                }

                if (ViewModel?.IsClubBle ?? false)
                {
                    if (ViewStates.Gone == clubQuitContainer.Visibility)
                    {
                        return; // no need to do anything
                    }

                    var clubAnimatorEnd = new ViewAnimatorEndAction();
                    clubAnimatorEnd.AnimationEnd += (s,e) =>
                    {
                        clubQuitContainer.Visibility = ViewStates.Gone;
                        if (hideNotification)
                        {
                            feedFmNotification.Visibility = ViewStates.Visible;
                        }
                    };

                    clubQuitContainer.Animate()
                        .SetDuration(fadeTimeMilliseconds)
                        .Alpha(0)
                        .SetListener(null)
                        .WithEndAction(clubAnimatorEnd)
                        .Start();
                }
                else
                {
                    if (ViewStates.Gone == pauseResumeScreen.Visibility)
                    {
                        return; // no need to do anything
                    }

                    var animatorEnd = new ViewAnimatorEndAction();
                    animatorEnd.AnimationEnd += (s,e) =>
                    {
                        pauseResumeScreen.Visibility = ViewStates.Gone;
                        if (hideNotification)
                        {
                            feedFmNotification.Visibility = ViewStates.Visible;
                        }
                    };

                    pauseResumeScreen.Animate()
                        .SetDuration(fadeTimeMilliseconds)
                        .Alpha(0)
                        .SetListener(null)
                        .WithEndAction(animatorEnd)
                        .Start();
                }

                Log.Trace("Workout", "Done hiding PauseResumeScreen");
            });
        }

        /// <summary>
        /// Runs on the UI thread. It hides the notification and resets the widget animation. Then
        /// it sets alpha to 0 and makes the overlay visible before animating to 1, so the fade
        /// always starts from transparent, even if the overlay was already showing.
        /// </summary>
        private void FadeShowPauseResumeScreen(long fadeTimeMilliseconds = 200)
        {
            Log.Trace("Workout", "FadeShowPauseResumeScreen");
            SafeRunOnUiThread(() =>
            {
                feedFmNotification.Visibility = ViewStates.Invisible;
                staticFeedFmWidget?.ResetAnimation();

                if (ViewModel?.IsClubBle ?? false)
                {
                    clubQuitContainer.Alpha = 0f;
                    clubQuitContainer.Visibility = ViewStates.Visible;
                    clubQuitContainer.Animate()
                                      .SetDuration(fadeTimeMilliseconds)
                                      .Alpha(1)
                                      .SetListener(null)
                                      .Start();
                }
                else
                {
                    pauseResumeScreen.Alpha = 0f;
                    pauseResumeScreen.Visibility = ViewStates.Visible;
                    pauseResumeScreen.Animate()
                                      .SetDuration(fadeTimeMilliseconds)
                                      .Alpha(1)
                                      .SetListener(null)
                                      .Start();
                }

                Log.Trace("Workout", "Done showing PauseResumeScreen");
            });
        }

        /// <summary>
        /// Does nothing unless the pause/resume screen exists and is not Gone. In club mode that
        /// field is never set, so this always returns. Otherwise it stops the timer, dismisses the
        /// Feed.fm notification, and hides the overlay unless the resume/quit state holds it. In
        /// that hide, the notification returns only after the fade.
        /// </summary>
        private void PauseResumeScreenDismissHideNotification(object sender, EventArgs e)
        {
            if (pauseResumeScreen == null || ViewStates.Gone == pauseResumeScreen.Visibility)
            {
                return;
            }

            Log.Trace("Workout", "ResetPauseScreenTimer");

            pauseScreenTimer.Stop();

            if (ViewModel != null)
            {
                ViewModel.MediaService.Music.DismissFeedFmNotification();
            }

            if (ResumeQuitScreenShown == false)
            {
                FadeHidePauseResumeScreen(200, hideNotification: true);
            }
        }

        /// <summary>
        /// Tap handler for the overlay or the club container. It stops the auto-hide timer, but the
        /// overlay stays if the resume/quit state is shown.
        /// </summary>
        private void PauseResumeScreenDismiss(object sender, EventArgs e)
        {
            Log.Trace("Workout", "PauseResumeScreenDismiss");
            pauseScreenTimer.Stop();

            if (ResumeQuitScreenShown == false)
            {
                FadeHidePauseResumeScreen();
            }
        }

        /// <summary>
        /// While the widget's marquee is animating, the timer restarts for another 6 seconds
        /// instead of hiding. Otherwise the overlay fades out over 500 ms unless the resume/quit
        /// state is shown.
        /// </summary>
        private void PauseResumeScreenDismissFromTimer(object sender, EventArgs e)
        {
            Log.Trace("Workout", "PauseResumeScreenDismissFromTimer");

            SafeRunOnUiThread(() =>
            {
                // If music is playing then keep the timer going else when you tap on the marquee, the marquee stops
                if (staticFeedFmWidget.IsMarqueeAnimating)
                {
                    ResetPauseOverlayTimer();
                }
                else
                {
                    if (ResumeQuitScreenShown == false)
                    {
                        FadeHidePauseResumeScreen(500, hideNotification: false);
                    }
                }
            });
        }

        /// <summary>
        /// Stop followed by Start restarts the full interval, rather than continuing the remaining
        /// time.
        /// </summary>
        private void ResetPauseOverlayTimer()
        {
            pauseScreenTimer?.Stop();
            pauseScreenTimer?.Start();
        }

        /// <summary>
        /// Requests the floating action button fragment; AddFragment places it in its container.
        /// </summary>
        private void SetupFab()
        {
            CreateTargetFragment( typeof(PhoneInWorkoutFabView).FullName, ViewModel );
        }

        /// <summary>
        /// Routes fragments by type: header, floating action button, streaming video and closed
        /// captions. Other types are ignored. For the floating action button it first subscribes to
        /// fullscreen toggles.
        /// </summary>
        protected override void AddFragment(ShireFragment fragment)
        {
            switch (fragment)
            {
                case PhoneInWorkoutHeaderView _:
                    AddHeaderFragment(fragment);
                    return;
                case PhoneInWorkoutFabView phoneFabView:
                    fullScreenToggleSub = phoneFabView.WhenFullscreenButtonTapped.Subscribe(OnFullscreenToggled);
                    AddFabFragment(phoneFabView);
                    return;
                case InWorkoutStreamingVideoView _:
                    AddVideoFragment(fragment);
                    return;
                case ClosedCaptionsView closedCaptionsView:
                    AddClosedCaptionsFragment(closedCaptionsView);
                    return;
            }
        }

        /// <summary>
        /// The header's visibility starts from the current ExpandView, so a header that arrives
        /// while expanded stays hidden.
        /// </summary>
        private void AddHeaderFragment(ShireFragment fragment)
        {
            headerView = fragment as PhoneInWorkoutHeaderView;
            if (headerView != null)
            {
                headerView.IsHeaderVisible = !ExpandView;
            }
        }

        /// <summary>
        /// Replace, rather than Add, keeps at most one fragment in the floating action button
        /// container.
        /// </summary>
        private void AddFabFragment(ShireFragment fragment)
        {
            var trans = SupportFragmentManager.BeginTransaction();
            trans.Replace(Resource.Id.inWorkout_fabContainer, (AndroidX.Fragment.App.Fragment)fragment);
            trans.Commit();
        }

        /// <summary>
        /// Fullscreen from the floating action button expands the view and switches the captions to
        /// their fullscreen layout.
        /// </summary>
        protected virtual void OnFullscreenToggled(bool fullscreenEnabled)
        {
            ExpandView = fullscreenEnabled;
            closedCaptionsView?.ConfigureFullScreenState(fullscreenEnabled);
        }

        /// <summary>
        /// Keeps the video fragment so RecreatePages can reuse it as the first page.
        /// </summary>
        private void AddVideoFragment(ShireFragment fragment)
        {
            videoView = fragment as InWorkoutStreamingVideoView;
            SetupClosedCaptions(); // A little bit of a hack. Create the closed captions fragment. Need to load all its child fragments
        }

        /// <summary>
        /// Removes each cached fragment in its own transaction, then empties the list. ToList takes
        /// a snapshot before the transactions start.
        /// </summary>
        private void ClearViewPager()
        {
            fragmentInfos
                .Where(x => x.CachedFragment != null)
                .Select(x => x.CachedFragment)
                .ToList()
                .ForEach(f =>
                {
                    SupportFragmentManager.BeginTransaction().Remove(f).Commit();
                });

            fragmentInfos.Clear();
        }

        /// <summary>
        /// Rebuilds the pager from _pages. With no page types, the pager is only cleared.
        /// </summary>
        private void RecreatePages()
        {
            Log.Trace("Workout", "Recreating PhoneInWorkoutView pages");

            // The header is detached from the old first page before its fragments are removed.
            if (fragmentInfos != null && fragmentInfos.Count > 0)
            {
                var firstPage = fragmentInfos[0].CachedFragment as IInWorkoutPage;
                if (firstPage != null)
                {
                    firstPage.RemovePhoneHeader();
                    firstPage.PhoneHeader = null;
                }
                ClearViewPager();
            }

            // Entries are built from the page types. An empty list only notifies any existing
            // adapter and stops, without building a new adapter.
            fragmentInfos = _pages.Select(CreatePage).ToList();
            if (fragmentInfos.Count == 0)
            {
                fragmentAdapter?.NotifyDataSetChanged();
                return;
            }

            var map = fragmentInfos[0];
            var mapType = map.FragmentType;
            // If this type cannot be loaded, Type.GetType returns null, the comparison is always
            // unequal, and the HUD is added.
            var warmCoolType = System.Type.GetType("Wolf.Android.Views.InWorkout.Pages.InWorkoutWarmCoolView,Wolf.Android");

            // The HUD page is appended unless the workout is strength or the first page is the
            // warm/cool view. For example, a non-strength workout whose first page maps to the map
            // fragment becomes [map, HUD].
            if (!ViewModel.IsStrengthWorkout && mapType != warmCoolType)
            {
                hubPage = CreateHudPage();
                fragmentInfos.Add(hubPage);
            }

            // A video first page reuses the video fragment already created from SetupView, instead
            // of letting the adapter create a new one.
            if (mapType == typeof(InWorkoutStreamingVideoView))
            {
                map.CachedFragment = videoView;
            }
            
            // Each rebuild creates a new adapter. OffscreenPageLimit equals the page count, so all
            // pages stay alive. For [map, HUD] the limit is 2.
            fragmentAdapter = new MvxViewPagerFragmentAdapter(this, fragmentInfos, SupportFragmentManager);
            fragmentAdapter.ItemClicked -= OnViewPagerClicked;
            fragmentAdapter.ItemClicked += OnViewPagerClicked;
            
            viewPager.Adapter = fragmentAdapter;
            viewPager.OffscreenPageLimit = fragmentInfos.Count();

            // Map controls attach only when the first page is the map view. Otherwise any earlier
            // map subscription is dropped.
            var inWorkoutMapView = fragmentAdapter.GetItem(0) as Wolf.Android.Views.InWorkout.Pages.InWorkoutMapView;
            if (inWorkoutMapView != null)
            {
                SetupMapControls(inWorkoutMapView);
            }
            else
            {
                SetupMapControls(null);
            }

            // The first page receives the header. It loads the header now only if it is already
            // visible, gets fullscreen applied if the view is expanded, and, when it is the video
            // page, gets the captions view.
            var fragment = fragmentAdapter.GetItem(0) as Wolf.Android.Views.InWorkout.Pages.IInWorkoutPage;
            if (fragment != null)
            {
                SetupHeader();
                fragment.PhoneHeader = headerView;
                if (fragment.PageVisible)
                {
                    fragment.LoadPhoneHeader(); // This ensures the Fragment can get the ViewModel or else it will be null
                }
                if (_expandView)
                {
                    fragment.ToggleFullscreenMode(_expandView);
                }

                var iInWorkoutStreamingVideoView = fragment as InWorkoutStreamingVideoView;
                if (iInWorkoutStreamingVideoView != null)
                {
                    iInWorkoutStreamingVideoView.ClosedCaptionsView = closedCaptionsView;
                }
            }

            // When there is a second page whose view already exists, that view is made visible.
            if (fragmentAdapter.Count > 1)
            {
                var followWorkoutFrame = fragmentAdapter.GetItem(1)?.View;
                if (followWorkoutFrame != null)
                {
                    followWorkoutFrame.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Keeps the indicator in step with the pager and sets PageIsVisible to true only for the
        /// selected page. Swiping is allowed only on the map page with the nav container closed.
        /// </summary>
        private void PageSelected( object sender, AndroidX.ViewPager.Widget.ViewPager.PageSelectedEventArgs e )
        {
            pageIndicator.SelectedItem = e.Position; 

            for (int i = 0; i < fragmentInfos.Count; i++)
            {
                var info = fragmentInfos[i];

                var viewPagerItem = info?.CachedFragment as BaseFragment;

                var pageViewModel = viewPagerItem?.ViewModel as InWorkoutPageViewModel;

                if (pageViewModel != null)
                {
                    pageViewModel.PageIsVisible.Value = i == e.Position;
                }
            }

            swipeHelper.SwipingEnabled = fragmentInfos[e.Position].FragmentType == typeof(Wolf.Android.Views.InWorkout.Pages.InWorkoutMapView) && !ViewModel.NavContainerOpen.Value;
        }

        /// <summary>
        /// Position is the index of the first page currently shown. While dragging from page 0
        /// toward page 1 it stays 0, so the floating button can expand. Once page 1 is shown,
        /// expansion is disabled.
        /// </summary>
        private void PageScrolled(object sender, AndroidX.ViewPager.Widget.ViewPager.PageScrolledEventArgs e)
        {
			if (e.Position == 0)
			{
				ViewModel.FabExpandEnabled.Value = true;
			}
			else
			{
				ViewModel.FabExpandEnabled.Value = false;
			}
		}

        /// <summary>
        /// Asks the view type lookup which fragment type shows this view model type, and creates an
        /// entry without a cached fragment.
        /// </summary>
        MvxViewPagerFragmentAdapter.FragmentInfo CreatePage(Type viewModelType)
        {
            var viewTypeLookup = MvvmCross.Platform.Mvx.Resolve<IViewTypeLookup>();
            var fragmentType = viewTypeLookup.GetFragmentType(viewModelType);

            return new MvxViewPagerFragmentAdapter.FragmentInfo(fragmentType, viewModelType, null);
        }


        /// <summary>
        /// Both types are loaded by assembly-qualified name. The entry has no cached fragment.
        /// </summary>
        MvxViewPagerFragmentAdapter.FragmentInfo CreateHudPage()
        {
            var fragmentType = System.Type.GetType("Wolf.Android.Views.InWorkout.Hud.PhoneInWorkoutStatsHudView,Wolf.Android");
            var viewModelType = System.Type.GetType("Wolf.Core.ViewModels.InWorkout.Hud.InWorkoutStatsHudViewModel,Wolf.Core");

            return new MvxViewPagerFragmentAdapter.FragmentInfo(fragmentType, viewModelType, null);
        }

        /// <summary>
        /// Does not call the base method, so Back never closes the workout. It only fades the
        /// overlay in, and does not start the auto-hide timer.
        /// </summary>
        public override void OnBackPressed()
        {
            Log.Trace("Workout", "Showing PauseResumeScreen from OnBackPressed");

            FadeShowPauseResumeScreen();
        }

        /// <summary>
        /// Does nothing in RoboRun mode. Otherwise the panel starts transparent and shifted down by
        /// its own height, then slides up and fades in over 200 ms.
        /// </summary>
        private void ShowSliderControls(object sender, EventArgs e)
        {
            if(MvvmCross.Platform.Mvx.TryResolve<ILocalSettings>(out var localSettings))
            {
                if(localSettings.IsRoboRunMode)
                {
                    return;
                }
            }
            
            phoneSliderControls.Alpha = 0f;
            phoneSliderControls.TranslationY = phoneSliderControls.Height;

            phoneSliderControls.Visibility = ViewStates.Visible;

            phoneSliderControls.Animate()?
                .SetDuration(200)?
                .TranslationY(0)?
                .Alpha(1)?
                .SetListener(null)?
                .Start();
        }

        /// <summary>
        /// Slides the panel down by its height and fades it out over 200 ms, then sets it to Gone
        /// at the end so it stops taking touches.
        /// </summary>
        private void HideSliderControls(object sender, EventArgs e)
        {
            phoneSliderControls?
                .Animate()?
                .SetDuration(200)?
                .TranslationY(phoneSliderControls.Height)?
                .Alpha(0)?.SetListener(null)?
                .WithEndAction(new AndroidRunnable(() =>
                {
                    phoneSliderControls.Visibility = ViewStates.Gone;
                }))?
                .Start();
        }

        /// <summary>
        /// Hides the system UI again each time the window regains focus.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            if(hasFocus)
            {
                RemoveAllSystemUi();
            }
        }

        private bool musicOverlayShowing;
        /// <summary>
        /// Bound one-way from the view model. A repeated value is ignored. Showing the music
        /// overlay closes the slider panel, and hiding it does nothing more.
        /// </summary>
        public bool MusicOverlayShowing
        {
            get { return musicOverlayShowing; }
            set
            {
                if(value == musicOverlayShowing)
                {
                    return;
                }
                
                musicOverlayShowing = value;
                if(value)
                {
                    HideSliderControls(this, EventArgs.Empty);
                }
            }
        }
        
        /// <summary>
        /// Java Runnable passed to WithEndAction that raises a managed event when the animation
        /// ends. The sender is the runnable and the view argument is always null.
        /// </summary>
        private class ViewAnimatorEndAction : Java.Lang.Object, Java.Lang.IRunnable
        {
            public event EventHandler<View> AnimationEnd;

            public void Run()
            {
                AnimationEnd?.Invoke(this, null);
            }
        }

        private Shire.Core.Music.FeedFm.AudioTrack currentAudioTrack;
        /// <summary>
        /// Bound one-way to the view model's AudioTrack. Two separate UI posts handle the two
        /// views. The notification is hidden on null; otherwise it is dismissed and shown again for
        /// the new track. The static widget is hidden on null; otherwise it fades out, takes the
        /// new track info and fades back in.
        /// </summary>
        public Shire.Core.Music.FeedFm.AudioTrack CurrentAudioTrack
        {
            get { return currentAudioTrack; }
            set
            {
                currentAudioTrack = value;

                SafeRunOnUiThread(() =>
                {
                    if(feedFmNotification == null)
                    {
                        return;
                    }

                    if(value == null)
                    {
                        feedFmNotification.Visibility = ViewStates.Gone;
                        return;
                    }
                    else
                    {
                        musicService?.DismissFeedFmNotification();
                        HandleAudioTrackChange();
                    }
                });

                SafeRunOnUiThread(() =>
                {
                    if(staticFeedFmWidget == null)
                    {
                        return;
                    }

                    if(value == null)
                    {
                        staticFeedFmWidget.Visibility = ViewStates.Gone;
                        return;
                    }

                    //fade out staticFeedFmWidget, change the track info, then fade it back in.
                    var fadeOutEnd = new ViewAnimatorEndAction();
                    fadeOutEnd.AnimationEnd += (s, e) =>
                    {
                        // The check reads the field, not the captured value. If tracks change
                        // quickly, the widget shows the latest one, and if the track was cleared
                        // in the meantime, nothing happens.
                        if (staticFeedFmWidget == null || currentAudioTrack == null)
                        {
                            return;
                        }

                        staticFeedFmWidget.SetTrackInfo(currentAudioTrack);

                        staticFeedFmWidget.Visibility = ViewStates.Visible;

                        staticFeedFmWidget.Animate()?
                                        .Alpha(1f)?
                                        .SetDuration(200)?
                                        .StartWithDisposal();
                    };

                    staticFeedFmWidget.Animate()?
                                      .Alpha(0f)?
                                      .SetDuration(200)?
                                      .WithEndAction(fadeOutEnd)?
                                      .StartWithDisposal();

                });
            }
        }
    }
}
