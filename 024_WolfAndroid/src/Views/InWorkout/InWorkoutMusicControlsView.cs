/*
 * Shows the in-workout volume dialog on tablets: sliders for system, music and trainer volume, a
 * headphones button and a static track widget, all bound to the view model through MvvmCross.
 * OnCreate sets the dialog style, OnCreateView turns off dimming, and OnViewCreated finds the
 * controls, hooks the slider touch events and applies the binding set. Track changes arrive
 * through the CurrentAudioTrack binding and are queued on the UI thread to
 * UpdateCurrentAudioTrackAnimated, which fades the widget when a finished track is replaced.
 * CleanUp sets isDisposed, unhooks the handlers and disposes the controls, so async updates still
 * pending return early.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Shire.Core.Music.FeedFm;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Music.FeedFm;
using Shire.Core.ShireMvx;
using Wolf.Core.Converters;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Services.WorkoutContainer;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Core.Converters;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using Wolf.Android.Services;
using Wolf.Android.Util;
using static Android.Widget.SeekBar;

namespace Wolf.Android.Views.InWorkout
{
    [Platform(PlatformAttribute.FormFactorType.Tablet, typeof(InWorkoutMusicControlsViewModel))]
    public class InWorkoutMusicControlsView : BaseDialogFragment<InWorkoutMusicControlsViewModel>
    {
        /// <summary>
        /// Shows the current track; CleanUp replaces it, which is why the async update code checks
        /// it for null.
        /// </summary>
        StaticFeedFmWidget staticFeedFmWidget;

        VolumeSeekBar systemVolumeSeekBar;
        VolumeSeekBar musicSeekBar;
        VolumeSeekBar trainerSeekBar;

        Button headphonesButton;

        /// <summary>
        /// Becomes true once a non-null track has been shown without animation, and never goes back
        /// to false; only after that does a completed track fade the widget out and in.
        /// </summary>
        bool hasStaticWidgetDisplayed;
        /// <summary>
        /// Set at the start of CleanUp and checked by UpdateCurrentAudioTrackAnimated both before
        /// and after its awaited fade-out.
        /// </summary>
        bool isDisposed;

        protected override int LayoutId => Resource.Layout.view_in_workout_music_controls;

        private MvvmCross.Core.ViewModels.IMvxInteraction<InWorkoutMusicControlsViewModel.VisibilityAnimationRequest> _animateVisibility;

        /// <summary>
        /// Latest track from the binding; UpdateCurrentAudioTrackAnimated reads it after the
        /// UI-thread hop, so it may be newer than the value that queued the update.
        /// </summary>
        AudioTrack currentAudioTrack;

        public AudioTrack CurrentAudioTrack
        {
            get { return currentAudioTrack; }
            set
            {
                // A track with the same metadata is ignored only while the widget already holds a
                // track; if the widget's track is still null, the same value is applied again so
                // the widget gets filled.
                if (currentAudioTrack != null && AudioTrack.IsMetadataEqual(currentAudioTrack, value) && staticFeedFmWidget.AudioTrack != null)
                    return;

                currentAudioTrack = value;
                // Without the music service the value is only stored, because OnViewCreated hides
                // the widget in that case.
                if (ViewModel.IsUsingFeedFmService)
                {
                    // If in the middle of a track, need to fade out
                    Activity.RunOnUiThread(async () => await UpdateCurrentAudioTrackAnimated());
                }
            }
        }

        public IMvxInteraction<InWorkoutMusicControlsViewModel.VisibilityAnimationRequest> AnimateVisibility
        {
            get => _animateVisibility;
            set
            {
                // Unhooks the previous interaction so one request is not handled twice when the
                // binding supplies a new one.
                if (_animateVisibility != null)
                    _animateVisibility.Requested -= OnVisibilityAnimationRequested;
                _animateVisibility = value;
                _animateVisibility.Requested += OnVisibilityAnimationRequested;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var window = this.Dialog.Window;
            // Leaves the workout screen behind the dialog undimmed.
            window.ClearFlags(WindowManagerFlags.DimBehind);
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Runs in OnCreate because a DialogFragment's style has to be set before its dialog is
            // built.
            SetStyle((int)DialogFragmentStyle.NoFrame, Resource.Style.Theme_WolfDialog_InWorkout);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Register controls
            var closeIcon = view.FindViewById<FenrevioImageButton>(Resource.Id.closeIcon);
            staticFeedFmWidget = view.FindViewById<StaticFeedFmWidget>(Resource.Id.staticFeedFmWidget);
            staticFeedFmWidget.SetBackgroundColor(Color.Transparent);
            
            musicSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.musicSeekBar);
            // Removing each handler before adding it keeps a single subscription if this method
            // runs again on the same control.
            musicSeekBar.SeekBar.StartTrackingTouch -= MusicVolumeSeekBarOnStartTrackingTouch;
            musicSeekBar.SeekBar.StartTrackingTouch += MusicVolumeSeekBarOnStartTrackingTouch;
            musicSeekBar.SeekBar.StopTrackingTouch -= MusicVolumeSeekBarOnStopTrackingTouch;
            musicSeekBar.SeekBar.StopTrackingTouch += MusicVolumeSeekBarOnStopTrackingTouch;

            trainerSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.trainerSeekBar);
            trainerSeekBar.SeekBar.StartTrackingTouch -= TrainerVolumeSeekBarOnStartTrackingTouch;
            trainerSeekBar.SeekBar.StartTrackingTouch += TrainerVolumeSeekBarOnStartTrackingTouch;
            trainerSeekBar.SeekBar.StopTrackingTouch -= TrainerVolumeSeekBarOnStopTrackingTouch;
            trainerSeekBar.SeekBar.StopTrackingTouch += TrainerVolumeSeekBarOnStopTrackingTouch;

            systemVolumeSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.systemVolumeSeekBar);
            systemVolumeSeekBar.SeekBar.StartTrackingTouch -= SystemVolumeSeekBarOnStartTrackingTouch;
            systemVolumeSeekBar.SeekBar.StartTrackingTouch += SystemVolumeSeekBarOnStartTrackingTouch;
            systemVolumeSeekBar.SeekBar.StopTrackingTouch -= SystemVolumeSeekBarOnStopTrackingTouch;
            systemVolumeSeekBar.SeekBar.StopTrackingTouch += SystemVolumeSeekBarOnStopTrackingTouch;
            // Only the system slider listens to ProgressChanged; music and trainer volumes flow
            // through their two-way Progress bindings instead.
            systemVolumeSeekBar.SeekBar.ProgressChanged -= SeekBar_ProgressChanged;
            systemVolumeSeekBar.SeekBar.ProgressChanged += SeekBar_ProgressChanged;

            // Converts view model floats to the integer percentage used as slider progress;
            // SeekBar_ProgressChanged divides by 100f to go back.
            var converter = new FloatToIntPercentageConverter();
            var visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);
            var negateBoolValueConverter = new NegateBoolValueConverter();

            // Binding
            var set = this.CreateBindingSet<InWorkoutMusicControlsView, InWorkoutMusicControlsViewModel>();
            // Lets the view model raise visibility animation requests, which
            // OnVisibilityAnimationRequested answers.
            set.Bind(this).For(x => x.AnimateVisibility).To(vm => vm.AnimateVisibility).OneWay();
            // A tap on the root view closes the dialog, just like the close icon.
            set.Bind(view).For(MvxBindingHelpers.ClickEvent(view)).To(vm => vm.CloseWithAnimation);
            set.Bind(closeIcon).For(MvxBindingHelpers.ClickEvent(closeIcon)).To(vm => vm.CloseWithAnimation);

            // Two-way, so a drag writes MusicVolume and a view model change moves the thumb.
            set.Bind(musicSeekBar.SeekBar).For(x => x.Progress).To((vm) => vm.MusicVolume).WithConversion(converter, null).TwoWay();
            set.Bind(musicSeekBar).For(x => x.Visibility).To((vm) => vm.ShowMusicVolume).WithConversion(visibilityGoneValueConverter, null).OneWay();
            // The slider is enabled while DisableMusicVolume is false.
            set.Bind(musicSeekBar).For(x => x.Enabled).To((vm) => vm.DisableMusicVolume).WithConversion(negateBoolValueConverter, null).OneWay();
            set.Bind(musicSeekBar).For(x => x.Text).To((vm) => vm.MusicVolumeLabel).OneWay();

            set.Bind(trainerSeekBar.SeekBar).For(x => x.Progress).To((vm) => vm.TrainerVolume).WithConversion(converter, null).TwoWay();
            set.Bind(trainerSeekBar).For(x => x.Visibility).To((vm) => vm.ShowTrainerVolume).WithConversion(visibilityGoneValueConverter, null).OneWay();
            set.Bind(trainerSeekBar).For(x => x.Text).To((vm) => vm.TrainerVolumeLabel).OneWay();

            set.Bind(systemVolumeSeekBar).For(x => x.Visibility).To((vm) => vm.ShowSystemVolume).WithConversion(visibilityGoneValueConverter, null).OneWay();
            // One-way only: a user change to system volume goes back through
            // SeekBar_ProgressChanged and SystemVolumeFromSlider, not through this binding.
            set.Bind(systemVolumeSeekBar.SeekBar).For(x => x.Progress).To((vm) => vm.SystemVolume).WithConversion(converter, null).OneWay();
            set.Bind(systemVolumeSeekBar).For(x => x.Text).To((vm) => vm.SystemVolumeLabel).OneWay();

            // Checked once when the view is created; the widget is either bound to the music state
            // or hidden for the dialog's lifetime.
            if (ViewModel.IsUsingFeedFmService)
            {
                set.Bind(staticFeedFmWidget).For(x => x.CurrentState).To(vm => vm.FeedFmMusicState).OneWay();
            }
            else
            {
                staticFeedFmWidget.Visibility = ViewStates.Gone;
            }

            // Bound after the widget is found and set up, so the first track value reaches a
            // widget that already exists.
            set.Bind(this).For(x => x.CurrentAudioTrack).To((vm) => vm.AudioTrack).OneWay();

            // Headphone functionality
            if (!ViewModel.IsBuiltInClub)
            {
                this.headphonesButton = view.FindViewById<Button>(Resource.Id.headphonesButton);
            }
            else
            {
                this.headphonesButton = view.FindViewById<Button>(Resource.Id.headphonesButtonCordless);
            }
            set.Bind(headphonesButton).For(MvxBindingHelpers.ClickEvent(headphonesButton)).To(vm => vm.ShowHeadphonePicker);
            set.Bind(headphonesButton).For(v => v.Text).To(vm => vm.HeadphonesButtonText);
            set.Bind(headphonesButton).For(v => v.Activated).To(vm => vm.IsHeadphonesConnected);
            set.Bind(headphonesButton).For(v => v.Visibility).To(vm => vm.IsShowingBluetoothHeadphones).WithConversion(visibilityGoneValueConverter, null);
            set.Apply();

        }
        
        private void SeekBar_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress is read as a percentage from 0 to 100.
            int systemVolume = e.Progress;
            if (ViewModel.IsAndroidBuiltIn())
            {
                // The volume needs to be scaled based on the max volume mapping, otherwise the percentage listed may not be reflected in the volume itself
                systemVolume = SystemVolumeHelper.MapVolume(systemVolume / 100f);
                systemVolumeSeekBar.SeekBar.SetProgress(systemVolume, false);
            }
            // Passes a fraction to the view model, so progress 40 becomes 0.4f.
            ViewModel.SystemVolumeFromSlider.Value = systemVolume / 100f;
        }

        protected override void CleanUp()
        {
            // Set first so that an update already queued on the UI thread returns at its guard.
            isDisposed = true;

            if (systemVolumeSeekBar?.SeekBar != null)
            {
                systemVolumeSeekBar.SeekBar.StartTrackingTouch -= SystemVolumeSeekBarOnStartTrackingTouch;
                systemVolumeSeekBar.SeekBar.StopTrackingTouch -= SystemVolumeSeekBarOnStopTrackingTouch;
                systemVolumeSeekBar.SeekBar.ProgressChanged -= SeekBar_ProgressChanged;
                // Events are detached before the SeekBar is disposed; the music and trainer
                // sliders never had a ProgressChanged handler, so only this one removes it.
                systemVolumeSeekBar.SeekBar.DisposeSafe();
                systemVolumeSeekBar = null;
            }
            
            if (musicSeekBar?.SeekBar != null)
            {
                musicSeekBar.SeekBar.StartTrackingTouch -= MusicVolumeSeekBarOnStartTrackingTouch;
                musicSeekBar.SeekBar.StopTrackingTouch -= MusicVolumeSeekBarOnStopTrackingTouch;
                musicSeekBar.SeekBar.DisposeSafe();
                musicSeekBar = null;
            }
            
            if (trainerSeekBar?.SeekBar != null)
            {
                trainerSeekBar.SeekBar.StartTrackingTouch -= TrainerVolumeSeekBarOnStartTrackingTouch;
                trainerSeekBar.SeekBar.StopTrackingTouch -= TrainerVolumeSeekBarOnStopTrackingTouch;
                trainerSeekBar.SeekBar.DisposeSafe();
                trainerSeekBar = null;
            }

            staticFeedFmWidget = staticFeedFmWidget?.DisposeSafe();

            headphonesButton?.DisposeSafe();
            headphonesButton = null;

            // Stops the view model's interaction from calling back into this dismissed view.
            if (_animateVisibility != null)
                _animateVisibility.Requested -= OnVisibilityAnimationRequested;
        }

        async Task UpdateCurrentAudioTrackAnimated()
        {
            try
            {
                // The method is queued through RunOnUiThread, so it can run after CleanUp has
                // already torn the view down.
                if (isDisposed || staticFeedFmWidget is null)
                    return;

                // The fade is used only when a track has already been shown and the view model
                // reports TrackComplete; the first track always takes the final branch, which
                // shows it directly.
                if (hasStaticWidgetDisplayed
                    && ViewModel is { } vm && vm.FeedFmMusicState?.Value == MusicState.TrackComplete)
                {
                    ObjectAnimator fadeOut = ObjectAnimator.OfFloat(staticFeedFmWidget, "alpha", 1f, 0f);
                    ObjectAnimator fadeIn = ObjectAnimator.OfFloat(staticFeedFmWidget, "alpha", 0f, 1f);

                    // Fade out
                    await fadeOut.StartWithDisposal();
                    // Checked again because CleanUp may have run while the fade-out was awaited.
                    if (staticFeedFmWidget is not null && !isDisposed)
                    {
                        // Add the transition
                        staticFeedFmWidget.SetTrackInfo(currentAudioTrack);

                        // Fade in
                        await fadeIn.StartWithDisposal();

                    }
                }
                else if (ViewModel is { } vm2 && vm2.FeedFmMusicState?.Value == MusicState.Paused)
                {
                    // While paused, only the widget state changes; the new track info is not shown
                    // until a later update takes another branch.
                    staticFeedFmWidget.CurrentState = MusicState.Paused;
                }
                else
                {
                    staticFeedFmWidget.SetTrackInfo(currentAudioTrack);
                    hasStaticWidgetDisplayed |= currentAudioTrack != null;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Audio", $"{ex.GetType().Name} occurred in UpdateCurrentAudioTrackAnimated.", ex);
            }
        }

        private void MusicVolumeSeekBarOnStopTrackingTouch(object sender, StopTrackingTouchEventArgs e)
        {
            // The null-conditional call keeps a late touch event from failing when no view model
            // is present.
            ViewModel?.MusicVolumeReleased();
        }
        
        private void MusicVolumeSeekBarOnStartTrackingTouch(object sender, StartTrackingTouchEventArgs e)
        {
            ViewModel?.MusicVolumeTouched();
        }


        private void TrainerVolumeSeekBarOnStopTrackingTouch(object sender, StopTrackingTouchEventArgs e)
        {
            ViewModel?.TrainerVolumeReleased();
        }

        private void TrainerVolumeSeekBarOnStartTrackingTouch(object sender, StartTrackingTouchEventArgs e)
        {
            ViewModel?.TrainerVolumeTouched();
        }

        private void SystemVolumeSeekBarOnStopTrackingTouch(object sender, StopTrackingTouchEventArgs stopTrackingTouchEventArgs)
        {
            ViewModel?.SystemVolumeReleased();
        }

        private void SystemVolumeSeekBarOnStartTrackingTouch(object sender, StartTrackingTouchEventArgs e)
        {
            // Starting a system-volume drag calls both view model methods, sliding-started first
            // and then touched.
            ViewModel?.SystemVolumeSlidingStarted();
            ViewModel?.SystemVolumeTouched();
        }

        void OnVisibilityAnimationRequested(object sender, MvvmCross.Platform.Core.MvxValueEventArgs<InWorkoutMusicControlsViewModel.VisibilityAnimationRequest> e)
        {
            // Completes the request's task at once with null, so the awaiting view model
            // continues; no animation is run here.
            e.Value?.Tcs?.TrySetResult(null);
        }
    }
}
