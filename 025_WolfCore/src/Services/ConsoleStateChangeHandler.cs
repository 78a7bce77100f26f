/*
 * Watches the current console for state changes into or out of a configured set of states and
 * reacts to them. Depending on the change, it wakes the screen saver, sends the user to the lock
 * screen when a workout state is left, or shows a dialog for TViewModel on the main thread. The
 * constructor subscribes to a console that is already present. It resubscribes whenever the
 * console service reports a new console. Derived classes supply the states and may override the
 * reaction and the dismiss rule, and Dispose drops both subscriptions.
 */
using Shire.Core.Extensions;
using System;
using System.Reactive.Linq;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.ViewModels.SafetyKey;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services
{
    public abstract class ConsoleStateChangeHandler<TViewModel> : IDisposable
    {
        protected readonly IWorkoutSettings workoutSettings;
        protected readonly ICurrentConsoleService currentConsoleService;

        private readonly IScreenSaverHandler screenSaverHandler;

        /// <summary>
        /// Filter set: only changes to or from one of these states reach
        /// RelevantStateChangeDetected.
        /// </summary>
        private readonly ConsoleState[] states;

        /// <summary>
        /// Replaced on every console change, and null while there is no console.
        /// </summary>
        protected IDisposable stateChangeSub;

        private IDisposable consoleChangedSub;

        protected ConsoleStateChangeHandler(IWorkoutSettings workoutSettings, IScreenSaverHandler screenSaverHandler, ICurrentConsoleService currentConsoleService, params ConsoleState[] states)
        {
            this.workoutSettings = workoutSettings;
            this.screenSaverHandler = screenSaverHandler;
            this.states = states;
            this.currentConsoleService = currentConsoleService;
            // With no console there is nothing to subscribe to yet, so only the console-changed
            // subscription below is set up.
            if (currentConsoleService.Console != null)
            {
                SubscribeToRelevantStateChanges();
            }
            consoleChangedSub = currentConsoleService.WhenConsoleChanged
                .Subscribe(x =>
                {
                    ConsoleChanged();
                });
        }

        protected virtual void ConsoleChanged()
        {
            SubscribeToRelevantStateChanges();
        }

        private void SubscribeToRelevantStateChanges()
        {
            // Dropping the old subscription first stops events from a previous console from
            // arriving alongside the new one and producing duplicate reactions.
            stateChangeSub?.Dispose();
            stateChangeSub = currentConsoleService.Console?.WhenStateChanged
                .Where(x => x.ChangedToOrFromState(states))
                .Subscribe(RelevantStateChangeDetected);
        }

        protected virtual void RelevantStateChangeDetected(StateChange change)
        {
            Log.Debug("ConsoleError", $"{GetType().Name} detected ConsoleState changed from {change.Old} to {change.Current}");
            // Read before Touched is called, so the dialog learns whether the screen saver was
            // visible when the change arrived.
            var wasShowingScreenSaver = screenSaverHandler?.IsScreenSaverVisible == true;
            screenSaverHandler?.Touched();
            if (workoutSettings.WorkoutContainer?.IsInEquipmentlessWorkout == true)
            {
                Log.Trace("Workout", GetType().Name + " ignoring event during equipmentless workout.");
                return;
            }

            // Leaving Workout or Workout_Rest takes priority over the dialog, even when the new
            // state is in states. Workout to Transition_To_Idle only flags the lock for later,
            // while Workout to any other state navigates to the lock screen at once.
            if (change.ChangedFromState(new[] { ConsoleState.Workout_Rest, ConsoleState.Workout }))
            {
                if (Mvx.TryResolve(out ILockScreenHandler handler))
                {
                    if (change.Current == ConsoleState.Transition_To_Idle)
                    {
                        handler.LockWhenFinishProcess = true;
                    }
                    else
                    {
                        handler?.NavigateToLockScreen(null, false);
                    }
                }
            }
            else if (change.ChangedToState(states) && Mvx.TryResolve(out IDialogPresenter presenter) && Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
            {
                // Reached only when the new state is in states and both the presenter and the
                // dispatcher resolve; otherwise the change is silently ignored.
                dispatcher.RequestMainThreadAction(() => ShowDialogViewModelSafely(presenter, ShouldNotShowDismiss(change), wasShowingScreenSaver));
            }
        }

        public static void ShowDialogViewModelSafely(IDialogPresenter presenter, bool shouldNotShowDismiss, bool wasShowingScreenSaver)
        {
            try
            {
                Log.Debug("ConsoleError", "Showing dialog with view model " + typeof(TViewModel).Name);
                // The flag is inverted here, so the initialization receives true when a dismiss
                // option should be offered.
                presenter.ShowDialog(typeof(TViewModel).FullName, null, true, new SafetyKeyDialogInitialization(!shouldNotShowDismiss, wasShowingScreenSaver), true);
            }
            catch (ObjectDisposedException ode)
            {
                // A disposed dialog is logged only at trace level, other failures are logged as
                // errors, and neither exception propagates to the dispatcher.
                Log.Trace("MvxTrace", "Attempting to show already disposed dialog.", ode);
            }
            catch (Exception e)
            {
                Log.Error("MvxTrace", "Unable to show dialog.", e);
            }
        }

        protected virtual bool ShouldNotShowDismiss(StateChange change)
        {
            // Example: a change from Error to a watched state returns true, so the dialog opens
            // without a dismiss option.
            return change.Old == ConsoleState.Error || change.Old == ConsoleState.Workout_Goal_Reached || change.Old == ConsoleState.Service_Mode || change.Old == ConsoleState.Sleep;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Nulling each field after disposing it makes a second Dispose call harmless.
            consoleChangedSub?.Dispose();
            consoleChangedSub = null;
            stateChangeSub?.Dispose();
            stateChangeSub = null;
        }
    }
}
