/*
 * Reports a video view to the Brightcove metrics endpoint with a single GET and never throws. The
 * account id comes either from an encoded array through TransformString or as a plain string.
 */
using System;
using System.Net.Http;
using fenreVio.Api.Support;
using System.Threading.Tasks;

namespace fenreVio.Api.Brightcove
{
    public class BrightcoveMetricsService : IBrightcoveMetricsService
    {
        HttpClient client;
        string accountId;

        public BrightcoveMetricsService(string[] encodedAccountId, string endpoint = "https://metrics.brightcove.com/v2")
        {
            accountId = encodedAccountId.TransformString();
            client = new HttpClient { BaseAddress = new Uri(endpoint) };
        }
        public BrightcoveMetricsService(string accountId, string endpoint = "https://metrics.brightcove.com/v2")
        {
            this.accountId = accountId;
            client = new HttpClient { BaseAddress = new Uri(endpoint) };
        }

        public async Task SendVideoView(string videoId)
        {
            // This query-only relative URL keeps the base path, so with the default endpoint the
            // request goes to the /v2 path with this query attached.
            var viewRequestUrl = $"?event=video_view&domain=videocloud&account={accountId}&video={videoId}";
            try
            {
                var resp = await client.GetAsync(viewRequestUrl);
                if (resp.IsSuccessStatusCode)
                {
                }
                else
                {
                }
            }
            catch (Exception) { }
            // catch exception, silently discard the stats
        }
    }
}
