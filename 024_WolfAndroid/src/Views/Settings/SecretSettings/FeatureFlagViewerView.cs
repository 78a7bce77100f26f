/*
 * An activity that lists every feature flag from FeatureFlagViewerViewModel. SetupView finds the
 * views and binds the back button, the refresh button, the list items, a message and the loading
 * overlay to the view model. It then puts its own adapter on the list. That adapter builds one
 * FeatureFlagViewerListItem per row and keeps each one so it can dispose them. CleanUp releases
 * the views and the adapter when the activity is torn down.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.SecretSettings;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    /// <summary>
    /// These configuration changes are handled by the activity itself, so rotating or showing a
    /// keyboard does not recreate it and drop a row's edit state.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    public class FeatureFlagViewerView : BaseActivity<FeatureFlagViewerViewModel>
    {
        TypefaceButton refreshFlagsButton;
        MvxListView flagsList;
        FeatureFlagViewerListAdapter flagListAdapter;
        BlockedLoadingView loadingView;
        protected override int LayoutResId => Resource.Layout.feature_flag_viewer;

        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.TitleText = AppStrings.settings_secret_settings_feature_flag_viewer;

            refreshFlagsButton = FindViewById<TypefaceButton>(Resource.Id.refresh_flags);
            refreshFlagsButton.Text = AppStrings.settings_secret_settings_refresh_feature_flags;
            flagsList = FindViewById<MvxListView>(Resource.Id.settings_flags_list);
            loadingView = FindViewById<BlockedLoadingView>(Resource.Id.loading_container);

            var bindingSet = this.CreateBindingSet<FeatureFlagViewerView, FeatureFlagViewerViewModel>();

            var visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);

            bindingSet.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);
            bindingSet.Bind(refreshFlagsButton).For(MvxBindingHelpers.ClickEvent(refreshFlagsButton)).To(vm => vm.RefreshFlags);
            bindingSet.Bind(flagsList).For(x => x.ItemsSource).To(vm => vm.AllFlags);

            // Bound by name to a Message property on the activity, one way from the view model.
            bindingSet.Bind(this).For("Message").To(vm => vm.Message).OneWay();

            // The converter maps the ShowLoadingContainer boolean to the overlay's visibility.
            bindingSet.Bind(loadingView).For("Visibility").To(vm => vm.ShowLoadingContainer).OneWay().WithConversion(visibilityGoneValueConverter, null);

            bindingSet.Apply();

            // The adapter shares the activity's binding context, so rows can bind against the same
            // inflater.
            flagListAdapter = new FeatureFlagViewerListAdapter(this, (IMvxAndroidBindingContext)this.BindingContext);
            flagsList.Adapter = flagListAdapter;

            // Only when device information resolves and reports a built-in device is the window
            // set to resize for the keyboard and start with it hidden.
            if (Mvx.TryResolve<IDeviceInformation>(out var deviceInformation) && deviceInformation.IsBuiltIn)
            {
                Window.Attributes.SoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden;
            }
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            refreshFlagsButton?.Dispose();
            refreshFlagsButton = null;
            flagsList?.Dispose();
            flagsList = null;
            flagListAdapter?.Dispose();
            flagListAdapter = null;
            loadingView?.Dispose();
            loadingView = null;
        }

        class FeatureFlagViewerListAdapter : MvxListViewAdapter<FeatureFlagItemViewModel>
        {
            /// <summary>
            /// Holds every row created, so Dispose can release them even after the list has dropped
            /// them.
            /// </summary>
            List<FeatureFlagViewerListItem> Children = new List<FeatureFlagViewerListItem>();

            public FeatureFlagViewerListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public FeatureFlagViewerListAdapter(Context context, IMvxAndroidBindingContext bindingContext)
                : base(context, bindingContext, Resource.Layout.feature_flag_viewer_list_item) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A recycled view is reused only if its Tag matches the position. For example,
                // position 3 handed a view tagged 1 builds a fresh row tagged 3. This stops one
                // flag's edit state from showing up on a different row.
                if (convertView == null || !convertView.Tag.ToString().Equals(position.ToString()))
                {
                    convertView = base.GetView(position, null, parent);
                    convertView.Tag = position;
                }

                return convertView;
            }

            protected override IMvxListItemView CreateViewBasedOnInfo(FeatureFlagItemViewModel flagItemModel, int templateId)
            {
                // templateId is not used; the item inflates its own layout in its constructor.
                var item = new FeatureFlagViewerListItem(Context) { DataContext = flagItemModel };
                Children.Add(item);
                return item;
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);

                if (disposing)
                {
                    // Child rows are disposed only on an explicit dispose, not from a finalizer.
                    Children?.ForEach(x => x?.Dispose());
                    Children?.Clear();
                    Children = null;
                }
            }
        }
    }
}
