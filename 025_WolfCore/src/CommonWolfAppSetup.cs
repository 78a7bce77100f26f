/*
 * Builds the app's startup object graph in the MvvmCross container, on top of Akavache caches and
 * persisted local settings. SharedSetup names the Akavache application and creates the blob
 * caches. It then loads the local settings, rebuilding the caches once if SQLite reports
 * corruption, and picks the API environment from the stored build number and environment choice.
 * Next it builds the API service and registers the remaining services in an order where each eager
 * construction finds its dependencies already registered. SharedFinalSetup must follow it, since
 * it reads the registered settings to add the Bluetooth-only services. UpdateEnvironment later
 * re-points the API and analytics at another environment.
 */
#region Using

using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Akavache.Sqlite3.Internal;
using fenreVio.Api;
using fenreVio.Api.Brightcove;
using fenreVio.Api.Environments;
using fenreVio.Api.Gateway;
using fenreVio.Api.Google;
using fenreVio.Api.Util;
using fenreVio.Api.Zendesk;
using fenreVio.Collections;
using fenreVio.CrashReporter;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using fenreVio.Raygun;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.DeviceInfo;
using PCLStorage;
using Shire.Core.Analytics;
using Shire.Core.Api.Facebook;
using Shire.Core.Api.CyberSource.Service;
using Shire.Core.FitPro;
using Shire.Core.PropertyDependency.Cache;
using Shire.Core.PropertyDependency.Registrars;
using Shire.Core.Services;
using Shire.Core.Services.Fatality;
using Shire.Core.Services.Maps;
using Shire.Core.Services.Update.Ble;
using Shire.Core.Services.Update.Firmware;
using Shire.Core.Services.Update.Updater;
using Shire.Core.Util;
using Shire.Core.Util.Hardware;
using Shire.Core.WebView;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.FanVolume;
using Wolf.Core.Services.GeoLocation;
using Wolf.Core.Services.Sharing;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Util;
using Wolf.Core.Util.Dashboard;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.Hollywood;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Wolf.Core.Services.UploadWorkoutLogs;
using Shire.Core.Hollywood;
using IUploadWorkoutLogsService = Wolf.Core.Services.IUploadWorkoutLogsService;
using UploadWorkoutLogsService = Wolf.Core.Services.UploadWorkoutLogsService;
#endregion
namespace Wolf.Core
{
    public static class CommonWolfAppSetup
    {
        /// <summary>
        /// Log tag for general startup traces; traces about build numbers and environment selection
        /// use "DeviceAdmin" instead.
        /// </summary>
        private const string Tag                      = "Startup";
        public const string LogFolderName             = ".wolflogs";
        public const string SecretCacheFileName       = "secret.db";

        /// <summary>
        /// Written to BlobCache.ApplicationName in SharedSetup and again in InitializeAkavache, so
        /// caches rebuilt after a corruption recovery open under the same application name as the
        /// first ones.
        /// </summary>
        private const string AkavacheApplicationName  = "wolf";
        const int LocalMachineValidationTimeoutSeconds = 10;
        const string CorruptionCheckKey = "IsTheDatabaseFine";

        private const string TrustedPublicKeyHash     = "edbac7601985cfab0bce5120852cae9f8e4f1805";
        private const string TrustedCertificateHash   = "ce6ee7ea5bc6ca8f5299575ece620b6c617cce67";

        /// <summary>
        /// Looked up through Splat's locator on every read, not through the Mvx container, so after
        /// InitializeAkavache re-registers Akavache the properties below see the current provider.
        /// </summary>
        private static IFilesystemProvider AkavacheFilesystemProvider
        {
            get { return Splat.DependencyResolverMixins.GetService<IFilesystemProvider>(Splat.Locator.Current); }
        }
        /// <summary>
        /// The directory the current Akavache filesystem provider reports as the default for the
        /// secret cache; nothing is cached, each read asks the provider again.
        /// </summary>
        public static string SecretCacheDirectory
        {
            get { return AkavacheFilesystemProvider.GetDefaultSecretCacheDirectory(); }
        }
        /// <summary>
        /// The provider's default local-machine cache directory, resolved afresh on each read like
        /// SecretCacheDirectory.
        /// </summary>
        public static string LocalMachineCacheDirectory { get { return AkavacheFilesystemProvider.GetDefaultLocalMachineCacheDirectory(); } }

        /// <summary>
        /// An exception no task observed that needs no report: a cancelled task, or a request that failed for want of a
        /// connection. Null is not ignorable.
        /// </summary>
        public static bool IsIgnorableException(Exception exception) =>
            exception is OperationCanceledException
            || exception is System.Net.Http.HttpRequestException
            || exception is System.Net.WebException
            || exception is fenreVio.Api.Support.ConnectivityException;

        /// <summary>
        /// Call before the other setup methods so their traces are written; logging both clock
        /// readings puts the device's offset from UTC at startup into the log.
        /// </summary>
        public static void SetupLogger()
        {
            Log.AddTag("BleData");
            Log.Trace(Tag, $"Current local date & time is {DateTime.Now}. Current UTC date & time is {DateTime.UtcNow}.");
        }

        /// <summary>
        /// Registers the shared services and returns the registered local settings. The caller must
        /// already have registered the platform services resolved here:
        /// IAuthenticatedHttpClientHandlerFactory, IRaygunClient, ILogFileService, IFileService,
        /// IHardwareInfo, AppVersionService, ISchedulerService, IDeviceInformation,
        /// IBlobCacheFileManager and the Wolf environment types. nukeDbs runs only if loading the
        /// settings throws SQLiteException.
        /// </summary>
        public static async Task<ILocalSettings> SharedSetup(Action nukeDbs, Action nukeLocalMachine)
        {
            // Both flags are fixed here and flow onward: into the API service and crash reporter
            // arguments, the service desk URL choice, and the InDebugMode, MockDevicesEnabled and
            // IsAutomatedTestingMode settings.
            bool isDebug = false;
            bool isAutomatedTesting = false;
            Log.Trace(Tag, "Entering Shared Setup, Debug State: " + isDebug);
            // Init Akavache
            BlobCache.ApplicationName = AkavacheApplicationName;
            // ConstructAndRegisterSingleton builds the instance now, so its constructor
            // dependencies must already be registered; the Lazy variant used further down builds
            // on first resolve instead.
            Mvx.ConstructAndRegisterSingleton<IViewModelNotifyChangedCache, ViewModelNotifyChangedCache>();
            Mvx.ConstructAndRegisterSingleton<INotifyChangedRegistrar, NotifyChangedRegistrar>();
            // Registers IBlobCacheService in the container as a side effect;
            // InitializeLocalSettings may replace this registration.
            IBlobCacheService blobCacheService = InitializeCaches();

            // After a corrupt database the returned cache service is a new one and the first has
            // been disposed, so every later line must use the reassigned blobCacheService and
            // never the original.
            var (localSettings, outCacheService) = await InitializeLocalSettings(blobCacheService, isDebug, isAutomatedTesting, nukeDbs).ConfigureAwait(false);
            blobCacheService = outCacheService;

            // Must run before DetermineEnvironment because on a new build it rewrites
            // localSettings.EnvironmentToUse, which DetermineEnvironment reads.
            bool doResetEnvironment = UpdateStartupEnvironment(localSettings);

            IFenrevioEnvironment environmentToUse = DetermineEnvironment(localSettings);

            Log.Trace(Tag, "Creating FenrevioApiService: " + environmentToUse);
            // The environment chosen above is fixed into the API service here; switching it
            // afterwards goes through UpdateEnvironment.
            var fenrevioApi = new fenreVio.Api.FenrevioApiService(blobCacheService, environmentToUse, Mvx.Resolve<IAuthenticatedHttpClientHandlerFactory>(), !isDebug, isDebug);

            Log.Trace(Tag, "Initializing API Cache");
            // The API cache is initialised before any reset so ResetEnvironment works on a loaded
            // cache.
            await fenrevioApi.InitCache().ConfigureAwait(false);

            // True only for the first start of a new build whose target environment differs from
            // the stored one; see UpdateStartupEnvironment.
            if (doResetEnvironment)
            {
                Log.Trace("DeviceAdmin", "Reseting environment users and cache");
                await fenrevioApi.ResetEnvironment().ConfigureAwait(false);
            }

            Log.Trace(Tag, "Registering API");
            // This must be registered before WolfAnalytics is built below, because that
            // constructor resolves IFenrevioApiService from the container.
            Mvx.RegisterSingleton<IFenrevioApiService>(fenrevioApi);

            // Built eagerly with the API instance itself rather than a container resolve, so it
            // works before and independently of the IFenrevioApiService registration order.
            Mvx.RegisterSingleton<ICrashReporter>(new RaygunCrashReporter(Mvx.Resolve<IRaygunClient>(), fenrevioApi, Mvx.Resolve<ILogFileService>(), Mvx.Resolve<fenreVio.Files.IFileService>(), isDebug));

            // A lazy singleton: construction, and any failure to resolve its constructor
            // arguments, happens on first resolve rather than here.
            Mvx.LazyConstructAndRegisterSingleton<IIFitGatewayApiService, FenreVioGatewayApiService>();
            // Captures the LocalMachine cache of the current cache service, which after a
            // corruption recovery is the rebuilt one.
            Mvx.LazyConstructAndRegisterSingleton<IGoogleApiService>(() => new GoogleApiService(blobCacheService.LocalMachine, "GOOGLE_MAPS_CLIENT_ID", null, null));
            Log.Trace(Tag, "Registering Facebook API");
            Mvx.RegisterSingleton<IFacebookGraphAPI>(FacebookGraphAPI.Factory());
            // In the Custom environment the country, helpdesk and video services are under the custom API url too.
            string ServiceUrl(string path, string url) => environmentToUse.EnvironmentType == Environments.Custom ? environmentToUse.Endpoint.TrimEnd('/') + path : url;
            // Example: in the Custom environment with an endpoint "E/", TrimEnd gives "E" and the
            // GeoIP base becomes "E/maxmind/geoip/v2.1"; in every other environment the MaxMind
            // service's own Url is used.
            Mvx.LazyConstructAndRegisterSingleton<IGeoLocationService>(() => new GeoLocationService(ServiceUrl("/maxmind/geoip/v2.1", fenreVio.Api.MaxMind.MaxMindApiService.Url)));

            // With isDebug false as set above, the non-debug service desk address is chosen.
            string serviceDeskUrl = isDebug ? "https://servicedesk-debug.example/rest/api/2" : "https://servicedesk.example/rest/api/2";
            Mvx.RegisterSingleton<IAtlassianApiService>(new AtlassianApiService(CommonWolfAppSetupConstants.AtlassianUsernameKeys, CommonWolfAppSetupConstants.AtlassianPasswordKeys, "12000", serviceDeskUrl));

            Mvx.LazyConstructAndRegisterSingleton<IZendeskApiService>(() => new ZendeskApiService(ServiceUrl("/zendesk", ZendeskApiService.Url)));

            // Both the CMS base and the OAuth token endpoint go through ServiceUrl, so in Custom
            // they sit under the custom API endpoint; the metrics service on the next line always
            // gets its fixed address.
            Mvx.RegisterSingleton<IBrightcoveApiService>(new BrightcoveApiService(blobCacheService.LocalMachine, CommonWolfAppSetupConstants.BrightcoveClientIdKeys, CommonWolfAppSetupConstants.BrightcoveClientSecretKeys, CommonWolfAppSetupConstants.BrightcoveAccountIdKeys, ServiceUrl("/brightcove/cms", "https://cms.api.brightcove.com"), ServiceUrl("/brightcove/oauth/v3/access_token", BrightcoveConstants.OAuthEndpoint)));
            Mvx.RegisterSingleton<IBrightcoveMetricsService>(new BrightcoveMetricsService(CommonWolfAppSetupConstants.BrightcoveAccountIdKeys, "https://metrics.brightcove.com/v2"));
            Mvx.LazyConstructAndRegisterSingleton<IFileDownloaderFactory, FileDownloaderFactory>();
            // Uses the captured fenrevioApi instance directly, so it gets the same object the
            // container holds for IFenrevioApiService.
            Mvx.LazyConstructAndRegisterSingleton<IVideoDownloadCache>(() => new VideoDownloadCache(Mvx.Resolve<IFileDownloaderFactory>(), fenrevioApi, string.Empty));
            Mvx.LazyConstructAndRegisterSingleton<IPreferenceResolver, PreferenceResolver>();
            // RegisterType gives a new instance on every resolve, unlike the singleton
            // registrations around it.
            Mvx.RegisterType<IRouteElevationService, RouteElevationService>();
            Mvx.RegisterType<IElevationGainWorkoutControlService, ElevationGainWorkoutControlService>();

            Mvx.LazyConstructAndRegisterSingleton<ITransactionRunner, TransactionRunner>();

            Mvx.LazyConstructAndRegisterSingleton<IMembershipSettings, WolfMembershipSettings>();
            Mvx.LazyConstructAndRegisterSingleton<IWorkoutContainerFactory, WorkoutContainerFactory>();
            Mvx.LazyConstructAndRegisterSingleton<IVideoService, VideoService>();
            Mvx.RegisterType<IVideoBufferMonitoringService, VideoBufferMonitoringService>();
            Mvx.RegisterType<Hollywood.ClosedCaptions.IClosedCaptionsMonitoringService, Hollywood.ClosedCaptions.ClosedCaptionsMonitoringService>();
            Mvx.LazyConstructAndRegisterSingleton<Hollywood.Services.VideoSync.IVideoSyncService, VideoSyncService>();
            Mvx.LazyConstructAndRegisterSingleton<IVideoPlayerErrorHandler, VideoPlayerErrorHandler>();
            Mvx.RegisterType<IDashboardTileLoader, DashboardTileLoader>();
            Mvx.RegisterType<IDashboardActivityStatLoader, DashboardActivityStatLoader>();
            Mvx.RegisterType<IUpgradeService, UpgradeService>();
            Mvx.RegisterType<Services.PreWorkout.IPreWorkoutNavigator, Services.PreWorkout.PreWorkoutNavigator>();
            // This RegisterSingleton overload takes a factory, so CrossConnectivity.Current is
            // read on the first resolve and that value is kept.
            Mvx.RegisterSingleton<IConnectivity>(() => CrossConnectivity.Current);
            Mvx.LazyConstructAndRegisterSingleton<ISecondaryUsersService, SecondaryUsersService>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Login.IFenrevioLoginService, Shire.Core.Services.Login.FenrevioLoginService>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.IFenrevioUserExistenceService, Shire.Core.Services.FenrevioUserExistenceService>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.IFenrevioJoinService, Shire.Core.Services.FenrevioJoinService>();
            Log.Trace(Tag, "Registering FatalityService");
            // Built now and then registered a second time under the other fatality interface, so
            // both interfaces resolve to one instance with shared state.
            Mvx.ConstructAndRegisterSingleton<IFatalityService, FatalityService>();
            Mvx.RegisterSingleton(Mvx.Resolve<IFatalityService>() as Pelrenia.Core.Services.Fatality.IFatalityService);
            Log.Trace(Tag, "Registering FatalityHandler");
            Mvx.ConstructAndRegisterSingleton<IFatalityHandler, FatalityHandler>();
            Log.Trace(Tag, "Registering FanVolumeHandler");
            Mvx.ConstructAndRegisterSingleton<IFanVolumeHandler, FanVolumeHandler>();
            Log.Trace(Tag, "Registering CalibrationDialogService");
            // Registered under its concrete type, so it is resolved as CalibrationDialogService
            // rather than through an interface.
            Mvx.RegisterSingleton(new CalibrationDialogService(localSettings));

            // This resolves the ILocalSettings registered in InitializeLocalSettings and the
            // IFenrevioApiService registered above. Moving this block earlier would make those
            // resolves fail.
            var wolfAnalytics = new WolfAnalytics(Mvx.Resolve<IFenrevioApiService>(),
                                                  Mvx.Resolve<ILocalSettings>(),
                                                  Mvx.Resolve<IHardwareInfo>(),
                                                  Mvx.Resolve<AppVersionService>(),
                                                  Mvx.Resolve<ISchedulerService>());
            // UpdateEnvironment repeats this Initialize with the new environment's segment id
            // after a switch.
            wolfAnalytics.Initialize(environmentToUse.SegmentId, CrossDeviceInfo.Current.Id, fenrevioApi.CurrentlyAuthenticatedUserId);
            Log.Trace(Tag, $"Registering WolfAnalytics with id: {environmentToUse.SegmentId}");
            // One instance under five service types, so analytics state is shared;
            // UpdateEnvironment relies on this when it resolves IWolfAnalytics and casts it to
            // IAnalytics.
            Mvx.RegisterSingleton<IWolfAnalytics>(wolfAnalytics);
            Mvx.RegisterSingleton<ICoreAnalytics>(wolfAnalytics);
            Mvx.RegisterSingleton<fenreVio.Analytics.IAnalytics>(wolfAnalytics);
            Mvx.RegisterSingleton<FenreVioProEventHandler>(wolfAnalytics);
            Mvx.RegisterSingleton<IApiAnalytics>(wolfAnalytics);

            Log.Trace(Tag, "Registering WolfSharingService");
            Mvx.RegisterType<IWolfSharingService, WolfSharingService>();

            // Eager, like the next one, so all of its constructor dependencies have to be
            // registered by this point.
            Mvx.ConstructAndRegisterSingleton<IDataFetcher, DataFetcher>();

            Mvx.ConstructAndRegisterSingleton<IProgramWorkoutManager, ProgramWorkoutManager>();
            // Given every type in this class's assembly so the mapper can look up view types among
            // them; built now, unlike the header mapper later, which is built on first resolve.
            Mvx.RegisterSingleton(new InWorkoutHudViewMapper(typeof(CommonWolfAppSetup).Assembly.GetTypes()));

            // The services the screens and view models resolve (console, workouts, logs, web views, drawer)
            Mvx.LazyConstructAndRegisterSingleton<Pelrenia.Core.Console.IFitnessConsoleManager, Pelrenia.Core.Console.FitnessConsoleManager>();
            // Each awaited CreateAsync loads its settings from the cache before registration, so
            // any later resolve sees loaded values; these loads run one after another, not in
            // parallel.
            Mvx.RegisterSingleton<IWorkoutSettings>(await WorkoutSettings.CreateAsync(blobCacheService).ConfigureAwait(false));
            var developerSettings = await DeveloperSettings.CreateAsync(blobCacheService).ConfigureAwait(false);
            Mvx.RegisterSingleton<IDeveloperSettings>(developerSettings);
            // The secret settings' mock devices (kept in the developer settings) stay on after a restart.
            localSettings.MockDevicesEnabled |= developerSettings.MockDevicesEnabled;
            // Resolving IFitnessConsoleManager here constructs that lazy singleton now, so its own
            // dependencies must also be registered before this line.
            Mvx.RegisterSingleton<ICurrentConsoleService>(await CurrentConsoleService.CreateAsync(Mvx.Resolve<Pelrenia.Core.Console.IFitnessConsoleManager>(), blobCacheService, Mvx.Resolve<IHardwareInfo>(), Mvx.Resolve<IPreferenceResolver>(), Mvx.Resolve<Shire.Core.ShireMvx.IDeviceInformation>(), Mvx.Resolve<IWorkoutSettings>()).ConfigureAwait(false));
            Mvx.LazyConstructAndRegisterSingleton<IWorkoutFeatureService, WorkoutFeatureService>();
            // The in-workout heart-rate widget's services
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Pulse.IActivePulseService, Shire.Core.Services.Pulse.ActivePulseService>();
            Mvx.LazyConstructAndRegisterSingleton<IHRTrainingService, HRTrainingService>();
            Mvx.LazyConstructAndRegisterSingleton<IHRZoneUpdatingAnalyticsService, HRZoneUpdatingAnalyticsService>();
            // The settings screens' services: television, club, units, routing (a club console routes to its club's settings; the
            // console is known only once connected, after the first screens, so each resolve looks at it)
            Mvx.RegisterSingleton<ITelevisionSettings>(await TelevisionSettings.CreateAsync(blobCacheService, Mvx.Resolve<IBlobCacheFileManager>()).ConfigureAwait(false));
            // Needs the ITelevisionSettings registered on the line above, so these two
            // registrations cannot be swapped.
            Mvx.RegisterSingleton<IClubLocalSettings>(await ClubLocalSettings.CreateAsync(blobCacheService, Mvx.Resolve<ITelevisionSettings>(), Mvx.Resolve<IPreferenceResolver>()).ConfigureAwait(false));
            Mvx.LazyConstructAndRegisterSingleton<ITelevisionTunerService, TelevisionTunerService>();
            Mvx.LazyConstructAndRegisterSingleton<ISetUnitsService, SetUnitsService>();
            // IocConstruct builds the chosen router with constructor injection on every resolve;
            // nothing is cached, so a console that connects later changes which router the next
            // resolve gets.
            Mvx.RegisterType<ISettingsRouter>(() => Mvx.Resolve<ICurrentConsoleService>().IsCurrentConsoleClub
                ? Mvx.IocConstruct<ClubUserClubSettingsRouter>() : Mvx.IocConstruct<AccountSettingsRouter>());
            Mvx.LazyConstructAndRegisterSingleton<IVelleNiaService, VelleNiaService>();
            Mvx.LazyConstructAndRegisterSingleton<Source.Services.ILibraryViewModelSelectionService, Source.Services.LibraryViewModelSelectionService>();
            Mvx.RegisterSingleton<Pelrenia.Core.Ble.IPersistentBluetoothDevices>(await Ble.PersistentBluetoothDevices.CreateAsync(blobCacheService).ConfigureAwait(false));
            Mvx.LazyConstructAndRegisterSingleton<IManageSubscriptionService, ManageSubscriptionService>();
            Mvx.LazyConstructAndRegisterSingleton<Media.Services.IFeedFmToggleSettingService, Media.Services.FeedFmToggleSettingService>();
            Mvx.RegisterSingleton<Media.Services.IMediaSettings>(await Media.Services.MediaSettings.CreateAsync(blobCacheService, Mvx.Resolve<Media.Services.IFeedFmToggleSettingService>(), Mvx.Resolve<Shire.Core.ShireMvx.IDeviceInformation>()).ConfigureAwait(false));
            // The music screens' services (Feed.fm availability, analytics and stations, the music state, the music and media services)
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Music.FeedFm.IFeedFmAvailabilityService, Music.FeedFm.FeedFmAvailabilityService>();
            Mvx.LazyConstructAndRegisterSingleton<Media.Analytics.IFeedFmAnalyticsService, Media.Analytics.FeedFmAnalyticsService>();
            Mvx.LazyConstructAndRegisterSingleton<Music.FeedFm.IFeedFmNativeStationService, Music.FeedFm.FeedFmNativeStationService>();
            Mvx.RegisterType<Shire.Core.Music.FeedFm.IMusicStateService, Shire.Core.Music.FeedFm.MusicStateService>();
            Mvx.RegisterSingleton<IPersistentMusicSettings>(await PersistentMusicSettings.CreateAsync(blobCacheService).ConfigureAwait(false));
            Mvx.RegisterSingleton<Shire.Core.Music.ILockScreenMediaSettings>(await Shire.Core.Music.LockScreenMediaSettings.CreateAsync(blobCacheService).ConfigureAwait(false));
            Mvx.LazyConstructAndRegisterSingleton<Music.IMusicService, Music.MusicService>();
            Mvx.LazyConstructAndRegisterSingleton<Pelrenia.Core.Facades.IReadWriteFacadeFactoryDependencies, Pelrenia.Core.Facades.ReadWriteFacadeFactoryDependencies>();
            // The volume facade is the one held by the facade dependencies object, so both
            // registrations share it rather than having two facades.
            Mvx.LazyConstructAndRegisterSingleton<Pelrenia.Core.Facades.IVolumeFacade>(() => Mvx.Resolve<Pelrenia.Core.Facades.IReadWriteFacadeFactoryDependencies>().VolumeFacade);
            Mvx.LazyConstructAndRegisterSingleton<Media.Services.IFeedFmMuteDisablingService, Media.Services.FeedFmMuteDisablingService>();
            Mvx.LazyConstructAndRegisterSingleton<Media.IMediaService, Media.MediaService>();
            Mvx.LazyConstructAndRegisterSingleton<Util.IOverlayNotifier, Util.OverlayNotifier>();
            // update files are kept in the app's local storage
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Update.ISaveUpdateFilesService>(() => new Shire.Core.Services.Update.SaveUpdateFilesService(string.Empty));
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Wifi.IWifiIconService, Shire.Core.Wifi.WifiIconService>();
            Mvx.LazyConstructAndRegisterSingleton<IBleDeviceSupplementaryDataService, FitProDeviceSupplementaryDataService>();
            Mvx.LazyConstructAndRegisterSingleton<IHeartRateService, HeartRateService>();
            Mvx.LazyConstructAndRegisterSingleton<IPersonalTrainingSettings, PersonalTrainingSettings>();
            Mvx.LazyConstructAndRegisterSingleton<Ble.ConnectedBluetoothAccessories.IConnectedBluetoothAccessories, Ble.ConnectedBluetoothAccessories.ConnectedBluetoothAccessories>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.InAppNotifications.IInAppNotificationService, Shire.Core.Services.InAppNotifications.InAppNotificationService>();
            Mvx.RegisterType<Services.Leaderboard.ILeaderboardAnalyticTracker, Services.Leaderboard.LeaderboardAnalyticTracker>();
            Mvx.LazyConstructAndRegisterSingleton<Services.Api.IWorkoutApiService, Services.Api.WorkoutApiService>();
            Mvx.RegisterType<Services.Dashboard.INoWifiDashboardService, Services.Dashboard.NoWifiDashboardService>();
            Mvx.LazyConstructAndRegisterSingleton<IAchievementStatsService, AchievementStatsService>();
            Mvx.LazyConstructAndRegisterSingleton<IModalityChangeService, ModalityChangeService>();
            Mvx.LazyConstructAndRegisterSingleton<IStartWorkoutService, StartWorkoutService>();
            Mvx.LazyConstructAndRegisterSingleton<IStartManualWorkoutService, StartManualWorkoutService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.LockPin.ILockPinService, Services.LockPin.LockPinService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.LockScreen.ILockScreenHandler, Services.LockScreen.LockScreenHandler>();
            Mvx.LazyConstructAndRegisterSingleton<Services.MainThread.IMainThreadService, Services.MainThread.MainThreadService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.UploadWorkoutLogs.InWorkout.IStatsCalculationService, Services.UploadWorkoutLogs.InWorkout.StatsCalculationService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.UploadWorkoutLogs.InWorkout.IStatsToActivityLogTranslator, Services.UploadWorkoutLogs.InWorkout.StatsToActivityLogTranslator>();
            Mvx.LazyConstructAndRegisterSingleton<Services.PostWorkout.IActivityLogRepository, Services.PostWorkout.ActivityLogRepository>();
            Mvx.RegisterType<Services.UploadWorkoutLogs.InWorkout.IInWorkoutLogUploadInteractor, Services.UploadWorkoutLogs.InWorkout.InWorkoutLogUploadInteractor>();
            Mvx.LazyConstructAndRegisterSingleton<IFailedUploadMonitorResolver, FailedUploadMonitorResolver>();
            // Resolves to the resolver's WolfGenerated monitor, so this interface and the resolver
            // hand out the same monitor object.
            Mvx.LazyConstructAndRegisterSingleton<IFailedUploadMonitor>(() => Mvx.Resolve<IFailedUploadMonitorResolver>().WolfGenerated);
            Mvx.LazyConstructAndRegisterSingleton<IRecentActivityLogMonitor, RecentActivityLogMonitor>();
            Mvx.LazyConstructAndRegisterSingleton<Services.Refreshing.INeedsRefreshService, Services.Refreshing.NeedsRefreshService>();
            Mvx.RegisterSingleton<Source.Services.Webview.IWebviewSettings>(await Source.Services.Webview.WebviewSettings.CreateAsync(blobCacheService, Mvx.Resolve<IBlobCacheFileManager>()).ConfigureAwait(false));
            Mvx.LazyConstructAndRegisterSingleton<WebView.IWebviewHolderFactory, WebView.WebviewHolderFactory>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewUrlParameterService, Services.WebView.WebViewUrlParameterService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewConfigService, Services.WebView.WebViewConfigService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewUserInfoProvider, Services.WebView.WebViewUserInfoProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewRecentActivityLogProvider, Services.WebView.WebViewRecentActivityLogProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IAchievementStatsProvider, Services.WebView.AchievementStatsProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewConsoleInfoProvider, Services.WebView.WebViewConsoleInfoProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewApiInfoProvider, Services.WebView.WebViewApiInfoProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewDeviceInfoProvider, Services.WebView.WebViewDeviceInfoProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewFeatureFlagProvider, Services.WebView.WebViewFeatureFlagProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewAppInfoProvider, Services.WebView.WebViewAppInfoProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewApiProvider, Services.WebView.WebViewApiProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Competition.IWorkoutControlToParticipantConverter, Shire.Core.Services.Competition.WorkoutControlToParticipantConverter>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Competition.ICompetitionCohortRetriever, Shire.Core.Services.Competition.CompetitionCohortRetriever>();
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.Services.Competition.INativeCompetitionDatabase, Shire.Core.Services.Competition.NativeCompetitionDatabase>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewLeaderboardProvider, Services.WebView.WebViewLeaderboardProvider>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewDataService, Services.WebView.WebViewDataService>();
            // The pages' behaviours (RunBehavior): the service and the providers it is made with
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IShareWorkoutBehaviorProvider, Services.WebView.ShareWorkoutBehaviorProvider>();
            Mvx.LazyConstructAndRegisterSingleton<ILogOutService, LogOutService>();
            Mvx.LazyConstructAndRegisterSingleton<IIdleLogoutService, IdleLogoutService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IStartWorkoutBehaviorService, Services.WebView.StartWorkoutBehaviorService>();
            Mvx.LazyConstructAndRegisterSingleton<Services.WebView.IWebViewBehaviorsService, Services.WebView.WebViewBehaviorsService>();
            Mvx.LazyConstructAndRegisterSingleton<ViewModels.Dashboard.IDashboardWebviewCalls, ViewModels.Dashboard.DashboardWebviewCalls>();
            Mvx.LazyConstructAndRegisterSingleton<Source.Services.IPushNotificationService, Source.Services.PushNotificationService>();
            Mvx.LazyConstructAndRegisterSingleton<Source.Services.IPushNotificationHandlingService, Source.Services.PushNotificationHandlingService>();
            // The retail demo modes: the first one's service (its screens make the second's setup and screensaver too),
            // the second one's settings, asset repository and downloaders, and the app's demo mode over the second
            Mvx.LazyConstructAndRegisterSingleton<Util.Downloader.IFileSystem, Util.Downloader.FileSystem>();
            Mvx.LazyConstructAndRegisterSingleton<RetailDemo.Services.IOldRetailDemoMode1Service, RetailDemo.Services.RetailDemoMode1Service>();
            // Registers the same object as IOldRetailDemoMode1Service under the older demo
            // interface, so both share one service instance.
            Mvx.LazyConstructAndRegisterSingleton<RetailDemo.Services.IOldDemoModeService>(() => Mvx.Resolve<RetailDemo.Services.IOldRetailDemoMode1Service>());
            Mvx.RegisterSingleton<RetailDemo.Services.IRetailDemoMode2Settings>(await DemoMode.RetailDemoMode2.RetailDemoMode2Settings.CreateAsync(blobCacheService).ConfigureAwait(false));
            Mvx.LazyConstructAndRegisterSingleton<DemoMode.RetailDemoMode2.Repository.IRetailDemoMode2RepositoryFactory, DemoMode.RetailDemoMode2.Repository.RetailDemoMode2Repository>();
            Mvx.LazyConstructAndRegisterSingleton<DemoMode.RetailDemoMode2.Repository.Download.IRetailDemoMode2DownloaderFactory, DemoMode.RetailDemoMode2.Repository.Download.RetailDemoMode2DownloaderFactory>();
            // Registered under its concrete type so the two registrations below can resolve that
            // very instance.
            Mvx.LazyConstructAndRegisterSingleton<DemoMode.RetailDemoMode2.RetailDemoMode2Service, DemoMode.RetailDemoMode2.RetailDemoMode2Service>();
            Mvx.LazyConstructAndRegisterSingleton<RetailDemo.ViewModels.RetailDemoMode2MarketingViewModel.IDelegate>(() => Mvx.Resolve<DemoMode.RetailDemoMode2.RetailDemoMode2Service>());
            // The composite demo service gets an array with the single mode-2 service plus a
            // selector delegate built by constructor injection when this singleton is first
            // resolved.
            Mvx.LazyConstructAndRegisterSingleton<DemoMode.IDemoModeService>(() => new DemoMode.DemoModeService(new DemoMode.IDemoModeService[] { Mvx.Resolve<DemoMode.RetailDemoMode2.RetailDemoMode2Service>() }, Mvx.IocConstruct<DemoMode.DemoModeServiceSelectorDelegate>()));
            // The screensaver runs on built-in consoles only
            if (localSettings.IsBuiltIn)
                Mvx.LazyConstructAndRegisterSingleton<IScreenSaverHandler, ScreenSaverHandler>();
            else
                Mvx.LazyConstructAndRegisterSingleton<IScreenSaverHandler, EmptyScreenSaverHandler>();

            // The post-workout screen's services
            Mvx.LazyConstructAndRegisterSingleton<Services.PostWorkout.IPostWorkoutInteractor, Services.PostWorkout.PostWorkoutInteractor>();
            Mvx.LazyConstructAndRegisterSingleton<Source.Services.INativeShareService, Source.Services.NativeShareService>();
            Mvx.LazyConstructAndRegisterSingleton<Source.Services.Culture.IChangeLanguageService, Source.Services.Culture.ChangeLanguageService>();
            // The language-change service object also serves the supported-languages interface;
            // the cast throws InvalidCastException on first resolve if that object does not
            // implement it.
            Mvx.LazyConstructAndRegisterSingleton<Source.Services.Culture.ISupportedLanguageService>(() => (Source.Services.Culture.ISupportedLanguageService)Mvx.Resolve<Source.Services.Culture.IChangeLanguageService>());
            // the captions' settings as kept on the device (their device language looked up on first use)
            Mvx.LazyConstructAndRegisterSingleton<Hollywood.ClosedCaptions.IClosedCaptionsSettings>(() => Hollywood.ClosedCaptions.ClosedCaptionsSettings.LoadClosedCaptionsSettings(
                Mvx.Resolve<Services.Platform.ISystemAccessibilityOptions>(), Mvx.Resolve<IFeatureFlagManager>(), Mvx.Resolve<IAppLifecycleService>(), blobCacheService,
                Mvx.Resolve<IBlobCacheFileManager>(), Mvx.Resolve<Source.Services.Culture.IChangeLanguageService>(), localSettings, Mvx.Resolve<IFenrevioApiService>(),
                Mvx.Resolve<IConnectivity>()).Result);
            // Lazy, so ConnectedAppsCollection and its dependencies are built only when a screen
            // first asks for it.
            Mvx.LazyConstructAndRegisterSingleton<Shire.Core.ConnectedApps.IConnectedAppsCollection, ConnectedApps.ConnectedAppsCollection>();

            Log.Trace(Tag, "Registering UploadWorkoutLogsService");
            // This interface is the Wolf.Core.Services one, through the using alias at the top;
            // the next line registers the differently namespaced interface, and the two are
            // separate eager instances.
            Mvx.ConstructAndRegisterSingleton<IUploadWorkoutLogsService, UploadWorkoutLogsService>();
            Mvx.ConstructAndRegisterSingleton<Services.UploadWorkoutLogs.IUploadWorkoutLogsService, Services.UploadWorkoutLogs.UploadWorkoutLogsService>();
            // The closed-captions factory above resolves IAppLifecycleService only on first use,
            // which is after this registration, so the order here is enough.
            Mvx.ConstructAndRegisterSingleton<IAppLifecycleService, AppLifecycleService>();

            Log.Trace(Tag, "Registering IWorkoutEstimationCache");
            // A factory-based singleton: the estimation cache wraps the LocalMachine cache of the
            // current cache service on first resolve.
            Mvx.RegisterSingleton<IWorkoutEstimationCache>(() => new WorkoutEstimationCache(blobCacheService.LocalMachine));

            Log.Trace(Tag, "Registering FeedbackService");
            Mvx.LazyConstructAndRegisterSingleton<IFeedbackService, FeedbackService>();
            // Awaited like the other settings so the stored lock PIN settings are loaded before
            // anything resolves them.
            Mvx.RegisterSingleton<IPersistentLockPinSettings>(await Services.LockPin.PersistentLockPinSettings.CreateAsync(blobCacheService).ConfigureAwait(false));

            Mvx.LazyConstructAndRegisterSingleton<ICompetitionService, CompetitionService>();
            Mvx.LazyConstructAndRegisterSingleton<ViewModels.InWorkout.Pages.IInWorkoutWarmCoolUiService, ViewModels.InWorkout.Pages.InWorkoutWarmCoolUiService>();
            // Built on first resolve from the types of the assembly that declares App, which may
            // differ from the assembly used for the HUD mapper above.
            Mvx.RegisterSingleton<Util.InWorkoutHeaderPageViewMapper>(() => new Util.InWorkoutHeaderPageViewMapper(typeof(App).Assembly.GetTypes()));
            Mvx.ConstructAndRegisterSingleton<IDateTimeChangeCheckService, DateTimeChangeCheckService>();
            // Registers the hardware object as it exists now; later resolves return that same
            // object.
            Mvx.RegisterSingleton<Acr.DeviceInfo.IHardware>(Acr.DeviceInfo.DeviceInfo.Hardware);
            Mvx.LazyConstructAndRegisterSingleton<Pelrenia.Core.Facades.IStartRequestedFacade, Pelrenia.Core.Facades.StartRequestedFacade>();
            Mvx.LazyConstructAndRegisterSingleton<Pelrenia.Core.Facades.IConsoleStateFacade, Pelrenia.Core.Facades.ConsoleStateFacade>();
            // made here, off the main thread: it reads its cached themes as it is made
            Mvx.ConstructAndRegisterSingleton<Services.Theming.IThemeService, Services.Theming.ThemeService>();
            // Needs ICurrentConsoleService and IWorkoutSettings, both registered earlier in this
            // method.
            Mvx.RegisterSingleton<IWolfTrackingService>(await WolfTrackingService.CreateAsync(localSettings, blobCacheService,
                Mvx.Resolve<ICurrentConsoleService>(), Mvx.Resolve<IWorkoutSettings>()).ConfigureAwait(false));
            // The same instance registered as ILocalSettings, so changes the caller makes are seen
            // by every service that resolves it.
            return localSettings;
        }

        /// <summary>
        /// Updates LocalSettings.EnvironmentToUse if client's build number doesn't match LocalSettings.BuildNumber
        /// </summary>
        /// <param name="localSettings">LocalSettings to update</param>
        /// <returns>true iff new install AND EnvironmentToUse changed</returns>
        static bool UpdateStartupEnvironment(ILocalSettings localSettings)
        {
            // Logs the stored environment before any change, so the log shows what a new build may
            // overwrite.
            Log.Trace("DeviceAdmin", $"LocalSettings target environment {localSettings.EnvironmentToUse}");

            // Has side effects: records CurrentVersion and the new BuildNumber, so a second call
            // in the same run returns false once the build number has been saved.
            bool isNewInstall = IsNewAppBuild(localSettings);
            Log.Trace("DeviceAdmin", $"App is new install: {isNewInstall}");

            // Currently always Prod; see GetTargetEnvironment.
            Environments targetEnvironment = GetTargetEnvironment(localSettings);

            bool hasEnvironmentChanged = (targetEnvironment != localSettings.EnvironmentToUse);
            Log.Trace("DeviceAdmin", $"Target environment matches local: {hasEnvironmentChanged}");

            // Only the first start of a new build overwrites the stored environment; on later
            // starts a chosen environment such as Test is kept.
            if (isNewInstall)
            {
                Log.Trace("DeviceAdmin", "Setting local environment to target environment");
                localSettings.EnvironmentToUse = targetEnvironment;
            }

            // Example: stored Test with build 41 and app build 42 gives isNewInstall true and
            // target Prod, so EnvironmentToUse becomes Prod and true is returned, making
            // SharedSetup reset the API environment. On the same build 42 the method returns false
            // and Test is kept.
            return (hasEnvironmentChanged && isNewInstall);
        }
        /// <param name="localSettings">Local settings that store the EnvironmentEnum</param>
        /// <returns>The production environment</returns>
        static Environments GetTargetEnvironment(ILocalSettings localSettings)
        {
            // The settings argument is not read; every call returns Prod.
            Log.Trace("DeviceAdmin", "Submission build, targeting prod environment");
            return Environments.Prod;
        }
        /// <summary>
        /// updates localSettings.BuildNumber to app.buildNumber if it has changed, logs result
        /// </summary>
        /// <param name="localSettings">local settings to be checked for buildNumber</param>
        /// <returns>true if app build number doesn't match localSettings buildNumber</returns>
        static bool IsNewAppBuild(ILocalSettings localSettings)
        {
            AppVersionService versionService;
            // Without a registered AppVersionService neither CurrentVersion nor BuildNumber is
            // written, and the method returns true on every start.
            if (Mvx.TryResolve(out versionService))
            {
                Log.Trace(Tag, $"App version: {versionService.AppVersion}.{versionService.BuildNumber}");
                Log.Trace("DeviceAdmin", $"LocalSettings build number: {localSettings.BuildNumber}");
                localSettings.CurrentVersion = versionService.AppVersion;

                // Equal build numbers mean the same build as last run; nothing more is written and
                // false is returned.
                if (localSettings.BuildNumber == versionService.BuildNumber)
                {
                    return false;
                }

                // Saving the new number here makes the next start of the same build compare equal.
                localSettings.BuildNumber = versionService.BuildNumber;
            }
            else
            {
                Log.Trace("DeviceAdmin", "Failed to resolve AppVersionService");
            }
            return true;
        }
        /// <summary>
        /// Reads ILocalSettings from the container, so it must run after SharedSetup has registered
        /// it; it is called only from SharedFinalSetup. Built-in consoles register nothing here,
        /// while other devices get the Bluetooth connection, onboarding, firmware and update
        /// services.
        /// </summary>
        static void BuiltInOrBleSpecificSetup()
        {
            if (!Mvx.Resolve<ILocalSettings>().IsBuiltIn)
            {
                // All of these are lazy, so none of the Bluetooth services is built until a screen
                // or service first resolves it.
                Mvx.LazyConstructAndRegisterSingleton<IBleConsoleService, BleConsoleService>();
                Mvx.LazyConstructAndRegisterSingleton<IBleTcpConnectionService, BleTcpConnectionService>();
                Mvx.LazyConstructAndRegisterSingleton<Services.BleOnboarding.IBleOnboardingScanningService, Services.BleOnboarding.BleOnboardingScanningService>();
                Mvx.LazyConstructAndRegisterSingleton<Services.BleOnboarding.IBleOnboardingConnectingService, Services.BleOnboarding.BleOnboardingConnectingService>();
                Mvx.LazyConstructAndRegisterSingleton<IDfuConnectionService, DfuConnectionService>();
                Mvx.LazyConstructAndRegisterSingleton<IBleMachineDisconnect, BleMachineDisconnect>();
                Mvx.LazyConstructAndRegisterSingleton<IFirmwareCreator, BleFirmwareCreator>();
                Mvx.LazyConstructAndRegisterSingleton<IBleFirmwareUpdaterFactory, BleFirmwareUpdaterFactory>();
                Mvx.LazyConstructAndRegisterSingleton<IUpdater, BleUpdaterService>();
                Mvx.LazyConstructAndRegisterSingleton<IFirmwareFactoryService, FirmwareFactoryService>();

                // These three complete the Bluetooth update path: update checking, update launch
                // and software compatibility checking.
                Mvx.LazyConstructAndRegisterSingleton<ICheckUpdateService, CheckUpdateBleService>();
                Mvx.LazyConstructAndRegisterSingleton<ILaunchUpdate, LaunchBleUpdateService>();
                Mvx.LazyConstructAndRegisterSingleton<IBleSoftwareNumberCompatibilityService, BleSoftwareNumberCompatibilityService>();
            }
        }
        /// <summary>
        /// Re-points the running app at the environment now stored in the settings. It needs
        /// SharedSetup to have registered the API and analytics first. Unlike startup, it does not
        /// call ResetEnvironment on the API service.
        /// </summary>
        public static void UpdateEnvironment(ILocalSettings localSettings)
        {
            Log.Trace("DeviceAdmin", "Updating environment");
            IFenrevioEnvironment appliedEnvironment = DetermineEnvironment(localSettings);
            IFenrevioApiService fenrevioApi = Mvx.Resolve<IFenrevioApiService>();
            // The existing API instance is switched in place, so services that already hold it
            // follow the new environment.
            fenrevioApi.SwitchEnvironment(appliedEnvironment);
            ((fenreVio.Analytics.IAnalytics)Mvx.Resolve<IWolfAnalytics>()).Initialize(appliedEnvironment.SegmentId, CrossDeviceInfo.Current.Id, fenrevioApi.CurrentlyAuthenticatedUserId);
        }
        /// <summary>
        /// Maps the stored value to an environment object resolved from the container. Prod, Test
        /// and Dev each map to their own type. Custom and any other value fall to the default
        /// branch, which uses the Test environment object.
        /// </summary>
        private static IFenrevioEnvironment DetermineEnvironment(ILocalSettings localSettings)
        {
            IFenrevioEnvironment environment;
            switch (localSettings.EnvironmentToUse)
            {
                case Environments.Prod:
                    environment = Mvx.Resolve<WolfProdEnvironment>();
                    Log.Trace(Tag, "Using Prod environment.");
                    break;

                case Environments.Test:
                    environment = Mvx.Resolve<WolfTestEnvironment>();
                    Log.Trace(Tag, "Using Test environment.");
                    break;

                case Environments.Dev:
                    environment = Mvx.Resolve<WolfDevEnvironment>();
                    Log.Trace(Tag, "Using Dev environment.");
                    break;

                // With a CustomApiUrl set, the Test environment object is configured with that
                // URL; without one, an error is logged and plain Test is used.
                default:
                    environment = Mvx.Resolve<WolfTestEnvironment>();
                    if (!String.IsNullOrEmpty(localSettings.CustomApiUrl))
                    {
                        environment.ConfigureViperSettings(localSettings.CustomApiUrl);
                        Log.Trace(Tag, $"Overwriting environment with CustomApi: {localSettings.CustomApiUrl}");
                    }
                    else
                    {
                        Log.Error(Tag, "ERROR: No Api specified. Defaulting to Test.");
                    }
                    break;
            }
            return environment;
        }

        /// <summary>
        /// Must run after SharedSetup because it and BuiltInOrBleSpecificSetup read ILocalSettings
        /// from the container. SafetyKeyHandler and DormantUpdateChecker are built now, so their
        /// dependencies must already be registered.
        /// </summary>
        public static void  SharedFinalSetup()
        {
            Log.Trace(Tag, "Registering SafetyKeyHandler");
            Mvx.ConstructAndRegisterSingleton<ISafetyKeyHandler, SafetyKeyHandler>();
            BuiltInOrBleSpecificSetup();

            Mvx.ConstructAndRegisterSingleton<IDormantUpdateChecker, DormantUpdateChecker>();

            ILocalSettings localSettings;
            IWebViewStore browser;
            // When either the settings or the web view store is not registered, the verbose flag
            // is not applied and no error is raised.
            if (Mvx.TryResolve(out localSettings) &&
                Mvx.TryResolve(out browser))
            {
                browser.VerboseMode = localSettings.IsWebviewVerboseMode;
            }
        }

        /// <summary>
        /// Returns the settings and the cache service that is current afterwards. If settings are
        /// already registered, that instance is reused and the cast to LocalSettings throws
        /// InvalidCastException for any other implementation. Otherwise they are loaded from the
        /// secure cache. On SQLiteException the databases are wiped through nukeDb, the old cache
        /// service is disposed, Akavache and the caches are rebuilt, and loading is tried once
        /// more. A second failure propagates to the caller.
        /// </summary>
        private static async Task<(LocalSettings, IBlobCacheService)> InitializeLocalSettings(IBlobCacheService cacheService, bool isDebug, bool isAutomatedTesting, Action nukeDb)
        {
            Log.Trace(Tag, "Initializing localSettings");
            LocalSettings localSettings;
            if (Mvx.TryResolve(out ILocalSettings localSettingsResult))
            {
                Log.Trace(Tag, "ERROR - LOCALSETTINGS ALREADY INITIALIZED");
                Log.Trace(Tag, "Console set: " + (localSettingsResult.Console != null));
                Log.Trace(Tag, "Console connected: " + (localSettingsResult.Console?.Connection != null));
                localSettings = (LocalSettings)localSettingsResult;
            }
            else
            {
                Log.Trace(Tag, "Verified settings clear");
                try
                {
                    localSettings = await LocalSettings.LoadLocalSettings(cacheService.Secure).ConfigureAwait(false);

                }
                catch (SQLiteException ex)
                {
                    Log.Error(Tag, $"CommonWolfAppSetup: InitializeLocalSettings: SQLiteException: SQLite3.Result: {ex.Result} | Exception: {ex.GetBaseException()}");
                    Log.Fatal(Tag, "Malformed DB Error", ex);
                    Log.Error(Tag, "Triggered error report");
                    nukeDb();
                    // Disposes only when the registered cache service is the concrete
                    // BlobCacheService; any other implementation is left undisposed.
                    if (Mvx.TryResolve(out IBlobCacheService resolvedCache) && resolvedCache is BlobCacheService oldCache)
                    {
                        oldCache.Dispose();
                    }
                    // Must come before InitializeCaches, which reads BlobCache.Secure and
                    // BlobCache.InMemory from the freshly initialised Akavache.
                    InitializeAkavache();
                    cacheService = InitializeCaches();
                    localSettings = await LocalSettings.LoadLocalSettings(cacheService.Secure).ConfigureAwait(false);
                    Log.Trace(Tag, "Recovered from corrupt cache");
                }
            }

            Log.Trace(Tag, "Registering settings");
            // Registered under both interfaces as one object, so video quality settings and local
            // settings share state.
            Mvx.RegisterSingleton<ILocalSettings>(localSettings);
            Mvx.RegisterSingleton<fenreVio.Video.IVideoQualitySettings>(localSettings);
            // These assignments run after loading, so whatever values were loaded for these four
            // properties are replaced on every start.
            localSettings.InDebugMode = isDebug;
            localSettings.MockDevicesEnabled = isDebug;
            localSettings.IsAutomatedTestingMode = isAutomatedTesting;
            // False when no IDeviceInformation is registered, so such devices are treated as not
            // built-in and get the Bluetooth services in SharedFinalSetup.
            localSettings.IsBuiltIn = Mvx.TryResolve(out Shire.Core.ShireMvx.IDeviceInformation device) && device.IsBuiltIn;

            return (localSettings, cacheService);
        }

        /// <summary>
        /// Re-registers Akavache's services in Splat's mutable locator and sets the application
        /// name again before any new caches are opened.
        /// </summary>
        private static void InitializeAkavache()
        {
            DependencyResolverMixin.InitializeAkavache(Splat.Locator.CurrentMutable);
            BlobCache.ApplicationName = AkavacheApplicationName;
        }

        /// <summary>
        /// Wraps the current BlobCache.Secure and BlobCache.InMemory in a new service and registers
        /// it, replacing any earlier IBlobCacheService registration; callers must use the returned
        /// instance from then on.
        /// </summary>
        public static IBlobCacheService InitializeCaches()
        {
            Log.Trace(Tag, "Initializing caches");
            var cacheService = new BlobCacheService(BlobCache.Secure, BlobCache.InMemory);
            Mvx.RegisterSingleton<IBlobCacheService>(cacheService);
            return cacheService;
        }

        /// <summary>
        /// Fire-and-forget: the work runs on the thread pool and the method returns at once, so the
        /// count appears in the log later. Only SQLiteException is caught and logged as possible
        /// corruption; other exception types are not caught here.
        /// </summary>
        public static void LogCacheStatus(IBlobCache cache, string prefix)
        {
            Task.Run(async () =>
            {
                try
                {
                    // FirstAsync takes the first key list the observable emits; a null list makes
                    // the logged count empty because of the null-conditional call.
                    var keys = await cache.GetAllKeys().FirstAsync();
                    Log.Trace("DeviceAdmin", $"{prefix} cache key count is {keys?.CountSafe()}");
                }
                catch (SQLiteException ex)
                {
                    Log.Error("DeviceAdmin", $"Could not check status of {cache}, is it corrupt?", ex);
                }
            });
        }
    }
}
