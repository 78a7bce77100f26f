/*
 * Shows WebView flags as a list of title and value rows. The activity binds the list's items to
 * the view model's WebviewFlags and installs an adapter that builds one WebviewFlagViewListItem
 * per EquipmentInfoModel. Each row inflates its own layout and owns its own binding context.
 * Setting a row's DataContext therefore updates the title and content of that row's
 * BaseSettingsItem.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;
using Android.Widget;
using Android.Content;


namespace Wolf.Android.Views.Settings.EquipmentInfo
{
    [Activity(
        Theme = "@style/SettingsTheme.Light",
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class WebviewInfoView : BaseActivity<WebviewInfoViewModel>
    {
        protected override int LayoutResId =>
            IsTablet ? Resource.Layout.settings_webview_info_view : Resource.Layout.settings_webview_info_view_phone;

        #region SetupView

        protected override void SetupView()
        {
            base.SetupView();
            Toolbar.TitleText = AppStrings.settings_webview_info;

            var listView = FindViewById<MvxListView>(Resource.Id.webview_flags_listview);
            var set = this.CreateBindingSet<WebviewInfoView, WebviewInfoViewModel>();
            set.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView))
                            .To(vm => vm.CloseViewModel);
            set.Bind(listView).For(x => x.ItemsSource).To(vm => vm.WebviewFlags);
            set.Apply();

            // The adapter is built on the activity's binding context. This cast succeeds only if
            // that context is an IMvxAndroidBindingContext.
            listView.Adapter = new WebviewFlagViewerListAdapter(this, (IMvxAndroidBindingContext)BindingContext);
        }
        #endregion
    }

    /// <summary>
    /// A list row that owns its binding context. DataContext reads and writes go straight through
    /// to that context.
    /// </summary>
    internal class WebviewFlagViewListItem : RelativeLayout, IMvxListItem
    {
        private IMvxBindingContext _bindingContext;

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext;
            set => _bindingContext = value;
        }

        public int TemplateId => Resource.Layout.webview_flag_list_item_layout;

        public object DataContext
        {
            get => _bindingContext.DataContext;
            set
            {
                // Assigning the same model again is skipped, so the row only rebinds when it
                // receives a different item.
                if (_bindingContext.DataContext == value) return;
                _bindingContext.DataContext = value;
            }
        }

        /// <summary>
        /// Constructor used when Android wraps an existing Java object. It does not inflate a
        /// layout or create bindings.
        /// </summary>
        public WebviewFlagViewListItem(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WebviewFlagViewListItem(Context context) : base(context)
        {
            Init();
        }

        #region Init
        void Init()
        {
            // The row layout is inflated into this layout before the item is looked up.
            Inflate(Context, TemplateId, this);
            var settingsItem = FindViewById<BaseSettingsItem>(Resource.Id.webview_flag_item);

            // The Context must implement IMvxLayoutInflaterHolder, or this cast throws. The
            // context has to exist before the binding set is created, because the set binds
            // against this row's BindingContext.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context, null);
            var set = this.CreateBindingSet<WebviewFlagViewListItem, EquipmentInfoModel>();
            // Title binds to the model's Title, and Content binds to its Value. Both resolve once
            // the adapter sets DataContext after construction.
            set.Bind(settingsItem).For(x => x.Title).To(vm => vm.Title);
            set.Bind(settingsItem).For(x => x.Content).To(vm => vm.Value);
            set.Apply();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Bindings are cleared after base disposal, whatever the value of the disposing flag.
            _bindingContext?.ClearAllBindings();
        }

        #endregion
    }

    #region WebviewFlagViewerListAdapter
    internal class WebviewFlagViewerListAdapter : MvxListViewAdapter<EquipmentInfoModel>
    {
        public WebviewFlagViewerListAdapter(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WebviewFlagViewerListAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, Resource.Layout.webview_flag_list_item_layout)
        {
        }

        protected override IMvxListItemView CreateViewBasedOnInfo(EquipmentInfoModel dataContext, int templateId)
        {
            // templateId is ignored, so every item gets the same row type. The object initializer
            // sets DataContext only after Init has created the bindings.
            return new WebviewFlagViewListItem(Context) { DataContext = dataContext };
        }
    }
    #endregion
}
