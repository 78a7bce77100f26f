/*
 * A FenrevioTextView that shows its text rotated a quarter turn, reading top to bottom. OnMeasure
 * swaps width and height around the base measurement, and OnDraw rotates the canvas before drawing
 * the text layout.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public class FenrevioVerticalTextView : FenrevioTextView
    {
        public FenrevioVerticalTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Measurement uses swapped specs and then swaps the result. For example, if the parent
            // offers 100×300 and the text measures 250×40 when laid out horizontally, the view
            // ends up 40×250.
            base.OnMeasure(heightMeasureSpec, widthMeasureSpec);
            SetMeasuredDimension(MeasuredHeight, MeasuredWidth);
        }

        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                if(!OnPreDraw())
                    return;

                var textPaint = Paint;
                textPaint.Color = new Color(CurrentTextColor);
                textPaint.DrawableState = GetDrawableState();
                canvas.Save();
                // Moving to the right edge and then rotating 90 degrees puts the text's top along
                // that edge. The padding offsets are applied in the rotated frame.
                canvas.Translate(Width, 0);
                canvas.Rotate(90);
                canvas.Translate(CompoundPaddingLeft, ExtendedPaddingTop);
                Layout.Draw(canvas);
                canvas.Restore();
            } catch (NullReferenceException)
            {
            }
        }
    }
}
