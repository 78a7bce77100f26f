using System;
using System.IO;
using System.Threading;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Through the host: a manual workout from the dashboard on the console simulator, its live values on the
    /// in-workout screen, ended at the console (stop, stop), then the post-workout log screen with the log posted, and its rating; then, back on the dashboard, the console's
    /// start key starts the next manual workout. Before it: a birthday picked in the profile gives the zones the
    /// workout's HR widget shows.</summary>
    public class WorkoutTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public WorkoutTests(ApiServerFixture api)
        {
            this.api = api;
        }

        /// <summary>From the dashboard: settings -> In-Workout's Show Sliders switched on (off on a new install), back to the dashboard.</summary>
        static readonly string[] SlidersOn = ["click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=In-Workout", "wait 3",
            "click main_settings_inworkout_show_sliders", "wait 1", "back", "wait 2", "back", "waitfor: [Trace:Dashboard] OnViewShown done"];

        [Fact]
        public void AManualWorkoutShowsTheConsolesLiveValuesAndEndsOnTheLogScreenWithItsLogPosted()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            // the runner holds the grips (no strap): their pulse is the workout's heart rate
            board.Input("pulse hand");
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"LogScreenWebviewV2Url\": \"" + api.Url + "web/log\", \"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\"}");
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, "click cancel_btn"));
                // with no max heart rate of the runner's own, the birthday picked in the profile (saved as the
                // profile closes) gives the zones of the workout's HR widget: 220 - age at the top
                lock (api.Store.Gate)
                    api.Store.User("u1")["heart_rate"] = new System.Text.Json.Nodes.JsonObject { ["resting_heart_rate"] = 58 };
                // and settings -> In-Workout's Show Sliders switched on, for the workout's sliders
                host.Run(["wait 2", "click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=My Profile", "wait 3",
                          "click birthday", "wait 2", "text date_picker 1960-05-01", "click confirm", "wait 2", "back", "wait 3", .. SlidersOn[4..], "wait 2"]);
                host.Send("click manualWorkoutTextview");
                host.WaitFor("Waiting for user to press treadmill start button");
                Thread.Sleep(2000);
                board.Input("start");
                host.WaitFor("InWorkoutView is being resumed");
                host.Send("wait 5", "click button_warmup_skip");
                host.WaitFor("manually finishing the warmup");
                // the workout's start values written and read back (running), the person's own speed and incline
                host.WaitFor("Changed state from: WarmUp to: ");
                Thread.Sleep(2000);
                board.Input("speed 5");
                board.Input("incline 2");
                host.Send("wait 15", "screen");
                host.WaitFor("workoutSliderLabel");
                // the header's stats show the grips' pulse (70 + 6 per kph)
                Assert.Matches("flipperTextViewLabel  TextView  shown  \"Heart Rate \\(bpm\\)\"\n.*\n *flipperTextViewValue  TextView  shown  \"1\\d\\d\"", host.Sync("stats"));
                // a tap on the workout: the pause screen, still up for the next command (it closes itself after 6 s); a manual
                // workout has no audio track, so no audio button (the music controls: a workout with one, w-hill-2)
                host.Send("click pauseOverlay", "screen");
                host.WaitFor("Showing PauseResumeScreen from ViewPagerClicked");
                // the header swiped on to its next page (the charts) while the HUD is up, then the HUD pulled down over it: the
                // charts HUD; while it is down the header's page stays
                host.Send("wait 8", "swipe viewpager left", "swipe viewpager down", "swipe viewpager right", "screen");
                host.WaitFor("viewpager  ViewPager  shown  page 2 of 2");
                // the side widgets: from the left edge the HR widget slides in over the incline slider, which slides off its
                // width (296 px); back, and from the right edge the speed slider slides off and in again
                var hud = host.Sync("widgets");
                Assert.Contains("charts_switch_1  FenrevioSwitch  shown  checked \"Speed\"", hud);
                host.Send("swipe widgetSwiperContainer right 20 600", "screen");
                var left = host.Sync("left");
                // its info button shows the zones, their close the target again
                host.Send("click info_button", "screen");
                var zones = host.Sync("zones");
                host.Send("click close");
                host.Send("swipe widgetSwiperContainer left 20 600", "swipe widgetSwiperContainer right 1900 600", "screen");
                var right = host.Sync("right");
                host.Send("swipe widgetSwiperContainer left 1900 600", "screen");
                var back = host.Sync("back");
                Assert.Contains("hrTargetContainer  FrameLayout  shown\n", left);
                // its pages are all made with it (the widget keeps them all), the zone line chart's too
                Assert.Contains("    fragment Wolf.Android.Views.InWorkout.Tablet.HRZones.HRZoneLineChartView shown", left);
                Assert.Contains("enable_ap_header  TextView  shown  \"Enable ActivePulse?\"", left);
                // the widget's pulse status (its binding names no target: a text view's Text)
                Assert.Matches("pulse_update_message_1  FenrevioTextView  \\w+  \"[^\"]+\"", left);
                Assert.Contains("leftSlider  WorkoutSliderView  hidden  moved -296,0", left);
                var age = DateTime.Today.Year - 1960 - (DateTime.Today < new DateTime(DateTime.Today.Year, 5, 1) ? 1 : 0);
                Assert.Contains("hrMyZonesContainer  FrameLayout  shown\n", zones);
                Assert.Matches($"zoneBpm  FenrevioTextView  shown  \"\\d+-{220 - age} BPM\"", zones);
                Assert.Contains("leftSlider  WorkoutSliderView  shown\n", right);
                Assert.Contains("rightSlider  WorkoutSliderView  hidden  moved 296,0", right);
                Assert.Contains("rightSlider  WorkoutSliderView  shown\n", back);
                // a log needs a minute of workout
                Thread.Sleep(60000);
                board.Input("stop");
                Thread.Sleep(4000);
                board.Input("stop");
                // the log is uploaded as the workout ends; the log screen opens with its upload result (the tablet's override
                // keeps the log screen then), and the page's rating goes to the log's workout
                host.WaitFor("host: start Wolf.Android.Views.LogScreen.LogScreenView");
                host.Send("wait 8", "js {\"methodName\":\"logViewPostWorkoutUserRating\",\"rating\":\"4\"}", "wait 3", "screen");
                // after it: back on the dashboard the start key asks the app again, and pressed again starts a manual workout
                host.Run("back", "waitfor: [Trace:Dashboard] OnViewShown done", "wait 3");
                host.Sync("dashboard");
                var atDashboard = host.Output.Length;
                board.Input("start");
                host.WaitFor("Waiting for user to press treadmill start button", atDashboard);
                Thread.Sleep(2000);
                board.Input("start");
                host.WaitFor("InWorkoutView is being resumed", atDashboard);
                host.Send("quit");
                var output = host.End();

                // the in-workout screen: speed and incline on its sliders, time, distance and calories on its flippers
                Assert.Contains("workoutSliderValue  TextView  shown  \"5.0\"\n    workoutSliderLabel  TextView  shown  \"kph\"", output);
                Assert.Contains("workoutSliderValue  TextView  shown  \"2.0\"\n    workoutSliderLabel  TextView  shown  \"Incline (%)\"", output);
                foreach (var label in new[] { "Elapsed Time", "Distance \\(km\\)", "Calories Burned" })
                    Assert.Matches($"flipperTextViewLabel  TextView  shown  \"{label}\"\n.*\n *flipperTextViewValue  TextView  shown  \"0?[.:]?0*[1-9]", output);
                // the charts page of the header: the live speed
                Assert.Matches("flipperTextViewLabel  TextView  shown  \"Speed \\(kph\\)\"\n.*\n *flipperTextViewValue  TextView  shown  \"5.0\"", output);
                // the tap's pause screen, its audio button hidden
                Assert.Matches("\n  pause_container  ConstraintLayout  shown\n(    .*\n)*    audioSettingsButton  MaterialButton  hidden  \"AUDIO\"", output);
                // (a tablet's headphone button is the accessories one; the club unit's, which nothing binds here, stays gone)
                Assert.Contains("head_phone_btn_club_no_connect  Button  hidden", output);
                // ended at the console: the log screen, the log posted as the runner's with the minute it lasted
                Assert.Contains("activity Wolf.Android.Views.LogScreen.LogScreenView", output);
                Assert.DoesNotContain("WORKOUT NOT SAVED", output);
                Assert.DoesNotContain("the app crashed", output);
                lock (api.Store.Gate)
                {
                    var log = Assert.Single(api.Store.ActivityLogs, l => ((string)l["workout_id"])?.StartsWith("w-log-") == true);
                    Assert.Equal("u1", (string)log["user_id"]);
                    Assert.True((long)log["duration"] >= 60000);
                    Assert.Equal(4, (int)api.Store.WorkoutWithRatings(api.Store.Workout((string)log["workout_id"]), "u1")["ratings"]["current_user"]);
                }
            }
            finally
            {
                File.Delete(flags);
            }
        }

        /// <summary>In a workout: the pause screen's Lock Screen is not offered while the console runs (a FitPro1 console's
        /// Running, as a FitPro2 one's Workout: it locked the screen over the running belt) and locks it once the console is paused.</summary>
        [Fact]
        public void ThePauseScreensLockIsRefusedWhileTheConsoleRunsAndLocksItPaused()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"LockPinEnabled\": true}");
            string[] pin = ["click ev_profile_lock_pin_keyboard_1", "click ev_profile_lock_pin_keyboard_2", "click ev_profile_lock_pin_keyboard_3",
                            "click ev_profile_lock_pin_keyboard_4", "click ev_profile_lock_pin_button_confirm", "wait 1"];
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, ["wait 2", "click dashboard_side_menu", "wait 2", "click nav_item_settings", "wait 2", "click cell_text=Lock PIN",
                         "wait 2", .. pin, .. pin, "wait 2", "click fragment_clear_wod_delete_button", "wait 3", "back", "waitfor: DashboardView is being resumed", "wait 3"]));
                host.Sync("pin");
                board.Input("start");
                host.WaitFor("Waiting for user to press treadmill start button");
                Thread.Sleep(2000);
                board.Input("start");
                host.Run("waitfor: InWorkoutView is being resumed", "wait 5", "click button_warmup_skip", "waitfor: Changed state from: WarmUp to: ", "wait 3",
                         "click pauseOverlay", "click go_to_lock_screen_button", "wait 8");
                var running = host.Sync("running");
                board.Input("stop");
                host.Run("waitfor: to: Paused", "wait 3", "click go_to_lock_screen_button", "wait 3", "screen");
                var paused = host.Sync("paused");
                host.Send("quit");
                host.End();

                Assert.Contains("host: click: go_to_lock_screen_button is not shown", running);
                Assert.DoesNotContain("Screen Locked!", running);
                Assert.Contains("Screen Locked!", paused);
                Assert.Contains("fragment Wolf.Android.Views.Dialogs.LockScreenDialogView shown", paused);
            }
            finally
            {
                File.Delete(flags);
            }
        }

        /// <summary>The workout's heart-rate badge shows the strap the console receives connected, and lost once the runner
        /// takes the grips (the helper's link lost, no strap pulse: it went on showing the monitor connected).</summary>
        [Fact]
        public void TheHeartRateBadgeShowsTheStrapLostOnceTheGripsTakeOver()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            using var host = new HostSession(api.Url);
            host.Run(HostRun.ToDashboard(board.Port, "wait 3"));
            board.Input("start");
            host.WaitFor("Waiting for user to press treadmill start button");
            Thread.Sleep(2000);
            board.Input("start");
            host.Run("waitfor: InWorkoutView is being resumed", "wait 5", "click button_warmup_skip", "waitfor: host: toast Heart rate monitor connected",
                     "wait 2", "screen");
            var chest = host.Sync("chest");
            board.Input("pulse hand");
            host.Send("wait 6", "screen");
            var hand = host.Sync("hand");
            host.Send("quit");
            host.End();
            Assert.Contains("hr_widget_bubble_light  FenrevioTextView  shown  \"Heart rate monitor connected\"", chest);
            Assert.Contains("hr_widget_bubble_icon  BasicImageView  shown  image drawable/hr_badge_disconnected", hand);
            Assert.DoesNotContain("Heart rate monitor connected", hand);
        }

        /// <summary>A page's workout stopped at the console within its first second (no time read yet: no stats) ends as
        /// one too short to be saved, as a longer short one does; it stayed on "Finishing workout...".</summary>
        [Fact]
        public void AWorkoutStoppedInItsFirstSecondEndsAsTooShortToBeSaved()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            using var host = new HostSession(api.Url);
            host.Run(HostRun.ToDashboard(board.Port, "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-hill-3\",\"tileIndex\":\"0\"}",
                     "waitfor: PreWorkoutView is being resumed", "wait 3", "click startTextView", "waitfor: Waiting for user to press treadmill start button"));
            Thread.Sleep(2000);
            board.Input("start");
            host.Run("waitfor: InWorkoutView is being resumed", "wait 3", "click button_warmup_skip", "waitfor: Changed state from: WarmUp to: ");
            board.Input("stop");
            board.Input("stop");
            host.WaitFor("Showed SimpleConfirmationDialog: Workout Not Saved / This workout is too short to be saved.");
            host.Run("wait 2", "screen");
            host.Send("quit");
            var output = host.End();
            // the interactor shows it as a warning: the dialog's warning icon
            Assert.Contains("warning_icon  ImageView  shown", output);
            Assert.DoesNotContain("Sequence contains no elements", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        /// <summary>With the post-workout page's flag, a workout whose log was posted ends on that page, whose link to an
        /// Amazon Halo workout does not open it as a Strava activity.</summary>
        [Fact]
        public void WithItsFlagAWorkoutEndsOnThePostWorkoutPage()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"WolfWorkoutsWebviewUrl\": \"" + api.Url + "web/workouts/\", \"WolfUsePostworkoutWebview\": true}");
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, "click cancel_btn", "wait 2", "click manualWorkoutTextview"));
                host.WaitFor("Waiting for user to press treadmill start button");
                Thread.Sleep(2000);
                board.Input("start");
                host.WaitFor("InWorkoutView is being resumed");
                host.Send("wait 3", "click button_warmup_skip");
                host.WaitFor("Changed state from: WarmUp to: ");
                host.Run("wait 65");
                host.Sync("ran");
                board.Input("stop");
                Thread.Sleep(2000);
                board.Input("stop");
                host.WaitFor("host: start Wolf.Android.Views.PostWorkout.PostWorkoutWebviewView");
                // the page's links to a workout from Amazon Halo, then from Strava: only Strava's opens a Strava activity
                host.Run("wait 3", "js {\"methodName\":\"OpenConnectedAppWorkout\",\"origin\":\"amazon-halo\",\"originId\":\"h-1\"}", "wait 1",
                         "js {\"methodName\":\"OpenConnectedAppWorkout\",\"origin\":\"strava\",\"originId\":\"s-1\"}", "wait 1");
                host.Send("quit");
                var output = host.End();
                Assert.Contains("web/workouts/post", output);
                Assert.Equal(2, output.Split("OpenConnectedAppWorkoutAsync : Launching").Length); // Strava's only
            }
            finally
            {
                File.Delete(flags);
            }
        }

        /// <summary>A video workout starts the background video service and buffer polling, which the workout's end (the
        /// console's stop in its warm-up) stops; with the flag's buffer analytics, the video session's end posts its buffering summary.</summary>
        [Fact]
        public void AVideoWorkoutsBackgroundServiceStopsWhenTheWorkoutEnds()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"VideoBufferAnalytics\": true}");
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, "click cancel_btn", "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-video-1\",\"tileIndex\":\"0\"}",
                         "waitfor: PreWorkoutView is being resumed", "wait 3", "click floatingActionButton", "waitfor: PreparingWorkoutView is being resumed",
                         "wait 2", "click acceptButton", "wait 2"));
                host.Sync("accepted");
                board.Input("start");
                host.WaitFor("service Wolf.Android.Hollywood.WolfBackgroundVideoService created");
                host.Run("wait 5");
                host.Sync("running");
                board.Input("stop");
                board.Input("stop");
                host.WaitFor("host: finish Wolf.Android.Views.InWorkout.InWorkoutView");
                // a poll already under way when the screen finished may still print; none starts after it
                host.Run("wait 2");
                host.Sync("settled");
                var settled = host.Output.Length;
                host.Run("wait 3");
                host.Send("quit");
                var output = host.End();
                Assert.Contains("host: service Wolf.Android.Hollywood.WolfBackgroundVideoService destroyed", output);
                // the pages' video buffer pollers end with them
                Assert.True(output.IndexOf("[Trace:Video] Buffered seconds", settled, StringComparison.Ordinal) < 0,
                    "the video buffer polling outlived the workout");
                lock (api.Store.Gate)
                    Assert.Contains(api.Store.AnalyticsMessages, m => (string)m["event"] == "Post Workout Buffering Summary");
                Assert.DoesNotContain("the app crashed", output);
            }
            finally
            {
                File.Delete(flags);
            }
        }

        /// <summary>The console's start key in a video workout's warm-up runs the workout, and the video plays in its page.</summary>
        [Fact]
        public void AVideoWorkoutsVideoPlaysWhenTheConsoleRuns()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\"}");
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, "click cancel_btn", "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-video-1\",\"tileIndex\":\"0\"}",
                         "waitfor: PreWorkoutView is being resumed", "wait 3", "click floatingActionButton", "waitfor: PreparingWorkoutView is being resumed",
                         "wait 2", "click acceptButton", "wait 2"));
                host.Sync("accepted");
                board.Input("start");
                host.WaitFor("service Wolf.Android.Hollywood.WolfBackgroundVideoService created");
                host.Run("wait 3");
                host.Sync("warm-up");
                board.Input("start");
                host.WaitFor("Changed state from: WarmUp to: Active");
                host.Run("wait 3", "screen");
                var running = host.Sync("running");
                Assert.Contains("exoplayer: play https://media.example/vid-100/", running);
                // the video page is in the in-workout screen's video frame, and the pager takes no page for it
                Assert.Contains("videoFrameLayout  FrameLayout  shown\n      debugview", running);
                host.Send("quit");
                var output = host.End();
                Assert.DoesNotContain("binding execution for Pages", output);
                Assert.DoesNotContain("the app crashed", output);
                // the screen's captions follow the video's player
                Assert.Contains("[Trace:ClosedCaptions] StartMonitoringCaptions_VideoReady", output);
            }
            finally
            {
                File.Delete(flags);
            }
        }

        /// <summary>With the flags' SmartAdjust and ActivePulse treadmills, a video workout's pause screen offers Training
        /// Mode (the workout is the feature service's), off as the user's setting is, and its switch turns it on and saves it to the account.</summary>
        [Fact]
        public void AVideoWorkoutsPauseScreenTurnsTrainingModeOn()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"SmartAdjustDevices\": \"treadmill\", \"ActivePulseDevices\": \"treadmill\"}");
            try
            {
                // the account's Training Mode off, as the seed has it (a followed ride turns it on: FollowMessageViewModel)
                lock (api.Store.Gate)
                    (api.Store.User("u1")["settings"] as System.Text.Json.Nodes.JsonObject)?.Remove("smart_adjust");
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-video-1\",\"tileIndex\":\"0\"}",
                         "waitfor: PreWorkoutView is being resumed", "wait 3", "click floatingActionButton", "waitfor: PreparingWorkoutView is being resumed",
                         "wait 2", "click acceptButton", "wait 2"));
                host.Sync("accepted");
                board.Input("start");
                host.WaitFor("InWorkoutView is being resumed");
                host.Run("wait 3");
                host.Sync("warm-up");
                board.Input("start");
                host.WaitFor("Changed state from: WarmUp to: Active");
                host.Run("wait 3");
                host.Sync("running");
                board.Input("stop");
                // the pause screen closes itself after 6 s
                host.Run("waitfor: Setting PauseScreenShown to True.", "wait 1", "screen");
                var paused = host.Sync("paused");
                host.Run("click smartAdjustButton", "wait 1", "screen");
                var on = host.Sync("on");
                host.Run("wait 2");
                host.Sync("saved");
                host.Send("quit");
                Assert.Contains("smartAdjustButton  SwitchCompat  shown  unchecked \"TRAINING MODE\"", paused);
                Assert.Contains("smartAdjustButton  SwitchCompat  shown  checked \"TRAINING MODE\"", on);
                lock (api.Store.Gate)
                    Assert.True((bool?)api.Store.User("u1")["settings"]?["smart_adjust"] == true); // the switch is saved to the account
                Assert.DoesNotContain("the app crashed", host.End());
            }
            finally
            {
                File.Delete(flags);
            }
        }

        /// <summary>On a bike (the simulator's bike board): a ride's in-workout screen's resistance slider steps the board's
        /// level, its watts flipper shows, its charts page opens with the cadence line, and its follow button takes the ride's level back.</summary>
        [Fact]
        public void ABikesWorkoutStepsItsResistanceAndShowsItsWattsAndCadence()
        {
            using var board = new TreadmillBoard(Pelrenia.FitPro1.DataObjects.Device.FitnessBike);
            var written = new System.Collections.Concurrent.ConcurrentQueue<string>();
            board.Log = written.Enqueue;
            board.Start(0);
            var flags = Path.Combine(Path.GetTempPath(), "flags-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(flags, "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\"}");
            try
            {
                using var host = new HostSession(api.Url, "--flags", flags);
                host.Run(HostRun.ToDashboard(board.Port, [.. SlidersOn, "js {\"methodName\":\"StartWorkout\",\"workoutId\":\"w-ride-1\",\"tileIndex\":\"0\"}",
                         "waitfor: PreWorkoutView is being resumed", "wait 3", "screen", "click startTextView", "waitfor: InWorkoutView is being resumed", "wait 5",
                         "click button_warmup_skip", "waitfor: Changed state from: WarmUp to: ", "wait 5", "click workoutSliderStepUp", "wait 5", "swipe viewpager left", "wait 5", "screen"]));
                var screen = host.Sync("charts");
                // the ride's level changed by hand: its follow button takes the ride's own level (4) back
                host.Send("click followButtonHitbox", "wait 4");
                host.Sync("followed");
                host.Send("quit");
                var output = host.End();
                // a ride's pre-workout screen: its resistance page
                Assert.Contains("fragment Wolf.Android.Views.PreWorkout.PreWorkoutResistancePageView shown", output);
                Assert.Contains("app set Resistance 5 -> 5", written);
                Assert.Contains("workoutSliderValue  TextView  shown  \"5\"\n    workoutSliderLabel  TextView  shown  \"Resistance\"", screen);
                Assert.Contains("followButtonTV  FenrevioTextView  shown  \"Follow the Workout\"", screen);
                Assert.Equal(2, System.Linq.Enumerable.Count(written, l => l == "app set Resistance 4 -> 4"));
                Assert.Matches("flipperTextViewLabel  TextView  shown  \"Watts\"\n.*\n *flipperTextViewValue  TextView  shown  \"[1-9]", screen);
                Assert.Matches("flipperTextViewLabel  TextView  shown  \"Cadence \\(RPM\\)\"\n.*\n *flipperTextViewValue  TextView  shown  \"60\"", screen);
                Assert.DoesNotContain("the app crashed", output);
            }
            finally
            {
                File.Delete(flags);
            }
        }

        /// <summary>On a bike: the in-workout screen's constant watts widget (the navigation's Watts) holds its controls, as its
        /// fragment goes into the in-workout layout's constantWattsFragmentContainer, and its + steps the target from 100 to 105.</summary>
        [Fact]
        public void ABikesConstantWattsWidgetHoldsItsControls()
        {
            using var board = new TreadmillBoard(Pelrenia.FitPro1.DataObjects.Device.FitnessBike);
            board.Start(0);
            using var host = new HostSession(api.Url);
            host.Run(HostRun.ToDashboard(board.Port, "wait 3", "click manualWorkoutTextview", "waitfor: PreparingWorkoutView is being resumed", "wait 2"));
            board.Input("start");
            host.Run("waitfor: InWorkoutView is being resumed", "wait 3", "touch in_workout_constant_watts_increase_button 10 10", "wait 2", "screen");
            var screen = host.Sync("watts");
            Assert.Contains("in_workout_constant_watts_title_label  FenrevioTextView  shown  \"Watts\"", screen);
            Assert.Contains("in_workout_constant_watts_watts_label  FenrevioTextView  shown  \"105\"", screen);
        }
    }
}
