/*
 * Reports an exception with an optional display message, a permanence flag and a caller. Fatal
 * events and recoveries are published as two separate observable streams.
 */
using System;

namespace Shire.Core.Services.Fatality
{
    public interface IFatalityService
    {
        IObservable<FatalRecovery> WhenFatalityRecovered { get; }
        IObservable<FatalEvent> WhenFatalityHappened { get; }
        void ReportFatalEvent(Exception exception, string displayMessage = null, bool isPermanent = false, string caller = null);
        void RecoverIfNeeded(Type exceptionType, string message, string caller = null);
    }
}
