using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Music.FeedFm;
using Wolf.Core.Music.ViewModelResolvers;
using Wolf.Core.Music.ViewModels;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Music (job 12): with Feed.fm's flags on, the premium account gets the Feed.fm station and the station-changing
    /// audio settings in place of the plain music controls; the free account stays behind the premium gate.
    /// </summary>
    public class MusicTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public MusicTests(ApiServerFixture server) => this.server = server;

        [Theory]
        [InlineData("runner@example.com", "stride-4-miles", true)]
        [InlineData("cyclist@example.com", "pedal-hard", false)]
        public async Task OnlyThePremiumAccountGetsTheFeedFmStations(string email, string password, bool premium)
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login(email, password));
            var flags = new FeatureFlagManager(app.Api, null);
            foreach (var flag in new[] { FeatureFlags.WolfFeedFMFeature, FeatureFlags.WolfFeedFMFeaturePhone, FeatureFlags.WolfFeedFMManualWorkouts })
                flags.ToggleFeature(flag, true);
            var availability = new FeedFmAvailabilityService(flags, App.Null<IDeviceInformation>(), app.Api);

            var mix = new FeedFmNativeStationService(availability).FeedFmMixForWorkout(await Workout.Get(app.Api, "w-hill-1", true));
            var controls = new InWorkoutMusicControlsViewModelOverride(availability)
                .OverrideRequest(new MvxViewModelRequest(typeof(InWorkoutMusicControlsViewModel), null, null));

            Assert.Equal(premium, mix?.IsFeedFm == true);
            Assert.Equal(premium ? "cardio-v1" : null, mix?.StationId);
            Assert.Equal(premium ? typeof(InWorkoutAudioSettingsViewModel) : typeof(InWorkoutMusicControlsViewModel), controls.ViewModelType);
        }
    }
}
