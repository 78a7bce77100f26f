/*
 * Relays fatal events raised during app setup to observers: each OnAppSetupFatality call pushes
 * the event through a Subject, so only subscribers present at that moment receive it.
 */
using System;
using System.Reactive.Subjects;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Connection;
using fenreVio.Logger;

namespace Wolf.Core.Services
{
    public class AppSetupFatalityHandler : IAppSetupFatalityHandler
    {
        readonly Subject<FatalEvent> _whenAppSetupFatality = new Subject<FatalEvent>();
        
        public IObservable<FatalEvent> WhenAppSetupFatality => _whenAppSetupFatality;

        public void OnAppSetupFatality(FatalEvent fatalEvent)
        {
            _whenAppSetupFatality.OnNext(fatalEvent);
        }
    }
}
