/*
 * Builds Refit clients for the Branch link API. CreateProductionApi fixes the base address,
 * CreateApi pairs an HttpClient supplied by a subclass with Newtonsoft settings, and
 * CreateBranchLinkRequest shapes the request object those clients send.
 */
using System;
using System.Net.Http;
using ModernHttpClient;
using Newtonsoft.Json.Serialization;
using Refit;
using Shire.Core.Api.Branch.DataObjects;
using Shire.Core.Api.Branch.Interfaces;

namespace Shire.Core.Api.Branch
{
    public abstract class BranchApiServiceBase : IBranchApiService
    {
        private const string BranchUrl = "https://api2.branch.io";

        public IBranchApi CreateProductionApi()
        {
            return CreateApi<IBranchApi>(BranchUrl);
        }

        T CreateApi<T>(string apiUrl)
        {
            // Properties without attributes are written in snake_case and null properties are
            // omitted; explicit JsonProperty names on the DTOs take precedence over the resolver.
            var refitSettings = new RefitSettings
            {
                ContentSerializer = new NewtonsoftJsonContentSerializer(new Newtonsoft.Json.JsonSerializerSettings
                {
                    ContractResolver = new SnakeCasePropertyNamesContractResolver(),
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                })
            };

            var httpClient = GetHttpClient(new Uri(apiUrl));

            return RestService.For<T>(httpClient, refitSettings);
        }

        /// <summary>
        /// Subclasses decide how the HttpClient for apiUri is built, and Refit issues every request
        /// through that client.
        /// </summary>
        protected abstract HttpClient GetHttpClient(Uri apiUri);

        public BranchLinkRequest CreateBranchLinkRequest(string branchKey, string shortLink, string os)
        {
            return new BranchLinkRequest()
            {
                BranchKey = branchKey,
                OS = os,
                PushIdentifier = shortLink
            };
        }
    }
}
