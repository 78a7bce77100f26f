/*
 * Turns the enable-demo-mode dialog into a task. PromptAsync shows the dialog on the main thread
 * with this presenter passed along. The task then ends with the chosen Manufacturer, or as
 * canceled when Canceled is called.
 */
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.DemoMode.RetailDemoMode2.ViewModels;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Console;
using MvvmCross.Core.ViewModels;
using System.Threading.Tasks;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Services
{
	public sealed class PromptForManufacturerPresenter : MvxNavigatingObject, EnableDemoModeDialogViewModel.IDialogResultHandler
	{
		private readonly IDialogPresenter dialogPresenter;
		private readonly TaskCompletionSource<Manufacturer> tcs = new TaskCompletionSource<Manufacturer>();

		public PromptForManufacturerPresenter(IDialogPresenter dialogPresenter)
		{
			this.dialogPresenter = dialogPresenter;
		}

		public Task<Manufacturer> PromptAsync()
		{
			InvokeOnMainThread(() => { dialogPresenter.ShowDialog<EnableDemoModeDialogViewModel>(null, true, this, true); });
			return tcs.Task;
		}

		public void ManufacturerSelected( Manufacturer manufacturer )
		{
			tcs.SetResult(manufacturer);
		}

		public void Canceled()
		{
			// An awaiting caller gets a TaskCanceledException rather than a result.
			tcs.SetCanceled();
		}
	}
}
