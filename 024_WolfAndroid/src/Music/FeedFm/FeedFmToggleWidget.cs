/*
 * Shows a switch for turning Feed.fm music on or off during a workout, or replaces it with a title
 * and a short message when the switch can't be used. Init inflates a phone or tablet layout,
 * resolves the music service and media settings, and subscribes to live-workout music state
 * changes and to in-workout toggle messages. Both of those events, and every set of CurrentState,
 * lead to UpdateUi. UpdateUi reads the live-workout state and the saved playback setting, then
 * calls one SetUi helper, which only changes the visibility and text of the inflated views.
 * Dispose marks the widget so that later CurrentState sets are ignored, and it ends both
 * subscriptions.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Shire.Core.Music.FeedFm;
using Shire.Core.ShireMvx;
using Wolf.Android.Music;
using Wolf.Core.Media.Services;
using Wolf.Core.Music;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Resources;

namespace Wolf.Android.Music.FeedFm
{
    public class FeedFmToggleWidget : ConstraintLayout
    {
        /// <summary>
        /// Dispose sets this before anything else, and the CurrentState setter checks it so that no
        /// view work runs on a disposed widget.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Starts at Default, which UpdateUi maps to SetUiForOff, so the first update of a widget
        /// whose state was never set makes it invisible.
        /// </summary>
        private MusicState currentState = MusicState.Default;
        private AppCompatTextView infoTitle;
        private AppCompatTextView infoDescription;
        private IMusicService musicService;
        private IMediaSettings mediaSettings;
        private IDisposable liveWorkoutMusicStateChangedSub;
        /// <summary>
        /// Messenger subscription token. It is kept in a field because the MvvmCross messenger
        /// holds subscriptions weakly by default, and without the field the handler could be
        /// collected.
        /// </summary>
        private IDisposable feedFmToggledSub;

        private bool _checked;

        public FeedFmToggleWidget(
            Context context) :
            base(context)
        {
            Init(context);
        }

        public FeedFmToggleWidget(
            Context context,
            IAttributeSet attrs) :
            base(context, attrs)
        {
            Init(context);
        }

        public FeedFmToggleWidget(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public SwitchCompat FeedFmToggle { get; private set; }

        public MusicState CurrentState
        {
            get => currentState;
            // Storing the value and refreshing happen together, so the view always reflects the
            // last state set before Dispose.
            set
            {
                if (isDisposed)
                {
                    return;
                }
                currentState = value;
                UpdateUi();
            }
        }

        /// <summary>
        /// Chooses the UI from two inputs: the service's live-workout music state and the user's
        /// playback setting. currentState is consulted only in the first branch.
        /// </summary>
        private void UpdateUi()
        {
            // The local music state drives the UI only when no live-workout music is active or the
            // user has turned Feed.fm playback off.
            if (this.musicService.LiveWorkoutMusicState == LiveWorkoutMusicState.Disabled ||
                this.mediaSettings.HasDisabledFeedFmPlayback)
            {
                try
                {
                    switch (this.currentState)
                    {
                        case MusicState.PlayingAvailable:
                        case MusicState.StationsQueued:
                        {
                                this.SetUiToggleAvailable();
                                break;
                            }
                        // In gets the same layout as the playing and queued states, so the switch
                        // stays visible.
                        case MusicState.In:
                        {
                                this.SetUiToggleAvailable();
                                break;
                            }
                        case MusicState.Disabled:
                        {
                                this.SetUiForDisabled();
                                break;
                            }
                        case MusicState.Off:
                        case MusicState.Default:
                        {
                            this.SetUiForOff();
                            break;
                        }
                        default:
                        {
                            // Any state not listed ends up in the catch below and is only logged,
                            // so the views keep whatever they last showed.
                            throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Audio", ex.GetType().Name + " occurred in updating FeedFmToggleWidget UI from CurrentState.", ex);
                }
            }
            else
            {
                // Any other live-workout state leaves the views exactly as they were.
                if (this.musicService.LiveWorkoutMusicState == LiveWorkoutMusicState.TssStartingSoon)
                {
                    this.SetUiForTssStartingSoon();
                }
                else if (this.musicService.LiveWorkoutMusicState == LiveWorkoutMusicState.StationChangerStartingSoon)
                {
                    this.SetUiForStationChangerStartingSoon();
                }
            }
        }

        /// <summary>
        /// For example, isTablet false selects alt_in_workout_fm_toggle_widget.
        /// </summary>
        private int Layout(bool isTablet) => !isTablet
            ? Resource.Layout.alt_in_workout_fm_toggle_widget
            : Resource.Layout.alt_in_workout_fm_toggle_widget_tablet;

        private void SetUiForOff()
        {
            // Invisible rather than Gone, so the widget keeps its space in the parent layout.
            Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// The switch is hidden and the title and the "unavailable for workout" text appear in its
        /// place.
        /// </summary>
        private void SetUiForDisabled()
        {
            Visibility = ViewStates.Visible;
            FeedFmToggle.Visibility = ViewStates.Gone;

            infoTitle.Text = AppStrings.feed_fm.ToUpperInvariant();
            infoTitle.Visibility = ViewStates.Visible;
            infoDescription.Text = AppStrings.feed_fm_unavailable_for_workout;
            infoDescription.Visibility = ViewStates.Visible;
        }

        private void SetUiToggleAvailable()
        {
            Visibility = ViewStates.Visible;
            FeedFmToggle.Visibility = ViewStates.Visible;

            infoTitle.Visibility = ViewStates.Gone;
            infoDescription.Visibility = ViewStates.Gone;
        }

        private void SetUiForTssStartingSoon()
        {
            Visibility = ViewStates.Visible;
            FeedFmToggle.Visibility = ViewStates.Gone;

            infoTitle.Text = AppStrings.feed_fm.ToUpperInvariant();
            infoTitle.Visibility = ViewStates.Visible;
            infoDescription.Text = AppStrings.feed_fm_trainer_select_station_starting_soon;
            infoDescription.Visibility = ViewStates.Visible;
        }

        private void SetUiForStationChangerStartingSoon()
        {
            Visibility = ViewStates.Visible;
            FeedFmToggle.Visibility = ViewStates.Gone;
            infoTitle.Text = AppStrings.feed_fm.ToUpperInvariant();
            infoTitle.Visibility = ViewStates.Visible;
            infoDescription.Text = AppStrings.feed_fm_non_tss_live_workout_starting_soon;
            infoDescription.Visibility = ViewStates.Visible;
        }

        private void Init(Context context)
        {
            // true is used only when no IDeviceInformation is registered. If resolution succeeds
            // but returns null, the ?? turns the result into false, which selects the phone
            // layout.
            var isTablet = true;
            if (Mvx.TryResolve(out IDeviceInformation deviceInformation))
            {
                isTablet = deviceInformation?.IsTablet ?? false;
            }
            // attachToRoot is true, so the inflated children are added to this widget and the
            // returned view is this widget itself.
            var view = LayoutInflater.From(context).Inflate(this.Layout(isTablet), this, true);

            // So cornerRadius from the drawable in the background of this widget is respected
            ClipToOutline = true;

            FeedFmToggle = view.FindViewById<SwitchCompat>(Resource.Id.feed_fm_toggle);
            FeedFmToggle.Text = AppStrings.feed_fm.ToUpperInvariant();

            this.infoTitle = view.FindViewById<AppCompatTextView>(Resource.Id.info_title_tv);
            this.infoDescription = view.FindViewById<AppCompatTextView>(Resource.Id.info_description_tv);

            this.musicService = Mvx.Resolve<IMusicService>();
            this.mediaSettings = Mvx.Resolve<IMediaSettings>();

            // Ends any earlier subscription before replacing it, so UpdateUi is never wired twice
            // to the same service event.
            this.liveWorkoutMusicStateChangedSub?.Dispose();
            this.liveWorkoutMusicStateChangedSub =
                this.musicService.LiveWorkoutMusicStateChanged.Subscribe(_ => UpdateUi());

            var mvxMessenger = Mvx.Resolve<IMvxMessenger>();
            this.feedFmToggledSub = mvxMessenger.Subscribe<InWorkoutMusicControlsViewModel.InWorkoutFeedFmMusicToggledMessage>(_ => UpdateUi());
        }

        /// <summary>
        /// isDisposed is set even on the finalizer path, which stops CurrentState sets. The
        /// subscriptions are disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            isDisposed = true;
            if (disposing)
            {
                this.liveWorkoutMusicStateChangedSub?.Dispose();
                this.liveWorkoutMusicStateChangedSub = null;

                this.feedFmToggledSub?.Dispose();
                this.feedFmToggledSub = null;
            }

            base.Dispose(disposing);
        }
    }
}
