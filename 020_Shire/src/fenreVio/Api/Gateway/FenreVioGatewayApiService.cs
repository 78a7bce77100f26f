/*
 * Builds Refit REST clients for the gateway APIs. FenreVioGatewayApiService makes one client for
 * IIFitGatewayApi on its own HttpClient, and it keeps the blob cache it is handed. The setup
 * classes instead take an HttpClient from the caller. Each concrete subclass fixes the interface
 * type T and sets SerializerSettings in its constructor, and GenerateRestService reads those
 * settings when it builds the client. Five setups use the snake-case resolver and ignore nulls,
 * and two use camel-case names.
 */
using System;
using System.Net.Http;
using fenreVio.Api.Util;
using fenreVio.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Refit;

namespace fenreVio.Api.Gateway
{
    public class FenreVioGatewayApiService : IIFitGatewayApiService
    {
        /// <summary>
        /// Default base address for both constructors.
        /// </summary>
        public const string Url = "https://gateway.example";

        public IBlobCacheService CacheService { get; protected set; }

        public IIFitGatewayApi Service { get; protected set; }

        /// <summary>
        /// A null cache is logged, not rejected, and CacheService stays null, but Service is still
        /// built. A call with just one argument resolves to the one-parameter constructor below,
        /// not this one, so the null check and log apply only when a url is passed explicitly.
        /// </summary>
        public FenreVioGatewayApiService(IBlobCacheService cacheService, string url = Url)
        {
            if (cacheService != null)
            {
                CacheService = cacheService;
            }
            else
            {
                Log.Error("Api", "FenreVioGatewayApiService could not resolve IBlobCacheService, image loading will fail, check your Mvx registrations.");
            }

            InitializeService(url);
        }

        /// <summary>
        /// Stores whatever cache it gets, null included, with no logging.
        /// </summary>
        public FenreVioGatewayApiService(IBlobCacheService cacheService)
        {
            CacheService = cacheService;
            InitializeService(Url);
        }

        private void InitializeService(string url)
        {
            // Each instance creates its own HttpClient, and new Uri throws if url is null,
            // relative or malformed, so construction fails before Service is set.
            var gatewayApiClient = new HttpClient { BaseAddress = new Uri(url) };
            // The factory lambda returns the exception it receives unchanged, so no replacement
            // exception is built.
            Service = RestService.For<IIFitGatewayApi>(gatewayApiClient, new RefitSettings { TransportExceptionFactory = (request, exception, token) => exception });
        }
    }

    /// <summary>
    /// Pairs a Refit interface type with the serializer settings used to build its client, so a
    /// caller can create the client and register it under ServiceType.
    /// </summary>
    public abstract class FenreVioGatewayApiSetup
    {
        public abstract Type ServiceType { get; }

        public abstract object GenerateRestService(HttpClient gatewayApiClient);

        /// <summary>
        /// Read only when GenerateRestService runs, so changes after that point do not reach a
        /// client already built.
        /// </summary>
        public JsonSerializerSettings SerializerSettings { get; set; }
    }

    /// <summary>
    /// T must be a Refit interface, because RestService.For generates the implementation from its
    /// attributes.
    /// </summary>
    public class FenreVioGatewayApiSetup<T> : FenreVioGatewayApiSetup where T : class, IGenericFenreVioGatewayApi
    {
        public override Type ServiceType => typeof(T);

        public override object GenerateRestService(HttpClient gatewayApiClient)
        {
            var refitSettings = new RefitSettings
            {
                ContentSerializer = new NewtonsoftJsonContentSerializer(SerializerSettings),
                TransportExceptionFactory = (request, exception, token) => exception,
            };

            // Returned as object, so the caller uses ServiceType to know what it holds.
            var restService = RestService.For<T>(gatewayApiClient, refitSettings);

            return restService;
        }
    }

    /// <summary>
    /// Properties go out in snake case, and null members are left out of request bodies. The
    /// Oreilly, JalneRexUpdates, WolfDashboard and Omnius setups below use these same settings.
    /// </summary>
    public class FenreVioLycanApiGatewayApiSetup : FenreVioGatewayApiSetup<IIFitLycanApi>
    {
        public FenreVioLycanApiGatewayApiSetup()
        {
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new fenreVio.Api.Support.SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };
        }
    }

    public class FenreVioCeolApiGatewayApiSetup : FenreVioGatewayApiSetup<IIFitCeolApi>
    {
        public FenreVioCeolApiGatewayApiSetup()
        {
            // This api needs all the properties CamelCased, while we can't convert the response
            // pass them this way.
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
            };
        }
    }

    public class FenreVioOreillyApiGatewayApiSetup : FenreVioGatewayApiSetup<IIFitOreillyApi>
    {
        public FenreVioOreillyApiGatewayApiSetup()
        {
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new fenreVio.Api.Support.SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };
        }
    }

    // This service is not used in snake case mode but 
    // because the interaction with all the other services is not
    // we need to add this configuration to avoid override any of the previous 
    // values
    public class JalneRexUpdatesSnakeCaseApiSetup : FenreVioGatewayApiSetup<IJalneRexUpdatesApi>
    {
        public JalneRexUpdatesSnakeCaseApiSetup()
        {
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new fenreVio.Api.Support.SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };
        }
    }

    public class FenreVioPsychicApiGatewayApiSetup : FenreVioGatewayApiSetup<IIFitPsychicApi>
    {
        public FenreVioPsychicApiGatewayApiSetup()
        {
            // This api is not converted to snake case.
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
            };
        }
    }

    /// <summary>
    /// Despite its name, this is a setup like the others: it builds an IWolfDashboardService client
    /// and does not implement that interface.
    /// </summary>
    public class WolfDashboardService : FenreVioGatewayApiSetup<IWolfDashboardService>
    {
        public WolfDashboardService()
        {
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new fenreVio.Api.Support.SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };
        }
    }

    public class FenreVioOmniusApiGatewayApiSetup : FenreVioGatewayApiSetup<IIFitOmniusApi>
    {
        public FenreVioOmniusApiGatewayApiSetup()
        {
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new fenreVio.Api.Support.SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };
        }
    }
}
