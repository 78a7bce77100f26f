/*
 * Backs the lock-PIN settings screen, where the user can turn the PIN off, reveal its four digits
 * or start a PIN change. Each protected action first checks that no password dialog is already
 * open, then awaits PromptForPassword. That method opens a password dialog and returns a task that
 * the dialog's validate, cancel or forgot-password callbacks settle. Validation accepts the stored
 * PIN directly in PIN mode; otherwise it signs the current user in again over the network behind a
 * progress dialog. Navigation data passed to Init can make the PIN show once, without a prompt,
 * after the view appears.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.ArbitraryData;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.LockPin;
using Wolf.Core.Source.Services.Culture;
using Wolf.Core.Source.ViewModels.Dialogs;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Prelogin.Login;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Analytics;
using fenreVio.Api;
using fenreVio.Logger;
using Shire.Core.ShireMvx;
using Shire.Core.Services.Login;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Plugin.DeviceInfo;
using Shire.Core.Util;
using Plugin.Connectivity.Abstractions;

namespace Wolf.Core.ViewModels.Settings.LockPinSettings
{
    [DependsOn(nameof(DoLockPinToggle))]
    [DependsOn(nameof(DoShowLockPin))]
    [DependsOn(nameof(DoChangeLockPin))]
    public class LockPinSettingsViewModel : BaseEquipmentSettingsViewModel
    {
        readonly IFenrevioLoginService fenrevioLogin;
        readonly ILockPinService lockPinService;

        /// <summary>
        /// Set by Init from navigation data. When true, the next ShowLockPin reveals the PIN
        /// without a password prompt, and that call clears it so later reveals prompt again.
        /// </summary>
        bool automaticShowLockPin;

        #region Dependent Observables, Properties and Commands
        public ICommand DoLockPinToggle { get; }

        public ICommand DoShowLockPin { get; }

        public ICommand DoChangeLockPin { get; }

        #endregion

        #region Public Observables, Properties and Commands

        public readonly INC<string> LockPinText = new NC<string>(AppStrings.settings_lock_pin);

        public readonly INC<string> LockPinDescription = new NC<string>(AppStrings.settings_lock_pin_description);

        /// <summary>
        /// Starts true; in this class only ToggleLockPin changes it, and only by flipping it to
        /// false.
        /// </summary>
        public readonly BooleanCycle LockPinEnabled = new BooleanCycle(true);

        public readonly INC<string> LockPinShow = new NC<string>(AppStrings.settings_lock_pin_show);

        public readonly INC<string> LockPinChange = new NC<string>(AppStrings.settings_lock_pin_change);

        /// <summary>
        /// Starts false; ShowHideLockPinNumbers flips it together with the show/hide button text.
        /// </summary>
        public readonly BooleanCycle LockPinVisible = new BooleanCycle(false);

        /// <summary>
        /// Each of these holds one digit, filled by GetPinNumbers only when the stored PIN has
        /// exactly four characters.
        /// </summary>
        public readonly INC<string> PinNumber1 = new NC<string>();

        public readonly INC<string> PinNumber2 = new NC<string>();

        public readonly INC<string> PinNumber3 = new NC<string>();

        public readonly INC<string> PinNumber4 = new NC<string>();

        #endregion

        #region Constructor

        public LockPinSettingsViewModel(ILocalSettings localSettings, ISettingsRouter settingsRouter, fenreVio.Api.IFenrevioApiService fenrevioApi, IFenrevioLoginService fenrevioLogin, ITelevisionTunerService televisionTunerService, IWolfAnalytics wolfAnalytics, ISetUnitsService setUnitsService, ILockPinService lockPinService) : base(localSettings, settingsRouter, fenrevioApi, televisionTunerService, wolfAnalytics, setUnitsService)
        {
            this.lockPinService = lockPinService;
            this.fenrevioLogin = fenrevioLogin;

            #region command bindings

            DoLockPinToggle = new MvxAsyncCommand(ToggleLockPin);
            DoShowLockPin = new MvxAsyncCommand(ShowLockPin);
            DoChangeLockPin = new MvxAsyncCommand(ChangeLockPin);
            #endregion
        }

        #endregion

        #region Overrides

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            RegisterForStartButton();
        }

        public override void OnAfterViewShown()
        {
            base.OnAfterViewShown();
            // ShowLockPin is started without being awaited, so this callback returns before any
            // prompt or reveal completes.
            if (automaticShowLockPin)
            {
                ShowLockPin().ConfigureAwait(false);
            }
        }
        #endregion

        public void Init(LockPinSettingsArbitraryData nav)
        {
            // A null navigation object or a null flag both leave automatic reveal off.
            automaticShowLockPin = nav?.AutomaticShowLockPin ?? false;
        }

        protected override void DoClose()
        {
            base.DoClose();

            // Goes to the dashboard first, then opens SettingsViewModel on top of it.
            NavigateToDashboardViewModel();
            ShowViewModel<SettingsViewModel>();
        }

        #region Private Methods
        private async Task ToggleLockPin()
        {
            // While the PIN is off, the toggle opens the PIN dialog instead, and this method
            // leaves LockPinEnabled unchanged.
            if (!LockPinEnabled.Value)
            {
                var lockPinDialogArbitraryData = new LockPinDialogArbitraryData
                {
                    FromViewModel = typeof(LockPinSettingsViewModel),
                };

                ShowDialogViewModel<Wolf.Core.ViewModels.Dialogs.LockPinDialogViewModel>(lockPinDialogArbitraryData);
                return;
            }

            // Keeps a second password dialog from stacking on one already shown.
            if (!CanOpenPromptForPassword())
            {
                return;
            }

            var pinSuccess = await PromptForPassword(true);

            if (!pinSuccess)
            {
                return;
            }

            // Turning the PIN off saves an empty string as the PIN. LockPinEnabled is true on this
            // path, so the flip always sets it to false.
            lockPinService.SaveLockPinNumber(string.Empty);
            LockPinEnabled.Value = !LockPinEnabled.Value;
        }

        private async Task ShowLockPin()
        {
            // A visible PIN is hidden again without any prompt.
            if (LockPinVisible.Value)
            {
                ShowHideLockPinNumbers();
                return;
            }

            //If Auto Show Lock Pin and Task[LockPinSettings] was navigated from LockPinDialogViewModel...
            if (automaticShowLockPin)
            {
                // Cleared before the reveal, so only the first show after an automatic navigation
                // skips the password.
                automaticShowLockPin = false;
                GetPinNumbers();
                ShowHideLockPinNumbers();
                return;
            }

            if (!CanOpenPromptForPassword())
            {
                return;
            }

            // False means the account password is required; a typed PIN is never compared on this
            // path.
            var success = await PromptForPassword(false);

            if (!success)
            {
                return;
            }

            GetPinNumbers();
            ShowHideLockPinNumbers();
        }

        private async Task ChangeLockPin()
        {
            // A PIN can only be changed while it is enabled; otherwise the command does nothing.
            if (!LockPinEnabled.Value)
            {
                return;
            }

            if (!CanOpenPromptForPassword())
            {
                return;
            }

            var pinSuccess = await PromptForPassword(true);

            if (!pinSuccess)
            {
                return;
            }

            var lockPinDialogArbitraryData = new LockPinDialogArbitraryData
            {
                ChangingLockPin = true,
                FromViewModel = typeof(LockPinSettingsViewModel),
            };

            ShowDialogViewModel<Wolf.Core.ViewModels.Dialogs.LockPinDialogViewModel>(lockPinDialogArbitraryData);
        }

        private void GetPinNumbers()
        {
            var pinNumber = lockPinService.GetLockPinNumber().ToCharArray();

            // A stored PIN of any other length, including an empty one after disabling, leaves the
            // four digit fields holding their previous values.
            if (pinNumber.Length != 4)
            {
                return;
            }

            PinNumber1.Value = pinNumber[0].ToString();
            PinNumber2.Value = pinNumber[1].ToString();
            PinNumber3.Value = pinNumber[2].ToString();
            PinNumber4.Value = pinNumber[3].ToString();
        }

        private void ShowHideLockPinNumbers()
        {
            LockPinVisible.Value = !LockPinVisible.Value;
            // The button label follows the new state: the hide label while the PIN is visible, the
            // show label while it is hidden.
            LockPinShow.Value = LockPinVisible.Value ? AppStrings.settings_lock_pin_hide : AppStrings.settings_lock_pin_show;
        }

        private Task<bool> PromptForPassword(bool validatePinNumber)
        {
            // RunContinuationsAsynchronously keeps the awaiting command's continuation from
            // running inline inside the dialog callback that settles the task.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // PIN mode uses the PIN titles, hints and wrong-entry text; account-password mode
            // passes null for the wrong-entry text.
            ShowDialogViewModel<InputPasswordDialogViewModel>(new InputPasswordDialogInitializationData(
                validatePinNumber ? AppStrings.input_password_dialog_title_account_pin_password : AppStrings.input_password_dialog_title_account_password,
                validatePinNumber ? AppStrings.input_password_dialog_input_pin_password_hint : AppStrings.input_password_dialog_input_password_hint,
                AppStrings.submit,
                null,
                null,
                validatePinNumber ? AppStrings.input_password_dialog_enter_valid_pin_password : AppStrings.input_password_dialog_enter_valid_password,
                validatePinNumber ? AppStrings.input_password_dialog_enter_error_pin_password : null,
                async (password) => await DoValidatePasswords(validatePinNumber, password, tcs),
                cancelAction: () =>
                {
                    // Cancelling settles the prompt as failed; TrySetResult does nothing if
                    // validation already settled it.
                    tcs.TrySetResult(false);
                },
                forgotPasswordActionAction: () =>
                {
                    // Choosing forgot password opens that dialog and ends the prompt as failed.
                    DoForgotPassword(tcs);
                },
                tcs));

            return tcs.Task;
        }

        private async Task<bool> DoSignIn(string password)
        {
            var observable = new NonGenericSubject();
            // The dialog waits its turn behind the password dialog, so it may be shown after the
            // signal; the signal is replayed to it.
            var signal = observable.ReactiveSubject.Replay(1).AutoConnect(0);

            // The progress dialog is shown only when both a main-thread dispatcher and a dialog
            // presenter resolve; sign-in goes ahead either way.
            if (Mvx.TryResolve(out IMvxMainThreadDispatcher mainThreadDispatcher)
                && Mvx.TryResolve(out IDialogPresenter dialogPresenter))
            {
                mainThreadDispatcher.RequestMainThreadAction(() =>
                {
                    ShowProgressDialog(null, signal).ConfigureAwait(false);
                });
            }

            wifiService?.RefreshConnectivityState();

            LoginResult loginResult;

            // A null connectivity object also counts as offline, because null is not equal to
            // true, so the result is NetworkError with no network call.
            if (connectivity?.IsConnected != true)
            {
                loginResult = LoginResult.NetworkError;
            }
            else
            {
                try
                {
                    // Authenticates the current user's username with the typed password and throws
                    // TimeoutException once LoginFenrevioViewModel.LoginTimeout passes.
                    loginResult = await fenrevioLogin.Authenticate(fenrevioApi.CurrentlyAuthenticatedUser.Username, password).TimeoutAfter(LoginFenrevioViewModel.LoginTimeout).ConfigureAwait(false);
                }
                catch (TimeoutException e)
                {
                    Log.Error("Api", "Authentication Timed Out", e);
                    loginResult = LoginResult.Timeout;
                }
                catch (Exception e)
                {
                    Log.Error("Api", "General Exception Occured", e);
                    loginResult = LoginResult.OtherError;
                }
            }

            // Every path reaches this line, since all exceptions are caught above, so the progress
            // dialog is dismissed whatever the result.
            observable.OnNext(); //Just dismiss progress dialog

            // Network, timeout and other errors all return false, the same as a wrong password.
            return loginResult == LoginResult.Success;
        }

        private void DoForgotPassword(TaskCompletionSource<bool> tcs)
        {
            ShowDialogViewModel<ForgotPasswordDialogViewModel>();
            tcs.TrySetResult(false);
        }

        private bool LockPinMatch(string lockPinNumber)
        {
            // Null input, or input of any length other than four, fails before the stored PIN is
            // read.
            return lockPinNumber?.Length == 4 && lockPinNumber == lockPinService.GetLockPinNumber();
        }

        private async Task<bool> DoValidatePasswords(bool validatePinNumber, string password, TaskCompletionSource<bool> tcs)
        {
            // In PIN mode a matching PIN succeeds locally with no network call; any other input,
            // in either mode, is tried as the account password.
            if (validatePinNumber && LockPinMatch(password))
            {
                tcs.TrySetResult(true);

                return true;
            }

            var success = await DoSignIn(password);

            // A refused password leaves the dialog open with its error, so only a success settles
            // the prompt (its cancel settles it false); the right password after a wrong one opens.
            if (success)
            {
                tcs.TrySetResult(true);
            }

            return success;
        }

        private bool CanOpenPromptForPassword()
        {
            // Returns true when no dialog presenter resolves, and false only when a presenter
            // reports an InputPasswordDialogViewModel already shown.
            return !(Mvx.TryResolve(out IDialogPresenter dialogPresenter) && dialogPresenter.IsDialogShown<InputPasswordDialogViewModel>());
        }
        #endregion
    }
}
