/*
 * Adapts the shared social-share helper to Android. Setting Activity passes the activity on to the
 * Facebook and Twitter providers. Activity results are forwarded to every mapped provider that
 * handles them.
 */
namespace Shire.Android.Util.Share
{
    using global::Android.App;
    using global::Android.Content;
    using Core.Util.Facebook;
    using Core.Util.Share;
    using Facebook;
    using Twitter;

    public class AndroidSocialShareUtil : SocialShareUtil
    {
        private Activity _activity;

        public Activity Activity
        {
            get => _activity;
            // The setter requires the injected providers to be the Android FacebookShareProvider
            // and TwitterShareProvider, or its casts throw.
            set
            {
                _activity = value;
                ((FacebookShareProvider)facebookShare).Activity = value;
                ((TwitterShareProvider)twitterShare).Activity = value;
            }
        }

        public AndroidSocialShareUtil(IFacebookShareProvider facebookShare, ITwitterShareProvider twitterShare)
            : base(facebookShare, twitterShare) { }
        
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            foreach (var shareProvider in this.shareMapping.Values)
            {
                // Providers without IActivityResultCallback are skipped; the rest each get every
                // result and filter by request code themselves.
                if (shareProvider is IActivityResultCallback activityShareProvider)
                {
                    activityShareProvider.OnActivityResult(requestCode, resultCode, data);
                }
            }
        }
    }
}
