/*
 * A dialog with a title, a message, a play/pause button for a sample sound and a volume slider; it
 * plays the looping sample through a MediaPlayer that it owns. Bindings push the view model's
 * SampleAudioPath and SamplePlaying into AudioPath and PlayingSampleAudio. Each new path rebuilds
 * the player, and each change of play state starts or pauses it. The slider's position follows
 * VolumeStep, and every progress change is reported back through VolumeSliderChangedTo. The player
 * is stopped and released on dismiss; if it cannot be built, the button and slider are disabled
 * and the error is logged.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Converters;
using Wolf.Android.Views;
using Wolf.Core.RetailDemo.ViewModels;

namespace Wolf.Android.DemoMode.RetailDemoMode2.Views
{
    public class RetailDemoModeScreensaverVolumeControlDialogView : BaseDialogFragment<RetailDemoModeScreensaverVolumeControlDialogViewModel>
    {
        private View sampleButtonView;
        private AppCompatTextView sampleButtonTextView;
        private BasicImageView sampleButtonImageView;
        private FenrevioTextView titleView;
        private FenrevioTextView descriptionView;
        private MediaPlayer mediaPlayer;
        /// <summary>
        /// Backing field for PlayingSampleAudio, so a repeated value from the binding can be
        /// detected and ignored.
        /// </summary>
        private bool _playingSampleAudio;
        private string _audioPath;
        private VolumeSeekBar volumeSeekBar;

        protected override int LayoutId => Resource.Layout.dialog_screensaver_volume_control;

        public bool PlayingSampleAudio
        {
            get => _playingSampleAudio;
            set
            {
                // Skipping an unchanged value avoids a second Start or Pause call on the player
                // for the same state.
                if (_playingSampleAudio == value)
                {
                    return;
                }

                _playingSampleAudio = value;

                UpdateSampleAudioState();
            }
        }

        public string AudioPath
        {
            get => _audioPath;
            set
            {
                // Every new path builds a fresh MediaPlayer; the one held before is released
                // when it is replaced.
                _audioPath = value;
                PrepareMediaPlayer();
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            var width = Resources.GetDimensionPixelSize(Resource.Dimension.dialog_screensaver_volume_control_width);
            Dialog.Window?.SetLayout(width, ViewGroup.LayoutParams.WrapContent);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            titleView = view.FindViewById<FenrevioTextView>(Resource.Id.title);
            descriptionView = view.FindViewById<FenrevioTextView>(Resource.Id.message);
            sampleButtonView = view.FindViewById<View>(Resource.Id.demo_mode_sample_audio_button_wrapper);
            sampleButtonTextView = view.FindViewById<AppCompatTextView>(Resource.Id.demo_mode_sample_audio_button_text);
            sampleButtonImageView = view.FindViewById<BasicImageView>(Resource.Id.demo_mode_sample_audio_button_image);
            volumeSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.demo_mode_sample_volume_seek_bar);
            if (volumeSeekBar != null)
            {
                // Removing the handler before adding it keeps it attached only once, even if this
                // runs again for the same slider.
                volumeSeekBar.SeekBar.ProgressChanged -= SeekBar_ProgressChanged;
                volumeSeekBar.SeekBar.ProgressChanged += SeekBar_ProgressChanged;
            }
            // The slider's range becomes 0..MaxVolumeStep, the same step units as the VolumeStep
            // binding and VolumeSliderChangedTo.
            volumeSeekBar.SeekBar.Max = ViewModel.MaxVolumeStep;

            // Bindings are set up after every view is looked up, because SetBindings reads the
            // fields assigned above.
            SetBindings(view);
        }

        protected void SetBindings(View view)
        {
            var set = this.CreateBindingSet<RetailDemoModeScreensaverVolumeControlDialogView, RetailDemoModeScreensaverVolumeControlDialogViewModel>();

            set.Bind(titleView).For(v => v.Text).To(vm => vm.TitleText);
            set.Bind(descriptionView).For(v => v.Text).To(vm => vm.MessageText);

            set.Bind(sampleButtonTextView).For(v => v.Text).To(vm => vm.SampleButtonText);
            // SamplePlaying picks between the pause drawable and the play drawable for the button
            // icon.
            set.Bind(sampleButtonImageView).For(v => v.ResourceId).To(vm => vm.SamplePlaying).WithConversion(new BoolToIntConverter(Resource.Drawable.asset_icon_pause, Resource.Drawable.ic_demo_mode_sample_button_play));
            // The icon is drawn at 1.75 times its size while SamplePlaying is true and at normal
            // size otherwise; ScaleY below does the same.
            set.Bind(sampleButtonImageView).For(v => v.ScaleX).To(vm => vm.SamplePlaying).WithConversion(new BoolToFloatConverter(defaultValue: 1f, trueValue: 1.75f));
            set.Bind(sampleButtonImageView).For(v => v.ScaleY).To(vm => vm.SamplePlaying).WithConversion(new BoolToFloatConverter(defaultValue: 1f, trueValue: 1.75f));
            set.Bind(sampleButtonView).For(MvxBindingHelpers.ClickEvent(sampleButtonView)).To(vm => vm.SampleAudioButtonTouched);

            // SeekBar calls its ProgressChanged listener for programmatic changes too, and the
            // handler does not check FromUser. A progress value set by this binding is therefore
            // also passed to VolumeSliderChangedTo.
            set.Bind(volumeSeekBar.SeekBar).For(x => x.Progress).To(vm => vm.VolumeStep);
            // Bind() with no target binds to this view itself, so these two view-model values
            // arrive through the property setters above.
            set.Bind().For(v => v.AudioPath).To(vm => vm.SampleAudioPath);
            set.Bind().For(v => v.PlayingSampleAudio).To(vm => vm.SamplePlaying);

            set.Apply();
        }

        protected void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // e.Progress is in steps from 0 to MaxVolumeStep, as set in OnViewCreated.
            ViewModel.VolumeSliderChangedTo(e.Progress);
        }

        private void UpdateSampleAudioState()
        {
            // If the play state arrives before any player exists, one is built from the current
            // _audioPath first.
            if (mediaPlayer == null)
            {
                PrepareMediaPlayer();
            }

            if (PlayingSampleAudio)
            {
                mediaPlayer.Start();
            }
            else
            {
                // Pause rather than Stop keeps the player prepared, so a later Start resumes the
                // looping sample without another Prepare.
                mediaPlayer.Pause();
            }
        }

        private void PrepareMediaPlayer()
        {
            try
            {
                // The previous player, if any, is released before it is replaced, so only one
                // native player is held at a time.
                mediaPlayer?.Release();
                mediaPlayer = new MediaPlayer();
                var fs = new Java.IO.FileInputStream(_audioPath);
                var fd = fs.FD;
                try
                {
                    mediaPlayer.SetDataSource(fd);
                }
                finally
                {
                    // The stream is closed once SetDataSource returns or throws.
                    fs.Close();
                }
                mediaPlayer.Looping = true;
                // Prepare is synchronous and blocks until the file is ready to play.
                mediaPlayer.Prepare();
                mediaPlayer.SetVolume(1, 1);
            }
            catch (Java.Lang.Exception e)
            {
                // Disabling the controls stops the user from driving a player that failed to set
                // up.
                sampleButtonView.Enabled = false;
                volumeSeekBar.Enabled = false;
                fenreVio.Logger.Log.Error(Tag, $"Unable to create Media Player do to exception: {e.Message}", e);
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            try
            {
                // Stop throws IllegalStateException when the player is in a state that does not
                // allow stopping. That case is logged, and the finally block still releases the
                // player.
                mediaPlayer?.Stop();
            }
            catch (Java.Lang.IllegalStateException e)
            {
                fenreVio.Logger.Log.Error(Tag, $"Unable to stop Media Player: {e.Message}", e);
            }
            finally
            {
                mediaPlayer?.Release();
            }

            base.OnDismiss(dialog);
        }
    }
}
