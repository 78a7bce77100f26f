/*
 * Strength Mirror version of the demo video screen. The base class supplies the skip, volume and
 * screen controls and passes them to BindViews, which connects them to the view model's loading,
 * skip, volume and touch members.
 */
using System;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls.InWorkout;
using Wolf.Core.Converters;
using Wolf.Core.RetailDemo.ViewModels.StrengthMirror;

namespace Wolf.Android.RetailDemo.Views.StrengthMirror
{
    [Activity(Theme = "@style/Base.StrengthMirrorDemoMode.Light", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class StrengthMirrorDemoModeVideoView : DemoModeVideoView<StrengthMirrorDemoModeVideoViewModel>
    {
        /// <summary>
        /// Binds everything in one binding set. Visibility bindings go through
        /// VisibilityGoneValueConverter, and clicks go to view model commands.
        /// </summary>
        protected override void BindViews(DemoModeVideoView<StrengthMirrorDemoModeVideoViewModel> view, Button skipButton, Button volumeButton, VolumeSeekBar volumeSeekBar, global::Android.Views.View volumeGradient, RelativeLayout screen)
        {
            var bindingSet = this.CreateBindingSet<StrengthMirrorDemoModeVideoView, StrengthMirrorDemoModeVideoViewModel>();

            bindingSet.Bind(this)
                .For(v => v.ShowLoadingView)
                .To(vm => vm.ShowLoading);

            bindingSet.Bind(skipButton)
                .For(MvxBindingHelpers.ClickEvent(skipButton))
                .To(vm => vm.SkipVideoButtonTapped);

            bindingSet.Bind(skipButton)
                .For(v => v.Visibility)
                .To(vm => vm.ShowSkipButton)
                .WithConversion(new VisibilityGoneValueConverter(false));

            bindingSet.Bind(volumeButton)
                .For(MvxBindingHelpers.ClickEvent(volumeButton))
                .To(vm => vm.ToggledVolumeButtonTapped);

            // The seek bar and its gradient share ShowVolumeBar, so they show and hide together.
            bindingSet.Bind(volumeSeekBar)
                    .For(v => v.Visibility)
                    .To(vm => vm.ShowVolumeBar)
                    .WithConversion(new VisibilityGoneValueConverter(false));

            bindingSet.Bind(volumeGradient)
                .For(v => v.Visibility)
                .To(vm => vm.ShowVolumeBar)
                .WithConversion(new VisibilityGoneValueConverter(false));

            // Two-way binding: dragging the bar updates VideoVolume, and changes to VideoVolume
            // move the bar. FloatToIntPercentageConverter converts between the view model's float
            // and the bar's integer progress.
            bindingSet.Bind(volumeSeekBar.SeekBar)
                .For(x => x.Progress)
                .To(vm => vm.VideoVolume)
                .WithConversion(new FloatToIntPercentageConverter())
                .TwoWay();

            bindingSet.Bind(screen)
                .For(MvxBindingHelpers.ClickEvent(screen))
                .To(vm => vm.ScreenTouched);

            bindingSet.Apply();
        }

        /// <summary>
        /// Empty overrides turn the base touch start and stop handlers into no-ops here; the volume
        /// still flows through the two-way binding.
        /// </summary>
        protected override void VideoVolumeSeekBarOnStartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e) { }

        protected override void VideoVolumeSeekBarOnStopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs stopTrackingTouchEventArgs) { }
    }
}
