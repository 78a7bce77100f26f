/*
 * Estimates download speed by starting the given number of concurrent downloads of one file and
 * averaging each download's kilobytes per second.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using Shire.Core.Services;

namespace Shire.Core.Util
{
    public class DetermineBandwidthService : IDetermineBandwidthService
    {
        public const string Img500kb = "http://speedtest.example/misc/speed-test.jpg";


        readonly HttpClient client;

        public DetermineBandwidthService(HttpClient client = null)
        {
            this.client = client ?? new HttpClient();
        }

        public async Task<double> DetermineKilobytesPerSecond(int files = 1, string targetRemoteFile = Img500kb)
        {
            var downloadTasks = new List<Task<double>>();

            for (int i = 0; i < files; i++)
            {
                var task = DownloadFile(targetRemoteFile);
                downloadTasks.Add(task);
            }

            // With files set to 0 the list is empty, and Average throws InvalidOperationException.
            var tasks = await Task.WhenAll(downloadTasks);

            return tasks.ToList().Average();
        }

        private async Task<double> DownloadFile(string targetRemoteFile)
        {
            var watch = new Stopwatch();
            watch.Start();

            // The timed span is the whole GetAsync call, including waiting for the response.
            var resp = await client.GetAsync(targetRemoteFile);

            watch.Stop();

            var size = resp.Content.Headers.ContentLength ?? 0;
            resp.Dispose();

            // Integer division drops the remainder, e.g. 500999 bytes give 500 KB, and over 2000
            // ms that is 250 KB/s; a missing Content-Length counts as 0.
            var kilobytes = size / 1000;

            var seconds = watch.ElapsedMilliseconds / 1000.0;

            return kilobytes / (double)seconds;
        }
    }
}
