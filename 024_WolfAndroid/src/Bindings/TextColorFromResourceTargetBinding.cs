/*
 * One-way binding that resolves an int colour resource id against the supplied Context's resources
 * and applies the result as the text colour.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    public class TextColorFromResourceTargetBinding : MvxTargetBinding
    {
        Shire.Android.Controls.FenrevioTextView FenrevioTextView => (Shire.Android.Controls.FenrevioTextView)Target;

        /// <summary>
        /// Held so each SetValue can resolve the resource id against this context's resources.
        /// </summary>
        readonly Context context;

        public TextColorFromResourceTargetBinding(Shire.Android.Controls.FenrevioTextView target, Context context) : base(target)
        {
            if(target == null)
            {
                throw new ArgumentNullException("target", "Object is not of type FenrevioTextView");
            }
            this.context = context;
        }

        public override Type TargetType => typeof(int);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            // A null or non-int value throws at the unboxing cast before any lookup.
            int id = (int)value;

            Color color;
            try
            {
                // No theme is passed, so the colour is read without theme attributes.
                var colorInt = ResourcesCompat.GetColor(context.Resources, id, null);
                color = new Color(colorInt);
            }
            catch(Resources.NotFoundException)
            {
                // An unknown id falls back to DimGray instead of leaving the old colour; other
                // exceptions are not caught.
                color = Color.DimGray;
            }
            FenrevioTextView?.SetTextColor(color);
        }
    }
}
