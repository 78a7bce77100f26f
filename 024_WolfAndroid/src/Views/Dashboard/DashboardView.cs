/*
 * Runs the dashboard screen: the tablet activity and a phone subclass that share one setup path.
 * SetupView collects every view-model binding into a single binding set, which the helper methods
 * fill and which is applied once at the end. Picking a nonconnected console type goes from a
 * button click to the view model's switch command. The view model's selected type then flows back
 * through a one-way binding into SelectedNonconnectedConsoleType, which refreshes the selector
 * icon and button states on the UI thread. On tablets an overlay holds the type buttons and tints
 * the status bar while open, using the colour saved at the end of setup. CleanUp unhooks the
 * handlers and releases the cached views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.ShireMvx;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Connection;
using Wolf.Android.Controls;
using Wolf.Core.ControlModels;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.NavigationDrawer;

namespace Wolf.Android.Views.Dashboard
{
    /// <summary>
    /// SingleTask with orientation Behind; listing these configuration changes makes Android call
    /// OnConfigurationChanged instead of recreating the activity.
    /// </summary>
    [Activity (LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask,
               ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Behind,
               ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode | global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.FontScale,
               Theme = "@style/DashboardTheme.Light")]
    [Platform(PlatformAttribute.FormFactorType.Tablet, typeof(DashboardViewModel))]
    public class DashboardView : MainToolbarView<DashboardViewModel>
    {
        private const string Tag = "Dashboard";

        /// <summary>
        /// Console type to button map used for the reverse lookup on click; on tablet it is
        /// replaced by the overlay's own map, on phone it is filled with five entries.
        /// </summary>
        private Dictionary<MockType, ImageButton> nonConnectedEquipmentButtons = new Dictionary<MockType, ImageButton>();

        private FenrevioTextView manualWorkoutTextView;
        private AndroidX.Fragment.App.Fragment frag;
        private EquipmentSelectorButton equipmentSelectorButton;
        private EquipmentSelectorView equipmentSelectionOverlay;
        private View subHeaderContainer;
        private MockType _selectedNonconnectedConsoleType;
        /// <summary>
        /// Saved at the end of SetupView and put back by ChangeStatusBarColor(false) when the
        /// overlay closes.
        /// </summary>
        private int originalStatusBarColor;
        /// <summary>
        /// Font scale at setup time, compared against each new configuration.
        /// </summary>
        private double fontScale;
        /// <summary>
        /// Tablet and phone use different layouts, so the view lookups below may find nothing on
        /// one of them and are null-checked.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.Dashboard_Apeiron : Resource.Layout.Dashboard;
        protected override int? MainLayoutId => Resource.Id.mainLayout;

        protected override int? ShowAnimationId => Resource.Animation.ExpandInFromBottom;
        protected override int? HideAnimationId => Resource.Animation.LayoutScaleDownHide;

        /// <summary>
        /// Binding target; the setter pushes the visual update onto the UI thread whichever thread
        /// sets the value.
        /// </summary>
        public MockType SelectedNonconnectedConsoleType { get => _selectedNonconnectedConsoleType; set { _selectedNonconnectedConsoleType = value; RunOnUiThread(UpdateCurrentNonconnectedConsoleButtonView); } }

        public override bool ShowFooterShadow => IsTablet;
        public override bool ShowHeaderDivider => false;

        public override void OnBackPressed()
        {
            // Back sends the whole task to the background instead of finishing the dashboard.
            MoveTaskToBack(true);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            // Because FontScale is handled here rather than by recreation, a scale change needs a
            // navigation reset; the 0.001 tolerance avoids float noise, so 1.0 to 1.15 resets but
            // 1.0 to 1.0004 does not.
            if (Math.Abs(fontScale - newConfig.FontScale) > 0.001)
            {
                ViewModel.HardResetNavigation();
            }

            base.OnConfigurationChanged(newConfig);
        }

        protected override void SetupView()
        {
            base.SetupView();

            // Falls back to 1 when resources or configuration are unavailable.
            fontScale = Resources?.Configuration?.FontScale ?? 1;

            var visibilityGone = new VisibilityGoneValueConverter(false);

            var set = this.CreateBindingSet<DashboardView, DashboardViewModel>();

            // Must run before set.Apply so its bindings are part of the set.
            InitializeManualWorkoutTextView(set, visibilityGone);

            subHeaderContainer = FindViewById(Resource.Id.subHeaderContainer);

            set.Bind(Toolbar).For(x => x.TitleText).To(vm => vm.HeaderToolbarText);

            // The footer is driven by ShowLoadingContainer using a converter built with true,
            // unlike the others here, which are built with false.
            set.Bind(footerToolbarContainer)
                                .For(nameof(View.Visibility))
                                .To(vm => vm.ShowLoadingContainer)
                                .OneWay()
                                .WithConversion(new VisibilityGoneValueConverter(true));

            // On tablet the equipment selector button takes this ShowModalitySelector binding
            // instead of the sub header.
            if (!IsTablet)
            {
                set.Bind(subHeaderContainer)
                   .For(nameof(View.Visibility))
                   .To(vm => vm.ShowModalitySelector)
                   .OneWay()
                   .WithConversion(new VisibilityGoneValueConverter(false));
            }

            Log.Trace(Tag, nameof(SetupView) + " - " + nameof(SetupWebView), null);
            SetupWebView(false);

            var lockView = FindViewById<FrameLayout>(Resource.Id.LockView);
            // Uses the Invisible converter rather than the Gone one used elsewhere.
            set.Bind(lockView)
               .For(nameof(View.Visibility))
               .To(vm => vm.IsLocked)
               .WithConversion(new VisibilityInvisibleValueConverter(false));

            if (IsTablet)
            {
                Toolbar.ToolbarItems = ToolbarItemType.OpenSideDrawer | ToolbarItemType.Settings;
            }

            // Adds nothing when the view model hides the nonconnected selector.
            SetupNonconnectedConsoleBindings(set);

            this.AddToolbarBindings(set);

            // Applies every binding gathered above in one step.
            set.Apply();

            // Read after base setup; on phone this runs before PhoneDashboardView paints the
            // status bar white, so the saved colour is the earlier one.
            originalStatusBarColor = Window.StatusBarColor;
        }

        protected override ShireWebView SetupWebView(bool requiresRefresh = false)
        {
            var result = base.SetupWebView(requiresRefresh);
            // Null-conditional because the base call may return no web view.
            result?.SetBackgroundColor(Color.Transparent);

            result?.ForceShowLoadingAnimation();
            return result;
        }

        #region Nonconnected Workout

        private void SetupNonconnectedConsoleBindings(MvxFluentBindingDescriptionSet<DashboardView, DashboardViewModel> bindingSet)
        {
            // When this returns early, SelectedNonconnectedConsoleType is never bound and the
            // update method is not triggered by the view model.
            if (!ViewModel.ShouldShowNonConnectedSelector)
            {
                return;
            }

            if (IsTablet)
            {
                SetupNonconnectedConsoleTypeButtonsTablet(bindingSet);
            }
            else
            {
                SetupNonconnectedConsoleTypeButtonsPhone(bindingSet);
            }

            // One-way, view model to view: the view only sends picks through the command, never
            // through this property.
            bindingSet.Bind(this)
                      .For(x => x.SelectedNonconnectedConsoleType)
                      .To(vm => vm.SelectedNonconnectedConsoleType)
                      .OneWay();
        }

        private void SetupNonconnectedConsoleTypeButtonsTablet(MvxFluentBindingDescriptionSet<DashboardView, DashboardViewModel> bindingSet)
        {
            // open equipment selection button
            equipmentSelectorButton = FindViewById<EquipmentSelectorButton>(Resource.Id.equipmentSelectorButton);
            if (equipmentSelectorButton != null)
            {
                bindingSet.Bind(equipmentSelectorButton)
                          .For(nameof(View.Visibility))
                          .To(vm => vm.ShowModalitySelector)
                          .OneWay()
                          .WithConversion(new VisibilityGoneValueConverter(false));

                // Remove before add so running setup again never leaves two subscriptions.
                equipmentSelectorButton.Click -= EquipmentSelectorButton_Click;
                equipmentSelectorButton.Click += EquipmentSelectorButton_Click;
            }
            else
            {
                Log.Error(Tag, nameof(DashboardViewModel) + " - " + nameof(equipmentSelectorButton) + " is null", null);
            }

            // equipment selector overlay (tablet)
            equipmentSelectionOverlay = FindViewById<EquipmentSelectorView>(Resource.Id.equipmentSelectionOverlay);
            if (equipmentSelectionOverlay != null)
            {
                // Adopts the overlay's dictionary so the click handler looks buttons up in the
                // same map the overlay owns.
                nonConnectedEquipmentButtons = equipmentSelectionOverlay.NonConnectedEquipmentButtons;
                foreach (var button in nonConnectedEquipmentButtons.Values)
                {
                    button.Click -= NonConnectedEquipmentButton_Clicked;
                    button.Click += NonConnectedEquipmentButton_Clicked;
                }

                equipmentSelectionOverlay.CloseButton.Click -= CloseButton_Click;
                equipmentSelectionOverlay.CloseButton.Click += CloseButton_Click;
            }
            else
            {
                Log.Error(Tag, nameof(DashboardViewModel) + " - " + nameof(equipmentSelectionOverlay) + " is null", null);
            }
        }

        private void EquipmentSelectorButton_Click(object sender, EventArgs e)
        {
            equipmentSelectionOverlay?.Show();
            ChangeStatusBarColor(true);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            equipmentSelectionOverlay?.Hide();
            ChangeStatusBarColor(false);
        }

        /// <summary>
        /// Only acts on API 23 (M) and later with a decor view; defaults to the saved colour and,
        /// when the overlay is showing, reads the overlay colour from the theme, falling back to
        /// the treadmill overlay colour.
        /// </summary>
        private void ChangeStatusBarColor(bool showingOverlay)
        {
            if (Window?.DecorView != null && global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Color overlayColor = new Color(originalStatusBarColor);
                if (showingOverlay)
                {
                    var colorPaletteOverlay = ObtainStyledAttributes(Resource.Styleable.EquipmentSelectorScreen);
                    if (colorPaletteOverlay != null)
                    {
                        overlayColor = colorPaletteOverlay.GetColor(Resource.Styleable.EquipmentSelectorScreen_colorPalette, this.GetColorCompat(Resource.Color.modality_treadmill_overlay));
                        // TypedArray must be recycled after reading.
                        colorPaletteOverlay.Recycle();
                    }
                }

                Window.SetStatusBarColor(overlayColor);
            }
        }

        /// <summary>
        /// Phone layout shows the five type buttons inline, each with a text label bound one-way
        /// from the view model.
        /// </summary>
        private void SetupNonconnectedConsoleTypeButtonsPhone(MvxFluentBindingDescriptionSet<DashboardView, DashboardViewModel> bindingSet)
        {
            // NonConnectedTreadmillText
            bindingSet.Bind(FindViewById<FenrevioTextView>(Resource.Id.nonconnectedTreadmillButtonTextView))
                      .For(x => x.Text)
                      .To(vm => vm.NonConnectedTreadmillText)
                      .OneWay();

            // NonConnectedCycleTextView
            bindingSet.Bind(FindViewById<FenrevioTextView>(Resource.Id.nonconnectedCycleButtonTextView))
                      .For(x => x.Text)
                      .To(vm => vm.NonConnectedCycleText)
                      .OneWay();

            // NonConnectedRowText
            bindingSet.Bind(FindViewById<FenrevioTextView>(Resource.Id.nonconnectedRowButtonTextView))
                      .For(x => x.Text)
                      .To(vm => vm.NonConnectedRowText)
                      .OneWay();

            // NonConnectedEllipticalText
            bindingSet.Bind(FindViewById<FenrevioTextView>(Resource.Id.nonconnectedEllipticalButtonTextView))
                      .For(x => x.Text)
                      .To(vm => vm.NonConnectedEllipticalText)
                      .OneWay();

            // NonConnectedStrengthText
            bindingSet.Bind(FindViewById<FenrevioTextView>(Resource.Id.nonconnectedStrengthButtonTextView))
                      .For(x => x.Text)
                      .To(vm => vm.NonConnectedStrengthText)
                      .OneWay();

            var treadmillButton = FindViewById<ImageButton>(Resource.Id.nonconnectedTreadmillButton);
            var cycleButton = FindViewById<ImageButton>(Resource.Id.nonconnectedCycleButton);
            var ellipticalButton = FindViewById<ImageButton>(Resource.Id.nonconnectedEllipticalButton);
            var rowButton = FindViewById<ImageButton>(Resource.Id.nonconnectedRowButton);
            var strengthButton = FindViewById<ImageButton>(Resource.Id.nonconnectedStrengthButton);

            // Cleared first because Dictionary.Add throws on a duplicate key if setup runs again.
            nonConnectedEquipmentButtons.Clear();
            nonConnectedEquipmentButtons.Add(MockType.Treadmill, treadmillButton);
            nonConnectedEquipmentButtons.Add(MockType.Bike, cycleButton);
            nonConnectedEquipmentButtons.Add(MockType.Elliptical, ellipticalButton);
            nonConnectedEquipmentButtons.Add(MockType.Rower, rowButton);
            nonConnectedEquipmentButtons.Add(MockType.Strength, strengthButton);

            foreach (var button in nonConnectedEquipmentButtons.Values)
            {
                button.Click -= NonConnectedEquipmentButton_Clicked;
                button.Click += NonConnectedEquipmentButton_Clicked;
            }
        }

        private void NonConnectedEquipmentButton_Clicked(object sender, EventArgs e)
        {
            // Reverse lookup by reference; a sender not in the map yields a default pair, so its
            // Key is default(MockType).
            var consoleType = nonConnectedEquipmentButtons.FirstOrDefault(x => x.Value == sender).Key;

            // Passes the picked type to the view model's switch command; the visual update comes
            // back through the binding.
            ViewModel.NonconnectedConsoleTypeSwitch.SafeExecute(consoleType);

            // The overlay is closed and the status bar restored after every pick. On phone the
            // overlay field is null, so the status bar colour is left as it is.
            if (equipmentSelectionOverlay != null)
            {
                CloseButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Reached from the SelectedNonconnectedConsoleType setter on the UI thread.
        /// </summary>
        private void UpdateCurrentNonconnectedConsoleButtonView()
        {
            if (!ViewModel.ShouldShowNonConnectedSelector)
            {
                return;
            }

            // hide overlay if it's shown
            if (equipmentSelectionOverlay != null && equipmentSelectionOverlay.Visibility == ViewStates.Visible)
            {
                // The continuation after the delayed hide may run off the UI thread, so the colour
                // change is posted back to it.
                equipmentSelectionOverlay.HideAfterDelay().ContinueWith(_ =>
                {
                    RunOnUiThread(() => ChangeStatusBarColor(false));
                });
            }

            // set button icon
            if (equipmentSelectorButton != null)
            {
                equipmentSelectorButton.DeviceType = _selectedNonconnectedConsoleType;
            }

            // Marks only the button whose key equals the current type as selected; all others are
            // cleared.
            nonConnectedEquipmentButtons?.DoForEach(x => x.Value.Selected = x.Key == _selectedNonconnectedConsoleType);
        }

        #endregion

        private void InitializeManualWorkoutTextView(MvxFluentBindingDescriptionSet<DashboardView, DashboardViewModel> bindingSet, VisibilityGoneValueConverter visibilityGone)
        {
            manualWorkoutTextView = FindViewById<FenrevioTextView>(Resource.Id.manualWorkoutTextview);
            if (manualWorkoutTextView != null)
            {
                // Fixed upper-case label set once; it is not bound.
                manualWorkoutTextView.Text = AppStrings.dashboard_manual_start.ToUpperInvariant();

                // Tapping the text runs the StartManualWorkout command.
                bindingSet.Bind(manualWorkoutTextView)
                          .For(MvxBindingHelpers.ClickEvent(manualWorkoutTextView))
                          .To(vm => vm.StartManualWorkout);

                bindingSet.Bind(manualWorkoutTextView)
                          .For(nameof(View.Visibility))
                          .To(vm => vm.ShouldShowManualWorkoutButton)
                          .WithConversion(visibilityGone);

                bindingSet.Bind(manualWorkoutTextView)
                          .For(x => x.Enabled)
                          .To(vm => vm.IsManualButtonEnabled);
            }
            else
            {
                Log.Error(Tag, nameof(DashboardViewModel) + " - " + nameof(manualWorkoutTextView) + " is null", null);
            }
        }

        /// <summary>
        /// Empties the launch intent's extras and closes the navigation drawer dialog if it is
        /// open.
        /// </summary>
        public void Dismiss()
        {
            Intent?.ReplaceExtras(new Bundle());
            DismissNavigationDrawer(typeof(NavigationDrawerViewModel));
        }

        private void DismissNavigationDrawer (Type viewmodelType)
        {
            // Dialog fragments are found by a tag derived from the view model's full type name.
            var tag = ShireDialogFragmentUtil.GetTag(viewmodelType.FullName);
            // Kept in a field so CleanUp can dispose it later.
            frag = SupportFragmentManager.FindFragmentByTag(tag);

            (frag as BaseDialogFragment)?.Dismiss();
        }

        /// <summary>
        /// Base cleanup runs first, then each cached view is disposed and nulled so later
        /// null-conditional calls do nothing.
        /// </summary>
        protected override void CleanUp()
        {
            Log.Trace(Tag, "DashboardView Cleanup", null);

            base.CleanUp();
            frag?.Dispose();
            frag = null;

            manualWorkoutTextView?.Dispose();
            manualWorkoutTextView = null;

            subHeaderContainer?.Dispose();
            subHeaderContainer = null;

            // Each button is unhooked before it is disposed; on tablet these are the overlay's
            // buttons.
            nonConnectedEquipmentButtons?.Values?.DoForEach(obj =>
            {
                obj.Click -= NonConnectedEquipmentButton_Clicked;
                obj?.Dispose();
            });
            nonConnectedEquipmentButtons?.Clear();
            nonConnectedEquipmentButtons = null;

            equipmentSelectionOverlay?.Dispose();
            equipmentSelectionOverlay = null;

            equipmentSelectorButton?.Dispose();
            equipmentSelectorButton = null;
        }
    }

    /// <summary>
    /// Phone variant of the dashboard, locked to portrait, with the same configuration handling.
    /// </summary>
    [Activity (LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask,
               ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait,
               ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode | global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.FontScale,
               Theme = "@style/DashboardTheme.Light")]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(DashboardViewModel))]
    public class PhoneDashboardView : DashboardView
    {
        protected override void SetupView()
        {
            base.SetupView();

            // Applied after the base setup, so the white toolbar and status bar replace whatever
            // the theme set.
            Toolbar.SetBackgroundColor(Color.White);
            Window.SetStatusBarColor(Color.White);
        }
    }
}
