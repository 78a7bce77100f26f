/*
 * A Button whose typeface is chosen from a custom XML attribute or set later by type through
 * SetTypeface.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Shire.Android;

namespace Wolf.Android.Controls
{
    public class TypefaceButton : Button
    {
        public TypefaceButton(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TypefaceButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(attrs);
        }

        public TypefaceButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
            Init(attrs);
        }

        private void Init(IAttributeSet attrs)
        {
            // The styleable value defaults to 0 and is cast to the typeface type enum; the finally
            // block recycles the typed array even if the lookup throws.
            var a = base.Context.ObtainStyledAttributes(attrs, Resource.Styleable.TypefaceButton);
            try
            {
                var custom = FenrevioTypeface.GetCustomTypeface((FenrevioTypeface.Type) a.GetInt(Resource.Styleable.TypefaceButton_type_face_button, 0));
                SetTypeface(custom, TypefaceStyle.Normal);
            }
            finally
            {
                a?.Recycle();
            }
        }

        public void SetTypeface(FenrevioTypeface.Type typeFaceType)
        {
            // In the layout editor preview the typeface is left unchanged.
            if (this.IsInEditMode)
            {
                return;
            }
            this.SetTypeface(typeFaceType.GetTypeface(), TypefaceStyle.Normal);
        }
    }
}
