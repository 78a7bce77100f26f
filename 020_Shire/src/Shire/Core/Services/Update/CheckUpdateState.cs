namespace Shire.Core.Services.Update
{

    /// <summary>
    /// Outcome of an update check.
    /// </summary>
    public enum CheckUpdateState
    {
        UpToDate,
        Checking,
        UpdateAvailable,
        NoMachine,
        NoNetwork,
        Error
    }
}
