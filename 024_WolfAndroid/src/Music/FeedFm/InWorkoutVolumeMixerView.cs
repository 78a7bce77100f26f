/*
 * Shows the in-workout volume mixer with sliders for music, trainer and system volume, inflated
 * once from a ViewStub in Populate. The music and trainer sliders are bound two-way to the view
 * model through a percentage converter. The system slider only receives model values, and user
 * moves on it are reported through SeekBar_ProgressChanged into SystemVolumeFromSlider. Touch
 * start and stop on each slider are forwarded to matching view model methods. The model's
 * AnimateVisibility interaction is bound to this view, which answers each request at once. CleanUp
 * marks the view disposed and detaches the handlers it attached.
 */
using System;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Views;
using Wolf.Core;
using Wolf.Core.Converters;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Services.WorkoutContainer;

namespace Wolf.Android.Music.FeedFm
{
	[Platform(PlatformAttribute.FormFactorType.Undefined, typeof(InWorkoutVolumeMixerViewModel))]
	public class InWorkoutVolumeMixerView : BaseLazyLoadFragment<InWorkoutVolumeMixerViewModel>
	{
		protected override int LayoutId => Resource.Layout.subview_inworkout_volume_mixer;

		private Controls.InWorkout.VolumeSeekBar systemVolumeSeekBar;
		private Controls.InWorkout.VolumeSeekBar musicVolumeSeekBar;
		private Controls.InWorkout.VolumeSeekBar trainerVolumeSeekBar;
		/// <summary>
		/// Set in CleanUp; after that the AnimateVisibility setter ignores new values, so a late
		/// binding update cannot subscribe again.
		/// </summary>
		private bool isDisposed;
		private bool isViewInflated;
		private MvvmCross.Core.ViewModels.IMvxInteraction<InWorkoutVolumeMixerViewModel.VisibilityAnimationRequest> _animateVisibility;
		/// <summary>
		/// Bound one-way from the view model. Each new interaction takes over the Requested
		/// subscription from the old one, so only the current interaction reaches
		/// OnVisibilityAnimationRequested.
		/// </summary>
		public MvvmCross.Core.ViewModels.IMvxInteraction<InWorkoutVolumeMixerViewModel.VisibilityAnimationRequest> AnimateVisibility
		{
			get => _animateVisibility;
			set
			{
				if (isDisposed) return;

				if (_animateVisibility != null)
				{
					_animateVisibility.Requested -= OnVisibilityAnimationRequested;
				}

				_animateVisibility = value;
				_animateVisibility.Requested += OnVisibilityAnimationRequested;
			}
		}

		public override void Populate()
		{
			// The stub is replaced by its layout once inflated, so this guard keeps setup to a
			// single run.
			if (isViewInflated)
				return;

			isViewInflated = true;

			var volumeMixerView = View.FindViewById<ViewStub>(Resource.Id.stub_volumeMixer).Inflate();

			musicVolumeSeekBar = volumeMixerView.FindViewById<Controls.InWorkout.VolumeSeekBar>(Resource.Id.volumeMixer_musicVolume);
			// Each handler is removed before it is added, so it ends up subscribed once.
			musicVolumeSeekBar.SeekBar.StartTrackingTouch -= MusicVolumeSeekBarOnStartTrackingTouch;
			musicVolumeSeekBar.SeekBar.StartTrackingTouch += MusicVolumeSeekBarOnStartTrackingTouch;
			musicVolumeSeekBar.SeekBar.StopTrackingTouch -= MusicVolumeSeekBarOnStopTrackingTouch;
			musicVolumeSeekBar.SeekBar.StopTrackingTouch += MusicVolumeSeekBarOnStopTrackingTouch;
			// Copied once at setup and not bound, so later changes in the view model do not reach
			// the slider.
			musicVolumeSeekBar.AllowMuteBehavior = ViewModel.AllowMuteBehaviorOnVolumeBar;

			trainerVolumeSeekBar = volumeMixerView.FindViewById<Controls.InWorkout.VolumeSeekBar>(Resource.Id.volumeMixer_trainerVolume);
			trainerVolumeSeekBar.SeekBar.StartTrackingTouch -= TrainerVolumeSeekBarOnStartTrackingTouch;
			trainerVolumeSeekBar.SeekBar.StartTrackingTouch += TrainerVolumeSeekBarOnStartTrackingTouch;
			trainerVolumeSeekBar.SeekBar.StopTrackingTouch -= TrainerVolumeSeekBarOnStopTrackingTouch;
			trainerVolumeSeekBar.SeekBar.StopTrackingTouch += TrainerVolumeSeekBarOnStopTrackingTouch;

			systemVolumeSeekBar = volumeMixerView.FindViewById<Controls.InWorkout.VolumeSeekBar>(Resource.Id.volumeMixer_systemVolume);
			systemVolumeSeekBar.SeekBar.StartTrackingTouch -= SystemVolumeSeekBarOnStartTrackingTouch;
			systemVolumeSeekBar.SeekBar.StartTrackingTouch += SystemVolumeSeekBarOnStartTrackingTouch;
			systemVolumeSeekBar.SeekBar.StopTrackingTouch -= SystemVolumeSeekBarOnStopTrackingTouch;
			systemVolumeSeekBar.SeekBar.StopTrackingTouch += SystemVolumeSeekBarOnStopTrackingTouch;

			// Only the system slider listens for progress changes, because its progress binding is
			// one-way and this handler is how user moves reach the model.
			systemVolumeSeekBar.SeekBar.ProgressChanged -= SeekBar_ProgressChanged;
			systemVolumeSeekBar.SeekBar.ProgressChanged += SeekBar_ProgressChanged;

			var floatToIntPercentageConverter = new FloatToIntPercentageConverter();
			var visibilityGoneValueConverter = new VisibilityGoneValueConverter();
			var negateBoolValueConverter = new NegateBoolValueConverter();

			var set = this.CreateBindingSet<InWorkoutVolumeMixerView, InWorkoutVolumeMixerViewModel>();
			// Binds this view's AnimateVisibility property so the setter can subscribe to the
			// model's interaction.
			set.Bind(this)
				.For(x => x.AnimateVisibility)
				.To(vm => vm.AnimateVisibility)
				.OneWay();
			
			// Two-way through the percentage converter, so a drag writes straight back to
			// MusicVolume.
			set.Bind(musicVolumeSeekBar.SeekBar)
				.For(x => x.Progress)
				.To(vm => vm.MusicVolume)
				.WithConversion(floatToIntPercentageConverter)
				.TwoWay();

			set.Bind(musicVolumeSeekBar)
				.For(x => x.Visibility)
				.To(vm => vm.ShowMusicVolume)
				.WithConversion(visibilityGoneValueConverter)
				.OneWay();

			// Enabled is the negation of DisableMusicVolume, so true there leaves the slider
			// disabled.
			set.Bind(musicVolumeSeekBar)
				.For(x => x.Enabled)
				.To(vm => vm.DisableMusicVolume)
				.WithConversion(negateBoolValueConverter)
				.OneWay();

			set.Bind(musicVolumeSeekBar)
				.For(x => x.Text)
				.To(vm => vm.MusicVolumeLabel)
				.OneWay();

			set.Bind(trainerVolumeSeekBar.SeekBar)
				.For(x => x.Progress)
				.To(vm => vm.TrainerVolume)
				.WithConversion(floatToIntPercentageConverter)
				.TwoWay();

			set.Bind(trainerVolumeSeekBar)
				.For(x => x.Visibility)
				.To(vm => vm.ShowTrainerVolume)
				.WithConversion(visibilityGoneValueConverter)
				.OneWay();

			set.Bind(trainerVolumeSeekBar)
				.For(x => x.Text)
				.To(vm => vm.TrainerVolumeLabel)
				.OneWay();

			set.Bind(systemVolumeSeekBar)
				.For(x => x.Visibility)
				.To(vm => vm.ShowSystemVolume)
				.WithConversion(visibilityGoneValueConverter)
				.OneWay();

			// One-way, unlike the music and trainer sliders; user moves go through
			// SeekBar_ProgressChanged instead.
			set.Bind(systemVolumeSeekBar.SeekBar)
				.For(x => x.Progress)
				.To(vm => vm.SystemVolume)
				.WithConversion(floatToIntPercentageConverter)
				.OneWay();

			set.Bind(systemVolumeSeekBar)
				.For(x => x.Text)
				.To(vm => vm.SystemVolumeLabel)
				.OneWay();

			set.Apply();
		}

		/// <summary>
		/// The touch handlers only forward to the view model, and the null-conditional call skips
		/// them when no view model is attached.
		/// </summary>
		private void MusicVolumeSeekBarOnStopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
		{
			ViewModel?.MusicVolumeReleased();
		}

		private void MusicVolumeSeekBarOnStartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
		{
			ViewModel?.MusicVolumeTouched();
		}

		private void TrainerVolumeSeekBarOnStopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
		{
			ViewModel?.TrainerVolumeReleased();
		}

		private void TrainerVolumeSeekBarOnStartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
		{
			ViewModel?.TrainerVolumeTouched();
		}

		private void SystemVolumeSeekBarOnStopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs stopTrackingTouchEventArgs)
		{
			ViewModel?.SystemVolumeReleased();
		}

		private void SystemVolumeSeekBarOnStartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
		{
			ViewModel?.SystemVolumeTouched();
		}

		/// <summary>
		/// Treats the slider position as a percentage. When ViewModel.IsAndroidBuiltIn() is true,
		/// the fraction goes through SystemVolumeHelper.MapVolume, the slider is moved to the
		/// mapped position without animation, and the mapped value is reported; otherwise the raw
		/// position is used. For example, position 40 without mapping stores 0.4.
		/// </summary>
		private void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
		{
			var progress = e.Progress;

			if (ViewModel.IsAndroidBuiltIn())
			{
				progress = SystemVolumeHelper.MapVolume(progress / 100f);
				systemVolumeSeekBar.SeekBar.SetProgress(progress, false);
			}

			ViewModel.SystemVolumeFromSlider.Value = progress / 100f;
		}

		/// <summary>
		/// Completes the request's task source at once with null, so code awaiting the animation
		/// goes on immediately; a missing value or task source is ignored.
		/// </summary>
		private void OnVisibilityAnimationRequested(object sender, MvvmCross.Platform.Core.MvxValueEventArgs<InWorkoutVolumeMixerViewModel.VisibilityAnimationRequest> e)
		{
			e.Value?.Tcs?.TrySetResult(null);
		}

		/// <summary>
		/// isDisposed is set first so a binding update during teardown cannot subscribe
		/// AnimateVisibility again. Each slider's handlers are removed before its inner SeekBar is
		/// disposed.
		/// </summary>
		protected override void CleanUp()
		{
			isDisposed = true;

			if (systemVolumeSeekBar?.SeekBar != null)
			{
				systemVolumeSeekBar.SeekBar.StartTrackingTouch -= SystemVolumeSeekBarOnStartTrackingTouch;
				systemVolumeSeekBar.SeekBar.StopTrackingTouch -= SystemVolumeSeekBarOnStopTrackingTouch;
				systemVolumeSeekBar.SeekBar.ProgressChanged -= SeekBar_ProgressChanged;
				systemVolumeSeekBar.SeekBar?.DisposeSafe();
				systemVolumeSeekBar = null;
			}

			if (musicVolumeSeekBar?.SeekBar != null)
			{
				musicVolumeSeekBar.SeekBar.StartTrackingTouch -= MusicVolumeSeekBarOnStartTrackingTouch;
				musicVolumeSeekBar.SeekBar.StopTrackingTouch -= MusicVolumeSeekBarOnStopTrackingTouch;
				musicVolumeSeekBar.SeekBar?.DisposeSafe();
				musicVolumeSeekBar = null;
			}

			if (trainerVolumeSeekBar?.SeekBar != null)
			{
				trainerVolumeSeekBar.SeekBar.StartTrackingTouch -= TrainerVolumeSeekBarOnStartTrackingTouch;
				trainerVolumeSeekBar.SeekBar.StopTrackingTouch -= TrainerVolumeSeekBarOnStopTrackingTouch;
				trainerVolumeSeekBar.SeekBar?.DisposeSafe();
				trainerVolumeSeekBar = null;
			}

			// The interaction field is kept, but it no longer calls into this view.
			if (_animateVisibility != null)
			{
				_animateVisibility.Requested -= OnVisibilityAnimationRequested;
			}
		}
	}
}
