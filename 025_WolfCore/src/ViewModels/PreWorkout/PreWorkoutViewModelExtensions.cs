/*
 * Extension methods on IShowSimpleConfirmationDialog that raise the pre-workout flow's error and
 * warning dialogs. OnIncompatibleWorkout, ShowErrorIfNoWorkout and ShowError go through the view
 * model's own ShowSimpleConfirmationDialog with a single OK button, and can close the screen once
 * OK is pressed. ShowDmkError instead builds ConfirmationInitializationData and shows it through
 * an IDialogPresenter taken from the Mvx container. The bool-returning helpers report whether a
 * dialog was shown, so a caller can stop its own flow when they return true.
 */
namespace Wolf.Core.ViewModels.PreWorkout
{
    using System;
    using fenreVio.Api.DataObjects;
    using Shire.Core.ShireMvx;
    using Pelrenia.Core.Console;
    using Wolf.Core.Resources;
    using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

    public static class PreWorkoutViewModelExtensions
    {
        public static void OnIncompatibleWorkout(this IShowSimpleConfirmationDialog viewModel, bool closeScreen = false, Action closeAction = null)
        {
            // If the caller passes an action, it wins and closeScreen is ignored. Otherwise the
            // default action runs CloseViewModel only when closeScreen is true. For example,
            // closeScreen false with no action makes OK just dismiss the dialog.
            closeAction = closeAction ?? (() => { if (closeScreen) viewModel.CloseViewModel.Execute(); });
            // An empty cancel label and cancellable: false leave OK as the only choice. The
            // onConfirm lambda runs the close action and completes with a null result.
            viewModel.ShowSimpleConfirmationDialog(
                    AppStrings.error,
                    AppStrings.incompatible_workout_error,
                    onConfirm: async _ => { closeAction(); return null; },
                    cancelButtonText: string.Empty,
                    confirmButtonText: AppStrings.ok,
                    cancellable: false);
        }
        /// <summary>
        /// Show a simple confirmation dialog allowing the user to proceed, if the console state is DMK
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="currentConsoleState"></param>
        /// <returns>True if the confirmation dialog was shown</returns>
        public static bool ShowDmkError(this IShowSimpleConfirmationDialog viewModel, ConsoleState? currentConsoleState)
        {
            // The nullable comparison is false for null and for every other state, so no dialog is
            // shown and false is returned.
            if (currentConsoleState == ConsoleState.Dmk)
            {
                // The dialog has an empty title and the safety-key message, with upper-cased NO
                // and OK labels. The confirm action runs after the dialog closes, and dismissible:
                // false keeps it from being dismissed without a choice.
                var confirmation = new ConfirmationInitializationData(
                                        string.Empty,
                                        AppStrings.safety_key_begin_workout,
                                        null,
                                        false,
                                        null,
                                        AppStrings.no.ToUpper(),
                                        AppStrings.ok.ToUpper(),
                                        OnConfirmActionTiming.AfterClose,
                                        dismissible: false);

                // The presenter is resolved from the Mvx container on each call, not taken from
                // the view model.
                MvvmCross.Platform.Mvx
                         .Resolve<IDialogPresenter>()
                         .ShowDialog<SimpleConfirmationDialogViewModel>(null, true, confirmation);

                return true;
            }

            return false;
        }

        public static bool ShowErrorIfNoWorkout(this IShowSimpleConfirmationDialog viewModel, Workout requestedWorkout)
        {
            // With no workout, the error dialog closes the screen once OK is pressed, and true
            // tells the caller to stop.
            if (requestedWorkout == null)
            {
                viewModel.ShowError(AppStrings.preparing_workout_error, closeAfterDismiss: true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// OK is upper-cased and the dialog is neither dismissible nor cancellable. CloseViewModel
        /// runs on confirm only when closeAfterDismiss is true.
        /// </summary>
        public static void ShowError(this IShowSimpleConfirmationDialog viewModel, string error, bool closeAfterDismiss = false) => viewModel.ShowSimpleConfirmationDialog(
                                                                                                                            AppStrings.error,
                                                                                                                            error,
                                                                                                                            onConfirm: async _ => { if (closeAfterDismiss) viewModel.CloseViewModel.Execute(); return null; },
                                                                                                                            cancelButtonText: string.Empty,
                                                                                                                            confirmButtonText: AppStrings.ok.ToUpper(),
                                                                                                                            dismissible: false,
                                                                                                                            cancellable: false);
    }
}
