/*
 * Adapter for the connected-apps list. Every row is a ConnectedAppsMenuItem inflated from one
 * layout, whatever the view type.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Wolf.Android.Views;

namespace Wolf.Android.Controls
{
    public class ConnectedAppsAdapter : MvxRecyclerAdapter
    {
        public ConnectedAppsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public ConnectedAppsAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, built from the parent's context and the
            // adapter's inflater holder, instead of sharing the adapter's context.
            MvxAndroidBindingContext bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            View view = InflateViewForHolder(parent, viewType, bindingContext);

            return new ConnectedAppsMenuItem(view, bindingContext);
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself. viewType is
            // ignored, so the list has a single row layout.
            return bindingContext.BindingInflate(Resource.Layout.connected_apps_menu_item, parent, false);
        }
    }
}
