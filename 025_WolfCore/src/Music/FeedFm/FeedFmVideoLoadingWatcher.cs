/*
 * Turns a stream of loading on/off signals into timeout events. When loading starts, a delay of
 * the configured length begins. If loading is still on when it ends, a running timeout count is
 * raised and published. When loading stops, the pending wait is cancelled. If a timeout had fired,
 * a resume event carries the same count.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Pelrenia.Core.Util;

namespace Wolf.Core.Music.FeedFm
{
    public class FeedFmVideoLoadingWatcher : IDisposable
    {
        readonly TimeSpan loadingTimeout;
        readonly Subject<int> onVideoLoadingTimeout = new Subject<int>();
        readonly Subject<int> onVideoResumedAfterLoadingTimeout = new Subject<int>();

        int totalNumberOfLoadingTimeouts;
        bool waitingForVideoResumeAfterTimeout;

        IDisposable videoIsLoadingChangedSub;

        CancellationTokenSource cts;

        public IObservable<int> OnVideoLoadingTimeout => onVideoLoadingTimeout;
        public IObservable<int> OnVideoResumedAfterLoadingTimeout => onVideoResumedAfterLoadingTimeout;

        public FeedFmVideoLoadingWatcher(TimeSpan loadingTimeout, IObservable<bool> whenIsLoadingChanged)
        {
            this.loadingTimeout = loadingTimeout;
            // With a null stream there is no subscription, so nothing is ever published.
            this.videoIsLoadingChangedSub = whenIsLoadingChanged?.SubscribeAsync(HandleVideoIsLoadingChangedAsync);
        }

        async Task HandleVideoIsLoadingChangedAsync(bool isLoading)
        {
            if (isLoading)
            {
                // The source stays set after a timeout fires, so repeated true signals are ignored
                // until a false one arrives.
                if (cts != null) // Already waiting
                    return;

                cts = new CancellationTokenSource();
                var cancellationToken = cts.Token;
                // The delay is not given the token and always runs its full length. Example: with
                // 5s and a stop at 2s, the check at 5s returns.
                await Task.Delay(loadingTimeout);
                if (cancellationToken.IsCancellationRequested)
                    return;

                waitingForVideoResumeAfterTimeout = true;
                // The count covers the watcher's whole life, so the third timeout publishes 3.
                totalNumberOfLoadingTimeouts++;
                onVideoLoadingTimeout.OnNext(totalNumberOfLoadingTimeouts);
            }
            else
            {
                if (cts != null) // Still waiting
                {
                    cts.Cancel();
                    cts = null;
                }

                if (waitingForVideoResumeAfterTimeout)
                {
                    onVideoResumedAfterLoadingTimeout.OnNext(totalNumberOfLoadingTimeouts);
                    waitingForVideoResumeAfterTimeout = false;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                videoIsLoadingChangedSub?.Dispose();
                videoIsLoadingChangedSub = null;
            }
        }
    }
}
