/*
 * A card view that shows one titled group of settings rows in an MvvmCross list or grid, whose
 * adapter builds one SettingsCollectionCell per item. The context constructors inflate a phone or
 * tablet layout, picked from the resolved device information, and cache its child views. The
 * generic Init must then be called with a section type: it sets the title and adds a binding from
 * that section's view-model list to the adapter's items. VerifyHeight sizes the list to fit its
 * rows, so it is meant for when items are present. CleanUp disposes the adapter, its cells and the
 * cached views.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.ViewModels.Settings;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Android.Views.Settings;
using Java.Lang;
using System.Collections.Generic;
using Android.Views;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;

namespace Wolf.Android.Controls
{
    public class SettingsCollection : CardView
    {
        public enum SettingsCollectionType
        {
            Account,
            Equipment,
            About
        }

        // UI
        CardView containerView;
        LinearLayout linearLayout;
        AbsListView listView;
        FenrevioTextView title;

        // some internal variable
        int layoutResId;

        #region Constructor

        /// <summary>
        /// Used when the runtime wraps an existing Java object; it does not inflate the layout, so
        /// the view fields are left unset.
        /// </summary>
        public SettingsCollection(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SettingsCollection(Context context) : base(context)
        {
            Init(context);
        }

        public SettingsCollection(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public SettingsCollection(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        /// <summary>
        /// With no IDeviceInformation registered, the phone layout is used. The chosen layout id is
        /// kept because the adapter later receives it as its item template id.
        /// </summary>
        private void Init(Context context)
        {
            Mvx.TryResolve(out IDeviceInformation dp);
            layoutResId = (dp != null && dp.IsTablet) ? Resource.Layout.SettingsCollectionTablet : Resource.Layout.SettingsCollection;
            // Attaching to this card makes the inflated views its children, so the FindViewById
            // calls below search them.
            LayoutInflater.From(context).Inflate(layoutResId, this, true);
            containerView = FindViewById<CardView>(Resource.Id.settings_collection_container);
            linearLayout = FindViewById<LinearLayout>(Resource.Id.settingsCollectionLinearLayout);
            title = FindViewById<FenrevioTextView>(Resource.Id.settings_collection_title);
            // Typed as AbsListView because VerifyHeight handles both an MvxListView and an
            // MvxGridView in this slot.
            listView = FindViewById<AbsListView>(Resource.Id.settings_collection_list);
        }
        #endregion

        /// <summary>
        /// Adds the items binding to the caller's binding set without applying it, so the caller
        /// must apply the set afterwards. A null customTitle falls back to the section label. An
        /// empty or blank one is kept as is and hides the title: customTitle "" is not null, so ??
        /// keeps "", and IsNullOrWhiteSpace sets Gone.
        /// </summary>
        public void Init<TView, TViewModel>(SettingsCollectionType collection, IMvxAndroidBindingContext bindingContext, MvxFluentBindingDescriptionSet<TView, TViewModel> bindingSet, string customTitle = null)
            where TView : PrimarySettingsView<TViewModel>
            where TViewModel : PrimarySettingsViewModel
        {
            Mvx.TryResolve(out IDeviceInformation dp);
            listView.Adapter = new SettingsAdapter(Context, bindingContext, layoutResId);
            // The ItemsSource binding targets the adapter through its IMvxAdapter interface.
            var settingsAdapter = listView.Adapter as IMvxAdapter;
            switch (collection)
            {
                case SettingsCollectionType.Account:
                    title.Text = customTitle ?? AppStrings.settings_account_label;
                    title.Visibility = string.IsNullOrWhiteSpace(title.Text) ? ViewStates.Gone : ViewStates.Visible;
                    bindingSet.Bind(settingsAdapter)
                        .For(a => a.ItemsSource)
                        .To(vm => vm.AccountList);
                    break;
                case SettingsCollectionType.Equipment:
                    title.Text = customTitle ?? AppStrings.settings_equipment_label;
                    title.Visibility = string.IsNullOrWhiteSpace(title.Text) ? ViewStates.Gone : ViewStates.Visible;
                    bindingSet.Bind(settingsAdapter)
                        .For(a => a.ItemsSource)
                        .To(vm => vm.EquipmentList);
                    break;
                case SettingsCollectionType.About:
                    title.Text = customTitle ?? AppStrings.settings_about_label;
                    title.Visibility = string.IsNullOrWhiteSpace(title.Text) ? ViewStates.Gone : ViewStates.Visible;
                    bindingSet.Bind(settingsAdapter).For(a => a.ItemsSource).To(vm => vm.AboutList);
                    // On strength-mirror devices the About section's linear layout gets a fixed
                    // height. GetDimension returns pixels, which the cast truncates.
                    if (dp != null && dp.IsStrengthMirror)
                    {
                        var param = linearLayout.LayoutParameters;
                        param.Height = (int)Resources.GetDimension(Wolf.Android.Resource.Dimension.dimen_height_64dp);
                        linearLayout.LayoutParameters = param;
                    }
                    break;
            }
            // Runs after the switch, so the uppercasing applies to whichever title, default or
            // custom, was set above.
            if (dp != null && dp.IsStrengthMirror)
            {
                title.Text = title.Text.ToUpper();
            }
        }

        /// <summary>
        /// Chooses a sizing path by view type and item count. A list view is always resized,
        /// whatever its count. A grid is resized only with more than 4 items. For example, a grid
        /// with 3 items passes the first test (3 &gt; 2) but fails the second, so its height stays
        /// as laid out.
        /// </summary>
        public void VerifyHeight()
        {
            if (listView.Adapter.Count > 2 || !(listView is MvxGridView))
            {
                if (listView is MvxListView)
                {
                    LayoutPhoneHeight();
                }
                else if (listView.Adapter.Count > 4 && listView is MvxGridView)
                {
                    LayoutGridHeight();
                }
            }
        }

        /// <summary>
        /// Asks the adapter for a fresh view of each row, with no view to reuse, and measures it.
        /// It then sets the sum of the measured heights as the list height, so every row shows
        /// without the list scrolling on its own.
        /// </summary>
        private void LayoutPhoneHeight()
        {
            var adapter = listView.Adapter;
            int numOfItems = adapter.Count;
            int itemHeight = 0;
            for (int i = 0; i < numOfItems; i++)
            {
                var listItem = adapter.GetView(i, null, listView);
                // A measure spec of 0 is UNSPECIFIED, so each row reports its natural height.
                listItem.Measure(0, 0);
                itemHeight += listItem.MeasuredHeight;
            }

            var param = listView.LayoutParameters;
            param.Height = itemHeight;
            listView.LayoutParameters = param;
            //remove line underneath the list items
            ((MvxListView)listView).DividerHeight = 0;
        }

        /// <summary>
        /// Treats the grid as two columns with rows of equal height. Only item 0 is measured, and
        /// its height is added once per even position, that is once per row of two. For example, 5
        /// items of 100 px give positions 0, 2 and 4, so the height is 300.
        /// </summary>
        private void LayoutGridHeight()
        {
            var adapter = listView.Adapter;
            int numberOfItems = adapter.Count;
            int singleItemHeight = 0;
            int gridViewItemHeight = 0;
            for (int itemPos = 0; itemPos < numberOfItems; itemPos++)
            {
                var listItem = adapter.GetView(itemPos, null, listView);
                //get the height of single item in view
                if (itemPos == 0)
                {
                    listItem.Measure(0, 0);
                    singleItemHeight = listItem.MeasuredHeight;
                }

                if (itemPos % 2 == 0)
                {
                    // If item 0 measured 0, this adds the running total, which is still 0, so the
                    // grid height ends at 0.
                    gridViewItemHeight += singleItemHeight > 0 ? singleItemHeight : gridViewItemHeight;
                }
            }
            var param = listView.LayoutParameters;
            param.Height = gridViewItemHeight;
            listView.LayoutParameters = param;
        }

        #region SettingsAdapter
        /// <summary>
        /// Keeps every cell it creates so that disposing the adapter also disposes those cells.
        /// </summary>
        class SettingsAdapter : MvxListViewAdapter<SettingsCollectionCellModel>
        {
            private List<SettingsCollectionCell> cells;
            public SettingsAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
                cells = new List<SettingsCollectionCell>();
            }

            public SettingsAdapter(Context context, IMvxAndroidBindingContext bindingContext, int layoutResId) : base(context, bindingContext, layoutResId)
            {
                cells = new List<SettingsCollectionCell>();
            }

            /// <summary>
            /// The template id is not used here; each cell picks its own phone or tablet layout
            /// through its TemplateId.
            /// </summary>
            protected override IMvxListItemView CreateViewBasedOnInfo(SettingsCollectionCellModel dataContext, int templateId)
            {
                var cell = new SettingsCollectionCell(this.Context);
                cell.DataContext = dataContext;
                cells.Add(cell);
                return cell;
            }

            /// <summary>
            /// Nulling the list after clearing it makes a second Dispose call skip the loop.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (cells != null)
                {
                    foreach (var t in cells)
                    {
                        t.Dispose();
                    }
                    cells.Clear();
                    cells = null;
                }
            }
        }
        #endregion
        /// <summary>
        /// Disposes the adapter first, which also disposes every cell it created, and then the
        /// views. A second call finds the fields already null and does nothing.
        /// </summary>
        public void CleanUp()
        {
            listView?.Adapter?.Dispose();
            if (listView != null)
                listView.Adapter = null;

            listView?.Dispose();
            listView = null;

            title?.Dispose();
            title = null;

            linearLayout?.Dispose();
            linearLayout = null;

            containerView?.Dispose();
            containerView = null;
        }
    }

    /// <summary>
    /// A row view that binds its icon, label, beta tag, optional separator and click command to a
    /// SettingsCollectionCellModel.
    /// </summary>
    public class SettingsCollectionCell : LinearLayout, IMvxListItem
    {
        ViewGroup containerView;
        BasicImageView icon;
        FenrevioTextView text;
        FenrevioTextView beta;
        View separator;
        Shire.Android.Converters.StringToDrawableConverter converter;

        public IMvxBindingContext BindingContext { get; set; }

        public int TemplateId
        {
            get
            {
                Mvx.TryResolve(out IDeviceInformation dp);
                // Resolved on each read, so the tablet check follows whatever IDeviceInformation
                // is registered at that moment.
                return (dp != null && dp.IsTablet) ? Resource.Layout.SettingsCollectionCellTablet : Resource.Layout.SettingsCollectionCell;
            }
        }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            // Assigning the same object again returns early and leaves the binding context
            // untouched.
            set { if (BindingContext.DataContext == value) return; BindingContext.DataContext = value; }
        }
        #region Constructor
        public SettingsCollectionCell(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public SettingsCollectionCell(Context context) : base(context)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            this.Clickable = true;
            LayoutInflater.From(context).Inflate(TemplateId, this, true);
            containerView = FindViewById<ViewGroup>(Resource.Id.settings_cell_wrapper);
            icon = FindViewById<BasicImageView>(Resource.Id.cell_icon);
            text = FindViewById<FenrevioTextView>(Resource.Id.cell_text);
            beta = FindViewById<FenrevioTextView>(Resource.Id.cell_beta_tag);
            separator = FindViewById<View>(Resource.Id.itemSeparator);
            converter = new Shire.Android.Converters.StringToDrawableConverter(context);
            // Creates the BindingContext that DataContext reads and writes. Without it, both
            // accessors would dereference null.
            this.CreateBindingContext();
            // The bindings are built and applied when a DataContext is first assigned, as the
            // adapter does right after constructing the cell.
            BindingContext.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<SettingsCollectionCell, SettingsCollectionCellModel>();
                bindingSet.Bind(icon).For(x => x.ResourceId).To(vm => vm.IconSource).WithConversion(converter);
                bindingSet.Bind(text).For(x => x.Text).To(x => x.Title);
                bindingSet.Bind(beta).For(x => x.Text).To(x => x.BetaText);
                bindingSet.Bind(beta).For(x => x.Visibility).To(vm => vm.IsBeta).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(false));
                bindingSet.Bind(this).For(MvxBindingHelpers.ClickEvent(this))
                          .To(vm => vm.ItemSelectedCommand);
                // Some cell layouts have no separator view, so its visibility binding is added
                // only when one was found.
                if (separator != null)
                {
                    bindingSet.Bind(separator).For(x => x.Visibility).To(vm => vm.IsSeparatorLineVisible).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(false));
                }
                bindingSet.Apply();
            });
        }
        #endregion
        #region Cleanup
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Clears the bindings before the child views are disposed, so the model can no longer
            // push values into them.
            BindingContext?.ClearAllBindings();
            icon?.Dispose();
            icon = null;

            text?.Dispose();
            text = null;

            beta?.Dispose();
            beta = null;

            separator?.Dispose();
            separator = null;

            containerView?.Dispose();
            containerView = null;

            converter?.Dispose();
            converter = null;
        }
        #endregion
    }
}
