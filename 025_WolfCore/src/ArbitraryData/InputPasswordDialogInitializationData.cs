/*
 * Immutable setup data for a password input dialog: every value is read-only and set once by the
 * constructor. Only the title and input hint must be given by position; each other text, the
 * callbacks and the completion source default to null. No argument is checked, so nulls, including
 * a null title, are stored as given.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.ArbitraryData
{
    public class InputPasswordDialogInitializationData
    {
        public string Title { get; }
        public string InputHintValueText { get; }
        public string ConfirmButtonText { get; }
        public string CancelButtonText { get; }
        public string ForgotPasswordButtonText { get; }
        public string InputHelperText { get; }
        public string ErrorText { get; }
        /// <summary>
        /// Takes the entered text and returns a task whose bool result is the confirm outcome.
        /// </summary>
        public Func<string, Task<bool>> ConfirmAction { get; }
        public Action CancelAction { get; }
        public Action ForgotPasswordAction { get; }
        /// <summary>
        /// Optional completion source handed through to the dialog; nothing in this class completes
        /// it.
        /// </summary>
        public TaskCompletionSource<bool> TCS { get; }

        public InputPasswordDialogInitializationData(string title,
                                                     string inputHintValueText,
                                                     string confirmButtonText = null,
                                                     string cancelButtonText = null,
                                                     string forgotPasswordButtonText = null,
                                                     string inputHelperText = null,
                                                     string errorText = null,
                                                     Func<string, Task<bool>> confirmAction = null,
                                                     Action cancelAction = null,
                                                     Action forgotPasswordActionAction = null,
                                                     TaskCompletionSource<bool> tcs = null)
        {
            Title = title;
            InputHintValueText = inputHintValueText;
            ConfirmButtonText = confirmButtonText;
            CancelButtonText = cancelButtonText;
            ForgotPasswordButtonText = forgotPasswordButtonText;
            ConfirmAction = confirmAction;
            CancelAction = cancelAction;
            ForgotPasswordAction = forgotPasswordActionAction;
            TCS = tcs;
            InputHelperText = inputHelperText;
            ErrorText = errorText;
        }
    }
}
