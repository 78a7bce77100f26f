/*
 * Keeps the time of the last program change to incline, resistance, speed and gear, and publishes
 * target-metric changes as doubles. ResetToLatest restores controls to their latest values for
 * every control type except the excluded ones.
 */
using System;
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout.Control;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Services.Playback.Decorators;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback
{
    public interface IControlAdapter : IDisposable
    {
        DateTime LastProgramInclineChange { get; }
        DateTime LastProgramResistanceChange { get; }
        DateTime LastProgramSpeedChange { get; }
        DateTime LastProgramGearChange { get; }

        /// <summary>
        /// excludeTypes names the control types that the reset leaves alone.
        /// </summary>
        void ResetToLatest(IEnumerable<ControlType> excludeTypes);
        IObservable<double> WhenTargetMetricChanged { get; }
    }
}
