/*
 * Shows a fatal-error dialog when the fatality service reports a fatal event, and passes
 * recoveries on to its own subscribers. Each event is stored and sets an in-fatal flag. Built-in
 * units show the dialog at once. Other units wait 5 seconds and show it only if no recovery has
 * cleared the flag in the meantime. If the dispatcher or the dialog presenter cannot be resolved
 * from Mvx, a 2-second timer replays the last event through OnFatality for as long as the flag
 * stays set.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.ShireMvx;
using Shire.Core.Services.Fatality;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

namespace Wolf.Core.Services
{
    public class FatalityHandler : IFatalityHandler
    {
		/// <summary>
		/// Most recent fatal event; a newer one replaces it. RetryFatality replays it.
		/// </summary>
		private FatalEvent lastFatalEvent;
		/// <summary>
		/// Set by OnFatality and cleared only by OnFatalityRecovered. The delayed show and every
		/// retry check it, so a fatality that has already recovered is not shown.
		/// </summary>
		private bool inFatalState;

        public IObservable<FatalRecovery> WhenFatalityRecovered
        {
            get { return _whenFatalityRecovered; }
        }
        
        private readonly Subject<FatalRecovery> _whenFatalityRecovered = new Subject<FatalRecovery>();

		private readonly ILocalSettings settings;

        public FatalityHandler (ILocalSettings localSettings,IFatalityService fatality)
		{
			this.settings = localSettings;
            fatality.WhenFatalityHappened.Subscribe(OnFatality);
            fatality.WhenFatalityRecovered.Subscribe(OnFatalityRecovered);
		}

        private void OnFatality(FatalEvent fatalEvent)
        {
            lastFatalEvent = fatalEvent;
            inFatalState = true;

            if (settings.IsBuiltIn)
            {
                FireFatality(fatalEvent);
            }
            else
            {
                // For example, a fault at 0 s followed by a recovery at 3 s leaves the flag false
                // when the timer fires at 5 s, so no dialog appears. The lambda captures this
                // event, not lastFatalEvent.
                Observable.Timer(TimeSpan.FromSeconds(5.0)).Subscribe(_ => {if(inFatalState){FireFatality(fatalEvent);} });
            }
        }

        private void FireFatality(FatalEvent fatalEvent)
        {
            // The fallback text is written into the event object itself, so analytics, the dialog
            // and any later replay all see the substituted message.
            if (String.IsNullOrEmpty(fatalEvent.Message))
            {
                fatalEvent.Message = AppStrings.machine_fatal_error_text;
            }
                
            // While a restart dialog is already up, this returns before analytics, the dialog or a
            // retry.
            if (settings.IsRestartDialogShowing)
            {
                return;
            }

            IMvxMainThreadDispatcher dispatcher;
            IDialogPresenter presenter;
            // Showing the dialog needs both services. Analytics is optional and is skipped if it
            // is absent.
            if (Mvx.TryResolve(out dispatcher) && Mvx.TryResolve(out presenter))
            {
                IWolfAnalytics analytics;
                if (Mvx.TryResolve(out analytics))
                {
                    analytics.Fatality(fatalEvent.Message, fatalEvent.ExceptionType?.ToString(),
                        fatalEvent.IsPermanent);
                }

                // Built-in units get the restart dialog with the message and exception type. Other
                // units get a closable confirmation with an upper-cased title and close label.
                if (settings?.IsBuiltIn == true)
                {
                    var data = new RestartDialogViewModel.NavObject
                    {
                        DisplayMessage = fatalEvent.Message,
                        FatalityExceptionType = fatalEvent.ExceptionType.ToString()
                    };

                    dispatcher.RequestMainThreadAction(
                        () => { presenter.ShowDialog<RestartDialogViewModel, RestartDialogViewModel.NavObject>(data); });
                }
                else
                {
                    var confirmationInit = new ConfirmationInitializationData(AppStrings.machine_fatal_error_title.ToUpper(), fatalEvent.Message, null, false, null, string.Empty,
                        AppStrings.close.ToUpper(), OnConfirmActionTiming.AfterClose, null, null, true);
                    dispatcher.RequestMainThreadAction(() => { presenter.ShowDialog<SimpleConfirmationDialogViewModel>(null, true, confirmationInit);});
                }
            }
            else
            {
                // Because the retry goes back through OnFatality, a unit that is not built-in
                // waits 2 s here plus the 5 s delay, so each attempt comes about 7 s after the
                // previous one.
                Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(RetryFatality);
            }
        }

	    private void OnFatalityRecovered(FatalRecovery recovery)
	    {
	        // Clearing the flag stops any pending delayed show or retry from displaying the event.
	        inFatalState = false;
	        _whenFatalityRecovered.OnNext(recovery);
	    }

        /// <summary>
        /// The timer tick value is ignored.
        /// </summary>
        private void RetryFatality(long x)
        {
            if (inFatalState)
            {
                OnFatality(lastFatalEvent);
            }
        }
    }
}
