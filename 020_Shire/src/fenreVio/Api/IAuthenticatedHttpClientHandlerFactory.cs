/*
 * Creates an AuthenticatedHttpClientHandler from a given API service.
 */
namespace fenreVio.Api
{
    public interface IAuthenticatedHttpClientHandlerFactory
    {
        AuthenticatedHttpClientHandler Create(IFenrevioApiService fenrevioApi);
    }
}
