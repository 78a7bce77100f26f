using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Analytics;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Shire.Core.Analytics;
using Shire.Core.FitPro;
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
    }
}
