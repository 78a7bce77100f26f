/*
 * Creates an AuthenticatedHttpClientHandler from basic-auth text and callbacks supplying token,
 * gzip choice and login state.
 */
using System;
using System.Threading.Tasks;

namespace fenreVio.Api
{
	public interface IAuthenticatedHttpClientHandlerFactory
	{
		AuthenticatedHttpClientHandler Create(Func<Task<string>> getToken, string basicAuth, Func<bool> gzipPostData, Func<bool> hasLoggedInUser);
	}
}
