/*
 * Tracks fatal errors, keyed by exception type, and publishes new reports and recoveries through
 * two Rx subjects. ReportFatalEvent stores or replaces the entry for an exception's type, logs it,
 * and emits it on WhenFatalityHappened. RecoverIfNeeded removes one type's entry and emits a
 * FatalRecovery, but only while no stored event is permanent. InFatalState stays true as long as
 * any entry remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using fenreVio.Logger;

namespace Pelrenia.Core.Services.Fatality
{
    public class FatalEvent
    {
        public FatalEvent(string message, Type exceptionType, bool isPermanent)
        {
            Message = message;
            ExceptionType = exceptionType;
            IsPermanent = isPermanent;
        }

        public string Message { get; set; }
        public Type ExceptionType { get; }
        public bool IsPermanent { get; }
    }


    public class FatalityService : IFatalityService
    {
        private const string Tag = "FatalityService";
        private readonly IPelreniaEventHandler eventHandler;

        private readonly Subject<FatalEvent> whenFatalityHappened = new Subject<FatalEvent>();
        public IObservable<FatalEvent> WhenFatalityHappened => whenFatalityHappened;

        private readonly Subject<FatalRecovery> whenFatalityRecovered = new Subject<FatalRecovery>();
        public IObservable<FatalRecovery> WhenFatalityRecovered => whenFatalityRecovered;

        /// <summary>
        /// Holds at most one event per exception type. A newer report of the same type replaces the
        /// stored one unless the stored one is permanent.
        /// </summary>
        private readonly Dictionary<Type, FatalEvent> fatalEvents = new Dictionary<Type, FatalEvent>();
        public bool InFatalState => fatalEvents.Count > 0;


        public FatalityService(IPelreniaEventHandler eventHandler)
        {
            this.eventHandler = eventHandler;
        }

        public void ReportFatalEvent(Exception exception, string displayMessage = null, bool isPermanent = false, [CallerMemberName] string caller = null, bool sendToAnalytics = false)
        {
            Type exType = exception.GetType();

            // A stored permanent event blocks the new report entirely: nothing is replaced, logged
            // or emitted.
            if(fatalEvents.TryGetValue(exType, out FatalEvent oldFatalEvent))
            {
                if(oldFatalEvent.IsPermanent)
                {
                    return;
                }
            }

            FatalEvent fatalEvent = new FatalEvent(displayMessage, exType, isPermanent);
            // A non-permanent entry of the same type is overwritten, so the latest message and
            // permanence flag win.
            fatalEvents[exType] = fatalEvent;

            // With sendToAnalytics set, the exception is logged at Error level and also passed to
            // the event handler. Otherwise it is only logged at Fatal level.
            if(sendToAnalytics)
            {
                Log.Error(Tag, $"At {DateTime.Now} FatalityService.ReportFatalEvent from {caller}", exception);
                eventHandler.LogFatalEvent(exception);
            }
            else
            {
                Log.Fatal(Tag, $"At {DateTime.Now} FatalityService.ReportFatalEvent from {caller}", exception);
            }

            // Subscribers are notified even when the report replaced an earlier event of the same
            // type.
            whenFatalityHappened.OnNext(fatalEvent);
        }

        public void RecoverIfNeeded(Type exceptionTypeToRecover, string message, [CallerMemberName] string caller = null)
        {
            if(InFatalState == false) return;

            // A permanent event of any type blocks recovery of every type, not only its own. Once
            // one is stored, InFatalState stays true.
            bool hasPermanent = fatalEvents.Values.Any(x => x.IsPermanent);

            if(hasPermanent) return;

            // Asking to recover a type that has no entry does nothing and emits nothing.
            if(fatalEvents.ContainsKey(exceptionTypeToRecover))
            {
                Log.Trace(Tag, $"At {DateTime.Now} FatalityService.RecoverFromFatalityEvent from {caller}, Message: {message}");

                fatalEvents.Remove(exceptionTypeToRecover);
                whenFatalityRecovered.OnNext(new FatalRecovery(exceptionTypeToRecover, message));
            }
        }
    }


    public class FatalRecovery
    {
        public string Message { get; }
        public Type ExceptionTypeToRecover { get; }

        public FatalRecovery(Type exceptionTypeToRecover, string message)
        {
            ExceptionTypeToRecover = exceptionTypeToRecover;
            Message = message;
        }
    }
}
