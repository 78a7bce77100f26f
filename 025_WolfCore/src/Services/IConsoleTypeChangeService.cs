/*
 * Declares an observable of Unit signals for console type changes.
 */
using System;
using System.Reactive;

namespace Wolf.Core.Services
{
    public interface IConsoleTypeChangeService
    {
        IObservable<Unit> WhenConsoleTypeChanged { get; }
    }
}
