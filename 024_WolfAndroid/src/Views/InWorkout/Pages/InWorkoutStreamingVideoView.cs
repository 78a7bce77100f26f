/*
 * Streaming video page that shows an ExoPlayer view with a loading overlay, a buffer status text
 * and a debug overlay. OnViewCreated finds the views, then binds them to the view model. Its order
 * matters, because the bindings target those fields. One subscription attaches each new ExoPlayer
 * from the combined player to the player view. A two-second timer refreshes the debug text. Both
 * subscriptions are released in OnDetach and CleanUp. All view updates from other threads go
 * through Activity.RunOnUiThread.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.UI;
using fenreVio.Android.Formatters;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Core.Events;
using Shire.Core.Models.Classes;
using Shire.Core.Models.Programs;
using Shire.Core.Util.Extensions;
using Wolf.Android.Common.Infrastructure;
using Wolf.Android.Controls.Infrastructure.Video;
using Wolf.Android.Views.InWorkout.HUD;
using fenreVio.Android.Video;
using Wolf.Android.Infrastructure.InWorkout.HUD;
using Wolf.Core.ViewModels.InWorkout.HUD.Video;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Shire.Android.Util.Logic;
using Wolf.Core.Services;
using fenreVio.Api.Brightcove;
using Android.Support.Constraints;

namespace Wolf.Android.Views.InWorkout.Pages
{
    [global::Android.Runtime.Register("wolf.android.views.inworkout.pages.InWorkoutStreamingVideoView")]
    public class InWorkoutStreamingVideoView : BaseInWorkoutPageView<InWorkoutStreamingVideoViewModel>
    {
        /// <summary>
        /// Tablets inflate a separate layout. The same IsTablet flag, read from the view model,
        /// decides whether the click handler is attached.
        /// </summary>
        protected override int LayoutId => IsTablet ? Resource.Layout.in_workout_streaming_video_page_view_tablet : Resource.Layout.in_workout_streaming_video_page_view;
        private const double WidescreenAspectRatio = 16d / 9d;

        private ConstraintLayout loadingContainer;
        private SimpleExoPlayerView exoView;
        private FenrevioTextView bufferStatusTextView;
        private FenrevioTextView bufferInstructionsTextView;
        private FenrevioTextView debugTextView;

        private CombinedAudioVideoPlayer avPlayer;

        /// <summary>
        /// Tracks changes of the underlying video player. Disposed in OnDetach and CleanUp.
        /// </summary>
        private IDisposable playerSub;
        /// <summary>
        /// Timer subscription for the debug overlay, released together with playerSub.
        /// </summary>
        private IDisposable playerStateSub;

        private ILocalSettings localSettings;

        private string _lowBufferVideoStatus;
        protected string LowBufferVideoStatus
        {
            get { return _lowBufferVideoStatus; }
            set
            {
                _lowBufferVideoStatus = avPlayer?.videoPlaybackListener?.GetVideoString();
                Log.Trace("Video", $"### LowBufferVideoStatus: {value}", null);
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // The base call runs first so the base class can set up the fragment before this page
            // binds to it.
            base.OnViewCreated(view, savedInstanceState);

            exoView = view.FindViewById<SimpleExoPlayerView>(Resource.Id.player_view);
            loadingContainer = view.FindViewById<ConstraintLayout>(Resource.Id.loading_container);

            bufferStatusTextView = view.FindViewById<FenrevioTextView>(Resource.Id.tv_buffer_status);
            bufferInstructionsTextView = view.FindViewById<FenrevioTextView>(Resource.Id.tv_buffer_instructions);
            debugTextView = view.FindViewById<FenrevioTextView>(Resource.Id.tv_debug);

            // Set once rather than bound, so later changes to VideoBufferingDescription do not
            // reach the screen.
            bufferInstructionsTextView.Text = ViewModel?.VideoBufferingDescription;

            SetBindings();

            // Observable.Interval ticks on a background scheduler, first after two seconds and
            // then every two seconds. UpdateVideoDebugOverlay therefore has to switch to the UI
            // thread.
            playerStateSub = Observable.Interval(TimeSpan.FromSeconds(2)).Subscribe(UpdateVideoDebugOverlay);

            // ILocalSettings is optional. If it does not resolve, localSettings stays null and the
            // quality part of the debug text is empty.
            if (Mvx.TryResolve<ILocalSettings>(out var lS))
            {
                localSettings = lS;
            }
        }

        private void SetBindings()
        {
            // With no view model, avPlayer stays null and no bindings or player subscription are
            // set up.
            if (ViewModel == null) return;

            avPlayer = ViewModel.VideoPlayer as CombinedAudioVideoPlayer;
            // Hands over the current VideoPlayer together with AttachNewPlayer, and stores the
            // subscription in playerSub so it can be disposed later.
            avPlayer.WhenVideoPlayerChanged.SubscribeAndInvoke(avPlayer.VideoPlayer, AttachNewPlayer, ref playerSub);

            var set = this.CreateBindingSet<InWorkoutStreamingVideoView, InWorkoutStreamingVideoViewModel>();
            
            set.Bind(loadingContainer).For(x => x.Visibility).To(vm => vm.ShouldShowLoading).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(false));
            set.Bind(debugTextView).For(x => x.Visibility).To(vm => vm.ShouldShowDebugOverlay).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(false));
            set.Bind(bufferStatusTextView).For(x => x.Text).To(vm => vm.VideoBufferText);
            set.Apply();
        }

        /// <summary>
        /// The tick count is unused. The text is built on the timer thread, and each missing part
        /// (listener, settings, extra data) becomes an empty segment through the null-conditionals.
        /// </summary>
        private void UpdateVideoDebugOverlay(long s)
        {
            var str = $"{avPlayer?.videoPlaybackListener?.GetVideoString()}\nWolf settings video quality: {localSettings?.VideoQuality}{ViewModel?.DebugStringAdditionalData}";
            Activity?.RunOnUiThread(() =>
            {
                debugTextView.Text = str;
            });
        }

        public override void OnPause()
        {
            base.OnPause();
            // Mirrors OnResume so that the handler is attached at most once per resume/pause
            // cycle.
            if (!ViewModel.IsTablet) View.Click -= OnClick;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (!ViewModel.IsTablet) View.Click += OnClick;
        }

        /// <summary>
        /// Disposes both subscriptions but leaves the fields set. CleanUp is the one that nulls
        /// them.
        /// </summary>
        public override void OnDetach()
        {
            base.OnDetach();
            playerSub?.Dispose();
            playerStateSub?.Dispose();
        }

        /// <summary>
        /// Uses Gone, so a hidden loading container takes no layout space. Runs on the UI thread
        /// because callers may be on background threads.
        /// </summary>
        private void UpdateLoadScreen(bool visible)
        {
            Activity?.RunOnUiThread(() => loadingContainer.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
        }

        /// <summary>
        /// Called with each new player and may arrive off the UI thread. It does nothing if the
        /// player view was never found or is gone.
        /// </summary>
        public void AttachNewPlayer(SimpleExoPlayer player)
        {
            Activity?.RunOnUiThread(() =>
            {
                if (exoView == null) return;
                exoView.Player = player;
            });
        }

        protected override void CleanUp()
        {
            // Each field is nulled after disposal, so a repeated CleanUp skips what was already
            // released.
            if (playerSub != null)
            {
                playerSub.Dispose();
                playerSub = null;
            }

            if (playerStateSub != null)
            {
                playerStateSub.Dispose();
                playerStateSub = null;
            }
        }
    }
}
