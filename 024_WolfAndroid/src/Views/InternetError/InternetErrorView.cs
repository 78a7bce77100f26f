/*
 * Shows an Android screen for a lost internet connection, filling its three labels from the view
 * model and wiring the retry and settings labels to view-model commands. Connectivity error text
 * is bound one way onto this activity, which shows non-empty settings messages as a long toast.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.Interfaces;
using Wolf.Core.ViewModels.InternetError;

namespace Wolf.Android.Views.InternetError
{
	/// <summary>
	/// Rotation and screen-size changes are handled without recreating the activity.
	/// </summary>
	[Activity(Theme = "@style/NoActionBarTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTask)]
	public class InternetErrorView : BaseActivity<InternetErrorViewModel>, ISettingsMessage
	{
		protected override int LayoutResId
		{
			get { return Resource.Layout.InternetErrorView; }
		}

		protected override void SetupView()
		{
			base.SetupView();

			var textTryAgain = FindViewById<FenrevioTextView>(Resource.Id.TryAgainText);
			var textSettings = FindViewById<FenrevioTextView>(Resource.Id.SettingsText);

			var textInternetError = FindViewById<FenrevioTextView>(Resource.Id.InternetErrorText);

			// These texts are copied once rather than bound, so later changes to these view-model
			// properties are not shown.
			textInternetError.Text = ViewModel.InternetText;
			textTryAgain.Text = ViewModel.TryAgainText;
			textSettings.Text = ViewModel.CheckSettingsText;

			var set = this.CreateBindingSet<InternetErrorView, InternetErrorViewModel> ();
			set.Bind (textTryAgain).For (MvxBindingHelpers.ClickEvent (textTryAgain)).To (vm => vm.TryAgainClicked);
			set.Bind (textSettings).For (MvxBindingHelpers.ClickEvent (textSettings)).To (vm => vm.SettingsClicked);
			set.Bind (this).For ("SettingsMessage").To (vm => vm.ConnectivityError).OneWay ();
			set.Apply ();
		}

		public override void OnBackPressed()
		{
			// Base is not called, so back does not close the screen; it runs the retry command
			// instead.
			this.ViewModel.TryAgainClicked.Execute (null);
		}

		public async Task ShowSettingsMessage(string message)
		{
			if (string.IsNullOrEmpty (message))
				return;

			Toast.MakeText (this, message, ToastLength.Long).Show ();
		}
	}
}
