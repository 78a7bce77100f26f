/*
 * Runs a two-step password change dialog. In step one, where HideSecondField is true, the first
 * field takes the old password; Confirm saves it and reshapes the dialog so the first two fields
 * take the new password and its repeat. Confirm in step two checks that the two match and have at
 * least 8 characters, fetches the current user and calls ChangePassword with the old and new
 * values. Every outcome of step two closes this dialog and, one second later, opens a
 * SimpleConfirmationDialogViewModel reporting success or the error. Cancel in step two returns to
 * step one; in step one it closes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;

using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;

using Shire.Core.ShireMvx;

using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class PasswordUpdateDialogViewModel : BaseViewModel
    {
        bool cancellableOperation;
        readonly IFenrevioApiService fenrevioApi;
        /// <summary>
        /// Keeps the step-one value after FirstFieldInput is cleared for step two.
        /// </summary>
        string oldPasswordInput;
        string newPasswordInput;

        CancellationTokenSource cancellationTokenSource;
        Func<CancellationToken, Task<object>> onConfirmFunc;
        SimpleConfirmation.OnConfirmActionTiming onConfirmActionTiming;
        Action onClose;

        public readonly INC<bool> ViewModelInitialized = new NC<bool>();

        public readonly BooleanCycle ActivityIndicatorVisible = new BooleanCycle(false);

        public readonly INC<string> CancelButtonText = new NC<string>();
        public readonly INC<string> ConfirmButtonText = new NC<string>();

        public readonly INC<string> FirstLabelText = new NC<string>();
        public readonly INC<string> SecondLabelText = new NC<string>();

        public readonly INC<bool> FirstFieldSecure = new NC<bool>(true);
        public readonly INC<bool> SecondFieldSecure = new NC<bool>(true);
        public readonly INC<bool> ConfirmButtonEnabled = new NC<bool>();
        //first - old password input
        public readonly INC<string> FirstFieldInput = new NC<string>();
        public readonly INC<string> SecondFieldInput = new NC<string>();
        // the dialog's third field (a confirmation under its own label); the two steps above take the new password
        // and its confirmation in the first two fields
        public readonly INC<string> ThirdLabelText = new NC<string>();
        public readonly INC<string> ThirdFieldInput = new NC<string>();

        /// <summary>
        /// Acts as the step flag: true is step one, false is step two, and DoConfirm,
        /// DoCancelOrGoBack and DoEnableOrDisableConfirmButton branch on it.
        /// </summary>
        public readonly INC<bool> HideSecondField = new NC<bool>(true);

        public readonly INC<string> TitleText = new NC<string>();
        public ICommand CancelOrGoBack
        {
            get { return new MvxCommand(DoCancelOrGoBack); }
        }

        public ICommand EnableOrDisableConfirmButton
        {
            get { return new MvxCommand(DoEnableOrDisableConfirmButton); }
        }

        public ICommand Confirm
        {
            get { return new MvxAsyncCommand(DoConfirm); }
        }
        public ICommand FirstFieldSecureToggle
        {
            get { return new MvxCommand(DoToggleFirstFieldSecure); }
        }

        public ICommand SecondFieldSecureToggle
        {
            get { return new MvxCommand(DoToggleSecondFieldSecure); }
        }
        /// <summary>
        /// ShowNewDialog sets these just before closing, so after the outcome exactly one of them
        /// is true and they can still be read once the dialog is gone.
        /// </summary>
        public bool Success;
        public bool Error;
        public PasswordUpdateDialogViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi) : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
        }

        public override Task OnViewShown()
        {

            // Runs on every show, resetting the step-one texts and clearing the first field before
            // ViewModelInitialized is raised.
            InitializeDialog();
            ViewModelInitialized.Value = true;
            return base.OnViewShown();
        }

        private void InitializeDialog()
        {
            TitleText.Value = AppStrings.settings_myprofile_password_dialog_maintext;
            FirstLabelText.Value = AppStrings.settings_myprofile_reset_password_dialog_subtext;
            FirstFieldInput.Value = string.Empty;
            ConfirmButtonText.Value = AppStrings.next_button;

            // Confirm stays disabled until DoEnableOrDisableConfirmButton sees input.
            ConfirmButtonEnabled.Value = false;
            CancelButtonText.Value = AppStrings.settings_dialog_cancel;
        }

        /// <summary>
        /// The same button means Next in step one and Save in step two; HideSecondField decides
        /// which.
        /// </summary>
        async Task DoConfirm()
        {
            if (HideSecondField.Value)
            {
                // Captured before FirstFieldInput is cleared below, because the first field is
                // reused for the new password.
                oldPasswordInput = FirstFieldInput.Value;

                FirstLabelText.Value = AppStrings.settings_myprofile_password_dialog_subtext;
                FirstFieldInput.Value = string.Empty;
                SecondLabelText.Value = AppStrings.settings_myprofile_password_dialog_placeholder;
                SecondFieldInput.Value = string.Empty;

                ConfirmButtonText.Value = AppStrings.settings_dialog_Save;
                ConfirmButtonEnabled.Value = false;
                CancelButtonText.Value = AppStrings.back_button;

                // Flipping the flag last moves the Confirm, Cancel and enable logic to step two.
                HideSecondField.Value = false;
            }
            else
            {
                ActivityIndicatorVisible.Value = true;

                // In step two the first field holds the new password and the second its repeat,
                // which CheckIfInputTextsEqual compares.
                newPasswordInput = FirstFieldInput.Value;

                await CheckIfInputTextsEqual();
            }
        }


        /// <summary>
        /// Sets Success and Error, closes this dialog, waits one second, then opens a result dialog
        /// titled success or error with only an upper-cased Close button, no cancel text and no
        /// callbacks.
        /// </summary>
        async Task ShowNewDialog(string message, bool isSuccess = false)
        {

            Success = isSuccess;
            Error = !isSuccess;

            DoClose();
            await Task.Delay(1000);

                var data = new ConfirmationInitializationData(
                title: isSuccess ? AppStrings.success : AppStrings.error,
                message: message,
                onConfirm: null,
                cancellableOperation: false,
                onFinished: null,
                cancelButtonText: string.Empty,
				confirmButtonText: AppStrings.close.ToUpper(),
                timing: OnConfirmActionTiming.AfterClose,
                onClose: null
            );

            Mvx.Resolve<IDialogPresenter>().ShowDialog<SimpleConfirmationDialogViewModel>(null, true, data);
            return;
        }
        /// <summary>
        /// In step two this goes back to step one instead of closing, which discards the
        /// new-password step but keeps oldPasswordInput until the next Confirm overwrites it.
        /// </summary>
        void DoCancelOrGoBack()
        {
            if (!HideSecondField.Value)
            {
                HideSecondField.Value = true;
                // InitializeDialog restores the step-one title, label and Next button, clears the
                // first field and disables Confirm again.
                InitializeDialog();
            }
            else
            {
                DoClose();
            }
        }

        protected override void DoClose()
        {
            // Runs before base.DoClose, so the callback sees the dialog still open.
            onClose?.Invoke();

            base.DoClose();
        }


        void DoToggleFirstFieldSecure()
        {
            FirstFieldSecure.Value = !FirstFieldSecure.Value;
        }


        void DoToggleSecondFieldSecure()
        {
            SecondFieldSecure.Value = !SecondFieldSecure.Value;
        }
        /// <summary>
        /// Step one needs only a first field that is not empty; step two needs both fields at 8
        /// characters or more.
        /// </summary>
        void DoEnableOrDisableConfirmButton()
        {
            if (HideSecondField.Value)
            {
                //Next press
                ConfirmButtonEnabled.Value = FirstFieldInput.Value != string.Empty;
            }
            else
            {
                //Final Save Press
                ConfirmButtonEnabled.Value = FirstFieldInput?.Value?.Length >= 8 && SecondFieldInput?.Value?.Length >= 8;
            }
        }
        /// <summary>
        /// string.Equals is ordinal and case-sensitive, so "Secret123" and "secret123" count as a
        /// mismatch. Matching values shorter than 8 characters get the too-short message; only
        /// matching values of 8 or more reach the server.
        /// </summary>
        async Task CheckIfInputTextsEqual()
        {
            if (string.Equals(FirstFieldInput.Value, SecondFieldInput.Value))
            {

                if (FirstFieldInput.Value.Length >= 8)
                {
                    await UpdateUserPassword();
                }
                else
                {
                    await ShowNewDialog(AppStrings.settings_myprofile_password_dialog_short);
                }
            }
            else
            {
                await ShowNewDialog(AppStrings.settings_myprofile_password_dialog_nomatch);
            }
        }

        /// <summary>
        /// A failed or null fetch of the user reports a sync error and stops before any change is
        /// sent. A false result or an exception from ChangePassword reports an invalid password;
        /// only a true result reports success.
        /// </summary>
        async Task UpdateUserPassword()
        {
            var success = false;
            User user = null;

            try
            {
                user = await User.GetMe(fenrevioApi, force: true);
            }
            catch (Exception ex)
            {
                Log.Error("Settings", ex.Message);
                await ShowNewDialog(AppStrings.settings_login_sync_error);
                return;
            }

            if (user == null)
            {
                await ShowNewDialog(AppStrings.settings_login_sync_error);
                return;
            }

            var userPasswordChange = new UserPasswordChange
            {
                NewPassword = newPasswordInput,
                OldPassword = oldPasswordInput
            };

            try
            {
                success = await user.ChangePassword(fenrevioApi, userPasswordChange);
            }
            catch (Exception ex)
            {
                // An exception here is treated like a false result, so the user sees the
                // invalid-password message and not the sync error.
                success = false;
                Log.Error("Settings", ex.Message);
            }

            if (success)
            {
                await ShowNewDialog(AppStrings.password_was_updated, true);
            }
            else
            {
                await ShowNewDialog(AppStrings.settings_myprofile_invalid_password);
            }

            return;
        }
    }
}
