/*
 * Shows the retail demo setup screen and hands back a task that ends when the download ends. The
 * presenter registers itself as the screen's delegate. Through that delegate the download can be
 * started with StartDownloadAsync, and its end reported with DownloadCompleted or DownloadFailed.
 */
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository.Download;
using Wolf.Core.RetailDemo.ViewModels;
using Wolf.Core.Util.Downloader;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Services
{
	public sealed class DownloadProgressViewPresenter : MvxNavigatingObject, RetailDemoModeSetupViewModel.IDelegate
	{
		private readonly IRetailDemoMode2SingleNodeRepository repository;
		private readonly IRetailDemoMode2DownloaderFactory downloaderFactory;
		/// <summary>
		/// Completed once, by DownloadCompleted or DownloadFailed; the int result carries no
		/// meaning and is always 0.
		/// </summary>
		private readonly TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();

		public DownloadProgressViewPresenter(
			IRetailDemoMode2SingleNodeRepository repository,
			IRetailDemoMode2DownloaderFactory downloaderFactory
			)
		{
			this.repository = repository;
			this.downloaderFactory = downloaderFactory;
		}

		public Task ShowDownloadProgressAsync()
		{
			// Registered before the view model is shown, so resolving IDelegate from Mvx returns
			// this instance; a later call replaces the registration.
			Mvx.RegisterSingleton<RetailDemoModeSetupViewModel.IDelegate>(this);
			InvokeOnMainThread(() => { ShowViewModel<RetailDemoModeSetupViewModel>(); });
			return tcs.Task;
		}

		public Task<IObservable<DownloadProgress>> StartDownloadAsync( CancellationToken cancellationToken )
		{
			// Each call builds a new downloader for this repository and the caller's token.
			var downloader = downloaderFactory.GetMainDownloader(repository, cancellationToken);
			return downloader.DownloadAsync();
		}

		public void DownloadCompleted()
		{
			// A second completion of either kind throws, since the TaskCompletionSource is already
			// done.
			tcs.SetResult(0);
		}

		public void DownloadFailed(Exception exception)
		{
			tcs.SetException(exception);
		}
	}
}
