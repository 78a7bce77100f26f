/*
 * Phone dialog fragment showing music controls during a workout, bound to its view model through
 * MvvmCross. OnCreate gives the dialog a frameless, slide-animated style; OnViewCreated looks up
 * the child views, fills static labels from app strings, then builds one binding set that ties the
 * volume sliders, track details, loading indicator and close button to the view model before
 * applying it.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Views;
using Wolf.Core;
using Wolf.Core.Converters;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout;

namespace Wolf.Android
{
	/// <summary>
	/// Registers this view for the phone form factor as the view for
	/// InWorkoutMusicControlsViewModel.
	/// </summary>
	[Platform(Shire.Core.ShireMvx.PlatformAttribute.FormFactorType.PHONE, typeof(InWorkoutMusicControlsViewModel))]
	public class PhoneInWorkoutMusicControlsView
		: BaseDialogFragment<InWorkoutMusicControlsViewModel>
	{
		protected override int LayoutId => Resource.Layout.phone_inworkout_music_controls;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Sets the dialog style after the base OnCreate, before the dialog is built.
			SetStyle(DialogFragmentStyle.NoFrame, Resource.Style.DialogSlideAnim);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			var playingFromLabel = view.FindViewById<FenrevioTextView>(Resource.Id.inworkout_music_controls_playing_from_label);
			// These label texts are set once in code rather than bound, so they do not follow view
			// model changes.
			playingFromLabel.Text = AppStrings.playing_from_album;

			var musicVolumeSlider = view.FindViewById<VolumeSeekBar>(Resource.Id.inworkout_music_controls_music_label);
			musicVolumeSlider.Text = AppStrings.music;

			var trainerVolumeSlider = view.FindViewById<VolumeSeekBar>(Resource.Id.inworkout_music_controls_trainer_label);
			trainerVolumeSlider.Text = AppStrings.trainer;

			var closeButton = view.FindViewById(Resource.Id.inworkout_music_controls_close_button);

			var loadingView = view.FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.inworkout_player_loading_view);

			var percentageConverter = new FloatToIntPercentageConverter();

			// The Gone converter frees the view's layout space when hidden, while the Invisible
			// converter keeps the space reserved.
			var gvc = new VisibilityGoneValueConverter();
			var ivc = new VisibilityInvisibleValueConverter();


			var set = this.CreateBindingSet<PhoneInWorkoutMusicControlsView, InWorkoutMusicControlsViewModel>();

			// Clicking the close button runs the view model's CloseViewModel command.
			set.Bind(closeButton).For(MvxBindingHelpers.ClickEvent(closeButton)).To(vm => vm.CloseViewModel);

			// Two-way binding through the percentage converter lets slider drags write back to the
			// view model's volume as well as reflect it.
			set.Bind(musicVolumeSlider.SeekBar).For(x => x.Progress).To(vm => vm.MusicVolume).WithConversion(percentageConverter).TwoWay();
			set.Bind(musicVolumeSlider).For(x => x.Visibility).To(vm => vm.ShowMusicVolume).WithConversion(gvc).OneWay();

			set.Bind(trainerVolumeSlider.SeekBar).For(x => x.Progress).To(vm => vm.TrainerVolume).WithConversion(percentageConverter).TwoWay();
			set.Bind(trainerVolumeSlider).For(x => x.Visibility).To(vm => vm.ShowTrainerVolume).WithConversion(gvc).OneWay();

			set.Bind(view.FindViewById<FenrevioTextView>(Resource.Id.inworkout_music_controls_album_value)).For(x => x.Text).To(vm => vm.Album).OneWay();
			set.Bind(view.FindViewById<FenrevioTextView>(Resource.Id.inworkout_music_controls_song_value)).For(x => x.Text).To(vm => vm.Song).OneWay();
			set.Bind(view.FindViewById<FenrevioTextView>(Resource.Id.inworkout_music_controls_artist_value)).For(x => x.Text).To(vm => vm.Artist).OneWay();

			// No binding mode is given here, so the binding set's default mode applies.
			set.Bind(loadingView).For(x => x.Visibility).To(vm => vm.TrackInfoLoading).WithConversion(gvc);

			// Hiding the label as invisible rather than gone keeps the surrounding layout from
			// shifting when the album is not valid.
			set.Bind(playingFromLabel).For(x => x.Visibility).To(vm => vm.IsAlbumValid).WithConversion(ivc).OneWay();

			// None of the bindings above take effect until Apply is called.
			set.Apply();
		}

		protected override void CleanUp()
		{
		}
	}
}
