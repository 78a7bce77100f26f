/*
 * Adds finishing and navigating away to the inherited confirmation-dialog contract.
 */
using Wolf.Core.ViewModels;

namespace Wolf.Core.Source.Services.InWorkout {
    public interface IInWorkoutUploadViewPresenter : IShowSimpleConfirmationDialog {
        void FinishAndNavigateAway();
    }
}
