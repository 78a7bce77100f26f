/*
 * Applies the same font lookup as FenrevioButton to an editable field: every constructor that
 * takes a Context reads FenrevioTypefaceAttribute and sets the typeface in normal style.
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
    /// EditText in one of the bundled fonts (the fenrevioTypeface attribute, as FenrevioTextView).
    /// </summary>
    public class FenrevioEditTextView : EditText
    {
        /// <summary>
        /// The JNI wrapping constructor leaves the font untouched.
        /// </summary>
        public FenrevioEditTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FenrevioEditTextView(Context context) : base(context)
        {
            // With a null attribute set, Read falls back to ProximaRegular.
            SetTypeface(FenrevioTypefaceAttribute.Read(context, null).GetTypeface(), TypefaceStyle.Normal);
        }

        public FenrevioEditTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // An element without fenrevioTypeface gets GetInt's default 0, cast to the enum.
            SetTypeface(FenrevioTypefaceAttribute.Read(context, attrs).GetTypeface(), TypefaceStyle.Normal);
        }

        public FenrevioEditTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            SetTypeface(FenrevioTypefaceAttribute.Read(context, attrs).GetTypeface(), TypefaceStyle.Normal);
        }
    }
}
