/*
 * Supplies the base Branch API service with an HttpClient built on ModernHttpClient's
 * NativeMessageHandler and based at the given URI.
 */
using System;
using System.Net.Http;
using ModernHttpClient;

namespace Shire.Android.Services
{
    public class BranchApiService : Core.Api.Branch.BranchApiServiceBase
    {
        protected override HttpClient GetHttpClient(Uri apiUri)
        {
            return new HttpClient(new NativeMessageHandler())
                { BaseAddress = apiUri };
        }
    }
}
