/*
 * A checkbox that applies a custom typeface. The attribute constructors read the first
 * TypefaceCheckbox styleable attribute as a typeface type index, default 0, and apply it in normal
 * style. SetTypeface lets code switch the typeface later, and the Java-handle constructor applies
 * none.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using AndroidX.AppCompat.Widget;
using Shire.Android;

namespace Wolf.Android.Controls
{
    public class TypefaceCheckbox : AppCompatCheckBox
    {
        public TypefaceCheckbox(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public TypefaceCheckbox(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init(attrs);
        }

        public TypefaceCheckbox(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs)
        {
            Init(attrs);
        }

        void Init(IAttributeSet attrs)
        {
            var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TypefaceCheckbox);
            try
            {
                // Index 0 is the first attribute in the styleable, and its integer is cast to the
                // typeface enum.
                SetTypeface(FenrevioTypeface.GetCustomTypeface((FenrevioTypeface.Type)a.GetInt(0, 0)), TypefaceStyle.Normal);
            }
            finally
            {
                if (a != null) a.Recycle();
            }
        }

        public void SetTypeface(FenrevioTypeface.Type typeFaceType)
        {
            // Layout-editor previews skip the typeface lookup.
            if (IsInEditMode)
                return;

            var typeface = typeFaceType.GetTypeface();

            SetTypeface(typeface, TypefaceStyle.Normal);
        }
    }
}
