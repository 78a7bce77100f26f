/*
 * Club sign-up dialog that collects an email address. Submit is enabled only when the checkbox is
 * checked and the email is non-blank and well formed. DoSubmit checks connectivity, rejects an
 * email that already has a user, and then creates a club activity record through the gateway.
 * Success shows only when the returned email matches the one entered, and every failure ends as a
 * message in EmailError. Loading is set and idle logout is paused for the duration of the request.
 */
namespace Wolf.Core.ViewModels.Prelogin
{
    using System;
    using System.Threading.Tasks;
    using fenreVio.Api;
    using fenreVio.Api.DataObjects;
    using MvvmCross;
    using MvvmCross.FieldBinding;
    using Plugin.Connectivity.Abstractions;
    using Shire.Core.Services;
    using Shire.Core.PropertyDependency.Attributes;
    using Shire.Core.Api.FenreVio.DataObjects;
    using Wolf.Core.Services;
    using Wolf.Core.Resources;
    using fenreVio.Logger;

    public class ClubRequestInformationDialogViewModel : ClubEmailProcessingDialogViewModel
    {
        public INC<bool> ConfirmCheckBoxChecked = new NC<bool>();

        private readonly IIdleLogoutService idleLogoutService;

        public ClubRequestInformationDialogViewModel(ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi,
            IFenrevioUserExistenceService userExistenceService, IIdleLogoutService idleLogoutService) : base(localSettings, fenrevioApi, userExistenceService)
        {
                try
                {
                    this.idleLogoutService = idleLogoutService;
                }
                finally
                {
                    // This registers the DependsOn handlers of this class, including
                    // SubmitButtonEnabled's dependency on the checkbox.
                    this.RegisterChangeHandlers();
                }
        }

        [DependsOn(nameof(Email), nameof(ConfirmCheckBoxChecked))]
        public override bool SubmitButtonEnabled => ConfirmCheckBoxChecked.Value && !string.IsNullOrWhiteSpace(Email.Value) && userExistenceService.CheckEmailFormat(Email.Value);

        public override string Title => AppStrings.club_signup_title;
        public override string Tagline => AppStrings.club_signup_tagline;
        public override string SuccessTitle => AppStrings.club_signup_success_title.ToUpper();

        public string EmailHint => AppStrings.club_signup_email_hint;
        public string CheckboxString => AppStrings.club_signup_checkbox;
        public string SuccessTagline => AppStrings.club_signup_success_tagline;


        protected override async Task DoSubmit()
        {
            // When offline, the wifi message is shown and the method returns before Loading or the
            // idle service are touched.
            if (!connectivity.IsConnected)
            {
                EmailError.Value = AppStrings.wifi_not_found;
                return;
            }

            // The success view is hidden before each new attempt.
            SuccessVisible.Value = false;

            try
            {
                Loading.Value = true;
                // Idle logout is paused during the request and turned back on in finally. It is
                // skipped when no service was injected.
                idleLogoutService?.SetActive(false);

                // An existing user gets an error and an early return, and finally still resets
                // Loading and idle logout.
                if (await User.ExistsWithEmail(fenrevioApi, Email.Value).ConfigureAwait(false))
                {
                    EmailError.Value = AppStrings.club_signup_user_already_exists;
                    return;
                }

                var result = await ClubActivity.Create(fenrevioApi.GatewayService, Email.Value).ConfigureAwait(false);

                // Success requires the returned email to equal the entered one exactly, with case
                // counted, under string ==.
                if (result.Email == Email.Value)
                {
                    SuccessVisible.Value = true;
                }
                else
                {
                    fenreVio.Logger.Log.Error("Api", "Club Activity API Returned Unexpected Results");
                    EmailError.Value = AppStrings.club_signup_error;
                }

            }
            catch (Exception e)
            {
                // Any exception from the existence check or the create call is logged and shown as
                // the generic sign-up error.
                fenreVio.Logger.Log.Error("Api", "Erorr sending email address to Club Activity API", e);
                EmailError.Value = AppStrings.club_signup_error;
            }
            finally
            {
                // This runs on every path, including the early return for an existing user.
                Loading.Value = false;
                idleLogoutService?.SetActive(true);
            }
        }
    }

}
