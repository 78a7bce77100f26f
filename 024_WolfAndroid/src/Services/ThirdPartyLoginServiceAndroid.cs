using fenreVio.Api;
using Shire.Android.Util.Google;
using Shire.Core.Services.Login;
using Shire.Core.Util.Facebook;

namespace Wolf.Android.Services
{
    /// <summary>
    /// The onboarding's third-party sign-in on Android: Google through 019's Play-services login; the app carries no
    /// Facebook SDK, so it has no Facebook login util and a Facebook sign-in ends as a failed login.
    /// </summary>
    public class ThirdPartyLoginServiceAndroid : ThirdPartyLoginService<IFacebookLoginUtil, GoogleLoginUtil>
    {
        public ThirdPartyLoginServiceAndroid(IFenrevioApiService api) : base(api, null, new GoogleLoginUtil())
        {
        }

        public override void Dispose() => GoogleUtil.Dispose();
    }
}
