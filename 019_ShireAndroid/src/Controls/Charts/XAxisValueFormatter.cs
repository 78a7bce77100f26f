/*
 * Turns x-axis values into labels through IChartLabelUtil, passing the IsMetric flag along. It
 * derives from Java.Lang.Object so the chart library can call it through its Java interface.
 */
using Android.Runtime;
using MikePhil.Charting.Components;
using MikePhil.Charting.Formatter;
using Shire.Core.Charts;

namespace Shire.Android.Controls.Charts
{
    public class XAxisValueFormatter : Java.Lang.Object, IAxisValueFormatter
    {
        private readonly IChartLabelUtil chartLabelUtil;

        public bool IsMetric { get; set; }

        public XAxisValueFormatter(IChartLabelUtil chartLabelUtil)
        {
            this.chartLabelUtil = chartLabelUtil;
        }

        public string GetFormattedValue(float value, AxisBase axis)
        {
            // The float is truncated to long, so 12.9 is resolved as 12.
            return chartLabelUtil.ResolveLabel((long)value, IsMetric);
        }
    }
}
