/*
 * Bundles the services needed to build a workout container into one object, which is handed to the
 * context and to every handler. Each service comes in through the constructor and cannot be
 * changed afterwards; only BranchService is optional and defaults to null. No argument is checked
 * for null, so many consumers use null-conditional access or checks. For example, the analytics
 * and cache handlers skip their work when their service is missing. Dispose releases only the
 * Bluetooth status service, the connectivity service and the scanner.
 */
using System;
using Plugin.DeviceInfo;
using fenreVio.Api;
using fenreVio.Api.Gateway;
using fenreVio.Api.Util;
using Pelrenia.Core.Ble.Scan;
using Wolf.Core.Media;
using Shire.Core.Services;
using Plugin.Connectivity.Abstractions;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Services.Theming;
using Shire.Core.Services.Playback;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Media.Services;
using Wolf.Core.Util.Dashboard;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Source.Services;
using Pelrenia.Core.Util;
using Shire.Core.ShireMvx;
using Shire.Core.Music;
using Shire.Core.Ble.Scan;

namespace Wolf.Core.Services.WorkoutContainer
{
    public class WorkoutContainerFactoryDependencies : IWorkoutContainerFactoryDependencies, IDisposable
    {
        public ILocalSettings LocalSettings { get; private set; }

        /// <summary>
        /// Source of height, age and sex in both Create and Recover, and also of the metric flag
        /// and weight in Recover.
        /// </summary>
        public IPreferenceResolver Preferences { get; private set; }

        /// <summary>
        /// Source of the metric flag and weight for the async Create; Recover does not read it.
        /// </summary>
        public ISettingsRouter Settings { get; private set; }

        /// <summary>
        /// Decides whether leaderboard data upload is enabled for default stats, and is passed to
        /// GetRecoveryInfo.
        /// </summary>
        public IFeatureFlagManager FeatureFlagManager { get; private set; }

        /// <summary>
        /// Supplies the currently authenticated user for effort scoring, and is passed to
        /// GetRecoveryInfo.
        /// </summary>
        public IFenrevioApiService FenreVioApi { get; private set; }

        public IIFitGatewayApiService FenreVioGatewayApi { get; private set; }

        public IBlobCacheService BlobCacheService { get; private set; }

        public IScanner Scanner { get; private set; }

        public IMediaService Media { get; private set; }

        public ICompetitionService CompetitionService { get; private set; }

        public IConnectivity Connectivity { get; private set; }

        public IBleRadioStatusService BluetoothStatusService { get; private set; }

        public ICaptionParser CaptionParser { get; private set; }

        /// <summary>
        /// When this is null, the analytics handler assigns no analytics id and reports no workout
        /// start.
        /// </summary>
        public IWolfAnalytics Analytics { get; private set; }

        public IBranchService BranchService { get; private set; }

        /// <summary>
        /// When this is null, the cache handler leaves the user stat cache untouched.
        /// </summary>
        public IDashboardActivityStatLoader DashboardActivityStatLoader { get; private set; }

        public IWorkoutRunnerFactory WorkoutRunnerFactory { get; private set; }

        public IVideoSyncService VideoSyncService { get; private set; }

        public IHRTrainingService HrTrainingService { get; private set; }

        public IInAppNotificationService InAppNotificationService { get; private set; }

        public IWorkoutFeatureService WorkoutFeatureService { get; private set; }

        /// <summary>
        /// Shared by the default-stats facade and by recovery loading.
        /// </summary>
        public IMultiReadResultSetter MultiReadResultSetter { get; private set; }

        /// <summary>
        /// Loads the saved state that Recover turns into a context.
        /// </summary>
        public IShireRecoveryStateManager RecoveryStateManager { get; private set; }

        public IDeviceInformation DeviceInfo { get; private set; }

        public ILockScreenMediaSettings LockScreenMediaSettings { get; private set; }

        /// <summary>
        /// Supplies the active console that drives control bounds, default stats, recovery and each
        /// handler's Console property.
        /// </summary>
        public ICurrentConsoleService CurrentConsoleService { get; private set; }

        public IDeveloperSettings DeveloperSettings { get; private set; }

        public IThemeService ThemeService { get; private set; }

        public IWorkoutSettings WorkoutSettings { get; private set; }

        public IPersonalTrainingSettings PersonalTrainingSettings { get; private set; }

        public IMediaSettings MediaSettings { get; private set; }

        /// <summary>
        /// Stores each reference exactly as given. branchService is the last parameter and
        /// optional, so callers may leave it out.
        /// </summary>
        public WorkoutContainerFactoryDependencies(
            ILocalSettings localSettings,
            IPreferenceResolver preferences,
            ISettingsRouter settings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService fenrevioApi,
            IIFitGatewayApiService fenreVioGatewayApi,
            IBlobCacheService blobCacheService,
            IScanner scanner,
            IMediaService mediaService,
            ICompetitionService competitionService,
            IConnectivity connectivity,
            IBleRadioStatusService bluetoothStatusService,
            ICaptionParser captionParser,
            IWolfAnalytics analytics,
            IDashboardActivityStatLoader dashboardActivityStatLoader,
            IWorkoutRunnerFactory workoutRunnerFactory,
            IVideoSyncService videoSyncService,
            IHRTrainingService hrTrainingService,
            IInAppNotificationService inAppNotificationService,
            IWorkoutFeatureService workoutFeatureService,
            IMultiReadResultSetter multiReadResultSetter,
            IShireRecoveryStateManager recoveryStateManager,
            IDeviceInformation deviceInfo,
            ILockScreenMediaSettings lockScreenMediaSettings,
            IDeveloperSettings developerSettings,
            ICurrentConsoleService currentConsoleService,
            IThemeService themeService,
            IWorkoutSettings workoutSettings,
            IPersonalTrainingSettings personalTrainingSettings,
            IMediaSettings mediaSettings,
            IBranchService branchService = null)
        {
            LocalSettings = localSettings;
            Preferences = preferences;
            Settings = settings;
            FeatureFlagManager = featureFlagManager;
            FenreVioApi = fenrevioApi;
            FenreVioGatewayApi = fenreVioGatewayApi;
            BlobCacheService = blobCacheService;
            Scanner = scanner;
            Media = mediaService;
            CompetitionService = competitionService;
            Connectivity = connectivity;
            BluetoothStatusService = bluetoothStatusService;
            CaptionParser = captionParser;
            Analytics = analytics;
            BranchService = branchService;
            DashboardActivityStatLoader = dashboardActivityStatLoader;
            WorkoutRunnerFactory = workoutRunnerFactory;
            VideoSyncService = videoSyncService;
            HrTrainingService = hrTrainingService;
            InAppNotificationService = inAppNotificationService;
            WorkoutFeatureService = workoutFeatureService;
            MultiReadResultSetter = multiReadResultSetter;
            RecoveryStateManager = recoveryStateManager;
            DeviceInfo = deviceInfo;
            LockScreenMediaSettings = lockScreenMediaSettings;
            DeveloperSettings = developerSettings;
            CurrentConsoleService = currentConsoleService;
            ThemeService = themeService;
            WorkoutSettings = workoutSettings;
            PersonalTrainingSettings = personalTrainingSettings;
            MediaSettings = mediaSettings;
        }

        /// <summary>
        /// Each of these three is disposed only if it implements IDisposable, and no other service
        /// is disposed here. Because the instances were passed in, disposing them also affects any
        /// other holder of the same objects. A second call disposes them again.
        /// </summary>
        public void Dispose()
        {
            (BluetoothStatusService as IDisposable)?.Dispose();
            (Connectivity as IDisposable)?.Dispose();
            (Scanner as IDisposable)?.Dispose();
        }
    }
}
