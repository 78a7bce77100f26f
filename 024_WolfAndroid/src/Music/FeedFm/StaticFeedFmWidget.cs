/*
 * Shows the Feed.fm music status on a workout screen as a fixed panel of text, logo and loading
 * spinner. What it shows depends on three inputs: the CurrentState that callers set, the media
 * settings flag that turns playback off, and the music service's live-workout phase. Every
 * constructor resolves the services from the MvvmCross container, and Init resolves them again;
 * each lookup is skipped once it has a value. UpdateUi turns these inputs into one of the SetUiFor
 * looks. It runs on each CurrentState change, on each live-workout phase change and on each
 * in-workout music toggle message, and Dispose ends both subscriptions.
 */
using System;
using System.Runtime;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;

using fenreVio.Extensions.Android;

using MvvmCross.Platform;

using Shire.Android.Controls;
using Shire.Core.Music.FeedFm;
using Shire.Core.ShireMvx;

using Wolf.Core.Media.Services;
using Wolf.Core.Music;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Resources;

using Color = Android.Graphics.Color;

using Log = Android.Util.Log;

namespace Wolf.Android.Music.FeedFm
{
  public class StaticFeedFmWidget : FeedFmWidget
  {
    /// <summary>
    /// Starts at Discovery, which shows the unavailable look during a workout until a caller sets
    /// another state.
    /// </summary>
    private MusicState currentState = MusicState.Discovery;

    AppCompatTextView informationBox;
    AppCompatTextView currentlyPlayingTextView;
    ImageView feedFmLogo;

    protected Shire.Android.Controls.CircularLoadingView loadingView;

    /// <summary>
    /// Token for the live-workout phase subscription made in Init, kept so a repeated Init can
    /// replace it and Dispose can end it.
    /// </summary>
    private IDisposable liveWorkoutMusicStateChangedSub;
    /// <summary>
    /// Token for the messenger subscription to in-workout music toggles, also ended in Dispose.
    /// </summary>
    private IDisposable feedFmToggledSub;

    protected IDeviceInformation DeviceInfo { get; private set; }
    protected IMediaSettings MediaSettings { get; private set; }
    protected IMusicService MusicService { get; private set; }

    public override MusicState CurrentState
    {
      get => currentState;
      set
      {
        // Equal values and any value set after disposal are dropped, so repeated assignments don't
        // redraw and a disposed view is never touched.
        if (isDisposed || currentState == value) return;
        currentState = value;
        UpdateUi();
      }
    }

    /// <summary>
    /// Checks run in priority order: a missing music service gives the unavailable look, then
    /// playback turned off in settings gives the off look, and only after that does the workout
    /// phase matter. For example, Paused during InWorkout shows the paused panel, but the same
    /// state during PreWorkout hides the widget.
    /// </summary>
    private void UpdateUi()
    {
      try
      {
        if (MusicService == null)
        {
          SetUiForUnavailable();
          return;
        }

        if (MediaSettings.HasDisabledFeedFmPlayback)
        {
          SetUiForOff();
          return;
        }

        if (MusicService.LiveWorkoutMusicState == LiveWorkoutMusicState.InWorkout)
        {
          switch (currentState)
          {
            case MusicState.Playing:
              SetUiForPlaying();
              break;

            case MusicState.Paused:
              SetUiForPaused();
              break;

            case MusicState.PremiumUserRequired:
              SetUiForDisabled();
              break;

            case MusicState.SimulcastPlayerRequired:
              if (MediaSettings == null) SetUiForUnavailable();
              else SetUiForLoading();
              break;

            case MusicState.Loading:
              SetUiForLoading();
              break;

            case MusicState.AwaitingUserChoice:
            case MusicState.NotAvailable:
              SetUiForOff();
              break;

            case MusicState.Discovery:
              SetUiForUnavailable();
              break;

            default:
              // A state value without a case throws here and lands in the catch below, so the
              // panel keeps whatever it showed before.
              throw new ArgumentOutOfRangeException();
          }
        }
        else
        {
          // Outside a workout, only PreWorkout and PostWorkout hide the widget; any other phase
          // leaves the current look unchanged.
          if (MusicService.LiveWorkoutMusicState == LiveWorkoutMusicState.PreWorkout ||
            MusicService.LiveWorkoutMusicState == LiveWorkoutMusicState.PostWorkout)
          {
            SetUiForOff();
          }
        }
      }
      catch (Exception e)
      {
        // Exceptions are logged and swallowed, so a failure during a subscription callback does
        // not leave UpdateUi.
        Log.Error("Audio", $"{e.GetType().Name} occurred in updating StaticFeedFmWidget UI from CurrentState.", e);
      }
    }

    /// <summary>
    /// Each SetUiFor method sets the visibility of the widget and of every child view, so the
    /// result doesn't depend on the previous look. Off uses Invisible, so the widget keeps its
    /// layout space, while the spinner is Gone.
    /// </summary>
    protected virtual void SetUiForOff()
    {
      Visibility = ViewStates.Invisible;

      currentlyPlayingTextView.Visibility = ViewStates.Invisible;
      informationBox.Visibility = ViewStates.Invisible;
      feedFmLogo.Visibility = ViewStates.Invisible;
      titleTextScrollView.Visibility = ViewStates.Invisible;
      artistAlbumScrollView.Visibility = ViewStates.Invisible;
      loadingView.Visibility = ViewStates.Gone;
    }

    /// <summary>
    /// Used for PremiumUserRequired; it sets the same texts as the unavailable look and is virtual
    /// so subclasses can change it.
    /// </summary>
    protected virtual void SetUiForDisabled()
    {
      Visibility = ViewStates.Visible;

      currentlyPlayingTextView.Visibility = ViewStates.Visible;
      currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_unavailable;
      informationBox.Text = AppStrings.feed_fm_unavailable_for_workout;
      informationBox.Visibility = ViewStates.Visible;
      feedFmLogo.Visibility = ViewStates.Visible;
      titleTextScrollView.Visibility = ViewStates.Invisible;
      artistAlbumScrollView.Visibility = ViewStates.Invisible;
      loadingView.Visibility = ViewStates.Gone;
    }
    
    /// <summary>
    /// Private, so subclasses can't change the look used for a missing service and for Discovery.
    /// </summary>
    private void SetUiForUnavailable()
    {
      Visibility = ViewStates.Visible;

      currentlyPlayingTextView.Visibility = ViewStates.Visible;
      currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_unavailable;
      informationBox.Text = AppStrings.feed_fm_unavailable_for_workout;
      informationBox.Visibility = ViewStates.Visible;
      feedFmLogo.Visibility = ViewStates.Visible;
      titleTextScrollView.Visibility = ViewStates.Invisible;
      artistAlbumScrollView.Visibility = ViewStates.Invisible;
      loadingView.Visibility = ViewStates.Gone;
    }

    protected virtual void SetUiForPaused()
    {
      Visibility = ViewStates.Visible;

      currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_paused;
      informationBox.Text = AppStrings.feed_fm_paused_description;
      informationBox.Visibility = ViewStates.Visible;
      feedFmLogo.Visibility = ViewStates.Visible;
      currentlyPlayingTextView.Visibility = ViewStates.Visible;
      titleTextScrollView.Visibility = ViewStates.Invisible;
      artistAlbumScrollView.Visibility = ViewStates.Invisible;
      loadingView.Visibility = ViewStates.Gone;
    }

    protected virtual void SetUiForPlaying()
    {
      Visibility = ViewStates.Visible;

      // The header reads IsTrainerSelectStation only when this runs, so a later change to it shows
      // only after the next Playing update.
      currentlyPlayingTextView.Text = IsTrainerSelectStation
        ? AppStrings.feed_fm_simulcast_playing_trainer_select_station
        : AppStrings.feed_fm_currently_playing;

      // Gone rather than Invisible, so the information box gives up its space while the title and
      // artist lines are shown.
      informationBox.Visibility = ViewStates.Gone;
      feedFmLogo.Visibility = ViewStates.Visible;
      currentlyPlayingTextView.Visibility = ViewStates.Visible;
      titleTextScrollView.Visibility = ViewStates.Visible;
      artistAlbumScrollView.Visibility = ViewStates.Visible;
      loadingView.Visibility = ViewStates.Gone;

      // The marquee is reset only when it isn't already running, so repeated Playing updates don't
      // restart a scroll in progress.
      if (!IsMarqueeAnimating) ResetAnimation();
    }

    protected virtual void SetUiForLoading()
    {
      Visibility = ViewStates.Visible;

      currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_loading;
      informationBox.Visibility = ViewStates.Invisible;
      feedFmLogo.Visibility = ViewStates.Visible;
      currentlyPlayingTextView.Visibility = ViewStates.Visible;
      titleTextScrollView.Visibility = ViewStates.Invisible;
      artistAlbumScrollView.Visibility = ViewStates.Invisible;
      // Loading is the only look that shows the spinner.
      loadingView.Visibility = ViewStates.Visible;
    }

    protected override int LayoutResId => Resource.Layout.widget_feed_fm;

    /// <summary>
    /// Every constructor resolves the services at once, so UpdateUi can check the settings and the
    /// music service even when CurrentState is set before Init.
    /// </summary>
    public StaticFeedFmWidget(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
      // This constructor is required for the native xamarin constructor chaining
      ResolveServices();
    }

    // Called for C#
    public StaticFeedFmWidget(Context context) : base(context)
    {
      ResolveServices();
    }

    // Called for C#
    public StaticFeedFmWidget(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      ResolveServices();
    }

    // Called for C#
    public StaticFeedFmWidget(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
    {
      ResolveServices();
    }

    protected override void Init(Context context, IAttributeSet attrs)
    {
      base.Init(context, attrs);

      // Runs again here; each step returns once its value is set, so this only retries lookups
      // that are still missing, which gives the subscription below a MusicService where one can be
      // resolved.
      ResolveServices();

      currentlyPlayingTextView = FindViewById<AppCompatTextView>(Resource.Id.widget_feedfm_title);
      if (currentlyPlayingTextView != null)
      {
        // The header starts with the playing text but stays hidden until UpdateUi picks a look.
        currentlyPlayingTextView.Text = AppStrings.feed_fm_currently_playing;
        currentlyPlayingTextView.Visibility = ViewStates.Invisible;
      }

      feedFmLogo = FindViewById<ImageView>(Resource.Id.widget_feedfm_logo);
      informationBox = FindViewById<AppCompatTextView>(Resource.Id.widget_feedfm_information);
      loadingView = FindViewById<Shire.Android.Controls.CircularLoadingView>(Resource.Id.feedfm_widget_loading_view);

      // use the headless bike theme color for textviews
      if (DeviceInfo?.UseHeadlessBikeTheme == true)
      {
        // The logo is tinted only under the headless bike theme; otherwise it keeps its own
        // colours and only the text views are recoloured.
        feedFmLogo?.SetColorFilter(context.GetColorCompat(Resource.Color.headless_green_dark));
        currentlyPlayingTextView?.SetTextColor(context.GetColorCompat(Resource.Color.headless_green_dark));
        titleTextView?.SetTextColor(context.GetColorCompat(Resource.Color.headless_green));
        artistAlbumTextView?.SetTextColor(context.GetColorCompat(Resource.Color.headless_green));
        informationBox?.SetTextColor(context.GetColorCompat(Resource.Color.headless_green));
      }
      else
      {
        currentlyPlayingTextView?.SetTextColor(context.GetColorCompat(Resource.Color.pricing_orange));
        titleTextView?.SetTextColor(context.GetColorCompat(Resource.Color.simulcast_starting_point_orange));
        artistAlbumTextView?.SetTextColor(context.GetColorCompat(Resource.Color.pricing_orange));
        informationBox?.SetTextColor(context.GetColorCompat(Resource.Color.simulcast_position_orange));
      }

      // Any earlier subscription is disposed first, so a second Init doesn't stack callbacks. If
      // MusicService or its observable is null, the field ends up null and phase changes are not
      // followed.
      liveWorkoutMusicStateChangedSub?.Dispose();
      liveWorkoutMusicStateChangedSub = MusicService?.LiveWorkoutMusicStateChanged?
        .Subscribe(_ => UpdateUi());
    }

    protected void ResolveServices()
    {
      SetUpMediaSettings();
      SetUpMusicService();
      SetUpDeviceInfoService();
      SetUpFeedFmMusicToggledSub();
    }

    private void SetUpMediaSettings()
    {
      // A failed lookup only logs and leaves the property null, so a later ResolveServices call
      // tries it again.
      if (MediaSettings != null) return;

      if (Mvx.TryResolve(out IMediaSettings mediaSettings))
      {
        MediaSettings = mediaSettings;
      }
      else
      {
        fenreVio.Logger.Log.Error("Audio", "Could not resolve IMediaSettings in SetUpMediaSettings", null);
      }
    }

    private void SetUpMusicService()
    {
      // A null MusicService makes UpdateUi show the unavailable look whatever the state.
      if (MusicService != null) return;

      if (Mvx.TryResolve(out IMusicService musicService))
      {
        MusicService = musicService;
      }
      else
      {
        fenreVio.Logger.Log.Error("Audio", "Could not resolve IMusicService in SetUpMusicService", null);
      }
    }

    private void SetUpDeviceInfoService()
    {
      if (DeviceInfo != null) return;

      if (Mvx.TryResolve(out IDeviceInformation deviceInfo))
      {
        DeviceInfo = deviceInfo;
      }
      else
      {
        fenreVio.Logger.Log.Error("Audio", "Could not resolve IDeviceInformation in SetUpDeviceInfoService", null);
      }
    }

    private void SetUpFeedFmMusicToggledSub()
    {
      // The guard keeps the repeated ResolveServices calls down to one subscription; the token is
      // stored because disposing it in Dispose ends the subscription.
      if (feedFmToggledSub != null) return;

      var messenger = Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>();
      feedFmToggledSub = messenger.Subscribe<InWorkoutMusicControlsViewModel.InWorkoutFeedFmMusicToggledMessage>(_ => UpdateUi());
    }

    protected override void Dispose(bool disposing)
    {
      // Skips repeated disposal. The subscriptions end before base.Dispose, so no callback reaches
      // UpdateUi on a torn-down view.
      if (isDisposed) return;

      loadingView?.Dispose();
      loadingView = null;

      liveWorkoutMusicStateChangedSub?.Dispose();
      liveWorkoutMusicStateChangedSub = null;

      feedFmToggledSub?.Dispose();
      feedFmToggledSub = null;

      // Dropping the services releases the references the view held from the container.
      MediaSettings = null;
      MusicService = null;
      DeviceInfo = null;
      
      base.Dispose(disposing);
    }
  }
}
