using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using fenreVio.Extensions;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Shire.Core.WebView;
using Wolf.Android.Views;
using Wolf.Core.ViewModels;

namespace Wolf.Android
{
	[Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.UiMode)]
	public class CloseableWebViewView : BaseFullScreenWebViewView<CloseableWebViewViewModel>
	{
		protected override int LayoutResId => Resource.Layout.closeable_webview_view;
		
		protected override bool ShowWhoopsViewCloseButton => false;

		protected override void SetupView()
		{
			base.SetupView();
			MvvmCross.Platform.Mvx.TryResolve(out IDeviceInformation deviceInformation);

			// Tablets and built-in devices use landscape unless the device is a strength mirror,
			// which stays in portrait.
			RequestedOrientation = (IsTablet || (deviceInformation?.IsBuiltIn ?? false)) && !(deviceInformation?.IsStrengthMirror ?? false) ? ScreenOrientation.SensorLandscape : ScreenOrientation.Portrait;

			// Unsubscribing first keeps the handler attached once if SetupView runs again.
			Toolbar.BackButtonView.Click -= HandleBackPressed;
			Toolbar.BackButtonView.Click += HandleBackPressed;
		}

		protected override ShireWebView SetupWebView(bool requiresRefresh = false)
		{
			var webView = base.SetupWebView(requiresRefresh);
			if (webView != null)
			{
				// For our particular usage  we want to disable this, since our webView is used for displaying facebook, twitter
				// and similar sharing pages in a new Activity.
				webView.Settings.SetSupportMultipleWindows(false);

				// We don't want the slow loading loadView (layered transparent), since
				// we have already loaded the webpage, and therefore don't need to hide the contents
				// until the webView is no longer loading. 
				webView.HideLoadingViewWhenWebViewIsReady = false;
			}

			return webView;
		}

		public override void OnBackPressed()
		{
			DoBackPressed();
		}

		private void HandleBackPressed(object sender, EventArgs e)
		{
			DoBackPressed();
		}

		/// <summary>
		/// Steps back through the page history first. The view model closes only after the page has
		/// failed or stopped; while a page is still loading with no history, back does nothing.
		/// </summary>
		private void DoBackPressed()
		{
			if (WebView?.CanGoBack() ?? false)
			{
				WebView?.GoBack();
			}
			else if (WebView?.CurrentState == WebViewState.Failed || WebView?.CurrentState == WebViewState.Stopped)
			{
				ViewModel?.BackPressed?.SafeExecute();
			}
		}

		protected override void CleanUp()
		{
			// Detaches the handler so the toolbar button no longer keeps this screen referenced
			// after cleanup.
			Toolbar.BackButtonView.Click -= HandleBackPressed;
			
			base.CleanUp();
		}
	}
}
