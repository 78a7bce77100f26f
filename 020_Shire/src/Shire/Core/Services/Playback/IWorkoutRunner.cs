using System;
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout.Control;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Charts;

namespace Shire.Core.Services.Playback
{
    /// <summary>
    /// Runs warmup, workout and cooldown on a console, with optional user overrides.
    /// </summary>
    public interface IWorkoutRunner : IDisposable
    {
        FenreVioProConsole Console { get; }

        ICompetitionService CompetitionService { get; set; }

        Workout Warmup { get; }

        Workout Workout { get; }

        Workout Cooldown { get; }

        bool IsMetric { get; }

        bool IsRunning { get; }

        double UserWeightKgs { get; }

        /// <summary>
        /// Threshold used for automatic changes.
        /// </summary>
        TimeSpan AutoChangeThreshold { get; }

        List<IControlDecorator> Decorators { get; }

        IControlAdapter ControlAdapter { get; }

        /// <summary>
        /// Emits when the override decorator changes.
        /// </summary>
        IObservable<object> WhenOverrideDecoratorChanged { get; }

        bool HasUserOverrideEnabled { get; }

        /// <summary>
        /// The three HasStarted flags track each phase separately.
        /// </summary>
        bool HasStartedWarmup { get; }

        bool HasStartedWorkout { get; }

        bool HasStartedCooldown { get; }

        bool VideoLoading { get; set; }

        void Start();
        void Pause();
        void Resume();
        void Stop();

        /// <summary>
        /// These end the warmup or workout phase on demand.
        /// </summary>
        void FinishWarmup();
        void FinishWorkout();

        void EnableUserOverride(ControlType controlType);
        void EnableUserOverrides();
        /// <summary>
        /// resetValues selects whether values are reset when overrides are turned off.
        /// </summary>
        void DisableUserOverrides(bool resetValues);

        /// <summary>
        /// On success the out parameter gives the matching control type.
        /// </summary>
        bool HasUserOverrideDecoratorOfType(MetricType metricType, out ControlType controlType);
    }
}
