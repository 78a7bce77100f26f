/*
 * Builds the maps web service client once and keeps it with the cache, key and language that
 * callers pass on every request. Replies are read with a snake_case resolver, so a name like
 * "formatted_address" binds to FormattedAddress.
 */
using System;
using System.Net.Http;
using Akavache;
using ModernHttpClient;
using Newtonsoft.Json;
using Refit;
using fenreVio.Api.Support;

namespace fenreVio.Api.Google
{
    public class GoogleApiService : IGoogleApiService
    {
        public const string Url = "https://maps.googleapis.com/maps/api";

        public IBlobCache Cache { get; }

        public IGoogleApi Service { get; }

        public string Key { get; }

        public string Language { get; }

        /// <summary>
        /// A null endpoint means the public service; names in the replies are snake_case.
        /// </summary>
        public GoogleApiService(IBlobCache cache, string key, string language = null, string endpoint = null)
        {
            Cache = cache;
            Key = key;
            Language = language;

            // Null JSON values are skipped, so list properties keep their empty default instead of
            // becoming null.
            var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(new JsonSerializerSettings
            {
                ContractResolver = new SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            })) { TransportExceptionFactory = (request, exception, token) => exception };
            // The client uses the platform's native HTTP handler.
            var client = new HttpClient(new NativeMessageHandler()) { BaseAddress = new Uri(endpoint ?? Url) };
            Service = RestService.For<IGoogleApi>(client, settings);
        }
    }
}
