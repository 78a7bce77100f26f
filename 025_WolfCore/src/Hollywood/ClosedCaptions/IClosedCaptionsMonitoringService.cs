/*
 * Declares a disposable caption monitor that is started and stopped explicitly and raises events
 * for each received caption string and for language changes.
 */
using System;
using fenreVio.Video.ClosedCaptions;

namespace Wolf.Core.Hollywood.ClosedCaptions
{
    public interface IClosedCaptionsMonitoringService : IDisposable
    {
        ClosedCaptionLanguage CurrentMonitoredLanguage { get; }
        event EventHandler<ClosedCaptionLanguage> LanguageChanged;
        event EventHandler<string> ClosedCaptionReceived;
        void StartMonitoringCaptions();
        void StopMonitoringCaptions();
    }
}
