/*
 * Tests of the music and Feed.fm features: flag-gated station choice, the audio settings' station
 * list, preferred stations, the volume mixer, the pause screen's volume, music regions and the
 * headphone picker. Most collaborators are DispatchProxy objects built on App.NullProxy. Answers
 * returns the values in its dictionary, keyed by member name, and defers everything else to
 * NullProxy. Regions keeps the WorkoutRegions value it is given, and Volumes records volume calls.
 * Several tests register singletons with Mvx before building the object under test, so those
 * singletons must be in place first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Headphone;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Util;
using Shire.Core.ShireMvx;
using Wolf.Core.Analytics;
using Wolf.Core.Media;
using Wolf.Core.Media.Analytics;
using Wolf.Core.Media.Services;
using Wolf.Core.Music;
using Wolf.Core.Music.FeedFm;
using Wolf.Core.Music.ViewModelResolvers;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Music: with Feed.fm's flags on, the premium account gets the Feed.fm station and the station-changing
    /// audio settings in place of the plain music controls; the free account stays behind the premium gate.
    /// </summary>
    public class MusicTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// The fixture is shared by every test in this class; each test starts its own App against
        /// its Url.
        /// </summary>
        readonly ApiServerFixture server;

        public MusicTests(ApiServerFixture server) => this.server = server;

        /// <summary>
        /// The runner account is expected to be premium and the cyclist not; that one bool drives
        /// all three asserts.
        /// </summary>
        [Theory]
        [InlineData("runner@example.com", "stride-4-miles", true)]
        [InlineData("cyclist@example.com", "pedal-hard", false)]
        public async Task OnlyThePremiumAccountGetsTheFeedFmStations(string email, string password, bool premium)
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login(email, password));
            var flags = new FeatureFlagManager(app.Api, null);
            // All three Feed.fm flags are on in both cases, so only the account differs between
            // runs.
            foreach (var flag in new[] { FeatureFlags.WolfFeedFMFeature, FeatureFlags.WolfFeedFMFeaturePhone, FeatureFlags.WolfFeedFMManualWorkouts })
                flags.ToggleFeature(flag, true);
            var availability = new FeedFmAvailabilityService(flags, App.Null<IDeviceInformation>(), app.Api);

            // The mix may be null, so the asserts below go through the null-conditional.
            var mix = new FeedFmNativeStationService(availability).FeedFmMixForWorkout(await Workout.Get(app.Api, "w-hill-1", true));
            // The request names the plain controls; the ViewModelType of the returned request
            // shows whether the override swapped in the audio settings.
            var controls = new InWorkoutMusicControlsViewModelOverride(availability)
                .OverrideRequest(new MvxViewModelRequest(typeof(InWorkoutMusicControlsViewModel), null, null));

            // A nullable comparison: a null mix counts as not Feed.fm, so the free case passes
            // whether the mix is null or simply not Feed.fm.
            Assert.Equal(premium, mix?.IsFeedFm == true);
            Assert.Equal(premium ? "cardio-v1" : null, mix?.StationId);
            Assert.Equal(premium ? typeof(InWorkoutAudioSettingsViewModel) : typeof(InWorkoutMusicControlsViewModel), controls.ViewModelType);
        }

        /// <summary>The audio settings' station changer shows the player's stations only with its flag (WolfFeedFMStationChanger).</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task TheStationChangerFollowsItsFlag(bool changer)
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var flags = new FeatureFlagManager(app.Api, null);
            // Here only the feature and phone flags are on; the changer flag is then set to the
            // theory's value.
            foreach (var flag in new[] { FeatureFlags.WolfFeedFMFeature, FeatureFlags.WolfFeedFMFeaturePhone })
                flags.ToggleFeature(flag, true);
            flags.ToggleFeature(FeatureFlags.WolfFeedFMStationChanger, changer);
            var stations = new List<AudioPlayerStation> { new AudioPlayerStation { Id = "cardio-v1", IsSelectableStation = true }, new AudioPlayerStation { Id = "rock-v1", IsSelectableStation = true } };
            // The player answers Stations and ActiveStation, with the first station active.
            var player = Answers.Of<IAudioService>(new Dictionary<string, object> { ["Stations"] = stations, ["ActiveStation"] = stations[0] });
            // The chain media.Music.FeedFm leads to the player, so the settings view model reaches
            // the two stations through the media service.
            var media = Answers.Of<IMediaService>(new Dictionary<string, object> { ["Music"] = Answers.Of<IMusicService>(new Dictionary<string, object> { ["FeedFm"] = player }) });

            var settings = new InWorkoutMusicSettingsViewModel(app.Settings, media,
                Answers.Of<IFeedFmToggleSettingService>(new Dictionary<string, object> { ["FeedFmEnabledForCurrentUser"] = true }), null,
                new FeedFmAvailabilityService(flags, App.Null<IDeviceInformation>(), app.Api));

            // Two stations are listed in both cases; only the changer's visibility follows the
            // flag.
            Assert.Equal(2, settings.Stations.Count);
            Assert.Equal(changer, settings.StationChangerVisible.Value);
        }

        /// <summary>A station the runner picks in the audio settings is kept as the runner's preferred station, which the
        /// music service plays first in the next workouts.</summary>
        [Fact]
        public async Task AStationPickedIsKeptAsTheUsersPreferredStation()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            // In-memory caches, so nothing persists between tests.
            var musicSettings = await PersistentMusicSettings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()));
            // The settings view model below gets no music settings argument. The pick is expected
            // to land in this registered instance, which MusicService also holds.
            MvvmCross.Platform.Mvx.RegisterSingleton(musicSettings);
            var music = new MusicService(app.Api, App.Null<IWolfAnalytics>(), App.Null<IFeedFmAnalyticsService>(), App.Null<IInAppNotificationService>(), musicSettings,
                App.Null<ICurrentConsoleService>(), App.Null<IWorkoutSettings>(), App.Null<IFeatureFlagManager>(), App.Null<IMediaSettings>(), App.Null<IMusicStateService>());
            // Precondition: no preferred station before anything is picked.
            Assert.False(music.CurrentUserHasPreferredStation);
            var stations = new List<AudioPlayerStation> { new AudioPlayerStation { Id = "cardio-v1", InternalName = "cardio-v1", IsSelectableStation = true },
                new AudioPlayerStation { Id = "rock-v1", InternalName = "rock-v1", IsSelectableStation = true } };
            // ChangeToStationWithName is a method, not a property; Answers matches it by name and
            // returns true whatever the arguments.
            var player = Answers.Of<IAudioService>(new Dictionary<string, object> { ["Stations"] = stations, ["ActiveStation"] = stations[0], ["ChangeToStationWithName"] = true });
            var media = Answers.Of<IMediaService>(new Dictionary<string, object> { ["Music"] = Answers.Of<IMusicService>(new Dictionary<string, object> { ["FeedFm"] = player }) });
            var settings = new InWorkoutMusicSettingsViewModel(app.Settings, media,
                Answers.Of<IFeedFmToggleSettingService>(new Dictionary<string, object> { ["FeedFmEnabledForCurrentUser"] = true }));

            // Picks rock-v1, the second station, not the active one.
            settings.HandleStationSelected.Execute(settings.Stations[1]);

            Assert.True(music.CurrentUserHasPreferredStation);
            // Stored under the logged-in user's id as a list of exactly one station.
            Assert.Equal(new[] { "rock-v1" }, musicSettings.UserPreferredStations[app.Api.CurrentlyAuthenticatedUserId]);
        }

        /// <summary>An interface whose named properties answer the values given, the others their defaults.</summary>
        internal class Answers : App.NullProxy
        {
            /// <summary>
            /// Keys are member names with "get_" removed.
            /// </summary>
            public Dictionary<string, object> Values;

            /// <summary>
            /// For example, get_Stations looks up "Stations", while a method such as
            /// ChangeToStationWithName looks up its own name. Setters keep "set_" and so match only
            /// a key written that way. Any name not found falls through to NullProxy.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                Values.TryGetValue(targetMethod.Name.Replace("get_", ""), out var value) ? value : base.Invoke(targetMethod, args);

            /// <summary>
            /// T must be an interface, as DispatchProxy.Create requires.
            /// </summary>
            public static T Of<T>(Dictionary<string, object> values) where T : class
            {
                // The created proxy is an Answers instance, so it can be cast through object to
                // set its Values.
                var proxy = DispatchProxy.Create<T, Answers>();
                ((Answers)(object)proxy).Values = values;
                return proxy;
            }
        }

        [Fact]
        public async Task TheVolumeMixerLocksTheMusicSliderWhileTheFeedFmPlayerIsPaused()
        {
            var app = await App.Start(server.Url);
            // A BehaviorSubject replays its latest value to new subscribers, so the mixer sees
            // Playing as it subscribes.
            var playerState = new BehaviorSubject<AudioPlayerState>(AudioPlayerState.Playing);
            var player = Answers.Of<IAudioService>(new Dictionary<string, object> { ["WhenPlayerStateChanged"] = playerState });
            // IsUsingFeedFMService is true, so the mixer takes the Feed.fm path.
            var music = Answers.Of<IMusicService>(new Dictionary<string, object> { ["FeedFm"] = player, ["IsUsingFeedFMService"] = true });
            var mixer = new InWorkoutVolumeMixerViewModel(app.Settings, new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()),
                App.Null<IMainThreadSchedulerService>(), null, App.Null<IOverlayNotifier>(),
                Answers.Of<IMediaService>(new Dictionary<string, object> { ["Music"] = music }), null, App.Null<IMediaSettings>());

            Assert.False(mixer.DisableMusicVolume.Value);
            // Each check follows OnNext with no await, so the mixer is expected to update
            // synchronously.
            playerState.OnNext(AudioPlayerState.Paused);
            Assert.True(mixer.DisableMusicVolume.Value);
            playerState.OnNext(AudioPlayerState.Playing);
            Assert.False(mixer.DisableMusicVolume.Value);
        }

        /// <summary>The pause screen's volume slider (a tablet's: the trainer's and the music's volume) shows the volume as it
        /// opens; its close commits the volume only when it was slid, so a music volume set meanwhile (the audio settings'
        /// mixer) stays as it was set.</summary>
        [Fact]
        public async Task ThePauseScreensCloseCommitsOnlyASlidVolume()
        {
            var app = await App.Start(server.Url);
            // Volumes records each call whose name ends in "Volume".
            var media = DispatchProxy.Create<IMediaService, Volumes>();
            app.Settings.WorkoutContainer = Answers.Of<Wolf.Core.Services.WorkoutContainer.IWorkoutContainer>(new Dictionary<string, object> { ["Media"] = media });
            // Registered before InWorkoutViewModel is built, so that constructor finds it in Mvx.
            MvvmCross.Platform.Mvx.RegisterSingleton(App.Null<ICurrentConsoleService>());
            var workout = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings, App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(),
                App.Null<Shire.Core.Hollywood.IVideoService>(), App.Null<MvvmCross.Core.ViewModels.IMvxViewModelLoader>());

            // A commit with no slide first records nothing.
            workout.CommitVolumeChange.Execute(null);
            Assert.Empty(((Volumes)(object)media).Set);
            workout.UpdateVolume.Execute(0.4f);
            workout.CommitVolumeChange.Execute(null);
            // The entry is the method name followed by its two arguments, the second a bool
            // printed as True.
            Assert.Contains("SetMusicVolume 0.4 True", ((Volumes)(object)media).Set);
        }

        /// <summary>The pause screen's volume slider (InWorkoutView) starts at the louder of the trainer's and the music's volumes
        /// the media service last set (a slide of it, or the audio settings' mixer), not at older stored ones.</summary>
        [Fact]
        public async Task ThePauseScreensVolumeSliderStartsAtTheVolumeItLastSet()
        {
            var app = await App.Start(server.Url);
            // A real MediaSettings over in-memory caches, registered next so Mvx lookups get this
            // same instance.
            var mediaSettings = await MediaSettings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()), App.Null<IFeedFmToggleSettingService>(), App.Null<IDeviceInformation>());
            MvvmCross.Platform.Mvx.RegisterSingleton(mediaSettings);
            // A real MediaService here, so the asserted volume goes through the service's own
            // setters.
            var media = new MediaService(App.Null<Shire.Core.Hollywood.IVideoService>(), App.Null<IMusicService>(), null, null, null, null, mediaSettings, null, null);
            app.Settings.WorkoutContainer = Answers.Of<Wolf.Core.Services.WorkoutContainer.IWorkoutContainer>(new Dictionary<string, object> { ["Media"] = media });
            MvvmCross.Platform.Mvx.RegisterSingleton(App.Null<ICurrentConsoleService>());
            var workout = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings, App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(),
                App.Null<Shire.Core.Hollywood.IVideoService>(), App.Null<MvvmCross.Core.ViewModels.IMvxViewModelLoader>());

            // Slid to 0.3 and committed; LastMasterVolume is expected to read the value just set.
            workout.UpdateVolume.Execute(0.3f);
            workout.CommitVolumeChange.Execute(null);
            Assert.Equal(0.3f, workout.LastMasterVolume);
        }

        /// <summary>A time-targeted workout whose video is one music region from start to end is entirely within music.</summary>
        [Fact]
        public async Task AMusicRegionOverAWholeTimedWorkoutCoversIt()
        {
            var app = await App.Start(server.Url);
            var flags = new FeatureFlagManager(app.Api, null);
            // The intro/outro flag is on and the manager is registered with Mvx before the media
            // service is built.
            flags.ToggleFeature(FeatureFlags.WolfFeedFMIntroOutro, true);
            MvvmCross.Platform.Mvx.RegisterSingleton<IFeatureFlagManager>(flags);
            var music = DispatchProxy.Create<IMusicService, Regions>();
            var media = new MediaService(App.Null<Shire.Core.Hollywood.IVideoService>(), music, null, null, null, null, null, null, null);

            // The workout targets 1200 seconds, and its one music region runs from 0 to 1200,
            // exactly the whole workout.
            media.SetWorkoutVideo(new Workout { Target = Workout.TargetType.Seconds, TargetValue = 1200 }, new Shire.Core.Hollywood.WorkoutVideo
                { VideoMusicRegions = new List<Shire.Core.Hollywood.WorkoutVideo.Timestamp> { new Shire.Core.Hollywood.WorkoutVideo.Timestamp(0, 1200) } });

            // Reads back, through the Regions proxy, the value MediaService assigned.
            Assert.True(music.WorkoutRegions.IsEntirelyWithinMusicRegion);
        }

        /// <summary>
        /// Returns the last value set to WorkoutRegions, or null before any set.
        /// </summary>
        class Regions : App.NullProxy
        {
            WorkoutMusicRegions regions;

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == "set_WorkoutRegions")
                    regions = (WorkoutMusicRegions)args[0];
                return targetMethod.Name == "get_WorkoutRegions" ? regions : base.Invoke(targetMethod, args);
            }
        }

        /// <summary>A headphone scan's end drops the listed headphones it did not find and keeps the one it found.</summary>
        [Fact]
        public async Task AHeadphoneFoundInTheScanStaysListedAfterIt()
        {
            var app = await App.Start(server.Url);
            var helper = new Headphones();
            // The picker uses the Headphones helper below, whose ScanEnded ignores subscribers.
            var picker = new PickerViewModel(app.Settings, helper, App.Null<IHeartRateService>(), null, null);
            var found = Answers.Of<IHeadphone>(new Dictionary<string, object> { ["Id"] = System.Guid.NewGuid(), ["Name"] = "found" });
            foreach (var name in new[] { "found", "gone" })
                picker.OtherAccessories.Add(new HeadphoneBasePickerItemViewModel(helper, name == "found" ? found
                    : Answers.Of<IHeadphone>(new Dictionary<string, object> { ["Id"] = System.Guid.NewGuid(), ["Name"] = name })));

            // The private handlers are invoked by reflection in event order: the device found
            // first, then the scan's end.
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(PickerViewModel).GetMethod("OnFoundHeadphoneDevice", flags).Invoke(picker, new object[] { found });
            // A null sender and EventArgs.Empty.
            typeof(PickerViewModel).GetMethod("OnScanEnded", flags).Invoke(picker, new object[] { null, System.EventArgs.Empty });

            // Only the item whose headphone was found remains.
            Assert.Equal(new[] { "found" }, picker.OtherAccessories.Select(x => x.Name));
        }

        /// <summary>Headphones that none are bonded to, that connect when the test says.</summary>
        internal class Headphones : HeadphoneConnectionHelperBase
        {
            /// <summary>
            /// Null base dependencies; every override below answers without using them.
            /// </summary>
            public Headphones() : base(null, null, null, null) { }
            public void Connect() => _OnConnected.OnNext(true);
            /// <summary>
            /// Subscriptions are dropped, so a scan's end reaches the picker only through the
            /// reflection call in the test.
            /// </summary>
            public override event System.EventHandler ScanEnded { add { } remove { } }
            public override bool IsConnected() => false;
            protected override ConnectionState GetConnectionState(IHeadphone headphone) => default;
            protected override bool IsReceivingBroadcasts() => false;
            protected override Task DoStart() => Task.CompletedTask;
            protected override void PopulateBondedDevices() { }
            protected override bool CreateBond(IHeadphone headphone) => false;
            protected override Task<bool> TryConnect(IHeadphone headphone, bool retry) => Task.FromResult(false);
            protected override System.IObservable<System.Guid> GetBondingHeadphoneIds() => null;
            protected override System.IObservable<IHeadphone> GetConnectingHeadphones() => null;
            protected override Task Bounce() => Task.CompletedTask;
            public override Task<bool> UnbondWithDevice(IHeadphone headphone) => Task.FromResult(false);
            /// <summary>
            /// No bonded headphones, so the only listed items are the ones the test adds.
            /// </summary>
            protected override IEnumerable<IHeadphone> GetBondedHeadphones() => new IHeadphone[0];
        }

        class Volumes : App.NullProxy
        {
            /// <summary>
            /// Each entry is the method name and its first two arguments, separated by spaces.
            /// </summary>
            public readonly List<string> Set = new List<string>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name.EndsWith("Volume"))
                    Set.Add($"{targetMethod.Name} {args[0]} {args[1]}");
                // Recording never changes the answer; NullProxy still supplies the return value.
                return base.Invoke(targetMethod, args);
            }
        }
    }
}
