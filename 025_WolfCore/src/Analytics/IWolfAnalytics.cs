using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Analytics;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Shire.Core.Analytics;
using Shire.Core.ConnectedApps;
using Shire.Core.FitPro;
using Shire.Core.Music.FeedFm;
using Shire.Core.Source.Services;
using Wolf.Core.Services.UploadWorkoutLogs;

namespace Wolf.Core.Analytics
{
    /// <summary>
    /// Wolf-specific events on top of the shared analytics and FitPro event interfaces.
    /// </summary>
    public interface IWolfAnalytics : ICoreAnalytics, IAnalytics, IApiAnalytics, FenreVioProEventHandler
    {
        Task StartedWorkout(Workout workout, AnalyticsSource analyticsSource);
        Task VideoFailedToLoadInWorkout(string workoutId, string brightcoveVideoId);
        Task EndedWorkoutWithLoadingWorkoutBackButton();
        Task SavedDrawMap();
        /// <summary>The user finished the onboarding tutorial.</summary>
        Task TutorialCompleted();
        /// <summary>Whether a sign-in ties the device's earlier anonymous activity to the user.</summary>
        bool ShouldIdentifyAnonymousUser { get; set; }
        /// <summary>
        /// Unlike the class, this declaration has no default arguments, so callers through the
        /// interface must pass all three.
        /// </summary>
        Task Fatality(string message, string exceptionType, bool isPermanent);
        Task X22WithX11Firmware();
        Task GoalTimeUpdated(string workoutId, int originalGoalTime, int newGoalTime);
        Task SuccessfulInAppPurchase(IDictionary<string, string> info);
        Task SuccessfulIapFailedApi(IDictionary<string, string> info);
        Task OnboardingVideoSkipped();
        Task OnboardingVideoWasntSkipped();
        /// <summary>
        /// One upload try of a workout log (first or retry), with its outcome and the exception caught, if any.
        /// </summary>
        Task ActivityLogUploadAttempt(ActivityLog log, DetailedUploadResult uploadResult, bool isRetry, Exception exception);
        /// <summary>
        /// The log's identifying properties, as events and error reports attach them.
        /// </summary>
        IDictionary<string, object> ActivityLogProperties(ActivityLog activityLog);
        Task LeaderboardPercentageOfTimeOn(Workout workout, int leaderboardShowingSeconds, int workoutDurationSeconds, int rank);
        /// <summary>
        /// The anonymous id analytics reports under before a user signs in.
        /// </summary>
        string AnonymousUserId { get; }
        Task InWorkoutMusicAction(Workout workout, AudioPlayerAction action, AudioPlayerType playerType, int volume, string wolfWorkoutInstanceId);
        Task InWorkoutMusicServiceIssue(Workout workout, AudioTrack track, MusicState state);
        Task InWorkoutMusicUnhandledError(Workout workout, MusicState state, Exception error);
        Task InWorkoutCeolAttemptFailure(Workout workout, Exception exception);
        Task InWorkoutCeolFailureFallback(Workout workout);
        Task InWorkoutWidgetInteraction(Workout workout, string interaction, bool isOn, string widget);
        Task UnexpectedShutdownInWorkout(WorkoutRecoveryInfo recoveryInfo);
        Task NavigateToVelleNiaUpgradeFromLibrary(bool fromWebView);
        Task NavigateToVelleNiaUpgradeFromLive();
        Task NavigateToVelleNiaUpgradeFromMap();
        Task NavigatedAwayFromLive();
        Task WebviewEvent(IDictionary<string, string> args);
        Task UserInviteSentAsync(string sourceScreen);
        /// <summary>
        /// The event also goes to Google's analytics, when that is registered.
        /// </summary>
        Task TrackWithGoogleAnalytics(string eventName, IDictionary<string, object> properties = null, bool throwIfInvalid = true);
        Task SwitchProfileClicked();
        Task StartClubSession();
        Task OnPushNotificationHandled(bool isInWorkout);
        /// <summary>A push notification the user opened, with its extra data.</summary>
        Task OnPushNotificationOpened(OneSignalSDK.Xamarin.Core.NotificationOpenedResult result);
        /// <summary>Android asked the app to trim its memory at that level while that screen was shown.</summary>
        Task MemoryStatusAlert(string trimMemoryLevel, string activityName);
        /// <summary>Whether the device has USB debugging and the developer options turned on.</summary>
        Task ReportAdbInfo(bool adbEnabled, bool developmentSettingsEnabled);
        Task OnLanguageInitialized(string systemLanguageIsoCode, string appLanguageIsoCode);
        Task OnLanguageChanged(string previousSystemLanguageIsoCode, string currentLanguageIsoCode, string previousLanguageIsoCode);
        Task ErrorCodeDisplayed(string screen, string message, string errorCode);
        Task ConnectedAppsUserInitiatedConnection(ConnectedApp app);
        Task ConnectedAppsFailedToAuthorize(ConnectedApp app);
        Task ChangedUoM();
    }
}
