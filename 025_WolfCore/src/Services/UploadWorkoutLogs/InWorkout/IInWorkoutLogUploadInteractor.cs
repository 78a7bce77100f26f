using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Source.Services.InWorkout;

namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    /// <summary>
    /// Initialize should be called before upload or navigation.
    /// </summary>
    public interface IInWorkoutLogUploadInteractor
    {
        /// <summary>
        /// Monitors the action event stream and begins a background upload process to prefetch the workout summary result.
        /// </summary>
        Task BeginBackgroundUpload();

        /// <summary>
        /// This method attempts to upload the log of an inflight workout.
        /// If the upload is successful, it returns briskly.
        /// If it fails, it shows the LogScreen based on the setting found at the parameter.
        /// In either case, after this method returns, the caller can proceed through ending the workout.
        /// </summary>
        /// <param name="logScreenNavigator">Navigator class with a method to define the intended log screen</param>
        /// <param name="endingWorkoutDueToError">Flag to specify whether we are doing an admin error action</param>
        /// <param name="onWorkoutFinished">Callback to invoke at the appropriate time given the error status of the workout</param>
        Task<UploadResult> UploadAndNavigateAway(
            ILogScreenNavigator logScreenNavigator,
            bool endingWorkoutDueToError,
            EventHandler onWorkoutFinished = null);

        /// <summary>
        /// Initializes the interactor with the platform-specific view presenter
        /// </summary>
        /// <param name="viewPresenter">The platform-specific view presenter</param>
        void Initialize(IInWorkoutUploadViewPresenter viewPresenter);

        /// <summary>
        /// If the upload has succeeded, will present a screen dedicated to Thank You
        /// otherwise, we can close this out and go back to the calendar
        /// </summary>
        /// <param name="logOut">What to execute if the user needs to be logged out</param>
        /// <param name="navigateToDashboard">What gets executed when navigation to the dashboard is requested</param>
        /// <param name="showViewModel">The generic show view model method</param>
        void NavigateAway(Action logOut, Action<object, bool> navigateToDashboard,
            Func<object, IMvxBundle, MvxRequestedBy, bool> showViewModel);
    }
}
