/*
 * Draws each line dataset with the stroke cap and join stored on a StrokeCapJoinLineDataSet, using
 * Butt and Miter for any other dataset. An index-out-of-bounds error while drawing one dataset is
 * logged at trace level instead of being thrown.
 */
using Android.Graphics;
using MikePhil.Charting.Animation;
using MikePhil.Charting.Interfaces.Dataprovider;
using MikePhil.Charting.Interfaces.Datasets;
using MikePhil.Charting.Renderer;
using MikePhil.Charting.Util;
using Java.Lang;
using fenreVio.Logger;

namespace Shire.Android.Controls.Charts
{
    public class StrokeCapJoinLineChartRenderer : LineChartRenderer
    {
        public StrokeCapJoinLineChartRenderer(ILineDataProvider chart, ChartAnimator animator, ViewPortHandler viewPortHandler) : base(chart, animator, viewPortHandler)
        {

        }

        protected override void DrawDataSet(Canvas canvas, ILineDataSet lineDataSet)
        {
            var strokeCapSet = lineDataSet as StrokeCapJoinLineDataSet;

            // MRenderPaint is shared by every dataset drawn, so both values are set on each call.
            // Otherwise a plain dataset would keep the cap and join of the one drawn before it.
            MRenderPaint.StrokeCap = strokeCapSet != null ? strokeCapSet.StrokeCap : Paint.Cap.Butt;
            MRenderPaint.StrokeJoin = strokeCapSet != null ? strokeCapSet.StrokeJoin : Paint.Join.Miter;
            try
            {
                base.DrawDataSet(canvas, lineDataSet);
            }
            catch (IndexOutOfBoundsException exc)
            {
                // Only the failing dataset's drawing is cut short; nothing is rethrown.
                Log.Trace("Charting", $"Error drawing chart: {exc.Message}");
            }
        }
    }
}
