/*
 * Carries everything a confirmation dialog needs: texts, confirm and close callbacks, and
 * behaviour flags. The two shorter constructors chain into the full one, which fills in defaults.
 * Null button texts become the upper-cased cancel and yes strings, and a null title or message
 * becomes empty. Most values are fixed after construction, but the completion source and the
 * display options can still be set by callers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wolf.Core.ViewModels.Dialogs.SimpleConfirmation
{
	public class ConfirmationInitializationData
	{
		public bool CancellableOperation { get; private set; }

		public string CancelButtonText { get; private set; }

		public string ConfirmButtonText { get; private set; }

		public string Title { get; private set; }

		public string Message { get; private set; }

		public Func<CancellationToken, Task<object>> OnConfirm { get; private set; }

		public Action<Task<object>> OnFinished { get; private set; }

		public OnConfirmActionTiming Timing { get; private set; }

		public Action OnClose { get; private set; }

		public Action OnCancel { get; private set; }

		public string DialogTag { get; private set; }

		public TaskCompletionSource<object> TCS { get; set; }

		public bool Dismissible { get; private set;}

		public bool Cancellable { get; private set;}

		/// <summary>
		/// A line shown under the title (none when null), and whether the dialog is a warning.
		/// </summary>
		public string Subtitle { get; set; }

		public bool IsWarning { get; set; }

		/// <summary>
		/// The dialog has a close (X) button, and the screen behind it is dimmed.
		/// </summary>
		public bool ShowCloseButton { get; set; }

		public bool DimBackground { get; set; }

		public ConfirmationInitializationData(
			string title,
			string message,
			Func<CancellationToken, Task<object>> onConfirm,
			bool cancellableOperation,
			Action<Task<object>> onFinished,
			string cancelButtonText,
			string confirmButtonText,
			OnConfirmActionTiming timing,
			Action onClose = null,
			Action onCancel = null,
			bool dismissible = true,
			bool cancellable = true,
			string dialogTag = "",
			TaskCompletionSource<object> tcs = null)
		{
			CancellableOperation = cancellableOperation;
			// Only null falls back to the default text; an empty string stays empty, which the
			// close-only constructor relies on to blank the cancel button.
			CancelButtonText = cancelButtonText ?? Resources.AppStrings.cancel.ToUpper();
			ConfirmButtonText = confirmButtonText ?? Resources.AppStrings.yes.ToUpper();
			Title = title ?? string.Empty;
			Message = message ?? string.Empty;
			OnConfirm = onConfirm;
			OnFinished = onFinished;
			Timing = timing;
			OnClose = onClose;
			OnCancel = onCancel;
			Dismissible = dismissible;
			Cancellable = cancellable;
			// Unlike title and message, a null tag is kept as null.
			DialogTag = dialogTag;
			TCS = tcs;
		}
		/// <summary>
		/// Close-only dialog: the close text fills the confirm-button slot, the cancel text is
		/// empty and there is no confirm action. It resolves to the constructor below, so the
		/// timing is AfterClose and CancellableOperation is false.
		/// </summary>
		public ConfirmationInitializationData(string title, string message, string closeButtonText, bool dismissible, bool cancellable, string dialogTag = "", TaskCompletionSource<object> tcs = null) :
			this(title, message, null, string.Empty, closeButtonText, null, null, dismissible, cancellable, dialogTag, tcs)
		{
		}

		/// <summary>
		/// Common form: fixes CancellableOperation to false, OnFinished to null and Timing to
		/// AfterClose, passing everything else through.
		/// </summary>
		public ConfirmationInitializationData(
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
			TaskCompletionSource<object> tcs = null) :
				this(title, message, onConfirm, false, null, cancelButtonText, confirmButtonText, OnConfirmActionTiming.AfterClose, onClose, onCancel, dismissible, cancellable, dialogTag, tcs)
		{
		}
	}
}
