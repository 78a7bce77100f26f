/*
 * One-way binding that takes an int drawable resource id from the view model and shows that
 * drawable in an ImageView.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    public class ImageViewFromResourceTargetBinding : MvxTargetBinding
    {
        protected ImageView imageView => (ImageView)Target;

        public ImageViewFromResourceTargetBinding(ImageView target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object is not of type ImageView");
            }
        }

        public override Type TargetType => typeof(int);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            // Throws for a null value or anything other than a boxed int, since the cast is
            // unchecked.
            int resourceId = (int)value;

            imageView?.SetImageResource(resourceId);
        }
    }
}
