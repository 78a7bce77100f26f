/*
 * Declares a disposable group of metrics with an icon, a bindable label, a settable metric list
 * and three single metric slots.
 */
namespace Wolf.Core.Services.WorkoutContainer.MetricGroups
{
    using MvvmCross.FieldBinding;
    using System;
    using System.Collections.Generic;
    using Metrics;

    public interface IMetricGroup : IDisposable
    {
        IconType Icon { get; }

        INC<string> Label { get; }

        List<IMetric> MetricGroupMetrics { get; set; }

        IMetric Metric1 { get; }

        IMetric Metric2 { get; }

        IMetric Metric3 { get; }
    }
}
