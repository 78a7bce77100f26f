/*
 * Holds a table of supported software numbers and checks a number against it. It signals when the
 * table has been retrieved and reports whether it has been.
 */
using System;

namespace Wolf.Core.Services
{
    public interface IBleSoftwareNumberCompatibilityService : IDisposable
    {
        SupportedVersionsTable SupportedVersionsTable { get; }
        IObservable<object> WhenSupportedVersionsRetrieved { get; }
        bool HasRetrieved { get; }
        bool IsSupported(int softwareNumber);
    }
}
