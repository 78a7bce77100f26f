/*
 * Each constructor that takes a Context sets the font once, from FenrevioTypefaceAttribute.Read,
 * in normal style.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Shire.Android.Controls
{
    /// <summary>
    /// Button in one of the bundled fonts (the fenrevioTypeface attribute, as FenrevioTextView).
    /// </summary>
    public class FenrevioButton : Button
    {
        /// <summary>
        /// The JNI wrapping constructor sets no typeface, so the view keeps the font it already
        /// has.
        /// </summary>
        public FenrevioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FenrevioButton(Context context) : base(context)
        {
            // A button built in code has no attribute set, so Read returns ProximaRegular.
            SetTypeface(FenrevioTypefaceAttribute.Read(context, null).GetTypeface(), TypefaceStyle.Normal);
        }

        public FenrevioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetTypeface(FenrevioTypefaceAttribute.Read(context, attrs).GetTypeface(), TypefaceStyle.Normal);
        }

        public FenrevioButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // defStyle reaches only the base constructor; the font is read from attrs alone.
            SetTypeface(FenrevioTypefaceAttribute.Read(context, attrs).GetTypeface(), TypefaceStyle.Normal);
        }
    }
}
