using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.LogScreen;

namespace Wolf.Core.Services.PostWorkout
{
    /// <summary>
    /// Also has the confirmation dialog from IShowSimpleConfirmationDialog.
    /// </summary>
    public interface IPostWorkoutViewPresenter : IShowSimpleConfirmationDialog
    {
        /// <summary>
        /// Finishes the thank you screen so the user gets navigated to the parent dashboard or trainingday dashboard
        /// <remarks>Only applicable in the phone/tablet flow</remarks>
        /// </summary>
        void FinishAndNavigateAway();

        /// <summary>
        /// Shows the post workout screen in the context of there being no wifi
        /// </summary>
        void ShowNoWifiLogScreen(BaseLogScreenViewModel.LogScreenNavObject navObject);
    }
}
