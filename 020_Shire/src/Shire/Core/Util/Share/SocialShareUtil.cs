/*
 * Sends a share request to the Facebook or Twitter provider picked by an enum value. Derived
 * classes pass both providers to the constructor, which builds a fixed map from provider kind to
 * provider. Share looks up the kind in that map and returns the awaited result of that provider.
 */
using Shire.Core.Util.Facebook;
using Shire.Core.Util.Share;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Util.Share
{
    public abstract class SocialShareUtil : ISocialShareUtil
    {
        /// <summary>
        /// The reference is readonly, but the dictionary itself can still be changed by derived
        /// classes because it is protected.
        /// </summary>
        protected readonly Dictionary<SocialShareProvider, IShareProvider> shareMapping;

        protected readonly IFacebookShareProvider facebookShare;
        protected readonly ITwitterShareProvider twitterShare;

        protected SocialShareUtil(IFacebookShareProvider facebookShare, ITwitterShareProvider twitterShare)
        {
            this.twitterShare = twitterShare;
            this.facebookShare = facebookShare;

            this.shareMapping = new Dictionary<SocialShareProvider, IShareProvider>
            {
                { SocialShareProvider.Facebook, this.facebookShare },
                { SocialShareProvider.Twitter, this.twitterShare }
            };
        }

        public async Task<bool> Share(SocialShareProvider type, string message, string uri)
        {
            // An enum value with no entry throws instead of returning false, so callers must
            // handle the exception.
            if (!this.shareMapping.ContainsKey(type))
            {
                throw new InvalidOperationException("Share type " + type + " does not have a mapping");
            }

            return await this.shareMapping[type].Share(message, uri);
        }
    }
}
