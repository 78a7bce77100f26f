/*
 * Turns the exit-demo-mode dialog into a task. It ends with the flag given to Continue, or as
 * canceled through Canceled. Each instance can be answered only once.
 */
using Wolf.Core.RetailDemo.ViewModels;
using Shire.Core.ShireMvx;
using MvvmCross.Core.ViewModels;
using System.Threading.Tasks;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Services
{
	public sealed class PromptToExitDemoModePresenter : MvxNavigatingObject, ExitDemoModeDialogViewModel.IDialogResultHandler
	{
		private readonly IDialogPresenter dialogPresenter;
		private readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

		public PromptToExitDemoModePresenter(IDialogPresenter dialogPresenter)
		{
			this.dialogPresenter = dialogPresenter;
		}

		public Task<bool> PromptAsync()
		{
			InvokeOnMainThread(() => { dialogPresenter.ShowDialog<ExitDemoModeDialogViewModel>(null, true, this, true); });
			return tcs.Task;
		}

		public void Continue(bool delete)
		{
			// The result is the delete flag exactly as the dialog passed it.
			tcs.SetResult(delete);
		}

		public void Canceled()
		{
			tcs.SetCanceled();
		}
	}
}
