/*
 * Holds which kind of workout start a connection progress dialog is showing, as a bindable value
 * that can be set.
 */
namespace Wolf.Core.ViewModels.ConnectionProgressDialog {
    using MvvmCross.FieldBinding;
    using Services;

    public class ConnectionProgressDialogViewModel : BaseViewModel {
        public enum WorkoutStartType {
            Initializing,
            Restore,
            ReconnectMidWorkout
        }

        public readonly INC<WorkoutStartType> StartType = new NC<WorkoutStartType>();

        public ConnectionProgressDialogViewModel(ILocalSettings localSettings) : base(localSettings) {
            
        }
    }
}
