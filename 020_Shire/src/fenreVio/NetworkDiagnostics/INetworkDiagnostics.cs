/*
 * Runs a network analysis that reports integer progress and can be cancelled, returning a string
 * result. The identifier can be overridden and a dashboard URL fetched.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace fenreVio.NetworkDiagnostics
{
    public interface INetworkDiagnostics
    {
        Task<string> RunAnalysis(IProgress<int> progress, CancellationToken cancellationToken);

        void IdentifierOverride(string identifier);

        string GetUserDashboardURL();
    }

    /// <summary>
    /// Failure reasons the diagnostics can report: timeouts, missing Wi-Fi or internet, a bad API
    /// key, battery saver, and faulty completions.
    /// </summary>
    public enum NetworkDiagnosticsError
    {
        Timeout,
        AlreadyStarted,
        NoWifi,
        NoInternetConnection,
        InvalidApiKey,
        BatterySaver,
        CompletedInvalidResponse,
        CompletedInvalidJson,
        CompletedCallbackError,
        CompletedOther,
        Other,
        TimedOut
    }
}
