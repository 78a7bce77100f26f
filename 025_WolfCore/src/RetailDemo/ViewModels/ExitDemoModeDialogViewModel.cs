/*
 * Backs the confirmation dialog for leaving demo mode. It exposes localized title, message, button
 * and checkbox texts and a bound checkbox state, and it reports the user's choice to a result
 * handler passed in through ArbitraryData. Confirm passes the checkbox value to the handler's
 * Continue, and cancel calls Canceled; both then close the dialog. ArbitraryData must therefore
 * hold a handler before either command runs.
 */
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;

namespace Wolf.Core.RetailDemo.ViewModels
{
    public class ExitDemoModeDialogViewModel : BaseViewModel
    {
        #region Properties

        public string TitleText => AppStrings.retail_demo_mode_exit_prompt_title;
        public string MessageText => AppStrings.retail_demo_mode_exit_prompt_message;
        public string ConfirmButtonText => AppStrings.retail_demo_mode_marketing_exit_demo_mode.ToUpper();
        public string CancelButtonText => AppStrings.retail_demo_mode_2_exit_prompt_cancel.ToUpper();
        public string DeleteCheckboxText => AppStrings.retail_demo_mode_exit_prompt_delete_assets;

        /// <summary>
        /// The handler arrives as untyped navigation data, and the setter casts it, so a non-null
        /// value of any other type throws InvalidCastException.
        /// </summary>
        public override object ArbitraryData
        {
            get { return handler; }
            set { handler = (IDialogResultHandler)value; }
        }
        private IDialogResultHandler handler;

        /// <summary>
        /// Two-way bound checkbox state; its value at the moment of confirming is what Continue
        /// receives as the delete flag.
        /// </summary>
        public readonly INC<bool> DeleteDemoModeChecked = new NC<bool>();

        #endregion

        #region Commands

        public readonly IMvxCommand ConfirmCommand;
        public readonly IMvxCommand CancelCommand;

        #endregion

        #region Constructors

        public ExitDemoModeDialogViewModel(ILocalSettings localSettings)
            : base(localSettings)
        {
            try
            {
                ConfirmCommand = new MvxCommand(DoConfirm);
                CancelCommand = new MvxCommand(DoCancel);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        #endregion

        #region Private methods

        private void DoConfirm()
        {
            Log.Trace("Navigation", $"User tapped confirm button: {ConfirmButtonText ?? "null string"} ({TitleText})");
            // Confirm hands over the checkbox value while cancel passes nothing, so the handler
            // can only learn about deletion through Continue.
            handler.Continue(DeleteDemoModeChecked.Value);
            DoClose();
        }

        private void DoCancel()
        {
            handler.Canceled();
            DoClose();
        }

        #endregion

        #region IDialogResultHandler

        public interface IDialogResultHandler
        {
            void Continue(bool delete);
            void Canceled();
        }

        #endregion
    }
}
