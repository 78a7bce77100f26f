using Android.Content;
using fenreVio.Api;
using Shire.Android.Util.Google;
using Shire.Core.Services.Login;
using Shire.Core.Util.Facebook;

namespace Wolf.Android
{
    /// <summary>
    /// The onboarding's third-party sign-in on Android: Google through 019's Play-services login; the app carries no
    /// Facebook SDK, so it has no Facebook login util and a Facebook sign-in ends as a failed login.
    /// </summary>
    public class AndroidThirdPartyLoginService : ThirdPartyLoginService<IFacebookLoginUtil, GoogleLoginUtil>
    {
        public AndroidThirdPartyLoginService(IFenrevioApiService api) : base(api, null, new GoogleLoginUtil())
        {
        }

        /// <summary>
        /// The sign-in screen that starts the Google sign-in and forwards its activity results here.
        /// </summary>
        public void Initialize(AndroidX.Fragment.App.Fragment fragment) => GoogleUtil.Initialize(fragment);

        public void OnResult(int requestCode, int resultCode, Intent data) => GoogleUtil.OnActivityResult(requestCode, data);

        public override void Dispose() => GoogleUtil.Dispose();
    }
}
