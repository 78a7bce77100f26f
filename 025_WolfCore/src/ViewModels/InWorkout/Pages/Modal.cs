/*
 * Page modals; None is 0, so a default Modal is None.
 */
namespace Wolf.Core.ViewModels.InWorkout.Pages {

    public enum Modal {
        None,
        Weight,
    }
}
