/*
 * Adds a disposable to a CompositeDisposable and returns it unchanged, so creating and registering
 * it fit in one expression.
 */
using System;
using System.Reactive.Disposables;

namespace Shire.Core.Util.Extensions
{
    public static class DisposableExtensions
    {
        public static TDisposable DisposeWith<TDisposable>(this TDisposable disposable, CompositeDisposable disposables) where TDisposable : class, IDisposable
        {
            disposables.Add(disposable);

            return disposable;
        }
    }
}
