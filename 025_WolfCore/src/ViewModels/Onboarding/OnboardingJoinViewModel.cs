/*
 * Account-creation step of onboarding. When shown, it preloads the login and payment pages. After
 * a successful login it goes to the payment screen, and it opens the login screen when the page
 * calls RedirectToLogin. An email passed in the navigation object is sent to the page through a
 * SetEmail bridge call, after the shared configs.
 */
using Wolf.Core.Analytics;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.Services;
using fenreVio.Api;
using Shire.Core.Services.Login;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.Services;
using MvvmCross.Platform;
using Shire.Core.WebView;

namespace Wolf.Core.ViewModels.Onboarding
{
	public class OnboardingJoinViewModel : OnboardingAuthViewModel
	{
		static string PageJoin = "create-account-login-info";

		string email;

		public static string WebViewUrl
		{
			get
			{
				return BaseUrl + "?page=" + PageJoin;
			}
		}

		#region Bindings

		#endregion

		protected override string Url
		{
			get
			{
				return WebViewUrl;
			}
		}

		public void Init(NavObject nav)
		{
			base.Init (nav);
			// nav.Email may be null; in that case SetEmail is never called.
			email = nav.Email;
		}

		#region Constructor

		public OnboardingJoinViewModel (ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService apiService,
		 Wolf.Core.Services.InAppPurchase.IInAppPurchaseService iapService, IBleConsoleService bleConsoleService, IThirdPartyLoginService thirdPartyLoginService,
		 IDashboardWebviewCalls dashboardWebviewCalls, IFailedUploadMonitor failedUploadMonitor, IWolfAnalytics analytics, IWebViewUrlParameterService webViewUrlParameterService, IWebviewSettings webviewSettings, IWebViewDataService webViewDataService) : base (localSettings, featureFlagManager, apiService, thirdPartyLoginService, dashboardWebviewCalls, failedUploadMonitor, analytics, webViewUrlParameterService, webviewSettings, webViewDataService)
		{
			// Setting webviewPath keeps the base Url pointing at this page too, although Url is
			// overridden here to the same address.
			webviewPath = PageJoin;
		}

		#endregion


		public override Task OnViewShown ()
		{
			IWebViewStore webViewStore;
			if (Mvx.TryResolve (out webViewStore)) {
				// Both pages are preloaded with 45, like the other onboarding preloads; if the
				// store can't be resolved, nothing is preloaded. The login page gets the inherited
				// onboarding configs, and the payment page gets its own.
				webViewStore.PreloadWebView (OnboardingLoginViewModel.WebViewUrl, GetWebViewConfigs (), 45);
				webViewStore.PreloadWebView (OnboardingPaymentViewModel.WebViewUrl, OnboardingPaymentViewModel.GetWebViewConfigs (), 45);
			}
			return base.OnViewShown ();
		}

		#region Navigation

		public override void BuildBridge (IJavascriptBridge bridge)
		{
			base.BuildBridge (bridge);
			// Registered after the base bridge methods so that the page can call RedirectToLogin;
			// the dictionary the page sends is ignored.
			Bridge.Expose ("RedirectToLogin", new Action<IDictionary<string, string>> (HandleRedirectToLogin));
		}

		protected override Task PostLoginSuccess ()
		{
			ShowViewModel<OnboardingPaymentViewModel> ();
			// There is nothing to await, so a completed task is returned.
			return Task.FromResult (0);
		}

		void HandleRedirectToLogin (IDictionary<string, string> obj)
		{
			ShowViewModel<OnboardingLoginViewModel> ();
		}

		#endregion

		#region Commands

		#endregion

		public override void WebViewFinishedNavigating(IDictionary<string,string> additionalConfigs = null)
		{
			// The shared configs are sent first, so the page has them before the email arrives.
			base.WebViewFinishedNavigating(additionalConfigs);
			if(email != null)
			{
				var emailConfigs = new Dictionary<string,string>();
				emailConfigs["email"] = email;
				Bridge.Call("SetEmail", emailConfigs);
			}
		}

		#region Helpers



		#endregion
	}
}
