namespace Shire.Core.Util.Share
{
    /// <summary>
    /// Shares to Twitter; the platform layer implements it.
    /// </summary>
    public interface ITwitterShareProvider : IShareProvider
    {
    }
}
