/*
 * Passes a bound Android Color straight to SetTextColor. Null and values of any other type,
 * including int colour values, are ignored.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using AndroidX.Core.Content;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    /// <summary>
    /// One-way binding that sets an FenrevioTextView's text colour from a Color value.
    /// </summary>
    public class TextColorFromColorTargetBinding : MvxTargetBinding
    {
        Shire.Android.Controls.FenrevioTextView FenrevioTextView => (Shire.Android.Controls.FenrevioTextView)Target;

        /// <summary>
        /// A null target throws at once; otherwise the cast in the property throws if the target
        /// isn't a FenrevioTextView.
        /// </summary>
        public TextColorFromColorTargetBinding(Shire.Android.Controls.FenrevioTextView target) : base(target)
        {
            if(target == null)
            {
                throw new ArgumentNullException("target", "Object is not of type FenrevioTextView");
            }
        }

        public override Type TargetType => typeof(Color);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            // A boxed Color passes the type test; a boxed int such as a packed ARGB value does
            // not, and leaves the colour unchanged.
            if(value is Color)
            {
                var color = (Color)value;
                FenrevioTextView?.SetTextColor(color);
            }
        }
    }
}
