using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Shire.Android;

namespace Wolf.Android.Spans
{
    /// <summary>
    /// Draws a stretch of styled text in one of the bundled fonts (a FenrevioTypeface.Type), as TypefaceSpan
    /// does for a system font family.
    /// </summary>
    public class FenrevioCustomTypefaceSpan : MetricAffectingSpan
    {
        public FenrevioCustomTypefaceSpan(FenrevioTypeface.Type type)
        {
            Type = type;
            Typeface = type.GetTypeface();
        }

        public FenrevioTypeface.Type Type { get; }

        public Typeface Typeface { get; }

        public override void UpdateDrawState(TextPaint tp) => Apply(tp);

        public void UpdateMeasureState(TextPaint paint) => Apply(paint);

        private void Apply(Paint paint)
        {
            if (paint != null && Typeface != null)
                paint.SetTypeface(Typeface);
        }
    }
}
