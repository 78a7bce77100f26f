using Shire.Core.Util.Share;

namespace Shire.Core.Util.Facebook
{
    /// <summary>
    /// Shares to Facebook; the platform layer implements it.
    /// </summary>
    public interface IFacebookShareProvider : IShareProvider
    {
    }
}
