/*
 * Reports fatal errors and recoveries, optionally permanent or sent to analytics, exposing both as
 * streams and the current fatal state. The caller argument is filled in by the compiler.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelrenia.Core.Services.Fatality
{
    public interface IFatalityService
    {
        IObservable<FatalEvent> WhenFatalityHappened { get; }
        IObservable<FatalRecovery> WhenFatalityRecovered { get; }
        bool InFatalState { get; }
        void ReportFatalEvent(Exception exception, string displayMessage = null, bool isPermanent = false, [CallerMemberName] string caller = null, bool sendToAnalytics = false);
        void RecoverIfNeeded(Type exceptionTypeToRecover, string message, [CallerMemberName] string caller = null);
    }
}
