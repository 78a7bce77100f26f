/*
 * Builds an AuthenticatedHttpClientHandler for a given API service through an overridable Create
 * method.
 */
namespace fenreVio.Api
{
    public class AuthenticatedHttpClientHandlerFactory : IAuthenticatedHttpClientHandlerFactory
    {
        public virtual AuthenticatedHttpClientHandler Create(IFenrevioApiService fenrevioApi)
        {
            return new AuthenticatedHttpClientHandler(fenrevioApi);
        }
    }
}
