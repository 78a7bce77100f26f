using System;

namespace fenreVio.NetworkDiagnostics
{
    /// <summary>
    /// A diagnostics run that ended in one of the known failures.
    /// </summary>
    public class NetworkDiagnosticsException : Exception
    {
        public NetworkDiagnosticsError Error { get; }

        public NetworkDiagnosticsException(NetworkDiagnosticsError error, string message = null, Exception innerException = null)
            : base(message ?? $"Network diagnostics failed: {error}", innerException)
        {
            Error = error;
        }
    }
}
