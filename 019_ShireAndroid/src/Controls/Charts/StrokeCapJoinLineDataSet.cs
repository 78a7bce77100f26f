/*
 * LineDataSet carrying the stroke cap and join that StrokeCapJoinLineChartRenderer applies. The
 * defaults match that renderer's fallback.
 */
using System.Collections.Generic;
using Android.Graphics;
using MikePhil.Charting.Data;

namespace Shire.Android.Controls.Charts
{
    public class StrokeCapJoinLineDataSet : LineDataSet
    {
        public Paint.Cap StrokeCap { get; set; } = Paint.Cap.Butt;
        public Paint.Join StrokeJoin { get; set; } = Paint.Join.Miter;

        public StrokeCapJoinLineDataSet(IList<Entry> p0, string p1) : base(p0, p1)
        {
        }
    }
}
