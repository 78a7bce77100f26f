/*
 * Handles user level changes during a workout through UserChangedLevel, using the settable runner
 * overrides, control adapter and metrics manager; Start and Stop bracket its work, and it is
 * disposable.
 */
using System;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Services.Playback;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;

namespace Shire.Core
{
    public interface IChangeLevel : IDisposable
    {
        IWorkoutRunner RunningOverrides { get; set; }
        IScalingControlAdapter ControlAdapter { get; set; }

        IInWorkoutMetricsManager InWorkoutMetricsManager { get; set; }
        void UserChangedLevel(MetricType metricType, double currValue);

        void Start();
        void Stop();
    }
}
