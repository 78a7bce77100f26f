/*
 * Backs the membership screen. Init reads the signed-in user's premium flag and expiration once
 * and sets the bound strings and card flags from them. The commands hand upgrade and management
 * off to an optional subscription service, or open the membership plan screen. When no
 * IManageSubscriptionService is supplied, the links are empty and its commands do nothing.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using fenreVio.Api;
using DataObjects = fenreVio.Api.DataObjects;
using Wolf.Core.ViewModels.MembershipPlan;

namespace Wolf.Core.ViewModels.Settings.MyProfile
{
    public class MyMembershipViewModel : BaseViewModel
    {
        [DependsOn("fenrevioApi")]
        public bool IsNotPremium
        {
            // A null Premium counts as not premium.
            get { return !fenrevioApi.CurrentlyAuthenticatedUser.Premium.GetValueOrDefault(); }
        }

        private readonly IFenrevioApiService fenrevioApi;
        public readonly INC<string> ExpirationDateStr = new NC<string>();
        public readonly INC<string> MembershipTypeStr = new NC<string>();

        public readonly INC<bool> IsPremium = new NC<bool>();
        public readonly INC<bool> HideUpgrade = new NC<bool>();
        public ICommand OpenUpgrade
        {
            get
            {
                return new MvxCommand(DoOpenUpgrade);
            }
        }

        /// <summary>
        /// The membership cards: upgrade for a user without premium, manage for one with it; each opens the
        /// membership site through the subscription service (the store's page for a store subscription).
        /// </summary>
        public readonly INC<bool> ShowUpgradeMembership = new NC<bool>();
        public readonly INC<bool> ShowManageMembership = new NC<bool>();
        public readonly INC<bool> ShowExpirationDate = new NC<bool>();
        public readonly INC<string> MembershipInfo = new NC<string>();
        public readonly INC<string> ManageMembershipLink = new NC<string>();

        /// <summary>
        /// The link is reread from the service on each access and is empty when no service was
        /// supplied.
        /// </summary>
        public string UpgradeMembershipLink => manageSubscriptionService?.GetUpgradeMembershipLink() ?? string.Empty;
        /// <summary>
        /// It falls back to a completed task, so the async command still has something to await
        /// when there is no service.
        /// </summary>
        public ICommand ManageMembershipCommand => new MvxAsyncCommand(() => manageSubscriptionService?.ManageMembershipSubscription() ?? Task.CompletedTask);
        public ICommand UpgradeFenrevioMembershipCommand => new MvxCommand(() => manageSubscriptionService?.UpgradeFenrevioMembership());
        public ICommand ManageFenrevioMembershipCommand => new MvxCommand(() => manageSubscriptionService?.ManageFenrevioMembershipSubscription());

        private readonly IManageSubscriptionService manageSubscriptionService;

        public MyMembershipViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IManageSubscriptionService manageSubscriptionService = null) : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.manageSubscriptionService = manageSubscriptionService;
        }

        public void Init()
        {
            // Only an explicit true counts as premium; a null user or a null Premium both give
            // false.
            IsPremium.Value = fenrevioApi.CurrentlyAuthenticatedUser?.Premium == true;
            // The upgrade action is hidden for premium users and wherever IsBuiltIn is false.
            HideUpgrade.Value = IsPremium.Value || !localSettings.IsBuiltIn;

            if (fenrevioApi.CurrentlyAuthenticatedUser?.Expiration != null)
            {
                // The date is formatted as the full month name, a two-digit day and a four-digit
                // year, in the current culture.
                ExpirationDateStr.Value = fenrevioApi.CurrentlyAuthenticatedUser?.Expiration?.ToString("MMMM dd, yyyy");
            }
            else
            {
                // Without an expiration the field shows a fixed localized string instead, and
                // ShowExpirationDate below is false.
                ExpirationDateStr.Value = AppStrings.settings_myprofile_secondary_expiration;
            }

            MembershipTypeStr.Value = SettingsExtensions.SubscriptionTypeToStringMap(fenrevioApi);

            // The two cards exclude each other: exactly one shows, chosen by IsPremium.
            ShowUpgradeMembership.Value = !IsPremium.Value;
            ShowManageMembership.Value = IsPremium.Value;
            ShowExpirationDate.Value = fenrevioApi.CurrentlyAuthenticatedUser?.Expiration != null;
            ManageMembershipLink.Value = manageSubscriptionService?.GetManageMembershipLink() ?? string.Empty;
            // The manage link is inserted into the localized info text; without a service it is
            // the empty string.
            MembershipInfo.Value = string.Format(AppStrings.settings_membership_info_details, ManageMembershipLink.Value);
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            RegisterForStartButton();
        }

        private void DoOpenUpgrade()
        {
            DoClose();
            ShowViewModel<MembershipPlanViewModel>();
        }
    }
}
