/*
 * Runs a cancellable network diagnostic analysis, mirrors its progress into ProgressPercentage,
 * and shows a success or error dialog before closing the view. StartAnalysis resets the shared
 * state, hooks the Progress<int> instance to ProgressChanged, creates a fresh cancellation source
 * and completion source, and then awaits the diagnostics service. CancelAnalysis cancels that
 * token and waits on the completion source, so the view closes only after StartAnalysis has
 * reached its finally block. AnalysisRunning blocks a second concurrent run and gates RunAnalysis.
 * Dispose unhooks the progress handler and drops the token and completion sources.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Analytics;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Resources;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.NetworkDiagnostics;
using fenreVio.Logger;
using Wolf.Core.Services;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.Settings.Maintenance
{
    [DependsOn]
    public class NetworkDiagnosticsViewModel : BaseViewModel
    {
        private const string LogTag = nameof(NetworkDiagnosticsViewModel);

        public readonly INC<int> ProgressPercentage = new NC<int>();
        public readonly INC<bool> AnalysisRunning = new NC<bool>();
        /// <summary>
        /// A new command is built on every read of this property; its can-execute check returns
        /// false while a run is in progress.
        /// </summary>
        public ICommand RunAnalysis => new MvxAsyncCommand(StartAnalysis, () => !AnalysisRunning.Value);
        public ICommand CloseAnalysis => new MvxAsyncCommand(CancelAnalysis);

        private readonly IWolfAnalytics wolfAnalytics;
        private readonly INetworkDiagnostics networkDiagnostics;
        private CancellationTokenSource cancellationTokenSource;
        private TaskCompletionSource<bool> analysisRunningTask;

        /// <summary>
        /// One Progress&lt;int&gt; is reused across runs; Progress&lt;T&gt; raises ProgressChanged
        /// through the synchronization context captured when it was constructed, which here is
        /// during field initialization.
        /// </summary>
        private readonly Progress<int> progress = new Progress<int>();

        public NetworkDiagnosticsViewModel(ILocalSettings localSettings, INetworkDiagnostics networkDiagnostics, IWolfAnalytics wolfAnalytics) : base(localSettings)
        {
            try
            {
                this.networkDiagnostics = networkDiagnostics;
                this.wolfAnalytics = wolfAnalytics;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        private async Task CancelAnalysis() {
            cancellationTokenSource?.Cancel();
            // If no run has started, analysisRunningTask is null and the fallback is an
            // already-completed task, so the close happens at once; otherwise this waits until
            // StartAnalysis's finally completes the source.
            await (analysisRunningTask?.Task ?? Task.Delay(0).ContinueWith(t => true));

            // Do not show anything to user - it was manual cancel
            DoClose();
        }

        private async Task StartAnalysis()
        {
            // A second start while one is running is ignored, so two runs never share the token or
            // the completion source.
            if (AnalysisRunning.Value)
                return;

            ProgressPercentage.Value = 0;
            // Removing the handler before adding it keeps exactly one subscription; without the
            // removal, each repeated run on the same instance would add another handler and update
            // the percentage several times.
            progress.ProgressChanged -= ProgressChanged;
            progress.ProgressChanged += ProgressChanged;
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = new CancellationTokenSource();
            // A TaskCompletionSource can be completed only once, so each run needs its own;
            // reusing the old one would make SetResult in the finally block throw on the second
            // run.
            analysisRunningTask = new TaskCompletionSource<bool>();

            try
            {
                AnalysisRunning.Value = true;
                // The returned JSON is only written to the trace log; the dialog content comes
                // from GetResultsData.
                string json = await networkDiagnostics.RunAnalysis(progress, cancellationTokenSource.Token);
                Log.Trace(LogTag, $"Analysis complete! SelfHelp: {json}, dashboard: {networkDiagnostics.GetUserDashboardURL()}");
                ShowResults();
            }
            catch (OperationCanceledException) { } // eaten; cancelling closes the view.
            catch (NetworkDiagnosticsException ndException)
            {
                Log.Trace(LogTag, $"Error: {ndException.Error}");
                ShowResults(ndException.Error);
                // The dialog is shown before the analytics call is awaited, so the user sees the
                // result even while the error report is still pending.
                await WolfErrorAnalytics.HandledNetworkDiagnosticsError(wolfAnalytics, ndException);
            }
            finally
            {
                AnalysisRunning.Value = false;
                // This runs on success, handled error, cancellation and any other exception, so a
                // waiting CancelAnalysis is always released.
                analysisRunningTask?.SetResult(false);
                ProgressPercentage.Value = 0;
            }
        }

        private void ProgressChanged(object sender, int progressPercent)
        {
            ProgressPercentage.Value = progressPercent;
        }

        private void ShowResults(NetworkDiagnosticsError? error = null)
        {
            (var message, ErrorCode errorCode) = GetResultsData(error);

            if (error == null)
            {
                // Errors attach a readable error code as the subtitle.
                this.ShowSimpleConfirmationDialog(AppStrings.settings_network_diagnostics_scan_success_title, message, (AppStrings.okay_title.ToUpper()), subtitle: null);
            }
            else
            {
                // The error dialog uses an upper-cased generic title and a Close button, in
                // contrast to the success dialog's Okay button.
                this.ShowSimpleConfirmationDialog(AppStrings.settings_network_diagnostics_title.ToUpper(), message, AppStrings.close,
                subtitle: errorCode.HumanReadable());
            }

            // Both the success and the error paths close the view after the dialog call.
            DoClose();
        }

        /// <summary>
        /// Maps an error to a message and an error code. Null gives the success text and
        /// ErrorCode.None. CompletedInvalidResponse, CompletedInvalidJson, CompletedCallbackError
        /// and TimedOut share the internet message. CompletedOther and Other share the other
        /// message. For example, TimedOut gives the internet message with
        /// NetworkDiagnosticsTimedOut. Any value not listed falls through to the other message with
        /// NetworkDiagnosticsUnknown.
        /// </summary>
        private (string message, ErrorCode errorCode) GetResultsData(NetworkDiagnosticsError? error)
        {
            if (error == null) return (message: AppStrings.settings_network_diagnostics_scan_success, errorCode: ErrorCode.None);
            if (error == NetworkDiagnosticsError.CompletedInvalidResponse) return (message: AppStrings.settings_network_diagnostics_error_internet, errorCode: ErrorCode.NetworkDiagnosticsCompletedInvalidResponse);
            if (error == NetworkDiagnosticsError.CompletedInvalidJson) return (message: AppStrings.settings_network_diagnostics_error_internet, errorCode: ErrorCode.NetworkDiagnosticsCompletedInvalidJson);
            if (error == NetworkDiagnosticsError.CompletedCallbackError) return (message: AppStrings.settings_network_diagnostics_error_internet, errorCode: ErrorCode.NetworkDiagnosticsCompletedCallbackError);
            if (error == NetworkDiagnosticsError.CompletedOther) return (message: AppStrings.settings_network_diagnostics_error_other, errorCode: ErrorCode.NetworkDiagnosticsCompletedOther);
            if (error == NetworkDiagnosticsError.Other) return (message: AppStrings.settings_network_diagnostics_error_other, errorCode: ErrorCode.NetworkDiagnosticsOther);
            if (error == NetworkDiagnosticsError.TimedOut) return (message: AppStrings.settings_network_diagnostics_error_internet, errorCode: ErrorCode.NetworkDiagnosticsTimedOut);
            return (message: AppStrings.settings_network_diagnostics_error_other, errorCode: ErrorCode.NetworkDiagnosticsUnknown);
        }

        public override void Dispose()
        {
            base.Dispose();

            // The handler is detached here because the Progress instance lives as long as this
            // view model and would otherwise keep calling ProgressChanged.
            progress.ProgressChanged -= ProgressChanged;
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = null;
            analysisRunningTask = null;

            UnregisterChangeHandlers();
        }
    }
}
