/*
 * Declares the Android activities for the onboarding web screens. The activate, join and login
 * views install a keyboard-resize workaround after base creation. In cleanup, each of those three
 * flushes the shared web view store entry for its view model's current URL. The login view is also
 * the target for the OAuth redirect URIs declared on it and hands each callback URI to the Auth0
 * activity mediator. The wall view is a full-screen web view on a black, system-window-fitted
 * layout.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.ShireMvx;
using Shire.Android.Webview;
using Shire.Core.WebView;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding;
using Android.Runtime;
using Wolf.Android.Views;

namespace Wolf.Android.Views.Onboarding
{
	[Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.UiMode | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
	public class OnboardingActivateView : BaseOnboardingView<OnboardingActivateViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// The workaround helper is given this activity and its view model. The result is kept
			// in AssistActivity and assigned only after base creation has run.
			AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, true);
		}

		protected override void CleanUp()
		{
			// Base cleanup runs first, and then the store entry keyed by the view model's current
			// WebviewUrl is flushed.
			base.CleanUp();

			(Mvx.Resolve<IWebViewStore>() as AndroidWebViewStore).Flush(ViewModel.WebviewUrl.Value);
		}
	}

	[Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.UiMode | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
	public class OnboardingJoinView : OnboardingAuthView<OnboardingJoinViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, true);
		}

		protected override void CleanUp()
		{
			// Same order as the activate view: base cleanup, then a flush of the entry for this
			// view model's URL.
			base.CleanUp();

			(Mvx.Resolve<IWebViewStore>() as AndroidWebViewStore).Flush(ViewModel.WebviewUrl.Value);
		}
	}

    /// <summary>
    /// SingleTask keeps one instance, so a redirect arriving while it exists comes through
    /// OnNewIntent rather than creating a new activity. The browsable VIEW filters below route the
    /// listed callback scheme, host and path combinations here.
    /// </summary>
    [Activity(Label = "Trainer", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Behind, Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.UiMode | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    [IntentFilter(new[] { Intent.ActionView }, DataScheme = "com.example.standalone", DataHost = "login-nonprod.example", DataPathPrefix = "/android/com.example.standalone/callback", Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    [IntentFilter(new[] { Intent.ActionView }, DataScheme = "com.example.standalone", DataHost = "login.example", DataPathPrefix = "/android/com.example.standalone/callback", Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
	[IntentFilter(new[] {Intent.ActionView}, DataScheme = "com.example.wolf", DataHost = "login-nonprod.example", DataPathPrefix = "/android/com.example.wolf/callback", Categories = new[] {Intent.CategoryDefault, Intent.CategoryBrowsable})]
	[IntentFilter(new[] {Intent.ActionView}, DataScheme = "com.example.wolf", DataHost = "login.example", DataPathPrefix = "/android/com.example.wolf/callback", Categories = new[] {
		Intent.CategoryDefault, Intent.CategoryBrowsable
})]
	public class OnboardingLoginView : OnboardingAuthView<OnboardingLoginViewModel>
    {
        protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, true);
		}
        
        protected override void OnNewIntent(Intent intent)  
        {  
            base.OnNewIntent(intent);  

			// The full callback URI string is forwarded to the Auth0 mediator so the login flow
			// waiting on the browser can finish.
			Auth0.OidcClient.ActivityMediator.Instance.Send(intent.DataString);
        }

		protected override void OnResume()
		{
			base.OnResume();

			// Android delivers OnNewIntent before OnResume, so a callback's Send happens before
			// this Cancel. A resume with no callback reaches only the Cancel.
			Auth0.OidcClient.ActivityMediator.Instance.Cancel();

			// Long-click is turned off while the screen is in the foreground and turned back on in
			// OnPause. The null-conditional covers a web view that has not been created.
			WebView?.ToggleOnLongClick(false);
		}

		protected override void OnPause()
		{
			base.OnPause();

            WebView?.ToggleOnLongClick(true);
		}
		protected override void CleanUp()
		{
			base.CleanUp();

			(Mvx.Resolve<IWebViewStore>() as AndroidWebViewStore).Flush(ViewModel.WebviewUrl.Value);
		}
	}

	[Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
	public class OnboardingWallView : BaseFullScreenWebViewView<OnboardingWallViewModel>
	{
		protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Fitting system windows insets the content away from the status bar. The black
			// background shows behind those insets.
			MainLayout.SetFitsSystemWindows(true);
			MainLayout.SetBackgroundColor(global::Android.Graphics.Color.Black);

		}
	}
}
