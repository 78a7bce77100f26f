/*
 * Screen that enables Strength Mirror demo mode by downloading its assets when first shown. After
 * a connectivity check, StartInitialization hands StartSyncProcedure to the thread pool. That
 * procedure runs BeginServiceSync, which listens to the service's progress events to fill the
 * bindable download fields and then asks the service to sync and enable. StartSyncProcedure turns
 * the outcome into one of three paths: navigate to the screensaver on success, reset navigation on
 * cancellation, or show a retry dialog on failure. The flags isSyncing, isNavigatingAway and
 * hasErrorShown stop overlapping syncs, double navigation and stacked error dialogs.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.RetailDemo.Services.StrengthMirror;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.Onboarding;
using FileDownloadReport = Wolf.Core.RetailDemo.Services.StrengthMirror.FileDownloadReport;

namespace Wolf.Core.RetailDemo.ViewModels.StrengthMirror;

public class StrengthMirrorDemoModeSetupViewModel : DemoModeViewModelBase
{
	public readonly INC<string> ProgressStatus = new NC<string>(AppStrings.strength_mirror_demo_mode_progress_initializing);

	public readonly INC<string> CurrentDownloadingAsset = new NC<string>();

	public readonly INC<long> CurrentAssetDownloadedBytes = new NC<long>();

	public readonly INC<long> CurrentAssetFileBytes = new NC<long>();

	/// <summary>
	/// Set by whichever navigation path runs first, and by disposal, so later completion or error
	/// callbacks do not navigate again.
	/// </summary>
	private bool isNavigatingAway;

	private bool isSyncing;

	private bool hasStartedInitialization;

	private bool hasErrorShown;

	/// <summary>
	/// Exists only while a sync is running, and is cleared in BeginServiceSync's finally or on
	/// disposal. DoCancelSync cancels through it.
	/// </summary>
	private CancellationTokenSource serviceSyncCTS;

	private IStrengthMirrorDemoModeService strengthMirrorDemoModeService;

	private IDisposable assetDownloadProgressSub;

	protected IWolfTrackingService wolfTrackingService;

	public ICommand CancelSync { get; }

	protected IFatalityService FatalityService { get; }

	[DependsOn(new string[] { "CurrentAssetDownloadedBytes", "CurrentAssetFileBytes" })]
	public double CurrentAssetDownloadPercentage
	{
		get
		{
			// A size of 0 would divide by zero, so it reports 0 until a size is known. For
			// example, 512 of 2048 bytes gives 25.0, shown by Percentage as "25.0%". The clamp
			// keeps the value within 0 to 100 if the reported downloaded bytes exceed the file
			// size.
			if (CurrentAssetFileBytes.Value >= 1)
			{
				return MathUtils.Clamp(100.0 * (double)CurrentAssetDownloadedBytes.Value / (double)CurrentAssetFileBytes.Value, 0.0, 100.0);
			}
			return 0.0;
		}
	}

	[DependsOn(new string[] { "CurrentAssetDownloadPercentage" })]
	public string Percentage => $"{CurrentAssetDownloadPercentage:0.0}%";

	protected Task SyncTask { get; private set; }

	public StrengthMirrorDemoModeSetupViewModel(ILocalSettings localSettings, IStrengthMirrorDemoModeService demoModeService, IFatalityService fatalityService, IWolfTrackingService wolfTrackingService)
		: base(localSettings, demoModeService)
	{
		strengthMirrorDemoModeService = demoModeService;
		FatalityService = fatalityService;
		this.wolfTrackingService = wolfTrackingService;
		CancelSync = new MvxCommand(DoCancelSync);
	}

	public override async Task OnViewShown()
	{
		if (!isDisposed)
		{
			await base.OnViewShown();
			// Only the first showing starts the flow. Retries re-enter through StartInitialization
			// from the dialog instead.
			if (!hasStartedInitialization)
			{
				hasStartedInitialization = true;
				StartInitialization();
			}
		}
	}

	protected virtual void StartInitialization()
	{
		if (isDisposed)
		{
			return;
		}
		// Cleared on every attempt so a retry can show a fresh error dialog if it fails again.
		hasErrorShown = false;
		if (!connectivity.IsConnected)
		{
			ShowWifiErrorRetryDialog();
		}
		else
		{
			ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_checking_status;
			if (strengthMirrorDemoModeService == null)
			{
				Log.Error(LogTag, "The strengthMirrorDemoModeService was null. This is pretty much a fatal error at this point.", null);
				if (FatalityService != null)
				{
					FatalityService.ReportFatalEvent(new NullReferenceException(AppStrings.strength_mirror_demo_mode_error_message_null_service), AppStrings.strength_mirror_demo_mode_error_message_null_service);
				}
				else
				{
					ShowErrorBeforeHardReset(AppStrings.strength_mirror_demo_mode_error_message_null_service);
				}
			}
			else
			{
				Log.Trace(LogTag, "Strength Mirror Demo Mode is " + (strengthMirrorDemoModeService.IsInDemoMode ? "already" : "not") + " enabled. Beginning sync process.", null);
				// Runs off the calling thread. The task is kept in SyncTask, and the outcome is
				// handled inside StartSyncProcedure rather than by awaiting here.
				SyncTask = Task.Run(StartSyncProcedure);
			}
		}
	}

	private async Task StartSyncProcedure()
	{
		// A second call while a sync is running returns at once, so only one download runs at a
		// time.
		if (isSyncing)
		{
			return;
		}
		isSyncing = true;
		bool success = false;
		bool cancelled = false;
		try
		{
			success = await BeginServiceSync().ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (TaskCanceledException)
		{
			cancelled = true;
		}
		catch (OperationCanceledException)
		{
			cancelled = true;
		}
		catch (Exception ex)
		{
			Log.Trace(LogTag, "Strength Mirror Demo Mode asset sync operation encountered an error.", ex);
		}
		finally
		{
			// isSyncing is cleared before the outcome is handled, so the cancel command stops
			// offering cancellation once the result is known.
			isSyncing = false;
			if (success)
			{
				Log.Trace(LogTag, "Strength Mirror Demo Mode successfully enabled.", null);
				CompletedSetup();
			}
			else if (cancelled)
			{
				ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_cancelled;
				Log.Warn(LogTag, "Strength Mirror Demo Mode sync task was cancelled.");
				HardResetAppNavigation();
			}
			else
			{
				Log.Error(LogTag, "Strength Mirror Demo Mode could not be enabled.", null);
				PromptUserToRetryAfterFailedSync(AppStrings.strength_mirror_demo_mode_error_message_unsuccessful);
			}
		}
	}

	protected virtual async Task<bool> BeginServiceSync()
	{
		// Drops anything left from an earlier attempt before creating fresh ones for this sync.
		serviceSyncCTS?.Dispose();
		serviceSyncCTS = new CancellationTokenSource();
		assetDownloadProgressSub?.Dispose();
		// FromEventPattern attaches the handler when subscribed and detaches it when the
		// subscription is disposed, so disposing it in the finally unhooks the service event.
		assetDownloadProgressSub = Observable.FromEventPattern<FileDownloadProgressEventArgs>(delegate(EventHandler<FileDownloadProgressEventArgs> x)
		{
			strengthMirrorDemoModeService.ProgressChanged += x;
		}, delegate(EventHandler<FileDownloadProgressEventArgs> x)
		{
			strengthMirrorDemoModeService.ProgressChanged -= x;
		}).SubscribeWithErrorLogging(HandleServiceFileDownloadProgressChanged);
		ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_syncing;
		bool success = false;
		try
		{
			Dictionary<string, FileDownloadReport> downloadReports = await strengthMirrorDemoModeService.SyncStrengthMirrorDemoModeFilesFromFeatureFlagAndEnable(serviceSyncCTS?.Token ?? CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
			// All three must hold: the service returned reports, the marker reports demo mode on,
			// and the stored assets pass the integrity check. A null report dictionary alone
			// counts as failure.
			success = downloadReports != null && strengthMirrorDemoModeService.IsInDemoMode && strengthMirrorDemoModeService.CheckStoredAssetsIntegrity();
		}
		catch (TaskCanceledException)
		{
			// Cancellation is rethrown rather than logged so that StartSyncProcedure can tell it
			// apart from failure and reset navigation instead of offering a retry.
			throw;
		}
		catch (OperationCanceledException)
		{
			throw;
		}
		catch (Exception exception)
		{
			Log.Error(LogTag, "An error occurred during the Strength Mirror Demo Mode asset sync.", exception);
		}
		finally
		{
			// Runs on success, failure and cancellation alike. The null-conditional calls matter
			// because DisposeDisposableObjects may already have disposed and nulled these fields.
			assetDownloadProgressSub?.Dispose();
			assetDownloadProgressSub = null;
			serviceSyncCTS?.Dispose();
			serviceSyncCTS = null;
		}
		return success;
	}

	protected void HandleServiceFileDownloadProgressChanged(EventPattern<FileDownloadProgressEventArgs> eventPattern)
	{
		if (eventPattern?.EventArgs != null)
		{
			CurrentDownloadingAsset.Value = eventPattern.EventArgs.Filename;
			CurrentAssetDownloadedBytes.Value = eventPattern.EventArgs.DownloadedBytes;
			CurrentAssetFileBytes.Value = eventPattern.EventArgs.FileSizeBytes;
			Log.Trace(LogTag, $"Strength Mirror Demo Mode asset download progress: {CurrentDownloadingAsset.Value ?? "<null>"} {CurrentAssetDownloadedBytes.Value:N0}/{CurrentAssetFileBytes.Value:N0} ({CurrentAssetDownloadPercentage:0.00}%)", null);
		}
	}

	private void CompletedSetup()
	{
		ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_complete;
		// Shares the isNavigatingAway guard with the reset paths, so whichever runs first wins and
		// the rest become no-ops.
		if (!isNavigatingAway)
		{
			isNavigatingAway = true;
			Log.Trace(LogTag, "Navigating to Strength Mirror Demo Mode Screensaver VM.", null);
			GoToStrengthMirrorDemoModeScreensaverIfInDemoMode();
			DoClose();
		}
	}

	private void ShowErrorBeforeHardReset(string errorMessage)
	{
		// One error dialog per initialization attempt, and none once the view is disposed.
		if (!hasErrorShown && !isDisposed)
		{
			hasErrorShown = true;
			ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;
			this.ShowSimpleConfirmationDialog(AppStrings.strength_mirror_demo_mode_error_title, errorMessage, delegate
			{
				HardResetAppNavigation();
			}, string.Empty, AppStrings.strength_mirror_demo_mode_dialog_exit_demo_mode.ToUpper());
		}
	}

	private void ShowRetryOrExitDialog(string title, string errorMessage, string exitButtonText, string retryButtonText, Action exitButtonAction)
	{
		if (!hasErrorShown && !isDisposed)
		{
			hasErrorShown = true;
			ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;
			// The exit action runs on the thread pool after the dialog closes. StartInitialization
			// is also passed to the dialog, so a retry restarts from the connectivity check.
			this.ShowSimpleConfirmationDialog(title, errorMessage, async delegate
			{
				if (exitButtonAction != null)
				{
					await Task.Run(exitButtonAction, CancellationToken.None);
				}
				return (object)null;
			}, false, null, (retryButtonText ?? string.Empty).ToUpper(), (exitButtonText ?? string.Empty).ToUpper(), OnConfirmActionTiming.AfterClose, null, StartInitialization, false);
		}
	}

	private void PromptUserToRetryAfterFailedSync(string errorMessage)
	{
		ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;
		ShowRetryOrExitDialog(AppStrings.strength_mirror_demo_mode_retry_download_title, errorMessage, AppStrings.strength_mirror_demo_mode_dialog_exit, AppStrings.strength_mirror_demo_mode_dialog_retry, ResetNavigationAppropriately);
	}

	private void ShowWifiErrorRetryDialog()
	{
		ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;
		ShowRetryOrExitDialog(AppStrings.default_no_wifi_title, AppStrings.strength_mirror_demo_mode_no_wifi_message, AppStrings.strength_mirror_demo_mode_no_wifi_exit_button, AppStrings.strength_mirror_demo_mode_dialog_retry, SetFirstRunAndGoBackToWelcomeScreen);
	}

	private void ResetNavigationAppropriately()
	{
		// Only a connection with Wi-Fi enabled gets the normal reset. Anything else, including
		// null services, marks first run and returns to the welcome screen.
		if (connectivity?.IsConnected == true && wifiService?.IsWifiEnabled == true)
		{
			HardResetAppNavigation();
		}
		else
		{
			SetFirstRunAndGoBackToWelcomeScreen();
		}
	}

	private void SetFirstRunAndGoBackToWelcomeScreen()
	{
		trackingService.FirstRun = true;
		HardResetAppNavigationToWelcomeScreen();
	}

	private void HardResetAppNavigation()
	{
		if (!isNavigatingAway)
		{
			isNavigatingAway = true;
			// Offline or first-run users are sent to the welcome screen with a cleared stack, and
			// all others get the regular hard reset. DoClose runs after navigation in both cases.
			if (!connectivity.IsConnected || wolfTrackingService.FirstRun)
			{
				this.GoToViewModelAndClearNavStack<WelcomeViewModel>();
			}
			else
			{
				HardResetNavigation();
			}
			DoClose();
		}
	}

	private void HardResetAppNavigationToWelcomeScreen()
	{
		if (!isNavigatingAway)
		{
			isNavigatingAway = true;
			this.GoToViewModelAndClearNavStack<WelcomeViewModel>();
			DoClose();
		}
	}

	private void DoCancelSync()
	{
		if (!isDisposed && isSyncing)
		{
			// The callback re-checks the state because the sync may have finished or the view been
			// disposed while the dialog was open. Cancelling the token raises a cancellation
			// inside BeginServiceSync, which StartSyncProcedure handles by resetting navigation.
			this.ShowSimpleConfirmationDialog(AppStrings.strength_mirror_demo_mode_cancel_sync_title, AppStrings.strength_mirror_demo_mode_cancel_sync_message, delegate
			{
				if (!isDisposed && isSyncing)
				{
					serviceSyncCTS?.Cancel();
				}
			}, AppStrings.strength_mirror_demo_mode_dialog_continue_download.ToUpper(), AppStrings.strength_mirror_demo_mode_dialog_exit_demo_mode.ToUpper(), null, null, true);
		}
	}

	protected override void DisposeDisposableObjects()
	{
		// Cancels and disposes the token source and subscription if the view is torn down mid-sync;
		// the sync's own finally then sees nulls.
		isNavigatingAway = true;
		serviceSyncCTS?.Cancel();
		serviceSyncCTS?.Dispose();
		serviceSyncCTS = null;
		assetDownloadProgressSub?.Dispose();
		assetDownloadProgressSub = null;
		// Base cleanup runs last, after this class's sync resources are released.
		base.DisposeDisposableObjects();
	}
}
