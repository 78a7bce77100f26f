/*
 * Gathers the app's error codes in one enum, grouped in bands by area. 40000 to 48999 hold
 * per-screen web view errors and 59000 to 59102 other web view errors. 65001 to 65019 cover
 * workout loading and start, 69000 to 69015 Wi-Fi and the feature flag fetch, and 78000 to 79106
 * log deletion, log upload and network diagnostics. Members after the last explicit value are
 * numbered implicitly.
 */
namespace Shire.Core.Source.ErrorHandling
{
    public enum ErrorCode
    {
        /// <summary>
        /// None is int.MinValue, far below every band, so it cannot clash with any real code,
        /// including the implicit ones counting up from 79107.
        /// </summary>
        None = int.MinValue,
        /// <summary>
        /// Each screen owns a block of 1000. Dashboard, for example, uses 41000 for a failed load
        /// and 41999 for an error without a code.
        /// </summary>
        WebviewOnboardingLoadFailed = 40000,
        WebviewOnboardingErrorWithoutCode = 40999,
        WebviewDashboardLoadFailed = 41000,
        WebviewDashboardErrorWithoutCode = 41999,
        WebviewCalendarLoadFailed = 42000,
        WebviewCalendarErrorWithoutCode = 42999,
        WebviewDYOMLoadFailed = 43000,
        WebviewDYOMErrorWithoutCode = 43999,
        WebviewLibraryLoadFailed = 44000,
        WebviewLibraryErrorWithoutCode = 44999,
        WebviewPreWorkoutLoadFailed = 45000,
        WebviewPreWorkoutErrorWithoutCode = 45999,
        WebviewInWorkoutLoadFailed = 46000,
        WebviewInWorkoutErrorWithoutCode = 46999,
        WebviewPostWorkoutLoadFailed = 47000,
        WebviewPostWorkoutErrorWithoutCode = 47999,
        WebviewSettingsLoadFailed = 48000,
        WebviewSettingsErrorWithoutCode = 48999,
        /// <summary>
        /// 59000 and 59001 cover web view failures outside any one screen; 59100 to 59102 are live
        /// workout checks.
        /// </summary>
        WebViewUnknownError = 59000,
        WebViewRenderProcessGone = 59001,
        WebViewLiveWorkoutWorkoutIsNullError = 59100,
        WebViewLiveWorkoutScheduleIsNullError = 59101,
        WebViewLiveWorkoutScheduleIdIsNullOrEmptyError = 59102,
        /// <summary>
        /// 65001 to 65019 run without gaps and cover failures while loading or starting a workout.
        /// </summary>
        NonVideoNonLiveWorkoutWasAccidentallyScheduleAsLive = 65001,
        ExceptionThrownWhileLoadingWorkout = 65002,
        BleTimeoutWhileStartingWorkout = 65003,
        BadStateWhenTryingToStartWorkout = 65004,
        NoCachedNavigationObject = 65005,
        AppWasBackgroundedAsErrorOccurred = 65006,
        StrictModeOn = 65007,
        TreadmillTimeoutStartButtonNotPressed = 65008,
        VideoFailedToLoad = 65009,
        SafetyKeyError = 65010,
        NoInternetConnectionWhileStartingWorkout = 65011,
        ConsoleNullOnWorkoutStart = 65012,
        WorkoutContainerNullOnWorkoutStart = 65013,
        ExceptionThrownInInitialWorkoutPrep = 65014,
        ExceptionThrownLoadingVideoWorkout = 65015,
        ExceptionThrownOnStartButtonPrompt = 65016,
        ExceptionThrownStartingWorkoutAfterStartPressed = 65017,
        StartingWorkoutPrepCompleteFailed = 65018,
        StartingWorkoutFetchUserSettingsFailed = 65019,
        WifiNoInternet = 69000,
        WifiGotStuckInEnablingState = 69001,
        WifiAuthenticationFailure = 69002,
        WifiTimedOutWhileConnecting = 69003,
        WifiNetworkNotFound = 69004,
        WifiUnknownError = 69005,
        WifiSlowInternet = 69006,
        /// <summary>
        /// The feature flag fetch codes start at 69010, apart from the Wi-Fi states at 69000 to
        /// 69006.
        /// </summary>
        WifiTimeoutWhileGettingLaunchDarklyFlags = 69010,
        WifiCannotResolveFeatureFlagManager = 69011,
        WifiErrorWhileGettingLaunchDarklyFlags = 69012,
        LaunchDarklyFailureTimeout = 69013,
        LaunchDarklyFailureResolve = 69014,
        LaunchDarklyFailureOther = 69015,
        /// <summary>
        /// Log delete (78000s) and log upload (79000s) share last digits: 0 unknown, 1 no
        /// connection, 2 timeout, 3 connectivity, 4 JSON, 5 SQLite. Upload adds 6 for a null log.
        /// </summary>
        LogDeleteUnknownError = 78000,
        LogDeleteNoConnection = 78001,
        LogDeleteTimeout = 78002,
        LogDeleteConnectivityError = 78003,
        LogDeleteJsonError = 78004,
        LogDeleteSqliteError = 78005,
        LogUploadUnknownError = 79000,
        LogUploadNoConnection = 79001,
        LogUploadTimeout = 79002,
        LogUploadConnectivityError = 79003,
        LogUploadUnknownJsonError = 79004,
        LogUploadUnknownSqliteError = 79005,
        LogUploadLogNullError = 79006,
        NetworkDiagnosticUnknownError = 79100,
        NetworkDiagnosticNoInternetConnection = 79101,
        NetworkDiagnosticNoWifi = 79102,
        NetworkDiagnosticTimeout = 79103,
        NetworkDiagnosticBatterySaver = 79104,
        NetworkDiagnosticInvalidApiKey = 79105,
        NetworkDiagnosticAlreadyStarted = 79106,
        /// <summary>
        /// From here on no values are given, so each member is one more than the one before.
        /// Unknown is 79107, ConnectivityCheckFailed is 79108, and so on. Inserting or reordering a
        /// member shifts every value after it.
        /// </summary>
        Unknown,
        ConnectivityCheckFailed,
        DashboardWebviewUrlMissing,
        FailedToResolveService,
        WorkoutVideoSpeedTestCannotReadBytes,
        WorkoutVideoSpeedTestFailed,
        /// <summary>
        /// NO_ERROR works out to 79113, a different value from None.
        /// </summary>
        NO_ERROR,
        ConnectionFailure_FailedOther,
        XA_29502,
        UploadWorkoutTimedOut,
        UploadWorkoutNetworkProblem,
        UploadWorkoutSqlLiteDbException,
        UploadWorkoutUnknownError,
        UploadWorkoutDeviceNoNetwork,
        DeleteActivityLogTimedOut,
        DeleteActivityLogNetworkProblem,
        DeleteActivityLogJsonProblem,
        DeleteActivityLogSqlLiteDbException,
        DeleteActivityLogKnownApiError,
        DeleteActivityLogUnknownError,
        UploadWorkoutJsonProblem,
        HealthKitLogNull,
        NetworkDiagnosticsCompletedInvalidResponse,
        NetworkDiagnosticsCompletedInvalidJson,
        NetworkDiagnosticsCompletedCallbackError,
        NetworkDiagnosticsCompletedOther,
        NetworkDiagnosticsOther,
        NetworkDiagnosticsTimedOut,
        NetworkDiagnosticsUnknown,
        SYNC_ERROR,
        RequestedWorkoutError,
        NullReferenceErrorCode_WorkoutUploadResult,
        LiveCoachSelectWorkoutNoScheduleId2,
        LiveCoachSelectWorkoutNoSchedule
    }
}
