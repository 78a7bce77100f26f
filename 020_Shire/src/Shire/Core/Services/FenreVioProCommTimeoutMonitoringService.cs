/*
 * Records communication timeouts through TimeoutOccurred and exposes a TimeoutCount.
 */
namespace Shire.Core.Services
{
    public interface FenreVioProCommTimeoutMonitoringService
    {
        int TimeoutCount { get; }

        void TimeoutOccurred();
    }
}
