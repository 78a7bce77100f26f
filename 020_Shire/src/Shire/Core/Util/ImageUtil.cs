/*
 * Downloads image bytes through an Akavache blob cache keyed by the image URL. A cached entry is
 * returned if present; otherwise the bytes are fetched over HTTP and stored for 14 days. With
 * force, the entry is evicted first so a fresh download happens.
 */
using System;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.DeviceInfo;
using Akavache;
using fenreVio.Logger;
using Polly;
using System.Threading;

namespace Shire.Core.Util
{
    public static class ImageUtil
    {
        public async static Task<byte[]> DownloadImageFromUrl(this IBlobCache cache, string imgUrl, bool force = false, CancellationToken token = default)
        {
            if (force)
            {
                await cache.InvalidateObject<byte[]>(imgUrl);
            }

            return await cache.GetOrFetchObject(imgUrl, async () => await FetchImg(imgUrl, token), DateTimeOffset.Now.AddDays(14));
        }

        private async static Task<byte[]> FetchImg(string imgUrl, CancellationToken token)
        {
            using (var client = new HttpClient())
            {
                // The token is checked only before the request starts; the download itself is not
                // given the token.
                token.ThrowIfCancellationRequested();
                // Don't use a retry policy since this isn't strictly foreground work
                // also don't cancel on timeout, this is background stuff
                return await client.GetByteArrayAsync(imgUrl);
            }
        }
    }
}
