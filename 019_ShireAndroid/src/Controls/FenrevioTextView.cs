using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Shire.Android.Controls
{
    /// <summary>
    /// TextView in one of the bundled fonts, chosen by the fenrevioTypeface attribute (a FenrevioTypeface.Type;
    /// ProximaRegular when the layout names none).
    /// </summary>
    public class FenrevioTextView : TextView
    {
        public FenrevioTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FenrevioTextView(Context context) : base(context)
        {
            Init(context, null);
        }

        public FenrevioTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public FenrevioTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, attrs);
        }

        /// <summary>
        /// Styled text (spans) shown as it is, where Text would drop the spans.
        /// </summary>
        public Java.Lang.ICharSequence SpannableText
        {
            get => TextFormatted;
            set => TextFormatted = value;
        }

        /// <summary> Shows the text in the given typeface (e.g. a FenrevioTypeface.Type's GetTypeface()). </summary>
        public void SetCustomTypeface(Typeface typeface) => SetTypeface(typeface, TypefaceStyle.Normal);

        /// <summary>
        /// The height the text takes at this view's width (its lines at the text size),
        /// in the given typeface or the view's own; the text is measured up to maxHeight.
        /// </summary>
        public double GetRequiredHeight(Context context, float maxHeight, Typeface typeface)
        {
            var paint = new global::Android.Text.TextPaint { TextSize = TextSize };
            if (typeface != null)
                paint.SetTypeface(typeface);
            var width = Width - PaddingLeft - PaddingRight;
            var textWidth = paint.MeasureText(Text ?? string.Empty);
            var lines = width > 0 ? Math.Max(1, Math.Ceiling(textWidth / width)) : 1;
            var height = lines * TextSize + PaddingTop + PaddingBottom;
            return Math.Min(height, Math.Max(maxHeight, TextSize));
        }

        void Init(Context context, IAttributeSet attrs)
        {
            SetTypeface(FenrevioTypefaceAttribute.Read(context, attrs).GetTypeface(), TypefaceStyle.Normal);
        }
    }

    /// <summary>
    /// Reads the fenrevioTypeface attribute of a view's layout element.
    /// </summary>
    static class FenrevioTypefaceAttribute
    {
        public static FenrevioTypeface.Type Read(Context context, IAttributeSet attrs)
        {
            if (context == null || attrs == null)
                return FenrevioTypeface.Type.ProximaRegular;

            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.FenrevioTextView);
            try
            {
                return (FenrevioTypeface.Type)attributes.GetInt(Resource.Styleable.FenrevioTextView_fenrevioTypeface, 0);
            }
            finally
            {
                attributes.Recycle();
            }
        }
    }
}
