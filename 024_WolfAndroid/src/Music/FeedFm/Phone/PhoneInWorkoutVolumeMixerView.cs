/*
 * Shows two volume sliders on phone, one for music and one for the trainer, on the first call to
 * Populate. Populate inflates a view stub and binds each slider's progress two way to its view
 * model volume. Visibility and labels are bound one way, and only the music slider has an enabled
 * flag. Touch start and stop on each slider call the view model's touched and released methods,
 * which bracket a drag while the binding moves the volume. CleanUp unhooks those handlers and
 * disposes the inner seek bars.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Controls.RecyclerDecorations;
using Wolf.Android.Views;
using Wolf.Core.Converters;
using Wolf.Core.Music.ViewModels;

namespace Wolf.Android.Music.FeedFm.Phone {
  [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutVolumeMixerViewModel))]
  public class PhoneInWorkoutVolumeMixerView
    : BaseLazyLoadFragment<InWorkoutVolumeMixerViewModel> {

    /// <summary>
    /// Wrapper controls; touch events are hooked on the inner SeekBar, while visibility, enabled
    /// state and label are bound on the wrapper.
    /// </summary>
    private VolumeSeekBar musicVolumeSeekBar;
    private VolumeSeekBar trainerVolumeSeekBar;

    /// <summary>
    /// Makes Populate run once; the stub can only be inflated once.
    /// </summary>
    private bool isViewInflated;
    private bool isDisposed;

    protected override int LayoutId => Resource.Layout.PhoneInWorkoutVolumeMixer;

    public override void Populate() {
      if ( isViewInflated ) {
        return;
      }

      isViewInflated = true;

      var view = View.FindViewById<ViewStub>(Resource.Id.VolumeMixerStub)
        .Inflate();

      musicVolumeSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.InWorkoutMusicVolume);
      // Each handler is removed before it is added, so it stays subscribed exactly once.
      musicVolumeSeekBar.SeekBar.StartTrackingTouch -= MusicVolumeSeekBarOnStartTrackingTouch;
      musicVolumeSeekBar.SeekBar.StartTrackingTouch += MusicVolumeSeekBarOnStartTrackingTouch;
      musicVolumeSeekBar.SeekBar.StopTrackingTouch -= MusicVolumeSeekBarOnStopTrackingTouch;
      musicVolumeSeekBar.SeekBar.StopTrackingTouch += MusicVolumeSeekBarOnStopTrackingTouch;

      trainerVolumeSeekBar = view.FindViewById<VolumeSeekBar>(Resource.Id.InWorkoutTrainerVolume);
      trainerVolumeSeekBar.SeekBar.StartTrackingTouch -= TrainerVolumeSeekBarOnStartTrackingTouch;
      trainerVolumeSeekBar.SeekBar.StartTrackingTouch += TrainerVolumeSeekBarOnStartTrackingTouch;
      trainerVolumeSeekBar.SeekBar.StopTrackingTouch -= TrainerVolumeSeekBarOnStopTrackingTouch;
      trainerVolumeSeekBar.SeekBar.StopTrackingTouch += TrainerVolumeSeekBarOnStopTrackingTouch;

      // The converters are shared by all bindings below: volumes convert to integer progress and
      // back, and Enabled is the negation of DisableMusicVolume.
      var floatToIntPercentageConverter = new FloatToIntPercentageConverter();
      var visibilityGoneValueConverter = new VisibilityGoneValueConverter();
      var negateBoolValueConverter = new NegateBoolValueConverter();

      // Bind to ViewModel
      this.CreateBindingSet<PhoneInWorkoutVolumeMixerView, InWorkoutVolumeMixerViewModel>()
        .Bind(musicVolumeSeekBar.SeekBar)
        .For(x => x.Progress)
        .To(vm => vm.MusicVolume)
        .WithConversion(floatToIntPercentageConverter)
        .TwoWay()
        .Bind(musicVolumeSeekBar)
        .For(x => x.Visibility)
        .To(vm => vm.ShowMusicVolume)
        .WithConversion(visibilityGoneValueConverter)
        .OneWay()
        .Bind(musicVolumeSeekBar)
        .For(x => x.Enabled)
        .To(vm => vm.DisableMusicVolume)
        .WithConversion(negateBoolValueConverter)
        .OneWay()
        .Bind(musicVolumeSeekBar)
        .For(x => x.Text)
        .To(vm => vm.MusicVolumeLabel)
        .OneWay()
        .Bind(trainerVolumeSeekBar.SeekBar)
        .For(x => x.Progress)
        .To(vm => vm.TrainerVolume)
        .WithConversion(floatToIntPercentageConverter)
        .TwoWay()
        .Bind(trainerVolumeSeekBar)
        .For(x => x.Visibility)
        .To(vm => vm.ShowTrainerVolume)
        .WithConversion(visibilityGoneValueConverter)
        .OneWay()
        .Bind(trainerVolumeSeekBar)
        .For(x => x.Text)
        .To(vm => vm.TrainerVolumeLabel)
        .OneWay()
        .Apply();
    }

    /// <summary>
    /// Null-conditional because a touch event may arrive after the view model is gone; touched and
    /// released mark the start and end of a drag.
    /// </summary>
    private void MusicVolumeSeekBarOnStopTrackingTouch(object sender,
                                                       SeekBar.StopTrackingTouchEventArgs e) {
      ViewModel?.MusicVolumeReleased();
    }

    private void MusicVolumeSeekBarOnStartTrackingTouch(object sender,
                                                        SeekBar.StartTrackingTouchEventArgs e) {
      ViewModel?.MusicVolumeTouched();
    }

    private void TrainerVolumeSeekBarOnStopTrackingTouch(object sender,
                                                         SeekBar.StopTrackingTouchEventArgs e) {
      ViewModel?.TrainerVolumeReleased();
    }

    private void TrainerVolumeSeekBarOnStartTrackingTouch(object sender,
                                                          SeekBar.StartTrackingTouchEventArgs e) {
      ViewModel?.TrainerVolumeTouched();
    }

    protected override void CleanUp() {
      isDisposed = true;

      // Both the wrapper and its inner SeekBar must exist before their handlers can be removed.
      if ( musicVolumeSeekBar?.SeekBar != null ) {
        musicVolumeSeekBar.SeekBar.StartTrackingTouch -= MusicVolumeSeekBarOnStartTrackingTouch;
        musicVolumeSeekBar.SeekBar.StopTrackingTouch -= MusicVolumeSeekBarOnStopTrackingTouch;
        // Only the inner SeekBar is disposed; the wrapper is just dropped.
        musicVolumeSeekBar.SeekBar?.DisposeSafe();
        musicVolumeSeekBar = null;
      }

      if ( trainerVolumeSeekBar?.SeekBar != null ) {
        trainerVolumeSeekBar.SeekBar.StartTrackingTouch -= TrainerVolumeSeekBarOnStartTrackingTouch;
        trainerVolumeSeekBar.SeekBar.StopTrackingTouch -= TrainerVolumeSeekBarOnStopTrackingTouch;
        trainerVolumeSeekBar.SeekBar?.DisposeSafe();
        trainerVolumeSeekBar = null;
      }
    }
  }
}
