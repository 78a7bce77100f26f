/*
 * Formats chart x-axis values: each raw float is multiplied by OutputScale, cut to a whole long
 * and passed with IsMetric to IChartLabelUtil for the label text.
 */
using System;
using MikePhil.Charting.Formatter;
using Shire.Core.Charts;

namespace Wolf.Android.Controls
{
    class ScaledXAxisValueFormatter : Java.Lang.Object, IAxisValueFormatter
    {
        public double OutputScale { get; set; }
        public bool IsMetric { get; set; }

        private IChartLabelUtil chartLabelUtil;

        public ScaledXAxisValueFormatter(IChartLabelUtil chartLabelUtil)
        {
            this.chartLabelUtil = chartLabelUtil;
            OutputScale = 1;
        }

        public string GetFormattedValue(float value, MikePhil.Charting.Components.AxisBase axis)
        {
            // The cast drops the fraction: 2.7 at scale 1 gives 2, and 0.25 at scale 1000 gives
            // 250.
            return this.chartLabelUtil.ResolveLabel((long)(value * OutputScale), IsMetric);
        }
    }
}
