/*
 * Turns the callback-based update dialog into an awaitable yes/no answer. PromptToUpdate creates a
 * fresh PromptToUpdatePresenter for each call. That presenter shows
 * EnableDownloadModeDialogViewModel on the main thread, passing itself in the call. It hands back
 * a task that completes only when Continue or Canceled is called on it.
 */
using System.Threading.Tasks;
using Shire.Core.ShireMvx;
using Wolf.Core.DemoMode.RetailDemoMode2.ViewModels;

namespace Wolf.Core.DemoMode
{
    public class DemoModeServiceSelectorDelegate : DemoModeServiceSelector.IDelegate
    {
        private readonly IDialogPresenter dialogPresenter;

        public DemoModeServiceSelectorDelegate(IDialogPresenter dialogPresenter)
        {
            this.dialogPresenter = dialogPresenter;
        }

        public Task<bool> PromptToUpdate()
        {
            return new PromptToUpdatePresenter(dialogPresenter).PromptAsync();
        }

        private sealed class PromptToUpdatePresenter : MvvmCross.Core.ViewModels.MvxNavigatingObject, EnableDownloadModeDialogViewModel.IDialogResultHandler
        {
            private readonly IDialogPresenter dialogPresenter;
            /// <summary>
            /// Each presenter owns one completion source, so it can report one answer. A second
            /// call to Continue or Canceled would make SetResult or SetCanceled throw, because the
            /// task is already complete.
            /// </summary>
            private readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            public PromptToUpdatePresenter(IDialogPresenter dialogPresenter)
            {
                this.dialogPresenter = dialogPresenter;
            }

            public Task<bool> PromptAsync()
            {
                InvokeOnMainThread(() =>
                {
                    dialogPresenter.ShowDialog<EnableDownloadModeDialogViewModel>((MvvmCross.Core.ViewModels.IMvxBundle)null, true, this, true);
                });

                // Returns at once, likely before the dialog is visible, so the caller's await
                // resumes only after the dialog reports back.
                return tcs.Task;
            }

            public void Continue(bool update)
            {
                tcs.SetResult(update);
            }

            public void Canceled()
            {
                tcs.SetCanceled();
            }
        }
    }
}
