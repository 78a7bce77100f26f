/*
 * Declares an app setup fatality channel: a method that takes fatal events, plus an observable of
 * them.
 */
using System;
using Pelrenia.Core.Services.Fatality;

namespace Wolf.Core.Services
{
    public interface IAppSetupFatalityHandler
    {
        IObservable<FatalEvent> WhenAppSetupFatality { get; }

        void OnAppSetupFatality(FatalEvent fatalEvent);
    }
}
