/*
 * Applies a bound Color to an ImageButton as a color filter, under the binding name
 * "ImageButtonTintColor".
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using Shire.Core.Bindings;
using System;

namespace Wolf.Android.Bindings
{
    public class ImageButtonTintFromColorTargetBinding : MvxTargetBinding<ImageButton, Color>
    {
        public override string BindingName => "ImageButtonTintColor";

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public ImageButtonTintFromColorTargetBinding(ImageButton target) : base(target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target), "Object is not of type ImageButton");
        }
        public override void SetValue(object value)
        {
            // Values that are not a Color, including null, are ignored, so the previous filter
            // stays in place.
            if (value is Color)
            {
                var color = (Color)value;
                Target.SetColorFilter(color);
            }
        }
    }
}
