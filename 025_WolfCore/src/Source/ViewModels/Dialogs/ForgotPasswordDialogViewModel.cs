/*
 * Runs a password-reset dialog. The user types an email, and the reset button enables once the
 * text is non-blank and passes the format check. The reset command checks connectivity, confirms
 * the email exists, then requests the reset. A progress dialog follows the request through a
 * replayed signal. The outcome is shown as a failure message or as a result dialog whose resend
 * action reruns the same request.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using Plugin.Connectivity;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using static fenreVio.Logger.Log;

namespace Wolf.Core.Source.ViewModels.Dialogs
{
    public class ForgotPasswordDialogViewModel : BaseDialogViewModel
    {
        private readonly IFenrevioUserExistenceService userExistenceService;
        private readonly IFenrevioApiService fenrevioApi;
        private string fieldInput;

        /// <summary>
        /// CheckEmailFormat is called only when the input is non-blank, since &amp;&amp; stops at
        /// the first false operand.
        /// </summary>
        [DependsOn("FieldInput")]
        public bool ResetButtonEnabled => !String.IsNullOrWhiteSpace(FieldInput) && userExistenceService.CheckEmailFormat(FieldInput);
        
        public string FieldInput
        {
            get => fieldInput;
            // The setter raises ResetButtonEnabled along with FieldInput because that property is
            // derived from it; an unchanged value raises nothing.
            private set
            {
                if (fieldInput != value)
                {
                    fieldInput = value;
                    RaisePropertyChanged(() => FieldInput);
                    RaisePropertyChanged(() => ResetButtonEnabled);
                }
            }
        }

        /// <summary>
        /// Each read builds a new command object.
        /// </summary>
        public System.Windows.Input.ICommand Cancel => new MvxCommand(DoClose);
        public System.Windows.Input.ICommand ResetPassword => new MvxAsyncCommand(DoResetPassword);

        public ForgotPasswordDialogViewModel(
            ILocalSettings localSettings,
            IFenrevioUserExistenceService userExistenceService,
            IFenrevioApiService fenrevioApi) : base(localSettings)
        {
            this.userExistenceService = userExistenceService;
            this.fenrevioApi = fenrevioApi;
        }

        private async Task DoResetPassword()
        {
            // When offline, only a message is shown; no progress dialog or signal is created.
            if (!CrossConnectivity.Current.IsConnected)
            {
                this.ShowSimpleConfirmationDialog(AppStrings.wifi_not_found, null, AppStrings.okay_title);
                return;
            }

            Shire.Core.Util.NonGenericSubject obs = new Shire.Core.Util.NonGenericSubject();
            // The progress dialog waits its turn behind this dialog, so it may be shown after the
            // signal; the signal is replayed to it.
            var signal = obs.ReactiveSubject.Replay(1).AutoConnect(0);
            InvokeOnMainThread(() => this.ShowProgressDialog(AppStrings.please_wait, signal));
            bool success = false;
            string email = FieldInput.Trim();
            try
            {
                bool exists = await User.ExistsWithEmail(fenrevioApi, email).ConfigureAwait(false);

                // An unknown email returns early, so the dialog stays open for a correction and
                // the failure message is not shown; the unknown email's message shows over it (a
                // safe show would wait until it closed, and come after the corrected email's).
                if (exists == false)
                {
                    ShowDialogViewModel<SimpleConfirmationDialogViewModel>(new ConfirmationInitializationData(AppStrings.login_unable_to_validate_email, null, AppStrings.okay_title, true, true));
                    obs.OnNext();
                    return;
                }

                success = await User.ForgotPassword(fenrevioApi, email).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // An exception leaves success false, so the flow continues to the failure message
                // below.
                Error("Api", "Exception thrown while attempting to send password email reset.", e);
            }

            // Every path past the connectivity check sends the signal exactly once, whether the
            // lookup found nothing, threw or succeeded, so the progress dialog's signal fires on
            // each outcome.
            obs.OnNext();
            
            DoClose();
            
            // This dialog is closed before either result dialog is requested.
            if (!success)
            {
                this.ShowSimpleConfirmationDialog(AppStrings.unable_to_reset, null, AppStrings.okay_title);
            }
            else
            {
                string text = AppStrings.forgot_password_message_reset_to + " " + email + "." + Environment.NewLine
                              + AppStrings.forgot_password_message_reset_link + Environment.NewLine + Environment.NewLine
                              + AppStrings.forgot_password_message_reset_check_spam;
                // The confirm action reruns DoResetPassword after the result dialog closes, using
                // the FieldInput this model still holds; the result dialog is not cancellable.
                ConfirmationInitializationData data = new ConfirmationInitializationData(AppStrings.forgot_password_title_reset, text,
                                                                                         async arg =>
                                                                                         {
                                                                                             DoResetPassword().ConfigureAwait(false);
                                                                                             return null;
                                                                                         }, false, null, AppStrings.okay_title, AppStrings.forgot_password_button_resend, OnConfirmActionTiming.AfterClose, cancellable: false);

                ShowDialogViewModel<PasswordResetDialogViewModel>(data);
            }
        }
    }
}
