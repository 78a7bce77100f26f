/*
 * A text view drawn and measured by its glyph bounds rather than by font line metrics, so it has
 * no space above or below the ink. Both OnMeasure and OnDraw call CalculateTextParams, which fills
 * the shared bounds from the private Paint at the current TextSize. OnDraw then shifts those
 * bounds so the ink starts at the view's origin.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Shire.Android.Controls
{
    public class NoPaddingTextView : FenrevioTextView
    {
        /// <summary>
        /// OnDraw uses this paint, not the base view's, so only its typeface and size affect the
        /// drawn text.
        /// </summary>
        Paint paint = new Paint();
        Rect bounds = new Rect();

        public NoPaddingTextView(System.IntPtr ptr, JniHandleOwnership transfer) : base(ptr, transfer)
        {
        }

        public NoPaddingTextView(Context context) : base(context)
        {
        }

        public NoPaddingTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public NoPaddingTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Only the private paint's typeface changes; the style argument and the base view's
        /// typeface are left as they were.
        /// </summary>
        public override void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            paint.SetTypeface(tf);
        }

        protected override void OnDraw(Canvas canvas)
        {
            string currentText = Text;

            CalculateTextParams();

            int left = bounds.Left; // capture current bounds.left
            int bottom = bounds.Bottom;

            // Bounds are relative to the baseline, e.g. left 2, top -30, right 100, bottom 8.
            // After the offset they become 0,0,98,38. Drawing at x -2, y 38-8=30 then puts the
            // ink's top-left at the view's origin.
            bounds.Offset(-bounds.Left, -bounds.Top);
            
            paint.AntiAlias = true;
            paint.Color = new Color(CurrentTextColor);

            canvas.DrawText(currentText, 0 - left, bounds.Bottom - bottom,
                    paint);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            CalculateTextParams();
            
            // Ignores the measure specs; for those example bounds the size is 99 by 38, with one
            // extra pixel in width.
            SetMeasuredDimension(bounds.Width() + 1, 0 - bounds.Top + bounds.Bottom);
        }

        void CalculateTextParams()
        {
            string currentText = Text;
            int length = currentText.Length;

            paint.TextSize = TextSize;
            paint.GetTextBounds(currentText, 0, length, bounds);
            // Empty text is given zero width, so the view measures 1 pixel wide.
            if (length == 0)
                bounds.Right = bounds.Left;
        }
    }
}
