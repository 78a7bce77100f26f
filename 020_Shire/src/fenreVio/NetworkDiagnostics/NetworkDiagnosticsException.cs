using System;

namespace fenreVio.NetworkDiagnostics
{
    /// <summary>
    /// A diagnostics run that failed, with the reason.
    /// </summary>
    public class NetworkDiagnosticsException : Exception
    {
        public NetworkDiagnosticsError Error { get; }

        public NetworkDiagnosticsException(NetworkDiagnosticsError error, string message = null, Exception innerException = null)
            : base(message ?? error.ToString(), innerException)
        {
            Error = error;
        }
    }
}
