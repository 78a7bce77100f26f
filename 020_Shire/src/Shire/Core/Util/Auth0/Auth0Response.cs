namespace Shire.Core.Util.Auth0
{
    /// <summary>
    /// The outcome of an Auth0 sign-in: the access token, or the error that stopped it.
    /// </summary>
    public class Auth0Response
    {
        public string AccessToken { get; set; }
        public string Error { get; set; }
    }
}
