/*
 * Sends the app's own analytics events through the CoreAnalytics base. Most public methods build a
 * property dictionary from a workout, an activity log or their arguments, then pass it with a
 * fixed event name to the base's PostEvent. Construction subscribes to console changes in
 * localSettings. For each console, the class waits for initialization and then for the first state
 * change, and only then reports the current user to OnUserChanged. Initialize falls back to
 * WolfAnalyticsClientConfig, which has a ten-second timeout, and it records the anonymous id.
 * FitPro events go out under a prefixed name, and start requests are dropped unless the screen
 * saver is showing.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform;
using Segment;
using Shire.Core.Analytics;
using Shire.Core.ConnectedApps;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services;
using Shire.Core.Source.Services;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Hardware;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Wolf.Core.Analytics
{
    public class WolfAnalytics : CoreAnalytics, IWolfAnalytics
    {
        /// <summary>
        /// These are the event names passed to PostEvent. EventFitPro is only a prefix (see
        /// LogFitProEvent). EventNavigateToVelleNiaUpgrade serves three methods, which tell their
        /// callers apart by a "source" property. Renaming a value changes the name that every later
        /// event is recorded under.
        /// </summary>
        private const string EventStartedWorkout = "Started Workout";
        private const string EventSavedDrawMap = "Saved Draw Map";
        private const string EventTutorialCompleted = "Tutorial Completed";
        private const string EventFatality = "Fatality";
        private const string Eventx22Withx11Firmware = "x22i With x11i Firmware";
        private const string EventGoalTimeUpdated = "Video Target Updated";
        private const string EventIapFailedApi = "IAP Success API Error";
        private const string EventOnboardingVideoSkipped = "Onboarding Video Skipped";
        private const string EventOnboardingVideoWasntSkipped = "Onboarding Video Wasnt Skipped";
        private const string EventVideoFailedToLoadInWorkout = "Video Failed to Load in a Workout";
        private const string EventEndedWorkoutWithLoadingWorkoutBackButton = "Ended Workout With Loading Workout Back Button";
        private const string EventFitPro = "FitPro";
        private const string EventActivityLogUploadAttempt = "Activity Log Upload Attempt";
        private const string EventLeaderboardPercentageOfTimeOn = "Leaderboard Percentage Of Time On";
        private const string EventInWorkoutMusicAction = "In Workout Music Action";
        private const string EventInWorkoutMusicServiceIssue = "In Workout Music Service Issue";
        private const string EventInWorkoutMusicUnhandledError = "In Workout Music Unhandled Error";
        private const string EventInWorkoutCeolAttemptFailure = "In Workout Ceol Attempt Failure";
        private const string EventInWorkoutCeolFailureFallback = "In Workout Ceol Failure Fallback";
        private const string EventInWorkoutWidgetInteraction = "In Workout Widget Interaction";
        private const string EventUnexpectedShutdownInWorkout = "Unexpected Shutdown In Workout";
        private const string EventNavigateToVelleNiaUpgrade = "Navigate To VelleNia Upgrade";
        private const string EventNavigatedAwayFromLive = "Navigated Away From Live";
        private const string EventWebview = "Webview Event";
        private const string EventUserInviteSent = "User Invite Sent";
        private const string EventSwitchProfileClicked = "Switch Profile Clicked";
        private const string EventStartClubSession = "Start Club Session";
        private const string EventPushNotificationHandled = "Push Notification Handled";
        private const string EventPushNotificationOpened = "Push Notification Opened";
        private const string EventMemoryStatusAlert = "Memory Status Alert";
        private const string EventAdbInfo = "ADB Info";
        private const string EventLanguageInitialized = "Language Initialized";
        private const string EventLanguageChanged = "Language Changed";
        private const string EventErrorCodeDisplayed = "Error Code Displayed";
        private const string EventConnectedAppsUserInitiatedConnection = "Connected Apps User Initiated Connection";
        private const string EventConnectedAppsFailedToAuthorize = "Connected Apps Failed To Authorize";
        private const string EventChangedUoM = "Changed UoM";

        /// <summary>
        /// IsBuiltIn reads this on every get, and SharedSetup subscribes to its console changes
        /// once. Only the constructors set it.
        /// </summary>
        private readonly ILocalSettings localSettings;
        /// <summary>
        /// Backing field for screenSaverHandler; it stays null until the first read.
        /// </summary>
        private IScreenSaverHandler _screenSaverHandler;

        /// <summary>
        /// Resolved from the Mvx container on first read and cached after that, so
        /// IScreenSaverHandler only has to be registered by the time a "Start Requested" FitPro
        /// event arrives. Mvx.Resolve throws if it is not registered.
        /// </summary>
        private IScreenSaverHandler screenSaverHandler
        {
            get { return _screenSaverHandler ?? (_screenSaverHandler = Mvx.Resolve<IScreenSaverHandler>()); }
        }
        
        /// <summary>
        /// Follows the current setting on every read, rather than a copy taken at construction.
        /// </summary>
        protected override bool IsBuiltIn
        {
            get { return localSettings.IsBuiltIn; }
        }

        /// <summary>
        /// The base starts from the console that localSettings holds now, and SharedSetup then
        /// follows later changes. localSettings is assigned first because SharedSetup subscribes
        /// through it.
        /// </summary>
        public WolfAnalytics(IFenrevioApiService fenreVioApi, 
            ILocalSettings localSettings, 
            IHardwareInfo deviceInfo, 
            AppVersionService appVersionService,
            ISchedulerService schedulerService) 
            : base(fenreVioApi, localSettings.Console, deviceInfo, appVersionService, schedulerService)
        {
            this.localSettings = localSettings;
            SharedSetup();
        }

        /// <summary>
        /// Same as the public constructor, except that it passes a given IClient on to the base.
        /// </summary>
        protected WolfAnalytics(IFenrevioApiService fenreVioApi, 
            ILocalSettings localSettings, 
            IClient client, 
            IHardwareInfo deviceInfo, 
            AppVersionService appVersionService,
            ISchedulerService schedulerService) 
            : base(fenreVioApi, localSettings.Console, client, deviceInfo, appVersionService, schedulerService)
        {
            this.localSettings = localSettings;
            SharedSetup();
        }

        /// <summary>
        /// A caller's config is used as given; only a null config is replaced by
        /// WolfAnalyticsClientConfig. AnonymousUserId is the only place this class keeps the
        /// anonymous id, and it is set before the base initializes.
        /// </summary>
        public override void Initialize(string apiKey, string anonymousId, string currentlyLoggedInUserId, Config config = null)
        {
            config = config ?? new WolfAnalyticsClientConfig();
            AnonymousUserId = anonymousId;
            base.Initialize(apiKey, anonymousId, currentlyLoggedInUserId, config);
        }

        /// <summary>
        /// Keeps the subscription in the inherited WhenConsoleChangedSub and sends each new console
        /// to OnConsoleChanged. Each constructor runs this once.
        /// </summary>
        private void SharedSetup()
        {
            WhenConsoleChangedSub = localSettings.WhenConsoleChanged
                .Subscribe(OnConsoleChanged);
        }

        /// <summary>
        /// Adds "source" as the enum member's name. It adds "sourceIndex" only when DashboardIndex
        /// differs from its default of -1. For example, new
        /// AnalyticsSource(WorkoutSource.Dashboard, 2) adds source "Dashboard" and sourceIndex 2,
        /// while new AnalyticsSource(WorkoutSource.Library) adds only source "Library".
        /// analyticsSource must not be null, and Add throws if WorkoutProperties already holds
        /// either key.
        /// </summary>
        public async Task StartedWorkout(Workout workout, AnalyticsSource analyticsSource)
        {
            var properties = WorkoutProperties(workout);
            properties.Add("source", analyticsSource.Source.ToString());
            if (analyticsSource.DashboardIndex != -1)
            {
                properties.Add("sourceIndex", analyticsSource.DashboardIndex);
            }

            await PostEvent(EventStartedWorkout, properties);
        }

        public async Task VideoFailedToLoadInWorkout(string workoutId, string brightcoveVideoId)
        {
            var properties = new Dictionary<string, object>
            {
                {"workoutId", workoutId},
                {"brightcoveVideoId", brightcoveVideoId}
            };
            await PostEvent(EventVideoFailedToLoadInWorkout, properties);
        }

        public async Task EndedWorkoutWithLoadingWorkoutBackButton()
        {
            await PostEvent(EventEndedWorkoutWithLoadingWorkoutBackButton, null);
        }

        /// <summary>
        /// Runs for every console that localSettings reports. It adopts the new console and
        /// disposes the old console's pending initialization subscription, so a late callback from
        /// a replaced console cannot reach OnConsoleInitialized. A null console leaves nothing
        /// subscribed.
        /// </summary>
        private void OnConsoleChanged(FenreVioProConsole fitProConsole)
        {
            Console = fitProConsole;
            WhenConsoleInitializedSub?.Dispose();
            if (Console == null)
            {
                return;
            }

             // Replaces the earlier subscription handle, which was disposed above.
             WhenConsoleInitializedSub = Console.WhenConsoleInitialized.Subscribe(OnConsoleInitialized);
        }

        /// <summary>
        /// After initialization, waits for exactly one state change (Take(1)). It then reports the
        /// currently authenticated user's id, or null if there is none, to OnUserChanged. The new
        /// subscription replaces the initialization one in the same field, so OnConsoleChanged
        /// disposes whichever one is pending. With no console, the null-conditional chain leaves
        /// the field null.
        /// </summary>
        private void OnConsoleInitialized(IConsoleInfo arg)
        {
            WhenConsoleInitializedSub?.Dispose();
            WhenConsoleInitializedSub = Console?.WhenStateChanged
                ?.Take(1)
                ?.SubscribeAsync(async (x) =>
                {
                    // Disposes its own handle before the await, so the subscription is already
                    // ended while OnUserChanged runs.
                    WhenConsoleInitializedSub?.Dispose();
                    await OnUserChanged(FenrevioApi.CurrentlyAuthenticatedUser?.Id);
                });
        }

        public async Task SavedDrawMap()
        {
            await PostEvent(EventSavedDrawMap, null);
        }

        public async Task TutorialCompleted()
        {
            await PostEvent(EventTutorialCompleted, null);
        }

        /// <summary>
        /// message and exceptionType appear only when they are non-null; isPermanent is always
        /// sent. For example, Fatality("Out of memory") posts message and isPermanent false, with
        /// no exceptionType. These defaults apply only to calls typed as WolfAnalytics; calls
        /// through IWolfAnalytics must pass all three arguments.
        /// </summary>
        public async Task Fatality(string message = null, string exceptionType = null, bool isPermanent = false)
        {
            var properties = new Dictionary<string, object>();
            if (message != null)
            {
                properties["message"] = message;
            }

            if (exceptionType != null)
            {
                properties["exceptionType"] = exceptionType;
            }

            properties["isPermanent"] = isPermanent;

            await PostEvent(EventFatality, properties);
        }

        /// <summary>
        /// Used to track a x22r or x22i having an x11r or x11i firmware number. 
        /// It's not great, but it'll help us determine if the corresponding console numbers are the cause of this.
        /// </summary>
        public async Task X22WithX11Firmware()
        {
            await PostEvent(Eventx22Withx11Firmware, null);
        }

        /// <summary>
        /// Both goal times are posted exactly as the caller gives them, with no unit conversion.
        /// </summary>
        public async Task GoalTimeUpdated(string workoutId, int originalGoalTime, int newGoalTime)
        {
            var properties = new Dictionary<string, object>
            {
                {"workoutId", workoutId},
                {"originalGoalTime", originalGoalTime},
                {"newGoalTime", newGoalTime}
            };
            await PostEvent(EventGoalTimeUpdated, properties);
        }

        /// <summary>
        /// Forwards to the base's SuccessfulInAppPurchase with "wolf" as its first argument.
        /// </summary>
        public async Task SuccessfulInAppPurchase(IDictionary<string, string> info)
        {
            await base.SuccessfulInAppPurchase("wolf", info);
        }

        /// <summary>
        /// Copies every entry of info unchanged into the object-valued dictionary that PostEvent
        /// takes. info must not be null, unlike WebviewEvent's args.
        /// </summary>
        public async Task SuccessfulIapFailedApi(IDictionary<string, string> info)
        {
            var properties = new Dictionary<string, object>();
            foreach (var kvp in info)
            {
                properties.Add(kvp.Key, kvp.Value);
            }
            await PostEvent(EventIapFailedApi, properties);
        }

        public async Task OnboardingVideoSkipped()
        {
            await PostEvent(EventOnboardingVideoSkipped, null);
        }

        public async Task OnboardingVideoWasntSkipped()
        {
            await PostEvent(EventOnboardingVideoWasntSkipped, null);
        }

        /// <summary>
        /// Starts from ActivityLogProperties, so a null log gives only the fields added below.
        /// result and errorCode are their ToString() text, or null when uploadResult is null. An
        /// exception, when there is one, becomes "TypeName: message", for example
        /// "TimeoutException: timed out". These keys must stay distinct from the keys in
        /// ActivityLogProperties, because Add throws on a duplicate.
        /// </summary>
        public async Task ActivityLogUploadAttempt(ActivityLog log, DetailedUploadResult uploadResult, bool isRetry, Exception exception)
        {
            var properties = ActivityLogProperties(log);
            properties.Add("result", uploadResult?.Result.ToString());
            properties.Add("errorCode", uploadResult?.ErrorCode.ToString());
            properties.Add("isRetry", isRetry);
            if (exception != null)
            {
                properties.Add("exception", $"{exception.GetType().Name}: {exception.Message}");
            }

            await PostEvent(EventActivityLogUploadAttempt, properties);
        }

        /// <summary>
        /// Returns a new dictionary on each call, so callers such as ActivityLogUploadAttempt can
        /// add to it. A null log gives an empty dictionary. The values are the log's fields as they
        /// are, not formatted.
        /// </summary>
        public IDictionary<string, object> ActivityLogProperties(ActivityLog activityLog)
        {
            var properties = new Dictionary<string, object>();
            if (activityLog == null)
            {
                return properties;
            }

            properties.Add("activityLogId", activityLog.Id);
            properties.Add("workoutId", activityLog.WorkoutId);
            properties.Add("programId", activityLog.ProgramId);
            properties.Add("type", activityLog.Type);
            properties.Add("duration", activityLog.Duration);
            properties.Add("start", activityLog.Start);
            return properties;
        }

        /// <summary>
        /// Example: 90 seconds on screen out of 600 gives 15. Two out of 3 gives 66.67, rounded to
        /// 67. One out of 8 gives 12.5, which Math.Round's default round-to-even turns into 12. A
        /// duration of zero or less gives 0 instead of dividing. None of these four keys may
        /// already be in WorkoutProperties' result, because Add throws on a duplicate.
        /// </summary>
        public async Task LeaderboardPercentageOfTimeOn(Workout workout, int leaderboardShowingSeconds, int workoutDurationSeconds, int rank)
        {
            var properties = WorkoutProperties(workout);
            properties.Add("leaderboardSeconds", leaderboardShowingSeconds);
            properties.Add("workoutSeconds", workoutDurationSeconds);
            // The share of the workout the leaderboard was on screen, in whole percent.
            properties.Add("percentageOfTimeOn", workoutDurationSeconds > 0 ? (int)Math.Round(100.0 * leaderboardShowingSeconds / workoutDurationSeconds) : 0);
            properties.Add("rank", rank);
            await PostEvent(EventLeaderboardPercentageOfTimeOn, properties);
        }

        /// <summary>
        /// Null until Initialize runs, and set only there.
        /// </summary>
        public string AnonymousUserId { get; private set; }

        /// <summary>
        /// The workout's properties; none for a null workout.
        /// </summary>
        private IDictionary<string, object> WorkoutPropertiesOrEmpty(Workout workout)
        {
            return workout == null ? new Dictionary<string, object>() : WorkoutProperties(workout);
        }

        /// <summary>
        /// Unlike StartedWorkout, the in-workout events accept a null workout through
        /// WorkoutPropertiesOrEmpty. Enum values are sent by their member names.
        /// </summary>
        public async Task InWorkoutMusicAction(Workout workout, AudioPlayerAction action, AudioPlayerType playerType, int volume, string wolfWorkoutInstanceId)
        {
            var properties = WorkoutPropertiesOrEmpty(workout);
            properties.Add("action", action.ToString());
            properties.Add("playerType", playerType.ToString());
            properties.Add("volume", volume);
            properties.Add("wolfWorkoutInstanceId", wolfWorkoutInstanceId);
            await PostEvent(EventInWorkoutMusicAction, properties);
        }

        /// <summary>
        /// A null track still sends the event, with null title and artist.
        /// </summary>
        public async Task InWorkoutMusicServiceIssue(Workout workout, AudioTrack track, MusicState state)
        {
            var properties = WorkoutPropertiesOrEmpty(workout);
            properties.Add("musicState", state.ToString());
            properties.Add("trackTitle", track?.Title);
            properties.Add("trackArtist", track?.Artist);
            await PostEvent(EventInWorkoutMusicServiceIssue, properties);
        }

        /// <summary>
        /// The error is sent as "TypeName: message", or null when there is none; the key is sent
        /// either way.
        /// </summary>
        public async Task InWorkoutMusicUnhandledError(Workout workout, MusicState state, Exception error)
        {
            var properties = WorkoutPropertiesOrEmpty(workout);
            properties.Add("musicState", state.ToString());
            properties.Add("exception", error == null ? null : $"{error.GetType().Name}: {error.Message}");
            await PostEvent(EventInWorkoutMusicUnhandledError, properties);
        }

        /// <summary>
        /// Uses the same "TypeName: message" format as the music error. A null exception still
        /// sends the key, with a null value.
        /// </summary>
        public async Task InWorkoutCeolAttemptFailure(Workout workout, Exception exception)
        {
            var properties = WorkoutPropertiesOrEmpty(workout);
            properties.Add("exception", exception == null ? null : $"{exception.GetType().Name}: {exception.Message}");
            await PostEvent(EventInWorkoutCeolAttemptFailure, properties);
        }

        public async Task InWorkoutCeolFailureFallback(Workout workout)
        {
            await PostEvent(EventInWorkoutCeolFailureFallback, WorkoutPropertiesOrEmpty(workout));
        }

        public async Task InWorkoutWidgetInteraction(Workout workout, string interaction, bool isOn, string widget)
        {
            var properties = WorkoutPropertiesOrEmpty(workout);
            properties.Add("interaction", interaction);
            properties.Add("isOn", isOn);
            properties.Add("widget", widget);
            await PostEvent(EventInWorkoutWidgetInteraction, properties);
        }

        /// <summary>
        /// A null recoveryInfo passes null to PostEvent, the same way the events without properties
        /// do.
        /// </summary>
        public async Task UnexpectedShutdownInWorkout(WorkoutRecoveryInfo recoveryInfo)
        {
            await PostEvent(EventUnexpectedShutdownInWorkout, recoveryInfo?.ToDictionary("workoutId"));
        }

        /// <summary>
        /// The three upgrade events share one event name and differ only by "source" (Library, Live
        /// or Map). Only Library adds fromWebView.
        /// </summary>
        public async Task NavigateToVelleNiaUpgradeFromLibrary(bool fromWebView)
        {
            await PostEvent(EventNavigateToVelleNiaUpgrade, new Dictionary<string, object> { { "source", "Library" }, { "fromWebView", fromWebView } });
        }

        public async Task NavigateToVelleNiaUpgradeFromLive()
        {
            await PostEvent(EventNavigateToVelleNiaUpgrade, new Dictionary<string, object> { { "source", "Live" } });
        }

        public async Task NavigateToVelleNiaUpgradeFromMap()
        {
            await PostEvent(EventNavigateToVelleNiaUpgrade, new Dictionary<string, object> { { "source", "Map" } });
        }

        public async Task NavigatedAwayFromLive()
        {
            await PostEvent(EventNavigatedAwayFromLive, null);
        }

        /// <summary>
        /// The page's own tracking event, its fields sent as they came.
        /// </summary>
        public async Task WebviewEvent(IDictionary<string, string> args)
        {
            var properties = new Dictionary<string, object>();
            // A null args still posts the event, with an empty property set rather than null.
            if (args != null)
            {
                foreach (var kvp in args)
                {
                    properties[kvp.Key] = kvp.Value;
                }
            }
            await PostEvent(EventWebview, properties);
        }

        public async Task UserInviteSentAsync(string sourceScreen)
        {
            await PostEvent(EventUserInviteSent, new Dictionary<string, object> { { "sourceScreen", sourceScreen } });
        }

        /// <summary>
        /// Sends only to IGoogleAnalytics, and only when the Mvx container has one registered;
        /// otherwise it does nothing. It never calls PostEvent, and the task it returns is already
        /// complete once Track returns.
        /// </summary>
        public Task TrackWithGoogleAnalytics(string eventName, IDictionary<string, object> properties = null, bool throwIfInvalid = true)
        {
            if (Mvx.TryResolve(out IGoogleAnalytics googleAnalytics))
            {
                googleAnalytics.Track(eventName, properties, throwIfInvalid);
            }
            return Task.CompletedTask;
        }

        public async Task SwitchProfileClicked()
        {
            await PostEvent(EventSwitchProfileClicked, null);
        }

        public async Task StartClubSession()
        {
            await PostEvent(EventStartClubSession, null);
        }

        public async Task OnPushNotificationHandled(bool isInWorkout)
        {
            await PostEvent(EventPushNotificationHandled, new Dictionary<string, object> { { "isInWorkout", isInWorkout } });
        }

        /// <summary>
        /// Copies the notification's additionalData into a new dictionary, so later changes to
        /// either one do not reach the other. A null result, notification or data gives an empty
        /// property set.
        /// </summary>
        public async Task OnPushNotificationOpened(OneSignalSDK.Xamarin.Core.NotificationOpenedResult result)
        {
            var properties = new Dictionary<string, object>(result?.notification?.additionalData ?? new Dictionary<string, object>());
            await PostEvent(EventPushNotificationOpened, properties);
        }

        public async Task MemoryStatusAlert(string trimMemoryLevel, string activityName)
        {
            await PostEvent(EventMemoryStatusAlert, new Dictionary<string, object>
            {
                { "level", trimMemoryLevel },
                { "screen", activityName }
            });
        }

        public async Task ReportAdbInfo(bool adbEnabled, bool developmentSettingsEnabled)
        {
            await PostEvent(EventAdbInfo, new Dictionary<string, object>
            {
                { "adbEnabled", adbEnabled },
                { "developmentSettingsEnabled", developmentSettingsEnabled }
            });
        }

        public async Task OnLanguageInitialized(string systemLanguageIsoCode, string appLanguageIsoCode)
        {
            await PostEvent(EventLanguageInitialized, new Dictionary<string, object>
            {
                { "systemLanguage", systemLanguageIsoCode },
                { "appLanguage", appLanguageIsoCode }
            });
        }

        public async Task OnLanguageChanged(string previousSystemLanguageIsoCode, string currentLanguageIsoCode, string previousLanguageIsoCode)
        {
            await PostEvent(EventLanguageChanged, new Dictionary<string, object>
            {
                { "previousSystemLanguage", previousSystemLanguageIsoCode },
                { "currentLanguage", currentLanguageIsoCode },
                { "previousLanguage", previousLanguageIsoCode }
            });
        }

        public async Task ErrorCodeDisplayed(string screen, string message, string errorCode)
        {
            await PostEvent(EventErrorCodeDisplayed, new Dictionary<string, object>
            {
                { "screen", screen },
                { "message", message },
                { "errorCode", errorCode }
            });
        }

        /// <summary>
        /// The app is recorded by its ToString() text.
        /// </summary>
        public async Task ConnectedAppsUserInitiatedConnection(ConnectedApp app)
        {
            await PostEvent(EventConnectedAppsUserInitiatedConnection, new Dictionary<string, object> { { "app", app.ToString() } });
        }

        public async Task ConnectedAppsFailedToAuthorize(ConnectedApp app)
        {
            await PostEvent(EventConnectedAppsFailedToAuthorize, new Dictionary<string, object> { { "app", app.ToString() } });
        }

        public async Task ChangedUoM()
        {
            await PostEvent(EventChangedUoM, null);
        }

        /// <summary>
        /// Posts each FitPro event as "FitPro - " followed by its name, for example "FitPro - Start
        /// Requested". A start request is dropped unless the screen saver is visible. The name is
        /// checked first, so only start requests cause screenSaverHandler to be resolved.
        /// </summary>
        public async Task LogFitProEvent(string eventName, IDictionary<string, object> properties)
        {
            if (eventName == "Start Requested" && !screenSaverHandler.IsScreenSaverVisible)
            {
                // in example, start is clicked within the video screen by the user.
                return;
            }

            await PostEvent($"{EventFitPro} - {eventName}", properties);
        }
    }

    /// <summary>
    /// The Config that Initialize uses when the caller passes none, with its timeout set to ten
    /// seconds.
    /// </summary>
    public class WolfAnalyticsClientConfig : Config
    {
        private const int TimeoutSeconds = 10;

        public WolfAnalyticsClientConfig()
        {
            SetTimeout(TimeSpan.FromSeconds(TimeoutSeconds));
        }
    }
}
