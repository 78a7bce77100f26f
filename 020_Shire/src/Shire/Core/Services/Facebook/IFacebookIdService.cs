namespace Shire.Core.Services.Facebook
{
    public interface IFacebookIdService
    {
        /// <summary>
        /// If this is null or empty, Facebook Logins / related functionality should be disabled
        /// </summary>
        string FacebookAppId { get; }
    }
}
