/*
 * Scans for recoverable devices and returns a bool result. It takes an optional completion
 * callback and flags for optional dialogs.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface IDfuConnectionService 
    {
        Task<bool> ScanForRecoverableDevices(Action onUpdateComplete = null, bool showNoRecoverableDialog = false, bool showScanningDialog = false);
    }
}
