/*
 * Provides shared helpers for web-backed data objects: converting DateTimes to Unix milliseconds,
 * parking an object in an Akavache cache for later creation when the device is offline, and a
 * retry policy for web calls.
 */
using System;
using Polly;
using System.Threading.Tasks;
using System.Net.Http;
using Refit;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using fenreVio.Logger;
using Akavache;
using Plugin.Connectivity;
using System.Reactive.Linq;
using fenreVio.Api.Support;

namespace fenreVio.Api.DataObjects {
    public class WebDataObject {
        /// <summary>
        /// Kind is Unspecified, so Subtract ignores time zones; a local DateTime passed in is
        /// turned into UTC first, so it is measured as the instant it names.
        /// </summary>
        protected static DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0);
        /// <summary>
        /// Returns whole milliseconds since the epoch, never null; for example, 1970-01-01 00:00:01
        /// UTC gives 1000.
        /// </summary>
        public static long? DateTimeToUnix(DateTime dateTime) {
            return (long)(dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime).Subtract(Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// The object must itself be a T, because it is cast with `as` and stored as the pending
        /// item.
        /// </summary>
        protected async Task CheckPendingCreateConnectivity<T>(IBlobCache cache, string userId, bool ifDisconnectedTryAgainLater) where T : WebDataObject, IPendingCreate {
            if (ifDisconnectedTryAgainLater && !CrossConnectivity.Current.IsConnected) {
                (this as T).RequestingUserId = userId;
                // Keys share the "pending" prefix plus a local round-trip timestamp; entries
                // expire after 30 days.
                var pci = new PendingCreateItem<T> { PendingItem = this as T, Key = "pending" + DateTime.Now.ToString("O") };
                await cache.InsertObject<PendingCreateItem<T>>(pci.Key, pci, DateTimeOffset.Now.AddDays(30));
                // Throwing after caching stops the caller's upload; when connected, or the flag is
                // false, the method does nothing.
                throw new ConnectivityException("not connected, will try to upload later");
            }
        }
        /// <summary>
        /// Retries a WebException up to three times, waiting 2, 4, then 8 seconds.
        /// </summary>
        public static Polly.AsyncPolicy DefaultPolicy = Polly.Policy.Handle<System.Net.WebException>().WaitAndRetryAsync(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
    }
}
