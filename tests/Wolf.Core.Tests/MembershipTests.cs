using System.Threading.Tasks;
using fenreVio.Api;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.MembershipPlan;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>Job 4: the membership plan screen's prices from the stand-in's embedded SKUs, and the premium account's plan name.</summary>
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
    }
}
