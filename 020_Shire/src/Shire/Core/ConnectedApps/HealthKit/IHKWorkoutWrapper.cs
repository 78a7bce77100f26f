/*
 * A read-only view of a HealthKit workout: UTC start and end, duration in whole seconds, both the
 * HealthKit and the app's activity type, and total calories, distance and elevation gain. It also
 * carries per-sample stat lists for calories, cycling and walk/run distance, elevation and heart
 * rate, plus its source, UUID and external UUID.
 */
using System;
using System.Collections.Generic;

namespace Shire.Core.ConnectedApps.HealthKit
{
    public interface IHKWorkoutWrapper
    {
        DateTime StartDateUtc { get; }
        DateTime EndDateUtc { get; }
        long DurationInSeconds { get; }
        string HKActivityType { get; }
        string FenreVioActivityType { get; }
        double TotalCalories { get; }
        double TotalDistance { get; }
        double TotalElevationGain { get; }
        List<HealthKitStat> Calories { get; }
        List<HealthKitStat> CycleDistances { get; }
        List<HealthKitStat> ElevationGained { get; }
        List<HealthKitStat> HeartRates { get; }
        List<HealthKitStat> WalkRunDistances { get; }
        string Source { get; }
        string Uuid { get; }
        string ExternalUuid { get; }
    }
}
