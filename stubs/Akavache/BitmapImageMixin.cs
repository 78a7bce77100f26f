// Stands in for Akavache's image helpers: an image downloaded once, kept in the cache, and loaded
// through Splat's BitmapLoader.
using System;
using System.IO;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Splat;

namespace Akavache
{
    public static class BitmapImageMixin
    {
        static readonly HttpClient http = new HttpClient();

        /// <summary>The image at url, from the cache unless fetchAlways (then downloaded and stored).</summary>
        public static IObservable<IBitmap> LoadImageFromUrl(this IBlobCache blobCache, string url, bool fetchAlways = false,
            float? desiredWidth = null, float? desiredHeight = null, DateTimeOffset? expiration = null)
        {
            IObservable<byte[]> download = Observable.FromAsync(async () =>
            {
                var bytes = await http.GetByteArrayAsync(url).ConfigureAwait(false);
                await blobCache.Insert(url, bytes, expiration);
                return bytes;
            });
            var bytesFor = fetchAlways
                ? download
                : blobCache.Get(url).Catch<byte[], System.Collections.Generic.KeyNotFoundException>(_ => download);
            return bytesFor.SelectMany(bytes => BitmapLoader.Current.Load(new MemoryStream(bytes), desiredWidth, desiredHeight).ToObservable());
        }
    }
}
