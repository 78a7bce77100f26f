/*
 * Presents a dialog listing selectable time zones, with a radio icon marking the current one.
 * OnViewCreated binds the list's items to FenrevioTimeZones and its item click to SetTimeZone. It
 * then installs an adapter whose rows are SettingsTimeZoneDialogListItem instances. Each row
 * creates its own binding context and defers its bindings until the adapter assigns an
 * AvailableTimeZone. At that point the label text and the radio drawable are bound to that item.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Android.Services.Theme;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding.TimeZone; // the items the view model lists (SystemTimeZones.GenerateFenrevioTimeZoneList)
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels.Settings.EquipmentSettings;

namespace Wolf.Android.Views.Settings.EquipmentSettings
{
    public class SettingsTimeZoneDialogView : BaseSettingsDialogView<SettingsTimeZoneDialogViewModel>
    {
        #region Overrides of BaseDialogView

        protected override int LayoutId => Resource.Layout.settings_time_zone_dialog_layout;

        /// <summary>
        /// Width dimension resource handed to the base dialog.
        /// </summary>
        protected override int MeasuredWidthDimenRes => Resource.Dimension.dialog_windows_width;
        #endregion

        #region Lifecycle

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var title = View.FindViewById<FenrevioTextView>(Resource.Id.select_time_text_view);
            title.Text = AppStrings.select_timezone_title;
            var listView = View.FindViewById<MvxListView>(Resource.Id.time_zone_list_view);

            var set = this.CreateBindingSet<SettingsTimeZoneDialogView, SettingsTimeZoneDialogViewModel>();

            set.Bind(listView).For(x => x.ItemsSource).To(x => x.FenrevioTimeZones);
            // Tapping a row passes that row's AvailableTimeZone to the SetTimeZone command through
            // the item-click binding.
            set.Bind(listView).For(MvxBindingHelpers.ItemClickEvent(listView)).To(x => x.SetTimeZone);
            set.Apply();

            // The adapter uses the fragment's binding context through an as-cast. If the context
            // is of any other type, the adapter receives null.
            listView.Adapter = new TimeZoneDialogViewAdapter(Activity, BindingContext as IMvxAndroidBindingContext);
        }

        protected override void CleanUp()
        {

        }
        #endregion

        #region TimeZoneDialogViewAdapter
        private class TimeZoneDialogViewAdapter : MvxListViewAdapter<AvailableTimeZone>
        {
            /// <summary>
            /// The template id passed here is not used for rows, because GetTemplateIdForPosition
            /// below supplies the layout for every position.
            /// </summary>
            public TimeZoneDialogViewAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, int.MinValue)
            {
            }

            public TimeZoneDialogViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            protected override IMvxListItemView CreateViewBasedOnInfo(AvailableTimeZone dataContext, int templateId)
            {
                // A new row is built each time the base adapter asks for a view. Setting
                // DataContext in the initializer triggers the row's delayed bindings.
                return new SettingsTimeZoneDialogListItem(Context) { DataContext = dataContext };
            }

            protected override int GetTemplateIdForPosition(int position)
            {
                return Resource.Layout.settings_time_zone_dialog_list_item_layout;
            }
        }
        #endregion

        #region SettingsTimeZoneDialogListItem
        private class SettingsTimeZoneDialogListItem : LinearLayout, IMvxListItem
        {
            private BasicImageView radio;

            public IMvxBindingContext BindingContext { get; set; }

            public int TemplateId => Resource.Layout.settings_time_zone_dialog_list_item_layout;

            /// <summary>
            /// Reads and writes forward to BindingContext, which only exists once Init has run.
            /// Assigning the same reference again is skipped.
            /// </summary>
            public object DataContext
            {
                get => BindingContext.DataContext;
                set
                {
                    if (BindingContext.DataContext == value) return;
                    BindingContext.DataContext = value;
                }
            }
            public SettingsTimeZoneDialogListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public SettingsTimeZoneDialogListItem(Context context) : base(context)
            {
                Init();
            }

            private void Init()
            {
                LayoutInflater.From(Context).Inflate(Resource.Layout.settings_time_zone_dialog_list_item_layout, this, true);

                var title = FindViewById<FenrevioTextView>(Resource.Id.title_text_view);
                radio = FindViewById<BasicImageView>(Resource.Id.radio);

                // CreateBindingContext assigns this row's BindingContext. When that context is
                // task-based, RunSynchronously makes binding updates run on the calling thread
                // rather than as a separate task.
                this.CreateBindingContext();
                if (BindingContext is MvxTaskBasedBindingContext taskBindingContext)
                {
                    taskBindingContext.RunSynchronously = true;
                }
                // The light-theme drawables are the defaults. The dark-variant pair replaces them
                // inside the delayed block.
                var radioOnResource = Resource.Drawable.listitem_radio_circle_green;
                var radioOffResource = Resource.Drawable.listitem_radio_circle_gray;

                // DelayBind runs this block when a DataContext is first set. The theme is
                // therefore checked at that moment, not when the row is constructed.
                BindingContext.DelayBind(() =>
                {
                    var set = this.CreateBindingSet<SettingsTimeZoneDialogListItem, AvailableTimeZone>();
                    set.Bind(title).For(x => x.Text).To(x => x.Text);
                    if (Mvx.TryResolve<IAndroidThemeService>(out var themeService) && themeService.IsCurrentThemeDarkVariant())
                    {
                        radioOnResource = Resource.Drawable.list_item_radio_circle_green;
                        radioOffResource = Resource.Drawable.list_item_radio_circle_gray;
                    }
                    // IsCurrentTimeZone selects between the two drawable ids. The green id is
                    // passed to the converter first and the gray id second.
                    set.Bind(radio).For(x => x.ResourceId).To(vm => vm.IsCurrentTimeZone)
                        .WithConversion(new BoolToIntConverter(radioOnResource, radioOffResource));

                    set.Apply();
                });
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Bindings are cleared only during managed disposal, and before base.Dispose
                    // releases the view.
                    BindingContext?.ClearAllBindings();
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
