/*
 * Shows a console error confirmation dialog while the console is in its error state, and closes it
 * once that state is left. When the view is shown, it pauses idle logout. It closes at once if the
 * console's latest state is no longer Error; otherwise it subscribes for the first change out of
 * Error. If the console reports a timed error, each Timeout value rewrites the subtitle with the
 * remaining seconds. An error on that stream opens the power cycle screen and closes the dialog.
 * Every close goes through DoClose, which turns idle logout back on.
 */
using Shire.Core.Extensions;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using static fenreVio.Formatters.ValueFormatters;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

namespace Wolf.Core.ViewModels.ConsoleError
{
    [DependsOnProps]
    public class ConsoleErrorDialogViewModel : SimpleConfirmationDialogViewModel
    {
        private readonly IIdleLogoutService idleLogoutService;

        /// <summary>
        /// These are kept in fields so a repeat show can replace them and Dispose can release them.
        /// </summary>
        protected IDisposable timeoutSub;
        protected IDisposable consoleStateExitedSub;
        
        public ConsoleErrorDialogViewModel(ILocalSettings localSettings, IIdleLogoutService idleLogoutService, IWolfAnalytics wolfAnalytics)
            : base(localSettings)
        {
            try
            {
                this.idleLogoutService = idleLogoutService;

                this.TitleText.Value = AppStrings.console_error_title;
                // Until a timeout value arrives, the time slot shows the formatter's blank value.
                this.SubtitleText.Value = AppStrings.console_error_message.Replace("{timeRemaining}", SecondsFormatter.BlankValue);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public async override Task OnViewShown()
        {
            await base.OnViewShown().ConfigureAwait(false);
            // Idle logout stays off while the dialog is visible; DoClose is the only place here
            // that turns it back on.
            idleLogoutService?.SetActive(false);

            // in some cases we've already exited the console error state
            if (currentConsoleService?.Console?.LatestBasicInfo?.CurrentState != ConsoleState.Error)
            {
                ConsoleStateCleared();
                return;
            }

            // We dispose the subscription when the state changes.
            consoleStateExitedSub?.Dispose();
            // Take(1) ends the subscription after the first change out of Error, so the dialog
            // closes only once per subscription.
            consoleStateExitedSub = currentConsoleService?.Console?
                .WhenStateChanged
                .Where(x => !x.ChangedToState(ConsoleState.Error))
                .Take(1)
                .Subscribe(x => ConsoleStateCleared());

            // A missing console gives a null task; the dialog then keeps the blank time and relies
            // on the state subscription to close.
            var errorTask = currentConsoleService?.Console?.GetConsoleErrorAsync();
            if (errorTask == null)
            {
                return;
            }

            var error = await errorTask;

            // Only ITimedError gets a countdown; any other error keeps the blank subtitle.
            switch(error)
            {
                case ITimedError timed:
                    // Any earlier countdown subscription is released so two timers cannot write
                    // the subtitle at once.
                    timeoutSub?.Dispose();
                    timeoutSub = timed.Timeout
                        .Subscribe(timeout =>
                        {
                            // Each Timeout value replaces the placeholder with its total seconds,
                            // formatted by SecondsFormatter.
                            this.SubtitleText.Value = AppStrings.console_error_message.Replace("{timeRemaining}", SecondsFormatter.Format(timeout.TotalSeconds, 0));
                        }
                        , err => HandleException(err));
                    break;
            }
        }

        protected virtual void HandleException(Exception ex)
        {
            // A failing countdown sends the user to the power cycle screen before this dialog
            // closes.
            ShowViewModel<PowerCycleViewModel>();
            DoClose();
        }

        protected virtual void ConsoleStateCleared()
        {
            DoClose();
        }

        protected override void DoClose()
        {
            this.idleLogoutService?.SetActive(true);
            base.DoClose();
        }

        public override void Dispose()
        {
            base.Dispose();

            // The timer and state subscriptions are released after the base disposal and are
            // nulled, so a second Dispose does nothing more.
            timeoutSub?.Dispose();
            timeoutSub = null;

            consoleStateExitedSub?.Dispose();
            consoleStateExitedSub = null;

            this.UnregisterChangeHandlers();
        }
    }
}
