/*
 * A full-screen dialog that hosts the web view handed out by the view model and shows an error
 * panel with retry and close buttons when the page fails to load. The web view is added to the
 * root layout at full size before the other controls are looked up. The retry, close and
 * visibility bindings are applied only when all four controls are found, while cache mode and
 * Chrome debugging are applied to the web view in every case.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Ble;
using Shire.Android.Converters;
using AndroidX.Browser.CustomTabs;
using Shire.Android.Controls.WebViews;
using Wolf.Core.Resources;
using Wolf.Android.Views.Dialogs;

namespace Wolf.Android.Views.Ble
{
	public class BleActivateInstructionStepsView : BaseFullScreenDialogView<BleActivateInstructionStepsViewModel>
	{
		protected override int LayoutId => 2131624100;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			var webView = ViewModel.GetWebview() as ShireWebView;
			(view as ViewGroup).AddView(webView, new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent));

			var webviewContainer = view.FindViewById<RelativeLayout>(2131429670);
			var errorTitle = view.FindViewById<FenrevioTextView>(2131429672);
			var errorTryAgainButton = view.FindViewById<FenrevioTextView>(2131429557);
			var closeButton = view.FindViewById<ImageButton>(2131429671);

			// If any control is missing, no bindings are made, so the web view shows with no retry
			// or close handling.
			if (errorTitle != null && errorTryAgainButton != null && webviewContainer != null && closeButton != null)
			{
				errorTitle.Text = AppStrings.whoops_view_error;
				errorTryAgainButton.Text = AppStrings.whoops_view_try_again;
				closeButton.Visibility = ViewStates.Visible;

				var set = this.CreateBindingSet<BleActivateInstructionStepsView, BaseWebViewViewModel>();
				set.Bind(errorTryAgainButton).For(MvxBindingHelpers.ClickEvent(errorTryAgainButton)).To(vm => vm.TryAgainClicked);
				set.Bind(closeButton).For(MvxBindingHelpers.ClickEvent(closeButton)).To(vm => vm.CloseViewModel);

				// The two converters take opposite flags, so the container and the web view are
				// shown for opposite values of WebviewLoadErrored.
				set.Bind(webviewContainer).For("Visibility").To(vm => vm.WebviewLoadErrored).WithConversion(new VisibilityGoneValueConverter(false), null);
				set.Bind(webView).For("Visibility").To(vm => vm.WebviewLoadErrored).WithConversion(new VisibilityGoneValueConverter(true), null);
				set.Apply();
			}

			webView.ChangeCacheMode(ViewModel.ShouldCacheWebPages);
			webView.EnableChromeDebugging(ViewModel.EnableChromeDebugging);
		}

		/// <summary>
		/// Opens the given URL in a Custom Tab with URL bar hiding, using the fragment's context;
		/// its signature fits an event handler passing the URL as a string.
		/// </summary>
		void HandleOpenUrl(object sender, string url)
		{
			CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder();
			builder.EnableUrlBarHiding();

			CustomTabsIntent customTabsIntent = builder.Build();
			customTabsIntent.LaunchUrl(Context, global::Android.Net.Uri.Parse(url));
		}

		protected override void CleanUp()
		{
		}
	}
}
