/*
 * Shows a one-button information dialog whose image, message and button text come from
 * InformationDisplayData, with defaults for anything missing. The supplied OnConfirm callback runs
 * when the dialog closes.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using static Wolf.Core.Resources.AppStrings;

using System.CodeDom.Compiler;
using System.Threading.Tasks;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class InformationDialogViewModel : BaseViewModel
    {

        #region Data model

        InformationDisplayData Data => ArbitraryData as InformationDisplayData;
        public class InformationDisplayData
        {
            public string ImageSource { get; set; }
            public string Message { get; set; }
            public string OkButtonText { get; set; }
            public Action OnConfirm { get; set; }
        }

        #endregion

        #region Commands

        public ICommand OkTapped
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    DoClose();
                });
            }
        }

        #endregion

        public readonly INC<string> ImageSource = new NC<string> { Value = string.Empty };
        public readonly INC<string> MessageDisplayString = new NC<string> { Value = string.Empty };
        public readonly INC<string> OkButtonDisplayString = new NC<string> { Value = string.Empty };


        #region Overrides

        /// <summary>
        /// Captured in OnViewShown so that DoClose can invoke it; it stays null if no callback was
        /// given or the dialog closes before being shown.
        /// </summary>
        private Action onConfirm;

        public override Task OnViewShown()
        {
            // Each field falls back on its own: missing data or a null field gives the
            // check-circle image, the error_code string or okay_title.
            ImageSource.Value = Data?.ImageSource ?? "ic_check_circle";
            MessageDisplayString.Value = Data?.Message ?? error_code;
            OkButtonDisplayString.Value = Data?.OkButtonText ?? okay_title;
            onConfirm = Data?.OnConfirm;
            return base.OnViewShown();
        }

        protected override void DoClose()
        {
            // The close is requested before the callback runs, so a callback that navigates or
            // opens another dialog does so after this dialog has asked to close.
            base.DoClose();
            this.onConfirm?.Invoke();
        }

        #endregion
    }
}
