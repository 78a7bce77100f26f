/*
 * Estimates download bandwidth by streaming a test file for a flag-set duration and maps the
 * measured rate to a video quality. The constructor reads the URL, duration, buffer size and
 * default quality from feature flags once. DetermineVideoQuality reads the response in chunks
 * until the time runs out or the stream ends. It converts bytes and elapsed time to megabits per
 * second and looks up the quality for that rate. Cancellation is rethrown to the caller. Other
 * failures and a stream that yields no bytes fall back to the default quality, with a failure
 * event sent to analytics.
 */
using Shire.Core.Hollywood;
using Shire.Core.Services;
using Shire.Core.Source.ErrorHandling;
using fenreVio.Logger;
using fenreVio.Video;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Hollywood.Analytics;

namespace Wolf.Core.Hollywood
{
    public class WorkoutVideoSpeedTest : IWorkoutVideoSpeedTest
    {
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IWolfAnalytics wolfAnalytics;
        private readonly int bufferByteSize;
        private readonly int testDurationMs;
        private readonly string speedTestUrl;
        private readonly VideoQuality defaultQuality;

        public WorkoutVideoSpeedTest(IFeatureFlagManager featureFlagManager, IWolfAnalytics wolfAnalytics)
        {
            this.featureFlagManager = featureFlagManager;
            this.wolfAnalytics = wolfAnalytics;
            // The flag holds seconds; a value of 5 gives a 5000 ms test.
            testDurationMs = featureFlagManager.GetInt(FeatureFlags.VideoSpeedTestSeconds) * 1000;
            speedTestUrl = featureFlagManager.GetString(FeatureFlags.VideoSpeedTestUrl);
            defaultQuality = BandwidthVideoQualityMapping.GetVideoQualityFromString(featureFlagManager.GetString(FeatureFlags.VideoPlaybackQualityDefault));
            bufferByteSize = featureFlagManager.GetInt(FeatureFlags.VideoSpeedTestBufferBytes);
        }

        /// <summary>
        /// Applies a best estimate on video quality setting in the case of Auto quality.
        /// We actually download content for a certain amount of time to try to estimate the bandwidth.
        /// </summary>
        public async Task<VideoQuality> DetermineVideoQuality(CancellationToken token)
        {
            var totalBytesRead = 0;
            double speedMbps;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // ResponseHeadersRead returns once headers arrive, so the body is read from
                    // the stream under the timer instead of being fully buffered first.
                    using (var response = await httpClient.GetAsync(speedTestUrl, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        response.EnsureSuccessStatusCode();
                        var buffer = new byte[bufferByteSize];
                        var st = new Stopwatch();
                        // The stopwatch starts after the headers, so connection setup and server
                        // response time are not counted against the measured speed.
                        st.Start();
                        token.ThrowIfCancellationRequested();
                        var contentStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

                        try
                        {
                            token.ThrowIfCancellationRequested();
                            // The time is checked before each read, so the final read can finish
                            // slightly past the duration; its bytes and time are both counted.
                            while (st.ElapsedMilliseconds < testDurationMs)
                            {
                                var i = await contentStream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false);

                                // A zero-byte read means end of stream. If the file ends before
                                // the test duration, the speed is measured from the bytes read so
                                // far; the default quality is returned only if none were read.
                                if (i == 0)
                                {
                                    if (totalBytesRead > 0) break;
                                    await wolfAnalytics.VideoSpeedTestFailure(ErrorCode.WorkoutVideoSpeedTestCannotReadBytes, "Could not read any bytes from the stream.").ConfigureAwait(false);
                                    return defaultQuality;
                                }

                                totalBytesRead += i;
                                token.ThrowIfCancellationRequested();
                            }

                            st.Stop();
                            // Example: 5,000,000 bytes in 4000 ms is 40,000,000 bits over
                            // 4,000,000, giving 10 Mbps.
                            speedMbps = ConvertToMbps(totalBytesRead, st.ElapsedMilliseconds);
                            // Zero bytes over zero elapsed milliseconds gives NaN, for example
                            // when the duration flag is 0 and the loop never runs; it is reported
                            // as 0 Mbps.
                            if (double.IsNaN(speedMbps)) speedMbps = 0;
                            Log.Info("Wifi", $"Download speed is {speedMbps} mbps");
                        }
                        finally
                        {
                            // Runs on every exit from the read loop, including the early
                            // default-quality return and exceptions.
                            if (contentStream != null)
                                await contentStream.DisposeAsync();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrowing makes a cancelled test reach the caller instead of falling back to
                // the default quality.
                Log.Info("Wifi", "Workout video speed cancelled");
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, such as a non-success status from EnsureSuccessStatusCode or
                // a network error, returns the default quality.
                Log.Error("Wifi", "Workout video speed test failed, giving default quality", e);
                await wolfAnalytics.VideoSpeedTestFailure(ErrorCode.WorkoutVideoSpeedTestFailed, "Speed test failed because: " + e.Message).ConfigureAwait(false);
                return defaultQuality;
            }

            // A cancellation arriving after the measurement still stops the call before the result
            // is mapped and reported.
            token.ThrowIfCancellationRequested();
            var videoQuality = BandwidthVideoQualityMapping.GetVideoQualityFromMbps(speedMbps, featureFlagManager);
            await wolfAnalytics.VideoSpeedTestSuccess(speedMbps, videoQuality).ConfigureAwait(false);
            return videoQuality;
        }

        private double ConvertToMbps(double bytes, double ms)
        {
            // Bytes times 8 gives bits, and milliseconds times 1000 matches the mega prefix with
            // the per-second scaling, so the result is in megabits per second.
            return (8d * bytes) / (ms * 1000);
        }
    }
}
