/*
 * Wraps the callback-style ShowSimpleConfirmationDialog in awaitable overloads. Each overload
 * creates a TaskCompletionSource, passes it to ShowSimpleConfirmationDialog with the caller's
 * options, and awaits its Task. The caller therefore resumes only once the dialog code completes
 * that source, and it gets back whatever object the source was given. The Action overloads turn a
 * plain action into the Func<CancellationToken, Task<object>> shape the dialog takes, while the
 * Func overloads pass theirs straight through. The overloads without cancellableOperation use
 * AfterClose timing, and those with it use BeforeClose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

namespace Wolf.Core.Util
{
    public static class BaseViewModelExtensions
    {
        /// <summary>
        /// Waits on ShowSimpleConfirmationDialog to call back, awaitable version of ShowSimpleConfirmationDialog.
        /// </summary>
        public static async Task<object> ShowSimpleConfirmationDialogAsync(this BaseViewModel viewModel, string title, string message, Action onConfirm, string cancelButtonText = null, string confirmButtonText = null, Action onClose = null, Action onCancel = null, bool dismissible = true,
			 bool cancellable = true, string dialogTag = "")
        {
            // Nothing in this method completes the source, so if ShowSimpleConfirmationDialog
            // never sets it, the await at the end never returns.
            var task = new TaskCompletionSource<object>();
            viewModel.ShowSimpleConfirmationDialog(title, message, async (c) =>
            {
                // The action runs on a thread-pool thread and ignores the token c, so this confirm
                // step cannot be cancelled, and its result is always null.
                await Task.Run(() =>
                {
                    onConfirm?.Invoke();
                });
                return null;
            }, cancelButtonText, confirmButtonText, onClose, onCancel, dismissible, cancellable, dialogTag, task);
            return await task.Task;
        }


        /// <summary>
        /// Waits on ShowSimpleConfirmationDialog to call back, awaitable version of ShowSimpleConfirmationDialog.
        /// </summary>
        public static async Task<object> ShowSimpleConfirmationDialogAsync(this BaseViewModel viewModel, string title, string message, Func<CancellationToken, Task<object>> onConfirm, string cancelButtonText = null, string confirmButtonText = null, Action onClose = null, Action onCancel = null, bool dismissible = true,
			 bool cancellable = true, string dialogTag = "")
        {
            var task = new TaskCompletionSource<object>();
            // cancellableOperation is fixed to false with no onFinished callback, and the confirm
            // runs with AfterClose timing.
            viewModel.ShowSimpleConfirmationDialog(title, message, onConfirm, false, null, cancelButtonText, confirmButtonText, OnConfirmActionTiming.AfterClose, onClose, onCancel, dismissible, cancellable, dialogTag, task);
            return await task.Task;
        }

        /// <summary>
        /// Waits on ShowSimpleConfirmationDialog to call back, awaitable version of ShowSimpleConfirmationDialog.
        /// </summary>
        public static async Task<object> ShowSimpleConfirmationDialogAsync(this BaseViewModel viewModel, string title, string message, Action onConfirm, bool cancellableOperation,
			Action<Task> onFinished = null, string cancelButtonText = null, string confirmButtonText = null, Action onClose = null, Action onCancel = null, bool dismissible = true,
			 bool cancellable = true, string dialogTag = "")
        {
            var task = new TaskCompletionSource<object>();
            viewModel.ShowSimpleConfirmationDialog(title, message, async (c) =>
            {
                await Task.Run(() =>
                {
                    onConfirm?.Invoke();
                });
                return null;
            }, cancellableOperation, (t) =>
            {
                // The finished task is passed on only when onFinished was supplied, so a null
                // onFinished is accepted.
                onFinished?.Invoke(t);
            }, cancelButtonText, confirmButtonText, onClose, onCancel, dismissible, cancellable, dialogTag, task);
            return await task.Task;
        }


        /// <summary>
        /// Waits on ShowSimpleConfirmationDialog to call back, awaitable version of ShowSimpleConfirmationDialog.
        /// </summary>
        public static async Task<object> ShowSimpleConfirmationDialogAsync(this BaseViewModel viewModel, string title, string message, Func<CancellationToken, Task<object>> onConfirm, bool cancellableOperation,
			Action<Task<object>> onFinished = null, string cancelButtonText = null, string confirmButtonText = null, Action onClose = null, Action onCancel = null, bool dismissible = true,
			 bool cancellable = true, string dialogTag = "")
        {
            var task = new TaskCompletionSource<object>();
            // Unlike the other Func overload, this one uses BeforeClose timing and passes
            // onFinished through unchanged, even when it is null.
            viewModel.ShowSimpleConfirmationDialog(title, message, onConfirm, cancellableOperation, onFinished, cancelButtonText, confirmButtonText, OnConfirmActionTiming.BeforeClose, onClose, onCancel, dismissible, cancellable, dialogTag, task);
            return await task.Task;
        }
    }
}
