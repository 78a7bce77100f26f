/*
 * Paints heart-rate zone bands behind a chart: the Y-axis limit lines are walked from the highest
 * limit down, and each enabled one fills the strip between the previous boundary and its own
 * value, starting from the pixel position of hrMax. Labels sit in the middle of their strip, on a
 * rounded box with a border when the line is a BackgroundLimitLine. One shared limit-line paint is
 * reconfigured for each band and each label, so the fill settings are reapplied on every pass.
 */
using Android.Graphics;
using MikePhil.Charting.Components;
using MikePhil.Charting.Util;
using Shire.Android.Controls.Charts;
using System.Linq;

namespace Wolf.Android.Views.InWorkout.Hud
{
    public class BackgroundHeartRateZonesYAxisRenderer : BackgroundLimitLineYAxisRenderer
    {
        /// <summary>
        /// Upper bound of the top band, in chart value units; it is converted to pixels before the
        /// first strip is drawn.
        /// </summary>
        private readonly int hrMax;
        /// <summary>
        /// Fill and stroke paints for the label boxes; their colors are reset from each
        /// BackgroundLimitLine before drawing.
        /// </summary>
        private Paint BackgroundPaint { get; set; }
        private Paint BorderPaint { get; set; }

        public BackgroundHeartRateZonesYAxisRenderer(ViewPortHandler viewPortHandler, YAxis yAxis, Transformer trans, int hrMax) : base(viewPortHandler, yAxis, trans)
        {
            BackgroundPaint = new Paint();
            BackgroundPaint.SetStyle(Paint.Style.Fill);

            BorderPaint = new Paint();
            BorderPaint.SetStyle(Paint.Style.Stroke);
            
            this.hrMax = hrMax;
        }

        public override void RenderLimitLines(Canvas canvas)
        {
            var limitLines = MYAxis.LimitLines;
            if (limitLines == null || limitLines.Count <= 0)
                return;

            // Only pts[1] is read after each transform; the x slot is filled because
            // PointValuesToPixel takes x,y pairs, and it converts the array in place.
            var pts = new float[2];

            pts[0] = 0;
            pts[1] = hrMax;
            MTrans.PointValuesToPixel(pts);

            var lastStartY = pts[1];
            // Width of the label of the last line in list order, not sorted order; it sets the box
            // width for every labelled band.
            var lastMeasuredText = MLimitLinePaint.MeasureText(limitLines.Last().Label);

            foreach (var limitLine in limitLines.OrderByDescending(x => x.Limit))
            {
                if (!limitLine.Enabled)
                    continue;

                MLimitLinePaint.SetStyle(Paint.Style.Fill);
                MLimitLinePaint.Color = new Color(limitLine.LineColor);
                MLimitLinePaint.StrokeWidth = limitLine.LineWidth;
                MLimitLinePaint.SetPathEffect(limitLine.DashPathEffect);

                pts[1] = limitLine.Limit;

                MTrans.PointValuesToPixel(pts);

                // Fills the strip between the previous boundary and this limit, in the line color
                // set just above.
                canvas.DrawRect(MViewPortHandler.ContentLeft(), lastStartY, MViewPortHandler.ContentRight(), pts[1], MLimitLinePaint);

                var label = limitLine.Label;

                if (!string.IsNullOrEmpty(label))
                {
                    var backgroundLimitLine = limitLine as BackgroundLimitLine;
                    var horizontalPadding = 0f;
                    var horizontalPaddingTotal = 0f;
                    var rightEdgeAdjustment = 0f;

                    if (backgroundLimitLine != null)
                    {
                        BackgroundPaint.Color = backgroundLimitLine.BackgroundColor;
                        BorderPaint.Color = backgroundLimitLine.BorderColor;
                        horizontalPadding = Utils.ConvertDpToPixel(backgroundLimitLine.PaddingHorizontal);
                        horizontalPaddingTotal = horizontalPadding * 2;
                        rightEdgeAdjustment = lastMeasuredText;
                    }

                    MLimitLinePaint.SetStyle(limitLine.TextStyle);
                    MLimitLinePaint.SetPathEffect(null);
                    MLimitLinePaint.Color = new Color(limitLine.TextColor);
                    MLimitLinePaint.SetTypeface(limitLine.Typeface);
                    MLimitLinePaint.StrokeWidth = 0.5f;
                    MLimitLinePaint.TextSize = limitLine.TextSize;

                    var labelLineHeight = Utils.CalcTextHeight(MLimitLinePaint, label);
                    // Worked example: lastStartY 100 and pts[1] 200 give a range of 100 and an
                    // inset of 28, so the box spans 128 to 172; with a 20-pixel text height the
                    // baseline lands at 172 - (44 - 20) / 2 = 160.
                    var range = pts[1] - lastStartY;
                    var rangeToUse = range * 0.28f;
                    var xOffset = Utils.ConvertDpToPixel(4f) + limitLine.XOffset;

                    // Only RightTop labels are drawn; lines with other positions still get their
                    // band fill but no text.
                    if (limitLine.LabelPosition == LimitLine.LimitLabelPosition.RightTop)
                    {
                        MLimitLinePaint.TextAlign = Paint.Align.Left;
                        var xPos = MViewPortHandler.ContentRight() - xOffset;
                        var startY = lastStartY + rangeToUse;
                        var endY = pts[1] - rangeToUse;

                        if (backgroundLimitLine != null)
                        {
                            var x1 = xPos - rightEdgeAdjustment - horizontalPaddingTotal;
                            canvas.DrawRoundRect(x1, startY, xPos, endY, 1f, 1f, BackgroundPaint);
                            canvas.DrawRoundRect(x1, startY, xPos, endY, 1f, 1f, BorderPaint);
                        }

                        var totalHeight = endY - startY;
                        var labelBottomPosition = (totalHeight - labelLineHeight) / 2f;

                        var x = xPos - rightEdgeAdjustment - horizontalPadding;
                        var y = endY - labelBottomPosition;
                        canvas.DrawText(label, x, y, MLimitLinePaint);
                    }

                    lastStartY = pts[1];
                }
            }
        }
    }
}
