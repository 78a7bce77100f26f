/*
 * Fills the no-internet layout and binds it to a MobileNoWifiViewModel or a subclass of it. The
 * two activities at the bottom share all their behaviour and differ only in their view model type.
 * Labels come from static view model strings, while taps, status, error code and connecting state
 * flow through MvvmCross bindings.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.Dashboard.NoWifi;

namespace Wolf.Android.Views.Dashboard.NoWifi
{
	/// <summary>
	/// The screen shown in place of the dashboard while there is no internet: the error, the state of the
	/// connection attempt (with its error code), and the try-again and settings buttons. Back tries again, as on the
	/// internet-error screen.
	/// </summary>
	public abstract class BaseNoWifiView<TViewModel> : BaseActivity<TViewModel>
		where TViewModel : MobileNoWifiViewModel
	{
		/// <summary>
		/// Both concrete activities inflate this same layout.
		/// </summary>
		protected override int LayoutResId => Resource.Layout.MobileNoWifiView;

		protected override void SetupView()
		{
			base.SetupView();

			var internetText = FindViewById<FenrevioTextView>(Resource.Id.InternetErrorText);
			var tryAgainText = FindViewById<FenrevioTextView>(Resource.Id.TryAgainText);
			var settingsText = FindViewById<FenrevioTextView>(Resource.Id.SettingsText);
			var statusText = FindViewById<FenrevioTextView>(Resource.Id.StatusText);
			var errorCodeText = FindViewById<FenrevioTextView>(Resource.Id.ErrorCodeText);
			var connectingSpinner = FindViewById(Resource.Id.connecting_progress_spinner);

			// These three labels are set once from static strings and are not bound, so later
			// changes to those strings are not shown.
			internetText.Text = MobileNoWifiViewModel.InternetText;
			tryAgainText.Text = MobileNoWifiViewModel.TryAgainText;
			settingsText.Text = MobileNoWifiViewModel.CheckSettingsText;

			var set = this.CreateBindingSet<BaseNoWifiView<TViewModel>, TViewModel>();
			set.Bind(tryAgainText).For(MvxBindingHelpers.ClickEvent(tryAgainText)).To(vm => vm.TryAgainClicked);
			set.Bind(settingsText).For(MvxBindingHelpers.ClickEvent(settingsText)).To(vm => vm.SettingsClicked);
			set.Bind(statusText).For(v => v.Text).To(vm => vm.StatusText);
			set.Bind(errorCodeText).For(v => v.Text).To(vm => vm.ErrorCodeText);
			// When IsConnecting is true the spinner is visible, and when it is false the
			// visibility converter hides it.
			set.Bind(connectingSpinner).For(v => v.Visibility).To(vm => vm.IsConnecting).WithConversion(new MvxVisibilityValueConverter());
			// The negating converter disables try-again while IsConnecting is true, so it cannot
			// start a second attempt during the one already running.
			set.Bind(tryAgainText).For(v => v.Enabled).To(vm => vm.IsConnecting).WithConversion(new Shire.Core.Converters.NegateBoolValueConverter());
			// None of the bindings above take effect until Apply is called.
			set.Apply();
		}

		public override void OnBackPressed()
		{
			// The base method is not called, so back never closes this screen and only retries.
			ViewModel.TryAgainClicked.Execute(null);
		}
	}

	/// <summary>
	/// Orientation, screen size and UI mode changes are handled by the running activity rather than
	/// recreating it, and SingleTask keeps a single instance in its task.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode, LaunchMode = LaunchMode.SingleTask)]
	public class MobileNoWifiView : BaseNoWifiView<MobileNoWifiViewModel>
	{
	}

	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode, LaunchMode = LaunchMode.SingleTask)]
	public class EmbeddedNoWifiDashboardView : BaseNoWifiView<EmbeddedNoWifiDashboardViewModel>
	{
	}
}
