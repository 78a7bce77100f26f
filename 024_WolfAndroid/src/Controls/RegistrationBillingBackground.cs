/*
 * Paints a purple polygon over the background of a RelativeLayout. Its size comes from the view's
 * width and a fixed height from a dimension resource, not from the view's own height. Init
 * prepares a reusable Path, an antialiased Paint and that height. OnDraw rebuilds the path each
 * time from fixed ratios and fills it.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Controls
{
    public class RegistrationBillingBackground : RelativeLayout
    {
        Path path;
        Paint backgroundPaint;
        int maxHeight;

        /// <summary>
        /// The JNI constructor skips Init, so path and paint stay null in this path.
        /// </summary>
        public RegistrationBillingBackground(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public RegistrationBillingBackground(Context context, IAttributeSet attrs) : base(context, attrs) {
            Init(context);
        }

        public RegistrationBillingBackground(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) {
            Init(context);
        }
			   
        private void Init(Context context) {
            path = new Path();

            backgroundPaint = new Paint();
            backgroundPaint.AntiAlias = true;
            backgroundPaint.Color = context.GetColorCompat(Resource.Color.purple);
            maxHeight = context.Resources.GetDimensionPixelSize(Resource.Dimension.billing_screen_height);

            // Layouts don't call OnDraw by default. Clearing this flag makes the custom polygon
            // draw.
            SetWillNotDraw(false);
        }

        protected override void OnDraw(Canvas canvas) {
            base.OnDraw(canvas);

            // Ratios used in the math below. Heights are measured against maxHeight and horizontal
            // offsets against Width.
            var endToEndSlope = 0.5775f;
            var topSlope = 0.471f;
            var bottomCornerPct = 0.054f;

            float leftTop_x = 0;
            float leftTop_y = topSlope * maxHeight;
            float leftBottom_x = 0;
            float leftBottom_y = maxHeight;
            float rightBottom_x = bottomCornerPct * Width;
            float rightBottom_y = maxHeight;
            float rightTop_x = Width;
            // Simplifies to maxHeight - endToEndSlope * (Width - rightBottom_x). With Width 1000
            // and maxHeight 800, rightBottom_x is 54 and this gives 800 - 0.5775 * 946 ≈ 253.7.
            float rightTop_y = endToEndSlope * (Width - rightTop_x - (Width - rightBottom_x)) + rightBottom_y;
            float topRight_x = Width;
            float topRight_y = 0;
            // Uses the same ratio as the right edge for the top-left diagonal. With maxHeight 800,
            // leftTop_y is 376.8, so this gives 376.8 / 0.5775 ≈ 652.5.
            float topLeft_x = leftTop_y / endToEndSlope;
            float topLeft_y = 0;

            // Clears the previous frame's geometry before redrawing. The path goes down the left
            // edge, along the bottom, up the diagonal to the right edge, up to the top-right
            // corner, back to the top-left cut, and then closes.
            path.Reset();
            path.MoveTo(leftTop_x, leftTop_y);
            path.LineTo(leftBottom_x, leftBottom_y);
            path.LineTo(rightBottom_x, rightBottom_y);
            path.LineTo(rightTop_x, rightTop_y);
            path.LineTo(topRight_x, topRight_y);
            path.LineTo(topLeft_x, topLeft_y);
            path.LineTo(leftTop_x, leftTop_y);
            path.Close();

            canvas.DrawPath(path, backgroundPaint);
        }
    }
}
