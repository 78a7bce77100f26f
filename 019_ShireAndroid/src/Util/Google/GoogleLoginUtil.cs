/*
 * Runs Google sign-in from a fragment and builds a GoogleProfile. Initialize must be called first.
 * SignIn launches the sign-in activity and returns a task, and the host must forward activity
 * results to OnActivityResult. On success, RetrieveProfileInformation connects apiClient and waits
 * for the connection callbacks. It then runs GetToken on a worker thread, which may launch a
 * consent screen whose result re-runs GetToken. Finally it loads the person record and completes
 * signInCompletion. The three TaskCompletionSource fields are the shared state that links these
 * callbacks to the awaiting code.
 */
using Java.Lang;

using Android.App;
using Android.OS;
using Android.Gms.Common.Apis;
using Android.Content;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Plus;
using Android.Accounts;
using Android.Gms.Auth;

using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Util.Google;
using System;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace Shire.Android.Util.Google
{
    //https://developers.google.com/identity/sign-in/android/start-integrating
    //https://developers.google.com/+/mobile/android/people#get_the_users_email_address
    //https://developer.android.com/training/basics/intents/result.html
    public class GoogleLoginUtil : Java.Lang.Object, IGoogleLoginUtil, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        /// <summary>
        /// The two request codes let OnActivityResult tell the sign-in result apart from the
        /// consent-screen result.
        /// </summary>
        private const int GoogleLoginRequest = 9001;
        private const int GooglePermissionRequest = 9090;

        private GoogleSignInOptions signInOptions;
        private GoogleApiClient apiClient;
        private TaskCompletionSource<GoogleProfile> signInCompletion;
        private TaskCompletionSource<bool> connectionCompletion;
        private TaskCompletionSource<string> tokenCompletion;
        /// <summary>
        /// This limits the consent prompt to once per token attempt. It is reset before each
        /// attempt in RetrieveProfileInformation.
        /// </summary>
        private bool permissionRequested;
        private Fragment fragment;

        public void Initialize(Fragment fragment)
        {
            this.fragment = fragment;
            signInOptions = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
                .RequestEmail()
                .RequestProfile()
                .Build();

            apiClient = new GoogleApiClient.Builder(fragment.Activity)
                .AddApi(Auth.GOOGLE_SIGN_IN_API, signInOptions)
                .AddApi(PlusClass.API)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .Build();
        }

        public void OnActivityResult(int requestCode, Intent data)
        {
            // When the consent screen returns, the token is fetched again. If consent is still
            // needed, the second UserRecoverableAuthException completes the token task with null.
            if (requestCode == GooglePermissionRequest)
            {
                Task.Factory.StartNew(GetToken);
            }

            if (requestCode != GoogleLoginRequest)
            {
                return;
            }
            var result = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
            if (result.IsSuccess)
            {
                // The profile is delivered through signInCompletion, not through a return value.
                RetrieveProfileInformation(result.SignInAccount);
            }
            else
            {
                signInCompletion?.TrySetResult(null);
            }
        }

        private async Task RetrieveProfileInformation(GoogleSignInAccount signInAccount)
        {
            try
            {
                // The source is created before Connect so that the connection callbacks complete
                // this attempt. TrySetResult ignores any later callbacks.
                connectionCompletion = new TaskCompletionSource<bool>();
                apiClient.Connect(2);
                var isConnected = await connectionCompletion.Task;
                if (!isConnected)
                {
                    signInCompletion?.TrySetResult(null);
                    return;
                }

                tokenCompletion = new TaskCompletionSource<string>();
                permissionRequested = false;
                // GetToken blocks while it fetches the token, so it runs off the calling thread.
                // This method waits on tokenCompletion instead.
                Task.Factory.StartNew(GetToken);
                var serverAuthCode = await tokenCompletion.Task;
                if (serverAuthCode == null)
                {
                    signInCompletion?.TrySetResult(null);
                    return;
                }

                var result = await PlusClass.PeopleApi.LoadAsync(apiClient, new[] { signInAccount.Id });
                // Only the first person in the buffer is used, because a single account id was
                // requested.
                var person = result?.PersonBuffer.First();
                if (person == null)
                {
                    signInCompletion.TrySetResult(null);
                    return;
                }

                var birthday = person.HasBirthday ? person.Birthday : string.Empty;
                var givenName = person.HasName && person.Name.HasGivenName ? person.Name.GivenName : string.Empty;
                var familyName = person.HasName && person.Name.HasFamilyName ? person.Name.FamilyName : string.Empty;
                // Gender code 0 maps to "male" and any other code maps to "female". An empty
                // string is used when the person has no gender.
                var gender = person.HasGender ? (person.Gender == 0 ? "male" : "female") : string.Empty;

                var profile = new GoogleProfile
                {
                    IdToken = serverAuthCode,
                    Birthday = birthday,
                    Email = signInAccount.Email,
                    FirstName = givenName,
                    LastName = familyName,
                    Gender = gender
                };

                signInCompletion?.TrySetResult(profile);
            }
            catch (System.Exception e)
            {
                Log.Error("Api", e.Message, null);
                signInCompletion?.TrySetResult(null);
            }
            finally
            {
                // The client is disconnected on every path, including early returns and
                // exceptions.
                apiClient.Disconnect();
            }
        }

        /// <summary>
        /// The same user object is returned unchanged when sign-in yields null or throws. Profile
        /// fields that are null are stored as empty strings.
        /// </summary>
        public async Task<User> GetUserInfo(User user)
        {
            try
            {
                var userInfo = await SignIn();
                if (userInfo == null)
                {
                    return user;
                }

                user.Firstname = userInfo.FirstName ?? string.Empty;
                user.Lastname = userInfo.LastName ?? string.Empty;
                user.Gender = userInfo.Gender;
                user.Firstname = userInfo.FirstName ?? string.Empty;
                user.Google = userInfo.IdToken ?? string.Empty;
                // A blank birthday becomes null. If DateTime.Parse throws, the exception is caught
                // below, and the user is returned with the fields assigned before this line
                // already changed.
                user.Birthday = !string.IsNullOrWhiteSpace(userInfo.Birthday) ? DateTime.Parse(userInfo.Birthday) : (DateTime?)null;
                user.Email = userInfo.Email ?? string.Empty;

                return user;
            }
            catch (System.Exception ex)
            {
                Log.Error("Api", "Exception getting user info from Google", ex.GetBaseException());
            }

            return user;
        }

        //https://developers.google.com/+/mobile/android/sign-in
        //http://stackoverflow.com/questions/19546027/how-to-get-access-token-for-google-social-plus-login-on-android?rq=1
        private void GetToken()
        {
            try
            {
                // Builds an "oauth2:" scope string holding two scopes separated by a space.
                var scopes = string.Format("oauth2:{0} {1}", "https://www.googleapis.com/auth/plus.login", "profile");
                var account = new Account(PlusClass.AccountApi.GetAccountName(apiClient), "com.google");
                var token = GoogleAuthUtil.GetToken(fragment.Activity, account, scopes, new Bundle());
                tokenCompletion?.TrySetResult(token);
            }
            catch (UserRecoverableAuthException e1)
            {
                if (permissionRequested)
                {
                    tokenCompletion?.TrySetResult(null);
                    return;
                }
                permissionRequested = true;
                // The token task stays pending until the consent result reaches OnActivityResult,
                // which calls this method again.
                fragment.StartActivityForResult(e1.Intent, GooglePermissionRequest);
            }
            catch (System.Exception e2)
            {
                Log.Error("Api", e2.Message, null);
                tokenCompletion?.TrySetResult(null);
            }
        }

        #region Google API 

        /// <summary>
        /// This replaces any earlier signInCompletion, so a previously returned task is no longer
        /// completed by later results.
        /// </summary>
        public Task<GoogleProfile> SignIn()
        {
            signInCompletion = new TaskCompletionSource<GoogleProfile>();
            var intent = Auth.GoogleSignInApi.GetSignInIntent(apiClient);
            fragment.StartActivityForResult(intent, GoogleLoginRequest);
            return signInCompletion.Task;
        }

        #region IConnectionCallbacks

        /// <summary>
        /// Connected resolves the pending connection wait with true. Suspension and failure, below,
        /// resolve it with false, which makes RetrieveProfileInformation complete sign-in with
        /// null.
        /// </summary>
        public void OnConnected(Bundle connectionHint)
        {
            connectionCompletion?.TrySetResult(true);
        }

        public void OnConnectionSuspended(int cause)
        {
            connectionCompletion?.TrySetResult(false);
        }

        #endregion

        #region IOnConnectionFailedListener

        public void OnConnectionFailed(global::Android.Gms.Common.ConnectionResult result)
        {
            connectionCompletion?.TrySetResult(false);
        }

        #endregion

        #endregion
    }
}
