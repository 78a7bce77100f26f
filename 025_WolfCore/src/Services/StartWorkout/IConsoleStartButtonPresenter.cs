using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Wolf.Core.ViewModels.Dialogs.Progress;


namespace Wolf.Core.Services.StartWorkout
{
    /// <summary>
    /// Only intercepts the console start button when ShouldInterceptConsoleStartButton is true.
    /// </summary>
    public interface IConsoleStartButtonPresenter
    {
        /// <summary>
        /// Check this before using WorkoutForConsoleStartButtonInterception.
        /// </summary>
        bool ShouldInterceptConsoleStartButton { get; }

        /// <summary>
        /// The Workout that is current on the console in the context that the console start
        /// button was pressed. This is only needed in the context of a workout being available
        /// on Console AND also a Favorites Workout that is locally available.
        /// This is used to lookup which local LocalFavoritesWorkout to use or whether to not show
        /// any workout, but start the quickstart only.
        /// </summary>
        Workout WorkoutForConsoleStartButtonInterception { get; }

        /// <summary>
        /// Shows a dialog that has a passed in loading indicator with a title and it
        /// will subscribe to that observable
        /// </summary>
        /// <returns><see cref="ProgressDialogResult"/> indicating success/failure/timeout</returns>
        /// <param name="title">Title for the dialog</param>
        /// <param name="observable">The observable that should be triggering the dialog dismissal</param>
        /// <param name="onNext">The action to be performed when the observable emits a value</param>
        /// <param name="onError">The action to be performed when there's an error subscribing</param>
        /// <param name="timeout">How long until a timeout</param>
        /// <param name="dialogTag">A custom tag for the dialog</param>
        /// <param name="showSafely">Whether or not to show the dialog in a safe manner (default: true)</param>
        Task<ProgressDialogResult> ShowProgressDialog(string title, IObservable<object> observable,
            Action<object> onNext = null, Action<Exception> onError = null, TimeSpan timeout = default, string dialogTag = "", bool showSafely = true);

        /// <summary>
        /// Shows the workout that is currently queued for console start
        /// button interception. Use the <see cref="WorkoutForConsoleStartButtonInterception" /> property
        /// to identify which workout to show.
        /// </summary>
        /// <returns>Whether or not the workout was actually shown</returns>
        Task<bool> ShowWorkoutForConsoleStartButton();
    }
}
