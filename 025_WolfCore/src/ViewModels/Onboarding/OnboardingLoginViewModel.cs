/*
 * Login step of onboarding. After the base class reports a successful login, it first handles any
 * in-app purchase that failed to sync for this user. It then reads the user's premium state and
 * routes to personalization, the dashboard, the pre-video screen or the console scan. If syncing
 * the purchase fails, a dialog is shown; the login finishes only after the user confirms and the
 * stored failed purchase has been cleared.
 */
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using Wolf.Core.NavObjects;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Settings;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.Services.InAppPurchase;
using Shire.Core.Services.Login;
using Shire.Core.Services;
using Shire.Core.ShireMvx;

namespace Wolf.Core.ViewModels.Onboarding
{
	public partial class OnboardingLoginViewModel : OnboardingAuthViewModel
	{
		#region Bindings

		#endregion

		#region Members

		public static string PageLoginEmail = "login-email";

		IInAppPurchaseService iapService;

		IBleConsoleService bleConsoleService;

		bool hasFreeTrial;

		#endregion

		protected override string Url
		{
			get
			{
				return WebViewUrl;
			}
		}

		public static string WebViewUrl
		{
			get
			{
				return BaseUrl + "?page=" + PageLoginEmail;
			}
		}

		#region Constructor

		public void Init (BaseOnboardingViewModel.NavObject nav)
		{
			base.Init (nav);
			hasFreeTrial = nav.HasFreeTrial;
		}

		public OnboardingLoginViewModel (ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService apiService, IInAppPurchaseService iapService,
		 	IBleConsoleService bleConsoleService, IThirdPartyLoginService thirdPartyLoginService,
			IDashboardWebviewCalls dashboardWebviewCalls, IFailedUploadMonitor failedUploadMonitor, IWolfAnalytics analytics, IWebViewUrlParameterService webViewUrlParameterService, IWebviewSettings webviewSettings, IWebViewDataService webViewDataService) : base (localSettings, featureFlagManager, apiService, thirdPartyLoginService, dashboardWebviewCalls, failedUploadMonitor, analytics, webViewUrlParameterService, webviewSettings, webViewDataService)
		{
			this.iapService = iapService;
			this.bleConsoleService = bleConsoleService;
		}

		#endregion

		#region Commands
		protected override async Task PostLoginSuccess ()
		{
			// The user id is taken after login, so the purchase lookup below is for the account
			// that just signed in.
			var userId = ApiService.CurrentlyAuthenticatedUserId;

			var failedPurchase = await iapService.FailedPurchaseForUser (userId);
			if (failedPurchase != null) {
				await HandleFailedPurchase (failedPurchase, userId);
			} else {
				await FinishLogin ();
			}
		}

		/// <summary>
		/// A purchase made before this login that could not be synced is synced now; when that fails
		/// the user is told, and on confirming it is dropped and the login finishes.
		/// </summary>
		async Task HandleFailedPurchase (InAppPurchaseOrder failedPurchase, string userId)
		{
			try
			{
				await iapService.SyncFailedPurchase (failedPurchase, userId);
			}
			catch (Exception e)
			{
				Log.Error ("Api", "Error syncing failed purchase", e);
				ShowSimpleConfirmationDialog (AppStrings.onboarding_payment_notice, AppStrings.onboarding_payment_finalize_error,
					async () => await OnConfirmSubscriptionError (userId), string.Empty, AppStrings.ok);
				// Returns without finishing the login; it continues only from the dialog's confirm
				// action.
				return;
			}

			await FinishLogin ();
		}

		async Task OnConfirmSubscriptionError(string userId)
		{
			// The failed purchase is cleared before FinishLogin, so it isn't found again on the
			// next login.
			await
			iapService.ClearFailedPurchase (userId);
			await FinishLogin ();
		}

		async Task FinishLogin ()
		{
			User currentUser = null;

			try
			{
				// If this fails, currentUser stays null, which later forces routing into the else
				// branch.
				currentUser = await User.GetMe(ApiService, false, true);
			}
			catch(Exception e)
			{
				Log.Error("Api", "Error retrieving user status" ,e);
			}

			var premium = currentUser?.Premium ?? false;

			if(!premium)
			{
				try
				{
					// Checked only when the user record doesn't show premium; any error leaves
					// premium false.
					premium = await RenewalStatus.CheckStatus(ApiService);
				}catch(Exception){}
			}

			// Personalization opens for a known user who is premium but hasn't completed
			// onboarding, or who has an invalid birthday whatever the premium state. For example,
			// a premium user with onboarding done and a valid birthday takes the else branch.
			if ( currentUser != null && ((premium && !localSettings.HasCompletedOnboarding (currentUser.Id)) || !currentUser.BirthdayIsValid) )
			{
				ShowViewModel<OnboardingPersonalizationViewModel> ((IMvxBundle)null, ShireViewParams.ClearStackToRequested());
			} else {
				// If the console is already connected, the scan is skipped. Otherwise
				// ShowBleScanningView makes the same premium choice after scanning, based on the
				// API service's current user.
				if (bleConsoleService.ConnectionState == ConsoleConnectionState.Connected) {
					if (premium) {
						NavigateToDashboardViewModel ();
					} else {
						ShowViewModel<OnboardingPreVideoViewModel> ((IMvxBundle)null, ShireViewParams.ClearStackToRequested());
					}
				} else {
					ShowBleScanningView ();
				}
			}
		}

		#endregion


		#region Helpers

		#endregion
	}
}
