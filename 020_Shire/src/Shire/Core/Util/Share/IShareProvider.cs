using System.Threading.Tasks;

namespace Shire.Core.Util.Share
{
    public interface IShareProvider
    {
        /// <summary>
        /// Shares text and an optional URI across a social network
        /// </summary>
        /// <returns><c>true</c>, if the stuff was successfully shared, <c>false</c> otherwise.</returns>
        Task<bool> Share(string message, string uri);
    }
}
