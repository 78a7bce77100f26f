/*
 * Exposes a read-only list of metric types that contains only EstimatedCalorieBurnMetric. The
 * static constructor builds it once, and no other reference to the wrapped list is kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Wolf.Core.Services.WorkoutContainer.Metrics.Calories;

namespace Wolf.Core.Util {
    public static class MockConsoleMetricTypeBlacklist
    {
        public static readonly IReadOnlyList<Type> MockConsoleBlacklistedMetrics;

        static MockConsoleMetricTypeBlacklist()
        {
            var tempList = new List<Type>();
            tempList.Add(typeof(EstimatedCalorieBurnMetric));
            MockConsoleBlacklistedMetrics = new ReadOnlyCollection<Type>(tempList);
        }
    }
}
