/*
 * Exercises FenrevioApiService and its data objects end to end against the in-process server
 * started by the class fixture. Each test builds its own service with in-memory caches, signs in
 * where it needs to, then reads or changes data through static helpers such as User.GetMe or
 * Workout.Get, and checks what lands in SecureCache. TestSupport.Offline swaps the process-wide
 * connectivity report, so any answer given offline must come from the cache, and anything uncached
 * fails with ConnectivityException. The server is shared by the whole class, so data one test
 * changes on it, such as unit settings, is still there for later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using fenreVio.Api.Support;
using Xunit;

namespace fenreVio.Api.Tests
{
    /// <summary>Sign-in, the user's settings, the workouts and the environment through FenrevioApiService and the data objects, against the stand-in server.</summary>
    public class FenrevioApiServiceTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// xUnit creates this once for the class through IClassFixture and passes the same instance
        /// to every test.
        /// </summary>
        readonly ApiServerFixture server;

        public FenrevioApiServiceTests(ApiServerFixture server) => this.server = server;

        [Fact]
        public async Task Sign_in_keeps_and_refreshes_the_token_and_a_wrong_password_is_refused()
        {
            // A new service per test keeps tokens, kept accounts and cache entries apart between
            // tests, while the server stays shared.
            var api = TestSupport.NewService(server.Url);
            // A refused password returns InvalidPassword and leaves no signed-in user behind.
            Assert.Equal(LoginResult.InvalidPassword, await api.Login("runner@example.com", "wrong"));
            Assert.False(api.HasLoggedInUser);

            Assert.Equal(LoginResult.Success, await api.Login("runner@example.com", "stride-4-miles"));
            var first = api.Token.AccessToken;
            // The token is also stored in SecureCache under the user id followed by -auth-token,
            // and u1 is the runner's id.
            Assert.Equal(first, (await api.SecureCache.GetObject<AuthToken>("u1-auth-token")).AccessToken);
            Assert.Equal(first, await api.GetToken());

            // Under an hour left: the next GetToken refreshes, keeps the new token, and the server takes it.
            api.Token.CreatedAt = DateTime.Now.AddHours(-2);
            var refreshed = await api.GetToken();
            // A different value shows the refresh reached the server and did not just hand back
            // the held token.
            Assert.NotEqual(first, refreshed);
            Assert.Equal(refreshed, (await api.SecureCache.GetObject<AuthToken>("u1-auth-token")).AccessToken);
            // Me succeeding shows that the server accepts the refreshed token, not only that the
            // client stored it.
            Assert.Equal("u1", (await api.Service.Me()).Id);

            // A token the server no longer takes (401): the handler refreshes with the refresh token and asks again.
            var refresh = api.Token.RefreshToken;
            // Only the in-memory access token is changed, so the next call is answered with a 401.
            api.Token.AccessToken = "revoked";
            Assert.Equal("u1", (await api.Service.Me()).Id);
            // A new refresh token shows that the retry went through a refresh and did not replay
            // the old access token.
            Assert.NotEqual(refresh, api.Token.RefreshToken);
        }

        [Fact]
        public async Task Me_settings_preferences_sign_out_and_accounts_kept_apart()
        {
            var api = TestSupport.NewService(server.Url);
            // The username works as well as the e-mail.
            Assert.Equal(LoginResult.Success, await api.Login("runner", "stride-4-miles"));
            // A second account is kept beside the first and becomes the current one, as GetMe
            // below shows.
            Assert.Equal(LoginResult.Success, await api.Login("cyclist@example.com", "pedal-hard"));
            // An account already kept is matched by name or e-mail, any case, without asking the server.
            Assert.Equal(LoginResult.AlreadyLoggedIn, await api.Login("RUNNER@example.com", "not-checked-again"));

            // The cyclist's settings and preferences come back as the server holds them: imperial
            // units and beginner level.
            var me = await User.GetMe(api);
            Assert.Equal("cyclist", me.Username);
            Assert.Equal("imperial", me.Settings.UnitSystem);
            Assert.Equal("beginner", me.Preferences.FitnessLevel);

            me.Settings.UnitSystem = "metric";
            await me.UpdateSettings(api);
            // force: true skips any cached settings, so this reads what the server stored after
            // UpdateSettings.
            Assert.Equal("metric", (await me.GetSettings(api, force: true)).UnitSystem);

            // SwitchUser takes the user id, not the name, and makes the runner current without a
            // new sign-in.
            await api.SwitchUser("u1");
            var runner = await User.GetMe(api);
            Assert.Equal("runner", runner.Username);
            Assert.Equal("endurance", runner.Preferences.FitnessGoal);
            // The ids are ordered before the comparison so the test does not depend on the order
            // in which kept accounts come back.
            Assert.Equal(new[] { "u1", "u2" }, (await api.GetAuthenticatedUsers()).Select(u => u.Id).OrderBy(x => x));

            // Logout signs out only the current user, u1 here; u2 stays kept, but no user is
            // current afterwards.
            await api.Logout();
            Assert.False(api.HasLoggedInUser);
            Assert.Equal("u2", (await api.GetAuthenticatedUsers()).Single().Id);
            // The signed-out user's token is removed from SecureCache, so reading it throws
            // KeyNotFoundException, as Akavache does for a missing key.
            await Assert.ThrowsAsync<KeyNotFoundException>(async () => await api.SecureCache.GetObject<AuthToken>("u1-auth-token"));
        }

        [Fact]
        public async Task Console_workouts_and_workouts_by_id_come_from_the_cache_the_second_time()
        {
            var api = TestSupport.NewService(server.Url);
            var console = await ConsoleWorkouts.Get(api, 392570);
            // Distinct drops ids that several groups share; the expected list also fixes the order
            // in which they first appear.
            var ids = console.Groups.SelectMany(g => g.WorkoutIds).Distinct().ToList();
            Assert.Equal(new[] { "w-hill-1", "w-hill-2", "w-map-1", "w-video-1" }, ids);

            // The workouts come back in the order of the ids asked for, which the next line
            // checks.
            var workouts = await Workout.GetWorkouts(api, ids);
            Assert.Equal(ids, workouts.Select(w => w.Id));
            // The second workout targets meters, while the JSON below shows the first one targets
            // seconds.
            Assert.Equal(Workout.TargetType.Meters, workouts[1].Target);
            Assert.Equal(4, workouts[0].Controls.Count);
            // Written back (the cache, a drawn route's post) under the API's own names.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(workouts[0], api.JsonSerializerSettings);
            // The snake-case property names and enum strings must match the API's values: seconds
            // for the target, mps and incline for control types.
            Assert.Contains("\"target_type\":\"seconds\"", json);
            Assert.Contains("\"type\":\"mps\"", json);
            Assert.Contains("\"type\":\"incline\"", json);
            var map = await Workout.Get(api, "w-map-1", 392570);
            // The point 10000 m along the drawn path must lie north of 41.744, which shows the
            // path was parsed and walked.
            Assert.True(map.Geo.Path.LatLngAtMeter(10000).Latitude > 41.744);

            // Offline, the client refuses to send, so these can only come from the cache.
            await TestSupport.Offline(async () =>
            {
                // These are the same ids and map workout as above, now served from the cache that
                // the first calls filled.
                Assert.Equal(ids, (await Workout.GetWorkouts(api, ids)).Select(w => w.Id));
                Assert.Equal("River Path", (await Workout.Get(api, "w-map-1", 392570)).Title);
                // Not cached: refused before sending.
                await Assert.ThrowsAsync<ConnectivityException>(() => Workout.Get(api, "w-ride-1", 392570));
            });
        }

        [Fact]
        public async Task Switch_environment_to_the_stand_in_and_reset_it()
        {
            // A port nothing listens on: sign-in fails until the switch.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Port 0 lets the OS choose a free port, and stopping the listener right away leaves a
            // port that refuses connections.
            listener.Start();
            var closedPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var api = TestSupport.NewService($"http://127.0.0.1:{closedPort}/");
            // A refused connection gives UnknownFailure, not a password error.
            Assert.Equal(LoginResult.UnknownFailure, await api.Login("runner", "stride-4-miles"));

            IFenrevioEnvironment announced = null;
            // The subscription is disposed right after the switch, so announced holds what
            // SwitchEnvironment published.
            using (api.WhenApiEnvironmentChanged.Subscribe(e => announced = e))
                api.SwitchEnvironment(TestSupport.Environment(server.Url));
            Assert.Equal(server.Url, announced.Endpoint);
            Assert.Equal(LoginResult.Success, await api.Login("runner", "stride-4-miles"));

            // ResetEnvironment signs every account out and empties SecureCache, which the next
            // three asserts check.
            await api.ResetEnvironment();
            Assert.False(api.HasLoggedInUser);
            Assert.Empty(await api.GetAuthenticatedUsers());
            Assert.Empty(await api.SecureCache.GetAllKeys());
        }

        [Fact]
        public async Task A_name_check_offline_fails_instead_of_calling_the_name_free()
        {
            var api = TestSupport.NewService(server.Url);
            // Online, a taken name gives true and an unknown one gives false.
            Assert.True(await User.ExistsWithUsername(api, "runner"));
            Assert.False(await User.ExistsWithUsername(api, "nobody-here"));
            // Offline the check must throw rather than return false, which a caller would read as
            // the name being free.
            await TestSupport.Offline(() => Assert.ThrowsAsync<ConnectivityException>(() => User.ExistsWithUsername(api, "nobody-here")));
        }

        [Fact]
        public async Task A_feed_that_cannot_be_fetched_fails_instead_of_never_answering()
        {
            var api = TestSupport.NewService(server.Url);
            Assert.Equal(LoginResult.Success, await api.Login("runner", "stride-4-miles"));
            await TestSupport.Offline(async () =>
            {
                var feed = Feed.Get(api, Feed.FeedGroup.Community);
                // WhenAny against a 20-second delay bounds the wait: if the feed never finished,
                // the delay would win, Assert.Same would fail, and the test would not hang.
                Assert.Same(feed, await Task.WhenAny(feed, Task.Delay(TimeSpan.FromSeconds(20))));
                await Assert.ThrowsAsync<ConnectivityException>(() => feed);
            });
        }

        [Fact]
        public async Task Stats_of_another_week_are_not_the_cached_ones_and_each_week_stays_cached()
        {
            var api = TestSupport.NewService(server.Url);
            Assert.Equal(LoginResult.Success, await api.Login("runner", "stride-4-miles"));
            // The two queries differ only in After, and each must get its own cache entry.
            var before = new UserStats.Query { After = new DateTime(2025, 12, 1, 0, 0, 0, DateTimeKind.Utc), WorkoutBased = true };
            var after = new UserStats.Query { After = new DateTime(2025, 12, 9, 0, 0, 0, DateTimeKind.Utc), WorkoutBased = true };
            Assert.Equal(240, (await UserStats.GetMyStats(api, before)).Calories);
            // The later After leaves out the 240 calories that the earlier window counts.
            Assert.Equal(0, (await UserStats.GetMyStats(api, after)).Calories);

            await TestSupport.Offline(async () =>
            {
                // Offline, this answer comes from the cache entry of the earlier query.
                Assert.Equal(240, (await UserStats.GetMyStats(api, before)).Calories);
                // ClearStatCache empties that cache, so the same query now needs the network and
                // fails offline.
                await UserStats.ClearStatCache(api);
                await Assert.ThrowsAsync<ConnectivityException>(() => UserStats.GetMyStats(api, before));
            });
        }

        /// <summary>A query date in local time on a device west of UTC (Denver) goes out as the instant it names.</summary>
        [Fact]
        public void A_local_query_date_goes_out_as_the_instant_it_names()
        {
            // On Unix-like systems .NET reads the local zone from TZ, and ClearCachedData drops
            // the cached TimeZoneInfo.Local so the new zone applies at once.
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "America/Denver");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var local = new DateTime(2025, 12, 1, 8, 0, 0, DateTimeKind.Local);
                // Denver is seven hours behind UTC in winter, so 08:00 local becomes 15:00 UTC,
                // compared here as Unix milliseconds.
                Assert.Equal(new DateTimeOffset(2025, 12, 1, 15, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds(), WebDataObject.DateTimeToUnix(local));
            }
            finally
            {
                // This restores the previous TZ, which is unset again if it was null, and clears
                // the cache so later tests see the host's zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public async Task A_premium_non_equipment_account_is_refused_and_not_kept()
        {
            var api = TestSupport.NewService(server.Url);
            // A refused subscription type leaves no token in memory and no kept account.
            Assert.Equal(LoginResult.SubscriptionTypeNotSupported, await api.Login("streamer", "videos-only"));
            Assert.Null(api.Token);
            Assert.Empty(await api.GetAuthenticatedUsers());
        }

        [Fact]
        public void A_workouts_music_whose_default_names_no_station_still_gives_a_default_mix()
        {
            var music = new CeolWorkoutMusicInfo { Default = "jazz-v1", MusicDisabled = true,
                AvailableStations = new List<CeolWorkoutStation> { new CeolWorkoutStation { Title = "Rock", InternalStationName = "rock-v1", StreamType = "FeedFM" } } };
            // Default names jazz-v1, but the only station is rock-v1, so the mix takes that
            // station's title; MusicDisabled carries over as MusicDuringWorkoutDisabled.
            var mix = music.DefaultToFeedFmMix();
            Assert.Equal(("Rock", true), (mix.Title, mix.MusicDuringWorkoutDisabled));
        }
    }
}
