/*
 * Drives a password entry dialog that is configured by initialization data passed through
 * ArbitraryData. Assigning that data fills the title, hint, helper and button texts, falling back
 * to app strings. Confirm is enabled from four characters and awaits the supplied async check.
 * Success closes the dialog; failure shows the stored error text and keeps the dialog open. Cancel
 * and forgot-password call their actions and close. A close reached any other way completes the
 * data's task source with false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.ArbitraryData;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Core.Source.ViewModels.Dialogs
{
    public class InputPasswordDialogViewModel : BaseDialogViewModel
    {
        public readonly INC<string> TitleText;
        public readonly INC<string> InputHintValueText;
        public readonly INC<string> CancelButtonText;
        public readonly INC<string> ConfirmButtonText;
        public readonly INC<string> ForgotPasswordButtonText;
        public readonly INC<string> InputHelperText;
        public readonly INC<string> ErrorMessage;
        public readonly INC<bool> HasError;

        public InputPasswordDialogViewModel(Wolf.Core.Services.ILocalSettings localSettings) : base(localSettings)
        {
            TitleText = new NC<string>();
            InputHintValueText = new NC<string>();
            CancelButtonText = new NC<string>();
            ConfirmButtonText = new NC<string>();
            ForgotPasswordButtonText = new NC<string>();
            InputHelperText = new NC<string>();
            ErrorMessage = new NC<string>();
            HasError = new NC<bool>();
        }
        private string fieldInput;
        private string errorMessage;
        /// <summary>
        /// Set by each button path so that DoClose leaves the task source alone. It is cleared
        /// after a failed confirmation, so a later close outside the buttons reports false.
        /// </summary>
        private bool doNotSetResult;

        public override object ArbitraryData
        {
            get => base.ArbitraryData;
            set
            {
                // The base value is stored first so that InitializationData reads the new data
                // when the texts are refilled.
                base.ArbitraryData = value;
                UpdateFromArbitraryData();
            }
        }
        /// <summary>
        /// Null when ArbitraryData holds another type. The texts then stay null or take their
        /// defaults.
        /// </summary>
        private InputPasswordDialogInitializationData InitializationData => ArbitraryData as InputPasswordDialogInitializationData;

        /// <summary>
        /// A null input gives a null comparison, which counts as false. For example, "abc" is
        /// disabled and "abcd" is enabled.
        /// </summary>
        public bool ConfirmButtonEnabled => FieldInput?.Length >= 4;
        public string FieldInput
        {
            get => fieldInput;
            private set
            {
                if (fieldInput != value)
                {
                    // Any edit clears a shown error. ConfirmButtonEnabled is raised as well,
                    // because it derives from the input.
                    if (HasError.Value)
                    {
                        HasError.Value = false;
                        ErrorMessage.Value = null;
                    }
                    fieldInput = value;
                    RaisePropertyChanged(nameof(FieldInput));
                    RaisePropertyChanged(nameof(ConfirmButtonEnabled));
                }
            }
        }
        /// <summary>
        /// Each read builds a new command object.
        /// </summary>
        public ICommand Cancel => new MvxCommand(DoCancelOperation);
        /// <summary>
        /// The false argument disallows concurrent executions, so the confirm check cannot overlap
        /// itself.
        /// </summary>
        public ICommand Confirm => new MvxAsyncCommand(DoConfirmOperation, DoConfirmOperationCanExecute, false);
        public ICommand ForgotPasword => new MvxCommand(DoForgotPasswordOperation);

        private void UpdateFromArbitraryData()
        {
            TitleText.Value = InitializationData?.Title;
            InputHintValueText.Value = InitializationData?.InputHintValueText;
            ConfirmButtonText.Value = InitializationData?.ConfirmButtonText ?? Resources.AppStrings.ok;
            CancelButtonText.Value = InitializationData?.CancelButtonText ?? Resources.AppStrings.cancel;
            ForgotPasswordButtonText.Value = InitializationData?.ForgotPasswordButtonText ?? Resources.AppStrings.account_selection_verify_forgot_password;
            InputHelperText.Value = InitializationData?.InputHelperText ?? Resources.AppStrings.input_password_dialog_enter_valid_password;
            // The error text is kept private and shown only after a failed confirmation.
            errorMessage = InitializationData?.ErrorText;
        }

        private async Task DoConfirmOperation()
        {
            doNotSetResult = true;
            // The supplied action decides the outcome by returning true for an accepted password.
            if (await InitializationData?.ConfirmAction?.Invoke(FieldInput))
                DoClose();
            else
            {
                doNotSetResult = false;
                HasError.Value = true;
                ErrorMessage.Value = errorMessage;
            }
        }

        private bool DoConfirmOperationCanExecute() { return ConfirmButtonEnabled; }

        private void DoCancelOperation()
        {
            doNotSetResult = true;
            InitializationData?.CancelAction?.Invoke();
            DoClose();
        }

        private void DoForgotPasswordOperation()
        {
            doNotSetResult = true;
            InitializationData?.ForgotPasswordAction?.Invoke();
            DoClose();
        }

        protected override void DoClose()
        {
            if (!doNotSetResult)
            {
                // Reached only when no button path set the flag, so the waiting caller receives
                // false.
                InitializationData?.TCS.SetResult(false);
            }
            base.DoClose();
        }
    }
}
