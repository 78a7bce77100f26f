/*
 * Shows dialogs by view-model name or type, optionally with an MvvmCross init bundle or a typed
 * init object. It can report whether a dialog is shown or return the current dialog view model,
 * and it exposes the current main view model.
 */
using MvvmCross.Core.ViewModels;

namespace Shire.Core.ShireMvx
{
    public interface IDialogPresenter
    {
        ShireBaseViewModel CurrentMainViewModel { get; }

        /// <summary>
        /// showSafely and arbitraryData are optional; cancelOnBackgroundTap: a tap outside the dialog
        /// cancels it.
        /// </summary>
        void ShowDialog(string dialogViewModel, IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false);

        void ShowDialog<TDialogViewModel>(IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false);

        /// <summary>
        /// This typed-init overload has no cancelOnBackgroundTap parameter, unlike the other two
        /// ShowDialog overloads.
        /// </summary>
        void ShowDialog<TDialogViewModel, TInit>(TInit init, bool showSafely = false, object arbitraryData = null);

        bool IsDialogShown(string dialogViewModel);

        bool IsDialogShown<TDialogViewModel>();

        /// <summary>
        /// TDialogViewModel must derive from ShireBaseViewModel.
        /// </summary>
        TDialogViewModel CurrentDialogViewModel<TDialogViewModel>() where TDialogViewModel : ShireBaseViewModel;
    }
}
