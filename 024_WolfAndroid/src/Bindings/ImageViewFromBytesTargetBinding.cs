/*
 * Hands a bound byte array to a BetterImageView through its ByteArray property. Turning the bytes
 * into an image is left to the view.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Shire.Android.Controls;
using Shire.Core.Services;
using Splat;
using System;

namespace Wolf.Android.Bindings
{
    public class ImageViewFromBytesTargetBinding : MvxTargetBinding
    {
        protected BetterImageView imageView => (BetterImageView)Target;

        public ImageViewFromBytesTargetBinding(ImageView target) : base(target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target), "Object is not of type ImageView");
        }

        public override Type TargetType => typeof(byte[]);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override async void SetValue(object value)
        {
            // Null passes through as null, and a non-byte[] value throws InvalidCastException. The
            // target must really be a BetterImageView, or the imageView cast throws.
            imageView.ByteArray = (byte[])value;
        }
    }
}
