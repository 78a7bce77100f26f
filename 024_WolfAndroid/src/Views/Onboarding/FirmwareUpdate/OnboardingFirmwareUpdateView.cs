/*
 * Portrait activity for the onboarding firmware-update step, showing status text, a busy indicator
 * and a progress bar over a looping background video. SetupView inflates the update layout into
 * the base video view's content, forces repeat on the player when it is the ExoPlayer-based type,
 * and binds the widgets to OnboardingFirmwareUpdateViewModel. CleanUp disposes and clears each
 * widget reference after the base cleanup.
 */
using System.Linq.Expressions;
using System.Reactive.Linq;
using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using fenreVio.Video.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugins.Visibility;
using MvvmCross.Platform.Converters;
using Wolf.Android.Converters;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding.FirmwareUpdate;

namespace Wolf.Android.Views.Onboarding.FirmwareUpdate
{
	[Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.UiMode)]
	public class OnboardingFirmwareUpdateView : BaseVideoView<OnboardingFirmwareUpdateViewModel>
	{
		private readonly MvxVisibilityValueConverter visibilityConverter
			= new MvxVisibilityValueConverter();

		private View overlayView;
		private Shire.Android.Controls.FenrevioTextView updateStatus;
		private Shire.Android.Controls.FenrevioTextView updateMessage;
		private ProgressBar updateIndicator;
		private ProgressBar updateProgress;

		protected override ScreenOrientation PhoneOrientation => ScreenOrientation.Portrait;

		/// <summary>
		/// Keeps the display awake while the update runs.
		/// </summary>
		protected override bool KeepScreenOn => true;

		protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

		protected override bool LoopVideo => true;

		protected override void SetupView()
		{
			base.SetupView();

			var content = FindViewById<RelativeLayout>(Resource.Id.scrollView_content);
			// With attachToRoot true, Inflate adds the layout to content and returns content
			// itself, so overlayView holds the RelativeLayout.
			overlayView = LayoutInflater.Inflate(Resource.Layout.Onboarding_firmwareUpdate, content, true);

			// Looping
			var player = ViewModel.VideoPlayer as CombinedAudioVideoPlayer;
			// The as-cast yields null for any other player type, and then only the LoopVideo
			// setting applies.
			if (player != null)
			{
				player.RepeatMode = Com.Google.Android.Exoplayer2.RepeatMode.All;
			}

			var bindingSet = this.CreateBindingSet<OnboardingFirmwareUpdateView, OnboardingFirmwareUpdateViewModel>();
			AddBaseBindings(bindingSet);

			updateStatus = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.fw_update_status);
			// Shows the current value at once. The binding on the next line keeps it current
			// afterwards.
			updateStatus.Text = ViewModel.StatusText.Value;
			bindingSet.Bind(updateStatus).To(vm => vm.StatusText);

			updateMessage = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.fw_update_message);
			// Set once from the current value; no binding follows, so later changes to MessageText
			// are not shown.
			updateMessage.Text = ViewModel.MessageText.Value;

			updateIndicator = FindViewById<ProgressBar>(Resource.Id.fw_update_indicator);
			bindingSet.Bind(updateIndicator).For(x => x.Visibility).To(x => x.ShowUpdateIndicator).WithConversion(visibilityConverter);

			updateProgress = FindViewById<ProgressBar>(Resource.Id.fw_update_progress);
			// Progress and Visibility are bound separately: Progress follows vm.Progress, and the
			// bar shows only while UploadingVisible is true.
			bindingSet.Bind(updateProgress).For(x => x.Progress).To(vm => vm.Progress);
			bindingSet.Bind(updateProgress).For(x => x.Visibility).To(x => x.UploadingVisible).WithConversion(visibilityConverter);

			// Binds the activity's "Message" target by name to ErrorMessage.
			bindingSet.Bind(this).For("Message").To(vm => vm.ErrorMessage);

			bindingSet.Apply();
		}

		/// <summary>
		/// Each widget is disposed with ?. and then set to null, so this is harmless if SetupView
		/// never assigned the field or CleanUp runs twice.
		/// </summary>
		protected override void CleanUp()
		{
			base.CleanUp();

			overlayView?.Dispose();
			overlayView = null;

			updateStatus?.Dispose();
			updateStatus = null;

			updateMessage?.Dispose();
			updateMessage = null;

			updateIndicator?.Dispose();
			updateIndicator = null;

			updateProgress?.Dispose();
			updateProgress = null;
		}
	}
}
