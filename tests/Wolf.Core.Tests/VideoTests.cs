using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Video;
using MvvmCross.Platform;
using PCLStorage;
using Shire.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood;
using Wolf.Core.Hollywood.Analytics;
using Wolf.Core.Services;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>A video workout's sources come from the stand-in's video service; the best one is fetched and kept.</summary>
    public class VideoTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public VideoTests(ApiServerFixture server) => this.server = server;

        /// <summary>A built-in's settings with its board connected over USB (as ConnectAndRememberUsbMachine keeps it).</summary>
        class UsbSettings : LocalSettings
        {
            public UsbSettings() : base(new Akavache.InMemoryBlobCache()) => CurrentUsbMachine = App.Null<Shire.Core.Usb.Connection.IUsbDevice>();
        }

        [Fact]
        public void ABuiltInsVideoSyncTakesTheUsbOffset()
        {
            var sync = new VideoSyncService(new UsbSettings(), App.Null<Shire.Core.Hollywood.IVideoService>(), null, null, null, null, null,
                App.Null<Shire.Core.Services.ICurrentConsoleService>(), null);
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(VideoSyncService).GetField("bufferingStartedTime", flags).SetValue(sync, System.DateTime.MinValue);
            sync.UpdateGoalTime(null, App.Null<Pelrenia.Core.Console.IFitnessConsole>());
            Assert.Equal(2, typeof(VideoSyncService).GetField("minOffsetSeconds", flags).GetValue(sync));
        }

        /// <summary>A video session starts (as the streaming video page does when it is made) before the pre-buffered player
        /// exists: the buffer monitor gets no player settings instead of the start throwing.</summary>
        [Fact]
        public void AVideoSessionStartsBeforeThePlayerExists()
        {
            var sync = new VideoSyncService(new UsbSettings(), App.Null<Shire.Core.Hollywood.IVideoService>(), null, App.Null<IWolfAnalytics>(), null, null, null,
                App.Null<Shire.Core.Services.ICurrentConsoleService>(), null, null, App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>());
            sync.VideoSessionStarted();
        }

        /// <summary>A video workout whose video lags the running console (FitPro1's running state, Running) moves the
        /// console's goal time by the lag: UpdateGoalTime went on only in WorkoutMode, a name the enum union added that no console
        /// reports, so the goal was never moved.</summary>
        [Fact]
        public void AVideoLaggingTheRunningConsoleMovesItsGoalTime()
        {
            var goals = new List<int>();
            Mvx.RegisterSingleton(Answer<Pelrenia.Core.Facades.IGoalTimeFacade>(("SetGoalTime", a => { goals.Add((int)a[0]); return null; })));
            var player = Answer<ICombinedAudioVideoPlayer>(("get_LastVideoPositionSeconds", _ => 600));
            var sync = new VideoSyncService(new UsbSettings(), Answer<Shire.Core.Hollywood.IVideoService>(("get_PreBufferedVideoPlayer", _ => player)), null, null, null, null, null,
                App.Null<Shire.Core.Services.ICurrentConsoleService>(), null);
            typeof(VideoSyncService).GetField("bufferingStartedTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sync, System.DateTime.MinValue);
            var info = Answer<Pelrenia.Core.Console.IConsoleBasicInfo>(("get_CurrentState", _ => Pelrenia.Core.Console.ConsoleState.Running),
                ("get_RunningTime", _ => 605), ("get_GoalTime", _ => 1800), ("IsInState", _ => false));
            sync.UpdateGoalTime(new fenreVio.Api.DataObjects.Workout { BrightcoveVideoId = "vid-100", TargetValue = 1800 },
                Answer<Pelrenia.Core.Console.IFitnessConsole>(("get_LatestBasicInfo", _ => info)));
            Assert.Equal(new[] { 1805 }, goals);
        }

        static T Answer<T>(params (string name, System.Func<object[], object> answer)[] answers) where T : class
        {
            var proxy = DispatchProxy.Create<T, AnswerProxy>();
            ((AnswerProxy)(object)proxy).Answers = answers;
            return proxy;
        }

        /// <summary>A null service whose named members give the answers set.</summary>
        internal class AnswerProxy : App.NullProxy
        {
            public (string name, System.Func<object[], object> answer)[] Answers;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                foreach (var (name, answer) in Answers)
                    if (name == method.Name)
                        return answer(args);
                return base.Invoke(method, args);
            }
        }

        /// <summary>The media host: each file asked for is answered with a few bytes, and noted.</summary>
        class MediaHost : HttpMessageHandler, IFileDownloaderFactory
        {
            public readonly List<string> Asked = new List<string>();

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                lock (Asked)
                    Asked.Add(request.RequestUri.ToString());
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(new byte[4096]) });
            }

            public IFileDownloader CreateFileDownloader(IFolder targetDir) => new FileDownloader(new HttpClient(this), targetDir);
        }

        [Fact]
        public async Task AVideoWorkoutsBestSourceIsDownloadedOnceAndAWorkoutWithoutVideoHasNone()
        {
            var app = await App.Start(server.Url);
            var media = new MediaHost();
            var cache = new VideoDownloadCache(media, app.Api, Directory.CreateTempSubdirectory("wolf-video").FullName);

            var path = await cache.DownloadOrRetrieveCachedVodVideoPath("w-video-1");
            Assert.Equal("w-video-1.mp4", Path.GetFileName(path));
            Assert.Equal(4096, new FileInfo(path).Length);
            Assert.Equal(path, await cache.DownloadOrRetrieveCachedVodVideoPath("w-video-1"));
            Assert.Equal(new[] { "https://media.example/vid-100/720p.mp4" }, media.Asked);

            // No video for this workout: no path, so the workout screen streams instead.
            Assert.Null(await cache.DownloadOrRetrieveCachedVodVideoPath("w-hill-1"));
            Assert.Single(media.Asked);
        }

        /// <summary>The analytics service: the properties of the last event posted.</summary>
        internal class Posted : App.NullProxy
        {
            public IDictionary<string, object> Properties;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "PostEvent")
                    Properties = (IDictionary<string, object>)args[1];
                return base.Invoke(method, args);
            }
        }

        /// <summary>The quality the in-workout settings save (Low) is the one the player takes, and the one a video
        /// workout's buffering summary reports.</summary>
        [Fact]
        public async Task TheQualityPickedInTheSettingsIsTheOneTheBufferingSummaryReports()
        {
            var app = await App.Start(server.Url);
            // as the app's setup registers them: the local settings are the player's quality settings
            Mvx.RegisterSingleton<IVideoQualitySettings>(app.Settings);
#pragma warning disable CS0618
            app.Settings.VideoQuality = VideoQuality.Low;
#pragma warning restore CS0618
            var analytics = DispatchProxy.Create<IWolfAnalytics, Posted>();

            await analytics.PostWorkoutBufferingSummary(Mvx.Resolve<IVideoQualitySettings>(), null, new MediaAnalyticsSyncDataObject(), Mvx.Resolve<IWorkoutSettings>());
            Assert.Equal("Low", ((Posted)(object)analytics).Properties["videoQuality"]);
        }

        class SystemCaptions : Wolf.Core.Services.Platform.ISystemAccessibilityOptions
        {
            public bool IsClosedCaptionsOn { get; set; }
        }

        /// <summary>A guest's workout captions follow the system's caption setting changed while the app was away, once it is
        /// back in front.</summary>
        [Fact]
        public async Task AGuestsCaptionsFollowTheSystemsSettingWhenTheAppIsBackInFront()
        {
            var app = await App.Start(server.Url);
            var system = new SystemCaptions();
            var lifecycle = new Shire.Core.Services.AppLifecycleService();
            var captions = new Wolf.Core.Hollywood.ClosedCaptions.ClosedCaptionsSettings(system, Mvx.Resolve<Shire.Core.Services.IFeatureFlagManager>(),
                lifecycle, new fenreVio.Api.Util.BlobCacheService(new Akavache.InMemoryBlobCache(), new Akavache.InMemoryBlobCache()), null, app.Settings, null, app.Api,
                Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>());

            lifecycle.AppPaused();
            system.IsClosedCaptionsOn = true;
            lifecycle.AppResumed();

            Assert.True(captions.IsClosedCaptionsOn);
        }

        /// <summary>A signed-in user's workout captions, turned on (kept in the account), are on as the next workout screen begins.</summary>
        [Fact]
        public async Task AUsersCaptionsTurnedOnAreOnAsTheNextWorkoutScreenBegins()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            Wolf.Core.Hollywood.ClosedCaptions.ClosedCaptionsSettings Captions() => new Wolf.Core.Hollywood.ClosedCaptions.ClosedCaptionsSettings(new SystemCaptions(),
                Mvx.Resolve<Shire.Core.Services.IFeatureFlagManager>(), new Shire.Core.Services.AppLifecycleService(),
                new fenreVio.Api.Util.BlobCacheService(new Akavache.InMemoryBlobCache(), new Akavache.InMemoryBlobCache()), null, app.Settings, null, app.Api,
                Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>());
            var first = Captions();
            if (!await first.GetIsClosedCaptionsOn())
                await first.ToggleClosedCaptions();
            Mvx.RegisterSingleton<Wolf.Core.Hollywood.ClosedCaptions.IClosedCaptionsSettings>(Captions());
            Mvx.RegisterSingleton(App.Null<Shire.Core.Services.IWorkoutFeatureService>());
            Mvx.RegisterSingleton(App.Null<Shire.Core.Services.ICurrentConsoleService>());
            app.Settings.Console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(Pelrenia.Core.Connection.MockType.Treadmill, new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
            using var workout = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings, App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(),
                App.Null<Shire.Core.Hollywood.IVideoService>(), App.Null<MvvmCross.Core.ViewModels.IMvxViewModelLoader>());
            await workout.Init();

            for (var i = 0; i < 50 && !workout.IsClosedCaptionsToggled; i++)
                await Task.Delay(100);
            Assert.True(workout.IsClosedCaptionsToggled);
        }
    }
}
