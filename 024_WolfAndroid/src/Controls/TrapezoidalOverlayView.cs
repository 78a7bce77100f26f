/*
 * Draws a filled four-sided overlay in the configured colour over the right part of the view, with
 * a slanted left edge; the area to the left of that edge is not drawn. The constructor reads the
 * colour, offsets and ratios from styled attributes, and Initialize prepares the fill paint.
 * OnDraw rebuilds the path from the canvas size on every draw.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// This is used to get the transparent shape around the video in the Picture In Picture view
    /// </summary>
    public class TrapezoidalOverlayView : View
    {
        private static double ScalingFactor = 0;

        /// <summary>
        /// Display density, used to turn the dp offsets into pixels.
        /// </summary>
        private float scale;
        private int topOffset;
        private int bottomOffset;
        private float topRatio;
        private float bottomRatio;

        private Path path;
        private Paint paint;


        public TrapezoidalOverlayView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            scale = Context.Resources.DisplayMetrics.Density;
            var ta = context.ObtainStyledAttributes(attrs, Resource.Styleable.TrapezoidalOverlayView);
            var overlayColor = ta.GetColor(
                                    Resource.Styleable.TrapezoidalOverlayView_overlayColor,
                                    Context.GetColorCompat(Resource.Color.trap_overlay_default));
            // Offsets are in dp and are multiplied by scale when drawing; they default to 30 and
            // 60.
            topOffset = ta.GetInt(Resource.Styleable.TrapezoidalOverlayView_topOffset, 30);
            bottomOffset = ta.GetInt(Resource.Styleable.TrapezoidalOverlayView_bottomOffset, 60);
            // The default of -1 means unset; any ratio of 0 or below makes the start X use the
            // centre-plus-offset rule instead.
            topRatio = ta.GetFloat(Resource.Styleable.TrapezoidalOverlayView_topRatio, -1);
            bottomRatio = ta.GetFloat(Resource.Styleable.TrapezoidalOverlayView_bottomRatio, -1);
            ta.Recycle();
            Initialize(overlayColor);
        }

        private void Initialize(Color overlayColor)
        {
            // Clears the will-not-draw flag so the framework calls OnDraw for this view.
            SetWillNotDraw(false);
            path = new Path();
            paint = new Paint(PaintFlags.AntiAlias);
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = overlayColor;
        }

        /// <summary>
        /// For a 400-pixel-wide canvas at density 2 with default attributes, the top edge starts at
        /// 200 + 60 = 260 and the bottom edge at 200 - 120 = 80. The left side therefore slants
        /// from (260, 0) down to (80, height).
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            //(0, 0) indicates top left corner of the canvas
            base.OnDraw(canvas);
            var width = (float)canvas.Width;
            var height = (float)canvas.Height;

            var topLineStartX = DetermineTopPathStartX(width);
            var bottomLineStartX = DetermineBottomPathStartX(width);
            var topLineEndX = width;

            path.Reset();
            //Top Left
            path.MoveTo(topLineStartX, 0);
            //Top Right
            path.LineTo(topLineEndX, 0);
            //Bottom Right
            path.LineTo(topLineEndX, height);
            //Bottom Left
            path.LineTo(bottomLineStartX, height);
            //Top Left (Again)
            path.LineTo(topLineStartX, 0);
            //Close Path
            path.Close();
            canvas.DrawPath(path, paint);
        }

        /// <summary>
        /// A positive ratio is a fraction of the width, so 0.6 on 400 gives 240; otherwise the
        /// start lies right of centre by the scaled top offset.
        /// </summary>
        private float DetermineTopPathStartX(float canvasWidth)
        {
            return topRatio > 0
                ? canvasWidth * topRatio
                : canvasWidth / 2.0f + scale * topOffset;
        }
        
        /// <summary>
        /// Mirrors the top rule, but the fallback lies left of centre by the scaled bottom offset.
        /// </summary>
        private float DetermineBottomPathStartX(float canvasWidth)
        {
            return bottomRatio > 0
                ? canvasWidth * bottomRatio
                : canvasWidth / 2.0f - scale * bottomOffset;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                path?.Dispose();
                paint?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
