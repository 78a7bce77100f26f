using System;
using System.Threading.Tasks;
using Shire.Core.FitPro.Console;
using Shire.Core.Services.Playback;
using fenreVio.Api.DataObjects;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.Dialogs.Progress;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Starts workouts and reports outcomes through observables; dispose to release them.
    /// </summary>
    public interface IStartWorkoutService : IDisposable
    {
        /// <summary>
        /// Use this to notify of failure to connect
        /// </summary>
        IObservable<object> WhenWorkoutStartFailed { get; }

        /// <summary>
        /// observable that fires when a workout is started
        /// </summary>
        IObservable<StartingWorkoutParams> WhenWorkoutStarted { get; }

        /// <summary>
        /// WhenUSBError and WhenConsoleNotConnected are separate failure notices beside
        /// WhenWorkoutStartFailed.
        /// </summary>
        IObservable<object> WhenUSBError { get; }
        IObservable<object> WhenConsoleNotConnected { get; }

        /// <summary>
        /// Fires when a requested workout does not suit this console; the value says whether the
        /// calling screen should close.
        /// </summary>
        IObservable<bool> WhenWorkoutIncompatible { get; }

        /// <summary>
        /// Fires when a workout could not be prepared for starting.
        /// </summary>
        IObservable<object> WhenPrepareWorkoutFailed { get; }

        /// <summary>
        /// gets or sets a value indicating whether this <see cref="IStartWorkoutService"/> is starting a workout.
        /// adding user locks
        /// </summary>
        bool StartingWorkout { get; set; }

        /// <summary>
        /// waitForConsoleReady gets a message and the console state stream, and returns the dialog
        /// result used to continue or stop.
        /// </summary>
        Task<bool> DoStartManualWorkout(Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady, AnalyticsSource analyticsSource);

        /// <summary>
        /// Starts the workout with this id; the analytics source goes into the started-workout
        /// event.
        /// </summary>
        Task<bool> DoStartWorkoutFromId(string workoutId,
            Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady,
            AnalyticsSource analyticsSource);

        /// <summary>
        /// Starts the given workout in the given runner context; programId and challengeId name
        /// what it was started from.
        /// </summary>
        Task<bool> DoStartWorkout(Workout workout, WorkoutRunnerContext context,
            Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady,
            AnalyticsSource analyticsSource = null, string programId = null, string challengeId = null);

        /// <summary>
        /// Entry point for a manual workout request, separate from DoStartManualWorkout.
        /// </summary>
        Task<bool> OnManualWorkoutRequested(Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady, AnalyticsSource analyticsSource = null);

        /// <summary>
        /// starts a cyclical machine workout that was manually entered.
        /// </summary>
        /// <returns>the task that tells whether this attempt was successful</returns>
        Task<bool> StartCyclicalManualWorkout(Func<string, IObservable<StateChange>, Task<ProgressDialogResult>> waitForConsoleReady, AnalyticsSource analyticsSource);
    }
}
