using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Akavache;
using fenreVio.Api.Brightcove;
using fenreVio.Api.Google;
using fenreVio.Video;
using Shire.Core.FitPro.Console;
using Pelrenia.Core;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Usb.Connection;
using Wolf.Core.Models;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Stores app-wide settings and machine state, with observables for the values that change.
    /// </summary>
    public interface ILocalSettings
    {
        bool IsMetric { get; set; }

        Type LatestViewModel { get; set; }

        bool InDebugMode { get; set; }

        bool IsAutomatedTestingMode { get; set; }

        bool IsBuiltIn { get; set; }

        /// <summary>
        /// The language the user chose; SystemDefault follows the system's.
        /// </summary>
        Culture.Language CurrentLanguage { get; set; }

        /// <summary>
        /// Null is a possible value here, separate from true and false.
        /// </summary>
        bool? IsEquipmentRegistered { get; }
        
        bool IsLoadingWorkout { get; set; }

        int WarmUpSeconds { get; set; }

        bool ShowSliders { get; set; }

        VideoQuality VideoQuality { get; set; }

        /// <summary>
        /// warning: this is a singleton, return yields the same object every time.
        /// </summary>
        IWorkoutContainer WorkoutContainer { get; set; }

        /// <summary>
        /// Emits on each IsMetric change, so views can switch units.
        /// </summary>
        IObservable<bool> WhenIsMetricChanged { get; }
        /// <summary>
        /// WolfAnalytics subscribes here to follow console swaps.
        /// </summary>
        IObservable<FenreVioProConsole> WhenConsoleChanged { get; }
        FenreVioProConsole Console { get; set; }
        IUsbDevice CurrentUsbMachine { get; }
        /// <summary>
        /// Read-only; use RememberBleMachineId and ForgetBleMachineId to change the saved machines.
        /// </summary>
        ReadOnlyCollection<Guid> SavedBleMachineIds { get; }

        int ScreenWidth { get; set; }
        int ScreenHeight { get; set; }
        /// <summary>
        /// Pixel sizes are kept apart from ScreenWidth and ScreenHeight.
        /// </summary>
        int PixelScreenWidth { get; set; }
        int PixelScreenHeight { get; set; }
        float ScreenPixelDensity { get; set; }

        bool FirstRun { get; set; }

        bool WipeWorkouts { get; set; }

        bool DashboardShownOnce { get; set; }

        bool TimeZoneHasBeenSet { get; set; }

        string CurrentVersion { get; set; }

        string CustomApiUrl { get; set; }

        fenreVio.Api.Environments.Environments EnvironmentToUse { get; set; }

        string LastLaunchedVersion { get; set; }

        LatLng CurrentLocation { get; set; }

        bool IsRestartDialogShowing { get; set;  }

        DateTime LastObservedTouch { get; set; }

        DateTime LastUpdateCheck { get; set; }

        float LastTrainerVolume { get; set; }

        float LastMusicVolume { get;  set;  }

        MapViewOption MapViewOption { get; set; }

        MapView MapCycleViews { get; set; }

        HlsSupported HlsVideoSupported { get; set; }

        bool HasRequestedReview { get; set; }

        bool ShowAutomaticUpdate { get; set; }

        bool EnableSafetyStartForDev { get; set; }

        bool ReloadDashboard { get; set; }

        bool HasManuallyChangedVideoQualityFromAuto { get; set; }

        string LastBuiltInOSVersion { get; set; }

        /// <summary>
        /// A fixed value with no setter, unlike SoftwareNumber which may be spoofed.
        /// </summary>
        int WolfDefaultSoftwareNumber { get; }

        /// <summary>
        /// Null means no spoof is active.
        /// </summary>
        int? SpoofedSoftwareNumber { get; set; }

        /// <summary>
        /// only used to check if a software number is not compatible, should not be used in actual logic
        /// </summary>
        int? LatestSoftwareNumber { get; set; }

		int SoftwareNumber { get; }

        int BuildNumber { get; set; }

        bool IsInWorkout { get; }

        bool MockDevicesEnabled { get; set; }

        bool ShowExoPlayerOverlay { get; set; }

        bool OverrideRequireStart { get; set; }

	    bool IsOfflineVideoStorageEnabled { get; set; }

        bool IsWebviewVerboseMode { get; set; }

		/// <summary>
		/// Logs waiting to upload; change them through the Add, Pop and Remove methods.
		/// </summary>
		Stack<UploadWorkoutLogsServiceItem> StackedActivityLogs { get; }

		void RememberBleMachineId(Guid guid);

        void ForgetBleMachineId(Guid guid);

        ConsoleType LastKnownConsoleType { get; set; }

        void ReportWipeAndResetCache();

        /// <summary>
        /// tcsConnected, when given, can let the caller await the connection.
        /// </summary>
        void ConnectAndRememberUsbMachine(IUsbDevice device, Func<IUsbDevice, FenreVioProConsole> createConsoleFunc, 
            System.Threading.Tasks.TaskCompletionSource<object> tcsConnected = null);

        /// <summary>
        /// Onboarding is tracked per user id.
        /// </summary>
        bool HasCompletedOnboarding(string userId);
        void SetCompletedOnboarding(string userId);
        /// <summary>
        /// so if a user logs out and another logs in they would have to do the onboarding as well.
        /// </summary>
        void ClearCompletedOnboardingUsers();
        /// <summary>
        /// marked as registered if it hasnt been marked in the past.
        /// if it has been marked, it does nothing.
        /// </summary>
        void RegisterCurrentEquipment();

        HlsSupported CheckForHlsSupport();

        /// <summary>
        /// maximumStackedLogs caps how many logs the stack may hold.
        /// </summary>
        void AddNewStackedActivityLog(UploadWorkoutLogsServiceItem activityLog, int maximumStackedLogs);

        UploadWorkoutLogsServiceItem PopActivityLogStack();

        void RemoveActivityLogByGuid(Guid guid);

        bool ReloadStatData { get; set; }

        bool ReloadFeedData { get; set; }

        bool IgnoreOutdatedWebviewEngine { get; set; }

        /// <summary>
        /// The automated run mode: pre-workout starts the workout by itself and a finished workout skips its
        /// summary.
        /// </summary>
        bool IsRoboRunMode { get; set; }

        /// <summary>
        /// True while the device is in a retail demo mode.
        /// </summary>
        bool IsRetailDemoModeEnabled { get; }

        /// <summary>
        /// A built-in console of a club (the current console's answer).
        /// </summary>
        bool IsBuiltinClub { get; }

        /// <summary>
        /// The current console's machine type; null while none is known.
        /// </summary>
        ConsoleType? CurrentConsoleType { get; }

        /// <summary>
        /// Whether every signed-in account is linked to the current user, as last checked after a sign-in.
        /// </summary>
        bool IsAllAuthenticatedUsersLinked { get; set; }

        /// <summary>
        /// The calendar opens the feed page instead (on by default; nothing in the app sets it).
        /// </summary>
        bool ShouldUseFeedWebview { get; set; }

        /// <summary>
        /// The video url last asked for (the tracking service's).
        /// </summary>
        string LastRequestedVideoUrl { get; }

        /// <summary>
        /// the unencrypted version of the cache (clears content upon update)
        /// if this fails it will be replaced by a in-memory cache.
        /// </summary>
        IBlobCache Cache { get; set; }
    }
}
