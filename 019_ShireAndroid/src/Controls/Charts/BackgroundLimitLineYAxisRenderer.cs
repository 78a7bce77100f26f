/*
 * Draws horizontal limit lines across the chart's content area with their labels. When a line is a
 * BackgroundLimitLine, it also fills a padded rectangle behind the label using that line's
 * background color. For each enabled line, the limit value is mapped to a pixel y through the axis
 * transformer. The shared limit-line paint is set up for the stroke, then reconfigured for the
 * text, and the label goes to one of four corners chosen by its label position. The paint, path
 * and position array are reused across lines, so each iteration resets what it needs.
 */
using System.Collections.Generic;
using Android.Graphics;
using MikePhil.Charting.Components;
using MikePhil.Charting.Renderer;
using MikePhil.Charting.Util;

namespace Shire.Android.Controls.Charts
{
    public class BackgroundLimitLineYAxisRenderer : YAxisRenderer
    {
        /// <summary>
        /// Fill paint for label backgrounds; its color is reassigned only for BackgroundLimitLine
        /// labels, so it keeps the last such line's color otherwise.
        /// </summary>
        Paint BackgroundPaint { get; set; }

        public BackgroundLimitLineYAxisRenderer(ViewPortHandler viewPortHandler, YAxis yAxis, Transformer trans) : base(viewPortHandler, yAxis, trans)
        {
            BackgroundPaint = new Paint();
            BackgroundPaint.SetStyle(Paint.Style.Fill);
        }

        public override void RenderLimitLines(Canvas canvas)
        {
            IList<LimitLine> limitLines = MYAxis.LimitLines;
            if (limitLines == null || limitLines.Count <= 0) {
                return;
            }
            // Only index 1 is set and read; PointValuesToPixel converts it in place from an axis
            // value to a pixel y.
            float[] positions = new float[2];
            Path limitLinePath = new Path();

            foreach(var limitLine in limitLines)
            {
                if(limitLine.Enabled)
                {
                    // Stroke settings are reapplied for every line because the previous label left
                    // the shared paint in its text configuration.
                    this.MLimitLinePaint.SetStyle(Paint.Style.Stroke);
                    this.MLimitLinePaint.Color = new Color(limitLine.LineColor);
                    this.MLimitLinePaint.StrokeWidth = (float)limitLine.LineWidth;
                    this.MLimitLinePaint.SetPathEffect(limitLine.DashPathEffect);
                    positions[1] = limitLine.Limit;
                    this.MTrans.PointValuesToPixel(positions);
                    limitLinePath.MoveTo(this.MViewPortHandler.ContentLeft(), positions[1]);
                    limitLinePath.LineTo(this.MViewPortHandler.ContentRight(), positions[1]);
                    canvas.DrawPath(limitLinePath, this.MLimitLinePaint);
                    // Reset so the next line's path does not also redraw this segment.
                    limitLinePath.Reset();
                    string label = limitLine.Label;
                    if (!string.IsNullOrEmpty(label))
                    {
                        var backgroundLimitLine = limitLine as BackgroundLimitLine;

                        // These stay zero for plain limit lines, so their text lands exactly where
                        // it would without a background.
                        float horizontalPadding = 0;
                        float horizontalHalfPadding = 0;
                        float verticalPadding = 0;
                        float verticalHalfPadding = 0;
                        float textWidth = 0;

                        if (backgroundLimitLine != null)
                        {
                            BackgroundPaint.Color = backgroundLimitLine.BackgroundColor;
                            horizontalPadding = Utils.ConvertDpToPixel(backgroundLimitLine.PaddingHorizontal);
                            // Twice the padding is added to the box size, giving one padding on
                            // each side of the text; e.g. 4 px padding and 40 px text give a 48 px
                            // wide box with the text inset 4 px from each edge.
                            horizontalHalfPadding = horizontalPadding * 2;
                            verticalPadding = Utils.ConvertDpToPixel(backgroundLimitLine.PaddingVertical);
                            verticalHalfPadding = verticalPadding * 2;
                        }

                        this.MLimitLinePaint.SetStyle(limitLine.TextStyle);
                        this.MLimitLinePaint.SetPathEffect(null);
                        this.MLimitLinePaint.Color = new Color(limitLine.TextColor);
                        this.MLimitLinePaint.SetTypeface(limitLine.Typeface);
                        this.MLimitLinePaint.StrokeWidth = 0.5f;
                        this.MLimitLinePaint.TextSize = limitLine.TextSize;
                        if (backgroundLimitLine != null)
                        {
                            // Measured after the label's text size and typeface are applied.
                            textWidth = MLimitLinePaint.MeasureText(label);
                        }
                        float textHeight = Utils.CalcTextHeight(this.MLimitLinePaint, label);
                        float xOffset = Utils.ConvertDpToPixel(4f) + (float)limitLine.XOffset;
                        // Example: line width 1, text height 10 and YOffset 2 give 13; the top
                        // positions then put the baseline at limit y - 13 + 10, 3 px above the
                        // line, and the bottom positions 13 px below it.
                        float yOffset = limitLine.LineWidth + textHeight + (float)limitLine.YOffset;
                        LimitLine.LimitLabelPosition labelPosition = limitLine.LabelPosition;
                        if (labelPosition == LimitLine.LimitLabelPosition.RightTop)
                        {
                            MLimitLinePaint.TextAlign = Paint.Align.Right;
                            float x = MViewPortHandler.ContentRight() - xOffset;
                            float y = positions[1] - yOffset + textHeight;

                            if(backgroundLimitLine != null)
                            {
                                // The box reaches left from x by text width plus both paddings and
                                // up from y by text height plus both paddings; the right-aligned
                                // text drawn at x - padding with baseline y - padding sits inside
                                // it.
                                canvas.DrawRect(x - textWidth - horizontalHalfPadding, y - textHeight - verticalHalfPadding, x, y, BackgroundPaint);
                            }

                            canvas.DrawText(label, x - horizontalPadding, y - verticalPadding, MLimitLinePaint);
                        }
                        else if (labelPosition == LimitLine.LimitLabelPosition.RightBottom)
                        {
                            MLimitLinePaint.TextAlign = Paint.Align.Right;
                            float x = MViewPortHandler.ContentRight() - xOffset;
                            float y = positions[1] + yOffset;

                            if (backgroundLimitLine != null)
                            {
                                // For bottom labels the box extends downward to y plus twice the
                                // vertical padding, matching the baseline moved down by one
                                // padding.
                                canvas.DrawRect(x - textWidth - horizontalHalfPadding, y - textHeight, x, y + verticalHalfPadding, BackgroundPaint);
                            }

                            canvas.DrawText(label, x - horizontalPadding, y + verticalPadding, MLimitLinePaint);
                        }
                        else if (labelPosition == LimitLine.LimitLabelPosition.LeftTop)
                        {
                            MLimitLinePaint.TextAlign = Paint.Align.Left;
                            float x = MViewPortHandler.ContentLeft() + xOffset;
                            float y = positions[1] - yOffset + textHeight;

                            if (backgroundLimitLine != null)
                            {
                                // Left-aligned, so the box grows rightward from x instead.
                                canvas.DrawRect(x, y - textHeight - verticalHalfPadding, x + textWidth + horizontalHalfPadding, y, BackgroundPaint);
                            }

                            canvas.DrawText(label, x + horizontalPadding, y - verticalPadding, MLimitLinePaint);
                        }
                        else
                        {
                            MLimitLinePaint.TextAlign = Paint.Align.Left;
                            // Remaining case, including LeftBottom, anchors x at the viewport's
                            // OffsetLeft rather than ContentLeft.
                            float x1 = MViewPortHandler.OffsetLeft() + xOffset;
                            float y1 = positions[1] + yOffset;

                            if (backgroundLimitLine != null)
                            {
                                canvas.DrawRect(x1, y1 - textHeight, x1 + textWidth + horizontalHalfPadding, y1 + verticalHalfPadding, BackgroundPaint);
                            }

                            canvas.DrawText(label, x1 + horizontalPadding, y1 + verticalPadding, MLimitLinePaint);
                        }
                    }
                }
            }
        }
    }
}
