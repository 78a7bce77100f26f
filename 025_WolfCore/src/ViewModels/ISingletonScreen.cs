namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// Marks a top-level screen (launch, wall, landing, pre-login pager, the toolbar screens, the workout
    /// player) of which the app keeps a single instance.
    /// </summary>
    public interface ISingletonScreen
    {
    }
}
