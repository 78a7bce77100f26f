using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using fenreVio.Api;
using Wolf.Core.Resources;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.MembershipPlan;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>The membership plan screen's prices from the stand-in's embedded SKUs, and the premium account's plan name.</summary>
    public class MembershipTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public MembershipTests(ApiServerFixture server) => this.server = server;

        [Fact]
        public async Task ThePlanScreenShowsTheSeedsPricesAndThePremiumAccountItsPlan()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("cyclist@example.com", "pedal-hard"));
            var screen = new MembershipPlanViewModel(app.Settings, app.Api, new WolfMembershipSettings(app.Api));
            await screen.Init(new BaseSignUpViewModel.NavObject { CameFromLoginOrJoin = true });
            Assert.False(screen.FailedLoad.Value);
            // 155.88 a year is 13 a month (rounded up), 14.99 a month shows 15
            Assert.Equal(13f, screen.YearlyPlanPrice.Value);
            Assert.Equal(15f, screen.MonthlyPlanPrice.Value);
            Assert.Equal("1 Year", screen.YearlyPlanName.Value);
            Assert.Equal(AppStrings.free, SettingsExtensions.SubscriptionTypeToStringMap(app.Api));

            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            Assert.Equal(AppStrings.fenrevio_coach_individual, SettingsExtensions.SubscriptionTypeToStringMap(app.Api));
        }

        /// <summary>On a built-in with no console yet, the free account's plan (after its log-in) goes back to the dashboard,
        /// not to the BLE pairing a built-in does not have (an empty screen whose Back opened the plan again).</summary>
        [Fact]
        public async Task OnABuiltInThePlansBackAfterTheLogInOpensTheDashboard()
        {
            var app = await App.Start(server.Url);
            app.Settings.IsBuiltIn = true;
            Assert.Equal(LoginResult.Success, await app.Api.Login("cyclist@example.com", "pedal-hard"));
            var screen = new MembershipPlanViewModel(app.Settings, app.Api, new WolfMembershipSettings(app.Api));
            await screen.Init(new BaseSignUpViewModel.NavObject { CameFromLoginOrJoin = true });
            screen.GoBack.Execute();
            Assert.Equal(typeof(Wolf.Core.ViewModels.Dashboard.DashboardViewModel), app.ShownTypes[^1]);
        }

        /// <summary>A page's upgrade request on a built-in (the free account's locked content): its membership dialog asks the
        /// account to activate a membership (it said the membership was active).</summary>
        [Fact]
        public async Task AnUpgradeAskedOnABuiltInTellsTheFreeAccountToActivateAMembership()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("cyclist@example.com", "pedal-hard"));
            var page = DispatchProxy.Create<IBehaviorContext, Page>();
            await new UpgradeService(DispatchProxy.Create<IDeviceInformation, BuiltIn>(), app.Api).Upgrade(page);
            var dialog = ((Page)(object)page).Dialog;
            Assert.Equal(AppStrings.fenrevio_subscription, dialog[0]);
            Assert.DoesNotContain("is active", dialog[1]);
        }

        /// <summary>The billing screen shown again (the card's Back) lists each state and country once, the state chosen
        /// kept (the lists were filled again at each showing, so the pickers held every state and country twice).</summary>
        [Fact]
        public async Task TheBillingScreenShownAgainListsEachStateOnce()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("cyclist@example.com", "pedal-hard"));
            var billing = new PaymentBillingInfoViewModel(app.Settings, new WolfMembershipSettings(app.Api));
            billing.IsVisible = true;
            var states = billing.States.Count;
            var chosen = billing.States[4];
            billing.BillingState.Value = chosen;
            billing.IsVisible = false;
            billing.IsVisible = true;
            Assert.Equal((states, 1), (billing.States.Count, billing.Countries.Count));
            Assert.Equal(chosen.State, billing.BillingState.Value.State);
        }

        internal class BuiltIn : App.NullProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name == "get_IsBuiltIn" ? true : base.Invoke(method, args);
        }

        internal class Page : App.NullProxy
        {
            public string[] Dialog;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "ShowSimpleConfirmationDialog")
                    Dialog = new[] { (string)args[0], (string)args[1] };
                return base.Invoke(method, args);
            }
        }
    }
}
