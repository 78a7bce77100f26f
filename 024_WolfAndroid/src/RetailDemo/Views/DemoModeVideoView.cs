/*
 * Abstract activity bases for the demo-mode screens, both of which keep the screen awake.
 * DemoModeVideoView connects an ExoPlayer PlayerView to the view model's video player and shows a
 * loading overlay while ShowLoadingView is true. It also feeds a volume slider into the view
 * model's VideoVolume. Subclasses supply the slider touch handlers and BindViews, which receives
 * the looked-up controls at the end of SetupView. CleanUp disposes the views and the player
 * subscription, then sets isDisposed. Late player callbacks and DeleteLoadingView check that flag.
 */
using System;
using Android.Content.PM;
using Android.Views;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.UI;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using MvvmCross.FieldBinding;
using Shire.Android.Controls;
using Pelrenia.Core.Util;
using Shire.Core.Util.Extensions;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Converters;
using Wolf.Android.Views;
using Wolf.Core.Resources;
using Wolf.Core.RetailDemo.ViewModels;

namespace Wolf.Android.RetailDemo.Views
{
    public abstract class DemoModeVideoView<TViewModel> : DemoModeViewBase<TViewModel> 
        where TViewModel : DemoModeVideoViewModel
    {
        /// <summary>
        /// Set at the end of CleanUp; AttachNewPlayer and DeleteLoadingView return early once it is
        /// true.
        /// </summary>
        private bool isDisposed;
        private View loadingView;
        private PlayerView exoView;
        private CircularLoadingView loadingSpinner;
        private Button skipButton;
        /// <summary>
        /// Subscription to player changes, held so that CleanUpViews can dispose it.
        /// </summary>
        private IDisposable playerSub;
        private VolumeSeekBar volumeSeekBar;
        private RelativeLayout screen;
        private bool _showLoadingView;

        protected abstract void VideoVolumeSeekBarOnStartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e);
        protected abstract void VideoVolumeSeekBarOnStopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs stopTrackingTouchEventArgs);
        protected abstract void BindViews(DemoModeVideoView<TViewModel> view, Button skipButton, Button volumeButton, VolumeSeekBar volumeSeekBar, View volumeGradient, RelativeLayout screen);

        protected override bool KeepScreenOn => true;
        
        protected override BaseActivity.StatusTextColorOptions StatusTextColor => BaseActivity.StatusTextColorOptions.White;

        protected override int LayoutResId => Resource.Layout.activity_demo_mode_video;

        /// <summary>
        /// Hiding the overlay also disposes it, so once it has been hidden, setting this back to
        /// true finds no loadingView and changes nothing.
        /// </summary>
        public bool ShowLoadingView
        {
            get => _showLoadingView;
            set
            {
                if (_showLoadingView == value)
                {
                    return;
                }

                _showLoadingView = value;
                ToggleLoadingViewVisible(_showLoadingView);
            }
        }

        protected override void SetupView()
        {
            base.SetupView();

            exoView = FindViewById<PlayerView>(Resource.Id.ExoView);
            // Fit mode scales the video to fit inside the view and keeps its aspect ratio.
            exoView.ResizeMode = AspectRatioFrameLayout.ResizeModeFit;
            
            loadingView = FindViewById<View>(Resource.Id.loading_view);
            loadingSpinner = FindViewById<CircularLoadingView>(Resource.Id.loadingSpinner);

            // A player is attached to the PlayerView only when the view model's player is a
            // CombinedAudioVideoPlayer; for any other type the PlayerView gets none.
            var combinedPlayer = ViewModel.VideoPlayer as fenreVio.Video.Android.CombinedAudioVideoPlayer;
            if (combinedPlayer != null)
            {
                // Repeat is off, so the video plays once instead of looping.
                combinedPlayer.VideoPlayer.RepeatMode = RepeatMode.Off;

                // The subscription is written to playerSub through the ref parameter so that
                // CleanUp can dispose it; each new player goes to AttachNewPlayer.
                combinedPlayer.WhenVideoPlayerChanged.SubscribeAndInvoke(combinedPlayer.VideoPlayer, AttachNewPlayer, ref playerSub);
            }

            skipButton = FindViewById<Button>(Resource.Id.skip_button);
            skipButton.Text = AppStrings.strength_mirror_demo_mode_video_skip;

            var volumeButton = FindViewById<Button>(Resource.Id.volume_button);
            volumeButton.Text = AppStrings.strength_mirror_demo_mode_video_volume;

            volumeSeekBar = FindViewById<VolumeSeekBar>(Resource.Id.device_volume_seek_bar);
            var volumeGradient = FindViewById<View>(Resource.Id.gradient);

            // Each handler is removed before it is added, so a second SetupView call does not
            // attach it twice.
            volumeSeekBar.SeekBar.StartTrackingTouch -= VideoVolumeSeekBarOnStartTrackingTouch;
            volumeSeekBar.SeekBar.StartTrackingTouch += VideoVolumeSeekBarOnStartTrackingTouch;

            volumeSeekBar.SeekBar.StopTrackingTouch -= VideoVolumeSeekBarOnStopTrackingTouch;
            volumeSeekBar.SeekBar.StopTrackingTouch += VideoVolumeSeekBarOnStopTrackingTouch;

            volumeSeekBar.SeekBar.ProgressChanged -= SeekBar_ProgressChanged;
            volumeSeekBar.SeekBar.ProgressChanged += SeekBar_ProgressChanged;

            screen = FindViewById<RelativeLayout>(Resource.Id.screen);

            // BindViews runs last so that the subclass receives controls that are already looked
            // up and wired.
            BindViews(this, skipButton, volumeButton, volumeSeekBar, volumeGradient, screen);
        }

        /// <summary>
        /// The slider progress is treated as a percentage and stored in VideoVolume as 0..1; for
        /// example, 50 becomes 0.5f.
        /// </summary>
        protected void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            var progress = e.Progress;
            
            if (ViewModel.IsAndroidBuiltIn())
            {
                // On built-in Android devices the fraction is remapped by MapVolume. The slider is
                // then moved to the mapped value without animation, so its thumb shows the volume
                // actually used.
                progress = Wolf.Core.Services.WorkoutContainer.SystemVolumeHelper.MapVolume(progress / 100f);

                volumeSeekBar.SeekBar.SetProgress(progress, false);
            }

            ViewModel.VideoVolume.Value = progress / 100f;
        }

        public override void OnBackPressed()
        {
            //noop
        }

        /// <summary>
        /// The player can change off the UI thread, so the assignment is posted with RunOnUiThread.
        /// The null check inside the post covers CleanUp running before the post executes.
        /// </summary>
        private void AttachNewPlayer(SimpleExoPlayer player)
        {
            if (isDisposed)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                if (exoView == null)
                {
                    return;
                }

                exoView.Player = player;
            });
        }

        private void ToggleLoadingViewVisible(bool visible)
        {
            if (loadingView == null)
            {
                return;
            }

            loadingView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;

            // Hiding disposes the overlay views for good instead of keeping them around.
            if (!visible)
            {
                DeleteLoadingView();
            }
        }

        private void DeleteLoadingView()
        {
            // After disposal CleanUpViews has already released these views, so this call is
            // skipped.
            if (isDisposed)
            {
                return;
            }

            loadingSpinner?.Dispose();
            loadingSpinner = null;

            loadingView?.Dispose();
            loadingView = null;
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            CleanUpViews();
            // isDisposed is set only after CleanUpViews, because DeleteLoadingView inside it would
            // otherwise return without disposing anything.
            isDisposed = true;
        }

        private void CleanUpViews()
        {
            DeleteLoadingView();
            
            exoView?.Dispose();
            exoView = null;
            
            skipButton?.Dispose();
            skipButton = null;

            playerSub?.Dispose();
            playerSub = null;
            
            volumeSeekBar?.Dispose();
            volumeSeekBar = null;

            screen?.Dispose();
            screen = null;
        }
    }

    /// <summary>
    /// Base for demo-mode activities that keeps the screen on.
    /// </summary>
    public abstract class DemoModeViewBase<TViewModel> : BaseActivity<TViewModel> 
        where TViewModel : DemoModeViewModelBase
    {
        protected override bool KeepScreenOn => true;

        protected override void OnResume()
        {
            base.OnResume();
            // The keep-screen-on window flag is added again on every resume.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
        }
    }
}
