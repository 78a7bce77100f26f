/*
 * Base for onboarding in-app-purchase wall screens. Once the web view finishes navigating, it
 * fetches pricing on a background task and then asks the app store for the subscription status,
 * which decides whether the free trial stays offered. HasFreeTrial starts true and is only ever
 * lowered, through DisableFreeTrial, which subclasses may override. If the subscription is active
 * and a logged-in user is premium, the screen navigates away instead, to personalization or to the
 * dashboard depending on onboarding progress. A store connection is opened for each check and
 * closed in a finally block, and a PropertyChanged handler is attached at construction and
 * detached on Dispose.
 */
namespace Wolf.Core.ViewModels.Onboarding
{
    using System;
    using System.Threading.Tasks;
    using fenreVio.Api;
    using fenreVio.Api.DataObjects;
    using fenreVio.Logger;
    using MvvmCross.Core.ViewModels;
    using Refit;
    using Wolf.Core.Analytics;
    using Wolf.Core.Services;
    using Wolf.Core.Services.InAppPurchase;
    using Wolf.Core.Services.WebView;
    using Wolf.Core.Source.Services.Webview;
    using Wolf.Core.ViewModels.Dashboard;
    using Wolf.Core.Services.UploadWorkoutLogs;
    using Shire.Core.Services;

    /// <summary>
    /// Base IAP wall view model.
    /// </summary>
    public abstract class BaseIapWallViewModel : BaseOnboardingViewModel
    {
        /// <summary>
        /// The iap service.
        /// </summary>
        public readonly IInAppPurchaseService iapService;
        /// <summary>
        /// Used only to report the billing-not-supported case, and called null-conditionally there,
        /// so a null instance is tolerated.
        /// </summary>
        private readonly IWolfAnalytics wolfAnalytics;

        /// <summary>
        /// Gets a value indicating whether this
        /// <see cref="T:Wolf.Core.ViewModels.Onboarding.BaseIapWallViewModel"/>
        /// should update free trial availability on load.
        /// </summary>
        /// <value>
        /// <c>true</c> if should update free trial availability on load;
        /// otherwise, <c>false</c>.
        /// </value>
        protected virtual bool ShouldUpdateFreeTrialAvailabilityOnLoad
        {
            // Subclasses return false to skip the store check after navigation, leaving
            // HasFreeTrial at its current value.
            get { return true; }
        }

        /// <inheritdoc/>
        public override bool DisableWebViewScrollingExceptWhenKeyboardIsShowing
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has free trial.
        /// </summary>
        /// <value><c>true</c> if has free trial; otherwise, <c>false</c>.</value>
        protected bool HasFreeTrial { get; private set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseIapWallViewModel"/> class.
        /// </summary>
        /// <param name="localSettings">Local settings.</param>
        /// <param name="featureFlagManager">Feature flag manager.</param>
        /// <param name="apiService">API service.</param>
        /// <param name="iapService">Iap service.</param>
        /// <param name="dashboardWebviewCalls">Dashboard Webview Calls.</param>
        /// <param name="failedUploadMonitor">The failed upload monitor.</param>
        /// <param name="wolfAnalytics">Analytics.</param>
        /// <param name="webViewUrlParameterService">Webview URL parameter service.</param>
        /// <param name="webviewSettings">Webview settings.</param>
        protected BaseIapWallViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService,
            IInAppPurchaseService iapService,
            IDashboardWebviewCalls dashboardWebviewCalls,
            IFailedUploadMonitor failedUploadMonitor,
            IWolfAnalytics wolfAnalytics,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings)
            : base(localSettings, featureFlagManager, apiService, dashboardWebviewCalls, failedUploadMonitor, webViewUrlParameterService, webviewSettings)
        {
            // The finally makes the PropertyChanged subscription happen once the service fields
            // are assigned; Dispose removes it.
            try
            {
                this.iapService = iapService;
                this.wolfAnalytics = wolfAnalytics;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        /// <inheritdoc/>
        public override void OnWebviewFinishedNavigating(object sender, EventArgs e)
        {
            base.OnWebviewFinishedNavigating(sender, e);

            if (ShouldUpdateFreeTrialAvailabilityOnLoad)
            {
                // Runs the pricing fetch and trial check on a thread-pool task, so the navigation
                // callback returns without waiting for store or network calls.
                Task.Run(PreFetchPricingAndUpdateTrialAvailability);
            }
        }

        /// <summary>
        /// Pres the fetch pricing and update trial availability.
        /// </summary>
        protected async Task PreFetchPricingAndUpdateTrialAvailability()
        {
            // Pricing must finish loading before the trial check starts, since the check runs only
            // after this await completes.
            await iapService.PreFetchPricingInfo();
            UpdateFreeTrialAvailability();
        }

        /// <summary>
        /// Updates the free trial availability.
        /// </summary>
        protected virtual async Task UpdateFreeTrialAvailability()
        {
            // The outer try/finally closes the store connection on every path, including when
            // OpenConnection returns false or throws.
            try
            {
                bool connected;

                try
                {
                    connected = await iapService.OpenConnection();

                    if (!connected)
                    {
                        DisableFreeTrial();
                        Log.Trace(Tag, "Could not connect to app store for subscription status check");
                    }
                    else
                    {
                        SubscriptionStatus subscriptionStatus = await iapService.GetSubscriptionStatus();

                        // Active checks the account, Expired withdraws the trial, and any other
                        // status leaves HasFreeTrial as it was; for example, a user with no
                        // subscription keeps the trial offered.
                        switch (subscriptionStatus)
                        {
                            case SubscriptionStatus.Active:
                                // An active store subscription with no signed-in account withdraws
                                // the trial without navigating anywhere.
                                if (!ApiService.HasLoggedInUser)
                                {
                                    DisableFreeTrial();
                                }
                                else
                                {
                                    try
                                    {
                                        // The renewal check's result is discarded, and an
                                        // ApiException from it is ignored so the user lookup below
                                        // still runs.
                                        await RenewalStatus.CheckStatus(ApiService);
                                    }
                                    catch (ApiException)
                                    {
                                    }

                                    User user = await User.GetMe(ApiService);
                                    // The user can be null; a null user or a Premium value of null
                                    // or false leaves the trial flag and the current screen
                                    // unchanged.
                                    bool? isPremium = user?.Premium;
                                    if (isPremium == true)
                                    {
                                        // A premium user who has not finished onboarding goes to
                                        // personalization; everyone else goes to the dashboard.
                                        if (!trackingService.HasCompletedOnboarding(user.Id))
                                        {
                                            ShowViewModel<OnboardingPersonalizationViewModel>();
                                        }
                                        else
                                        {
                                            NavigateToDashboardViewModel();
                                        }
                                    }
                                }

                                break;
                            case SubscriptionStatus.Expired:
                                DisableFreeTrial();
                                break;
                        }
                    }
                }
                catch (BillingNotSupportedException exc)
                {
                    // Reports the exception to analytics if available, then withdraws the trial,
                    // because purchases cannot happen on this device.
                    this.wolfAnalytics?.HandledInAppPurchaseException(exc);
                    DisableFreeTrial();
                    Log.Error(Tag, "In app billing is not supported.", exc);
                }
                catch (Exception exc)
                {
                    // Any other failure, including from the user and renewal API calls in the
                    // Active branch, also withdraws the trial.
                    DisableFreeTrial();
                    Log.Error(Tag, "Getting status error", exc);
                }
            }
            finally
            {
                await iapService.CloseConnection();
            }
        }

        /// <summary>
        /// Disables the free trial.
        /// </summary>
        protected virtual void DisableFreeTrial()
        {
            // One-way change: nothing in this class sets HasFreeTrial back to true.
            HasFreeTrial = false;
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            base.Dispose();
            // Detaches the handler attached in the constructor, pairing with
            // RegisterChangeHandlers.
            UnregisterChangeHandlers();
        }

        private void RegisterChangeHandlers()
        {
            // Subscribes the instance to its own PropertyChanged event; the handler body is empty
            // in this class.
            this.PropertyChanged += this.HandlePropertyChanged;
        }

        private void UnregisterChangeHandlers()
        {
            this.PropertyChanged -= this.HandlePropertyChanged;
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
        }
    }
}
