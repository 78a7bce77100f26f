/*
 * Exercises workout running, estimation and related services against MvvmCross's IoC container and
 * simulated FitPro consoles. Most runner and estimator tests follow the same steps. They reset the
 * container, register a main-thread dispatcher that runs actions at once, build a mock treadmill,
 * bike or rower, and wait with WaitFor until it is initialized. They then start a runner or an
 * estimator on a hand-built Workout. Other tests reach services directly: notifications, web view
 * expiry, effort score, scaling modes, firmware files and a hex converter. Yes and Nothing are
 * DispatchProxy classes that answer every interface call with true or with a default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Pelrenia.Core.Console;
using Shire.Core.FitPro.Console.Mock;
using Shire.Core.Services;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Services.Playback;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util;
using Shire.Core.Util.EffortScore;
using Xunit;

// The tests share MvvmCross's one IoC container.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shire.Core.Tests
{
    public class WorkoutRunnerTests
    {
        /// <summary>
        /// Polls the condition every 20 ms until it holds or the time runs out. It returns either
        /// way without failing, so the assertion that follows decides the test.
        /// </summary>
        private static async Task WaitFor(Func<bool> condition, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < until)
                await Task.Delay(20);
        }

        [Fact]
        public async Task ARunnerSendsTheWorkoutsSpeedToTheConsoleAndTheWorkoutEnds()
        {
            // A fresh container, as at app start, in a host with no UI thread of its own: main-thread
            // actions run at once.
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            // A simulated treadmill whose clock ticks every 10 ms.
            var console = new MockTreadmillFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(10) });
            // The mock console starts on its own, and each test waits until it is initialized
            // before using it.
            await WaitFor(() => console.IsInitialized);

            // A 30-second workout at 2.5 m/s (9 kph) and 2 % incline.
            var workout = new Workout
            {
                Id = "w1",
                Target = Workout.TargetType.Seconds,
                TargetValue = 30,
                Controls = new List<Workout.Control>
                {
                    new Workout.Control { At = 0, Type = Workout.Control.ControlType.Mps, Value = 2.5 },
                    new Workout.Control { At = 0, Type = Workout.Control.ControlType.Incline, Value = 2 },
                },
            };
            var states = new List<ConsoleState>();
            double kphWhenRunning = 0, gradeWhenRunning = 0;
            // Captures the console's speed and grade at the moment it enters Running. The states
            // list is locked because the notifications may arrive on another thread.
            using (console.WhenStateChanged.Subscribe(x =>
            {
                if (x.Current == ConsoleState.Running)
                {
                    kphWhenRunning = console.LatestBasicInfo.Kph;
                    gradeWhenRunning = console.LatestBasicInfo.Grade;
                }
                lock (states) states.Add(x.Current);
            }))
            using (var runner = new WorkoutRunner(console, true, 70, workout, null))
            {
                await ((IWorkoutRunner)runner).Start();
                // HasStartedWorkout is checked as soon as Start returns, without waiting.
                Assert.True(runner.HasStartedWorkout);

                // The target time reached, the console cools down and ends the workout.
                await WaitFor(() => { lock (states) return states.Contains(ConsoleState.Results); });
                // Only the first three states are compared, so whatever follows Results does not
                // matter.
                Assert.Equal(new[] { ConsoleState.Running, ConsoleState.CoolDown, ConsoleState.Results }, states.GetRange(0, 3));
                // 2.5 m/s × 3.6 = 9 kph. Both values are compared to one decimal place.
                Assert.Equal(9.0, kphWhenRunning, 1);
                Assert.Equal(2.0, gradeWhenRunning, 1);
            }
        }

        /// <summary>Each run has its own instance id, as the newer runners give theirs: the log and the in-workout
        /// analytics (music actions' wolfWorkoutInstanceId) read it.</summary>
        [Fact]
        public async Task EachRunnerHasItsOwnWolfGeneratedId()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            var console = new MockTreadmillFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(10) });
            await WaitFor(() => console.IsInitialized);
            var workout = new Workout { Id = "w1", Target = Workout.TargetType.Seconds, TargetValue = 30, Controls = new List<Workout.Control>() };
            // Neither runner is started, so the id is expected to exist, and to differ between
            // runners, from construction on.
            using (var first = new WorkoutRunner(console, true, 70, workout, null))
            using (var second = new WorkoutRunner(console, true, 70, workout, null))
            {
                Assert.False(string.IsNullOrEmpty(first.WolfGeneratedId));
                Assert.NotEqual(first.WolfGeneratedId, second.WolfGeneratedId);
            }
        }

        /// <summary>The in-workout time remaining is the estimate of what is left of the workout, not the whole
        /// workout's estimate the pre-workout screen cached under its id.</summary>
        [Fact]
        public async Task TheTimeRemainingFollowsTheWorkoutPastTheCachedEstimate()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            // An in-memory estimate cache is registered, so the whole-workout estimate below can
            // be cached under the workout's id while the runner reports time remaining.
            Mvx.RegisterSingleton<IWorkoutEstimationCache>(new WorkoutEstimationCache(new Akavache.InMemoryBlobCache()));
            var console = new MockTreadmillFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(50) });
            await WaitFor(() => console.IsInitialized);
            // w-hill-3: two minutes, its segments at 0, 40 and 80 s
            Workout.Control At(double at, double mps) => new Workout.Control { At = at, Type = Workout.Control.ControlType.Mps, Value = mps };
            var workout = new Workout { Id = "w-hill-3", Target = Workout.TargetType.Seconds, TargetValue = 120,
                Controls = new List<Workout.Control> { At(0, 2), At(40, 2.5), At(80, 2.2) } };
            // the pre-workout screen's estimate of the whole workout
            Assert.Equal(120, (await WorkoutEstimator.Factory(console, 70, 1.75).Estimate(workout)).Seconds, 0);
            var left = new List<double>();

            // Remaining estimates are recorded only once the console's clock reaches 60 s, and
            // null ones are skipped.
            using (var remaining = new RemainingWorkoutEstimates(console, 70, 1.75, workout))
            using (remaining.WhenRemainingStatsChanged.Subscribe(x => { if (x != null && console.LatestBasicInfo.TimeSeconds >= 60) lock (left) left.Add(x.Seconds); }))
            using (var runner = new WorkoutRunner(console, true, 70, workout, null))
            {
                await ((IWorkoutRunner)runner).Start();
                // By 90 s the workout is past its 80 s segment. With 120 s in all, an estimate
                // taken at 60 s or later that follows the workout is at most 60 s.
                await WaitFor(() => console.LatestBasicInfo.TimeSeconds >= 90);
            }

            // past its first minute, at most a minute of it is left
            lock (left) Assert.Contains(left, x => x <= 60);
        }

        [Fact]
        public async Task AnEstimateOfATenMinuteRunGivesItsDistanceAndCalories()
        {
            var workout = new Workout
            {
                Target = Workout.TargetType.Seconds,
                TargetValue = 600,
                Controls = new List<Workout.Control>
                {
                    new Workout.Control { At = 0, Type = Workout.Control.ControlType.Mps, Value = 2.5 },
                    new Workout.Control { At = 0, Type = Workout.Control.ControlType.Incline, Value = 0 },
                },
            };

            // No console is given, and the cache is off, so the result is computed afresh.
            var stats = await WorkoutEstimator.Factory(null, 70, 1.75, isMetric: true).Estimate(workout, useCache: false);

            Assert.Equal(600, stats.Seconds, 0);
            // 2.5 m/s for 600 s gives 1500 m.
            Assert.Equal(1500, stats.Meters, 0);
            // Running at 150 m/min on the flat uses about 33.5 ml O2/kg/min: 2.3 l/min for 70 kg, about
            // 11.7 kcal a minute.
            Assert.InRange(stats.Calories, 110, 125);
        }

        [Fact]
        public async Task AnEstimateOfAWorkoutWithItsOwnSpeedsKeepsThem()
        {
            // w-hill-2: 3000 m at 2.5 m/s, estimated as the pre-workout screen does (with the pace its extension gives)
            var workout = new Workout { Target = Workout.TargetType.Meters, TargetValue = 3000,
                Controls = new List<Workout.Control> { new Workout.Control { At = 0, Type = Workout.Control.ControlType.Mps, Value = 2.5 } } };

            // The pace comes from ConstantMapWorkoutPaceMps for a treadmill and is passed to
            // Estimate explicitly.
            var stats = await WorkoutEstimator.Factory(null, 70, 1.75, isMetric: true)
                .Estimate(workout, Shire.Core.Extensions.WorkoutExtensions.ConstantMapWorkoutPaceMps(workout, true, Pelrenia.Core.ConsoleType.Treadmill), false);

            // 3000 m at 2.5 m/s takes 1200 s, which shows the workout's own speed was kept.
            Assert.Equal(1200, stats.Seconds, 0);
        }

        /// <summary>A workout with no controls converts its relative resistance to none, as the other converters do.</summary>
        [Fact]
        public void AWorkoutWithoutControlsConvertsItsRelativeResistanceToNone()
        {
            // Controls left null gives null, not an empty list.
            Assert.Null(Shire.Core.Extensions.WorkoutExtensions.ConvertRelativeResistanceControlsToResistance(new Workout { Controls = null }));
        }

        [Fact]
        public async Task AnEstimateOfARideAtTheBikesPaceGivesItsCaloriesFromTheResistance()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            var bike = new MockBikeFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(10) });
            await WaitFor(() => bike.IsInitialized);
            // 20 minutes at half the bike's resistance and 24 km/h
            var ride = new Workout { Target = Workout.TargetType.Seconds, TargetValue = 1200,
                Controls = new List<Workout.Control> { new Workout.Control { At = 0, Type = Workout.Control.ControlType.Resistance, Value = bike.ConsoleInfo.MaxResistanceLevel / 2 } } };
            var estimator = WorkoutEstimator.Factory(bike, 70, 1.75, isMetric: true);
            // The same 20 minutes at the same pace with no controls gives the baseline that the
            // ride's calories must exceed by at least 1.
            var flat = await estimator.Estimate(new Workout { Target = Workout.TargetType.Seconds, TargetValue = 1200, Controls = new List<Workout.Control>() }, 24 / 3.6, false);
            var stats = await estimator.Estimate(ride, 24 / 3.6, false);

            // 24 km/h is 24 / 3.6 ≈ 6.67 m/s, and over 1200 s that is 8000 m.
            Assert.Equal(8000, stats.Meters, 0);
            Assert.InRange(stats.Calories, flat.Calories + 1, 2000);
        }

        /// <summary>A ride estimated at the pace of the bike's watts table, then one at its own speeds, is estimated as by a fresh estimator.</summary>
        [Fact]
        public async Task AnEstimateAtItsOwnSpeedsAfterOneAtTheTablesPaceKeepsNoTable()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            var bike = new MockBikeFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(10) });
            await WaitFor(() => bike.IsInitialized);
            // Adds a watts table keyed by the mock bike's part number. Tables is reached through
            // the type, so it is static and the table stays registered for later code in the same
            // process.
            AerobicWatts.Tables.Add(bike.ConsoleInfo.PartNumber, new AerobicWatts.Table(new[] { 0.0, 100.0 }, new[] { 400.0, 400.0 }, 10));
            var ride = new Workout { Target = Workout.TargetType.Seconds, TargetValue = 600, Controls = new List<Workout.Control> {
                new Workout.Control { At = 0, Type = Workout.Control.ControlType.Mps, Value = 5 },
                new Workout.Control { At = 0, Type = Workout.Control.ControlType.Resistance, Value = bike.ConsoleInfo.MaxResistanceLevel / 2 } } };
            var estimator = WorkoutEstimator.Factory(bike, 70, 1.75, isMetric: true);
            // 10 × 0.44704 m/s is 10 mph. This estimate's result is discarded: only what the
            // estimator keeps from it matters.
            await estimator.Estimate(ride, 10 * 0.44704, false);

            var stats = await estimator.Estimate(ride, null, false);

            // A fresh estimator on the same bike gives the reference, and the calories must match
            // to six decimal places.
            Assert.Equal((await WorkoutEstimator.Factory(bike, 70, 1.75, isMetric: true).Estimate(ride, null, false)).Calories, stats.Calories, 6);
        }

        [Fact]
        public async Task AnEstimateOfARowOnTheRowerCountsItsStrokes()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            var rower = new MockRowerFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(10) });
            await WaitFor(() => rower.IsInitialized);
            // a row workout from the API (type row): 10 minutes at 24 strokes a minute
            var row = new Workout { Type = Workout.WorkoutType.Row, Target = Workout.TargetType.Seconds, TargetValue = 600,
                Controls = new List<Workout.Control> { new Workout.Control { At = 0, Type = Workout.Control.ControlType.SPM, Value = 24 },
                    new Workout.Control { At = 0, Type = Workout.Control.ControlType.RelativeResistance, Value = 5 } } };

            var stats = await WorkoutEstimator.Factory(rower, 70, 1.75, isMetric: true).Estimate(row, null, false);

            // The expected distance is RowerEstimator's for 24 strokes a minute, 600 s, and the
            // same 1.75 passed to the factory.
            Assert.Equal(Pelrenia.Core.Util.RowerEstimator.CalculateEstimatedDistance(24, 600, 1.75), stats.Meters, 0);
        }

        [Fact]
        public async Task AScaledWorkoutStepUpPostsActivePulsesScaleUpMessage()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            var notifications = new InAppNotificationService();
            Mvx.RegisterSingleton<IInAppNotificationService>(notifications);
            var posted = new List<CoachingMessageNotificationData>();
            // Only coaching messages are kept. Each notification change carries its data in Item2.
            using var sub = notifications.NotificationChanges.Subscribe(x => { if (x.Item2 is CoachingMessageNotificationData m) posted.Add(m); });
            var console = new MockTreadmillFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(10) });
            await WaitFor(() => console.IsInitialized);
            // levels 0 to 2 at 2, 2.5 and 3 m/s, started at level 1 (as HRTrainingService steps it by its pulse)
            Workout.Control At(double mps) => new Workout.Control { At = 0, Type = Workout.Control.ControlType.Mps, Value = mps };
            var scaled = new Workout.ScaledWorkoutDetails(new Dictionary<int, List<Workout.Control>>
                { [0] = new() { At(2) }, [1] = new() { At(2.5) }, [2] = new() { At(3) } }, 1);
            // Built over level 1's controls with no decorators. The scaled details are passed last
            // so the adapter can step between levels.
            var adapter = new ScalingControlAdapter(scaled.ScaledControls[1], console, new List<IControlDecorator>(), true, true, null, scaled);
            var howl = new HowlService(null);
            await howl.Retrieve(null, null, "en"); // no API: the app's default messages

            // One step up, from level 1 to level 2, is expected to post exactly one coaching
            // message, with the arrow up and the first scale-up text.
            adapter.ChangeWorkoutScaleBy(1);

            // Assert.Single fails if no message, or more than one, was posted.
            var message = Assert.Single(posted);
#pragma warning disable CS0618
            Assert.Equal((true, Shire.Core.Resources.AppStrings.scale_up_message_1), (message.RequiresArrowUp, message.Message(howl).message));
#pragma warning restore CS0618
        }

        /// <summary>A second Finish (a double tap) while the runner cools down leaves the cool-down's controls running.</summary>
        [Fact]
        public async Task FinishingAgainDuringTheCoolDownKeepsItsControls()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            // Every call on the HR training service returns a default value or null.
            Mvx.RegisterSingleton<IHRTrainingService>(System.Reflection.DispatchProxy.Create<IHRTrainingService, Nothing>());
            var console = new MockTreadmillFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(100) });
            await WaitFor(() => console.IsInitialized);
            Workout Run(double seconds) => new Workout { Id = "w1", Target = Workout.TargetType.Seconds, TargetValue = seconds,
                Controls = new List<Workout.Control> { new Workout.Control { At = 0, Type = Workout.Control.ControlType.Mps, Value = 2.5 } } };
            // A 600 s run with a 300 s cool-down, on a console ticking every 100 ms.
            using (var runner = new OnDemandWorkoutRunner(console, true, 70, Run(600), WorkoutRunnerContext.DefaultOnDemandContext, null, null,
                System.Reflection.DispatchProxy.Create<IWorkoutFeatureService, Nothing>(), coolDown: Run(300)))
            {
                runner.Init();
                Assert.True(await runner.Start());
                await WaitFor(() => console.LatestBasicInfo.CurrentState == ConsoleState.Running);
                // The first finish moves into the cool-down. The runner must report that the
                // cool-down started before the adapter is captured.
                Assert.True(await runner.FinishWorkout(true));
                await WaitFor(() => runner.HasStartedCoolDown);
                var coolDownControls = runner.ControlAdapter;

                Assert.True(await runner.FinishWorkout(true));
                Assert.NotNull(coolDownControls);
                // The second finish still returns true but must keep the same adapter instance.
                Assert.Same(coolDownControls, runner.ControlAdapter);
            }
        }

        /// <summary>A workout whose target is calories starts, in the app's runner and in the newer ones.</summary>
        [Fact]
        public async Task AWorkoutWithACaloriesTargetStarts()
        {
            Mvx.ResetContainer();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxImmediateMainThreadDispatcher());
            Mvx.RegisterSingleton<IHRTrainingService>(System.Reflection.DispatchProxy.Create<IHRTrainingService, Nothing>());
            var console = new MockTreadmillFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(100) });
            // A second console, so each runner starts from an initialized treadmill of its own.
            var other = new MockTreadmillFitProConsole(new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(100) });
            await WaitFor(() => console.IsInitialized && other.IsInitialized);
            Workout Burn() => new Workout { Id = "w1", Target = Workout.TargetType.Calories, TargetValue = 100,
                Controls = new List<Workout.Control> { new Workout.Control { At = 0, Type = Workout.Control.ControlType.Mps, Value = 2.5 } } };
            using (var runner = new WorkoutRunner(console, true, 70, Burn(), null))
            {
                await ((IWorkoutRunner)runner).Start();
                // Only the start is checked; the workouts are not run to their 100-calorie target.
                Assert.True(runner.HasStartedWorkout);
            }
            using (var runner = new OnDemandWorkoutRunner(other, true, 70, Burn(), WorkoutRunnerContext.DefaultOnDemandContext, null, null,
                System.Reflection.DispatchProxy.Create<IWorkoutFeatureService, Nothing>()))
            {
                runner.Init();
                // The on-demand runner gets Init before Start, as in the cool-down test.
                Assert.True(await runner.Start());
            }
        }

        /// <summary>An async handler's error reaches the onError given to SubscribeAsync.</summary>
        [Fact]
        public void AHandlersErrorReachesTheGivenOnError()
        {
            // SubscribeAsync is non-public, so it is found by reflection: the static overload with
            // four parameters, closed over int.
            var subscribeAsync = typeof(WorkoutRunner).Assembly.GetType("fenreVio.CrashReporter.ObservableExtensions")
                .GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .Single(m => m.Name == "SubscribeAsync" && m.GetParameters().Length == 4).MakeGenericMethod(typeof(int));
            Exception error = null;
            // The Yield makes the throw happen after the handler has returned a pending task, so
            // the error travels through the task rather than the call.
            Func<int, Task> onNext = async x => { await Task.Yield(); throw new InvalidOperationException("boom"); };
            // The arguments are a one-value observable, the handler, an onError that stores the
            // exception, and an empty completion action.
            subscribeAsync.Invoke(null, new object[] { System.Reactive.Linq.Observable.Return(1), onNext, (Action<Exception>)(ex => error = ex), (Action)(() => { }) });
            // Waits up to 5 s. The null-conditional Message lets a missing error fail the
            // assertion instead of throwing.
            SpinWait.SpinUntil(() => error != null, 5000);
            Assert.Equal("boom", error?.Message);
        }

        /// <summary>A wearable's seven days are read from its day file, not its goal file.</summary>
        [Fact]
        public void TheSevenDaysAreReadFromTheDayFile()
        {
            var index = new Shire.Core.FitPro.DataObjects.Index();
            // The goal file is in slot 3 and the day file in slot 5, so a request carrying 5 reads
            // the day file.
            index.AddIndex(3, Shire.Core.FitPro.DataObjects.Index.FileType.Goal);
            index.AddIndex(5, Shire.Core.FitPro.DataObjects.Index.FileType.Day);
            // CreateRequest builds the byte groups that the assertion then reads from Groups.
            var comm = (Pelrenia.FitPro1.Communication.FitProCommunication)Shire.Core.RenneRix.DataObjects.DailyDays.CreateReadRequest(index);
            comm.CreateRequest();
            // the file slot is the fifth byte of the request, in its first data packet after the packet's two header bytes
            Assert.Equal(5, comm.Groups[0].RequestBytes[1][2 + 4]);
        }

        /// <summary>
        /// Holds web view creation on two events, so a test can interleave a preload with the
        /// timer's removal.
        /// </summary>
        private class HeldWebViewStore : Shire.Core.WebView.BaseWebViewStore
        {
            /// <summary>
            /// Creating is set when a web view creation begins. Created starts set and, once reset,
            /// holds every creation until the test sets it again.
            /// </summary>
            public readonly ManualResetEventSlim Creating = new ManualResetEventSlim(), Created = new ManualResetEventSlim(true);
            public HeldWebViewStore() : base(null) { }
            public int Count => Store.Count;
            /// <summary>
            /// Runs the expiry handler by hand, since TimerStart and TimerStop do nothing here.
            /// </summary>
            public void Tick() => TimerElapsedEvent();
            /// <summary>
            /// Each created web view is an IWebView proxy answering with defaults.
            /// </summary>
            protected override Shire.Core.WebView.IWebView CreateAndLoadWebViewByUrl(string url) { Creating.Set(); Created.Wait(); return System.Reflection.DispatchProxy.Create<Shire.Core.WebView.IWebView, Nothing>(); }
            /// <summary>
            /// HTML loads go through the URL path, so they block on the same events.
            /// </summary>
            protected override Shire.Core.WebView.IWebView CreateAndLoadWebViewByHtml(string html) => CreateAndLoadWebViewByUrl(html);
            public override void ClearWebViewCache() { }
            protected override void TimerStart() { }
            protected override void TimerStop() { }
        }

        private class QueuedMainThread : IMvxMainThreadDispatcher
        {
            public readonly List<Action> Actions = new List<Action>();
            /// <summary>
            /// Queues the action instead of running it, so the test chooses when and on which
            /// thread it runs. It always reports success.
            /// </summary>
            public bool RequestMainThreadAction(Action action, bool maskExceptions = true) { Actions.Add(action); return true; }
        }

        /// <summary>An expired web view's removal, run on the main thread, waits for a preload under way on another thread.</summary>
        [Fact]
        public async Task AnExpiredWebViewIsRemovedOnlyAfterAPreloadUnderWay()
        {
            Mvx.ResetContainer();
            var main = new QueuedMainThread();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(main);
            var store = new HeldWebViewStore();
            // The first preload runs with Created still set, so it is created at once. The Tick
            // then queues its removal on the main thread.
            store.PreloadWebView("https://a.example/", null, 0);
            store.Tick();
            // Both events are reset, so the next creation signals its start and then waits.
            store.Creating.Reset();
            store.Created.Reset();
            var preload = Task.Run(() => store.PreloadWebView("https://b.example/", null));
            store.Creating.Wait();

            // The one queued action, the removal, runs on a pool thread. It must not finish within
            // 300 ms while the preload is held.
            var removal = Task.Run(Assert.Single(main.Actions));
            var removedDuringPreload = removal.Wait(300);
            // Releasing the creation lets the preload, and with it the removal, finish.
            store.Created.Set();
            await Task.WhenAll(preload, removal);

            Assert.False(removedDuringPreload);
            Assert.Equal(1, store.Count);
        }

        /// <summary>A manual workout gets no effort score, though leaderboard uploads are on.</summary>
        [Fact]
        public void AManualWorkoutGetsNoEffortScore()
        {
            // Every feature flag call answers true, and the workout comes from
            // Workout.ManualWorkout.
            var calculator = new EffortScoreCalculator(null, null, System.Reflection.DispatchProxy.Create<IFeatureFlagManager, Yes>(), Workout.ManualWorkout(true));
            Assert.False(calculator.EffortScoreEnabled);
        }

        /// <summary>A service that answers yes.</summary>
        public class Yes : System.Reflection.DispatchProxy
        {
            /// <summary>
            /// Returns boxed true for every call, whatever the method.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args) => true;
        }

        /// <summary>A service that does nothing and answers no.</summary>
        public class Nothing : System.Reflection.DispatchProxy
        {
            /// <summary>
            /// Value-type returns get their default (false, 0), while void and reference-type
            /// returns, Task included, get null.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args) =>
                targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }

        /// <summary>With Smart HR Training on, a heart-rate strap that drops out and comes back brings ActivePulse back.</summary>
        [Fact]
        public void ActivePulseComesBackWithTheHeartRateStrap()
        {
            // The two subjects are passed in and never pushed to in this test.
            var modes = new ScalingModeStateMachine(new System.Reactive.Subjects.Subject<bool>(), new System.Reactive.Subjects.Subject<bool>());
            // All features are available and enabled and this is not a recovery workout, so with a
            // strap connected the mode is ActivePulse.
            modes.WorkoutStarting(apAvailable: true, saAvailable: true, apSettingTurnedOn: true, smartAdjustEnabled: true, recoveryWorkout: false);
            modes.HeartRateMonitorConnected = true;
            Assert.Equal(ScalingMode.ActivePulse, modes.Current);

            // Without the strap the mode falls back to SmartAdjust, and when the strap comes back
            // it returns to ActivePulse.
            modes.HeartRateMonitorConnected = false;
            Assert.Equal(ScalingMode.SmartAdjust, modes.Current);
            modes.HeartRateMonitorConnected = true;
            Assert.Equal(ScalingMode.ActivePulse, modes.Current);
        }

        /// <summary>A downloaded firmware file is kept in the update folder, so an interrupted update can be taken up again.</summary>
        [Fact]
        public async Task ADownloadedFirmwareFileIsSavedForTheUpdate()
        {
            // A fresh folder under the temp path, named by a new GUID, so runs do not share files.
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            var downloads = new PCLStorage.FileSystemFolder(System.IO.Path.Combine(dir, "downloads"));
            // The downloaded file sits in a 'downloads' subfolder. ReplaceExisting overwrites any
            // file of that name.
            var downloaded = await downloads.CreateFileAsync(Shire.Core.Services.Update.SaveUpdateFilesService.BleFirmwareFileName, PCLStorage.CreationCollisionOption.ReplaceExisting);
            await PCLStorage.FileExtensions.WriteAllTextAsync(downloaded, ":00000001FF");
            var saved = new Shire.Core.Services.Update.SaveUpdateFilesService(dir);

            // The file is saved under the firmware name and read back from the service's folder,
            // and its text must be unchanged.
            await saved.SaveFile(Shire.Core.Services.Update.SaveUpdateFilesService.BleFirmwareFileName, downloaded);

            var kept = await saved.GetFileFromFolder(Shire.Core.Services.Update.SaveUpdateFilesService.BleFirmwareFileName);
            Assert.Equal(":00000001FF", await PCLStorage.FileExtensions.ReadAllTextAsync(kept));
        }

        /// <summary>Firmware whose last record ends the file without a line break converts like one that has it.</summary>
        [Fact]
        public void AHexFileWithoutAFinalLineBreakConverts()
        {
            // Two Intel HEX records joined by CRLF: a data record holding bytes 1, 2, 3 and 4,
            // then the end-of-file record with no line break after it.
            var hex = ":0410000001020304E2\r\n:00000001FF";
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, Shire.Core.Services.Update.NRF51BinConverter.HexToBin(System.Text.Encoding.ASCII.GetBytes(hex)));
        }
    }
}
