/*
 * Base activity for full-screen landscape video screens backed by a BaseVideoViewModel. SetupView
 * finds the player view, loading view and skip button. It then attaches the view model's combined
 * audio/video player, either right away or once VideoPlayerReady emits one. It also pauses the
 * view model when the app goes to the background. Whenever the combined player swaps its
 * underlying ExoPlayer, AttachNewPlayer rebinds the PlayerView on the UI thread. AddBaseBindings
 * needs SetupView to have run first because it binds to skipButton, and CleanUp releases every
 * view and subscription.
 */
using System;
using System.Reactive.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Upstream;
using Com.Google.Android.Exoplayer2.UI;

using fenreVio.Video;
using fenreVio.Video.Android;

using MvvmCross.Binding.BindingContext;

using Shire.Android.Controls;

using Wolf.Android.Bindings;
using Wolf.Android.Controls;
using Wolf.Android.Util;
using Wolf.Core.ViewModels;
using Wolf.Core.Resources;

using Pelrenia.Core.Util;
using Shire.Core.Util.Extensions;
using static Shire.Android.Controls.MvxBindingHelpers;

using static Android.Widget.ImageView;

namespace Wolf.Android.Views
{
    public abstract class BaseVideoView<TViewModel> : BaseActivity<TViewModel> where TViewModel : BaseVideoViewModel
    {
        #region Variables

        protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

        private IBackgroundHandler backgroundHandler = null;

        /// <summary>
        /// Subscription to the combined player's WhenVideoPlayerChanged stream. It is assigned
        /// through a ref parameter in SetupAvPlayer and disposed in CleanUp.
        /// </summary>
        private IDisposable playerSub = null;

        private View loadingView = null;
        private PlayerView exoView = null;
        private TypefaceButton skipButton = null;

        #region Subscriptions

        private IDisposable onBackgrounded;
        private IDisposable onVideoPlayerReady;

        #endregion

        // Whether to show loading indicator and skip button
        private bool _showSkipButton = false;
        private bool _showLoadingView = false;

        #endregion

        #region Properties

        // Layout
        protected override int LayoutResId => Resource.Layout.fragment_video;

        protected override ScreenOrientation PhoneOrientation => ScreenOrientation.SensorLandscape;

        protected virtual bool LoopVideo => false;

        public bool ShowSkipButton
        {
            get => _showSkipButton;
            set
            {
                // Only a real change does any work. The view update is posted to the UI thread, so
                // the binding can set this from any thread; visibility switches at once while the
                // alpha animates over the view model's duration.
                if (_showSkipButton != value)
                {
                    _showSkipButton = value;

                    RunOnUiThread(() =>
                    {
                        skipButton.Visibility = _showSkipButton ? ViewStates.Visible : ViewStates.Invisible;
                        skipButton?
                            .Animate()?
                            .Alpha(_showSkipButton ? 1.0f : 0.0f)?
                            .SetDuration(ViewModel.SkipButtonShownAnimationDuration);
                    });
                }
            }
        }
        public bool ShowLoadingView
        {
            get => _showLoadingView;
            set
            {
                // Unlike ShowSkipButton, this writes to the view directly, so it must be set on
                // the UI thread and after SetupView has assigned loadingView.
                if (_showLoadingView == value) return;
                _showLoadingView = value;

                loadingView.Visibility = _showLoadingView ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        #endregion

        protected override void SetupView()
        {
            base.SetupView();

            exoView = FindViewById<PlayerView>(Resource.Id.videoView);
            loadingView = FindViewById<View>(Resource.Id.loadingView);
            // Loading is shown from the start until the ShouldShowLoading binding turns it off.
            ShowLoadingView = true;

            // subscribe to player events
            if (ViewModel.VideoPlayer is CombinedAudioVideoPlayer avPlayer)
                SetupAvPlayer(avPlayer);
            else
            {
                onVideoPlayerReady?.Dispose();
                // One-shot subscription that disposes itself on the first emission, so later
                // emissions never set the player up twice. A ready player that is not a
                // CombinedAudioVideoPlayer is ignored.
                onVideoPlayerReady = ViewModel.VideoPlayerReady.Subscribe(player =>
                {
                    onVideoPlayerReady?.Dispose();
                    onVideoPlayerReady = null;

                    if (player is CombinedAudioVideoPlayer readyPlayer)
                        SetupAvPlayer(readyPlayer);
                });
            }

            skipButton = FindViewById<TypefaceButton>(Resource.Id.bSkipButton);
            skipButton.Text = AppStrings.onboarding_skip_video.ToUpper();

            // Null when the Application is not a MainApplication; then no background subscription
            // is made.
            backgroundHandler = (Application as MainApplication)?.BackgroundHandler;

            onBackgrounded?.Dispose();
            onBackgrounded = backgroundHandler?.WhenAppEnteredBackground
                ?.SubscribeWithErrorLogging(_ => AppBackgrounded());
        }

        private void SetupAvPlayer(CombinedAudioVideoPlayer avPlayer)
        {
            // The cast throws if the inner player is not a SimpleExoPlayer. RepeatMode.One replays
            // the current video when LoopVideo is true.
            var videoPlayer = (SimpleExoPlayer)avPlayer.VideoPlayer;
            videoPlayer.RepeatMode = LoopVideo ? RepeatMode.One : RepeatMode.Off;

            // Passes the current VideoPlayer together with AttachNewPlayer, so the PlayerView is
            // bound to the present player as well as to later replacements.
            avPlayer.WhenVideoPlayerChanged
                .SubscribeAndInvoke(avPlayer.VideoPlayer, AttachNewPlayer, ref playerSub);
        }

        #region Bindings

        protected void AddBaseBindings<TView>(MvxFluentBindingDescriptionSet<TView, TViewModel> bindingSet)
            where TView : BaseVideoView<TViewModel>
        {
            bindingSet.Bind(this)
                .For(v => v.ShowSkipButton)
                .To(vm => vm.ShowSkipButton);

            bindingSet.Bind(this)
                .For(v => v.ShowLoadingView)
                .To(vm => vm.ShouldShowLoading);

            // skipButton is null until SetupView has run, so this binding depends on that order.
            bindingSet.Bind(skipButton)
                .For(skipButton.ClickEvent())
                .To(vm => vm.SkipButtonPress);
        }

        #endregion

        /// <summary>
        /// Backgrounding pauses through the view model; OnResume below restarts it.
        /// </summary>
        private void AppBackgrounded() => ViewModel?.OnPause();

        /// <summary>
        /// The back press is swallowed; leaving early goes through the skip button's
        /// SkipButtonPress command.
        /// </summary>
        public override void OnBackPressed()
        {
            // do nothing, user can't go back while the video is playing
        }

        private void AttachNewPlayer(SimpleExoPlayer player) 
            => RunOnUiThread(() =>
            {
                // exoView is null after CleanUp, so a player change that arrives late is dropped.
                if (exoView is null) return;
                exoView.Player = player;
            });

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel.OnResume();
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            // Each field is nulled after disposal, so a repeated CleanUp or a late callback finds
            // null instead of a disposed object.
            playerSub?.Dispose();
            playerSub = null;

            exoView?.Dispose();
            exoView = null;
            loadingView?.Dispose();
            loadingView = null;
            skipButton?.Dispose();
            skipButton = null;
            backgroundHandler = null;
            onBackgrounded?.Dispose();
            onBackgrounded = null;
            onVideoPlayerReady?.Dispose();
            onVideoPlayerReady = null;
        }
    }
}
