/*
 * Watches the current console for demo key transitions. On each one it registers screen-saver
 * activity and, when the key ends in DemoKeyIn or DemoKeyOut, shows the safety key dialog through
 * the main thread dispatcher. The console subscription is rebuilt each time local settings report
 * a console change, and Dispose tears down both subscriptions.
 */
using System;
using System.Reactive.Linq;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.ShireMvx;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Pelrenia.Core.Console;

namespace Wolf.Core.Services
{
    using Wolf.Core.ViewModels.SafetyKey;

    public class SafetyKeyHandler : ISafetyKeyHandler, IDisposable
    {
        public bool InWorkout { get; set; }

        private readonly ILocalSettings localSettings;
        private readonly IScreenSaverHandler screenSaverHandler;

        private IDisposable dmkDemoStateChangeSub;
        private IDisposable consoleChangedSub;
        public SafetyKeyHandler(ILocalSettings localSettings, IScreenSaverHandler screenSaverHandler)
        {
            this.localSettings = localSettings;
            this.screenSaverHandler = screenSaverHandler;

            // A console present at construction is subscribed right away rather than waiting for a
            // change notification.
            if (localSettings?.Console != null)
            {
                ConsoleChanged();
            }

            consoleChangedSub = localSettings?.WhenConsoleChanged.Subscribe(x =>
            {
                ConsoleChanged();
            });

        }

        public virtual void ConsoleChanged()
        {
            // Drops the previous console's subscription first, so only one state stream drives
            // DmkToggled; with no console the field ends up null.
            dmkDemoStateChangeSub?.Dispose();
            dmkDemoStateChangeSub = localSettings?.Console?.WhenStateChanged
                                    .Where(x => x.ChangedToOrFromState(ConsoleState.DemoKeyIn, ConsoleState.DemoKeyOut))
                                    .Subscribe(DmkToggled);
        }

        public virtual void DmkToggled(StateChange change)
        {
            // Every filtered transition counts as activity for the screen saver, even when no
            // dialog follows.
            screenSaverHandler?.Touched();
            if (change.ChangedToState(ConsoleState.DemoKeyIn, ConsoleState.DemoKeyOut))
            {
#pragma warning disable CS0436 // Type conflicts with imported type
                // If either service cannot be resolved, the dialog is silently skipped.
                if (Mvx.TryResolve<IDialogPresenter>(out var presenter) && Mvx.TryResolve<IMvxMainThreadDispatcher>(out var mainThreadDispatcher))
#pragma warning restore CS0436 // Type conflicts with imported type
                {
                    // Dialog display is queued on the main thread dispatcher rather than run on
                    // the thread that delivers the state change.
                    mainThreadDispatcher.RequestMainThreadAction(() =>
                    ShowSafetyKeyDialogViewModelSafely(presenter, ShouldShowDismiss(change)));
                }

            }
        }

        public static void ShowSafetyKeyDialogViewModelSafely(IDialogPresenter presenter, bool shouldShowDismiss)
        {
            // The initialization flag is the negation of shouldShowDismiss.
            presenter.ShowDialog(typeof(SafetyKeyDialogViewModel).FullName, (IMvxBundle)null, true,
                new SafetyKeyDialogInitialization(!shouldShowDismiss));
        }

        private bool ShouldShowDismiss(StateChange change)
        {
            // True when the console left one of four out states, such as SafetyKeyOut or DmkOut.
            return change.Old == ConsoleState.SafetyKeyTimeoutOut ||
                   change.Old == ConsoleState.SafetyKeyOut ||
                   change.Old == ConsoleState.DemoKeyTimeoutOut ||
                   change.Old == ConsoleState.DmkOut;
        }

        public void Dispose()
        {
            consoleChangedSub?.Dispose();
            dmkDemoStateChangeSub?.Dispose();
        }
    }
}
