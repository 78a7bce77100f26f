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
        Error,
        ReadyToUpdate,
        MissingNetwork,
        NeedsUpdate,
        RequiresUpdate,
        AlreadyUpToDate,
        NotStarted,
        HasUpdate,
        NoConsole,
        NoInternet,
        Off,
        Outdated,
        Busy,
        NothingToDo,
        NoUpdateNeeded,
        UpdateNeeds,
        NoMachineConnected,
        Unavailable,
        IsUpToDate,
        NewVersionAvailable
    }
}
