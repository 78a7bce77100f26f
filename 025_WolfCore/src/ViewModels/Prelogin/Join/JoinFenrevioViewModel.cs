/*
 * Collects the email for a new account, either typed and checked with the server or taken from a
 * Facebook profile, and then opens JoinUserDetailsViewModel with the user's fields packed into its
 * Parameters. On the typed path, DoTryContinueToNext runs DoCheckEmailValid, which calls
 * DoCheckEmailAvailability. Together they set ErrorMessage, EmailValid and EmailError, and the app
 * moves on only when the server reports the email as available. On the Facebook path,
 * DoJoinViaFacebook records the provider and hands a fetch delegate to DoThirdPartyJoin. That
 * method replaces the shared user with the result and turns exceptions into messages looked up by
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Google;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Prelogin.Login;
using Wolf.Core.ViewModels.PreLogin;
using Wolf.Core.ViewModels.Settings.Legal;
using fenreVio.Extensions;

namespace Wolf.Core.ViewModels.Prelogin.Join
{
    public partial class JoinFenrevioViewModel : WifiStateAndPingViewModel
    {
        public IThirdPartyLoginService ThirdPartyLoginService { get; private set; }

        /// <summary>
        /// Starts as a non-null User so DoCheckEmailAvailability and DoThirdPartyJoin can use it
        /// before any profile has been fetched.
        /// </summary>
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
                // Replacing the user, for example with a Facebook profile, pushes its email into
                // the bound field; a null user sets the field to null.
                EmailText.Value = _user?.Email;
            }
        }

        //Errors
        public readonly INC<string> EmailText = new NC<string>();
        public readonly INC<string> ErrorMessage = new NC<string>();
        public readonly INC<bool> EmailValid = new NC<bool>();
        public readonly INC<bool> EmailError = new NC<bool>();

        /// <summary>
        /// Must be set before DoThirdPartyJoin runs, because its catch blocks use it both in the
        /// log text and as the key into the two message dictionaries.
        /// </summary>
        LoginProvider provider;

        private readonly IFenrevioUserExistenceService userExistence;

        /// <summary>
        /// Only Facebook has an entry here and in AlreadyInUseMessage, so any provider passed
        /// through DoThirdPartyJoin needs a key in both.
        /// </summary>
        public static Dictionary<LoginProvider, string> CantJoinMessage = new Dictionary<LoginProvider, string>()
        {
            { LoginProvider.Facebook, AppStrings.unable_to_join_via_facebook },
        };

        public static Dictionary<LoginProvider, string> AlreadyInUseMessage = new Dictionary<LoginProvider, string>()
        {
            { LoginProvider.Facebook, AppStrings.cant_join_facebook_account_already_in_use },
        };

        public JoinFenrevioViewModel(ILocalSettings localSettings, IFenrevioUserExistenceService userExistence, IThirdPartyLoginService thirdPartyLoginService) : base(localSettings)
        {
            this.userExistence = userExistence;
            ThirdPartyLoginService = thirdPartyLoginService;
        }

        public ICommand TryContinueToNext
        {
            get
            {
                // A new command object is built on every get.
                return new MvxAsyncCommand(DoTryContinueToNext);
            }
        }

        private async Task DoCheckEmailValid()
        {
            if (!CheckWifiAndUpdateUI())
                return;

            // Reset first, so a true value left from an earlier check does not survive a failed
            // format check.
            EmailValid.Value = false;

            if (userExistence.CheckEmailFormat(EmailText.Value))
            {
                // DoCheckEmailAvailability sets the message and error flags itself, so only
                // EmailValid is updated here.
                EmailValid.Value = (await DoCheckEmailAvailability()) == LoginResult.EmailAvailable;
            }
            else
            {
                ErrorMessage.Value = AppStrings.invalid_email_address;
                // EmailValid is false on this branch, so EmailError always becomes true here.
                EmailError.Value = !EmailValid.Value;
            }

            IsLoading.Value = false;
        }

        public IMvxAsyncCommand FacebookJoin
        {
            get
            {
                // The null argument gives no can-execute check, and false stops a second join from
                // starting while one is still running.
                return new MvxAsyncCommand(DoJoinViaFacebook, null, false);
            }
        }

        Task DoJoinViaFacebook()
        {
            provider = LoginProvider.Facebook;
            return DoThirdPartyJoin(async currentUser =>
            {
                // The access token has to be generated and cached before the profile can be read.
                await ThirdPartyLoginService.GenerateAndCacheFacebookAccessToken();
                return await ThirdPartyLoginService.GetUserInfoFromFacebook(currentUser);
            });
        }

        async Task DoThirdPartyJoin(Func<User, Task<User>> join)
        {
            // When offline, a no-wifi dialog is shown and the method returns without touching
            // IsLoading or the error state.
            if (!connectivity.IsConnected)
            {
                var paramObject = ShireViewParams.DialogView<NoWifiDialogViewModel>(false);
                ShowLoginViewModel(null, paramObject);
                return;
            }

            try
            {
                EmailError.Value = false;
                IsLoading.Value = true;
                // The delegate gets the current user, and whatever it returns replaces it, which
                // also refreshes EmailText.
                user = await join(user);
                ShowLoginViewModel(CreateParamatersObject(user), ShireViewParams.ChildView<JoinUserDetailsViewModel>());
            }
            catch (ArgumentNullException ex)
            {
                Log.Error("Api", $"Unable to join via {provider.ToString()}", ex.GetBaseException());
                ErrorMessage.Value = CantJoinMessage[provider];
            }
            catch (Exception ex)
            {
                Log.Error("Api", $"Unable to join via {provider.ToString()}", ex.GetBaseException());
                ErrorMessage.Value = AlreadyInUseMessage[provider];
            }
            finally
            {
                IsLoading.Value = false;
            }
        }

        async Task<LoginResult> DoCheckEmailAvailability()
        {
            // The typed email is copied into the user so that CreateParamatersObject passes it on.
            user.Email = EmailText.Value;

            LoginResult result = await userExistence.CheckEmailUsernameAvailability(user.Email);
            // A network error still sets a message but leaves EmailError false. EmailInUse gives
            // EmailValid false and EmailError true, while NetworkError gives both flags false.
            bool showError = result != LoginResult.NetworkError;

            switch (result)
            {
                case LoginResult.EmailInUse:
                    ErrorMessage.Value = AppStrings.email_in_use;
                    break;

                case LoginResult.NetworkError:
                    ErrorMessage.Value = AppStrings.no_network_connectivity;
                    break;

                case LoginResult.InvalidEmail:
                case LoginResult.ServerError:
                    ErrorMessage.Value = AppStrings.invalid_email_address;
                    break;

                case LoginResult.EmailAvailable:
                    break;

                default:
                    ErrorMessage.Value = AppStrings.unable_to_join;
                    break;
            }

            EmailValid.Value = result == LoginResult.EmailAvailable;
            EmailError.Value = !EmailValid.Value && showError;

            return result;
        }

        private async Task DoTryContinueToNext()
        {
            if (!CheckWifiAndUpdateUI())
                return;

            await DoCheckEmailValid();

            // Goes on only when the format check and the availability check both passed.
            if (!EmailValid.Value)
                return;

            ShowLoginViewModel(CreateParamatersObject(user), ShireViewParams.ChildView<JoinUserDetailsViewModel>());
        }

        /// <summary>
        /// Birthday is a nullable date, so a missing birthday becomes an empty string, which Init
        /// in JoinUserDetailsViewModel turns back into null. A present date is formatted here and
        /// read back with DateTime.Parse.
        /// </summary>
        public static JoinUserDetailsViewModel.Parameters CreateParamatersObject(User user) => new JoinUserDetailsViewModel.Parameters()
        {
            Email = user.Email,
            Username = user.Username,
            Firstname = user.Firstname,
            Lastname = user.Lastname,
            Birthday = user.Birthday.ToString(),
            Gender = user.Gender,
            Facebook = user.Facebook,
        };

        public bool IsBuiltIn { get { return localSettings.IsBuiltIn; } }

        public override void Dispose()
        {
            // Disposes and clears the third-party service before the base class cleans up.
            ThirdPartyLoginService?.Dispose();
            ThirdPartyLoginService = null;

            base.Dispose();
        }
    }
}
