/*
 * A binding value converter that turns a bool into a drawable resource id for an image. A true
 * value gives the new settings tab icon and false gives the active one.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views;
using Shire.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding;
using System.Reactive.Disposables;
using System;
using Android.Runtime;
using MvvmCross.Binding.Droid.Views;

namespace Wolf.Android.Views.Onboarding.Measurements
{
    class MeasurementIconConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only ever returns one of these two drawables.
            return value ? Resource.Drawable.nav_icon_tab_settings_new : Resource.Drawable.nav_icon_tab_settings_active;
        }
    }
}
