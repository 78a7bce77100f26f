using System;
using System.IO;
using System.Threading;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Through the host: with Feed.fm's flags on, the premium runner's workout with music (w-hill-2) sets up
    /// the Feed.fm player, which, once available, plays the workout's station by itself; the pause screen's audio settings list the account's
    /// stations, another station picked is asked of the player and goes on playing, the MUSIC switch turned off pauses the
    /// player (the music service hears it) and on plays it again, and the volume mixer's music slider sets the player's volume. (The free account's gate:
    /// Wolf.Core's MusicTests.)</summary>
    public class MusicTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public MusicTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void TheAudioSettingsPickAStationAndSetTheMusicVolumeOfTheFeedFmPlayer()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            var stations = Path.Combine(Path.GetTempPath(), "stations-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"WolfFeedFMFeature\": true, \"WolfFeedFMFeatureTablet\": true, " +
                "\"WolfFeedFmBleDefaultStateEnabled\": true, \"WolfFeedFMManualWorkouts\": true, \"WolfFeedFMStationChanger\": true}");
            File.WriteAllText(stations, "[{\"id\": \"cardio-v1\", \"internalName\": \"cardio-v1\", \"displayName\": \"Cardio\", \"sortOrder\": \"1\", \"isSelectableStation\": \"true\"}," +
                "{\"id\": \"rock-v1\", \"internalName\": \"rock-v1\", \"displayName\": \"Rock\", \"sortOrder\": \"2\", \"isSelectableStation\": \"true\"}]");
            Environment.SetEnvironmentVariable("FEEDFM_STATIONS", stations);
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                ToTheWorkout(host, board);
                host.Run("wait 5", "click pauseOverlay", "click audioSettingsButton", "wait 1", "click AnimatedStationChangerItem_StationName=Rock",
                         "click feed_fm_toggle", "wait 1", "click feed_fm_toggle", "wait 1", "click tab_volume_mixer", "text volumeMixer_musicVolume 30", "quit");
                var output = host.End();

                var dialog = output.IndexOf("Showing dialog Wolf.Core.Music.ViewModels.InWorkoutAudioSettingsViewModel", StringComparison.Ordinal);
                // the workout's own station (the first of its priority list), which the player already has, plays and stays
                Assert.InRange(output.IndexOf("feedfm: playing station cardio-v1", StringComparison.Ordinal), 0, dialog);
                Assert.DoesNotContain("feedfm: station rock-v1 active", output.Substring(0, dialog));
                // the player, made silent, is turned up to the music volume as it becomes ready (the music service has its volume control)
                Assert.Matches(@"feedfm: volume (0\.\d+|1)\n", output.Substring(0, dialog));
                Assert.Contains("Found station with name rock-v1, calling SetActiveStation...", output);
                var picked = output.IndexOf("feedfm: station rock-v1 active, playing", StringComparison.Ordinal);
                var paused = output.IndexOf("feedfm: pause", StringComparison.Ordinal);
                Assert.InRange(picked, 0, paused);
                var playedAgain = output.IndexOf("feedfm: playing station rock-v1", paused, StringComparison.Ordinal);
                Assert.InRange(playedAgain, paused, output.Length);
                // the music service, not only the open audio settings, hears the player's pause: it sets the player's volumes again
                Assert.Contains("feedfm: volume", output.Substring(paused, playedAgain - paused));
                Assert.Contains("feedfm: volume 0.3", output);
                Assert.DoesNotContain("the app crashed", output);
            }
            finally
            {
                Environment.SetEnvironmentVariable("FEEDFM_STATIONS", null);
                File.Delete(flags);
                File.Delete(stations);
            }
        }

        /// <summary>Without Feed.fm, the pause screen's audio button opens the plain music controls (a free account's, or any
        /// with Feed.fm's flags off), which stay up until their time after the last touch runs out.</summary>
        [Fact]
        public void ThePlainMusicControlsStayOpen()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            using var host = new HostSession(api.Url);
            ToTheWorkout(host, board);
            host.Run("wait 2", "click pauseOverlay", "click audioSettingsButton", "wait 3", "screen", "quit");
            var output = host.End();

            Assert.Contains("fragment Wolf.Android.Views.InWorkout.InWorkoutMusicControlsView shown", output);
            Assert.DoesNotContain("Requesting close of InWorkoutMusicControlsViewModel", output);
        }

        /// <summary>From the dashboard into w-hill-2 (its audio track), started at the console, past its warm-up.</summary>
        static void ToTheWorkout(HostSession host, TreadmillBoard board)
        {
            host.Run(HostRun.ToDashboard(board.Port, "click cancel_btn", "wait 2", "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-hill-2\",\"tileIndex\":\"1\"}",
                     "waitfor: PreWorkoutView is being resumed", "wait 3", "click startTextView"));
            host.WaitFor("Waiting for user to press treadmill start button");
            Thread.Sleep(2000);
            board.Input("start");
            host.Run("waitfor: InWorkoutView is being resumed", "wait 5", "click button_warmup_skip", "waitfor: Changed state from: WarmUp to: ");
        }
    }
}
