/*
 * Builds the main settings screen and exposes a hidden gesture that opens club owner settings.
 * SetupView runs in this order: subscribe to toast messages, find the views, load the gesture
 * library when the club is built in, then bind both settings collections before applying the
 * binding set. A gesture drawn on the overlay goes to ClubOwnerGesturePerformedListener, which
 * scores it against the library and runs the view model's OpenClubOwnerSettings command on a
 * match. CleanUp disposes and nulls every field that SetupView filled.
 */
using System;
using System.Linq;
using Wolf.Core.Resources;
using Android.App;
using Android.Content.PM;
using Android.Gestures;
using Wolf.Core.ViewModels.Settings;
using Wolf.Android.Controls;
using Android.Runtime;
using Android.Widget;	
using Wolf.Core.Converters;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugins.Messenger;	
using Wolf.Core;namespace Wolf.Android.Views.Settings
{
    /// <summary>
    /// Android does not recreate the activity for the listed configuration changes, such as
    /// rotation or keyboard changes. AdjustResize makes the window shrink when the soft keyboard
    /// opens, and Behind takes its orientation from the activity below it.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind,WindowSoftInputMode =global::Android.Views.SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class SettingsView : PrimarySettingsView<SettingsViewModel>
    {
        private SettingsCollection accountSettings;
        private SettingsCollection aboutSettings;
        private GestureOverlayView gestureOverlay;
        private GestureLibrary gestureLibrary;
        private global::Android.Views.ViewGroup settingsContainer;
        private ScrollView scrollview;
        private FrameLayout frameLayout;
        private LinearLayout settingsCollectionContainer;
        /// <summary>
        /// The MvvmCross messenger holds its subscribers weakly by default, so keeping this token
        /// in a field is what keeps the toast subscription alive until CleanUp disposes it.
        /// </summary>
        private MvxSubscriptionToken toastToken;

        /// <summary>
        /// Phones and tablets load different layouts, so every FindViewById call below relies on
        /// both layouts declaring the same ids.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.SettingsView_tablet : Resource.Layout.SettingsView_phone;

        protected override string TitleText => AppStrings.settings_title;

        protected override void SetupView()
        {
            base.SetupView();
            var messenger = MvvmCross.Platform.Mvx.Resolve<IMvxMessenger>();
            toastToken = messenger.Subscribe<ToastMessage>(OnToastMessage);



            #region Konami Gesture (club owner settings)
            gestureOverlay = FindViewById<GestureOverlayView>(Resource.Id.gestureOverlay);
            settingsContainer = FindViewById<global::Android.Views.ViewGroup>(Resource.Id.settingsContainer);

            scrollview = FindViewById<ScrollView>(Resource.Id.scrollview);
            frameLayout = FindViewById<FrameLayout>(Resource.Id.frameLayout);
            settingsCollectionContainer = FindViewById<LinearLayout>(Resource.Id.settingsCollectionContainer);

            // Gesture recognition is wired only for built-in clubs. In any other case
            // gestureLibrary stays null, which CleanUp allows for with null-conditional calls.
            if (ViewModel.IsBuiltInClub)
            {
                gestureLibrary = GestureLibraries.FromRawResource(this, Resource.Raw.gestures);
                // The library has to be loaded before the listener can call Recognize on it.
                gestureLibrary.Load();

                gestureOverlay.AddOnGesturePerformedListener(new ClubOwnerGesturePerformedListener(gestureLibrary, OnClubOwnerGesturePerformed));
            }
            #endregion

            var set = this.CreateBindingSet<SettingsView, SettingsViewModel>();
            // The "as" cast gives null if BindingContext is not an Android binding context, and
            // that null is passed on to SetupBindings unchanged.
            var bindingContext = BindingContext as global::MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext;

            // Both collections must be found before SetupBindings runs, because it calls Init on
            // them directly.
            accountSettings = FindViewById<SettingsCollection>(Resource.Id.accountSettingsCollection);
            aboutSettings = FindViewById<SettingsCollection>(Resource.Id.aboutSettingsCollection);

            SetupBindings(bindingContext, set);


            // Apply runs only after SetupBindings, so the bindings added there are part of this
            // set.
            set.Apply();
        }
        private void OnToastMessage(ToastMessage toastMessage)
        {
            // Messenger callbacks can arrive on a background thread, and a Toast must be shown on
            // the UI thread.
            RunOnUiThread(() =>
                                         {
                Toast.MakeText(this, toastMessage.Text, ToastLength.Long).Show();
            });
        }
        protected override void SetupBindings<TView, TViewModeParam>(global::MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext, global::MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<TView, TViewModeParam> bindingSet)
        {
            base.SetupBindings(bindingContext, bindingSet);

            // The state argument is an empty string when the view model is in the Support state
            // and null in every other state. Only the account collection receives it.
            var settingsState = ViewModel.CurrentSettingsState == SettingsViewModel.SettingsState.Support ? string.Empty : null;

            accountSettings.Init(SettingsCollection.SettingsCollectionType.Account, bindingContext, bindingSet, settingsState);

            aboutSettings.Init(SettingsCollection.SettingsCollectionType.About, bindingContext, bindingSet);

            // The About collection's visibility follows AboutList through
            // INCListNullVisibilityGoneValueConverter.
            bindingSet.Bind(aboutSettings).For("Visibility").To(vm => vm.AboutList).WithConversion(new INCListNullVisibilityGoneValueConverter<SettingsCollectionCellModel>());
        }

        private void OnClubOwnerGesturePerformed()
        {
            ViewModel.OpenClubOwnerSettings.Execute();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Null-conditional calls let this run safely after CleanUp has nulled the collections.
            accountSettings?.VerifyHeight();
            aboutSettings?.VerifyHeight();
        }
        /// <summary>
        /// Each settings collection gets its own CleanUp before Dispose. Every field is then set to
        /// null so later calls, such as OnResume's, skip it.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
            toastToken?.Dispose();
            toastToken = null;

            gestureOverlay?.Dispose();
            gestureOverlay = null;

            gestureLibrary?.Dispose();
            gestureLibrary = null;

            accountSettings?.CleanUp();
            accountSettings?.Dispose();
            accountSettings = null;

            aboutSettings?.CleanUp();
            aboutSettings?.Dispose();
            aboutSettings = null;
            settingsContainer?.Dispose();
            settingsContainer = null;

            settingsCollectionContainer?.Dispose();
            settingsCollectionContainer = null;

            scrollview?.Dispose();
            scrollview = null;
            frameLayout?.Dispose();
            frameLayout = null;
        }
    }

    /// <summary>
    /// The listener derives from Java.Lang.Object so it can be passed to the Java overlay API.
    /// </summary>
    class ClubOwnerGesturePerformedListener : Java.Lang.Object, GestureOverlayView.IOnGesturePerformedListener
    {
        GestureLibrary gestureLibrary;
        Action onSuccess;

        public ClubOwnerGesturePerformedListener(GestureLibrary library, Action onSuccess)
        {
            gestureLibrary = library;
            this.onSuccess = onSuccess;
        }

        public void OnGesturePerformed(GestureOverlayView overlay, Gesture gesture)
        {
            try
            {
                var predictions = gestureLibrary.Recognize(gesture);

                // Only the first prediction is checked. It must score strictly above 1.0, so a
                // gesture scoring exactly 1.0 does not open the settings.
                if (predictions.Count > 0 && predictions.First().Score > 1.0)
                {
                    onSuccess?.Invoke();
                }
            }
            catch (IndexOutOfRangeException e)
            {
                // Both the .NET and the Java index exceptions from recognition are logged and
                // swallowed, so a failed recognition does nothing instead of crashing the screen.
                fenreVio.Logger.Log.Error("Settings", "Settings Error", e);
            }
			catch (Java.Lang.IndexOutOfBoundsException e)
			{
				fenreVio.Logger.Log.Error("Settings", "Settings Error", e);
			}
		}

        /// <summary>
        /// Dropping the callback reference means a disposed listener can no longer reach the
        /// activity.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            gestureLibrary?.Dispose();
            gestureLibrary = null;

            onSuccess = null;
        }

    }
}
