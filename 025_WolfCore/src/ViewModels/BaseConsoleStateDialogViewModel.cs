/*
 * Shows a dialog while the connected console stays in one of a given set of states, and closes it
 * once the console leaves that set. When the view appears it pauses idle logout, closes at once if
 * the console is already in a state outside the set, and otherwise waits for the first state
 * change that leaves it. On built-in devices a one-second countdown runs and dims the screen at
 * zero. On built-in club consoles a five-minute timer logs out unless an InWorkoutViewModel is the
 * main view model. Cleanup disposes all three subscriptions, and closing turns idle logout back
 * on.
 */
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Shire.Core.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.Interfaces;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout;
using MvvmCross.FieldBinding;

namespace Wolf.Core.ViewModels
{
    public abstract class BaseConsoleStateDialogViewModel : BaseSwappingBackgroundViewModel
    {
        /// <summary>
        /// States in which the dialog stays open; any change to a state outside this set closes it.
        /// </summary>
        private readonly ConsoleState[] states;

        /// <summary>
        /// Starting value of SecondsRemaining, counted down once per second, so 300 gives five
        /// minutes before the screen dims.
        /// </summary>
        private const int CountdownSeconds = 300;

        /// <summary>
        /// The three subscriptions below are disposed and set to null together in Cleanup.
        /// </summary>
        protected IDisposable consoleStateExitedSub;
        protected IDisposable countdownSub;
        protected IDisposable logoutTimerSub;
        /// <summary>
        /// Resolved only on built-in devices, so on other devices it stays null and the brightness
        /// calls are skipped.
        /// </summary>
        private IScreenBrightness screenBrightness;
        private readonly IIdleLogoutService idleLogoutService;
        private readonly IDialogPresenter dialogPresenter;

        /// <summary>
        /// False when no ConsoleStateDialogInitialization was passed.
        /// </summary>
        public bool DismissVisible => (ArbitraryData as ConsoleStateDialogInitialization)?.DisplayDismiss ?? false;

        /// <summary>
        /// Decremented by SetupCountdown; bound views can show it as the remaining time.
        /// </summary>
        public readonly INC<int> SecondsRemaining = new NC<int>(CountdownSeconds);
        public readonly INC<bool> CountdownVisible = new NC<bool>();
        public readonly INC<int> CurrentImageIndex = new NC<int>();
        public readonly INC<int> CurrentPositionIndex = new NC<int>(0);
        /// <summary>
        /// Hides the base property with a typed view; reads as null if the base data is of another
        /// type.
        /// </summary>
        public new ConsoleStateDialogInitialization ArbitraryData { get => base.ArbitraryData as ConsoleStateDialogInitialization; set => base.ArbitraryData = value; }
        protected override int SecondsBetweenPositionMoves => 60;
        protected override int SecondsBetweenImageChanges => 120;

        protected override int NumPositions => 5;

        private TimeSpan ClubDialogLogoutTimeout => TimeSpan.FromMinutes(5);

        protected BaseConsoleStateDialogViewModel(ConsoleState[] states, ILocalSettings localSettings, IDialogPresenter dialogPresenter, IIdleLogoutService idleLogoutService = null)
            : base(localSettings)
        {
            this.states = states;
            this.dialogPresenter = dialogPresenter;
            this.idleLogoutService = idleLogoutService;
            // StartingIndex is supplied by the base class, so the first image shown depends on it
            // rather than on zero.
            CurrentImageIndex.Value = StartingIndex;
        }

        protected override void DoClose()
        {
            // Undoes the SetActive(false) in OnViewShown so idle logout resumes after the dialog
            // goes away.
            idleLogoutService?.SetActive(true);
            base.DoClose();
        }

        public override async Task OnViewShown()
        {
            idleLogoutService?.SetActive(false);
            await base.OnViewShown();
            // The state checks and subscriptions run on a thread-pool thread, not on the thread
            // that showed the view.
            await Task.Run(() =>
            {
                // The dialog may have already been canceled
                if (currentConsoleService.Console?.LatestBasicInfo?.CurrentState is ConsoleState state && !states.Contains(state))
                {
                    ConsoleStateCleared();
                    return;
                }

                // ChangedToState(states) is false for any state outside the set; Take(1) closes
                // the dialog on the first such change only. If there is no console, the
                // subscription stays null.
                this.consoleStateExitedSub = currentConsoleService.Console?.WhenStateChanged
                    .Where(x => !x.ChangedToState(states))
                    .Take(1)
                    .Subscribe(x => ConsoleStateCleared());
                    
                if (deviceInfo?.IsBuiltIn ?? false)
                {
                    SetupCountdown();
                    CountdownVisible.Value = true;
                    // Brightness control is optional; when nothing is registered, dimming and
                    // restoring do nothing.
                    Mvx.TryResolve(out screenBrightness);
                }
                if (currentConsoleService?.IsBuiltinClub ?? false)
                {
                    SetupLogoutTimer();
                }
            });
        }

        protected override void NextPosition()
        {
            // Cycles through NumPositions positions: with 5, index 4 becomes 5 and wraps to 0.
            int i = CurrentPositionIndex.Value;
            i++;
            if (i == NumPositions)
            {
                i = 0;
            }
            CurrentPositionIndex.Value = i;
        }

        protected override void NextImage()
        {
            // Same wrap as NextPosition, using NumImages from the base class.
            int i = CurrentImageIndex.Value;
            i++;
            if (i == NumImages)
            {
                i = 0;
            }
            CurrentImageIndex.Value = i;
        }

        protected virtual void ConsoleStateCleared()
        {
            // Restores full brightness in case the countdown dimmed the screen to 0.1.
            screenBrightness?.SetBrightness(1f);
            // Subscriptions are disposed before closing so no timer or state callback fires on a
            // closed dialog.
            Cleanup();
            DoClose();
        }

        protected override void Cleanup()
        {
            base.Cleanup();
            consoleStateExitedSub?.Dispose();
            consoleStateExitedSub = null;
            countdownSub?.Dispose();
            countdownSub = null;
            logoutTimerSub?.Dispose();
            logoutTimerSub = null;
        }

        private void SetupCountdown()
        {
            // The Where filter stops decrementing at zero, but the interval keeps ticking until
            // Cleanup disposes it. Starting at 300, the 300th tick reaches 0, hides the countdown
            // and dims the screen.
            countdownSub = Observable.Interval(TimeSpan.FromSeconds(1), intervalScheduler).Where(x => SecondsRemaining.Value > 0).Subscribe(x =>
            {
                SecondsRemaining.Value--;
                if (SecondsRemaining.Value <= 0)
                {
                    CountdownVisible.Value = false;
                    screenBrightness?.SetBrightness(0.1f);
                }
            });
        }

        protected virtual void SetupLogoutTimer()
        {
            // Interval followed by Take(1) acts as a one-shot timer that fires once after five
            // minutes.
            logoutTimerSub = Observable.Interval(ClubDialogLogoutTimeout, intervalScheduler)
                .Take(1)
                .SubscribeWithErrorLogging(_ =>
                {
                    base.InvokeOnMainThread(() =>
                    {
                        // A logout is skipped when the main view model is an InWorkoutViewModel,
                        // so an active workout is not interrupted.
                        if (!(dialogPresenter.CurrentMainViewModel is InWorkoutViewModel))
                        {
                            // The logout runs off the main thread and is not awaited by the timer
                            // callback.
                            Task.Run(async () => await DoLogOut().ConfigureAwait(false));
                        }
                    });
                });
        }
    }
}
