/*
 * Gathers the services, settings and platform hooks needed to build workout containers into one
 * object of get-only properties, so code that needs many of them can receive a single object.
 * Consumers read the members they need, and no member can be reassigned through this interface.
 * Because it extends IDisposable, whoever creates the holder is expected to dispose it when it is
 * no longer needed.
 */
using System;
using Shire.Core.Music;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Services;
using Shire.Core.Util;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.Util.Logging;
using Wolf.Core.Util.Monitoring;

namespace Wolf.Core.Services.WorkoutContainer {

    public interface IWorkoutContainerFactoryDependencies : IDisposable {
        ILocalSettings LocalSettings { get; }
        IPreferenceResolver Preferences { get; }
        ISettingsRouter Settings { get; }
        IFeatureFlagManager FeatureFlagManager { get; }
        /// <summary>
        /// FenreVioApi and FenreVioGatewayApi are separate services; callers pick whichever API surface
        /// they target rather than treating the two as interchangeable.
        /// </summary>
        fenreVio.Api.IFenrevioApiService FenreVioApi { get; }
        fenreVio.Api.Gateway.IIFitGatewayApiService FenreVioGatewayApi { get; }
        fenreVio.Api.Util.IBlobCacheService BlobCacheService { get; }
        Pelrenia.Core.Ble.Scan.IScanner Scanner { get; }
        Wolf.Core.Media.IMediaService Media { get; }
        ICompetitionService CompetitionService { get; }
        Plugin.Connectivity.Abstractions.IConnectivity Connectivity { get; }
        Pelrenia.Core.Ble.Service.IBleRadioStatusService BluetoothStatusService { get; }
        ICaptionParser CaptionParser { get; }
        Wolf.Core.Analytics.IWolfAnalytics Analytics { get; }
        IBranchService BranchService { get; }
        Wolf.Core.Util.Dashboard.IDashboardActivityStatLoader DashboardActivityStatLoader { get; }
        Shire.Core.Services.Playback.IWorkoutRunnerFactory WorkoutRunnerFactory { get; }
        Wolf.Core.Hollywood.Services.VideoSync.IVideoSyncService VideoSyncService { get; }
        IHRTrainingService HrTrainingService { get; }
        Shire.Core.Services.InAppNotifications.IInAppNotificationService InAppNotificationService { get; }
        IWorkoutFeatureService WorkoutFeatureService { get; }
        Pelrenia.Core.Util.IMultiReadResultSetter MultiReadResultSetter { get; }
        /// <summary>
        /// Typed as the base recovery interface, so an IWolfRecoveryStateManager, which extends it,
        /// can be supplied here, but its extra members are reachable only through a cast.
        /// </summary>
        Shire.Core.Source.Services.IShireRecoveryStateManager RecoveryStateManager { get; }
        IDeviceInformation DeviceInfo { get; }
        ILockScreenMediaSettings LockScreenMediaSettings { get;  }
        ICurrentConsoleService CurrentConsoleService { get; }
        IDeveloperSettings DeveloperSettings { get; }
        Wolf.Core.Services.Theming.IThemeService ThemeService { get; }
        /// <summary>
        /// These sit beside the general Settings router and LocalSettings, so a caller must pick
        /// the specific settings object it needs.
        /// </summary>
        IWorkoutSettings WorkoutSettings { get; }
        IPersonalTrainingSettings PersonalTrainingSettings { get; }
        Wolf.Core.Media.Services.IMediaSettings MediaSettings { get; }
    }
}
