/*
 * Draws two concentric arcs inside a square whose side is the smaller of the view's width and
 * height. The outer arc shows TotalProgress and the inner arc shows StepProgress. Each setter
 * clamps its value and invalidates the view, so OnDraw repaints with the new sweep.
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
    /// The in-workout progress rings: the outer ring shows the workout's total progress, the inner one the current
    /// step's, each a fraction from 0 to 1 drawn clockwise from the top.
    /// </summary>
    [Register("wolf.android.controls.InWorkoutProgressCircleView")]
    public class InWorkoutProgressCircleView : View
    {
        private readonly Paint totalPaint = new Paint(PaintFlags.AntiAlias);
        private readonly Paint stepPaint = new Paint(PaintFlags.AntiAlias);
        private float totalProgress;
        private float stepProgress;

        public InWorkoutProgressCircleView(Context context) : base(context)
        {
            Initialize();
        }

        public InWorkoutProgressCircleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected InWorkoutProgressCircleView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public float TotalProgress
        {
            get => totalProgress;
            set
            {
                // Clamped to [0, 1]: 1.3 becomes 1 and -0.2 becomes 0, so the sweep never passes a
                // full circle or runs backwards.
                totalProgress = Math.Max(0f, Math.Min(1f, value));
                Invalidate();
            }
        }

        public float StepProgress
        {
            get => stepProgress;
            set
            {
                stepProgress = Math.Max(0f, Math.Min(1f, value));
                Invalidate();
            }
        }

        private void Initialize()
        {
            foreach (var paint in new[] { totalPaint, stepPaint })
            {
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeCap = Paint.Cap.Round;
                // StrokeWidth is in pixels, not density-independent units.
                paint.StrokeWidth = 8;
            }
            totalPaint.Color = Color.White;
            stepPaint.Color = Color.LightGray;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // The square is anchored at the top-left, so on a wide view the rings sit at the left
            // edge.
            var size = Math.Min(Width, Height);
            // Insetting by half the stroke keeps the stroke inside the square. For example, with a
            // stroke of 8 and a size of 100, the outer rectangle spans 4 to 96.
            var inset = totalPaint.StrokeWidth / 2;
            var outer = new RectF(inset, inset, size - inset, size - inset);
            // An angle of -90 degrees starts at the top. A progress of 0.25 sweeps 90 degrees
            // clockwise.
            canvas.DrawArc(outer, -90, 360 * totalProgress, false, totalPaint);
            // The inner ring sits two more stroke widths inside: 4 + 16 = 20, so its rectangle
            // spans 20 to 80, leaving a gap between the rings.
            var stepInset = inset + 2 * totalPaint.StrokeWidth;
            var inner = new RectF(stepInset, stepInset, size - stepInset, size - stepInset);
            canvas.DrawArc(inner, -90, 360 * stepProgress, false, stepPaint);
        }
    }
}
