/*
 * Drives a simple text prompt dialog. Assigning InputDialogInitializationData through
 * ArbitraryData fills the title, label, starting input and button texts, with OK and Cancel
 * strings as defaults. Confirm passes the current bound input to the supplied action, and cancel
 * calls its own action; both then close the dialog. No result is reported on close, and confirm
 * applies no validation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Core.Source.ViewModels.Dialogs
{
    public class PromptForInputDialogViewModel : BaseDialogViewModel
    {
        public readonly INC<string> TitleText;
        public readonly INC<string> LabelText;
        public readonly INC<string> CancelButtonText;
        public readonly INC<string> ConfirmButtonText;
        public readonly INC<string> FieldInput;

        public PromptForInputDialogViewModel(Wolf.Core.Services.ILocalSettings localSettings) : base(localSettings)
        {
            TitleText = new NC<string>();
            LabelText = new NC<string>();
            CancelButtonText = new NC<string>();
            ConfirmButtonText = new NC<string>();
            FieldInput = new NC<string>();
        }

        public override object ArbitraryData
        {
            get => base.ArbitraryData;
            set
            {
                // Stored before refilling, so the texts come from the new data. Assigning data
                // also resets any typed input to the initial value.
                base.ArbitraryData = value;
                UpdateFromArbitraryData();
            }
        }
        /// <summary>
        /// Any other ArbitraryData type leaves every text null except the two button defaults.
        /// </summary>
        private InputDialogInitializationData InitializationData => ArbitraryData as InputDialogInitializationData;

        /// <summary>
        /// A new command is created on every read.
        /// </summary>
        public ICommand Cancel => new MvxCommand(DoCancelOperation);
        public ICommand Confirm => new MvxCommand(DoConfirmOperation);

        private void UpdateFromArbitraryData()
        {
            TitleText.Value = InitializationData?.Title;
            LabelText.Value = InitializationData?.Label;
            FieldInput.Value = InitializationData?.InitialInputValue;
            ConfirmButtonText.Value = InitializationData?.ConfirmButtonText ?? Resources.AppStrings.ok;
            CancelButtonText.Value = InitializationData?.CancelButtonText ?? Resources.AppStrings.cancel;
        }

        private void DoConfirmOperation()
        {
            // A missing data object or action skips the call, but the dialog still closes.
            InitializationData?.ConfirmAction?.Invoke(FieldInput.Value);
            DoClose();
        }

        private void DoCancelOperation()
        {
            InitializationData?.CancelAction?.Invoke();
            DoClose();
        }

        /// <summary>
        /// Immutable settings for the prompt. Only the title and label are required, and null
        /// button texts fall back to app strings.
        /// </summary>
        public class InputDialogInitializationData
        {
            public string Title { get; }
            public string Label { get; }
            public string InitialInputValue { get; }
            public string ConfirmButtonText { get; }
            public string CancelButtonText { get; }

            public Action<string> ConfirmAction { get; }
            public Action CancelAction { get; }

            public InputDialogInitializationData(string title, string label, string initialInputValue = null,
                string confirmButtonText = null, string cancelButtonText = null,
                Action<string> confirmAction = null, Action cancelAction = null)
        {
                Title = title;
                Label = label;
                InitialInputValue = initialInputValue;
                ConfirmButtonText = confirmButtonText;
                CancelButtonText = cancelButtonText;
                ConfirmAction = confirmAction;
                CancelAction = cancelAction;
            }
        }
    }
}
