namespace Shire.Core.LaunchDarkly
{
    /// <summary>
    /// Where the flag client's sync of the current user stands.
    /// </summary>
    public enum LaunchDarklySyncStatus
    {
        NotStarted,
        Succeeded,
        Failed
    }
}
