/*
 * Drives the tablet in-workout Android activity: view-model bindings set its properties, and the
 * setters show or hide the pause, resume/quit and music overlays, drop the HUD, move pause-overlay
 * controls and update the feed.fm music widget. Most setters store a backing field first and then
 * apply the change on the UI thread, so the closure reads the latest stored value. The
 * pause/resume screen is inflated on first use. Music visibility has two inputs, the
 * FeedMusicState setter and the music service's live-workout state stream subscribed in
 * OnViewModelSet, and both end in UpdateFeedMusicStateUi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.Button;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Android.Controls.WebViews;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Util;
using Wolf.Android.Adapters;
using Wolf.Android.Controls;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Music.FeedFm;
using Wolf.Android.Music.Views.Notifications;
using Wolf.Android.Views.InWorkout.Hud;
using Wolf.Android.Views.InWorkout.Tablet.Notifications;
using Wolf.Core.Hollywood;
using Wolf.Core.Music;
using Wolf.Core.Resources;
using Wolf.Core.Services.Leaderboard;
using Wolf.Core.Util;
using Shire.Core.Util.Extensions;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Wolf.Core.WebView;
using View = Android.Views.View;
using Fragment = AndroidX.Fragment.App.Fragment;
using Timer = System.Timers.Timer;
using MusicState = Shire.Core.Music.FeedFm.MusicState;
using CoreOverlayType = Wolf.Core.Util.OverlayType;

namespace Wolf.Android.Views.InWorkout
{
	[Activity(ConfigurationChanges = ConfigChanges.Touchscreen | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden |
	                                 ConfigChanges.Navigation | ConfigChanges.Orientation | ConfigChanges.ScreenLayout |
	                                 ConfigChanges.UiMode | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize |
	                                 ConfigChanges.Density | ConfigChanges.FontScale,
		LaunchMode = LaunchMode.SingleTop, Theme = "@style/InWorkout.Light")]
	[PlatformAttribute(PlatformAttribute.FormFactorType.Tablet, typeof(InWorkoutViewModel))]
	public partial class InWorkoutView : BaseActivity<InWorkoutViewModel>,
		ViewTreeObserver.IOnGlobalLayoutListener
	{
		#region Constants
		private const float SliderFadeAlpha = 0.56f;
		private const float SliderShowAlpha = 0.8f;
		public const int AnimationDurationMS = 200;
		private const int AddLeaderviewRetryDelay = 250;
		private const int NotificationDismissHeight = 400;
		private const int NotificationDismissWidth = 308;
		private const int ClosedCaptionUnavailablePadding = 30;
		private const float MinimumWidthForLargeNotifications = 1600f;
		private const int TabletSmallestWidth600 = 600;
		#endregion

		#region Fields

		private string oldConfig;
		private bool feedFmWidgetSetupCompleted;
		private bool hasBeenAdded;
		private bool hudIsDown;
		private bool forceRecreate;
		private bool isShowingNotification;

		private MvxFluentBindingDescriptionSet<InWorkoutView, InWorkoutViewModel> bindingSet;
		private FrameLayout fabContainer;
		private InWorkoutFabView navigationView;
		private FrameLayout leaderBoardContainer;
		private ShireWebView leaderboardWebView;
		private FrameLayout.LayoutParams leaderboardLayoutParams;
		private LeaderboardWebViewDelegate leaderboardWebViewDelegate;
		private FrameLayout constantWattsContainer;
		private InWorkoutConstantWattsView constantWattsView;
		protected override int LayoutResId => Resource.Layout.in_workout_view;
		private FrameLayout videoContainer;
		private InWorkoutHeaderView headerView;
		private LinearLayout entireHeaderView;
		private ConstraintLayout inWorkoutRoot;
		private InWorkoutViewSwipeHelper swipeHelper;
		private WorkoutSliderView leftSlider;
		private WorkoutSliderView rightSlider;
		private ViewStub leftSliderStub;
		private ViewStub rightSliderStub;

		private WidgetSwipeInterceptingContainer widgetSwipeContainer;
		private BaseNotificationPresenter<CoachingNotificationViewModel, CoachingNotificationsPresenterModel, CoachingMessageNotificationData>
			coachingNotificationPresenter;

		public WidgetManager widgetManager;

		private LeaderboardWidgetAnimator leaderboardWidgetAnimator;
		private LeaderboardWidgetAnimator constantWattsAnimator;
		private NotificationContainerWidgetAnimator notificationAnimator;

		private WidgetAnimator leftSliderAnimator;
		private WidgetAnimator rightSliderAnimator;
		private WidgetAnimator headerAnimator;
		private WidgetAnimator fabAnimator;
		private WidgetAnimator hrZonesAnimator;
		private WidgetAnimator hrTargetAnimator;
		private ConstraintLayout closedCaptionConstraintLayout;
		private FrameLayout hrTargetContainer;
		private FrameLayout hrMyZonesContainer;
		private FrameLayout closedCaptionsContainer;
		private ClosedCaptionsView closedCaptionsView;
		private SwitchCompat smartAdjustToggle;
		private SwitchCompat activePulseToggle;
		private TextView trainingModeToggleAdditionalText;
		private SwitchCompat closedCaptionToggle;

		private View bluetoothAccessoryButton;
		private ViewStub uploadingLogContainerStub;
		private CircularLoadingView uploadingLoadingAnimation;
		private FenrevioTextView uploadingText;
		private FrameLayout uploadingLogContainer;
		private CircularLoadingView tryingToReconnectAnimation;

		private View pauseResumeScreen;
		private ViewStub pauseResumeScreenStub;
		private View lockScreen;
		private FrameLayout feedFmNotification;
		private FeedFmNotificationPresenter feedFmNotificationPresenter;
		private FenrevioTextView goToCooldownButton;
		private MaterialButton goToLockScreenButton;
		private FenrevioTextView closedCaptionsToggleText;
		private TextView resumeMovementTextView;
		private TextView resumeQuitWorkoutEndsInLabel;
		private TextView pauseTimeoutRemainingLabel;
		private ImageView cooldownArrow;
		private InWorkoutCircleActionButton pauseButton;
		private InWorkoutCircleActionButton clubEndButton;
		private InWorkoutCircleActionButton finishButton;
		private InWorkoutCircleActionButton resumeButton;
		private ConstraintLayout pauseContainer;
		private InWorkoutNavigationItem pauseOverlayLeftNavItem;
		private InWorkoutNavigationItem pauseOverlayRightNavItem;
		private LinearLayout pauseOverlayNavItems;
		private InWorkoutNavigationItem pauseOverlayFullScreenNavItem;
		private InWorkoutNavigationItem pauseOverlayCCNavItem;
		private InWorkoutNavigationItem pauseOverlaySmartAdjustItem;
		private ConstraintLayout resumeQuitButtonsContainer;
		private VolumeSeekBar volumeSeekBar;

		private ImageView backgroundImageView;

		private CardView widgetBadge;
		private FenrevioTextView widgetBadgeBoldText;
		private FenrevioTextView widgetBadgeLightText;
		private BasicImageView widgetBadgeIcon;
		private BasicImageView activePulseOnIcon;
		private BasicImageView hrBadgeIconOnly;

		private global::Android.Util.DisplayMetrics displayMetrics;

		private ComponentName platformServiceComponentName;
		private ILeaderboardAnalyticTracker leaderboardAnalytics;

		private AndroidX.ViewPager.Widget.ViewPager viewPager;

		//Fragments
		private Fragment activeFragment;
		private Fragment videoFragment;
		private Fragment debugActivePulseFragment;
		private Fragment leaderboardFragment;
		private ViewStub followWorkoutButtonContainerStub;
		private ConstraintLayout followWorkoutButtonContainer;
		private LinearLayout followWorkoutButton;
		private FenrevioTextView followWorkoutButtonText;
		private LinearLayout followWorkoutButtonHitbox;
		private MaterialButton audioSettingsButton;
		private FeedFmWidget pauseFeedFmWidget;
		private ViewStub reconnectPopupStub;
		private TryingToReconnect reconnectPopup;

		private List<MvxViewPagerFragmentAdapter.FragmentInfo> fragmentInfos;
		private WebviewHolder webviewHolder;
		private IDisposable headerPageChanged;
		private IDisposable hudSwipedOpen;
		private IDisposable hudSwipedOpenAnalytics;
		private IDisposable viewPagerReadySub;
		private IDisposable videoCleanupSub;
		private IDisposable leftSliderTouchedSub;
		private IDisposable rightSliderTouchedSub;
		private IDisposable whenPlayStartedSub;
		private IDisposable fullscreenSub;
		private IDisposable liveWorkoutMusicStateChangedSub;
		private List<IHudView> HudFragments;

		/// <summary>
		/// One-shot timers that start disabled: with AutoReset false, each start raises Elapsed
		/// once, after 6 s here and 10 s for the slider timer. System.Timers raises Elapsed on a
		/// thread-pool thread, so any view work in a handler must be marshalled to the UI thread.
		/// </summary>
		private Timer pauseScreenTimer = new Timer(6000) {AutoReset = false, Enabled = false};
		private Timer sliderActivityTimer = new Timer(10000) {AutoReset = false, Enabled = false};
		private readonly Queue<Action> lazyViewInflationQueue = new Queue<Action>();
		/// <summary>
		/// Starts as an empty list, and the Pages setter only clears it or replaces it with
		/// value.ToList(), so the setter never stores null here.
		/// </summary>
		private IList<Type> _pages = new List<Type>();

		private IOverlayNotifier overlayNotifier;
		private IMusicService musicService;

		private IList<InWorkoutHeaderHudType> _hudScreenTypes;
		private bool fabHasBeenInflated;
		private bool _isFabVisible;
		private bool _headerViewContainerVisible;
		private AudioTrack currentAudioTrack;
		private bool _manualControlOverrideEnabled;
		private bool _hudVisible;
		private bool _resumeQuitScreenShown;
		private bool _pauseScreenShown;
		private bool musicOverlayShowing;
		private FrameLayout debugActivePulseView;
		private bool _debugPulseMoreInfoVisible;
		private bool _reconnectPopupVisibility;
		private bool _isInFullScreenMode;

		private bool _shouldCleanupLeaderboard;
		private WidgetType _activeHRwidget;
		/// <summary>
		/// Starting at Error means a first assignment of Error is treated as unchanged by the
		/// FeedMusicState setter, so no toast is shown for it.
		/// </summary>
		private MusicState feedMusicState = MusicState.Error;

		private bool _uploadingLogsAndCleaningWorkout;
		private CancellationTokenSource followWorkoutAnimCts;
		private bool _followWorkoutButtonVisible;
		private bool _isHRWidgetVisible;
		private HRBadgeState _HRBadgeState;

		private CancellationTokenSource animationActivePulseBadCts;

		private VolumeType _pauseOverlayVolumeSliderType;

		private bool isDisposed;
		#endregion

		#region Properties
		protected override bool KeepScreenOn => true;
		protected override bool HideStatusBar => true;
		protected override ScreenOrientation PhoneOrientation => ScreenOrientation.SensorLandscape;
		protected override bool IsLandscapeInPortrait => false;

		/// <summary>
		/// Negated sum of the slider width and the vertical margin, truncated before negation:
		/// 300.5 + 16.25 = 316.75 becomes 316 and then -316.
		/// </summary>
		public int hrWidgetTranslationX
		{
			get
			{
				return -1 * (int)(Resources.GetDimension(Resource.Dimension.hudSliderWidth) +
				                  Resources.GetDimension(Resource.Dimension.activity_vertical_margin));
			}
		}

		/// <summary>
		/// Positive offset built from the leaderboard translation dimension plus the vertical
		/// margin, with the sum truncated to whole pixels.
		/// </summary>
		private int leaderboardTranslationX
		{
			get
			{
				return (int)(Resources.GetDimension(Resource.Dimension.slidingLeaderboardWidgetTranslationX) +
				             Resources.GetDimension(Resource.Dimension.activity_vertical_margin));
			}
		}

		/// <summary>
		/// Same pattern as leaderboardTranslationX, using the native leaderboard translation
		/// dimension.
		/// </summary>
		private int leaderboardNativeTranslationX
		{
			get
			{
				return (int)(Resources.GetDimension(Resource.Dimension.slidingLeaderboardNativeWidgetTranslationX) +
				             Resources.GetDimension(Resource.Dimension.activity_vertical_margin));
			}
		}

		/// <summary>
		/// Same pattern, using the constant-watts translation dimension.
		/// </summary>
		private int constantWattsTranslationX
		{
			get
			{
				return (int)(Resources.GetDimension(Resource.Dimension.slidingConstantWattsWidgetTranslationX) +
				             Resources.GetDimension(Resource.Dimension.activity_vertical_margin));
			}
		}

		public IList<InWorkoutHeaderHudType> HudScreenTypes
		{
			get => _hudScreenTypes;
			// The previous ready subscription is disposed first, so only the latest list can
			// trigger SetupHudPages. A null or empty list only disposes it, because null?.Count >
			// 0 is false. A non-empty list needs headerView to be set already.
			set
			{
				_hudScreenTypes = value;
				viewPagerReadySub?.Dispose();
				if (_hudScreenTypes?.Count > 0)
				{
					headerView.WhenViewPagerReady.SubscribeOrInvoke(headerView.ViewPager, x =>
					{
						SetupHudPages();
					}, ref viewPagerReadySub);
				}
			}
		}

		public IList<Type> Pages
		{
			get => _pages;
			set
			{
				// Null clears the stored pages but still reaches RecreatePages, even when the list
				// was already empty.
				if (value == null)
				{
					_pages.Clear();
				}

				else
				{
					// SequenceEqual compares element by element in order, so [A, B] after [A, B]
					// returns without recreating pages, while [B, A] does recreate them.
					if (_pages != null
					    && value.SequenceEqual(_pages))
					{
						return;
					}

					// Only the first type is checked: a list whose first page is the streaming
					// video view model clears the pages instead of storing them, and an empty
					// non-null list is stored as an empty page list.
					if (value.FirstOrDefault() != typeof(InWorkoutStreamingVideoViewModel))
					{
						_pages = value.ToList();
					}

					else
					{
						_pages?.Clear();
					}
				}

				// Reached for null, for a stored list and for a cleared list; only the
				// equal-sequence case returns earlier.
				RecreatePages();
			}
		}

		public bool IsFabVisible
		{
			get
			{
				return _isFabVisible;
			}

			set
			{
				// Setting false only stores the flag and hides nothing here; setting true builds
				// the FAB on the UI thread while fabHasBeenInflated is false.
				_isFabVisible = value;
				if (value && !fabHasBeenInflated) RunOnUiThread(SetupFab);
			}
		}

		public bool ShouldSetCaptionAnchorToBluetooth
		{
			set
			{
				// Cloning copies the container's current constraints, so only the toggle's
				// vertical anchors change before ApplyTo writes the set back. pauseContainer,
				// closedCaptionToggle, bluetoothAccessoryButton and activePulseToggle must all be
				// non-null when this runs.
				var set = new ConstraintSet();
				set.Clone(pauseContainer);

				//clear so that setting it multiple times in a row doesn't cause errors
				set.Clear(closedCaptionToggle.Id, ConstraintSet.Bottom);
				set.Clear(closedCaptionToggle.Id, ConstraintSet.Top);

				//then create anchors depending on which accessory is connected
				if (value && !ShouldUseSmallerTabletLayout())
				{
					// Move _closedCaptionToggle to align with _bluetoothAccessoryButton
					set.Connect(closedCaptionToggle.Id, ConstraintSet.Top,
						bluetoothAccessoryButton.Id, ConstraintSet.Top);
					// Top-to-top and bottom-to-bottom together centre the toggle vertically on the
					// accessory button.
					set.Connect(closedCaptionToggle.Id, ConstraintSet.Bottom,
						bluetoothAccessoryButton.Id, ConstraintSet.Bottom);
				}
				else
				{
					// Move _closedCaptionToggle above _activePulseToggle
					set.Connect(closedCaptionToggle.Id, ConstraintSet.Bottom,
						activePulseToggle.Id, ConstraintSet.Top, DpToPx(12f));
				}

				set.ApplyTo(pauseContainer);
			}
		}

		public bool ToggleLeftNavVisibilityAndConstraintsOnStrengthMirror
		{
			set
			{
				// Both nav items lose their start and end anchors first, so every call rebuilds
				// the horizontal layout from a clean state whatever the previous value was.
				var leftNavButtonSet = new ConstraintSet();
				leftNavButtonSet.Clone(pauseContainer);

				//Clear constraints
				leftNavButtonSet.Clear(pauseOverlayRightNavItem.Id, ConstraintSet.Start);
				leftNavButtonSet.Clear(pauseOverlayRightNavItem.Id,
					ConstraintSet.End);
				leftNavButtonSet.Clear(pauseOverlayLeftNavItem.Id, ConstraintSet.Start);
				leftNavButtonSet.Clear(pauseOverlayLeftNavItem.Id,
					ConstraintSet.End);

				//then recreate constraints depending on toggled state
				if (value)
				{
					// True lays both items out as a spread-inside chain between the pause button's
					// edges, with the left item placed before the right one.
					leftNavButtonSet.Connect(pauseOverlayLeftNavItem.Id, ConstraintSet.Start,
						pauseButton.Id,
						ConstraintSet.Start);
					leftNavButtonSet.Connect(pauseOverlayLeftNavItem.Id,
						ConstraintSet.End,
						pauseOverlayRightNavItem.Id, ConstraintSet.Start);
					leftNavButtonSet.Connect(pauseOverlayRightNavItem.Id, ConstraintSet.Start,
						pauseOverlayLeftNavItem.Id,
						ConstraintSet.End);
					leftNavButtonSet.Connect(pauseOverlayRightNavItem.Id,
						ConstraintSet.End,
						pauseButton.Id, ConstraintSet.End);
					leftNavButtonSet.CreateHorizontalChain(pauseButton.Id, ConstraintSet.Left,
						pauseButton.Id,
						ConstraintSet.Right, new[]
						{
							pauseOverlayLeftNavItem.NavigationButton.Id,
							pauseOverlayRightNavItem.NavigationButton.Id
						},
						null, ConstraintSet.ChainSpreadInside);
				}
				else
				{
					// False anchors the right item to both container edges, which centres it
					// horizontally once the left item is gone.
					leftNavButtonSet.Connect(pauseOverlayRightNavItem.Id, ConstraintSet.Start,
						pauseContainer.Id,
						ConstraintSet.Start);
					leftNavButtonSet.Connect(pauseOverlayRightNavItem.Id,
						ConstraintSet.End,
						pauseContainer.Id,
						ConstraintSet.End);
				}

				leftNavButtonSet.ApplyTo(pauseContainer);
				// Visibility changes after the constraints are applied, so the left item is hidden
				// only when the right item no longer depends on it.
				pauseOverlayLeftNavItem.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		public bool HeaderViewContainerVisible
		{
			get
			{
				return _headerViewContainerVisible;
			}

			set
			{
				// Stored before posting, so if several sets arrive quickly, each posted action
				// applies the latest value. A header view not yet found is skipped silently.
				_headerViewContainerVisible = value;
				RunOnUiThread(() =>
				{
					if (entireHeaderView != null)
					{
						entireHeaderView.Visibility = _headerViewContainerVisible ? ViewStates.Visible : ViewStates.Gone;
					}
				});
			}
		}

		public AudioTrack CurrentAudioTrack
		{
			get { return currentAudioTrack; }
			set
			{
				// An equal value returns early, so the touch setup and the UI work below run only
				// when the track actually changes.
				if (currentAudioTrack == value)
				{
					return;
				}
				currentAudioTrack = value;
				// Touch events are set up on the first non-null track while
				// feedFmWidgetSetupCompleted is false; null tracks never trigger it.
				if (!feedFmWidgetSetupCompleted && currentAudioTrack != null)
				{
					SetupFeedFmStaticWidgetTouchEvents();
				}

				RunOnUiThread(() =>
				{
					if (feedFmNotification == null)
					{
						return;
					}

					// Without a track, the notification is hidden and both sliders return to the
					// plain tablet bottom margin.
					if (currentAudioTrack == null)
					{
						feedFmNotification.Visibility = ViewStates.Gone;
						AdjustSlidersForSevenInch(false, leftSlider);
						AdjustSlidersForSevenInch(false, rightSlider);
					}
					else
					{
						pauseFeedFmWidget?.SetTrackInfo(currentAudioTrack);
						// Dismissing first means HandleAudioTrackChange, which shows the
						// notification again only when feed.fm is enabled in settings, starts from
						// a hidden notification.
						musicService?.DismissFeedFmNotification();
						HandleAudioTrackChange();
					}
				});
			}
		}

		public MusicState FeedMusicState
		{
			get => feedMusicState;
			set
			{
				if (feedMusicState == value)
					return;

				feedMusicState = value;

				// Only the state-specific side effects happen here; Pending does nothing in the
				// switch but still reaches the overlay update below.
				switch (feedMusicState)
				{
					case MusicState.PlayingForTheFirstTime:
						HandleAudioTrackChange();
						break;
					case MusicState.Heroed:
					case MusicState.NotHeroed:
					case MusicState.HeroUpdated:
						musicService?.DismissFeedFmNotification();
						break;
					case MusicState.Error:
						musicService?.DismissFeedFmNotification();
						RunOnUiThread(() =>
						{
							Toast.MakeText(this, AppStrings.feed_fm_temp_unavailable, ToastLength.Long)?.Show();
						});
						pauseFeedFmWidget.CurrentState = MusicState.Error;
						break;
					case MusicState.Pending:
						break;
				}

				// Before the pause/resume screen is inflated, neither the timer reset nor the
				// widget visibility update runs.
				if (pauseResumeScreen == null)
				{
					return;
				}

				ResetPauseOverlayTimer();
				RunOnUiThread(UpdateFeedMusicStateUi);
			}
		}

		void UpdateFeedMusicStateUi()
		{
			if (isDisposed || pauseFeedFmWidget == null)
				return;
			
			try
			{
				// Gone is the fallback for any live-workout state not listed. Invisible keeps the
				// widget's layout space while hiding it, and Gone removes the space.
				var viewState = ViewStates.Gone;

				// Example: live state Normal with feed state Heroed gives Visible; Preempted gives
				// Invisible whatever the feed state is.
				switch (musicService.LiveWorkoutMusicState)
				{
					case LiveWorkoutMusicState.Unknown:
					case LiveWorkoutMusicState.Preempted:
						viewState = ViewStates.Invisible;
						break;
					case LiveWorkoutMusicState.Normal:
						switch (feedMusicState)
						{
							case MusicState.Heroed:
							case MusicState.NotHeroed:
							case MusicState.HeroUpdated:
							case MusicState.PlayingForTheFirstTime:
								viewState = ViewStates.Visible;
								break;
							case MusicState.Unknown:
							case MusicState.Error:
							case MusicState.NetworkConnectionRequired:
							case MusicState.Pending:
								viewState = ViewStates.Invisible;
								break;
							default:
								// Any music state not listed throws here; only
								// Java exceptions are caught below, so this managed exception is
								// not caught by this handler.
								throw new ArgumentOutOfRangeException();
						}

						break;
					default:
						break;
				}

				// The chosen visibility is applied only after both switches complete, so a state
				// that throws leaves the widget unchanged.
				pauseFeedFmWidget.Visibility = viewState;
			}
			catch (Java.Lang.Exception ex)
			{
				Log.Error("Audio", $"{ex.GetType().Name} occurred in {nameof(UpdateFeedMusicStateUi)}.", ex);
			}
		}

		/// <summary>
		/// Uses the feed.fm bottom margin when the music widget is showing and the plain tablet
		/// margin otherwise.
		/// </summary>
		void AdjustSlidersForSevenInch(bool feedFmShowing, WorkoutSliderView slider)
		{
			if (slider == null)
				return;

			var dimen = feedFmShowing
				? Resources.GetDimensionPixelSize(Resource.Dimension.feed_fm_tablet_widget_bottom_margin)
				: Resources.GetDimensionPixelSize(Resource.Dimension.tablet_widget_bottom_margin);

			// The cast needs the slider's layout params to be margin params; any other type throws
			// here.
			var tabletMargins = (ViewGroup.MarginLayoutParams) slider.LayoutParameters;

			// Skipping an unchanged margin avoids a needless layout pass on every track update.
			if (tabletMargins.BottomMargin == dimen)
				return;

			tabletMargins.BottomMargin = dimen;
			// The params are reassigned and a layout requested so the new margin takes effect on
			// screen.
			slider.LayoutParameters = tabletMargins;
			slider.RequestLayout();
		}

		public bool ManualControlOverrideEnabled
		{
			get => _manualControlOverrideEnabled;
			set
			{
				_manualControlOverrideEnabled = value;
				// Only enabling shows the buffering toast; setting false just clears the flag.
				if (value)
				{
					var currentActivity = this;
					currentActivity.RunOnUiThread(() =>
						Toast.MakeText(currentActivity, AppStrings.buffering_video_mid_workout_manual_override,
							ToastLength.Long).Show());
				}
			}
		}

		public IHudView HudView { get; set; }
		public bool AnimateHud
		{
			get => _hudVisible;
			// Both branches are gated by hudIsDown, not by _hudVisible. When the request already
			// matches the HUD position, nothing is animated and _hudVisible is left as it was.
			set
			{
				//Only drop down if not already down
				if (value && !hudIsDown)
				{
					//animate hud and make sure the correct hud is visible
					SetCurrentHud(true);
					swipeHelper.Open(true);
					_hudVisible = true;
				}

				//Only drop up if already down
				else if (!value && hudIsDown)
				{
					swipeHelper.Close(true);
					_hudVisible = false;
				}
			}
		}

		public bool ResumeQuitScreenShown
		{
			get => _resumeQuitScreenShown;
			set
			{
				// Repeated equal values return early, so inflation and UI posting happen only on a
				// real change.
				if (value == _resumeQuitScreenShown)
					return;

				Log.Trace("Workout", $"Setting {nameof(ResumeQuitScreenShown)} to {value}.");

				_resumeQuitScreenShown = value;

				if (pauseResumeScreen == null)
				{
					// Inflation runs before posting because the posted action dereferences
					// pauseResumeScreen, pauseContainer and resumeQuitButtonsContainer.
					InflatePauseResumeScreen();
				}

				SafeRunOnUiThread(() =>
				{
					pauseResumeScreen.Visibility = _resumeQuitScreenShown ? ViewStates.Visible : ViewStates.Gone;
					pauseContainer.Visibility = !_resumeQuitScreenShown ? ViewStates.Visible : ViewStates.Gone;

					if (_resumeQuitScreenShown && PauseScreenShown)
					{
						// The backing field is cleared directly instead of going through
						// PauseScreenShown, so that setter's swipe toggle, overlay timer and
						// volume commit do not run; only the overlay notifier is told.
						_pauseScreenShown = false;
						overlayNotifier?.SetIsShowing(CoreOverlayType.Pause, false);
					}

					resumeQuitButtonsContainer.Visibility = _resumeQuitScreenShown ? ViewStates.Visible : ViewStates.Gone;
					// Elements come back only when neither the resume/quit screen nor the pause
					// screen is left showing.
					if (!_resumeQuitScreenShown && !_pauseScreenShown)
					{
						feedFmNotification.Visibility = ViewStates.Visible;
						ShowElementsForOverlay(OverlayType.Pause);
					}
				});
			}
		}

		public bool PauseScreenShown
		{
			get => _pauseScreenShown;
			set
			{
				if (value == _pauseScreenShown)
					return;

				// Swiping is toggled before the flag is stored; it is blocked while paused and
				// re-enabled when unpaused, subject to ToggleHudSwiping's own guard.
				ToggleHudSwiping(value);

				Log.Trace("Workout", $"Setting {nameof(PauseScreenShown)} to {value}.");

				_pauseScreenShown = value;

				// The view model refreshes toggle visibility on every real change, before the
				// pause screen exists or is shown.
				ViewModel.UpdateActivePulseToggleVisibility();
				ViewModel.UpdateSmartAdjustToggleVisibility();
				
				if (pauseResumeScreen == null)
				{
					InflatePauseResumeScreen();
				}

				// The notifier is resolved lazily and at most once it succeeds; if resolution
				// fails, the null-conditional call below is skipped.
				if (overlayNotifier == null)
				{
					Mvx.TryResolve(out overlayNotifier);
				}
				overlayNotifier?.SetIsShowing(CoreOverlayType.Pause, value);

				try
				{
					SafeRunOnUiThread(() =>
					{
						pauseResumeScreen.Visibility = _pauseScreenShown ? ViewStates.Visible : ViewStates.Gone;
						pauseContainer.Visibility = _pauseScreenShown ? ViewStates.Visible : ViewStates.Gone;
						resumeQuitButtonsContainer.Visibility = !_pauseScreenShown ? ViewStates.Visible : ViewStates.Gone;
						feedFmNotification.Visibility = !_pauseScreenShown ? ViewStates.Visible : ViewStates.Gone;
						// Showing resets the auto-hide timer, hides the overlaid elements and
						// syncs the volume slider, then returns, so the volume commit below runs
						// only when the pause screen closes.
						if (_pauseScreenShown)
						{
							ResetPauseOverlayTimer();
							HideElementsForOverlay(OverlayType.Pause);
							UpdatePauseOverlayVolumeSlider();
							pauseFeedFmWidget?.ResetAnimation();
							return;
						}
						else if (!ViewModel.VolumeScreenCurrentlyUp)
						{
							ShowElementsForOverlay(OverlayType.Pause);
						}

						// When the pauseContainer is closed the volume settings is saved again, because we don't want to save the volume setting
						// when the volume screen is closed via the X button, we save the setting here instead
						ViewModel?.CommitVolumeChange?.Execute(null);
					});
				}
				catch (ObjectDisposedException) // We only dispose of the activity when its about to die, so this is a non issue.
				{
					//Don't worry about setting the PauseScreenShown = false;, because we should never see this exception anyway
					// (because it is caused by a failed SafeRunOnUiThread, and the view is only disposed at the end of the workout)
				}
			}
		}

		private void ToggleHudSwiping(bool value)
		{
			if (swipeHelper == null)
				return;
			
			// Returns when HUD dropdown is disabled and the HUD is not down; for example, dropdown
			// disabled with the HUD up leaves both swipe flags unchanged.
			if (!ViewModel.HudDropDownEnabled && !ViewModel.HudIsDown.Value)
				return;
			
			//don't allow swiping of the hud when the pause screen is shown
			swipeHelper.SwipingEnabled = !value;
			swipeHelper.PageSwipingEnabled = !value;
		}

		public bool MusicOverlayShowing
		{
			get => musicOverlayShowing;
			set
			{
				// Read before the early return, so entireHeaderView must be non-null whenever this
				// setter runs.
				bool headerViewIsNowVisible =
					entireHeaderView.Visibility == ViewStates.Visible;

				// An unchanged false value still restores the overlaid elements if the header is
				// hidden, which brings back a header hidden by another path.
				if (value == musicOverlayShowing)
				{
					if (!headerViewIsNowVisible && !value)
						ShowElementsForOverlay(OverlayType.Music);
					return;
				}

				musicOverlayShowing = value;

				if (value)
					HideElementsForOverlay(OverlayType.Music);
				else
					ShowElementsForOverlay(OverlayType.Music);
			}
		}

		public bool DebugPulseMoreInfoVisible
		{
			get => _debugPulseMoreInfoVisible;
			set
			{
				if (value == _debugPulseMoreInfoVisible)
					return;
				_debugPulseMoreInfoVisible = value;
				SafeRunOnUiThread(() =>
				{
					// The debug view is built lazily on the UI thread the first time it is shown.
					if (value && debugActivePulseView == null)
					{
						SetupDebugActivePulseView();
					}

					debugActivePulseView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
				});
			}
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Used by the Xamarin runtime to wrap an existing Java instance from its JNI handle.
		/// </summary>
		public InWorkoutView(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		/// <summary>
		/// Parameterless constructor used when Android creates the activity.
		/// </summary>
		public InWorkoutView()
		{
		}
		#endregion

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			
			if (ViewModel == null)
				return;
			
			// If the service cannot be resolved, musicService stays null and the null-conditional
			// music calls elsewhere are skipped.
			if (Mvx.TryResolve<IMusicService>(out musicService))
			{
				// The old subscription is disposed before resubscribing, so repeated view-model
				// sets leave one handler on the live-workout music stream.
				liveWorkoutMusicStateChangedSub?.Dispose();
				liveWorkoutMusicStateChangedSub =
					musicService.LiveWorkoutMusicStateChanged.Subscribe(_ => UpdateFeedMusicStateUi());
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Runs after the base creation step with the current configuration; a null Resources
			// passes null.
			AdjustFontScale(Resources?.Configuration);
		}

		void HandleAudioTrackChange()
		{
			// A null view model counts as disabled through ?? false, so no notification is shown
			// before binding.
			var liveRideFeedFmDisabled = !(ViewModel?.IsFeedFmEnabledInSettings ?? false);

			if (liveRideFeedFmDisabled)
				return;

			if (CurrentAudioTrack != null)
			{
				musicService?.ShowFeedFmNotification();
			}
		}
		
		/// <summary>
		/// Sum of two pixel sizes; for example, a 120 px header and an 8 px bottom margin give 128.
		/// </summary>
		private int HeaderHeight => Resources.GetDimensionPixelSize(Resource.Dimension.inworkout_header_height) +
		                            Resources.GetDimensionPixelSize(Resource.Dimension.header_margin_bottom);
	}
}
