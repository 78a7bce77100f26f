namespace Shire.Core.Services.Update
{

    /// <summary>
    /// Outcome of an update check. Its versions name the same outcome differently (the check answers Off or Outdated,
    /// its callers read UpToDate, HasUpdate, NeedsUpdate ...): each other name is one of the first six.
    /// </summary>
    public enum CheckUpdateState
    {
        UpToDate,
        Checking,
        UpdateAvailable,
        NoMachine,
        NoNetwork,
        Error,
        ReadyToUpdate = UpdateAvailable,
        MissingNetwork = NoNetwork,
        NeedsUpdate = UpdateAvailable,
        RequiresUpdate = UpdateAvailable,
        AlreadyUpToDate = UpToDate,
        NotStarted = UpdateAvailable,
        HasUpdate = UpdateAvailable,
        NoConsole = NoMachine,
        NoInternet = NoNetwork,
        Off = UpToDate,
        Outdated = UpdateAvailable,
        Busy = Checking,
        NothingToDo = NoMachine,
        NoUpdateNeeded = UpToDate,
        UpdateNeeds = UpdateAvailable,
        NoMachineConnected = NoMachine,
        Unavailable = Error,
        IsUpToDate = UpToDate,
        NewVersionAvailable = UpdateAvailable
    }
}
