/*
 * Turns a metric subscriber's value into display text and a unit label. The constructor creates
 * the subscriber, hooks its Changed event to reformat the value, and fills the label once.
 * FlipperMetricUpdate adds the metric's icon name.
 */
using Wolf.Core.ControlModels;

namespace Wolf.Core.Services.MetricUpdates
{
    public class MetricUpdate : MetricUpdateBase
    {
        public MetricSubscriber MetricSubscriber { get; private set; }

        public MetricUpdate(MetricType metricType)
        {
            MetricSubscriber = new MetricSubscriber(metricType);
            MetricSubscriber.Value.Changed += ValueUpdated;
            // Fills Label and FormattedValue right away with the non-metric label, so neither is
            // empty before the first value change arrives.
            UnitsChanged(false);
        }

        protected override string GetFormattedValueString()
        {
            return MetricSubscriber.MetricType.GetFormattedValue(MetricSubscriber.Value.Value);
        }

        protected override string GetLabelString(bool isMetric)
        {
            return MetricSubscriber.MetricType.GetLabel(isMetric);
        }
    }
    public class FlipperMetricUpdate : MetricUpdate
    {
        public string Icon => MetricSubscriber?.MetricType.GetIconName();

        public FlipperMetricUpdate(MetricType metricType) : base(metricType)
        {}
    }
}
