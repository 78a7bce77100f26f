using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform;
using Segment;
using Shire.Core.Analytics;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Hardware;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Wolf.Core.Analytics
{
    /// <summary>
    /// Wolf app's analytics, adding workout, purchase, onboarding and FitPro events on top of
    /// CoreAnalytics.
    /// </summary>
    public class WolfAnalytics : CoreAnalytics, IWolfAnalytics
    {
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

        private readonly ILocalSettings localSettings;
        private IScreenSaverHandler _screenSaverHandler;

        /// <summary>
        /// Resolved lazily on first use, so the handler need not be registered when this class is
        /// built.
        /// </summary>
        private IScreenSaverHandler screenSaverHandler
        {
            get { return _screenSaverHandler ?? (_screenSaverHandler = Mvx.Resolve<IScreenSaverHandler>()); }
        }
        
        /// <summary>
        /// Built-in machines are reported differently from standalone ones; the flag comes straight
        /// from local settings.
        /// </summary>
        protected override bool IsBuiltIn
        {
            get { return localSettings.IsBuiltIn; }
        }

        /// <summary>
        /// Both constructors must run SharedSetup so console changes are tracked whichever one
        /// builds the instance.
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

        public override void Initialize(string apiKey, string anonymousId, string currentlyLoggedInUserId, Config config = null)
        {
            // Without a config the client gets the 10 second timeout below instead of the library
            // default.
            config = config ?? new WolfAnalyticsClientConfig();
            base.Initialize(apiKey, anonymousId, currentlyLoggedInUserId, config);
        }

        private void SharedSetup()
        {
            // Follows console swaps so the user is re-reported once each new console is ready.
            WhenConsoleChangedSub = localSettings.WhenConsoleChanged
                .Subscribe(OnConsoleChanged);
        }

        public async Task StartedWorkout(Workout workout, AnalyticsSource analyticsSource)
        {
            var properties = WorkoutProperties(workout);
            properties.Add("source", analyticsSource.Source.ToString());
            // Only a real dashboard position is sent; -1 marks none.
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

        private void OnConsoleChanged(FenreVioProConsole fitProConsole)
        {
            // The stored console is replaced even with null, so a disconnect clears it before
            // returning.
            Console = fitProConsole;
            if (Console == null)
            {
                return;
            }

             // Replaces any earlier subscription handle without disposing it.
             WhenConsoleInitializedSub = Console.WhenConsoleInitialized.Subscribe(OnConsoleInitialized);
        }

        /// <summary>
        /// Waits for the first state change after initialization, then reports the current user
        /// once.
        /// </summary>
        private void OnConsoleInitialized(IConsoleInfo arg)
        {
            // The initialized subscription is no longer needed; the same field is reused for the
            // state-change one.
            WhenConsoleInitializedSub?.Dispose();
            WhenConsoleInitializedSub = Console?.WhenStateChanged
                ?.Take(1)
                ?.SubscribeAsync(async (x) =>
                {
                    WhenConsoleInitializedSub?.Dispose();
                    // A null id is passed when nobody is authenticated.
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
        /// Null message or exceptionType are left out of the event; isPermanent is always sent.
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

        public async Task SuccessfulInAppPurchase(IDictionary<string, string> info)
        {
            // "wolf" tags the purchase as coming from this app.
            await base.SuccessfulInAppPurchase("wolf", info);
        }

        /// <summary>
        /// Copies the string map into object values for PostEvent; duplicate keys cannot occur
        /// since the source is a dictionary.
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
        /// Events go out as "FitPro - &lt;name&gt;", for example "FitPro - Start Requested".
        /// </summary>
        public async Task LogFitProEvent(string eventName, IDictionary<string, object> properties)
        {
            // Start requests are logged only while the screen saver shows, i.e. not when started
            // from inside the app.
            if (eventName == "Start Requested" && !screenSaverHandler.IsScreenSaverVisible)
            {
                // in example, start is clicked within the video screen by the user.
                return;
            }

            await PostEvent($"{EventFitPro} - {eventName}", properties);
        }
    }

    public class WolfAnalyticsClientConfig : Config
    {
        /// <summary>
        /// Analytics calls give up after 10 seconds.
        /// </summary>
        private const int TimeoutSeconds = 10;

        public WolfAnalyticsClientConfig()
        {
            SetTimeout(TimeSpan.FromSeconds(TimeoutSeconds));
        }
    }
}
