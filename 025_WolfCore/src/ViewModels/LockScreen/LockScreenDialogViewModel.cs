/*
 * Drives a four-digit PIN lock screen shown over a rotating screen-saver background. Digit presses
 * fill a fixed array; once all four slots are filled, the entry is compared with the stored lock
 * PIN. On a match the screen is unlocked and the next view is chosen from the workout state, the
 * no-Wi-Fi flag, a boolean passed through ArbitraryData and whether account selection is
 * available. Console observables feed a pause-timeout countdown and also unlock and close the
 * dialog when the console changes to Running. The subscriptions made in the constructor are
 * released in Dispose.
 */
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.ShireMvx;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.Services;
using Wolf.Core.Services.LockPin;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.ViewModels.Dashboard.NoWifi;
using Wolf.Core.ViewModels.Prelogin.Login;
using Wolf.Core.ViewModels.Settings.AccountSelection;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using fenreVio.Api;
using Pelrenia.Core.Util;
using Shire.Core.FitPro.Console;
using Shire.Core.Extensions;

namespace Wolf.Core.ViewModels.LockScreen
{
    public class LockScreenDialogViewModel : BaseSwappingBackgroundViewModel
    {
        // variables
        int pinNumberIndex;
        /// <summary>
        /// Each slot holds one pressed digit string or null, and null adds nothing when the slots
        /// are concatenated. With one-character digits, LockPinNumber reaches length 4 only once
        /// every slot is filled.
        /// </summary>
        string[] pinNumberArray = new string[4];
        /// <summary>
        /// Set only when ArbitraryData is a bool. Outside a workout, it makes DoDismiss close and
        /// go to the dashboard instead of account selection.
        /// </summary>
        bool forceLoggedInUserToDashboard;
        readonly IDisposable consoleStateSub;

        // services
        readonly IFenrevioApiService api;
        readonly ILockPinService lockPinService;
        readonly ILockScreenHandler lockScreenHandler;
        IDisposable updatePauseTimeRemainingSub;
        IDisposable updateStateChangedSub;

        // private properties
        string LockPinNumber => string.Concat(pinNumberArray).Trim();
        /// <summary>
        /// Pressing 1, 2 and 3 gives "123", whose length is 3, so DoCheckPinNumberMatch returns
        /// early. The fourth press gives "1234" and the comparison proceeds.
        /// </summary>
        bool CanCheckPinNumberMatch => LockPinNumber.Length == 4;

        // overrides
        protected override int SecondsBetweenPositionMoves => 60; // how many seconds between moving the video around
        protected override int SecondsBetweenImageChanges => 120; // how many seconds between changing output image
        protected override int NumPositions => 5;
        protected override int NumImages => 5; // the screen saver's images, as the safety-key screen's
        public override bool ShouldInterceptConsoleStartButton => true;

        // uxbindings
        [DependsOn(nameof(PauseTimeoutSecondsRemaining))]
        public string PauseTimeoutRemainingText => fenreVio.Formatters.ValueFormatters.SecondsFormatter.Format(Math.Max(PauseTimeoutSecondsRemaining.Value, 0), 0);
        /// <summary>
        /// A null console service counts as not in a workout. The countdown must also be at least
        /// one second, so a value of 0 after leaving Paused hides it.
        /// </summary>
        [DependsOn(nameof(PauseTimeoutSecondsRemaining))]
        public bool PauseTimeoutVisible => (currentConsoleService?.IsInWorkout ?? false) && PauseTimeoutSecondsRemaining.Value >= 1;

        // uxcommands
        public IMvxCommand ClickNumber { get; }
        public IMvxCommand ClickDelete { get; }
        public IMvxCommand ForgotLockPin { get; }

        // properties
        public readonly INC<int> PauseTimeoutSecondsRemaining = new NC<int>();
        public readonly INC<int> CurrentImageIndex = new NC<int>();
        public readonly INC<int> CurrentPositionIndex = new NC<int>(0);
        public readonly INC<bool> PinNumber1Entered = new NC<bool>();
        public readonly INC<bool> PinNumber2Entered = new NC<bool>();
        public readonly INC<bool> PinNumber3Entered = new NC<bool>();
        public readonly INC<bool> PinNumber4Entered = new NC<bool>();
        public readonly INC<bool> LockPinDoesntMatch = new NC<bool>();
        public override object ArbitraryData
        {
            get => base.ArbitraryData;
            set
            {
                base.ArbitraryData = value;
                // Refreshes forceLoggedInUserToDashboard on every set. A value that isn't a bool
                // leaves the previous flag unchanged.
                UpdateFromArbitraryData();
            }
        }

        //--------------------------------------------
        // constructors
        //--------------------------------------------

        public LockScreenDialogViewModel(
            ILocalSettings localSettings, 
            IFenrevioApiService api, 
            ILockPinService lockPinService,
            ILockScreenHandler lockScreenHandler) : base(localSettings)
        {
            this.api = api;
            this.lockPinService = lockPinService;
            this.lockScreenHandler = lockScreenHandler;
            CurrentImageIndex.Value = StartingIndex;
            ClickNumber = new MvxAsyncCommand<string>(DoPressNumber);
            ClickDelete = new MvxCommand(DoPressDelete);
            ForgotLockPin = new MvxAsyncCommand(DoForgotLockPin);
            // Seeds the countdown from the console's current value, or 0 when there is no console
            // service or console. Later values arrive through the subscription below.
            PauseTimeoutSecondsRemaining.Value = currentConsoleService?.Console?.PauseTimeoutSecondsRemaining ?? 0;
            updatePauseTimeRemainingSub?.Dispose();
            updatePauseTimeRemainingSub = currentConsoleService?.Console?.WhenPausedTimeRemainingChanged.SubscribeWithErrorLogging(UpdatePauseTimeRemaining);
            updateStateChangedSub?.Dispose();
            // Only transitions out of Paused reach UpdateStateChanged, which zeroes the countdown
            // so PauseTimeoutVisible becomes false.
            updateStateChangedSub = currentConsoleService?.Console?.WhenStateChanged
                                    .Where(x => x.ChangedFromState(ConsoleState.Paused))
                                    .SubscribeWithErrorLogging(UpdateStateChanged);
            // Every state change is observed here, but ConsoleStateChanged acts only on a change
            // to Running.
            consoleStateSub = currentConsoleService?.Console?.WhenStateChanged
                                                       .Subscribe(ConsoleStateChanged);
            RegisterChangeHandlers();
        }

        public override void Dispose()
        {
            // Base cleanup runs first, then each console subscription is disposed. The two
            // reassignable fields are set to null after disposal.
            base.Dispose();
            updatePauseTimeRemainingSub?.Dispose();
            updatePauseTimeRemainingSub = null;
            updateStateChangedSub?.Dispose();
            updateStateChangedSub = null;
            consoleStateSub?.Dispose();
        }

        //--------------------------------------------
        // auto swappng
        //--------------------------------------------

        protected override void NextPosition()
        {
            int index = CurrentPositionIndex.Value;
            index++;
            // Wraps around: with NumPositions of 5, index 4 advances to 5, which equals
            // NumPositions, so it resets to 0 and the cycle 0 to 4 repeats.
            if (index == NumPositions)
            {
                index = 0;
            }
            CurrentPositionIndex.Value = index;
        }

        protected override void NextImage()
        {
            int index = CurrentImageIndex.Value;
            index++;
            // Same wrap as positions: with NumImages of 5, index 4 becomes 0.
            if (index == NumImages)
            {
                index = 0;
            }
            CurrentImageIndex.Value = index;
        }

        //--------------------------------------------
        // helpers
        //--------------------------------------------

        void ConsoleStateChanged(StateChange state)
        {
            if (state.ChangedToState(ConsoleState.Running))
            {
                // When the console starts running, this passes true to UnlockScreen where
                // DoDismiss passes the in-workout flag. It closes the dialog without waiting for
                // the returned task.
                lockScreenHandler.UnlockScreen(true).ConfigureAwait(false);
                DoClose();
            }
        }

        void UpdatePinNumberProperties()
        {
            // Each flag drives one entered-digit indicator, and a null or whitespace slot counts
            // as empty.
            PinNumber1Entered.Value = !string.IsNullOrWhiteSpace(pinNumberArray[0]);
            PinNumber2Entered.Value = !string.IsNullOrWhiteSpace(pinNumberArray[1]);
            PinNumber3Entered.Value = !string.IsNullOrWhiteSpace(pinNumberArray[2]);
            PinNumber4Entered.Value = !string.IsNullOrWhiteSpace(pinNumberArray[3]);
        }

        void ClearPinNumberProperties()
        {
            pinNumberIndex = 0;
            // Clearing sets every slot to null and resets the index, so the next press writes slot
            // 0.
            Array.Clear(pinNumberArray, 0, pinNumberArray.Length);
            UpdatePinNumberProperties();
        }

        //--------------------------------------------
        // commands
        //--------------------------------------------

        async Task DoPressNumber(string number)
        {
            // After four digits the index is 4, which is greater than 3, so further presses are
            // ignored until a delete or a failed check frees a slot.
            if (pinNumberIndex > pinNumberArray.Length - 1)
            {
                return;
            }
            pinNumberArray[pinNumberIndex] = number;
            UpdatePinNumberProperties();
            pinNumberIndex++;
            // A new press hides any earlier mismatch message.
            LockPinDoesntMatch.Value = false;
            await DoCheckPinNumberMatch().ConfigureAwait(false);
        }

        void DoPressDelete()
        {
            if (pinNumberIndex == 0)
            {
                return;
            }
            // Removes the most recent digit: with an index of 2, slot 1 is cleared and the index
            // becomes 1.
            Array.Clear(pinNumberArray, pinNumberIndex - 1, 1);
            UpdatePinNumberProperties();
            pinNumberIndex--;
            LockPinDoesntMatch.Value = false;
        }

        async Task DoCheckPinNumberMatch()
        {
            if (!CanCheckPinNumberMatch)
            {
                return;
            }
            // The fourth indicator has already been set by the time of this 300 ms wait, before
            // the comparison runs.
            await Task.Delay(300);
            if (!PinNumberConfirmationMatch())
            {
                // On a mismatch the error flag is raised and all slots are cleared, so entry
                // restarts from the first digit.
                LockPinDoesntMatchState();
                return;
            }
            // Without Wi-Fi, this unlocks, closes and opens the no-Wi-Fi dashboard instead of the
            // DoDismiss routing.
            if (NoWifi)
            {
                await lockScreenHandler.UnlockScreen(currentConsoleService?.IsInWorkout ?? false).ConfigureAwait(false);
                DoClose();
                ShowViewModel<EmbeddedNoWifiDashboardViewModel>();
                return;
            }
            await DoDismiss().ConfigureAwait(false);
        }

        async Task DoForgotLockPin()
        {
            // Without Wi-Fi, this unlocks, asks the handler to lock again once the process
            // finishes, closes and shows the no-Wi-Fi view.
            if (NoWifi)
            {
                await lockScreenHandler.UnlockScreen(currentConsoleService?.IsInWorkout ?? false).ConfigureAwait(false);
                lockScreenHandler.LockWhenFinishProcess = true;
                DoClose();
                ShowViewModel<MobileNoWifiViewModel>();
                return;
            }
            // With no logged-in user, this unlocks and opens login with the forgot-password child
            // view. Otherwise it shows password verification and leaves the screen locked.
            if (!api.HasLoggedInUser)
            {
                await lockScreenHandler.UnlockScreen(currentConsoleService?.IsInWorkout ?? false).ConfigureAwait(false);
                ShowLoginViewModel(null, ShireViewParams.ChildView<ForgotPasswordViewModel>(), true);
                return;
            }
            ShowViewModel<AccountSelectionVerifyPasswordViewModel>();
        }

        bool PinNumberConfirmationMatch()
        {
            string lockPin = lockPinService.GetLockPinNumber();
            // A null or empty stored PIN never matches, so digits alone cannot unlock when no PIN
            // is stored.
            return CanCheckPinNumberMatch && !string.IsNullOrEmpty(lockPin) && lockPin == LockPinNumber;
        }

        void LockPinDoesntMatchState()
        {
            LockPinDoesntMatch.Value = true;
            ClearPinNumberProperties();
        }

        async Task DoDismiss()
        {
            // The workout state is read once and used both for the unlock call and for choosing
            // the branch below.
            bool isInWorkout = currentConsoleService?.IsInWorkout ?? false;
            await lockScreenHandler.UnlockScreen(isInWorkout).ConfigureAwait(false);

            // special case #0, continue current console workout
            if (isInWorkout)
            {
                DoClose();
                return;
            }

            // special case #1, reset "after startup" state
            if (forceLoggedInUserToDashboard)
            {
                DoClose();
                NavigateToDashboardViewModel(null, true);
                return;
            }
            // special case #2, set intented destination to Account Selection
            if (IsAccountSelectionAvailable &&
                !(MvvmCross.Platform.Mvx.Resolve<IDialogPresenter>().CurrentMainViewModel is AccountSelectionViewModel))
            {
                lockScreenHandler.NavigateFrom = typeof(AccountSelectionViewModel);
                NavigateToAccountSelectionViewModel();
                return;
            }
            // regular case, set content page back to dashboard
            DoClose();
            NavigateToDashboardViewModel(null, true);
        }

        /// <summary>
        /// Several people can use a built-in (not club) console, each picking their account.
        /// </summary>
        bool IsAccountSelectionAvailable => (deviceInfo?.IsBuiltIn ?? false) && !(currentConsoleService?.IsBuiltinClub ?? false) && api.HasLoggedInUser;

        /// <summary>
        /// ClearStackToRequested makes account selection the only view on the navigation stack.
        /// </summary>
        void NavigateToAccountSelectionViewModel() => ShowViewModel<AccountSelectionViewModel>(null, ShireViewParams.ClearStackToRequested());

        // local
        void UpdatePauseTimeRemaining(int remaining)
        {
            PauseTimeoutSecondsRemaining.Value = remaining;
        }

        void UpdateStateChanged(StateChange change)
        {
            // The change argument is ignored, and any transition out of Paused zeroes the
            // countdown.
            UpdatePauseTimeRemaining(0);
        }

        void UpdateFromArbitraryData()
        {
            // Only a boolean payload is used; any other type, including null, is ignored.
            if (ArbitraryData is bool forceDashboard)
            {
                forceLoggedInUserToDashboard = forceDashboard;
            }
        }
    }
}
