/*
 * Reports a bad API response with its method, status, URI, request and response.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace fenreVio.Api
{
	public interface IApiAnalytics
	{
		Task BadAPIResponse(string method, HttpStatusCode statusCode, Uri requestUri, string request, string response);
	}
}
