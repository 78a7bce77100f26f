using System;
using System.Reactive;
using System.Reactive.Subjects;

namespace Shire.Core.Util
{
    /// <summary>
    /// Raises signals that carry no value; <see cref="ReactiveSubject"/> is the same stream for
    /// code that takes an observable of objects (a progress dialog closes on its first signal).
    /// </summary>
    public class NonGenericSubject : NonGenericObservable
    {
        private readonly Subject<object> subject = new Subject<object>();

        public IObservable<object> ReactiveSubject => subject;

        public void OnNext() => subject.OnNext(Unit.Default);

        public IDisposable Subscribe(IObserver<object> observer) => subject.Subscribe(observer);
    }
}
