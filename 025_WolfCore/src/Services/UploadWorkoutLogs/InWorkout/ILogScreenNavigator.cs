using MvvmCross.Core.ViewModels;

namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    /// <summary>
    /// Returns false when navigation to the log screen did not happen.
    /// </summary>
    public interface ILogScreenNavigator
    {
        /// <summary>
        /// Navigates to log screen
        /// </summary>
        /// <returns>Whether or not the navigation was successful</returns>
        /// <param name="parameterValuesObject">Parameter values object for the cross platform naviation</param>
        /// <param name="presentationBundle">Bundle for hints regarding how the VM should be shown</param>
        bool ShowLogScreen(object parameterValuesObject = null, IMvxBundle presentationBundle = null);
    }
}
