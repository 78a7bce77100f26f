/*
 * Runs the in-app purchase for the plan-selection web page. The page calls MakePayment over the
 * bridge. HandleMakePayment lets one request through at a time, using a semaphore with a count of
 * one, and runs MakePaymentAsync on a worker thread. That method opens the store connection, reads
 * three keys from the page's dictionary, makes the purchase, records analytics and hands off to
 * ProcessPurchase. The outcome comes back through the IAP service observables subscribed in the
 * constructor: a successful sync moves on to personalization or the dashboard, and a failed sync
 * shows an error that logs the user out. Each failure branch ends in ShowError, whose dialog
 * confirm releases the semaphore; a user cancel releases it directly.
 */
using Wolf.Core.Resources;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Wolf.Core.Util;
using Refit;
using MvvmCross.Platform;
using System.Reactive.Subjects;
using PCLStorage;
using fenreVio.Api.DataObjects;
using Shire.Core.Services;
using Wolf.Core.Services;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.Dashboard;
using System.Threading;
using Wolf.Core.Services.InAppPurchase;
using fenreVio.Logger;
using Wolf.Core.ViewModels.PreLogin;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ShireMvx;
using fenreVio.Api;
using Wolf.Core.Services.WebView;

namespace Wolf.Core.ViewModels.Onboarding
{
	public class OnboardingPaymentViewModel : BaseOnboardingViewModel
	{
        /// <summary>
        /// The page name is used both in the URL and as webviewPath.
        /// </summary>
        static public string PagePayment = "plan-selection";
        #region Dependancy Injection
        /// <summary>
        /// Used as a busy flag. Wait(0) in HandleMakePayment takes it without blocking, and only
        /// ShowError's confirm callback and the user-cancelled branch release it.
        /// </summary>
        private readonly SemaphoreSlim processingPurchaseRequest = new SemaphoreSlim(1);
        private readonly IInAppPurchaseService iapService;
        /// <summary>
        /// Both subscriptions are made in the constructor and disposed and nulled in DoClose.
        /// </summary>
        private IDisposable purchaseSyncSubscription;
        private IDisposable syncErrorSubscription;
        private IWolfAnalytics wolfAnalytics;
        #endregion

        #region Fields
        /// <summary>
        /// Set by Init. WebViewFinishedNavigating reads HasFreeTrial from it, so Init must run
        /// before the page finishes navigating.
        /// </summary>
        private NavObject userInfo;
        private bool createdUser;
        #endregion

        #region Properties
        public static string WebViewUrl => BaseUrl + "?page=" + PagePayment;
        protected override string Url => WebViewUrl;
        /// <summary>
        /// The generic user message for purchase failures that have no more specific text.
        /// </summary>
        private string PurchaseErrorUserMessage = AppStrings.onboarding_payment_incomplete;

        public readonly INC<bool> IsProcessing = new NC<bool>();

        public override bool DisableWebViewScrollingExceptWhenKeyboardIsShowing { get { return false; } }

        #endregion

        /// <summary>
        /// Navigation parameters for this page, separate from BaseOnboardingViewModel.NavObject.
        /// The wall sets HasFreeTrial from its store check.
        /// </summary>
        public class NavObject
        {
            public bool HasFreeTrial { get; set; }
            public bool GoToWallOnClose { get; set; }
        }

        /// <summary>
        /// The payment page's configs on top of the base configs the web-view config service gives every page.
        /// </summary>
        public static async Task<IDictionary<string, string>> GetWebViewConfigs(IWebViewConfigService webViewConfigService)
        {
            // Base configs are loaded first, so the payment values copied over them win on any
            // shared key.
            var configs = await BaseOnboardingViewModel.GetWebViewConfigs(webViewConfigService);
            foreach (var pair in GetWebViewConfigs())
            {
                // The indexer overwrites an existing key instead of throwing.
                configs[pair.Key] = pair.Value;
            }
            return configs;
        }

        public static IDictionary<string, string> GetWebViewConfigs()
        {
            var configs = BaseOnboardingViewModel.GetWebViewConfigs();

            // Services are resolved from the Mvx container because this method is static and has
            // no injected fields.
            var localSettings = Mvx.Resolve<ILocalSettings>();
            var iapService = Mvx.Resolve<IInAppPurchaseService>();

            configs["softwareNumber"] = localSettings.SoftwareNumber.ToString();



            // For a Dictionary, Add throws on a key that is already present, unlike the indexer
            // used for softwareNumber.
            foreach (var pair in iapService.PricingInfo)
            {
                configs.Add(pair);
            }

            return configs;
        }

        public OnboardingPaymentViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService,
            IInAppPurchaseService iapService,
            IWolfAnalytics wolfAnalytics
            ) : base(localSettings, featureFlagManager, apiService)
		{
            webviewPath = PagePayment;

            this.iapService = iapService;
            this.wolfAnalytics = wolfAnalytics;

            // The purchase flow finishes here, not in MakePaymentAsync. The sync started by
            // ProcessPurchase reports success through this observable, and its value is ignored.
            purchaseSyncSubscription = iapService.OnPurchaseSynced.Subscribe((_) =>
            {
                ContinueFromSuccessfulPayment();
            });

            syncErrorSubscription = iapService.OnPurchaseSyncError.Subscribe(HandleFailedPurchaseSync);
		}

        public void Init(NavObject nav)
        {
            userInfo = nav;
        }

        /// <summary>
        /// Disposing and nulling the subscriptions stops later sync events from navigating away
        /// from a closed page. The semaphore is disposed along with them.
        /// </summary>
        protected override void DoClose()
        {
            purchaseSyncSubscription?.Dispose();
            purchaseSyncSubscription = null;
            syncErrorSubscription?.Dispose();
            syncErrorSubscription = null;
			processingPurchaseRequest.Dispose();
            base.DoClose();
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            // Each newly built bridge starts with the processing indicator off.
            IsProcessing.Value = false;
            Bridge = bridge;
            // The page calls MakePayment with a dictionary that carries membershipSku, paymentType
            // and kitOrItemId.
            Bridge.Expose("MakePayment", new Action<IDictionary<string, string>>(HandleMakePayment));
        }

		public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
		{
			if (additionalConfigs == null)
			{
                additionalConfigs = new Dictionary<string, string>();
			}

            // The "hasFreeTrial" key is added only when true; otherwise it is absent rather than
            // "false".
            if (userInfo.HasFreeTrial)
            {
                additionalConfigs["hasFreeTrial"] = "true";
            }

            // If the token or its AccessToken is missing, bearerToken is left out and an error is
            // logged, but the page still gets the other configs.
            var accessToken = ApiService.Token?.AccessToken;
            if (accessToken == null)
            {
                Log.Error(Tag, "ERROR: PaymentViewModel is shown with no user logged in.");
            }
            else
            {
                additionalConfigs["bearerToken"] = accessToken;
            }

            base.WebViewFinishedNavigating(additionalConfigs);
		}

        private void ShowBillingError(string messageForUser, string messageForLogs, bool goToWall = false)
        {
            Action action = () =>
            {
                ShowViewModel<OnboardingWallViewModel>((IMvxBundle)null, ShireViewParams.ClearStackToRequested());
            };

			// With goToWall false, confirming the dialog only releases the semaphore and leaves
			// the user on this page.
			ShowError(messageForUser, messageForLogs, goToWall ? action : null);
        }

		private void HandleFailedPurchaseSync(InAppPurchaseException ex)
		{
            // A failed sync shows the exception's user message. On confirm, the user is logged out
            // and the wall opens with the stack cleared.
            ShowError(ex.UserError, ex.Message, async () =>
            {
                await ApiService.Logout();
                ShowViewModel<OnboardingWallViewModel>((IMvxBundle)null, ShireViewParams.ClearStackToRequested());
            });
		}

        private void ShowError(string messageForUser, string messageForLogs, Action onConfirm = null)
        {
            // The busy indicator is cleared before the dialog, so the page is interactive again
            // once the dialog closes.
            IsProcessing.Value = false;
			Log.Error(Tag, string.Format(AppStrings.onboarding_payment_purchasing_sub_error, messageForLogs));

			// Make sure that we aren't in a billing state
			try
			{
				// CloseConnection is not awaited. The OnlyOnFaulted continuation logs an
				// asynchronous failure, and the catch below handles a synchronous throw.
				iapService?.CloseConnection().ContinueWith(
					t => Log.Error(Tag, "Could not close IAP Service connection", t.Exception),
					TaskContinuationOptions.OnlyOnFaulted);
			}
			catch (Exception ex)
			{
				Log.Error(Tag, "Could not close IAP Service connection", ex);
			}

			this.ShowSimpleConfirmationDialog(AppStrings.onboarding_payment_notice, messageForUser, () =>
			{
				// Releasing only on confirm keeps any MakePayment call made while the dialog is
				// open ignored.
				processingPurchaseRequest.Release();
                onConfirm?.Invoke();
			}, string.Empty, AppStrings.ok);
        }

		private void HandleMakePayment(IDictionary<string, string> obj)
		{
			// Check to see if we're already trying to make a purchase.  Do this
			// by seeing if we can get the semaphore with a 0 ms timeout.
			if (processingPurchaseRequest?.Wait(0) ?? false)
			{
				// Moves the purchase off the bridge callback's thread. The bool result of
				// MakePaymentAsync is discarded.
				Task.Run(async () =>
				{
					await MakePaymentAsync(obj);
				});
			}
		}

		private async Task<bool> MakePaymentAsync(IDictionary<string, string> obj)
		{
			Log.Trace(Tag, $"IAP> started");

			// Set before the store connection attempt. Every failure path clears it through
			// ShowError, or through the cancel branch.
			IsProcessing.Value = true;
            
			// Make sure that we can open the app store

			try
			{
				if (!await iapService.OpenConnection())
				{
                    ShowBillingError(AppStrings.onboarding_payment_billing_connection_error, "Could not connect to IAP store");
					return false;
				}
			}
			catch (InAppPurchaseException ex)
			{
				Log.Error(Tag, "Error opening IAP service connection", ex);
                // IsFatalError decides whether confirming the dialog sends the user back to the
                // wall.
                ShowBillingError(ex.UserError, ex.Message, ex.IsFatalError);
				return false;
			}

			// Parse input

			string membershipSku = string.Empty;
            string paymentType = string.Empty;
            string kitOrItemId = string.Empty;
			
			try
			{
				// A missing key throws KeyNotFoundException and a null obj throws
				// NullReferenceException; the catch below handles both.
				membershipSku = obj["membershipSku"];
				paymentType = obj["paymentType"];
				kitOrItemId = obj["kitOrItemId"];
			}
			catch (Exception ex)
			{
				Log.Fatal(Tag, "Error parsing web's MakePayment info.", ex);
				ShowBillingError(AppStrings.onboarding_payment_parsing_payment_error, $"Error parsing payment info. obj was {(obj == null ? "null" : Newtonsoft.Json.JsonConvert.SerializeObject(obj))} Exception: {ex}");
				return false;
			}

			// Make the purchase

			try
			{
				Log.Trace(Tag, "IAP> Prompting the user to purchase");
				// A false result counts as a failure, and the true flag sends the user to the wall
				// after confirming.
				if (!await iapService.MakePurchase(membershipSku))
				{
					ShowBillingError(PurchaseErrorUserMessage, "IAP> Purchase returned a null value.", true);
					return false;
				}
			}
			catch (Plugin.InAppBilling.InAppBillingPurchaseException ex)
			{
				Log.Fatal(Tag, "IAB error making native purchase.", ex);
				await HandlePurchaseException(ex);
				return false;
			}
			catch (SubscriptionActiveException ex)
            {
                ShowBillingError(ex.UserError, ex.Message);
                return false;
            }
			catch (Exception ex)
			{
				Log.Fatal(Tag, "Unknown error making native IAP.", ex);
                ShowBillingError(PurchaseErrorUserMessage, $"Error purchasing subscription: {ex}");
				return false;
			}

			Log.Trace(Tag, "IAP> Purchase was successful.");
			// Analytics receives the whole dictionary from the web page.
			wolfAnalytics.SuccessfulInAppPurchase(obj);

			// wait for purchase to be synced and continue
			await iapService.ProcessPurchase(paymentType, kitOrItemId);

			return true;
		}

        private async Task HandlePurchaseException(Plugin.InAppBilling.InAppBillingPurchaseException exception)
        {
            // Some purchase errors have special handling
            if (exception.PurchaseError != Plugin.InAppBilling.PurchaseError.UserCancelled)
            {
                Log.Fatal(Tag, $"IAB error making native IAP, purchase error: {exception.PurchaseError}", exception);
                Log.Error(Tag, $"InAppBillingPurchaseException making purchase, purchase error: {exception.PurchaseError}", exception);
            }

            switch (exception.PurchaseError)
            {
                // A cancel shows no dialog, so this branch itself must close the connection, clear
                // the indicator and release the semaphore that ShowError would otherwise release.
                case Plugin.InAppBilling.PurchaseError.UserCancelled:
                    Log.Trace(Tag, "User cancelled purchase");
                    await iapService.CloseConnection();
                    IsProcessing.Value = false;
                    processingPurchaseRequest?.Release();
                    break;

                // Both store-unavailable errors share the connecting-to-store message, without
                // going to the wall.
                case Plugin.InAppBilling.PurchaseError.BillingUnavailable:
                case Plugin.InAppBilling.PurchaseError.AppStoreUnavailable:
                    ShowBillingError(AppStrings.onboarding_payment_connecting_to_store_error, $"Error purchasing subscription: {exception}");
                    break;

                default:
                    ShowBillingError(PurchaseErrorUserMessage, $"Error purchasing subscription: {exception}");
                    break;
            }
        }

        private void ContinueFromSuccessfulPayment()
        {
            Log.Trace(Tag, "IAP> Continuing on from Payment ViewModel.");
            IsProcessing.Value = false;

            // The completed-onboarding flag is checked per user id. A user without it goes to
            // personalization; otherwise the user goes to the dashboard.
            if (!localSettings.HasCompletedOnboarding(ApiService.CurrentlyAuthenticatedUserId))
            {
                ShowViewModel<OnboardingPersonalizationViewModel>();
            }
            else
            {
                NavigateToDashboardViewModel();
            }
        }
    }
}
