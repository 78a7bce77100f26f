namespace Shire.Core.LaunchDarkly
{
    /// <summary>
    /// How the flag client is connected to the flag service.
    /// </summary>
    public enum LaunchDarklyConnectionMode
    {
        Streaming,
        Polling,
        BackgroundPolling,
        BackgroundDisabled,
        Offline,
        SetOffline,
        Shutdown
    }
}
