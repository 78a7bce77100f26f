namespace Wolf.Core.Services.PreWorkout
{
    /// <summary>
    /// Check that a URL is present as well, since this flag alone does not mean there is somewhere
    /// to navigate.
    /// </summary>
    public interface IPreWorkoutNavigator
    {
        /// <summary>
        /// Defines whether or not the Pre Workout Webview feature is enabled
        /// It is possible to have the boolean enabled but the URL missing, in which case you
        /// would not need to navigate because there is no URL to navigate to
        /// </summary>
        bool IsPreWorkoutWebviewEnabled { get; }
    }
}
