/*
 * Bundles an icon, an observable label and three metrics into one group, keeping the metrics both
 * as separate properties and in a list in constructor order. Disposing the group disposes each of
 * the three metrics and then empties the list.
 */
using System.Collections.Generic;
using MvvmCross.FieldBinding;
using Wolf.Core.Services.WorkoutContainer.Metrics;

namespace Wolf.Core.Services.WorkoutContainer.MetricGroups
{
	public class MetricGroup : IMetricGroup
	{
		public IconType Icon { get; }

		public INC<string> Label { get; } = new NC<string>();

		public IMetric Metric1 { get; }
		public IMetric Metric2 { get; }
		public IMetric Metric3 { get; }
		public List<IMetric> MetricGroupMetrics { get; set; }

		
		public MetricGroup(IconType icon, string label, IMetric metric1, IMetric metric2, IMetric metric3)
		{
			Icon = icon;

			Label.Value = label;
			Metric1 = metric1;
			Metric2 = metric2;
			Metric3 = metric3;
			MetricGroupMetrics = new List<IMetric>() { metric1, metric2, metric3 };
        }

		public void Dispose()
		{
			Metric1.Dispose();
			Metric2.Dispose();
			Metric3.Dispose();
			MetricGroupMetrics.Clear();
		}
    }

}
