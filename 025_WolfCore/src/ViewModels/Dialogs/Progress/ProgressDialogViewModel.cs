/*
 * Shows a titled progress dialog while waiting for the first value of an observable taken from
 * ProgressInitializationData, optionally bounded by a timeout. That first value or error disposes
 * the subscription and closes the dialog. When a presenter was injected, it then polls for up to
 * about one second until the dialog is gone, and runs the caller's OnNext or OnError on the main
 * thread before completing the TaskCompletionSource. Each show replaces any earlier subscription.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Dialogs.Progress
{
    public class ProgressDialogViewModel : BaseViewModel
    {
        private readonly IDialogPresenter dialogPresenter;

        public readonly INC<string> TitleText = new NC<string>();

        /// <summary>
        /// Hides the base property with a typed view; data of any other type reads as null, and
        /// OnViewShown then sets no title and subscribes to nothing.
        /// </summary>
        public new ProgressInitializationData ArbitraryData
        {
            get { return base.ArbitraryData as ProgressInitializationData; }
            set { base.ArbitraryData = value; }
        }

        private IDisposable observableSubscriber;

        public ProgressDialogViewModel(ILocalSettings localSettings,
                                       IDialogPresenter dialogPresenter) : base(localSettings)
        {
            this.dialogPresenter = dialogPresenter;
        }

        public override Task OnViewShown()
        {
            if (ArbitraryData != null)
            {
                TitleText.Value = ArbitraryData.Title;


                // Dropping the old subscription first means a second show does not leave two
                // subscriptions completing the same dialog.
                observableSubscriber?.Dispose();
                observableSubscriber = null;

                if (ArbitraryData.Observable != null)
                {
                    // Zero or a negative timeout means wait with no limit; otherwise Rx Timeout
                    // delivers a TimeoutException through OnError if no value arrives in time.
                    if (ArbitraryData.Timeout.Ticks > 0)
                    {
                        // FirstAsync takes one value and, on a sequence that completes empty,
                        // reports an InvalidOperationException through OnError.
                        observableSubscriber = ArbitraryData.Observable
                                                            .Timeout(ArbitraryData.Timeout)
                                                            .FirstAsync()
                                                            .Subscribe(OnNext, OnError);
                    }
                    else
                    {
                        observableSubscriber = ArbitraryData.Observable
                                                            .FirstAsync()
                                                            .Subscribe(OnNext, OnError);
                    }
                }
            }
            return base.OnViewShown();
        }

        /// <summary>
        /// The subscription is disposed before closing, so a late emission cannot run the callbacks
        /// a second time.
        /// </summary>
        private void CloseThenInvoke(Action action)
        {
            observableSubscriber?.Dispose();
            observableSubscriber = null;

            DoClose();

            if (dialogPresenter != null)
            {
                WaitForClosureBefore(action);
            }
            else
            {
                action();
            }
        }

        private void OnNext(object obj)
        {
            CloseThenInvoke(() =>
            {
                ArbitraryData?.OnNext?.Invoke(obj);
                // TrySetResult does not throw if the source is already completed, and errors are
                // delivered as a result value, so this source is never faulted.
                ArbitraryData?.TCS?.TrySetResult(ProgressDialogResult.FromSuccess());
            });
        }

        private void OnError(Exception e)
        {
            CloseThenInvoke(() =>
            {
                ArbitraryData?.OnError?.Invoke(e);
                ArbitraryData?.TCS?.TrySetResult(ProgressDialogResult.FromError(e));
            });
        }

        /// <summary>
        /// 1000 / 50 gives 20 checks, 50 ms apart, each made on the main thread; the action runs as
        /// soon as the dialog is no longer shown or after the 20 checks, about one second, even if
        /// it is still shown.
        /// </summary>
        private void WaitForClosureBefore(Action action)
        {
            Task.Run((async () =>
            {
                bool dialogStillShown = true;
                int waitPeriodMs = 50;
                int remainingAttempts = (1000 / waitPeriodMs);
                while (dialogStillShown && remainingAttempts > 0)
                {
                    InvokeOnMainThread(() =>
                    {
                        dialogStillShown = dialogPresenter.IsDialogShown<ProgressDialogViewModel>();
                    });
                    if (!dialogStillShown)
                    {
                        break;
                    }

                    remainingAttempts--;
                    await Task.Delay(waitPeriodMs);
                }

                InvokeOnMainThread(action);
            }));
        }

        public override void Dispose()
        {
            observableSubscriber?.Dispose();
            observableSubscriber = null;

            base.Dispose();
        }
    }
}
