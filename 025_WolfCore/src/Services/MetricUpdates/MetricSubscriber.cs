/*
 * Holds a fixed metric type with a bindable value whose Changed event MetricUpdate uses to refresh
 * its display text.
 */
#region

using MvvmCross.FieldBinding;
using Wolf.Core.ControlModels;

#endregion

namespace Wolf.Core.Services.MetricUpdates
{
    public class MetricSubscriber
    {
        public MetricSubscriber(MetricType metricType)
        {
            MetricType = metricType;
        }

        public MetricType MetricType { get; private set; }

        public readonly INC<double> Value = new NC<double>();
    }
}
