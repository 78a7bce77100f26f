/*
 * Shares a message and a URI through the chosen provider and returns a bool.
 */
using System.Threading.Tasks;

namespace Shire.Core.Util.Share
{
    public interface ISocialShareUtil
    {
        Task<bool> Share(SocialShareProvider type, string message, string uri);
    }
}
