/*
 * The providers that ISocialShareUtil can share to: Facebook (0) or Twitter (1).
 */
namespace Shire.Core.Util.Share
{
    public enum SocialShareProvider
    {
        Facebook,
        Twitter
    }
}
