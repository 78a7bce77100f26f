/*
 * Styles the in-workout line chart. After the base chart is set up, the right axis gets six label
 * slots with its top label drawn. Callers then use the public helpers to choose an axis side,
 * style the axis labels and style each data set from a ChartMetricConfiguration. StyleMetric picks
 * stepped, default or filled drawing from the configuration's render style, while
 * StyleCurrentValue turns a data set into a point marker with a hidden line. Both methods do
 * nothing for a null configuration.
 */
using Android.Content;
using Android.Graphics;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Controls.Charts;
using Shire.Core.Charts;
using Splat;
using Wolf.Core.Controls;

namespace Wolf.Android
{
    public class InWorkoutLineChart : BaseLineChart
    {
        public InWorkoutLineChart(Context context) : base(context)
        {
        }

        public override void InitializeChartView()
        {
            base.InitializeChartView();

            // Passing false for force lets the chart adjust the count toward even steps instead of
            // drawing exactly six labels.
            LineChart.AxisRight.SetLabelCount(6, false);
            LineChart.AxisRight.SetDrawTopYLabelEntry(true);
        }

        public YAxis.AxisDependency GetMetricAxis(bool isLeft)
        {
            return isLeft ? YAxis.AxisDependency.Left : YAxis.AxisDependency.Right;
        }

        /// <summary>
        /// Draws the chart's axis labels using default styling
        /// </summary>
        public void StyleAxisLabels(AxisBase axis)
        {
            axis.TextSize = 14.0f;
            axis.TextColor = Colors.Named575A5C.ToNative();
            axis.Typeface = FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.ProximaRegular);
        }

        /// <summary>
        /// Draws the chart's axis labels using custom styling
        /// </summary>
        public void StyleAxisLabels(AxisBase axis, Color color)
        {
            // Same size and typeface as the default overload; only the text colour comes from the
            // caller.
            axis.TextSize = 14.0f;
            axis.TextColor = color;
            axis.Typeface = FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.ProximaRegular);
        }

        public void StyleCurrentValue(LineDataSet set, ChartMetricConfiguration config)
        {
            if (config == null)
            {
                return;
            }

            // The connecting line is drawn with the transparent colour's alpha of 0, so only the
            // circle at the point shows.
            set.SetColor(Color.Transparent, Color.Transparent.A);
            // A radius of 10 with a hole of 4 leaves a 6-unit ring in CircleColor around a centre
            // filled with LineColor.
            set.CircleRadius = 10;
            set.CircleHoleRadius = 4;
            set.SetDrawValues(false);
            set.SetCircleColor(config.CircleColor.ToNative());
            set.SetCircleColorHole(config.LineColor.ToNative());
        }

        public void StyleMetric(LineDataSet set, ChartMetricConfiguration config)
        {
            if (config == null)
            {
                return;
            }

            // Line to be rendered on the LineChart.
            var color = config.LineColor.ToNative();
            // Predicted lines are drawn at half the width of other lines: 2 against 4.
            int lineWidth = config.IsPredictedLine ? 2 : 4;
            // Any render style not listed here falls back to the same styling as Default.
            switch (config.RenderStyle)
            {
                case ChartRenderType.Stepped:
                    StyleSteppedDataSet(set, color, lineWidth);
                    break;
                case ChartRenderType.Default:
                    StyleDefaultDataSet(set, color, lineWidth);
                    break;
                case ChartRenderType.Filled:
                    // No width is passed for filled sets, so they keep whatever line width the set
                    // already has.
                    StyleFilledDataSet(set, color);
                    break;
                default:
                    StyleDefaultDataSet(set, color, lineWidth);
                    break;
            }
        }

        private void StyleSteppedDataSet(LineDataSet set, Color color, int lineWidth)
        {
            set.SetColor(color, color.A);
            set.SetMode(LineDataSet.Mode.Stepped);
            set.SetDrawCircles(false);
            set.SetDrawValues(false);
            set.LineWidth = lineWidth;
            // Square caps apply only when the set is a StrokeCapJoinLineDataSet; any other set
            // keeps its cap.
            if (set is StrokeCapJoinLineDataSet strokeSet)
            {
                strokeSet.StrokeCap = Paint.Cap.Square;
            }
        }

        private void StyleDefaultDataSet(LineDataSet set, Color color, int lineWidth)
        {
            set.SetColor(color, color.A);
            set.SetDrawCircles(false);
            set.SetDrawValues(false);
            set.LineWidth = lineWidth;
        }

        private void StyleFilledDataSet(LineDataSet set, Color color)
        {
            set.SetColor(color, color.A);
            set.FillColor = color;
            // The fill opacity comes from the colour's own alpha, so a fully opaque colour gives
            // an opaque fill.
            set.FillAlpha = color.A;
            set.FillFormatter = new CustomChartFillFormatter();
            set.SetDrawFilled(true);
            set.SetDrawCircles(false);
            set.SetDrawValues(false);
        }
    }
}
