/*
 * Second join step: it collects email, password, first and last name, birthday and an optional
 * activation code, then creates the account. Init turns the incoming Parameters into a User, and
 * the user setter copies that User into the bound fields; UpdateUser copies edits back into it.
 * The validity properties and the Next button state are marked DependsOn on the fields they read.
 * NextCommand first checks any activation code, and a fully discounted code stores its matching
 * store item in membershipSettings. It then creates and logs in the user once, or only updates
 * them on later tries. After a successful creation, the app opens either plan selection or
 * payment, depending on whether an activation code was stored.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Extensions;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Shire.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.MembershipPlan;
using Wolf.Core.ViewModels.Settings.Legal;

namespace Wolf.Core.ViewModels.Prelogin.Join
{
    public class JoinUserDetailsViewModel : BaseViewModel
    {
        private const string Tag = "JoinUserDetails";

        /// <summary>
        /// Carries the first-step fields as strings; Birthday is parsed back into a date in Init.
        /// </summary>
        public class Parameters
        {
            public string Email { get; set; }
            public string Username { get; set; }
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public string Gender { get; set; }
            public string Birthday { get; set; }
            public string Facebook { get; set; }
        }

        private readonly IMembershipSettings membershipSettings;
        private readonly IFenrevioJoinService fenrevioJoin;

        private User _user = new User();
        private User user
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                // The setter reads _user without a null check, so it needs a non-null value; it
                // refreshes every bound field from the new user.
                Email.Value = _user.Email;
                Password.Value = _user.Password;
                FirstName.Value = _user.Firstname;
                LastName.Value = _user.Lastname;
                Birthday.Value = _user.Birthday;
            }
        }

        /// <summary>
        /// The password starts hidden; DoTogglePassword flips this flag.
        /// </summary>
        public readonly INC<bool> PasswordIsHidden = new NC<bool>(true);
        public readonly INC<string> Email = new NC<string>();
        public readonly INC<string> Password = new NC<string>();
        public readonly INC<string> FirstName = new NC<string>();
        public readonly INC<string> LastName = new NC<string>();
        public readonly INC<DateTime?> Birthday = new NC<DateTime?>();

        public readonly INC<bool> IsLoading = new NC<bool>();

        public readonly INC<bool> HasActivationCode = new NC<bool>();
        public readonly INC<string> ActivationCode = new NC<string>();
        public readonly INC<bool> ActivationPopupVisible = new NC<bool>();
        public readonly INC<bool> ActivationCodeError = new NC<bool>();

        public readonly INC<string> ErrorMessage = new NC<string>();

        public readonly INC<bool> FullNameIsValid = new NC<bool>();

        /// <summary>
        /// A birthday exactly thirteen years before today passes, one day later fails, and no date
        /// at all fails.
        /// </summary>
        [DependsOn(nameof(Birthday))]
        public bool BirthdayIsValid => Birthday.Value.HasValue && Birthday.Value <= DateTime.Today.AddYears(-13);

        [DependsOn(nameof(Password))]
        public bool PasswordIsValid => !string.IsNullOrWhiteSpace(Password.Value) && !PasswordTooShort;

        /// <summary>
        /// An empty password does not count as too short, so no short-password error shows before
        /// typing. Seven characters are too short and eight pass. Eight spaces are not too short,
        /// but PasswordIsValid still rejects them as blank.
        /// </summary>
        [DependsOn(nameof(Password))]
        public bool PasswordTooShort => !string.IsNullOrEmpty(Password.Value) && Password.Value.Length < 8;

        [DependsOn(nameof(Email))]
        public bool EmailValid => !string.IsNullOrWhiteSpace(Email.Value) && Email.Value.IsValidEmail();

        /// <summary>
        /// Blank email makes both EmailValid and EmailError false, so no error shows on an empty
        /// field.
        /// </summary>
        [DependsOn(nameof(Email))]
        public bool EmailError => !string.IsNullOrWhiteSpace(Email.Value) && !Email.Value.IsValidEmail();

        /// <summary>
        /// A code counts only when the code option is on, no server error is flagged, and the text
        /// is non-blank and well-formed.
        /// </summary>
        [DependsOn(nameof(ActivationCode), nameof(HasActivationCode), nameof(ActivationCodeError))]
        public bool ActivationCodeValid => !ActivationCodeError.Value && HasActivationCode.Value && !string.IsNullOrWhiteSpace(ActivationCode.Value) && ActivationCode.Value.IsValidActivationCode();

        /// <summary>
        /// The activation code affects the Next button only while HasActivationCode is on.
        /// IsLoading disables the button during a join.
        /// </summary>
        [DependsOn(nameof(HasActivationCode), nameof(ActivationCodeValid), nameof(EmailValid), nameof(PasswordIsValid), nameof(FullNameIsValid), nameof(BirthdayIsValid), nameof(IsLoading))]
        public bool NextButtonEnabled => EmailValid && PasswordIsValid && FullNameIsValid.Value && BirthdayIsValid && !IsLoading.Value && (!HasActivationCode.Value || ActivationCodeValid);

        /// <summary>
        /// Reruns when either name changes. The first name is checked only for empty, so a first
        /// name of only spaces reaches the converter as an empty string after trimming.
        /// </summary>
        [DependsOn(nameof(FirstName), nameof(LastName))]
        public void FullNameValid()
        {
            if (string.IsNullOrEmpty(FirstName.Value) || string.IsNullOrWhiteSpace(LastName.Value))
            {
                FullNameIsValid.Value = false;
                return;
            }
            FullNameIsValid.Value = HumanNameConverter.IsValidFirstLast(FirstName.Value.Trim(), LastName.Value.Trim());
        }


        public ICommand ShowActivationPopup => new MvxCommand(DoShowActivationPopup);

        public ICommand OpenLegal => new MvxCommand(DoOpenLegalPage);

        public ICommand OpenMedicalDisclaimer => new MvxCommand(DoOpenMedicalPage);

        public ICommand OpenFenrevioTermsPage => new MvxCommand(DoOpenFenrevioTermsPage);

        public ICommand OpenFenrevioPrivacyPage => new MvxCommand(DoOpenFenrevioPrivacyPage);

        public ICommand CloseActivationPopup => new MvxCommand(DoHideActivationPopup);

        public ICommand NextCommand => new MvxAsyncCommand(DoJoinViaProvider);

        public ICommand DismissCommand => new MvxCommand(DoClose);

        public ICommand TogglePasswordVisibility => new MvxCommand(DoTogglePassword);

        private readonly fenreVio.Api.IFenrevioApiService fenrevioApi;

        public JoinUserDetailsViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IMembershipSettings membershipSettings, IFenrevioJoinService fenrevioJoin) : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.membershipSettings = membershipSettings;
            this.fenrevioJoin = fenrevioJoin;
        }

        public void Init(Parameters user)
        {
            // A blank birthday string becomes null; any other string goes through DateTime.Parse,
            // which throws if it cannot read it.
            this.user = new User()
            {
                Email = user.Email,
                Username = user.Username,
                Firstname = user.Firstname,
                Lastname = user.Lastname,
                Birthday = string.IsNullOrWhiteSpace(user.Birthday) ? (DateTime?)null : DateTime.Parse(user.Birthday),
                Gender = user.Gender,
                Facebook = user.Facebook,
            };
            // Evaluates the prefilled names right away so FullNameIsValid matches them.
            FullNameValid();
        }

        /// <summary>
        /// Email, birthday and password are always copied back. Names are copied only when
        /// non-blank, so clearing a name field keeps the last name that was stored.
        /// </summary>
        [DependsOn(nameof(Email), nameof(FirstName), nameof(LastName), nameof(Birthday), nameof(Password))]
        private void UpdateUser()
        {
            user.Email = Email.Value;
            user.Birthday = Birthday.Value;
            user.Password = Password.Value;

            //Generate a username based off email
            if (user.Username == null && !string.IsNullOrWhiteSpace(Email.Value))
                user.Username = StringExtensions.UsernameFromEmail(Email.Value, 4);

            if (!string.IsNullOrWhiteSpace(FirstName.Value))
                user.Firstname = FirstName.Value.Trim();

            if (!string.IsNullOrWhiteSpace(LastName.Value))
                user.Lastname = LastName.Value.Trim();
        }

        /// <summary>
        /// Any edit to the code clears the server error flag, which ActivationCodeValid requires to
        /// be false before Next can be enabled again.
        /// </summary>
        [DependsOn(nameof(ActivationCode))]
        private void ClearActivationCodeError()
        {
            ActivationCodeError.Value = false;
        }

        private void DoTogglePassword()
        {
            PasswordIsHidden.Value = !PasswordIsHidden.Value;
        }

        private void DoHideActivationPopup()
        {
            ActivationPopupVisible.Value = false;
        }

        private void DoShowActivationPopup()
        {
            ActivationPopupVisible.Value = true;
        }

        private void DoOpenLegalPage()
        {
            ShowViewModel<LegalListViewModel>();
        }

        private void DoOpenMedicalPage()
        {
            var obj = new ContentDisplayViewModel.NavObject()
            {
                DisplayType = ContentDisplayViewModel.DisplayType.LegalMedicalDisclaimer
            };
            ShowViewModel<ContentDisplayViewModel>(obj);
        }

        private void DoOpenFenrevioTermsPage()
        {
            ShowViewModel<TermsOfUseViewModel>();
        }

        private void DoOpenFenrevioPrivacyPage()
        {
            ShowViewModel<PrivacyPolicyViewModel>();
        }

        protected override void DoClose()
        {
            // Clears any activation code and chosen store item saved by ValidateActivationCode, so
            // they don't carry over after leaving.
            membershipSettings.Reset();
            base.DoClose();
        }

        private async Task DoJoinViaProvider()
        {
            try
            {
                IsLoading.Value = true;
                await ValidateActivationCode();

                // A rejected or unreadable code stops the join before any account is created.
                if (ActivationCodeError.Value)
                    return;

                await CreateOrUpdateUser();
            }
            catch
            {
                ErrorMessage.Value = AppStrings.unable_to_join;
            }
            finally
            {
                IsLoading.Value = false;
            }
        }

        /// <summary>
        /// Set only on LoginResult.Success; after that, a later Next updates the existing account
        /// instead of creating another one.
        /// </summary>
        bool userHasBeenCreated = false;

        /// <summary>
        /// Success navigates onward; each failure result sets its own message. InvalidEmail,
        /// InvalidName and unknown results leave ErrorMessage unchanged.
        /// </summary>
        private void HandleJoinUserDetailsResult(LoginResult result)
        {
            switch (result)
            {
                case LoginResult.Success:
                    userHasBeenCreated = true;
                    NavigateBasedOnJoinResult();
                    break;

                case LoginResult.EmailInUse:
                    ErrorMessage.Value = AppStrings.email_in_use;
                    break;

                case LoginResult.Unknown:
                    ErrorMessage.Value = AppStrings.unable_to_join;
                    break;

                case LoginResult.FacebookError:
                    ErrorMessage.Value = AppStrings.unable_to_join_via_facebook;
                    break;

                case LoginResult.fenreVioLoginError:
                    ErrorMessage.Value = AppStrings.unable_to_join_via_fenrevio;
                    break;

                case LoginResult.InvalidPassword:
                    ErrorMessage.Value = AppStrings.fenrevio_login_page_password_error;
                    break;

                case LoginResult.CreateAccountFailure:
                    ErrorMessage.Value = AppStrings.fenrevio_login_page_unable_to_create_user;
                    break;

                case LoginResult.NetworkError:
                    ErrorMessage.Value = AppStrings.no_network_connectivity;
                    break;

                case LoginResult.ServerError:
                    ErrorMessage.Value = AppStrings.unable_to_join;
                    break;

                case LoginResult.InvalidEmail:
                case LoginResult.InvalidName:
                default:
                    break;
            }
        }

        private async Task CreateOrUpdateUser()
        {
            try
            {
                if (userHasBeenCreated)
                {
                    // The update branch does not go through HandleJoinUserDetailsResult, so it
                    // neither navigates nor sets a result message.
                    user = await user.Update(fenrevioApi);
                }
                else
                {
                    // Item1 replaces the user, which refreshes the bound fields, and Item2 is the
                    // result that decides navigation or the error message.
                    var createResults = await fenrevioJoin.CreateAndLoginUser(user);
                    user = createResults.Item1;
                    HandleJoinUserDetailsResult(createResults.Item2);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, "Problems In `JoinUserDetailViewModel.CreateOrUpdateUser`", ex);
                ErrorMessage.Value = AppStrings.unable_to_join;
            }
        }

        private async Task ValidateActivationCode()
        {
            // Without the code option nothing is checked, and ActivationCodeError keeps its
            // current value.
            if (!HasActivationCode.Value)
                return;

            PromoCode codeData = null;
            try
            {
                codeData = await PromoCode.GetPromoCode(fenrevioApi, ActivationCode.Value, true);
                if (codeData.IsValid)
                    ActivationCodeError.Value = false;
                else
                {
                    Log.Trace(Tag, $"Promo code invalid dates {codeData.StartDate} - {codeData.EndDate}");
                    ActivationCodeError.Value = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                // After an exception, codeData stays null, so the discount check below is skipped.
                Log.Error(Tag, "Error getting promo code", ex.GetBaseException());
                ActivationCodeError.Value = true;
            }

            // Only a 100 percent code stores anything. A 50 percent code passes validation but
            // stores nothing, so NavigateBasedOnJoinResult then opens plan selection.
            if (codeData?.PercentDiscount == 100)
            {
                var sItems = await membershipSettings.GetStoreItems();
                // Picks the first store item whose Id appears in the code's Items; the code and
                // item are saved only when the list is non-empty and such a match exists.
                var fullStoreItem = sItems.FirstOrDefault(sku => codeData.Items.Any(promoCode => promoCode == sku.Id));
                if (sItems.CountSafe() != 0 && fullStoreItem != null)
                {
                    membershipSettings.ActivationCode = ActivationCode.Value;
                    membershipSettings.ChosenStoreItem = fullStoreItem;
                }
            }
        }

        private void NavigateBasedOnJoinResult()
        {
            // With no saved activation code, the user is sent to choose a plan. Otherwise the app
            // goes straight to payment for the store item chosen in ValidateActivationCode.
            if (string.IsNullOrWhiteSpace(membershipSettings.ActivationCode))
            {
                var obj = new BaseSignUpViewModel.NavObject()
                {
                    CameFromLoginOrJoin = true
                };
                ShowViewModel<MembershipPlanViewModel>(obj);
            }
            else
            {
                try
                {
                    ShowViewModel<PaymentBillingInfoViewModel>();
                }
                catch (Exception ex)
                {
                    // A failure to open the payment screen is reported through the activation code
                    // error flag.
                    Log.Error(Tag, "Error using activation code", ex.GetBaseException());
                    ActivationCodeError.Value = true;
                }
            }
        }
    }
}
