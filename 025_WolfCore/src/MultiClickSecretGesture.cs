/*
 * Tells a burst of quick clicks apart from an ordinary click. Each Update counts one click and
 * restarts a 250 ms quiet timer. When that timer fires with no further click, it calls the secret
 * callback if at least ClickCount clicks were counted, otherwise the normal one, and then resets
 * the count.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Linq;

namespace Wolf.Core
{
    public class MultiClickSecretGesture : IMultiClickSecretGesture
    {
        readonly Action NormalCallback;
        readonly Action SecretCallback;
        readonly int ClickCount;
        int touchCount;

        Subject<bool> update = new Subject<bool>();
        IObservable<long> timer;
        IDisposable timerSubscription;

        public MultiClickSecretGesture(Action normalCallback, Action secretCallback, int clickCount = 10)
        {
            NormalCallback = normalCallback;
            SecretCallback = secretCallback;
            ClickCount = clickCount;
        }

        public void Update()
        {
            // Switch drops the previous Interval whenever the subject emits, so only the newest
            // 250 ms window can tick. The subscription is made before OnNext below, so this
            // click's emission is seen.
            timer = update.Select(x => Observable.Interval(TimeSpan.FromMilliseconds(250))).Switch();

            if (timerSubscription != null)
            {
                timerSubscription.Dispose();
            }

            timerSubscription = timer.Subscribe(x => TimerUpdate());

            touchCount++;
            update.OnNext(true);
        }

        /// <summary>
        /// Runs on the scheduler that Observable.Interval uses by default, not on the caller's
        /// thread. With the default ClickCount of 10, ten clicks under 250 ms apart give one secret
        /// call, and three such clicks give one normal call.
        /// </summary>
        void TimerUpdate()
        {
            if (this.touchCount >= ClickCount)
            {
                SecretCallback();
            }
            else
            {
                NormalCallback();
            }

            touchCount = 0;

            if (timerSubscription != null)
            {
                timerSubscription.Dispose();
            }
        }
    }
}
