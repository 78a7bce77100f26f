/*
 * Connects the controls that DemoModeVideoView passes to BindViews with
 * RetailDemoModeVideoViewModel. Taps on the skip button, the volume button and the screen become
 * view model commands, and each control's visibility follows a view model flag. The volume
 * slider's position follows VideoVolume. The two seek bar touch overrides tell the view model when
 * the user starts and stops dragging the slider.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls.InWorkout;
using Wolf.Core.Converters;
using Wolf.Core.RetailDemo.ViewModels;

namespace Wolf.Android.RetailDemo.Views
{
    /// <summary>
    /// ScreenOrientation.Behind gives this activity the same orientation as the activity beneath it
    /// in the stack.
    /// </summary>
    [Activity(Theme = "@style/Base.StrengthMirrorDemoMode.Light", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Behind)]
    public class RetailDemoModeVideoView : DemoModeVideoView<RetailDemoModeVideoViewModel>
    {
        protected override void BindViews(DemoModeVideoView<RetailDemoModeVideoViewModel> view, Button skipButton, Button volumeButton,
            VolumeSeekBar volumeSeekBar, View volumeGradient, RelativeLayout screen)
        {
            var bindingSet = this.CreateBindingSet<RetailDemoModeVideoView, RetailDemoModeVideoViewModel>();
            // Binding this lets ShowLoading in the view model write the activity's own
            // ShowLoadingView property.
            bindingSet
                .Bind(this)
                .For(v => v.ShowLoadingView)
                .To(vm => vm.ShowLoading);

            bindingSet
                .Bind(skipButton)
                .For(MvxBindingHelpers.ClickEvent(skipButton))
                .To(vm => vm.SkipVideoButtonTapped);

            // The skip button's visibility comes from ShowSkipButton passed through
            // VisibilityGoneValueConverter, since Visibility does not take the view model value
            // directly.
            bindingSet
                .Bind(skipButton)
                .For(v => v.Visibility)
                .To(vm => vm.ShowSkipButton)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet
                .Bind(volumeButton)
                .For(MvxBindingHelpers.ClickEvent(volumeButton))
                .To(vm => vm.ToggledVolumeButtonTapped);

            bindingSet
                .Bind(volumeButton)
                .For(v => v.Visibility)
                .To(vm => vm.ShowVolumeButton)
                .WithConversion(new VisibilityGoneValueConverter());

            // The seek bar and volumeGradient are both bound to ShowVolumeBar through the same
            // converter, so they always appear and disappear together.
            bindingSet
                .Bind(volumeSeekBar)
                .For(v => v.Visibility)
                .To(vm => vm.ShowVolumeBar)
                .WithConversion(new VisibilityGoneValueConverter());

            bindingSet
                .Bind(volumeGradient)
                .For(v => v.Visibility)
                .To(vm => vm.ShowVolumeBar)
                .WithConversion(new VisibilityGoneValueConverter());

            // The inner SeekBar, not the VolumeSeekBar wrapper, carries Progress; VideoVolume
            // passes through FloatToIntPercentageConverter before reaching that int property.
            bindingSet
                .Bind(volumeSeekBar.SeekBar)
                .For(x => x.Progress)
                .To(vm => vm.VideoVolume)
                .WithConversion(new FloatToIntPercentageConverter());

            bindingSet
                .Bind(screen)
                .For(MvxBindingHelpers.ClickEvent(screen))
                .To(vm => vm.ScreenTouched);

            bindingSet.Apply();
        }

        /// <summary>
        /// The null-conditional call drops touch events that arrive while no view model is attached
        /// instead of throwing.
        /// </summary>
        protected override void VideoVolumeSeekBarOnStartTrackingTouch(object sender,
            SeekBar.StartTrackingTouchEventArgs e)
        {
            ViewModel?.VideoVolumeTouched();
        }

        protected override void VideoVolumeSeekBarOnStopTrackingTouch(object sender,
            SeekBar.StopTrackingTouchEventArgs stopTrackingTouchEventArgs)
        {
            ViewModel?.VideoVolumeReleased();
        }
    }
}
