/*
 * Draws a lap of a running track as two strokes on the same oval: a dark grey full ring, and a
 * white arc whose length follows Percentage. Both values trigger a redraw only while
 * ShouldBeUpdating is true, so updates can be stopped without losing the latest value.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The in-workout running track: the part of the current lap done (Percentage, 0 to 100) is drawn as an arc of
    /// the track's oval, from the start line at the bottom, anticlockwise. It redraws only while ShouldBeUpdating.
    /// </summary>
    [Register("wolf.android.controls.FenrevioTrack")]
    public class FenrevioTrack : View
    {
        private readonly Paint trackPaint = new Paint(PaintFlags.AntiAlias);
        private readonly Paint progressPaint = new Paint(PaintFlags.AntiAlias);
        private double percentage;
        private bool shouldBeUpdating;

        public FenrevioTrack(Context context) : base(context)
        {
            Initialize();
        }

        public FenrevioTrack(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected FenrevioTrack(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public double Percentage
        {
            get => percentage;
            set
            {
                // Clamped to the 0 to 100 range the arc expects: 150 becomes 100 and -5 becomes 0.
                percentage = Math.Max(0, Math.Min(100, value));
                // While updating is off, the value is only stored and appears at the next redraw.
                if (shouldBeUpdating)
                {
                    Invalidate();
                }
            }
        }

        public bool ShouldBeUpdating
        {
            get => shouldBeUpdating;
            set
            {
                // Turning updating on redraws at once, so a value stored while it was off is
                // shown.
                shouldBeUpdating = value;
                if (shouldBeUpdating)
                {
                    Invalidate();
                }
            }
        }

        private void Initialize()
        {
            foreach (var paint in new[] { trackPaint, progressPaint })
            {
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeWidth = 12;
            }
            trackPaint.Color = Color.DarkGray;
            progressPaint.Color = Color.White;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // A stroke is centred on the oval's edge, so an inset of half the 12-pixel width keeps
            // the whole line inside the view.
            var inset = trackPaint.StrokeWidth / 2;
            var oval = new RectF(inset, inset, Width - inset, Height - inset);
            canvas.DrawArc(oval, 0, 360, false, trackPaint);
            // Android angles start at 3 o'clock and run clockwise, so 90 is the bottom and a
            // negative sweep goes anticlockwise: at 25 percent the sweep is -90 and the arc ends
            // at the right.
            canvas.DrawArc(oval, 90, -360 * (float)(percentage / 100), false, progressPaint);
        }
    }
}
