using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Wolf.Core.Util{
    /// <summary>
    /// <para>Represents an object that is both an observable sequence and an observer.
    ///
    /// This particular implementation ensures that it will never send successive values before the specified <c>delay</c> amount of time has elapsed.
    /// That it covers for the case when an item is not send right away due to the fact that we haven't reached the minimum delay.</para>
    /// </summary>
    /// <typeparam name="T">The type of the elements processed by the subject.</typeparam>
    public class MinimumTimeSubject<T> : SubjectBase<T> {
        /// <summary>
        /// The smallest gap kept between emissions that are sent at once; queued items are flushed
        /// together when the timer fires.
        /// </summary>
        private readonly TimeSpan delay;
        private readonly Subject<T> itemReceived = new Subject<T>();
        private readonly List<T> queueItems = new List<T>();

        protected DateTime lastItemSent;

        private readonly Object lockObj = new Object();

        private IDisposable delayTimerSub;

        /// <summary>
        /// Initializes an instance of the class with the specified delay.
        /// </summary>
        /// <param name="delay">The delay between successive observable emissions.</param>
        public MinimumTimeSubject(TimeSpan delay) {
            this.delay = delay;
            // Starting from construction time means a value sent within the first delay period is
            // queued.
            this.lastItemSent = Now();
        }

        public override void Dispose() {
            lock (this.lockObj) {
                delayTimerSub?.Dispose();
                delayTimerSub = null;
                this.itemReceived.Dispose();
            }
        }
        public override void OnCompleted() {
            lock (this.lockObj) {
                this.DelayTimerOnNext();
                this.itemReceived.OnCompleted();
            }
        }

        public override void OnError(Exception error) {
            this.itemReceived.OnError(error);
        }

        /// <summary>
        /// Sends a value to all Subject observers. This value can be delayed if we haven't reached the minimum time threshold.
        /// </summary>
        /// <param name="value">The Value to be emitted.</param>
        public override void OnNext(T value) {
            // OnNext and the timer callback share this lock, so the queue and lastItemSent are
            // never changed at the same time.
            lock (this.lockObj) {
                // In order to check the elapsed time since the last item sent, we need to use now.
                DateTime now = Now();
                TimeSpan elapsedTimeSinceLastUpdate = now - this.lastItemSent;

                // If the elapsed time of the last updated item is bigger than the threshold we want, that means it's safe to emit another value.
                if (elapsedTimeSinceLastUpdate >= this.delay) {
                    this.lastItemSent = Now();
                    this.itemReceived.OnNext(value);
                } else {
                    // We need to delay this item, but first we need to:
                    // Add it to the queue, so we can emit it later
                    this.queueItems.Add(value);

                    // A timer hasn't been set yet for the updatePeriod that's left; the value is scheduled for the moment that the threshold is exceeded, so the elapsed time is longer than the threshold
                    if (this.delayTimerSub == null) {
                        // Scheduled for the moment the period left has elapsed
                        var timeToEmitNextValue = this.lastItemSent + this.delay;

                        // Only one timer is active at a time; values arriving meanwhile join the
                        // queue for the same flush.
                        this.delayTimerSub =
                            Observable.Timer(timeToEmitNextValue)
                                    .Subscribe(_ =>
                                            this.DelayTimerOnNext()
                                    );
                    }
                }
            }
        }

        private void DelayTimerOnNext() {
            lock (this.lockObj) {
                if (this.itemReceived.IsDisposed) {
                    return;
                }
                this.delayTimerSub?.Dispose();
                this.delayTimerSub = null;

                // Every queued item is emitted together with no gaps between them, and observers
                // are called while the lock is held.
                foreach (var item in this.queueItems) {
                    this.itemReceived.OnNext(item);
                }

                this.queueItems.Clear();
                // After a flush the delay counts again from the flush time.
                this.lastItemSent = Now();
            }
        }

        public override IDisposable Subscribe(IObserver<T> observer) {
            return this.itemReceived.Subscribe(observer);
        }

        /// <summary>
        /// Returns indication if we've got current subscribers.
        /// </summary>
        public override bool HasObservers => this.itemReceived.HasObservers;

        /// <summary>
        /// Returns indication on whether or not this object has been disposed.
        /// </summary>
        public override bool IsDisposed => this.itemReceived.IsDisposed;

        /// <summary>
        /// Virtual so that tests can supply their own clock; this uses local time, which can jump
        /// with clock changes.
        /// </summary>
        protected virtual DateTime Now() {
            return DateTime.Now;
        }
    }
}
