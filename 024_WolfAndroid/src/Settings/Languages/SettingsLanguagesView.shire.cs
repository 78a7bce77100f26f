/*
 * Lists the app languages so the user can pick one. A bound MvxListView shows the view model's
 * Languages, and a click runs SelectLanguage. Each row is a SettingsLanguagesListItem whose title
 * weight and radio icon follow the item's Selected flag. The list is sized to fit all rows. The
 * height is set at once if the view model's list is ready, or else when LanguageListInitialized
 * fires Changed. A progress overlay follows ProgressViewVisible.
 */
namespace Wolf.Android.Settings.Languages
{
    using System;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Content.PM;
    using global::Android.Widget;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Binding.Droid.Views;
    using Shire.Android.Controls;
    using Shire.Android.Converters;
    using Wolf.Android.Converters;
    using Wolf.Android.Source.Views;
    using Wolf.Android.Views;
    using Wolf.Core.ViewModels.Settings.Languages;
    using MvvmCross.Platform;
    using Wolf.Core.Services.Theming;
    using Wolf.Core.Source.Converters;
    using Wolf.Android.Controls.MvxBindings;
    using Wolf.Android.Services.Theme;

    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.ScreenSize)]
    public class SettingsLanguagesView : BaseActivity<SettingsLanguagesViewModel>
    {
        #region Widgets
        MvxListView                 lv;

        /// <summary>
        /// Builds every row as a SettingsLanguagesListItem with the LanguageItem as its data
        /// context, instead of inflating a template through the base adapter.
        /// </summary>
        class LanguagesListViewAdapter : MvxListViewAdapter<LanguageItem>
        {
            public LanguagesListViewAdapter(Context context, IMvxAndroidBindingContext bindingContext)
                : base(context, bindingContext)
            {

            }

            public LanguagesListViewAdapter(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {

            }

            protected override IMvxListItemView CreateViewBasedOnInfo(LanguageItem dataContext, int templateId)
            {
                return new SettingsLanguagesListItem(Context)
                {
                    DataContext = dataContext
                };
            }

            /// <summary>
            /// All rows share one template, so position is ignored.
            /// </summary>
            protected override int GetTemplateIdForPosition(int position)
            {
                return Resource.Layout.SettingsLanguageListItemLayout;
            }
        }
        #endregion

        #region SetupView

        /// <summary>
        /// Tablets get their own layout; every other device uses the phone layout.
        /// </summary>
        protected override int LayoutResId
        {
            get
            {
                if (!IsTablet)
                {
                    return Resource.Layout.SettingsLanguageView;
                }
                return Resource.Layout.SettingsLanguageViewTablet;
            }
        }

        /// <summary>
        /// Read from resources on each access, so it follows the current configuration's dimension.
        /// </summary>
        int RowHeight { get => Resources.GetDimensionPixelSize(Resource.Dimension.settings_language_height); }

        protected override void SetupView()
        {
            base.SetupView();

            var progressBar = FindViewById<FrameLayout>(Resource.Id.progressLoader_layout);
            var set = this.CreateBindingSet<SettingsLanguagesView, SettingsLanguagesViewModel>();
            set.Bind(this.Toolbar.BackButtonView).For(this.Toolbar.BackButtonView.ClickEvent()).To(vm => vm.CloseViewModel);

            //Toolbar
            Toolbar.TitleText = Core.Resources.AppStrings.settings_languages;

            lv = this.FindViewById<MvxListView>(Resource.Id.settings_item_container);

            // If the languages are not loaded yet, the height waits for the Changed event; sizing
            // now would use an incomplete count.
            if (ViewModel.LanguageListInitialized.Value)
            {
                SetListViewHeight();
            }
            else
            {
                ViewModel.LanguageListInitialized.Changed += SetListViewHeight;
            }

            set.Bind(lv).For(v => v.ItemsSource).To(vm => vm.Languages);
            set.Bind(lv).For(lv.ItemClickEvent()).To(vm => vm.SelectLanguage);
            set.Bind(progressBar).For(v => v.Visibility).To(x => x.ProgressViewVisible).WithConversion(new VisibilityGoneValueConverter(false));
            set.Apply();
            // The adapter is set after Apply, and it is handed the activity's binding context so
            // that rows are made by the custom item class.
            lv.Adapter = new LanguagesListViewAdapter(this, this.BindingContext as IMvxAndroidBindingContext);
        }

        /// <summary>
        /// Makes the list tall enough for every row, with no inner scrolling: for example a 48 px
        /// row height and 5 languages give 240 px. The default parameters let the same method serve
        /// as a direct call and as the Changed handler. The null check skips the work once CleanUp
        /// has cleared lv.
        /// </summary>
        private void SetListViewHeight(object sender = null, EventArgs e = null)
        {
            if (lv != null) { lv.LayoutParameters.Height = this.RowHeight * ViewModel.Languages.Value.Count; }
        }

        /// <summary>
        /// Disposes the list and clears the field, so a later SetListViewHeight call does nothing.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            lv?.Dispose();
            lv = null;
        }

        /// <summary>
        /// Row view that inflates its layout into itself and binds its widgets to a LanguageItem
        /// through its own binding context.
        /// </summary>
        private class SettingsLanguagesListItem : LinearLayout, IMvxListItem
        {
            #region IMXBindingContextOwner

            public int TemplateId { get; } = Resource.Layout.SettingsLanguageListItemLayout;
            public IMvxBindingContext BindingContext { get; set; }
            /// <summary>
            /// Setting the same object again returns early, so the bindings are not refreshed for
            /// no reason when the adapter reuses a row.
            /// </summary>
            public object DataContext { get { return this.BindingContext.DataContext; } set { if (this.BindingContext.DataContext == value) { return; } this.BindingContext.DataContext = value; } }
            #endregion IMXBindingContextOwner

            #region Init
            public SettingsLanguagesListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
                Init();
            }

            public SettingsLanguagesListItem(Context context) : base(context)
            {
                Init();
            }

            private void Init()
            {
                // Inflation with attach set to true puts the layout's widgets under this
                // LinearLayout, so the FindViewById calls below can find them.
                LayoutInflater.From(this.Context).Inflate(this.TemplateId, this, true);

                //Fragment Widgets
                FenrevioTextView title = FindViewById<FenrevioTextView>(Resource.Id.textViewLanguage);
                BasicImageView radio = FindViewById<BasicImageView>(Resource.Id.imageViewLanguage);
                int radiOnResource = Resource.Drawable.ic_workout_style_select_radio_active_sm;
                int radioOffResource = Resource.Drawable.ic_workout_style_select_radio_sm;

                this.CreateBindingContext();
                // DelayBind puts off building the bindings until a data context is present; the
                // adapter gives it one just after construction.
                BindingContext.DelayBind(() =>
                {
                    MvxFluentBindingDescriptionSet<SettingsLanguagesListItem, LanguageItem> set = this.CreateBindingSet<SettingsLanguagesListItem, LanguageItem>();

                    set.Bind(title).For(v => v.Text).To(vm => vm.Title);
                    // A selected language is shown in the bold typeface and any other in the
                    // regular one.
                    set.Bind(title).For(v => v.Typeface).To(vm => vm.Selected).WithConversion(new BoolToTypeConverter<global::Android.Graphics.Typeface>(Shire.Android.TypeFaceExtensions.GetTypeface(Shire.Android.FenrevioTypeface.Type.Bold), Shire.Android.TypeFaceExtensions.GetTypeface(Shire.Android.FenrevioTypeface.Type.Regular)));

                    // The dark-theme radio drawables are swapped in only if a theme service
                    // resolves and reports a dark variant. The check runs inside the delayed bind,
                    // just before the icon binding is built.
                    if (Mvx.TryResolve(out IAndroidThemeService themeService) && themeService.IsCurrentThemeDarkVariant())
                    {
                        radiOnResource = Resource.Drawable.ic_workout_style_select_radio_active_w_m;
                        radioOffResource = Resource.Drawable.ic_workout_style_select_radio_w_m;
                    }

                    set.Bind(radio).For(v => v.ResourceId).To(vm => vm.Selected).WithConversion(new Shire.Android.Converters.BoolToIntConverter(radiOnResource, radioOffResource));
                    set.Apply();
                });
            }
            #endregion Init
        }
        #endregion SetupView
    }
}
