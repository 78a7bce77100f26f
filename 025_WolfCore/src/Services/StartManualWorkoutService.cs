/*
 * Checks the stored console's last state before starting anything. A Paused reading shows a
 * confirmation dialog with the safety-key message and starts nothing. Otherwise the start service
 * runs the workout, waiting on the console through the given delegate. Only when it reports
 * success are the stored web views flushed and the calling view model closed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Console;
using Shire.Core.FitPro.Console;
using Shire.Core.ShireMvx;
using Shire.Core.WebView;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Starts a manual (free) workout from the navigation drawer or from a page's StartManualWorkout call, as
    /// the dashboard does: a paused console (safety key out) only gets the safety-key prompt; once the start
    /// service has started the workout, the cached web views are flushed and the calling screen closes.
    /// </summary>
    public class StartManualWorkoutService : BaseWebViewBehaviorProvider, IStartManualWorkoutService
    {
        public const string NativeMethodStartManualWorkout = "StartManualWorkout";

        private readonly ILocalSettings localSettings;
        private readonly IStartWorkoutService startWorkoutService;
        private readonly IWebViewStore webViewStore;
        private readonly IDialogPresenter dialogPresenter;

        public StartManualWorkoutService(ILocalSettings localSettings, IStartWorkoutService startWorkoutService,
            IWebViewStore webViewStore, IDialogPresenter dialogPresenter)
        {
            this.localSettings = localSettings;
            this.startWorkoutService = startWorkoutService;
            this.webViewStore = webViewStore;
            this.dialogPresenter = dialogPresenter;
        }

        public override string BehaviorName => NativeMethodStartManualWorkout;

        /// <summary>
        /// The page's parameters are not read; the wait delegate, close command and analytics
        /// source all come from the context.
        /// </summary>
        public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
        {
            return StartManualWorkout(context.WaitForConsoleReady, context.CloseViewModel, context.AnalyticsSource);
        }

        public async Task StartManualWorkout(
            Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> WaitForConsoleReady,
            IMvxCommand CloseViewModel,
            AnalyticsSource analyticsSource = null)
        {
            // Any null along this chain reads as not paused, so the start goes ahead.
            if (localSettings?.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Paused)
            {
                var data = new ConfirmationInitializationData(string.Empty, AppStrings.safety_key_begin_workout,
                                                              AppStrings.ok.ToUpper(), dismissible: true, cancellable: true);
                // The dialog is not awaited, so the call returns at once; with no presenter
                // nothing is shown and still nothing starts.
                dialogPresenter?.ShowDialog<SimpleConfirmationDialogViewModel>(null, true, data);
                return;
            }

            // A false result leaves the screen open and the cached views in place.
            if (await startWorkoutService.DoStartManualWorkout(WaitForConsoleReady, analyticsSource))
            {
                webViewStore?.FlushAll();
                CloseViewModel?.Execute(null);
            }
        }
    }
}
