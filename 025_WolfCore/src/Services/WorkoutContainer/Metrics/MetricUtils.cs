/*
 * Classifies metrics as incline-dependent or resistance-dependent by checking their runtime type
 * against two type lists, and uses that to decide whether a console can show a metric.
 * IsAssignableFrom lets any subclass of a listed base type match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console;
using Wolf.Core.Services.WorkoutContainer.Metrics.Elevation;
using Wolf.Core.Services.WorkoutContainer.Metrics.Incline;
using Wolf.Core.Services.WorkoutContainer.Metrics.Interval;
using Wolf.Core.Services.WorkoutContainer.Metrics.Resistance;

namespace Wolf.Core.Services.WorkoutContainer.Metrics
{
    public static class MetricUtils
    {
        public static readonly List<Type> InclineMetricTypes = new List<Type>
        {
            typeof(InclineMetricBase),
            typeof(ElevationMetricBase),
            typeof(IntervalAverageInclineMetric)
        };

        public static readonly List<Type> ResistanceMetricTypes = new List<Type>
        {
            typeof(ResistanceMetricBase),
            typeof(IntervalAverageResistanceMetric)
        };

        public static bool MetricIsInclineDependent(this IMetric metric)
        {
            if (metric == null)
                return false;

            return InclineMetricTypes.Any(t => t.IsAssignableFrom(metric.GetType()));
        }
        public static bool MetricIsResistanceDependent(this IMetric metric)
        {
            if (metric == null)
                return false;

            return ResistanceMetricTypes.Any(t => t.IsAssignableFrom(metric.GetType()));
        }
        public static bool MetricIsAppropriateForConsole(this IMetric metric, FenreVioProConsole console)
        {
            if (metric == null || console == null)
                return false;

            // A missing ConsoleInfo counts as not capable, so an incline metric on a console whose
            // CanSetIncline is false or unknown is rejected. A metric in neither list passes
            // whenever both arguments are non-null.
            if (metric.MetricIsInclineDependent() && console.ConsoleInfo?.CanSetIncline != true)
                return false;

            if (metric.MetricIsResistanceDependent() && console.ConsoleInfo?.CanSetResistance != true)
                return false;

            return true;
        }
    }
}
