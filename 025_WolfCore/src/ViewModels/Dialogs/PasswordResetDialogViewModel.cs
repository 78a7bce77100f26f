/*
 * Drives a password reset confirm dialog whose title, message, button labels and confirm action
 * arrive through ArbitraryData. The confirm command runs that action in the background while an
 * activity indicator shows. On success, on cancellation, or when there is no action, the dialog
 * closes. On any other exception it stays open with an error message. If ArbitraryData is never
 * set to confirmation data, onConfirmFunc stays null and confirming just closes the dialog.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Util;


namespace Wolf.Core.ViewModels.Dialogs
{ 
    public class PasswordResetDialogViewModel : BaseDialogViewModel
    {
        public readonly BooleanCycle ActivityIndicatorVisible = new BooleanCycle(false);
        public readonly INC<string> CancelButtonText = new NC<string>();
        public readonly INC<string> ConfirmButtonText = new NC<string>();
        public readonly BooleanCycle Cancellable = new BooleanCycle(true);
        public readonly INC<string> MessageText = new NC<string>();
        public readonly INC<string> TitleText = new NC<string>();

        // Services
        private readonly IWolfAnalytics wolfAnalytics;

        // Things
        private Func<CancellationToken, Task<object>> onConfirmFunc;
        /// <summary>
        /// Recreated on every confirm, and its token is handed to both the action and Task.Run.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public PasswordResetDialogViewModel(
            ILocalSettings settings, 
            IWolfAnalytics wolfAnalytics
        ) : base(settings)
        {
            this.wolfAnalytics = wolfAnalytics;
        }

        public ICommand Confirm => new MvxAsyncCommand(DoConfirm);

        public override object ArbitraryData
        {
            get { return base.ArbitraryData; }
            set
            {
                base.ArbitraryData = value;
                // Refreshing here keeps the bindable fields in step with whatever data object is
                // assigned, including a later reassignment.
                UpdateFromArbitraryData();
            }
        }

        void UpdateFromArbitraryData()
        {
            // Data of any other type, or null, leaves the previous texts and action untouched.
            if (ArbitraryData is SimpleConfirmation.ConfirmationInitializationData data)
            {
                TitleText.Value = data.Title;
                MessageText.Value = data.Message;
                CancelButtonText.Value = data.CancelButtonText;
                ConfirmButtonText.Value = data.ConfirmButtonText;
                onConfirmFunc = data.OnConfirm;
            }
        }

        async Task DoConfirm()
        {
            cancellationTokenSource = new CancellationTokenSource();
            var token = cancellationTokenSource.Token;


            // UI states
            Cancellable.Value = true;
            // Shown while the action runs and hidden again only on the error path below, because
            // the other paths close the dialog.
            ActivityIndicatorVisible.SetTrue();

            try
            {
                // Cancellation, or no action, still closes the dialog; any other failure is logged
                // and shown, and the dialog stays open.
                if (onConfirmFunc != null)
                    await Task.Run(() => onConfirmFunc(token), token);
            }
            catch (OperationCanceledException)
            {           }
            catch (Exception ex)
            {
                Log.Error("Api", "Exception thrown while running the password reset action.", ex);
                // Replaces the message so the user sees the failure in place while the dialog
                // stays open for another attempt.
                MessageText.Value = Resources.AppStrings.unable_to_reset;
                ActivityIndicatorVisible.SetFalse();
                return;
            }

            DoClose();
        }
    }
}
