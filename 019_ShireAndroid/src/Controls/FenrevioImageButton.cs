using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Shire.Android.Controls
{
    /// <summary>
    /// The framework's image button (the class its layouts name).
    /// </summary>
    public class FenrevioImageButton : ImageButton
    {
        public FenrevioImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FenrevioImageButton(Context context) : base(context)
        {
        }

        public FenrevioImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FenrevioImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        private int imageResource;

        /// <summary>
        /// The drawable the button shows, by resource id (a binding target).
        /// </summary>
        public int ImageResource
        {
            get => imageResource;
            set
            {
                imageResource = value;
                SetImageResource(value);
            }
        }
    }
}
