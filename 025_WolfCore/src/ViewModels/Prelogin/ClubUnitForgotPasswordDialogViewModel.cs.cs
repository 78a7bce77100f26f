/*
 * Backs the club forgot-password dialog. Submit is enabled only for a non-blank email that passes
 * the format check. On submit it checks connectivity, confirms that an account exists for the
 * email, and requests a reset email. It then shows either the success state or an error.
 */
using Shire.Core.Services;
using Wolf.Core.Services;
using System;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.Core.ViewModels;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.Api;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.Prelogin
{
    public class ClubUnitForgotPasswordDialogViewModel : ClubEmailProcessingDialogViewModel
    {
        public ClubUnitForgotPasswordDialogViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IFenrevioUserExistenceService userExistenceService)
            : base(localSettings, fenrevioApi, userExistenceService)
        {
        }

        public string EmailHintUnFocused => AppStrings.email_hint;
        public string EmailHintFocused => AppStrings.email_hint_focused;
        public override string Title => AppStrings.forget_your_password;
        public override string Tagline => AppStrings.password_reset_tagline;
        public override string SuccessTitle => AppStrings.check_password_email;

        [DependsOn(nameof(Email))]
        public override bool SubmitButtonEnabled =>
          string.IsNullOrWhiteSpace(Email.Value) == false &&
          userExistenceService.CheckEmailFormat(Email.Value);

        /// <summary>
        /// Loading stays true during the two API calls and is cleared on every path that made them.
        /// </summary>
        protected override async Task DoSubmit()
        {
            if (connectivity.IsConnected == false)
            {
                EmailError.Value = AppStrings.wifi_not_found;
                return;
            }

            var success = false;
            try
            {
                Loading.Value = true;
                if (await User.ExistsWithEmail(fenrevioApi, Email.Value)
                        .ConfigureAwait(false))
                {
                    success = await User.ForgotPassword(fenrevioApi, Email.Value)
                        .ConfigureAwait(false);
                }
                else
                {
                    // An unknown email gets its own message and returns early, so it never reaches
                    // the generic reset failure below.
                    EmailError.Value = AppStrings.login_unable_to_validate_email;
                    Loading.Value = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception leaves success false, so the user sees the unable_to_reset message.
                Log.Error("Api", "Exception thrown while attempting to send password email reset.", ex);
            }

            if (success)
                SuccessVisible.Value = true;
            else
                EmailError.Value = AppStrings.unable_to_reset;

            Loading.Value = false;
        }
    }
}
