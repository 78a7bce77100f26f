/*
 * Registers the phone versions of the two pre-workout screens. PhonePreWorkoutView keeps
 * PreWorkoutView's setup and changes only the layout, the loading overlay's look and the empty
 * rating star color. PhonePreWorkoutWebviewView adds only the activity and platform attributes and
 * takes all its behaviour from PreWorkoutWebviewView.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core;
using Shire.Core.ShireMvx;
using Splat;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Android.Controls;
using Wolf.Core;

namespace Wolf.Android.Views.PreWorkout
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack, so leaving it finishes it, and Back from a
    /// later screen does not return here.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize, NoHistory = true)]
    [PlatformAttribute(PlatformAttribute.FormFactorType.Phone, typeof(PreWorkoutViewModel))]
    public class PhonePreWorkoutView : PreWorkoutView
    {
        #region Accessors

        protected override int LayoutResId => Resource.Layout.PhonePreWorkoutView;

        #endregion

        protected override void SetupView()
        {
            // The base setup runs first, so the overlay and star values set below are the last
            // ones written.
            base.SetupView();

            var blockedLoadingView = FindViewById<BlockedLoadingView>(Resource.Id.activity_overlay);
            // Both colors are given as resource ids, not as resolved color values.
            blockedLoadingView.TextColor = Resource.Color.white;
            blockedLoadingView.BackgroundColor = Resource.Color.adaptiveDarkAlpha75;

            // An elevation of 24 draws the overlay above sibling views that have a lower
            // elevation.
            blockedLoadingView.Elevation = 24;

            // emptyStarColor comes from the base class; the shared core color is converted to a
            // native Android color here.
            emptyStarColor = Wolf.Core.Controls.Colors.RatingEmptyStarColor.ToNative();
        }
    }

    [Activity(Theme = "@style/LightNoActionBarTheme", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    [PlatformAttribute(PlatformAttribute.FormFactorType.Phone, typeof(PreWorkoutWebviewViewModel))]
    public class PhonePreWorkoutWebviewView : PreWorkoutWebviewView
    {
    }
}
