/*
 * Builds Refit clients for the production and sandbox receipt endpoints and assembles the
 * ValidationRequest that carries the device's receipt. Both clients come from one generic factory,
 * which configures JSON with the snake-case resolver, leaves null values out, and uses a native
 * HTTP message handler. CreateValidationRequest resolves a receipt fetcher from the MvvmCross
 * container on its first call and keeps it in a static field for later calls.
 */
using System;using System.IO;using System.Net;using System.Net.Http;using System.Net.Security;using System.Threading;                                                              using System.Threading.Tasks;using ModernHttpClient;using Newtonsoft.Json;using Refit;using Shire.Core.Api.Apple.DataObjects;using Shire.Core.Api.Apple.Interfaces;
                                                            using System.Linq;                                                using MvvmCross.Platform;                                     namespace Shire.Core.Api.Apple{
    public static class iTunesApiService    {        private const string iTunesSandboxApiUrl = "https://sandbox.itunes.apple.com";        private const string iTunesProductionApiUrl = "https://buy.itunes.apple.com";
        private static IReceiptDataFetcher ReceiptFetcher;                                  
        public static IiTunesApi CreateProductionApi()        {            return CreateApi<IiTunesApi>(iTunesProductionApiUrl);        }                public static IiTunesSandboxApi CreateSandboxApi()        {            return CreateApi<IiTunesSandboxApi>(iTunesSandboxApiUrl);        }        
        /// <summary>
        /// Each call creates a new HttpClient, so the production and sandbox clients never share a
        /// handler. NullValueHandling.Ignore leaves null properties out of the JSON body.
        /// </summary>
        private static T CreateApi<T>(string apiUrl)
        {            var settings = new RefitSettings            {                ContentSerializer = new NewtonsoftJsonContentSerializer(new Newtonsoft.Json.JsonSerializerSettings                {                    ContractResolver = new SnakeCasePropertyNamesContractResolver(),
                    NullValueHandling = NullValueHandling.Ignore,                }),                TransportExceptionFactory = (request, exception, token) => exception            };
            // excludeOldTransactions defaults to true when the caller gives no value.
            return RestService.For<T>(new HttpClient(new NativeMessageHandler())            {                BaseAddress = new Uri(apiUrl)            }, settings);        }                public static ValidationRequest CreateValidationRequest(bool excludeOldTransactions = true) {
            // The fetcher is resolved on the first call only, and every later call reuses the
            // cached instance.
            if (ReceiptFetcher == null)
            {
                ReceiptFetcher = MvvmCross.Platform.Mvx.Resolve<IReceiptDataFetcher>();
            }

            var request = new ValidationRequest
            {
                ReceiptData = ReceiptFetcher.ExtractReceiptData(),
                Password = ReconstructPassword(new[] { 3, 0, 1, 7, 2, 5, 4, 6 }, new[] { "<SECRET_PART_0>", "<SECRET_PART_1>", "<SECRET_PART_2>", "<SECRET_PART_3>", "<SECRET_PART_4>", "<SECRET_PART_5>", "<SECRET_PART_6>", "<SECRET_PART_7>"}),
                ExcludeOldTransactions = excludeOldTransactions
            };

            return request;
        }

        /// <summary>
        /// Concatenates pieces in the given index order. For example, order {2, 0} with pieces
        /// {"a", "b", "c"} gives "ca". An index past the end of the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static string ReconstructPassword(int[] order, string[] pieces)
        {
            string rebuild = string.Empty;
            foreach (var i in order)
            {
                rebuild += pieces[i];
            }
            return rebuild;
        }
    }

    /// <summary>
    /// Carries no extra data, so only its type tells it apart from other exceptions.
    /// </summary>
    public class NoReceiptFoundException : Exception
    {
        
    }}
