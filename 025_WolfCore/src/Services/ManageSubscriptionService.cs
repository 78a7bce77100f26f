/*
 * Opens membership pages in the browser. ManageMembershipSubscription first asks the in-app
 * purchase service for the subscription status. An active store subscription sends the user to the
 * platform store's subscription page, and any other status or a lookup error sends them to the
 * membership page. The remaining methods open or return fixed links.
 */
using fenreVio.Logger;
using Shire.Core.Util.Hardware;
using System;
using System.Threading.Tasks;
using Wolf.Core.Services.InAppPurchase;

namespace Wolf.Core.Services
{
    public class ManageSubscriptionService : IManageSubscriptionService
    {
        /// <summary>
        /// Scheme-less forms, returned only by the two getters.
        /// </summary>
        private const string UpgradeMembershipLink = "www.fitness-maker.example/upgrade";
        private const string ManageMembershipLink = "www.fitness-maker.example/membership";
        private const string Tag = nameof(ManageSubscriptionService);

        /// <summary>
        /// GetStoreLink picks one of these by platform.
        /// </summary>
        private const string GoogleStoreLink = "https://play.google.com/store/account/subscriptions";
        private const string AppleStoreLink = "https://apps.apple.com/account/subscriptions";

        private readonly IBrowserService _browserService;
		private readonly IInAppPurchaseService _inAppPurchaseService;
		private readonly IHardwareInfo _hardwareInfo;

		/// <summary>
		/// Full https forms, set in the constructor and opened by the browser methods.
		/// </summary>
		private readonly string _manageFenrevioSubscriptionLink;
        private readonly string _upgradeFenrevioSubscriptionLink;

        public ManageSubscriptionService(IBrowserService browserService, IInAppPurchaseService inAppPurchaseService, IHardwareInfo hardwareInfo)
        {
            _browserService = browserService;
            _inAppPurchaseService = inAppPurchaseService;
            _hardwareInfo = hardwareInfo;

            _manageFenrevioSubscriptionLink = "https://www.fitness-maker.example/membership";
            _upgradeFenrevioSubscriptionLink = "https://www.fitness-maker.example/upgrade";
        }
		
		public async Task ManageMembershipSubscription()
        {
            // The helper catches its own errors, so a failed status lookup still opens a page.
            var whereToGoLink = await GetLinkBasedOnAppSubscriptionStatus();
		
			_browserService.OpenUrl(whereToGoLink);
        }
        
        public void ManageFenrevioMembershipSubscription()
        {
            _browserService.OpenUrl(_manageFenrevioSubscriptionLink);
        }

        public void UpgradeFenrevioMembership()
        {
            _browserService.OpenUrl(_upgradeFenrevioSubscriptionLink);
        }

        /// <summary>
        /// Returns the scheme-less constant, not the https link that UpgradeFenrevioMembership opens.
        /// </summary>
        public string GetUpgradeMembershipLink()
        {
            return UpgradeMembershipLink;
        }

        public string GetManageMembershipLink()
        {
            return ManageMembershipLink;
        }


        private async Task<string> GetLinkBasedOnAppSubscriptionStatus()
        {
            try
            {
                // The connection is opened, queried and closed in order. Any exception in the try
                // block returns the membership link.
                await _inAppPurchaseService.OpenConnection();
                var status = await _inAppPurchaseService.GetSubscriptionStatus();
                await _inAppPurchaseService.CloseConnection();

                // Only Active goes to the store. None, Expired and every other value fall through
                // to the membership page.
                switch (status)
                {
                    case SubscriptionStatus.Active:
                        return GetStoreLink();
                    case SubscriptionStatus.None:
                    case SubscriptionStatus.Expired:
                    default:
                        return _manageFenrevioSubscriptionLink;
                }
            }
            catch (Exception e)
            {
                Log.Trace(Tag, $"Can't to get InAppSubscription status!", e);
                return _manageFenrevioSubscriptionLink;
            }
        }

        private string GetStoreLink()
        {
            // Every platform that is not Android gets the Apple link.
            return _hardwareInfo.IsAndroid ? GoogleStoreLink : AppleStoreLink;
        }
    }
}
