/*
 * Drives a general confirmation dialog set up from ConfirmationInitializationData assigned as
 * ArbitraryData. Assigning it copies texts, flags, callbacks, timing and the TaskCompletionSource
 * into fields. Confirm runs OnConfirm either before closing, awaited with a spinner and an
 * optional cancel button, or after closing without waiting, then hands the task to OnFinished and
 * completes the TCS with it. Any other close happens only while Cancellable is true; it calls
 * OnCancel and OnClose and completes the TCS with null.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using fenreVio.Logger;

using Shire.Core.ShireMvx;

using Wolf.Core.Services;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.Dialogs.SimpleConfirmation
{
    public class SimpleConfirmationDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Set on the confirm path before DoClose, so DoClose does not complete the TCS with null
        /// ahead of the task.
        /// </summary>
        bool doNotSetResult = false;
        bool cancellableOperation;
        bool dismissible;
        bool didConfirm = false;

        CancellationTokenSource cancellationTokenSource;
        Func<CancellationToken, Task<object>> onConfirmFunc;
        OnConfirmActionTiming onConfirmActionTiming;
        Action<Task<object>> onFinished;
        Action onClose;
		Action onCancel;

		public override object ArbitraryData
		{
			get
			{
				return base.ArbitraryData;
			}

			// Every assignment re-reads the data; a value of another type leaves the fields from
			// any earlier data unchanged.
			set
			{
				base.ArbitraryData = value;
				UpdateFromArbitraryData();
			}
		}

		public ConfirmationInitializationData InitializationData {
			get {
				return ArbitraryData as ConfirmationInitializationData;
			}
		}

		public TaskCompletionSource<object> TCS { get; private set; }

        public ICommand CancelOperation
        {
            get { return new MvxCommand(DoCancelOperation); }
        }

        public ICommand Confirm
        {
            get { return new MvxAsyncCommand(DoConfirm); }
        }

        public readonly Wolf.Core.Util.BooleanCycle ActivityIndicatorVisible = new Wolf.Core.Util.BooleanCycle(false);
        public readonly Wolf.Core.Util.BooleanCycle ActivityCancelButtonVisible = new Wolf.Core.Util.BooleanCycle(false);
        public readonly INC<string> CancelButtonText = new NC<string>();
        public readonly INC<string> ConfirmButtonText = new NC<string>();

        public readonly Wolf.Core.Util.BooleanCycle Dismissible = new Wolf.Core.Util.BooleanCycle(true);

        public readonly Wolf.Core.Util.BooleanCycle Cancellable = new Wolf.Core.Util.BooleanCycle(true);
        public readonly INC<string> MessageText = new NC<string>();
        public readonly INC<string> SubtitleText = new NC<string>();
        public readonly INC<string> TitleText = new NC<string>();

        /// <summary>A warning dialog shows its warning icon and colours (the caller sets it); the subtitle line shows when there is one.</summary>
        public readonly INC<bool> IsWarning = new NC<bool>();

        [Shire.Core.PropertyDependency.Attributes.DependsOn(nameof(SubtitleText))]
        public bool SubtitleVisible => !string.IsNullOrEmpty(SubtitleText.Value);

        public SimpleConfirmationDialogViewModel(ILocalSettings settings) : base(settings)
        {

        }

		public override Task OnViewShown() {
			// Dismissible is copied into the bindable flag on show, not when the data is assigned.
			Dismissible.Value = dismissible;
			return base.OnViewShown();
		}
		private void UpdateFromArbitraryData() 
		{
			var data = ArbitraryData as ConfirmationInitializationData;
			if (data != null)
			{
				TitleText.Value = data.Title;
				MessageText.Value = data.Message;
				SubtitleText.Value = data.Subtitle;
				IsWarning.Value = data.IsWarning;
				cancellableOperation = data.CancellableOperation;
				CancelButtonText.Value = data.CancelButtonText;
				ConfirmButtonText.Value = data.ConfirmButtonText;
				onConfirmFunc = data.OnConfirm;
				onConfirmActionTiming = data.Timing;
				onFinished = data.OnFinished;
				onClose = data.OnClose;
				onCancel = data.OnCancel;
				dismissible = data.Dismissible;
				Cancellable.Value = data.Cancellable;
				TCS = data.TCS;
			}
		}

        async Task DoConfirm()
        {
            Log.Trace("Navigation", $"User tapped confirm button: {ConfirmButtonText.Value ?? "null string"} ({TitleText.Value ?? ""})");

            cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = cancellationTokenSource.Token;

            Task<object> task = null;
            // Forced true so DoClose on the confirm path really closes, even when the data made
            // the dialog non-cancellable.
            Cancellable.Value = true;
            didConfirm = true;
            switch (onConfirmActionTiming)
            {
                case OnConfirmActionTiming.BeforeClose:

                    ActivityIndicatorVisible.SetTrue();
                    ActivityCancelButtonVisible.Value = cancellableOperation;

                    if (onConfirmFunc != null)
                    {
                        // The token reaches both Task.Run and OnConfirm, so cancelling before the
                        // work starts leaves the task cancelled without running it.
                        task = Task.Run<object>(() => { return onConfirmFunc.Invoke(token); }, token);
						// The empty catch swallows a fault or cancellation here; the task itself
						// is passed on, so OnFinished and the TCS can read how it ended.
						try {
							await task;
						}
						catch { }
                    }

                    ActivityCancelButtonVisible.SetFalse();

                    onFinished?.Invoke(task);
                    // The TCS gets the task, or null when there is no OnConfirm, not the task's
                    // value.
                    TCS?.TrySetResult(task);

                    doNotSetResult = true;
                    DoClose();
                    break;

                case OnConfirmActionTiming.AfterClose:
                default:

                    // Set before DoClose because otherwise DoClose would call TrySetResult(null)
                    // first and the TrySetResult(task) below would be ignored.
                    doNotSetResult = true;
                    DoClose();

                    if (onConfirmFunc != null)
                    {
                        // Not awaited, so OnFinished and the TCS receive a task that may still be
                        // running.
                        task = Task.Run<object>(() => { return onConfirmFunc.Invoke(token); }, token);
                    }

                    onFinished?.Invoke(task);
                    TCS?.TrySetResult(task);

                    break;
            }
        }

        /// <summary>
        /// Has an effect only when the data allowed cancelling and a confirm has created the
        /// source; before that the source is null.
        /// </summary>
        void DoCancelOperation()
        {
            if (cancellableOperation)
            {
                cancellationTokenSource?.Cancel();
            }
        }

		protected override void DoClose() 
		{
            Log.Trace("Navigation", $"Dialog closed by user: {TitleText.Value ?? ""}.");

            // While Cancellable is false, closing does nothing: the dialog stays open and no
            // callback runs.
            if (Cancellable.Value)
			{
				// OnCancel runs only when the dialog closes without a confirm; OnClose runs on
				// every close that goes through.
				if (!didConfirm)
				{
					onCancel?.Invoke();
				}

				onClose?.Invoke();

				if (!doNotSetResult)
				{
					TCS?.TrySetResult(null);
				}

				base.DoClose();
			}
		}
    }
}
