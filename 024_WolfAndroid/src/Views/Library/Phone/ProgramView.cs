/*
 * Phone registration of the tablet ProgramView; it adds no code and inherits the layout, web view
 * setup and back handling.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views;
using Shire.Android;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Android.Views.Library.Tablet;
using Wolf.Core;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Library;

namespace Wolf.Android.Views.Library.Phone
{
    /// <summary>
    /// Unlike its base class, this activity sets a different theme and takes its orientation from
    /// the activity below it (Behind). The Platform attribute maps ProgramViewModel to this class
    /// on phones.
    /// </summary>
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode, Theme = "@style/LightNoActionBarTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Behind)]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(ProgramViewModel))]
    public class ProgramView : Tablet.ProgramView
    { }
}
