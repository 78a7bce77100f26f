using System;
using System.Globalization;
using Android.Text.Method;
using MvvmCross.Platform.Converters;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A password field's transformation: dots while the password is hidden, plain text while shown.
    /// </summary>
    public class PasswordTransformationMethodValueConverter : MvxValueConverter<bool, ITransformationMethod>
    {
        protected override ITransformationMethod Convert(bool passwordIsHidden, Type targetType, object parameter, CultureInfo culture)
            => passwordIsHidden ? PasswordTransformationMethod.Instance : null;
    }

    /// <summary>
    /// The "show password" check box's icon: unchecked while the password is hidden, checked while shown.
    /// </summary>
    public class PasswordCheckBoxIconConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool passwordIsHidden, Type targetType, object parameter, CultureInfo culture)
            => passwordIsHidden ? Resource.Drawable.ic_checkbox_unchecked : Resource.Drawable.ic_checkbox_checked;
    }
}
