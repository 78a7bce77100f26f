using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using Shire.Core.Services.Playback;
using Shire.Core.Util;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.ViewModels.LogScreen;

namespace Wolf.Core.Services.PostWorkout
{
    /// <summary>
    /// The flags below are set by callers, so keep them in step with navigation.
    /// </summary>
    public interface IPostWorkoutInteractor
    {
        /// <summary>
        /// Whether or not we have navigated away from this view (implies that the workout is complete)
        /// </summary>
        bool HasNavigatedAway { get; set; }

        /// <summary>
        /// Whether or not the upload has existed already
        /// </summary>
        bool HasFailedAlready { get; set; }

        /// <summary>
        /// Whether or not we are exiting. This is really only used in the event where the user is attempting to go back
        /// to fill out the information. If they go back to the workout and restart the workout then attempt to navigate away,
        /// we must honor that request.
        /// </summary>
        bool IsStartingNewWorkout { get; set; }

        /// <summary>
        /// What upload result we got back from the server side
        /// </summary>
        UploadResult? WorkoutUploadResult { get; }

        /// <summary>
        /// The current navObject that may have come from a different LogScreen from a different screen
        /// </summary>
        /// <param name="viewPresenter">The platform-specific view presenter</param>
        /// <param name="navObject">The navObject from the base log screen with information regarding stat calcs</param>
        void Initialize(BaseLogScreenViewModel.LogScreenNavObject navObject, IPostWorkoutViewPresenter viewPresenter);

        /// <summary>
        /// Disables the start key hue library on the respective console
        /// </summary>
        void DisableStartKey();

        /// <summary>
        /// Attempts to show a dialog prompting the user to turn on the safety key, if necessary and one is desired
        /// </summary>
        void CheckAndShowSafetyKeyDialog();

        /// <summary>
        /// Attempts to show a dialog informing the user that we detected a potential console error that they should reference
        /// </summary>
        void CheckAndShowConsoleErrorDialog();

        /// <summary>
        /// Populates an activity log from a message passed from platform-specific code.
        /// </summary>
        /// <param name="activityLogId">The ID for the log</param>
        /// <returns>The result of attempting to populate the activity log</returns>
        Task<ActivityLogPopulateResult> PopulateActivityLog(string activityLogId, string workoutId,
            string programId, string challengeId, MetricStats runningStats, WorkoutRunnerContext workoutRunnerContext);

        /// <summary>
        /// Displays a dialog that indicates there was an error retrieving the activity log from the back end
        /// </summary>
        void DisplayLogLoadErrorMessage();

        /// <summary>
        /// Sets the console to its default state to exit the dialog
        /// </summary>
        void CleanWorkout();

        /// <summary>
        /// Deletes an activity log
        /// </summary>
        /// <returns></returns>
        Task DeleteActivityLog(string activityLogId);

        /// <summary>
        /// If the upload has succeeded, will present a screen dedicated to Thank You
        /// otherwise, we can close this out and go back to the calendar
        /// </summary>
        /// <param name="activityLogDuration">The duration of the given log</param>
        /// <param name="logOut">What to execute if the user needs to be logged out</param>
        /// <param name="navigateToDashboard">What gets executed when navigation to the dashboard is requested</param>
        /// <param name="showViewModel">The generic show view model method</param>
        void NavigateAway(double activityLogDuration, Action logOut, Action<object, bool> navigateToDashboard,
            Func<object, IMvxBundle, MvxRequestedBy, bool> showViewModel);
    }
}
