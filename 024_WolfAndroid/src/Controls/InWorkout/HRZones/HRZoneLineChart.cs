/*
 * Styles the data sets of a heart-rate line chart and colors them by training zone. BpmToColor
 * asks IHRTrainingService for an interpolated zone and blends the two neighbouring zone colors.
 * The historical line gets one color per entry after the first. The circle on entry 0 follows the
 * current zone. circleColor remembers the last circle color, so circles are restyled and a
 * renderer is built only when that color changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Renderer;
using Shire.Android.Controls.Charts;
using Shire.Core.Services;
using Splat;
using System.Collections.Generic;
using Wolf.Core.Controls;

namespace Wolf.Android.Controls.InWorkout.HRZones
{
    public class HRZoneLineChart : BaseLineChart
    {
        private readonly IHRTrainingService hrTrainingService;
        /// <summary>
        /// Starts at 0, so the first UpdateCurrentCircle always applies unless the computed color
        /// is itself 0.
        /// </summary>
        private int circleColor;

        public HRZoneLineChart(Context context, IHRTrainingService hrTrainingService) : base(context)
        {
            this.hrTrainingService = hrTrainingService;
        }

        public void StyleBaseLine(LineDataSet set)
        {
            set.SetColor((int)Color.White, Color.White.A);
            set.SetMode(LineDataSet.Mode.Linear);
            set.SetDrawValues(false);
            set.SetDrawFilled(false);
            set.SetDrawCircles(false);
            set.LineWidth = 2f;
        }

        public void StyleHistoricalHRMetric(LineDataSet set)
        {
            set.SetMode(LineDataSet.Mode.Linear);
            set.SetDrawValues(false);
            set.SetDrawFilled(false);
            set.SetDrawCircles(false);
            set.LineWidth = 2f;
        }

        public void SetHistoricalHRMetricColors(LineDataSet set)
        {
            // Null sets and sets with zero or one entry keep whatever colors they already have.
            if (set == null || set.EntryCount <= 1)
                return;

            var count = set.EntryCount;
            var colors = new List<int>(count);

            // Starting at 1 makes N entries give N-1 colors, taken from entries 1 through N-1. For
            // example, 4 entries give 3 colors.
            for (var i = 1; i < count; i++)
            {
                var entry = set.GetEntryForIndex(i) as Entry;
                var y = entry.GetY();

                colors.Add(BpmToColor(y));
            }

            var colorsArray = colors.ToArray();

            set.SetColors(colorsArray);
        }

        public void UpdateCurrentCircle(LineDataSet set)
        {
            // An empty set has no current value, so the circle is left unchanged.
            if (set.EntryCount == 0)
                return;

            // Entry 0 is treated as the current heart-rate value.
            var y = (set.GetEntryForIndex(0) as Entry).GetY();
            var newCircleColor = BpmToColor(y);

            // An unchanged color returns early, so steady readings neither restyle the set nor
            // build a new renderer.
            if (newCircleColor == circleColor)
                return;

            circleColor = newCircleColor;
            set.ResetCircleColors();
            set.CircleRadius = 5f;
            set.SetDrawValues(false);
            set.SetCircleColor(circleColor);
            set.SetCircleColorHole(circleColor);
            LineChart.Renderer = new LineChartRenderer(LineChart, LineChart.Animator, LineChart.ViewPortHandler);
        }

        /// <summary>
        /// Below zone 0.5 the color is white. Each band from k-0.5 up to k+0.5 blends the zone k-1
        /// color (white for k=1) into the zone k color, using interpolatedZone minus (k-0.5) as the
        /// fraction. At 5.5 and above it is the zone 5 color. For example, 2.0 falls in the zone 2
        /// band and gives halfway between zone 1 and zone 2, while 1.5 gives exactly the zone 1
        /// color.
        /// </summary>
        private int BpmToColor(float currBpm)
        {
            var interpolatedZone = hrTrainingService.BpmToInterpolatedZone(currBpm);

            if (interpolatedZone < 0.5)
                return (int)Color.White;
            if (interpolatedZone < 1.5)
                return AndroidX.Core.Graphics.ColorUtils.BlendARGB((int)Color.White, (int)Colors.HRZone1WidgetBackground.ToNative(), (float)(interpolatedZone - 0.5));
            if (interpolatedZone < 2.5)
                return AndroidX.Core.Graphics.ColorUtils.BlendARGB((int)Colors.HRZone1WidgetBackground.ToNative(), (int)Colors.HRZone2WidgetBackground.ToNative(), (float)(interpolatedZone - 1.5));
            if (interpolatedZone < 3.5)
                return AndroidX.Core.Graphics.ColorUtils.BlendARGB((int)Colors.HRZone2WidgetBackground.ToNative(), (int)Colors.HRZone3WidgetBackground.ToNative(), (float)(interpolatedZone - 2.5));
            if (interpolatedZone < 4.5)
                return AndroidX.Core.Graphics.ColorUtils.BlendARGB((int)Colors.HRZone3WidgetBackground.ToNative(), (int)Colors.HRZone4WidgetBackground.ToNative(), (float)(interpolatedZone - 3.5));
            if (interpolatedZone < 5.5)
                return AndroidX.Core.Graphics.ColorUtils.BlendARGB((int)Colors.HRZone4WidgetBackground.ToNative(), (int)Colors.HRZone5WidgetBackground.ToNative(), (float)(interpolatedZone - 4.5));
            return (int)Colors.HRZone5WidgetBackground.ToNative();
        }

        public void StylePredictedMetric(LineDataSet set)
        {
            // The alpha passed to SetColor is the predicted-line color's own alpha, so that
            // color's transparency is kept.
            var color = Colors.HRPredictedLine.ToNative();
            set.SetColor((int)color, color.A);
            set.SetMode(LineDataSet.Mode.HorizontalBezier);
            set.SetDrawValues(false);
            set.SetDrawFilled(false);
            set.SetDrawCircles(false);
            set.LineWidth = 2f;
        }
    }
}
