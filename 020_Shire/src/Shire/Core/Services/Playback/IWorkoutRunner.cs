/*
 * Runs a workout on a console in warmup, main and cooldown phases, with lifecycle calls Init,
 * Start, Pause, Resume, Stop and StopAsync, and a finish call for the warmup and the main workout.
 * It exposes the run context, elapsed and running seconds, user weight and units. It also holds
 * the decorators and the control adapter that act on controls, plus user-override switches whose
 * changes are published as a stream.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.Services.Playback.ChangeLevel;
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout.Control;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Charts;

namespace Shire.Core.Services.Playback
{
    public interface IWorkoutRunner : IDisposable
    {
        FenreVioProConsole Console { get; }

        /// <summary>
        /// Settable, so a competition service can be attached after the runner is created.
        /// </summary>
        ICompetitionService CompetitionService { get; set; }

        WorkoutRunnerContext RunContext { get; }

        string WolfGeneratedId { get; }

        /// <summary>
        /// Warmup and WarmUp are two spellings on this one contract, and every implementer must
        /// supply both.
        /// </summary>
        Workout Warmup { get; }

        Workout WarmUp { get; }

        Workout Workout { get; }

        /// <summary>
        /// Cooldown and CoolDown are another such pair of spellings.
        /// </summary>
        Workout Cooldown { get; }

        Workout CoolDown { get; }

        bool IsMetric { get; }

        bool IsRunning { get; }

        double UserWeightKgs { get; }

        /// <summary>
        /// Seconds into the workout and seconds run; a live runner takes them from the live feed.
        /// </summary>
        double WorkoutElapsedSeconds { get; set; }

        double WorkoutRunningSeconds { get; set; }

        IHRTrainingService HRTrainingService { get; }

        IWorkoutChangeLevel WorkoutChangeLevel { get; set; }

        TimeSpan AutoChangeThreshold { get; }

        List<IControlDecorator> Decorators { get; }

        IControlAdapter ControlAdapter { get; }

        IObservable<object> WhenOverrideDecoratorChanged { get; }

        bool HasUserOverrideEnabled { get; }

        /// <summary>
        /// The started flags also come in both spellings for warmup and cooldown.
        /// </summary>
        bool HasStartedWarmup { get; }

        bool HasStartedWarmUp { get; }

        bool HasStartedWorkout { get; }

        bool HasStartedCooldown { get; }

        bool HasStartedCoolDown { get; }

        bool VideoLoading { get; set; }

        void Init();
        Task<bool> Start();
        void Pause();
        void Resume();
        void Stop();
        Task StopAsync();

        /// <summary>
        /// FinishWarmup is void while FinishWarmUp returns a Task, so only the second can be
        /// awaited.
        /// </summary>
        void FinishWarmup();
        Task FinishWarmUp();
        /// <summary>
        /// completed: whether the workout ran to its end (false when the user or a limit ends it).
        /// </summary>
        Task<bool> FinishWorkout(bool completed = true);

        void EnableUserOverride(ControlType controlType);
        /// <summary>
        /// forceNotifications defaults to false.
        /// </summary>
        void EnableUserOverrides(bool forceNotifications = false);
        /// <summary>
        /// resetValues has no default, so every caller must choose whether values are reset.
        /// </summary>
        void DisableUserOverrides(bool resetValues);

        /// <summary>
        /// Returns whether a user-override decorator exists for the metric type, and passes its
        /// control type out through the out parameter.
        /// </summary>
        bool HasUserOverrideDecoratorOfType(MetricType metricType, out ControlType controlType);
    }
}
