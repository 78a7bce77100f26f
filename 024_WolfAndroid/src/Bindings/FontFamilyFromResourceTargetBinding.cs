/*
 * Turns a bound int font resource id into the FenrevioTextView's Typeface. It loads the font
 * through ResourcesCompat with the context given at construction.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content.Resources;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Shire.Android.Controls;
using System;

namespace Wolf.Android.Bindings
{
    public class FontFamilyFromResourceTargetBinding : MvxTargetBinding
    {
        private readonly Context context;

        private FenrevioTextView FenrevioTextView => (FenrevioTextView)Target;

        public FontFamilyFromResourceTargetBinding(FenrevioTextView target, Context context) : base(target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target), "Object is not of type FenrevioTextView");

            this.context = context;
        }

        public override Type TargetType => typeof(int);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            // The value must be a boxed int. Null or any other type throws InvalidCastException
            // here.
            var id = (int)value;
            Typeface typeface = null;

            try
            {
                typeface = ResourcesCompat.GetFont(context, id);
            }
            catch (global::Android.Content.Res.Resources.NotFoundException)
            {
            }

            // If the id is not found, or no font comes back, the view falls back to
            // Typeface.Default.
            FenrevioTextView.Typeface = typeface ?? Typeface.Default;
        }
    }
}
