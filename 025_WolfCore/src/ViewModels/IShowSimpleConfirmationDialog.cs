/*
 * Declares overloads for a confirmation dialog, from a plain notice with title, message, optional
 * subtitle and warning style up to ones that run an onConfirm action, report when it finishes and
 * take close and cancel callbacks. isWarning always defaults to false, and dismissible and
 * cancellable default to true wherever they are optional. Passing tcs supplies a
 * TaskCompletionSource the caller can await. CloseViewModel exposes closing as a bindable command.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;

namespace Wolf.Core.ViewModels {

    public interface IShowSimpleConfirmationDialog {
        void ShowSimpleConfirmationDialog(string title, string message, string subtitle = null, bool isWarning = false);

        void ShowSimpleConfirmationDialog(string title, string message, string closeButtonText, string subtitle = null, bool isWarning = false);

        void ShowSimpleConfirmationDialog(
            string title,
            string message,
            string closeButtonText,
            bool dismissible,
            bool cancellable,
            string dialogTag = "",
            TaskCompletionSource<object> tcs = null,
            string subtitle = null,
            bool isWarning = false);

        /// <summary>
        /// A call with only title, message and a Func onConfirm binds here, because the later
        /// overload with the same delegate type also requires cancellableOperation. Only this
        /// overload exposes showSafely, which defaults to true.
        /// </summary>
        void ShowSimpleConfirmationDialog(
            string title,
            string message,
            Func<CancellationToken, Task<object>> onConfirm,
            string cancelButtonText = null,
            string confirmButtonText = null,
            Action onClose = null,
            Action onCancel = null,
            bool dismissible = true,
            bool cancellable = true,
            string dialogTag = "",
            TaskCompletionSource<object> tcs = null,
            string subtitle = null,
            bool isWarning = false,
            bool showSafely = true);

        /// <summary>
        /// Takes a plain Action, so onFinished gets a Task with no result; the Func overload below
        /// hands back a Task&lt;object&gt;.
        /// </summary>
        void ShowSimpleConfirmationDialog(
            string title,
            string message,
            Action onConfirm,
            bool cancellableOperation,
            Action<Task> onFinished = null,
            string cancelButtonText = null,
            string confirmButtonText = null,
            Action onClose = null,
            Action onCancel = null,
            bool dismissible = true,
            bool cancellable = true,
            string dialogTag = "",
            TaskCompletionSource<object> tcs = null,
            string subtitle = null,
            bool isWarning = false);

        void ShowSimpleConfirmationDialog(
            string title,
            string message,
            Func<CancellationToken, Task<object>> onConfirm,
            bool cancellableOperation,
            Action<Task<object>> onFinished = null,
            string cancelButtonText = null,
            string confirmButtonText = null,
            Action onClose = null,
            Action onCancel = null,
            bool dismissible = true,
            bool cancellable = true,
            string dialogTag = "",
            TaskCompletionSource<object> tcs = null,
            string subtitle = null,
            bool isWarning = false);

        IMvxCommand CloseViewModel { get; }
    }
}
