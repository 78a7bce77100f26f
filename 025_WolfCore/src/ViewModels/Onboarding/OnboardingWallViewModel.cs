/*
 * Shows the marketing wall where onboarding starts, at a URL taken from the API environment. Once
 * the page loads, a background task prefetches pricing and checks the store subscription status.
 * That check sets the free-trial flag and button copy, or sends a logged-in premium subscriber
 * straight on. The page's call to action goes to payment for a logged-in user and to join
 * otherwise. Showing the view preloads the join and login pages, and a change of current user
 * flushes all cached web views. The user-change subscription made in the constructor is disposed
 * in Dispose.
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
using Wolf.Core.Services.InAppPurchase;
using fenreVio.Logger;
using Wolf.Core.ViewModels.PreLogin;
using MvvmCross.Core.ViewModels;
using fenreVio.Api;
using fenreVio.Api.Exceptions;
using Shire.Core.ShireMvx;
using Plugin.Connectivity;

namespace Wolf.Core.ViewModels.Onboarding
{
    public class OnboardingWallViewModel : BaseOnboardingViewModel, ISingletonScreen
    {
        #region Dependancy Injection
        readonly IInAppPurchaseService iapService;
        #endregion
        #region Fields
        private string email;
        private bool isActivationFlow;

        private IDisposable userChangeSubscription;
        #endregion
        #region Properties
        protected override string Url => WebViewUrl;
        /// <summary>
        /// Returns an empty string when no IFenrevioApiService is registered in the Mvx container.
        /// </summary>
        public static string WebViewUrl
        {
            get
            {
                string baseUrl = "";
                if (Mvx.TryResolve(out IFenrevioApiService apiService))
                {
                    baseUrl = (apiService.Environment as Util.WolfEnvironments.IWolfEnvironment).OnboardingMarketingUrl;
                }
                return baseUrl; 
            }
        }

        public override string LogTag => Tag;

        public override bool DisableWebViewScrollingExceptWhenKeyboardIsShowing { get { return false; } }
        #endregion
        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            // These three names are the calls the marketing page can make into this view model.
            bridge.Expose("handleCallToAction", HandleCallToAction);
            bridge.Expose("goToLogin", HandleGoToLogin);
            bridge.Expose("logout", HandleLogout);
        }

        /// <summary>
        /// Starts true, and only DisableFreeTrial sets it false. A call to action before the status
        /// check finishes therefore passes true.
        /// </summary>
        private bool hasFreeTrial = true;

        public OnboardingWallViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService,
            IInAppPurchaseService iapService) : base(localSettings, featureFlagManager, apiService)
        {
            this.iapService = iapService;
            // Each change of the current user id flushes the cached web views.
            userChangeSubscription = apiService.WhenCurrentUserIdChanged.Subscribe(OnUserChanged);
        }

        public void Init(NavObject nav)
        {
            base.Init(nav);
            email = nav.Email;
            // Email is forwarded to the join page; isActivationFlow picks the button copy in
            // DisableFreeTrial.
            isActivationFlow = nav.IsActivationFlow;
        }

		public override Task OnViewShown()
		{

			// The join and login pages are preloaded with this page's configs, so they are ready
			// when the call to action or the login button is used.
			webViewStore.PreloadWebView(OnboardingJoinViewModel.WebViewUrl, GetWebViewConfigs(), 45);
			webViewStore.PreloadWebView(OnboardingLoginViewModel.WebViewUrl, GetWebViewConfigs(), 45);
			return base.OnViewShown();
		}

		private void OnUserChanged(string newUserId)
        {
            // Flushing drops every preloaded page, so pages built while a different user was
            // current are not reused.
            webViewStore.FlushAll();
        }

        public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
        {
            base.WebViewFinishedNavigating(additionalConfigs);
            // Runs in the background. Pricing is fetched before the status check, and the task
            // UpdateFreeTrialAvailability returns is not awaited.
            Task.Run(async () =>
            {
                await iapService.PreFetchPricingInfo();
                UpdateFreeTrialAvailability();
            });
        }

        private async Task UpdateFreeTrialAvailability()
        {
            if (ApiService.HasLoggedInUser)
            {
                Bridge.Call("hideLoginButton");
            }

            try
            {
                
                // With no store connection the free trial is turned off, and the finally block
                // still closes the connection.
                if (!await iapService.OpenConnection())
                {
                    DisableFreeTrial();
                    Log.Trace(Tag, "Could not connect to app store for subscription status check");
                    return;
                }

                SubscriptionStatus status = await iapService.GetSubscriptionStatus();

                // Active with a logged-in user: the renewal check runs, then GetMe. A premium user
                // moves on to personalization or the dashboard; a non-premium user keeps the free
                // trial. Active without a user, or Expired, disables the trial. Any other status
                // changes nothing.
                if (status == SubscriptionStatus.Active && ApiService.HasLoggedInUser)
                {
                    // User is subscribed and logged in, skip onboarding edp video
                    try
                    {
                        // An ApiException from the renewal check is swallowed, so GetMe still
                        // runs.
                        await RenewalStatus.CheckStatus(ApiService);
                    }
                    catch (ApiException)
                    {
                    }
                    
                    User me = await User.GetMe(ApiService, force: false);
                    if (me.Premium ?? false)
                    {
                        if (!localSettings.HasCompletedOnboarding(me.Id))
                        {
                            ShowViewModel<OnboardingPersonalizationViewModel>();
                        }
                        else
                        {
                            NavigateToDashboardViewModel();
                        }
                    }
                    
                }
                else if (status == SubscriptionStatus.Expired)
                {
                    DisableFreeTrial();
                }
                else if (status == SubscriptionStatus.Active)
                {
                    DisableFreeTrial();
                }
            }
            catch (Exception ex)
            {
                // Any error turns off the free trial, so the copy does not offer a trial that
                // could not be confirmed.
                DisableFreeTrial();
                Log.Error(Tag, "Getting status error", ex);
            }
            finally
            {
                // Runs on every path, including the early return above.
                await iapService.CloseConnection();
            }
        }

        private void DisableFreeTrial()
        {
            hasFreeTrial = false;
            // For example, an activation flow or a signed-out visitor sees the create-account
            // copy, while a logged-in non-activation user sees the upgrade copy.
            if (isActivationFlow || !ApiService.HasLoggedInUser)
            {
                Bridge.Call("changeButtonCopy", new Dictionary<string, string>(){
                    {"copy",AppStrings.onboarding_wall_button_create_account}
                });
            }
            else
            {
                Bridge.Call("changeButtonCopy", new Dictionary<string, string>(){
                    {"copy",AppStrings.onboarding_wall_button_create_upgrade_membership}
                });
            }
        }

        private void HandleLogout()
        {
            // Logout is not awaited. The page is told to show the login button and to reset the
            // copy to create-account.
            ApiService.Logout();
            Bridge.Call("showLoginButton");
            Bridge.Call("changeButtonCopy", new Dictionary<string, string>()
            {
                {"copy", AppStrings.onboarding_wall_button_create_account}
            });
        }

        private void HandleCallToAction()
        {
            // A null ApiService counts as no logged-in user.
            if (ApiService?.HasLoggedInUser ?? false)
            {
                ShowViewModel<OnboardingPaymentViewModel>(new OnboardingPaymentViewModel.NavObject
                {
                    HasFreeTrial = hasFreeTrial
                });
            }
            else
            {
                ShowViewModel<OnboardingJoinViewModel>(new BaseOnboardingViewModel.NavObject
                {
                    Email = email,
                    HasFreeTrial = hasFreeTrial
                });
            }
        }

        private void HandleGoToLogin()
        {
            // When IsBuiltIn is set, the pre-login pager opens with its Fenrevio login child and
            // this wall closes; otherwise the onboarding login page opens.
            if (localSettings.IsBuiltIn)
            {
                ShowViewModel<PreLoginPagerViewModel>((IMvxBundle)null, ShireViewParams.ChildView<Prelogin.Login.LoginFenrevioViewModel>());
                DoClose();
            }
            else
            {
                ShowViewModel<OnboardingLoginViewModel>();
            }
        }

        public override void Dispose()
        {
            userChangeSubscription?.Dispose();
            userChangeSubscription = null;
            base.Dispose();
        }

    }
}
