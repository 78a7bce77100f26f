/*
 * Turns the workout distance that the console reports into street view images along the route.
 * Initialize builds a ladder of image sizes and loads the route's points, retrying every five
 * seconds while the list is incomplete. It then subscribes to the console, so that the start of
 * running and sampled distance changes call DistanceUpdated, which gates requests and passes them
 * to LoadStreetViewImage. The loader picks the last point at or before the distance, fetches it at
 * the current quality and times the request for UpdateDuration's quality adjustment. It publishes
 * results through three observables, and each new fetch cancels the previous fetch's token.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway;
using fenreVio.Logger;
using MoreLinq;
using Org.BouncyCastle.Crypto.Digests;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using Point = fenreVio.Api.DataObjects.StreetViewPoints.Point;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Pelrenia.Core;

namespace Shire.Core.Services.StreetView
{
    public class StreetViewService : IStreetViewService
    {
        /// <summary>
        /// Receives every exception caught while fetching an image, including cancellations caused
        /// by a newer request or a large distance jump.
        /// </summary>
        private readonly Subject<Exception> whenErrorOccurredLoadingImage = new Subject<Exception>();
        public IObservable<Exception> WhenErrorOccurredLoadingImage
        {
            get { return whenErrorOccurredLoadingImage; }
        }

        /// <summary>
        /// Emits only when the fetched bytes hash differently from the last image and the console
        /// is not paused; the update also carries whether the point changed.
        /// </summary>
        private readonly Subject<StreetViewImageUpdate> whenImageAvailableAtCurrentDistance = new Subject<StreetViewImageUpdate>();
        public IObservable<StreetViewImageUpdate> WhenImageAvailableAtCurrentDistance
        {
            get { return whenImageAvailableAtCurrentDistance; }
        }

        /// <summary>
        /// Emits false when a distance jump abandons the pending image or a fetch returns null, and
        /// true right after a new image is published.
        /// </summary>
        private readonly Subject<bool> whenImageNotAvailableAtCurrentDistance = new Subject<bool>();
        public IObservable<bool> WhenImageNotAvailableAtCurrentDistance
        {
            get { return whenImageNotAvailableAtCurrentDistance; }
        }

        /// <summary>
        /// When false, DistanceUpdated stops issuing requests, though its jump check still runs;
        /// GetImageForDistance ignores it.
        /// </summary>
        public bool Active { get; set; } = true;

        private readonly IFenrevioApiService fenrevioApi;
        private readonly IIFitGatewayApiService fenreVioGatewayApi;
        private readonly FenreVioProConsole console;
        private readonly string workoutId;
        private bool isDisposed = false;
        private List<Point> streetViewPoints;
        private readonly List<double> requestDurations = new List<double>();
        private CancellationTokenSource cancelTokenSource;
        private readonly int idealWidth;
        private readonly int idealHeight;
        /// <summary>
        /// Largest gap in meters between the last requested distance and a new reading before the
        /// pending request is abandoned; the constructor raises it to 100 for bikes.
        /// </summary>
        private readonly int MaxMetersBeforeCancel = 50;

        private int currentQualityIndex = 0;
        private List<Tuple<int, int>> Qualities { get; } = new List<Tuple<int, int>>();

        /// <summary>
        /// Given <see cref="currentQualityIndex"/>, return the appropriate quality based on current network performance
        /// </summary>
        private Tuple<int, int> TargetQuality { get { return Qualities[Qualities.Count <= currentQualityIndex ? 0 : currentQualityIndex]; } }

        private string previousImageHash = null;
        private Point previousImagePoint = null;

        /// <summary>
        /// Starts at -1 so any first reading passes the already-requested check; a first reading
        /// above 49 meters also counts as a jump, since meters minus -1 then exceeds 50.
        /// </summary>
        private double lastMetersRequested = -1;

        private IDisposable startedRunningSubscriber = null;
        private IDisposable distanceChangeSubscriber = null;
        private IDisposable streetViewPointsSubscriber = null;

        public StreetViewService(IFenrevioApiService fenrevioApi, IIFitGatewayApiService fenreVioGatewayApi, FenreVioProConsole console, string workoutId, int idealWidth, int idealHeight)
        {
            this.fenrevioApi = fenrevioApi;
            this.fenreVioGatewayApi = fenreVioGatewayApi;
            this.console = console;
            this.workoutId = workoutId;
            this.idealWidth = idealWidth;
            this.idealHeight = idealHeight;

            if (console?.ConsoleInfo?.MachineType.IsBike() == true)
            {
                //the bike goes faster and the request limit is higher so we can afford larger MaxMetersBeforeCancel
                MaxMetersBeforeCancel = 100;
            }
        }

        public void Dispose()
        {
            // The loaders check this after each await, so a request that finishes after disposal
            // publishes nothing.
            isDisposed = true;

            startedRunningSubscriber?.Dispose();
            startedRunningSubscriber = null;

            distanceChangeSubscriber?.Dispose();
            distanceChangeSubscriber = null;

            streetViewPointsSubscriber?.Dispose();
            streetViewPointsSubscriber = null;

            streetViewPoints?.Clear();
        }

        /// <summary>
        /// Qualities are built before anything else so that TargetQuality has entries by the time
        /// the first request reads it.
        /// </summary>
        public async Task Initialize()
        {
            CreateQualities();
            await LoadStreetViewPoints();

            startedRunningSubscriber?.Dispose();
            // Going from WarmUp to Running requests the current distance at once instead of
            // waiting for the next sampled metric.
            startedRunningSubscriber = console?.WhenStateChanged
                                                     ?.Where(sc => sc?.Old == ConsoleState.WarmUp && sc?.Current == ConsoleState.Running)
                                                     ?.SubscribeAsyncWithErrorLogging(async (_) =>
                                                       {
                                                           if (console?.LatestBasicInfo != null)
                                                               await DistanceUpdated(console.LatestBasicInfo.DistanceMeters);
                                                       });


            distanceChangeSubscriber?.Dispose();
            // Only distance changes while running count, and Sample passes at most the latest one
            // every three seconds, which limits how often images are requested.
            distanceChangeSubscriber = console?.WhenMetricChanged
                                                     ?.Where(x => console?.LatestBasicInfo?.CurrentState == ConsoleState.Running && x?.Metric == MetricChange.MetricType.DistanceMeters)
                                                     ?.Sample(TimeSpan.FromSeconds(3))
                                                     ?.SubscribeAsyncWithErrorLogging(async (x) =>
                                                       {
                                                           if (x != null)
                                                               await DistanceUpdated(x.Current);
                                                       });
        }

        protected async Task LoadStreetViewPoints()
        {
            if (isDisposed)
                return;

            try
            {
                var streetViewPointsResponse = await StreetViewPoints.Get(fenrevioApi, workoutId, false);
                streetViewPoints = streetViewPointsResponse.Points;
                // An incomplete list is stored as is and reloaded after five seconds; each reload
                // replaces the list and schedules another until the response reports it complete.
                if (!streetViewPointsResponse.Complete)
                {
                    //try again in 5 seconds
                    streetViewPointsSubscriber = Observable.Timer(TimeSpan.FromSeconds(5))
                                                           .SubscribeAsync((_) => LoadStreetViewPoints());
                }
            }
            catch (Exception)
            {
                //should this happen, progress images just won't be available
                streetViewPoints = new List<Point>();
            }
        }

        /// <summary>
        /// Skips the distance gating; a non-Metered mode asks for the ideal size and leaves the
        /// timing history alone, but the call still cancels any pending fetch and publishes events.
        /// </summary>
        public async Task<byte[]> GetImageForDistance(double meters, QualityMode qualityMode = QualityMode.Metered)
        {
            return await LoadStreetViewImage(meters, qualityMode);
        }

        #region Private Functions

        /// <summary>
        /// Generate a list of image qualities. Index 0 is ideal quality, as downgrade SHOULD only occur if needed, not preemptively
        /// </summary>
        private void CreateQualities() 
        {
            // Integer division happens before the conversion to double, so ideal widths of 1000
            // and 1001 both give a step of 125.
            double scaleStepWidth = idealWidth / 8;
            double scaleStepHeight = idealHeight / 8;

            //Qualities[0] is ideal resolution selected from ideal width/height
            Qualities.Add(Tuple.Create(idealWidth, idealHeight));
            // Adds 7/8, 6/8 and 5/8 of the ideal size, for four entries in all; 800x480 yields
            // 800x480, 700x420, 600x360 and 500x300.
            for (int i = 7; i > 4; i--)
            {
                var width = (int)Math.Round(scaleStepWidth * i);
                var height = (int)Math.Round(scaleStepHeight * i);
                Qualities.Add(Tuple.Create(width, height));
            }

            // Evaluates to 3, the last and smallest of the four entries, so requests start small
            // and move up as fast responses arrive.
            currentQualityIndex = (int)Math.Ceiling(4f) - 1;
        }

        /// <summary>
        /// Method to handle an updated distance from console.
        /// If first chance to do so (image is pre-cached),
        /// Request new street view images.
        /// </summary>
        /// <param name="meters">New Distance</param>
        private async Task DistanceUpdated(double meters)
        {
            if (isDisposed)
                return;

            // Skips readings past the route's last point; if the point list is null the comparison
            // is false and processing continues.
            if (streetViewPoints?.Count(x => x.Meters >= meters) < 1)
                return;

            // A jump this large makes the pending request stale: listeners hear that no image is
            // ready, a 10000 ms penalty pushes the average toward a quality drop, and the
            // in-flight fetch is cancelled.
            if (meters - lastMetersRequested > MaxMetersBeforeCancel)
            {
                whenImageNotAvailableAtCurrentDistance.OnNext(false);
                UpdateDuration(10000);

                if (cancelTokenSource != null)
                    cancelTokenSource.Cancel();
            }

            // A reading at or below the last requested distance is ignored here, so repeated or
            // decreasing values do not refetch.
            if (lastMetersRequested >= meters || !Active)
            {
                return;
            }

            lastMetersRequested = meters;
            await LoadStreetViewImage(lastMetersRequested);
        }

        /// <summary>
        /// Method encapsulating core logic of requesting a street view image,
        /// Firing off the event to show a new image, and make user wait if not available
        /// </summary>
        /// <param name="meters">Meters to request</param>
        private async Task<byte[]> LoadStreetViewImage(double meters, QualityMode qualityMode = QualityMode.Metered)
        {
            if (isDisposed)
                return null;

            Point mostRecentPoint = null;

            try
            {
                // While paused nothing is fetched and null is returned without any event.
                if (console?.LatestBasicInfo?.CurrentState == ConsoleState.Pause)
                    return null;

                // Takes the last point in list order at or before the distance, so 130 with points
                // at 0, 100 and 200 loads the point at 100; with no such point, null is returned
                // and no event fires.
                mostRecentPoint = streetViewPoints?.LastOrDefault( x => x.Meters <= meters);
                var imageSize = qualityMode == QualityMode.Metered ? new Size(TargetQuality.Item1, TargetQuality.Item2) 
                                                                   : new Size(idealWidth, idealHeight);

                if (mostRecentPoint != null)
                {
                    var sw = Stopwatch.StartNew();
                    // Cancels the previous fetch's token before creating a new one, so an older
                    // request from a distance update or a direct call is abandoned in favour of
                    // this one.
                    cancelTokenSource?.Cancel();
                    cancelTokenSource = new CancellationTokenSource();
                    var result = await mostRecentPoint.GetImage(fenreVioGatewayApi, imageSize.Width, imageSize.Height, cancelTokenSource.Token);
                    sw.Stop();

                    if (isDisposed)
                        return null;

                    // Only metered requests feed the quality average, so ideal-size fetches do not
                    // skew it.
                    if (qualityMode == QualityMode.Metered)
                        UpdateDuration(sw.Elapsed.TotalMilliseconds);

                    SendImageAvailableIfNewImage(mostRecentPoint, result);
                    return result;
                }
            }
            catch (TaskCanceledException ex)
            {
                Log.Error("Wifi", "Cancelled loading StreetViewImage", ex);
                whenErrorOccurredLoadingImage?.OnNext(ex);
            }
            catch (HttpRequestException httpEx)
            {
                Log.Error("Wifi", "Network failure loading StreetViewImage", httpEx);
                whenErrorOccurredLoadingImage?.OnNext(httpEx);
            }
            catch (Exception ex)
            {
                 Log.Error("Api", "Error loading StreetViewImage", ex);
                whenErrorOccurredLoadingImage?.OnNext(ex);
            }

            return null;
        }

        private void SendImageAvailableIfNewImage(Point point, byte[] result)
        {
            if (result == null)
            {
                whenImageNotAvailableAtCurrentDistance?.OnNext(false);
                return;
            }

            // The MD5 of the bytes, rendered by BitConverter as dash-separated hex, identifies the
            // image for duplicate detection.
            var digest = new MD5Digest();
            digest.BlockUpdate(result, 0, result.Length);
            byte[] digestBytes = new byte[digest.GetDigestSize()];
            digest.DoFinal(digestBytes, 0);
            string hash = BitConverter.ToString(digestBytes);

            // Bytes identical to the previous image publish nothing, not even the true
            // availability signal.
            if (hash != previousImageHash)
            {
                if(console?.LatestBasicInfo?.CurrentState != ConsoleState.Pause)
                {
                    whenImageAvailableAtCurrentDistance?.OnNext(new StreetViewImageUpdate(result, point != previousImagePoint));
                    whenImageNotAvailableAtCurrentDistance?.OnNext(true);
                };
            }

            // Hash and point are stored even when a pause suppressed publishing, so the same image
            // fetched after resuming counts as a duplicate.
            previousImageHash = hash;
            previousImagePoint = point;
        }

        private void UpdateDuration(double duration)
        {
            requestDurations.Add(duration);

            int count = Math.Min(requestDurations.Count, 5);
            var averageMs = requestDurations.TakeLast(count).Average();

            // An average above 2500 ms moves the index three steps toward smaller images, clamped
            // to the last entry, and one below 1500 ms moves it back one step. With four entries,
            // index 0 and recent times of 1000, 1000, 1000, 1000 plus a 10000 penalty, the average
            // is 2800 and the index becomes 3.
            if (averageMs > 2500 && currentQualityIndex < Qualities.Count - 1)
            {
                Log.Trace("Workout", "Streetview requests are taking too long, downgrading quality");
                currentQualityIndex = Math.Min(Qualities.Count - 1, currentQualityIndex + 3);
            }
            else if (averageMs < 1500 && currentQualityIndex > 0)
            {
                Log.Trace("Workout", "Streetview requests coming in pretty quick, upgrading quality");
                currentQualityIndex = Math.Max(0, currentQualityIndex - 1);
            }
        }

        #endregion
    }
}
