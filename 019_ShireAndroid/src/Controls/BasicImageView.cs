using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Shire.Android.Controls
{
    /// <summary>
    /// ImageView whose picture is a drawable resource id, so a binding can set it (ResourceId; 0 shows none).
    /// </summary>
    public class BasicImageView : ImageView
    {
        int resourceId;

        public BasicImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BasicImageView(Context context) : base(context)
        {
        }

        public BasicImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BasicImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public int ResourceId
        {
            get => resourceId;
            set
            {
                if (resourceId == value)
                    return;
                resourceId = value;
                SetImageResource(value);
            }
        }

        /// <summary>
        /// The colour the image is tinted with (the image's own colours are replaced by it).
        /// </summary>
        public Color TintColor
        {
            get => tintColor;
            set
            {
                tintColor = value;
                SetColorFilter(value);
            }
        }

        private Color tintColor;

        public override void SetImageResource(int resId)
        {
            resourceId = resId;
            base.SetImageResource(resId);
        }
    }
}
