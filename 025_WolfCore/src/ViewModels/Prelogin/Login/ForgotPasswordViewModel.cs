/*
 * Forgot-password screen: the user enters an email and SendEmail asks the API to start a password
 * reset. DoSendEmail sets ApiBusy and clears Result before the call, then sets both once it
 * finishes. The success and failure dialogs are shown only if the screen has not been closed in
 * the meantime. DoClose cancels the current token source, which is how an in-flight request learns
 * it should not report back. HasError and NextEnabled are derived from these fields for binding.
 */
using fenreVio.Api;
using fenreVio.Extensions;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Refit;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using fenreVio.Logger;

namespace Wolf.Core.ViewModels.Prelogin.Login
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private readonly IFenrevioApiService fenreVioApi;
        /// <summary>
        /// Replaced on each send and cancelled by DoClose; it only marks the request as abandoned,
        /// because the token is never passed to the API call.
        /// </summary>
        private CancellationTokenSource forgotPasswordCTS;

        public readonly INC<bool> ApiBusy = new NC<bool>();
        public readonly INC<string> EmailAddress = new NC<string>();
        /// <summary>
        /// Null means no finished attempt, which covers both before the first send and while a send
        /// is running; true or false is the last outcome.
        /// </summary>
        public readonly INC<bool?> Result = new NC<bool?>();

        #region Computed Properties

        /// <summary>
        /// Only an explicit false counts as an error, so a null Result never shows one.
        /// </summary>
        [DependsOn(nameof(Result))]
        public bool HasError => Result.Value.HasValue && !Result.Value.Value;

        /// <summary>
        /// For example, "a@b" followed by a space is rejected if IsValidEmail rejects it, and every
        /// address is disabled while ApiBusy is true, which blocks double submits.
        /// </summary>
        [DependsOn(nameof(EmailAddress), nameof(ApiBusy))]
        public bool NextEnabled => 
        !ApiBusy.Value && 
        !string.IsNullOrWhiteSpace (EmailAddress.Value) &&
        EmailAddress.Value.IsValidEmail ();

        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new command; the ApiBusy guard in DoSendEmail, not the command,
        /// prevents overlapping sends.
        /// </summary>
        public ICommand SendEmail => new MvxAsyncCommand(DoSendEmail);

        #endregion

        public ForgotPasswordViewModel(ILocalSettings localSettings, IFenrevioApiService apiService) : base(localSettings)
        {
            fenreVioApi = apiService;
        }

        /// <summary>
        /// Cancelling before disposing lets a pending DoSendEmail see IsCancellationRequested on
        /// its own local copy and skip showing any result.
        /// </summary>
        protected override void DoClose()
        {
            forgotPasswordCTS?.Cancel();
            forgotPasswordCTS?.Dispose();
            forgotPasswordCTS = null;

            base.DoClose();
        }

        private async Task DoSendEmail()
        {
            // The null-conditional guards against EmailAddress itself being null; a blank address
            // returns silently without changing ApiBusy or Result.
            if (string.IsNullOrWhiteSpace(EmailAddress?.Value))
                return;
            if (ApiBusy.Value)
                return;

            ApiBusy.Value = true;
            Result.Value = null;

            // Any earlier source is cancelled but not disposed here; only the newest source
            // governs whether a result is shown.
            forgotPasswordCTS?.Cancel();
            var newCTS = new CancellationTokenSource();
            forgotPasswordCTS = newCTS;

            // Stays false if the call throws, so an exception is reported to the user as an
            // ordinary failure.
            bool success = false;
            try
            {
                success = await User.ForgotPassword(fenreVioApi, EmailAddress.Value);
            }
            catch (Exception ex)
            {
                success = false;
                Log.Trace("Api", ex.ToString());
            }
            finally
            {
                // ApiBusy is cleared even when the screen was closed, so NextEnabled never stays
                // stuck.
                ApiBusy.Value = false;

                // newCTS is the local reference, so DoClose nulling the field does not lose track
                // of the cancellation.
                if (newCTS != null && !newCTS.IsCancellationRequested)
                {
                    Result.Value = success;
                    if (success)
                        PresentSuccess();
                    else
                        PresentFailure();
                }
            }
        }

        private void PresentSuccess()
        {
            // DoClose is passed as the dialog action, so dismissing the success dialog also closes
            // this screen.
            this.ShowSimpleConfirmationDialog(AppStrings.success.ToUpper(),
                                              AppStrings.login_activity_forgot_password_success,
                                              DoClose,
                                              string.Empty,
                                              AppStrings.close.ToUpper());
        }

        private void PresentFailure()
        {
            // No action is passed, so after a failure the user stays on the form and can try
            // again.
            ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(),
                                         AppStrings.login_activity_forgot_password_failure,
                                         null,
                                         string.Empty,
                                         AppStrings.close.ToUpper());
        }
    }
}
