/*
 * Pairs a Refit-generated gateway API client with a blob cache service. Both constructors store
 * the cache and build the client over a new HttpClient whose base address is the given URL or the
 * default one. A call that passes only the cache binds to the one-parameter constructor, so the
 * null check and log run only when a URL is passed explicitly.
 */
using System;
using Akavache;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using Refit;
using fenreVio.Logger;
using System.Net.Http;

namespace fenreVio.Api.Gateway
{
	public class FenreVioGatewayApiService : IIFitGatewayApiService
	{
		public const string Url = "https://gateway.fitness.example";

		public IBlobCacheService CacheService { get; protected set; }

		public IIFitGatewayApi Service { get; protected set; }

		public FenreVioGatewayApiService(IBlobCacheService cacheService, string url = Url)
		{
			if (cacheService != null)
			{
				CacheService = cacheService;
			}
			else
			{
				// CacheService is left null here, but the API client is still built below.
				Log.Error("Api", "FenreVioGatewayApiService could not resolve IBlobCacheService, image loading will fail, check your Mvx registrations.");
			}

			InitializeService(url);
		}

		public FenreVioGatewayApiService(IBlobCacheService cacheService)
		{
			CacheService = cacheService;
			InitializeService(Url);
		}

        void InitializeService(string url)
        {
            var httpClient = new HttpClient {BaseAddress = new Uri(url)};
            // The transport exception factory returns the exception it receives unchanged.
            Service = RestService.For<IIFitGatewayApi>(httpClient, new RefitSettings { TransportExceptionFactory = (request, exception, token) => exception });
        }
    }
}
