/*
 * Publishes the remaining-workout estimator stats as a stream and also keeps the most recent value
 * readable; disposable.
 */
using System;
using Shire.Core.Util;

namespace Shire.Core.Services
{
    public interface IRemainingWorkoutEstimates : IDisposable
    {
        IObservable<WorkoutEstimator.Stats> WhenRemainingStatsChanged { get; }
        WorkoutEstimator.Stats LatestRemainingStats { get; }
    }
}
