/*
 * Backs the login info screen: it loads the signed-in user's username and email from the API, lets
 * the user edit them in one shared dialog, and writes changes back. DoOpenUsernameDialog or
 * DoOpenEditEmailDialog fill the dialog's bound values and record which field is being edited in
 * dialogType. The accept command reads dialogType to decide where FirstInputText goes. SaveUser is
 * tied to Username and Email through DependsOn, and initData keeps the initial load from counting
 * as an edit. Password changes go to a separate dialog view model shown through IDialogPresenter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Dialogs;
using fenreVio.Api;
using fenreVio.Extensions;
using fenreVio.Logger;
using DataObjects = fenreVio.Api.DataObjects;
using Log = fenreVio.Logger.Log;
using AppStrings = Wolf.Core.Resources.AppStrings;

namespace Wolf.Core.ViewModels.Settings.MyProfile
{
    public class LoginInfoViewModel : BaseViewModel
    {

        private enum DialogType
        {
            UsernameDialog,
            EmailDialog
        };

        private readonly IFenrevioApiService fenrevioApi;
        /// <summary>
        /// This records which field the shared dialog is editing. It starts as UsernameDialog, the
        /// enum's zero value, so accepting before any dialog has opened writes FirstInputText into
        /// Username.
        /// </summary>
        private DialogType dialogType;
        /// <summary>
        /// This is true only while UpdateViewModelWithUser writes server values, so SaveUser
        /// returns at once instead of sending them straight back.
        /// </summary>
        private bool initData;

        public ICommand OpenUsernameDialog
        {
            get
            {
                return new MvxCommand(DoOpenUsernameDialog);
            }
        }
        /// <summary>
        /// OpenPasswordDialog and EditPassword both run EditPasswordDialog.
        /// </summary>
        public ICommand OpenPasswordDialog
        {
            get
            {
                return new MvxCommand(EditPasswordDialog);
            }
        }

        public ICommand OpenEditEmailDialog
        {
            get
            {
                return new MvxCommand(DoOpenEditEmailDialog);
            }
        }
        public ICommand DeclineButtonCommand
        {
            get
            {
                return new MvxCommand(DoDeclineButtonCommand);
            }
        }
        public ICommand AcceptButtonCommand
        {
            get
            {
                return new MvxAsyncCommand(DoAcceptButtonCommand);
            }
        }
        public ICommand EditPassword
        {
            get
            {
                return new MvxCommand(EditPasswordDialog);
            }
        }
        /// <summary>
        /// This emits null each time the password dialog is shown, so a view can subscribe and
        /// react.
        /// </summary>
        public IObservable<object> WhenPasswordDialogAppears
        {
            get { return _whenPasswordDialogAppears; }
        }

        public readonly INC<string> Username = new NC<string>();
        public readonly INC<string> Email = new NC<string>();
        public readonly INC<bool> AutoLogin = new NC<bool>();
        public readonly INC<bool> FailedSettingsUpdate = new NC<bool>();
        public readonly INC<string> AcceptButtonText = new NC<string>();
        public readonly INC<string> DeclineButtonText = new NC<string>();
        public readonly INC<string> MainText = new NC<string>();
        public readonly INC<string> SubText = new NC<string>();
        public readonly INC<string> BelowText = new NC<string>();
        public readonly INC<string> SecondBelowText = new NC<string>();
        public readonly INC<string> FirstInputText = new NC<string>();
        public readonly INC<string> SecondInputText = new NC<string>();
        public readonly INC<bool> IsSecureEntryField = new NC<bool>();
        public readonly INC<bool> IsSecondInputVisible = new NC<bool>();
        public readonly INC<bool> IsDialogVisible = new NC<bool>();
        public readonly INC<bool> DialogErrorState = new NC<bool>();
        /// <summary>
        /// A plain Subject keeps no value, so a subscriber only sees emissions made after it
        /// subscribes.
        /// </summary>
        private readonly Subject<object> _whenPasswordDialogAppears = new Subject<object>();

        /// <summary>The rows of the login info screen: each title, and the value it shows.</summary>
        public string UsernameTitle => AppStrings.username_hint;
        public INC<string> UsernameContent => Username;
        public string PasswordTitle => AppStrings.password_hint;
        public string PasswordContent => AppStrings.settings_myprofile_logininfo_password;
        public string EmailTitle => AppStrings.email_hint;
        public INC<string> EmailContent => Email;
        public string AutoLoginTitle => AppStrings.settings_myprofile_logininfo_autologin;

        public LoginInfoViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi) : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            RegisterForStartButton();

            // This runs after RegisterForStartButton, so the fields are reloaded from the server
            // every time the view is shown.
            await UpdateViewModelWithUser();
        }

        private async Task UpdateViewModelWithUser()
        {
            // The flag is set before the fetch, and the finally block clears it on every exit,
            // including the early null return and a failure.
            initData = true;

            try
            {
                DataObjects.User userMe = await DataObjects.User.GetMe(fenrevioApi);
                if (userMe == null)
                {
                    // With no user, the fields keep their previous values.
                    return;
                }

                Username.Value = userMe.Username;
                Email.Value = userMe.Email;
            }
            catch (Exception ex)
            {
                // A failed load is only logged; the screen keeps whatever it showed before.
                fenreVio.Logger.Log.Error("Settings", ex.Message);
            }
            finally
            {
                initData = false;
            }
        }

        /// <summary>
        /// This will save the users prferences by setting the prop back to the api and then sending the call back to the server
        /// </summary>
        /// <returns></returns>
        [DependsOn(nameof(Username), nameof(Email))]
        private async Task SaveUser()
        {
            if (initData)
            {
                return;
            }

            try
            {
                // The user is fetched fresh, and only Username and Email are overwritten on it
                // before Update is called.
                DataObjects.User userMe = await DataObjects.User.GetMe(fenrevioApi);
                if (userMe == null)
                {
                    // A null user ends the save without touching FailedSettingsUpdate, so an
                    // earlier failure stays shown.
                    return;
                }

                userMe.Username = Username.Value;
                userMe.Email = Email.Value;

                await userMe.Update(fenrevioApi);
                // The failure flag is cleared only after Update completes without throwing.
                FailedSettingsUpdate.Value = false;
            }
            catch (Exception ex)
            {
                Log.Error("Settings", ex.Message);
                // Stays true until a later save succeeds.
                FailedSettingsUpdate.Value = true;
            }
        }

        private void EditPasswordDialog()
        {
            IDialogPresenter dialogPresenter;

            // If no IDialogPresenter is registered, nothing is shown and WhenPasswordDialogAppears
            // does not fire.
            if (Mvx.TryResolve(out dialogPresenter))
            {
                dialogPresenter.ShowDialog<PasswordUpdateDialogViewModel>();
                _whenPasswordDialogAppears.OnNext(null);
            }
        }

        private void DoOpenUsernameDialog()
        {
            MainText.Value = AppStrings.settings_myprofile_username_dialog_maintext;
            SubText.Value = AppStrings.settings_myprofile_username_dialog_subtext;
            // These are cleared so that an error message from an earlier email attempt does not
            // carry over.
            BelowText.Value = string.Empty;
            SecondBelowText.Value = string.Empty;

            AcceptButtonText.Value = AppStrings.settings_dialog_Save;
            DeclineButtonText.Value = AppStrings.settings_dialog_cancel;

            // The dialog opens with the current username ready for editing.
            FirstInputText.Value = Username.Value;

            IsDialogVisible.Value = true;
            DialogErrorState.Value = false;
            IsSecureEntryField.Value = false;
            IsSecondInputVisible.Value = false;
            dialogType = DialogType.UsernameDialog;
        }

        private void DoOpenEditEmailDialog()
        {
            MainText.Value = AppStrings.settings_myprofile_email_dialog_maintext;
            SubText.Value = AppStrings.settings_myprofile_email_dialog_subtext;

            BelowText.Value = string.Empty;
            SecondBelowText.Value = string.Empty;
            AcceptButtonText.Value = AppStrings.settings_dialog_Save;
            DeclineButtonText.Value = AppStrings.settings_dialog_cancel;

            FirstInputText.Value = Email.Value;

            // The error state is reset on every open, so a reopened dialog starts without the
            // previous error.
            DialogErrorState.Value = false;
            IsDialogVisible.Value = true;
            IsSecureEntryField.Value = false;
            IsSecondInputVisible.Value = false;
            dialogType = DialogType.EmailDialog;
        }
        private async Task DoAcceptButtonCommand()
        {
            // The switch dispatches on the field recorded by the last open method. A username is
            // taken as typed, with no check. An email goes through CheckForValidEmail, which can
            // keep the dialog open.
            switch (dialogType)
            {
                case DialogType.UsernameDialog:
                    Username.Value = FirstInputText.Value;
                    IsDialogVisible.Value = false;
                    break;
                case DialogType.EmailDialog:
                    CheckForValidEmail();
                    break;
                default:
                    // This case is reached only for a dialogType value outside the two named
                    // members.
                    throw new ArgumentOutOfRangeException();
            }
        }
        private void CheckForValidEmail()
        {
            // Email, and so the value that gets saved, changes only when this check passes.
            if (FirstInputText.Value.IsValidEmail())
            {
                Email.Value = FirstInputText.Value;
                IsDialogVisible.Value = false;
            }
            else
            {
                // An invalid address leaves Email as it was and keeps the dialog open with the
                // error text.
                ShowError(AppStrings.invalid_email_address);
            }
        }

        /// <summary>
        /// This keeps the dialog visible, sets DialogErrorState and puts the message in
        /// SecondBelowText, the line the open methods clear.
        /// </summary>
        private void ShowError(string errorMessage)
        {
            DialogErrorState.Value = true;
            IsDialogVisible.Value = true;
            SecondBelowText.Value = errorMessage;
        }

        private void DoDeclineButtonCommand()
        {
            // Declining hides the dialog without touching Username or Email. The typed text stays
            // in FirstInputText until the next open overwrites it.
            IsDialogVisible.Value = false;
        }

    }
}
