using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Google;
using fenreVio.Api.Google.Elevations;
using MvvmCross.Platform;
using Shire.Core.PropertyDependency.Registrars;
using Shire.Core.Services;
using Shire.Core.Services.Maps;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.DrawMap;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Draw a route: the points drawn on the route-drawing screen give the route's distance, its
    /// elevation gain and the workout's incline controls.
    /// </summary>
    public class DrawMapTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public DrawMapTests(ApiServerFixture server) => this.server = server;

        [Fact]
        public async Task DrawnPointsGiveTheRouteDistanceAndElevationGain()
        {
            var app = await App.Start(server.Url);
            DependencySetup.InitializeDependencySupport();
            var terrain = new Terrain();
            var drawMap = new DrawMapViewModel(app.Settings, terrain, App.Null<fenreVio.Api.Gateway.IIFitGatewayApiService>(),
                App.Null<MvvmCross.Plugins.Location.IMvxLocationWatcher>(), new ElevationGainWorkoutControlService(new RouteElevationService(terrain)),
                new PreferenceResolver(app.Settings, app.Api), App.Null<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>(), app.Api,
                App.Null<Shire.Core.Wifi.IWifiIconService>(), Mvx.Resolve<IFeatureFlagManager>());
            // what the screen's view does when it is bound
            Mvx.GetSingleton<INotifyChangedRegistrar>().InitializeNotifyChangeCallbacks(drawMap);
            drawMap.IsMetric.Value = true;
            drawMap.WorkoutSpeed.Value = 9; // the screen's speed (kph), which its start sets from the console type

            // One point is no route yet: no distance, nothing to save.
            drawMap.RoutePoints.Value = new List<LatLng> { new LatLng(47.000, 8.000) };
            await Task.Delay(200);
            Assert.Equal(0, drawMap.TotalDistance);
            Assert.False(drawMap.SaveEnabled);

            // Up a 90 m hill, along its top, and down again: about 1 km each way.
            drawMap.RoutePoints.Value = new List<LatLng>
            {
                new LatLng(47.000, 8.000), new LatLng(47.009, 8.000), new LatLng(47.009, 8.013), new LatLng(47.000, 8.013)
            };
            for (int i = 0; i < 200 && !drawMap.SaveEnabled; i++)
                await Task.Delay(50);

            Assert.InRange(drawMap.TotalDistance, 2950, 3030);
            Assert.Equal(90, drawMap.VerticalGain.Value, 3);
            Assert.Equal(90, drawMap.DisplayedVerticalGain);
            Assert.False(drawMap.WorkoutMetricsError.Value);
            Assert.Equal(4, drawMap.RouteElevationPoints.Value.Count);
            var inclines = drawMap.WorkoutControls.Value.Where(c => c.Type == fenreVio.Api.DataObjects.Workout.Control.ControlType.Incline).ToList();
            Assert.True(inclines.First().Value > 8 && inclines.Last().Value < -8, string.Join(", ", inclines.Select(c => c.Value)));
            // the workout runs at the screen's speed, and its last incline comes after about 3 km at 2.5 m/s
            Assert.Equal(2.5, drawMap.WorkoutControls.Value.First().Value, 3);
            Assert.InRange(inclines.Last().At, 1180, 1212);
        }

        /// <summary>A route saved on a device west of UTC (Denver) goes out with the instant it was made: its created
        /// was posted as the local clock read as UTC, seven hours early.</summary>
        [Fact]
        public async Task ASavedRoutesCreatedIsTheInstantItWasSavedWhateverTheTimeZone()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "America/Denver");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var app = await App.Start(server.Url);
                await app.Api.Login("runner@example.com", "stride-4-miles");
                var save = new SaveDrawMapViewModel(app.Settings, app.Api, null, null, null);
                save.Init(new SaveDrawMapViewModel.NavObject { WorkoutTitle = "Loop", JsonControls = "[{\"at\":0,\"value\":2.5,\"type\":\"mps\"},{\"at\":600,\"value\":2.5,\"type\":\"mps\"}]",
                    JsonLatLng = "[{\"lat\":47.0,\"lng\":8.0},{\"lat\":47.009,\"lng\":8.0}]" });
                await save.SaveWorkout.ExecuteAsync();
                Assert.False(save.SaveError.Value);
                var saved = server.Store.Seed["workouts"].AsArray().Last();
                Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - long.Parse(saved["created"].ToString()), 0, 60000);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        /// <summary>A drawn route saved without controls whose elevation lookup fails (no network): the save ends with its
        /// error shown; the failure escaped the save and left it saving.</summary>
        [Fact]
        public async Task ASaveWhoseElevationLookupFailsShowsTheErrorAndStopsSaving()
        {
            var app = await App.Start(server.Url);
            var save = new SaveDrawMapViewModel(app.Settings, app.Api, null, new FailingElevation(), new PreferenceResolver(app.Settings, app.Api));
            save.Init(new SaveDrawMapViewModel.NavObject { WorkoutTitle = "Loop", JsonLatLng = "[{\"lat\":47.0,\"lng\":8.0},{\"lat\":47.009,\"lng\":8.0}]" });
            try { await save.SaveWorkout.ExecuteAsync(); } catch (System.Net.Http.HttpRequestException) { }
            Assert.True(save.SaveError.Value);
            Assert.False(save.IsSaving.Value);
        }

        class FailingElevation : IElevationGainWorkoutControlService
        {
            public IRouteElevationService RouteElevationService => null;
            public Task<Shire.Core.ElevationGainWorkoutControlResult> CalculateElevationGainAndWorkoutControls(List<LatLng> routeCoordinates, bool isMetric, double? initialSpeed = null)
                => Task.FromException<Shire.Core.ElevationGainWorkoutControlResult>(new System.Net.Http.HttpRequestException("no network"));
        }

        /// <summary>The maps service's elevation lookup over a plain terrain: 10 m higher each 0.001 degree north
        /// of 47; its other lookups find nothing.</summary>
        class Terrain : IGoogleApiService, IGoogleApi
        {
            public IBlobCache Cache { get; } = new InMemoryBlobCache();
            public IGoogleApi Service => this;
            public string Key => "key";
            public string Language => null;

            public Task<Elevation> Elevation(string locations, string key) => Task.FromResult(new Elevation
            {
                Status = BaseGoogleDataObject.ResponseStatusType.OK,
                Results = locations.Split('|').Select(p => p.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray())
                    .Select(p => new ElevationResults { Location = new LatLng(p[0], p[1]), Elevation = Math.Round((p[0] - 47) * 10000, 6) }).ToList(),
            });

            public Task<PlaceAutoComplete> PlaceAutoComplete(string input, string key, string language = null) => Task.FromResult<PlaceAutoComplete>(null);
            public Task<Geocode> ReverseGeocode(string latlng, string key, string language = null) => Task.FromResult<Geocode>(null);
            public Task<Geocode> GeocodeByPlaceId(string placeId, string key, string language = null) => Task.FromResult<Geocode>(null);
            public Task<Directions> Directions(string origin, string destination, string mode, string key, string language = null) => Task.FromResult<Directions>(null);
        }
    }
}
